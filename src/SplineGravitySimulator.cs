/*
 * Pulls a Rigidbody toward the nearest point of a spline with an inverse-square force; Start
 * switches off Unity's own gravity so only this pull acts.
 */
using UnityEngine;

[AddComponentMenu("SuperSplines/Animation/Gravity Animator")]
public class SplineGravitySimulator : MonoBehaviour
{
    public Spline spline;
    public float gravityConstant = 9.81f;
    public int iterations = 5;
    void Start()
    {
        GetComponent<Rigidbody>().useGravity = false;
    }
    void FixedUpdate()
    {
        if(GetComponent<Rigidbody>() == null || spline == null)
        {
            return;
        }
        float t = spline.GetClosestPointParam(GetComponent<Rigidbody>().position, iterations, 0f, 1f);
        Vector3 p = spline.GetPositionOnSpline(t);
        Vector3 forceDir = p - GetComponent<Rigidbody>().position;
        // forceDir times its length to the power -3 has length 1/d², so at distance 2 the force is
        // gravityConstant * mass / 4 toward the spline.
        Vector3 force = forceDir * Mathf.Pow(forceDir.magnitude, -3f) * gravityConstant * GetComponent<Rigidbody>().mass;
        GetComponent<Rigidbody>().AddForce(force);
    }
}
