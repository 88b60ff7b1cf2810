using System;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game in a scene as the start does, and reads what the player sees.</summary>
public static class Play
{
    public static Settings Start(string scene, string language = "English", string data = null, string platform = "Android")
    {
        Engine.EchoLogs = false;
        string file = Path.GetTempFileName();
        File.WriteAllText(file, data ?? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "app42-data.json")));
        Settings settings = new Settings { language = language, app42Data = file, platform = platform };
        Scenes.Start(settings, scene);
        return settings;
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Program.Do(line);
    }

    public static GameObject Obj(string name) { return Engine.objects.First(go => go.name == name); }
    public static T Get<T>(string name) { return Obj(name).GetComponent<T>(); }
    public static string Text(string name) { return Get<Text>(name).text; }
    public static Cell Cell(int x, int y) { return Get<Cell>("Cell" + x + "," + y); }

    /// <summary>The shown question's right answer number and text, from the question database.</summary>
    public static (int number, string text) Right()
    {
        JSONNode db = JSONNode.Parse(MainGameManager.Instance.LoadQuestions());
        string shown = Text("Question");
        for (int i = 0; i < db.AsArray.Count; i++)
        {
            string question = db[i]["question"].Value.ToUpper();
            if (question == shown || FlipText.FlipString(question) == shown)
                return (db[i]["rightAnswer"].AsInt, db[i]["answer" + db[i]["rightAnswer"].AsInt].Value);
        }
        throw new Exception("Not in the database: " + shown);
    }

    /// <summary>Answers the shown question as a player would: the right (or a wrong) button, or the letters.</summary>
    public static void Answer(bool right)
    {
        (int number, string text) = Right();
        if (!Obj("OpenQuestion").activeSelf)
        {
            Do("click QuestionTab QuestionTab.AnswerQuestion " + (right ? number : number % 4 + 1));
            return;
        }
        string word = right ? text.ToUpper() : new string(text.ToUpper().Reverse().ToArray()) + "Q";
        foreach (char letter in word.Substring(0, text.Length))
        {
            GameObject button = Engine.objects.FirstOrDefault(go => go.name.StartsWith("Letter ") && go.activeInHierarchy && go.GetComponent<Text>().text == letter.ToString())
                ?? Engine.objects.First(go => go.name.StartsWith("Letter ") && go.activeInHierarchy);
            Do("click OpenQuestion Keybord.PressLetter " + button.name.Substring(7));
        }
    }

    /// <summary>Opens the game field on a stored game of player1 (red, to move) against the computer.</summary>
    public static Game Field(int[] cellValues = null, string language = "English", Action<Game> setup = null)
    {
        Start("GameField", language);
        Game game = new Game { redPlayerId = "player1", bluePlayerId = "AI Dana", bluePlayerName = "Dana", aiGame = true, aiColor = "blue", lastTurn = DateTime.UtcNow.ToString() };
        if (cellValues != null) game.cellValues = cellValues;
        string[] categories = { "sport", "music", "art", "geography" };
        for (int i = 0; i < 20; i++) game.cellCategories[i] = categories[i % 4];
        setup?.Invoke(game);
        SessionHandler.Instance.currentSession = game;
        Do("wait 2", "click StartingPopup StartingPopup.ClosePopup");
        return game;
    }

    /// <summary>Taps a cell and, where its question is not of the asked kind, switches it until it is.</summary>
    public static void Ask(int x, int y, bool open)
    {
        Do("tap Cell" + x + "," + y);
        while (Obj("OpenQuestion").activeSelf != open)
            Do("click GameField GamePlay.LoadQuestion " + Cell(x, y).cellValue + "|false|true|false");
    }

    public static int[] Board(string rows)
    {
        return rows.Replace(" ", "").Select(c => c - '0').ToArray();
    }
}
