/*
 * Writes row formatting, table style options, the table grid and paragraphs through the shared
 * writer, using namespaceMap for each namespace lookup. WriteRowFormat picks a table style id
 * through a chain of fallbacks. WriteTableLayout writes grid widths through WriteMeasurement.
 * WriteParagraph writes a paragraph's format and items, then clears pending range state and
 * handles a column break. It can change the document by inserting a Break into the next paragraph.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// If the table format is not default and the value ᜀ(4006) gives is empty, nothing is written.
    /// </summary>
    private void WriteRowFormat(RowFormat rowFormat)
    {
        Table table = null;
        if (rowFormat.OwnerBase != null && rowFormat.OwnerBase is Table)
        {
            table = rowFormat.OwnerBase as Table;
            if (!table.TableFormat.IsDefault && string.IsNullOrEmpty((string)rowFormat.ᜀ(4006)))
                return;
        }

        string styleId = string.Empty;
        if (table != null)
        {
            // For list items, only the value under key 4006 counts, and it may stay empty until
            // the fixed fallback below.
            if (isListItem)
            {
                string storedId;
                if (rowFormat.HasKey(4006))
                    storedId = (string)rowFormat.ᜀ(4006);
                else
                    storedId = string.Empty;
                styleId = storedId;
            }
            else
            {
                // Each source is tried only while styleId is still empty: TableStyle, then key
                // 4006, then a lookup by TableStyleName.
                if (table.TableStyle != null)
                    styleId = table.TableStyle.StyleId;
                if (string.IsNullOrEmpty(styleId) && rowFormat.HasKey(4006))
                    styleId = (string)rowFormat.ᜀ(4006);
                if (string.IsNullOrEmpty(styleId) && table.TableStyleName != null)
                    styleId = FindStyleId(table.TableStyleName);
            }
        }
        else if (rowFormat.OwnerBase is TableRow && (rowFormat.OwnerBase as TableRow).OwnerTable != null)
        {
            table = (rowFormat.OwnerBase as TableRow).OwnerTable;
            if (table.TableStyle != null)
                styleId = table.TableStyle.StyleId;
            if (string.IsNullOrEmpty(styleId) && table.TableFormat.HasKey(4006))
                styleId = (string)table.TableFormat.ᜀ(4006);
            if (string.IsNullOrEmpty(styleId) && table.TableStyleName != null)
                styleId = FindStyleId(table.TableStyleName);
        }

        // The fallback applies when there is no table, no owning table, or every source above was
        // empty.
        if (string.IsNullOrEmpty(styleId))
            styleId = BookmarkStart.b("ﳳᮌ軯峱굳⾵護", 6);

        writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
        writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], styleId);
        writer.ᜁ();
    }

    /// <summary>
    /// Reverse lookup in StyleNameIds, whose keys are ids and whose values are names. The first
    /// entry whose value matches the name wins.
    /// </summary>
    private string FindStyleId(string styleName)
    {
        string styleId = "";
        if (document.StyleNameIds.ContainsValue(styleName))
        {
            foreach (KeyValuePair<string, string> entry in document.StyleNameIds)
            {
                if (entry.Value == styleName)
                {
                    styleId = entry.Key;
                    break;
                }
            }
            return styleId;
        }
        // When no name matches, the name itself is used as the id, with every occurrence of the
        // string BookmarkStart.b yields removed.
        return styleName.Replace(BookmarkStart.b("", 18), string.Empty);
    }

    private void WriteTableStyleOptions(Table table)
    {
        string firstRow = BookmarkStart.b("", 12);
        string lastRow = BookmarkStart.b("", 12);
        string firstColumn = BookmarkStart.b("", 12);
        string lastColumn = BookmarkStart.b("", 12);
        string noHorizontalBand = BookmarkStart.b("", 12);
        string noVerticalBand = BookmarkStart.b("", 12);

        // For list items, the options come from the RowFormat that FormatRevision.ᜀ() returns, not
        // from the current TableFormat.
        RowFormat format = table.TableFormat;
        if (isListItem)
            format = table.TableFormat.FormatRevision.ᜀ() as RowFormat;

        // Bits 32, 64, 128 and 256 of TableOption switch the first row, last row, first column and
        // last column strings. The band strings switch when the RowBands or ColumnBands flag is
        // absent.
        if (((int)format.TableOption & 32) > 0)
            firstRow = BookmarkStart.b("", 12);
        if (((int)format.TableOption & 64) > 0)
            lastRow = BookmarkStart.b("", 12);
        if (((int)format.TableOption & 128) > 0)
            firstColumn = BookmarkStart.b("", 12);
        if (((int)format.TableOption & 256) > 0)
            lastColumn = BookmarkStart.b("", 12);
        if ((format.TableOption & TableStyleOptions.RowBands) == 0)
            noHorizontalBand = BookmarkStart.b("", 12);
        if ((format.TableOption & TableStyleOptions.ColumnBands) == 0)
            noVerticalBand = BookmarkStart.b("", 12);

        // The order matters because the joined string is read as a base-2 number: noVerticalBand
        // becomes the most significant digit. Every piece must therefore consist of binary digits,
        // or Convert.ToInt64 throws.
        string[] bits = new string[7];
        bits[0] = noVerticalBand;
        bits[1] = noHorizontalBand;
        bits[2] = lastColumn;
        bits[3] = firstColumn;
        bits[4] = lastRow;
        bits[5] = firstRow;
        bits[6] = BookmarkStart.b("", 12);
        string look = string.Concat(bits);
        // A binary string such as "100000" parses to 32, which is then formatted and left-padded
        // with zeros to at least four characters.
        look = string.Format(BookmarkStart.b("斩稱怳灵⢷讹㙻㡽䱿䤁䷃䮅", 12), Convert.ToInt64(look, 2)).PadLeft(4, '0');

        writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
        writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], look);
        writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], firstRow);
        writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], lastRow);
        writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], firstColumn);
        writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], lastColumn);
        writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], noHorizontalBand);
        writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], noVerticalBand);
        writer.ᜁ();
    }

    private void WriteTableLayout(Table table)
    {
        writer.ᜃ(BookmarkStart.b("弩稱왩랷ⶳ⚥尷葹⚮伱害޶禚ⲿჂﲫᘭ홯駱牯㲰ᚲ囷　ꇶ", 10), namespaceMap[BookmarkStart.b("胶ۆ쾸猺핼䲾妀歂嚄螆隈詊䣌܎⾐아㢒ꆔ멖麘", 10)]);
        // Cumulative _ColumnWidths take precedence. TableGrid is used only when they are empty,
        // and with neither, no widths are written.
        if (table._ColumnWidths.Count != 0)
            JoinIntegers(table._ColumnWidths);
        else if (table.TableGrid.Count != 0)
            WriteNumericList(table.TableGrid);

        // A second grid from TrackTableGrid is written with a fresh revision id, but only when beb
        // is set and that grid has entries.
        if (table.beb != null && table.TrackTableGrid.Count != 0)
        {
            writer.ᜃ(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)]);
            writer.ᜁ(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)], NextRevisionId());
            writer.ᜃ(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)]);
            WriteNumericList(table.TrackTableGrid);
            writer.ᜁ();
            writer.ᜁ();
        }
        writer.ᜁ();
    }

    /// <summary>
    /// Positions are cumulative, so n entries yield n-1 widths. For example, [0, 1440, 2880.5]
    /// writes 1440 and 1440.5, which WriteMeasurement rounds to 1440. The caller must ensure the
    /// list is non-empty, because positions[0] is read unconditionally.
    /// </summary>
    private void JoinIntegers(List<float> positions)
    {
        float previous = positions[0];
        int count = positions.Count;
        for (int i = 1; i < count; i++)
        {
            float current = positions[i];
            WriteMeasurement(current - previous);
            previous = current;
        }
    }

    private void WriteNumericList(ArrayList widths)
    {
        foreach (object item in widths)
        {
            // Each entry must be convertible by Convert.ToInt32, and fractional values are rounded
            // to the nearest integer, with ties going to even.
            int width = Convert.ToInt32(item);
            WriteMeasurement(width);
        }
    }

    private void WriteMeasurement(float value)
    {
        // Math.Round rounds ties to even, so 2.5 gives 2 and 3.5 gives 4.
        int width = (int)Math.Round(value);
        writer.ᜃ(BookmarkStart.b("弩稱傺桀칪髬鞮", 18), namespaceMap[BookmarkStart.b("欩窫㜭啯哱婳渵怷⍹⌻⹽⾿䅁䈃䌅", 18)]);
        writer.ᜁ(BookmarkStart.b("弩稱傺桀칪髬鞮", 18), namespaceMap[BookmarkStart.b("欩窫㜭啯哱婳渵怷⍹⌻⹽⾿䅁䈃䌅", 18)], width.ToString());
        writer.ᜁ();
    }

    private void WriteParagraph(Paragraph paragraph, bool flag)
    {
        if (paragraph == null)
            throw new ArgumentException(BookmarkStart.b("匲體䦶넸㿺鏼䟾㖀匂嶄㖆⾈荊ꦌ足謐羒鞔尖풖⁘", 12));
        // A paragraph with empty text that is marked RemoveEmpty produces no output at all, not
        // even a page break.
        if (string.IsNullOrEmpty(paragraph.Text) && paragraph.RemoveEmpty)
            return;

        // The page-break paragraph is written before this one, except inside headers, footers and
        // text boxes.
        if (paragraph.Format.PageBreakAfter && !IsInHeaderFooterOrTextBox(paragraph))
            WritePageBreakParagraph(paragraph);

        writer.ᜂ(BookmarkStart.b("彔緖ᓚﻜꗞ찠阢뇤䆦", 12), BookmarkStart.b("彔緖ᓚﻜꗞ찠阢뇤䆦㖪멬ᛮ祰᷷铌祺", 12), namespaceMap[BookmarkStart.b("彔緖ᓚﻜꗞ찠阢뇤䆦", 12)]);
        if (hasPendingComment)
        {
            // Both ids come from RandomSource. The paragraph id is recorded against the current
            // comment, replacing any id stored earlier for it, so the last paragraph written wins.
            string paragraphId = NextHexId();
            string textId = NextHexToken();
            writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], paragraphId);
            writer.ᜀ(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], textId);
            if (currentComment != null)
            {
                if (CommentOwners().ContainsKey(currentComment))
                    CommentOwners()[currentComment] = paragraphId;
                else
                    CommentOwners().Add(currentComment, paragraphId);
            }
        }

        writer.ᜃ(BookmarkStart.b("峱猳槵覷筹", 12), namespaceMap[BookmarkStart.b("玩猫灭稯窱礳", 12)]);
        ApplyParagraphFormat(paragraph.Format, paragraph);
        writer.ᜁ();
        WriteParagraphItems(paragraph.Items);
        writer.ᜁ();

        // Pending range and line state is flushed after the paragraph is written and then cleared,
        // so it does not carry into the next paragraph.
        if (currentRange != null || (lines != null && lines.Length > 0))
        {
            SplitSegments();
            currentRange = null;
            lines = null;
        }
        WriteColumnBreak(paragraph);
    }

    private string NextHexId()
    {
        // Next(0, int.MaxValue) never returns a negative value. The text is upper-cased and
        // zero-padded to at least eight characters.
        int value = RandomSource.Next(0, int.MaxValue);
        return value.ToString(BookmarkStart.b("彔緖྾ⶀ㢂䉄䬆婈絀ᇀਂ− 權䃌㌎像", 15)).ToUpper().PadLeft(8, '0');
    }

    private string NextHexToken()
    {
        int value = RandomSource.Next(0, int.MaxValue);
        return value.ToString(BookmarkStart.b("伺欼ᴾ㒀呂㖄贆消縊㲌㚎ࡐ࢒", 11)).ToUpper().PadLeft(8, '0');
    }

    private void WriteColumnBreak(IDocumentObject item)
    {
        if (!(item is Paragraph))
            return;
        if (!(item as Paragraph).Format.IsColumnBreakAfter)
            return;

        // When the next sibling is a paragraph, the break is inserted as its first item and
        // written along with it. This changes the document instead of writing output here.
        if (item.NextSibling is Paragraph)
        {
            Paragraph paragraph = item.NextSibling as Paragraph;
            paragraph.Items.Insert(0, new Break(paragraph.Document, BreakType.ColumnBreak));
            return;
        }

        writer.ᜃ(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
        WriteBreak(BreakType.ColumnBreak);
        writer.ᜁ();
    }

    private void WriteParagraphItems(ParagraphItemCollection items)
    {
        if (items == null)
            return;
        if (items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // WriteParagraph3 may set currentFieldMark or currentObject to move this loop
                // forward.
                WriteParagraph3(items[i]);
                if (currentFieldMark != null)
                {
                    // Jumping to the mark's index means the loop resumes after it, so the items in
                    // between are skipped. For example, with i = 2 and the mark at 5, the next
                    // item visited is 6. An index below i, including -1 for not found, leaves i
                    // unchanged.
                    int markIndex = items.IndexOf(currentFieldMark);
                    if (markIndex >= i)
                        i = markIndex;
                    currentFieldMark = null;
                }
                if (currentObject != null)
                {
                    int objectIndex = items.IndexOf(currentObject);
                    // Setting i to the index minus one makes the loop increment land on the object
                    // itself. For example, with an object at 5, i becomes 4 and item 5 is visited
                    // next.
                    if (objectIndex >= i)
                        i = objectIndex - 1;
                    currentObject = null;
                }
            }
        }
    }
}
