using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of a level: the level scene as its scene file holds it, with its Inspector
/// values, and the frames that the engine runs.
/// </summary>
public static class LevelScene
{
    /// <summary>Sets the gun as the game's gun selection does, and loads the scene.</summary>
    public static void Open(string scene, int gun)
    {
        PlayerPrefs.SetInt("gun", gun);
        Engine.BuildScene = Build;
        Engine.Load(scene);
    }

    /// <summary>Runs frames of 1/60 s.</summary>
    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.Frame(1f / 60f);
    }

    /// <summary>The level's ScoreManager, or null in a scene that holds none.</summary>
    public static ScoreManager Level => GameObject.Find("ScoreManager")?.GetComponent<ScoreManager>();

    /// <summary>Builds every scene but "MainMenu" and "LevelSelection", which this project does not hold.</summary>
    static void Build(string scene)
    {
        if (scene == "MainMenu" || scene == "LevelSelection") return;
        var manager = new GameObject("ScoreManager");
        manager.AddComponent<AudioSource>();
        manager.AddComponent<GunHanddle>();
        var level = manager.AddComponent<ScoreManager>();
        level.LevelFailedPanel = new GameObject("LevelFailedPanel");
        level.LevelCompletePanel = new GameObject("LevelCompletePanel");
        level.PauseBtn = new GameObject("PauseBtn");
        level.PausePanel = new GameObject("PausePanel");
        level.PausePanel.SetActive(false);
        level.effect = new GameObject("effect");
        level.TimerText = new GameObject("TimerText").AddComponent<Text>();
        level.Cash = new GameObject("Cash").AddComponent<Text>();
        level.Cash.text = "0";
        level.healthSlider = new GameObject("healthSlider").AddComponent<Slider>();
        level.healthSlider.value = 1f;
        level.minutes = 1f;
        level.seconds = 0f;
        level.enemyToShoot = 3;
        foreach (var name in new[] { "Player", "Player (2)" })
        {
            var player = new GameObject(name);
            player.AddComponent<FPSInputControllerMobile>();
            new GameObject("Gun", player).AddComponent<Gun>();
        }
        new GameObject("Enemies").AddComponent<PositionofEnemy>().Positions.AddRange(new[]
            { new Vector3(-20f, 0f, 60f), new Vector3(0f, 0f, 80f), new Vector3(25f, 0f, 70f) });
    }
}
