/// <summary>
/// Passed to AudioController.PlayAudio together with a sound id cast to int.
/// </summary>
public enum SfxCategory
{
    General, UI, Lair, Collisions, Car, Character, Location, Conflict
}
