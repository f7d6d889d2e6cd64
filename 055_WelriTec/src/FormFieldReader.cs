/*
 * Reads form fields embedded in a paragraph's XML and builds typed field objects from them.
 * ReadParagraphContent walks a paragraph's children and, for each non-empty fldSimple element,
 * copies that element into a memory stream so it can be read twice. CreateFormField scans the copy
 * to pick a checkbox, text or drop-down field, and ReadFormField rereads it from the start to fill
 * the common properties. ReadFormField hands the type-specific children to ReadCheckBoxField,
 * ReadTextField or ReadDropDownField. Each reader records its starting element's local name, steps
 * inside, and loops until it meets that name again or the stream ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;

internal partial class FormFieldReader : IDisposable
{
    /// <summary>
    /// Collects fldSimple fields from one paragraph element into itemColls; an empty paragraph
    /// element returns at once with nothing added.
    /// </summary>
    private void ReadParagraphContent(XmlReader stream, ParagraphItemCollection itemColls)
    {
        if (stream.IsEmptyElement)
            return;

        stream.MoveToContent();
        // The start element's name is kept so the loop can stop when the reader reaches the
        // matching end tag.
        string startName = stream.LocalName;
        stream.Read();
        SkipToElement(stream);

        while (stream.LocalName != startName)
        {
            if (stream.NodeType == XmlNodeType.Element)
            {
                switch (stream.LocalName)
                {
                    case "fldSimple":
                        if (stream.IsEmptyElement)
                            break;
                        // XmlReader only moves forward, so the node is copied to let
                        // CreateFormField and ReadFormField each read it from the beginning.
                        Stream memory = CopyNodeToStream(stream);
                        FormField simpleItem = CreateFormField(memory);
                        // The field goes onto the field stack before its content is read, so it is
                        // already there while ReadFormField runs.
                        FieldStack().Push(simpleItem);
                        // CreateFormField stops partway through the copy, so the position is
                        // rewound for the second reader to start at the fldSimple element.
                        memory.Position = 0;
                        XmlReader reader = XmlReaderFactory.CreateReader(memory);
                        ReadFormField(reader, simpleItem);
                        // A pending character format applies to this one field only and is cleared
                        // afterwards, so it does not carry over to the next field.
                        if (characterFormat != null)
                        {
                            simpleItem.ApplyCharacterFormat(characterFormat);
                        }
                        characterFormat = null;
                        // When the collection's owner is not a Paragraph, the field is still
                        // pushed onto the stack but is not added to the collection.
                        if (itemColls.OwnerBase is Paragraph)
                        {
                            AddItem(simpleItem, itemColls);
                        }
                        break;
                }
            }

            if (stream.NodeType == XmlNodeType.Whitespace)
            {
                SkipToElement(stream);
            }
        }
    }

    private void ReadFormField(XmlReader stream, FormField formField)
    {
        if (stream.IsEmptyElement)
            return;

        stream.MoveToContent();
        string startName = stream.LocalName;
        stream.Read();
        SkipToElement(stream);
        int value;
        string helpValue;
        string statusValue;

        while (stream.LocalName != startName && !stream.EOF)
        {
            if (stream.NodeType != XmlNodeType.Element)
            {
                stream.Read();
                SkipToElement(stream);
                continue;
            }

            // The name-to-case table is built on first use and reused afterwards; the numbers only
            // select a switch branch below.
            if (LookupTables.FormFieldElements == null)
            {
                Dictionary<string, int> dicTextValue = new Dictionary<string, int>(10);
                dicTextValue.Add("checkBox", 0);
                dicTextValue.Add("textInput", 1);
                dicTextValue.Add("dropDownList", 2);
                dicTextValue.Add("name", 3);
                dicTextValue.Add("enabled", 4);
                dicTextValue.Add("calcOnExit", 5);
                dicTextValue.Add("helpText", 6);
                dicTextValue.Add("statusText", 7);
                dicTextValue.Add("entryMacro", 8);
                dicTextValue.Add("exitMacro", 9);
                LookupTables.FormFieldElements = dicTextValue;
            }
            // Element names missing from the table are passed over without effect and skipped by
            // the read at the end of the loop.
            if (LookupTables.FormFieldElements.TryGetValue(stream.LocalName, out value))
            {
                switch (value)
                {
                    case 0:
                        // The field kind chosen by CreateFormField decides whether this cast gives
                        // a CheckBoxFormField, and likewise for the text and drop-down casts
                        // below.
                        ReadCheckBoxField(stream, formField as CheckBoxFormField);
                        break;

                    case 1:
                        ReadTextField(stream, formField as TextFormField);
                        break;

                    case 2:
                        ReadDropDownField(stream, formField as DropDownFormField);
                        break;

                    case 3:
                        // Name, MacroOnStart and MacroOnEnd are assigned even when the attribute
                        // is absent, in which case GetAttribute returns null. Help and
                        // StatusBarHelp keep their values in that case.
                        formField.Name = stream.GetAttribute("val", attributeDefaults["w"]);
                        break;

                    case 4:
                        formField.Enabled = ReadFlagElement(stream);
                        break;

                    case 5:
                        formField.CalculateOnExit = ReadFlagElement(stream);
                        break;

                    case 6:
                        helpValue = stream.GetAttribute("val", attributeDefaults["w"]);
                        if (helpValue != null)
                        {
                            formField.Help = helpValue;
                        }
                        break;

                    case 7:
                        statusValue = stream.GetAttribute("val", attributeDefaults["w"]);
                        if (statusValue != null)
                        {
                            formField.StatusBarHelp = statusValue;
                        }
                        break;

                    case 8:
                        formField.MacroOnStart = stream.GetAttribute("val", attributeDefaults["w"]);
                        break;

                    case 9:
                        formField.MacroOnEnd = stream.GetAttribute("val", attributeDefaults["w"]);
                        break;
                }
            }

            // After each child element is handled or ignored, the reader advances to the next
            // element.
            stream.Read();
            SkipToElement(stream);
        }
    }

    private void ReadCheckBoxField(XmlReader stream, CheckBoxFormField formField)
    {
        if (stream.IsEmptyElement)
            return;

        stream.MoveToContent();
        string startName = stream.LocalName;
        stream.Read();
        SkipToElement(stream);
        while (stream.LocalName != startName && !stream.EOF)
        {
            if (stream.NodeType != XmlNodeType.Element)
            {
                stream.Read();
                SkipToElement(stream);
                continue;
            }
            string localName = stream.LocalName;
            switch (localName)
            {
                case "size":
                    // The attribute is halved with integer division; for example, val "24" gives
                    // 24 / 2 = 12 and val "25" also gives 12. A missing or non-numeric attribute
                    // makes int.Parse throw.
                    formField.CheckBoxSize = int.Parse(stream.GetAttribute("val", attributeDefaults["w"])) / 2;
                    // An explicit size sets Exactly, but a later sizeAuto element can still switch
                    // the type to Auto, so document order decides the final SizeType.
                    formField.SizeType = CheckBoxSizeType.Exactly;
                    break;

                case "sizeAuto":
                    bool value = ReadFlagElement(stream);
                    formField.SizeType = value ? CheckBoxSizeType.Auto : CheckBoxSizeType.Exactly;
                    break;

                case "default":
                    formField.DefaultCheckBoxValue = ReadFlagElement(stream);
                    break;

                case "checked":
                    formField.Checked = ReadFlagElement(stream);
                    break;
            }
            stream.Read();
            SkipToElement(stream);
        }
    }

    private void ReadDropDownField(XmlReader stream, DropDownFormField formField)
    {
        if (stream.IsEmptyElement)
            return;

        stream.MoveToContent();
        string startName = stream.LocalName;
        stream.Read();
        SkipToElement(stream);
        while (stream.LocalName != startName && !stream.EOF)
        {
            if (stream.NodeType != XmlNodeType.Element)
            {
                stream.Read();
                SkipToElement(stream);
                continue;
            }
            switch (stream.LocalName)
            {
                case "listEntry":
                    string item = stream.GetAttribute("val", attributeDefaults["w"]);
                    // Entries are appended in document order, and a listEntry without a val
                    // attribute adds null.
                    formField.DropDownItems.Add(item);
                    break;

                case "result":
                    // DropDownSelectedIndex and DefaultDropDownValue both come from int.Parse,
                    // which throws ArgumentNullException on a missing attribute and
                    // FormatException on a non-numeric one.
                    formField.DropDownSelectedIndex = int.Parse(stream.GetAttribute("val", attributeDefaults["w"]));
                    break;

                case "default":
                    formField.DefaultDropDownValue = int.Parse(stream.GetAttribute("val", attributeDefaults["w"]));
                    break;
            }
            stream.Read();
            SkipToElement(stream);
        }
    }

    private void ReadTextField(XmlReader stream, TextFormField formField)
    {
        if (stream.IsEmptyElement)
            return;

        stream.MoveToContent();
        string startName = stream.LocalName;
        stream.Read();
        SkipToElement(stream);
        while (stream.LocalName != startName && !stream.EOF)
        {
            if (stream.NodeType != XmlNodeType.Element)
            {
                stream.Read();
                SkipToElement(stream);
                continue;
            }

            switch (stream.LocalName)
            {
                case "format":
                    string format = stream.GetAttribute("val", attributeDefaults["w"]);
                    // How format is read depends on TextFieldType as set so far. If typeFormat
                    // comes after format, the field is still RegularText here, so the value goes
                    // through ParseTextFormat.
                    if (formField.TextFieldType != TextFormFieldType.RegularText)
                    {
                        formField.StringFormat = format;
                    }
                    else
                    {
                        formField.TextFormat = ParseTextFormat(format);
                    }
                    break;

                case "typeFormat":
                    // A missing or unrecognized type value makes the field RegularText.
                    formField.TextFieldType = ParseTextFieldType(stream.GetAttribute("val", attributeDefaults["w"]));
                    break;

                case "maxLength":
                    // Parsed with int.Parse, so a missing or non-numeric attribute throws.
                    formField.MaximumLength = int.Parse(stream.GetAttribute("val", attributeDefaults["w"]));
                    break;

                case "defaultResult":
                    formField.DefaultText = stream.GetAttribute("val", attributeDefaults["w"]);
                    break;
            }
            stream.Read();
            SkipToElement(stream);
        }
    }

    /// <summary>
    /// Exact, case-sensitive match on the four names; anything else, including null, gives
    /// TextFormat.None.
    /// </summary>
    private TextFormat ParseTextFormat(string value)
    {
        switch (value)
        {
            case "upper":
                return TextFormat.Uppercase;

            case "lower":
                return TextFormat.Lowercase;

            case "firstCap":
                return TextFormat.FirstCapital;

            case "titlecase":
                return TextFormat.Titlecase;

            default:
                return TextFormat.None;
        }
    }

    /// <summary>
    /// Exact, case-sensitive match; any other value, including null, falls back to RegularText.
    /// </summary>
    private TextFormFieldType ParseTextFieldType(string value)
    {
        switch (value)
        {
            case "number":
                return TextFormFieldType.NumberText;

            case "currentDate":
                return TextFormFieldType.CurrentDate;

            case "currentTime":
                return TextFormFieldType.CurrentTime;

            case "date":
                return TextFormFieldType.DateText;

            case "calculated":
                return TextFormFieldType.Calculation;

            default:
                return TextFormFieldType.RegularText;
        }
    }

    /// <summary>
    /// Decides the field type by scanning the copied XML for the first node named checkBox,
    /// textInput or dropDownList. If none is found, it returns a TextFormField.
    /// </summary>
    private FormField CreateFormField(Stream stream)
    {
        string strLocalName;
        // Rewinds so the scan starts at the beginning of the copied node no matter where the
        // stream was left.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.CreateReader(stream);
        // Every node is checked, and the first one with a matching local name decides the type,
        // even when it is nested deeper than the direct children.
        while (reader.Read())
        {
            strLocalName = reader.LocalName;
            switch (strLocalName)
            {
                case "checkBox":
                    return new CheckBoxFormField(document);

                case "textInput":
                    return new TextFormField(document);

                case "dropDownList":
                    return new DropDownFormField(document);
            }
        }
        return new TextFormField(document);
    }
}
