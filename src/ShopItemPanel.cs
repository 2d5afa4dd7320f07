/*
 * Shows one shop product. Initialise fills in the description, art, discount banner and price, and
 * stores the product id and a buy callback. Start subscribes to the buy button's click, and each
 * click passes this panel to the stored callback. A click before any callback has been stored does
 * nothing.
 */
using UnityEngine;

public class ShopItemPanel : MonoBehaviour
{
	#region Members

	public enum ShopPanelType
	{
		Standard,
		Tall,
		Count
	}

	#region Delegates

	public delegate void OnBuy(ShopItemPanel shopItemPanel);

	#endregion


	public uiButton m_buyButton;
	public DropShadowText m_description;
	public tk2dSprite m_imageSprite;
	public GameObject m_specialBanner;
	public DropShadowText m_specialAmount;
	
	public ShopPanelType m_panelType;

	private string m_shopItemId = string.Empty;
	private OnBuy m_onBuy;

	#endregion


	#region Properties

	public string ProductID
	{
		get { return m_shopItemId; }
	}
	
	#endregion


	#region Public Methods

	// Use this for initialization
	private void Start ()
	{
		m_buyButton.Button.OnClick += OnBuyButtonClicked;
	}

	public void Initialise(string descriptionLocalised, string artSpriteName, int specialAmount, string productId, string priceString, OnBuy fn_onBuy)
	{
		m_description.text = descriptionLocalised;
		m_imageSprite.SetSprite(artSpriteName);

		// The banner shows only for a positive amount, but the amount text is set anyway, so 0
		// gives "0%" behind a hidden banner.
		bool isSpecial = specialAmount > 0;
		m_specialBanner.SetActive(isSpecial);
		m_specialAmount.text = specialAmount + "%";

		m_buyButton.m_btnText.text = priceString;

		m_shopItemId = productId;
		m_onBuy = fn_onBuy;
	}

	public void SetBuyButtonEnabled(bool enable)
	{
		if(enable)
		{
			m_buyButton.Enable();
		}
		else
		{
			m_buyButton.Disable();
		}
	}

	public void UpdateBuyTitleText(string descriptionLocalised)
	{
		m_description.text = descriptionLocalised;
	}

	#endregion


	#region Private Methods

	private void OnBuyButtonClicked()
	{
		if(m_onBuy != null)
			m_onBuy(this);
	}

	#endregion
}
