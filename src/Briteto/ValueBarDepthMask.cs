using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// generic class to allow use of bar interfaces
	/// </summary>
	public class ValueBarDepthMask : MonoBehaviour
	{
		public tk2dTextMesh			m_valueText;			// the display text on the bar
		
		/// <summary>
		/// Mask width in world units at an empty bar; e.g. 25% full gives a width of 3.8 × 0.75 =
		/// 2.85.
		/// </summary>
		public float				m_maskWidth = 3.8f;
		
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
		
		public tk2dUIMask m_depthMask;
		
		// Use this for initialization
		protected virtual void Awake ()
		{
		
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
			// Unlike ValueBar, this does not redraw the mask; SetNewValue must be called to show
			// the fill.
			m_maxValue = maxValue;
			m_currentValue = maxValue;
		}
		
		
		/// <summary>
		/// Sets the bar with a new value
		/// </summary>
		/// <param name="newValue">
		/// A <see cref="System.Single"/>
		/// </param>
		public void SetNewValue(float newValue)
		{
			m_currentValue = Mathf.Clamp(newValue, 0.0f, m_maxValue);

			if(m_depthMask != null)
			{
				float percentage = m_currentValue / m_maxValue;

				m_depthMask.size = new Vector2(m_maskWidth * (1-percentage), m_depthMask.size.y);
				// The mask has to be rebuilt for its size change to take effect.
				m_depthMask.Build();
			}
			
			// If a display text is present, update the new value
			if(m_valueText != null) 
			{
				m_valueText.text = Mathf.Ceil(m_currentValue).ToString();
			}
		}
	}
}
