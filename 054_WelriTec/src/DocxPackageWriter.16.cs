/*
 * Writes single paragraph items to the XML output through the writer kij, sending each item by its
 * DocumentObjectType to a matching writer. Types with no matching writer fall back to
 * WriteParagraphItem. Before that dispatch, a watermark that is the leading item of a non-footer
 * header paragraph held in kls is written, and klp is then set. A revision element opened by
 * WriteRevisionMark is closed after the item is written. Ruby items become nested elements holding
 * properties, ruby text and base text, and each watermark form opens and closes four nested
 * elements.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// The watermark check runs before the text-box-field test, so a watermark can be written even
	/// when the item itself is then skipped by the early return.
	/// </summary>
	internal void WriteParagraphItem2(ParagraphBase item)
	{
		DocumentObjectType documentObjectType;
		bool tagFlag;
		Break @break = null;
		// This branch sets klp to true, so while klp stays true no further watermark is written
		// from here.
		if (item is WatermarkBase && this.IsLeadingHeaderItem(item) && !this.klp && this.kls == item.OwnerParagraph)
		{
			this.WriteWatermark(item as WatermarkBase);
			this.klp = true;
		}
		if (this.IsInsideTextBoxField(item))
		{
			return;
		}
		// WriteRevisionMark reports whether it opened an element. tagFlag carries that result past
		// the switch so the element is closed after the item, whichever case ran. The early return
		// above comes before this call, so it leaves nothing open.
		tagFlag = this.WriteRevisionMark(item);
		documentObjectType = item.DocumentObjectType;
		switch (documentObjectType)
		{
			case DocumentObjectType.StructureDocumentTagInline:
				this.WriteInlineSdt(item as StructureDocumentTagInline);
				break;
			case DocumentObjectType.Picture:
				this.WritePicture3(item as DocPicture);
				break;
			case DocumentObjectType.TextBox:
				this.WriteTextBox2(item as TextBox);
				break;
			case DocumentObjectType.Shape:
				// For a shape whose paragraph lies in a header or footer, the HeaderFooter type
				// goes into kll and klm is raised. klm is cleared right after WriteShape, so the
				// flag covers only this one shape.
				if (item.OwnerParagraph != null)
				{
					if (this.FindContainer(item.OwnerParagraph) is HeaderFooter)
					{
						this.kll = (this.FindContainer(item.OwnerParagraph) as HeaderFooter).Type;
						this.klm = true;
					}
				}
				this.WriteShape(item as ShapeObject);
				this.klm = false;
				break;
			case DocumentObjectType.ShapeGroup:
				this.WriteShapeGroup(item as ShapeGroup);
				break;
			case DocumentObjectType.FieldMark:
				this.WriteFieldMark(item as FieldMark);
				break;
			case DocumentObjectType.SeqField:
				this.WriteSequenceField(item as SequenceField);
				break;
			case DocumentObjectType.TOC:
				this.WriteTableOfContents(item as TableOfContent);
				break;
			case DocumentObjectType.Symbol:
				this.WriteSymbol(item as Symbol);
				break;
			case DocumentObjectType.TextFormField:
				this.WriteTextFieldStart(item as TextFormField);
				break;
			case DocumentObjectType.CheckBox:
				this.WriteCheckBoxField(item as CheckBoxFormField);
				break;
			case DocumentObjectType.OleObject:
				this.ProcessOleObject(item as DocOleObject);
				break;
			case DocumentObjectType.MergeField:
				this.WriteMergeField(item as MergeField);
				break;
			case DocumentObjectType.DropDownFormField:
				this.WriteDropDownField(item as DropDownFormField);
				break;
			case DocumentObjectType.Field:
				// The field is pushed onto the stack from GetPendingFields before WriteField2
				// runs, so it is already on the stack while its start is written.
				this.GetPendingFields().Push(item as Field);
				this.WriteField2(item as Field);
				break;
			case DocumentObjectType.Ruby:
				this.WriteRuby(item as BlockProperties);
				break;
			// Bookmark starts here and bookmark ends below are gated by the same flag klu.
			case DocumentObjectType.BookmarkStart:
				if (!this.klu)
				{
					this.WriteBookmarkStart(item as BookmarkStart);
				}
				break;
			case DocumentObjectType.XmlParaItem:
				this.WriteShape(item as ShapeWrapper);
				break;
			case DocumentObjectType.Comment:
				this.WriteComment(item as Comment);
				break;
			case DocumentObjectType.CommentMark:
				this.WriteCommentMark(item as CommentMark);
				break;
			case DocumentObjectType.Footnote:
				this.WriteFootnoteReference(item as Footnote);
				break;
			case DocumentObjectType.Break:
				@break = item as Break;
				// A break is skipped only when it is a page break and IsFloatingContent is true
				// for the item. Other break types are written even in floating content.
				if (@break.BreakType != BreakType.PageBreak || !this.IsFloatingContent(item))
				{
					this.WriteBreak(@break);
				}
				break;
			case DocumentObjectType.PermissionStart:
				// Permission start and permission end are both gated by klv.
				if (!this.klv)
				{
					this.WritePermissionStart(item as PermissionStart);
				}
				break;
			case DocumentObjectType.PermissionEnd:
				if (!this.klv)
				{
					this.WritePermissionEnd(item as PermissionEnd);
				}
				break;
			case DocumentObjectType.BookmarkEnd:
				if (!this.klu)
				{
					this.TrackBookmark(item as BookmarkEnd);
				}
				break;
			case DocumentObjectType.TextRange:
			case DocumentObjectType.EmbededField:
			case DocumentObjectType.ControlField:
			case DocumentObjectType.StructureDocumentTagCell:
			case DocumentObjectType.SDTBlockContent:
			case DocumentObjectType.SDTInlineContent:
			case DocumentObjectType.SDTRowContent:
			case DocumentObjectType.SDTCellContent:
			case DocumentObjectType.Table:
			case DocumentObjectType.TableRow:
			case DocumentObjectType.TableCell:
			case DocumentObjectType.StructureDocumentTagRow:
			case DocumentObjectType.CommentEnd:
			case DocumentObjectType.Undefined:
			case DocumentObjectType.ShapeRect:
			case DocumentObjectType.ShapePath:
			case DocumentObjectType.ShapeLine:
			case DocumentObjectType.CustomXml:
			case DocumentObjectType.SmartTag:
			case DocumentObjectType.OfficeMath:
			case DocumentObjectType.System:
			// Every type listed here, and any value not listed at all, is handled by the generic
			// WriteParagraphItem.
			default:
				this.WriteParagraphItem(item);
				break;
		}
		if (tagFlag)
		{
			this.kij.WriteEndElement();
		}
	}
	/// <summary>
	/// A null ruby writes nothing. Otherwise two nested elements are opened, then properties, ruby
	/// text and base are written in that order, and both elements are closed.
	/// </summary>
	private void WriteRuby(BlockProperties ruby)
	{
		string text = "";
		if (ruby == null)
		{
			return;
		}
		this.kij.WriteStartElement(text, text, klr[text]);
		this.kij.WriteStartElement(text, klr[text]);
		this.WriteRubyProperties(ruby);
		this.WriteRubyText(ruby);
		this.WriteRubyBase(ruby);
		this.kij.WriteEndElement();
		this.kij.WriteEndElement();
	}
	private void WriteRubyProperties(BlockProperties ruby)
	{
		string text = "";
		if (ruby == null)
		{
			return;
		}
		// Four child elements follow inside this element: alignment, then text size, raise and
		// base size.
		this.kij.WriteStartElement(text, klr[text]);
		this.kij.WriteStartElement(text, klr[text]);
		this.kij.WriteAttribute(text, klr[text], this.FormatRubyAlignment(ruby.GetAlignment()));
		this.kij.WriteEndElement();
		this.kij.WriteStartElement(text, klr[text]);
		// Text size, raise and base size are each doubled before writing, so a text size of 10.5
		// is written as 21. float.ToString uses the current culture, so a fractional result such
		// as 20.5 takes that culture's decimal separator.
		this.kij.WriteAttribute(text, klr[text], (ruby.GetTextSize() * 2f).ToString());
		this.kij.WriteEndElement();
		this.kij.WriteStartElement(text, klr[text]);
		this.kij.WriteAttribute(text, klr[text], (ruby.GetRaise() * 2f).ToString());
		this.kij.WriteEndElement();
		this.kij.WriteStartElement(text, klr[text]);
		this.kij.WriteAttribute(text, klr[text], (ruby.GetBaseSize() * 2f).ToString());
		this.kij.WriteEndElement();
		this.kij.WriteEndElement();
	}
	/// <summary>
	/// JUSTIFIED, NUM_TAB and any value not listed share the default branch.
	/// </summary>
	private string FormatRubyAlignment(FieldKind2 alignment)
	{
		string text = "";
		switch (alignment)
		{
			case FieldKind2.LEFT:
				return text;
			case FieldKind2.LOW_KASHIDA:
				return text;
			case FieldKind2.MEDIUM_KASHIDA:
				return text;
			case FieldKind2.HIGH_KASHIDA:
				return text;
			case FieldKind2.DISTRIBUTED:
				return text;
			case FieldKind2.JUSTIFIED:
			case FieldKind2.NUM_TAB:
			default:
				return text;
		}
	}
	private void WriteRubyText(BlockProperties ruby)
	{
		string text = "";
		if (ruby == null)
		{
			return;
		}
		this.kij.WriteStartElement(text, klr[text]);
		// WriteRubyText writes the paragraph item returned by GetRubyText inside its own wrapping
		// element.
		this.WriteParagraphItem(ruby.GetRubyText());
		this.kij.WriteEndElement();
	}
	/// <summary>
	/// A null range writes nothing, not even the wrapping element.
	/// </summary>
	private void WriteRubyBase(TextRange range)
	{
		string text = "";
		if (range == null)
		{
			return;
		}
		this.kij.WriteStartElement(text, klr[text]);
		this.WriteParagraphItem(range);
		this.kij.WriteEndElement();
	}
	/// <summary>
	/// Returns true only when the item has an owner paragraph and sits in a header or footer that
	/// is not the section's even, first-page or odd footer. It must also have no previous sibling,
	/// so it is the first item in its paragraph.
	/// </summary>
	private bool IsLeadingHeaderItem(ParagraphBase item)
	{
		HeaderFooter headerFooter;
		Section section;
		if (item.OwnerParagraph == null)
		{
			return false;
		}
		headerFooter = item.GetOwnerHeaderFooter();
		if (headerFooter == null)
		{
			return false;
		}
		section = headerFooter.Owner as Section;
		if (section.HeadersFooters[HeaderFooterType.FooterEven] == headerFooter)
		{
			return false;
		}
		if (section.HeadersFooters[HeaderFooterType.FooterFirstPage] == headerFooter)
		{
			return false;
		}
		if (section.HeadersFooters[HeaderFooterType.FooterOdd] == headerFooter)
		{
			return false;
		}
		return item.PreviousSibling == null;
	}
	/// <summary>
	/// Any Type other than TextWatermark is cast to PictureWatermark.
	/// </summary>
	private void WriteWatermark(WatermarkBase watermark)
	{
		if (watermark.Type == WatermarkType.TextWatermark)
		{
			this.WriteTextWatermark(watermark as TextWatermark);
		}
		else
		{
			this.WritePictureWatermark(watermark as PictureWatermark);
		}
	}
	private void WriteTextWatermark(TextWatermark watermark)
	{
		string text = "";
		string str;
		StringBuilder sb;
		this.kij.WriteStartElement(text, klr[text]);
		this.kij.WriteStartElement(text, klr[text]);
		this.kij.WriteStartElement(text, klr[text]);
		// Each call adds a fresh Guid here, so writing the same document twice gives different
		// output at this attribute.
		this.kij.WriteAttribute(text, text + Guid.NewGuid().ToString());
		this.kij.WriteAttribute(text, text);
		this.kij.WriteAttribute(text, klr[text], text);
		str = ToTextWatermarkMarkup(watermark);
		this.kij.WriteAttribute(text, str);
		sb = new StringBuilder();
		this.kij.WriteAttribute(text, text + this.ColorToHex(watermark.Color));
		this.kij.WriteAttribute(text, text);
		// A semitransparent watermark adds one empty child element before the element that carries
		// the font and text.
		if (watermark.Semitransparent)
		{
			this.kij.WriteStartElement(text, klr[text]);
			this.kij.WriteAttribute(text, text);
			this.kij.WriteEndElement();
		}
		this.kij.WriteStartElement(text, klr[text]);
		sb.Remove(0, sb.Length);
		// sb is built as text, FieldMarker, the font name with NullChar removed, FieldMarker, then
		// a size part. Sizes 36 and 144 take their own branch. Any other size appends FontSize as
		// a number between two text pieces, so 48 appears as 48.
		sb.Append(text + FieldMarker);
		sb.Append(watermark.FontName.Replace(NullChar, string.Empty));
		sb.Append(FieldMarker);
		if (watermark.FontSize == 36f || watermark.FontSize == 144f)
		{
			sb.Append(text);
		}
		else
		{
			sb.Append(text);
			sb.Append(watermark.FontSize);
			sb.Append(text);
		}
		this.kij.WriteAttribute(text, sb.ToString());
		// The watermark text also has NullChar removed before it is written.
		this.kij.WriteAttribute(text, watermark.Text.Replace(NullChar, string.Empty));
		this.kij.WriteEndElement();
		this.kij.WriteEndElement();
		this.kij.WriteEndElement();
		this.kij.WriteEndElement();
	}
	private void WritePictureWatermark(PictureWatermark watermark)
	{
		string text = "";
		string blipFill;
		this.kij.WriteStartElement(text, klr[text]);
		this.kij.WriteStartElement(text, klr[text]);
		this.kij.WriteStartElement(text, klr[text]);
		this.kij.WriteAttribute(text, text + Guid.NewGuid().ToString());
		this.kij.WriteAttribute(text, text);
		this.kij.WriteAttribute(text, klr[text], text);
		blipFill = ToPictureWatermarkMarkup(watermark);
		this.kij.WriteAttribute(text, blipFill);
		this.kij.WriteStartElement(text, klr[text]);
		// NextRelationId supplies a new id, which is stored in kld and written on the inner
		// element. Each picture watermark therefore uses up one id.
		kld = NextRelationId();
		this.kij.WriteAttribute(text, klr[text], kld);
		// A washout watermark adds two attributes to the same inner element before it closes.
		if (watermark.IsWashout)
		{
			this.kij.WriteAttribute(text, text);
			this.kij.WriteAttribute(text, text);
		}
		this.kij.WriteEndElement();
		this.kij.WriteEndElement();
		this.kij.WriteEndElement();
		this.kij.WriteEndElement();
	}
}
