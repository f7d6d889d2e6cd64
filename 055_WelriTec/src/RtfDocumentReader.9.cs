/*
 * Turns one parsed field record into document content, such as a typed field, a paragraph, a
 * symbol, a form field or a picture. RebuildField first takes the result text and a character
 * style from the record, and stores the style in the shared characterStyle field. It then branches
 * on the keyword prefix of the trimmed field code. Most branches append a field of a fixed
 * FieldType, while others hand the record to ApplyTableOfContents, ConvertFieldTokens,
 * AppendHyperlinkField, AppendMergeField or BuildIfField. Only branches that leave a field in the
 * local variable reach the final step, which copies the code, formatting string, lock state and
 * style onto it.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using System.Reflection;
using WelriTec.Documents;
using System.Drawing;
using System.Net;
using System.IO;
using WelriTec.Interface;
/// \cond
internal partial class RtfDocumentReader : System.IDisposable {
    /// \endcond
    /// \cond
    private void RebuildField(FieldCode fieldInfo) {
        // The result run is taken only from the record's first child, and only when that child is
        // a BlockBuffer; any other first child leaves charFormat null.
        BlockBuffer charFormat = (fieldInfo.ᜈ().Count > 0) ? (fieldInfo.ᜈ()[0] as BlockBuffer) : null;
        string fieldCode = fieldInfo.ᜆ().Trim();
        // Only a string in the first slot counts as the displayed result, so a BlockBuffer whose
        // first item is another object gives an empty result.
        string fieldResult = (charFormat != null && charFormat.ᜀ().Count > 0 && charFormat.ᜀ()[0] is string) ? charFormat.ᜀ()[0].ToString() : string.Empty;
        // A result buffer with at least one item supplies the style from its own list; otherwise
        // the style comes from the record itself. The value lands in the characterStyle field,
        // which every later ApplyCharacterStyle call in this method reads.
        characterStyle = charFormat != null ? ((charFormat.ᜀ().Count > 0) ? charFormat.ᜁ()[0] : fieldInfo.ᜄ()[0]) : fieldInfo.ᜄ()[0];
        WelriTec.Interface.IField field = null;
        // A null prefix skips the switch entirely and falls through to the unknown-field append at
        // the end.
        string fieldName = this.GetUpperKeyPrefix(fieldCode);
        if (fieldName != null) {
            switch (fieldName) {
                case "KEYWORD_0":
                // When ᜁ() is true the raw, untrimmed code becomes the text of a styled
                // GeneratedParagraph instead of a field, so field stays null and the closing block
                // is skipped.
                if (fieldInfo.ᜁ()) {
                    GeneratedParagraph paragraph = new GeneratedParagraph(document);
                    ApplyCharacterStyle(paragraph.CharacterFormat, characterStyle);
                    paragraph.ᜂ(fieldInfo.ᜆ());
                    AppendObject(paragraph);
                } else {
                    field = ᜭ().AppendField(fieldResult, FieldType.FieldUnknown);
                }
                break;
                case "KEYWORD_1":
                ApplyTableOfContents(fieldInfo);
                break;
                case "KEYWORD_2":
                // The current item count of ᜭ() is passed along, presumably as the position where
                // the converted tokens begin.
                field = ConvertFieldTokens(fieldInfo, ᜭ().Items.Count);
                break;
                case "KEYWORD_3":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldDocVariable);
                break;
                case "KEYWORD_4":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldPage);
                break;
                case "KEYWORD_5":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldPageRef);
                break;
                case "KEYWORD_6":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldNumPages);
                break;
                case "KEYWORD_7":
                // Looks for a DocPicture one level down, inside a nested include-picture
                // FieldCode, or directly in a BlockBuffer that is the first child. The picture
                // found is stored in picture2 before AppendHyperlinkField runs, and picture2 is
                // left unchanged when neither shape matches.
                if (fieldInfo.ᜈ().Count > 0) {
                    if (fieldInfo.ᜈ()[0] is FieldCode) {
                        if ((fieldInfo.ᜈ()[0] as FieldCode).ᜇ() == FieldType.FieldIncludePicture) {
                            if ((fieldInfo.ᜈ()[0] as FieldCode).ᜈ().Count > 0) {
                                if ((fieldInfo.ᜈ()[0] as FieldCode).ᜈ()[0] is BlockBuffer) {
                                    if (((fieldInfo.ᜈ()[0] as FieldCode).ᜈ()[0] as BlockBuffer).ᜀ().Count > 0) {
                                        if (((fieldInfo.ᜈ()[0] as FieldCode).ᜈ()[0] as BlockBuffer).ᜀ()[0] is DocPicture) {
                                            picture2 = ((fieldInfo.ᜈ()[0] as FieldCode).ᜈ()[0] as BlockBuffer).ᜀ()[0] as WelriTec.Fields.DocPicture;
                                        }
                                    }
                                }
                            }
                        }
                    } else if (fieldInfo.ᜈ().Count > 0) {
                        if (fieldInfo.ᜈ()[0] is BlockBuffer) {
                            if ((fieldInfo.ᜈ()[0] as BlockBuffer).ᜀ().Count > 0) {
                                if ((fieldInfo.ᜈ()[0] as BlockBuffer).ᜀ()[0] is DocPicture) {
                                    picture2 = (fieldInfo.ᜈ()[0] as BlockBuffer).ᜀ()[0] as WelriTec.Fields.DocPicture;
                                }
                            }
                        }
                    }
                }
                AppendHyperlinkField(fieldCode, fieldResult);
                break;
                case "KEYWORD_8":
                AppendMergeField(fieldCode, fieldResult);
                break;
                case "KEYWORD_9":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldNext);
                break;
                case "KEYWORD_10":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldNextIf);
                break;
                case "KEYWORD_11":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldPrintDate);
                break;
                case "KEYWORD_12":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldCreateDate);
                break;
                case "KEYWORD_13":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldAuthor);
                break;
                case "KEYWORD_14":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldComments);
                break;
                case "KEYWORD_15":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldKeyWord);
                break;
                case "KEYWORD_16":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldAutoNum);
                break;
                case "KEYWORD_17":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldNumWords);
                break;
                case "KEYWORD_18":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldInfo);
                break;
                case "KEYWORD_19":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldAutoText);
                break;
                case "KEYWORD_20":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldSaveDate);
                break;
                case "KEYWORD_21":
                field = BuildIfField(fieldInfo);
                break;
                case "KEYWORD_22":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldData);
                break;
                case "KEYWORD_23":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldTime);
                break;
                case "KEYWORD_24":
                field = ᜭ().AppendField(fieldResult, FieldType.FieldRef);
                break;
                case "KEYWORD_25":
                // The spacing fixes below make sure the later space split yields separate switch
                // and value tokens. For example, a code of seven or more characters whose seventh
                // character is not whitespace gets a space inserted at index 6, so the first six
                // characters become their own token.
                if (fieldCode.Contains("PAGE")) {
                    if (fieldCode.Length > 6) {
                        if (!System.Char.IsWhiteSpace(fieldCode, 6)) {
                            fieldCode = fieldCode.Insert(6, " ");
                        }
                    }
                }
                // The same idea applies around " sectionPage": a space is added before it when the
                // preceding character is not whitespace, and again at offset 2 after the match is
                // found a second time.
                if (fieldCode.Contains(" sectionPage")) {
                    int index = fieldCode.IndexOf(" sectionPage");
                    if (index > 1) {
                        if (!System.Char.IsWhiteSpace(fieldCode, index - 1)) {
                            fieldCode = fieldCode.Insert(index, " ");
                        }
                    }
                    // The index is looked up again because the insertion above shifted the text.
                    index = fieldCode.IndexOf(" sectionPage");
                    if (!System.Char.IsWhiteSpace(fieldCode, index + 2)) {
                        fieldCode = fieldCode.Insert(index + 2, " ");
                    }
                }
                if (fieldCode.Contains("pageSection ")) {
                    int index = fieldCode.IndexOf("pageSection ");
                    if (index > 1) {
                        if (!System.Char.IsWhiteSpace(fieldCode, index - 1)) {
                            fieldCode = fieldCode.Insert(index, " ");
                        }
                    }
                    index = fieldCode.IndexOf("pageSection ");
                    if (!System.Char.IsWhiteSpace(fieldCode, index + 2)) {
                        fieldCode = fieldCode.Insert(index + 2, " ");
                    }
                }
                // Repeated spaces produce no empty tokens, so the pairs below stay aligned.
                string [] xpression = fieldCode.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                WelriTec.Fields.Symbol symbol = null;
                // Tokens are read in pairs (switch, value) at indices 0/1, 2/3 and so on, and a
                // trailing unpaired token is ignored. For example, five tokens give the pairs 0/1
                // and 2/3, and token 4 is never looked at.
                for (int i = 0, ID = 1; ID < xpression.Length; i = i + 2, ID = ID + 2) {
                    if (xpression[i] == "\\f") {
                        // `\f` creates the symbol from its value as a byte, so a value that is not
                        // an integer from 0 to 255 makes Convert.ToByte throw.
                        symbol = ᜭ().AppendSymbol(System.Convert.ToByte(xpression[ID]));
                    }
                    // `\s` and `\p` change only a symbol that an earlier `\f` pair created, so
                    // their order in the code matters.
                    if (xpression[i] == "\\s") {
                        if (symbol != null) {
                            symbol.FontName = xpression[ID].Replace("\\s", string.Empty);
                        }
                    }
                    if (xpression[i] == "\\p") {
                        if (symbol != null) {
                            // float.Parse uses the current culture here, so the decimal separator
                            // it accepts depends on the thread's culture.
                            symbol.CharacterFormat.FontSize = float.Parse(xpression[ID], System.Globalization.NumberStyles.Float);
                        }
                    }
                    if (xpression[i].StartsWith("\\f") && xpression[i].EndsWith("\\f")) {
                        if (symbol != null) {
                            symbol.FontName = xpression[i].Replace("\\f", string.Empty);
                            symbol.CharacterFormat.FontSize = float.Parse(xpression[ID], System.Globalization.NumberStyles.Float);
                        }
                    }
                }
                ApplyCharacterStyle(symbol.CharacterFormat, characterStyle);
                // The character format's font is set to the symbol's own font name after the style
                // is applied, so the symbol font overrides the style's font.
                symbol.CharacterFormat.FontName = symbol.FontName;
                break;
                case "KEYWORD_26":
                // A BookmarkStart that is the last child of ᜭ() is removed before the form field
                // is appended.
                WelriTec.BookmarkStart lastElement = ᜭ().ChildObjects.LastItem as WelriTec.BookmarkStart;
                if (lastElement != null) {
                    ᜭ().ChildObjects.RemoveAt(ᜭ().ChildObjects.Count - 1);
                }
                WelriTec.Fields.CheckBoxFormField checkBox = null;
                // When the name from ᜎ() is null or already used as a bookmark, the next
                // columnIndex value is appended to it. For example, with "Check1" already taken
                // and columnIndex 0, the name becomes "Check10" and columnIndex becomes 1, while a
                // null name with columnIndex 0 becomes "0".
                if (currentStyleRecord.ᜎ() == null || this.document.Bookmarks[currentStyleRecord.ᜎ()] != null) {
                    currentStyleRecord.ᜂ(currentStyleRecord.ᜎ() + columnIndex++);
                    checkBox = ᜭ().AppendCheckBox(currentStyleRecord.ᜎ(), false);
                } else {
                    checkBox = ᜭ().AppendCheckBox(currentStyleRecord.ᜎ(), false);
                }
                ApplyCharacterStyle(checkBox.CharacterFormat, characterStyle);
                ApplyFormField(checkBox);
                ApplyCheckBoxField(checkBox);
                break;
                case "KEYWORD_27":
                WelriTec.BookmarkStart lastBookmark = ᜭ().ChildObjects.LastItem as WelriTec.BookmarkStart;
                if (lastBookmark != null) {
                    ᜭ().ChildObjects.RemoveAt(ᜭ().ChildObjects.Count - 1);
                }
                WelriTec.Fields.TextFormField textField = null;
                if (currentStyleRecord.ᜎ() == null || this.document.Bookmarks[currentStyleRecord.ᜎ()] != null) {
                    // Text fields use their own counter, imageIndex, for the same renaming, and
                    // take a default text from ᜊ(), or an empty string when it is null.
                    currentStyleRecord.ᜂ(currentStyleRecord.ᜎ() + imageIndex++);
                    textField = ᜭ().AppendTextFormField(currentStyleRecord.ᜎ(), ((currentStyleRecord.ᜊ() != null) ? currentStyleRecord.ᜊ() : string.Empty));
                } else {
                    textField = ᜭ().AppendTextFormField(currentStyleRecord.ᜎ(), ((currentStyleRecord.ᜊ() != null) ? currentStyleRecord.ᜊ() : string.Empty));
                }
                // A non-empty field result replaces the text set when the field was created.
                if (fieldResult != null && fieldResult != string.Empty) {
                    textField.TextRange.Text = fieldResult;
                }
                ApplyCharacterStyle(textField.TextRange.CharacterFormat, characterStyle);
                ApplyFormField(textField);
                ApplyTextFormField(textField);
                break;
                case "KEYWORD_28":
                WelriTec.BookmarkStart bookmarkStart = ᜭ().ChildObjects.LastItem as WelriTec.BookmarkStart;
                if (bookmarkStart != null) {
                    ᜭ().ChildObjects.RemoveAt(ᜭ().ChildObjects.Count - 1);
                }
                WelriTec.Fields.DropDownFormField dropdownField = null;
                if (currentStyleRecord.ᜎ() == null || this.document.Bookmarks[currentStyleRecord.ᜎ()] != null) {
                    // Drop-down fields are renamed with listIndex, so each of the three form-field
                    // kinds numbers its names on its own.
                    currentStyleRecord.ᜂ(currentStyleRecord.ᜎ() + listIndex++);
                    dropdownField = ᜭ().AppendDropDownFormField(currentStyleRecord.ᜎ());
                } else {
                    dropdownField = ᜭ().AppendDropDownFormField(currentStyleRecord.ᜎ());
                }
                // Only entries of ghy with non-null, non-empty Text become drop-down items, and
                // they are added in list order.
                for (int resultIndex = 0; resultIndex < currentStyleRecord.ghy.Count; resultIndex++) {
                    if (currentStyleRecord.ghy[resultIndex].Text != null) {
                        if (currentStyleRecord.ghy[resultIndex].Text != string.Empty) {
                            dropdownField.DropDownItems.Add(currentStyleRecord.ghy[resultIndex].Text);
                        }
                    }
                }
                ApplyCharacterStyle(dropdownField.CharacterFormat, characterStyle);
                ApplyCharacterStyle(dropdownField.CharacterFormat, characterStyle);
                ApplyFormField(dropdownField);
                ApplyDropDownField(dropdownField);
                break;
                case "KEYWORD_29":
                // Splitting on quotes puts the first quoted segment at index 1, so a code with no
                // quoted part is skipped. For example, `X "a.png"` splits into "X " and "a.png".
                string[] pathParts = fieldCode.Split(new char[] { '"' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (pathParts.Length > 1) {
                    var text = string.Empty;
                    string filePath1 = pathParts[1];
                    // Without "http" in the path, a second candidate built from the directory of
                    // document.FileName is tried when the first one is not an existing file.
                    if (filePath1.Contains("http")) {
                        text = this.NormalizePath(filePath1);
                    } else {
                        text = "http" + this.NormalizePath(filePath1);
                        if (!System.IO.File.Exists(text)) {
                            text = System.IO.Path.GetDirectoryName(document.FileName) + "http" + this.NormalizePath(filePath1);
                        }
                    }
                    System.Drawing.Image image = null;
                    // The image source is tried in order: a local file, then an absolute
                    // well-formed URI downloaded through WebClient, and last a manifest resource
                    // of the calling assembly.
                    if (System.IO.File.Exists(text)) {
                        image = System.Drawing.Image.FromFile(text);
                    } else {
                        if (System.Uri.IsWellFormedUriString(text, UriKind.Absolute)) {
                            using (WebClient bmp = new WebClient()) {
                                using (Stream inputStream = bmp.OpenRead(text)) {
                                    image = Image.FromStream(inputStream);
                                }
                            }
                        } else {
                            string doc = "TordeVio.ParaCss.css";
                            Assembly execAssembly = Assembly.GetCallingAssembly();
                            Stream ent = execAssembly.GetManifestResourceStream(doc);
                            image = Image.FromStream(ent);
                        }
                    }
                    if (image != null) {
                        WelriTec.Fields.DocPicture doc1 = ᜭ().AppendPicture(image);
                        // Only pictures wider than 1584 are scaled. Both scales get the same
                        // percentage, ClientWidth / Width × 100, so the aspect ratio is kept. For
                        // example, a width of 2000 and a ClientWidth of 500 give 25.
                        if (doc1.Width > 1584f) {
                            float ratio = ᜩ().PageSetup.ClientWidth / doc1.Width * 1.0f * 100;
                            doc1.WidthScale = ratio;
                            doc1.HeightScale = ratio;
                        }
                    }
                }
                break;
                default:
                field = ᜭ().AppendField(fieldResult, FieldType.FieldUnknown);
                break;
            }
        } else field = ᜭ().AppendField(fieldResult, FieldType.FieldUnknown);
        if (field != null) {
            ((WelriTec.Fields.Field)field).Code = fieldInfo.ᜆ();
            ((WelriTec.Fields.Field)field).FormattingString = RemoveSubstring(fieldCode, fieldName);
            ((WelriTec.Fields.Field)field).IsLocked = fieldInfo.ᜅ();
            if (fieldName == string.Empty || fieldName == string.Empty) {
                ((WelriTec.Fields.Field)field).ᜡ();
            }
            ApplyCharacterStyle(field.CharacterFormat, characterStyle);
            // For these types the visible result text follows the field as a separator mark and
            // then a TextRange. The style is applied to that TextRange as well, so the shown
            // result matches the field's own format.
            if (field.Type == FieldType.FieldPage ||
                field.Type == FieldType.FieldNumPages ||
                field.Type == FieldType.FieldDate ||
                field.Type == FieldType.FieldTime) {
                if (((WelriTec.Fields.Field)field).NextSibling != null) {
                    if (((WelriTec.Fields.Field)field).NextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark) {
                        if (((WelriTec.Fields.FieldMark)((WelriTec.Fields.Field)field).NextSibling).Type == WelriTec.FieldMarkType.FieldSeparator) {
                            if (((WelriTec.Fields.Field)field).NextSibling.NextSibling != null) {
                                if (((WelriTec.Fields.Field)field).NextSibling.NextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange) {
                                    ApplyCharacterStyle(((WelriTec.Fields.TextRange)((WelriTec.Fields.Field)field).NextSibling.NextSibling).CharacterFormat, characterStyle);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
