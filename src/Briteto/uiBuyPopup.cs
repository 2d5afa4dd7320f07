/*
 * Drives a purchase confirmation popup. SetData stores the cost, writes the texts, enables or
 * greys the buy button against the user's medallions, and hooks a caller-supplied action to the
 * buy button's click. Buy and Cancel each post a purchase-popup event carrying this popup. Cancel
 * and OnDisable also unhook the caller's action.
 */
using UnityEngine;

namespace Briteto
{
	public class uiBuyPopup : MonoBehaviour
	{
		public uiButton m_buyBtn;
		public uiButton m_cancelBtn;
		public uiButton m_screenFadeBtn;
		
		public tk2dTextMesh m_costText;
		public DropShadowText m_descriptionText;
		
		public Animator m_animator;

        /// <summary>
        /// Starts at int.MaxValue, so MedallionCost reads as unaffordable until SetData runs.
        /// </summary>
        int m_cost = int.MaxValue;
		System.Action m_onBuyClickAction;

		public int MedallionCost
		{
			get
			{
				return m_cost;
			}
		}
		
		// Use this for initialization
		void Start()
		{
			m_buyBtn.Button.OnClick += Buy;
			m_cancelBtn.Button.OnClick += Cancel;
			m_screenFadeBtn.Button.OnClick += Cancel;
		}
		
		void OnDisable()
		{
			// Removing the stored action here keeps it from firing on a later buy click after
			// SetData hooks another one.
			m_buyBtn.Button.OnClick -= this.m_onBuyClickAction;

			m_onBuyClickAction = null;
		}
		
		public void SetData(int in_cost, string in_descriptionLocalised, System.Action OnBuyAction)
		{
			m_cost = in_cost;

			m_buyBtn.Button.OnClick += OnBuyAction;
			m_onBuyClickAction = OnBuyAction;
            m_descriptionText.text = in_descriptionLocalised;
			// The "#,##0" format groups thousands, so 12500 shows as 12,500.
			m_costText.text = m_cost.ToString("#,##0");
			// Buy is greyed when the player can't afford it, and enabled again for an affordable
			// purchase.
			if (User.Instance.Medallions < m_cost)
			{
				m_buyBtn.DisableGreyOut();
			}
			else
			{
				m_buyBtn.Enable();
			}
		}


        void Cancel()
        {
			m_buyBtn.Button.OnClick -= this.m_onBuyClickAction;

			m_onBuyClickAction = null;
			
			EventPurchasePopup ev = new EventPurchasePopup(uiEventAction.Closed, this);
            EventManager.Instance.AddEvent(ev.AsEvent);
        }



		void Buy()
		{
			EventPurchasePopup ev = new EventPurchasePopup(uiEventAction.Accepted, this);
			EventManager.Instance.AddEvent(ev.AsEvent);
		}
	}
}
