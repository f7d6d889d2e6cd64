/*
 * Reads form fields out of an XML paragraph-field node and turns them into FormField objects in a
 * paragraph's item collection. ReadParagraphField walks the node and copies each matching child
 * into a stream. The stream is read twice: once to create the FormField and once, after rewinding,
 * to fill it through the XmlReader overload of ReadFormField. That overload passes the
 * type-specific children to ReadCheckBoxField, ReadTextField or ReadDropDownField, and small
 * parsers map attribute strings to enum values. The shared characterFormat field and the field
 * stack link this code to the rest of the class.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.CompoundFile.Doc;
using System.IO;

internal partial class ShapeXmlReader
{
    #region Private Methods

    /// <summary>
    /// Walks the children of the current element until it reaches a node with the same local name
    /// again, which is the closing tag, and turns each matching non-empty child element into a form
    /// field.
    /// </summary>
    private void ReadParagraphField(XmlReader reader, ParagraphItemCollection items)
    {
        // An empty element has no children and no closing tag, so walking it would run past the
        // node.
        if (reader.IsEmptyElement)
            return;

        reader.MoveToContent();
        // The root's local name is saved so the loop can tell when it has reached the matching end
        // tag.
        string rootName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != rootName)
        {
            // Only non-empty elements with the expected name are treated as form fields; an empty
            // one is stepped over by the branch below.
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == ClipboardData.b("", 13)
                && !reader.IsEmptyElement)
            {
                // The form field data is read from its own copy of the node
                Stream fieldStream = CopyNodeToStream(reader);
                // The first read creates the field object from the stream, and it is pushed on the
                // field stack before its properties are filled.
                FormField formField = ReadFormField(fieldStream);
                GetFieldStack().Push(formField);
                // The stream is rewound because the first read consumed it; the second pass over
                // the same bytes copies the properties onto the field just created.
                fieldStream.Position = 0L;
                XmlReader fieldReader = TextFormatHelpers.OpenXmlReader(fieldStream);
                ReadFormField(fieldReader, formField);

                if (characterFormat != null)
                    formField.ApplyCharacterFormat(characterFormat);
                // The pending character format is cleared after use so that it is applied to this
                // one field only and not to later items.
                characterFormat = null;

                // The field is pushed on the stack whatever the owner is, but it joins the item
                // list only when the collection belongs to a Paragraph.
                if (items.OwnerBase is Paragraph)
                    AppendItem(formField, items);
            }
            else if (reader.NodeType != XmlNodeType.Whitespace)
            {
                // Whitespace is not read here, so the check below can pass it to SkipWhitespace
                // instead.
                reader.Read();
            }

            if (reader.NodeType == XmlNodeType.Whitespace)
                SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Fills the properties of an existing field from the child elements of the current node. The
    /// loop stops at the first end-element node, or at any node whose local name matches the
    /// root's.
    /// </summary>
    private void ReadFormField(XmlReader reader, FormField formField)
    {
        if (reader.IsEmptyElement)
            return;

        reader.MoveToContent();
        string rootName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != rootName)
        {
            // The field contain sub elements and texts
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;

                if (name == ClipboardData.b("", 7))
                {
                    // The as cast yields null when the field is not a check box; the same holds
                    // for the text and drop-down casts below.
                    ReadCheckBoxField(reader, formField as CheckBoxFormField);
                }
                else if (name == ClipboardData.b("", 7))
                {
                    ReadTextField(reader, formField as TextFormField);
                }
                else if (name == ClipboardData.b("", 7))
                {
                    ReadDropDownField(reader, formField as DropDownFormField);
                }
                else if (name == ClipboardData.b("", 7))
                {
                    // Name, MacroOnStart and MacroOnEnd are assigned even when the attribute is
                    // missing, so they can become null, whereas Help and StatusBarHelp keep their
                    // earlier value.
                    formField.Name = reader.GetAttribute(ClipboardData.b("", 7), ClipboardData.b("", 7));
                }
                else if (name == ClipboardData.b("", 7))
                {
                    formField.Enabled = ReadBoolAttribute(reader);
                }
                else if (name == ClipboardData.b("", 7))
                {
                    formField.CalculateOnExit = ReadBoolAttribute(reader);
                }
                else if (name == ClipboardData.b("", 7))
                {
                    string help = reader.GetAttribute(ClipboardData.b("", 7), ClipboardData.b("", 7));
                    if (help != null)
                        formField.Help = help;
                }
                else if (name == ClipboardData.b("", 7))
                {
                    string statusBarHelp = reader.GetAttribute(ClipboardData.b("", 7), ClipboardData.b("", 7));
                    if (statusBarHelp != null)
                        formField.StatusBarHelp = statusBarHelp;
                }
                else if (name == ClipboardData.b("", 7))
                {
                    formField.MacroOnStart = reader.GetAttribute(ClipboardData.b("", 7), ClipboardData.b("", 7));
                }
                else if (name == ClipboardData.b("", 7))
                {
                    formField.MacroOnEnd = reader.GetAttribute(ClipboardData.b("", 7), ClipboardData.b("", 7));
                }
            }

            // The reader advances after every node, handled or not, so unknown children are
            // skipped one node at a time.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Collects the drop-down's items, selected index and default value from its child elements.
    /// </summary>
    private void ReadDropDownField(XmlReader reader, DropDownFormField dropDownField)
    {
        if (reader.IsEmptyElement)
            return;

        reader.MoveToContent();
        string rootName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != rootName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;

                if (name == ClipboardData.b("", 6))
                {
                    string item = reader.GetAttribute(ClipboardData.b("", 6), ClipboardData.b("", 6));
                    // Items are appended in document order, so their position in the list matches
                    // the order of the child elements.
                    dropDownField.DropDownItems.Add(item);
                }
                else if (name == ClipboardData.b("", 6))
                {
                    // int.Parse throws when the attribute is missing or is not a whole number.
                    int selectedIndex = int.Parse(reader.GetAttribute(ClipboardData.b("", 6), ClipboardData.b("", 6)));
                    dropDownField.DropDownSelectedIndex = selectedIndex;
                }
                else if (name == ClipboardData.b("", 6))
                {
                    int defaultValue = int.Parse(reader.GetAttribute(ClipboardData.b("", 6), ClipboardData.b("", 6)));
                    dropDownField.DefaultDropDownValue = defaultValue;
                }
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Fills the text field's type, default text, maximum length and format from its child
    /// elements.
    /// </summary>
    private void ReadTextField(XmlReader reader, TextFormField textField)
    {
        if (reader.IsEmptyElement)
            return;

        reader.MoveToContent();
        string rootName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != rootName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;

                if (name == ClipboardData.b("", 7))
                {
                    // Type
                    string type = reader.GetAttribute(ClipboardData.b("", 7), ClipboardData.b("", 7));
                    textField.TextFieldType = ParseTextFieldType(type);
                }
                else if (name == ClipboardData.b("", 7))
                {
                    // DefaultText
                    textField.DefaultText = reader.GetAttribute(ClipboardData.b("", 7), ClipboardData.b("", 7));
                }
                else if (name == ClipboardData.b("", 7))
                {
                    // Max
                    textField.MaximumLength = int.Parse(reader.GetAttribute(ClipboardData.b("", 7), ClipboardData.b("", 7)));
                }
                else if (name == ClipboardData.b("", 7))
                {
                    // Format
                    string format = reader.GetAttribute(ClipboardData.b("", 7), ClipboardData.b("", 7));
                    // The format is read according to the type set so far: for regular text it
                    // becomes a case-conversion TextFormat, otherwise the raw string is kept as
                    // StringFormat. A type element that comes later in the node does not change an
                    // earlier format.
                    if (textField.TextFieldType == TextFormFieldType.RegularText)
                        textField.TextFormat = ParseTextFormat(format);
                    else
                        textField.StringFormat = format;
                }
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Maps a format string to a TextFormat value by exact, case-sensitive comparison.
    /// </summary>
    private WelriTec.Documents.TextFormat ParseTextFormat(string value)
    {
        if (value == null)
            return WelriTec.Documents.TextFormat.None;

        if (value == ClipboardData.b("", 10))
            return WelriTec.Documents.TextFormat.Uppercase;
        else if (value == ClipboardData.b("", 10))
            return WelriTec.Documents.TextFormat.Lowercase;
        else if (value == ClipboardData.b("", 10))
            return WelriTec.Documents.TextFormat.FirstCapital;
        else if (value == ClipboardData.b("", 10))
            return WelriTec.Documents.TextFormat.Titlecase;

        // Any string that matches none of the names gives None, the same result as null.
        return WelriTec.Documents.TextFormat.None;
    }

    /// <summary>
    /// Maps a type string to a TextFormFieldType value, and several different strings lead to
    /// DateText.
    /// </summary>
    private WelriTec.TextFormFieldType ParseTextFieldType(string value)
    {
        if (value == null)
            return WelriTec.TextFormFieldType.RegularText;

        if (value == ClipboardData.b("", 1))
            return WelriTec.TextFormFieldType.NumberText;
        else if (value == ClipboardData.b("", 1))
            return WelriTec.TextFormFieldType.DateText;
        else if (value == ClipboardData.b("", 1))
            return WelriTec.TextFormFieldType.DateText;
        else if (value == ClipboardData.b("", 1))
            return WelriTec.TextFormFieldType.DateText;

        // Null and any unmatched string give RegularText, which in turn makes ReadTextField treat
        // the format as a TextFormat.
        return WelriTec.TextFormFieldType.RegularText;
    }

    #endregion
}
