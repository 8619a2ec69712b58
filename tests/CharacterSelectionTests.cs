/*
 * Drives the character selection screen through TestGame's scripted input (press, drag, release,
 * click, wait) and checks the chosen pair, the sounds it plays, the app states that follow Enter
 * and what PersistedData keeps across TestGame.Restart. One test pulls the lever through every
 * pair and enters the game; the other opens settings and checks that Enter and the lever stop
 * working, that the legal panels switch, and that the settings button is ignored while the legal
 * container moves. Each test starts with TestGame.Boot and reads the selection manager fresh from
 * the scene.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

/// <summary>Job 2: the lever cycles the pairs, settings block Enter, Enter starts the chosen pair's intro.</summary>
public class CharacterSelectionTests
{
    /// <summary>
    /// FindObjectOfType gives null once no such manager exists, and the check after entering the
    /// game relies on that.
    /// </summary>
    static CharacterSetSelectionManager Manager { get { return Object.FindObjectOfType<CharacterSetSelectionManager>(); } }
    /// <summary>
    /// Reads the manager's selectedCharacterSet field by name through SceneKit.Get.
    /// </summary>
    static MicrofigPair Selected { get { return (MicrofigPair)SceneKit.Get(Manager, "selectedCharacterSet"); } }

    /// <summary>
    /// A 0.5 horizontal drag counts as a full pull, unlike the 0.1 drag in the first test. The
    /// "wait 1" gives the handle time to return to 0 before the next pull.
    /// </summary>
    static void PullLever()
    {
        TestGame.Run("press Lever", "drag 0.5 0", "release", "wait 1");
    }

    [Fact]
    public void LeverCyclesThePairsAndEnterStartsTheIntroOfTheChosenOne()
    {
        TestGame.Boot();
        // Three seconds take the boot past its start into the CharacterSelection state that is
        // asserted next.
        TestGame.Run("wait 3");
        Assert.Equal(AppState.CharacterSelection, GameManager.Instance.CurrentAppState);
        Assert.Equal(MicrofigPair.Batman_Catwoman, Selected);
        // Each pull plays this sting, so counting its entries in MasterAudio.PlayedGroups counts
        // the pulls that registered.
        string sting = AudioReferences.Instance.sfxLair.First(s => s.id == (int)LairSfx.Victory_Sting_A).audioClip;

        // A pull that stops short of the threshold changes nothing.
        TestGame.Run("press Lever", "drag 0.1 0", "release", "wait 1");
        Assert.Equal(MicrofigPair.Batman_Catwoman, Selected);
        Assert.DoesNotContain(sting, MasterAudio.PlayedGroups);

        // From Batman_Catwoman the lever steps to Robin_Bane, then TheFlash_CptCold, then back to
        // Batman_Catwoman. The fourth pull reaching Robin_Bane again shows the cycle wraps.
        MicrofigPair[] expected = { MicrofigPair.Robin_Bane, MicrofigPair.TheFlash_CptCold, MicrofigPair.Batman_Catwoman, MicrofigPair.Robin_Bane };
        for (int i = 0; i < expected.Length; i++)
        {
            PullLever();
            Assert.Equal(expected[i], Selected);
            // The count equals i + 1, so each pull plays exactly one sting and the short pull
            // played none.
            Assert.Equal(i + 1, MasterAudio.PlayedGroups.Count(g => g == sting));
            // After every pull the handle is back at the start of its travel.
            Assert.Equal(0f, Manager.selectHandle.normalizedValue);
        }
        // Single also fails if more than one set is in focus, so only the chosen pair may be
        // highlighted.
        Assert.True(Manager.characterSets.Single(s => s.isInFocus).characterSet == MicrofigPair.Robin_Bane);

        TestGame.Run("click EnterGame");
        List<AppState> states = new List<AppState>();
        // Samples the state once a frame for 150 frames and records each state only when it
        // changes, so the order of states is checked, not just the last one.
        for (int i = 0; i < 150; i++)
        {
            HostGame.Wait(HostGame.FrameTime);
            if (states.Count == 0 || states[states.Count - 1] != GameManager.Instance.CurrentAppState)
                states.Add(GameManager.Instance.CurrentAppState);
        }
        // Only the first three changes are fixed; any states after Cinematic are allowed.
        Assert.Equal(new[] { AppState.CharacterSelection, AppState.Loading, AppState.Cinematic }, states.Take(3));
        Assert.Null(Manager);

        UnlockManager unlock = UnlockManager.Instance;
        ConflictManager conflict = ConflictManager.Instance;
        // Choosing Robin_Bane makes Robin the hero and Bane the villain, with UnlockManager's
        // starting location and conflict type for Robin.
        Assert.Equal(new object[] { SuperHero.Robin, Villain.Bane, unlock.initialUnlockedLocationTypeForRobin, unlock.initialUnlockedConflictTypeForRobin },
            new object[] { conflict.superHero, conflict.villain, conflict.location, conflict.conflictType });

        // What was saved survives a restart.
        TestGame.Restart();
        PersistedData data = PersistedData.Instance;
        Assert.True(data.StartHeroHasBeenChosen);
        Assert.Equal(MicrofigPair.Robin_Bane, data.InitiallySelectedMicrofigPair);
        Assert.Equal(new object[] { Microfig.Robin, Microfig.Bane, unlock.initialUnlockedConflictTypeForRobin, unlock.initialUnlockedLocationTypeForRobin },
            new object[] { data.SelectedPlayableMicrofig, data.SelectedOpponentMicrofig, data.SelectedConflictType, data.SelectedLocationType });
        // Only the hero is playable after the first pick, while both figures of the pair count as
        // unlocked opponents and Batman does not.
        Assert.True(data.IsPlayableMicrofigUnlocked(Microfig.Robin));
        Assert.False(data.IsPlayableMicrofigUnlocked(Microfig.Bane));
        Assert.True(data.IsOpponentMicrofigUnlocked(Microfig.Robin) && data.IsOpponentMicrofigUnlocked(Microfig.Bane));
        Assert.False(data.IsOpponentMicrofigUnlocked(Microfig.Batman));
        Assert.True(data.IsLocationTypeUnlocked(unlock.initialUnlockedLocationTypeForRobin));
        Assert.True(data.IsConflictTypeUnlocked(unlock.initialUnlockedConflictTypeForRobin));
    }

    [Fact]
    public void SettingsBlockEnterAndThePoliciesOpenAndClose()
    {
        TestGame.Boot();
        // Half a second lets the overlay slide in; x = -175 is its open place and 300 its closed
        // one.
        TestGame.Run("wait 3", "click SettingsButton", "wait 0.5");
        CharacterSetSelectionManager manager = Manager;
        Assert.Equal(-175f, manager.settingsOverlayTransform.localPosition.x, 3);
        // While settings are open a click on Enter does not go through.
        Assert.False(HostGame.Click("EnterGame"));
        // With settings open the lever pull leaves the selection unchanged.
        TestGame.Run("press Lever", "drag 0.5 0", "release", "wait 1");
        Assert.Equal(MicrofigPair.Batman_Catwoman, Selected);

        LegalController legal = manager.GetComponent<LegalController>();
        TestGame.Run("click TermsOfUseButton");
        // The transition flag is already set right after the click, before any frame has been
        // waited.
        Assert.True(manager.legalControllerInTransition);
        // Of the three policy panels, Terms of Use shows the second.
        Assert.Equal(new[] { false, true, false }, legal.policyPanels.Select(p => p.activeSelf));
        // While the container moves the settings button waits.
        TestGame.Run("click SettingsButton", "wait 0.5");
        Assert.False(manager.legalControllerInTransition);
        Assert.True(legal.container.gameObject.activeSelf);
        // The overlay still sitting at its open -175 proves the settings click during the move did
        // not close the settings.
        Assert.Equal(-175f, manager.settingsOverlayTransform.localPosition.x, 3);

        TestGame.Run("click PrivacyPolicyButton", "wait 0.5");
        // Privacy Policy shows the third panel and hides the second.
        Assert.Equal(new[] { false, false, true }, legal.policyPanels.Select(p => p.activeSelf));

        // Closing the settings hides the policy too, and Enter works again.
        TestGame.Run("click SettingsButton", "wait 0.5");
        Assert.False(legal.container.gameObject.activeSelf);
        Assert.Equal(300f, manager.settingsOverlayTransform.localPosition.x, 3);
        TestGame.Run("click EnterGame", "wait 0.5");
        // Enter now works with the untouched default pair, so Batman becomes the playable figure.
        Assert.Equal(AppState.Loading, GameManager.Instance.CurrentAppState);
        Assert.Equal(Microfig.Batman, PersistedData.Instance.SelectedPlayableMicrofig);
    }
}
