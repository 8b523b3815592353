/*
 * Handles the AI's subway choice by always writing 1 into the caller's index, without reading the
 * candidate positions.
 */
using UnityEngine;

public class AIControlled : MonoBehaviour
{
    public void ChooseSubway(ref int i, Vector3[] nextPos)
    {
        i = 1;
    }
}
