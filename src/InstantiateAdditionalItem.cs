/*
 * Spawns one copy of the prefab at the world origin on Start and destroys that copy when this
 * component is destroyed.
 */
using UnityEngine;

public class InstantiateAdditionalItem : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab = null;

    private GameObject instance;

    private void Start()
    {
	    instance = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);

    }

    private void OnDestroy()
    {
	    if (instance)
	    {
		    Destroy(instance);
	    }
    }
}
