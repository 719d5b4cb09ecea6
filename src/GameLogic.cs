/*
 * Runs the game's top-level flow by holding a state machine. Awake hides every screen and disables
 * each child LevelBlock. The Start coroutine then initializes the service singletons, picks the
 * localization language and warms the resource pools one call per frame, and only after that
 * creates the state machine in GameRestartState. Screens change through showScreen, which tracks
 * the visible one in screenCurrent. ResetGame sets blockEngine so Update skips state ticks while
 * the current screen plays its out-transition, then restarts the state machine and shows the
 * master or home screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Prime31;

public class GameLogic : AbstractStateMachineHolder
{

    public LevelBlock blockActive;
    public LevelBlock[] blockList;
    /// <summary>
    /// Backing field for activeRocket; write through the property so the focus flags on the old and
    /// new rocket stay consistent.
    /// </summary>
    private IRocket _rocketActive;
    public List<IRocket> rocketList;
    public List<Cluster> clusterList;

    /// <summary>
    /// Hit target: CheckGameComplete returns true once rocketHits reaches this, so with the default
    /// 99 the 99th successful rocket completes the game.
    /// </summary>
    public int rocketLimit = 99;
    public float clusterDelay = 0.4f;
    public float rocketDelay = 1.3f;
    public float rocketMoveSpeedDefault = 1.0f;
    public float rocketReleaseSpeedRelease = 0.5f;
    public float rocketReleaseSpeedMultiplier = 1.5f;

    public bool failedGame;
    public bool purchaseContinueGame;
    /// <summary>
    /// Counted up by OnRocketSuccess; an inspector value above zero at Awake, before the
    /// application has started, also switches on debug mode.
    /// </summary>
    public int rocketHits;
    public int rocketAdLevel = 0;
    public int levelBetweenAd;

    public int numOfReplays;
    public int rocketDebugLevel = 0;

    public float splineWidth = 0.3f;
    public float splineAntiAliasing = 0.4f;

    public Color splineColor = new Color(0.7647059f, 0.70980394f, 0.60784316f);
    public Color backgroundColor = new Color(0.22745098f, 0.22745098f, 0.22745098f);

    /// <summary>
    /// Set by ResetGame and cleared by ResetGameDelay; while true, Update skips base.Update so no
    /// state runs during the reset transition.
    /// </summary>
    private bool blockEngine;

    public IScreens screenHome;
    public ScreenHUD screenHUD;
    public IScreens screenAD;
    public IScreens screenADEnd;
    public IScreens screenScore;
    public IScreens screenPause;
    public IScreens screenComplete;
    public IScreens screenMaster;
    /// <summary>
    /// The screen shown through showScreen; it becomes null after a Hide call or a finished reset,
    /// and ShowMaster never sets it.
    /// </summary>
    public IScreens screenCurrent;

    /// <summary>
    /// Reports "None" until Start has created the state machine and entered a state.
    /// </summary>
    public string state { get { return statemachine == null || statemachine.currentState == null ? "None" : statemachine.currentState.ToString(); } }

    private void Awake()
    {

        int targetFPS = 60;

        // Reads the Android API level: below 21 the alert dialog theme stays 2, and from 21 up the
        // larger theme id is passed instead.
        int sdkVersion = getSDKInt();
        int theme = 2;
        if (sdkVersion >= 21)
        {
            theme = 16974373;
        }
        global::Prime31.EtceteraAndroid.setAlertDialogTheme(theme);

        Debug.Log("Set FPS : " + targetFPS);
        Application.targetFrameRate = targetFPS;

        // Debug mode is switched on only while GameSettings says the application has not started
        // yet, and only when rocketHits or rocketDebugLevel is above zero.
        if (!GameSettings.Instance.HasStartedApplication)
        {
            if (rocketHits > 0 || rocketDebugLevel > 0)
            {
                Debug.Log("### DEBUG MODE");
                GameSettings.Instance.IsDebugMode = true;
            }
        }

        // In the free-store build ads count as unlocked, which also makes Start skip ad setup.
        if (GameSettings.IsPublicFreeStore)
        {
            PurchaseLogic.Instance.HasUnlocked = true;
        }

        // Each screen is found by type in the scene. Every one must exist, because the HideFirst
        // calls below dereference each result.
        screenHome = FindObjectOfType(typeof(ScreenHome)) as ScreenHome;
        screenHUD = FindObjectOfType(typeof(ScreenHUD)) as ScreenHUD;
        screenAD = FindObjectOfType(typeof(ScreenAD)) as ScreenAD;
        screenADEnd = FindObjectOfType(typeof(ScreenADEnd)) as ScreenADEnd;
        screenScore = FindObjectOfType(typeof(ScreenScore)) as ScreenScore;
        screenPause = FindObjectOfType(typeof(ScreenPause)) as ScreenPause;
        screenComplete = FindObjectOfType(typeof(ScreenComplete)) as ScreenComplete;
        screenMaster = FindObjectOfType(typeof(ScreenMaster)) as ScreenMaster;

        screenHome.HideFirst();
        screenHUD.HideFirst();
        screenAD.HideFirst();
        screenADEnd.HideFirst();
        screenScore.HideFirst();
        screenPause.HideFirst();
        screenComplete.HideFirst();
        screenMaster.HideFirst();

        // Blocks are collected from this object's children. Each one has its distance computed and
        // is left disabled.
        blockList = this.GetComponentsInChildren<LevelBlock>();

        foreach (LevelBlock block in blockList)
        {
            block.CalculateDistance();
            block.Disable();
        }
    }

    static int getSDKInt()
    {
        // Reads android.os.Build.VERSION.SDK_INT through JNI; the using block disposes the Java
        // class handle.
        using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            return version.GetStatic<int>("SDK_INT");
        }
    }

    // Use this for initialization
    IEnumerator Start()
    {
        FriendBeatLogic.Instance.Initialize();
        SocialLogic.Instance.Initialize();
        GameCenterLogic.Instance.Initialize();
        LeadboardList.Instance.Initialize();
        AchievementLogic.Instance.Initialize();

        // Ads are initialized only for players who have not unlocked them; the first banner loads
        // five seconds later through LoadFirstBanner.
        if (!PurchaseLogic.Instance.HasUnlocked)
        {
            AdLogic.Instance.Initialize();
            StartCoroutine(LoadFirstBanner());
        }

        HelperUtil.UpdateAdIndex();

        // A stored Swedish or English is kept, and any other stored value, such as German, falls
        // back to English. With nothing stored, the "none" default, the device language chooses
        // Swedish or else English. The result is saved back so later launches skip detection.
        string selLang = PlayerPrefs.GetString("LANGUAGE", "none");
        string lang = string.Empty;
        if (selLang != "none")
        {
            if (selLang == "Swedish" || selLang == "English")
            {
                lang = selLang;
            }
            else
            {
                lang = "English";
            }
        }
        else
        {
            SystemLanguage devLang = Application.systemLanguage;
            switch (devLang)
            {
                case SystemLanguage.Swedish:
                    lang = "Swedish";
                    break;
                default:
                    lang = "English";
                    break;
            }
        }

        PlayerPrefs.SetString("LANGUAGE", lang);
        I2.Loc.LocalizationManager.CurrentLanguage = lang;
        Debug.Log("Selected Language: " + lang);

        rocketList = new List<IRocket>();
        clusterList = new List<Cluster>();

        // Each warmup call runs in its own frame, so no single frame has to build every pooled
        // object.
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster 0", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster 0", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster 1", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster 1", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster 2", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster 2", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster 3", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster 3", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket Double", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket Tripple", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster Explosion 1", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster Explosion 1", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster Explosion 2", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster Explosion 2", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster Explosion 3", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Cluster Explosion 3", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket Trail", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket Trail", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket Trail", 5);
        yield return null;

        // yield setup
        ResourcePool.Warmup("Rocket Trail", 5);
        yield return null;

        // The state property reports "None" until this line.
        statemachine = new StateMachine();

        // change the current state
        statemachine.ChangeState(new GameRestartState(this));

        string rTitle = I2.Loc.LocalizationManager.GetTermTranslation("review_title");
        string rBody = I2.Loc.LocalizationManager.GetTermTranslation("review_body");

        EtceteraAndroid.askForReview(20, 50, 50, rTitle, rBody, false);

        // Once setup ends, move speed is taken from MasterIndexUtil, replacing the inspector
        // default; ResetGame does the same on every reset.
        this.rocketMoveSpeedDefault = MasterIndexUtil.GameSpeed();

        Debug.Log("Rocket move speed: " + this.rocketMoveSpeedDefault);
    }

    IEnumerator LoadFirstBanner()
    {
        yield return new WaitForSeconds(5f);
        AdLogic.Instance.LoadBanner();
    }

    public void PushGameLevelBegin()
    {
        // Must only be called while the current state is GameLevelBeginState; otherwise the cast
        // yields null and the assignment throws.
        GameLevelBeginState beginState = statemachine.currentState as GameLevelBeginState;

        beginState.isCreatedAllCompleted = true;
    }

    /// <summary>
    /// Needs a non-null screenCurrent. It blocks Update, starts hiding that screen and leaves the
    /// rest to ResetGameDelay.
    /// </summary>
    public void ResetGame(bool showMasterWindow)
    {
        Debug.Log("reset");
        blockEngine = true;
        this.rocketMoveSpeedDefault = MasterIndexUtil.GameSpeed();

        this.screenCurrent.Hide();
        StartCoroutine(ResetGameDelay(showMasterWindow));
    }

    IEnumerator ResetGameDelay(bool showMasterWindow)
    {
        // Polls once per frame while the hidden screen still reports its out-transition as
        // running.
        while (this.screenCurrent.OutTransition())
            yield return null;

        Debug.Log("reset complete");
        // The state restarts and screenCurrent is cleared before the next screen is shown, so
        // showScreen finds nothing left to hide.
        statemachine.ChangeState(new GameRestartState(this));

        this.screenCurrent = null;
        blockEngine = false;

        if (showMasterWindow)
        {
            ShowMaster();
        }
        else
        {
            ShowHomeScreen();
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        if (blockEngine) return;

        base.Update();
    }

    #region Absurd Tasks()

    #region Game Control

    public bool CheckGameComplete()
    {
        return this.rocketHits >= this.rocketLimit;
    }

    /// <summary>
    /// The first rocket is focused after 0.1 s and later ones after 0.4 s.
    /// </summary>
    public void SetActiveRocket(bool isFirstrocket = false)
    {
        float delay = isFirstrocket ? 0.1f : 0.4f;
        StartCoroutine(SetActiveRocketDelay(delay));
    }
    IEnumerator SetActiveRocketDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Picks the first entry that is non-null, unfinished and not a child. If none matches,
        // activeRocket keeps its previous value.
        for (int i = 0; i < rocketList.Count; i++)
        {
            IRocket rocket = rocketList[i];
            if (rocket == null || rocket.isFinished)
            {
                continue;
            }
            if (!rocket.isChild)
            {
                this.activeRocket = rocket;
                break;
            }
        }
    }

    /// <summary>
    /// The setter acts only on a change. The old rocket loses focus, and the new one gains focus
    /// and has interaction enabled; setting null just unfocuses the old one.
    /// </summary>
    public IRocket activeRocket
    {
        get
        {
            return this._rocketActive;
        }
        set
        {
            if (_rocketActive != value)
            {
                if (_rocketActive != null)
                {
                    this._rocketActive.isFocused = false;
                }
                this._rocketActive = value;
                if (_rocketActive != null)
                {
                    this._rocketActive.isFocused = true;
                    this._rocketActive.isInteractionEnabled = true;
                }
            }
        }
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        // Outlines the main camera's visible area in the scene view; for example, orthographicSize
        // 5 with aspect 0.5 gives a box 5 wide and 10 high around this object.
        float height = 2 * Camera.main.orthographicSize;
        float width = height * Camera.main.aspect;
        Gizmos.DrawWireCube(this.transform.position, new Vector3(width, height, 0));
    }
    #endregion

    #region Screen / HUD
    void showScreen(IScreens screen)
    {
        // Hides the previous screen unless it is the same screen or the ad screen; the ad screen
        // is left for HideAD to close.
        if (this.screenCurrent != null && this.screenCurrent != screen && this.screenCurrent != this.screenAD)
        {
            screenCurrent.Hide();
        }

        this.screenCurrent = screen;
        this.screenCurrent.Show();
    }

    public void ShowHomeScreen()
    {
        Debug.Log("GameLogic, show home screen, current " + this.screenCurrent);

        if (screenCurrent != screenHome)
        {
            showScreen(screenHome);
        }
    }

    public void HideHomeScreen()
    {
        this.screenHome.Hide();

        this.screenCurrent = null;
    }

    public void ShowHUD()
    {
        showScreen(screenHUD);
    }

    public void HideHUD()
    {
        // In debug mode the HUD stays visible and screenCurrent is kept.
        if (!GameSettings.Instance.IsDebugMode)
        {
            this.screenHUD.Hide();

            this.screenCurrent = null;
        }
    }


    /// <summary>
    /// Shown directly rather than through showScreen, so screenCurrent is unchanged and no other
    /// screen is hidden.
    /// </summary>
    public void ShowMaster()
    {
        this.screenMaster.Show();
    }

    public void ShowScore()
    {
        showScreen(screenScore);
    }

    public void HideScore()
    {
        this.screenScore.Hide();

        this.screenCurrent = null;
    }

    public void ShowComplete()
    {
        showScreen(screenComplete);
    }

    public void ShowAD()
    {
        showScreen(screenAD);
    }

    /// <summary>
    /// Leaves screenCurrent unchanged.
    /// </summary>
    public void HideAD()
    {
        this.screenAD.Hide();
    }

    public void ShowADEnd()
    {
        showScreen(screenADEnd);
    }

    public void ShowPause()
    {
        showScreen(screenPause);
    }

    public void TriggerRocket()
    {
        // A tap releases the active rocket only during GamePlayState, only once, while interaction
        // is enabled and while its renderer is visible to some camera.
        GamePlayState playState = statemachine.currentState as GamePlayState;

        if (playState != null
            && this.activeRocket != null
            && !this.activeRocket.isReleased
            && this.activeRocket.isInteractionEnabled
            && this.activeRocket.gameObject.GetComponent<Renderer>().isVisible
            )
        {
            this.activeRocket.Release();
        }
    }


    public void UpdateHUD()
    {
        this.screenHUD.UpdateHits();
    }
    #endregion

    #region Rockets
    /// <summary>
    /// Each successful rocket adds one hit, which CheckGameComplete compares against rocketLimit.
    /// </summary>
    public void OnRocketSuccess(Rocket pRocket)
    {
        Debug.Log("Rocket: Success");

        this.rocketHits++;
    }

    /// <summary>
    /// Marks the game as failed; nothing here clears the flag.
    /// </summary>
    public void OnRocketFailed(Rocket pRocket)
    {
        Debug.Log("Rocket: failed");

        this.failedGame = true;
    }
    #endregion

    #endregion

    #region Event Handling
    public void OnLevelClearup()
    {
        Debug.Log("clearup some stuff");
    }
    #endregion

    #region IAB
    /// <summary>
    /// Run as a coroutine: after eight seconds it has PurchaseLogic report a payments error unless
    /// didRestorePurchase is set.
    /// </summary>
    public IEnumerator DelayRestorePurchase()
    {
        yield return new WaitForSeconds(8f);
        PurchaseLogic.Instance.DelayRestorePurchase();
    }
    #endregion
}
