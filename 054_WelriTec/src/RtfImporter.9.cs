/*
 * Turns one parsed field (a FieldResult) into content in the current paragraph, picking the kind
 * of object by the upper-case keyword at the start of the trimmed field code. Most keywords map
 * straight to CurrentParagraph().AppendField with a FieldType. The others go to
 * WriteTableOfContents, the two-argument BuildField, BuildIfField, AppendHyperlink or
 * AppendMergeField, or are built here as a symbol, a check box, a text or drop-down form field, or
 * a picture read from a path. Result text and character format come from the first pending value
 * when it is a FieldContext, and form fields take their name, format and items from TextSink. When
 * a branch yields a Field, its code, formatting string and lock flag are set afterwards.
 */
using System.Drawing;
using System;
using System.IO;
using System.Reflection;
using WelriTec;
using WelriTec.Fields;
using Spire.CompoundFile.Doc;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Documents;
using FormField = WelriTec.Fields.FormField;
using WelriTec.Collections;
internal partial class RtfImporter : IDisposable {
    /// <summary>
    /// 处理域中的特殊域
    /// </summary>
    private void BuildField(FieldResult fieldCodes) {
        // The first pending value counts as evaluated data only if it is a FieldContext; a
        // FieldResult or any other object there leaves expInfo null.
        FieldContext expInfo = (fieldCodes.PendingValues.Count > 0) ? (fieldCodes.PendingValues[0] as FieldContext) : null;
        string str = fieldCodes.ResultText.Trim();
        // The result text is used only when the first value is a string, so pictures or other
        // values give an empty string, never null, to AppendField.
        string str2 = ((expInfo != null) && (expInfo.Values.Count > 0) && (expInfo.Values[0] is string)) ? expInfo.Values[0].ToString() : string.Empty;
        // CurrentFormat is set before any branch runs because helpers and the post-processing
        // below read it. Without a FieldContext value, fieldCodes.Entries must hold at least one
        // item, and a non-empty Values assumes Formats[0] exists.
        CurrentFormat = ((expInfo != null) && (expInfo.Values.Count > 0)) ? expInfo.Formats[0] : fieldCodes.Entries[0];
        // Stays null for branches that build their content directly (table of contents, hyperlink,
        // merge field, symbol, form fields, picture), so the Field post-processing at the end is
        // skipped for them.
        IField field = null;
        string type = ExtractUpperPrefix(str);
        // Each branch compares the keyword with a string from ClipboardData.b. The first equal one
        // wins, and a keyword matching none falls to the FieldUnknown branch at the end.
        if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 16)) { WriteTableOfContents(fieldCodes); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 17)) { field = BuildField(fieldCodes, CurrentParagraph().Items.Count); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 18)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldDocVariable); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 19)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldPage); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 20)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldPageRef); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 21)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldNumPages); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 22))
        {
            // A nested field counts only when it is a FieldResult of kind FieldIncludePicture
            // whose first pending value is a FieldContext.
            FieldResult nested = (fieldCodes.PendingValues.Count > 0) ? (fieldCodes.PendingValues[0] as FieldResult) : null;
            FieldContext nestedInfo = ((nested != null) && (nested.FieldKind == FieldType.FieldIncludePicture) && (nested.PendingValues.Count > 0)) ? (nested.PendingValues[0] as FieldContext) : null;
            // A picture from the nested field takes precedence over one in this field's own
            // values. If neither exists, currentPicture2 keeps whatever it held before.
            if ((nestedInfo != null) && (nestedInfo.Values.Count > 0) && (nestedInfo.Values[0] is DocPicture))
            {
                currentPicture2 = nestedInfo.Values[0] as DocPicture;
            }
            else if ((expInfo != null) && (expInfo.Values.Count > 0) && (expInfo.Values[0] is DocPicture))
            {
                currentPicture2 = expInfo.Values[0] as DocPicture;
            }
            // The picture reaches AppendHyperlink only through the currentPicture2 field, so it
            // must be assigned before this call.
            AppendHyperlink(str, str2);
        }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 23)) { AppendMergeField(str, str2); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 24)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldNext); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 25)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldNextIf); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 26)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldPrintDate); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 27)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldCreateDate); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 28)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldAuthor); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 29)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldComments); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 30)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldKeyWord); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 31)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldAutoNum); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 32)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldNumWords); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 33)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldInfo); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 34)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldAutoText); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 35)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldSaveDate); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 36)) { field = BuildIfField(fieldCodes); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 37)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldData); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 38)) { field = CurrentParagraph().AppendField(str2, FieldType.FieldTime); }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 91))
        {
            // Spacing is normalised so the later split on spaces gives name/value tokens. If the
            // seventh character (index 6) is not whitespace, a separator is inserted there.
            if (str.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 39)) && str.Length > 6 && (!char.IsWhiteSpace(str, 6)))
            {
                str = str.Insert(6, Spire.CompoundFile.Doc.ClipboardData.b("", 40));
            }
            if (str.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 41)))
            {
                // Padding before the switch is added only when it sits past index 1 and is not
                // already preceded by whitespace.
                int index = str.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 42));
                if (index > 1 && !char.IsWhiteSpace(str, index - 1))
                {
                    str = str.Insert(index, Spire.CompoundFile.Doc.ClipboardData.b("", 43));
                }
                // The earlier Insert shifts the switch right, so it is located again before
                // checking the character after it.
                index = str.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 42));
                // The check at index + 2 treats the switch as two characters wide and pads after
                // it when no whitespace follows.
                if (!char.IsWhiteSpace(str, index + 2))
                {
                    str = str.Insert(index + 2, Spire.CompoundFile.Doc.ClipboardData.b("", 44));
                }
            }
            // Same padding as above, for a second switch.
            if (str.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 45)))
            {
                int index = str.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 46));
                if (index > 1 && !char.IsWhiteSpace(str, index - 1))
                {
                    str = str.Insert(index, Spire.CompoundFile.Doc.ClipboardData.b("", 47));
                }
                index = str.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 46));
                if (!char.IsWhiteSpace(str, index + 2))
                {
                    str = str.Insert(index + 2, Spire.CompoundFile.Doc.ClipboardData.b("", 48));
                }
            }
            // Repeated spaces yield no empty tokens, so token positions depend only on the words
            // present.
            string[] infos = str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Symbol symbol = null;
            // infoType indexes a name token and arg the value after it; both step by two, so pairs
            // are read as (0,1), (2,3) and so on.
            int infoType = 0, arg = 1;
            // Since arg is always infoType + 1, the bound amounts to arg < infos.Length. With 5
            // tokens, pairs (0,1) and (2,3) are read, then arg = 5 stops the loop and token 4 is
            // ignored.
            for (; arg < ((infoType >= infos.Length) ? 0 : infos.Length); infoType += 2, arg += 2)
            {
                if (infos[infoType] == Spire.CompoundFile.Doc.ClipboardData.b("", 49))
                {
                    // Only this pair creates the symbol; Convert.ToByte throws on a non-numeric
                    // value or one above 255. Pairs that set font or size do nothing until a
                    // symbol exists.
                    symbol = CurrentParagraph().AppendSymbol(Convert.ToByte(infos[arg]));
                }
                if (infos[infoType] == Spire.CompoundFile.Doc.ClipboardData.b("", 50) && symbol != null)
                {
                    symbol.FontName = infos[arg].Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 51), string.Empty);
                }
                if (infos[infoType] == Spire.CompoundFile.Doc.ClipboardData.b("", 52) && symbol != null)
                {
                    // float.Parse is given NumberStyles.Float but no format provider, so the
                    // current culture decides the decimal separator.
                    symbol.CharacterFormat.FontSize = float.Parse(infos[arg], System.Globalization.NumberStyles.Float);
                }
                // A name token with the given start and end markers carries the font name itself,
                // and the token after it is read as the size.
                if (infos[infoType].StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 53)) && infos[infoType].EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 54)))
                {
                    if (symbol != null)
                    {
                        symbol.FontName = infos[infoType].Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 55), string.Empty);
                        symbol.CharacterFormat.FontSize = float.Parse(infos[arg], System.Globalization.NumberStyles.Float);
                    }
                }
            }
            if (symbol != null)
            {
                // The font name is copied back after ApplyCharacterFormat so the symbol's own
                // font, not the one from CurrentFormat, is what stays in its character format.
                ApplyCharacterFormat(symbol.CharacterFormat, CurrentFormat);
                symbol.CharacterFormat.FontName = symbol.FontName;
            }
        }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 92))
        {
            // A BookmarkStart left as the paragraph's last child is removed before the form field
            // is appended; the same step opens the text and drop-down branches.
            if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
            {
                CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
            }
            CheckBoxFormField checkBox = null;
            // A null name, or one already used by a bookmark, gets a counter suffix. For example
            // "Check1" with SectionCount 2 becomes "Check12" and SectionCount becomes 3, while a
            // null name becomes just "2".
            if (TextSink.Name == null || document.Bookmarks[TextSink.Name] != null)
            {
                TextSink.Name = TextSink.Name + (SectionCount++).ToString();
            }
            // The check box is created unchecked, then ApplyFormField and ApplyCheckBox run on it
            // in that order.
            checkBox = CurrentParagraph().AppendCheckBox(TextSink.Name, false);
            ApplyCharacterFormat(checkBox.CharacterFormat, CurrentFormat);
            ApplyFormField(checkBox);
            ApplyCheckBox(checkBox);
        }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 93))
        {
            if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
            {
                CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
            }
            TextFormField textField = null;
            if (TextSink.Name == null || document.Bookmarks[TextSink.Name] != null)
            {
                // Text form fields use PageCount as their suffix counter, in the same way the
                // check box uses SectionCount.
                TextSink.Name = TextSink.Name + (PageCount++).ToString();
            }
            // When TextSink.Format is null, a fixed string from ClipboardData.b is passed as the
            // format.
            textField = CurrentParagraph().AppendTextFormField(TextSink.Name, TextSink.Format != null ? TextSink.Format : Spire.CompoundFile.Doc.ClipboardData.b("", 94));
            // The field's text is replaced only by a non-empty result, so an empty result leaves
            // whatever AppendTextFormField put there.
            if (str2 != null && str2 != string.Empty)
            {
                textField.TextRange.Text = str2;
            }
            ApplyCharacterFormat(textField.TextRange.CharacterFormat, CurrentFormat);
            ApplyFormField(textField);
            ApplyTextField(textField);
        }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 95))
        {
            if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
            {
                CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
            }
            DropDownFormField dropDown = null;
            if (TextSink.Name == null || document.Bookmarks[TextSink.Name] != null)
            {
                TextSink.Name = TextSink.Name + (ColumnCount++).ToString();
            }
            dropDown = CurrentParagraph().AppendDropDownFormField(TextSink.Name);
            // Items with null or empty text are skipped; the rest keep their order.
            for (int i = 0; i < TextSink.DropDownItems.Count; i++)
            {
                if (TextSink.DropDownItems[i].Text != null && TextSink.DropDownItems[i].Text != string.Empty)
                {
                    dropDown.DropDownItems.Add(TextSink.DropDownItems[i].Text);
                }
            }
            ApplyCharacterFormat(dropDown.CharacterFormat, CurrentFormat);
            // Both CharacterFormat and ParaItemCharFormat of the drop-down receive the current
            // format.
            ApplyCharacterFormat(dropDown.ParaItemCharFormat, CurrentFormat);
            ApplyFormField(dropDown);
            ApplyDropDown(dropDown);
        }
        else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 96))
        {
            // Splitting on quotes makes parts[1] the first quoted text. For example, keyword
            // "pic.png" \d splits into three parts, and parts[1] is pic.png. A code with no quoted
            // part adds nothing.
            string[] parts = str.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 1)
            {
                string path = string.Empty;
                // A path containing the given marker is used as normalised. Otherwise a fixed
                // prefix is tried first, then the same name under the document file's directory.
                if (parts[1].Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 97)))
                {
                    path = NormalizePath(parts[1]);
                }
                else
                {
                    path = Spire.CompoundFile.Doc.ClipboardData.b("", 98) + NormalizePath(parts[1]);
                    if (!File.Exists(path))
                    {
                        path = Path.GetDirectoryName(document.FileName) + Spire.CompoundFile.Doc.ClipboardData.b("", 99) + NormalizePath(parts[1]);
                    }
                }
                Image image = null;
                if (File.Exists(path))
                {
                    // Image.FromFile keeps the file open for as long as the Image exists.
                    image = Image.FromFile(path);
                }
                else
                {
                    string prefix = Spire.CompoundFile.Doc.ClipboardData.b("", 100);
                    // GetCallingAssembly is the assembly of the method that called BuildField, and
                    // the fallback image is read from its embedded resources.
                    Assembly assembly = Assembly.GetCallingAssembly();
                    Stream stream = assembly.GetManifestResourceStream(prefix);
                    image = Image.FromStream(stream);
                }
                if (image != null)
                {
                    DocPicture picture = CurrentParagraph().AppendPicture(image);
                    // Only pictures wider than 1584 are scaled, by one factor on both axes to keep
                    // proportions. For example, width 2000 and client width 500 give 500 / 2000 ×
                    // 100 = 25 percent.
                    if (picture.Width > 1584f)
                    {
                        float scale = CurrentSection().PageSetup.ClientWidth / picture.Width * 100f;
                        picture.WidthScale = scale;
                        picture.HeightScale = scale;
                    }
                }
            }
        }
        else
        {
            // An unmatched keyword still yields a field of type FieldUnknown that keeps the result
            // text, so its code is stored below.
            field = CurrentParagraph().AppendField(str2, FieldType.FieldUnknown);
        }
        if (field != null)
        {
            (field as Field).Code = fieldCodes.ResultText;
            (field as Field).FormattingString = RemoveText(str, type);
            (field as Field).IsLocked = fieldCodes.Dirty;
            // For the two keywords from ClipboardData.b with 88 and 89, the result is recomputed
            // with RefreshResult and CurrentFormat is not applied.
            if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 88))
            {
                (field as Field).RefreshResult();
            }
            else if (type == Spire.CompoundFile.Doc.ClipboardData.b("", 89))
            {
                (field as Field).RefreshResult();
            }
            else
            {
                ApplyCharacterFormat(field.CharacterFormat, CurrentFormat);
                switch (field.Type)
                {
                    case FieldType.FieldPage:
                    case FieldType.FieldNumPages:
                    case FieldType.FieldDate:
                    case FieldType.FieldTime:
                        // For page, page-count, date and time fields, the text range right after
                        // the field is also formatted. This happens only when the next sibling is
                        // a FieldMark whose Type has integer value 0 and the sibling after it is a
                        // TextRange.
                        if ((field as Field).NextSibling != null && (field as Field).NextSibling.DocumentObjectType == DocumentObjectType.FieldMark && (int)((field as Field).NextSibling as FieldMark).Type == 0 && (field as Field).NextSibling.NextSibling != null && (field as Field).NextSibling.NextSibling.DocumentObjectType == DocumentObjectType.TextRange)
                        {
                            ApplyCharacterFormat(((field as Field).NextSibling.NextSibling as TextRange).CharacterFormat, CurrentFormat);
                        }
                        break;
                }
            }
        }
    }
}
