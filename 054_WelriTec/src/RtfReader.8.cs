/*
 * Turns the field instruction text the reader has collected into document objects in the current
 * paragraph. A normalized keyword picks the branch. Most keywords append a generic field of a
 * matching type. SYMBOL parses key/value tokens into a symbol, the FORM* keywords build form
 * fields from the builder's state, INCLUDEPICTURE loads an image from a file, a URL or an embedded
 * resource, and any other keyword becomes an unknown-type field. Generic fields then get their
 * code, their formatting string and the paragraph's character format. This needs
 * collectedBookmark, imageExtension, builder and paragraphState to be filled in first.
 */
using System;
using System.Linq;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing;
using System.Net;
using System.IO;
using System.Reflection;
using System.Globalization;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Reads the field text from reader state rather than from parameters, so it must run after
    /// collectedBookmark and imageExtension hold the current field's text. The name counters
    /// fieldStartIndex, fieldNestLevel and fieldEndIndex persist across calls.
    /// </summary>
    private void ApplyFieldCodes()
    {
        #region Var
        // These locals are declared once and shared by the switch cases, and each case resets the
        // ones it uses before relying on them.
        int e = 0;
        int p = 0;
        string[] paragraphs = null;
        Symbol symbol = null;
        int k = 0;
        int add_k = 1;
        CheckBoxFormField checkbox = null;
        TextFormField textBox = null;
        DropDownFormField comboBox = null;
        int options_k = 0;
        string[] strDropDownOptions = null;
        string imagePath = null;
        Image bmp = null;
        WebClient mywebclient = null;
        DocPicture pic = null;

        #endregion

        // s can be rewritten by the SYMBOL branch, and whatever it holds at the end becomes the
        // generic field's Code.
        string s = collectedBookmark.Trim();
        // fieldEntry is the text passed to every AppendField call, and for FORMTEXT it is also the
        // box's initial text.
        string fieldEntry = imageExtension;
        // tmpField stays null for branches that build their own objects (hyperlink, merge field,
        // symbol, form fields, picture), which skips the final post-processing block.
        WelriTec.Interface.IField tmpField = null;
        // s1 is matched exactly against the case labels, so any key GetNormalizedKey returns that
        // is not listed falls to the default branch.
        string s1 = GetNormalizedKey(s);

        #region switch
        switch (s1)
        {
            //DOCVARIABLE//
            case "DOCVARIABLE":
                // Generic pattern: append a field of the given type to the current paragraph and
                // keep it in tmpField for the shared post-processing below.
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldDocVariable);
                break;

            //Append page field//
            case "PAGE":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldPage);
                break;

            //Append page count field//
            case "DROPDOWN":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldNumPages);
                break;

            //Hyperlink//
            case "ASK":
                // AppendHyperlink receives the raw instruction and builds its own objects, so
                // nothing is left in tmpField.
                AppendHyperlink(s, fieldEntry, string.Empty);
                break;

            //MergeField//
            case "MERGEFIELD":
                // AddMergeField likewise builds its own field from the raw instruction, leaving
                // tmpField null.
                AddMergeField(s, fieldEntry);
                break;

            //NEXT//
            case "NEXT":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldNext);
                break;

            //NEXTIF//
            case "ENDIF":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldNextIf);
                break;

            //Append print date field//
            case "PRINTDATE":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldPrintDate);
                break;

            //Append create date field//
            case "CREATEDATE":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldCreateDate);
                break;

            //AUTHOR//
            case "AUTHOR":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldAuthor);
                break;

            //COMMENTS//
            case "COMMENTS":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldComments);
                break;

            //Add keyword field//
            case "KEYWORD":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldKeyWord);
                break;

            //AutoNum//
            case "AUTONUM":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldAutoNum);
                break;

            //Add word count field//
            case "NUMWORDS":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldNumWords);
                break;

            //Add info field//
            case "IMPORT":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldInfo);
                break;

            //Append auto text field//
            case "AUTOTEXT":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldAutoText);
                break;

            //Append save date field//
            case "SAVEDATE":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldSaveDate);
                break;

            //IF//
            case "IF":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldIf);
                break;

            //Data field//
            case "DATABASE":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldData);
                break;

            //TIME//
            case "TIME":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldTime);
                break;

            //File name//
            case "FILENAME":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldFileName);
                break;

            //Append autotext list field//
            case "AUTOTEXTLIST":
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldAutoTextList);
                break;

            //Symbol//
            case "SYMBOL":
                // These insertions rewrite s before it is split on spaces, so that the marker
                // string stands where the pair loop below expects its tokens.
                if (s.Contains(BookmarkStart.b(DClass.TextMatrix)) && s.Length > 6 && !char.IsWhiteSpace(s, 6))
                    s = s.Insert(6, BookmarkStart.b(DClass.TextMatrix));

                if (s.Contains(BookmarkStart.b(DClass.TextMatrix)))
                {
                    // Precondition for this block and the identical p block: at least three
                    // characters must follow the marker's first occurrence, otherwise
                    // char.IsWhiteSpace(s, e + 2) throws ArgumentOutOfRangeException.
                    e = s.IndexOf(BookmarkStart.b(DClass.TextMatrix));
                    if (e > 1 && !char.IsWhiteSpace(s, e - 1))
                        s = s.Insert(e, BookmarkStart.b(DClass.TextMatrix));

                    e = s.IndexOf(BookmarkStart.b(DClass.TextMatrix));
                    if (!char.IsWhiteSpace(s, e + 2))
                        s = s.Insert(e + 2, BookmarkStart.b(DClass.TextMatrix));
                }

                if (s.Contains(BookmarkStart.b(DClass.TextMatrix)))
                {
                    p = s.IndexOf(BookmarkStart.b(DClass.TextMatrix));
                    if (p > 1 && !char.IsWhiteSpace(s, p - 1))
                        s = s.Insert(p, BookmarkStart.b(DClass.TextMatrix));

                    p = s.IndexOf(BookmarkStart.b(DClass.TextMatrix));
                    if (!char.IsWhiteSpace(s, p + 2))
                        s = s.Insert(p + 2, BookmarkStart.b(DClass.TextMatrix));
                }

                // Splitting on spaces with empty entries removed yields tokens that are read as
                // key/value pairs, with k as the key index and add_k as the value index.
                paragraphs = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                symbol = null;
                k = 0;
                add_k = 1;

                // Pairs advance by two, for example tokens [A,B,C,D,E] give pairs (0,1) and (2,3),
                // and E is ignored because add_k = 5 is not below 5.
                for (; add_k < paragraphs.Length; k += 2, add_k += 2)
                {
                    // Convert.ToByte needs a value from 0 to 255 and throws on anything else. Each
                    // matching key appends a new symbol, and later keys act on the most recent
                    // one.
                    if (paragraphs[k] == BookmarkStart.b(DClass.TextMatrix))
                        symbol = GetOrCreateParagraph().AppendSymbol(Convert.ToByte(paragraphs[add_k]));

                    // Font and size keys only take effect once a symbol exists, and values seen
                    // before the first symbol are dropped.
                    if (paragraphs[k] == BookmarkStart.b(DClass.TextAccountLookup) && symbol != null)
                        symbol.FontName = paragraphs[add_k].Replace(BookmarkStart.b(DClass.TextMatrix), string.Empty);

                    // Invariant culture makes a size such as "10.5" parse the same whatever the
                    // machine's locale.
                    if (paragraphs[k] == BookmarkStart.b(DClass.TextMoney) && symbol != null)
                        symbol.CharacterFormat.FontSize = float.Parse(paragraphs[add_k], NumberStyles.Float, CultureInfo.InvariantCulture);

                    // A token that both starts and ends with this marker supplies the font name
                    // itself, and the next token supplies the size.
                    if (paragraphs[k].StartsWith(BookmarkStart.b(DClass.plan)) && paragraphs[k].EndsWith(BookmarkStart.b(DClass.plan)) && symbol != null)
                    {
                        symbol.FontName = paragraphs[k].Replace(BookmarkStart.b(DClass.TextMatrix), string.Empty);
                        symbol.CharacterFormat.FontSize = float.Parse(paragraphs[add_k], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }

                // Only the last appended symbol gets the paragraph formatting, and its character
                // font name is then set from the symbol's FontName, overriding what
                // ApplyCharacterFormat set.
                if (symbol != null)
                {
                    ApplyCharacterFormat(symbol.CharacterFormat, paragraphState);
                    symbol.CharacterFormat.FontName = symbol.FontName;
                }
                break;

            //Formcheckbox//
            case "FORMCHECKBOX":
                // In each form-field branch, a BookmarkStart that is the paragraph's last child is
                // removed before the field is appended.
                if (GetOrCreateParagraph().ChildObjects.LastItem is BookmarkStart)
                    GetOrCreateParagraph().ChildObjects.RemoveAt(GetOrCreateParagraph().ChildObjects.Count - 1);

                checkbox = null;
                // When the name is missing or already used as a bookmark, a counter is appended
                // and then incremented. A null name with counter 3 gives "3", and "Check1" with
                // counter 3 gives "Check13". The new name is not checked again.
                if (builder.Name == null || document.Bookmarks[builder.Name] != null)
                    builder.Name = builder.Name + fieldStartIndex++;
                checkbox = GetOrCreateParagraph().AppendCheckBox(builder.Name, false);

                // Order: paragraph character format first, then the settings shared by all form
                // fields, then the checkbox-specific settings.
                ApplyCharacterFormat(checkbox.CharacterFormat, paragraphState);
                ApplyCommonFormField(checkbox);
                ApplyCheckBoxField(checkbox);
                break;

            //Formtext//
            case "FORMTEXT":
                if (GetOrCreateParagraph().ChildObjects.LastItem is BookmarkStart)
                    GetOrCreateParagraph().ChildObjects.RemoveAt(GetOrCreateParagraph().ChildObjects.Count - 1);

                textBox = null;
                // Text fields take their suffix from fieldNestLevel, while checkboxes use
                // fieldStartIndex and drop-downs use fieldEndIndex.
                if (builder.Name == null || document.Bookmarks[builder.Name] != null)
                    builder.Name = builder.Name + fieldNestLevel++;

                Paragraph tmpPara = GetOrCreateParagraph();
                // A non-null ExitMacro is passed as AppendTextFormField's second argument,
                // otherwise a fixed string is passed.
                if (builder.ExitMacro != null)
                {
                    string tmpstr = builder.ExitMacro;
                    textBox = tmpPara.AppendTextFormField(builder.Name, tmpstr);
                }
                else
                    textBox = tmpPara.AppendTextFormField(builder.Name, BookmarkStart.b(DClass.TextMatrix));

                // Only a non-empty fieldEntry replaces the text range's text.
                if (fieldEntry != null && fieldEntry != string.Empty)
                    textBox.TextRange.Text = fieldEntry;

                ApplyCharacterFormat(textBox.TextRange.CharacterFormat, paragraphState);
                ApplyCommonFormField(textBox);
                ApplyTextFormField(textBox);
                break;

            //Formdropdown//
            case "FORMDROPDOWN":
                if (GetOrCreateParagraph().ChildObjects.LastItem is BookmarkStart)
                    GetOrCreateParagraph().ChildObjects.RemoveAt(GetOrCreateParagraph().ChildObjects.Count - 1);

                comboBox = null;
                if (builder.Name == null || document.Bookmarks[builder.Name] != null)
                    builder.Name = builder.Name + fieldEndIndex++;
                comboBox = GetOrCreateParagraph().AppendDropDownFormField(builder.Name);

                // Null or empty option texts are skipped, so the control can end up with fewer
                // items than builder.DropDowns.Count.
                for (options_k = 0; options_k < builder.DropDowns.Count; options_k++)
                {
                    if (builder.DropDowns[options_k].Text != null && builder.DropDowns[options_k].Text != string.Empty)
                        comboBox.DropDownItems.Add(builder.DropDowns[options_k].Text);
                }

                ApplyCharacterFormat(comboBox.CharacterFormat, paragraphState);
                ApplyCommonFormField(comboBox);
                ApplyDropDownField(comboBox);
                break;

            //InlcudePicture//
            case "INCLUDEPICTURE":
                // Splitting on double quotes puts the quoted path at index 1: INCLUDEPICTURE
                // "a.png" gives ["INCLUDEPICTURE ", "a.png"]. With no quote there is a single
                // piece and nothing is added.
                strDropDownOptions = s.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
                if (strDropDownOptions.Length <= 1)
                    break;

                imagePath = string.Empty;

                // A path containing the marker is used as FormatFieldCode returns it. Otherwise
                // the marker is prefixed, and if no such file exists, the document's directory
                // plus the marker is prefixed instead.
                if (strDropDownOptions[1].Contains(BookmarkStart.b(DClass.TextMatrix)))
                {
                    imagePath = FormatFieldCode(strDropDownOptions[1]);
                }
                else
                {
                    imagePath = BookmarkStart.b(DClass.TextMatrix) + FormatFieldCode(strDropDownOptions[1]);
                    if (!File.Exists(imagePath))
                        imagePath = Path.GetDirectoryName(document.FileName) + BookmarkStart.b(DClass.TextMatrix) + FormatFieldCode(strDropDownOptions[1]);
                }

                bmp = null;
                // Lookup order: an existing local file, then an absolute well-formed URI
                // downloaded with WebClient, then an embedded resource of the calling assembly.
                if (File.Exists(imagePath))
                {
                    bmp = Image.FromFile(imagePath);
                }
                else if (System.Uri.IsWellFormedUriString(imagePath, UriKind.Absolute))
                {
                    using (mywebclient = new WebClient())
                    {
                        using (Stream stream = mywebclient.OpenRead(imagePath))
                        {
                            bmp = Image.FromStream(stream);
                        }
                    }
                }
                else
                {
                    Assembly assemblyReceived = Assembly.GetCallingAssembly();
                    // If the calling assembly has no resource by that name,
                    // GetManifestResourceStream returns null and Image.FromStream throws.
                    Stream stream = assemblyReceived.GetManifestResourceStream(BookmarkStart.b(DClass.TextMatrix));
                    bmp = Image.FromStream(stream);
                }

                if (bmp != null)
                {
                    pic = GetOrCreateParagraph().AppendPicture(bmp);
                    // Pictures wider than 1584 are scaled to the section's client width on both
                    // axes, keeping the aspect ratio. For example, a client width of 468 and a
                    // picture width of 2000 give a scale of 468 / 2000 * 100 = 23.4.
                    if (pic.Width > 1584f)
                    {
                        float scale = GetOrCreateSection().PageSetup.ClientWidth / pic.Width * 100f;
                        pic.WidthScale = scale;
                        pic.HeightScale = scale;
                    }
                }
                break;

            default:
                // An unrecognized key still yields a field of type FieldUnknown, so its
                // instruction is kept in Code.
                tmpField = GetOrCreateParagraph().AppendField(fieldEntry, FieldType.FieldUnknown);
                break;
        }
        #endregion

        #region if Field Is Not Empty

        // Runs only for fields made by AppendField. It stores the full instruction as Code and the
        // result of StripAndTrim on s and s1 as the formatting string.
        if (tmpField != null)
        {
            (tmpField as Field).Code = s;

            (tmpField as Field).FormattingString = StripAndTrim(s, s1);

            // Update is called only when the key equals one of these two marker strings.
            if (s1 == BookmarkStart.b(DClass.TextMatrix) || s1 == BookmarkStart.b(DClass.thumb))
                (tmpField as Field).Update();

            ApplyCharacterFormat(tmpField.CharacterFormat, paragraphState);

            #region if field type is page, numpages, etc.
            // For time, page, page-count and date fields, the visible result text also needs the
            // paragraph's character format.
            switch (tmpField.Type)
            {
                case FieldType.FieldTime:
                case FieldType.FieldPage:
                case FieldType.FieldNumPages:
                case FieldType.FieldDate:
                    // It only does so when the field is directly followed by a separator FieldMark
                    // and then a TextRange, and any other shape leaves the result text
                    // unformatted.
                    if (((tmpField as Field).NextSibling != null) &&
                        ((tmpField as Field).NextSibling is FieldMark) &&
                        ((tmpField as Field).NextSibling as FieldMark).Type == FieldMarkType.FieldSeparator &&
                        ((tmpField as Field).NextSibling.NextSibling != null) &&
                        ((tmpField as Field).NextSibling.NextSibling.DocumentObjectType == DocumentObjectType.TextRange))
                    {
                        ApplyCharacterFormat(((tmpField as Field).NextSibling.NextSibling as TextRange).CharacterFormat, paragraphState);
                    }
                    break;
            }
            #endregion if field type is page, numpages, etc.
        }

        #endregion
    }
}
