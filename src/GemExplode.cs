/*
 * Plays one randomly chosen, tinted debris effect from parallel effect and animator arrays, with
 * activeEffect holding its index or -1 for none. Start hides all effects, SetGemColour shows one
 * and Disable hides it. While the pooled object is active, pause and unpause events for this
 * instance hide or reshow it.
 */
using UnityEngine;
using Briteto;

public class GemExplode : MonoBehaviour 
{
	int activeEffect;

    public ColourSetter[] explodeEffect;
	public Animator[] explodeAnimator;

	public PoolObject poolObject;
    
	EventManager eventManager;

	void Awake()
	{
		eventManager = EventManager.Instance;
	}

    void Start()
    {
        SetRenderersAll(false);
		activeEffect = -1;
    }

	void Update()
	{
		UpdatePause();
	}

    public void SetGemColour(Color in_colour)
    {
		// Integer Random.Range excludes its upper bound, so three effects give index 0, 1 or 2.
		activeEffect = Random.Range(0, explodeEffect.Length);

		explodeAnimator[activeEffect].enabled = true;
		explodeAnimator[activeEffect].Play("Debris", 0, 0.0f);
		SetRendererSelected(true);
		explodeEffect[activeEffect].SetColour(in_colour);
    }

	// Called when not using this effect
	public void Disable()
	{
		if(activeEffect == -1)
		{
			return;
		}

		SetRendererSelected(false);
		activeEffect = -1;
	}

   	void SetRenderersAll(bool set)
    {
		// explodeAnimator is indexed by explodeEffect's length, so it needs at least as many
		// entries.
		for(int i = 0; i < explodeEffect.Length; i++)
        {
			explodeEffect[i].SetEnabled(set);
			explodeAnimator[i].enabled = set;
		}
    }

	void SetRendererSelected(bool set)
	{
		if(activeEffect == -1)
		{
			return;
		}

		explodeEffect[activeEffect].SetEnabled(set);
		explodeAnimator[activeEffect].enabled = set;
	}

	void UpdatePause()
	{
		if(!poolObject.m_isActive)
		{
			return;
		}
		
		// Pause events are handled before unpause ones, so a frame with both ends shown.
		while(eventManager.HasEvent(eEvent.GamePaused, this.GetInstanceID()))
		{
			eventManager.NextEvent(eEvent.GamePaused, this.GetInstanceID());
			SetRendererSelected(false);
		}
		while(eventManager.HasEvent(eEvent.GameUnPaused, this.GetInstanceID()))
		{
			eventManager.NextEvent(eEvent.GameUnPaused, this.GetInstanceID());
			SetRendererSelected(true);
		}
	}
}
