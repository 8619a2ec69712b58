/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum LairSfx
{
    BallPitEnter = 1, BallPitUnlocked = 7, DiscoBallOn = 11, Victory_Sting_A = 12
}
