using UnityEngine;

/// <summary>
/// Replaces the name tokens in a text with the names the player gave, which C_Dialogue saves in
/// PlayerPrefs under the token itself.
/// </summary>
public static class SpecialNames
{
    private static readonly string[] tokens = { "[CAT1NAME]", "[CAT2NAME]", "[CATRESCUE1NAME]", "[CATRESCUE2NAME]", "[CATRESCUE3NAME]" };

    /// <summary>
    /// A token with no saved name stays as it is.
    /// </summary>
    public static string ReplaceSpecialName(string _text)
    {
        foreach (string token in tokens)
        {
            _text = _text.Replace(token, PlayerPrefs.GetString(token, token));
        }

        return _text;
    }
}
