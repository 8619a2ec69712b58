/// <summary>
/// Four blueprint kinds, Character (0) through ComingSoon (3).
/// </summary>
public enum BlueprintType
{
    Character, Hologram, Colored, ComingSoon
}
