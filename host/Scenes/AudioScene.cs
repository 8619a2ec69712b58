/*
 * Builds the audio side of the game. First comes a MasterAudio object that survives scene loads
 * and holds the playlists, the controller for each playlist and the named sound groups. Then an
 * AudioController object gets an AudioReferences component whose arrays map each category's sound
 * ids to sound groups. Playlist registers a playlist before the controller that names it. Sfx
 * creates one sound group per id and returns the matching entries.
 */
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using static SceneKit;

/// <summary>Builds the Audio scene as the Unity editor would have saved it.</summary>
public static class AudioScene
{
    public static void Build()
    {
        // Master Audio, kept across scenes: its sound groups, playlists and playlist controllers.
        GameObject masterAudio = Obj("MasterAudio");
        masterAudio.AddComponent<MasterAudio>();
        // Keeps the Master Audio object alive when later scenes are loaded.
        UnityEngine.Object.DontDestroyOnLoad(masterAudio);
        // The arguments are the controller object's name, the playlist name and its clip names.
        Playlist("_splashScreen_Music", AudioController.nameMusicSplashScreen, "music_splashscreen_loop");
        Playlist("_characterSetSelection_Music", AudioController.nameMusicCharacterSelect, "music_characterselect_loop");
        Playlist("_lair_Music", AudioController.nameMusicLair, "music_lair_loop");
        Playlist("_lair_Atmosphere_Constant", AudioController.nameAtmoLairConstant, "atmo_lair_constant");
        Playlist("_lair_Atmosphere_Random", AudioController.nameAtmoLairRandom, "atmo_lair_random_1", "atmo_lair_random_2");
        Playlist("_cinematic_Music", "Cinematic_Music", "music_cutscene_loop");
        Playlist("_inGame_Music", "InGame_Music", "music_city_loop", "music_beach_loop", "music_park_loop");
        // Each location gets a constant and a random atmosphere: "Beach" yields controller
        // "_inGame_Atmosphere_Beach_Constant", playlist "InGame_Atmo_Beach_Constant" and clip
        // "atmo_beach_constant".
        foreach (string location in new[] { "City", "Beach", "Park" })
        {
            Playlist("_inGame_Atmosphere_" + location + "_Constant", "InGame_Atmo_" + location + "_Constant", "atmo_" + location.ToLower() + "_constant");
            Playlist("_inGame_Atmosphere_" + location + "_Random", "InGame_Atmo_" + location + "_Random", "atmo_" + location.ToLower() + "_random_1", "atmo_" + location.ToLower() + "_random_2");
        }
        Playlist("_rewardScreen_Music", AudioController.nameMusicRewardScreen, "music_reward_loop");
        // Groups that scenes name directly (the cinematics' SfxTrigger states).
        MasterAudio.AddSoundGroup("cinematic_impact", "cinematic_whoosh");

        // Every id the game plays in a category has an entry up to the largest one, so no id
        // lies past its array.
        GameObject audio = Obj("AudioController");
        Add<AudioController>(audio);
        // The six microfig categories share these enum types, searched in this order for each id's
        // name.
        Type[] character = { typeof(HeroSounds), typeof(npActions), typeof(HeroSfx), typeof(SfxCharacters) };
        // Each name is an AudioReferences member set through SceneKit; the number is the
        // category's largest id, so "UI" with 18 gets 19 entries.
        Add<AudioReferences>(audio,
            "sfxGeneral", Sfx("General", 3, typeof(GeneralSfx)),
            "sfxUI", Sfx("UI", 18, typeof(UISfx), typeof(UISounds)),
            "sfxLair", Sfx("Lair", 30, typeof(LairSfx)),
            "sfxCollisions", Sfx("Collisions", 10, typeof(CollisionSounds), typeof(SfxCollision), typeof(SfxOthers)),
            "sfxCar", Sfx("Car", 6, typeof(CarSounds)),
            "sfxMicrofigBatman", Sfx("Batman", 11, character),
            "sfxMicrofigRobin", Sfx("Robin", 11, character),
            "sfxMicrofigFlash", Sfx("TheFlash", 11, character),
            "sfxMicrofigBane", Sfx("Bane", 11, character),
            "sfxMicrofigCatwoman", Sfx("Catwoman", 11, character),
            "sfxMicrofigCptCold", Sfx("CptCold", 11, character),
            "sfxLocationCity", Sfx("City", 0),
            "sfxLocationBeach", Sfx("Beach", 0),
            "sfxLocationPark", Sfx("Park", 0),
            "sfxConflictBankRobbery", Sfx("BankRobbery", 0, typeof(ConflictSounds)),
            "sfxConflictIceCreamHeist", Sfx("IceCreamHeist", 0, typeof(ConflictSounds)),
            "sfxConflictTreeDestruction", Sfx("TreeDestruction", 0, typeof(ConflictSounds)));
        Add<AudioUtilities>(audio);
        Add<SoundManager>(Obj("SoundManager", audio.transform));
    }

    static void Playlist(string controller, string playlist, params string[] clips)
    {
        // The playlist is added first so the controller created next can name it.
        MasterAudio.AddPlaylist(playlist, clips);
        MasterAudio.AddPlaylistController(controller, playlist);
    }

    /// <summary>Entries with ids 0..maxId, each its own sound group named after the id's enum member.</summary>
    static Sfx[] Sfx(string prefix, int maxId, params Type[] ids)
    {
        // The array has maxId + 1 slots, so maxId 0 still gives one entry, with id 0.
        Sfx[] entries = new Sfx[maxId + 1];
        for (int id = 0; id <= maxId; id++)
        {
            // The group name is the prefix plus the first enum member with this value among the
            // given types, or the bare number; for example, Sfx("City", 0) with no types gives
            // "City_0".
            string group = prefix + "_" + (ids.Select(t => Enum.GetName(t, id)).FirstOrDefault(n => n != null) ?? id.ToString());
            MasterAudio.AddSoundGroup(group);
            // Every entry's id equals its index, and its audioClip names the group just created.
            entries[id] = new Sfx { audioClip = group, id = id };
        }
        return entries;
    }
}
