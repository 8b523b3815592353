/*
 * Plays a short screen fade when the scene loads, opens and closes the minimap and popup panels
 * through animator triggers, and switches the game language between English and Arabic. Minimap
 * and Popup each read a bool to choose between opening and closing, and the coroutine they start
 * flips that bool once its trigger is set. Update clears both bools while the HUD canvas is
 * inactive, so the next call after the HUD returns opens the panel.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{


    [System.Serializable]
    public class MiniMap
    {
        public Animator minimap;
        public Animator popUps;
        public Animator popUpsPull;
    }

    public Animator fadeOut;
    public Animator fadeIn;

    public MiniMap minimap;

    bool miniBack;

    public bool popupBack;

    void Awake()
    {

        // Runs at load, so the fade overlay shows before the first frame's Update.
        StartCoroutine(FadeOut());

    }


    void Update()
    {

        // Hiding the HUD resets the panel state, so the panels are treated as closed afterwards.
        if (!HUD.Instance.canvas.gameObject.activeInHierarchy)
        {
            popupBack = false;
            miniBack = false;
        }

    }



    IEnumerator FadeOut()
    {
        fadeOut.gameObject.SetActive(true);

        // The overlay stays up 0.25 s before the trigger and is then disabled 0.5 s later, 0.75 s
        // in all.
        yield return new WaitForSeconds(0.25f);
        fadeOut.SetTrigger("FadeOut");

        yield return new WaitForSeconds(0.5f);
        fadeOut.gameObject.SetActive(false);

    }


    public void Minimap()
    {
        if (miniBack)
        {

            StartCoroutine(MinimapClose());
        }
        else if (!miniBack)
        {
            StartCoroutine(MinimapOpen());
        }
    }

    IEnumerator MinimapOpen()
    {

        minimap.minimap.SetTrigger("On");
        minimap.popUps.SetTrigger("On");

        yield return new WaitForSeconds(0.01f);
        // The flag flips about 0.01 s after the triggers, so a second call in that window starts
        // another open.
        miniBack = true;
    }

    IEnumerator MinimapClose()
    {

        minimap.minimap.SetTrigger("Off");
        minimap.popUps.SetTrigger("Off");

        yield return new WaitForSeconds(0.01f);

        miniBack = false;
    }



    public void Popup()
    {
        if (!popupBack)
        {
            StartCoroutine(PopupOpen());
        }

        else if (popupBack)
        {

            StartCoroutine(PopupClose());
        }
    }

    IEnumerator PopupOpen()
    {

        minimap.popUpsPull.SetTrigger("Up");


        yield return new WaitForSeconds(0.01f);
        popupBack = true;

    }

    IEnumerator PopupClose()
    {

        minimap.popUpsPull.SetTrigger("Down");

        yield return new WaitForSeconds(0.01f);
        popupBack = false;
    }


    public void ToggleLanguage()
    {
        // A language of 0 also takes this branch; any value that is neither this nor Arabic leaves
        // the language unchanged.
        if (GameSettings.language == Language.English || GameSettings.language == 0)
        {
            GameSettings.Instance.SetLanguage((int)Language.Arabic);
        }
        else if (GameSettings.language == Language.Arabic)
        {
            GameSettings.Instance.SetLanguage((int)Language.English);
        }
    }
}
