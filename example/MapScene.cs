/*
 * Builds the battle map entirely in code. Build creates the managers, pooled prefabs, one map
 * button per battle and the inspect popup below a root kept inactive, and fills their fields. It
 * then lets an optional callback adjust the scene and only afterwards activates the root, so no
 * component starts before the wiring is done. Small helpers that create a named child and attach
 * components are combined into the larger pieces. Tap plays a press and a release one frame apart.
 */
using System;
using System.Collections.Generic;
using Briteto;
using UnityEngine;

/// <summary>
/// The battle map as a scene would hold it. Every object is made below an inactive root with its fields
/// set, then the root is activated, so the engine stand-in wakes the components in order. Prefabs wait
/// below an inactive holder, as assets would.
/// </summary>
public class MapScene
{
    /// <summary>
    /// Root owns the whole tree; Prefabs holds the pool templates and stays inactive; MapCamera
    /// only gets a Camera component.
    /// </summary>
    public GameObject Root, Prefabs, MapCamera;
    public EventManager Events;
    public GameManager Game;
    public User User;
    public BattleManager Battles;
    public PoolManager Pool;
    public ScreenManager Screens;
    public ScreenMap Map;
    public uiBattleInspect Inspect;
    /// <summary>
    /// One button per battle, in the same order as Battles.battles.
    /// </summary>
    public uiBattleButton[] Nodes;

    /// <summary>A Complete battle, an Unlocked one with two objectives and two rules, and a Locked gate.</summary>
    public static List<Battle> ExampleBattles()
    {
        // A new list with new Battle objects is made on each call, so changes made while one scene
        // runs do not carry over into the next Build.
        return new List<Battle>
        {
            new Battle { m_id = 1, m_progression = Battle.Flag.Complete, m_useTime = true,
                         m_objectives = new[] { new Objective { m_complete = true, m_icon = "Objective_Win" } } },
            new Battle { m_id = 2, m_progression = Battle.Flag.Unlocked, m_newlyUnlocked = true, m_directionChanger = true,
                         m_rounds = new[] { new BattleRound { m_pBomb = 0.1f } },
                         m_objectives = new[] { new Objective { m_icon = "Objective_Kill" }, new Objective { m_icon = "Objective_Survive" } } },
            new Battle { m_id = 3, m_isGate = true, m_requiredStars = 5, m_progression = Battle.Flag.Locked },
        };
    }

