/*
 * Tests the battle inspection popup on the map. Build creates a map scene, optionally from a
 * custom battle list, and lets it run for half a second; Open taps a map node and returns the
 * scene's single popup. Tests then tap popup buttons or raise events on the scene's event manager
 * and check text, sprites, greying, map node position, the user's allied heroes and the events
 * queued for this class's listener. One test destroys the scene and builds another to check what
 * the gate unlock leaves behind.
 */
using System.Collections.Generic;
using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;

public class InspectTests : SceneTest
{
    const int Listener = -7;
    MapScene m_scene;

    /// <summary>
    /// Queries this listener for InspectBattle and ShowTooltip after building and ignores the
    /// results; the reads below rely on these queries coming first.
    /// </summary>
    void Build(List<Battle> battles = null)
    {
        m_scene = MapScene.Build(battles);
        Host.Run(0.5f);
        m_scene.Events.HasEvent(eEvent.InspectBattle, Listener);
        m_scene.Events.HasEvent(eEvent.ShowTooltip, Listener);
    }

    /// <summary>
    /// Always returns the scene's one popup, so later calls reuse the instance a test already
    /// holds.
    /// </summary>
    uiBattleInspect Open(int battleId)
    {
        MapScene.Tap(m_scene.Map.GetNode(battleId).Button);
        Host.Run(0.1f);
        return m_scene.Inspect;
    }

    static bool Greyed(uiButton button)
    {
        return !button.GetComponent<Collider>().enabled && button.m_baseSprite.color.Equals(Color.grey);
    }

    /// <summary>
    /// Example battles with battle index 2 flagged unlocked, which is what lets node 3 open as a
    /// gate in these tests.
    /// </summary>
    static List<Battle> UnlockedGate()
    {
        List<Battle> battles = MapScene.ExampleBattles();
        battles[2].m_progression = Battle.Flag.Unlocked;
        return battles;
    }

    [Fact]
    public void ANormalBattleShowsItsObjectivesAndRules()
    {
        Build();
        // While the popup is open, the inspected node is pulled to z -7; it goes back to 0 once
        // the battle is accepted.
        uiBattleInspect popup = Open(2);
        GameObject node = m_scene.Map.GetNode(2).gameObject;

        Assert.Equal("Mudflat Camp", popup.m_title.text);
        Assert.Equal("Defeat 20 trolls", popup.m_objectives[0].m_text.text);
        Assert.Equal("Objective_Survive", popup.m_objectives[1].m_icon.CurrentSprite.name);
        Assert.Equal(new Color(0, 0, 0, 0.5f), popup.m_objectives[0].m_star.color);
        Assert.Equal(-7f, node.transform.position.z);
        Assert.Equal(new[] { "GameMode_Move", "GameMode_DirectionChanger", "GameMode_Bomb" },
            popup.m_gameModeHolder.m_gameModeSprites.Select(g => g.GetComponent<tk2dSprite>().CurrentSprite.name));

        // Clicking a game mode icon queues a tooltip with that mode's code, anchored at the
        // holder's tooltip anchor.
        popup.m_gameModeHolder.m_gameModeSprites[0].GetComponent<tk2dUIItem>().Click();
        EventShowTooltip tooltip = (EventShowTooltip)m_scene.Events.NextEvent(eEvent.ShowTooltip, Listener);
        Assert.Equal("tooltip_gamemode_move", tooltip.m_localisationCode);
        Assert.Equal(popup.m_gameModeHolder.m_tooltipDisplayAnchor.position, tooltip.m_spawnPosition);

        // During the hero-swap tutorial, Start moves the tutorial on instead.
        TutorialManager tutorial = m_scene.Root.AddComponent<TutorialManager>();
        tutorial.swapHero = true;
        MapScene.Tap(popup.m_start.Button);
        Assert.Equal(TutorialManager.Tutorial.Tutorial_09, tutorial.m_currentStep);
        Assert.True(popup.m_content.activeSelf);

        // The first InspectBattle event queued for this listener is skipped, and the one after it
        // must be Accepted.
        MapScene.Tap(popup.m_start.Button);
        Host.Step();
        m_scene.Events.NextEvent(eEvent.InspectBattle, Listener);
        Assert.Equal(uiEventAction.Accepted, ((EventInspectBattle)m_scene.Events.NextEvent(eEvent.InspectBattle, Listener)).m_action);
        Assert.False(popup.m_content.activeSelf);
        Assert.Equal(0f, node.transform.position.z);

        // Back closes the popup and destroys the mode icons it created. The destroyed icons
        // compare equal to null under Unity's equality.
        Open(2);
        GameObject[] icons = popup.m_gameModeHolder.m_gameModeSprites.ToArray();
        MapScene.Tap(popup.m_back.Button);
        Host.Step();
        Assert.False(popup.m_content.activeSelf);
        Assert.Empty(popup.m_gameModeHolder.m_gameModeSprites);
        Assert.All(icons, icon => Assert.True(icon == null));
    }

