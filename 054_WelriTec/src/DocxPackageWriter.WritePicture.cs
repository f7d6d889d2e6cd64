/*
 * Serializes one picture into nested XML elements through the shared writer. Each element's
 * namespace is looked up in tagNames. WritePicture first gets the source id from
 * ResolvePictureSource and a position from NextPosition, then writes an identifying element, the
 * lock step, and a nested body holding the source reference and effects, the crop rectangle, the
 * size and rotation, and an optional left-border outline. WriteFillStretch is called from inside
 * that body to write the stretch fill rectangle. The ToAttributeValue overloads each map one enum
 * to an attribute string, with a default branch for any value not listed.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Start and end calls must stay balanced: the outer nest opened after WritePictureLock is
    /// closed only by the four end calls at the bottom, so any element added or removed in between
    /// needs its matching call.
    /// </summary>
    private void WritePicture(DocPicture shapeObject)
    {
        int key = 5;
        string shapeID = string.Empty;

        int vmlShapeIndex = 0;
        // The returned source id is held until the picture's reference element is written further
        // down.
        shapeID = ResolvePictureSource(shapeObject, false, null);
        // The position from NextPosition becomes the value of the first element's first attribute.
        vmlShapeIndex = NextPosition();
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), vmlShapeIndex.ToString());
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), "");
        // A null AlternativeText leaves its attribute out entirely. An empty string still writes
        // it.
        if (shapeObject.AlternativeText != null)
        {
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), shapeObject.AlternativeText);
        }
        // The hyperlink content goes inside the identifying element, so it has to come before that
        // element is closed.
        WriteHyperlinkField(shapeObject);
        writer.WriteEndElement();
        // The lock step is written as a sibling that sits between the identifying element and the
        // picture body.
        WritePictureLock(shapeObject);
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        // When PreferRelative is false, an extra attribute goes on this element. The same test
        // adds one to the sibling element opened a few lines below.
        if (shapeObject.PreferRelative == false)
        {
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key));
        }
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key));
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), "");
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), "");
        writer.WriteEndElement();
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        if (shapeObject.PreferRelative == false)
        {
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key));
        }
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key));
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key));
        writer.WriteEndElement();
        writer.WriteEndElement();
        // These two calls close the sibling opened above and then its parent, leaving the three
        // outer elements open for the body that follows.
        writer.WriteEndElement();
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        // The resolved source id is written here as a namespaced attribute, which ties this
        // element to the picture data chosen by ResolvePictureSource.
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)], shapeID);
        // Values 0 through 99 are treated as a percentage and scaled by 1000. For example, 40 is
        // written as amt 40000. A value of 100 or more, or a negative value, writes no element.
        if (shapeObject.AlphaModFix >= 0 && shapeObject.AlphaModFix < 100)
        {
            writer.WriteStartElement("a", "alphaModFix", tagNames[BookmarkStart.DecryptString("", key)]);
            writer.WriteAttributeString("amt", (shapeObject.AlphaModFix * 1000).ToString());
            writer.WriteEndElement();
        }
        // The lum element appears only when at least one value is nonzero, and each attribute only
        // when its own value is nonzero. For example, Brightness 20 with Contrast 0 writes only
        // bright, set to "20" followed by the suffix string.
        if (shapeObject.Contrast != 0 || shapeObject.Brightness != 0)
        {
            writer.WriteStartElement("a", "lum", tagNames[BookmarkStart.DecryptString("", key)]);
            if (shapeObject.Brightness != 0)
            {
                writer.WriteAttributeString("bright", shapeObject.Brightness.ToString() + BookmarkStart.DecryptString("", key));
            }
            if (shapeObject.Contrast != 0)
            {
                writer.WriteAttributeString("contrast", shapeObject.Contrast.ToString() + BookmarkStart.DecryptString("", key));
            }
            writer.WriteEndElement();
        }
        // The hex color is computed once and used both as the from color and the to color. Only
        // the to color carries an extra child element with one attribute.
        if (shapeObject.ChromaKey.IsEmpty == false)
        {
            string strColor = ColorToHex(shapeObject.ChromaKey);
            writer.WriteStartElement("a", "clrChange", tagNames[BookmarkStart.DecryptString("", key)]);
            writer.WriteStartElement("a", "clrFrom", tagNames[BookmarkStart.DecryptString("", key)]);
            writer.WriteStartElement("a", "srgbClr", tagNames[BookmarkStart.DecryptString("", key)]);
            writer.WriteAttributeString("val", strColor);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("a", "clrTo", tagNames[BookmarkStart.DecryptString("", key)]);
            writer.WriteStartElement("a", "srgbClr", tagNames[BookmarkStart.DecryptString("", key)]);
            writer.WriteAttributeString("val", strColor);
            writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // This closes the element that holds the source id and the effects, so srcRect becomes its
        // sibling rather than its child.
        writer.WriteEndElement();
        // srcRect is always written, even with no crop attributes, in which case it is an empty
        // element.
        writer.WriteStartElement("a", "srcRect", tagNames[BookmarkStart.DecryptString("", key)]);
        if (shapeObject.CropFromLeft != 0)
        {
            // Crop values are fractions scaled to 100000 and rounded. For example, 0.25 becomes
            // 25000 and 0.123456 becomes 12346. A side with a zero value is left out.
            int l = (int)Math.Round(shapeObject.CropFromLeft * 100000);
            writer.WriteAttributeString("l", l.ToString());
        }
        if (shapeObject.CropFromTop != 0)
        {
            int t = (int)Math.Round(shapeObject.CropFromTop * 100000);
            writer.WriteAttributeString("t", t.ToString());
        }
        if (shapeObject.CropFromRight != 0)
        {
            int r = (int)Math.Round(shapeObject.CropFromRight * 100000);
            writer.WriteAttributeString("r", r.ToString());
        }
        if (shapeObject.CropFromBottom != 0)
        {
            int b = (int)Math.Round(shapeObject.CropFromBottom * 100000);
            writer.WriteAttributeString("b", b.ToString());
        }
        writer.WriteEndElement();
        // The stretch fill has to follow srcRect inside the same parent, so it is written before
        // that parent is closed.
        WriteFillStretch(shapeObject);
        writer.WriteEndElement();
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key));
        writer.WriteStartElement("a", "xfrm", tagNames[BookmarkStart.DecryptString("", key)]);
        if (shapeObject.Rotation != 0)
        {
            // Rotation is scaled by 60000 and rounded, so 90 becomes 5400000. Zero writes no rot
            // attribute.
            writer.WriteAttributeString("rot", Math.Round(shapeObject.Rotation * 60000).ToString());
        }
        writer.WriteStartElement("a", "off", tagNames[BookmarkStart.DecryptString("", key)]);
        // The offset is always written as 0,0. Only the extent carries size.
        writer.WriteAttributeString("x", "0");
        writer.WriteAttributeString("y", "0");
        writer.WriteEndElement();
        writer.WriteStartElement("a", "ext", tagNames[BookmarkStart.DecryptString("", key)]);
        // Size is Width scaled by WidthScale percent, then multiplied by 12700 units per point.
        // For example, Width 72 at scale 50 gives 36 points, so cx is 457200. The height follows
        // the same path with Height and HeightScale.
        int cx = (int)Math.Round((shapeObject.Width * shapeObject.WidthScale / 100) * 12700);
        writer.WriteAttributeString("cx", cx.ToString());
        int cy = (int)Math.Round((shapeObject.Height * shapeObject.HeightScale / 100) * 12700);
        writer.WriteAttributeString("cy", cy.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key));
        writer.WriteStartElement(BookmarkStart.DecryptString("", key), BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Only the left border is read. An outline is written only when the border set is not
        // default and the left border style is not None.
        if (shapeObject.Borders.IsDefault == false && shapeObject.Borders.Left.BorderType != BorderStyle.None)
        {
            writer.WriteStartElement(BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), FormatBorderStyle(shapeObject.Borders.Left.BorderType));
            // The line width is multiplied by 12700 without rounding and formatted as a double.
            // For example, 0.5 gives "6350" and 0.1 may give a fractional string.
            string strlineWidth = (shapeObject.Borders.Left.LineWidth * 12700).ToString();
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), strlineWidth);
            writer.WriteStartElement(BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
            writer.WriteStartElement(BookmarkStart.DecryptString("", key), tagNames[BookmarkStart.DecryptString("", key)]);
            // The left border color is converted with the same hex helper used for the chroma key.
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), ColorToHex(shapeObject.Borders.Left.Color));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // These calls close the size-and-outline element, then the three outer elements, in
        // reverse order of opening.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a stretch element wrapping a fillRect. The fill rectangle is always present, even if
    /// all four sides are zero.
    /// </summary>
    private void WriteFillStretch(DocPicture shapeObject)
    {
        int key = 17;
        // Each side of the Fill stretch spacing becomes an attribute only when it is nonzero,
        // scaled by 1000. For example, Left 10 becomes 10000. Sides are written in the order left,
        // top, right, bottom.
        Spacing stretch = shapeObject.Fill.Stretch;
        writer.WriteStartElement("a", "stretch", tagNames[BookmarkStart.DecryptString("", key)]);
        writer.WriteStartElement("a", "fillRect", tagNames[BookmarkStart.DecryptString("", key)]);
        if (stretch.Left != 0)
        {
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), (stretch.Left * 1000).ToString());
        }
        if (stretch.Top != 0)
        {
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), (stretch.Top * 1000).ToString());
        }
        if (stretch.Right != 0)
        {
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), (stretch.Right * 1000).ToString());
        }
        if (stretch.Bottom != 0)
        {
            writer.WriteAttributeString(BookmarkStart.DecryptString("", key), (stretch.Bottom * 1000).ToString());
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each ToAttributeValue overload returns a fixed string per listed enum member. Any other
    /// member falls through to the default branch.
    /// </summary>
    private string ToAttributeValue(ColorMode mode)
    {
        int key = 0;
        switch (mode)
        {
            case ColorMode.Default:
                return BookmarkStart.DecryptString("", key);
            case ColorMode.BlackWhite:
                return BookmarkStart.DecryptString("", key);
            default:
                return BookmarkStart.DecryptString("", key);
        }
    }

    /// <summary>
    /// The Round and Miter join styles each get their own string, and every other style takes the
    /// default.
    /// </summary>
    private string ToAttributeValue(StrokeJoinStyle style)
    {
        int key = 7;
        switch (style)
        {
            case StrokeJoinStyle.Round:
                return BookmarkStart.DecryptString("", key);
            case StrokeJoinStyle.Miter:
                return BookmarkStart.DecryptString("", key);
            default:
                return BookmarkStart.DecryptString("", key);
        }
    }

    /// <summary>
    /// The parameter named dashStyle takes an ArrowType. Five arrow kinds are mapped explicitly,
    /// and any other value takes the default.
    /// </summary>
    private string ToAttributeValue(WelriTec.Fields.Shape.ArrowType dashStyle)
    {
        int key = 5;
        switch (dashStyle)
        {
            case WelriTec.Fields.Shape.ArrowType.Arrow:
                return BookmarkStart.DecryptString("", key);
            case WelriTec.Fields.Shape.ArrowType.Stealth:
                return BookmarkStart.DecryptString("", key);
            case WelriTec.Fields.Shape.ArrowType.Diamond:
                return BookmarkStart.DecryptString("", key);
            case WelriTec.Fields.Shape.ArrowType.Oval:
                return BookmarkStart.DecryptString("", key);
            case WelriTec.Fields.Shape.ArrowType.Open:
                return BookmarkStart.DecryptString("", key);
            default:
                return BookmarkStart.DecryptString("", key);
        }
    }

    /// <summary>
    /// Narrow and Wide get explicit strings, and any other width takes the default.
    /// </summary>
    private string ToAttributeValue(StrokeArrowWidth unit)
    {
        int key = 12;
        switch (unit)
        {
            case StrokeArrowWidth.Narrow:
                return BookmarkStart.DecryptString("", key);
            case StrokeArrowWidth.Wide:
                return BookmarkStart.DecryptString("", key);
            default:
                return BookmarkStart.DecryptString("", key);
        }
    }

    /// <summary>
    /// Short and Long get explicit strings, and any other length takes the default.
    /// </summary>
    private string ToAttributeValue(StrokeArrowLength arrow)
    {
        int key = 0;
        switch (arrow)
        {
            case StrokeArrowLength.Short:
                return BookmarkStart.DecryptString("", key);
            case StrokeArrowLength.Long:
                return BookmarkStart.DecryptString("", key);
            default:
                return BookmarkStart.DecryptString("", key);
        }
    }

    /// <summary>
    /// Pattern, Texture and Picture each map to their own string, and any other fill type takes the
    /// default.
    /// </summary>
    private string ToAttributeValue(WelriTec.Fields.Shape.LineFillType scale)
    {
        int key = 0;
        switch (scale)
        {
            case WelriTec.Fields.Shape.LineFillType.Pattern:
                return BookmarkStart.DecryptString("", key);
            case WelriTec.Fields.Shape.LineFillType.Texture:
                return BookmarkStart.DecryptString("", key);
            case WelriTec.Fields.Shape.LineFillType.Picture:
                return BookmarkStart.DecryptString("", key);
            default:
                return BookmarkStart.DecryptString("", key);
        }
    }
}
