/*
 * Resolves which container owns a picture or OLE object, and writes picture markup through the
 * shared xmlWriter. FindPictureKey and FindHeaderFooterKey search the shared headerFooters map by
 * header or footer instance. FindPictureKey also keeps a per-key picture dictionary in GetPicDic
 * in step with that map. GetPictureContainer and GetOleContainer walk owner chains, returning
 * either an enclosing HeaderFooter or the owner of the text body. WritePicture opens an outer and
 * an inner element and fills the inner one with layout, wrap, border, crop and shape output, then
 * closes it before writing any embedded OLE object into the outer element.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing;
using System.Drawing.Text;
using WelriTec;

internal partial class WordXmlSerializer : IDisposable
{
    /// <summary>
    /// Retrieves the image key of the picture within the header or footer that holds it.
    /// </summary>
    private string FindPictureKey(HeaderFooter header,DocPicture docPicture)
    {
        // The picture's format is recorded before the search, so it happens even when the header
        // is never found.
        RecordPictureFormat(docPicture);
        Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> headerfoorter = headerFooters;
        string picIndex = string.Empty;
        string current = string.Empty;
        foreach(var headerFooterType in headerfoorter.Keys)
        {
            var headerfooters = headerfoorter[headerFooterType];
            foreach(var headRrfooter in headerfooters.Keys)
            {
                // The continue only moves on to the next key and scanning does not stop, so if
                // several keys hold the same header, the last match decides picIndex.
                if (headerfooters[headRrfooter] == header)
                {
                    current = headRrfooter;
                    // When no picture dictionary exists yet for this key, an empty one is searched
                    // and then registered under the key, so later calls for the same header share
                    // it.
                    if(this.GetPicDic().ContainsKey(current))
                    {
                        var m_Pictures = this.GetPicDic()[current];
                        picIndex = FindKeyByValue(m_Pictures, docPicture.ImageRecord);
                    }
                    else
                    {
                        var m_Pictures = new Dictionary<string, ImageRecord2>();
                        picIndex = FindKeyByValue(m_Pictures, docPicture.ImageRecord);
                        this.GetPicDic().Add(current, m_Pictures);
                    }
                    continue;
                }
            }
        }
        // Empty string when the header is in none of the maps.
        return picIndex;
    }

    /// <summary>
    /// Gets the key of the header or footer.
    /// </summary>
    private string FindHeaderFooterKey(HeaderFooter header)
    {
        Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> headerfoorter = headerFooters;
        foreach (var headerFooterType in headerfoorter.Keys)
        {
            var headerfooters = headerfoorter[headerFooterType];
            foreach (var headRrfooter in headerfooters.Keys)
            {
                // Returns the first matching key; unlike FindPictureKey, a miss gives null, not an
                // empty string.
                if (headerfooters[headRrfooter] == header)
                {
                    return headRrfooter;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the picture containing object.
    /// </summary>
    private IDocumentObject GetPictureContainer(DocPicture picture)
    {
        DocumentObject owner = picture.Owner;
        Paragraph owenerPara = null;
        // Pictures inside an OLE object are resolved through the object's paragraph; owner must
        // end up as inline content or a Paragraph, since owenerPara is dereferenced below.
        if (picture.Owner is DocOleObject)
        {
            owner = (picture.Owner as DocOleObject).OwnerParagraph;
        }
        if(owner is SDTInlineContent)
        {
            owenerPara = (owner as SDTInlineContent).OwnerParagraph;
        }
        else if (owner is Paragraph)
        {
            owenerPara = owner as Paragraph;
        }
        DocumentObject container = owenerPara.Owner;
        // Climbs every ancestor, so a picture nested at any depth inside a header or footer
        // returns that HeaderFooter.
        while (container != null && !(container is HeaderFooter))
        {
            container = container.Owner;
        }
        if (container is HeaderFooter)
        {
            return container;
        }
        // Outside headers and footers, a picture in a table cell reports the owner of the text
        // body holding the table, e.g. cell, then row, then table, then its OwnerTextBody.Owner.
        TableCell ownerCell = owenerPara.Owner as TableCell;
        IDocumentObject body = owenerPara.Owner;
        if (ownerCell != null)
        {
            body = ownerCell.OwnerRow.OwnerTable.OwnerTextBody;
        }
        return body.Owner;
    }

    /// <summary>
    /// Gets the picture containing object.
    /// </summary>
    private IDocumentObject GetOleContainer(DocOleObject oleObject)
    {
        Paragraph owenerPara = oleObject.OwnerParagraph;
        TableCell ownerCell = owenerPara.Owner as TableCell;
        IDocumentObject owner = owenerPara.Owner.Owner;
        IDocumentObject body;
        // As in GetPictureContainer, a paragraph in a table cell is lifted to the text body that
        // owns the table.
        if (ownerCell != null)
        {
            body = ownerCell.OwnerRow.OwnerTable.OwnerTextBody;
        }
        else
        {
            body = oleObject.OwnerParagraph.Owner;
        }
        owner = body.Owner;

        HeaderFooter headerFooter;
        // For a text box anchored in a paragraph, the header or footer is taken from that
        // anchoring paragraph's text body; only this one level is checked.
        if (owner is TextBox && (owner as TextBox).OwnerParagraph != null)
        {
            headerFooter = (owner as TextBox).OwnerParagraph.OwnerTextBody as HeaderFooter;
        }
        else
        {
            headerFooter = body as HeaderFooter;
        }
        if (headerFooter != null)
        {
            return headerFooter;
        }
        // No header or footer found, so the text body's owner is returned.
        return owner;
    }

    /// <summary>
    /// Serializes the image informaton.
    /// </summary>
    private void WritePicture(DocPicture docPicture)
    {
        string src = string.Empty;
        string imgsrc=string.Empty;
        src = GetPictureSource(docPicture, false, null);
        xmlWriter.WriteStartElement(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        string myimgsrc = BookmarkStart.b("", 3);
        // The counter-based id is written as an attribute only when an OLE object is embedded, and
        // the same string is passed to WriteOleObject so both refer to one shape.
        int count = NextShapeId();
        imgsrc = myimgsrc + count.ToString();
        if (docPicture.EmbedOleObject != null)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), imgsrc);
        }
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        string style = FormatPicture(docPicture);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), style);
        // The wrap polygon is written only when it has at least one point.
        if (docPicture.WrapPolygon != null && docPicture.WrapPolygon.Count > 0)
        {
            string wrapCoords = IntsToString(docPicture.WrapPolygon);
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), wrapCoords);
        }
        // These attributes are emitted only when the flag is false; true values are left implicit.
        if (!docPicture.LayoutInCell)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }
        if (!docPicture.AllowOverlap)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }
        // Only the left border is read for colour, width and dash style; the other sides are
        // ignored.
        if (!docPicture.Borders.NoBorder)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            // Colour is omitted when it is empty or black.
            if (docPicture.Borders.Left.BorderType != BorderStyle.None
                && !docPicture.Borders.Left.Color.IsEmpty
                && docPicture.Borders.Left.Color != Color.Black)
            {
                string borderColor = ColorTranslator.ToHtml(docPicture.Borders.Left.Color);
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), borderColor);
            }
            if (docPicture.Borders.Left.BorderType != BorderStyle.None && docPicture.Borders.Left.LineWidth > 0f)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), docPicture.Borders.Left.LineWidth.ToString() + BookmarkStart.b("", 3));
            }
            // A child element is added only for styles other than none and single.
            if (docPicture.Borders.Left.BorderType != BorderStyle.None && docPicture.Borders.Left.BorderType != BorderStyle.Single)
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), FormatBorderStyle(docPicture.Borders.Left.BorderType, true));
                xmlWriter.WriteEndElement();
            }
        }
        // The image-data child is written inside the inner element, before any shape output.
        WriteCropAttributes(src, docPicture, false);
        if (docPicture.HasBorder)
        {
            // Bordered pictures emit shape output: floating ones via WriteShape, inline ones via
            // WriteShapeContainer.
            if (docPicture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                WriteShape(docPicture.PictureShape);
            }
            else
            {
                WriteShapeContainer(docPicture.PictureShape.ᜊ());
            }
        }
        WriteTextWrapping(docPicture.TextWrappingStyle, docPicture.TextWrappingType);
        // The inner element closes here, so the OLE object becomes its sibling inside the outer
        // element.
        xmlWriter.WriteEndElement();
        if (docPicture.EmbedOleObject != null)
        {
            // emitCustomXml is set before WriteOleObject runs.
            emitCustomXml = true;
            WriteOleObject(docPicture.EmbedOleObject, imgsrc);
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Serializes the shape image data
    /// </summary>
    private void WriteCropAttributes(string src, DocPicture docPicture, bool isOle)
    {
        float top, left, right, bottom;
        xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
        // The source attribute is skipped when src is null or empty.
        if (!string.IsNullOrEmpty(src))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), src);
        }
        // OLE output always gets an empty-string attribute here; for pictures the title is written
        // only when not null.
        if (isOle)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), "");
        }
        else if (docPicture.Title != null)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), docPicture.Title);
        }
        // Each non-zero crop side is multiplied by 65536 and given a suffix, e.g. 0.25 becomes
        // 16384; zero sides produce no attribute.
        if (docPicture.CropFromBottom != 0.0f)
        {
            bottom = docPicture.CropFromBottom * 65536.0f;
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), bottom.ToString() + BookmarkStart.b("", 7));
        }
        if (docPicture.CropFromTop != 0.0f)
        {
            top = docPicture.CropFromTop * 65536.0f;
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), top.ToString() + BookmarkStart.b("", 7));
        }
        if (docPicture.CropFromLeft != 0.0f)
        {
            left = docPicture.CropFromLeft * 65536.0f;
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), left.ToString() + BookmarkStart.b("", 7));
        }
        if (docPicture.CropFromRight != 0.0f)
        {
            right = docPicture.CropFromRight * 65536.0f;
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), right.ToString() + BookmarkStart.b("", 7));
        }
        // The chroma key is written, as a prefix joined to its RGB string, only when the colour is
        // not empty.
        if (!docPicture.Chromakey.IsEmpty)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7) + ToRgbString(docPicture.Chromakey));
        }
        xmlWriter.WriteEndElement();
    }
}
