/*
 * Reads the properties of a structured document tag from an XmlReader into an SDTProperties
 * object. ReadSdtPropertiesElement walks the child elements of the current element and compares
 * each local name with names produced by BookmarkStart.b. A match sets a flag or attribute value,
 * or creates a control-properties object and passes the reader to a helper that reads that child's
 * own children. Every reader method here follows the same pattern: advance to an element, return
 * at once if it is empty, otherwise loop until a node carrying the remembered local name or end of
 * file. Each helper stops on its element's end tag, and the caller's next Read moves past it.
 */
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class CharacterFormatReader : System.IDisposable {
    private void ReadSdtPropertiesElement(XmlReader reader, SDTProperties properties) {
        // The same key is passed to every BookmarkStart.b call in this method.
        int key = 17;
        // Skips whitespace and other non-element nodes, so the method can be entered before the
        // reader reaches the properties element.
        while (reader.NodeType != XmlNodeType.Element) {
            reader.Read();
            SkipWhitespace(reader);
        }
        // An empty element has no children and no end tag, so properties stay unchanged and the
        // caller's Read moves past it.
        if (reader.IsEmptyElement) {
            return;
        }
        // The loop below ends on the node that repeats this name, normally the closing tag.
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The EOF test stops the loop on input that ends before the closing tag.
        while (reader.LocalName != elementName && !reader.EOF) {
            // End tags of children, text and other non-element nodes are stepped over without any
            // change.
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string name = reader.LocalName;
            // Run formatting goes into the character format already held by properties, not into a
            // new object.
            if (name == BookmarkStart.b("", key)) {
                ReadRunProperties(reader, properties.CharacterFormat);
            }
            else if (name == BookmarkStart.b("", key)) {
                string id = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                if (!string.IsNullOrEmpty(id)) {
                    // NumberStyles.Integer accepts surrounding whitespace and a leading sign, so "
                    // -42 " becomes -42. Non-integer text makes decimal.Parse throw. A missing or
                    // empty attribute leaves Id unchanged.
                    properties.Id = decimal.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture);
                }
            }
            else if (name == BookmarkStart.b("", key)) {
                // Only the element's presence matters; its attributes are not read.
                properties.IsShowingPlaceHolder = true;
            }
            else if (name == BookmarkStart.b("", key)) {
                // GetAttribute returns null for a missing attribute, so Alias is overwritten with
                // null in that case.
                properties.Alias = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
            }
            else if (name == BookmarkStart.b("", key)) {
                properties.Tag = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
            }
            else if (name == BookmarkStart.b("", key)) {
                properties.Bibliograph = true;
            }
            else if (name == BookmarkStart.b("", key)) {
                // Each control-type branch replaces ControlProperties, so if several such children
                // appear, the last one read wins.
                SdtCitation citation = new SdtCitation();
                properties.ControlProperties = citation;
            }
            else if (name == BookmarkStart.b("", key)) {
                properties.IsTemporary = true;
            }
            else if (name == BookmarkStart.b("", key)) {
                properties.RepeatingSection = true;
            }
            else if (name == BookmarkStart.b("", key)) {
                properties.RepeatingSectionItem = true;
            }
            else if (name == BookmarkStart.b("", key)) {
                SdtFallbackProperties fallback = new SdtFallbackProperties();
                properties.ControlProperties = fallback;
            }
            else if (name == BookmarkStart.b("", key)) {
                SdtPicture picture = new SdtPicture();
                properties.ControlProperties = picture;
            }
            else if (name == BookmarkStart.b("", key)) {
                SdtText text = new SdtText(false);
                properties.ControlProperties = text;
                // The attribute is looked up only when the element has attributes; otherwise
                // IsMultiline keeps whatever the constructor set.
                if (reader.AttributeCount > 0) {
                    string multiline = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                    text.IsMultiline = IsTableOptionName(multiline);
                }
            }
            else if (name == BookmarkStart.b("", key)) {
                // Same handling as the previous branch, except that true is passed to the SdtText
                // constructor.
                SdtText richText = new SdtText(true);
                properties.ControlProperties = richText;
                if (reader.AttributeCount > 0) {
                    string multiline = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                    richText.IsMultiline = IsTableOptionName(multiline);
                }
            }
            else if (name == BookmarkStart.b("", key)) {
                SdtComboBox comboBox = new SdtComboBox();
                properties.ControlProperties = comboBox;
                // LastValue has to be read while the reader is still on the start element, before
                // ReadComboBoxProperties moves it into the children.
                comboBox.LastValue = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                ReadComboBoxProperties(reader, comboBox);
            }
            else if (name == BookmarkStart.b("", key)) {
                SdtDropDownList dropDownList = new SdtDropDownList();
                properties.ControlProperties = dropDownList;
                dropDownList.LastValue = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                ReadDropDownProperties(reader, dropDownList);
            }
            else if (name == BookmarkStart.b("", key)) {
                // Four recognised values map to OutputMode members; a missing or unrecognised
                // value leaves LockSettings unchanged.
                string lockValue = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                if (lockValue == BookmarkStart.b("", key)) {
                    properties.LockSettings = OutputMode.SdtContentLocked;
                }
                else if (lockValue == BookmarkStart.b("", key)) {
                    properties.LockSettings = OutputMode.Unlocked;
                }
                else if (lockValue == BookmarkStart.b("", key)) {
                    properties.LockSettings = OutputMode.ContentLocked;
                }
                else if (lockValue == BookmarkStart.b("", key)) {
                    properties.LockSettings = OutputMode.SdtLocked;
                }
            }
            else if (name == BookmarkStart.b("", key)) {
                SdtDate date = new SdtDate();
                properties.ControlProperties = date;
                string fullDate = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                // The attribute text goes through SdtDate.aizf into date.aizg before the child
                // elements are read, while the reader is still on the start element.
                date.aizg(SdtDate.aizf(fullDate));
                ReadDateProperties(reader, date);
            }
            else if (name == BookmarkStart.b("", key)) {
                string firstValue = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                string secondValue = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                string thirdValue = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                CustomXmlBinding binding = null;
                // A binding is built only if at least one of the three attributes is non-empty.
                // Otherwise DataBinding is set to null, which clears any binding set earlier. The
                // constructor takes the attributes in the order third, first, second.
                if (!string.IsNullOrEmpty(thirdValue) || !string.IsNullOrEmpty(firstValue) || !string.IsNullOrEmpty(secondValue)) {
                    binding = new CustomXmlBinding(thirdValue, firstValue, secondValue);
                }
                properties.DataBinding = binding;
            }
            else if (name == BookmarkStart.b("", key)) {
                SdtCheckBox checkBox = new SdtCheckBox();
                properties.ControlProperties = checkBox;
                ReadCheckBoxProperties(reader, checkBox);
            }
            else if (name == BookmarkStart.b("", key)) {
                // The variable is declared as SdtDocPart, so the call below binds at compile time
                // to the SdtDocPart overload of ReadSdtControl, not the SDTProperties one.
                SdtDocPart docPartObject = new SdtDocPartObj();
                properties.ControlProperties = docPartObject;
                ReadSdtControl(reader, docPartObject);
            }
            else if (name == BookmarkStart.b("", key)) {
                SdtDocPart gallery = new SdtBuildingBlockGallery();
                properties.ControlProperties = gallery;
                ReadBuildingBlockGallery(reader, gallery);
            }
            else if (name == BookmarkStart.b("", key)) {
                SdtGroupProperties group = new SdtGroupProperties();
                properties.ControlProperties = group;
            }
            else if (name == BookmarkStart.b("", key)) {
                // This call uses the SDTProperties overload, which fills properties.DocPart.
                ReadSdtControl(reader, properties);
            }
            // Moves off the current child's start tag, or off its end tag when a helper stopped
            // there. Children whose branch reads nothing further have their descendants visited by
            // this same loop.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Gallery elements are parsed exactly like other doc-part elements.
    /// </summary>
    private void ReadBuildingBlockGallery(XmlReader reader, SdtDocPart docPart) {
        ReadDocPartElement(reader, docPart);
    }

    /// <summary>
    /// Reads only the DocPart attribute from matching child elements of the current element. A
    /// missing or empty attribute leaves DocPart unchanged, and if several children match, the last
    /// non-empty value wins.
    /// </summary>
    private void ReadSdtControl(XmlReader reader, SDTProperties properties) {
        int key = 6;
        while (reader.NodeType != XmlNodeType.Element) {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement) {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != elementName && !reader.EOF) {
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            if (reader.LocalName == BookmarkStart.b("", key)) {
                string docPart = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                if (!string.IsNullOrEmpty(docPart)) {
                    properties.DocPart = docPart;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Fills a doc-part control from the children of the current element. IsUnique is set by a
    /// child's presence alone. BuildingBlockType and BuildingBlockCategory are copied from
    /// attributes and become null when those attributes are absent.
    /// </summary>
    private void ReadDocPartElement(XmlReader reader, SdtDocPart docPart) {
        int key = 11;
        while (reader.NodeType != XmlNodeType.Element) {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement) {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != elementName && !reader.EOF) {
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name == BookmarkStart.b("", key)) {
                docPart.IsUnique = true;
            }
            else if (name == BookmarkStart.b("", key)) {
                docPart.BuildingBlockType = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
            }
            else if (name == BookmarkStart.b("", key)) {
                docPart.BuildingBlockCategory = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// This overload is chosen when the argument's static type is SdtDocPart, and it reads the same
    /// child elements as ReadDocPartElement.
    /// </summary>
    private void ReadSdtControl(XmlReader reader, SdtDocPart docPart) {
        ReadDocPartElement(reader, docPart);
    }
}
