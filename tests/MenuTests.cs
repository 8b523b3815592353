/*
 * Menu tests cover the main menu. Menus fade and slide in turn, with Escape going back and then
 * quitting. Error messages hide after about two seconds, and rating opens the store. A level
 * button shows the saved stars and leads through a random mini game into its level. Help tests
 * read the private helpImage field to see which help image is showing, and check that help pauses
 * time and hides the HUD until clicked through.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenusSlideAndFadeInTurnAndEscapeGoesBackThenQuits()
    {
        World.New();
        MainMenu m = MainMenu.Instance;
        Menu main = m.menus[0], levels = m.menus[1];
        // At the start, only the first menu is active. It finishes fading in to full alpha at the
        // origin within a second.
        Assert.False(levels.gameObject.activeSelf);
        Engine.Run(1);
        Assert.Equal(1f, main.graphics[0].color.a);
        Assert.Equal(Vector3.zero, main.transform.position);
        int hidden = 0;
        main.hideEvent.AddListener(() => hidden++);

        // ChangeMenu hides the current menu first. The target stays inactive for a step while main
        // fades to alpha 0 and slides to Vector3.up, and the target is shown after that.
        m.ChangeMenu(levels);
        Engine.Step();
        Assert.False(levels.gameObject.activeSelf);
        Engine.Run(1);
        Assert.False(main.gameObject.activeSelf);
        Assert.Equal(1, hidden);
        Assert.Equal(0f, main.graphics[0].color.a);
        Assert.Equal(Vector3.up, main.transform.position);
        Assert.Same(levels, m.currentMenu);
        Assert.Equal(Vector3.zero, levels.transform.position);

        // With a sub-menu open, Escape returns to the main menu.
        Input.Press(KeyCode.Escape);
        Engine.Run(1);
        Assert.Same(main, m.currentMenu);
        Assert.True(main.gameObject.activeSelf);
        // Hiding and then showing again within a step leaves the menu active, and hideEvent does
        // not fire a second time.
        main.Hide();
        Engine.Step();
        main.Show();
        Engine.Run(1);
        Assert.True(main.gameObject.activeSelf);
        Assert.Equal(1, hidden);
        // Escape quits only when the main menu is the current one.
        Assert.False(Application.quitRequested);
        Input.Press(KeyCode.Escape);
        Engine.Step();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ErrorMessageShowsThenHidesAndRateOpensTheStore()
    {
        World.New();
        MainMenu.Instance.ShowErrorMessage("No server");
        ErrorMessage error = MainMenu.Instance.errorMessage;
        Assert.True(error.gameObject.activeSelf);
        Assert.Equal("No server", error.messageText.text);
        // The message hides between 1.9 and 2.1 seconds after it is shown.
        Engine.Run(1.9f);
        Assert.True(error.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(error.gameObject.activeSelf);

        MainMenu.Instance.RateMyApp();
        Assert.StartsWith("market://details", Application.openedURL);
    }

    [Fact]
    public void LevelButtonShowsStarsAndStartsAMiniGameThenItsLevel()
    {
        // Two saved stars for world 1 level 2 should select the star[2] sprite.
        World.New(() => PlayerPrefs.SetInt("level12", 2));
        MainMenu m = MainMenu.Instance;
        LevelButton button = m.menus[1].transform.GetChild(0).GetComponent<LevelButton>();
        button.level = 2;
        m.ChangeMenu(m.menus[1]);
        Engine.Run(1);
        Assert.Same(button.manager.star[2], button.GetComponent<Image>().sprite);

        // Loading stores world 1 and level 2, sets the board scene to Level1 and opens one of the
        // three mini games first.
        button.LoadLevel();
        Engine.Step();
        Assert.Equal(1, GameSettings.selectedLevelWorld);
        Assert.Equal(2, GameSettings.selectedLevelLevel);
        Assert.Equal("Level1", GameSettings.Instance.selectedLevel);
        Assert.Contains(SceneManager.activeScene, new[] { "Cups", "Race", "Maze" });
        Assert.Equal(GameSettings.Instance.miniGameLevel, SceneManager.activeScene);
        World.Click();
        // After a click in the mini game, up to 60 seconds are allowed to reach Level1 with its
        // four pawns.
        World.Until(() => SceneManager.activeScene == "Level1", 60);
        Assert.Equal(4, GameMode.pawns.Count);
    }
}

public class HelpTests
{
    static string Shown()
    {
        // helpImage is private, so it is read by reflection from the GameSettings instance.
        Texture t = (Texture)typeof(GameSettings).GetField("helpImage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameSettings.Instance);
        // A missing or destroyed texture gives null.
        return t ? t.name : null;
    }

    [Fact]
    public void HelpPausesHidesTheHudAndRollHelpLeadsToBoxHelp()
    {
        World.New(() => PlayerPrefs.SetInt(GameSettings.LANGUAGE_KEY, 1));
        GameSettings.numOfPlayers = 1;
        GameSettings.Instance.selectedLevel = "Level1";
        GameSettings.Instance.StartGame();
        Engine.Step();
        Assert.Equal(0, Time.timeScale);
        Assert.False(HUD.Instance.canvas.gameObject.activeSelf);
        Assert.Equal("roll_dices/help_roll_ar", Shown());
        // This click is not expected to advance the help, so time stays paused.
        Input.Click(new Vector3(400, 470, 0));
        Engine.Step();
        Assert.Equal(0, Time.timeScale);

        // The first World.Click moves from the roll help to the box help; the second closes help,
        // restores time and shows the HUD and player controls.
        World.Click();
        Assert.Equal("boxes/help_boex_ar", Shown());
        Assert.Equal(0, Time.timeScale);
        World.Click();
        Assert.Null(Shown());
        Assert.Equal(1, Time.timeScale);
        Assert.True(HUD.Instance.canvas.gameObject.activeSelf);
        Assert.True(HUD.Instance.playerControls.activeSelf);
    }

    [Fact]
    public void HelpShowsTheEnglishImageWhenNoLanguageIsSaved()
    {
        // With no saved language, help uses the English image.
        World.New();
        GameSettings.Instance.ShowHelp(GameSettings.HelpType.Jump);
        Engine.Step();
        Assert.Equal("jump/help_jump_en", Shown());
        World.Click();
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Shown());
    }
}
