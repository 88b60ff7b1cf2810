using UnityEngine;
using SimpleJSON;

/// <summary>
/// Assigns each question its array index as both questionId and id, and logs the resulting JSON.
/// </summary>
public class JsonFormatDb : MonoBehaviour
{

	void Start () {
		string txtContents = MainGameManager.Instance.LoadQuestions();
		
		JObject jObj = JObject.Parse(txtContents);

		for (int i = 0; i < jObj.AsArray.Count; i++) {
			jObj[i]["questionId"].AsInt = i;
			jObj[i]["id"].AsInt = i;
		}

		Debug.Log (jObj.ToString ());
	}

}
