using System.Collections;
using UnityEngine;

/// <summary>
/// A board event on a spline point. The spline hands it to the pawn that stops there, which
/// activates it instead of passing the turn.
/// </summary>
public abstract class EventBase : MonoBehaviour
{
    public abstract IEnumerator ActivateCoroutine();

    public void Activate()
    {
        StartCoroutine(ActivateCoroutine());
    }
}
