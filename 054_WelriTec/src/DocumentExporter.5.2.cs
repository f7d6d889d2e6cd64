/*
 * Writes a document's list, paragraph, table-row and style data through the editor's chunk writer.
 * WriteParagraphFormat resolves a paragraph's list reference with WriteListFormat, then writes
 * paragraph and break-character properties, and finally selects the paragraph's style slot.
 * CreateListStyleEntry creates list entries, numbering them from formatSeed and recording their
 * names in StringTable. namedCache and currentText carry the last written list from one paragraph
 * to the next, so consecutive items reuse one entry. WriteStyles builds the style sheet in two
 * passes: it places every style in a slot first, then sets base, next and link references between
 * slots.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Core.Biff_Records;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal sealed partial class DocExporter
{
    /// <summary>
    /// Appends each list level's picture bullet to the shared picture collection and stores the new
    /// last index on the level's character format. For example, with two pictures already present,
    /// the bullet lands at index 2.
    /// </summary>
    private void AssignListPictureBullets()
    {
        foreach (ListStyle listStyle in document.ListStyles)
        {
            // A null style or null Levels ends the whole pass with return, so list styles after it
            // get no picture indices.
            if (listStyle == null || listStyle.Levels == null)
            {
                return;
            }

            int num = listStyle.Levels.Count;
            for (int i = 0; i < num; i++)
            {
                ListLevel listLevel = listStyle.Levels[i];
                if (listLevel == null || listLevel.PicBullet == null)
                {
                    continue;
                }

                Pictures().Add(listLevel.PicBullet);
                // The index is read right after Add, so it is the slot just taken; with Count 3 it
                // is 2.
                int item = Pictures().Count - 1;
                listLevel.CharacterFormat.ListPictureIndex = item;
                listLevel.CharacterFormat.ListHasPicture = true;
            }
        }
    }

    private void ClearListFormat(ListFormat listFormat)
    {
    }

    // The list half (DocumentExporter.7.2 WriteListFormat..CreateListStyleEntry, WriteParagraphStyle(ChunkSink, ParagraphStyle);
    // 055 DocumentExporter.7 ApplyList..CreateListStyleEntry, ApplyParagraphListFormat): the list writer is the editor's
    // Selection() (ListStyleTracker), the style sheet its GetPieces(), the list id of a style its paragraph properties' FrameHeight (sprmPIlfo).
    // A removed list drops sprmPIlfo/sprmPIlvl (ParagraphProperties2.RemoveTableSprms; 055 ClearList), an empty list sets both to 0 (EnsureRowSprms; 055 SetNoList).
    private void WriteListFormat(ListFormat listFormat, IDocumentEditor editor)
    {
        // A list with no type and no custom style name falls through both branches and writes
        // nothing.
        if (listFormat.ListType == ListType.NoList)
        {
            WriteListState(listFormat, editor);
        }
        else if (listFormat.CustomStyleName != string.Empty)
        {
            WriteListStyleReference(listFormat, editor);
        }
    }

    /// <summary>
    /// IsListRemoved is tested first, so a format flagged both removed and empty is written as
    /// removed.
    /// </summary>
    private void WriteListState(ListFormat listFormat, IDocumentEditor editor)
    {
        if (listFormat.IsListRemoved)
        {
            editor.GetFormat().RemoveTableSprms();
        }
        else if (listFormat.IsEmptyList)
        {
            editor.GetFormat().EnsureRowSprms();
        }
    }

    /// <summary>
    /// A built-in list style only has its list sprms dropped and never gets a list entry. A custom
    /// one reuses the cached entry when it continues the previous list or was already written, and
    /// otherwise gets a fresh entry.
    /// </summary>
    private void WriteListStyleReference(ListFormat listFormat, IDocumentEditor editor)
    {
        bool isBuiltInStyle = listFormat.CurrentListStyle.IsBuiltInStyle;
        if (isBuiltInStyle)
        {
            editor.GetFormat().RemoveTableSprms();
            return;
        }

        // A paragraph continuing the same custom list as the one before it, without restarting,
        // reuses that list's cached context.
        if (currentText == listFormat.CustomStyleName && !listFormat.IsRestartNumbering)
        {
            WriteListOverride(editor, listFormat);
            currentText = listFormat.CustomStyleName;
            return;
        }

        string name = listFormat.CurrentListStyle.Name;
        // StringTable holds the names of list styles already turned into entries. Restarted
        // numbering skips this test and always gets a new entry, so its numbering starts again.
        if (!listFormat.IsRestartNumbering && StringTable.Instance.ContainsValue(name))
        {
            WriteListOverride(editor, listFormat);
        }
        else
        {
            ResolveListStyle(editor, listFormat, isBuiltInStyle);
        }
    }

    private void WriteListOverride(IDocumentEditor editor, ListFormat listFormat)
    {
        // The name must already be in namedCache, which ResolveListStyle or the paragraph-style
        // path fills.
        ListContext context = namedCache[listFormat.CustomStyleName];
        editor.Selection().ApplyListStyle(context, listFormat, editor.GetPieces());
        currentText = listFormat.CustomStyleName;
    }

    /// <summary>
    /// A custom style name not found among the document's list styles leaves everything unchanged,
    /// including currentText and the restart flag.
    /// </summary>
    private void ResolveListStyle(IDocumentEditor editor, ListFormat listFormat, bool isBuiltInStyle)
    {
        ListStyle listStyle = document.ListStyles.FindByName(listFormat.CustomStyleName);
        if (listStyle == null)
        {
            return;
        }

        ListContext context = CreateListStyleEntry(listStyle, editor.GetPieces(), listFormat);
        // Replacing the cached context means later overrides of this name follow the newest entry,
        // such as the one created for a restart.
        if (namedCache.ContainsKey(listFormat.CustomStyleName))
        {
            namedCache[listFormat.CustomStyleName] = context;
        }
        else
        {
            namedCache.Add(listFormat.CustomStyleName, context);
        }

        if (isBuiltInStyle)
        {
            int listId = editor.Selection().CustomStyleIds()[listFormat.CustomStyleName];
            ApplyListLevel(listId, editor);
        }

        editor.Selection().ResolveListId(context, listFormat, editor.GetPieces(), true);
        currentText = listFormat.CustomStyleName;
        // The restart flag is cleared once consumed, so the next paragraph of this list continues
        // numbering instead of opening another entry.
        listFormat.IsRestartNumbering = false;
    }

    /// <summary>
    /// Points the paragraph properties of the style at the editor's current length to listId,
    /// unless they already carry it or hold -1, which is left as is.
    /// </summary>
    private void ApplyListLevel(int listId, IDocumentEditor editor)
    {
        ListOverrideHandle style = editor.GetPieces().GetStyle(editor.Length());
        short currentListId = style.ek().FrameHeight;
        if (currentListId != listId && currentListId != -1)
        {
            style.ek().FrameHeight = (short)listId;
        }
    }

    /// <summary>
    /// formatSeed serves as both the context's id and the StringTable key, and it is incremented
    /// afterwards, so each entry gets its own seed. With seed 5 the entry is 5 and the next one is
    /// 6.
    /// </summary>
    private ListContext CreateListStyleEntry(ListStyle listStyle, IParentNode styles, ListFormat listFormat)
    {
        ListContext context = new ListContext(formatSeed, listStyle.IsHybrid, listStyle.IsSimple);
        StringTable.Instance.PrimaryStrings.Add(formatSeed, listStyle.Name);
        ListStyleWriter.CopyListStyleLevels(listStyle, context, styles);
        formatSeed++;
        return context;
    }

    // The list of a paragraph style, written into the style's sprmPIlfo (17931).
    private void WriteListLevelOfParagraph(IDocumentEditor editor, ParagraphStyle paragraphStyle)
    {
        if (paragraphStyle.ListFormat.ListType == ListType.NoList || paragraphStyle.ListFormat.CurrentListStyle == null)
        {
            return;
        }

        // A list style seen for the first time gets a new entry, cached under the format's custom
        // name, and its resolved id goes into the sprm. A known style reuses the id already
        // assigned to its name.
        string name = paragraphStyle.ListFormat.CurrentListStyle.Name;
        if (!StringTable.Instance.ContainsValue(name))
        {
            ListStyle currentListStyle = paragraphStyle.ListFormat.CurrentListStyle;
            ListFormat listFormat = paragraphStyle.ListFormat;
            ListContext context = CreateListStyleEntry(currentListStyle, editor.GetPieces(), listFormat);
            namedCache.Add(listFormat.CustomStyleName, context);
            int listId = editor.Selection().ResolveListId(context, listFormat, editor.GetPieces(), false);
            // The sprm is added only when absent, so an existing one is overwritten rather than
            // duplicated.
            if (paragraphStyle.ParagraphFormat.Sprms[17931] == null)
            {
                paragraphStyle.ParagraphFormat.Sprms.Add(new WordSprm(17931));
            }
            paragraphStyle.ParagraphFormat.Sprms[17931].SetOperandInt16((short)listId);
        }
        else
        {
            short listId = editor.Selection().CustomStyleIds()[name];
            if (paragraphStyle.ParagraphFormat.Sprms[17931] == null)
            {
                paragraphStyle.ParagraphFormat.Sprms.Add(new WordSprm(17931));
            }
            paragraphStyle.ParagraphFormat.Sprms[17931].SetOperandInt16(listId);
        }
    }

    /// <summary>
    /// The steps run in a fixed order: list sprms, then paragraph properties, then the
    /// other-properties buffer is emptied before the break character's bookmark and character
    /// properties are written into it, and finally the style slot is chosen.
    /// </summary>
    private void WriteParagraphFormat(IParagraph paragraph)
    {
        WriteListFormat(paragraph.ListFormat, (IDocumentEditor)(Context() as ChunkWriter));
        SprmWriter.WriteParagraphProperties(Context().GetFormat(), paragraph.Format, paragraph as Paragraph);
        Context().GetOtherProps().Entries.ClearEntries();
        WriteBookmark(paragraph.BreakCharacterFormat.CharStyleName, true);
        CharacterSprmHelper.ExportCharacterProperties(paragraph.BreakCharacterFormat, Context().GetOtherProps());
        WriteListLevelOfParagraph(Context(), paragraph);
    }

    /// <summary>
    /// A paragraph without a style name is written against slot 0. A named style that is not found
    /// leaves the write position as it was.
    /// </summary>
    private void WriteListLevelOfParagraph(IDocumentEditor editor, IParagraph paragraph)
    {
        string styleName = paragraph.StyleName;
        if (string.IsNullOrEmpty(styleName))
        {
            editor.SetWritePosition(0);
            return;
        }

        int styleIndex = editor.GetPieces().IndexOfNamedStyle(styleName, false);
        if (styleIndex > -1)
        {
            editor.SetWritePosition(styleIndex);
        }
    }

    /// <summary>
    /// With reuseDescriptor the row's stored descriptor is written again. Otherwise a new one is
    /// built from the writer for the row's cell count and filled from the row and the section.
    /// </summary>
    private void WriteTableRow(IDocumentEditor editor, TableRow row, ITable table, bool reuseDescriptor)
    {
        TableLayout position = null;
        if (reuseDescriptor)
        {
            position = row.RowFormat.RowDescriptor;
        }
        else
        {
            row.RowFormat.qm();
            position = (editor as ChunkWriter).CharPositionAt(row.Cells.Count);
            RowFormatApplier.unn(position, row);
            RowFormatApplier.unn(position, row, section);
        }

        if (table is Table)
        {
            Table docTable = table as Table;
            position.SetPreferredWidthUnit(docTable.PreferredTableWidth.GetWidthType());
            FtsWidth widthType = docTable.PreferredTableWidth.GetWidthType();
            switch (widthType)
            {
                // None and Auto both mark the row as fixed width with zero padding.
                case FtsWidth.None:
                case FtsWidth.Auto:
                    position.SetFixedWidth(true);
                    position.SetPaddingWidth((short)0);
                    break;

                case FtsWidth.Percentage:
                    // Percentages are stored in fiftieths, so 100% becomes 5000 and 37.5% becomes
                    // 1875.
                    position.SetPaddingWidth((short)(docTable.PreferredTableWidth.GetWidthValue() * 50f));
                    break;

                case FtsWidth.Point:
                    position.SetPaddingWidth((short)docTable.PreferredTableWidth.GetWidthValue());
                    break;
            }
        }

        position.SetStyleIndex((int)table.TableFormat.CellSpacing);
        StyleSet borderSet = (editor as ChunkWriter).NewRevisionMarker();
        CollectRowSprms(editor.GetFormat(), row.RowFormat);

        // Borders fall back from the row to the table format when the row has none. If that still
        // has none, they fall back to the table's Docx format when it has one.
        RowFormat rowFormat = row.RowFormat.Borders.NoBorder ? table.TableFormat : row.RowFormat;
        if (table is Table && rowFormat.Borders.NoBorder && (table as Table).DocxTableFormat.HasFormat)
        {
            rowFormat = (table as Table).DocxTableFormat.Format;
        }

        RowFormatApplier.unn(borderSet, rowFormat);
        // One border set object is assigned to both the row borders and the cell borders.
        editor.GetFormat().Borders = borderSet;
        editor.GetFormat().CellBorders = borderSet;
        editor.GetFormat().Outline = position;

        // The row's revision flags are copied onto its character format before the character
        // properties are exported, so the row mark carries them.
        if (row.IsDeleteRevision)
        {
            row.CharacterFormat.IsDeleteRevision = true;
        }

        if (row.IsInsertRevision)
        {
            row.CharacterFormat.IsInsertRevision = true;
        }

        SprmWriter.WriteRowProperties(editor.GetFormat(), row);
        CharacterSprmHelper.ExportCharacterProperties(row.CharacterFormat, editor.Target());
    }

    private void CollectRowSprms(ParagraphProperties2 properties, RowFormat rowFormat)
    {
        // Only the one sprm with key 29801 is carried over from the row format. Other row sprms
        // are not copied here.
        if (rowFormat.Sprms != null && rowFormat.Sprms.ContainsKey(29801))
        {
            properties.Sprms.Add(rowFormat.Sprms[29801]);
        }
    }

    /// <summary>
    /// The first pass gives every style a slot and writes its properties. The second pass links
    /// base, next and linked styles by slot index, after every name is placed, so forward
    /// references resolve.
    /// </summary>
    private void WriteStyles(IDocumentEditorHost host)
    {
        IParentNode styleSheet = ((IDocumentEditor)host).GetPieces();
        ApplyDefaultParagraphStyle();
        List<string> names = new List<string>();
        List<int> styleDocIds = new List<int>();
        Style style = null;
        int count = document.Styles.Count;

        for (int i = 0; i < count; i++)
        {
            style = document.Styles[i] as Style;
            ParagraphStyle paragraphStyle = style as ParagraphStyle;
            CharacterStyle2 characterStyle = style as CharacterStyle2;
            bool isCharacterStyle = style.StyleType == StyleType.CharacterStyle;
            int styleIndex;
            ListOverrideHandle entry;

            // An empty or whitespace name, or a name already handled, gets index -1 and is treated
            // as a new slot. The name is recorded either way, so a style handled again after i--
            // always takes this path.
            if (style.Name.Trim().Length <= 0 || names.Contains(style.Name))
            {
                styleIndex = -1;
            }
            else
            {
                styleIndex = styleSheet.IndexOfStyle(style.Name, isCharacterStyle);
            }

            names.Add(style.Name);

            int docId = style.StyleDocId;
            // Document ids 1 to 9, 105 and 107 go to fixed slots, and only the first style with
            // each id does. Ids 1 to 9 use the slot from entry.ef(), 105 uses 11 and 107 uses 12,
            // replacing whatever was there.
            bool isFixedStyle = (docId > 0 && docId < 10) || docId == 105 || docId == 107;

            if (isFixedStyle && !styleDocIds.Contains(docId))
            {
                entry = new ListOverrideHandle(styleSheet, style.Name);
                entry.ec(docId);
                if (docId > 0 && docId < 10)
                {
                    styleSheet.RemoveStyle(entry.ef());
                    styleSheet.InsertStyleAt(entry.ef(), entry);
                }
                else if (docId == 105)
                {
                    styleSheet.RemoveStyle(11);
                    styleSheet.InsertStyleAt(11, entry);
                }
                else if (docId == 107)
                {
                    styleSheet.RemoveStyle(12);
                    styleSheet.InsertStyleAt(12, entry);
                }

                styleDocIds.Add(docId);
            }
            else if (styleIndex >= 0)
            {
                entry = styleSheet.nhd(styleIndex);
            }
            else
            {
                styleIndex = styleSheet.nhb();
                // Slots 13 and 14 are reserved. A named placeholder style from the style
                // collection takes the slot, or an empty ListOverrideHandle.dr entry is inserted
                // so the current style moves past it.
                if (styleIndex == 13)
                {
                    if (document.Styles.FixedIndex13HasStyle
                        && document.Styles.FixedIndex13StyleName != null
                        && document.Styles.FixedIndex13StyleName != string.Empty)
                    {
                        entry = styleSheet.nhb(document.Styles.FixedIndex13StyleName, isCharacterStyle);
                        entry.ec(docId);
                    }
                    else
                    {
                        entry = ListOverrideHandle.dr;
                        styleSheet.InsertStyleAt(13, entry);
                        styleIndex = styleSheet.nhb();
                        if (document.Styles.FixedIndex14HasStyle
                            && document.Styles.FixedIndex14StyleName != null
                            && document.Styles.FixedIndex14StyleName != string.Empty)
                        {
                            // The next pass handles this same style again, now at slot 14.
                            i--;
                            continue;
                        }

                        entry = ListOverrideHandle.dr;
                        styleSheet.InsertStyleAt(14, entry);
                        styleIndex = styleSheet.nhb();
                        entry = styleSheet.nhb(style.Name, isCharacterStyle);
                        entry.ec(docId);
                        entry.ec(style.StyleId);
                    }
                }
                else if (styleIndex == 14)
                {
                    if (document.Styles.FixedIndex14HasStyle
                        && document.Styles.FixedIndex14StyleName != null
                        && document.Styles.FixedIndex14StyleName != string.Empty)
                    {
                        entry = styleSheet.nhb(document.Styles.FixedIndex14StyleName, isCharacterStyle);
                        entry.ec(docId);
                        if (document.Styles.FixedIndex14StyleName != style.Name)
                        {
                            // Slot 14 went to the collection's named style, so the current style
                            // is handled again on the next pass to get its own slot. Without
                            // continue, its properties are also written onto the slot-14 entry.
                            i--;
                        }
                    }
                    else
                    {
                        entry = ListOverrideHandle.dr;
                        styleSheet.InsertStyleAt(14, entry);
                        styleIndex = styleSheet.nhb();
                        entry = styleSheet.nhb(style.Name, isCharacterStyle);
                        entry.ec(docId);
                        entry.ec(style.StyleId);
                    }
                }
                else
                {
                    styleIndex = styleSheet.nhb();
                    entry = styleSheet.nhb(style.Name, isCharacterStyle);
                    entry.ec(docId);
                    entry.ec(style.StyleId);
                }
            }

            if (paragraphStyle != null)
            {
                WriteListLevelOfParagraph((IDocumentEditor)host, paragraphStyle);
                SprmWriter.WriteParagraphProperties(entry.ek(), paragraphStyle.ParagraphFormat, (Paragraph)null);
                entry.ec(paragraphStyle.StyleId);
            }

            // Either signal removes sprm 19023 from the entry before export, so the export below
            // writes it afresh instead of keeping an earlier value.
            if (style.CharacterFormat.HasKey(68)
                || (style.CharacterFormat.Sprms != null && style.CharacterFormat.Sprms[19023] != null))
            {
                entry.ej().eel().Remove(19023);
            }

            CharacterSprmHelper.ExportCharacterProperties(style.CharacterFormat, entry.ej());
            entry.ei(style.IsPrimaryStyle);
            entry.ec(style.IsSemiHidden);
            entry.ef(style.UnhideWhenUsed);
            entry.ec(style.TypeCode);

            if (style.TableStyleData != null && style.TypeCode == WordStyleType.TableStyle)
            {
                // The table style bytes are copied into a new array of the same length, so the
                // entry does not share the style's buffer.
                entry.ec(new byte[style.TableStyleData.Length]);
                Buffer.BlockCopy(style.TableStyleData, 0, entry.eb(), 0, style.TableStyleData.Length);
            }

            // Only the first character style with a given name is mapped to its slot index. Later
            // duplicates keep the earlier value.
            if (characterStyle != null && !bookmarkIds.ContainsKey(style.Name))
            {
                bookmarkIds.Add(style.Name, styleIndex);
            }
        }

        int styleCount = document.Styles.Count;
        for (int j = 0; j < styleCount; j++)
        {
            style = document.Styles[j] as Style;
            if (string.IsNullOrEmpty(style.Name))
            {
                continue;
            }

            bool isCharStyle = style.StyleType == StyleType.CharacterStyle;
            // Base and next references use the style's own kind to look up the target. Link
            // references are looked up by style id instead.
            int ownIndex = styleSheet.IndexOfStyle(style.Name, isCharStyle);

            if (style.BaseStyle != null)
            {
                int baseIndex = styleSheet.IndexOfStyle(style.BaseStyle.Name, isCharStyle);
                styleSheet.nhd(ownIndex).ef(baseIndex);
            }

            if (style.NextStyle != null)
            {
                int nextIndex = styleSheet.IndexOfStyle(style.NextStyle, isCharStyle);
                styleSheet.nhd(ownIndex).ei(nextIndex);
            }

            if (!string.IsNullOrEmpty(style.LinkStyle))
            {
                int linkIndex = styleSheet.IndexOfStyleId(style.LinkStyle);
                styleSheet.nhd(ownIndex).eh(linkIndex);
            }
        }
    }
}
