/*
 * Extension methods that set or clear HideFlags bits on a Unity object with bitwise OR and
 * AND-NOT, leaving other bits as they are; HideFlagsSet chooses by its bool.
 */
using System;
using UnityEngine;
namespace PrefabEvolution {
	internal static class PEHideFlagsUtility {
		internal static void HideFlagsSet(this UnityEngine.Object obj, HideFlags flags, bool value) {
			if (value) AddHideFlags(obj, flags);
			else RemoveHideFlags(obj, flags);
		}
		internal static void AddHideFlags(this UnityEngine.Object obj, HideFlags flags) {
			obj.hideFlags |= flags;
		}
		internal static void RemoveHideFlags(this UnityEngine.Object obj, HideFlags flags) {
			obj.hideFlags &= ~flags;
		}
	}
}
