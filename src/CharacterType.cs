/// <summary>
/// Two character types; Hero is 0 and the default value.
/// </summary>
public enum CharacterType
{
    Hero, Villain2
}
