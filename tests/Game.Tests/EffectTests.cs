/*
 * Tests visual effect and helper components, each built with Make under a root that holds an event
 * manager and an instance manager. Gem effects are checked through renderer and animator state,
 * pooled instances through activation and particle emission, and the board cell through a pool
 * manager with one hole prefab. The scroll window is driven by simulated pointer input over frames
 * and then left to glide. Smaller utilities follow: the MD5 helper, a material flag, a debug-only
 * object, a settings singleton, and prefab link, hide-flag and wrapper helpers, the last reached
 * partly through reflection.
 */
using System.Linq;
using System.Reflection;
using Briteto;
using PrefabEvolution;
using UnityEngine;
using Xunit;

public class EffectTests : SceneTest
{
    readonly EventManager m_events;

    public EffectTests()
    {
        m_events = MapScene.Add<EventManager>(m_root.transform, "EventManager");
        MapScene.Add<InstanceManager>(m_root.transform, "InstanceManager");
    }

    /// <summary>
    /// Builds a ColourSetter with one mesh renderer as its only renderer, so tests can read that
    /// renderer's material colour.
    /// </summary>
    static ColourSetter Effect(Transform parent, string name)
    {
        ColourSetter effect = MapScene.Add<ColourSetter>(parent, name);
        effect.m_renderers = new Renderer[] { effect.gameObject.AddComponent<MeshRenderer>() };
        return effect;
    }

    [Fact]
    public void AGemExplodesInItsColourAndHidesWhilePaused()
    {
        // Two debris effects, each with its own animator, are all renderers off until a colour is
        // set.
        GemExplode gem = Make<GemExplode>("Explode", g =>
        {
            g.explodeEffect = new[] { Effect(g.transform, "Debris0"), Effect(g.transform, "Debris1") };
            g.explodeAnimator = g.explodeEffect.Select(e => e.gameObject.AddComponent<Animator>()).ToArray();
            g.poolObject = g.gameObject.AddComponent<PoolObject>();
        });
        Renderer[] renderers = gem.explodeEffect.Select(e => e.m_renderers[0]).ToArray();
        Assert.All(renderers, r => Assert.False(r.enabled));

        // SetGemColour plays exactly one of the two debris effects, and which one is not fixed.
        // The test finds it as the enabled animator and checks that its renderer alone is on and
        // red.
        gem.SetGemColour(Color.red);
        int played = System.Array.FindIndex(gem.explodeAnimator, a => a.enabled);
        Assert.Equal("Debris", gem.explodeAnimator[played].currentState);
        Assert.Equal(Color.red, renderers[played].material.color);
        Assert.Single(renderers, r => r.enabled);

        // The pause handler hides the playing debris only while the pool object is marked active;
        // GameUnPaused shows it again.
        gem.poolObject.m_isActive = true;
        Host.Step();
        m_events.AddEvent(new BaseEvent(eEvent.GamePaused));
        Host.Step();
        Assert.False(renderers[played].enabled);
        m_events.AddEvent(new BaseEvent(eEvent.GameUnPaused));
        Host.Step();
        Assert.True(renderers[played].enabled);

        gem.Disable();
        Assert.All(renderers, r => Assert.False(r.enabled));
    }

    [Fact]
    public void ShimmerAndShockwaveSwitchTheirParts()
    {
        GemShimmer shimmer = Make<GemShimmer>("Shimmer", s =>
        {
            s.shimmer0 = MapScene.Sprite<tk2dSprite>(s.transform, "0");
            s.shimmer1 = MapScene.Sprite<tk2dSprite>(s.transform, "1");
            s.shimmer2 = MapScene.Sprite<tk2dSprite>(s.transform, "2");
            s.animator = s.gameObject.AddComponent<Animator>();
        });
        Renderer[] sprites = { shimmer.shimmer0.GetComponent<Renderer>(), shimmer.shimmer1.GetComponent<Renderer>(), shimmer.shimmer2.GetComponent<Renderer>() };
        Assert.False(shimmer.animator.enabled || sprites.Any(r => r.enabled));
        shimmer.SetActive(true);
        Assert.True(shimmer.animator.enabled && sprites.All(r => r.enabled));

        GemShockwave wave = Make<GemShockwave>("Shockwave", w =>
        {
            w.m_horizontal = new[] { MapScene.Child(w.transform, "H") };
            w.m_vertical = new[] { MapScene.Child(w.transform, "V") };
        });
        // Horizontal shows only the horizontal parts, Verical only the vertical parts, and Cross
        // shows both.
        wave.SetMode(GemShockwave.Mode.Horizontal);
        Assert.True(wave.m_horizontal[0].activeSelf && !wave.m_vertical[0].activeSelf);
        wave.SetMode(GemShockwave.Mode.Verical);
        Assert.True(!wave.m_horizontal[0].activeSelf && wave.m_vertical[0].activeSelf);
        wave.SetMode(GemShockwave.Mode.Cross);
        Assert.True(wave.m_horizontal[0].activeSelf && wave.m_vertical[0].activeSelf);
    }

