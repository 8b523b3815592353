/*
 * Fork tests cover a split in the route. A computer takes a branch on its own, a human's walk
 * pauses until SetCurrentSubway is called, and a branch choice received as a network message is
 * applied to a later pawn. Finish tests cover pawns reaching the end of a ten-point board. They
 * check the finishing order, turn passing among the unfinished pawns, and the GameOver scene's
 * ranking, spawn positions, clips, score and per-level stars. They also cover the skip button and
 * the Replay, Continue and BackToMenu navigation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ForkTests
{
    [Fact]
    public void AtAForkTheComputerTakesItsBranchAHumanWaitsAndAPeersChoiceIsKept()
    {
        World.New();
        Board.fork = new[] { 3, 4, 8 };
        GameSettings.Instance.pawns[1].AddComponent<AIControlled>();
        World.Load(1);
        GameMode mode = Board.mode;
        // The pawn is set up as the AI before loading, so only pawn 1 chooses its own branch.
        FollowSpline human = World.Pawn(0).followSpline;
        Board.roll.onClick.Invoke();
        World.Dice(6);
        // CurrSubway -2 is the state the test waits for while the human's walk is paused at the
        // fork.
        World.Until(() => human.CurrSubway == -2);
        // After two more seconds, the human is still at 3 with 3 of its 6 steps left, so it waits
        // rather than choosing.
        Engine.Run(2);
        Assert.Equal(3, human.currPoint);
        Assert.Equal(3, World.Pawn(0).stepsToMove);
        // Choosing branch 0 resumes the walk, and the remaining 3 steps take the human from 3 to
        // 6.
        human.SetCurrentSubway(0);
        World.Until(() => mode.currTurn == 1);
        Assert.Equal(6, human.currPoint);

        // The message is broadcast before the computer's turn. The computer still ends at 9 by its
        // own choice, and pawn 2 ends at 5 as the message sets.
        NetworkMessage.BroadcastObject(new JSONObject("{\"d\":3,\"pl\":{\"tar\":5,\"nums\":[2,0]}}"));
        World.Dice(5);
        World.Until(() => mode.currTurn == 2);
        Assert.Equal(9, World.Pawn(1).followSpline.currPoint);
        World.Dice(5);
        World.Until(() => mode.currTurn == 3);
        Assert.Equal(5, World.Pawn(2).followSpline.currPoint);
    }
}

public class FinishTests
{
    /// <summary>
    /// The key is "level" followed by world and level, so world 1 level 1 reads "level11".
    /// </summary>
    static int Level { get { return PlayerPrefs.GetInt("level" + GameSettings.selectedLevelWorld + GameSettings.selectedLevelLevel); } }

    [Fact]
    public void ComputersFinishInTurnAndTheResultsShowThemInThatOrder()
    {
        World.New();
        // On a ten-point board, each roll of 11 below carries the moving pawn past the end.
        Board.points = 10;
        GameSettings.Instance.miniGameLevel = "Cups";
        World.Load();
        Pawn[] pawns = GameMode.allPawns.ToArray();
        for (int i = 0; i < 3; i++)
        {
            World.Dice(11);
            World.Until(() => GameMode.finishedPawns.Count == i + 1);
            Assert.Same(pawns[i], GameMode.finishedPawns[i]);
        }
        // After three finishes, one pawn is left unfinished. The game still goes to GameOver and
        // ranks that pawn last, matching the original order.
        Assert.Single(GameMode.pawns);
        World.Until(() => SceneManager.activeScene == "GameOver");
        Assert.Equal(pawns, GameSettings.ArrangedPawns);
        // One step into GameOver, the board's pawns are destroyed, so each compares as false.
        Engine.Step();
        Assert.All(pawns, p => Assert.False(p));
        // Ranks are matched by spawn position. The clone at spawn point i is the prefab c(i+1)
        // with its Win value set to rank i+1.
        Animator[] shown = Object.FindObjectsOfType<Animator>();
        for (int i = 0; i < 4; i++)
        {
            Animator a = shown.Single(s => s.transform.position == Host.win.spawnPoint[i].position);
            Assert.Equal("Pawn c" + (i + 1) + "(Clone)", a.name);
            Assert.Equal(i + 1, a.GetInteger("Win"));
        }
        // With only computers playing, Score becomes 1 while the star count stays at 0.
        Assert.Equal(1, PlayerPrefs.GetInt("Score"));
        Assert.Equal(0, PlayerPrefs.GetInt(GameSettings.STAR_COUNT_KEY));
        Assert.Equal("win", Host.win.GetComponent<AudioSource>().lastPlayed.name);
        // GameOverObj appears between 4.8 and 5.1 seconds after the scene starts.
        Engine.Run(4.8f);
        Assert.False(Host.win.GameOverObj.activeSelf);
        Engine.Run(0.3f);
        Assert.True(Host.win.GameOverObj.activeSelf);
        Host.win.Replay();
        Engine.Step();
        Assert.Equal("Cups", SceneManager.activeScene);
    }

    [Fact]
    public void APawnLandingOnTheEndPassesTheTurnOnceToTheNextHuman()
    {
        World.New();
        Board.points = 10;
        World.Load(2);
        Board.roll.onClick.Invoke();
        World.Dice(9);
        World.Until(() => GameMode.finishedPawns.Count == 1);
        Engine.Run(3);
        Assert.Same(World.Pawn(1), Board.mode.currPawn);
        Assert.True(Board.roll.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheLastFinisherFromBehindIsRankedByItsFinishAndTheTurnStaysInTheList()
    {
        World.New();
        Board.points = 10;
        World.Load();
        for (int i = 1; i <= 2; i++)
        {
            World.Dice(11);
            World.Until(() => GameMode.finishedPawns.Count == i);
        }
        // currTurn indexes the unfinished pawns. After pawns 0 and 1 finish, index 0 is pawn 2 and
        // index 1 is pawn 3, so this roll of 3 moves pawn 2 without finishing it.
        World.Dice(3);
        World.Until(() => Board.mode.currTurn == 1);
        World.Dice(11);
        World.Until(() => GameMode.finishedPawns.Count == 3);
        // Pawn 3 was last in the list, so after it finishes, the turn wraps to pawn 2 instead of
        // pointing past the end.
        Assert.Same(World.Pawn(2), Board.mode.currPawn);
        World.Until(() => SceneManager.activeScene == "GameOver");
        // Pawn 3 finished before pawn 2, so it ranks third and pawn 2 fourth.
        Assert.Equal(new[] { 0, 1, 3, 2 }.Select(World.Pawn), GameSettings.ArrangedPawns);
    }

    [Fact]
    public void AFinishedHumanCanSkipAndEarnsThreeStarsForItsLevel()
    {
        // The star count starts at 1, so earning 3 stars for this level must bring it to 4.
        World.New(() => PlayerPrefs.SetInt(GameSettings.STAR_COUNT_KEY, 1));
        GameSettings.selectedLevelWorld = 2;
        GameSettings.selectedLevelLevel = 5;
        Board.points = 10;
        World.Load(1);
        SkipButton skip = Board.skip.GetComponent<SkipButton>();
        Board.roll.onClick.Invoke();
        World.Dice(4);
        World.Until(() => Board.mode.currTurn == 1);
        // The skip panel stays hidden while the human has not finished.
        Assert.False(Board.skip.GetChild(0).gameObject.activeSelf);
        // Turns 1 to 3 go to the computers; the modulo makes the last wait end when currTurn is
        // back at 0.
        for (int turn = 1; turn < 4; turn++)
        {
            World.Dice(2);
            World.Until(() => Board.mode.currTurn == (turn + 1) % 4);
        }
        Board.roll.onClick.Invoke();
        World.Dice(12);
        World.Until(() => GameMode.finishedPawns.Count == 1);
        Engine.Step();
        Assert.True(Board.skip.GetChild(0).gameObject.activeSelf);
        skip.Skip();
        Engine.Step(2);
        Assert.Equal("GameOver", SceneManager.activeScene);
        // World 2 level 5 stores its stars under "level25".
        Assert.Equal(3, PlayerPrefs.GetInt("level25"));
        Assert.Equal(4, PlayerPrefs.GetInt(GameSettings.STAR_COUNT_KEY));
        Host.win.Continue();
        Engine.Step();
        Assert.Equal("MainMenu", SceneManager.activeScene);
    }

    [Fact]
    public void StarsOnlyRiseAndALastHumanHearsTheLoseClip()
    {
        World.New(() =>
        {
            PlayerPrefs.SetInt("level11", 2);
            PlayerPrefs.SetInt(GameSettings.STAR_COUNT_KEY, 2);
        });
        GameSettings.selectedLevelWorld = GameSettings.selectedLevelLevel = 1;
        // The ranking is built directly from copies of the four pawns, with the only human placed
        // last.
        List<Pawn> order = GameSettings.Instance.pawns.Select(p => Object.Instantiate(p).GetComponent<Pawn>()).ToList();
        order[3].isHuman = true;
        GameSettings.ArrangedPawns = order;
        SceneManager.LoadScene("GameOver");
        Engine.Step(2);
        Assert.Equal("lose", Host.win.GetComponent<AudioSource>().lastPlayed.name);
        // The level already had 2 stars, so a worse result leaves both the level and the total
        // star count unchanged.
        Assert.Equal(2, Level);
        Assert.Equal(2, PlayerPrefs.GetInt(GameSettings.STAR_COUNT_KEY));
        Host.win.BackToMenu();
        Engine.Step();
        Assert.Equal("MainMenu", SceneManager.activeScene);
    }
}
