using UnityEngine;

/// <summary>
/// The game being played and the cell being answered, kept across scenes.
/// </summary>
public class SessionHandler : MonoBehaviour
{
    public static SessionHandler Instance;

    public Game currentSession;
    public Cell currentCell;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
