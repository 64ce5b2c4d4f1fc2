/*
 * Runs one level's play loop: a countdown timer, a per-frame health drain, score and cash totals,
 * the win and lose outcomes, and the pause, resume, restart and navigation buttons. Each frame,
 * Update reads static state set elsewhere (Hit_Body.count, Hit_Body.Hit and GunHanddle.hitPlayer).
 * It raises failBool when time or health runs out, and it turns a finished target count or a best
 * distance of 75 into a coin reward and a delayed call to NowCompleteP. Either ending freezes
 * Time.timeScale, pauses audio, disables the active player's movement and Gun, may show one
 * interstitial, and swaps named AdMob banners. The static flags outlive scene loads, so Start and
 * OnReStart reset them.
 */
using UnityEngine;
using StartApp;
using admob;
using Heyzap;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    private GunHanddle gunHanddle;
    public GUISkin skin;
    /// <summary>
    /// Accumulated by AddScore; it is halved with integer division when it is turned into cash.
    /// </summary>
    public int Score = 0;
    /// <summary>
    /// Largest distance passed to AddScore. Reaching 75 completes the level, and a fifth of it
    /// feeds into cash.
    /// </summary>
    public float BestDistance = 0;
    float lastestDistance = 0;
    /// <summary>
    /// Time.time of the last AddScore call; showdistance is cleared three seconds after it.
    /// </summary>
    float timeTemp = 0;
    bool showdistance = false;
    int scorePlus;
    public GameObject LevelFailedPanel;
    public GameObject LevelCompletePanel;
    public GameObject PauseBtn;
    public GameObject PausePanel;
    private bool isfail;
    bool isonce;
    /// <summary>
    /// Countdown set in the inspector; seconds drops each frame and rolls over into minutes.
    /// </summary>
    public float minutes, seconds;
    public Text TimerText;
    private string niceTime;
    /// <summary>
    /// Running cash total, recomputed in Update on each Hit_Body.Hit and shown in Cash.
    /// </summary>
    public int Total;
    public Text Cash;
    public float distanceAmount, scoreAmount;
    /// <summary>
    /// Static, so it survives scene loads. NowCompleteP sets it, and the next Update uses it to
    /// record the level as done.
    /// </summary>
    public static bool completebool;
    public Slider healthSlider;
    public float delay;
    private GunHanddle gunHandle;
    private AudioSource playerAudio;
    public GameObject effect;
    /// <summary>
    /// Static request to run the fail sequence. The timer, the health drain or the missed-target
    /// check sets it, and the fail sequence clears it.
    /// </summary>
    public static bool failBool;
    /// <summary>
    /// While true, the countdown and the health drain stop; completion sets it.
    /// </summary>
    public static bool timerBool;
    /// <summary>
    /// Number of Hit_Body kills that completes the level.
    /// </summary>
    public int enemyToShoot;
    /// <summary>
    /// One-shot guards for the pause, fail and completion interstitials in that order, so each one
    /// shows at most once per scene load.
    /// </summary>
    bool adBool;
    bool adBool1;
    bool adBool2;
    /// <summary>
    /// Stays true until the completion reward is granted, so the 50 coins are added only once.
    /// </summary>
    bool setCoins;
    int levelcoins;
    void Awake()
    {
        playerAudio = GetComponent<AudioSource>();
        gunHandle = GetComponent<GunHanddle>();
    }
    void Start()
    {
        isonce = false;
        isfail = false;
        setCoins = true;

        levelcoins = 0;
        AudioListener.pause = false;
        adBool = true;
        adBool1 = true;
        adBool2 = true;

        // Initialises each ad network and preloads interstitials early, so one can be ready when a
        // pause, fail or completion needs it.
        Admob.Instance().initAdmob("YOUR_ADMOB_BANNER_ID", "YOUR_ADMOB_INTERSTITIAL_ID");
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        StartAppWrapper.init();
        StartAppWrapper.loadAd();
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HZInterstitialAd.Fetch();
       timerBool = false;
        AudioListener.pause = false;
        delay = 0f;
        effect.SetActive(false);
        LevelFailedPanel.SetActive(false);
        LevelCompletePanel.SetActive(false);
        // Statics keep their values across scene loads, so the kill counter and outcome flags must
        // be cleared here for a fresh level.
        Hit_Body.count = 0;
        completebool = false;
        failBool = false;
        Total = 0;
        Score = 0;
        BestDistance = 0;
        // Banners are shown under names such as gamePlay; later handlers remove banners by these
        // names before showing their own.
        Admob.Instance().showBannerRelative(new AdSize(250, 60), AdPosition.TOP_CENTER, 0, "gamePlay");

    }

    void Update()
    {
        delay += Time.deltaTime;
        // The seconds test ignores minutes, so this block is active in the last 35 seconds of
        // every minute of the countdown.
        if (GunHanddle.hitPlayer && seconds <= 35f)
        {
            // Together with the next check, the effect is hidden while delay is below 2 and shown
            // from 2 to 3, after which delay resets: a one-second flash every three seconds.
            if (delay >= 1f)
            {
                effect.SetActive(true);
            }

            if (delay < 2f)
            {
                effect.SetActive(false);
            }

            if (delay >= 3f)
            {
                delay = 0f;
            }

            // Running out of time while still short of enemyToShoot kills counts as failure.
            if (Hit_Body.count != enemyToShoot && seconds <= 0f)
            {
                failBool = true;
            }

        }

        // Drains a fixed amount per frame, so the speed depends on frame rate: from 1.0 it takes
        // 1000 frames, about 17 seconds at 60 fps. Only seconds is tested, so the drain also
        // repeats in every minute's last 40 seconds.
        if (!timerBool && seconds <= 40f)
        {
            healthSlider.value -= 0.001f;
            // Equality works because Slider clamps value at its minimum, so this relies on a
            // minimum of 0.
            if (healthSlider.value == 0)
            {
                failBool = true;
            }
        }

        // isfail stays true for the rest of the scene, so the sequence runs once even though the
        // timeout check sets failBool again every later frame.
        if (failBool && !isfail)
        {
            isfail = true;
            Time.timeScale = 0;
            LevelFailedPanel.SetActive(true);
            AudioListener.pause = true;
            // The gun preference selects which player object exists; any value other than 1 or 2
            // leaves the controls enabled.
            if (PlayerPrefs.GetInt("gun") == 1)
            {
                GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = false;
                GameObject.Find("Player").GetComponentInChildren<Gun>().enabled = false;
            }
            if (PlayerPrefs.GetInt("gun") == 2)
            {
                GameObject.Find("Player (2)").GetComponent<FPSInputControllerMobile>().enabled = false;
                GameObject.Find("Player (2)").GetComponentInChildren<Gun>().enabled = false;
            }
            if (adBool1)
            {
                // An ads preference of 1 skips interstitials; banners are still swapped.
                if (PlayerPrefs.GetInt("ads") != 1)
                {
                    // On failure the order is Heyzap, then Unity Ads, then StartApp, which is
                    // shown without a readiness check and then reloaded.
                    if (HZInterstitialAd.IsAvailable())
                    {
                        HZInterstitialAd.Show();
                        HZInterstitialAd.Fetch();
                        adBool1 = false;
                    }
                    else if (Advertisement.IsReady())
                    {
                        Advertisement.Show();
                        adBool1 = false;
                    }
                    else
                    {
                        StartAppWrapper.showAd();
                        StartAppWrapper.loadAd();
                        adBool1 = false;
                    }
                }
            }
            failBool = false;

            // Removes the other named banners before it shows the fail banner.
            Admob.Instance().removeBanner("gamePlay");
            Admob.Instance().removeBanner("pause1");
            Admob.Instance().removeBanner("pause2");
            Admob.Instance().removeBanner("complete1");
            Admob.Instance().removeBanner("complete2");
            Admob.Instance().showBannerRelative(new AdSize(550, 80), AdPosition.TOP_CENTER, 0,"fail1");
        }

        // ================================== Level Complete Panel Cash Output ========================= //
        Debug.Log(Hit_Body.count);
        // There are two ways to win: a best distance of at least 75, or exactly enemyToShoot
        // kills. Either one adds 50 to the stored levelcoins and opens the completion panel two
        // seconds later, and setCoins makes this happen once.
        if (BestDistance >= 75f && setCoins == true)
        {
            levelcoins = PlayerPrefs.GetInt("levelcoins");
            levelcoins = levelcoins + 50;
            PlayerPrefs.SetInt("levelcoins", levelcoins);

            // Invoke counts its delay in scaled time, so a freeze within these two seconds holds
            // the panel back.
            Invoke("NowCompleteP", 2f);
            setCoins = false;
        }
        if (Hit_Body.count == enemyToShoot && !failBool && setCoins == true)
        {
            levelcoins = PlayerPrefs.GetInt("levelcoins");
            levelcoins = levelcoins + 50;
            PlayerPrefs.SetInt("levelcoins", levelcoins);

            Invoke("NowCompleteP", 2f);
            setCoins = false;
        }
        // ************************************************************************************** //
        if (Hit_Body.Hit)
        {

            // Each hit adds a fifth of BestDistance plus half of Score to Total, where Score / 2
            // is integer division. For example, BestDistance 100, Score 31 and Total 0 give 20 +
            // 15 = 35. BestDistance and Score are cumulative, so each hit adds their full current
            // values again.
            distanceAmount = BestDistance / 5f;
            scoreAmount = Score / 2;
            Total = Mathf.RoundToInt(Mathf.Abs(distanceAmount + scoreAmount + Total));
            Cash.text = Total.ToString();
            print(Total);
            // Cleared so that the same hit is counted only once.
            Hit_Body.Hit = false;
        }

        // The format rounds the float fields, so 9.6 seconds shows as 10.
        niceTime = string.Format("{0:00} : {1:00}", minutes, seconds);
        TimerText.text = niceTime;
        if (!timerBool)
        {
            seconds -= Time.deltaTime;
        }

        // 1 : 00 becomes 0 : 60 in the same frame that seconds reaches 0, so the timeout below
        // fires only in the final minute.
        if (seconds <= 0f && minutes > 0f)
        {
            minutes = minutes - 1f;
            seconds = 60f;
        }

        // Timeout: freezes the game and requests the fail sequence.
        if (seconds <= 0f && minutes <= 0f)
        {
            Time.timeScale = 0f;
            failBool = true;


        }


        if (showdistance)
        {
            if (Time.time >= timeTemp + 3f)
            {
                showdistance = false;
            }
        }
        // ===================================== Level Maked ================================== //

        if (completebool == true)
        {
            // Records the current scene as done under a preference key equal to its name; only
            // Level1 to Level10 are recorded. Update still runs while time is frozen, so this
            // happens the frame after NowCompleteP.
            if (Application.loadedLevelName == "Level1")
            {
                PlayerPrefs.SetInt("Level1", 1);

            }
            if (Application.loadedLevelName == "Level2")
            {
                PlayerPrefs.SetInt("Level2", 1);

            }
            if (Application.loadedLevelName == "Level3")
            {
                PlayerPrefs.SetInt("Level3", 1);

            }
            if (Application.loadedLevelName == "Level4")
            {
                PlayerPrefs.SetInt("Level4", 1);

            }
            if (Application.loadedLevelName == "Level5")
            {
                PlayerPrefs.SetInt("Level5", 1);

            }
            if (Application.loadedLevelName == "Level6")
            {
                PlayerPrefs.SetInt("Level6", 1);

            }
            if (Application.loadedLevelName == "Level7")
            {
                PlayerPrefs.SetInt("Level7", 1);

            }
            if (Application.loadedLevelName == "Level8")
            {
                PlayerPrefs.SetInt("Level8", 1);

            }
            if (Application.loadedLevelName == "Level9")
            {
                PlayerPrefs.SetInt("Level9", 1);

            }
            if (Application.loadedLevelName == "Level10")
            {
                PlayerPrefs.SetInt("Level10", 1);

            }
            // Cleared so the key is written once per completion.
            completebool = false;

        }

        // ===================================== Level Maked ================================== //

    }
    /// <summary>
    /// Called by name through Invoke from Update, so renaming it breaks the call.
    /// </summary>
    public void NowCompleteP()
    {
        LevelCompletePanel.SetActive(true);
        // Stops the countdown and the health drain so the frozen level cannot also time out.
        timerBool = true;
        AudioListener.pause = true;
        Time.timeScale = 0f;
        completebool = true;
        if (PlayerPrefs.GetInt("gun") == 1)
        {
            GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = false;
            GameObject.Find("Player").GetComponentInChildren<Gun>().enabled = false;
        }
        if (PlayerPrefs.GetInt("gun") == 2)
        {
            GameObject.Find("Player (2)").GetComponent<FPSInputControllerMobile>().enabled = false;
            GameObject.Find("Player (2)").GetComponentInChildren<Gun>().enabled = false;
        }
        if (adBool2 != false)
        {
            if (PlayerPrefs.GetInt("ads") != 1)
            {
                // Completion tries Unity Ads before Heyzap, unlike the fail path.
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                    adBool2 = false;
                }
                else if (HZInterstitialAd.IsAvailable())
                {
                    HZInterstitialAd.Show();
                    HZInterstitialAd.Fetch();
                    adBool2 = false;
                }
                else
                {
                    StartAppWrapper.showAd();
                    StartAppWrapper.loadAd();
                    adBool2 = false;
                }
            }
        }

        // Removes the gameplay, fail and pause banners before it shows the completion banner.
        Admob.Instance().removeBanner("gamePlay");
        Admob.Instance().removeBanner("fail1");
        Admob.Instance().removeBanner("fail2");
        Admob.Instance().removeBanner("pause1");
        Admob.Instance().removeBanner("pause2");
        Admob.Instance().showBannerRelative(new AdSize(550, 80), AdPosition.TOP_CENTER, 0, "complete1");
    }
    /// <summary>
    /// Adds a kill's score scaled by distance. The factor is one plus a tenth of the distance,
    /// truncated, times a tier of 1, 2 (over 500), 5 (over 1000) or 10 (over 1500). For example,
    /// score 10 at distance 600 gives 10 * 61 * 2 = 1220, and at distance 120 it gives 10 * 13 * 1
    /// = 130. It also raises BestDistance, which can complete the level.
    /// </summary>
    public void AddScore(int score, float distance)
    {
        int times = 1;
        if (distance > 500)
        {
            times = 2;
        }
        if (distance > 1000)
        {
            times = 5;
        }
        if (distance > 1500)
        {
            times = 10;
        }
        scorePlus = score * ((int)(distance * 0.1) + 1) * times;
        Score += scorePlus;
        lastestDistance = distance;
        if (distance > BestDistance)
        {
            BestDistance = distance;
        }
        showdistance = true;
        timeTemp = Time.time;
    }

    public void OnPause()
    {
        Time.timeScale = 0;
        PauseBtn.SetActive(false);
        PausePanel.SetActive(true);
        AudioListener.pause = true;
        effect.SetActive(false);
        if (PlayerPrefs.GetInt("gun") == 1)
        {
            GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = false;
            GameObject.Find("Player").GetComponentInChildren<Gun>().enabled = false;
        }
        if (PlayerPrefs.GetInt("gun") == 2)
        {
            GameObject.Find("Player (2)").GetComponent<FPSInputControllerMobile>().enabled = false;
            GameObject.Find("Player (2)").GetComponentInChildren<Gun>().enabled = false;
        }

        // Disabling this component stops Update, so the timer, the health drain and the win checks
        // halt until OnResume or OnReStart turns it back on.
        gameObject.GetComponent<ScoreManager>().enabled = false;
        if (adBool != false)
        {
            if (PlayerPrefs.GetInt("ads") != 1)
            {
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                    adBool = false;
                }
                else if (HZInterstitialAd.IsAvailable())
                {
                    HZInterstitialAd.Show();
                    HZInterstitialAd.Fetch();
                    adBool = false;
                }
                else
                {
                    StartAppWrapper.showAd();
                    StartAppWrapper.loadAd();
                    adBool = false;
                }
            }
        }
        Admob.Instance().removeBanner("gamePlay");
        // The pause banner sits at the bottom; OnResume removes it by this name.
        Admob.Instance().showBannerRelative(new AdSize(550, 80), AdPosition.BOTTOM_CENTER, 0,"pause2");


    }

    /// <summary>
    /// Undoes OnPause by restoring time, this component, audio and the active player's controls,
    /// then restores the gameplay banner.
    /// </summary>
    public void OnResume()
    {
        Time.timeScale = 1;
        gameObject.GetComponent<ScoreManager>().enabled = true;
        AudioListener.pause = false;
        if (PlayerPrefs.GetInt("gun") == 1)
        {
            GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = true;
            GameObject.Find("Player").GetComponentInChildren<Gun>().enabled = true;
        }
        if (PlayerPrefs.GetInt("gun") == 2)
        {
            GameObject.Find("Player (2)").GetComponent<FPSInputControllerMobile>().enabled = true;
            GameObject.Find("Player (2)").GetComponentInChildren<Gun>().enabled = true;
        }
        PauseBtn.SetActive(true);
        PausePanel.SetActive(false);
        Admob.Instance().removeBanner("pause1");
        Admob.Instance().removeBanner("pause2");
        Admob.Instance().removeBanner("fail1");
        Admob.Instance().removeBanner("fail2");
        Admob.Instance().removeBanner("pause1");
        Admob.Instance().removeBanner("pause2");
        Admob.Instance().removeBanner("complete1");
        Admob.Instance().removeBanner("complete2");
Admob.Instance().showBannerRelative(new AdSize(300, 80), AdPosition.TOP_CENTER, 0,"gamePlay");
    }
    public void OnReStart()
    {
        Time.timeScale = 1f;
        gameObject.GetComponent<ScoreManager>().enabled = true;
        // Static flags persist through LoadLevel, so they are reset here for the reloaded level.
        timerBool = false;
        Hit_Body.count = 0;
        failBool = false;
        // Application.LoadLevel finishes at the end of the frame, so the lines below still act on
        // the objects of the current scene.
        Application.LoadLevel(Application.loadedLevel);
        AudioListener.pause = false;
        if (PlayerPrefs.GetInt("gun") == 1)
        {
            GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = true;
            GameObject.Find("Player").GetComponentInChildren<Gun>().enabled = true;
        }
        if (PlayerPrefs.GetInt("gun") == 2)
        {
            GameObject.Find("Player (2)").GetComponent<FPSInputControllerMobile>().enabled = true;
            GameObject.Find("Player (2)").GetComponentInChildren<Gun>().enabled = true;
        }
        Admob.Instance().removeBanner("pause1");
        Admob.Instance().removeBanner("pause2");
        Admob.Instance().removeBanner("fail1");
        Admob.Instance().removeBanner("fail2");
        Admob.Instance().removeBanner("pause1");
        Admob.Instance().removeBanner("pause2");
        Admob.Instance().removeBanner("complete1");
        Admob.Instance().removeBanner("complete2");
        Admob.Instance().showBannerRelative(new AdSize(300, 60), AdPosition.TOP_CENTER, 0,"gamePlay");
    }

    /// <summary>
    /// Unfreezes time and audio before leaving, because timeScale and AudioListener.pause are
    /// global and would carry into the main menu.
    /// </summary>
    public void OnHome()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        gameObject.GetComponent<ScoreManager>().enabled = true;
        Application.LoadLevel("MainMenu");

        Admob.Instance().removeBanner("gamePlay");
        Admob.Instance().removeBanner("pause1");
        Admob.Instance().removeBanner("pause2");
        Admob.Instance().removeBanner("complete1");
        Admob.Instance().removeBanner("complete2");
        Admob.Instance().removeBanner("fail1");
        Admob.Instance().removeBanner("fail2");

    }

    /// <summary>
    /// Leaves for level selection, restoring the global time and audio state first.
    /// </summary>
    public void OnNext()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        gameObject.GetComponent<ScoreManager>().enabled = true;
        Application.LoadLevel("LevelSelection");
        if (PlayerPrefs.GetInt("gun") == 1)
        {
            GameObject.Find("Player").GetComponent<FPSInputControllerMobile>().enabled = true;
            GameObject.Find("Player").GetComponentInChildren<Gun>().enabled = true;
        }
        if (PlayerPrefs.GetInt("gun") == 2)
        {
            GameObject.Find("Player (2)").GetComponent<FPSInputControllerMobile>().enabled = true;
            GameObject.Find("Player (2)").GetComponentInChildren<Gun>().enabled = true;
        }
        Admob.Instance().removeBanner("complete1");
        Admob.Instance().removeBanner("complete2");
        Admob.Instance().removeBanner("pause1");
        Admob.Instance().removeBanner("pause2");
        Admob.Instance().removeBanner("fail1");
        Admob.Instance().removeBanner("fail2");
    }

    /// <summary>
    /// Opens the game's store page in the browser or store app.
    /// </summary>
    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.garritia.sniperx.apps");
    }
}
