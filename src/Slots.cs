using UnityEngine;

/// <summary>
/// The maze chest's slots, one per finishing rank.
/// </summary>
public class Slots : MonoBehaviour
{
    public GameObject[] slots;
}
