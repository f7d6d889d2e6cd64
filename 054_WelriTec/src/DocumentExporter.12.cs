/*
 * Writes table cells, including cells wrapped in structured document tags, through the shared
 * writer. WriteSdtCell writes the tag properties and, for some tag types, bookmarks around the
 * cell, then passes the cell to WriteTableCell. WriteTableCell writes the cell format and then
 * every body region. WriteCellFormat calls most of the other methods in a fixed order, so changing
 * that order changes the order of the writer calls. The isNote and hasBookmark fields pass state
 * from one method to the next.
 */
using System;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;

internal partial class DocumentExporter : IDisposable
{
    #region Structured Document

    /// <summary>
    /// Write structure document run cell.
    /// </summary>
    /// <param name="run">structure document run cell.</param>
    private void WriteSdtCell(StructureDocumentTagCell run)
    {
        // bs and bse stay null unless the tag type needs bookmarks, and they are read only inside
        // those same type checks.
        BookmarkStart bs = null;
        BookmarkEnd bse = null;
        if (run == null)
            return;
        // Only tag types other than None and RichText get bookmarks. The start is written before
        // any tag output, and WriteBookmark runs after hasBookmark has been set.
        if (run.SDTProperties.SDTTypeEx != SdtType.None && run.SDTProperties.SDTTypeEx != SdtType.RichText)
        {
            bs = run.ᜉ() as BookmarkStart;
            if (bs != null)
            {
                hasBookmark = true;
                WriteBookmark(bs);
            }
        }
        // The output order is tag properties, then the optional break character format, then the
        // cell. The two ᜁ calls after WriteTableCell come after all of the cell's content.
        writer.ᜃ(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
        WriteSdtProperties(run.SDTProperties);
        if (run.BreakCharacterFormat != null)
        {
            writer.ᜃ(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
            WriteCharacterFormat2(run.BreakCharacterFormat);
            writer.ᜁ();
        }
        writer.ᜃ(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
        WriteTableCell(run);
        writer.ᜁ();
        writer.ᜁ();
        // This uses the same type test as the bookmark start, so a start and its end are handled
        // for the same tags. ProcessBookmarkEnd runs after all tag output.
        if (run.SDTProperties.SDTTypeEx != SdtType.None && run.SDTProperties.SDTTypeEx != SdtType.RichText)
        {
            bse = run.ᜊ() as BookmarkEnd;
            if (bse != null)
                ProcessBookmarkEnd(bse);
        }
        // hasBookmark is cleared whether or not a bookmark was found, so it cannot carry over into
        // the next cell.
        hasBookmark = false;

    }
    /// <summary>
    /// The cell format is written first, then each body region in item order with
    /// WriteBodyRegion(item, false). A cell with no items gets a fixed sequence that carries the
    /// cell's character format instead.
    /// </summary>
    private void WriteTableCell(TableCell cell)
    {
        int index = 0;
        BodyRegion item;
        writer.ᜃ(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
        WriteCellFormat(cell.CellFormat);
        if (cell.Items.Count > 0)
        {
            while (index < cell.Items.Count)
            {
                item = cell.Items[index];
                WriteBodyRegion(item, false);
                index++;
            }
            // When the last region is a table, one more ᜃ and ᜁ pair is written after it, with
            // nothing between them.
            if (cell.Items.LastItem.DocumentObjectType == DocumentObjectType.Table)
            {
                writer.ᜃ(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
                writer.ᜁ();
            }
        }
        else
        {
            // Empty cell: three ᜃ calls and one ᜀ call, then the character format, each followed
            // by a matching ᜁ. The ᜁ after the if/else runs for both branches.
            writer.ᜃ(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
            writer.ᜃ(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
            writer.ᜃ(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)]);
            writer.ᜀ(BookmarkStart.b("", 14), BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], BookmarkStart.b("", 14));
            writer.ᜁ();
            WriteCharacterFormat2(cell.CharacterFormat);
            writer.ᜁ();
            writer.ᜁ();
        }
        writer.ᜁ();
    }

    private void ApplyCharacterFormatDefaults(CharacterFormat sourceFormat, CharacterFormat Attr)
    {
    }


    /// <summary>
    /// Write cell format.
    /// </summary>
    /// <param name="format">Cell format.</param>
    private void WriteCellFormat(CellFormat format)
    {
        // The format must belong to a TableCell that has an owning row and table. tBase and cf are
        // read here and passed to WriteRowFormats.
        TableCell cell = format.OwnerBase as TableCell;
        RowFormat tBase = cell.OwnerRow.OwnerTable.TableFormat;
        RowFormat cf = cell.OwnerRow.RowFormat;
        writer.ᜃ(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
        // The steps run in a fixed order: style, cell, grid span, merges, then borders.
        // ApplyBorders is called here whether or not the borders are default, unlike in
        // WriteBorders.
        ApplyCellStyle(cell);
        WriteCell(cell);
        WriteGridSpan(cell);
        WriteMerges(format);
        writer.ᜃ(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
        ApplyBorders(format.Borders, 8);
        writer.ᜁ();
        WriteRowFormats(cell, tBase, cf);
        // For a changed format, isNote is set before the recursive WriteCellFormat call. Inside
        // that call, WriteRowFormats reads the shading from the revision's format instead of the
        // current one. isNote is cleared once the recursion returns.
        if (format.IsChangedFormat)
        {
            isNote = true;
            WriteRevisionInfo(BookmarkStart.b("", 1), format.FormatRevision);
            WriteCellFormat(cell.CellFormat.FormatRevision.ᜀ() as CellFormat);
            writer.ᜁ();
            isNote = false;
        }
        WriteXmlProperties((FormatBase)format);
        // Each stored 2010 XML part is read with CreateReader and written with WriteBinaryPart,
        // unless its LocalName equals the given name. An empty list writes nothing.
        for (int i = 0; i < format.XmlProps2010.Count; i ++)
        {
            XmlReader xr = CreateReader(format.XmlProps2010[i]);
            if (xr.LocalName != BookmarkStart.b("", 1))
            {
                WriteBinaryPart(format.XmlProps2010[i]);
            }
        }
        // Each of the following blocks writes only under its own condition: TextWrap false,
        // SamePaddingsAsTable false, FitText true, HideMark true.
        if (!format.TextWrap)
        {
            writer.ᜃ(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
            writer.ᜀ(BookmarkStart.b("", 1), BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)], BookmarkStart.b("", 1));
            writer.ᜁ();
        }
        if (!format.SamePaddingsAsTable)
        {
            writer.ᜃ(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
            WriteCellPadding(format.Paddings);
            writer.ᜁ();
        }
        // WriteTextDirection and WriteVerticalAlignment each return without output for the one
        // value they skip.
        WriteTextDirection(format);
        if (format.FitText)
        {
            writer.ᜃ(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
            writer.ᜀ(BookmarkStart.b("", 1), BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)], BookmarkStart.b("", 1));
            writer.ᜁ();
        }
        WriteVerticalAlignment(format.VerticalAlignment);
        if (format.HideMark)
        {
            writer.ᜃ(BookmarkStart.b("", 1), namespaceMap[BookmarkStart.b("", 1)]);
            writer.ᜁ();
        }
        writer.ᜁ();
    }

    /// <summary>
    /// Write cell vertical align.
    /// </summary>
    /// <param name="vAlign">Cell vertical align.</param>
    private void WriteVerticalAlignment(VerticalAlignment vAlign)
    {
        // Nothing is written for Top. Middle and Bottom each get their own ᜀ call, and any other
        // value gets the ᜃ and ᜁ calls with nothing between them.
        if (vAlign == VerticalAlignment.Top)
            return;
        writer.ᜃ(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)]);
        switch (vAlign)
        {
            case VerticalAlignment.Top:
                writer.ᜀ(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
                break;
            case VerticalAlignment.Middle:
                writer.ᜀ(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
                break;
            case VerticalAlignment.Bottom:
                writer.ᜀ(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
                break;
        }
        writer.ᜁ();
    }

    private void WriteTextDirection(CellFormat format)
    {
        // Nothing is written for TopToBottom. Every other value reaches the switch, where values
        // without their own case take the default branch, so ᜀ is called exactly once.
        if (format.TextDirection == TextDirection.TopToBottom)
            return;
        writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        switch (format.TextDirection)
        {
            case TextDirection.LeftToRight:
                writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                break;
            case TextDirection.RightToLeft:
                writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                break;
            case TextDirection.TopToBottomRotated:
                writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                break;
            case TextDirection.RightToLeftRotated:
                writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                break;
            default:
                writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
                break;
        }
        writer.ᜁ();
    }
    /// <summary>
    /// Write cell style.
    /// </summary>
    /// <param name="cell">cell.</param>
    private void WriteRowFormats(TableCell cell, RowFormat tableFormat, RowFormat rowFormat)
    {
        // The shading is read from the revision's format while isNote is set, which happens during
        // WriteCellFormat's revision step. Otherwise it is read from the cell's current format.
        CellFormat format;
        if(isNote)
            format = cell.CellFormat.FormatRevision.ᜀ() as CellFormat;
        else format = cell.CellFormat;
        // Nothing is written unless at least one of keys 3, 4 or 5 has a value. For example, a
        // format that holds only key 5 gets a sequence with just the texture value.
        if (!format.HasValue(3) && !format.HasValue(4) && !format.HasValue(5))
            return;
        writer.ᜃ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
        // The back color comes from the chosen format. If it is Empty but key 3 is present, a
        // fixed string is written instead; if both checks fail, no back color is written.
        if (format.BackColor != Color.Empty)
            writer.ᜁ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], ColorToRgbString(format.BackColor));
        else if (format.HasKey(3))
            writer.ᜁ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
        // The fore color is taken from the cell, and key 4 from cell.CellFormat, not from the
        // chosen format. So in the revision pass these two values still reflect the current cell.
        if (cell.ForeColor != Color.Empty)
            writer.ᜁ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], ColorToRgbString(cell.ForeColor));
        else if (cell.CellFormat.HasKey(4))
            writer.ᜁ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
        // The texture name is written every time this point is reached, even when neither color
        // was written.
        string str = TextureStyleName(cell.TextureStyle);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], str);
        writer.ᜁ();
    }

