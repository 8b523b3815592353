/*
 * Base class for ranked mini games. A shared pawns list holds one finishing slot per configured
 * player; Win fills slots from the front and Lost fills them from the back. Each placement calls
 * TryEndMiniGame, which ends the round once enough slots are filled and hands the resulting order
 * to GameSettings. Instance refers to the most recently awakened game.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MiniGame : MonoBehaviour
{
	public static MiniGame Instance;
	public static List<GameObject> pawns = new List<GameObject>();
	Transform rankingSlots;
	public bool finishWhenOnlyOneLeft = true;
	void Awake()
	{
		Instance = this;
		
		// The static list is replaced on every Awake, so each new game starts with all slots
		// empty.
		pawns = new List<GameObject>();
		
		for(int i =0; i<GameSettings.Instance.pawns.Count; i++)
		{
			pawns.Add(null);
		}
	}
	
	public virtual void Win(int index)
	{
		for(int i = 0; i<pawns.Count; i++)
		{
			if(pawns[i] == null)
			{
				pawns[i] = GameSettings.Instance.pawns[index];
				break;
			}
		}
		TryEndMiniGame();
	}
	
	public virtual void Win(int index, int rank)
	{
		// Places the pawn directly at the given rank, overwriting whatever was there.
		pawns[rank] = GameSettings.Instance.pawns[index];
		Debug.Log("WTF");
		
		TryEndMiniGame();
	}
	
	public virtual void Lost(int index)
	{
		for(int i = 0; i<pawns.Count; i++)
		{
			int rank = pawns.Count-1 - i;
			if(pawns[rank] == null)
			{
				pawns[rank] = GameSettings.Instance.pawns[index];
				break;
			}
		}
		TryEndMiniGame();
	}
	
	public void TryEndMiniGame()
	{
		int limit =  finishWhenOnlyOneLeft ? 3 : 4;
		
		int i = 0;
		List<int> pawnIndex = new List<int>();
		int lastIndex = -1;
		for(int j = 0; j<pawns.Count; j++)
		{
			if(pawns[j]!=null)
			{
				i++;
				pawnIndex.Add(GameSettings.Instance.pawns.IndexOf(pawns[j]));
			}
		}
		
		// With three players placed, the first player index missing from pawnIndex fills the empty
		// slot; for example, placed players 0, 2 and 3 leave player 1 for it.
		if(i==3)
		{
			for(int j = 0; j<pawns.Count; j++)
			{
				lastIndex = j;
				bool stop = false;
				
				foreach(int k in pawnIndex )
				{
					if(k==j)
					stop = true;
				}
				
				if(!stop)
				{
					lastIndex = j;
					break;
				}
			}
			
			for(int j = 0; j<pawns.Count; j++)
			{
				if(pawns[j] == null)
				{
					pawns[j] = GameSettings.Instance.pawns[lastIndex];
				}
			}
		}
		
		// i is not recounted after that fill, so with finishWhenOnlyOneLeft off, three placings do
		// not load the game.
		if(i >= limit)
		{
			LoadGame();
		}
		
	}
	
	public virtual void LoadGame()
	{	
		GameSettings.Instance.pawns = pawns;
		GameSettings.Instance.StartGame();		
	}
	
	
	public virtual void UpdateUI()
	{}
}
