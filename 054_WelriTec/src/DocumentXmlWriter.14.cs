/*
 * Appends the description of one border to a StringBuilder as text pieces: a style entry, a color
 * entry (or a bare name entry when no color is known) and a width entry, each built from the given
 * name joined with BookmarkStart.b results. AppendBorderChange fills style, color and width from a
 * fallback border wherever the main border leaves them unset, while AppendBorder uses only the
 * border's own values. Both skip cleared borders and None-style borders of cells in frame tables,
 * and both scale widths the same way, so the two must be changed together to keep their output
 * consistent.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// A None style, an empty color or a non-positive width each falls back to the matching
    /// property of fallback, so fallback is read whenever the main border leaves one of these
    /// unset.
    /// </summary>
    private void AppendBorderChange(Border border, Border fallback, StringBuilder builder, string name)
    {
        int stringKey = 0;

        // The owner chain Borders, then CellFormat, then TableCell marks a table-cell border, and
        // these type checks keep the cast and the OwnerRow access from running for other owners.
        if (border.OwnerBase is Borders && border.OwnerBase.OwnerBase is CellFormat && border.OwnerBase.OwnerBase.OwnerBase is TableCell)
        {
            TableCell cell = border.OwnerBase.OwnerBase.OwnerBase as TableCell;
            // In a frame table, a cell border with no style of its own writes nothing, and the
            // fallback is never consulted for it.
            if (cell.OwnerRow.OwnerTable != null && cell.OwnerRow.OwnerTable.IsFrame && border.BorderType == BorderStyle.None)
            {
                return;
            }
        }

        // A cleared border writes nothing at all, even when the fallback has values.
        if (border.BorderType == BorderStyle.Cleared)
        {
            return;
        }

        BorderStyle style = border.BorderType == BorderStyle.None ? fallback.BorderType : border.BorderType;
        // The style entry is left out when the resulting style, taken from either border, is None
        // or Cleared.
        if (style != BorderStyle.None && style != BorderStyle.Cleared)
        {
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                GetBorderStyleName(style),
                BookmarkStart.b("", stringKey)
            }));
        }

        Color color = border.Color != Color.Empty ? border.Color : fallback.Color;
        // When neither border has a color, only the name wrapped in BookmarkStart.b results is
        // appended.
        if (color != Color.Empty)
        {
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                ColorToHex(color),
                BookmarkStart.b("", stringKey)
            }));
        }
        else
        {
            builder.Append(BookmarkStart.b("", stringKey) + name + BookmarkStart.b("", stringKey));
        }

        float width = border.LineWidth > 0f ? border.LineWidth : fallback.LineWidth;
        if (width > 0f)
        {
            // Double lines get a wider value: a width of 0.5 or less becomes 1.5, and anything
            // larger is tripled, so 1.0 becomes 3.0 and, after dividing by 0.75, is written as 4.
            if (style == BorderStyle.Double)
            {
                if (width <= 0.5f)
                {
                    width = 1.5f;
                }
                else
                {
                    width *= 3f;
                }
            }
            width /= 0.75f;
            // XmlConvert produces culture-invariant text, so the decimal separator does not depend
            // on the current culture.
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                XmlConvert.ToString(Math.Round((double)width, 2)),
                BookmarkStart.b("", stringKey)
            }));
            // Returning here keeps the output to at most one width entry per border.
            return;
        }

        // A zero width on a border not marked HasNoneStyle still gets a width entry, the constant
        // rounded to 0.67.
        if (width == 0f && !border.HasNoneStyle)
        {
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                XmlConvert.ToString(Math.Round(0.6666666666666666, 2)),
                BookmarkStart.b("", stringKey)
            }));
            return;
        }

        // A negative width from the fallback is divided by 0.75 and rounded, without the
        // double-line adjustment.
        if (width < 0f && !border.HasNoneStyle)
        {
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                XmlConvert.ToString(Math.Round(width / 0.75, 2)),
                BookmarkStart.b("", stringKey)
            }));
        }
    }

    /// <summary>
    /// Produces the same kinds of entries as AppendBorderChange but reads only this border's own
    /// style, color and width, with no fallback, and passes a different key to BookmarkStart.b.
    /// </summary>
    private void AppendBorder(Border border, StringBuilder builder, string name)
    {
        int stringKey = 19;

        if (border.OwnerBase is Borders && border.OwnerBase.OwnerBase is CellFormat && border.OwnerBase.OwnerBase.OwnerBase is TableCell)
        {
            TableCell cell = border.OwnerBase.OwnerBase.OwnerBase as TableCell;
            if (cell.OwnerRow.OwnerTable != null && cell.OwnerRow.OwnerTable.IsFrame && border.BorderType == BorderStyle.None)
            {
                return;
            }
        }

        if (border.BorderType == BorderStyle.Cleared)
        {
            return;
        }

        BorderStyle style = border.BorderType;
        if (style != BorderStyle.None && style != BorderStyle.Cleared)
        {
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                GetBorderStyleName(style),
                BookmarkStart.b("", stringKey)
            }));
        }

        Color color = border.Color;
        if (color != Color.Empty)
        {
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                ColorToHex(color),
                BookmarkStart.b("", stringKey)
            }));
        }
        else
        {
            builder.Append(BookmarkStart.b("", stringKey) + name + BookmarkStart.b("", stringKey));
        }

        // Non-positive widths are treated as zero, so a border with no width that is not
        // HasNoneStyle gets the 0.67 default below.
        float width = border.LineWidth > 0f ? border.LineWidth : 0f;
        if (width > 0f)
        {
            if (style == BorderStyle.Double)
            {
                if (width <= 0.5f)
                {
                    width = 1.5f;
                }
                else
                {
                    width *= 3f;
                }
            }
            // For a single line of width 1.5, this division gives 2, which is the value written.
            width /= 0.75f;
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                XmlConvert.ToString(Math.Round((double)width, 2)),
                BookmarkStart.b("", stringKey)
            }));
            return;
        }

        if (width == 0f && !border.HasNoneStyle)
        {
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                XmlConvert.ToString(Math.Round(0.6666666666666666, 2)),
                BookmarkStart.b("", stringKey)
            }));
            return;
        }

        if (width < 0f && !border.HasNoneStyle)
        {
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                name,
                BookmarkStart.b("", stringKey),
                XmlConvert.ToString(Math.Round(width / 0.75, 2)),
                BookmarkStart.b("", stringKey)
            }));
        }
    }
}
