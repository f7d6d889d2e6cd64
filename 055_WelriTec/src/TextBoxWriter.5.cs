/*
 * WriteTextBox turns a TextBoxFormat into output through xmlWriter. It first builds one style
 * attribute value in a StringBuilder from position, size, stacking order, origins, alignments,
 * percentages, text anchor, rotation, wrap mode and any extra docx style strings. It then writes
 * further attributes for the wrap polygon, adjustments, fill, line color and width, and the cell
 * and overlap flags. Finally it either writes a no-line attribute or hands off to
 * WriteTextBoxFormat. The Format helpers map enum values to strings and join point or integer
 * lists. Only attributes are written here, so the caller must already have the target element
 * started.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// TextBox writer implementation.
/// </summary>
internal partial class TextBoxWriter : IDisposable
{
    /// <summary>
    /// Writes the shape.
    /// </summary>
    /// <param name="globalProps">The shape props.</param>
    private void WriteTextBox(TextBoxFormat globalProps)
    {
        // Stays Empty unless the fill type is Gradient or Color; the later comparison with
        // Color.Empty then chooses which fill attribute form is written.
        Color clr = System.Drawing.Color.Empty;

        // These four strings stay empty when their property holds its default (Column, Paragraph,
        // None, None), and the Length checks below skip empty ones, so default values add no style
        // segment.
        string type = string.Empty;
        string align = string.Empty;
        string verticalType = string.Empty;
        string style = string.Empty;

        // Collects the whole style value, which is written once as a single attribute after every
        // segment has been appended.
        StringBuilder stBuilder = new StringBuilder();

        if (globalProps.HorizontalOrigin != HorizontalOrigin.Column)
            type = FormatHorizontalOrigin(globalProps.HorizontalOrigin);

        if (globalProps.VerticalOrigin != VerticalOrigin.Paragraph)
            verticalType = FormatVerticalOrigin(globalProps.VerticalOrigin);

        // Uses the lowercased enum member name directly rather than a mapping helper.
        if (globalProps.HorizontalAlignment != ShapeHorizontalAlignment.None)
            align = globalProps.HorizontalAlignment.ToString().ToLower();

        // For example, ShapeVerticalAlignment.Center becomes "center".
        if (globalProps.VerticalAlignment != ShapeVerticalAlignment.None)
            style = globalProps.VerticalAlignment.ToString().ToLower();

        // This leading segment is added only when the shape is not inline.
        if (globalProps.TextWrappingStyle != TextWrappingStyle.Inline)
            stBuilder.Append("");

        // Position and size are always appended, in the fixed order horizontal position, vertical
        // position, width, height, each converted with the current-culture ToString and then
        // passed through Replace.
        stBuilder.Append("");
        stBuilder.Append(globalProps.HorizontalPosition.ToString().Replace("", ""));
        stBuilder.Append("");
        stBuilder.Append(globalProps.VerticalPosition.ToString().Replace("", ""));
        stBuilder.Append("");
        stBuilder.Append(globalProps.Width.ToString().Replace("", ""));
        stBuilder.Append("");
        stBuilder.Append(globalProps.Height.ToString().Replace("", ""));
        stBuilder.Append("");

        // A nonzero OrderIndex takes precedence and is written with its value; IsBelowText is
        // looked at only when OrderIndex is 0, so OrderIndex 3 with IsBelowText true writes only
        // the 3.
        if (globalProps.OrderIndex != 0)
            stBuilder.Append("" + globalProps.OrderIndex.ToString() + "");
        else
            if (globalProps.IsBelowText)
                stBuilder.Append("");

        if (type.Length != 0)
        {
            stBuilder.Append("");
            stBuilder.Append(type);
        }

        if (verticalType.Length != 0)
        {
            stBuilder.Append("");
            stBuilder.Append(verticalType);
        }

        if (align.Length != 0)
        {
            stBuilder.Append("");
            stBuilder.Append(align);
        }

        if (style.Length != 0)
        {
            stBuilder.Append("");
            stBuilder.Append(style);
        }

        // float.MinValue marks an unset percentage. The value is multiplied by 10 before
        // appending, so 25.5 is written as 255, formatted by the current culture.
        if (globalProps.LeftPercent != float.MinValue)
        {
            stBuilder.Append("");
            stBuilder.Append(globalProps.LeftPercent * 10);
        }

        if (globalProps.TopPercent != float.MinValue)
        {
            stBuilder.Append("");
            stBuilder.Append(globalProps.TopPercent * 10);
        }

        // TextAnchor goes through FormatVerticalAlignment, unlike VerticalAlignment, which uses
        // the lowercased member name.
        if (globalProps.TextAnchor != ShapeVerticalAlignment.None)
        {
            stBuilder.Append("");
            stBuilder.Append(FormatVerticalAlignment(globalProps.TextAnchor));
        }

        // A rotation of 0 is omitted; invariant culture keeps a dot decimal separator in every
        // locale, so 12.5 is written as "12.5".
        if (globalProps.Rotation != 0f)
        {
            stBuilder.Append("");
            stBuilder.Append(globalProps.Rotation.ToString(CultureInfo.InvariantCulture));
        }

        // The wrap mode segment is always present and is the last fixed segment before the docx
        // strings.
        stBuilder.Append("");
        stBuilder.Append(FormatTextBoxWrapMode(globalProps.TextBoxWrapMode));

        // Each extra docx style string is appended in enumeration order, with the same prefix
        // literal, only when HasDocxProps is set.
        if (globalProps.HasDocxProps)
        {
            foreach (string docxProps in globalProps.DocxStyleProps)
                stBuilder.Append("" + docxProps);
        }

        xmlWriter.WriteAttributeString("", stBuilder.ToString());

        // WrapPolygon is null-checked and must be non-empty, while Adjustment is only
        // count-checked, so Adjustment must never be null here.
        if (globalProps.WrapPolygon != null && globalProps.WrapPolygon.Count > 0)
        {
            string polygon = FormatIntList(globalProps.WrapPolygon);
            xmlWriter.WriteAttributeString("", polygon);
        }

        if (globalProps.Adjustment.Count > 0)
        {
            string adjustment = FormatIntList(globalProps.Adjustment);
            xmlWriter.WriteAttributeString("", adjustment);
        }

        // A gradient fill uses its first color (Color1) and a solid fill uses FillColor. An Empty
        // color writes the alternate attribute form, NoBackground writes its own attribute, and
        // any other background type writes no fill attribute.
        if (globalProps.FillEfects.Type == BackgroundType.Gradient || globalProps.FillEfects.Type == BackgroundType.Color)
        {
            if (globalProps.FillEfects.Type == BackgroundType.Gradient)
                clr = globalProps.FillEfects.Gradient.Color1;
            else
                clr = globalProps.FillColor;

            if (clr != Color.Empty)
                xmlWriter.WriteAttributeString("", "" + ColorToHexString(clr));
            else
                xmlWriter.WriteAttributeString("", "");
        }
        else
            if (globalProps.FillEfects.Type == BackgroundType.NoBackground)
                xmlWriter.WriteAttributeString("", "");

        // Line color is written only when it is set, and line width only when it is positive.
        if (globalProps.LineColor != Color.Empty)
            xmlWriter.WriteAttributeString("", "" + ColorToHexString(globalProps.LineColor));

        if (globalProps.LineWidth > 0)
            xmlWriter.WriteAttributeString("", globalProps.LineWidth.ToString().Replace("", "") + "");

        // These attributes are written only when the flag is false, so a true IsAllowInCell or
        // AllowOverlap leaves them absent.
        if (!globalProps.IsAllowInCell)
            xmlWriter.WriteAttributeString("", "", "");

        if (!globalProps.AllowOverlap)
            xmlWriter.WriteAttributeString("", "", "");

        // When NoLine is set, WriteTextBoxFormat is skipped entirely; otherwise it writes the
        // remaining formatting after these attributes.
        if (globalProps.NoLine)
            xmlWriter.WriteAttributeString("", "");
        else
            WriteTextBoxFormat(globalProps);
    }

    /// <summary>
    /// Writes all points.
    /// </summary>
    /// <param name="listPoints">The list points.</param>
    /// <returns>System.String.</returns>
    private string FormatIntList(List<PointF> listPoints)
    {
        // Writes each point as X then Y, with a separator after every point except the last,
        // detected by i + 1 == count. For three points, separators follow the first two, and an
        // empty list appends nothing.
        StringBuilder sb = new StringBuilder();
        int i = 0;
        int count = listPoints.Count;
        while (i < count)
        {
            if (i + 1 == count)
            {
                // X and Y are concatenated using current-culture float formatting.
                sb.Append(listPoints[i].X + "" + listPoints[i].Y);
            }
            else
            {
                sb.Append(listPoints[i].X + "" + listPoints[i].Y + "");
            }
            i++;
        }
        return sb.ToString();
    }

    /// <summary>
    /// Gets the type string.
    /// </summary>
    /// <param name="listPositions">The list positions.</param>
    /// <returns>System.String.</returns>
    private string FormatIntList(List<int> listPositions)
    {
        // Same joining rule as the point overload, applied to whole numbers such as the adjustment
        // values.
        StringBuilder sb = new StringBuilder();
        int i = 0;
        int count = listPositions.Count;
        while (i < count)
        {
            if (i + 1 == count)
            {
                sb.Append(listPositions[i]);
            }
            else
            {
                sb.Append(listPositions[i] + "");
            }
            i++;
        }
        return sb.ToString();
    }

    /// <summary>
    /// Gets the type string.
    /// </summary>
    /// <param name="wrapMode">The wrap mode.</param>
    /// <returns>System.String.</returns>
    private string FormatTextBoxWrapMode(TextBoxWrapMode wrapMode)
    {
        // Only None has its own case; every other mode reaches the final return.
        switch (wrapMode)
        {
            case TextBoxWrapMode.None:
                return "";
        }
        return "";
    }

    /// <summary>
    /// Gets the type string.
    /// </summary>
    /// <param name="verticalAlignment">The vertical alignment.</param>
    /// <returns>System.String.</returns>
    private string FormatVerticalAlignment(ShapeVerticalAlignment verticalAlignment)
    {
        // Top breaks out to the final return, which it shares with None and any unlisted value;
        // Center and Bottom return from their own cases.
        switch (verticalAlignment)
        {
            case ShapeVerticalAlignment.Top:
                break;

            case ShapeVerticalAlignment.Center:
                return "";

            case ShapeVerticalAlignment.Bottom:
                return "";
        }
        return "";
    }

    /// <summary>
    /// Gets the type string.
    /// </summary>
    /// <param name="HorizAlignment">The horizontal alignment.</param>
    /// <returns>System.String.</returns>
    private string FormatHorizontalOrigin(HorizontalOrigin HorizAlignment)
    {
        // WriteTextBox never passes Column here, because it skips that origin, so the Column case
        // is reached only by other callers.
        switch (HorizAlignment)
        {
            case HorizontalOrigin.Character:
                return "";

            case HorizontalOrigin.Column:
                return "";

            case HorizontalOrigin.InnerMarginArea:
                return "";

            case HorizontalOrigin.LeftMarginArea:
                return "";

            case HorizontalOrigin.OuterMarginArea:
                return "";

            case HorizontalOrigin.Page:
                return "";

            case HorizontalOrigin.RightMarginArea:
                return "";
        }
        return "";
    }

    /// <summary>
    /// Gets the type string.
    /// </summary>
    /// <param name="VertAlignment">The vertical alignment.</param>
    /// <returns>System.String.</returns>
    private string FormatVerticalOrigin(VerticalOrigin VertAlignment)
    {
        // As with Column above, WriteTextBox never passes Paragraph here, because it skips that
        // origin before calling.
        switch (VertAlignment)
        {
            case VerticalOrigin.Page:
                return "";

            case VerticalOrigin.Paragraph:
                return "";

            case VerticalOrigin.BottomMarginArea:
                return "";

            case VerticalOrigin.Line:
                return "";

            case VerticalOrigin.InnerMarginArea:
                return "";

            case VerticalOrigin.OuterMarginArea:
                return "";

            case VerticalOrigin.TopMarginArea:
                return "";
        }
        return "";
    }

    /// <summary>
    /// Gets the type string.
    /// </summary>
    /// <param name="strType">Type of the string.</param>
    /// <returns>System.String.</returns>
    private string FormatTextWrappingStyle(TextWrappingStyle strType)
    {
        // Maps the four listed wrapping styles; any other value falls through to the final return.
        switch (strType)
        {
            case TextWrappingStyle.Inline:
                return "";

            case TextWrappingStyle.Through:
                return "";

            case TextWrappingStyle.Tight:
                return "";

            case TextWrappingStyle.TopAndBottom:
                return "";
        }
        return "";
    }
}
