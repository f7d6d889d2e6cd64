/*
 * Parses the properties of a structured document tag from a forward-only XmlReader into an
 * SDTProperties object and the control-specific objects attached to it. Each reader method walks
 * the input the same way. It skips forward to the next element and returns at once if that element
 * is empty. Otherwise it remembers the element's local name and visits child nodes until a node
 * with that name appears or the input ends. ReadSdtProperties dispatches on each child's local
 * name, creates the matching control object and hands the reader to a nested reader such as
 * ReadCheckBoxStates or ReadBuildingBlockProperties, which consumes that child through its own
 * closing node. The caller's next Read then steps past it.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class WordXmlReader : IDisposable
{
    // Reads the properties element of a structured document tag
    private void ReadSdtProperties(XmlReader reader, SDTProperties properties)
    {
        // key is passed unchanged to every BookmarkStart.b call in this method; each reader method
        // sets its own value.
        int key = 16;
        // The caller may leave the reader on whitespace or another non-element node, so this loop
        // advances until an element is current before anything is read.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        // A self-closing element has no children and no end tag, so returning here leaves the
        // reader on it and the caller's next Read steps past it.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The name is kept to recognise the closing node; the loop stops when a node with this
        // local name is current, or at EOF if the input is cut short.
        string parentName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            string name;
            // Only element nodes are dispatched; text and child end tags fall through to the Read
            // at the bottom. The name is compared with values from BookmarkStart.b in order, and
            // the first equal one runs.
            if (reader.NodeType == XmlNodeType.Element && (name = reader.LocalName) != null)
            {
                if (name == BookmarkStart.b("", key))
                {
                    // ReadRunProperties receives the reader while it is on this child and fills
                    // CharacterFormat in place.
                    ReadRunProperties(reader, properties.CharacterFormat);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    string id = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    if (!string.IsNullOrEmpty(id))
                    {
                        // NumberStyles.Integer with the invariant culture accepts surrounding
                        // whitespace and a leading sign, so "-1234" becomes -1234m, while "12.5"
                        // throws FormatException; a missing or empty attribute leaves Id
                        // unchanged.
                        properties.Id = decimal.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    }
                }
                else if (name == BookmarkStart.b("", key))
                {
                    // The element's presence alone sets this flag, as in the later flag-only
                    // branches; none of its attributes is read.
                    properties.IsShowingPlaceHolder = true;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    properties.Alias = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    properties.Tag = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    properties.Bibliograph = true;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtCitation citation = new SdtCitation();
                    // Each branch that assigns ControlProperties replaces whatever an earlier
                    // child set, so the last matching control element wins.
                    properties.ControlProperties = citation;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    properties.IsTemporary = true;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    properties.RepeatingSection = true;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    properties.RepeatingSectionItem = true;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtGroupProperties group = new SdtGroupProperties();
                    properties.ControlProperties = group;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtPicture picture = new SdtPicture();
                    properties.ControlProperties = picture;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    // The constructor argument is false here and true in the next branch;
                    // otherwise the two branches do the same work.
                    SdtText text = new SdtText(false);
                    properties.ControlProperties = text;
                    // Without attributes IsMultiline keeps the constructor's value; with
                    // attributes but not this one, GetAttribute yields null and that null goes to
                    // IsKnownTableAttribute as is.
                    if (reader.AttributeCount > 0)
                    {
                        string multiLine = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                        text.IsMultiline = IsKnownTableAttribute(multiLine);
                    }
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtText richText = new SdtText(true);
                    properties.ControlProperties = richText;
                    if (reader.AttributeCount > 0)
                    {
                        string multiLine = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                        richText.IsMultiline = IsKnownTableAttribute(multiLine);
                    }
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtComboBox comboBox = new SdtComboBox();
                    properties.ControlProperties = comboBox;
                    // LastValue is read before ReadComboBox moves into the children, because
                    // GetAttribute only sees this element's attributes while the reader is still
                    // on it.
                    comboBox.LastValue = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    ReadComboBox(reader, comboBox);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtDropDownList dropDownList = new SdtDropDownList();
                    properties.ControlProperties = dropDownList;
                    dropDownList.LastValue = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    ReadDropDownList(reader, dropDownList);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    string lockValue = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    // A missing attribute, or a value equal to none of the four compared values,
                    // leaves LockSettings as it was.
                    if (lockValue != null)
                    {
                        if (lockValue == BookmarkStart.b("", key))
                        {
                            properties.LockSettings = LockSettingsType.SDTLocked;
                        }
                        else if (lockValue == BookmarkStart.b("", key))
                        {
                            properties.LockSettings = LockSettingsType.SDTContentLocked;
                        }
                        else if (lockValue == BookmarkStart.b("", key))
                        {
                            properties.LockSettings = LockSettingsType.ContentLocked;
                        }
                        else if (lockValue == BookmarkStart.b("", key))
                        {
                            properties.LockSettings = LockSettingsType.UnLocked;
                        }
                    }
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtDate date = new SdtDate();
                    properties.ControlProperties = date;
                    // The attribute is read while the reader is still on this element; ReadDate
                    // then continues into its children.
                    string fullDate = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    date.SetFullDate(SdtDate.ParseFullDate(fullDate));
                    ReadDate(reader, date);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    string xPath = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    string storeItemId = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    string prefixMappings = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    DataBindingInfo binding;
                    // A binding is created when any one of the three attributes has text; for
                    // example, only an XPath gives a DataBindingInfo whose other two parts are
                    // null or empty. Constructor order is prefix mappings, XPath, store item id.
                    if (!string.IsNullOrEmpty(prefixMappings) || !string.IsNullOrEmpty(xPath) || !string.IsNullOrEmpty(storeItemId))
                    {
                        binding = new DataBindingInfo(prefixMappings, xPath, storeItemId);
                    }
                    else
                    {
                        // When all three are missing or empty, DataBinding becomes null,
                        // overwriting any binding an earlier child set.
                        binding = null;
                    }
                    properties.DataBinding = binding;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtCheckBox checkBox = new SdtCheckBox();
                    properties.ControlProperties = checkBox;
                    ReadCheckBoxStates(reader, checkBox);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    // Typed as SdtDocPart, the same base the gallery branch uses, so both can be
                    // filled by ReadBuildingBlockProperties.
                    SdtDocPart docPartObject = new SdtDocPartObj();
                    properties.ControlProperties = docPartObject;
                    ReadDocPartContent(reader, docPartObject);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtDocPart gallery = new SdtBuildingBlockGallery();
                    properties.ControlProperties = gallery;
                    ReadBuildingBlockGallery(reader, gallery);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    SdtGenericProperties generic = new SdtGenericProperties();
                    properties.ControlProperties = generic;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    // ReadCommonSdtProperties reads this child's own children and may set DocPart.
                    ReadCommonSdtProperties(reader, properties);
                }
            }
            // Advancing after every node moves the loop forward, including after a nested reader
            // has returned with the reader on a child's closing node.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Delegates unchanged to ReadBuildingBlockProperties, the same reader ReadDocPartContent uses,
    /// so both control kinds fill the same three fields.
    /// </summary>
    private void ReadBuildingBlockGallery(XmlReader reader, SdtDocPart docPart)
    {
        ReadBuildingBlockProperties(reader, docPart);
    }

    private void ReadCommonSdtProperties(XmlReader reader, SDTProperties properties)
    {
        int key = 8;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string parentName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            string name;
            if (reader.NodeType == XmlNodeType.Element && (name = reader.LocalName) != null)
            {
                // Only children equal to this one value are read; every other child is passed over
                // by the Read below.
                if (name == BookmarkStart.b("", key))
                {
                    string docPart = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    // Only a non-empty attribute replaces DocPart, so if several matching children
                    // appear the last non-empty value wins.
                    if (!string.IsNullOrEmpty(docPart))
                    {
                        properties.DocPart = docPart;
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadBuildingBlockProperties(XmlReader reader, SdtDocPart docPart)
    {
        int key = 16;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string parentName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            string name;
            if (reader.NodeType == XmlNodeType.Element && (name = reader.LocalName) != null)
            {
                if (name == BookmarkStart.b("", key))
                {
                    // Presence of this child alone marks the part unique.
                    docPart.IsUnique = true;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    // The attribute is assigned directly, so a missing attribute sets the property
                    // to null, replacing any earlier value.
                    docPart.BuildingBlockType = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                }
                else if (name == BookmarkStart.b("", key))
                {
                    docPart.BuildingBlockCategory = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadDocPartContent(XmlReader reader, SdtDocPart docPart)
    {
        ReadBuildingBlockProperties(reader, docPart);
    }

    // Reads the checked flag and the symbols of the checked and unchecked states
    private void ReadCheckBoxStates(XmlReader reader, SdtCheckBox checkBox)
    {
        int key = 7;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string parentName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            string name;
            if (reader.NodeType == XmlNodeType.Element && (name = reader.LocalName) != null)
            {
                if (name == BookmarkStart.b("", key))
                {
                    // SetChecked receives the result of HasAttributeValue for this child only, so
                    // the flag depends on this element alone.
                    checkBox.SetChecked(HasAttributeValue(reader, attributeNames[BookmarkStart.b("", key)]));
                }
                else if (name == BookmarkStart.b("", key))
                {
                    // Character code and font name both come from attributes of the same element,
                    // read while the reader is still on it; ParseCharacterCode turns the attribute
                    // text into the value SetCharacterCode takes.
                    checkBox.CheckedState.SetCharacterCode(SdtCheckBox.ParseCharacterCode(reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)])));
                    checkBox.CheckedState.SetFontName(reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]));
                }
                else if (name == BookmarkStart.b("", key))
                {
                    // Same two attributes as the checked state, applied to UncheckedState with the
                    // font name set first.
                    checkBox.UncheckedState.SetFontName(reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]));
                    checkBox.UncheckedState.SetCharacterCode(SdtCheckBox.ParseCharacterCode(reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)])));
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }
}
