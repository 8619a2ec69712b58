/*
 * Drives music, ambience and sound effects through MasterAudio from one persistent singleton. On a
 * state change, InitAudioList pauses every playlist and then starts the playlists or clips for the
 * new state. For Cinematic and Game it reads the current conflict or location from
 * ConflictManager. A sound effect is addressed by a selector (conflict, location, character or
 * category) plus an id: AudioReferences turns the selector into an Sfx array, and the matching
 * entry's sound group is played or muted. AudioReferences.Instance must be set before any
 * PlayAudio or StopAudio call.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    #region const fields
    /// <summary>
    /// Playlists are addressed by a controller name and a playlist name, so the controller and name
    /// constants are used in pairs in StartPlaylist.
    /// </summary>
    public const string controllerMusicSplashScreen = "_splashScreen_Music";
    public const string nameMusicSplashScreen = "SplashScreen_Music";

    public const string controllerMusicCharacterSelect = "_characterSetSelection_Music";
    public const string nameMusicCharacterSelect = "CharacterSetSelection";

    public const string controllerMusicLair = "_lair_Music";
    public const string nameMusicLair = "Lair_Music";
    public const string controllerAtmoLairConstant = "_lair_Atmosphere_Constant";
    public const string nameAtmoLairConstant = "Lair_Atmosphere_Constant";
    public const string controllerAtmoLairRandom = "_lair_Atmosphere_Random";
    public const string nameAtmoLairRandom = "Lair_Atmosphere_Random";

    /// <summary>
    /// All three cinematic clip names hold the same value, so every conflict type triggers the same
    /// clip on the cinematic controller.
    /// </summary>
    public const string controllerMusicCinematics = "_cinematic_Music";
    public const string clipNameBankRobbery = "music_cutscene_loop";
    public const string clipNameIceCreamHeist = "music_cutscene_loop";
    public const string clipNameTreeDestruction = "music_cutscene_loop";

    /// <summary>
    /// The beach and park sections below have no music controller of their own: InitAudioListInGame
    /// plays their music clips on this one.
    /// </summary>
    public const string controllerMusicCity = "_inGame_Music";
    public const string clipNameMusicCity = "music_city_loop";
    public const string controllerAtmoCityConstant = "_inGame_Atmosphere_City_Constant";
    public const string nameAtmoCityConstant = "InGame_Atmo_City_Constant";
    public const string controllerAtmoCityRandom = "_inGame_Atmosphere_City_Random";
    public const string nameAtmoCityRandom = "InGame_Atmo_City_Random";

    public const string clipNameMusicBeach = "music_beach_loop";
    public const string controllerAtmoBeachConstant = "_inGame_Atmosphere_Beach_Constant";
    public const string nameAtmoBeachConstant = "InGame_Atmo_Beach_Constant";
    public const string controllerAtmoBeachRandom = "_inGame_Atmosphere_Beach_Random";
    public const string nameAtmoBeachRandom = "InGame_Atmo_Beach_Random";

    public const string clipNameMusicPark = "music_park_loop";
    public const string controllerAtmoParkConstant = "_inGame_Atmosphere_Park_Constant";
    public const string nameAtmoParkConstant = "InGame_Atmo_Park_Constant";
    public const string controllerAtmoParkRandom = "_inGame_Atmosphere_Park_Random";
    public const string nameAtmoParkRandom = "InGame_Atmo_Park_Random";

    public const string controllerMusicRewardScreen = "_rewardScreen_Music";
    public const string nameMusicRewardScreen = "RewardScreen";
    #endregion

    #region singleton stuff
    /// <summary>
    /// Set by Awake, so Instance is null until this component has awoken; if several exist, the
    /// last one to wake replaces it.
    /// </summary>
    private static AudioController instance = null;
    public static AudioController Instance
    {
        get { return instance; }
    }
    void Awake()
    {
        instance = this;
        // Keeps the object across scene loads, so the same controller serves every app state.
        DontDestroyOnLoad(this);
    }

    #endregion

    public void MutePlayList(string playlistName)
    {
        MasterAudio.MutePlaylist(playlistName);
    }

    public void UnMutePlayList(string playlistName)
    {
        MasterAudio.UnmutePlaylist(playlistName);
    }

    #region StopAudioSFX
    /// <summary>
    /// Each public overload resolves its selector to an Sfx array through AudioReferences and hands
    /// it to the private search below; a selector with no array yields an empty one, and nothing is
    /// muted.
    /// </summary>
    public void StopAudio(ConflictType conflictType, int audioID)
    {
        Sfx[] temp = AudioReferences.Instance.GetAudioReference(conflictType);
        StopAudio(temp, audioID);
    }

    public void StopAudio(LocationType locationType, int audioID)
    {
        Sfx[] temp = AudioReferences.Instance.GetAudioReference(locationType);
        StopAudio(temp, audioID);
    }

    public void StopAudio(Microfig microfig, int audioID)
    {
        Sfx[] temp = AudioReferences.Instance.GetAudioReference(microfig);
        StopAudio(temp, audioID);
    }

    public void StopAudio(SfxCategory category, int audioID)
    {
        Sfx[] temp = AudioReferences.Instance.GetAudioReference(category);
        StopAudio(temp, audioID);
    }

    /// <summary>
    /// An id greater than the array length returns before searching; otherwise only the first entry
    /// whose id matches is muted, not stopped. Example: ids {1, 2, 3} and audioID 2 mute the second
    /// entry's group; audioID 4 returns at once since 4 &gt; 3.
    /// </summary>
    private void StopAudio(Sfx[] audio, int audioID)
    {
        if (audioID > audio.Length)
        {
            return;
        }

        for (int i = 0; i < audio.Length; i++)
        {
            if (audio[i].id == audioID)
            {
                MasterAudio.MuteGroup(audio[i].audioClip);
                break;
            }
        }
    }
    #endregion

    #region PlayAudioSFX
    public void PlayAudio(ConflictType conflictType, int audioID)
    {
        Sfx[] temp = AudioReferences.Instance.GetAudioReference(conflictType);
        PlayAudio(temp, audioID);
    }

    public void PlayAudio(LocationType locationType, int audioID)
    {
        Sfx[] temp = AudioReferences.Instance.GetAudioReference(locationType);
        PlayAudio(temp, audioID);
    }

    public void PlayAudio(Microfig microfig, int audioID)
    {
        Sfx[] temp = AudioReferences.Instance.GetAudioReference(microfig);
        PlayAudio(temp, audioID);
    }

    public void PlayAudio(SfxCategory category, int audioID)
    {
        Sfx[] temp = AudioReferences.Instance.GetAudioReference(category);
        PlayAudio(temp, audioID);
    }

    /// <summary>
    /// Same search as the private StopAudio, but the matching group is unmuted before it is played,
    /// so a sound that StopAudio muted becomes audible again on its next play.
    /// </summary>
    private void PlayAudio(Sfx[] audio, int audioID)
    {
        if (audioID > audio.Length)
        {
            return;
        }

        for (int i = 0; i < audio.Length; i++)
        {
            if (audio[i].id == audioID)
            {
                MasterAudio.UnmuteGroup(audio[i].audioClip);
                MasterAudio.PlaySoundAndForget(audio[i].audioClip);
                break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Pauses every playlist first so the previous state's music and ambience stop, then starts the
    /// set for the new state; an unlisted state leaves everything paused. Example: Game with
    /// location Beach triggers music_beach_loop on the in-game controller and starts the two beach
    /// atmosphere playlists.
    /// </summary>
    public void InitAudioList(AppState state)
    {
        MasterAudio.PauseAllPlaylists();

        switch (state)
        {
            case AppState.Loading:
                InitAudioListSplashScreen();              
                break;
            case AppState.CharacterSelection:
                InitAudioListCharacterSelection();
                break;
            case AppState.Cinematic:
                // Cinematic and Game read the conflict type and location from
                // ConflictManager.Instance, which must be set up before the state change.
                InitAudioListCinematics(ConflictManager.Instance.conflictType);
                break;
            case AppState.Game:
                InitAudioListInGame(ConflictManager.Instance.location);
                break;
            case AppState.Reward:
                InitAudioListRewardScreen();
                break;
            case AppState.Lair:
                InitAudioListLair();
                break;
            default:
                break;
        }
    }

    public void InitAudioListSplashScreen()
    {
        MasterAudio.StartPlaylist(controllerMusicSplashScreen, nameMusicSplashScreen);
    }

    public void InitAudioListCharacterSelection()
    {
        MasterAudio.StartPlaylist(controllerMusicCharacterSelect, nameMusicCharacterSelect);
    }

    /// <summary>
    /// Starts three lair playlists at once: music, a constant atmosphere and a random atmosphere.
    /// </summary>
    public void InitAudioListLair()
    {
        MasterAudio.StartPlaylist(controllerMusicLair, nameMusicLair);
        MasterAudio.StartPlaylist(controllerAtmoLairConstant, nameAtmoLairConstant);
        MasterAudio.StartPlaylist(controllerAtmoLairRandom, nameAtmoLairRandom);
    }

    /// <summary>
    /// Triggers a clip on the cinematic controller instead of starting a named playlist; a conflict
    /// type not listed plays nothing.
    /// </summary>
    public void InitAudioListCinematics(ConflictType conflictType)
    {
        switch (conflictType)
        {
            case ConflictType.BankRobbery:
                MasterAudio.TriggerPlaylistClip(controllerMusicCinematics, clipNameBankRobbery);
                break;
            case ConflictType.IceCreamHeist:
                MasterAudio.TriggerPlaylistClip(controllerMusicCinematics, clipNameIceCreamHeist);
                break;
            case ConflictType.TreeDestruction:
                MasterAudio.TriggerPlaylistClip(controllerMusicCinematics, clipNameTreeDestruction);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each location triggers its music clip on the shared in-game music controller and starts its
    /// own constant and random atmosphere playlists; any other location type starts nothing.
    /// </summary>
    public void InitAudioListInGame(LocationType locationType)
    {
        switch (locationType)
        {
            case LocationType.City:
                MasterAudio.TriggerPlaylistClip(controllerMusicCity, clipNameMusicCity);
                MasterAudio.StartPlaylist(controllerAtmoCityConstant, nameAtmoCityConstant);
                MasterAudio.StartPlaylist(controllerAtmoCityRandom, nameAtmoCityRandom);
                break;
            case LocationType.Beach:
                MasterAudio.TriggerPlaylistClip(controllerMusicCity, clipNameMusicBeach);
                MasterAudio.StartPlaylist(controllerAtmoBeachConstant, nameAtmoBeachConstant);
                MasterAudio.StartPlaylist(controllerAtmoBeachRandom, nameAtmoBeachRandom);
                break;
            case LocationType.Park:
                MasterAudio.TriggerPlaylistClip(controllerMusicCity, clipNameMusicPark);
                MasterAudio.StartPlaylist(controllerAtmoParkConstant, nameAtmoParkConstant);
                MasterAudio.StartPlaylist(controllerAtmoParkRandom, nameAtmoParkRandom);
                break;
            default:
                break;
        }
    }

    public void InitAudioListRewardScreen()
    {
        MasterAudio.StartPlaylist(controllerMusicRewardScreen, nameMusicRewardScreen);
    }
}
