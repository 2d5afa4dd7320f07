/*
 * Exercises the game's UI button components in a built map scene: plain buttons, the achievement
 * button, the reward chest, the buy popup and shop item panels. Each test drives a button through
 * its tk2d UI item, via Press, Release or Click, or raises events on the scene's event manager. It
 * then checks sprites, collider state, scale or the events the button queued. Queued events are
 * read back per listener id through Drain, which also clears stale events before a step under
 * test. Host.Step and Host.Run advance frames and time so event handlers and timed animations get
 * to run.
 */
using System.Collections.Generic;
using Briteto;
using UnityEngine;
using Xunit;

public class ButtonTests : SceneTest
{
    /// <summary>
    /// Listener id passed to every HasEvent and NextEvent call in this class, so reads go through
    /// one queue per event kind.
    /// </summary>
    const int Listener = -11;
    readonly MapScene m_scene;
    readonly Transform m_sceneRoot;

    /// <summary>
    /// Each test gets a freshly built map scene, stepped once before the test body runs.
    /// </summary>
    public ButtonTests()
    {
        m_scene = MapScene.Build();
        m_sceneRoot = m_scene.Root.transform;
        Host.Step();
    }

    /// <summary>
    /// A button counts as greyed only if its collider is off and its base sprite is exactly grey;
    /// either alone is not enough.
    /// </summary>
    static bool Greyed(uiButton button)
    {
        return !button.GetComponent<Collider>().enabled && button.m_baseSprite.color.Equals(Color.grey);
    }

    /// <summary>
    /// Reads every pending event of the given kind for this listener until HasEvent reports none,
    /// casting each to T. The cast throws if an event of that kind has another type. Tests call it
    /// once to discard events queued during setup and again to collect exactly what the step under
    /// test raised.
    /// </summary>
    List<T> Drain<T>(eEvent kind) where T : BaseEvent
    {
        List<T> found = new List<T>();
        while (m_scene.Events.HasEvent(kind, Listener))
            found.Add((T)m_scene.Events.NextEvent(kind, Listener));
        return found;
    }

    /// <summary>
    /// Walks one button through its whole life: sprite swap on press and release, input blocking,
    /// greying, the one-shot disable override, tutorial locking, scale animation, and hide and
    /// show.
    /// </summary>
    [Fact]
    public void AButtonClicksSwapsSpritesAndSwitches()
    {
        // Clears audio events left over from building the scene, so the later Assert.Single sees
        // only the click sound.
        Drain<EventAudio>(eEvent.Audio);
        uiButton button = MapScene.Button<uiButton>(m_sceneRoot, "Play");
        // With the atlas name "Play", the pressed sprite is "PlayDown" and the idle sprite is
        // "PlayIdle", as asserted below.
        button.m_atlasName = "Play";
        Host.Step();

        button.Button.Press();
        Assert.Equal("PlayDown", button.m_baseSprite.CurrentSprite.name);
        button.Button.Release();
        Assert.Equal("PlayIdle", button.m_baseSprite.CurrentSprite.name);
        Assert.Equal("SFX/UI/Click", Assert.Single(Drain<EventAudio>(eEvent.Audio)).m_eventName);

        // While the game's input is blocked, a press leaves the idle sprite and a release plays no
        // sound.
        m_scene.Game.m_inputBlocked = true;
        button.Button.Press();
        Assert.Equal("PlayIdle", button.m_baseSprite.CurrentSprite.name);
        button.Button.Release();
        Assert.Empty(Drain<EventAudio>(eEvent.Audio));
        m_scene.Game.m_inputBlocked = false;

        button.DisableGreyOut();
        Assert.True(Greyed(button));
        button.Enable();
        Assert.False(Greyed(button));
        // The override covers only the Disable call that follows, which leaves the collider on.
        button.IgnoreNextDisable();
        button.Disable();
        Assert.True(button.GetComponent<Collider>().enabled);

        // A TutorialShow event turns the collider off and TutorialHide turns it back on; each
        // needs a step so the event is handled.
        m_scene.Events.AddEvent(new BaseEvent(eEvent.TutorialShow));
        Host.Step();
        Assert.False(button.GetComponent<Collider>().enabled);
        m_scene.Events.AddEvent(new BaseEvent(eEvent.TutorialHide));
        Host.Step();
        Assert.True(button.GetComponent<Collider>().enabled);

        // Animate starts with the x scale above 2.9 and settles back to exactly one within 1.5
        // seconds.
        button.Animate();
        Assert.True(button.transform.localScale.x > 2.9f);
        Host.Run(1.5f);
        Assert.Equal(Vector3.one, button.transform.localScale);
        // Over half a second the scale reaches exactly 0.5, and the collider ends up disabled.
        button.DisableToScale(0.5f);
        Host.Run(0.5f);
        Assert.Equal(0.5f, button.transform.localScale.x);
        Assert.False(button.GetComponent<Collider>().enabled);

        button.Hide();
        Assert.False(button.gameObject.activeSelf);
        button.Show();
        Assert.True(button.gameObject.activeSelf);
    }

