/*
 * Sets a UI Image or SpriteRenderer sprite to match the current language and follows language
 * changes while enabled.
 */
using UnityEngine;
using System.Collections;

public class LanguageSprite : MonoBehaviour
{
    public ImageType type;
    public Sprite arabicSprite;
    public Sprite englishSprite;

    void OnEnable()
    {
        StartCoroutine(OnEnable_Internal());
    }

    /// <summary>
    /// If GameSettings has not been created yet, waits about one frame before subscribing, then
    /// applies the current language at once.
    /// </summary>
    IEnumerator OnEnable_Internal()
    {
        if(GameSettings.Instance==null)
            yield return new WaitForSeconds(Time.unscaledDeltaTime);

        GameSettings.onLanguageChanged += OnLanguageChanged;

        OnLanguageChanged();
    }

    /// <summary>
    /// Arabic picks arabicSprite; English or the default language picks englishSprite; any other
    /// value leaves the sprite unchanged.
    /// </summary>
    public void OnLanguageChanged()
    {
        if (type == ImageType.Image)
        {
            if (GameSettings.language == Language.Arabic)
            {
                GetComponent<UnityEngine.UI.Image>().sprite = arabicSprite;
            }
            else if (GameSettings.language == Language.English || GameSettings.language == default(Language))
            {
                GetComponent<UnityEngine.UI.Image>().sprite = englishSprite;
            }
        }
        else if (type == ImageType.Sprite)
        {
            if (GameSettings.language == Language.Arabic)
            {
                GetComponent<SpriteRenderer>().sprite = arabicSprite;
            }
            else if (GameSettings.language == Language.English || GameSettings.language == default(Language))
            {
                GetComponent<SpriteRenderer>().sprite = englishSprite;
            }
        }
    }

    /// <summary>
    /// Unsubscribes from the static event so disabled or destroyed objects are no longer called.
    /// </summary>
    void OnDisable()
    {
        GameSettings.onLanguageChanged -= OnLanguageChanged;
    }
}
