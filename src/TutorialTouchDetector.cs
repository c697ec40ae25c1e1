/*
 * Detects the same swipes and taps as the settings swipe handler but reports them to Gameplay's
 * tutorial methods, with arrow keys as shortcuts. Per press it resets its flags, checks each held
 * frame for a fast swipe or a long hold, and on release treats a short move with nothing fired as
 * a tap. The held checks stop as soon as a swipe or hold-tap has fired.
 */
using UnityEngine;

public class TutorialTouchDetector : MonoBehaviour
{
    [SerializeField]
    private float swipeSpeed;
    [SerializeField]
    private float tapMaxLength;
    [SerializeField]
    private float tapMinDuration;

    private float lastTouchTime;
    private Vector2 lastTouchPos = new Vector2(0, 0);
    private Vector2 downTouchPos = new Vector2(0, 0);

    private bool swiped;

    private bool tapped;

    private float downTouchTime;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            downTouchPos = Input.mousePosition;

            downTouchTime = Time.time;

            lastTouchPos = downTouchPos;

            lastTouchTime = downTouchTime;

            swiped = false;

            tapped = false;
        }

        if (Input.GetMouseButton(0) && !swiped && !tapped)
        {
            var distance = (new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0) - new Vector3(lastTouchPos.x, lastTouchPos.y, 0)).magnitude;

            float deltaTime = Time.time - lastTouchTime;

            // Per-frame pointer speed in pixels per second; on the press frame distance and
            // elapsed time are both zero, giving NaN, which never passes the swipeSpeed test.
            var speed = distance / deltaTime;

            // Sign of zero is 1; when vertical motion dominates, up on the right half or down on
            // the left half counts as a right swipe, anything else as left.
            float direction = Mathf.Sign(Input.mousePosition.x - lastTouchPos.x);
            if (Mathf.Abs(Input.mousePosition.y - lastTouchPos.y) > Mathf.Abs(Input.mousePosition.x - lastTouchPos.x))
            {
                if (Input.mousePosition.y > lastTouchPos.y && Input.mousePosition.x > Screen.width / 2f ||
                    Input.mousePosition.y < lastTouchPos.y && Input.mousePosition.x < Screen.width / 2f)
                {
                    direction = 1;
                }
                else
                {
                    direction = -1;
                }
            }

            lastTouchPos = Input.mousePosition;

            lastTouchTime = Time.time;

            if (speed > swipeSpeed)
            {
                if (direction > 0)
                {
                    Gameplay.Instance.TutorialSwipeRight();
                    swiped = true;
                }
                else if (direction < 0)
                {
                    Gameplay.Instance.TutorialSwipeLeft();
                    swiped = true;
                }
            }

            // A hold reaching tapMinDuration taps without waiting for release.
            if (Time.time - downTouchTime >= tapMinDuration)
            {
                Gameplay.Instance.TutorialTap();

                tapped = true;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            lastTouchPos = new Vector2(0, 0);
            lastTouchTime = 0;

            var distance = (new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0) - new Vector3(downTouchPos.x, downTouchPos.y, 0)).magnitude;

            // Distance is from the press point; a press that swiped or already hold-tapped never
            // adds a tap here.
            if (distance < tapMaxLength && !swiped && !tapped)
            {
                Gameplay.Instance.TutorialTap();
            }
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Gameplay.Instance.TutorialSwipeLeft();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Gameplay.Instance.TutorialSwipeRight();
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            // One TutorialTap call per Block that has no parent.
            Block[] blocks = FindObjectsOfType<Block>();

            foreach (var block in blocks)
            {
                if (block.transform.parent == null)
                {
                    Gameplay.Instance.TutorialTap();
                }
            }
        }
    }
}
