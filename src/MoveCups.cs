using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The cups of the Cups mini-game: hides the ball under one cup, shuffles them, then gives the
/// first pawn its turn.
/// </summary>
public class MoveCups : MonoBehaviour
{
    public List<SelectCup> cups;
    /// <summary>
    /// Seconds the cups stay as they are before a shuffle starts.
    /// </summary>
    public float revealTime = 1f;

    List<Material> materials = new List<Material>();

    void Awake()
    {
        foreach (SelectCup c in cups)
            materials.Add(c.GetComponent<Renderer>().material);
    }

    public void Reset(int moveCount)
    {
        StartCoroutine(Shuffle(moveCount));
    }

    IEnumerator Shuffle(int moveCount)
    {
        int ball = Random.Range(0, cups.Count);
        for (int i = 0; i < cups.Count; i++)
            cups[i].hasABall = i == ball;

        yield return new WaitForSeconds(revealTime);
        for (int i = 0; i < cups.Count; i++)
            cups[i].GetComponent<Renderer>().material = materials[i];

        // Each move swaps two cups; the farther apart, the longer it takes at Cups' speed.
        for (int i = 0; i < moveCount; i++)
        {
            int a = Random.Range(0, cups.Count);
            int b = (a + Random.Range(1, cups.Count)) % cups.Count;
            Transform ta = cups[a].transform, tb = cups[b].transform;
            float time = Vector3.Distance(ta.position, tb.position) / Cups.Instance.speed;
            ta.DOMove(tb.position, time);
            tb.DOMove(ta.position, time);
            yield return new WaitForSeconds(time);
        }
        Cups.Instance.currPlayerTurn = 0;
    }

    /// <summary>
    /// Makes the cups see-through so the ball shows until the next shuffle.
    /// </summary>
    public void SetTransparentMat()
    {
        foreach (SelectCup c in cups)
            c.GetComponent<Renderer>().material = Cups.Instance.transpertNor;
    }
}
