/*
 * Keeps this object on a spline at the point closest to a target: each frame it asks the spline
 * for the closest parameter in 0..1, shifts it by offset, wraps it per wMode and copies the
 * spline's position and rotation there.
 */
using UnityEngine;

[AddComponentMenu("SuperSplines/Animation/Closest Point Animator")]
public class SplineAnimatorClosestPoint : MonoBehaviour
{
    public Spline spline;
    public Transform target;
    public float offset;
    public WrapMode wMode = WrapMode.Once;
    public int iterations = 5;
    public float diff = .5f;

    void Update()
    {
        // With no target or spline the object simply stays put for that frame.
        if (target == null || spline == null)
        {
            return;
        }
        float t = spline.GetClosestPointParam(target.position, iterations, 0f, 1f);
        t = WrapValue(t + offset, 0, 1f, wMode);
        transform.position = spline.GetPositionOnSpline(t);
        transform.rotation = spline.GetOrientationOnSpline(t);
    }

    /// <summary>
    /// Same wrapping as the time-based animator: offset 0.2 and a closest parameter of 0.9 give 0.1
    /// under Loop and 1 under Once.
    /// </summary>
    float WrapValue(float v, float start, float end, WrapMode wMode)
    {
        switch (wMode)
        {
            case WrapMode.ClampForever:
            case WrapMode.Once:
                return Mathf.Clamp(v, start, end);
            case WrapMode.Loop:
            case WrapMode.Default:
                return Mathf.Repeat(v, (end - start)) + start;
            case WrapMode.PingPong:
                return (Mathf.PingPong(v, (end - start))) + start;
            default:
                return v;
        }
    }
}
