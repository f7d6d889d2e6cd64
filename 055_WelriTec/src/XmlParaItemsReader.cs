/*
 * Turns the properties element of a WordprocessingML structured document tag into an SDTProperties
 * object, walking its children with a forward-only XmlReader. ReadSdtProperties recognizes each
 * child by local name and sets flags, strings, an id, a lock setting and a data binding directly.
 * For control-type children it creates the matching control object, stores it as ControlProperties
 * and, for several types, hands the reader to a nested reader method. ReadDocPartProperties serves
 * both doc-part objects and building-block galleries, and ReadCheckBoxProperties reads check box
 * states. The three scanning methods share one loop shape: settle on an element, stop if it is
 * empty, remember its name, then scan until that name comes back.
 */
using System;
using System.Xml;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;

internal partial class XmlParaItemsReader : IDisposable
{
    /// <summary>
    /// Reads the SDT properties.
    /// </summary>
    /// <param name="reader">Reader.
    /// </param>
    /// <param name="sdtProp">SDT properties.
    /// </param>
    void ReadSdtProperties(XmlReader reader, SDTProperties sdtProp)
    {
        // The reader starts on the element whose children are read, or before it; this loop
        // advances only past non-element nodes, so an element the reader already sits on is taken
        // as the properties element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }

        // A self-closing properties element has no children, so the reader is left on it for the
        // caller's own Read to move past, and sdtProp is left unchanged.
        if (reader.IsEmptyElement)
            return;

        // The element's local name is the loop's stop marker: scanning ends at the first node with
        // this name, which is normally its end tag, so a nested element with the same local name
        // would also end the scan.
        string endElement = reader.LocalName;
        reader.Read();

        SkipToElement(reader);
        while (reader.LocalName != endElement)
        {
            // Guards against a truncated document in which the end tag never arrives; the partly
            // filled sdtProp is kept and no error is raised.
            if (reader.EOF)
                break;

            // Text, end-tag and other non-element nodes fall through to the advance at the bottom
            // of the loop.
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "rPr":
                        // Run formatting for the tag's content goes into the CharacterFormat
                        // object that sdtProp already holds.
                        ReadRunProperties(reader, sdtProp.CharacterFormat);
                        break;
                    case "id":
                        // The id is parsed as an integer in the invariant culture, so " -42 "
                        // becomes -42 while "4.2" throws FormatException; a missing or empty value
                        // leaves Id unchanged.
                        string val = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                        if (!String.IsNullOrEmpty(val))
                            sdtProp.Id = decimal.Parse(val, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        break;
                    case "showingPlcHdr":
                        // Presence alone sets these flags; no val attribute is read on
                        // showingPlcHdr, bibliography, temporary or the repeating-section
                        // elements, and nothing here sets them back to false.
                        sdtProp.IsShowingPlaceHolder = true;
                        break;
                    case "alias":
                        sdtProp.Alias = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                        break;
                    case "tag":
                        sdtProp.Tag = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                        break;
                    case "bibliography":
                        sdtProp.Bibliograph = true;
                        break;
                    case "citation":
                        // Each control-type case assigns ControlProperties, so if more than one
                        // control element appears, the last one read wins.
                        SdtCitation citation = new SdtCitation();
                        sdtProp.ControlProperties = citation;
                        break;
                    case "temporary":
                        sdtProp.IsTemporary = true;
                        break;
                    case "repeatingSection":
                        sdtProp.RepeatingSection = true;
                        break;
                    case "repeatingSectionItem":
                        sdtProp.RepeatingSectionItem = true;
                        break;
                    case "equation":
                        EquationControlProperties Equation = new EquationControlProperties();
                        sdtProp.ControlProperties = Equation;
                        break;
                    case "docPartPr":
                        // The object is stored in sdtProp before its children are read, so
                        // whatever ReadDocPartObject fills in is already visible through
                        // ControlProperties.
                        SdtDocPart docPart = new SdtDocPartObj();
                        sdtProp.ControlProperties = docPart;
                        ReadDocPartObject(reader, docPart);
                        break;
                    case "group":
                        SdtGroupProperties group = new SdtGroupProperties();
                        sdtProp.ControlProperties = group;
                        break;
                    case "text":
                        SdtText text = new SdtText(false);
                        sdtProp.ControlProperties = text;
                        // IsMultiline is set only when the element has attributes; a bare text
                        // element keeps whatever the SdtText constructor sets.
                        if (reader.AttributeCount > 0)
                        {
                            string textField = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                            text.IsMultiline = IsKnownAttribute(textField);
                        }
                        break;
                    case "richText":
                        SdtText richText = new SdtText(true);
                        sdtProp.ControlProperties = richText;
                        if (reader.AttributeCount > 0)
                        {
                            string textField = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                            richText.IsMultiline = IsKnownAttribute(textField);
                        }
                        break;
                    case "comboBox":
                        SdtComboBox comboBox = new SdtComboBox();
                        sdtProp.ControlProperties = comboBox;
                        // The val attribute on the comboBox element itself becomes LastValue
                        // before ReadComboBox is called; GetAttribute gives null when it is
                        // absent.
                        comboBox.LastValue = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                        ReadComboBox(reader, comboBox);
                        break;
                    case "dropDownList":
                        SdtDropDownList dropDownList = new SdtDropDownList();
                        sdtProp.ControlProperties = dropDownList;
                        dropDownList.LastValue = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                        ReadDropDownList(reader, dropDownList);
                        break;
                    case "date":
                        SdtDate date = new SdtDate();
                        sdtProp.ControlProperties = date;
                        // The val attribute holds the full date; it is converted by
                        // SdtDate.ToDateTime and set on the date object before ReadDate is called.
                        string fullDate = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                        date.SetFullDate(SdtDate.ToDateTime(fullDate));
                        ReadDate(reader, date);
                        break;
                    case "dataBinding":
                        string PrefixMapping = reader.GetAttribute(WORD_ATTRIBUTE_PREFIX_MAPPINGS, attributeDefaults[WORD_SCHEMA]);
                        string XPath = reader.GetAttribute(WORD_ATTRIBUTE_XPATH, attributeDefaults[WORD_SCHEMA]);
                        string StoreItemID = reader.GetAttribute(WORD_ATTRIBUTE_STORE_ITEM_ID, attributeDefaults[WORD_SCHEMA]);

                        // A binding is created when any one of the three attributes is non-empty;
                        // if all are missing or empty, DataBinding is set to null, which also
                        // clears a binding read from an earlier dataBinding element.
                        sdtProp.DataBinding = (!String.IsNullOrEmpty(StoreItemID)
                            || !String.IsNullOrEmpty(PrefixMapping)
                            || !String.IsNullOrEmpty(XPath)) ?
                            new DataBindingInfo(StoreItemID, PrefixMapping, XPath) : null;
                        break;
                    case "checkBox":
                        SdtCheckBox check = new SdtCheckBox();
                        sdtProp.ControlProperties = check;
                        ReadCheckBoxProperties(reader, check);
                        break;
                    case "docPartList":
                        SdtDocPart gallery = new SdtBuildingBlockGallery();
                        sdtProp.ControlProperties = gallery;
                        ReadBuildingBlockGallery(reader, gallery);
                        break;
                    case "picture":
                        SdtEquationProperties properties = new SdtEquationProperties();
                        sdtProp.ControlProperties = properties;
                        break;
                    case "lock":
                        // Only the four listed lock values change LockSettings; a missing val or
                        // any other string leaves the previous setting in place.
                        string lockValue = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                        if (lockValue != null)
                        {
                            //Reads SDT lock settings.
                            switch (lockValue)
                            {
                                case "sdtLocked":
                                    sdtProp.LockSettings = LockSettingsType.SDTLocked;
                                    break;
                                case "sdtContentLocked":
                                    sdtProp.LockSettings = LockSettingsType.SDTContentLocked;
                                    break;
                                case "contentLocked":
                                    sdtProp.LockSettings = LockSettingsType.ContentLocked;
                                    break;
                                case "unlocked":
                                    sdtProp.LockSettings = LockSettingsType.UnLocked;
                                    break;
                            }
                        }
                        break;
                    // Unrecognized elements are ignored and the loop simply advances the reader.
                    default:
                        break;
                }
            }
            // Every iteration advances at least one node, which together with the EOF check keeps
            // the loop moving; after a nested reader call this Read moves off the node that call
            // stopped on.
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Building-block galleries (docPartList) share the doc-part reader, so category, type and
    /// uniqueness are read the same way as for docPartPr.
    /// </summary>
    void ReadBuildingBlockGallery(XmlReader reader, SdtDocPart sdtProp)
    {
        ReadDocPartProperties(reader, sdtProp);
    }

    /// <summary>
    /// Same scanning shape as ReadSdtProperties, applied to a docPartList or docPartPr element;
    /// children other than category, type and docPartUnique are passed over.
    /// </summary>
    void ReadDocPartProperties(XmlReader reader, SdtDocPart sdtProp)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
            return;

        string endElement = reader.LocalName;
        reader.Read();

        SkipToElement(reader);
        //End loop.
        while (reader.LocalName != endElement)
        {
            if (reader.EOF)
                break;

            //Reads element.
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "category":
                        // Category and type come from their val attributes and become null when
                        // the attribute is absent, overwriting any earlier value.
                        sdtProp.BuildingBlockCategory = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                        break;
                    case "type":
                        sdtProp.BuildingBlockType = reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA]);
                        break;
                    // Presence of docPartUnique alone marks the doc part unique; it is never reset
                    // to false here.
                    case "docPartUnique":
                        sdtProp.IsUnique = true;
                        break;

                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// docPartPr objects use the same reader as galleries; which SdtDocPart subclass gets filled is
    /// decided by the caller.
    /// </summary>
    void ReadDocPartObject(XmlReader reader, SdtDocPart sdtProp)
    {
        ReadDocPartProperties(reader, sdtProp);
    }

