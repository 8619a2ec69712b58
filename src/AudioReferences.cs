/*
 * Holds the inspector-assigned Sfx arrays and maps a selector to one of them for AudioController.
 * Each of the four public GetAudioReference overloads fills the unused selectors with None and
 * calls the private dispatcher. The dispatcher either picks a plain category array or forwards to
 * the character, location or conflict lookup. Any value without a case yields a new empty array,
 * so the caller's search finds nothing.
 */
using UnityEngine;

public class AudioReferences : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; Instance is null before then, and a later-awaking copy replaces the
    /// earlier one.
    /// </summary>
    private static AudioReferences instance = null;
    public static AudioReferences Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Filled in the inspector; each entry pairs a sound group with the id callers ask for. The
    /// field itself is returned to callers, not a copy.
    /// </summary>
    public Sfx[] sfxGeneral;
    public Sfx[] sfxUI;
    public Sfx[] sfxLair;
    public Sfx[] sfxCollisions;
    public Sfx[] sfxCar;

    [Header("Character specific")]
    public Sfx[] sfxMicrofigBatman;
    public Sfx[] sfxMicrofigRobin;
    public Sfx[] sfxMicrofigFlash;
    public Sfx[] sfxMicrofigBane;
    public Sfx[] sfxMicrofigCatwoman;
    public Sfx[] sfxMicrofigCptCold;

    [Header("Location specific")]
    public Sfx[] sfxLocationCity;
    public Sfx[] sfxLocationBeach;
    public Sfx[] sfxLocationPark;

    [Header("Conflict specific")]
    public Sfx[] sfxConflictBankRobbery;
    public Sfx[] sfxConflictIceCreamHeist;
    public Sfx[] sfxConflictTreeDestruction;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Fixes the category to Conflict; the character and location arguments are not read on that
    /// branch.
    /// </summary>
    public Sfx[] GetAudioReference(ConflictType conflictType)
    {
        return GetAudioReference(SfxCategory.Conflict, Microfig.None, LocationType.None, conflictType);
    }

    public Sfx[] GetAudioReference(LocationType locationType)
    {
        return GetAudioReference(SfxCategory.Location, Microfig.None, locationType, ConflictType.None);
    }

    public Sfx[] GetAudioReference(Microfig fig)
    {
        return GetAudioReference(SfxCategory.Character, fig, LocationType.None, ConflictType.None);
    }

    /// <summary>
    /// Meant for the plain categories; Character, Location or Conflict passed here give an empty
    /// array because the paired selector is None. Example: GetAudioReference(SfxCategory.Character)
    /// reaches GetMicrofigAudio(Microfig.None), which falls to default.
    /// </summary>
    public Sfx[] GetAudioReference(SfxCategory category)
    {
        return GetAudioReference(category, Microfig.None, LocationType.None, ConflictType.None);
    }

    private Sfx[] GetAudioReference(SfxCategory category, Microfig fig, LocationType locationType, ConflictType conflictType)
    {
        // Starts as an empty array so an unmatched category returns something a for loop walks
        // zero times.
        Sfx[] temp = new Sfx[0];

        switch (category)
        {
            case SfxCategory.General:
                temp = sfxGeneral;
                break;
            case SfxCategory.UI:
                temp = sfxUI;
                break;
            case SfxCategory.Lair:
                temp = sfxLair;
                break;
            case SfxCategory.Collisions:
                temp = sfxCollisions;
                break;
            case SfxCategory.Car:
                temp = sfxCar;
                break;
            case SfxCategory.Character:
                temp = GetMicrofigAudio(fig);
                break;
            case SfxCategory.Location:
                temp = GetLocationAudio(locationType);
                break;
            case SfxCategory.Conflict:
                temp = GetConflictAudio(conflictType);
                break;
            default:
                break;
        }

        return temp;
    }

    /// <summary>
    /// Same pattern for characters, locations and conflicts: one field per enum value, and an empty
    /// array for None or any unlisted value.
    /// </summary>
    private Sfx[] GetMicrofigAudio(Microfig fig)
    {
        Sfx[] temp = new Sfx[0];

        switch (fig)
        {
            case Microfig.Batman:
                temp = sfxMicrofigBatman;
                break;
            case Microfig.Robin:
                temp = sfxMicrofigRobin;
                break;
            case Microfig.TheFlash:
                temp = sfxMicrofigFlash;
                break;
            case Microfig.Bane:
                temp = sfxMicrofigBane;
                break;
            case Microfig.Catwoman:
                temp = sfxMicrofigCatwoman;
                break;
            case Microfig.CptCold:
                temp = sfxMicrofigCptCold;
                break;
            default:
                break;
        }

        return temp;
    }

    private Sfx[] GetLocationAudio(LocationType locationType)
    {
        Sfx[] temp = new Sfx[0];

        switch (locationType)
        {
            case LocationType.City:
                temp = sfxLocationCity;
                break;
            case LocationType.Beach:
                temp = sfxLocationBeach;
                break;
            case LocationType.Park:
                temp = sfxLocationPark;
                break;
            default:
                break;
        }

        return temp;
    }

    private Sfx[] GetConflictAudio(ConflictType conflictType)
    {
        Sfx[] temp = new Sfx[0];

        switch (conflictType)
        {
            case ConflictType.BankRobbery:
                temp = sfxConflictBankRobbery;
                break;
            case ConflictType.IceCreamHeist:
                temp = sfxConflictIceCreamHeist;
                break;
            case ConflictType.TreeDestruction:
                temp = sfxConflictTreeDestruction;
                break;
            default:
                break;
        }

        return temp;
    }
}
