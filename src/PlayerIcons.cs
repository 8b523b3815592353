/*
 * Keeps one child icon per pawn in a turn-order row. Start pairs the i-th child with the i-th
 * pawn, sets its sprite and stores its starting position. Each frame, Update enlarges the current
 * pawn's icon and moves each icon to the slot matching its rank in arrangedPawns.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerIcons : MonoBehaviour
{
    List<Vector3> startingPos = new List<Vector3>();

    public static List<Icon> icons = new List<Icon>();

    List<Pawn> allPawns = new List<Pawn>();

	void Start () {
        icons = new List<Icon>();

        allPawns = new List<Pawn>(GameMode.pawns);

        for (int i = 0; i < allPawns.Count; i++)
        {
            // Needs at least as many children as pawns, since child i is bound to pawn i.
            icons.Add(new Icon(transform.GetChild(i) as RectTransform, allPawns[i]));
            startingPos.Add(transform.GetChild(i).localPosition);
            transform.GetChild(i).GetComponent<Image>().sprite = allPawns[i].icon;
        }
    }

    void Update()
    {
        for (int i = 0; i < icons.Count; i++)
        {
            if (GameMode.Instance.currPawn == allPawns[i])
                icons[i].tran.localScale = new Vector3(1.2f,1.2f,1);
            else
                icons[i].tran.localScale = Vector3.one;
            // The rank counts from the last slot. With 4 pawns, rank 0 takes the fourth child's
            // start position and rank 3 takes the first.
            icons[i].tran.localPosition = startingPos[allPawns.Count - 1 - GameMode.arrangedPawns.IndexOf(allPawns[i])];
        }
    }
}

public struct Icon
{
    public RectTransform tran;
    public Pawn p;

    public Icon(RectTransform transform, Pawn pawn)
    {
        p = pawn;
        tran = transform;
    }
}
