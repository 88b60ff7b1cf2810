/*
 * Plays turns for the computer opponent in a two-colour connection game on a 5-by-4 board. The
 * board is 20 cells held in cellValues at index x + y*5, where 0 is empty, 1 red, 2 blue and 3 a
 * cell that was lost after a failed pending answer. AITurns scans the home screen's opponent-turn
 * games and, once enough time has passed, runs MakeAITurn on each, stores the result as the
 * current session and uploads it. MakeAITurn plays red (column 0 to column 4) when the local
 * player is blue, and blue (row 0 to row 3) otherwise. Every placement depends on
 * AIAnswersCorrect, whose odds come from MainGameManager's answer counts, and each correct answer
 * recurses for another move. Red wins are found by filling the shared allPaths list with red
 * paths; blue wins are asked of pathChecker once the session holds the updated game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
/// <summary>
/// File for handling AI logic
/// </summary>
public class AILogic : MonoBehaviour {

    /// <summary>
    /// Single game instance in Home screen
    /// </summary>
    public HomeScreen homeScreenScript;
    /// <summary>
    /// Finds blue's winning chain on SessionHandler's session
    /// </summary>
    public PathChecker pathChecker;
    /// <summary>
    /// Lists of all red connected cells path
    /// </summary>
    private List<List<int[]>> allPaths;

    /// <summary>
    /// Check if we have blue neighbours up from this cell
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <param name="oppTurnGame"></param>
    /// <returns></returns>
    private bool HasBlueNeighboursUp(int xCoord, int yCoord, Game oppTurnGame)
    {
        // A cell in the top row counts as joined to the top edge, so it reports true without
        // looking at any neighbour.
        if (yCoord == 0)
        {
            return true;
        }
        // For odd columns this list also holds the same-row cells on either side, because those
        // are the upper diagonals in the staggered grid.
        List<int[]> neighbours = GetUpBlueCellNeighbours(xCoord, yCoord);
        for (int i = 0; i < neighbours.Count; i++)
        {
            // Coordinates are flattened row by row, five cells per row, so for example (3,2) maps
            // to 3 + 2*5 = 13.
            int index = neighbours[i][0] + neighbours[i][1] * 5;
            if (oppTurnGame.cellValues[index] == 2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Get neighbour cells up of the cell
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <returns></returns>
    private List<int[]> GetUpBlueCellNeighbours(int xCoord, int yCoord)
    {
        // The grid is staggered: an odd-column cell (x,y) touches even-column cells in rows y and
        // y+1. For example, (2,1) gives (2,0),(1,0),(3,0) and (1,0) gives (0,0),(2,0).
        List<int[]> result = new List<int[]>(); 
        if (yCoord > 0)
        {
            result.Add(new int[] { xCoord, yCoord-1});
            // An even column's upper diagonals lie one row up, so they exist only when y > 0.
            if (xCoord % 2 == 0)
            {
                if (xCoord > 0)
                {
                    result.Add(new int[] { xCoord-1, yCoord - 1 });
                }
                if (xCoord < 4)
                {
                    result.Add(new int[] { xCoord + 1, yCoord - 1 });
                }
            }
        }
        // This step runs outside the y > 0 check, because an odd column's upper diagonals are in
        // its own row. Odd x is 1 or 3 here, so both bounds checks always pass.
        if (xCoord % 2 == 1)
        {
            if (xCoord > 0)
            {
                result.Add(new int[] { xCoord - 1, yCoord });
            }
            if (xCoord < 4)
            {
                result.Add(new int[] { xCoord + 1, yCoord });
            }
        }
        return result;
    }

    /// <summary>
    /// Check if we have blue neighbours down from this cell
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <param name="oppTurnGame"></param>
    /// <returns></returns>
    private bool HasBlueNeighboursDown(int xCoord, int yCoord, Game oppTurnGame)
    {
        // A cell in the bottom row (y == 3) counts as joined to the bottom edge.
        if (yCoord == 3)
        {
            return true;
        }
        List<int[]> neighbours = GetDownBlueCellNeighbours(xCoord, yCoord);
        for (int i = 0; i < neighbours.Count; i++)
        {
            int index = neighbours[i][0] + neighbours[i][1] * 5;
            if (oppTurnGame.cellValues[index] == 2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Get blue cell down neighbours
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <returns></returns>
    private List<int[]> GetDownBlueCellNeighbours(int xCoord, int yCoord)
    {
        // Mirrors the upward helper. For example, (1,2) gives (1,3),(0,3),(2,3), and (2,3) gives
        // only the same-row cells (1,3),(3,3).
        List<int[]> result = new List<int[]>();
        if (yCoord < 3)
        {
            result.Add(new int[] { xCoord, yCoord +1 });
            if (xCoord % 2 == 1)
            {
                if (xCoord > 0)
                {
                    result.Add(new int[] { xCoord - 1, yCoord + 1 });
                }
                if (xCoord < 4)
                {
                    result.Add(new int[] { xCoord + 1, yCoord + 1 });
                }
            }
        }
        if (xCoord % 2 == 0)
        {
            if (xCoord > 0)
            {
                result.Add(new int[] { xCoord - 1, yCoord });
            }
            if (xCoord < 4)
            {
                result.Add(new int[] { xCoord + 1, yCoord });
            }
        }
        return result;
    }

    /// <summary>
    /// Check if we have red neighbours from left for this cell
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <param name="oppTurnGame"></param>
    /// <returns></returns>
    private bool HasRedNeighboursLeft(int xCoord, int yCoord, Game oppTurnGame)
    {
        // Column 0 touches the left edge, so any red cell there counts as joined on the left.
        if (xCoord == 0)
        {
            return true;
        }
        List<int[]> neighbours = GetLeftRedCellNeighbours(xCoord, yCoord);
        for (int i = 0; i < neighbours.Count; i++)
        {
            int index = neighbours[i][0] + neighbours[i][1]*5;
            if (oppTurnGame.cellValues[index] == 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Get red neighbour cells list fro this cell form left
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <returns></returns>
    private List<int[]> GetLeftRedCellNeighbours(int xCoord, int yCoord)
    {
        // For example, (2,1) gives (1,1),(1,0), while (1,3) gives only (0,3) because an odd
        // column's lower-left diagonal would fall off the bottom row.
        List<int[]> result = new List<int[]>(); // represents xCoord and yCoord
        if (xCoord > 0)
        {
            result.Add(new int[] { xCoord-1, yCoord});
            if (yCoord > 0 && xCoord % 2 == 0)
            {
                result.Add(new int[] { xCoord - 1, yCoord - 1 });
            }
            if (yCoord < 3 && xCoord % 2 == 1)
            {
                result.Add(new int[] { xCoord - 1, yCoord + 1 });
            }
        }
        return result;
    }

    /// <summary>
    /// Check if we have red neighbours from right for this cell
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <param name="oppTurnGame"></param>
    /// <returns></returns>
    private bool HasRedNeighboursRight(int xCoord, int yCoord, Game oppTurnGame)
    {
        // Column 4 touches the right edge, so any red cell there counts as joined on the right.
        if (xCoord == 4)
        {
            return true;
        }
        List<int[]> neighbours = GetRightRedCellNeighbours(xCoord, yCoord);
        for (int i = 0; i < neighbours.Count; i++)
        {
            int index = neighbours[i][0] + neighbours[i][1] * 5;
            if (oppTurnGame.cellValues[index] == 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Get red neighbour cells list for this cell from right
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <returns></returns>
    public List<int[]> GetRightRedCellNeighbours(int xCoord, int yCoord)
    {
        // For example, (3,0) gives (4,0),(4,1), and (2,0) gives only (3,0) because row 0 has no
        // row above it.
        List<int[]> result = new List<int[]>(); // represents xCoord and yCoord
        if (xCoord < 4)
        {
            result.Add(new int[] { xCoord + 1, yCoord });
            if (yCoord > 0 && xCoord % 2 == 0)
            {
                result.Add(new int[] { xCoord + 1, yCoord - 1 });
            }
            if (yCoord < 3 && xCoord % 2 == 1)
            {
                result.Add(new int[] { xCoord + 1, yCoord + 1 });
            }
        }
        return result;
    }
    /// <summary>
    /// Make AI's turn for every opponent game
    /// </summary>
    public void AITurns()
    {
        // Entries are replaced in place by the game MakeAITurn returns, so the home screen's list
        // holds the moved game afterwards.
        for(int i = 0; i < homeScreenScript.opponentTurnGames.Count; i++)
        {
            Game currentGame = homeScreenScript.opponentTurnGames[i];
            // MakeAITurn writes lastTurn as DateTime.UtcNow.ToString(), so the difference here is
            // taken between two UTC times.
            DateTime beginning = DateTime.Parse(currentGame.lastTurn);
            TimeSpan diff = DateTime.UtcNow - beginning;
            //AI played last with force turn 
            if (diff.Days >= 2)
            {
                // This branch checks neither aiGame nor turn. Days is the whole-day part of the
                // span, so 47 hours gives 1 and does not force a move, while 48 hours does.
                homeScreenScript.opponentTurnGames[i] = MakeAITurn(currentGame);
                Debug.Log("AI MADE IT'S TURN INSTEAD OF REAL PLAYER!");
                // The updated game becomes the current session right before UploadGame, which is
                // handed null rather than the game itself.
                SessionHandler.Instance.currentSession = homeScreenScript.opponentTurnGames[i];
                homeScreenScript.userService.UploadGame(null, MainGameManager.Instance.LocalPlayerId);
            }
            else if(diff.TotalMinutes >= 2 && currentGame.aiGame && currentGame.turn == currentGame.aiColor)
            {
                // Games against the AI move here only when the stored turn equals aiColor and at
                // least two minutes have passed.
                homeScreenScript.opponentTurnGames[i] = MakeAITurn(currentGame);
                Debug.Log("AI MADE IT'S TURN!");
                SessionHandler.Instance.currentSession = homeScreenScript.opponentTurnGames[i];
                homeScreenScript.userService.UploadGame(null, MainGameManager.Instance.LocalPlayerId);
            }
        }
    }

    /// <summary>
    /// Make ai's turn simple and hard level.
    /// Simple level plays random, hard level uses some logic and shortest path to win
    /// </summary>
    /// <param name="oppTurnGame"></param>
    /// <returns></returns>
    private Game MakeAITurn(Game oppTurnGame)
    {
        // we need to update last turn so user will play after ai made his turn
        oppTurnGame.lastTurn = DateTime.UtcNow.ToString();
        // A pending cell from an earlier failed answer is settled first, before any new cell is
        // chosen.
        if (oppTurnGame.isThereAnswerCell)
        {
            Debug.Log("AnswertoCell");
            if (AIAnswersCorrect())
            {
                Debug.Log("AI answers correct");
                oppTurnGame.isThereAnswerCell = false;
                // The same row-major index as the neighbour helpers: for example, cellToAnswerX 2
                // and cellToAnswerY 3 give position 17.
                int position = oppTurnGame.cellToAnswerY * 5;
                position += oppTurnGame.cellToAnswerX;
                // The AI always takes the colour the local player does not hold: a local blue
                // player means the AI writes red (1), otherwise blue (2).
                if (string.Equals(oppTurnGame.bluePlayerId, MainGameManager.Instance.LocalPlayerId))
                {
                    oppTurnGame.cellValues[position] = 1;
                }
                else
                {
                    oppTurnGame.cellValues[position] = 2;
                }
                // The session is updated before the blue check because
                // pathChecker.IsThereWinningPathForBlue takes no board argument.
                SessionHandler.Instance.currentSession = oppTurnGame;
                // if current player is local and us as a opponent(remote player that uses AI) is gonna lose with last click, lets finish the game and set that we lose
                if (string.Equals(oppTurnGame.bluePlayerId, MainGameManager.Instance.LocalPlayerId) && IsThereWinningPathForRed(oppTurnGame.cellValues))
                {
                    oppTurnGame.finished = true;
                    oppTurnGame.redWins = true;
                }
                else if (!string.Equals(oppTurnGame.bluePlayerId, MainGameManager.Instance.LocalPlayerId) && pathChecker.IsThereWinningPathForBlue())
                {
                    oppTurnGame.finished = true;
                    oppTurnGame.redWins = false;
                }
                else
                {
                    // A correct answer earns another move. The recursion stops on a wrong answer,
                    // on a win, or when no empty cell is left.
                    oppTurnGame = MakeAITurn(oppTurnGame);
                }
            }
            else
            {
                Debug.Log("AI failed to answer");
                // The failed cell is marked 3, so it is neither colour nor empty, and neither scan
                // below can pick it again.
                oppTurnGame.isThereAnswerCell = false;
                int position = oppTurnGame.cellToAnswerY * 5;
                position += oppTurnGame.cellToAnswerX;
                oppTurnGame.cellValues[position] = 3;
                // The turn is handed to the local player's colour, the colour the AI is not
                // playing.
                if (string.Equals(oppTurnGame.bluePlayerId, MainGameManager.Instance.LocalPlayerId))
                {
                    oppTurnGame.turn = "blue";
                }
                else
                {
                    oppTurnGame.turn = "red";
                }
                return oppTurnGame;
            }
        }
        else if(string.Equals(oppTurnGame.bluePlayerId, MainGameManager.Instance.LocalPlayerId))
        {
            // Start of the algorithm to find and make move against red
            int xCoord = 0;
            // xCoord and yCoord carry the cell picked in the scan into the answer step below.
            int yCoord = 0;
            bool hasFoundStartingPosition = false;
            // First of all we need to find any red cell that can still be extended
            for(int i = 0; i < 5; i++)
            {
                // The scan is column-major (i is x, j is y), so red cells in the leftmost column
                // are tried first, top to bottom.
                for ( int j = 0; j < 4; j++)
                {
                    // Only the first red cell with an empty candidate is used. The loops keep
                    // running, but this guard makes them do nothing after that.
                    if (!hasFoundStartingPosition)
                    {
                        // Here i is x and j is y, so j*5 + i is the same x + y*5 index used
                        // everywhere else.
                        int index = j * 5 + i;
                        if (oppTurnGame.cellValues[index] == 1)
                        {
                            //we found some option
                            bool leftRedCell = HasRedNeighboursLeft(i, j, oppTurnGame);
                            // Edge columns count as joined, so a red cell in column 0 has left
                            // true and one in column 4 has right true.
                            bool rightRedCell = HasRedNeighboursRight(i, j, oppTurnGame);
                            List<int[]> eligibleNeighbours = new List<int[]>();
                            // A cell joined only on the left is extended to the right, toward the
                            // far edge.
                            if (leftRedCell && !rightRedCell)
                            {
                                // for left connected cell we can conquer only right cell neighbours
                                List<int[]> rightNeighbours = GetRightRedCellNeighbours(i, j);
                                for (int k = 0; k < rightNeighbours.Count; k++)
                                {
                                    int index2 = rightNeighbours[k][0] + rightNeighbours[k][1] * 5;
                                    // Only empty cells (0) qualify; red, blue and lost (3) cells
                                    // are left out.
                                    if (oppTurnGame.cellValues[index2] == 0)
                                    {
                                        eligibleNeighbours.Add(new int[] { rightNeighbours[k][0], rightNeighbours[k][1] });
                                    }
                                }
                            }
                            else if(rightRedCell && !leftRedCell)
                            {
                                // for right connected cell we can conquer only left cell neighbours
                                List<int[]> leftNeighbours = GetLeftRedCellNeighbours(i, j);
                                for (int k = 0; k < leftNeighbours.Count; k++)
                                {
                                    int index2 = leftNeighbours[k][0] + leftNeighbours[k][1] * 5;
                                    if (oppTurnGame.cellValues[index2] == 0)
                                    {
                                        eligibleNeighbours.Add(new int[] { leftNeighbours[k][0], leftNeighbours[k][1] });
                                    }
                                }
                            }
                            else
                            {
                                // for cell that is not connected to red path as of if it has red cell neighbours right and left
                                // then we can conquer both left and right cell neighbours
                                List<int[]> rightNeighbours = GetRightRedCellNeighbours(i, j);
                                List<int[]> leftNeighbours = GetLeftRedCellNeighbours(i, j);
                                // When a cell is joined on both sides or on neither, both sides
                                // are offered. The left list has x-1 and the right x+1, so the
                                // merged list has no duplicates.
                                rightNeighbours.AddRange(leftNeighbours);
                                for (int k = 0; k < rightNeighbours.Count; k++)
                                {
                                    int index2 = rightNeighbours[k][0] + rightNeighbours[k][1] * 5;
                                    if (oppTurnGame.cellValues[index2] == 0)
                                    {
                                        eligibleNeighbours.Add(new int[] { rightNeighbours[k][0], rightNeighbours[k][1] });
                                    }
                                }
                            }
                            // we found cells that available for conquering
                            if (eligibleNeighbours.Count > 0)
                            {
                                // A red cell whose candidates are all taken leaves this flag
                                // false, so the scan moves on to the next red cell.
                                hasFoundStartingPosition = true;
                                // The integer Random.Range excludes its upper bound, so three
                                // candidates give an index of 0, 1 or 2.
                                int randomIndex = Random.Range(0, eligibleNeighbours.Count);
                                xCoord = eligibleNeighbours[randomIndex][0];
                                yCoord = eligibleNeighbours[randomIndex][1];
                            }
                        }
                        
                    }
                }
            }
            // A target was found next to red; otherwise the fallback below takes the first empty
            // cell.
            if (hasFoundStartingPosition)
            {
                Debug.Log("found cell to make neighbour");
                if (AIAnswersCorrect())
                {
                    Debug.Log("AI answers correct");
                    //position calc
                    int position = yCoord * 5;
                    position += xCoord;
                    // Red is written into the game's own array, and the win check below reads that
                    // array directly.
                    oppTurnGame.cellValues[position] = 1;
                    // The red check gets the board as an argument, so unlike the blue path no
                    // session update is needed first.
                    if (IsThereWinningPathForRed(oppTurnGame.cellValues))
                    {
                        oppTurnGame.finished = true;
                        oppTurnGame.redWins = true;
                    }
                    else
                    {
                        oppTurnGame = MakeAITurn(oppTurnGame);
                    }
                }
                else
                {
                    Debug.Log("AI failed to answer");
                    // After a failed answer the cell stays empty but is saved as pending, so the
                    // AI's next turn starts in the pending branch above and retries it.
                    oppTurnGame.isThereAnswerCell = true;
                    oppTurnGame.cellToAnswerX = xCoord;
                    oppTurnGame.cellToAnswerY = yCoord;
                    if (string.Equals(oppTurnGame.bluePlayerId, MainGameManager.Instance.LocalPlayerId))
                    {
                        oppTurnGame.turn = "blue";
                    }
                    else
                    {
                        oppTurnGame.turn = "red";
                    }
                    return oppTurnGame;
                }
            }
            else
            {
                // if no winning cell found we just didn't win
                bool hasFoundRandomPosition = false;
                // This runs when no red cell can be extended, for example before red holds any
                // cell, and takes the first empty cell in column-major order, so (0,0) is tried
                // first.
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        // Only one empty cell is tried per call; once one is found, the remaining
                        // iterations do nothing.
                        if (!hasFoundRandomPosition)
                        {
                            int index = j * 5 + i;
                            if(oppTurnGame.cellValues[index] == 0)
                            {
                                hasFoundRandomPosition = true;
                                Debug.Log("found  empty cell to answer");
                                if (AIAnswersCorrect())
                                {
                                    Debug.Log("AI answers correct");
                                    // The index from the scan is used directly, since it already
                                    // equals x + y*5 for this cell.
                                    oppTurnGame.cellValues[index] = 1;
                                    if (IsThereWinningPathForRed(oppTurnGame.cellValues))
                                    {
                                        oppTurnGame.finished = true;
                                        oppTurnGame.redWins = true;
                                    }
                                    else
                                    {
                                        oppTurnGame = MakeAITurn(oppTurnGame);
                                    }
                                }
                                else
                                {
                                    Debug.Log("AI failed to answer");
                                    oppTurnGame.isThereAnswerCell = true;
                                    oppTurnGame.cellToAnswerX = i;
                                    oppTurnGame.cellToAnswerY = j;
                                    if (string.Equals(oppTurnGame.bluePlayerId, MainGameManager.Instance.LocalPlayerId))
                                    {
                                        oppTurnGame.turn = "blue";
                                    }
                                    else
                                    {
                                        oppTurnGame.turn = "red";
                                    }
                                    return oppTurnGame;
                                }
                            }
                        }
                    }
                }
                // No empty cell was found, so the board is full and the game ends without a new
                // placement.
                if (!hasFoundRandomPosition)
                {
                    // ai loses
                    Debug.Log("not found option. AI loses");
                    oppTurnGame.finished = true;
                    // redWins is set true only when redPlayerId matches the local id; otherwise it
                    // keeps whatever value it had.
                    if (string.Equals(oppTurnGame.redPlayerId, MainGameManager.Instance.LocalPlayerId))
                    {
                        oppTurnGame.redWins = true;
                    }
                }
            }
            // End of the algorithm to find and make move against red
        }
        else
        {
            // start of algorithm for mirrored blue
            int xCoord = 0;
            int yCoord = 0;
            // In the blue branch i is the row (y) and j is the column (x), so every helper below
            // is called as (j, i).
            bool hasFoundStartingPosition = false;
            // First of all we need to find any blue cell that we haven't won yet
            for (int i = 0; i < 4; i++)
            {
                // The scan is row-major, so blue cells in the top row are tried first, left to
                // right.
                for (int j = 0; j < 5; j++)
                {
                    if (!hasFoundStartingPosition)
                    {
                        // i*5 + j is again x + y*5, with j as x and i as y.
                        int index = i * 5 + j;
                        if (oppTurnGame.cellValues[index] == 2)
                        {
                            //we found some option
                            bool upBlueCell = HasBlueNeighboursUp(j, i, oppTurnGame);
                            // Edge rows count as joined: row 0 sets up to true and row 3 sets down
                            // to true.
                            bool downBlueCell = HasBlueNeighboursDown(j, i, oppTurnGame);
                            List<int[]> eligibleNeighbours = new List<int[]>();
                            if (upBlueCell && !downBlueCell)
                            {
                                // for up connected cell we can conquer only down cell neighbours
                                List<int[]> downNeighbours = GetDownBlueCellNeighbours(j, i);
                                for (int k = 0; k < downNeighbours.Count; k++)
                                {
                                    int index2 = downNeighbours[k][0] + downNeighbours[k][1] * 5;
                                    if (oppTurnGame.cellValues[index2] == 0)
                                    {
                                        eligibleNeighbours.Add(new int[] { downNeighbours[k][0], downNeighbours[k][1] });
                                    }
                                }
                            }
                            else if (!upBlueCell && downBlueCell)
                            {
                                // for down connected cell we can conquer only up cell neighbours
                                List<int[]> upNeighbours = GetUpBlueCellNeighbours(j, i);
                                for (int k = 0; k < upNeighbours.Count; k++)
                                {
                                    int index2 = upNeighbours[k][0] + upNeighbours[k][1] * 5;
                                    if (oppTurnGame.cellValues[index2] == 0)
                                    {
                                        eligibleNeighbours.Add(new int[] { upNeighbours[k][0], upNeighbours[k][1] });
                                    }
                                }
                            }
                            else
                            {
                                // for cell that is not connected to blue path as of if it has blue cell neighbours up and down
                                // then we can conquer both up and down cell neighbours
                                List<int[]> upNeighbours = GetUpBlueCellNeighbours(j, i);
                                List<int[]> downNeighbours = GetDownBlueCellNeighbours(j, i);
                                // The up and down lists do not overlap: only one of them holds the
                                // same-row cells, depending on column parity. The merged list
                                // therefore has no duplicates.
                                upNeighbours.AddRange(downNeighbours);
                                for (int k = 0; k < upNeighbours.Count; k++)
                                {
                                    int index2 = upNeighbours[k][0] + upNeighbours[k][1] * 5;
                                    if (oppTurnGame.cellValues[index2] == 0)
                                    {
                                        eligibleNeighbours.Add(new int[] { upNeighbours[k][0], upNeighbours[k][1] });
                                    }
                                }
                            }
                            // we found cells that available for conquering
                            if (eligibleNeighbours.Count > 0)
                            {
                                // As in the red branch, a blue cell with no empty candidate does
                                // not stop the scan.
                                hasFoundStartingPosition = true;
                                int randomIndex = Random.Range(0, eligibleNeighbours.Count);
                                xCoord = eligibleNeighbours[randomIndex][0];
                                yCoord = eligibleNeighbours[randomIndex][1];
                            }
                        }

                    }
                }
            }
            if (hasFoundStartingPosition)
            {
                // ai turn
                if (AIAnswersCorrect())
                {
                    Debug.Log("BLUE AI: answers correct");
                    //position calc
                    int position = yCoord * 5;
                    position += xCoord;
                    oppTurnGame.cellValues[position] = 2;
                    // The session must hold the new blue cell before pathChecker is asked, since
                    // that check is given no board.
                    SessionHandler.Instance.currentSession = oppTurnGame;
                    if (pathChecker.IsThereWinningPathForBlue())
                    {
                        oppTurnGame.finished = true;
                        oppTurnGame.redWins = false;
                    }
                    else
                    {
                        oppTurnGame = MakeAITurn(oppTurnGame);
                    }
                }
                else
                {
                    Debug.Log("BLUE AI: failed to answer");
                    oppTurnGame.isThereAnswerCell = true;
                    // The pending cell is kept as x and y, matching how the pending branch
                    // rebuilds the position as y*5 + x.
                    oppTurnGame.cellToAnswerX = xCoord;
                    oppTurnGame.cellToAnswerY = yCoord;
                    if (string.Equals(oppTurnGame.bluePlayerId, MainGameManager.Instance.LocalPlayerId))
                    {
                        oppTurnGame.turn = "blue";
                    }
                    else
                    {
                        oppTurnGame.turn = "red";
                    }
                    return oppTurnGame;
                }
            }
            else
            {
                // if no winning cell found we just didn't win
                bool hasFoundRandomPosition = false;
                // Fallback for blue: the first empty cell in row-major order, starting at (0,0)
                // and going along the top row.
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        if (!hasFoundRandomPosition)
                        {
                            int index = i * 5 + j;
                            if (oppTurnGame.cellValues[index] == 0)
                            {
                                hasFoundRandomPosition = true;
                                Debug.Log("BLUE AI: found  empty cell to answer");
                                if (AIAnswersCorrect())
                                {
                                    Debug.Log("BLUE AI: answers correct");
                                    oppTurnGame.cellValues[index] = 2;
                                    // As above, the session is refreshed before the blue win
                                    // check.
                                    SessionHandler.Instance.currentSession = oppTurnGame;
                                    if (pathChecker.IsThereWinningPathForBlue())
                                    {
                                        oppTurnGame.finished = true;
                                        oppTurnGame.redWins = false;
                                    }
                                    else
                                    {
                                        oppTurnGame = MakeAITurn(oppTurnGame);
                                    }
                                }
                                else
                                {
                                    Debug.Log("BLUE AI: failed to answer");
                                    oppTurnGame.isThereAnswerCell = true;
                                    // The loop variables are swapped here on purpose: j is the
                                    // column (x) and i is the row (y).
                                    oppTurnGame.cellToAnswerX = j;
                                    oppTurnGame.cellToAnswerY = i;
                                    if (string.Equals(oppTurnGame.bluePlayerId, MainGameManager.Instance.LocalPlayerId))
                                    {
                                        oppTurnGame.turn = "blue";
                                    }
                                    else
                                    {
                                        oppTurnGame.turn = "red";
                                    }
                                    return oppTurnGame;
                                }
                            }
                        }
                    }
                }
                // Every cell is filled, so the game is marked finished.
                if (!hasFoundRandomPosition)
                {
                    // ai loses
                    Debug.Log("BLUE AI: not found option. AI loses");
                    oppTurnGame.finished = true;
                    if (string.Equals(oppTurnGame.redPlayerId, MainGameManager.Instance.LocalPlayerId))
                    {
                        oppTurnGame.redWins = true;
                    }
                }
            }
        }

        // Every branch that does not return early ends here; any recursive result has already been
        // assigned to oppTurnGame.
        return oppTurnGame;
    }

    /// <summary>
    /// Get probability is to find that ai will win the exercise
    /// </summary>
    /// <returns></returns>
    private int GetCorrectAnswerProbability()
    {
        // The sum is stored as a float, so the division below is floating-point. For example, 7
        // correct and 3 wrong give count 10.
        float count = MainGameManager.Instance.WrongAnswers + MainGameManager.Instance.CorrectAnswers;
        // At least six recorded answers are needed; with five or fewer, the chance stays at a
        // fixed 50.
        if (count > 5)
        {
            float calc = MainGameManager.Instance.CorrectAnswers / count * 100;
            // The cast truncates: 7 of 10 gives 70, while 2 of 7 gives 28.57 and returns 28.
            return (int)calc;
        }
        
        return 50;
    }

    /// <summary>
    /// Get random is AI gonna win the exercise
    /// </summary>
    /// <returns></returns>
    private bool AIAnswersCorrect()
    {
        // The integer overload excludes its upper bound, so random is 0 to 99.
        int random = Random.Range(0, 100);
        // A probability of p makes p of the 100 values pass: 50 gives even odds, 100 or more
        // always passes, and 0 never does.
        if (random < GetCorrectAnswerProbability())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// used in our algorithm to get all possible ways to get from left side to right
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <param name="curPath"></param>
    /// <param name="pseudoField"></param>
    private void CreateRedPathFromCellandPath(int xCoord, int yCoord, List<int[]> curPath, int[] pseudoField)
    {
        // IsThereWinningPathForRed starts each search with null, which becomes an empty path here.
        if (curPath == null)
        {
            curPath = new List<int[]>();
        }
        int index = xCoord + yCoord * 5;
        // The search stops at any cell that is not red, including a starting cell in column 0.
        if (pseudoField[index] != 1)
        {
            // it's not red path
            return;
        }
        // Each cell gets its own copy of the path, so every entry of allPaths ends at its own cell.
        curPath = new List<int[]>(curPath) { new int[] { xCoord, yCoord} };
        // Every prefix is recorded, so each reachable red cell is the last cell of some entry, and
        // the win test only has to look at last cells.
        allPaths.Add(curPath);
        // GetRedCellNeighbours never steps left, so a path started in column 0 moves only right or
        // up and down within a column.
        List<int[]> neighbours = GetRedCellNeighbours(xCoord, yCoord);
        for (int i = 0; i < neighbours.Count; i++) {
            // A one-cell path cannot contain any neighbour, since the neighbour list never
            // includes the cell itself. Longer paths skip cells already on the path, which stops
            // up-and-down bouncing in one column.
            if (curPath.Count > 1)
            {
                bool continueCheckNeighbour = false;
                // The whole path is scanned and only a flag is set, so any match on the path
                // excludes the neighbour.
                for (int j = 0; j < curPath.Count; j++)
                {
                    if(curPath[j][0] == neighbours[i][0] && curPath[j][1] == neighbours[i][1])
                    {
                        continueCheckNeighbour = true;
                    }
                }
                if (!continueCheckNeighbour)
                {
                    int index2 = neighbours[i][0] + neighbours[i][1] * 5;
                    if (pseudoField[index2] == 1)
                    {
                        // Each recursive call copies curPath before adding to it, so sibling
                        // branches here never see each other's cells.
                        CreateRedPathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, pseudoField);
                    }
                }
            }
            else
            {
                int index2 = neighbours[i][0] + neighbours[i][1] * 5;
                if (pseudoField[index2] == 1)
                {
                    CreateRedPathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, pseudoField);
                }
            }
                
        }
        
    }

    /// <summary>
    /// Get neighbours for red path cells
    /// </summary>
    /// <param name="xCoord"></param>
    /// <param name="yCoord"></param>
    /// <returns></returns>
    public List<int[]> GetRedCellNeighbours(int xCoord, int yCoord)
    {
        // Holds vertical steps plus the right-hand neighbours. For example, (0,1) gives
        // (0,0),(1,0),(0,2),(1,1), and (3,3) gives (3,2),(4,3).
        List<int[]> result = new List<int[]>();
        if (yCoord > 0)
        {
            result.Add(new int[] { xCoord, yCoord - 1 });

            // The upper-right diagonal exists only for even columns, matching
            // GetRightRedCellNeighbours.
            if(xCoord < 4 && xCoord % 2 == 0)
            {
                result.Add(new int[] { xCoord + 1, yCoord - 1 });
            }
        }
        if (yCoord < 3)
        {
            result.Add(new int[] { xCoord, yCoord + 1 });
            // The lower-right diagonal exists only for odd columns.
            if (xCoord % 2 == 1 && xCoord < 4)
            {
                result.Add(new int[] { xCoord + 1, yCoord + 1 });
            }
        }

        if (xCoord < 4)
        {
            result.Add(new int[] { xCoord + 1, yCoord });
        }
        return result;
    }

    /// <summary>
    /// Just debug method to see paths and see if we have some winning path
    /// </summary>
    public void CheckRedPaths()
    {
        // allPaths is assigned only in IsThereWinningPathForRed, so that method must run first or
        // the foreach below meets a null list.
        bool hasWinningPath = false;
        List<int[]> biggestPath = new List<int[]>();
        foreach (List<int[]> pathList in allPaths)
        {
            // The first path seeds the comparison, so later paths are always compared against a
            // non-empty list.
            if (biggestPath.Count == 0)
            {
                biggestPath = pathList;
            }
            // Every entry holds at least one cell, so the last-element lookup is always in range.
            // A later path that also reaches column 4 replaces an earlier one.
            if (pathList[pathList.Count-1][0] == 4)
            {
                // winning path for red
                hasWinningPath = true;
                biggestPath = pathList;
            }
            else if(pathList[pathList.Count - 1][0] > biggestPath[biggestPath.Count - 1][0])
            {
                biggestPath = pathList;
            }
            else if(pathList[pathList.Count - 1][0] == biggestPath[biggestPath.Count - 1][0] && pathList.Count > biggestPath.Count)
            {
                biggestPath = pathList;
            }
        }
        Debug.Log("Has winning path red:" + hasWinningPath + "\n");
        Debug.Log("Largest path red:\n");
        // Each cell is logged as its x and y, in the order the path was walked.
        for(int i = 0; i < biggestPath.Count; i++)
        {
            Debug.Log(biggestPath[i][0] + " " + biggestPath[i][1] + "\n");
        }
    }

    /// <summary>
    /// Check if we have winning path for red
    /// </summary>
    /// <param name="pseudoField"></param>
    /// <returns></returns>
    public bool IsThereWinningPathForRed(int[] pseudoField)
    {
        // A fresh list per call drops paths from earlier boards. CheckRedPaths later reads
        // whatever this call leaves behind.
        allPaths = new List<List<int[]>>();
        // One search starts from each of the four column-0 cells; a start that is not red adds
        // nothing.
        CreateRedPathFromCellandPath(0, 0, null, pseudoField);
        CreateRedPathFromCellandPath(0, 1, null, pseudoField);
        CreateRedPathFromCellandPath(0, 2, null, pseudoField);
        CreateRedPathFromCellandPath(0, 3, null, pseudoField);
        bool hasWinningPath = false;
        // Paths start in column 0 and never step left, so one ending in column 4 joins both sides.
        // For example, red cells (0,0) through (4,0) give a path that ends at (4,0).
        foreach (List<int[]> pathList in allPaths)
        {
            if (pathList[pathList.Count - 1][0] == 4)
            {
                // winning path for red
                hasWinningPath = true;
            }
        }
        // With no red cell in column 0, allPaths stays empty and the result is false.
        return hasWinningPath;
    }
}
