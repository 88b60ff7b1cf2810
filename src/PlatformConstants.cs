using UnityEngine;

/// <summary>
/// The platform the build is for, set in the intro scene.
/// </summary>
public class PlatformConstants : MonoBehaviour
{
    public enum CurPlatform { Android, iOS, Standalone }

    public CurPlatform currentPlatform;
}
