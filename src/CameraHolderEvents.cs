/*
 * Drives the camera holder's Animator through named states on layer 0 and passes settings-swipe
 * progress on to the Gameplay scene manager. A settings swipe starts with SettingSwipeLeft or
 * SettingSwipeRight, which set changingSetting. The matching Finished call reports completion to
 * Gameplay and clears the flag, and IsChangingSetting exposes it in between.
 */
using UnityEngine;

public class CameraHolderEvents: MonoBehaviour {
    bool changingSetting;

    [SerializeField]
    Animator animator;
    public void ZeroToStart(bool skipIntro)
    {
        // Normalized time 1.0 starts the clip at its end, so skipping puts the camera straight
        // onto the final pose; 0.0 plays it from the beginning.
        if (skipIntro)
        {
            animator.Play("Base Layer.ZeroToStartCamera", 0, 1.0f);
        }
        else
        {
            animator.Play("Base Layer.ZeroToStartCamera", 0, 0.0f);
        }
    }

    public void StartToPlay()
    {
        animator.Play("Base Layer.StartToPlayCamera", 0, 0.0f);
    }

    public void SettingSwipeLeft()
    {
        animator.Play("Base Layer.SettingSwipeLeft", 0, 0.0f);
        changingSetting = true;
    }

    public void SettingSwipeRight()
    {
        animator.Play("Base Layer.SettingSwipeRight", 0, 0.0f);
        changingSetting = true;
    }

    public void SwipeLeftMiddle()
    {
        // true marks the left direction and false the right, here and in SwipeSettingFinished.
        BaseSceneManager<Gameplay>.Instance.SwipeSettingMiddle(true);
    }

    public void SwipeRightMiddle()
    {
        BaseSceneManager<Gameplay>.Instance.SwipeSettingMiddle(false);
    }

    public void SwipeLeftFinished()
    {
        BaseSceneManager<Gameplay>.Instance.SwipeSettingFinished(true);
        changingSetting = false;
    }

    public void SwipeRightFinished()
    {
        BaseSceneManager<Gameplay>.Instance.SwipeSettingFinished(false);
        changingSetting = false;
    }

    public bool IsChangingSetting()
    {
        return changingSetting;
    }

    public void ToShop()
    {
        animator.Play("Base Layer.ToShopCamera", 0, 0.0f);
    }

    public void FromShop()
    {
        animator.Play("Base Layer.FromShopCamera", 0, 0.0f);
    }

    public void SetCameraControlToManual(bool manual)
    {
        // A disabled Animator stops writing the holder's transform, which leaves the camera free
        // for manual control until it is enabled again.
        if (manual)
        {
            animator.enabled = false;
        }
        else
        {
            animator.enabled = true;
        }
    }
}
