// The tests' scene-building helper: a fresh world on the example's host, the scenes the game loads
// (the board "Level1" and "GameOver"), and frame stepping.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NKH.MiniSplineInternal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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
        Gate.gates.Clear();
        Chest.rng = Gate.rng = -1;
        Board.points = 30;
        Board.fork = null;
        Engine.scenes["Level1"] = Board.Build;
        Engine.scenes["GameOver"] = BuildGameOver;
        Engine.scenes["Cups"] = MiniGames.CupsScene;
        Engine.scenes["Race"] = MiniGames.RaceScene;
        Engine.scenes["Maze"] = MiniGames.MazeScene;
        Engine.scenes["Lobby"] = Peer.LobbyScene;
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

    public static Collider Box(string name, Vector3 center, Vector3 size, bool trigger = false)
    {
        Collider c = new GameObject(name, typeof(Collider)).GetComponent<Collider>();
        c.transform.position = center;
        c.size = size;
        c.isTrigger = trigger;
        return c;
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

    public static WinScene win;

    static void BuildGameOver()
    {
        win = new GameObject("WinScene", typeof(AudioSource)).AddComponent<WinScene>();
        win.spawnPoint = Enumerable.Range(0, 4).Select(i => Child(win.transform, "spot" + i)).ToArray();
        for (int i = 0; i < 4; i++) win.spawnPoint[i].position = new Vector3(2 * i, 0, 0);
        win.win = new AudioClip { name = "win" };
        win.lose = new AudioClip { name = "lose" };
        win.GameOverObj = Child(win.transform, "over").gameObject;
        win.GameOverObjOnline = Child(win.transform, "over online").gameObject;
        win.GameOverObj.SetActive(false);
        win.GameOverObjOnline.SetActive(false);
    }
}

// The board scene: a straight path along x with a score per point, its events, the dice, the HUD
// with its GameManager, the music, player icons and the skip button.
public static class Board
{
    public static int points;
    public static int[] fork;
    public static GameMode mode;
    public static SplineEvents events;
    public static Button roll;
    public static Transform icons, skip;

    public static Pawn Pawn(int i) { return GameMode.allPawns[i]; }
    public static Vector3 Point(int i) { return new Vector3(i - 10, 6, 0); }

    // Loads the board as a level is started, with the first humans pawns human, and dismisses help.
    public static void Load(int humans = 0)
    {
        GameSettings.numOfPlayers = humans;
        GameSettings.Instance.selectedLevel = "Level1";
        GameSettings.Instance.StartGame();
        Engine.Step();
        World.Click();
        World.Click();
    }

    // Puts items on a pawn prefab, as its asset would hold them.
    public static void Give(int pawn, params Item[] items) { GameSettings.Instance.pawns[pawn].GetComponent<Pawn>().items.AddRange(items); }

    // Loads the dice of the roll under way with this sum.
    public static void Dice(int sum) { mode.diceNumbers = new List<int> { sum }; }

