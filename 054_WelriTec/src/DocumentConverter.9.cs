/*
 * Turns one parsed field node into document content in the current paragraph. The field name is
 * read from the start of the trimmed code and mapped to a case number through a shared table that
 * is built on first use. Most cases append a typed field and leave it in `field`. The others
 * append their own content (a hyperlink, merge field, symbol, form field, picture or block) and
 * return early. Every case formats its output with `CurrentBuilder`, which is set once before the
 * dispatch. A generic field then gets its code, formatting string, lock and dirty flags, and its
 * result run is formatted and split.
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

internal partial class DocumentConverter : IDisposable
{
    private void InsertField(FieldNode node)
    {
        // Key passed to every `BookmarkStart.b` lookup in this method, so all keyed strings here
        // come from the same table.
        const int stringKey = 18;

        // Only the node's first child is checked; if it is not a FieldGroup, `group` stays null
        // and the field has no result text or group format.
        FieldGroup group = node.wpb().Count > 0 ? node.wpb()[0] as FieldGroup : null;
        string code = node.woy().Trim();

        // The result text is the group's first item, but only when that item is a string; a
        // picture or any other object there gives an empty result.
        string result;
        if (group != null && group.wpl().Count > 0 && group.wpl()[0] is string)
        {
            result = group.wpl()[0].ToString();
        }
        else
        {
            result = string.Empty;
        }

        // The run format comes from the group's first format entry when the group has items,
        // otherwise from the node's own list; `node.wpa()` must therefore hold at least one entry
        // whenever the group is missing or empty.
        BreakFormat format;
        if (group == null)
        {
            format = node.wpa()[0];
        }
        else if (group.wpl().Count > 0)
        {
            format = group.wpm()[0];
        }
        else
        {
            format = node.wpa()[0];
        }
        // Stored before dispatch because every helper below (ApplyRunFormat, form-field setup,
        // symbol setup) reads `CurrentBuilder` rather than `format`.
        CurrentBuilder = format;

        IField field = null;
        string fieldName = ExtractUpperPrefix(code);

        // Stays -1 when no prefix is found or the prefix is not in the table, which sends the node
        // to the default case as an unknown field.
        int fieldIndex = -1;
        if (fieldName != null)
        {
            // Built lazily and kept in a static, so every later call reuses the same dictionary
            // instead of rebuilding it.
            if (LookupTables.ahza == null)
            {
                LookupTables.ahza = new Dictionary<string, int>(34)
                {
                    {"0", 0},
                    {"1", 1},
                    {"2", 2},
                    {"3", 3},
                    {"4", 4},
                    {"5", 5},
                    {"6", 6},
                    {"7", 7},
                    {"8", 8},
                    {"9", 9},
                    {"10", 10},
                    {"11", 11},
                    {"12", 12},
                    {"13", 13},
                    {"14", 14},
                    {"15", 15},
                    {"16", 16},
                    {"17", 17},
                    {"18", 18},
                    {"19", 19},
                    {"20", 20},
                    {"21", 21},
                    {"22", 22},
                    {"23", 23},
                    {"24", 24},
                    {"25", 25},
                    {"26", 26},
                    {"27", 27},
                    {"28", 28},
                    {"29", 29},
                    {"30", 30},
                    {"31", 31},
                    {"32", 32},
                    {"33", 33},
                };
            }
            if (!LookupTables.ahza.TryGetValue(fieldName, out fieldIndex))
            {
                fieldIndex = -1;
            }
        }

        switch (fieldIndex)
        {
            // With the `wox` flag set, the raw untrimmed code is stored in a formatted block and
            // no field object results; otherwise an unknown field is appended with the result
            // text.
            case 0:
                if (node.wox())
                {
                    BlockProperties block = new BlockProperties(document);
                    ApplyRunFormat(block.CharacterFormat, CurrentBuilder);
                    block.exd(node.woy());
                    AppendItem(block);
                }
                else
                {
                    field = whg().AppendField(result, FieldType.FieldUnknown);
                }
                break;
            case 1:
                WriteFieldContent(node);
                break;
            case 2:
                // The paragraph's current item count is passed in, so BuildField receives the
                // position the new field will take among the paragraph's items.
                field = BuildField(node, whg().Items.Count);
                break;
            case 3:
                field = whg().AppendField(result, FieldType.FieldSequence);
                break;
            case 4:
                field = whg().AppendField(result, FieldType.FieldDocVariable);
                break;
            case 5:
                field = whg().AppendField(result, FieldType.FieldPage);
                break;
            case 6:
                field = whg().AppendField(result, FieldType.FieldPageRef);
                break;
            case 7:
                field = whg().AppendField(result, FieldType.FieldNumPages);
                break;
            // A picture inside a nested picture field wins over one placed directly in this node's
            // group; either one is stored in `pendingPicture` before InsertHyperlink runs.
            case 8:
            {
                FieldNode inner = node.wpb().Count > 0 ? node.wpb()[0] as FieldNode : null;
                if (inner != null
                    && inner.wpd() == FieldType.FieldIncludePicture
                    && inner.wpb().Count > 0
                    && inner.wpb()[0] is FieldGroup
                    && (inner.wpb()[0] as FieldGroup).wpl().Count > 0
                    && (inner.wpb()[0] as FieldGroup).wpl()[0] is DocPicture)
                {
                    pendingPicture = (inner.wpb()[0] as FieldGroup).wpl()[0] as DocPicture;
                }
                else if (node.wpb().Count > 0
                    && node.wpb()[0] is FieldGroup
                    && (node.wpb()[0] as FieldGroup).wpl().Count > 0
                    && (node.wpb()[0] as FieldGroup).wpl()[0] is DocPicture)
                {
                    pendingPicture = (node.wpb()[0] as FieldGroup).wpl()[0] as DocPicture;
                }
                // The target is read from the node's `wpc` data, not from `code`, while
                // InsertHyperlink also receives the trimmed code and the result text.
                string target = ExtractFieldValue(node.wpc(), FieldType.FieldHyperlink);
                InsertHyperlink(code, result, target);
                break;
            }
            case 9:
                InsertMergeField(code, result);
                break;
            case 10:
                field = whg().AppendField(result, FieldType.FieldNext);
                break;
            case 11:
                field = whg().AppendField(result, FieldType.FieldNextIf);
                break;
            case 12:
                field = whg().AppendField(result, FieldType.FieldPrintDate);
                break;
            case 13:
                field = whg().AppendField(result, FieldType.FieldCreateDate);
                break;
            case 14:
                field = whg().AppendField(result, FieldType.FieldFileName);
                break;
            case 15:
                field = whg().AppendField(result, FieldType.FieldAutoTextList);
                break;
            case 16:
                field = whg().AppendField(result, FieldType.FieldAuthor);
                break;
            case 17:
                field = whg().AppendField(result, FieldType.FieldComments);
                break;
            case 18:
                field = whg().AppendField(result, FieldType.FieldKeyWord);
                break;
            case 19:
                field = whg().AppendField(result, FieldType.FieldAutoNum);
                break;
            case 20:
                field = whg().AppendField(result, FieldType.FieldNumWords);
                break;
            case 21:
                field = whg().AppendField(result, FieldType.FieldInfo);
                break;
            case 22:
                field = whg().AppendField(result, FieldType.FieldAutoText);
                break;
            case 23:
                field = whg().AppendField(result, FieldType.FieldSaveDate);
                break;
            case 24:
                field = BuildIfField(node);
                break;
            case 25:
                field = whg().AppendField(result, FieldType.FieldDate);
                break;
            case 26:
                field = whg().AppendField(result, FieldType.FieldTime);
                break;
            case 27:
                field = whg().AppendField(result, FieldType.FieldRef);
                break;
            // Builds a symbol by rewriting the code so that each keyed token stands apart as its
            // own space-separated word, then reading the words as name/value pairs.
            case 28:
            {
                // The first insertion happens only when the code is longer than six characters and
                // position 6 is not whitespace.
                if (code.Contains(BookmarkStart.b("", stringKey))
                    && code.Length > 6
                    && !char.IsWhiteSpace(code, 6))
                {
                    code = code.Insert(6, BookmarkStart.b("", stringKey));
                }

                // Each keyed marker gets padding inserted before it when the preceding character
                // is not whitespace, and after its two characters when the next one is not. The
                // position is read again after the first insert because that insert shifts the
                // marker.
                if (code.Contains(BookmarkStart.b("", stringKey)))
                {
                    int position = code.IndexOf(BookmarkStart.b("", stringKey));
                    if (position > 1 && !char.IsWhiteSpace(code, position - 1))
                    {
                        code = code.Insert(position, BookmarkStart.b("", stringKey));
                    }
                    position = code.IndexOf(BookmarkStart.b("", stringKey));
                    if (!char.IsWhiteSpace(code, position + 2))
                    {
                        code = code.Insert(position + 2, BookmarkStart.b("", stringKey));
                    }
                }

                if (code.Contains(BookmarkStart.b("", stringKey)))
                {
                    int position = code.IndexOf(BookmarkStart.b("", stringKey));
                    if (position > 1 && !char.IsWhiteSpace(code, position - 1))
                    {
                        code = code.Insert(position, BookmarkStart.b("", stringKey));
                    }
                    position = code.IndexOf(BookmarkStart.b("", stringKey));
                    if (!char.IsWhiteSpace(code, position + 2))
                    {
                        code = code.Insert(position + 2, BookmarkStart.b("", stringKey));
                    }
                }

                // Splitting on spaces and dropping empty entries makes runs of spaces count as a
                // single separator.
                string[] parts = code.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Symbol symbol = null;
                // Tokens are taken in pairs (0,1), (2,3) and so on. With five tokens, the pairs
                // (0,1) and (2,3) are read and token 4 is ignored, because its value index 5 is
                // out of range.
                for (int nameIndex = 0, valueIndex = 1; valueIndex < parts.Length; nameIndex += 2, valueIndex += 2)
                {
                    if (parts[nameIndex] == BookmarkStart.b("", stringKey))
                    {
                        // Convert.ToByte throws for text that is not a number or is above 255, so
                        // the character code must fit in one byte.
                        symbol = whg().AppendSymbol(Convert.ToByte(parts[valueIndex]));
                    }
                    // Font name and size can only be set once a symbol exists; pairs that come
                    // before the character pair are skipped.
                    if (parts[nameIndex] == BookmarkStart.b("", stringKey) && symbol != null)
                    {
                        symbol.FontName = parts[valueIndex].Replace(BookmarkStart.b("", stringKey), string.Empty);
                    }
                    if (parts[nameIndex] == BookmarkStart.b("", stringKey) && symbol != null)
                    {
                        // Invariant culture makes "10.5" parse the same whatever the machine's
                        // locale; malformed numbers throw.
                        symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    // A token that both starts and ends with the keyed string carries the font
                    // name in the name token itself, and its paired value supplies the size.
                    if (parts[nameIndex].StartsWith(BookmarkStart.b("", stringKey))
                        && parts[nameIndex].EndsWith(BookmarkStart.b("", stringKey))
                        && symbol != null)
                    {
                        symbol.FontName = parts[nameIndex].Replace(BookmarkStart.b("", stringKey), string.Empty);
                        symbol.CharacterFormat.FontSize = float.Parse(parts[valueIndex], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }

                // Formatting from `CurrentBuilder` is applied first, then the font name is copied
                // back so that it overrides any font the builder set.
                if (symbol != null)
                {
                    ApplyRunFormat(symbol.CharacterFormat, CurrentBuilder);
                    symbol.CharacterFormat.FontName = symbol.FontName;
                }
                break;
            }
            case 29:
            {
                // The checkbox is created unchecked; its real settings come from `formFieldSource`
                // through the two Apply calls. A field-end mark is appended and linked as its
                // `End`, with no separator.
                CheckBoxFormField checkBox = whg().AppendCheckBox(formFieldSource.wnt(), false);
                ApplyRunFormat(checkBox.CharacterFormat, CurrentBuilder);
                ApplyFormField(checkBox);
                ApplyCheckBoxFormField(checkBox);
                FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
                checkBox.End = end;
                AppendItem(end);
                break;
            }
            case 30:
            {
                Paragraph paragraph = whg();
                string name = formFieldSource.wnt();
                // A null `wnx` value falls back to a keyed string, but only for the form field's
                // default text; the result run at 320 still uses `wnx` directly.
                string defaultText;
                if (formFieldSource.wnx() != null)
                {
                    defaultText = formFieldSource.wnx();
                }
                else
                {
                    defaultText = BookmarkStart.b("", stringKey);
                }
                TextFormField textField = paragraph.AppendTextFormField(name, defaultText);
                textField.TextFieldType = formFieldSource.wny();
                // A non-empty field result replaces the text placed in the form field's own range.
                if (!string.IsNullOrEmpty(result))
                {
                    textField.TextRange.Text = result;
                }
                ApplyRunFormat(textField.TextRange.CharacterFormat, CurrentBuilder);
                ApplyFormField(textField);
                ApplyTextFormField(textField);
                // Items are appended in this order: form field, separator mark, result run, end
                // mark. The end mark is also stored as `textField.End`, so the field knows where
                // its result stops.
                AppendItem(new FieldMark(document, FieldMarkType.FieldSeparator));

                TextRange text = new TextRange(document);
                text.Text = string.IsNullOrEmpty(result) ? formFieldSource.wnx() : result;
                ApplyRunFormat(text.CharacterFormat, CurrentBuilder);
                whg().ChildObjects.Add(text);
                FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
                textField.End = end;
                AppendItem(end);
                break;
            }
            case 31:
            {
                DropDownFormField dropDown = whg().AppendDropDownFormField(formFieldSource.wnt());
                // Empty item texts are skipped, so the dropdown can end up with fewer entries than
                // `formFieldSource.wnk`, and the index positions can shift.
                for (int itemIndex = 0; itemIndex < formFieldSource.wnk.Count; itemIndex++)
                {
                    if (!string.IsNullOrEmpty(formFieldSource.wnk[itemIndex].Text))
                    {
                        dropDown.DropDownItems.Add(formFieldSource.wnk[itemIndex].Text);
                    }
                }
                ApplyRunFormat(dropDown.CharacterFormat, CurrentBuilder);
                ApplyRunFormat(dropDown.CharacterFormat, CurrentBuilder);
                ApplyFormField(dropDown);
                ApplyDropDownFormField(dropDown);
                FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
                dropDown.End = end;
                AppendItem(end);
                break;
            }
            case 32:
            {
                // Splitting on quote characters makes parts[1] the first quoted text. For code `X
                // "img" \d`, the parts are "X ", "img" and " \d", so the path comes from "img".
                string[] parts = code.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
                // Without a quoted part, nothing is added, and `field` stays null, so the method
                // returns after the switch.
                if (parts.Length <= 1)
                {
                    break;
                }

                string path;
                // A part that already contains the keyed string is used as is. Otherwise the keyed
                // string is put in front, and if that file does not exist, the document's
                // directory is put in front instead.
                if (parts[1].Contains(BookmarkStart.b("", stringKey)))
                {
                    path = BuildSwitchString(parts[1]);
                }
                else
                {
                    path = BookmarkStart.b("", stringKey) + BuildSwitchString(parts[1]);
                    if (!File.Exists(path))
                    {
                        path = Path.GetDirectoryName(document.FileName) + BookmarkStart.b("", stringKey) + BuildSwitchString(parts[1]);
                    }
                }

                Image image = null;
                DocPicture fallback = null;
                // A local file is loaded directly. A path that is not a well-formed absolute URI
                // falls back to the embedded image. Only an absolute URI is downloaded.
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
                            fallback = node.wpi();
                            if (fallback == null)
                            {
                                image = LoadEmbeddedImage();
                            }
                        }
                    }
                }

                if (image != null)
                {
                    DocPicture picture = whg().AppendPicture(image);
                    // Pictures wider than 1584 are scaled down to the page's client width, with
                    // the same percentage on both axes. For example, a width of 2000 and a client
                    // width of 500 give a scale of 25.
                    if (picture.Width > 1584f)
                    {
                        float scale = whj().PageSetup.ClientWidth / picture.Width * 100f;
                        picture.WidthScale = scale;
                        picture.HeightScale = scale;
                    }
                }
                else if (fallback != null)
                {
                    whg().Items.Add(fallback);
                }
                break;
            }
            case 33:
                field = whg().AppendField(result, FieldType.FieldIncludeText);
                break;
            default:
                field = whg().AppendField(result, FieldType.FieldUnknown);
                break;
        }

        // Only the cases that append a typed field set `field`. Block, hyperlink, merge-field,
        // symbol, form-field and picture cases, and a failed BuildField or BuildIfField, end here.
        if (field == null)
        {
            return;
        }

        Field created = field as Field;
        // The field keeps the untrimmed original code, while the formatting string is extracted
        // from the trimmed and possibly modified `code`.
        created.Code = node.woy();
        created.FormattingString = ExtractFormattingString(code);
        created.IsLocked = node.wpf();
        created.IsDirty = node.wpg();
        // Only fields whose name matches one of the two keyed strings get the extra `pb()` call.
        if (fieldName == BookmarkStart.b("", stringKey) || fieldName == BookmarkStart.b("", stringKey))
        {
            created.pb();
        }
        ApplyRunFormat(field.CharacterFormat, CurrentBuilder);

        // Result formatting continues only when the field is directly followed by a mark whose
        // type is the enum's zero value, and that mark is followed by a text run.
        FieldMark separator = created.NextSibling as FieldMark;
        if (separator == null || separator.Type != 0)
        {
            return;
        }
        if (separator.NextSibling == null || separator.NextSibling.DocumentObjectType != DocumentObjectType.TextRange)
        {
            return;
        }
        TextRange resultText = separator.NextSibling as TextRange;
        ApplyRunFormat(resultText.CharacterFormat, CurrentBuilder);
        // The result run gets the same run format as the field, and is then split by
        // SplitTextRangeByMarker, which is given the field as well.
        SplitTextRangeByMarker(resultText, created);
    }
}
