internal partial class DocumentFieldWriter : System.IDisposable
{
	/// <summary>
	/// Finds the object that hosts a picture's paragraph. It starts from the picture's owner, or
	/// its fallback owner when the owner is null, and from that reaches the paragraph. It then
	/// climbs the owner chain to the nearest HeaderFooter. If no HeaderFooter is found, it returns
	/// the owner of the body that holds the paragraph.
	/// </summary>
	private WelriTec.Interface.IDocumentObject GetPictureOwner(WelriTec.Fields.DocPicture picture)
	{
		WelriTec.DocumentObject owner = picture.Owner;
		if (owner == null && picture.FallbackOwner != null)
		{
			owner = picture.FallbackOwner;
		}
		WelriTec.Documents.Paragraph paragraph = null;
		// This checks picture.Owner rather than the fallback, so a direct OLE owner replaces
		// whatever was chosen above with the OLE object's paragraph.
		if (picture.Owner is WelriTec.Fields.DocOleObject)
		{
			owner = ((WelriTec.Fields.DocOleObject)picture.Owner).OwnerParagraph;
		}
		// For SDTInlineContent, only the owner's own owner is inspected. An SDTInlineContent or
		// StructureDocumentTagInline found there supplies the paragraph.
		if (owner is WelriTec.Documents.SDTInlineContent)
		{
			if (owner.Owner is WelriTec.Documents.SDTInlineContent)
			{
				paragraph = ((WelriTec.Documents.SDTInlineContent)owner.Owner).OwnerParagraph;
			}
			if (owner.Owner is WelriTec.Documents.StructureDocumentTagInline)
			{
				paragraph = ((WelriTec.Documents.StructureDocumentTagInline)owner.Owner).OwnerParagraph;
			}
		}
		else if (owner is WelriTec.Documents.Paragraph)
		{
			paragraph = (WelriTec.Documents.Paragraph)owner;
		}
		else if (owner is WelriTec.Fields.ShapeGroup)
		{
			// A ShapeGroup is treated as a ParagraphBase so that it can search upward for its
			// enclosing paragraph.
			paragraph = ((WelriTec.Fields.ParagraphBase)owner).FindOwnerParagraph();
		}
		WelriTec.DocumentObject container = paragraph.Owner;
		// The loop stops either at the first HeaderFooter or when the chain ends at a null owner.
		while (container != null && !(container is WelriTec.HeaderFooter))
		{
			container = container.Owner;
		}
		// Being inside a header or footer takes priority over being in a table or body: the
		// HeaderFooter itself is the result.
		if (container is WelriTec.HeaderFooter)
		{
			return container;
		}
		// Only a table cell that directly owns the paragraph is considered. In that case the
		// table's text body is used, so the result is the table body's owner, not something inside
		// the cell.
		WelriTec.TableCell tableCell = paragraph.Owner as WelriTec.TableCell;
		WelriTec.Interface.IDocumentObject body;
		if (tableCell != null)
		{
			body = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
		}
		else
		{
			body = paragraph.Owner;
		}
		return body.Owner;
	}

	/// <summary>
	/// Uses the same body lookup as GetPictureOwner, starting from the OLE object's paragraph: a
	/// table cell parent redirects to the table's text body. When the body's owner is a text box
	/// anchored in a paragraph, the header/footer test uses that anchoring paragraph's text body;
	/// otherwise it tests the body itself. It returns the HeaderFooter when one is found, and
	/// otherwise the body's owner.
	/// </summary>
	private WelriTec.Interface.IDocumentObject FindOleContainer(WelriTec.Fields.DocOleObject oleObject)
	{
		WelriTec.Documents.Paragraph ownerParagraph = oleObject.OwnerParagraph;
		WelriTec.TableCell tableCell = ownerParagraph.Owner as WelriTec.TableCell;
		WelriTec.Interface.IDocumentObject documentObject;
		if (tableCell == null)
		{
			documentObject = oleObject.OwnerParagraph.Owner;
		}
		else
		{
			documentObject = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
		}
		WelriTec.DocumentObject container = documentObject.Owner;
		WelriTec.HeaderFooter headerFooter;
		WelriTec.Fields.TextBox textBox = container as WelriTec.Fields.TextBox;
		if (textBox != null && textBox.OwnerParagraph != null)
		{
			headerFooter = textBox.OwnerParagraph.OwnerTextBody as WelriTec.HeaderFooter;
		}
		else
		{
			headerFooter = documentObject as WelriTec.HeaderFooter;
		}
		if (headerFooter != null)
		{
			return headerFooter;
		}
		return container;
	}

