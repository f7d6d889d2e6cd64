/*
 * Converts field elements read from an RTF reader's current token into field objects appended to a
 * paragraph of the reader's target document. DispatchFieldCode looks the token's local name up in
 * a keyword table built on first use and routes the resulting index to one helper. Most helpers
 * build a field code string, read the token's text as the shown result, and end in InsertField,
 * which appends the field, separator, result range and end mark in that order.
 * InsertHyperlinkField builds its own field and hands its result to
 * ParagraphWriter.AppendFieldResult. The keyword tables live in static KeywordTables fields and
 * are shared by all calls, and some helpers write into the CharacterFormat the caller passed in.
 */
using System.Collections.Generic;

/// <summary>
/// Stateless collection of static routines that share the reader's current token as their input and
/// the paragraph as their output.
/// </summary>
internal class FieldInserter
{
    /// <summary>
    /// Private so the type cannot be instantiated; every member is static.
    /// </summary>
    private FieldInserter()
    {
    }

    /// <summary>
    /// Returns true when the current token's local name is a known keyword and a helper ran, and
    /// false when the name is null or not in the table. Each helper reads its own attributes and
    /// text from reader.CurrentToken(), so the reader must be positioned on the field element
    /// before this is called.
    /// </summary>
    internal static bool DispatchFieldCode(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style, BreakRecord breakRecord, WelriTec.DocumentObject owner)
    {
        // The same cursor object is passed on to InsertAutoNumberText and used here for attribute
        // reads, so attributes are read from the element being dispatched.
        NodeCursor cursor = reader.CurrentToken();
        string text;
        // A null local name skips the table entirely and falls through to the final return false.
        if ((text = cursor.GetLocalName()) != null)
        {
            // The table is built once and stored in a static field, so later calls reuse it. Its
            // capacity of 37 matches the 37 entries added below.
            if (KeywordTables.TokenTable149 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(37);
                dictionary.Add("DATE", 0);
                dictionary.Add("REVNUM", 1);
                dictionary.Add("EDITTIME", 2);
                dictionary.Add("PRINTDATE", 3);
                dictionary.Add("SUBJECT", 4);
                dictionary.Add("KEYWORD", 5);
                dictionary.Add("AUTHOR", 6);
                dictionary.Add("HYPERLINK", 7);
                dictionary.Add("INDEX", 8);
                dictionary.Add("MERGEREC", 9);
                dictionary.Add("SEQ", 10);
                dictionary.Add("INFO", 11);
                dictionary.Add("FILENAME", 12);
                dictionary.Add("USERINITIALS", 13);
                dictionary.Add("USERADDRESS", 14);
                dictionary.Add("NUMPAGES", 15);
                dictionary.Add("NOTEREF", 16);
                dictionary.Add("NUMWORDS", 17);
                dictionary.Add("TIME", 18);
                dictionary.Add("SELECT", 19);
                dictionary.Add("COMPARE", 20);
                dictionary.Add("IF", 21);
                dictionary.Add("=(EQUAL)", 22);
                dictionary.Add("MERGESEQ", 23);
                dictionary.Add("CREATEDATE", 24);
                dictionary.Add("USERNAME", 25);
                dictionary.Add("SAVEDATE", 26);
                dictionary.Add("PAGEREF", 27);
                dictionary.Add("TEMPLATE", 28);
                dictionary.Add("TITLE", 29);
                dictionary.Add("NEXT", 30);
                dictionary.Add("TOC", 31);
                dictionary.Add("COMMENTS", 32);
                dictionary.Add("PAGE", 33);
                dictionary.Add("POSITION", 34);
                dictionary.Add("LASTSAVEDBY", 35);
                dictionary.Add("MERGEFIELD", 36);
                KeywordTables.TokenTable149 = dictionary;
            }
            int num;
            // Names are matched exactly, case included, because the dictionary uses the default
            // string comparer. For example, "page" in lower case is not found and the method
            // returns false without touching the paragraph.
            if (!KeywordTables.TokenTable149.TryGetValue(text, out num))
            {
                return false;
            }
            // The index, not the keyword text, picks the helper and the FieldType. Several indices
            // share one helper and differ only in the code prefix or field type they pass.
            switch (num)
            {
                case 0:
                    FieldInserter.InsertReferenceField(reader, paragraph, format, style);
                    break;
                case 1:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldRevisionNum, "REVNUM @1", format, style);
                    break;
                case 2:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldEditTime, "EDITTIME @1", format, style);
                    break;
                case 3:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldKeyWord, "KEYWORDS @1", format, style);
                    break;
                case 4:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldSubject, "SUBJECT @1", format, style);
                    break;
                case 5:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldComments, "COMMENTS @1", format, style);
                    break;
                case 6:
                    FieldInserter.InsertHyperlinkField(reader, paragraph, breakRecord, owner, format, style);
                    break;
                case 7:
                    // GetAttribute defaults to null here, and string.Format writes null as empty
                    // text, so a missing attribute yields the code "MERGEFIELD " with a trailing
                    // space.
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldMergeField, string.Format("MERGEFIELD {0}", cursor.GetAttribute("@0", null)), format, style);
                    break;
                case 8:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldNext, "@1 @0", format, style);
                    break;
                case 9:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldMergeRec, "MERGEREC @1", format, style);
                    break;
                case 10:
                    // The default here is the empty string, so a missing attribute gives "SEQ "
                    // rather than failing.
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldSequence, string.Format("SEQ {0}", cursor.GetAttribute("@0", "")), format, style);
                    break;
                case 11:
                {
                    // When the attribute is absent, the literal default is passed to
                    // FormatWithKeyword in place of a name.
                    string fileName = cursor.GetAttribute("@0", "FILENAME");
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldFileName, DocumentFormatHelper.FormatWithKeyword(fileName), format, style);
                    break;
                }
                case 12:
                {
                    // The default value equals the attribute key itself, so an absent attribute
                    // passes that key text on to FormatWithKeyword.
                    string templateName = cursor.GetAttribute("@0", "@0");
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldTemplate, DocumentFormatHelper.FormatWithKeyword(templateName), format, style);
                    break;
                }
                case 13:
                    FieldInserter.InsertSetField(reader, paragraph, format, style);
                    break;
                case 14:
                    FieldInserter.InsertRefField(reader, paragraph, format, style);
                    break;
                case 15:
                    // ReadFormatSwitch runs while the arguments are evaluated, before
                    // InsertFieldWithText is entered. Its cursor.Skip() therefore happens before
                    // InsertFieldWithText calls ReadText on the same token.
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldPage, string.Format("PAGE {0}", FieldInserter.ReadFormatSwitch(reader)), format, style);
                    break;
                case 16:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldUserName, "USERNAME @1", format, style);
                    break;
                case 17:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldUserInitials, "USERINITIALS @1", format, style);
                    break;
                case 18:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldAuthor, "AUTHOR @1", format, style);
                    break;
                case 19:
                    FieldInserter.InsertStyledField(reader, paragraph, "DATE", WelriTec.FieldType.FieldDate, format, style);
                    break;
                case 20:
                    FieldInserter.InsertStyledField(reader, paragraph, "TIME", WelriTec.FieldType.FieldDate, format, style);
                    break;
                // Indices 21 and 22 share one branch, as do 23/24 and 26/27, so two keywords
                // produce the same field type and code prefix.
                case 21:
                case 22:
                    FieldInserter.InsertStyledField(reader, paragraph, "PRINTDATE", WelriTec.FieldType.FieldPrintDate, format, style);
                    break;
                case 23:
                case 24:
                    FieldInserter.InsertStyledField(reader, paragraph, "CREATEDATE", WelriTec.FieldType.FieldCreateDate, format, style);
                    break;
                case 25:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldTitle, "TITLE @1", format, style);
                    break;
                case 26:
                case 27:
                    FieldInserter.InsertStyledField(reader, paragraph, "SAVEDATE", WelriTec.FieldType.FieldSaveDate, format, style);
                    break;
                case 28:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldLastSavedBy, "LASTSAVEDBY @1", format, style);
                    break;
                case 29:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldDocProperty, "DOCPROPERTY @1", format, style);
                    break;
                // Indices 29 and 30 take identical actions and both produce a DOCPROPERTY field
                // with the same code text.
                case 30:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldDocProperty, "DOCPROPERTY @1", format, style);
                    break;
                case 31:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldNumPages, string.Format("NUMPAGES {0}", FieldInserter.ReadFormatSwitch(reader)), format, style);
                    break;
                case 32:
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldNumWords, string.Format("NUMWORDS {0}", FieldInserter.ReadFormatSwitch(reader)), format, style);
                    break;
                case 33:
                    FieldInserter.SkipSymbolField(reader, paragraph, format, style);
                    break;
                case 34:
                    FieldInserter.SkipPositionField(reader, paragraph, format, style);
                    break;
                case 35:
                {
                    string propertyName = cursor.GetAttribute("@0", "");
                    // The property name is wrapped in double quotes so that a name containing
                    // spaces stays a single argument in the field code. An empty attribute gives
                    // DOCPROPERTY "".
                    FieldInserter.InsertFieldWithText(reader, paragraph, WelriTec.FieldType.FieldDocProperty, string.Format("DOCPROPERTY \"{0}\"", propertyName), format, style);
                    break;
                }
                case 36:
                    // This branch adds plain text rather than a Field, and it ignores the format
                    // and style that the other branches apply.
                    FieldInserter.InsertAutoNumberText(reader, paragraph, cursor);
                    break;
                default:
                    return false;
            }
            // Reached after any case that breaks, so the return is true even for helpers that add
            // nothing to the paragraph.
            return true;
        }
        return false;
    }

    private static void InsertAutoNumberText(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, NodeCursor cursor)
    {
        // All three attributes default to null, and string.Format renders a null argument as empty
        // text.
        string level = cursor.GetAttribute("@0", null);
        string outlineLevel = cursor.GetAttribute("@1", null);
        string legalLevel = cursor.GetAttribute("@2", null);
        ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)reader.TargetDocument(), string.Format("AUTONUM {0} AUTONUMOUT {1} AUTONUMLGL {2}", level, (outlineLevel == null) ? "" : string.Format("AUTONUMOUT {0}", outlineLevel), (legalLevel == null) ? "" : string.Format("AUTONUMLGL {0}", legalLevel)), new WelriTec.Formatting.CharacterFormat()));
    }

    /// <summary>
    /// Chooses between a page-reference field and a plain reference field from the first attribute,
    /// then delegates to InsertFieldWithText, which reads the token text as the field result.
    /// </summary>
    private static void InsertReferenceField(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        // The default equals the compared value, so a token without this attribute takes the first
        // branch and becomes a FieldPageRef.
        string kind = reader.CurrentToken().GetAttribute("@0", "@0");
        // The target defaults to empty, so a missing target yields the code "PAGEREF " or "REF ".
        string target = reader.CurrentToken().GetAttribute("@1", "");
        // FieldRef is the initial value, and only the first branch changes it to FieldPageRef.
        WelriTec.FieldType fieldType = WelriTec.FieldType.FieldRef;
        string code;
        if (kind == "@0" || kind.StartsWith("@0"))
        {
            code = string.Format("PAGEREF {0}", target);
            fieldType = WelriTec.FieldType.FieldPageRef;
        }
        else if (kind == "@1")
        {
            code = string.Format("REF {0}", target);
        }
        else
        {
            code = string.Format("REF {0}", target);
        }
        FieldInserter.InsertFieldWithText(reader, paragraph, fieldType, code, format, style);
    }

    /// <summary>
    /// Builds a hyperlink field by hand instead of through InsertField, because its shown result
    /// comes from ParagraphWriter.AppendFieldResult rather than from plain token text. Children are
    /// appended in this order: the field, an optional separator, the result content and the end
    /// mark.
    /// </summary>
    internal static void InsertHyperlinkField(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, BreakRecord breakRecord, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        // The element name is taken before the cursor is advanced by the Read loop below, so it
        // describes the hyperlink element itself and not one of its children.
        NodeCursor cursor = reader.CurrentToken();
        string text = cursor.GetElementName();
        WelriTec.Fields.Field field = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)reader.TargetDocument());
        field.Type = WelriTec.FieldType.FieldHyperlink;
        // The Hyperlink wrapper is bound to the field so that setting its Type and BookmarkName
        // below acts on this field.
        WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(field);
        ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)field);
        // Both values start empty, so if no matching child is found the address stays empty and no
        // separator is added.
        string address = "";
        string subAddress = "";
        // The loop walks every remaining child. If a name occurs more than once, the last value
        // read wins.
        while (cursor.Read())
        {
            string name = cursor.GetLocalName();
            if (name == "@0")
            {
                address = DocumentFormatHelper.StripLeadingMarker(cursor.ReadValue());
            }
            else if (name == "@1")
            {
                subAddress = cursor.ReadValue();
            }
        }
        // The separator is added only when the element name matches and an address exists. In any
        // other case the field gets an end mark but no Separator.
        if (text == "@2" && CommonHelper.IsNotNullOrEmpty(address))
        {
            // An address that starts with the marker is treated as a bookmark. The marker is
            // removed wherever it appears, and the remainder becomes both the bookmark name and
            // the field value.
            if (address.StartsWith("@1"))
            {
                hyperlink.Type = WelriTec.Documents.HyperlinkType.Bookmark;
                string value = address.Replace("@1", string.Empty);
                hyperlink.BookmarkName = value;
                field.m_fieldValue = value;
            }
            else
            {
                // Non-bookmark addresses have the marker replaced inside the address and are then
                // wrapped in it, and the field code embeds that value between quotes followed by a
                // trailing space.
                field.m_fieldValue = "@1" + address.Replace("@1", "@0") + "@1";
                field.Code = string.Format("HYPERLINK \"{0}\" ", field.m_fieldValue);
            }
            // The separator must be appended before AppendFieldResult runs, so that the result
            // content lands between the separator and the end mark.
            WelriTec.Fields.FieldMark separatorMark = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)reader.TargetDocument(), WelriTec.Documents.FieldMarkType.FieldSeparator);
            ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)separatorMark);
            field.Separator = separatorMark;
        }
        // The address and sub-address are published on the reader as the current style name and
        // style id while the result is written, and they are cleared right after.
        if (text == "@2")
        {
            reader.CurrentStyleName(address);
            reader.CurrentStyleId(subAddress);
        }
        ParagraphWriter.AppendFieldResult(reader, paragraph, "@2", breakRecord, owner);
        if (text == "@2")
        {
            // Resetting both to null keeps content parsed after this hyperlink from picking up the
            // link's values.
            reader.CurrentStyleName(null);
            reader.CurrentStyleId(null);
        }
        // The break record's character format is merged into the caller's format object, so the
        // caller sees that change after this method returns.
        if (breakRecord != null && breakRecord.GetCharacterFormat() != null)
        {
            format.ImportFormat(breakRecord.GetCharacterFormat());
        }
        // The end mark is appended after the result content, which closes the field around
        // everything AppendFieldResult added.
        WelriTec.Fields.FieldMark fieldMark = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)reader.TargetDocument(), WelriTec.Documents.FieldMarkType.FieldEnd);
        ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)fieldMark);
        field.End = fieldMark;
    }

    /// <summary>
    /// Emits a SET field and a REF field for the same name, then adds an empty bookmark of that
    /// name if the document has none yet.
    /// </summary>
    private static void InsertSetField(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        NodeCursor cursor = reader.CurrentToken();
        WelriTec.Document document = reader.TargetDocument();
        string name = cursor.GetAttribute("@0", null);
        string value = cursor.GetAttribute("@1", null);
        // When the value attribute is missing or empty, the token's text is used as the value.
        // This read happens before the early-return check below.
        if (!CommonHelper.IsNotNullOrEmpty(value))
        {
            value = cursor.ReadText();
        }
        string kind = cursor.GetAttribute("@2", null);
        // Nothing is added when the name is missing or the kind attribute equals the excluded
        // value.
        if (!CommonHelper.IsNotNullOrEmpty(name) || kind == "@3")
        {
            return;
        }
        // The value is passed both inside the SET code and as the shown result, and the REF field
        // below shows the same value.
        FieldInserter.InsertField(reader, paragraph, WelriTec.FieldType.FieldSet, string.Format("SET {0} {1}", name, value), value, format, style);
        FieldInserter.InsertField(reader, paragraph, WelriTec.FieldType.FieldRef, string.Format("REF {0}", name), value, format, style);
        // num counts the bookmarks before the first match. It equals Bookmarks.Count only when no
        // bookmark matched. For example, with bookmarks A and B, the name C gives num 2, which
        // equals the count, so a bookmark is added; the name B stops at num 1, so none is added.
        int num = 0;
        foreach (object obj in document.Bookmarks)
        {
            WelriTec.Bookmark bookmark = (WelriTec.Bookmark)obj;
            if (CommonHelper.MatchesText(name, bookmark.Name))
            {
                break;
            }
            num++;
        }
        // Adding BookmarkStart and BookmarkEnd back to back makes a bookmark with an empty span at
        // the current point in the paragraph.
        if (num == document.Bookmarks.Count)
        {
            ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)new WelriTec.BookmarkStart((WelriTec.Interface.IDocument)document, name));
            ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)new WelriTec.BookmarkEnd((WelriTec.Interface.IDocument)document, name));
        }
    }

    /// <summary>
    /// Adds a REF field whose shown result is the token's text. The text is read before the name
    /// check, so it is read even when no field is added.
    /// </summary>
    private static void InsertRefField(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        NodeCursor cursor = reader.CurrentToken();
        string name = cursor.GetAttribute("@0", null);
        string resultText = cursor.ReadText();
        if (CommonHelper.IsNotNullOrEmpty(name))
        {
            FieldInserter.InsertField(reader, paragraph, WelriTec.FieldType.FieldRef, string.Format("REF {0}", name), resultText, format, style);
        }
    }

    private static void SkipPositionField(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
    }

    internal static void SkipFieldNode(RtfDocumentReader reader, WelriTec.DocumentObject owner, FieldNode3 node, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
    }

    private static void SkipSymbolField(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
    }

    /// <summary>
    /// Looks up a field definition by the token's first attribute and uses it both for formatting
    /// and for the switch text that follows fieldName in the code.
    /// </summary>
    private static void InsertStyledField(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, string fieldName, WelriTec.FieldType fieldType, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        NodeCursor cursor = reader.CurrentToken();
        string str = cursor.GetAttribute("@0", null);
        // The lookup passes reader.IsFieldResult(), so the same attribute can resolve differently
        // depending on the reader's state. A null attribute is passed on unchanged.
        FieldDefinition definition = (FieldDefinition)reader.StyleTable().Find(str, null, reader.IsFieldResult(), true);
        // When a definition with a character format exists, it is copied onto the caller's format
        // object, and that object is then used for the field and all its marks.
        if (definition != null && definition.GetCharacterFormat() != null)
        {
            ((WelriTec.Formatting.FormatBase)definition.GetCharacterFormat()).CopyTo((WelriTec.Formatting.FormatBase)format);
        }
        // Without a definition the switch text is empty. For example, fieldName "DATE" then gives
        // the code "DATE " with a trailing space.
        string switchText = (definition != null) ? definition.ToSwitchText() : string.Empty;
        FieldInserter.InsertField(reader, paragraph, fieldType, string.Format("{0} {1}", fieldName, switchText), cursor.ReadText(), format, style);
    }

    /// <summary>
    /// Returns the token's attribute unchanged when it is one of the letters listed in the table,
    /// and the empty string for any other value. For example, "X" returns "X", "Y" returns ""
    /// because only lower-case "y" is listed, and "b" returns "".
    /// </summary>
    private static string ReadFormatSwitch(RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        // The cursor is advanced before the attribute is read, so the attribute comes from the
        // position after the skip, not from the field element.
        cursor.Skip();
        string text = cursor.GetAttribute("@0", "");
        int num;
        // With an empty-string default this is null only when GetAttribute itself returns null.
        if (text != null)
        {
            // Built once on first use and cached in a static field, like the keyword table in
            // DispatchFieldCode. Its capacity of 31 matches the 31 entries.
            if (KeywordTables.TokenTable150 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(31);
                dictionary.Add("a", 0);
                dictionary.Add("A", 1);
                dictionary.Add("c", 2);
                dictionary.Add("C", 3);
                dictionary.Add("d", 4);
                dictionary.Add("D", 5);
                dictionary.Add("e", 6);
                dictionary.Add("E", 7);
                dictionary.Add("f", 8);
                dictionary.Add("F", 9);
                dictionary.Add("k", 10);
                dictionary.Add("K", 11);
                dictionary.Add("l", 12);
                dictionary.Add("L", 13);
                dictionary.Add("m", 14);
                dictionary.Add("M", 15);
                dictionary.Add("n", 16);
                dictionary.Add("N", 17);
                dictionary.Add("p", 18);
                dictionary.Add("P", 19);
                dictionary.Add("r", 20);
                dictionary.Add("R", 21);
                dictionary.Add("s", 22);
                dictionary.Add("S", 23);
                dictionary.Add("t", 24);
                dictionary.Add("T", 25);
                dictionary.Add("u", 26);
                dictionary.Add("U", 27);
                dictionary.Add("x", 28);
                dictionary.Add("X", 29);
                dictionary.Add("y", 30);
                KeywordTables.TokenTable150 = dictionary;
            }
            if (KeywordTables.TokenTable150.TryGetValue(text, out num))
            {
                switch (num)
                {
                    case 0:
                        return "a";
                    case 1:
                        return "A";
                    case 2:
                        return "c";
                    case 3:
                        return "C";
                    case 4:
                        return "d";
                    case 5:
                        return "D";
                    case 6:
                        return "e";
                    case 7:
                        return "E";
                    case 8:
                        return "f";
                    case 9:
                        return "F";
                    case 10:
                        return "k";
                    case 11:
                        return "K";
                    case 12:
                        return "l";
                    case 13:
                        return "L";
                    case 14:
                        return "m";
                    case 15:
                        return "M";
                    case 16:
                        return "n";
                    case 17:
                        return "N";
                    case 18:
                        return "p";
                    case 19:
                        return "P";
                    case 20:
                        return "r";
                    case 21:
                        return "R";
                    case 22:
                        return "s";
                    case 23:
                        return "S";
                    case 24:
                        return "t";
                    case 25:
                        return "T";
                    case 26:
                        return "u";
                    case 27:
                        return "U";
                    case 28:
                        return "x";
                    case 29:
                        return "X";
                    case 30:
                        return "y";
                }
            }
        }
        // Reached for null, unlisted and case-mismatched values, so callers get a code such as
        // "PAGE " with nothing after the space.
        return "";
    }

    /// <summary>
    /// Reads the current token's text as the field result and forwards it with the given code to
    /// InsertField.
    /// </summary>
    private static void InsertFieldWithText(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, WelriTec.FieldType fieldType, string code, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        NodeCursor cursor = reader.CurrentToken();
        string text = cursor.ReadText();
        FieldInserter.InsertField(reader, paragraph, fieldType, code, text, format, style);
    }

    /// <summary>
    /// Appends a field and its result to the paragraph. Merge fields keep the result as their own
    /// Text, while every other type gets a separator, a result text range and an end mark as
    /// separate siblings, all using one format.
    /// </summary>
    private static void InsertField(RtfDocumentReader reader, WelriTec.Documents.Paragraph paragraph, WelriTec.FieldType fieldType, string code, string resultText, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        // A null format falls back to the paragraph's break character format, so every piece added
        // below has a format to apply.
        if (format == null)
        {
            format = paragraph.BreakCharacterFormat;
        }
        WelriTec.Fields.Field field;
        // Merge fields are created as the MergeField subtype, and only they get ParseFieldCode and
        // a direct Text assignment below.
        if (fieldType == WelriTec.FieldType.FieldMergeField)
        {
            field = new WelriTec.Fields.MergeField(reader.TargetDocument());
        }
        else
        {
            field = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)reader.TargetDocument());
        }
        string trimmedCode = code.Trim();
        if (trimmedCode.EndsWith(" Quot"))
        {
            code = trimmedCode.Substring(0, trimmedCode.Length - 2);
        }
        // The code is stored untrimmed unless the suffix branch above replaced it, so leading or
        // trailing spaces from the format strings stay in Code.
        field.Code = code;
        if (fieldType == WelriTec.FieldType.FieldMergeField)
        {
            field.ParseFieldCode(field.Code);
        }
        field.ApplyCharacterFormat(format);
        // The type is set after the code is assigned and after ParseFieldCode has run.
        field.Type = fieldType;
        ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)field);
        // The field is added to the paragraph before its marks, which keeps the child order field,
        // separator, result, end.
        if (fieldType == WelriTec.FieldType.FieldMergeField)
        {
            field.Text = resultText;
        }
        else
        {
            WelriTec.Fields.FieldMark fieldMark = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)reader.TargetDocument(), WelriTec.Documents.FieldMarkType.FieldSeparator);
            fieldMark.ApplyCharacterFormat(format);
            WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)reader.TargetDocument());
            textRange.Text = resultText;
            textRange.ApplyCharacterFormat(format);
            WelriTec.Fields.FieldMark fieldMark2 = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)reader.TargetDocument(), WelriTec.Documents.FieldMarkType.FieldEnd);
            fieldMark2.ApplyCharacterFormat(format);
            // Separator and End are set before the marks are added, so the field refers to both
            // marks by the time they join the paragraph.
            field.Separator = fieldMark;
            field.End = fieldMark2;
            ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)fieldMark);
            ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)textRange);
            ((WelriTec.DocumentObject)paragraph).AddChild((WelriTec.Interface.IDocumentObject)fieldMark2);
        }
        // Runs last, after all children are in place, and applies to both branches.
        field.UpdateFieldCode(field.Code);
    }

    private static void AppendTextRange(RtfDocumentReader reader, WelriTec.DocumentObject owner, string text, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        if (CommonHelper.IsNotNullOrEmpty(text))
        {
            WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)reader.TargetDocument(), text, format);
            RtfDocumentReader.ResetParagraphStyle(textRange, style);
            owner.AddChild((WelriTec.Interface.IDocumentObject)textRange);
        }
    }
}
