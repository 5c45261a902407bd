/*
 * Spawns falling balls at random points between the left and right markers. It makes one at Start,
 * then one whenever more than 5 seconds pass, with a sprite from the first ballmax sprites. After
 * 20 seconds without a salute, each spawn has a 10% chance to be a salute object instead. Salute
 * places two special balls on the platform and pauses spawning and current balls for seconds.
 * LevelManager sets ballmax, salutemax and seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawn : MonoBehaviour
{
    public Transform prefab;

    public Transform left;
    public Transform right;

    public List<Sprite> sprites;
    public Transform saluteBall;
    public List<Sprite> salutes;


    public int seconds;

    public int ballmax = 4;
    public int salutemax = 1;
    /// <summary>
    /// Cleared during a salute, so Update neither counts time nor spawns.
    /// </summary>
    bool spawning = true;


    float timespend;

    float x_min;
    float x_max;
    float y_min;
    float y_max;

    float saluteTime;

    public List<Transform> salutePos;
    public List<Sprite> saluteSprites;

    // Start is called before the first frame update
    void Start()
    {
        x_min = left.position.x;
        x_max = right.position.x;
        y_min = left.position.y;
        y_max = right.position.y;

        // The markers act as opposite corners: left gives the minimum x and y, right the maximum.
        float rndX = Random.Range(x_min, x_max), rndY = Random.Range(y_min, y_max);

        Transform obj = Instantiate(prefab, new Vector3(rndX, rndY), Quaternion.identity);
        obj.parent = transform;

        // Integer Random.Range excludes the top, so with ballmax 4 and at least 4 sprites the
        // index is 0 to 3.
        int sRnd = Random.Range(0, Mathf.Min(ballmax, sprites.Count));
        obj.GetComponent<SpriteRenderer>().sprite = sprites[sRnd];
    }

    // Update is called once per frame
    void Update()
    {
        if (!spawning) return;
        timespend += Time.deltaTime;
        saluteTime += Time.deltaTime;
        if (timespend > 5) {
            float rndOp = Random.Range(0f, 1f);
            float rndX = Random.Range(x_min, x_max), rndY = Random.Range(y_min, y_max);
            // A salute needs rndOp of at least 0.9 and 20 seconds since the last one; otherwise a
            // normal ball is made.
            if (rndOp < 0.9f || saluteTime < 20) {
                Transform obj = Instantiate(prefab, new Vector3(rndX, rndY), Quaternion.identity);
                obj.parent = transform;

                int sRnd = Random.Range(0, Mathf.Min(ballmax, sprites.Count));
                obj.GetComponent<SpriteRenderer>().sprite = sprites[sRnd];
            }
            else {
                Transform obj = Instantiate(saluteBall, new Vector3(rndX, rndY), Quaternion.identity);
                obj.parent = transform;

                int sRnd = Random.Range(0, Mathf.Min(salutemax, salutes.Count));
                obj.GetComponent<SpriteRenderer>().sprite = salutes[sRnd];

                // Resetting saluteTime enforces the 20-second gap before the next salute.
                saluteTime = 0;
            }
            timespend = 0;
        }
    }

    public void Salute() {
        // rnd is 0 or 1, so both salute positions get a ball, in random order.
        int rnd = Random.Range(0, 2);

        saluteSpawn(rnd);
        saluteSpawn(1 - rnd);
        spawning = false;
        // Only children of the spawner are paused; the salute balls sit under the platform and run
        // on their own timers.
        foreach (DropBall c in transform.GetComponentsInChildren<DropBall>()) {
            c.start = false;
        }
        // Starting by name passes seconds as the coroutine's single argument.
        StartCoroutine("waitforseconds", seconds);
    }

    void saluteSpawn(int i) {
        Transform tran = Instantiate(prefab, salutePos[i].position, Quaternion.identity);
        tran.parent = MainLogic.Instance.flat;
        tran.localRotation = Quaternion.identity;
        tran.GetComponent<SpriteRenderer>().sprite = saluteSprites[i];
        // Their drop delay equals the pause length, and once it ends WaitDrop moves them under the
        // spawner.
        tran.GetComponent<DropBall>().seconds = seconds;
        // Index i links each special ball to one special tally in MainLogic.
        tran.GetComponent<DropBall>().SetSpecialIndex(i);
        tran.GetComponent<DropBall>().score = 15;
    }
    
    IEnumerator waitSpawn(int i) {
        yield return new WaitForSeconds(3f);

        saluteSpawn(i);
    } 

    IEnumerator waitforseconds(int _sec) {
        yield return new WaitForSeconds(_sec);

        spawning = true;

        // Restarts every ball under the spawner at this moment.
        foreach (DropBall c in transform.GetComponentsInChildren<DropBall>()) {
            c.start = true;
        }
    }
}