    public static SplineWindow Path(params Vector3[] at)
    {
        SplineWindow s = new GameObject("path").AddComponent<SplineWindow>();
        s.spline.waypoints = at.Select(p => new Waypoint { position = p }).ToArray();
        return s;
    }

    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera), typeof(CameraControl)).tag = "MainCamera";
        SplineWindow path = Path(Enumerable.Range(0, points).Select(Point).ToArray());
        if (fork != null) path.spline.waypoints[fork[0]].branches = fork.Skip(1).ToArray();
        mode = new GameObject("GameMode").AddComponent<GameMode>();
        mode.mainSpline = path;
        mode.splineScore = path.gameObject.AddComponent<SplineScore>();
        mode.splineScore.scores = Enumerable.Range(0, points).Select(i => (float)i).ToList();
        mode.lastPointIndex = points - 1;
        mode.spawnPoints = Enumerable.Range(0, 4).Select(i => Child(mode.transform, "spawn" + i)).ToArray();
        for (int i = 0; i < 4; i++) mode.spawnPoints[i].position = Point(0) + new Vector3(0, 0, -1 - i);
        mode.playerOffsets = Enumerable.Range(0, 4).Select(i => new Vector3(0, 0, -0.2f * (i + 1))).ToArray();
        mode.dices = new GameObject("Dices").AddComponent<Dices>();
        mode.dices.dice = new[] { Child<Animator>(mode.dices, "die"), Child<Animator>(mode.dices, "die") };
        events = path.gameObject.AddComponent<SplineEvents>();
        events.splineWindow = path;
        events.events = Enumerable.Range(0, points).Select(i => new UnityEvent()).ToArray();

        AudioManager audio = new GameObject("Audio", typeof(AudioSource)).AddComponent<AudioManager>();
        audio.SoundEffect = Child<AudioSource>(audio, "SoundEffect");
        audio.dice = Sound("dice");
        audio.rollingDice = Sound("rolling");

        HUD hud = new GameObject("HUD").AddComponent<HUD>();
        hud.canvas = Child(hud.transform, "Canvas", typeof(RectTransform));
        hud.itemPlayerOptions = Child(hud.canvas, "Opponents");
        hud.itemPlayerOptions.gameObject.SetActive(false);
        hud.playerControls = Child(hud.canvas, "Controls").gameObject;
        roll = Child<Button>(hud.playerControls.transform, "Roll");
        roll.onClick.AddListener(() => mode.RollDices());
        hud.itemSlots = Enumerable.Range(0, 3).Select(i => Child(hud.playerControls.transform, "Slot", typeof(Image), typeof(Button)).GetComponent<Button>()).ToArray();
        hud.movesLeft = Child<Text>(hud.canvas, "Moves");
        hud.powerupScene = Child(hud.canvas, "Powerup").gameObject;
        hud.powerupIcon = Child<Image>(hud.powerupScene.transform, "Icon");
        hud.usedIcon = Child<Image>(hud.canvas, "Used");
        GameManager gm = hud.gameManager = Child<GameManager>(hud, "GameManager");
        gm.fadeOut = Child<Animator>(gm, "Fade");
        gm.minimap.minimap = Child<Animator>(gm, "Minimap");
        gm.minimap.popUps = Child<Animator>(gm, "PopUps");
        gm.minimap.popUpsPull = Child<Animator>(gm, "PopUpsPull");

        icons = Child(hud.canvas, "Icons", typeof(PlayerIcons));
        for (int i = 0; i < 4; i++) Child(icons, "icon", typeof(Image)).localPosition = new Vector3(0, 50 * i, 0);
        skip = Child(hud.canvas, "Skip", typeof(SkipButton));
        Child(skip, "Button").gameObject.SetActive(false);
    }

    // Items with their UI prefabs.
    public static T Item<T>() where T : Item
    {
        T item = ScriptableObject.CreateInstance<T>();
        item.name = typeof(T).Name;
        item.englishIcon = new Sprite { name = item.name };
        GameObject ui = null;
        Engine.Build(() => ui = new GameObject("ui", typeof(Image), typeof(Button)));
        Resources.Add("UI/" + item.name, ui);
        if (item is RollAgain) (item as RollAgain).ui = ui;
        if (item is OpponentBackwards) (item as OpponentBackwards).uiPrefab = ui;
        return item;
    }

    public static Ladder Ladder(int point, int to)
    {
        Ladder ladder = null;
        Engine.Build(() => ladder = new GameObject("Ladder").AddComponent<Ladder>());
        ladder.toPoint = to;
        ladder.ladderSpline = Path(Point(point), Point(point) + new Vector3(1, 2, 0), Point(to));
        LadderSettings s = ladder.ladderSettings = ScriptableObject.CreateInstance<LadderSettings>();
        s.firstAnim = "Look";
        s.AnimationToPlay = "Ladder";
        s.speed = 8;
        s.firstSound = new AudioClip();
        s.animationWaitLength = 0.5f;
        events.events[point].AddListener(ladder.Activate);
        return ladder;
    }

    public static Gate Gate(int point, int to)
    {
        Gate gate = null;
        Engine.Build(() => gate = new GameObject("Gate", typeof(Animator)).AddComponent<Gate>());
        gate.toPoint = to;
        gate.enterSpline = Path(Point(point), Point(point) + Vector3.up);
        gate.exitSpline = Path(Point(to) + Vector3.up, Point(to));
        gate.anims = new[] { gate.GetComponent<Animator>() };
        events.events[point].AddListener(() => gate.ActivateBasedOnDirection(true));
        return gate;
    }

    public static Chest Chest(int point, params Item[] items)
    {
        Chest chest = null;
        Engine.Build(() => chest = new GameObject("Chest", typeof(Animator), typeof(FCMain)).AddComponent<Chest>());
        chest.items = items;
        events.events[point].AddListener(chest.Activate);
        return chest;
    }
}

// The mini-game scenes: three cups, a race track with a jump, obstacles and a finish, and a maze
// with two levels and the chest.
public static class MiniGames
{
    public static Cups cups;
    public static Maze maze;

