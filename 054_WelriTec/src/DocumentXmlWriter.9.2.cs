/*
 * Appends border markup to a StringBuilder, one self-closing element per attribute, with the side
 * text inserted into each element. The first overload falls back to a default border for style,
 * color and width when the border's own values are unset; the second uses only the border's own
 * values. Both skip cleared borders, and None borders on cells of frame tables. Widths get a
 * Double-line adjustment, are divided by 0.75 and are rounded to two decimals.
 */
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using System;
using System.Drawing;
using System.Text;
using System.Xml;

internal partial class DocumentXmlWriter {
    /// <summary>
    /// Style, color and width each come from defaultBorder when the border's value is None,
    /// Color.Empty or not positive.
    /// </summary>
    private void AppendBorderMarkup(Border border, Border defaultBorder, StringBuilder builder, string side)
    {
        // Walks three owner levels to find a table cell; a None border on a cell of a frame table
        // yields no markup.
        if (border.OwnerBase is Borders && border.OwnerBase.OwnerBase is CellFormat
            && border.OwnerBase.OwnerBase.OwnerBase is TableCell)
        {
            if ((border.OwnerBase.OwnerBase.OwnerBase as TableCell).OwnerRow.OwnerTable != null
                && (border.OwnerBase.OwnerBase.OwnerBase as TableCell).OwnerRow.OwnerTable.IsFrame
                && border.BorderType == BorderStyle.None)
            {
                return;
            }
        }

        // A cleared border writes nothing, even if the default has values.
        if (border.BorderType == BorderStyle.Cleared) return;

        BorderStyle style = border.BorderType;
        if (style == BorderStyle.None)
        {
            style = defaultBorder.BorderType;
        }

        // When both the border and the default are None, no style element is written.
        if (style != BorderStyle.None && style != BorderStyle.Cleared)
        {
            builder.Append("<w:top " + side + "=\"" + BorderStyleToName(style) + "\"/>");
        }

        Color color = border.Color;
        if (color == Color.Empty)
        {
            color = defaultBorder.Color;
        }

        // A color element is always written; with no color from either border its value is "none".
        if (color != Color.Empty)
        {
            builder.Append("<w:top " + side + "=\"" + ColorToHex(color) + "\"/>");
        }
        else
        {
            builder.Append("<w:top " + side + "=\"none\"/>");
        }

        // The border's own width wins only when positive, so a default width of zero or below can
        // still apply.
        float width = border.LineWidth > 0f ? border.LineWidth : defaultBorder.LineWidth;

        if (width > 0f)
        {
            // Thin double lines become 1.5 and others are tripled, e.g. 0.4 gives 1.5/0.75 = 2,
            // and 2 gives 6/0.75 = 8.
            if (style == BorderStyle.Double && width <= 0.5f)
            {
                width = 1.5f;
            }
            else if (style == BorderStyle.Double && width > 0.5f)
            {
                width *= 3f;
            }

            width /= 0.75f;
            builder.Append("<w:top " + side + " w:sz=\"" + XmlConvert.ToString(Math.Round((double)width, 2)) + "\"/>");
            return;
        }

        // An unsized border not flagged HasNoneStyle gets a fixed size of 2/3, written as 0.67.
        if (width == 0f && !border.HasNoneStyle)
        {
            builder.Append("<w:top " + side + " w:sz=\"" + XmlConvert.ToString(Math.Round(2.0 / 3.0, 2)) + "\"/>");
            return;
        }

        // Only a negative default width reaches this step; it is scaled without the Double
        // adjustment.
        if (width < 0f && !border.HasNoneStyle)
        {
            builder.Append("<w:top " + side + " w:sz=\"" + XmlConvert.ToString(Math.Round(width / 0.75, 2)) + "\"/>");
        }
    }

    /// <summary>
    /// Same steps as the overload above, without any default fallback.
    /// </summary>
    private void AppendBorderMarkup(Border border, StringBuilder builder, string side)
    {
        if (border.OwnerBase is Borders && border.OwnerBase.OwnerBase is CellFormat
            && border.OwnerBase.OwnerBase.OwnerBase is TableCell)
        {
            if ((border.OwnerBase.OwnerBase.OwnerBase as TableCell).OwnerRow.OwnerTable != null
                && (border.OwnerBase.OwnerBase.OwnerBase as TableCell).OwnerRow.OwnerTable.IsFrame
                && border.BorderType == BorderStyle.None)
            {
                return;
            }
        }

        if (border.BorderType == BorderStyle.Cleared) return;

        BorderStyle style = border.BorderType;

        if (style != BorderStyle.None && style != BorderStyle.Cleared)
        {
            builder.Append("<w:bottom " + side + "=\"" + BorderStyleToName(style) + "\"/>");
        }

        Color color = border.Color;

        if (color != Color.Empty)
        {
            builder.Append("<w:bottom " + side + "=\"" + ColorToHex(color) + "\"/>");
        }
        else
        {
            builder.Append("<w:bottom " + side + "=\"none\"/>");
        }

        // A non-positive width is taken as zero, which routes it to the fixed 0.67 size below.
        float width = border.LineWidth > 0f ? border.LineWidth : 0f;

        if (width > 0f)
        {
            // Single 1.5 gives 2; double 0.5 gives 1.5/0.75 = 2.
            if (style == BorderStyle.Double && width <= 0.5f)
            {
                width = 1.5f;
            }
            else if (style == BorderStyle.Double && width > 0.5f)
            {
                width *= 3f;
            }

            width /= 0.75f;
            builder.Append("<w:bottom " + side + " w:sz=\"" + XmlConvert.ToString(Math.Round((double)width, 2)) + "\"/>");
            return;
        }

        if (width == 0f && !border.HasNoneStyle)
        {
            builder.Append("<w:bottom " + side + " w:sz=\"" + XmlConvert.ToString(Math.Round(2.0 / 3.0, 2)) + "\"/>");
            return;
        }

        if (width < 0f && !border.HasNoneStyle)
        {
            builder.Append("<w:bottom " + side + " w:sz=\"" + XmlConvert.ToString(Math.Round(width / 0.75, 2)) + "\"/>");
        }
    }
}
