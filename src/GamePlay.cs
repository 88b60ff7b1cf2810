/*
 * Start parses the question database and collects its distinct categories. It then resumes
 * SessionHandler's current session, or creates one when none is set, copies the board state into
 * this component's fields and paints every Cell. During play, LoadQuestion draws a random question
 * of a category and passes all its fields to QuestionTab. GoHomeScreen writes cellValues and the
 * answer-cell fields back into the session, uploads it and loads HomeScreen. Cells are indexed x +
 * y * 5, matching Game's 20-slot arrays. Start must run before LoadQuestion, NewGame or
 * ShuffleShuffle, since they all read questions and categories.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;
using Random = UnityEngine.Random;

/// <summary>
/// Runs one game on the board: starts a new game or resumes the session, loads the questions of the
/// tapped cells, keeps the helps, and writes the turn back to the backend.
/// </summary>
public class GamePlay : MonoBehaviour
{
    public QuestionTab questionTab;
    public Cell[] cells;
    public DrawPaths pathDrawScript;
    public UserService userService;
    public StartingPopup startingPopup;
    public GameObject challengeConfirmation;
    public GameObject wonChallengePopup;
    public Text cashText;
    public Text coinsText;
    public Text opponentNameText;
    public Text freeTimersText, freeSwitchesText, freeLettersText, freeBombsText;

    public bool loadingQuestion;
    public bool challengeMode;
    /// <summary>
    /// This is the board's working copy. Start fills it with a clone of the session's array, so
    /// moves change the session only when GoHomeScreen clones it back.
    /// </summary>
    public int[] cellValues = new int[20];
    public int questionsTillAd = 3;
    public bool isThereCellToAnswer;
    public int answerCellX, answerCellY;
    public bool turnEnded;
    public int roundNo = 1;
    public int numberOfPlayerAnswers, numberOfRightPlayerAnswers;
    public bool gameFinished, redWon;
    public int numberOfFreeTimers = 1, numberOfFreeSwitches = 1, numberOfFreeLetters = 1, numberOfFreeBombs = 1;

    JSONNode questions;
    /// <summary>
    /// Holds each category once, in order of first appearance, so random picks are uniform over
    /// categories and not weighted by how many questions each has.
    /// </summary>
    List<string> categories = new List<string>();
    /// <summary>
    /// -1 means no question has been shown yet. When a switch comes from the quest tab,
    /// LoadQuestion skips this index so the player gets a different question.
    /// </summary>
    int currentQuestion = -1;

    void Start()
    {
        questions = JSONNode.Parse(MainGameManager.Instance.LoadQuestions());
        // For example, questions with categories A, B, A give categories [A, B].
        for (int i = 0; i < questions.AsArray.Count; i++)
        {
            if (!categories.Contains(questions[i]["category"].Value))
            {
                categories.Add(questions[i]["category"].Value);
            }
        }

        // FriendsListItem and the home screen clear the session to start a new game.
        if (SessionHandler.Instance.currentSession == null)
        {
            SessionHandler.Instance.currentSession = NewGame();
        }
        Game game = SessionHandler.Instance.currentSession;
        // The clone keeps the session's array and the field's array separate.
        cellValues = (int[])game.cellValues.Clone();
        isThereCellToAnswer = game.isThereAnswerCell;
        answerCellX = game.cellToAnswerX;
        answerCellY = game.cellToAnswerY;
        foreach (Cell cell in cells)
        {
            // For example, the cell at x 3, y 2 reads index 13.
            int index = cell.cellX + cell.cellY * 5;
            cell.SetCellValue(game.cellCategories[index], true, GetSpriteForCategory(game.cellCategories[index]));
            cell.SetCellType(cellValues[index]);
        }

        bool localIsRed = IsLocalRed();
        // Shows the points of whichever colour the local player holds.
        cashText.text = (localIsRed ? game.redPlayerPoints : game.bluePlayerPoints).ToString();
        opponentNameText.text = FlipText.CheckForHebrewName(localIsRed ? game.bluePlayerName : game.redPlayerId);
        UpdateStats();
    }

    bool IsLocalRed()
    {
        // ColorOf returns "blue" for any id that is not the red player's, so a player in neither
        // slot counts as blue.
        return SessionHandler.Instance.currentSession.ColorOf(MainGameManager.Instance.LocalPlayerId) == "red";
    }

    /// <summary>
    /// The local player is red and moves first, against the friend chosen in the friends list or a
    /// computer opponent.
    /// </summary>
    Game NewGame()
    {
        Game game = new Game();
        game.redPlayerId = MainGameManager.Instance.LocalPlayerId;
        // Any other stored value, including the default 0 for a missing key, starts a game against
        // the computer.
        if (PlayerPrefs.GetInt("friends game") == 1)
        {
            game.bluePlayerId = MainGameManager.Instance.OpponentId;
            game.bluePlayerName = MainGameManager.Instance.OpponentName;
            game.bluePlayerPhotoLink = MainGameManager.Instance.OpponentPhotoLink;
        }
        else
        {
            MiniUser fakeUser = FakeUser.getFakeUser();
            game.aiGame = true;
            game.aiColor = "blue";
            // The computer's id is the fake user's name with "AI " in front of it.
            game.bluePlayerId = "AI " + fakeUser.userName;
            game.bluePlayerName = fakeUser.userName;
            game.bluePlayerPhotoLink = fakeUser.photoLink;
        }
        game.turn = "red";
        game.lastTurn = DateTime.UtcNow.ToString();
        for (int i = 0; i < game.cellCategories.Length; i++)
        {
            // Random.Range with ints excludes the upper bound, so every index from 0 to Count - 1
            // can be drawn. An empty category list would make the indexing throw.
            game.cellCategories[i] = categories[Random.Range(0, categories.Count)];
        }
        // Only newly created games are counted here; resumed sessions skip NewGame.
        MainGameManager.Instance.TotalGames++;
        return game;
    }

    /// <summary>
    /// Picks a question of the category (another one when a help switches it) and shows it. All
    /// callers pass false for the last flag.
    /// </summary>
    public void LoadQuestion(string category, bool challengeMode, bool fromQuestTab, bool unusedFlag)
    {
        loadingQuestion = true;
        List<int> fitting = new List<int>();
        for (int i = 0; i < questions.AsArray.Count; i++)
        {
            // Only when fromQuestTab is set is the current question excluded, so a category with
            // one question can still be switched from elsewhere.
            if (questions[i]["category"].Value == category && !(fromQuestTab && i == currentQuestion))
            {
                fitting.Add(i);
            }
        }
        // The category must have at least one fitting question. With none, Random.Range(0, 0)
        // returns 0 and indexing the empty list throws.
        currentQuestion = fitting[Random.Range(0, fitting.Count)];
        JSONNode q = questions[currentQuestion];
        int rightAnswer = q["rightAnswer"].AsInt;
        // The right answer's text is looked up by number, so a rightAnswer of 3 reads "answer3".
        questionTab.SetQuestion(fromQuestTab, challengeMode, q["type"].AsInt, q["difficulty"].AsInt, roundNo, category, q["categoryName"].Value,
            q["question"].Value, q["answer1"].Value, q["answer2"].Value, q["answer3"].Value, q["answer4"].Value,
            q["flag1"].Value, q["flag2"].Value, q["flag3"].Value, q["flag4"].Value, rightAnswer, q["answer" + rightAnswer].Value);
    }

    /// <summary>
    /// In challenge mode a tap on an opponent's or black cell asks to challenge it.
    /// </summary>
    public void ChallengeAction()
    {
        challengeMode = true;
        Debug.Log("Challenge mode");
    }

    /// <summary>
    /// The challenge confirmation's button: a challenge question for the chosen cell.
    /// </summary>
    public void AcceptChallenge()
    {
        challengeConfirmation.SetActive(false);
        // A cell's cellValue holds its category, as GoHomeScreen's copy into cellCategories shows.
        LoadQuestion(SessionHandler.Instance.currentCell.cellValue, true, false, false);
    }

    public void ShowGameEnterPopup()
    {
        // Red players get the orange tip and blue players the green one.
        startingPopup.tipColor = IsLocalRed() ? "orange" : "green";
        startingPopup.gameObject.SetActive(true);
    }

    public void ShuffleShuffle()
    {
        // This changes only the displayed categories. The session receives them when GoHomeScreen
        // copies each cell.cellValue back.
        foreach (Cell cell in cells)
        {
            string category = categories[Random.Range(0, categories.Count)];
            cell.SetCellValue(category, true, GetSpriteForCategory(category));
        }
    }

    public Sprite GetSpriteForCategory(string category)
    {
        return Resources.Load<Sprite>("CategoriesIcons/" + category);
    }

    public void UpdateCategoriesStats(string category, bool correct)
    {
        // For example, a right answer in History adds one to "History correct". Because GetInt
        // reads 0 for a missing key, the first answer stores 1.
        string key = category + (correct ? " correct" : " wrong");
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
    }

    public void ShowWonChallengePopup()
    {
        wonChallengePopup.SetActive(true);
    }

    public void UpdateStats()
    {
        coinsText.text = MainGameManager.Instance.PlayerCoins.ToString();
        freeTimersText.text = numberOfFreeTimers.ToString();
        freeSwitchesText.text = numberOfFreeSwitches.ToString();
        freeLettersText.text = numberOfFreeLetters.ToString();
        freeBombsText.text = numberOfFreeBombs.ToString();
    }

    /// <summary>
    /// Writes the turn back into the session, stores it and returns to the home screen.
    /// </summary>
    public void GoHomeScreen()
    {
        Game game = SessionHandler.Instance.currentSession;
        game.cellValues = (int[])cellValues.Clone();
        foreach (Cell cell in cells)
        {
            // Categories are read back from the cells, so a shuffle made during the turn is saved.
            game.cellCategories[cell.cellX + cell.cellY * 5] = cell.cellValue;
        }
        game.isThereAnswerCell = isThereCellToAnswer;
        game.cellToAnswerX = answerCellX;
        game.cellToAnswerY = answerCellY;
        if (turnEnded)
        {
            // The turn passes to the other colour only when turnEnded is set; otherwise the same
            // player moves again on return.
            game.turn = game.turn == "red" ? "blue" : "red";
        }
        game.finished = gameFinished;
        game.redWins = redWon;
        game.lastTurn = DateTime.UtcNow.ToString();
        // UploadGame reads SessionHandler's current session, so every field above must be written
        // first. No callback is passed, so nothing here hears the backend's answer.
        userService.UploadGame(null, MainGameManager.Instance.LocalPlayerId);
        SceneManager.LoadScene("HomeScreen");
    }
}
