/*
 * Reads legacy form-field markup from a paragraph's XML into FormField objects.
 * ReadParagraphContent2 walks the children of an element and copies each matching non-empty
 * element into a stream. The stream is read twice: CreateFormField scans it once to choose the
 * check-box, drop-down or text subclass, and ReadFormField then reads it again from the start to
 * fill the field's properties. ReadFormField passes the type-specific child elements to
 * ReadCheckBoxField, ReadTextField or ReadDropDownField, which share its loop pattern. Each new
 * field is pushed onto FieldStack and receives any pending characterFormat, which is then cleared.
 */
using System;
using System.Xml;
using System.IO;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Remembers the local name of the start element and loops until the reader reaches a node with
    /// that same name, which is the closing tag. An empty element returns at once and nothing is
    /// read.
    /// </summary>
    private void ReadParagraphContent2(XmlReader reader, ParagraphItemCollection items)
    {
        if (reader.IsEmptyElement)
            return;
        reader.MoveToContent();
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != localName)
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == BookmarkStart.b("", 14)
                && !reader.IsEmptyElement)
            {
                // The captured copy lets the element be read twice without re-reading the main
                // reader.
                Stream stream = CaptureNodeToStream(reader);
                FormField formField = CreateFormField(stream);
                FieldStack.Push(formField);
                // CreateFormField leaves the stream wherever its scan stopped, so it is rewound
                // here; without this, the second reader would start partway through or at the end
                // and set no properties.
                stream.Position = 0L;
                XmlReader xmlReader = XmlReaderFactory.CreateReader(stream);
                ReadFormField(xmlReader, formField);
                // A pending character format goes to this field only and is then cleared, so the
                // next field does not inherit it.
                if (characterFormat != null)
                    formField.ApplyCharacterFormat(characterFormat);
                characterFormat = null;
                // The field is pushed onto FieldStack in every case, but it is added to items only
                // when the collection belongs to a Paragraph.
                if (items.OwnerBase is Paragraph)
                    AppendItem(formField, items);
            }
            if (reader.NodeType == XmlNodeType.Whitespace)
                SkipWhitespaceNodes(reader);
        }
    }
    /// <summary>
    /// Advances one node at a time until it reaches the closing tag of the starting element or the
    /// end of input. Each recognised child element sets one property, and unrecognised ones are
    /// passed over.
    /// </summary>
    private void ReadFormField(XmlReader reader, FormField formField)
    {
        if (reader.IsEmptyElement)
            return;
        reader.MoveToContent();
        string a = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != a && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 13))
                {
                    // The as cast yields null when CreateFormField built a different subclass, and
                    // the sub-reader then receives null.
                    ReadCheckBoxField(reader, formField as CheckBoxFormField);
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    ReadTextField(reader, formField as TextFormField);
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    ReadDropDownField(reader, formField as DropDownFormField);
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    // Name, MacroOnStart and MacroOnEnd are assigned even when the attribute is
                    // missing, so they can become null.
                    formField.Name = reader.GetAttribute(BookmarkStart.b("", 13), attributeNames[BookmarkStart.b("", 13)]);
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    formField.Enabled = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    formField.CalculateOnExit = ParseBoolValue(reader);
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    string b = reader.GetAttribute(BookmarkStart.b("", 13), attributeNames[BookmarkStart.b("", 13)]);
                    // Help and StatusBarHelp are overwritten only when the attribute is present,
                    // so an earlier value survives a missing attribute.
                    if (b != null)
                        formField.Help = b;
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    string c = reader.GetAttribute(BookmarkStart.b("", 13), attributeNames[BookmarkStart.b("", 13)]);
                    if (c != null)
                        formField.StatusBarHelp = c;
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    formField.MacroOnStart = reader.GetAttribute(BookmarkStart.b("", 13), attributeNames[BookmarkStart.b("", 13)]);
                }
                else if (name == BookmarkStart.b("", 13))
                {
                    formField.MacroOnEnd = reader.GetAttribute(BookmarkStart.b("", 13), attributeNames[BookmarkStart.b("", 13)]);
                }
            }
            // A sub-reader stops on its own element's closing tag, or on the element itself if it
            // is empty, so this Read steps past it before the next sibling.
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }
    /// <summary>
    /// Uses the same loop pattern as ReadFormField and fills the drop-down's item list and its two
    /// integer settings.
    /// </summary>
    private void ReadDropDownField(XmlReader reader, DropDownFormField field)
    {
        if (reader.IsEmptyElement)
            return;
        reader.MoveToContent();
        string a = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != a && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == BookmarkStart.b("", 10))
                {
                    string attribute1 = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
                    // Entries are appended in the order their elements appear.
                    field.DropDownItems.Add(attribute1);
                }
                else if (localName == BookmarkStart.b("", 10))
                {
                    // int.Parse throws if the attribute is missing or is not an integer, so
                    // malformed markup stops the read here.
                    int num = int.Parse(reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]));
                    field.DropDownSelectedIndex = num;
                }
                else if (localName == BookmarkStart.b("", 10))
                {
                    int num = int.Parse(reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]));
                    field.DefaultDropDownValue = num;
                }
            }
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }
    /// <summary>
    /// Uses the same loop pattern, filling type, default text, maximum length and format.
    /// </summary>
    private void ReadTextField(XmlReader reader, TextFormField field)
    {
        if (reader.IsEmptyElement)
            return;
        reader.MoveToContent();
        string a = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != a && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == BookmarkStart.b("", 7))
                {
                    string attribute2 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
                    field.TextFieldType = ParseTextFieldType(attribute2);
                }
                else if (localName == BookmarkStart.b("", 7))
                {
                    field.DefaultText = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
                }
                else if (localName == BookmarkStart.b("", 7))
                {
                    // The maximum length is parsed with int.Parse, so a missing or non-numeric
                    // value throws.
                    int num = int.Parse(reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]));
                    field.MaximumLength = num;
                }
                else if (localName == BookmarkStart.b("", 7))
                {
                    string attribute1 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
                    // How the format attribute is read depends on whatever TextFieldType holds at
                    // this moment. The type element must therefore come first: other types keep
                    // the raw string as StringFormat, and RegularText maps it to a TextFormat
                    // value.
                    if (field.TextFieldType != TextFormFieldType.RegularText)
                        field.StringFormat = attribute1;
                    else
                        field.TextFormat = ParseTextFormat(attribute1);
                }
            }
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }
    /// <summary>
    /// Recognises four strings, and null or any other value gives TextFormat.None.
    /// </summary>
    private TextFormat ParseTextFormat(string value)
    {
        string str = value;
        if (str != null)
        {
            if (str == BookmarkStart.b("", 7))
                return TextFormat.Uppercase;
            if (str == BookmarkStart.b("", 7))
                return TextFormat.Lowercase;
            if (str == BookmarkStart.b("", 7))
                return TextFormat.FirstCapital;
            if (str == BookmarkStart.b("", 7))
                return TextFormat.Titlecase;
        }
        return TextFormat.None;
    }
    /// <summary>
    /// Recognises five strings, and null or any other value gives RegularText.
    /// </summary>
    private TextFormFieldType ParseTextFieldType(string value)
    {
        string str = value;
        if (str != null)
        {
            if (str == BookmarkStart.b("", 17))
                return TextFormFieldType.NumberText;
            if (str == BookmarkStart.b("", 17))
                return TextFormFieldType.CurrentDate;
            if (str == BookmarkStart.b("", 17))
                return TextFormFieldType.CurrentTime;
            if (str == BookmarkStart.b("", 17))
                return TextFormFieldType.DateText;
            if (str == BookmarkStart.b("", 17))
                return TextFormFieldType.Calculation;
        }
        return TextFormFieldType.RegularText;
    }
    /// <summary>
    /// Uses the same loop pattern, setting sizing, the default and current checked state, and an
    /// explicit size.
    /// </summary>
    private void ReadCheckBoxField(XmlReader reader, CheckBoxFormField field)
    {
        if (reader.IsEmptyElement)
            return;
        reader.MoveToContent();
        string a = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != a && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == BookmarkStart.b("", 11))
                {
                    bool sizeAuto = ParseBoolValue(reader);
                    // A true value selects Auto sizing and a false value selects Exactly.
                    field.SizeType = sizeAuto ? CheckBoxSizeType.Auto : CheckBoxSizeType.Exactly;
                }
                else if (localName == BookmarkStart.b("", 11))
                {
                    field.DefaultCheckBoxValue = ParseBoolValue(reader);
                }
                else if (localName == BookmarkStart.b("", 11))
                {
                    field.Checked = ParseBoolValue(reader);
                }
                else if (localName == BookmarkStart.b("", 11))
                {
                    // The attribute value is halved with integer division, so 21 becomes 10 and 20
                    // becomes 10. Setting Exactly here overrides an earlier auto element, and a
                    // later auto element would switch it back.
                    field.CheckBoxSize = int.Parse(reader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)])) / 2;
                    field.SizeType = CheckBoxSizeType.Exactly;
                }
            }
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }
    /// <summary>
    /// Scans every node of the copied subtree from the start, at any depth, and returns a field for
    /// the first local name that matches one of the three kinds. If nothing matches, a
    /// TextFormField is returned.
    /// </summary>
    private FormField CreateFormField(Stream stream)
    {
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.CreateReader(stream);
        while (xmlReader.Read())
        {
            string localName = xmlReader.LocalName;
            if (localName == BookmarkStart.b("", 15))
                return new CheckBoxFormField(document);
            if (localName == BookmarkStart.b("", 15))
                return new DropDownFormField(document);
            if (localName == BookmarkStart.b("", 15))
                return new TextFormField(document);
        }
        return new TextFormField(document);
    }
    /// <summary>
    /// Reads CurrentField and returns true only for the three form-field types: text input, check
    /// box and drop-down.
    /// </summary>
    private bool IsFormField()
    {
        switch (CurrentField.Type)
        {
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                return true;
            default:
                return false;
        }
    }
}
