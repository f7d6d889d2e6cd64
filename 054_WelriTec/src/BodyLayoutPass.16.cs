/*
 * Decides, during body layout, whether a table or the last child of LayoutContext must be split or
 * deferred, and records where layout resumes. TryLayoutTable checks the layouter's node, the last
 * laid-out child and PreviousNode in turn. On most paths that end in true it calls SetContinuation
 * and sets State to LayoutState.Equal. CountWrappedRows works out how many table rows to keep and
 * drops the surplus children from the node.
 */
using WelriTec;

internal partial class BodyLayoutPass : LayoutBase2
{
	/// <summary>
	/// Takes the row count from StartPosition's index when that index is inside its container,
	/// otherwise from the node's child count. For a Table source it may lower the count through
	/// TrimTrailingRows and then remove that many trailing children; for example, 5 trimmed to 3
	/// removes the last 2.
	/// </summary>
	private int CountWrappedRows(LayoutBase2 layouter)
	{
		int rowCount = 0;
		int originalCount = 0;
		if (StartPosition is LayoutPosition && ((LayoutPosition)StartPosition).GetIndex() < ((LayoutPosition)StartPosition).GetContainer().GetItemCount())
		{
			rowCount = ((LayoutPosition)StartPosition).GetIndex();
		}
		else
		{
			rowCount = layouter.GetNode().GetChildren().Count;
		}
		if (layouter.GetSource() is Table)
		{
			originalCount = rowCount;
			if (!(StartPosition is LayoutPosition))
			{
				TrimTrailingRows((Table)layouter.GetSource(), ref rowCount);
			}
			// A count trimmed to zero leaves the children untouched.
			if (originalCount > rowCount && rowCount > 0)
			{
				originalCount -= rowCount;
				while (originalCount > 0)
				{
					layouter.GetNode().GetChildren().RemoveAt(layouter.GetNode().GetChildren().Count - 1);
					originalCount--;
				}
			}
		}
		return rowCount;
	}

