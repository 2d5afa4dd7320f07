using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene: the engine stand-in's state is reset. A script exception,
/// which the engine only logs, fails the test.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Host.ResetScene();
    }

    public void Dispose()
    {
        Assert.Empty(Host.Exceptions);
    }
}
