/// <summary>Value n picks slot n-1 in CinematicManager.</summary>
public enum SuperHero
{
    None, Batman, Robin, TheFlash
}
