/*
 * Turns standard input into a level session. Main opens a scene, Level1 with gun 1 unless the
 * first two arguments say otherwise, and then reads one command per line until input ends. A
 * number steps that many frames, and "kill" and "fire" change the statics that Hit_Body and
 * GunHanddle expose. Any other word is matched against a public instance method declared on
 * ScoreManager, whose arguments are converted from the remaining words. Each accepted command is
 * followed by one State line, and a rejected one prints a message instead.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Runs a level from typed commands: a number of frames, a public ScoreManager method with its
/// arguments, "kill" (a shot on an enemy's body) or "fire" (the enemies start or stop firing on the
/// player). After each command it prints one line of state.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        LevelScene.Open(args.Length > 0 ? args[0] : "Level1", args.Length > 1 ? int.Parse(args[1]) : 1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank or space-only lines print nothing.
            if (words.Length == 0) continue;
            // Fetched for each command because a frame or a method call can load another scene,
            // where it is null.
            var level = LevelScene.Level;
            // The call goes ahead only when the words after the command match the parameter count.
            // For example, "AddScore 10 600" passes 10 and 600f, converted with the invariant
            // culture so that a dot is always the decimal point.
            var method = typeof(ScoreManager).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            // Numbers are checked before method names; zero or negative counts run no frames but
            // still print state.
            if (int.TryParse(words[0], out int frames)) LevelScene.Run(frames);
            else if (words[0] == "kill") (Hit_Body.count, Hit_Body.Hit) = (Hit_Body.count + 1, true);
            else if (words[0] == "fire") GunHanddle.hitPlayer = !GunHanddle.hitPlayer;
            else if (level != null && method?.GetParameters().Length == words.Length - 1)
                method.Invoke(level, method.GetParameters().Select((p, i) =>
                    Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            else
            {
                // Unknown words, wrong argument counts and methods asked for in a scene without a
                // ScoreManager end here, with no state line.
                Console.WriteLine("unknown command: " + line);
                continue;
            }
            Console.WriteLine(State());
        }
    }

    static string State()
    {
        var level = LevelScene.Level;
        // Scenes without a ScoreManager, such as MainMenu, show only their name.
        if (level == null) return "scene " + Application.loadedLevelName;
        // Gun pref 2 picks the second player; every other value, including an unset 0, picks
        // "Player".
        var player = GameObject.Find(PlayerPrefs.GetInt("gun") == 2 ? "Player (2)" : "Player");
        string Shown(GameObject o) => o.activeSelf ? "shown" : "hidden";
        // The last field is the scene's own PlayerPrefs record, which reads 0 while unset.
        return string.Join(" | ", "scene " + Application.loadedLevelName, "timer " + level.TimerText.text,
            $"health {level.healthSlider.value:0.000}", "cash " + level.Cash.text, "score " + level.Score,
            "best " + level.BestDistance, "kills " + Hit_Body.count, "fail " + Shown(level.LevelFailedPanel),
            "complete " + Shown(level.LevelCompletePanel), "pause " + Shown(level.PausePanel),
            "pause button " + Shown(level.PauseBtn), "effect " + Shown(level.effect),
            "timeScale " + Time.timeScale, "audio " + (AudioListener.pause ? "paused" : "on"),
            "controls " + (player.GetComponent<FPSInputControllerMobile>().enabled ? "on" : "off"),
            "gun " + (player.GetComponentInChildren<Gun>().enabled ? "on" : "off"),
            "levelcoins " + PlayerPrefs.GetInt("levelcoins"),
            Application.loadedLevelName + " " + PlayerPrefs.GetInt(Application.loadedLevelName));
    }
}
