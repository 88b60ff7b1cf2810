/*
 * Plays from the Intro scene into a new game, answers a tapped cell's question rightly, then
 * checks that cell's type and the screen.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void IntroLeadsHomeThenAGameWhereATappedCellIsAnsweredAndClaimed()
    {
        Play.Start("Intro");
        Play.Do("wait 4");
        Assert.Equal("HomeScreen", Engine.sceneName);
        Play.Do("click HomeScreen HomeScreen.NewGame", "wait 3", "click StartingPopup StartingPopup.ClosePopup", "tap Cell2,1", "wait 1");
        // Finds the right answer in the question database, then clicks or types it.
        Play.Answer(true);
        Play.Do("wait 4");
        Assert.Equal(1, Play.Cell(2, 1).cellType);
        Assert.Contains("1:" + Play.Cell(2, 1).cellValue, Program.Screen());
    }
}
