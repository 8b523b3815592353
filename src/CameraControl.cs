/*
 * Each frame eases the camera toward the moving pawn, or the current pawn when none moves, then
 * clamps x and y to the configured ranges.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	Vector3 vel;
	public float size = 5f;
	public Vector2 xRange = new Vector2(-14, 14), yRange = new Vector2(5.2f, 72);
	public Vector3 offset = new Vector3(0, 0, -20);

	void Update()
	{
		Pawn p = (!GameMode.Instance.movingPawn) ? GameMode.Instance.currPawn : GameMode.Instance.movingPawn;
		transform.position = Vector3.SmoothDamp(transform.position, p.transform.position + offset, ref vel, 0.2f);
		// Clamping after damping holds the camera at the edge, e.g. a target x of 20 stops at 14.
		transform.position = new Vector3(Mathf.Clamp(transform.position.x, xRange.x, xRange.y),
										 Mathf.Clamp(transform.position.y, yRange.x, yRange.y),
										 transform.position.z);
	}
}
