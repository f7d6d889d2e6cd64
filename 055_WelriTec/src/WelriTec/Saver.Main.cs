/*
 * Writes pictures and shape groups as XML through nzz, and finds the header or footer that owns a
 * picture or OLE object. WritePicture builds one pict element in a fixed order: an optional
 * shapetype, then a shape holding imagedata, borders and wrapping, then any embedded OLE object.
 * GetHeaderFooterFile maps a HeaderFooter back to its id by searching obg.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

namespace WelriTec
{
    /// <summary>
    /// Represents a document to Docx file.
    /// </summary>
    internal partial class Serializer : IDisposable
    {
        /// <summary>
        /// Searches every inner dictionary of obg and every id in it, comparing values with ==. It
        /// returns the first matching id, or null when no entry holds the object. The cost grows
        /// with the total number of entries.
        /// </summary>
        private string GetHeaderFooterFile(HeaderFooter headerFooter)
        {
            foreach (var type in obg.Keys)
            {
                Dictionary<string, HeaderFooter> dicTypes = obg[type];
                foreach (string id in dicTypes.Keys)
                {
                    if (dicTypes[id] == headerFooter)
                    {
                        string headerFooterFile = id;
                        return headerFooterFile;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the OwnerHeaderOrFooter for a DocPicture.
        /// </summary>
        private IDocumentObject GetOwnerHeaderFooter(DocPicture picture)
        {
            // A detached picture falls back to LastOwner, so a picture that has just been removed
            // still resolves.
            DocumentObject ownerPara = picture.Owner;
            if (ownerPara == null && picture.LastOwner != null)
                ownerPara = picture.LastOwner;

            Paragraph para = null;
            // This checks picture.Owner, not the fallback. An OLE-hosted picture therefore always
            // resolves through the OLE object's paragraph.
            if (picture.Owner is DocOleObject)
                ownerPara = (picture.Owner as DocOleObject).OwnerParagraph;

            // Inline content controls sit one level below the paragraph, so the code climbs
            // through their owner.
            if (ownerPara is SDTInlineContent)
            {
                if (ownerPara.Owner is SDTInlineContent)
                    para = (ownerPara.Owner as SDTInlineContent).OwnerParagraph;
                if (ownerPara.Owner is StructureDocumentTagInline)
                    para = (ownerPara.Owner as StructureDocumentTagInline).OwnerParagraph;
            }
            else if (ownerPara is Paragraph)
                para = ownerPara as Paragraph;
            else if (ownerPara is InlineParagraphItem)
                para = (ownerPara as ParagraphBase).GetOwnerParagraph();

            DocumentObject owner = para.Owner;
            // Walks up the owner chain to the nearest HeaderFooter. This lets pictures nested in
            // tables or text boxes inside a header still resolve to that header.
            while (owner != null && !(owner is HeaderFooter))
                owner = owner.Owner;
            if (owner is HeaderFooter)
                return owner;

            // With no header or footer above it, the result is the owner of the text body. A table
            // cell first steps out to its table's text body, so a cell picture yields the table
            // body's container rather than the row.
            TableCell cell = para.Owner as TableCell;
            IDocumentObject textBody = para.Owner;
            if (cell != null)
                textBody = cell.OwnerRow.OwnerTable.OwnerTextBody;
            return textBody.Owner;
        }

        /// <summary>
        /// Gets the OwnerHeaderOrFooter for a DocOleObject.
        /// </summary>
        private IDocumentObject GetOwnerOleHeaderFooter(DocOleObject doleObject)
        {
            // A cell paragraph uses the table's text body, as in GetOwnerHeaderFooter. Example: an
            // OLE object in a text box in a header gives owner equal to the text box body and
            // tableDoc equal to the TextBox. Its anchor paragraph's text body is then the
            // HeaderFooter that is returned.
            Paragraph para = doleObject.OwnerParagraph;
            TableCell cell = para.Owner as TableCell;
            IDocumentObject owner;
            if (cell != null)
                owner = cell.OwnerRow.OwnerTable.OwnerTextBody;
            else
                owner = doleObject.OwnerParagraph.Owner;

            DocumentObject tableDoc = owner.Owner;
            HeaderFooter headerFooter;
            Fields.TextBox textBox = tableDoc as Fields.TextBox;
            if (textBox != null && textBox.OwnerParagraph != null)
                headerFooter = textBox.OwnerParagraph.OwnerTextBody as HeaderFooter;
            else
                headerFooter = owner as HeaderFooter;

            // When no header or footer is found, the owner of the text body is returned instead.
            if (headerFooter != null)
                return headerFooter;
            return tableDoc;
        }

        /// <summary>
        /// Opens the group element and writes its character format. A WordNamespace visitor with
        /// IsWriteShape set then writes the group's content after being attached to nzz. The flush
        /// pushes its buffered output out before the group element is closed.
        /// </summary>
        private void WriteShapGroup(ShapeObject shapeGroup)
        {
            nzz.WriteStartElement("group", odc["v"]);
            WriteCharFormat(shapeGroup.CharacterFormat);
            var ms = new System.IO.MemoryStream();
            var nameSpace = new WordNamespace(nzy, ms, this);
            nameSpace.IsWriteShape = true;
            nameSpace.XmlWri().AfterRoot(nzz);
            shapeGroup.Accept(nameSpace);
            nameSpace.XmlWri().XmlWriter.Flush();
            nzz.WriteEndElement();
        }

        /// <summary>
        /// For a group, this recurses into each child and then ends and flushes one element per
        /// child. A non-group returns at once without ending anything.
        /// </summary>
        private void WriteShapGroup(ShapeObject shapeGroup, WriterContext xmlWriter, Relationships relationsps)
        {
            new Relationships(nzz, nzy, this);
            if (!shapeGroup.IsGroup)
                return;
            foreach (DocumentObject child in shapeGroup.ChildObjects)
            {
                WriteShapGroup(child as ShapeObject, xmlWriter, relationsps);
                xmlWriter.XmlWriter.WriteEndElement();
                xmlWriter.XmlWriter.Flush();
            }
        }

        private void WritePicture(DocPicture picture)
        {
            // The relationship id is resolved before any element is opened.
            string rid = string.Empty;

            rid = GetEmbebPicture(picture, false, null);
            nzz.WriteStartElement("pict", odc["w"]);

            // The shapetype with the aspect-ratio lock is written only when LockAspectRatio is
            // false.
            if (!picture.LockAspectRatio)
            {
                nzz.WriteStartElement("shapetype", odc["v"]);
                nzz.WriteAttributeString("coordsize", R.b + R.tl);
                nzz.WriteAttributeString("o", "spt", odc["o"], R.b + R.tm);
                nzz.WriteStartElement("lock", odc["o"]);
                nzz.WriteAttributeString("v", "ext", odc["v"], R.b + "edit");
                nzz.WriteAttributeString("aspectratio", R.b + "t");
                nzz.WriteEndElement();
                nzz.WriteEndElement();
            }

            nzz.WriteStartElement("shape", odc["v"]);
            // The id is always computed but is written only for pictures with an OLE object. The
            // same id is passed to GetEmbedOleObject so that both refer to one shape.
            var shapeTypeId = R.b + this.GetPictureShapeTypeId().ToString();
            if (picture.EmbedOleObject != null)
                nzz.WriteAttributeString("id", shapeTypeId);
            nzz.WriteAttributeString("type", "#_x0000_t75");
            string style = GetPictureStyle(picture);
            nzz.WriteAttributeString("style", style);

            // The GetPolygon result is written only when the polygon has at least one point.
            if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
            {
                var index = GetPolygon(picture.WrapPolygon);
                nzz.WriteAttributeString("filled", index);
            }

            // These attributes are written only when their flags are false; true is expressed by
            // leaving them out.
            if (!picture.LayoutInCell)
                nzz.WriteAttributeString("layoutincell", odc["o"], R.b + R.d);
            if (!picture.AllowOverlap)
                nzz.WriteAttributeString("allowoverlap", odc["o"], R.b + R.d);

            nzz.WriteStartElement("imagedata", odc["v"]);
            // A null rid leaves imagedata without a relationship attribute.
            if (rid != null)
                nzz.WriteAttributeString("id", odc["r"], rid);
            if (picture.Title != null)
                nzz.WriteAttributeString("title", odc["o"], picture.Title);

            #region Contrast

            // The raw attribute value is written as gain only when Contrast differs from the
            // converted standard value of 1.
            var contrValue = (int)picture.GetShapeAttribute(264);
            if (picture.Contrast != ShapeValueConverter.ToStandardValue(1d))
                nzz.WriteAttributeString("gain", contrValue.ToString() + R.b);
            #endregion

            #region Brightness

            // The raw attribute value is written as blacklevel only when Brightness is nonzero.
            var brightness = (int)picture.GetShapeAttribute(265);
            if (picture.Brightness != 0f)
                nzz.WriteAttributeString("blacklevel", brightness.ToString() + R.b);
            #endregion

            #region ColorType

            // Any color other than Automatic sets grayscale. BlackAndWhite therefore emits both
            // grayscale and bilevel.
            if (picture.Color != PictureColor.Automatic || picture.GrayScale)
                nzz.WriteAttributeString("grayscale", R.b + "t");
            if (picture.Color == PictureColor.BlackAndWhite || picture.BiLevel)
                nzz.WriteAttributeString("bilevel", R.b + "t");
            #endregion

            // Each nonzero crop is scaled by 65536 and suffixed with R.b. For example, 0.25
            // becomes "16384". Sides with zero crop are omitted.
            if (picture.CropFromBottom != 0)
            {
                var cropValue = (picture.CropFromBottom * 65536f).ToString() + R.b;
                nzz.WriteAttributeString("b", odc["o"], cropValue);
            }
            if (picture.CropFromTop != 0)
            {
                var cropValue = (picture.CropFromTop * 65536f).ToString() + R.b;
                nzz.WriteAttributeString("t", odc["o"], cropValue);
            }
            if (picture.CropFromLeft != 0)
            {
                var cropValue = (picture.CropFromLeft * 65536f).ToString() + R.b;
                nzz.WriteAttributeString("l", odc["o"], cropValue);
            }
            if (picture.CropFromRight != 0)
            {
                var cropValue = (picture.CropFromRight * 65536f).ToString() + R.b;
                nzz.WriteAttributeString("r", odc["o"], cropValue);
            }

            #region ChomaKey

            // The chromakey attribute is written only for a non-empty color.
            if (!picture.ChromaKey.IsEmpty)
                nzz.WriteAttributeString("chromakey", odc["o"], R.b + GetColor(picture.ChromaKey));
            #endregion

            // Closes imagedata; everything after it belongs to the shape element.
            nzz.WriteEndElement();

            // Floating pictures write their border through the shape attributes, and inline
            // pictures through WriteBorders.
            if (picture.HasBorder)
            {
                if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
                    WriteTextBoxAttr((ShapeObject)picture);
                else
                    WriteBorders(picture.Borders);
            }

            WriteTextWrappingStyleOfPicture(picture.TextWrappingStyle, picture.TextWrappingType);
            // Closes the shape element after the wrapping has been written inside it.
            nzz.WriteEndElement();

            // The OLE object is written inside pict but after the shape, with oar set to true
            // first.
            if (picture.EmbedOleObject != null)
            {
                oar = true;
                GetEmbedOleObject(picture.EmbedOleObject, shapeTypeId);
            }
            // Closes the pict element opened at the start.
            nzz.WriteEndElement();
        }
    }
}
