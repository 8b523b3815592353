// The scenes the scripts load besides MainMenu, built in code as Unity would load them: the board
// level, "GameOver", the mini-games "Cups", "Race" and "Maze", and "Lobby", with the helpers that
// place a ladder, a gate, a chest or an item on the board. Host.Start registers them all.
using System.Linq;
using NKH.MiniSplineInternal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host;

public static partial class Host
{
    /// <summary>
    /// Makes an object with a box Collider centred at center with the given size; passing trigger
    /// as true makes it a trigger instead of a solid box.
    /// </summary>
    public static Collider Box(string name, Vector3 center, Vector3 size, bool trigger = false)
    {
        Collider c = new GameObject(name, typeof(Collider)).GetComponent<Collider>();
        c.transform.position = center;
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// These hold the WinScene and Lobby of the last GameOver or Lobby scene built, so code outside
    /// that scene can reach them.
    /// </summary>
    public static WinScene win;

    public static void BuildGameOver()
    {
        win = new GameObject("WinScene", typeof(AudioSource)).AddComponent<WinScene>();
        // Four spawn points, spot0 to spot3, are placed 2 units apart along x: 0, 2, 4 and 6.
        win.spawnPoint = Enumerable.Range(0, 4).Select(i => Child(win.transform, "spot" + i)).ToArray();
        for (int i = 0; i < 4; i++) win.spawnPoint[i].position = new Vector3(2 * i, 0, 0);
        win.win = new AudioClip { name = "win" };
        win.lose = new AudioClip { name = "lose" };
        win.GameOverObj = Child(win.transform, "over").gameObject;
        win.GameOverObjOnline = Child(win.transform, "over online").gameObject;
        win.GameOverObj.SetActive(false);
        win.GameOverObjOnline.SetActive(false);
    }

    public static Lobby lobby;

    public static void LobbyScene()
    {
        lobby = new GameObject("Lobby").AddComponent<Lobby>();
        lobby.spawn = Child(lobby.transform, "spawn");
        // All four lobby spawn points share the name spot and sit at x 0, 2, 4 and 6, with z 5.
        lobby.spawnPoints = Enumerable.Range(0, 4).Select(i => Child(lobby.transform, "spot")).ToArray();
        for (int i = 0; i < 4; i++) lobby.spawnPoints[i].position = new Vector3(2 * i, 0, 5);
        lobby.hostSettings = Child(lobby.transform, "host").gameObject;
        lobby.waitingObj = Child(lobby.transform, "waiting").gameObject;
        lobby.hostSettings.SetActive(false);
        lobby.waitingObj.SetActive(false);
    }
}

// The board scene: a straight path along x with a score per point, its events, the dice, the HUD
// with its GameManager, the music, player icons and the skip button.
public static class Board
{
    /// <summary>
    /// Set these before Level1 loads, because Build reads them: points is the number of waypoints
    /// and fork is an optional branch.
    /// </summary>
    public static int points;
    public static int[] fork;
    public static GameMode mode;
    public static SplineEvents events;
    public static Button roll;
    public static Transform icons, skip;

    /// <summary>
    /// Waypoint i sits at x = i - 10 and y = 6, so point 0 is at (-10, 6, 0) and, with 30 points,
    /// point 29 is at (19, 6, 0).
    /// </summary>
    public static Vector3 Point(int i) { return new Vector3(i - 10, 6, 0); }

    // Puts items on a pawn prefab, as its asset would hold them.
    public static void Give(int pawn, params Item[] items) { GameSettings.Instance.pawns[pawn].GetComponent<Pawn>().items.AddRange(items); }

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
        // fork[0] is the waypoint that branches and the remaining entries become its branches:
        // fork = {5, 12} gives waypoint 5 the branches {12}.
        if (fork != null) path.spline.waypoints[fork[0]].branches = fork.Skip(1).ToArray();
        mode = new GameObject("GameMode").AddComponent<GameMode>();
        mode.mainSpline = path;
        mode.splineScore = path.gameObject.AddComponent<SplineScore>();
        // Each waypoint scores its own index, from 0 to points - 1.
        mode.splineScore.scores = Enumerable.Range(0, points).Select(i => (float)i).ToList();
        mode.lastPointIndex = points - 1;
        mode.spawnPoints = Enumerable.Range(0, 4).Select(i => Child(mode.transform, "spawn" + i)).ToArray();
        // The spawn points line up behind point 0 at z -1 to -4, and the player offsets on the
        // next line run from -0.2 to -0.8 along z.
        for (int i = 0; i < 4; i++) mode.spawnPoints[i].position = Point(0) + new Vector3(0, 0, -1 - i);
        mode.playerOffsets = Enumerable.Range(0, 4).Select(i => new Vector3(0, 0, -0.2f * (i + 1))).ToArray();
        mode.dices = new GameObject("Dices").AddComponent<Dices>();
        // There are two die Animators; Dices.Calculate pairs them with GameMode's dice numbers by
        // index, so a third number would be shown on no die.
        mode.dices.dice = new[] { Child<Animator>(mode.dices, "die"), Child<Animator>(mode.dices, "die") };
        events = path.gameObject.AddComponent<SplineEvents>();
        events.splineWindow = path;
        // There is one UnityEvent per waypoint; Ladder, Gate and Chest add listeners at their
        // point index, so that index must be below points and Build must have run first.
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
        // The lambda reads the static mode, so it calls RollDices on the GameMode of the latest
        // Build.
        roll.onClick.AddListener(() => mode.RollDices());
        // There are three item slots, each with an Image and a Button; HUD.SetPawnItem shows as
        // many of them as the pawn holds items and sets their sprites.
        hud.itemSlots = Enumerable.Range(0, 3).Select(i => Child(hud.playerControls.transform, "Slot", typeof(Image), typeof(Button)).GetComponent<Button>()).ToArray();
        hud.movesLeft = Child<Text>(hud.canvas, "Moves");
        hud.powerupScene = Child(hud.canvas, "Powerup").gameObject;
        hud.powerupIcon = Child<Image>(hud.powerupScene.transform, "Icon");
        hud.usedIcon = Child<Image>(hud.canvas, "Used");
        // GameManager lives under the HUD, and its fade and minimap animators are children of its
        // own object.
        GameManager gm = hud.gameManager = Child<GameManager>(hud, "GameManager");
        gm.fadeOut = Child<Animator>(gm, "Fade");
        gm.minimap.minimap = Child<Animator>(gm, "Minimap");
        gm.minimap.popUps = Child<Animator>(gm, "PopUps");
        gm.minimap.popUpsPull = Child<Animator>(gm, "PopUpsPull");

