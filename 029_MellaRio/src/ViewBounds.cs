/// <summary>
/// Stores an inclusive rectangle of rows and columns tied to one sheet context, and reports whether
/// a given cell falls inside it.
/// </summary>
internal class ViewBounds {
	public SheetContext Owner;
	/// <summary>
	/// Order is first row, first column, last row, last column.
	/// </summary>
	public int[] Bounds = new int[] { -1, -1, -1, -1 };

	public ViewBounds(SheetContext owner, int firstRow, int firstColumn, int lastRow, int lastColumn) {
		Bounds[0] = firstRow;
		Bounds[1] = firstColumn;
		Bounds[2] = lastRow;
		Bounds[3] = lastColumn;
		Owner = owner;
	}

	/// <summary>
	/// Takes column before row, the reverse of the constructor's order.
	/// </summary>
	public bool IsWithinBounds(SheetContext context, int column, int row) {
		// Reference comparison, so only the exact same context object matches.
		if ((object) Owner != (object) context) { return false; }
		if (row < Bounds[0]) { return false; }
		if (row > Bounds[2]) { return false; }
		if (column < Bounds[1]) { return false; }
		if (column > Bounds[3]) { return false; }
		return true;
	}
}
