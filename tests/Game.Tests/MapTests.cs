/*
 * Tests for the world map. Each test builds a MapScene, runs it for half a second, and then drives
 * it by queuing events, tapping buttons or stepping the host. The helpers read node state through
 * sprite names, shader names, active flags and colliders. With the default battles, node 1 holds a
 * completed battle, node 2 an unlocked one and node 3 a locked gate.
 */
using System.Collections.Generic;
using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;

public class MapTests : SceneTest
{
    /// <summary>
    /// Every Build call replaces this; NodesShowTheirBattle also rebuilds it after destroying the
    /// first scene's root.
    /// </summary>
    MapScene m_scene;

    /// <summary>
    /// Passing null leaves MapScene.Build to pick its default battles. The half-second run lets
    /// start-up frames pass before any assertion.
    /// </summary>
    void Build(List<Battle> battles = null)
    {
        m_scene = MapScene.Build(battles);
        Host.Run(0.5f);
    }

    /// <summary>
    /// Looks a node up by battle id through the map, so the ids must match those in the battle
    /// list.
    /// </summary>
    uiBattleButton Node(int id)
    {
        return m_scene.Map.GetNode(id);
    }

    /// <summary>
    /// Only the first renderer of the node graphic is checked. A locked gate is expected to use
    /// this shader and to lose it once unlocked.
    /// </summary>
    static bool Monochrome(uiBattleButton node)
    {
        return node.m_mapNode.m_renderers[0].material.shader.name == "Briteto/Monochrome";
    }

    static bool HasRays(uiBattleButton node)
    {
        return node.m_selectionRays != null && node.m_selectionRays.activeInHierarchy;
    }

    /// <summary>
    /// Reads the first connection's path sprite: the complete node shows this frame and the
    /// unlocked one does not.
    /// </summary>
    static bool PathShown(uiBattleButton node)
    {
        tk2dBaseSprite path = node.m_connections[0].m_path;
        return path.CurrentSprite.name == "DotLineMap/0";
    }

    [Fact]
    public void NodesShowTheirBattle()
    {
        Build();
        uiBattleButton complete = Node(1), unlocked = Node(2), gate = Node(3);

        Assert.Equal("MapNode_HumanCamp", complete.m_mapNode.name);
        // The tent sprite follows the selected hero; MapEventsSwitchTheNodes sees it turn purple
        // after Heavy is selected.
        Assert.Equal("MapHumanCamp_Green", ((MapNode_HumanCamp)complete.m_mapNode).m_tentSprite.CurrentSprite.name);
        Assert.Equal(Color.green, complete.m_mapNode.m_flagSprites[0].color);
        Assert.Equal("MapNode_Star_Active", complete.m_stars[0].CurrentSprite.name);
        Assert.True(PathShown(complete));
        Assert.False(HasRays(complete));

        Assert.Equal("MapNode_TrollCamp", unlocked.m_mapNode.name);
        Assert.True(HasRays(unlocked));
        Assert.False(Monochrome(unlocked));
        Assert.False(PathShown(unlocked));
        Assert.Equal("MapNode_Star_Idle", unlocked.m_stars[0].CurrentSprite.name);
        // The newly unlocked battle pans the map camera to itself.
        Assert.Equal(unlocked.transform.position.x, m_scene.MapCamera.transform.position.x, 3);

        // A locked gate shows its lock and its cost and loses its stars and colour. Its collider
        // is off, so it cannot be tapped.
        MapNode_Gate gateNode = (MapNode_Gate)gate.m_mapNode;
        Assert.True(gateNode.m_gateLockedSprite.activeSelf);
        Assert.Equal("5", gateNode.m_cost.text);
        Assert.True(Monochrome(gate));
        Assert.False(gate.m_starContainer.activeSelf);
        Assert.False(gate.GetComponent<Collider>().enabled);

        // Unlocking must move the gate to Unlocked and switch its collider back on, while the
        // already completed battle keeps Complete.
        m_scene.Events.AddEvent(new BaseEvent(eEvent.UnlockBattles));
        Host.Step();
        Assert.Equal(Battle.Flag.Unlocked, gate.m_battle.m_progression);
        Assert.False(Monochrome(gate));
        Assert.True(HasRays(gate));
        Assert.True(gate.GetComponent<Collider>().enabled);
        Assert.Equal(Battle.Flag.Complete, complete.m_battle.m_progression);

        // With no gate prefab to pool, the gate node is logged and left without a graphic.
        Object.Destroy(m_scene.Root);
        // The setup callback drops every prefab named MapNode_Gate from the pool; passing null
        // again selects the default battles.
        m_scene = MapScene.Build(null, s => s.Pool.m_prefabs = s.Pool.m_prefabs.Where(p => p.name != "MapNode_Gate").ToArray());
        Host.Run(0.5f);
        Assert.Null(Node(3).m_mapNode);
        // The missing graphic is logged rather than thrown, since SceneTest's Dispose fails the
        // test on any script exception.
        Assert.Contains(Debug.Logs, l => l.Contains("We couldn't create this gate node?!"));
    }

