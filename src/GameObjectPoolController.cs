/*
 * Manages a pool of clones of one Poolable prefab, using two lists: pool for idle instances and
 * inUse for handed-out ones. Depending on initOption, Init runs from Awake, from Start, or by
 * hand. It fills the pool with numInPool instances, all in one call or one per frame, then sets
 * isInitialized. GetPoolable moves the first idle instance to inUse and runs its OnGetFromPool
 * hook. PutBackPoolable resets an instance and parks it under this transform at its pool position.
 * When the pool is empty, onPoolEmpty decides between returning null, creating a new instance, and
 * recycling the oldest in-use one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPoolController : MonoBehaviour
{
    enum InitOption
    {
        OnAwake = 0,
        OnStart = 1,
        Manual = 2
    }

    enum OnPoolEmptyOption
    {
        InstantiateNew = 0,
        Recycle = 1,
        ThrowError = 2
    }

    #region attributes
    [HideInInspector]
    public new Transform transform;

    [SerializeField]
    private Poolable prefab;

    [SerializeField]
    private int numInPool;

    [SerializeField]
    private OnPoolEmptyOption onPoolEmpty;

    [SerializeField]
    private InitOption initOption = InitOption.OnAwake;

    public bool isInitialized = false;

    private List<Poolable> pool;
    private List<Poolable> inUse;
    #endregion attributes

    #region properties
    public bool IsPoolEmpty { get { return pool.Count == 0; } }
    #endregion

    #region public functions

    public void Init(Poolable prefab, bool useCoroutine = false)
    {
        // A repeat call is ignored until Clear resets isInitialized.
        if (isInitialized)
        {
            EditorLog("Cannot initialize pool for " + gameObject.name + ". Already initialized");
            return;
        }

        transform = gameObject.transform;

        this.prefab = prefab;


        if (prefab == null)
        {
            EditorLog("Cannot initialize pool for " + gameObject.name + ". No poolable prefab is set.");
            return;
        }

        // Caches the prefab's Rigidbody, which the rigidbody branches later read through each
        // instance's rigidbody field.
        prefab.rigidbody = prefab.gameObject.GetComponent<Rigidbody>();

        pool = new List<Poolable>(numInPool);
        inUse = new List<Poolable>(numInPool);

        if (useCoroutine)
        {
            StartCoroutine(CoCreatePool(prefab));
        }
        else
        {
            CreatePool();
        }
    }

    /// <summary>
    /// Cleans up all in use poolable objects and puts them into the pool
    /// </summary>
    public void CleanUp()
    {
        // Iterates backwards because ReturnToPool reaches PutBackPoolable, which removes the entry
        // from inUse.
        for (int i = inUse.Count - 1; i >= 0; i--)
        {
            inUse[i].ReturnToPool();
        }
    }

    /// <summary>
    /// Clears the pool, deletes all allocated objects
	/// CAUTION: All referencing script are missing after calling this method
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < pool.Count; i++)
        {
            Destroy(pool[i].gameObject);
        }

        for (int i = 0; i < inUse.Count; i++)
        {
            Destroy(inUse[i].gameObject);
        }

        pool.Clear();
        inUse.Clear();

        isInitialized = false;
    }

    public bool IsPoolable<T>() { return prefab.GetType() == typeof(T); }
    public bool IsPoolable(Type type) { return prefab.GetType() == type; }
    public bool IsPoolable(string tag) { return prefab.CompareTag(tag); }
    #endregion public functions

    #region private functions

    private void EditorLog(string text)
    {
    }

    public Poolable GetPoolable()
    {
        if (pool.Count < 1)
        {
            switch (onPoolEmpty)
            {
                case OnPoolEmptyOption.ThrowError:

                    EditorLog("Cannot get poolable from: " + gameObject.name + ". Pool is empty.");

                    return null;

                case OnPoolEmptyOption.InstantiateNew:

                    EditorLog("Instantiated new: " + prefab.name);

                    // The new instance gets ID 9999, placing it at (99990, 0, 0), away from the
                    // regular slots. The recursive call then hands it out at once.
                    pool.Add(InstantiatePoolable(9999));
                    return GetPoolable();

                case OnPoolEmptyOption.Recycle:

                    if (inUse.Count < 1)
                    {
                        EditorLog("Cannot recycle on " + gameObject.name + ". In use list is empty.");

                        return null;
                    }

                    // inUse only appends, so index 0 is the longest-held instance. Returning it
                    // refills the pool for the recursive call.
                    Poolable nextInUse = inUse[0];

                    nextInUse.ReturnToPool();

                    return GetPoolable();

                default:

                    EditorLog("Unknown onPoolEmptyOption on pool: " + gameObject.name);

                    return null;
            }
        }

        // Idle instances are handed out from the front, while returned ones join at the back.
        Poolable obtainedPoolable = pool[0];

        pool.RemoveAt(0);

        inUse.Add(obtainedPoolable);

        obtainedPoolable.isInPool = false;

        obtainedPoolable.OnGetFromPool();

        return obtainedPoolable;
    }

    public void PutBackPoolable(Poolable poolable)
    {
        // Rejects double returns and objects this controller did not hand out.
        if (!inUse.Contains(poolable))
        {
            EditorLog("Cannot put " + name + " back in pool, because poolable is NOT marked as: in use");

            return;
        }

        poolable.isInPool = true;

        poolable.ResetPoolable();

        if (poolable.transform is RectTransform)
        {
            poolable.transform.SetParent(transform);
        }
        else
        {
            poolable.transform.parent = transform;
        }

        // The Rigidbody check is on this controller's object, not the poolable. When one exists,
        // the position is set in world space relative to the parent, so transform.parent must not
        // be null.
        if (GetComponent<Rigidbody>() == null)
        {
            poolable.transform.localPosition = poolable.poolPosition;
            poolable.transform.localRotation = Quaternion.identity;
        }
        else
        {
            poolable.rigidbody.position = transform.parent.position + poolable.poolPosition;
            poolable.rigidbody.rotation = Quaternion.identity;
        }

        inUse.Remove(poolable);
        pool.Add(poolable);
    }

    public bool IsInPool(Poolable poolable)
    {
        return pool.Contains(poolable);
    }

    public Poolable[] GetAllPoolables()
    {
        // Lists idle instances first, then in-use ones, in a new array each call.
        List<Poolable> rtnPoolables = new List<Poolable>();

        foreach (Poolable poolable in pool)
        {
            rtnPoolables.Add(poolable);
        }

        foreach (Poolable poolable in inUse)
        {
            rtnPoolables.Add(poolable);
        }

        return rtnPoolables.ToArray();
    }
    #endregion private functions

    #region unity functions

    void Awake()
    {
        if (initOption == InitOption.OnAwake)
        {
            Init(prefab);
        }
    }

    void Start()
    {
        if (initOption == InitOption.OnStart)
        {
            Init(prefab);
        }
    }

    IEnumerator CoCreatePool(Poolable prefabInstance)
    {
        // Instantiates one clone per frame, so isInitialized stays false until the last clone
        // exists. The argument must be a scene object this method can destroy afterwards.
        if (prefabInstance == null)
        {
            EditorLog("Cannot create pool for: " + gameObject.name + ". Prefab is null.");

            yield break;
        }

        for (int i = 0; i < numInPool; i++)
        {
            pool.Add(InstantiatePoolable(i));

            yield return null;
        }

        Destroy(prefabInstance.gameObject);
        // The passed prefab is gone, so extra instances for an empty pool copy a pooled one.
        if (pool.Count > 0)
            prefab = pool[0];

        isInitialized = true;
    }

    void CreatePool()
    {
        if (prefab == null)
        {
            Debug.LogError("Cannot create pool for: " + gameObject.name + ". Prefab is null.");

            return;
        }

        for (int i = 0; i < numInPool; i++)
        {
            pool.Add(InstantiatePoolable(i));
        }

        isInitialized = true;
    }

    Poolable InstantiatePoolable(int poolID)
    {
        // Clones the current prefab field, which CoCreatePool may have switched to a pooled
        // instance.
        Poolable poolable = Instantiate<Poolable>(prefab);

        poolable.ResetPoolable();

        poolable.isInPool = true;

        // SetParent keeps world scale by changing localScale, so the prefab's local scale is
        // restored afterwards.
        Vector3 originalScale = poolable.transform.localScale;

        // Slots are 10 units apart along X; for example, ID 3 sits at (30, 0, 0).
        poolable.poolPosition = Vector3.right * poolID * 10;

        poolable.transform.SetParent(transform);

        if (GetComponent<Rigidbody>() == null)
        {
            poolable.transform.localPosition = poolable.poolPosition;
        }
        else
        {
            poolable.rigidbody.position = transform.parent.position + poolable.poolPosition;
        }

        poolable.transform.localScale = originalScale;

        // The back-link lets ReturnToPool hand the instance to this controller.
        poolable.SetGameObjectPool(this);

        return poolable;
    }
    #endregion
}
