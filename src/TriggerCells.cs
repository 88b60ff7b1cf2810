/*
 * Provides public methods that play board sounds and send animator triggers either to every cell
 * in cells or to the cells with a given name. Others forward to GamePlay, EndGame and DrawPaths.
 * SetsCellType maps each cell's type to a colour trigger (1 orange, 2 green, 3 black) and leaves
 * other types alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerCells : MonoBehaviour
{
	public GamePlay playScript;
	public Cell[] cells;
	public EndGame endGameScript;
	public DrawPaths drawPathsScript;
	public AudioSource cellsAudioSource;
	public AudioClip cellsAppear;
	public AudioClip cellsIconsAppear;
	public AudioClip shuffleCells;

	public void PlayCellsAppearSound(){
		cellsAudioSource.PlayOneShot (cellsAppear);
	}

	public void PlayIconsAppearSound(){
		cellsAudioSource.PlayOneShot (cellsIconsAppear);
	}

	public void PlayShuffleSound(){
		cellsAudioSource.PlayOneShot (shuffleCells);
	}

	public void ShowCell (string cellName) {
		for (int i = 0; i < (cells.Length); i++) {
			// Matches on the GameObject name and does not stop at the first hit, so every cell
			// with that name gets Appear.
			if (cells [i].name == cellName) {
				cells [i].cellAnimator.SetTrigger ("Appear");
			}
		}
	}

	public void ShowCategories () {
		for (int i = 0; i < (cells.Length); i++) {
			cells [i].cellAnimator.SetTrigger ("ShowCategory");
		}
	}

	public void CheckCellTypes () {
		for (int i = 0; i < (cells.Length); i++) {
			// Replays each cell's stored cellType through the animated setter.
			cells [i].SetAnimatedCellType (cells[i].cellType);
		}
	}

	public void ShowPopup(){
		// Unity's object-to-bool test is false for an unassigned or destroyed reference, so the
		// popup call is skipped in that case.
		if (playScript) {
			playScript.ShowGameEnterPopup();
		}
	}

	public void HighlightCells () {
		if (endGameScript) {
			endGameScript.HighlightWinnigPath();
		}
	}

	public void DrawPaths () {
		drawPathsScript.DrawPath ();
	}

	public void WhiteAllCells () {
		for (int i = 0; i < (cells.Length); i++) {
			cells [i].cellAnimator.SetTrigger ("CellShowImage");
		}
	}

	public void ShuffleAction(){
		// The drawn paths are removed before the shuffle starts.
		drawPathsScript.RemovePaths ();
		playScript.ShuffleShuffle ();
	}

	public void ShowCellImage () {
		for (int i = 0; i < (cells.Length); i++) {
			cells [i].cellAnimator.SetTrigger ("CellShowImage");
		}
	}

	public void SetsCellType () {
		for (int i = 0; i < (cells.Length); i++) {
			switch (cells [i].cellType) {
			case 1:
				cells [i].cellAnimator.SetTrigger ("CellOrange");
				cells [i].SetWhiteCatImage () ;
				break;
			case 2:
				cells [i].cellAnimator.SetTrigger ("CellGreen");
				cells [i].SetWhiteCatImage () ;
				break;
			case 3:
				cells [i].cellAnimator.SetTrigger ("CellBlack");
				cells [i].SetWhiteCatImage () ;
				// Black cells also have their category image set to white at 0.14 alpha, so it
				// shows only faintly.
				cells [i].categoryImage.GetComponent<Image>().color = new Color (1f, 1f, 1f, 0.14f);
				break;
			}
		}
	}
}
