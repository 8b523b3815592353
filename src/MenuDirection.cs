/// <summary>
/// The side a Menu slides out to when hidden; None only fades.
/// </summary>
public enum MenuDirection
{
    Up,
    Down,
    Left,
    Right,
    None
}
