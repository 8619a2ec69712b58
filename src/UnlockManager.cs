/*
 * Keeps one cross-scene instance and fronts PersistedData for the unlock state of microfigs,
 * locations, conflicts and bling, plus persisted stud, blueprint and progress counts. Unlocks made
 * through Unlock(Unlockable) and UnlockBling also report to MMFlurry. Each of three starting
 * microfig pairs has an Inspector-set unlock chain; UnlockMicrofigPair records the chosen pair and
 * grants its starting content, and GetNextUnlockable later walks that pair's chain for the first
 * entry not yet unlocked.
 */
using UnityEngine;

public class UnlockManager : MonoBehaviour {
    /// <summary>
    /// ANDed with a MicrofigPair value in UnlockMicrofigPair to get the pair's two Microfig values.
    /// </summary>
    private const int FirstMicrofigOfPairMask = 50;
    private const int SecondMicrofigOfPairMask = 13;

    private static UnlockManager instance;

    [Header("Batman & Catwoman")]
    public LocationType initialUnlockedLocationTypeForBatman;
    public ConflictType initialUnlockedConflictTypeForBatman;
    /// <summary>
    /// Ordered lists read by GetNextUnlockable; only the one matching InitiallySelectedMicrofigPair
    /// is used, and its order is the unlock order.
    /// </summary>
    public Unlockable[] unlockChainForBatmanAndCatwoman;

    [Header("Robin & Bane")]
    public LocationType initialUnlockedLocationTypeForRobin;
    public ConflictType initialUnlockedConflictTypeForRobin;
    public Unlockable[] unlockChainForRobinAndBane;

    [Header("The Flash & Captain Cold")]
    public LocationType initialUnlockedLocationTypeForFlash;
    public ConflictType initialUnlockedConflictTypeForFlash;
    public Unlockable[] unlockChainForTheFlashAndCaptainCold;

    /// <summary>
    /// Blueprint threshold; isBlueprintCountEnoughToUnlockNextUnlockable compares against it, and
    /// UIPickupManager shows counts as x/threshold.
    /// </summary>
    [SerializeField] private int amountOfBlueprintsNeededToUnlock;

    public static UnlockManager Instance { get { return instance; } }

    public int AmountOfBlueprintsNeededToUnlock { get { return amountOfBlueprintsNeededToUnlock; } }

    /// <summary>
    /// A later copy destroys its whole GameObject, so the first instance, kept alive across scene
    /// loads, stays the one Instance returns; components sharing that GameObject go with it.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// Thin pass-throughs to PersistedData; unlock state lives there, not in this component.
    /// </summary>
    public bool IsPlayableMicrofigUnlocked(Microfig microfig)
    {
        return PersistedData.Instance.IsPlayableMicrofigUnlocked(microfig);
    }

    public bool IsOpponentMicrofigUnlocked(Microfig microfig)
    {
        return PersistedData.Instance.IsOpponentMicrofigUnlocked(microfig);
    }

    public bool IsUnlocked(LocationType locationType)
    {
        return PersistedData.Instance.IsLocationTypeUnlocked(locationType);
    }

    public bool IsUnlocked(ConflictType conflictType)
    {
        return PersistedData.Instance.IsConflictTypeUnlocked(conflictType);
    }

    /// <summary>
    /// Dispatches on unlockableType to the matching PersistedData check; an unknown type logs and
    /// counts as locked.
    /// </summary>
    public bool IsUnlocked(Unlockable unlockable)
    {
        switch (unlockable.unlockableType)
        {
            case UnlockableType.Conflict:
                return IsUnlocked(unlockable.conflictType);
            case UnlockableType.Location:
                return IsUnlocked(unlockable.locationType);
            case UnlockableType.OpponentMicrofig:
                return IsOpponentMicrofigUnlocked(unlockable.opponentMicrofig);
            case UnlockableType.PlayableMicrofig:
                return IsPlayableMicrofigUnlocked(unlockable.playableMicrofig);
            default:
                Debug.Log("Can not find unlocked state of unknown type");
                return false;
        }
    }

    public void UnlockPlayableMicrofig(Microfig microfig)
    {
        PersistedData.Instance.UnlockPlayableMicrofig(microfig);
    }

    public void UnlockOpponentMicrofig(Microfig microfig)
    {
        PersistedData.Instance.UnlockOpponentMicrofig(microfig);
    }

    public void Unlock(LocationType locationType)
    {
        PersistedData.Instance.UnlockLocationType(locationType);
    }

    public void Unlock(ConflictType conflictType)
    {
        PersistedData.Instance.UnlockConflictType(conflictType);
    }

