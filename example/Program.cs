// The start. Unity's part is done here in code: the assets the scripts load from Resources (the
// four pawn prefabs, blank help images and sounds) and every scene the scripts load (MainMenu here,
// the others in Scenes.cs). It runs a few seconds of the game and prints what the main menu shows.
// The tests build their scenes on this host too.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Start only queues the MainMenu load; Engine.Run(3) advances the engine so that the load and
    /// the scene's components run before MainMenu.Instance is read on the next lines.
    /// </summary>
    public static void Main()
    {
        Start();
        Engine.Run(3);
        Console.WriteLine("Menu shown: " + MainMenu.Instance.currentMenu.name);
        // A stored language of 0 is printed as not chosen, matching Language, which has no member
        // with the value 0.
        Console.WriteLine("Language: " + (GameSettings.language == 0 ? "not chosen (English)" : GameSettings.language.ToString()));
        Console.WriteLine("Music volume: " + GameSettings.musicVolume + ", SFX volume: " + GameSettings.SFXVolume);
        // Reads the Text on the Stars object, which BuildMainMenu creates together with a
        // StarCount component.
        Console.WriteLine("Stars: " + GameObject.Find("Stars").GetComponent<Text>().text);
    }

    // A fresh world with the assets, every scene registered and MainMenu loading at the next frame.
    public static void Start()
    {
        // Board.points and Board.fork are static and Board.Build reads them whenever Level1 loads,
        // so they are reset here: 30 points give waypoints 0 to 29, and there is no fork.
        Engine.Reset();
        Board.points = 30;
        Board.fork = null;
        // Each key is a name that SceneManager.LoadScene can be given, and its value builds that
        // scene's objects in code.
        Engine.scenes["MainMenu"] = BuildMainMenu;
        Engine.scenes["Level1"] = Board.Build;
        Engine.scenes["GameOver"] = BuildGameOver;
        Engine.scenes["Cups"] = MiniGames.CupsScene;
        Engine.scenes["Race"] = MiniGames.RaceScene;
        Engine.scenes["Maze"] = MiniGames.MazeScene;
        Engine.scenes["Lobby"] = LobbyScene;
        Engine.Build(AddAssets);
        SceneManager.LoadScene("MainMenu");
    }

    static void AddAssets()
    {
        // Each pawn colour, c1 to c4, gets two prefabs: a display one under Shown/ with only an
        // Animator, and a playable one under Pawns/ whose Pawn points back to the display one
        // through pawn.prefab.
        for (int i = 1; i <= 4; i++)
        {
            GameObject shown = new GameObject("Pawn c" + i, typeof(Animator));
            Resources.Add("Shown/Pawn c" + i, shown);
            GameObject go = new GameObject("Pawn c" + i, typeof(Animator), typeof(FollowSpline));
            Pawn pawn = go.AddComponent<Pawn>();
            pawn.speed = 6;
            pawn.icon = new Sprite { name = "icon c" + i };
            pawn.prefab = shown;
            pawn.fakeShadow = Child(go.transform, "fakeShadow").gameObject;
            Resources.Add("Pawns/Pawn c" + i, go);
        }
        // Four help images times two language suffixes give eight textures, for example
        // help/cups/help_cup_ar and help/cups/help_cup_en.
        foreach (string help in new[] { "boxes/help_boex", "cups/help_cup", "jump/help_jump", "roll_dices/help_roll" })
            foreach (string language in new[] { "_ar", "_en" })
                Resources.Add("help/" + help + language, new Texture { name = help + language, width = 1024, height = 512 });
        Resources.Add("Audio/Angry", Sound("Angry"));
        Resources.Add("Audio/tsetse", new AudioClip { name = "tsetse" });
    }

    /// <summary>
    /// Wraps a single AudioClip with the given name and a length of 1 in a new SoundClip.
    /// </summary>
    public static SoundClip Sound(string name)
    {
        SoundClip s = ScriptableObject.CreateInstance<SoundClip>();
        s.clips = new[] { new AudioClip { name = name, length = 1 } };
        return s;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's default local position,
    /// rotation and scale relative to the parent, so callers set positions after this returns.
    /// </summary>
    public static Transform Child(Transform parent, string name, params Type[] components)
    {
        Transform t = new GameObject(name, components).transform;
        t.SetParent(parent, false);
        return t;
    }

    public static T Child<T>(Component parent, string name) where T : Component
    {
        return Child(parent.transform, name, typeof(T)).GetComponent<T>();
    }

    // The main menu: GameSettings, the music, the menus (main, levels with the map, options, an
    // error message) and the star count.
    public static void BuildMainMenu()
    {
        new GameObject("GameSettings", typeof(GameSettings));
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        MainMenu mainMenu = new GameObject("MainMenu").AddComponent<MainMenu>();
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        Menu main = Child<Menu>(canvas, "Main"), levels = Child<Menu>(canvas, "Levels"), options = Child<Menu>(canvas, "Options");
        main.fade = true;
        main.graphics = new Graphic[] { Child<Image>(main, "Background") };
        ErrorMessage error = Child<ErrorMessage>(canvas, "Error");
        error.menuDir = MenuDirection.None;
        error.messageText = Child<Text>(error, "Text");
        mainMenu.menus = new[] { main, levels, options, error };
        mainMenu.errorMessage = error;

        MapManager map = levels.gameObject.AddComponent<MapManager>();
        // There are four star sprites, named 0 stars to 3 stars, so star[n] is the sprite for n
        // saved stars.
        map.star = new Sprite[4];
        for (int i = 0; i < 4; i++) map.star[i] = new Sprite { name = i + " stars" };
        // The only level button names the scene Level1, which Start maps to Board.Build.
        LevelButton level = Child<LevelButton>(levels, "Level 1-1");
        level.manager = map;
        level.levelName = "Level1";
        level.world = level.level = 1;

        AudioManager audio = new GameObject("AudioManager", typeof(AudioSource), typeof(Animator)).AddComponent<AudioManager>();
        audio.SoundEffect = Child<AudioSource>(audio, "SoundEffect");
        audio.blendSource = Child<AudioSource>(audio, "Blend");
        audio.dice = Sound("dice");
        audio.rollingDice = Sound("rolling dice");
        // Options is added to the options menu object and held by the audio manager; the two
        // sliders below write their values straight into its musicVolume and SFXVolume.
        audio.options = options.gameObject.AddComponent<Options>();
        audio.options.music = Child<Slider>(options, "Music");
        audio.options.sfx = Child<Slider>(options, "SFX");
        audio.options.music.onValueChanged.AddListener(v => audio.options.musicVolume = v);
        audio.options.sfx.onValueChanged.AddListener(v => audio.options.SFXVolume = v);

        Child(canvas, "Stars", typeof(Text), typeof(StarCount));
    }
}
