/*
 * Tints this object's renderer material by an integer code: 1 gives cyan, 2 green, 3 red, and any
 * other value, including 0 or negatives, white.
 */
using UnityEngine;

public class ChangeColor : MonoBehaviour
{
    public void ChangeColorTo(int to)
    {
        Color color;
        switch (to)
        {
            case 1:
                color = Color.cyan;
                break;
            case 2:
                color = Color.green;
                break;
            case 3:
                color = Color.red;
                break;
            default:
                color = Color.white;
                break;
        }
        // Throws if the object has no Renderer component.
        GetComponent<Renderer>().material.color = color;
    }
}
