using System;
using System.Text;

internal class SymbolCharConverter
{
    /// <summary>
    /// Checks for legacy tokens.
    /// </summary>
    public static bool ContainsMarker(string text)
    {
        return 0 <= text.IndexOf("")
            || 0 <= text.IndexOf("")
            || 0 <= text.IndexOf("")
            || 0 <= text.IndexOf("");
    }

    /// <summary>
    /// Updates token.
    /// </summary>
    public static string NormalizeName(string name)
    {
        if (name == "")
        {
            return "";
        }

        if (name == "")
        {
            return "";
        }

        if (name == "")
        {
            return "";
        }

        if (name == "")
        {
            return "";
        }

        if (name == "")
        {
            return "";
        }

        return name;
    }

    /// <summary>
    /// Converts.
    /// </summary>
    public static char UnmaskChar(char c)
    {
        if (!IsMaskedChar(c))
        {
            return c;
        }
        else
        {
            return (char)(c - 61440);
        }
    }

    /// <summary>
    /// Converts to legacy.
    /// </summary>
    public static string UnmaskString(string text)
    {
        StringBuilder output = new StringBuilder();
        foreach (var c in text)
        {
            output.Append(UnmaskChar(c));
        }
        return output.ToString();
    }

    /// <summary>
    /// Determines is given character is legacy.
    /// </summary>
    public static bool IsMaskedChar(char c)
    {
        return c >= 61472 && c <= 61695;
    }

    /// <summary>
    /// Determines is given character is special symbol.
    /// </summary>
    public static bool IsLatin1Printable(char c)
    {
        return c >= 32 && c <= 255;
    }

    /// <summary>
    /// Converts special symbol to UC symbol.
    /// </summary>
    public static char MaskChar(char c)
    {
        if (!IsLatin1Printable(c))
        {
            return c;
        }

        return (char)(c + 61440);
    }
}
