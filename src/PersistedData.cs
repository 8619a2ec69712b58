/*
 * Keeps the player's saved progress as a lazily created singleton over PlayerPrefsWrapper. It
 * holds the stud and blueprint counts, a set of boolean flags and bitmask sets of unlocked
 * playable and opponent microfigs, conflict types, location types and bling, plus the current
 * selections. Each property caches its value in a nullable field: the first get reads the stored
 * int under a short key with a default, and each set updates the cache and writes straight back.
 * Unlock methods OR bits into a mask, and the Is…Unlocked checks need every requested bit.
 * SpendStuds and AddStuds change the balance and then ask the lair piggy bank UI, when present, to
 * refresh.
 */
using UnityEngine;

public class PersistedData
{
    /// <summary>
    /// The one shared object, created on first access to Instance.
    /// </summary>
    static PersistedData instance;
    /// <summary>
    /// Private, so Instance is the only way to get an object.
    /// </summary>
    private PersistedData()
    {
    }

    public static PersistedData Instance
    {
        get
        {
            // Assigns and returns in one expression: the first call creates the object and later
            // calls reuse it.
            return instance = instance ?? new PersistedData();
        }
    }

    /// <summary>
    /// Null means the value has not yet been read from PlayerPrefs. After the first read, later
    /// gets use this cache, so keys changed by other code (for example
    /// PlayerPrefsWrapper.DeleteAll) are not seen here.
    /// </summary>
    int? studsCount;
    public int StudsCount
    {
        get
        {
            if (studsCount == null)
            {
                // A missing key gives a balance of 0 studs.
                studsCount = PlayerPrefsWrapper.GetInt("Studs", 0);
            }
            return (int)studsCount;
        }

        // Private, so the balance only changes through SpendStuds and AddStuds, which also refresh
        // the piggy bank UI.
        private set
        {
            studsCount = value;
            // Writes through at once, and PlayerPrefsWrapper.SetInt also saves on every call. A
            // loop of many small changes therefore makes one save per change.
            PlayerPrefsWrapper.SetInt("Studs", value);
        }
    }

    int? blueprintCount;
    public int BlueprintCount
    {
        get
        {
            if (blueprintCount == null)
            {
                // A fresh save starts with 2 blueprints rather than 0.
                blueprintCount = PlayerPrefsWrapper.GetInt("BlueprintCount", 2);
            }
            return (int)blueprintCount;
        }

        set
        {
            blueprintCount = value;
            PlayerPrefsWrapper.SetInt("BlueprintCount", value);
        }
    }

    #region FLAGS

    /// <summary>
    /// Each bool property in this region maps to one bit of the shared Flags mask. All of them are
    /// stored together as a single int under the key Flags.
    /// </summary>
    public bool StartHeroHasBeenChosen
    {
        get
        {
            return GetFlag(PersistedFlags.StartHeroHasBeenChosen);
        }

        set
        {
            SetFlag(PersistedFlags.StartHeroHasBeenChosen, value);
        }
    }

    public bool MuteSound
    {
        get
        {
            return GetFlag(PersistedFlags.MuteSound);
        }

        set
        {
            SetFlag(PersistedFlags.MuteSound, value);
        }
    }

    public bool TutorialCL1ContentShown
    {
        get
        {
            return GetFlag(PersistedFlags.TutorialCL1ContentShown);
        }

        set
        {
            SetFlag(PersistedFlags.TutorialCL1ContentShown, value);
        }
    }

    public bool TutorialCL1DrivingShown
    {
        get
        {
            return GetFlag(PersistedFlags.TutorialCL1DrivingShown);
        }

        set
        {
            SetFlag(PersistedFlags.TutorialCL1DrivingShown, value);
        }
    }

    public bool TutorialCL2AttackShown
    {
        get
        {
            return GetFlag(PersistedFlags.TutorialCL2AttackShown);
        }

        set
        {
            SetFlag(PersistedFlags.TutorialCL2AttackShown, value);
        }
    }

    /// <summary>
    /// Cached copy of the combined flag bits, null until the first read.
    /// </summary>
    PersistedFlags? flags;
    PersistedFlags Flags
    {
        get
        {
            if (flags == null)
            {
                // The default of 0 makes every flag start false.
                flags = (PersistedFlags)PlayerPrefsWrapper.GetInt("Flags", 0);
            }
            return (PersistedFlags)flags;
        }

        set
        {
            flags = value;
            PlayerPrefsWrapper.SetInt("Flags", (int)value);
        }
    }

    bool GetFlag(PersistedFlags flag)
    {
        // True only when every bit of flag is set. A flag value that combines several bits needs
        // all of them, and a zero flag always returns true.
        return (Flags & flag) == flag;
    }

    void SetFlag(PersistedFlags flag, bool value)
    {
        // Sets or clears the bits, then writes the whole mask back. Example: with Flags 0b0110,
        // clearing 0b0010 gives 0b0110 & ~0b0010 = 0b0100, and then setting 0b0001 gives 0b0101.
        Flags = value ? Flags | flag : Flags & ~flag;
    }

