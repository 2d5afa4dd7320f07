/*
 * Destroys its own game object on start unless this is a debug build.
 */
using UnityEngine;

public class EditorGameObject : MonoBehaviour 
{
	void Start () 
	{
		if(!Debug.isDebugBuild)
			Destroy(gameObject);
	}
}
