/// <summary>
/// Sent as "tar" in client-to-client messages; 0 is not a target.
/// </summary>
public enum MessageTarget
{
    Chat = 1,
    Chest = 2,
    Dice = 3,
    Gate = 4,
    ChoosePath = 5,
    LoadLevel = 6,
    WinScene = 7,
    Item = 8,
    Lobby = 9
}
