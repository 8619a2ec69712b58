/*
 * Acts as a lazily created singleton that routes poolable requests to the GameObjectPoolController
 * children it collects in Awake. Each GetPoolable overload uses the first controller whose prefab
 * matches by exact type or by tag, and logs an error and returns null if none match. The instance
 * getter finds an existing PoolManager or creates one and marks it DontDestroyOnLoad. After
 * OnApplicationQuit it no longer searches or creates, and OnDestroy clears the cached reference.
 */
using System;
using UnityEngine;

public class PoolManager : MonoBehaviour
{

    #region Singleton

    private static PoolManager _instance;

    /// <summary>
    /// This singleton PoolManager is NOT destroyed after loading new scene
    /// </summary>
    public static PoolManager instance
    {
        get
        {
            // Skipping creation during quit keeps a new singleton object from being made while the
            // scene is torn down.
            if (_instance == null && !_isApplicationOnQuit)
            {
                _instance = FindObjectOfType(typeof(PoolManager)) as PoolManager;

                if (_instance == null)
                {
                    _instance = new GameObject("Singleton-" + typeof(PoolManager))
                            .AddComponent<PoolManager>();
                }
            }

            //run DontDestroyOnLoad on instance
            if (_instance != null)
            {
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }
    
    #endregion singleton

    #region attributes
    private GameObjectPoolController[] pools;

    private static bool _isApplicationOnQuit = false;
    #endregion attributes

    void OnApplicationQuit()
    {
        _isApplicationOnQuit = true;
    }

    #region unity functions
    void OnDestroy()
    {

        _instance = null;

    }

    void Awake()
    {
        // Controllers are collected only once, so any added later are never searched.
        pools = gameObject.GetComponentsInChildren<GameObjectPoolController>();

        // Gives this object a kinematic, gravity-free Rigidbody.
        Rigidbody newRigidbody = gameObject.AddComponent<Rigidbody>();

        newRigidbody.isKinematic = true;

        newRigidbody.useGravity = false;
    }
    #endregion

    #region public functions
    public T GetPoolable<T>() where T : Poolable
    {
        for (int i = 0; i < pools.Length; i++)
        {
            // The type match is exact, so a controller whose prefab is a subclass of T is not
            // chosen.
            if (pools[i].IsPoolable<T>())
            {
                return (T)pools[i].GetPoolable();
            }
        }

        Debug.LogError("Cannot return poolable for: " + typeof(T).Name);

        return null;
    }

    public Poolable GetPoolable(Type type)
    {
        for (int i = 0; i < pools.Length; i++)
        {
            if (pools[i].IsPoolable(type))
            {
                return pools[i].GetPoolable();
            }
        }

        Debug.LogError("Cannot return poolable for: " + type.Name);

        return null;
    }

    public Poolable GetPoolable(string tag)
    {
        for (int i = 0; i < pools.Length; i++)
        {
            // Tag matching uses CompareTag on each controller's prefab; the first match wins.
            if (pools[i].IsPoolable(tag))
            {
                return pools[i].GetPoolable();
            }
        }

        Debug.LogError("Cannot return poolable for: " + tag);

        return null;
    }
    #endregion
}
