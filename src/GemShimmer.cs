/*
 * Shows or hides three shimmer sprites and their animator together, and Start hides them.
 */
using UnityEngine;

public class GemShimmer : MonoBehaviour
{
	public tk2dSprite shimmer0;
	public tk2dSprite shimmer1;
	public tk2dSprite shimmer2;
    public Animator animator;
	
    void Start()
    {
        SetActive(false);
    }

	public void SetActive(bool active)
	{
        shimmer0.GetComponent<Renderer>().enabled = active;
        shimmer1.GetComponent<Renderer>().enabled = active;
        shimmer2.GetComponent<Renderer>().enabled = active;

        // The animator runs only while the sprites are visible, so a hidden shimmer stops
        // animating.
        if (active)
        {
            animator.enabled = true;
        }
        else
        {
			animator.enabled = false;
		}
	}

	void Disable()
	{
		SetActive(false);
	}
}
