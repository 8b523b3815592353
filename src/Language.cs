/// <summary>
/// Saved as an int under GameSettings.LANGUAGE_KEY; 0 means none was chosen yet.
/// </summary>
public enum Language
{
    Arabic = 1,
    English = 2
}
