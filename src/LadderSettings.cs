/*
 * Per-ladder asset read by Ladder: sounds, animation names, climb speed and delays.
 * AnimationToPlay takes precedence over animTriggerToPlay.
 */
using UnityEngine;

public class LadderSettings : ScriptableObject {
    public AudioClip firstSound;
    public AudioClip secondSound;
    public AudioClip duringClip;

    public string firstAnim;

    public string AnimationToPlay;
    public string animTriggerToPlay;

    public float speed;

    public float afterAnimDelay;

    public Vector3 rotationOffset;

    /// <summary>
    /// Seconds Ladder waits after the firstAnim trigger before starting the climb animation.
    /// </summary>
    public float animationWaitLength = 2;

    public bool allowRotation = true;
}
