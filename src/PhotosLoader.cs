using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads players' photos once and keeps them by address.
/// </summary>
public class PhotosLoader : MonoBehaviour
{
    public static PhotosLoader Instance;

    public Dictionary<string, Texture2D> photosDictionary = new Dictionary<string, Texture2D>();

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void AddPhotoByUrl(string url)
    {
        StartCoroutine(DownloadPhoto(url));
    }

    /// <summary>
    /// A failed download adds nothing, so the photo stays as it was.
    /// </summary>
    IEnumerator DownloadPhoto(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("Photo download failed: " + url + " " + www.error);
            yield break;
        }
        photosDictionary[url] = www.texture;
    }

    public Texture2D GetUserPhoto(string url)
    {
        return photosDictionary[url];
    }
}
