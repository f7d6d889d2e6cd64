/*
 * Adjusts a text line's layout rectangle so it flows around floating objects, and widens it by the
 * table's right padding when text in a table cell overflows. CalculateWrapBounds finds the
 * element's paragraph and returns early for frames, header/footer layout, or when no floats are
 * recorded. It then checks each obstacle in ColumnBalancer.floatingBounds against the line,
 * reading the matching wrap style from floatingWrapStyles at the same index. Every change to
 * bounds is reported through ejq, and because bounds is updated in place, later obstacles are
 * tested against the already-moved rectangle. ApplyPendingLayout passes PageBounds to eix only
 * while the state from ejc has a non-negative Position.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class PictureLayouter : LayoutBase
{
	/// <summary>
	/// Narrows or moves the candidate text bounds around each floating obstacle recorded in
	/// ColumnBalancer.floatingBounds, whose wrapping style sits at the same index in ColumnBalancer.floatingWrapStyles; bounds is updated in
	/// place and passed to ejq after each change.
	/// </summary>
	internal void CalculateWrapBounds(DocElement element, SizeF size, ref RectangleF bounds)
	{
		// The paragraph comes from the text range's owner or, failing that, its empty-paragraph
		// owner; otherwise it comes from a ParagraphBase's owner.
		Paragraph paragraph = null;
		TextRange textRange = null;

		if (element is TextRange)
		{
			textRange = element as TextRange;
		}
		else if (element is TextSegment && (element as TextSegment).hrx() is TextRange)
		{
			textRange = (element as TextSegment).hrx() as TextRange;
		}

		if (textRange != null)
		{
			paragraph = textRange.OwnerParagraph != null ? textRange.OwnerParagraph : textRange.OwnerEmptyParagraph;
		}
		else if (element is ParagraphBase)
		{
			paragraph = (element as ParagraphBase).OwnerParagraph;
		}

		// A paragraph whose FrameVerticalPos is anything other than 2 is not wrapped at all; a
		// null paragraph or null Format continues.
		if (paragraph != null && paragraph.Format != null && paragraph.Format.FrameVerticalPos != 2)
		{
			return;
		}

		if (paragraph == null && element is TextRange && (element as TextRange).OwnerEmptyParagraph != null)
		{
			Section section = FindParentSection((element as TextRange).OwnerEmptyParagraph);
			if (section.ReLayout)
			{
				return;
			}
		}

		// eix is cast to SectionLayouter here and below, so it must be one.
		if (ColumnBalancer.floatingBounds.Count <= 0 || (eix as SectionLayouter).IsHeaderFooter)
		{
			return;
		}

		if (paragraph != null && paragraph.Format.IsFrame)
		{
			return;
		}

		RectangleF lastBounds = (eix as SectionLayouter).LastBounds;
		for (int i = 0; i < ColumnBalancer.floatingBounds.Count; i++)
		{
			RectangleF obstacle = ColumnBalancer.floatingBounds[i];
			// Obstacles horizontally more than 16 points away from the section's LastBounds are
			// ignored, e.g. LastBounds.X 200 against obstacle Right 180 gives 200 > 196, skipped.
			if (lastBounds.X > obstacle.Right + 16f || lastBounds.Right < obstacle.X - 16f)
			{
				continue;
			}

			// The line counts as overlapping when its top or bottom edge falls inside the
			// obstacle's vertical span, or when a taller line straddles it; the bottom edge is
			// taken from size.Height, not bounds.Height.
			bool overlaps = (bounds.Y >= obstacle.Y && bounds.Y < obstacle.Bottom)
				|| (bounds.Y + size.Height >= obstacle.Y && bounds.Y + size.Height < obstacle.Bottom)
				|| (bounds.Y < obstacle.Y && bounds.Y + size.Height >= obstacle.Bottom);
			if (!overlaps)
			{
				continue;
			}

			TextWrappingStyle wrapStyle = ColumnBalancer.floatingWrapStyles[i];
			// These styles never narrow the line; only TopAndBottom pushes it below the obstacle.
			if (wrapStyle == TextWrappingStyle.Inline
				|| wrapStyle == TextWrappingStyle.TopAndBottom
				|| wrapStyle == TextWrappingStyle.InFrontOfText
				|| wrapStyle == TextWrappingStyle.Behind)
			{
				if (wrapStyle == TextWrappingStyle.TopAndBottom)
				{
					// Height loses the part up to the obstacle's bottom: Y 100, Height 500, Bottom
					// 150 gives Y 150, Height 450.
					bounds.Height = bounds.Height - (obstacle.Bottom - bounds.Y);
					bounds.Y = obstacle.Bottom;
					ejq(bounds);
				}
				continue;
			}

			// The nearest Paragraph ancestor supplies the alignment test below.
			DocumentObject owner = element as DocumentObject;
			while (owner != null && !(owner is Paragraph))
			{
				owner = owner.Owner;
			}

			float indent = 0f;
			if (element is ParagraphBase)
			{
				if ((element as ParagraphBase).OwnerParagraph != null)
				{
					indent = (float)(((LayoutElement2)(element as ParagraphBase).OwnerParagraph).GetLayoutInfo() as ParagraphLayoutInfo).__n4fc82b26aecb47d2868c4efb().udf();
				}
				else if (element is TextRange)
				{
					Paragraph baseParagraph = (element as TextRange).CharacterFormat.BaseFormat.OwnerBase as Paragraph;
					if (baseParagraph != null)
					{
						indent = (float)(((LayoutElement2)baseParagraph).GetLayoutInfo() as ParagraphLayoutInfo).__n4fc82b26aecb47d2868c4efb().udf();
					}
				}
				// Only a negative value counts, as its magnitude; zero or positive gives no
				// indent.
				indent = indent < 0f ? Math.Abs(indent) : 0f;
			}

			bool notLeftAligned = owner is Paragraph && (owner as Paragraph).Format.HorizontalAlignment != HorizontalAlignment.Left;

			// A line that is not left-aligned and straddles the obstacle's left edge moves below
			// it instead of being split.
			if (notLeftAligned && bounds.X < obstacle.X && bounds.X + size.Width > obstacle.X)
			{
				bounds.Height = bounds.Height - (obstacle.Bottom - bounds.Y);
				bounds.Y = obstacle.Bottom;
				ejq(bounds);
			}
			else if (bounds.X >= obstacle.X && bounds.X < obstacle.Right)
			{
				bounds.Width = bounds.Width - (obstacle.Right - bounds.X) - indent;
				// Under 16 points, the width is taken from hvp().Right; if still under 16, the
				// line drops below the obstacle with width hvo().Width.
				if (bounds.Width < 16f)
				{
					bounds.Width = LayoutGeometry.hvp().Right - obstacle.Right - indent;
					if (bounds.Width < 16f)
					{
						bounds.Height = bounds.Height - (obstacle.Bottom - bounds.Y);
						bounds.Y = obstacle.Bottom;
						bounds.Width = LayoutGeometry.hvo().Width;
						ejq(bounds);
					}
					else
					{
						bounds.X = obstacle.Right;
						ejq(bounds);
					}
				}
				else
				{
					bounds.X = obstacle.Right;
					ejq(bounds);
				}
			}
			else if (obstacle.X > bounds.X && bounds.Right > obstacle.X)
			{
				// Only the part left of the obstacle is kept: X 100, obstacle X 300 gives Width
				// 200.
				bounds.Width = obstacle.X - bounds.X - indent;
				if (bounds.Width < 16f)
				{
					bounds.Width = LayoutGeometry.hvp().Right - obstacle.Right - indent;
					if (bounds.Width < 16f)
					{
						bounds.Height = bounds.Height - (obstacle.Bottom - bounds.Y);
						bounds.Y = obstacle.Bottom;
						ejq(bounds);
					}
					else
					{
						bounds.X = obstacle.Right;
						ejq(bounds);
					}
				}
				else
				{
					ejq(bounds);
				}
			}
			else if (bounds.X > obstacle.X && bounds.X > obstacle.Right)
			{
				// A line fully right of the obstacle is stretched to hvp().Right minus the indent.
				bounds.Width = LayoutGeometry.hvp().Right - bounds.X - indent;
				ejq(bounds);
			}
			else if (bounds.X > obstacle.X && bounds.X < obstacle.Right)
			{
				bounds.Width = bounds.Width - (obstacle.Right - bounds.X);
				bounds.X = obstacle.Right;
				ejq(bounds);
			}
		}
	}

	protected override void ApplyPendingLayout()
	{
		FlagState state = ejc() as FlagState;
		bool pending = state != null && state.Position > -1;
		if (pending && PageBounds != null)
		{
			eix.__n5feceb66ffc86f38d952786c(PageBounds);
		}
	}

	private void ExpandForCellPadding(DocElement element, SizeF size, ref RectangleF bounds)
	{
		// Padding is added only when the measured width exceeds the bounds.
		if (!(size.Width > bounds.Width))
		{
			return;
		}

		TextRange textRange = element as TextRange;
		if (!(element is TextRange) || textRange.OwnerParagraph == null)
		{
			return;
		}

		Paragraph paragraph = textRange.OwnerParagraph;
		if (!paragraph.IsInCell || !(paragraph.Owner is TableCell))
		{
			return;
		}

		// Assumes cell, row, table as successive owners; Width 200 with padding 5.4 becomes 205.4.
		float padding = (paragraph.Owner.Owner.Owner as Table).TableFormat.Paddings.Right;
		bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width + padding, bounds.Height);
		ejq(bounds);
	}
}
