// Stand-in for the standard assets' image effect (UnityStandardAssets.ImageEffects.BloomOptimized): no picture is
// rendered, so it is only a behaviour that can be enabled.
namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : UnityEngine.MonoBehaviour { }
}
