using UnityEngine;

/// <summary>
/// The local player's settings and statistics, kept across scenes, and the question database of the
/// local language.
/// </summary>
public class MainGameManager : MonoBehaviour
{
    public static MainGameManager Instance;

    public string LocalLanguage = "English";	//"English" or "Hebrew"
    public string LocalPlayerId;
    public string OpponentId;
    public string OpponentName;
    public string OpponentPhotoLink;

    public int PlayerCoins;
    public int TotalGames;
    public int TotalScore;
    public int WeeklyScore;
    public int GameWins;
    public int AnswerStreak;
    public int CorrectAnswers;
    public int WrongAnswers;
    public int CorrectAnswersLevel1, CorrectAnswersLevel2, CorrectAnswersLevel3, CorrectAnswersLevel4;
    public int WrongAnswersLevel1, WrongAnswersLevel2, WrongAnswersLevel3, WrongAnswersLevel4;

    // Seconds: to answer a question, added by the timer help, and added when a question is switched.
    public int TimeToAnswer = 30;
    public int TimeToAdd = 15;
    public int TimeToAddSwitch = 10;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The JSON array of questions in the local language, from Resources/Questions.
    /// </summary>
    public string LoadQuestions()
    {
        TextAsset questions = (TextAsset)Resources.Load("Questions/" + LocalLanguage, typeof(TextAsset));
        return questions.text;
    }
}