    public void ToggleFlag(PersistedFlags flag)
    {
        // Reads the current bit and writes its opposite through SetFlag, so each toggle also
        // saves.
        SetFlag(flag, !GetFlag(flag));
    }

    #endregion

    // Character Settings //

    #region PlayableMicrofigs

    Microfig? playableMicrofigs;
    /// <summary>
    /// Bitmask of unlocked playable microfigs, stored under UPM and empty (0) on a fresh save.
    /// </summary>
    Microfig PlayableMicrofigs
    {
        get
        {
            if (playableMicrofigs == null)
            {
                playableMicrofigs = (Microfig)PlayerPrefsWrapper.GetInt("UPM", 0);
            }
            return (Microfig)playableMicrofigs;
        }

        set
        {
            playableMicrofigs = value;
            PlayerPrefsWrapper.SetInt("UPM", (int)value);
        }
    }

    public bool IsPlayableMicrofigUnlocked(Microfig microfig)
    {
        // Same all-bits test as GetFlag, so a value of zero always counts as unlocked.
        return (PlayableMicrofigs & microfig) == microfig;
    }

    public void UnlockPlayableMicrofig(Microfig microfig)
    {
        // Only adds bits and never removes them. Unlocking an already unlocked microfig leaves the
        // mask unchanged but still writes it.
        PlayableMicrofigs = PlayableMicrofigs | microfig;
    }

    Microfig? selectedPlayableMicrofig;
    /// <summary>
    /// A single chosen microfig, kept apart from the unlocked mask. Nothing here checks that the
    /// selection is unlocked.
    /// </summary>
    public Microfig SelectedPlayableMicrofig
    {
        get
        {
            if (selectedPlayableMicrofig == null)
            {
                selectedPlayableMicrofig = (Microfig)PlayerPrefsWrapper.GetInt("SPM", 0);
            }
            return (Microfig)selectedPlayableMicrofig;
        }

        set
        {
            selectedPlayableMicrofig = value;
            PlayerPrefsWrapper.SetInt("SPM", (int)value);
        }
    }

    #endregion


    #region OpponentMicrofigs

    Microfig? opponentMicrofigs;
    /// <summary>
    /// Opponent unlocks live in their own mask under UOM, independent of the playable mask. The
    /// same microfig can therefore be unlocked on one side only.
    /// </summary>
    Microfig OpponentMicrofigs
    {
        get
        {
            if (opponentMicrofigs == null)
            {
                opponentMicrofigs = (Microfig)PlayerPrefsWrapper.GetInt("UOM", 0);
            }
            return (Microfig)opponentMicrofigs;
        }

        set
        {
            opponentMicrofigs = value;
            PlayerPrefsWrapper.SetInt("UOM", (int)value);
        }
    }

    public bool IsOpponentMicrofigUnlocked(Microfig microfig)
    {
        return (OpponentMicrofigs & microfig) == microfig;
    }

    public void UnlockOpponentMicrofig(Microfig microfig)
    {
        OpponentMicrofigs = OpponentMicrofigs | microfig;
    }

    Microfig? selectedOpponentMicrofig;
    /// <summary>
    /// The opponent selection, stored under SOM with the same cache-and-write pattern as
    /// SelectedPlayableMicrofig.
    /// </summary>
    public Microfig SelectedOpponentMicrofig
    {
        get
        {
            if (selectedOpponentMicrofig == null)
            {
                selectedOpponentMicrofig = (Microfig)PlayerPrefsWrapper.GetInt("SOM", 0);
            }
            return (Microfig)selectedOpponentMicrofig;
        }

        set
        {
            selectedOpponentMicrofig = value;
            PlayerPrefsWrapper.SetInt("SOM", (int)value);
        }
    }    

    #endregion

    #region ConflictTypes

    ConflictType? unlockedConflictTypes;
    /// <summary>
    /// Mask of unlocked conflict types under UCT, with the same OR-to-add and all-bits test as the
    /// microfig masks.
    /// </summary>
    ConflictType UnlockedConflictTypes
    {
        get
        {
            if (unlockedConflictTypes == null)
            {
                unlockedConflictTypes = (ConflictType)PlayerPrefsWrapper.GetInt("UCT", 0);
            }
            return (ConflictType)unlockedConflictTypes;
        }

        set
        {
            unlockedConflictTypes = value;
            PlayerPrefsWrapper.SetInt("UCT", (int)value);
        }
    }

    public bool IsConflictTypeUnlocked(ConflictType conflictType)
    {
        return (UnlockedConflictTypes & conflictType) == conflictType;
    }

    public void UnlockConflictType(ConflictType conflictType)
    {
        UnlockedConflictTypes = UnlockedConflictTypes | conflictType;
    }

