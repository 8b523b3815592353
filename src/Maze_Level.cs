/*
 * Holds a maze level's pawn spawn points and the spline that computer pawns follow.
 */
using UnityEngine;

public class Maze_Level : MonoBehaviour 
{
	public Transform[] spawnPoint;
	public SplineWindow spline;
}
