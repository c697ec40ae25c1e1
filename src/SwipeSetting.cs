/*
 * Turns mouse or touch input into swipe and tap commands for Gameplay's settings, with arrow keys
 * as shortcuts. A press resets the gesture flags; while held, each frame measures speed from the
 * previous frame, firing a swipe above swipeSpeed or a tap after tapMinDuration. Once either flag
 * is set, the held branch stops until the next press, and release only taps if neither fired and
 * the press moved little.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipeSetting : MonoBehaviour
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

    private void Update()
    {
        if(Input.GetMouseButtonDown(0))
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
            // Speed is pixels since the previous frame over time since then, e.g. 30 px in 0.02 s
            // is 1500 px/s; on the press frame both are zero, so speed is NaN and no swipe fires.
            var distance = (new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0) - new Vector3(lastTouchPos.x, lastTouchPos.y, 0)).magnitude;

            float deltaTime = Time.time - lastTouchTime;

            var speed = distance / deltaTime;

            // Mathf.Sign returns 1 for zero, so direction is always ±1; if vertical motion
            // dominates, up on the right half or down on the left half counts as +1.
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
                    Gameplay.Instance.SwipeSetting(false);
                    swiped = true;
                }
                else if (direction < 0)
                {
                    Gameplay.Instance.SwipeSetting(true);
                    swiped = true;
                }
            }

            // A long enough hold counts as a tap however far the pointer moved.
            if(Time.time - downTouchTime >= tapMinDuration)
            {
                Gameplay.Instance.SettingTapped();

                tapped = true;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            lastTouchPos = new Vector2(0, 0);
            lastTouchTime = 0;

            var distance = (new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0) - new Vector3(downTouchPos.x, downTouchPos.y, 0)).magnitude;

            // Measured from the press point, so a slow drag past tapMaxLength released before
            // tapMinDuration is neither swipe nor tap.
            if (distance < tapMaxLength && !swiped && !tapped)
            {
                Gameplay.Instance.SettingTapped();
            }
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Gameplay.Instance.SwipeSetting(false);
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Gameplay.Instance.SwipeSetting(true);
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            // SettingTapped runs once per unparented Block, so two such blocks give two calls.
            Block[] blocks = FindObjectsOfType<Block>();

            foreach (var block in blocks)
            {
                if (block.transform.parent == null)
                {
                    Gameplay.Instance.SettingTapped();
                }
            }
        }
    }
}
