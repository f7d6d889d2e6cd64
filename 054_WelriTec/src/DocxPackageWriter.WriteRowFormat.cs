/*
 * Writes table row style references, table option flags, grid column widths and paragraphs as XML
 * through the shared writer, with namespaces looked up in namespaceMap. WriteRowFormat chooses a
 * table style id from several fallbacks and uses FindStyleIdByName to turn a style name into an
 * id. JoinNumbers and WriteTrackedGridWidths both emit their widths through WriteWidthValue.
 * WriteParagraph opens the paragraph element, can attach random ids and link them to the current
 * comment, then writes properties and items before clearing pending line formatting and placing
 * any column break. WriteParagraphItems reads CurrentFieldMark and CurrentItem after each item to
 * skip ahead or step back in the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes the style element.
    /// </summary>
    /// <param name="rowFormat">The row format.</param>
    void WriteRowFormat(RowFormat rowFormat)
    {
        string styleId;
        Table ownerTable = null;
        if (rowFormat.OwnerBase is Table)
        {
            ownerTable = rowFormat.OwnerBase as Table;
            // A table with a non-default table format writes nothing at all unless the row format
            // holds a non-empty value under key 4006; a missing value casts to null and counts as
            // empty.
            if (!ownerTable.TableFormat.IsDefault && string.IsNullOrEmpty((string)rowFormat.GetPropValue(4006)))
                return;
        }

        styleId = string.Empty;
        // Precedence for a table owner depends on IncludeTableStyle: either only the row format's
        // key 4006, or the table style object, then key 4006, then a lookup by the table's style
        // name.
        if (ownerTable != null)
        {
            // Write table format
            if (IncludeTableStyle)
            {
                if (rowFormat.HasKey(4006))
                    styleId = (string)rowFormat.GetPropValue(4006);
                else
                    styleId = string.Empty;
            }
            else
            {
                if (ownerTable.TableStyle != null)
                    styleId = ownerTable.TableStyle.StyleId;
                // Each later source is tried only while the id is still null or empty, so the
                // first non-empty source wins.
                if (string.IsNullOrEmpty(styleId) && rowFormat.HasKey(4006))
                    styleId = (string)rowFormat.GetPropValue(4006);
                if (string.IsNullOrEmpty(styleId) && ownerTable.TableStyleName != null)
                    styleId = FindStyleIdByName(ownerTable.TableStyleName);
            }
        }
        else if (rowFormat.OwnerBase is TableRow && (rowFormat.OwnerBase as TableRow).OwnerTable != null)
        {
            // When the owner is a row, the row's table is used instead, and key 4006 is read from
            // the table's format rather than from this row format.
            ownerTable = (rowFormat.OwnerBase as TableRow).OwnerTable;
            if (ownerTable.TableStyle != null)
                styleId = ownerTable.TableStyle.StyleId;
            if (string.IsNullOrEmpty(styleId) && ownerTable.TableFormat.HasKey(4006))
                styleId = (string)ownerTable.TableFormat.GetPropValue(4006);
            if (string.IsNullOrEmpty(styleId) && ownerTable.TableStyleName != null)
                styleId = FindStyleIdByName(ownerTable.TableStyleName);
        }

        // An owner that is neither a table nor a row with a table, or a search with no result,
        // falls back to a fixed id so the element is always written with a non-empty value.
        if (string.IsNullOrEmpty(styleId))
            styleId = BookmarkStart.DecryptString("", 0);

        // The element carries exactly one attribute, the resolved style id.
        writer.WriteStartElement(BookmarkStart.DecryptString("", 0), namespaceMap[BookmarkStart.DecryptString("", 0)]);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", 0), BookmarkStart.DecryptString("", 0), namespaceMap[BookmarkStart.DecryptString("", 0)], styleId);
        writer.WriteEndElement();
    }

    /// <summary>
    ///   Convert style name to style id.
    /// </summary>
    /// <param name="styleName"> </param>
    /// <returns> </returns>
    string FindStyleIdByName(string styleName)
    {
        // Some styles' ids are different with names, so to write table style with style id,
        // need to convert style name to style id.
        if (document.StyleNameIds.ContainsValue(styleName))
        {
            // StyleNameIds maps id to name, so this is a reverse lookup; ContainsValue has already
            // proved that a match exists, so the loop always sets styleId, and with duplicate
            // names the first match in enumeration order wins.
            string styleId = "";
            foreach (KeyValuePair<string, string> kv in document.StyleNameIds)
            {
                if (kv.Value == styleName)
                {
                    styleId = kv.Key;
                    break;
                }
            }
            return styleId;
        }

        // A name with no registered id is used as the id after one fixed substring is removed;
        // callers pass only non-null names.
        return styleName.Replace(BookmarkStart.DecryptString("", 6), String.Empty);
    }

    /// <summary>
    ///   Writes the table option flags.
    /// </summary>
    /// <param name="table"> </param>
    void WriteTableOptions(Table table)
    {
        string firstRow = BookmarkStart.DecryptString("", 14);
        string lastRow = BookmarkStart.DecryptString("", 14);
        string firstColumn = BookmarkStart.DecryptString("", 14);
        string lastColumn = BookmarkStart.DecryptString("", 14);
        string noHorizontalBand = BookmarkStart.DecryptString("", 14);
        string noVerticalBand = BookmarkStart.DecryptString("", 14);
        // With IncludeTableStyle the flags come from the revised format returned by
        // FormatRevision, otherwise from the table format as stored.
        RowFormat format = table.TableFormat;
        if (IncludeTableStyle)
            format = table.TableFormat.FormatRevision.GetRevisedFormat() as RowFormat;

        // The bits 32, 64, 128 and 256 of TableOption each set one of the first-row, last-row,
        // first-column and last-column strings.
        if (((int)format.TableOption & 32) > 0)
            firstRow = BookmarkStart.DecryptString("", 14);
        if (((int)format.TableOption & 64) > 0)
            lastRow = BookmarkStart.DecryptString("", 14);
        if (((int)format.TableOption & 128) > 0)
            firstColumn = BookmarkStart.DecryptString("", 14);
        if (((int)format.TableOption & 256) > 0)
            lastColumn = BookmarkStart.DecryptString("", 14);
        // The band strings are negative flags, so they change only when the RowBands or
        // ColumnBands bit is absent.
        if ((format.TableOption & WelriTec.Documents.Convertors.TableStyleOptions.RowBands) == 0)
            noHorizontalBand = BookmarkStart.DecryptString("", 14);
        if ((format.TableOption & WelriTec.Documents.Convertors.TableStyleOptions.ColumnBands) == 0)
            noVerticalBand = BookmarkStart.DecryptString("", 14);

        // The concatenation order fixes bit positions: noVerticalBand supplies the highest-order
        // digits and the trailing constant the lowest.
        string value = string.Concat(new string[]
        {
            noVerticalBand, noHorizontalBand, lastColumn, firstColumn, lastRow, firstRow,
            BookmarkStart.DecryptString("", 14)
        });
        // Convert.ToInt64 with base 2 needs the concatenated text to be binary digits, otherwise
        // it throws FormatException; the number is then reformatted and left-padded with '0' to at
        // least four characters.
        value = string.Format(BookmarkStart.DecryptString("", 14), Convert.ToInt64(value, 2)).PadLeft(4, '0');

        // Write element
        writer.WriteStartElement(BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)]);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", 14), BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)], value);
        // Besides the combined value, each flag is also written as its own attribute, in the same
        // order as the fields are declared.
        writer.WriteAttributeString(BookmarkStart.DecryptString("", 14), BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)], firstRow);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", 14), BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)], lastRow);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", 14), BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)], firstColumn);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", 14), BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)], lastColumn);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", 14), BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)], noHorizontalBand);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", 14), BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)], noVerticalBand);
        writer.WriteEndElement();
    }

    /// <summary>
    ///   Writes the grid columns from the column positions.
    /// </summary>
    /// <param name="positions"> The column positions.</param>
    void JoinNumbers(List<float> positions)
    {
        // Store the serialized position
        float serializedWidth = positions[0];
        // Each grid column width is the difference between neighbouring positions; for example [0,
        // 1440, 2880, 5000] writes 1440, 1440 and 2120. An empty list throws on positions[0], and
        // one position writes nothing.
        for (int i = 1; i < positions.Count; i++)
        {
            float item = positions[i];
            // Record the current column width
            this.WriteWidthValue((item) - serializedWidth);
            // Record the serialized width
            serializedWidth = item;
        }
    }

    /// <summary>
    ///   Writes the grid columns.
    /// </summary>
    /// <param name="widths"> The column widths.</param>
    void WriteTrackedGridWidths(ArrayList widths)
    {
        foreach (var item in widths)
        {
            // Convert.ToInt32 rounds numeric items and parses string items, so each width is
            // already whole before WriteWidthValue runs.
            this.WriteWidthValue(Convert.ToInt32(item));
        }
    }

    /// <summary>
    ///   Writes the grid column.
    /// </summary>
    /// <param name="width"> The value.</param>
    void WriteWidthValue(float width)
    {
        // Math.Round uses banker's rounding by default, so 1440.5 becomes 1440 and 1441.5 becomes
        // 1442.
        int value = (int)Math.Round(width);
        writer.WriteStartElement(BookmarkStart.DecryptString("", 2), namespaceMap[BookmarkStart.DecryptString("", 2)]);
        writer.WriteAttributeString(BookmarkStart.DecryptString("", 2), namespaceMap[BookmarkStart.DecryptString("", 2)], value.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    ///   Writes the paragraph element.
    /// </summary>
    /// <param name="paragraph"> The paragraph.</param>
    void WriteParagraph(Paragraph paragraph, bool isNested)
    {
        // A null paragraph is rejected with ArgumentException, not ArgumentNullException.
        if (paragraph == null)
            throw new ArgumentException(BookmarkStart.DecryptString("", 9));

        // An empty paragraph marked RemoveEmpty is skipped entirely, including its page-break and
        // column-break handling.
        if (string.IsNullOrEmpty(paragraph.Text) && paragraph.RemoveEmpty)
            return;

        // InsertPageBreak runs before the paragraph element is opened.
        if (paragraph.Format.PageBreakAfter && !IsInNonBodyContainer(paragraph))
            InsertPageBreak(paragraph);

        // Write the paragraph begin element
        writer.WriteStartElement(BookmarkStart.DecryptString("", 9), BookmarkStart.DecryptString("", 9), namespaceMap[BookmarkStart.DecryptString("", 9)]);
        if (EmitProperties)
        {
            // Both ids are random values from [0, int.MaxValue), since Random.Next excludes its
            // upper bound.
            string revisionId = NextRevisionId();
            string paragraphId = NextParagraphId();
            writer.WriteAttributeString(BookmarkStart.DecryptString("", 9), BookmarkStart.DecryptString("", 9), namespaceMap[BookmarkStart.DecryptString("", 9)], revisionId);
            writer.WriteAttributeString(BookmarkStart.DecryptString("", 9), BookmarkStart.DecryptString("", 9), namespaceMap[BookmarkStart.DecryptString("", 9)], paragraphId);

            // Link the serializing comment to the paragraph
            if (currentComment != null)
            {
                // The comment map keeps only the revision id of the last paragraph written while
                // this comment is current, because later paragraphs overwrite the entry.
                if (!GetCommentTexts().ContainsKey(currentComment))
                    GetCommentTexts().Add(currentComment, revisionId);
                else
                    GetCommentTexts()[currentComment] = revisionId;
            }
        }

        // The properties element is written and closed before any items, so paragraph formatting
        // always comes first inside the paragraph.
        writer.WriteStartElement(BookmarkStart.DecryptString("", 9), namespaceMap[BookmarkStart.DecryptString("", 9)]);
        WriteParagraphFormat(paragraph.Format, paragraph);
        writer.WriteEndElement();
        this.WriteParagraphItems(paragraph.Items);
        writer.WriteEndElement();

        // Pending line formatting is applied once after the paragraph is closed and then cleared,
        // so it does not carry into the next paragraph.
        if (PendingRange != null || (StyleNames != null && StyleNames.Length > 0))
        {
            ApplyLineFormatting();
            PendingRange = null;
            StyleNames = null;
        }

        // The column break is handled after the paragraph's end element, so when it is written
        // here it sits outside the paragraph.
        InsertColumnBreak(paragraph);
    }

    internal string NextRevisionId()
    {
        int value = idGenerator.Next(0, int.MaxValue);
        return value.ToString(BookmarkStart.DecryptString("", 1)).ToUpper().PadLeft(8, '0');
    }

    string NextParagraphId()
    {
        int value = idGenerator.Next(0, int.MaxValue);
        // This differs from NextRevisionId only in the format string passed to ToString.
        return value.ToString(BookmarkStart.DecryptString("", 14)).ToUpper().PadLeft(8, '0');
    }

    /// <summary>
    ///   Writes the column break after the paragraph.
    /// </summary>
    /// <param name="item"> </param>
    void InsertColumnBreak(IDocumentObject item)
    {
        if (!(item is Paragraph))
            return;
        if (!(item as Paragraph).Format.IsColumnBreakAfter)
            return;

        // When the next sibling is a paragraph, the break is added to the document model at the
        // start of that paragraph's items, and that paragraph writes it later.
        if (item.NextSibling is Paragraph)
        {
            // Move the break to the start of the next paragraph
            Paragraph nextParagraph = item.NextSibling as Paragraph;
            nextParagraph.Items.Insert(0, new Break(nextParagraph.Document, BreakType.ColumnBreak));
            return;
        }

        writer.WriteStartElement(BookmarkStart.DecryptString("", 12), namespaceMap[BookmarkStart.DecryptString("", 12)]);
        WriteBreakType(BreakType.ColumnBreak);
        writer.WriteEndElement();
    }

    /// <summary>
    ///   Writes the paragraph items.
    /// </summary>
    /// <param name="items"> </param>
    void WriteParagraphItems(ParagraphItemCollection items)
    {
        // A null or empty collection writes nothing.
        if (items == null || items.Count <= 0)
            return;

        for (int i = 0; i < items.Count; i++)
        {
            WriteParagraphItem(items[i]);

            if (CurrentFieldMark != null)
            {
                // A field mark recorded while writing an item moves i onto the mark, so the loop
                // continues after it; for example i = 2 with the mark at 6 next writes item 7. A
                // mark at an earlier index, or one not in this collection (IndexOf returns -1),
                // causes no jump.
                int markIndex = items.IndexOf(CurrentFieldMark);
                if (markIndex >= i)
                    i = markIndex;
                CurrentFieldMark = null;
            }

            if (CurrentItem != null)
            {
                // Setting i to itemIndex - 1 makes the loop increment land on CurrentItem, so it
                // is written next; for example i = 2 with the item at 5 sets i to 4, then 5. This
                // check runs after any field-mark jump and compares against the updated i.
                int itemIndex = items.IndexOf(CurrentItem);
                if (itemIndex >= i)
                    i = itemIndex - 1;
                CurrentItem = null;
            }
        }
    }
}
