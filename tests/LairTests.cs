/*
 * Checks the lair after a fresh save and boot: driving to decorations, buying them with studs,
 * swapping the character on the platform, and the debug animation keys. BootLair writes the whole
 * save first (hero choice, unlocks, studs and bling), boots, and waits until the app state is
 * Lair. It returns the vehicle the tests track. Scene objects are reached by name through
 * HostGame.Find, so the names are part of what is tested. That includes the (Clone) suffix Unity
 * adds to instantiated price tags.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

/// <summary>Job 7 (the lair) and job 14's AniTest, on the host booted with a chosen hero.</summary>
public class LairTests
{
    /// <summary>A save where Batman was chosen (his first pair unlocked), then a boot that ends in the lair.</summary>
    static LairVehicleController BootLair(int studs, Bling unlocked = 0, Microfig playable = Microfig.Batman)
    {
        TestGame.FreshSave();
        PersistedData data = PersistedData.Instance;
        data.StartHeroHasBeenChosen = true;
        data.InitiallySelectedMicrofigPair = MicrofigPair.Batman_Catwoman;
        // playable is unlocked while the selection stays Batman, so a caller can add Robin to the
        // platform without changing the starting character.
        data.UnlockPlayableMicrofig(playable);
        data.SelectedPlayableMicrofig = Microfig.Batman;
        data.UnlockOpponentMicrofig(Microfig.Batman | Microfig.Catwoman);
        data.UnlockLocationType(LocationType.City);
        data.UnlockConflictType(ConflictType.BankRobbery);
        data.AddStuds(studs);
        // Bling is a flag set: 0 unlocks nothing, and several decorations can be unlocked in one
        // call.
        data.UnlockBling(unlocked);
        TestGame.Boot(false);
        HostGame.Wait(3f);
        Assert.Equal(AppState.Lair, GameManager.Instance.CurrentAppState);
        return LairStageManager.Instance.vehicle;
    }

    static Animator Anim(string name)
    {
        return HostGame.Find(name).GetComponent<Animator>();
    }

    [Fact]
    public void TappingADecorationDrivesToItsAnchorAndPlaysItsActivity()
    {
        LairVehicleController vehicle = BootLair(0, Bling.DiscoFloor | Bling.HamsterWheel);
        PlaylistController music = MasterAudio.GetPlaylistController("_lair_Music");
        Transform ball = HostGame.Find("DanceFloorBall").transform;

        TestGame.Run("click DanceFloor", "wait 3");
        // After three seconds of driving, the vehicle must sit within 0.01 units of the
        // decoration's anchor.
        Assert.True(Vector3.Distance(HostGame.Find("DanceFloorAnchor").transform.position, vehicle.transform.position) < 0.01f);
        Assert.Equal("Dance", Anim("Batman").CurrentStateName);
        // The disco floor mutes the lair playlist and tweens the ball. Choosing the hamster wheel
        // afterwards must reverse both.
        Assert.True(music.IsMuted);
        Assert.NotEmpty(Go.tweensWithTarget(ball));

        TestGame.Run("click HamsterWheel", "wait 3");
        Assert.True(Vector3.Distance(HostGame.Find("HamsterWheelAnchor").transform.position, vehicle.transform.position) < 0.01f);
        Assert.Equal("HamsterWheel", Anim("Batman").CurrentStateName);
        Assert.False(music.IsMuted);
        Assert.Empty(Go.tweensWithTarget(ball));
    }

    [Fact]
    public void APriceTagSpendsTheStudsItCostsOrIsDenied()
    {
        BootLair(600);
        Collider pit = HostGame.Find("BallPit").GetComponent<Collider>();
        // Before the purchase, the pit's collider and marker are off, so the locked decoration
        // cannot be tapped.
        Assert.False(pit.enabled);
        SpriteRenderer marker = HostGame.Find("BallPitMarker").GetComponent<SpriteRenderer>();
        Assert.False(marker.enabled);

        // The fresh save holds no studs, so 600 in and 100 left means the ball pit costs 500 here.
        // Buying it removes the tag and enables the collider and marker.
        TestGame.Run("click BallPitPriceTag(Clone)", "wait 1");
        Assert.Equal(100, PersistedData.Instance.StudsCount);
        Assert.Contains("text PiggyBankCount: 100", HostGame.Run("state"));
        Assert.True(PersistedData.Instance.IsBlingUnlocked(Bling.BallPit));
        Assert.Null(HostGame.Find("BallPitPriceTag(Clone)"));
        Assert.True(pit.enabled);
        Assert.True(marker.enabled);

        // The disco floor costs more than the 100 studs left, so this press is denied. The piggy
        // bank count is tweened as feedback, the tag returns to its scale, and nothing is spent or
        // unlocked.
        Transform count = HostGame.Find("PiggyBankCount").transform;
        Transform tag = HostGame.Find("DanceFloorPriceTag(Clone)").transform;
        Vector3 size = tag.localScale;
        TestGame.Run("click DanceFloorPriceTag(Clone)");
        Assert.NotEmpty(Go.tweensWithTarget(count));
        TestGame.Run("wait 1");
        Assert.Equal(size, tag.localScale);
        Assert.Equal(100, PersistedData.Instance.StudsCount);
        Assert.False(PersistedData.Instance.IsBlingUnlocked(Bling.DiscoFloor));
        Assert.NotNull(HostGame.Find("DanceFloorPriceTag(Clone)"));
        Assert.False(HostGame.Find("DanceFloor").GetComponent<Collider>().enabled);
    }

    [Fact]
    public void ThePlatformSwapsTheCharacterOnceAndALockedOneKeepsTheSelection()
    {
        LairVehicleController vehicle = BootLair(0, playable: Microfig.Batman | Microfig.Robin);
        // A drag to -0.2 keeps Batman.
        TestGame.Run("press PlatformLever", "drag 0 -0.2");
        Assert.Equal(CharacterName.Batman, vehicle.currentCharacter);

        // Dragging on to -0.4 in the same press brings Robin. It also updates the saved selection
        // and ConflictManager's hero, and removes the Batman object.
        TestGame.Run("drag 0 -0.4");
        Assert.Equal(CharacterName.Robin, vehicle.currentCharacter);
        Assert.Equal(Microfig.Robin, PersistedData.Instance.SelectedPlayableMicrofig);
        Assert.Equal(SuperHero.Robin, ConflictManager.Instance.superHero);
        Assert.Null(HostGame.Find("Batman"));

        // A new press is needed for the next swap. TheFlash is not unlocked, so he shows the lock
        // object and locked material, while the saved selection and match hero stay Robin.
        TestGame.Run("release", "press PlatformLever", "drag 0 -0.6", "release");
        Assert.Equal(CharacterName.TheFlash, vehicle.currentCharacter);
        MaterialSwapper flash = HostGame.Find("TheFlash").GetComponent<MaterialSwapper>();
        Assert.Equal(ElementState.Locked, flash.state);
        Assert.True(flash.lockObj.activeInHierarchy);
        Assert.All(flash.renderers, r => Assert.Same(flash.lockedMaterial, r.sharedMaterial));
        Assert.NotNull(HostGame.Find("PopcornEaterTheFlash"));
        Assert.Equal(Microfig.Robin, PersistedData.Instance.SelectedPlayableMicrofig);
        Assert.Equal(SuperHero.Robin, ConflictManager.Instance.superHero);

        // The locked TheFlash stays on the platform; the machine's match is Robin's.
        TestGame.Run("click ConflictMachine", "wait 6", "click MachineRandomizeButton");
        TestGame.Until(() => GameManager.Instance.CurrentAppState == AppState.Cinematic, 60f);
        Assert.Equal(SuperHero.Robin, ConflictManager.Instance.superHero);
    }

    [Fact]
    public void AniTestKeysTriggerTheLairAnimations()
    {
        BootLair(0);
        Animator batman = Anim("Batman");
        // Each number key puts Batman's animator straight into a state. Alpha3 and Alpha5 also
        // drive a prop's own animator, and starting the paddle ball sends the banana prop back to
        // Rest.
        TestGame.Run("key Alpha1");
        Assert.Equal("BallPitJumpIN", batman.CurrentStateName);
        TestGame.Run("key Alpha2");
        Assert.Equal("BallPitJumpOUT", batman.CurrentStateName);
        TestGame.Run("key Alpha3");
        Assert.Equal("SillyIdleBanana", batman.CurrentStateName);
        Assert.Equal("SillyIdleBanana", Anim("HeroBanana").CurrentStateName);
        TestGame.Run("key Alpha5");
        Assert.Equal("SillyIdlePaddleBall", batman.CurrentStateName);
        Assert.Equal("SillyIdlePaddleBall", Anim("HeroPaddleBall").CurrentStateName);
        Assert.Equal("Rest", Anim("HeroBanana").CurrentStateName);
        TestGame.Run("key Alpha4");
        Assert.Equal("EatPopcorn", batman.CurrentStateName);
    }
}
