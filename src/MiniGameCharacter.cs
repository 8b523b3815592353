/*
 * Gives a mini game pawn its player index and records whether a human controls it.
 */
using UnityEngine;

public class MiniGameCharacter : MonoBehaviour 
{
	public int index;
	public bool isHuman;
}
