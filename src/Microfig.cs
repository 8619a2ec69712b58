/// <summary>Bit flags: masks are tested with (mask &amp; x) == x.</summary>
[System.Flags]
public enum Microfig
{
    None = 0, Bane = 1, Batman = 2, Catwoman = 4, CptCold = 8, Robin = 16, TheFlash = 32
}
