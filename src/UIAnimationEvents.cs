/*
 * Links UI animation to game flow: each transition method jumps the Animator to a named state on
 * layer 0, and each Finished method, plus StartAmbient, forwards to one Gameplay call. Only some
 * transitions have a Finished counterpart, and both StartToPlayFinished and FromPauseFinished
 * resume through gameplay.Play.
 */
using UnityEngine;

public class UIAnimationEvents : MonoBehaviour
{
    [SerializeField]
    private Gameplay gameplay;

    [SerializeField]
    private Animator animator;

    public void ZeroToStart(bool skipIntro)
    {
        // Skipping the intro starts the state at normalized time 0.75, so only its last quarter
        // plays.
        if(skipIntro)
        {
            animator.Play("Base Layer.ZeroToStart", 0, 0.75f);
        }
        else
        {
            animator.Play("Base Layer.ZeroToStart", 0, 0);
        }
        
    }

    #region Start

    public void StartToPlay()
    {
        // Animator.Play with time 0 jumps to the state without blending and restarts it even if it
        // is already playing.
        animator.Play("Base Layer.StartToPlay", 0, 0);
    }

    public void StartToPlayFinished()
    {
        gameplay.Play();
    }

    public void StartAmbient()
    {
        gameplay.StartAmbient();
    }

    #endregion

    #region Pause

    public void ToPause()
    {
        animator.Play("Base Layer.ToPause", 0, 0);
    }

    public void FromPause()
    {
        animator.Play("Base Layer.FromPause", 0, 0);
    }

    public void FromPauseFinished()
    {
        gameplay.Play();
    }

    #endregion

    #region GameOver

    public void GameOver()
    {
        animator.Play("Base Layer.GameOver", 0, 0);
    }

    #endregion

    #region Shop

    public void ToShop()
    {
        animator.Play("Base Layer.ToShop", 0, 0);
    }

    public void ToShopFinished()
    {
        gameplay.ShopEntered();
    }

    public void FromShop()
    {
        animator.Play("Base Layer.FromShop", 0, 0);
    }

    #endregion

    #region SettingUnlocked

    public void SettingUnlocked()
    {
        animator.Play("Base Layer.SettingUnlocked", 0, 0);
    }

    public void SettingUnlockedFinished()
    {
        gameplay.Boom();
    }
    #endregion

    #region Settings

    public void ToSettings()
    {
        animator.Play("Base Layer.ToSettings", 0, 0);
    }

    public void FromSettings()
    {
        animator.Play("Base Layer.FromSettings", 0, 0);
    }

    #endregion

    #region VideoPrize

    public void VideoPrize()
    {
        animator.Play("Base Layer.VideoPrize", 0, 0);
    }

    public void VideoPrizeFinished()
    {
        gameplay.VideoReward();
    }

    #endregion

    #region Gift

    public void GiftPrize()
    {
        animator.Play("Base Layer.GiftPrize", 0, 0);
    }

    public void GiftPrizeFinished()
    {
        gameplay.GiftReward();
    }

    #endregion
}
