/// <summary>
/// Presents one column of another ArrayRange as a single-column range. Reads, seeks and row
/// stepping are forwarded to the source but pinned to the column given at construction. The wrapper
/// reports origin 0 and one layer. MoveNextRow walks the source row by row and stops only where the
/// source's Origin equals that column. Rewind clears the started flag so that the next MoveNextRow
/// restarts from row 0.
/// </summary>
internal class FilteredRangeWrapper : ArrayRange {
	private ArrayRange source;

	private int column;

	private bool started;

	public FilteredRangeWrapper(ArrayRange range, int columnIndex) {
		source = range;
		column = columnIndex;
	}

	public int RowCount() {
		return source.RowCount();
	}

	public int LayerCount() {
		return 1;
	}

	public int Capacity() {
		return source.RowCount();
	}

	public bool IsSingle() {
		return source.RowCount() < 2;
	}

	public SlotKind Descriptor() {
		return source.Descriptor();
	}

	public Expression GetRange(int row, int columnIndex) {
		// The caller's column argument is ignored, so every read uses the fixed column.
		return source.GetRange(row, column);
	}

	public void Rewind() {
		source.Rewind();
		started = false;
	}

	public bool Seek(int row, int columnIndex) {
		if (columnIndex != column) {
			return false;
		}
		started = true;
		return source.Seek(row, column);
	}

	public bool MoveNextRow() {
		// The first call after construction or Rewind seeks row 0 and accepts it if it already
		// lies in the column; later calls step forward from the source's current Offset.
		if (!started) {
			started = true;
			if (!source.Seek(0, column)) {
				return false;
			}
			if (source.Origin() == column) {
				return true;
			}
		}
		while (source.Seek(source.Offset() + 1, column)) {
			if (source.Origin() == column) {
				return true;
			}
		}
		return false;
	}

	public Expression CurrentValue() {
		return source.CurrentValue();
	}

	public int Offset() {
		return source.Offset();
	}

	public int Origin() {
		return 0;
	}

	public ArrayRange Slice(int index) {
		if (RowCount() == 1) {
			return this;
		}
		// GetRange ignores its column argument, so passing 0 here still reads the fixed column.
		return new ConstantExpression(GetRange(index, 0));
	}

	public ArrayRange Narrow(int index) {
		return this;
	}

	public virtual int Start() {
		return source.Start();
	}

	public virtual int End() {
		return source.End();
	}

	public virtual int Minimum() {
		return 0;
	}

	public virtual int Maximum() {
		return 0;
	}
}
