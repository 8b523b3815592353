/*
 * Exposes the most recently awakened instance, together with a SplineWindow reference and a list
 * of UnityEvents.
 */
using UnityEngine;
using NKH.MiniSplineInternal;
using UnityEngine.Events;

public class SplineEvents : MonoBehaviour
{
    public static SplineEvents Instance;
    public SplineWindow splineWindow;
    public UnityEvent[] events;

    void Awake()
    {
        Instance = this;
    }
}
