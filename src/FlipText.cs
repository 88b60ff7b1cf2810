/// <summary>
/// Reverses text for right-to-left display.
/// </summary>
public static class FlipText
{
    public static string FlipString(string text)
    {
        char[] letters = text.ToCharArray();
        System.Array.Reverse(letters);
        return new string(letters);
    }

    /// <summary>
    /// Flips a name only when it has Hebrew letters.
    /// </summary>
    public static string CheckForHebrewName(string name)
    {
        foreach (char letter in name)
        {
            if (letter >= '\u0590' && letter <= '\u05FF')
            {
                return FlipString(name);
            }
        }
        return name;
    }
}
