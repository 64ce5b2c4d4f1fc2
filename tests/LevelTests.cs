using System;
using System.IO;
using System.Linq;
using admob;
using Heyzap;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The game keeps static state, as Unity does across scene loads: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test opens Level1 with the example's scene, as a fresh run of the game would.</summary>
public class LevelTests
{
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Looked up anew on each use, since a scene load replaces the ScoreManager, as the restart
    /// test shows.
    /// </summary>
    static ScoreManager Level => LevelScene.Level;

    /// <summary>
    /// Statics outlive a test, so a frozen timeScale, leftover banners or a set hitPlayer from one
    /// test would otherwise leak into the next one's assertions.
    /// </summary>
    public LevelTests()
    {
        Console.SetOut(output);
        Time.timeScale = 1f;
        PlayerPrefs.DeleteAll();
        Admob.Instance().banners.Clear();
        (GunHanddle.hitPlayer, Hit_Body.Hit) = (false, false);
        LevelScene.Open("Level1", 1);
    }

    /// <summary>
    /// The movement controller's and the gun's enabled flags for the named player; Find sees only
    /// active objects.
    /// </summary>
    static bool[] Controls(string player) => new[] { GameObject.Find(player).GetComponent<FPSInputControllerMobile>().enabled,
        GameObject.Find(player).GetComponentInChildren<Gun>().enabled };

    /// <summary>
    /// Holds only lines from this test, because each test instance gets a new writer.
    /// </summary>
    string[] Interstitials => output.ToString().Split('\n').Where(l => l.Contains("interstitial shown")).ToArray();

    [Fact]
    public void StartHidesThePanelsAndClearsWhatTheLastLoadLeft()
    {
        (Hit_Body.count, ScoreManager.failBool, ScoreManager.completebool, ScoreManager.timerBool) = (3, true, true, true);
        // The first frame calls Start, which is expected to reset the flags that a previous level
        // left set.
        LevelScene.Run(1);
        Assert.False(Level.effect.activeSelf || Level.LevelFailedPanel.activeSelf || Level.LevelCompletePanel.activeSelf);
        Assert.Equal((0, false, false, false), (Hit_Body.count, ScoreManager.failBool, ScoreManager.completebool, ScoreManager.timerBool));
        Assert.Equal(new[] { "gamePlay" }, Admob.Instance().banners);
        // Start is expected to make all three interstitial SDKs ready, and the ad tests below
        // build on that.
        Assert.True(Advertisement.IsReady() && HZInterstitialAd.IsAvailable() && StartApp.StartAppWrapper.loaded);
    }

    [Fact]
    public void CountdownShowsMinutesAndSecondsAndRollsAMinuteOver()
    {
        LevelScene.Run(1);
        // After one frame the text still reads the full minute, while the fields already hold 0
        // minutes and 60 seconds.
        Assert.Equal("01 : 00", Level.TimerText.text);
        Assert.Equal((0f, 60f), (Level.minutes, Level.seconds));
        // 61 frames are just over 1.01 s, enough to drop below 60 and show 59.
        LevelScene.Run(61);
        Assert.Equal("00 : 59", Level.TimerText.text);
    }

    [Fact]
    public void TimeOutFreezesTimeAndFails()
    {
        LevelScene.Run(1);
        // One frame of 1/60 s runs past zero.
        Level.seconds = 0.01f;
        LevelScene.Run(1);
        // Time freezes in the frame that runs out, and the panel shows in a later frame.
        Assert.Equal(0f, Time.timeScale);
        LevelScene.Run(1);
        Assert.True(Level.LevelFailedPanel.activeSelf);
    }

    [Fact]
    public void HealthDrainsFrom40SecondsOnAndFailsAtZero()
    {
        LevelScene.Run(1);
        // The test expects one step of 0.001 per frame both at 41 and at 40 seconds.
        Level.seconds = 41f;
        LevelScene.Run(1);
        Assert.Equal(0.999f, Level.healthSlider.value, 0.0001f);
        Level.seconds = 40f;
        LevelScene.Run(1);
        Assert.Equal(0.998f, Level.healthSlider.value, 0.0001f);
        // One more step of 0.001 would go below zero, which the Slider clamps to 0.
        Level.healthSlider.value = 0.0005f;
        LevelScene.Run(1);
        Assert.True(Level.LevelFailedPanel.activeSelf);
    }

