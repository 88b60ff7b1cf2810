/*
 * Plays coinsGetClip once through coinsSource each time PlaySound is called.
 */
using UnityEngine;

public class CoinsTrigger : MonoBehaviour
{
	public AudioSource coinsSource;
	public AudioClip coinsGetClip;

	public void PlaySound(){
		coinsSource.PlayOneShot (coinsGetClip);
	}
}
