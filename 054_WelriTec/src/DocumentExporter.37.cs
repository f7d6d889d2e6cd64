/*
 * Resolves which container a picture or OLE object belongs to, and writes shapes and pictures for
 * this exporter. The two container lookups climb the owner chain from the object's paragraph. They
 * prefer an enclosing header or footer, and otherwise step past a table to the text body that
 * holds it. WriteShape hands a shape to a nested WordMlExporter built over a memory stream, with
 * the name counter carried across through DocumentValueCodec. WritePicture emits the picture's
 * attributes, image adjustments, crop, border and wrapping, then an embedded OLE object when one
 * is attached.
 */
using System;
using System.IO;

internal partial class DocumentExporter : IDisposable
{
    private WelriTec.Interface.IDocumentObject GetPictureContainer(WelriTec.Fields.DocPicture picture)
    {
        WelriTec.Documents.Paragraph paragraph = null;
        // Starts from the picture's owner and falls back to hbz when the owner is null; a picture
        // owned by an OLE object is resolved through that object's paragraph instead.
        WelriTec.DocumentObject documentObject = picture.Owner;
        if (documentObject == null && picture.hbz != null)
        {
            documentObject = picture.hbz;
        }

        if (picture.Owner is WelriTec.Fields.DocOleObject)
        {
            documentObject = ((WelriTec.Fields.DocOleObject)picture.Owner).OwnerParagraph;
        }

        // For inline content, the paragraph comes from the content's owner, which may be nested
        // inline content or an inline structure tag.
        if (documentObject is WelriTec.Documents.SDTInlineContent)
        {
            if (documentObject.Owner is WelriTec.Documents.SDTInlineContent)
            {
                paragraph = ((WelriTec.Documents.SDTInlineContent)documentObject.Owner).OwnerParagraph;
            }
            if (documentObject.Owner is WelriTec.Documents.StructureDocumentTagInline)
            {
                paragraph = ((WelriTec.Documents.StructureDocumentTagInline)documentObject.Owner).OwnerParagraph;
            }
        }
        else if (documentObject is WelriTec.Documents.Paragraph)
        {
            paragraph = (WelriTec.Documents.Paragraph)documentObject;
        }
        else if (documentObject is WelriTec.Fields.ShapeGroup)
        {
            // A shape group is cast to ParagraphBase, and its ᝌ() result is used as the paragraph.
            paragraph = ((WelriTec.Fields.ParagraphBase)documentObject).ᝌ();
        }

        // Checks every ancestor of the paragraph, so a header or footer anywhere above it, even
        // through tables or other nesting, wins over the body-based result below.
        WelriTec.DocumentObject hf = paragraph.Owner;
        while (hf != null && !(hf is WelriTec.HeaderFooter))
        {
            hf = hf.Owner;
        }
        if (hf is WelriTec.HeaderFooter)
        {
            return hf;
        }

        // A paragraph directly in a table cell resolves through the cell's row and table to the
        // text body holding the table, so the result is that body's owner rather than the cell's.
        WelriTec.TableCell tableCell = paragraph.Owner as WelriTec.TableCell;
        WelriTec.Interface.IDocumentObject textBody;
        if (tableCell != null)
        {
            textBody = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
        }
        else
        {
            textBody = paragraph.Owner;
        }

        return textBody.Owner;
    }

    /// <summary>
    /// Unlike GetPictureContainer, this looks for a header or footer at only one level. It checks
    /// the text body itself or, when the body's owner is a text box anchored in a paragraph, that
    /// paragraph's text body; otherwise it returns the body's owner.
    /// </summary>
    private WelriTec.Interface.IDocumentObject GetOleContainer(WelriTec.Fields.DocOleObject oleObject)
    {
        WelriTec.Documents.Paragraph paragraph = oleObject.OwnerParagraph;
        WelriTec.TableCell tableCell = paragraph.Owner as WelriTec.TableCell;
        WelriTec.Interface.IDocumentObject generalDocumentObject;
        if (tableCell != null)
        {
            generalDocumentObject = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
        }
        else
        {
            generalDocumentObject = oleObject.OwnerParagraph.Owner;
        }

        WelriTec.DocumentObject container = generalDocumentObject.Owner;
        WelriTec.HeaderFooter hf;
        if (container is WelriTec.Fields.TextBox && ((WelriTec.Fields.TextBox)container).OwnerParagraph != null)
        {
            hf = ((WelriTec.Fields.TextBox)container).OwnerParagraph.OwnerTextBody as WelriTec.HeaderFooter;
        }
        else
        {
            hf = generalDocumentObject as WelriTec.HeaderFooter;
        }

        if (hf == null)
        {
            return container;
        }
        return hf;
    }

