using UnityEngine;
using Briteto;

public class FBFriend : MonoBehaviour
{
	// id = fb id, not to be confused with the public var int id
	public string fbId = string.Empty;
	public string picUrl;
	public string fbName;
	public int id = -1;
	public int progress = -1;
	public bool expanded = false;
	public Texture texture;
	public int requestedRevival = 0;
	public bool genderIsMale = true;

	public GameObject plusIcon;
	public bool isTop;

	public uiButton friendBtn;
	public Animator m_animator;

	/// <summary>
	/// Start subscribes to the button click, so friendBtn must be assigned before the object first
	/// becomes active.
	/// </summary>
	void Start()
	{
		tk2dUIItem btnClickEvent = friendBtn.Button; // Gets the actual Button

		btnClickEvent.OnClick += ExpandFriends; // Assigns the ExpandFriends function to the button press event

		m_animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Sets values for each FB Friend from Facebook API
	/// </summary>
	public void Setup(Texture2D t, bool active)
	{
		// Expects child 0 to carry the avatar MeshRenderer and its own child 0 to carry the name
		// text mesh.
		MeshRenderer mRenderer = transform.GetChild(0).gameObject.GetComponent<MeshRenderer>();

		// if a texture is already set, destroy it
		if(mRenderer.material.mainTexture != null)
		{
			// Destroys the previous texture so repeated Setup calls don't leak textures; a texture
			// shared elsewhere would be destroyed too.
			Destroy(mRenderer.material.mainTexture);
		}

		mRenderer.material.mainTexture = t;
		// Resets the tint to opaque white so the new picture shows in its own colours.
		mRenderer.material.color = Color.white;

		tk2dTextMesh nameText = transform.GetChild(0).GetChild(0).gameObject.GetComponent<tk2dTextMesh>();
		nameText.text = fbName;

		gameObject.SetActive(active);
	}

	/// <summary>
	/// Only acts while not expanded; the map screen performs the expansion for every friend at this
	/// node's progress value.
	/// </summary>
	public void ExpandFriends()
	{
		// Do no expand if already expanded
		if (expanded != true)
		{
			if(isTop)
			{
				// we must disable the "+" icon before we expand
				plusIcon.SetActive(false);
			}
			// Call the local player to expand friends
			if(ScreenMap.Instance != null)
				ScreenMap.Instance.ExpandFBFriendsAtNode(progress);
		}
	}

	/// <summary>
	/// Collapse FB Friends back to 0 x axis
	/// </summary>
	public void Collapse()
	{
		// Waits 2.7 seconds before collapsing so the name stays readable after expanding.
		Invoke("CollapseName", 2.7f);
	}

	/// <summary>
	/// Collapse FB Friend name
	/// </summary>
	public void CollapseName()
	{
		// Incase the object is disabled before it collapses
		if(!gameObject.activeInHierarchy)
			return;

		// Hides the name first, then slides back to x = 0 over one second.
		m_animator.SetBool("showName", false);
				
		float time = 1;
		EffectManager.MoveTo(this, gameObject, new Vector3(0, transform.localPosition.y, transform.localPosition.z), time, Briteto.EffectManager.TransformData.TransitionType.Smooth, null, false, true);
		// Clears the expanded flag only after the move time ends, so a click during the slide is
		// ignored.
		Invoke("SetExpanded", time);
	}

	/// <summary>
	/// After collapsing set back to default
	/// </summary>
	public void SetExpanded()
	{
		expanded = false;
		if(isTop)
		{
			plusIcon.SetActive(true);
		}
	}
}
