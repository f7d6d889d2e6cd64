/*
 * A bit set: Regular is 0, and Bold | Italic is 3.
 */
namespace LanvoDex.Bookmarks
{
    [System.Flags]
    public enum PdfTextStyle
    {
        Regular = 0,
        Italic = 1,
        Bold = 2,
    }
}
