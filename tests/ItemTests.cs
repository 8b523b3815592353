/*
 * Item tests use items given before the board loads. A human uses an item from its HUD slot,
 * either rolling twice and moving the sum or picking an opponent to send back by a roll. A
 * computer may use the same item on the leader. The tests track each pawn's point through forced
 * rolls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests
{
    /// <summary>
    /// A button is pressed by invoking its onClick, the same way a stub Button is pressed.
    /// </summary>
    static void Press(string name) { GameObject.Find(name).GetComponent<Button>().onClick.Invoke(); }

    [Fact]
    public void AHumanUsesRollAgainFromItsSlotRollsTwiceAndMovesTheSum()
    {
        World.New();
        RollAgain item = Board.Item<RollAgain>();
        Board.Give(0, item);
        World.Load(1);
        Pawn p = World.Pawn(0);
        // The pawn holds its own copy of the item, not the asset passed to Give.
        Assert.NotSame(item, p.items[0]);
        Button slot = HUD.Instance.itemSlots[0];
        Assert.True(slot.gameObject.activeSelf && !HUD.Instance.itemSlots[1].gameObject.activeSelf);
        Assert.Same(item.englishIcon, slot.GetComponent<Image>().sprite);

        // Using the item removes it from the pawn, hides its slot and shows its icon as the used
        // item.
        slot.onClick.Invoke();
        Assert.Empty(p.items);
        Assert.False(slot.gameObject.activeSelf);
        Assert.Same(item.englishIcon, HUD.Instance.usedIcon.sprite);
        // Each roll waits for the dice prompt and presses it. Rolls of 3 and 4 move the pawn 3 + 4
        // = 7 points.
        World.Until(() => GameObject.Find("ui(Clone)") != null);
        Press("ui(Clone)");
        World.Dice(3);
        World.Until(() => GameObject.Find("ui(Clone)") != null);
        Press("ui(Clone)");
        World.Dice(4);
        World.Until(() => Board.mode.currTurn == 1);
        Assert.Equal(7, p.followSpline.currPoint);
        Assert.Null(GameObject.Find("ui(Clone)"));
    }

    // Back by 9 from point 7, the walk reaches the start with steps to spare.
    [Theory]
    [InlineData(3, 4)]
    [InlineData(9, 0)]
    public void AHumanSendsThePressedOpponentBackByItsRollAndTheTurnPassesOnce(int back, int point)
    {
        World.New();
        Board.Give(0, Board.Item<OpponentBackwards>());
        World.Load(1);
        GameMode mode = Board.mode;
        Board.roll.onClick.Invoke();
        World.Dice(3);
        // These rolls put pawn 1 on 5, pawn 2 on 7 and pawn 3 on 2, while the human stays on 3.
        foreach (int sum in new[] { 5, 7, 2 })
        {
            int turn = mode.currTurn;
            World.Until(() => mode.currTurn == turn + 1);
            World.Dice(sum);
        }
        World.Until(() => mode.currTurn == 0);
        HUD.Instance.itemSlots[0].onClick.Invoke();
        World.Until(() => HUD.Instance.itemPlayerOptions.gameObject.activeSelf);
        // There is one button per opponent. Button 1 shows pawn 2's icon, so pressing it targets
        // the pawn on 7.
        Button[] buttons = Object.FindObjectsOfType<Button>().Where(b => b.transform.parent == HUD.Instance.itemPlayerOptions).ToArray();
        Assert.Equal(3, buttons.Length);
        Assert.Same(World.Pawn(2).icon, buttons[1].GetComponent<Image>().sprite);
        buttons[1].onClick.Invoke();
        Assert.False(HUD.Instance.itemPlayerOptions.gameObject.activeSelf);
        Assert.Equal("tsetse", AudioManager.Instance.SoundEffect.lastPlayed.name);
        // The roll that sets the distance is given only after canPassTurn goes false.
        World.Until(() => !mode.canPassTurn);
        World.Dice(back);
        World.Until(() => mode.currTurn == 1);
        // For the case of 3, pawn 2 goes back from 7 to 7 - 3 = 4.
        Assert.Equal(point, World.Pawn(2).followSpline.currPoint);
        // The pawn's spline direction is forward again after being sent back.
        Assert.False(World.Pawn(2).followSpline.reverse);
        // Using the item does not move the user itself.
        Assert.Equal(3, World.Pawn(0).followSpline.currPoint);
    }

    [Fact]
    public void AComputerMaySendTheLeaderBack()
    {
        World.New();
        // A seed where its 60% chance to use the item comes up at its first turn.
        Random.InitState(1);
        // Pawn 3, the last to play, holds the item.
        Board.Give(3, Board.Item<OpponentBackwards>());
        World.Load();
        GameMode mode = Board.mode;
        World.Dice(4);
        foreach (int sum in new[] { 9, 6 })
        {
            int turn = mode.currTurn;
            World.Until(() => mode.currTurn == turn + 1);
            World.Dice(sum);
        }
        // Rolls of 4, 9 and 6 make pawn 1, on 9, the leader when pawn 3 plays.
        World.Until(() => mode.currTurn == 3);
        Assert.Empty(World.Pawn(3).items);
        World.Until(() => World.Pawn(1).followSpline.reverse);
        World.Until(() => !mode.canPassTurn);
        World.Dice(5);
        World.Until(() => mode.currTurn == 0);
        // The leader goes back by 5, from 9 to 4.
        Assert.Equal(4, World.Pawn(1).followSpline.currPoint);
        // Pawn 3 used its turn on the item and did not move from 0.
        Assert.Equal(0, World.Pawn(3).followSpline.currPoint);
    }
}
