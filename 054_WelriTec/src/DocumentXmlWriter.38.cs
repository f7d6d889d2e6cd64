/*
 * Turns text box formatting, margins and embedded XML parts into XML, using the shared xmlWriter.
 * Enum values are mapped to strings, and values with no mapping come back as null so their output
 * is left out. ShouldSkipParagraph reads fieldStack and can pop it, so it decides which paragraph
 * items are dropped while fields are open. WriteDocxPart copies an item's XML into the output. On
 * the way it registers the item's images and links in the collection for the item's container:
 * header/footer, footnote, endnote, comment or main document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Writes the document content as XML.
/// </summary>
internal partial class DocumentXmlWriter : IDisposable
{
	#region Text box formatting
	/// <summary>
	/// Gets the wrap style value of a text wrapping style.
	/// </summary>
	/// <param name="spr_TextWrappingStyle">spr_TextWrappingStyle.</param>
	/// <returns>Wrap style string</returns>
	private string GetTextWrappingValue(TextWrappingStyle spr_TextWrappingStyle)
	{
		// Every case, including Square, InFrontOfText and unlisted values, returns the string
		// keyed 3 from ClipboardData.b.
		switch (spr_TextWrappingStyle)
		{
			case TextWrappingStyle.Inline:
				return ClipboardData.b("", 3);
			case TextWrappingStyle.TopAndBottom:
				return ClipboardData.b("", 3);
			case TextWrappingStyle.Tight:
				return ClipboardData.b("", 3);
			case TextWrappingStyle.Through:
				return ClipboardData.b("", 3);
			case TextWrappingStyle.Square:
			case TextWrappingStyle.InFrontOfText:
			default:
				return ClipboardData.b("", 3);
		}
	}

	/// <summary>
	/// Writes textbox format.
	/// </summary>
	/// <param name="spr_TextBoxFormat">spr_TextBoxFormat.</param>
	private void WriteTextBoxFormat(TextBoxFormat spr_TextBoxFormat)
	{
		// Both lookups can return null, and a null value means that attribute is not written.
		string dashing = GetLineDashingValue(spr_TextBoxFormat.LineDashing);
		string lineStyle = GetLineStyleValue(spr_TextBoxFormat.LineStyle);

		// The element is written only if at least one attribute has a value, so a text box with
		// neither mapping gets no empty element.
		if (dashing != null || lineStyle != null)
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", 17), ClipboardData.b("", 17));

			if (dashing != null)
			{
				xmlWriter.WriteAttributeString(ClipboardData.b("", 17), dashing);
			}

			if (lineStyle != null)
			{
				xmlWriter.WriteAttributeString(ClipboardData.b("", 17), lineStyle);
			}

			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Gets the dash style value of a line dashing.
	/// </summary>
	/// <param name="spr_lineDash">spr_lineDash.</param>
	/// <returns> dash style value, or null </returns>
	private string GetLineDashingValue(LineDashing spr_lineDash)
	{
		// Returns null for DashDot, DashDotDot, DotGEL and any value not listed, so
		// WriteTextBoxFormat leaves out the dashing attribute.
		switch (spr_lineDash)
		{
			case LineDashing.Dot:
				return ClipboardData.b("", 15);

			case LineDashing.DashDot:
			case LineDashing.DashDotDot:
			case LineDashing.DotGEL:
				return null;

			case LineDashing.DashGEL:
				return ClipboardData.b("", 15);

			case LineDashing.LongDashGEL:
				return ClipboardData.b("", 15);

			case LineDashing.DashDotGEL:
				return ClipboardData.b("", 15);

			case LineDashing.LongDashDotGEL:
				return ClipboardData.b("", 15);

			case LineDashing.LongDashDotDotGEL:
				{
					return ClipboardData.b("", 15);
				}
		}
		return null;
	}

	/// <summary>
	/// Gets the line style value of the text box borders.
	/// </summary>
	/// <param name="spr_LineStyle">spr_LineStyle.</param>
	/// <returns> output string</returns>
	private string GetLineStyleValue(TextBoxLineStyle spr_LineStyle)
	{
		// Single and Thick break out of the switch and reach the final return null, like unlisted
		// values.
		switch (spr_LineStyle)
		{
			case TextBoxLineStyle.Single:
				break;
			case TextBoxLineStyle.Thick:
				break;
			case TextBoxLineStyle.Double:
				{
					return ClipboardData.b("", 11);
				}

			case TextBoxLineStyle.ThickThin:
				return ClipboardData.b("", 11);

			case TextBoxLineStyle.ThinThick:
				return ClipboardData.b("", 11);

			case TextBoxLineStyle.Triple:
				{
					return ClipboardData.b("", 11);
				}
		}
		return null;
	}

	/// <summary>
	/// Outputs textbox borders Inset.
	/// </summary>
	/// <param name="spr_TextBox">spr_TextBox.</param>
	private void WriteTextBoxMargins(TextBox spr_TextBox)
	{
		// Each margin is rounded to three decimals only when it is non-zero, so zero is written
		// unchanged; for example 7.2000003 becomes 7.2.
		float top, left, bottom, right;

		left = spr_TextBox.Format.InternalMargin.Left;

		if (left != 0)
		{
			left = (float)Math.Round(left, 3);
		}
		top = spr_TextBox.Format.InternalMargin.Top;

		if (top != 0)
		{
			top = (float)Math.Round(top, 3);
		}

		right = spr_TextBox.Format.InternalMargin.Right;

		if (right != 0)
		{
			right = (float)Math.Round(right, 3);
		}

		bottom = spr_TextBox.Format.InternalMargin.Bottom;

		if (bottom != 0)
		{
			bottom = (float)Math.Round(bottom, 3);
		}

		// The values are joined in the order left, top, right, bottom, and each one is followed by
		// the separator string, including the last.
		var inset = string.Empty;

		inset += XmlConvert.ToString(left) + ClipboardData.b("", 12);
		inset += XmlConvert.ToString(top) + ClipboardData.b("", 12);
		inset += XmlConvert.ToString(right) + ClipboardData.b("", 12);
		inset += XmlConvert.ToString(bottom) + ClipboardData.b("", 12);

		// This writes an attribute, so it must be called while an element's start tag is still
		// open on xmlWriter.
		xmlWriter.WriteAttributeString(ClipboardData.b("", 12), inset);
	}

	/// <summary>
	/// Determines whether the specified paragraph item is skipped while fields are open.
	/// </summary>
	/// <param name="spr_Content">spr_Content.</param>
	/// <returns>
	///   <c>true</c> if the item is skipped; otherwise, <c>false</c>.
	/// </returns>
	private bool ShouldSkipParagraph(ParagraphBase spr_Content)
	{
		Field ownerField;
		Field currentField;

		// A picture directly inside an embed field is skipped, and inside a shape field it is
		// kept. Inside any other field it falls through to the final check and is skipped.
		if (spr_Content is DocPicture && fieldStack != null && fieldStack.Count > 0)
		{
			ownerField = fieldStack.Peek();

			if (ownerField != null && ownerField.Type == FieldType.FieldEmbed)
				return true;

			if (ownerField != null && ownerField.Type == FieldType.FieldShape)
				return false;
		}

		// Field starts and marks are skipped only when the innermost open field is an embed field.
		// Reaching that field's end mark pops it, so later items are judged against the enclosing
		// field.
		if (spr_Content is Field || spr_Content is FieldMark)
		{
			if (fieldStack == null || fieldStack.Count <= 0)
				return false;

			currentField = fieldStack.Peek();

			if (currentField == null || currentField.Type != FieldType.FieldEmbed)
				return false;

			if (spr_Content is FieldMark && (spr_Content as FieldMark).Type == FieldMarkType.FieldEnd)
				fieldStack.Pop();

			return true;
		}

		// Any other item is skipped whenever at least one field is open.
		return fieldStack != null && fieldStack.Count != 0;
	}
	#endregion

	#region Export
	/// <summary>
	/// Writes the part element of the item.
	/// </summary>
	/// <param name="htmlElement">htmlElement.</param>
	private void WriteDocxPart(XmlParagraphItem2 htmlElement)
	{
		Stream bodyContent;

		// Without a DocxPackage nothing is written and no images or links are registered.
		if (msg.DocxPackage != null)
			xmlWriter.WriteStartElement(ClipboardData.b("", 4), ClipboardData.b("", 4));
		else
			return;

		// The character format is written inside the new element, before the copied XML content.
		WriteCharacterFormat3(htmlElement.CharFormat);

		// Only items with links or relations go through registration. Otherwise the stream is only
		// filtered, and the collected paths are not used.
		if (htmlElement.Links.Count != 0 || htmlElement.Relations.Count != 0)
		{
			bodyContent = CreateContentStream(htmlElement);
		}
		else
		{
			List<string> imgUrlPath = new List<string>();
			bodyContent = FilterXmlStream(htmlElement.ImageStream, ref imgUrlPath);
		}

		XmlReader reader = CreateXmlReader(bodyContent);
		// The reader's nodes are copied into the current element, and then the element is closed.
		xmlWriter.WriteNode(reader, false);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Creates the content stream of the item and registers its images and links.
	/// </summary>
	/// <param name="htmlElement">htmlElement.</param>
	/// <returns> the content stream.</returns>
	private Stream CreateContentStream(XmlParagraphItem2 htmlElement)
	{
		List<string> imgUrlPath = new List<string>();

		// The names read here and the paths filled by FilterXmlStream are read at the same index,
		// so imgUrlPath needs at least as many entries as imageInsertQuery.
		List<string> imageInsertQuery = ReadStyleNames(htmlElement.ImageStream);
		Stream bodyContent = FilterXmlStream(htmlElement.ImageStream, ref imgUrlPath);
		for (int j = 0, totalCount = imageInsertQuery.Count; j < totalCount; j++)
		{
			string imagesU1 = imageInsertQuery[j];
			string imagesUrl = imgUrlPath[j];
			// A name found in Relations is registered as an image. Any other name is looked up in
			// Links.
			if (htmlElement.Relations.ContainsKey(imagesU1))
			{
				RegisterPart(htmlElement, imagesU1, imagesUrl);
				continue;
			}

			DictionaryEntry link = htmlElement.Links[imagesU1];
			string linkKey = link.Key.ToString();
			RegisterParagraphPart(htmlElement, imagesUrl, link);

			// The link key decides the follow-up. Two keys are recorded as name entries, and two
			// others set embedsOle and read the stream again. Any other key sets mul.
			if (linkKey == ClipboardData.b("", 19) || linkKey == ClipboardData.b("", 19))
			{
				RegisterNameEntry(linkKey, link.Value.ToString());
			}
			else if (linkKey == ClipboardData.b("", 19) || linkKey == ClipboardData.b("", 19))
			{
				embedsOle = true;
				ReadXmlStreamContent(htmlElement.ImageStream);
			}
			else
			{
				mul = true;
			}
		}

		return bodyContent;
	}

	/// <summary>
	/// Registers the image of the item under the given path.
	/// </summary>
	/// <param name="htmlElement">htmlElement.</param>
	/// <param name="refPath">refPath.</param>
	/// <param name="urlVal">urlVal.</param>
	private void RegisterPart(XmlParagraphItem2 htmlElement, string refPath, string urlVal)
	{
		ImageData2 htmlEleValue = null;

		if (!htmlElement.Relations.ContainsKey(refPath))
			return;

		htmlEleValue = htmlElement.Relations[refPath];
		// The image goes to the collection for its container: the header/footer, a header/footer
		// one level up, a footnote or endnote, a comment, or else the main document.
		DocumentObject owner = FindContainerObject(htmlElement);

		if (owner is HeaderFooter)
		{
			HeaderFooter headerFooter = owner as HeaderFooter;
			RegisterImageRecord(urlVal, headerFooter, htmlEleValue);
		}
		else if (owner.Owner != null && owner.Owner is HeaderFooter)
		{
			HeaderFooter headerFooter = owner.Owner as HeaderFooter;
			RegisterImageRecord(urlVal, headerFooter, htmlEleValue);
		}
		else if (owner is Footnote && (owner as Footnote).FootnoteType == FootnoteType.Footnote)
		{
			GetFootnoteImages().Add(urlVal, htmlEleValue);
		}
		else if (owner is Footnote)
		{
			GetEndnoteImages().Add(urlVal, htmlEleValue);
		}
		else if (owner is Comment)
		{
			GetCommentImages().Add(urlVal, htmlEleValue);
		}
		else
		{
			GetDocumentImages().Add(urlVal, htmlEleValue);
		}

		// A non-metafile image sets hasBitmap, and a metafile sets hasHeaderFooterFound.
		if (!htmlEleValue.IsMetafile())
			hasBitmap = true;
		else
			hasHeaderFooterFound = true;
	}

	/// <summary>
	/// Gets the document owner.
	/// </summary>
	/// <param name="htmlElement">htmlElement.</param>
	/// <returns> The documentObject document Owner object.</returns>
	private DocumentObject FindContainerObject(XmlParagraphItem2 htmlElement)
	{
		DocumentObject docObject = htmlElement.Owner;

		Paragraph paragraph = null;

		// For an OLE object, the search starts from the paragraph that holds the object.
		if (htmlElement.Owner is DocOleObject)
		{
			DocOleObject oleObject = htmlElement.Owner as DocOleObject;
			docObject = oleObject.OwnerParagraph;
		}

		// For inline content controls, the paragraph is taken two levels up. The object must be a
		// paragraph or inline content control, or paragraph stays null.
		if (docObject.DocumentObjectType == DocumentObjectType.SDTInlineContent)
		{
			paragraph = docObject.Owner.Owner as Paragraph;
		}
		else if (docObject.DocumentObjectType == DocumentObjectType.Paragraph)
		{
			paragraph = docObject as Paragraph;
		}

		DocumentObject body;
		// A paragraph in a table cell is traced to the table's own text body, so a table inside a
		// header resolves to that header.
		TableCell tableCell = paragraph.Owner as TableCell;
		if (tableCell != null)
			body = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
		else
			body = paragraph.Owner;

		DocumentObject owner = body.Owner;

		HeaderFooter footer;

		// A text box whose paragraph sits in a header or footer resolves to that header or footer,
		// not to the text box.
		if (owner is TextBox && (owner as TextBox).OwnerParagraph != null)
		{
			TextBox textBox = owner as TextBox;
			footer = textBox.OwnerParagraph.OwnerTextBody as HeaderFooter;
		}
		else
		{
			footer = body as HeaderFooter;
		}

		if (footer != null)
		{
			return footer;
		}

		// Without a header or footer, the owner of the body is returned, such as a section,
		// footnote, comment or text box.
		return owner;
	}

	/// <summary>
	/// Registers the link of the paragraph item.
	/// </summary>
	/// <param name="paraBase">paraBase .</param>
	/// <param name="urlVal">urlVal.</param>
	/// <param name="urlObject">urlObject.</param>
	private void RegisterParagraphPart(ParagraphBase paraBase, string urlVal, DictionaryEntry urlObject)
	{
		// The item's owner must be a Paragraph. The walk then goes up through every owner until it
		// finds a HeaderFooter or runs out.
		DocumentObject docObject = (paraBase.OwnerBase as Paragraph).Owner;
		while (docObject != null && !(docObject is HeaderFooter))
		{
			docObject = docObject.Owner;
		}

		if (docObject is HeaderFooter)
		{
			HeaderFooter footer = docObject as HeaderFooter;
			RegisterHeaderFooterEntry(urlVal, footer, urlObject);
		}
		else
		{
			// Links that are not under any header or footer go into the document-level link
			// collection.
			GetDocumentLinks().Add(urlVal, urlObject);
		}
	}
	#endregion
}
