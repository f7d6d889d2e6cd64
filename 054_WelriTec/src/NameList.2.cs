/*
 * Checks whether a given string equals any stored name once that name is lowercased and, when
 * stripCharacters is true, has a fixed substring removed; the value argument is compared as given,
 * so callers must pass it already lowercased and stripped.
 */
using System.Collections.Generic;

internal class NameList : List<string>
{
    public bool ContainsNormalized(string value, bool stripCharacters)
    {
        foreach (string item in this)
        {
            string text;
            if (stripCharacters)
            {
                text = item.ToLower().Replace(WelriTec.BookmarkStart.cvField1BGGDRHW40TRW(17), string.Empty);
            }
            else
            {
                text = item.ToLower();
            }
            if (string.Equals(value, text))
            {
                return true;
            }
        }
        return false;
    }
}
