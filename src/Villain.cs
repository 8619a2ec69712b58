/// <summary>Value n picks slot n-1 in CinematicManager.</summary>
public enum Villain
{
    None, Bane, Catwoman, CptCold
}