    [Fact]
    public void InstancesSwitchThroughParticlesOrActivation()
    {
        // An instance with particle systems, one on the root and one on a child, plus an
        // EffectReturn component.
        InstanceObject particles = Make<InstanceObject>("Sparks", i =>
        {
            i.gameObject.AddComponent<ParticleSystem>();
            i.gameObject.AddComponent<EffectReturn>();
            MapScene.Add<ParticleSystem>(i.transform, "Trail");
        });
        ParticleSystem[] systems = particles.GetComponentsInChildren<ParticleSystem>();
        // Active(false) keeps the GameObject active but stops emission and playback on every
        // system, child included, and disables EffectReturn. Active(true) turns all of them back
        // on.
        particles.Active(false);
        Assert.True(particles.gameObject.activeSelf);
        Assert.All(systems, p => Assert.False(p.enableEmission || p.isPlaying));
        Assert.False(particles.GetComponent<EffectReturn>().enabled);
        particles.Active(true);
        Assert.All(systems, p => Assert.True(p.enableEmission && p.isPlaying));
        Assert.True(particles.GetComponent<EffectReturn>().enabled);

        // An instance with a Unit exposes it, and returning it deactivates its GameObject.
        InstanceObject unit = Make<InstanceObject>("Unit", i => i.gameObject.AddComponent<Unit>());
        Assert.NotNull(unit.Unit);
        unit.ReturnInstanceObject();
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void ABoardCellTakesHoleArtOnce()
    {
        // The pool has one prefab named "BoardHole", kept inactive so only hole art taken from the
        // pool is visible.
        PoolManager pool = Make<PoolManager>("Pool", p => p.m_prefabs = new[] { MapScene.Child(p.transform, "BoardHole") });
        pool.m_prefabs[0].SetActive(false);

        // A zone built as a hole gets active art right away; a plain cell has none until SetHole.
        BoardZone hole = new BoardZone(0, 0, true);
        Assert.True(hole.holeArt.activeSelf);
        BoardZone cell = new BoardZone(0, 1);
        Assert.Null(cell.holeArt);
        cell.SetHole(true);
        GameObject art = cell.holeArt;
        // A second SetHole(true) keeps the art from the first, and that art is a separate object
        // from the other zone's.
        cell.SetHole(true);
        Assert.Same(art, cell.holeArt);
        Assert.NotSame(hole.holeArt, art);

        // Release deactivates the art and returns it to the pool, so the next Get for "BoardHole"
        // hands back the same object.
        cell.Release();
        Assert.False(art.activeSelf);
        Assert.Same(art, pool.Get("BoardHole"));
    }

    [Fact]
    public void AScrollableWindowDragsGlidesAndClamps()
    {
        GameObject camera = MapScene.Child(m_root.transform, "Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<tk2dCamera>();
        // The content is 10 units wide inside a 4-unit window, which spans -2 to 2. It starts at x
        // 3, so its left edge is 3 − 5 = −2, the window's left edge.
        UIScrollableWindow window = Make<UIScrollableWindow>("Window", w =>
        {
            w.gameObject.AddComponent<tk2dUIItem>();
            w.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 2, 1);
            GameObject content = MapScene.Child(w.transform, "Content");
            content.AddComponent<BoxCollider>().size = new Vector3(10, 2, 1);
            MapScene.Child(content.transform, "A").transform.localPosition = new Vector3(-4, 0, 0);
            MapScene.Child(content.transform, "B").transform.localPosition = new Vector3(1, 0, 0);
        });
        Transform content = window.transform.GetChild(0);
        tk2dUIItem item = window.GetComponent<tk2dUIItem>();
        Assert.Equal(3f, content.position.x, 3);

        // A press that moves less than 0.1 inch (16 pixels at 160 dpi) is still a click.
        Input.SetPointer(new Vector3(512, 384, 0), true);
        item.Press();
        Input.SetPointer(new Vector3(502, 384, 0), true);
        Host.Step();
        Assert.True(window.allowRegisterClick);
        Assert.Equal(3f, content.position.x, 3);

        // Ten steps of 20 pixels to the left pass the click threshold, so the press stops counting
        // as a click and the content follows left.
        for (int i = 1; i <= 10; i++)
        {
            Input.SetPointer(new Vector3(502 - 20 * i, 384, 0), true);
            Host.Step();
        }
        Assert.False(window.allowRegisterClick);
        float released = content.position.x;
        Assert.True(released < 2f);
        // After release the content keeps gliding more than half a unit further, then stops:
        // another half second changes x by less than 0.01.
        item.Release();
        Host.Run(3f);
        Assert.True(content.position.x < released - 0.5f);
        float resting = content.position.x;
        Host.Run(0.5f);
        Assert.Equal(resting, content.position.x, 2);

        // Twenty steps of 50 pixels to the right pull the content past its start. One second after
        // release it is back at exactly x 3, the left-aligned limit.
        item.Press();
        for (int i = 1; i <= 20; i++)
        {
            Input.SetPointer(new Vector3(302 + 50 * i, 384, 0), true);
            Host.Step();
        }
        item.Release();
        Host.Run(1f);
        Assert.Equal(3f, content.position.x, 3);

        // B sits at local x 1 in the content, so centring on it sets the content's local x to -1.
        window.CenterOnItem("B");
        Assert.Equal(-1f, content.localPosition.x);
    }

    [Fact]
    public void SmallPartsDoTheirOneThing()
    {
        // Md5Sum returns the digest as a lowercase hex string; the empty string is hashed as well.
        Assert.Equal("5d41402abc4b2a76b9719d911017c592", MD5Wrapper.Md5Sum("hello"));
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Wrapper.Md5Sum(""));

        GameObject target = MapScene.Child(m_root.transform, "Target");
        target.AddComponent<MeshRenderer>();
        // MakeWhite sets the target material's _White property to 1.
        Make<MakeWhite>("MakeWhite", m => m.makeWhite = target);
        Assert.Equal(1f, target.GetComponent<Renderer>().material.GetFloat("_White"));

        // The debug-only object survives in a debug build. With isDebugBuild set false, a new one
        // is destroyed, so its gameObject tests false under Unity's bool conversion.
        EditorGameObject kept = Make<EditorGameObject>("DebugOnly", e => { });
        Assert.True(kept.gameObject);
        Debug.isDebugBuild = false;
        EditorGameObject removed = Make<EditorGameObject>("DebugOnly", e => { });
        Assert.False(removed.gameObject);

        // The settings component registers itself as Instance, and the value set during setup is
        // the one read back.
        ImpulseAdvertisementSettings settings = Make<ImpulseAdvertisementSettings>("Impulse", s => s.m_chanceToAppearGemboard = 25);
        Assert.Same(settings, ImpulseAdvertisementSettings.Instance);
        Assert.Equal(25, ImpulseAdvertisementSettings.Instance.m_chanceToAppearGemboard);
    }

