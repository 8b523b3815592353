/*
 * Moves one board piece along its FollowSpline, counts its steps and hands on the turn.
 * MoveBySteps arms movement with a step count, SL_Move steps and turns the pawn toward a target,
 * and OnReachPoint counts down and calls Stopped on the last step. Stopped either passes the turn
 * or runs reachEvent. Finished handles reaching a spline's end: a backward move on the main spline
 * ends the turn, a forward move on it calls GameMode.Finish, and other splines run callBack once.
 * The pawn also owns its item copies and ranks against other pawns by spline score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pawn : MonoBehaviour, System.IComparable
{
    public delegate void ReachEvent();
    public ReachEvent reachEvent;
    public ReachEvent callBack;

    public float speed;
    public bool isHuman;
    [HideInInspector]
    public int stepsToMove;
    Vector3 lastPos;

    public Sprite icon;
    public GameObject prefab;
    public GameObject fakeShadow;

    public bool canMove { get; set; }
    public bool owner;

    public FollowSpline followSpline { get; set; }
    public Animator anim { get; set; }
    public int maxItemNumber = 3;

    public List<Item> items = new List<Item>();

    [HideInInspector]
    public bool allowRotation = true;

    public bool played { get; set; }

    Quaternion lastRot;
    float angle;

    public Vector3 rotationOffset { get; set; }
    Vector3 pastRotationOffset;


    private void Awake()
    {
        anim = GetComponent<Animator>();
        anim.applyRootMotion = false;
        followSpline = GetComponent<FollowSpline>();
        canMove = false;
        for (int i = 0; i < items.Count; i++)
        {
            // Replaces each item asset in the list with a copy owned by this pawn.
            items[i] = Instantiate(items[i]);
            items[i].owner = this;
        }
    }

    private float currentSpeed
    {
        get
        {
            // Distance moved since the last frame divided by frame time. For example, 0.1 units in
            // 0.02 s gives 5.
            return ((transform.position - lastPos) / Time.deltaTime).magnitude;
        }
    }

    void Update()
    {
        UpdateAnimation();
    }

    void UpdateAnimation()
    {
        anim.SetFloat("Speed", currentSpeed);
        fakeShadow.transform.localPosition = new Vector3(0, -0.12f, 0);
        // Updated after the speed is read, so the next frame measures its own movement.
        lastPos = transform.position;
    }

    public void SetAnimation(string key, bool b)
    {
        anim.SetBool(key, b);
    }

    public void MoveBySteps(int i)
    {
        stepsToMove = i;
        // A count of zero leaves the pawn still and passes no turn.
        if (stepsToMove != 0)
        {
            GameMode.Instance.movingPawn = this;
            followSpline.Resume();
            HUD.Instance.MovesLeftText();
            // A backward move refreshes the spline before it starts.
            if (followSpline.reverse)
                followSpline.UpdateSpline();
            followSpline.ShowArrows();
            if (followSpline.CurrSubway == -2)
                followSpline.SetChooseSubway = true;
            canMove = true;
        }
    }

    public void SL_Move(Vector3 pos, Quaternion rot)
    {
        if (!canMove)
            return;

        // Already at the target: no move and no turn.
        if (pos - transform.position == Vector3.zero)
        {
            return; 
        }
        // Normalizing the direction keeps each step at speed × deltaTime, whatever the distance.
        transform.Translate((pos - this.transform.position).normalized * speed * Time.deltaTime, Space.World);

        // The heading is taken after the move and keeps the roll (z) of the given rotation.
        Quaternion dir = Quaternion.LookRotation((pos - transform.position).normalized);
        dir *= Quaternion.Euler(0, 0, rot.eulerAngles.z);

        if(allowRotation)
        {
            // Each call closes 15% of the gap to the heading, which smooths turns across frames.
            transform.rotation = Quaternion.Lerp(lastRot, dir, 0.15f);
            // Stored before rotationOffset is applied, so the offset is added fresh each frame
            // instead of piling up.
            lastRot = transform.rotation;
            transform.Rotate(rotationOffset);
        }
        // Angle from world forward, which RotateToCamera uses to turn back.
        angle = Vector3.Angle(transform.forward, Vector3.forward);
    }

    public IEnumerator MoveToPos(Vector3 pos)
    {
        // Steps until within 0.1 units, yielding a frame before each step.
        while (Vector3.Distance(pos, transform.position) > 0.1f)
        {
            yield return null;
            transform.Translate((pos - transform.position).normalized * speed * Time.deltaTime, Space.World);
        }
        RotateToCamera();
    }

    public void RotateToCamera()
    {
        var camPos = (Camera.main.transform.position - transform.position).normalized;
        // A pawn facing away from the camera turns back by the angle recorded in SL_Move.
        if (Vector3.Dot(camPos, transform.forward) < 0)
        {
            transform.Rotate(Vector3.up, angle, Space.Self);
        }

        // If it still faces more than 120° away (dot below −0.5), it turns half round.
        if (Vector3.Dot(camPos, transform.forward) < -0.5f)
        {
            transform.Rotate(Vector3.up, 180, Space.Self);
        }
    }

    public void OnReachPoint()
    {
        stepsToMove--;
        if (stepsToMove <= 0)
        {
            Stopped();
        }
        else
        {
            // Any reachEvent set while steps remain is dropped, so only one present on the final
            // step runs.
            reachEvent = null;
            CheckOtherPlayers();
        }
    }

    void CheckOtherPlayers()
    {
        if (followSpline.splineWindow != GameMode.Instance.mainSpline)
            return;
        foreach (Pawn pawn in GameMode.pawns)
        {
            if (pawn != this && pawn.followSpline.currPoint == followSpline.currPoint && stepsToMove != 0)
            {
                pawn.anim.SetTrigger("Angry");
                AudioManager.Instance.GetComponent<AudioSource>().PlayOneShot(Resources.Load<SoundClip>("Audio/Angry").clip);
            }
        }
    }

    void Stopped()
    {
        stepsToMove = 0;
        canMove = false;
        followSpline.Pause();
        if (followSpline.reverse)
            followSpline.reverse = false;
        // With no reachEvent the turn passes here; otherwise the event owns what happens next. A
        // pawn stopping on the main spline's last point finishes, and GameMode.Finish passes it.
        if (reachEvent == null)
        {
            if (followSpline.splineWindow != GameMode.Instance.mainSpline || followSpline.currPoint != GameMode.Instance.lastPointIndex)
                GameMode.Instance.PassTurn(1, true);
            GameMode.Instance.movingPawn = null;
            RotateToCamera();
        }
        else
        {
            reachEvent();
            reachEvent = null;
        }

        StartCoroutine(HideArrows()); ;
    }

    IEnumerator HideArrows()
    {
        // Arrows are hidden one frame-length later, after Stopped has finished.
        yield return new WaitForSeconds(Time.deltaTime);
        followSpline.HideArrows();
    }

    public void StartTurn()
    {
        played = false;
        GameMode.Instance.movingPawn = null;
        if (isHuman)
        {
            if (!HUD.Instance.gameManager.popupBack)
            {
                // The item popup appears only for a local human pawn that holds items, unless
                // popupBack is set.
                if (items.Count > 0 && owner)
                    HUD.Instance.gameManager.Popup();
            }
            HUD.Instance.TogglePlayerControls(true);
            HUD.Instance.SetPawnItem(this);
        }
        else
        {
            // An AI pawn controlled on another client does nothing here.
            if (!owner)
                return;
            Play();
            AIControl();
        }
    }

    public void Play()
    {
        played = true;
        if(isHuman && owner)
            HUD.Instance.SetPawnItem(this);
    }

    public void AIControl()
    {
        // Random.value lies in [0, 1], so an item is tried about 60% of the time. A chosen item
        // that cannot be used falls back to rolling.
        if (items.Count > 0 && Random.value > 0.4f)
        {
            Item i = items[Random.Range(0, items.Count)];
            if (i.CanUse())
                i.Use();
            else
                DefaultAction();
        }
        else
            DefaultAction();
    }

    public void DefaultAction()
    {
        GameMode.Instance.RollDices();
    }

    public void Finished()
    {
        // A backward move that reaches the main spline's end stops there and passes the turn. A
        // backward move on any other spline does nothing here.
        if (followSpline.reverse)
        {
            if (followSpline.splineWindow == GameMode.Instance.mainSpline)
            {
                followSpline.reverse = false;
                stepsToMove = 0;
                followSpline.Pause();
                GameMode.Instance.PassTurn(1, true);
                RotateToCamera();
                GameMode.Instance.movingPawn = null;
                return;
            }
        }
        else
        {
            if (followSpline.splineWindow == GameMode.Instance.mainSpline)
                GameMode.Instance.Finish(this);


            else
            {
                // Runs callBack once and clears it, so a second Finished call on the same spline
                // does nothing.
                if (callBack != null)
                {
                    callBack();
                    callBack = null;
                }
            }
        }
    }

    public void AddItem(Item item)
    {
        items.Add(item);
        item.owner = this;

        if (isHuman)
            HUD.Instance.SetPawnItem(this);
    }

    public int CompareTo(object obj)
    {
        Pawn other = obj as Pawn;
        // Returns 1 when the other pawn's point scores higher, −1 when lower, and 0 when equal.
        // For example, scores of 4 here and 9 there give 1.
        if (GameMode.Instance.splineScore.scores[other.followSpline.currPoint] > GameMode.Instance.splineScore.scores[followSpline.currPoint])
            return 1;
        if (GameMode.Instance.splineScore.scores[other.followSpline.currPoint] < GameMode.Instance.splineScore.scores[followSpline.currPoint])
            return -1;
        return 0;
    }

    public void ToggleLadder()
    {
        if(anim.GetBool("Ladder"))
        {
            SetAnimation("Ladder", false);
            // Turning the ladder pose off stores the offset and zeroes it. Turning it on restores
            // the stored offset.
            pastRotationOffset = rotationOffset;
            rotationOffset = Vector3.zero;
        }
        else
        {
            SetAnimation("Ladder", true);
            rotationOffset = pastRotationOffset; 
        }
    }

    public void PlayWag3aAnimation()
    {
        SetAnimation("Wag3a b", true);
        SetAnimation("TrapHole", false);
        // Stores the current offset so the next ToggleLadder that turns the pose on restores it.
        pastRotationOffset = rotationOffset;
        allowRotation = true;
    }
    public void StopWag3aAnimation()
    {
        SetAnimation("Wag3a b", false);
    }
}
