internal partial class RtfReader : System.IDisposable {
    /// <summary>
    /// Shared by all reader instances and filled once, the first time a field with a non-null
    /// prefix is inserted; it maps each key string from ColumnCollection.b to one of the 30 case
    /// numbers 0 to 29 that the switch in InsertField handles.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> fieldKeys;

    /// <summary>
    /// Turns one parsed field node into document content at the current paragraph, picking a branch
    /// by the field's upper-cased key prefix; only the branches that set field go on to copy code,
    /// lock state and formatting onto the created field.
    /// </summary>
    private void InsertField(FieldNode fieldNode) {
        int stringIndex = 0;
        // The cached result, if any, is expected to be the node's first child; any other child
        // type leaves result null.
        FieldResult result = fieldNode.ChildObjects.Count > 0 ? fieldNode.ChildObjects[0] as FieldResult : null;
        string code = fieldNode.FieldText.Trim();
        string resultText;
        // Result text is taken only when the first result item is a string, so a picture or an
        // empty result gives an empty string rather than a type name.
        if (result == null || result.Items.Count <= 0 || !(result.Items[0] is string)) {
            resultText = string.Empty;
        } else {
            resultText = result.Items[0].ToString();
        }
        // Character formatting comes from the result's first frame when the result has items, and
        // from the field node's own first frame otherwise, including when there is no result at
        // all.
        CurrentFrame = result != null ? result.Items.Count > 0 ? result.Frames[0] : fieldNode.Frames[0] : fieldNode.Frames[0];
        WelriTec.Interface.IField field = null;
        // A null prefix skips the lookup entirely, so key stays -1 and the default branch appends
        // an unknown field.
        string prefix = GetUpperKeyPrefix(code);
        int key = -1;
        if (prefix != null) {
            if (fieldKeys == null) {
                // Capacity 30 matches the thirty entries added below, so the dictionary never has
                // to grow.
                System.Collections.Generic.Dictionary<string, int> keys = new System.Collections.Generic.Dictionary<string, int>(30);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 0);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 1);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 2);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 3);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 4);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 5);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 6);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 7);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 8);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 9);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 10);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 11);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 12);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 13);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 14);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 15);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 16);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 17);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 18);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 19);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 20);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 21);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 22);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 23);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 24);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 25);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 26);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 27);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 28);
                keys.Add(WelriTec.Collections.ColumnCollection.b("", stringIndex), 29);
                fieldKeys = keys;
            }
            // TryGetValue writes 0 into key on a miss, which would wrongly select case 0, so the
            // value is reset to -1 to route unmatched prefixes to the default branch.
            if (!fieldKeys.TryGetValue(prefix, out key)) {
                key = -1;
            }
        }
        switch (key) {
        case 0:
            // A top-level field is appended directly, while a nested one is wrapped in a
            // FieldParagraph that keeps the raw field text and the current frame's character
            // formatting.
            if (!fieldNode.IsNested) {
                field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldUnknown);
            } else {
                FieldParagraph nested = new FieldParagraph((WelriTec.Interface.IDocument)document);
                ApplyCharacterFormat(nested.CharacterFormat, CurrentFrame);
                nested.FieldText = fieldNode.FieldText;
                AppendItem((WelriTec.Interface.IDocumentObject)nested);
            }
            break;
        case 1:
            InsertTableOfContents(fieldNode);
            break;
        case 2:
            // Passing the current item count places the field after everything already in the
            // paragraph.
            field = InsertFieldAt(fieldNode, CurrentParagraph().Items.Count);
            break;
        case 3:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldDocVariable);
            break;
        case 4:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldPage);
            break;
        case 5:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldPageRef);
            break;
        case 6:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldNumPages);
            break;
        case 7: {
            // A picture is looked for first in a nested include-picture field's result, then in
            // the node's own first child result; Picture2 keeps its previous value if neither
            // holds one.
            FieldNode innerNode = fieldNode.ChildObjects.Count > 0 ? fieldNode.ChildObjects[0] as FieldNode : null;
            FieldResult innerResult = innerNode != null && innerNode.FieldType == WelriTec.FieldType.FieldIncludePicture && innerNode.ChildObjects.Count > 0 ? innerNode.ChildObjects[0] as FieldResult : null;
            if (innerResult != null && innerResult.Items.Count > 0 && innerResult.Items[0] is WelriTec.Fields.DocPicture) {
                Picture2 = innerResult.Items[0] as WelriTec.Fields.DocPicture;
            } else {
                FieldResult pictureResult = fieldNode.ChildObjects.Count > 0 ? fieldNode.ChildObjects[0] as FieldResult : null;
                if (pictureResult != null && pictureResult.Items.Count > 0 && pictureResult.Items[0] is WelriTec.Fields.DocPicture) {
                    Picture2 = pictureResult.Items[0] as WelriTec.Fields.DocPicture;
                }
            }
            // The hyperlink code comes from the node's instances, while code and resultText are
            // the trimmed instruction and display text gathered above.
            string hyperlinkCode = ExtractFieldCode(fieldNode.Instances, WelriTec.FieldType.FieldHyperlink);
            InsertHyperlink(code, resultText, hyperlinkCode);
            break;
        }
        case 8:
            AppendMergeField(code, resultText);
            break;
        case 9:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldNext);
            break;
        case 10:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldNextIf);
            break;
        case 11:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldPrintDate);
            break;
        case 12:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldCreateDate);
            break;
        case 13:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldAuthor);
            break;
        case 14:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldComments);
            break;
        case 15:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldKeyWord);
            break;
        case 16:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldAutoNum);
            break;
        case 17:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldNumWords);
            break;
        case 18:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldInfo);
            break;
        case 19:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldAutoText);
            break;
        case 20:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldSaveDate);
            break;
        case 21:
            field = AppendComplexField(fieldNode);
            break;
        case 22:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldData);
            break;
        case 23:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldTime);
            break;
        case 24:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldRef);
            break;
        case 25: {
            // The steps below insert spaces around recognised switch markers so the space split
            // that follows yields alternating name and value tokens even when the source ran them
            // together.
            if (code.Contains(WelriTec.Collections.ColumnCollection.b("", stringIndex)) && code.Length > 6 && !char.IsWhiteSpace(code, 6)) {
                code = code.Insert(6, WelriTec.Collections.ColumnCollection.b("", stringIndex));
            }
            if (code.Contains(WelriTec.Collections.ColumnCollection.b("", stringIndex))) {
                int fontIndex = code.IndexOf(WelriTec.Collections.ColumnCollection.b("", stringIndex));
                // Only a marker found after index 1 gets a space before it; a match at index 0 or
                // 1 is left as is.
                if (fontIndex > 1 && !char.IsWhiteSpace(code, fontIndex - 1)) {
                    code = code.Insert(fontIndex, WelriTec.Collections.ColumnCollection.b("", stringIndex));
                }
                fontIndex = code.IndexOf(WelriTec.Collections.ColumnCollection.b("", stringIndex));
                // The marker is treated as two characters long, so a space is inserted right after
                // it when its value follows directly.
                if (!char.IsWhiteSpace(code, fontIndex + 2)) {
                    code = code.Insert(fontIndex + 2, WelriTec.Collections.ColumnCollection.b("", stringIndex));
                }
            }
            if (code.Contains(WelriTec.Collections.ColumnCollection.b("", stringIndex))) {
                int sizeIndex = code.IndexOf(WelriTec.Collections.ColumnCollection.b("", stringIndex));
                if (sizeIndex > 1 && !char.IsWhiteSpace(code, sizeIndex - 1)) {
                    code = code.Insert(sizeIndex, WelriTec.Collections.ColumnCollection.b("", stringIndex));
                }
                sizeIndex = code.IndexOf(WelriTec.Collections.ColumnCollection.b("", stringIndex));
                if (!char.IsWhiteSpace(code, sizeIndex + 2)) {
                    code = code.Insert(sizeIndex + 2, WelriTec.Collections.ColumnCollection.b("", stringIndex));
                }
            }
            // Empty entries are removed so repeated spaces do not shift the name and value
            // pairing.
            string[] parts = code.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            WelriTec.Fields.Symbol symbol = null;
            // Tokens are read in pairs, name at the even index and value at the odd one; with an
            // odd count the last token is ignored.
            for (int nameIndex = 0, valueIndex = 1; valueIndex < parts.Length; nameIndex += 2, valueIndex += 2) {
                if (parts[nameIndex] == WelriTec.Collections.ColumnCollection.b("", stringIndex)) {
                    // Convert.ToByte throws when the value is not a whole number from 0 to 255, so
                    // only single-byte character codes are accepted.
                    symbol = CurrentParagraph().AppendSymbol(System.Convert.ToByte(parts[valueIndex]));
                }
                // Font name and size are applied only after a symbol exists, so those pairs have
                // no effect when they come before the character code.
                if (parts[nameIndex] == WelriTec.Collections.ColumnCollection.b("", stringIndex) && symbol != null) {
                    symbol.FontName = parts[valueIndex].Replace(WelriTec.Collections.ColumnCollection.b("", stringIndex), string.Empty);
                }
                if (parts[nameIndex] == WelriTec.Collections.ColumnCollection.b("", stringIndex) && symbol != null) {
                    symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], System.Globalization.NumberStyles.Float);
                }
                // A token that starts and ends with the given markers carries the font name
                // itself, with the size in the following token.
                if (parts[nameIndex].StartsWith(WelriTec.Collections.ColumnCollection.b("", stringIndex)) && parts[nameIndex].EndsWith(WelriTec.Collections.ColumnCollection.b("", stringIndex)) && symbol != null) {
                    symbol.FontName = parts[nameIndex].Replace(WelriTec.Collections.ColumnCollection.b("", stringIndex), string.Empty);
                    symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], System.Globalization.NumberStyles.Float);
                }
            }
            // The frame's character format is applied before FontName is copied back, so the name
            // parsed from the code wins over the frame's font.
            if (symbol != null) {
                ApplyCharacterFormat(symbol.CharacterFormat, CurrentFrame);
                symbol.CharacterFormat.FontName = symbol.FontName;
            }
            break;
        }
        case 26: {
            // A bookmark start just before the form field is removed, since the form field is
            // given its own name below.
            if ((object)CurrentParagraph().ChildObjects.LastItem is WelriTec.BookmarkStart) {
                CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
            }
            WelriTec.Fields.CheckBoxFormField checkBox = null;
            // The stored name is used as is only when it is non-null and no bookmark already has
            // it; otherwise a counter value is appended, for example name Check with counter 3
            // gives Check3 and leaves the counter at 4.
            if (Items.GetName() != null && document.Bookmarks[Items.GetName()] == null) {
                checkBox = CurrentParagraph().AppendCheckBox(Items.GetName(), false);
            } else {
                string name = Items.GetName();
                int counter = CheckBoxCounter++;
                // When the name is null, string.Concat treats it as empty, so the new name is just
                // the counter value.
                Items.SetName(string.Concat(name, counter.ToString()));
                checkBox = CurrentParagraph().AppendCheckBox(Items.GetName(), false);
            }
            ApplyCharacterFormat(checkBox.CharacterFormat, CurrentFrame);
            ApplyFormField((WelriTec.Fields.FormField)checkBox);
            ApplyCheckBoxFormField(checkBox);
            break;
        }
        case 27: {
            if ((object)CurrentParagraph().ChildObjects.LastItem is WelriTec.BookmarkStart) {
                CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
            }
            WelriTec.Fields.TextFormField textField = null;
            if (Items.GetName() != null && document.Bookmarks[Items.GetName()] == null) {
                textField = CurrentParagraph().AppendTextFormField(Items.GetName(), Items.GetDefaultText() != null ? Items.GetDefaultText() : WelriTec.Collections.ColumnCollection.b("", stringIndex));
            } else {
                string name = Items.GetName();
                int counter = BookmarkCounter++;
                Items.SetName(string.Concat(name, counter.ToString()));
                textField = CurrentParagraph().AppendTextFormField(Items.GetName(), Items.GetDefaultText() != null ? Items.GetDefaultText() : WelriTec.Collections.ColumnCollection.b("", stringIndex));
            }
            // Non-empty result text replaces the default text given when the field was created.
            if (resultText != null && resultText != string.Empty) {
                textField.TextRange.Text = resultText;
            }
            ApplyCharacterFormat(textField.TextRange.CharacterFormat, CurrentFrame);
            ApplyFormField((WelriTec.Fields.FormField)textField);
            ApplyTextFormField(textField);
            break;
        }
        case 28: {
            if ((object)CurrentParagraph().ChildObjects.LastItem is WelriTec.BookmarkStart) {
                CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
            }
            WelriTec.Fields.DropDownFormField dropDown = null;
            if (Items.GetName() != null && document.Bookmarks[Items.GetName()] == null) {
                dropDown = CurrentParagraph().AppendDropDownFormField(Items.GetName());
            } else {
                string name = Items.GetName();
                int counter = DropDownCounter++;
                Items.SetName(string.Concat(name, counter.ToString()));
                dropDown = CurrentParagraph().AppendDropDownFormField(Items.GetName());
            }
            // Only entries with non-empty text are copied, so blank items from the source list are
            // dropped.
            for (int i = 0; i < Items.DropDownItems.Count; i++) {
                if (Items.DropDownItems[i].Text != null && Items.DropDownItems[i].Text != string.Empty) {
                    dropDown.DropDownItems.Add(Items.DropDownItems[i].Text);
                }
            }
            ApplyCharacterFormat(dropDown.CharacterFormat, CurrentFrame);
            ApplyCharacterFormat(dropDown.CharacterFormat, CurrentFrame);
            ApplyFormField((WelriTec.Fields.FormField)dropDown);
            ApplyDropDownDefault(dropDown);
            break;
        }
        case 29: {
            // Splitting on double quotes puts the first quoted argument at index 1 when the code
            // starts with an unquoted field name; with fewer than two parts no picture is added.
            string[] parts = code.Split(new char[] { '"' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 1) {
                break;
            }
            string path = string.Empty;
            // If the argument contains the checked marker it is used directly as the path;
            // otherwise a prefix is added, and if that file is missing the argument is resolved
            // next to the document's file.
            if (parts[1].Contains(WelriTec.Collections.ColumnCollection.b("", stringIndex))) {
                path = GetFieldText(parts[1]);
            } else {
                path = string.Concat(WelriTec.Collections.ColumnCollection.b("", stringIndex), GetFieldText(parts[1]));
                if (!System.IO.File.Exists(path)) {
                    path = string.Concat(System.IO.Path.GetDirectoryName(document.FileName), WelriTec.Collections.ColumnCollection.b("", stringIndex), GetFieldText(parts[1]));
                }
            }
            System.Drawing.Image image = null;
            // The image source is tried in order: local file, then an absolute URI read through
            // WebClient, then a manifest resource of the calling assembly.
            if (System.IO.File.Exists(path)) {
                image = System.Drawing.Image.FromFile(path);
            } else if (System.Uri.IsWellFormedUriString(path, System.UriKind.Absolute)) {
                using (System.Net.WebClient client = new System.Net.WebClient()) {
                    using (System.IO.Stream stream = client.OpenRead(path)) {
                        image = System.Drawing.Image.FromStream(stream);
                    }
                }
            } else {
                string resourceName = WelriTec.Collections.ColumnCollection.b("", stringIndex);
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
                System.IO.Stream resource = assembly.GetManifestResourceStream(resourceName);
                image = System.Drawing.Image.FromStream(resource);
            }
            if (image != null) {
                WelriTec.Fields.DocPicture picture = CurrentParagraph().AppendPicture(image);
                // Only pictures wider than 1584 are scaled, with both axes set to the same
                // percentage of the page client width; for example a client width of 450 and a
                // width of 1800 give 25 percent.
                if (picture.Width > 1584f) {
                    float scale = CurrentSection().PageSetup.ClientWidth / picture.Width * 100f;
                    picture.WidthScale = scale;
                    picture.HeightScale = scale;
                }
            }
            break;
        }
        default:
            field = CurrentParagraph().AppendField(resultText, WelriTec.FieldType.FieldUnknown);
            break;
        }
        // Cases 1, 7, 8 and 25 to 29 and nested case 0 leave field null, so they end here and skip
        // the code and format steps below.
        if (field == null) {
            return;
        }
        WelriTec.Fields.Field docField = field as WelriTec.Fields.Field;
        // The stored code is the node's original field text, not the trimmed code, while the
        // formatting string is read from the trimmed code.
        docField.Code = fieldNode.FieldText;
        docField.FormattingString = GetFormattingString(code);
        docField.IsLocked = fieldNode.IsLocked;
        docField.IsDirty = fieldNode.IsDirty;
        // The field mark is updated only for the two prefixes compared here; for other fields it
        // is left as appended.
        if (prefix == WelriTec.Collections.ColumnCollection.b("", stringIndex) || prefix == WelriTec.Collections.ColumnCollection.b("", stringIndex)) {
            docField.UpdateFieldMark();
        }
        ApplyCharacterFormat(field.CharacterFormat, CurrentFrame);
        // When the field is followed by a type 0 mark and that mark is followed by a text range,
        // the text range gets the same frame formatting as the field.
        WelriTec.Fields.FieldMark mark = docField.NextSibling as WelriTec.Fields.FieldMark;
        if (mark != null && (int)mark.Type == 0 && mark.NextSibling != null && mark.NextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange) {
            ApplyCharacterFormat((mark.NextSibling as WelriTec.Fields.TextRange).CharacterFormat, CurrentFrame);
        }
    }
}
