/*
 * Turns one parsed field element into document content. It takes the element's first child as the
 * field result, chooses the formatting context, and normalizes the field code into a key. A shared
 * lookup table, built on first use, maps that key to an index. A switch on the index does one of
 * two things: it appends a generic field of a matching FieldType to the current paragraph, or it
 * builds content inline (ruby text, hyperlinks, symbols, form fields, pictures). Only branches
 * that leave field non-null reach the final steps, which copy code, flags and formatting onto the
 * field and split its result range into paragraphs.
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

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Precondition: the formats list read below must have at least one entry. That is
    /// element.GetFormats() when the result has no items, or result.GetResultFormats() when it has.
    /// The method also reads and writes reader state: currentContext, currentPicture, listFormat,
    /// and the current paragraph and section.
    /// </summary>
    private void BuildField(DocElement2 element)
    {
        // Every DecodeString call in this method passes this same value, so all keys and literals
        // below come from one setting.
        int stringKey = 14;
        FieldResult result = null;
        // The first child counts as the field result only if it is a FieldResult; any other child
        // type leaves result null.
        if (element.GetChildren().Count > 0)
        {
            result = element.GetChildren()[0] as FieldResult;
        }
        // The trimmed code drives key lookup and the switch. The untrimmed GetCode() value is what
        // the ruby annotation parses and what Field.Code stores.
        string code = element.GetCode().Trim();

        string resultText = string.Empty;
        // resultText is filled only when the first result item is a string; a picture or any other
        // object as first item leaves it empty.
        if (result != null && result.GetItems().Count > 0 && result.GetItems()[0] is string)
        {
            resultText = result.GetItems()[0].ToString();
        }

        // Any result item, string or not, selects the result's own formats; only an empty or
        // missing result falls back to the element's formats.
        if (result != null && result.GetItems().Count > 0)
        {
            currentContext = result.GetResultFormats()[0];
        }
        else
        {
            currentContext = element.GetFormats()[0];
        }

        IField field = null;
        // A null key skips the table entirely and leaves fieldIndex at -1, which reaches the
        // default branch.
        string key = NormalizeKey(code);
        int fieldIndex = -1;
        if (key != null)
        {
            // The table is built once and stored in LookupTables.FieldCodeIndexes, so later calls
            // reuse it. Dictionary.Add throws on a repeated key, so every decoded string here must
            // be distinct.
            if (LookupTables.FieldCodeIndexes == null)
            {
                // The capacity of 34 matches the entries added below, indexes 0 through 33.
                Dictionary<string, int> indexes = new Dictionary<string, int>(34);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 0);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 1);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 2);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 3);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 4);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 5);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠽", stringKey), 6);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠰", stringKey), 7);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 8);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 9);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠸", stringKey), 10);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠻", stringKey), 11);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠯", stringKey), 12);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠮뱏", stringKey), 13);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 14);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 15);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 16);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 17);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 18);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 19);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠳", stringKey), 20);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 21);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 22);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠭뱏", stringKey), 23);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 24);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 25);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 26);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠼", stringKey), 27);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠹", stringKey), 28);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 29);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 30);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 31);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 32);
                indexes.Add(WelriTec.BookmarkStart.DecodeString("꠾", stringKey), 33);
                LookupTables.FieldCodeIndexes = indexes;
            }
            // On a miss, TryGetValue sets the out value to 0. Without resetting it to -1, an
            // unknown key would run case 0 instead of the default branch.
            if (!LookupTables.FieldCodeIndexes.TryGetValue(key, out fieldIndex))
            {
                fieldIndex = -1;
            }
        }

        switch (fieldIndex)
        {
            case 0:
                // The plain form appends an unknown-type field. The ruby form builds a
                // RubyAnnotation from the untrimmed code and adds it directly, leaving field null,
                // so the post-switch steps are skipped.
                if (!element.IsRubyText())
                {
                    field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldUnknown);
                }
                else
                {
                    RubyAnnotation rubyText = new RubyAnnotation(document);
                    ApplyCharacterFormat(rubyText.CharacterFormat, currentContext);
                    rubyText.ParseFieldCode(element.GetCode());
                    AddDocumentObject(rubyText);
                }
                break;
            case 1:
                // BuildEmbeddedField emits its own content; field stays null, so nothing after the
                // switch runs for this branch.
                BuildEmbeddedField(element);
                break;
            case 2:
                // The overload receives the paragraph's current item count, the position at which
                // the new field's content begins.
                field = BuildField(element, GetCurrentParagraph().Items.Count);
                break;
            case 3:
                // This and the other single-line branches only append a field of the given
                // FieldType with resultText. Code, formatting string and flags are set after the
                // switch.
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldSequence);
                break;
            case 4:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldDocVariable);
                break;
            case 5:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldPage);
                break;
            case 6:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldPageRef);
                break;
            case 7:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldNumPages);
                break;
            case 8:
                {
                    // A picture for the link is looked for in two places, in order. First: a
                    // nested include-picture field whose first result item is a DocPicture.
                    // Second: a direct FieldResult whose first item is a DocPicture. If neither
                    // holds, currentPicture keeps whatever value it already had.
                    if (element.GetChildren().Count > 0)
                    {
                        DocElement2 nestedField = element.GetChildren()[0] as DocElement2;
                        FieldResult nestedResult = null;
                        if (nestedField != null && nestedField.GetFieldType() == FieldType.FieldIncludePicture && nestedField.GetChildren().Count > 0)
                        {
                            nestedResult = nestedField.GetChildren()[0] as FieldResult;
                        }
                        if (nestedResult != null && nestedResult.GetItems().Count > 0 && nestedResult.GetItems()[0] is DocPicture)
                        {
                            currentPicture = nestedResult.GetItems()[0] as DocPicture;
                        }
                        else
                        {
                            FieldResult directResult = element.GetChildren()[0] as FieldResult;
                            if (directResult != null && directResult.GetItems().Count > 0 && directResult.GetItems()[0] is DocPicture)
                            {
                                currentPicture = directResult.GetItems()[0] as DocPicture;
                            }
                        }
                    }
                    // The link target comes from the element's raw text rather than from the
                    // trimmed code. AppendHyperlink builds the content itself, so field stays
                    // null.
                    string target = GetFieldResultText(element.GetRawText(), FieldType.FieldHyperlink);
                    AppendHyperlink(code, resultText, target);
                    break;
                }
            case 9:
                // AppendComplexField handles this branch from the trimmed code and result text; no
                // field object is returned here.
                AppendComplexField(code, resultText);
                break;
            case 10:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldNext);
                break;
            case 11:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldNextIf);
                break;
            case 12:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldPrintDate);
                break;
            case 13:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldCreateDate);
                break;
            case 14:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldFileName);
                break;
            case 15:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldAutoTextList);
                break;
            case 16:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldAuthor);
                break;
            case 17:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldComments);
                break;
            case 18:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldKeyWord);
                break;
            case 19:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldAutoNum);
                break;
            case 20:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldNumWords);
                break;
            case 21:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldInfo);
                break;
            case 22:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldAutoText);
                break;
            case 23:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldSaveDate);
                break;
            case 24:
                // BuildIfField may return null, in which case the post-switch steps are skipped
                // like the other non-field branches.
                field = BuildIfField(element);
                break;
            case 25:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldDate);
                break;
            case 26:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldTime);
                break;
            case 27:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldRef);
                break;
            case 28:
                {
                    // These three blocks edit code only by inserting decoded strings next to
                    // markers found in it, and only when the neighbouring character is not
                    // whitespace. The Length > 6 check keeps index 6 in range for
                    // char.IsWhiteSpace.
                    if (code.Contains(WelriTec.BookmarkStart.DecodeString("", stringKey)) && code.Length > 6 && !char.IsWhiteSpace(code, 6))
                    {
                        code = code.Insert(6, WelriTec.BookmarkStart.DecodeString("꠲", stringKey));
                    }
                    if (code.Contains(WelriTec.BookmarkStart.DecodeString("", stringKey)))
                    {
                        int fontIndex = code.IndexOf(WelriTec.BookmarkStart.DecodeString("꠿", stringKey));
                        // IndexOf returns -1 when the marker is absent, and the > 1 test also
                        // excludes that case. A marker at position 0 or 1 therefore never gets a
                        // string inserted before it.
                        if (fontIndex > 1 && !char.IsWhiteSpace(code, fontIndex - 1))
                        {
                            code = code.Insert(fontIndex, WelriTec.BookmarkStart.DecodeString("꠲", stringKey));
                        }
                        // The index is recomputed because an insert before the marker shifts it
                        // right by the inserted length. Reusing the old index would test the wrong
                        // character.
                        fontIndex = code.IndexOf(WelriTec.BookmarkStart.DecodeString("", stringKey));
                        if (!char.IsWhiteSpace(code, fontIndex + 2))
                        {
                            code = code.Insert(fontIndex + 2, WelriTec.BookmarkStart.DecodeString("꠲", stringKey));
                        }
                    }
                    if (code.Contains(WelriTec.BookmarkStart.DecodeString("", stringKey)))
                    {
                        int sizeIndex = code.IndexOf(WelriTec.BookmarkStart.DecodeString("", stringKey));
                        if (sizeIndex > 1 && !char.IsWhiteSpace(code, sizeIndex - 1))
                        {
                            code = code.Insert(sizeIndex, WelriTec.BookmarkStart.DecodeString("ꠧ", stringKey));
                        }
                        // Same recomputation as above: the earlier insert moves this marker, so
                        // its position is read again before checking two characters past it.
                        sizeIndex = code.IndexOf(WelriTec.BookmarkStart.DecodeString("", stringKey));
                        if (!char.IsWhiteSpace(code, sizeIndex + 2))
                        {
                            code = code.Insert(sizeIndex + 2, WelriTec.BookmarkStart.DecodeString("ꠧ", stringKey));
                        }
                    }

                    // Tokens are read in pairs, name at even index i and value at i + 1. With five
                    // tokens, i takes 0 and 2, and token 4 is ignored as an unpaired trailing
                    // token.
                    string[] arguments = code.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Symbol symbol = null;
                    for (int i = 0; i + 1 < arguments.Length; i += 2)
                    {
                        if (arguments[i] == WelriTec.BookmarkStart.DecodeString("꠴", stringKey))
                        {
                            // Convert.ToByte parses a decimal string and throws for text that is
                            // not a number or lies outside 0–255.
                            symbol = GetCurrentParagraph().AppendSymbol(Convert.ToByte(arguments[i + 1]));
                        }
                        // Font and size tokens take effect only after a symbol exists, so they
                        // must come after the symbol-number pair in the code; earlier ones are
                        // dropped.
                        if (arguments[i] == WelriTec.BookmarkStart.DecodeString("", stringKey) && symbol != null)
                        {
                            symbol.FontName = arguments[i + 1].Replace(WelriTec.BookmarkStart.DecodeString("꠷", stringKey), string.Empty);
                        }
                        if (arguments[i] == WelriTec.BookmarkStart.DecodeString("", stringKey) && symbol != null)
                        {
                            // The invariant culture makes "10.5" parse the same way on every
                            // machine, whatever the local decimal separator.
                            symbol.CharacterFormat.FontSize = float.Parse(arguments[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture);
                        }
                        // This form carries the font inside the name token itself, with its size
                        // in the following token, so both are set from one pair.
                        if (arguments[i].StartsWith(WelriTec.BookmarkStart.DecodeString("꠵", stringKey))
                            && arguments[i].EndsWith(WelriTec.BookmarkStart.DecodeString("", stringKey))
                            && symbol != null)
                        {
                            symbol.FontName = arguments[i].Replace(WelriTec.BookmarkStart.DecodeString("꠷", stringKey), string.Empty);
                            symbol.CharacterFormat.FontSize = float.Parse(arguments[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture);
                        }
                    }
                    // These steps require that the code contained the symbol-number pair, so that
                    // symbol was created. The font name is copied last so it overrides any font
                    // set by ApplyCharacterFormat.
                    ApplyCharacterFormat(symbol.CharacterFormat, currentContext);
                    symbol.CharacterFormat.FontName = symbol.FontName;
                    break;
                }
            case 29:
                {
                    CheckBoxFormField checkBoxFormField = null;
                    // The form field's name comes from listFormat. The end mark is created after
                    // AppendFormField and linked as End, so it follows the check box in the
                    // paragraph.
                    checkBoxFormField = GetCurrentParagraph().AppendCheckBox(listFormat.GetName(), false);
                    ApplyCharacterFormat(checkBoxFormField.CharacterFormat, currentContext);
                    ApplyFormFieldProperties(checkBoxFormField);
                    AppendFormField(checkBoxFormField);
                    FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldEnd);
                    checkBoxFormField.End = fieldMark;
                    AddDocumentObject(fieldMark);
                    break;
                }
            case 30:
                {
                    TextFormField textFormField = null;
                    Paragraph paragraph = GetCurrentParagraph();
                    string formFieldName = listFormat.GetName();
                    string defaultText;
                    // When listFormat has no default text, a decoded fallback string is used as
                    // the form field's initial text.
                    if (listFormat.GetDefaultText() != null)
                    {
                        defaultText = listFormat.GetDefaultText();
                    }
                    else
                    {
                        defaultText = WelriTec.BookmarkStart.DecodeString("", stringKey);
                    }
                    textFormField = paragraph.AppendTextFormField(formFieldName, defaultText);
                    textFormField.TextFieldType = listFormat.GetTextFieldType();
                    // A non-empty result text from the source overrides the text range the form
                    // field was created with.
                    if (!string.IsNullOrEmpty(resultText))
                    {
                        textFormField.TextRange.Text = resultText;
                    }
                    ApplyCharacterFormat(textFormField.TextRange.CharacterFormat, currentContext);
                    ApplyFormFieldProperties(textFormField);
                    AppendFormField(textFormField);
                    // The content is emitted in a fixed order: form field, separator mark, result
                    // text range, end mark. The end mark is also stored as the field's End.
                    AddDocumentObject(new FieldMark(document, FieldMarkType.FieldSeparator));
                    TextRange resultRange = new TextRange(document);
                    resultRange.Text = string.IsNullOrEmpty(resultText) ? listFormat.GetDefaultText() : resultText;
                    ApplyCharacterFormat(resultRange.CharacterFormat, currentContext);
                    GetCurrentParagraph().ChildObjects.Add(resultRange);
                    FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldEnd);
                    textFormField.End = fieldMark;
                    AddDocumentObject(fieldMark);
                    break;
                }
            case 31:
                {
                    DropDownFormField dropDownFormField = null;
                    dropDownFormField = GetCurrentParagraph().AppendDropDownFormField(listFormat.GetName());
                    // Items with null or empty text are skipped. Items "", "A", "B" therefore give
                    // a two-entry list, and indexes can differ from listFormat.Items.
                    for (int itemIndex = 0; itemIndex < listFormat.Items.Count; itemIndex++)
                    {
                        if (listFormat.Items[itemIndex].Text != null && listFormat.Items[itemIndex].Text != string.Empty)
                        {
                            dropDownFormField.DropDownItems.Add(listFormat.Items[itemIndex].Text);
                        }
                    }
                    ApplyCharacterFormat(dropDownFormField.CharacterFormat, currentContext);
                    ApplyCharacterFormat(dropDownFormField.CharacterFormat, currentContext);
                    ApplyFormFieldProperties(dropDownFormField);
                    AppendFormField(dropDownFormField);
                    FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldEnd);
                    dropDownFormField.End = fieldMark;
                    AddDocumentObject(fieldMark);
                    break;
                }
            case 32:
                {
                    // Splitting on quotes with empties removed turns KEY "img.png" into ["KEY ",
                    // "img.png"]. The path is parts[1], and code with no quoted part stops here.
                    string[] parts = code.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length <= 1)
                    {
                        break;
                    }
                    string picturePath;
                    // A path containing the marker is used only unescaped. Any other path first
                    // gets a decoded prefix, and if no file exists there, it is resolved against
                    // the directory of document.FileName.
                    if (parts[1].Contains(WelriTec.BookmarkStart.DecodeString("꠆뫯", stringKey)))
                    {
                        picturePath = UnescapePath(parts[1]);
                    }
                    else
                    {
                        picturePath = string.Concat(WelriTec.BookmarkStart.DecodeString("꠬", stringKey), UnescapePath(parts[1]));
                        if (!File.Exists(picturePath))
                        {
                            picturePath = string.Concat(Path.GetDirectoryName(document.FileName), WelriTec.BookmarkStart.DecodeString("꠱", stringKey), UnescapePath(parts[1]));
                        }
                    }

                    Image image = null;
                    DocPicture docPicture = null;
                    // Sources are tried in order: an existing file; then a missing-image
                    // placeholder if the path is not an absolute URI; otherwise a download. If the
                    // download throws, the element's own picture is used, and the placeholder only
                    // when that is null too.
                    if (File.Exists(picturePath))
                    {
                        image = Image.FromFile(picturePath);
                    }
                    else if (!Uri.IsWellFormedUriString(picturePath, UriKind.Absolute))
                    {
                        image = GetMissingImage();
                    }
                    else
                    {
                        using (WebClient webClient = new WebClient())
                        {
                            try
                            {
                                using (Stream stream = webClient.OpenRead(picturePath))
                                {
                                    image = Image.FromStream(stream);
                                }
                            }
                            catch (Exception)
                            {
                                docPicture = element.GetPicture();
                                if (docPicture == null)
                                {
                                    image = GetMissingImage();
                                }
                            }
                        }
                    }

                    if (image != null)
                    {
                        DocPicture appendedPicture = GetCurrentParagraph().AppendPicture(image);
                        // Pictures wider than 1584 are scaled to the section's client width as a
                        // percentage. With ClientWidth 468 and Width 1872, scale is 468 / 1872 *
                        // 100 = 25. Using it for both axes keeps the aspect ratio.
                        if (appendedPicture.Width > 1584f)
                        {
                            float scale = GetCurrentSection().PageSetup.ClientWidth / appendedPicture.Width * 100f;
                            appendedPicture.WidthScale = scale;
                            appendedPicture.HeightScale = scale;
                        }
                    }
                    else if (docPicture != null)
                    {
                        // The element's existing picture is added as-is only when no image was
                        // loaded, which happens only after a failed download.
                        GetCurrentParagraph().Items.Add(docPicture);
                    }
                    break;
                }
            case 33:
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldIncludeText);
                break;
            default:
                // Every unmatched key lands here, including the -1 set when the key is null or
                // absent from the table.
                field = GetCurrentParagraph().AppendField(resultText, FieldType.FieldUnknown);
                break;
        }

        // Null means the branch emitted its own content or produced no field, so no field
        // properties are set.
        if (field == null)
        {
            return;
        }

        Field createdField = field as Field;
        // Code keeps the untrimmed text, while the formatting string is derived from the trimmed
        // code. Only the symbol branch rewrites code, and it never sets field.
        createdField.Code = element.GetCode();
        createdField.FormattingString = GetFormattingString(code);
        createdField.IsLocked = element.IsLocked();
        createdField.IsDirty = element.IsDirty();
        // Only two specific keys get their result recomputed right away; all other fields keep the
        // result text read from the source.
        if (key == WelriTec.BookmarkStart.DecodeString("", stringKey) || key == WelriTec.BookmarkStart.DecodeString("", stringKey))
        {
            createdField.RefreshResult();
        }
        ApplyCharacterFormat(field.CharacterFormat, currentContext);

        // The result range is reformatted only when the chain is field, then a FieldMark whose
        // Type is the enum's zero value, then a TextRange. Any other layout returns and leaves the
        // result untouched.
        if (createdField.NextSibling == null || !(createdField.NextSibling is FieldMark))
        {
            return;
        }
        if ((createdField.NextSibling as FieldMark).Type != 0)
        {
            return;
        }
        if (createdField.NextSibling.NextSibling == null || createdField.NextSibling.NextSibling.DocumentObjectType != DocumentObjectType.TextRange)
        {
            return;
        }
        TextRange fieldResultRange = createdField.NextSibling.NextSibling as TextRange;
        ApplyCharacterFormat(fieldResultRange.CharacterFormat, currentContext);
        // The result range is formatted before it is split, so the paragraphs it is divided into
        // carry the current context's formatting.
        SplitRangeIntoParagraphs(fieldResultRange, createdField);
    }
}
