/*
 * CellRange4 stores the state of one cell range: text, visibility, zoom, four borders, format and
 * style kinds, row, column, span, step, direction and child list. Most members are getter and
 * setter method pairs that share a name and read or write one field directly. A few queries
 * combine that state, such as IsMerged, ShouldRefresh and CanMergeWith. The measuring methods walk
 * rows through a Worksheet2 context, or walk columns through an Allocator, starting at Column()
 * and covering Step() columns. The column walks treat zero-width columns specially.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRange4
{
	private string text;

	private bool isVisible = true;

	private float zoom;

	private bool isDirty;

	private bool isLocked;

	private CellFormat7 parent;

	internal Hashtable attributes;

	private BorderFormat leftBorder;

	private BorderFormat rightBorder;

	private BorderFormat topBorder;

	private BorderFormat bottomBorder;

	public BorderFormat Header;

	public BorderFormat Footer;

	private Segment2 sheet;

	private int index;

	private bool isSelected;

	private ItemKind format;

	private ItemKind style;

	private Cell shape;

	private ValueKind8 colors;

	private string name;

	private int row;

	private int column;

	private int span;

	private int level;

	private int step;

	private CellLayout criteria;

	private bool isCollapsed;

	private CellRange5 context;

	private Hyperlink provider;

	private string label;

	internal string tag = "";

	private ArrayList children;

	private int position;

	internal int direction;

	public bool IsVisible()
	{
		return isVisible;
	}

	public void IsVisible(bool value)
	{
		isVisible = value;
	}

	public float Zoom()
	{
		return zoom;
	}

	public void Zoom(float value)
	{
		zoom = value;
	}

	public string Text()
	{
		// The empty string is returned only when the range is hidden and its text equals the value
		// built by RecordTableEnumerator.b; in every other case the stored text is returned as is,
		// including null.
		if (!isVisible && text == RecordTableEnumerator.b("\0", 18))
		{
			return "";
		}
		return text;
	}

	public void Text(string value)
	{
		text = value;
	}

	internal bool IsDirty()
	{
		return isDirty;
	}

	internal void IsDirty(bool value)
	{
		isDirty = value;
	}

	internal bool IsLocked()
	{
		return isLocked;
	}

	internal void IsLocked(bool value)
	{
		isLocked = value;
	}

	public CellFormat7 Parent()
	{
		return parent;
	}

	public void Parent(CellFormat7 value)
	{
		parent = value;
	}

	public BorderFormat LeftBorder()
	{
		return leftBorder;
	}

	public void LeftBorder(BorderFormat value)
	{
		leftBorder = value;
	}

	public BorderFormat RightBorder()
	{
		return rightBorder;
	}

	public void RightBorder(BorderFormat value)
	{
		rightBorder = value;
	}

	public BorderFormat TopBorder()
	{
		return topBorder;
	}

	public void TopBorder(BorderFormat value)
	{
		topBorder = value;
	}

	public BorderFormat BottomBorder()
	{
		return bottomBorder;
	}

	public void BottomBorder(BorderFormat value)
	{
		bottomBorder = value;
	}

	internal Segment2 Sheet()
	{
		return sheet;
	}

	internal void Sheet(Segment2 value)
	{
		sheet = value;
	}

	internal bool HasAllBorders()
	{
		// Returns true as soon as any one of the four borders exists with a nonzero style, so a
		// single styled edge is enough; a null border counts as having no style.
		if ((leftBorder != null && leftBorder.Style() != 0) || (rightBorder != null && rightBorder.Style() != 0) || (bottomBorder != null && bottomBorder.Style() != 0) || (topBorder != null && topBorder.Style() != 0))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the index field, which Index(int) sets and both constructors start at -1; the row
	/// field is read through Row2() and written through Row(int).
	/// </summary>
	public int Row()
	{
		return index;
	}

	public void Index(int value)
	{
		index = value;
	}

	public bool IsSelected()
	{
		return isSelected;
	}

	public void IsSelected(bool value)
	{
		isSelected = value;
	}

	public ItemKind Format()
	{
		return format;
	}

	public void Format(ItemKind value)
	{
		format = value;
	}

	public ItemKind Style()
	{
		return style;
	}

	public void Style(ItemKind value)
	{
		style = value;
	}

	public Cell Shape()
	{
		return shape;
	}

	public void Shape(Cell value)
	{
		shape = value;
	}

	public ValueKind8 Colors()
	{
		return colors;
	}

	public void Colors(ValueKind8 value)
	{
		colors = value;
	}

	public string Name()
	{
		return name;
	}

	public void Name(string value)
	{
		name = value;
	}

	internal bool HasName()
	{
		// Null and empty both count as having no name.
		if (name != null)
		{
			return name != "";
		}
		return false;
	}

	public int Row2()
	{
		return row;
	}

	public void Row(int value)
	{
		row = value;
	}

	public int Column()
	{
		return column;
	}

	public void Column(int value)
	{
		column = value;
	}

	public int Span()
	{
		return span;
	}

	public void Span(int value)
	{
		span = value;
	}

	internal int Level()
	{
		return level;
	}

	internal void Level(int value)
	{
		level = value;
	}

	public int Step()
	{
		return step;
	}

	public void Step(int value)
	{
		step = value;
	}

	public bool HasCriteria()
	{
		return criteria != null;
	}

	public CellLayout Criteria()
	{
		return criteria;
	}

	public void Criteria(CellLayout value)
	{
		criteria = value;
	}

	public bool IsCollapsed()
	{
		return isCollapsed;
	}

	public void IsCollapsed(bool value)
	{
		isCollapsed = value;
	}

	public CellRange5 Context()
	{
		return context;
	}

	public void Context(CellRange5 value)
	{
		context = value;
	}

	public Hyperlink Provider()
	{
		return provider;
	}

	public void Provider(Hyperlink value)
	{
		provider = value;
	}

	internal string Label()
	{
		return label;
	}

	internal void Label(string value)
	{
		label = value;
	}

	internal CellRange4(int row, int column)
	{
		// Span, step and direction start at 1 and index at -1; the parameterless constructor sets
		// the same values but leaves row and column at 0.
		this.row = row;
		this.column = column;
		span = 1;
		step = 1;
		direction = 1;
		index = -1;
	}

	internal CellRange4()
	{
		span = 1;
		step = 1;
		direction = 1;
		index = -1;
	}

	internal bool IsMerged()
	{
		// A range counts as merged only when it has a shape whose kind is anything other than
		// Blank.
		if (Shape() != null && Shape().ValueKind2() != FillMode3.Blank)
		{
			return true;
		}
		return false;
	}

	internal ArrayList Children()
	{
		return children;
	}

	internal void Children(ArrayList value)
	{
		children = value;
	}

	internal int Position()
	{
		return position;
	}

	internal void Position(int value)
	{
		position = value;
	}

	internal bool CanApplyTo(int limit, CellFormat7 defaultFormat)
	{
		// Uses defaultFormat when no parent is set. An underlined format allows the range at any
		// limit; otherwise, with limit 5, a position of 4 allows it and a position of 5 does not.
		CellFormat7 obj = ((parent != null) ? parent : defaultFormat);
		if (obj.IsUnderlined())
		{
			return true;
		}
		if (limit <= position)
		{
			return false;
		}
		return true;
	}

	internal bool ShouldRefresh()
	{
		// Selected, merged, collapsed or General-format ranges are never refreshed; all others
		// are.
		if (isSelected || IsMerged() || IsCollapsed() || Format() == ItemKind.General)
		{
			return false;
		}
		return true;
	}

	internal bool CanMergeWith(CellRange4 other, CellFormat7 format)
	{
		// The selection check applies to the other range, while the merge and lock checks apply to
		// this one.
		if (other.IsSelected() || IsMerged() || IsLocked())
		{
			return false;
		}
		return true;
	}

	internal int GetEffectiveWidth()
	{
		if (IsCollapsed())
		{
			// A collapsed range reports its context's EndCol instead of its own column, so context
			// must be set before collapsing.
			return context.EndCol;
		}
		return column;
	}

	internal double SumValues(Worksheet2 sheet, int start, int end, int count)
	{
		sheet.Context().Cells();
		double num = 0.0;
		// The loop runs at most count times and stops once it passes end. Each index is validated
		// before the end check. With start 2, end 3 and count 5, rows 2 and 3 are summed, and
		// index 4 is validated before the loop stops.
		for (int i = start; i < start + count; i++)
		{
			SpreadsheetUtilities.ValidateRowIndex(i);
			if (i > end)
			{
				break;
			}
			num += sheet.Context().GetRowHeight(i);
		}
		return num;
	}

	internal int CountValues(Worksheet2 sheet, int start, int end, int count)
	{
		sheet.Context().Cells();
		int num = 0;
		for (int i = start; i < start + count; i++)
		{
			SpreadsheetUtilities.ValidateRowIndex(i);
			if (i > end)
			{
				break;
			}
			// The same walk as SumValues, but it adds integer pixel widths instead of row heights.
			num += sheet.Context().GetWidthInPixels(i);
		}
		return num;
	}

	internal double TotalHeight(Allocator allocator)
	{
		// Multiplying the width in inches by 72 gives points. The starting column is always
		// counted, even when its width is zero.
		double num = (double)allocator.GetColumnWidthInches(Column()) * 72.0;
		int num2 = 1;
		int num3 = Column() + 1;
		// num2 counts only nonzero-width columns, because a zero width is decremented and then
		// incremented again. With Column 3, Step 3 and column 4 zero-width, columns 3, 5 and 6 are
		// summed, stopping at ResolveWidth(0).
		while (num2 < Step() && num3 <= allocator.ResolveWidth(0))
		{
			if (allocator.GetColumnWidthInches(num3) != 0.0)
			{
				num += allocator.GetColumnWidthInches(num3) * 72.0;
			}
			else
			{
				num2--;
			}
			num2++;
			num3++;
		}
		return num;
	}

	internal int CountVisibleColumns(Allocator allocator)
	{
		int start = Column();
		if (direction < 0)
		{
			// A leftward range covers Step columns ending at Column. With Column 2 and Step 5,
			// start would be -2 and is clamped to 0.
			start = Column() - (Step() - 1);
			if (start < 0)
			{
				start = 0;
			}
		}
		int num = 0;
		if (direction > 0)
		{
			int hidden = 0;
			// Each zero-width column raises the upper bound by one, so the walk still spans Step
			// columns of nonzero width. The index is capped at 16383.
			for (int k = start; k < Column() + Step() + hidden && k <= 16383; k++)
			{
				if (allocator.GetColumnWidth2(k) == 0)
				{
					hidden++;
				}
				num += allocator.GetColumnWidth2(k);
			}
		}
		else
		{
			// The leftward walk sums from start to Column inclusive and does not extend past
			// zero-width columns.
			for (int k = start; k <= Column() && k <= 16383; k++)
			{
				num += allocator.GetColumnWidth2(k);
			}
		}
		return num;
	}
}
