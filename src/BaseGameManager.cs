/*
 * Lazily builds one instance per manager type T by instantiating a Resources prefab named after T,
 * placing it under a persistent GameManagers object and caching its component for every later
 * call.
 */
using UnityEngine;

public class BaseGameManager<T> : MonoBehaviour where T : BaseGameManager<T>
{
    static T s_instance;

    public static T GetInstance()
    {
        if (s_instance == null)
        {
            // When the prefab or its component is missing, null is returned and the load is
            // retried on the next call.
            GameObject prefab = Resources.Load(typeof(T).Name) as GameObject;

            if ((prefab == null) || (prefab.GetComponent<T>() == null))
            {
                Debug.LogError("Prefab for game manager " + typeof(T).Name + " is not found");
            }
            else
            {
                GameObject folder = GameObject.Find("GameManagers");
                if (folder == null)
                {
                    folder = new GameObject("GameManagers");
                    DontDestroyOnLoad(folder);
                }

                GameObject go = Instantiate(prefab);
                go.transform.parent = folder.transform;
                s_instance = go.GetComponent<T>();
            }
        }

        return s_instance;
    }
}
