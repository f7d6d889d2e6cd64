/*
 * Writes a text box's formatting as attributes on the element that xmlWriter currently has open.
 * WriteTextBox puts position, size, stacking, origins, alignments, percentages, anchor, rotation,
 * wrap mode and extra style entries into one delimited string, which it writes as a single
 * attribute. It then writes separate attributes for the wrap polygon, adjustments, fill, line
 * colour and width, and cell and overlap flags. It ends with a line step that may open a child
 * element. The enum and list helpers turn values into the text fragments that WriteTextBox
 * appends.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

internal partial class RtfExporter : IDisposable
{
    #region Textboxes

    /// <summary>
    /// Each of the four strings below stays empty when its property holds its default (Column,
    /// Paragraph or None). An empty string later means that its entry is left out of the style
    /// string. wrapTypeVal receives the horizontal origin and alignTypeVal the vertical origin.
    /// </summary>
    void WriteTextBox(TextBoxFormat format)
    {
        Color bkClr = Color.Empty;
        string wrapTypeVal = string.Empty;
        string shftValRel = string.Empty;
        string alignTypeVal = string.Empty;
        string alignType2 = string.Empty;
        StringBuilder dataPro = new StringBuilder();
        if (format.HorizontalOrigin != HorizontalOrigin.Column)
        {
            wrapTypeVal = HorizontalOriginToString(format.HorizontalOrigin);
        }
        if (format.VerticalOrigin != VerticalOrigin.Paragraph)
        {
            alignTypeVal = VerticalOriginToString(format.VerticalOrigin);
        }
        if (format.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            alignType2 = format.HorizontalAlignment.ToString().ToLower();
        }
        if (format.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            // The enum member name is lowercased, so ShapeVerticalAlignment.Top gives "top".
            shftValRel = format.VerticalAlignment.ToString().ToLower();
        }
        // Only text boxes that are not inline get this extra leading entry, ahead of the position
        // values.
        if (TextWrappingStyle.Inline != format.TextWrappingStyle)
        {
            dataPro.Append(BookmarkStart.b("8Rs", 18));
        }
        // The same separator comes before each of the four numbers. Each number is converted with
        // the current culture, then passed through one Replace that rewrites a fixed substring of
        // that text.
        dataPro.Append(BookmarkStart.b("8QX", 18));
        dataPro.Append(format.HorizontalPosition.ToString().Replace(BookmarkStart.b("8RQ", 18), BookmarkStart.b("8S1", 18)));
        dataPro.Append(BookmarkStart.b("8QX", 18));
        dataPro.Append(format.VerticalPosition.ToString().Replace(BookmarkStart.b("8RQ", 18), BookmarkStart.b("8S1", 18)));
        dataPro.Append(BookmarkStart.b("8QX", 18));
        dataPro.Append(format.Width.ToString().Replace(BookmarkStart.b("8RQ", 18), BookmarkStart.b("8S1", 18)));
        dataPro.Append(BookmarkStart.b("8QX", 18));
        dataPro.Append(format.Height.ToString().Replace(BookmarkStart.b("8RQ", 18), BookmarkStart.b("8S1", 18)));
        dataPro.Append(BookmarkStart.b("8QX", 18));
        // A non-zero OrderIndex takes priority. The below-text marker is written only when
        // OrderIndex is 0, so at most one of the two appears.
        if (format.OrderIndex != 0)
        {
            dataPro.Append(BookmarkStart.b("86E", 18) + format.OrderIndex.ToString() + BookmarkStart.b("86U", 18));
        }
        else if (format.IsBelowText)
        {
            dataPro.Append(BookmarkStart.b("8P0", 18));
        }
        if (wrapTypeVal.Length > 0)
        {
            dataPro.Append(BookmarkStart.b("8Uw", 18));
            dataPro.Append(wrapTypeVal);
        }
        if (alignTypeVal.Length > 0)
        {
            dataPro.Append(BookmarkStart.b("87Z", 18));
            dataPro.Append(alignTypeVal);
        }
        if (alignType2.Length > 0)
        {
            dataPro.Append(BookmarkStart.b("87Q", 18));
            dataPro.Append(alignType2);
        }
        if (shftValRel.Length > 0)
        {
            dataPro.Append(BookmarkStart.b("873", 18));
            dataPro.Append(shftValRel);
        }
        // float.MinValue marks an unset percentage. A set value is multiplied by 10, so a
        // LeftPercent of 25.5 is written as 255.
        if (format.LeftPercent != float.MinValue)
        {
            dataPro.Append(BookmarkStart.b("85U", 18));
            dataPro.Append(format.LeftPercent * 10);
        }
        if (format.TopPercent != float.MinValue)
        {
            dataPro.Append(BookmarkStart.b("85m", 18));
            dataPro.Append(format.TopPercent * 10);
        }
        if (format.TextAnchor != ShapeVerticalAlignment.None)
        {
            dataPro.Append(BookmarkStart.b("88g", 18));
            dataPro.Append(VerticalAlignmentToString(format.TextAnchor));
        }
        if (format.Rotation != 0)
        {
            dataPro.Append(BookmarkStart.b("85w", 18));
            // Rotation is formatted with the invariant culture, unlike the position and size
            // values above.
            dataPro.Append(format.Rotation.ToString(CultureInfo.InvariantCulture));
        }
        // The wrap mode entry is written for every text box, with no check for a default value.
        dataPro.Append(BookmarkStart.b("8SR", 18));
        dataPro.Append(WrapModeToString(format.TextBoxWrapMode));
        if (format.HasDocxProps)
        {
            // Each extra style entry gets its own prefix. They keep the order of DocxStyleProps,
            // which sits at the end of the string.
            foreach (var item in format.DocxStyleProps)
            {
                dataPro.Append(BookmarkStart.b("8Sg", 18) + item);
            }
        }
        // The whole accumulated string goes into this one attribute.
        xmlWriter.WriteAttributeString(BookmarkStart.b("8Tw", 18), dataPro.ToString());
        //WrapPolygon
        if (format.WrapPolygon != null && format.WrapPolygon.Count > 0)
        {
            string v1 = PointsToString(format.WrapPolygon);
            xmlWriter.WriteAttributeString(BookmarkStart.b("87N", 18), v1);
        }
        if (format.Adjustment.Count > 0)
        {
            string v2 = IntsToString(format.Adjustment);
            xmlWriter.WriteAttributeString(BookmarkStart.b("88N", 18), v2);
        }
        // A gradient fill is written with only its first colour. A Color.Empty fill still writes
        // the attribute, with the prefix alone and no RGB text. NoBackground writes a different
        // attribute, and other background types write no fill attribute at all.
        if (format.FillEfects.Type == BackgroundType.Color || format.FillEfects.Type == BackgroundType.Gradient)
        {
            if (format.FillEfects.Type == BackgroundType.Gradient)
            {
                bkClr = format.FillEfects.Gradient.Color1;
            }
            else
            {
                bkClr = format.FillColor;
            }
            if (bkClr != Color.Empty)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("8Rw", 18), BookmarkStart.b("8SC", 18) + ToRgbString(bkClr));
            }
            else
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("8Rw", 18), BookmarkStart.b("8SC", 18));
            }
        }
        else if (format.FillEfects.Type == BackgroundType.NoBackground)
        {
            //No fill
            xmlWriter.WriteAttributeString(BookmarkStart.b("8OQ", 18), BookmarkStart.b("8UE", 18));
        }
        if (format.LineColor != Color.Empty)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("8SQ", 18), BookmarkStart.b("8SY", 18) + ToRgbString(format.LineColor));
        }
        // A zero or negative width writes nothing. Otherwise the current-culture number gets a
        // Replace and a fixed suffix added to it.
        if (format.LineWidth > 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("8Rc", 18), format.LineWidth.ToString().Replace(BookmarkStart.b("8Q8", 18), BookmarkStart.b("8RY", 18)) + BookmarkStart.b("b3X", 18));
        }
        if (!format.IsAllowInCell)
        {
            // The three-argument overload is (localName, namespace, value), so this attribute is
            // written with an explicit namespace.
            xmlWriter.WriteAttributeString(BookmarkStart.b("87P", 18), BookmarkStart.b("", 18), BookmarkStart.b("87X", 18));
        }
        if (!format.AllowOverlap)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("8UQ", 18), BookmarkStart.b("8UX", 18), BookmarkStart.b("8Uc", 18));
        }

        // This step has to come last. WriteLineAttributes can open a child element, and once that
        // happens XmlWriter allows no further attributes on the text box element.
        if (format.NoLine)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("88w", 18), BookmarkStart.b("", 18));
        }
        else
        {
            WriteLineAttributes(format);
        }
    }
    /// <summary>
    /// Each point's X and Y are joined by the separator, and the same separator follows every point
    /// except the last. For (0,0),(1,2), X, Y, X and Y come out with a separator between each, with
    /// no trailing separator. Floats use current-culture formatting through string concatenation.
    /// </summary>
    string PointsToString(List<PointF> points)
    {
        // wrapPoints="0,0 0,1188 1872,1188 1872,21600 0,21600 0,0"
        StringBuilder sb = new StringBuilder();
        for (int i = 0, count = points.Count; i < count; i++)
        {
            if (i + 1 != count)
                sb.Append(points[i].X + BookmarkStart.b("88w", 17) + points[i].Y + BookmarkStart.b("88w", 17));
            else
                sb.Append(points[i].X + BookmarkStart.b("88w", 17) + points[i].Y);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Places the separator between values but not after the last one, so [5,7,9] gives 5,
    /// separator, 7, separator, 9. An empty list returns an empty string.
    /// </summary>
    string IntsToString(List<int> points)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0, count = points.Count; i < count; i++)
        {
            if (i + 1 != count)
                sb.Append(points[i] + BookmarkStart.b("8_Q", 6));
            else
                sb.Append(points[i]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// None has its own string, and every other wrap mode returns the one fallback string.
    /// </summary>
    string WrapModeToString(TextBoxWrapMode value)
    {
        switch (value)
        {
            case TextBoxWrapMode.None:
                return BookmarkStart.b("8l8", 12);
        }
        return BookmarkStart.b("8mg", 12);
    }

    /// <summary>
    /// Top, Bottom and Center each get their own case. Any other value returns the result of the
    /// same call as Top.
    /// </summary>
    string VerticalAlignmentToString(ShapeVerticalAlignment value)
    {
        switch (value)
        {
            case ShapeVerticalAlignment.Top:
                return BookmarkStart.b("8mw", 18);
            case ShapeVerticalAlignment.Bottom:
                return BookmarkStart.b("8nI", 18);
            case ShapeVerticalAlignment.Center:
                return BookmarkStart.b("8nQ", 18);
        }
        return BookmarkStart.b("8mw", 18);
    }

    /// <summary>
    /// WriteTextBox never passes Column here because it filters that value out first. Values
    /// outside the listed cases return a separate fallback string.
    /// </summary>
    string HorizontalOriginToString(HorizontalOrigin value)
    {
        switch (value)
        {
            case HorizontalOrigin.Column: return BookmarkStart.b("8tA", 17);
            case HorizontalOrigin.Page: return BookmarkStart.b("8tg", 17);
            case HorizontalOrigin.Character: return BookmarkStart.b("8nY", 17);
            case HorizontalOrigin.LeftMarginArea: return BookmarkStart.b("8sQ", 17);
            case HorizontalOrigin.RightMarginArea: return BookmarkStart.b("8ss", 17);
            case HorizontalOrigin.InnerMarginArea: return BookmarkStart.b("8tI", 17);
            case HorizontalOrigin.OuterMarginArea: return BookmarkStart.b("8tQ", 17);
        }
        return BookmarkStart.b("8nQ", 17);
    }

    /// <summary>
    /// Unlisted values return the result of the same call as Page. Paragraph is filtered out by
    /// WriteTextBox before this is called.
    /// </summary>
    string VerticalOriginToString(VerticalOrigin value)
    {
        switch (value)
        {
            case VerticalOrigin.Paragraph: return BookmarkStart.b("8oY", 7);
            case VerticalOrigin.Page: return BookmarkStart.b("8pA", 7);
            case VerticalOrigin.Line: return BookmarkStart.b("8og", 7);
            case VerticalOrigin.TopMarginArea: return BookmarkStart.b("8ow", 7);
            case VerticalOrigin.BottomMarginArea: return BookmarkStart.b("8pI", 7);
            case VerticalOrigin.InnerMarginArea: return BookmarkStart.b("8pQ", 7);
            case VerticalOrigin.OuterMarginArea: return BookmarkStart.b("8pY", 7);
        }
        return BookmarkStart.b("8pA", 7);
    }

    /// <summary>
    /// Square, InFrontOfText and any unlisted style all return the result of the same call.
    /// </summary>
    string TextWrappingStyleToString(TextWrappingStyle value)
    {
        switch (value)
        {
            case TextWrappingStyle.Inline: return BookmarkStart.b("8og", 5);
            case TextWrappingStyle.Square: return BookmarkStart.b("8oI", 5);
            case TextWrappingStyle.Tight: return BookmarkStart.b("8o8", 5);
            case TextWrappingStyle.Through: return BookmarkStart.b("8pw", 5);
            case TextWrappingStyle.TopAndBottom: return BookmarkStart.b("8pI", 5);
            case TextWrappingStyle.InFrontOfText: return BookmarkStart.b("8oI", 5);
        }
        return BookmarkStart.b("8oI", 5);
    }

    /// <summary>
    /// A null from either converter means that attribute is left out. The child element is opened
    /// only when at least one of the two values is non-null, so nothing is written when both are
    /// null.
    /// </summary>
    void WriteLineAttributes(TextBoxFormat format)
    {

        string type = DashToString(format.LineDashing);
        string shadType = LineStyleToString(format.LineStyle);
        if (type != null || shadType != null)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("8p4", 5), BookmarkStart.b("8qI", 5));
            if (type != null)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("8p4", 5), type);
            }
            if (shadType != null)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("8qI", 5), shadType);
            }
            xmlWriter.WriteEndElement();
        }
    }
    #endregion
}
