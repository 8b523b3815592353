/// <summary>
/// Sent as "d"; NetworkMessage.BroadcastObject dispatches on it.
/// </summary>
public enum MessageDirection
{
    DirectionClientToServer = 1,
    DirectionServerToClient = 2,
    DirectionClientToClient = 3
}
