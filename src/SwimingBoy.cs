/*
 * Turns a 2D swimmer toward one of four headings. RiseUp, DiveIn, SwimRight and SwimLeft each move
 * the rotation 7 percent of the remaining way toward their angle per call, so they must be called
 * repeatedly to complete a turn. Die only sets the dead flag.
 */
using UnityEngine;

public class SwimingBoy : MonoBehaviour 
{
	public Properties swimProperties;
	bool dead;
	Rigidbody2D rgd2d;
	Vector2 maxspeed;
	public Vector2 speed;
	public Animator character;
	[System.Serializable]
	public class Properties
	{
		public float speed;
		public float maxSpeedUnderWater;
	}
	void Start()
	{
		rgd2d = GetComponent<Rigidbody2D>();
	}
	void Update () 
	{
		if(Input.touchCount > 0)
		{
			// Touches are judged by the first finger's position against the screen's horizontal
			// and vertical halves.
			if(Input.GetTouch(0).position.x < Screen.width/2)
			{
				if(Input.GetTouch(0).position.y < Screen.height/2)
				{
					
				}
				
			}
			else
			if(Input.GetTouch(0).position.y < Screen.height/2)
			{
				
			}

		}
	}

	public void RiseUp()
	{
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0,0,90)), 0.07f);
	}
	public void DiveIn()
	{
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0,0,-90)), 0.07f);
	}
	public void SwimRight()
	{
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0,0,0)), 0.07f);
	}
	public void SwimLeft()
	{
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0,0,180)), 0.07f);
	}
	void Die()
	{
		dead = true;
	}
}
