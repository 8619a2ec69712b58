/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum CollisionSounds
{
    CarCrash = 0, ConflictCarHit = 1, VillainCarHitted = 2
}
