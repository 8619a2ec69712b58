/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum HeroSfx
{
    Victory_Sting = 10
}