    [Fact]
    public void AClickSelectsTheNodeButNotAfterACameraDrag()
    {
        Build();
        uiBattleButton unlocked = Node(2);
        // At start no node is selected, a gate included.
        Assert.False(unlocked.m_mapNode.m_selectHighlight[0].activeSelf);
        Assert.False(((MapNode_Gate)Node(3).m_mapNode).m_gateLockedSelectedSprite.activeSelf);
        // This one listener id is used for every InspectBattle query in the test, starting with a
        // query made before any input.
        const int listener = -5;
        m_scene.Events.HasEvent(eEvent.InspectBattle, listener);

        // The camera moves between the press and the release: a drag, not a click.
        Input.SetPointer(Vector3.zero, true);
        unlocked.Button.Press();
        Host.Step();
        m_scene.MapCamera.transform.position += new Vector3(1f, 0f, 0f);
        unlocked.Button.Release();
        Input.SetPointer(Vector3.zero, false);
        Host.Step();
        // No InspectBattle event follows, so a release after the camera moved is not taken as a
        // click.
        Assert.False(m_scene.Events.HasEvent(eEvent.InspectBattle, listener));

        // A tap with the camera still sends Opened naming the node's GameObject, and it lights
        // only this node's highlight.
        MapScene.Tap(unlocked.Button);
        Host.Step();
        EventInspectBattle opened = (EventInspectBattle)m_scene.Events.NextEvent(eEvent.InspectBattle, listener);
        Assert.Equal(uiEventAction.Opened, opened.m_action);
        Assert.Same(unlocked.gameObject, opened.m_mapNode);
        Assert.True(unlocked.m_mapNode.m_selectHighlight[0].activeSelf);
        Assert.False(Node(1).m_mapNode.m_selectHighlight[0].activeSelf);

        // A second click while the preview is open is ignored; closing it deselects the node.
        MapScene.Tap(unlocked.Button);
        Host.Step();
        Assert.False(m_scene.Events.HasEvent(eEvent.InspectBattle, listener));
        MapScene.Tap(m_scene.Inspect.m_back.Button);
        Host.Step();
        Assert.Equal(uiEventAction.Closed, ((EventInspectBattle)m_scene.Events.NextEvent(eEvent.InspectBattle, listener)).m_action);
        Assert.False(unlocked.m_mapNode.m_selectHighlight[0].activeSelf);
    }

    [Fact]
    public void MapEventsSwitchTheNodes()
    {
        Build();
        uiBattleButton unlocked = Node(2), locked = Node(3);
        Collider collider = unlocked.GetComponent<Collider>();

        // Each pair switches the unlocked node's collider off and then back on. The locked gate's
        // collider stays off after the second event, so re-enabling keeps the lock.
        foreach (var pair in new[] { new BaseEvent[] { new BaseEvent(eEvent.TutorialShow), new BaseEvent(eEvent.TutorialHide) }, new BaseEvent[] { new BaseEvent(eEvent.MapDisable), new BaseEvent(eEvent.MapEnable) } })
        {
            m_scene.Events.AddEvent(pair[0]);
            Host.Step();
            Assert.False(collider.enabled);
            m_scene.Events.AddEvent(pair[1]);
            Host.Step();
            Assert.True(collider.enabled);
            Assert.False(locked.GetComponent<Collider>().enabled);
        }

        m_scene.Events.AddEvent(new EventReviveHero(UnitClass.Archer, uiEventAction.Opened));
        Host.Step();
        Assert.False(collider.enabled);
        m_scene.Events.AddEvent(new EventReviveHero(UnitClass.Archer, uiEventAction.Closed));
        Host.Step();
        Assert.True(collider.enabled);
        Assert.False(locked.GetComponent<Collider>().enabled);

        // Both the user field and the event carry Heavy, so the test does not show which of the
        // two the tent colour comes from.
        m_scene.User.m_selectedHero = UnitClass.Heavy;
        m_scene.Events.AddEvent(new EventHeroSelect(UnitClass.Heavy, false));
        Host.Step();
        Assert.Equal("MapHumanCamp_Purple", ((MapNode_HumanCamp)Node(1).m_mapNode).m_tentSprite.CurrentSprite.name);
    }

