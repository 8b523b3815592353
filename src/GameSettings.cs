/*
 * Keeps global game state in one persistent singleton: language, sound volumes, star count, the
 * four pawn prefabs and the chosen level. The first instance loads saved preferences in Awake,
 * sets device-wide options, hooks into NetworkManager and survives scene loads, while later copies
 * destroy themselves. For online play, StartGame marks which pawn prefabs are locally owned and
 * sends the level name through LoadLevel. Other clients receive it in OnReceive and load the same
 * scene without sending it again. Help overlays pause the game in ShowHelp and are drawn and
 * dismissed in OnGUI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameSettings : MonoBehaviour
{
    /// <summary>
    /// Pawn prefabs in PAWN_PATH_1..4 order, rebuilt by SetGameType; their Pawn.owner flags are
    /// written directly on these loaded prefab objects.
    /// </summary>
    public List<GameObject> pawns;
    /// <summary>
    /// Read by WinScene in finishing order: index 0 is first place and index 3 is last.
    /// </summary>
    public static List<Pawn> ArrangedPawns;
    /// <summary>
    /// Zero after an offline SetGameType; copied from Lobby.numberOfPlayers when a connected game
    /// starts or a level message arrives.
    /// </summary>
    public static int numOfPlayers;

    public string selectedLevel;
    public string miniGameLevel;
    private static float _music;
    private static float _SFX;

	/// <summary>
	/// Raised just before a level received from another client is loaded.
	/// </summary>
	public VoidDelegate onLoadLevelReplicated;
	public static VoidDelegate onLanguageChanged;

	public static Language language;

	public static GameSettings Instance;

    public const float CONNECTION_TEST_DELAY = 5;

    public const string LEVEL_KEY = "level";
    public const string PAWN_PATH_1 = "Pawns/Pawn c1";
    public const string PAWN_PATH_2 = "Pawns/Pawn c2";
    public const string PAWN_PATH_3 = "Pawns/Pawn c3";
    public const string PAWN_PATH_4 = "Pawns/Pawn c4";
    public const string LANGUAGE_KEY = "language";
    public const string MUSIC_KEY = "music";
    public const string SFX_KEY = "SFX";

    public static int selectedLevelWorld;
    public static int selectedLevelLevel;
    public const string STAR_COUNT_KEY = "Stars";
    public static int starCount;

    public static bool debuggerMode;

    void Awake()
    {
       
        // The first instance becomes the singleton; a copy that appears when a scene is loaded
        // again destroys itself, so this setup runs only once.
        if (Instance == null)
        {
            // Runs before Instance is set; with no saved key GetInt returns 0, giving
            // default(Language), and listeners are notified at once.
            SetLanguage(PlayerPrefs.GetInt(LANGUAGE_KEY));
            LoadSoundSettings();

            Instance = this;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
            DontDestroyOnLoad(gameObject);
            // Loads the pawn prefabs and marks all four as locally owned.
            SetGameType(false);
            InitilizeNetworking();
            SetQuality();
            LoadStars();
            InitializeHelp();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
	/// <summary>
	/// Creates a NetworkManager object if none exists, then subscribes to its connect and
	/// disconnect events; level messages are bound only once connected.
	/// </summary>
	void InitilizeNetworking()
	{
		if(NetworkManager.Instance==null)
		{
			NetworkManager.Instance=new GameObject("NetworkManager",typeof(NetworkManager)).GetComponent<NetworkManager>();
		}

		NetworkManager.Instance.onConnected+=OnConnected;
		NetworkManager.Instance.onDisconnected+=OnDisconnected;
	}
	void OnConnected()
	{
		NetworkManager.BindReceive(MessageTarget.LoadLevel,OnReceive);
	}
	void OnDisconnected()
	{
		// Removes the level binding, then resets the pawns for local play.
		NetworkManager.UnBindReceive(this,"OnReceive");
		// Online play has ended: the four pawns are locally owned again.
		SetGameType(false);
	}
	/// <summary>
	/// Loads a level named by another client; a missing or empty "lvl" field leaves level empty and
	/// the message is ignored.
	/// </summary>
	public void OnReceive(JSONObject obj)
	{
		string level=string.Empty;
		obj.GetField(ref level,"lvl");

		if(level==string.Empty) return;

		selectedLevel=level;
		numOfPlayers=Lobby.numberOfPlayers;

		if(onLoadLevelReplicated!=null)
			onLoadLevelReplicated();

		// replicated stays false here, so the received level is not sent back out.
		LoadLevel(level);
	}
	/// <summary>
	/// When connected, marks the last (pawns.Count - numOfPlayers) prefabs as owned before loading;
	/// with 4 pawns and 2 players, i = 0 and 1 set list[3] and list[2].
	/// </summary>
	public void StartGame()
	{
        if (NetworkManager.Instance != null && NetworkManager.connected)
        {
            numOfPlayers = Lobby.numberOfPlayers;
            List<Pawn> list = GetPawnList();
            for (int i = 0; i < pawns.Count - numOfPlayers; i++)
            {
                list[list.Count - 1 - i].owner = true;	
            }
        }
        
		// Sends the level name to the other clients when connected; offline it only loads the
		// scene.
		LoadLevel(selectedLevel,true);
	}
	/// <summary>
	/// The message goes out only when connected and replicated is true; the local scene load
	/// happens in every case.
	/// </summary>
	public void LoadLevel(string lvl, bool replicated=false)
	{
		if(NetworkManager.Instance!=null && NetworkManager.connected)
		{
			if(replicated == true)
			{
				JSONObject data=new JSONObject();
				data.AddField("lvl",lvl);
				NetworkManager.Instance.SendObject(data,MessageDirection.DirectionClientToClient,MessageTarget.LoadLevel);
			}

		}
		
		SceneManager.LoadScene(lvl);
	}
	/// <summary>
	/// Returns the prefabs' Pawn components in the same order as pawns; a prefab without Pawn adds
	/// null.
	/// </summary>
	public List<Pawn> GetPawnList()
	{
		List<Pawn> list=new List<Pawn>();

		foreach(GameObject i in pawns)
		{
			list.Add(i.GetComponent<Pawn>());
		}
		return list;
	}
    /// <summary>
    /// Reloads all four prefabs on each call; offline they are all owned locally, and online they
    /// all start unowned until StartGame marks some.
    /// </summary>
    public void SetGameType(bool online)
    {
        if (!online)
        {
            GameSettings.numOfPlayers = 0;
        }
        pawns = new List<GameObject>();
        pawns.Add(Resources.Load<GameObject>(PAWN_PATH_1));
        pawns.Add(Resources.Load<GameObject>(PAWN_PATH_2));
        pawns.Add(Resources.Load<GameObject>(PAWN_PATH_3));
        pawns.Add(Resources.Load<GameObject>(PAWN_PATH_4));

        foreach (GameObject p in pawns)
        {
            p.GetComponent<Pawn>().owner = !online;
        }
    }
    /// <summary>
    /// One or two cores get quality level 0 with vsync off; more cores with at least 600 MB of
    /// system memory get level 5; otherwise quality is left as it is.
    /// </summary>
    void SetQuality()
    {
        int deviceMemory = SystemInfo.systemMemorySize;
        switch (SystemInfo.processorCount)
        {
            case 1:
            case 2:
                QualitySettings.SetQualityLevel(0, true);
                QualitySettings.vSyncCount = 0; 
                break;
            default:
                if (deviceMemory >= 600)
                {
                QualitySettings.SetQualityLevel(5, true);
            }
                break;
        }
    }
    /// <summary>
    /// Casts without a range check, saves the value and notifies the language listeners.
    /// </summary>
    public void SetLanguage(int i)
    {
        language=(Language)i;
        PlayerPrefs.SetInt(LANGUAGE_KEY, i);  	
		if(onLanguageChanged!=null) onLanguageChanged();
    }
	/// <summary>
	/// Re-raises the language event without changing the language, for listeners that need a
	/// refresh.
	/// </summary>
	public static void UpdateLanguage()
	{
		if(onLanguageChanged!=null) onLanguageChanged();
	}
    /// <summary>
    /// Every set also writes the value to PlayerPrefs.
    /// </summary>
    public static float musicVolume
    {
        get { return _music; }
        set
        {
            PlayerPrefs.SetFloat(MUSIC_KEY, value);
            _music = value;
        }
    }
    public static float SFXVolume
    {
        get { return _SFX; }
        set 
        {
            PlayerPrefs.SetFloat(SFX_KEY, value);
            _SFX = value;
        }
    }

    /// <summary>
    /// The music key decides: if it is saved, both volumes are read, and a missing SFX key reads as
    /// 0; otherwise both volumes start at 1, which is also saved through the setters.
    /// </summary>
    public void LoadSoundSettings()
    {
        if (PlayerPrefs.HasKey(MUSIC_KEY))
        {
            SFXVolume = PlayerPrefs.GetFloat(SFX_KEY);
            musicVolume = PlayerPrefs.GetFloat(MUSIC_KEY);
        }
        else
        {
            SFXVolume = 1f;
            musicVolume = 1f;
        }
    }

    /// <summary>
    /// Reads the stored total once, 0 if never saved; WinScene later updates the "Stars"
    /// preference, not this field.
    /// </summary>
    public void LoadStars()
    {
        starCount = PlayerPrefs.GetInt(STAR_COUNT_KEY);
    }

    public enum HelpType
    {
        Box = 0,
        Cup = 1,
        Jump = 2,
        Roll = 3
    }
    /// <summary>
    /// One English and one Arabic texture for each HelpType, all loaded once in InitializeHelp.
    /// </summary>
    private Texture help_box_ar;
    private Texture help_box_en;
    private Texture help_cup_ar;
    private Texture help_cup_en;
    private Texture help_jump_ar;
    private Texture help_jump_en;
    private Texture help_roll_ar;
    private Texture help_roll_en;
    /// <summary>
    /// A non-null value means an overlay is showing; OnGUI uses it as its only flag.
    /// </summary>
    private Texture helpImage;
    /// <summary>
    /// Kept so that closing the overlay knows which follow-up to run.
    /// </summary>
    private HelpType helpType;

    private void InitializeHelp()
    {
        help_box_ar = Resources.Load<Texture>("help/boxes/help_boex_ar");
        help_box_en = Resources.Load<Texture>("help/boxes/help_boex_en");
        help_cup_ar= Resources.Load<Texture>("help/cups/help_cup_ar");
        help_cup_en = Resources.Load<Texture>("help/cups/help_cup_en");
        help_jump_ar = Resources.Load<Texture>("help/jump/help_jump_ar");
        help_jump_en= Resources.Load<Texture>("help/jump/help_jump_en");
        help_roll_ar= Resources.Load<Texture>("help/roll_dices/help_roll_ar");
        help_roll_en = Resources.Load<Texture>("help/roll_dices/help_roll_en");
    }
    /// <summary>
    /// Does nothing while connected; otherwise it freezes game time, hides the HUD canvas and picks
    /// the English texture for English or the default language, and the Arabic one for any other.
    /// </summary>
    public void ShowHelp(HelpType ht)
    {
        if (NetworkManager.connected)
            return;
        Time.timeScale = 0;
        helpType = ht;
        if (HUD.Instance)
        {
            HUD.Instance.canvas.gameObject.SetActive(false);
        }

        switch (ht)
        {
            case HelpType.Box:
                {
                    if (language == Language.English || language == default(Language))
                        helpImage = help_box_en;
                    else
                        helpImage = help_box_ar;
                }
                break;
            case HelpType.Cup:
                {
                    if (language == Language.English || language == default(Language))
                        helpImage = help_cup_en;
                    else
                        helpImage = help_cup_ar;
                }
                break;
            case HelpType.Jump:
                {
                    if (language == Language.English || language == default(Language))
                        helpImage = help_jump_en;
                    else
                        helpImage = help_jump_ar;
                }
                break;
            case HelpType.Roll:
                {
                    if (language == Language.English || language == default(Language))
                        helpImage = help_roll_en;
                    else
                        helpImage = help_roll_ar;
                }
                break;
        }
    }
    /// <summary>
    /// Draws the help texture at full screen width and centres it vertically; a 1024x512 image on
    /// an 800-pixel-wide screen becomes 800x400. The empty GUIStyle draws only the texture as a
    /// button.
    /// </summary>
    void OnGUI()
    {
        GUIStyle unitySkinImageButton = new GUIStyle();
        if (helpImage)
        {
            float rat = ((float)helpImage.height) / helpImage.width;
            float h = Screen.width * rat;
            float w = Screen.width;

            if (GUI.Button(new Rect(
                Screen.width / 2 - w / 2,
                Screen.height / 2 - h / 2,
                w,
                h), helpImage, unitySkinImageButton))
            {
                // A click anywhere on the image resumes time, clears the overlay and shows the HUD
                // again.
                Time.timeScale = 1;
                helpImage = null;
                if (HUD.Instance)
                {
                    HUD.Instance.canvas.gameObject.SetActive(true);
                }
                // After box help, player controls return only when the current pawn is human.
                if (helpType == HelpType.Box)
                {
                    if(GameMode.Instance.currPawn.isHuman)
                        HUD.Instance.TogglePlayerControls(true);
                }
                // Dismissing roll help opens box help right away, which pauses the game again.
                if(helpType==HelpType.Roll)
                {
                    ShowHelp(HelpType.Box);
                }
            }
        }
    }
}
