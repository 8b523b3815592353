/*
 * Moves a maze pawn. A human pawn is steered each frame from the horizontal and vertical input
 * axes, and Move steers toward a given position. Both paths keep the vertical velocity, turn the
 * pawn toward its ground velocity and pass the speed to the animator. Touching the chest records a
 * win and opens a reward slot.
 */
using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;

public class MazeCharacter : MiniGameCharacter
{
	Animator anim;
	FollowSpline followSpline;
	public float speed = 500;
	void Awake()
	{
		anim = GetComponent<Animator>();
		followSpline = GetComponent<FollowSpline>();
	}

	void Update ()
	{
		if(!isHuman)
		return;
		
		followSpline.OnReachPoint = null;
		float h = CrossPlatformInputManager.GetAxis("Horizontal");
		float v = CrossPlatformInputManager.GetAxis("Vertical");

		// Velocity comes from speed scaled by frame time: speed 500 at 60 fps with full input
		// gives about 8.3 units per second on that axis. y is kept, so gravity still acts.
		GetComponent<Rigidbody>().velocity =  new Vector3(Time.deltaTime * speed*h, GetComponent<Rigidbody>().velocity.y, Time.deltaTime*speed*v);	


		Vector3 dir;
		Vector3 vel = new  Vector3(GetComponent<Rigidbody>().velocity.x,0, GetComponent<Rigidbody>().velocity.z);
		
		dir = vel.normalized;

		if(dir!=Vector3.zero)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir), 0.75f);
		}

		// Input within 0.1 of zero on both axes counts as idle, so slight stick drift does not
		// play the running animation.
		if(h < 0.1f && h > -0.1f && v < 0.1f && v > -0.1f)
		anim.SetFloat("Speed", 0);
		else
		anim.SetFloat("Speed", GetComponent<Rigidbody>().velocity.magnitude);		
	}


	public void Move(Vector3 pos)
	{
		Vector3 dir;
		
		dir = (pos - transform.position).normalized;
		
		// Horizontal velocity is cleared first, so the added step fully replaces any earlier
		// ground motion.
		GetComponent<Rigidbody>().velocity = new Vector3(0,GetComponent<Rigidbody>().velocity.y,0);
		GetComponent<Rigidbody>().velocity += dir * speed*Time.deltaTime;
		
		
		Vector3 vel = new  Vector3(GetComponent<Rigidbody>().velocity.x,0, GetComponent<Rigidbody>().velocity.z);
		
		dir = vel.normalized;
		
		if(dir!=Vector3.zero)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir), 0.75f);
		}
		anim.SetFloat("Speed", GetComponent<Rigidbody>().velocity.magnitude);		
	}
	void OnTriggerEnter (Collider hit){

		if(hit.name == "Chest")
		{
			MiniGame.Instance.Win(index);
			
			Maze maze = MiniGame.Instance as Maze;
			// This is read after Win, so the count already includes this pawn; for example, the
			// first finisher opens slot 0.
			hit.transform.GetComponent<Slots>().slots[maze.playersWon-1].GetComponent<FCMain>().Open();	
			anim.SetFloat("Speed", 0);
			
			// Removing this component and the spline follower stops both steering paths for this
			// pawn.
			Destroy(this);
			Destroy(followSpline);
		}
	}
}
