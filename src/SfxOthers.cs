/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum SfxOthers
{
    ItemPickup = 10
}
