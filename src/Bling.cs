/// <summary>Bit flags of the lair decorations.</summary>
[System.Flags]
public enum Bling
{
    BallPit = 1, Cinema = 2, DiscoBall = 4, DiscoFloor = 8, HamsterWheel = 16
}