	/// <summary>
	/// Writes a shape inside one wrapping element. After the character formatting, the shape is
	/// handed to a ContextHolder visitor whose attribute sink is pointed at this writer, so the
	/// visit's output lands in the same stream.
	/// </summary>
	private void ExportShape(global::ShapeObject shape)
	{
		int stringKey = 17;
		writer.StartElementInNamespace(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)]);
		WriteCharacterProperties(shape.CharacterFormat);
		System.IO.Stream stream = new System.IO.MemoryStream();
		ContextHolder obj = new ContextHolder(document, stream, this);
		((IDocumentElement)obj).SetEnabled(true);
		obj.GetAttributeSink().SetWriter(writer);
		// The counter is passed in before Accept and copied back after it, so bookmarkCounter
		// reflects any advance made during the visit.
		ValueFormatter.SetCounter(bookmarkCounter);
		shape.Accept(obj);
		bookmarkCounter = ValueFormatter.GetCounter();
		// The sink's writer is flushed before the wrapping element is closed.
		obj.GetAttributeSink().GetWriter().Flush();
		writer.EndElement();
	}

	/// <summary>
	/// Recurses depth-first over a group shape's children, and returns at once for a shape that is
	/// not a group. After each child returns, one element is closed and the sink's writer is
	/// flushed, so every child accounts for exactly one EndElement.
	/// </summary>
	private void ExportShapeGroup(global::ShapeObject shape, AttributeSink sink, ShapeTreeWalker walker)
	{
		new ShapeTreeWalker(writer, document, this);
		if (!shape.IsGroup)
		{
			return;
		}
		foreach (WelriTec.DocumentObject child in shape.ChildObjects)
		{
			ExportShapeGroup(child as global::ShapeObject, sink, walker);
			sink.GetWriter().EndElement();
			sink.GetWriter().Flush();
		}
	}

	/// <summary>
	/// Writes a picture as nested elements. Inside an outer element, an optional block is written
	/// when the aspect ratio is not locked. Then comes a shape element with style, wrap polygon and
	/// layout flags, containing an image element with markup, title, tone, color-mode, crop and
	/// chroma-key attributes. Borders or shape properties and wrapping follow, and OLE properties
	/// are written last when an OLE object is embedded.
	/// </summary>
	private void ExportPicture(WelriTec.Fields.DocPicture picture)
	{
		int stringKey = 16;
		string markup = GetPictureMarkup(picture, false, null);
		writer.StartElementInNamespace(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)]);
		// This branch opens two elements and closes both before the shape element begins, so the
		// nesting depth is unchanged afterwards.
		if (!picture.LockAspectRatio)
		{
			writer.StartElementInNamespace(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)]);
			writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
			writer.WriteFullAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
			writer.StartElementInNamespace(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)]);
			writer.WriteFullAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
			writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
			writer.EndElement();
			writer.EndElement();
		}
		writer.StartElementInNamespace(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)]);
		// A fresh number is drawn from NextBookmarkId on every call, even without an OLE object.
		// The same id is written on the shape and passed to WriteOleObjectProperties, so both
		// carry matching ids.
		string shapeId = WelriTec.BookmarkStart.GetString(string.Empty, stringKey) + NextBookmarkId().ToString();
		if (picture.EmbedOleObject != null)
		{
			writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), shapeId);
		}
		writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		string style = FormatPicture(picture);
		writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), style);
		// A null or zero-length polygon writes no attribute.
		if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
		{
			string polygon = FormatPolygon(picture.WrapPolygon);
			writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), polygon);
		}
		if (!picture.LayoutInCell)
		{
			writer.WriteEncodedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		if (!picture.AllowOverlap)
		{
			writer.WriteEncodedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		writer.StartElementInNamespace(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)]);
		if (markup != null)
		{
			writer.WriteEncodedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], markup);
		}
		if (picture.Title != null)
		{
			writer.WriteEncodedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], picture.Title);
		}
		// The written numbers come from the property store by key, but whether they are written
		// depends on the float properties: contrast must differ from UnitConverter3.ToFloat(1.0),
		// and brightness must be non-zero.
		int contrastValue = (int)picture.GetPropertyValue(264);
		if (picture.Contrast != UnitConverter3.ToFloat(1.0))
		{
			writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), contrastValue.ToString() + WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		int brightnessValue = (int)picture.GetPropertyValue(265);
		if (picture.Brightness != 0f)
		{
			writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), brightnessValue.ToString() + WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		// The two color checks are independent. For example, BlackAndWhite is not Automatic, so it
		// writes both attributes.
		if (picture.Color != WelriTec.Documents.PictureColor.Automatic || picture.GrayScale)
		{
			writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		if (picture.Color == WelriTec.Documents.PictureColor.BlackAndWhite || picture.BiLevel)
		{
			writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		// Each non-zero crop is scaled by 65536 and given a suffix. For example, a CropFromBottom
		// of 0.25 gives 16384 followed by the suffix.
		if (picture.CropFromBottom != 0f)
		{
			writer.WriteEncodedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], (picture.CropFromBottom * 65536f).ToString() + WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		if (picture.CropFromTop != 0f)
		{
			writer.WriteEncodedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], (picture.CropFromTop * 65536f).ToString() + WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		if (picture.CropFromLeft != 0f)
		{
			writer.WriteEncodedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], (picture.CropFromLeft * 65536f).ToString() + WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		if (picture.CropFromRight != 0f)
		{
			writer.WriteEncodedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], (picture.CropFromRight * 65536f).ToString() + WelriTec.BookmarkStart.GetString(string.Empty, stringKey));
		}
		// The chroma key is written only when the color is not empty, as a prefix followed by
		// ColorToHex of the color.
		if (!picture.ChromaKey.IsEmpty)
		{
			writer.WriteEncodedAttribute(WelriTec.BookmarkStart.GetString(string.Empty, stringKey), namespaceMap[WelriTec.BookmarkStart.GetString(string.Empty, stringKey)], WelriTec.BookmarkStart.GetString(string.Empty, stringKey) + ColorToHex(picture.ChromaKey));
		}
		// This closes the image element, so the border and wrapping output that follows belongs to
		// the shape element.
		writer.EndElement();
		// Borders are written only when HasBorder is set. Non-inline pictures get the full shape
		// properties, and inline ones get just their borders. Wrapping is applied in every case.
		if (picture.HasBorder)
		{
			if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
			{
				WriteShapeProperties(picture);
			}
			else
			{
				WriteBorders(picture.Borders);
			}
		}
		ApplyTextWrapping(picture.TextWrappingStyle, picture.TextWrappingType);
		// This closes the shape element. OLE properties therefore follow as its sibling inside the
		// outer element, which the final EndElement closes.
		writer.EndElement();
		if (picture.EmbedOleObject != null)
		{
			// The flag is set before the OLE properties are written, recording that this output
			// contains an embedded OLE object.
			hasEmbeddedOle = true;
			WriteOleObjectProperties(picture.EmbedOleObject, shapeId);
		}
		writer.EndElement();
	}
}
