/*
 * Imports one document element by element through the reader's cursor, then turns the collected
 * records into styles on the target document. ImportDocument walks the child elements. Each child
 * goes first to TryImportElement, which covers content, lists and fields, and then to a second
 * keyword table whose handlers fill footnote or endnote options, import state, or summary, value
 * and arrow records. Records the handlers build are added to the reader's style table. Only after
 * the last child does ImportStyles walk that table and create paragraph and character styles, so
 * base style and list lookups see every entry. The keyword tables are static dictionaries on
 * KeywordTables, built on first use and shared by every call.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class StyleImporter
{
    /// <summary>
    /// The class is used only through its static members, and the private constructor keeps callers
    /// outside it from creating an instance.
    /// </summary>
    private StyleImporter()
    {
    }

    /// <summary>
    /// Drives the whole import. Each child is handled by exactly one route: TryImportElement, a
    /// handler from the local table, or a skip, in that order of priority.
    /// </summary>
    internal static void ImportDocument(RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        // The loop ends when the cursor reports no further child.
        while (cursor.MoveToNextChild(BookmarkStart.b("", 16)))
        {
            // TryImportElement is asked first with nested set to false. A name it recognizes never
            // reaches the local table below, so a name present in both tables goes to
            // TryImportElement's handler.
            if (TryImportElement(reader, false))
            {
                continue;
            }
            string name = cursor.LocalName();
            if (name != null)
            {
                // The table is built once, on the first call, and reused by later calls. Each
                // value is the case number of the switch below.
                if (KeywordTables.TokenTable144 == null)
                {
                    KeywordTables.TokenTable144 = new Dictionary<string, int>(6)
                    {
                        { BookmarkStart.b("", 16), 0 },
                        { BookmarkStart.b("", 16), 1 },
                        { BookmarkStart.b("", 16), 2 },
                        { BookmarkStart.b("", 16), 3 },
                        { BookmarkStart.b("", 16), 4 },
                        { BookmarkStart.b("", 16), 5 }
                    };
                }
                int index;
                if (KeywordTables.TokenTable144.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // Each case hands the whole element to its handler and continues, so
                            // the Skip at the end of the loop body is not reached for it.
                            DocumentBuilder.WriteContent(reader, false);
                            continue;
                        case 1:
                            ImportNoteOptions(reader);
                            continue;
                        case 2:
                            ImportArrowInfo(reader);
                            continue;
                        case 3:
                            ImportValueRecord(reader);
                            continue;
                        case 4:
                            ImportSummary(reader);
                            continue;
                        case 5:
                            ImportStateValues(reader);
                            continue;
                    }
                }
            }
            // Reached for a null name, for a name in neither table, and for an index with no case.
            // The element is skipped so the loop moves on to the next child.
            cursor.Skip();
        }
        // Runs once after the last child has been read, before any style is built from the table.
        reader.ApplyParagraphState(true, false);
        // Must come after the loop: ImportStyles and the helpers it calls read the complete style
        // table, including records the handlers above added.
        ImportStyles(reader);
    }

    /// <summary>
    /// Gives the reader a fresh ImportState, then passes each recognized attribute to the matching
    /// SetEntry method on reader.FieldInfo(). Attributes with a null or unknown name are ignored.
    /// </summary>
    private static void ImportStateValues(RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        // The new ImportState is handed to the reader before any attribute is read, so earlier
        // values are not used for this element.
        reader.FieldInfo(new ImportState());
        while (cursor.MoveToNextAttribute())
        {
            string name = cursor.LocalName();
            if (name == null)
            {
                continue;
            }
            if (KeywordTables.TokenTable145 == null)
            {
                KeywordTables.TokenTable145 = new Dictionary<string, int>(10)
                {
                    { BookmarkStart.b("", 18), 0 },
                    { BookmarkStart.b("", 18), 1 },
                    { BookmarkStart.b("", 18), 2 },
                    { BookmarkStart.b("", 18), 3 },
                    { BookmarkStart.b("", 18), 4 },
                    { BookmarkStart.b("", 18), 5 },
                    { BookmarkStart.b("", 18), 6 },
                    { BookmarkStart.b("", 18), 7 },
                    { BookmarkStart.b("", 18), 8 },
                    { BookmarkStart.b("", 18), 9 }
                };
            }
            int index;
            if (!KeywordTables.TokenTable145.TryGetValue(name, out index))
            {
                continue;
            }
            // Index n calls SetEntryn with the attribute's raw string value, for example index 3
            // calls SetEntry3.
            switch (index)
            {
                case 0:
                    reader.FieldInfo().SetEntry0(cursor.Value());
                    break;
                case 1:
                    reader.FieldInfo().SetEntry1(cursor.Value());
                    break;
                case 2:
                    reader.FieldInfo().SetEntry2(cursor.Value());
                    break;
                case 3:
                    reader.FieldInfo().SetEntry3(cursor.Value());
                    break;
                case 4:
                    reader.FieldInfo().SetEntry4(cursor.Value());
                    break;
                case 5:
                    reader.FieldInfo().SetEntry5(cursor.Value());
                    break;
                case 6:
                    reader.FieldInfo().SetEntry6(cursor.Value());
                    break;
                case 7:
                    reader.FieldInfo().SetEntry7(cursor.Value());
                    break;
                case 8:
                    reader.FieldInfo().SetEntry8(cursor.Value());
                    break;
                case 9:
                    reader.FieldInfo().SetEntry9(cursor.Value());
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one SummaryRecord from the element's attributes and adds it to the style table, even
    /// when no attribute matched.
    /// </summary>
    private static void ImportSummary(RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        SummaryRecord summary = new SummaryRecord();
        while (cursor.MoveToNextAttribute())
        {
            // ReadTextAttribute gets the first chance at every attribute, since it fills the
            // fields common to every LabeledItem. Only attributes it does not take are looked up
            // by name here.
            if (RtfDocumentReader.ReadTextAttribute(cursor, (LabeledItem)summary))
            {
                continue;
            }
            string name = cursor.LocalName();
            if (name == null)
            {
                continue;
            }
            if (KeywordTables.TokenTable146 == null)
            {
                KeywordTables.TokenTable146 = new Dictionary<string, int>(9)
                {
                    { BookmarkStart.b("", 7), 0 },
                    { BookmarkStart.b("", 7), 1 },
                    { BookmarkStart.b("", 7), 2 },
                    { BookmarkStart.b("", 7), 3 },
                    { BookmarkStart.b("", 7), 4 },
                    { BookmarkStart.b("", 7), 5 },
                    { BookmarkStart.b("", 7), 6 },
                    { BookmarkStart.b("", 7), 7 },
                    { BookmarkStart.b("", 7), 8 }
                };
            }
            int index;
            if (!KeywordTables.TokenTable146.TryGetValue(name, out index))
            {
                continue;
            }
            // Each index stores the raw attribute string in one summary field. A repeated
            // attribute overwrites the earlier value.
            switch (index)
            {
                case 0:
                    summary.SetTitle2(cursor.Value());
                    break;
                case 1:
                    summary.SetAuthor(cursor.Value());
                    break;
                case 2:
                    summary.SetSubject(cursor.Value());
                    break;
                case 3:
                    summary.SetKeywords(cursor.Value());
                    break;
                case 4:
                    summary.SetComments(cursor.Value());
                    break;
                case 5:
                    summary.SetFirstBookmark(cursor.Value());
                    break;
                case 6:
                    summary.SetLastBookmark(cursor.Value());
                    break;
                case 7:
                    summary.SetCategory(cursor.Value());
                    break;
                case 8:
                    summary.SetStatus(cursor.Value());
                    break;
            }
        }
        // The record is added after every attribute has been read, so the table holds it fully
        // filled.
        reader.StyleTable().Add((LabeledItem)summary, false, false);
    }

    /// <summary>
    /// Returns true when the current element's name is in this table, meaning the caller must not
    /// process or skip it any further. Returns false for a null or unknown name. The nested flag is
    /// passed on to content writing, list application and field import.
    /// </summary>
    internal static bool TryImportElement(RtfDocumentReader reader, bool nested)
    {
        NodeCursor cursor = reader.CurrentToken();
        string name = cursor.LocalName();
        if (name == null)
        {
            return false;
        }
        if (KeywordTables.TokenTable147 == null)
        {
            KeywordTables.TokenTable147 = new Dictionary<string, int>(10)
            {
                { BookmarkStart.b("", 19), 0 },
                { BookmarkStart.b("", 19), 1 },
                { BookmarkStart.b("", 19), 2 },
                { BookmarkStart.b("", 19), 3 },
                { BookmarkStart.b("", 19), 4 },
                { BookmarkStart.b("", 19), 5 },
                { BookmarkStart.b("", 19), 6 },
                { BookmarkStart.b("", 19), 7 },
                { BookmarkStart.b("", 19), 8 },
                { BookmarkStart.b("", 19), 9 }
            };
        }
        int index;
        if (!KeywordTables.TokenTable147.TryGetValue(name, out index))
        {
            return false;
        }
        switch (index)
        {
            case 0:
                DocumentBuilder.WriteContent(reader, nested);
                return true;
            case 1:
                ListStyleImporter.ApplyListToDocument(reader, nested);
                return true;
            case 2:
                ListStyleImporter.CreateNamedListStyle(reader);
                return true;
            // Both names are handled by the same field import.
            case 3:
            case 4:
                FieldWriter.Import(reader, nested);
                return true;
            // These names are reported as handled without anything being read here, so
            // ImportDocument neither dispatches nor skips them.
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Builds a ValueRecord, lets ReadTextAttribute take the common attributes, and adds the record
    /// to the style table after the last attribute.
    /// </summary>
    private static void ImportValueRecord(RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        ValueRecord record = new ValueRecord();
        while (cursor.MoveToNextAttribute())
        {
            if (RtfDocumentReader.ReadTextAttribute(cursor, (LabeledItem)record))
            {
                continue;
            }
            string name = cursor.LocalName();
            if (name == null)
            {
                continue;
            }
            // Names are compared in order and the first equal one wins, so each attribute sets at
            // most one of the six values. A name matching none leaves the record unchanged.
            if (name == BookmarkStart.b("", 13))
            {
                record.SetPrimary(cursor.Value());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                record.SetSecondary(cursor.Value());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                record.SetTertiary(cursor.Value());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                record.SetQuaternary(cursor.Value());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                record.SetQuinary(cursor.Value());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                record.SetSenary(cursor.Value());
            }
        }
        reader.StyleTable().Add((LabeledItem)record, false, false);
    }

    /// <summary>
    /// Same pattern as ImportValueRecord, but the record has only two values.
    /// </summary>
    private static void ImportArrowInfo(RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        ArrowInfo arrow = new ArrowInfo();
        while (cursor.MoveToNextAttribute())
        {
            if (RtfDocumentReader.ReadTextAttribute(cursor, (LabeledItem)arrow))
            {
                continue;
            }
            string name = cursor.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 15))
            {
                arrow.SetPrimary(cursor.Value());
            }
            else if (name == BookmarkStart.b("", 15))
            {
                arrow.SetSecondary(cursor.Value());
            }
        }
        reader.StyleTable().Add((LabeledItem)arrow, false, false);
    }

    /// <summary>
    /// Fills the footnote or endnote options of the target document, chosen by the element's type
    /// attribute. A missing or empty type returns before any option is touched.
    /// </summary>
    private static void ImportNoteOptions(RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        string noteType = cursor.GetAttribute(BookmarkStart.b("", 11), "");
        if (noteType == "")
        {
            return;
        }
        // Any type value other than this one selects the footnote options.
        bool isEndnote = noteType == BookmarkStart.b("", 11);
        FootEndnoteOptions options = isEndnote
            ? reader.TargetDocument().EndnoteOptions
            : reader.TargetDocument().FootnoteOptions;
        // Number format and start number are reset first, so an attribute the element omits leaves
        // None and 0 rather than an earlier value.
        options.SetOption(FootnoteNumberFormat.None);
        options.SetStartNumber(0);
        // The cursor is placed on the element before the attribute walk.
        cursor.MoveToElement();
        while (cursor.MoveToNextAttribute())
        {
            string name = cursor.LocalName();
            if (name == null)
            {
                continue;
            }
            if (KeywordTables.TokenTable148 == null)
            {
                KeywordTables.TokenTable148 = new Dictionary<string, int>(13)
                {
                    { BookmarkStart.b("", 11), 0 },
                    { BookmarkStart.b("", 11), 1 },
                    { BookmarkStart.b("", 11), 2 },
                    { BookmarkStart.b("", 11), 3 },
                    { BookmarkStart.b("", 11), 4 },
                    { BookmarkStart.b("", 11), 5 },
                    { BookmarkStart.b("", 11), 6 },
                    { BookmarkStart.b("", 11), 7 },
                    { BookmarkStart.b("", 11), 8 },
                    { BookmarkStart.b("", 11), 9 },
                    { BookmarkStart.b("", 11), 10 },
                    { BookmarkStart.b("", 11), 11 },
                    { BookmarkStart.b("", 11), 12 }
                };
            }
            int index;
            if (!KeywordTables.TokenTable148.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    // Cases 0 and 1 pass the same arguments except for the last flag.
                    ImportNoteStyle(reader, cursor.Value(), isEndnote, false);
                    break;
                case 1:
                    ImportNoteStyle(reader, cursor.Value(), isEndnote, true);
                    break;
                case 2:
                    // The stored start number is the attribute's integer plus one. An attribute of
                    // 0 gives 1, and 4 gives 5.
                    options.SetStartNumber(cursor.IntValue() + 1);
                    break;
                case 3:
                    // SetOption is chosen by the type of its argument, so cases 3 to 5 set
                    // position, number format and restart rule respectively.
                    options.SetOption(ValueConverter2.ToNotePosition(cursor.Value()));
                    break;
                case 4:
                    options.SetOption(ValueConverter2.ToNoteNumberFormat(cursor.Value()));
                    break;
                case 5:
                    options.SetOption(ValueConverter2.ToNoteRestartRule(cursor.Value()));
                    break;
            }
        }
    }

    /// <summary>
    /// Does nothing for a null or empty name. Otherwise it finds the style table entry under the
    /// sanitized name, creates a character style titled like that entry, and copies the entry's
    /// character attributes into it when it has any.
    /// </summary>
    private static void ImportNoteStyle(RtfDocumentReader reader, string styleName, bool isEndnote, bool isReference)
    {
        if (!CommonHelper.IsNotNullOrEmpty(styleName))
        {
            return;
        }
        CharacterNode node = (CharacterNode)(object)reader.StyleTable().Find(DocumentFormatHelper.SanitizeIdentifier(styleName), (string)null, false, false);
        Style noteStyle = Style.CreateStyle(StyleType.CharacterStyle, reader.TargetDocument());
        noteStyle.Name = node.Title();
        if (node.CharacterAttributes() != null)
        {
            ((FormatBase)node.CharacterAttributes()).CopyAttributesTo((FormatBase)noteStyle.RunPr);
        }
    }

    /// <summary>
    /// Walks the style table by index and turns each DocumentNode entry into a paragraph or
    /// character style on the target document. Entries of any other type are skipped.
    /// </summary>
    private static void ImportStyles(RtfDocumentReader reader)
    {
        for (int i = 0; i < reader.StyleTable().Count(); i++)
        {
            DocumentNode node = reader.StyleTable().ItemAt(i) as DocumentNode;
            if (node == null)
            {
                continue;
            }
            // The entry's kind string decides the route. Paragraph entries go to
            // ImportParagraphStyle, which also imports their base styles.
            if (node.Kind() == BookmarkStart.b("", 12))
            {
                ImportParagraphStyle(reader, node);
            }
            if (node.Kind() == BookmarkStart.b("", 12))
            {
                // A character entry is imported when its title is empty or when the document has
                // no style with that title yet. An empty title still stops inside
                // ImportCharacterStyle, so in practice only new titles produce a style.
                if (!CommonHelper.IsNotNullOrEmpty(node.Title())
                    || reader.TargetDocument().Styles.FindStyle(node.Title(), false) == null)
                {
                    ImportCharacterStyle(reader, node);
                }
            }
        }
        // Runs once after every table entry has been processed.
        CompleteStyleImport(reader);
    }

    /// <summary>
    /// Creates and adds a character style for the entry, unless a list in the style table names it
    /// or its title is empty. The list check runs first.
    /// </summary>
    private static void ImportCharacterStyle(RtfDocumentReader reader, DocumentNode node)
    {
        if (IsUsedByList(reader, node))
        {
            return;
        }
        CharacterNode characterNode = (CharacterNode)(object)node;
        if (!CommonHelper.IsNotNullOrEmpty(node.Title()))
        {
            return;
        }
        Style paraStyle = CreateStyle(StyleType.CharacterStyle, node.Title().ToString(), reader.TargetDocument());
        if (characterNode.CharacterAttributes() != null)
        {
            ((FormatBase)characterNode.CharacterAttributes()).CopyAttributesTo((FormatBase)paraStyle.RunPr);
        }
        reader.TargetDocument().Styles.AddStyle(paraStyle, null);
    }

    /// <summary>
    /// Returns true as soon as any INamedStyleList in the style table has this entry's title among
    /// its style names. The whole table is scanned on each call.
    /// </summary>
    private static bool IsUsedByList(RtfDocumentReader reader, DocumentNode node)
    {
        for (int i = 0; i < reader.StyleTable().Count(); i++)
        {
            INamedStyleList list = reader.StyleTable().ItemAt(i) as INamedStyleList;
            if (list != null && list.StyleNames().Contains(node.Title()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds an empty style of the requested kind. Paragraph type gives a ParagraphStyle, and
    /// every other type gives a CharacterStyleImpl. The document argument must be a Document
    /// because of the casts.
    /// </summary>
    private static Style CreateStyle(StyleType type, string name, DocumentObject document)
    {
        Style style;
        if (type == StyleType.ParagraphStyle)
        {
            style = new ParagraphStyle((Document)document, false);
        }
        else
        {
            style = new CharacterStyleImpl((Document)document);
        }
        // The style id is derived from the name and assigned against the document's existing
        // styles before the name itself is set.
        string styleId = ValueConverter2.ToStyleId(name);
        StyleIdWriter.Assign(styleId, ((Document)document).Styles, false, style);
        style.SetName(name);
        return style;
    }

    /// <summary>
    /// An entry with an empty title supplies the document defaults. A titled entry becomes a
    /// paragraph style, unless a style is already found under its id-converted title. Its base
    /// style is imported first, then linked.
    /// </summary>
    private static void ImportParagraphStyle(RtfDocumentReader reader, DocumentNode node)
    {
        if (!CommonHelper.IsNotNullOrEmpty(node.Title()))
        {
            BreakRecord defaults = (BreakRecord)(object)node;
            if (defaults.CharacterAttributes() != null)
            {
                // A new CharacterFormat replaces the document default before the entry's
                // attributes are copied, so none of the old default attributes remain.
                reader.TargetDocument().DefCharFormat = new CharacterFormat(reader.TargetDocument());
                ((FormatBase)defaults.CharacterAttributes()).CopyAttributesTo((FormatBase)reader.TargetDocument().DefCharFormat);
            }
            if (defaults.ParagraphAttributes() != null)
            {
                reader.TargetDocument().DefParaFormat = new ParagraphFormat(reader.TargetDocument());
                ((FormatBase)defaults.ParagraphAttributes()).CopyAttributesTo((FormatBase)reader.TargetDocument().DefParaFormat);
            }
            return;
        }

        string text = ValueConverter2.ToStyleId(node.Title());
        // This early return also ends the recursion below: a base style that was imported already
        // is not built a second time.
        if (reader.TargetDocument().Styles.FindByName(text) != null)
        {
            return;
        }

        Style para = CreateStyle(StyleType.ParagraphStyle, node.Title(), reader.TargetDocument());
        BreakRecord record = (BreakRecord)(object)node;
        if (record.CharacterAttributes() != null)
        {
            record.CharacterAttributes().CopyPropertiesTo(para.RunPr);
        }
        if (record.ParagraphAttributes() != null && para.ParaPr != null)
        {
            record.ParagraphAttributes().CopyPropertiesTo(para.ParaPr);
        }
        // A level of -1 means no level is set. Any other level is stored as a byte, so a level of
        // 2 is stored as 2.
        if (record.Level() != -1)
        {
            para.ParaPr.SetAttr(1280, (byte)record.Level());
        }

        // Most styles are simply added. The style whose identifier is Normal is instead made the
        // default paragraph style, with a fixed name and id, and then added.
        if (para.StyleIdentifier != StyleIdentifier.Normal)
        {
            reader.TargetDocument().Styles.AddStyle(para, null);
        }
        else
        {
            para.QuickFormat = true;
            reader.TargetDocument().Styles.DefaultParaStyle = para as ParagraphStyle;
            para.Name = BookmarkStart.b("", 1);
            para.StyleId = BookmarkStart.b("", 1);
            reader.TargetDocument().Styles.AddStyle(para, null);
        }

        // A style without a base name is finished here.
        if (node.BaseStyleName() == null)
        {
            return;
        }
        string baseStyleName = node.BaseStyleName();
        // The base entry is looked up in the style table. ImportParagraphStyle then adds it to the
        // document if it is not there yet, before ApplyBaseStyle links this style to it by name.
        DocumentNode baseNode = (DocumentNode)(object)reader.StyleTable().Find(node.BaseStyleName(), BookmarkStart.b("", 1), reader.IsFieldResult(), false);
        ImportParagraphStyle(reader, baseNode);
        para.ApplyBaseStyle(baseStyleName);
    }
}
