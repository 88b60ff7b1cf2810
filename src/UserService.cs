using System;
using System.Collections.Generic;
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

/// <summary>
/// Keeps the games on the App42 storage, one JSON document a game.
/// </summary>
public class UserService : MonoBehaviour
{
    const string dbName = "TRIVIADB";
    const string gamesCollection = "games";

    ServiceAPI sp = null;
    StorageService storageService;
    private Constant cons = new Constant();

    void Awake()
    {
        sp = new ServiceAPI(cons.apiKey, cons.secretKey);
        storageService = App42API.BuildStorageService();
    }

    /// <summary>
    /// Stores SessionHandler's current session: a new game is inserted and gets its id, a stored one
    /// is updated. The callback, when given, hears the backend's answer too.
    /// </summary>
    public void UploadGame(App42CallBack callBack, string playerId)
    {
        Game game = SessionHandler.Instance.currentSession;
        Debug.Log("Uploading game " + game.gameId + " for player " + playerId);
        UploadCallBack uploadCallBack = new UploadCallBack { game = game, next = callBack };
        if (string.IsNullOrEmpty(game.gameId))
        {
            storageService.InsertJSONDocument(dbName, gamesCollection, JsonUtility.ToJson(game), uploadCallBack);
        }
        else
        {
            storageService.UpdateDocumentByDocId(dbName, gamesCollection, game.gameId, JsonUtility.ToJson(game), uploadCallBack);
        }
    }

    /// <summary>
    /// Every stored game in which the player is red or blue.
    /// </summary>
    public void LoadGames(string playerId, Action<List<Game>> onLoaded)
    {
        LoadCallBack loadCallBack = new LoadCallBack { onLoaded = onLoaded };
        storageService.FindDocumentByKeyValue(dbName, gamesCollection, "redPlayerId", playerId, loadCallBack);
        storageService.FindDocumentByKeyValue(dbName, gamesCollection, "bluePlayerId", playerId, loadCallBack);
    }

    public class UploadCallBack : App42CallBack
    {
        public Game game;
        public App42CallBack next;

        public void OnSuccess(object response)
        {
            game.gameId = ((Storage)response).GetJsonDocList()[0].GetDocId();
            Debug.Log("Game stored: " + game.gameId);
            if (next != null) next.OnSuccess(response);
        }

        public void OnException(Exception e)
        {
            Debug.Log("Exception : " + e);
            if (next != null) next.OnException(e);
        }
    }

    /// <summary>
    /// Hands the games on once both searches (as red, as blue) have answered.
    /// </summary>
    public class LoadCallBack : App42CallBack
    {
        public Action<List<Game>> onLoaded;
        List<Game> games = new List<Game>();
        int answers;

        public void OnSuccess(object response)
        {
            foreach (Storage.JSONDocument doc in ((Storage)response).GetJsonDocList())
            {
                Game game = JsonUtility.FromJson<Game>(doc.GetJsonDoc());
                game.gameId = doc.GetDocId();
                games.Add(game);
            }
            Answered();
        }

        public void OnException(Exception e)
        {
            Debug.Log("Exception : " + e);
            Answered();
        }

        void Answered()
        {
            answers++;
            if (answers == 2) onLoaded(games);
        }
    }
}