        icons = Child(hud.canvas, "Icons", typeof(PlayerIcons));
        // Four icon images are stacked 50 units apart, at local y 0, 50, 100 and 150.
        for (int i = 0; i < 4; i++) Child(icons, "icon", typeof(Image)).localPosition = new Vector3(0, 50 * i, 0);
        skip = Child(hud.canvas, "Skip", typeof(SkipButton));
        Child(skip, "Button").gameObject.SetActive(false);
    }

    // Items with their UI prefabs.
    public static T Item<T>() where T : Item
    {
        // Each item is named after its type, so a RollAgain item is called RollAgain and its UI
        // prefab is registered under UI/RollAgain.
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
        // The path has three waypoints: the start point, a point one unit right of it and two up,
        // and then the target point.
        ladder.ladderSpline = Path(Point(point), Point(point) + new Vector3(1, 2, 0), Point(to));
        LadderSettings s = ladder.ladderSettings = ScriptableObject.CreateInstance<LadderSettings>();
        s.firstAnim = "Look";
        s.AnimationToPlay = "Ladder";
        s.speed = 8;
        s.firstSound = new AudioClip();
        s.animationWaitLength = 0.5f;
        // The ladder activates when events.events[point] is invoked; for Ladder(3, 15) that is
        // event 3, with toPoint set to 15.
        events.events[point].AddListener(ladder.Activate);
        return ladder;
    }

    public static Gate Gate(int point, int to)
    {
        Gate gate = null;
        Engine.Build(() => gate = new GameObject("Gate", typeof(Animator)).AddComponent<Gate>());
        gate.toPoint = to;
        // The enter path goes from the point to one unit above it, and the exit path goes from one
        // unit above the target down to the target.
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
        // This is the see-through material that MoveCups.SetTransparentMat puts on every cup.
        cups.transpertNor = new Material();
        cups.singlePlayer = Child<MoveCups>(cups, "Table");
        // Three cups sit at x -2, 0 and 2; each has a MeshRenderer, whose material MoveCups reads
        // in Awake, and a SelectCup that is added to the table's list.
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
        // Finds the camera that Camera just made, by its name, and adds RaceCamera to it.
        race.raceCamera = GameObject.Find("Main Camera").AddComponent<RaceCamera>();
        for (int i = 0; i < 4; i++) race.spawnPoints.Add(Child(race.transform, "lane" + i));
        // Lanes 0 to 3 start at x 0, with z 0, 2, 4 and 6.
        for (int i = 0; i < 4; i++) race.spawnPoints[i].position = new Vector3(0, 0, 2 * i);
        // The ground's top is at y 0 (its centre is at -0.5 and its height is 1), and it spans x
        // -50 to 150.
        Box("ground", new Vector3(50, -0.5f, 3), new Vector3(200, 1, 20));
        // The jump trigger, the first lose trigger and the win trigger are 20 deep around z 3, so
        // they cross all four lanes; the second lose box is 1 deep at z 2, so it covers only lane
        // 1.
        Box("jump", new Vector3(5.5f, 2, 3), new Vector3(1, 4, 20), true);
        Box("lose", new Vector3(12, 0.15f, 3), new Vector3(0.5f, 0.3f, 20), true);
        Box("lose", new Vector3(3, 2, 2), new Vector3(0.5f, 4, 1), true);
        Box("win", new Vector3(20, 2, 3), new Vector3(1, 4, 20), true);
    }

    public static void MazeScene()
    {
        Camera(new Vector3(0, 10, 0));
        maze = new GameObject("Maze").AddComponent<Maze>();
        Box("floor", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        // The two levels are built alike: four spawns at z -6 and x 0, 2, 4 and 6, and the same
        // spline from (0, 0, -6) through (-4, 0, 0) to (0, 0, 6).
        for (int l = 0; l < 2; l++)
        {
            Maze_Level level = Child<Maze_Level>(maze, "level" + l);
            level.spawnPoint = Enumerable.Range(0, 4).Select(i => Child(level.transform, "spawn")).ToArray();
            for (int i = 0; i < 4; i++) level.spawnPoint[i].position = new Vector3(2 * i, 0, -6);
            level.spline = Board.Path(new Vector3(0, 0, -6), new Vector3(-4, 0, 0), new Vector3(0, 0, 6));
            maze.levels.Add(level);
        }
        // The chest is a 2-unit trigger box whose base sits at the spline's end, (0, 0, 6); it
        // holds four slot children, each with an FCMain.
        Slots slots = Box("Chest", new Vector3(0, 1, 6), new Vector3(2, 2, 2), true).gameObject.AddComponent<Slots>();
        slots.slots = Enumerable.Range(0, 4).Select(i => Child(slots.transform, "slot", typeof(FCMain)).gameObject).ToArray();
    }
}
