/*
 * Boot tests check how the game starts up. With empty prefs, the defaults are English, full music
 * and effects volume, a disconnected NetworkManager, four owned pawns and a star counter reading
 * "00". With seeded prefs, the saved values are read back. Loading MainMenu a second time keeps
 * the original GameSettings and NetworkManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstLaunchSetsDefaultsCreatesNetworkManagerAndLoadsOwnedPawns()
    {
        World.New();
        Assert.Equal(0, (int)GameSettings.language);
        Assert.Equal(1f, GameSettings.musicVolume);
        Assert.Equal(1f, PlayerPrefs.GetFloat(GameSettings.SFX_KEY));
        Assert.True(NetworkManager.Instance);
        Assert.False(NetworkManager.connected);
        Assert.Equal(4, GameSettings.Instance.pawns.Count);
        Assert.All(GameSettings.Instance.GetPawnList(), p => Assert.True(p.owner));
        // A star count of zero is shown padded to two digits.
        Assert.Equal("00", GameObject.Find("Stars").GetComponent<Text>().text);
    }

    [Fact]
    public void SavedSettingsLoadAndASecondGameSettingsDestroysItself()
    {
        // The values asserted below are only the ones written here, so the callback must take
        // effect before GameSettings reads its prefs.
        World.New(() =>
        {
            PlayerPrefs.SetInt(GameSettings.LANGUAGE_KEY, 1);
            PlayerPrefs.SetFloat(GameSettings.MUSIC_KEY, 0.5f);
            PlayerPrefs.SetFloat(GameSettings.SFX_KEY, 0.25f);
            PlayerPrefs.SetInt(GameSettings.STAR_COUNT_KEY, 7);
        });
        Assert.Equal(Language.Arabic, GameSettings.language);
        Assert.Equal(0.5f, GameSettings.musicVolume);
        Assert.Equal(0.25f, GameSettings.SFXVolume);
        Assert.Equal(7, GameSettings.starCount);
        Assert.Equal("07", GameObject.Find("Stars").GetComponent<Text>().text);

        GameSettings first = GameSettings.Instance;
        NetworkManager network = NetworkManager.Instance;
        SceneManager.LoadScene("MainMenu");
        // One step lets the reloaded scene start. The test then expects exactly one GameSettings,
        // the first one, so the new copy must remove itself and leave the network instance
        // untouched.
        Engine.Step();
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<GameSettings>()));
        Assert.Same(network, NetworkManager.Instance);
    }
}
