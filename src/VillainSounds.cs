/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum VillainSounds
{
    HurtSmall_Mouth = 6, Power = 7, PowerUp = 8
}
