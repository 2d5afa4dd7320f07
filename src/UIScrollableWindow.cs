/*
 * Lets the user drag the first child of this object inside the window and fling it on release.
 * RefreshWindow measures the window and the content from their box colliders, aligns the content,
 * and decides per axis whether it can scroll. The tk2dUIItem press and release events start and
 * end a drag. While the window is pressed, Update moves the content only after the pointer has
 * moved far enough to stop counting as a click. After release, the averaged recent velocity decays
 * each frame, and the content is pushed back wherever it would leave the window on an axis where
 * it is larger.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates a scrollable UI window.
/// </summary>
public class UIScrollableWindow : MonoBehaviour
{
	#region Enums

	public enum VerticalAlign { Top, Middle, Bottom }
	public enum HoriontalAlign { Left, Center, Right }

	#endregion

	/// <summary>
	/// Drag distance, in inches, that turns a press into a scroll instead of a click; Start
	/// converts it to pixels.
	/// </summary>
	public static float SCROLL_THRESHOLD_IN_INCHES = 0.1f;

	#region Members

	public bool resizeToScreenWidth = false;

	public HoriontalAlign horizontalAlign = HoriontalAlign.Left;
	public VerticalAlign verticalAlign = VerticalAlign.Top;

	#region non-copied variables
	/// <summary>
	/// Holds at most 10 of the latest drag velocities, recorded only after the click threshold is
	/// passed; their average becomes the fling speed on release.
	/// </summary>
	private Queue<Vector2> previousVelocities;
	private GameObject content;
	private	Vector2 previousMousePosition;
	private	bool isPreviousMousePositionValid;
	private	bool isCurrentlyPressed;
	private Vector2 dragVelocity;
	private Vector2 releaseVelocity;
	private tk2dCamera tk2dCameraScript;
	private tk2dUIItem tk2dUIItemScript;
	private Rect windowRect;
	private Rect contentRect;
	private Vector2 onDownPosition;
	private float movementThreshold;
	#endregion

	#endregion

	#region Properties

	/// <summary>
	/// 1 on each axis where the content is larger than the window and 0 otherwise; multiplying
	/// velocities by it locks the other axis.
	/// </summary>
	public Vector2 scrollMask { get; set; }
	/// <summary>
	/// Set true on press and on release, and false once a drag passes the threshold; while it is
	/// true, Update records no velocity and moves nothing.
	/// </summary>
	public bool allowRegisterClick { get; set; }

	#endregion

	#region Public Methods

	// Purpose:		Called before update.
	// Parameters:
	// Returns:
	private void Start()
	{
		// Screen.dpi is 0 when the device cannot report it, so 160 dpi is assumed then; for
		// example 0.1 inch at 320 dpi gives 32 pixels.
		movementThreshold = Screen.dpi > 0
								? SCROLL_THRESHOLD_IN_INCHES * Screen.dpi
								: SCROLL_THRESHOLD_IN_INCHES * 160f;

		tk2dUIItemScript = this.GetComponent<tk2dUIItem>();
		tk2dUIItemScript.OnDown += UIScrollableWindow_OnDown;
		tk2dUIItemScript.OnRelease += UIScrollableWindow_OnRelease;
		previousVelocities = new Queue<Vector2>();

		RefreshWindow();
	}
	
	private void OnEnable()
	{
		RefreshWindow();
	}

	// Purpose:		Called every frame.
	// Parameters:
	// Returns:
	private void Update()
	{
		if(isCurrentlyPressed)
		{
			// Converts pixels to camera units centred on the screen; for example at 1000 pixels
			// wide and 20 units of extent, mouse x 750 gives (1.5 - 1) * 0.5 * 20 = 5.
			Vector2 screenPosition = new Vector2((Input.mousePosition.x / Screen.width * 2.0f - 1.0f) * 0.5f * tk2dCameraScript.ScreenExtents.width,
				 													(Input.mousePosition.y / Screen.height * 2.0f - 1.0f) * 0.5f * tk2dCameraScript.ScreenExtents.height);
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

			if(isPreviousMousePositionValid)
			{
				// Velocity is in units per second, so this frame's distance is rebuilt from it
				// below; the mask zeroes the axis that cannot scroll.
				dragVelocity = screenPosition - previousMousePosition;
				dragVelocity /= Time.deltaTime;
				dragVelocity = new Vector2 (dragVelocity.x * scrollMask.x, dragVelocity.y * scrollMask.y);
			}
			
			previousMousePosition = screenPosition;
			isPreviousMousePositionValid = true;
			
			Vector3 tempDragDistance = new Vector3(dragVelocity.x * Time.deltaTime, dragVelocity.y * Time.deltaTime, 0.0f);

			// De-register button clicks if a slide beyond the movementThreshold in pixels has been detected
			if (allowRegisterClick && tempDragDistance.sqrMagnitude > 0.0f &&
				Vector2.Distance(onDownPosition, mousePos) >= movementThreshold)
			{
				allowRegisterClick = false;
			}

			if (!allowRegisterClick)
			{
				if (previousVelocities.Count == 10)
				{
					previousVelocities.Dequeue();
				}
				previousVelocities.Enqueue(dragVelocity);

				// Move parent due to hierarchy issues with physics and tk2D
				content.transform.position += tempDragDistance;
			}
		}
		else if(releaseVelocity.magnitude > 0.0f)
		{
			// Decays by 0.92 per sixtieth of a second whatever the frame rate; at 30 fps one frame
			// multiplies by 0.92 squared, about 0.846.
			releaseVelocity = releaseVelocity * Mathf.Pow(0.92f, 60.0f * Time.deltaTime);
			content.transform.position += new Vector3(releaseVelocity.x * Time.deltaTime * scrollMask.x, releaseVelocity.y * Time.deltaTime * scrollMask.y, 0.0f);
			
			if(releaseVelocity.magnitude < 0.01)
			{
				releaseVelocity = Vector2.zero;
			}
		}
		
		// handle horizontal clamping
		if(contentRect.width > windowRect.width)
		{
			// Clamping runs every frame, pressed or not, and only on an axis where the content is
			// larger; an overshot edge is snapped back and that axis's velocities are zeroed so a
			// fling cannot push past it.
			if(contentRect.xMin + content.transform.position.x > (windowRect.xMin + this.transform.position.x))
			{
				dragVelocity = new Vector2(0.0f, dragVelocity.y);
				releaseVelocity = new Vector2(0.0f, releaseVelocity.y);
				
				// Move parent due to hierarchy issues with physics and tk2D
				content.transform.position = new Vector3(windowRect.xMin + this.transform.position.x - contentRect.xMin, content.transform.position.y, content.transform.position.z);
			}
			else if(contentRect.xMax + content.transform.position.x < (windowRect.xMax + this.transform.position.x))
			{
				dragVelocity = new Vector2(0.0f, dragVelocity.y);
				releaseVelocity = new Vector2(0.0f, releaseVelocity.y);
				
				// Move parent due to hierarchy issues with physics and tk2D
				content.transform.position = new Vector3(windowRect.xMax + this.transform.position.x - contentRect.xMax, content.transform.position.y, content.transform.position.z);
			}
		}
		
		// handle vertical clamping
		if(contentRect.height > windowRect.height)
		{
			if(contentRect.yMin + content.transform.position.y > (windowRect.yMin + this.transform.position.y))
			{
				// clamp the velocities in the y axis
				dragVelocity = new Vector2(dragVelocity.x, 0.0f);
				releaseVelocity = new Vector2(releaseVelocity.x, 0.0f);
				
				// Move parent due to hierarchy issues with physics and tk2D
				content.transform.position = new Vector3(content.transform.position.x, windowRect.yMin + this.transform.position.y - contentRect.yMin, content.transform.position.z);
			}
			else if(contentRect.yMax + content.transform.position.y < (windowRect.yMax + this.transform.position.y))
			{
				// clamp the velocities in the y axis
				dragVelocity = new Vector2(dragVelocity.x, 0.0f);
				releaseVelocity = new Vector2(releaseVelocity.x, 0.0f);
				
				// Move parent due to hierarchy issues with physics and tk2D
				content.transform.position = new Vector3(content.transform.position.x, windowRect.yMax + this.transform.position.y - contentRect.yMax, content.transform.position.z);
			}
		}
	}
	
	// Purpose:		Called when down occurs on the window.
	// Parameters:
	// Returns:
	private void UIScrollableWindow_OnDown()
	{
		// Storing the press point here makes the first Update measure velocity from where the
		// press started.
		Vector2 screenPosition = new Vector2((Input.mousePosition.x / Screen.width * 2.0f - 1.0f) * 0.5f * tk2dCameraScript.ScreenExtents.width,
				 													(Input.mousePosition.y / Screen.height * 2.0f - 1.0f) * 0.5f * tk2dCameraScript.ScreenExtents.height);
		
		previousMousePosition = screenPosition;
		previousVelocities.Clear();
		previousVelocities.TrimExcess();
		isPreviousMousePositionValid = true;
		isCurrentlyPressed = true;

		allowRegisterClick = true;
		onDownPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}
	
	// Purpose:		Called when ups occurs on the window.
	// Parameters:
	// Returns:
	private void UIScrollableWindow_OnRelease()
	{
		releaseVelocity = Vector2.zero;
		
		foreach(Vector2 velocity in previousVelocities)
		{
			releaseVelocity += velocity;
		}

		// The fling speed is the mean of the recorded velocities; for example 4, 6 and 8 units per
		// second give 6.
		releaseVelocity /= previousVelocities.Count;

		isCurrentlyPressed = false;
		isPreviousMousePositionValid = false;
		
		allowRegisterClick = true;
	}

	public void RefreshWindow()
	{
		// Needs a MainCamera-tagged object with a tk2dCamera, and box colliders on this object and
		// its first child; the colliders' sizes define the window and the content.
		content = transform.GetChild (0).gameObject;
		GameObject mainCamera = GameObject.FindWithTag("MainCamera");
		tk2dCameraScript = mainCamera.GetComponent<tk2dCamera>();
		
		// ...and then the size of the view area
		BoxCollider controlBoxCollider = this.GetComponent<BoxCollider>();
		
		if(resizeToScreenWidth)
		{
			controlBoxCollider.size = new Vector3(tk2dCameraScript.ScreenExtents.width, controlBoxCollider.size.y, controlBoxCollider.size.z);
		}

		Vector3 controlSize = controlBoxCollider.size;
		
		// then the size of the content that will be moved within the view
		controlBoxCollider = content.GetComponent<BoxCollider>();
		Vector3 contentSize = controlBoxCollider.size;
		
		// Both rects are centred on the origin, so their edges become world positions only after
		// adding the owning transform's position; a content collider 30 wide gives xMin -15.
		contentRect = new Rect(-0.5f * contentSize.x, -0.5f * contentSize.y, contentSize.x, contentSize.y);
		windowRect = new Rect(-0.5f * controlSize.x, -0.5f * controlSize.y, controlSize.x, controlSize.y);
		
		switch(horizontalAlign)
		{
			case HoriontalAlign.Left:
				
				// Shifts the content so its left edge meets the window's; with window width 20,
				// content width 30 and both at x 0, adjust is -10 - (-15) = 5.
				Vector3 adjust = new Vector3((windowRect.xMin + this.transform.position.x) - (contentRect.xMin + content.transform.position.x), 0.0f, 0.0f);
				content.transform.position = content.transform.position + adjust;
				break;
				
			case HoriontalAlign.Center:
				
				content.transform.position = new Vector3(this.transform.position.x, content.transform.position.y, content.transform.position.z);
				break;
				
			case HoriontalAlign.Right:
				
				adjust = new Vector3((windowRect.xMax + this.transform.position.x) - (contentRect.xMax + content.transform.position.x), 0.0f, 0.0f);
				content.transform.position = content.transform.position + adjust;
				break;
		}
		
		switch(verticalAlign)
		{
			case VerticalAlign.Top:
				
				Vector3 adjust = new Vector3(0.0f, (windowRect.yMax + this.transform.position.y) - (contentRect.yMax + content.transform.position.y), 0.0f);
				content.transform.position = content.transform.position + adjust;
				break;
				
			case VerticalAlign.Middle:
				
				content.transform.position = new Vector3(content.transform.position.x, this.transform.position.y, content.transform.position.z);
				break;
				
			case VerticalAlign.Bottom:
				
				adjust = new Vector3(0.0f, (windowRect.yMin + this.transform.position.y) - (contentRect.yMin + content.transform.position.y), 0.0f);
				content.transform.position = content.transform.position + adjust;
				break;
		}
		
		Vector2 axisMask = Vector2.zero;
		
		if(contentRect.width > windowRect.width)
		{
			axisMask.x = 1.0f;
		}
		
		if(contentRect.height > windowRect.height)
		{
			axisMask.y = 1.0f;
		}
		
		scrollMask = axisMask;
	}
	
	/// <summary>
	/// Will attempt to center the child item of this window on the x axis only.
	/// </summary>
	/// <param name="itemName">The GameObject child item name.</param>
	public void CenterOnItem(string itemName)
	{
		horizontalAlign = HoriontalAlign.Center;
		RefreshWindow();
		
		GameObject content = this.transform.GetChild(0).gameObject;
		GameObject child = null;
		
		// Only direct children of the content are searched, and the first matching name wins; with
		// no match the content just stays centred.
		for(int i = 0; i < content.transform.childCount; ++i)
		{
			if(content.transform.GetChild(i).name == itemName)
			{
				child = content.transform.GetChild(i).gameObject;
				break;
			}
		}
		
		if(child != null)
		{
			Vector3 contentPos = content.transform.localPosition;
			// Negating the child's local x puts it at the window's x when the content is unscaled;
			// the position is not clamped here, but the next Update clamps it if the content is
			// wider than the window.
			contentPos.x = -child.transform.localPosition.x;
			content.transform.localPosition = contentPos;
		}
	}
	#endregion
}
