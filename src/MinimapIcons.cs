/*
 * Clears the icon's world rotation every frame, so it does not turn with its parent. A quaternion
 * with zero x, y and z parts describes no rotation.
 */
using UnityEngine;

public class MinimapIcons : MonoBehaviour {
	void Update () {
        transform.rotation = new Quaternion(0, 0, 0,360);
    }
}
