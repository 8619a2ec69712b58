using UnityEngine;

/// <summary>
/// Gives a character its locked look (lockedMaterial on every renderer and the lock shown) or
/// its own materials back.
/// </summary>
public class MaterialSwapper : MonoBehaviour
{
    public ElementState state;
    public GameObject lockObj;
    public Renderer[] renderers;
    public Material lockedMaterial;

    private Material[] unlockedMaterials;

    public void UpdateMaterials()
    {
        // The renderers' own materials are taken on the first call, before anything is swapped.
        if (unlockedMaterials == null)
        {
            unlockedMaterials = new Material[renderers.Length];
            for (int i = 0; i < renderers.Length; i++)
                unlockedMaterials[i] = renderers[i].sharedMaterial;
        }

        for (int i = 0; i < renderers.Length; i++)
            renderers[i].sharedMaterial = state == ElementState.Locked ? lockedMaterial : unlockedMaterials[i];

        if (lockObj)
            lockObj.SetActive(state == ElementState.Locked);
    }
}
