/*
 * Moves this object along a spline over time: each frame passedTime grows by deltaTime times
 * speed, offSet is added, the sum is wrapped into 0..1, and position and rotation are read from
 * the spline at that parameter.
 */
using UnityEngine;

[AddComponentMenu("SuperSplines/Animation/Regular Animator")]
public class SplineAnimator : MonoBehaviour
{
    public Spline spline;
    public float offSet;
    public float passedTime;
    public WrapMode wrapMode = WrapMode.Once;
    public float speed = 1f;

    void Update()
    {
        passedTime += (Time.deltaTime * speed);
        float t = WrapValue(passedTime + offSet, 0, 1f, wrapMode);
        transform.position = spline.GetPositionOnSpline(t);
        transform.rotation = spline.GetOrientationOnSpline(t);
    }

    /// <summary>
    /// Maps v into [start, end]; with 0 and 1 and v = 1.3, Once and ClampForever give 1, Loop and
    /// Default give 0.3, PingPong gives 0.7, and any other mode returns v unchanged.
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
