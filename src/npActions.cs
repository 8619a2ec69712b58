/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum npActions
{
    throwObject = 3, throwHit = 4, easeOffMiss = 5
}
