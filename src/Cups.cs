using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class Cups : MonoBehaviour {

    /// <summary>
    /// Set in Awake, which runs before any Start, so CupsController instances and Reset can read it
    /// from their first frame.
    /// </summary>
    public static Cups Instance;
    public MoveCups singlePlayer;
    float currentSpeed;
    public Material transpertNor;

    public float speed = 1;
    public int avgMoves = 5;

    /// <summary>
    /// Starts at 1 and is raised by every Reset, so the first Reset (called from Start) already
    /// sets speed with round 2.
    /// </summary>
    int round = 1;

    /// <summary>
    /// Index into pawnsLeft of the pawn whose choice is awaited; at -1, CupsController.myTurn
    /// returns false for every pawn.
    /// </summary>
    public int currPlayerTurn = -1;

    public List<GameObject> pawnsLeft = new List<GameObject>();

    /// <summary>
    /// One entry per ChangeTurn call, so entry i belongs to pawnsLeft[i] as long as pawnsLeft keeps
    /// its order within a round.
    /// </summary>
    List<bool> selectResults = new List<bool>();

    /// <summary>
    /// Pawns that missed in the same round as another pawn; they enter the final order only through
    /// EndCups or the human branch of ProcessScore.
    /// </summary>
    List<GameObject> playersDraw = new List<GameObject>();

    private void Awake()
    {
        Instance = this;

        GameSettings.Instance.ShowHelp(GameSettings.HelpType.Cup);
    }

    void Start () {
        // Must run before the pawn list is taken and replaced below, since it reads
        // GameSettings.Instance.pawns.
        CreateControllers();

        pawnsLeft = GameSettings.Instance.pawns;

        // The fresh list becomes the placing order: pawns are appended as they drop out, and
        // StartGame reverses it.
        GameSettings.Instance.pawns = new List<GameObject>();
        currentSpeed = speed;
        Reset();
	}

    void CreateControllers()
    {
        for(int i = 0; i < GameSettings.Instance.pawns.Count; i++)
        {
            GameObject o = new GameObject("Player" + i);
            CupsController control = o.AddComponent<CupsController>();
            control.pawn = GameSettings.Instance.pawns[i].GetComponent<Pawn>();
        }

    }
  
    public void Reset()
    {
        selectResults = new List<bool>();
        // Random.Range with ints excludes the maximum, so avgMoves 5 gives 3 to 6 moves; avgMoves
        // then grows by one per call until it reaches 20.
        int moveCount = UnityEngine.Random.Range(Cups.Instance.avgMoves - 2, Cups.Instance.avgMoves + 2);

        if (avgMoves < 20)
        {
            avgMoves++;
        }
        singlePlayer.Reset(moveCount);
        round++;
        // Example with speed 1: rounds 2 to 7 give 21, 31, up to 71, and once speed reaches
        // currentSpeed + 70 it no longer changes.
        if (speed < currentSpeed + 70f)
        {
            speed = currentSpeed + round * 10;
        }
    }

    public void ChangeTurn(bool right)
    {
        selectResults.Add(right);
        currPlayerTurn++;
        
        // Every pawn in pawnsLeft has chosen. Rounds continue only while fewer than four pawns are
        // placed or held as draws.
        if (currPlayerTurn >= pawnsLeft.Count)
        {
            if (GameSettings.Instance.pawns.Count + playersDraw.Count < 4)
            {
                ProcessScore();
                Reset();
                currPlayerTurn = -1;
                singlePlayer.SetTransparentMat();

                // Also reached after a human misses, since ProcessScore then empties pawnsLeft.
                if (pawnsLeft.Count <= 1)
                {
                    EndCups();
                }
            }
            else
            {
                EndCups();
            }
        }
    }

    void EndCups()
    {
        // When one pawn is left, both branches append it last, so after the reversal in StartGame
        // it comes first; in the draw branch the drawn pawns are appended before it.
        if(playersDraw.Count > 0)
        {
            foreach(GameObject player in playersDraw)
            {
                GameSettings.Instance.pawns.Add(player);
            }
            if(pawnsLeft.Count == 1)
            {
                GameSettings.Instance.pawns.Add(pawnsLeft[0]);
                pawnsLeft.RemoveAt(0);
            }

            StartGame();
        }
        else
        {
            if(pawnsLeft.Count == 1)
            {
                GameSettings.Instance.pawns.Add(pawnsLeft[0]);
                pawnsLeft.RemoveAt(0);
            }
            
            StartGame();
        }
    }

    void StartGame()
    {
        // Pawns were appended from first out to last standing; reversing puts the last one
        // standing first.
        GameSettings.Instance.pawns.Reverse();
        GameSettings.Instance.StartGame();
    }

    void ProcessScore()
    {
        int winnersCount = 0;
        List <GameObject> winners = new List<GameObject>();
        // A false result counts as a miss; the pawns that missed are gathered in winners.
        for (int i = 0; i < pawnsLeft.Count; i++)
        {
            if (!selectResults[i])
            {
                winners.Add(pawnsLeft[i]);
                winnersCount++;
            }
        }
        // Several misses in one round make a draw: those pawns are held in playersDraw instead of
        // being placed one by one.
        if (winnersCount > 1)
        {
            foreach(GameObject go in winners)
            {
                playersDraw.Add(go);
            }
        }

        foreach (GameObject pw in winners)
        {
            // Once a human misses, the round ends. The pawns held only in playersDraw missed no
            // later than it and are placed first, then that pawn, and every remaining pawn follows
            // in its current order.
            if (pw.GetComponent<Pawn>().isHuman)
            {
                Debug.Log("The human fucking lost");
                GameSettings.Instance.pawns.AddRange(playersDraw.FindAll(d => !pawnsLeft.Contains(d)));
                GameSettings.Instance.pawns.Add(pw);
                pawnsLeft.Remove(pw);
                for (int i = 0; i < pawnsLeft.Count; i++)
                {
                    GameSettings.Instance.pawns.Add(pawnsLeft[i]);
                }
                Debug.Log(GameSettings.Instance.pawns.Count);
                pawnsLeft = new List<GameObject>();
                playersDraw = new List<GameObject>();
                
                return;
            }
            else
            {
                pawnsLeft.Remove(pw);

                // A single miss is placed at once; drawn pawns are only removed from pawnsLeft
                // here.
                if(winnersCount == 1)
                {
                    GameSettings.Instance.pawns.Add(pw);
                }
                
            }
        }
        
        
    }
}

