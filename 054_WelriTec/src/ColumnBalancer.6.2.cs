/*
 * Lays out the current widget of a column and records how far it reaches, so the next widget
 * starts after it. LayoutCurrentObject picks a case from the entity type: some floating or empty
 * items return at once, while top-level tables, shape groups and frame anchors go to
 * AdjustVerticalPosition, which moves the column's top down. Other items grow their bounds by
 * their margins and then push the right edge (horizontal flow) or the bottom edge (vertical flow).
 * LayoutParagraphFrame and LayoutTableFrame work on the column bounds held in LayoutContext and
 * report whether a frame run is still open or has ended.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using Spire.Layouting;

internal partial class ColumnBalancer : LayoutBase
{
	/// <summary>
	/// The type checks run in order and several of them return early, so an item they catch never
	/// moves the right or bottom edge.
	/// </summary>
	protected virtual void LayoutCurrentObject()
	{
		int stringKey = 7;

		if (CurrentWidget.GetEntity() is DocPicture
			&& (CurrentWidget.GetEntity() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
		{
			return;
		}

		if (CurrentWidget.GetEntity() is Field)
		{
			Field hyperlink = CurrentWidget.GetEntity() as Field;
			if (hyperlink.Type == FieldType.FieldHyperlink && hyperlink.Text.Length == 0)
			{
				// A hyperlink field with no text is marked as skipped instead of being given a
				// size.
				CurrentWidget.GetEntity().Indexer().SetSkipped(true);
				return;
			}
		}

		if (CurrentWidget.GetEntity() is Paragraph && IsFrameAnchor(CurrentWidget.GetEntity() as Paragraph))
		{
			AdjustVerticalPosition();
		}

		if (CurrentWidget.GetEntity() is Table)
		{
			Table table = CurrentWidget.GetEntity() as Table;
			if (table.IsTextBox)
			{
				if (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					return;
				}
			}
			else if (IsTopLevelTable(table))
			{
				AdjustVerticalPosition();
				return;
			}
			else if ((CurrentWidget.GetEntity() as ITableModel).GetTableFormat().UseAbsolutePosition)
			{
				return;
			}
		}

		if (CurrentWidget.GetEntity() is ShapeGroup2)
		{
			AdjustVerticalPosition();
			return;
		}

		MarginSet margins = CurrentWidget.GetEntity().Indexer().GetMargins();
		RectangleF bounds = CurrentWidget.GetBounds();
		MarginSet padding = DocumentLayout.GetEntity().Indexer().GetPadding();
		// The widget bounds are grown by the entity's margins on all four sides, so the edges
		// below include the margins.
		bounds.X -= (float)margins.Left;

		bool hasBorder = false;
		if (GetParentWidget().GetEntity() is Paragraph)
		{
			hasBorder = !(GetParentWidget().GetEntity() as Paragraph).Format.Borders.NoBorder;
		}
		// Line fragments are checked through their parent, so a bordered paragraph also counts
		// when the widget sits in one of its slices.
		if (!hasBorder && GetParentWidget().GetEntity() is LayoutSlice)
		{
			object root = (GetParentWidget().GetEntity() as LayoutSlice).Parent;
			hasBorder = root is Paragraph && !(root as Paragraph).Format.Borders.NoBorder;
		}

		if (hasBorder)
		{
			// When the paragraph has a border, its top is also moved up by the top padding of the
			// document layout's entity.
			bounds.Y -= (float)(margins.Top + padding.Top);
		}
		else
		{
			bounds.Y -= (float)margins.Top;
		}
		bounds.Width += (float)(margins.Left + margins.Right);
		bounds.Height += (float)(margins.Top + margins.Bottom);

		switch (GetLayoutInfo().GetChildrenDirection())
		{
			case ChildrenLayoutDirection.Horizontal:
			{
				RectangleF clientArea = LayoutMetrics.GetClientArea();
				bool pageField = false;
				// The page-field check runs only when the client area has no width left. In that
				// case a text range that is, or comes just before, a page or page-count field
				// extends the right edge instead of setting it.
				if (clientArea.Width <= 0f)
				{
					IIndexable source;
					if (CurrentWidget.GetEntity() is TextRange)
					{
						source = CurrentWidget.GetEntity();
					}
					else if (CurrentWidget.GetEntity() is TextSegment)
					{
						source = (CurrentWidget.GetEntity() as TextSegment).Source();
					}
					else
					{
						source = null;
					}

					object current = source;
					if (current is TextRange && (current as TextRange).NextSibling is Field)
					{
						Field nextField = (current as TextRange).NextSibling as Field;
						pageField = nextField.DocumentObjectType == DocumentObjectType.Field
							&& (nextField.Type == FieldType.FieldPage || nextField.Type == FieldType.FieldNumPages);
					}
					if (!pageField && current is Field)
					{
						Field sourceField = current as Field;
						pageField = sourceField.DocumentObjectType == DocumentObjectType.Field
							&& (sourceField.Type == FieldType.FieldPage || sourceField.Type == FieldType.FieldNumPages);
					}
				}

				if (pageField)
				{
					LayoutMetrics.ExtendRightEdge(bounds.Right);
				}
				else
				{
					LayoutMetrics.SetRightEdge(bounds.Right);
				}
				CurrentWidget.SetBounds(bounds);
				break;
			}
			case ChildrenLayoutDirection.Vertical:
			{
				if (CurrentWidget.GetEntity() is Paragraph)
				{
					Paragraph paragraph = CurrentWidget.GetEntity() as Paragraph;
					if (paragraph.IsInCell)
					{
						// The end paragraph of a cell returns before the bottom edge is set.
						if (paragraph.IsCellEnd())
						{
							return;
						}
					}
					else if (paragraph.Format != null && paragraph.Format.IsFrame)
					{
						return;
					}

					RectangleF paragraphBounds = CurrentWidget.GetBounds();
					// A paragraph with zero height still takes vertical space unless it holds a
					// column break and is neither fully hidden nor ends an IF field.
					if (paragraphBounds.Height == 0f && (!ContainsColumnBreak() || IsFullyHidden() || HasIfFieldEnd()))
					{
						SizeF markSize = GetDrawingContext().MeasureString(
							Spire.CompoundFile.Doc.ClipboardData.b("", stringKey),
							GetDrawingContext().GetFont(paragraph.BreakCharacterFormat),
							(StringFormat)null);
						float markHeight = markSize.Height;
						bool useRowHeight = false;
						float rowHeight = MeasureRowHeight(CurrentWidget, ref useRowHeight);
						// The measured string height wins only when it is larger and the row
						// height was not marked for use. For example, with a string height of 14
						// and a row height of 12, the result is 14, or 12 if useRowHeight is true.
						float extraHeight = !useRowHeight && markHeight > rowHeight ? markHeight : rowHeight;
						bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + extraHeight));
						CurrentWidget.SetBounds(bounds);
					}
				}
				LayoutMetrics.SetBottomEdge(bounds.Bottom);
				break;
			}
		}
	}

	/// <summary>
	/// Takes the bottom of the margin-grown bounds and clamps it into the column's vertical range,
	/// then starts the column there. For example, a column spanning 100 to 700 and a widget ending
	/// at 250 give a column with Y 250 and height 450.
	/// </summary>
	private void AdjustVerticalPosition()
	{
		MarginSet margins = CurrentWidget.GetEntity().Indexer().GetMargins();
		RectangleF bounds = CurrentWidget.GetBounds();
		bounds.X -= (float)margins.Left;
		bounds.Y -= (float)margins.Top;
		bounds.Width += (float)(margins.Left + margins.Right);
		bounds.Height += (float)(margins.Top + margins.Bottom);
		float top = bounds.Bottom;

		ColumnStateHandle column = LayoutContext as ColumnStateHandle;
		if (top < column.GetColumnBounds().Top)
		{
			top = column.GetColumnBounds().Top;
		}
		else if (top > column.GetColumnBounds().Bottom)
		{
			top = column.GetColumnBounds().Bottom;
		}

		RectangleF area = column.GetColumnBounds();
		area.Height = area.Bottom - top;
		area.Y = top;
		column.SetColumnBounds(area);
	}

	/// <summary>
	/// Returns Layouted once the next sibling no longer continues the frame, and Layouting while it
	/// does.
	/// </summary>
	private FrameLayoutState LayoutParagraphFrame(Paragraph paragraph)
	{
		ColumnStateHandle column = LayoutContext as ColumnStateHandle;
		FrameLayoutState state = FrameLayoutState.Layouting;
		RectangleF bounds = CurrentWidget.GetBounds();
		RectangleF columnBounds = column.GetColumnBounds();
		// An empty column rectangle is first set to the current widget's bounds.
		if (columnBounds.IsEmpty)
		{
			column.SetColumnBounds(bounds);
		}

		bool continuesFrame;
		object next = paragraph.NextSibling;
		if (next == null)
		{
			continuesFrame = false;
		}
		else if (next is Paragraph)
		{
			ParagraphFormat nextFormat = (next as Paragraph).Format;
			continuesFrame = nextFormat.IsFrame
				&& paragraph.Format.FrameX == nextFormat.FrameX
				&& paragraph.Format.FrameY == nextFormat.FrameY;
		}
		else if (next is Table)
		{
			Table nextTable = next as Table;
			continuesFrame = nextTable.IsFrame
				&& paragraph.Format.FrameX == nextTable.FrameX
				&& paragraph.Format.FrameY == nextTable.FrameY;
		}
		else
		{
			// A sibling that is neither a paragraph nor a table is treated as continuing the
			// frame.
			continuesFrame = true;
		}

		if (!continuesFrame)
		{
			if (paragraph.Format.FrameHeight != 0)
			{
				ushort rawHeight = (ushort)paragraph.Format.FrameHeight;
				bool minimumHeight = (rawHeight & 0x8000) != 0;
				float usedHeight = bounds.Bottom - column.GetStartBounds().Y;
				// If the 0x8000 bit is clear, the height is set exactly to FrameHeightEx measured
				// from the column start. If the bit is set, the height only grows. For example,
				// with FrameHeightEx 100 and 60 used, both cases add 40. With 120 used, the
				// clear-bit case shrinks the height by 20 and the set-bit case leaves it
				// unchanged.
				if (!minimumHeight || usedHeight < paragraph.Format.FrameHeightEx)
				{
					bounds.Height += paragraph.Format.FrameHeightEx - usedHeight;
				}
				CurrentWidget.SetBounds(bounds);
			}
			state = FrameLayoutState.Layouted;
		}

		OnLayoutStep(paragraph.Format.FrameX);
		bool alignToColumn = true;
		// Paragraphs inside a cell of a framed table are not stretched to the column's top.
		if (paragraph.IsInCell && (paragraph.OwnerTextBody as TableCell).OwnerRow.OwnerTable.IsFrame)
		{
			alignToColumn = false;
		}
		if (paragraph.Format.IsFrame && alignToColumn && bounds.Bottom < column.GetColumnBounds().Y)
		{
			bounds.Height = bounds.Height + (column.GetColumnBounds().Y - bounds.Bottom);
		}
		return state;
	}

	/// <summary>
	/// Works like LayoutParagraphFrame but reads the frame settings from the table's FrameFormat.
	/// </summary>
	private FrameLayoutState LayoutTableFrame(Table table)
	{
		ColumnStateHandle column = LayoutContext as ColumnStateHandle;
		FrameLayoutState state = FrameLayoutState.Layouting;
		RectangleF bounds = CurrentWidget.GetBounds();
		RectangleF columnBounds = column.GetColumnBounds();
		if (columnBounds.IsEmpty)
		{
			column.SetColumnBounds(bounds);
		}

		bool continuesFrame;
		object next = table.NextSibling;
		if (next == null)
		{
			continuesFrame = false;
		}
		else if (next is Paragraph)
		{
			ParagraphFormat nextFormat = (next as Paragraph).Format;
			continuesFrame = nextFormat.IsFrame
				&& table.FrameFormat.FrameX == nextFormat.FrameX
				&& table.FrameFormat.FrameY == nextFormat.FrameY;
		}
		else if (next is Table)
		{
			Table nextTable = next as Table;
			continuesFrame = nextTable.IsFrame
				&& table.FrameFormat.FrameX == nextTable.FrameX
				&& table.FrameFormat.FrameY == nextTable.FrameY;
		}
		else
		{
			continuesFrame = true;
		}

		if (!continuesFrame)
		{
			if (table.FrameFormat.FrameHeight != 0)
			{
				ushort rawHeight = (ushort)table.FrameFormat.FrameHeight;
				bool minimumHeight = (rawHeight & 0x8000) != 0;
				if (minimumHeight)
				{
					float usedHeight = bounds.Bottom - column.GetStartBounds().Y;
					if (usedHeight < table.FrameFormat.FrameHeightEx)
					{
						bounds.Height += table.FrameFormat.FrameHeightEx - usedHeight;
					}
				}
				else
				{
					// If the 0x8000 bit is clear, the table's bounds are stretched so their bottom
					// meets the column's bottom.
					bounds.Height = bounds.Height + column.GetColumnBounds().Bottom - bounds.Bottom;
				}
				CurrentWidget.SetBounds(bounds);
			}
			state = FrameLayoutState.Layouted;
		}

		// Horizontal and vertical placement and wrapping are taken from the first paragraph of the
		// first cell, so this step needs at least one row, one cell and one paragraph.
		Paragraph firstParagraph = table.Rows[0].Cells[0].Paragraphs[0];
		OnLayoutStep(firstParagraph.Format.FrameX);
		OffsetFrameVertically(firstParagraph.Format.FrameY);
		ApplyFrameWrapping(firstParagraph, CurrentWidget.GetBounds());
		return state;
	}
}
