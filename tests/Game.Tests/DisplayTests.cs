/*
 * Tests display components one at a time under the shared test root: value bars and their fade,
 * the boss bar, the depth-mask bar, the drag slider, the screen tracker, the pause menu
 * objectives, localised text and attribute displays. The constructor adds the event manager, user
 * and localisation manager that these components look up. Make builds each component with a setup
 * callback that fills its fields. Most state changes come from direct calls or from events handled
 * on Host.Step; fades and delays are checked after Host.Run.
 */
using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;

public class DisplayTests : SceneTest
{
    /// <summary>
    /// Listener id used for the audio event reads in the attribute test.
    /// </summary>
    const int Listener = -13;
    readonly EventManager m_events;
    readonly User m_user;

    public DisplayTests()
    {
        m_events = MapScene.Add<EventManager>(m_root.transform, "EventManager");
        m_user = MapScene.Add<User>(m_root.transform, "User");
        MapScene.Add<LocalisationManager>(m_root.transform, "LocalisationManager");
    }

    /// <summary>
    /// Gives a bar a 200 by 20 sliced value sprite, a value text and a frame sprite. The frame is
    /// added last, so it is the last sprite GetComponentsInChildren returns, which the boss bar
    /// test relies on.
    /// </summary>
    static void Bar(ValueBar bar)
    {
        bar.m_barValue = MapScene.Sprite<tk2dSlicedSprite>(bar.transform, "Value").gameObject;
        bar.m_barValue.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(200, 20);
        bar.m_valueText = MapScene.Text(bar.transform, "Text");
        MapScene.Sprite<tk2dSprite>(bar.transform, "Frame");
    }

    /// <summary>
    /// Fully shown means the sprite component and its renderer are both on and alpha has reached 1.
    /// </summary>
    static bool Shown(tk2dBaseSprite sprite)
    {
        return sprite.enabled && sprite.GetComponent<Renderer>().enabled && sprite.color.a >= 1f;
    }

    /// <summary>
    /// With a maximum of 120 the full width is 200. So 30 gives 30/120 × 200 = 50 units of width.
    /// </summary>
    [Fact]
    public void AValueBarShowsItsShare()
    {
        ValueBar bar = Make<ValueBar>("Bar", Bar);
        tk2dSlicedSprite value = bar.m_slicedSpriteValue;
        bar.Initialise(120);
        Assert.Equal(200f, value.dimensions.x);
        bar.SetNewValue(30);
        Assert.Equal(50f, value.dimensions.x);
        // A value of 0.2 displays as "1", not "0".
        bar.SetNewValue(0.2f);
        Assert.Equal("1", bar.m_valueText.text);
        // A negative value hides the value sprite and shows "0". Setting 500 afterwards reappears
        // the sprite and caps the value at the maximum of 120.
        bar.SetNewValue(-5);
        Assert.False(value.gameObject.activeSelf);
        Assert.Equal("0", bar.m_valueText.text);
        bar.SetNewValue(500);
        Assert.True(value.gameObject.activeSelf);
        Assert.Equal(120f, bar.CurrentValue);

        // Hiding without a duration turns off every sprite and renderer at once; showing again
        // brings each back to full alpha.
        bar.SetVisible(false);
        Assert.All(bar.GetComponentsInChildren<tk2dBaseSprite>(), s => Assert.False(s.enabled || s.GetComponent<Renderer>().enabled));
        bar.SetVisible(true);
        Assert.All(bar.GetComponentsInChildren<tk2dBaseSprite>(), s => Assert.True(Shown(s)));
    }

    /// <summary>
    /// With a 0.5 second fade, 0.7 seconds is enough for the fade out to finish. By then every
    /// sprite and renderer is off and alpha is at or below zero; the fade in reverses this.
    /// </summary>
    [Fact]
    public void AFadeOutEndsWithTheSpritesOff()
    {
        ValueBar bar = Make<ValueBar>("Bar", Bar);
        tk2dBaseSprite[] sprites = bar.GetComponentsInChildren<tk2dBaseSprite>();
        bar.SetVisible(false, 0.5f);
        Host.Run(0.7f);
        Assert.All(sprites, s => Assert.False(s.enabled || s.GetComponent<Renderer>().enabled));
        Assert.All(sprites, s => Assert.True(s.color.a <= 0f));

        bar.SetVisible(true, 0.5f);
        Host.Run(0.7f);
        Assert.All(sprites, s => Assert.True(Shown(s)));
    }

    /// <summary>
    /// The frame is the last sprite under the bar. BattleUIHide hides it, WarEnd leaves it hidden,
    /// and WarStart shows it fully.
    /// </summary>
    [Fact]
    public void TheBossBarHidesAndShowsWithTheBattle()
    {
        BossHealthBar bar = Make<BossHealthBar>("Boss", Bar);
        tk2dBaseSprite frame = bar.GetComponentsInChildren<tk2dBaseSprite>().Last();
        m_events.AddEvent(new BaseEvent(eEvent.BattleUIHide));
        Host.Step();
        Assert.False(frame.enabled);
        m_events.AddEvent(new EventGameState(EventGameState.eGameState.WarEnd));
        Host.Step();
        Assert.False(frame.enabled);
        m_events.AddEvent(new EventGameState(EventGameState.eGameState.WarStart));
        Host.Step();
        Assert.True(Shown(frame));
    }

