using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled object that caches its gameplay components once and switches itself on or off through
/// particles or activation.
/// </summary>
public class InstanceObject : MonoBehaviour 
{
	// Public
	public InstanceType m_type = InstanceType.None;
	public int m_count = 1; // Number of instances spawned on creation
	
	public Unit Unit { get; protected set; }
	public Skill Skill { get; protected set; }
	public Corpse Corpse { get; protected set; }
	public Projectile Projectile { get; protected set; }
	
	// Private
	private Effect_Experience m_effectExperience = null;
	private EffectReturn m_effectReturn = null; // Cache the effect return component so we don't have to check for it later
	List<ParticleSystem> m_particleSystems = new List<ParticleSystem>();
	bool isParticle = false;
	InstanceManager m_manager = null;
	
	// hack to force particle visuals scale to 1
	public bool m_resetScale = false;
	
	void Awake() 
	{
		m_manager = InstanceManager.Instance;
		Unit = GetComponent<Unit>();
		Skill = GetComponent<Skill>();
		Corpse = GetComponent<Corpse>();
		Projectile = GetComponent<Projectile>();
		m_effectReturn = GetComponent<EffectReturn>();
		m_effectExperience = GetComponent<Effect_Experience>();

		// A particle system on the root switches this object to the particle path in Active, where
		// it stays active and only emission changes.
		if(GetComponent<ParticleSystem>())
		{
			m_particleSystems.Add(GetComponent<ParticleSystem>());
			isParticle = true;
		}
		
		// this climbs all children to collect particle systems like with arrow trails
		for(int i = 0; i < transform.childCount; i++)
		{
			// Only direct children are checked; deeper descendants are not collected.
			if(transform.GetChild(i).GetComponent<ParticleSystem>())
			   m_particleSystems.Add(transform.GetChild(i).GetComponent<ParticleSystem>());
		}

	}

	/**
	 * Called when we wish to return this object to the object pool
	 */
	public void ReturnInstanceObject()
	{
		m_manager.Return(this);
	}

	public void Active(bool in_active)
	{
		// Particle objects are never deactivated here, only their emission and helper components
		// are toggled.
		if(isParticle)
		{
			foreach(ParticleSystem ps in m_particleSystems)
			{
				ps.enableEmission = in_active;
				if(in_active)
					ps.Play();
				else
					ps.Stop();
			}
			
			if(m_effectReturn != null)
			{
				m_effectReturn.enabled = in_active;
			}
			
			if(m_effectExperience != null)
			{
				m_effectExperience.enabled = in_active;
			}
		}
		else
		{
			// Gem explosions are always told to Disable, even when in_active is true and the object is
			// being activated.
			if(GetComponent<GemExplode>() != null)
			{
				GetComponent<GemExplode>().Disable();
			}
			
			gameObject.SetActive(in_active);
		}
	}
}
