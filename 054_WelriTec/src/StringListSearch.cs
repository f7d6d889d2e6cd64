/*
 * Checks a list of strings for an entry that, once lowercased and optionally stripped of a
 * separator string from WelriTec.BookmarkStart.b, equals a given value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class StringListSearch : List<string>
{
    public bool ContainsNormalized(string value, bool removeSeparator)
    {
        string normalized = null;
        bool found = false;
        foreach (string entry in (from item in this select item))
        {
            string current = entry;
            if (removeSeparator)
            {
                string stripped = current.ToLower().Replace(WelriTec.BookmarkStart.b("", 15), string.Empty);
                normalized = stripped;
            }
            else
            {
                string lowered = current.ToLower();
                normalized = lowered;
            }
            // Only entries are normalized, so callers must pass value already lowercased and
            // stripped; the first match stops the loop.
            if (string.Equals(value, normalized))
            {
                found = true;
                break;
            }
        }
        return found;
    }
}