    /// <summary>
    /// A value of 25 out of 100 builds the mask 2.85 wide on x, and the text shows "25".
    /// </summary>
    [Fact]
    public void ADepthMaskCoversTheEmptyShare()
    {
        ValueBarDepthMask bar = Make<ValueBarDepthMask>("Mask", b =>
        {
            b.m_depthMask = MapScene.Add<tk2dUIMask>(b.transform, "DepthMask");
            b.m_valueText = MapScene.Text(b.transform, "Text");
        });
        bar.Initialise(100);
        bar.SetNewValue(25);
        Assert.Equal(2.85f, bar.m_depthMask.builtSize.x, 3);
        Assert.Equal("25", bar.m_valueText.text);
    }

    /// <summary>
    /// The slider is 4 units wide and centred on screen, so its left and right edges are 2 units
    /// either side of centre. A pointer one unit left of centre reads 25, one unit right reads 75,
    /// and 1.99 units right reads exactly 100.
    /// </summary>
    [Fact]
    public void ASliderFollowsTheDraggingTouch()
    {
        GameObject camera = MapScene.Child(m_root.transform, "Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        ValueBarSlider slider = Make<ValueBarSlider>("Slider", s =>
        {
            Bar(s);
            s.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 1, 1);
            s.m_tk2dUIItem = s.gameObject.AddComponent<tk2dUIItem>();
        });
        // Taken as the screen pixels per world unit for this camera, so pointer offsets below are
        // whole or fractional units from the slider centre.
        float pixelsPerUnit = Screen.height / 10f;

        // With no touch the mouse drives the drag.
        slider.m_tk2dUIItem.Press();
        Input.SetPointer(new Vector3(Screen.width / 2f - pixelsPerUnit, Screen.height / 2f, 0f), true);
        Host.Step();
        Assert.Equal(25f, slider.CurrentValue, 2);
        Input.SetTouch(new Vector2(Screen.width / 2f + pixelsPerUnit, Screen.height / 2f));
        Host.Step();
        Assert.Equal(75f, slider.CurrentValue, 2);
        Input.SetTouch(new Vector2(Screen.width / 2f + 1.99f * pixelsPerUnit, Screen.height / 2f));
        Host.Step();
        Assert.Equal(100f, slider.CurrentValue);

