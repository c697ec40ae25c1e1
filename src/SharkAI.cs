/*
 * Moves the object along a spline. Each frame it looks one step ahead, takes the nearest spline
 * point to that spot, and moves and turns toward it at speed units per second.
 */
using UnityEngine;

public class SharkAI : MonoBehaviour
{
    [SerializeField] private float speed = 20;
    [SerializeField] private Spline AISpline;

    Quaternion AIdirection;
    Vector3 AIposition;

    // Use this for initialization
    void Start()
    {

    }
    void Update()
    {

        Vector3 direction = transform.forward * speed * Time.deltaTime;
        float param = AISpline.GetClosestPointParam(transform.position + direction, 5);

        Vector3 toTarget = (AISpline.GetPositionOnSpline(param) - transform.position).normalized;

        transform.position += toTarget * speed * Time.deltaTime;
        transform.rotation = Quaternion.LookRotation(toTarget);
    }
}
