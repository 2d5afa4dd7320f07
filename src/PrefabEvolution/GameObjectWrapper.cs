/*
 * Exposes a GameObject's own active flag as a read/write property; reads use activeSelf, so a
 * parent's state is ignored.
 */
using UnityEngine;
namespace PrefabEvolution {
	public class GameObjectWrapper {
		public GameObject target;
		public GameObjectWrapper(GameObject target) { this.target = target; }
		public bool m_IsActive {
			get { return target.activeSelf; }
			set { target.SetActive(value); }
		}
	}
}
