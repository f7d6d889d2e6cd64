/*
 * Builds the shape-formatting output for a text box in a DOCX package from a TextBoxFormat.
 * WriteTextBoxFormat2 collects position, size, stacking order, origins, alignments, anchor,
 * rotation, wrap mode, relative size and extra properties into one StringBuilder, writes the
 * finished string, and then writes the remaining shape values: wrap polygon, adjustments, fill,
 * line colour and width, and the cell and overlap flags. The private helpers turn enum values,
 * point arrays and integer lists into the strings that method appends or writes. The style string
 * is finished before anything else is written, and the other values follow in a fixed order.
 */
using System;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Works in three stages: it resolves the optional origin and alignment texts, builds and
    /// writes the style string, and then writes the other shape values. Each optional part is
    /// emitted only when its value differs from the default the code tests for, so a format left at
    /// its defaults produces only the pieces that are always written.
    /// </summary>
    private void WriteTextBoxFormat2(TextBoxFormat format)
    {
        Color fillColor = default(Color);
        // An empty string here means the part is left out, because each of these four is appended
        // later only when its Length is above zero.
        string horizontalOrigin = string.Empty;
        string horizontalAlignment = string.Empty;
        string verticalOrigin = string.Empty;
        string verticalAlignment = string.Empty;
        StringBuilder style = new StringBuilder();
        // The code skips HorizontalOrigin.Column here and VerticalOrigin.Paragraph below, so their
        // texts are left empty and never appended.
        if (format.HorizontalOrigin != HorizontalOrigin.Column)
        {
            horizontalOrigin = FormatHorizontalOrigin(format.HorizontalOrigin);
        }
        if (format.VerticalOrigin != VerticalOrigin.Paragraph)
        {
            verticalOrigin = VerticalOriginToken(format.VerticalOrigin);
        }
        if (format.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            horizontalAlignment = format.HorizontalAlignment.ToString().ToLower();
        }
        if (format.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            // The alignment text is the enum member name in lower case, so
            // ShapeVerticalAlignment.Center becomes "center".
            verticalAlignment = format.VerticalAlignment.ToString().ToLower();
        }
        // Only text boxes that are not inline get this extra leading piece. The pieces after it
        // are appended for every text box.
        if (format.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            style.Append(ColumnCollection.b("", 7));
        }
        style.Append(ColumnCollection.b("", 7));
        // Position, width and height go through their default ToString and then a Replace on the
        // result. Rotation is the only value below that is formatted with the invariant culture.
        style.Append(format.HorizontalPosition.ToString().Replace(ColumnCollection.b("", 7), ColumnCollection.b("", 7)));
        style.Append(ColumnCollection.b("", 7));
        style.Append(format.VerticalPosition.ToString().Replace(ColumnCollection.b("", 7), ColumnCollection.b("", 7)));
        style.Append(ColumnCollection.b("", 7));
        style.Append(format.Width.ToString().Replace(ColumnCollection.b("", 7), ColumnCollection.b("", 7)));
        style.Append(ColumnCollection.b("", 7));
        style.Append(format.Height.ToString().Replace(ColumnCollection.b("", 7), ColumnCollection.b("", 7)));
        style.Append(ColumnCollection.b("", 7));
        // A nonzero OrderIndex takes precedence, and IsBelowText is checked only when OrderIndex
        // is zero.
        if (format.OrderIndex != 0)
        {
            style.Append(ColumnCollection.b("", 7) + format.OrderIndex + ColumnCollection.b("", 7));
        }
        else if (format.IsBelowText)
        {
            style.Append(ColumnCollection.b("", 7));
        }
        if (horizontalOrigin.Length > 0)
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append(horizontalOrigin);
        }
        if (verticalOrigin.Length > 0)
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append(verticalOrigin);
        }
        if (horizontalAlignment.Length > 0)
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append(horizontalAlignment);
        }
        if (verticalAlignment.Length > 0)
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append(verticalAlignment);
        }
        // LeftPercent and TopPercent are emitted only when the parent text box's ShapePr holds key
        // 1986 or 1987. Each is multiplied by 10, so a LeftPercent of 25 appends 250.
        if (format.ParentTextBox.ShapePr.HasKey(1986))
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append(format.LeftPercent * 10);
        }
        if (format.ParentTextBox.ShapePr.HasKey(1987))
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append(format.TopPercent * 10);
        }
        if (format.TextAnchor != ShapeVerticalAlignment.None)
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append(FormatVerticalAlignment(format.TextAnchor));
        }
        // A rotation of zero is left out. A nonzero value uses the invariant culture, so its
        // digits do not depend on the thread culture.
        if (format.Rotation != 0)
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append(format.Rotation.ToString((IFormatProvider)CultureInfo.InvariantCulture));
        }
        // The wrap mode is appended every time, whatever value it has.
        style.Append(ColumnCollection.b("", 7));
        style.Append(FormatWrapMode(format.TextBoxWrapMode));
        // For relative width, the code appends the percentage times 10 and then the lower-cased
        // origin text of RelationWidth, so a WidthPercent of 50 appends 500. Relative height
        // follows the same pattern but takes its origin text from VerticalOriginToken with
        // RelationHeight.
        if (format.WidthPercent > 0)
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append((format.WidthPercent * 10).ToString().ToLower());
            style.Append(ColumnCollection.b("", 7));
            style.Append(FormatHorizontalOrigin(format.RelationWidth).ToLower());
        }
        if (format.HeightPercent > 0)
        {
            style.Append(ColumnCollection.b("", 7));
            style.Append((format.HeightPercent * 10).ToString().ToLower());
            style.Append(ColumnCollection.b("", 7));
            style.Append(VerticalOriginToken(format.RelationHeight).ToLower());
        }
        // The raw DocxStyleProps are appended last, after every computed part, with the same piece
        // added before each one.
        if (format.HasDocxProps)
        {
            foreach (string prop in format.DocxStyleProps)
            {
                style.Append(ColumnCollection.b("", 7) + prop);
            }
        }
        // The style string is written once, only after it is complete, so every append must happen
        // above this line.
        writer.vco(ColumnCollection.b("", 7), style.ToString());
        // No polygon is written when WrapPolygon is null or has no points.
        if (format.WrapPolygon != null && format.WrapPolygon.Length > 0)
        {
            string polygon = FormatPolygon(format.WrapPolygon);
            writer.vco(ColumnCollection.b("", 7), polygon);
        }
        if (format.Adjustment.Count > 0)
        {
            string adjustment = FormatIntList(format.Adjustment);
            writer.vco(ColumnCollection.b("", 7), adjustment);
        }
        // Exactly one of two fixed writes happens here, depending on whether the fill type is
        // anything other than NoBackground.
        if (format.FillEfects.Type != BackgroundType.NoBackground)
        {
            writer.vco(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        }
        else
        {
            writer.vco(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        }
        // A gradient takes its first colour, Color1, and a plain colour fill takes FillColor. If
        // the chosen colour is empty, nothing is written, and no other fill types write a colour
        // at all.
        if (format.FillEfects.Type == BackgroundType.Color || format.FillEfects.Type == BackgroundType.Gradient)
        {
            if (format.FillEfects.Type == BackgroundType.Gradient)
                fillColor = format.FillEfects.Gradient.Color1;
            else
                fillColor = format.FillColor;
            if (!fillColor.IsEmpty)
            {
                writer.vco(ColumnCollection.b("", 7), ColumnCollection.b("", 7) + ColorToHex(fillColor));
            }
        }
        if (format.LineColor != Color.Empty)
        {
            writer.vco(ColumnCollection.b("", 7), ColumnCollection.b("", 7) + ColorToHex(format.LineColor));
        }
        // A LineWidth of zero or below writes nothing. A positive width goes through a Replace and
        // then has a further piece appended.
        if (format.LineWidth > 0)
        {
            writer.vco(ColumnCollection.b("", 7), format.LineWidth.ToString().Replace(ColumnCollection.b("", 7), ColumnCollection.b("", 7)) + ColumnCollection.b("", 7));
        }
        // These two writer.vcq calls look up namespaceMap and run only when their flag is false,
        // that is, when the text box is not allowed in a cell or not allowed to overlap.
        if (!format.IsAllowInCell)
        {
            writer.vcq(ColumnCollection.b("", 7), namespaceMap[ColumnCollection.b("", 7)], ColumnCollection.b("", 7));
        }
        if (!format.AllowOverlap)
        {
            writer.vcq(ColumnCollection.b("", 7), namespaceMap[ColumnCollection.b("", 7)], ColumnCollection.b("", 7));
        }
        // When NoLine is set, one fixed write happens and WriteTextBoxFormat is not called.
        // Otherwise WriteTextBoxFormat writes the rest of the format.
        if (format.NoLine)
        {
            writer.vco(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        }
        else
        {
            WriteTextBoxFormat(format);
        }
    }
    /// <summary>
    /// Appends each point's X() and Y() with the same piece after every value except the last Y.
    /// Two points give X0, piece, Y0, piece, X1, piece, Y1, and an empty array gives an empty
    /// string.
    /// </summary>
    private string FormatPolygon(PointValue[] points)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < points.Length; i++)
        {
            if (i + 1 != points.Length)
                result.Append(points[i].X() + ColumnCollection.b("", 2) + points[i].Y() + ColumnCollection.b("", 2));
            else
                result.Append(points[i].X() + ColumnCollection.b("", 2) + points[i].Y());
        }
        return result.ToString();
    }
    /// <summary>
    /// Joins the integers with one piece between neighbours and none after the last, so [3, 7]
    /// becomes 3, piece, 7. An empty list returns an empty string, which the caller avoids by
    /// checking Count first.
    /// </summary>
    private string FormatIntList(List<int> values)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < values.Count; i++)
        {
            if (i + 1 != values.Count)
                result.Append(values[i] + ColumnCollection.b("", 8));
            else
                result.Append(values[i]);
        }
        return result.ToString();
    }
    /// <summary>
    /// TextBoxWrapMode.None has its own case, and every other value reaches the return after the
    /// switch.
    /// </summary>
    private string FormatWrapMode(TextBoxWrapMode wrapMode)
    {
        switch (wrapMode)
        {
            case TextBoxWrapMode.None:
                {
                    return ColumnCollection.b("", 6);
                }
        }
        return ColumnCollection.b("", 6);
    }
    /// <summary>
    /// Handles Top, Center and Bottom. Any other value, None included, falls through to the final
    /// return.
    /// </summary>
    private string FormatVerticalAlignment(ShapeVerticalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeVerticalAlignment.Top:
                return ColumnCollection.b("", 11);
            case ShapeVerticalAlignment.Center:
                return ColumnCollection.b("", 11);
            case ShapeVerticalAlignment.Bottom:
                return ColumnCollection.b("", 11);
        }
        return ColumnCollection.b("", 11);
    }
    /// <summary>
    /// Maps the four named LineBreakClear members, and any undefined value falls back to the return
    /// after the switch.
    /// </summary>
    private string FormatLineBreakClear(LineBreakClear clear)
    {
        switch (clear)
        {
            case LineBreakClear.None:
                {
                    return ColumnCollection.b("", 6);
                }
            case LineBreakClear.Left:
                {
                    return ColumnCollection.b("", 6);
                }
            case LineBreakClear.Right:
                {
                    return ColumnCollection.b("", 6);
                }
            case LineBreakClear.All:
                {
                    return ColumnCollection.b("", 6);
                }
        }
        return ColumnCollection.b("", 6);
    }
    /// <summary>
    /// Covers the seven named origins plus a fallback. WriteTextBoxFormat2 calls it both for
    /// HorizontalOrigin and for RelationWidth, and lower-cases the result only for the
    /// relative-width use.
    /// </summary>
    private string FormatHorizontalOrigin(HorizontalOrigin origin)
    {
        switch (origin)
        {
            case HorizontalOrigin.Page:
                {
                    return ColumnCollection.b("", 19);
                }
            case HorizontalOrigin.Column:
                {
                    return ColumnCollection.b("", 19);
                }
            case HorizontalOrigin.Character:
                {
                    return ColumnCollection.b("", 19);
                }
            case HorizontalOrigin.LeftMarginArea:
                {
                    return ColumnCollection.b("", 19);
                }
            case HorizontalOrigin.RightMarginArea:
                {
                    return ColumnCollection.b("", 19);
                }
            case HorizontalOrigin.InnerMarginArea:
                {
                    return ColumnCollection.b("", 19);
                }
            case HorizontalOrigin.OuterMarginArea:
                {
                    return ColumnCollection.b("", 19);
                }
        }
        return ColumnCollection.b("", 19);
    }
    /// <summary>
    /// Maps the same seven origins to a separate set of strings, with its own fallback for values
    /// outside them.
    /// </summary>
    private string FormatHorizontalOriginName(HorizontalOrigin origin)
    {
        switch (origin)
        {
            case HorizontalOrigin.Page:
                {
                    return ColumnCollection.b("", 13);
                }
            case HorizontalOrigin.Column:
                {
                    return ColumnCollection.b("", 13);
                }
            case HorizontalOrigin.Character:
                {
                    return ColumnCollection.b("", 13);
                }
            case HorizontalOrigin.LeftMarginArea:
                {
                    return ColumnCollection.b("", 13);
                }
            case HorizontalOrigin.RightMarginArea:
                {
                    return ColumnCollection.b("", 13);
                }
            case HorizontalOrigin.InnerMarginArea:
                {
                    return ColumnCollection.b("", 13);
                }
            case HorizontalOrigin.OuterMarginArea:
                {
                    return ColumnCollection.b("", 13);
                }
        }
        return ColumnCollection.b("", 13);
    }
}