    [Fact]
    public void APrisonShowsItsHeroAndChats()
    {
        List<Battle> battles = MapScene.ExampleBattles();
        battles.Add(new Battle { m_id = 4, m_isPrison = true, m_heroUnlock = UnitClass.Heavy, m_progression = Battle.Flag.Unlocked });
        Build(battles);
        uiBattleButton prison = Node(4);

        Assert.Equal("MapNode_Prison", prison.m_mapNode.name);
        Transform hero = prison.m_mapNode.m_prisonHeroHolder.GetChild(0);
        Assert.Equal("Unit_Heavy", hero.name);
        // The shown hero takes no collider hits, is drawn on the map layer with _Bri at -0.4, and
        // is scaled to 0.8.
        Assert.False(hero.GetComponent<Collider>().enabled);
        Assert.Equal(GameManager.LAYER_ID_MAP, hero.GetComponent<Skeleton>().m_sprites[0].gameObject.layer);
        Assert.Equal(-0.4f, hero.GetComponent<Skeleton>().m_sprites[0].material.GetFloat("_Bri"));
        Assert.Equal(new Vector3(0.8f, 0.8f, 0.8f), hero.localScale);

        Transform pivot = hero.GetComponent<Skeleton>().m_chatPivot;
        GameObject bubble = pivot.GetChild(0).gameObject;
        // The chat bubble starts shown and is hidden two seconds later. It is shown again within
        // another 0.6 seconds, still under the chat pivot.
        Assert.True(bubble.activeSelf);
        Host.Run(2f);
        Assert.False(bubble.activeSelf);
        Host.Run(0.6f);
        Assert.True(bubble.activeSelf);
        Assert.Same(pivot, bubble.transform.parent);

        // Switched off and on, the node hands its hero back to the pool and shows one again.
        prison.gameObject.SetActive(false);
        prison.gameObject.SetActive(true);
        Host.Run(0.2f);
        // A count of one shows that the first hero was taken off the holder rather than left
        // beside the new one.
        Assert.Equal(1, prison.m_mapNode.m_prisonHeroHolder.childCount);
    }

    [Fact]
    public void FriendsSpreadOutAndComeBack()
    {
        Build();
        uiBattleButton node = Node(2);
        FBFriend[] friends = { Friend("Ann"), Friend("Bob") };
        foreach (FBFriend friend in friends)
            node.AddFBFriend(friend);
        // After Ann's Setup and one frame, she is marked top, shows the plus icon and has her name
        // under Avatar/Name.
        friends[0].Setup(new Texture2D(4, 4), true);
        Host.Step();
        Assert.True(friends[0].isTop);
        Assert.True(friends[0].plusIcon.activeSelf);
        Assert.Equal("Ann", friends[0].transform.GetChild(0).GetChild(0).GetComponent<tk2dTextMesh>().text);

        // Clicking the top friend spreads the two friends to x = -0.6 and 0.6 within half a
        // second, shows their names and hides the plus icon.
        friends[0].friendBtn.Button.Click();
        Host.Run(0.5f);
        Assert.Equal(-0.6f, friends[0].transform.localPosition.x, 3);
        Assert.Equal(0.6f, friends[1].transform.localPosition.x, 3);
        Assert.True(friends.All(f => f.expanded && f.m_animator.GetBool("showName")));
        Assert.False(friends[0].plusIcon.activeSelf);

        // Four seconds after the click, both friends are back at x = 0 with names hidden, and the
        // plus icon has returned.
        Host.Run(3.5f);
        Assert.True(friends.All(f => !f.expanded && !f.m_animator.GetBool("showName") && f.transform.localPosition.x == 0f));
        Assert.True(friends[0].plusIcon.activeSelf);
    }

    /// <summary>
    /// Builds a friend switched off, so its fields and children are set before its components wake.
    /// Avatar must be child 0 with Name under it, because the name check reads it that way.
    /// </summary>
    FBFriend Friend(string name)
    {
        GameObject go = MapScene.Child(m_scene.Root.transform, name);
        go.SetActive(false);
        FBFriend friend = go.AddComponent<FBFriend>();
        friend.fbName = name;
        friend.progress = 2;
        GameObject avatar = MapScene.Child(go.transform, "Avatar");
        avatar.AddComponent<MeshRenderer>();
        MapScene.Text(avatar.transform, "Name");
        friend.plusIcon = MapScene.Child(go.transform, "Plus");
        friend.friendBtn = MapScene.Button<uiButton>(go.transform, "Button");
        go.AddComponent<Animator>();
        go.SetActive(true);
        return friend;
    }
}
