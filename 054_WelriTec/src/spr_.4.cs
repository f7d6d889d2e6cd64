/*
 * Draws a text run, or a footnote marker, through one drawing call that gets a
 * TextFrameDrawingInfo. The main method builds that info from the section's text direction, then
 * the enclosing table cell, then a bidi paragraph, with later steps overriding earlier ones. It
 * then measures the text, may cut off a leading part, widens for counted spaces and picks a
 * justified or plain draw. Character borders are drawn after the text, and a hyperlink area last.
 * The helpers below resolve cell paddings, draw merged run borders and split text at a width.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Rendering;

internal partial class spr᪼ : RendererBase, IDisposable
{
	internal void ᜀ(TextRange A_0, spr᪃ A_1, string A_2)
	{
		IDocumentObject documentObject = A_0;
		cao = A_0;
		TextDirection textDirection = TextDirection.TopToBottom;
		VerticalAlignment verticalAlignment = VerticalAlignment.Top;
		HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;
		bool flag = false;
		RectangleF bounds = default(RectangleF);
		TextDirection textDirection2 = TextDirection.TopToBottom;
		bool flag2 = false;
		bool flag3 = false;
		TextFrameDrawingInfo val = new TextFrameDrawingInfo();
		// Punctuation items come from a TextSegment when there is one, otherwise from the
		// TextRange's compressed punctuations, and only when that list is non-empty.
		if (A_1.dpy() is TextSegment)
		{
			val.Items = ((TextSegment)A_1.dpy()).GetPunctuationMarks();
		}
		else if ((A_1.dpy() as TextRange).CompressedPunctuations.Count > 0)
		{
			val.Items = (A_1.dpy() as TextRange).CompressedPunctuations;
		}
		// Cell values are only recorded here; flag makes the cell switch below run after the
		// section switch, so a cell's direction wins over the section's.
		if (documentObject.Owner is Paragraph && ((Paragraph)documentObject.Owner).Owner is TableCell)
		{
			TableCell cell = (TableCell)((Paragraph)documentObject.Owner).Owner;
			textDirection = cell.CellFormat.TextDirection;
			bounds = cell.Bounds;
			verticalAlignment = cell.CellFormat.VerticalAlignment;
			horizontalAlignment = ((Paragraph)documentObject.Owner).Format.HorizontalAlignment;
			flag = true;
			val.Paddings = ᜀ(cell);
		}
		Section val2 = A_0.ᝎ();
		if (val2 != null)
		{
			textDirection2 = val2.TextDirection;
			flag2 = true;
		}
		if (flag2)
		{
			// Section RightToLeft maps to Vertical and RightToLeftRotated to TopToBottom, the
			// reverse of the cell mapping below. LeftToRightRotated leaves the direction unset.
			switch (textDirection2)
			{
			case TextDirection.TopToBottom:
				val.TextDirection = DrawingTextDirection.Horizontal;
				break;
			case TextDirection.RightToLeft:
				val.TextDirection = DrawingTextDirection.Vertical;
				break;
			case TextDirection.LeftToRightRotated:
				break;
			case TextDirection.LeftToRight:
				val.TextDirection = DrawingTextDirection.BottomToTop;
				break;
			case TextDirection.TopToBottomRotated:
				val.TextDirection = DrawingTextDirection.HorizontalEastAsiaRotation;
				break;
			case TextDirection.RightToLeftRotated:
				val.TextDirection = DrawingTextDirection.TopToBottom;
				break;
			}
		}
		if (flag)
		{
			// Every case except LeftToRightRotated also copies the cell bounds and alignments.
			// That case leaves both these and the direction as they were.
			switch (textDirection)
			{
			case TextDirection.TopToBottom:
				val.TextDirection = DrawingTextDirection.Horizontal;
				val.Bounds = bounds;
				val.HorizontalAlignment = horizontalAlignment;
				val.VerticalAlignment = verticalAlignment;
				break;
			case TextDirection.RightToLeft:
				val.TextDirection = DrawingTextDirection.TopToBottom;
				val.Bounds = bounds;
				val.HorizontalAlignment = horizontalAlignment;
				val.VerticalAlignment = verticalAlignment;
				break;
			case TextDirection.LeftToRightRotated:
				break;
			case TextDirection.LeftToRight:
				val.TextDirection = DrawingTextDirection.BottomToTop;
				val.Bounds = bounds;
				val.HorizontalAlignment = horizontalAlignment;
				val.VerticalAlignment = verticalAlignment;
				break;
			case TextDirection.TopToBottomRotated:
				val.TextDirection = DrawingTextDirection.HorizontalEastAsiaRotation;
				val.Bounds = bounds;
				val.HorizontalAlignment = horizontalAlignment;
				val.VerticalAlignment = verticalAlignment;
				break;
			case TextDirection.RightToLeftRotated:
				val.TextDirection = DrawingTextDirection.Vertical;
				val.Bounds = bounds;
				val.HorizontalAlignment = horizontalAlignment;
				val.VerticalAlignment = verticalAlignment;
				break;
			}
		}
		// A bidi paragraph outside a cell sets RightToLeft last, overriding the section direction.
		// PageSetup is attached only when the paragraph sits in a Body directly owned by a
		// Section.
		if (documentObject.Owner is Paragraph && !((Paragraph)documentObject.Owner).IsInCell)
		{
			Paragraph val3 = documentObject.Owner as Paragraph;
			flag3 = val3.Format.IsBidi;
			if (flag3)
			{
				val.TextDirection = DrawingTextDirection.RightToLeft;
				val.Bounds = A_1.dpv();
				if (val3.Owner is Body && val3.Owner.Owner is Section)
				{
					Section section = val3.Owner.Owner as Section;
					val.PageSetup = section.PageSetup;
				}
			}
		}
		RectangleF rectangleF = A_1.dpv();
		float x3 = rectangleF.Left;
		RectangleF rectangleF2 = A_1.dpv();
		float num = rectangleF2.Top;
		RectangleF rectangleF3 = A_1.dpv();
		_ = rectangleF3.Width;
		RectangleF rectangleF4 = A_1.dpv();
		float height = rectangleF4.Height;
		sprᾭ textElement = ((WelriTec.DocumentObject)A_0).ᜀ as sprᾭ;
		float paddingTop = 0f;
		if (textElement != null)
		{
			ᜀ(A_0, A_1, ref A_2);
			A_0.Text = BookmarkStart.b("", 18);
			if ((int)textElement.ᜂ() == 0)
			{
				paddingTop = (float)textElement.ᜄ();
			}
			else
			{
				paddingTop = 0f;
			}
		}
		CharacterFormat characterFormat = A_0.CharacterFormat;
		_ = ((sprឌ)characterFormat).Format;
		RectangleF displayRect = A_1.dpv();
		StringFormat format = null;
		Font font = null;
		__ndf9c5f253ebabc29df565b46 pdfFont = null;
		// With byr() true, only pdfFont is set and format stays null, so the space measurement
		// below gets a null format.
		if (byr())
		{
			pdfFont = ᜀ(A_0, ref displayRect);
		}
		else
		{
			font = ᜁ(A_0, ref displayRect);
			format = ᜁ(A_0.CharacterFormat);
		}
		SizeF textSize3 = ᜀ(A_0, A_2);
		num = displayRect.Y;
		// Width is measured text plus A_1.ᜩ() plus paddingTop, e.g. 40 + 2 + 0 = 42.
		RectangleF rectangleF5 = new RectangleF(x3, num, textSize3.Width + A_1.ᜩ() + paddingTop, height);
		ParagraphFormat paragraphFormat = null;
		if (A_0.OwnerParagraph != null)
		{
			paragraphFormat = A_0.OwnerParagraph.Format;
		}
		// If dpv() is narrower than ᜱ(), nothing is drawn at all. Otherwise A_2 becomes the tail
		// past ᜱ() and rectangleF5 moves right by it.
		if (A_1.ᜱ() > 0f)
		{
			RectangleF layoutBounds = A_1.dpv();
			if (layoutBounds.Width < A_1.ᜱ())
			{
				return;
			}
			A_2 = ᜀ(A_0, A_1, ref rectangleF5);
		}
		int spaceCount = ᜀ(A_0, ref A_2, true);
		if (spaceCount > 0)
		{
			float spaceWidth;
			if (byr())
			{
				SizeF spaceSize = ᜀ(bzz, pdfFont, format);
				spaceWidth = spaceSize.Width * 0.95f;
			}
			else
			{
				SizeF spaceSize2 = ᜁ(bzz, font, format);
				spaceWidth = spaceSize2.Width * 0.95f;
			}
			textSize3.Width += spaceWidth * spaceCount;
		}
		bool isJustified;
		if (A_1.dps() == Spire.Layouting.HorizontalAlignment.Distributed)
		{
			isJustified = true;
		}
		else
		{
			isJustified = A_1.dps() == Spire.Layouting.HorizontalAlignment.Justify;
		}
		// Clearing the text here happens before ᜆ(A_2) is tested below.
		if (A_0.IsAddForEmptyPara)
		{
			A_2 = string.Empty;
		}
		// When only ᜆ(A_2) makes this true, isJustified is false, and nothing is drawn in this
		// branch.
		if ((isJustified && !A_1.dpr()) || A_1.dps() == Spire.Layouting.HorizontalAlignment.Distributed || ᜆ(A_2))
		{
			if (isJustified)
			{
				ᜀ(A_2, characterFormat, paragraphFormat, rectangleF5, A_1, val);
			}
		}
		else
		{
			// For dpr() without a text element, the width becomes the space-widened text width,
			// dropping ᜩ() and paddingTop.
			if (A_1.dpr() && textElement == null)
			{
				rectangleF5 = new RectangleF(x3, num, textSize3.Width, height);
			}
			RectangleF layoutBounds2 = A_1.dpv();
			ᜀ(A_2, characterFormat, paragraphFormat, rectangleF5, layoutBounds2.Width, val);
		}
		// Borders come after the text, so they are drawn over it.
		ᜀ(A_0, A_1);
		if (A_1.SourceField() != null)
		{
			Hyperlink hyperLink = new Hyperlink(A_1.SourceField());
			ᜀ(hyperLink, A_1.dpv());
		}
	}

	/// <summary>
	/// Adjacent runs with visible borders share one box. The left edge is skipped when the previous
	/// run is bordered and ᜡ() is false, and the right edge is skipped when the next run is
	/// bordered and dpp() is false. Top and bottom are drawn each time. Nothing is drawn for a
	/// cleared or absent border or a zero-width rectangle.
	/// </summary>
	private void ᜀ(TextRange A_0, spr᪃ A_1)
	{
		Border border = A_0.CharacterFormat.Border;
		if (border.BorderType == BorderStyle.Cleared || border.BorderType == BorderStyle.None)
		{
			return;
		}
		RectangleF textBounds = A_1.dpv();
		if (textBounds.Width == 0f)
		{
			return;
		}
		TextRange textRange = A_0.PreviousSibling as TextRange;
		TextRange textRange2 = A_0.NextSibling as TextRange;
		bool flag = false;
		bool flag2 = false;
		if (textRange != null && textRange.CharacterFormat.Border.BorderType != BorderStyle.None && textRange.CharacterFormat.Border.BorderType != BorderStyle.Cleared && !A_1.ᜡ())
		{
			flag = true;
		}
		if (textRange2 != null && textRange2.CharacterFormat.Border.BorderType != BorderStyle.None && textRange2.CharacterFormat.Border.BorderType != BorderStyle.Cleared && !A_1.dpp())
		{
			flag2 = true;
		}
		if (!flag)
		{
			ᜀ(border, new PointF(textBounds.X, textBounds.Y), new PointF(textBounds.X, textBounds.Bottom));
		}
		if (!flag2)
		{
			ᜀ(border, new PointF(textBounds.Right, textBounds.Y), new PointF(textBounds.Right, textBounds.Bottom));
		}
		ᜀ(border, new PointF(textBounds.X, textBounds.Y), new PointF(textBounds.Right, textBounds.Y));
		ᜀ(border, new PointF(textBounds.X, textBounds.Bottom), new PointF(textBounds.Right, textBounds.Bottom));
	}

	/// <summary>
	/// Precedence: the cell's own paddings unless SamePaddingsAsTable, then non-empty row paddings,
	/// then non-empty table paddings, else new default Paddings.
	/// </summary>
	private Paddings ᜀ(TableCell A_0)
	{
		if (!A_0.CellFormat.SamePaddingsAsTable)
		{
			return A_0.CellFormat.Paddings;
		}
		if (!A_0.OwnerRow.RowFormat.Paddings.IsEmpty)
		{
			return A_0.OwnerRow.RowFormat.Paddings;
		}
		if (!A_0.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
		{
			return A_0.OwnerRow.OwnerTable.TableFormat.Paddings;
		}
		return new Paddings();
	}

	/// <summary>
	/// A temporary TextRange takes the marker's format and base format. It is owned by the
	/// footnote's paragraph so that its format can be resolved there. It is always drawn
	/// horizontally, with no justification, spacing or border step.
	/// </summary>
	internal void ᜀ(Footnote A_0, spr᪃ A_1, string A_2)
	{
		TextRange textRange = new TextRange(A_0.Document);
		textRange.CharacterFormat.ImportContainer(A_0.MarkerCharacterFormat);
		textRange.CharacterFormat.ApplyBase(A_0.MarkerCharacterFormat.BaseFormat);
		((OwnerHolder)textRange).ᜀ(A_0.OwnerParagraph);
		RectangleF bounds = A_1.dpv();
		float x = bounds.Left;
		bounds = A_1.dpv();
		float num = bounds.Top;
		bounds = A_1.dpv();
		_ = bounds.Width;
		bounds = A_1.dpv();
		float height = bounds.Height;
		CharacterFormat characterFormat = textRange.CharacterFormat;
		_ = ((sprឌ)characterFormat).Format;
		RectangleF displayRect = A_1.dpv();
		// The returned font and format are discarded; these calls are kept only for their by-ref
		// effect on displayRect.Y.
		if (byr())
		{
			ᜀ(textRange, ref displayRect);
		}
		else
		{
			ᜁ(textRange, ref displayRect);
			ᜁ(textRange.CharacterFormat);
		}
		SizeF textSize = ᜀ(textRange, A_2);
		num = displayRect.Y;
		RectangleF bounds2 = new RectangleF(x, num, textSize.Width + A_1.ᜩ(), height);
		ᜀ(A_2, characterFormat, A_0.OwnerParagraph.Format, bounds2, A_1.dpv().Width, new TextFrameDrawingInfo
		{
			TextDirection = DrawingTextDirection.Horizontal
		});
		textRange = null;
	}

	/// <summary>
	/// Adds single-character widths until the sum reaches ᜱ(), then returns the text from that
	/// character on, keeping the character that crossed. With widths 5, 5, 5 and ᜱ() = 12, the sums
	/// 5, 10, 15 give index 2. If the sum never reaches ᜱ(), the whole text comes back; for empty
	/// text, the result is null. A_2 moves right by ᜱ() and narrows by the same amount.
	/// </summary>
	private string ᜀ(TextRange A_0, spr᪃ A_1, ref RectangleF A_2)
	{
		char[] array = A_0.Text.ToCharArray();
		float num = 0f;
		int num2 = 0;
		string text = null;
		for (int i = 0; i < A_0.Text.Length; i++)
		{
			SizeF sizeF = (byr() ? ᜀ(array[i].ToString(), ᜂ(A_0), (StringFormat)null) : ᜁ(array[i].ToString(), ᜃ(A_0), ᜁ(A_0.CharacterFormat)));
			num += sizeF.Width;
			if (num >= A_1.ᜱ())
			{
				num2 = i;
				break;
			}
		}
		for (int j = num2; j < A_0.Text.Length; j++)
		{
			text += array[j];
		}
		RectangleF dpv = A_1.dpv();
		float x = dpv.X + A_1.ᜱ();
		dpv = A_1.dpv();
		float y = dpv.Y;
		dpv = A_1.dpv();
		float width = dpv.Width - A_1.ᜱ();
		dpv = A_1.dpv();
		A_2 = new RectangleF(x, y, width, dpv.Height);
		return text;
	}
}
