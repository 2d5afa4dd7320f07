/*
 * Drives one battle's node on the world map. Awake resolves the Battle, and SetupNodeGraphic picks
 * a pooled node prefab (gate, prison, human camp or troll camp) from the battle's flags and
 * progression. It also sets the god-ray selection effect, the stars and the monochrome look.
 * Update drains this instance's events each frame and enables, greys or deselects the node in
 * response. A click posts an InspectBattle Opened event. ShouldBeActive writes enablePath, which
 * Enable reads to decide on paths and hero camp visuals, so it must run first.
 */
using UnityEngine;

using Briteto;
using Briteto.Data;
using System.Collections.Generic;

[RequireComponent(typeof(BattleComponent))]
public class uiBattleButton : uiButton
{
    public static UnitClass[] m_heroClasses = {UnitClass.Swordman, UnitClass.Archer, UnitClass.Infantry,
                                               UnitClass.Heavy, UnitClass.Lancer, UnitClass.Thrower };

    public static string[] m_bannerPoolNames = { "BannerHero_Red", "BannerHero_Green", "BannerHero_Blue",
                                                 "BannerHero_Purple", "BannerHero_Cyan", "BannerHero_Yellow"};
	[HideInInspector]
	public Battle m_battle = null;
	public GameObject m_gameObjectCache = null;
	public GameObject m_starContainer = null;
	public GameObject m_selectionRays = null;
	public uiBattleButtonConnection[] m_connections = null;
	public tk2dSprite[] m_stars = null;
	public MapNode m_mapNode = null;

    /// <summary>
    /// The Time.time after which the next prison chat bubble may spawn; 0 lets the first one appear
    /// as soon as the other conditions hold.
    /// </summary>
    private float nextChatBubble = 0;

    //this is the local character sprite we will use to replace the boss on the map node.
    private GameObject hero;

    private User m_user = null;
    public List<FBFriend> m_friends = new List<FBFriend>();

	//Declaring reference here
	PoolManager m_poolManager = null;
	//Declaring reference here
    GameObject mapCameraObject = null;
	
	/// <summary>
	/// The map camera position recorded on mouse press; ButtonClicked ignores the click if the
	/// camera has moved since, as after a drag.
	/// </summary>
	Vector3 cachedCameraPos = Vector3.zero;
	/// <summary>
	/// Set by ShouldBeActive (true only for Complete or unmatched progression) and read by Enable.
	/// </summary>
	bool enablePath = true;
	
	enum NodeType
	{
		None = 0,
		HumanCamp = 1,
		TrollCamp = 2,
		Prison = 3,
		Gate = 4
	}
	
	/// <summary>
	/// The kind of node prefab m_mapNode came from; CheckNodeChange compares against it to decide
	/// whether to return the node to the pool.
	/// </summary>
	NodeType lastNodeType = NodeType.None;
	
