using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The game's singleton: layer ids, input blocking, the player's displays and the coin effects.
/// </summary>
public class GameManager : MonoBehaviour
{
	public const int LAYER_ID_DEFAULT = 0;
	public const int LAYER_ID_MAP = 8;
	public const int SORTING_LAYER_ID_DEFAULT = 0;
	public const int SORTING_LAYER_ID_UI = 1;

	/// <summary>
	/// Coins that burst out at once from spawn, spread over the box (x min, x max, y min, y max), and
	/// fly to target.
	/// </summary>
	[System.Serializable]
	public class BurstCoin
	{
		public string type;
		public Vector3 spawn;
		public Vector4 spread;
		public int count;
		public Vector3 target;
		public Action callback;
		public Action onCoinsStartMoving;

		public BurstCoin(string type, Vector3 spawn, Vector4 spread, float a, int count, float b, Vector3 target, Action callback, Action onCoinsStartMoving)
		{
			this.type = type;
			this.spawn = spawn;
			this.spread = spread;
			this.count = count;
			this.target = target;
			this.callback = callback;
			this.onCoinsStartMoving = onCoinsStartMoving;
		}
	}

	/// <summary>
	/// Coins that flow from spawn to target.
	/// </summary>
	public class FlowyCoin : BurstCoin
	{
		public FlowyCoin(string type, Vector3 spawn, Vector4 spread, int count, Vector2 range, Vector3 target, Action callback, Action onCoinsStartMoving)
			: base(type, spawn, spread, 0f, count, 0f, target, callback, onCoinsStartMoving)
		{
		}
	}

	public static GameManager Instance { get; private set; }

	public PlayerInfo m_playerInfo = new PlayerInfo();
	public bool m_inputBlocked;

	public bool CanInput
	{
		get { return !m_inputBlocked; }
	}

	void Awake()
	{
		Instance = this;
	}

	public IEnumerator PurchaseEffectsBurst(BurstCoin data, float duration, bool flag)
	{
		return FlyCoins(data, duration);
	}

	public IEnumerator PurchaseEffects(FlowyCoin data, float duration, bool flag)
	{
		return FlyCoins(data, duration);
	}

	/// <summary>
	/// Takes at least one coin of the currency from the pool Coin_ and the type at the spawn point,
	/// flies them to the target over the duration and gives them back.
	/// </summary>
	IEnumerator FlyCoins(BurstCoin data, float duration)
	{
		List<GameObject> coins = new List<GameObject>();
		for (int i = 0; i < Mathf.Max(data.count, 1); ++i)
		{
			GameObject coin = PoolManager.Instance.Get("Coin_" + data.type);
			if (coin == null)
				break;
			Vector4 spread = data.spread;
			coin.transform.position = data.spawn + new Vector3(Random.Range(spread.x, spread.y), Random.Range(spread.z, spread.w), 0f);
			coins.Add(coin);
		}
		yield return null;

		if (data.onCoinsStartMoving != null)
			data.onCoinsStartMoving();

		Vector3[] starts = coins.ConvertAll(c => c.transform.position).ToArray();
		for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
		{
			for (int i = 0; i < coins.Count; ++i)
				coins[i].transform.position = Vector3.Lerp(starts[i], data.target, elapsed / duration);
			yield return null;
		}

		foreach (GameObject coin in coins)
			PoolManager.Instance.Return(coin);
		if (data.callback != null)
			data.callback();
	}
}
