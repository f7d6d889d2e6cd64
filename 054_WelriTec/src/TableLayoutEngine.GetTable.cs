// TableLayoutEngine row-loop state read by the built parts (.11.2, .2.3, .6.2 ...): current cell, row and cell widgets, per-cell results.
using System.Collections;
using System.Drawing;

internal partial class TableLayoutEngine
{
	// Index of the cell being laid out in the current row (FindNextElement advances it, GetCurrentElement reads it).
	private int qat;

	// The laid-out widget of the current row (cells are added to its children) and of the current cell.
	private LayoutElement qaw;

	private LayoutElement qax;

	// Per cell of the row: laid-out height (width for vertical text) plus paddings and borders, and the row it ends in.
	private double[] qay;

	private int[] qaz;

	// Set once a cell of the row has been committed.
	private bool qba;

	// The area the table is laid out in.
	private RectangleF qbk;

	// State of the current row (Breaked/Splitted ...).
	private LayoutState qbc;

	// Saved floating-object state (shapes, wrap bounds, wrap styles) of an enclosing text box, restored after the table.
	private Stack qbm = new Stack();

	private Stack qbo = new Stack();

	private Stack qbn = new Stack();

	// The table being laid out, under the name the split handling (.4.2) reads it by.
	private WelriTec.Table GetTable()
	{
		return this.qbe;
	}

	// The row loop steps over hidden rows through qas; it is the row index qbt() returns.
	private int qas
	{
		get
		{
			return this.currentRowIndex;
		}
		set
		{
			this.currentRowIndex = value;
		}
	}
}
