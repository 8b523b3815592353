using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A power-up asset; each Pawn holds its own instantiated copy, so its used flag is per pawn, not
/// shared with the asset.
/// </summary>
public class Item : ScriptableObject
{
    /// <summary>
    /// When true, using the item also broadcasts it; set false when the use came in from the
    /// network, so a received use is not echoed back.
    /// </summary>
    public bool replicate = true;

    public Sprite arabicIcon;
    public Sprite englishIcon;
    public int price;

    public GameObject scene;

    public Pawn owner;

    private bool used;
    private static JSONObject received;

    private ClientEvent ce;

    public Sprite icon
    {
        get
        {
            switch (GameSettings.language)
            {
                case (Language.Arabic):
                    // return arabic sprite
                    return arabicIcon;
                case (Language.English):
                    // return english sprite
                    return englishIcon;
            }
            return englishIcon;
        }
    }

    void OnEnable()
    {
        // Registered once per enabled instance, so every copy listens for item messages.
        ce = new ClientEvent(OnReceive, MessageTarget.Item);
        NetworkManager.BindReceive(ce);
    }

    void OnDisable()
    {
        // A destroyed copy stops listening; the dispatch drops the emptied handler.
        ce.method = null;
    }

    void OnReceive(JSONObject obj)
    {
        if (!obj.HasField("nums"))
            return;

        var nums = obj.GetField("nums");

        // The message carries pawn index then item index; the use is replayed only when both match
        // this copy's owner and its slot. Every copy sees each message, and a use shifts the slots
        // of the owner's other items, so one message is acted on once.
        if (obj != received && nums.list.Count >= 2 && nums.list[0].n == GameMode.pawns.IndexOf(owner) && nums.list[1].n == owner.items.IndexOf(this))
        {
            received = obj;
            replicate = false;
            Use();
        }
    }

    public virtual void Use()
    {
        // A second call ends the item instead of using it again.
        if (used)
        {
            EndUse();
        }
        else
        {
            if (replicate)
                NetworkManager.SendInts(MessageTarget.Item, GameMode.pawns.IndexOf(owner), owner.items.IndexOf(this));
            used = true;
            owner.Play();
            HUD.Instance.PowerUpIcons(icon);
            if (owner.isHuman)
                PlayerUse();
            else
                AIUse();
            owner.items.Remove(this);
            HUD.Instance.SetPawnItem(owner);
            // Runs on GameMode because a ScriptableObject cannot start coroutines.
            GameMode.Instance.StartCoroutine(CoroutineUse());
        }
    }

    public virtual void AIUse()
    {}

    public virtual void PlayerUse()
    {
        HUD.Instance.TogglePlayerControls(false);
    }

    public virtual IEnumerator CoroutineUse()
    {
        yield return null;
    }

    public virtual bool CanUse()
    {
        return true;
    }

    public virtual void EndUse()
    {
        // Destroys this instance only; the asset it was copied from stays.
        Destroy(this);
    }
}
