/*
 * Runs the battle-inspect popup shown from the map, reacting to events from the shared event
 * manager rather than to direct calls. Update drains each relevant event queue in turn. An
 * InspectBattle Opened event stores the battle, fills the title, stars or objectives and game-mode
 * icons, shows the content and pulls the chosen map node forward; Closed and Accepted hide the
 * content and put the node back. Revive, hero-select and cash-shop events enable or grey the
 * Start, Back and hero buttons, or close the popup. The buttons never hide the popup themselves;
 * they queue InspectBattle events that the same loop handles on a later pass.
 */
using UnityEngine;
using Briteto;

public class uiBattleInspect : MonoBehaviour
{
    public uiButton m_start;
    public uiButton m_back;
    public uiButton m_unlock;
    public uiButton m_fadeBtn;

    public DropShadowText m_title;
    public DropShadowText m_heroTitle;
    public DropShadowText m_starText;

    public BattleInspectGameModeHolder m_gameModeHolder;

    public GameObject m_heroBtnsParent;
    public GameObject m_starsParent;
    public GameObject m_objectivesParent;

    public uiHeroButton[] m_heroButtons;
    public UIObjective[] m_objectives;

    public GameObject m_content;
    public Animator m_animator;

    public string m_heroTitleText = "Secondary Heroes ";

    /// <summary>
    /// Set from an Opened InspectBattle event and cleared to null on Closed or Accepted.
    /// </summary>
    [HideInInspector]
    public Battle m_battleInfo;
    User m_user;

    /// <summary>
    /// The map node pulled forward while the popup is open, together with its original position so
    /// its z can be restored.
    /// </summary>
    GameObject m_activeMapNode = null;
    Vector3 m_mapNodeOriginalPos = Vector3.zero;

    EventManager m_eventManager;

    void Awake()
    {
        m_eventManager = EventManager.Instance;
        m_user = User.Instance;
        // Each Awake overwrites the static reference, and OnDestroy clears it.
        Instance = this;
    }

    public static uiBattleInspect Instance
    {
        get;
        private set;
    }

    void Start()
    {
        m_start.Button.OnClick += StartClicked;
        m_back.Button.OnClick += BackClicked;
        m_fadeBtn.Button.OnClick += BackClicked;
        m_unlock.Button.OnClick += UnlockClicked;

        // The content starts hidden and is shown only by an Opened InspectBattle event.
        m_content.SetActive(false);
    }

