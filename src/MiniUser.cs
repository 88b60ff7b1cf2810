/// <summary>
/// Holds a user's display name and a photo link or resource path.
/// </summary>
public class MiniUser
{
    public string userName;
    public string photoLink;
}
