/*
 * Decides whether red or blue has a connected chain of their own cells across a board 5 columns
 * wide and 4 rows high, stored as a flat array indexed x + y*5, where 1 marks red, 2 marks blue
 * and 0 is what WillWinInTwoCells treats as free. Each search clears allPaths, then runs a
 * recursive flood fill from every cell on the player's starting edge (column 0 for red, row 0 for
 * blue), using a neighbour function for that colour. It then looks for a reached set that touches
 * the far edge (x == 4 for red, y == 3 for blue). Cell values come from the linked GamePlay when
 * it is set, otherwise from the current session, or from a copy passed in by WillWinInTwoCells,
 * which adds hypothetical moves before it searches. CheckRedPaths and CheckBluePaths only log
 * results, and they read whatever the latest search left in allPaths, so they belong after one of
 * the search methods.
 */
using UnityEngine;
using System.Collections.Generic;

//this class checks whether a win condition can be achieved
public class PathChecker : MonoBehaviour {

    //references and variables
    public GamePlay playScript;
    public EndGame endGameScript;
    /// <summary>
    /// Results of the latest search, with one entry added per visited cell; all entries from one
    /// start cell are the same list object, so each ends up holding that start's whole reached set
    /// in visit order.
    /// </summary>
    private List<List<int[]>> allPaths;


    /// <summary>
    /// Gives allPaths an empty list so CheckRedPaths or CheckBluePaths called before any search log
    /// an empty result rather than reading a null field.
    /// </summary>
    void Start()
    {
        allPaths = new List<List<int[]>>();
    }

