// Stand-in for the App42 backend (com.shephertz.app42.paas.sdk.csharp), the game's server. It runs
// in this process and answers through the callback from a data file that the run names
// (App42Server.Open): linked users with their friends, and stored JSON documents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace com.shephertz.app42.paas.sdk.csharp
{
    public interface App42CallBack
    {
        void OnSuccess(object response);
        void OnException(Exception e);
    }

    public class App42Exception : Exception
    {
        public App42Exception(string message) : base(message) { }
    }

    public static class App42Log
    {
        public static void Console(string msg) { UnityEngine.Debug.Log(msg); }
    }

    public class ServiceAPI
    {
        /// <summary>
        /// The keys are ignored in this stub, unlike App42, whose ServiceAPI keeps them to sign its
        /// calls to the server.
        /// </summary>
        public ServiceAPI(string apiKey, string secretKey) { }
    }

    public static class App42API
    {
        public static social.SocialService BuildSocialService() { return new social.SocialService(); }
        public static storage.StorageService BuildStorageService() { return new storage.StorageService(); }
    }

    /// <summary>The server's data, kept in a JSON file: {"users": {id: {"friends": [...]}}, "storage": {db: {collection: {docId: doc}}}}.</summary>
    public static class App42Server
    {
        static string file;
        internal static JsonObject data = new JsonObject();

        public static void Open(string path)
        {
            file = path;
            data = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
        }

        internal static JsonObject Section(JsonObject parent, string name)
        {
            if (parent[name] is not JsonObject section) parent[name] = section = new JsonObject();
            return section;
        }

        internal static void Save()
        {
            if (file != null) File.WriteAllText(file, data.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.social
{
    public class Social
    {
        string userName;
        IList<Friends> friendList;

        internal Social(string userName, IList<Friends> friendList) { this.userName = userName; this.friendList = friendList; }
        public string GetUserName() { return userName; }
        public IList<Friends> GetFriendList() { return friendList; }

        public class Friends
        {
            internal string id, name;
            internal bool installed;
            public string GetId() { return id; }
            public string GetName() { return name; }
            public bool GetInstalled() { return installed; }
        }
    }

    public class SocialService
    {
        public void GetFacebookFriendsFromLinkUser(string userName, App42CallBack callBack)
        {
            JsonNode user = App42Server.Section(App42Server.data, "users")[userName ?? ""];
            if (user == null)
            {
                callBack.OnException(new App42Exception("User by the name '" + userName + "' is not linked."));
                return;
            }
            List<Social.Friends> friends = (user["friends"]?.AsArray() ?? new JsonArray()).Select(f => new Social.Friends
            {
                id = (string)f["id"],
                name = (string)f["name"],
                installed = (bool?)f["installed"] ?? false
            }).ToList();
            callBack.OnSuccess(new Social(userName, friends));
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
    public class Storage
    {
        IList<JSONDocument> docs;
        internal Storage(IList<JSONDocument> docs) { this.docs = docs; }
        public IList<JSONDocument> GetJsonDocList() { return docs; }

        public class JSONDocument
        {
            internal string docId, jsonDoc;
            public string GetDocId() { return docId; }
            public string GetJsonDoc() { return jsonDoc; }
        }
    }

    public class StorageService
    {
        static JsonObject Collection(string dbName, string collectionName)
        {
            return App42Server.Section(App42Server.Section(App42Server.Section(App42Server.data, "storage"), dbName), collectionName);
        }

        static Storage Answer(params KeyValuePair<string, JsonNode>[] docs)
        {
            return new Storage(docs.Select(d => new Storage.JSONDocument { docId = d.Key, jsonDoc = d.Value.ToJsonString() }).ToList());
        }

        public void InsertJSONDocument(string dbName, string collectionName, string json, App42CallBack callBack)
        {
            string id = Guid.NewGuid().ToString("N");
            Collection(dbName, collectionName)[id] = JsonNode.Parse(json);
            App42Server.Save();
            callBack.OnSuccess(Answer(Collection(dbName, collectionName).Single(d => d.Key == id)));
        }

        public void UpdateDocumentByDocId(string dbName, string collectionName, string docId, string json, App42CallBack callBack)
        {
            JsonObject docs = Collection(dbName, collectionName);
            if (!docs.ContainsKey(docId))
            {
                callBack.OnException(new App42Exception("No document by the id '" + docId + "'."));
                return;
            }
            docs[docId] = JsonNode.Parse(json);
            App42Server.Save();
            callBack.OnSuccess(Answer(docs.Single(d => d.Key == docId)));
        }

        /// <summary>Every document whose top-level key holds that text value.</summary>
        public void FindDocumentByKeyValue(string dbName, string collectionName, string key, string value, App42CallBack callBack)
        {
            callBack.OnSuccess(Answer(Collection(dbName, collectionName).Where(d => d.Value[key]?.ToString() == value).ToArray()));
        }
    }
}
