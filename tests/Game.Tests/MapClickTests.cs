/*
 * Builds the map scene and waits half a second, then taps the first node whose battle is unlocked.
 * One frame later it checks that the preview is open on that battle and marked active.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapClickTests : SceneTest
{
    [Fact]
    public void ClickingTheUnlockedNodeOpensItsPreview()
    {
        MapScene scene = MapScene.Build();
        Host.Run(0.5f);
        uiBattleButton node = scene.Nodes.First(n => n.m_battle.m_progression == Battle.Flag.Unlocked);

        MapScene.Tap(node.Button);
        Host.Step();

        Assert.True(scene.Inspect.m_content.activeSelf);
        Assert.Same(scene.Battles.GetBattle(node.m_battle.m_id), scene.Inspect.m_battleInfo);
        Assert.True(scene.Screens.BattleInspectActive);
    }
}
