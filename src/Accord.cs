using UnityEngine;

/// <summary>
/// Survives scene loads because Awake marks it DontDestroyOnLoad. Update does nothing.
/// </summary>
public class Accord : MonoBehaviour
{
    //----------------------------------
    public Accord()
    {

    }

    //----------------------------------
    void Awake()
    {
        //Makes sure noone destroys the thing
        DontDestroyOnLoad(this);
    }


    //----------------------------------
    // Update is called once per frame
    void Update()
    {

    }

}
