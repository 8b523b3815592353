using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The two dice of the board. GameMode decides the numbers; the dice show them.
/// </summary>
public class Dices : MonoBehaviour
{
    /// <summary>
    /// Sent as "rolt"; 0 means no roll.
    /// </summary>
    public enum RollType
    {
        RollAndRun = 1,
        JustRoll = 2
    }

    public Pawn owner;
    public Animator[] dice;

    public void Roll()
    {
        foreach (Animator a in dice)
            a.SetTrigger("Roll");
    }

    /// <summary>
    /// Puts GameMode's dice numbers into its results, which AddUpDices sums, and shows them.
    /// </summary>
    public void Calculate()
    {
        List<int> numbers = GameMode.Instance.diceNumbers;
        GameMode.Instance.dicesResult.AddRange(numbers);
        for (int i = 0; i < dice.Length && i < numbers.Count; i++)
            dice[i].SetInteger("Number", numbers[i]);
    }
}
