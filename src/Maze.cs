/*
 * Sets up a maze round by picking one level at random, activating it, and spawning one pawn per
 * configured player at that level's spawn points. Each pawn's Pawn component is replaced by a
 * MazeCharacter, and the pawn gets its own rigidbody. Computer pawns are set to follow the level's
 * spline after a short delay. playersWon counts the filled placing slots in the shared MiniGame
 * pawns list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Maze : MiniGame 
{
	public List<Maze_Level> levels;
	Maze_Level level;
	public int playersWon
	{
		get
		{
			int i = 0;
			foreach(var obj in pawns)
			{
				if(obj!=null)
				i++;
			}
			return i;
		}
	}
	// Use this for initialization
	void Start () 
	{
		RandomizeLevel ();
	}

	public void RandomizeLevel ()
	{
		foreach(var m_level in levels)
		{
			m_level.gameObject.SetActive(false);
		}
		
		if(level)
		level.gameObject.SetActive(false);
		
		// The chosen level is removed from levels, so a later call cannot pick it again. levels
		// must not be empty here.
		level = levels[Random.Range(0, levels.Count)];
		levels.Remove(level);
		level.gameObject.SetActive(true);
		
		
		// The level needs at least as many spawn points as there are configured pawns.
		for(int i = 0; i<GameSettings.Instance.pawns.Count; i++)
		{
			GameObject pawnObj = Instantiate(GameSettings.Instance.pawns[i], level.spawnPoint[i].position, Quaternion.identity);
			pawnObj.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
			Pawn lp = pawnObj.GetComponent<Pawn>();
			MazeCharacter mp = pawnObj.AddComponent<MazeCharacter>();
			mp.index = i;
			mp.isHuman = lp.isHuman;
			Destroy(lp);
			pawnObj.AddComponent<Rigidbody>();
			pawnObj.GetComponent<Rigidbody>().constraints = 
				RigidbodyConstraints.FreezeRotationX |
					RigidbodyConstraints.FreezeRotationZ;
			pawnObj.GetComponent<Rigidbody>().angularDrag = 5;

			pawnObj.GetComponent<Animator>().applyRootMotion = false;
			
			if(!mp.isHuman)
			{
				FollowSpline fs = pawnObj.GetComponent<FollowSpline>();
				StartCoroutine(SetSplines(fs));
				mp.speed = Random.Range(400, 500);
			}
		}
	}
	IEnumerator SetSplines(FollowSpline fs)
	{
		// Callbacks are cleared before the wait, so handlers set earlier do not fire once the new
		// spline starts.
		fs.OnReachPoint = null;
		fs.Finished = null;
		yield return new WaitForSeconds(0.5f);
		fs.SetSpline(level.spline);
		fs.offsetType = FollowSpline.OffsetType.Random;
		fs.controlType = FollowSpline.ControlType.Random;
		// Each computer pawn follows the spline at a random offset of up to one unit in x and z.
		fs.minOffset= new Vector3(-1,0,-1);
		fs.maxOffset = new Vector3(1,0,1);
		fs.StartMoving();
	}
}
