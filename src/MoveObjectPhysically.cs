/*
 * Turns the Rigidbody gradually toward a given point and drives it forward at a fixed speed,
 * keeping its vertical velocity.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(FollowSpline))]
public class MoveObjectPhysically : MonoBehaviour
{        
    public float speed = 5f;
    [Range(0.01f, 100f)]
    public float rotationSpeed = 20f;

    public void Move (Vector3 pos)
    {
        pos = (pos - transform.position).normalized;
        pos.y = transform.position.y;
        // Keeping only the current vertical velocity lets gravity keep acting while the horizontal
        // motion is replaced.
        Vector3 velocity = new Vector3(0f, GetComponent<Rigidbody>().velocity.y, 0f);

        // Each call rotates a fraction rotationSpeed/100 of the way, so the default 20 gives 0.2.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(pos, transform.up), rotationSpeed/100f);
        // Zeroes pitch and roll so the object only turns about its vertical axis.
        transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);
        
        velocity += transform.forward * speed;
        GetComponent<Rigidbody>().velocity = velocity;
    }
}
