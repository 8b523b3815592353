/*
 * Moves a swimmer rightward at a constant rate until it is dead. A human-controlled swimmer can
 * also climb or dive with the arrow keys and tilts toward that direction. Any collision marks it
 * dead, after which gravity and a steady leftward push take over.
 */
using UnityEngine;

public class ControllerSwiming : MonoBehaviour 
{
	public bool isHuman;
	public bool dead;
	public float horizontalSpeed;
	public float verticalSpeed;
    public CameraMove camMove;

    void Update () 
	{
		Vector3 hSpeed = Vector3.right * horizontalSpeed * Time.deltaTime;
        if (!dead)
            GetComponent<Rigidbody>().velocity = hSpeed;

        if (isHuman && !dead)
        {
            // Up wins when both keys are held. With neither key held, the swimmer eases back to
            // level, covering a tenth of the remaining turn each frame.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                GetComponent<Rigidbody>().velocity = new Vector3(hSpeed.x, verticalSpeed * Time.deltaTime, 0);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(-40, 90, 0), 0.1f);
            }
            else
            if (Input.GetKey(KeyCode.DownArrow))
            {
                GetComponent<Rigidbody>().velocity = new Vector3(hSpeed.x, -verticalSpeed * Time.deltaTime, 0);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(40, 90, 0), 0.1f);
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 90, 0), 0.1f);
            }

        }
        else if (dead)
        {
            GetComponent<Rigidbody>().useGravity = true;
            GetComponent<Rigidbody>().AddForce(Vector3.left*500);
        }
       
		
	}
    /// <summary>
    /// Every collision counts, whatever was hit.
    /// </summary>
    void OnCollisionEnter()
    {
        dead = true;
    }
}
