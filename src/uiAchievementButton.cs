/*
 * Opens the achievements UI on click. Whether it is enabled follows map, inspect and revive screen
 * events, but only while a network platform is connected. Every enable goes through the Enable
 * override, which refuses when disconnected. So the Closed, Accepted and Revived paths below
 * cannot turn it on without a connection.
 */
using UnityEngine;

using Briteto;

public class uiAchievementButton : uiButton
{
	protected override void Start()
	{
		base.Start();
		
		// Sets the first state: enabled when connected, otherwise greyed out.
		CheckConnectionState();
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Check map button events
		while(m_eventManager.HasEvent(eEvent.MapDisable, GetInstanceID()))
		{
			m_eventManager.NextEvent(eEvent.MapDisable, GetInstanceID());
			
			Disable();
		}
		
		while(m_eventManager.HasEvent(eEvent.MapEnable, GetInstanceID()))
		{
			m_eventManager.NextEvent(eEvent.MapEnable, GetInstanceID());
			
			// A MapEnable re-checks the connection instead of enabling outright, so a disconnected
			// button returns to greyed out.
			CheckConnectionState();
		}

		while(m_eventManager.HasEvent(eEvent.InspectBattle, GetInstanceID()))
		{
			EventInspectBattle evt = (EventInspectBattle)m_eventManager.NextEvent(eEvent.InspectBattle, GetInstanceID());
			
			switch(evt.m_action)
			{
			case uiEventAction.Opened:
			{
				// Opening the inspect screen greys the button out; closing or accepting it calls
				// Enable, which still checks the connection.
				DisableGreyOut();
			}
			break;
			
			case uiEventAction.Closed:
			{
				Enable();
			}
			break;
			
			case uiEventAction.Accepted:
			{
				Enable();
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
				// The revive screen uses plain Disable, not the greyed-out state. Closing,
				// requesting or reviving all re-enable it through the same connection check.
				Disable();
			}
			break;
			
			case uiEventAction.Closed:
			case uiEventAction.Requested:
			case uiEventAction.Revived:
			{
				Enable();
			}
			break;
			}
		}
	}
	
	override protected void ButtonClicked()
	{
		base.ButtonClicked();
		
		// Open Achievements
		UM_GameServiceManager.instance.ShowAchievementsUI();
	}

	public override void Enable()
	{
		// if we're not connected to a network platform then we should never be enabled.
		if (!NetworkManager.Instance.PlatformConnected())
			return;

		base.Enable();
	}
	
	void CheckConnectionState()
	{
		// disable this button if we are not connected to a network platform
		if (NetworkManager.Instance.PlatformConnected())
		{
			Enable();
		}
		else
		{
			DisableGreyOut();
		}
	}	
}