        // Once released, the slider ignores further touches and keeps 100.
        slider.m_tk2dUIItem.Release();
        Input.SetTouch(new Vector2(Screen.width / 2f, Screen.height / 2f));
        Host.Step();
        Assert.Equal(100f, slider.CurrentValue);
    }

    [Fact]
    public void TheScreenManagerTracksEachOpenScreen()
    {
        GameObject blocker = MapScene.Child(m_root.transform, "Blocker");
        // inputBlocker is a private field, so it is set by reflection before the manager starts.
        ScreenManager screens = Make<ScreenManager>("Screens", s =>
            typeof(ScreenManager).GetField("inputBlocker", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(s, blocker));
        Host.Step();

        // One Opened event per screen kind, all handled in one step, sets every active flag.
        m_events.AddEvent(new EventOptionsAction(uiEventAction.Opened));
        m_events.AddEvent(new BaseEvent(eEvent.ImpulseAdPopup));
        m_events.AddEvent(new EventInspectBattle(null, uiEventAction.Opened));
        m_events.AddEvent(new EventReviveHero(UnitClass.Archer, uiEventAction.Opened));
        m_events.AddEvent(new EventFragmentEquipPopup(uiEventAction.Opened));
        m_events.AddEvent(new EventSpellEquipPopup(uiEventAction.Opened));
        m_events.AddEvent(new EventCashShop(uiEventAction.Opened));
        Host.Step();
        Assert.True(screens.OptionsActive && screens.ImpulseAdActive && screens.BattleInspectActive && screens.ReviveHeroActive
                    && screens.FragmentEquipMenuActive && screens.SpellEquipMenuActive && screens.ShopActive);

        // For battle inspection, Accepted closes the screen just as Closed does. A second Closed
        // for the cash shop leaves it closed. Options and revive hero, which got no closing event,
        // stay open.
        m_events.AddEvent(new EventInspectBattle(null, uiEventAction.Accepted));
        m_events.AddEvent(new BaseEvent(eEvent.ImpulseAdPopupClosed));
        m_events.AddEvent(new EventCashShop(uiEventAction.Closed));
        m_events.AddEvent(new EventCashShop(uiEventAction.Closed));
        Host.Step();
        Assert.False(screens.BattleInspectActive || screens.ImpulseAdActive || screens.ShopActive);
        Assert.True(screens.OptionsActive && screens.ReviveHeroActive);

        screens.BlockInput(true);
        Assert.True(blocker.activeSelf);
        screens.BlockInput(false);
        Assert.False(blocker.activeSelf);
    }

    /// <summary>
    /// Reads objectives from the user's current battle. The second objective is marked complete
    /// before the menu is built, so it is shown differently from the first.
    /// </summary>
    [Fact]
    public void ThePauseMenuShowsTheCurrentObjectives()
    {
        Host.Step();
        m_user.m_currentBattle = MapScene.ExampleBattles()[1];
        m_user.m_currentBattle.m_objectives[1].m_complete = true;
        UpdatePauseMenuObjectives menu = Make<UpdatePauseMenuObjectives>("Pause", m =>
        {
            m.m_objectivePanel = MapScene.Child(m.transform, "Panel");
            m.m_objectives = Enumerable.Range(0, 2).Select(i => new UIObjective
            {
                m_icon = MapScene.Sprite<tk2dSprite>(m.transform, "Icon"),
                m_star = MapScene.Sprite<tk2dSprite>(m.transform, "Star"),
                m_text = MapScene.Text(m.transform, "Text"),
            }).ToArray();
        });
        Assert.Equal("Defeat 20 trolls", menu.m_objectives[0].m_text.text);
        // An incomplete objective's text is white at half alpha; a complete one is yellow with its
        // icon brightness at 0.75.
        Assert.Equal(new Color(1, 1, 1, 0.5f), menu.m_objectives[0].m_text.color);
        Assert.Equal(Color.yellow, menu.m_objectives[1].m_text.color);
        Assert.Equal("Objective_Survive", menu.m_objectives[1].m_icon.CurrentSprite.name);
        Assert.Equal(0.75f, menu.m_objectives[1].m_icon.GetComponent<Renderer>().material.GetFloat("_Bri"));

        // Deactivating and reactivating makes the menu read the new battle. Battle 2 hides the
        // objective panel, and a null battle leaves the whole menu inactive.
        m_user.m_currentBattle = MapScene.ExampleBattles()[2];
        menu.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
        Assert.False(menu.m_objectivePanel.activeSelf);

        m_user.m_currentBattle = null;
        menu.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
        Assert.False(menu.gameObject.activeSelf);
    }

    /// <summary>
    /// Localised text stays empty until the strings load; after 1.1 seconds both the drop-shadow
    /// and the plain text mesh show their strings.
    /// </summary>
    [Fact]
    public void LocalisedTextWaitsForTheStrings()
    {
        LocaliseText shadow = Make<LocaliseText>("Shadow", t =>
        {
            t.m_localisationCode = "node_title_1";
            t.m_dropShadowText = MapScene.ShadowText(t.transform, "Text");
        });
        LocaliseText plain = Make<LocaliseText>("Plain", t =>
        {
            t.m_localisationCode = "node_title_2";
            t.gameObject.AddComponent<tk2dTextMesh>();
        });
        // With no localisation code, the authored text is left untouched.
        LocaliseText empty = Make<LocaliseText>("Empty", t => t.gameObject.AddComponent<tk2dTextMesh>().text = "as authored");
        Assert.Equal(string.Empty, shadow.m_dropShadowText.text);

        Host.Run(1.1f);
        Assert.Equal("Troll Bridge", shadow.m_dropShadowText.m_textMesh.text);
        Assert.Equal("Mudflat Camp", plain.GetComponent<tk2dTextMesh>().text);
        Assert.Equal("as authored", empty.GetComponent<tk2dTextMesh>().text);
    }

    [Fact]
    public void AnAttributeShowsItsSpriteSoundAndTint()
    {
        uiAttributeDisplay display = Make<uiAttributeDisplay>("Attribute", d =>
        {
            d.attributeSprite = MapScene.Sprite<tk2dSprite>(d.transform, "Icon");
            d.buffParticles = new[] { MapScene.Sprite<tk2dSprite>(d.transform, "Buff") };
        });
        // The return value is ignored; this query comes before SetAttribute so that the NextEvent
        // call below reads the Audio event SetAttribute raises for this listener.
        m_events.HasEvent(eEvent.Audio, Listener);

        // Regenerate sets its sprite and a pale green tint on the buff sprite, and plays a sound
        // that follows the display's transform. Speed resets the tint to white and plays no sound.
        display.SetAttribute(Fragment.Attribute.Regenerate);
        Assert.Equal("Attribute_Regenerate", display.attributeSprite.CurrentSprite.name);
        Assert.Equal(new Color(0.9f, 1f, 0.9f, 1f), display.buffParticles[0].color);
        EventAudio sound = (EventAudio)m_events.NextEvent(eEvent.Audio, Listener);
        Assert.Equal("SFX/Fragment/Regenerate", sound.m_eventName);
        Assert.Same(display.transform, sound.m_followTransform);

        display.SetAttribute(Fragment.Attribute.Speed);
        Assert.Equal(Color.white, display.buffParticles[0].color);
        Assert.False(m_events.HasEvent(eEvent.Audio, Listener));
    }
}
