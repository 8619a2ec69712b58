/// <summary>Bit flags; element index n of the machine and cinematic blocks is value 2^(n-1).</summary>
[System.Flags]
public enum ConflictType
{
    None = 0, BankRobbery = 1, IceCreamHeist = 2, TreeDestruction = 4
}
