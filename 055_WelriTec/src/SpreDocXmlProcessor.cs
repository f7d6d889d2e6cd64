/*
 * Serializes a text box's fill and shape points as XML through the shared xmlWriter.
 * WriteBackground chooses the fill path. A pattern fill is copied from stored XML, and when it has
 * an image, RewriteXml and CopyAttributes swap in that image's id. Picture and texture fills load
 * their bytes into a DocPicture, register its image record and write the reference as attributes
 * on the open element. Gradient fills write their colors and then their shading.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing;
using System.Collections.Generic;

internal partial class SpreDocXmlProcessor : IDisposable
{
    /// <summary>
    /// Writes one wrapping element with one child element per point, each carrying X and Y
    /// attributes; withoutMoveToCommand picks the value of the wrapper's attribute.
    /// </summary>
    private void WritePoints(List<PointF> points, bool withoutMoveToCommand)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("\"\u0007@U\u000fGM!H[^\u0012P~~HK@", 5), BookmarkStart.b("!H[^\u0012P~~HK@^Su9GXWU", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("!H[^\u0000NWO-JO[<", 5), withoutMoveToCommand ? BookmarkStart.b("", 5) : BookmarkStart.b("\u000fFIM1M@\\U,CU^_u>BB_", 5));

        int points_count = points.Count;
        for (int i = 0; i < points_count; i++)
        {
            // The first point uses a different element name from every later point, so three
            // points give one element of the first kind followed by two of the second.
            if (i != 0)
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("!H[^\u00004lbrB)S\u0000E_\\\t&>BB_", 5), BookmarkStart.b("!H[^\u0002KYZ", 5));
                xmlWriter.WriteAttributeString(BookmarkStart.b("!H[^\u00004lbrB)S\u0000E_\\\t&>BB_", 5), points[i].X.ToString());
                xmlWriter.WriteAttributeString(BookmarkStart.b("!H[^\u0000Y]_<", 5), points[i].Y.ToString());
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("!H[^\u00004lbrB)S\u0000E_\\\t&>BB_", 5), BookmarkStart.b("!H[^\u0000Y]_<", 5));
                xmlWriter.WriteAttributeString(BookmarkStart.b("!H[^\u00004lbrB)S\u0000E_\\\t&>BB_", 5), points[i].X.ToString());
                xmlWriter.WriteAttributeString(BookmarkStart.b("!H[^\u0000Y]_<", 5), points[i].Y.ToString());
                xmlWriter.WriteEndElement();
            }
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Returns the counter's current value and then increments it, so a counter at 3 yields "3" and
    /// is left at 4.
    /// </summary>
    private string NextId2()
    {
        string text = idCounter2.ToString();
        idCounter2++;
        return text;
    }

    private void WriteBackground(TextBox textBox)
    {
        Background fillEfects = textBox.Format.FillEfects;

        // A pattern fill takes precedence over every other fill type and returns early; a missing
        // OwnerParagraph leaves the flag false, so the image is treated as body content.
        if (fillEfects.PatternFill != null)
        {
            bool flag = false;
            if (textBox.OwnerParagraph != null)
            {
                flag = textBox.OwnerParagraph.Owner is HeaderFooter;
            }
            WritePatternFill(textBox, flag);
            return;
        }

        // No element is written for no background or for a fully opaque solid color.
        if (fillEfects.Type == BackgroundType.NoBackground)
            return;
        if (fillEfects.Type == BackgroundType.Color && fillEfects.Opacity == 1f)
            return;

        // Opened here and closed at the end of the method; the attributes below and the attributes
        // WritePicture adds all land on this element.
        xmlWriter.WriteStartElement(BookmarkStart.b("\u0012\"^t\u0018!\u0011F\u001bUdA~N{)[cThG@Q]Z]", 18), BookmarkStart.b("\u0012${F\u001bUdA~N{)[cThG@Q]Z]&>CN_hM_Z", 18));

        // Exact comparison with 1f, so any opacity other than exactly 1 is written out.
        if (fillEfects.Opacity != 1f)
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), fillEfects.Opacity.ToString());

        if (textBox.Format.FillEfects.Recolor)
            xmlWriter.WriteAttributeString(BookmarkStart.b("\u0012\"^t\u0018!\u0011F\u001bUdA~N{/[rQ", 18), BookmarkStart.b("`<\u0011F\u001bUdA~N{\t&>BB_", 18));

        if (textBox.Format.FillEfects.Rotate)
            xmlWriter.WriteAttributeString(BookmarkStart.b("\u001e<u!]rYz\u0004y\u0016{\u0004;\u0016o/[rQ", 18), BookmarkStart.b("?=\u000ef`Qc_dM~P", 18));

        // A picture or texture fill without image bytes still gets the element and its attributes,
        // but no image reference.
        if ((fillEfects.Type == BackgroundType.Picture || fillEfects.Type == BackgroundType.Texture) && fillEfects.ImageBytes != null)
        {
            WritePicture(textBox);
        }
        else if (fillEfects.Type == BackgroundType.Gradient)
        {
            WriteGradient(textBox.Format.FillEfects.Gradient);
        }

        xmlWriter.WriteEndElement();
    }

    private void WriteGradient(BackgroundGradient gradient)
    {
        WriteGradientColors(gradient);
        WriteGradientShading(gradient);
    }

    /// <summary>
    /// Writes attributes, not elements, onto whatever element is currently open. A Section ancestor
    /// registers the image record under the fresh id; a HeaderFooter ancestor goes through
    /// GetHeaderImageId; any other ancestor registers nothing, yet the id is still written.
    /// </summary>
    private void WritePicture(TextBox textBox)
    {
        DocumentObject documentObject = FindAncestorSection(textBox);
        Background fillEfects = textBox.Format.FillEfects;
        string entityId = NextFormattedId();
        DocPicture docPicture = new DocPicture(textBox.Document);

        if (fillEfects.ImageBytes != null)
        {
            docPicture.LoadImage(fillEfects.ImageBytes);
        }
        TrackPictureType(docPicture);

        if (documentObject is Section)
        {
            GetImageRecords().Add(entityId, docPicture.ImageRecord);
        }
        else if (documentObject is HeaderFooter)
        {
            GetHeaderImageId(documentObject as HeaderFooter, docPicture);
        }

        xmlWriter.WriteAttributeString(BookmarkStart.b("q`rc[>|Su\u0015_;|^M]X", 4), BookmarkStart.b("&_c{", 4), entityId);

        // Picture and texture fills write the reference type under different attribute names.
        if (fillEfects.Type == BackgroundType.Picture)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("q`rc[>|Su\u0015_;|^M]X", 4), BookmarkStart.b("&_c{", 4));
            return;
        }
        xmlWriter.WriteAttributeString(BookmarkStart.b("q`rc[>|Su\u0015_;|^MB&_c{", 4), BookmarkStart.b("&_c{", 4));
    }

    private void WritePatternFill(TextBox textBox, bool inHeaderFooter)
    {
        Background background = textBox.Format.FillEfects;
        string entityId = string.Empty;

        // Without pattern image bytes, the stored fill XML is copied unchanged.
        if (background.PatternImageBytes == null)
        {
            XmlReader xmlReader = CreateReader(background.PatternFill);
            xmlWriter.WriteNode(xmlReader, false);
            return;
        }

        DocPicture imagePattern = new DocPicture(document);
        imagePattern.LoadImage(background.PatternImageBytes);

        if (inHeaderFooter)
        {
            HeaderFooter hf = textBox.OwnerParagraph.Owner as HeaderFooter;
            GetHeaderImageId(hf, imagePattern);
        }
        else
        {
            entityId = GenerateEntityId(GetImageRecords(), imagePattern.ImageRecord);
        }

        // Set only on the image path, after the pattern image has been loaded and registered.
        hasBitmapPicture = true;
        Stream fillPatternStream = RewriteXml(background.PatternFill, entityId);
        XmlReader fillPatternReader = CreateReader(fillPatternStream);
        xmlWriter.WriteNode(fillPatternReader, false);
    }

    private Stream RewriteXml(Stream stream, string pictureRelationshipId)
    {
        // Rewinds the source so it is read from the start even if it was consumed before.
        stream.Position = 0L;
        XmlReader xmlReader = XmlUtility.CreateReader(stream);
        // Presized to the source length, since the copy is expected to be about that size.
        MemoryStream memoryStream = new MemoryStream((int)stream.Length);
        XmlWriter w = XmlUtility.CreateWriter(memoryStream, Encoding.UTF8);

        // A do-while loop handles the reader's starting node before the first Read. Comments,
        // processing instructions, CDATA and ordinary whitespace are dropped.
        do
        {
            switch (xmlReader.NodeType)
            {
                case XmlNodeType.SignificantWhitespace:
                    w.WriteWhitespace(xmlReader.Value);
                    break;
                case XmlNodeType.EndElement:
                    w.WriteEndElement();
                    break;
                case XmlNodeType.Element:
                    w.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
                    CopyAttributes(xmlReader, w, pictureRelationshipId);
                    // Returns from the last attribute to the element so that IsEmptyElement
                    // reports on the element itself.
                    xmlReader.MoveToElement();
                    // A self-closing element produces no EndElement node, so it must be closed
                    // here or the output nesting would break.
                    if (xmlReader.IsEmptyElement)
                    {
                        w.WriteEndElement();
                    }
                    break;
                case XmlNodeType.Text:
                    w.WriteString(xmlReader.Value);
                    break;
                case XmlNodeType.Attribute:
                    break;
                default:
                    break;
            }
        }
        while (xmlReader.Read());

        // Pushes buffered writer output into the memory stream before it is returned.
        w.Flush();
        memoryStream.Flush();
        return memoryStream;
    }

    /// <summary>
    /// Copies every attribute, keeping its prefix and namespace. An attribute whose local name
    /// matches either of the two names and whose value is non-empty gets newImageId instead; an
    /// empty value is copied as is.
    /// </summary>
    private void CopyAttributes(XmlReader sourceReader, XmlWriter writer, string newImageId)
    {
        for (int index = 0; index < sourceReader.AttributeCount; index++)
        {
            sourceReader.MoveToAttribute(index);
            string localName = sourceReader.LocalName;
            if ((localName == BookmarkStart.b("\u0018?^L[-{Pj^", 19) || localName == BookmarkStart.b("\u0018?^L[l5U[~", 19))
                && sourceReader.Value != null && sourceReader.Value.Length > 0)
            {
                writer.WriteAttributeString(sourceReader.Prefix, sourceReader.LocalName, sourceReader.NamespaceURI, newImageId);
            }
            else
            {
                writer.WriteAttributeString(sourceReader.Prefix, sourceReader.LocalName, sourceReader.NamespaceURI, sourceReader.Value);
            }
        }
    }
}
