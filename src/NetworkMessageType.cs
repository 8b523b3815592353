/// <summary>
/// Sent as "ty" in requests to the server and echoed in its replies; 0 is no type.
/// </summary>
public enum NetworkMessageType
{
    TypeGetRoomState = 1,
    TypeSetRoomState = 2
}
