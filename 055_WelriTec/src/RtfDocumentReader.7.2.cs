/*
 * Turns one accumulated field instruction from the RTF reader into a document object on the
 * current paragraph. ToUpperBaseName reduces the trimmed instruction text to a key. The key
 * selects either a typed field whose data is the second accumulated text, or a dedicated path that
 * builds a symbol, a checkbox, text or dropdown form field, or an inline picture. Hyperlink and
 * merge field keys go to AppendHyperlink and AppendMergeField. Fields created through the field
 * variable then get their code, formatting string and the reader's current character format, and
 * the method works from whatever accumulatedText, accumulatedText2, currentFormat and formData
 * hold when it is called.
 */
using System;
using System.Linq;
using System.Web;
using System.Drawing;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

using System.Reflection;
using System.Runtime.CompilerServices;

using System.Drawing.Imaging;
using System.IO;


internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Only the branches that assign field reach the shared post-processing at the end; the
    /// hyperlink, merge field, symbol, form field and picture branches leave field null and finish
    /// their own formatting.
    /// </summary>
    private void ProcessTemplate()
    {
        // The instruction text is trimmed once here, and this trimmed copy is what every branch
        // parses and what becomes the field code.
        string trimmedFieldText = accumulatedText.Trim();
        // The second accumulated text is passed unchanged as the field data for the typed fields
        // and as the initial text of a text form field.
        string filedDataText = accumulatedText2;

        Field field = null;
        // The key is matched case-sensitively against the labels below. Anything unmatched falls
        // to the default branch and becomes an unknown field instead of being dropped.
        string key = ToUpperBaseName(trimmedFieldText);

        switch (key)
        {
            case "DocVariable":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldDocVariable);
                break;
            case "PageNumber":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldPage);
                break;
            case "PageCount":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldNumPages);
                break;
            case "Hyperlink":
                AppendHyperlink(trimmedFieldText, filedDataText);
                break;
            case "MergeField":
                AppendMergeField(trimmedFieldText, filedDataText);
                break;
            case "Next":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldNext);
                break;
            case "NextIf":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldNextIf);
                break;
            case "PrintDate":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldPrintDate);
                break;
            case "CreateDate":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldCreateDate);
                break;
            case "Author":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldAuthor);
                break;
            case "Comments":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldComments);
                break;
            case "Keywords":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldKeyWord);
                break;
            case "AutoNum":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldAutoNum);
                break;
            case "WordCount":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldNumWords);
                break;
            case "Info":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldInfo);
                break;
            case "AutoText":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldAutoText);
                break;
            case "SaveDate":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldSaveDate);
                break;
            case "IF":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldIf);
                break;
            case "Data":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldData);
                break;
            case "Time":
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldTime);
                break;

            case "Symbol":
                {
                    // separate the switches from their values so the code can be split on spaces
                    if (trimmedFieldText.Contains("<silvertext>") && trimmedFieldText.Length > 6 && !char.IsWhiteSpace(trimmedFieldText, 6))
                    {
                        trimmedFieldText = trimmedFieldText.Insert(6, "");
                    }
                    if (trimmedFieldText.Contains(""))
                    {
                        int fontIndex = trimmedFieldText.IndexOf("");
                        if (fontIndex > 1 && !char.IsWhiteSpace(trimmedFieldText, fontIndex - 1))
                        {
                            trimmedFieldText = trimmedFieldText.Insert(fontIndex, "");
                        }
                        fontIndex = trimmedFieldText.IndexOf("");
                        if (!char.IsWhiteSpace(trimmedFieldText, fontIndex + 2))
                        {
                            trimmedFieldText = trimmedFieldText.Insert(fontIndex + 2, "");
                        }
                    }
                    if (trimmedFieldText.Contains(""))
                    {
                        int sizeIndex = trimmedFieldText.IndexOf("");
                        if (sizeIndex > 1 && !char.IsWhiteSpace(trimmedFieldText, sizeIndex - 1))
                        {
                            trimmedFieldText = trimmedFieldText.Insert(sizeIndex, "");
                        }
                        sizeIndex = trimmedFieldText.IndexOf("");
                        if (!char.IsWhiteSpace(trimmedFieldText, sizeIndex + 2))
                        {
                            trimmedFieldText = trimmedFieldText.Insert(sizeIndex + 2, "");
                        }
                    }

                    // After the spacing pass, the text is split on spaces with empty entries
                    // removed, so runs of spaces do not produce blank tokens.
                    string[] splitted = trimmedFieldText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Symbol fieldSymbol = null;
                    int startFrom = 0;
                    // Tokens are read as pairs: startFrom points at a switch token and i at the
                    // value after it. For a five-token array the loop handles pairs (0,1) and
                    // (2,3), then stops because i becomes 5, so the last unpaired token is
                    // ignored.
                    int i = 1;

                    while (i < splitted.Length)
                    {
                        if (splitted[startFrom] == "<silvertext>")
                        {
                            // Convert.ToByte throws if the value is not a whole number from 0 to
                            // 255. A later matching pair replaces fieldSymbol with a new symbol,
                            // so font settings attach to the most recently appended one.
                            fieldSymbol = CurrentParagraph().AppendSymbol(Convert.ToByte(splitted[i]));
                        }
                        if (splitted[startFrom] == "<Fontstyle>" && fieldSymbol != null)
                        {
                            fieldSymbol.FontName = splitted[i].Replace("<Fontstyle>", string.Empty);
                        }
                        if (splitted[startFrom] == "</silvertext>" && fieldSymbol != null)
                        {
                            // float.Parse uses the current culture here, so the decimal separator
                            // it accepts depends on the thread's culture.
                            fieldSymbol.CharacterFormat.FontSize = float.Parse(splitted[i], System.Globalization.NumberStyles.Float);
                        }
                        // A single token that both starts with the font tag and ends with the
                        // closing tag sets the font name and the size together, taking the size
                        // from the following token.
                        if (splitted[startFrom].StartsWith("<Fontstyle>") && splitted[startFrom].EndsWith("</silvertext>") && fieldSymbol != null)
                        {
                            fieldSymbol.FontName = splitted[startFrom].Replace("<Fontstyle>", string.Empty);
                            fieldSymbol.CharacterFormat.FontSize = float.Parse(splitted[i], System.Globalization.NumberStyles.Float);
                        }

                        startFrom = startFrom + 2;
                        i = i + 2;
                    }

                    // The reader's current format is applied first and the symbol's own font name
                    // is copied back afterwards, so the parsed font is not overwritten by the
                    // surrounding text's font.
                    if (fieldSymbol != null)
                    {
                        ApplyCharacterFormat(fieldSymbol.CharacterFormat, currentFormat);
                        fieldSymbol.CharacterFormat.FontName = fieldSymbol.FontName;
                    }
                    break;
                }

            //CheckBox
            case "FormCheckBox":
                {
                    // A bookmark start just before the form field is removed, and the form field
                    // is then created under the form data name.
                    if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
                    {
                        CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
                    }

                    CheckBoxFormField checkbox;
                    // The plain name is used only when it is non-null and no bookmark has that
                    // name. Otherwise the current ParagraphDepth value is appended and the counter
                    // is incremented; a null name plus counter 3 gives "3", because C# treats null
                    // as empty in string concatenation.
                    if (formData.GetName() != null && document.Bookmarks[formData.GetName()] == null)
                    {
                        checkbox = CurrentParagraph().AppendCheckBox(formData.GetName(), false);
                    }
                    else
                    {
                        formData.SetName(formData.GetName() + (ParagraphDepth++).ToString());
                        checkbox = CurrentParagraph().AppendCheckBox(formData.GetName(), false);
                    }
                    ApplyCharacterFormat(checkbox.CharacterFormat, currentFormat);
                    ApplyFormFieldCommon(checkbox);
                    ApplyCheckBoxForm(checkbox);
                    break;
                }

            case "FormText":
                {
                    if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
                    {
                        CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
                    }

                    TextFormField textbox;
                    if (formData.GetName() != null && document.Bookmarks[formData.GetName()] == null)
                    {
                        // A missing default text becomes an empty string, so the form field always
                        // gets a non-null default.
                        textbox = CurrentParagraph().AppendTextFormField(formData.GetName(), formData.GetDefaultText() != null ? formData.GetDefaultText() : "");
                    }
                    else
                    {
                        // This uses the same renaming rule as the checkbox, but draws the numeric
                        // suffix from SpanCount.
                        formData.SetName(formData.GetName() + (SpanCount++).ToString());
                        textbox = CurrentParagraph().AppendTextFormField(formData.GetName(), formData.GetDefaultText() != null ? formData.GetDefaultText() : "");
                    }
                    // Non-empty field data replaces the default text as the visible content of the
                    // text field.
                    if (filedDataText != null && filedDataText != string.Empty)
                    {
                        textbox.TextRange.Text = filedDataText;
                    }
                    ApplyCharacterFormat(textbox.TextRange.CharacterFormat, currentFormat);
                    ApplyFormFieldCommon(textbox);
                    ApplyTextForm(textbox);
                    break;
                }

            //DropDownTag
            case "FormDropdown":
                {
                    if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
                    {
                        CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
                    }

                    DropDownFormField dropBox;
                    if (formData.GetName() != null && document.Bookmarks[formData.GetName()] == null)
                    {
                        dropBox = CurrentParagraph().AppendDropDownFormField(formData.GetName());
                    }
                    else
                    {
                        // This uses the same renaming rule again, with the suffix taken from
                        // TableDepth.
                        formData.SetName(formData.GetName() + (TableDepth++).ToString());
                        dropBox = CurrentParagraph().AppendDropDownFormField(formData.GetName());
                    }
                    foreach (var item in formData.Items)
                    {
                        // Items with null or empty text are skipped, so they never appear as
                        // dropdown entries.
                        if (item.Text != null && item.Text != string.Empty)
                        {
                            dropBox.DropDownItems.Add(item.Text);
                        }
                    }
                    ApplyCharacterFormat(dropBox.CharacterFormat, currentFormat);
                    // The current format is applied both to the field and to its paragraph item
                    // character format.
                    ApplyCharacterFormat(dropBox.ParaItemCharFormat, currentFormat);
                    ApplyFormFieldCommon(dropBox);
                    ApplyDropDownForm(dropBox);
                    break;
                }

            case "IncludePicture":
                {
                    // Splitting on double quotes with empty entries removed makes element 1 the
                    // first quoted argument. Instructions with no quoted part have a single
                    // element and add nothing.
                    string[] splitt = trimmedFieldText.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
                    if (splitt.Length > 1)
                    {
                        string pictureBasePath = String.Empty;

                        // A path containing ImageName is used as it is. Any other path is tried
                        // first as given and then relative to the directory of the document's file
                        // name.
                        if (splitt[1].Contains("ImageName"))
                        {
                            pictureBasePath = FormatPlain(splitt[1]);
                        }
                        else
                        {
                            pictureBasePath = string.Concat("", FormatPlain(splitt[1]));
                            if (!File.Exists(pictureBasePath))
                            {
                                pictureBasePath = string.Concat(Path.GetDirectoryName(document.FileName), "", FormatPlain(splitt[1]));
                            }
                        }

                        Image image = null;
                        if (File.Exists(pictureBasePath))
                        {
                            image = Image.FromFile(pictureBasePath);
                        }
                        else
                        {
                            //get from the resource
                            string queryPath = "logoiconloc";
                            // When no file is found, the image is loaded from a manifest resource
                            // of the calling assembly instead.
                            Assembly rootAssembly = System.Reflection.Assembly.GetCallingAssembly();
                            Stream pictureStream = rootAssembly.GetManifestResourceStream(queryPath);
                            image = Image.FromStream(pictureStream);
                        }

                        if (image != null)
                        {
                            DocPicture picture = CurrentParagraph().AppendPicture(image);
                            // Only pictures wider than 1584 are scaled, and both axes share one
                            // percentage so the aspect ratio holds. For example, width 2000 on a
                            // client width of 500 gives 500 / 2000 * 100 = 25 percent.
                            if (picture.Width > 1584f)
                            {
                                float scale = CurrentSection().PageSetup.ClientWidth / picture.Width * 100f;
                                picture.WidthScale = scale;
                                picture.HeightScale = scale;
                            }
                        }
                    }
                    break;
                }

            default:
                field = CurrentParagraph().AppendField(filedDataText, FieldType.FieldUnknown);
                break;
        }

        if (field != null)
        {
            field.Code = trimmedFieldText;
            // The formatting string is derived by RemoveText from the same trimmed code and key,
            // and is stored beside the full code.
            field.FormattingString = RemoveText(trimmedFieldText, key);

            // A "Date" key has no case of its own and arrives through the default branch as an
            // unknown field. Date and time fields have their result refreshed before formatting is
            // applied.
            if (key == "Date" || key == "Time")
            {
                field.RefreshResult();
            }

            ApplyCharacterFormat(field.CharacterFormat, currentFormat);

            // For these field types, formatting is copied to the result only when the field is
            // followed directly by a separator mark and then a text range. Any other sibling
            // layout leaves the result text as it was.
            if (field.Type == FieldType.FieldPage || field.Type == FieldType.FieldNumPages || field.Type == FieldType.FieldDate || field.Type == FieldType.FieldTime)
            {
                // give the field result the same formatting as the field
                if (field.NextSibling != null && field.NextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark && ((WelriTec.Fields.FieldMark)field.NextSibling).Type == FieldMarkType.FieldSeparator)
                {
                    if (field.NextSibling.NextSibling != null && field.NextSibling.NextSibling.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
                    {
                        ApplyCharacterFormat(((TextRange)field.NextSibling.NextSibling).CharacterFormat, currentFormat);
                    }
                }
            }
        }
    }
}
