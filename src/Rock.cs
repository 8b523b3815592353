/*
 * Spins about the x axis by 25 degrees every frame, so the spin speed follows the frame rate.
 */
using UnityEngine;

public class Rock : MonoBehaviour 
{
	void Update () 
	{
		transform.Rotate(Vector3.right, -25);
	}
}
