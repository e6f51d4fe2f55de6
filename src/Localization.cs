using System.Collections.Generic;

public static class Localization
{
    private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
    {
        { "Best", "Best" }
    };

    /// <summary>
    /// The key itself when the table has no text for it.
    /// </summary>
    public static string GetString(string key)
    {
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
