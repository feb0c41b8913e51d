/*
 * Runs the scene's NGUI interface. It listens for game-state events and shows one widget group at
 * a time: lobby, game HUD with pause and countdown, settings, free gift, lottery, leaderboard and
 * end-of-game screen. Its button handlers fire state events back. Flags kept in PlayerPrefsManager
 * (battery saving, tutorial passed, free-gift button stage, rate-us shown per build) decide which
 * end-screen buttons appear. A free-gift Timer is saved with a timestamp on pause or scene unload
 * and restored with the elapsed time taken off. Health changes drive the blood overlay. Chained
 * tweens animate the gift box, coin pops and leaderboard loading, and each event subscription in
 * SetupAllEventListners is undone in RemoveAllEventListners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extensions;
using UniGif;
using UnityEngine;

/// <summary>
/// Scene-level UI controller. Most behaviour hangs off OnGameStateChanged, which routes each new
/// EGameState to a Switch*State method that first calls HideUnstableElements and then turns on its
/// own group.
/// </summary>
public class GameUIManager : UIController
{
    /// <summary>
    /// Holds 1 while the low-quality "save battery" settings are active and 0 otherwise. DoStart
    /// writes it on every launch and OnSaveBatteryClick flips it, so a missing key only happens on
    /// a first launch.
    /// </summary>
    public const string PLAYERPREFS_SAVE_BATTERY = "SaveBattery";
    /// <summary>
    /// Free-gift button stage. 0 is set when the tutorial starts. A game start after the tutorial
    /// turns a missing key into 2. Each visit to the free-gift screen moves it 0 to 1 to 2, and the
    /// lottery moves it 0 to 1. Stage 0 hides the end-screen gift button when the player can afford
    /// the lottery, and stage 2 or more allows the rewarded-video button.
    /// </summary>
    public const string PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW = "FirstFreeGiftBtnShow";
    /// <summary>
    /// Formatted with the build version, so the "rate us" flag starts again at 0 for each new
    /// build.
    /// </summary>
    public const string PLAYERPREFS_SHOWN_RATEUS = "shownRateUs{0}";
    /// <summary>
    /// Per-skin key formatted with PlayerData.SkinId. SwitchToWinLoseState reads it as 1 and writes
    /// 2 once rate-us has been offered for that skin, so the skin condition cannot fire twice.
    /// </summary>
    public const string PLAYERPREFS_WAS_NEW_SKIN = "wasGameNewSkin{0}";
    /// <summary>
    /// Per-skin key read together with the one above; both must equal 1 for the new-skin path of
    /// the rate-us prompt.
    /// </summary>
    public const string PLAYERPREFS_GAME_NEW_SKIN = "gameNewSkin{0}";

    /// <summary>
    /// Shows PlayerData.Coins. DoStart sets it instantly (0 duration) and OnPlayerCoinsUpdated
    /// animates it over 0.75 s.
    /// </summary>
    [SerializeField]
    protected UICounter moneyUICounter;
    /// <summary>
    /// Shared by the lottery door break and the gift-box explosion; each caller clears it before
    /// Play so a running burst restarts from the start.
    /// </summary>
    [SerializeField]
    protected ParticleSystem confettiParticleSystem;

    #region LOBBY GROUP

    /// <summary>
    /// Lobby root; like every other group root it is hidden by HideUnstableElements before any
    /// state switch.
    /// </summary>
    [SerializeField]
    protected GameObject lobbyGroupGameObject;
    [SerializeField]
    protected UILabel lobbyGroupAppNamePart1UILabel;
    [SerializeField]
    protected UILabel lobbyGroupAppNamePart2UILabel;

    #endregion

    #region SETTINGS GROUP

    [SerializeField]
    protected GameObject settingsGroupGameObject;
    [SerializeField]
    protected UILabel settingsGroupSoundStateUILabel;
    [SerializeField]
    protected UILabel settingsGroupFacebookTitleUILabel;
    [SerializeField]
    protected UILabel settingsGroupFacebookIconUILabel;
    [SerializeField]
    protected UILabel settingsGroupRestorePurchasesTitleUILabel;
    [SerializeField]
    protected UILabel settingsGroupBackBtnTitleUILabel;
    [SerializeField]
    protected Transform butSettingsFacebook;
    [SerializeField]
    protected UIGridExt settingsGrid;
    /// <summary>
    /// Button tint used when battery saving is off (pref value 0); see SetupSaveBatteryBtnColor.
    /// </summary>
    [SerializeField]
    protected Color settingsGroupSaveBatteryDefaultColor = Color.white;
    /// <summary>
    /// Button tint used when battery saving is on (pref value 1).
    /// </summary>
    [SerializeField]
    protected Color settingsGroupSaveBatteryPressedColor = Color.white;

    [SerializeField]
    protected UISprite settingsGroupSoundStateIconUISprite;
    [SerializeField]
    protected UISprite webSoundStateIconUISprite;

    [SerializeField]
    protected UIButton settingsGroupRestorePurchasesUIButton;
    [SerializeField]
    protected UIButton settingsGroupSaveBatteryUIButton;

    [SerializeField]
    protected UISprite settingsGroupSaveBatteryUISprite;

    #endregion

    #region FREERESOURCE GROUP

    [SerializeField]
    protected GameObject freeGiftGroupGameObject;
    [SerializeField]
    protected UILabel freeGiftGroupPresentInUILabel;
    [SerializeField]
    protected UILabel freeGiftGroupTimerUILabel;
    [SerializeField]
    protected UIButton freeGiftGroupBackUIButton;
    [SerializeField]
    protected UIButton freeGiftGroupRewardUIButton;
    [SerializeField]
    protected UISprite freeGiftGroupRewardShadowUISprite;
    /// <summary>
    /// Gift box image; the idle jump and explosion tweens move and scale this transform, and
    /// TurnOffRewardIdleAnimation resets it.
    /// </summary>
    [SerializeField]
    protected Transform freeGiftGroupRewardImageGroupTransform;
    /// <summary>
    /// Full-screen sprite whose alpha is tweened from 1 to 0 right after the box explodes, giving a
    /// white flash.
    /// </summary>
    [SerializeField]
    protected UISprite freeGiftGroupWhiteScreenUISprite;
    /// <summary>
    /// Coin result group, hidden while the box is shown and turned on with "+N" once the explosion
    /// finishes.
    /// </summary>
    [SerializeField]
    protected Transform freeGiftGroupMoneyCounsGroupTransform;
    [SerializeField]
    protected UILabel freeGiftGroupMoneyCounsUILabel;

    #endregion

    #region TOP GROUP

    [SerializeField]
    protected GameObject topGroupGameObject;
    [SerializeField]
    protected UILabel topGroupTitleUILabel;
    /// <summary>
    /// Leaderboard grid; every cell is removed and rebuilt in OnGameCenterUsersLoaded each time
    /// scores arrive.
    /// </summary>
    [SerializeField]
    protected UIGridExt topGroupPlayersDataUIGridExt;
    [SerializeField]
    protected UIScrollView topGroupPlayersDataUIScrollView;

    /// <summary>
    /// Leaderboard row template; OnGameCenterUsersLoaded expects a TopPlayerDataCellUIController on
    /// each spawned cell.
    /// </summary>
    [SerializeField]
    protected GameObject topCellPrefab;

    #endregion

    #region TUTORIAL GROUP

    [SerializeField]
    protected Transform tutorialMoveGroup;
    [SerializeField]
    protected UILabel tutorialMoveUILabel;
    [SerializeField]
    protected Transform tutorialShootGroup;
    [SerializeField]
    protected UILabel tutorialShootUILabel;
    [SerializeField]
    protected UIButtonMessage tutorialEndButton;

    /// <summary>
    /// PlayerPrefs key set to 1 by CloseTutorial. DoStart reads it to choose between the lobby and
    /// starting a game with the tutorial overlay.
    /// </summary>
    protected string tutorialPrefKey = "tutorial_passed";

    #endregion

    #region LOTTERY GROUP

    [SerializeField]
    protected GameObject lotteryGroupGameObject;
    [SerializeField]
    protected UILabel lotteryGroupNewUILabel;
    [SerializeField]
    protected UILabel lotteryGroupTryAgainUILabel;
    [SerializeField]
    protected UIButton lotteryGroupBackUIButton;
    [SerializeField]
    protected UIButton lotteryGroupBuyUIButton;
    [SerializeField]
    protected UIButton lotteryGroupPlayUIButton;
    /// <summary>
    /// Lower bound in seconds of the random wait between idle door animations; Random.Range picks a
    /// float between this and the maximum.
    /// </summary>
    [SerializeField]
    protected float lotteryGroupDoorIdleActionMinDelay = 2;
    [SerializeField]
    protected float lotteryGroupDoorIdleActionMaxDelay = 5;
    /// <summary>
    /// Collider that lets the player tap the door to buy; enabled on entering the lottery and
    /// disabled once a purchase succeeds.
    /// </summary>
    [SerializeField]
    protected Collider lotteryGroupDoorBuyCollider;
    [SerializeField]
    protected UILabel lotteryGroupSkinNameUILabel;
    [SerializeField]
    protected Animator lotteryGroupDoorAnimator;
    [SerializeField]
    protected Transform lotteryGroupSkinParentTransform;
    /// <summary>
    /// Lottery price in coins. The same value decides between the "win new skin" and "cash to go"
    /// buttons. For example, with 100 and 70 coins the cash-to-go label asks for 30 more.
    /// </summary>
    [SerializeField]
    protected int lotteryPriceCoinsCount = 100;
    [SerializeField]
    protected UIScrollView lotteryNewSkinUIScrollView;
    /// <summary>
    /// Degrees per frame applied for each unit of scroll-view x momentum when spinning the won
    /// skin.
    /// </summary>
    [SerializeField]
    protected float lotteryNewSkinRotationSpeed = 1f;

    /// <summary>
    /// True when the drawn skin was not owned yet. It is computed before AddNewSkinId, so it
    /// reflects ownership before this draw.
    /// </summary>
    private bool lotteryIsNewSkin = false;

    /// <summary>
    /// Cached listener on the door animator, filled on first access through the
    /// LotteryDoorAnimatorEventListener property.
    /// </summary>
    private LotteryDoorAnimatorEventListener lotteryDoorAnimatorEventListener;

    /// <summary>
    /// Instance of the skin drawn in the lottery; UpdateLotteryNewSkinRotation spins it while it
    /// exists.
    /// </summary>
    private Transform lotteryGroupNewSkinTransform;

    #endregion

    #region GAME GROUP

    [SerializeField]
    protected GameObject gameGroupGameObject;
    [SerializeField]
    protected UICounter gameGroupScoreUICounter;
    /// <summary>
    /// Template cloned by OnAddMoney; its parent and local transform are copied onto each clone.
    /// </summary>
    [SerializeField]
    protected GameObject bonusMoneyPrefab;
    [SerializeField]
    protected UILabel bonusMoneyUILabel;
    [SerializeField]
    protected UIJoystick gameGroupRepositionUIJoystick;
    [SerializeField]
    protected UIJoystick gameGroupRotationUIJoystick;
    [SerializeField]
    protected Transform webFireJoystickTransfrom;
    [SerializeField]
    public GameObject gameGroupPauseGroupGameObject;
    [SerializeField]
    protected GameObject gameGroupPauseCountDownGroupGameObject;
    [SerializeField]
    protected UILabel gameGroupPauseCountDownUILabel;
    /// <summary>
    /// Countdown colours after unpause. Count sets the first number shown, so three colours count
    /// 3, 2, 1, and number n uses element n-1.
    /// </summary>
    [SerializeField]
    protected List<Color> gameGroupPauseCountDownColors = new List<Color>();
    [SerializeField]
    protected GameObject gameGroupEatedGroupGameObject;
    [SerializeField]
    protected UILabel gameGroupEatedUILabel;

    [SerializeField]
    protected AudioClip beginGameAudioClip;

    /// <summary>
    /// Health seen last, used by CheckBloodEffect to tell damage from healing; -1 until
    /// OnPlayerSpawned records a real value.
    /// </summary>
    private int lastHealthValue = -1;

    /// <summary>
    /// Movement input for the player. It yields Vector2.zero when the joystick is missing,
    /// inactive, paused, counting down to resume or after death, so no movement leaks through
    /// overlays.
    /// </summary>
    public Vector2 JoystickReposition
    {
        get
        {
            return gameGroupRepositionUIJoystick != null
                   && NGUITools.GetActive(gameGroupRepositionUIJoystick.gameObject)
                   && !IsPause
                   && !IsResume
                   && !IsDie ? gameGroupRepositionUIJoystick.position : Vector2.zero;
        }
    }

    /// <summary>
    /// Same gating as JoystickReposition, with UIJoystickState.undefined as the neutral value.
    /// </summary>
    public UIJoystickState JoystickRepositionState
    {
        get
        {
            return gameGroupRepositionUIJoystick != null
                   && NGUITools.GetActive(gameGroupRepositionUIJoystick.gameObject)
                   && !IsPause
                   && !IsResume
                   && !IsDie ? gameGroupRepositionUIJoystick.State : UIJoystickState.undefined;
        }
    }

    /// <summary>
    /// Aim or rotation input, gated the same way as the reposition joystick.
    /// </summary>
    public Vector2 JoystickRotation
    {
        get
        {
            return gameGroupRotationUIJoystick != null
                   && NGUITools.GetActive(gameGroupRotationUIJoystick.gameObject)
                   && !IsPause
                   && !IsResume
                   && !IsDie ? gameGroupRotationUIJoystick.position : Vector2.zero;
        }
    }

    public UIJoystickState JoystickRotationState
    {
        get
        {
            return gameGroupRotationUIJoystick != null
                   && NGUITools.GetActive(gameGroupRotationUIJoystick.gameObject)
                   && !IsPause
                   && !IsResume
                   && !IsDie ? gameGroupRotationUIJoystick.State : UIJoystickState.undefined;
        }
    }

    private bool _isPause;
    /// <summary>
    /// Setting any of IsPause, IsResume or IsDie writes the joysticks' enabled flag directly, so
    /// the flag written last wins. GamePause therefore clears IsResume before setting IsPause,
    /// which leaves the joysticks disabled.
    /// </summary>
    protected bool IsPause
    {
        get
        {
            return _isPause;
        }
        set
        {
            _isPause = value;

            gameGroupRepositionUIJoystick.enabled = !_isPause;
            gameGroupRotationUIJoystick.enabled = !_isPause;
        }
    }

    private bool _isResume;
    /// <summary>
    /// True during the post-pause countdown; OnGameResumed clears it when the countdown's final
    /// event arrives.
    /// </summary>
    protected bool IsResume
    {
        get
        {
            return _isResume;
        }
        set
        {
            _isResume = value;

            gameGroupRepositionUIJoystick.enabled = !_isResume;
            gameGroupRotationUIJoystick.enabled = !_isResume;
        }
    }

    private bool _isDie;
    /// <summary>
    /// True after the game ends or when the free-gift screen opens from a menu; while it is set,
    /// DoUpdate refreshes the free-gift widgets each frame.
    /// </summary>
    protected bool IsDie
    {
        get
        {
            return _isDie;
        }
        set
        {
            _isDie = value;

            gameGroupRepositionUIJoystick.enabled = !_isDie;
            gameGroupRotationUIJoystick.enabled = !_isDie;
        }
    }

    #endregion

    /// <summary>
    /// Cached scene instance behind Instance.
    /// </summary>
    private static GameUIManager instance = null;

    /// <summary>
    /// Lazily finds the first GameUIManager in the loaded scene with FindObjectOfType and caches
    /// it; it returns null if none exists.
    /// </summary>
    public static GameUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameUIManager>();
            }
            return instance;
        }
    }

    #region WINLOSE GROUP

    [SerializeField]
    protected GameObject winLoseGroupGameObject;
    [SerializeField]
    protected UILabel winLoseGroupScoreUILabel;
    [SerializeField]
    protected UILabel winLoseGroupTopScoreTextUILabel;
    [SerializeField]
    protected UILabel winLoseGroupTopScoreCountUILabel;

    [SerializeField]
    protected UILabel winLoseGroupShareThisGIFUILabel;

    [SerializeField]
    protected Transform butShareTransform;

    [SerializeField]
    protected Transform butSettingsMainLobbyTransform;

    [SerializeField]
    protected Transform butSettingsWinLooseTransform;

    [SerializeField]
    protected Transform butSoundTransform;
    [SerializeField]
    protected UIButton winLoseGroupWinNewSkinUIButton;
    [SerializeField]
    protected UIButton winLoseGroupRateUsUIButton;
    [SerializeField]
    protected UILabel winLoseGroupWinNewSkinBtnTitleUILabel;

    [SerializeField]
    protected UIButton winLoseGroupEarnCashUIButton;
    [SerializeField]
    protected UILabel winLoseGroupEarnCashBtnTitleUILabel;
    [SerializeField]
    protected GameObject winLoseGroupCashToGoGameObject;
    [SerializeField]
    protected UILabel winLoseGroupCashToGoBtnTitleUILabel;
    [SerializeField]
    protected UIButton winLoseGroupFreeGiftUIButton;
    /// <summary>
    /// Attention tint on the gift button. ShowFreeGiftBtn enables it only at stage 0 and otherwise
    /// samples its start colour and stops it.
    /// </summary>
    [SerializeField]
    protected TweenColor winLoseGroupFreeGiftTweenColor;
    [SerializeField]
    protected Transform winLoseGroupFreeGiftTimerTransform;
    [SerializeField]
    protected UILabel winLoseGroupFreeGiftTimerUILabel;
    [SerializeField]
    protected UILabel winLoseGroupFreeGiftBtnTitleUILabel;
    [SerializeField]
    protected UILabel winLoseGroupEarnedCash;
    [SerializeField]
    protected GameObject winLoseGroupEarnedCashGameObject;

    [SerializeField]
    protected GameObject winLoseShareGifGroupGameObject;
    [SerializeField]
    protected UniGifImage winLoseShareGifTexture;
    [SerializeField]
    protected Transform winLoseshareGifShadowTransform;

    /// <summary>
    /// Countdown until the next free gift. It is created by LoadFreeGiftInfo and replaced after a
    /// gift is claimed; GetLeftSecond() &lt;= 0 means a gift is ready.
    /// </summary>
    private Timer freeGiftTimer;

    #endregion

    #region FPS DEBUG

    private float fps;
    /// <summary>
    /// Frame times averaged by CalcFPS.
    /// </summary>
    private List<float> times = new List<float>();
    private int granularity = 5;
    private int counter = 5;

    #endregion

    #region HEALTH BLOOD

    private int defaultMaxHealth = 45;

    [SerializeField]
    protected List<Light> lights = new List<Light>();

    /// <summary>
    /// Overlay parts that each receive the same show or hide call from ShowBlood and HideBlood.
    /// </summary>
    [SerializeField]
    protected List<BloodPartUIController> bloodPartUIControllers = new List<BloodPartUIController>();

    /// <summary>
    /// Health-percent ranges and the damage-to-duration mapping used by the two Calculate methods
    /// below.
    /// </summary>
    [SerializeField]
    protected BloodFXSettings bloodFXSettings = new BloodFXSettings();

    /// <summary>
    /// Passes each part the fade duration from the damage taken, the depth factor from current
    /// health and the fraction of health lost. For example, 30 of 45 health gives (45-30)/45 ≈
    /// 0.33.
    /// </summary>
    private void ShowBlood(int health, int maxHealth, int damage)
    {
        foreach (var bloodPartUIController in bloodPartUIControllers)
        {
            float depthFactor = CalculateBloodDepthFactor(health, maxHealth);

            float fadeDuration = CalculateBloodFadeDuration(damage);

            bloodPartUIController.ShowBloodParts(fadeDuration, depthFactor, ((float)(maxHealth - health)) / maxHealth);
        }
    }

    /// <summary>
    /// Called on healing; uses the same depth factor and lost fraction as ShowBlood but no fade
    /// duration.
    /// </summary>
    private void HideBlood(int health, int maxHealth)
    {
        foreach (var bloodPartUIController in bloodPartUIControllers)
        {
            float depthFactor = CalculateBloodDepthFactor(health, maxHealth);

            bloodPartUIController.HideBloodParts(depthFactor, ((float)(maxHealth - health)) / maxHealth);
        }
    }

    /// <summary>
    /// Turns health into a percentage and returns the factor of the first range where min &lt;
    /// percent &lt;= max. For example, 30/45 is 66.7%, which falls in a (50, 75] range. Zero health
    /// returns 100 and no match returns 0. With an empty range list the loop never runs, so even
    /// zero health returns 0.
    /// </summary>
    private float CalculateBloodDepthFactor(int health, int maxHealth)
    {
        for (int i = 0; i < bloodFXSettings.bloodFXRangesData.Count; i++)
        {
            var currBfrs = bloodFXSettings.bloodFXRangesData[i];

            float health100 = ((float)health / (float)maxHealth) * 100;
            if (health100 == 0)
            {
                return 100f;
            }
            else if (health100 > currBfrs.minHealthPercents && health100 <= currBfrs.maxHealthPercents)
            {
                return currBfrs.retractableMovableGroupFactor;
            }
        }

        return 0f;
    }

    /// <summary>
    /// Maps damage linearly from [minDamage, maxDamage] onto [minDuration, maxDuration] without
    /// clamping. For example, durations 0.5–1.5 and damages 5–25 give 1.0 for damage 15, and 2.0
    /// for damage 35, which lies past the range. The error log on inverted durations does not stop
    /// the calculation.
    /// </summary>
    private float CalculateBloodFadeDuration(int damage)
    {
        float minDurationPx = bloodFXSettings.bloodFXFadeDurationSettings.minDuration;
        float maxDurationPx = bloodFXSettings.bloodFXFadeDurationSettings.maxDuration;

        float minDamagePx = bloodFXSettings.bloodFXFadeDurationSettings.minDamage;
        float maxDamagePx = bloodFXSettings.bloodFXFadeDurationSettings.maxDamage;

        if (minDurationPx > maxDurationPx)
        {
            Debug.LogError("ERROR: GameUIManager: CalculateBloodFadeDuration -> minDuration > maxDuration!");
        }

        float duration = minDurationPx + ((maxDurationPx - minDurationPx) * ((damage - minDamagePx) / (maxDamagePx - minDamagePx)));

        return duration;
    }

    #endregion

    /// <summary>
    /// Low-quality profile: shadows off on this manager's lights and BaseGameLogic's lights, no
    /// anti-aliasing, no particle raycasts and textures at a quarter of full resolution.
    /// BaseGameLogic's lights are only touched when this manager's own list is non-empty.
    /// </summary>
    private void SetupWeakDeviceSettings()
    {
        if (lights != null && lights.Count > 0)
        {
            lights.ForEach(light =>
            {
                if (light)
                {
                    light.shadows = LightShadows.None;
                }
                else
                {
                    Debug.LogError("ERROR: GameUIManager: light is NULL!");
                }
            });

            // BaseGameLogic.Instance must already exist here, since DoStart calls this before the
            // scene's state is switched.
            BaseGameLogic.Instance.Lights.ForEach(light =>
            {
                if (light)
                {
                    light.shadows = LightShadows.None;
                }
                else
                {
                    Debug.LogError("ERROR: GameUIManager: light is NULL!");
                }
            });
        }

        // masterTextureLimit 2 skips two mip levels, so each texture dimension drops to a quarter.
        QualitySettings.antiAliasing = 0;
        QualitySettings.particleRaycastBudget = 0;
        QualitySettings.masterTextureLimit = 2;

        FireBorderController.Instance.SetupWeakDeviceSettings();
    }

    /// <summary>
    /// High-quality profile: hard shadows, 2x MSAA, a particle raycast budget of 4 and
    /// half-resolution textures. It mirrors SetupWeakDeviceSettings step for step.
    /// </summary>
    private void SetupHighPerformanceDeviceSettings()
    {
        if (lights != null && lights.Count > 0)
        {
            lights.ForEach(light =>
            {
                if (light)
                {
                    light.shadows = LightShadows.Hard;
                }
                else
                {
                    Debug.LogError("ERROR: GameUIManager: light is NULL!");
                }
            });

            BaseGameLogic.Instance.Lights.ForEach(light =>
            {
                if (light)
                {
                    light.shadows = LightShadows.Hard;
                }
                else
                {
                    Debug.LogError("ERROR: GameUIManager: light is NULL!");
                }
            });
        }

        QualitySettings.antiAliasing = 2;
        QualitySettings.particleRaycastBudget = 4;
        QualitySettings.masterTextureLimit = 1;

        FireBorderController.Instance.SetupHighPerformanceDeviceSettings();
    }

    /// <summary>
    /// Start-up order: apply the quality profile, size the joysticks to the screen, hide the
    /// platform-specific buttons, run base start, show coins, choose lobby or tutorial game, then
    /// restore the free-gift timer and check whether a gift is already due.
    /// </summary>
    protected override void DoStart()
    {
        AnalyticsManager.OnAppStarted();

        PlayerPrefsManager.Init(string.Empty);

        // Weak profile when no choice was ever stored and the device counts as weak, or when the
        // stored choice is 1; otherwise high. Writing the result back fixes the first-run choice
        // for later launches.
        if ((!PlayerPrefsManager.HasKey(PLAYERPREFS_SAVE_BATTERY) && OSInfo.IsCurrentDeviceWeak) || PlayerPrefsManager.GetInt(PLAYERPREFS_SAVE_BATTERY, 0) == 1)
        {
            SetupWeakDeviceSettings();
            PlayerPrefsManager.SetInt(PLAYERPREFS_SAVE_BATTERY, 1, true, true);
        }
        else
        {
            SetupHighPerformanceDeviceSettings();
            PlayerPrefsManager.SetInt(PLAYERPREFS_SAVE_BATTERY, 0, true, true);
        }

        PlayerPrefsManager.Save();

        NGUITools.SetActive(gameGroupRotationUIJoystick.gameObject, true);
        NGUITools.SetActive(gameGroupRepositionUIJoystick.gameObject, true);

        // Joysticks shrink to 70% on screens with a diagonal over 7.5 inches, so tablets get
        // smaller controls; x and y are scaled and z is kept.
        float scaleRatio = 1f;
        float screenInch = CalcScreenInch();
        if (screenInch > 7.5f)
        {
            scaleRatio = 0.7f;
        }

        Vector3 defaultScale = gameGroupRotationUIJoystick.transform.localScale;
        gameGroupRotationUIJoystick.transform.localScale = new Vector3(defaultScale.x * scaleRatio, defaultScale.y * scaleRatio, defaultScale.z);

        defaultScale = gameGroupRepositionUIJoystick.transform.localScale;
        gameGroupRepositionUIJoystick.transform.localScale = new Vector3(defaultScale.x * scaleRatio, defaultScale.y * scaleRatio, defaultScale.z);

        NGUITools.SetActive(webFireJoystickTransfrom.gameObject, false);

        NGUITools.SetActive(butSoundTransform.gameObject, false);

        NGUITools.SetActive(settingsGroupRestorePurchasesTitleUILabel.gameObject, false);
        NGUITools.SetActive(settingsGroupRestorePurchasesUIButton.gameObject, false);

        NGUITools.SetActive(butSettingsFacebook.gameObject, false);
        NGUITools.SetActive(butShareTransform.gameObject, false);

        // base.DoStart runs after this class has prepared its widgets and before the first state
        // switch.
        base.DoStart();

        moneyUICounter.SetCount(PlayerData.Instance.Coins, 0.0f);

        if (IsPassedTutorial())
        {
            SwitchToLobbyState();
        }
        else
        {
            // Tutorial players go straight into a game and the player is spawned here, because no
            // lobby Play click will start it.
            SwitchToGameState();
            BaseGameLogic.Instance.SpawnPlayer();
        }

        // Loading must come first: CheckFreeGiftDateTime reads freeGiftTimer and only acts when it
        // is non-null.
        LoadFreeGiftInfo();
        CheckFreeGiftDateTime();
    }



    /// <summary>
    /// Physical diagonal equals the pixel diagonal divided by DPI. For example, 1920x1080 at 400
    /// dpi gives sqrt(4,852,800) ≈ 2203 px, about 5.5 inches. A reported DPI of 0 makes the result
    /// infinite, which counts as over 7.5.
    /// </summary>
    private float CalcScreenInch()
    {
        float width2 = Screen.width * Screen.width;
        float height2 = Screen.height * Screen.height;
        float diag = width2 + height2;
        diag = Mathf.Sqrt(diag);

        float screenInch = diag / Screen.dpi;

        return screenInch;
    }

    //================== Tutorial ===========================
    private bool IsPassedTutorial()
    {
        return PlayerPrefsManager.GetInt(tutorialPrefKey, 0) == 1;
    }
    //================== Tutorial ===========================

    //=========================== Money vfx ========================================

    private void OnAddMoney(int amount)
    {
        float animationDuration = 0.4f;
        float animationDelay = 0.4f;
        float moveDuration = 1.1f;
        float fadeDelay = 0.8f;
        float fadeDuration = 0.5f;

        GameObject addMoneyCounterGameObject = Instantiate<GameObject>(bonusMoneyPrefab);
        NGUITools.SetActive(addMoneyCounterGameObject, true);
        addMoneyCounterGameObject.transform.parent = bonusMoneyPrefab.transform.parent;
        addMoneyCounterGameObject.transform.localPosition = bonusMoneyPrefab.transform.localPosition;
        addMoneyCounterGameObject.transform.localScale = bonusMoneyPrefab.transform.localScale;
        addMoneyCounterGameObject.transform.localEulerAngles = bonusMoneyPrefab.transform.localEulerAngles;

        UILabel addMoneyCounterUILabel = addMoneyCounterGameObject.GetComponentInChildren<UILabel>(true);

        addMoneyCounterUILabel.InitializeLabelWithTextSafely(string.Format("+{0}", amount));

        TweenScale tsAddMoneyCounterGameObject = UITweener.Begin<TweenScale>(addMoneyCounterGameObject, animationDuration);
        tsAddMoneyCounterGameObject.delay = 0.01f;
        tsAddMoneyCounterGameObject.from = addMoneyCounterGameObject.transform.localScale * 1.75f;
        tsAddMoneyCounterGameObject.to = addMoneyCounterGameObject.transform.localScale * 0.75f;
        tsAddMoneyCounterGameObject.method = UITweener.Method.EaseIn;

        addMoneyCounterGameObject.transform.localScale = Vector3.zero;

        TweenPosition tpAddMoneyCounterGameObject = UITweener.Begin<TweenPosition>(addMoneyCounterGameObject, moveDuration);
        tpAddMoneyCounterGameObject.delay = animationDelay;
        tpAddMoneyCounterGameObject.from = addMoneyCounterGameObject.transform.localPosition;
        tpAddMoneyCounterGameObject.to = addMoneyCounterGameObject.transform.localPosition + Vector3.up * camHeight * 0.5f;
        tpAddMoneyCounterGameObject.method = UITweener.Method.EaseIn;

        FadeGameObject(addMoneyCounterGameObject, true, false, true, fadeDuration, fadeDelay, new EventDelegate(() =>
        {
            Destroy(addMoneyCounterGameObject);
        }));
    }
    //=========================== Money vfx ========================================

    private void CheckFreeGiftDateTime()
    {
        if (IsPassedTutorial())
        {
            NotificationsManager.CancelAllEvents();

            if (freeGiftTimer != null && freeGiftTimer.GetLeftSecond() <= 0 && BaseGameLogic.Instance.State != EGameState.pause)
            {
                //switch to free gift state
                UILoadingIndicatorFactory.Show(true, true);

                // Invoke looks up the method by name, so renaming SwitchToFreeGiftStateFromPause
                // breaks this silently.
                Invoke("SwitchToFreeGiftStateFromPause", 0.5f);
            }
        }
    }

    /// <summary>
    /// States from which the gift screen may take over. Gameplay, pause, resume, lottery and the
    /// gift screen itself are excluded.
    /// </summary>
    bool IsStateForFreeGift()
    {
        return BaseGameLogic.Instance.State == EGameState.endGame ||
               BaseGameLogic.Instance.State == EGameState.settings ||
               BaseGameLogic.Instance.State == EGameState.top ||
               BaseGameLogic.Instance.State == EGameState.undefined ||
               BaseGameLogic.Instance.State == EGameState.prepare;
    }

    /// <summary>
    /// Fires the gift-screen state with the current state as the old one, so the back button later
    /// knows where to return. The indicator is hidden whether or not the switch happened.
    /// </summary>
    void SwitchToFreeGiftStateFromPause()
    {
        if (IsStateForFreeGift())
        {
            // IsDie must be set so DoUpdate keeps calling UpdateFreeRewardState while the gift
            // screen is open.
            IsDie = true;
            EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.freeGift, BaseGameLogic.Instance.State));
        }

        UILoadingIndicatorFactory.Hide();
    }

    /// <summary>
    /// On pause it saves the timer with a timestamp and passes the seconds left to
    /// NotificationsManager. On resume it reloads the timer, which takes off the time spent away,
    /// then checks whether the gift is now due.
    /// </summary>
    protected override void DoOnPause(bool paused)
    {
        base.DoOnPause(paused);

        if (paused)
        {
            SaveFreeGiftInfo();

            if (freeGiftTimer != null)
            {
                NotificationsManager.DoNotifications(freeGiftTimer.GetLeftSecond());
            }
        }
        else
        {
            if (freeGiftTimer != null)
            {
                LoadFreeGiftInfo();
            }

            CheckFreeGiftDateTime();
        }
    }

    /// <summary>
    /// Averages the stored frame times and inverts the result. For example, [0.02, 0.02] averages
    /// 0.02 s, which gives 50 fps.
    /// </summary>
    public void CalcFPS()
    {
        float total = 0;
        foreach (float v in times)
        {
            total += v;
        }
        float average = total / times.Count;
        fps = 1f / average;
    }

    /// <summary>
    /// Seconds left on the gift timer at the last save.
    /// </summary>
    private string freeGiftSecondsKey = "freeGift_seconds_key";
    /// <summary>
    /// Wall-clock time of that save, stored as a string through StringTools.
    /// </summary>
    private string freeGiftDateKey = "freeGift_date_key";

    /// <summary>
    /// A stored 0 means the gift was ready and stays ready. A positive value has the time elapsed
    /// since the saved date taken off before a new Timer is built.
    /// </summary>
    private void LoadFreeGiftInfo()
    {
        int playerPrefsResult = PlayerPrefsManager.GetInt(freeGiftSecondsKey, 0);
        Debug.Log("Load free gift timer: " + playerPrefsResult.ToString());

        if (playerPrefsResult > 0)
        {
            playerPrefsResult = GetSecondsForFreeGiftFromSavedDate(playerPrefsResult);
        }

        freeGiftTimer = new Timer(playerPrefsResult);
    }

    /// <summary>
    /// Writes both keys together, so the seconds always pair with the moment they were measured.
    /// </summary>
    private void SaveFreeGiftInfo()
    {
        if (freeGiftTimer != null)
        {
            Debug.LogError("XXX save free gift timer: " + freeGiftTimer.GetLeftSecond().ToString());

            PlayerPrefsManager.SetInt(freeGiftSecondsKey, freeGiftTimer.GetLeftSecond(), true, true);
            PlayerPrefsManager.SetString(freeGiftDateKey, StringTools.GetStringFromDate(DateTime.Now), true, true);
        }
    }

    /// <summary>
    /// Returns seconds left after subtracting wall-clock time since the save, floored at 0. For
    /// example, 3600 saved and 1000 s elapsed gives 2600, and 5000 s elapsed gives 0. A device
    /// clock earlier than the saved date makes the span negative and the result larger than the
    /// saved value.
    /// </summary>
    private int GetSecondsForFreeGiftFromSavedDate(int currSecondsForFreeGift)
    {
        DateTime prevDate = StringTools.GetDateFromString(PlayerPrefsManager.GetString(freeGiftDateKey, string.Empty));
        DateTime currentDate = DateTime.Now;

        TimeSpan ts = currentDate - prevDate;

        //more time has passed since the saved date than was left on the timer - return 0
        if ((int)ts.TotalSeconds > currSecondsForFreeGift)
        {
            return 0;
        }

        return currSecondsForFreeGift - (int)ts.TotalSeconds;
    }

    /// <summary>
    /// Per-frame work: advance the gift timer, refresh the gift screen while IsDie is set, spin the
    /// lottery skin and keep the end-screen gift area current.
    /// </summary>
    protected override void DoUpdate()
    {
        base.DoUpdate();

        if (freeGiftTimer != null)
        {
            freeGiftTimer.UpdateTime();
        }

        if (IsDie)
        {
            UpdateFreeRewardState(freeGiftTimer.GetLeftSecond());
        }

        UpdateLotteryNewSkinRotation();

        UpdateTimerNextFreeGift();
    }

    /// <summary>
    /// Runs only on the visible end screen. While time is left, the first frame picks the
    /// rewarded-video button (video available and stage 2 or more) or the countdown, and later
    /// frames only update the countdown text. When time runs out and stage is not 0, the gift
    /// button replaces the other buttons once.
    /// </summary>
    private void UpdateTimerNextFreeGift()
    {
        if (BaseGameLogic.Instance != null && BaseGameLogic.Instance.State == EGameState.endGame && NGUITools.GetActive(winLoseGroupGameObject))
        {
            if (freeGiftTimer != null && freeGiftTimer.GetLeftSecond() > 0)
            {
                if (!isHideFreeGiftButton)
                {
                    if (AdvertiseManager.HasVideo() && PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) >= 2)
                    {
                        HideFreeGiftTimer();
                        ShowEarnCashBtn();
                    }
                    else
                    {
                        HideEarnCashBtn();
                        ShowFreeGiftTimer();
                    }
                    isHideFreeGiftButton = true;
                }
                else
                {
                    string timeStr = StringTools.FloatTimeTo24hFormat(freeGiftTimer.GetLeftSecond(), false);
                    winLoseGroupFreeGiftTimerUILabel.InitializeLabelWithTextSafely(string.Format(GameStrings.GetLocalizedString(GameStrings.Game_FreeGiftTimer), timeStr));

                    // Clearing this lets the gift button be shown again once the countdown reaches
                    // zero.
                    isShowFreeGiftButton = false;
                }
            }
            else
            {
                if (!isShowFreeGiftButton && PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) != 0)
                {
                    HideFreeGiftTimer();
                    HideEarnCashBtn();
                    HideEarnedCashText();
                    ShowFreeGiftBtn();
                    isShowFreeGiftButton = true;
                }
            }
        }
    }

    /// <summary>
    /// Set once the first time-left frame has chosen between earn-cash and countdown, so that
    /// choice is not redone every frame.
    /// </summary>
    bool isHideFreeGiftButton;
    /// <summary>
    /// Set once the gift button has been shown after the countdown ran out, so it is not reshown
    /// every frame.
    /// </summary>
    bool isShowFreeGiftButton;

    /// <summary>
    /// The scroll view is used only as a drag surface. Its x momentum turns the drawn skin around
    /// its local y axis in lottery state. For example, momentum.x 4 at speed 1 turns it by -4
    /// degrees this frame.
    /// </summary>
    private void UpdateLotteryNewSkinRotation()
    {
        if (BaseGameLogic.Instance.State == EGameState.lottery && lotteryNewSkinUIScrollView.currentMomentum != Vector3.zero && lotteryGroupNewSkinTransform)
        {
            lotteryGroupNewSkinTransform.localEulerAngles = new Vector3(lotteryGroupNewSkinTransform.localEulerAngles.x, lotteryGroupNewSkinTransform.localEulerAngles.y - lotteryNewSkinUIScrollView.currentMomentum.x * lotteryNewSkinRotationSpeed, lotteryGroupNewSkinTransform.localEulerAngles.z);
        }
    }

    /// <summary>
    /// Lobby screen: hide everything, then show the lobby and fill the two localized title labels.
    /// </summary>
    private void SwitchToLobbyState()
    {
        HideUnstableElements();
        NGUITools.SetActive(lobbyGroupGameObject, true);

        lobbyGroupAppNamePart1UILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_LobbyAppNamePart1));
        lobbyGroupAppNamePart2UILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_LobbyAppNamePart2));
    }

    /// <summary>
    /// Settings screen: fixed 100-wide grid cells, localized labels, battery button tint, a
    /// Facebook label that matches login state and the sound row.
    /// </summary>
    private void SwitchToSettingsState()
    {
        HideUnstableElements();
        NGUITools.SetActive(settingsGroupGameObject, true);

        settingsGrid.cellWidth = 100;
        NGUITools.SetActive(settingsGrid.gameObject, true);

        settingsGroupBackBtnTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_BackBtnTitle));

        settingsGroupFacebookIconUILabel.InitializeLabelWithTextSafely("F");

        settingsGroupSaveBatteryUIButton.InitializeButtonWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_SaveBatteryBtnTitle));
        SetupSaveBatteryBtnColor();

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            settingsGroupFacebookTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_FacebookLogoutBtnTitle));
        }
        else
        {
            settingsGroupFacebookTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_FacebookBtnTitle));
        }

        SetupSoundSettingsUI();
    }

    /// <summary>
    /// Only a music volume of exactly 1 counts as sound on; any other value shows the muted label
    /// and icon_sound_3.
    /// </summary>
    private void SetupSoundSettingsUI()
    {
        settingsGroupSoundStateUILabel.InitializeLabelWithTextSafely(AudioManager.MusicVolume == 1 ? GameStrings.GetLocalizedString(GameStrings.Game_MuteOff) : GameStrings.GetLocalizedString(GameStrings.Game_MuteOn));

        settingsGroupSoundStateIconUISprite.spriteName = AudioManager.MusicVolume == 1 ? "icon_sound_2" : "icon_sound_3";

        settingsGroupSoundStateIconUISprite.MakePixelPerfect();
    }

    /// <summary>
    /// Toggles the Facebook session. Logout relabels at once. Login relabels only when the callback
    /// reports no cancel, no error and an access token, so a failed login leaves the "log in"
    /// label.
    /// </summary>
    public void OnFacebookClick()
    {
        AudioManager.PlaySfxClip(AudioManager.ui_button_click);

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            AnalyticsManager.LogButtonClick("FB logout");
            Facebook.Unity.FB.LogOut();

            settingsGroupFacebookTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_FacebookBtnTitle));
        }
        else
        {
            AnalyticsManager.LogButtonClick("FB login");
            Facebook.Unity.FB.LogInWithPublishPermissions(null, (result) =>
            {
                if (!result.Cancelled && string.IsNullOrEmpty(result.Error) && result.AccessToken != null)
                {
                    AnalyticsManager.LogButtonClick("FB success login");

                    settingsGroupFacebookTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_FacebookLogoutBtnTitle));
                }
            });
        }
    }

    /// <summary>
    /// Shows a blocking indicator that only OnRestoreTransactionsFinished or
    /// OnRestoreTransactionsFailed hide again.
    /// </summary>
    public void OnRestorePurchasesClick()
    {
        AnalyticsManager.LogButtonClick("Restore purchases");

        UILoadingIndicatorFactory.Show(true, true);

        if (InAppPurchasesManager.IsCreated)
        {
            InAppPurchasesManager.Instance().InitProductList();
            InAppPurchasesManager.Instance().RestorePurchases();
        }
    }

    /// <summary>
    /// Flips between the two quality profiles, stores and saves the new choice, then retints the
    /// button to match.
    /// </summary>
    public void OnSaveBatteryClick()
    {
        if (PlayerPrefsManager.GetInt(PLAYERPREFS_SAVE_BATTERY, 0) == 1)
        {
            AnalyticsManager.LogButtonClick("Save bat off");
            SetupHighPerformanceDeviceSettings();
            PlayerPrefsManager.SetInt(PLAYERPREFS_SAVE_BATTERY, 0, true, true);
        }
        else
        {
            AnalyticsManager.LogButtonClick("Save bat on");
            SetupWeakDeviceSettings();
            PlayerPrefsManager.SetInt(PLAYERPREFS_SAVE_BATTERY, 1, true, true);
        }

        PlayerPrefsManager.Save();

        SetupSaveBatteryBtnColor();
    }

    /// <summary>
    /// Removes any TweenColor first so it cannot overwrite the tint. It then sets normal, pressed
    /// and hover to the same colour, so touching the button does not change its look.
    /// </summary>
    private void SetupSaveBatteryBtnColor()
    {
        Color color = PlayerPrefsManager.GetInt(PLAYERPREFS_SAVE_BATTERY, 0) == 0 ? settingsGroupSaveBatteryDefaultColor : settingsGroupSaveBatteryPressedColor;

        TweenColor tween = settingsGroupSaveBatteryUISprite.GetComponent<TweenColor>();
        if (tween)
        {
            Destroy(tween);
        }

        settingsGroupSaveBatteryUISprite.color = color;
        settingsGroupSaveBatteryUIButton.defaultColor = color;
        settingsGroupSaveBatteryUIButton.pressed = color;
        settingsGroupSaveBatteryUIButton.hover = color;
    }

    /// <summary>
    /// Only fires the toggle event; the labels refresh when OnGameSettingsChanged arrives.
    /// </summary>
    public void OnSoundButtonClick()
    {
        EventsManager.Fire(EGameEvent.OnSoundToggle, null);
    }

    /// <summary>
    /// Marks the tutorial passed before firing the game state. The following SwitchToGameState
    /// therefore takes the "passed" branch and hides the tutorial overlay. The gift stage stays 0,
    /// because the key already exists from the tutorial start.
    /// </summary>
    public void CloseTutorial()
    {
        PlayerPrefsManager.SetInt(tutorialPrefKey, 1, true, true);

        NGUITools.SetActive(tutorialMoveGroup.gameObject, false);
        NGUITools.SetActive(tutorialShootGroup.gameObject, false);
        NGUITools.SetActive(tutorialEndButton.gameObject, false);

        EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.game, EGameState.undefined));
    }

    private void OnGameSettingsChanged(object eventDesc)
    {
        SetupSoundSettingsUI();
    }

    /// <summary>
    /// Enters gameplay: clears IsDie, which re-enables the joysticks, plays the start clip and
    /// shows the HUD. It either hides the tutorial or labels it and resets the gift stage to 0.
    /// </summary>
    private void SwitchToGameState()
    {
        IsDie = false;

        if (beginGameAudioClip)
        {
            AudioManager.PlaySfxClip(beginGameAudioClip, true, 128);
        }

        HideUnstableElements();
        NGUITools.SetActive(gameGroupGameObject, true);

        if (IsPassedTutorial())
        {
            NGUITools.SetActive(tutorialMoveGroup.gameObject, false);
            NGUITools.SetActive(tutorialShootGroup.gameObject, false);
            NGUITools.SetActive(tutorialEndButton.gameObject, false);
            // A missing stage key after the tutorial becomes 2, which allows rewarded videos right
            // away.
            if (!PlayerPrefsManager.HasKey(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW))
            {
                PlayerPrefsManager.SetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 2, true, true);
            }
        }
        else
        {
            tutorialMoveUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_Tutorial_Move));
            tutorialShootUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_Tutorial_Shot));

            PlayerPrefsManager.SetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0, true, true);
        }
    }

    private void UpdateGameUI(int score)
    {
        gameGroupScoreUICounter.SetCount(score, 0.0f);
    }

    /// <summary>
    /// Shows the pause panel over the HUD. IsResume is cleared before IsPause is set, so the
    /// joysticks end up disabled.
    /// </summary>
    private void GamePause()
    {
        NGUITools.SetActive(gameGroupPauseCountDownGroupGameObject, false);
        NGUITools.SetActive(gameGroupEatedGroupGameObject, false);
        NGUITools.SetActive(gameGroupPauseGroupGameObject, true);

        IsResume = false;
        IsPause = true;
    }

    /// <summary>
    /// Starts the resume countdown from gameGroupPauseCountDownColors.Count with 0.9 s per number.
    /// IsResume is set last, so the joysticks stay disabled until OnGameResumed.
    /// </summary>
    private void GameUnpause()
    {
        NGUITools.SetActive(gameGroupEatedGroupGameObject, false);
        NGUITools.SetActive(gameGroupPauseGroupGameObject, false);
        NGUITools.SetActive(gameGroupPauseCountDownGroupGameObject, true);

        float delay = 0.9f;

        ShowCountDownAnimation(gameGroupPauseCountDownUILabel.gameObject, gameGroupPauseCountDownColors.Count, delay);

        IsPause = false;
        IsResume = true;
    }

    /// <summary>
    /// Shows one number and chains the next through the tween's finish callback. At 1 it fires
    /// game-from-pause instead, which ends in OnGameResumed. With three colours it shows 3, 2, 1 at
    /// about 1 s each (0.1 s delay plus 0.9 s).
    /// </summary>
    private void ShowCountDownAnimation(GameObject target, int number, float duration)
    {
        gameGroupPauseCountDownUILabel.color = gameGroupPauseCountDownColors[number - 1];
        gameGroupPauseCountDownUILabel.InitializeLabelWithTextSafely(number.ToString());

        EventDelegate.Callback onFinished = number == 1 ? new EventDelegate.Callback(() =>
        {
            EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.game, EGameState.pause));
        }) : new EventDelegate.Callback(() =>
        {
            ShowCountDownAnimation(target, number - 1, duration);
        });

        TweenScale tweenScale = UITweener.Begin<TweenScale>(target, duration);
        tweenScale.delay = 0.1f;
        tweenScale.from = Vector3.one * 0.5f;
        // The scale is set to the start value before the tween plays, so the 0.1 s delay does not
        // show the old size.
        target.transform.localScale = tweenScale.from;
        tweenScale.to = Vector3.one * 1;
        tweenScale.style = UITweener.Style.Once;
        tweenScale.method = UITweener.Method.EaseIn;

        // UITweener.Begin reuses a TweenScale already on the target, so the previous number's
        // callback is cleared before the new one-shot callback is added.
        tweenScale.onFinished.Clear();
        EventDelegate.Add(tweenScale.onFinished, onFinished, true);
    }

    /// <summary>
    /// Coroutine started by OnGameEnded. After the delay it shows the "eaten" panel with one of six
    /// localized messages; the integer Random.Range excludes its max, so indexes 0–5.
    /// </summary>
    private IEnumerator PlayerEated(float delay)
    {
        yield return new WaitForSeconds(delay);

        NGUITools.SetActive(gameGroupEatedGroupGameObject, true);

        List<string> eatedMessages = new List<string>() {
            GameStrings.GetLocalizedString(GameStrings.Game_EatedMessage1),
            GameStrings.GetLocalizedString(GameStrings.Game_EatedMessage2),
            GameStrings.GetLocalizedString(GameStrings.Game_EatedMessage3),
            GameStrings.GetLocalizedString(GameStrings.Game_EatedMessage4),
            GameStrings.GetLocalizedString(GameStrings.Game_EatedMessage5),
            GameStrings.GetLocalizedString(GameStrings.Game_EatedMessage6)
        };

        gameGroupEatedUILabel.InitializeLabelWithTextSafely(eatedMessages[UnityEngine.Random.Range(0, eatedMessages.Count)]);
    }

    /// <summary>
    /// Held so OnGameEnded can stop a pending delayed switch before starting a new one.
    /// </summary>
    private Coroutine switchToWinLoseStateCoroutine;
    private Coroutine playerEatedCoroutine;

    /// <summary>
    /// Builds the end screen. It first reports the best score if the cached "topScore" differs, and
    /// raises and reports it if this run beat it. Then it picks either the rate-us button or the
    /// lottery and cash buttons, and finally the gift button, countdown or video button.
    /// </summary>
    private void SwitchToWinLoseState()
    {
        var pref = PlayerPrefsManager.GetInt("topScore", 0);
        var top = PlayerData.Instance.TopScore;

        if (pref != top)
        {
            GameCenterManager.ReportScore(PlayerData.Instance.TopScore);
        }
        if (BaseGameLogic.Instance.PlayerCharacterController.PlayerCharacterData.score > PlayerData.Instance.TopScore)
        {
            PlayerData.Instance.SetTopScore(BaseGameLogic.Instance.PlayerCharacterController.PlayerCharacterData.score);

            //ReportScore
            GameCenterManager.ReportScore(BaseGameLogic.Instance.PlayerCharacterController.PlayerCharacterData.score);
        }

        HideUnstableElements();
        NGUITools.SetActive(winLoseGroupGameObject, true);
        var countDied = PlayerData.Instance.CountPlayedGames;
        Debug.LogError(CustomBuildPipelineSettings.BuildVersion);
        bool isShowRateUs = PlayerPrefsManager.GetInt(string.Format(PLAYERPREFS_SHOWN_RATEUS, CustomBuildPipelineSettings.BuildVersion), 0) == 0;
        bool isWasGameWithNewSkin = PlayerPrefsManager.GetInt(string.Format(PLAYERPREFS_GAME_NEW_SKIN, PlayerData.Instance.SkinId), 0) == 1;
        bool hasNewSkin = PlayerPrefsManager.GetInt(string.Format(PLAYERPREFS_WAS_NEW_SKIN, PlayerData.Instance.SkinId), 0) == 1;

        Debug.LogError("is can show rate us:" + isShowRateUs);
        Debug.LogError("Can show smart news" + CanShowRateUs());
        Debug.LogError("isWasGameWithNewSkin " + isWasGameWithNewSkin);
        Debug.LogError("hasNewSkin " + hasNewSkin);
        Debug.LogError("played games " + countDied);

        // Rate-us needs: not yet shown this build, the five-game prompt from CanShowRateUs not
        // due, and either a multiple of three games or both new-skin flags. For example, 6 games
        // gives the button, while 15 games fails because CanShowRateUs may claim that game.
        if (isShowRateUs && !CanShowRateUs() && (countDied % 3 == 0 || (isWasGameWithNewSkin && hasNewSkin)))
        {
            Debug.LogError("QQQ 1");
            if (countDied % 3 == 0)
            {
                ShowRateUsBtn();
            }
            else
            {
                PlayerPrefsManager.SetInt(string.Format(PLAYERPREFS_WAS_NEW_SKIN, PlayerData.Instance.SkinId), 2, true, true);
                ShowRateUsBtn();
            }
        }
        else
        {
            // Affordable lottery: offer it, and hide the gift button at stage 0 so a new player
            // sees one choice. Not affordable: show how many coins are missing, but only from
            // stage 1 on.
            if (PlayerData.Instance.Coins >= lotteryPriceCoinsCount)
            {
                ShowWinNewSkinBtn();
                if (PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) == 0)
                {
                    HideFreeGiftBtn();
                }
            }
            else
            {
                if (PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) != 0)
                {
                    ShowCashToGoBtn();
                }
            }
        }

        // Gift area runs when the lottery is unaffordable or the stage is past 0. A due gift shows
        // its button, otherwise the video button or the countdown is chosen as in
        // UpdateTimerNextFreeGift.
        if (PlayerData.Instance.Coins < lotteryPriceCoinsCount || PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) != 0)
        {
            if (freeGiftTimer.GetLeftSecond() <= 0)
            {
                ShowFreeGiftBtn();
            }
            else
            {
                if (AdvertiseManager.HasVideo() && PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) >= 2)
                {
                    ShowEarnCashBtn();
                }
                else
                {
                    ShowFreeGiftTimer();
                }
            }
        }

        // playerData is the last value received by OnPlayerCharacterDataChanged; this line fails
        // if no such event arrived before the game ended.
        winLoseGroupScoreUILabel.InitializeLabelWithTextSafely(playerData.score.ToString());
        winLoseGroupTopScoreTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_Top));
        winLoseGroupTopScoreCountUILabel.InitializeLabelWithTextSafely(PlayerData.Instance.TopScore.ToString());

        //set up share btn
        winLoseGroupShareThisGIFUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_ShareThisGIF));
    }

    private void ShowWinNewSkinBtn()
    {
        string title = GameStrings.GetLocalizedString(GameStrings.Game_WinNewSkin);
        winLoseGroupWinNewSkinBtnTitleUILabel.InitializeLabelWithTextSafely(title);

        NGUITools.SetActive(winLoseGroupWinNewSkinUIButton.gameObject, true);
    }

    private void HideWinNewSkinBtn()
    {
        NGUITools.SetActive(winLoseGroupWinNewSkinUIButton.gameObject, false);
    }

    private void ShowRateUsBtn()
    {
        winLoseGroupRateUsUIButton.InitializeButtonWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_RateUs));

        NGUITools.SetActive(winLoseGroupRateUsUIButton.gameObject, true);
    }

    /// <summary>
    /// Label shows price minus current coins. For example, price 100 with 70 coins shows 30.
    /// </summary>
    private void ShowCashToGoBtn()
    {
        string title = string.Format(GameStrings.GetLocalizedString(GameStrings.Game_CashToGo), lotteryPriceCoinsCount - PlayerData.Instance.Coins);
        winLoseGroupCashToGoBtnTitleUILabel.InitializeLabelWithTextSafely(title);

        NGUITools.SetActive(winLoseGroupCashToGoGameObject, true);
    }

    /// <summary>
    /// Shows how many coins the rewarded video paid, using the localized format string.
    /// </summary>
    private void ShowEarnedCashBtn(int coinsCount)
    {
        string title = string.Format(GameStrings.GetLocalizedString(GameStrings.Game_EarnedCash), coinsCount);
        winLoseGroupEarnedCash.InitializeLabelWithTextSafely(title);

        NGUITools.SetActive(winLoseGroupEarnedCashGameObject, true);
    }

    private void HideCashToGoBtn()
    {
        NGUITools.SetActive(winLoseGroupCashToGoGameObject, false);
    }

    /// <summary>
    /// Does nothing when the button is missing or already visible, so repeated calls from the
    /// update loop do not restart its tint.
    /// </summary>
    private void ShowFreeGiftBtn()
    {
        if (winLoseGroupFreeGiftUIButton && !NGUITools.GetActive(winLoseGroupFreeGiftUIButton.gameObject))
        {
            winLoseGroupFreeGiftBtnTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_FreeGift));

            NGUITools.SetActive(winLoseGroupFreeGiftUIButton.gameObject, true);

            if (PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) == 0)
            {
                winLoseGroupFreeGiftTweenColor.enabled = true;
            }
            else
            {
                winLoseGroupFreeGiftTweenColor.Sample(0, false);
                winLoseGroupFreeGiftTweenColor.enabled = false;
            }
        }
    }

    /// <summary>
    /// Fills and shows the countdown, then hides it straight away at stage 1 when the lottery is
    /// affordable, leaving room for the lottery button.
    /// </summary>
    private void ShowFreeGiftTimer()
    {
        if (freeGiftTimer != null && winLoseGroupFreeGiftTimerTransform)
        {
            string timeStr = StringTools.FloatTimeTo24hFormat(freeGiftTimer.GetLeftSecond(), false);
            winLoseGroupFreeGiftTimerUILabel.InitializeLabelWithTextSafely(string.Format(GameStrings.GetLocalizedString(GameStrings.Game_FreeGiftTimer), timeStr));

            NGUITools.SetActive(winLoseGroupFreeGiftTimerTransform.gameObject, true);
            if (PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) == 1 && PlayerData.Instance.Coins >= lotteryPriceCoinsCount)
            {
                HideFreeGiftTimer();
            }
        }
    }

    private void HideFreeGiftTimer()
    {
        if (winLoseGroupFreeGiftTimerTransform)
        {
            NGUITools.SetActive(winLoseGroupFreeGiftTimerTransform.gameObject, false);
        }
    }

    private void HideFreeGiftBtn()
    {
        if (winLoseGroupFreeGiftUIButton)
        {
            NGUITools.SetActive(winLoseGroupFreeGiftUIButton.gameObject, false);
        }
    }

    private void ShowEarnCashBtn()
    {
        winLoseGroupEarnCashBtnTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_EarnCash));

        NGUITools.SetActive(winLoseGroupEarnCashUIButton.gameObject, true);
    }

    private void HideEarnCashBtn()
    {
        NGUITools.SetActive(winLoseGroupEarnCashUIButton.gameObject, false);
    }

    private void HideEarnedCashText()
    {
        NGUITools.SetActive(winLoseGroupEarnedCashGameObject, false);
    }

    private void HideRateUsBtn()
    {
        NGUITools.SetActive(winLoseGroupRateUsUIButton.gameObject, false);
    }

    /// <summary>
    /// Lazily fetches and caches the listener component from the door animator object.
    /// </summary>
    protected LotteryDoorAnimatorEventListener LotteryDoorAnimatorEventListener
    {
        get
        {
            lotteryDoorAnimatorEventListener = lotteryDoorAnimatorEventListener == null ? lotteryGroupDoorAnimator.GetComponent<LotteryDoorAnimatorEventListener>() : lotteryDoorAnimatorEventListener;
            return lotteryDoorAnimatorEventListener;
        }
    }

    /// <summary>
    /// Every Switch*State method calls this first, so exactly one group ends up visible. The end
    /// screen's buttons are also hidden one by one, so each visit to that screen starts with none
    /// of them shown.
    /// </summary>
    private void HideUnstableElements()
    {
        NGUITools.SetActive(lobbyGroupGameObject, false);
        NGUITools.SetActive(gameGroupGameObject, false);
        NGUITools.SetActive(gameGroupPauseGroupGameObject, false);
        NGUITools.SetActive(gameGroupPauseCountDownGroupGameObject, false);
        NGUITools.SetActive(gameGroupEatedGroupGameObject, false);
        NGUITools.SetActive(winLoseGroupGameObject, false);
        NGUITools.SetActive(winLoseGroupWinNewSkinUIButton.gameObject, false);
        NGUITools.SetActive(winLoseGroupRateUsUIButton.gameObject, false);
        NGUITools.SetActive(winLoseGroupEarnCashUIButton.gameObject, false);
        NGUITools.SetActive(winLoseGroupCashToGoGameObject, false);
        NGUITools.SetActive(winLoseGroupEarnedCashGameObject, false);
        NGUITools.SetActive(winLoseGroupFreeGiftUIButton.gameObject, false);
        NGUITools.SetActive(winLoseGroupFreeGiftTimerTransform.gameObject, false);
        NGUITools.SetActive(settingsGroupGameObject, false);
        NGUITools.SetActive(freeGiftGroupGameObject, false);
        NGUITools.SetActive(lotteryGroupGameObject, false);
        NGUITools.SetActive(topGroupGameObject, false);
    }

    /// <summary>
    /// Subscribes to state, player data, settings, spawn and pickup events plus score reporting,
    /// ad-video and coin callbacks; each has a matching removal below.
    /// </summary>
    public override void SetupAllEventListners()
    {
        base.SetupAllEventListners();

        EventsManager.AddSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
        EventsManager.AddSimpleDelegate(EGameEvent.OnPlayerDataChanged, OnPlayerCharacterDataChanged);
        EventsManager.AddSimpleDelegate(EGameEvent.OnGameSettingsChanged, OnGameSettingsChanged);
        EventsManager.AddSimpleDelegate(EGameEvent.OnPlayerSpawn, OnPlayerSpawned);
        EventsManager.AddSimpleDelegate(EGameEvent.OnDestroyPickupableObject, OnDestroyPickupableObject);

        GameCenterManager.onGameCenterReportScoreCompleted += OnGameCenterReportScoreCompleted;
        GameCenterManager.onGameCenterReportScoreError += OnGameCenterReportScoreError;

        AdvertiseManager.Instance.onVideoFinishedDelegates += OnAdsVideoFinished;
        PlayerData.Instance.onCoinsUpdatedDelegates += OnPlayerCoinsUpdated;
    }

    public override void RemoveAllEventListners()
    {
        base.RemoveAllEventListners();

        EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnPlayerDataChanged, OnPlayerCharacterDataChanged);
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameSettingsChanged, OnGameSettingsChanged);
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnPlayerSpawn, OnPlayerSpawned);
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnDestroyPickupableObject, OnDestroyPickupableObject);

        GameCenterManager.onGameCenterReportScoreCompleted -= OnGameCenterReportScoreCompleted;
        GameCenterManager.onGameCenterReportScoreError -= OnGameCenterReportScoreError;

        AdvertiseManager.Instance.onVideoFinishedDelegates -= OnAdsVideoFinished;
        PlayerData.Instance.onCoinsUpdatedDelegates -= OnPlayerCoinsUpdated;
    }

    /// <summary>
    /// Records spawn health as the baseline, so the first later change is measured against real
    /// health and not against -1.
    /// </summary>
    private void OnPlayerSpawned(object eventDesc)
    {
        PlayerCharacterController playerCharacterController = (PlayerCharacterController)eventDesc;
        lastHealthValue = playerCharacterController.PlayerCharacterData.Health;
    }

    /// <summary>
    /// Shows a pickup's message only when it was actually picked up and the text is not blank after
    /// trimming.
    /// </summary>
    private void OnDestroyPickupableObject(object eventDesc)
    {
        BasePickupableObjectController pickupableObjectController = (BasePickupableObjectController)eventDesc;
        if (pickupableObjectController.PopupMessage != null && !string.IsNullOrEmpty(pickupableObjectController.PopupMessage.Trim()) && pickupableObjectController.IsPickuped)
        {
            ShowPopupMessage(pickupableObjectController.PopupMessage, pickupableObjectController.PopupMessageColor);
        }
    }

    /// <summary>
    /// Maps the store product id to a skin id and grants that skin; unknown ids are only logged.
    /// </summary>
    protected override void OnPurchaseComplete(InAppPurchaseProduct inAppPurchaseProduct)
    {
        int skinId = PlayerData.Instance.GetSkinIdByiOSInAppPurchaseId(inAppPurchaseProduct.storeProductId);

        if (PlayerData.Instance.AllSkinsIds.ContainsKey(skinId))
        {
            SkinPlayerData skinData = PlayerData.Instance.AllSkinsIds[skinId];
            PlayerData.Instance.AddNewSkinId(skinData.id);
        }
        else
        {
            Debug.LogError("ERROR: GameUIManager: PlayerData.Instance.AllSkinsIds does not contain skinId = " + skinId);
        }
    }

    protected override void OnPurchaseCanceled()
    {
    }

    protected override void OnPurchaseFailed()
    {
    }

    /// <summary>
    /// Hides the indicator shown by OnRestorePurchasesClick.
    /// </summary>
    protected override void OnRestoreTransactionsFinished()
    {
        base.OnRestoreTransactionsFinished();

        UILoadingIndicatorFactory.Hide();
    }

    /// <summary>
    /// Hides the indicator shown by OnRestorePurchasesClick.
    /// </summary>
    protected override void OnRestoreTransactionsFailed(string error)
    {
        base.OnRestoreTransactionsFailed(error);

        UILoadingIndicatorFactory.Hide();
    }

    /// <summary>
    /// Runs on every coin change. Reaching the price swaps cash-to-go for the lottery button unless
    /// rate-us is already showing. A coin pop appears only for gains during gameplay, so the
    /// lottery's negative AddCoins produces none.
    /// </summary>
    private void OnPlayerCoinsUpdated(int coins, int addedCoins)
    {
        moneyUICounter.SetCount(coins, 0.75f);

        if (PlayerData.Instance.Coins >= lotteryPriceCoinsCount)
        {
            HideCashToGoBtn();
            if (!NGUITools.GetActive(winLoseGroupRateUsUIButton.gameObject))
            {
                ShowWinNewSkinBtn();
            }
        }

        if (addedCoins > 0 && BaseGameLogic.Instance.State == EGameState.game) OnAddMoney(addedCoins);
    }

    /// <summary>
    /// Central dispatcher. "game" coming from pause means the countdown finished; any other old
    /// state starts a fresh game. States without a case, such as undefined, are only logged.
    /// </summary>
    private void OnGameStateChanged(object eventDesc)
    {
        GameStateChangedEvent gameStateChangedEvent = (GameStateChangedEvent)eventDesc;

        switch (gameStateChangedEvent.NewState)
        {
            case EGameState.pause:
                OnGamePaused();
                break;
            case EGameState.game:
                if (gameStateChangedEvent.OldState == EGameState.pause)
                {
                    OnGameResumed();
                }
                else
                {
                    OnGameStarted();
                }
                break;
            case EGameState.endGame:
                OnGameEnded();
                break;
            case EGameState.prepare:
                OnGamePrepared();
                break;
            case EGameState.settings:
                OnSettingsOpen();
                break;
            case EGameState.resume:
                GameUnpause();
                break;
            case EGameState.freeGift:
                OnFreeGiftOpen();
                break;
            case EGameState.lottery:
                OnLotteryOpen();
                break;
            case EGameState.top:
                OnTOPOpen();
                break;
            default:
                Debug.LogError("ERROR: GameUIManager: add logic");
                break;
        }
    }

    /// <summary>
    /// Arriving from gameplay, the "eaten" panel shows after 4 s and the end screen after 6 s, and
    /// running coroutines are restarted. Returning from settings, end game, gift, lottery or
    /// leaderboard rebuilds the end screen at once.
    /// </summary>
    private void OnGameEnded()
    {
        IsDie = true;

        if (BaseGameLogic.Instance.PrevState != EGameState.settings && BaseGameLogic.Instance.PrevState != EGameState.endGame && BaseGameLogic.Instance.PrevState != EGameState.freeGift && BaseGameLogic.Instance.PrevState != EGameState.lottery && BaseGameLogic.Instance.PrevState != EGameState.top)
        {
            float eatedDelay = 4f;
            float toLooseDelay = 2;

            if (playerEatedCoroutine != null) StopCoroutine(playerEatedCoroutine);
            playerEatedCoroutine = StartCoroutine(PlayerEated(eatedDelay));

            if (switchToWinLoseStateCoroutine != null) StopCoroutine(switchToWinLoseStateCoroutine);
            switchToWinLoseStateCoroutine = StartCoroutine(SwitchToWinLoseStateCoroutine(toLooseDelay + eatedDelay));
        }
        else
        {
            SwitchToWinLoseState();
        }
    }

    /// <summary>
    /// After the delay, banner ads are handled unless the five-game rate-us prompt is due. Once the
    /// banner pref is 1 the banner shows every time. Otherwise it turns on when the played-games
    /// count is a multiple of countDeathForAdsBanner.
    /// </summary>
    private IEnumerator SwitchToWinLoseStateCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (!CanShowRateUs())
        {
            if (PlayerPrefsManager.GetInt(GameConstants.isNeedShowBanners_prefKey, 0) == 1)
            {
                AdvertiseManager.ShowBanner();
            }
            else if (PlayerData.Instance.CountPlayedGames % GameConstants.countDeathForAdsBanner == 0)
            {
                PlayerPrefsManager.SetInt(GameConstants.isNeedShowBanners_prefKey, 1, true, true);

                AdvertiseManager.ShowBanner();
            }
        }

        SwitchToWinLoseState();
    }

    /// <summary>
    /// Ignores repeated pause events and pauses after death, so the pause panel cannot cover the
    /// death sequence.
    /// </summary>
    private void OnGamePaused()
    {
        if (!IsPause && !IsDie)
            GamePause();
    }

    /// <summary>
    /// Last step of the countdown: hide it and clear IsResume, which re-enables the joysticks.
    /// </summary>
    private void OnGameResumed()
    {
        NGUITools.SetActive(gameGroupPauseCountDownGroupGameObject, false);

        IsResume = false;
    }

    private void OnGameStarted()
    {
        SwitchToGameState();
    }

    private void OnGamePrepared()
    {
        SwitchToLobbyState();
    }

    private void OnSettingsOpen()
    {
        SwitchToSettingsState();
    }

    private void OnFreeGiftOpen()
    {
        SwitchToFreeRewardState();
    }

    private void OnLotteryOpen()
    {
        SwitchToLotteryState();
    }

    private void OnTOPOpen()
    {
        SwitchToTOPState();
    }

    /// <summary>
    /// Keeps the latest data for the end screen, updates the score and checks health for the blood
    /// overlay.
    /// </summary>
    private void OnPlayerCharacterDataChanged(object eventDesc)
    {
        playerData = (PlayerCharacterData)eventDesc;
        UpdateGameUI(playerData.score);

        CheckBloodEffect(playerData);
    }

    /// <summary>
    /// Compares health with lastHealthValue: a rise hides blood, a drop shows it with the
    /// difference as damage, and no change does nothing. For example, 45 down to 30 gives damage
    /// 15. Before a spawn the baseline is -1, so any health counts as healing.
    /// </summary>
    private void CheckBloodEffect(PlayerCharacterData playerCharacterData)
    {
        if (lastHealthValue < playerCharacterData.Health)
        {
            //restore!
            HideBlood(playerCharacterData.Health, playerCharacterData.MaxHealth);
            lastHealthValue = playerCharacterData.Health;
        }
        else if (lastHealthValue > playerCharacterData.Health)
        {
            //destroy
            ShowBlood(playerCharacterData.Health, playerCharacterData.MaxHealth, lastHealthValue - playerCharacterData.Health);
            lastHealthValue = playerCharacterData.Health;
        }
    }

    private PlayerCharacterData playerData;

    public void OnPlayButtonClicked()
    {
        EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.game, EGameState.undefined));
    }

    /// <summary>
    /// Hides ads and saves the gift timer with a timestamp before leaving the scene, so the next
    /// LoadFreeGiftInfo can take off the time spent elsewhere.
    /// </summary>
    public override void PrepareSceneLoad()
    {
        base.PrepareSceneLoad();

        AdvertiseManager.HideAll();
        SaveFreeGiftInfo();
    }

    public void OnShopButtonClicked()
    {
        LoadShopSkinsScene();
    }

    public void OnShareButtonClicked()
    {
    }

    /// <summary>
    /// Always reports prepare as the old state; OnSettingsBackButtonClicked goes by
    /// BaseGameLogic.PrevState instead.
    /// </summary>
    public void OnSettingsButtonClicked()
    {
        EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.settings, EGameState.prepare));
    }

    public void OnPauseButtonClicked()
    {
        EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.pause, EGameState.game, true));
    }

    public void OnUnpauseButtonClicked()
    {
        EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.resume, EGameState.pause));
    }

    public void OnWinNewSkinButtonClicked()
    {
        AnalyticsManager.LogButtonClick("Win new skin");
        EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.lottery, EGameState.endGame));
    }

    /// <summary>
    /// Plays a rewarded video if one is ready. Otherwise an alert calls OnNoAdvertiseAlertView on
    /// this object by name when closed.
    /// </summary>
    public void OnEarnCashButtonClicked()
    {
        AnalyticsManager.LogButtonClick("Earn Coins");
        if (AdvertiseManager.HasVideo())
        {
            AdvertiseManager.Show();
        }
        else
        {
            UINoAdvertiseAlertViewController.ShowAlert(gameObject, "OnNoAdvertiseAlertView");
        }
    }

    /// <summary>
    /// Without a video, the countdown takes the place of the earn-cash button.
    /// </summary>
    public void OnNoAdvertiseAlertView(int buttonIndex)
    {
        HideEarnCashBtn();
        ShowFreeGiftTimer();
    }

    /// <summary>
    /// Ad reward callback. AddCoins also triggers OnPlayerCoinsUpdated. The gift area collapses to
    /// the "earned" text, and a visible cash-to-go label is recomputed with the new balance.
    /// </summary>
    public void OnAdsVideoFinished(int coinsCount)
    {
        Debug.Log("GameUIManager: OnAdsVideoFinished, add coins:" + coinsCount);
        PlayerData.Instance.AddCoins(coinsCount);

        HideEarnCashBtn();
        HideFreeGiftTimer();
        HideFreeGiftBtn();
        ShowEarnedCashBtn(coinsCount);

        if (NGUITools.GetActive(winLoseGroupCashToGoGameObject))
        {
            string title = string.Format(GameStrings.GetLocalizedString(GameStrings.Game_CashToGo), lotteryPriceCoinsCount - PlayerData.Instance.Coins);
            winLoseGroupCashToGoBtnTitleUILabel.InitializeLabelWithTextSafely(title);
        }

        StartCoroutine(RefreshFontsCoroutine());
    }

    /// <summary>
    /// Waits one frame before refreshing NGUI fonts, so labels changed this frame are rebuilt.
    /// </summary>
    private IEnumerator RefreshFontsCoroutine()
    {
        yield return null;
        UILabel.RefreshFonts();
    }

    /// <summary>
    /// Passes PrevState as the old state, so backing out of the gift screen returns to where the
    /// player came from.
    /// </summary>
    public void OnFreeGiftButtonClicked()
    {
        AnalyticsManager.LogButtonClick("Open free gift");
        EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.freeGift, BaseGameLogic.Instance.PrevState));
    }

    public void OnToLobbyButtonClicked()
    {
        LoadGameScene();
    }

    /// <summary>
    /// Settings opened from the lobby or leaderboard go back to the lobby; anything else goes back
    /// to the end screen.
    /// </summary>
    public void OnSettingsBackButtonClicked()
    {
        switch (BaseGameLogic.Instance.PrevState)
        {
            case EGameState.prepare:
            case EGameState.top:
                EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.prepare, EGameState.settings));
                break;
            default:
                EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.endGame, EGameState.settings));
                break;
        }
    }

    /// <summary>
    /// May first ask about notifications; both paths end in BackFromFreeGiftToEndGameState.
    /// </summary>
    public void OnFreeGiftBackButtonClicked()
    {
        if (NotificationsManager.IsNeedShowAlertAboutNotifications())
        {
            UINotificationsAlertController.ShowAlert(gameObject, "OnNotificationsAlertView");
        }
        else
        {
            BackFromFreeGiftToEndGameState();
        }
    }

    /// <summary>
    /// Button 0 allows notifications; every button then leaves the gift screen.
    /// </summary>
    private void OnNotificationsAlertView(int buttonIndex)
    {
        if (buttonIndex == 0)
        {
            NotificationsManager.AllowNotifications();
        }

        BackFromFreeGiftToEndGameState();
    }

    /// <summary>
    /// True only when the played-games count is a multiple of 5 and this build's prompt key is
    /// still 0. For example, 10 games with no prompt yet gives true. A missing PlayerData returns
    /// false.
    /// </summary>
    private bool CanShowRateUs()
    {
        if (PlayerData.Instance)
        {
            bool rateWasNotShow = PlayerPrefsManager.GetInt(GameConstants.canShowRateUs_smartNews_prefKey + CustomBuildPipelineSettings.BuildVersion, 0) == 0;
            if (PlayerData.Instance.CountPlayedGames % 5 == 0)
            {
                return rateWasNotShow;
            }
            else
            {
                return false;
            }
        }
        else
        {
            Debug.LogError("ERROR: GameUIManager: PlayerData.Instance is NULL!");
            return false;
        }
    }

    /// <summary>
    /// Sets both rate-us keys for this build, so the five-game prompt and the end-screen button
    /// both stop until the next build.
    /// </summary>
    private void SetRateUsAsShow()
    {
        PlayerPrefsManager.SetInt(GameConstants.canShowRateUs_smartNews_prefKey + CustomBuildPipelineSettings.BuildVersion, 1, true, true);
        PlayerPrefsManager.SetInt(string.Format(PLAYERPREFS_SHOWN_RATEUS, CustomBuildPipelineSettings.BuildVersion), 1, true, true);
    }


    /// <summary>
    /// Marks rate-us done and opens the store page. After 1 s it swaps the button for the lottery
    /// or cash-to-go button, whichever the balance allows; Invoke needs those exact method names.
    /// </summary>
    public void OnRateusButtonClicked()
    {
        SetRateUsAsShow();
        Application.OpenURL(GameConstants.StoreUrl);
        Invoke("HideRateUsBtn", 1f);
        if (PlayerData.Instance.Coins >= lotteryPriceCoinsCount)
        {
            Invoke("ShowWinNewSkinBtn", 1f);
        }
        else
        {
            Invoke("ShowCashToGoBtn", 1f);
        }
    }

    /// <summary>
    /// Started by name, so StopCoroutine with the same name can cancel an earlier tap's run first.
    /// </summary>
    public void OnTOPButtonClicked()
    {
        AnalyticsManager.LogButtonClick("Rating");
        StopCoroutine("OnTOPButtonClickedCoroutine");
        StartCoroutine("OnTOPButtonClickedCoroutine");
    }

    /// <summary>
    /// Checks connectivity first. Offline shows an alert. Not signed in starts authentication with
    /// the top-specific handlers. Signed in opens the leaderboard state at once. The indicator is
    /// hidden on every path.
    /// </summary>
    private IEnumerator OnTOPButtonClickedCoroutine()
    {
        UILoadingIndicatorFactory.Show(true, true);

        yield return StartCoroutine(NetworkTools.CheckInternet());

        if (!NetworkTools.HasInternet)
        {
            UILoadingIndicatorFactory.Hide();

            string title = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
            string message = GameStrings.GetLocalizedString(GameStrings.Common_ConnectionCreateErrorAV_Message);
            UIMessageAlertViewController.ShowAlert(title, message, null, new string[] { " " }, null, null, false);
        }
        else
        {
            if (!GameCenterManager.IsInited)
            {
                UILoadingIndicatorFactory.Hide();

                GameCenterManager.onGameCenterAuthenticateCompleted += OnTopGameCenterAuthenticateCompleted;
                GameCenterManager.onGameCenterAuthenticateError += OnTopGameCenterAuthenticateError;
                GameCenterManager.Init(true);
            }
            else
            {
                UILoadingIndicatorFactory.Hide();

                EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.top, BaseGameLogic.Instance.State));
            }
        }
    }

    /// <summary>
    /// Returns to the end screen when the gift screen was opened from there; any other origin
    /// returns to the lobby.
    /// </summary>
    private void BackFromFreeGiftToEndGameState()
    {
        switch (BaseGameLogic.Instance.PrevState)
        {
            case EGameState.endGame:
                EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.endGame, EGameState.freeGift));
                break;
            default:
                EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.prepare, EGameState.freeGift));
                break;
        }

    }

    /// <summary>
    /// Resets the box to full size and opacity with coins hidden, then sets up labels for the
    /// current timer. Each visit moves the gift stage 0 to 1 to 2, which also decides the next
    /// timer length.
    /// </summary>
    private void SwitchToFreeRewardState()
    {
        HideUnstableElements();
        NGUITools.SetActive(freeGiftGroupGameObject, true);

        freeGiftGroupBackUIButton.InitializeButtonWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_BackBtnTitle));

        NGUITools.SetActive(freeGiftGroupMoneyCounsGroupTransform.gameObject, false);
        NGUITools.SetActive(freeGiftGroupRewardImageGroupTransform.gameObject, true);
        NGUITools.SetActive(freeGiftGroupRewardShadowUISprite.gameObject, true);

        freeGiftGroupRewardShadowUISprite.alpha = 1f;
        freeGiftGroupRewardImageGroupTransform.localScale = Vector3.one;
        freeGiftGroupRewardShadowUISprite.transform.localScale = Vector3.one;

        UpdateFreeRewardState(freeGiftTimer.GetLeftSecond());



        if (PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) == 0)
        {
            PlayerPrefsManager.SetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 1, true, true);
        }
        else if (PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) == 1)
        {
            PlayerPrefsManager.SetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 2, true, true);
        }
    }

    /// <summary>
    /// Reports the best score if it is not cached yet, then shows the leaderboard with an
    /// indicator. Loading runs scores, then users, then cells, with authentication first when
    /// GameCenterManager is not initialised.
    /// </summary>
    private void SwitchToTOPState()
    {
        var pref = PlayerPrefsManager.GetInt("topScore", 0);
        var top = PlayerData.Instance.TopScore;

        if (pref != top)
        {
            GameCenterManager.ReportScore(PlayerData.Instance.TopScore);
        }

        HideUnstableElements();
        NGUITools.SetActive(topGroupGameObject, true);

        topGroupTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_Ranking));

        UILoadingIndicatorFactory.Show(true, true);

        if (GameCenterManager.IsInited)
        {
            GameCenterManager.onGameCenterScoresLoaded += OnGameCenterScoresLoaded;
            GameCenterManager.onGameCenterScoresLoadError += OnGameCenterScoresLoadError;
            GameCenterManager.LoadScores();
        }
        else
        {
            GameCenterManager.onGameCenterAuthenticateCompleted += OnGameCenterAuthenticateCompleted;
            GameCenterManager.onGameCenterAuthenticateError += OnGameCenterAuthenticateError;
            GameCenterManager.Init(true);
        }
    }

    /// <summary>
    /// Unsubscribes both auth handlers so repeat visits do not add copies, then starts loading
    /// scores and reports an uncached best score.
    /// </summary>
    private void OnGameCenterAuthenticateCompleted()
    {
        GameCenterManager.onGameCenterAuthenticateCompleted -= OnGameCenterAuthenticateCompleted;
        GameCenterManager.onGameCenterAuthenticateError -= OnGameCenterAuthenticateError;

        GameCenterManager.onGameCenterScoresLoaded += OnGameCenterScoresLoaded;
        GameCenterManager.onGameCenterScoresLoadError += OnGameCenterScoresLoadError;
        GameCenterManager.LoadScores();

        var pref = PlayerPrefsManager.GetInt("topScore", 0);
        var top = PlayerData.Instance.TopScore;

        if (pref != top)
        {
            GameCenterManager.ReportScore(PlayerData.Instance.TopScore);
        }
    }

    /// <summary>
    /// Auth result for the leaderboard button path. It opens the leaderboard state only if the
    /// player is still in the lobby or end screen.
    /// </summary>
    public void OnTopGameCenterAuthenticateCompleted()
    {
        GameCenterManager.onGameCenterAuthenticateCompleted -= OnTopGameCenterAuthenticateCompleted;
        GameCenterManager.onGameCenterAuthenticateError -= OnTopGameCenterAuthenticateError;

        if (BaseGameLogic.Instance.State == EGameState.prepare || BaseGameLogic.Instance.State == EGameState.endGame)
        {
            EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.top, BaseGameLogic.Instance.State));
        }

    }

    /// <summary>
    /// Auth failed while already on the leaderboard screen: unsubscribe, hide the indicator and
    /// show a connection alert.
    /// </summary>
    private void OnGameCenterAuthenticateError()
    {
        GameCenterManager.onGameCenterAuthenticateError -= OnGameCenterAuthenticateError;
        GameCenterManager.onGameCenterAuthenticateCompleted -= OnGameCenterAuthenticateCompleted;

        UILoadingIndicatorFactory.Hide();

        string title = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
        string message = GameStrings.GetLocalizedString(GameStrings.Common_ConnectionCreateErrorAV_Message);
        UIMessageAlertViewController.ShowAlert(title, message, " ", null, null, null, false);
    }

    /// <summary>
    /// Auth failed from the button path: unsubscribe, hide the indicator and open the platform's
    /// own leaderboard UI.
    /// </summary>
    private void OnTopGameCenterAuthenticateError()
    {
        GameCenterManager.onGameCenterAuthenticateError -= OnTopGameCenterAuthenticateError;
        GameCenterManager.onGameCenterAuthenticateCompleted -= OnTopGameCenterAuthenticateCompleted;

        UILoadingIndicatorFactory.Hide();

        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Caches the reported best score under "topScore", so later comparisons skip reporting the
    /// same value again.
    /// </summary>
    private void OnGameCenterReportScoreCompleted()
    {
        var pref = PlayerPrefsManager.GetInt("topScore", 0);
        var top = PlayerData.Instance.TopScore;
        if (pref != top)
        {
            PlayerPrefsManager.SetInt("topScore", PlayerData.Instance.TopScore, true, true);
            PlayerPrefsManager.Save();
        }
    }

    private void OnGameCenterReportScoreError()
    {
        UILoadingIndicatorFactory.Hide();
    }

    /// <summary>
    /// Scores arrived; unsubscribe this handler and load the matching user profiles next.
    /// </summary>
    private void OnGameCenterScoresLoaded()
    {
        GameCenterManager.onGameCenterScoresLoaded -= OnGameCenterScoresLoaded;

        GameCenterManager.onGameCenterUsersLoaded += OnGameCenterUsersLoaded;
        GameCenterManager.onGameCenterUsersLoadError += OnGameCenterUsersLoadError;
        GameCenterManager.LoadUsers();
    }

    /// <summary>
    /// Score load failed: unsubscribe both score handlers and show a connection alert.
    /// </summary>
    private void OnGameCenterScoresLoadError()
    {
        GameCenterManager.onGameCenterScoresLoaded -= OnGameCenterScoresLoaded;
        GameCenterManager.onGameCenterScoresLoadError -= OnGameCenterScoresLoadError;

        UILoadingIndicatorFactory.Hide();

        string title = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
        string message = GameStrings.GetLocalizedString(GameStrings.Common_ConnectionCreateErrorAV_Message);
        UIMessageAlertViewController.ShowAlert(title, message, " ", null, null, null, false);
    }

    /// <summary>
    /// User load failed: unsubscribe both user handlers and show a connection alert.
    /// </summary>
    private void OnGameCenterUsersLoadError()
    {
        GameCenterManager.onGameCenterUsersLoaded -= OnGameCenterUsersLoaded;
        GameCenterManager.onGameCenterUsersLoadError -= OnGameCenterUsersLoadError;

        UILoadingIndicatorFactory.Hide();

        string title = GameStrings.GetLocalizedString(GameStrings.OopsAV_Title);
        string message = GameStrings.GetLocalizedString(GameStrings.Common_ConnectionCreateErrorAV_Message);
        UIMessageAlertViewController.ShowAlert(title, message, " ", null, null, null, false);
    }

    /// <summary>
    /// Removes all old cells, adds one per leaderboard entry and fills them in order with rank,
    /// name and value. The local user's row is flagged, and so is every row below index 50. A row
    /// with no profile stays unfilled and is logged.
    /// </summary>
    private void OnGameCenterUsersLoaded()
    {
        GameCenterManager.onGameCenterUsersLoaded -= OnGameCenterUsersLoaded;

        List<Transform> childTransforms = topGroupPlayersDataUIGridExt.GetCellsTransform();
        foreach (var childTransform in childTransforms)
        {
            topGroupPlayersDataUIGridExt.RemoveCell(childTransform.gameObject);
        }

        for (int i = 0; i < GameCenterManager.LeaderBoard.Count; i++)
        {
            topGroupPlayersDataUIGridExt.AddCell(topCellPrefab, true);
        }

        if (GameCenterManager.LeaderBoard.Count > 0)
        {
            childTransforms = topGroupPlayersDataUIGridExt.GetCellsTransform();
            for (int i = 0; i < childTransforms.Count && i < GameCenterManager.LeaderBoard.Count; i++)
            {
                Transform childTransform = childTransforms[i];
                UnityEngine.SocialPlatforms.IScore scoreData = GameCenterManager.LeaderBoard[i];
                UnityEngine.SocialPlatforms.IUserProfile userData = GameCenterManager.GetUserData(scoreData.userID);

                if (userData != null)
                {
                    childTransform.GetComponent<TopPlayerDataCellUIController>().Setup(scoreData.rank, userData.userName, scoreData.value, Social.localUser.id == scoreData.userID, i < 50);
                }
                else
                {
                    Debug.LogError("ERROR: GameUIManager: userData is NULL! scoreData.userID = " + scoreData.userID);
                }
            }

            // Reposition and ResetPosition only run when entries exist, so an empty board keeps
            // its last layout.
            topGroupPlayersDataUIGridExt.Reposition();
            topGroupPlayersDataUIScrollView.ResetPosition();
        }



        UILoadingIndicatorFactory.Hide();
    }

    /// <summary>
    /// Opens the lottery with all result labels hidden, the buy button enabled only when affordable
    /// and the door collider on. The listener callbacks are assigned rather than added, so repeat
    /// visits do not stack them. Any pending idle chain is cancelled before a new one starts.
    /// </summary>
    private void SwitchToLotteryState()
    {
        HideUnstableElements();
        NGUITools.SetActive(lotteryGroupGameObject, true);

        lotteryGroupSkinNameUILabel.InitializeLabelWithTextSafely(string.Empty);
        NGUITools.SetActive(lotteryGroupSkinNameUILabel.gameObject, false);
        lotteryGroupNewUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_New));
        NGUITools.SetActive(lotteryGroupNewUILabel.gameObject, false);
        lotteryGroupTryAgainUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_TryAgain));
        NGUITools.SetActive(lotteryGroupTryAgainUILabel.gameObject, false);

        lotteryGroupBackUIButton.InitializeButtonWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_BackBtnTitle));
        lotteryGroupBuyUIButton.InitializeButtonWithTextSafely(string.Format("{0}", lotteryPriceCoinsCount));
        lotteryGroupBuyUIButton.isEnabled = PlayerData.Instance.Coins >= lotteryPriceCoinsCount;

        NGUITools.SetActive(lotteryGroupBackUIButton.gameObject, true);
        NGUITools.SetActive(lotteryGroupPlayUIButton.gameObject, false);

        lotteryGroupDoorBuyCollider.enabled = true;

        LotteryDoorAnimatorEventListener.onLotteryDoorOpenFinishedDelegates = OnLotteryDoorOpenAnimationFinished;
        LotteryDoorAnimatorEventListener.onLotteryDoorPlayParticleSystemDelegates = OnLotteryDoorPlayParticleSystem;
        LotteryDoorAnimatorEventListener.onLotteryDoorKnockingDelegates = OnLotteryDoorKnocking;

        lotteryGroupDoorAnimator.SetTrigger("IdleAction");

        CancelInvoke("PlayRandomLotteryDoorIdleActionAnimation");
        Invoke("PlayRandomLotteryDoorIdleActionAnimation", UnityEngine.Random.Range(lotteryGroupDoorIdleActionMinDelay, lotteryGroupDoorIdleActionMaxDelay));

        // Entering the lottery counts as a first interaction and moves the gift stage from 0 to 1.
        if (PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) == 0)
        {
            PlayerPrefsManager.SetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 1, true, true);
        }
    }

    /// <summary>
    /// Fires the door's idle trigger and reschedules itself after a new random delay, forming a
    /// chain that SwitchToLotteryState cancels and restarts.
    /// </summary>
    private void PlayRandomLotteryDoorIdleActionAnimation()
    {
        lotteryGroupDoorAnimator.SetTrigger("IdleAction");

        Invoke("PlayRandomLotteryDoorIdleActionAnimation", UnityEngine.Random.Range(lotteryGroupDoorIdleActionMinDelay, lotteryGroupDoorIdleActionMaxDelay));
    }

    [SerializeField]
    protected AudioClip lotteryDoorKnockingAudioClip;

    private void OnLotteryDoorKnocking()
    {
        AudioManager.PlaySfxClip(lotteryDoorKnockingAudioClip, true, 128);
    }

    /// <summary>
    /// Re-checks the balance, starts the door opening and draws a random skin. For a known skin it
    /// spawns the model in the UI layer without shadows, charges the price and locks the buttons
    /// until the door finishes. An unknown id still opens the door but charges nothing.
    /// </summary>
    public void OnLotteryBuyBtnClicked()
    {
        if (PlayerData.Instance.Coins >= lotteryPriceCoinsCount)
        {
            lotteryGroupDoorAnimator.SetTrigger("Open");

            NGUITools.SetActive(lotteryGroupSkinNameUILabel.gameObject, false);
            NGUITools.SetActive(lotteryGroupNewUILabel.gameObject, false);
            NGUITools.SetActive(lotteryGroupTryAgainUILabel.gameObject, false);

            if (lotteryGroupSkinParentTransform.childCount > 0)
            {
                for (int i = 0; i < lotteryGroupSkinParentTransform.childCount; i++)
                {
                    Destroy(lotteryGroupSkinParentTransform.GetChild(0).gameObject);
                }
            }
            lotteryRandomSkinId = PlayerData.Instance.GetRandomSkinId();

            if (PlayerData.Instance.AllSkinsIds.ContainsKey(lotteryRandomSkinId))
            {
                SkinPlayerData skinData = PlayerData.Instance.AllSkinsIds[lotteryRandomSkinId];

                GameObject prefabSkin = ResourcesManager.Load(skinData.GetPrefabPath()) as GameObject;

                if (prefabSkin != null)
                {
                    GameObject goSkin = Instantiate(prefabSkin);
                    lotteryGroupNewSkinTransform = goSkin.transform;
                    lotteryGroupNewSkinTransform.parent = lotteryGroupSkinParentTransform;
                    lotteryGroupNewSkinTransform.localPosition = Vector3.zero;
                    lotteryGroupNewSkinTransform.localEulerAngles = Vector3.zero;
                    lotteryGroupNewSkinTransform.localScale = Vector3.one;
                    // The model joins the UILayout layer so the UI camera renders it inside the
                    // lottery panel.
                    NGUITools.SetLayer(goSkin, LayerMask.NameToLayer("UILayout"));

                    PlayerSkinController playerSkinController = goSkin.GetComponent<PlayerSkinController>();
                    playerSkinController.SetupShopState();

                    Renderer[] renderers = goSkin.GetComponentsInChildren<Renderer>();
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        renderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        renderers[i].receiveShadows = false;
                    }
                }

                PlayerData.Instance.AddCoins(-lotteryPriceCoinsCount);

                NGUITools.SetActive(lotteryGroupPlayUIButton.gameObject, true);
                NGUITools.SetActive(lotteryGroupBackUIButton.gameObject, false);
                lotteryGroupDoorBuyCollider.enabled = false;
                lotteryGroupBackUIButton.isEnabled = false;
                lotteryGroupPlayUIButton.isEnabled = false;
                // Computed before AddNewSkinId, so "New" versus "Try again" reflects ownership
                // before this draw.
                lotteryIsNewSkin = !PlayerData.Instance.OwnedSkinsIds.Contains(lotteryRandomSkinId);
                lotteryGroupBuyUIButton.isEnabled = false;

                PlayerData.Instance.AddNewSkinId(lotteryRandomSkinId);
            }
        }
    }

    public void OnButtonPressed()
    {
        AudioManager.PlaySfxClip(AudioManager.ui_button_click);
    }

    /// <summary>
    /// Door fully open: unlock Back and Play, allow another buy if still affordable and show the
    /// skin name with "New" or "Try again".
    /// </summary>
    private void OnLotteryDoorOpenAnimationFinished()
    {
        lotteryGroupBackUIButton.isEnabled = true;
        lotteryGroupPlayUIButton.isEnabled = true;
        lotteryGroupBuyUIButton.isEnabled = PlayerData.Instance.Coins >= lotteryPriceCoinsCount;

        SkinPlayerData skinData = PlayerData.Instance.AllSkinsIds[lotteryRandomSkinId];

        lotteryGroupSkinNameUILabel.InitializeLabelWithTextSafely(skinData.name);
        NGUITools.SetActive(lotteryGroupNewUILabel.gameObject, lotteryIsNewSkin);
        NGUITools.SetActive(lotteryGroupTryAgainUILabel.gameObject, !lotteryIsNewSkin);
    }

    [SerializeField]
    protected AudioClip lotteryDoorBreakAudioClip;

    private void OnLotteryDoorPlayParticleSystem()
    {
        confettiParticleSystem.Clear();
        confettiParticleSystem.Play();

        AudioManager.PlaySfxClip(lotteryDoorBreakAudioClip, true, 128);
    }

    /// <summary>
    /// Confirms the drawn skin if any draw happened (-1 means none), then returns to the lobby or
    /// end screen depending on where the lottery was opened from.
    /// </summary>
    public void OnLotteryBackBtnClicked()
    {
        if (lotteryRandomSkinId != -1)
        {
            PlayerData.Instance.ConfirmSkinId(lotteryRandomSkinId);
        }

        switch (BaseGameLogic.Instance.PrevState)
        {
            case EGameState.prepare:
                EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.prepare, EGameState.lottery));
                break;
            default:
                EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.endGame, EGameState.lottery));
                break;
        }

    }

    /// <summary>
    /// Returns to the lobby or end screen if that is where the leaderboard was opened from; any
    /// other origin goes to the end screen.
    /// </summary>
    public void OnTOPBackBtnClicked()
    {
        switch (BaseGameLogic.Instance.PrevState)
        {
            case EGameState.prepare:
            case EGameState.endGame:
                EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(BaseGameLogic.Instance.PrevState, EGameState.top));
                break;
            default:
                EventsManager.Fire(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.endGame, EGameState.top));
                break;
        }

    }

    /// <summary>
    /// Last skin drawn by the lottery, -1 before any draw.
    /// </summary>
    private int lotteryRandomSkinId = -1;

    /// <summary>
    /// Called on opening the gift screen and every frame while IsDie is set. The "ready" branch
    /// runs once, guarded by the "present in" label, which it hides; it shows the reward button and
    /// starts the idle animation. While time is left it shows Back and the labels and rewrites the
    /// countdown text each frame.
    /// </summary>
    private void UpdateFreeRewardState(int leftCountSeconds)
    {
        if (leftCountSeconds <= 0 && NGUITools.GetActive(freeGiftGroupPresentInUILabel.gameObject))
        {
            NGUITools.SetActive(freeGiftGroupPresentInUILabel.gameObject, false);
            NGUITools.SetActive(freeGiftGroupTimerUILabel.gameObject, false);
            NGUITools.SetActive(freeGiftGroupRewardUIButton.gameObject, true);
            NGUITools.SetActive(freeGiftGroupBackUIButton.gameObject, false);
            NGUITools.SetActive(freeGiftGroupMoneyCounsGroupTransform.gameObject, false);
            NGUITools.SetActive(freeGiftGroupRewardImageGroupTransform.gameObject, true);
            NGUITools.SetActive(freeGiftGroupRewardShadowUISprite.gameObject, true);

            freeGiftGroupRewardShadowUISprite.alpha = 1f;
            freeGiftGroupRewardImageGroupTransform.localScale = Vector3.one;
            freeGiftGroupRewardShadowUISprite.transform.localScale = Vector3.one;
            TurnOnRewardIdleAnimation();
        }
        else if (leftCountSeconds > 0)
        {
            if (!NGUITools.GetActive(freeGiftGroupBackUIButton.gameObject))
            {
                NGUITools.SetActive(freeGiftGroupBackUIButton.gameObject, true);
            }

            if (NGUITools.GetActive(freeGiftGroupRewardUIButton.gameObject))
            {
                NGUITools.SetActive(freeGiftGroupRewardUIButton.gameObject, false);
            }

            if (!NGUITools.GetActive(freeGiftGroupPresentInUILabel.gameObject))
            {
                NGUITools.SetActive(freeGiftGroupPresentInUILabel.gameObject, true);
            }

            freeGiftGroupPresentInUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Game_PresentIn));

            if (!NGUITools.GetActive(freeGiftGroupTimerUILabel.gameObject))
            {
                NGUITools.SetActive(freeGiftGroupTimerUILabel.gameObject, true);
            }

            freeGiftGroupTimerUILabel.
                InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hTextFormat(leftCountSeconds,
                                                                                    GameStrings.GetLocalizedString(GameStrings.TimeDays),
                                                                                    GameStrings.GetLocalizedString(GameStrings.TimeHour),
                                                                                    GameStrings.GetLocalizedString(GameStrings.TimeMinutes),
                                                                                    GameStrings.GetLocalizedString(GameStrings.TimeSeconds)));
        }
    }

    /// <summary>
    /// Handles for the looping idle animation; TurnOffRewardIdleAnimation reads them to stop the
    /// loop.
    /// </summary>
    private TweenScale tsRewardIdle1, tsRewardIdle2;
    private TweenPosition tpRewardIdle1;
    private EventDelegate OnTpRewardIdle1Finished1EventDelegate, OnTpRewardIdle1Finished2EventDelegate;

    private EventDelegate onTsRewardIdle1Finished1EventDelegate;

    private EventDelegate onTsRewardIdle1Finished2EventDelegate;

    private EventDelegate onTsRewardIdle1Finished3EventDelegate;

    /// <summary>
    /// One idle cycle starts after 2 s. The box squashes to (0.9, 1.1) in 0.2 s and jumps 50 units
    /// in 0.4 s. Squash reverses by 2.4 s, the fall ends at 2.8 s, then a (1.1, 0.9) landing squash
    /// runs to 2.9 s and reverses by 3.0 s, when the cycle restarts. The shadow copies every scale
    /// step.
    /// </summary>
    private void TurnOnRewardIdleAnimation()
    {
        tsRewardIdle1 = UITweener.Begin<TweenScale>(freeGiftGroupRewardImageGroupTransform.gameObject, 0.2f);
        tsRewardIdle1.delay = 2f;
        tsRewardIdle1.from = tsRewardIdle1.value;
        tsRewardIdle1.to = Vector3.up * 1.1f + Vector3.right * 0.9f;
        tsRewardIdle1.style = UITweener.Style.Once;
        tsRewardIdle1.method = UITweener.Method.EaseIn;
        onTsRewardIdle1Finished1EventDelegate = new EventDelegate(OnTsRewardIdle1Finished1);
        tsRewardIdle1.SetOnFinished(onTsRewardIdle1Finished1EventDelegate);

        tsRewardIdle2 = UITweener.Begin<TweenScale>(freeGiftGroupRewardShadowUISprite.gameObject, tsRewardIdle1.duration);
        tsRewardIdle2.delay = tsRewardIdle1.delay;
        tsRewardIdle2.from = tsRewardIdle2.value;
        tsRewardIdle2.to = tsRewardIdle1.to;
        tsRewardIdle2.style = tsRewardIdle1.style;
        tsRewardIdle2.method = tsRewardIdle1.method;

        tpRewardIdle1 = UITweener.Begin<TweenPosition>(freeGiftGroupRewardImageGroupTransform.gameObject, 0.4f);
        tpRewardIdle1.delay = 2f;
        tpRewardIdle1.from = tpRewardIdle1.value;
        tpRewardIdle1.to = tpRewardIdle1.from + Vector3.up * 50;
        tpRewardIdle1.style = UITweener.Style.Once;
        tpRewardIdle1.method = UITweener.Method.EaseOut;
        OnTpRewardIdle1Finished1EventDelegate = new EventDelegate(OnTpRewardIdle1Finished1);
        tpRewardIdle1.SetOnFinished(OnTpRewardIdle1Finished1EventDelegate);
    }

    /// <summary>
    /// Top of the jump: drop the delay, swap in the landing callback and play the position tween
    /// backwards.
    /// </summary>
    private void OnTpRewardIdle1Finished1()
    {
        tpRewardIdle1.delay = 0f;

        OnTpRewardIdle1Finished2EventDelegate = new EventDelegate(OnTpRewardIdle1Finished2);
        tpRewardIdle1.RemoveOnFinished(OnTpRewardIdle1Finished1EventDelegate);
        tpRewardIdle1.SetOnFinished(OnTpRewardIdle1Finished2EventDelegate);
        tpRewardIdle1.PlayReverse();
    }

    /// <summary>
    /// Landed: detach this callback and run the short wide squash on box and shadow.
    /// </summary>
    private void OnTpRewardIdle1Finished2()
    {
        tpRewardIdle1.RemoveOnFinished(OnTpRewardIdle1Finished2EventDelegate);

        tsRewardIdle1 = UITweener.Begin<TweenScale>(freeGiftGroupRewardImageGroupTransform.gameObject, 0.1f);
        tsRewardIdle1.delay = 0f;
        tsRewardIdle1.from = tsRewardIdle1.value;
        tsRewardIdle1.to = Vector3.up * 0.9f + Vector3.right * 1.1f;
        tsRewardIdle1.style = UITweener.Style.Once;
        tsRewardIdle1.method = UITweener.Method.EaseOut;
        onTsRewardIdle1Finished2EventDelegate = new EventDelegate(OnTsRewardIdle1Finished2);
        tsRewardIdle1.SetOnFinished(onTsRewardIdle1Finished2EventDelegate);

        tsRewardIdle2 = UITweener.Begin<TweenScale>(freeGiftGroupRewardShadowUISprite.gameObject, tsRewardIdle1.duration);
        tsRewardIdle2.delay = tsRewardIdle1.delay;
        tsRewardIdle2.from = tsRewardIdle2.value;
        tsRewardIdle2.to = tsRewardIdle1.to;
        tsRewardIdle2.style = tsRewardIdle1.style;
        tsRewardIdle2.method = tsRewardIdle1.method;

    }

    /// <summary>
    /// End of the first squash: detach this callback and reverse both scale tweens with no delay.
    /// </summary>
    private void OnTsRewardIdle1Finished1()
    {
        tsRewardIdle1.delay = 0f;
        tsRewardIdle1.RemoveOnFinished(onTsRewardIdle1Finished1EventDelegate);
        tsRewardIdle1.PlayReverse();

        tsRewardIdle2.delay = tsRewardIdle1.delay;
        tsRewardIdle2.PlayReverse();
    }

    /// <summary>
    /// End of the landing squash: reverse it and register the callback that restarts the cycle.
    /// </summary>
    private void OnTsRewardIdle1Finished2()
    {
        tsRewardIdle1.RemoveOnFinished(onTsRewardIdle1Finished2EventDelegate);
        tsRewardIdle1.delay = 0f;

        onTsRewardIdle1Finished3EventDelegate = new EventDelegate(OnTsRewardIdle11Finished3);
        tsRewardIdle1.SetOnFinished(onTsRewardIdle1Finished3EventDelegate);
        tsRewardIdle1.PlayReverse();

        tsRewardIdle2.delay = tsRewardIdle1.delay;
        tsRewardIdle2.PlayReverse();
    }

    /// <summary>
    /// Detaches itself and starts the next idle cycle, which makes the animation loop until
    /// TurnOffRewardIdleAnimation stops it.
    /// </summary>
    private void OnTsRewardIdle11Finished3()
    {
        tsRewardIdle1.RemoveOnFinished(onTsRewardIdle1Finished3EventDelegate);

        TurnOnRewardIdleAnimation();
    }

    /// <summary>
    /// Stops every idle tween and resets scales to 1. The box goes back to the lower of the jump's
    /// two positions, its resting spot, since the jump goes up.
    /// </summary>
    private void TurnOffRewardIdleAnimation()
    {
        if (tsRewardIdle1 != null)
        {
            tsRewardIdle1.enabled = false;
            freeGiftGroupRewardImageGroupTransform.localScale = Vector3.one;
        }

        if (tsRewardIdle2 != null)
        {
            tsRewardIdle2.enabled = false;
            freeGiftGroupRewardShadowUISprite.transform.localScale = Vector3.one;
        }

        if (tpRewardIdle1 != null)
        {
            Vector3 minPosition = tpRewardIdle1.from.y < tpRewardIdle1.to.y ? tpRewardIdle1.from : tpRewardIdle1.to;
            tpRewardIdle1.enabled = false;
            freeGiftGroupRewardImageGroupTransform.localPosition = minPosition;
        }

    }

    private TweenScale tsRewardExplosion1, tsRewardExplosion2;
    private TweenAlpha taRewardExplosion1;
    private EventDelegate onTsRewardExplosion1Finished1EventDelegate;
    private EventDelegate onTsRewardExplosion1Finished2EventDelegate;

    /// <summary>
    /// First explosion phase: box and shadow grow linearly to 1.5x over 1 s, then
    /// OnTsRewardExplosion1Finished1 takes over.
    /// </summary>
    private void ShowRewardExplosionAnimation()
    {
        tsRewardExplosion1 = UITweener.Begin<TweenScale>(freeGiftGroupRewardImageGroupTransform.gameObject, 1f);
        tsRewardExplosion1.delay = 0f;
        tsRewardExplosion1.from = tsRewardExplosion1.value;
        tsRewardExplosion1.to = Vector3.one * 1.5f;
        tsRewardExplosion1.style = UITweener.Style.Once;
        tsRewardExplosion1.method = UITweener.Method.Linear;
        onTsRewardExplosion1Finished1EventDelegate = new EventDelegate(OnTsRewardExplosion1Finished1);
        tsRewardExplosion1.SetOnFinished(onTsRewardExplosion1Finished1EventDelegate);

        tsRewardExplosion2 = UITweener.Begin<TweenScale>(freeGiftGroupRewardShadowUISprite.gameObject, tsRewardExplosion1.duration);
        tsRewardExplosion2.delay = tsRewardExplosion1.delay;
        tsRewardExplosion2.from = tsRewardExplosion2.value;
        tsRewardExplosion2.to = tsRewardExplosion1.to;
        tsRewardExplosion2.style = tsRewardExplosion1.style;
        tsRewardExplosion2.method = tsRewardExplosion1.method;
    }

    [SerializeField]
    protected AudioClip boxExplosionAudioClip;

    /// <summary>
    /// Second phase: play the explosion sound and blow the box up to 10x in 0.1 s.
    /// </summary>
    private void OnTsRewardExplosion1Finished1()
    {
        tsRewardExplosion1.RemoveOnFinished(onTsRewardExplosion1Finished1EventDelegate);

        AudioManager.PlaySfxClip(boxExplosionAudioClip, true, 128);

        tsRewardExplosion1 = UITweener.Begin<TweenScale>(freeGiftGroupRewardImageGroupTransform.gameObject, 0.1f);
        tsRewardExplosion1.delay = 0f;
        tsRewardExplosion1.from = tsRewardExplosion1.value;
        tsRewardExplosion1.to = Vector3.one * 10f;
        tsRewardExplosion1.style = UITweener.Style.Once;
        tsRewardExplosion1.method = UITweener.Method.EaseIn;
        onTsRewardExplosion1Finished2EventDelegate = new EventDelegate(OnTsRewardExplosion1Finished2);
        tsRewardExplosion1.SetOnFinished(onTsRewardExplosion1Finished2EventDelegate);
    }

    /// <summary>
    /// Final phase: hide box and shadow, flash white from alpha 1 to 0 in 0.5 s, play confetti,
    /// show and grant freeRewardCoinsCount, and start a new timer. Stage 1, reached on the first
    /// gift visit, uses firstSecondsForFreeGift; later stages use secondsForFreeGift.
    /// </summary>
    private void OnTsRewardExplosion1Finished2()
    {
        tsRewardExplosion1.RemoveOnFinished(onTsRewardExplosion1Finished2EventDelegate);

        NGUITools.SetActive(freeGiftGroupRewardImageGroupTransform.gameObject, false);
        NGUITools.SetActive(freeGiftGroupRewardShadowUISprite.gameObject, false);
        NGUITools.SetActive(freeGiftGroupMoneyCounsGroupTransform.gameObject, true);

        taRewardExplosion1 = UITweener.Begin<TweenAlpha>(freeGiftGroupWhiteScreenUISprite.gameObject, 0.5f);
        taRewardExplosion1.delay = 0f;
        taRewardExplosion1.from = 1;
        taRewardExplosion1.to = 0;
        taRewardExplosion1.style = UITweener.Style.Once;
        taRewardExplosion1.method = UITweener.Method.EaseIn;
        // Sampling at 0 applies alpha 1 at once, so the flash covers the box in the same frame it
        // disappears.
        taRewardExplosion1.Sample(0, false);
        freeGiftGroupRewardShadowUISprite.alpha = 0;

        confettiParticleSystem.Clear();
        confettiParticleSystem.Play();

        NGUITools.SetActive(freeGiftGroupMoneyCounsGroupTransform.gameObject, true);
        freeGiftGroupMoneyCounsUILabel.InitializeLabelWithTextSafely(string.Format("+{0}", GameConstants.freeRewardCoinsCount));

        PlayerData.Instance.AddCoins(GameConstants.freeRewardCoinsCount);

        if (PlayerPrefsManager.GetInt(PLAYERPREFS_FIRTS_FREEGIFTBTN_SHOW, 0) == 1)
        {
            freeGiftTimer = new Timer(GameConstants.firstSecondsForFreeGift);
        }
        else
        {
            freeGiftTimer = new Timer(GameConstants.secondsForFreeGift);
        }

        // Clearing the flag lets the next gift be opened.
        isShowRewardExplosionAnimation = false;
    }

    /// <summary>
    /// Guards OnRewardBtnClick so taps during the explosion do not start it again.
    /// </summary>
    private bool isShowRewardExplosionAnimation = false;

    /// <summary>
    /// Starts the explosion once: stop the idle loop so its tweens do not fight the explosion, then
    /// run the explosion chain.
    /// </summary>
    public void OnRewardBtnClick()
    {
        if (!isShowRewardExplosionAnimation)
        {
            isShowRewardExplosionAnimation = true;
            TurnOffRewardIdleAnimation();
            ShowRewardExplosionAnimation();
        }
    }

    public GameObject popupMessagePrefab;

    /// <summary>
    /// Same animation as OnAddMoney, with free text and a colour. It does nothing when no prefab is
    /// assigned.
    /// </summary>
    public void ShowPopupMessage(string message, Color color)
    {
        if (popupMessagePrefab)
        {
            float animationDuration = 0.4f;
            float animationDelay = 0.4f;
            float moveDuration = 1.1f;
            float fadeDelay = 0.8f;
            float fadeDuration = 0.5f;

            GameObject popupMessageGameObject = Instantiate<GameObject>(popupMessagePrefab);
            NGUITools.SetActive(popupMessageGameObject, true);
            popupMessageGameObject.transform.parent = popupMessagePrefab.transform.parent;
            popupMessageGameObject.transform.localPosition = popupMessagePrefab.transform.localPosition;
            popupMessageGameObject.transform.localScale = popupMessagePrefab.transform.localScale;
            popupMessageGameObject.transform.localEulerAngles = popupMessagePrefab.transform.localEulerAngles;

            UILabel popupMessageUILabel = popupMessageGameObject.GetComponentInChildren<UILabel>(true);

            popupMessageUILabel.InitializeLabelWithTextSafely(message);
            popupMessageUILabel.color = color;

            TweenScale tsPopupMessageGameObject = UITweener.Begin<TweenScale>(popupMessageGameObject, animationDuration);
            tsPopupMessageGameObject.delay = 0.01f;
            tsPopupMessageGameObject.from = popupMessageGameObject.transform.localScale * 1.75f;
            tsPopupMessageGameObject.to = popupMessageGameObject.transform.localScale * 0.75f;
            tsPopupMessageGameObject.method = UITweener.Method.EaseIn;

            popupMessageGameObject.transform.localScale = Vector3.zero;

            TweenPosition tpPopupMessageGameObject = UITweener.Begin<TweenPosition>(popupMessageGameObject, moveDuration);
            tpPopupMessageGameObject.delay = animationDelay;
            tpPopupMessageGameObject.from = popupMessageGameObject.transform.localPosition;
            tpPopupMessageGameObject.to = popupMessageGameObject.transform.localPosition + Vector3.up * camHeight * 0.5f;
            tpPopupMessageGameObject.method = UITweener.Method.EaseIn;

            FadeGameObject(popupMessageGameObject, true, false, true, fadeDuration, fadeDelay, new EventDelegate(() =>
            {
                Destroy(popupMessageGameObject);
            }));
        }
    }

    /// <summary>
    /// Alpha tween helper. With fade true the start is 1 and the end is 0, and fade false swaps
    /// them; each end keeps the current alpha when its flag is off. For example, (true, false,
    /// true) fades from the current alpha to 0. Sample(0) applies the start at once and onFinished
    /// replaces earlier callbacks.
    /// </summary>
    protected void FadeGameObject(GameObject target, bool fade, bool fromBeginning, bool toBeginning, float duration, float delay, EventDelegate onFinished)
    {
        UIMultiAlphaTween mat = UITweener.Begin<UIMultiAlphaTween>(target, duration);
        mat.delay = delay;

        mat.from = (fromBeginning ? (fade ? 1 : 0) : mat.alpha);
        mat.to = toBeginning ? (fade ? 0 : 1) : mat.alpha;
        mat.Sample(0, false);

        mat.SetOnFinished(onFinished);
    }

    public void TESTAdd100Coins()
    {
    }

    public void TEST10000HP()
    {
    }
}
