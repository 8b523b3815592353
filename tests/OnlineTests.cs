using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void TheHostWaitsSeesOptionsWithAPeerLocksTheRoomAndStartsTheLevelForAll()
    {
        World.New();
        GameServer server = Peer.OpenLobby();
        try
        {
            // The lobby starts with eight children; the peer's arrival adds a ninth.
            Peer.Until(() => Host.lobby && Host.lobby.transform.childCount == 8);
            Lobby lobby = Host.lobby;
            Assert.True(lobby.waitingObj.activeSelf);
            Assert.False(lobby.hostSettings.activeSelf);
            // Alone in the room, this game owns only the first pawn.
            Assert.True(GameSettings.Instance.pawns[0].GetComponent<Pawn>().owner);
            Assert.False(GameSettings.Instance.pawns[1].GetComponent<Pawn>().owner);

            Peer peer = new Peer(server);
            // A second player in the room swaps the waiting banner for the host's options.
            Peer.Until(() => lobby.hostSettings.activeSelf);
            Engine.Step();
            Assert.False(lobby.waitingObj.activeSelf);
            Assert.Equal(9, lobby.transform.childCount);
            // After five seconds the peer's figure, the ninth child, has walked to within 1.5 of
            // the second spawn point.
            Engine.Run(5);
            Assert.True(Vector3.Distance(lobby.transform.GetChild(8).position, lobby.spawnPoints[1].position) < 1.5f);

            // Starting the level sends the peer a target-6 frame naming the level; the host loads
            // it one frame later with two pawns, owning only the first.
            lobby.Play("Level1");
            peer.Wait("lvl");
            Assert.Contains("\"tar\":6", peer.got.Last());
            Assert.Contains("\"lvl\":\"Level1\"", peer.got.Last());
            Engine.Step();
            Assert.Equal("Level1", SceneManager.activeScene);
            Assert.Equal(2, GameMode.pawns.Count);
            Assert.True(GameMode.pawns[0].owner && !GameMode.pawns[1].owner);
        }
        finally
        {
            // Runs even when an assertion fails, so no connection or server outlives the test.
            NetworkManager.Instance.Disconnect();
            server.Stop();
        }
    }
}

public class JoinTests
{
    [Fact]
    public void AJoinerTakesTheNextSlotAndLoadsTheHostsLevel()
    {
        World.New();
        // Port 0 here; the game is pointed at server.Port, whatever it turns out to be.
        GameServer server = new GameServer(0);
        server.Start();
        // The raw peer connects first, so it is the host and the game joins as the second player.
        Peer host = new Peer(server);
        try
        {
            NetworkManager.Instance.serverPort = server.Port;
            SceneManager.LoadScene("Lobby");
            host.Wait("\"rc\":2");
            Peer.Until(() => Host.lobby && Host.lobby.transform.childCount == 9);
            Assert.False(Host.lobby.waitingObj.activeSelf);
            // As joiner the game owns the second pawn, not the first.
            Assert.False(GameSettings.Instance.pawns[0].GetComponent<Pawn>().owner);
            Assert.True(GameSettings.Instance.pawns[1].GetComponent<Pawn>().owner);
            // The peer sends the same level frame the host test expects the host to send.
            host.Send("{\"d\":3,\"tar\":6,\"lvl\":\"Level1\"}");
            Peer.Until(() => SceneManager.activeScene == "Level1");
            Engine.Step();
            Assert.Equal(new[] { false, true }, GameMode.pawns.Select(p => p.owner));
        }
        finally
        {
            NetworkManager.Instance.Disconnect();
            server.Stop();
        }
    }
}

