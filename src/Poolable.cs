using System;
using UnityEngine;

/// <summary>
/// SetGameObjectPool must be called before ReturnToPool; the pool controller does this when it
/// creates the object.
/// </summary>
public abstract class Poolable : MonoBehaviour
{

    #region attributes

    [HideInInspector]
    public Rigidbody rigidbody;

    public delegate void PoolableEventHandler(Poolable poolable);
    public event PoolableEventHandler OnReturnedToPool;

    private GameObjectPoolController gameObjectPool;

    #endregion attributes

    #region properties

    public bool isInPool { get; set; }

    public Vector3 poolPosition { get; set; }

    #endregion properties

    #region public functions

    public void SetGameObjectPool(GameObjectPoolController gameObjectPool)
    {
        this.gameObjectPool = gameObjectPool;
    }

    /// <summary>
    /// Called before object is taken out of the pool
    /// </summary>
    public virtual void OnGetFromPool()
    {
    }

    /// <summary>
    /// Resets the poolable
    /// </summary>
    public virtual void ResetPoolable()
    {
    }

    /// <summary>
    /// Base ReturnToPool() function. IMPORTANT: You NEED to call the parent method from ReturnToPool in your poolable db.
    /// </summary>
    public virtual void ReturnToPool()
    {
        // Any exception from stopping invokes or coroutines is swallowed, so the return still
        // proceeds.
        try
        {
            CancelInvoke();
            StopAllCoroutines();
        }
        catch (Exception)
        {
        }

        // Repeated calls are no-ops. OnReturnedToPool fires only on an actual return, after the
        // object is back in the pool.
        if (!isInPool)
        {
            gameObjectPool.PutBackPoolable(this);

            if (OnReturnedToPool != null)
            {
                OnReturnedToPool(this);
            }
        }
    }

    #endregion
}
