/*
 * Central game state reached through a lazily found singleton. It tracks lives, score, and salute
 * and special-ball counts, and it runs the pause, settings and end panels. Start reads the end
 * height, sizes the special tallies to the end-screen texts, applies level settings and loads mute
 * flags from the persistent Settings object, so one must exist. Each frame it refreshes the score
 * text, turns a fallen ball into a lost heart plus a reset or removal, and levels up whenever the
 * music changes track. Scores are capped rather than allowed to overflow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainLogic : MonoBehaviour
{
    private static MainLogic _instance;
    /// <summary>
    /// Falls back to searching the scene when read before Awake has registered an instance.
    /// </summary>
    public static MainLogic Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MainLogic>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // A second copy removes itself, so only the first registered instance is used.
            Destroy(gameObject);
        }
    }

    public Transform ball;
    public Transform flat;
    /// <summary>
    /// Must match the number of heart children, since each lost life destroys the child at the new
    /// life count.
    /// </summary>
    int life = 3;
    float endY = -10f;
    public Text scoreText;
    public Transform spawn;
    public Transform hearts;
    public Transform endPoint;
    public Transform PausePanel;
    public Transform EndPanel;

    public Text endLevel;
    public Text endScore;
    public List<Text> endSpecial;

    public Transform Settings;
    public Toggle toggleMusic;
    public Toggle toggleSounds;
    long score;
    long saluteScore;
    long[] specialScores;

    /// <summary>
    /// Scores clamp at these limits: score 999999999998 plus 5 sets exactly MAX_SCORE.
    /// </summary>
    const long MAX_SCORE = 999999999999;
    const long MAX_SALUTE = 999999999;

    public MusicManager music;
    public LevelManager level;

    bool muteSounds;
    Settings set;

    /// <summary>
    /// Last seen music track index; it starts at 0, matching the first track MusicManager plays.
    /// </summary>
    int index;
    
    // Start is called before the first frame update
    void Start()
    {
        endY = endPoint.position.y;
        // One tally per end-screen text, so special indices must stay below endSpecial.Count;
        // larger ones are ignored by AddSpecialBall.
        specialScores = new long[endSpecial.Count];
        for (int i = 0; i < specialScores.Length; i++)
            specialScores[i] = 0;
        level.startLevel();
        // Settings survives scene loads, so mute choices carry across replays and returns to the
        // menu.
        set = FindObjectOfType<Settings>();
        music.Mute(set.muteMusic);
        muteSounds = set.muteSounds;
        // Toggles show on for enabled sound, the inverse of the stored mute flags.
        toggleMusic.isOn = !set.muteMusic;
        toggleSounds.isOn = !set.muteSounds;
    }

    // Update is called once per frame
    void Update()
    {
        scoreText.text = score.ToString();
        // The check on ball is false once the ball has been destroyed after the last life.
        if (ball && ball.position.y < endY) {
            if (!muteSounds) {
                AudioSource.PlayClipAtPoint(ball.GetComponent<AudioSource>().clip, new Vector3(0, 0));
            }
            LoseHeart();
            if(life>0)
                ResetBall();
            else
                Destroy(ball.gameObject);
        }

        // A new track counts as a level-up, and the heart sprite follows the track index.
        if(index != music.GetIndex()) {
            index = music.GetIndex();
            level.ReplaceImages(index);
            level.LevelUp();
            Debug.Log("levelup");
        }
    }

    private void ResetBall() {
        Transform tmp = ball;
        // Instantiate copies the current ball, so the new one at the origin keeps the sprite it
        // had absorbed.
        ball = Instantiate(ball, new Vector3(0, 0), Quaternion.identity);
        Destroy(tmp.gameObject);
        flat.rotation = Quaternion.identity;
        flat.GetComponent<Flat>().Init();

        for (int n = spawn.childCount-1; n >= 0; --n) {
            Destroy(spawn.GetChild(n).gameObject);
        }

        // Only platform children carrying DropBall are removed; its other children stay.
        for (int n = flat.childCount-1; n >= 0; --n) {
            if (flat.GetChild(n).GetComponent<DropBall>())
                Destroy(flat.GetChild(n).gameObject);
        }
    }

    public void LoseHeart() {
        // Returns early once lives are gone, so later falls change nothing.
        if (life == 0) return;
        // Decrement first: with 3 lives, losses destroy heart child 2, then 1, then 0.
        int ind = --life;
        Destroy(hearts.GetChild(ind).gameObject);
        StartCoroutine("Water");
        if(life == 0) {
            // A timeScale of 0 freezes FixedUpdate movement and scaled-time waits until End or
            // Replay sets it back to 1.
            Time.timeScale = 0;
            music.Pause();
            endScore.text = score.ToString();
            endLevel.text = level.GetLevel();
            for (int i = 0; i < specialScores.Length; i++) {
                endSpecial[i].text = specialScores[i].ToString();
            }
            EndPanel.gameObject.SetActive(true);
        }
    }

    IEnumerator WaitLoadScene() {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Flashes the end point's sprite: hidden, shown after 0.2 s, then hidden again after a further
    /// 0.5 s.
    /// </summary>
    IEnumerator Water() {
        endPoint.GetComponent<SpriteRenderer>().enabled = false;
        yield return new WaitForSeconds(0.2f);
        endPoint.GetComponent<SpriteRenderer>().enabled = true;
        yield return new WaitForSeconds(0.5f);
        endPoint.GetComponent<SpriteRenderer>().enabled = false;
    }

    public void AddScore(int _score) {if(score + _score < MAX_SCORE)score += _score; else score = MAX_SCORE;}
    public void AddSalute() {if(saluteScore + 1 < MAX_SALUTE) saluteScore ++; else saluteScore = MAX_SALUTE;}
    public void AddSpecialBall(int _i) {
        // Negative indices, such as the -1 of ordinary balls, are ignored.
        if (_i < 0 || _i >= specialScores.Length) return;
        if (specialScores[_i] + 1 < MAX_SALUTE) specialScores[_i]++; else specialScores[_i] = MAX_SALUTE;
    }

    public float GetEndY() { return endY; }

    public void Pause() {Time.timeScale = 0; music.Pause(); PausePanel.gameObject.SetActive(true);}
    public void Resume() {Time.timeScale = 1; music.Resume(); PausePanel.gameObject.SetActive(false);}
    /// <summary>
    /// timeScale persists across scene loads, so it is restored before loading.
    /// </summary>
    public void End() {Time.timeScale = 1; SceneManager.LoadScene(0);}
    public void Replay() {Time.timeScale = 1; SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);}

    public void Setting() {Settings.gameObject.SetActive(true); PausePanel.gameObject.SetActive(false);}
    public void Return() {Settings.gameObject.SetActive(false); PausePanel.gameObject.SetActive(true);}

    /// <summary>
    /// The toggle value means enabled, so it is inverted and also written to Settings for later
    /// scenes.
    /// </summary>
    public void OnToggleMusic(bool value) { music.Mute(!value); set.muteMusic = !value; }
    public void OnToggleSounds(bool value) { muteSounds = !value; set.muteSounds = !value; }
    public bool GetMuteSounds() { return muteSounds; }
}
