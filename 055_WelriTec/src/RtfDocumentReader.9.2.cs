/*
 * Turns a parsed RTF field group into document objects on the current paragraph. BuildField reads
 * the code and a result text, picks the character format to use, and upper-cases the base name of
 * the code. It looks that name up in a shared table built on first use and switches on the number
 * found. Most cases append a generic field of a fixed FieldType, while others hand off to a
 * dedicated helper that builds its own content. The three form-field helpers share the reader's
 * formData, drop a trailing bookmark start and make the name unique before appending. Only fields
 * returned to BuildField get code, formatting string, lock state and format copied onto them
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfDocumentReader
{
    /// <summary>
    /// The result group is the first child, and only when it is an RtfTextGroup; its first item
    /// becomes resultText only if that item is a string, otherwise resultText is empty.
    /// </summary>
    private void BuildField(RtfFieldGroup fieldGroup)
    {
        RtfTextGroup resultGroup = fieldGroup.GetChildren().Count > 0 ? fieldGroup.GetChildren()[0] as RtfTextGroup : null;
        string code = fieldGroup.GetCode().Trim();
        string resultText;
        if (resultGroup != null && resultGroup.GetItems().Count > 0 && resultGroup.GetItems()[0] is string)
        {
            resultText = resultGroup.GetItems()[0].ToString();
        }
        else
        {
            resultText = string.Empty;
        }

        // currentFormat comes from the result group's first format when that group has items, else
        // from the field group's own first format, so at least one format must exist on whichever
        // group is read.
        currentFormat = resultGroup != null && resultGroup.GetItems().Count > 0 ? resultGroup.GetFormats()[0] : fieldGroup.GetFormats()[0];
        IField field = null;
        // A null name never reaches the table, so index stays -1 and the default case appends a
        // FieldUnknown field.
        string fieldName = ToUpperBaseName(code);

        int index = -1;
        if (fieldName != null)
        {
            // The table lives in StyleTables.FieldNameMap and is reused after the first call; its
            // 28 keys map to case labels 0 to 27 below. Adding a case means adding a distinct key
            // with the matching number, since Dictionary.Add throws on a duplicate key.
            if (StyleTables.FieldNameMap == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(28);
                map.Add(BookmarkStart.b("", 13), 0);
                map.Add(BookmarkStart.b("", 13), 1);
                map.Add(BookmarkStart.b("", 13), 2);
                map.Add(BookmarkStart.b("", 13), 3);
                map.Add(BookmarkStart.b("", 13), 4);
                map.Add(BookmarkStart.b("", 13), 5);
                map.Add(BookmarkStart.b("", 13), 6);
                map.Add(BookmarkStart.b("", 13), 7);
                map.Add(BookmarkStart.b("", 13), 8);
                map.Add(BookmarkStart.b("", 13), 9);
                map.Add(BookmarkStart.b("", 13), 10);
                map.Add(BookmarkStart.b("", 13), 11);
                map.Add(BookmarkStart.b("", 13), 12);
                map.Add(BookmarkStart.b("", 13), 13);
                map.Add(BookmarkStart.b("", 13), 14);
                map.Add(BookmarkStart.b("", 13), 15);
                map.Add(BookmarkStart.b("", 13), 16);
                map.Add(BookmarkStart.b("", 13), 17);
                map.Add(BookmarkStart.b("", 13), 18);
                map.Add(BookmarkStart.b("", 13), 19);
                map.Add(BookmarkStart.b("", 13), 20);
                map.Add(BookmarkStart.b("", 13), 21);
                map.Add(BookmarkStart.b("", 13), 22);
                map.Add(BookmarkStart.b("", 13), 23);
                map.Add(BookmarkStart.b("", 13), 24);
                map.Add(BookmarkStart.b("", 13), 25);
                map.Add(BookmarkStart.b("", 13), 26);
                map.Add(BookmarkStart.b("", 13), 27);
                StyleTables.FieldNameMap = map;
            }

            int found;
            if (StyleTables.FieldNameMap.TryGetValue(fieldName, out found))
            {
                index = found;
            }
        }

        // Cases that call AppendField, the BuildField overload or BuildIfField set field; cases 0,
        // 6, 7 and 23 to 27 leave it null, which skips the post-processing below.
        switch (index)
        {
            case 0:
                AppendFieldNodes(fieldGroup);
                break;
            case 1:
                // The paragraph's item count is read before anything for this field is appended.
                field = BuildField(fieldGroup, CurrentParagraph().Items.Count);
                break;
            case 2:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldDocVariable);
                break;
            case 3:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldPage);
                break;
            case 4:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldPageRef);
                break;
            case 5:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldNumPages);
                break;
            case 6:
                {
                    // A picture is searched for in two places: first in a nested
                    // FieldIncludePicture group whose first child is a text group, then in a
                    // direct first-child text group. Whichever DocPicture is found is left in
                    // pendingPicture for AppendHyperlink and is not cleared here.
                    bool pictureFound = false;
                    if (fieldGroup.GetChildren().Count > 0 && fieldGroup.GetChildren()[0] is RtfFieldGroup)
                    {
                        RtfFieldGroup nestedField = fieldGroup.GetChildren()[0] as RtfFieldGroup;
                        if (nestedField.GetFieldType() == FieldType.FieldIncludePicture
                            && nestedField.GetChildren().Count > 0
                            && nestedField.GetChildren()[0] is RtfTextGroup)
                        {
                            RtfTextGroup pictureGroup = nestedField.GetChildren()[0] as RtfTextGroup;
                            if (pictureGroup.GetItems().Count > 0 && pictureGroup.GetItems()[0] is DocPicture)
                            {
                                pendingPicture = pictureGroup.GetItems()[0] as DocPicture;
                                pictureFound = true;
                            }
                        }
                    }

                    // The direct lookup runs only when the nested lookup found nothing.
                    if (!pictureFound && fieldGroup.GetChildren().Count > 0 && fieldGroup.GetChildren()[0] is RtfTextGroup)
                    {
                        RtfTextGroup pictureGroup = fieldGroup.GetChildren()[0] as RtfTextGroup;
                        if (pictureGroup.GetItems().Count > 0 && pictureGroup.GetItems()[0] is DocPicture)
                        {
                            pendingPicture = pictureGroup.GetItems()[0] as DocPicture;
                        }
                    }

                    AppendHyperlink(code, resultText);
                    break;
                }
            case 7:
                AppendMergeField(code, resultText);
                break;
            case 8:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldNext);
                break;
            case 9:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldNextIf);
                break;
            case 10:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldPrintDate);
                break;
            case 11:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldCreateDate);
                break;
            case 12:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldAuthor);
                break;
            case 13:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldComments);
                break;
            case 14:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldKeyWord);
                break;
            case 15:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldAutoNum);
                break;
            case 16:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldNumWords);
                break;
            case 17:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldInfo);
                break;
            case 18:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldAutoText);
                break;
            case 19:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldSaveDate);
                break;
            case 20:
                field = BuildIfField(fieldGroup);
                break;
            case 21:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldData);
                break;
            case 22:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldTime);
                break;
            case 23:
                AppendSymbolField(code);
                break;
            case 24:
                AppendCheckBoxField();
                break;
            case 25:
                AppendTextFormField(resultText);
                break;
            case 26:
                AppendDropDownField();
                break;
            case 27:
                AppendIncludedPicture(code);
                break;
            default:
                field = CurrentParagraph().AppendField(resultText, FieldType.FieldUnknown);
                break;
        }

        // Nothing more to do when a helper already appended its own content or the builder
        // returned null.
        if (field == null)
        {
            return;
        }

        Field fieldObject = field as Field;
        // Code keeps the untrimmed group code, while FormattingString is derived from the trimmed
        // code with the field name removed.
        fieldObject.Code = fieldGroup.GetCode();
        fieldObject.FormattingString = RemoveText(code, fieldName);
        fieldObject.IsLocked = fieldGroup.IsLocked();
        // For two particular names the stored result is reset once the code has been assigned.
        if (fieldName == BookmarkStart.b("", 13) || fieldName == BookmarkStart.b("", 13))
        {
            fieldObject.ResetFieldResult();
        }

        ApplyCharacterFormat(field.CharacterFormat, currentFormat);
        // For page, page-count, date and time fields the format is also copied to a TextRange that
        // directly follows a FieldMark whose Type value is 0. This makes the visible result text
        // carry the same format as the field.
        if (field.Type == FieldType.FieldPage
            || field.Type == FieldType.FieldNumPages
            || field.Type == FieldType.FieldDate
            || field.Type == FieldType.FieldTime)
        {
            if (fieldObject.NextSibling != null
                && fieldObject.NextSibling.DocumentObjectType == DocumentObjectType.FieldMark
                && (int)(fieldObject.NextSibling as FieldMark).Type == 0
                && fieldObject.NextSibling.NextSibling != null
                && fieldObject.NextSibling.NextSibling.DocumentObjectType == DocumentObjectType.TextRange)
            {
                ApplyCharacterFormat((fieldObject.NextSibling.NextSibling as TextRange).CharacterFormat, currentFormat);
            }
        }
    }

    /// <summary>
    /// The code is padded so that it splits on spaces into name/value token pairs, and those pairs
    /// are then read into a single Symbol.
    /// </summary>
    private void AppendSymbolField(string code)
    {
        // When the code contains the given string and is longer than six characters, a fixed
        // string is inserted at index 6 if the character there is not whitespace.
        if (code.Contains(BookmarkStart.b("", 13)) && code.Length > 6 && !char.IsWhiteSpace(code, 6))
        {
            code = code.Insert(6, BookmarkStart.b("", 13));
        }

        // Each of the two markers handled here gets a string inserted before it when the preceding
        // character is not whitespace, and after its first two characters when the character at
        // position + 2 is not whitespace.
        if (code.Contains(BookmarkStart.b("", 13)))
        {
            int position = code.IndexOf(BookmarkStart.b("", 13));
            if (position > 1 && !char.IsWhiteSpace(code, position - 1))
            {
                code = code.Insert(position, BookmarkStart.b("", 13));
            }
            // The marker is searched for again because the first insertion shifted it to the
            // right.
            position = code.IndexOf(BookmarkStart.b("", 13));
            if (!char.IsWhiteSpace(code, position + 2))
            {
                code = code.Insert(position + 2, BookmarkStart.b("", 13));
            }
        }

        if (code.Contains(BookmarkStart.b("", 13)))
        {
            int position = code.IndexOf(BookmarkStart.b("", 13));
            if (position > 1 && !char.IsWhiteSpace(code, position - 1))
            {
                code = code.Insert(position, BookmarkStart.b("", 13));
            }
            position = code.IndexOf(BookmarkStart.b("", 13));
            if (!char.IsWhiteSpace(code, position + 2))
            {
                code = code.Insert(position + 2, BookmarkStart.b("", 13));
            }
        }

        // Tokens are read as pairs (0,1), (2,3) and so on; with five tokens, pairs (0,1) and (2,3)
        // are used and token 4 is ignored because the loop needs value < Length.
        string[] parts = code.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        Symbol symbol = null;
        for (int name = 0, value = 1; value < parts.Length; name += 2, value += 2)
        {
            // The symbol is created from this pair via Convert.ToByte, so the value must be a
            // decimal number from 0 to 255. Font and size pairs are applied only after a symbol
            // exists, so such pairs appearing earlier in the code are ignored.
            if (parts[name] == BookmarkStart.b("", 13))
            {
                symbol = CurrentParagraph().AppendSymbol(Convert.ToByte(parts[value]));
            }
            if (parts[name] == BookmarkStart.b("", 13) && symbol != null)
            {
                symbol.FontName = parts[value].Replace(BookmarkStart.b("", 13), string.Empty);
            }
            if (parts[name] == BookmarkStart.b("", 13) && symbol != null)
            {
                // float.Parse with NumberStyles.Float uses the current culture's decimal
                // separator.
                symbol.CharacterFormat.FontSize = float.Parse(parts[value], NumberStyles.Float);
            }
            // A token that both starts and ends with the given string is taken as a font name with
            // that string stripped, and its partner token as the size.
            if (parts[name].StartsWith(BookmarkStart.b("", 13)) && parts[name].EndsWith(BookmarkStart.b("", 13)) && symbol != null)
            {
                symbol.FontName = parts[name].Replace(BookmarkStart.b("", 13), string.Empty);
                symbol.CharacterFormat.FontSize = float.Parse(parts[value], NumberStyles.Float);
            }
        }

        // The paragraph format is applied first and FontName is set afterwards, so the symbol's
        // own font overrides the inherited one.
        if (symbol != null)
        {
            ApplyCharacterFormat(symbol.CharacterFormat, currentFormat);
            symbol.CharacterFormat.FontName = symbol.FontName;
        }
    }

    /// <summary>
    /// Removes at most one item, and only when the paragraph's last child is a BookmarkStart; the
    /// form-field builders call this before appending.
    /// </summary>
    private void RemoveTrailingBookmarkStart()
    {
        if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
        {
            CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
        }
    }

    /// <summary>
    /// When the name is null or already used by a bookmark, the ParagraphDepth counter is appended
    /// and then incremented. For example, a null name with the counter at 3 gives "3", because
    /// concatenating null adds nothing, and the counter becomes 4.
    /// </summary>
    private void AppendCheckBoxField()
    {
        RemoveTrailingBookmarkStart();
        if (formData.GetName() == null || document.Bookmarks[formData.GetName()] != null)
        {
            formData.SetName(formData.GetName() + (ParagraphDepth++).ToString());
        }
        CheckBoxFormField checkBox = CurrentParagraph().AppendCheckBox(formData.GetName(), false);
        ApplyCharacterFormat(checkBox.CharacterFormat, currentFormat);
        ApplyFormFieldCommon(checkBox);
        // Form settings are applied after the character format, common settings first and then the
        // checkbox-specific ones.
        ApplyCheckBoxForm(checkBox);
    }

    /// <summary>
    /// Uniqueness works as for checkboxes but uses the SpanCount counter. The default text comes
    /// from formData, or a fixed string when it is null, and a non-empty resultText then replaces
    /// the range text.
    /// </summary>
    private void AppendTextFormField(string resultText)
    {
        RemoveTrailingBookmarkStart();
        if (formData.GetName() == null || document.Bookmarks[formData.GetName()] != null)
        {
            formData.SetName(formData.GetName() + (SpanCount++).ToString());
        }
        TextFormField textField = CurrentParagraph().AppendTextFormField(formData.GetName(), formData.GetDefaultText() != null ? formData.GetDefaultText() : BookmarkStart.b("", 13));
        if (resultText != null && resultText != string.Empty)
        {
            textField.TextRange.Text = resultText;
        }
        ApplyCharacterFormat(textField.TextRange.CharacterFormat, currentFormat);
        ApplyFormFieldCommon(textField);
        ApplyTextForm(textField);
    }

    /// <summary>
    /// Uniqueness uses the TableDepth counter. Drop-down items with null or empty text are skipped,
    /// and the format is applied to both the field and its paragraph-item character format.
    /// </summary>
    private void AppendDropDownField()
    {
        RemoveTrailingBookmarkStart();
        if (formData.GetName() == null || document.Bookmarks[formData.GetName()] != null)
        {
            formData.SetName(formData.GetName() + (TableDepth++).ToString());
        }
        DropDownFormField dropDown = CurrentParagraph().AppendDropDownFormField(formData.GetName());
        for (int i = 0; i < formData.DropDownItems.Count; i++)
        {
            if (formData.DropDownItems[i].Text != null && formData.DropDownItems[i].Text != string.Empty)
            {
                dropDown.DropDownItems.Add(formData.DropDownItems[i].Text);
            }
        }
        ApplyCharacterFormat(dropDown.CharacterFormat, currentFormat);
        ApplyCharacterFormat(dropDown.ParaItemCharFormat, currentFormat);
        ApplyFormFieldCommon(dropDown);
        ApplyDropDownForm(dropDown);
    }

    /// <summary>
    /// The code is split on double quotes, and parts[1] is taken as the path. For example, NAME
    /// "pic.png" splits into "NAME " and "pic.png".
    /// </summary>
    private void AppendIncludedPicture(string code)
    {
        string[] parts = code.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
        // When there is no quoted segment after the first part, no picture is appended.
        if (parts.Length <= 1)
        {
            return;
        }

        string path;
        // A path containing the given string is used as written. Otherwise a fixed prefix is tried
        // first, then the document's directory joined to the name with a fixed string.
        if (parts[1].Contains(BookmarkStart.b("", 13)))
        {
            path = FormatPlain(parts[1]);
        }
        else
        {
            path = BookmarkStart.b("", 13) + FormatPlain(parts[1]);
            if (!File.Exists(path))
            {
                path = Path.GetDirectoryName(document.FileName) + BookmarkStart.b("", 13) + FormatPlain(parts[1]);
            }
        }

        Image image;
        // Image.FromFile keeps the file open while the Image lives. When no file is found, the
        // image is read from a manifest resource of the assembly that called this method.
        if (File.Exists(path))
        {
            image = Image.FromFile(path);
        }
        else
        {
            string resourceName = BookmarkStart.b("", 13);
            Assembly callingAssembly = Assembly.GetCallingAssembly();
            Stream stream = callingAssembly.GetManifestResourceStream(resourceName);
            image = Image.FromStream(stream);
        }

        if (image != null)
        {
            DocPicture picture = CurrentParagraph().AppendPicture(image);
            // Wide pictures are scaled to the section's client width with the aspect ratio kept.
            // For example, a width of 2000 and a client width of 500 give 500 / 2000 * 100 = 25
            // for both scales, while widths of 1584 or less keep their natural size.
            if (picture.Width > 1584f)
            {
                float scale = CurrentSection().PageSetup.ClientWidth / picture.Width * 100f;
                picture.WidthScale = scale;
                picture.HeightScale = scale;
            }
        }
    }
}