    //creates a path going to the right for the red player starting with cells where the x coordinate is 0
    void CreateRedPathFromCellandPath(int xCoord, int yCoord, List<int[]> curPath, int[] pseudoField)
    {
        int[] cellVals;

        // Unity's bool test on the GamePlay reference is false when it is unassigned or destroyed,
        // which switches the source to the session's cell array; this read happens even when
        // pseudoField is given, so one of the two sources has to be reachable.
        if(playScript)
        {
            cellVals = playScript.cellValues;
        }
        else
        {
            cellVals = SessionHandler.Instance.currentSession.cellValues;
        }
        

        // Only a top-level call passes null, so a fresh list starts here and every recursive call
        // for this start cell appends to that same list; cells are never removed, so the search
        // acts as a flood fill rather than listing separate routes.
        if(curPath == null)
        {
            curPath = new List<int[]>();
        }


        // Row-major index on a board 5 cells wide: (3, 2) maps to 3 + 2*5 = 13, and x 0..4 with y
        // 0..3 covers indices 0..19.
        int linArrIndex = xCoord + (yCoord * 5);

        // A non-null pseudoField replaces the live values for the whole search and is passed down
        // unchanged; a start cell that is not red (value 1) adds nothing to allPaths.
        if (pseudoField == null)
        {
            if (cellVals[linArrIndex] != 1)
                return;
        }
        else
        {
            if (pseudoField[linArrIndex] != 1)
                return;
        }
            

        curPath.Add(new int[] { xCoord, yCoord });

        // Stores a reference, not a snapshot, so cells appended later by deeper calls also appear
        // in this entry.
        allPaths.Add(curPath);

        List<int[]> neighbours = GetRedCellNeighbours(xCoord, yCoord);

        for (int i = 0; i < neighbours.Count; i++)
        {
            // Neighbours already in the list are skipped, which stops the recursion from bouncing
            // between cells that list each other; because curPath grows during this loop, later
            // neighbours also see cells added by earlier recursive calls.
            if (curPath.Count > 1)
            {
                bool alreadyinPath = false;

                for (int j = 0; j < curPath.Count; j++)
                {

                    if (curPath[j][0] == neighbours[i][0] && curPath[j][1] == neighbours[i][1])
                    {
                        alreadyinPath = true;
                    }

                }

                if (!alreadyinPath)
                {
                    int lineArrIndex = neighbours[i][0] + (neighbours[i][1] * 5);

                    if (pseudoField == null)
                    {
                        if (cellVals[lineArrIndex] == 1)
                        {
                            CreateRedPathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, null);
                        }
                    }
                    else
                    {
                        if (pseudoField[lineArrIndex] == 1)
                        {
                            CreateRedPathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, pseudoField);
                        }
                    }
                }
            }
            else
            {
                // With only the start cell in the list, no neighbour can already be in it, so the
                // membership test is not needed.
                int lineArrIndex = neighbours[i][0] + (neighbours[i][1] * 5);

                if (pseudoField == null)
                {
                    if (cellVals[lineArrIndex] == 1)
                    {
                        CreateRedPathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, null);
                    }
                }
                else
                {
                    if (pseudoField[lineArrIndex] == 1)
                    {
                        CreateRedPathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, pseudoField);
                    }
                }
            }
        }
    }

    //gets cell neighbours of a given cell
    List<int[]> GetRedCellNeighbours(int xCoord, int yCoord)
    {
        // Even columns link diagonally to (x+1, y-1) and odd columns to (x+1, y+1); no step ever
        // goes to x-1, so a red fill only moves right or vertically. For example, (2,1) gives
        // (2,0), (3,0), (2,2), (3,1), and (1,3) gives only (1,2), (2,3).
        List<int[]> neighbours = new List<int[]>();

        if (yCoord > 0)
        {
            neighbours.Add(new int[] { xCoord, yCoord - 1 });

            if (xCoord < 4)
            {
                if (xCoord % 2 == 0)
                {
                    neighbours.Add(new int[] { xCoord + 1, yCoord - 1 });
                }
            }
        }

        if (yCoord < 3)
        {
            neighbours.Add(new int[] { xCoord, yCoord + 1 });

            if(xCoord % 2 == 1)
            {
                if(xCoord < 4)
                {
                    neighbours.Add(new int[] { xCoord + 1, yCoord + 1 });
                }
            }
        }


        if (xCoord < 4)
        {
            neighbours.Add(new int[] { xCoord + 1, yCoord });
        }
            

        return neighbours;
    }

    //checks for any winning paths for red
    public void CheckRedPaths()
    {
        // Logs from the last search without running a new one: an entry becomes the pick when its
        // last visited cell has a larger x, or the same x and more cells, and any entry with a
        // cell at x == 4 sets hasWon and becomes the pick at that point.
        bool hasWon = false;
        List<int[]> path = new List<int[]>();

        foreach (List<int[]> curPath in allPaths)
        {
            // The first entry seeds the pick so the comparisons never index an empty list; entries
            // are never empty because a cell is appended before each Add.
            if(path.Count == 0)
            {
                path = curPath;
            }
            else if(curPath[curPath.Count - 1][0] > path[path.Count - 1][0])
            {
                path = curPath;
            }
            else if(curPath[curPath.Count - 1][0] == path[path.Count - 1][0] && curPath.Count > path.Count)
            {
                path = curPath;
            }

            for (int i = 0; i < curPath.Count; i++)
            {
                if (curPath[i][0] == 4)
                {
                    hasWon = true;
                    path = curPath;
                }
            }
        }

        Debug.Log("Has winning path red:" + hasWon + "\n");

        Debug.Log("Largest path red:\n");

        for (int i = 0; i < path.Count; i++)
        {
            Debug.Log(path[i][0] + " " + path[i][1] + "\n");
        }
    }

    //gets the winning path for red as a list of coordinates, where winning means it touches the rightmost column
    public List<int[]> GetWinningPathForRed()
    {
        // Rebuilds the search from each cell of column 0, rows 0 to 3; starts that are not red add
        // no entry.
        allPaths = new List<List<int[]>>();

        CreateRedPathFromCellandPath(0, 0, null, null);
        CreateRedPathFromCellandPath(0, 1, null, null);
        CreateRedPathFromCellandPath(0, 2, null, null);
        CreateRedPathFromCellandPath(0, 3, null, null);

        // Returns the first entry with any cell in column 4. That is every cell reached from its
        // start in visit order, not a minimal chain, and the same object held in allPaths; null
        // means no red chain crosses.
        foreach (List<int[]> curPath in allPaths)
        {
            for (int i = 0; i < curPath.Count; i++)
            {
                if (curPath[i][0] == 4)
                {
                    return curPath;
                }
            }
        }

        return null;
    }

    //checks if there are any winning paths for red
    public bool IsThereWinningPathForRed()
    {
        // Same search as GetWinningPathForRed, but it scans every entry and reports only whether
        // any of them reached column 4.
        allPaths = new List<List<int[]>>();

        CreateRedPathFromCellandPath(0, 0, null, null);
        CreateRedPathFromCellandPath(0, 1, null, null);
        CreateRedPathFromCellandPath(0, 2, null, null);
        CreateRedPathFromCellandPath(0, 3, null, null);

        bool hasWon = false;

        foreach(List<int[]> curPath in allPaths)
        {
            for (int i = 0; i < curPath.Count; i++)
            {
                if (curPath[i][0] == 4)
                {
                    hasWon = true;
                }
            }
        }

        return hasWon;
    }

    //below are methodsfor blue functionality that mimic the red ones above

    void CreateBluePathFromCellandPath(int xCoord, int yCoord, List<int[]> curPath, int[] pseudoField)
    {
        // Mirrors the red search with value 2 and GetBlueCellNeighbours, with the same shared
        // list, the same flood-fill behaviour and the same choice of value source.
        int[] cellVals;

        if (playScript)
        {
            cellVals = playScript.cellValues;
        }
        else
        {
            cellVals = SessionHandler.Instance.currentSession.cellValues;
        }


        if (curPath == null)
        {
            curPath = new List<int[]>();
        }

        int linArrIndex = xCoord + (yCoord * 5);

        if (pseudoField == null)
        {
            // A start cell that is not blue returns before anything is added.
            if (cellVals[linArrIndex] != 2)
                return;
        }
        else
        {
            if (pseudoField[linArrIndex] != 2)
                return;
        }
            

        curPath.Add(new int[] { xCoord, yCoord });

        allPaths.Add(curPath);
        

        List<int[]> neighbours = GetBlueCellNeighbours(xCoord, yCoord);

        for (int i = 0; i < neighbours.Count; i++)
        {
            if (curPath.Count > 1)
            {
                bool alreadyinPath = false;

                for (int j = 0; j < curPath.Count; j++)
                {

                    if (curPath[j][0] == neighbours[i][0] && curPath[j][1] == neighbours[i][1])
                    {
                        alreadyinPath = true;
                    }

                }

                if (!alreadyinPath)
                {
                    int lineArrIndex = neighbours[i][0] + (neighbours[i][1] * 5);

                    if (pseudoField == null)
                    {
                        if (cellVals[lineArrIndex] == 2)
                        {
                            CreateBluePathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, null);
                        }
                    }
                    else
                    {
                        if (pseudoField[lineArrIndex] == 2)
                        {
                            CreateBluePathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, pseudoField);
                        }
                    }
                        
                }
            }
            else
            {
                int lineArrIndex = neighbours[i][0] + (neighbours[i][1] * 5);

                if (pseudoField == null)
                {
                    if (cellVals[lineArrIndex] == 2)
                    {
                        CreateBluePathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, null);
                    }
                }
                else
                {
                    if (pseudoField[lineArrIndex] == 2)
                    {
                        CreateBluePathFromCellandPath(neighbours[i][0], neighbours[i][1], curPath, pseudoField);
                    }
                }
                    
            }
        }
    }

    /// <summary>
    /// Returns every neighbour except straight up (x, y-1): left and right steps with the same
    /// column-parity diagonals as red, plus straight down. For example, (2,1) gives (1,1), (1,0),
    /// (3,0), (3,1), (2,2), and (3,3) gives only (2,3), (4,3).
    /// </summary>
    List<int[]> GetBlueCellNeighbours(int xCoord, int yCoord)
    {
        List<int[]> neighbours = new List<int[]>();

        if (xCoord > 0)
        {
            neighbours.Add(new int[] { xCoord - 1, yCoord });

            if (yCoord > 0)
            {
                if (xCoord % 2 == 0)
                {
                    neighbours.Add(new int[] { xCoord - 1, yCoord - 1});
                }

            }
            if (yCoord < 3)
            {
                if (xCoord % 2 == 1)
                {
                    neighbours.Add(new int[] { xCoord - 1, yCoord + 1 });
                }
            }
        }

        if (xCoord < 4)
        {
            if (yCoord > 0)
            {
                if (xCoord % 2 == 0)
                {
                    neighbours.Add(new int[] { xCoord + 1, yCoord - 1 });
                }

            }
            if (yCoord < 3)
            {
                if (xCoord % 2 == 1)
                {
                    neighbours.Add(new int[] { xCoord + 1, yCoord + 1 });
                }
            }

            neighbours.Add(new int[] { xCoord + 1, yCoord });
        }

        if (yCoord < 3)
        {
            neighbours.Add(new int[] { xCoord, yCoord + 1 });
        }
            

        return neighbours;
    }

    /// <summary>
    /// Same logging as CheckRedPaths, ranking entries by the row of their last visited cell, then
    /// by length, and treating any cell at y == 3 as winning.
    /// </summary>
    public void CheckBluePaths()
    {
        bool hasWon = false;
        List<int[]> path = new List<int[]>();

        foreach (List<int[]> curPath in allPaths)
        {
            if (path.Count == 0)
            {
                path = curPath;
            }
            else if (curPath[curPath.Count - 1][1] > path[path.Count - 1][1])
            {
                path = curPath;
            }
            else if (curPath[curPath.Count - 1][1] == path[path.Count - 1][1] && curPath.Count > path.Count)
            {
                path = curPath;
            }


            for (int i = 0; i < curPath.Count; i++)
            {
                if (curPath[i][1] == 3)
                {
                    hasWon = true;
                    path = curPath;
                }
            }
        }

        Debug.Log("Has winning path blue:" + hasWon + "\n");

        Debug.Log("Largest blue path:\n");

        for (int i = 0; i < path.Count; i++)
        {
            Debug.Log(path[i][0] + " " + path[i][1] + "\n");
        }
    }

    /// <summary>
    /// Starts from all five cells of row 0 and returns the first reached set containing a row 3
    /// cell, or null.
    /// </summary>
    public List<int[]> GetWinningPathForBlue()
    {
        allPaths = new List<List<int[]>>();

        CreateBluePathFromCellandPath(0, 0, null, null);
        CreateBluePathFromCellandPath(1, 0, null, null);
        CreateBluePathFromCellandPath(2, 0, null, null);
        CreateBluePathFromCellandPath(3, 0, null, null);
        CreateBluePathFromCellandPath(4, 0, null, null);

        foreach (List<int[]> curPath in allPaths)
        {
            for (int i = 0; i < curPath.Count; i++)
            {
                if (curPath[i][1] == 3)
                {
                    return curPath;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Reports whether any blue set started from row 0 reaches row 3.
    /// </summary>
    public bool IsThereWinningPathForBlue()
    {
        allPaths = new List<List<int[]>>();

        CreateBluePathFromCellandPath(0, 0, null, null);
        CreateBluePathFromCellandPath(1, 0, null, null);
        CreateBluePathFromCellandPath(2, 0, null, null);
        CreateBluePathFromCellandPath(3, 0, null, null);
        CreateBluePathFromCellandPath(4, 0, null, null);

        bool hasWon = false;

        foreach (List<int[]> curPath in allPaths)
        {
            for (int i = 0; i < curPath.Count; i++)
            {
                if (curPath[i][1] == 3)
                {
                    hasWon = true;
                }
            }
        }

        return hasWon;
    }

    /// <summary>
    /// Checks blue first and returns true as soon as one set reaches row 3, running the red search
    /// only after that. The result does not say which colour won, and allPaths keeps whichever
    /// search ran last.
    /// </summary>
    public bool IsThereWinningPath()
    {
        allPaths = new List<List<int[]>>();

        CreateBluePathFromCellandPath(0, 0, null, null);
        CreateBluePathFromCellandPath(1, 0, null, null);
        CreateBluePathFromCellandPath(2, 0, null, null);
        CreateBluePathFromCellandPath(3, 0, null, null);
        CreateBluePathFromCellandPath(4, 0, null, null);

        foreach (List<int[]> curPath in allPaths)
        {
            for (int i = 0; i < curPath.Count; i++)
            {
                if (curPath[i][1] == 3)
                {
                    return true;
                }
            }
        }

        // Clearing first keeps the blue entries from being scanned as red ones.
        allPaths = new List<List<int[]>>();

        CreateRedPathFromCellandPath(0, 0, null, null);
        CreateRedPathFromCellandPath(0, 1, null, null);
        CreateRedPathFromCellandPath(0, 2, null, null);
        CreateRedPathFromCellandPath(0, 3, null, null);

        foreach (List<int[]> curPath in allPaths)
        {
            for (int i = 0; i < curPath.Count; i++)
            {
                if (curPath[i][0] == 4)
                {
                    return true;
                }
            }
        }

        return false;
    }

    //tells whether it is possible the player will win in just two cells
    public bool WillWinInTwoCells(int xCoord, int yCoord)
    {
        // Works on a copy so the hypothetical moves never reach playScript.cellValues; unlike the
        // other searches this reads playScript directly with no session fallback, so it needs the
        // reference assigned.
        int[] pseudoCellVals = new int[playScript.cellValues.Length];

        System.Array.Copy(playScript.cellValues, pseudoCellVals, playScript.cellValues.Length);

        int linArrIndex = xCoord + (yCoord * 5);

        // The local player counts as red when its id equals the session's red player id; any other
        // id takes the blue branch.
        if (SessionHandler.Instance.currentSession.redPlayerId == MainGameManager.Instance.LocalPlayerId)
        {
            // The chosen cell is set even if already occupied, then each empty (0) neighbour from
            // the colour's neighbour function is filled as well. For red at (2,1), index 7 and any
            // empty cells among (2,0), (3,0), (2,2), (3,1) become 1.
            pseudoCellVals[linArrIndex] = 1;

            List<int[]> neighbours = GetRedCellNeighbours(xCoord, yCoord);

            for (int i = 0; i < neighbours.Count; i++)
            {
                if (pseudoCellVals[neighbours[i][0] + (neighbours[i][1] * 5)] == 0)
                {
                    pseudoCellVals[neighbours[i][0] + (neighbours[i][1] * 5)] = 1;
                }
            }

            // The search reads only the copy, so existing red cells plus the added ones are tested
            // for a chain from column 0 to column 4.
            allPaths = new List<List<int[]>>();

            CreateRedPathFromCellandPath(0, 0, null, pseudoCellVals);
            CreateRedPathFromCellandPath(0, 1, null, pseudoCellVals);
            CreateRedPathFromCellandPath(0, 2, null, pseudoCellVals);
            CreateRedPathFromCellandPath(0, 3, null, pseudoCellVals);

            foreach (List<int[]> curPath in allPaths)
            {
                for (int i = 0; i < curPath.Count; i++)
                {
                    if (curPath[i][0] == 4)
                    {
                        return true;
                    }
                }
            }
        }
        else
        {
            // Blue takes the same steps with value 2, the blue neighbours, and a test from row 0
            // to row 3.
            pseudoCellVals[linArrIndex] = 2;

            List<int[]> neighbours = GetBlueCellNeighbours(xCoord, yCoord);

            for (int i = 0; i < neighbours.Count; i++)
            {
                if (pseudoCellVals[neighbours[i][0] + (neighbours[i][1] * 5)] == 0)
                {
                    pseudoCellVals[neighbours[i][0] + (neighbours[i][1] * 5)] = 2;
                }
            }

            allPaths = new List<List<int[]>>();

            CreateBluePathFromCellandPath(0, 0, null, pseudoCellVals);
            CreateBluePathFromCellandPath(1, 0, null, pseudoCellVals);
            CreateBluePathFromCellandPath(2, 0, null, pseudoCellVals);
            CreateBluePathFromCellandPath(3, 0, null, pseudoCellVals);
            CreateBluePathFromCellandPath(4, 0, null, pseudoCellVals);

            foreach (List<int[]> curPath in allPaths)
            {
                for (int i = 0; i < curPath.Count; i++)
                {
                    if (curPath[i][1] == 3)
                    {
                        return true;
                    }
                }
            }
        }



        // Reached when the filled copy still has no crossing chain in the local player's colour.
        return false;
    }


}
