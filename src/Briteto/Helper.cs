using UnityEngine;

namespace Briteto
{
	public static class Helper
	{
		/// <summary>
		/// Sets the layer on the object and everything below it.
		/// </summary>
		public static void SetLayerRecursively(GameObject go, int layer)
		{
			go.layer = layer;
			for (int i = 0; i < go.transform.childCount; ++i)
				SetLayerRecursively(go.transform.GetChild(i).gameObject, layer);
		}
	}
}
