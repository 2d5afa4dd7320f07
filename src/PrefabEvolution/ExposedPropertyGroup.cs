/*
 * Serializable exposed-data group whose expanded state is shared through a static dictionary keyed
 * by Id. The getter reads the stored value once per instance, defaulting to true, and the setter
 * writes to both the dictionary and the cached field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace PrefabEvolution {
	[System.Serializable]
	public class ExposedPropertyGroup: BaseExposedData {
		public static Dictionary<int, bool> expandedDict = new Dictionary<int, bool>();
		private bool expandedLoaded = false;
		private bool expanded = true;
		public bool Expanded {
			get {
				if (!expandedLoaded) {
					// A group never stored keeps the true default.
					bool stored;
					if (expandedDict.TryGetValue(Id, out stored))
						expanded = stored;
					expandedLoaded = true;
				}
				return expanded;
			}
			set {
				if (value == Expanded) return;
				
				if (!expandedDict.ContainsKey(Id))
					expandedDict.Add(Id, true);
				expandedDict[Id] = value;
				expanded = value;
			}
		}
	}
}