    [Fact]
    public void AGateUnlocksWithEnoughStarsAndStaysUnlocked()
    {
        // With the default star count, the gate shows 5 as its star text, and both Start and
        // Unlock are greyed.
        Build(UnlockedGate());
        uiBattleInspect popup = Open(3);
        Assert.Equal("5", popup.m_starText.text);
        Assert.True(popup.m_unlock.gameObject.activeSelf);
        Assert.True(Greyed(popup.m_start));
        Assert.True(Greyed(popup.m_unlock));
        MapScene.Tap(popup.m_back.Button);

        // With 6 stars, Unlock is enabled. Tapping it hides Unlock, enables Start and turns on the
        // node's star burst effect.
        m_scene.User.m_stars = 6;
        Open(3);
        Assert.True(popup.m_unlock.GetComponent<Collider>().enabled);
        MapScene.Tap(popup.m_unlock.Button);
        Assert.False(popup.m_unlock.gameObject.activeSelf);
        Assert.True(popup.m_start.GetComponent<Collider>().enabled);
        Assert.True(m_scene.Map.GetNode(3).m_mapNode.transform.FindChild("Effect_StarBurst").gameObject.activeSelf);

        // A fresh scene built from a new battle list still reports gate 3 unlocked, so the unlock
        // outlives the destroyed scene.
        Object.Destroy(m_scene.Root);
        m_scene = MapScene.Build(UnlockedGate());
        Assert.True(m_scene.Battles.GetBattle(3).m_gateUnlocked);
    }

    [Fact]
    public void AGateEnlistsTheLevelledHeroesThatAreNotDown()
    {
        Build(UnlockedGate());
        User user = m_scene.User;
        // Heavy at level 2 is enlisted. Swordman at level 1 is left out because its down time is
        // 30. Archer is enlisted with no level set here.
        user.m_heroLevels[(int)UnitClass.Heavy] = 2;
        user.m_heroLevels[(int)UnitClass.Swordman] = 1;
        user.m_heroDownTimes[(int)UnitClass.Swordman] = 30f;
        user.m_stars = 6;
        Open(3);
        Assert.Equal(new[] { UnitClass.Archer, UnitClass.Heavy }, user.m_alliedHeroes);

        // The revive popup takes the hero buttons while it is open and gives them back.
        uiHeroButton heroButton = m_scene.Inspect.m_heroButtons[0];
        m_scene.Events.AddEvent(new EventReviveHero(UnitClass.Archer, uiEventAction.Opened));
        Host.Step();
        Assert.False(heroButton.GetComponent<Collider>().enabled);
        m_scene.Events.AddEvent(new EventReviveHero(UnitClass.Archer, uiEventAction.Closed));
        Host.Step();
        Assert.True(heroButton.GetComponent<Collider>().enabled);

        // Start waits for the unlock, and the unlock for a selected hero that is not down.
        m_scene.Events.AddEvent(new EventHeroSelect(UnitClass.Heavy, false));
        Host.Step();
        Assert.True(Greyed(m_scene.Inspect.m_start));
        user.m_heroDownTimes[(int)UnitClass.Archer] = 10f;
        MapScene.Tap(m_scene.Inspect.m_unlock.Button);
        Assert.True(Greyed(m_scene.Inspect.m_start));
        m_scene.Events.AddEvent(new EventHeroSelect(UnitClass.Heavy, false));
        Host.Step();
        Assert.False(Greyed(m_scene.Inspect.m_start));
        m_scene.Events.AddEvent(new EventHeroSelect(UnitClass.Archer, true));
        Host.Step();
        Assert.False(Greyed(m_scene.Inspect.m_start));
        m_scene.Events.AddEvent(new EventHeroSelect(UnitClass.Archer, false));
        Host.Step();
        Assert.True(Greyed(m_scene.Inspect.m_start));
    }
}
