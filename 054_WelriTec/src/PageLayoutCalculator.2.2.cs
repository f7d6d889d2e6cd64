/*
 * Answers layout queries against the calculator's list of visible regions: which region a
 * rectangle and a document element fall into, whether anything is visible there, and whether an
 * element sits in a table cell or a frame. GetLayoutForElement first sorts the element into
 * in-cell and framed flags using the resolver helpers. It then scans the normalized regions for
 * the first one that overlaps the rectangle and fits those flags, and returns it with its
 * rectangles set to the overlap. The visibility checks follow the same normalize-then-scan
 * pattern, and the offset methods pass through thin overloads to LayoutParagraph.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using System.Drawing.Drawing2D;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class PageLayoutCalculator : IDisposable
{
	internal CellLayout GetLayoutForElement(RectangleF A_0, IHasIdentity A_1)
	{
		// With zero or one pending item, an empty layout comes back at once without scanning any
		// region, unless the compatibility mode equals 15.
		if (GetPendingItems().Count <= 1 && GetContext().Document.Settings.GetCompatibilityMode() != 15)
		{
			return new CellLayout();
		}

		CellLayout result = new CellLayout();
		if (GetVisibleRegions().Count <= 0)
		{
			return result;
		}

		// Regions are normalized before every scan, here and in both visibility checks.
		GetVisibleRegions().Normalize();
		bool inCell = false;
		bool inFrame = false;
		Table table = null;
		TableCell cell = null;

		// Only the first matching branch runs. A Paragraph or Table sets just the frame flag, so
		// inCell stays false for them.
		if (A_1 is TextRange)
		{
			inCell = ResolveTextRangeCell(A_1 as TextRange, ref table, ref cell);
			inFrame = IsTextRangeInFrame(A_1 as TextRange);
		}
		else if (A_1 is FieldWrapper)
		{
			inCell = ResolveTextRangeCell((A_1 as FieldWrapper).GetInnerObject() as TextRange, ref table, ref cell);
			inFrame = IsTextRangeInFrame((A_1 as FieldWrapper).GetInnerObject() as TextRange);
		}
		else if (A_1 is Paragraph)
		{
			inFrame = IsParagraphInFloatingFrame(A_1 as Paragraph);
		}
		else if (A_1 is Table)
		{
			inFrame = IsFloatingTable(A_1 as Table);
		}
		else if (A_1 is ParagraphBase)
		{
			inCell = ResolveParagraphCell(A_1 as ParagraphBase, ref table, ref cell);
			inFrame = IsParagraphInFrame(A_1 as ParagraphBase);
		}

		// For a paragraph in a cell, table is filled from the owner chain while inCell stays
		// false, so it only feeds the text-box check below.
		if (A_1 is Paragraph && (A_1 as Paragraph).IsInCell)
		{
			table = (A_1 as Paragraph).Owner.Owner.Owner as Table;
		}

		// Cell content of a text-box table wrapped behind or in front of text gets an empty
		// layout.
		if (table != null && table.IsTextBox)
		{
			TextWrappingStyle wrapping = table.TextBoxFormat.TextWrappingStyle;
			if (wrapping == TextWrappingStyle.Behind || wrapping == TextWrappingStyle.InFrontOfText)
			{
				return result;
			}
		}

		foreach (CellLayout visibleRegion in GetVisibleRegions())
		{
			using (Region clipRegion = visibleRegion.ClipRegion.Clone())
			{
				clipRegion.Intersect(A_0);
				// The intersected copy must still show part of the rectangle, meaning the region
				// overlaps it.
				if (!clipRegion.IsVisible(A_0))
				{
					continue;
				}
				// Framed content outside a cell skips locked regions; framed cell content keeps them
				// for the third case below to match.
				if (inFrame && !inCell && visibleRegion.IsLocked)
				{
					continue;
				}
				// A region owned by the element itself is never returned for it.
				if (visibleRegion.Owner != null && A_1 != null && visibleRegion.Owner == A_1)
				{
					continue;
				}

				// Three accepted cases: cell content outside a frame needs a visible, unlocked
				// region of the same cell. Content in neither needs an unlocked region, or any
				// region once two or more items are pending. Framed cell content needs a visible,
				// locked region. Framed content outside a cell fits no case, so it ends with the
				// empty result.
				bool matches =
					(inCell && !inFrame && visibleRegion.IsVisible && !visibleRegion.IsLocked && visibleRegion.Cell == cell)
					|| (!inCell && !inFrame && (GetPendingItems().Count >= 2 || !visibleRegion.IsLocked))
					|| (inCell && inFrame && visibleRegion.IsVisible && visibleRegion.IsLocked);
				if (!matches)
				{
					continue;
				}

				result = visibleRegion;
				using (System.Drawing.Drawing2D.Matrix identity = new System.Drawing.Drawing2D.Matrix())
				{
					// The identity matrix returns the overlap as rectangles in the region's own
					// coordinates.
					result.Rectangles = clipRegion.GetRegionScans(identity);
				}
				break;
			}
		}

		return result;
	}

        /// <summary>
        /// Checks whether A_1 is visible in the A_0 rectangular area.
        /// </summary>
        internal bool IsElementVisible(RectangleF A_0, IHasIdentity A_1, bool A_2)
        {
            bool result = false;
            A_0 = new RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height);

            if (GetVisibleRegions().Count > 0)
            {
                GetVisibleRegions().Normalize();
                foreach (CellLayout visibleRegion in GetVisibleRegions())
                {
                    using (Region clipRegion = visibleRegion.ClipRegion.Clone())
                    {
                        clipRegion.Intersect(A_0);
                        // The test uses the full clip region and not the intersected copy. The
                        // region's IsVisible flag must equal A_2, and A_1 must be an owner above
                        // the region's owner.
                        if (visibleRegion.ClipRegion.IsVisible(A_0) && visibleRegion.IsVisible == A_2 && IsAncestorOf(A_1, visibleRegion.Owner as DocumentObject))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

	private bool IsAncestorOf(IHasIdentity A_0, DocumentObject A_1)
	{
		// The walk starts at A_1's owner, so A_1 equal to A_0 does not count. A null A_1 gives
		// false.
		while (A_1 != null)
		{
			if (A_1.Owner == A_0) return true;
			A_1 = A_1.Owner;
		}
		return false;
	}


        internal bool HasVisibleRegion(RectangleF _rect)
        {
            bool result = false;
            _rect = new RectangleF(_rect.X, _rect.Y, _rect.Width, _rect.Height);

            if (GetVisibleRegions().Count > 0)
            {
                GetVisibleRegions().Normalize();
                foreach (CellLayout visibleRegion in GetVisibleRegions())
                {
                    using (Region clipRegion = visibleRegion.ClipRegion.Clone())
                    {
                        clipRegion.Intersect(_rect);
                        // True as soon as any region's clip area overlaps the rectangle.
                        if (visibleRegion.ClipRegion.IsVisible(_rect))
                        {
                             result = true;
                             break;
                        }
                    }
                }
            }
            return result;
        }



	/// <summary>
	/// Returns the entry with the greatest Bounds.Bottom, and ties keep the earlier one. Bottoms
	/// 40, 90 and 90 pick the second entry. An empty list throws on A_0[0].
	/// </summary>
	private CellLayout FindEntryByBottom(List<CellLayout> A_0)
	{
		CellLayout layout = A_0[0];
		int num = 1;
		while (num < A_0.Count)
		{
			System.Drawing.RectangleF rectangle = layout.Bounds;
			if (rectangle.Bottom < A_0[num].Bounds.Bottom)
			{
				layout = A_0[num];
			}
			num++;
		}
		return layout;
	}

	private bool ResolveTextRangeCell(TextRange A_0, ref Table A_1, ref TableCell A_2)
	{
	    return ResolveParagraphCell(A_0 as ParagraphBase, ref A_1, ref A_2);
	}

	private bool ResolveParagraphCell(ParagraphBase A_0, ref Table A_1, ref TableCell A_2)
	{
		// The paragraph is taken from the direct owner first, then OwnerParagraph, then a text
		// range's OwnerEmptyParagraph.
		Paragraph paragraph = null;
		if (A_0.Owner is Paragraph)
		{
			paragraph = A_0.Owner as Paragraph;
		}
		else if (A_0.OwnerParagraph != null)
		{
			paragraph = A_0.OwnerParagraph;
		}
		else if (A_0 is TextRange)
		{
			paragraph = (A_0 as TextRange).OwnerEmptyParagraph;
		}

		if (paragraph == null || !paragraph.IsInCell)
		{
			return false;
		}
		// The cell is the paragraph's owner, and the table is three owner levels above the
		// paragraph. Both outputs are written only when true is returned.
		A_2 = (paragraph.Owner as TableCell);
		A_1 = (paragraph.Owner.Owner.Owner as Table);
		return true;
	}

	private bool IsTextRangeInFrame(TextRange A_0)
	{
		return IsParagraphInFrame((ParagraphBase)A_0);
	}

	private bool IsParagraphInFrame(ParagraphBase A_0)
	{
		Paragraph paragraph = A_0.OwnerParagraph;
		if (paragraph == null)
		{
			if (A_0 is TextRange)
			{
				TextRange textRange = A_0 as TextRange;
				paragraph = textRange.OwnerEmptyParagraph;
			}
		}
		if (paragraph == null)
		{
			return false;
		}
		// Outside a cell, the frame comes from the paragraph's format. Inside a cell, it comes
		// from the owning table's IsFrame.
		if (!paragraph.IsInCell)
		{
			return (((IHasIdentity)paragraph).Identity() as ParagraphFormat2).HasFrame();
		}
		if (!(paragraph.Owner.Owner.Owner is Table))
		{
			return false;
		}
		return (paragraph.Owner.Owner.Owner as TableModel).GetTable().IsFrame;
	}

	private bool IsParagraphInFloatingFrame(Paragraph A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		// A paragraph frame wins. Otherwise only a framed owning table makes a cell paragraph
		// count.
		if ((((IHasIdentity)A_0).Identity() as ParagraphFormat2).HasFrame())
		{
			return true;
		}
		if (!A_0.IsInCell)
		{
			return false;
		}
		return (A_0.Owner.Owner.Owner as Table).IsFrame;
	}

	private bool IsOwnedByFloatingParagraph(ParagraphBase A_0)
	{
		if (A_0.OwnerParagraph != null)
		{
			return IsParagraphInFloatingFrame(A_0.OwnerParagraph);
		}
		return false;
	}

	private bool IsFloatingTable(Table A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		return A_0.IsFrame;
	}

	internal float ComputeTextBoxY(Paragraph A_0, ParagraphLayoutInfo A_1, PointF A_2, FontResolver A_3, TextBoxFormat A_4)
	{
		// The incoming point is kept in a. When layout info exists, the working point's Y moves to
		// the current line top.
		PointF a = A_2;
		if (A_1 != null)
		{
			A_2.Y = A_1.GetCurrentLineTop();
		}
		// Behind and in-front text boxes pass the adjusted point twice. Other wrapping styles pass
		// the original point as the fourth argument.
		if (A_4.TextWrappingStyle == TextWrappingStyle.Behind || A_4.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
		{
			return ComputeWrappedOffset(A_0, A_2, A_3, A_2);
		}
		return ComputeWrappedOffset(A_0, A_2, A_3, a);
	}

	internal float ComputeWrappedOffset(Paragraph A_0, PointF A_1, FontResolver A_2, PointF A_3)
	{
		bool result = false;
		return ComputeWrappedOffsetWithFlag(A_0, A_1, A_2, A_3, ref result);
	}

	internal float ComputeWrappedOffsetWithFlag(Paragraph A_0, PointF A_1, FontResolver A_2, PointF A_3, ref bool A_4)
	{
		// The flag is handed to LayoutParagraph by reference with a null last argument, so the
		// caller sees whatever it sets.
		return LayoutParagraph(A_0, A_1, A_2, A_3, ref A_4, null);
	}
}
