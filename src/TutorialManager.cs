using UnityEngine;

/// <summary>
/// The tutorial: the step shown, and whether it is the hero-swap step.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	public enum Tutorial
	{
		None,
		Tutorial_09
	}

	public static TutorialManager Instance { get; private set; }

	public Tutorial m_currentStep = Tutorial.None;
	public bool swapHero;

	void Awake()
	{
		Instance = this;
	}

	public static bool IsActive()
	{
		return Instance && (Instance.swapHero || Instance.m_currentStep != Tutorial.None);
	}

	/// <summary>
	/// Moves the tutorial on to the given step, which ends the hero-swap step.
	/// </summary>
	public void QueueInteraction(Tutorial tutorial)
	{
		m_currentStep = tutorial;
		swapHero = false;
	}
}
