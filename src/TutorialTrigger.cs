/*
 * Reports any collider entering this trigger to Gameplay's tutorial handler.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Gameplay.Instance.TutorialTrigger();
    }
}
