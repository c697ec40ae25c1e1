/*
 * Keeps the player's persistent state: mute flag, coins, selected setting, unlocked settings, gift
 * session counter, ad purchase and tutorial flags. Awake loads each value from PlayerPrefs only
 * when its key exists and otherwise keeps the field default. Each mutator writes its change back
 * immediately. Update keeps the global audio volume in line with the mute flag and ad playback.
 * The unlocked list is stored as a comma-separated string, rebuilt in full on every unlock.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveManager : BaseGameManager<SaveManager>
{

    private bool isMuted;
    /// <summary>
    /// giftSessionNumber starts at 1, so a fresh install is due the first gift.
    /// </summary>
    private int coinsAmount, setting, giftSessionNumber = 1;
    private bool noAds;
    /// <summary>
    /// Premium settings are left out of random unlocks and of the all-unlocked check; setting 0
    /// starts unlocked.
    /// </summary>
    private List<int> premiumSettings = new List<int>() { 21, 22 };
    private List<int> settingsUnlocked = new List<int>() { 0 };
    private bool isTutorialSwipeLeftShown;
    private bool isTutorialSwipeRightShown;
    private bool isTutorialTapShown;
    private bool isTutorialBorderShown;

    /// <summary>
    /// This is the index unlocked through UnlockFBSetting; it is also excluded from random unlocks.
    /// </summary>
    public const int facebookSkin = 1;

    void Awake()
    {
        if (PlayerPrefs.HasKey("isMuted"))
        {
            isMuted = PlayerPrefs.GetInt("isMuted") == 1;
        }
        if (PlayerPrefs.HasKey("coinsAmount"))
        {
            coinsAmount = PlayerPrefs.GetInt("coinsAmount");
        }
        if (PlayerPrefs.HasKey("setting"))
        {
            setting = PlayerPrefs.GetInt("setting");
        }
        if (PlayerPrefs.HasKey("settingsUnlocked"))
        {
            // The saved string replaces the default list, e.g. "0,5,17" gives 0, 5 and 17.
            settingsUnlocked.Clear();
            string settingsUnlockedFromPrefs = PlayerPrefs.GetString("settingsUnlocked");
            string[] settingsAsArray = settingsUnlockedFromPrefs.Split(',');
            foreach (string setting in settingsAsArray)
            {
                settingsUnlocked.Add(int.Parse(setting));
            }
        }
        if (PlayerPrefs.HasKey("giftSessionNumber"))
        {
            giftSessionNumber = PlayerPrefs.GetInt("giftSessionNumber");
        }
        if (PlayerPrefs.HasKey("noAds"))
        {
            noAds = PlayerPrefs.GetInt("noAds") == 1;
        }
        if (PlayerPrefs.HasKey("isTutorialSwipeLeftShown"))
        {
            isTutorialSwipeLeftShown = PlayerPrefs.GetInt("isTutorialSwipeLeftShown") == 1;
        }
        if (PlayerPrefs.HasKey("isTutorialSwipeRightShown"))
        {
            isTutorialSwipeRightShown = PlayerPrefs.GetInt("isTutorialSwipeRightShown") == 1;
        }
        if (PlayerPrefs.HasKey("isTutorialTapShown"))
        {
            isTutorialTapShown = PlayerPrefs.GetInt("isTutorialTapShown") == 1;
        }
        if (PlayerPrefs.HasKey("isTutorialBorderShown"))
        {
            isTutorialBorderShown = PlayerPrefs.GetInt("isTutorialBorderShown") == 1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This check runs every frame, so sound is silenced for the whole ad video and comes back
        // as soon as the video ends, unless muted.
        if (AdsManager.GetInstance().IsVideoPlaying() || isMuted)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
    }

    public bool IsMuted()
    {
        return isMuted;
    }
    public void IsMutedClicked()
    {
        isMuted = !isMuted;
        PlayerPrefs.SetInt("isMuted", isMuted == false ? 0 : 1);
    }
    public int GetCoins()
    {
        return coinsAmount;
    }
    public void CoinsEarned(int earned)
    {
        // Zero or negative amounts are ignored.
        if (earned > 0)
        {
            coinsAmount += earned;
            PlayerPrefs.SetInt("coinsAmount", coinsAmount);
        }
    }
    public bool CoinsSpent(int spent)
    {
        // Refuses non-positive or unaffordable amounts and returns false with the balance
        // unchanged; e.g. with 30 coins, spending 50 returns false.
        if (spent > 0 && spent <= coinsAmount)
        {
            coinsAmount -= spent;
            PlayerPrefs.SetInt("coinsAmount", coinsAmount);
            return true;
        }
        return false;
    }

    public int GetSetting()
    {
        return setting;
    }

    public void SetSetting(int n)
    {
        setting = n;
        PlayerPrefs.SetInt("setting", setting);
    }

    public bool AreAllSettingsUnlocked()
    {
        List<int> settingsLocked = new List<int>();

        // A setting counts as locked only if it is not unlocked, not facebookSkin and not premium;
        // any such index makes this method return false.
        for (int i = 0; i < Gameplay.Instance.GetSettingsNumber(); i++)
        {
            if (!IsSettingUnlocked(i) && i != facebookSkin && !IsSettingPremium(i))
            {
                settingsLocked.Add(i);
            }
        }
        if (settingsLocked.Count == 0)
        {
            return true;
        }
        return false;
    }

    public bool IsSettingUnlocked(int settingToCheck)
    {
        if (settingsUnlocked.Contains(settingToCheck))
        {
            return true;
        }
        return false;
    }

    public bool IsSettingPremium(int settingToCheck)
    {
        foreach (int premiumSetting in premiumSettings)
        {
            if (settingToCheck == premiumSetting)
            {
                return true;
            }
        }
        return false;
    }

    public void UnlockSetting(int premiumSetting)
    {
        // Duplicates are skipped, so this method never adds an index twice to the stored string.
        if (!settingsUnlocked.Contains(premiumSetting))
        {
            settingsUnlocked.Add(premiumSetting);
            // Joins the list with commas, e.g. [0, 21] becomes "0,21", the format Awake parses.
            string settingsUnlockedByIndeces = settingsUnlocked[0].ToString();

            for (int i = 1; i < settingsUnlocked.Count; i++)
            {
                settingsUnlockedByIndeces += "," + settingsUnlocked[i].ToString();
            }

            PlayerPrefs.SetString("settingsUnlocked", settingsUnlockedByIndeces);
        }
    }

    public int UnlockRandomSetting()
    {
        List<int> settingsLocked = new List<int>();

        for (int i = 0; i < Gameplay.Instance.GetSettingsNumber(); i++)
        {
            if (!IsSettingUnlocked(i) && i != facebookSkin && !IsSettingPremium(i))
            {
                settingsLocked.Add(i);
            }
        }

        int rndSetting;

        // Setting 17 is always granted first while it is still locked; after that the pick is
        // uniform over the rest. There must be at least one locked candidate;
        // AreAllSettingsUnlocked reports when there is none.
        if (settingsLocked.Contains(17))
        {
            rndSetting = 17;
        }
        else
        {
            rndSetting = settingsLocked[Random.Range(0, settingsLocked.Count)];
        }


        settingsUnlocked.Add(rndSetting);
        string settingsUnlockedByIndeces = settingsUnlocked[0].ToString();

        for (int i = 1; i < settingsUnlocked.Count; i++)
        {
            settingsUnlockedByIndeces += "," + settingsUnlocked[i].ToString();
        }

        PlayerPrefs.SetString("settingsUnlocked", settingsUnlockedByIndeces);

        return rndSetting;
    }
    public void UnlockFBSetting()
    {
        // Adds facebookSkin and saves the list in the same comma format.
        settingsUnlocked.Add(facebookSkin);
        string settingsUnlockedByIndeces = settingsUnlocked[0].ToString();

        for (int i = 1; i < settingsUnlocked.Count; i++)
        {
            settingsUnlockedByIndeces += "," + settingsUnlocked[i].ToString();
        }

        PlayerPrefs.SetString("settingsUnlocked", settingsUnlockedByIndeces);
    }

    public int NeedToGiveFreeGift()
    {
        // Returns the coin amount of a due gift without advancing the counter; FreeGiftReceived
        // advances it once the gift is given. Sessions 1 and 3 give 50, 12 gives 40, 21 gives 30,
        // and later sessions such as 30 and 39 give 20.
        if (giftSessionNumber == 1)
        {
            return 50;
        }
        if (giftSessionNumber == 3)
        {
            return 50;
        }
        if (giftSessionNumber == 12)
        {
            return 40;
        }
        if (giftSessionNumber == 21)
        {
            return 30;
        }
        if ((giftSessionNumber - 3) % 9 == 0) // 12, 21, 30...
        {
            return 20;
        }
        // When no gift is due, the counter moves on and is saved; e.g. 2 becomes 3, so the next
        // call returns 50.
        giftSessionNumber++;
        PlayerPrefs.SetInt("giftSessionNumber", giftSessionNumber);
        return 0;
    }

    public void FreeGiftReceived()
    {
        giftSessionNumber++;
        PlayerPrefs.SetInt("giftSessionNumber", giftSessionNumber);
    }
    /// <summary>
    /// Each tutorial flag is set once and saved as 1; nothing here resets it.
    /// </summary>
    public void SetTutorialSwipeLeftShown()
    {
        isTutorialSwipeLeftShown = true;
        PlayerPrefs.SetInt("isTutorialSwipeLeftShown", 1);
    }
    public void SetTutorialSwipeRightShown()
    {
        isTutorialSwipeRightShown = true;
        PlayerPrefs.SetInt("isTutorialSwipeRightShown", 1);
    }
    public void SetTutorialTapShown()
    {
        isTutorialTapShown = true;
        PlayerPrefs.SetInt("isTutorialTapShown", 1);
    }
    public void SetTutorialBorderShown()
    {
        isTutorialBorderShown = true;
        PlayerPrefs.SetInt("isTutorialBorderShown", 1);
    }
    public bool GetTutorialSwipeLeftShown()
    {
        return isTutorialSwipeLeftShown;
    }
    public bool GetTutorialSwipeRightShown()
    {
        return isTutorialSwipeRightShown;
    }
    public bool GetTutorialTapShown()
    {
        return isTutorialTapShown;
    }
    public bool GetTutorialBorderShown()
    {
        return isTutorialBorderShown;
    }
    public bool NoAds()
    {
        return noAds;
    }
    public void NoAdsBought()
    {
        // The purchase is saved as 1 and read back in Awake.
        noAds = true;
        PlayerPrefs.SetInt("noAds", 1);
    }
}
