/// <summary>Sound ids carried by Sfx entries in AudioReferences.</summary>
public enum UISfx
{
    DropDown_Open = 0, UiDenied = 1
}
