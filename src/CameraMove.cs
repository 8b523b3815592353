using UnityEngine;

/// <summary>
/// The swimming scene's camera mover, referenced by ControllerSwiming.
/// </summary>
public class CameraMove : MonoBehaviour
{
}