    /// <summary>
    /// Reads the SDT check properties.
    /// </summary>
    /// <param name="reader">Reader.
    /// </param>
    /// <param name="boolean">SDT check properties.
    /// </param>
    void ReadCheckBoxProperties(XmlReader reader, SdtCheckBox boolean)
    {
        // Same positioning, empty-element check and end-name loop as ReadSdtProperties, run over a
        // checkBox element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
            return;

        string endElement = reader.LocalName;
        reader.Read();

        SkipToElement(reader);

        while (reader.LocalName != endElement)
        {
            if (reader.EOF)
                break;

            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    // The checked state is read through TryReadAttribute with the Word schema
                    // namespace and applied with SetChecked.
                    case "checked":
                        boolean.SetChecked(TryReadAttribute(reader, attributeDefaults[WORD_SCHEMA]));
                        break;
                    case "checkedState":
                        // Each state element carries its symbol in val, converted by
                        // SdtCheckBox.ParseCharValue, and its font in a separate attribute; the
                        // checked and unchecked states are set the same way, only in a different
                        // order.
                        boolean.CheckedState.SetValue(SdtCheckBox.ParseCharValue(reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA])));
                        boolean.CheckedState.SetFont(reader.GetAttribute(WORD_ATTRIBUTE_FONT, attributeDefaults[WORD_SCHEMA]));
                        break;
                    case "uncheckedState":
                        boolean.UncheckedState.SetFont(reader.GetAttribute(WORD_ATTRIBUTE_FONT, attributeDefaults[WORD_SCHEMA]));
                        boolean.UncheckedState.SetValue(SdtCheckBox.ParseCharValue(reader.GetAttribute(WORD_ATTRIBUTE_VAL, attributeDefaults[WORD_SCHEMA])));
                        break;
                    default:
                        break;
                }
            }
            // Advance after every node, as in the other loops, so a self-closing state element is
            // passed in one step.
            reader.Read();
            SkipToElement(reader);
        }
    }
}