    ConflictType? selectedConflictType;
    public ConflictType SelectedConflictType
    {
        get
        {
            if (selectedConflictType == null)
            {
                selectedConflictType = (ConflictType)PlayerPrefsWrapper.GetInt("SCT", 0);
            }
            return (ConflictType)selectedConflictType;
        }

        set
        {
            selectedConflictType = value;
            PlayerPrefsWrapper.SetInt("SCT", (int)value);
        }
    }
    #endregion

    #region LocationTypes

    LocationType? unlockedLocationTypes;
    /// <summary>
    /// Mask of unlocked location types under ULT. It is empty on a fresh save, so any non-zero
    /// location reports as locked until unlocked.
    /// </summary>
    LocationType UnlockedLocationTypes
    {
        get
        {
            if (unlockedLocationTypes == null)
            {
                unlockedLocationTypes = (LocationType)PlayerPrefsWrapper.GetInt("ULT", 0);
            }
            return (LocationType)unlockedLocationTypes;
        }

        set
        {
            unlockedLocationTypes = value;
            PlayerPrefsWrapper.SetInt("ULT", (int)value);
        }
    }

    public bool IsLocationTypeUnlocked(LocationType locationType)
    {
        return (UnlockedLocationTypes & locationType) == locationType;
    }

    public void UnlockLocationType(LocationType locationType)
    {
        UnlockedLocationTypes = UnlockedLocationTypes | locationType;
    }

    LocationType? selectedLocationType;
    public LocationType SelectedLocationType
    {
        get
        {
            if (selectedLocationType == null)
            {
                selectedLocationType = (LocationType)PlayerPrefsWrapper.GetInt("SLT", 0);
            }
            return (LocationType)selectedLocationType;
        }

        set
        {
            selectedLocationType = value;
            PlayerPrefsWrapper.SetInt("SLT", (int)value);
        }
    }

    #endregion

    MicrofigPair? initiallySelectedMicrofigPair;
    /// <summary>
    /// Stored as an int under ISMP and cast back to MicrofigPair, defaulting to 0.
    /// </summary>
    public MicrofigPair InitiallySelectedMicrofigPair
    {
        get
        {
            if (initiallySelectedMicrofigPair == null)
            {
                initiallySelectedMicrofigPair = (MicrofigPair)PlayerPrefsWrapper.GetInt("ISMP", 0);
            }
            return (MicrofigPair)initiallySelectedMicrofigPair;
        }

        set
        {
            initiallySelectedMicrofigPair = value;
            PlayerPrefsWrapper.SetInt("ISMP", (int)value);
        }
    }

    //UnlockSystem
    int? unlockProgress;
    /// <summary>
    /// A plain counter under UP, not a bitmask, starting at 0.
    /// </summary>
    public int UnlockProgress
    {
        get
        {
            if (unlockProgress == null)
            {
                unlockProgress = PlayerPrefsWrapper.GetInt("UP", 0);
            }
            return (int)unlockProgress;
        }

        set
        {
            unlockProgress = value;
            PlayerPrefsWrapper.SetInt("UP", value);
        }
    }

    Bling? unlockedBling;

    /// <summary>
    /// Mask of unlocked bling under BLI. It is private, so changes go through UnlockBling and reads
    /// through IsBlingUnlocked.
    /// </summary>
    Bling UnlockedBling
    {
        get
        {
            if (unlockedBling == null)
            {
                unlockedBling = (Bling)PlayerPrefsWrapper.GetInt("BLI", 0);
            }
            return (Bling)unlockedBling;
        }

        set
        {
            unlockedBling = value;
            PlayerPrefsWrapper.SetInt("BLI", (int)value);
        }
    }

    public bool IsBlingUnlocked(Bling bling)
    {
        return (UnlockedBling & bling) == bling;
    }

    public void UnlockBling(Bling bling)
    {
        UnlockedBling = UnlockedBling | bling;
    }


    // Persisted Data Calls

    public bool SpendStuds(int amount)
    {
        // Refuses when the balance is too small, leaving StudsCount unchanged and returning false.
        // Example: with 30 studs, an amount of 50 is denied, while an amount of 30 succeeds and
        // leaves 0. A negative amount passes the check and raises the balance.
        if (StudsCount < amount)
        {
            // The UI calls are skipped when no piggy bank controller exists, so spending works in
            // any scene.
            if (LairUIPiggyBankController.Instance)
            {
                LairUIPiggyBankController.Instance.StudSpendDenied();
            }
            return false;
        }

        // Goes through the private setter, so the new total is saved before UpdateCount reads it.
        StudsCount -= amount;
		
		if (LairUIPiggyBankController.Instance)
            LairUIPiggyBankController.Instance.UpdateCount();

        return true;
    }

    public void AddStuds(int amount)
    {
        // There is no upper bound. A sum past int.MaxValue wraps to a negative number under C#'s
        // default unchecked arithmetic.
        StudsCount += amount;

        if (LairUIPiggyBankController.Instance)
            LairUIPiggyBankController.Instance.UpdateCount();
    }
}
