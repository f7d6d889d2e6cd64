/*
 * Updates an XML sheet document in place and writes it into an archive entry. WriteChildElements
 * scans a node's children for "SaveStrategy" entries, turns two child values into a cell address,
 * looks up the matching row record and hands it to WriteCell, which rewrites anchor, text, lock
 * state and style attributes. WriteStyledNode does similar work for drawing nodes, matching them
 * to workbook shapes by column and row. Every edit goes through the shared xmlDocument, and the
 * results are also tracked in savedRecords and extraRecords. SaveToPart serializes that document
 * into a named archive entry, and WriteRootElement and the Append/Add helpers build new nodes in
 * it.
 */
using System;
using System.IO;
using System.Xml;

internal partial class SheetXmlWriter6
{
    /// <summary>
    /// Returns true if any matching SaveStrategy entry lacked one of its two values or pointed at
    /// an address with no row record. Each entry that resolves is written through WriteCell and
    /// then added to savedRecords.
    /// </summary>
    private bool WriteChildElements(XmlNode RecordTableMutator)
    {
        // Holds the most recent earlier sibling with the first checked name. It is never reset
        // between entries, so a later SaveStrategy receives the same element, or null if none came
        // before it.
        XmlNode previousElement = null;
        bool isFound = false;

        XmlElement xmlElement;
        XmlAttribute xmlAttribute;
        string offsetBaseValue = null, offsetLengthValue = null;

        XmlNode dataParentNode = null;
        XmlNode childParentNode = null;

        XmlElement childElement = null;
        var CNAME = "name";

        XmlNodeList childNodes = RecordTableMutator.ChildNodes;

        for (int i = 0; i < childNodes.Count; i++)
        {

            if (childNodes[i] is XmlElement)
            {

                xmlElement = (XmlElement)childNodes[i];
                if (xmlElement.LocalName == "")
                {
                    previousElement = xmlElement;
                }
                if (xmlElement.LocalName == "SaveStrategy")
                {

                    if (xmlElement.Attributes.Count > 0)
                    {
                        // Entries without the expected name attribute value are skipped without
                        // setting the result flag.
                        xmlAttribute = XmlHelper2.FindAttributeByLocalName(xmlElement, CNAME);
                        if (xmlAttribute != null && xmlAttribute.Value == "")
                        {
                            // Reset for each entry so values from an earlier SaveStrategy cannot
                            // leak into this one.
                            offsetBaseValue = null;
                            offsetLengthValue = null;
                            childParentNode = null;
                            dataParentNode = null;

                            XmlNodeList childElements = xmlElement.ChildNodes;
                            for (int j = 0; j < childElements.Count; j++)
                            {
                                if (childElements[j] is XmlElement)
                                {
                                    childElement = (XmlElement)childElements[j];
                                    if (childElement.LocalName == "")
                                    {
                                        // offsetBaseValue and dataParentNode are set together, so
                                        // a non-null base value guarantees WriteCell receives a
                                        // non-null data node.
                                        offsetBaseValue = XmlHelper2.GetInnerText(childElement);
                                        dataParentNode = childElement;
                                    }
                                    else if (childElement.LocalName == "")
                                    {
                                        offsetLengthValue = XmlHelper2.GetInnerText(childElement);
                                    }
                                    else if (childElement.LocalName == "")
                                    {
                                        childParentNode = childElement;
                                    }
                                }
                            }

                            // Both values must be present and non-empty. Otherwise the entry is
                            // only flagged, and no exception is thrown.
                            if (offsetBaseValue != null && offsetLengthValue != null && offsetBaseValue.Length != 0 && offsetLengthValue.Length != 0)
                            {
                                int base_Signed = EnumTextConverter2.ParseInt(offsetBaseValue);
                                int length_Signed = EnumTextConverter2.ParseInt(offsetLengthValue);

                                // The two parsed integers are combined into the key used to index
                                // the workbook rows.
                                string format = FormatDetector.FormatCellAddress(base_Signed, length_Signed);

                                var ss = cellWriter.Workbook.Rows()[format];

                                // A null lookup result means no record exists at that address.
                                // This is reported through the return value, not as an error.
                                if (ss != null)
                                {
                                    this.WriteCell(RecordTableMutator, xmlElement, childParentNode, dataParentNode, previousElement, ss);
                                    savedRecords.Add(ss);
                                }
                                else
                                {
                                    isFound = true;
                                }
                            }
                            else
                            {
                                isFound = true;
                            }
                        }
                    }
                }

            }
        }
        return isFound;
    }

    /// <summary>
    /// Returns the attribute value of the first child element with the matched name. Later matches
    /// are ignored, and null is returned when no element child matches.
    /// </summary>
    private string ReadChildText(XmlNode A_0)
    {


        var childNodes = A_0.ChildNodes;
        for (int i = 0; i < childNodes.Count; i++)
        {
            if (childNodes[i] is XmlElement)
            {
                XmlElement element = (XmlElement)childNodes[i];
                if (element.LocalName == "")
                {

                    return EnumTextConverter2.GetAttributeValue(element, "");

                }
            }


        }
        return null;
    }

