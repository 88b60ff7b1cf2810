/*
 * At start, parses the question text from MainGameManager as a JSON array, writes each element's
 * index into its questionId and id, and logs the result.
 */
using UnityEngine;
using SimpleJSON;

public class JsonFormatDb : MonoBehaviour
{

	void Start () {
		string txtContents = MainGameManager.Instance.LoadQuestions();
		
		JSONNode questions = JSONNode.Parse(txtContents);

		for (int i = 0; i < questions.AsArray.Count; i++) {
			questions[i]["questionId"].AsInt = i;
			questions[i]["id"].AsInt = i;
		}

		Debug.Log (questions.ToString ());
	}

}
