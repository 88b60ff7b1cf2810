using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The local player's games: those waiting for the opponent get the computer's turns, those waiting
/// for the player open in the game field, finished ones show in the preview.
/// </summary>
public class HomeScreen : MonoBehaviour
{
    public List<Game> opponentTurnGames = new List<Game>();
    public List<Game> playerTurnGames = new List<Game>();
    public List<Game> finishedGames = new List<Game>();
    public UserService userService;
    public AILogic aiScript;
    public Text gamesListText;
    public GameObject previewWindow;
    public FieldPreview fieldPreview;
    public Animator previewAnimator;

    void Start()
    {
        userService.LoadGames(MainGameManager.Instance.LocalPlayerId, GamesLoaded);
    }

    void GamesLoaded(List<Game> games)
    {
        string localId = MainGameManager.Instance.LocalPlayerId;
        opponentTurnGames = games.FindAll(g => !g.finished && g.turn != g.ColorOf(localId));
        aiScript.AITurns();
        // The computer's turns can pass a game back to the player or finish it.
        playerTurnGames = games.FindAll(g => !g.finished && g.turn == g.ColorOf(localId));
        finishedGames = games.FindAll(g => g.finished);

        string list = "";
        for (int i = 0; i < playerTurnGames.Count; i++)
        {
            list += "Your turn " + i + ": " + OpponentName(playerTurnGames[i]) + "\n";
        }
        foreach (Game game in opponentTurnGames.FindAll(g => !g.finished && g.turn != g.ColorOf(localId)))
        {
            list += "Their turn: " + OpponentName(game) + "\n";
        }
        for (int i = 0; i < finishedGames.Count; i++)
        {
            bool won = finishedGames[i].redWins == (finishedGames[i].ColorOf(localId) == "red");
            list += "Finished " + i + ": " + OpponentName(finishedGames[i]) + (won ? " (won)" : " (lost)") + "\n";
        }
        gamesListText.text = list;
    }

    string OpponentName(Game game)
    {
        string name = game.ColorOf(MainGameManager.Instance.LocalPlayerId) == "red" ? game.bluePlayerName : game.redPlayerId;
        return FlipText.CheckForHebrewName(name);
    }

    public void OpenGame(int index)
    {
        SessionHandler.Instance.currentSession = playerTurnGames[index];
        SceneManager.LoadScene("GameField");
    }

    public void NewGame()
    {
        PlayerPrefs.SetInt("friends game", 0);
        SessionHandler.Instance.currentSession = null;
        SceneManager.LoadScene("GameField");
    }

    /// <summary>
    /// Shows a finished game's board; the preview's animation then colours the cells and highlights
    /// the winner's path.
    /// </summary>
    public void ShowFinishedGame(int index)
    {
        Game game = finishedGames[index];
        SessionHandler.Instance.currentSession = game;
        previewWindow.SetActive(true);
        foreach (Cell cell in fieldPreview.cells)
        {
            string category = game.cellCategories[cell.cellX + cell.cellY * 5];
            cell.SetCellValue(category, true, Resources.Load<Sprite>("CategoriesIcons/" + category));
        }
        fieldPreview.PopulateField(game.cellValues);
        previewAnimator.SetTrigger("ShowField");
    }
}
