/*
 * Number keys 1 to 6 drive a single MasterAudio playlist controller: start, pause, resume, skip to
 * next clip, restart, or jump to one named clip.
 */
using UnityEngine;


using DarkTonic.MasterAudio;

public class AudioTesting : MonoBehaviour
{
    /// <summary>
    /// MasterAudio finds the controller and playlist by these names, so they must match the names
    /// set up in the scene.
    /// </summary>
    string playlistControllerName = "_inGame_Music";
    string playlistName = "InGame_Music";

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            MasterAudio.StartPlaylist(playlistControllerName, playlistName);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            MasterAudio.PausePlaylist(playlistControllerName);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            MasterAudio.ResumePlaylist(playlistControllerName);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            MasterAudio.TriggerNextPlaylistClip(playlistControllerName);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            MasterAudio.RestartPlaylist(playlistControllerName);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            // Plays this one named clip from the controller's current playlist.
            MasterAudio.TriggerPlaylistClip(playlistControllerName, "music_city_loop");
        }
    }
}
