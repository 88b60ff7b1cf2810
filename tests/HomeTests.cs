/*
 * Tests the intro scene, the home screen's game list, the computer opponent's turns, the friends
 * window, popups and the question database tool. Home builds backend data from app42-data.json
 * with the given games as g0, g1 and so on, starts the home screen on it, sets the player's right
 * and wrong answer counts and waits a tenth of a second. Stored reads a game back from the data
 * file of the settings that Home kept, so it reflects the most recent Home call. Game builds a
 * game between player1 and "AI Dana" in which the computer's colour has the turn. Its board string
 * is four rows of five cell values, so cell (x, y) is cellValues[x + 5 * y].
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Set by each Home call, so that Stored knows which data file to read.
    /// </summary>
    static Settings settings;

    /// <summary>The home screen of player1 with these games stored on the backend.</summary>
    static HomeScreen Home(int correct, int wrong, params Game[] games)
    {
        JsonObject data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "app42-data.json"))).AsObject();
        JsonObject docs = new JsonObject();
        // Each game is serialized with JsonUtility and stored under "g" plus its index, the same
        // key that Stored reads back.
        for (int i = 0; i < games.Length; i++) docs["g" + i] = JsonNode.Parse(JsonUtility.ToJson(games[i]));
        // Replaces whatever storage the base file has, so the backend holds exactly these games.
        data["storage"] = new JsonObject { ["TRIVIADB"] = new JsonObject { ["games"] = docs } };
        settings = Play.Start("HomeScreen", data: data.ToJsonString());
        // The answer counts are set after the scene starts and before the wait. Tests pass pairs
        // such as (6, 0), (0, 6) and (5, 0) and expect the computer to answer always right, always
        // wrong, or about half the time.
        MainGameManager.Instance.CorrectAnswers = correct;
        MainGameManager.Instance.WrongAnswers = wrong;
        Play.Do("wait 0.1");
        return Play.Get<HomeScreen>("HomeScreen");
    }

    /// <summary>What the backend holds now for the game stored as g{index}.</summary>
    static Game Stored(int index)
    {
        JsonNode doc = JsonNode.Parse(File.ReadAllText(settings.app42Data))["storage"]["TRIVIADB"]["games"]["g" + index];
        return JsonUtility.FromJson<Game>(doc.ToJsonString());
    }

    static Game Game(string cells, string localColor = "red", bool ai = true, double minutesAgo = 3)
    {
        // The computer takes the colour the local player does not have and gets the turn. lastTurn
        // lies minutesAgo before now, three minutes unless another value is given.
        Game game = new Game
        {
            redPlayerId = localColor == "red" ? "player1" : "AI Dana",
            bluePlayerId = localColor == "red" ? "AI Dana" : "player1",
            bluePlayerName = "Dana Levi",
            aiGame = ai,
            aiColor = localColor == "red" ? "blue" : "red",
            lastTurn = DateTime.UtcNow.AddMinutes(-minutesAgo).ToString(),
            cellValues = Play.Board(cells),
            cellCategories = Enumerable.Repeat("art", 20).ToArray()
        };
        game.turn = game.aiColor;
        return game;
    }

    [Fact]
    public void TheIntroShowsAndroidArtStartsOnceAfterTheSplashWithItsSoundsThenGoesHome()
    {
        Play.Start("Intro");
        LoadScene intro = Play.Get<LoadScene>("Intro");
        Assert.Equal("androidMainSprite", intro.mainImage.sprite.name);
        Assert.Equal("androidOlympicSprite", intro.olympicImage.sprite.name);
        // With the stub's splash lasting one engine second by default, nothing has started at 0.9
        // seconds. By 2.9 seconds the Start trigger and each sound have fired exactly once, and by
        // 3.9 seconds the scene has gone home.
        Play.Do("wait 0.9");
        Assert.Empty(intro.animatorComponent.triggers);
        Play.Do("wait 2");
        Assert.Equal(new[] { "Start" }, intro.animatorComponent.triggers);
        Assert.Equal(new[] { "wordAppearClip" }, intro.crackSource.played);
        Assert.Equal(new[] { "crowdClip" }, intro.crowdSource.played);
        Play.Do("wait 1");
        Assert.Equal("HomeScreen", Engine.sceneName);
    }

    [Fact]
    public void TheIntroShowsTheIosArtElsewhere()
    {
        Play.Start("Intro", platform: "iOS");
        Assert.Equal("iOSMainSprite", Play.Get<LoadScene>("Intro").mainImage.sprite.name);
    }

    [Fact]
    public void AStoredGameWaitingForThePlayerOpensAsStored()
    {
        // A friend game in which it is the local red player's turn, with a pending cell at (3, 0)
        // and 30 points. The second game, one minute old, is listed under the opponent's turn.
        Game game = Game("12000 00000 00000 00000", "red", false);
        game.turn = "red";
        game.isThereAnswerCell = true;
        game.cellToAnswerX = 3;
        game.redPlayerPoints = 30;
        Home(0, 0, game, Game("00000 00000 00000 00000", "red", false, 1));
        // Line breaks in the list are turned into " / " so the whole list compares as one string.
        Assert.Equal("Your turn 0: Dana Levi / Their turn: Dana Levi / ", Play.Text("GamesList").Replace("\n", " / "));
        Play.Do("click HomeScreen HomeScreen.OpenGame 0", "wait 0.1");
        Assert.Equal(1, Play.Cell(0, 0).cellType);
        Assert.Equal(2, Play.Cell(1, 0).cellType);
        GamePlay play = Play.Get<GamePlay>("GameField");
        Assert.True(play.isThereCellToAnswer);
        Assert.Equal(3, play.answerCellX);
        Assert.Equal("30", Play.Text("Cash"));
    }

    [Fact]
    public void ANewGameIsAgainstAComputerOpponentNamedFromTheNameLists()
    {
        Home(0, 0);
        Play.Do("click HomeScreen HomeScreen.NewGame", "wait 0.1");
        Game game = SessionHandler.Instance.currentSession;
        Assert.True(game.aiGame);
        // The opponent's name must begin with a first name from one of the two name lists;
        // TakeWhile(char.IsLetter) keeps only those leading letters.
        string names = Resources.Load<TextAsset>("Users/men names").text + "\n" + Resources.Load<TextAsset>("Users/women names").text;
        Assert.Contains(new string(game.bluePlayerName.TakeWhile(char.IsLetter).ToArray()), names.Split('\n'));
        Assert.True(game.bluePlayerPhotoLink == "" || game.bluePlayerPhotoLink.StartsWith("Users/"));
        Assert.Equal(game.bluePlayerName, Play.Text("OpponentName"));
    }

    [Fact]
    public void AComputerMovesOnlyAfterTwoMinutesAndAMissPassesTheTurnWithThePendingCell()
    {
        // g0 is three minutes old and g1 one minute, so only g0's computer may move. With (0, 6)
        // it misses, which leaves a pending cell, every cell still free and the turn back with
        // red.
        Home(0, 6, Game("00000 00000 00000 00000"), Game("00000 00000 00000 00000", "red", true, 1));
        Game moved = Stored(0);
        Assert.True(moved.isThereAnswerCell);
        Assert.Equal("red", moved.turn);
        Assert.Equal(new int[20], moved.cellValues);
        Assert.Equal("blue", Stored(1).turn);
    }

    [Fact]
    public void AnyGameTwoDaysOldGetsAMoveThatExtendsTheComputersChain()
    {
        // The local player is blue, the game is not against the computer, and the last turn was
        // three days (4320 minutes) ago. Red holds (0, 1), and the move made for red is a pending
        // cell at x 1 in row 0 or 1 next to it; it is missed, so the turn passes to blue.
        Home(0, 6, Game("00000 10000 00000 00000", "blue", false, 3 * 24 * 60));
        Game moved = Stored(0);
        Assert.Equal("blue", moved.turn);
        Assert.True(moved.isThereAnswerCell);
        Assert.Equal(1, moved.cellToAnswerX);
        Assert.Contains(moved.cellToAnswerY, new[] { 0, 1 });
    }

    [Fact]
    public void ASecondMissOnThePendingCellTurnsItBlack()
    {
        // A computer game with cell (2, 2), index 2 + 5 * 2 = 12, pending from an earlier miss. A
        // second miss makes it black and passes the turn to red.
        Game game = Game("00000 00000 00000 00000");
        game.isThereAnswerCell = true;
        game.cellToAnswerX = 2;
        game.cellToAnswerY = 2;
        Home(0, 6, game);
        Assert.Equal(3, Stored(0).cellValues[12]);
        Assert.False(Stored(0).isThereAnswerCell);
        Assert.Equal("red", Stored(0).turn);
    }

    [Fact]
    public void AComputerThatAlwaysAnswersRightCompletesItsChainAndWins()
    {
        // With (6, 0) the blue computer answers right until its chain reaches the last row,
        // indexes 15 to 19. The game ends with red losing and some cells still free.
        Home(6, 0, Game("00000 00000 00000 00000"));
        Game done = Stored(0);
        Assert.True(done.finished);
        Assert.False(done.redWins);
        Assert.Contains(2, done.cellValues.Skip(15));
        Assert.Contains(0, done.cellValues);
    }

    [Fact]
    public void ABlueComputerWhoseClaimCompletesItsChainWins()
    {
        // Only (2, 3), index 17, is free, and it completes blue's column 2. The retried game has
        // blue holding column 0 from row 0 to 2 with (0, 3) pending, and it ends finished with
        // four blue cells.
        Home(6, 0, Game("33233 33233 33233 33033"));
        Assert.True(Stored(0).finished);
        Assert.False(Stored(0).redWins);
        Assert.Equal(2, Stored(0).cellValues[17]);
        Game retried = Game("20000 20000 20000 00000");
        retried.isThereAnswerCell = true;
        retried.cellToAnswerY = 3;
        Home(6, 0, retried);
        Assert.True(Stored(0).finished);
        Assert.Equal(4, Stored(0).cellValues.Count(value => value == 2));
    }

    [Fact]
    public void ARedComputerAlsoTakesCellsOfTheLastRow()
    {
        // Rows 0 to 2 hold only blue and black cells, so the red computer can link the columns
        // only across the free last row, taking all five of its cells.
        Home(6, 0, Game("22323 32232 23322 00000", "blue"));
        Game done = Stored(0);
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, done.cellValues.Skip(15));
        Assert.True(done.finished);
        Assert.True(done.redWins);
    }

    [Fact]
    public void ARedComputerSeesAWinningChainThatBranchesAfterReachingTheRightColumn()
    {
        // (4, 2) is the only free cell and is already pending; claiming it is expected to complete
        // red's chain.
        Game game = Game("22222 11212 22120 22122", "blue");
        game.isThereAnswerCell = true;
        game.cellToAnswerX = 4;
        game.cellToAnswerY = 2;
        Home(6, 0, game);
        Assert.True(Stored(0).finished);
        Assert.True(Stored(0).redWins);
    }

    [Fact]
    public void WithFiveAnswersOrFewerTheComputerIsRightHalfTheTime()
    {
        // Thirty games with (5, 0). Accepting any count of claimed games from 5 to 25 fits a
        // computer that is right half the time and leaves room for random spread.
        Game[] games = Enumerable.Range(0, 30).Select(i => Game("00000 00000 00000 00000")).ToArray();
        Home(5, 0, games);
        int claimed = Enumerable.Range(0, 30).Count(i => Stored(i).cellValues.Contains(2));
        Assert.InRange(claimed, 5, 25);
    }

    [Fact]
    public void TheFriendsWindowListsTheLinkedFriendsAfreshAndSearchesByName()
    {
        Home(0, 0);
        // Opening the window lists three friends; the third friend's name is Hebrew and is
        // expected to be flipped.
        Play.Do("click FriendsWindow GameObject.SetActive true", "wait 0.1");
        Transform content = Play.Obj("FriendsContent").transform;
        Assert.Equal(3, content.childCount);
        Assert.Equal(FlipText.FlipString("שירה כץ"), content.GetChild(2).GetComponent<FriendsListItem>().friendName.text);
        // Reopening must not add the three friends again. The search ignores case, so "dANa"
        // matches only the first friend, and an empty search shows all three.
        Play.Do("click FriendsWindow FBFriendsContainer.HideWindow", "click FriendsWindow GameObject.SetActive true", "wait 0.1");
        Assert.Equal(3, content.childCount);
        Play.Do("type SearchField dANa", "click FriendsWindow FBFriendsContainer.SearchFriend");
        Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => content.GetChild(i).gameObject.activeSelf));
        Play.Do("type SearchField", "click FriendsWindow FBFriendsContainer.SearchFriend");
        Assert.Equal(3, Enumerable.Range(0, 3).Count(i => content.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void APlayerTheBackendDoesNotKnowListsNoFriends()
    {
        Home(0, 0);
        // The local id is changed after Home and before the window opens, so the backend finds no
        // linked friends.
        MainGameManager.Instance.LocalPlayerId = "stranger";
        Play.Do("click FriendsWindow GameObject.SetActive true", "wait 0.1");
        Assert.Equal(0, Play.Obj("FriendsContent").transform.childCount);
    }

    [Fact]
    public void FriendsPhotosAreDownloadedAndShownAndMissingOnesKeepTheBlankAvatar()
    {
        HttpListener server = new HttpListener();
        // A local HTTP server on a random port from 20000 to 39999 serves art.png for friend
        // 1001's picture and 404 for every other path.
        int port = new System.Random().Next(20000, 40000);
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        byte[] photo = File.ReadAllBytes(Path.Combine(Resources.root, "CategoriesIcons", "art.png"));
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext request = server.GetContext();
                if (request.Request.Url.AbsolutePath == "/1001/picture") request.Response.OutputStream.Write(photo);
                else request.Response.StatusCode = 404;
                request.Response.Close();
            }
        });
        Home(0, 0);
        // Set after Home but before the window opens, so the photo requests for graph.facebook.com
        // go to the local server.
        WWW.hostMap["graph.facebook.com"] = "127.0.0.1:" + port;
        Play.Do("click FriendsWindow GameObject.SetActive true", "wait 1.5");
        server.Stop();
        FriendsListItem dana = Play.Obj("FriendsContent").transform.GetChild(0).GetComponent<FriendsListItem>();
        FriendsListItem yosef = Play.Obj("FriendsContent").transform.GetChild(1).GetComponent<FriendsListItem>();
        // Dana's photo came from the server and replaced the blank avatar; Yosef's request got
        // 404, so he keeps the blank one.
        Assert.Equal(1, dana.friendPhoto.sprite.texture.width);
        Assert.NotEqual(dana.blankAvatar, dana.friendPhoto.sprite);
        Assert.Equal(yosef.blankAvatar, yosef.friendPhoto.sprite);
    }

    [Fact]
    public void PlayingAFriendStartsAFriendsGame()
    {
        Home(0, 0);
        // FriendItem#1 is the second friend, id 1002; playing with them starts a game that is not
        // against the computer.
        Play.Do("click FriendsWindow GameObject.SetActive true", "wait 0.1", "click FriendItem#1 FriendsListItem.PlayGameWithFriend", "wait 0.1");
        Assert.Equal("GameField", Engine.sceneName);
        Game game = SessionHandler.Instance.currentSession;
        Assert.Equal("1002", game.bluePlayerId);
        Assert.False(game.aiGame);
        Assert.Equal("Yosef Cohen", Play.Text("OpponentName"));
    }

    [Fact]
    public void AFinishedGameShowsItsCellsAndHighlightsTheWinnersPath()
    {
        // Row 1 is a full red row and red is marked as the winner. Replaying the game highlights
        // that row's cells but not blue's cell at (0, 3), and four Path objects link the row's
        // five cells.
        Game game = Game("00000 11111 00000 20000", "red", false);
        game.finished = true;
        game.redWins = true;
        Home(0, 0, game);
        Assert.Contains("Finished 0: Dana Levi (won)", Play.Text("GamesList"));
        Play.Do("click HomeScreen HomeScreen.ShowFinishedGame 0", "wait 1.5");
        Assert.True(Play.Cell(3, 1).redImage.activeSelf);
        Assert.True(Play.Cell(3, 1).highlightedImage.activeSelf);
        Assert.Contains("HighlightOrange", Play.Cell(3, 1).cellAnimator.triggers);
        Assert.True(Play.Cell(0, 3).blueImage.activeSelf);
        Assert.False(Play.Cell(0, 3).highlightedImage.activeSelf);
        Assert.Equal(4, Engine.objects.Count(go => go.name.StartsWith("Path ")));
    }

    [Fact]
    public void PopupsShowTheirTextsOpenTheStoreAndClose()
    {
        Home(0, 0);
        Assert.False(Play.Obj("Popup").activeSelf);
        // ShowPopup takes its arguments separated by '|'; the last one turns the store button on
        // or off.
        Play.Do("click Popup PopupSystem.ShowPopup No coins|Later|Store|true");
        Assert.Equal("No coins", Play.Text("PopupText"));
        Assert.True(Play.Obj("StoreButton").activeInHierarchy);
        // The popup text sits at y 17 in English and at -33 in Hebrew, where lineSpacing is also
        // -1.
        Assert.Equal(17f, Play.Get<RectTransform>("PopupText").anchoredPosition.y);
        Play.Do("click Popup PopupSystem.OpenStore");
        Assert.False(Play.Obj("Popup").activeSelf);
        Assert.True(Play.Obj("StoreWindow").activeSelf);
        MainGameManager.Instance.LocalLanguage = "Hebrew";
        Play.Do("click Popup PopupSystem.ShowPopup x|y|z|false");
        Assert.Equal(-33f, Play.Get<RectTransform>("PopupText").anchoredPosition.y);
        Assert.Equal(-1f, Play.Get<Text>("PopupText").lineSpacing);
        Assert.False(Play.Obj("StoreButton").activeInHierarchy);
        // After closing the popup, dragging the games list and destroying the push window, the
        // popup stays closed and no PushWindow object remains.
        Play.Do("click Popup PopupSystem.ClosePopup", "drag GamesScroll", "click PushWindow PushWindow.DestroyPrefab");
        Assert.False(Play.Obj("Popup").activeSelf);
        Assert.DoesNotContain(Engine.objects, go => go.name == "PushWindow");
    }

    [Fact]
    public void TheQuestionDatabaseToolNumbersEveryEntryAndLogsTheJson()
    {
        Play.Start("QuestionsDatabase");
        Play.Do("wait 0.1");
        // The tool is expected to log the database as its last log line; the entries at positions
        // 7 and 11 carry their position as questionId and id.
        JSONNode db = JSONNode.Parse(Engine.Logs.Last());
        Assert.Equal(12, db.AsArray.Count);
        Assert.Equal(7, db[7]["questionId"].AsInt);
        Assert.Equal(11, db[11]["id"].AsInt);
    }
}
