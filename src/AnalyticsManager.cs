/*
 * Holds a static Instance, kept across scene loads, that sends three custom Unity Analytics
 * events, each with one parameter: the win count read from MainGameManager, an answer streak, or
 * the name of a used help.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Sends the game's custom analytics events.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SendWinsAnalytics()
    {
        Analytics.CustomEvent("gameWon", new Dictionary<string, object> { { "wins", MainGameManager.Instance.GameWins } });
    }

    public void SendAnswerStreak(int streak)
    {
        Analytics.CustomEvent("answerStreak", new Dictionary<string, object> { { "streak", streak } });
    }

    public void SendUseHelp(string helpName)
    {
        Analytics.CustomEvent("useHelp", new Dictionary<string, object> { { "help", helpName } });
    }
}
