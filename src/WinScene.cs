/*
 * Runs the results scene. Awake records whether the match was online and disconnects. Start spawns
 * the finished pawns in order with their win animations, updates the saved score and stars, plays
 * the win or lose clip and destroys the old pawns. After five seconds it shows the online or
 * offline game-over panel.
 */
using UnityEngine;

public class WinScene : MonoBehaviour
{
    public Transform[] spawnPoint;
    public AudioClip win;
    public AudioClip lose;
    public GameObject GameOverObj;
    public GameObject GameOverObjOnline;

    private float speed;
    private bool wasOnline;

    public void BackToMenu()
    {
        Application.LoadLevel("MainMenu");
    }

    public void RateMyApp()
    {
        Application.OpenURL("http://www.windowsphone.com/en-us/store/app/snake-and-ladder-lite/5e3438f5-5d53-4ef6-bde4-13ef9b972374");
    }
    /// <summary>
    /// The online flag is read before the disconnect below so the finished match's mode is kept.
    /// </summary>
    void Awake()
    {
        if(NetworkManager.connected)
        {
            wasOnline=true;   
        }
		NetworkManager.Instance.StopAliveTest();
		NetworkManager.Instance.Disconnect();
        // Restores normal time so the scaled-time Invoke in Start and the animations can run.
        Time.timeScale = 1;
    }
    private void Start()
    {
        // The win clip is the default; it is swapped for lose below only if a human finished last.
        GetComponent<AudioSource>().clip = win;
        // each list index corrisponds to the index of the pawn + 1 
        for (int i = 0; i < GameSettings.ArrangedPawns.Count; i++)
        {
            GameObject pawnObj = Instantiate(GameSettings.ArrangedPawns[i].prefab, spawnPoint[i].position, Quaternion.Euler(0,180,0));
            // The Win parameter is the place, from 1 to 4.
            pawnObj.GetComponent<Animator>().SetInteger("Win", i + 1);

            if (pawnObj.GetComponent<Pawn>() != null)
            {
                pawnObj.GetComponent<Pawn>().fakeShadow.SetActive(false);
            }

            if (i == 0)
            {
                // First place adds one to "Score", whether or not that pawn is human.
                PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + 1);
            }

            if (i==3 && GameSettings.ArrangedPawns[i].isHuman)
            {
                GetComponent<AudioSource>().clip = lose;
            }
            // Offline humans earn 3 - i stars: 3, 2, 1 or 0. Only a better result is saved, and
            // the total grows by the difference: a level with 1 star replayed in second place
            // saves 2 and adds 1.
            if (GameSettings.ArrangedPawns[i].isHuman && !wasOnline)
            {
                int prevStars = PlayerPrefs.GetInt("level" + GameSettings.selectedLevelWorld.ToString() + GameSettings.selectedLevelLevel.ToString());
                if (prevStars < 3 - i)
                {
                    PlayerPrefs.SetInt("level" + GameSettings.selectedLevelWorld.ToString() + GameSettings.selectedLevelLevel.ToString(), 3 - i);
                    PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + 3 - i - prevStars);
                }
            }
        }
        // The original pawns are destroyed once copies have been spawned from their prefabs.
        foreach (Pawn pawn in GameSettings.ArrangedPawns)
        {
            Destroy(pawn.gameObject);
        }
        GetComponent<AudioSource>().Play();

        // Uses scaled time, which Awake has set back to 1.
        Invoke("ShowGameOver", 5);
    }
    
    void ShowGameOver()
    {
        if (wasOnline)
        {
            GameOverObjOnline.SetActive(true);
        }
        else
        {
            GameOverObj.SetActive(true);
        }
    }
    private void Update()
    {
        speed -= Time.deltaTime * 1;
    }

    public void Continue()
    {
        Application.LoadLevel("MainMenu");
    }

    public void Replay()
    {
        // Reloads the level named in the GameSettings singleton's miniGameLevel.
        Application.LoadLevel(GameSettings.Instance.miniGameLevel);
    }
}
