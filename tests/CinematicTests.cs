/*
 * Drives the game host through scripted clicks and waits, then checks how CinematicManager stages
 * each cut. It checks which hero, villain, block and bank objects are shown, which animator states
 * and integer parameters are set, and which app state follows. StartIntro is the setup for the
 * first two tests: when it returns, the intro is already running. The waits are cumulative on the
 * same running cinematic, so moving or shortening one shifts every later assertion.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 3 and 6 (outro): the intro staged from ConflictManager, the outros, each ending in its app state.</summary>
public class CinematicTests
{
    static bool[] Shown(GameObject[] objects)
    {
        // Reads each object's own activeSelf flag in array order, so a hidden parent does not
        // change the pattern being compared.
        return System.Array.ConvertAll(objects, o => o.activeSelf);
    }

    /// <summary>Job 2's Enter: Batman against Catwoman, robbing the City's bank (steering hint already seen).</summary>
    static CinematicManager StartIntro()
    {
        TestGame.Boot();
        // The flag is written after Boot and before EnterGame is clicked, so the run starts from a
        // save where this hint already counts as shown.
        PersistedData.Instance.TutorialCL1DrivingShown = true;
        TestGame.Run("wait 1", "click EnterGame", "wait 1.5");
        return CinematicManager.Instance;
    }

    [Fact]
    public void IntroStagesTheMatchAndEndsInTheGame()
    {
        CinematicManager cinematic = StartIntro();
        Assert.Equal(AppState.Cinematic, GameManager.Instance.CurrentAppState);
        // Index order matters here: hero 0 and villain 1 are the expected actors, and the same
        // indices pick the animators checked below.
        Assert.Equal(new[] { true, false, false }, Shown(cinematic.heroes));
        Assert.Equal(new[] { false, true, false }, Shown(cinematic.villains));
        Assert.Equal(new[] { true, false, false }, Shown(cinematic.cinematicBlocks));
        Assert.True(cinematic.cinematicBanks[0].activeSelf);
        Assert.False(cinematic.cinematicNotBanks[0].activeSelf);
        Assert.Same(cinematic.cinematicBlocks[0].GetComponent<LevelSegment>(), cinematic.CurrentCinematicSegment);
        Animator hero = cinematic.heroAnimators[0], villain = cinematic.villainAnimators[1];
        Assert.Equal("Intro Cinematic", hero.CurrentStateName);
        Assert.Equal("Intro Cinematic", villain.CurrentStateName);
        // The hero animator is read as a Conflict, Hero, Villain triple and the villain animator
        // as a Conflict, Villain pair; the villain's Hero value is not checked.
        Assert.Equal(new[] { 1, 1, 2 }, new[] { hero.GetInteger("Conflict"), hero.GetInteger("Hero"), hero.GetInteger("Villain") });
        Assert.Equal(new[] { 1, 2 }, new[] { villain.GetInteger("Conflict"), villain.GetInteger("Villain") });
        Assert.True(cinematic.bankRobberyDiamond.activeInHierarchy);
        Assert.True(cinematic.catwomansMilkCarton.activeInHierarchy);

        // Counting the 1.5-second wait in StartIntro, the effect check comes 3.5 seconds after the
        // click and the Game check 8.5 seconds after it, when the intro actors must be hidden
        // again.
        HostGame.Wait(2f);
        Assert.True(cinematic.introSpecificShot10Effects[0].GetComponent<ParticleSystem>().isPlaying);
        HostGame.Wait(5f);
        Assert.Contains("state: Game", HostGame.Run("state"));
        Assert.False(cinematic.heroes[0].activeSelf);
        Assert.False(cinematic.villains[1].activeSelf);
    }

    [Theory]
    [InlineData(false, "Outro Cinematic Hero Win")]
    [InlineData(true, "Outro Cinematic Villain Win")]
    public void OutroPlaysTheWinnersCutAndEndsInTheReward(bool playingAsVillain, string cut)
    {
        CinematicManager cinematic = StartIntro();
        // Seven seconds lets the intro finish. playingAsVillain is set before the switch back to
        // Cinematic, because the test expects the switch to choose the winner's cut.
        HostGame.Wait(7f);
        ConflictManager.Instance.playingAsVillain = playingAsVillain;
        GameManager.Instance.ChangeAppState(AppState.Cinematic);
        HostGame.Wait(0.5f);
        Assert.Equal(cut, cinematic.heroAnimators[0].CurrentStateName);
        Assert.Equal(cut, cinematic.villainAnimators[1].CurrentStateName);
        Assert.True(cinematic.heroChars[0].activeInHierarchy && cinematic.heroCars[0].activeInHierarchy);
        // The broom is checked 3.7 seconds into the outro (0.5 + 3.2). It must be gone by 5.2
        // seconds, when the app has moved on to Reward.
        HostGame.Wait(3.2f);
        Assert.True(cinematic.outroBroom.activeSelf);
        HostGame.Wait(1.5f);
        Assert.False(cinematic.outroBroom.activeSelf);
        Assert.Equal(AppState.Reward, GameManager.Instance.CurrentAppState);
    }

    [Fact]
    public void AVillainsIceCreamHeistOnTheBeachStagesItsOwnBlockAndProps()
    {
        // Saved Robin and Bane; the lair's conflict machine sets the match and goes through loading.
        TestGame.Boot();
        // The wait lets the booted scene settle before the match fields are written directly,
        // without going through the machine's UI.
        TestGame.Run("wait 1");
        ConflictManager match = ConflictManager.Instance;
        match.superHero = SuperHero.Robin;
        match.villain = Villain.Bane;
        match.location = LocationType.Beach;
        match.conflictType = ConflictType.IceCreamHeist;
        match.playingAsVillain = true;
        PersistedData.Instance.StartHeroHasBeenChosen = true;
        // The pair is unlocked and the chosen-hero flag is set before the state change, so Loading
        // starts from a matching save.
        UnlockManager.Instance.UnlockMicrofigPair(MicrofigPair.Robin_Bane);
        GameManager.Instance.ChangeAppState(AppState.Loading);
        TestGame.Run("wait 1.5");

        CinematicManager cinematic = CinematicManager.Instance;
        Assert.Equal(new[] { false, true, false }, Shown(cinematic.cinematicBlocks));
        Assert.False(cinematic.cinematicBanks[1].activeSelf);
        Assert.True(cinematic.cinematicNotBanks[1].activeSelf);
        Assert.Equal(new[] { false, true, false }, Shown(cinematic.specificsGameObjects));
        Assert.Equal(new[] { false, true, false }, Shown(cinematic.heroes));
        Assert.Equal(new[] { true, false, false }, Shown(cinematic.villains));
        // The whole rig is expected at z = -20 for this match; the intro test does not check the
        // position.
        Assert.Equal(-20f, cinematic.transform.position.z);
        Assert.True(cinematic.iceCreamHeistTruck.activeSelf);
        // The truck is shown while the cinematic plays and is expected hidden 5 seconds after
        // Loading began (1.5 + 3.5).
        TestGame.Run("wait 3.5");
        Assert.False(cinematic.iceCreamHeistTruck.activeSelf);
    }
}
