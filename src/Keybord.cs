/*
 * CreateWord builds a shuffled set of letter buttons from the upper-cased answer plus extraLetters
 * random letters of the local alphabet, and shows one underscore per missing letter. PressLetter
 * hides the pressed button, appends its letter and records it in pressedButtons in order. When the
 * word reaches full length it reports 1 or 0 to QuestionTab. OpenALetter relies on that press
 * order to undo wrong letters before pressing the next right one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Letter buttons for an open question: the answer's letters and a few others, shuffled. Pressed
/// letters fill the slots from the left; a full word is answered.
/// </summary>
public class Keybord : MonoBehaviour
{
    public QuestionTab questionTab;
    public Text wordText;
    public GameObject letterPrefab;
    public Transform lettersParent;
    /// <summary>
    /// Random extras may repeat the answer's letters, and because a later search takes the first
    /// match, any matching button serves.
    /// </summary>
    public int extraLetters = 4;

    const string englishLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    const string hebrewLetters = "אבגדהוזחטיכלמנסעפצקרשת";

    string answer;
    string typed;
    List<GameObject> letterButtons = new List<GameObject>();
    List<GameObject> pressedButtons = new List<GameObject>();

    public void CreateWord(string rightAnswer)
    {
        answer = rightAnswer.ToUpper();
        typed = "";
        // Buttons from the previous word are destroyed so that indexes passed to PressLetter refer
        // only to the current word.
        foreach (GameObject button in letterButtons)
        {
            Destroy(button);
        }
        letterButtons.Clear();
        pressedButtons.Clear();

        string alphabet = MainGameManager.Instance.LocalLanguage == "Hebrew" ? hebrewLetters : englishLetters;
        List<char> letters = new List<char>(answer);
        for (int i = 0; i < extraLetters; i++)
        {
            letters.Add(alphabet[Random.Range(0, alphabet.Length)]);
        }
        // Each pass draws one remaining letter at random and removes it. For example, "CAT" with 4
        // extras makes seven buttons named Letter 0 to Letter 6.
        for (int i = 0; letters.Count > 0; i++)
        {
            int pick = Random.Range(0, letters.Count);
            GameObject button = Instantiate(letterPrefab);
            button.name = "Letter " + i;
            button.GetComponent<Text>().text = letters[pick].ToString();
            button.transform.SetParent(lettersParent);
            button.transform.localScale = Vector3.one;
            letterButtons.Add(button);
            letters.RemoveAt(pick);
        }
        ShowWord();
    }

    void ShowWord()
    {
        // For example, answer "CAT" with typed "CA" shows "CA_".
        wordText.text = typed + new string('_', answer.Length - typed.Length);
    }

    /// <summary>
    /// Open questions' right answer is 1; a wrong word answers 0.
    /// </summary>
    public void PressLetter(int index)
    {
        GameObject button = letterButtons[index];
        // Once the word is full, further presses are ignored until OpenALetter takes letters back.
        if (!button.activeSelf || typed.Length >= answer.Length)
        {
            return;
        }
        button.SetActive(false);
        pressedButtons.Add(button);
        typed += button.GetComponent<Text>().text;
        ShowWord();
        if (typed.Length == answer.Length)
        {
            questionTab.AnswerQuestion(typed == answer ? 1 : 0);
        }
    }

    /// <summary>
    /// Takes back the letters after the last right one, then presses the next right letter.
    /// </summary>
    public void OpenALetter()
    {
        // For example, with answer "CAT" and typed "CX", this un-presses X and leaves "C". The
        // loop ends at the latest when typed is empty, since every string starts with "".
        while (!answer.StartsWith(typed))
        {
            GameObject last = pressedButtons[pressedButtons.Count - 1];
            pressedButtons.RemoveAt(pressedButtons.Count - 1);
            last.SetActive(true);
            typed = typed.Substring(0, typed.Length - 1);
        }
        if (typed.Length < answer.Length)
        {
            // This finds the first still-active button showing the next needed letter, so "C" then
            // presses an 'A'.
            PressLetter(letterButtons.FindIndex(b => b.activeSelf && b.GetComponent<Text>().text[0] == answer[typed.Length]));
        }
    }
}
