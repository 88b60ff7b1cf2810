using UnityEngine;
using UnityEngine.UI;

public class LoadChallenge : MonoBehaviour {

    //controls loading the challenge board through the load challenge screen

    public void GoChallenge()
    {
        // Finds the scene's GamePlay and starts the challenge board, then hides this loading
        // screen.
        GamePlay playScript = FindObjectOfType<GamePlay>();
        playScript.ChallengeAction();
        this.gameObject.SetActive(false);
    }
}