    /// <summary>
    /// The achievement button stays greyed even after Enable until the platform service is signed
    /// in and the map is enabled.
    /// </summary>
    [Fact]
    public void TheAchievementButtonNeedsASignedInPlatform()
    {
        uiAchievementButton button = MapScene.Button<uiAchievementButton>(m_sceneRoot, "Achievements");
        Host.Step();
        Assert.True(Greyed(button));
        button.Enable();
        Assert.True(Greyed(button));

        // Only after sign-in plus a MapEnable event does a click open the achievements UI, counted
        // once here.
        UM_GameServiceManager.instance.SignIn();
        m_scene.Events.AddEvent(new BaseEvent(eEvent.MapEnable));
        Host.Step();
        button.Button.Click();
        Assert.Equal(1, UM_GameServiceManager.instance.achievementsUIShown);

        // Opening a battle inspection greys the button and closing it restores it; MapDisable
        // turns the collider off.
        m_scene.Events.AddEvent(new EventInspectBattle(m_scene.Battles.battles[1], uiEventAction.Opened));
        Host.Step();
        Assert.True(Greyed(button));
        m_scene.Events.AddEvent(new EventInspectBattle(m_scene.Battles.battles[1], uiEventAction.Closed));
        Host.Step();
        Assert.False(Greyed(button));
        m_scene.Events.AddEvent(new BaseEvent(eEvent.MapDisable));
        Host.Step();
        Assert.False(button.GetComponent<Collider>().enabled);
    }

    /// <summary>
    /// Builds a chest by hand under an inactive object so every field is set before it activates.
    /// The chest is clicked twice, and the test checks that the 50 reward is credited once and the
    /// finish callback fires once.
    /// </summary>
    [Fact]
    public void TheChestCreditsItsRewardOnceAndCloses()
    {
        GameObject display = m_scene.Game.m_playerInfo.m_medallionParent;
        uiButton currency = MapScene.Button<uiButton>(display.transform, "Currency");
        GameObject go = MapScene.Child(m_sceneRoot, "Chest");
        // Kept inactive while components and fields are added, then activated at the end of setup.
        go.SetActive(false);
        go.AddComponent<tk2dUIItem>();
        go.AddComponent<ParticleSystem>();
        go.AddComponent<PSSimulateUnscaledTime>();
        uiChestButton chest = go.AddComponent<uiChestButton>();
        chest.m_value = 50;
        chest.m_particle = go.GetComponent<ParticleSystem>();
        chest.m_particles = new[] { MapScene.Add<ParticleSystem>(go.transform, "Sparks") };
        chest.m_particles[0].gameObject.AddComponent<MeshRenderer>();
        chest.m_chest = MapScene.Sprite<tk2dSprite>(go.transform, "Chest");
        chest.m_chestAnim = MapScene.Add<Animator>(go.transform, "ChestAnim");
        chest.m_bounceAnim = MapScene.Add<Animator>(go.transform, "Bounce");
        chest.m_valuetxt = MapScene.Text(go.transform, "Value");
        int finished = 0;
        chest.OnFinished += () => finished++;
        go.SetActive(true);
        Host.Step();

        // The second click comes while the chest is already opening and adds nothing: the credit
        // and finish count below are both exactly one.
        go.GetComponent<tk2dUIItem>().Click();
        go.GetComponent<tk2dUIItem>().Click();
        Host.Run(0.3f);
        Assert.Equal("unlock", chest.m_bounceAnim.currentState);
        // While the chest is open, the medallion display is pulled to z -30 and scaled to 1.2, and
        // the currency button is disabled. All three go back to 0, 1 and enabled once the chest
        // closes.
        Assert.Equal(-30f, display.transform.localPosition.z);
        Assert.Equal(1.2f, display.transform.localScale.x, 3);
        Assert.False(currency.GetComponent<Collider>().enabled);

        chest.PlayParticles();
        // PlayParticles shows the reward as "+50" before it is credited.
        Assert.Equal("+50", chest.m_valuetxt.text);
        Host.Run(1.5f);
        // Medallions start at zero here, so 50 means the reward was credited exactly once.
        Assert.Equal(50, m_scene.User.Medallions);
        Assert.Equal(1, finished);
        Assert.Equal(uiChestButton.State.Closed, chest.m_state);
        Assert.Equal("jump", chest.m_bounceAnim.currentState);
        Assert.Equal(0f, display.transform.localPosition.z);
        Assert.Equal(1f, display.transform.localScale.x, 3);
        Assert.True(currency.GetComponent<Collider>().enabled);
    }

