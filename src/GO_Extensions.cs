using UnityEngine;
using System.Linq;

public static class GO_Extensions
{

    /// <summary>
    /// Moves the parent to the average world position of its children without moving the children
    /// themselves.
    /// </summary>
    public static void CenterOnChildred(this Transform aParent)
    {
        var kids = aParent.Cast<Transform>().ToList();

        var center = Vector3.zero;
        foreach (var kid in kids)
        {
            center += kid.position;
            kid.SetParent(null, true);
        }

        // With no children this divides zero by zero, which gives NaN.
        center /= kids.Count;
        aParent.position = center;

        foreach (Transform kid in kids)
        {
            // The children are reattached keeping their world position, so the parent's move does
            // not shift them.
            kid.SetParent(aParent, true);
        }
    }
}
