/*
 * Serializes a table's row-level formatting as WordprocessingML table-property markup, and decides
 * whether a conditional table style part applies to a given row. WriteRowFormat drives the output:
 * with a table it wraps everything in a tblPr element, and with a null table it writes only the
 * inner properties, which is how earlier revision snapshots are nested inside change elements.
 * Each helper pairs a writer.vcr call with a parameterless writer.vcq, so the order of calls
 * decides how elements nest. Lengths are stored in points and written as dxa, i.e. multiplied by
 * 20.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Column-based codes (first, last, odd or even banding) win as soon as the matching table flag
    /// is on, whatever the row index. Row 0 then returns directly, so a one-row table never reaches
    /// the last-row check. For example, with three rows, i = 2 matches the last-row test only if
    /// LastRowFirstCell is present and both last-row and first-column flags are set.
    /// </summary>
    private bool ShouldApplyConditionalStyle(IStyle iStyle, int i, WelriTec.Table table)
    {
        ConditionalFormatSource source = iStyle as ConditionalFormatSource;
        if (source.jwj().ContainsKey(ConditionalFormattingCode.FirstColumn))
        {
            if (table.ApplyStyleForFirstColumn)
                return true;
        }
        if (source.jwj().ContainsKey(ConditionalFormattingCode.LastColumn))
        {
            if (table.ApplyStyleForLastColumn)
                return true;
        }
        if (source.jwj().ContainsKey(ConditionalFormattingCode.OddColumnBanding))
        {
            if (table.ApplyStyleForBandedColumns)
                return true;
        }
        if (source.jwj().ContainsKey(ConditionalFormattingCode.EvenColumnBanding))
        {
            if (table.ApplyStyleForBandedColumns)
                return true;
        }
        if (i == 0)
        {
            return source.jwj().ContainsKey(ConditionalFormattingCode.FirstRowFirstCell) && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn;
        }
        if (i == table.Rows.Count - 1 && source.jwj().ContainsKey(ConditionalFormattingCode.LastRowFirstCell) && table.ApplyStyleForLastRow)
        {
            return table.ApplyStyleForFirstColumn;
        }
        return false;
    }
    /// <summary>
    /// Called recursively with a null table to write revision snapshots, so all tblPr-only output
    /// sits inside the table checks.
    /// </summary>
    private void WriteRowFormat(RowFormat format, WelriTec.Table table)
    {
        if (table != null)
        {
            writer.vcr("tblPr", namespaceMap["tblPr"]);
            WriteRowStyle(format);
            WriteTableLook(table);
            WriteTableTitle(table);
            WriteTableDescription(table);
            // Positioning is written only for tables that wrap text.
            if (format.WrapTextAround)
            {
                WriteTablePositioning(format.Positioning);
            }
            WriteTableWidth(table);
            WriteRowFormat(format);
        }
        WriteCellSpacing(format);
        WriteIndent(format);
        if (!format.Borders.IsDefault || format.Borders.NoBorder)
        {
            WriteBorders(format);
        }
        WriteShading(format);
        WriteTableWidth(format, table);
        WriteCellPadding(format);
        if (table != null)
        {
            // Stored NodeArray nodes are copied verbatim into the underlying writer; the 2010 node
            // list is handled through MatchHeaderKey.
            if (table.DocxTableFormat.NodeArray.Count > 0)
            {
                for (int i = 0; i < table.DocxTableFormat.NodeArray.Count; i++)
                {
                    table.DocxTableFormat.NodeArray[i].WriteTo(writer.vco());
                }
            }
            else if (table.DocxTableFormat.NodeArray2010.Count > 0)
            {
                for (int i = 0; i < table.DocxTableFormat.NodeArray2010.Count; i++)
                {
                    MatchHeaderKey(table.DocxTableFormat.NodeArray2010[i]);
                }
            }
            if (table.DocxTableFormat.NodeArray2010.Count > 0)
            {
                for (int i = 0; i < table.DocxTableFormat.NodeArray2010.Count; i++)
                {
                    MatchHeaderKey(table.DocxTableFormat.NodeArray2010[i]);
                }
            }
        }
        WriteXmlProperties(format);
        // Writes the row's earlier formatting inside tblPrExChange; passing null keeps the
        // snapshot from opening its own tblPr.
        if (format.OwnerRow != null && format.OwnerRow.bqv != null)
        {
            WriteEmptyRevision("tblPrExChange");
            WriteRowFormat(format.OwnerRow.TrackRowFormat, null);
            writer.vcq();
        }
        // isNestedTableWrite stops the snapshot written here from emitting another tblPrChange
        // when it recurses, and is cleared afterwards so later rows can write theirs.
        if (format.OwnerBase != null && format.OwnerBase is WelriTec.Table
            && (format.OwnerBase as WelriTec.Table).bfz != null && !isNestedTableWrite)
        {
            isNestedTableWrite = true;
            WriteEmptyRevision("tblPrChange");
            WriteRowFormat((format.OwnerBase as WelriTec.Table).TrackTblFormat.Format, null);
            writer.vcq();
            isNestedTableWrite = false;
        }
        WriteRevisionMark(format);
        // Closes the tblPr opened at the start; skipping it would leave the element unbalanced.
        if (table != null)
        {
            writer.vcq();
        }
    }
    /// <summary>
    /// Writes nothing when the title is null or empty.
    /// </summary>
    private void WriteTableTitle(WelriTec.Table table)
    {
        if (!string.IsNullOrEmpty(table.Title))
        {
            writer.vcr("tblStylePr", namespaceMap["tblStylePr"]);
            writer.vcp("type", "type", namespaceMap["type"], table.Title);
            writer.vcq();
        }
    }
    /// <summary>
    /// An empty description produces no element at all.
    /// </summary>
    private void WriteTableDescription(Table table)
    {
        if (string.IsNullOrEmpty(table.TableDescription))
            return;
        writer.vcr("tblDescription", namespaceMap["tblDescription"]);
        writer.vcp("val", "val", namespaceMap["val"], table.TableDescription);
        writer.vcq();
    }
    /// <summary>
    /// A deleted or inserted owner table, and then a deleted or inserted owner row, each add an
    /// empty tblPrExChange element; both can fire for the same format.
    /// </summary>
    private void WriteRevisionMark(RowFormat rowFormat)
    {
        if (rowFormat.OwnerRow != null && rowFormat.OwnerRow.OwnerTable != null)
        {
            Table table = rowFormat.OwnerRow.OwnerTable;
            if (table.IsDeleteRevision)
            {
                WriteEmptyRevision("tblPrExChange");
                writer.vcq();
            }
            else if (table.IsInsertRevision)
            {
                WriteEmptyRevision("tblPrExChange");
                writer.vcq();
            }
        }
        if (rowFormat.OwnerBase is TableRow)
        {
            WelriTec.TableRow row = (rowFormat.OwnerBase as TableRow);
            if (row.IsDeleteRevision)
            {
                WriteEmptyRevision("tblPrExChange");
                writer.vcq();
            }
            else if (row.IsInsertRevision)
            {
                WriteEmptyRevision("tblPrExChange");
                writer.vcq();
            }
        }
    }
    /// <summary>
    /// Skipped only when the paddings are default and value 3 is unset; otherwise tblCellMar is
    /// written, possibly with no sides in it.
    /// </summary>
    private void WriteCellPadding(RowFormat format)
    {
        if (format.Paddings.IsDefault && !format.HasValue(3))
            return;
        writer.vcr("tblCellMar", namespaceMap["tblCellMar"]);
        WritePaddings(format.Paddings);
        writer.vcq();
    }
    /// <summary>
    /// Each side is written only when its key is present and the value is non-negative, in top,
    /// left, bottom, right order; e.g. Top 5.4 gives w="108" type="dxa".
    /// </summary>
    private void WritePaddings(Paddings paddings)
    {
        if (paddings.HasKey(2))
        {
            if (paddings.Top >= 0)
            {
                writer.vcr("top", namespaceMap["top"]);
                writer.vcq("w", namespaceMap["w"], ToRoundedString(paddings.Top * 20));
                writer.vcq("type", namespaceMap["type"], "dxa");
                writer.vcq();
            }
        }
        if (paddings.HasKey(1))
        {
            if (paddings.Left >= 0)
            {
                writer.vcr("left", namespaceMap["left"]);
                writer.vcq("w", namespaceMap["w"], ToRoundedString(paddings.Left * 20));
                writer.vcq("type", namespaceMap["type"], "dxa");
                writer.vcq();
            }
        }
        if (paddings.HasKey(3))
        {
            if (paddings.Bottom >= 0)
            {
                writer.vcr("bottom", namespaceMap["bottom"]);
                writer.vcq("w", namespaceMap["w"], ToRoundedString(paddings.Bottom * 20));
                writer.vcq("type", namespaceMap["type"], "dxa");
                writer.vcq();
            }
        }
        if (paddings.HasKey(4))
        {
            if (paddings.Right >= 0)
            {
                writer.vcr("right", namespaceMap["right"]);
                writer.vcq("w", namespaceMap["w"], ToRoundedString(paddings.Right * 20));
                writer.vcq("type", namespaceMap["type"], "dxa");
                writer.vcq();
            }
        }
    }
    /// <summary>
    /// For a table without a DocxTableFormat whose preferred width is a percentage, aewp is called
    /// on the width before any layout output.
    /// </summary>
    private void WriteTableWidth(RowFormat format, Table table)
    {
        if (table != null && !table.DocxTableFormat.HasFormat)
        {
            if (table.PreferredTableWidth.aewr() == FtsWidth.Percentage)
            {
                table.PreferredTableWidth.aewp();
            }
        }
        // Only fixed layout is written; other layout types produce no tblLayout.
        if (format.LayoutType == LayoutType.Fixed)
        {
            writer.vcr("tblLayout", namespaceMap["tblLayout"]);
            writer.vcq("type", namespaceMap["type"], "fixed");
            writer.vcq();
        }
    }
    private void WriteShading(RowFormat format)
    {
        // Shading is written only when value 108 or value 110 is set.
        if (!format.HasValue(108) && !format.HasValue(110))
            return;
        writer.vcr("shd", namespaceMap["shd"]);
        // Color.Empty is written as "auto" rather than as a hex value.
        if (format.BackColor == Color.Empty)
            writer.vcq("shd", namespaceMap["shd"], "auto");
        else
            writer.vcq("shd", namespaceMap["shd"], ColorToHex(format.BackColor));
        string b = GetTextureName(format.TextureStyle);
        writer.vcp("val", "val", namespaceMap["val"], b);
        writer.vcq();
    }
    /// <summary>
    /// The nested Borders overload writes each border inside this tblBorders wrapper.
    /// </summary>
    private void WriteBorders(RowFormat format)
    {
        writer.vcr("tblBorders", namespaceMap["tblBorders"]);
        WriteBorders(format.Borders, 8);
        writer.vcq();
    }
    /// <summary>
    /// A zero indent writes nothing.
    /// </summary>
    private void WriteIndent(RowFormat format)
    {
        if (format.RowIndent != 0)
        {
            writer.vcr("tblInd", namespaceMap["tblInd"]);
            int v;
            // Rounded to whole dxa, e.g. a RowIndent of 36 gives 720, and 0.53 gives Round(10.6) =
            // 11.
            if (format.HasKey(4340) || format.RowIndent != 0)
                v = (int)System.Math.Round(format.RowIndent * 20);
            else
                v = (int)System.Math.Round(format.LeftIndent * 20);
            writer.vcq("w", namespaceMap["w"], v.ToString());
            writer.vcq("type", namespaceMap["type"], "dxa");
            writer.vcq();
        }
    }
    /// <summary>
    /// -1 means unset, so a spacing of 0 is still written; e.g. 2.5 gives w="50".
    /// </summary>
    private void WriteCellSpacing(RowFormat format)
    {
        if (format.CellSpacingEx > -1f)
        {
            writer.vcr("tblCellSpacing", namespaceMap["tblCellSpacing"]);
            writer.vcq("w", namespaceMap["w"], ToRoundedString(format.CellSpacingEx * 20));
            writer.vcq("type", namespaceMap["type"], "dxa");
            writer.vcq();
        }
    }
}
