/*
 * Runs the opening scene: Awake uses the Android sprites on Android and the iOS ones on any other
 * platform, and Update fires the animator's Start trigger once the splash screen is gone. The
 * public methods play the scene's clips and load HomeScreen when something calls them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class LoadScene : MonoBehaviour
{
	/// <summary>
	/// Set after the first trigger, so Update fires Start only once.
	/// </summary>
	bool animationStarted = false;
	public Animator animatorComponent;
	public AudioSource olimpicSource;
	public AudioSource crackSource;
	public AudioSource crowdSource;
	public AudioClip wordAppearClip;
	public AudioClip crowdClip;
	public Image mainImage;
	public Image olympicImage;
	public Sprite androidMainSprite;
	public Sprite androidOlympicSprite;
	public Sprite iOSMainSprite;
	public Sprite iOSOlympicSprite;
	public PlatformConstants curPlatform;


	void Awake(){
		switch (curPlatform.currentPlatform) {
			case PlatformConstants.CurPlatform.Android:
				mainImage.sprite = androidMainSprite;
				olympicImage.sprite = androidOlympicSprite;
			break;
			// Every platform other than Android lands here, not only iOS.
			default:
				mainImage.sprite = iOSMainSprite;
				olympicImage.sprite = iOSOlympicSprite;
			break;
		}
	}

	void Start () {
		
	}
	
	public void OlimpicSound () {
		olimpicSource.PlayOneShot (wordAppearClip);
	}
	
	public void CrackSound () {
		crackSource.PlayOneShot (wordAppearClip);
	}
	
	public void CrowdSound () {
		crowdSource.PlayOneShot (crowdClip);
	}
	
	public void GoHomeScreen(){
		SceneManager.LoadScene ("HomeScreen");
	}

    void Update(){
		if (!Application.isShowingSplashScreen && !animationStarted) {
			animationStarted = true;
			animatorComponent.SetTrigger ("Start");
		}
	}
}
