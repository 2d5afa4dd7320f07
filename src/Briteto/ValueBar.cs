using UnityEngine;
using System.Collections;

namespace Briteto
{
	/// <summary>
	/// generic class to allow use of bar interfaces
	/// </summary>
	public class ValueBar : MonoBehaviour
	{
		public GameObject			m_barValue;				// stores the value sprite
		public tk2dTextMesh			m_valueText;			// the display text on the bar
		
		private float				m_maxValue = 100.0f;
		private float				m_currentValue = 100.0f;
		
		public float				CurrentValue 
		{
			get { return m_currentValue; }
		}
		
		public float				MaxValue 
		{
			get { return m_maxValue; }
			set { m_maxValue = value; }
		}

		private float				m_valueBarWidth = 100.0f;
		
		public tk2dSlicedSprite m_slicedSpriteValue;
		
		// Use this for initialization
		protected virtual void Awake ()
		{
			// Needs m_barValue set; without a sliced sprite only the text updates.
			m_slicedSpriteValue = m_barValue.GetComponent<tk2dSlicedSprite>();
			
			// Store the x size of the value bar, as we will need to resize this later
			if(m_slicedSpriteValue != null)
				m_valueBarWidth = m_slicedSpriteValue.dimensions.x;
		}
		
		// Use this for initialization
		protected virtual void Start () 
		{
		
		}
		
		/// <summary>
		/// Sets the bar's maximum value and fills the bar
		/// </summary>
		/// <param name="maxValue">
		/// A <see cref="System.Single"/>
		/// </param>
		public void Initialise(float maxValue)
		{
			// Setting the max also refills the bar to full.
			m_maxValue = maxValue;
			SetNewValue(m_maxValue);
		}
		
		/// <summary>
		/// Sets the bar with a new value
		/// </summary>
		/// <param name="newValue">
		/// A <see cref="System.Single"/>
		/// </param>
		public void SetNewValue(float newValue)
		{
			// Clamps to 0 to max; a max of 0 leaves the bar hidden, because the value is then 0.
			m_currentValue = Mathf.Clamp(newValue, 0.0f, m_maxValue);
			
			// first update the bar value
			if(m_slicedSpriteValue != null)
			{
				// Hides the sprite at zero, since a sliced sprite can't be shown at zero width.
				if(m_currentValue <= 0)
				{
					m_slicedSpriteValue.gameObject.SetActive(false);
				}
				else
				{
					if(m_slicedSpriteValue.gameObject.activeSelf == false)
						m_slicedSpriteValue.gameObject.SetActive(true);
					
					// Example: 30 of 120 on a 200-wide bar gives a width of 50.
					float percentage = m_currentValue / m_maxValue;
					m_slicedSpriteValue.dimensions = new Vector2(m_valueBarWidth * percentage, m_slicedSpriteValue.dimensions.y);
				}
			}
			
			// If a display text is present, update the new value
			if(m_valueText != null) 
			{
				// Rounds up, so 0.2 shows as 1 and the text reads 0 only when the bar is empty.
				m_valueText.text = Mathf.Ceil(m_currentValue).ToString();
			}
		}
		
		// Purpose:	Fade in or out this value bars sprites
		// Params:	If true fade in, if false fade out
		// Returns:	Void
		public void SetVisible(bool visible, float duration = 0.0f)
		{
			tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();
			
			if(sprites != null)
			{
				// have the value instantly visible
				if(duration <= 0.0f)
				{
					int iMax = sprites.Length;
					for(int i = 0; i < iMax; ++i)
					{
						Color c = sprites[i].color;
						
						if(visible == true)
						{
							sprites[i].color = new Color(c.r, c.g, c.b, 1.0f);
						}
						else
						{
							sprites[i].color = new Color(c.r, c.g, c.b, 0.0f);
						}
						
						sprites[i].GetComponent<Renderer>().enabled = visible;
						sprites[i].enabled = visible;
					}
				}
				else
				{
					for(int i = 0, iMax = sprites.Length; i < iMax; ++i)
					{
						// Enables everything first so a fade-in is visible from the start.
						sprites[i].GetComponent<Renderer>().enabled = true;
						sprites[i].enabled = true;
					}
					
					// Coroutines can't start on an inactive object, so no fade happens then.
					if(gameObject.activeInHierarchy)
					{
						// Fade to the required value
						StartCoroutine(FadeSprites(sprites, !visible, duration));
					}
				}
			}
		}

		/// <summary>
		/// Sprites from different modules can be faded, such as the shadow and unit model
		/// </summary>
		public IEnumerator FadeSprites(tk2dBaseSprite[] fadeSprites, bool fadeOut, float fadeTime=1)
		{
			if (fadeSprites != null)
			{
				int numSprites = fadeSprites.Length;
				// Only RGB is kept from each sprite; alpha is driven by the timer.
				Color[] originalColors = new Color[numSprites];
				
				for (int i = 0; i < numSprites; ++i)
				{
					originalColors[i] = fadeSprites[i].color;
				}
				
				if (fadeOut == false) 
				{
					for (int i = 0; i < numSprites; ++i)
					{
						fadeSprites[i].GetComponent<Renderer>().enabled = true;
						fadeSprites[i].enabled = true;
					}
				}
				
				bool fading = true;
				float fadeTimer = 0.0f;
				float lerpValue = 0.0f;
				
				while (fading) 
				{
					fadeTimer += Time.deltaTime;
					
					if (fadeOut) 
					{
						// Fade-out begins at alpha 1, whatever the starting alpha was.
						lerpValue = 1.0f - fadeTimer / fadeTime;
					} 
					else 
					{
						lerpValue = fadeTimer / fadeTime;
					}
					
					for (int i = 0; i < numSprites; ++i)
					{
						Color tempColor = originalColors[i];
						fadeSprites[i].color = new Color(tempColor.r, tempColor.g, tempColor.b, lerpValue);
					}
					
					// A fade-in ends when lerpValue reaches 1, a fade-out when it falls to 0.
					if (fadeOut ? lerpValue <= 0.0f : lerpValue >= 1.0f) 
					{
						fading = false;
					}
					
					yield return new WaitForEndOfFrame();
				}
				
				if (fadeOut) 
				{
					for (int i = 0; i < numSprites; ++i)
					{
						fadeSprites[i].GetComponent<Renderer>().enabled = false;
						fadeSprites[i].enabled = false;
					}
				}
			}
		}
	}
}
