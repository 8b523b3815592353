// The tests' helper: a fresh world on the example's host (which builds the scenes), frame stepping,
// clicks, starting a mini-game or the board, and a raw-socket peer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    // A fresh world whose main menu has loaded (GameSettings awake); saved runs before it loads.
    public static void New(Action saved = null)
    {
        Host.Start();
        if (saved != null) saved();
        Chest.rng = Gate.rng = -1;
        Engine.Step();
    }

    // Steps frames until done() holds, failing after seconds of game time.
    public static void Until(Func<bool> done, float seconds = 30)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i * Engine.FrameTime < seconds, "timed out");
            Engine.Step();
        }
    }

    // Clicks the middle of the screen (the help image), or where the main camera shows a point, and steps a frame.
    public static void Click()
    {
        Input.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        Engine.Step();
    }

    public static void Click(Vector3 at)
    {
        Camera c = Camera.main;
        Vector3 p = at - c.transform.position;
        float h = c.orthographicSize, w = h * Screen.width / Screen.height;
        Input.Click(new Vector3((p.x / w + 1) * Screen.width / 2, (p.y / h + 1) * Screen.height / 2, 0));
        Engine.Step();
    }

    // Starts the mini-game scene as the main menu does, for level "Level1", and dismisses its help.
    public static void Play(string miniGame, params int[] humans)
    {
        for (int i = 0; i < 4; i++) GameSettings.Instance.pawns[i].GetComponent<Pawn>().isHuman = humans.Contains(i);
        GameSettings.Instance.selectedLevel = "Level1";
        GameSettings.Instance.miniGameLevel = miniGame;
        SceneManager.LoadScene(miniGame);
        Engine.Step();
        Click();
    }

    public static Pawn Pawn(int i) { return GameMode.allPawns[i]; }

    // Loads the board as a level is started, with the first humans pawns human, and dismisses help.
    public static void Load(int humans = 0)
    {
        GameSettings.numOfPlayers = humans;
        GameSettings.Instance.selectedLevel = "Level1";
        GameSettings.Instance.StartGame();
        Engine.Step();
        Click();
        Click();
    }

    // Loads the dice of the roll under way with this sum.
    public static void Dice(int sum) { Board.mode.diceNumbers = new List<int> { sum }; }
}

// Another client of the server stand-in, on a raw socket; it keeps the frames it receives. Also
// opens the lobby on a server started here.
public class Peer
{
    Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
    public List<string> got = new List<string>();

    // The test runs the game loop on a pool thread; socket completions need other pool threads free.
    static Peer() { ThreadPool.SetMinThreads(8, 8); }

    public Peer(GameServer server) { socket.Connect("127.0.0.1", server.Port); }

    // Starts a server here and opens the lobby, which connects to it.
    public static GameServer OpenLobby()
    {
        server = new GameServer(0);
        server.Start();
        NetworkManager.Instance.serverPort = server.Port;
        SceneManager.LoadScene("Lobby");
        return server;
    }

    public void Send(string json)
    {
        byte[] frame = Enumerable.Repeat((byte)' ', 272).ToArray();
        Encoding.UTF8.GetBytes(json).CopyTo(frame, 0);
        socket.Send(frame);
    }

    // Steps frames (letting the sockets work) until a frame holding text has come.
    public void Wait(string text)
    {
        World.Until(() =>
        {
            Thread.Sleep(2);
            while (socket.Available >= 272)
            {
                byte[] frame = new byte[272];
                for (int n = 0; n < 272;) n += socket.Receive(frame, n, 272 - n, SocketFlags.None);
                got.Add(Encoding.UTF8.GetString(frame).Trim());
            }
            return got.Any(f => f.Contains(text));
        });
    }

    public static void Until(Func<bool> done) { World.Until(() => { Thread.Sleep(2); return done(); }); }

    public static void Run(float seconds)
    {
        float end = Time.time + seconds;
        Until(() => Time.time >= end);
    }

    public static GameServer server;

    // This game hosting the board online with one peer, whose pawn is the second.
    public static Peer Online(Action before = null)
    {
        World.New();
        if (before != null) before();
        OpenLobby();
        Until(() => lobby && lobby.waitingObj.activeSelf);
        Peer peer = new Peer(server);
        Until(() => lobby.hostSettings.activeSelf);
        lobby.Play("Level1");
        peer.Wait("lvl");
        Engine.Step();
        return peer;
    }

    public static void Close()
    {
        NetworkManager.Instance.Disconnect();
        server.Stop();
    }
}
