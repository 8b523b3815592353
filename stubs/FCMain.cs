// Stand-in for the chest-opening asset script: Open plays the open animation (an Animator trigger)
// and remembers that the chest is open.
using UnityEngine;

public class FCMain : MonoBehaviour
{
    public bool opened;

    public void Open()
    {
        opened = true;
        Animator anim = GetComponent<Animator>();
        if (anim != null) anim.SetTrigger("Open");
    }
}