    static void Camera(Vector3 at)
    {
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = at;
    }

    public static void CupsScene()
    {
        Camera(new Vector3(0, 0, -10));
        cups = new GameObject("Cups").AddComponent<Cups>();
        cups.speed = 4;
        cups.transpertNor = new Material();
        cups.singlePlayer = Child<MoveCups>(cups, "Table");
        for (int i = 0; i < 3; i++)
        {
            Transform cup = Child(cups.singlePlayer.transform, "Cup", typeof(Collider), typeof(MeshRenderer), typeof(SelectCup));
            cup.position = new Vector3(2 * i - 2, 0, 0);
            cups.singlePlayer.cups.Add(cup.GetComponent<SelectCup>());
        }
    }

    public static void RaceScene()
    {
        Camera(new Vector3(0, 2, -10));
        RaceMiniGame race = new GameObject("Race").AddComponent<RaceMiniGame>();
        race.raceCamera = GameObject.Find("Main Camera").AddComponent<RaceCamera>();
        for (int i = 0; i < 4; i++) race.spawnPoints.Add(Child(race.transform, "lane" + i));
        for (int i = 0; i < 4; i++) race.spawnPoints[i].position = new Vector3(0, 0, 2 * i);
        World.Box("ground", new Vector3(50, -0.5f, 3), new Vector3(200, 1, 20));
        World.Box("jump", new Vector3(5.5f, 2, 3), new Vector3(1, 4, 20), true);
        World.Box("lose", new Vector3(12, 0.15f, 3), new Vector3(0.5f, 0.3f, 20), true);
        World.Box("lose", new Vector3(3, 2, 2), new Vector3(0.5f, 4, 1), true);
        World.Box("win", new Vector3(20, 2, 3), new Vector3(1, 4, 20), true);
    }

    public static void MazeScene()
    {
        Camera(new Vector3(0, 10, 0));
        maze = new GameObject("Maze").AddComponent<Maze>();
        World.Box("floor", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        for (int l = 0; l < 2; l++)
        {
            Maze_Level level = Child<Maze_Level>(maze, "level" + l);
            level.spawnPoint = Enumerable.Range(0, 4).Select(i => Child(level.transform, "spawn")).ToArray();
            for (int i = 0; i < 4; i++) level.spawnPoint[i].position = new Vector3(2 * i, 0, -6);
            level.spline = Board.Path(new Vector3(0, 0, -6), new Vector3(-4, 0, 0), new Vector3(0, 0, 6));
            maze.levels.Add(level);
        }
        Slots slots = World.Box("Chest", new Vector3(0, 1, 6), new Vector3(2, 2, 2), true).gameObject.AddComponent<Slots>();
        slots.slots = Enumerable.Range(0, 4).Select(i => Child(slots.transform, "slot", typeof(FCMain)).gameObject).ToArray();
    }
}

// Another client of the server stand-in, on a raw socket; it keeps the frames it receives. Also
// builds the Lobby scene and connects this game to a server started here.
public class Peer
{
    Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
    public List<string> got = new List<string>();

    // The test runs the game loop on a pool thread; socket completions need other pool threads free.
    static Peer() { ThreadPool.SetMinThreads(8, 8); }

    public Peer(GameServer server) { socket.Connect("127.0.0.1", server.Port); }

    public static GameServer Connect()
    {
        server = new GameServer(0);
        server.Start();
        NetworkManager.Instance.serverPort = server.Port;
        NetworkManager.Instance.Connect();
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

    public static Lobby lobby;
    public static GameServer server;

    // This game hosting the board online with one peer, whose pawn is the second.
    public static Peer Online(Action before = null)
    {
        World.New();
        if (before != null) before();
        Connect();
        SceneManager.LoadScene("Lobby");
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

    public static void LobbyScene()
    {
        lobby = new GameObject("Lobby").AddComponent<Lobby>();
        lobby.spawn = Child(lobby.transform, "spawn");
        lobby.spawnPoints = Enumerable.Range(0, 4).Select(i => Child(lobby.transform, "spot")).ToArray();
        for (int i = 0; i < 4; i++) lobby.spawnPoints[i].position = new Vector3(2 * i, 0, 5);
        lobby.hostSettings = Child(lobby.transform, "host").gameObject;
        lobby.waitingObj = Child(lobby.transform, "waiting").gameObject;
        lobby.hostSettings.SetActive(false);
        lobby.waitingObj.SetActive(false);
    }
}
