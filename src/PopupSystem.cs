/*
 * Fills the popup's message and button labels, moves the message text by language, optionally
 * shows the store button, then activates the popup. Opening the store hides the popup before
 * showing the store window.
 */
using UnityEngine;
using UnityEngine.UI;
public class PopupSystem : MonoBehaviour
{
    public Text popupText;
    public Text cancelBtnText;
    public Text storeBtnText;
    public GameObject storeBtn;
    public GameObject storeWindow;

    float startYCoordOfText = 17f;
    private void Awake()
    {
        startYCoordOfText = 17f;
    }

    public void ShowPopup(string msg, string cancelText, string storeText, bool showStoreBtn)
    {
        Vector2 popupAnchorPos = popupText.GetComponent<RectTransform>().anchoredPosition;
        popupText.text = msg;
        if (MainGameManager.Instance.LocalLanguage == "Hebrew")
        {
            popupText.lineSpacing = -1f;
            // For Hebrew, lines are tightened and the text sits 50 units lower, so y becomes 17 -
            // 50 = -33.
            popupAnchorPos.y = startYCoordOfText - 50f;
        }
        else
        {
            popupText.lineSpacing = 1f;
            popupAnchorPos.y = startYCoordOfText;
        }
        // Vector2 is a struct copy, so the edited position must be assigned back to take effect.
        popupText.GetComponent<RectTransform>().anchoredPosition = popupAnchorPos;
        cancelBtnText.text = cancelText;
        storeBtnText.text = storeText;
        storeBtn.SetActive(showStoreBtn);
        gameObject.SetActive(true);
    }

    public void OpenStore()
    {
        ClosePopup();
        storeWindow.SetActive(true);
    }

    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }

}
