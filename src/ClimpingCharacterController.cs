/*
 * Drives a climber that rises at a fixed rate while alive and, once dead, turns on gravity while
 * still being given a small upward velocity each frame. The arrow keys switch it between two
 * facings, and curRot records the current one so that pressing toward the side it already faces
 * does nothing.
 */
using UnityEngine;

public class ClimpingCharacterController : MonoBehaviour 
{
	public bool dead;
	public float speed;
	float rightRot =-90;
	float leftRot = 90;
	CurrentRotation curRot;
	void Start()
	{
		curRot = CurrentRotation.right;
	}
	void Update()
	{

		// Velocity is overwritten every frame and scaled by frame time, so speed 600 at 60 fps
		// gives 10 units per second upward.
		if(!dead)
		GetComponent<Rigidbody>().velocity = new Vector3(0, speed*Time.deltaTime, 0);
		else
			{
				GetComponent<Rigidbody>().useGravity = true;
				GetComponent<Rigidbody>().velocity = new Vector3(0,50*Time.deltaTime,0);
			}
		
		if (Input.GetKeyDown (KeyCode.LeftArrow))
		{
			switch (curRot)
			{
				case CurrentRotation.right:
				transform.rotation = new Quaternion(0, leftRot, 0, 90);
				curRot = CurrentRotation.left;
					break;
				case CurrentRotation.left:
					
					break;
			}
		}
		else if (Input.GetKeyDown (KeyCode.RightArrow))
		{
			switch (curRot)
			{
				case CurrentRotation.left:
					transform.rotation = new Quaternion(0, rightRot, 0, 90);
					curRot = CurrentRotation.right;
					break;
				case CurrentRotation.right:
	
					break;
			}
		}

		
	}
	public enum CurrentRotation
	{
		right,
		left
	}
}
