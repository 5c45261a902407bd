// The host's part, done in the real game by the engine's editor and scene files: the two scenes
// and the prefabs, built in code. Sprites and clips are blank named placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The two prefabs, made once in Setup and handed to every new Spawn of scene 1.
    /// </summary>
    static Transform dropBall, saluteBall;

    /// <summary>
    /// Makes the prefabs, which must exist before the first scene load, and registers both scenes.
    /// </summary>
    public static void Setup()
    {
        // Objects made before the first load stay out of the scene list, so no frame updates them
        // and no load destroys them. Instantiate copies them into the scene.
        dropBall = Prefab("DropBall");
        saluteBall = Prefab("Salute");
        // The salute prefab has the DropBall that Prefab gives every prefab, plus a SaluteBall.
        saluteBall.gameObject.AddComponent<SaluteBall>();
        // Keyed by build index: LoadScene(0) runs StartScreen and LoadScene(1) runs Game, anew on
        // each load.
        SceneManager.builders[0] = StartScreen;
        SceneManager.builders[1] = Game;
    }

    static Transform Prefab(string tag)
    {
        // The tag equals the name, and Status prints it before each ball's position.
        GameObject g = new GameObject(tag) { tag = tag };
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<AudioSource>().clip = Clip("drop");
        g.AddComponent<Collider2D>();
        g.AddComponent<DropBall>().seconds = 1;
        return g.transform;
    }

    static void StartScreen()
    {
        new GameObject("Settings").AddComponent<Settings>();
        StartScene start = new GameObject("StartScene").AddComponent<StartScene>();
        start.salute = Make("Salute", 0, 2);
        start.play = Make("Play", 0, -2);
    }

    static void Game()
    {
        // The platform sits at y -0.5 and Rolling keeps the ball 0.5 above it, so an untilted ball
        // rests at (0,0).
        Flat flat = Make("Flat", 0, -0.5f).gameObject.AddComponent<Flat>();
        flat.touch = Make("Touch", 0, -4);
        flat.arrow = Make("Arrow", 3, -4);

        GameObject ball = Make("Ball", 0, 0).gameObject;
        ball.AddComponent<SpriteRenderer>().sprite = Art("ball");
        ball.AddComponent<AudioSource>().clip = Clip("fall");
        ball.AddComponent<Collider2D>();
        ball.AddComponent<Ball>().absorb = Clip("absorb");
        ball.AddComponent<Rolling>().platform = flat.transform;

        Spawn spawn = new GameObject("Spawn").AddComponent<Spawn>();
        spawn.prefab = dropBall;
        spawn.saluteBall = saluteBall;
        spawn.left = Make("Left", -4, 4);
        spawn.right = Make("Right", 4, 5);
        spawn.sprites = Arts("ball", 6);
        spawn.salutes = Arts("salute", 2);
        spawn.saluteSprites = Arts("special", 2);
        // Make places these in world coordinates before parenting, so on the flat at y -0.5 they
        // sit locally at (-2.5, 3.5) and (2.5, 3.5) and tilt with it.
        spawn.salutePos = new List<Transform> { Make("SaluteLeft", -2.5f, 3, flat.transform), Make("SaluteRight", 2.5f, 3, flat.transform) };

        Transform end = Make("End", 0, -5);
        end.gameObject.AddComponent<SpriteRenderer>();
        Transform hearts = Make("Hearts", 0, 0);
        // Three hearts at x 0, 1 and 2. The heart count in the status is the number of children of
        // Hearts.
        for (int i = 0; i < 3; i++) {
            Make("Heart", i, 5, hearts).gameObject.AddComponent<Image>().sprite = Art("heart0");
        }

        LevelManager level = new GameObject("LevelManager").AddComponent<LevelManager>();
        level.heartList = Arts("heart", 3);
        level.hearts = hearts;
        level.spawn = spawn;

        GameObject musicObject = new GameObject("MusicManager");
        musicObject.AddComponent<AudioSource>();
        MusicManager music = musicObject.AddComponent<MusicManager>();
        // Clips track0 to track2, each 30 s long.
        music.myMusic = Enumerable.Range(0, 3).Select(i => Clip("track" + i, 30)).ToArray();

        MainLogic logic = new GameObject("MainLogic").AddComponent<MainLogic>();
        logic.ball = ball.transform;
        logic.flat = flat.transform;
        logic.spawn = spawn.transform;
        logic.hearts = hearts;
        logic.endPoint = end;
        logic.music = music;
        logic.level = level;
        logic.scoreText = Label("Score", null);
        // Panels start inactive, and their children (the end labels and the toggles) count as
        // inactive with them.
        logic.PausePanel = Panel("PausePanel");
        logic.EndPanel = Panel("EndPanel");
        logic.endScore = Label("EndScore", logic.EndPanel);
        logic.endLevel = Label("EndLevel", logic.EndPanel);
        logic.endSpecial = new List<Text> { Label("EndSpecial0", logic.EndPanel), Label("EndSpecial1", logic.EndPanel) };
        logic.Settings = Panel("SettingsPanel");
        logic.toggleMusic = Make("Music", 0, 0, logic.Settings).gameObject.AddComponent<Toggle>();
        logic.toggleMusic.onValueChanged += logic.OnToggleMusic;
        logic.toggleSounds = Make("Sounds", 0, 0, logic.Settings).gameObject.AddComponent<Toggle>();
        logic.toggleSounds.onValueChanged += logic.OnToggleSounds;
    }

    /// <summary>
    /// The position is set while there is no parent, and the parent setter keeps the world pose, so
    /// x and y are world coordinates even with a parent.
    /// </summary>
    static Transform Make(string name, float x, float y, Transform parent = null)
    {
        Transform t = new GameObject(name).transform;
        t.position = new Vector3(x, y);
        t.parent = parent;
        return t;
    }

    static Transform Panel(string name)
    {
        Transform panel = Make(name, 0, 0);
        panel.gameObject.SetActive(false);
        return panel;
    }

    static Text Label(string name, Transform parent)
    {
        return Make(name, 0, 0, parent).gameObject.AddComponent<Text>();
    }

    static Sprite Art(string name) { return new Sprite { name = name }; }
    static List<Sprite> Arts(string name, int count) { return Enumerable.Range(0, count).Select(i => Art(name + i)).ToList(); }
    static AudioClip Clip(string name, float length = 1) { return new AudioClip { name = name, length = length }; }

    /// <summary>The platform's angle in degrees, -180 to 180.</summary>
    public static float Tilt(Transform t)
    {
        // For a turn about z only, the rotation is (0, 0, sin a/2, cos a/2), so twice atan2(z, w)
        // gives a: 30 degrees gives z = sin 15 and w = cos 15. Doubling can pass 180 degrees, so a
        // result of 350 wraps to -10.
        double degrees = 2 * Math.Atan2(t.rotation.z, t.rotation.w) * 180 / Math.PI;
        return (float)(degrees > 180 ? degrees - 360 : degrees < -180 ? degrees + 360 : degrees);
    }
}

/// <summary>
/// The host's physics, kept to the ball: each fixed step it rolls along the platform's top by
/// -sin(tilt) x 0.1 while within the half length 3; past an end it falls 0.1 a step.
/// </summary>
public class Rolling : MonoBehaviour
{
    public Transform platform;

    void FixedUpdate()
    {
        Quaternion tilt = platform.rotation;
        // The ball's offset in the platform's own frame: x runs along its top and y points above
        // it.
        Vector3 local = Quaternion.Inverse(tilt) * (transform.position - platform.position);
        // A positive tilt raises the right end and moves the ball left: at 10 degrees, x drops by
        // sin 10 x 0.1, about 0.017, each step.
        float along = local.x - (float)Math.Sin(Scenes.Tilt(platform) * Math.PI / 180) * 0.1f;
        // The ball counts as on top only within 0.05 of the height 0.5 and inside the ends. Once
        // it leaves that band, it keeps falling unless something moves it back.
        if (Math.Abs(local.y - 0.5f) < 0.05f && Math.Abs(along) <= 3) {
            transform.position = platform.position + tilt * new Vector3(along, 0.5f);
        }
        else {
            transform.position = transform.position - new Vector3(0, 0.1f);
        }
    }
}
