/// <summary>
/// Which component LanguageSprite sets: a UI Image (the default) or a SpriteRenderer.
/// </summary>
public enum ImageType
{
    Image,
    Sprite
}
