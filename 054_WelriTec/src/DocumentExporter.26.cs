/*
 * Writes a text box's fill and a list of points as XML during export. WriteBackground picks what
 * to emit from the fill type and opacity: a pattern fill, a picture or texture reference, a
 * gradient, or nothing. WritePatternFill loads the pattern image, registers it under a key, and
 * passes the pattern XML through RewriteXml. RewriteXml copies that XML node by node and uses
 * CopyAttributes to put the key into certain attributes. TakeNextId hands out sequential ids from
 * the HashTableSize counter.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Writes one container element with an attribute chosen by isOpen, then one child element per
    /// point with its X and Y as attribute strings; an empty array yields the container and its
    /// attribute only.
    /// </summary>
    private void WriteItems(CoordinatePair[] points, bool isOpen)
    {
        writer.WriteStartElement(
            BookmarkStart.b("fr{0}", 18),
            namespaceMap[BookmarkStart.b("fr{0}", 18)]);
        if (isOpen == true)
        {
            writer.WriteAttributeString(
                BookmarkStart.b("fr{0}", 18),
                BookmarkStart.b("fr{0}", 18));
        }
        else
        {
            writer.WriteAttributeString(
                BookmarkStart.b("fr{0}", 18),
                BookmarkStart.b("fr{0}", 18));
        }

        // Each child is closed before the next one opens, so the points become siblings in array
        // order.
        for (int i = 0; i < points.Length; i++)
        {
            writer.WriteStartElement(
                BookmarkStart.b("fr{0}", 18),
                namespaceMap[BookmarkStart.b("fr{0}", 18)]);
            writer.WriteAttributeString(
                BookmarkStart.b("fr{0}", 18),
                points[i].X.ToString());
            writer.WriteAttributeString(
                BookmarkStart.b("fr{0}", 18),
                points[i].Y.ToString());
            writer.WriteEndElement();
        }
        // Closes the container opened at the top, after all point children.
        writer.WriteEndElement();
    }
    /// <summary>
    /// Post-increment returns the counter before bumping it: with HashTableSize at 0, the first
    /// call gives "0" and the next gives "1".
    /// </summary>
    private string TakeNextId()
    {
        return (HashTableSize++).ToString();
    }
    /// <summary>
    /// A pattern fill takes precedence over every other fill setting. No background, or a solid
    /// color at opacity exactly 1, writes nothing. Every other case writes one element holding the
    /// optional opacity, recolor and rotate attributes, then picture attributes or gradient
    /// content.
    /// </summary>
    private void WriteBackground(TextBox textBox)
    {
        Background background = textBox.Format.FillEfects;
        if (background.PatternFill != null)
        {
            // This stays false when the text box has no owner paragraph, so such boxes register
            // their pattern image in the template table.
            bool isHeaderFooter = false;
            if (textBox.OwnerParagraph != null)
            {
                isHeaderFooter = textBox.OwnerParagraph.Owner is HeaderFooter;
            }
            WritePatternFill(textBox, isHeaderFooter);
            return;
        }

        if (background.Type == BackgroundType.NoBackground)
        {
            return;
        }
        // For example, Color at opacity 1 returns here, while Color at 0.5 reaches the element
        // below and gets only the opacity attribute.
        if (background.Type == BackgroundType.Color && background.Opacity == 1f)
        {
            return;
        }

        writer.WriteStartElement(
            BookmarkStart.b("fr{0}", 17),
            namespaceMap[BookmarkStart.b("fr{0}", 17)]);
        // This is an exact float comparison, so 0.999 still writes the attribute.
        if (background.Opacity != 1f)
        {
            writer.WriteAttributeString(
                BookmarkStart.b("fr{0}", 17),
                background.Opacity.ToString());
        }
        if (textBox.Format.FillEfects.Recolor == true)
        {
            writer.WriteAttributeString(
                BookmarkStart.b("fr{0}", 17),
                BookmarkStart.b("fr{0}", 17));
        }
        if (textBox.Format.FillEfects.Rotate == true)
        {
            writer.WriteAttributeString(
                BookmarkStart.b("fr{0}", 17),
                BookmarkStart.b("fr{0}", 17));
        }

        // A picture or texture without ImageBytes falls through, leaving the element with only the
        // attributes written above.
        if ((background.Type == BackgroundType.Picture
            || background.Type == BackgroundType.Texture)
            && background.ImageBytes != null)
        {
            WritePicture(textBox);
        }
        else if (background.Type == BackgroundType.Gradient)
        {
            WriteGradient(textBox.Format.FillEfects.Gradient);
        }
        // Closes the element opened above on every path that did not return early.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Color is written before gradient data, both inside the element the caller has open.
    /// </summary>
    private void WriteGradient(BackgroundGradient gradient)
    {
        WriteBackgroundColor(gradient);
        WriteBackgroundGradient(gradient);
    }

    /// <summary>
    /// Adds image-reference attributes to the element already open in the writer. The fresh name is
    /// stored in the template table when the nearest container is a Section, or passed to the
    /// header/footer store for a HeaderFooter; for any other container the name is written but not
    /// registered.
    /// </summary>
    private void WritePicture(TextBox textBox)
    {
        DocumentObject documentObject = FindAncestorContainer(textBox);
        Background background = textBox.Format.FillEfects;
        string name = NextIdName();
        DocPicture picture = new DocPicture(textBox.Document);
        if (background.ImageBytes != null)
        {
            picture.LoadImage(background.ImageBytes);
        }
        TrackPictureKind(picture);

        if (documentObject is Section)
        {
            Templates().Add(name, picture.ImageRecord);
        }
        else if (documentObject is HeaderFooter)
        {
            HeaderFooter headerFooter = documentObject as HeaderFooter;
            GetHeaderFooterImageKey(headerFooter, picture);
        }

        writer.WriteAttributeString(
            BookmarkStart.b("fr{0}", 11),
            namespaceMap[BookmarkStart.b("fr{0}", 11)],
            name);
        // The fill type picks the attribute value: Picture gets one and Texture, the only other
        // type reaching here, gets the other.
        if (background.Type == BackgroundType.Picture)
        {
            writer.WriteAttributeString(
                BookmarkStart.b("fr{0}", 11),
                BookmarkStart.b("fr{0}", 11));
        }
        else
        {
            writer.WriteAttributeString(
                BookmarkStart.b("fr{0}", 11),
                BookmarkStart.b("fr{0}", 11));
        }
    }

    /// <summary>
    /// Without pattern image bytes, the pattern stream is written unchanged. Otherwise, outside
    /// headers and footers, GetOrAddImageKey reuses or adds a template key. When isHeaderFooter is
    /// true, the caller has already checked OwnerParagraph for null, so the Owner access below is
    /// reached only with an owner paragraph.
    /// </summary>
    private void WritePatternFill(TextBox textBox, bool isHeaderFooter)
    {
        Background background = textBox.Format.FillEfects;
        string name = string.Empty;

        if (background.PatternImageBytes == null)
        {
            WriteBinaryPart(background.PatternFill);
            return;
        }

        DocPicture picture = new DocPicture(document);
        picture.LoadImage(background.PatternImageBytes);
        if (isHeaderFooter != true)
        {
            name = GetOrAddImageKey(Templates(), picture.ImageRecord);
        }
        else
        {
            HeaderFooter headerFooter
                = textBox.OwnerParagraph.Owner as HeaderFooter;
            GetHeaderFooterImageKey(headerFooter, picture);
        }
        // Set only on the image path, never when the pattern is written unchanged.
        containsBitmap = true;
        Stream stream = RewriteXml(background.PatternFill, name);
        WriteBinaryPart(stream);
    }
    /// <summary>
    /// Rewinds the source and copies elements, attributes, text and significant whitespace into a
    /// new MemoryStream; comments, CDATA, processing instructions and other whitespace hit the
    /// default case and are dropped. The result is returned with its Position at the end of the
    /// written data.
    /// </summary>
    private Stream RewriteXml(Stream source, string imageName)
    {
        XmlReader reader;
        MemoryStream destination;
        XmlWriter xmlWriter;
        source.Position = 0;
        reader = XmlReaderFactory.CreateReader(source);
        destination = new MemoryStream((int)source.Length);
        xmlWriter = XmlReaderFactory.CreateWriter(destination, Encoding.UTF8);

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    xmlWriter.WriteStartElement(
                        reader.Prefix,
                        reader.LocalName,
                        reader.NamespaceURI);
                    CopyAttributes(reader, xmlWriter, imageName);
                    // Returning from the attributes to the element makes IsEmptyElement describe
                    // the element. A self-closing element produces no EndElement node, so it must
                    // be closed here.
                    reader.MoveToElement();

                    if (reader.IsEmptyElement)
                    {
                        xmlWriter.WriteEndElement();
                    }
                    continue;

                case XmlNodeType.EndElement:
                    xmlWriter.WriteEndElement();
                    continue;

                case XmlNodeType.Text:
                    xmlWriter.WriteString(reader.Value);
                    continue;

                case XmlNodeType.SignificantWhitespace:
                    xmlWriter.WriteWhitespace(reader.Value);
                    continue;
                default:
                    continue;

                // XmlReader.Read never stops on attribute nodes, so this case is not reached;
                // attributes are copied by CopyAttributes.
                case XmlNodeType.Attribute:
                    continue;
            }
        }

        xmlWriter.Flush();
        destination.Flush();
        return destination;
    }
    /// <summary>
    /// The writer parameter hides the exporter's writer field, so output goes to RewriteXml's
    /// XmlWriter. Attributes whose local name matches either literal and whose value is non-empty
    /// get imageName; all others, including matching ones with empty values, are copied unchanged.
    /// </summary>
    private void CopyAttributes(XmlReader reader, XmlWriter writer, string imageName)
    {
        string elementName;
        int i;
        for (i = 0; i < reader.AttributeCount; i++)
        {
            reader.MoveToAttribute(i);
            elementName = reader.LocalName;
            if ((elementName == BookmarkStart.b("fr{0}", 5)
                || elementName == BookmarkStart.b("fr{0}", 5))
                && !string.IsNullOrEmpty(reader.Value))
            {
                writer.WriteAttributeString(
                    reader.Prefix,
                    reader.LocalName,
                    reader.NamespaceURI,
                    imageName);
                continue;
            }

            writer.WriteAttributeString(
                reader.Prefix,
                reader.LocalName,
                reader.NamespaceURI,
                reader.Value);
        }
    }
}
