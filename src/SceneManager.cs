/*
 * Switches the game between its top-level screens by turning root objects on and off: the map, the
 * in-game root, and overlays such as settings, gear, progress, leaderboard, control choice,
 * starter offer and the donation panel. LoadLevel, LoadEndless and LoadDailyRace hide the map and
 * pass a level number to LevelLoader and GM. LoadMap reverses this in a coroutine that resets the
 * gameplay singletons before the map comes back. dailyRaceActive is set only by LoadDailyRace and
 * cleared by the other two loaders, and it decides whether that return refreshes the map. The
 * Escape key goes to ManageBackButton, which closes the first open screen in a fixed priority
 * order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SceneManager : Singleton<SceneManager> 
{
    public GameObject mapRoot;
    public GameObject gameRoot;
    public GameObject controlSelection;
    public GameObject inventoryRoot;
    public GameObject inventoryPlayerCamera;
    public GameObject settingsRoot;
    public GameObject splashRoot;
    public GameObject progressRoot;
    public GameObject nepalRoot;

    public GameObject larryRoot;

    public InventoryMenu inventoryMenu;

    public GameObject starterOfferRoot;

    public GameObject leaderboardRoot;

    /// <summary>
    /// Set together with currLevel, and only when LoadMapCoroutine leaves a level while neither the
    /// infinite nor the challenge mountain is active.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool setMenuPos;

    [UnityEngine.HideInInspector]
    public int currLevel;

    private bool dailyRaceActive;
    
    /// <summary>
    /// True for the whole of LoadMapCoroutine, including its wait.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool changingScenes;

    public CanvasGroup gameUICanvas;

    /// <summary>
    /// Set when the control style is chosen outside a level, because RefreshTutorialType is only
    /// called while the game root is active.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool forceShowTutorial;

    public Image fadeIn;
    public Image fadeOut;

    /// <summary>
    /// Counts down every frame. ManageBackButton does nothing until it drops below zero, so setting
    /// it to 0.2 ignores back presses for 0.2 seconds.
    /// </summary>
    private float backButtonTimer;

    /// <summary>
    /// Caps the frame rate at 60 and shows the splash. It shows the donation panel only if it has
    /// never been seen, and mutes all audio when the saved mute flag is set.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;

        splashRoot.SetActive(true);

        if (!PlayerPrefsX.GetBool("NepalSeen", false))
        {
            ShowNepalAd();
        }

        if (PlayerPrefsX.GetBool("mute", false))
        {
            AudioListener.volume = 0f;
        }

    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ManageBackButton();
        }

        backButtonTimer -= Time.deltaTime;
    }

    public void LoadLevel(int levelNum) 
    {
        // Clearing the daily flag lets the next LoadMap refresh the map.
        dailyRaceActive = false;

        mapRoot.SetActive(false);
        gameRoot.SetActive(true);
        Debug.Log("LOAD LEVEL");
        Singleton<LevelLoader>.Instance.LoadLevel(levelNum);
        Singleton<GM>.Instance.StartGM(levelNum);
        Singleton<SoundManager>.Instance.CheckGearForMusic();
    }

    public void LoadEndless(bool hard)
    {
        // Equivalent to !hard || endingCompleted: normal endless is always open, while hardcore
        // needs the ending completed.
        if (!hard || (hard && Singleton<ProgressManager>.Instance.endingCompleted))
        {
            dailyRaceActive = false;

            mapRoot.SetActive(false);
            gameRoot.SetActive(true);
            Singleton<LevelLoader>.Instance.LoadEndlessLevel(hard);
            Singleton<GM>.Instance.timeExtensionHardMode = hard;
            // -1 is passed as the level number for endless runs.
            Singleton<GM>.Instance.StartGM(-1);
            Singleton<SoundManager>.Instance.CheckGearForMusic();
        }
        else
        {
            Singleton<Prompt>.Instance.DisplayPrompt("Dude you need to finish story mode to unlock Hardcore Endless mode, Gary out.");
        }
    }

    public void LoadMap(bool switchMountain = false, int switchTarget = 0) 
    {
        StartCoroutine(LoadMapCoroutine(switchMountain, switchTarget));
    }

    IEnumerator LoadMapCoroutine(bool switchMountain, int switchTarget)
    {
        changingScenes = true;

        // Only a run on the story mountain stores its level in currLevel and sets setMenuPos.
        if(!Singleton<MapSpawner>.Instance.infiniteMountainActive && !Singleton<MapSpawner>.Instance.challengeMountainActive)
        {
            currLevel = Singleton<GM>.Instance.currentLevel;
            setMenuPos = true;
        }

        Singleton<SoundManager>.Instance.StopMusic();
        Singleton<GM>.Instance.RetryLevel(false, false);
        Singleton<ProcGen>.Instance.ClearAllLevels();
        Singleton<GM>.Instance.ResetGM();
        Singleton<CameraRig>.Instance.transform.position = Vector3.zero;
        Singleton<PlayerAI>.Instance.ResetAI();
        Singleton<Corpse>.Instance.CleanUp();
        Singleton<CorpseDeer>.Instance.CleanUp();
        // The helicopter and the best-run line are parked at (100, 100) rather than deactivated.
        Singleton<Helicopter>.Instance.transform.position = new Vector3(100,100,0f);

        Singleton<EndingManager>.Instance.endlessBestRunLine.transform.position = new Vector2(100, 100);

        Singleton<GM>.Instance.flagIndicator.SetToInactive();

        // The chaser is recycled only if it exists and is active. If it has a Chaser component,
        // RecycleFP is called on it first.
        if (Singleton<EndingManager>.Instance.endingChaser != null) 
        {
            if (Singleton<EndingManager>.Instance.endingChaser.activeSelf) 
            {
                if(Singleton<EndingManager>.Instance.endingChaser.GetComponent<Chaser>() != null)
                {
                    Singleton<EndingManager>.Instance.endingChaser.GetComponent<Chaser>().RecycleFP();
                }

                Singleton<EndingManager>.Instance.endingChaser.Recycle();
            }
        }

        Singleton<PathMaker>.Instance.ResetPath();

        // ResetTrail runs only after this 0.001-second wait, not together with the resets above.
        yield return StartCoroutine(Auto.Wait(0.001f));

        Singleton<PlayerAI>.Instance.ResetTrail();

        gameRoot.SetActive(false);
        mapRoot.SetActive(true);
        if (switchMountain)
        {
            SwitchMountain(switchTarget);
        }
        Singleton<MapUI>.Instance.SetupUI();

        // After a daily race the map is not refreshed. The refresh argument is true only when
        // staying on the story mountain: no switch, and neither challenge nor infinite mountain
        // active.
        if (!dailyRaceActive)
        {
            Singleton<MapSpawner>.Instance.RefreshMap(!switchMountain && !Singleton<MapSpawner>.Instance.challengeMountainActive && !Singleton<MapSpawner>.Instance.infiniteMountainActive);
        }

        changingScenes = false;
    }

    /// <summary>
    /// While a level is running, the game HUD is hidden by setting zero alpha and turning off
    /// interaction and raycasts, not by deactivating it. HideGearMenu and SetSwipeMode undo this.
    /// </summary>
    public void ShowControlOptions()
    {
        controlSelection.SetActive(true);

        if(gameRoot.activeSelf)
        {
            gameUICanvas.alpha = 0;
            gameUICanvas.interactable = false;
            gameUICanvas.blocksRaycasts = false; 
        }
    }

    public void ShowGearMenu()
    {
        inventoryRoot.SetActive(true);
        inventoryPlayerCamera.SetActive(true);
        inventoryMenu.SetupMenu();

        if(gameRoot.activeSelf)
        {
            gameUICanvas.alpha = 0;
            gameUICanvas.interactable = false;
            gameUICanvas.blocksRaycasts = false;
        }
    }

    /// <summary>
    /// Restores the HUD and refreshes the money display only while in a level; it does not touch
    /// inventoryRoot.
    /// </summary>
    public void HideGearMenu()
    {
        if (gameRoot.activeSelf)
        {
            gameUICanvas.alpha = 1;
            gameUICanvas.interactable = true;
            gameUICanvas.blocksRaycasts = true;
            Singleton<GM>.Instance.UpdateMoney();
        }
    }

    /// <summary>
    /// The gear menu opens once the rank is above 0 or the 80s purchase is owned; otherwise a
    /// prompt is shown.
    /// </summary>
    public void GearMenuButtonPressed()
    {
        if(Singleton<ProgressManager>.Instance.GetRank() > 0 || Singleton<IapManager>.Instance.iapEightiesOwned)
        {
            ShowGearMenu();
        }
        else
        {
            Singleton<Prompt>.Instance.DisplayPrompt("Dude, you haven't earnt any sweet gear yet, get back on the slopes. Gary Out.");
        }
    }

    /// <summary>
    /// Reports the first ever choice as the initial control choice, and later choices only when
    /// they differ from the saved mode. It then saves the mode and closes the selection. In a level
    /// the HUD returns and the tutorial type is refreshed; outside a level forceShowTutorial is set
    /// instead.
    /// </summary>
    public void SetSwipeMode(bool swipe)
    {
        if(!PlayerPrefs.HasKey("SwipeMode"))
        {
            Singleton<GameStats>.Instance.InitialControlChoiceSend(swipe);
        }
        else
        {
            bool currMode = PlayerPrefsX.GetBool("SwipeMode");

            if(currMode != swipe)
            {
                Singleton<GameStats>.Instance.ControlChoiceChangeSend(swipe);
            }
        }

        PlayerPrefsX.SetBool("SwipeMode", swipe);
        controlSelection.SetActive(false);

        if (gameRoot.activeSelf)
        {
            gameUICanvas.alpha = 1;
            gameUICanvas.interactable = true;
            gameUICanvas.blocksRaycasts = true;
            Singleton<GM>.Instance.RefreshTutorialType();
        }
        else
        {
            forceShowTutorial = true;
        }
    }

    public void ShowLeaderboard () {
        // The day is set on the social manager before the scores are loaded.
        Singleton<SocialManager>.Instance.SetDay ();
        Singleton<SocialManager>.Instance.LoadScores();
        leaderboardRoot.SetActive(true);
    }

    public void HideLeaderboard () {
        leaderboardRoot.SetActive(false);
    }

    public void LoadDailyRace() {
        // The daily race is a story run, so the story table is read whichever mountain is shown.
        SwitchMountain(0);
        dailyRaceActive = true;

        mapRoot.SetActive (false);
        leaderboardRoot.SetActive(false);
        gameRoot.SetActive (true);
        Singleton<SoundManager>.Instance.CheckGearForMusic();
        // Seeding with the day seed makes Random.Range return the same level number for every call
        // made after that seed. The integer range is 200 to 799, because the upper bound is
        // exclusive.
        Random.seed = Singleton<SocialManager>.instance.daySeed;
        int r = Random.Range (200, 800);
        Debug.Log("LOAD LEVEL DAILY");
        Singleton<LevelLoader>.Instance.LoadLevel (r);
        Singleton<GM>.Instance.StartGM (r, true);
    }

    /// <summary>
    /// 0 selects the zen mountain, 1 the challenge mountain and 2 the infinite mountain; any other
    /// value only refreshes the map UI.
    /// </summary>
    public void SwitchMountain(int switchTarget)
    {
        if(switchTarget == 0)
        {
            Singleton<MapSpawner>.Instance.SetZenMountain();
        }
        else if(switchTarget == 1)
        {
            Singleton<MapSpawner>.Instance.SetChallangeMountain();
        }
        else if(switchTarget == 2)
        {
            Singleton<MapSpawner>.Instance.SetInfiniteMountain();
        }
        Singleton<MapUI>.Instance.RefreshMapUI();
    }

    public void ZenButtonPressed()
    {
        SwitchMountain(0);
    }
    /// <summary>
    /// When the mountain is locked, a prompt is shown instead of switching.
    /// </summary>
    public void ChallengeMountainButtonPressed()
    {
        if (Singleton<ProgressManager>.Instance.ChallengeMountainUnlocked())
        {
            SwitchMountain(1);
        }
        else
        {
            Singleton<Prompt>.Instance.DisplayPrompt("Dude, no way you're ready to shred it on Challenge Mountain, you'd more like dead it, am i rite? Gary out.");
        }
    }

    public void InfiniteMountainButtonPressed()
    {
        if (Singleton<ProgressManager>.Instance.IsEndlessMountainUnlocked())
        {
            SwitchMountain(2);
        }
        else
        {
            Singleton<Prompt>.Instance.DisplayPrompt("Dude, you need to reach run 145 in story mode to unlock endless mountain. Gary out.");
        }
    }

    /// <summary>
    /// The settings scroll view places snap page n at normalized position n / 3, so the credits on
    /// page 1 sit at 0.333 and NepalDetails' page 3 sits at 1. Opening the credits also starts
    /// FadeIn.
    /// </summary>
    public void ShowSettings(bool toCredits = false)
    {
        Singleton<IapManager>.Instance.CheckStoreConnection();

        settingsRoot.SetActive(true);

        if(toCredits)
        {
            StartCoroutine (FadeIn ());
            settingsRoot.GetComponentInChildren<ScrollRect>().horizontalNormalizedPosition = 0.333f;
            settingsRoot.GetComponentInChildren<ScrollRectSnap>().SetPos(1);
        }
        else
        {
            settingsRoot.GetComponentInChildren<ScrollRect>().horizontalNormalizedPosition = 0f;
            settingsRoot.GetComponentInChildren<ScrollRectSnap>().SetPos(0);
        }
    }

    public void ShowProgress()
    {
        progressRoot.SetActive(true);
        Singleton<ProgressScreen>.Instance.SetupProgress();
    }

    public void HideProgress()
    {
        progressRoot.SetActive(false);
    }

    /// <summary>
    /// Waits 0.5 seconds, hides the fade-out image, fades the fade-in image to clear with duration
    /// 1, then hides it. The Hardcore Endless prompt shows only once, guarded by a saved flag.
    /// </summary>
    IEnumerator FadeIn () {

        yield return StartCoroutine (Auto.Wait (0.5f));

        fadeOut.gameObject.SetActive (false);

        yield return StartCoroutine (Auto.ColorTo (fadeIn, Color.clear, 1));

        fadeIn.gameObject.SetActive (false);

        if (!PlayerPrefsX.GetBool ("endingGarySeen", false)) {
            Singleton<Prompt>.Instance.DisplayPrompt ("Yo, tough break, on the bright side you can take on Hardcore Endless mode now. Gary out.");
            PlayerPrefsX.SetBool ("endingGarySeen", true);
        }
    }

    public void HideSettings()
    {
        settingsRoot.SetActive(false);
    }

    public void ShowSocialInterface()
    {
        Singleton<SocialManager>.Instance.ShowSocial();
    }

    public void ShowAchvievements()
    {
        Singleton<SocialManager>.Instance.ShowAchievements();
    }

    /// <summary>
    /// Marks the panel as seen immediately, so Awake skips it on later launches even if it was
    /// closed early. Its buttons are enabled by name through Invoke 4 seconds later.
    /// </summary>
    public void ShowNepalAd()
    {
        PlayerPrefsX.SetBool("NepalSeen", true);
        nepalRoot.SetActive(true);
        Invoke("EnableNepalButtons", 4f);
    }

    void EnableNepalButtons()
    {
        foreach(Button b in nepalRoot.GetComponentsInChildren<Button>())
        {
            b.interactable = true;
        }
    }

    public void NepalDonate()
    {
        nepalRoot.SetActive(false);
        Application.OpenURL("http://www.studio-site.example/nepal");
    }

    public void NepalClose()
    {
        nepalRoot.SetActive(false);
    }

    /// <summary>
    /// Closes the panel and opens settings on the last page, at position 1 with snap page 3.
    /// </summary>
    public void NepalDetails()
    {
        NepalClose();
        Singleton<IapManager>.Instance.CheckStoreConnection();

        settingsRoot.SetActive(true);
        settingsRoot.GetComponentInChildren<ScrollRect>().horizontalNormalizedPosition = 1;
        settingsRoot.GetComponentInChildren<ScrollRectSnap>().SetPos(3);
    }

    /// <summary>
    /// Ignored while the purchase info or the splash is visible, or while the timer is running.
    /// Otherwise only the first open screen in this order is handled: control selection, settings,
    /// progress, prompt, donation panel, gear menu, advice screen, starter offer, then the
    /// challenge or infinite map (which returns to zen), and finally in-game pause, resume, chat,
    /// rank-up and options.
    /// </summary>
    public void ManageBackButton()
    {
        if(!Singleton<IapManager>.Instance.purchaseInfoRoot.activeSelf && !splashRoot.activeSelf && backButtonTimer < 0f)
        {
            if(controlSelection.activeSelf)
            {
                // Re-applies the saved mode so the panel closes through the same path as a normal
                // choice.
                SetSwipeMode(PlayerPrefsX.GetBool("SwipeMode"));
                Singleton<SoundManager>.Instance.ButtonBack();
            }
            else if(settingsRoot.activeSelf)
            {
                Singleton<SoundManager>.Instance.ButtonBack();
                HideSettings();
            }
            else if(progressRoot.activeSelf)
            {
                Singleton<SoundManager>.Instance.ButtonBack();
                HideProgress();
            }
            else if(Singleton<Prompt>.Instance.promptRoot.activeSelf)
            {
                Singleton<Prompt>.Instance.ClosePrompt();
                Singleton<SoundManager>.Instance.ButtonBack();
            }
            else if(nepalRoot.activeSelf)
            {
                NepalClose();
                Singleton<SoundManager>.Instance.ButtonBack();
            }
            else if(inventoryRoot.activeSelf)
            {
                inventoryMenu.CloseMenu();
                Singleton<SoundManager>.Instance.ButtonBack();
            }
            else if(larryRoot.activeSelf)
            {
                Singleton<LarryAdviceManager>.Instance.BackgroundPressed();
            }
            else if(starterOfferRoot.activeSelf)
            {
                HideStarterOffer();
            }
            else if(!gameRoot.activeSelf && Singleton<MapSpawner>.Instance.challengeMountainActive)
            {
                ZenButtonPressed();
                Singleton<SoundManager>.Instance.ButtonChallengeSelective();
            }
            else if (!gameRoot.activeSelf && Singleton<MapSpawner>.Instance.infiniteMountainActive)
            {
                ZenButtonPressed();
                Singleton<SoundManager>.Instance.ButtonChallengeSelective();
            }
            else if(gameRoot.activeSelf && !Singleton<AdManager>.Instance.adShowing)
            {
                if(Singleton<GM>.Instance.pauseButton.activeSelf)
                {
                    Singleton<GM>.Instance.Pause();
                    Singleton<SoundManager>.Instance.ButtonBack();
                }
                else if(Singleton<GM>.Instance.paused)
                {
                    Singleton<GM>.Instance.Resume();
                    Singleton<SoundManager>.Instance.ButtonForward();
                }
                else if(Singleton<CharacterEventManager>.Instance.chatWindow.activeSelf)
                {
                    Singleton<CharacterEventManager>.Instance.ScreenTapped();
                    // Further back presses are ignored for 0.2 seconds after advancing the chat.
                    backButtonTimer = 0.2f;
                }
                else if(Singleton<GM>.Instance.rankUpRoot.gameObject.activeSelf)
                {
                    Singleton<GM>.Instance.rankUpRoot.RankUpFinished();
                    Singleton<SoundManager>.Instance.ButtonForward();
                    backButtonTimer = 0.2f;
                }
                else if(Singleton<GM>.Instance.options.activeSelf)
                {
                    Singleton<GM>.Instance.Menu(false);
                    Singleton<SoundManager>.Instance.ButtonBack();
                }
            }

        }
    }

    public void ShowLarry()
    {
        Singleton<LarryAdviceManager>.Instance.SetupLarryScreen();
        larryRoot.SetActive(true);
    }

    public void HideLarry()
    {
        larryRoot.SetActive(false);
    }

    /// <summary>
    /// The starter offer starts the music when shown and stops it when hidden.
    /// </summary>
    public void ShowStarterOffer()
    {
        starterOfferRoot.SetActive(true);
        Singleton<IapManager>.Instance.SetStarterCostString();
        Singleton<SoundManager>.Instance.StartMusic();
    }

    public void HideStarterOffer()
    {
        starterOfferRoot.SetActive(false);
        Singleton<SoundManager>.Instance.StopMusic();
    }


}
