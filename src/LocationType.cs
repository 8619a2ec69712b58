/// <summary>Bit flags; element index n of the machine and cinematic blocks is value 2^(n-1).</summary>
[System.Flags]
public enum LocationType
{
    None = 0, City = 1, Beach = 2, Park = 4, BatLair = 8
}
