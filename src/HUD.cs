using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board scene's HUD: the local player's controls and item slots, the moves left, and the
/// power-up displays.
/// </summary>
public class HUD : MonoBehaviour
{
    public static HUD Instance;

    public Transform canvas;
    public Transform itemPlayerOptions;
    public GameManager gameManager;
    public GameObject playerControls;
    /// <summary>
    /// One button per held item; pressing it uses that item of the pawn last shown.
    /// </summary>
    public Button[] itemSlots;
    public Text movesLeft;
    public GameObject powerupScene;
    public Image powerupIcon;
    public Image usedIcon;

    Pawn pawn;

    void Awake()
    {
        Instance = this;
        for (int i = 0; i < itemSlots.Length; i++)
        {
            int slot = i;
            itemSlots[i].onClick.AddListener(() => UseItem(slot));
        }
    }

    void Update()
    {
        MovesLeftText();
    }

    /// <summary>
    /// Shows the controls only on the turn of a pawn this client owns.
    /// </summary>
    public void TogglePlayerControls(bool on)
    {
        playerControls.SetActive(on && GameMode.Instance.currPawn.owner);
    }

    public void SetPawnItem(Pawn p)
    {
        pawn = p;
        for (int i = 0; i < itemSlots.Length; i++)
        {
            bool held = i < p.items.Count;
            itemSlots[i].gameObject.SetActive(held);
            if (held)
                itemSlots[i].GetComponent<Image>().sprite = p.items[i].icon;
        }
    }

    void UseItem(int slot)
    {
        if (slot < pawn.items.Count)
            pawn.items[slot].Use();
    }

    /// <summary>
    /// Shows the item just won; null hides it.
    /// </summary>
    public void TogglePowerupScene(Item item)
    {
        powerupScene.SetActive(item != null);
        if (item != null)
            powerupIcon.sprite = item.icon;
    }

    public void PowerUpIcons(Sprite icon)
    {
        usedIcon.sprite = icon;
    }

    /// <summary>
    /// Shows the steps the moving pawn has left; also refreshed every frame.
    /// </summary>
    public void MovesLeftText()
    {
        Pawn p = GameMode.Instance.movingPawn;
        movesLeft.text = p != null && p.stepsToMove > 0 ? p.stepsToMove.ToString() : string.Empty;
    }
}
