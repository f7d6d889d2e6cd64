internal partial class WordXmlReader : System.IDisposable
{
    /// <summary>
    /// Fills a structured-document-tag property set from the element at or after the reader's
    /// position. It moves to the first element node and returns at once if that element is empty.
    /// Otherwise it scans following nodes until one has the start element's local name or the input
    /// ends. Each recognized child element name is mapped through a shared dictionary to an index
    /// from 0 to 23. The matching case sets a flag or a value on properties, or assigns a new
    /// control object, sometimes handing the reader to a helper for the child's contents.
    /// </summary>
    private void ReadSdtProperties(System.Xml.XmlReader reader, WelriTec.Documents.SDTProperties properties)
    {
        // Steps over non-element nodes so that parentName below is taken from an element and the
        // empty-element test applies to that element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
            this.SkipWhitespaceNodes(reader);
        }
        // An empty element has no children and no end tag, so scanning for a closing node would
        // run on into the siblings that follow it.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The loop below stops at the first later node carrying this local name, which is normally
        // the element's own end tag.
        string parentName = reader.LocalName;
        reader.Read();
        this.SkipWhitespaceNodes(reader);

        // The EOF test ends the scan on truncated input that never reaches the closing node.
        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                int index;
                if (name != null)
                {
                    // The table is built on first use and kept in the static
                    // AttributeLookup.SdtPropertyIndex so later calls reuse it; its capacity of 24
                    // matches the case indices 0 to 23.
                    if (AttributeLookup.SdtPropertyIndex == null)
                    {
                        System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(24);
                        lookup.Add("sprW_340", 0);
                        lookup.Add("sprW_340", 1);
                        lookup.Add("sprW_340", 2);
                        lookup.Add("sprW_340", 3);
                        lookup.Add("sprW_340", 4);
                        lookup.Add("sprW_340", 5);
                        lookup.Add("sprW_340", 6);
                        lookup.Add("sprW_340", 7);
                        lookup.Add("sprW_340", 8);
                        lookup.Add("sprW_340", 9);
                        lookup.Add("sprW_340", 10);
                        lookup.Add("sprW_340", 11);
                        lookup.Add("sprW_340", 12);
                        lookup.Add("sprW_340", 13);
                        lookup.Add("sprW_340", 14);
                        lookup.Add("sprW_340", 15);
                        lookup.Add("sprW_340", 16);
                        lookup.Add("sprW_340", 17);
                        lookup.Add("sprW_340", 18);
                        lookup.Add("sprW_340", 19);
                        lookup.Add("sprW_340", 20);
                        lookup.Add("sprW_340", 21);
                        lookup.Add("sprW_340", 22);
                        lookup.Add("sprW_340", 23);
                        AttributeLookup.SdtPropertyIndex = lookup;
                    }
                    // Child names missing from the table are passed over; the reader still
                    // advances at the bottom of the loop.
                    if (AttributeLookup.SdtPropertyIndex.TryGetValue(name, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                // ReadCharacterFormat receives the reader while it is still on
                                // this child element and fills the existing
                                // properties.CharacterFormat object.
                                this.ReadCharacterFormat(reader, properties.CharacterFormat);
                                break;
                            case 1:
                                // NumberStyles.Integer allows surrounding whitespace and a leading
                                // sign but no decimal point or group separators, so "-12" gives
                                // -12m. A malformed value throws FormatException. A missing or
                                // empty attribute leaves Id as it was.
                                string idValue = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                if (!string.IsNullOrEmpty(idValue))
                                {
                                    properties.Id = decimal.Parse(idValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                break;
                            case 2:
                                // The mere presence of this element sets the flag; none of its
                                // attributes is read. Cases 5, 7, 8 and 9 work the same way.
                                properties.IsShowingPlaceHolder = true;
                                break;
                            case 3:
                                properties.Alias = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                break;
                            case 4:
                                properties.Tag = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                break;
                            case 5:
                                properties.Bibliograph = true;
                                break;
                            case 6:
                                // Cases 6, 10, 11 and 22 only assign a fresh control object.
                                // ControlProperties is overwritten by every control-type case, so
                                // when several such children appear, the last one read is kept.
                                WelriTec.Documents.SdtCitation citation = new WelriTec.Documents.SdtCitation();
                                properties.ControlProperties = citation;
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
                                SdtGroupControl group = new SdtGroupControl();
                                properties.ControlProperties = group;
                                break;
                            case 11:
                                WelriTec.Documents.SdtPicture picture = new WelriTec.Documents.SdtPicture();
                                properties.ControlProperties = picture;
                                break;
                            case 12:
                                WelriTec.Documents.SdtText plainText = new WelriTec.Documents.SdtText(false);
                                properties.ControlProperties = plainText;
                                // The attribute is looked up only when the element has attributes.
                                // Otherwise IsMultiline keeps whatever value the SdtText
                                // constructor gives it. A present value is interpreted by
                                // IsTableAttribute.
                                if (reader.AttributeCount > 0)
                                {
                                    string multiline = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                    plainText.IsMultiline = this.IsTableAttribute(multiline);
                                }
                                break;
                            case 13:
                                // Matches case 12 except that true is passed to the SdtText
                                // constructor.
                                WelriTec.Documents.SdtText richText = new WelriTec.Documents.SdtText(true);
                                properties.ControlProperties = richText;
                                if (reader.AttributeCount > 0)
                                {
                                    string multiline = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                    richText.IsMultiline = this.IsTableAttribute(multiline);
                                }
                                break;
                            case 14:
                                WelriTec.Documents.SdtComboBox comboBox = new WelriTec.Documents.SdtComboBox();
                                properties.ControlProperties = comboBox;
                                // LastValue is read before ReadComboBox is called. GetAttribute
                                // only sees the current node's attributes, so the value must be
                                // taken while the reader is on this element.
                                comboBox.LastValue = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                this.ReadComboBox(reader, comboBox);
                                break;
                            case 15:
                                WelriTec.Documents.SdtDropDownList dropDownList = new WelriTec.Documents.SdtDropDownList();
                                properties.ControlProperties = dropDownList;
                                // Same order as the combo box: take the attribute first, then pass
                                // the reader to ReadDropDownList.
                                dropDownList.LastValue = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                this.ReadDropDownList(reader, dropDownList);
                                break;
                            case 16:
                                string lockValue = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                // A missing attribute leaves LockSettings unchanged. A value that
                                // matches none of the compared strings also leaves it unchanged,
                                // because there is no final else branch.
                                if (lockValue == null)
                                {
                                    break;
                                }
                                if (lockValue == "sprW_340")
                                {
                                    properties.LockSettings = WelriTec.Documents.LockSettingsType.SDTLocked;
                                }
                                else if (lockValue == "sprW_340")
                                {
                                    properties.LockSettings = WelriTec.Documents.LockSettingsType.SDTContentLocked;
                                }
                                else if (lockValue == "sprW_340")
                                {
                                    properties.LockSettings = WelriTec.Documents.LockSettingsType.ContentLocked;
                                }
                                else if (lockValue == "sprW_340")
                                {
                                    properties.LockSettings = WelriTec.Documents.LockSettingsType.UnLocked;
                                }
                                break;
                            case 17:
                                WelriTec.Documents.SdtDate date = new WelriTec.Documents.SdtDate();
                                properties.ControlProperties = date;
                                // dateValue may be null when the attribute is absent. It goes
                                // straight to SdtDate.ParseDate, whose result is stored through
                                // SetFullDate before ReadDate handles the element's contents.
                                string dateValue = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                date.SetFullDate(WelriTec.Documents.SdtDate.ParseDate(dateValue));
                                this.ReadDate(reader, date);
                                break;
                            case 18:
                                string firstBinding = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                string secondBinding = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                string thirdBinding = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                                // A binding is built if any one of the three attributes is
                                // non-empty. The constructor receives them in the order third,
                                // first, second. If all three are empty or missing, DataBinding is
                                // set to null, which clears any binding set by an earlier child.
                                if (!string.IsNullOrEmpty(thirdBinding) || !string.IsNullOrEmpty(firstBinding) || !string.IsNullOrEmpty(secondBinding))
                                {
                                    properties.DataBinding = new DataBindingInfo(thirdBinding, firstBinding, secondBinding);
                                }
                                else
                                {
                                    properties.DataBinding = null;
                                }
                                break;
                            case 19:
                                WelriTec.Documents.SdtCheckBox checkBox = new WelriTec.Documents.SdtCheckBox();
                                properties.ControlProperties = checkBox;
                                this.ReadCheckBoxProperties(reader, checkBox);
                                break;
                            case 20:
                                // Cases 20 and 21 create different SdtDocPart subtypes, but both
                                // wrapper methods they call forward to
                                // ReadBuildingBlockProperties.
                                WelriTec.Documents.SdtDocPart docPartObj = new WelriTec.Documents.SdtDocPartObj();
                                properties.ControlProperties = docPartObj;
                                this.ReadDocPartProperties(reader, docPartObj);
                                break;
                            case 21:
                                WelriTec.Documents.SdtDocPart gallery = new WelriTec.Documents.SdtBuildingBlockGallery();
                                properties.ControlProperties = gallery;
                                this.ReadGalleryProperties(reader, gallery);
                                break;
                            case 22:
                                SdtPartControl partControl = new SdtPartControl();
                                properties.ControlProperties = partControl;
                                break;
                            case 23:
                                // The whole property set is passed so that the helper can assign
                                // DocPart directly.
                                this.ReadDocPartReference(reader, properties);
                                break;
                        }
                    }
                }
            }
            // The reader advances after every node, including after a helper returns. When a
            // helper has stopped on its child's closing node, this step moves past that node
            // before the next name is tested.
            reader.Read();
            this.SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Forwards to the shared building-block reader; a gallery has no fields of its own to read
    /// here.
    /// </summary>
    private void ReadGalleryProperties(System.Xml.XmlReader reader, WelriTec.Documents.SdtDocPart docPart)
    {
        this.ReadBuildingBlockProperties(reader, docPart);
    }

    /// <summary>
    /// Uses the same scan-to-closing-node pattern to find one kind of child element and copy its
    /// attribute into properties.DocPart. The value is only stored when it is non-empty, so a
    /// missing or empty attribute keeps the earlier value. With several matching children, the last
    /// non-empty value is kept.
    /// </summary>
    private void ReadDocPartReference(System.Xml.XmlReader reader, WelriTec.Documents.SDTProperties properties)
    {
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
            this.SkipWhitespaceNodes(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string parentName = reader.LocalName;
        reader.Read();
        this.SkipWhitespaceNodes(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name != null && name == "sprW_340")
                {
                    string docPart = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                    if (!string.IsNullOrEmpty(docPart))
                    {
                        properties.DocPart = docPart;
                    }
                }
            }
            // Advancing after every node lets the scan step through the nested child and its end
            // tag until the reference element's own closing node stops the loop.
            reader.Read();
            this.SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Fills an SdtDocPart from its child elements with the same scan-to-closing-node pattern. One
    /// child sets IsUnique by its presence alone. Two others copy a single attribute each into
    /// BuildingBlockType and BuildingBlockCategory.
    /// </summary>
    private void ReadBuildingBlockProperties(System.Xml.XmlReader reader, WelriTec.Documents.SdtDocPart docPart)
    {
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
            this.SkipWhitespaceNodes(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string parentName = reader.LocalName;
        reader.Read();
        this.SkipWhitespaceNodes(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == "sprW_340")
                {
                    docPart.IsUnique = true;
                }
                else if (name == "sprW_340")
                {
                    // GetAttribute returns null for an absent attribute, so a child that is
                    // present but lacks it sets BuildingBlockType to null. The same holds for
                    // BuildingBlockCategory below.
                    docPart.BuildingBlockType = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                }
                else if (name == "sprW_340")
                {
                    docPart.BuildingBlockCategory = reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]);
                }
            }
            reader.Read();
            this.SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Like ReadGalleryProperties, this passes straight through, so both docPart subtypes are read
    /// by identical rules.
    /// </summary>
    private void ReadDocPartProperties(System.Xml.XmlReader reader, WelriTec.Documents.SdtDocPart docPart)
    {
        this.ReadBuildingBlockProperties(reader, docPart);
    }

    /// <summary>
    /// Reads check-box settings from child elements with the same scan-to-closing-node pattern. One
    /// child sets the checked flag. Two others give the checked and unchecked display symbols as a
    /// character code and a font name.
    /// </summary>
    private void ReadCheckBoxProperties(System.Xml.XmlReader reader, WelriTec.Documents.SdtCheckBox checkBox)
    {
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
            this.SkipWhitespaceNodes(reader);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string parentName = reader.LocalName;
        reader.Read();
        this.SkipWhitespaceNodes(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == "sprW_340")
                {
                    // SetChecked receives the result of HasAttribute for the named attribute; the
                    // attribute's value is not passed on.
                    checkBox.SetChecked(this.HasAttribute(reader, this.attributeNames["sprW_340"]));
                }
                else if (name == "sprW_340")
                {
                    // The raw character-code attribute, which may be null, is converted by
                    // SdtCheckBox.ParseCharacterCode before it is stored on CheckedState.
                    checkBox.CheckedState.SetCharacterCode(WelriTec.Documents.SdtCheckBox.ParseCharacterCode(reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"])));
                    checkBox.CheckedState.SetFontName(reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]));
                }
                else if (name == "sprW_340")
                {
                    // Fills UncheckedState from the same kind of font and character-code
                    // attributes as the checked state above.
                    checkBox.UncheckedState.SetFontName(reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"]));
                    checkBox.UncheckedState.SetCharacterCode(WelriTec.Documents.SdtCheckBox.ParseCharacterCode(reader.GetAttribute("sprW_340", this.attributeNames["sprW_340"])));
                }
            }
            // Advancing after each node, including unrecognized ones, keeps the scan moving toward
            // the check-box element's closing node.
            reader.Read();
            this.SkipWhitespaceNodes(reader);
        }
    }
}
