using UnityEngine;

/// <summary>
/// The lights and skybox of one location.
/// </summary>
public class LightingSetup : MonoBehaviour
{
    public LocationType locationName;
    public Material skyboxMaterial;

    public void Activate()
    {
        gameObject.SetActive(true);
    }
}
