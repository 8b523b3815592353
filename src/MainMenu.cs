/*
 * Drives the main menu screens. Awake publishes the static Instance, and Start initializes and
 * hides every menu before showing the first. ChangeMenu and Back keep a stack of earlier menus:
 * Escape goes back, or quits at the root. The class also shows error messages, toggles the
 * language and starts a randomly chosen mini-game scene.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    public static MainMenu Instance;

    /// <summary>
    /// Start opens menus[0], so the array needs at least one entry.
    /// </summary>
    public Menu[] menus;

    public ErrorMessage errorMessage;

    /// <summary>
    /// Stack of the menus left behind, with the most recent one last.
    /// </summary>
    List<Menu> prevMenus = new List<Menu>();

    public float menuScale = 1;

    public Menu currentMenu { get; set; }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        foreach (Menu m in menus)
        {
            m.Init();
            m.gameObject.SetActive(false);
        }

        ChangeMenu(menus[0]);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Back();
        }
    }

    public void ChangeMenu(Menu m)
    {
        if (currentMenu != null)
        {
            prevMenus.Add(currentMenu);
            // The new menu is assigned before the old one hides, so the HideCompelete callback
            // shows the new menu.
            currentMenu = m;
            prevMenus[prevMenus.Count - 1].Hide(HideCompelete);
        }
        else
        {
            currentMenu = m;
            // With no menu shown yet, there is nothing to hide, and the new menu is shown at once.
            HideCompelete();
        }
    }

    void HideCompelete()
    {
        currentMenu.Show();
    }

    public void Back()
    {
        if (prevMenus.Count > 0)
        {
            // Say A is stacked under current B. ChangeMenu(A) pushes B, giving [A, B], so the two
            // removals below empty the stack while A is shown after B hides.
            ChangeMenu(prevMenus[prevMenus.Count - 1]);
            prevMenus.RemoveAt(prevMenus.Count - 1);
            prevMenus.RemoveAt(prevMenus.Count - 1);
        }
        else
        {
            // With an empty stack, going back from the first menu closes the application.
            Application.Quit();
        }
    }

    public void ShowErrorMessage(string m)
    {
        errorMessage.message = m;
        errorMessage.Show();
    }

    public void SwitchLanguage()
    {
        // An unset language counts as English, so the switch goes to Arabic.
        if (GameSettings.language == Language.English || GameSettings.language == 0)
        {
            GameSettings.Instance.SetLanguage((int)Language.Arabic);
        }
        else if (GameSettings.language == Language.Arabic)
        {
            GameSettings.Instance.SetLanguage((int)Language.English);
        }
    }

    public void RateMyApp()
    {
        Application.OpenURL("market://details?id=com.example.boardgame");
    }

    public void SelectLevel(string lvlName)
    {
        GameSettings.Instance.selectedLevel = lvlName;
    }

    public void StartGame()
    {
        // The upper bound is excluded, so 0, 1 or 2 come out.
        switch (UnityEngine.Random.Range(0,3))
        {
            case (0):
                GameSettings.Instance.miniGameLevel = "Cups";
                break;
            case (1):
                GameSettings.Instance.miniGameLevel = "Race";
                break;
            case (2):
                GameSettings.Instance.miniGameLevel = "Maze";
                break;
        }

        // The scene loaded is named by the mini-game picked above.
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameSettings.Instance.miniGameLevel);
    }
}
