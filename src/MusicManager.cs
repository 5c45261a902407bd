/*
 * Plays the tracks in myMusic in a repeating cycle. It counts play time itself and switches once
 * that exceeds the current clip's length. The track index it exposes is what MainLogic watches to
 * trigger level-ups.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioClip[] myMusic;
    AudioSource myAudio;

    int index;
    bool pause;

    float playtime;

    void Awake()
    {
        myAudio = GetComponent<AudioSource>();
        // Starts track 0 in Awake, so music is already playing before other objects' Start runs.
        myAudio.clip = myMusic[index];
        myAudio.Play();
    }

    // Update is called once per frame
    void Update()
    {
        // Time.deltaTime is scaled, so at timeScale 0 the counter stops along with the paused
        // audio.
        playtime += Time.deltaTime;
        if (playtime > myAudio.clip.length) {
            playNextMusic();
            playtime = 0;
        }
    }

    void playNextMusic() {
        index ++;
        // Wraps to 0 after the last track, which MainLogic also sees as a change of track.
        if (index >= myMusic.Length) index = 0;
        myAudio.clip = myMusic[index];
        myAudio.Play();
    }

    void playRandomMusic() {
        myAudio.clip = myMusic[Random.Range(0, myMusic.Length)];
        myAudio.Play();
    }

    public int GetIndex() { return index; }

    public void Pause() { myAudio.Pause(); pause = true; }
    public void Resume() { myAudio.Play(); pause = false; }

    public void Mute(bool _mute) { myAudio.mute = _mute; }
}
