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
    protected readonly GameObject m_root;

    protected SceneTest()
    {
        Host.ResetScene();
        m_root = new GameObject("Scene");
    }

    /// <summary>An object made switched off below the scene, set up as a scene would, then switched on.</summary>
    protected T Make<T>(string name, Action<T> setup) where T : Component
    {
        GameObject go = MapScene.Child(m_root.transform, name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        setup(component);
        go.SetActive(true);
        Host.Step();
        return component;
    }

    public void Dispose()
    {
        Assert.Empty(Host.Exceptions);
    }
}