    /// <summary>
    /// Same dispatch, but each branch also reports the unlock to MMFlurry; an unknown type does
    /// nothing and logs nothing.
    /// </summary>
    public void Unlock(Unlockable unlockable)
    {
        switch (unlockable.unlockableType)
        {
            case UnlockableType.Conflict:
                Unlock(unlockable.conflictType);
                MMFlurry.Instance.ContentUnlockedConflict(unlockable.conflictType);
                break;
            case UnlockableType.Location:
                Unlock(unlockable.locationType);
                MMFlurry.Instance.ContentUnlockedLocation(unlockable.locationType);
                break;
            case UnlockableType.OpponentMicrofig:
                UnlockOpponentMicrofig(unlockable.opponentMicrofig);
                MMFlurry.Instance.ContentUnlockedOpponentMicrofig(unlockable.opponentMicrofig);
                break;
            case UnlockableType.PlayableMicrofig:
                UnlockPlayableMicrofig(unlockable.playableMicrofig);
                MMFlurry.Instance.ContentUnlockedPlayableMicrofig(unlockable.playableMicrofig);
                break;
        }
    }

    /// <summary>
    /// Unlocks whatever GetNextUnlockable returns, including the already-unlocked last entry when
    /// the chain is finished, which is then reported to MMFlurry again.
    /// </summary>
    public void UnlockNextUnlockable()
    {
        Unlock(GetNextUnlockable());
    }

    /// <summary>
    /// InitiallySelectedMicrofigPair must be one of the three pairs; otherwise unlockChain stays
    /// null and reading its Length throws. Returns the first chain entry not yet unlocked, e.g. for
    /// an unlocked location followed by a locked conflict it returns the conflict. If every entry
    /// is unlocked it returns the last one, and an empty chain gives null, so check the result with
    /// IsUnlocked to tell finished from pending.
    /// </summary>
    public Unlockable GetNextUnlockable()
    {
        Unlockable[] unlockChain = null;

        switch (PersistedData.Instance.InitiallySelectedMicrofigPair)
        {
            case MicrofigPair.Batman_Catwoman:
                unlockChain = unlockChainForBatmanAndCatwoman;
                break;
            case MicrofigPair.Robin_Bane:
                unlockChain = unlockChainForRobinAndBane;
                break;
            case MicrofigPair.TheFlash_CptCold:
                unlockChain = unlockChainForTheFlashAndCaptainCold;
                break;
        }

        Unlockable unlockable = null;
        for (int i = 0; i < unlockChain.Length; i++)
        {
            unlockable = unlockChain[i];
            switch (unlockable.unlockableType)
            {
                case UnlockableType.PlayableMicrofig:
                    if (!PersistedData.Instance.IsPlayableMicrofigUnlocked(unlockable.playableMicrofig))
                        return unlockable;
                    break;
                case UnlockableType.OpponentMicrofig:
                    if (!PersistedData.Instance.IsOpponentMicrofigUnlocked(unlockable.opponentMicrofig))
                        return unlockable;
                    break;
                case UnlockableType.Location:
                    if (!PersistedData.Instance.IsLocationTypeUnlocked(unlockable.locationType))
                        return unlockable;
                    break;
                case UnlockableType.Conflict:
                    if (!PersistedData.Instance.IsConflictTypeUnlocked(unlockable.conflictType))
                        return unlockable;
                    break;
            }
        }

        return unlockable;
    }

    /// <summary>
    /// UnlockProgress and BlueprintCount read and write PersistedData directly; nothing here clamps
    /// or checks the value.
    /// </summary>
    public int UnlockProgress
    {
        get
        {
            return PersistedData.Instance.UnlockProgress;
        }
        set
        {
            PersistedData.Instance.UnlockProgress = value;
        }
    }

    public int BlueprintCount
    {
        get
        {
            return PersistedData.Instance.BlueprintCount;
        }
        set
        {
            PersistedData.Instance.BlueprintCount = value;
        }
    }

    /// <summary>
    /// True only at exactly the threshold: with 10 needed, a count of 10 gives true and 11 gives
    /// false.
    /// </summary>
    public bool isBlueprintCountEnoughToUnlockNextUnlockable
    {
        get
        {
            return BlueprintCount == AmountOfBlueprintsNeededToUnlock ;
        }
    }

    public int TotalStudsCount
    {
        get
        {
            return PersistedData.Instance.StudsCount;
        }
    }

    public void AddToTotalStudsCount(int amount)
    {
        PersistedData.Instance.AddStuds(amount);
    }

    public bool SpendStuds(int amount)
    {
        return PersistedData.Instance.SpendStuds(amount);
    }