    /// <summary>
    /// A null battles list falls back to the example battles. An empty list stays empty and gives
    /// zero nodes.
    /// </summary>
    public static MapScene Build(List<Battle> battles = null, Action<MapScene> beforeActivation = null)
    {
        MapScene scene = new MapScene();
        scene.Root = new GameObject("Scene");
        // Deactivating the root first keeps every object created below it inactive in the
        // hierarchy, so their Awake methods wait until the root is activated at the end.
        scene.Root.SetActive(false);
        Transform root = scene.Root.transform;
        scene.Prefabs = Child(root, "Prefabs");
        // Prefabs stays inactive after the root is activated, so the template objects' scripts
        // never start.
        scene.Prefabs.SetActive(false);

        scene.Events = Add<EventManager>(root, "EventManager");
        scene.Game = Add<GameManager>(root, "GameManager");
        scene.Game.m_playerInfo.m_medallionParent = Child(root, "MedallionDisplay");
        scene.User = Add<User>(root, "User");
        // With the example battles, the gate needs 5 stars, one more than the 4 set here, so it
        // stays out of reach.
        scene.User.m_selectedHero = UnitClass.Archer;
        // Hero levels are indexed by the enum's integer value.
        scene.User.m_heroLevels[(int)UnitClass.Archer] = 3;
        scene.User.m_stars = 4;
        scene.Battles = Add<BattleManager>(root, "BattleManager");
        // Only null is replaced; the same list object is shared with the caller.
        scene.Battles.battles = battles ?? ExampleBattles();
        Add<LocalisationManager>(root, "LocalisationManager");
        Add<CoroutineManager>(root, "CoroutineManager");
        scene.Screens = Add<ScreenManager>(root, "ScreenManager");
        // inputBlocker is a non-public instance field, so it is set by reflection. If the field
        // were renamed, GetField would return null and SetValue would throw a
        // NullReferenceException.
        typeof(ScreenManager).GetField("inputBlocker", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(scene.Screens, Child(root, "InputBlocker"));
        scene.Pool = Add<PoolManager>(root, "PoolManager");
        Transform prefabs = scene.Prefabs.transform;
        // The order of this list becomes the order of PoolManager.m_prefabs; the hero models are
        // appended after these eight entries.
        List<GameObject> pooled = new List<GameObject>
        {
            NodePrefab<MapNode>(prefabs, "MapNode_TrollCamp"),
            NodePrefab<MapNode_HumanCamp>(prefabs, "MapNode_HumanCamp"),
            NodePrefab<MapNode_Gate>(prefabs, "MapNode_Gate"),
            NodePrefab<MapNode>(prefabs, "MapNode_Prison"),
            Child(prefabs, "Effect_GodRaysCombined"),
            Add<ChatBubble>(prefabs, "ChatBubbleMap").gameObject,
            Add<PoolObject>(prefabs, "Coin_Medallion").gameObject,
            Add<PoolObject>(prefabs, "Coin_Gold").gameObject,
        };
        // One model is made per hero class, named from the enum value; UnitClass.Archer, for
        // example, gives "Unit_Archer".
        foreach (UnitClass hero in uiBattleButton.m_heroClasses)
        {
            Skeleton model = Add<Skeleton>(prefabs, "Unit_" + hero);
            model.gameObject.AddComponent<BoxCollider>();
            model.m_chatPivot = Child(model.transform, "ChatPivot").transform;
            model.m_sprites = new[] { Add<SpriteRenderer>(model.transform, "Body") };
            pooled.Add(model.gameObject);
        }
        // ToArray is taken only after the hero models are added, so they are included in the
        // pool's prefab array.
        scene.Pool.m_prefabs = pooled.ToArray();
        scene.MapCamera = Child(root, "tk2dMapCamera");
        scene.MapCamera.AddComponent<Camera>();

        scene.Map = Add<ScreenMap>(root, "ScreenMap");
        // Battle i is placed at local x = 4 * i, so the three example battles sit at 0, 4 and 8.
        scene.Nodes = new uiBattleButton[scene.Battles.battles.Count];
        for (int i = 0; i < scene.Nodes.Length; i++)
            scene.Nodes[i] = Node(scene.Map.transform, scene.Battles.battles[i], new Vector3(4f * i, 0f, 0f));
        scene.Map.m_nodes = scene.Nodes;
        // The prefabs transform is passed in so that the game-mode icon template is created below
        // the inactive holder.
        scene.Inspect = InspectPopup(root, scene.Prefabs.transform);

        // Runs while the root is still inactive, so anything the callback changes is in place
        // before any component wakes.
        if (beforeActivation != null) beforeActivation(scene);
        scene.Root.SetActive(true);
        return scene;
    }

    /// <summary>A finger down on the item for one frame, then up: the engine sees the press first.</summary>
    public static void Tap(tk2dUIItem item)
    {
        // Puts the pointer down at the origin and presses the item, then steps one frame while the
        // item is still held before releasing both.
        Input.SetPointer(Vector3.zero, true);
        item.Press();
        Host.Step();
        item.Release();
        Input.SetPointer(Vector3.zero, false);
    }

    public static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        // Passing false to SetParent keeps the local position at zero under the parent, instead of
        // preserving the world position.
        go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    public static T Sprite<T>(Transform parent, string name, string sprite = null) where T : tk2dBaseSprite
    {
        T s = Add<T>(parent, name);
        // A null sprite name leaves the component's default sprite untouched.
        if (sprite != null) s.SetSprite(sprite);
        return s;
    }

    public static tk2dTextMesh Text(Transform parent, string name)
    {
        return Add<tk2dTextMesh>(parent, name);
    }

    public static DropShadowText ShadowText(Transform parent, string name)
    {
        DropShadowText text = Add<DropShadowText>(parent, name);
        // The shadow text gets two text meshes below it, one for the text and one for its shadow.
        text.m_textMesh = Text(text.transform, "Text");
        text.m_shadowMesh = Text(text.transform, "Shadow");
        return text;
    }

    /// <summary>A touchable button: its item, collider, script and a sprite below it.</summary>
    public static T Button<T>(Transform parent, string name) where T : Component
    {
        GameObject go = Child(parent, name);
        go.AddComponent<tk2dUIItem>();
        go.AddComponent<BoxCollider>();
        // The sprite name is the button name plus "Idle"; "Start", for example, gives "StartIdle".
        Sprite<tk2dSprite>(go.transform, "Sprite", name + "Idle");
        return go.AddComponent<T>();
    }

    /// <summary>
    /// T is MapNode or one of its subclasses. All nodes share the art, flag, highlight, hero holder
    /// and star-burst children, and the gate and human camp types add their own parts through the
    /// type checks below.
    /// </summary>
    static GameObject NodePrefab<T>(Transform parent, string name) where T : MapNode
    {
        GameObject go = Child(parent, name);
        go.AddComponent<tk2dUITweenItem>();
        T node = go.AddComponent<T>();
        tk2dSprite art = Sprite<tk2dSprite>(go.transform, "Art", name);
        // The art sprite, named after the prefab, supplies the node's only renderer.
        node.m_renderers = new Renderer[] { art.GetComponent<Renderer>() };
        node.m_flagSprites = new[] { Sprite<tk2dSprite>(go.transform, "Flag", "Flag") };
        node.m_selectHighlight = new[] { Child(go.transform, "Highlight") };
        // The highlight and the star burst start hidden.
        node.m_selectHighlight[0].SetActive(false);
        node.m_prisonHeroHolder = Child(go.transform, "HeroHolder").transform;
        Child(go.transform, "Effect_StarBurst").SetActive(false);
        if (node is MapNode_Gate gate)
        {
            gate.m_cost = Text(go.transform, "Cost");
            gate.m_gateLockedSprite = Child(go.transform, "Locked");
            gate.m_gateLockedSelectedSprite = Child(go.transform, "LockedSelected");
            // Of the two lock sprites, only the plain locked one starts visible.
            gate.m_gateLockedSelectedSprite.SetActive(false);
            gate.m_gateLockedFlags = new[] { Child(go.transform, "LockedFlag") };
            gate.m_gateUnlockedFlags = new[] { Child(go.transform, "UnlockedFlag") };
        }
        if (node is MapNode_HumanCamp camp)
            camp.m_tentSprite = Sprite<tk2dSprite>(go.transform, "Tent", "MapHumanCamp_Red");
        return go;
    }

    static uiBattleButton Node(Transform parent, Battle battle, Vector3 position)
    {
        // The node's name comes from the battle id; battle 2, for example, gives "Node_2".
        uiBattleButton node = Button<uiBattleButton>(parent, "Node_" + battle.m_id);
        node.transform.localPosition = position;
        // The battle is stored through the BattleComponent on the button's object, which Program
        // reads back as m_battle.
        node.GetComponent<BattleComponent>().m_battle = battle;
        node.m_starContainer = Child(node.transform, "Stars");
        // Three star sprites, Star0 to Star2, all start with the idle star sprite.
        node.m_stars = new tk2dSprite[3];
        for (int i = 0; i < node.m_stars.Length; i++)
            node.m_stars[i] = Sprite<tk2dSprite>(node.m_starContainer.transform, "Star" + i, "MapNode_Star_Idle");
        uiBattleButtonConnection path = Add<uiBattleButtonConnection>(node.transform, "Path");
        path.m_path = Sprite<tk2dSprite>(path.transform, "Dots", "DotLineMap/1");
        // Each node gets exactly one path connection, drawn with the dots sprite.
        node.m_connections = new[] { path };
        return node;
    }

    static uiBattleInspect InspectPopup(Transform parent, Transform prefabs)
    {
        // The popup's parts sit below a Content object, which also carries the Animator. Program
        // reads whether the popup is open from the active state of Content.
        uiBattleInspect inspect = Add<uiBattleInspect>(parent, "BattleInspect");
        GameObject content = Child(inspect.transform, "Content");
        inspect.m_content = content;
        inspect.m_animator = content.AddComponent<Animator>();
        Transform c = content.transform;
        inspect.m_start = Button<uiButton>(c, "Start");
        inspect.m_back = Button<uiButton>(c, "Back");
        inspect.m_unlock = Button<uiButton>(c, "Unlock");
        inspect.m_fadeBtn = Button<uiButton>(c, "Fade");
        inspect.m_title = ShadowText(c, "Title");
        inspect.m_heroTitle = ShadowText(c, "HeroTitle");
        inspect.m_heroBtnsParent = Child(c, "Heroes");
        inspect.m_heroButtons = new[] { Button<uiHeroButton>(inspect.m_heroBtnsParent.transform, "Hero0") };
        inspect.m_starsParent = Child(c, "Stars");
        inspect.m_starText = ShadowText(inspect.m_starsParent.transform, "StarText");
        inspect.m_objectivesParent = Child(c, "Objectives");
        // There are three objective slots, each with an icon, a star and a text. Program fills
        // only as many as the inspected battle has objectives, so battle 2 uses two of them.
        inspect.m_objectives = new UIObjective[3];
        for (int i = 0; i < inspect.m_objectives.Length; i++)
        {
            Transform slot = Child(inspect.m_objectivesParent.transform, "Objective" + i).transform;
            inspect.m_objectives[i] = new UIObjective
            {
                m_icon = Sprite<tk2dSprite>(slot, "Icon"),
                m_star = Sprite<tk2dSprite>(slot, "Star"),
                m_text = Text(slot, "Text"),
            };
        }

        BattleInspectGameModeHolder holder = Add<BattleInspectGameModeHolder>(c, "GameModes");
        // The game-mode icon template is a touchable sprite with a tooltip, made below the prefabs
        // holder so it stays inactive.
        GameObject icon = Child(prefabs, "GameModeIcon");
        icon.AddComponent<tk2dUIItem>();
        icon.AddComponent<BoxCollider>();
        icon.AddComponent<tk2dSprite>();
        icon.AddComponent<uiButtonTooltip>();
        holder.m_gameModePrefab = icon;
        holder.m_tooltipDisplayAnchor = Child(c, "TooltipAnchor").transform;
        // The tooltip anchor sits 3 units above the popup content's origin.
        holder.m_tooltipDisplayAnchor.localPosition = new Vector3(0f, 3f, 0f);
        inspect.m_gameModeHolder = holder;
        return inspect;
    }
}
