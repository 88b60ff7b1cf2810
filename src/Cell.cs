/*
 * One tile of the game board. It stores its grid position, its color (cellType) and its category
 * value, and turns taps into game actions through the GamePlay script found in Awake. SetCellValue
 * fills the tile with text or a category icon. SetCellType applies a color instantly, while
 * SetAnimatedCellType plays a transition sound and animation. HighlightCell and DehighlightCell
 * add and remove the highlight layer. A tap either loads a question for a white tile or, in
 * challenge mode, places the shared confirmation panel over a colored tile; both paths record the
 * tile in SessionHandler.Instance.currentCell.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Cell : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler {

    public int cellX;
    public int cellY;

    public int cellType; //0 - default, 1 - red, 2 - blue, 3 - black
    public string cellValue; //string value(apple, art, cheese etc.)

    public Text cellTitle; //Text for cell
    public GameObject pressedImage;
    public GameObject blueImage, redImage, blackImage, highlightedImage; //Image that represents the cell(blue cell, red cell, black cell, default cell);
    public GameObject categoryImage;
    public Animator cellAnimator;
    //Sprites that will replace Highlighted image
    public Sprite[] redHighlighted, blueHighlighted, blackHighlighted;

    public GameObject challengeConfirmation;

    private GamePlay playScript;
    public AudioSource cellAudioSource;
    public AudioClip cellToColorSound, cellPressSound, cellToWhiteSound;

    /// <summary>
    /// GamePlay is looked up once, and its loadingQuestion and challengeMode flags are read on
    /// every tap and press, so one must exist in the scene when the cell wakes.
    /// </summary>
    void Awake()
    {
        playScript = FindObjectOfType<GamePlay>();
    }

    /// <summary>
    /// Only the icon or only the title is made visible. cellValue is stored either way because
    /// every category icon path below is built from it.
    /// </summary>
    public void SetCellValue(string newValue, bool image, Sprite categorySprite)
    {
        cellValue = newValue;
        if (image)
        {
            categoryImage.GetComponent<Image>().sprite = categorySprite;
            categoryImage.SetActive(true);
        }
        else
        {
            cellTitle.text = newValue;
            cellTitle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// First switches the category icon to its lit variant. For types 1–3 it then picks a random
    /// sprite from that color's array and fires the matching animator trigger. For type 0 the
    /// sprite and animator are left unchanged, but highlightedImage is still shown.
    /// </summary>
    public void HighlightCell()
    {
        SetHighlightedCatImage();
        switch (cellType)
        {
            case 1:
                highlightedImage.GetComponent<Image>().sprite = redHighlighted[Random.Range(0, redHighlighted.Length)];
                cellAnimator.SetTrigger("HighlightOrange");
                break;
            case 2:
                highlightedImage.GetComponent<Image>().sprite = blueHighlighted[Random.Range(0, blueHighlighted.Length)];
                cellAnimator.SetTrigger("HighlightGreen");
                break;
            case 3:
                highlightedImage.GetComponent<Image>().sprite = blackHighlighted[Random.Range(0, blackHighlighted.Length)];
                cellAnimator.SetTrigger("HighlightBlack");
                break;
        }
        highlightedImage.SetActive(true);
    }

    /// <summary>
    /// Category icons come in three variants under CategoriesIcons/: cellValue for white cells,
    /// cellValue plus _h for colored cells, and cellValue plus _h_lit while highlighted. For
    /// example, the value apple loads CategoriesIcons/apple_h_lit.
    /// </summary>
    public void SetHighlightedCatImage()
    {
        string categoryIconPath = "CategoriesIcons/";
        categoryImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(categoryIconPath + cellValue +"_h_lit");
    }

    public void SetWhiteCatImage()
    {
        string categoryIconPath = "CategoriesIcons/";
        categoryImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(categoryIconPath + cellValue + "_h");
    }

    public void SetNormalCatImage()
    {
        string categoryIconPath = "CategoriesIcons/";
        categoryImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(categoryIconPath + cellValue);
    }

    /// <summary>
    /// Only colored cells are undone here. Their icon returns to the _h variant used on colored
    /// cells.
    /// </summary>
    public void DehighlightCell()
    {
        if (cellType != 0)
        {
            highlightedImage.SetActive(false);
            categoryImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("CategoriesIcons/" + cellValue + "_h");
            cellAnimator.SetTrigger("Dehighlight");
        }

    }

    /// <summary>
    /// Chooses a transition from the current cellType to newType. Moving to any color plays the
    /// color sound and the White-to-color trigger. Moving to 0 plays the white sound with the
    /// trigger for the old color. Any other value only updates cellType.
    /// </summary>
    public void SetAnimatedCellType(int newType)
    {
        switch (newType)
        {
            case 1:
                cellAudioSource.PlayOneShot(cellToColorSound);
                cellAnimator.SetTrigger("WhiteToOrange");
                break;
            case 2:
                cellAudioSource.PlayOneShot(cellToColorSound);
                cellAnimator.SetTrigger("WhiteToGreen");
                break;
            case 3:
                cellAudioSource.PlayOneShot(cellToColorSound);
                cellAnimator.SetTrigger("WhiteToBlack");
                break;
            case 0:
                if (cellType == 1)
                {
                    cellAudioSource.PlayOneShot(cellToWhiteSound);
                    cellAnimator.SetTrigger("OrangeToWhite");
                }
                else if (cellType == 2)
                {
                    cellAudioSource.PlayOneShot(cellToWhiteSound);
                    cellAnimator.SetTrigger("GreenToWhite");
                }
                else if (cellType == 3)
                {
                    cellAudioSource.PlayOneShot(cellToWhiteSound);
                    cellAnimator.SetTrigger("BlackToWhite");
                }
                break;
        }
        // This assignment comes after the switch because case 0 must read the old color to pick
        // its trigger. For example, going from 2 to 0 fires GreenToWhite.
        cellType = newType;
    }

    /// <summary>
    /// Sets the color with no animation or sound. All color layers are switched off and the icon
    /// tint is reset to opaque white first, so at most one layer stays visible; none stays visible
    /// for type 0 or unknown types. The icon and title checks let cells that have only one of them
    /// still be colored.
    /// </summary>
    public void SetCellType(int newType)
    {
        cellType = newType;
        redImage.SetActive(false);
        blueImage.SetActive(false);
        blackImage.SetActive(false);
        if (categoryImage)
        {
            categoryImage.GetComponent<Image>().color = Color.white;
        }
        switch (cellType)
        {
            case 1:
                redImage.SetActive(true);
                if (categoryImage)
                {
                    SetWhiteCatImage();
                }
                if (cellTitle)
                {
                    cellTitle.color = Color.white;
                }
                break;

            case 2:
                blueImage.SetActive(true);
                if(categoryImage)
                {
                    SetWhiteCatImage();
                }
                if(cellTitle)
                {
                    cellTitle.color = Color.white;
                }
                break;

            case 3:
                blackImage.SetActive(true);
                if(categoryImage)
                {
                    SetWhiteCatImage();
                    // Black cells show the white icon variant at 14% opacity.
                    categoryImage.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.14f);
                }
                if(cellTitle)
                {
                    cellTitle.color = Color.white;
                }
                break;

            default:
                if(cellTitle)
                {
                    // White and unknown types get dark grey title text and the plain icon.
                    cellTitle.color = new Color(50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f);
                }
                if(categoryImage)
                {
                    SetNormalCatImage();
                }
                break;
        }

    }

    void CellTapped()
    {
        // Taps are ignored while GamePlay reports that a question is loading.
        if (playScript.loadingQuestion)
        {
            return;
        }

        Debug.Log(cellValue + " choosen");
        switch (cellType)
        {
            // Tap rules by type. A white cell opens its question only outside challenge mode. In
            // challenge mode, a red cell can be picked only by a player who is not the session's
            // red player, a blue cell only by the red player, and a black cell by anyone.
            case 0:
                if (!playScript.challengeMode)
                {     
                    cellAudioSource.PlayOneShot(cellPressSound);
                    SessionHandler.Instance.currentCell = this;
                    playScript.LoadQuestion(cellValue, false,false,false);
                }
                break;
            case 1:
                if (playScript.challengeMode)
                {
                    if (SessionHandler.Instance.currentSession.redPlayerId != MainGameManager.Instance.LocalPlayerId)
                    {
                        // Moves the confirmation panel onto this cell. For cells with cellX 4 it
                        // is then shifted 80 units left. SetAsLastSibling draws the panel above
                        // its sibling objects.
                        challengeConfirmation.GetComponent<RectTransform>().position = gameObject.GetComponent<RectTransform>().position;
                        if (cellX == 4)
                        {
                            challengeConfirmation.GetComponent<RectTransform>().position = new Vector3(challengeConfirmation.GetComponent<RectTransform>().position.x - 80.0f, challengeConfirmation.GetComponent<RectTransform>().position.y, challengeConfirmation.GetComponent<RectTransform>().position.z);
                        }
                        challengeConfirmation.SetActive(true);
                        challengeConfirmation.GetComponent<RectTransform>().SetAsLastSibling();
                        // The tile is stored in the same currentCell field that is set before a
                        // white-cell question loads.
                        SessionHandler.Instance.currentCell = this;
                        cellAudioSource.PlayOneShot(cellPressSound);
                    }
                }
                break;
            case 2:
                if (playScript.challengeMode)
                {
                    if (SessionHandler.Instance.currentSession.redPlayerId == MainGameManager.Instance.LocalPlayerId)
                    {
                        challengeConfirmation.GetComponent<RectTransform>().position = gameObject.GetComponent<RectTransform>().position;
                        if (cellX == 4)
                        {
                            challengeConfirmation.GetComponent<RectTransform>().position = new Vector3(challengeConfirmation.GetComponent<RectTransform>().position.x - 80.0f, challengeConfirmation.GetComponent<RectTransform>().position.y, challengeConfirmation.GetComponent<RectTransform>().position.z);
                        }
                        challengeConfirmation.SetActive(true);
                        challengeConfirmation.GetComponent<RectTransform>().SetAsLastSibling();
                        SessionHandler.Instance.currentCell = this;
                        cellAudioSource.PlayOneShot(cellPressSound);
                    }
                }
                break;
            case 3:
                if (playScript.challengeMode)
                {
                    challengeConfirmation.GetComponent<RectTransform>().position = gameObject.GetComponent<RectTransform>().position;
                    if (cellX == 4)
                    {
                        challengeConfirmation.GetComponent<RectTransform>().position = new Vector3(challengeConfirmation.GetComponent<RectTransform>().position.x - 80.0f, challengeConfirmation.GetComponent<RectTransform>().position.y, challengeConfirmation.GetComponent<RectTransform>().position.z);
                    }
                    challengeConfirmation.SetActive(true);
                    challengeConfirmation.GetComponent<RectTransform>().SetAsLastSibling();
                    SessionHandler.Instance.currentCell = this;
                    cellAudioSource.PlayOneShot(cellPressSound);
                }
                break;
        }
    }

    /// <summary>
    /// Hides the pressed overlay that OnPointerDown shows.
    /// </summary>
    public void CellUp()
    {
        pressedImage.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        CellTapped();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Pressed feedback appears only on cells whose tap loads a question: white cells outside
        // challenge mode.
        if(cellType == 0 && !playScript.challengeMode)
        {
            pressedImage.SetActive(true);
        }
    }

}
