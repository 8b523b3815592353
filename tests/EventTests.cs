/*
 * These tests drive the board's special points: ladders, gates and chests. Each test builds a
 * board, forces dice totals with World.Dice and advances frames until a turn or pawn condition
 * holds. It then checks where the pawn ended, which animations and sounds fired, and that the turn
 * passed exactly once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests
{
    /// <summary>
    /// The 0.3 tolerance accepts a pawn that is close to, but not exactly on, its target position.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.3f; }

    [Fact]
    public void APawnStoppingAtALadderFootClimbsToItsPointAndTheTurnPassesOnce()
    {
        World.New();
        World.Load();
        // A roll of 4 ends at 12, so only the ladder built with 4 and 12 should act; the other is
        // merely passed over.
        Ladder passed = Board.Ladder(2, 20), ladder = Board.Ladder(4, 12);
        Pawn p = World.Pawn(0);
        World.Dice(4);
        // The test treats speed 8 as the sign of the climb and speed 6 as the return to the main
        // spline.
        World.Until(() => p.speed == 8);
        Assert.True(p.anim.GetBool("Look") && p.anim.GetBool("Ladder"));
        Assert.Same(ladder.ladderSettings.firstSound, AudioManager.Instance.SoundEffect.lastPlayed);
        Assert.False(p.fakeShadow.activeSelf);
        Assert.Same(ladder.ladderSpline, p.followSpline.splineWindow);
        World.Until(() => p.speed == 6);
        Assert.Same(Board.mode.mainSpline, p.followSpline.splineWindow);
        Assert.Equal(12, p.followSpline.currPoint);
        Assert.False(p.anim.GetBool("Ladder"));
        Assert.True(p.fakeShadow.activeSelf);
        World.Until(() => Board.mode.currTurn == 1);
        // Two more seconds with currTurn still 1 show that the turn was not passed a second time.
        Engine.Run(2);
        Assert.Equal(1, Board.mode.currTurn);
        Assert.True(Near(Board.Point(12) + new Vector3(0, 0, -0.2f), p.transform.position));
    }

    [Fact]
    public void APawnStoppingAtAGateComesOutOfTheOtherAtItsPoint()
    {
        World.New();
        World.Load();
        // A roll of 5 stops on the first gate. Since it is the only other gate, the pawn leaves
        // through b's exit spline and lands on 16.
        Gate a = Board.Gate(5, 6), b = Board.Gate(15, 16);
        Pawn p = World.Pawn(0);
        World.Dice(5);
        World.Until(() => p.followSpline.splineWindow == b.exitSpline);
        Assert.True(a.anims[0].GetBool("Play") && b.anims[0].GetBool("Play"));
        Assert.Equal(Vector3.zero, p.followSpline.pointOffset);
        World.Until(() => Board.mode.currTurn == 1);
        Assert.Same(Board.mode.mainSpline, p.followSpline.splineWindow);
        Assert.Equal(16, p.followSpline.currPoint);
        Assert.Equal(new Vector3(0, 0, -0.2f), p.followSpline.pointOffset);
        Assert.True(Near(Board.Point(16) + new Vector3(0, 0, -0.2f), p.transform.position));
    }

    [Fact]
    public void OnABoardLoadedAgainTheGatesAreThoseOfThatBoard()
    {
        // The board is loaded twice, each time with two new gates. A count of 2 after the second
        // load means the static Gate.gates list no longer holds the first board's gates, and the
        // exit at 16 belongs to the second board.
        World.New();
        World.Load();
        Board.Gate(15, 16);
        Board.Gate(5, 6);
        Engine.Step();
        World.Load();
        Board.Gate(15, 16);
        Board.Gate(5, 6);
        Engine.Step();
        Assert.Equal(2, Gate.gates.Count);
        World.Dice(5);
        World.Until(() => Board.mode.currTurn == 1);
        Assert.Equal(16, World.Pawn(0).followSpline.currPoint);
    }

    // A seed where the first two passes through the first gate draw different exits.
    [Fact]
    public void EachPassThroughAGatePicksItsExitAnewAndALoneGateLeadsToItself()
    {
        World.New();
        World.Load();
        Gate[] gates = { Board.Gate(5, 6), Board.Gate(15, 16), Board.Gate(20, 21) };
        // The seed is set after the gates are built, so only the exit draws depend on it.
        Random.InitState(2);
        for (int turn = 1; turn <= 2; turn++)
        {
            World.Dice(5);
            World.Until(() => Board.mode.currTurn == turn);
        }
        // The points are sorted because which pawn drew which exit depends on the seed; only the
        // pair 16 and 21 is fixed.
        Assert.Equal(new[] { 16, 21 }, new[] { World.Pawn(0).followSpline.currPoint, World.Pawn(1).followSpline.currPoint }.OrderBy(i => i));
        // With the other two gates destroyed, the gate at 5 has no other exit left, so pawn 2
        // comes out at its own point 6.
        Object.Destroy(gates[1].gameObject);
        Object.Destroy(gates[2].gameObject);
        World.Dice(5);
        World.Until(() => Board.mode.currTurn == 3);
        Assert.Equal(6, World.Pawn(2).followSpline.currPoint);
    }

    [Fact]
    public void AChestGivesARandomItemUnlessTheItemListIsFull()
    {
        World.New();
        World.Load();
        RollAgain item = Board.Item<RollAgain>();
        // Both chests hold the same item. The roll of 4 opens the first chest; the second, at 7,
        // is used with a full item list.
        Chest chest = Board.Chest(4, item), other = Board.Chest(7, item);
        Pawn p = World.Pawn(0);
        World.Dice(4);
        World.Until(() => p.items.Count == 1);
        Assert.True(chest.GetComponent<FCMain>().opened);
        Assert.Same(p, p.items[0].owner);
        Assert.True(HUD.Instance.powerupScene.activeSelf);
        Assert.Same(item.englishIcon, HUD.Instance.powerupIcon.sprite);
        World.Until(() => Board.mode.currTurn == 1);
        Assert.False(HUD.Instance.powerupScene.activeSelf);
        // Chest.rng is back to -1 once the turn has passed.
        Assert.Equal(-1, Chest.rng);

        // A limit of 0 makes the item list already full, so the chest at 7 must stay closed and
        // give nothing.
        World.Pawn(1).maxItemNumber = 0;
        World.Dice(7);
        World.Until(() => Board.mode.currTurn == 2, 6);
        Assert.Empty(World.Pawn(1).items);
        Assert.False(other.GetComponent<FCMain>().opened);
    }
}
