/*
 * Runs one play session of a tower-stacking game and its planet shop in a single scene. Start
 * loads the saved coins, the chosen setting and the tutorial flags, then spawns that setting's
 * prefab under the tower. Update drives difficulty from score, keeps the score and coin labels
 * current, detects a loss once the tower's stack level passes 9, and refreshes the shop overlays
 * and prices. The public methods are targets for UI buttons and animation events: play, pause,
 * restart, shop swipes, unlocks, rewards and tutorials. They share isPaused, score, settingNumber
 * and the queue of pending swipes, and the static showIntro and boom outlive scene reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Gameplay : BaseSceneManager<Gameplay> {

	// Info from outside
	[SerializeField] private SaveUtil saveUtil;
	[SerializeField] public MainBlock tower;
	[SerializeField] private TetrisGenerator generator;
	[SerializeField] private CameraHolderEvents cameraHolderEvents;
	[SerializeField] private UIAnimationEvents ui;
	[SerializeField] private AudioSource ambient;
	[SerializeField] private Sprite muted;
	[SerializeField] private Sprite notMuted;
	[SerializeField] private Button muteButton;
	[SerializeField] private List<GameObject> settings;

	// Info from inside
	private bool isPaused = true;
	private int score;
	/// <summary>
	/// Number of whole 40-point blocks already paid out as coins, so ScoreEarned pays each block
	/// only once.
	/// </summary>
	private int scoreAwarded;
	/// <summary>
	/// Static, so it keeps its value across scene reloads: only the first load and a reload from
	/// RestartWithIntro play the intro.
	/// </summary>
	private static bool showIntro = true;
	private bool enoughForSkin = false;
	/// <summary>
	/// Written by GameOver and paid out later by GiftReward.
	/// </summary>
	private int giftValue;
	private bool inSettings;

	// Tutorials:
	[SerializeField] private GameObject tutorialSwipeLeft;
	[SerializeField] private ParticleSystem PSBoom;
	[SerializeField] private GameObject tutorialSwipeRight;
	[SerializeField] private GameObject tutorialTap;
	[SerializeField] private GameObject tutorialBorder;
	[SerializeField] private TutorialTrigger tutorialTrigger;
	/// <summary>
	/// These four flags are loaded in Start from the saved "shown" flags and cleared as each
	/// tutorial step completes.
	/// </summary>
	private bool tutorialNeedToSwipeLeft = true;
	private bool tutorialNeedToSwipeRight = true;
	private bool tutorialNeedToTap = true;
	private bool tutorialNeedToExplainBorder = true;

	// House-keeping variables
	[SerializeField] private Text scoreInGameText;
	[SerializeField] private Text coinsText;
	[SerializeField] private Text scoreFinalText;
	[SerializeField] private Text scoreBestText;
	[SerializeField] private Text scoreFinalTextForScreenshot;
	[SerializeField] private Text scoreBestTextForScreenshot;
	[SerializeField] private Animator swipeTutorial;
	[SerializeField] private GameObject watchVideo;
	[SerializeField] private GameObject buySkin;
	[SerializeField] private Animator greenRedPlanet;
	[SerializeField] private GameObject lockedSign;
	[SerializeField] private GameObject tapToSelect;
	[SerializeField] private GameObject freeGift;
	[SerializeField] private AudioSource swipeSound;
	[SerializeField] private AudioSource clickSound;
	[SerializeField] private Animator coinsGhost;
	[SerializeField] private Text coinsTextGhost;
	[SerializeField] private NativeShare nativeShare;
	[SerializeField] private GameObject unlockSettingFB;
	[SerializeField] private GameObject unlockPremiumSkin;
	[SerializeField] private Animator unlockPremiumSkinAnimator;
	/// <summary>
	/// Static, so the instance created in Start is reused after a scene reload instead of being
	/// loaded again.
	/// </summary>
	[SerializeField] static private Boom boom;
	[SerializeField] private Button noAdsButton;
	[SerializeField] private AudioSource rewardSound;
	[SerializeField] private Text rewardText;
	[SerializeField] private AudioSource winSound;
	[SerializeField] private GameObject nextPlanet;
	[SerializeField] private GameObject previousPlanet;
	[SerializeField] private GameObject swipeSetting;
	[SerializeField] private GameObject tapToPlay;
	[SerializeField] private GameObject tapToContinue;
	[SerializeField] private GameObject tapToRestart;
	[SerializeField] private PressBack pressBack;
	[SerializeField] private GameObject restoreButton;
	[SerializeField] private Animator shopButton;
	/// <summary>
	/// Index into settings. In the shop it tracks the planet on screen, and it is saved as the
	/// active setting only when the player selects or unlocks one.
	/// </summary>
	private int settingNumber;
	private GameObject setting;
	private const int skinPrice = 100;
	private const int premiumSkinPrice = 300;
	private const int videoReward = 20;
	/// <summary>
	/// Queued swipe deltas (+1 for left, -1 for right) made while a swipe animation is running.
	/// SwipeSetting keeps at most two, and SwipeSettingFinished plays them one by one.
	/// </summary>
	private List<int> swipeSettingStack = new List<int>();
	private void Start() {
		Debug.Log("Gameplay_Start============");
		// Initialize based on settings
		// Buy skin
		enoughForSkin = BaseGameManager<SaveManager>.GetInstance().GetCoins() >= skinPrice;
		if (enoughForSkin)
		greenRedPlanet.Play("Base Layer.PlanetGreen",0,0);
		else
		greenRedPlanet.Play("Base Layer.PlanetRed",0,0);
		// Settings
		settingNumber = BaseGameManager<SaveManager>.GetInstance().GetSetting();
		// Spawned as a child of the tower. SwipeSettingMiddle destroys and replaces it when the
		// shop changes planet.
		setting = Instantiate(settings[settingNumber], tower.transform);
		// FPS
		Application.targetFrameRate = 60;
		// Animations
		cameraHolderEvents.ZeroToStart(!showIntro);
		ui.ZeroToStart(!showIntro);
		showIntro = false;
		// Mute
		UpdateIsMuted();
		// Coins
		coinsText.text = BaseGameManager<SaveManager>.GetInstance().GetCoins().ToString();
		// Tutorials
		tutorialNeedToSwipeLeft = !BaseGameManager<SaveManager>.GetInstance().GetTutorialSwipeLeftShown();
		tutorialNeedToSwipeRight = !BaseGameManager<SaveManager>.GetInstance().GetTutorialSwipeRightShown();
		tutorialNeedToTap = !BaseGameManager<SaveManager>.GetInstance().GetTutorialTapShown();
		tutorialNeedToExplainBorder = !BaseGameManager<SaveManager>.GetInstance().GetTutorialBorderShown();
		// Boom
		if (boom == null) {
			// Created only when the static reference is empty, which is the first scene load. It
			// stays hidden until Boom runs.
			boom = (Instantiate(Resources.Load("Boom")) as GameObject).GetComponent<Boom>();
			boom.gameObject.SetActive(false);
		}
		// Restore button
		restoreButton.SetActive(false);
		// The shop button keeps its new-planets animation until ShopClicked stores this key.
		if (!PlayerPrefs.HasKey("planets_1_3"))
		shopButton.Play("Base Layer.NewPlanets", 0, 0);
		// Walks every active root object, including inactive descendants. Labels whose text
		// matches an exact literal get new text, and buttons named Star, GC, NoAds, Like or Share
		// are hidden.
		foreach (GameObject b in FindObjectsOfType<GameObject>())
		{
			if (b.transform.parent == null)
			{
				foreach (Text t in b.GetComponentsInChildren<Text>(true))
				{
					Debug.Log(t.text+"-------------------"+t.name);
					if ("TAP TO PLAY"==t.text)
						t.text = "<size=140>点击开始</size>";
					if ("KUBIK"==t.text)
						t.text = "<size=130>方块消消乐3D版</size>";
					if ("SCORE"==t.text)
						t.text = "得分";
					if (t.text == "在FB上关注TELBETOR")
						t.text = "点击解锁";
				}
				Button[] bs = b.GetComponentsInChildren<Button>(true);
				for (int i = 0; i < bs.Length; i++)
				{
					Debug.Log(bs[i].name + "------------------0000000000-");
					if (bs[i].name == "Star")
						bs[i].gameObject.SetActive(false);
					if (bs[i].name == "GC")
						bs[i].gameObject.SetActive(false);
					if (bs[i].name == "NoAds")
						bs[i].gameObject.SetActive(false);
					if (bs[i].name == "Like")
						bs[i].gameObject.SetActive(false);
					if (bs[i].name == "Share")
						bs[i].gameObject.SetActive(false);
				}
			}
		}
		
	}

	private void Update() {
		// Difficulty goes from 0 to 1 as the score goes from 50 to 2000. For example, a score of
		// 30 gives 0, 1025 gives (975/1950) = 0.5, and 3000 clamps to 1.
		generator.difficulty = Mathf.Clamp01((score-50)/1950f);

		// In game score
		if (IsPaused() || tutorialBorder.activeInHierarchy) {
			scoreInGameText.gameObject.SetActive(false);
		} else {
			scoreInGameText.gameObject.SetActive(true);
			scoreInGameText.text = score.ToString();
		}

		// Coins
		AnimateCoinsChanges(BaseGameManager<SaveManager>.GetInstance().GetCoins());

		// Loose
		if (9 - tower.currentStackLevel < 0 && !IsPaused()) {
			PSBoom.Play();
			scoreFinalText.text = score.ToString();
			scoreFinalTextForScreenshot.text = score.ToString();
			// The best score is compared before GameOver calls ScoreGot, so the comparison uses
			// the previous record.
			if (score > BaseGameManager<ScoreManager>.GetInstance().GetScore()) {
				scoreBestText.text = BaseGameManager<LocalizationManager>.GetInstance().GetString("NEW_RECORD");
				scoreBestTextForScreenshot.text = BaseGameManager<LocalizationManager>.GetInstance().GetString("NEW_RECORD");
			} else {
				scoreBestText.text = BaseGameManager<LocalizationManager>.GetInstance().GetString("BEST_TEXT") + " " + BaseGameManager<ScoreManager>.GetInstance().GetScore().ToString();
				scoreBestTextForScreenshot.text = BaseGameManager<LocalizationManager>.GetInstance().GetString("BEST_TEXT") + " " + BaseGameManager<ScoreManager>.GetInstance().GetScore().ToString();
			}
			winSound.Play();
			GameOver();
		}

		// Update setting buttons	
		if (IsPaused()) {
			if (BaseGameManager<SaveManager>.GetInstance().IsSettingUnlocked(settingNumber)) {
				unlockSettingFB.SetActive(false);
				lockedSign.SetActive(false);
				tapToSelect.SetActive(!cameraHolderEvents.IsChangingSetting() && !swipeTutorial.gameObject.activeInHierarchy);
				unlockPremiumSkin.SetActive(false);
			} else if (settingNumber == SaveManager.facebookSkin) {
				unlockSettingFB.SetActive(!cameraHolderEvents.IsChangingSetting());
				lockedSign.SetActive(false);
				tapToSelect.SetActive(false);
				unlockPremiumSkin.SetActive(false);
			} else if (BaseGameManager<SaveManager>.GetInstance().IsSettingPremium(settingNumber)) {
				unlockSettingFB.SetActive(false);
				lockedSign.SetActive(false);
				tapToSelect.SetActive(false);
				if (!cameraHolderEvents.IsChangingSetting()) {
					// Colour, interactability and text are set only when the button first appears,
					// so a coin change while it is visible shows only after it has been hidden and
					// shown again. With 120 coins the label reads "120/300" and the button is
					// disabled.
					if (!unlockPremiumSkin.activeInHierarchy) {
						unlockPremiumSkin.SetActive(true);
						if (BaseGameManager<SaveManager>.GetInstance().GetCoins() >= premiumSkinPrice) {
							unlockPremiumSkinAnimator.GetComponent<Animator>().Play("Base Layer.PlanetGreen",0,0);
							unlockPremiumSkin.GetComponent<Button>().interactable = true;
							unlockPremiumSkin.GetComponentInChildren<Text>().text = premiumSkinPrice.ToString();
						} else {
							unlockPremiumSkinAnimator.GetComponent<Animator>().Play("Base Layer.PlanetRed",0,0);
							unlockPremiumSkin.GetComponent<Button>().interactable = false;
							unlockPremiumSkin.GetComponentInChildren<Text>().text = BaseGameManager<SaveManager>.GetInstance().GetCoins().ToString()+"/"+premiumSkinPrice.ToString();
						}
					}
				} else {
					unlockPremiumSkin.SetActive(false);
				}
			} else {
				unlockSettingFB.SetActive(false);
				lockedSign.SetActive(!cameraHolderEvents.IsChangingSetting());
				tapToSelect.SetActive(false);
				unlockPremiumSkin.SetActive(false);
			}
		}
		// Update setting swipe buttons
		if (swipeSetting.activeInHierarchy && !cameraHolderEvents.IsChangingSetting()) {
			// The first planet shows only the next arrow and the last shows only the previous
			// arrow. Both arrows hide while a swipe animation is running.
			if (settingNumber == 0) {
				nextPlanet.SetActive(true);
				previousPlanet.SetActive(false);
			} else if (settingNumber == GetSettingsNumber() - 1) {
				nextPlanet.SetActive(false);
				previousPlanet.SetActive(true);
			} else {
				nextPlanet.SetActive(true);
				previousPlanet.SetActive(true);
			}
		} else {
			nextPlanet.SetActive(false);
			previousPlanet.SetActive(false);
		}
		
		// All settings unlocked
		if (BaseGameManager<SaveManager>.GetInstance().AreAllSettingsUnlocked()) {
			buySkin.SetActive(false);
		}
		
		// Buy skin button update
		if (!enoughForSkin && BaseGameManager<SaveManager>.GetInstance().GetCoins() >= skinPrice) {
			greenRedPlanet.Play("Base Layer.PlanetGreen",0,0);
			enoughForSkin = true;
		} else if (enoughForSkin && BaseGameManager<SaveManager>.GetInstance().GetCoins() < skinPrice) {
			greenRedPlanet.Play("Base Layer.PlanetRed",0,0);
			enoughForSkin = false;
		}
		if (enoughForSkin) {
			buySkin.GetComponent<Button>().interactable = true;
			buySkin.GetComponentInChildren<Text>(true).text = skinPrice.ToString();
		} else {
			buySkin.GetComponent<Button>().interactable = false;
			// Below the price the label shows progress, for example "35/100" with 35 coins.
			buySkin.GetComponentInChildren<Text>(true).text = BaseGameManager<SaveManager>.GetInstance().GetCoins().ToString()+"/"+skinPrice.ToString();
		}

		// No Ads button update
		noAdsButton.interactable = !BaseGameManager<SaveManager>.GetInstance().NoAds();

		// The Escape key, which is Android's back button, quits the app.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}

	}

	public bool IsPaused() {
		return isPaused;
	}

	public void PlayTapped() {
		Debug.Log("Gameplay_PlayTapped============");
        // Calls the Java method "ShowBanner" on the current Android activity, then starts the
        // camera and UI transitions. isPaused stays true here, and Play is what clears it.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("ShowBanner");
		cameraHolderEvents.StartToPlay();
		ui.StartToPlay();
	}

	public void Play() {
		Debug.Log("Gameplay_Play============");
		SetPaused(false);
		cameraHolderEvents.SetCameraControlToManual(true);
	}

	public void Restart() {
		Debug.Log("Gameplay_Testart============");
		// Reloads the current scene by build index. showIntro is false by now, so the reload skips
		// the intro.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
	}

	public void RestartWithIntro() {
		Debug.Log("Gameplay_RestartWithIntro============");
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
		// Setting the flag after the LoadScene call still works because Unity finishes a LoadScene
		// on the next frame, before the new Start reads showIntro.
		showIntro = true;
	}

	public void Pause() {
		Debug.Log("Gameplay_Pause============");
		SetPaused(true);
		ui.ToPause();
		clickSound.Play();
	}

	public void UnPause() {
		Debug.Log("Gameplay_UnPause============");
		// Only starts the resume animation. isPaused stays true here.
		ui.FromPause();
	}

	public void Revive() {
		Debug.Log("Gameplay_Revive============");
		// Restores the state that saveUtil saved, then resumes play with manual camera control.
		saveUtil.LoadGame();
		Play();
	}

	private void GameOver() {
		Debug.Log("Gameplay_GameOver============");
        // Calls the activity's "showInters" method, then pauses so the loss check in Update can't
        // fire again.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("showInters");
		SetPaused(true);
		BaseGameManager<ScoreManager>.GetInstance().ScoreGot(score);
		ui.GameOver();
		// The gift is always 50, so the gift button is always shown. Its value is copied into the
		// field so that FreeGiftClicked and GiftReward can use it.
		int giftValue = 50;
		if (giftValue > 0) {
				freeGift.SetActive(true);
				freeGift.GetComponentInChildren<Text>().text = "+"+giftValue.ToString();
				this.giftValue = giftValue;
		}
		// Tutorials
		tutorialBorder.SetActive(false);
	}

	public void ShowGCMenu() {
		Debug.Log("Gameplay_ShowGCMenu============");
		Debug.Log(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name+"---------------");
		BaseGameManager<ScoreManager>.GetInstance().ShowGCMenu();
		clickSound.Play();
	}

	public void TestAds() {
		Debug.Log("Gameplay_TestAds============");
		BaseGameManager<AdsManager>.GetInstance().TestAds();
	}

	public void StartAmbient() {
		Debug.Log("Gameplay_StartAmbient============");
		ambient.Play();
	}

	public void UpdateIsMuted(bool clicked = false) {
		if (clicked) {
			// clicked is true only for the button press, which toggles the saved mute state. Start
			// passes nothing, so it only syncs the icon.
			clickSound.Play();
			BaseGameManager<SaveManager>.GetInstance().IsMutedClicked();
		}
		if (BaseGameManager<SaveManager>.GetInstance().IsMuted())
			muteButton.image.sprite = muted;
		else
			muteButton.image.sprite = notMuted;
	}
	
	public void ScoreEarned(int earned) {
		Debug.Log("Gameplay_ScoreEarned============");
		score += earned;
		// One coin for each full 40 points, paying only the difference. Score 75 gives 1 coin;
		// earning 10 more gives 85, so (85-5)/40 = 2 and one more coin is paid.
		int scoreToCoins = (score-score%40)/40;
		if (scoreToCoins > scoreAwarded) {
			BaseGameManager<SaveManager>.GetInstance().CoinsEarned(scoreToCoins-scoreAwarded);
			scoreAwarded = scoreToCoins;
		}
	}

	public void ShopClicked() {
		Debug.Log("Gameplay_ShopClicked============");
		ui.ToShop();
		cameraHolderEvents.ToShop();
		clickSound.Play();
		
		// Storing this key stops the new-planets animation here and in later Start calls.
		PlayerPrefs.SetInt("planets_1_3", 1);
		shopButton.Play("Base Layer.Empty",0,0);
	}

	public void SwipeSetting(bool left) {
		Debug.Log("Gameplay_SwipeSetting============");
		// A left swipe moves to the next index (+1), a right swipe to the previous one (-1). When
		// idle, the index changes at once if it stays in range and the camera animation starts.
		// Otherwise the delta is queued only if the total target stays in range and fewer than two
		// deltas are queued.
		int delta = left?1:-1;
		if (swipeSettingStack.Count == 0 && !cameraHolderEvents.IsChangingSetting()) {
			if (settingNumber+delta >= 0 && settingNumber+delta < settings.Count) {
				settingNumber += delta;
				if (left) {
					cameraHolderEvents.SettingSwipeLeft();
					swipeSound.Play();
				} else {
					cameraHolderEvents.SettingSwipeRight();
					swipeSound.Play();
				}
			}
		} else {
			int sum = delta;
			foreach (int i in swipeSettingStack) {
				sum += i;
			}
			// For example, with settingNumber 2 and the queue [+1], another left swipe gives sum
			// 2, so it is queued only if index 4 is below settings.Count.
			if (settingNumber+sum >= 0 && settingNumber+sum < settings.Count && swipeSettingStack.Count < 2) {
				swipeSettingStack.Add(delta);
			}
		}
		// Turn off tutorial
		swipeTutorial.gameObject.SetActive(false);
	}

	public void SettingTapped() {
		Debug.Log("Gameplay_SettingTapped============");
		// Only an unlocked planet can be selected. Clearing the queue stops further queued swipes
		// from playing after the shop closes.
		if (!cameraHolderEvents.IsChangingSetting() && BaseGameManager<SaveManager>.GetInstance().IsSettingUnlocked(settingNumber)) {
			swipeSettingStack.Clear();
			ui.FromShop();
			cameraHolderEvents.FromShop();
			BaseGameManager<SaveManager>.GetInstance().SetSetting(settingNumber);
			swipeTutorial.gameObject.SetActive(false);
		}
	}

	public void SwipeSettingMiddle(bool left) {
		Debug.Log("Gameplay_SwipeSettingMiddle============");
		// Change it immediately after setting changing animation has started
		Destroy(setting);
		setting = Instantiate(settings[settingNumber], tower.transform);
	}

	public void SwipeSettingFinished(bool left) {
		Debug.Log("Gameplay_SwipeSettingFinished============");
		// If we have setting stack animate it as well
		// Change it when we are back with camera to 0
		if (swipeSettingStack.Count > 0) {
			// Takes the oldest queued delta, applies it and starts the next animation. A +1 delta
			// returns early, while a -1 delta falls through to the button pass below.
			int settingChange = swipeSettingStack[0];
			swipeSettingStack.RemoveAt(0);
			settingNumber += settingChange;
			// Setting changed, rotate been back and continue to change setting
			if (settingChange == 1) {
				cameraHolderEvents.SettingSwipeLeft();
				swipeSound.Play();
				return;
			} else {
				cameraHolderEvents.SettingSwipeRight();
				swipeSound.Play();
			}
		}
		// Hides every button named FBSkin under the active root objects after a finished swipe
		// that did not return early.
		foreach (GameObject b in FindObjectsOfType<GameObject>())
		{
			if (b.transform.parent == null)
			{
				Button[] bs = b.GetComponentsInChildren<Button>(true);
				for (int i = 0; i < bs.Length; i++)
				{
					Debug.Log(bs[i].name + "------------------0000000000-");
					if (bs[i].name == "FBSkin")
						bs[i].gameObject.SetActive(false);
				}
			}
		}
	}

	public void ShopEntered() {
		Debug.Log("Gameplay_ShopEntered============");
		// The swipe hint is shown only when the shop opens on the first planet.
		if (settingNumber == 0) {
			swipeTutorial.gameObject.SetActive(true);
			swipeTutorial.Play("Base Layer.SwipeLeft",0,0);
		}
	}

	private void SetPaused(bool paused) {
		isPaused = paused;
	}

	public int GetSettingsNumber() {
		return settings.Count;
	}

	public void ShowVideo() {
	}

	public void VideoShown(bool success) {
		Debug.Log("Gameplay_VideoShown============");
		// Only shows the reward text and animation. The coins themselves are paid by VideoReward.
		if (success) {
			rewardText.text = "+"+videoReward.ToString();
			rewardSound.Play();
			ui.VideoPrize();
		}
		watchVideo.SetActive(false);
	}

	public void VideoReward() {
		Debug.Log("Gameplay_VideoReward============");
		BaseGameManager<SaveManager>.GetInstance().CoinsEarned(videoReward);
	}

	public void UnlockRandomSetting() {
		Debug.Log("Gameplay_UnlockRandomSetting============");
		// CoinsSpent reports whether the price could be paid. Only on success is a random setting
		// unlocked, shown and saved, but the unlock animation and click sound play either way.
		if (BaseGameManager<SaveManager>.GetInstance().CoinsSpent(skinPrice)) {
			settingNumber = BaseGameManager<SaveManager>.GetInstance().UnlockRandomSetting();
			BaseGameManager<SaveManager>.GetInstance().SetSetting(settingNumber);
		}
		ui.SettingUnlocked();
		clickSound.Play();
	}

	public void UnlockPremiumSetting() {
		Debug.Log("Gameplay_UnlockPremiumSetting============");
		// Unlocks the planet currently on screen only if 300 coins could be spent. The shop closes
		// in both cases.
		if (BaseGameManager<SaveManager>.GetInstance().CoinsSpent(premiumSkinPrice)) {
			BaseGameManager<SaveManager>.GetInstance().UnlockSetting(settingNumber);
		}
		ui.FromShop();
		clickSound.Play();
	}

	public void FreeGiftClicked() {
		Debug.Log("Gameplay_FreeGiftClicked============"+this.gameObject.name);
		freeGift.SetActive(false);
		rewardText.text = "+"+giftValue.ToString();
		rewardSound.Play();
        // Calls the activity's "showVideo" method with "1". Coins are paid only when GiftReward is
        // called.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("showVideo","1");
	}

	public void GiftReward() {
		Debug.Log("Gameplay_GiftReward============");
			// Pays the giftValue stored by the last GameOver and records the gift as received.
			BaseGameManager<SaveManager>.GetInstance().CoinsEarned(giftValue);
			BaseGameManager<SaveManager>.GetInstance().FreeGiftReceived();
	}

	private void AnimateCoinsChanges(int toValue) {
		// Parses the label, which always holds a plain integer because only Start and this method
		// write it. Only increases are animated: going from 10 to 11 plays CoinsPlusOne with "+1",
		// and going from 10 to 30 plays CoinsChanged with "+20". A decrease just updates the
		// label.
		if (toValue > int.Parse(coinsText.text)) {
			if (toValue - int.Parse(coinsText.text) == 1)
			coinsGhost.Play("Base Layer.CoinsPlusOne",0,0);
			else
			coinsGhost.Play("Base Layer.CoinsChanged",0,0);
			coinsTextGhost.text = (toValue <= int.Parse(coinsText.text)?"-":"+")+Mathf.Abs(toValue - int.Parse(coinsText.text)).ToString();
		}
		coinsText.text = toValue.ToString();
	}

	public void TutorialTrigger() {
		Debug.Log("Gameplay_TutorialTrigger============");
		// Shows only the first pending step, in the order swipe left, swipe right, tap, and pauses
		// play until the matching Tutorial method runs. The trigger turns itself off after each
		// call until EnableTutorialTrigger turns it back on.
		if (tutorialNeedToSwipeLeft) {
			tutorialSwipeLeft.gameObject.SetActive(true);
			SetPaused(true);
			swipeTutorial.gameObject.SetActive(true);
			swipeTutorial.Play("Base Layer.SwipeLeft",0,0);
		} else if (tutorialNeedToSwipeRight) {
			tutorialSwipeRight.gameObject.SetActive(true);
			SetPaused(true);
			swipeTutorial.gameObject.SetActive(true);
			swipeTutorial.Play("Base Layer.SwipeRight",0,0);
		} else if (tutorialNeedToTap) {
			tutorialTap.gameObject.SetActive(true);
			SetPaused(true);
			swipeTutorial.gameObject.SetActive(true);
			swipeTutorial.Play("Base Layer.Tap",0,0);
		}
		tutorialTrigger.gameObject.SetActive(false);
	}

	public void TutorialSwipeLeft() {
		Debug.Log("Gameplay_TutorialSwipeLeft============");
		// Acts only while its overlay is visible, so ordinary swipes don't mark the step as done.
		// The Tutorial methods that follow use the same pattern.
		if (tutorialSwipeLeft.activeInHierarchy) {
			tutorialSwipeLeft.SetActive(false);
			SetPaused(false);
			tutorialNeedToSwipeLeft = false;
			BaseGameManager<SaveManager>.GetInstance().SetTutorialSwipeLeftShown();
			swipeTutorial.gameObject.SetActive(false);
		}
	}

	public void TutorialSwipeRight() {
		Debug.Log("Gameplay_TutorialSwipeRight============");
		if (tutorialSwipeRight.activeInHierarchy) {
			tutorialSwipeRight.SetActive(false);
			SetPaused(false);
			tutorialNeedToSwipeRight = false;
			BaseGameManager<SaveManager>.GetInstance().SetTutorialSwipeRightShown();
			swipeTutorial.gameObject.SetActive(false);
		}
	}

	public void TutorialTap() {
		Debug.Log("Gameplay_TutorialTap============");
		if (tutorialTap.activeInHierarchy) {
			tutorialTap.SetActive(false);
			SetPaused(false);
			tutorialNeedToTap = false;
			BaseGameManager<SaveManager>.GetInstance().SetTutorialTapShown();
			swipeTutorial.gameObject.SetActive(false);
		}
	}

	public void EnableTutorialTrigger() {
		Debug.Log("Gameplay_EnableTutorialTrigger============");
		tutorialTrigger.gameObject.SetActive(true);
	}

	public void BorderShown() {
		// The flag is cleared at once, so repeat calls in the same session don't restart the
		// coroutine. It is saved only when the coroutine ends, so a reload before then shows the
		// tutorial again.
		if (tutorialNeedToExplainBorder) {
			tutorialNeedToExplainBorder = false;
			tutorialBorder.SetActive(true);
			SetPaused(true);
			StartCoroutine(ShowBorderText5Sec());
		}
	}

	private IEnumerator ShowBorderText5Sec() {
		Debug.Log("Gameplay_ShowBorderText5Sec============");
		// Play stays paused for 3 seconds, then resumes while the border text stays visible for 3
		// more, 6 seconds in total.
		yield return new WaitForSeconds(3);
		SetPaused(false);
		yield return new WaitForSeconds(3);
		tutorialBorder.SetActive(false);
		BaseGameManager<SaveManager>.GetInstance().SetTutorialBorderShown();
	}

	public bool IsShowingBorderTutorial() {
		return tutorialBorder.activeInHierarchy;
	}

	public bool IsShowingControlsTutorialSwipe() {
		return tutorialSwipeLeft.activeInHierarchy || tutorialSwipeRight.activeInHierarchy;
	}

	public bool IsShowingControlsTutorialTap() {
		return tutorialTap.activeInHierarchy;
	}

	public void ShareScreenshot() {
		Debug.Log("Gameplay_ShareScreenshot============");
		Debug.Log(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name+"---------------");
		clickSound.Play();
		string shareText = BaseGameManager<LocalizationManager>.GetInstance().GetString("SHARE_TEXT");
		// Fills the #Score and #CUBIS placeholders in the localized share template before passing
		// it to the native share sheet.
		shareText = shareText.Replace("#Score", score.ToString());
		shareText = shareText.Replace("#CUBIS", "KUBIK");
		nativeShare.ShareScreenshotWithText(shareText);
	}

	public void UnlockFBSkin() {
		Debug.Log("Gameplay_UnlockFBSkin============");
		Debug.Log(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name+"---------------");
		clickSound.Play();
		// The unlock is saved one second after the press, through the coroutine below.
		StartCoroutine(UnlockIn1Sec());
	}

	private IEnumerator UnlockIn1Sec() {
		Debug.Log("Gameplay_UnlockIn1Sec============");
		yield return new WaitForSeconds(1);
		BaseGameManager<SaveManager>.GetInstance().UnlockFBSetting();
	}

	public void LikeOnAppstore() {
		Debug.Log("Gameplay_LikeOnAppstore============");
		Debug.Log(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name+"---------------");
		clickSound.Play();
		// Opens the app's store page in the system handler through Application.OpenURL.
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.telbetor.kubik");
	}

	public void BuyNoAds() {
		Debug.Log("Gameplay_BuyNoAds============");
		Debug.Log(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name+"---------------");
		clickSound.Play();
		BaseGameManager<AdsManager>.GetInstance().BuyNoAds();
	}

	public void Boom() {
		Debug.Log("Gameplay_Boom============");
		// Hides the buy-skin button and shows the Boom instance that Start created.
		buySkin.gameObject.SetActive(false);
		boom.gameObject.SetActive(true);
	}

	public void RestorePurchases() {
		Debug.Log("Gameplay_RestorePurchases============");
		clickSound.Play();
		BaseGameManager<AdsManager>.GetInstance().RestorePurchases();
	}

	public void ToSettings() {
		Debug.Log("Gameplay_ToSettings============");
		clickSound.Play();
		ui.ToSettings();
		inSettings = true;
	}

	public void FromSettings() {
		Debug.Log("Gameplay_FromSettings============");
		clickSound.Play();
		ui.FromSettings();
		inSettings = false;
	}

	private bool IsFBAppInstalled() {
		Debug.Log("Gameplay_IsFBAppInstalled============");
		// Checks for a fixed Android package name through IsAppInstalledAndroid.
		return IsAppInstalledAndroid("com.facebook.katana");
	}

	public bool IsAppInstalledAndroid(string bundleID) {
		Debug.Log("Gameplay_IsAppInstalledAndroid============");
		var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var ca = up.GetStatic<AndroidJavaObject>("currentActivity");
		var packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = null;
		try {
		    // getLaunchIntentForPackage returns null for a package that is not installed.
		    // Exceptions from the Java call are logged and also count as not installed.
		    launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		}
		catch (Exception ex) {
		    Debug.Log("exception" + ex.Message);
		} 
		
		return (launchIntent != null);
	}

	private void MinimizeApp() {
		Debug.Log("Gameplay_MinimizeApp============");
		// Skipped in the editor because the Android Java classes exist only on the device.
		// moveTaskToBack sends the activity to the background without quitting.
		if (!Application.isEditor) {
			var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var ca = up.GetStatic<AndroidJavaObject>("currentActivity");
			ca.Call<bool>("moveTaskToBack", true);
		}
	}

	private void Awake()
    {
        // Awake runs before Start and calls two Java methods on the current activity, passing 1 to
        // each.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("GameADprestrain",1);
        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("GameIntersTrain",1);
    }

    public void WatchVideoSuccess()
    {
    	// Only plays the gift-prize UI. The coins come from GiftReward.
    	ui.GiftPrize();
    }


}