	public bool IsUnlocked
	{
		get
		{
			return m_battle.IsUnlocked();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		m_gameObjectCache = gameObject;

        m_user = User.Instance;
		
		// Once BattleManager has loaded, the component's battle is replaced by the one the manager
		// returns for the same id, and both fields then refer to it.
		if(BattleManager.Instance && BattleManager.Instance.loaded)
		{
			BattleComponent battleComponent = GetComponent<BattleComponent>();
			
			battleComponent.m_battle = BattleManager.Instance.GetBattle(battleComponent.m_battle.m_id);
			
			m_battle = battleComponent.m_battle;
		}
		else
		{
			m_battle = GetComponent<BattleComponent>().m_battle;			
		}

        // Initialising instance references
        m_poolManager = PoolManager.Instance;
		// Looked up by name; Update and ButtonClicked read its transform, so the scene must
		// contain an object with this name.
		mapCameraObject = GameObject.Find("tk2dMapCamera");
	}
	
	protected override void Start() 
	{
		base.Start();
	}
	
	protected override void Update() 
	{			
		while(m_eventManager.HasEvent(eEvent.TutorialShow, GetInstanceID()))
		{
			m_eventManager.NextEvent(eEvent.TutorialShow, GetInstanceID());
			
			this.Disable();
		}
		
		while(m_eventManager.HasEvent(eEvent.TutorialHide, GetInstanceID()))
		{
			m_eventManager.NextEvent(eEvent.TutorialHide, GetInstanceID());
			
			// ShouldBeActive also refreshes the stars and enablePath, so Enable sees values that
			// match the battle's current progression.
			if(ShouldBeActive())
			{
				this.Enable();
			}
		}
		
		while(m_eventManager.HasEvent(eEvent.HeroSelect, GetInstanceID()))
		{
			m_eventManager.NextEvent(eEvent.HeroSelect, GetInstanceID());
			// A hero change refreshes the node graphic (Enable passes the selected hero to
			// SetHeroCamp) and shows paths only for Complete battles.
			SetupVisuals();
			CheckPaths();
		}
		
		// Check map button events
		while(m_eventManager.HasEvent(eEvent.MapDisable, GetInstanceID()))
		{
			m_eventManager.NextEvent(eEvent.MapDisable, GetInstanceID());
			
			this.Disable();
		}
		
		while(m_eventManager.HasEvent(eEvent.MapEnable, GetInstanceID()))
		{
			m_eventManager.NextEvent(eEvent.MapEnable, GetInstanceID());
			
			if(ShouldBeActive())
			{
				this.Enable();
			}
		}
		
		while(m_eventManager.HasEvent(eEvent.InspectBattle, GetInstanceID()))
		{
			EventInspectBattle evt = (EventInspectBattle)m_eventManager.NextEvent(eEvent.InspectBattle, GetInstanceID());
			
			switch(evt.m_action)
			{
			case uiEventAction.Opened:
			{
				// Select All Nodes
				CheckPaths();
			}
			break;
			
			case uiEventAction.Accepted:
			{
				// Deselect All Nodes
				if(m_selectionRays != null && m_battle.m_progression != Battle.Flag.Unlocked)
				{
					m_poolManager.Return(m_selectionRays);
					m_selectionRays = null;
				}
				
				if(m_mapNode != null)
				{
					m_mapNode.SetSelected(false);
				}
			}
			break;
			
			case uiEventAction.Closed:
			{
				// Deselect All Nodes
				if(ShouldBeActive() &&
				   // Don't Enable if the Revive Hero Screen is Active
				   !Briteto.ScreenManager.Instance.ReviveHeroActive)
				{
					this.Enable();
				}
				
				if(m_selectionRays != null && m_battle.m_progression != Battle.Flag.Unlocked)
				{
					m_poolManager.Return(m_selectionRays);
					m_selectionRays = null;
				}
				
				if(m_mapNode != null)
				{
					m_mapNode.SetSelected(false);
				}
			}
			break;
			}
		}

		while(m_eventManager.HasEvent(eEvent.ReviveHero, GetInstanceID()))
		{
			EventReviveHero evt = (EventReviveHero)m_eventManager.NextEvent(eEvent.ReviveHero, GetInstanceID());
			
			switch(evt.m_action)
			{
			case uiEventAction.Opened:
			{
				Disable();
			}
			break;
			
			case uiEventAction.Closed:
			case uiEventAction.Requested:
			case uiEventAction.Revived:
			{
				// The revive screen mirrors the inspect rule: Locked battles stay off, and nodes
				// stay off while the inspect screen is open.
				if(m_battle.m_progression != Battle.Flag.Locked &&
				   // Don't Enable if the Battle Inspect Screen is Active
				   !Briteto.ScreenManager.Instance.BattleInspectActive)
				{
					this.Enable();
				}
			}
			break;
			}
		}

		while(m_eventManager.HasEvent(eEvent.UnlockBattles, GetInstanceID()))
		{
			m_eventManager.NextEvent(eEvent.UnlockBattles, GetInstanceID());
			
			// Only Locked is promoted; Complete battles keep their state.
			if(m_battle.m_progression == Battle.Flag.Locked)
			{
				m_battle.m_progression = Battle.Flag.Unlocked;
			}
			
			SetupVisuals();
		}

        // Bubbles show only for a prison node that is on screen and has a hero, outside tutorials,
        // in a reached region. They come at most once every 3 seconds, each given a cleanup time 2
        // seconds out.
        if (m_battle.m_isPrison &&
            m_mapNode != null &&
            m_mapNode.m_renderers[0].isVisible &&
            hero != null &&
            !TutorialManager.IsActive() &&
            m_battle.m_regionArea <= m_user.m_furthestRegion &&
            Time.time >= nextChatBubble)
        {
            nextChatBubble = Time.time + 3.0f;

            GameObject chatBubble = m_poolManager.Get("ChatBubbleMap");
            if (chatBubble != null)
            {
                ChatBubble component = chatBubble.GetComponent<ChatBubble>();

                component.SetCleanup(Time.time + 2.0f);
                // The layer is set recursively only when it differs, to avoid walking the
                // hierarchy on every reuse from the pool.
                if(chatBubble.layer != GameManager.LAYER_ID_MAP)
                    Briteto.Helper.SetLayerRecursively(chatBubble, GameManager.LAYER_ID_MAP);
                component.SetControl(UnitControl.Player);
                // Parenting to the skeleton's chat pivot and zeroing local position and rotation
                // places the bubble at that pivot.
                chatBubble.transform.parent = hero.GetComponent<Skeleton>().m_chatPivot;
                chatBubble.transform.eulerAngles = Vector3.zero;
                chatBubble.transform.localPosition = Vector3.zero;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Paired with the comparison in ButtonClicked to tell a tap from a drag.
            cachedCameraPos = mapCameraObject.transform.position;
        }
    }

	void OnEnable()
	{
        // Runs GetNodeHero 0.1 seconds later rather than in this call.
        Invoke("GetNodeHero", 0.1f);
		
		if(m_battle.m_progression == Battle.Flag.Locked)
		{
			Disable();
		}
	}
	
	void OnDisable()
	{
        //Reset friends info
        m_friends.Clear();

        // The hero goes back to the default layer and to the pool, as GetNodeHero does, so
        // the next enable fetches one again.
        if (hero != null)
        {
			Briteto.Helper.SetLayerRecursively(hero, GameManager.LAYER_ID_DEFAULT);
			m_poolManager.Return(hero);
        }

        hero = null;
	}
	
	/// <summary>
	/// Connections become active only after the unlock animation ends, then Enable decides whether
	/// paths show.
	/// </summary>
	public override void AnimateFinished()
	{
        foreach (uiBattleButtonConnection connection in m_connections)
        {
            connection.gameObject.SetActive(true);
        }

        Enable();
    }
    /// <summary>
    /// Stacks friend icons below the node, each one 0.15 further along z than the last; gate nodes
    /// put them lower (-1.2 vs -1.7 in y). The count is taken before adding, so the third friend
    /// (count 2) gets z = -0.7. A friend already in the list is moved but not added twice. On the
    /// second friend (count 1) the first one becomes the top and shows its plus icon.
    /// </summary>
    public void AddFBFriend(FBFriend newFriend)
    {
        int count = m_friends.Count;

        newFriend.transform.parent = transform;

        if (m_battle.m_isGate)
            newFriend.transform.localPosition = new Vector3(0, -1.7f, -1.0f + (count * 0.15f));
        else
            newFriend.transform.localPosition = new Vector3(0, -1.2f, -1.0f + (count * 0.15f));

        newFriend.gameObject.SetActive(true);
        newFriend.expanded = false;
        newFriend.isTop = false;
        newFriend.plusIcon.SetActive(false);

        if (!m_friends.Contains(newFriend))
            m_friends.Add(newFriend);

        if (count == 1)
        {
            m_friends[0].isTop = true;
            m_friends[0].plusIcon.SetActive(true);
        }
    }
    /// <summary>
    /// Shows connection paths for Complete battles and hides them otherwise, without touching the
    /// enabled state.
    /// </summary>
    void CheckPaths()
    {
        Battle.Flag battleProgress = m_battle.m_progression;

        if (battleProgress == Battle.Flag.Complete)
        {
            UpdatePaths(true);
        }
        else
        {
            UpdatePaths(false);
        }
    }
    public void UpdateDisplay()
    {
		// The return value is unused here; the call is for its side effect of a one-time map move
		// to a newly unlocked battle.
		ShouldUnlock();

		SetupVisuals();
    }
		
	/// <summary>
	/// Rebuilds the node graphic first, then enables or greys out using the refreshed stars and
	/// enablePath from ShouldBeActive.
	/// </summary>
	public void SetupVisuals()
	{		
		SetupNodeGraphic();
		
		if(ShouldBeActive())
		{
			Enable();
		}
		else
		{
			DisableGreyOut();
		}
	}
	
	/// <summary>
	/// When the required node type differs from the held one, the held node goes back to the pool
	/// and m_mapNode becomes null. The caller then fetches a new one and records its type.
	/// </summary>
	void CheckNodeChange(NodeType nodeT)
	{		
		if(lastNodeType != nodeT)
		{	
			lastNodeType = NodeType.None;
			
			if(m_mapNode != null)
			{
				m_poolManager.Return(m_mapNode.gameObject);
			}
			
			m_mapNode = null;
		}
	}

	/// <summary>
	/// Any previous hero is returned to the pool on the default layer first. A new one is fetched
	/// only for prison battles that are not Complete, so finishing a prison clears its hero on the
	/// next call.
	/// </summary>
	void GetNodeHero()
	{
		if(hero != null)
		{
			Briteto.Helper.SetLayerRecursively(hero, GameManager.LAYER_ID_DEFAULT);
			
			m_poolManager.Return(hero);
			
			hero = null;
		}
		
		if(m_battle.m_isPrison &&
		   m_battle.m_progression != Battle.Flag.Complete &&
		   hero == null)
		{
			hero = m_poolManager.GetModel(m_battle.m_heroUnlock, true);
			
			if(hero != null)
			{
				// Kill Any AI
				hero.GetComponent<Collider>().enabled = false;
				
				// Set Layer ID
				Briteto.Helper.SetLayerRecursively(hero, GameManager.LAYER_ID_MAP);
				
				// Setup Skeleton Visuals
				Skeleton skeleton = hero.GetComponent<Skeleton>();
				// A throwaway level 1, player-controlled Stats of the unlocked class, used only to
				// dress the skeleton.
				Stats tempStats = new Stats();
				tempStats.m_level = 1;
				tempStats.m_control = UnitControl.Player;
				tempStats.m_class = m_battle.m_heroUnlock;
				
				skeleton.SetupVisuals(	tempStats, 
				                      	hero.transform, 
				                      	GameManager.SORTING_LAYER_ID_DEFAULT, 
				                      	true, true);
				
				// Reset Tint
				skeleton.SetColour(Color.white);
				
				SpriteRenderer[] _renderers = skeleton.m_sprites;
				
				for(int i=0; i<_renderers.Length; i++)
				{
					// Renderer.material gives each renderer its own material instance, so these
					// shader values stay on this hero's renderers.
					_renderers[i].GetComponent<Renderer>().material.SetFloat("_Falloff", 0.8f);
					_renderers[i].GetComponent<Renderer>().material.SetFloat("_Bri",-0.4f);
				}
				
				if(m_mapNode != null)
				{
                    // The hero goes under the node's prison holder when one is assigned, otherwise
                    // under the node's first child, which must then exist.
                    if (m_mapNode.m_prisonHeroHolder)
                    {
						hero.transform.parent = m_mapNode.m_prisonHeroHolder;                        
                    }
                    else
                    {
                        hero.transform.parent = m_mapNode.transform.GetChild(0);
                    }

                    // Heavy heroes are drawn at 0.8 scale; every other class at 1, both at the
                    // same local offset.
                    if (m_battle.m_heroUnlock == UnitClass.Heavy)
                    {
						hero.transform.localPosition = new Vector3(0.04f,0.0f,0.05f);
						hero.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
                    }
                    else
                    {
                        hero.transform.localScale = Vector3.one;
                        hero.transform.localPosition = new Vector3(0.04f, 0.0f, 0.05f);
                    }

                    hero.transform.localEulerAngles = Vector3.zero;
                }
			}
		}
	}

    /// <summary>
    /// Branch order decides the node: gate first, then prison, then Complete battles as a human
    /// camp, and everything else as a troll camp. A troll camp is fetched only once its region is
    /// at or below the user's furthest region, so unreached nodes have no m_mapNode. Each new node
    /// is deactivated while it is parented and reset, then reactivated with its tween item pointed
    /// at this button.
    /// </summary>
    void SetupNodeGraphic()
    {
        bool enableSelectionEffect = false;
        Battle.Flag battleProgress = m_battle.m_progression;
		
        if (m_battle.m_isGate)
		{
			CheckNodeChange(NodeType.Gate);
			
			if(m_mapNode == null)
			{
				lastNodeType = NodeType.Gate;
				
				GameObject newMapNode = m_poolManager.Get("MapNode_Gate");
				
				if(newMapNode == null)
				{
					TDebug.LogError("We couldn't create this gate node?!");
				}
				else
				{
	                newMapNode.SetActive(false);
	                newMapNode.transform.parent = transform;
	                newMapNode.transform.localPosition = Vector3.zero;
	                newMapNode.transform.localScale = Vector3.one;
	                newMapNode.GetComponent<tk2dUITweenItem>().uiItem = Button;
	                newMapNode.SetActive(true);
				
					m_mapNode = newMapNode.GetComponent<MapNode>();
					// A gate shows as locked until its battle is Complete; its label shows the
					// stars it requires.
					bool locked = !(battleProgress == Battle.Flag.Complete);
					m_mapNode.SetGateLocked(locked);
					(m_mapNode as MapNode_Gate).m_cost.text = m_battle.m_requiredStars.ToString();
				}
			}
			
			m_starContainer.SetActive(false);
			
			enableSelectionEffect = (battleProgress == Battle.Flag.Unlocked);
		}
		else if(m_battle.m_isPrison)
        {
			CheckNodeChange(NodeType.Prison);
			
			if(m_mapNode == null)
            {
				lastNodeType = NodeType.Prison;
				
				GameObject newMapNode = m_poolManager.Get("MapNode_Prison");
				
				if(newMapNode == null)
				{
					TDebug.LogError("We couldn't create this prison node?!");
				}
				else
				{
	                newMapNode.SetActive(false);
	                newMapNode.transform.parent = transform;
	                newMapNode.transform.localPosition = Vector3.zero;
	                newMapNode.transform.localScale = Vector3.one;
	                newMapNode.GetComponent<tk2dUITweenItem>().uiItem = Button;
					newMapNode.SetActive(true);

	                m_mapNode = newMapNode.GetComponent<MapNode>();
				}
            }

            // Runs on every refresh of a prison node, so the hero is returned and re-fetched each
            // time.
            GetNodeHero();
			enableSelectionEffect = (battleProgress == Battle.Flag.Unlocked);
        }
        else if (battleProgress == Battle.Flag.Complete)
		{
			CheckNodeChange(NodeType.HumanCamp);
			
			if(m_mapNode == null)
			{
				lastNodeType = NodeType.HumanCamp;
				
				GameObject newMapNode = m_poolManager.Get("MapNode_HumanCamp");
				
				if(newMapNode == null)
				{
					TDebug.LogError("We couldn't create this human camp node?!");
				}
				else
				{
	                newMapNode.SetActive(false);
	                newMapNode.transform.parent = transform;
	                newMapNode.transform.localPosition = Vector3.zero;
	                newMapNode.transform.localScale = Vector3.one;
	                newMapNode.GetComponent<tk2dUITweenItem>().uiItem = Button;
	                newMapNode.SetActive(true);
					
					m_mapNode = newMapNode.GetComponent<MapNode>();
				}
			}
		}
        else
        {
			CheckNodeChange(NodeType.TrollCamp);
			
			if(m_mapNode == null && 
			   m_battle.m_regionArea <= m_user.m_furthestRegion)
			{
				lastNodeType = NodeType.TrollCamp;
				
				GameObject newMapNode = m_poolManager.Get("MapNode_TrollCamp");
				
				if(newMapNode == null)
				{
					TDebug.LogError("(GameObject: "+gameObject.name+") We couldn't create this troll camp node?!\n"+
					                "Node Region: "+m_battle.m_regionArea+", Furthest region: "+m_user.m_furthestRegion);
				}
				else
				{
	                newMapNode.SetActive(false);
	                newMapNode.transform.parent = transform;
	                newMapNode.transform.localPosition = Vector3.zero;
	                newMapNode.transform.localScale = Vector3.one;
	                newMapNode.GetComponent<tk2dUITweenItem>().uiItem = Button;
					newMapNode.SetActive(true);
					
					m_mapNode = newMapNode.GetComponent<MapNode>();
				}
			}
			
			enableSelectionEffect = (battleProgress == Battle.Flag.Unlocked);
		}

        // The rays are reused if already held and re-parented under this button; otherwise they
        // are returned so the pool can reuse them.
        if (enableSelectionEffect)
        {
            if (m_selectionRays == null)
            {
                m_selectionRays = m_poolManager.Get("Effect_GodRaysCombined");
            }
			
            if (m_selectionRays != null)
            {
                m_selectionRays.transform.parent = transform;
                m_selectionRays.transform.localPosition = new Vector3(0, 0, 1.0f);
                m_selectionRays.transform.localScale = Vector3.one;
            }
        }
		else
		{
			if(m_selectionRays != null)
			{
				m_poolManager.Return(m_selectionRays);
				m_selectionRays = null;
			}
		}
		
		// Locked nodes hide their stars and show monochrome. Other nodes show stars except on
		// gates, whose star container stays off from the gate branch above.
		if(battleProgress == Battle.Flag.Locked)
        {
            m_starContainer.SetActive(false);
			
			if(m_mapNode)
			{
				m_mapNode.SetMonochrome(true);
			}
        }
        else
        {
            // Only set star container active state if not a gate node - default is off
            if (!m_battle.m_isGate)
                m_starContainer.SetActive(true);
			
			if(m_mapNode)
			{
				m_mapNode.SetMonochrome(false);
			}
        }
    }

    /// <summary>
    /// Does not call base.Enable: it turns the collider back on, restores c_colour and white stars,
    /// and applies enablePath to the hero camp and the paths.
    /// </summary>
    public override void Enable()
    {
        base.GetComponent<Collider>().enabled = true;

        if (m_baseSprite)
        {
            m_baseSprite.color = c_colour;
        }
        for (int i = 0; i < m_stars.Length; i++)
        {
            m_stars[i].color = Color.white;
        }
		// Update Hero Visuals to Match
		if(enablePath && m_mapNode != null)
			m_mapNode.SetHeroCamp(m_user.m_selectedHero);
		
		UpdatePaths(enablePath);
    }
    public override void Disable()
    {
        base.Disable();
    }

    /// <summary>
    /// Blocks clicks by turning off the collider, greys the base sprite and stars, and hides every
    /// connection path.
    /// </summary>
    public override void DisableGreyOut()
    {
        GetComponent<Collider>().enabled = false;
		
        if (m_baseSprite)
        {
            m_baseSprite.color = Color.grey;
        }
		
        for (int i = 0; i < m_stars.Length; i++)
        {
            m_stars[i].color = Color.grey;
        }
		
        foreach(uiBattleButtonConnection connection in m_connections)
            connection.HidePath();
    }

    void UpdatePaths(bool in_enabled)
    {
        foreach (uiBattleButtonConnection connection in m_connections)
        {
            if (in_enabled)
            {
                connection.ShowPath();
            }
            else
            {
                connection.HidePath();
            }
        }
    }

    override protected void ButtonClicked()
    {
        // Clicks are ignored while an inspect screen is open, or when the map camera has moved
        // since the press.
        if (ScreenManager.Instance.BattleInspectActive)
        {
            return;
        }
		
		if(cachedCameraPos != mapCameraObject.transform.position)
		{
			return;
		}

        base.ButtonClicked();

        // Send Event
        EventInspectBattle evt = new EventInspectBattle(BattleManager.Instance.battles[BattleManager.Instance.battleLookup[m_battle.m_id]], uiEventAction.Opened, gameObject);
        m_eventManager.AddEvent(evt.AsEvent);

        // Only rays that are not already held are fetched here; they are placed but not rescaled
        // as SetupNodeGraphic does.
        if (m_selectionRays == null)
        {
            m_selectionRays = m_poolManager.Get("Effect_GodRaysCombined");
            if (m_selectionRays != null)
            {
                m_selectionRays.transform.parent = transform;
                m_selectionRays.transform.localPosition = new Vector3(0, 0, 1.0f);
            }
        }
		
		if(m_mapNode != null && m_mapNode.gameObject.activeInHierarchy)
			m_mapNode.SetSelected(true);

    }

    /// <summary>
    /// Fills stars from the front, one per completed objective. With objectives [done, not, done],
    /// star 0 turns Active, star 1 is set Idle, then star 1 turns Active, leaving two Active stars.
    /// Needs at least as many stars as completed objectives plus one.
    /// </summary>
    void DisplayStars()
    {
        int starsComplete = 0;
        for (int i = 0; i < m_battle.m_objectives.Length; i++)
        {
            if (m_battle.m_objectives[i].m_complete)
            {
                m_stars[starsComplete].SetSprite("MapNode_Star_Active");
                starsComplete++;
            }
            else if (m_stars[starsComplete].CurrentSprite.name != "MapNode_Star_Idle")
            {
                m_stars[starsComplete].SetSprite("MapNode_Star_Idle");
            }
        }
    }

    /// <summary>
    /// Has side effects: it refreshes the stars and sets enablePath. Locked returns false with no
    /// paths, Unlocked returns true without paths, and Complete returns true with paths.
    /// </summary>
    bool ShouldBeActive()
    {
        Battle.Flag battleProgress = m_battle.m_progression;
        enablePath = true;
        
        DisplayStars();
		
        switch (battleProgress)
        {
            // Battle is Locked
        case Battle.Flag.Locked:
            {
                enablePath = false;
                return false;
            }

            // Battle is Unlocked
        case Battle.Flag.Unlocked:
            {
                enablePath = false;
            }
            break;

            // Battle is Completed
        case Battle.Flag.Complete:
            {
                enablePath = true;
            }
            break;
        }

        return true;
    }

    bool ShouldUnlock()
    {
        // A one-shot flag: the first call pans the map to this node, passing 0.35, then clears it
        // so later calls return false.
        if (m_battle.m_newlyUnlocked)
        {
			EventMapMove mapMoveEvent = new EventMapMove(transform.position, 0.35f);
			EventManager.Instance.AddEvent(mapMoveEvent);

            m_battle.m_newlyUnlocked = false;
			return true;
        }
        return false;
    }
}