	/// <summary>
	/// Returns false when nothing was deferred, so the caller continues normally.
	/// </summary>
	private bool TryLayoutTable(LayoutBase2 layouter)
	{
		if (layouter.GetNode() != null && layouter.GetNode().GetEntity() is Table)
		{
			// A table directly inside a TableCell, or at a section boundary in an empty two-column
			// context, is laid out whole and layout continues after it.
			if ((IsAtSectionBoundary() && LayoutContext.GetChildren().Count == 0 && GetSection().GetPageSetup().GetColumns().Count == 2) || LayoutContext.GetEntity() is TableCell)
			{
				LayoutBody(layouter);
				SetContinuation(layouter.GetNext());
				State = LayoutState.Equal;
				return true;
			}
		}
		if (LayoutContext.GetChildren().Count <= 0)
		{
			return false;
		}
		// In continued layout with at most two columns, only a preceding Table node lets this
		// method go on.
		if (IsContinuedLayout() && GetSection().GetPageSetup().GetColumns().Count <= 2)
		{
			if (PreviousNode == null || !(PreviousNode.GetEntity() is Table))
			{
				return false;
			}
		}
		IHasIdentity entity = LayoutContext.GetChildren().GetChild(LayoutContext.GetChildren().Count - 1).GetEntity();
		ParagraphLayoutInfo info = entity.Identity() as ParagraphLayoutInfo;
		if (PreviousNode != null && PreviousNode.GetEntity() is Table && PreviousNode.GetChildren().Count > 0 && IsAtSectionBoundary())
		{
			Table previousTable = PreviousNode.GetEntity() as Table;
			if (previousTable.TableFormat != null)
			{
				if (previousTable.TableFormat.WrapTextAround)
				{
					LayoutBody(layouter);
					SetContinuation(layouter.GetNext());
					State = LayoutState.Equal;
					return true;
				}
				int rowCount = layouter.GetNode().GetChildren().Count;
				int fittedRows = CountWrappedRows(layouter);
				if (fittedRows > 0)
				{
					LayoutBody(layouter);
					// If only some rows fitted, layout resumes at the next row; with 3 of 5 fitted
					// it resumes at position 4.
					if (fittedRows == rowCount)
					{
						SetContinuation(layouter.GetNext());
					}
					else
					{
						IHasIdentity position = new LayoutPosition(previousTable, fittedRows + 1);
						SetContinuation(position);
					}
					State = LayoutState.Equal;
					return true;
				}
				// Only a negative result reaches this check, and it returns true without setting a
				// continuation.
				if (fittedRows != 0)
				{
					return true;
				}
				int childCount = LayoutContext.GetChildren().Count;
				entity = SplitTableAtRow(entity, LayoutContext, LayoutContext.GetChildren().Count - 1);
				// If the split added no child and gave no LayoutPosition, layout continues from
				// the field range instead.
				if (LayoutContext.GetChildren().Count == childCount && !(entity is LayoutPosition))
				{
					SetContinuation(FindFieldRange());
				}
				else
				{
					SetContinuation(entity);
				}
				State = LayoutState.Equal;
				return true;
			}
		}
		if (info != null)
		{
			if (info.IsBroken() && IsAtSectionBoundary())
			{
				entity = SplitTableAtRow(entity, LayoutContext, LayoutContext.GetChildren().Count - 1);
				if (LayoutContext.GetChildren().Count <= 0)
				{
					SetContinuation(entity);
				}
				else if (entity == LayoutContext.GetChildren().GetChild(0).GetEntity())
				{
					SetContinuation(LayoutContext.GetChildren().GetChild(LayoutContext.GetChildren().Count - 1).GetEntity());
				}
				else
				{
					SetContinuation(entity);
				}
				State = LayoutState.Equal;
				// State is set either way, but true is returned only when the split produced a
				// LayoutPosition.
				return entity is LayoutPosition;
			}
			if (info.IsPending() && !CanSplit)
			{
				// The pending child is dropped, so ChildIndex steps back with it.
				LayoutContext.GetChildren().RemoveAt(LayoutContext.GetChildren().Count - 1);
				ChildIndex--;
				// A negative offset is cleared before the entity is laid out again.
				if (info.GetOffset() < 0f)
				{
					info.ResetOffset();
				}
				SetContinuation(entity);
				State = LayoutState.Equal;
				return true;
			}
			if (!info.IsBroken() || !CanSplit || !ShouldKeepWithNext())
			{
				return false;
			}
			if (LayoutContext.GetChildren().Count > 0)
			{
				entity = SplitTableAtRow(entity, LayoutContext, LayoutContext.GetChildren().Count - 1);
			}
			IHasIdentity fieldRange = FindFieldRange();
			// A field range found after the split takes priority over the split result.
			if (fieldRange != null && fieldRange != entity)
			{
				entity = fieldRange;
			}
			if (info.GetOffset() < 0f)
			{
				info.ResetOffset();
			}
			SetContinuation(entity);
			State = LayoutState.Equal;
			return true;
		}
		if (!(entity is Table) || !IsAtSectionBoundary())
		{
			return false;
		}
		Table table = entity as Table;
		if (!table.CanBreakRow(table.Rows.Count - 1))
		{
			return false;
		}
		// Wrapped or unformatted tables marked DontBreakWrappedTables are not split here.
		if (table.DontBreakWrappedTables && (table.TableFormat == null || table.TableFormat.WrapTextAround))
		{
			return false;
		}
		// Unlike the other splits, this one passes true to the four-argument overload, and a null
		// result means no split.
		entity = SplitTableAtRow(entity, LayoutContext, LayoutContext.GetChildren().Count - 1, true);
		if (entity == null)
		{
			return false;
		}
		SetContinuation(entity);
		State = LayoutState.Equal;
		return true;
	}

	/// <summary>
	/// Forwards to the four-argument overload with false.
	/// </summary>
	private IHasIdentity SplitTableAtRow(IHasIdentity entity, LayoutNode node, int index)
	{
		return SplitTableAtRow(entity, node, index, false);
	}
}
