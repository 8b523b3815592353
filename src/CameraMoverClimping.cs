/*
 * Each frame, sets this object's rigidbody to rise straight up at speed times frame time.
 */
using UnityEngine;

public class CameraMoverClimping : MonoBehaviour 
{
	public float speed;
	public Rigidbody[]rocks;
	void Update () 
	{
		GetComponent<Rigidbody>().velocity = new Vector3(0, speed*Time.deltaTime, 0);
		
	}
}
