/*
 * Adjusts the rectangle offered to a measured item so that text flows around the floating objects
 * listed in DocumentLayouter2.WrapBounds, and widens text ranges in table cells by the table's
 * right padding. AdjustRectForWrapping first finds the item's paragraph and returns early for some
 * frame paragraphs, when there are no wrap rectangles, or when the layout context skips wrapping.
 * It then walks each wrap rectangle in list order, moving or narrowing the ref rectangle in place
 * and calling UpdateBounds after each change. Later wrap rectangles therefore see the rectangle as
 * changed by earlier ones. ResolveLayoutState adds the pending item to the structure only when the
 * current item is a FieldCodeInfo with an index of 0 or more.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FloatingPictureLayout : TableLayoutBase
{
	#region Methods

	/// <summary>
	/// Narrows or moves the given area so that text flows around floating objects.
	/// </summary>
	internal void AdjustRectForWrapping(IMeasurableShape A_0, System.Drawing.SizeF A_1, ref System.Drawing.RectangleF A_2)
	{
		// A TextPiece is mapped to the TextRange that owns it, so both kinds of item share the
		// paragraph lookup below.
		WelriTec.Fields.TextRange textRange = null;
		if (A_0 is WelriTec.Fields.TextRange)
		{
			textRange = A_0 as WelriTec.Fields.TextRange;
		}
		else if (A_0 is TextPiece)
		{
			textRange = (A_0 as TextPiece).GetOwnerObject() as WelriTec.Fields.TextRange;
		}

		WelriTec.Documents.Paragraph paragraph = null;
		if (textRange != null)
		{
			paragraph = textRange.OwnerParagraph;
			if (paragraph == null)
			{
				// A range with no owner paragraph falls back to the empty paragraph it belongs to.
				paragraph = textRange.OwnerEmptyParagraph;
			}
		}
		else if (A_0 is WelriTec.Fields.ParagraphBase)
		{
			paragraph = (A_0 as WelriTec.Fields.ParagraphBase).OwnerParagraph;
		}

		// A null paragraph or format passes through; otherwise only FrameVerticalPos 2 continues,
		// and every other value leaves the rectangle unchanged.
		if (paragraph != null && paragraph.Format != null && paragraph.Format.FrameVerticalPos != 2)
		{
			return;
		}

		if (paragraph == null && A_0 is WelriTec.Fields.TextRange && (A_0 as WelriTec.Fields.TextRange).OwnerEmptyParagraph != null)
		{
			WelriTec.Section section = (A_0 as WelriTec.Fields.TextRange).OwnerEmptyParagraph.GetSection();
			if (section.ReLayout)
			{
				return;
			}
		}

		if (DocumentLayouter2.WrapBounds.Count <= 0 || (structure as LayoutContext).IsWrappingSkipped())
		{
			return;
		}
		if (paragraph != null && paragraph.Format.IsFrame)
		{
			return;
		}

		System.Drawing.RectangleF bounds = (structure as LayoutContext).GetClientBounds();
		for (int i = 0; i < DocumentLayouter2.WrapBounds.Count; i++)
		{
			System.Drawing.RectangleF wrapRect = DocumentLayouter2.WrapBounds[i];
			// Objects more than 16 units to the side of the client bounds are ignored; e.g.
			// bounds.X 100 and wrapRect.Right 80 gives 100 > 96, so it is skipped.
			if (bounds.X > wrapRect.Right + 16f || bounds.Right < wrapRect.X - 16f)
			{
				continue;
			}

			// Only the top edge and the bottom edge (top plus measured height) are tested, so an
			// item that spans the whole object from above to below is not counted as overlapping.
			bool overlaps = (A_2.Y >= wrapRect.Y && A_2.Y < wrapRect.Bottom)
				|| (A_2.Y + A_1.Height >= wrapRect.Y && A_2.Y + A_1.Height < wrapRect.Bottom);
			WelriTec.Documents.TextWrappingStyle style = DocumentLayouter2.WrapStyles[i];
			if (!overlaps
				|| style == WelriTec.Documents.TextWrappingStyle.Inline
				|| style == WelriTec.Documents.TextWrappingStyle.TopAndBottom
				|| style == WelriTec.Documents.TextWrappingStyle.InFrontOfText
				|| style == WelriTec.Documents.TextWrappingStyle.Behind)
			{
				// Top-and-bottom wrapping pushes the line below the object and shrinks the
				// remaining height by the distance moved down.
				if (overlaps && style == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
				{
					A_2.Height = A_2.Height - (wrapRect.Bottom - A_2.Y);
					A_2.Y = wrapRect.Bottom;
					UpdateBounds(A_2);
				}
				continue;
			}

			// Climbs the owner chain to the nearest Paragraph, whose alignment is checked below.
			WelriTec.DocumentObject owner = A_0 as WelriTec.DocumentObject;
			while (owner != null && !(owner is WelriTec.Documents.Paragraph))
			{
				owner = owner.Owner;
			}

			float indent = 0f;
			if (A_0 is WelriTec.Fields.ParagraphBase && (A_0 as WelriTec.Fields.ParagraphBase).OwnerParagraph != null)
			{
				indent = (float)(((LayoutItem)(A_0 as WelriTec.Fields.ParagraphBase).OwnerParagraph).GetLayoutInfo() as LayoutBox).GetFormatInfo().GetFirstLineIndent();
			}
			else if (A_0 is WelriTec.Fields.TextRange)
			{
				WelriTec.Documents.Paragraph baseParagraph = (A_0 as WelriTec.Fields.TextRange).CharacterFormat.BaseFormat.OwnerBase as WelriTec.Documents.Paragraph;
				if (baseParagraph != null)
				{
					indent = (float)(((LayoutItem)baseParagraph).GetLayoutInfo() as LayoutBox).GetFormatInfo().GetFirstLineIndent();
				}
			}
			// Only a negative first-line indent is kept, as its magnitude: -18 becomes 18, while
			// +18 becomes 0.
			indent = indent < 0f ? Math.Abs(indent) : 0f;

			WelriTec.Documents.Paragraph ownerParagraph = owner as WelriTec.Documents.Paragraph;
			// In a paragraph that is not left-aligned, a line that starts left of the object and
			// crosses its left edge is moved below the object instead of being split.
			if (ownerParagraph != null
				&& ownerParagraph.Format.HorizontalAlignment != WelriTec.Documents.HorizontalAlignment.Left
				&& A_2.X < wrapRect.X && A_2.X + A_1.Width > wrapRect.X)
			{
				A_2.Height = A_2.Height - (wrapRect.Bottom - A_2.Y);
				A_2.Y = wrapRect.Bottom;
				UpdateBounds(A_2);
				continue;
			}

			// Example: X 100, wrapRect.Right 150, width 300, indent 0 gives width 250 and X 150.
			// Below 16, the space from the object to the client area's right edge is tried, and if
			// that is also too narrow the line drops below the object at full page width.
			if (A_2.X >= wrapRect.X && A_2.X < wrapRect.Right)
			{
				A_2.Width = A_2.Width - (wrapRect.Right - A_2.X) - indent;
				if (A_2.Width < 16f)
				{
					A_2.Width = layoutArea.GetClientArea().Right - wrapRect.Right - indent;
					if (A_2.Width < 16f)
					{
						// The height shrinks by the distance moved down to the object's bottom.
						A_2.Height = A_2.Height - (wrapRect.Bottom - A_2.Y);
						A_2.Y = wrapRect.Bottom;
						A_2.Width = layoutArea.GetPageBounds().Width;
						UpdateBounds(A_2);
					}
					else
					{
						A_2.X = wrapRect.Right;
						UpdateBounds(A_2);
					}
				}
				else
				{
					A_2.X = wrapRect.Right;
					UpdateBounds(A_2);
				}
				continue;
			}

			// Example: X 50, wrapRect.X 120 gives width 70 minus the indent, so the line ends at
			// the object's left edge.
			if (wrapRect.X > A_2.X && A_2.Right > wrapRect.X)
			{
				A_2.Width = wrapRect.X - A_2.X - indent;
				if (A_2.Width < 16f)
				{
					A_2.Width = layoutArea.GetClientArea().Right - wrapRect.Right - indent;
					if (A_2.Width < 16f)
					{
						A_2.Height = A_2.Height - (wrapRect.Bottom - A_2.Y);
						A_2.Y = wrapRect.Bottom;
						UpdateBounds(A_2);
					}
					else
					{
						A_2.X = wrapRect.Right;
						UpdateBounds(A_2);
					}
				}
				else
				{
					UpdateBounds(A_2);
				}
				continue;
			}

			// A line lying entirely right of the object is given the width up to the client area's
			// right edge, less the indent.
			if (A_2.X > wrapRect.X && A_2.X > wrapRect.Right)
			{
				A_2.Width = layoutArea.GetClientArea().Right - A_2.X - indent;
				UpdateBounds(A_2);
			}
		}
	}

	protected override void ResolveLayoutState()
	{
		FieldCodeInfo fieldInfo = GetCurrentItem() as FieldCodeInfo;
		bool hasIndex = fieldInfo != null ? fieldInfo.GetIndex() > -1 : false;
		if (hasIndex)
		{
			if (pendingItem != null)
			{
				structure.AddItem(pendingItem);
			}
		}
	}

	/// <summary>
	/// Widens the area by the table's right padding when a text range in a table cell does not fit.
	/// </summary>
	private void ApplyCellPaddingWidth(IMeasurableShape A_0, System.Drawing.SizeF A_1, ref System.Drawing.RectangleF A_2)
	{
		// Acts only when the measured width exceeds the available width.
		if (A_1.Width > A_2.Width)
		{
			WelriTec.Fields.TextRange textRange = A_0 as WelriTec.Fields.TextRange;
			if (A_0 is WelriTec.Fields.TextRange && textRange.OwnerParagraph != null)
			{
				WelriTec.Documents.Paragraph para = textRange.OwnerParagraph;
				if (para.IsInCell && para.Owner is WelriTec.TableCell)
				{
					// The table is taken as the third owner up from the paragraph.
					float rightMargin = (para.Owner.Owner.Owner as WelriTec.Table).TableFormat.Paddings.Right;
					// Position and height are kept; only the width grows by the padding.
					A_2 = new System.Drawing.RectangleF(A_2.X, A_2.Y, A_2.Width + rightMargin, A_2.Height);
					UpdateBounds(A_2);
				}
			}
		}
	}
	#endregion
}
