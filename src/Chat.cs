/*
 * Runs the in-game chat. Typed messages are reshaped for Arabic, prefixed with the player's
 * number, sent to the other clients and appended locally, and messages from others arrive through
 * OnReceive. Each new line grows the text box. While the panel is closed, a received message makes
 * the background pulse red until ToggleContent opens it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Chat : MonoBehaviour {
    
    public Text text;
    public Text inputText;
    public InputField inputField;
    public Animator anim;
    public string message { get;  set; }

    bool opened;

    public Image bg;

	// Use this for initialization
	void Start ()
    {
        // The chat is only shown online. OnEnable binds the handler and OnDisable unbinds it, so
        // an inactive chat receives nothing.
        if (NetworkManager.connected)
            gameObject.SetActive(true);
        else
            gameObject.SetActive(false);
    }

    void OnReceive(JSONObject obj)
    {
        string m = string.Empty;
        obj.GetField(ref m, NetworkMessage.CHAT_KEY);

        // An empty result means the message carried no chat field.
        if (m == string.Empty)
            return; 

        text.text +=  m + " ";
        AddLine();
        StartCoroutine(HighlightMessage());
    }

    public void Send()
    {
        if (message == null || message == string.Empty)
            return;
        
        // The number is the owner pawn's position in allPawns plus one, e.g. index 1 gives "
        // Player 2: ".
        string str = ( " Player " + (GameMode.allPawns.IndexOf(GameMode.Instance.ownerPawn) + 1) + ": ");
        // Reshaping happens before the prefix is added, so the prefix never passes through Fix.
        message = ArabicSupport.ArabicFixer.Fix(message);      
        message = str + message; 
        JSONObject obj = new JSONObject();
        obj.AddField(NetworkMessage.CHAT_KEY, message);

        NetworkManager.Instance.SendObject(obj, MessageDirection.DirectionClientToClient, MessageTarget.Chat);

        text.text += message;
        AddLine();
        message = string.Empty;
        inputText.text = string.Empty;
    }

    public void FixText()
    {
        inputText.text = ArabicSupport.ArabicFixer.Fix(inputField.text);
    }

    public void ToggleContent()
    {
        if (!opened)
        {            
            anim.SetTrigger("In");
            opened = !opened;
        }
        else
        {
            anim.SetTrigger("Out");
            opened = !opened;
        }    
    }

    void AddLine()
    {
        text.text += "\r\n";
        // The height grows by one line and the position moves up by the same amount, e.g. fontSize
        // 14 gives 16 units each.
        text.rectTransform.sizeDelta = new Vector2(text.rectTransform.sizeDelta.x, text.rectTransform.sizeDelta.y + 2 + text.fontSize);
        text.rectTransform.anchoredPosition += Vector2.up * (2 + text.fontSize); 
    }

    void OnDisable()
    {      
        // The handler is matched by method name, so renaming OnReceive breaks this unbind.
        NetworkManager.UnBindReceive(this, "OnReceive");
    }

    void OnEnable()
    {    
        NetworkManager.BindReceive(MessageTarget.Chat, OnReceive);
        opened = false;
    }

    IEnumerator HighlightMessage()
    {
        float time = 0;
        bool flipped = false;
        // The background goes red while time climbs to one second, then back toward white while it
        // falls to zero, repeating until the panel opens.
        while (!opened)
        {
            yield return null;
            if (time < 1 && !flipped)
            {
                bg.color = Color.Lerp(bg.color, Color.red, 0.5f);
                time += Time.deltaTime;
            }
            else
            {
                flipped = true;
            }

            if (flipped && time > 0)
            {
                bg.color = Color.Lerp(bg.color, Color.white, 0.5f);
                time -= Time.deltaTime;
            }
            else
            {
                flipped = false;
            }

        }

        bg.color = Color.white;
    }
}