public class LeaveTests
{
    [Fact]
    public void EscapeInTheLobbyDisconnectsAndTheNextLobbyOrOfflineBoardOwnsOnlyItsOwnPawns()
    {
        World.New();
        GameServer server = Peer.OpenLobby();
        try
        {
            Peer.Until(() => Host.lobby && Host.lobby.waitingObj.activeSelf);
            new Peer(server);
            Peer.Until(() => Host.lobby.hostSettings.activeSelf);
            // Escape in the lobby returns to the main menu and drops the connection within two
            // frames.
            Input.Press(KeyCode.Escape);
            Engine.Step(2);
            Assert.Equal("MainMenu", SceneManager.activeScene);
            Assert.False(NetworkManager.connected);
            // The earlier peer is still in the room, so the reopened lobby joins as second player
            // and owns only the second pawn.
            SceneManager.LoadScene("Lobby");
            Peer.Until(() => Host.lobby && Host.lobby.transform.childCount == 9);
            Assert.Equal(new[] { false, true, false, false }, GameSettings.Instance.GetPawnList().Select(p => p.owner));
            // Leaving and loading the offline board gives all four pawns back to this game, and a
            // roll of 3 passes the turn as usual.
            Host.lobby.Back();
            World.Load();
            Assert.Equal(4, GameMode.pawns.Count(p => p.owner));
            World.Dice(3);
            World.Until(() => Board.mode.currTurn == 1);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void WithNoServerOrAFailedReplyTheLobbyBreaksBackToTheMenuWithTheReason()
    {
        World.New();
        // Stopping the server right after opening the lobby makes the connection fail while every
        // pawn stays owned.
        Peer.OpenLobby().Stop();
        Engine.Step();
        Assert.False(NetworkManager.connected);
        Assert.All(GameSettings.Instance.GetPawnList(), p => Assert.True(p.owner));
        // The reason is shown one frame after the menu loads.
        World.Until(() => SceneManager.activeScene == "MainMenu");
        Engine.Step();
        Assert.Equal("Lost the connection to the server", MainMenu.Instance.errorMessage.messageText.text);

        SceneManager.LoadScene("Lobby");
        Engine.Step();
        // A type-1 reply with s 0, broadcast as if it came from the server, is taken as failed and
        // sends the game back with a different reason.
        NetworkMessage.BroadcastObject(new JSONObject("{\"d\":2,\"ty\":1,\"s\":0}"));
        Engine.Step(2);
        Assert.Equal("MainMenu", SceneManager.activeScene);
        Assert.Equal("Can't reach the server", MainMenu.Instance.errorMessage.messageText.text);
    }
}

public class ReplicationTests
{
    [Fact]
    public void OwnRollsAndPicksAreSentAndAPeersDiceItemsChestAndOpponentAreReplayed()
    {
        Peer peer = null;
        try
        {
            // Runs before the lobby: the peer's pawn, the second, gets an OpponentBackwards and a
            // RollAgain item.
            peer = Peer.Online(() => Board.Give(1, Board.Item<OpponentBackwards>(), Board.Item<RollAgain>()));
            Board.Gate(4, 5);
            Board.Gate(10, 11);
            Chest chest = Board.Chest(7, Board.Item<RollAgain>());
            GameMode mode = Board.mode;
            Pawn mine = World.Pawn(0), theirs = World.Pawn(1);
            // This game's own roll is sent as rolt 1 for pawn 0, then its sum as a target-4 frame.
            Board.roll.onClick.Invoke();
            peer.Wait("\"rolt\":1,\"pawn\":0");
            World.Dice(4);
            peer.Wait("\"tar\":4");
            Peer.Until(() => mode.currTurn == 1);
            // The peer's turn follows, so the roll button is hidden.
            Assert.Equal(11, mine.followSpline.currPoint);
            Assert.False(Board.roll.gameObject.activeInHierarchy);

            // A target-8 frame from the peer makes its pawn use one of its two items.
            peer.Send("{\"d\":3,\"tar\":8,\"nums\":[1,1]}");
            Peer.Until(() => theirs.items.Count == 1);
            Peer.Run(2.5f);
            peer.Send("{\"d\":3,\"tar\":3,\"rolt\":2,\"pawn\":1,\"nums\":[2,2]}");
            Peer.Run(4);
            Assert.Equal(0, theirs.followSpline.currPoint);
            peer.Send("{\"d\":3,\"tar\":3,\"rolt\":2,\"pawn\":1,\"nums\":[1,2]}");
            // Landing on point 7 opens the chest for the peer's pawn.
            Peer.Until(() => theirs.followSpline.currPoint == 7);
            Assert.True(chest.GetComponent<FCMain>().opened);
            Peer.Run(2);
            Assert.Single(theirs.items);
            peer.Send("{\"d\":3,\"tar\":2,\"nums\":[0]}");
            Peer.Until(() => mode.currTurn == 0);
            Assert.Equal(2, theirs.items.Count);

            Board.roll.onClick.Invoke();
            World.Dice(2);
            Peer.Until(() => mode.currTurn == 1);
            peer.Send("{\"d\":3,\"tar\":8,\"nums\":[1,0]}");
            Peer.Until(() => theirs.items.Count == 1);
            Peer.Run(2.5f);
            // The peer's OpponentBackwards picks opponent 0 and a roll for pawn 0 follows; this
            // game's pawn ends on point 11 again.
            peer.Send("{\"d\":3,\"tar\":8,\"opo\":0}");
            peer.Send("{\"d\":3,\"tar\":3,\"rolt\":1,\"pawn\":0,\"nums\":[1,1]}");
            Peer.Until(() => mode.currTurn == 0);
            Assert.Equal(11, mine.followSpline.currPoint);
        }
        finally
        {
            Peer.Close();
        }
    }
}

public class ChatAndLossTests
{
    [Fact]
    public void ChatSendsShapedLinesShowsPeersLinesAndFlashesUntilOpened()
    {
        Peer peer = Peer.Online();
        try
        {
            Chat chat = null;
            Engine.Build(() =>
            {
                // The chat is built by hand with each child it reads.
                chat = new GameObject("Chat", typeof(Animator)).AddComponent<Chat>();
                chat.anim = chat.GetComponent<Animator>();
                chat.text = Host.Child<Text>(chat, "text");
                chat.inputText = Host.Child<Text>(chat, "input");
                chat.inputField = Host.Child<InputField>(chat, "field");
                chat.bg = Host.Child<Image>(chat, "bg");
            });
            Engine.Step();
            Assert.True(chat.gameObject.activeSelf);
            // Sending with no message must send nothing: only one chat frame reaches the peer.
            chat.Send();
            // The message goes out and into the log shaped for display, after the player's name,
            // so the expected escapes differ from the typed ones.
            chat.message = "\u0633\u0644\u0627\u0645";
            chat.Send();
            peer.Wait("chat");
            Assert.Contains("\"chat\":\" Player 1: \uFEE1\uFEFC\uFEB3\",\"tar\":1", peer.got.Last());
            Assert.Single(peer.got, f => f.Contains("chat"));
            Assert.Equal(" Player 1: \uFEE1\uFEFC\uFEB3\r\n", chat.text.text);
            // A line from the peer flashes the background until the chat is opened, which restores
            // white.
            peer.Send("{\"d\":3,\"tar\":1,\"chat\":\"hi\"}");
            Peer.Until(() => chat.text.text.EndsWith("hi \r\n"));
            Peer.Run(0.5f);
            Assert.NotEqual(Color.white, chat.bg.color);
            chat.ToggleContent();
            Engine.Step(2);
            Assert.Equal(Color.white, chat.bg.color);
        }
        finally
        {
            Peer.Close();
        }
        // Offline a Chat does not stay: its object can no longer be found one frame later.
        Engine.Build(() => new GameObject("offline").AddComponent<Chat>());
        Engine.Step();
        Assert.Null(GameObject.Find("offline"));
    }

    [Fact]
    public void WhenTheServerStopsAnsweringTheGameBreaksWithTheReason()
    {
        World.New();
        GameServer server = Peer.OpenLobby();
        Peer.Until(() => Host.lobby && Host.lobby.waitingObj.activeSelf);
        // Stopping the server while the lobby waits sends the game to the menu; the reason shows
        // one frame after.
        server.Stop();
        Peer.Until(() => SceneManager.activeScene == "MainMenu");
        Assert.False(NetworkManager.connected);
        Engine.Step();
        Assert.Equal("Lost the connection to the server", MainMenu.Instance.errorMessage.messageText.text);
    }

    [Fact]
    public void AnOnlineGameOverStopsTheAliveTestDisconnectsAndGivesNoStars()
    {
        Peer peer = Peer.Online();
        try
        {
            // Game over sends a target-7 frame, loads GameOver, disconnects, gives all four pawns
            // back and grants no stars.
            Board.mode.GameOver();
            peer.Wait("\"tar\":7");
            Engine.Step(2);
            Assert.Equal("GameOver", SceneManager.activeScene);
            Assert.False(NetworkManager.connected);
            Assert.Equal(4, GameSettings.Instance.GetPawnList().Count(p => p.owner));
            Assert.Equal(0, PlayerPrefs.GetInt(GameSettings.STAR_COUNT_KEY));
            // Twelve seconds later the scene is still GameOver, so no lost-connection check fires
            // after the disconnect.
            Peer.Run(12);
            Assert.Equal("GameOver", SceneManager.activeScene);
            Assert.True(Host.win.GameOverObjOnline.activeSelf);
        }
        finally
        {
            Peer.Close();
        }
    }
}

public class DispatchTests
{
    class Listener { public int got; public void OnReceive(JSONObject obj) { got++; } }

    [Fact]
    public void AHandlerShiftedToTheFrontByAnUnbindStillGetsTheMessage()
    {
        World.New();
        Listener gone = new Listener(), kept = new Listener();
        NetworkManager.BindReceive(MessageTarget.Chat, gone.OnReceive);
        NetworkManager.BindReceive(MessageTarget.Chat, kept.OnReceive);
        // Removing the first handler moves the second into its slot; it must still be called once,
        // and only it stays bound.
        NetworkManager.UnBindReceive(gone, "OnReceive");
        NetworkMessage.BroadcastObject(new JSONObject("{\"d\":3,\"pl\":{\"tar\":1}}"));
        Assert.Equal(1, kept.got);
        Assert.Single(NetworkManager.Instance.clientEvents);
    }
}
