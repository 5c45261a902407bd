/*
 * Holds per-level spawner settings: how many ball sprites and salute sprites may be chosen, and
 * the salute pause in seconds. It copies the current level's values into Spawn on start and on
 * each level-up. It also swaps the heart icons' sprite and names the level for the end screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public List<Sprite> heartList;

    /// <summary>
    /// Indexed by currentLevel from 0 to maxLevel, so each array needs maxLevel + 1 entries.
    /// </summary>
    int[] ballmax = {4, 6, 6};
    int[] salutemax = {1, 2, 2};
    int[] seconds = {10, 7, 5};

    int maxLevel = 2;
    int currentLevel = 0;
    public Transform hearts;
    public Spawn spawn;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void startLevel() {
        spawn.ballmax = ballmax[currentLevel];
        spawn.salutemax = salutemax[currentLevel];
        spawn.seconds = seconds[currentLevel];
    }

    public void LevelUp() {
        // The level stops rising at maxLevel: from level 1 one call gives 2, and further calls
        // stay at 2.
        currentLevel = Mathf.Min(++currentLevel, maxLevel);
        spawn.ballmax = ballmax[currentLevel];
        spawn.salutemax = salutemax[currentLevel];
        spawn.seconds = seconds[currentLevel];
        Debug.Log(currentLevel);
    }

    /// <summary>
    /// index must be a valid heartList position; MainLogic passes the music track index.
    /// </summary>
    public void ReplaceImages(int index) {
        Image[] images = hearts.GetComponentsInChildren<Image>();
        foreach (Image i in images) {
            i.sprite = heartList[index];
        }
    }

    /// <summary>
    /// Levels show as 1-based numbers, and the last one shows as endless.
    /// </summary>
    public string GetLevel() { if (currentLevel == maxLevel) return "endless"; else return (currentLevel + 1).ToString(); }
}
