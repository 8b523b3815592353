/*
 * Gives the moving pawn one random item from the chest if it has room, shows it, then passes the
 * turn. The owning or offline client rolls the index and broadcasts it; other clients wait until a
 * received message sets the static rng.
 */
using UnityEngine;
using System.Collections;

public class Chest : EventBase
{
	public Item[] items;
	public static int rng = -1;

	public override IEnumerator ActivateCoroutine()
	{
		Pawn p = GameMode.Instance.movingPawn;
		// A full inventory skips the chest and passes the turn at once.
		if(p.items.Count >= p.maxItemNumber)
		{
			FinishChest();
			yield break;
		}
		p.RotateToCamera();
		GetComponent<FCMain>().Open();
		yield return new WaitForSeconds(1f);

		if(p.owner || !NetworkManager.connected)
		{
			rng = Random.Range(0, items.Length);
			NetworkManager.SendInts(MessageTarget.Chest, new int[] { rng });
		}
		else
		{
			while(rng < 0 || rng >= items.Length)
				yield return null;
		}
		Item item = Object.Instantiate(items[rng]);
		
		p.AddItem(item);
		HUD.Instance.TogglePowerupScene(item);

		yield return new WaitForSeconds(2f);
		
		HUD.Instance.TogglePowerupScene(null);
		
		yield return new WaitForSeconds(1f);
		FinishChest();
	}

	public void FinishChest()
	{
		GameMode.Instance.PassTurn(0f, true);
		// Reset to -1 so the next chest waits for a fresh value.
		Chest.rng = -1;
	}
}
