/*
 * Deactivates its GameObject 0.1 seconds after each enable, so it shows only briefly.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonActiveInTime : MonoBehaviour
{

	void OnEnable () {
		Invoke ("SetNonActive", 0.1f);
	}

	void SetNonActive(){
		gameObject.SetActive (false);
	}
}
