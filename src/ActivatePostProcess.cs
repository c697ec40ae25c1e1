using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ActivatePostProcess : MonoBehaviour {

    bool enabled;

    void Awake()
    {
        // HDR and bloom are turned on only when the device reports at least 4000 MB of memory.
        if (SystemInfo.systemMemorySize >= 4000)
        {
            enabled = true;
        }
        Camera.main.hdr = enabled;
        Camera.main.GetComponent<BloomOptimized>().enabled = enabled;
    }

    void OnDestroy()
    {
        // Switches both effects back off so they do not outlast this object.
        Camera.main.hdr = false;
        Camera.main.GetComponent<BloomOptimized>().enabled = false;
    }
}
