/*
 * Finds the container object for pictures and OLE objects, and writes shapes and pictures as
 * markup through the shared `writer`, `tagNames`, `document` and `bufferSize` state. The two
 * finder methods climb owner chains, stepping through table cells, rows and tables. They return a
 * `HeaderFooter` when one encloses the item and otherwise the owner of the text body. `WriteShape`
 * sends a shape through a nested document context that writes into the same markup writer.
 * `WritePicture2` emits a picture element with style, image data, crop, border and wrapping
 * output, then any embedded OLE object linked by a generated shape id.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

using System.IO;


internal partial class DocxPackageWriter : IDisposable
{
    private IDocumentObject FindPictureContainer(DocPicture picture)
	{
		Paragraph paragraph = null;
		DocumentObject current = null;
		TableCell tableCell = null;
		IDocumentObject container = null;
		// A picture with no owner falls back to its `DetachedOwner`; an OLE object owner overrides
		// both with the OLE object's paragraph.
		DocumentObject node = picture.Owner;

		if (node == null && picture.DetachedOwner != null)
		{
			node = picture.DetachedOwner;
		}
		if (picture.Owner is DocOleObject)
		{
			node = ((DocOleObject)picture.Owner).OwnerParagraph;
		}
		// For inline content-control content, the paragraph comes from the enclosing tag; if
		// `node.Owner` is neither tag type, `paragraph` stays null.
		if (node is SDTInlineContent)
		{
			if (node.Owner is SDTInlineContent)
			{
				paragraph = ((SDTInlineContent)node.Owner).OwnerParagraph;
			}
			if (node.Owner is StructureDocumentTagInline)
			{
				paragraph = ((StructureDocumentTagInline)node.Owner).OwnerParagraph;
			}
		}
		else if (node is Paragraph)
		{
			paragraph = (Paragraph)node;
		}
		else if (node is ShapeGroup)
		{
			paragraph = ((ShapeGroup)node).OwnerParagraph;
		}
		// Walk up the whole owner chain, so a picture anywhere under a header or footer, even
		// inside nested tables, resolves to that `HeaderFooter`.
		current = paragraph.Owner;
		while (current != null && !(current is HeaderFooter))
		{
			current = current.Owner;
		}
		if (current is HeaderFooter)
		{
			return current;
		}
		// Inside a table the paragraph's owner is a cell, so climb cell, then row, then table, to
		// the text body holding the table; the result is that body's owner.
		tableCell = paragraph.Owner as TableCell;
		if (tableCell == null)
		{
			container = paragraph.Owner;
		}
		else
		{
			container = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
		}
		return container.Owner;
	}

    private IDocumentObject FindOleContainer(DocOleObject oleObject)
	{
		HeaderFooter headerFooter = null;
		IDocumentObject body = null;
		Paragraph ownerParagraph = oleObject.OwnerParagraph;
		// Same cell-to-text-body climb as in `FindPictureContainer`, but without walking the full
		// owner chain.
		TableCell tableCell = ownerParagraph.Owner as TableCell;
		if (tableCell == null)
		{
			body = oleObject.OwnerParagraph.Owner;
		}
		else
		{
			body = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
		}
		DocumentObject owner = body.Owner;
		// A text box anchored in a header or footer paragraph yields that `HeaderFooter`; the `as`
		// cast gives null for any other anchor, so `owner` is returned.
		if (owner is TextBox && ((TextBox)owner).OwnerParagraph != null)
		{
			headerFooter = ((TextBox)owner).OwnerParagraph.OwnerTextBody as HeaderFooter;
		}
		else
		{
			headerFooter = body as HeaderFooter;
		}
		if (headerFooter == null)
		{
			return owner;
		}
		return headerFooter;
	}

    private void WriteShape(ShapeObject shape)
	{
		int num = 13;
		writer.WriteStartElement(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)]);
		WriteRunProperties(shape.CharacterFormat);
		// The context receives `writer` as its markup writer, so the shape's markup lands inside
		// the element opened above, not in this stream.
		Stream stream = new MemoryStream();
		DocumentContext9 context = new DocumentContext9(document, stream, this);
		((IDocumentContext)context).SetNested(true);
		context.GetWriter().SetMarkupWriter(writer);
		// The encoder buffer size is handed in and read back, so any change made while writing
		// this shape carries over to later writes.
		StringEncoder.SetBufferSize(bufferSize);
		shape.Accept(context);
		bufferSize = StringEncoder.GetBufferSize();
		// Flushing before the end tag keeps the nested output ahead of the closing element.
		context.GetWriter().GetMarkupWriter().Flush();
		writer.WriteEndElement();
	}

	private void WriteShapeChildren(ShapeObject shape, DocumentWriter3 shapeWriter, DocumentWriter parentWriter)
	{
		new DocumentWriter(writer, document, this);
		// Only group shapes recurse; each child is followed by one end element and a flush on
		// `shapeWriter`'s markup writer.
		if (!shape.IsGroup)
		{
			return;
		}
		foreach (DocumentObject childObject in shape.ChildObjects)
		{
			WriteShapeChildren(childObject as ShapeObject, shapeWriter, parentWriter);
			shapeWriter.GetMarkupWriter().WriteEndElement();
			shapeWriter.GetMarkupWriter().Flush();
		}
	}

	private void WritePicture2(DocPicture picture)
	{
		string source = ResolvePictureSource(picture, false, null);
		int num = 12;
		writer.WriteStartElement(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)]);
		// With the aspect ratio unlocked, an extra nested element pair is written before the shape
		// element.
		if (!picture.LockAspectRatio)
		{
			writer.WriteStartElement(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)]);
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), BookmarkStart.DecodeString("", num));
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], BookmarkStart.DecodeString("", num));
			writer.WriteStartElement(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)]);
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], BookmarkStart.DecodeString("", num));
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), BookmarkStart.DecodeString("", num));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteStartElement(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)]);
		// The id is a prefix plus the next `NextRevision()` value, so each call gets a fresh id.
		// It is written as an attribute only when an OLE object is embedded, and passed to
		// `WriteOleObject` below.
		string shapeId = BookmarkStart.DecodeString("", num) + NextRevision().ToString();
		if (picture.EmbedOleObject != null)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), shapeId);
		}
		writer.WriteAttribute(BookmarkStart.DecodeString("", num), BookmarkStart.DecodeString("", num));
		string style = PictureToCss(picture);
		writer.WriteAttribute(BookmarkStart.DecodeString("", num), style);
		// A wrap polygon attribute is written only for a non-null, non-empty polygon.
		if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
		{
			string strVal = FormatPolygon(picture.WrapPolygon);
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), strVal);
		}
		if (!picture.LayoutInCell)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], BookmarkStart.DecodeString("", num));
		}
		if (!picture.AllowOverlap)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], BookmarkStart.DecodeString("", num));
		}
		writer.WriteStartElement(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)]);
		// The image-data element is still written when `source` is null, just without that
		// attribute.
		if (source != null)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], source);
		}
		if (picture.Title != null)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], picture.Title);
		}
		// The raw shape property values are written, but only when `Contrast` differs from 1.0 or
		// `Brightness` from 0.
		int contrast = (int)picture.GetShapeProperty(264);
		if (picture.Contrast != UnitConverter2.ToSingle(1.0))
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), contrast.ToString() + BookmarkStart.DecodeString("", num));
		}
		int brightness = (int)picture.GetShapeProperty(265);
		if (picture.Brightness != 0f)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), brightness.ToString() + BookmarkStart.DecodeString("", num));
		}
		if (picture.Color != PictureColor.Automatic || picture.GrayScale)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), BookmarkStart.DecodeString("", num));
		}
		if (picture.Color == PictureColor.BlackAndWhite || picture.BiLevel)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), BookmarkStart.DecodeString("", num));
		}
		// Crop fractions are scaled by 65536 before the suffix; for example, 0.25 becomes "16384"
		// plus the suffix. Zero crops are omitted.
		if (picture.CropFromBottom != 0f)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], (picture.CropFromBottom * 65536f).ToString() + BookmarkStart.DecodeString("", num));
		}
		if (picture.CropFromTop != 0f)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], (picture.CropFromTop * 65536f).ToString() + BookmarkStart.DecodeString("", num));
		}
		if (picture.CropFromLeft != 0f)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], (picture.CropFromLeft * 65536f).ToString() + BookmarkStart.DecodeString("", num));
		}
		if (picture.CropFromRight != 0f)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], (picture.CropFromRight * 65536f).ToString() + BookmarkStart.DecodeString("", num));
		}
		if (!picture.ChromaKey.IsEmpty)
		{
			writer.WriteAttribute(BookmarkStart.DecodeString("", num), tagNames[BookmarkStart.DecodeString("", num)], BookmarkStart.DecodeString("", num) + FormatColor(picture.ChromaKey));
		}
		writer.WriteEndElement();
		// Borders are written only when `HasBorder` is set: floating pictures through
		// `WriteShapeProperties`, inline ones through `WriteBorders`.
		if (picture.HasBorder)
		{
			if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
			{
				WriteShapeProperties(picture);
			}
			else
			{
				WriteBorders(picture.Borders);
			}
		}
		WriteTextWrapping(picture.TextWrappingStyle, picture.TextWrappingType);
		writer.WriteEndElement();
		// The OLE object is written after the shape element closes but inside the outer element,
		// and `hasBodyPart` is set first.
		if (picture.EmbedOleObject != null)
		{
			hasBodyPart = true;
			WriteOleObject(picture.EmbedOleObject, shapeId);
		}
		writer.WriteEndElement();
	}
}
