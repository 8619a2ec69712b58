/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum UISounds
{
    ClickOk = 2, armorLvlUp = 7
}
