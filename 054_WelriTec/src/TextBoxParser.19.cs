/*
 * Reads form-field settings from WordML XML into the library's form-field objects. CreateFormField
 * rewinds a stream and picks the FormField subclass from the first check-box, drop-down or
 * text-input element it meets. ReadFormField walks a field-data element, sets the shared
 * properties itself and passes the type-specific child to ReadCheckBoxField, ReadTextField or
 * ReadDropDownField. Each of these readers starts on an element's start tag and reads children
 * until it meets a node with the same local name or the end of input. It leaves the reader there,
 * and the caller's next Read moves past it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Exporting.XAML.WordML;
using WelriTec.Documents;

internal partial class TextBoxParser : IDisposable
{
    /// <summary>
    /// Fills a CheckBoxFormField from a check-box element's children; the reader must sit on that
    /// element, and afterwards rests on its closing tag or at end of input.
    /// </summary>
    private void ReadCheckBoxField(XmlReader reader, CheckBoxFormField formField)
    {
        // A self-closing element has no children and no end tag, so returning here keeps the loop
        // below from searching for an end tag that never comes.
        if (reader.IsEmptyElement)
            return;
        reader.MoveToContent();
        // The loop stops at the next node sharing this local name, which for a well-formed element
        // is its end tag.
        string endTag = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endTag && !reader.EOF)
        {
            // Text, comments and the end tags of children are stepped over one node at a time.
            if (reader.NodeType != XmlNodeType.Element)
                reader.Read();
            else
            {
                switch (reader.LocalName)
                {
                    case WordMLConstBookmarkName.sizeAuto:
                        // Children apply in document order, so a size element that comes later
                        // resets the type to Exactly even after an auto flag.
                        bool sizeAuto = ReadFlagAttribute(reader);
                        formField.SizeType = sizeAuto ? CheckBoxSizeType.Auto : CheckBoxSizeType.Exactly;
                        break;
                    case WordMLConstBookmarkName.checkBox_size:
                        // The val is halved with integer division, e.g. "20" gives 10 and "21"
                        // also gives 10; a missing or non-numeric val makes int.Parse throw and
                        // ends the read.
                        formField.CheckBoxSize = int.Parse(reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val])) / 2;
                        formField.SizeType = CheckBoxSizeType.Exactly;
                        break;
                    case WordMLConstBookmarkName.@default:
                        formField.DefaultCheckBoxValue = ReadFlagAttribute(reader);
                        break;
                    case WordMLConstBookmarkName.@checked:
                        formField.Checked = ReadFlagAttribute(reader);
                        break;
                    default:
                        break;
                }
                // One Read moves past the child's start tag, since these children are read only
                // for their attributes.
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Picks the FormField subclass by rewinding the stream and reading until the first check-box,
    /// drop-down or text-input element; the stream must be seekable for the Position assignment,
    /// and its position is not restored afterwards.
    /// </summary>
    private FormField CreateFormField(Stream stream)
    {
        string LocalName = "";
        XmlReader reader;
        stream.Position = 0;
        reader = DocumentIoHelpers.CreateXmlReader(stream);
        while (reader.Read())
        {
            LocalName = reader.LocalName;
            if (LocalName == WordMLConstBookmarkName.checkBox)
                return new CheckBoxFormField(document);
            else if (LocalName == WordMLConstBookmarkName.ddList)
                return new DropDownFormField(document);
            else if (LocalName == WordMLConstBookmarkName.textInput)
                return new TextFormField(document);
        }
        // With none of the three markers present, a text field is returned, so empty or unrelated
        // XML still yields a TextFormField.
        return new TextFormField(document);
    }

    /// <summary>
    /// True only when the field from CurrentField has one of the three form-field types; every
    /// other type gives false.
    /// </summary>
    private bool IsFormField()
    {
        switch (CurrentField().Type)
        {
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormDropDown:
                return true;
        }

        return false;
    }


    /// <summary>
    /// Fills a DropDownFormField from a drop-down element, with the same start and end reader
    /// positions as ReadCheckBoxField.
    /// </summary>
    private void ReadDropDownField(XmlReader reader, DropDownFormField formField)
    {
        int currentValue;
        int value;
        string name;

        if (reader.IsEmptyElement)
            return;
        reader.MoveToContent();
        string endTag = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != endTag && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            switch (reader.LocalName)
            {
                case WordMLConstBookmarkName.listEntry:
                    name = reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]);
                    // Entries are added in the order their listEntry elements appear.
                    formField.DropDownItems.Add(name);
                    break;
                case WordMLConstBookmarkName.result:
                    // result sets the default index and listSelected the current selection; both
                    // go through int.Parse, so a missing or non-numeric val throws.
                    value = int.Parse(reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]));
                    formField.DefaultDropDownValue = value;
                    break;
                case WordMLConstBookmarkName.listSelected:
                    currentValue = int.Parse(reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]));
                    formField.DropDownSelectedIndex = currentValue;
                    break;
                default:
                    break;
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Reads a form-field data element, setting the common properties on formField and handing the
    /// type-specific child to its own reader; the reader must be on the element's start tag.
    /// </summary>
    private void ReadFormField(XmlReader reader, FormField formField)
    {
        if (reader.IsEmptyElement)
            return;
        reader.MoveToContent();
        string endTag = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != endTag && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
                reader.Read();
            else
            {
                string elementName = reader.LocalName;
                if (elementName != null)
                {
                    // The name-to-index table is built on first use and kept in LookupTables, so
                    // later calls reuse it instead of building a dictionary per element.
                    if (LookupTables.FormFieldElements == null)
                    {
                        Dictionary<string, int> elements = new Dictionary<string, int>(10)
                        {
                            {formPrefix+":"+formCheckBox,     0},
                            {formPrefix+":"+formTextInput,    1},
                            {formPrefix+":"+formDropDown,     2},
                            {formPrefix+":"+formName,         3},
                            {formPrefix+":"+formEnabled,      4},
                            {formPrefix+":"+formCalcOnExit,   5},
                            {formPrefix+":"+formHelpText,     6},
                            {formPrefix+":"+formStatusText,   7},
                            {formPrefix+":"+formEntryMacro,   8},
                            {formPrefix+":"+formExitMacro,    9}
                        };
                        LookupTables.FormFieldElements = elements;
                    }

                    int left;
                    // Elements whose name is not in the table are ignored and only stepped past
                    // below.
                    if (LookupTables.FormFieldElements.TryGetValue(elementName, out left))
                    {
                        switch (left)
                        {
                            case 0:
                                // The as-casts rely on formField being the subclass that matches
                                // this child, such as a CheckBoxFormField for a check-box child.
                                ReadCheckBoxField(reader, (formField as CheckBoxFormField));
                                break;
                            case 1:
                                ReadTextField(reader, (formField as TextFormField));
                                break;
                            case 2:
                                ReadDropDownField(reader, (formField as DropDownFormField));
                                break;
                            case 3:
                                formField.Name = reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]);
                                break;
                            case 4:
                                formField.Enabled = ReadFlagAttribute(reader);
                                break;
                            case 5:
                                formField.CalculateOnExit = ReadFlagAttribute(reader);
                                break;
                            case 6:
                                string help = reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]);
                                // Help and status text keep their earlier value when val is
                                // absent.
                                if (help != null)
                                    formField.Help = help;
                                break;
                            case 7:
                                string statusText = reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]);
                                if (statusText != null)
                                    formField.StatusBarHelp = statusText;
                                break;
                            case 8:
                                // Unlike help and status text, the macro names are assigned even
                                // when GetAttribute returns null.
                                formField.MacroOnStart = reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]);
                                break;
                            case 9:
                                formField.MacroOnEnd = reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]);
                                break;
                        }
                    }
                }
                // After a nested reader returns on the child's end tag, this Read moves past it;
                // for a simple child it moves past the start tag.
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Maps a text-format keyword to TextFormat; null or any unrecognised value gives
    /// TextFormat.None.
    /// </summary>
    private TextFormat ParseTextFormat(string format)
    {
        switch (format)
        {
            case formLower:
                return TextFormat.Lowercase;
            case formFirstCap:
                return TextFormat.FirstCapital;
            case formUpper:
                return TextFormat.Uppercase;
            case formTitle:
                return TextFormat.Titlecase;
            default:
                return TextFormat.None;
        }
    }

    /// <summary>
    /// Maps a text-input type keyword to TextFormFieldType; null or any unrecognised value falls
    /// back to RegularText.
    /// </summary>
    private TextFormFieldType ParseTextFieldType(string type)
    {
        switch (type)
        {
            case formCurrDate:
                return TextFormFieldType.CurrentDate;
            case formDate:
                return TextFormFieldType.DateText;
            case formCurrTime:
                return TextFormFieldType.CurrentTime;
            case formNumber:
                return TextFormFieldType.NumberText;
            case formCalc:
                return TextFormFieldType.Calculation;
            default:
                return TextFormFieldType.RegularText;
        }
    }

    /// <summary>
    /// Fills a TextFormField from a text-input element, with the same start and end reader
    /// positions as the other field readers.
    /// </summary>
    private void ReadTextField(XmlReader reader, TextFormField formField)
    {
        string FormatString = "", type = "";

        if (reader.IsEmptyElement)
            return;
        reader.MoveToContent();
        string endTag = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endTag && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
                reader.Read();
            else
            {
                switch (reader.LocalName)
                {
                    case WordMLConstBookmarkName.maxLength:
                        // int.Parse throws if val is absent or not a number.
                        formField.MaximumLength = int.Parse(reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]));
                        break;
                    case WordMLConstBookmarkName.textFormat:
                        FormatString = reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]);
                        // How the format is used depends on the type already read. For a regular
                        // text field it becomes a case rule such as Uppercase. Otherwise it is
                        // kept as a raw pattern in StringFormat. A format seen before the type
                        // element is judged against whatever TextFieldType the field held then.
                        if (formField.TextFieldType == TextFormFieldType.RegularText)
                            formField.TextFormat = ParseTextFormat(FormatString);
                        else
                            formField.StringFormat = FormatString;
                        break;
                    case WordMLConstBookmarkName.type:
                        type = reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]);
                        // Setting the type does not revisit a format already stored, so the order
                        // of the textFormat and type elements changes the result.
                        formField.TextFieldType = ParseTextFieldType(type);
                        break;
                    case WordMLConstBookmarkName.@default:
                        // DefaultText takes GetAttribute's result directly, so a missing val
                        // stores null.
                        formField.DefaultText = reader.GetAttribute(WordMLConstBookmarkName.val, namespaceUris[WordMLConstBookmarkName.val]);
                        break;
                    default:
                        break;
                }
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }
}
