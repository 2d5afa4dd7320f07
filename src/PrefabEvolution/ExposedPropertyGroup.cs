using System;
using System.Collections.Generic;
using UnityEngine;
namespace PrefabEvolution {
	[System.Serializable]
	public class ExposedPropertyGroup: BaseExposedData {
		/// <summary>
		/// Static, so the state is shared by every group with the same Id and lasts as long as the
		/// loaded domain.
		/// </summary>
		public static Dictionary<int, bool> expandedDict = new Dictionary<int, bool>();
		private bool expandedLoaded = false;
		private bool expanded = true;
		public bool Expanded {
			get {
				if (!expandedLoaded) {
					// A missing Id sets expanded to false through out, so a group never stored
					// reads as collapsed despite the true default.
					expandedDict.TryGetValue(Id, out expanded);
					expandedLoaded = true;
				}
				return expanded;
			}
			set {
				// Returning early on an unchanged value means no dictionary entry is written.
				if (value == expanded) return;
				
				if (!expandedDict.ContainsKey(Id))
					expandedDict.Add(Id, true);
				expandedDict[Id] = value;
				expanded = value;
			}
		}
	}
}
