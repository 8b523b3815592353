/*
 * Turns Arabic-only and English-only GameObjects on and off to match the current language, and
 * follows changes while enabled.
 */
using UnityEngine;
using System.Collections;

public class LanguageSwitch : MonoBehaviour
{
    public GameObject[] arabicObjects;
    public GameObject[] englisObjects;

    void OnEnable()
    {
        StartCoroutine(OnEnable_Internal());
    }

    IEnumerator OnEnable_Internal()
    {
        // Always waits about one frame before subscribing and applying the language.
        yield return new WaitForSeconds(Time.unscaledDeltaTime);

        GameSettings.onLanguageChanged += OnLanguageChanged;

        OnLanguageChanged();
    }

    /// <summary>
    /// Only Arabic and English are handled; for any other value, both sets stay as they are.
    /// </summary>
    void OnLanguageChanged()
    {
        if (GameSettings.language == Language.Arabic)
        {
            foreach (GameObject go in arabicObjects)
                go.SetActive(true);
            foreach (GameObject go in englisObjects)
                go.SetActive(false);
        }
        else if (GameSettings.language == Language.English)
        {
            foreach (GameObject go in arabicObjects)
                go.SetActive(false);
            foreach (GameObject go in englisObjects)
                go.SetActive(true);
        }
    }

    void OnDisable()
    {
        GameSettings.onLanguageChanged -= OnLanguageChanged;
    }
}
