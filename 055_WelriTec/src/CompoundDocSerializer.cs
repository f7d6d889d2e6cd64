/*
 * Writes section-level settings into the XML stream through the shared xmlWriter: header and
 * footer references, the document grid pitch, a protection element and the text direction.
 * WriteHeadersFooters emits one reference element per non-empty header or footer slot. Each
 * reference takes a fresh id from NextRevisionTag, and RegisterHeaderFooter records the content
 * under that id. The other methods each return early when the setting needs no element, and
 * otherwise write a single element whose attribute values are mapped from the section's enums.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;

internal partial class CompoundDocSerializer : IDisposable
{
    private void WriteHeadersFooters(HeadersFooters hds)
    {
        // A watermark counts only when one exists and its type is not NoWatermark, and it makes
        // the three header slots emit a reference even when they have no items. Footers ignore it.
        var hasWatermark = (hds.Document.Watermark != null) && (hds.Document.Watermark.Type != WatermarkType.NoWatermark);
        // This is reused for every slot, so after the method it holds only the last id issued, or
        // the empty string if no slot was written.
        var headerFooter = string.Empty;

        // When the headers and footers are linked to the previous section, nothing at all is
        // emitted for them here.
        if ((hds.LinkToPrevious) == (false))
        {
            // Header first page
            if ((hds.FirstPageHeader.Items.Count > 0) || hasWatermark)
            {
                // The slots are written in a fixed order: first page, even, then odd, with the
                // header before the footer in each pair.
                xmlWriter.WriteStartElement(ContentTag, Content);
                xmlWriter.WriteAttributeString(TypeTag, Content, Content);

                // The same id goes both into the attribute and into RegisterHeaderFooter, which
                // ties this reference element to the registered content and its slot type.
                headerFooter = NextRevisionTag();
                xmlWriter.WriteAttributeString(ReferenceIDTag, Content, headerFooter);
                RegisterHeaderFooter(hds.FirstPageHeader, HeaderFooterType.HeaderFirstPage, headerFooter);
                xmlWriter.WriteEndElement();
            }

            // Footer first page
            if ((hds.FirstPageFooter.Items.Count > 0))
            {
                xmlWriter.WriteStartElement(ContentTag, Content);
                xmlWriter.WriteAttributeString(TypeTag, Content, Content);

                headerFooter = NextRevisionTag();
                xmlWriter.WriteAttributeString(ReferenceIDTag, Content, headerFooter);
                RegisterHeaderFooter(hds.FirstPageFooter, HeaderFooterType.FooterFirstPage, headerFooter);
                xmlWriter.WriteEndElement();
            }

            // Header even
            if ((hds.EvenHeader.Items.Count > 0) || hasWatermark)
            {
                xmlWriter.WriteStartElement(ContentTag, Content);
                xmlWriter.WriteAttributeString(TypeTag, Content, Content);

                headerFooter = NextRevisionTag();
                xmlWriter.WriteAttributeString(ReferenceIDTag, Content, headerFooter);
                RegisterHeaderFooter(hds.EvenHeader, HeaderFooterType.HeaderEven, headerFooter);
                xmlWriter.WriteEndElement();
            }

            // Footer even
            if ((hds.EvenFooter.Items.Count > 0))
            {
                xmlWriter.WriteStartElement(ContentTag, Content);
                xmlWriter.WriteAttributeString(TypeTag, Content, Content);

                headerFooter = NextRevisionTag();
                xmlWriter.WriteAttributeString(ReferenceIDTag, Content, headerFooter);
                RegisterHeaderFooter(hds.EvenFooter, HeaderFooterType.FooterEven, headerFooter);
                xmlWriter.WriteEndElement();
            }

            // Header odd
            if ((hds.OddHeader.Items.Count > 0) || hasWatermark)
            {
                xmlWriter.WriteStartElement(ContentTag, Content);
                xmlWriter.WriteAttributeString(TypeTag, Content, Content);

                headerFooter = NextRevisionTag();
                xmlWriter.WriteAttributeString(ReferenceIDTag, Content, headerFooter);
                RegisterHeaderFooter(hds.OddHeader, HeaderFooterType.HeaderOdd, headerFooter);
                xmlWriter.WriteEndElement();
            }

            // Footer odd
            if ((hds.OddFooter.Items.Count > 0))
            {
                xmlWriter.WriteStartElement(ContentTag, Content);
                xmlWriter.WriteAttributeString(TypeTag, Content, Content);

                headerFooter = NextRevisionTag();
                xmlWriter.WriteAttributeString(ReferenceIDTag, Content, headerFooter);
                RegisterHeaderFooter(hds.OddFooter, HeaderFooterType.FooterOdd, headerFooter);
                xmlWriter.WriteEndElement();
            }
        }
    }

    private void WriteDocGrid(Section sec)
    {
        // The negated test also skips the element for zero, negative or NaN pitch, since every
        // comparison with NaN is false.
        if (!(sec.PageSetup.LinePitch > 0f))
        {
            return;
        }

        xmlWriter.WriteStartElement("w", "GridPitch");
        GridPitchType pitchType = sec.PageSetup.PitchType;

        // Any other pitch type writes no Pitch attribute, but the val attribute below is still
        // written.
        switch (pitchType)
        {
            case GridPitchType.CharsAndLine:
                xmlWriter.WriteAttributeString("w", "Pitch", "through");
                break;
            case GridPitchType.LinesOnly:
                xmlWriter.WriteAttributeString("w", "Pitch", "lines");
                break;
            case GridPitchType.SnapToChars:
                xmlWriter.WriteAttributeString("w", "Pitch", "chars");
                break;
        }

        // The pitch is scaled by 20 and rounded to a whole number, so a pitch of 18 gives 360.
        // Math.Round sends exact midpoints to the even neighbour.
        ushort retVal = (ushort)Math.Round((double)(sec.PageSetup.LinePitch * 20f));
        // The number is written in the current culture's format by the parameterless ToString.
        xmlWriter.WriteAttributeString("w", "val", retVal.ToString());
        xmlWriter.WriteEndElement();
    }

    private void WriteFormProtection(Section sec)
    {
        // When ProtectForm is true, nothing is written. Otherwise a Protect element with a fixed
        // Password attribute is emitted.
        if (sec.ProtectForm)
        {
            return;
        }

        this.xmlWriter.WriteStartElement("w", "Protect", "schemas.openxmlformats.org/wordprocessingml/2006/main");
        this.xmlWriter.WriteAttributeString("w", "Password", "schemas.openxmlformats.org/wordprocessingml/2006/main", "FEEB");
        this.xmlWriter.WriteEndElement();
    }

    private void WriteTextDirection(Section sec)
    {
        // LeftToRight writes no element, so only the other directions appear in the output.
        if (sec.TextDirection == TextDirection.LeftToRight)
        {
            return;
        }

        xmlWriter.WriteStartElement("w", "w", "w:w");
        TextDirection dir = sec.TextDirection;

        // Each listed direction sets one attribute value, and any other value leaves the element
        // without an attribute.
        switch (dir)
        {
            case TextDirection.TopToBottom:
                xmlWriter.WriteAttributeString("w", "w:w", "rotated-right");
                break;
            case TextDirection.LeftToRightRotated:
                xmlWriter.WriteAttributeString("w", "w:w", "rotated-left");
                break;
            case TextDirection.TopToBottomRotated:
                xmlWriter.WriteAttributeString("w", "w:w", "rotated-to-all");
                break;
            case TextDirection.RightToLeft:
                xmlWriter.WriteAttributeString("w", "w:w", "rotated-to-left");
                break;
            case TextDirection.RightToLeftRotated:
                xmlWriter.WriteAttributeString("w", "w:w", "rotated-to-right");
                break;
        }

        xmlWriter.WriteEndElement();
    }
}
