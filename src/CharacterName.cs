/// <summary>Contiguous: the lair vehicle cycles through the values.</summary>
public enum CharacterName
{
    None, Batman, Robin, TheFlash, Bane, Catwoman, CptCold
}
