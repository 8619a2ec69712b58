/// <summary>A hero/villain pair: the sum of its two Microfig flags.</summary>
public enum MicrofigPair
{
    Batman_Catwoman = 6, Robin_Bane = 17, TheFlash_CptCold = 40
}
