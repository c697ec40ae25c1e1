/*
 * Builds a SizeX by SizeY grid of prefab copies centered on the origin and animates it as a wave.
 * Each frame only the height changes: a sine along the x index plus a cosine along the z index,
 * both advancing with the accumulated time.
 */
using UnityEngine;

public class OceanPlane : MonoBehaviour
{

    [SerializeField] public GameObject prefab;
    public int SizeX;
    public int SizeY;
    public float SpeedX;
    public float SpeedY;
    public float ScaleX;
    public float ScaleY;
    public float OffsetVertical;

    private GameObject[,] objects;
    public float time;

    // Use this for initialization
    void Start()
    {
        objects = new GameObject[SizeX, SizeY];
        for (int i = 0; i < SizeX; i++)
        {
            for (int j = 0; j < SizeY; j++)
            {
                objects[i, j] = Instantiate(prefab, new Vector3(i - SizeX / 2f, 0, j - SizeY / 2f), Quaternion.identity);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        for (int i = 0; i < SizeX; i++)
        {
            for (int j = 0; j < SizeY; j++)
            {
                // Height stays within -OffsetVertical plus or minus 2. x and z repeat Start's
                // layout, e.g. SizeX 10 puts i 0 at x -5.
                objects[i, j].transform.position = new Vector3(i - SizeX / 2f,
                    -OffsetVertical + Mathf.Sin(i * ScaleX / SizeX * 0.5f + time * SpeedX) + Mathf.Cos(j * ScaleY / SizeY * 0.8f + time * SpeedY),
                    j - SizeY / 2f);
            }
        }
    }
}
