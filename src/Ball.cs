/*
 * Handles the player ball touching trigger colliders. A falling ball tagged DropBall is absorbed:
 * its score and special index go to the shared game logic, and its sprite passes to this ball. A
 * Salute object adds score and a salute count, then recentres the ball and platform and makes the
 * spawner start its salute sequence.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

    public AudioClip absorb;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.tag == "DropBall") {
            MainLogic.Instance.AddScore(collider.GetComponent<DropBall>().score);
            // Ordinary balls carry index -1, which AddSpecialBall ignores, so only balls placed by
            // the salute sequence raise a special tally.
            MainLogic.Instance.AddSpecialBall(collider.GetComponent<DropBall>().GetSpecialIndex());
            // The ball takes on the absorbed ball's look, so the last ball caught decides its
            // sprite.
            GetComponent<SpriteRenderer>().sprite = collider.transform.GetComponent<SpriteRenderer>().sprite;
            Destroy(collider.gameObject);
            if (!MainLogic.Instance.GetMuteSounds()) {
                AudioSource.PlayClipAtPoint(absorb, new Vector3(0, 0));
            }
        }

        if(collider.gameObject.tag == "Salute") {
            if (!MainLogic.Instance.GetMuteSounds()) {
                AudioSource.PlayClipAtPoint(absorb, new Vector3(0, 0));
            }
            MainLogic.Instance.AddScore(collider.GetComponent<DropBall>().score);
            Destroy(collider.gameObject);
            MainLogic.Instance.AddSalute();

            // Ball and platform are reset to the origin and made level before the salute balls are
            // placed on the platform.
            transform.rotation = Quaternion.identity;
            transform.position = new Vector3(0, 0, 0);
            MainLogic.Instance.flat.rotation = Quaternion.identity;

            MainLogic.Instance.spawn.GetComponent<Spawn>().Salute();
        }
    }
}