    /// <summary>
    /// Checks that the buy popup formats the cost, greys Buy when the user cannot afford it, and
    /// reports Closed or Accepted through a PurchasePopup event.
    /// </summary>
    [Fact]
    public void TheBuyPopupShowsTheCostAndReportsTheChoice()
    {
        GameObject go = MapScene.Child(m_sceneRoot, "BuyPopup");
        go.SetActive(false);
        uiBuyPopup popup = go.AddComponent<uiBuyPopup>();
        popup.m_buyBtn = MapScene.Button<uiButton>(go.transform, "Buy");
        popup.m_cancelBtn = MapScene.Button<uiButton>(go.transform, "Cancel");
        popup.m_screenFadeBtn = MapScene.Button<uiButton>(go.transform, "Fade");
        popup.m_costText = MapScene.Text(go.transform, "Cost");
        popup.m_descriptionText = MapScene.ShadowText(go.transform, "Description");
        go.SetActive(true);
        Host.Step();
        // Clears PurchasePopup events queued while the popup activated, so each Assert.Single
        // below counts only its own click.
        Drain<EventPurchasePopup>(eEvent.PurchasePopup);
        int bought = 0;

        m_scene.User.m_medallions = 100;
        // With 100 medallions and a cost of 12500, the cost shows as "12,500" and Buy is greyed,
        // so clicking it leaves the callback uncalled.
        popup.SetData(12500, "A bag of gems", () => bought++);
        Assert.Equal("12,500", popup.m_costText.text);
        Assert.Equal("A bag of gems", popup.m_descriptionText.m_textMesh.text);
        Assert.True(Greyed(popup.m_buyBtn));
        popup.m_buyBtn.Button.Click();
        Assert.Equal(0, bought);

        popup.m_cancelBtn.Button.Click();
        Assert.Equal(uiEventAction.Closed, Assert.Single(Drain<EventPurchasePopup>(eEvent.PurchasePopup)).m_action);

        // A cost of 50 is within the 100 medallions, so Buy runs the callback once and queues an
        // Accepted event.
        popup.SetData(50, "Gold", () => bought++);
        popup.m_buyBtn.Button.Click();
        Assert.Equal(1, bought);
        Assert.Equal(uiEventAction.Accepted, Assert.Single(Drain<EventPurchasePopup>(eEvent.PurchasePopup)).m_action);

        // After the popup is deactivated and reactivated, Buy no longer runs the earlier callback,
        // and the count stays at one.
        go.SetActive(false);
        go.SetActive(true);
        popup.m_buyBtn.Button.Click();
        Assert.Equal(1, bought);
    }

    /// <summary>
    /// A shop panel shows its art, price, product id and discount banner. Clicking Buy hands the
    /// panel itself to the callback.
    /// </summary>
    [Fact]
    public void AShopPanelShowsItsItemAndCallsBack()
    {
        GameObject go = MapScene.Child(m_sceneRoot, "Panel");
        go.SetActive(false);
        ShopItemPanel panel = go.AddComponent<ShopItemPanel>();
        panel.m_buyButton = MapScene.Button<uiButton>(go.transform, "Buy");
        // The price text sits under the buy button, where Initialise writes the price into the
        // button's m_btnText.
        MapScene.Text(panel.m_buyButton.transform, "Price");
        panel.m_description = MapScene.ShadowText(go.transform, "Description");
        panel.m_imageSprite = MapScene.Sprite<tk2dSprite>(go.transform, "Art");
        panel.m_specialBanner = MapScene.Child(go.transform, "Banner");
        panel.m_specialAmount = MapScene.ShadowText(panel.m_specialBanner.transform, "Amount");
        go.SetActive(true);
        Host.Step();
        ShopItemPanel clicked = null;

        // A discount of 20 shows the banner with "20%"; a discount of 0, as in the second
        // Initialise call, hides it.
        panel.Initialise("500 gems", "Shop_Gems", 20, "gems_500", "$4.99", p => clicked = p);
        Assert.Equal("Shop_Gems", panel.m_imageSprite.CurrentSprite.name);
        Assert.True(panel.m_specialBanner.activeSelf);
        Assert.Equal("20%", panel.m_specialAmount.text);
        Assert.Equal("$4.99", panel.m_buyButton.m_btnText.text);
        Assert.Equal("gems_500", panel.ProductID);
        panel.m_buyButton.Button.Click();
        Assert.Same(panel, clicked);

        // A null callback is accepted here, and the buy button is not clicked afterwards.
        panel.Initialise("100 gems", "Shop_Gems", 0, "gems_100", "$0.99", null);
        Assert.False(panel.m_specialBanner.activeSelf);
        // The title text goes into m_description, replacing the description set by Initialise.
        panel.UpdateBuyTitleText("Sold out");
        Assert.Equal("Sold out", panel.m_description.text);
        panel.SetBuyButtonEnabled(false);
        Assert.False(panel.m_buyButton.GetComponent<Collider>().enabled);
        panel.SetBuyButtonEnabled(true);
        Assert.True(panel.m_buyButton.GetComponent<Collider>().enabled);
    }
}
