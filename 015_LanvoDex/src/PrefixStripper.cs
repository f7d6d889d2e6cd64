using System;
using System.Collections.Generic;
using System.Linq;

internal class PrefixStripper : NameMapper
{
    /// <summary>
    /// prefix.
    /// </summary>
    private string prefix;

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="prefix"></param>
    public PrefixStripper(string prefix)
    {
        this.prefix = prefix;
    }

    /// <summary>
    /// Removes the prefix from the string.
    /// </summary>
    /// <param name="value">string.</param>
    /// <returns>Returns the string with no prefix.</returns>
    public string MapName(string value)
    {
        string result = value;
        if (prefix != null && value.StartsWith(prefix))
        {
            result = value.Remove(0, prefix.Length);
        }
        return result;
    }
}
