/*
 * Animates this object along a spline like the regular animator, and also tints its renderer by
 * the spline's custom value at the same parameter. The empty menu path keeps it out of the
 * component menu, and a MeshRenderer is required.
 */
using UnityEngine;

[AddComponentMenu("")]
[RequireComponent(typeof(MeshRenderer))]
public class SplineAnimatorCustomValue : MonoBehaviour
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
        float customValue = spline.GetCustomValueOnSpline(t);
        transform.position = spline.GetPositionOnSpline(t);
        transform.rotation = spline.GetOrientationOnSpline(t);
        // Linear blend from red to blue: custom value 0 is pure red, 1 pure blue, 0.25 gives RGB
        // (0.75, 0, 0.25); values outside 0..1 are not clamped. Reading material gives this
        // renderer its own material instance.
        GetComponent<Renderer>().material.color = Color.red * (1 - customValue) + Color.blue * customValue;

    }

    /// <summary>
    /// Wraps the time parameter into [start, end] by wMode, as in the other animators.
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
