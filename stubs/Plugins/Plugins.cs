// Stand-ins for two editor and platform plugins that can't be had. UM_GameServiceManager is a sign-in
// service, not rebuilt: it starts signed out and only the host signs it in. The PrefabEvolution bases
// keep the prefab links the editor tools would use.
using System.Collections.Generic;
using UnityEngine;

public class UM_GameServiceManager : MonoBehaviour
{
    static UM_GameServiceManager s_instance;
    public static UM_GameServiceManager instance
    {
        get { return s_instance ? s_instance : (s_instance = new GameObject("UM_GameServiceManager").AddComponent<UM_GameServiceManager>()); }
    }

    public bool IsSignedIn { get; private set; }
    public int achievementsUIShown { get; private set; }

    /// <summary>Host: the player signs in.</summary>
    public void SignIn() { IsSignedIn = true; }
    public void ShowAchievementsUI() { achievementsUIShown++; }
}

namespace PrefabEvolution
{
    public class PEPrefabScript : MonoBehaviour
    {
        public List<Object> Links = new List<Object>();
        public List<Object> Modifications = new List<Object>();

        /// <summary>Hides or shows every object below this one in the hierarchy view.</summary>
        public void SetHideInternalObjects(bool value)
        {
            foreach (GameObject go in gameObject.Tree())
                if (go != gameObject) go.hideFlags = value ? go.hideFlags | HideFlags.HideInHierarchy : go.hideFlags & ~HideFlags.HideInHierarchy;
        }
    }

    public class BaseExposedData
    {
        public int Id { get; set; }
    }
}
