/*
 * Removes the prefix given at construction from the start of a string when it is there, so prefix
 * "ab" turns "abc" into "c"; a null prefix leaves every input unchanged.
 */
using System;
using System.Collections.Generic;

internal class PrefixTrimmer : StringFilter
{
    private string destPage;

    public PrefixTrimmer(string destPage)
    {
        this.destPage = destPage;
    }

    public string StripPrefix(string p)
    {
        string str = p;
        if (this.destPage != null)
        {
            if (p.StartsWith(this.destPage))
            {
                str = p.Remove(0, this.destPage.Length);
            }
        }
        return str;
    }
}
