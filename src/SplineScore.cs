/*
 * Stores a list of float scores set on the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineScore : MonoBehaviour
{
    public List<float> scores;
}
