/*
 * Holds a notification text field and destroys its own GameObject when DestroyPrefab is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PushWindow : MonoBehaviour
{
	public Text notificationMessage;

	public void DestroyPrefab(){
		Destroy (gameObject);
	}
}