    void Update()
    {
        UpdateEvents();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    private void UpdateEvents()
    {
        // Events are filtered by this component's instance id, and each loop repeats while
        // HasEvent still reports one of that kind.
        while (m_eventManager.HasEvent(eEvent.ClosePopups, GetInstanceID()))
        {
            m_eventManager.NextEvent(eEvent.ClosePopups, GetInstanceID());

            // Closing only when the content is visible avoids queuing a Closed event for a popup
            // that is not open.
            if (m_content.activeSelf)
            {
                BackClicked();
            }
        }

        while (m_eventManager.HasEvent(eEvent.ReviveFriend, GetInstanceID()))
        {
            EventReviveFriend e = (EventReviveFriend)m_eventManager.NextEvent(eEvent.ReviveFriend, GetInstanceID());
            if (e.m_action == uiEventAction.Opened && m_content.activeSelf)
            {
                BackClicked();
            }
        }

        while (m_eventManager.HasEvent(eEvent.InspectBattle, GetInstanceID()))
        {
            EventInspectBattle e = (EventInspectBattle)m_eventManager.NextEvent(eEvent.InspectBattle, GetInstanceID());
            switch (e.m_action)
            {
                case uiEventAction.Opened:
                    m_battleInfo = e.m_inspected;
                    UpdateVisuals();
                    UpdateGameModeDisplay();
                    m_content.SetActive(true);
                    // Unity's bool check also skips a destroyed animator.
                    if (m_animator)
                    {
                        m_animator.Play("ScreenBattleInspect", 0, 0f);
                    }
                    // Clears allies left from any earlier inspection before gate battles add their
                    // own below.
                    m_user.ResetAlliedHeroes();
                    if (m_battleInfo.m_isGate)
                    {
                        // For gates, unit classes 0 through 5 are tried in turn, and each hero
                        // with a level above 0 and no remaining down time is added as an ally.
                        int unitCount = 6;
                        UnitClass unitClass = UnitClass.None;
                        for (int i = 0; i < unitCount; ++i)
                        {
                            unitClass = (UnitClass)i;
                            if (m_user.HeroToLevel(unitClass) > 0 && m_user.HeroDownTime(unitClass) <= 0)
                            {
                                m_user.AddAlliedHero(unitClass);
                            }
                        }
                    }
                    // The node is moved to z -7 while the popup is open; x and y keep their
                    // current values.
                    if (e.m_mapNode)
                    {
                        m_activeMapNode = e.m_mapNode;
                        m_mapNodeOriginalPos = m_activeMapNode.transform.position;
                        m_activeMapNode.transform.position = new Vector3(m_mapNodeOriginalPos.x, m_mapNodeOriginalPos.y, -7f);
                    }
                    break;
                case uiEventAction.Closed:
                    m_content.SetActive(false);
                    m_battleInfo = null;
                    if (m_gameModeHolder != null) m_gameModeHolder.ClearGameModes();
                    m_user.ResetAlliedHeroes();
                    if (m_activeMapNode)
                    {
                        // Only z is restored, which keeps any x or y change made while the popup
                        // was open.
                        Vector3 pos = m_activeMapNode.transform.position;
                        m_activeMapNode.transform.position = new Vector3(pos.x, pos.y, m_mapNodeOriginalPos.z);
                        m_activeMapNode = null;
                        m_mapNodeOriginalPos = Vector3.zero;
                    }
                    break;
                // Accepting does the same cleanup as closing but does not reset the allied heroes,
                // which stay as set for the battle.
                case uiEventAction.Accepted:
                    if (m_activeMapNode)
                    {
                        Vector3 pos = m_activeMapNode.transform.position;
                        m_activeMapNode.transform.position = new Vector3(pos.x, pos.y, m_mapNodeOriginalPos.z);
                        m_activeMapNode = null;
                        m_mapNodeOriginalPos = Vector3.zero;
                    }
                    if (m_gameModeHolder != null) m_gameModeHolder.ClearGameModes();
                    m_content.SetActive(false);
                    m_battleInfo = null;
                    break;
            }
        }

        while (m_eventManager.HasEvent(eEvent.ReviveHero, GetInstanceID()))
        {
            EventReviveHero e = (EventReviveHero)m_eventManager.NextEvent(eEvent.ReviveHero, GetInstanceID());
            switch (e.m_action)
            {
                case uiEventAction.Opened:
                    // While the revive popup is open, Start, Back and the fade button take no
                    // input, and gate battles also lock the hero buttons.
                    m_start.Disable();
                    m_back.Disable();
                    m_fadeBtn.Disable();
                    if (m_battleInfo != null && m_battleInfo.m_isGate)
                    {
                        for (int i = 0; i < m_heroButtons.Length; ++i)
                        {
                            m_heroButtons[i].Disable();
                        }
                    }
                    break;
                case uiEventAction.Closed:
                // Start is not enabled here directly; UpdateVisuals recalculates it from stars,
                // the selected hero and the gate state.
                case uiEventAction.Revived:
                    m_back.Enable();
                    m_fadeBtn.Enable();
                    if (m_battleInfo != null && m_battleInfo.m_isGate)
                    {
                        for (int i = 0; i < m_heroButtons.Length; ++i)
                        {
                            m_heroButtons[i].Enable();
                        }
                    }
                    UpdateVisuals();
                    break;
            }
        }

        while (m_eventManager.HasEvent(eEvent.CashShop, GetInstanceID()))
        {
            EventCashShop e = (EventCashShop)m_eventManager.NextEvent(eEvent.CashShop, GetInstanceID());
            // Opening the cash shop over a visible popup closes it by queuing a Closed event,
            // which the InspectBattle loop handles on a later pass.
            if (m_content.activeInHierarchy && e.m_action == uiEventAction.Opened)
            {
                EventInspectBattle battleAct = new EventInspectBattle(m_battleInfo, uiEventAction.Closed);
                m_eventManager.AddEvent(battleAct.AsEvent);
            }
        }

        while (m_eventManager.HasEvent(eEvent.HeroSelect, GetInstanceID()))
        {
            EventHeroSelect e = (EventHeroSelect)m_eventManager.NextEvent(eEvent.HeroSelect, GetInstanceID());
            // Only accept one of either ally or enemy
            if (m_battleInfo == null)
            {
                // Without a battle, selection changes have no effect; this leaves the method, and
                // this is the last queue handled.
                return;
            }
            // Ally selections leave the buttons unchanged.
            if (e.m_allyHero)
            {
            }
            else
            {
                // Selecting a hero that is down greys out Start; otherwise it is enabled only when
                // a gate's star need is met and the gate is unlocked.
                if (e.m_class == UnitClass.None || m_user.HeroDownTime(e.m_class) > 0f)
                {
                    m_start.DisableGreyOut();
                }
                else if (!m_battleInfo.m_isGate || (m_battleInfo.m_isGate && m_user.m_stars >= m_battleInfo.m_requiredStars && m_battleInfo.m_gateUnlocked))
                {
                    m_start.Enable();
                }
            }
        }
    }

    private void UpdateGameModeDisplay()
    {
        if (m_battleInfo == null)
        {
            return;
        }
        if (m_gameModeHolder == null)
        {
            TDebug.LogWarning("No game mode holder set!");
            return;
        }

        // Time and Move are exclusive, so exactly one of them is always added, followed by further
        // modifiers for each enabled flag.
        if (m_battleInfo.m_useTime)
        {
            m_gameModeHolder.AddGameMode(GameModifiers.Time);
        }
        else
        {
            m_gameModeHolder.AddGameMode(GameModifiers.Move);
        }
        if (m_battleInfo.m_directionChanger)
        {
            m_gameModeHolder.AddGameMode(GameModifiers.DirectionChanger);
        }
        if (m_battleInfo.m_useHoles)
        {
            m_gameModeHolder.AddGameMode(GameModifiers.Holes);
        }

        // Only the first round's values are checked, so m_rounds needs at least one entry; a value
        // above 0 shows that modifier.
        if (m_battleInfo.m_rounds[0].m_pGoo > 0)
        {
            m_gameModeHolder.AddGameMode(GameModifiers.Goo);
        }
        if (m_battleInfo.m_rounds[0].m_pBomb > 0)
        {
            m_gameModeHolder.AddGameMode(GameModifiers.Bomb);
        }
        if (m_battleInfo.m_rounds[0].m_pFreeze > 0)
        {
            m_gameModeHolder.AddGameMode(GameModifiers.Ice);
        }
        if (m_battleInfo.m_rounds[0].m_pRock > 0)
        {
            m_gameModeHolder.AddGameMode(GameModifiers.Rock);
        }
    }

    void UpdateVisuals()
    {
        if (m_battleInfo == null)
        {
            return;
        }

        // The title comes from the localisation key "node_title_" followed by the battle id.
        m_title.text = LocalisationManager.Instance.GetString("node_title_" + m_battleInfo.m_id);
        if (m_battleInfo.m_isGate)
        {
            m_objectivesParent.SetActive(false);
            m_starsParent.SetActive(true);
            m_starText.text = m_battleInfo.m_requiredStars.ToString();
            // A gate blocks Start when stars are short, no hero is selected, the selected hero is
            // down, or the gate is still locked. The Unlock button then appears and is clickable
            // only once stars suffice.
            if (m_user.m_stars < m_battleInfo.m_requiredStars ||
                m_user.m_selectedHero == UnitClass.None ||
                m_user.HeroDownTime(m_user.m_selectedHero) > 0f ||
                !m_battleInfo.m_gateUnlocked)
            {
                m_start.DisableGreyOut();
                m_unlock.gameObject.SetActive(true);

                if (m_user.m_stars < m_battleInfo.m_requiredStars)
                {
                    m_unlock.DisableGreyOut();
                }
                else
                {
                    m_unlock.Enable();
                }
            }
            else
            {
                m_unlock.gameObject.SetActive(false);
                m_start.Enable();
            }
        }
        else
        {
            m_unlock.gameObject.SetActive(false);
            m_objectivesParent.SetActive(true);
            m_starsParent.SetActive(false);
            if (m_user.m_selectedHero == UnitClass.None ||
                m_user.HeroDownTime(m_user.m_selectedHero) > 0f)
            {
                m_start.DisableGreyOut();
            }
            else
            {
                m_start.Enable();
            }

            // m_objectives is indexed in step with the battle's objectives, so it must be at least
            // as long.
            for (int i = 0; i < m_battleInfo.m_objectives.Length; ++i)
            {
                Objective curObjective = m_battleInfo.m_objectives[i];
                m_objectives[i].m_icon.SetSprite(curObjective.GetIcon());

                // Completed objectives get a white star, yellow text and icon, and "_Bri" 0.75 on
                // the icon material; others get a half-transparent black star and icon, white text
                // and "_Bri" 0.
                if (curObjective.m_complete)
                {
                    m_objectives[i].m_star.color = Color.white;
                    m_objectives[i].m_text.color = Color.yellow;
                    m_objectives[i].m_icon.GetComponent<Renderer>().material.SetFloat("_Bri", 0.75f);
                    m_objectives[i].m_icon.color = Color.yellow;
                }
                else
                {
                    m_objectives[i].m_star.color = new Color(0, 0, 0, 0.5f);
                    m_objectives[i].m_text.color = Color.white;
                    m_objectives[i].m_icon.GetComponent<Renderer>().material.SetFloat("_Bri", 0f);
                    m_objectives[i].m_icon.color = new Color(0, 0, 0, 0.5f);
                }

                if (m_user == null)
                {
                    m_user = User.Instance;
                }
                m_objectives[i].m_text.text = curObjective.GetString(m_battleInfo.m_id, i);
            }
        }
    }

    void Disable()
    {

    }

    void Enable()
    {

    }

    void StartClicked()
    {
        // While the tutorial's hero-swap step is active, Start queues that tutorial interaction
        // instead of accepting the battle.
        if (TutorialManager.Instance && TutorialManager.Instance.swapHero)
        {
            TutorialManager.Instance.QueueInteraction(TutorialManager.Tutorial.Tutorial_09);
        }
        else
        {
            // Acceptance is queued, not applied here; the InspectBattle handler hides the popup
            // and restores the node.
            EventInspectBattle battleAct = new EventInspectBattle(m_battleInfo, uiEventAction.Accepted);
            m_eventManager.AddEvent(battleAct.AsEvent);
        }
    }

    void BackClicked()
    {
        EventInspectBattle battleAct = new EventInspectBattle(m_battleInfo, uiEventAction.Closed);
        m_eventManager.AddEvent(battleAct.AsEvent);
    }

    void UnlockClicked()
    {
        // Stars are compared against the gate's requirement but not deducted.
        if (m_user.m_stars >= m_battleInfo.m_requiredStars)
        {
            m_unlock.gameObject.SetActive(false);
            // Start also needs a selected hero that is not down, as in UpdateVisuals.
            if (m_user.m_selectedHero != UnitClass.None && m_user.HeroDownTime(m_user.m_selectedHero) <= 0f)
            {
                m_start.Enable();
            }

            // Get node
            uiBattleButton node = ScreenMap.Instance.GetNode(m_battleInfo.m_id);
            if (node)
            {
                // Turns on the node's "Effect_StarBurst" child.
                node.m_mapNode.transform.FindChild("Effect_StarBurst").gameObject.SetActive(true);
            }
            
            m_battleInfo.m_gateUnlocked = true;
            // The unlock is recorded on the battle object and in PlayerPrefs under "gateUnlocked_"
            // plus the battle id, with value 1.
            PlayerPrefs.SetInt("gateUnlocked_" + m_battleInfo.m_id, 1);
        }
    }

    void ReviveClicked()
    {
        // Queues the revive popup for the selected hero; the ReviveHero handler above then locks
        // this popup's buttons.
        EventReviveHero ev = new EventReviveHero(m_user.m_selectedHero, uiEventAction.Opened);
        m_eventManager.AddEvent(ev.AsEvent);
    }
}
