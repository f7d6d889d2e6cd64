/*
 * Decides how a frame's trailing content is handled. It can shift the current selection
 * horizontally by alignment, count the table rows that fit, or cut the layout short and restart at
 * a chosen item. TryLayoutRow is the decision point and uses CountVisibleRows and FindTrailingBox
 * along the way. Every path that calls BeginFrame also sets ovu to LayoutStatus.Interrupted. The
 * row count can shrink GeometryHelper's item list.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class ColumnBalancer : LayoutBase2
{
	private void ArrangeParagraphLines()
	{
		if (GeometryHelper.itl().Count <= 0)
		{
			return;
		}
		FrameLayoutContext context = GeometryHelper.itl().iue(GeometryHelper.itl().Count - 1).itk().__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
		if (context == null || CurrentSelection == null)
		{
			return;
		}
		if (context.ku() == AlignmentMode.Left)
		{
			return;
		}
		RectangleF bounds = CurrentSelection.itg();
		// The offset is the context's position for bounds.X, pulled back by the width for centre,
		// right or decimal alignment. For example, Center with kr giving 100 and width 40 gives
		// 80.
		float offset = (float)context.kr(bounds.X, (Paragraph)null);
		switch (context.ku())
		{
		case AlignmentMode.Center:
			offset -= bounds.Width / 2f;
			break;
		case AlignmentMode.Right:
		case AlignmentMode.Decimal:
			offset -= bounds.Width;
			break;
		}
		// Only a positive offset moves the bounds, so content is never shifted left.
		if (offset > 0f)
		{
			bounds.X += offset;
		}
		CurrentSelection.irv(bounds);
	}

	private int CountVisibleRows(LayoutBase2 row)
	{
		int count;
		FieldContent field = oxa as FieldContent;
		// A FieldContent limit below the stored count takes priority over the row's item count.
		if (field != null && field.vjk() < field.vjj().__nef2d127de37b942baad06145())
		{
			count = field.vjk();
		}
		else
		{
			count = row.owm().itl().Count;
		}
		if (!(row.owp() is Table))
		{
			return count;
		}
		int total = count;
		// Keep-with-next rules may lower the count, but only when oxa is not a FieldContent.
		if (!(oxa is FieldContent))
		{
			AdjustKeepFollowRows(row.owp() as Table, ref count);
		}
		// Items are removed only when the count actually dropped and stays positive.
		if (total <= count || count <= 0)
		{
			return count;
		}
		// The surplus items are removed from the end of the list. For example, with 5 items and a
		// count of 3, the last 2 are removed.
		total -= count;
		while (total > 0)
		{
			row.owm().itl().iub(row.owm().itl().Count - 1);
			total--;
		}
		return count;
	}

	private bool TryLayoutRow(LayoutBase2 row)
	{
		if (row.owm() != null && row.owm().itk() is Table)
		{
			// Counts as first in the section when the selection is section-level, nothing is
			// placed yet and the section list holds exactly two entries.
			bool firstInSection = IsSectionLevelSelection() && GeometryHelper.itl().Count == 0 && owl().ehu().lgt().Count == 2;
			if (firstInSection || GeometryHelper.itk() is TableCell)
			{
				LayoutChildren(row);
				BeginFrame(row.owh());
				ovu = LayoutStatus.Interrupted;
				return true;
			}
		}
		// With nothing placed yet there is no trailing item to move.
		if (GeometryHelper.itl().Count <= 0)
		{
			return false;
		}
		if (__nef2d127de37b942baad06145() && owl().ehu().lgt().Count <= 2)
		{
			if (CurrentSelection == null || !(CurrentSelection.itk() is Table))
			{
				return false;
			}
		}
		LayoutItem2 current = GeometryHelper.itl().iue(GeometryHelper.itl().Count - 1).itk();
		BaseDocumentFormatter formatter = current.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
		if (CurrentSelection != null && CurrentSelection.itk() is Table && CurrentSelection.itl().Count > 0 && IsSectionLevelSelection())
		{
			Table table = CurrentSelection.itk() as Table;
			if (table.TableFormat != null)
			{
				if (table.TableFormat.WrapTextAround)
				{
					LayoutChildren(row);
					BeginFrame(row.owh());
					ovu = LayoutStatus.Interrupted;
					return true;
				}
				int rowCount = row.owm().itl().Count;
				int visibleRows = CountVisibleRows(row);
				if (visibleRows > 0)
				{
					LayoutChildren(row);
					if (visibleRows == rowCount)
					{
						BeginFrame(row.owh());
					}
					else
					{
						// When only some rows fit, the rest continue in a FieldContent built with
						// visibleRows + 1. For example, with 3 of 5 rows fitting, that value is 4.
						LayoutItem2 remainder = new FieldContent((FloatingObject)table, visibleRows + 1);
						BeginFrame(remainder);
					}
					ovu = LayoutStatus.Interrupted;
					return true;
				}
				// A negative count reports success without starting a frame.
				if (visibleRows != 0)
				{
					return true;
				}
				// The count is recorded so the code can tell whether FindTrailingBox removed any
				// items.
				int itemCount = GeometryHelper.itl().Count;
				current = FindTrailingBox(current, GeometryHelper, GeometryHelper.itl().Count - 1);
				if (GeometryHelper.itl().Count == itemCount && !(current is FieldContent))
				{
					BeginFrame(oxh());
				}
				else
				{
					BeginFrame(current);
				}
				ovu = LayoutStatus.Interrupted;
				return true;
			}
		}
		if (formatter == null)
		{
			Table lastTable = current as Table;
			if (lastTable == null || !IsSectionLevelSelection())
			{
				return false;
			}
			if (!lastTable.bxe(lastTable.Rows.Count - 1))
			{
				return false;
			}
			if (lastTable.DontBreakWrappedTables && (lastTable.TableFormat == null || lastTable.TableFormat.WrapTextAround))
			{
				return false;
			}
			current = FindTrailingBox(current, GeometryHelper, GeometryHelper.itl().Count - 1, true);
			if (current == null)
			{
				return false;
			}
			BeginFrame(current);
			ovu = LayoutStatus.Interrupted;
			return true;
		}
		if (formatter.pao() && IsSectionLevelSelection())
		{
			current = FindTrailingBox(current, GeometryHelper, GeometryHelper.itl().Count - 1);
			// FindTrailingBox may have emptied the list. In that case the box it returned starts
			// the frame.
			if (GeometryHelper.itl().Count <= 0)
			{
				BeginFrame(current);
			}
			else if (current == GeometryHelper.itl().iue(0).itk())
			{
				BeginFrame(GeometryHelper.itl().iue(GeometryHelper.itl().Count - 1).itk());
			}
			else
			{
				BeginFrame(current);
			}
			ovu = LayoutStatus.Interrupted;
			// Layout is interrupted either way, but true is returned only when the trailing box is
			// a FieldContent.
			return current is FieldContent;
		}
		if (formatter.pas() && !oxc)
		{
			// Removing the last item goes together with decrementing owz, so the two stay in step.
			GeometryHelper.itl().iub(GeometryHelper.itl().Count - 1);
			owz--;
			if (formatter.ozz() < 0f)
			{
				formatter.pcq();
			}
			BeginFrame(current);
			ovu = LayoutStatus.Interrupted;
			return true;
		}
		if (!formatter.pao() || !oxc || !IsKeepFollowInTable())
		{
			return false;
		}
		if (GeometryHelper.itl().Count > 0)
		{
			current = FindTrailingBox(current, GeometryHelper, GeometryHelper.itl().Count - 1);
		}
		// A non-null oxh() that differs from the found box takes precedence.
		LayoutItem2 trailing = oxh();
		if (trailing != null && trailing != current)
		{
			current = trailing;
		}
		if (formatter.ozz() < 0f)
		{
			formatter.pcq();
		}
		BeginFrame(current);
		ovu = LayoutStatus.Interrupted;
		return true;
	}

	private LayoutItem2 FindTrailingBox(LayoutItem2 item, LayoutItem container, int index)
	{
		return FindTrailingBox(item, container, index, false);
	}
}
