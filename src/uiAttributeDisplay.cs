/*
 * Shows one fragment attribute. SetAttribute swaps the sprite to the attribute's icon, queues the
 * attribute's sound event at this transform when it has one, and tints every buff particle sprite.
 */
using UnityEngine;
using Briteto;

public class uiAttributeDisplay : MonoBehaviour
{
	public tk2dSprite attributeSprite;
	public tk2dSprite[] buffParticles;
	
	protected Fragment.Attribute attribute;
	
	public void SetAttribute(Fragment.Attribute att)
	{
		attribute = att;
		attributeSprite.SetSprite(attribute.AsSprite());
		string name = attribute.AsSoundEventName();
		if (name != string.Empty)
		{
			EventManager.Instance.AddEvent(new EventAudio(name, transform));	
		}

		// Every listed attribute keeps white except Regenerate, which gets a pale green;
		// attributes not listed also stay white.
		Color c = Color.white;
		switch (attribute)
		{
		case Fragment.Attribute.Speed:
		case Fragment.Attribute.Strength:
		case Fragment.Attribute.Range:
		case Fragment.Attribute.Health:
		case Fragment.Attribute.AttackSpeed:
			c = Color.white;
			break;
		case Fragment.Attribute.Transform:
		case Fragment.Attribute.Rage:
		case Fragment.Attribute.Fear:
		case Fragment.Attribute.Damage:
		case Fragment.Attribute.Explosion:
		case Fragment.Attribute.Burn:
		case Fragment.Attribute.Zap:
		case Fragment.Attribute.Freeze:
			c = Color.white;
			break;
		case Fragment.Attribute.Regenerate:
			c = new Color(0.9f,1f,0.9f,1f);
			break;
		}
		for (int i=0; i<buffParticles.Length; ++i)
		{
			buffParticles[i].color = c;
		}
	}
	
	void Start () 
	{
	}
}
