/*
 * Serializes cell, row and table formatting into nested writer output. Each block is opened by a
 * vcr call with a name looked up in namespaceMap and closed by a parameterless vcq call, so the
 * calls must stay balanced. WriteRunProperties and WriteTableProperties each open an outer block
 * and add optional child blocks guarded by HasValue checks on numeric keys. Before closing, they
 * hand texture and colours to WriteBorderProperties or WriteCellProperties.
 * WriteParagraphProperties follows the same guarded pattern for row flags, spacing and alignment,
 * and WriteLatentStyles copies stored latent style data from one of two sources.
 */
using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes the outer block for an ExtendedCellFormat and its children in a fixed order: borders,
    /// texture and colours, a marker when Wrap is false, paddings, then vertical alignment. Every
    /// child opened here is closed before the final vcq.
    /// </summary>
    private void WriteRunProperties(ExtendedCellFormat format)
    {
        writer.vcr(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
        // Borders are written only when they differ from the default and key 1 has a value, so a
        // format that sets key 1 to default borders writes nothing.
        if (!format.Borders.IsDefault && format.HasValue(1))
        {
            writer.vcr(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            // The 8 is passed through to WriteBorders unchanged; WriteTableProperties passes the
            // same value.
            WriteBorders(format.Borders, 8);
            writer.vcq();
        }
        WriteBorderProperties(format);
        // An empty block is written only when wrapping is off, so the default case of Wrap true
        // adds no output.
        if (!format.Wrap)
        {
            writer.vcr(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.vcq();
        }
        // Paddings here are guarded by key 2, while WriteTableProperties guards its paddings with
        // key 3.
        if (!format.Paddings.IsDefault && format.HasValue(2))
        {
            writer.vcr(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            WritePaddings(format.Paddings);
            writer.vcq();
        }
        // Vertical alignment is written unconditionally, still inside the outer block.
        WriteVerticalAlignment(format.VerticalAlignment);
        writer.vcq();
    }

    /// <summary>
    /// Row flags are written as empty child blocks whose presence records the flag: one each for
    /// IsHeader and IsHidden when true, and one for IsBreakAcrossPages when false.
    /// </summary>
    private void WriteParagraphProperties(WelriTec.Formatting.RowFormat format)
    {
        writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
        if (format.IsHeader)
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            writer.vcq();
        }
        if (format.IsHidden)
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            writer.vcq();
        }
        if (!format.IsBreakAcrossPages)
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            writer.vcq();
        }
        // Key 4290 gates cell spacing, which is scaled by 20 before rounding. For example, a
        // CellSpacingEx of 1.5 becomes 30 and is followed by a second fixed value.
        if (format.HasValue(4290))
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            writer.vcq(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ToRoundedString(format.CellSpacingEx * 20f));
            writer.vcq(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ColumnCollection.b("", 15));
            writer.vcq();
        }
        if (format.HasValue(4010))
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            // Center and Right each have their own branch, and every other RowAlignment value
            // falls to default, so exactly one vcp call is made per alignment block.
            switch (format.HorizontalAlignment)
            {
                case RowAlignment.Center:
                    writer.vcp(ColumnCollection.b("", 15), ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ColumnCollection.b("", 15));
                    break;

                case RowAlignment.Right:
                    writer.vcp(ColumnCollection.b("", 15), ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ColumnCollection.b("", 15));
                    break;
                default:
                    writer.vcp(ColumnCollection.b("", 15), ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ColumnCollection.b("", 15));
                    break;
            }
            writer.vcq();
        }
        writer.vcq();
    }

    /// <summary>
    /// Builds the table-level block for a row format. It writes band sizes only for TableStyle2
    /// owners, then alignment, cell spacing, left indent, borders and paddings, each guarded by its
    /// own key. Texture and colours are added last through WriteCellProperties, inside the same
    /// outer block.
    /// </summary>
    private void WriteTableProperties(WelriTec.Formatting.RowFormat format)
    {
        writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
        // Band sizes are written as plain ToString integers only when the owner is a TableStyle2;
        // other owners skip keys 4500 and 4510 even if they are set.
        if (format.OwnerBase is TableStyle2)
        {
            if (format.HasValue(4500))
            {
                writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
                writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], format.GetRowBandSize().ToString());
                writer.vcq();
            }
            if (format.HasValue(4510))
            {
                writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
                writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], format.GetColumnBandSize().ToString());
                writer.vcq();
            }
        }
        if (format.HasValue(4010))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            switch (format.HorizontalAlignment)
            {
                case RowAlignment.Center:
                    writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    break;

                case RowAlignment.Right:
                    writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    break;
                default:
                    writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    break;
            }
            writer.vcq();
        }
        if (format.HasValue(4290))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            writer.vcq(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ToRoundedString(format.CellSpacingEx * 20f));
            writer.vcq(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
            writer.vcq();
        }
        // Left indent uses the same scaling as cell spacing, so a LeftIndent of 18 is written as
        // 360.
        if (format.HasValue(4340))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            writer.vcq(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ToRoundedString(format.LeftIndent * 20f));
            writer.vcq(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
            writer.vcq();
        }
        if (!format.Borders.IsDefault && format.HasValue(1))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            WriteBorders(format.Borders, 8);
            writer.vcq();
        }
        if (!format.Paddings.IsDefault && format.HasValue(3))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            WritePaddings(format.Paddings);
            writer.vcq();
        }
        WriteCellProperties(format);
        writer.vcq();
    }

    /// <summary>
    /// Writes a texture and colour block when any of keys 3, 4 or 5 has a value. The texture name
    /// always goes first, and each colour is then written as hex via ColorToHex. When a colour is
    /// Color.Empty, a fixed fallback is written only if HasKey reports the matching key (4 for
    /// foreground, 3 for background); otherwise that colour is omitted.
    /// </summary>
    private void WriteBorderProperties(ExtendedCellFormat format)
    {
        string str;
        if (format.HasValue(3) || format.HasValue(4) || format.HasValue(5))
        {
            writer.vcr(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)]);
            str = GetTextureName(format.Texture);
            writer.vcp(ColumnCollection.b("", 2), ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], str);
            if (format.ForegroundColor == Color.Empty)
            {
                if (format.HasKey(4))
                {
                    writer.vcq(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], ColumnCollection.b("", 2));
                }
            }
            else
            {
                writer.vcq(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], ColorToHex(format.ForegroundColor));
            }
            if (format.BackgroundColor == Color.Empty)
            {
                if (format.HasKey(3))
                {
                    writer.vcq(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], ColumnCollection.b("", 2));
                }
            }
            else
            {
                writer.vcq(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], ColorToHex(format.BackgroundColor));
            }
            writer.vcq();
        }
    }

    /// <summary>
    /// Mirrors WriteBorderProperties for row formats using keys 108, 110 and 111. For the
    /// Color.Empty fallback, key 111 is paired with ForeColor and key 108 with BackColor.
    /// </summary>
    private void WriteCellProperties(WelriTec.Formatting.RowFormat format)
    {
        string str;
        if (format.HasValue(108) || format.HasValue(111) || format.HasValue(110))
        {
            writer.vcr(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)]);
            str = GetTextureName(format.TextureStyle);
            writer.vcp(ColumnCollection.b("", 1), ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], str);
            if (format.ForeColor == Color.Empty)
            {
                if (format.HasKey(111))
                {
                    writer.vcq(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], ColumnCollection.b("", 1));
                }
            }
            else
            {
                writer.vcq(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], ColorToHex(format.ForeColor));
            }
            if (format.BackColor == Color.Empty)
            {
                if (format.HasKey(108))
                {
                    writer.vcq(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], ColumnCollection.b("", 1));
                }
            }
            else
            {
                writer.vcq(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], ColorToHex(format.BackColor));
            }
            writer.vcq();
        }
    }

    /// <summary>
    /// LatentStyles takes precedence and writes itself to the target returned by vco.
    /// LatentStyles2010 is used only when the first is null, and when both are null nothing is
    /// written.
    /// </summary>
    private void WriteLatentStyles()
    {
        if (adit.LatentStyles != null)
        {
            adit.LatentStyles.WriteTo(writer.vco());
        }
        else if (adit.LatentStyles2010 != null)
        {
            this.WriteStreamContent(adit.LatentStyles2010);
        }
    }
}
