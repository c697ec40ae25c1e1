using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Stages/Generate Cubes")]
public class GenerateCubes : MonoBehaviour {

    /// <summary>
    /// Minimal interval between Cube generation
    /// </summary>
    public float interval = 2f;

    /// <summary>
    /// Cube prefab to instantiate
    /// </summary>
    [SerializeField]
    private GameObject prefab = null;

    /// <summary>
    /// Start velocity of new Cube
    /// </summary>
    public float startVelocity = 5f;

    /// <summary>
    /// Functiiom called from unity engine at start of stage. Generating Cubes.
    /// </summary>
    void Start() {
        StartCoroutine(Generate(interval));
    }

    /// <summary>
    /// Generating Cube
    /// </summary>
    /// <param name="intervalGenerator"></param>
    /// <returns></returns>
    IEnumerator Generate(float intervalGenerator) {
        while (true) {
            var cube = Instantiate(prefab, transform.position, Quaternion.identity, transform);
            cube.GetComponent<Rigidbody>().AddForce(transform.rotation * new Vector3(0, 0, startVelocity));
            yield return new WaitForSeconds(intervalGenerator);
        }
    }

    /// <summary>
    /// Functiiom called from unity engine at each frame. Removing stopped Cubes.
    /// </summary>
    void Update() {
        var removeGo = gameObject;
        var cubeFound = false;

        if (transform.childCount > 4) {
            var y = 0.0f;

            for (var i = 0; i < transform.childCount; i++) {
                var hitP = transform.GetChild(i).transform.position;

                if (!(hitP.y < y))
                    continue;

                cubeFound = true;
                removeGo = transform.GetChild(i).gameObject;
                y = transform.GetChild(i).transform.position.y;
            }
        }

        if (cubeFound)
            Destroy(removeGo);
    }
}
