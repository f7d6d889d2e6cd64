/*
 * Writes pictures into the XML output through the shared xmlWriter and works out where a picture
 * sits in the document tree. GetHeaderImageId and FindHeaderFooterKey search headerFooterImages,
 * which groups string keys by HeaderFooterType, for a given HeaderFooter. GetHeaderImageId also
 * files the picture's image record in the per-key dictionary returned by dqa().
 * GetPictureContainer and GetOleContainer follow Owner links up from the owning paragraph, passing
 * through table cells and text boxes, to reach a header/footer or the text body's owner.
 * WritePicture opens two nested elements, writes shape, border and wrap data, hands crop and
 * colour-key data to WritePictureAttributes, and closes the elements with an optional OLE object
 * between them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

namespace WelriTec
{
    internal partial class sprố : IDisposable
    {
        /// <summary>
        /// Gets its result from ᜀ applied to the picture's ImageRecord and the image dictionary of
        /// the header/footer whose entry equals A_0. The loops do not stop at a match, so if A_0 is
        /// stored under several keys the last key's result is returned. With no match the result
        /// stays empty and dqa() is left unchanged.
        /// </summary>
        private string GetHeaderImageId(HeaderFooter A_0, DocPicture A_1)
        {
            // This runs before the lookup, so it happens even when A_0 is not found.
            this.TrackPictureType(A_1);
            string str1 = string.Empty;
            string key1 = string.Empty;
            foreach (HeaderFooterType header in this.headerFooterImages.Keys)
            {
                Dictionary<string, HeaderFooter> dictionary = this.headerFooterImages[header];
                foreach (string str2 in dictionary.Keys)
                {
                    HeaderFooter hashHF = dictionary[str2];
                    if (hashHF != A_0)
                        continue;
                    key1 = str2;
                    Dictionary<string, ImageEntry> dictionary1;
                    // An existing dictionary for key1 is reused. Otherwise a new one is filled by
                    // ᜀ and stored under key1, so later pictures of the same header/footer share
                    // it.
                    if (this.dqa().ContainsKey(key1))
                    {
                        dictionary1 = this.dqa()[key1];
                        str1 = this.ᜀ(dictionary1, A_1.ImageRecord);
                    }
                    else
                    {
                        dictionary1 = new Dictionary<string, ImageEntry>();
                        str1 = this.ᜀ(dictionary1, A_1.ImageRecord);
                        this.dqa().Add(key1, dictionary1);
                    }
                }
            }
            return str1;
        }

        /// <summary>
        /// Compares entries with == across all header/footer types and returns the first matching
        /// key, or null when A_0 is not registered.
        /// </summary>
        private string FindHeaderFooterKey(HeaderFooter A_0)
        {
            foreach (HeaderFooterType key1 in this.headerFooterImages.Keys)
            {
                Dictionary<string, HeaderFooter> dictionary = this.headerFooterImages[key1];
                foreach (string key2 in dictionary.Keys)
                {
                    if (dictionary[key2] == A_0)
                        return key2;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the nearest HeaderFooter above the picture's paragraph, or else the owner of the
        /// text body that holds the paragraph.
        /// </summary>
        private IDocumentObject GetPictureContainer(DocPicture A_0)
        {
            DocumentObject documentObject1 = A_0.Owner;
            Paragraph paragraph = null;
            // A picture that belongs to an OLE object is located through the OLE object's
            // paragraph.
            if (A_0.Owner is DocOleObject)
                documentObject1 = ((DocOleObject)A_0.Owner).OwnerParagraph;
            // Only inline content controls and paragraphs are handled as the direct owner.
            if (documentObject1 is SDTInlineContent)
                paragraph = ((SDTInlineContent)documentObject1).OwnerParagraph;
            else if (documentObject1 is Paragraph)
                paragraph = (Paragraph)documentObject1;
            // Any HeaderFooter ancestor, at any depth, takes precedence over the body lookup
            // below.
            for (DocumentObject owner = paragraph.Owner; owner != null; owner = owner.Owner)
            {
                if (owner is HeaderFooter)
                    return owner;
            }
            // For a paragraph in a table cell, the walk jumps from the cell to the text body that
            // holds the table before taking its owner.
            TableCell tableCell = paragraph.Owner as TableCell;
            IDocumentObject ownerTextBody = paragraph.Owner;
            if (tableCell != null)
                ownerTextBody = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
            return ownerTextBody.Owner;
        }

        /// <summary>
        /// Unlike GetPictureContainer, this checks only the immediate text body, but it looks
        /// through text boxes.
        /// </summary>
        private IDocumentObject GetOleContainer(DocOleObject A_0)
        {
            Paragraph ownerParagraph = A_0.OwnerParagraph;
            TableCell tableCell = ownerParagraph.Owner as TableCell;
            IDocumentObject ownerTextBody;
            if (tableCell != null)
                ownerTextBody = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
            else
                ownerTextBody = A_0.OwnerParagraph.Owner;
            DocumentObject documentObject1 = ownerTextBody.Owner;
            HeaderFooter headerFooter;
            TextBox textBox = documentObject1 as TextBox;
            // When the text body belongs to a TextBox anchored in a paragraph, the header/footer
            // is that anchor paragraph's text body.
            if (textBox != null && textBox.OwnerParagraph != null)
                headerFooter = textBox.OwnerParagraph.OwnerTextBody as HeaderFooter;
            else
                headerFooter = ownerTextBody as HeaderFooter;
            // If neither path yields a HeaderFooter, the text body's owner is returned.
            if (headerFooter == null)
                return documentObject1;
            return headerFooter;
        }

        private void WritePicture(DocPicture A_0)
        {
            int key = 10;
            // The resulting string is passed on to WritePictureAttributes, where it is written
            // only when non-empty.
            string str = this.ᜀ(A_0, false, (DocOleObject)null);
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // Built on every call, but written only when EmbedOleObject is set. The same value is
            // then passed to WriteOleObject, which links the shape to the OLE element.
            string oleId = string.Concat(BookmarkStart.b("", key), this.NextHyperlinkNumber().ToString());
            if (A_0.EmbedOleObject != null)
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), oleId);
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            string pictureAttributes = this.BuildPictureAttributes(A_0);
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), pictureAttributes);
            // The wrap polygon is written only when it has at least one point.
            if (A_0.WrapPolygon != null && A_0.WrapPolygon.Count > 0)
            {
                string wrapPolygonPoints = this.ᜀ(A_0.WrapPolygon);
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), wrapPolygonPoints);
            }
            // These two attributes are written only when their flag is false, so the default true
            // values add nothing.
            if (!A_0.LayoutInCell)
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            if (!A_0.AllowOverlap)
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            if (!A_0.Borders.NoBorder)
            {
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                // Only the left border is read, and its settings are used for the whole outline.
                // Its colour is skipped when empty or black.
                if (A_0.Borders.Left.BorderType != BorderStyle.None)
                {
                    Color color = A_0.Borders.Left.Color;
                    if (!color.IsEmpty && A_0.Borders.Left.Color != Color.Black)
                    {
                        string htmlColor = ColorTranslator.ToHtml(A_0.Borders.Left.Color);
                        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), htmlColor);
                    }
                }
                // The width is written only when it is positive.
                if (A_0.Borders.Left.BorderType != BorderStyle.None && A_0.Borders.Left.LineWidth > 0f)
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key),
                        string.Concat(A_0.Borders.Left.LineWidth.ToString(), BookmarkStart.b("", key)));
                // A child element naming the style is added only for border types other than None
                // and Single.
                if (A_0.Borders.Left.BorderType != BorderStyle.None && A_0.Borders.Left.BorderType != BorderStyle.Single)
                {
                    this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), this.GetBorderStyleName(A_0.Borders.Left.BorderType, true));
                    this.xmlWriter.WriteEndElement();
                }
            }
            // Passing false makes WritePictureAttributes use the picture's Title.
            this.WritePictureAttributes(str, A_0, false);
            if (A_0.HasBorder)
            {
                // Inline pictures pass the value from PictureShape.ᜊ() instead of the shape
                // itself.
                if (A_0.TextWrappingStyle != TextWrappingStyle.Inline)
                    this.ᜀ(A_0.PictureShape);
                else
                    this.ᜀ(A_0.PictureShape.ᜊ());
            }
            this.WriteTextWrapping(A_0.TextWrappingStyle, A_0.TextWrappingType);
            // The inner element closes before the OLE object, so the OLE element sits beside it
            // inside the outer element.
            this.xmlWriter.WriteEndElement();
            if (A_0.EmbedOleObject != null)
            {
                this.hasOleEmbedded = true;
                this.WriteOleObject(A_0.EmbedOleObject, oleId);
            }
            this.xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// When A_2 is true, an empty value replaces the Title.
        /// </summary>
        private void WritePictureAttributes(string A_0, DocPicture A_1, bool A_2)
        {
            int key = 7;
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            if (!string.IsNullOrEmpty(A_0))
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), A_0);
            if (A_2)
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), "");
            else if (A_1.Title != null)
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), A_1.Title);
            // Zero crops are omitted. Non-zero values are scaled by 65536 and given a suffix, for
            // example 0.25 becomes 16384.
            if (A_1.CropFromBottom != 0f)
            {
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key),
                    string.Concat((A_1.CropFromBottom * 65536f).ToString(), BookmarkStart.b("", key)));
            }
            if (A_1.CropFromTop != 0f)
            {
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key),
                    string.Concat((A_1.CropFromTop * 65536f).ToString(), BookmarkStart.b("", key)));
            }
            if (A_1.CropFromLeft != 0f)
            {
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key),
                    string.Concat((A_1.CropFromLeft * 65536f).ToString(), BookmarkStart.b("", key)));
            }
            if (A_1.CropFromRight != 0f)
            {
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key),
                    string.Concat((A_1.CropFromRight * 65536f).ToString(), BookmarkStart.b("", key)));
            }
            // The colour key is written only when set, as a prefix followed by the hex text from
            // ColorToHexString.
            Color chromakey = A_1.Chromakey;
            if (!chromakey.IsEmpty)
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key),
                    BookmarkStart.b("", key) + this.ColorToHexString(A_1.Chromakey));
            this.xmlWriter.WriteEndElement();
        }
    }
}
