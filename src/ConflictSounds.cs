/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum ConflictSounds
{
    Zoom_Tyre_Squeal_All_Done = 0
}
