/// <summary>
/// Sent as "s" in server replies; a reply without it reads as 0, which is not OK.
/// </summary>
public enum StatusCodes
{
    StatusOK = 1
}
