/*
 * Turns the reader's current position into a table cell entry and appends it to rows. The merge
 * markers ahead of the cell are read first, a style name is settled, and a registry style, when
 * found, supplies borders, colour, wrapping, alignment, paddings and text direction. The cell's
 * content is then filled from the cursor's next item, and a trailing paragraph may get its format
 * adjusted. With appendEmpty only a blank entry is appended.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

#pragma warning disable
internal class TableRowBuilder
{
    /// <summary>
    /// Private constructor; every member is static.
    /// </summary>
    private TableRowBuilder()
    {
    }

    internal static void CopyRows(OdtDocumentReader reader, RecordList records, ObjectList rows, bool appendEmpty)
    {
        // A blank entry is added without reading anything from the reader.
        if (appendEmpty)
        {
            sprά emptyEntry = new sprά();
            rows.Add(emptyEntry);
            return;
        }

        sprά cellEntry = new sprά();
        cellEntry.ᜀ(new TableCell(reader.GetDocument()));
        // Cleared first so the check after the marker pass sees only a name set while this cell's
        // markers were read; without one the name falls back to rows.ᜀ().
        reader.SetCurrentStyleName(null);
        ReadMergeMarkers(reader, cellEntry);
        if (!StringHelper.ᜋ(reader.GetCurrentStyleName()))
        {
            reader.SetCurrentStyleName(rows.ᜀ());
        }

        // The lookup may return null or a holder with no CellFormat, in which case the cell keeps
        // its own defaults.
        CellFormatHolder styleHolder = (CellFormatHolder)reader.GetStyleRegistry().ᜀ(reader.GetCurrentStyleName(), "unreadable-string-2", reader.GetIsInSection(), true);
        if (styleHolder != null && styleHolder.CellFormat != null)
        {
            CopyBorder(cellEntry.ᜁ().CellFormat.Borders.Top, styleHolder.CellFormat.Borders.Top);
            CopyBorder(cellEntry.ᜁ().CellFormat.Borders.Bottom, styleHolder.CellFormat.Borders.Bottom);
            CopyBorder(cellEntry.ᜁ().CellFormat.Borders.Left, styleHolder.CellFormat.Borders.Left);
            CopyBorder(cellEntry.ᜁ().CellFormat.Borders.Right, styleHolder.CellFormat.Borders.Right);
            cellEntry.ᜁ().CellFormat.BackColor = styleHolder.CellFormat.BackColor;
            cellEntry.ᜁ().CellFormat.TextWrap = styleHolder.CellFormat.TextWrap;
            cellEntry.ᜁ().CellFormat.Shading.CopyPropertiesTo(styleHolder.CellFormat.Shading);
            cellEntry.ᜁ().CellFormat.VerticalAlignment = styleHolder.CellFormat.VerticalAlignment;
            cellEntry.ᜁ().CellFormat.SamePaddingsAsTable = styleHolder.CellFormat.SamePaddingsAsTable;
            CopyPaddings(cellEntry.ᜁ().CellFormat.Paddings, styleHolder.CellFormat.Paddings);
            cellEntry.ᜁ().CellFormat.TextDirection = styleHolder.CellFormat.TextDirection;
        }

        // Content is read even when no style was found.
        CopyCell(reader, styleHolder, cellEntry.ᜁ(), records);
        rows.Add(cellEntry);
    }

    /// <summary>
    /// Copies width, type and colour only; the target's other border settings stay as they were.
    /// </summary>
    private static void CopyBorder(Border target, BorderSource source)
    {
        target.LineWidth = source.ᜀ();
        target.BorderType = source.ᜂ();
        target.Color = source.ᜁ();
    }

    /// <summary>
    /// Copies all six settings, including spacing, shadow and theme.
    /// </summary>
    private static void CopyBorder(Border target, Border source)
    {
        target.LineWidth = source.LineWidth;
        target.BorderType = source.BorderType;
        target.Color = source.Color;
        target.Space = source.Space;
        target.Shadow = source.Shadow;
        target.ShadeTheme = source.ShadeTheme;
    }

    private static void CopyPaddings(Paddings target, Paddings source)
    {
        target.Bottom = source.Bottom;
        target.Top = source.Top;
        target.Left = source.Left;
        target.Right = source.Right;
    }

    /// <summary>
    /// Appends entries marked CellMerge.Continue that repeat the source's ᜄ(), ᜂ() and ᜀ() values,
    /// counting from 1 so the source itself is the first. It stops when the count reaches
    /// source.ᜂ() or rows reaches the size of records.ᜀ(); for example ᜂ() of 3 with room adds two
    /// entries.
    /// </summary>
    private static void AddContinuationRows(RecordList records, ObjectList rows, sprά source)
    {
        int index = 1;
        while (index < source.ᜂ() && rows.Count < records.ᜀ().Count)
        {
            sprά continuation = new sprά();
            continuation.ᜀ(CellMerge.Continue);
            continuation.ᜁ(source.ᜄ());
            continuation.ᜀ(source.ᜂ());
            continuation.ᜁ(source.ᜀ());
            rows.Add(continuation);
            index++;
        }
    }

    /// <summary>
    /// Walks the cursor while ᜧ() is true. Items taken by ReadFieldInstruction and items with a
    /// null name are skipped; a MERGEFIELD name sets ᜀ from cursor.ᜩ() plus ᜀ(CellMerge.Start), the
    /// other recognised name sets the ᜁ pair the same way, and any other name is ignored.
    /// </summary>
    private static void ReadMergeMarkers(OdtDocumentReader reader, sprά cellEntry)
    {
        BookmarkCursor cursor = reader.GetCurrentCursor();
        while (cursor.ᜧ())
        {
            if (reader.ReadFieldInstruction(cursor))
            {
                continue;
            }
            string name = cursor.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == "MERGEFIELD")
            {
                cellEntry.ᜀ(cursor.ᜩ());
                cellEntry.ᜀ(CellMerge.Start);
            }
            else if (name == "unreadable-string-1")
            {
                cellEntry.ᜁ(cursor.ᜩ());
                cellEntry.ᜁ(CellMerge.Start);
            }
        }
    }

    internal static void CopyCell(OdtDocumentReader reader, CellFormatHolder styleHolder, TableCell cell, RecordList records)
    {
        BookmarkCursor cursor = reader.GetCurrentCursor();
        // The cursor is moved with ᜨ() before its ᜭ() name is passed, with cell and records, to
        // ApplySectionWithOptions.
        cursor.ᜨ();
        sprᾈ.ApplySectionWithOptions(reader, cursor.ᜭ(), cell, records);
        FixLastParagraph(reader, cell);
    }

    internal static void FixLastParagraph(OdtDocumentReader reader, TableCell cell)
    {
        // The format change applies only when the cell ends in a paragraph and the reader's root
        // flag is false.
        if (cell.LastChild is Paragraph && !reader.GetIsRootFlag())
        {
            Paragraph paragraph = (Paragraph)cell.LastChild;
            paragraph.Format.ᜆ(1220);
        }
    }
}
