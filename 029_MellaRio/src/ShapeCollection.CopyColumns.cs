// Written from its caller (Allocator.SaveTo ShiftCells, the column copy of the cell table): the column counterpart of
// CopyRows (ShapeCollection.cs), which no file holds. It reads the column anchor as InsertColumns and CopyRange do (Top() the
// first column, Bottom() its offset against RowFormat.DefaultWidth, GetLeftEdge() the last column, GetTopEdge() its offset)
// and moves it on the anchor's Margin (first column) and Padding (last column); the comments are copied by their column
// (CellEntry2.Width) as CopyRows copies them by their row (Span).
internal partial class ShapeCollection
{
	internal void CopyColumns(ShapeCollection source, int sourceColumn, int destColumn, int count)
	{
		PropertyBag options = new PropertyBag(false);
		if (sourceColumn == destColumn && source == this)
		{
			return;
		}
		int firstColumn = sourceColumn;
		int lastColumn = sourceColumn + count - 1;
		int delta = destColumn - sourceColumn;
		int total = source.Count;
		for (int index = 0; index < total; index++)
		{
			DrawingObject shape = source[index];
			if (shape.GetWidthPixels() < double.Epsilon || shape.GetHeightPixels() < double.Epsilon || shape.IsNestedShape())
			{
				continue;
			}
			if (shape.Mode() == ShapeKind.Comment)
			{
				ShapeWrapper note = (ShapeWrapper)shape;
				CellEntry2 entry = note.GetTarget();
				if (entry.Width < sourceColumn || entry.Width >= sourceColumn + count)
				{
					continue;
				}
				int position = Sheet.Rows().AppendCell(entry.Span, destColumn + entry.Width - sourceColumn);
				CellEntry2 copyEntry = Sheet.Rows().GetAt(position);
				copyEntry.CopyFrom(entry);
				copyEntry.Body.SetWidthPixels(note.GetWidthPixels());
				copyEntry.Body.SetHeightPixels(note.GetHeightPixels());
				continue;
			}
			if (shape.State() == ScaleMode.Absolute)
			{
				continue;
			}
			int left = shape.Top();
			int right = shape.GetLeftEdge();
			int startColumn = (shape.Bottom() == RowFormat.DefaultWidth) ? (left + 1) : left;
			int endColumn = (shape.GetTopEdge() == 0) ? (right - 1) : right;
			if (startColumn < firstColumn && firstColumn - startColumn != 1)
			{
				continue;
			}
			if (endColumn > lastColumn && endColumn - lastColumn != 1)
			{
				continue;
			}
			DrawingObject copy = CopyShape(shape, null, options);
			switch (copy.State())
			{
			case ScaleMode.OneCell:
				copy.Context.Anchor().Margin(left + delta);
				break;
			case ScaleMode.TwoCell:
				copy.Context.Anchor().Margin(left + delta);
				copy.Context.Anchor().Padding(right + delta);
				break;
			}
		}
	}
}
