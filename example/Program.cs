// The start: opens scene 0 and plays from typed commands, one a line, with a status line after each.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // The prefabs must be made while no scene has loaded, or they would join the scene's
        // objects, so Setup comes before the first LoadScene.
        Scenes.Setup();
        SceneManager.LoadScene(0);
        // LoadScene only records the index and the load runs at the start of this frame, so the
        // first status already shows scene=0.
        Engine.Frame();
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try {
                // Command gives null when it ran, so the status is printed. An error text is
                // printed in its place, and no frame runs for it.
                Console.WriteLine(Command(words) ?? Status());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
                // A missing value gives IndexOutOfRangeException from words[1] or words[2]. A
                // number that does not parse, or a word other than on or off for On, gives
                // FormatException. Any other exception ends the program.
                Console.WriteLine("error: bad or missing value for " + words[0]);
            }
        }
    }

    // Runs one command and the frame after it; returns an error, or null.
    static string Command(string[] words)
    {
        MainLogic game = MainLogic.Instance;
        string[] buttons = { "pause", "resume", "settings", "return", "end", "replay", "music", "sounds" };
        // With no live MainLogic, game tests false through Object's bool conversion, and these
        // commands are refused.
        if (buttons.Contains(words[0]) && !game) return "error: " + words[0] + " is a button of the game screen";
        switch (words[0]) {
            case "wait":
                // Seconds become frames of 0.02 s, rounded to even: wait 1 runs 50 frames and wait
                // 0.01 runs none. This command returns before the extra frame below.
                for (int n = (int)Math.Round(double.Parse(words[1]) / 0.02); n > 0; n--) Engine.Frame();
                return null;
            case "press":
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]));
                Input.mouseHeld = true;
                break;
            case "release": Input.mouseHeld = false; break;
            case "play":
                if (!StartScene.Instance) return "error: play is the start screen's button";
                StartScene.Instance.StartGame(1);
                break;
            case "pause": game.Pause(); break;
            case "resume": game.Resume(); break;
            case "settings": game.Setting(); break;
            case "return": game.Return(); break;
            case "end": game.End(); break;
            case "replay": game.Replay(); break;
            // The toggle calls its listener, wired in Scenes to MainLogic.OnToggleMusic, only when
            // the value actually changes.
            case "music": game.toggleMusic.isOn = On(words); break;
            case "sounds": game.toggleSounds.isOn = On(words); break;
            default: return "error: unknown command " + words[0];
        }
        Engine.Frame();
        return null;
    }

    static bool On(string[] words)
    {
        if (words[1] == "on" || words[1] == "off") return words[1] == "on";
        throw new FormatException();
    }

    /// <summary>All that a player sees of the screen, as one line.</summary>
    public static string Status()
    {
        string status = $"t={Time.time:0.00} scene={SceneManager.GetActiveScene().buildIndex}";
        MainLogic game = MainLogic.Instance;
        if (!game) return status;
        status += $" score={game.scoreText.text} hearts={game.hearts.childCount}";
        if (game.hearts.childCount > 0) status += " heart=" + game.hearts.GetChild(0).GetComponent<Image>().sprite.name;
        status += " level=" + game.level.GetLevel();
        if (game.ball) status += $" ball={Position(game.ball)} sprite={game.ball.GetComponent<SpriteRenderer>().sprite.name}";
        AudioSource music = game.music.GetComponent<AudioSource>();
        status += $" tilt={Scenes.Tilt(game.flat):0.0} music={music.clip.name}" + (music.isPlaying ? "" : " paused") + (music.mute ? " muted" : "");
        // The end panel wins over settings, and settings wins over pause, so one word names the
        // panel on top.
        status += " panel=" + (game.EndPanel.gameObject.activeSelf ? "end" : game.Settings.gameObject.activeSelf ? "settings" : game.PausePanel.gameObject.activeSelf ? "pause" : "none");
        // Falling balls under the spawn come first, then those held by the platform, each as its
        // tag and position, e.g. DropBall(1.25,4.50).
        Transform[] balls = game.spawn.GetComponentsInChildren<DropBall>().Concat(game.flat.GetComponentsInChildren<DropBall>()).Select(b => b.transform).ToArray();
        status += " balls=" + string.Join(",", balls.Select(b => b.gameObject.tag + Position(b)));
        if (game.EndPanel.gameObject.activeSelf) {
            status += $" end: score={game.endScore.text} level={game.endLevel.text} special={string.Join("/", game.endSpecial.Select(t => t.text))}";
        }
        return status;
    }

    static string Position(Transform t) { return $"({t.position.x:0.00},{t.position.y:0.00})"; }
}
