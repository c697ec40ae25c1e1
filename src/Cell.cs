/*
 * Plays the drop particle effect when a collider on the Base layer enters this cell's trigger, as
 * long as that collider belongs to a MainBlock that has a parentBlock.
 */
using UnityEngine;

public class Cell : MonoBehaviour {
    GameObject main;
    public ParticleSystem dropPS;
	// Use this for initialization
	void Start () {
        main = FindObjectOfType<MainBlock>().gameObject;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other) {
        int baseLayer = LayerMask.NameToLayer("Base");
        if (other.gameObject.layer == baseLayer) {
            if (other.gameObject.GetComponentInParent<MainBlock>() && other.gameObject.GetComponentInParent<MainBlock>().parentBlock != null) {
                MainBlock mainBlock = other.gameObject.GetComponentInParent<MainBlock>();
                // No effect plays while the block's swipe coroutine is running.
                if (mainBlock.swipeCoroutine == null)
                {
                    dropPS.Play();
                }
                
            }
        }
    }
}
