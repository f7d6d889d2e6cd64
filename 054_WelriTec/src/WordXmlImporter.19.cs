/*
 * Builds and fills legacy form fields (check box, drop-down list, text input) from form-field XML.
 * ReadFormField rewinds a stream and picks the FormField subclass from the first checkBox, ddList
 * or textInput element it meets. The FormField overload of ReadFieldProperties then walks the
 * children of the current element, setting the shared properties itself and handing each
 * type-specific child to the matching overload. Every reader method uses the same loop: note the
 * local name of the element it starts on, step inside, and stop at the next node with that local
 * name (its end tag) or at end of input. Attribute values are always read as "val" in the
 * namespace stored under "val" in attributeNames.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordXmlImporter
    {
        /// <summary>
        /// Starts on the field-properties element and leaves the reader on its end tag. An empty
        /// element returns at once, so every property keeps its current value. The type-specific
        /// child is passed to its overload through an "as" cast, so that overload fills formField
        /// only when the object built earlier, for example by ReadFormField, has the matching
        /// subclass.
        /// </summary>
        private void ReadFieldProperties(XmlReader xmlReader, FormField formField)
        {
            string text = null;
            string text2 = null;
            string text3 = null;
            string text4 = null;
            int index;
            if (xmlReader.IsEmptyElement)
            {
                return;
            }
            xmlReader.MoveToContent();
            text3 = xmlReader.LocalName;
            xmlReader.Read();
            SkipToElement(xmlReader);
            // Only the local name is compared, so the loop also ends at any nested node that
            // shares the parent's local name.
            while (xmlReader.LocalName != text3 && !xmlReader.EOF)
            {
                if (xmlReader.NodeType == XmlNodeType.Element && (text = xmlReader.LocalName) != null)
                {
                    // The name-to-index table is built once, on first use, and kept in the static
                    // LookupTables.ahqw for every later call.
                    if (LookupTables.ahqw == null)
                    {
                        Dictionary<string, int> elementIndexes = new Dictionary<string, int>(10);
                        elementIndexes.Add("checkBox", 0);
                        elementIndexes.Add("textInput", 1);
                        elementIndexes.Add("ddList", 2);
                        elementIndexes.Add("name", 3);
                        elementIndexes.Add("enabled", 4);
                        elementIndexes.Add("calcOnExit", 5);
                        elementIndexes.Add("helpText", 6);
                        elementIndexes.Add("statusText", 7);
                        elementIndexes.Add("entryMacro", 8);
                        elementIndexes.Add("exitMacro", 9);
                        LookupTables.ahqw = elementIndexes;
                    }
                    // Element names not in the table, and non-element nodes, are passed over
                    // without any change.
                    if (LookupTables.ahqw.TryGetValue(text, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                ReadFieldProperties(xmlReader, formField as CheckBoxFormField);
                                break;
                            case 1:
                                ReadFieldProperties(xmlReader, formField as TextFormField);
                                break;
                            case 2:
                                ReadFieldProperties(xmlReader, formField as DropDownFormField);
                                break;
                            case 3:
                                // A missing attribute sets Name to null; the help texts below are
                                // instead left unchanged when the attribute is absent.
                                formField.Name = xmlReader.GetAttribute("val", attributeNames["val"]);
                                break;
                            case 4:
                                formField.Enabled = ReadBooleanProperty(xmlReader);
                                break;
                            case 5:
                                formField.CalculateOnExit = ReadBooleanProperty(xmlReader);
                                break;
                            case 6:
                                text4 = xmlReader.GetAttribute("val", attributeNames["val"]);
                                if (text4 != null)
                                {
                                    formField.Help = text4;
                                }
                                break;
                            case 7:
                                text2 = xmlReader.GetAttribute("val", attributeNames["val"]);
                                if (text2 != null)
                                {
                                    formField.StatusBarHelp = text2;
                                }
                                break;
                            case 8:
                                // Both macro names are assigned as read, so a missing val clears
                                // them to null.
                                formField.MacroOnStart = xmlReader.GetAttribute("val", attributeNames["val"]);
                                break;
                            case 9:
                                formField.MacroOnEnd = xmlReader.GetAttribute("val", attributeNames["val"]);
                                break;
                        }
                    }
                }
                // Advancing after every node, including after a nested overload has left the
                // reader on its own end tag, moves the loop past that child before the next test.
                xmlReader.Read();
                SkipToElement(xmlReader);
            }
        }

        /// <summary>
        /// Collects the list entries in document order by appending to DropDownItems, so entries
        /// already present are kept and the new ones follow them. The selected index and the
        /// default index are parsed as integers; a missing or non-numeric val makes int.Parse
        /// throw.
        /// </summary>
        private void ReadFieldProperties(XmlReader xmlReader, DropDownFormField formField)
        {
            string text = null;
            string text2 = null;
            string item;
            if (xmlReader.IsEmptyElement)
            {
                return;
            }
            xmlReader.MoveToContent();
            text = xmlReader.LocalName;
            xmlReader.Read();
            SkipToElement(xmlReader);
            while (xmlReader.LocalName != text && !xmlReader.EOF)
            {
                if (xmlReader.NodeType == XmlNodeType.Element && (text2 = xmlReader.LocalName) != null)
                {
                    if (text2 == "listEntry")
                    {
                        item = xmlReader.GetAttribute("val", attributeNames["val"]);
                        formField.DropDownItems.Add(item);
                    }
                    else if (text2 == "result")
                    {
                        formField.DropDownSelectedIndex = int.Parse(xmlReader.GetAttribute("val", attributeNames["val"]));
                    }
                    else if (text2 == "default")
                    {
                        formField.DefaultDropDownValue = int.Parse(xmlReader.GetAttribute("val", attributeNames["val"]));
                    }
                }
                xmlReader.Read();
                SkipToElement(xmlReader);
            }
        }

        /// <summary>
        /// Fills the text-field settings; maxLength goes through int.Parse, so a missing or
        /// non-numeric val throws.
        /// </summary>
        private void ReadFieldProperties(XmlReader xmlReader, TextFormField formField)
        {
            string text = null;
            string text2 = null;
            string text3 = null;
            if (xmlReader.IsEmptyElement)
            {
                return;
            }
            xmlReader.MoveToContent();
            text = xmlReader.LocalName;
            xmlReader.Read();
            SkipToElement(xmlReader);
            while (xmlReader.LocalName != text && !xmlReader.EOF)
            {
                if (xmlReader.NodeType == XmlNodeType.Element && (text2 = xmlReader.LocalName) != null)
                {
                    if (text2 == "type")
                    {
                        formField.TextFieldType = ParseTextFieldType(xmlReader.GetAttribute("val", attributeNames["val"]));
                    }
                    else if (text2 == "default")
                    {
                        formField.DefaultText = xmlReader.GetAttribute("val", attributeNames["val"]);
                    }
                    else if (text2 == "maxLength")
                    {
                        formField.MaximumLength = int.Parse(xmlReader.GetAttribute("val", attributeNames["val"]));
                    }
                    else if (text2 == "format")
                    {
                        text3 = xmlReader.GetAttribute("val", attributeNames["val"]);
                        // The format string is read according to TextFieldType as it stands at
                        // this point, so a type element must come before format to take effect.
                        // Any type other than RegularText keeps the raw string in StringFormat;
                        // RegularText turns it into a TextFormat value.
                        if (formField.TextFieldType != TextFormFieldType.RegularText)
                        {
                            formField.StringFormat = text3;
                        }
                        else
                        {
                            formField.TextFormat = ParseTextFormat(text3);
                        }
                    }
                }
                xmlReader.Read();
                SkipToElement(xmlReader);
            }
        }

        /// <summary>
        /// Maps a format string to TextFormat by comparing it, in order, with the strings returned
        /// by BookmarkStart.b. The first match wins; null or a value that matches none gives
        /// TextFormat.None.
        /// </summary>
        private TextFormat ParseTextFormat(string value)
        {
            if (value == null)
            {
                return TextFormat.None;
            }
            if (value == BookmarkStart.b("", 4))
            {
                return TextFormat.Uppercase;
            }
            if (value == BookmarkStart.b("", 4))
            {
                return TextFormat.Lowercase;
            }
            if (value == BookmarkStart.b("", 4))
            {
                return TextFormat.FirstCapital;
            }
            if (value == BookmarkStart.b("", 4))
            {
                return TextFormat.Titlecase;
            }
            return TextFormat.None;
        }

        /// <summary>
        /// Maps a text-field type string to TextFormFieldType by comparing it, in order, with the
        /// strings returned by BookmarkStart.b. The first match wins; null or a value that matches
        /// none gives RegularText.
        /// </summary>
        private TextFormFieldType ParseTextFieldType(string value)
        {
            if (value == null)
            {
                return TextFormFieldType.RegularText;
            }
            if (value == BookmarkStart.b("", 10))
            {
                return TextFormFieldType.NumberText;
            }
            if (value == BookmarkStart.b("", 10))
            {
                return TextFormFieldType.CurrentDate;
            }
            if (value == BookmarkStart.b("", 10))
            {
                return TextFormFieldType.CurrentTime;
            }
            if (value == BookmarkStart.b("", 10))
            {
                return TextFormFieldType.DateText;
            }
            if (value == BookmarkStart.b("", 10))
            {
                return TextFormFieldType.Calculation;
            }
            return TextFormFieldType.RegularText;
        }

        /// <summary>
        /// Fills the check-box settings from its child elements. The two elements that touch
        /// SizeType both write it, so when both appear the one read last decides.
        /// </summary>
        private void ReadFieldProperties(XmlReader xmlReader, CheckBoxFormField formField)
        {
            string text = null;
            string text2 = null;
            bool isAutoSize;
            if (xmlReader.IsEmptyElement)
            {
                return;
            }
            xmlReader.MoveToContent();
            text = xmlReader.LocalName;
            xmlReader.Read();
            SkipToElement(xmlReader);
            while (xmlReader.LocalName != text && !xmlReader.EOF)
            {
                if (xmlReader.NodeType == XmlNodeType.Element && (text2 = xmlReader.LocalName) != null)
                {
                    if (text2 == BookmarkStart.b("", 2))
                    {
                        isAutoSize = ReadBooleanProperty(xmlReader);
                        // True selects automatic sizing and false selects an exact size.
                        formField.SizeType = isAutoSize ? CheckBoxSizeType.Auto : CheckBoxSizeType.Exactly;
                    }
                    else if (text2 == "default")
                    {
                        formField.DefaultCheckBoxValue = ReadBooleanProperty(xmlReader);
                    }
                    else if (text2 == "checked")
                    {
                        formField.Checked = ReadBooleanProperty(xmlReader);
                    }
                    else if (text2 == "sz")
                    {
                        // The integer value is halved by integer division before it is stored, so
                        // val 20 gives a size of 10 and val 21 also gives 10. Any explicit size
                        // also forces SizeType to Exactly. A missing or non-numeric val makes
                        // int.Parse throw.
                        formField.CheckBoxSize = int.Parse(xmlReader.GetAttribute("val", attributeNames["val"])) / 2;
                        formField.SizeType = CheckBoxSizeType.Exactly;
                    }
                }
                xmlReader.Read();
                SkipToElement(xmlReader);
            }
        }

        /// <summary>
        /// Only decides which FormField subclass to create for the current document; it reads no
        /// properties. Rewinding to position 0 lets it run on a stream that has already been read.
        /// Nodes are scanned in document order, and the first matching element name decides the
        /// type. If none of the three names appears, a TextFormField is returned.
        /// </summary>
        private FormField ReadFormField(Stream stream)
        {
            string text;
            stream.Position = 0L;
            XmlReader xmlReader = XmlReaderFactory.cmi(stream);
            while (xmlReader.Read())
            {
                if ((text = xmlReader.LocalName) == null)
                {
                    continue;
                }
                if (text == "checkBox")
                {
                    return new CheckBoxFormField(document);
                }
                if (text == "ddList")
                {
                    return new DropDownFormField(document);
                }
                if (text == "textInput")
                {
                    return new TextFormField(document);
                }
            }
            return new TextFormField(document);
        }

        /// <summary>
        /// True only when the current field's type is one of the three form-field types (check box,
        /// drop-down, text input), so any other field type gives false.
        /// </summary>
        private bool HasFormField()
        {
            FieldType type = GetCurrentField().Type;
            return type == FieldType.FieldFormCheckBox || type == FieldType.FieldFormDropDown || type == FieldType.FieldFormTextInput;
        }
    }
