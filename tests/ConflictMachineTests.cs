/*
 * Exercises the lair's conflict machine through simulated presses, drags and clicks. It reads the
 * machine's state back from the scene: the element at the centre of the visible row, the pieces
 * parented under HoverPlate, and ConflictManager's match once loading ends. BootAtMachine writes a
 * fresh save that fixes which villains, locations and conflicts are unlocked, boots, and opens the
 * machine, and every test starts from it. Tap and Scroll wrap the host's input commands, and the
 * sign of a drag chooses the scroll direction.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

/// <summary>Job 8: the lair's conflict machine, on the host booted into the lair with Batman chosen.</summary>
public class ConflictMachineTests
{
    /// <summary>Batman's first pair unlocked (Catwoman, City, BankRobbery), plus what more gives; then to the machine.</summary>
    static void BootAtMachine(bool more = false)
    {
        TestGame.FreshSave();
        PersistedData data = PersistedData.Instance;
        data.StartHeroHasBeenChosen = true;
        data.InitiallySelectedMicrofigPair = MicrofigPair.Batman_Catwoman;
        data.UnlockPlayableMicrofig(Microfig.Batman);
        data.SelectedPlayableMicrofig = Microfig.Batman;
        // These enums are combined with |, so they act as flag sets. When more is false the extras
        // are OR-ed in as 0, which leaves just the base unlocks.
        data.UnlockOpponentMicrofig(Microfig.Batman | Microfig.Catwoman | (more ? Microfig.CptCold : 0));
        data.UnlockLocationType(LocationType.City | (more ? LocationType.Park : 0));
        data.UnlockConflictType(ConflictType.BankRobbery | (more ? ConflictType.TreeDestruction : 0));
        TestGame.Boot(false);
        TestGame.Run("wait 3", "click ConflictMachine", "wait 6");
        // While the machine is open, UInteractable must read false after the six-second opening
        // wait.
        Assert.False(LairSceneController.Instance.UInteractable);
    }

    /// <summary>The element at the centre of the row on show, and the pieces stacked on the plate.</summary>
    static string Row()
    {
        ConflictMachineElementManager row = HostGame.Find("ElementParent").GetComponentInChildren<ConflictMachineElementManager>();
        // When no ConflictMachineElementManager exists under ElementParent, the result is empty;
        // the back-button test checks for this.
        return row != null ? row.GetActiveElement().conflictName : "";
    }

    static string Plate()
    {
        // Joins the names of HoverPlate's direct children in sibling order, so the expected
        // strings also pin the order the pieces were stacked in.
        return string.Join(",", HostGame.Find("HoverPlate").transform.Cast<Transform>().Select(t => t.name));
    }

    static void Tap()
    {
        // A press and release with no drag acts as a tap on the row's centre element.
        TestGame.Run("press MachinePanel", "release");
    }

    static void Scroll(float dx)
    {
        TestGame.Run("press MachinePanel", "drag " + dx + " 0", "release");
    }

    [Fact]
    public void DIYAsBatmanPicksAVillainALocationAndAConflictAndLaunchesTheMatch()
    {
        BootAtMachine(true);
        TestGame.Run("click MachineDIYButton", "wait 3");
        Assert.Equal("None", Row());
        Tap();
        Assert.Equal("", Plate());

        // A 0.2 drag reaches Bane, who is not unlocked in this save. Tapping him leaves the row in
        // place and the plate empty.
        Scroll(-0.2f);
        Assert.Equal("Bane", Row());
        Tap();
        Assert.Equal("Bane", Row());
        Assert.Equal("", Plate());

        // A further 0.4 drag reaches CptCold, whom more unlocked. Tapping him drops his piece on
        // the plate and opens the next row at None.
        Scroll(-0.4f);
        Assert.Equal("CptCold", Row());
        Tap();
        Assert.Equal("CptCold Piece(Clone)", Plate());
        Assert.Equal("None", Row());
        // Back undoes one step: the piece is removed and the villain row returns on CptCold, which
        // the following tap confirms again.
        TestGame.Run("click MachineBackButton");
        Assert.Equal("", Plate());
        Assert.Equal("CptCold", Row());
        Tap();

        // Each drag here starts from the row just opened: -0.6 reaches Park in the location row,
        // and +0.2 reaches TreeDestruction in the conflict row.
        Scroll(-0.6f);
        Assert.Equal("Park", Row());
        Tap();
        Scroll(0.2f);
        Assert.Equal("TreeDestruction", Row());
        Tap();
        Assert.Equal("CptCold Piece(Clone),Park Piece(Clone),TreeDestruction Piece(Clone)", Plate());
        // After the third piece the panel stops taking input and the match launches with no
        // further input. Until allows up to 60 seconds for the Cinematic state.
        Assert.False(HostGame.Find("MachinePanel").GetComponent<UILairScrollablePanelController>().isInteractable);

        TestGame.Until(() => GameManager.Instance.CurrentAppState == AppState.Cinematic, 60f);
        ConflictManager match = ConflictManager.Instance;
        Assert.Equal(SuperHero.Batman, match.superHero);
        Assert.Equal(Villain.CptCold, match.villain);
        Assert.Equal(LocationType.Park, match.location);
        Assert.Equal(ConflictType.TreeDestruction, match.conflictType);
        Assert.False(match.playingAsVillain);
        // The entry event marks a hand-built match by setting RandomMission to the string False.
        Assert.Contains(MMFlurry.Events, e => e.Name == "EnteringGame" && e.Values["RandomMission"] == "False");
    }

    [Fact]
    public void RandomizePicksOnlyUnlockedElementsAndLaunchesByItself()
    {
        BootAtMachine();
        ConflictManager match = ConflictManager.Instance;
        // The match fields are cleared first, so the values asserted at the end can come from the
        // randomizer and not from earlier state.
        match.villain = Villain.None;
        match.location = LocationType.None;
        match.conflictType = ConflictType.None;
        // Back before a build method is picked, then reopened: the match still launches once.
        TestGame.Run("click MachineBackButton", "wait 2", "click ConflictMachine", "wait 6");
        // A DIY back at the first step, then reopened: back still leaves.
        TestGame.Run("click MachineDIYButton", "wait 3", "click MachineBackButton", "wait 2", "click ConflictMachine", "wait 6");
        // A third back, with no build method picked, must close the screen, after which
        // ConflictManager's screen object is no longer found.
        TestGame.Run("click MachineBackButton", "wait 2");
        Assert.Null(HostGame.Find("ConflictMachineScreen"));
        TestGame.Run("click ConflictMachine", "wait 6");
        // The backs left no extra method handlers behind: one press, one click sound.
        int sounds = MasterAudio.PlayedGroups.Count;
        TestGame.Run("click MachineRandomizeButton");
        // Skip discards the sounds already played, so exactly one new played group must follow the
        // single press.
        Assert.Single(MasterAudio.PlayedGroups.Skip(sounds));
        TestGame.Run("wait 5");
        // Once randomizing has run, the back button is gone and the launch can no longer be
        // cancelled from the machine.
        Assert.Null(HostGame.Find("MachineBackButton"));
        TestGame.Until(() => GameManager.Instance.CurrentAppState == AppState.Game, 60f);
        Assert.Equal(Villain.Catwoman, match.villain);
        Assert.Equal(LocationType.City, match.location);
        Assert.Equal(ConflictType.BankRobbery, match.conflictType);
        // Single, not Contains, checks that the earlier backs and reopenings launched no second
        // match.
        Assert.Single(MMFlurry.Events, e => e.Name == "EnteringGame" && e.Values["RandomMission"] == "True");
    }

    [Fact]
    public void BackRightAfterPickingDIYOnTheFirstShowHidesTheMachine()
    {
        BootAtMachine();
        // Back only half a second after DIY, before the first row has fully appeared, must still
        // close the screen.
        TestGame.Run("click MachineDIYButton", "wait 0.5", "click MachineBackButton", "wait 1.5");
        Assert.Null(HostGame.Find("ConflictMachineScreen"));
    }

    [Fact]
    public void BackAtTheFirstStepHidesTheMachine()
    {
        BootAtMachine();
        TestGame.Run("click MachineDIYButton", "wait 3", "click MachineBackButton", "wait 1.5");
        Assert.Null(HostGame.Find("ConflictMachineScreen"));
        // With the screen closed no row is left, and lair input is handed back.
        Assert.Equal("", Row());
        Assert.True(LairSceneController.Instance.UInteractable);
    }
}
