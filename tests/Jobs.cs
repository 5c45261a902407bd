// One short test a job, each playing the example's scenes through the frame loop and reading what
// a player sees, then the rules that the jobs rest on. The engine stand-in keeps static state, so
// the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Jobs
{
    /// <summary>
    /// Runs once before the first test. The prefabs and scene builders it registers stay for every
    /// test.
    /// </summary>
    static Jobs() { Scenes.Setup(); }

    // From the start screen, Play.
    static MainLogic Open()
    {
        // Time scale and mouse state are static, so this undoes a pause or a held press that an
        // earlier test may have left.
        Time.timeScale = 1;
        Input.mouseHeld = false;
        SceneManager.LoadScene(0);
        Engine.Frame();
        StartScene.Instance.StartGame(1);
        Engine.Frame();
        return MainLogic.Instance;
    }

    /// <summary>
    /// A condition that never holds runs round(seconds / 0.02) frames, so Wait(0.3f) runs 15.
    /// </summary>
    static void Wait(float seconds) { Until(() => false, seconds); }

    // Runs frames until done() holds; false after the given seconds of frames.
    static bool Until(Func<bool> done, float seconds = 200)
    {
        // done() is checked before each frame and once after the last, so a condition that is
        // already true runs no frame. The default of 200 s allows 10000 frames.
        for (int n = (int)Math.Round(seconds / 0.02); n > 0; n--) {
            if (done()) return true;
            Engine.Frame();
        }
        return done();
    }

    static void Press(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y);
        Input.mouseHeld = true;
    }

    static Transform[] Balls(MainLogic game) { return game.spawn.GetComponentsInChildren<DropBall>().Select(b => b.transform).ToArray(); }
    static string Sprite(Component c) { return c.GetComponent<SpriteRenderer>().sprite.name; }

    /// <summary>
    /// Plays as a player who catches well until done() holds: before each frame the player ball
    /// goes on the platform's top under the lowest falling ball (the target, when given).
    /// </summary>
    static string Play(MainLogic game, Func<bool> done, Func<Transform> target = null)
    {
        TextWriter console = Console.Out;
        StringWriter heard = new StringWriter();
        // Sounds are printed to the console, so capturing it lets callers see which ones played,
        // e.g. "sound absorb".
        Console.SetOut(heard);
        Assert.True(Until(() => {
            // The target when given, else the lowest ball whose DropBall start flag is set. If
            // none is found, the player ball stays where it is.
            Transform ball = target?.Invoke() ?? Balls(game).Where(b => b.GetComponent<DropBall>().start).OrderBy(b => b.position.y).FirstOrDefault();
            if (ball && ball.GetComponent<DropBall>().start) {
                // Places the player ball 0.5 above the platform top, at the target's x clamped to
                // the half length 3 (x 4.2 goes to 3). Rolling keeps it on top there.
                game.ball.position = game.flat.position + game.flat.rotation * new Vector3(Math.Clamp(ball.position.x, -3, 3), 0.5f);
            }
            return done();
        }));
        Console.SetOut(console);
        return heard.ToString();
    }

    [Fact]
    public void StartScreenSwingsAndPlayKeepsTheSettings()
    {
        SceneManager.LoadScene(0);
        Engine.Frame();
        Settings kept = Settings.Instance;
        StartScene start = StartScene.Instance;
        float play = start.play.rotation.z, salute = start.salute.rotation.y;
        Wait(0.3f);
        Assert.NotEqual(play, start.play.rotation.z);
        Assert.NotEqual(salute, start.salute.rotation.y);
        start.StartGame(1);
        Engine.Frame();
        // Split(' ', 2)[1] drops the t= part, so the status is compared from scene= on.
        Assert.StartsWith("scene=1 score=0 hearts=3", Program.Status().Split(' ', 2)[1]);
        // The Settings of the start screen is still the live one in the game scene.
        Assert.Same(kept, UnityEngine.Object.FindObjectOfType<Settings>());
    }

    [Fact]
    public void PressesTiltThePlatformFasterWhileHeld()
    {
        MainLogic game = Open();
        Func<float, float, float> turn = (x, y) => {
            float before = Scenes.Tilt(game.flat);
            Press(x, y);
            Wait(0.1f);
            // A press at x 2 is released before the sixth frame; any other press is held through
            // it.
            Input.mouseHeld = x != 2;
            Engine.Frame();
            return Scenes.Tilt(game.flat) - before;
        };
        // Five held frames give 0.01 + ... + 0.05 in the negative direction. Getting the same
        // result again shows the speed restarts with each press.
        Assert.Equal(-0.15f, turn(2, -4), 3);
        Assert.Equal(-0.15f, turn(2, -4), 3);
        // Held one frame longer, so 0.01 + ... + 0.06.
        Assert.Equal(0.21f, turn(-2, -4), 3);
        Assert.Equal(0, turn(2, 0), 3);
    }

    [Fact]
    public void BallsSpawnEveryFiveSecondsWaitThenFall()
    {
        MainLogic game = Open();
        float opened = Time.time;
        Transform first = Assert.Single(Balls(game));
        Assert.InRange(first.position.x, -4, 4);
        Assert.InRange(first.position.y, 4, 5);
        Assert.Contains(Sprite(first), new[] { "ball0", "ball1", "ball2", "ball3" });
        float y = first.position.y;
        Wait(0.5f);
        Assert.Equal(y, first.position.y);
        Wait(4.6f);
        Assert.True(first.position.y < y - 1);
        // By 5.1 s the first ball has fallen more than 1, and a second ball has spawned.
        Assert.Equal(2, Balls(game).Length);

        // Catching every ball keeps the game going until a salute comes, which takes over 20 s.
        Play(game, () => Balls(game).Any(b => b.gameObject.tag == "Salute"));
        Assert.True(Time.time - opened > 20);
        Transform salute = Balls(game).First(b => b.gameObject.tag == "Salute");
        Assert.Equal("salute0", Sprite(salute));
        float turned = salute.rotation.y;
        Engine.Frame();
        Assert.NotEqual(turned, salute.rotation.y);
    }

    [Fact]
    public void CatchingScoresColoursAndCountsSpecials()
    {
        MainLogic game = Open();
        Transform first = Balls(game)[0];
        string colour = Sprite(first);
        // Catching the first ball plays the absorb clip, adds 5 and gives the player ball its
        // colour.
        Assert.Contains("sound absorb", Play(game, () => !first));
        Assert.Equal("5", game.scoreText.text);
        Assert.Equal(colour, Sprite(game.ball));

        game.spawn.GetComponent<Spawn>().Salute();
        Transform special = game.flat.GetComponentsInChildren<DropBall>().First(b => b.GetSpecialIndex() == 0).transform;
        int before = 0;
        Play(game, () => {
            // Reads the score only while the special still exists, so after the catch before holds
            // the score just ahead of it, and the special adds 15.
            if (special) before = int.Parse(game.scoreText.text);
            return !special;
        }, () => special);
        Assert.Equal(before + 15, int.Parse(game.scoreText.text));
        for (int i = 0; i < 3; i++) game.LoseHeart();
        // Losing three hearts brings the end panel, which counts one special of index 0 and none
        // of index 1.
        Assert.EndsWith("special=1/0", Program.Status());
    }

    [Fact]
    public void CatchingASaluteLevelsAndFreezesThenSpecialsDrop()
    {
        MainLogic game = Open();
        // Placed 1.05 above the player ball at (0,0), just beyond the 0.5 + 0.5 radii, so the two
        // do not touch at once.
        Transform salute = UnityEngine.Object.Instantiate(game.spawn.GetComponent<Spawn>().saluteBall, new Vector3(0, 1.05f), Quaternion.identity);
        salute.parent = game.spawn;
        // The platform is tilted first, so the checks below show that the catch puts the ball and
        // the tilt back to zero.
        Press(2, -4);
        Wait(0.3f);
        Input.mouseHeld = false;
        Until(() => !salute);
        Transform first = Balls(game)[0];
        string frozen = $"balls=DropBall({first.position.x:0.00},{first.position.y:0.00}),DropBall(";
        Assert.Contains("score=5 ", Program.Status());
        Assert.Contains("ball=(0.00,0.00) sprite=ball tilt=0.0", Program.Status());
        Assert.Equal(new[] { "special0", "special1" }, game.flat.GetComponentsInChildren<DropBall>().Select(Sprite).OrderBy(s => s));
        Wait(9.5f);
        Assert.Contains(frozen, Program.Status());
        // A special sits at the SaluteLeft point: local (-2.5, 3.5) on a flat at y -0.5 with no
        // tilt is (-2.50, 3.00).
        Assert.Contains("DropBall(-2.50,3.00)", Program.Status());
        Wait(5.5f);
        Assert.Equal(4, Balls(game).Length);
        // By 15 s the freeze is over: four balls fall and the platform holds no specials.
        Assert.Empty(game.flat.GetComponentsInChildren<DropBall>());
    }

    [Fact]
    public void DropsAndFallsCostHearts()
    {
        MainLogic game = Open();
        SpriteRenderer line = game.endPoint.GetComponent<SpriteRenderer>();
        UnityEngine.Object.Instantiate(game.spawn.GetComponent<Spawn>().prefab, new Vector3(-3.9f, -4.9f), Quaternion.identity).parent = game.spawn;
        Until(() => game.hearts.childCount == 2);
        // The end line hides when a heart goes and shows again within 0.3 s.
        Assert.False(line.enabled);
        Wait(0.3f);
        Assert.True(line.enabled);

        // A held press tilts the platform until the player ball rolls off and a heart goes. After
        // that, the ball is back at x 0, the platform is nearly level and no balls fall.
        Press(2, -4);
        Until(() => game.hearts.childCount == 1);
        Assert.Equal(0, game.ball.position.x);
        Assert.InRange(Scenes.Tilt(game.flat), -1, 1);
        Assert.Empty(Balls(game));
    }

    [Fact]
    public void TheLastHeartEndsTheGame()
    {
        MainLogic game = Open();
        Press(2, -4);
        Until(() => game.EndPanel.gameObject.activeSelf);
        float stopped = Time.time;
        // No time passes after the end, as each frame adds deltaTime, which is zero at time scale
        // 0.
        Wait(1);
        Assert.Equal(stopped, Time.time);
        Assert.Contains("hearts=0 level=1", Program.Status());
        Assert.Contains("music=track0 paused panel=end", Program.Status());
        Assert.EndsWith($"end: score={game.scoreText.text} level=1 special=0/0", Program.Status());

        // Two balls that pass the end line in one step take the last heart once.
        game = Open();
        game.LoseHeart();
        game.LoseHeart();
        foreach (float x in new[] { -3.9f, 3.9f }) UnityEngine.Object.Instantiate(game.spawn.GetComponent<Spawn>().prefab, new Vector3(x, -4.9f), Quaternion.identity).parent = game.spawn;
        Assert.True(Until(() => game.EndPanel.gameObject.activeSelf));
        Assert.Contains("hearts=0", Program.Status());
    }

    [Fact]
    public void EachTrackChangeLevelsUp()
    {
        MainLogic game = Open();
        Spawn spawn = game.spawn.GetComponent<Spawn>();
        // Each entry holds the heart sprite and level text to wait for, then the spawn's ballmax,
        // salutemax and seconds after that change: level 2 gives 6 2 7.
        foreach (string level in new[] { "heart1 level=2 6 2 7", "heart2 level=endless 6 2 5", "heart0 level=endless 6 2 5" }) {
            string hearts = "heart=" + level.Split(' ')[0];
            Play(game, () => Program.Status().Contains(hearts));
            Assert.Contains(hearts + " " + level.Split(' ')[1], Program.Status());
            Assert.Equal(level.Split(' ', 3)[2], $"{spawn.ballmax} {spawn.salutemax} {spawn.seconds}");
        }
    }

    [Fact]
    public void PauseSettingsReturnResumeReplayAndEnd()
    {
        MainLogic game = Open();
        game.Pause();
        string paused = Program.Status();
        Wait(2);
        // While paused, no time passes and nothing moves, so the whole status stays the same.
        Assert.Equal(paused, Program.Status());
        Assert.Contains("paused panel=pause", paused);
        game.Setting();
        Assert.Contains("panel=settings", Program.Status());
        game.Return();
        Assert.Contains("panel=pause", Program.Status());
        game.Resume();
        Wait(1);
        Assert.Contains("music=track0 panel=none", Program.Status());
        Assert.NotEqual(paused.Split(' ')[0], Program.Status().Split(' ')[0]);

        game.LoseHeart();
        game.Pause();
        // Replay from a paused game with a heart lost resets the score to 0 and the hearts to 3,
        // and time runs again.
        game.Replay();
        Wait(1);
        Assert.Contains("score=0 hearts=3", Program.Status());
        Assert.NotEqual(Program.Status().Split(' ')[0], paused.Split(' ')[0]);
        MainLogic.Instance.End();
        Engine.Frame();
        // The start screen has no game part, so the status ends at the scene.
        Assert.EndsWith(" scene=0", Program.Status());
    }

    [Fact]
    public void MuteTogglesSurviveSceneLoads()
    {
        try {
            MainLogic game = Open();
            game.toggleMusic.isOn = false;
            game.toggleSounds.isOn = false;
            game.End();
            Engine.Frame();
            StartScene.Instance.StartGame(1);
            Engine.Frame();
            game = MainLogic.Instance;
            // The mutes set before End still hold in the new game.
            Assert.Contains("music=track0 muted", Program.Status());
            Assert.False(game.toggleMusic.isOn || game.toggleSounds.isOn);
            Transform first = Balls(game)[0];
            Assert.Equal("", Play(game, () => !first));
            game.toggleMusic.isOn = true;
            Assert.Contains("music=track0 panel", Program.Status());
        }
        finally {
            // Settings outlives the scenes and this test, so the mutes are cleared even when an
            // assertion fails.
            Settings.Instance.muteMusic = Settings.Instance.muteSounds = false;
        }
    }

    [Fact]
    public void ScoreSaturatesSpecialsIgnoreBadIndicesLevelAndHeartsStop()
    {
        MainLogic game = Open();
        // 500 times int.MaxValue is far past any int; the end panel below shows the score held at
        // 999999999999.
        for (int i = 0; i < 500; i++) game.AddScore(int.MaxValue);
        game.AddSpecialBall(-1);
        game.AddSpecialBall(2);
        // Indices -1 and 2 are ignored and only index 1 counts, giving special=0/1.
        game.AddSpecialBall(1);
        for (int i = 0; i < 4; i++) game.level.LevelUp();
        for (int i = 0; i < 3; i++) game.LoseHeart();
        Engine.Frame();
        // A heart lost after the end changes nothing that the end panel shows.
        game.LoseHeart();
        Assert.EndsWith("end: score=999999999999 level=endless special=0/1", Program.Status());
    }
}
