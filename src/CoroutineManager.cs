using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no behaviour of its own.
/// </summary>
public class CoroutineManager : MonoBehaviour
{
	public static CoroutineManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Scales the target's local scale to scale over the duration, then calls onComplete.
	/// </summary>
	public IEnumerator Scale(Transform target, Vector3 scale, float duration, Action onComplete)
	{
		Vector3 start = target.localScale;
		for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
		{
			target.localScale = Vector3.Lerp(start, scale, elapsed / duration);
			yield return null;
		}
		target.localScale = scale;

		if (onComplete != null)
			onComplete();
	}
}
