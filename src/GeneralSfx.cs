/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum GeneralSfx
{
    Low_Timer_Tick_1 = 2, Low_Timer_Tick_2 = 3
}
