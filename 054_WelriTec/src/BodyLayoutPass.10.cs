/*
 * Lays out tables and floating objects in a body pass, choosing which element is laid out next and
 * setting State to Continue or Break. LayoutTableObject handles non-frame tables at a section
 * boundary on their own path. A table that wraps text, or one where CountWrappedRows is positive,
 * is laid out and then continues at the next sibling or the next row. When CountWrappedRows is
 * zero, the table may be deferred or handed to a trailing element. LayoutFloatingObject lays out
 * the body, moves CurrentIndex to the last laid object, and then stops unless a field range is
 * pending.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class BodyLayoutPass : LayoutBase2
{
	protected virtual void LayoutTableObject(LayoutBase2 layoutInfo)
	{
		if (IsAtSectionBoundary() && layoutInfo.GetElement() is Table && !(layoutInfo.GetElement() as Table).IsFrame)
		{
			Table table = layoutInfo.GetElement() as Table;
			if (table.TableFormat != null)
			{
				if (table.TableFormat.WrapTextAround)
				{
					LayoutBody(layoutInfo);
					SetNextElement(layoutInfo.NextSibling());
					State = LayoutState.Continue;
					return;
				}
				// The row to compare against is the StartPosition row when it lies inside the
				// table, and otherwise the node's item count.
				int num2 = (StartPosition is LayoutPosition && (StartPosition as LayoutPosition).GetRowIndex() < table.Rows.Count)
					? (StartPosition as LayoutPosition).GetRowIndex()
					: layoutInfo.GetNode().GetItems().Count;
				int num = CountWrappedRows(layoutInfo);
				if (num > 0)
				{
					LayoutBody(layoutInfo);
					// If the count matches, the table is done. Otherwise layout resumes after the
					// counted rows: num 3 and num2 5 give LayoutPosition(table, 4).
					if (num == num2)
					{
						SetNextElement(layoutInfo.NextSibling());
					}
					else
					{
						SetNextElement(new LayoutPosition(table, num + 1));
					}
					State = LayoutState.Continue;
					return;
				}
				if (num == 0)
				{
					if (LayoutContext.GetItems().Count > 0)
					{
						int count = LayoutContext.GetItems().Count;
						IHasIdentity trailing = ResolveTrailingCell(layoutInfo.GetNode().GetOwner(), LayoutContext, LayoutContext.GetItems().Count - 1);
						// A trailing result is followed only if resolving it changed the context's
						// item count or it is a row position.
						if (trailing != null && (LayoutContext.GetItems().Count != count || trailing is LayoutPosition))
						{
							SetNextElement(trailing);
							State = LayoutState.Continue;
							return;
						}
						// The table is laid out now if trailing owns the first laid item, or if
						// trailing is this table and it keeps with next. Otherwise the same table
						// is tried again.
						if (trailing == LayoutContext.GetItems().GetAt(0).GetOwner() || ((object)trailing == table && ShouldKeepWithNext(table)))
						{
							LayoutBody(layoutInfo);
							SetNextElement(layoutInfo.NextSibling());
						}
						else
						{
							SetNextElement(layoutInfo.GetElement());
						}
						State = LayoutState.Continue;
						return;
					}
					// With nothing laid out yet, a Section owner with more than two body children
					// retries the table.
					if (LayoutContext.GetOwner() is Section && layoutInfo.GetParent().GetBody().GetChildren().Count > 2)
					{
						SetNextElement(layoutInfo.GetElement());
						State = LayoutState.Continue;
						return;
					}
				}
			}
		}
		Container = layoutInfo.GetContainer();
		ParagraphLayoutInfo obj = GetParagraphInfo() as ParagraphLayoutInfo;
		if (obj != null)
		{
			if (obj.GetSpacingBefore() > 0f)
			{
				obj.ClearSpacingBefore();
			}
			if (obj.HasPendingFlags() && (layoutInfo.GetNode().GetBounds().Width > 0f || LayoutContext.GetBounds().Width > 0f))
			{
				SetLayoutFlags(layoutInfo, obj);
			}
		}
		// A zero-height paragraph node sitting below the last laid item is moved up to that item's
		// bottom, keeping its X.
		if (layoutInfo.GetNode().GetOwner() is Paragraph
			&& layoutInfo.GetNode().GetBounds().Height == 0f
			&& LayoutContext.GetItems().Count > 0
			&& layoutInfo.GetNode().GetBounds().Top > LayoutContext.GetItems().GetAt(LayoutContext.GetItems().Count - 1).GetBounds().Bottom)
		{
			LayoutNode node = layoutInfo.GetNode();
			float x = layoutInfo.GetNode().GetBounds().X;
			RectangleF lastBounds = LayoutContext.GetItems().GetAt(LayoutContext.GetItems().Count - 1).GetBounds();
			node.MoveTo(new RectangleF(new PointF(x, lastBounds.Bottom), SizeF.Empty));
		}
		LayoutBody(layoutInfo);
		SetNextElement(layoutInfo.NextSibling());
		State = LayoutState.Continue;
	}

	protected virtual void LayoutFloatingObject(LayoutBase2 layoutInfo)
	{
		LayoutBody(layoutInfo);
		LayoutNode last = LayoutContext.GetItems().GetAt(LayoutContext.GetItems().Count - 1);
		if (last != null && last.GetItems().Count > 0)
		{
			LayoutNode obj = last.GetItems().GetAt(last.GetItems().Count - 1);
			if (obj != null)
			{
				IHasIdentity documentObject = obj.GetOwner();
				// Pictures map to their shape's container and text-box tables to their TextBox, so
				// the lookup in Elements() can match them.
				if (documentObject is DocPicture && (documentObject as DocPicture).ShapeInfo != null && (documentObject as DocPicture).ShapeInfo.ParentContainer != null)
				{
					documentObject = (documentObject as DocPicture).ShapeInfo.ParentContainer as IHasIdentity;
				}
				else if (documentObject is Table && (documentObject as Table).IsTextBox && (documentObject as Table).TextBox != null)
				{
					documentObject = (documentObject as Table).TextBox as IHasIdentity;
				}
				int index = Elements().IndexOf(documentObject as DocumentObject);
				// If no match is found, CurrentIndex keeps its value.
				if (index > -1)
				{
					CurrentIndex = index;
				}
			}
		}
		else if (layoutInfo.GetElement() is Paragraph)
		{
			ParagraphLayoutInfo info = layoutInfo.GetElement().Identity() as ParagraphLayoutInfo;
			// A floating, anchored paragraph that is last in its block sends the index to the
			// final element.
			if (info.IsFloating() && info.IsAnchored() && info.IsLastInBlock())
			{
				CurrentIndex = Elements().GetCount() - 1;
			}
		}
		FlushPending();
		if (FindFieldRange() != null)
		{
			SetNextElement(FindFieldRange());
			State = LayoutState.Continue;
			return;
		}
		State = LayoutState.Break;
	}
}