    /// <summary>
    /// Returns true only when the key is listed in Pictures.Outgoing but no shape has that column
    /// and row. Every other path, including a complete update, returns false.
    /// </summary>
    private bool WriteStyledNode(XmlNode A_0)
    {
        string nodeText = this.ReadChildText(A_0);
        // A null result from ReadChildText differs from the literal, so a node without that child
        // also stops here.
        if (nodeText != "")
        {
            return false;
        }

        string column = CellTokenMapper.UnescapeName(EnumTextConverter2.GetAttributeValue(A_0, ""));
        string row = CellTokenMapper.UnescapeName(EnumTextConverter2.GetAttributeValue(A_0, ""));
        string key = column + "" + row;
        if (!cellWriter.Workbook.Pictures.Outgoing.Contains(key))
        {
            return false;
        }

        DrawingObject shape = this.FindEntry(column, row);
        if (shape == null)
        {
            return true;
        }

        // Without the anchor child the method leaves before changing anything.
        XmlElement anchorElement = EnumTextConverter2.FindChildElement(A_0, "");
        if (anchorElement == null)
        {
            return false;
        }

        if (shape.Mode() == ShapeKind.Picture)
        {
            XmlElement pictureElement = EnumTextConverter2.FindChildElement(A_0, "");
            XmlAttribute partAttribute = XmlHelper2.FindAttributeByLocalName(pictureElement, "");
            // For pictures, the relationship attribute is set to the FormatIds entry indexed by
            // the shape's PartCount.
            partAttribute.Value = (string)cellWriter.ImageRelations.FormatIds[((PictureShape)shape).PartCount()];
        }

        XmlElement textElement = EnumTextConverter2.FindChildElement(anchorElement, "");
        XmlElement captionElement = EnumTextConverter2.FindChildElement(anchorElement, "");
        string anchor = this.BuildShapeAnchor(shape);
        // An existing attribute is overwritten and a new one is appended only when absent, so
        // repeated saves never duplicate it.
        XmlAttribute anchorAttribute = XmlHelper2.FindAttributeByLocalName((XmlElement)A_0, "");
        if (anchorAttribute != null)
        {
            anchorAttribute.Value = anchor;
        }
        else
        {
            this.AddAttribute((XmlElement)A_0, "", anchor);
        }

        string text = this.BuildTextRuns(shape);
        if (textElement != null)
        {
            XmlHelper2.SetInnerText(textElement, text);
        }

        // The caption is written, and the shape recorded in extraRecords, only when the shape has
        // a non-empty caption.
        if (captionElement != null && shape.Caption2() != null && shape.Caption2().Length > 0)
        {
            extraRecords.Add(shape);
            XmlHelper2.SetInnerText(captionElement, shape.Caption2());
        }
        return false;
    }

    /// <summary>
    /// Linear scan in the order Sorting returns, where the first match wins. Shapes with a null
    /// Offset are skipped.
    /// </summary>
    private DrawingObject FindEntry(string A_0, string A_1)
    {
        foreach (DrawingObject shape in cellWriter.Workbook.Sorting())
        {
            if (shape.Offset != null && shape.Offset.Name == A_0 && shape.Offset.SheetTitle == A_1)
            {
                return shape;
            }
        }
        return null;
    }

    /// <summary>
    /// A_0 receives the anchor and style, A_1 is the SaveStrategy element, A_2 is the existing text
    /// child or null, A_3 is the data child and A_4 is the earlier sibling element.
    /// </summary>
    private void WriteCell(XmlNode A_0, XmlNode A_1, XmlNode A_2, XmlNode A_3, XmlNode A_4, CellEntry2 A_5)
    {

        string cellAddress = this.BuildShapeAnchor(A_5.Body);
        XmlAttribute tableAttribute = XmlHelper2.FindAttributeByLocalName((XmlElement)A_0, "");
        if (tableAttribute != null)
        {
            tableAttribute.Value = cellAddress;
        }
        else
        {
            this.AddAttribute((XmlElement)A_0, "", cellAddress);
        }

        string text = this.BuildTextRuns(A_5.Body);
        if (A_2 == null)
        {
            // When no text child exists, one is created in A_3's namespace and inserted before A_3
            // inside A_1.
            A_2 = xmlDocument.CreateElement("", ((XmlElement)A_3).NamespaceURI);
            XmlHelper2.SetInnerText(A_2, text);
            XmlHelper2.InsertChildBefore(A_1, A_2, A_3);
        }
        else
        {
            XmlHelper2.SetInnerText(A_2, text);
        }

        if (A_4 != null)
        {
            // The state starts from one literal, and a second literal is appended when the record
            // is locked.
            string state = "";
            if (A_5.IsLocked)
            {
                state += "";
            }
            XmlAttribute dataAttribute = XmlHelper2.FindAttributeByLocalName((XmlElement)A_4, "");
            if (dataAttribute != null)
            {
                dataAttribute.Value = state;
            }
            else
            {
                this.AddAttribute((XmlElement)A_4, "", state);
            }
        }

        // The style step is optional. A missing image id or style child ends the method quietly,
        // after the anchor and text are already written.
        string styleName = cellWriter.ImageRelations.FindImageId(A_5.Body);
        if (styleName == null)
        {
            return;
        }
        XmlElement styleElement = EnumTextConverter2.FindChildElement(A_0, "");
        if (styleElement == null)
        {
            return;
        }
        XmlAttribute styleAttribute = XmlHelper2.FindAttributeByLocalName(styleElement, "");
        if (styleAttribute != null)
        {
            styleAttribute.Value = styleName;
        }
        else
        {
            this.AddAttribute(styleElement, "", styleName);
        }

    }

