using System;
using System.Collections;
using UnityEngine;

namespace Briteto
{
	public class EffectManager
	{
		public class TransformData
		{
			public enum TransitionType
			{
				Smooth
			}
		}

		/// <summary>
		/// Moves the target's local position to the destination over the time with the curve, as a
		/// coroutine on the runner, then calls onComplete.
		/// </summary>
		public static void MoveTo(MonoBehaviour runner, GameObject target, Vector3 destination, float time, TransformData.TransitionType transition, Action onComplete, bool flagA, bool flagB)
		{
			runner.StartCoroutine(Move(target.transform, destination, time, onComplete));
		}

		static IEnumerator Move(Transform target, Vector3 destination, float time, Action onComplete)
		{
			Vector3 start = target.localPosition;
			for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime)
			{
				target.localPosition = Vector3.Lerp(start, destination, TransitionManager.TransitionSmooth(elapsed / time));
				yield return null;
			}
			target.localPosition = destination;

			if (onComplete != null)
				onComplete();
		}
	}
}
