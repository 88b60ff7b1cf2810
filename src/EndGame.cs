/*
 * Asks the shared PathChecker for red's winning chain, falling back to blue's, and calls
 * HighlightCell on each cell whose x and y match a step of that chain; with neither chain nothing
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Highlights the winner's chain on the board.
/// </summary>
public class EndGame : MonoBehaviour
{
    public PathChecker pathChecker;
    public Cell[] cells;

    public void HighlightWinnigPath()
    {
        List<int[]> path = pathChecker.GetWinningPathForRed();
        if (path == null)
        {
            path = pathChecker.GetWinningPathForBlue();
        }
        if (path == null)
        {
            return;
        }
        foreach (int[] coords in path)
        {
            foreach (Cell cell in cells)
            {
                if (cell.cellX == coords[0] && cell.cellY == coords[1])
                {
                    cell.HighlightCell();
                }
            }
        }
    }
}
