/*
 * Fills a scrollable friends list from the App42 social service. Each time the object is enabled,
 * LoadFriends clears earlier rows, requests the local player's Facebook friends, waits until the
 * callback reports success or failure, and then spawns one FriendsListItem per friend. itemsArray
 * keeps the spawned rows so that SearchFriend can filter them by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.shephertz.app42.paas.sdk.csharp;

public class FBFriendsContainer : MonoBehaviour
{

    ServiceAPI sp = null;				// # Object of ServiceAPI
    public List<FriendsListItem> itemsArray;
    public GameObject listItemPrefab;
    public Transform contentTrans;
    public GameObject friendsWindow;
    public Text searchField;

    private Constant cons = new Constant();

    void Awake()
    {
        // The ServiceAPI is built once, from the key pair held in Constant.
        sp = new ServiceAPI(cons.apiKey, cons.secretKey);
    }

    void OnEnable()
    {
        // The coroutine starts on every enable, so reopening the window rebuilds the list from
        // scratch.
        StartCoroutine("LoadFriends");
    }

    public void HideWindow()
    {
        friendsWindow.SetActive(false);
    }

    /// <summary>
    /// Filters rows by a case-insensitive substring of friendsName; for example, typing an keeps
    /// Dana and Anna visible. An empty search shows every row again.
    /// </summary>
    public void SearchFriend()
    {
        if(searchField.text == string.Empty || searchField.text == null)
        {
            foreach(var item in itemsArray)
            {
                item.gameObject.SetActive(true);
            }
        }
        else
        {
            foreach(var item in itemsArray)
            {
                if(item.friendsName.ToLower().IndexOf(searchField.text.ToLower()) < 0)
                {
                    item.gameObject.SetActive(false);
                }
                else
                {
                    item.gameObject.SetActive(true);
                }
            }
        }
    }

    IEnumerator LoadFriends()
    {
        itemsArray = new List<FriendsListItem>();

        // Only children tagged listItem are destroyed, so other children of the content transform
        // stay in place.
        int childCount = contentTrans.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject childObj = contentTrans.GetChild(i).gameObject;
            if (childObj.tag == "listItem")
            {
                Destroy(childObj);
            }
        }

        com.shephertz.app42.paas.sdk.csharp.social.SocialService socialService = App42API.BuildSocialService();
        GetFriendsCallBack getFriendsCallback = new GetFriendsCallBack();
        socialService.GetFacebookFriendsFromLinkUser(MainGameManager.Instance.LocalPlayerId, getFriendsCallback);

        // Checks the two callback flags once per frame. Rows are spawned only on success; after a
        // failure the list stays empty.
        yield return new WaitUntil(() => { return getFriendsCallback.successed || getFriendsCallback.exceptioned; });

        if (getFriendsCallback.successed)
        {
            for (int i = 0; i < getFriendsCallback.listOffriends.Count; i++)
            {
                string photoURL = "http://graph.facebook.com/" + getFriendsCallback.listOffriends[i].id + "/picture?width=128&height=128";
                SpawnListItem(getFriendsCallback.listOffriends[i].id, photoURL, getFriendsCallback.listOffriends[i].name);
            }
        }
    }

    /// <summary>
    /// Parents the row under the content transform and then resets its local scale to one, since
    /// SetParent keeps the world scale and would otherwise rescale the row.
    /// </summary>
    public void SpawnListItem(string id, string photoUrl, string name)
    {
        GameObject newItem = Instantiate(listItemPrefab);
        FriendsListItem newItemScript = newItem.GetComponent<FriendsListItem>();
        newItemScript.SetIdAndUrl(id, photoUrl, name);
        newItem.transform.SetParent(contentTrans);
        newItem.transform.localScale = Vector3.one;
        itemsArray.Add(newItemScript);
    }

    /// <summary>
    /// OnSuccess and OnException set the flags that LoadFriends waits on. OnSuccess also copies
    /// each friend's id, name and installed flag into listOffriends.
    /// </summary>
    public class GetFriendsCallBack : com.shephertz.app42.paas.sdk.csharp.App42CallBack
    {
        public bool successed;
        public bool exceptioned;
        public List<FBFriend> listOffriends;

        public void OnSuccess(object response)
        {
            successed = true;
            com.shephertz.app42.paas.sdk.csharp.social.Social social = (com.shephertz.app42.paas.sdk.csharp.social.Social)response;
            com.shephertz.app42.paas.sdk.csharp.App42Log.Console("userName is" + social.GetUserName());
            listOffriends = new List<FBFriend>();
            for (int friendCount = 0; friendCount < social.GetFriendList().Count; friendCount++)
            {
                Debug.Log("Installed is : " + social.GetFriendList()[friendCount].GetInstalled());
                Debug.Log("Id is : " + social.GetFriendList()[friendCount].GetId());
                Debug.Log("Name is : " + social.GetFriendList()[friendCount].GetName());
                FBFriend newFriend = new FBFriend();
                newFriend.id = social.GetFriendList()[friendCount].GetId();
                newFriend.installed = social.GetFriendList()[friendCount].GetInstalled();
                newFriend.name = social.GetFriendList()[friendCount].GetName();
                listOffriends.Add(newFriend);
            }
        }

        public void OnException(System.Exception e)
        {
            exceptioned = true;
            Debug.Log("Exception : " + e);
        }
    }

    public class FBFriend
    {
        public bool installed;
        public string id;
        public string name;
    }
}
