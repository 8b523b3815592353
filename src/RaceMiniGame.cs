/*
 * Spawns one racer per configured player and ranks them as they finish. Finish adds winners to
 * winPawns and losers to lostPawns; if the human loses, every racer still running counts as a
 * winner. When three are placed, the remaining racer is added as a winner. Once all are placed,
 * the new order, winners first and then losers in reverse, goes to GameSettings before the game
 * starts.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class RaceMiniGame : MonoBehaviour 
{
	public static RaceMiniGame Instance;
	public List<Transform> spawnPoints;
	[HideInInspector]
	public List<GameObject> winPawns = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> lostPawns = new List<GameObject>();
	[HideInInspector]
	public List<RaceCharacter> raceCharacters = new List<RaceCharacter>();
	/// <summary>
	/// Player indices still racing. The list starts with four entries, so four players are
	/// expected.
	/// </summary>
	public List<int> IndexesLeft = new List<int>{0,1,2,3};
	public RaceCamera raceCamera;
	
	
	void Awake()
	{
		GameSettings.Instance.ShowHelp(GameSettings.HelpType.Jump);
		Instance = this;
		for(int i = 0; i<GameSettings.Instance.pawns.Count; i++)
		{
			GameObject pawn = Instantiate(GameSettings.Instance.pawns[i], spawnPoints[i].position, Quaternion.Euler(0,90,-5));
			RaceCharacter raceCharacter = pawn.AddComponent<RaceCharacter>();
			raceCharacter.pawn = pawn.GetComponent<Pawn>();
			if(raceCharacter.pawn.isHuman)
			{
				raceCamera.target = raceCharacter;
			}

			raceCharacter.index = i;
			raceCharacters.Add(raceCharacter);
		}
	}
	
	public void Finish(int i, bool win)
	{
		if(win)
		{
			winPawns.Add(GameSettings.Instance.pawns[i]);
			IndexesLeft.Remove(i);
		}
		else
		{
			lostPawns.Add(GameSettings.Instance.pawns[i]);
			IndexesLeft.Remove(i);
			
			if(GameSettings.Instance.pawns[i].GetComponent<Pawn>().isHuman)
			{
				foreach(int index in IndexesLeft)
				{
					winPawns.Add(GameSettings.Instance.pawns[index]);
					raceCharacters[index].win = true;
				}
			}
		}
		
		if(winPawns.Count + lostPawns.Count == 3)
		{
			// This check covers exactly four configured pawns.
			for(int j = 0; j<4; j++)
			{
				if(!winPawns.Contains(GameSettings.Instance.pawns[j]) && ! lostPawns.Contains(GameSettings.Instance.pawns[j]))
				{
					winPawns.Add(GameSettings.Instance.pawns[j]);
					// Marked finished, so its own trigger places it no more.
					raceCharacters[j].win = true;
				}
			}
		}
		
		if(winPawns.Count+lostPawns.Count > 3)
		{
			GameSettings.Instance.pawns = new List<GameObject>();
			GameSettings.Instance.pawns.AddRange(winPawns);
			// Reversing the list ranks a later loser above an earlier one.
			lostPawns.Reverse();
			GameSettings.Instance.pawns.AddRange(lostPawns);
			GameSettings.Instance.StartGame();
		}
	}
}
