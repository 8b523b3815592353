/*
 * Board turn tests. World.Load starts Level1 through GameSettings.StartGame with the given number
 * of human pawns and clicks away two help screens. World.Dice sets the sum of the roll under way.
 * Each test steps frames until pawns have walked and turns have passed, then checks the HUD,
 * positions, animator flags and audio.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TurnTests
{
    [Fact]
    public void AComputerPawnRollsWalksTheSumAndPassesTheTurn()
    {
        World.New();
        World.Load();
        GameMode mode = Board.mode;
        Assert.Equal(4, GameMode.pawns.Count);
        Assert.Equal(0, mode.currTurn);
        World.Dice(5);
        World.Until(() => World.Pawn(0).stepsToMove > 0);
        Text moves = GameObject.Find("Moves").GetComponent<Text>();
        // The Moves label shows the steps left: 5 when walking starts, and 4 one frame after the
        // count drops.
        Assert.Equal("5", moves.text);
        World.Until(() => World.Pawn(0).stepsToMove < 5);
        Engine.Step();
        Assert.Equal("4", moves.text);
        World.Until(() => mode.currTurn == 1);
        Engine.Step();
        // Walking 5 from point 0 leaves pawn 0 at spline point 5, within 0.3 of that board point,
        // and first in arrangedPawns.
        Assert.Equal(5, World.Pawn(0).followSpline.currPoint);
        Assert.True(Vector3.Distance(Board.Point(5), World.Pawn(0).transform.position) < 0.3f);
        Assert.Same(World.Pawn(0), GameMode.arrangedPawns[0]);
        Assert.Equal(new Vector3(0, 150, 0), Board.icons.GetChild(0).localPosition);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1), Board.icons.GetChild(1).localScale);
        Assert.True(Camera.main.transform.position.x < -4);
    }
}

public class HumanTurnTests
{
    [Fact]
    public void AHumanWaitsForTheRollButtonAndPassingAPawnAngersIt()
    {
        World.New();
        World.Load(1);
        GameMode mode = Board.mode;
        Pawn human = World.Pawn(0);
        Assert.True(human.isHuman && !World.Pawn(1).isHuman);
        Assert.True(Board.roll.gameObject.activeInHierarchy);
        Engine.Run(5);
        Assert.Equal(0, human.followSpline.currPoint);
        Assert.Equal(0, mode.currTurn);

        Board.roll.onClick.Invoke();
        // Dice is set after the click because it fills the roll that is already under way.
        World.Dice(3);
        Assert.False(Board.roll.gameObject.activeInHierarchy);
        World.Until(() => mode.currTurn == 1);
        Assert.Equal(3, human.followSpline.currPoint);
        // Pawn 1 rolls 6 and passes the human standing on point 3, which must set the human's
        // Angry flag and play the Angry clip.
        World.Dice(6);
        World.Until(() => mode.currTurn == 2);
        Assert.True(human.anim.GetBool("Angry"));
        Assert.Equal("Angry", AudioManager.Instance.GetComponent<AudioSource>().lastPlayed.name);
        World.Dice(6);
        World.Until(() => mode.currTurn == 3);
        // Pawn 2 also rolls 6 and ends on point 6; pawn 1's Angry flag must stay false.
        Assert.Equal(6, World.Pawn(2).followSpline.currPoint);
        Assert.False(World.Pawn(1).anim.GetBool("Angry"));
    }

    [Fact]
    public void GameManagerTogglesTheMinimapAndPopupsAndResetsWhileTheHudIsHidden()
    {
        World.New();
        World.Load();
        GameManager gm = HUD.Instance.gameManager;
        gm.Minimap();
        Engine.Step();
        Assert.True(gm.minimap.minimap.GetBool("On") && gm.minimap.popUps.GetBool("On"));
        gm.Minimap();
        Assert.True(gm.minimap.minimap.GetBool("Off"));
        gm.Popup();
        Engine.Step();
        gm.Popup();
        Assert.True(gm.minimap.popUpsPull.GetBool("Up") && gm.minimap.popUpsPull.GetBool("Down"));
        Engine.Step();
        gm.minimap.popUpsPull.SetBool("Up", false);
        gm.Popup();
        Engine.Step();
        // The HUD canvas is hidden for one frame; afterwards, clearing Up and calling Popup once
        // more must set Up again.
        HUD.Instance.canvas.gameObject.SetActive(false);
        Engine.Step();
        HUD.Instance.canvas.gameObject.SetActive(true);
        gm.minimap.popUpsPull.SetBool("Up", false);
        gm.Popup();
        Assert.True(gm.minimap.popUpsPull.GetBool("Up"));
    }
}
