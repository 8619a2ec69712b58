using UnityEngine;

/// <summary>
/// The models of one conflict machine choice (a hero, villain, location or conflict). Its meshes
/// are the pieces shown; GetMesh(2) is the one copied onto the hover plate. A MaterialSwapper on it
/// gives the locked look.
/// </summary>
public class LairConflictMachineElement : MonoBehaviour
{
    public SuperHero superHero;
    public Villain villain;
    public LocationType locationType;
    public ConflictType conflictType;
    public GameObject[] meshes;

    public void SetActive(bool active, ElementState state)
    {
        gameObject.SetActive(active);
        MaterialSwapper swapper = GetComponent<MaterialSwapper>();
        if (active && swapper)
        {
            swapper.state = state;
            swapper.UpdateMaterials();
        }
    }

    public GameObject GetMesh(int index)
    {
        return index < meshes.Length ? meshes[index] : null;
    }

    public Vector3 GetParentScale()
    {
        return transform.localScale;
    }
}
