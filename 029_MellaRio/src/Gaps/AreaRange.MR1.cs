// The area of a formula reference (sheets, first/last row and column, their fixed ($) flags): AreaPtg2's area, read by
// BiffFormulaReader and ReferenceParser3. Names as its callers call them (getters as AreaPtg2 reads them; setters as
// BiffFormulaReader sets them, the same fields FormulaTokenReader sets under SetFirstRow, SetFirstRowAbsolute, ...).
internal class AreaRange
{
	private Triplet sheets;

	private int firstRow;

	private int firstColumn;

	private int lastRow;

	private int lastColumn;

	private bool firstRowFixed;

	private bool firstColumnFixed;

	private bool lastRowFixed;

	private bool lastColumnFixed;

	private bool isArea;

	public AreaRange()
	{
	}

	public AreaRange(AreaRange A_0)
	{
		sheets = A_0.sheets;
		firstRow = A_0.firstRow;
		firstColumn = A_0.firstColumn;
		lastRow = A_0.lastRow;
		lastColumn = A_0.lastColumn;
		firstRowFixed = A_0.firstRowFixed;
		firstColumnFixed = A_0.firstColumnFixed;
		lastRowFixed = A_0.lastRowFixed;
		lastColumnFixed = A_0.lastColumnFixed;
		isArea = A_0.isArea;
	}

	public AreaRange(Triplet A_0, int A_1, int A_2, int A_3, int A_4)
	{
		sheets = A_0;
		firstRow = A_1;
		firstColumn = A_2;
		lastRow = A_3;
		lastColumn = A_4;
		isArea = true;
	}

	// Sheets (external-sheet triplet), null for the current sheet.
	public Triplet abdb()
	{
		return sheets;
	}

	public void abda(Triplet A_0)
	{
		sheets = A_0;
	}

	// First row.
	public int abdc()
	{
		return firstRow;
	}

	public void abdd(int A_0)
	{
		firstRow = A_0;
	}

	// First column.
	public int abdf()
	{
		return firstColumn;
	}

	public void abdf(int A_0)
	{
		firstColumn = A_0;
	}

	// Last row.
	public int abdi()
	{
		return lastRow;
	}

	public void abda(int A_0)
	{
		lastRow = A_0;
	}

	// Last column.
	public int abdk()
	{
		return lastColumn;
	}

	public void abdh(int A_0)
	{
		lastColumn = A_0;
	}

	// First row fixed.
	public bool abde()
	{
		return firstRowFixed;
	}

	public void abdd(bool A_0)
	{
		firstRowFixed = A_0;
	}

	// First column fixed.
	public bool abdg()
	{
		return firstColumnFixed;
	}

	public void abdh(bool A_0)
	{
		firstColumnFixed = A_0;
	}

	// Last row fixed.
	public bool abdj()
	{
		return lastRowFixed;
	}

	public void abdf(bool A_0)
	{
		lastRowFixed = A_0;
	}

	// Last column fixed.
	public bool abdh()
	{
		return lastColumnFixed;
	}

	public void abdc(bool A_0)
	{
		lastColumnFixed = A_0;
	}

	// An area (two corners) rather than a single cell.
	public bool abdn()
	{
		return isArea;
	}

	public void abda(bool A_0)
	{
		isArea = A_0;
	}

	// Number of rows.
	public int abdm()
	{
		return lastRow - firstRow + 1;
	}

	// Number of columns.
	public int abda()
	{
		return lastColumn - firstColumn + 1;
	}

	// Single cell: the last corner is the first.
	public void abdd()
	{
		lastRow = firstRow;
		lastColumn = firstColumn;
		lastRowFixed = firstRowFixed;
		lastColumnFixed = firstColumnFixed;
		isArea = false;
	}

	// Puts the first row and column before the last ones (with their fixed flags).
	public void abdo()
	{
		if (firstRow > lastRow)
		{
			int row = firstRow;
			firstRow = lastRow;
			lastRow = row;
			bool rowFixed = firstRowFixed;
			firstRowFixed = lastRowFixed;
			lastRowFixed = rowFixed;
		}
		if (firstColumn > lastColumn)
		{
			int column = firstColumn;
			firstColumn = lastColumn;
			lastColumn = column;
			bool columnFixed = firstColumnFixed;
			firstColumnFixed = lastColumnFixed;
			lastColumnFixed = columnFixed;
		}
	}
}