    /// <summary>
    /// Stores the pair as the initial selection, which GetNextUnlockable later reads. The microfig
    /// from the first mask is unlocked both as playable and as opponent, the one from the second
    /// mask only as opponent. Then the pair's Inspector-set starting conflict and location are
    /// unlocked without MMFlurry reports; an unlisted pair gets no starting content.
    /// </summary>
    public void UnlockMicrofigPair(MicrofigPair microfigPair)
    {
        PersistedData.Instance.InitiallySelectedMicrofigPair = microfigPair;

        UnlockPlayableMicrofig((Microfig)((int)microfigPair & FirstMicrofigOfPairMask));
        UnlockOpponentMicrofig((Microfig)((int)microfigPair & SecondMicrofigOfPairMask));
        UnlockOpponentMicrofig((Microfig)((int)microfigPair & FirstMicrofigOfPairMask));

        switch (microfigPair)
        {
            case MicrofigPair.Batman_Catwoman:
                Unlock(initialUnlockedConflictTypeForBatman);
                Unlock(initialUnlockedLocationTypeForBatman);
                break;
            case MicrofigPair.Robin_Bane:
                Unlock(initialUnlockedConflictTypeForRobin);
                Unlock(initialUnlockedLocationTypeForRobin);
                break;
            case MicrofigPair.TheFlash_CptCold:
                Unlock(initialUnlockedConflictTypeForFlash);
                Unlock(initialUnlockedLocationTypeForFlash);
                break;
        }
    }

    /// <summary>
    /// A price equal to the stud count counts as affordable; nothing is spent here.
    /// </summary>
    public bool CanPlayerAffordBling(Bling bling)
    {
        return PriceManager.Instance.GetBlingPrice(bling) <= PersistedData.Instance.StudsCount;
    }

    public bool IsBlingUnlockd(Bling bling)
    {
        return PersistedData.Instance.IsBlingUnlocked(bling);
    }

    /// <summary>
    /// Unlike the single-type Unlock overloads, this also reports to MMFlurry.
    /// </summary>
    public void UnlockBling(Bling bling)
    {
        PersistedData.Instance.UnlockBling(bling);
        MMFlurry.Instance.BlingUnlocked(bling);
    }

    /// <summary>
    /// Grants a fixed set of three conflicts, two locations, six microfigs both as playable and as
    /// opponent, and three bling items. It calls the plain unlock methods rather than
    /// Unlock(Unlockable), so only the bling unlocks reach MMFlurry.
    /// </summary>
    public void UnlockAll()
    {
        Unlock(ConflictType.BankRobbery);
        Unlock(ConflictType.IceCreamHeist);
        Unlock(ConflictType.TreeDestruction);

        Unlock(LocationType.Beach);
        Unlock(LocationType.City);

        UnlockPlayableMicrofig(Microfig.Bane);
        UnlockPlayableMicrofig(Microfig.Batman);
        UnlockPlayableMicrofig(Microfig.Catwoman);
        UnlockPlayableMicrofig(Microfig.CptCold);
        UnlockPlayableMicrofig(Microfig.Robin);
        UnlockPlayableMicrofig(Microfig.TheFlash);

        UnlockOpponentMicrofig(Microfig.Bane);
        UnlockOpponentMicrofig(Microfig.Batman);
        UnlockOpponentMicrofig(Microfig.Catwoman);
        UnlockOpponentMicrofig(Microfig.CptCold);
        UnlockOpponentMicrofig(Microfig.Robin);
        UnlockOpponentMicrofig(Microfig.TheFlash);

        UnlockBling(Bling.BallPit);
        UnlockBling(Bling.DiscoFloor);
        UnlockBling(Bling.HamsterWheel);
    }

    /// <summary>
    /// Reuses one Unlockable, switching its type and field before each check, and ANDs every result
    /// without stopping early. It checks the same microfigs, conflicts and locations that UnlockAll
    /// grants, but not the bling.
    /// </summary>
    public bool isEverythingUnlocked
    {
        get
        {
            bool everythingUnlocked = true;
            Unlockable unlockable = new Unlockable();

            unlockable.unlockableType = UnlockableType.PlayableMicrofig;

            unlockable.playableMicrofig = Microfig.Bane;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.playableMicrofig = Microfig.Batman;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.playableMicrofig = Microfig.Catwoman;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.playableMicrofig = Microfig.CptCold;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.playableMicrofig = Microfig.Robin;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.playableMicrofig = Microfig.TheFlash;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.unlockableType = UnlockableType.OpponentMicrofig;

            unlockable.opponentMicrofig = Microfig.Bane;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.opponentMicrofig = Microfig.Batman;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.opponentMicrofig = Microfig.Catwoman;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.opponentMicrofig = Microfig.CptCold;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.opponentMicrofig = Microfig.Robin;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.opponentMicrofig = Microfig.TheFlash;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.unlockableType = UnlockableType.Conflict;

            unlockable.conflictType = ConflictType.BankRobbery;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.conflictType = ConflictType.IceCreamHeist;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.conflictType = ConflictType.TreeDestruction;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.unlockableType = UnlockableType.Location;

            unlockable.locationType = LocationType.Beach;
            everythingUnlocked &= IsUnlocked(unlockable);

            unlockable.locationType = LocationType.City;
            everythingUnlocked &= IsUnlocked(unlockable);

            return everythingUnlocked;
        }
    }

}
