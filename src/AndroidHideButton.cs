using UnityEngine;

/*
 * This script is used to disable button art on android.
 */
public class AndroidHideButton : MonoBehaviour {
	void Awake(){
		// Deactivating in Awake hides it before the first frame; its Start never runs.
		this.gameObject.SetActive (false);
	}
}