public class CupsController : MonoBehaviour
{
    public Pawn pawn;
    public bool myTurn
    {
        get
        {
            // Out-of-range indexes, including -1 between rounds, give false so no controller acts.
            if (Cups.Instance.currPlayerTurn >= 0 && Cups.Instance.currPlayerTurn < Cups.Instance.pawnsLeft.Count)
            {
                if (Cups.Instance.pawnsLeft[Cups.Instance.currPlayerTurn].GetComponent<Pawn>() == pawn)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }

    private void Update()
    {
        // Polled every frame, so an AI pawn answers in the first frame its turn begins.
        if (myTurn)
        {
            if (pawn.isHuman)
            {
                PlayerChoose();
            }
            else
            {
                AIChoose();
            }
        }
    }

    void PlayerChoose()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit rayHit;
        // Clicks count only when the ray hits a collider within 100 units that carries a
        // SelectCup.
        if (Physics.Raycast(ray, out rayHit, 100))
        {
            if (Input.GetMouseButtonDown(0))
            {
                SelectCup cup = rayHit.transform.GetComponent<SelectCup>();
                if (cup != null)
                {
                    Cups.Instance.ChangeTurn(cup.hasABall);
                }
            }
        }
    }

    void AIChoose()
    {
        SelectCup result = Cups.Instance.singlePlayer.cups[UnityEngine.Random.Range(0, Cups.Instance.singlePlayer.cups.Count)];
        // A random cup is picked first; in 40% of calls it is replaced by a cup with the ball, the
        // last such cup if several have one.
        if (UnityEngine.Random.value < 0.4f)
        {
            foreach (SelectCup c in Cups.Instance.singlePlayer.cups)
            {
                if (c.hasABall)
                {
                    result = c;
                }
            }
        }

        Cups.Instance.ChangeTurn(result.hasABall);
    }
}
