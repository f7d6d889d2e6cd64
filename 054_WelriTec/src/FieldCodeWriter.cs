/*
 * Turns field keywords from an importer's tokenizer into field objects added to a paragraph.
 * AppendDocumentField reads a keyword and looks it up in a static keyword-to-index table on
 * ElementIndexTable, which is built lazily on first use. It then switches on the index to a
 * handler, and each handler reads its own arguments from the tokenizer. Most handlers end in the
 * AppendField overloads, which build the field, separator, result text and end mark. Because every
 * step takes its next token from the tokenizer, the order of reads in each handler decides which
 * token becomes the code, the result or a name.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using TextRange = WelriTec.Fields.TextRange;

/// <summary>
/// Holds only static helpers, so it keeps no state of its own; the only shared state is the two
/// lookup tables stored on ElementIndexTable.
/// </summary>
internal class FieldCodeWriter
    {
        /// <summary>
        /// The private constructor stops instances from being created, since every member is
        /// static.
        /// </summary>
        private FieldCodeWriter()
        {
        }

        /// <summary>
        /// Returns false, with the paragraph unchanged, when the keyword is null or not in the
        /// table. Returns true for any recognized keyword, even when its handler appends nothing.
        /// fieldInfo and owner are used only by the hyperlink path.
        /// </summary>
        internal static bool AppendDocumentField(DocumentImporter importer, Paragraph paragraph, CharacterFormat format, Style style, FieldInfo2 fieldInfo, DocumentObject owner)
        {
            AttributeReader reader = importer.Tokenizer();
            // A null keyword ends the method at once, before the table is built and before any
            // argument token is read.
            string text = reader.ᜭ();
            if (text == null)
            {
                return false;
            }
            // The table is built once and then reused by every later call. Its capacity of 37
            // matches its 37 entries. It uses the default string comparer, so lookup is
            // case-sensitive: "date" misses while "DATE" hits.
            if (ElementIndexTable.mdq == null)
            {
                ElementIndexTable.mdq = new Dictionary
                    <string, int>(37)
                    {

                    {
                        "CREATEDATE",
                        0
                    },

                    {
                        "EDITTIME",
                        1
                    },

                    {
                        "LASTSAVEDBY",
                        2
                    },

                    {
                        "USERNAME",
                        3
                    },

                    {
                        "SUBJECT",
                        4
                    },

                    {
                        "COMMENTS",
                        5
                    },

                    {
                        "DOCPROPERTY",
                        6
                    },

                    {
                        "MERGEFIELD",
                        7
                    },

                    {
                        "NEXT",
                        8
                    },

                    {
                        "MERGEREC",
                        9
                    },

                    {
                        "SEQ",
                        10
                    },

                    {
                        "FILENAME",
                        11
                    },

                    {
                        "TEMPLATE",
                        12
                    },

                    {
                        "REVNUM",
                        13
                    },

                    {
                        "KEYWORDS",
                        14
                    },

                    {
                        "USERINITIALS",
                        15
                    },

                    {
                        "REF",
                        16
                    },

                    {
                        "AUTHOR",
                        17
                    },

                    {
                        "DATE",
                        18
                    },

                    {
                        "TIME",
                        19
                    },

                    {
                        "PRINTDATE",
                        20
                    },

                    {
                        "HYPERLINK",
                        21
                    },

                    {
                        "INCLUDEPICTURE",
                        22
                    },

                    {
                        "INCLUDETEXT",
                        23
                    },

                    {
                        "PAGEREF",
                        24
                    },

                    {
                        "SAVEDATE",
                        25
                    },

                    {
                        "PAGE",
                        26
                    },

                    {
                        "NUMPAGES",
                        27
                    },

                    {
                        "NUMWORDS",
                        28
                    },

                    {
                        "HANDLE",
                        29
                    },

                    {
                        "SECTION",
                        30
                    },

                    {
                        "SECTIONPAGES",
                        31
                    },

                    {
                        "INFO",
                        32
                    },

                    {
                        "QUOTE",
                        33
                    },

                    {
                        "LINK",
                        34
                    },

                    {
                        "SET",
                        35
                    },

                    {
                        "TITLE",
                        36
                    }
                };
            }
            // The initial 0 is only a placeholder, because TryGetValue always writes value.
            int value = 0;
            // Adding a keyword needs both a table entry and a matching case below; an entry
            // without a case returns true and appends nothing.
            if (ElementIndexTable.mdq.TryGetValue(text, out value))
            {
                // The switch runs on the table's index, not on the keyword text. For example,
                // "MERGEFIELD" maps to 7, which reaches the FieldMergeField case.
                switch (value)
                {
                case 0:
                    // This handler takes two more tokens from the tokenizer before appending.
                    AppendReferenceField(importer, paragraph, format, style);
                    break;

                case 1:
                    AppendField(importer, paragraph, FieldType.FieldRevisionNum, "", format, style);
                    break;

                case 2:
                    AppendField(importer, paragraph, FieldType.FieldEditTime, "", format, style);
                    break;

                case 3:
                    AppendField(importer, paragraph, FieldType.FieldKeyWord, "", format, style);
                    break;

                case 4:
                    AppendField(importer, paragraph, FieldType.FieldSubject, "", format, style);
                    break;

                case 5:
                    AppendField(importer, paragraph, FieldType.FieldComments, "", format, style);
                    break;

                case 6:
                    AppendHyperlinkField(importer, paragraph, fieldInfo, owner, format, style);
                    break;

                case 7:
                    // The merge-field code is read before the result. Arguments are evaluated
                    // before the call, and the six-argument AppendField reads the result only
                    // afterwards.
                    AppendField(importer, paragraph, FieldType.FieldMergeField, string.Format("{0}", reader.ᜀ("", null)), format, style);
                    break;

                case 8:
                    AppendField(importer, paragraph, FieldType.FieldNext, "", format, style);
                    break;

                case 9:
                    AppendField(importer, paragraph, FieldType.FieldMergeRec, "", format, style);
                    break;

                case 10:
                    // The sequence code comes from the next token, and the result comes from the
                    // token after it.
                    AppendField(importer, paragraph, FieldType.FieldSequence, string.Format("{0}", reader.ᜀ("", "")), format, style);
                    break;

                case 11:
                {
                    string fileName = reader.ᜀ("", "");
                    // The file name is passed through DocumentFormatHelper.FormatWithValue before
                    // it becomes the field code.
                    AppendField(importer, paragraph, FieldType.FieldFileName, DocumentFormatHelper.FormatWithValue(fileName), format, style);
                    break;
                }
                case 12:
                {
                    string templateName = reader.ᜀ("", "");
                    AppendField(importer, paragraph, FieldType.FieldTemplate, DocumentFormatHelper.FormatWithValue(templateName), format, style);
                    break;
                }
                case 13:
                    // This handler may append two fields and a bookmark, or nothing at all.
                    AppendSetField(importer, paragraph, format, style);
                    break;

                case 14:
                    AppendRefField(importer, paragraph, format, style);
                    break;

                case 15:
                    // ReadUnsupportedFieldText moves the tokenizer on and consumes a keyword token
                    // before the result token is read.
                    AppendField(importer, paragraph, FieldType.FieldPage, string.Format("{0}", ReadUnsupportedFieldText(importer)), format, style);
                    break;

                case 16:
                    AppendField(importer, paragraph, FieldType.FieldUserName, "", format, style);
                    break;

                case 17:
                    AppendField(importer, paragraph, FieldType.FieldUserInitials, "", format, style);
                    break;

                case 18:
                    AppendField(importer, paragraph, FieldType.FieldAuthor, "", format, style);
                    break;

                case 19:
                    // An empty prefix is passed, so the code depends only on the looked-up entry.
                    AppendEntryField(importer, paragraph, "", FieldType.FieldDate, format, style);
                    break;

                case 20:
                    AppendEntryField(importer, paragraph, "", FieldType.FieldDate, format, style);
                    break;

                // Indexes 21 and 22 share one handler, as do 23 and 24, and 26 and 27.
                case 21:
                case 22:
                    AppendEntryField(importer, paragraph, "", FieldType.FieldPrintDate, format, style);
                    break;

                case 23:
                case 24:
                    AppendEntryField(importer, paragraph, "", FieldType.FieldCreateDate, format, style);
                    break;

                case 25:
                    AppendField(importer, paragraph, FieldType.FieldTitle, "", format, style);
                    break;

                case 26:
                case 27:
                    AppendEntryField(importer, paragraph, "", FieldType.FieldSaveDate, format, style);
                    break;

                case 28:
                    AppendField(importer, paragraph, FieldType.FieldLastSavedBy, "", format, style);
                    break;

                case 29:
                    AppendField(importer, paragraph, FieldType.FieldDocProperty, "", format, style);
                    break;

                case 30:
                    AppendField(importer, paragraph, FieldType.FieldDocProperty, "", format, style);
                    break;

                case 31:
                    AppendField(importer, paragraph, FieldType.FieldNumPages, string.Format("{0}", ReadUnsupportedFieldText(importer)), format, style);
                    break;

                case 32:
                    AppendField(importer, paragraph, FieldType.FieldNumWords, string.Format("{0}", ReadUnsupportedFieldText(importer)), format, style);
                    break;

                case 33:
                    // The handlers for this case and for LINK have empty bodies, so the paragraph
                    // stays unchanged while the method still returns true.
                    IgnoreQuoteField(importer, paragraph, format, style);
                    break;

                case 34:
                    IgnoreLinkField(importer, paragraph, format, style);
                    break;

                case 35:
                {
                    string propertyName = reader.ᜀ("", "");
                    // The name read here becomes the document-property field code.
                    AppendField(importer, paragraph, FieldType.FieldDocProperty, string.Format("{0}", propertyName), format, style);
                    break;
                }
                case 36:
                    // This case writes a plain text run instead of a field, and the format and
                    // style arguments are not used.
                    AppendCombinedText(importer, paragraph, reader);
                    break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads three tokens in order and joins them into one text run. A null second or third
        /// token adds nothing, and a null first token formats as empty. For example, "A", null, "C"
        /// gives "AC". The run gets a new CharacterFormat, so the caller's formatting is not
        /// applied.
        /// </summary>
        private static void AppendCombinedText(DocumentImporter importer, Paragraph paragraph, AttributeReader reader)
        {
            string first = reader.ᜀ("", null);
            string second = reader.ᜀ("", null);
            string third = reader.ᜀ("", null);
            paragraph.ᜀ(new TextRange(importer.Document(), string.Format("{0}{1}{2}", first, (second != null) ? string.Format("{0}", second) : "", (third != null) ? string.Format("{0}", third) : ""), new CharacterFormat()));
        }

        /// <summary>
        /// Reads two tokens: the first chooses the field type and the second supplies the code in
        /// every branch. Only the first branch changes the type to FieldPageRef; the other branches
        /// keep FieldRef.
        /// </summary>
        private static void AppendReferenceField(DocumentImporter importer, Paragraph paragraph, CharacterFormat format, Style style)
        {
            AttributeReader reader = importer.Tokenizer();
            string value = reader.ᜀ("", "");
            string arg = reader.ᜀ("", "");
            string code;
            FieldType fieldType = FieldType.FieldRef;
            if (value == "" || value.StartsWith(""))
            {
                code = string.Format("{0}", arg);
                fieldType = FieldType.FieldPageRef;
            }
            else if (value == "")
            {
                code = string.Format("{0}", arg);
            }
            else
            {
                code = string.Format("{0}", arg);
            }
            // The result is read inside AppendField, so it is the third token this handler
            // consumes.
            AppendField(importer, paragraph, fieldType, code, format, style);
        }

        /// <summary>
        /// Builds a hyperlink field around nested content. The field start is appended first, the
        /// content is written next by ParagraphWriter4, and the end mark is appended last. That
        /// order places the content inside the field. The Hyperlink wraps the same field object, so
        /// the settings made on it below apply to that field.
        /// </summary>
        internal static void AppendHyperlinkField(DocumentImporter importer, Paragraph paragraph, FieldInfo2 fieldInfo, DocumentObject owner, CharacterFormat format, Style style)
        {
            AttributeReader reader = importer.Tokenizer();
            // The link kind is read before the attribute loop, and it controls the separator and
            // the importer state set below.
            string linkKind = reader.ᜣ();
            Field field = new Field(importer.Document());
            field.Type = FieldType.FieldHyperlink;
            Hyperlink hyperlink = new Hyperlink(field);
            paragraph.ᜀ(field);
            string fieldText = "";
            string fieldResult = "";
            // Consumes attributes until ᜧ returns false. Null names are skipped, and names that
            // match neither branch are read past without being stored.
            while (reader.ᜧ())
            {
                string attributeName = reader.ᜭ();
                if (attributeName == null)
                {
                    continue;
                }
                if (attributeName == "")
                {
                    // Carriage returns are removed from the field text before it is used as a
                    // bookmark name or a code.
                    fieldText = DocumentFormatHelper.RemoveCarriageReturns(reader.ᜪ());
                }
                else if (attributeName == "")
                {
                    fieldResult = reader.ᜪ();
                }
            }
            // A separator is appended only when the link kind matches and the text is non-empty.
            // Otherwise field.Separator stays unset and the nested content follows the field start
            // directly.
            if (linkKind == "" && Utilities2.HasText(fieldText))
            {
                // In the bookmark branch, the name goes to both the hyperlink and the field value.
                // The other branch sets field.Code instead.
                if (fieldText.StartsWith(""))
                {
                    hyperlink.Type = HyperlinkType.Bookmark;
                    string bookmarkName = fieldText.Replace("", string.Empty);
                    hyperlink.BookmarkName = bookmarkName;
                    field.m_fieldValue = bookmarkName;
                }
                else
                {
                    field.m_fieldValue = "" + fieldText.Replace("", "") + "";
                    field.Code = string.Format("{0}", field.m_fieldValue);
                }
                FieldMark fieldMark = new FieldMark(importer.Document(), FieldMarkType.FieldSeparator);
                paragraph.ᜀ(fieldMark);
                field.Separator = fieldMark;
            }
            if (linkKind == "")
            {
                importer.CurrentStyleNameSetter(fieldText);
                importer.BookmarkNameSetter(fieldResult);
            }
            ParagraphWriter4.ᜀ(importer, paragraph, "", fieldInfo, owner);
            if (linkKind == "")
            {
                importer.CurrentStyleNameSetter(null);
                importer.BookmarkNameSetter(null);
            }
            // Runs after the nested content is written. A null fieldInfo, or a null value from it,
            // leaves format unchanged.
            if (fieldInfo != null && fieldInfo.flx() != null)
            {
                format.ᜆ(fieldInfo.flx());
            }
            // The end mark is appended after all nested content, which closes the field started
            // above.
            FieldMark fieldMark2 = new FieldMark(importer.Document(), FieldMarkType.FieldEnd);
            paragraph.ᜀ(fieldMark2);
            field.End = fieldMark2;
        }

        /// <summary>
        /// Reads the name, the result and the kind in that order. It appends nothing when the name
        /// is empty or the kind matches. Otherwise it appends a SET field and a REF field that show
        /// the same result, and then adds an empty bookmark if none with that name exists yet.
        /// </summary>
        private static void AppendSetField(DocumentImporter importer, Paragraph paragraph, CharacterFormat format, Style style)
        {
            AttributeReader reader = importer.Tokenizer();
            Document document = importer.Document();
            string name = reader.ᜀ("", null);
            string result = reader.ᜀ("", null);
            // When the second token is empty, one more token is read as the result. This shifts
            // the position of the kind token that follows.
            if (!Utilities2.HasText(result))
            {
                result = reader.ᜢ();
            }
            string kind = reader.ᜀ("", null);
            if (!Utilities2.HasText(name) || kind == "")
            {
                return;
            }
            // Name "Total" and result "5" give the SET code "Total 5", followed by a REF field
            // with code "Total" that shows "5".
            AppendField(importer, paragraph, FieldType.FieldSet, string.Format("{0} {1}", name, result), result, format, style);
            AppendField(importer, paragraph, FieldType.FieldRef, string.Format("{0}", name), result, format, style);
            int num = 0;
            // num counts the bookmarks checked before a match. It reaches Bookmarks.Count only
            // when no name matches. With 3 bookmarks and no match, num is 3 and the bookmark is
            // added; with a match at index 1, num stops at 1.
            foreach (Bookmark bookmark in document.Bookmarks)
            {
                if (Utilities2.AreEqual(name, bookmark.Name))
                {
                    break;
                }
                num++;
            }
            if (num == document.Bookmarks.Count)
            {
                // Start and end are appended next to each other after the two fields, so the
                // bookmark spans no content.
                paragraph.ᜀ(new BookmarkStart(document, name));
                paragraph.ᜀ(new BookmarkEnd(document, name));
            }
        }

        /// <summary>
        /// Both tokens are consumed even when the name is empty, but a field is appended only when
        /// the name has text.
        /// </summary>
        private static void AppendRefField(DocumentImporter importer, Paragraph paragraph, CharacterFormat format, Style style)
        {
            AttributeReader reader = importer.Tokenizer();
            string name = reader.ᜀ("", null);
            string result = reader.ᜢ();
            if (Utilities2.HasText(name))
            {
                AppendField(importer, paragraph, FieldType.FieldRef, string.Format("{0}", name), result, format, style);
            }
        }

        private static void IgnoreLinkField(DocumentImporter importer, Paragraph paragraph, CharacterFormat format, Style style)
        {
        }

        internal static void AppendPlaceholderObject(DocumentImporter importer, DocumentObject owner, FieldContent content, CharacterFormat format, Style style)
        {
        }

        private static void IgnoreQuoteField(DocumentImporter importer, Paragraph paragraph, CharacterFormat format, Style style)
        {
        }

        /// <summary>
        /// Looks up an entry by the name read from the tokenizer, copies format into it when it
        /// exists, and appends a field whose code is built from prefix and the entry's value. The
        /// result token is read after the entry name.
        /// </summary>
        private static void AppendEntryField(DocumentImporter importer, Paragraph paragraph, string prefix, FieldType fieldType, CharacterFormat format, Style style)
        {
            AttributeReader reader = importer.Tokenizer();
            string entryName = reader.ᜀ("", null);
            // The hard cast throws InvalidCastException if the factory returns any other non-null
            // type.
            FieldEntry fieldEntry = (FieldEntry)importer.ElementFactoryProperty().ᜀ(entryName, null, importer.IsHiddenProperty(), true);
            if (fieldEntry != null && fieldEntry.flx() != null)
            {
                fieldEntry.flx().ᜀ(format);
            }
            // reader.ᜢ() is evaluated as an argument after the code string, so the result token
            // follows the entry-name token.
            AppendField(importer, paragraph, fieldType, string.Format("", prefix, fieldEntry.ᜀ()), reader.ᜢ(), format, style);
        }

        /// <summary>
        /// Calls ᜨ on the tokenizer and then reads a keyword, which consumes those tokens whether
        /// or not the keyword is known. A null keyword returns early. Every other path returns a
        /// string literal chosen through a second lazily built table.
        /// </summary>
        private static string ReadUnsupportedFieldText(DocumentImporter importer)
        {
            AttributeReader reader = importer.Tokenizer();
            reader.ᜨ();
            string text = reader.ᜀ("", "");
            if (text == null)
            {
                return "";
            }
            if (ElementIndexTable.mdr == null)
            {
                // This table is built once and reused by every later call, like the one in
                // AppendDocumentField. Its capacity of 31 matches its 31 entries, and its lookup
                // is also case-sensitive.
                ElementIndexTable.mdr = new Dictionary
                    <string, int>(31)
                    {

                    {
                        "BIBLIOGRAPHY",
                        0
                    },

                    {
                        "BIDIOUTLINE",
                        1
                    },

                    {
                        "LISTNUM",
                        2
                    },

                    {
                        "COMPARE",
                        3
                    },

                    {
                        "ADDRESSBLOCK",
                        4
                    },

                    {
                        "ADVANCE",
                        5
                    },

                    {
                        "ASK",
                        6
                    },

                    {
                        "AUTOTEXT",
                        7
                    },

                    {
                        "AUTOTEXTLIST",
                        8
                    },

                    {
                        "BARCODE",
                        9
                    },

                    {
                        "DATABASE",
                        10
                    },

                    {
                        "DDE",
                        11
                    },

                    {
                        "DDEAUTO",
                        12
                    },

                    {
                        "EQ",
                        13
                    },

                    {
                        "FILLIN",
                        14
                    },

                    {
                        "FORMCHECKBOX",
                        15
                    },

                    {
                        "FORMDROPDOWN",
                        16
                    },

                    {
                        "FORMTEXT",
                        17
                    },

                    {
                        "GLOSSARY",
                        18
                    },

                    {
                        "GOTOBUTTON",
                        19
                    },

                    {
                        "GREETINGLINE",
                        20
                    },

                    {
                        "IF",
                        21
                    },

                    {
                        "INDEX",
                        22
                    },

                    {
                        "MACROBUTTON",
                        23
                    },

                    {
                        "MERGESEQ",
                        24
                    },

                    {
                        "NEXTIF",
                        25
                    },

                    {
                        "PRINT",
                        26
                    },

                    {
                        "PRIVATE",
                        27
                    },

                    {
                        "RD",
                        28
                    },

                    {
                        "SKIPIF",
                        29
                    },

                    {
                        "TA",
                        30
                    }
                };
            }
            int value = 0;
            if (ElementIndexTable.mdr.TryGetValue(text, out value))
            {
                switch (value)
                {
                case 0:
                    return "";
                case 1:
                    return "";
                case 2:
                    return "";
                case 3:
                    return "";
                case 4:
                    return "";
                case 5:
                    return "";
                case 6:
                    return "";
                case 7:
                    return "";
                case 8:
                    return "";
                case 9:
                    return "";
                case 10:
                    return "";
                case 11:
                    return "";
                case 12:
                    return "";
                case 13:
                    return "";
                case 14:
                    return "";
                case 15:
                    return "";
                case 16:
                    return "";
                case 17:
                    return "";
                case 18:
                    return "";
                case 19:
                    return "";
                case 20:
                    return "";
                case 21:
                    return "";
                case 22:
                    return "";
                case 23:
                    return "";
                case 24:
                    return "";
                case 25:
                    return "";
                case 26:
                    return "";
                case 27:
                    return "";
                case 28:
                    return "";
                case 29:
                    return "";
                case 30:
                    return "";
                }
            }
            return "";
        }

        /// <summary>
        /// The result is taken from the tokenizer only after the caller has built code. As a
        /// result, it is always the token that follows any tokens the caller read.
        /// </summary>
        private static void AppendField(DocumentImporter importer, Paragraph paragraph, FieldType fieldType, string code, CharacterFormat format, Style style)
        {
            AppendField(importer, paragraph, fieldType, code, importer.Tokenizer().ᜢ(), format, style);
        }

        /// <summary>
        /// Appends a field and its result. A merge field stores its result as field text. Any other
        /// type gets a separator, a text run holding the result, and an end mark, all in the same
        /// format. UpdateFieldCode runs last for both kinds.
        /// </summary>
        private static void AppendField(DocumentImporter importer, Paragraph paragraph, FieldType fieldType, string code, string result, CharacterFormat format, Style style)
        {
            if (format == null)
            {
                // A null format falls back to the paragraph's break character format, so every
                // appended part still receives a format.
                format = paragraph.BreakCharacterFormat;
            }
            Field field;
            if (fieldType == FieldType.FieldMergeField)
            {
                field = new MergeField(importer.Document());
            }
            else
            {
                field = new Field(importer.Document());
            }
            // code is replaced only when the trimmed code ends with the suffix. In that case the
            // last two characters of the trimmed code are dropped. Otherwise the original
            // untrimmed code is kept.
            string trimmedCode = code.Trim();
            if (trimmedCode.EndsWith(""))
            {
                code = trimmedCode.Substring(0, trimmedCode.Length - 2);
            }
            field.Code = code;
            if (fieldType == FieldType.FieldMergeField)
            {
                // Only merge fields parse their code here, and they do so after Code is set, so
                // the parse sees the adjusted code.
                field.ParseFieldCode(field.Code);
            }
            field.ApplyCharacterFormat(format);
            field.Type = fieldType;
            // The field is appended before its marks, which gives the paragraph order: field,
            // separator, result text, end mark.
            paragraph.ᜀ(field);
            if (fieldType == FieldType.FieldMergeField)
            {
                field.Text = result;
            }
            else
            {
                FieldMark fieldMark = new FieldMark(importer.Document(), FieldMarkType.FieldSeparator);
                fieldMark.ApplyCharacterFormat(format);
                TextRange textRange = new TextRange(importer.Document());
                textRange.Text = result;
                textRange.ApplyCharacterFormat(format);
                FieldMark fieldMark2 = new FieldMark(importer.Document(), FieldMarkType.FieldEnd);
                fieldMark2.ApplyCharacterFormat(format);
                // The separator and end marks are linked to the field before they are appended, so
                // the field knows its bounds once the last append is done.
                field.Separator = fieldMark;
                field.End = fieldMark2;
                paragraph.ᜀ(fieldMark);
                paragraph.ᜀ(textRange);
                paragraph.ᜀ(fieldMark2);
            }
            field.UpdateFieldCode(field.Code);
        }

        /// <summary>
        /// Appends a text run to owner, not to a paragraph, and only when the text has content. The
        /// style is reset through DocumentImporter.ResetParagraphStyle before the run is added.
        /// </summary>
        private static void AppendText(DocumentImporter importer, DocumentObject owner, string text, CharacterFormat format, Style style)
        {
            if (Utilities2.HasText(text))
            {
                TextRange textRange = new TextRange(importer.Document(), text, format);
                DocumentImporter.ResetParagraphStyle(textRange, style);
                owner.ᜀ(textRange);
            }
        }
    }
