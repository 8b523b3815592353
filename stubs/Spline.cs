// Stand-in for the spline asset the board uses (SplineWindow, FollowSpline and the spline type),
// with the game's additions: forks chosen by AI, arrows or peers, pausing, and the callbacks the
// pawns are bound to. FollowSpline walks its object from point to point of the current spline.
using System;
using System.Linq;
using NKH.MiniSplineInternal;
using UnityEngine;

namespace NKH.MiniSplineInternal
{
    [Serializable]
    public class Waypoint
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        // Going forwards from a fork, the indices of the points one may go to next.
        public int[] branches = new int[0];
    }

    [Serializable]
    public class Spline
    {
        public Waypoint[] waypoints = new Waypoint[0];
        public int Length { get { return waypoints.Length; } }
        public Vector3 GetPosition(int index) { return waypoints[index].position; }
    }
}

public class SplineWindow : MonoBehaviour
{
    public Spline spline;
}

public class FollowSpline : MonoBehaviour
{
    public enum OffsetType { Constant, Random }
    public enum ControlType { PlayerControlled, Random }

    public OffsetType offsetType;
    public ControlType controlType;
    public Vector3 pointOffset, minOffset, maxOffset;
    public float reachDistance = 0.05f;
    // Shown at a fork for the player to choose; each arrow's press calls SetCurrentSubway(its index).
    public GameObject[] arrows;
    public Action OnReachPoint, Finished;

    public SplineWindow splineWindow { get; private set; }
    public int currPoint { get; private set; }
    public bool reverse { get; set; }
    // The branch chosen at the fork the object stands on; -2 while the choice is pending.
    public int CurrSubway { get; private set; }

    bool moving, paused, arrowsOn, hasLast;
    Vector3 lastPos, randomOffset;
    Pawn pawn;

    void Awake()
    {
        CurrSubway = -1;
        pawn = GetComponent<Pawn>();
        if (pawn != null)
        {
            OnReachPoint = pawn.OnReachPoint;
            Finished = pawn.Finished;
        }
    }

    public void SetSpline(SplineWindow window)
    {
        splineWindow = window;
        currPoint = 0;
        UpdateSpline();
    }

    public void StartMoving()
    {
        StartMoving(reverse ? splineWindow.spline.Length - 1 : 0, 0, 0f);
    }

    // Restarts at point without moving the object there or raising its events.
    public void StartMoving(int point, int subway, float delay)
    {
        currPoint = point;
        moving = true;
        UpdateSpline();
    }

    public void UpdateSpline()
    {
        hasLast = false;
        if (offsetType == OffsetType.Random)
            randomOffset = new Vector3(UnityEngine.Random.Range(minOffset.x, maxOffset.x),
                            UnityEngine.Random.Range(minOffset.y, maxOffset.y), UnityEngine.Random.Range(minOffset.z, maxOffset.z));
    }

    public void Pause() { paused = true; }

    public void Resume()
    {
        paused = false;
        moving = true;
    }

    public void ShowArrows()
    {
        arrowsOn = true;
        UpdateArrows();
    }

    public void HideArrows()
    {
        arrowsOn = false;
        UpdateArrows();
    }

    // Set when a move starts on a fork whose branch is not chosen yet.
    public bool SetChooseSubway { set { if (value) Choose(); } }

    public void SetCurrentSubway(int subway)
    {
        CurrSubway = subway;
        UpdateArrows();
        if (pawn != null && pawn.owner)
            NetworkManager.SendInts(MessageTarget.ChoosePath, GameMode.pawns.IndexOf(pawn), subway);
    }

    int[] Branches(int point) { return splineWindow.spline.waypoints[point].branches ?? new int[0]; }

    bool AtFork { get { return !reverse && Branches(currPoint).Length > 1; } }

    // The point to walk to, or -1 at the end or while a branch is not chosen.
    int Next()
    {
        if (reverse) return currPoint - 1;
        if (AtFork) return CurrSubway >= 0 && CurrSubway < Branches(currPoint).Length ? Branches(currPoint)[CurrSubway] : -1;
        return currPoint + 1 < splineWindow.spline.Length ? currPoint + 1 : -1;
    }

    void Update()
    {
        if (!moving || paused || splineWindow == null) return;
        int next = Next();
        if (next < 0) return;
        Waypoint w = splineWindow.spline.waypoints[next];
        Vector3 goal = w.position + (offsetType == OffsetType.Constant ? pointOffset : randomOffset);
        Vector3 pos = transform.position;
        if (Vector3.Distance(pos, goal) <= reachDistance || hasLast && Vector3.Dot(goal - lastPos, goal - pos) < 0)
        {
            Reach(next);
            return;
        }
        lastPos = pos;
        hasLast = true;
        if (pawn != null) pawn.SL_Move(goal, w.rotation);
        MazeCharacter maze = GetComponent<MazeCharacter>();
        if (maze != null) maze.Move(goal);
        MoveObjectPhysically mover = GetComponent<MoveObjectPhysically>();
        if (mover != null) mover.Move(goal);
    }

    void Reach(int point)
    {
        bool leftFork = AtFork;
        currPoint = point;
        UpdateSpline();
        if (leftFork) CurrSubway = -1;
        if (AtFork && CurrSubway < 0)
        {
            CurrSubway = -2;
            Choose();
        }
        SplineEvents events = SplineEvents.Instance;
        if (pawn != null && events != null && events.splineWindow == splineWindow && point < events.events.Length
            && events.events[point] != null && events.events[point].GetPersistentEventCount() > 0)
            pawn.reachEvent = events.events[point].Invoke;
        // At the spline's end OnReachPoint comes first, then Finished, so that a pawn's move ending
        // there passes the turn once.
        bool end = reverse ? point == 0 : point == splineWindow.spline.Length - 1;
        if (OnReachPoint != null) OnReachPoint();
        if (end && Finished != null) Finished();
    }

    // The owner picks a branch (AI at once, a player by the arrows); peers wait for its ChoosePath.
    void Choose()
    {
        if (pawn != null && !pawn.owner) return;
        if (controlType == ControlType.PlayerControlled)
        {
            UpdateArrows();
            return;
        }
        int[] branches = Branches(currPoint);
        int i = UnityEngine.Random.Range(0, branches.Length);
        AIControlled ai = GetComponent<AIControlled>();
        if (ai != null) ai.ChooseSubway(ref i, branches.Select(b => splineWindow.spline.GetPosition(b)).ToArray());
        SetCurrentSubway(i);
    }

    void UpdateArrows()
    {
        bool show = arrowsOn && CurrSubway == -2 && controlType == ControlType.PlayerControlled && (pawn == null || pawn.owner);
        for (int i = 0; i < arrows.Length; i++)
            arrows[i].SetActive(show && i < Branches(currPoint).Length);
    }
}
