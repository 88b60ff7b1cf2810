/*
 * One row of the friends list. It shows a friend's name and photo, and when played it stores the
 * friend as the opponent and opens the game field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FriendsListItem : MonoBehaviour
{
    public string friendId;
    public string photoUrl;
    public string friendsName;
    public Image friendPhoto;
    public Text friendName;
    public Button playButton;
    public Sprite blankAvatar;

    public void SetIdAndUrl(string id, string photoURL, string name)
    {
        friendId = id;
        photoUrl = photoURL;
        friendsName = name;
        friendName.text = FlipText.CheckForHebrewName(name);
        // A photo missing from PhotosLoader's cache is requested, and LoadPhoto is then polled
        // every second, starting after one second, until the cache holds it. An empty,
        // single-space or null URL shows blankAvatar instead.
        if (photoUrl != " " && photoUrl !=  string.Empty && photoUrl != null)
        {
            if (!PhotosLoader.Instance.photosDictionary.ContainsKey(photoUrl))
            {
                PhotosLoader.Instance.AddPhotoByUrl(photoUrl);
                InvokeRepeating("LoadPhoto", 1.0f, 1.0f);
            }
            else
            {
                LoadPhoto();
            }
        }
        else
        {
            friendPhoto.sprite = blankAvatar;
        }
    }

    void LoadPhoto()
    {
        if (PhotosLoader.Instance.photosDictionary.ContainsKey(photoUrl))
        {
            // Stops the polling once the photo is present, then builds a sprite that covers the
            // whole texture with its pivot at the center.
            CancelInvoke("LoadPhoto");
            Texture2D userPhoto = PhotosLoader.Instance.GetUserPhoto(photoUrl);
            Sprite photoSprite = Sprite.Create(userPhoto, new Rect(0, 0, userPhoto.width, userPhoto.height), new Vector2(0.5f, 0.5f));
            friendPhoto.sprite = photoSprite;
        }
    }

    public void PlayGameWithFriend()
    {
        Debug.Log("Play game with friend id: " + friendId);
        MainGameManager.Instance.OpponentId = friendId;
        MainGameManager.Instance.OpponentName = friendsName;
        MainGameManager.Instance.OpponentPhotoLink = photoUrl;

        // The friends-game flag is saved to PlayerPrefs and the current session is cleared before
        // GameField loads.
        PlayerPrefs.SetInt("friends game", 1);
        SessionHandler.Instance.currentSession = null;
        SceneManager.LoadScene("GameField");
    }
}
