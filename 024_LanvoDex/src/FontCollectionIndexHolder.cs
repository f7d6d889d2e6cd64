/*
 * Holds a single DmlFontCollectionIndex value, which the paired methods read and replace.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles;

internal class FontCollectionIndexHolder : StyleBase
{
    private DmlFontCollectionIndex fontCollectionIndex;

    public DmlFontCollectionIndex FontCollectionIndex()
    {
        return fontCollectionIndex;
    }

    public void FontCollectionIndex(DmlFontCollectionIndex value)
    {
        fontCollectionIndex = value;
    }
}
