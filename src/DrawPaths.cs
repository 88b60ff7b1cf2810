using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Connects neighbouring cells of one colour on the board.
/// </summary>
public class DrawPaths : MonoBehaviour
{
    public GamePlay playScript;
    public Cell[] cells;
    public GameObject pathPrefab;
    public Transform pathsParent;

    List<GameObject> paths = new List<GameObject>();

    /// <summary>
    /// Reads the board from GamePlay when it is set, otherwise from the current session.
    /// </summary>
    public void DrawPath()
    {
        RemovePaths();
        int[] values = playScript ? playScript.cellValues : SessionHandler.Instance.currentSession.cellValues;
        foreach (Cell from in cells)
        {
            int type = values[from.cellX + from.cellY * 5];
            if (type != 1 && type != 2)
            {
                continue;
            }
            foreach (Cell to in cells)
            {
                if (values[to.cellX + to.cellY * 5] == type && AreNeighbours(from, to))
                {
                    GameObject path = Instantiate(pathPrefab);
                    path.name = "Path " + from.cellX + "," + from.cellY + "-" + to.cellX + "," + to.cellY;
                    path.transform.SetParent(pathsParent);
                    path.transform.position = (from.transform.position + to.transform.position) * 0.5f;
                    paths.Add(path);
                }
            }
        }
    }

    /// <summary>
    /// Each pair once: the cell below, and in the next column the same row and, by the columns'
    /// half-cell offset, the row above (even columns) or below (odd columns).
    /// </summary>
    bool AreNeighbours(Cell from, Cell to)
    {
        if (to.cellX == from.cellX)
        {
            return to.cellY == from.cellY + 1;
        }
        return to.cellX == from.cellX + 1 && (to.cellY == from.cellY || to.cellY == from.cellY + (from.cellX % 2 == 0 ? -1 : 1));
    }

    public void RemovePaths()
    {
        foreach (GameObject path in paths)
        {
            Destroy(path);
        }
        paths.Clear();
    }
}
