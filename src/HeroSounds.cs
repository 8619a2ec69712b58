/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum HeroSounds
{
    HurtSmall_Mouth = 6, Power = 7, PowerUp = 8, Stunt = 9
}
