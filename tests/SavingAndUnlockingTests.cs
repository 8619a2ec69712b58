/*
 * Covers PersistedData's values surviving TestGame.Restart, and UnlockManager's rules for pairs,
 * the unlock chain, bulk unlocks and bling prices. NewUnlockManager builds a manager in the test
 * scene with its serialized fields set by name. It includes a three-step chain for the Batman and
 * Catwoman pair, so the chain assertions follow that array's order. The restart test reads
 * PersistedData directly, while the other tests read through UnlockManager.
 */
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>Job 12: saved data survives a restart; UnlockManager's rules.</summary>
public class SavingAndUnlockingTests
{
    static Unlockable Item(UnlockableType type, Microfig microfig = Microfig.None, LocationType location = LocationType.None, ConflictType conflict = ConflictType.None)
    {
        // Both playableMicrofig and opponentMicrofig come from one argument, so unlockableType
        // decides which one a chain step unlocks.
        return new Unlockable { unlockableType = type, playableMicrofig = microfig, opponentMicrofig = microfig, locationType = location, conflictType = conflict };
    }

    static UnlockManager NewUnlockManager()
    {
        Unlockable[] chain =
        {
            Item(UnlockableType.OpponentMicrofig, Microfig.Robin),
            Item(UnlockableType.Location, location: LocationType.Beach),
            Item(UnlockableType.PlayableMicrofig, Microfig.Catwoman),
        };
        return Add<UnlockManager>(Obj("UnlockManager"),
            "initialUnlockedLocationTypeForBatman", LocationType.City, "initialUnlockedConflictTypeForBatman", ConflictType.BankRobbery,
            "unlockChainForBatmanAndCatwoman", chain,
            "initialUnlockedLocationTypeForRobin", LocationType.Beach, "initialUnlockedConflictTypeForRobin", ConflictType.IceCreamHeist,
            "unlockChainForRobinAndBane", new Unlockable[0],
            "amountOfBlueprintsNeededToUnlock", 3);
    }

    [Fact]
    public void SavedValuesSurviveARestart()
    {
        TestGame.FreshSave();
        // A fresh save starts with two blueprints and no studs. After adding 120, spending 500
        // fails and changes nothing, and spending 20 succeeds, which leaves the 100 read back
        // after the restart.
        Assert.Equal(2, PersistedData.Instance.BlueprintCount);
        PersistedData.Instance.AddStuds(120);
        Assert.False(PersistedData.Instance.SpendStuds(500));
        Assert.True(PersistedData.Instance.SpendStuds(20));
        PersistedData.Instance.BlueprintCount = 4;
        PersistedData.Instance.StartHeroHasBeenChosen = true;
        PersistedData.Instance.MuteSound = true;
        // MuteSound is set and then toggled through its flag, so false is the value expected to
        // persist.
        PersistedData.Instance.ToggleFlag(PersistedFlags.MuteSound);
        PersistedData.Instance.UnlockPlayableMicrofig(Microfig.Robin);
        PersistedData.Instance.UnlockOpponentMicrofig(Microfig.Bane);
        PersistedData.Instance.UnlockLocationType(LocationType.Beach);
        PersistedData.Instance.UnlockConflictType(ConflictType.TreeDestruction);
        PersistedData.Instance.UnlockBling(Bling.DiscoBall);

        TestGame.Restart();

        PersistedData data = PersistedData.Instance;
        Assert.Equal(100, data.StudsCount);
        Assert.Equal(4, data.BlueprintCount);
        Assert.True(data.StartHeroHasBeenChosen);
        Assert.False(data.MuteSound);
        Assert.True(data.IsPlayableMicrofigUnlocked(Microfig.Robin));
        // The fresh save has no hero or location unlocked, so Batman and City stay locked after
        // the restart.
        Assert.False(data.IsPlayableMicrofigUnlocked(Microfig.Batman));
        Assert.True(data.IsOpponentMicrofigUnlocked(Microfig.Bane));
        Assert.True(data.IsLocationTypeUnlocked(LocationType.Beach));
        Assert.False(data.IsLocationTypeUnlocked(LocationType.City));
        Assert.True(data.IsConflictTypeUnlocked(ConflictType.TreeDestruction));
        Assert.True(data.IsBlingUnlocked(Bling.DiscoBall));
        Assert.False(data.IsBlingUnlocked(Bling.BallPit));
    }

