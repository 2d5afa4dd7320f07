/*
 * Prefab script that drops its Links and Modifications on wake outside the editor and offers
 * context-menu commands to hide or show internal objects.
 */
using UnityEngine;
namespace PrefabEvolution {
	[AddComponentMenu("")]
	public class EvolvePrefab: PEPrefabScript {
		void Awake() {
			if (Application.isEditor) return;
			Links = null;
			Modifications = null;
		}
		[ContextMenu("HideInternals")]
		void HideInternals() {
			SetHideInternalObjects(true);
		}
		[ContextMenu("ShowInternals")]
		void ShowInternals() {
			SetHideInternalObjects(false);
		}
	}
}
