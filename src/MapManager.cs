using UnityEngine;

/// <summary>
/// Level-select map: holds the star sprites the level buttons show and starts a chosen level.
/// </summary>
public class MapManager : MonoBehaviour
{
    /// <summary>
    /// One sprite per saved star count, 0 to 3.
    /// </summary>
    public Sprite[] star;

    /// <summary>
    /// Selects the level and starts its mini-game, as the main menu does.
    /// </summary>
    public void LoadLevel(string levelName)
    {
        MainMenu.Instance.SelectLevel(levelName);
        MainMenu.Instance.StartGame();
    }
}
