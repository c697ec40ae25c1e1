/*
 * Turns this object about Y each frame by the first MainBlock's yaw change since the last frame,
 * multiplied by velocity.
 */
using UnityEngine;

public class Gear : MonoBehaviour {

    public GameObject tower;
    public Quaternion towerRot;
    public float velocity = 1.0f;

    void Start() {
        tower = FindObjectOfType<MainBlock>().gameObject;
        towerRot = tower.transform.rotation;
    }

    // Update is called once per frame
    void Update() {
        // DeltaAngle takes the shortest signed step, so a yaw change from 350 to 10 gives 20.
        float delta = Mathf.DeltaAngle(towerRot.eulerAngles.y, tower.transform.rotation.eulerAngles.y)*velocity;
        transform.Rotate(new Vector3(0,delta,0));
        towerRot = tower.transform.rotation;
    }
}
