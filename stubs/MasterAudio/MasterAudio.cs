// Stand-in for the Master Audio middleware (DarkTonic.MasterAudio): sound groups, playlists and
// playlist controllers kept as plain state that the host fills and tests read; nothing is heard.
// Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	/// <summary>Marks a string field as naming a sound group.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class SoundGroupAttribute : Attribute { }

	public class SoundGroupVariation { public bool IsPlaying; }

	public class PlaySoundResult
	{
		public SoundGroupVariation ActingVariation = new SoundGroupVariation();
	}

	/// <summary>A named playlist controller: which playlist and clip it plays, paused, muted.</summary>
	public class PlaylistController
	{
		public string ControllerName, CurrentPlaylist, CurrentClip;
		public int ClipIndex;
		public bool IsPaused, IsMuted;
		public bool IsPlaying { get { return CurrentClip != null && !IsPaused; } }
	}

	public class MasterAudio : MonoBehaviour
	{
		static readonly Dictionary<string, string[]> playlists = new Dictionary<string, string[]>();
		static readonly Dictionary<string, PlaylistController> controllers = new Dictionary<string, PlaylistController>();
		static readonly Dictionary<string, bool> groupMuted = new Dictionary<string, bool>();
		/// <summary>Every sound group played, in order (muted or unknown groups play nothing).</summary>
		public static readonly List<string> PlayedGroups = new List<string>();

		static MasterAudio() { Engine.Resetting += ClearState; }

		#region host and test API
		public static void AddSoundGroup(params string[] names) { foreach (var n in names) groupMuted[n] = false; }
		public static void AddPlaylist(string name, params string[] clips) { playlists[name] = clips; }
		/// <summary>Registers a controller; with a playlist it holds it (stopped) like an inspector's start playlist.</summary>
		public static PlaylistController AddPlaylistController(string name, string playlist = null)
		{
			return controllers[name] = new PlaylistController { ControllerName = name, CurrentPlaylist = playlist };
		}
		public static PlaylistController GetPlaylistController(string name) { PlaylistController c; controllers.TryGetValue(name, out c); return c; }
		public static bool IsGroupMuted(string name) { bool m; return groupMuted.TryGetValue(name, out m) && m; }
		#endregion

		// Engine.Reset forgets every group, playlist, controller and played record.
		static void ClearState() { playlists.Clear(); controllers.Clear(); groupMuted.Clear(); PlayedGroups.Clear(); }

		static bool Group(string name)
		{
			if (string.IsNullOrEmpty(name)) return false;
			if (groupMuted.ContainsKey(name)) return true;
			Debug.LogWarning("MasterAudio: no sound group " + name);
			return false;
		}

		static PlaylistController Ctl(string name)
		{
			var c = GetPlaylistController(name);
			if (c == null) Debug.LogWarning("MasterAudio: no playlist controller " + name);
			return c;
		}

		static void Play(PlaylistController c, int index)
		{
			string[] clips;
			if (c.CurrentPlaylist == null || !playlists.TryGetValue(c.CurrentPlaylist, out clips) || clips.Length == 0)
			{
				Debug.LogWarning("MasterAudio: controller " + c.ControllerName + " has no playlist with clips");
				return;
			}
			c.ClipIndex = index % clips.Length;
			c.CurrentClip = clips[c.ClipIndex];
			c.IsPaused = false;
		}

		/// <summary>
		/// Only the group name is recorded; Master Audio itself would play one of the group's
		/// variations.
		/// </summary>
		public static void PlaySoundAndForget(string sType)
		{
			if (Group(sType) && !groupMuted[sType]) PlayedGroups.Add(sType);
		}
		public static void MuteGroup(string sType) { if (Group(sType)) groupMuted[sType] = true; }
		public static void UnmuteGroup(string sType) { if (Group(sType)) groupMuted[sType] = false; }

		public static void StartPlaylist(string playlistControllerName, string playlistName)
		{
			var c = Ctl(playlistControllerName);
			if (c == null) return;
			if (!playlists.ContainsKey(playlistName)) { Debug.LogWarning("MasterAudio: no playlist " + playlistName); return; }
			c.CurrentPlaylist = playlistName;
			Play(c, 0);
		}
		public static void RestartPlaylist(string playlistControllerName) { var c = Ctl(playlistControllerName); if (c != null) Play(c, 0); }
		public static void TriggerNextPlaylistClip(string playlistControllerName) { var c = Ctl(playlistControllerName); if (c != null) Play(c, c.CurrentClip == null ? 0 : c.ClipIndex + 1); }
		/// <summary>Plays the named clip of the controller's current playlist.</summary>
		public static void TriggerPlaylistClip(string playlistControllerName, string clipName)
		{
			var c = Ctl(playlistControllerName);
			string[] clips;
			if (c == null) return;
			int i = c.CurrentPlaylist != null && playlists.TryGetValue(c.CurrentPlaylist, out clips) ? Array.IndexOf(clips, clipName) : -1;
			if (i < 0) Debug.LogWarning("MasterAudio: playlist " + c.CurrentPlaylist + " has no clip " + clipName);
			else Play(c, i);
		}
		public static void PausePlaylist(string playlistControllerName) { var c = Ctl(playlistControllerName); if (c != null) c.IsPaused = true; }
		public static void ResumePlaylist(string playlistControllerName) { var c = Ctl(playlistControllerName); if (c != null && c.CurrentClip != null) c.IsPaused = false; }
		public static void PauseAllPlaylists() { foreach (var c in controllers.Values) c.IsPaused = true; }
		public static void MutePlaylist(string playlistControllerName) { var c = Ctl(playlistControllerName); if (c != null) c.IsMuted = true; }
		public static void UnmutePlaylist(string playlistControllerName) { var c = Ctl(playlistControllerName); if (c != null) c.IsMuted = false; }
	}
}
