using UnityEngine;

/// <summary>
/// A cup that can be picked; MoveCups puts the ball under one of them.
/// </summary>
public class SelectCup : MonoBehaviour
{
    public bool hasABall;
}
