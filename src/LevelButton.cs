/*
 * Shows a level's saved star count as the button sprite. When pressed, it records the world and
 * level in GameSettings before loading the level through MapManager.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LevelButton : MonoBehaviour
{

    public MapManager manager;

    public string levelName;

    public int world;
    public int level;

    Image image;

    // Use this for initialization
    void Start()
    {
        // GetInt gives 0 for a missing key, so an unplayed level shows star[0]. For example, world
        // 2, level 3 reads the key "level23".
        int stars = PlayerPrefs.GetInt("level" + world + level);
        image = GetComponent<Image>();
        image.sprite = manager.star[stars];
    }

    public void LoadLevel()
    {
        GameSettings.selectedLevelLevel = level;
        GameSettings.selectedLevelWorld = world;
        manager.LoadLevel(levelName);
    }
}
