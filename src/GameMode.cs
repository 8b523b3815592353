/*
 * Runs turn order for the board game: spawns pawns from GameSettings, advances turns, throws dice,
 * moves pawns by the sum, and ends the game when fewer than two pawns remain. In network play the
 * owner client rolls and broadcasts values, and the receive handlers store them in static fields
 * or replay the throw. canPassTurn blocks PassTurn during a throw, and onEndRoll chains what runs
 * after a roll finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMode : MonoBehaviour 
{
	public static GameMode Instance;
	public Transform[] spawnPoints;
	/// <summary>
	/// pawns shrinks as pawns finish, finishedPawns keeps finishing order, allPawns keeps every
	/// spawned pawn, and arrangedPawns is the ranking rebuilt from both.
	/// </summary>
	public static List<Pawn> pawns, allPawns, finishedPawns, arrangedPawns;
	public SplineWindow mainSpline;
	public SplineScore splineScore;
	/// <summary>
	/// Finish only accepts a pawn standing on this spline point index.
	/// </summary>
	public int lastPointIndex = 59;
	public Vector3[] playerOffsets;
	public int currTurn{get;set;}
	public bool canPassTurn{
		get;
		set;
	}
	/// <summary>
	/// currTurn must stay within 0..pawns.Count-1, which PassTurnInternal and Finish keep.
	/// </summary>
	public Pawn currPawn{get{return pawns[currTurn];}}
	public Pawn movingPawn{get;set;}
	/// <summary>
	/// Returns the last pawn in allPawns flagged owner, or the current pawn if none is.
	/// </summary>
	public Pawn ownerPawn{
		get{
			Pawn p = currPawn;
			foreach(Pawn t in allPawns)
			{
				if(t.owner)
				{
					p = t;
				}
			}
			return p;
		}
	}
	#region Throwing Dices
	public AudioClip ChestClip;
	public Vector3 startRotation;
	public Dices dices;
	public List<int> dicesResult;
	public List<int> diceNumbers;
	public DiceCallBack onEndRoll;
	#endregion
	
	#region Initialising Game
	void Awake()
	{
		Instance = this;
	}
	
	void Start () 
	{
		pawns = new List<Pawn>();
		finishedPawns = new List<Pawn>();
		// Spawn point i is used for settings pawn i, so there must be at least as many spawn
		// points as pawns.
		for(int i = 0; i < GameSettings.Instance.pawns.Count; i++)
		{
			SpawnPawn(GameSettings.Instance.pawns[i], spawnPoints[i].position);
		}
		
		BindReceiveActions();

		allPawns = new List<Pawn>(pawns);
		arrangedPawns = new List<Pawn>(pawns);
		// Starts at -1 so the first incrementing PassTurn selects pawn 0.
		currTurn = -1;
		canPassTurn = true;
		PassTurn(0f);
		if(currPawn.isHuman && !NetworkManager.connected)
		{
			HUD.Instance.TogglePlayerControls(false);
		}

		GameSettings.Instance.ShowHelp(GameSettings.HelpType.Roll);
	}

	void BindReceiveActions()
	{
		NetworkManager.BindReceive(MessageTarget.Dice, OnDiceRecieve);
		NetworkManager.BindReceive(MessageTarget.Gate, OnGateReceived);
		NetworkManager.BindReceive(MessageTarget.ChoosePath, OnChoosePathReceive);
		NetworkManager.BindReceive(MessageTarget.Chest, OnChestReceive);

	}

	/// <summary>
	/// Replays a dice throw sent by another client by its roll type; a "rolt" of 0 or a missing field
	/// is ignored.
	/// </summary>
	void OnDiceRecieve(JSONObject obj)
	{
		// The JSON numbers in "nums" are truncated to int, as in the other receive handlers.
		JSONObject arr = obj.GetField("nums");
		List<int> list = new List<int>();
		for(int i = 0; i < arr.list.Count; i++)
		{
			list.Add((int)arr.list[i].n);
		}
		
		if(list.Count <= 0)
			return;

		int roll = 0;
		obj.GetField(ref roll, "rolt");
		if(roll == 0)
			return;

		int pawnID = -1;
		obj.GetField(ref pawnID, "pawn");
		if(pawnID < 0 || pawnID >= pawns.Count)
			return;
		
		// The sender's values are stored in diceNumbers before the throw is replayed.
		diceNumbers = new List<int>(list);

		if(roll == (int)Dices.RollType.JustRoll)
		{
			RollTwoDices(pawns[pawnID]);
		}
		else if(roll == (int)Dices.RollType.RollAndRun)
		{
			RollDices(pawns[pawnID]);
		}
	}

	void OnGateReceived(JSONObject obj)
	{
		JSONObject arr = obj.GetField("nums");
		List<int> list = new List<int>();
		for(int i = 0; i < arr.list.Count; i++)
		{
			list.Add((int)arr.list[i].n);
		}
		if(list.Count <= 0)
			return;
		// The index must fall inside Gate.gates, which a waiting gate reads through Gate.rng.
		if(list[0] < 0 || list[0] >= Gate.gates.Count)
			return;
		Gate.rng = list[0];
	}

	void OnChestReceive(JSONObject obj)
	{
		JSONObject arr = obj.GetField("nums");
		List<int> list = new List<int>();
		for(int i = 0; i < arr.list.Count; i++)
		{
			list.Add((int)arr.list[i].n);
		}
		if(list.Count <= 0)
			return;
		if(list[0] < 0)
			return;
		// Chest's coroutine polls this value until it is set.
		Chest.rng = list[0];
	}

	void OnChoosePathReceive(JSONObject obj)
	{
		JSONObject arr = obj.GetField("nums");
		List<int> list = new List<int>();
		for(int i = 0; i < arr.list.Count; i++)
		{
			list.Add((int)arr.list[i].n);
		}
		// Expects a pawn index followed by a subway value.
		if(list.Count < 2)
			return;
		if(list[0] < 0 || list[0] >= pawns.Count)
			return;
		pawns[list[0]].followSpline.SetCurrentSubway(list[1]);
	}

	public void SpawnPawn(GameObject p,  Vector3 position)
	{
		GameObject t =Instantiate(p, position, Quaternion.Euler(startRotation));
		
		// i is the new pawn's index and selects its entry in playerOffsets.
		int i = pawns.Count;
		pawns.Add(t.GetComponent<Pawn>());
		FollowSpline tempFollowSpline = pawns[i].GetComponent<FollowSpline>();
		tempFollowSpline.offsetType = FollowSpline.OffsetType.Constant;
		tempFollowSpline.pointOffset = playerOffsets[i];
		tempFollowSpline.SetSpline(mainSpline);

		// The first numOfPlayers pawns become human; with 2 players and 4 pawns, pawns 0 and 1 are
		// player controlled and 2 and 3 use Random.
		if(i < GameSettings.numOfPlayers)
			pawns[i].isHuman = true;

		if(pawns[i].isHuman)
		{
			tempFollowSpline.controlType = FollowSpline.ControlType.PlayerControlled;
			HUD.Instance.SetPawnItem(pawns[i]);
		}
		else
		{
			tempFollowSpline.controlType = FollowSpline.ControlType.Random;
		}
	}
	#endregion

	#region Game Flow
	public IEnumerator ThrowDice(Pawn playerToMove = null, Dices.RollType rollType = Dices.RollType.RollAndRun)
	{

		if(playerToMove == null)
			playerToMove = currPawn;
		
		AudioManager.Instance.PlayDiceSounds();
		
		// While false, PassTurn calls return early, so a turn can't advance mid-throw.
		canPassTurn = false;

		// Only the owner rolls: Random.Range(1, 7) gives 1 to 6 per die, and the values, roll type
		// and pawn index go to the other clients, whose OnDiceRecieve replays them.
		if(currPawn.owner)
		{
			JSONObject temp = new JSONObject();
			
			diceNumbers = new List<int>();
			int a = Random.Range(1, 7),
			    b = Random.Range(1, 7);
			
			temp.AddField("rolt", (int)rollType);
			temp.AddField("pawn", pawns.IndexOf(playerToMove));
			
			JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
			data.Add(a);
			data.Add(b);
			diceNumbers.Add(a);
			diceNumbers.Add(b);
			temp.AddField("nums", data);
			NetworkManager.Instance.SendObject(temp, MessageDirection.DirectionClientToClient, MessageTarget.Dice);
		}
		// The throw takes about 3.5 s: 1 s, Roll, 2 s, Calculate, then 0.5 s before onEndRoll
		// runs.
		yield return new WaitForSeconds(1f);
		dices.Roll();
		dices.owner = playerToMove;

		yield return new WaitForSeconds(2f);

		dices.Calculate();

		yield return new WaitForSeconds(.5f);
		if(onEndRoll != null)
			onEndRoll(playerToMove);
		
		canPassTurn = true;
	}

	/// <summary>
	/// Sums and then clears dicesResult, so [3, 5] returns 8 and a second call returns 0 until new
	/// results arrive.
	/// </summary>
	public int AddUpDices()
	{
		int i = 0;
		foreach(int j in dicesResult)
		{
			i += j;
		}
		dicesResult = new List<int>();
		return i;
	}
	#endregion
	#region Managing PlayePawns
	public void PassTurn(float t = 0f, bool bIncrement = true)
	{
		if(!canPassTurn)
			return;

		// RollDices adds MovePawn with +=, so clearing stops handlers from piling up across turns.
		onEndRoll = null;
		ArrangePawns();
		StartCoroutine(PassTurnInternal(t, bIncrement));
	}

	IEnumerator PassTurnInternal(float t, bool bIncrement = true)
	{
		// Delays of 0.1 s or less run with no wait.
		if(t > 0.1f)
			yield return new WaitForSeconds(t);

		if(bIncrement)
			currTurn += 1;
		
		// Wraps around: with 3 pawns, turn 2 plus one becomes 0. Without the increment, the same
		// index names the pawn that moved into that slot after a removal.
		currTurn %= pawns.Count;
		currPawn.StartTurn();
		ArrangePawns();
	}

	void ArrangePawns()
	{
		// Finished pawns come first in finishing order, then the remaining pawns sorted by Pawn's
		// own comparison.
		arrangedPawns = new List<Pawn>();
		arrangedPawns.AddRange(finishedPawns);
		List<Pawn> temp = new List<Pawn>(pawns);
		temp.Sort();
		arrangedPawns.AddRange(temp);
	}

	public void Finish(Pawn pawn = null)
	{
		if(!pawn)
			pawn = currPawn;
		if(pawn.followSpline.currPoint != lastPointIndex)
		{
			return;
		}
		finishedPawns.Add(pawn);
		pawns.Remove(pawn);
		// The last pawn in the list finishing leaves the index past the end.
		if(currTurn >= pawns.Count)
			currTurn = 0;
		
		
		// With fewer than two pawns left, GameOver runs one second later through Invoke by name.
		if(pawns.Count < 2)
		{
			Invoke("GameOver", 1f);
		}
		else
		{	
			movingPawn = null;
			// No increment, because Remove shifted the next pawn into the currTurn slot.
			PassTurn(0f, false);
		}
	}

	public void GameOver()
	{
		ArrangePawns();
		GameSettings.ArrangedPawns = arrangedPawns;
		foreach(Pawn p in GameSettings.ArrangedPawns)
		{
			// Ranked pawns are kept alive across the scene load.
			DontDestroyOnLoad(p);
		}
		JSONObject temp = new JSONObject();
		// Other clients load the results scene through ReceiveWin.
		NetworkManager.Instance.SendObject(temp, MessageDirection.DirectionClientToClient, MessageTarget.WinScene);
		NetworkManager.BindReceive(MessageTarget.WinScene, ReceiveWin);
		GameSettings.Instance.LoadLevel("GameOver", false);
	}

	void ReceiveWin(JSONObject obj)
	{
		ArrangePawns();
		GameSettings.ArrangedPawns = arrangedPawns;
		foreach(Pawn p in GameSettings.ArrangedPawns)
		{
			DontDestroyOnLoad(p);
		}
		GameSettings.Instance.LoadLevel("GameOver", false);
	}

	public void RollTwoDices(Pawn p = null)
	{
		HUD.Instance.TogglePlayerControls(false);
		StartCoroutine(ThrowDice(p, Dices.RollType.JustRoll));
		// Play runs on currPawn even when p is another pawn.
		currPawn.Play();
	}
	public void RollDices(Pawn p)
	{
		HUD.Instance.TogglePlayerControls(false);
		StartCoroutine(ThrowDice(p));
		currPawn.Play();
		// After the throw, the pawn moves by the dice sum.
		onEndRoll += MovePawn;
	}

	public void RollDices()
	{
		HUD.Instance.TogglePlayerControls(false);
		StartCoroutine(ThrowDice(currPawn));
		currPawn.Play();
		onEndRoll += MovePawn;
	}

	public void MovePawn(Pawn p)
	{
		p.MoveBySteps(AddUpDices());
	}
	#endregion

	
	void OnGUI()
	{
	}
}
