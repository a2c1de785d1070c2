/*
 * Exercises two engine-driven components under simulated time. A pool makes copies of an inactive
 * source object and hands out copies that are switched off. A delayed disable hides an object at
 * once and deactivates it later, and its countdown stops while a pause panel holds the time scale
 * at zero.
 */
using UnityEngine;
using Xunit;

public class EngineTests : GameTest
{
    [Fact]
    public void APooledCopyIsHandedOutOnceAndComesBackFreeAfterSetActiveFalse()
    {
        var source = new GameObject("bullet");
        source.SetActive(false);
        var pool = Add<Pool>("pool");
        pool.source = source;
        pool.copy = 2;
        pool.gameObject.SetActive(true);
        // No copies exist right after activation, so the test first runs over a second of
        // simulated time before the pool has any to hand out.
        Assert.Null(pool.getFree());

        Engine.Run(1.1f);
        var first = pool.getFree();
        Assert.NotNull(first);
        Assert.NotSame(source, first);
        first.SetActive(true);
        var second = pool.getFree();
        Assert.NotSame(first, second);
        second.SetActive(true);
        // With copy = 2, both copies are now active, so a third request finds none free.
        Assert.Null(pool.getFree());

        pool.backToPool(first);
        Assert.Same(first, pool.getFree());
    }

    [Fact]
    public void DelayDisableHidesAtOnceAndDeactivatesAfterItsDelayWhichAPauseHolds()
    {
        var item = Add<DelayDisable>("item");
        var renderer = item.gameObject.AddComponent<MeshRenderer>();
        var collider = item.gameObject.AddComponent<SphereCollider>();
        var pausePanel = Add<TimePause>("pause panel");
        pausePanel.pause = true;
        item.gameObject.SetActive(true);

        item.disbaleWithDelay(0.5f);
        Assert.False(renderer.enabled);
        Assert.False(collider.enabled);

        pausePanel.gameObject.SetActive(true);
        // The active pause panel holds the time scale at zero, so a full simulated second passes
        // without the 0.5 second delay running out.
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(1f);
        Assert.True(item.gameObject.activeSelf);

        pausePanel.gameObject.SetActive(false);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(0.6f);
        Assert.False(item.gameObject.activeSelf);
        Assert.True(renderer.enabled);
        Assert.True(collider.enabled);
    }
}
