/*
 * Animates a mesh as water by rewriting vertex heights on a timer. Start rebuilds the mesh once.
 * In faceted mode (isStripped false) every triangle corner gets its own vertex and the three
 * corners of each triangle share one UV; stripped mode keeps the source arrays as they are.
 * UpdateMesh then recomputes the y of each source vertex from sine waves every updateInterval
 * seconds, copies the results into newVertices, and writes the vertices, triangles and
 * recalculated normals back to the mesh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacedWater : MonoBehaviour
{
    [SerializeField]
    bool isStripped;
    [SerializeField]
    private float updateInterval = 0.1f;
    public float AmplitudeX;
    public float AmplitudeY;
    public float speedX;
    public float speedY;
    public float scaleX;
    public float scaleY;
    public Vector2 range = new Vector2(0.1f, 1f);
    public float speed= 1.0f;
    /// <summary>
    /// Per-vertex phase and amplitude for stripped mode, each being sin(u+v) of that vertex's UV,
    /// so it lies in [-1, 1].
    /// </summary>
    float[] randomTimes;
    // Use this for initialization
    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        float effectiveRadius = 0.1f;
        mesh.bounds = new Bounds(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(1.0f, 1.0f, 1.0f) * effectiveRadius);

        int i = 0;
        mesh.RecalculateBounds();
        mesh.MarkDynamic();
        sourceIndices = mesh.GetTriangles(0);
        sourceVerts = mesh.vertices;
        sourceUVs = mesh.uv;

        newIndices = new int[sourceIndices.Length];
        newVertices = new List<Vector3>();
        newUVs = new List<Vector2>();

        float minX = 0f;
        float minY = 0f;
        if (!isStripped)
        {
            // Unsharing vertices makes newVertices as long as the index list, and newIndices
            // becomes simply 0..n-1. The index count must be a multiple of three.
            for (i = 0; i < sourceIndices.Length; i++)
            {
                newIndices[i] = i;

                newVertices.Add(sourceVerts[sourceIndices[i]]);
                // At the first corner of each triangle the UV centroid is computed and kept in
                // minX and minY for the next two corners, so all three get the same UV. For
                // example, corner UVs (0,0), (1,0) and (0,1) give (1/3, 1/3).
                if (i % 3 == 0)
                {
                    float avgMinX = (sourceUVs[sourceIndices[i]].x + sourceUVs[sourceIndices[i+1]].x + sourceUVs[sourceIndices[i+2]].x) / 3f;
                    float avgMaxX = (sourceUVs[sourceIndices[i]].x + sourceUVs[sourceIndices[i+1]].x + sourceUVs[sourceIndices[i+2]].x) / 3f;
                    minX = (avgMinX + avgMaxX) * 0.5f;

                    float avgMinY = (sourceUVs[sourceIndices[i]].y + sourceUVs[sourceIndices[i+1]].y + sourceUVs[sourceIndices[i+2]].y) / 3f;
                    float avgMaxY = (sourceUVs[sourceIndices[i]].y + sourceUVs[sourceIndices[i+1]].y + sourceUVs[sourceIndices[i+2]].y) / 3f;
                    minY = (avgMinY + avgMaxY) * 0.5f;
                }
                newUVs.Add(new Vector2(minX, minY));
            }
        }
        else
        {
            newIndices = sourceIndices;
            newVertices = new List<Vector3>(sourceVerts);
            newUVs = new List<Vector2>(sourceUVs);
        }

        mesh.SetVertices(newVertices);

        mesh.SetTriangles(newIndices, 0);
        mesh.SetUVs(0, newUVs);
        mesh.RecalculateNormals();
        mesh.MarkDynamic();

        randomTimes = new float[newVertices.Count];

        for (i = 0; i < newVertices.Count; i++)
        {
            randomTimes[i] = Mathf.Sin(newUVs[i].x + newUVs[i].y);
        }

        StartCoroutine(UpdateMesh());
    }

    void OnDestroy()
    {
        StopCoroutine(UpdateMesh());
    }
    Mesh mesh;
    Vector3[] sourceVerts;
    Vector2[] sourceUVs;
    int[] sourceIndices;
    List<Vector3> newVertices;
    List<Vector2> newUVs;
    int[] newIndices;
    IEnumerator UpdateMesh()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        float t = 0;
        for (int i = 0; ; i++)
        {
            t += Time.deltaTime;
            if (!isStripped)
            {
                for (i = 0; i < sourceIndices.Length; i++)
                {
                    newIndices[i] = i;

                    // Heights come from each source vertex's original UV. The guard skips indices
                    // beyond the source vertex count, because this loop runs over the longer index
                    // list.
                    if (i < sourceVerts.Length)
                    {
                        sourceVerts[i].y = (AmplitudeX * Mathf.Sin((sourceUVs[i].x * scaleX) + (t * speedX))) + (AmplitudeY * Mathf.Sin((sourceUVs[i].y * scaleY) + (t * speedY)));
                    }

                    newVertices[i] = sourceVerts[sourceIndices[i]];


                }
            }
            else
            {
                for (i = 0; i < sourceVerts.Length; i++)
                {

                    if (i < sourceVerts.Length)
                    {
                        // Each vertex bobs with amplitude |r| and phase 3r, where r is its
                        // randomTimes entry; a vertex whose UV sums to 0 gets r = 0 and stays at
                        // height 0.
                        sourceVerts[i].y = Mathf.Sin((Time.time * speed) + (randomTimes[i] * 3f)) * randomTimes[i];
                    }

                    newVertices[i] = sourceVerts[i];
                }
            }

            mesh.SetVertices(newVertices);
            mesh.SetTriangles(newIndices, 0);
            mesh.RecalculateNormals();
            // With the default interval of 0.1 the mesh updates about ten times a second.
            yield return new WaitForSeconds(updateInterval);
        }


    }
}
