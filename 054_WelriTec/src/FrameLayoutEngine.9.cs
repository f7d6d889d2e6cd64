/*
 * Computes line heights for paragraph lines laid out in frames and table cells. ComputeLineOffset
 * takes the tallest font among a line's text ranges and an eligible bullet font, and scales it by
 * the paragraph's Multiple spacing; for other rules it uses the spacing value itself. It then
 * rounds the result up to the section's line-pitch grid when snapping applies. ResolveTextRange
 * and IsFloatingObject sort the line's child items during that pass. The other helpers read
 * paragraph and cell settings: spacing inherited from table styles, the owning paragraph, a cell
 * alignment and row-height test, and whether a paragraph is a frame outside a table.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Drawing;

internal class FrameLayoutEngine : TableLayoutBase
{
	/// <summary>
	/// isExactSpacing is only ever set to true here and never cleared, so the caller must
	/// initialise it. Fonts from ctm().lht are disposed when they are replaced and again once the
	/// height has been read.
	/// </summary>
	private float ComputeLineOffset(LayoutElement element, ref bool isExactSpacing)
	{
		float lineOffset = 0f;
		float fontLineHeight = 0f;
		float floatingHeight = 0f;
		Font font = null;
		Paragraph paragraph;
		if (element.cwv() is Paragraph)
		{
			paragraph = element.cwv() as Paragraph;
		}
		else
		{
			paragraph = (element.cwv() as CellWrapper).lzc() as Paragraph;
		}
		// An empty paragraph that holds only the section-end mark adds no height.
		if (paragraph.ChildObjects.Count == 0 && paragraph.SectionEndMark)
		{
			return 0f;
		}
		// A line made only of a line break takes its font from that break, unless the break
		// directly follows a non-break child, in which case the offset is zero.
		if (element.cvr().Count == 1 && element.cvr()[0].cwv() is Break && (element.cvr()[0].cwv() as Break).BreakType == BreakType.LineBreak)
		{
			int breakIndex = paragraph.ChildObjects.IndexOf(element.cvr()[0].cwv() as DocumentObject);
			if (breakIndex > 0 && !(paragraph.ChildObjects[breakIndex - 1] is Break))
			{
				return lineOffset;
			}
			font = ctm().lht((element.cvr()[0].cwv() as Break).TextRange);
		}
		if (paragraph.Format.LineSpacingRule == LineSpacingRule.Multiple)
		{
			// First pass: take the font of the first text range; a nested paragraph with laid-out
			// children ends the method with zero.
			int firstRangeIndex = 0;
			for (int i = 0; i < element.cvr().Count; i++)
			{
				if (element.cvr()[i].cwv() is Paragraph && element.cvr()[i].cvr().Count != 0)
				{
					if (font != null)
					{
						font.Dispose();
					}
					return lineOffset;
				}
				TextRange textRange = ResolveTextRange(element.cvr()[i].cwv());
				if (textRange != null)
				{
					firstRangeIndex = i;
					font = ctm().lht(textRange);
					break;
				}
			}
			// Second pass: keep whichever font gives the larger lhm height and dispose the other,
			// while recording the tallest inline object among the non-text items.
			for (int i = 0; i < element.cvr().Count; i++)
			{
				TextRange textRange = ResolveTextRange(element.cvr()[i].cwv());
				if (textRange == null)
				{
					if (IsFloatingObject(element.cvr()[i].cwv()))
					{
						floatingHeight = Math.Max(floatingHeight, element.cvr()[i].cwu().Height);
					}
					continue;
				}
				if (i == firstRangeIndex || textRange.OwnerParagraph == null)
				{
					continue;
				}
				Font rangeFont = ctm().lht(textRange);
				if (rangeFont != null && ctm().lhm(font) < ctm().lhm(rangeFont))
				{
					if (font != null) font.Dispose();
					font = rangeFont;
				}
				else if (rangeFont != null)
				{
					rangeFont.Dispose();
				}
			}
			Paragraph ownParagraph = element.cwv() as Paragraph;
			// A bulleted list level's character font competes as well, but only when the element's
			// layout satisfies the hgs check.
			if (ownParagraph != null
				&& ownParagraph.ListFormat != null
				&& ownParagraph.ListFormat.ListType == ListType.Bulleted
				&& ownParagraph.ListFormat.CurrentListLevel != null
				&& ownParagraph.ListFormat.CurrentListLevel.CharacterFormat != null
				&& ownParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font != null
				&& element.cwv().__n6b86b273ff34fce19d6b804e() is ParagraphLayout
				&& (element.cwv().__n6b86b273ff34fce19d6b804e() as ParagraphLayout).hgs())
			{
				Font listFont = ctm().lhi(ownParagraph.ListFormat.CurrentListLevel.CharacterFormat);
				if (font != null && ctm().lhm(font) < ctm().lhm(listFont))
				{
					font.Dispose();
					font = listFont;
				}
				else if (listFont != null)
				{
					listFont.Dispose();
				}
			}
			// With no text range on the line, the paragraph's break character format supplies the
			// font.
			if (font == null)
			{
				font = ctm().lhi(paragraph.BreakCharacterFormat);
			}
			fontLineHeight = ctm().lhm(font);
			// A LineSpacing of 12 scales by 1: a font height of 14 with LineSpacing 18 gives 14 *
			// 1.5 = 21.
			lineOffset = fontLineHeight * (paragraph.Format.LineSpacing / 12f);
		}
		else
		{
			if (paragraph.Format.LineSpacingRule == LineSpacingRule.Exactly)
			{
				isExactSpacing = true;
			}
			// For these rules fontLineHeight and floatingHeight stay 0, so any grid snapping below
			// depends only on the pitch and the spacing ratio.
			lineOffset = Math.Abs(paragraph.Format.LineSpacing);
		}
		if (font != null)
		{
			font.Dispose();
		}
		if (paragraph == null || !paragraph.Format.SnapToGrid || paragraph.Format.LineSpacingRule == LineSpacingRule.Exactly)
		{
			return lineOffset;
		}
		Section section = paragraph.rrb();
		if (section == null || section.PageSetup.PitchType == GridPitchType.NoGrid || section.PageSetup.PitchType == GridPitchType.SnapToChars)
		{
			return lineOffset;
		}
		// Pitch and ratio are rounded to two decimals before they are compared.
		float linePitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
		float spacingRatio = (float)Math.Round((double)(paragraph.Format.LineSpacing / 12f), 2);
		fontLineHeight = Math.Max(fontLineHeight, floatingHeight);
		float gridHeight = linePitch * spacingRatio;
		// Taller than the grid height means rounding up past the next pitch boundary: with pitch
		// 18, ratio 1 and height 20, the result is 20 + (18 - 2) = 36.
		if (fontLineHeight > gridHeight)
		{
			return fontLineHeight + (linePitch - fontLineHeight % linePitch);
		}
		// This is reached only when the height fits gridHeight; a font more than 0.02 taller than
		// one pitch still rounds up, but never below gridHeight.
		if (fontLineHeight - linePitch > 0.02)
		{
			return Math.Max(fontLineHeight + (linePitch - fontLineHeight % linePitch), gridHeight);
		}
		// A line always takes at least one pitch: a ratio of 0.5 with pitch 18 gives gridHeight 9,
		// which is raised to 18.
		if (gridHeight < linePitch)
		{
			return linePitch;
		}
		return gridHeight;
	}

	/// <summary>
	/// Returns true only for Inline-wrapped pictures, text boxes, shapes and OLE pictures in a
	/// non-frame paragraph; a text segment is first replaced by its source item.
	/// </summary>
	private bool IsFloatingObject(LayoutItem2 item)
	{
		LayoutItem2 target = item is TextSegment ? (item as TextSegment).sbh() : item;
		if (!(target is ParagraphBase))
		{
			return false;
		}
		Paragraph paragraph = (target as ParagraphBase).fh();
		if (paragraph == null || paragraph.Format.IsFrame)
		{
			return false;
		}
		if (target is DocPicture && (target as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
		{
			return true;
		}
		if (target is TextBox && (target as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			return true;
		}
		if (target is ShapeObject && (target as ShapeObject).WrapType == TextWrappingStyle.Inline)
		{
			return true;
		}
		if (target is DocOleObject)
		{
			DocOleObject oleObject = target as DocOleObject;
			if (oleObject.OlePicture != null && oleObject.OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A text segment resolves only when its source item is a TextRange; any other item yields
	/// null.
	/// </summary>
	private TextRange ResolveTextRange(LayoutItem2 item)
	{
		if (item is TextRange)
		{
			return item as TextRange;
		}
		if (item is TextSegment)
		{
			return (item as TextSegment).sbh() as TextRange;
		}
		return null;
	}

	/// <summary>
	/// Walks up the Owner chain to the nearest Paragraph ancestor and returns null if none is
	/// found.
	/// </summary>
	internal Paragraph GetOwningParagraph(DocumentObject documentObject)
	{
		Paragraph paragraph = documentObject.Owner as Paragraph;
		if (paragraph != null)
		{
			return paragraph;
		}
		DocumentObject owner = documentObject.Owner;
		while (owner != null)
		{
			if (owner is Paragraph)
			{
				return owner as Paragraph;
			}
			owner = owner.Owner;
		}
		return null;
	}

	/// <summary>
	/// Returns true only for a top-aligned cell whose mvj() value is at most zero, and whose row is
	/// either not sized Exactly or has an Exactly height of absolute value at most 1.
	/// </summary>
	private bool ShouldUseExactRowHeight()
	{
		if (!(RectangleHelper.cwv() is TableCell))
		{
			return false;
		}
		TableCell cell = RectangleHelper.cwv() as TableCell;
		if (cell.CellFormat.VerticalAlignment != VerticalAlignment.Top)
		{
			return false;
		}
		if (!(RectangleHelper.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvj() <= 0d))
		{
			return false;
		}
		if (cell.OwnerRow.HeightType != TableRowHeightType.Exactly)
		{
			return true;
		}
		float height = cell.OwnerRow.Height;
		if (height < 0f)
		{
			height = -height;
		}
		return height <= 1f;
	}

	private float GetParagraphLineHeight(Paragraph paragraph)
	{
		if (paragraph == null)
		{
			return 0f;
		}
		if (paragraph.ChildObjects.Count == 0 && paragraph.SectionEndMark)
		{
			return 0f;
		}
		TableCell cell = paragraph.Owner as TableCell;
		// In a table with a named style, spacing and rule each come from the first format in the
		// BaseFormat chain that sets them, so style values apply where the paragraph sets none.
		if (cell != null && cell.OwnerRow != null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow.OwnerTable.TableStyleName != null)
		{
			float? lineSpacing = null;
			LineSpacingRule? lineSpacingRule = null;
			ParagraphFormat format = paragraph.Format;
			while (format != null && !(lineSpacing.HasValue && lineSpacingRule.HasValue))
			{
				if (!lineSpacing.HasValue && format.HasValue(1650))
				{
					lineSpacing = format.LineSpacing;
				}
				if (!lineSpacingRule.HasValue && format.HasValue(1655))
				{
					lineSpacingRule = format.LineSpacingRule;
				}
				format = format.BaseFormat as ParagraphFormat;
			}
			// If no format in the chain sets spacing the height is 0; a missing rule returns the
			// raw spacing.
			if (!lineSpacing.HasValue)
			{
				return 0f;
			}
			if (lineSpacingRule.HasValue && lineSpacingRule.Value == LineSpacingRule.Multiple)
			{
				return ctm().lhm(paragraph.BreakCharacterFormat.Font) * (lineSpacing.Value / 12f);
			}
			return lineSpacing.Value;
		}
		if (paragraph.Format.LineSpacingRule == LineSpacingRule.Multiple)
		{
			return ctm().lhm(paragraph.BreakCharacterFormat.Font) * (paragraph.Format.LineSpacing / 12f);
		}
		return paragraph.Format.LineSpacing;
	}

	/// <summary>
	/// True only for a non-null frame paragraph that is not inside a table cell.
	/// </summary>
	internal bool IsFlowingParagraph(Paragraph paragraph)
	{
		bool isOutsideCell = paragraph != null && !paragraph.IsInCell;
		// isOutsideCell is read before this null check, so it tests for null itself.
		if (paragraph == null || !paragraph.Format.IsFrame)
		{
			return false;
		}
		return isOutsideCell;
	}
}
