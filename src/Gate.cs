/*
 * Sends the moving pawn through a gate: it walks two steps along this gate's enter spline, jumps
 * to the target gate's exit spline, then rejoins the main spline at the target's toPoint and uses
 * up its remaining steps. The target is the paired gate, or else an entry of the static gates list
 * that the owning client picks and broadcasts. The stages chain through pawn callbacks:
 * ActivateCoroutine, then FinishFirst, then FinishSecond and PassTurn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gate : EventBase 
{
	public int toPoint;
	public Gate otherGate;
	public SplineWindow enterSpline, exitSpline;
	public bool notInRandom = false;
	int movesLeft;
	Vector3 pointOffset;
	Pawn p;
	/// <summary>
	/// Holds the pawn's direction while the gate forces forward movement.
	/// </summary>
	bool wasReverse;
	public static int rng = -1;
	public static List<Gate> gates = new List<Gate>();
	public Animator[] anims;
	public float PassTurnDelay = 1f;
	public float delay = .1f;
	Gate pairedGate;
	void Start () 
	{
		pairedGate = otherGate;
		if(!notInRandom)
			gates.Add(this);
	}

	void OnDestroy()
	{
		// Only the gates of the board that is loaded stay in the list.
		gates.Remove(this);
	}

	public override IEnumerator ActivateCoroutine()
	{
		foreach(Animator a in anims)
		{
			a.SetTrigger("Play");
		}

		yield return new WaitForSeconds(delay);

		if(!GameMode.Instance.movingPawn)
			yield break;
		p = GameMode.Instance.movingPawn;
		// Steps the pawn still had left when it entered the gate.
		movesLeft = p.stepsToMove;

		if(p.owner)
		{
			rng = Random.Range(0, gates.Count);
			NetworkManager.SendInts(MessageTarget.Gate, new int[] { rng });
		}
		else
		{
			// Non-owners wait until OnGateReceived sets rng.
			while(rng == -1)
				yield return null;
		}
		
		// A gate paired in the scene always leads to its pair; otherwise each pass picks anew.
		otherGate = pairedGate;
		if(otherGate == null)
		{
			otherGate = gates[rng];
			// Falls back to the next gate in the list when the pick is this gate; a lone gate
			// leads to itself.
			if(otherGate == this || otherGate == null)
			{
				otherGate = gates[(gates.IndexOf(this) + 1) % gates.Count];
			}
		}
		foreach(Animator a in otherGate.anims)
		{
			a.SetTrigger("Play");
		}
		p.followSpline.SetSpline(enterSpline);
		wasReverse = p.followSpline.reverse;
		p.followSpline.reverse = false;
		p.followSpline.StartMoving(0, 0, 0f);
		p.MoveBySteps(2);
		p.callBack = FinishFirst;
		pointOffset = p.followSpline.pointOffset;
		// The offset is zeroed on the gate splines and put back in FinishSecond.
		p.followSpline.pointOffset = Vector3.zero;
		// Reset so the next activation waits for a new value.
		rng = -1;
	}

	public void FinishFirst()
	{
		p.transform.position = otherGate.exitSpline.spline.GetPosition(0);
		p.followSpline.SetSpline(otherGate.exitSpline);
		p.followSpline.StartMoving(0, 0, 0f);
		StartCoroutine(BindSecond());
	}

	IEnumerator BindSecond()
	{
		// reachEvent is bound only after the current frame has ended.
		yield return new WaitForEndOfFrame();
		p.reachEvent = FinishSecond;
	}
	public void FinishSecond()
	{
		p.followSpline.SetSpline(GameMode.Instance.mainSpline);
		p.followSpline.StartMoving(otherGate.toPoint, 0, 0f);
		p.followSpline.pointOffset = pointOffset;
		p.followSpline.UpdateSpline();
		PassTurn();
	}

	void PassTurn()
	{
		p.followSpline.reverse = wasReverse;
		// Entering the gate counts as one step: with 5 steps left the pawn moves 4 more, and with
		// 1 left it settles at its offset and the turn passes after PassTurnDelay.
		if(movesLeft - 1 > 0)
		{
			p.MoveBySteps(movesLeft - 1);
		}
		else
		{
			StartCoroutine(p.MoveToPos(p.transform.position + pointOffset));
			GameMode.Instance.PassTurn(PassTurnDelay);
		}
	}

	public void ActivateBasedOnDirection(bool b)
	{
		// Activates only when the direction matches: b true requires forward movement, b false
		// requires reverse.
		if(GameMode.Instance.movingPawn.followSpline.reverse == !b)
		{
			Activate();
		}
	}
}