    /// <summary>
    /// The whole document is serialized to memory first so its size can be checked before the
    /// archive entry is opened.
    /// </summary>
    private void SaveToPart(ArchiveWriter A_0, string A_1)
    {
        MemoryStream memoryStream = new MemoryStream();

        xmlDocument.Save(memoryStream);

        // The limit is int.MaxValue bytes. Larger output raises DocumentSaveExceeds2GB instead of
        // being written.
        if (memoryStream.Length < 2147483647L)
        {

            ArchiveEntry oleEntry = A_0.ause(A_1);
            oleEntry.fja(DateTime.Now);

            // Save leaves the position at the end. Without rewinding, the first Read returns 0 and
            // nothing is copied.
            memoryStream.Position = 0;


            byte[] array = new byte[1024];


            int num = 0;


            // The copy uses 1024-byte chunks. Because the loop writes before testing, the final
            // zero-length read is also passed to Write once.
            do
            {
                num = memoryStream.Read(array, 0, array.Length);
                A_0.Write(array, 0, num);
            }
            while (num > 0);


            A_0.Flush();
        }
        else
        {
            throw new CriteriaException(StatusCode.DocumentSaveExceeds2GB, "");
        }
    }



    private void WriteRootElement()
    {
        // Appends the root to xmlDocument, which must not already have a document element, because
        // XmlDocument accepts only one.
        XmlElement xmlElement = xmlDocument.CreateElement("");
        xmlDocument.AppendChild(xmlElement);

        string CXMLNS = "xmlns";
        // Each of the three declarations is built from the same prefix, local name and namespace
        // strings and differs only in its value.
        XmlAttribute attribute = xmlDocument.CreateAttribute(CXMLNS, CXMLNS, CXMLNS);
        attribute.Value = apks;
        xmlElement.Attributes.Append(attribute);

        attribute = xmlDocument.CreateAttribute(CXMLNS, CXMLNS, CXMLNS);
        attribute.Value = attributeName;
        xmlElement.Attributes.Append(attribute);

        attribute = xmlDocument.CreateAttribute(CXMLNS, CXMLNS, CXMLNS);
        attribute.Value = XmlPrefix;
        xmlElement.Attributes.Append(attribute);
    }


    /// <summary>
    /// Create attribute for xmlElement.
    /// </summary>
    private void AddAttribute(XmlElement A_0, string A_1, string A_2)
    {
        // The attribute is created without a namespace. If A_0 already has an attribute with that
        // name, XmlAttributeCollection.Append replaces it.
        XmlAttribute newXmlAttribute = xmlDocument.CreateAttribute(A_1);
        newXmlAttribute.Value = A_2;
        A_0.Attributes.Append(newXmlAttribute);
    }

    private void AddQualifiedAttribute(XmlElement A_0, string A_1, string A_2, string A_3, string A_4)
    {
        XmlAttribute newXmlAttribute = xmlDocument.CreateAttribute(A_1, A_2, A_3);
        newXmlAttribute.Value = A_4;
        A_0.Attributes.Append(newXmlAttribute);
    }

    private XmlElement AppendQualifiedElement(XmlElement A_0, string A_1, string A_2, string A_3)
    {


        // The element is created from xmlDocument, so it belongs to the same document as A_0 and
        // can be appended directly.
        XmlElement newXmlElement = xmlDocument.CreateElement(A_1, A_2, A_3);
        A_0.AppendChild(newXmlElement);

        return newXmlElement;
    }
    private XmlElement AppendChildElement(XmlElement A_0, string A_1)
    {
        XmlElement newXmlElement = xmlDocument.CreateElement(A_1);
        A_0.AppendChild(newXmlElement);

        return newXmlElement;
    }
}
