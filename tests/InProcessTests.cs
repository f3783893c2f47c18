/*
 * Drives the pool singleton and the fish component directly: a deactivated copy is kept under its
 * base name and handed back active exactly once, and the fish score follows its multiplier from a
 * fixed base.
 */
using UnityEngine;
using Xunit;

/// <summary>In-process, through the project's own classes on the engine stand-in.</summary>
public class InProcessTests
{
    [Fact]
    public void DestoryStoresACopyUnderItsNameAndInstantiateHandsItBackOnce()
    {
        // The Canvas with a child named GameObject is built before any call to the pool.
        GameObject canvas = new GameObject("Canvas");
        new GameObject("GameObject").transform.SetParent(canvas.transform);
        GameObject copy = Object.Instantiate(new GameObject("bubble"));
        objectPool.GetInstance()._Destory(copy);
        Assert.False(copy.activeSelf);
        // A lookup under the copy's clone name finds nothing, because the copy is filed under
        // bubble.
        Assert.Null(objectPool.GetInstance()._Instantiate("bubble(Clone)"));
        GameObject back = objectPool.GetInstance()._Instantiate("bubble");
        Assert.Same(copy, back);
        Assert.True(back.activeSelf);
        Assert.Null(objectPool.GetInstance()._Instantiate("bubble"));
    }

    [Fact]
    public void ScoreMultiplierRescalesTheScore()
    {
        fish f = new GameObject("fish").AddComponent<fish>();
        f.fenshu = 7;
        f.ScoreMultiplier = 2;
        Assert.Equal(14, f.fenshu);
        f.ScoreMultiplier = 3;
        // 7 times 3 gives 21, not 14 times 3, so each new multiplier scales the original score
        // rather than the last result.
        Assert.Equal(21, f.fenshu);
    }
}
