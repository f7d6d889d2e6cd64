/*
 * Static helpers that change a character's case with the invariant culture, so results stay the
 * same whatever the current culture is.
 */
using System;
using System.Globalization;
internal class InvariantCase
{
    private InvariantCase()
    {
    }
    public static char ToInvariantUpper(char c)
    {
        return char.ToUpper(c, CultureInfo.InvariantCulture);
    }
    public static char ToInvariantLower(char c)
    {
        return char.ToLower(c, CultureInfo.InvariantCulture);
    }
}
