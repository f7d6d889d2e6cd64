/*
 * A list of strings that can test whether any item, lowercased and optionally stripped of
 * underscores, equals the given text.
 */
using System;
using System.Collections.Generic;

internal class StringList : List<string>
{
    public bool ContainsText(string text, bool ignoreUnderscores)
    {
        bool flag = false;
        foreach (string item in this)
        {
            string current = item;
            string normalized = ignoreUnderscores ? current.ToLower().Replace("_", string.Empty) : current.ToLower();
            // The text itself is not normalized, so "Field_Name" matches "fieldname" only when
            // ignoreUnderscores is true. Text containing uppercase letters never matches.
            if (string.Equals(text, normalized))
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

}
