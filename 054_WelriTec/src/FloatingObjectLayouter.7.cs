/*
 * Lays out one child element in the current layout context and records where layout should resume.
 * LayoutElement first handles tables inside a section: wrapped tables are laid out whole, and
 * other tables are measured by row and then finished, split at a row marker or deferred. Every
 * other element gets a metrics cleanup and a paragraph position fix before LayoutBody.
 * ResumeAfterLastChild lays out the body, may move startIndex to the owner of the last placed
 * item, closes the context, and then finishes or aborts. Both methods set layoutState and pass the
 * element to continue from to UpdateFromEndInfo.
 */
using System.Drawing;

internal partial class FloatingObjectLayouter : LayoutBase2
{
	protected virtual void LayoutElement(LayoutBase2 A_0)
	{
		if (IsInSection() && A_0.GetDocumentObject() is WelriTec.Table)
		{
			WelriTec.Table table = A_0.GetDocumentObject() as WelriTec.Table;
			if (!table.IsFrame && table.TableFormat != null)
			{
				if (table.TableFormat.WrapTextAround)
				{
					LayoutBody(A_0);
					UpdateFromEndInfo(A_0.GetNextElement());
					layoutState = LayoutState.Finished;
					return;
				}

				// When resuming from a marker whose row index is inside the table, that index is
				// the row count; otherwise the layout item's child count is used.
				ContentMarker marker = resumeMarker as ContentMarker;
				int rowCount;
				if (marker != null && marker.GetRowIndex() < table.Rows.Count)
				{
					rowCount = marker.GetRowIndex();
				}
				else
				{
					rowCount = A_0.GetLayoutItem().Children().Count;
				}

				// This is the number of rows that fit. If 3 of 5 rows fit, the resume marker
				// points at row 4 (fittedRows + 1).
				int fittedRows = MeasureTableRows(A_0);
				if (fittedRows > 0)
				{
					LayoutBody(A_0);
					if (fittedRows == rowCount)
					{
						UpdateFromEndInfo(A_0.GetNextElement());
					}
					else
					{
						DocumentElement2 nextRow = new ContentMarker((PositionedObject)table, fittedRows + 1);
						UpdateFromEndInfo(nextRow);
					}
					layoutState = LayoutState.Finished;
					return;
				}

				// No row fit, so the table is either deferred or laid out anyway, depending on
				// what is already in the context.
				if (fittedRows == 0)
				{
					if (CurrentLayoutContext.Children().Count > 0)
					{
						int childCount = CurrentLayoutContext.Children().Count;
						DocumentElement2 resolved = ResolveNestedRow(A_0.GetLayoutItem().Owner(), CurrentLayoutContext, CurrentLayoutContext.Children().Count - 1);
						// The resolved element is used when resolving changed the child count or
						// produced a row marker.
						if (resolved != null && (CurrentLayoutContext.Children().Count != childCount || resolved is ContentMarker))
						{
							UpdateFromEndInfo(resolved);
						}
						else if ((object)resolved == (object)CurrentLayoutContext.Children().ItemAt(0).Owner()
							|| ((object)resolved == (object)table && IsKeptWithNext(table)))
						{
							LayoutBody(A_0);
							UpdateFromEndInfo(A_0.GetNextElement());
						}
						else
						{
							// The context resumes at the table itself, so the whole table moves
							// on.
							UpdateFromEndInfo(A_0.GetDocumentObject());
						}
						layoutState = LayoutState.Finished;
						return;
					}

					// The table is deferred when it sits directly in a section whose owner body
					// holds more than two items.
					if (CurrentLayoutContext.Owner() is WelriTec.Section && A_0.GetTextBody().GetOwnerBody().GetChildItems().Count > 2)
					{
						UpdateFromEndInfo(A_0.GetDocumentObject());
						layoutState = LayoutState.Finished;
						return;
					}
				}
			}
		}

		savedState = A_0.GetState();
		BoxMetrics metrics = GetMetrics() as BoxMetrics;
		if (metrics != null)
		{
			if (metrics.GetPendingOffset() > 0f)
			{
				metrics.ClearPendingOffset();
			}
			if (metrics.IsWrapped() && (A_0.GetLayoutItem().Box().Width > 0f || CurrentLayoutContext.Box().Width > 0f))
			{
				ApplyLayoutFlag(A_0, metrics);
			}
		}

		// A zero-height paragraph below the last placed child is moved up to that child's bottom
		// edge, keeping its X and getting an empty size.
		if (A_0.GetLayoutItem().Owner() is WelriTec.Documents.Paragraph
			&& A_0.GetLayoutItem().Box().Height == 0f
			&& CurrentLayoutContext.Children().Count > 0)
		{
			RectangleF lastBox = CurrentLayoutContext.Children().ItemAt(CurrentLayoutContext.Children().Count - 1).Box();
			if (A_0.GetLayoutItem().Box().Top > lastBox.Bottom)
			{
				LayoutItem item = A_0.GetLayoutItem();
				float left = A_0.GetLayoutItem().Box().X;
				RectangleF previousBox = CurrentLayoutContext.Children().ItemAt(CurrentLayoutContext.Children().Count - 1).Box();
				item.Box(new RectangleF(new PointF(left, previousBox.Bottom), default(SizeF)));
			}
		}

		LayoutBody(A_0);
		UpdateFromEndInfo(A_0.GetNextElement());
		layoutState = LayoutState.Finished;
	}

	protected virtual void ResumeAfterLastChild(LayoutBase2 A_0)
	{
		LayoutBody(A_0);
		LayoutItem lastItem = CurrentLayoutContext.Children().ItemAt(CurrentLayoutContext.Children().Count - 1);
		if (lastItem != null && lastItem.Children().Count > 0)
		{
			LayoutItem lastChild = lastItem.Children().ItemAt(lastItem.Children().Count - 1);
			if (lastChild != null)
			{
				DocumentElement2 element = lastChild.Owner();
				WelriTec.Fields.DocPicture picture = element as WelriTec.Fields.DocPicture;
				WelriTec.Table table = element as WelriTec.Table;
				// Pictures are mapped to their shape container and text-box tables to their text
				// box, so that the index lookup searches for the container element.
				if (picture != null && picture.ShapeInfo != null && picture.ShapeInfo.ParentContainer != null)
				{
					element = picture.ShapeInfo.ParentContainer as DocumentElement2;
				}
				else if (table != null && table.IsTextBox && table.TextBox != null)
				{
					element = table.TextBox as DocumentElement2;
				}

				int index = GetOwnerCollection().IndexOf(element as WelriTec.DocumentObject);
				// startIndex changes only when the element is found.
				if (index > -1)
				{
					startIndex = index;
				}
			}
		}
		else if (A_0.GetDocumentObject() is WelriTec.Documents.Paragraph)
		{
			BoxMetrics format = A_0.GetDocumentObject().GetFormat() as BoxMetrics;
			// A collapsed paragraph in a locked-anchor frame moves startIndex to the last item of
			// the owner collection.
			if (format.IsInFrame() && format.IsAnchorLocked() && format.IsCollapsed())
			{
				startIndex = GetOwnerCollection().GetCount() - 1;
			}
		}

		CloseCurrent();
		// After the context is closed, a pending element means layout can continue from it;
		// without one the layout is aborted.
		if (GetPendingElement() != null)
		{
			UpdateFromEndInfo(GetPendingElement());
			layoutState = LayoutState.Finished;
		}
		else
		{
			layoutState = LayoutState.Aborted;
		}
	}
}
