using UnityEngine;

/// <summary>
/// A light obstacle such as a cone: the player's car knocks it away without slowing down. On contact
/// it hides and a pooled FlyingObstacle with its mesh, material and pose flies off instead.
/// </summary>
public class PassiveObstacle : ContentElement
{
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;

    private bool hasBeenHit;

    private void OnTriggerEnter(Collider other)
    {
        if (!hasBeenHit && other.tag.Equals("Player"))
        {
            hasBeenHit = true;
            meshRenderer.enabled = false;
            FlyingObstacle flyingObstacle = PoolManager.instance.GetPoolable<FlyingObstacle>();
            if (flyingObstacle)
                flyingObstacle.Initialize(meshFilter.sharedMesh, meshRenderer.sharedMaterial, transform);
        }
    }

    public override void DoReset()
    {
        hasBeenHit = false;
        meshRenderer.enabled = true;
    }

    #region Action Methods
    public override void RegisterActionMethods(LevelContent levelContent)
    {
        levelContent.RegisterDoReset(DoReset);
    }

    public override void UnregisterActionMethods(LevelContent levelContent)
    {
        levelContent.UnregisterDoReset(DoReset);
    }
    #endregion
}