    [Fact]
    public void PairUnlockAndChainOrder()
    {
        TestGame.FreshSave();
        UnlockManager unlock = NewUnlockManager();

        // Unlocking the pair makes Batman playable and both characters opponents, with Batman's
        // initial location and conflict. It does not make Catwoman playable or unlock anything
        // from the chain.
        unlock.UnlockMicrofigPair(MicrofigPair.Batman_Catwoman);

        Assert.True(unlock.IsPlayableMicrofigUnlocked(Microfig.Batman));
        Assert.False(unlock.IsPlayableMicrofigUnlocked(Microfig.Catwoman));
        Assert.True(unlock.IsOpponentMicrofigUnlocked(Microfig.Batman));
        Assert.True(unlock.IsOpponentMicrofigUnlocked(Microfig.Catwoman));
        Assert.True(unlock.IsUnlocked(LocationType.City));
        Assert.True(unlock.IsUnlocked(ConflictType.BankRobbery));
        Assert.False(unlock.IsUnlocked(LocationType.Beach));

        // GetNextUnlockable looks at the next chain step without unlocking it. Each
        // UnlockNextUnlockable advances one step, so the third call makes Catwoman playable and
        // records an event whose name contains Playable.
        Assert.Equal(Microfig.Robin, unlock.GetNextUnlockable().opponentMicrofig);
        unlock.UnlockNextUnlockable();
        Assert.True(unlock.IsOpponentMicrofigUnlocked(Microfig.Robin));
        Assert.Equal(LocationType.Beach, unlock.GetNextUnlockable().locationType);
        unlock.UnlockNextUnlockable();
        unlock.UnlockNextUnlockable();
        Assert.True(unlock.IsPlayableMicrofigUnlocked(Microfig.Catwoman));
        Assert.Contains(MMFlurry.Events, e => e.Name.Contains("Playable"));
    }

    [Fact]
    public void UnlockAllAndUnlockAllCharacters()
    {
        TestGame.FreshSave();
        UnlockManager unlock = NewUnlockManager();
        // UnlockAllCharacters unlocks characters outside the chain as both playable and opponent.
        // isEverythingUnlocked stays false until UnlockAll also unlocks bling such as the hamster
        // wheel.
        Add<UnlockAllCharacters>(unlock.gameObject).UnlockAllGameCharacters();
        Assert.True(unlock.IsPlayableMicrofigUnlocked(Microfig.CptCold));
        Assert.True(unlock.IsOpponentMicrofigUnlocked(Microfig.TheFlash));
        Assert.False(unlock.isEverythingUnlocked);

        unlock.UnlockAll();

        Assert.True(unlock.isEverythingUnlocked);
        Assert.True(unlock.IsBlingUnlockd(Bling.HamsterWheel));
    }

    [Fact]
    public void BlingIsAffordableUpToThePrice()
    {
        TestGame.FreshSave();
        UnlockManager unlock = NewUnlockManager();
        // With the ball pit priced at 300, 299 studs fall short while 300 and 301 are enough.
        // Cinema gets no price here and is still unaffordable at 301.
        Add<PriceManager>(Obj("PriceManager"), "ballPitPrice", 300);
        PersistedData.Instance.AddStuds(299);
        Assert.False(unlock.CanPlayerAffordBling(Bling.BallPit));
        PersistedData.Instance.AddStuds(1);
        Assert.True(unlock.CanPlayerAffordBling(Bling.BallPit));
        PersistedData.Instance.AddStuds(1);
        Assert.True(unlock.CanPlayerAffordBling(Bling.BallPit));
        Assert.False(unlock.CanPlayerAffordBling(Bling.Cinema));
    }
}
