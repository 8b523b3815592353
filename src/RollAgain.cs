/*
 * Item that adds a second roll of two dice to the first. After a delay, the local human gets a
 * roll button and the local AI rolls at once. A remote human's copy only listens. OnEndRoll stores
 * the first total and swaps itself for AddUpDices, which adds the second total and moves the pawn
 * by the sum.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RollAgain : Item
{
    public GameObject ui;

    public Sprite arabicRoll;
    public Sprite englishRoll;

    int dicesAdded;

    Button uiButton;

    public override IEnumerator CoroutineUse()
    {
        yield return new WaitForSeconds(2);
        dicesAdded = 0;
        if (owner.isHuman && owner.owner)
        {
            PlayerAction();
        }
        else if (owner.owner)
        {
            // The local AI rolls without a button and waits for the result like the human path.
            GameMode.Instance.RollTwoDices();
            GameMode.Instance.onEndRoll += OnEndRoll;
        }
        else if (owner.isHuman)
        {
            // A human controlled elsewhere only listens. Its rolls come from outside this copy.
            GameMode.Instance.onEndRoll += OnEndRoll;
        }
    }

    public void PlayerAction()
    {
        PlayerUse();

        uiButton = Instantiate(ui).GetComponent<Button>();
        uiButton.transform.SetParent(HUD.Instance.canvas, false);
        uiButton.transform.localPosition = new Vector3();
        LanguageSprite s = uiButton.gameObject.AddComponent<LanguageSprite>();
        s.arabicSprite = arabicRoll;
        s.englishSprite = englishRoll;
        s.OnLanguageChanged();
        GameMode.Instance.onEndRoll += OnEndRoll;
        uiButton.onClick.AddListener(Pressed);
    }

    private void Pressed()
    {
        uiButton.gameObject.SetActive(false);
        GameMode.Instance.RollTwoDices();
    }

    void OnEndRoll(Pawn p)
    {
        dicesAdded = GameMode.Instance.AddUpDices();
        GameMode.Instance.onEndRoll -= OnEndRoll;
        // Swaps handlers so the next roll end counts as the second roll.
        GameMode.Instance.onEndRoll += AddUpDices;
        if (owner.isHuman)
        {
            if (!owner.owner)
                return;
            // The same button is shown again for the second roll.
            uiButton.gameObject.SetActive(true);
        }
        else
        {
            // Reached for the local AI, which rolls the second pair at once.
            GameMode.Instance.RollTwoDices();
        }
    }

    void AddUpDices(Pawn p)
    {
        if (uiButton != null)
            Destroy(uiButton.gameObject);
        dicesAdded += GameMode.Instance.AddUpDices();
        // Moves by the sum of both totals. For example, 7 and then 9 gives 16 steps.
        p.MoveBySteps(dicesAdded);
    }
}
