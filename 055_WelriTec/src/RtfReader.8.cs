internal partial class RtfReader : System.IDisposable
{
    private void ProcessFields()
    {
        // The trimmed pending text is the field's instruction, and FieldArgument is the result
        // text; both are read once here, and every branch below works on these two locals.
        string code = PendingText.Trim();
        string result = FieldArgument;
        WelriTec.Interface.IField field = null;
        // The switch keys on what GetUpperKeyPrefix returns for the code; any keyword not listed
        // below falls to the default branch and becomes a FieldUnknown field.
        string fieldName = GetUpperKeyPrefix(code);

        switch (fieldName)
        {
            case "DOCVARIABLE":
                // Each simple branch appends a field of the matching type with the result text and
                // assigns it to field, which lets the shared post-processing after the switch run
                // for it.
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldDocVariable);
                break;
            case "PAGE":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldPage);
                break;
            case "NUMPAGES":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldNumPages);
                break;
            case "HYPERLINK":
                // Hyperlinks and merge fields are built by their own helpers and leave field null,
                // so the shared post-processing after the switch is skipped for them.
                InsertHyperlink(code, result, string.Empty);
                break;
            case "MERGEFIELD":
                AppendMergeField(code, result);
                break;
            case "NEXT":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldNext);
                break;
            case "NEXTIF":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldNextIf);
                break;
            case "PRINT":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldPrintDate);
                break;
            case "CREATEDATE":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldCreateDate);
                break;
            case "AUTHOR":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldAuthor);
                break;
            case "COMMENT":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldComments);
                break;
            case "KEYWORDS":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldKeyWord);
                break;
            case "AUTONUM":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldAutoNum);
                break;
            case "NUMWORDS":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldNumWords);
                break;
            case "INFO":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldInfo);
                break;
            case "AUTOTEXT":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldAutoText);
                break;
            case "SAVEDATE":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldSaveDate);
                break;
            case "IF":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldIf);
                break;
            case "DATA":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldData);
                break;
            case "TIME":
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldTime);
                break;
            case "SYMBOL":
            {
                if (code.Contains("\"") && code.Length > 6 && !char.IsWhiteSpace(code, 6))
                {
                    code = code.Insert(6, "");
                }
                if (code.Contains("\""))
                {
                    int fontIndex = code.IndexOf("\"");
                    if (fontIndex > 1 && !char.IsWhiteSpace(code, fontIndex - 1))
                    {
                        code = code.Insert(fontIndex, "");
                    }
                    fontIndex = code.IndexOf("\"");
                    if (!char.IsWhiteSpace(code, fontIndex + 2))
                    {
                        code = code.Insert(fontIndex + 2, "\"");
                    }
                }
                if (code.Contains("\""))
                {
                    int sizeIndex = code.IndexOf("\"");
                    if (sizeIndex > 1 && !char.IsWhiteSpace(code, sizeIndex - 1))
                    {
                        code = code.Insert(sizeIndex, "");
                    }
                    sizeIndex = code.IndexOf("\"");
                    if (!char.IsWhiteSpace(code, sizeIndex + 2))
                    {
                        code = code.Insert(sizeIndex + 2, "");
                    }
                }

                // RemoveEmptyEntries drops the empty tokens that runs of spaces would otherwise
                // produce, so parts holds only non-empty words of the code.
                string[] parts = code.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                WelriTec.Fields.Symbol symbol = null;
                // Tokens are read as name/value pairs at even and odd indexes; the loop stops when
                // no value is left, so with five parts the pairs are (0,1) and (2,3) and part 4 is
                // ignored.
                for (int nameIndex = 0, valueIndex = 1; valueIndex < parts.Length; nameIndex += 2, valueIndex += 2)
                {
                    if (parts[nameIndex] == "")
                    {
                        // Convert.ToByte throws a FormatException or OverflowException if the
                        // value is not a whole number from 0 to 255, and that exception leaves
                        // ProcessFields.
                        symbol = GetCurrentParagraph().AppendSymbol(System.Convert.ToByte(parts[valueIndex]));
                    }
                    // The font and size branches require symbol to be non-null, so they take
                    // effect only after a pair that created the symbol, in this pass or an earlier
                    // one.
                    if (parts[nameIndex] == "" && symbol != null)
                    {
                        symbol.FontName = parts[valueIndex].Replace("", string.Empty);
                    }
                    if (parts[nameIndex] == "" && symbol != null)
                    {
                        symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], System.Globalization.NumberStyles.Float);
                    }
                    if (parts[nameIndex].StartsWith("") && parts[nameIndex].EndsWith("") && symbol != null)
                    {
                        symbol.FontName = parts[nameIndex].Replace("", string.Empty);
                        symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], System.Globalization.NumberStyles.Float);
                    }
                }

                // When no pair created a symbol, nothing is formatted and the branch adds nothing
                // to the paragraph.
                if (symbol != null)
                {
                    ApplyCharacterFormat(symbol.CharacterFormat, CurrentFrame);
                    // The frame's character format is applied first and the font name is set
                    // afterwards, so the symbol's own font replaces any font taken from the frame.
                    symbol.CharacterFormat.FontName = symbol.FontName;
                }
                break;
            }
            case "FORMCHECKBOX":
            {
                // Only the paragraph's last child is checked, and at most one bookmark start is
                // removed before the check box is appended.
                if (GetCurrentParagraph().ChildObjects.LastItem is WelriTec.BookmarkStart)
                {
                    GetCurrentParagraph().ChildObjects.RemoveAt(GetCurrentParagraph().ChildObjects.Count - 1);
                }
                WelriTec.Fields.CheckBoxFormField checkBox = null;
                // The || short-circuits, so the bookmark lookup never receives a null name; a
                // missing name or one already used by a bookmark gets a counter suffix.
                if (Items.GetName() == null || document.Bookmarks[Items.GetName()] != null)
                {
                    string name = Items.GetName();
                    // Post-increment uses the current counter value as the suffix, so with a name
                    // Check1 that is taken and a counter of 0 the new name is Check10 and the
                    // counter becomes 1; a null name becomes just "0".
                    int counter = CheckBoxCounter++;
                    Items.SetName(string.Concat(name, counter.ToString()));
                    checkBox = GetCurrentParagraph().AppendCheckBox(Items.GetName(), false);
                }
                else
                {
                    checkBox = GetCurrentParagraph().AppendCheckBox(Items.GetName(), false);
                }
                // Formatting is applied in a fixed order: the frame's character format, then the
                // settings shared by all form fields, then those for check boxes only.
                ApplyCharacterFormat(checkBox.CharacterFormat, CurrentFrame);
                ApplyFormField(checkBox);
                ApplyCheckBoxFormField(checkBox);
                break;
            }
            case "FORMTEXT":
            {
                if (GetCurrentParagraph().ChildObjects.LastItem is WelriTec.BookmarkStart)
                {
                    GetCurrentParagraph().ChildObjects.RemoveAt(GetCurrentParagraph().ChildObjects.Count - 1);
                }
                WelriTec.Fields.TextFormField textField = null;
                if (Items.GetName() == null || document.Bookmarks[Items.GetName()] != null)
                {
                    string name = Items.GetName();
                    // Text form fields draw their suffix from BookmarkCounter, not from a counter
                    // of their own.
                    int counter = BookmarkCounter++;
                    Items.SetName(string.Concat(name, counter.ToString()));
                }
                WelriTec.Documents.Paragraph paragraph = GetCurrentParagraph();
                string fieldItemName = Items.GetName();
                // A null default text is replaced with an empty string before the text form field
                // is created.
                string defaultText = Items.GetDefaultText() != null ? Items.GetDefaultText() : "";
                textField = paragraph.AppendTextFormField(fieldItemName, defaultText);
                // The field result replaces the default text only when it is non-empty, so an
                // empty or null result keeps the default.
                if (result != null && result != string.Empty)
                {
                    textField.TextRange.Text = result;
                }
                ApplyCharacterFormat(textField.TextRange.CharacterFormat, CurrentFrame);
                ApplyFormField(textField);
                ApplyTextFormField(textField);
                break;
            }
            case "FORMDROPDOWN":
            {
                if (GetCurrentParagraph().ChildObjects.LastItem is WelriTec.BookmarkStart)
                {
                    GetCurrentParagraph().ChildObjects.RemoveAt(GetCurrentParagraph().ChildObjects.Count - 1);
                }
                WelriTec.Fields.DropDownFormField dropDown = null;
                if (Items.GetName() == null || document.Bookmarks[Items.GetName()] != null)
                {
                    string name = Items.GetName();
                    int counter = DropDownCounter++;
                    Items.SetName(string.Concat(name, counter.ToString()));
                    dropDown = GetCurrentParagraph().AppendDropDownFormField(Items.GetName());
                }
                else
                {
                    dropDown = GetCurrentParagraph().AppendDropDownFormField(Items.GetName());
                }
                // List items whose text is null or empty are skipped, so the drop-down's items can
                // be fewer than Items.ListItems.
                for (int index = 0; index < Items.ListItems.Count; index++)
                {
                    if (Items.ListItems[index].Text != null && Items.ListItems[index].Text != string.Empty)
                    {
                        dropDown.DropDownItems.Add(Items.ListItems[index].Text);
                    }
                }
                ApplyCharacterFormat(dropDown.CharacterFormat, CurrentFrame);
                ApplyFormField(dropDown);
                // The drop-down gets its items before ApplyDropDownDefault runs.
                ApplyDropDownDefault(dropDown);
                break;
            }
            case "INCLUDEPICTURE":
            {
                // Splitting on double quotes with empty entries removed puts the text before the
                // first quote in segments[0] and the first quoted part in segments[1]; with no
                // quoted part the branch does nothing.
                string[] segments = code.Split(new char[] { '"' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length > 1)
                {
                    string path = string.Empty;
                    // A quoted part that contains an apostrophe is used as the path through
                    // GetFieldText as it is; otherwise an apostrophe is put in front of it, and if
                    // that file does not exist the document's directory name is joined in front
                    // instead.
                    if (segments[1].Contains("'"))
                    {
                        path = GetFieldText(segments[1]);
                    }
                    else
                    {
                        path = string.Concat("'", GetFieldText(segments[1]));
                        if (!System.IO.File.Exists(path))
                        {
                            path = string.Concat(System.IO.Path.GetDirectoryName(document.FileName), "'", GetFieldText(segments[1]));
                        }
                    }

                    System.Drawing.Image image = null;
                    // Three sources are tried in order: an existing local file, then an absolute
                    // URI read through WebClient, then a manifest resource of the calling
                    // assembly.
                    if (System.IO.File.Exists(path))
                    {
                        image = System.Drawing.Image.FromFile(path);
                    }
                    else if (System.Uri.IsWellFormedUriString(path, System.UriKind.Absolute))
                    {
                        using (System.Net.WebClient client = new System.Net.WebClient())
                        {
                            // Both the web stream and the client are disposed once the image has
                            // been read from the stream.
                            using (System.IO.Stream stream = client.OpenRead(path))
                            {
                                image = System.Drawing.Image.FromStream(stream);
                            }
                        }
                    }
                    else
                    {
                        string resourceName = "";
                        System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
                        System.IO.Stream resourceStream = assembly.GetManifestResourceStream(resourceName);
                        image = System.Drawing.Image.FromStream(resourceStream);
                    }

                    if (image != null)
                    {
                        WelriTec.Fields.DocPicture picture = GetCurrentParagraph().AppendPicture(image);
                        // Only pictures wider than 1584 are scaled to the section's client width;
                        // for example, with a width of 1872 and a client width of 468 the scale is
                        // 468 / 1872 * 100 = 25 on both axes, which keeps the aspect ratio.
                        if (picture.Width > 1584f)
                        {
                            float scale = GetCurrentSection().PageSetup.ClientWidth / picture.Width * 100f;
                            picture.WidthScale = scale;
                            picture.HeightScale = scale;
                        }
                    }
                }
                break;
            }
            default:
                field = GetCurrentParagraph().AppendField(result, WelriTec.FieldType.FieldUnknown);
                break;
        }

        // Hyperlink, merge field, symbol, form field and picture branches never set field, so they
        // end here.
        if (field == null)
        {
            return;
        }

        // The interface value is cast to the concrete Field so that its code, formatting string
        // and result can be set.
        WelriTec.Fields.Field documentField = (object)field as WelriTec.Fields.Field;
        documentField.Code = code;
        // The formatting string is worked out by RemoveSubstring from the whole code and the
        // keyword.
        documentField.FormattingString = RemoveSubstring(code, fieldName);
        // ResetResult is called only for the page number and page count fields.
        if (fieldName == "PAGE" || fieldName == "NUMPAGES")
        {
            documentField.ResetResult();
        }
        // Every field that reaches this point takes its character format from the current frame.
        ApplyCharacterFormat(field.CharacterFormat, CurrentFrame);

        // From here on, work is done only for page, page count, date and time fields; any other
        // type stops here.
        if (field.Type != WelriTec.FieldType.FieldPage
            && field.Type != WelriTec.FieldType.FieldNumPages
            && field.Type != WelriTec.FieldType.FieldDate
            && field.Type != WelriTec.FieldType.FieldTime)
        {
            return;
        }
        // The field must be followed directly by a field mark; if there is no sibling, or it is
        // some other object, the result text is left as it is.
        if (documentField.NextSibling == null
            || documentField.NextSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.FieldMark)
        {
            return;
        }
        WelriTec.Fields.FieldMark separator = (object)documentField.NextSibling as WelriTec.Fields.FieldMark;
        // Only a mark whose type is the enum's default value goes on; a mark of any other type
        // ends the method.
        if (separator.Type != default(WelriTec.Documents.FieldMarkType))
        {
            return;
        }
        if (documentField.NextSibling.NextSibling == null
            || documentField.NextSibling.NextSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TextRange)
        {
            return;
        }
        // The text range after the mark is the field's visible result, and it gets the same frame
        // formatting as the field itself.
        WelriTec.Fields.TextRange resultText = (object)documentField.NextSibling.NextSibling as WelriTec.Fields.TextRange;
        ApplyCharacterFormat(resultText.CharacterFormat, CurrentFrame);
    }
}
