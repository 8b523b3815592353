/*
 * Event that waits delay seconds, then fires TriggerName on every listed animator. An empty array
 * only waits.
 */
using System.Collections;
using UnityEngine;

public class PlayAnims : EventBase
{

    public Animator[] anims;
    public string TriggerName = "Play";
    public float delay = 2;

    public override IEnumerator ActivateCoroutine()
    {
        yield return new WaitForSeconds(delay);
        foreach (Animator anim in anims)
        {
            anim.SetTrigger(TriggerName);
        }
    }
}
