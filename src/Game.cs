/// <summary>
/// One stored game between a red and a blue player; cells are indexed x + y * 5.
/// </summary>
[System.Serializable]
public class Game
{
    public string gameId;
    public string redPlayerId;
    public string bluePlayerId;
    public string bluePlayerName;
    public string bluePlayerPhotoLink;
    public int[] cellValues = new int[20];	//0 - free, 1 - red, 2 - blue, 3 - black
    public string[] cellCategories = new string[20];
    public string turn = "red";	//"red" or "blue"
    public string lastTurn;	//DateTime.UtcNow.ToString()
    public bool aiGame;
    public string aiColor;
    public bool isThereAnswerCell;
    public int cellToAnswerX;
    public int cellToAnswerY;
    public bool finished;
    public bool redWins;
    public int redPlayerPoints;
    public int bluePlayerPoints;

    public string ColorOf(string playerId)
    {
        return redPlayerId == playerId ? "red" : "blue";
    }
}
