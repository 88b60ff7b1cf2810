/*
 * Drives the game-field scene through scripted input and checks what it shows and stores. Each
 * test sets up a field with Play.Field and then feeds Play.Do commands: taps on cells, clicks that
 * call a named object's method with '|'-separated arguments, and waits. Play.Field can take a
 * board string such as "00000 11110 00000 00000", which is four rows of five cell values, so cell
 * (x, y) is cellValues[x + 5 * y]. It can also take a language and a setup callback for the Game.
 * The asserts read cell types, texts, the GamePlay component and counters on
 * MainGameManager.Instance, InterstitialAd and Analytics. Those counters are static and can carry
 * values from earlier tests, so a test compares them with a value it read before acting.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class GameFieldTests
{
    /// <summary>
    /// Looked up on every read instead of being cached, so after a second Play.Field in the same
    /// test it gives the new field's component.
    /// </summary>
    static GamePlay GamePlay { get { return Play.Get<GamePlay>("GameField"); } }

    [Fact]
    public void TappingAPlainCellPressesItAndOpensAQuestionOfItsCategory()
    {
        Play.Field();
        Play.Do("tap Cell1,0");
        Assert.True(Play.Cell(1, 0).pressedImage.activeSelf);
        Assert.True(GamePlay.loadingQuestion);
        Assert.Equal("Music", Play.Text("CategoryName"));
        string question = Play.Text("Question");
        // A second cell tap while the first question is loading must leave the question text as it
        // was.
        Play.Do("tap Cell2,0");
        Assert.Equal(question, Play.Text("Question"));
    }

    [Fact]
    public void InChallengeModeAPlainCellDoesNothing()
    {
        Play.Field();
        // Once challenge mode is entered, a plain cell (value 0) does not respond: no pressed
        // image and no question loading.
        Play.Do("click LoadChallenge LoadChallenge.GoChallenge", "tap Cell1,0");
        Assert.False(Play.Cell(1, 0).pressedImage.activeSelf);
        Assert.False(GamePlay.loadingQuestion);
    }

    [Fact]
    public void ARightAnswerClaimsTheCellAddsPointsAndCountsItsLevel()
    {
        Game game = Play.Field();
        Play.Ask(1, 0, false);
        // The three level counters are summed before answering; afterwards one of them must have
        // grown by one, whichever level the question had.
        int level = MainGameManager.Instance.CorrectAnswersLevel1 + MainGameManager.Instance.CorrectAnswersLevel2 + MainGameManager.Instance.CorrectAnswersLevel3;
        Play.Answer(true);
        AnswerButton right = Play.Get<AnswerButton>("Answer" + Play.Right().number);
        Assert.Equal(right.correctSprite, right.buttonSprite.sprite);
        // Cell types used throughout: 0 free, 1 the local red player's (shown orange), 2 the blue
        // side's, 3 black. The claim is not on the cell yet and shows only after the 3.1-second
        // wait below.
        Assert.Equal(0, Play.Cell(1, 0).cellType);
        Play.Do("wait 3.1");
        Assert.Equal(1, Play.Cell(1, 0).cellType);
        Assert.Equal(10, game.redPlayerPoints);
        Assert.Equal("10", Play.Text("Cash"));
        Assert.Equal(10, MainGameManager.Instance.TotalScore);
        Assert.Equal(level + 1, MainGameManager.Instance.CorrectAnswersLevel1 + MainGameManager.Instance.CorrectAnswersLevel2 + MainGameManager.Instance.CorrectAnswersLevel3);
    }

    [Fact]
    public void AMissLeavesTheCellPendingAndStoresTheTurnForTheOpponent()
    {
        Game game = Play.Field();
        Play.Ask(1, 0, false);
        Play.Answer(false);
        Play.Do("wait 3.1");
        // A miss ends the turn: the scene goes home and the Game is saved with the cell pending
        // for the opponent. cellValues[1] is cell (1, 0), which stays free.
        Assert.Equal("HomeScreen", Engine.sceneName);
        Assert.True(game.isThereAnswerCell);
        Assert.Equal(1, game.cellToAnswerX);
        Assert.Equal("blue", game.turn);
        Assert.NotNull(game.gameId);
        Assert.Equal(0, game.cellValues[1]);
    }

    [Fact]
    public void ASecondMissOnThePendingCellTurnsItBlack()
    {
        // The setup marks (2, 1) as the cell left pending by an earlier miss; its index in
        // cellValues is 2 + 5 * 1 = 7.
        Game game = Play.Field(null, "English", g => { g.isThereAnswerCell = true; g.cellToAnswerX = 2; g.cellToAnswerY = 1; });
        Play.Ask(2, 1, false);
        Play.Answer(false);
        // The cell turns black on screen at once, while the saved Game is checked only after the
        // wait.
        Assert.Equal(3, Play.Cell(2, 1).cellType);
        Play.Do("wait 3.1");
        Assert.Equal(3, game.cellValues[7]);
        Assert.False(game.isThereAnswerCell);
    }

    [Fact]
    public void AnInterstitialShowsEveryFewQuestions()
    {
        Play.Field();
        int shown = InterstitialAd.shownCount;
        // The tap loads the first question and the click a second, and neither shows an ad; the
        // next load, the third, shows one.
        Play.Do("tap Cell1,0", "click GameField GamePlay.LoadQuestion music|false|true|false");
        Assert.Equal(shown, InterstitialAd.shownCount);
        Play.Do("click GameField GamePlay.LoadQuestion music|false|true|false");
        Assert.Equal(shown + 1, InterstitialAd.shownCount);
    }

    [Fact]
    public void AnOpenQuestionTakesTheAnswersLettersAndAnotherWordMisses()
    {
        Play.Field();
        Play.Ask(1, 0, true);
        string answer = Play.Right().text.ToUpper();
        // An open question shows one underscore per letter of the answer and offers letter buttons
        // for the answer's letters plus four extra ones.
        Assert.Equal(new string('_', answer.Length), Play.Text("Word"));
        Assert.Equal(answer.Length + 4, Engine.objects.Count(go => go.name.StartsWith("Letter ")));
        Play.Answer(true);
        Assert.Equal(answer, Play.Text("Word"));
        Assert.True(Play.Obj("CorrectAnim").activeSelf);

        // A fresh field for the miss case, since the first field's question has already been
        // answered.
        Play.Field();
        Play.Ask(1, 0, true);
        Play.Answer(false);
        Assert.True(Play.Obj("WrongAnim").activeSelf);
    }

    [Fact]
    public void OpeningALetterTakesBackWrongLettersAndPressesTheNextRightOne()
    {
        Play.Field();
        Play.Ask(1, 0, true);
        string answer = Play.Right().text.ToUpper();
        // Picks a letter button whose letter differs from the answer's first letter, so pressing
        // it puts a wrong letter into the word.
        GameObject wrong = Engine.objects.First(go => go.name.StartsWith("Letter ") && go.GetComponent<Text>().text != answer.Substring(0, 1));
        // Substring(7) strips the "Letter " prefix from the button's name to give PressLetter its
        // argument. The letter help then runs while the wrong letter is in place.
        Play.Do("click OpenQuestion Keybord.PressLetter " + wrong.name.Substring(7), "click QuestionTab QuestionTab.LetterAddAction");
        // The wrong letter is taken back, so its button is active again, and the first right
        // letter is filled in, leaving no free letters.
        Assert.Equal(answer.Substring(0, 1) + new string('_', answer.Length - 1), Play.Text("Word"));
        Assert.True(wrong.activeSelf);
        Assert.Equal(0, GamePlay.numberOfFreeLetters);
    }

    [Fact]
    public void TheTimerCountsDownWarnsAndRunsOut()
    {
        Play.Field();
        Play.Do("tap Cell1,0");
        AudioSource audio = Play.Get<AudioSource>("QuestionTab");
        // The waits add up to 1, 24 and 30 seconds. At 1 second the display reads 00:28. By 24
        // seconds the warning clip has played but the out-of-time screen is still hidden. By 30
        // seconds time has run out, the cell is left to be answered and the turn is over.
        Play.Do("wait 1");
        Assert.Equal("00:28", Play.Text("Timer"));
        Play.Do("wait 23");
        Assert.Contains("secondsRemainClip", audio.played);
        Assert.False(Play.Obj("NoMoreTimeScreen").activeSelf);
        Play.Do("wait 6");
        Assert.Equal("Out of time!", Play.Text("NoMoreTimeTitle"));
        Assert.True(GamePlay.isThereCellToAnswer);
        Assert.True(GamePlay.turnEnded);
    }

    [Fact]
    public void HelpsSpendAFreeHelpThenCoinsThenNothing()
    {
        Play.Field();
        // The test starts from 12 coins. The first timer help uses the free one and costs nothing;
        // the second costs 10 (12 to 2). Of the two switches, one is free and the other costs 5 (2
        // to -3). A third switch is refused and changes neither the question nor the coins.
        MainGameManager.Instance.PlayerCoins = 12;
        Play.Do("tap Cell1,0", "click QuestionTab QuestionTab.TimerAction");
        Assert.Equal(0, GamePlay.numberOfFreeTimers);
        Assert.Equal(12, MainGameManager.Instance.PlayerCoins);
        Assert.Equal("00:44", Play.Text("Timer"));
        Play.Do("click QuestionTab QuestionTab.TimerAction");
        Assert.Equal(2, MainGameManager.Instance.PlayerCoins);
        Assert.Equal("2", Play.Text("Coins"));
        Play.Do("click QuestionTab QuestionTab.SwitchAction", "click QuestionTab QuestionTab.SwitchAction");
        Assert.Equal(0, GamePlay.numberOfFreeSwitches);
        Assert.Equal(-3, MainGameManager.Instance.PlayerCoins);
        string question = Play.Text("Question");
        Play.Do("click QuestionTab QuestionTab.SwitchAction");
        Assert.Equal(question, Play.Text("Question"));
        Assert.Equal(-3, MainGameManager.Instance.PlayerCoins);
        // Each use of a help is expected to be reported as a "useHelp" analytics event.
        Assert.Contains("useHelp help=timer", Analytics.sent);
    }

    [Fact]
    public void SwitchingKeepsTheTimerRunningAndAddsTime()
    {
        Play.Field();
        // In the timer test one second in reads 00:28, so six seconds in would read 00:23. Reading
        // 00:33 after the switch therefore means the switch added ten seconds and the countdown
        // kept running.
        Play.Do("tap Cell1,0", "wait 5");
        string question = Play.Text("Question");
        Play.Do("click QuestionTab QuestionTab.SwitchAction", "wait 1");
        Assert.NotEqual(question, Play.Text("Question"));
        Assert.Equal("00:33", Play.Text("Timer"));
    }

    [Fact]
    public void FlagsShowOnlyForQuestionsThatHaveThem()
    {
        Play.Field();
        // The question on cell (1, 0) has no flags and the one on (3, 0) has them; a new field is
        // set up between the two so each question is asked from a fresh board.
        Play.Ask(1, 0, false);
        Assert.False(Play.Obj("FlagButton").activeSelf);
        Play.Field();
        Play.Ask(3, 0, false);
        Assert.True(Play.Obj("FlagButton").activeSelf);
        Play.Do("click QuestionTab QuestionTab.FlagsShowAction");
        Image flag = Play.Get<AnswerButton>("Answer1").flagImage;
        Assert.True(flag.gameObject.activeSelf);
        Assert.NotNull(flag.sprite);
    }

    [Fact]
    public void AtMostTwoWrongAnswersAreRemovedPerQuestion()
    {
        Play.Field();
        Play.Ask(1, 0, false);
        // Two bomb helps: two wrong answers must be greyed out while the right one's button stays
        // enabled, no free bombs are left and the coins stand at 20.
        Play.Do("click QuestionTab QuestionTab.RemoveWrongAnswer", "click QuestionTab QuestionTab.RemoveWrongAnswer");
        AnswerButton[] buttons = Enumerable.Range(1, 4).Select(i => Play.Get<AnswerButton>("Answer" + i)).ToArray();
        Assert.Equal(2, buttons.Count(b => b.buttonSprite.sprite == b.nonActiveSprite));
        // Splitting the screen dump on the sprite tag and subtracting one counts how often the tag
        // appears.
        Assert.Equal(2, Program.Screen().Split("[image nonActiveSprite]").Length - 1);
        // Answer numbers start at 1, hence the -1 when indexing the array.
        Assert.True(buttons[Play.Right().number - 1].btnScript.enabled);
        Assert.Equal(0, GamePlay.numberOfFreeBombs);
        Assert.Equal(20, MainGameManager.Instance.PlayerCoins);
    }

    [Fact]
    public void CompletingTheChainWinsAndTurnsPointsIntoCoins()
    {
        // Row 1 already holds four red cells. Answering (4, 1) right completes the row from the
        // left column to the right one, and four Path objects link its five cells.
        Game game = Play.Field(Play.Board("00000 11110 00000 00000"));
        game.redPlayerPoints = 40;
        Play.Ask(4, 1, false);
        Play.Answer(true);
        Assert.Equal(4, Engine.objects.Count(go => go.name.StartsWith("Path ")));
        // The win message appears only after the 2.1-second wait; game.finished and game.redWins
        // are checked after the player leaves for home.
        Play.Do("wait 2.1");
        Assert.Equal("You win!", Play.Text("ContinueTitle"));
        Assert.Equal(150, game.redPlayerPoints);
        Assert.Equal(35, MainGameManager.Instance.PlayerCoins);
        Assert.True(GamePlay.gameFinished);
        Play.Do("click GameField GamePlay.GoHomeScreen", "wait 0.1");
        Assert.True(game.finished);
        Assert.True(game.redWins);
    }

    [Fact]
    public void AWinTwoCellsAwayCountsTheCellsAroundThePlannedOne()
    {
        Play.Field(Play.Board("00000 11100 00000 00000"));
        // Red holds (0, 1) to (2, 1); planning (3, 1) leaves one more cell, (4, 1), to win.
        Assert.True(Play.Get<PathChecker>("Board").WillWinInTwoCells(3, 1));
        // Here the local player is blue and holds (1, 0) and (1, 1). Planning (1, 2) leaves only
        // (1, 3) to reach the bottom row, while (4, 2), away from that chain, does not count.
        Play.Field(Play.Board("02000 02000 00000 00000"), setup: game => { game.redPlayerId = "AI Dana"; game.bluePlayerId = "player1"; });
        Assert.True(Play.Get<PathChecker>("Board").WillWinInTwoCells(1, 2));
        Assert.False(Play.Get<PathChecker>("Board").WillWinInTwoCells(4, 2));
    }

    [Fact]
    public void AWonChallengeFreesTheOpponentsCell()
    {
        // The opponent's cell is at (4, 0); in challenge mode tapping it shows a confirmation
        // placed 80 units left of the cell.
        Game game = Play.Field(Play.Board("00002 00000 00000 00000"));
        Play.Do("click LoadChallenge LoadChallenge.GoChallenge", "tap Cell4,0");
        GameObject confirmation = Play.Obj("ChallengeConfirmation");
        Assert.True(confirmation.activeSelf);
        Assert.Equal(Play.Cell(4, 0).transform.position.x - 80, confirmation.transform.position.x);
        // Keeps loading questions until the open-question panel is gone, so the challenge goes on
        // with a multiple-choice question.
        Play.Do("click GameField GamePlay.AcceptChallenge");
        while (Play.Obj("OpenQuestion").activeSelf) Play.Do("click GameField GamePlay.LoadQuestion sport|true|true|false");
        Assert.True(Play.Obj("ChallengeTitle").activeSelf);
        Play.Answer(true);
        Play.Do("wait 3.1");
        // Winning the challenge frees the opponent's cell back to 0 and ends challenge mode.
        Assert.Equal(0, Play.Cell(4, 0).cellType);
        Assert.True(Play.Obj("WonChallengePopup").activeSelf);
        Assert.False(GamePlay.challengeMode);
    }

    [Fact]
    public void ALostChallengeEndsItAndKeepsTheCell()
    {
        Play.Field(Play.Board("00000 00003 00000 00000"));
        // Tapping a free cell in challenge mode shows no confirmation. Only the black cell at (4,
        // 1), index 4 + 5 * 1 = 9, opens the challenge, and losing it keeps that cell black (3).
        Play.Do("click LoadChallenge LoadChallenge.GoChallenge", "tap Cell2,1");
        Assert.False(Play.Obj("ChallengeConfirmation").activeSelf);
        Play.Do("tap Cell4,1", "click GameField GamePlay.AcceptChallenge");
        Play.Answer(false);
        Assert.False(GamePlay.challengeMode);
        Assert.Equal(3, GamePlay.cellValues[9]);
    }

    [Fact]
    public void TheGameEnterPopupShowsTipsInThePlayersColour()
    {
        Play.Field();
        StartingPopup popup = Play.Get<StartingPopup>("StartingPopup");
        // The local player is red, a colour the popup calls orange.
        Assert.Equal("orange", popup.tipColor);
        Assert.Contains("Intro1orange", popup.startAnimator.triggers);
        // Each round reopens the popup and moves to the next tip. After tip 4 the press wraps back
        // to tip 1, as shown by both the points sprite and the last animator trigger.
        for (int tip = 2; tip <= 5; tip++)
        {
            Play.Obj("StartingPopup").SetActive(true);
            Play.Do("click StartingPopup StartingPopup.NextTip");
            Assert.Equal("StartPopup_" + (tip == 5 ? 1 : tip) + "_points", popup.pointsImage.sprite.name);
        }
        Assert.Equal(new[] { "Intro1orange", "Intro2Black", "Intro3Challenge", "Intro4Shuffle", "Intro1orange" }, popup.startAnimator.triggers);
        Assert.Equal("You are orange: link the left column to the right column", popup.tipText.text);
    }

    [Fact]
    public void TheBoardAppearsAndAShuffleRemovesPathsAndGivesNewCategories()
    {
        // Row 0 starts with two red cells and row 3 ends with two blue ones, one link each, hence
        // two Path objects.
        Play.Field(Play.Board("11000 00000 00000 00022"));
        Cell cell = Play.Cell(0, 0);
        Assert.Equal(new[] { "Appear", "ShowCategory", "CellOrange" }, cell.cellAnimator.triggers);
        Assert.Equal(2, Engine.objects.Count(go => go.name.StartsWith("Path ")));
        // A fixed seed makes the shuffle's new categories the same on every run, so the test can
        // rely on them differing from the ones before.
        Random.InitState(3);
        string before = string.Join(",", GamePlay.cells.Select(c => c.cellValue));
        // The paths are gone 0.7 seconds into the shuffle and drawn again by 1.7 seconds.
        Play.Do("click Board Animator.SetTrigger Shuffle", "wait 0.7");
        Assert.Equal(0, Engine.objects.Count(go => go.name.StartsWith("Path ")));
        Assert.NotEqual(before, string.Join(",", GamePlay.cells.Select(c => c.cellValue)));
        Play.Do("wait 1");
        Assert.Equal(2, Engine.objects.Count(go => go.name.StartsWith("Path ")));
    }

    [Fact]
    public void HebrewTextsAreFlipped()
    {
        // In Hebrew, texts are expected reversed by FlipText.FlipString and drawn with lineSpacing
        // -1.
        Play.Field(null, "Hebrew");
        Assert.Equal(FlipText.FlipString("אתה כתום: חבר את הטור השמאלי לימני"), Play.Text("TipText"));
        Assert.Equal(-1, Play.Get<Text>("TipText").lineSpacing);
        Play.Ask(1, 0, false);
        Assert.Equal(FlipText.FlipString("מוזיקה"), Play.Text("CategoryName"));
        Assert.Equal(-1, Play.Get<Text>("Question").lineSpacing);
        (int number, string text) = Play.Right();
        Assert.Equal(FlipText.FlipString(text), Play.Get<AnswerButton>("Answer" + number).answerText.text);
    }

    [Fact]
    public void ATapOnACellsTransparentCornerGoesThroughAndOneOnItsCentreLands()
    {
        Play.Field();
        // The offset (-45, 45) from the cell's centre falls on a transparent corner, so that tap
        // must not reach the cell; the tap on the centre must.
        Play.Do("tap Cell0,0 -45 45");
        Assert.False(Play.Cell(0, 0).pressedImage.activeSelf);
        Assert.Equal("", Play.Text("Question"));
        Play.Do("tap Cell0,0");
        Assert.True(Play.Cell(0, 0).pressedImage.activeSelf);
        Assert.NotEqual("", Play.Text("Question"));
    }

    [Fact]
    public void CoinsSoundAndAFlashThatHidesItself()
    {
        Play.Field();
        Play.Do("click CoinsTrigger CoinsTrigger.PlaySound");
        Assert.Equal(new[] { "coinsGetClip" }, Play.Get<AudioSource>("GameField").played);
        GameObject flash = Play.Obj("Flash");
        // The flash is still on after one frame and is expected to hide itself within 0.1 seconds.
        flash.SetActive(true);
        Engine.Frame();
        Assert.True(flash.activeSelf);
        Play.Do("wait 0.1");
        Assert.False(flash.activeSelf);
    }
}
