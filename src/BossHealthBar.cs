/*
 * Keeps the boss health bar hidden or shown by battle events, on top of the value display ValueBar
 * provides.
 */
using UnityEngine;

using Briteto;

public class BossHealthBar : ValueBar
{
    public tk2dBaseSprite[] m_healthBarSprites;
    
	// Declaring references here
	EventManager m_eventManager = null;

    protected override void Start()
    {
        base.Start();

		// Initialising instance references
		m_eventManager = EventManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
		// Both queues are keyed by this instance's ID and drained fully each frame. Hide events
		// run before GameState events, so if both arrive in one frame, WarStart wins and the bar
		// ends visible.
		while(m_eventManager.HasEvent(eEvent.BattleUIHide, GetInstanceID()))
		{
			m_eventManager.NextEvent(eEvent.BattleUIHide, GetInstanceID());

			this.SetVisible(false);
		}

        while (m_eventManager.HasEvent(eEvent.GameState, GetInstanceID()))
        {
            EventGameState evt = (EventGameState)m_eventManager.NextEvent(eEvent.GameState, GetInstanceID());
            
            if (evt.m_state == EventGameState.eGameState.WarStart)
            {
                this.SetVisible(true);
            }
        }
    }
}