    [Fact]
    public void PrefabEvolutionKeepsLinksOnlyInTheEditor()
    {
        // Outside the editor, Links and Modifications stay null; with isEditor set true, Links is
        // filled in.
        EvolvePrefab built = Make<EvolvePrefab>("Built", p => MapScene.Child(p.transform, "Inner"));
        Assert.Null(built.Links);
        Assert.Null(built.Modifications);
        Application.isEditor = true;
        EvolvePrefab edited = Make<EvolvePrefab>("Edited", p => MapScene.Child(p.transform, "Inner"));
        Assert.NotNull(edited.Links);
        GameObject inner = edited.transform.GetChild(0).gameObject;
        // HideInternals and ShowInternals are private, so they are invoked by reflection. Hiding
        // sets HideInHierarchy on the inner child. Showing clears that flag but keeps NotEditable,
        // which was set in between.
        typeof(EvolvePrefab).GetMethod("HideInternals", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(edited, null);
        Assert.Equal(HideFlags.HideInHierarchy, inner.hideFlags);
        inner.HideFlagsSet(HideFlags.NotEditable, true);
        typeof(EvolvePrefab).GetMethod("ShowInternals", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(edited, null);
        Assert.Equal(HideFlags.NotEditable, inner.hideFlags);

        // The expanded state is kept in a static dictionary keyed by Id. The dictionary is cleared
        // first, so Id 9 starts expanded, and collapsing one group is seen by a new group with the
        // same Id.
        ExposedPropertyGroup.expandedDict.Clear();
        ExposedPropertyGroup group = new ExposedPropertyGroup { Id = 9 };
        Assert.True(group.Expanded);
        group.Expanded = false;
        Assert.False(new ExposedPropertyGroup { Id = 9 }.Expanded);

        // Setting m_IsActive on the wrapper deactivates the wrapped GameObject.
        GameObjectWrapper wrapper = new GameObjectWrapper(inner);
        wrapper.m_IsActive = false;
        Assert.False(inner.activeSelf);
    }
}
