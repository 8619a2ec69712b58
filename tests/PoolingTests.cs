/*
 * Builds pools in the test scene to check how GameObjectPoolController hands out, takes back and
 * refills Poolable objects. Pool creates the pool object inactive, sets its prefab, size and
 * onPoolEmpty option by name, and then activates it. After that, GetAllPoolables already holds
 * size instances.
 */
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>Job 13: pools hand out, take back, recycle or grow as their options say.</summary>
public class PoolingTests
{
    static GameObjectPoolController Pool(int size, int onPoolEmpty)
    {
        GameObject prefab = Obj("Obstacle");
        Add<FlyingObstacle>(prefab);
        Engine.MakePrefab(prefab);
        GameObject go = Obj("Pool");
        go.SetActive(false);
        GameObjectPoolController pool = Add<GameObjectPoolController>(go,
            "prefab", prefab.GetComponent<FlyingObstacle>(), "numInPool", size, "onPoolEmpty", onPoolEmpty);
        go.SetActive(true);
        return pool;
    }

    [Fact]
    public void HandsOutAndTakesBack()
    {
        TestGame.FreshSave();
        GameObjectPoolController pool = Pool(2, 0);
        Assert.Equal(2, pool.GetAllPoolables().Length);

        Poolable first = pool.GetPoolable();
        Assert.False(first.isInPool);
        Assert.False(pool.IsInPool(first));
        pool.PutBackPoolable(first);
        Assert.True(first.isInPool);
        Assert.True(pool.IsInPool(first));
        Assert.Same(pool.transform, first.transform.parent);
    }

    [Fact]
    public void EmptyPoolGrowsRecyclesOrRefuses()
    {
        TestGame.FreshSave();
        // A second request on a one-item pool shows the onPoolEmpty modes: with 0 it creates
        // another instance, with 1 it hands back the oldest one out, and with 2 it returns null.
        GameObjectPoolController growing = Pool(1, 0);
        growing.GetPoolable();
        Assert.NotNull(growing.GetPoolable());
        Assert.Equal(2, growing.GetAllPoolables().Length);

        GameObjectPoolController recycling = Pool(2, 1);
        Poolable oldest = recycling.GetPoolable();
        recycling.GetPoolable();
        Assert.Same(oldest, recycling.GetPoolable());
        Assert.Equal(2, recycling.GetAllPoolables().Length);

        GameObjectPoolController strict = Pool(1, 2);
        strict.GetPoolable();
        Assert.Null(strict.GetPoolable());
    }
}