    private void WriteShape(WelriTec.Fields.ShapeObject shape)
    {
        writer.ᜃ(WelriTec.BookmarkStart.b("", 14), namespaceMap[WelriTec.BookmarkStart.b("", 14)]);
        WriteCharacterFormat2(shape.CharacterFormat);
        // The nested exporter writes into a fresh memory stream of its own, and true is passed to
        // its SetLinked.
        System.IO.Stream stream = new System.IO.MemoryStream();
        WordMlExporter exporter = new WordMlExporter(document, stream, this);
        ((IDocumentPart)exporter).SetLinked(true);
        exporter.__n01485efd6a05ab365aec7ee8().ᜀ(writer);

        // The name index is handed to the shared codec before the visit and read back after it, so
        // names made by the nested exporter continue this exporter's BufferSize count; the set
        // must precede Accept and the read must follow it for the count to carry over.
        DocumentValueCodec.SetCurrentNameIndex(BufferSize);
        shape.Accept(exporter);
        BufferSize = DocumentValueCodec.GetCurrentNameIndex();
        exporter.__n01485efd6a05ab365aec7ee8().ᜏ().ᜅ();
        writer.ᜁ();
    }

    /// <summary>
    /// Recurses only into group shapes, so a non-group shape returns at once; each child of a group
    /// is visited depth-first, with the two valueWriter.ᜏ() calls made after each child returns.
    /// </summary>
    private void WriteShapeChildren(WelriTec.Fields.ShapeObject shape, FieldValueWriter valueWriter, ChildObjectWriter childWriter)
    {
        new ChildObjectWriter(writer, document, this);
        if (!shape.IsGroup)
        {
            return;
        }

        foreach (WelriTec.DocumentObject child in shape.ChildObjects)
        {
            WriteShapeChildren(child as WelriTec.Fields.ShapeObject, valueWriter, childWriter);
            valueWriter.ᜏ().ᜁ();
            valueWriter.ᜏ().ᜅ();
        }
    }

