/*
 * Sets the viewport to a fixed 576×972 pixel area at bottom-left, as fractions of the screen.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraSize : MonoBehaviour {
	public float width = 576.0f, height = 972.0f;

	// Use this for initialization
	void Start () {
		GetComponent<Camera>().rect = new UnityEngine.Rect(0, 0, width / Screen.width, height / Screen.height);
	}
	
}
