using UnityEngine;

/// <summary>
/// Base of the UI elements: holds the game manager and shows or hides the element.
/// </summary>
public class uiObject : MonoBehaviour
{
	protected GameManager m_gameManager;

	protected virtual void Awake()
	{
		m_gameManager = GameManager.Instance;
	}

	protected virtual void Start()
	{
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}
