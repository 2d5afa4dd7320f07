/*
 * Runs a one-shot reward chest. A click opens it, brings the player's medallion display forward,
 * enlarges it and disables its button. A later PlayParticles call hides the chest and sends coins
 * from it through one of two GameManager effects. The reward event is queued when the coins start
 * moving, and the effect's completion callback, Reset, restores the display to the position and
 * scale saved at click time. ButtonClicked must run before Reset, or Reset restores the default
 * zero position and unit scale.
 */
using UnityEngine;
using Briteto;

public class uiChestButton : MonoBehaviour
{
	public delegate void Callback();

	public enum Type
	{
		Gold,
		Medallion
	}

	public enum State
	{
		Closed,
		Opened
	}

	public event Callback OnFinished;
	/// <summary>
	/// Opened makes further clicks return early until Prepare sets the state back to Closed.
	/// </summary>
	public State m_state;
	public Type m_type = Type.Medallion;
	public int m_value;
	public bool m_spawnAllCoinsAtOnce = false;
	public float m_duration = 0.6f;
	public tk2dSprite m_chest;
	public ParticleSystem m_particle;
	public ParticleSystem[] m_particles;
	public Animator m_chestAnim;
	public Animator m_bounceAnim;
	public tk2dTextMesh m_valuetxt;
	public float m_medallionInfoScalar = 1.2f;
	private Vector3 m_originalLocalPos = Vector3.zero;
	private Vector3 m_originalLocalScale = Vector3.one;

	public GameManager.BurstCoin m_burstCoinEffectData = new GameManager.BurstCoin(string.Empty, Vector3.zero, Vector4.zero, 0f, 1, 0f, Vector3.zero, null, null);

	private void Start()
	{
		// The burst type string is set only here, so changing m_type after Start affects the flowy
		// path but not burst coins.
		m_burstCoinEffectData.type = m_type.ToString();
		m_particle.Stop(true);

		GetComponent<tk2dUIItem>().OnClick += ButtonClicked;
		
		for (int i = 0; i < m_particles.Length; ++i)
		{
			m_particles[i].GetComponent<Renderer>().sortingOrder = 6;
			m_particles[i].GetComponent<Renderer>().sortingLayerID = GameManager.SORTING_LAYER_ID_UI;
		}
	}

	public void OnEnable()
	{
		m_particle.Stop(true);
	}

	// Update is called once per frame
	void Update()
	{
	}

	void ButtonClicked()
	{
		if (m_state == State.Opened)
		{
			return;
		}

		uiButton.PlayButtonClickSound("SFX/UI/Click");

		m_bounceAnim.Play("unlock");
		// The chest Animator stays off until Prepare enables it again.
		m_chestAnim.enabled = false;

		m_state = State.Opened;

		Transform medallionParent = GameManager.Instance.m_playerInfo.m_medallionParent.transform;

		m_originalLocalPos = medallionParent.localPosition;
		// Only z changes, but the whole position is saved so Reset can put it back exactly.
		medallionParent.localPosition = new Vector3(m_originalLocalPos.x, m_originalLocalPos.y, -30.0f);

		uiButton button = medallionParent.GetComponentInChildren<uiButton>();
		if (button)
		{
			button.Disable();
		}
		else
		{
			TDebug.LogWarning("Couldn't disable currency button");
		}

		Vector3 origScale = medallionParent.localScale;
		m_originalLocalScale = origScale;
		// Example: a saved scale of (1,1,1) with a scalar of 1.2 grows to (1.2,1.2,1.2) over 0.2
		// seconds, and Reset scales it back.
		origScale *= m_medallionInfoScalar;
		CoroutineManager.Instance.StartCoroutine(CoroutineManager.Instance.Scale(medallionParent, origScale, 0.2f, null));
	}

	public void PlayParticles()
	{
		m_particle.Play(true);
		GetComponent<PSSimulateUnscaledTime>().Restart();
		m_chest.GetComponent<Renderer>().enabled = false;
		if (m_spawnAllCoinsAtOnce)
		{
			// Only the spawn point and the two callbacks are refreshed on the shared burst data;
			// its other fields keep whatever values the component holds.
			m_burstCoinEffectData.spawn = transform.position;
			m_burstCoinEffectData.onCoinsStartMoving = OnCoinsStartMoving;
			m_burstCoinEffectData.callback = Reset;
			StartCoroutine(GameManager.Instance.PurchaseEffectsBurst(m_burstCoinEffectData, m_duration, false));
		}
		else
		{
			// Coins fly toward the medallion display's world position, with Reset as the
			// completion callback.
			GameManager.FlowyCoin flowyCoinEffectData = new GameManager.FlowyCoin(m_type.ToString(), transform.position, new Vector4(-0.4f, 0.4f, -0.4f, 0.4f), 0, new Vector2(0.1f, 1f), GameManager.Instance.m_playerInfo.m_medallionParent.transform.position, Reset, OnCoinsStartMoving);
			StartCoroutine(GameManager.Instance.PurchaseEffects(flowyCoinEffectData, m_duration, true));
		}
		m_valuetxt.text = "+" + m_value;
	}

	public void OnCoinsStartMoving()
	{
		// Any type other than Medallion awards gold.
		if (m_type == Type.Medallion)
		{
			EventManager.Instance.AddEvent(new EventMedallionAdd(m_value, true));
		}
		else
		{
			EventManager.Instance.AddEvent(new EventGoldAdd(m_value));
		}
	}
	
	void Reset()
	{
		Prepare();

		Transform medallionParent = GameManager.Instance.m_playerInfo.m_medallionParent.transform;
		CoroutineManager.Instance.StartCoroutine(CoroutineManager.Instance.Scale(medallionParent, m_originalLocalScale, 0.2f, null));
		medallionParent.localPosition = m_originalLocalPos;

		// While a tutorial is active, the medallion button stays disabled.
		if (!TutorialManager.IsActive())
		{
			uiButton button = medallionParent.GetComponentInChildren<uiButton>();
			if (button)
			{
				button.Enable();
			}
			else
			{
				TDebug.LogWarning("Couldn't enable medallion button");
			}
		}
		
		// With no subscribers the event is null, so invoking it unchecked would throw.
		if (OnFinished != null)
		{
			OnFinished();
		}
	}

	public void Prepare()
	{
		m_state = State.Closed;
		m_chest.GetComponent<Renderer>().enabled = true;
		m_chestAnim.enabled = true;
		m_bounceAnim.Play("jump");
	}
}
