/*
 * Item that sends one opponent back down the board. After a short delay, the local owner either
 * shows one button per other pawn (human) or picks the leading opponent (AI). Each MoveBack
 * handler broadcasts the chosen pawn index under the "opo" key and then animates that pawn,
 * reverses its spline and throws its dice. Other clients receive the index in OnReceive and replay
 * only the animation and the reversal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OpponentBackwards : Item
{
    public GameObject uiPrefab;

    /// <summary>
    /// Latches after the first message, so later item messages are ignored by this copy.
    /// </summary>
    bool opoReceived;
    public const string OPPONENTS_BACK_KEY = "opo";

    int selectedPawn = -1;

    List<GameObject> buttons = new List<GameObject>();

    public override IEnumerator CoroutineUse()
    {
        yield return new WaitForSeconds(2);
        // Listening starts only after the 2-second delay, so messages that arrive earlier do not
        // reach this handler.
        NetworkManager.BindReceive(MessageTarget.Item, OnReceive);
        // Only the client controlling the owner chooses the target. The other clients wait for the
        // broadcast index.
        if (owner.owner)
        {
            if (owner.isHuman)
            {
                yield return new WaitForSeconds(1);
                PlayerAction();
            }
            else
            {
                yield return new WaitForSeconds(1);
                AIAction();
            }
        }
    }

    void OnReceive(JSONObject obj)
    {
        if (opoReceived)
            return;
        opoReceived = true;

        if (obj.HasField(OPPONENTS_BACK_KEY))
        {
            selectedPawn = (int)obj.GetField(OPPONENTS_BACK_KEY).n;
            // An index outside the pawn list is dropped, though the latch above stays set.
            if (selectedPawn < 0 || selectedPawn >= GameMode.pawns.Count)
                return;
            // Unlike MoveBack_Private, this replay neither hooks MovePawn nor throws dice.
            GameMode.Instance.StartCoroutine(MoveBackClient_Private(GameMode.pawns[selectedPawn]));
        }
    }

    void PlayerAction()
    {
        int i = 0;
        buttons = new List<GameObject>();
        foreach (Pawn p in GameMode.pawns)
        {
            // Every pawn except the current one gets a button, so n pawns give n − 1 buttons.
            if (p != GameMode.Instance.currPawn)
            {
                buttons.Add(Instantiate(uiPrefab));
                // Spaces the buttons 150 apart, centered on zero. With 4 pawns, the three buttons
                // get offsets −150, 0 and +150. SetParent keeps these as local positions under the
                // options panel.
                buttons[buttons.Count - 1].transform.position += Vector3.right * i * 150 + Vector3.left * (GameMode.pawns.Count - 2) * 75;
                buttons[buttons.Count - 1].transform.SetParent(HUD.Instance.itemPlayerOptions, false);
                HUD.Instance.itemPlayerOptions.gameObject.SetActive(true);
                // Each handler is tied to a fixed pawn index from 0 to 3.
                switch(GameMode.pawns.IndexOf(p))
                {
                    case 0:
                        buttons[buttons.Count - 1].GetComponent<Button>().onClick.AddListener(MoveBackFirst);
                        break;
                    case 1:
                        buttons[buttons.Count - 1].GetComponent<Button>().onClick.AddListener(MoveBackSecond);
                        break;
                    case 2:
                        buttons[buttons.Count - 1].GetComponent<Button>().onClick.AddListener(MoveBackThird);
                        break;
                    case 3:
                        buttons[buttons.Count - 1].GetComponent<Button>().onClick.AddListener(MoveBackFourth);
                        break;
                }
                buttons[buttons.Count - 1].GetComponent<Image>().sprite = p.icon;
                i++;
            }
        }
    }

    /// <summary>
    /// The AI targets the opponent with the highest spline score at its current point.
    /// </summary>
    void AIAction()
    {
        int result = -1;
        for (int i = 0; i < GameMode.pawns.Count; i++)
        {
            if (GameMode.pawns[i] != owner)
            {
                if (result == -1)
                    result = i;
                else
                {
                    // Pawn.CompareTo returns 1 when the argument scores higher, so result moves to
                    // pawn i only on a strictly higher score. Ties keep the lower index. For
                    // example, with scores 3, 7 and 5, index 1 wins.
                    if (GameMode.pawns[result].CompareTo(GameMode.pawns[i]) == 1)
                        result = i;
                }
            }
        }
        switch (result)
        {
            case 0:
                MoveBackFirst();
                break;
            case 1:
                MoveBackSecond();
                break;
            case 2:
                MoveBackThird();
                break;
            case 3:
                MoveBackFourth();
                break;
			// Reached when no other pawn exists. The owner then just rolls its dice.
			default:
				owner.DefaultAction ();
				break;
        }

    }

    void MoveBackFirst()
    {
        JSONObject obj = new JSONObject();
        obj.AddField(OPPONENTS_BACK_KEY, 0);
        // The index is sent to the other clients before the local move begins.
        NetworkManager.Instance.SendObject(obj, MessageDirection.DirectionClientToClient, MessageTarget.Item);
       
        MoveBack(GameMode.pawns[0]);
    }

    void MoveBackSecond()
    {
        JSONObject obj = new JSONObject();
        obj.AddField(OPPONENTS_BACK_KEY, 1);
        NetworkManager.Instance.SendObject(obj, MessageDirection.DirectionClientToClient, MessageTarget.Item);

        MoveBack(GameMode.pawns[1]);
    }

    void MoveBackThird()
    {
        JSONObject obj = new JSONObject();
        obj.AddField(OPPONENTS_BACK_KEY, 2);
        NetworkManager.Instance.SendObject(obj, MessageDirection.DirectionClientToClient, MessageTarget.Item);

        MoveBack(GameMode.pawns[2]);
    }

    void MoveBackFourth()
    {
        JSONObject obj = new JSONObject();
        obj.AddField(OPPONENTS_BACK_KEY, 3);
        NetworkManager.Instance.SendObject(obj, MessageDirection.DirectionClientToClient, MessageTarget.Item);

        MoveBack(GameMode.pawns[3]);
    }

    void MoveBack(Pawn p)
    {
        GameMode.Instance.StartCoroutine(MoveBack_Private(p));

    }

    IEnumerator MoveBack_Private(Pawn p)
    {
            // The target pawn becomes the moving pawn while it is sent back.
            GameMode.Instance.movingPawn = p;
            p.anim.SetInteger("Win", 4);
            FirstPhase();
            yield return new WaitForSeconds(2);
            p.anim.SetInteger("Win", -1);
            p.followSpline.reverse = true;
            // Hooks MovePawn to the end of the roll, so the rolled number moves the reversed pawn.
            GameMode.Instance.onEndRoll += GameMode.Instance.MovePawn;
            GameMode.Instance.StartCoroutine(GameMode.Instance.ThrowDice(p, Dices.RollType.RollAndRun));
    }

    IEnumerator MoveBackClient_Private(Pawn p)
    {
        GameMode.Instance.movingPawn = p;
        p.anim.SetInteger("Win", 4);
        FirstPhase();
        yield return new WaitForSeconds(2);
        p.anim.SetInteger("Win", -1);
        p.followSpline.reverse = true;
    }

    /// <summary>
    /// Shared first step of both paths: hides the option panel, destroys any buttons, and plays the
    /// item's sound.
    /// </summary>
    void FirstPhase()
    {
        HUD.Instance.itemPlayerOptions.gameObject.SetActive(false);
        for (int i = 0; i < buttons.Count; i++)
        {
            Destroy(buttons[i]);
        }
        AudioClip clip = Resources.Load<AudioClip>("Audio/tsetse");
        AudioManager.Instance.SoundEffect.PlayOneShot(clip);
    }
}
