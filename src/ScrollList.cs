/*
 * Sizes a vertical list container and positions its children whenever the number of children
 * changes.
 */
using UnityEngine;

public class ScrollList : MonoBehaviour
{
    int childCount;

    /// <summary>
    /// Polls the child count every frame and relays out only when it differs from the last seen
    /// value.
    /// </summary>
    void Update()
    {
        if (childCount != transform.childCount)
        {
            childCount = transform.childCount;
            UpdateList();
        }
    }

    /// <summary>
    /// Row height comes from the first child, which must be a RectTransform; 4 rows of 50 give a
    /// 360x200 container at y = 100. Child y values use integer childCount / 2, so they come out as
    /// 48, -2, -52 and -102.
    /// </summary>
    public void UpdateList()
    {
        if (transform.childCount == 0) return;
        float buttonHeight;
        RectTransform child1 = (transform.GetChild(0) as RectTransform);

        if (child1 == null) return;
        buttonHeight = child1.rect.height;
        RectTransform rt = GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(360, buttonHeight * childCount);

        rt.localPosition = new Vector3(0, buttonHeight * transform.childCount / 2, 0);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = new Vector3(0, buttonHeight - buttonHeight * i - transform.childCount / 2, 0);
        }
    }
}
