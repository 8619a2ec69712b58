// Stand-in for MMFlurry, the game's Flurry analytics wrapper: each event is logged through
// Debug.Log and recorded in MMFlurry.Events; nothing is sent. Not the real library.
using System.Collections.Generic;
using UnityEngine;

public class MMFlurry
{
	static readonly MMFlurry instance = new MMFlurry();
	static MMFlurry() { Engine.Resetting += Events.Clear; }
	public static MMFlurry Instance { get { return instance; } }

	/// <summary>Every event logged, in order, with its parameter values as text.</summary>
	public static readonly List<(string Name, Dictionary<string, string> Values)> Events = new List<(string, Dictionary<string, string>)>();

	void Log(string name, params object[] keysAndValues)
	{
		var values = new Dictionary<string, string>();
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2) values[(string)keysAndValues[i]] = keysAndValues[i + 1].ToString();
		Events.Add((name, values));
		var parts = new List<string>();
		foreach (var kv in values) parts.Add(kv.Key + "=" + kv.Value);
		Debug.Log("Flurry event " + name + (parts.Count > 0 ? " {" + string.Join(", ", parts) + "}" : ""));
	}

	public void InitialHeroSelected(string hero) { Log("InitialHeroSelected", "Hero", hero); }
	public void EnteringGame(bool randomMission) { Log("EnteringGame", "RandomMission", randomMission); }
	public void StuntContentSegmentDismissed(string segment, int stuntsTriggered) { Log("StuntContentSegmentDismissed", "Segment", segment, "StuntsTriggered", stuntsTriggered); }
	public void ObstaclesHit(string segment, int obstaclesHit) { Log("ObstaclesHit", "Segment", segment, "ObstaclesHit", obstaclesHit); }
	public void GameOver() { Log("GameOver"); }
	// The game's own enums (ConflictType, LocationType, Microfig, Bling) live in the game assembly.
	public void ContentUnlockedConflict(System.Enum conflict) { Log("ContentUnlockedConflict", "Conflict", conflict); }
	public void ContentUnlockedLocation(System.Enum location) { Log("ContentUnlockedLocation", "Location", location); }
	public void ContentUnlockedOpponentMicrofig(System.Enum microfig) { Log("ContentUnlockedOpponentMicrofig", "Microfig", microfig); }
	public void ContentUnlockedPlayableMicrofig(System.Enum microfig) { Log("ContentUnlockedPlayableMicrofig", "Microfig", microfig); }
	public void BlingUnlocked(System.Enum bling) { Log("BlingUnlocked", "Bling", bling); }
}