    /// <summary>
    /// The Picture Object
    /// </summary>
    private void WritePicture(WelriTec.Fields.DocPicture picture)
    {
        string objName = string.Empty;
        // GetPictureKey may return null, in which case the objName write further down is skipped.
        objName = GetPictureKey(picture, false, null);
        writer.ᜃ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)]);

        if (!picture.LockAspectRatio)
        {
            writer.ᜃ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)]);
            writer.ᜂ(WelriTec.BookmarkStart.b("", 18), WelriTec.BookmarkStart.b("", 18));
            writer.ᜀ(WelriTec.BookmarkStart.b("", 18), WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], WelriTec.BookmarkStart.b("", 18));
            writer.ᜃ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)]);
            writer.ᜀ(WelriTec.BookmarkStart.b("", 18), WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], WelriTec.BookmarkStart.b("", 18));
            writer.ᜂ(WelriTec.BookmarkStart.b("", 18), WelriTec.BookmarkStart.b("", 18));
            writer.ᜁ();
            writer.ᜁ();
        }

        writer.ᜃ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)]);
        // NextNoteNumber is consumed for every picture, even when no OLE object uses the id; the
        // same id is written here and passed to WriteOleObject at the end, which ties the two
        // together.
        string id = WelriTec.BookmarkStart.b("", 18) + NextNoteNumber().ToString();
        if (picture.EmbedOleObject != null)
        {
            writer.ᜂ(WelriTec.BookmarkStart.b("", 18), id);
        }

        writer.ᜂ(WelriTec.BookmarkStart.b("", 18), WelriTec.BookmarkStart.b("", 18));
        string attributes = FormatPictureAttributes(picture);
        writer.ᜂ(WelriTec.BookmarkStart.b("", 18), attributes);

        // Null and empty wrap polygons both write nothing.
        if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
        {
            string wrapEdit = JoinStyleProperties(picture.WrapPolygon);
            writer.ᜂ(WelriTec.BookmarkStart.b("", 18), wrapEdit);
        }

        if (!picture.LayoutInCell)
        {
            writer.ᜁ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], WelriTec.BookmarkStart.b("", 18));
        }

        if (!picture.AllowOverlap)
        {
            writer.ᜁ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], WelriTec.BookmarkStart.b("", 18));
        }

        writer.ᜃ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)]);
        if (objName != null)
        {
            writer.ᜁ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], objName);
        }
        if (picture.Title != null)
        {
            writer.ᜁ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], picture.Title);
        }

        // The written value comes from shape attribute 264, while the test uses the Contrast
        // property; a contrast equal to DoubleToFixed(1.0) writes nothing.
        int contrast = (int)picture.GetShapeAttribute(264);
        if (picture.Contrast != UnitConverter.DoubleToFixed(1.0))
        {
            writer.ᜂ(WelriTec.BookmarkStart.b("", 18), contrast.ToString() + WelriTec.BookmarkStart.b("", 18));
        }

        // Likewise, the value comes from attribute 265 and is written only when the Brightness
        // property is nonzero.
        int brightness = (int)picture.GetShapeAttribute(265);
        if (picture.Brightness != 0)
        {
            writer.ᜂ(WelriTec.BookmarkStart.b("", 18), brightness.ToString() + WelriTec.BookmarkStart.b("", 18));
        }

        // The two colour checks are independent, so a grayscale picture that is also bi-level
        // writes both values.
        if (picture.Color != WelriTec.Documents.PictureColor.Automatic || picture.GrayScale)
        {
            writer.ᜂ(WelriTec.BookmarkStart.b("", 18), WelriTec.BookmarkStart.b("", 18));
        }

        if (picture.Color == WelriTec.Documents.PictureColor.BlackAndWhite || picture.BiLevel)
        {
            writer.ᜂ(WelriTec.BookmarkStart.b("", 18), WelriTec.BookmarkStart.b("", 18));
        }

        // Each nonzero crop is scaled by 65536 before formatting, so a crop of 0.25 becomes 16384;
        // zero crops are omitted.
        if (picture.CropFromBottom != 0)
            writer.ᜁ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], (picture.CropFromBottom * 65536f).ToString() + WelriTec.BookmarkStart.b("", 18));
        if (picture.CropFromTop != 0)
            writer.ᜁ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], (picture.CropFromTop * 65536f).ToString() + WelriTec.BookmarkStart.b("", 18));
        if (picture.CropFromLeft != 0)
            writer.ᜁ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], (picture.CropFromLeft * 65536f).ToString() + WelriTec.BookmarkStart.b("", 18));
        if (picture.CropFromRight != 0)
            writer.ᜁ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], (picture.CropFromRight * 65536f).ToString() + WelriTec.BookmarkStart.b("", 18));

        // Only a non-empty chroma key is written, as the prefix followed by ColorToRgbString of
        // the key.
        if (!picture.ChromaKey.IsEmpty)
            writer.ᜁ(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], WelriTec.BookmarkStart.b("", 18) + ColorToRgbString(picture.ChromaKey));

        writer.ᜁ();

        // Draw border
        if (picture.HasBorder)
        {
            // Bordered floating pictures go through WriteShapeProperties, while inline ones write
            // the Borders collection directly; pictures without a border write neither.
            if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
            {
                WriteShapeProperties(picture);
            }
            else
            {
                WriteBorders(picture.Borders);
            }
        }

        // Pic wrap info
        {
            // Wrapping is written for every picture, inline or not, from both the wrapping style
            // and the wrapping type.
            ApplyTextWrapping(picture.TextWrappingStyle, picture.TextWrappingType);
            writer.ᜁ();
        }

        if (picture.EmbedOleObject != null)
        {
            // hasEmbeddedField is set before the OLE object is written, and the object reuses the
            // id generated above.
            hasEmbeddedField = true;
            WriteOleObject(picture.EmbedOleObject, id);
        }

        writer.ᜁ();
    }
}
