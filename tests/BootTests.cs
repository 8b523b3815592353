using UnityEngine;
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
        Assert.Equal(0, GameSettings.numOfPlayers);
    }
}
