/*
 * Drives one falling ball. After a delay of seconds it starts moving down each physics step. If it
 * sinks below the end height from MainLogic, it costs a heart, plays its drop sound and is removed
 * shortly after. A special index, -1 by default, marks balls placed by the salute sequence, so
 * that catching them counts toward a special tally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropBall : MonoBehaviour
{

    public int seconds;
    public int score = 5;
    public bool start;
    /// <summary>
    /// Set once the ball passes the end height, so the heart is lost only once while the short
    /// removal delay runs.
    /// </summary>
    bool dropped;
    AudioClip dropSound;

    private int saluteIndex = -1;


    // Start is called before the first frame update
    void Start()
    {
        dropSound = GetComponent<AudioSource>().clip;
        StartCoroutine("WaitDrop");
    }

    void FixedUpdate()
    {
        if (start && !dropped) {
            // Moves 0.01 units per fixed step, which at Unity's default 0.02 s step is 0.5 units
            // per second.
            transform.Translate(0, -0.01f, 0);
            if (transform.position.y < MainLogic.Instance.GetEndY()) {
                MainLogic.Instance.LoseHeart();
                dropped = true;
                if (!MainLogic.Instance.GetMuteSounds()) {
                    AudioSource.PlayClipAtPoint(dropSound, new Vector3(0, 0));
                }
                StartCoroutine("WaitDestroy");
            }
        }
    }

    IEnumerator WaitDestroy(){
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }

    IEnumerator WaitDrop() {
        yield return new WaitForSeconds(seconds);
        start = true;
        // Reparenting under the spawner lets Spawn.Salute pause the ball and ResetBall clear it,
        // even when it started on the platform.
        transform.parent = MainLogic.Instance.spawn;
    }

    public int GetSpecialIndex() { return saluteIndex; }
    public void SetSpecialIndex(int _i) {saluteIndex = _i; }
}
