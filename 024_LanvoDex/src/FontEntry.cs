/*
 * Holds whether a font is a subset, together with its subset tag.
 */
using LanvoDex.Graphics;
using System.Drawing.Drawing2D;

internal class FontEntry
{
    internal bool IsSubset;

    internal string SubsetTag;

    public FontEntry(bool isSubset, string subsetTag)
    {
        IsSubset = isSubset;
        SubsetTag = subsetTag;
    }
}
