/*
 * Follows its target along x only, closing a fifth of the gap each frame. Once the target has
 * finished, the camera switches to a racer that has not.
 */
using UnityEngine;

public class RaceCamera : MonoBehaviour 
{
	public RaceCharacter target;
	
	void Update () 
	{
		if(target == null)
		return;
		
		if(target.win)
		{
			for(int i = 0; i<RaceMiniGame.Instance.raceCharacters.Count; i++)
		 	{
		 		if(!RaceMiniGame.Instance.raceCharacters[i].win)
				target = RaceMiniGame.Instance.raceCharacters[i];
		 	}
		}
		
		transform.position = new Vector3(Mathf.Lerp(transform.position.x, target.transform.position.x,  0.2f), transform.position.y, transform.position.z);
	}
}
