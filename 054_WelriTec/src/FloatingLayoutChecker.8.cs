/*
 * Narrows or moves a line's layout rectangle so that text flows around the floating rectangles in
 * BodyLayouter.jft, whose wrapping styles sit at the same index in BodyLayouter.jfu.
 * ComputeWrapBounds walks these rectangles in order and changes the ref bounds in place, so each
 * later rectangle sees the result of the earlier ones. Every changed rectangle is passed to jfm.
 * ExpandBoundsForTablePadding widens bounds by a table's right padding, and UpdateWrapState passes
 * LayoutGeometry to jev once a ParagraphCursor has a position.
 */
using System;
using System.Drawing;

internal partial class FloatingLayoutChecker : LayoutBase
{
	internal void ComputeWrapBounds(IMeasurable element, SizeF size, ref RectangleF bounds)
	{
		// The owning paragraph comes from a text range, from a container item wrapping one, or
		// from any other paragraph child; for other elements it stays null.
		WelriTec.Fields.TextRange textRange = null;
		WelriTec.Documents.Paragraph paragraph = null;
		if (element is WelriTec.Fields.TextRange || (element is ContainerItem && ((ContainerItem)element).igg() is WelriTec.Fields.TextRange))
		{
			if (element is WelriTec.Fields.TextRange)
			{
				textRange = (WelriTec.Fields.TextRange)element;
			}
			else
			{
				textRange = ((ContainerItem)element).igg() as WelriTec.Fields.TextRange;
			}
			if (textRange != null)
			{
				if (textRange.OwnerParagraph != null)
				{
					paragraph = textRange.OwnerParagraph;
				}
				else
				{
					paragraph = textRange.OwnerEmptyParagraph;
				}
			}
		}
		else if (element is WelriTec.Fields.ParagraphBase)
		{
			paragraph = ((WelriTec.Fields.ParagraphBase)element).OwnerParagraph;
		}
		// Wrapping goes on only for a paragraph whose FrameVerticalPos is 2, or when there is no
		// paragraph or no format.
		if (paragraph != null && paragraph.Format != null && paragraph.Format.FrameVerticalPos != 2)
		{
			return;
		}
		if (paragraph == null && element is WelriTec.Fields.TextRange && ((WelriTec.Fields.TextRange)element).OwnerEmptyParagraph != null)
		{
			WelriTec.Section section = GetParentSection(((WelriTec.Fields.TextRange)element).OwnerEmptyParagraph);
			if (section.ReLayout)
			{
				return;
			}
		}
		// Nothing wraps when no floating rectangles are recorded or when the section is a header
		// or footer.
		if (BodyLayouter.jft.Count <= 0 || ((SectionLayouter)LayoutContext).IsHeaderFooter)
		{
			return;
		}
		if (paragraph != null && paragraph.Format.IsFrame)
		{
			return;
		}
		RectangleF clientBounds = ((SectionLayouter)LayoutContext).LastBounds;
		for (int i = 0; i < BodyLayouter.jft.Count; i++)
		{
			// Rectangles more than 16 units clear of the section's LastBounds on either side are
			// ignored; for a rectangle spanning X 100 to 200, a LastBounds starting at 217 is
			// skipped.
			if (clientBounds.X > BodyLayouter.jft[i].Right + 16f || clientBounds.Right < BodyLayouter.jft[i].X - 16f)
			{
				continue;
			}
			// A shape counts as overlapping when either the top or the bottom edge of the line
			// falls inside its vertical span, or when a taller line straddles a shorter shape.
			bool overlaps = (bounds.Y >= BodyLayouter.jft[i].Y && bounds.Y < BodyLayouter.jft[i].Bottom)
				|| (bounds.Y + size.Height >= BodyLayouter.jft[i].Y && bounds.Y + size.Height < BodyLayouter.jft[i].Bottom)
				|| (bounds.Y < BodyLayouter.jft[i].Y && bounds.Y + size.Height >= BodyLayouter.jft[i].Bottom);
			// Only styles other than the default, TopAndBottom, InFrontOfText and Behind wrap text
			// at the side; the default, InFrontOfText and Behind leave the bounds unchanged.
			if (overlaps
				&& BodyLayouter.jfu[i] != default(WelriTec.Documents.TextWrappingStyle)
				&& BodyLayouter.jfu[i] != WelriTec.Documents.TextWrappingStyle.TopAndBottom
				&& BodyLayouter.jfu[i] != WelriTec.Documents.TextWrappingStyle.InFrontOfText
				&& BodyLayouter.jfu[i] != WelriTec.Documents.TextWrappingStyle.Behind)
			{
				WelriTec.DocumentObject owner = element as WelriTec.DocumentObject;
				while (owner != null && !(owner is WelriTec.Documents.Paragraph))
				{
					owner = owner.Owner;
				}
				// Only a negative paragraph layout value becomes an offset, taken as its size: -12
				// trims 12 more units from each width, while 0 or a positive value trims nothing.
				float indentOffset = 0f;
				if (element is WelriTec.Fields.ParagraphBase)
				{
					if (((WelriTec.Fields.ParagraphBase)element).OwnerParagraph != null)
					{
						indentOffset = (float)(((DocumentItem)((WelriTec.Fields.ParagraphBase)element).OwnerParagraph).Identity() as ParagraphLayoutInfo).__n6b86b273ff34fce19d6b804e().fyv();
					}
					else if (element is WelriTec.Fields.TextRange)
					{
						WelriTec.Documents.Paragraph formatParagraph = ((WelriTec.Fields.TextRange)element).CharacterFormat.BaseFormat.OwnerBase as WelriTec.Documents.Paragraph;
						if (formatParagraph != null)
						{
							indentOffset = (float)(((DocumentItem)formatParagraph).Identity() as ParagraphLayoutInfo).__n6b86b273ff34fce19d6b804e().fyv();
						}
					}
					indentOffset = indentOffset < 0f ? Math.Abs(indentOffset) : 0f;
				}
				// A paragraph with a non-default horizontal alignment that crosses the rectangle's
				// left edge is not split but drops below it; with Y 50, height 300 and a rectangle
				// bottom of 120, the line gets Y 120 and height 230.
				if (owner is WelriTec.Documents.Paragraph
					&& ((WelriTec.Documents.Paragraph)owner).Format.HorizontalAlignment != default(WelriTec.Documents.HorizontalAlignment)
					&& bounds.X < BodyLayouter.jft[i].X
					&& bounds.X + size.Width > BodyLayouter.jft[i].X)
				{
					bounds.Height -= BodyLayouter.jft[i].Bottom - bounds.Y;
					bounds.Y = BodyLayouter.jft[i].Bottom;
					jfm(bounds);
					continue;
				}
				// A line starting inside the rectangle keeps only the part right of it: X 100 and
				// width 400 against a rectangle from 50 to 200 give width 300 at X 200, less any
				// indent offset.
				if (bounds.X >= BodyLayouter.jft[i].X && bounds.X < BodyLayouter.jft[i].Right)
				{
					bounds.Width = bounds.Width - (BodyLayouter.jft[i].Right - bounds.X) - indentOffset;
					// Below 16 units, the line tries the room from the rectangle's right edge to
					// PageMetrics.mad().Right; if that is also under 16, it moves below the
					// rectangle and takes the width of PageMetrics.mac().
					if (bounds.Width < 16f)
					{
						bounds.Width = PageMetrics.mad().Right - BodyLayouter.jft[i].Right - indentOffset;
						if (bounds.Width < 16f)
						{
							// The height shrinks by the distance moved down to the shape's bottom.
							bounds.Height -= BodyLayouter.jft[i].Bottom - bounds.Y;
							bounds.Y = BodyLayouter.jft[i].Bottom;
							bounds.Width = PageMetrics.mac().Width;
							jfm(bounds);
							continue;
						}
					}
					bounds.X = BodyLayouter.jft[i].Right;
					jfm(bounds);
					continue;
				}
				// A rectangle that starts inside the line cuts the line at the rectangle's left
				// edge: X 100 and right 500 against a rectangle at 300 leave width 200.
				if (BodyLayouter.jft[i].X > bounds.X && bounds.Right > BodyLayouter.jft[i].X)
				{
					bounds.Width = BodyLayouter.jft[i].X - bounds.X - indentOffset;
					// A left part under 16 units is given up for the space right of the rectangle;
					// if that space is also too narrow, the line drops below the rectangle.
					if (bounds.Width < 16f)
					{
						bounds.Width = PageMetrics.mad().Right - BodyLayouter.jft[i].Right - indentOffset;
						if (bounds.Width < 16f)
						{
							bounds.Height -= BodyLayouter.jft[i].Bottom - bounds.Y;
							bounds.Y = BodyLayouter.jft[i].Bottom;
							jfm(bounds);
							continue;
						}
						// The line takes the room right of the shape.
						bounds.X = BodyLayouter.jft[i].Right;
						jfm(bounds);
						continue;
					}
					jfm(bounds);
					continue;
				}
				// A line starting right of the rectangle stretches to PageMetrics.mad().Right.
				if (bounds.X > BodyLayouter.jft[i].X && bounds.X > BodyLayouter.jft[i].Right)
				{
					bounds.Width = PageMetrics.mad().Right - bounds.X - indentOffset;
					jfm(bounds);
					continue;
				}
				if (bounds.X > BodyLayouter.jft[i].X && bounds.X < BodyLayouter.jft[i].Right)
				{
					bounds.Width -= BodyLayouter.jft[i].Right - bounds.X;
					bounds.X = BodyLayouter.jft[i].Right;
					jfm(bounds);
				}
				continue;
			}
			// An overlapping line next to a TopAndBottom rectangle always moves below it, and its
			// height shrinks by the distance moved.
			if (overlaps && BodyLayouter.jfu[i] == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
			{
				bounds.Height -= BodyLayouter.jft[i].Bottom - bounds.Y;
				bounds.Y = BodyLayouter.jft[i].Bottom;
				jfm(bounds);
			}
		}
	}

	/// <summary>
	/// Acts only when jfa() returns a ParagraphCursor whose tfl() is above -1 and LayoutGeometry is
	/// set.
	/// </summary>
	protected override void UpdateWrapState()
	{
		ParagraphCursor cursor = jfa() as ParagraphCursor;
		bool hasPosition = cursor != null && cursor.tfl() > -1;
		if (hasPosition && LayoutGeometry != null)
		{
			jev.__n5feceb66ffc86f38d952786c(LayoutGeometry);
		}
	}

	private void ExpandBoundsForTablePadding(IMeasurable element, SizeF size, ref RectangleF bounds)
	{
		WelriTec.Fields.TextRange textRange;
		WelriTec.Documents.Paragraph paragraph;
		// Nothing changes unless the measured width is larger than the bounds' width.
		if (!(size.Width > bounds.Width))
		{
			return;
		}
		textRange = element as WelriTec.Fields.TextRange;
		if (textRange != null && textRange.OwnerParagraph != null)
		{
			paragraph = textRange.OwnerParagraph;
			// paragraph.Owner.Owner.Owner is cast directly to Table, so a table must sit three
			// levels above the paragraph; a right padding of 5 turns width 100 into 105.
			if (paragraph.IsInCell && paragraph.Owner is WelriTec.TableCell)
			{
				float right = ((WelriTec.Table)paragraph.Owner.Owner.Owner).TableFormat.Paddings.Right;
				bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width + right, bounds.Height);
				jfm(bounds);
			}
		}
	}
}
