/*
 * Tests of the cups, race and maze mini-games. Each test builds a fresh world, then starts the
 * mini-game with World.Play, which marks the listed pawn indices human, targets "Level1" and
 * clicks away the help. It then drives the game with frame steps, clicks, keys or an input axis.
 * Results are read from the order of GameSettings.Instance.pawns and from "Level1" becoming active
 * again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CupsTests
{
    static Cups Cups { get { return MiniGames.cups; } }

    /// <summary>
    /// Waits, for up to World.Until's 30 seconds of game time, for currPlayerTurn to turn
    /// non-negative. It then gives every cup the same ball state, so the next pick's outcome is set
    /// by the test.
    /// </summary>
    static void Set(bool ball)
    {
        World.Until(() => Cups.currPlayerTurn >= 0);
        foreach (SelectCup c in Cups.singlePlayer.cups) c.hasABall = ball;
    }

    static string[] Order() { return GameSettings.Instance.pawns.Select(p => p.name).ToArray(); }

    [Fact]
    public void AMissIsPlacedAndAHumansMissEndsTheGameInTheOrderSet()
    {
        World.New();
        World.Play("Cups", 1);
        SelectCup cup = Cups.singlePlayer.cups[2];
        Set(false);
        Engine.Step();
        Assert.Equal(1, Cups.currPlayerTurn);
        // World.Click maps this world point to screen pixels through the main orthographic camera;
        // a click here must leave the turn at 1.
        World.Click(new Vector3(5, 3, 0));
        Assert.Equal(1, Cups.currPlayerTurn);
        foreach (SelectCup c in Cups.singlePlayer.cups) c.hasABall = true;
        World.Click(cup.transform.position);
        // After this pick only "Pawn c1" is listed, the cup uses Cups.transpertNor and the turn
        // drops to -1 between rounds.
        Assert.Equal(new[] { "Pawn c1" }, Order());
        Assert.Same(Cups.transpertNor, cup.GetComponent<Renderer>().material);
        Assert.Equal(-1, Cups.currPlayerTurn);

        Set(false);
        Assert.NotSame(Cups.transpertNor, cup.GetComponent<Renderer>().material);
        World.Click(cup.transform.position);
        // The human's miss in the next round ends the game with the full order c4, c3, c2, c1 and
        // Level1 loaded.
        Engine.Step();
        Assert.Equal(new[] { "Pawn c4", "Pawn c3", "Pawn c2", "Pawn c1" }, Order());
        Assert.Equal("Level1", SceneManager.activeScene);
    }

    [Fact]
    public void SeveralMissesDrawAndTheLastPawnLeftEndsTheGame()
    {
        World.New();
        World.Play("Cups", 3);
        Set(false);
        Engine.Step();
        Assert.Equal(3, Cups.currPlayerTurn);
        foreach (SelectCup c in Cups.singlePlayer.cups) c.hasABall = true;
        // With every cup holding a ball, this single pick by the human ends the game, giving the
        // same c4-to-c1 order.
        World.Click(Cups.singlePlayer.cups[0].transform.position);
        Engine.Step();
        Assert.Equal(new[] { "Pawn c4", "Pawn c3", "Pawn c2", "Pawn c1" }, Order());
        Assert.Equal("Level1", SceneManager.activeScene);
    }

    [Fact]
    public void AComputerThatMissedBeforeTheHumanInItsRoundIsPlacedBelowIt()
    {
        World.New();
        World.Play("Cups", 1);
        Set(false);
        Engine.Step();
        World.Click(Cups.singlePlayer.cups[0].transform.position);
        Engine.Step();
        Assert.Equal(new[] { "Pawn c4", "Pawn c3", "Pawn c2", "Pawn c1" }, Order());
    }
}

public class RaceTests
{
    [Fact]
    public void TheLastTwoRunnersFinishingInOneStepAreEachPlacedOnce()
    {
        World.New();
        World.Play("Race");
        foreach (int first in new[] { 0, 2 })
        {
            // Moves a pair of runners to x = 20 together, so two of them finish in the same frame.
            // For example, first = 2 puts runners 2 and 3 at (20, 0, 4) and (20, 0, 6).
            for (int i = first; i < first + 2; i++) RaceMiniGame.Instance.raceCharacters[i].transform.position = new Vector3(20, 0, 2 * i);
            Engine.Step();
        }
        World.Until(() => SceneManager.activeScene == "Level1");
        Assert.Equal(new[] { "Pawn c1", "Pawn c2", "Pawn c3", "Pawn c4" }, GameSettings.Instance.pawns.Select(p => p.name));
    }

    [Fact]
    public void ALosingHumanEndsTheRaceWithTheOthersAheadAndTheFirstLoserLast()
    {
        World.New();
        World.Play("Race", 0);
        RaceMiniGame race = RaceMiniGame.Instance;
        RaceCharacter human = race.raceCharacters[0];
        Assert.Same(human, race.raceCamera.target);
        Assert.False(human.GetComponent<Pawn>());
        // When the first loser is recorded, runner 1 has already won; the final order must be c3,
        // c4, c1, c2.
        World.Until(() => race.lostPawns.Count == 1);
        Assert.True(race.raceCharacters[1].win);
        World.Until(() => SceneManager.activeScene == "Level1");
        Assert.Equal(new[] { "Pawn c3", "Pawn c4", "Pawn c1", "Pawn c2" }, GameSettings.Instance.pawns.Select(p => p.name));
    }

    [Fact]
    public void AJumpingHumanClearsTheObstacleAndFinishesWithTheComputers()
    {
        World.New();
        World.Play("Race", 0);
        RaceMiniGame race = RaceMiniGame.Instance;
        RaceCharacter human = race.raceCharacters[0];
        // Space is pressed only once the human is past x = 9, which is how the test times the
        // jump.
        World.Until(() => human.transform.position.x > 9);
        Input.Press(KeyCode.Space);
        World.Until(() => human.win);
        Assert.Contains(GameSettings.Instance.pawns[0], race.winPawns);
        Assert.True(Camera.main.transform.position.x > 15);
        World.Until(() => SceneManager.activeScene == "Level1");
        Assert.Equal("Pawn c2", GameSettings.Instance.pawns[3].name);
    }
}

public class MazeTests
{
    [Fact]
    public void PawnsReachTheChestInRanksThatBecomeTheTurnOrder()
    {
        World.New();
        World.Play("Maze", 0);
        Maze maze = MiniGames.maze;
        Assert.Single(maze.levels);
        MazeCharacter[] runners = Object.FindObjectsOfType<MazeCharacter>();
        Assert.Equal(4, runners.Length);
        Assert.True(runners[0].isHuman && !runners[1].isHuman);
        Assert.Equal(new Vector3(0, 0, -6), runners[0].transform.position);
        // Holding the vertical axis at 1 walks the human on until one player wins. That winner's
        // pawn must become MiniGame.pawns[0] and open the chest's first slot.
        Input.SetAxis("Vertical", 1);
        World.Until(() => maze.playersWon == 1);
        Assert.Same(GameSettings.Instance.pawns[0], MiniGame.pawns[0]);
        Assert.True(GameObject.Find("Chest").GetComponent<Slots>().slots[0].GetComponent<FCMain>().opened);
        World.Until(() => SceneManager.activeScene == "Level1");
        Assert.Equal("Pawn c1", GameSettings.Instance.pawns[0].name);
        Assert.Equal(4, GameSettings.Instance.pawns.Distinct().Count());
    }
}
