/*
 * Positions floating and inline content and advances the layout cursor past it, working through
 * the element held by oyw. LayoutFloatingObjects first returns early for non-inline pictures and
 * text boxes, empty hyperlinks and most shapes. For other content it widens the element's measured
 * area by its ShapeBounds and then moves the horizontal position to the area's right edge or the
 * vertical position to its bottom, depending on the parent context. ArrangeFrameBounds,
 * LayoutFrameParagraph and LayoutFrameTable keep the page's ViewBounds2 rectangle in step with
 * frames: it is seeded when empty and trimmed below content that has been placed.
 */
using System;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec;

internal partial class FloatingObjectLayouter : LayoutBase2
{
	protected virtual void LayoutFloatingObjects()
	{
		// Only inline pictures go on to update the cursor; any other wrapping style leaves
		// positions unchanged.
		if (oyw.iuq() is DocPicture && (oyw.iuq() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
		{
			return;
		}
		if (oyw.iuq() is Field)
		{
			Field field = oyw.iuq() as Field;
			// An empty hyperlink field takes no space, so a flag is set on its layout info and
			// nothing is moved.
			if (field.Type == FieldType.FieldHyperlink && field.Text.Length == 0)
			{
				oyw.iuq().__n6b86b273ff34fce19d6b804e().__nef2d127de37b942baad06145(true);
				return;
			}
		}
		// Unlike the shape branch below, this does not return, so the paragraph is still measured
		// after the frame bounds are trimmed.
		if (oyw.iuq() is Paragraph && IsOutsideIfField(oyw.iuq() as Paragraph))
		{
			ArrangeFrameBounds();
		}
		if (oyw.iuq() is Table)
		{
			Table table = oyw.iuq() as Table;
			if (table.IsTextBox)
			{
				TextBoxFormat textBoxFormat = table.TextBoxFormat;
				if (textBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					return;
				}
			}
			else if (IsTopLevelTable(table))
			{
				ArrangeFrameBounds();
				return;
			}
			else if (table.Document.Settings.zjz() != 15
				|| !(table.OwnerTextBody is HeaderFooter)
				|| FloatComparer.cnw(oyf().tni(), (double)table.LayoutWidth) > 0)
			{
				// Any table that reaches this point and uses an absolute position is left where it
				// is.
				if ((oyw.iuq() as PositionedObject).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition)
				{
					return;
				}
			}
		}
		// Shapes other than pictures, text boxes and OLE objects only trim the frame bounds and
		// never move the cursor.
		if (oyw.iuq() is ShapeObject
			&& !(oyw.iuq() is DocPicture)
			&& !(oyw.iuq() is TextBox)
			&& !(oyw.iuq() is DocOleObject))
		{
			ArrangeFrameBounds();
			return;
		}

		ShapeBounds format = oyw.iuq().__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990();
		RectangleF layoutArea = oyw.ium();
		// The area grows outward on all four sides, for example X=100, Left=5, Right=3 and
		// Width=50 become X=95 and Width=58.
		layoutArea.X -= (float)format.Left();
		if (oxs.iuq().__n6b86b273ff34fce19d6b804e() is ParagraphLayout)
		{
			ShapeBounds spacing = oxs.iuq().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a();
			ParagraphLayout paragraphLayout = oxs.iuq().__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
			// The paragraph's top spacing is removed from Y as well only in this combined case;
			// every other path subtracts just the format top.
			if (!oyw.itj() && !paragraphLayout.pcr() && paragraphLayout.pcx())
			{
				layoutArea.Y -= (float)(format.Top() + spacing.Top());
			}
			else
			{
				layoutArea.Y -= (float)format.Top();
			}
		}
		else
		{
			layoutArea.Y -= (float)format.Top();
		}
		layoutArea.Width += (float)(format.Left() + format.Right());
		layoutArea.Height += (float)(format.Top() + format.Bottom());

		LayoutParentContext context = oye().__n8527a891e224136950ff32ca();
		// Any context other than Horizontal or Vertical returns without storing the widened area.
		switch (context)
		{
			case LayoutParentContext.Horizontal:
			{
				RectangleF lineBounds = oxw.tnq();
				bool isPageNumber = false;
				// A zero-width line is checked for page-number content: a text range directly
				// followed by a PAGE or NUMPAGES field, or a field result whose mmo() element is
				// such a field.
				if (lineBounds.Width <= 0f)
				{
					DocumentElement2 element;
					if (oyw.iuq() is TextRange)
					{
						element = oyw.iuq();
					}
					else if (oyw.iuq() is FieldResult)
					{
						element = (oyw.iuq() as FieldResult).mmo();
					}
					else
					{
						element = null;
					}
					object current = element;
					if (current is TextRange && (current as TextRange).NextSibling is Field)
					{
						Field nextField = (current as TextRange).NextSibling as Field;
						if (nextField.DocumentObjectType == DocumentObjectType.Field
							&& (nextField.Type == FieldType.FieldPage || nextField.Type == FieldType.FieldNumPages))
						{
							isPageNumber = true;
						}
					}
					if (!isPageNumber && current is Field)
					{
						Field currentField = current as Field;
						if (currentField.DocumentObjectType == DocumentObjectType.Field
							&& (currentField.Type == FieldType.FieldPage || currentField.Type == FieldType.FieldNumPages))
						{
							isPageNumber = true;
						}
					}
				}
				// Page-number content moves the horizontal position through tnl instead of tnk; in
				// both cases the widened area is then stored back through itb.
				if (isPageNumber)
				{
					oxw.tnl(layoutArea.Right);
				}
				else
				{
					oxw.tnk(layoutArea.Right);
				}
				oyw.itb(layoutArea);
				return;
			}
			case LayoutParentContext.Vertical:
			{
				if (oyw.iuq() is Paragraph)
				{
					Paragraph paragraph = oyw.iuq() as Paragraph;
					// Frame paragraphs outside table cells return here without moving the vertical
					// position.
					if (paragraph.Format != null
						&& paragraph.Format.IsFrame
						&& paragraph.Format.FrameVerticalPos != 2
						&& paragraph.Text.Length > 0
						&& !paragraph.IsInCell)
					{
						return;
					}
					if (paragraph.IsInCell && paragraph.adpg())
					{
						return;
					}
					if (paragraph.Format != null && !paragraph.IsInCell && paragraph.Format.IsFrame)
					{
						return;
					}

					RectangleF currentArea = oyw.ium();
					// A paragraph with zero measured height still needs one line of height, except
					// for an empty end-of-section paragraph or after a column break with visible
					// content.
					if (currentArea.Height == 0f
						&& (!((LayoutPage)oxx).IsHeaderFooter2()
							|| (((LayoutPage)oxx).IsHeaderFooter2() && paragraph.ChildObjects.Count > 0))
						&& (paragraph == null || !paragraph.IsEndOfSection || !paragraph.IsEmptyParagraph)
						&& (!HasColumnBreak() || AreAllCharactersHidden() || ContainsIfField()))
					{
						float lineHeight;
						if (oyg().eic())
						{
							// The sample text is measured in the paragraph break character's
							// format, and eic() chooses between the two measuring routines.
							SizeF size = oyg().emn(BookmarkStart.b("", 10), oyg().emq(paragraph.BreakCharacterFormat), (StringFormat)null);
							lineHeight = size.Height;
						}
						else
						{
							SizeF size = oyg().emw(BookmarkStart.b("", 10), oyg().emj(paragraph.BreakCharacterFormat), (StringFormat)null);
							lineHeight = size.Height;
						}
						LineSpacingRule spacingRule = LineSpacingRule.Multiple;
						float spacingValue = -1f;
						float lineSpacing = MeasureLineHeight(oyw, ref spacingRule, ref spacingValue);
						// With AtLeast the larger value wins: a measured 12 against a rule value
						// of 10 gives 12. Any other rule uses the rule value, so the height would
						// be 10.
						if (spacingRule == LineSpacingRule.AtLeast)
						{
							lineHeight = Math.Max(lineHeight, lineSpacing);
						}
						else
						{
							lineHeight = lineSpacing;
						}
						layoutArea = new RectangleF(layoutArea.Location, new SizeF(layoutArea.Width, layoutArea.Height + lineHeight));
						oyw.itb(layoutArea);
					}

					ShapeBounds paragraphSpacing = oyw.iuq().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a();
					RectangleF availableArea = oyw.ium();
					// A bottom border with a nonzero bottom margin adds the bottom spacing both to
					// the local area and to the stored area, so the cursor clears the border.
					if (availableArea.Height > 0f
						&& paragraphSpacing.BottomMargin() != 0f
						&& !paragraph.Format.Borders.NoBorder
						&& paragraph.Format.Borders.Bottom.BorderType != BorderStyle.None
						&& (oyw.iuq().__n6b86b273ff34fce19d6b804e() as ParagraphLayout).pcv())
					{
						layoutArea.Height += (float)paragraphSpacing.Bottom();
						RectangleF extendedArea = oyw.ium();
						extendedArea.Height += (float)paragraphSpacing.Bottom();
						oyw.itb(extendedArea);
					}
				}
				oxw.tnf(layoutArea.Bottom);
				break;
			}
			default:
				return;
		}
	}

	/// <summary>
	/// The view bounds are cut to start at the widened bottom edge, clamped into the current view.
	/// For example, with a view from 0 to 800 and a bottom of 120, the result is Y=120 and
	/// Height=680. A bottom of 900 clamps to 800 and gives Height=0.
	/// </summary>
	private void ArrangeFrameBounds()
	{
		ShapeBounds format = oyw.iuq().__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990();
		RectangleF layoutArea = oyw.ium();
		layoutArea.X -= (float)format.Left();
		layoutArea.Y -= (float)format.Top();
		layoutArea.Width += (float)(format.Left() + format.Right());
		layoutArea.Height += (float)(format.Top() + format.Bottom());
		float top = layoutArea.Bottom;
		if (top < ((LayoutPage)oxx).ViewBounds2().Top)
		{
			top = ((LayoutPage)oxx).ViewBounds2().Top;
		}
		else
		{
			if (top > ((LayoutPage)oxx).ViewBounds2().Bottom)
			{
				top = ((LayoutPage)oxx).ViewBounds2().Bottom;
			}
		}
		RectangleF layoutInfoPage = ((LayoutPage)oxx).ViewBounds2();
		layoutInfoPage.Height = layoutInfoPage.Bottom - top;
		layoutInfoPage.Y = top;
		((LayoutPage)oxx).ViewBounds2(layoutInfoPage);
	}

	/// <summary>
	/// This returns Split only for the last paragraph of its frame, after its height has been
	/// applied. Paragraphs that share the frame with the next sibling return Fit.
	/// </summary>
	private LayoutResult LayoutFrameParagraph(Paragraph paragraph)
	{
		LayoutResult isWrapPageGap = LayoutResult.Fit;
		RectangleF layoutArea = oyw.ium();
		RectangleF lessFrame = ((LayoutPage)oxx).ViewBounds2();
		if (lessFrame.IsEmpty)
		{
			((LayoutPage)oxx).ViewBounds2(layoutArea);
		}
		if (!paragraph.IsInSameFrameWithNextSibling)
		{
			if (paragraph.Format.FrameHeight != 0)
			{
				ushort frameHeight = (ushort)paragraph.Format.FrameHeight;
				// When the top bit is set, FrameHeightEx is treated as a minimum; when it is
				// clear, the height is forced to it.
				bool minimumHeight = (frameHeight & 0x8000) != 0;
				float fitFrameHeight = layoutArea.Bottom - ((LayoutPage)oxx).Origin2().Y;
				// For example, a fit height of 40 with FrameHeightEx 60 grows the area by 20. With
				// the bit clear, a fit height of 80 shrinks it by 20.
				if (!minimumHeight || fitFrameHeight < paragraph.Format.FrameHeightEx)
				{
					layoutArea.Height += paragraph.Format.FrameHeightEx - fitFrameHeight;
				}
				oyw.itb(layoutArea);
			}
			isWrapPageGap = LayoutResult.Split;
		}
		// Frame X and width are applied unless the frame width rule is Exact.
		if (paragraph.Format.FrameWidthRule != FrameHeightRule2.Exact)
		{
			ozf(paragraph.Format.FrameX, paragraph.Format.FrameWidthEx);
		}
		return isWrapPageGap;
	}

	private LayoutResult LayoutFrameTable(Table table)
	{
		LayoutResult isWrapPageGap = LayoutResult.Fit;
		RectangleF layoutArea = oyw.ium();
		RectangleF lessFrame = ((LayoutPage)oxx).ViewBounds2();
		if (lessFrame.IsEmpty)
		{
			((LayoutPage)oxx).ViewBounds2(layoutArea);
		}
		if (!table.IsInSameFrameWithNextSibling)
		{
			if (table.FrameFormat.FrameHeight != 0)
			{
				ushort frameHeight = (ushort)table.FrameFormat.FrameHeight;
				bool minimumHeight = (frameHeight & 0x8000) != 0;
				// With the bit clear, the table area is stretched down to the bottom of the
				// current view bounds instead of to FrameHeightEx.
				if (!minimumHeight)
				{
					layoutArea.Height = layoutArea.Height + ((LayoutPage)oxx).ViewBounds2().Bottom - layoutArea.Bottom;
				}
				else
				{
					float fitFrameHeight = layoutArea.Bottom - ((LayoutPage)oxx).Origin2().Y;
					if (fitFrameHeight < table.FrameFormat.FrameHeightEx)
					{
						layoutArea.Height += (table.FrameFormat.FrameHeightEx - fitFrameHeight);
					}
				}
				oyw.itb(layoutArea);
			}
			isWrapPageGap = LayoutResult.Split;
		}
		// The frame position and width come from the first paragraph of the first cell, so the
		// table must have at least one row whose first cell holds a paragraph.
		ozf(table.Rows[0].Cells[0].Paragraphs[0].Format.FrameX, table.Rows[0].Cells[0].Paragraphs[0].Format.FrameWidthEx);
		ozf(table.Rows[0].Cells[0].Paragraphs[0].Format.FrameY);
		ozf(table.Rows[0].Cells[0].Paragraphs[0], oyw.ium());
		return isWrapPageGap;
	}
}
