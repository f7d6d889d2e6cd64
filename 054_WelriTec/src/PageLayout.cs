/*
 * Holds one page's data as plain settable fields: its number, an array of sizes, an image, lists
 * of string-keyed dictionaries of StyleEntry values and of RectangleF bounds, a line count and an
 * spr᳞ owner. Nothing here is computed or validated, so callers must keep these consistent.
 */
using System.Collections.Generic;
using System.Drawing;

internal class PageLayout
{
    private int pageNumber;

    /// <summary>
    /// The array reference is stored and returned as is, so a caller's later changes to its
    /// elements show through.
    /// </summary>
    private SizeF[] pageSizes;

    private Image pageImage;

    private List<Dictionary<string, StyleEntry>> textFragments;

    private List<Dictionary<string, RectangleF>> fragmentBounds;

    private int lineCount;

    private spr᳞ owner;

    public int PageNumber
    {
        get { return pageNumber; }
        set { pageNumber = value; }
    }

    public SizeF[] PageSizes
    {
        get { return pageSizes; }
        set { pageSizes = value; }
    }

    public Image PageImage
    {
        get { return pageImage; }
        set { pageImage = value; }
    }

    public List<Dictionary<string, StyleEntry>> TextFragments
    {
        get { return textFragments; }
        set { textFragments = value; }
    }

    public List<Dictionary<string, RectangleF>> FragmentBounds
    {
        get { return fragmentBounds; }
        set { fragmentBounds = value; }
    }

    public int LineCount
    {
        get { return lineCount; }
        set { lineCount = value; }
    }

    public spr᳞ Owner
    {
        get { return owner; }
        set { owner = value; }
    }
}