    /// <summary>
    /// Write cell horizontal and vertical merge.
    /// </summary>
    /// <param name="format">Cell format.</param>
    private void WriteMerges(CellFormat format)
    {
        // Horizontal and vertical merges are handled independently. None skips a direction, Start
        // and Continue each get their own ᜀ call, and any other value writes only the ᜃ and ᜁ
        // calls.
        if (format.HorizontalMerge != CellMerge.None)
        {
            writer.ᜃ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
            CellMerge curHori = format.HorizontalMerge;
            switch (curHori)
            {
                case CellMerge.Start:
                    writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;
                case CellMerge.Continue:
                    writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;
            }
            writer.ᜁ();
        }
        if (format.VerticalMerge != CellMerge.None)
        {
            writer.ᜃ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
            CellMerge curVer = format.VerticalMerge;
            switch (curVer)
            {
                case CellMerge.Start:
                    writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;
                case CellMerge.Continue:
                    writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
                    break;
            }
            writer.ᜁ();
        }
    }

    /// <summary>
    /// Unlike the borders step in WriteCellFormat, this writes nothing when the borders are
    /// default.
    /// </summary>
    private void WriteBorders(CellFormat format)
    {
        if (!format.Borders.IsDefault)
        {
            writer.ᜃ(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)]);
            ApplyBorders(format.Borders, 8);
            writer.ᜁ();
        }
    }

    private void WriteGridSpan(TableCell cell)
    {
        // GridBefore is the start index passed to ComputeCellSpan. A negative value is clamped to
        // 0, so -1 becomes 0.
        int nStartIndex = cell.OwnerRow.RowFormat.GridBefore;
        if (nStartIndex < 0)
            nStartIndex = 0;
        // An explicit GridSpan above 1 takes priority and returns at once. For example, GridSpan 3
        // writes "3" without computing a span.
        if (cell.GridSpan > 1)
        {
            writer.ᜃ(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
            writer.ᜀ(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], cell.GridSpan.ToString());
            writer.ᜁ();
            return;
        }
        // Otherwise a span is computed only when the owning table's format is not default. It is
        // written only if it is greater than 1, so single-column cells add nothing.
        if (cell != null && cell.OwnerRow != null && cell.OwnerRow.OwnerTable != null && !cell.OwnerRow.OwnerTable.TableFormat.IsDefault)
        {
            int span = ComputeCellSpan(cell, nStartIndex);
            if (span > 1)
            {
                writer.ᜃ(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
                writer.ᜀ(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], span.ToString());
                writer.ᜁ();
            }
        }
    }
    #endregion
}
