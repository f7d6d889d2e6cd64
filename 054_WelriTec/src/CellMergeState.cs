/// <summary>
/// Holds one grid slot's cell format, the cell it came from, and its row and column spans, which
/// start at 1 and change only through the setters. Instances come from the factory methods, which
/// either clone a given format or build an empty slot with a default format and no owner cell.
/// </summary>
internal class CellMergeState {
	private readonly WelriTec.Formatting.CellFormat format;

	private readonly bool isEmpty;

	private readonly WelriTec.TableCell ownerCell;
	private int rowSpan = 1;
	private int columnSpan = 1;

	private CellMergeState(bool isEmpty, WelriTec.Formatting.CellFormat format, WelriTec.TableCell ownerCell) {
		this.isEmpty = isEmpty;
		this.format = format;
		this.ownerCell = ownerCell;
	}

	internal static CellMergeState CreateCopy(WelriTec.Formatting.CellFormat format, WelriTec.TableCell cell) {
		// Clone is called on format, so a null format throws here.
		return new CellMergeState(false, (WelriTec.Formatting.CellFormat) format.Clone(), cell);
	}

	/// <summary>
	/// Starts from CreateCopy and marks the clone as a horizontal-merge continuation, then writes
	/// the six border values read from the original format into it through SetAttr.
	/// </summary>
	internal static CellMergeState CreateMergedContinuation(WelriTec.Formatting.CellFormat format, WelriTec.TableCell cell) {
		WelriTec.Formatting.CellFormat b;
		CellMergeState result = CreateCopy(format, cell);
		b = result.format;
		b.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
		b.SetAttr(3110, format.Borders.Top);
		b.SetAttr(3120, format.Borders.Left);
		b.SetAttr(3130, format.Borders.Bottom);
		b.SetAttr(3140, format.Borders.Right);
		b.SetAttr(3150, format.Borders.DiagonalDown);
		b.SetAttr(3160, format.Borders.DiagonalUp);
		b.SetAttr(3110, format.Borders.Top);
		return result;
	}

	internal static CellMergeState CreateEmpty() {
		// OwnerCell is null for empty slots.
		return new CellMergeState(true, new WelriTec.Formatting.CellFormat(), null);
	}

	internal WelriTec.Formatting.CellFormat Format {
		get { return this.format; }
	}

	internal WelriTec.TableCell OwnerCell {
		get { return this.ownerCell; }
	}

	internal bool IsEmpty {
		get { return this.isEmpty; }
	}

	internal int RowSpan {
		get { return this.rowSpan; }
		set { this.rowSpan = value; }
	}

	internal int ColumnSpan {
		get { return this.columnSpan; }
		set { this.columnSpan = value; }
	}
}
