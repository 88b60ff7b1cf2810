/*
 * Drives one answer button through its visual states. SetAnswer shows a new answer and enables
 * clicking. SetNonActive, SetWrong and SetCorrect each disable the Button component and swap in a
 * matching sprite and text color. ShowFlag and HideFlag toggle an optional flag icon, which is
 * loaded from resources by flagName.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnswerButton : MonoBehaviour {

    public Image buttonSprite;
    public Sprite activeSprite, nonActiveSprite, wrongSprite, correctSprite;
    public Text answerText;
    public Button btnScript;
    /// <summary>
    /// Text colors are given as 0–255 channel values divided by 255, because Unity's Color takes
    /// floats from 0 to 1.
    /// </summary>
    Color activeTextColor = new Color(47.0f/255.0f, 47.0f / 255.0f, 47.0f / 255.0f);
    Color nonActiveTextColor = new Color(172.0f / 255.0f, 172.0f / 255.0f, 172.0f / 255.0f);
    Color wrongTextColor = new Color(255.0f/255.0f, 223.0f/255.0f, 223.0f/255.0f);
    Color correctTextColor = new Color(43.0f / 255.0f, 81.0f / 255.0f, 9.0f / 255.0f);

    public Image flagImage;
    public bool hasFlag;
    public string flagName;

    public void SetAnswer(string answer)
    {
        btnScript.enabled = true;
        answerText.text = answer.ToUpper();

        // For Hebrew, the already uppercased text is passed through FlipText before it is
        // displayed.
        if (MainGameManager.Instance.LocalLanguage == "Hebrew")
        {
            answerText.text = FlipText.FlipString(answerText.text);
        }

        buttonSprite.sprite = activeSprite;
        answerText.color = activeTextColor;
    }

    public void SetNonActive()
    {
        btnScript.enabled = false;
        buttonSprite.sprite = nonActiveSprite;
        answerText.color = nonActiveTextColor;
    }

    public void SetWrong()
    {
        btnScript.enabled = false;
        buttonSprite.sprite = wrongSprite;
        answerText.color = wrongTextColor;
    }

    public void SetCorrect()
    {
        btnScript.enabled = false;
        buttonSprite.sprite = correctSprite;
        answerText.color = correctTextColor;
    }

    public void ShowFlag()
    {
        if (hasFlag)
        {
            // Loads the sprite at FlagsIcons/ plus flagName. When hasFlag is false nothing
            // happens, so the flag image keeps whatever state it had.
            flagImage.sprite = Resources.Load<Sprite>("FlagsIcons/" + flagName);
            flagImage.gameObject.SetActive(true);
        }
    }

    public void HideFlag()
    {
        flagImage.gameObject.SetActive(false);
    }
}
