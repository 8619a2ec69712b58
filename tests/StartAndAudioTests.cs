/*
 * Tests that the game boots into the right screen and that audio follows the app state. Each test
 * boots the host through TestGame, so it starts on a clean engine, usually with an empty
 * saved-data file, and tests never run in parallel because of the assembly attribute in TestGame.
 * Most tests then wait three seconds of game time before they check state. The tests inspect
 * playlists by controller name through MasterAudio, and scene containers by the AppState they are
 * tied to.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 and 11: boot and loading through the host, and audio by app state, category and id.</summary>
public class StartAndAudioTests
{
    static PlaylistController Playlist(string controller) { return MasterAudio.GetPlaylistController(controller); }

    /// <summary>
    /// FirstOrDefault returns null when no container has this state, so a caller reading cameras or
    /// canvasObjects would then throw NullReferenceException.
    /// </summary>
    static SceneCamerasAndCanvasesContainer Container(AppState state)
    {
        return Object.FindObjectsOfType<SceneCamerasAndCanvasesContainer>().FirstOrDefault(c => c.associatedAppState == state);
    }

    [Fact]
    public void FirstBootLoadsCharacterSelectionWithItsMusic()
    {
        TestGame.Boot();
        Assert.Equal(AppState.Loading, GameManager.Instance.CurrentAppState);
        Assert.True(Container(AppState.Loading).cameras[0].enabled);

        // The bar follows the loader's progress over both scenes while Loading lasts.
        Image bar = SplashScreen.Instance.progressbar;
        List<float> fills = new List<float>();
        // Samples the bar once per frame for at most 60 seconds of game time, and stops as soon as
        // the state leaves Loading. For example, with a FrameTime of 0.02 that is up to 3000
        // frames.
        for (int i = 0; i < 60f / HostGame.FrameTime && GameManager.Instance.CurrentAppState == AppState.Loading; i++)
        {
            HostGame.Wait(HostGame.FrameTime);
            fills.Add(bar.fillAmount);
        }
        // Fails if Loading was still running when the 60-second budget ran out.
        Assert.NotEqual(AppState.Loading, GameManager.Instance.CurrentAppState);
        // A sorted copy equal to the samples means the fill never went down. Repeated values still
        // pass.
        Assert.Equal(fills.OrderBy(f => f), fills);
        // Requiring a reading between 0.4 and 0.6 and another above 0.9 shows the bar passed
        // through its middle and came close to full, rather than jumping to the end.
        Assert.Contains(fills, f => f > 0.4f && f < 0.6f);
        Assert.Contains(fills, f => f > 0.9f);

        HostGame.Wait(3f);
        // Only the first line that the state command prints is compared.
        Assert.Equal(new[] { "state: CharacterSelection" }, HostGame.Run("state").Take(1));
        Assert.NotNull(Object.FindObjectOfType<CharacterSetSelectionManager>());
        // Uses == instead of Assert.Null because Unity's overloaded == treats a destroyed object
        // as null, even though the reference itself is not null.
        Assert.True(SplashScreen.Instance == null);
        SceneCamerasAndCanvasesContainer selection = Container(AppState.CharacterSelection);
        Assert.True(selection.canvasObjects.All(c => c.activeSelf) && selection.cameras.All(c => c.enabled));
        Assert.True(Playlist(AudioController.controllerMusicCharacterSelect).IsPlaying);
        Assert.Equal(AudioController.nameMusicCharacterSelect, Playlist(AudioController.controllerMusicCharacterSelect).CurrentPlaylist);
    }

    [Fact]
    public void BootWithChosenHeroGoesToTheLair()
    {
        // The save file is made first so that the flag set next lives in it. Boot(false) keeps
        // that file and only drops the cached PersistedData.
        TestGame.FreshSave();
        PersistedData.Instance.StartHeroHasBeenChosen = true;
        TestGame.Boot(false);
        HostGame.Wait(3f);

        Assert.Equal(AppState.Lair, GameManager.Instance.CurrentAppState);
        Assert.Null(Object.FindObjectOfType<CharacterSetSelectionManager>());
        Assert.True(Playlist(AudioController.controllerMusicLair).IsPlaying);
        Assert.True(Playlist(AudioController.controllerAtmoLairRandom).IsPlaying);
    }

    [Fact]
    public void EachStateStartsItsPlaylistsAndPausesTheRest()
    {
        TestGame.Boot();
        HostGame.Wait(3f);
        AudioController audio = AudioController.Instance;
        // The location and conflict must be set before InitAudioList(Game), which uses them to
        // choose the beach clip and the beach atmosphere controllers asserted below.
        ConflictManager.Instance.location = LocationType.Beach;
        ConflictManager.Instance.conflictType = ConflictType.IceCreamHeist;

        audio.InitAudioList(AppState.Cinematic);
        Assert.Equal("music_cutscene_loop", Playlist(AudioController.controllerMusicCinematics).CurrentClip);
        Assert.False(Playlist(AudioController.controllerMusicCharacterSelect).IsPlaying);

        audio.InitAudioList(AppState.Game);
        Assert.False(Playlist(AudioController.controllerMusicCinematics).IsPlaying);
        Assert.Equal("music_beach_loop", Playlist(AudioController.controllerMusicCity).CurrentClip);
        Assert.True(Playlist(AudioController.controllerMusicCity).IsPlaying);
        Assert.True(Playlist(AudioController.controllerAtmoBeachConstant).IsPlaying);
        Assert.True(Playlist(AudioController.controllerAtmoBeachRandom).IsPlaying);
        // The city atmosphere controller has no clip at all, not just a paused one.
        Assert.Null(Playlist(AudioController.controllerAtmoCityConstant).CurrentClip);

        audio.InitAudioList(AppState.Reward);
        Assert.False(Playlist(AudioController.controllerMusicCity).IsPlaying);
        Assert.True(Playlist(AudioController.controllerMusicRewardScreen).IsPlaying);
    }

    [Fact]
    public void SoundsPlayByCategoryAndIdAndUnmuteOnPlay()
    {
        TestGame.Boot();
        HostGame.Wait(3f);
        AudioController audio = AudioController.Instance;
        // Clearing first keeps sounds from the boot out of the ordered comparison.
        MasterAudio.PlayedGroups.Clear();

        audio.PlayAudio(SfxCategory.Lair, (int)LairSfx.DiscoBallOn);
        audio.PlayAudio(Microfig.Robin, (int)SfxCharacters.RobinTaunt);
        audio.PlayAudio(ConflictType.TreeDestruction, (int)ConflictSounds.Zoom_Tyre_Squeal_All_Done);
        audio.PlayAudio(SfxCategory.UI, 18);
        // Each group name is the category, character or conflict name, an underscore, then the
        // enum member name. An id with no member gives the bare number, so UI with 18 becomes
        // "UI_18".
        Assert.Equal(new[] { "Lair_DiscoBallOn", "Robin_RobinTaunt", "TreeDestruction_Zoom_Tyre_Squeal_All_Done", "UI_18" }, MasterAudio.PlayedGroups);

        audio.StopAudio(SfxCategory.Lair, (int)LairSfx.DiscoBallOn);
        // Stopping mutes the group and does not remove it. The next PlayAudio unmutes it and
        // records the group again.
        Assert.True(MasterAudio.IsGroupMuted("Lair_DiscoBallOn"));
        audio.PlayAudio(SfxCategory.Lair, (int)LairSfx.DiscoBallOn);
        Assert.False(MasterAudio.IsGroupMuted("Lair_DiscoBallOn"));
        Assert.Equal("Lair_DiscoBallOn", MasterAudio.PlayedGroups.Last());

        // Ids past the category's array, and a category read without its selector, play nothing.
        MasterAudio.PlayedGroups.Clear();
        audio.PlayAudio(SfxCategory.Car, 40);
        audio.StopAudio(SfxCategory.Car, 40);
        // The Character category is normally played through its Microfig overload, so asking for
        // it by category alone records nothing.
        audio.PlayAudio(SfxCategory.Character, 0);
        Assert.Empty(MasterAudio.PlayedGroups);
    }

    [Fact]
    public void AudioTestingKeysDriveTheInGamePlaylist()
    {
        TestGame.Boot();
        PersistedData.Instance.TutorialCL1DrivingShown = true;
        TestGame.Run("wait 3", "click EnterGame", "wait 10");
        PlaylistController inGame = Playlist(AudioController.controllerMusicCity);

        TestGame.Run("key Alpha1");
        Assert.Equal("InGame_Music", inGame.CurrentPlaylist);
        Assert.Equal("music_city_loop", inGame.CurrentClip);
        TestGame.Run("key Alpha2");
        Assert.True(inGame.IsPaused);
        TestGame.Run("key Alpha3");
        Assert.True(inGame.IsPlaying);
        // Two presses of Alpha4 go from the city clip to the park clip. Alpha5 brings back the
        // city clip.
        TestGame.Run("key Alpha4", "key Alpha4");
        Assert.Equal("music_park_loop", inGame.CurrentClip);
        TestGame.Run("key Alpha5");
        Assert.Equal("music_city_loop", inGame.CurrentClip);
        // Alpha6 after a single Alpha4 must end on the city clip, still playing.
        TestGame.Run("key Alpha4", "key Alpha6");
        Assert.Equal("music_city_loop", inGame.CurrentClip);
        Assert.True(inGame.IsPlaying);
    }

    [Fact]
    public void PauseFreezesTimeAndHomeGoesThroughLoadingToTheLair()
    {
        TestGame.Boot();
        PersistedData.Instance.TutorialCL1DrivingShown = true;
        TestGame.Run("wait 3", "click EnterGame", "wait 10");
        Assert.Equal(AppState.Game, GameManager.Instance.CurrentAppState);

        Assert.True(HostGame.Click("PauseButton"));
        // Pausing stops game time completely. Resuming sets it back to 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(HostGame.Click("ResumeButton"));
        Assert.Equal(1f, Time.timeScale);

        TestGame.Run("click PauseButton", "click HomeButton");
        // Home restores timeScale at once, before the state has left Game.
        Assert.Equal(1f, Time.timeScale);
        // Until asserts the state leaves Game within 10 seconds. The following line requires that
        // it first reached Loading.
        TestGame.Until(() => GameManager.Instance.CurrentAppState != AppState.Game, 10f);
        Assert.Equal(AppState.Loading, GameManager.Instance.CurrentAppState);
        HostGame.Wait(3f);
        Assert.Equal(AppState.Lair, GameManager.Instance.CurrentAppState);
        Assert.True(Playlist(AudioController.controllerMusicLair).IsPlaying);
    }
}
