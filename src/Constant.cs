/// <summary>
/// Backend keys and prices.
/// </summary>
public class Constant
{
    // The App42 keys of the published app.
    public string apiKey = "";
    public string secretKey = "";

    // Session points are turned into coins by this divider when a game is won.
    public int coinsForScoreDivider = 10;
    public int bombPrice = 10;
    public int newQuestPrice = 5;
}
