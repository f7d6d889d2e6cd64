/*
 * Assigns image ids to pictures and writes the picture's XML element. GetPictureId finds the
 * object that owns a picture through GetPictureAnchor, or through GetOleHostObject for an OLE
 * object. It then picks an image dictionary by that owner's kind: body, footnote, endnote,
 * comment, or a per-header/footer dictionary keyed by the header/footer's key in HeaderFooters. An
 * ImageData2 instance already stored gets its existing key back. WritePictureElement gets the id
 * first, writes attributes, then the picture, shape and wrapping children, and finally the OLE
 * attributes when the picture embeds an OLE object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentXmlWriter : IDisposable
{
	private string GetPictureId(DocPicture A_0, bool A_1, DocOleObject A_2)
	{
		// This fresh id is returned unchanged only when the owner matches none of the kinds tested
		// below.
		string strName = NextIdString();
		IDocumentObject ownerObject;
		if (A_1)
		{
			ownerObject = GetOleHostObject(A_2);
		}
		else
		{
			ownerObject = GetPictureAnchor(A_0);
		}
		RecordImageKind(A_0);

		if (ownerObject is HeaderFooter)
		{
			return GetHeaderPictureId(ownerObject as HeaderFooter, A_0);
		}
		// Handles an owner that sits directly inside a header or footer, such as a text body whose
		// owner is the HeaderFooter.
		if (ownerObject.Owner != null && ownerObject.Owner is HeaderFooter)
		{
			HeaderFooter headerFooter = ownerObject.Owner as HeaderFooter;
			return GetHeaderPictureId(headerFooter, A_0);
		}

		// All body-level owners share one dictionary, so one image record used in several of them
		// gets one key.
		if (ownerObject is Section || ownerObject is TextBox || ownerObject is TableRow
			|| ownerObject is Paragraph || ownerObject is SDTContent)
		{
			strName = GetOrAddImageKey(BodyImages(), A_0.ImageRecord);
		}
		else if (ownerObject is Footnote)
		{
			// Every footnote type other than Footnote is filed with the endnote images.
			if ((ownerObject as Footnote).FootnoteType != FootnoteType.Footnote)
			{
				strName = GetOrAddImageKey(EndnoteImages(), A_0.ImageRecord);
			}
			else
			{
				strName = GetOrAddImageKey(FootnoteImages(), A_0.ImageRecord);
			}
		}
		else if (ownerObject is Comment)
		{
			strName = GetOrAddImageKey(CommentImages(), A_0.ImageRecord);
		}
		return strName;
	}

	/// <summary>
	/// Matches by instance: ContainsValue uses default equality, while the loop compares
	/// references. A second call with the same ImageData2 returns the key added by the first call,
	/// and string.Empty comes back when an equal value exists but no key maps to that same
	/// instance.
	/// </summary>
	private string GetOrAddImageKey(Dictionary<string, ImageData2> A_0, ImageData2 A_1)
	{
		if (A_0.ContainsValue(A_1))
		{
			foreach (string text in A_0.Keys)
			{
				if ((object)A_1 == (object)A_0[text])
				{
					return text;
				}
			}
			return string.Empty;
		}
		string text2 = NextIdString();
		A_0.Add(text2, A_1);
		return text2;
	}

	/// <summary>
	/// Stores A_2 under A_0 for every header/footer key whose HeaderFooter is the same instance as
	/// A_1, creating that key's dictionary on first use; Dictionary.Add throws if A_0 is already
	/// present for that key.
	/// </summary>
	private void RegisterImageRecord(string A_0, HeaderFooter A_1, ImageData2 A_2)
	{
		string b = string.Empty;
		foreach (HeaderFooterType headerFooterType in this.HeaderFooters.Keys)
		{
			Dictionary<string, HeaderFooter> dictionary2 = this.HeaderFooters[headerFooterType];
			foreach (string key in dictionary2.Keys)
			{
				if ((object)dictionary2[key] != (object)A_1)
				{
					continue;
				}
				b = key;
				if (!this.HeaderFooterImages().ContainsKey(b))
				{
					Dictionary<string, ImageData2> dictionary = new Dictionary<string, ImageData2>();
					dictionary.Add(A_0, A_2);
					this.HeaderFooterImages().Add(b, dictionary);
				}
				else
				{
					this.HeaderFooterImages()[b].Add(A_0, A_2);
				}
			}
		}
	}

	/// <summary>
	/// Scans every header/footer type, and for each key mapped to this instance it creates or
	/// reuses that key's image dictionary. If several keys match, the id from the last one is
	/// returned; with no match the result is an empty string.
	/// </summary>
	private string GetHeaderPictureId(HeaderFooter A_0, DocPicture A_1)
	{
		RecordImageKind(A_1);
		string text = string.Empty;
		string text2 = string.Empty;
		foreach (HeaderFooterType key in this.HeaderFooters.Keys)
		{
			Dictionary<string, HeaderFooter> dictionary = this.HeaderFooters[key];
			foreach (string name in dictionary.Keys)
			{
				if ((object)dictionary[name] != (object)A_0)
				{
					continue;
				}
				text2 = name;
				Dictionary<string, ImageData2> images;
				if (!this.HeaderFooterImages().ContainsKey(text2))
				{
					images = new Dictionary<string, ImageData2>();
					text = GetOrAddImageKey(images, A_1.ImageRecord);
					this.HeaderFooterImages().Add(text2, images);
				}
				else
				{
					images = this.HeaderFooterImages()[text2];
					text = GetOrAddImageKey(images, A_1.ImageRecord);
				}
			}
		}
		return text;
	}

	/// <summary>
	/// Returns the first key whose HeaderFooter is the same instance as A_0, or null when none is.
	/// </summary>
	private string FindHeaderFooterKey(HeaderFooter A_0)
	{
		foreach (HeaderFooterType key in this.HeaderFooters.Keys)
		{
			Dictionary<string, HeaderFooter> dictionary = this.HeaderFooters[key];
			foreach (string name in dictionary.Keys)
			{
				if ((object)dictionary[name] == (object)A_0)
				{
					return name;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Resolves the picture's paragraph, using the OLE object's or inline SDT content's paragraph
	/// when the picture sits inside one.
	/// </summary>
	private IDocumentObject GetPictureAnchor(DocPicture A_0)
	{
		DocumentObject owner = A_0.Owner;
		Paragraph paragraph = null;
		if (A_0.Owner is DocOleObject)
		{
			owner = (A_0.Owner as DocOleObject).OwnerParagraph;
		}
		if (owner is SDTInlineContent)
		{
			paragraph = (owner as SDTInlineContent).OwnerParagraph;
		}
		else if (owner is Paragraph)
		{
			paragraph = owner as Paragraph;
		}

		// Any HeaderFooter ancestor, at any depth, takes priority over the nearer body owner.
		for (DocumentObject ancestor = paragraph.Owner; ancestor != null; ancestor = ancestor.Owner)
		{
			if (ancestor is HeaderFooter)
			{
				return ancestor;
			}
		}

		// For a paragraph in a table cell, steps up to the text body holding the table, so the
		// result is what contains the table rather than the cell.
		TableCell tableCell = paragraph.Owner as TableCell;
		IDocumentObject body = tableCell != null
			? (IDocumentObject)tableCell.OwnerRow.OwnerTable.OwnerTextBody
			: paragraph.Owner;
		return body.Owner;
	}

	private IDocumentObject GetOleHostObject(DocOleObject A_0)
	{
		Paragraph paragraph = A_0.OwnerParagraph;
		TableCell tableCell = paragraph.Owner as TableCell;
		IDocumentObject body = tableCell != null
			? (IDocumentObject)tableCell.OwnerRow.OwnerTable.OwnerTextBody
			: A_0.OwnerParagraph.Owner;
		DocumentObject host = body.Owner;

		HeaderFooter headerFooter;
		// A text box anchored in a paragraph resolves to the header or footer holding that anchor
		// paragraph, if the paragraph's body is one.
		if (host is TextBox && (host as TextBox).OwnerParagraph != null)
		{
			headerFooter = (host as TextBox).OwnerParagraph.OwnerTextBody as HeaderFooter;
		}
		else
		{
			headerFooter = body as HeaderFooter;
		}
		if (headerFooter == null)
		{
			return host;
		}
		return headerFooter;
	}

	private void WritePictureElement(DocPicture A_0)
	{
		string text = string.Empty;
		text = GetPictureId(A_0, false, (DocOleObject)null);
		this.xmlWriter.WriteStartElement(ClipboardData.b("O8Ka", 19), ClipboardData.b("NPGA", 19));
		this.xmlWriter.WriteStartElement(ClipboardData.b("O8Ka", 19), ClipboardData.b("NPGA", 19));
		string a = ClipboardData.b("O8Ka", 19);
		// The same id goes on the element when an OLE object is embedded and is later passed to
		// WriteOleAttributes, so both refer to one id.
		int value = this.NextNoteId();
		string text2 = a + value.ToString();

		if (A_0.EmbedOleObject != null)
		{
			this.xmlWriter.WriteAttributeString(ClipboardData.b("em46", 19), text2);
		}
		this.xmlWriter.WriteAttributeString(ClipboardData.b("IlzZ", 19), ClipboardData.b("NL8J", 19));
		string attributes = this.PictureAttributes(A_0);
		this.xmlWriter.WriteAttributeString(ClipboardData.b("/q9Z", 19), attributes);

		// The wrap polygon attribute is written only when the polygon has points.
		if (A_0.WrapPolygon != null && A_0.WrapPolygon.Count > 0)
		{
			string val = this.GetWrapPolygonValue(A_0.WrapPolygon);
			this.xmlWriter.WriteAttributeString(ClipboardData.b("NL8J", 19), val);
		}

		if (!A_0.LayoutInCell)
		{
			this.xmlWriter.WriteAttributeString(ClipboardData.b("NL8J", 19), ClipboardData.b("NL8J", 19), ClipboardData.b("NL8J", 19));
		}

		if (!A_0.AllowOverlap)
		{
			this.xmlWriter.WriteAttributeString(ClipboardData.b("IlzZ", 19), ClipboardData.b("NL8J", 19), ClipboardData.b("NL8J", 19));
		}

		// Border attributes are taken from the left border only. Color is omitted when empty or
		// black, width is written only when above zero, and a style child element is added only
		// for non-single lines.
		if (!A_0.Borders.NoBorder)
		{
			this.xmlWriter.WriteAttributeString(ClipboardData.b("7/q3", 19), ClipboardData.b("EVo+", 19));
			BorderStyle borderType = A_0.Borders.Left.BorderType;
			if (borderType != BorderStyle.None)
			{
				Color color = A_0.Borders.Left.Color;
				if (!color.IsEmpty && A_0.Borders.Left.Color != Color.Black)
				{
					string htmlColor = ColorTranslator.ToHtml(A_0.Borders.Left.Color);
					this.xmlWriter.WriteAttributeString(ClipboardData.b("/If3", 19), htmlColor);
				}
				if (A_0.Borders.Left.LineWidth > 0f)
				{
					this.xmlWriter.WriteAttributeString(ClipboardData.b("em46", 19), string.Concat(A_0.Borders.Left.LineWidth.ToString(), ClipboardData.b("4q6H", 19)));
				}
				if (borderType != BorderStyle.Single)
				{
					this.xmlWriter.WriteStartElement(ClipboardData.b("V/q3", 19), ClipboardData.b("wlFU", 19));
					this.xmlWriter.WriteAttributeString(ClipboardData.b("6DWJ", 19), this.BorderStyleName(A_0.Borders.Left.BorderType, true));
					this.xmlWriter.WriteEndElement();
				}
			}
		}

		// Must follow every WriteAttributeString above, since XmlWriter cannot add attributes once
		// child content has started.
		this.WritePicture(text, A_0, false);

		// A non-inline picture writes its full shape; an inline one writes only the inline shape's
		// effects.
		if (A_0.HasBorder)
		{
			if (A_0.TextWrappingStyle != TextWrappingStyle.Inline)
			{
				this.WriteShape(A_0.PictureShape);
			}
			else
			{
				this.WriteShapeEffect(A_0.PictureShape.GetInlineShape());
			}
		}

		this.WriteWrapping(A_0.TextWrappingStyle, A_0.TextWrappingType);
		this.xmlWriter.WriteEndElement();

		// The OLE attributes are written after the inner element closes, still inside the outer
		// one, and embedsOle records that the output contains an embedded object.
		if (A_0.EmbedOleObject != null)
		{
			this.embedsOle = true;
			this.WriteOleAttributes(A_0.EmbedOleObject, text2);
		}
		this.xmlWriter.WriteEndElement();
	}
}
