/*
 * Formats a Color as text after masking its ARGB value to the low 24 bits, which drops alpha.
 */
using System.Drawing;
using Spire.DataExport.CollectionEditors;

abstract class ColorFormatter
{
    public static string ColorToHex(Color color)
    {
        int c = color.ToArgb();
        c &= 0xffffff;
        return string.Format(HyperlinksCollectionEditor._z, c);
    }
}
