/*
 * Turns one parsed RTF field node into document content. It first takes the field's result text
 * and the character state to format with. It then maps the normalized field keyword to a case
 * number through a keyword table that is built once and kept in a shared static field. Most cases
 * append a generic field of a fixed FieldType to the current paragraph, while others hand off to
 * dedicated builders for tables of contents, hyperlinks, merge fields, IF fields, symbols, form
 * fields and included pictures. When a case yields an IField, shared tail code copies the code,
 * formatting switches and lock and dirty flags onto it and formats a following result text range.
 * The method assigns the reader's paragraphState on every call, and for hyperlinks it may also
 * assign currentPicture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Needs a fully parsed node, because it reads the node's children, code, formats, result text
    /// and lock and dirty flags. Cases that build their own content leave field null, so the shared
    /// tail at the end does not run for them.
    /// </summary>
    private void InsertFieldContent(FieldNode node)
    {
        // Every BookmarkStart.b call in this method receives this same second argument.
        int keyIndex = 7;

        // Only the first child is examined, and only when it is a FieldGroup. Any other first
        // child leaves group null, so the result text is empty and the formats come from the node
        // itself.
        FieldGroup group = node.GetChildren().Count > 0 ? node.GetChildren()[0] as FieldGroup : null;
        string code = node.GetCode().Trim();

        string resultText;
        // The result text comes from the group's first item only when that item is a string. For
        // example, a group whose first item is a DocPicture yields an empty result text.
        if (group != null && group.GetItems().Count > 0 && group.GetItems()[0] is string)
        {
            resultText = group.GetItems()[0].ToString();
        }
        else
        {
            resultText = string.Empty;
        }

        // Formats come from the group's first format when the group has items, and from the node's
        // first format otherwise. Both branches index [0], so the chosen format list must hold at
        // least one entry.
        if (group == null)
        {
            paragraphState = node.GetFormats()[0];
        }
        else if (group.GetItems().Count > 0)
        {
            paragraphState = group.GetFormats()[0];
        }
        else
        {
            paragraphState = node.GetFormats()[0];
        }

        IField field = null;
        // A null key skips the lookup and leaves keyword at -1, which falls to the default case
        // and appends an unknown field.
        string key = GetNormalizedKey(code);

        int keyword = -1;
        if (key != null)
        {
            // The table is filled only while the shared static field is null, so later calls reuse
            // it. Its capacity of 34 matches the case values 0 to 33.
            if (KeywordTables.TokenTable159 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(34);
                table.Add(BookmarkStart.b("", keyIndex), 0);
                table.Add(BookmarkStart.b("", keyIndex), 1);
                table.Add(BookmarkStart.b("", keyIndex), 2);
                table.Add(BookmarkStart.b("", keyIndex), 3);
                table.Add(BookmarkStart.b("", keyIndex), 4);
                table.Add(BookmarkStart.b("", keyIndex), 5);
                table.Add(BookmarkStart.b("", keyIndex), 6);
                table.Add(BookmarkStart.b("", keyIndex), 7);
                table.Add(BookmarkStart.b("", keyIndex), 8);
                table.Add(BookmarkStart.b("", keyIndex), 9);
                table.Add(BookmarkStart.b("", keyIndex), 10);
                table.Add(BookmarkStart.b("", keyIndex), 11);
                table.Add(BookmarkStart.b("", keyIndex), 12);
                table.Add(BookmarkStart.b("", keyIndex), 13);
                table.Add(BookmarkStart.b("", keyIndex), 14);
                table.Add(BookmarkStart.b("", keyIndex), 15);
                table.Add(BookmarkStart.b("", keyIndex), 16);
                table.Add(BookmarkStart.b("", keyIndex), 17);
                table.Add(BookmarkStart.b("", keyIndex), 18);
                table.Add(BookmarkStart.b("", keyIndex), 19);
                table.Add(BookmarkStart.b("", keyIndex), 20);
                table.Add(BookmarkStart.b("", keyIndex), 21);
                table.Add(BookmarkStart.b("", keyIndex), 22);
                table.Add(BookmarkStart.b("", keyIndex), 23);
                table.Add(BookmarkStart.b("", keyIndex), 24);
                table.Add(BookmarkStart.b("", keyIndex), 25);
                table.Add(BookmarkStart.b("", keyIndex), 26);
                table.Add(BookmarkStart.b("", keyIndex), 27);
                table.Add(BookmarkStart.b("", keyIndex), 28);
                table.Add(BookmarkStart.b("", keyIndex), 29);
                table.Add(BookmarkStart.b("", keyIndex), 30);
                table.Add(BookmarkStart.b("", keyIndex), 31);
                table.Add(BookmarkStart.b("", keyIndex), 32);
                table.Add(BookmarkStart.b("", keyIndex), 33);
                KeywordTables.TokenTable159 = table;
            }
            // TryGetValue sets keyword to 0 on a miss, so it is reset to -1 here. Without this,
            // unknown keys would be handled as case 0.
            if (!KeywordTables.TokenTable159.TryGetValue(key, out keyword))
            {
                keyword = -1;
            }
        }

        switch (keyword)
        {
            case 0:
                // Without span content, the field is appended like any generic field. With span
                // content, a ContentSpan carrying the raw code and the current character state is
                // appended instead, and field stays null.
                if (!node.HasSpanContent())
                {
                    field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldUnknown);
                }
                else
                {
                    ContentSpan span = new ContentSpan(document);
                    ApplyCharacterFormat(span.CharacterFormat, paragraphState);
                    span.SetCode(node.GetCode());
                    AppendItem(span);
                }
                break;
            case 1:
                // AppendTableOfContents builds all of this content from the whole node, so field
                // stays null.
                AppendTableOfContents(node);
                break;
            case 2:
                // BuildField receives the paragraph's item count as it stands before the new field
                // is added.
                field = BuildField(node, GetOrCreateParagraph().Items.Count);
                break;
            case 3:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldSequence);
                break;
            case 4:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldDocVariable);
                break;
            case 5:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldPage);
                break;
            case 6:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldPageRef);
                break;
            case 7:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldNumPages);
                break;
            case 8:
            {
                // Looks for a picture to use with the link. It checks first inside a nested
                // INCLUDEPICTURE field node that is the first child, then in a first-child
                // FieldGroup. If neither check finds one, currentPicture keeps whatever value it
                // already had.
                var children = node.GetChildren();
                bool pictureFound = false;
                FieldNode inner = children.Count > 0 ? children[0] as FieldNode : null;
                if (inner != null && inner.GetFieldType() == FieldType.FieldIncludePicture && inner.GetChildren().Count > 0)
                {
                    FieldGroup innerGroup = inner.GetChildren()[0] as FieldGroup;
                    if (innerGroup != null && innerGroup.GetItems().Count > 0 && innerGroup.GetItems()[0] is DocPicture)
                    {
                        currentPicture = innerGroup.GetItems()[0] as DocPicture;
                        pictureFound = true;
                    }
                }
                if (!pictureFound && children.Count > 0)
                {
                    FieldGroup firstGroup = children[0] as FieldGroup;
                    if (firstGroup != null && firstGroup.GetItems().Count > 0 && firstGroup.GetItems()[0] is DocPicture)
                    {
                        currentPicture = firstGroup.GetItems()[0] as DocPicture;
                    }
                }
                // The link target is parsed from the node's result text, while resultText supplies
                // the displayed text.
                string target = ExtractFieldResult(node.GetResultText(), FieldType.FieldHyperlink);
                AppendHyperlink(code, resultText, target);
                break;
            }
            case 9:
                // AddMergeField works from the trimmed code and the result text, and no IField is
                // kept for the shared tail.
                AddMergeField(code, resultText);
                break;
            case 10:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldNext);
                break;
            case 11:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldNextIf);
                break;
            case 12:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldPrintDate);
                break;
            case 13:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldCreateDate);
                break;
            case 14:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldFileName);
                break;
            case 15:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldAutoTextList);
                break;
            case 16:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldAuthor);
                break;
            case 17:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldComments);
                break;
            case 18:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldKeyWord);
                break;
            case 19:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldAutoNum);
                break;
            case 20:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldNumWords);
                break;
            case 21:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldInfo);
                break;
            case 22:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldAutoText);
                break;
            case 23:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldSaveDate);
                break;
            case 24:
                // BuildIfField gets the whole node rather than only the result text.
                field = BuildIfField(node);
                break;
            case 25:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldDate);
                break;
            case 26:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldTime);
                break;
            case 27:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldRef);
                break;
            case 28:
            {
                // These three blocks insert strings into the code: at index 6, and before and two
                // characters after each of two markers. Each insertion happens only where the
                // neighbouring character is not whitespace. The position + 2 check needs at least
                // three characters from the marker to the end of the code.
                if (code.Contains(BookmarkStart.b("", keyIndex)) && code.Length > 6 && !char.IsWhiteSpace(code, 6))
                {
                    code = code.Insert(6, BookmarkStart.b("", keyIndex));
                }
                if (code.Contains(BookmarkStart.b("", keyIndex)))
                {
                    int position = code.IndexOf(BookmarkStart.b("", keyIndex));
                    if (position > 1 && !char.IsWhiteSpace(code, position - 1))
                    {
                        code = code.Insert(position, BookmarkStart.b("", keyIndex));
                    }
                    position = code.IndexOf(BookmarkStart.b("", keyIndex));
                    if (!char.IsWhiteSpace(code, position + 2))
                    {
                        code = code.Insert(position + 2, BookmarkStart.b("", keyIndex));
                    }
                }
                if (code.Contains(BookmarkStart.b("", keyIndex)))
                {
                    int position = code.IndexOf(BookmarkStart.b("", keyIndex));
                    if (position > 1 && !char.IsWhiteSpace(code, position - 1))
                    {
                        code = code.Insert(position, BookmarkStart.b("", keyIndex));
                    }
                    position = code.IndexOf(BookmarkStart.b("", keyIndex));
                    if (!char.IsWhiteSpace(code, position + 2))
                    {
                        code = code.Insert(position + 2, BookmarkStart.b("", keyIndex));
                    }
                }

                // The tokens are read as name/value pairs, with names at even indices and values
                // at odd ones. A lone trailing token is never read; for example, five tokens give
                // pairs (0,1) and (2,3), and token 4 is skipped.
                string[] parts = code.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Symbol symbol = null;
                for (int nameIndex = 0, valueIndex = 1; valueIndex < parts.Length; nameIndex += 2, valueIndex += 2)
                {
                    if (parts[nameIndex] == BookmarkStart.b("", keyIndex))
                    {
                        // Each matching name creates a new symbol, and symbol keeps the last one
                        // created. Convert.ToByte throws on a non-numeric value or one outside 0
                        // to 255. Font and size pairs take effect only once a symbol exists, so
                        // any that come before the character pair are ignored.
                        symbol = GetOrCreateParagraph().AppendSymbol(Convert.ToByte(parts[valueIndex]));
                    }
                    if (parts[nameIndex] == BookmarkStart.b("", keyIndex) && symbol != null)
                    {
                        symbol.FontName = parts[valueIndex].Replace(BookmarkStart.b("", keyIndex), string.Empty);
                    }
                    if (parts[nameIndex] == BookmarkStart.b("", keyIndex) && symbol != null)
                    {
                        // Sizes are parsed with the invariant culture, so a decimal point is
                        // expected whatever the machine's locale.
                        symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    // A name token with the given prefix and suffix carries the font name itself,
                    // with those strings removed, and the following token is the size.
                    if (parts[nameIndex].StartsWith(BookmarkStart.b("", keyIndex)) && parts[nameIndex].EndsWith(BookmarkStart.b("", keyIndex)) && symbol != null)
                    {
                        symbol.FontName = parts[nameIndex].Replace(BookmarkStart.b("", keyIndex), string.Empty);
                        symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
                if (symbol != null)
                {
                    // The parsed font name is copied after the paragraph state is applied, so it
                    // takes precedence over any font that the state sets.
                    ApplyCharacterFormat(symbol.CharacterFormat, paragraphState);
                    symbol.CharacterFormat.FontName = symbol.FontName;
                }
                break;
            }
            case 29:
            {
                // The name and options come from builder rather than from the field code, and the
                // box starts unchecked. A FieldEnd mark is then linked as checkBox.End and
                // appended after the box to close the field.
                CheckBoxFormField checkBox = GetOrCreateParagraph().AppendCheckBox(builder.GetName(), false);
                ApplyCharacterFormat(checkBox.CharacterFormat, paragraphState);
                ApplyCommonFormField(checkBox);
                ApplyCheckBoxField(checkBox);
                FieldMark checkBoxEnd = new FieldMark(document, FieldMarkType.FieldEnd);
                checkBox.End = checkBoxEnd;
                AppendItem(checkBoxEnd);
                break;
            }
            case 30:
            {
                Paragraph paragraph = GetOrCreateParagraph();
                string fieldName = builder.GetName();
                // When builder has no default text, a fixed string is used instead.
                string defaultText = builder.GetDefaultText() != null ? builder.GetDefaultText() : BookmarkStart.b("", keyIndex);
                TextFormField textField = paragraph.AppendTextFormField(fieldName, defaultText);
                textField.TextFieldType = builder.GetTextFieldType();
                if (resultText != null && resultText != string.Empty)
                {
                    textField.TextRange.Text = resultText;
                }
                ApplyCharacterFormat(textField.TextRange.CharacterFormat, paragraphState);
                ApplyCommonFormField(textField);
                ApplyTextFormField(textField);
                // A separator, a TextRange holding the shown result and a FieldEnd mark follow the
                // field in that order. The result text is resultText when it is non-empty,
                // otherwise builder's default text, which is used here without the fallback
                // applied above.
                AppendItem(new FieldMark(document, FieldMarkType.FieldSeparator));
                TextRange textResult = new TextRange(document);
                textResult.Text = string.IsNullOrEmpty(resultText) ? builder.GetDefaultText() : resultText;
                ApplyCharacterFormat(textResult.CharacterFormat, paragraphState);
                // The result range goes straight into the paragraph's ChildObjects rather than
                // through AppendItem.
                GetOrCreateParagraph().ChildObjects.Add(textResult);
                FieldMark textEnd = new FieldMark(document, FieldMarkType.FieldEnd);
                textField.End = textEnd;
                AppendItem(textEnd);
                break;
            }
            case 31:
            {
                DropDownFormField dropDown = GetOrCreateParagraph().AppendDropDownFormField(builder.GetName());
                // Null or empty item texts are skipped, so the dropdown can end up with fewer
                // items than builder.DropDownItems.
                for (int itemIndex = 0; itemIndex < builder.DropDownItems.Count; itemIndex++)
                {
                    string itemText = builder.DropDownItems[itemIndex].Text;
                    if (itemText != null && itemText != string.Empty)
                    {
                        dropDown.DropDownItems.Add(itemText);
                    }
                }
                ApplyCharacterFormat(dropDown.CharacterFormat, paragraphState);
                ApplyCharacterFormat(dropDown.CharacterFormat, paragraphState);
                ApplyCommonFormField(dropDown);
                ApplyDropDownField(dropDown);
                FieldMark dropDownEnd = new FieldMark(document, FieldMarkType.FieldEnd);
                dropDown.End = dropDownEnd;
                AppendItem(dropDownEnd);
                break;
            }
            case 32:
            {
                // The path is the second piece of the code when it is split on double quotes. For
                // example, code of the form X "a.png" splits into two pieces and yields a.png. A
                // code with no quoted part adds nothing.
                string[] quoted = code.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
                if (quoted.Length <= 1)
                {
                    break;
                }

                string path;
                // Quoted text containing the marker is used as the path as it is. Otherwise a
                // prefixed path is tried first, and if no file exists there, the directory of
                // document.FileName is prepended instead.
                if (quoted[1].Contains(BookmarkStart.b("", keyIndex)))
                {
                    path = FormatFieldCode(quoted[1]);
                }
                else
                {
                    path = BookmarkStart.b("", keyIndex) + FormatFieldCode(quoted[1]);
                    if (!File.Exists(path))
                    {
                        path = Path.GetDirectoryName(document.FileName) + BookmarkStart.b("", keyIndex) + FormatFieldCode(quoted[1]);
                    }
                }

                Image image = null;
                DocPicture fallbackPicture = null;
                // Sources are tried in this order: a local file, then LoadEmbeddedImage for
                // strings that are not absolute URIs, then a WebClient download for absolute URIs.
                // If the download fails, the node's own picture is used, and LoadEmbeddedImage is
                // called only when that picture is null.
                if (File.Exists(path))
                {
                    image = Image.FromFile(path);
                }
                else if (!Uri.IsWellFormedUriString(path, UriKind.Absolute))
                {
                    image = LoadEmbeddedImage();
                }
                else
                {
                    using (WebClient client = new WebClient())
                    {
                        try
                        {
                            using (Stream stream = client.OpenRead(path))
                            {
                                image = Image.FromStream(stream);
                            }
                        }
                        catch (Exception)
                        {
                            fallbackPicture = node.GetPicture();
                            if (fallbackPicture == null)
                            {
                                image = LoadEmbeddedImage();
                            }
                        }
                    }
                }

                if (image != null)
                {
                    DocPicture picture = GetOrCreateParagraph().AppendPicture(image);
                    // Pictures wider than 1584 are scaled to the section's client width, using the
                    // same percentage on both axes. For example, a client width of 468 and a
                    // picture width of 1872 give 468 / 1872 * 100 = 25.
                    if (picture.Width > 1584f)
                    {
                        float scale = GetOrCreateSection().PageSetup.ClientWidth / picture.Width * 100f;
                        picture.WidthScale = scale;
                        picture.HeightScale = scale;
                    }
                }
                else if (fallbackPicture != null)
                {
                    // The node's existing picture object is added to Items directly rather than
                    // rebuilt from an image.
                    GetOrCreateParagraph().Items.Add(fallbackPicture);
                }
                break;
            }
            case 33:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldIncludeText);
                break;
            default:
                field = GetOrCreateParagraph().AppendField(resultText, FieldType.FieldUnknown);
                break;
        }

        // Cases that build their own content leave field null, and the method returns here for
        // them.
        if (field == null)
        {
            return;
        }

        Field codeField = field as Field;
        // The untrimmed code is stored on the field, while the formatting string is read from the
        // trimmed code.
        codeField.Code = node.GetCode();
        codeField.FormattingString = GetFormattingString(code);
        codeField.IsLocked = node.GetIsLocked();
        codeField.IsDirty = node.GetIsDirty();
        // Only a field whose key equals one of these two strings is normalized.
        if (key == BookmarkStart.b("", keyIndex) || key == BookmarkStart.b("", keyIndex))
        {
            codeField.Normalize();
        }
        ApplyCharacterFormat(field.CharacterFormat, paragraphState);

        // The result is formatted only when the field is directly followed by a FieldMark whose
        // type is the enum's default (zero) value, and that mark is followed by a TextRange. Any
        // other layout returns without touching the result.
        FieldMark separator = codeField.NextSibling as FieldMark;
        if (separator == null || separator.Type != default(FieldMarkType))
        {
            return;
        }
        IDocumentObject next = separator.NextSibling;
        if (next == null || next.DocumentObjectType != DocumentObjectType.TextRange)
        {
            return;
        }
        TextRange resultRange = next as TextRange;
        ApplyCharacterFormat(resultRange.CharacterFormat, paragraphState);
        // The range is formatted first, then handed to SplitRangeIntoParagraphs together with its
        // field.
        SplitRangeIntoParagraphs(resultRange, codeField);
    }
}
