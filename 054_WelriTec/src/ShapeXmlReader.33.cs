/*
 * Reads the property block of a structured document tag from an XmlReader into an SDTProperties
 * object. ReadSdtProperties walks the block's child elements and maps each local name to an index
 * through a table kept in AlignmentLookup.SdtPropertyIndices, which is built on first use. Each
 * index sets a flag or a scalar, picks an SdtType, or creates a control-properties object and
 * passes the reader to a further method that consumes that child's content. The document-part
 * children go through ReadDocPartObject or ReadDocPartGallery. Both forward to
 * ReadDocPartProperties, which uses the same scan-to-closing-name loop. Each loop returns with the
 * reader on the node that ends its block, so the caller's next Read steps past it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec.Documents;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Precondition: the reader sits on the property element or on non-element nodes before it. On
    /// return it sits on the first later node whose local name equals the opening element's name,
    /// which is normally the closing tag. For a self-closing element it stays on that element.
    /// </summary>
    private void ReadSdtProperties(XmlReader reader, SDTProperties properties)
    {
        // Steps over whitespace, declarations and other non-element nodes so that LocalName and
        // IsEmptyElement below refer to the property element itself.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // A self-closing element has no children and no end tag, so the closing-name loop below
        // would have nothing to stop on.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The name is kept because the loop's only exit is reaching a node with this local name. A
        // nested descendant with the same local name would also end the loop.
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != elementName)
        {
            // Text, whitespace and the end tags of children are stepped over one node at a time.
            // Only start elements are dispatched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            if (localName != null)
            {
                // The table is built once and stored through AlignmentLookup, so every later call,
                // including those for other tags, reuses the same instance.
                if (AlignmentLookup.SdtPropertyIndices == null)
                {
                    // The capacity of 20 matches the twenty entries added below. Their values 0
                    // through 19 correspond one-to-one with the switch cases.
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(20);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 0);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 1);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 2);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 3);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 4);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 5);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 6);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 7);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 8);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 9);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 10);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 11);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 12);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 13);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 14);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 15);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 16);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 17);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 18);
                    dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), 19);
                    AlignmentLookup.SdtPropertyIndices = dictionary;
                }

                int index;
                // An element whose name is not in the table is ignored. Its own children are then
                // reached and tested one by one by the outer loop, because nothing skips its
                // subtree.
                if (AlignmentLookup.SdtPropertyIndices.TryGetValue(localName, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // Character formatting for the tag is read by a separate method into
                            // the CharacterFormat that the properties object already holds.
                            ReadCharacterFormat2(reader, properties.CharacterFormat);
                            break;
                        case 1:
                        {
                            // The id is stored only when the attribute is present and non-empty;
                            // otherwise Id keeps its earlier value. NumberStyles.Integer allows
                            // surrounding whitespace and a leading sign, so " -42 " gives -42.
                            // Text that is not an integer makes decimal.Parse throw
                            // FormatException, which ends the whole read.
                            string idText = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            if (!string.IsNullOrEmpty(idText))
                            {
                                properties.Id = decimal.Parse(idText, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                        case 2:
                            // Cases 2 and 5 to 7 react only to the element being present. Its
                            // attributes are not read, so the flag becomes true whatever they
                            // hold.
                            properties.IsShowingPlaceHolder = true;
                            break;
                        case 3:
                            // Alias and Tag come straight from an attribute and become null when
                            // that attribute is absent.
                            properties.Alias = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            break;
                        case 4:
                            properties.Tag = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            break;
                        case 5:
                            properties.Bibliograph = true;
                            break;
                        case 6:
                            properties.Citation = true;
                            break;
                        case 7:
                            properties.IsTemporary = true;
                            break;
                        case 8:
                            // Cases 8 to 11 set only the tag type. If several of these elements
                            // appear, the last one decides.
                            properties.SDTType = SdtType.Equation;
                            break;
                        case 9:
                            properties.SDTType = SdtType.Picture;
                            break;
                        case 10:
                            properties.SDTType = SdtType.Text;
                            break;
                        case 11:
                            properties.SDTType = SdtType.RichText;
                            break;
                        case 12:
                        {
                            // The control object is attached before its content is read. Any later
                            // control element replaces it, so only one ControlProperties survives.
                            SdtComboBox sdtComboBox = new SdtComboBox();
                            properties.ControlProperties = sdtComboBox;
                            // LastValue is taken from the start element before
                            // ReadControlProperties moves the reader into the children.
                            sdtComboBox.LastValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            ReadControlProperties(reader, sdtComboBox);
                            break;
                        }
                        case 13:
                        {
                            SdtDropDownList sdtDropDownList = new SdtDropDownList();
                            properties.ControlProperties = sdtDropDownList;
                            sdtDropDownList.LastValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            ReadControlProperties(reader, sdtDropDownList);
                            break;
                        }
                        case 14:
                        {
                            // Four recognised strings map to four lock settings. An absent
                            // attribute or any other value leaves LockSettings unchanged.
                            string lockValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            if (lockValue != null)
                            {
                                if (lockValue == Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2))
                                {
                                    properties.LockSettings = LockSettingsType.SDTLocked;
                                }
                                else if (lockValue == Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2))
                                {
                                    properties.LockSettings = LockSettingsType.SDTContentLocked;
                                }
                                else if (lockValue == Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2))
                                {
                                    properties.LockSettings = LockSettingsType.ContentLocked;
                                }
                                else if (lockValue == Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2))
                                {
                                    properties.LockSettings = LockSettingsType.UnLocked;
                                }
                            }
                            break;
                        }
                        case 15:
                        {
                            SdtDate sdtDate = new SdtDate();
                            properties.ControlProperties = sdtDate;
                            string strDate = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            // strDate is null when the attribute is missing, and that value is
                            // passed to SdtDate.ParseDate as is.
                            sdtDate.FullDate = SdtDate.ParseDate(strDate);
                            ReadControlProperties(reader, sdtDate);
                            break;
                        }
                        case 16:
                        {
                            string firstAttribute = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            string secondAttribute = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            string thirdAttribute = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 2));
                            // A binding is built only when the first two attributes are both
                            // non-empty. When the third is also present, the three-argument
                            // constructor gets it first: values (a, b, c) give new
                            // StyleAttributes(c, a, b). Without it, new StyleAttributes(a, b) is
                            // used.
                            if (!string.IsNullOrEmpty(firstAttribute) && !string.IsNullOrEmpty(secondAttribute))
                            {
                                StyleAttributes dataBinding;
                                if (!string.IsNullOrEmpty(thirdAttribute))
                                {
                                    dataBinding = new StyleAttributes(thirdAttribute, firstAttribute, secondAttribute);
                                }
                                else
                                {
                                    dataBinding = new StyleAttributes(firstAttribute, secondAttribute);
                                }
                                properties.DataBinding = dataBinding;
                            }
                            break;
                        }
                        case 17:
                        {
                            SdtCheckBox sdtCheckBox = new SdtCheckBox();
                            properties.ControlProperties = sdtCheckBox;
                            ReadControlProperties(reader, sdtCheckBox);
                            break;
                        }
                        case 18:
                        {
                            // The concrete object is an SdtDocPartObj held through its SdtDocPart
                            // type. Its fields are filled by the shared document-part reader.
                            SdtDocPart sdtDocPart = new SdtDocPartObj();
                            properties.ControlProperties = sdtDocPart;
                            ReadDocPartObject(reader, sdtDocPart);
                            break;
                        }
                        case 19:
                        {
                            SdtDocPart sdtBuildingBlockGallery = new SdtBuildingBlockGallery();
                            properties.ControlProperties = sdtBuildingBlockGallery;
                            ReadDocPartGallery(reader, sdtBuildingBlockGallery);
                            break;
                        }
                    }
                }
            }
            // Advances one node after every dispatched element. When a sub-reader has consumed the
            // child's content, this step moves past the node where that reader stopped.
            reader.Read();
        }
    }

    /// <summary>
    /// Gallery and object parts share one reader. Only the concrete type created by the caller
    /// differs.
    /// </summary>
    private void ReadDocPartGallery(XmlReader reader, SdtDocPart docPart)
    {
        ReadDocPartProperties(reader, docPart);
    }

    /// <summary>
    /// Uses the same pattern as ReadSdtProperties: it skips to the first element, returns at once
    /// on a self-closing element, and otherwise scans until the opening element's local name comes
    /// back. It fills uniqueness, building-block type and category. Names it does not recognise are
    /// passed over.
    /// </summary>
    private void ReadDocPartProperties(XmlReader reader, SdtDocPart docPart)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            if (localName != null)
            {
                // Presence alone sets IsUnique; no attribute is consulted.
                if (localName == Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 9))
                {
                    docPart.IsUnique = true;
                }
                else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 9))
                {
                    // The type and the category each come from an attribute on their own element
                    // and become null when that attribute is missing.
                    docPart.BuildingBlockType = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 9), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 9));
                }
                else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 9))
                {
                    docPart.BuildingBlockCategory = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 9), Spire.CompoundFile.Doc.ClipboardData.b("昀昁紙紛絽緷緱縬縲縪總", 9));
                }
            }
            // Every node, matched or not, is followed by one Read. This keeps the loop advancing
            // until the closing name is reached.
            reader.Read();
        }
    }

    /// <summary>
    /// Takes the reader at or before the document-part element and leaves it on that element's
    /// closing tag, or on the element itself when it is self-closing.
    /// </summary>
    private void ReadDocPartObject(XmlReader reader, SdtDocPart docPart)
    {
        ReadDocPartProperties(reader, docPart);
    }
}