    [Fact]
    public void UnderFireTheEffectFlashesEveryThreeSecondsAndATimeOutShortOfKillsFails()
    {
        LevelScene.Run(1);
        (GunHanddle.hitPlayer, Level.seconds, Level.delay) = (true, 35f, 0f);
        // With delay 0, 119 frames (about 1.98 s) leave the effect off and 121 frames (about 2.02
        // s) turn it on. 64 frames later it is off again and delay has restarted.
        LevelScene.Run(119);
        Assert.False(Level.effect.activeSelf);
        LevelScene.Run(2);
        Assert.True(Level.effect.activeSelf);
        LevelScene.Run(64);
        Assert.False(Level.effect.activeSelf);
        Assert.True(Level.delay < 1f);
        (Level.minutes, Level.seconds, Hit_Body.count) = (1f, 0f, 2);
        LevelScene.Run(1);
        Assert.True(Level.LevelFailedPanel.activeSelf);
    }

    [Theory]
    [InlineData(1, "Player", "Player (2)")]
    [InlineData(2, "Player (2)", "Player")]
    [InlineData(0, null, "Player")]
    public void FailScreenFreezesTheLevelAndStopsTheChosenPlayer(int gun, string chosen, string other)
    {
        // With gun 0 neither player is chosen, and "Player" must keep running.
        LevelScene.Open("Level1", gun);
        Level.healthSlider.value = 0f;
        LevelScene.Run(1);
        Assert.True(Level.LevelFailedPanel.activeSelf && AudioListener.pause);
        Assert.Equal(0f, Time.timeScale);
        if (chosen != null) Assert.Equal(new[] { false, false }, Controls(chosen));
        Assert.Equal(new[] { true, true }, Controls(other));
        // The fail banner replaces the gameplay banner rather than adding to it.
        Assert.Equal(new[] { "fail1" }, Admob.Instance().banners);
    }

