/*
 * Reports the player's first contact with this obstacle to the level manager, with the obstacle's
 * x position, and to its owning level content. Later contacts are ignored until the content resets
 * it or it returns to the pool.
 */
using System;
using UnityEngine;

public class SolidObstacle : ContentElement
{
    #region Private Variables
    private Transform cachedTransform;
    private LevelContent levelContent;
    private bool hasBeenHit;
    #endregion

    #region Init
    private void Awake()
    {
        cachedTransform = transform;
    }
    #endregion

    #region Updates
    private void OnTriggerEnter(Collider other)
    {
        if (!hasBeenHit && other.tag.Equals("Player"))
        {
            hasBeenHit = true;
            LevelManager.Instance.ObstacleHit(cachedTransform.position.x);
            levelContent.ObstacleHit();
        }
    }

    public override void ReturnToPool()
    {
        ResetPoolable();
        base.ReturnToPool();
    }

    public override void ResetPoolable()
    {
        base.ResetPoolable();

        hasBeenHit = false;
    }

    public override void DoReset()
    {
        hasBeenHit = false;
    }
    #endregion

    #region Action Methods
    public override void RegisterActionMethods(LevelContent levelContent)
    {
        // Stored because OnTriggerEnter reports hits to it, so registration must come before any
        // contact.
        this.levelContent = levelContent;

        levelContent.RegisterDoReset(DoReset);
    }

    public override void UnregisterActionMethods(LevelContent levelContent)
    {
        levelContent.UnregisterDoReset(DoReset);
    }
    #endregion
}
