/// <summary>Unlocked first: a Character starts unlocked.</summary>
public enum ElementState
{
    Unlocked, Locked
}
