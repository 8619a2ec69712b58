/*
 * Holds the chosen hero, villain, location, conflict type and side in one object that survives
 * scene loads. Awake destroys any later copy so the first one's values persist.
 */
using UnityEngine;

public class ConflictManager : MonoBehaviour {

    private static ConflictManager instance;
    public static ConflictManager Instance { get { return instance; } }

    public SuperHero superHero;
    public Villain villain;
    public LocationType location;
    public ConflictType conflictType;
    public bool playingAsVillain;

	void Awake () {
        if (instance != null)
            Destroy(gameObject);
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
	}

    public string ConfigurationToString()
    {
        return "Hero: " + superHero + ", Villain: " + villain + ", Conflict: " + conflictType + ", Location: " + location + ", Playing as " + (playingAsVillain ? "Villain" : "Hero");
    }
}
