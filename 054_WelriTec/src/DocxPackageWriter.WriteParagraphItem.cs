/*
 * Writes one paragraph child item through the writer field by picking a method from the item's
 * DocumentObjectType, and also writes header watermarks and ruby annotations. WriteParagraphItem
 * is the entry point. It may first write a watermark, then skips items inside a text box field,
 * and lets WriteRevisionIfAny write before dispatching. It calls writer.aexs afterward only if
 * that revision call returned true. Fields such as isDirty, inBookmark, permissionOpen,
 * inHeaderFooter, headerFooterType and imageKey carry state from one call to the next, and ruby
 * output runs WriteShape, WriteShapeSize, WriteShapeParagraph and WriteTextRange in that order.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// The result of WriteRevisionIfAny is kept so that the closing writer.aexs call comes only
	/// after the item itself has been written.
	/// </summary>
	internal void WriteParagraphItem(ParagraphBase A_0)
	{
		bool a;
		Break @break = null;
		DocumentObjectType documentObjectType = DocumentObjectType.Undefined;
		// A watermark is written at most once while isDirty stays false, and only for an item
		// whose owner paragraph is currentParagraph and that IsHeaderFooterParagraph accepts;
		// setting isDirty stops a second write. The item still goes on to the switch below.
		if (A_0 is WatermarkBase && IsHeaderFooterParagraph(A_0) && !isDirty && currentParagraph == A_0.OwnerParagraph)
		{
			WriteWatermark(A_0 as WatermarkBase);
			isDirty = true;
		}
		// Items inside a text box field produce nothing here, not even revision output.
		if (IsInsideTextBoxField(A_0))
		{
			return;
		}
		a = WriteRevisionIfAny(A_0);
		documentObjectType = A_0.DocumentObjectType;
		switch (documentObjectType)
		{
			case DocumentObjectType.StructureDocumentTagInline:
				WriteInlineStructureTag(A_0 as WelriTec.Documents.StructureDocumentTagInline);
				break;
			case DocumentObjectType.Picture:
				WritePicture2(A_0 as DocPicture);
				break;
			case DocumentObjectType.Field:
				// The field is pushed before WriteField2 runs, so it is already on the pending
				// stack while its contents are written.
				EnsurePendingFields().Push(A_0 as WelriTec.Fields.Field);
				WriteField2(A_0 as WelriTec.Fields.Field);
				break;
			case DocumentObjectType.FieldMark:
				WriteFieldMark(A_0 as FieldMark);
				break;
			case DocumentObjectType.MergeField:
				WriteMergeField(A_0 as MergeField);
				break;
			case DocumentObjectType.SeqField:
				WriteSequenceField(A_0 as SequenceField);
				break;
			case DocumentObjectType.TextFormField:
				WriteTextFormField(A_0 as TextFormField);
				break;
			case DocumentObjectType.DropDownFormField:
				WriteDropDownField(A_0 as DropDownFormField);
				break;
			case DocumentObjectType.CheckBox:
				WriteCheckBoxField(A_0 as CheckBoxFormField);
				break;
			case DocumentObjectType.BookmarkStart:
				// While inBookmark is true, bookmark starts and ends are dropped; permission marks
				// below follow the same rule with permissionOpen.
				if (!inBookmark)
				{
					WriteBookmarkStart(A_0 as BookmarkStart);
				}
				break;
			case DocumentObjectType.BookmarkEnd:
				if (!inBookmark)
				{
					WriteBookmarkEnd(A_0 as BookmarkEnd);
				}
				break;
			case DocumentObjectType.PermissionStart:
				if (!permissionOpen)
				{
					WritePermissionStart(A_0 as PermissionStart);
				}
				break;
			case DocumentObjectType.PermissionEnd:
				if (!permissionOpen)
				{
					WritePermissionEnd(A_0 as PermissionEnd);
				}
				break;
			case DocumentObjectType.Shape:
				// For a shape in a header or footer, the container's type is stored and
				// inHeaderFooter is set so ExportShape can read them. inHeaderFooter is cleared
				// afterward in every case, including shapes outside headers and footers.
				if (A_0.OwnerParagraph != null && GetOwnerContainer(A_0.OwnerParagraph) is HeaderFooter)
				{
					headerFooterType = (GetOwnerContainer(A_0.OwnerParagraph) as HeaderFooter).Type;
					inHeaderFooter = true;
				}
				ExportShape(A_0 as ShapeObject);
				inHeaderFooter = false;
				break;
			case DocumentObjectType.ShapeGroup:
				WriteShapeGroup(A_0 as ShapeGroup);
				break;
			case DocumentObjectType.Comment:
				WriteComment(A_0 as Comment);
				break;
			case DocumentObjectType.Footnote:
				ExportFootnote(A_0 as Footnote);
				break;
			case DocumentObjectType.TextBox:
				ExportTextBox(A_0 as TextBox);
				break;
			case DocumentObjectType.Break:
				@break = A_0 as Break;
				// Only page breaks inside a non-body container are dropped; every other break type
				// is written wherever it sits.
				if (@break.BreakType != BreakType.PageBreak || !IsInNonBodyContainer(A_0))
				{
					WriteBreakElement(@break);
				}
				break;
			case DocumentObjectType.Symbol:
				WriteSymbol(A_0 as WelriTec.Fields.Symbol);
				break;
			case DocumentObjectType.TOC:
				WriteTableOfContents(A_0 as TableOfContent);
				break;
			case DocumentObjectType.XmlParaItem:
				WriteShape(A_0 as PictureParagraph);
				break;
			case DocumentObjectType.CommentMark:
				WriteCommentReference(A_0 as CommentMark);
				break;
			case DocumentObjectType.OleObject:
				ProcessOleObject(A_0 as WelriTec.Fields.DocOleObject);
				break;
			case DocumentObjectType.Ruby:
				WriteShape(A_0 as RubyAnnotation);
				break;
			// Any type not listed above goes to ProcessParagraph.
			default:
				ProcessParagraph(A_0);
				break;
		}
		if (a)
		{
			writer.aexs();
		}
	}

	/// <summary>
	/// A null annotation writes nothing. Otherwise the order is WriteShapeSize, then
	/// WriteShapeParagraph with the source range, then WriteTextRange with the annotation itself,
	/// which it accepts as a TextRange. The two trailing aexs calls follow the aext and aexu calls
	/// at the top.
	/// </summary>
	private void WriteShape(RubyAnnotation A_0)
	{
		int num = 14;
		if (A_0 == null)
		{
			return;
		}
		writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		WriteShapeSize(A_0);
		WriteShapeParagraph(A_0);
		WriteTextRange(A_0);
		writer.aexs();
		writer.aexs();
	}

	/// <summary>
	/// Writes four groups: the alignment string from ColorToString, then the font size, the ruby
	/// offset and the base font size, each doubled before ToString. For example, a font size of
	/// 10.5 is written as "21" and 12 as "24".
	/// </summary>
	private void WriteShapeSize(RubyAnnotation A_0)
	{
		int num = 15;
		if (A_0 == null)
		{
			return;
		}
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexr(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)], ColorToString(A_0.GetAlignment()));
		writer.aexs();
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexr(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)], (A_0.GetFontSize() * 2f).ToString());
		writer.aexs();
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexr(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)], (A_0.GetRubyOffset() * 2f).ToString());
		writer.aexs();
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexr(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)], (A_0.GetBaseFontSize() * 2f).ToString());
		writer.aexs();
		writer.aexs();
	}

	/// <summary>
	/// Each listed RubyAlign case returns BookmarkStart.b with num 2; Center and any unlisted value
	/// share the last branch.
	/// </summary>
	private string ColorToString(RubyAlign A_0)
	{
		int num = 2;
		switch (A_0)
		{
			case RubyAlign.DistributeLetter:
				return BookmarkStart.b("", num);
			case RubyAlign.DistributeSpace:
				return BookmarkStart.b("", num);
			case RubyAlign.Left:
				return BookmarkStart.b("", num);
			case RubyAlign.Right:
				return BookmarkStart.b("", num);
			case RubyAlign.RightVertical:
				return BookmarkStart.b("", num);
			case RubyAlign.Center:
			default:
				return BookmarkStart.b("", num);
		}
	}

	private void WriteShapeParagraph(RubyAnnotation A_0)
	{
		int num = 0;
		if (A_0 == null)
		{
			return;
		}
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		ProcessParagraph(A_0.GetSourceRange());
		writer.aexs();
	}

	private void WriteTextRange(TextRange A_0)
	{
		int num = 14;
		if (A_0 == null)
		{
			return;
		}
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		ProcessParagraph(A_0);
		writer.aexs();
	}

	/// <summary>
	/// Returns true only for an item with no previous sibling in a header. Items with no owner
	/// paragraph, items outside any header or footer, and items in the section's even, first-page
	/// or odd footer all give false.
	/// </summary>
	private bool IsHeaderFooterParagraph(WelriTec.Fields.ParagraphBase A_0)
	{
		HeaderFooter headerFooter = null;
		WelriTec.Section section = null;
		if (A_0.OwnerParagraph == null)
		{
			return false;
		}
		headerFooter = A_0.GetOwnerHeaderFooter();
		if (headerFooter == null)
		{
			return false;
		}
		section = (headerFooter.Owner as WelriTec.Section);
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
		return A_0.PreviousSibling == null;
	}

	private void WriteWatermark(WatermarkBase A_0)
	{
		// Any watermark type other than TextWatermark is handled as a picture watermark.
		if (A_0.Type != WatermarkType.TextWatermark)
		{
			WritePictureWatermark(A_0 as PictureWatermark);
			return;
		}
		WriteTextWatermark(A_0 as TextWatermark);
	}

	private void WriteTextWatermark(TextWatermark A_0)
	{
		int num = 0;
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		// Guid.NewGuid gives each written text watermark a fresh identifier on every call.
		writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num) + Guid.NewGuid().ToString());
		writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num));
		writer.aexr(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)], BookmarkStart.b("", num));
		string text = ConvertTextWatermark(A_0);
		writer.aext(BookmarkStart.b("", num), text);
		StringBuilder stringBuilder = new StringBuilder();
		writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num) + ColorToHex(A_0.Color));
		writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num));
		// Semitransparent adds a self-contained aexu, aext, aexs group. The four aexs calls at the
		// end match in count the four aexu calls outside this block.
		if (A_0.Semitransparent)
		{
			writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
			writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num));
			writer.aexs();
		}
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append(BookmarkStart.b("", num) + QuoteString);
		// The font text is built as a literal, QuoteString, the font name with every NullString
		// occurrence removed, and QuoteString again.
		stringBuilder.Append(A_0.FontName.Replace(NullString, string.Empty));
		stringBuilder.Append(QuoteString);
		// For sizes 36 and 144, one fixed string is appended with no number. Any other size is
		// written between two literals, so 72 appears as "72" in the middle.
		if (A_0.FontSize == 36f || A_0.FontSize == 144f)
		{
			stringBuilder.Append(BookmarkStart.b("", num));
		}
		else
		{
			stringBuilder.Append(BookmarkStart.b("", num));
			stringBuilder.Append(A_0.FontSize);
			stringBuilder.Append(BookmarkStart.b("", num));
		}
		writer.aext(BookmarkStart.b("", num), stringBuilder.ToString());
		// NullString occurrences are also stripped from the watermark text before it is written.
		writer.aext(BookmarkStart.b("", num), A_0.Text.Replace(NullString, string.Empty));
		writer.aexs();
		writer.aexs();
		writer.aexs();
		writer.aexs();
	}

	private void WritePictureWatermark(PictureWatermark A_0)
	{
		int num = 10;
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num) + Guid.NewGuid().ToString());
		writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num));
		writer.aexr(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)], BookmarkStart.b("", num));
		string text = ConvertPictureWatermark(A_0);
		writer.aext(BookmarkStart.b("", num), text);
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		// A new key from NextIdentifier is written here and stored in the imageKey field. It
		// replaces any earlier key and stays there after this method returns.
		imageKey = NextIdentifier();
		writer.aexr(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)], imageKey);
		// A washout picture gets two extra aext calls; the aexu and aexs calls stay at four each
		// either way.
		if (A_0.IsWashout)
		{
			writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num));
			writer.aext(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		writer.aexs();
		writer.aexs();
		writer.aexs();
		writer.aexs();
	}
}
