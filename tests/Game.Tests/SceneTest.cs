using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene: the engine stand-in's state is reset.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.ResetScene();
    }
}
