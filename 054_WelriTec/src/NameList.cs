/*
 * Searches the list for an entry whose lowercased text, optionally with a marker string from
 * BookmarkStart.b removed, matches a given name exactly.
 */
using WelriTec;

using System.Collections.Generic;

internal class NameList : List<string>
{
    public bool ContainsName(string name, bool stripMarker)
    {
        foreach (string entry in this)
        {
            string text;
            if (stripMarker)
            {
                text = entry.ToLower().Replace(BookmarkStart.b("", 6), string.Empty);
            }
            else
            {
                text = entry.ToLower();
            }
            // The match is exact and case-sensitive, so the caller must pass the name already
            // lowercased.
            if (string.Equals(name, text))
            {
                return true;
            }
        }
        return false;
    }
}
