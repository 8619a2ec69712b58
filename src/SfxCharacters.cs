/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum SfxCharacters
{
    RobinTaunt = 11
}
