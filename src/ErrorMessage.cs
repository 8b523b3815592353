using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ErrorMessage : Menu
{
    public Text messageText;

    public string message;

    public float showTime = 2;

    /// <summary>
    /// Shows the text, then hides itself after showTime seconds.
    /// </summary>
    public override void Show()
    {
        base.Show();
        messageText.text = message;
        // A message shown again restarts the timer of the one still shown.
        CancelInvoke("HideMessage");
        Invoke("HideMessage", showTime);
    }

    void HideMessage()
    {
        Hide(null);
    }
}
