/*
 * Reads a structured document tag's properties block from a forward-only XmlReader into an
 * SDTProperties object, choosing a control-properties subclass from whichever child element names
 * the control kind. Each parser follows one shape. It advances to the first element and returns at
 * once if that element is self-closing. Otherwise it remembers the element's local name and walks
 * the children until it reaches a node with that name or end of input. ParseSdtProperties looks up
 * each child in a lazily built name-to-token table and hands nested blocks to the check box,
 * doc-part, gallery and data-binding parsers, which share the reader's current position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using WelriTec;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Stops on the node that shares the properties element's local name, normally its end tag, or
    /// on the self-closing element itself, or at end of input. The caller's next Read then moves
    /// past it. Fields are written only when their child appears, and a later child of the same
    /// kind replaces an earlier one. For example, two control-kind children leave ControlProperties
    /// holding the second.
    /// </summary>
    private void ParseSdtProperties(XmlReader reader, SDTProperties properties)
    {
        const int key = 6;
        // Steps over leading non-element nodes so that the element being parsed is the current
        // node before its emptiness and name are checked.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }
        // A self-closing properties element has no children, so returning here keeps the parser
        // from reading on into sibling content and treating it as properties.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // This name is the loop's stop marker: iteration ends when the reader reaches a node with
        // the same local name.
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        // The EOF check ends the loop on truncated input where the closing tag never arrives.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Only element nodes are dispatched; text, comments and end tags of children are
            // stepped over.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string localName = reader.LocalName;
            int token;
            if (localName != null)
            {
                // The table lives in a static field and is built on the first call only, so every
                // later call from any reader instance reuses it. Dictionary.Add throws if two
                // resolved names are equal, so the 24 names must be distinct. The values 0 to 23
                // are the switch cases below, so a new name needs both an entry and a matching
                // case number.
                if (KeywordTables.TokenTable080 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(24);
                    table.Add(BookmarkStart.ResolveString("", key), 0);
                    table.Add(BookmarkStart.ResolveString("", key), 1);
                    table.Add(BookmarkStart.ResolveString("", key), 2);
                    table.Add(BookmarkStart.ResolveString("", key), 3);
                    table.Add(BookmarkStart.ResolveString("", key), 4);
                    table.Add(BookmarkStart.ResolveString("", key), 5);
                    table.Add(BookmarkStart.ResolveString("", key), 6);
                    table.Add(BookmarkStart.ResolveString("", key), 7);
                    table.Add(BookmarkStart.ResolveString("", key), 8);
                    table.Add(BookmarkStart.ResolveString("", key), 9);
                    table.Add(BookmarkStart.ResolveString("", key), 10);
                    table.Add(BookmarkStart.ResolveString("", key), 11);
                    table.Add(BookmarkStart.ResolveString("", key), 12);
                    table.Add(BookmarkStart.ResolveString("", key), 13);
                    table.Add(BookmarkStart.ResolveString("", key), 14);
                    table.Add(BookmarkStart.ResolveString("", key), 15);
                    table.Add(BookmarkStart.ResolveString("", key), 16);
                    table.Add(BookmarkStart.ResolveString("", key), 17);
                    table.Add(BookmarkStart.ResolveString("", key), 18);
                    table.Add(BookmarkStart.ResolveString("", key), 19);
                    table.Add(BookmarkStart.ResolveString("", key), 20);
                    table.Add(BookmarkStart.ResolveString("", key), 21);
                    table.Add(BookmarkStart.ResolveString("", key), 22);
                    table.Add(BookmarkStart.ResolveString("", key), 23);
                    KeywordTables.TokenTable080 = table;
                }
                // Child names missing from the table are ignored without error and simply stepped
                // past.
                if (KeywordTables.TokenTable080.TryGetValue(localName, out token))
                {
                    switch (token)
                    {
                        // Character formatting is read into the CharacterFormat object that the
                        // properties already hold; no new object is created.
                        case 0:
                            ReadCharacterFormat(reader, properties.CharacterFormat);
                            break;
                        case 1:
                        {
                            string id = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                            // A missing attribute (GetAttribute returns null) or an empty one
                            // leaves Id unchanged.
                            if (!string.IsNullOrEmpty(id))
                            {
                                // Parsing goes through decimal and then casts to int.
                                // NumberStyles.Integer allows surrounding whitespace and a leading
                                // sign, so " -5 " yields -5. A value with a decimal point throws
                                // FormatException, and a value outside the int range throws
                                // OverflowException on the cast.
                                properties.Id = (int)decimal.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                        // Marker children such as this one carry no value: their presence sets the
                        // flag to true, and their absence never resets it to false.
                        case 2:
                            properties.IsShowingPlaceHolder = true;
                            break;
                        case 3:
                            properties.Alias = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                            break;
                        case 4:
                            properties.Tag = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                            break;
                        case 5:
                            properties.Bibliograph = true;
                            break;
                        // This case and cases 10, 11 and 22 only select the control kind. Each
                        // creates a fresh object with default settings, replacing any control
                        // properties set by an earlier child.
                        case 6:
                            properties.ControlProperties = new SdtCitation();
                            break;
                        case 7:
                            properties.IsTemporary = true;
                            break;
                        case 8:
                            properties.RepeatingSection = true;
                            break;
                        case 9:
                            properties.RepeatingSectionItem = true;
                            break;
                        case 10:
                            properties.ControlProperties = new PlainSdtControlProperties();
                            break;
                        case 11:
                            properties.ControlProperties = new PictureSdtControlProperties();
                            break;
                        case 12:
                        {
                            // Plain and rich text share SdtText and differ only in the constructor
                            // flag: false here, true in case 13. The multiline attribute is read
                            // only when the element has attributes; otherwise IsMultiline keeps
                            // whatever the constructor set.
                            SdtText text = new SdtText(false);
                            properties.ControlProperties = text;
                            if (reader.AttributeCount > 0)
                            {
                                string multiline = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                                text.IsMultiline = IsTableElementName(multiline);
                            }
                            break;
                        }
                        case 13:
                        {
                            SdtText richText = new SdtText(true);
                            properties.ControlProperties = richText;
                            if (reader.AttributeCount > 0)
                            {
                                string multiline = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                                richText.IsMultiline = IsTableElementName(multiline);
                            }
                            break;
                        }
                        case 14:
                        {
                            // The combo box is attached before its items are read, so
                            // ReadComboBoxItems fills the same object the properties hold.
                            // LastValue comes from an attribute of the combo box element itself.
                            // The drop-down list below follows the same order.
                            SdtComboBox comboBox = new SdtComboBox();
                            properties.ControlProperties = comboBox;
                            comboBox.LastValue = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                            ReadComboBoxItems(reader, comboBox);
                            break;
                        }
                        case 15:
                        {
                            SdtDropDownList dropDownList = new SdtDropDownList();
                            properties.ControlProperties = dropDownList;
                            dropDownList.LastValue = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                            ReadDropDownItems(reader, dropDownList);
                            break;
                        }
                        case 16:
                        {
                            // The attribute is compared with four literals by exact,
                            // case-sensitive equality. Any other value, or a missing attribute,
                            // leaves LockSettings as it was.
                            string lockValue = reader.GetAttribute("color", namespaceUris["color"]);
                            if (lockValue == "w:buildingBlockGallery")
                            {
                                properties.LockSettings = LockSettingsType.SDTLocked;
                            }
                            else if (lockValue == "w:equation")
                            {
                                properties.LockSettings = LockSettingsType.SDTContentLocked;
                            }
                            else if (lockValue == "w:lock")
                            {
                                properties.LockSettings = LockSettingsType.ContentLocked;
                            }
                            else if (lockValue == "w:showingPlcHdr")
                            {
                                properties.LockSettings = LockSettingsType.UnLocked;
                            }
                            break;
                        }
                        case 17:
                        {
                            // The date control is attached first. Its full-date attribute, which
                            // is null when absent, goes through SdtDate.ParseFullDate before
                            // ReadDate reads the nested date settings into the same object.
                            SdtDate date = new SdtDate();
                            properties.ControlProperties = date;
                            string fullDate = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                            date.SetFullDate(SdtDate.ParseFullDate(fullDate));
                            ReadDate(reader, date);
                            break;
                        }
                        case 18:
                        {
                            string first = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                            string second = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                            string third = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                            // The three attribute values are passed to DataBindingInfo in the
                            // order third, first, second.
                            DataBindingInfo binding;
                            // A binding is created when at least one value is non-empty. For
                            // example, if only the second is present, the result is
                            // DataBindingInfo(null, null, second). When all three are missing or
                            // empty, DataBinding is set to null, which clears any binding set by
                            // an earlier child.
                            if (!string.IsNullOrEmpty(third) || !string.IsNullOrEmpty(first) || !string.IsNullOrEmpty(second))
                            {
                                binding = new DataBindingInfo(third, first, second);
                            }
                            else
                            {
                                binding = null;
                            }
                            properties.DataBinding = binding;
                            break;
                        }
                        case 19:
                        {
                            // The check box is attached before ParseCheckBoxProperties walks this
                            // child's own children from the current reader position, so the
                            // settings land on the attached object.
                            SdtCheckBox checkBox = new SdtCheckBox();
                            properties.ControlProperties = checkBox;
                            ParseCheckBoxProperties(reader, checkBox);
                            break;
                        }
                        case 20:
                        {
                            // Both doc-part kinds are held as SdtDocPart, so one shared parser can
                            // fill either of them.
                            SdtDocPart docPart = new SdtDocPartObj();
                            properties.ControlProperties = docPart;
                            ParseDocPart(reader, docPart);
                            break;
                        }
                        case 21:
                        {
                            SdtDocPart gallery = new SdtBuildingBlockGallery();
                            properties.ControlProperties = gallery;
                            ParseBuildingBlockGallery(reader, gallery);
                            break;
                        }
                        case 22:
                            properties.ControlProperties = new GroupSdtControlProperties();
                            break;
                        // This case selects no control kind; it only collects a doc-part value
                        // into properties.DocPart.
                        case 23:
                            ParseDataBinding(reader, properties);
                            break;
                    }
                }
            }
            // Moves past the child just handled. Together with SkipToElement, this brings the
            // reader to the next node the loop inspects.
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Gallery and doc-part objects share one parse path, so both accept the same child elements
    /// and fill the same fields.
    /// </summary>
    private void ParseBuildingBlockGallery(XmlReader reader, SdtDocPart docPart)
    {
        ParseBuildingBlockProperties(reader, docPart);
    }

    /// <summary>
    /// Copies the docPart attribute from children named "attribute" into properties.DocPart. With
    /// several such children, the last non-empty value wins. Empty or missing values never
    /// overwrite an earlier value.
    /// </summary>
    private void ParseDataBinding(XmlReader reader, SDTProperties properties)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null && localName == "attribute")
            {
                // Returns null when the attribute is absent, which the IsNullOrEmpty test below
                // treats the same as an empty value.
                string docPart = reader.GetAttribute("docPart", namespaceUris["docPart"]);
                if (!string.IsNullOrEmpty(docPart))
                {
                    properties.DocPart = docPart;
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Fills the SdtDocPart fields from three kinds of child. The first sets IsUnique to true by
    /// its presence alone. The other two copy an attribute into BuildingBlockType or
    /// BuildingBlockCategory, which may be null when absent. Other children are ignored, and fields
    /// with no matching child keep their earlier values.
    /// </summary>
    private void ParseBuildingBlockProperties(XmlReader reader, SdtDocPart docPart)
    {
        const int key = 2;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null)
            {
                // The names are tested in order, and only the first matching branch runs for a
                // given child.
                if (localName == BookmarkStart.ResolveString("", key))
                {
                    docPart.IsUnique = true;
                }
                else if (localName == BookmarkStart.ResolveString("", key))
                {
                    docPart.BuildingBlockType = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                }
                else if (localName == BookmarkStart.ResolveString("", key))
                {
                    docPart.BuildingBlockCategory = reader.GetAttribute(BookmarkStart.ResolveString("", key), namespaceUris[BookmarkStart.ResolveString("", key)]);
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    private void ParseDocPart(XmlReader reader, SdtDocPart docPart)
    {
        ParseBuildingBlockProperties(reader, docPart);
    }

    /// <summary>
    /// Reads the check box's initial checked flag and, for each display state, a character code and
    /// a font name. The code comes from the val attribute through SdtCheckBox.ParseCharacterCode.
    /// The font is stored as read and may be null when absent.
    /// </summary>
    private void ParseCheckBoxProperties(XmlReader reader, SdtCheckBox checkBox)
    {
        const int key = 5;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == "w:default")
                {
                    // ReadNamedFlag gets the namespace URI to look up its flag attribute in, and
                    // its result becomes the checked flag through SetChecked.
                    checkBox.SetChecked(ReadNamedFlag(reader, namespaceUris[BookmarkStart.ResolveString("", key)]));
                }
                else if (localName == "w14:checkedState")
                {
                    checkBox.CheckedState.SetCharacterCode(SdtCheckBox.ParseCharacterCode(reader.GetAttribute("val", namespaceUris["val"])));
                    checkBox.CheckedState.SetFont(reader.GetAttribute("font", namespaceUris["font"]));
                }
                else if (localName == "w14:checked")
                {
                    checkBox.UncheckedState.SetFont(reader.GetAttribute("font", namespaceUris["font"]));
                    checkBox.UncheckedState.SetCharacterCode(SdtCheckBox.ParseCharacterCode(reader.GetAttribute("val", namespaceUris["val"])));
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }
}
