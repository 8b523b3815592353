/*
 * Shows a skip control once the human pawn has finished in an offline game. Pressing it ends the
 * game through GameMode.GameOver.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkipButton : MonoBehaviour
{
    Pawn player;

    private void Start()
    {
        foreach(Pawn pawn in GameMode.pawns)
        {
            // With more than one human pawn, the last one in the list is tracked.
            if (pawn.isHuman)
                player = pawn;
        }
    }

    private void Update()
    {
        if((!NetworkManager.connected) && GameMode.finishedPawns.Contains(player))
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public void Skip()
    {
        GameMode.Instance.GameOver();
    }
}
