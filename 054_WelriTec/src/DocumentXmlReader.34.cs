/*
 * Fills an SDTProperties object from the properties element of a WordprocessingML structured
 * document tag read through an XmlReader. ReadSdtProperties moves to that element, remembers its
 * local name and walks forward until a node with the same name appears. Along the way it
 * dispatches each child element through a name-to-index table built on first use and stored in
 * LookupTables. Simple children set flags, the content type, the lock mode or a data binding.
 * Control children create a control-properties object and hand the reader to a dedicated reader,
 * and docPartObj and docPartList share ReadDocPartProperties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlReader : IDisposable
{
    private void ReadSdtProperties(XmlReader xmlReader, SDTProperties sdtProperty)
    {
        string wordNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        // Attribute name that holds the value of most single-value children, such as id, alias,
        // tag and lock.
        string b = "val";

        // The reader may arrive on whitespace or other non-element nodes, so it is advanced until
        // it sits on the properties element itself.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        // A self-closing properties element has no children and no end tag for the loop below to
        // stop on, so nothing is set.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        // The container's name is the loop's stop marker: the walk ends at the first node whose
        // local name matches, normally the closing tag.
        string text = xmlReader.LocalName;
        xmlReader.Read();
        this.SkipWhitespace(xmlReader);

        while (xmlReader.LocalName != text)
        {
            // End tags of children, text and whitespace carry nothing to read and are passed over
            // one node at a time.
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Read();
                continue;
            }

            string @is = xmlReader.LocalName;
            if (@is != null)
            {
                // The table is built only when it is missing and is then kept in LookupTables, so
                // later calls reuse it.
                if (LookupTables.SdtPropertyNames == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(20)
                    {
                        { "rPr", 0 },
                        { "id", 1 },
                        { "showingPlcHdr", 2 },
                        { "alias", 3 },
                        { "tag", 4 },
                        { "bibliography", 5 },
                        { "citation", 6 },
                        { "temporary", 7 },
                        { "equation", 8 },
                        { "picture", 9 },
                        { "text", 10 },
                        { "richText", 11 },
                        { "comboBox", 12 },
                        { "dropDownList", 13 },
                        { "lock", 14 },
                        { "date", 15 },
                        { "dataBinding", 16 },
                        { "checkbox", 17 },
                        { "docPartObj", 18 },
                        { "docPartList", 19 }
                    };
                    LookupTables.SdtPropertyNames = dictionary;
                }

                int num;
                // Names missing from the table leave sdtProperty unchanged, and the reader simply
                // moves to the next node.
                if (LookupTables.SdtPropertyNames.TryGetValue(@is, out num))
                {
                    switch (num)
                    {
                        case 0:
                            this.ReadRunProperties(xmlReader, sdtProperty.CharacterFormat);
                            break;
                        case 1:
                            string str = xmlReader.GetAttribute(b, wordNamespace);
                            if (!string.IsNullOrEmpty(str))
                            {
                                // Parsed with integer style and invariant culture, so "-42" gives
                                // -42m whatever the thread culture is. A non-numeric value throws
                                // FormatException, while a missing or empty attribute leaves Id
                                // unchanged.
                                sdtProperty.Id = decimal.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            }
                            break;
                        case 2:
                            // Only the presence of this element is used; its val attribute is not
                            // read. The same holds for bibliography, citation and temporary.
                            sdtProperty.IsShowingPlaceHolder = true;
                            break;
                        case 3:
                            sdtProperty.Alias = xmlReader.GetAttribute(b, wordNamespace);
                            break;
                        case 4:
                            sdtProperty.Tag = xmlReader.GetAttribute(b, wordNamespace);
                            break;
                        case 5:
                            sdtProperty.Bibliograph = true;
                            break;
                        case 6:
                            sdtProperty.Citation = true;
                            break;
                        case 7:
                            sdtProperty.IsTemporary = true;
                            break;
                        case 8:
                            // Each of these four type elements assigns SDTType, so if more than
                            // one is present the last one read wins.
                            sdtProperty.SDTType = SdtType.Equation;
                            break;
                        case 9:
                            sdtProperty.SDTType = SdtType.Picture;
                            break;
                        case 10:
                            sdtProperty.SDTType = SdtType.Text;
                            break;
                        case 11:
                            sdtProperty.SDTType = SdtType.RichText;
                            break;
                        case 12:
                            // Attributes are read while the reader is still on the comboBox
                            // element, before ReadComboBox moves it on. ControlProperties is
                            // replaced by whichever control element comes last.
                            SdtComboBox sdtComboBox = new SdtComboBox();
                            sdtProperty.ControlProperties = sdtComboBox;
                            sdtComboBox.LastValue = xmlReader.GetAttribute("lastValue", wordNamespace);
                            this.ReadComboBox(xmlReader, sdtComboBox);
                            break;
                        case 13:
                            SdtDropDownList property2 = new SdtDropDownList();
                            sdtProperty.ControlProperties = property2;
                            property2.LastValue = xmlReader.GetAttribute("lastValue", wordNamespace);
                            this.ReadDropDownList(xmlReader, property2);
                            break;
                        case 14:
                            string s = xmlReader.GetAttribute(b, wordNamespace);
                            // A missing attribute or any value other than these four leaves
                            // LockSettings as it was.
                            if (s != null)
                            {
                                if (s == "sdtLocked")
                                {
                                    sdtProperty.LockSettings = LockSettingsType.SDTLocked;
                                }
                                else if (s == "sdtContentLocked")
                                {
                                    sdtProperty.LockSettings = LockSettingsType.SDTContentLocked;
                                }
                                else if (s == "contentLocked")
                                {
                                    sdtProperty.LockSettings = LockSettingsType.ContentLocked;
                                }
                                else if (s == "unlocked")
                                {
                                    sdtProperty.LockSettings = LockSettingsType.UnLocked;
                                }
                            }
                            break;
                        case 15:
                            SdtDate sdtDate = new SdtDate();
                            sdtProperty.ControlProperties = sdtDate;
                            // fullDate is read before ReadDate advances the reader past the date
                            // element.
                            string attribute = xmlReader.GetAttribute("fullDate", wordNamespace);
                            sdtDate.FullDate = SdtDate.ParseFullDate(attribute);
                            this.ReadDate(xmlReader, sdtDate);
                            break;
                        case 16:
                            string dataBindMapping = xmlReader.GetAttribute("storeItemID", wordNamespace);
                            string dataBindXpath = xmlReader.GetAttribute("xpath", wordNamespace);
                            string dataBindPrefixMappings = xmlReader.GetAttribute("prefixMappings", wordNamespace);
                            // A binding is created only when both storeItemID and xpath are
                            // non-empty. prefixMappings is optional and, when present, selects the
                            // three-argument constructor.
                            if (!string.IsNullOrEmpty(dataBindMapping) && !string.IsNullOrEmpty(dataBindXpath))
                            {
                                XmlDataBinding dataBinding;
                                if (!string.IsNullOrEmpty(dataBindPrefixMappings))
                                {
                                    dataBinding = new XmlDataBinding(dataBindPrefixMappings, dataBindMapping, dataBindXpath);
                                }
                                else
                                {
                                    dataBinding = new XmlDataBinding(dataBindMapping, dataBindXpath);
                                }
                                sdtProperty.DataBinding = dataBinding;
                            }
                            break;
                        case 17:
                            SdtCheckBox property3 = new SdtCheckBox();
                            sdtProperty.ControlProperties = property3;
                            this.ReadCheckBox(xmlReader, property3);
                            break;
                        case 18:
                            // docPartObj and docPartList differ here only in the object type
                            // created; both are filled by ReadDocPartProperties.
                            SdtDocPart docPartObj = new SdtDocPartObj();
                            sdtProperty.ControlProperties = docPartObj;
                            this.ReadDocPartElement(xmlReader, docPartObj);
                            break;
                        case 19:
                            SdtDocPart gallery = new SdtBuildingBlockGallery();
                            sdtProperty.ControlProperties = gallery;
                            this.ReadBuildingBlockGallery(xmlReader, gallery);
                            break;
                    }
                }
            }

            // Moves one node past the element just handled. After a nested reader has run, the
            // next node depends on where that reader left the XmlReader.
            xmlReader.Read();
        }
    }

    /// <summary>
    /// Fills a building-block gallery through the shared doc-part reader; the gallery element has
    /// the same children as docPartObj.
    /// </summary>
    private void ReadBuildingBlockGallery(XmlReader xmlReader, SdtDocPart docPart)
    {
        this.ReadDocPartProperties(xmlReader, docPart);
    }

    /// <summary>
    /// Uses the same scan as ReadSdtProperties: it advances to an element, returns if that element
    /// is self-closing, then walks nodes until one has the container's local name. Children other
    /// than the three checked below are ignored.
    /// </summary>
    private void ReadDocPartProperties(XmlReader xmlReader, SdtDocPart docPart)
    {
        string wordNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        string text = xmlReader.LocalName;
        xmlReader.Read();
        this.SkipWhitespace(xmlReader);

        while (xmlReader.LocalName != text)
        {
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Read();
                continue;
            }

            string name = xmlReader.LocalName;
            if (name != null)
            {
                // docPartUnique is a presence flag, while gallery and category copy their val
                // attribute. GetAttribute returns null when the attribute is absent, so the
                // property becomes null.
                if (name == "docPartUnique")
                {
                    docPart.IsUnique = true;
                }
                else if (name == "docPartGallery")
                {
                    docPart.BuildingBlockType = xmlReader.GetAttribute("val", wordNamespace);
                }
                else if (name == "docPartCategory")
                {
                    docPart.BuildingBlockCategory = xmlReader.GetAttribute("val", wordNamespace);
                }
            }

            xmlReader.Read();
        }
    }

    /// <summary>
    /// Fills a docPartObj through the same reader as the gallery, since both elements have the same
    /// children.
    /// </summary>
    private void ReadDocPartElement(XmlReader xmlReader, SdtDocPart docPart)
    {
        this.ReadDocPartProperties(xmlReader, docPart);
    }
}
