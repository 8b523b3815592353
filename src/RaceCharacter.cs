/*
 * Runs a racer in a race that scrolls to the right. The racer moves forward at a fixed speed and
 * jumps on the human's press, or, for computer racers, after a random delay at jump triggers. It
 * reports reaching the win or lose trigger to RaceMiniGame. The win flag marks any finish and
 * stops all further control.
 */
using UnityEngine;
using System.Collections;

public class RaceCharacter : MonoBehaviour 
{
	public Pawn pawn;
	public int index;
	Animator anim;
	public bool win;
	float jumpSpeed = 8;
	float speed = 7;
	float inAirSpeed = 6;
	bool jumpPressed;
	bool isGrounded
	{
		get
		{
			// The ray starts half a unit above the pivot and reaches 0.7 units down, so ground
			// must lie within 0.2 units below the pivot.
			return Physics.Raycast(transform.position + Vector3.up*0.5f,Vector3.down,0.7f);
		}
	}
	void Awake ()
	{
		anim = GetComponent<Animator>();
		// Only a pawn without a rigidbody is converted: its shadow is hidden, its Pawn component
		// removed and a rotation-locked rigidbody added.
		if(GetComponent<Rigidbody>()==null)
		{
			anim.applyRootMotion = false;
			
			gameObject.GetComponent<Pawn>().fakeShadow.SetActive(false);
			Destroy(gameObject.GetComponent<Pawn>());
			gameObject.AddComponent<Rigidbody>();
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
			GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Extrapolate;
		}
	}
	void Update ()
	{
		// Key and touch presses last one frame, and a frame may run no physics step, so they are
		// read here and taken by the next FixedUpdate.
		if(Input.GetKeyDown(KeyCode.Space) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
			jumpPressed = true;
	}
	void FixedUpdate ()
	{
		bool jump = jumpPressed;
		jumpPressed = false;
		if(win)
		{
			anim.SetFloat("Speed", 0);
			return;
		}
		
		anim.SetFloat("Speed", 5);
		// In the air, forward speed drops to inAirSpeed and jump input is skipped, so a jump needs
		// ground contact.
		if(!isGrounded)
			{
				GetComponent<Rigidbody>().velocity = new Vector3(inAirSpeed, GetComponent<Rigidbody>().velocity.y, 0);
				return;
			}
			
		GetComponent<Rigidbody>().velocity = new Vector3(speed, GetComponent<Rigidbody>().velocity.y, 0);
		
		if(pawn.isHuman)
		{
			if(jump)
			{
				Jump();
			}
		}
		// The cap of 10 trims a ground jump: 7 forward and 8 up give about 10.6, which is scaled
		// back to 10.
		GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(GetComponent<Rigidbody>().velocity, 10);
	}
	void OnTriggerEnter(Collider hit) 
	{
		if(win)
			return;
			
		if(hit.name == "win"){
			win = true;
			RaceMiniGame.Instance.Finish(index, true);
		}
		
		
		if(hit.name == "jump" && !pawn.isHuman)
		StartCoroutine(JumpDelay());
			
		if(hit.name == "lose")
		{
			win = true;
			RaceMiniGame.Instance.Finish(index, false);
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			anim.SetTrigger("Hit");
		}
	}
	
	IEnumerator JumpDelay()
	{
		// Computer racers jump at a random point within 0.9 seconds of reaching a jump trigger.
		yield return new WaitForSeconds(Random.Range(0f, 0.9f));
		Jump();
	}
	
	void Jump()
	{
		if(win )
			return;
		
		GetComponent<Rigidbody>().velocity += Vector3.up * jumpSpeed;
	}
}
