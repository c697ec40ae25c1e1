/*
 * Finds and caches the first scene object of type T on first access; null is returned and retried
 * when none exists.
 */
using UnityEngine;

public class BaseSceneManager<T> : MonoBehaviour where T : BaseSceneManager<T>
{
    private static T s_instance;

    #region Public properties
    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
            }
            return s_instance;
        }
    }
    #endregion    
}
