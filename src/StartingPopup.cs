/*
 * Cycles a popup through four intro tips, each setting a points sprite, localized text and an
 * animator trigger. Start shows tip 1 and NextTip advances it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartingPopup : MonoBehaviour {

	private int tipNumber;
	public string tipColor;
	public Image tipImage;
	public Image pointsImage;
	public Text tipText;
	public GameObject challengeButton;
	public GameObject shuffleButton;
	public Animator startAnimator;
	private int imageChangeNumber;


	void Start () {
		tipNumber = 1;
		LoadTip();		
	}


	public void ClosePopup(){
		this.gameObject.SetActive(false);
	}


	public void NextTip(){
		tipNumber++;
		// Wraps the cycle so tip 4 is followed by tip 1 again.
		if (tipNumber > 4)
			tipNumber = 1;
		LoadTip();
	}


	private void LoadTip(){
		// Builds the resource path from the tip number, for example tip 3 loads
		// "StartPopup/StartPopup_3_points".
		pointsImage.sprite = Resources.Load<Sprite>("StartPopup/StartPopup_"+tipNumber+"_points");
		switch (tipNumber) {
		case 1: 
			// Any tipColor other than "green" takes the orange branch.
			if(tipColor == "green"){
				tipText.text = XLocalization.Get("FirstTipGreenText");

				startAnimator.SetTrigger("Intro1Green");
			}
			else{
				tipText.text = XLocalization.Get("FirstTipOrangeText");

				startAnimator.SetTrigger("Intro1orange");
			}
			imageChangeNumber = 1;
			break;
		case 2:
			tipText.text = XLocalization.Get("SecondTipText");

			startAnimator.SetTrigger("Intro2Black");
			break;
		case 3: 
			tipText.text = XLocalization.Get("ThirdTipText");

			startAnimator.SetTrigger("Intro3Challenge");
			break;
		case 4: 
			tipText.text = XLocalization.Get("ForthTipText");

			startAnimator.SetTrigger("Intro4Shuffle");
			break;

		}
		// Runs after the switch, so Hebrew reversal applies to every tip's text.
		if(MainGameManager.Instance.LocalLanguage == "Hebrew"){
			tipText.text = FlipText.FlipString(tipText.text);
			tipText.lineSpacing = -1;
		}

	}
}
