/*
 * Keeps a single instance, destroying the GameObject of any later duplicate, and activates the
 * lighting setup whose location matches the one requested, recording it as current.
 */
using UnityEngine;

public class LightingManager : MonoBehaviour
{
	//Setting up singleton\\
	private static LightingManager instance;
	public static LightingManager Instance { get { return instance;} }

	void Awake()
	{
		if (instance != null)
			Destroy(this.gameObject);
		else
			instance = this;
	}
	//end SETTING//
	public LightingSetup[] lightingSetups;
	private LightingSetup currentLightingSetup;
	public LightingSetup CurrentLightingSetup { get { return currentLightingSetup; } }

	public  void SetupLighting(LocationType location)
	{
		int size = lightingSetups.Length;
		// With several matches the last becomes current; with none, nothing changes.
		for(int i =0; i < size; i++)
		{
			if(lightingSetups[i].locationName == location)
			{
				lightingSetups[i].Activate();
				currentLightingSetup = lightingSetups[i];
			}
		}
	}
}
