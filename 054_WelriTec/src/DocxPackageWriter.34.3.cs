/*
 * Works out which picture collection and relationship id each picture or OLE object belongs to,
 * and writes hyperlink field markup and shapes around pictures. ResolvePictureId first finds the
 * picture's container with FindPictureContainer or FindOleContainer. It then sends header/footer
 * pictures to per-part dictionaries found through the shared headerFooters map and
 * EnsurePartsByFolder. All other pictures go to body, footnote or comment dictionaries.
 * GetOrAddPictureKey makes sure an image already stored in a dictionary gets back its existing key
 * instead of a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

using WelriTec.Collections;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
	private void WriteFieldPicture(DocPicture picture)
	{
		IDocumentObject item = picture;
		// Checks only the object exactly two siblings before the picture; if either step runs off
		// the start of the sibling list, item is null and nothing is written.
		for (int step = 0; step < 2; step++)
		{
			item = item.PreviousSibling;
			if (item == null)
			{
				break;
			}
		}
		if (item == null || !(item is Field))
		{
			return;
		}
		Field field = item as Field;
		if (field.Type != FieldType.FieldHyperlink)
		{
			return;
		}
		// The field's markup goes inside an element that is opened here and closed by vcq once
		// WriteField returns.
		writer.vcr(ColumnCollection.b("", 9), namespaceMap[ColumnCollection.b("", 9)]);
		writer.vcp(ColumnCollection.b("", 9), ColumnCollection.b("", 9), null, namespaceMap[ColumnCollection.b("", 9)]);
		WriteField(field);
		writer.vcq();
	}

	internal string ResolvePictureId(DocPicture picture, bool isOleObject, DocOleObject oleObject)
	{
		// This fresh id is returned as is when the container matches none of the kinds tested
		// below.
		string id = NextNumberedId();
		IDocumentObject container;
		if (isOleObject)
		{
			container = FindOleContainer(oleObject);
		}
		else
		{
			container = FindPictureContainer(picture);
		}
		TrackPictureType(picture);
		// Header/footer containers are tested first, including a container whose owner is a
		// header/footer, so their pictures never reach the body or footnote dictionaries.
		if (container is HeaderFooter)
		{
			return GetHeaderFooterPictureId(container as HeaderFooter, picture);
		}
		if (container.Owner != null && container.Owner is HeaderFooter)
		{
			HeaderFooter headerFooter = container.Owner as HeaderFooter;
			return GetHeaderFooterPictureId(headerFooter, picture);
		}
		if (container is Section || container is TextBox || container is TableRow || container is Paragraph || container is SDTContent || container is StructureDocumentTag)
		{
			id = GetOrAddPictureKey(adnt(), picture.ImageRecord);
		}
		if (container is Footnote)
		{
			// Footnotes whose FootnoteType is not Footnote go to a different dictionary from plain
			// footnotes.
			if ((container as Footnote).FootnoteType != FootnoteType.Footnote)
			{
				id = GetOrAddPictureKey(adnw(), picture.ImageRecord);
			}
			else
			{
				id = GetOrAddPictureKey(adnv(), picture.ImageRecord);
			}
		}
		if (container is Comment)
		{
			id = GetOrAddPictureKey(adnx(), picture.ImageRecord);
		}
		return id;
	}

	private string GetOrAddPictureKey(Dictionary<string, BlipImage> pictures, BlipImage image)
	{
		string key = string.Empty;
		// If the image is already present, it keeps its first key, so one image is stored once per
		// dictionary and shares one id.
		if (!pictures.ContainsValue(image))
		{
			key = NextNumberedId();
			pictures.Add(key, image);
			return key;
		}
		foreach (string existing in pictures.Keys)
		{
			if (object.ReferenceEquals(image, pictures[existing]))
			{
				key = existing;
				break;
			}
		}
		return key;
	}

	private void RegisterHeaderFooterPicture(string key, HeaderFooter headerFooter, BlipImage image)
	{
		string headerFooterKey = string.Empty;
		// Adds the image under every key in headerFooters that refers to this same header/footer
		// object; Dictionary.Add throws if that part already holds the key.
		foreach (HeaderFooterType type in headerFooters.Keys)
		{
			Dictionary<string, HeaderFooter> byKey = headerFooters[type];
			foreach (string candidate in byKey.Keys)
			{
				if (!object.ReferenceEquals(byKey[candidate], headerFooter))
				{
					continue;
				}
				headerFooterKey = candidate;
				Dictionary<string, BlipImage> pictures;
				if (!EnsurePartsByFolder().ContainsKey(headerFooterKey))
				{
					pictures = new Dictionary<string, BlipImage>();
					pictures.Add(key, image);
					EnsurePartsByFolder().Add(headerFooterKey, pictures);
				}
				else
				{
					pictures = EnsurePartsByFolder()[headerFooterKey];
					pictures.Add(key, image);
				}
			}
		}
	}

	private string GetHeaderFooterPictureId(HeaderFooter headerFooter, DocPicture picture)
	{
		TrackPictureType(picture);
		string id = string.Empty;
		string headerFooterKey = string.Empty;
		// Returns an empty string when the header/footer is not in headerFooters. If several keys
		// refer to it, the id from the last match is returned.
		foreach (HeaderFooterType type in headerFooters.Keys)
		{
			Dictionary<string, HeaderFooter> byKey = headerFooters[type];
			foreach (string candidate in byKey.Keys)
			{
				if (!object.ReferenceEquals(byKey[candidate], headerFooter))
				{
					continue;
				}
				headerFooterKey = candidate;
				Dictionary<string, BlipImage> pictures;
				if (!EnsurePartsByFolder().ContainsKey(headerFooterKey))
				{
					pictures = new Dictionary<string, BlipImage>();
					id = GetOrAddPictureKey(pictures, picture.ImageRecord);
					EnsurePartsByFolder().Add(headerFooterKey, pictures);
				}
				else
				{
					pictures = EnsurePartsByFolder()[headerFooterKey];
					id = GetOrAddPictureKey(pictures, picture.ImageRecord);
				}
			}
		}
		return id;
	}

	/// <summary>
	/// Returns the first key whose entry is this exact header/footer instance, or null when none
	/// is.
	/// </summary>
	private string FindHeaderFooterKey(HeaderFooter headerFooter)
	{
		foreach (HeaderFooterType type in headerFooters.Keys)
		{
			Dictionary<string, HeaderFooter> byKey = headerFooters[type];
			foreach (string candidate in byKey.Keys)
			{
				if (object.ReferenceEquals(byKey[candidate], headerFooter))
				{
					return candidate;
				}
			}
		}
		return null;
	}

	private IDocumentObject FindPictureContainer(DocPicture picture)
	{
		// The owner is resolved in this order: the direct owner, then aei when there is no owner,
		// and for a picture inside an OLE object, that object's paragraph.
		DocumentObject owner = picture.Owner;
		if (owner == null && picture.aei != null)
		{
			owner = picture.aei;
		}
		Paragraph paragraph = null;
		if (picture.Owner is DocOleObject)
		{
			owner = (picture.Owner as DocOleObject).OwnerParagraph;
		}
		if (owner is SDTInlineContent)
		{
			if (owner.Owner is SDTInlineContent)
			{
				paragraph = (owner.Owner as SDTInlineContent).OwnerParagraph;
			}
			if (owner.Owner is StructureDocumentTagInline)
			{
				paragraph = (owner.Owner as StructureDocumentTagInline).OwnerParagraph;
			}
		}
		else if (owner is Paragraph)
		{
			paragraph = owner as Paragraph;
		}
		else if (owner is GroupShape)
		{
			paragraph = (owner as ParagraphBase).fq();
		}
		DocumentObject ancestor = paragraph.Owner;
		// Climbs all the way up the owner chain, so a picture nested anywhere under a
		// header/footer, for example in a table, resolves to that header/footer.
		while (ancestor != null && !(ancestor is HeaderFooter))
		{
			ancestor = ancestor.Owner;
		}
		if (ancestor is HeaderFooter)
		{
			return ancestor;
		}
		// For a table cell, the table's own text body is used instead of the cell, so the returned
		// container is the owner of the table's body.
		TableCell cell = paragraph.Owner as TableCell;
		IDocumentObject body;
		if (cell == null)
		{
			body = paragraph.Owner;
		}
		else
		{
			body = cell.OwnerRow.OwnerTable.OwnerTextBody;
		}
		return body.Owner;
	}

	private IDocumentObject FindOleContainer(DocOleObject oleObject)
	{
		Paragraph paragraph = oleObject.OwnerParagraph;
		TableCell cell = paragraph.Owner as TableCell;
		IDocumentObject body;
		if (cell == null)
		{
			body = oleObject.OwnerParagraph.Owner;
		}
		else
		{
			body = cell.OwnerRow.OwnerTable.OwnerTextBody;
		}
		DocumentObject container = body.Owner;
		HeaderFooter headerFooter;
		// A text box anchored in a header/footer paragraph resolves to that header/footer, so its
		// OLE objects are stored with the header/footer's pictures.
		if (container is TextBox && (container as TextBox).OwnerParagraph != null)
		{
			headerFooter = (container as TextBox).OwnerParagraph.OwnerTextBody as HeaderFooter;
		}
		else
		{
			headerFooter = body as HeaderFooter;
		}
		if (headerFooter == null)
		{
			return container;
		}
		return headerFooter;
	}

	private void WriteShape(ShapeObject shape)
	{
		writer.vcr(ColumnCollection.b("", 9), namespaceMap[ColumnCollection.b("", 9)]);
		WriteCharacterFormat(shape.CharacterFormat);
		// The shape is written by a separate visitor that writes into this writer. The shape's
		// markup therefore lands between the character format and the closing vcq.
		Stream stream = new MemoryStream();
		AuthorSource source = new AuthorSource(adit, stream, this);
		((AttributeSource)source).__n5feceb66ffc86f38d952786c(true);
		source.__n4523540f1504cd17100c4835().oma(writer);
		shape.Accept(source);
		source.__n4523540f1504cd17100c4835().olz().vct();
		writer.vcq();
	}

	private void WriteShapeTree(ShapeObject shape, AttributeWriter attributeWriter, ShapeGroupWriter groupWriter)
	{
		new ShapeGroupWriter(writer, adit, this);
		// Non-group shapes return at once. For a group, each child is handled recursively before
		// the two closing calls on attributeWriter for that child.
		if (!shape.IsGroup)
		{
			return;
		}
		foreach (DocumentObject child in shape.ChildObjects)
		{
			WriteShapeTree(child as ShapeObject, attributeWriter, groupWriter);
			attributeWriter.olz().vcq();
			attributeWriter.olz().vct();
		}
	}
}
