/*
 * Holds a list of names and checks whether a given name matches any entry after lowering the
 * entry's case.
 */
using System;
using System.Collections.Generic;

internal class NameList : List<string>
{
    public bool ContainsIgnoreCase(string name, bool normalize)
    {
        string entry = null;
        string candidate = null;

        foreach (var item in this)
        {
            entry = item;
            if (normalize == true)
            {
                candidate = entry.ToLower().Replace("", string.Empty);
            }
            else
            {
                candidate = entry.ToLower();
            }

            // Only the entry is lowered and the comparison is ordinal, so the name passed in must
            // already be lower case to match.
            if (string.Equals(name, candidate))
            {
                return true;
            }
        }

        return false;
    }
}
