/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum SfxCollision
{
    Collision = 3, Explosion = 4, Woosh = 5
}
