/*
 * Keeps the music and sound mute flags in one object that survives scene loads. A second copy,
 * such as one met when its scene is loaded again, destroys itself, so the first one's flags
 * persist.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Settings : MonoBehaviour
{
    private static Settings _instance;
    public static Settings Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Settings>();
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

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Read by MainLogic at start and written by its toggle handlers.
    /// </summary>
    public bool muteMusic, muteSounds;
}
