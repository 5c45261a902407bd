/*
 * Drives the menu. StartGame loads the scene with the given build index, and each frame the salute
 * and play transforms swing on a shared sine wave. A second instance in the same scene destroys
 * itself.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartScene : MonoBehaviour
{
    private static StartScene _instance;
    public static StartScene Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<StartScene>();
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
            Destroy(gameObject);
        }
    }

    public void StartGame(int num) {
        SceneManager.LoadScene(num);
    }

    public Transform salute;
    public Transform play;

    // Update is called once per frame
    void Update()
    {
        // The sine runs between -1 and 1 with a period of about 3.14 seconds, so salute turns up
        // to 30 degrees about y and play up to 10 degrees about z.
        float rotateDegree = Mathf.Sin(Time.time*2);
        salute.eulerAngles = new Vector3(0f, rotateDegree * 30, 0f);
        play.eulerAngles = new Vector3(0f, 0f, rotateDegree * 10);
    }
}
