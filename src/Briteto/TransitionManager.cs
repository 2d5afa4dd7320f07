using System;
using System.Collections;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Eases values over time for code with no behaviour of its own; the transitions run as coroutines
	/// on a runner object made when first needed.
	/// </summary>
	public static class TransitionManager
	{
		class Runner : MonoBehaviour {}

		static Runner s_runner;

		public static float TransitionSmooth(float t)
		{
			return Mathf.SmoothStep(0f, 1f, t);
		}

		/// <summary>
		/// After the delay, calls the setter each frame with the value eased from values[0] to
		/// values[1] over the duration, count times, then calls onComplete.
		/// </summary>
		public static void StartTransition(Action<object> setter, object[] values, float duration, Func<float, float> transition, int count, float delay, Action onComplete)
		{
			if (!s_runner)
				s_runner = new GameObject("TransitionManager").AddComponent<Runner>();
			s_runner.StartCoroutine(Run(setter, values, duration, transition, count, delay, onComplete));
		}

		static IEnumerator Run(Action<object> setter, object[] values, float duration, Func<float, float> transition, int count, float delay, Action onComplete)
		{
			if (delay > 0f)
				yield return new WaitForSeconds(delay);

			Vector2 from = (Vector2)values[0];
			Vector2 to = (Vector2)values[1];
			for (int i = 0; i < count; ++i)
			{
				for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
				{
					float t = transition(elapsed / duration);
					setter(from + (to - from) * t);
					yield return null;
				}
				setter(to);
			}

			if (onComplete != null)
				onComplete();
		}
	}
}
