/*
 * Turns on main-camera HDR and bloom only when the device reports at least 4000 MB of system
 * memory, and switches both off again when destroyed.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ActivatePostProcess : MonoBehaviour {

    bool effectsEnabled;

    void Awake()
    {
        if (SystemInfo.systemMemorySize >= 4000)
        {
            effectsEnabled = true;
        }
        Camera.main.hdr = effectsEnabled;
        Camera.main.GetComponent<BloomOptimized>().enabled = effectsEnabled;
    }

    void OnDestroy()
    {
        Camera.main.hdr = false;
        Camera.main.GetComponent<BloomOptimized>().enabled = false;
    }
}