    [Fact]
    public void KillingEveryEnemyCompletesTheLevelAfterTwoSecondsAndRecordsIt()
    {
        LevelScene.Run(1);
        // 3 equals enemyToShoot in the example scene.
        Hit_Body.count = 3;
        // At 100 frames (about 1.67 s) the coins are paid but the panel is not yet up; by 130
        // frames it is.
        LevelScene.Run(100);
        Assert.Equal(50, PlayerPrefs.GetInt("levelcoins"));
        Assert.False(Level.LevelCompletePanel.activeSelf);
        LevelScene.Run(30);
        Assert.True(Level.LevelCompletePanel.activeSelf && ScoreManager.timerBool && AudioListener.pause);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { false, false }, Controls("Player"));
        Assert.Equal(new[] { "complete1" }, Admob.Instance().banners);
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
    }

    [Theory]
    [InlineData("Level10", 0, 1)]
    [InlineData("Level11", 3, 0)]
    public void BestDistance75AloneOrWithEveryKillCompletesOnceAndOnlyLevel1To10AreRecorded(string scene, int kills, int recorded)
    {
        LevelScene.Open(scene, 1);
        LevelScene.Run(1);
        (Level.BestDistance, Hit_Body.count) = (75f, kills);
        LevelScene.Run(130);
        Assert.True(Level.LevelCompletePanel.activeSelf);
        Assert.Equal((50, recorded), (PlayerPrefs.GetInt("levelcoins"), PlayerPrefs.GetInt(scene)));
    }

    [Fact]
    public void EachBodyHitAddsAFifthOfTheBestDistanceAndHalfTheScoreToTheCash()
    {
        LevelScene.Run(1);
        (Level.BestDistance, Level.Score, Hit_Body.Hit) = (100f, 51, true);
        LevelScene.Run(1);
        Assert.Equal(("45", false), (Level.Cash.text, Hit_Body.Hit));
        Hit_Body.Hit = true;
        LevelScene.Run(1);
        Assert.Equal("90", Level.Cash.text);
    }

    [Theory]
    [InlineData(1, 500f, 51)]
    [InlineData(10, 600f, 1220)]
    [InlineData(1, 1100f, 555)]
    [InlineData(1, 1600f, 1610)]
    public void AddScoreMultipliesByDistanceBandAndKeepsTheBestDistance(int score, float distance, int added)
    {
        // A first call at 2000 fixes BestDistance, so the smaller distances that follow must leave
        // it unchanged.
        Level.AddScore(1, 2000f);
        int before = Level.Score;
        // The data gives the score added per point: 51 at 500, 122 at 600, 555 at 1100 and 1610 at
        // 1600.
        Level.AddScore(score, distance);
        Assert.Equal((added, 2000f), (Level.Score - before, Level.BestDistance));
    }

    [Theory]
    [InlineData(1, "Player")]
    [InlineData(2, "Player (2)")]
    public void PauseFreezesTheLevelAndResumeLetsItGoOn(int gun, string player)
    {
        LevelScene.Open("Level1", gun);
        LevelScene.Run(1);
        Level.OnPause();
        Assert.True(Level.PausePanel.activeSelf && AudioListener.pause);
        Assert.False(Level.PauseBtn.activeSelf || Level.effect.activeSelf || Level.enabled);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { false, false }, Controls(player));
        // Both guns expect the banner named pause2.
        Assert.Equal(new[] { "pause2" }, Admob.Instance().banners);
        // Engine skips the disabled ScoreManager in this frame, so the pause must hold without its
        // Update running.
        LevelScene.Run(1);
        Assert.Equal(0.999f, Level.healthSlider.value, 0.0001f);
        Level.OnResume();
        Assert.True(Level.PauseBtn.activeSelf && Level.enabled);
        Assert.False(Level.PausePanel.activeSelf || AudioListener.pause);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new[] { true, true }, Controls(player));
        Assert.Equal(new[] { "gamePlay" }, Admob.Instance().banners);
    }

    [Fact]
    public void RestartLoadsTheLevelAfreshAfterThisFrame()
    {
        LevelScene.Run(1);
        (Level.healthSlider.value, Hit_Body.count) = (0f, 2);
        LevelScene.Run(1);
        var failed = Level;
        // LoadLevel only sets a pending load, so the same ScoreManager stays in place until the
        // next frame starts.
        failed.OnReStart();
        Assert.Same(failed, Level);
        LevelScene.Run(1);
        Assert.NotSame(failed, Level);
        // The fresh scene's Start is expected to zero the two kills the failed run left.
        Assert.Equal(("Level1", 1f, 0), (Application.loadedLevelName, Time.timeScale, Hit_Body.count));
        Assert.Equal("01 : 00", Level.TimerText.text);
        Assert.False(Level.LevelFailedPanel.activeSelf);
    }

    [Theory]
    [InlineData("OnHome", "MainMenu")]
    [InlineData("OnNext", "LevelSelection")]
    public void HomeAndNextLeaveTheLevel(string button, string scene)
    {
        LevelScene.Run(1);
        Level.OnPause();
        // Called by name so that one theory covers both buttons; the target scenes build no
        // objects.
        typeof(ScoreManager).GetMethod(button).Invoke(Level, null);
        LevelScene.Run(1);
        // Leaving must undo the pause's timeScale of 0 and its audio pause.
        Assert.Equal((scene, 1f, false), (Application.loadedLevelName, Time.timeScale, AudioListener.pause));
        Assert.Empty(Admob.Instance().banners);
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        Level.RateUs();
        // Only the store address prefix is checked.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", output.ToString());
    }

    [Theory]
    [InlineData("fail", true, true, "Heyzap")]
    [InlineData("fail", true, false, "Unity Ads")]
    [InlineData("fail", false, false, "StartApp")]
    [InlineData("complete", true, true, "Unity Ads")]
    [InlineData("complete", false, true, "Heyzap")]
    [InlineData("complete", false, false, "StartApp")]
    [InlineData("pause", true, true, "Unity Ads")]
    [InlineData("pause", false, true, "Heyzap")]
    [InlineData("pause", false, false, "StartApp")]
    public void EachScreenShowsOneInterstitialFromTheFirstReadySdk(string screen, bool unityAds, bool heyzap, string shown)
    {
        // Fail takes Heyzap before Unity Ads, complete and pause take Unity Ads before Heyzap, and
        // StartApp, made ready in Start, comes last.
        LevelScene.Run(1);
        (Advertisement.ready, HZInterstitialAd.available) = (unityAds, heyzap);
        Show(screen);
        // Exactly one line is expected, even though the pause case pauses twice.
        Assert.Equal(new[] { shown + ": interstitial shown" }, Interstitials);
    }

    [Theory]
    [InlineData("fail")]
    [InlineData("complete")]
    [InlineData("pause")]
    public void AdsSetTo1ShowsNoInterstitial(string screen)
    {
        // Set before the first frame, so that Start already sees it.
        PlayerPrefs.SetInt("ads", 1);
        LevelScene.Run(1);
        Show(screen);
        Assert.Empty(Interstitials);
    }

    /// <summary>Brings up the screen, twice where the player can, and runs on past its ad.</summary>
    void Show(string screen)
    {
        // Zero seconds makes the next frame time out.
        if (screen == "fail") Level.seconds = 0f;
        if (screen == "complete") Hit_Body.count = 3;
        if (screen == "pause")
        {
            Level.OnPause();
            Level.OnResume();
            Level.OnPause();
        }
        // 130 frames, about 2.17 s, outlast the wait before the complete panel that the kills test
        // measures.
        LevelScene.Run(130);
    }
}
