/// <summary>
/// Five kinds of content that can be unlocked, valued zero to four in order.
/// </summary>
public enum UnlockableType
{
    PlayableMicrofig, OpponentMicrofig, Location, Conflict, Powerup
}
