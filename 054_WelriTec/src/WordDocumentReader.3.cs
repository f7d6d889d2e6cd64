/*
 * Builds legacy form-field objects from their XML property markup. LoadFormField scans a stream
 * for the first element that identifies the field kind and creates the matching subclass.
 * ReadFormField then walks the properties element, sets the shared properties itself and hands the
 * kind-specific child to the check box, text or drop-down reader. Every reader follows the same
 * loop: return at once on an empty element, remember its local name, and advance, skipping
 * whitespace, until the reader sits on a node with that name again (its end tag) or reaches end of
 * file. Attribute namespaces come from the shared attributeNames lookup, and IsSupportedFormField
 * limits this path to three field types.
 */
using System;
using System.IO;
using System.Xml;

internal partial class WordDocumentReader : IDisposable
{
    private void ReadFormField(System.Xml.XmlReader reader, WelriTec.Fields.FormField field)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The element's local name is captured so the loop can stop on its matching end tag. A
        // nested descendant with the same local name would also end the loop early.
        reader.MoveToContent();
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // Each child reader returns positioned on its own end tag or on its empty element, so the
        // Read at the bottom of this loop steps past it and the scan carries on with the next
        // sibling.
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    // The as cast gives null when the field was created as a different subclass,
                    // so the caller must pass a field built for the matching kind element, for
                    // example one returned by LoadFormField.
                    ReadCheckBoxFormField(reader, field as WelriTec.Fields.CheckBoxFormField);
                }
                else if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    ReadTextFormField(reader, field as WelriTec.Fields.TextFormField);
                }
                else if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    ReadDropDownFormField(reader, field as WelriTec.Fields.DropDownFormField);
                }
                else if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    // GetAttribute returns null when the attribute is missing, so the name, and
                    // both macro properties further down, are overwritten with null in that case.
                    field.Name = reader.GetAttribute(WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
                }
                else if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    field.Enabled = ReadBoolValue(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    field.CalculateOnExit = ReadBoolValue(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    string help = reader.GetAttribute(WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
                    // The help texts are assigned only when the attribute exists, so a value
                    // already on the field survives an element that has no attribute.
                    if (help != null)
                    {
                        field.Help = help;
                    }
                }
                else if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    string statusBarHelp = reader.GetAttribute(WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
                    if (statusBarHelp != null)
                    {
                        field.StatusBarHelp = statusBarHelp;
                    }
                }
                else if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    field.MacroOnStart = reader.GetAttribute(WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
                }
                else if (name == WelriTec.BookmarkStart.b("", 10))
                {
                    field.MacroOnEnd = reader.GetAttribute(WelriTec.BookmarkStart.b("", 10), attributeNames[WelriTec.BookmarkStart.b("", 10)]);
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadDropDownFormField(System.Xml.XmlReader reader, WelriTec.Fields.DropDownFormField field)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.MoveToContent();
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == WelriTec.BookmarkStart.b("", 18))
                {
                    string item = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), attributeNames[WelriTec.BookmarkStart.b("", 18)]);
                    // Items are appended in document order, so the index values read below count
                    // positions in this order. A missing attribute adds a null entry.
                    field.DropDownItems.Add(item);
                }
                else if (name == WelriTec.BookmarkStart.b("", 18))
                {
                    // int.Parse throws FormatException on non-numeric text and
                    // ArgumentNullException when the attribute is missing. The same applies to the
                    // default value below and to the numeric reads in the text and check box
                    // readers.
                    int selectedIndex = int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), attributeNames[WelriTec.BookmarkStart.b("", 18)]));
                    field.DropDownSelectedIndex = selectedIndex;
                }
                else if (name == WelriTec.BookmarkStart.b("", 18))
                {
                    int dropDownValue = int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 18), attributeNames[WelriTec.BookmarkStart.b("", 18)]));
                    field.DefaultDropDownValue = dropDownValue;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadTextFormField(System.Xml.XmlReader reader, WelriTec.Fields.TextFormField field)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.MoveToContent();
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == WelriTec.BookmarkStart.b("", 13))
                {
                    string attribute = reader.GetAttribute(WelriTec.BookmarkStart.b("", 13), attributeNames[WelriTec.BookmarkStart.b("", 13)]);
                    field.TextFieldType = ParseTextFieldType(attribute);
                }
                else if (name == WelriTec.BookmarkStart.b("", 13))
                {
                    field.DefaultText = reader.GetAttribute(WelriTec.BookmarkStart.b("", 13), attributeNames[WelriTec.BookmarkStart.b("", 13)]);
                }
                else if (name == WelriTec.BookmarkStart.b("", 13))
                {
                    field.MaximumLength = int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 13), attributeNames[WelriTec.BookmarkStart.b("", 13)]));
                }
                else if (name == WelriTec.BookmarkStart.b("", 13))
                {
                    string format = reader.GetAttribute(WelriTec.BookmarkStart.b("", 13), attributeNames[WelriTec.BookmarkStart.b("", 13)]);
                    // This branch depends on the text type having been read earlier in the same
                    // loop. If the format element comes first, the branch is chosen by whatever
                    // TextFieldType the field already holds.
                    if (field.TextFieldType != WelriTec.TextFormFieldType.RegularText)
                    {
                        // For number, date and similar types the format string is stored
                        // unchanged. Only regular text maps it to a case-conversion option.
                        field.StringFormat = format;
                    }
                    else
                    {
                        field.TextFormat = ParseTextFormat(format);
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private WelriTec.Documents.TextFormat ParseTextFormat(string value)
    {
        // A missing attribute and any unrecognized value both yield None, so text case formatting
        // is never applied unless an exact match is found.
        if (value == null)
        {
            return WelriTec.Documents.TextFormat.None;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.TextFormat.Uppercase;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.TextFormat.Lowercase;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.TextFormat.FirstCapital;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.TextFormat.Titlecase;
        }
        return WelriTec.Documents.TextFormat.None;
    }

    private WelriTec.TextFormFieldType ParseTextFieldType(string value)
    {
        // A missing or unrecognized type falls back to RegularText, which also makes the format
        // element be read as a case option in ReadTextFormField.
        if (value == null)
        {
            return WelriTec.TextFormFieldType.RegularText;
        }
        if (value == WelriTec.BookmarkStart.b("", 11))
        {
            return WelriTec.TextFormFieldType.NumberText;
        }
        if (value == WelriTec.BookmarkStart.b("", 11))
        {
            return WelriTec.TextFormFieldType.CurrentDate;
        }
        if (value == WelriTec.BookmarkStart.b("", 11))
        {
            return WelriTec.TextFormFieldType.CurrentTime;
        }
        if (value == WelriTec.BookmarkStart.b("", 11))
        {
            return WelriTec.TextFormFieldType.DateText;
        }
        if (value == WelriTec.BookmarkStart.b("", 11))
        {
            return WelriTec.TextFormFieldType.Calculation;
        }
        return WelriTec.TextFormFieldType.RegularText;
    }

    private void ReadCheckBoxFormField(System.Xml.XmlReader reader, WelriTec.Fields.CheckBoxFormField field)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.MoveToContent();
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == WelriTec.BookmarkStart.b("", 9))
                {
                    // A true value selects automatic sizing. False selects an exact size even if
                    // no size element follows.
                    bool sizeAuto = ReadBoolValue(reader);
                    field.SizeType = sizeAuto ? WelriTec.Documents.CheckBoxSizeType.Auto : WelriTec.Documents.CheckBoxSizeType.Exactly;
                }
                else if (name == WelriTec.BookmarkStart.b("", 9))
                {
                    field.DefaultCheckBoxValue = ReadBoolValue(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 9))
                {
                    field.Checked = ReadBoolValue(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 9))
                {
                    // Integer division halves the stored number and drops any remainder, for
                    // example 20 becomes 10 and 21 also becomes 10.
                    int checkBoxSize = int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 9), attributeNames[WelriTec.BookmarkStart.b("", 9)])) / 2;
                    field.CheckBoxSize = checkBoxSize;
                    // An explicit size forces exact sizing. Because properties are applied in
                    // document order, an auto-size element that comes after this one can switch
                    // the type back to Auto.
                    field.SizeType = WelriTec.Documents.CheckBoxSizeType.Exactly;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private WelriTec.Fields.FormField LoadFormField(Stream stream)
    {
        // The stream is rewound before parsing, so it must be seekable. The same stream can then
        // be read again after this method has returned.
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        // Only local names are compared, on every node the reader visits including end tags. The
        // first match decides the subclass and the rest of the stream is not read.
        while (xmlReader.Read())
        {
            string name = xmlReader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", 7))
            {
                return new WelriTec.Fields.CheckBoxFormField(this.document);
            }
            if (name == WelriTec.BookmarkStart.b("", 7))
            {
                return new WelriTec.Fields.DropDownFormField(this.document);
            }
            if (name == WelriTec.BookmarkStart.b("", 7))
            {
                return new WelriTec.Fields.TextFormField(this.document);
            }
        }
        // When no kind element is found the field defaults to a text input.
        return new WelriTec.Fields.TextFormField(this.document);
    }

    private bool IsSupportedFormField()
    {
        WelriTec.FieldType type = GetCurrentField().Type;
        // Only check box, text input and drop-down form fields are handled by the readers above.
        // Every other field type returns false.
        if (type == WelriTec.FieldType.FieldFormCheckBox || type == WelriTec.FieldType.FieldFormTextInput || type == WelriTec.FieldType.FieldFormDropDown)
        {
            return true;
        }
        return false;
    }
}
