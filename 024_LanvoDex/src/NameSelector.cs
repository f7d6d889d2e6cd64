/*
 * Matches a document node whose element tag name equals the stored name, ignoring case; Match
 * returns 1 on a match and 2 otherwise.
 */
using System;
using Microsoft.Win32;
#pragma warning disable 1591

internal class NameSelector : IRecordKey
{
    private string name;

    public NameSelector(string name)
    {
        this.name = name;
    }

    public short Match(DocumentNode2 node)
    {
        if ((node as ElementNode).GetTagName().Equals(name, StringComparison.OrdinalIgnoreCase))
        {
            return 1;
        }
        return 2;
    }
}
#pragma warning restore 1591
