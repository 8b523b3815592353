/*
 * Moves the active pawn along a ladder. ActivateCoroutine plays the entry sounds and animations,
 * puts the pawn on the ladder's own spline with changed speed, offset and shadow, and hands
 * CallBack to the pawn as its callBack. Pawn.Finished runs that callBack when the pawn ends a
 * forward move on a spline other than the main one. CallBack then restores what was saved and
 * returns the pawn to the main spline at toPoint.
 */
using System.Collections;
using UnityEngine;

public class Ladder : EventBase
{
    public LadderSettings ladderSettings;

    public int toPoint;

    public SplineWindow ladderSpline;

    /// <summary>
    /// The pawn's spline offset. It is saved here because it is zeroed for the climb and restored
    /// in CallBack.
    /// </summary>
    Vector3 pointOffset;

    float originalSpeed;

    /// <summary>
    /// Set by ActivateCoroutine and read by CallBack, so CallBack relies on the coroutine having
    /// run first.
    /// </summary>
    Pawn p;

    public override IEnumerator ActivateCoroutine()
    {
        p = GameMode.Instance.movingPawn;

        p.allowRotation = ladderSettings.allowRotation;

        if (ladderSettings.firstSound != null)
            AudioManager.Instance.SoundEffect.PlayOneShot(ladderSettings.firstSound);

        p.RotateToCamera();
        p.anim.SetTrigger(ladderSettings.firstAnim);
        yield return new WaitForSeconds(ladderSettings.animationWaitLength);

        // A bool animation wins. The trigger is used only when AnimationToPlay is empty.
        if (ladderSettings.AnimationToPlay != string.Empty)
        {
            p.SetAnimation(ladderSettings.AnimationToPlay, true);
        }
        else if(ladderSettings.animTriggerToPlay != string.Empty)
        {
            p.anim.SetTrigger(ladderSettings.animTriggerToPlay);
        }

        yield return new WaitForSeconds(ladderSettings.afterAnimDelay);

        p.rotationOffset = ladderSettings.rotationOffset;

        // Snaps depth onto the ladder's first point, so the climb starts in line with the ladder.
        p.transform.position = new Vector3(p.transform.position.x, p.transform.position.y, ladderSpline.spline.GetPosition(0).z);

        p.followSpline.SetSpline(ladderSpline);
        // Asks for one step fewer than the spline's Length. For example, a Length of 5 gives 4
        // steps.
        p.MoveBySteps(ladderSpline.spline.Length - 1);
        p.followSpline.StartMoving(0, 0, 0);
        // Pawn.Finished calls this once the pawn ends its move on the ladder spline, and then
        // clears it.
        p.callBack = CallBack;
        pointOffset = p.followSpline.pointOffset;
        p.followSpline.pointOffset = Vector3.zero;
        originalSpeed = p.speed;
        p.speed = ladderSettings.speed;

        p.fakeShadow.SetActive(false);
        GameMode.Instance.movingPawn = p;

        if (ladderSettings.secondSound != null)
        {
            AudioManager.Instance.SoundEffect.PlayOneShot(ladderSettings.secondSound);
            // The during clip starts only after the second sound has played out.
            yield return new WaitForSeconds(ladderSettings.secondSound.length);
        }

        if (ladderSettings.duringClip != null)
            AudioManager.Instance.SoundEffect.PlayOneShot(ladderSettings.duringClip);
    }

    void CallBack()
    {
        p.rotationOffset = Vector3.zero;
        p.SetAnimation(ladderSettings.AnimationToPlay, false);
        p.followSpline.SetSpline(GameMode.Instance.mainSpline);
        p.allowRotation = true;
        p.followSpline.StartMoving(toPoint, 0, 0);
        p.followSpline.pointOffset = pointOffset;
        p.followSpline.UpdateSpline();
        p.speed = originalSpeed;
        p.fakeShadow.SetActive(true);

        // Faces the pawn along the ladder's last waypoint, then walks it out by the restored
        // offset, which was zero during the climb.
        p.transform.rotation = ladderSpline.spline.waypoints[ladderSpline.spline.waypoints.Length - 1].rotation;
        p.StartCoroutine(p.MoveToPos(p.transform.position + pointOffset));

        GameMode.Instance.movingPawn = null;
    }
}
