/// <summary>
/// Build methods; None (0) is a new field's default value.
/// </summary>
public enum BuildMethod
{
    None, DIY, Randomize
}
