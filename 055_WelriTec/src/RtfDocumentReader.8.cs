internal partial class RtfDocumentReader : System.IDisposable
{
    private void InsertFields()
    {
        // The key 8 goes, with an empty string, into every ColumnCollection.b call in this method,
        // so all the marker, name and resource strings used below come from calls that take this
        // same argument.
        int stringKey = 8;
        // The trimmed paragraph text is read as the field code and the body text as the field
        // result; only the code is parsed, while the result becomes the displayed text of appended
        // fields.
        string fieldCode = paragraphText.Trim();
        string fieldResult = bodyText;
        WelriTec.Interface.IField field = null;
        // A null keyword skips building the table and ends in the default case, which appends an
        // unknown field.
        string keyword = GetUpperKeyPrefix(fieldCode);

        // The name-to-index table is built on the first call that has a keyword and is then kept
        // in KeywordTable.lmq for later calls; 25 entries fill the 25 slots reserved for indices 0
        // to 24.
        if (keyword != null && KeywordTable.lmq == null)
        {
            System.Collections.Generic.Dictionary<string, int> keywords = new System.Collections.Generic.Dictionary<string, int>(25);
            keywords.Add("AUTHOR", 0);
            keywords.Add("AUTONUM", 1);
            keywords.Add("AUTOTEXT", 2);
            keywords.Add("COMMENTS", 3);
            keywords.Add("CREATEDATE", 4);
            keywords.Add("DATE", 5);
            keywords.Add("DOCPROPERTY", 6);
            keywords.Add("DOCVARIABLE", 7);
            keywords.Add("EQ", 8);
            keywords.Add("FILENAME", 9);
            keywords.Add("FORMDROPDOWN", 10);
            keywords.Add("FORMTEXT", 11);
            keywords.Add("HYPERLINK", 12);
            keywords.Add("INCLUDEPICTURE", 13);
            keywords.Add("IF", 14);
            keywords.Add("INFO", 15);
            keywords.Add("KEYWORD", 16);
            keywords.Add("LINK", 17);
            keywords.Add("NEXT", 18);
            keywords.Add("NEXTIF", 19);
            keywords.Add("NUMPAGES", 20);
            keywords.Add("NUMWORDS", 21);
            keywords.Add("PAGE", 22);
            keywords.Add("PRINTDATE", 23);
            keywords.Add("REF", 24);
            KeywordTable.lmq = keywords;
        }

        // Any keyword not in the table is given -1, so it falls to the default case rather than
        // throwing.
        int fieldIndex;
        if (keyword == null || !KeywordTable.lmq.TryGetValue(keyword, out fieldIndex))
            fieldIndex = -1;

        // The looked-up index chooses the case. Cases 3 and 4 hand the work to other methods, and
        // cases 20 to 24 build symbols, form fields or pictures themselves; all of these leave
        // field null, so the code after the switch runs only for objects made by AppendField.
        switch (fieldIndex)
        {
            case 0:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldDocVariable);
                break;
            case 1:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldPage);
                break;
            case 2:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldNumPages);
                break;
            case 3:
                AppendHyperlinkField(fieldCode, fieldResult);
                break;
            case 4:
                AppendMergeField(fieldCode, fieldResult);
                break;
            case 5:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldNext);
                break;
            case 6:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldNextIf);
                break;
            case 7:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldPrintDate);
                break;
            case 8:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldCreateDate);
                break;
            case 9:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldAuthor);
                break;
            case 10:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldComments);
                break;
            case 11:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldKeyWord);
                break;
            case 12:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldAutoNum);
                break;
            case 13:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldNumWords);
                break;
            case 14:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldInfo);
                break;
            case 15:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldAutoText);
                break;
            case 16:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldSaveDate);
                break;
            case 17:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldIf);
                break;
            case 18:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldData);
                break;
            case 19:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldTime);
                break;
            case 20:
            {
                // Field code is padded with separators so the space split below yields clean
                // name/value tokens; the Length > 6 check comes first because char.IsWhiteSpace
                // would throw for index 6 on a shorter string.
                if (fieldCode.Contains(WelriTec.Collections.ColumnCollection.b("", stringKey))
                    && fieldCode.Length > 6
                    && !char.IsWhiteSpace(fieldCode, 6))
                {
                    fieldCode = fieldCode.Insert(6, WelriTec.Collections.ColumnCollection.b("", stringKey));
                }

                if (fieldCode.Contains(WelriTec.Collections.ColumnCollection.b("", stringKey)))
                {
                    int firstIndex = fieldCode.IndexOf(WelriTec.Collections.ColumnCollection.b("", stringKey));
                    // The index must be above 1 before the character before the marker is checked.
                    // After the insert the marker is searched for again, because inserting before
                    // it moves it to a later position.
                    if (firstIndex > 1 && !char.IsWhiteSpace(fieldCode, firstIndex - 1))
                        fieldCode = fieldCode.Insert(firstIndex, WelriTec.Collections.ColumnCollection.b("", stringKey));
                    firstIndex = fieldCode.IndexOf(WelriTec.Collections.ColumnCollection.b("", stringKey));
                    if (!char.IsWhiteSpace(fieldCode, firstIndex + 2))
                        fieldCode = fieldCode.Insert(firstIndex + 2, WelriTec.Collections.ColumnCollection.b("", stringKey));
                }

                if (fieldCode.Contains(WelriTec.Collections.ColumnCollection.b("", stringKey)))
                {
                    int secondIndex = fieldCode.IndexOf(WelriTec.Collections.ColumnCollection.b("", stringKey));
                    if (secondIndex > 1 && !char.IsWhiteSpace(fieldCode, secondIndex - 1))
                        fieldCode = fieldCode.Insert(secondIndex, WelriTec.Collections.ColumnCollection.b("", stringKey));
                    secondIndex = fieldCode.IndexOf(WelriTec.Collections.ColumnCollection.b("", stringKey));
                    if (!char.IsWhiteSpace(fieldCode, secondIndex + 2))
                        fieldCode = fieldCode.Insert(secondIndex + 2, WelriTec.Collections.ColumnCollection.b("", stringKey));
                }

                // Tokens are read in pairs, with even positions as names and odd ones as values;
                // with 5 tokens the pairs are (0,1) and (2,3), and token 4 is ignored.
                string[] parts = fieldCode.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                WelriTec.Fields.Symbol symbol = null;
                for (int nameIndex = 0, valueIndex = 1; valueIndex < parts.Length; nameIndex += 2, valueIndex += 2)
                {
                    // Convert.ToByte throws on a value that is not a number or is above 255, so a
                    // bad value here ends the whole method with an exception.
                    if (parts[nameIndex] == WelriTec.Collections.ColumnCollection.b("", stringKey))
                        symbol = ᜭ().AppendSymbol(System.Convert.ToByte(parts[valueIndex]));

                    // Font and size pairs take effect only after a symbol exists, so they are
                    // ignored if they come before the pair that creates the symbol.
                    if (parts[nameIndex] == WelriTec.Collections.ColumnCollection.b("", stringKey) && symbol != null)
                        symbol.FontName = parts[valueIndex].Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), string.Empty);

                    if (parts[nameIndex] == WelriTec.Collections.ColumnCollection.b("", stringKey) && symbol != null)
                        symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], System.Globalization.NumberStyles.Float);

                    // A name token that starts and ends with the given markers carries the font
                    // name itself, with the markers removed, and the token after it is read as the
                    // size.
                    if (parts[nameIndex].StartsWith(WelriTec.Collections.ColumnCollection.b("", stringKey))
                        && parts[nameIndex].EndsWith(WelriTec.Collections.ColumnCollection.b("", stringKey))
                        && symbol != null)
                    {
                        symbol.FontName = parts[nameIndex].Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), string.Empty);
                        symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], System.Globalization.NumberStyles.Float);
                    }
                }

                if (symbol != null)
                {
                    // The style is applied first and the symbol's own font name is written
                    // afterwards, so the parsed font wins over any font set by the style.
                    ApplyCharacterStyle(symbol.CharacterFormat, characterStyle);
                    symbol.CharacterFormat.FontName = symbol.FontName;
                }
                break;
            }
            case 21:
            {
                // A bookmark start just before this point is removed so that the form field is not
                // left after a stray opening bookmark.
                if (ᜭ().ChildObjects.LastItem is WelriTec.BookmarkStart)
                    ᜭ().ChildObjects.RemoveAt(ᜭ().ChildObjects.Count - 1);

                // A missing name, or one already used by a document bookmark, gets a counter
                // added: name "Check" with columnIndex 3 becomes "Check3" and the counter moves to
                // 4, and a null name becomes just "3".
                if (currentStyleRecord.ᜎ() == null || document.Bookmarks[currentStyleRecord.ᜎ()] != null)
                {
                    string name = currentStyleRecord.ᜎ();
                    int number = columnIndex++;
                    currentStyleRecord.ᜂ(name + number.ToString());
                }

                // The checkbox is added unchecked, and the character style, the shared form-field
                // settings and then the checkbox settings are applied to it in that order.
                WelriTec.Fields.CheckBoxFormField checkBox = ᜭ().AppendCheckBox(currentStyleRecord.ᜎ(), false);
                ApplyCharacterStyle(checkBox.CharacterFormat, characterStyle);
                ApplyFormField(checkBox);
                ApplyCheckBoxField(checkBox);
                break;
            }
            case 22:
            {
                if (ᜭ().ChildObjects.LastItem is WelriTec.BookmarkStart)
                    ᜭ().ChildObjects.RemoveAt(ᜭ().ChildObjects.Count - 1);

                WelriTec.Fields.TextFormField textField;
                // This uses the same renaming rule as the checkbox case but with imageIndex as the
                // counter; both branches append the field the same way, using the value of ᜊ() or
                // a fixed string when that is null.
                if (currentStyleRecord.ᜎ() == null || document.Bookmarks[currentStyleRecord.ᜎ()] != null)
                {
                    string name = currentStyleRecord.ᜎ();
                    int number = imageIndex++;
                    currentStyleRecord.ᜂ(name + number.ToString());
                    textField = ᜭ().AppendTextFormField(currentStyleRecord.ᜎ(),
                        currentStyleRecord.ᜊ() ?? WelriTec.Collections.ColumnCollection.b("", stringKey));
                }
                else
                {
                    textField = ᜭ().AppendTextFormField(currentStyleRecord.ᜎ(),
                        currentStyleRecord.ᜊ() ?? WelriTec.Collections.ColumnCollection.b("", stringKey));
                }

                // A null or empty field result leaves the text that AppendTextFormField gave the
                // field.
                if (fieldResult != null && fieldResult != string.Empty)
                    textField.TextRange.Text = fieldResult;

                ApplyCharacterStyle(textField.TextRange.CharacterFormat, characterStyle);
                ApplyFormField(textField);
                ApplyTextFormField(textField);
                break;
            }
            case 23:
            {
                if (ᜭ().ChildObjects.LastItem is WelriTec.BookmarkStart)
                    ᜭ().ChildObjects.RemoveAt(ᜭ().ChildObjects.Count - 1);

                if (currentStyleRecord.ᜎ() == null || document.Bookmarks[currentStyleRecord.ᜎ()] != null)
                {
                    string name = currentStyleRecord.ᜎ();
                    int number = listIndex++;
                    currentStyleRecord.ᜂ(name + number.ToString());
                }

                WelriTec.Fields.DropDownFormField dropDown = ᜭ().AppendDropDownFormField(currentStyleRecord.ᜎ());
                // Empty or null item texts are skipped, so the list can have fewer entries than
                // ghy.
                for (int itemIndex = 0; itemIndex < currentStyleRecord.ghy.Count; itemIndex++)
                {
                    string itemText = currentStyleRecord.ghy[itemIndex].Text;
                    if (itemText != null && itemText != string.Empty)
                        dropDown.DropDownItems.Add(itemText);
                }

                ApplyCharacterStyle(dropDown.CharacterFormat, characterStyle);
                ApplyFormField(dropDown);
                ApplyDropDownField(dropDown);
                break;
            }
            case 24:
            {
                // The code is split at quotes, so `NAME "a.png" \d` gives the parts "NAME ",
                // "a.png" and " \d", and parts[1] is the first quoted text; with no quoted text
                // nothing is inserted.
                string[] parts = fieldCode.Split(new char[] { '"' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length <= 1)
                    break;

                string path = string.Empty;
                if (parts[1].Contains(WelriTec.Collections.ColumnCollection.b("", stringKey)))
                {
                    path = NormalizePath(parts[1]);
                }
                else
                {
                    // A path without the marker is first tried with a fixed prefix, and if no file
                    // exists there it is tried next to the document's own file.
                    path = WelriTec.Collections.ColumnCollection.b("", stringKey) + NormalizePath(parts[1]);
                    if (!System.IO.File.Exists(path))
                        path = System.IO.Path.GetDirectoryName(document.FileName) + "\\" + NormalizePath(parts[1]);
                }

                System.Drawing.Image image = null;
                // Sources are tried in order: a file on disk, then an absolute URI that is
                // downloaded, then an embedded resource of the assembly whose code called this
                // method.
                if (System.IO.File.Exists(path))
                {
                    image = System.Drawing.Image.FromFile(path);
                }
                else if (System.Uri.IsWellFormedUriString(path, System.UriKind.Absolute))
                {
                    using (System.Net.WebClient client = new System.Net.WebClient())
                    using (System.IO.Stream stream = client.OpenRead(path))
                    {
                        image = System.Drawing.Image.FromStream(stream);
                    }
                }
                else
                {
                    string resourceName = WelriTec.Collections.ColumnCollection.b("", stringKey);
                    System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
                    System.IO.Stream resource = assembly.GetManifestResourceStream(resourceName);
                    image = System.Drawing.Image.FromStream(resource);
                }

                if (image != null)
                {
                    WelriTec.Fields.DocPicture picture = ᜭ().AppendPicture(image);
                    // Pictures wider than 1584 are scaled to the page's client width, keeping the
                    // aspect ratio: width 2000 with a ClientWidth of 451.3 gives 22.565 percent on
                    // both axes.
                    if (picture.Width > 1584f)
                    {
                        float scale = ᜩ().PageSetup.ClientWidth / picture.Width * 100f;
                        picture.WidthScale = scale;
                        picture.HeightScale = scale;
                    }
                }
                break;
            }
            default:
                field = ᜭ().AppendField(fieldResult, WelriTec.FieldType.FieldUnknown);
                break;
        }

        // A null field here means a case built its own objects or handed off the work, so no field
        // code or formatting is set.
        if (field == null)
            return;

        WelriTec.Fields.Field fieldObject = field as WelriTec.Fields.Field;
        fieldObject.Code = fieldCode;
        // The formatting string is the field code with the keyword removed, so only the switches
        // and arguments remain.
        fieldObject.FormattingString = RemoveSubstring(fieldCode, keyword);
        // For the keyword that the b call returns, or for PAGEREF, the field also calls ᜡ().
        if (keyword == WelriTec.Collections.ColumnCollection.b("", stringKey) || keyword == "PAGEREF")
            fieldObject.ᜡ();

        ApplyCharacterStyle(field.CharacterFormat, characterStyle);

        // Only page, page-count, date and time fields go on to style their result text; all other
        // field types stop here.
        if (field.Type != WelriTec.FieldType.FieldPage
            && field.Type != WelriTec.FieldType.FieldNumPages
            && field.Type != WelriTec.FieldType.FieldDate
            && field.Type != WelriTec.FieldType.FieldTime)
            return;

        // The result text range is found as the field mark of the default type that comes straight
        // after the field, followed by a text range, and it gets the same character style as the
        // field.
        if (fieldObject.NextSibling != null
            && fieldObject.NextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark
            && (fieldObject.NextSibling as WelriTec.Fields.FieldMark).Type == default(WelriTec.Documents.FieldMarkType)
            && fieldObject.NextSibling.NextSibling != null
            && fieldObject.NextSibling.NextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
        {
            ApplyCharacterStyle((fieldObject.NextSibling.NextSibling as WelriTec.Fields.TextRange).CharacterFormat, characterStyle);
        }
    }
}
