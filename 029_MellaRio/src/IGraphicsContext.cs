/*
 * Groups the text-measuring and region-query calls of a drawing surface with a settable page unit
 * and transform. The MeasureString overloads and MeasureCharacterRanges take the parameter lists
 * of the System.Drawing.Graphics methods of the same names. The region queries take only the
 * Region.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

// Define the interface type named IGraphicsContext
internal interface IGraphicsContext
{
    // Property getters and setters for various objects
    GraphicsUnit PageUnit { get; set; }

    Matrix Transform { get; set; }

    RectangleF GetRegionBounds(Region region);

    bool IsRegionEmpty(Region region);

    float GetFontHeight(Font font);

    /// <summary>
    /// Like the Graphics method it mirrors, this gives back regions for the character ranges set on
    /// the StringFormat.
    /// </summary>
    Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat format);

    SizeF MeasureString(string text, Font font);

    SizeF MeasureString(string text, Font font, SizeF layoutArea);

    SizeF MeasureString(string text, Font font, int width);

    SizeF MeasureString(string text, Font font, PointF origin, StringFormat format);

    SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format);

    SizeF MeasureString(string text, Font font, int width, StringFormat format);

    /// <summary>
    /// The two out values report how many characters and lines fit the layout area.
    /// </summary>
    SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled);

    void ReleaseResources();
}
