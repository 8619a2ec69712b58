/*
 * Plays full matches on the host to check the showdown, the reward screen and the way back to the
 * lair. StartMatch ends in the chase state. ReachShowdown then forces the chase to its end and
 * waits for the camera and the level to switch. Assertions mostly read LevelManager and its player
 * and villain cars directly, and find throws by scanning ThrowableObject instances by host.
 * Several tests shorten play by writing AmmoCount, OpponentHealth or BlueprintCount directly, so
 * the timing constants rest on the cutscene and throw lengths assumed here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 5 and 6 and job 10's attack hint: the showdown, the outro's reward screen and the way back to the lair.</summary>
public class ShowdownAndRewardTests
{
    static LevelManager Level { get { return LevelManager.Instance; } }

    /// <summary>Job 2's Enter (Batman against Catwoman), the intro, and the steering hint dismissed.</summary>
    static void StartMatch(bool attackHintSeen = true)
    {
        TestGame.Boot();
        // Written into the save after boot, this decides whether the first showdown shows or skips
        // the attack hint.
        PersistedData.Instance.TutorialCL2AttackShown = attackHintSeen;
        TestGame.Run("wait 1", "click EnterGame", "wait 10", "key A", "wait 1");
        Assert.Equal(GameState.Chase, Level.gameState);
    }

    /// <summary>Drives on to the showdown (the chase's progress skipped ahead) and returns the ammo it handed out.</summary>
    static int ReachShowdown()
    {
        // Setting CL1Progress to 1 ends the chase at once instead of driving through it.
        Level.CL1Progress = 1f;
        // Ammo is cleared each frame until the showdown begins, so what is left is the showdown's gift.
        TestGame.Until(() => { bool entered = ChaseCamera.Instance.transitionState == ChaseCamera.TransitionState.CoreLoop2; if (!entered) Level.AmmoCount = 0; return entered; }, 90f);
        int ammo = Level.AmmoCount;
        // On entering CoreLoop2, the villain car is expected at its minZ, to three decimal places.
        Assert.Equal(Level.villainCar.minZ, Level.villainCar.carTransform.position.z, 3);
        // gameState follows the camera's transition, so a further wait of up to five seconds is
        // needed.
        TestGame.Until(() => Level.gameState == GameState.Showdown, 5f);
        return ammo;
    }

    static List<ThrowableObject> Props(CharacterHost host)
    {
        // Scans every ThrowableObject in the scene, so the list holds each prop of that host still
        // present, in flight or not.
        return Object.FindObjectsOfType<ThrowableObject>().Where(t => t.characterHost == host).ToList();
    }

    static Button AttackButton { get { return Level.attackButtonGui.attackGUIButton; } }

    [Fact]
    public void PlayedFromEnterSpaceInTheShowdownsWinsTheRewardAndReturnsToTheLair()
    {
        TestGame.Boot();
        TestGame.Run("wait 1", "click EnterGame", "wait 10", "key A");
        int saved = PersistedData.Instance.StudsCount;
        // Presses Space about once a second, up to 200 times, while the app is still in Game, so
        // the loop stops once the match leaves that state.
        for (int i = 0; i < 200 && GameManager.Instance.CurrentAppState == AppState.Game; i++)
            TestGame.Run("wait 1", "key Space");
        Assert.Equal(0, Level.OpponentHealth);
        TestGame.Until(() => GameManager.Instance.CurrentAppState == AppState.Reward, 15f);
        Assert.Contains("state: Reward", HostGame.Run("state"));
        HostGame.Wait(12f);
        // Each leftover ammo is banked at 5 studs, plus the studs collected in the match; for
        // example, 3 ammo and 40 studs add 55 to the saved count.
        Assert.Equal(saved + Level.AmmoCount * 5 + Level.StudsCount, PersistedData.Instance.StudsCount);
        TestGame.Run("click ContinueToOpenChest", "wait 4", "click OpenChest", "wait 8");

        List<AppState> states = new List<AppState>();
        HostGame.Run("click ReturnToLair");
        // States are sampled each frame for 150 frames and each new one is recorded once, so the
        // list proves the order Reward, Loading, Lair with nothing in between.
        for (int i = 0; i < 150; i++)
        {
            if (!states.Contains(GameManager.Instance.CurrentAppState))
                states.Add(GameManager.Instance.CurrentAppState);
            HostGame.Wait(HostGame.FrameTime);
        }
        Assert.Equal(new[] { AppState.Reward, AppState.Loading, AppState.Lair }, states);
        Assert.Contains("state: Lair", HostGame.Run("state"));
    }

    [Fact]
    public void TheTriggerStartsTheShowdownAndBothSidesHitOnLockOn()
    {
        StartMatch();
        // The gift equals ammoGainAmountOnCL2Enter exactly because ReachShowdown zeroes ammo until
        // the showdown starts.
        Assert.Equal(Level.ammoGainAmountOnCL2Enter, ReachShowdown());
        Assert.NotNull(HostGame.Find("AttackButton"));
        Assert.True(AttackButton.interactable);

        // The opponent locks on and throws back while the player throws forward.
        TestGame.Until(() => Level.villainCar.IsLockedOnTarget, 10f);
        int studs = Level.StudsCount, drops = Level.villainCar.carTransform.childCount;
        // The throw arcs forward from the hand, never behind it.
        float leastZ = float.MaxValue;
        TestGame.Run("key Space");
        for (int i = 0; i < 12; i++)
        {
            HostGame.Wait(HostGame.FrameTime);
            foreach (ThrowableObject prop in Props(CharacterHost.Player))
                leastZ = Mathf.Min(leastZ, prop.transform.position.z);
        }
        Assert.InRange(leastZ, Level.playerCar.throwOrigin.position.z - 0.01f, float.MaxValue);
        // One press costs one ammo and leaves one prop. The button stays disabled while the throw
        // plays, so the next Space press spends nothing.
        Assert.Equal(Level.ammoGainAmountOnCL2Enter - 1, Level.AmmoCount);
        Assert.Single(Props(CharacterHost.Player));
        Assert.False(AttackButton.interactable);
        TestGame.Run("key Space", "wait 0.5");
        Assert.Equal(Level.ammoGainAmountOnCL2Enter - 1, Level.AmmoCount);
        Assert.Single(Props(CharacterHost.Player));
        // A hit takes one health and drops opponentHitStudDrop studs worth studValues[0] each,
        // both added to StudsCount and parented under the villain car; a drop of 3 at value 10
        // adds 30.
        Assert.Equal(Level.opponentStartHealth - 1, Level.OpponentHealth);
        Assert.Equal(studs + Level.opponentHitStudDrop * Level.studValues[0], Level.StudsCount);
        Assert.Equal(drops + Level.opponentHitStudDrop, Level.villainCar.carTransform.childCount);
        // The opponent's return throw has landed too, and its prop is the single AI prop present.
        Assert.Equal(Level.playerStartHealth - 1, Level.PlayerHealth);
        Assert.Single(Props(CharacterHost.AI));
        TestGame.Run("wait 1.2");
        Assert.True(AttackButton.interactable);
    }

    [Fact]
    public void AnEmptyPressOnlyAnimatesAndTheLastAmmoReturnsToTheChase()
    {
        StartMatch();
        ReachShowdown();
        // Between the opponent's throws, so no hit interrupts the attack animation.
        TestGame.Until(() => Level.villainCar.IsLockedOnTarget, 10f);
        // Waiting 1.2 seconds after lock-on puts the press between the opponent's throws. Ammo is
        // then zeroed so the press has nothing to throw.
        HostGame.Wait(1.2f);
        Level.AmmoCount = 0;
        Vector3 rest = Level.attackButtonGui.attackButton.localPosition;
        TestGame.Run("key Space", "wait 0.1");
        // Even with no ammo, the button mesh sinks on the press and comes back to its rest height,
        // with no prop and no ForwardAttack state.
        Assert.True(Level.attackButtonGui.attackButton.localPosition.y < rest.y);
        HostGame.Wait(0.5f);
        Assert.Empty(Props(CharacterHost.Player));
        Assert.NotEqual("ForwardAttack", Level.playerCar.animationManager.CurrentAnim.CurrentStateName);
        Assert.True(AttackButton.interactable);
        // The mesh comes back up.
        HostGame.Wait(0.4f);
        Assert.Equal(rest.y, Level.attackButtonGui.attackButton.localPosition.y, 3);

        // Throwing the last ammo ends the showdown. The level passes through TransitionToChase
        // back to Chase, player health is back at its start value, and the attack button is gone.
        Level.AmmoCount = 1;
        TestGame.Run("key Space", "wait 0.5");
        Assert.Single(Props(CharacterHost.Player));
        HostGame.Wait(1.6f);
        Assert.Equal(GameState.TransitionToChase, Level.gameState);
        TestGame.Until(() => Level.gameState == GameState.Chase, 10f);
        Assert.Equal(Level.playerStartHealth, Level.PlayerHealth);
        HostGame.Wait(1f);
        Assert.Null(HostGame.Find("AttackButton"));
    }

    [Fact]
    public void AsTheVillainTheHeroSwervesInFrontOfThePlayerWhenTheAmmoRunsOut()
    {
        // Catwoman chosen in the lair; the conflict machine randomizes Batman, City and BankRobbery.
        TestGame.FreshSave();
        PersistedData data = PersistedData.Instance;
        data.StartHeroHasBeenChosen = true;
        data.TutorialCL1ContentShown = true;
        data.TutorialCL2AttackShown = true;
        data.InitiallySelectedMicrofigPair = MicrofigPair.Batman_Catwoman;
        data.UnlockPlayableMicrofig(Microfig.Catwoman);
        data.SelectedPlayableMicrofig = Microfig.Catwoman;
        data.UnlockOpponentMicrofig(Microfig.Batman | Microfig.Catwoman);
        data.UnlockLocationType(LocationType.City);
        data.UnlockConflictType(ConflictType.BankRobbery);
        TestGame.Boot(false);
        TestGame.Run("wait 3", "click ConflictMachine", "wait 6", "click MachineRandomizeButton");
        TestGame.Until(() => GameManager.Instance.CurrentAppState == AppState.Game, 60f);
        Assert.True(ConflictManager.Instance.playingAsVillain);
        TestGame.Run("wait 1", "key A", "wait 1");
        // A right drag on the steering input puts the player car above x = 0.5, so the swerve is
        // measured against an off-centre lane.
        TestGame.Run("press SteeringInput", "wait 0.5", "drag 0.25 0", "wait 0.3", "release");
        Level.CL1Progress = 1f;
        TestGame.Until(() => Level.gameState == GameState.Showdown, 90f);
        float playerX = Level.playerCar.carTransform.localPosition.x;
        Assert.True(playerX > 0.5f, playerX.ToString());

        // With the ammo gone, the hero car moves into the player's lane; six seconds later its x
        // matches the player's to one decimal place.
        Level.AmmoCount = 0;
        HostGame.Wait(6f);
        Assert.Equal(playerX, Level.villainCar.carTransform.localPosition.x, 1);
    }

    [Fact]
    public void TheLastHitPlaysTheOutroAndAFullChestUnlocksTheNextUnlockable()
    {
        StartMatch();
        // Two saved blueprints plus the one earned once BlueprintCount is 1 make three, which fill
        // the chest slots and are expected to unlock Bane.
        GameManager.Instance.TotalBlueprintCount = 2;
        ReachShowdown();
        Level.BlueprintCount = 1;
        // With one health left, the next hit ends the showdown and the app reaches Cinematic
        // within two seconds.
        Level.OpponentHealth = 1;
        TestGame.Until(() => Level.villainCar.IsLockedOnTarget, 10f);
        TestGame.Run("key Space");
        TestGame.Until(() => GameManager.Instance.CurrentAppState == AppState.Cinematic, 2f);
        // These are captured while the outro plays, before the reward screen converts ammo into
        // saved studs.
        int saved = PersistedData.Instance.StudsCount, ammo = Level.AmmoCount, studs = Level.StudsCount;
        TestGame.Until(() => GameManager.Instance.CurrentAppState == AppState.Reward, 15f);
        HostGame.Wait(11f);
        Assert.Equal(saved + ammo * 5 + studs, PersistedData.Instance.StudsCount);
        Assert.Equal("0", OutroRewardManager.Instance.currentAmmoText.text);
        Assert.Equal(PersistedData.Instance.StudsCount.ToString(), OutroRewardManager.Instance.totalStudsText.text);

        // The two saved blueprints appear in the chest, the earned one drops in and fills it.
        TestGame.Run("click ContinueToOpenChest", "wait 2.5");
        Transform[] slots = OutroRewardManager.Instance.blueprintChestTargets;
        Assert.All(slots, slot => Assert.Single(slot.GetComponentsInChildren<BlueprintOnChestReward>()));
        Assert.Equal(3, GameManager.Instance.TotalBlueprintCount);
        // Before the chest is opened, the host reports ReturnToLair as not clickable, and Bane is
        // still locked.
        Assert.Contains("no active clickable object named ReturnToLair", HostGame.Run("click ReturnToLair"));
        Assert.False(PersistedData.Instance.IsOpponentMicrofigUnlocked(Microfig.Bane));

        TestGame.Run("click OpenChest", "wait 7");
        Assert.Equal("Unlock", OutroRewardManager.Instance.chestAnimator.CurrentStateName);
        // Opening the full chest resets the blueprint total to 0, unlocks Bane and selects him as
        // opponent. It shows a single reward entry whose first child is active, and ReturnToLair
        // then clicks with an empty reply.
        Assert.Equal(0, GameManager.Instance.TotalBlueprintCount);
        Assert.True(PersistedData.Instance.IsOpponentMicrofigUnlocked(Microfig.Bane));
        Assert.Equal(Microfig.Bane, PersistedData.Instance.SelectedOpponentMicrofig);
        UnlockableReward shown = OutroRewardManager.Instance.reward.unlockableRewards.Single(r => r.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(Microfig.Bane, shown.opponentMicrofig);
        Assert.Empty(HostGame.Run("click ReturnToLair"));
    }

    [Fact]
    public void TheAttackHintShowsOnTheFirstShowdownOnly()
    {
        StartMatch(attackHintSeen: false);
        ReachShowdown();
        TutorialManager tutorial = TutorialManager.Instance;
        HostGame.Wait(2.5f);
        // On the first showdown the hint slows time almost to a stop and shows its background and
        // cross-hair; the A key dismisses it and restores normal time.
        Assert.True(Time.timeScale < 0.05f);
        Assert.True(tutorial.background.gameObject.activeSelf);
        Assert.True(tutorial.crossHair.enabled);
        TestGame.Run("key A", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(tutorial.background.gameObject.activeSelf);

        // Throwing a last ammo returns the level to the chase, so a second showdown is reached in
        // the same match, and no hint shows there.
        Level.AmmoCount = 1;
        TestGame.Run("key Space");
        TestGame.Until(() => Level.gameState == GameState.Chase, 15f);
        ReachShowdown();
        HostGame.Wait(2.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(tutorial.background.gameObject.activeSelf);

        TestGame.Restart();
        // After a restart the flag is still set, so the attack hint was saved as seen.
        Assert.True(PersistedData.Instance.TutorialCL2AttackShown);
    }
}
