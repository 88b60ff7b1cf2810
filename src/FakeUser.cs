/*
 * Builds a random MiniUser from name lists and photo folders under Resources. A coin flip on
 * gender picks the first-name list and the photo folder, then a name and an optional photo path
 * are drawn.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class FakeUser
{
    private static string manNamesPath = "Users/men names", womanNamesPath = "Users/women names", secondNamesPath = "Users/last names";
    private static string manPhotosPath = "Users/MenPhotos", womanPhotosPath = "Users/WomenPhotos";

    public static MiniUser getFakeUser()
    {
        MiniUser user = new MiniUser();

        //IMAGE + NAME
        int genderIndex = UnityEngine.Random.Range(0, 2);
        string path = manNamesPath;
        if (genderIndex == 1) path = womanNamesPath;

        //NAMES
        TextAsset names = (TextAsset)Resources.Load(path, typeof(TextAsset));
        TextAsset names2 = (TextAsset)Resources.Load(secondNamesPath, typeof(TextAsset));

        // Name files are split into one entry per newline.
        string[] separators = { "\n" };
        List<string> namesList = names.text.Split(separators, System.StringSplitOptions.None).ToList();
        List<string> namesList2 = names2.text.Split(separators, System.StringSplitOptions.None).ToList();

        user.userName = namesList[UnityEngine.Random.Range(0, namesList.Count)];
        int value = UnityEngine.Random.Range(0, 100);

        // About 30% of users get a number from 100 to 19999 appended with no space, for example
        // Dana4821. The rest get a space and a random last name.
        if (value < 30) user.userName += UnityEngine.Random.Range(100, 20000);
        else user.userName += " " + namesList2[UnityEngine.Random.Range(0, namesList2.Count)];

        //PHOTO
        user.photoLink = string.Empty;
        value = UnityEngine.Random.Range(0, 100);
        // About 60% of users get a photo path; for example, a woman drawing 7 gets
        // Users/WomenPhotos/Women_007. Men draw from 1 to 302 and women from 1 to 312. Otherwise
        // photoLink stays empty.
        if (value < 60)
        {
            Debug.Log("assign photo");
            path = manPhotosPath;
            string photoNumber = "Men_" + UnityEngine.Random.Range(1, 303).ToString("000");
            if (genderIndex == 1)
            {
                path = womanPhotosPath;
                photoNumber = "Women_" + UnityEngine.Random.Range(1, 313).ToString("000");
            }
            user.photoLink = path + "/" + photoNumber;
        }

        Debug.Log("FAKE USER CREATED");
        Debug.Log("userName: " + user.userName);
        Debug.Log("photoLink: " + user.photoLink);
        Debug.Log("========================");
        return user;
    }
}
