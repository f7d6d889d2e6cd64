/*
 * Reads a picture shape from worksheet drawing XML into an ExcelPicture and adds it to the
 * worksheet's shape collection. ReadShape sends child elements to ReadShapeElement,
 * ReadBitmapProperties and ReadShapeProperties, and ReadBitmapProperties passes blipData to
 * ReadPictureBlip and cropOffsets to ReadCropOffsets. ReadPictureBlip resolves the embed relation
 * to a zip entry, loads the image and links it to the workbook's picture store. It also records
 * the relation id in blipIds and the entry name in formulaPictures, then buffers the blip's child
 * nodes and scans that copy for extensionList. Except for ReadBlipProperties, each reader method
 * expects the reader on its start element and leaves it past the matching end tag, so the calling
 * loops can go on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Stream = System.IO.Stream;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Xml;
using System.IO;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    #region Methods

    #region Shapes Read

    /// <summary>
    /// Builds a Rectangle from the child elements left, width, top, height, leftScaled and
    /// topScaled, and throws on any other child element. Scaled values are doubles multiplied by
    /// 1000 and truncated, so "1.2345" gives 1234. If both left and leftScaled appear, the later
    /// one wins because each assignment overwrites X.
    /// </summary>
    private Rectangle ReadBounds(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        Rectangle bounds = new Rectangle();
        reader.Read();

        // ReadElementContentAsString moves past each child element, so the loop needs no explicit
        // advance for elements and stops at the bounds element's own end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            string value = reader.ReadElementContentAsString();

            switch (localName)
            {
                case "left":
                    bounds.X = XmlConvert.ToInt32(value);
                    break;
                case "width":
                    bounds.Width = XmlConvert.ToInt32(value);
                    break;
                case "top":
                    bounds.Y = XmlConvert.ToInt32(value);
                    break;
                case "height":
                    bounds.Height = XmlConvert.ToInt32(value);
                    break;
                case "leftScaled":
                    bounds.X = (int)(XmlConvert.ToDouble(value) * 1000d);
                    break;
                case "topScaled":
                    bounds.Y = (int)(XmlConvert.ToDouble(value) * 1000d);
                    break;
                default:
                    throw new XmlException("Unexpected xml tag.");
            }
        }
        // Consumes the closing tag so the caller sees the next sibling.
        reader.Read();

        return bounds;
    }

    private XlsShape ReadShape(XmlReader reader, XlsWorksheetBase worksheet, string drawingsPath, List<string> blipIds, Dictionary<string, object> formulaPictures)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (blipIds == null)
            throw new ArgumentNullException("blipIds");

        // Only pictureShape elements are accepted, so the shape can be created as a picture before
        // any child is read.
        if (reader.LocalName != "pictureShape")
            throw new XmlException("Unexpected xml tag.");

        // Now we can create shape object, we know the type.
        XlsBitmapShape picture = new ExcelPicture((ExcelObjectFactory)worksheet.AppImplementation, worksheet.InnerShapes);

        WorksheetPartWriter partWriter = worksheet.DataHolder;
        RelationsCollection relations = partWriter.GetShapeRelations();
        WorkbookDataHolder dataHolder = partWriter.GetContext();

        // The macro attribute is optional. MoveToElement returns to the element so that the
        // following Read enters the children instead of moving on from the attribute.
        if (reader.MoveToAttribute(Macro))
        {
            picture.Macro = reader.Value;
            reader.MoveToElement();
        }
        reader.Read();

        // Unknown children are skipped here, while ReadBounds and ReadBitmapProperties throw on
        // them.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;

            if (localName == OfficeArt.cNvPr)
            {
                ReadShapeElement(reader, picture, relations, drawingsPath, dataHolder, blipIds, formulaPictures);
            }
            else if (localName == OfficeArt.controlProps)
            {
                ReadBitmapProperties(reader, picture, relations, drawingsPath, dataHolder, blipIds, formulaPictures);
            }
            else if (localName == OfficeArtMacro.ShapeOfficeArt)
            {
                ReadShapeProperties(reader, picture);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();

        // The explicit Add runs only after every child has been read, so an exception thrown by a
        // child reader stops before this call.
        worksheet.InnerShapes.Add(picture);

        return picture;
    }

    private void ReadShapeProperties(XmlReader reader, XlsShape shape)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (shape == null)
            throw new ArgumentNullException("shape");

        if (reader.LocalName != OfficeArtMacro.ShapeOfficeArt)
            throw new XmlException("Unexpected xml tag.");

        // Only bitmap shapes keep the raw properties. For any other shape type the element is
        // skipped and its content is dropped.
        XlsBitmapShape bitmapShape = shape as XlsBitmapShape;
        if (bitmapShape == null)
        {
            reader.Skip();
            return;
        }

        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriterWithouNamespaces(stream, Encoding.UTF8);
        // WriteNode copies the whole element with its descendants and moves the reader past it, so
        // no trailing Read is needed. The stream is left at the end of the written data and is not
        // rewound, unlike BlipSubNodesStream.
        writer.WriteNode(reader, false);
        writer.Flush();
        bitmapShape.ShapePropertiesStream = stream;
    }

    private void ReadBitmapProperties(XmlReader reader, XlsBitmapShape picture, RelationsCollection relations, string drawingsPath, WorkbookDataHolder dataHolder, List<string> blipIds, Dictionary<string, object> formulaPictures)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (picture == null)
            throw new ArgumentNullException("picture");

        if (blipIds == null)
            throw new ArgumentNullException("blipIds");

        if (reader.LocalName != OfficeArt.controlProps)
            throw new XmlException("Unexpected xml tag.");

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            // blipData and cropOffsets are parsed, stretchFill and tileFill are accepted but
            // skipped, and any other child element throws.
            switch (reader.LocalName)
            {
                case "blipData":
                    ReadPictureBlip(reader, picture, relations, drawingsPath, dataHolder, blipIds, formulaPictures);
                    break;
                case "cropOffsets":
                    ReadCropOffsets(reader, picture);
                    break;
                case "stretchFill":
                case "tileFill":
                    reader.Skip();
                    break;
                default:
                    throw new XmlException("Unexpected xml tag.");
            }
        }
        reader.Read();
    }

    private void ReadPictureBlip(XmlReader reader, XlsBitmapShape picture, RelationsCollection relations, string drawingsPath, WorkbookDataHolder dataHolder, List<string> blipIds, Dictionary<string, object> formulaPictures)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (picture == null)
            throw new ArgumentNullException("picture");

        if (relations == null)
            throw new ArgumentNullException("relations");

        if (drawingsPath == null)
            throw new ArgumentNullException("drawingsPath");

        if (dataHolder == null)
            throw new ArgumentNullException("dataHolder");

        if (blipIds == null)
            throw new ArgumentNullException("blipIds");

        // The relation id comes from the embed attribute in RelationNamespace. It is added to
        // blipIds before the null check, so an unknown id is still recorded when the exception is
        // thrown.
        if (reader.MoveToAttribute(OfficeArt.embed, RelationNamespace))
        {
            string relationId = reader.Value;
            NamedFlag relation = relations[relationId];
            blipIds.Add(relationId);

            if (relation == null)
                throw new XmlException("Cannot find required relation.");

            ZipEntry entry = dataHolder.ResolveEntry(relation, drawingsPath);
            // When no entry resolves, the picture gets no image and nothing is linked, but reading
            // of the blip's children still goes on.
            if (entry != null)
            {
                Image image = dataHolder.ReadImage(entry.Name);
                picture.Picture = image;
                picture.RelationId = relationId;
                XlsWorkbook workbook = (XlsWorkbook)picture.Workbook;
                // BlipId counts from 1 while the Pictures list counts from 0, so BlipId 3 selects
                // index 2.
                BlipStoreEntry blipEntry = workbook.ShapesData.Pictures[(int)picture.BlipId - 1];
                blipEntry.LinkPath(entry.Name);
                // Only the key is used to record the entry name; the stored value is null.
                formulaPictures[entry.Name] = null;
            }
        }
        // Returns from the attribute to the element so that IsEmptyElement and Read apply to the
        // blip element itself.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        // An element written with start and end tags but no children ends up here, and Skip moves
        // past the end tag.
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            reader.Skip();
            return;
        }

        // The children are copied under a new blipFill wrapper so the buffer holds one element.
        // WriteNode advances the reader on each call, so the loop stops at the blip's own end tag.
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriterWithouNamespaces(stream, Encoding.UTF8);
        writer.WriteStartElement(OfficeArt.blipFill);
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            writer.WriteNode(reader, false);
        }
        writer.WriteEndElement();
        writer.Flush();

        picture.BlipSubNodesStream = stream;
        // Rewinds the stream so it can be read again right below.
        picture.BlipSubNodesStream.Position = 0;

        XmlReader subNodesReader = UtilityMethods.CreateXmlReaderWithoutNamespaces(picture.BlipSubNodesStream);
        subNodesReader.Read();
        // Walks the copied nodes one Read at a time until the first end tag and hands each
        // extensionList element to ReadBlipProperties.
        while (subNodesReader.NodeType != XmlNodeType.EndElement)
        {
            if (subNodesReader.NodeType == XmlNodeType.Element && subNodesReader.LocalName == "extensionList")
            {
                ReadBlipProperties(subNodesReader, picture);
            }
            subNodesReader.Read();
        }

        // The reader is on the blip's end tag here, and Skip moves past it.
        reader.Skip();
    }

    /// <summary>
    /// Handles pictureContent and pictureElement children and ignores every other node. It advances
    /// with Read after each node and stops on the first end tag without consuming it, so the
    /// caller's next Read moves on.
    /// </summary>
    private void ReadBlipProperties(XmlReader reader, XlsBitmapShape picture)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (picture == null)
            throw new ArgumentNullException("picture");

        if (reader.LocalName != "extensionList")
            throw new XmlException("Unexpected xml tag.");

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;

                if (localName == "pictureContent")
                {
                    ReadPictureContent(reader, picture);
                }
                else if (localName == "pictureElement")
                {
                    ReadPictureElement(reader, picture);
                }
            }
            reader.Read();
        }
    }

    #endregion Shapes Read

    #endregion Methods
}
