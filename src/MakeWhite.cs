/*
 * On wake, sets _White to 1 on the assigned object's renderer material.
 */
using UnityEngine;

public class MakeWhite : MonoBehaviour {

    public GameObject makeWhite;
    private void Awake() {
        if (makeWhite != null) {
            makeWhite.GetComponent<Renderer>().material.SetFloat("_White", 1);
        }
    }
}
