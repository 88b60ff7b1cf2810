/*
 * Sets each preview cell's type from a flat array of five-cell rows: cell (x, y) reads index x +
 * y*5, so (2, 1) reads 7.
 */
using UnityEngine;
using SimpleJSON;

public class FieldPreview : MonoBehaviour
{
	public Cell[] cells;

	public void PopulateField (int[] cellValues) {
		for (int i = 0; i < (cells.Length); i++) {
			int cellIndex = cells [i].cellX + cells [i].cellY * 5;

			cells [i].SetCellType (cellValues[cellIndex]);
		}
	}
}
