/// <summary>
/// A block of cells, possibly over several sheets, read by column and row offset. tiv is the width
/// of all its sheets laid side by side, so a column offset past columnCount moves to a later sheet.
/// The two-int overload reads one cell; the one-int overload and CreateColumn cut out one column or
/// one row as a new CellRange on the same context.
/// </summary>
internal class CellRange : spr3037 {
	private int firstColumn;
	private int firstRow;
	private int columnCount;
	private ParseContext context;
	private CellAddress sheets;

	public CellRange(ParseContext ctx, CellReference rna) {
		this.context = ctx;
		this.firstColumn = rna.tkx();
		this.firstRow = rna.tla();
		this.columnCount = rna.tld() - this.firstColumn + 1;
		this.tiw = rna.tlf() - this.firstRow + 1;
		this.sheets = rna.tkw();
		// RowIndex serves as the first sheet and SheetIndex as the last: 3 columns over sheets 2
		// to 4 give tiv 9.
		if (this.sheets.RowIndex < this.sheets.SheetIndex)
		{
			this.tiv = this.columnCount * (this.sheets.SheetIndex - this.sheets.RowIndex + 1);
		}
		else
		{
			this.tiv = this.columnCount;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override NodeKind5 __n5feceb66ffc86f38d952786c() {
		return NodeKind5.CellArea;
	}

	public override Operand __n5feceb66ffc86f38d952786c(int c, int r) {
		if (this.tiv == 1)
		{
			c = 0;
		}
		if (this.tiw == 1)
		{
			r = 0;
		}
		int sheet;
		if (c >= this.columnCount)
		{
			// With 3 columns starting from sheet 2, c of 7 reads sheet 4 at column offset 1.
			sheet = this.sheets.RowIndex + c / this.columnCount;
			c %= this.columnCount;
		}
		else
		{
			sheet = this.sheets.RowIndex;
		}
		return CellValueEvaluator.aklb(OffsetResolver.awdq(this.context.arrw(), (int)this.sheets.ColumnIndex, sheet, this.firstColumn + c, this.firstRow + r), this.context);
	}

	public override AreaTag __n5feceb66ffc86f38d952786c(int ofs) {
		if (this.tiv == 1)
		{
			return this;
		}
		CellAddress range;
		if (this.tiv <= this.columnCount)
		{
			range = this.sheets;
		}
		else
		{
			ushort sheet = (ushort)(this.sheets.RowIndex + ofs / this.columnCount);
			range = new CellAddress(this.sheets.ColumnIndex, sheet, sheet);
			ofs %= this.columnCount;
		}
		int c = this.firstColumn + ofs;
		return new CellRange(this.context, new CellReference(range, c, this.firstRow, c, this.firstRow + this.tiw - 1));
	}

	public override AreaTag CreateColumn(int ofs) {
		if (this.tiw == 1)
		{
			return this;
		}
		int num = this.firstRow + ofs;
		return new CellRange(this.context, new CellReference(this.sheets, this.firstColumn, num, this.firstColumn + this.columnCount - 1, num));
	}
}
