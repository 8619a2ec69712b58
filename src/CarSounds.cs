/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum CarSounds
{
    DriveForward = 1, LoopingEngine = 2, DoppleShortWhoosh = 3
}
