using UnityEngine;

/// <summary>
/// A particle effect on the chest that plays whatever the time scale.
/// </summary>
public class PSSimulateUnscaledTime : MonoBehaviour
{
	public void Restart()
	{
		ParticleSystem particles = GetComponent<ParticleSystem>();
		particles.Stop();
		particles.Play();
	}
}
