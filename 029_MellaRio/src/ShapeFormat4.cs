using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ShapeFormat4
{
	private object owner;

	private ColumnDimension fillStyle;

	private ColumnDimension lineStyle;

	private CellKind5 kind;

	private CellsColor foreColor;

	private CellsColor backColor;

	internal int widthUnits;

	internal int heightUnits;

	private ArrayList items;

	internal int offsetUnits;

	internal ShapeFormat4(object A_0)
	{
		owner = A_0;
		kind = CellKind5.Default;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SheetContext ResolveSource()
	{
		if (owner is Animator)
		{
			return ((Animator)owner).muj().prl().ajue();
		}
#if MELLARIO_CELLSTYLE9_SHAPE // the shape CellStyle9 owner case (out, project file; StyleFormat, the one built maker, passes itself)
		CellStyle9 style = owner as CellStyle9;
		if (style != null)
		{
			return style.GetMetrics();
		}
#endif
		return null;
	}

	internal ColumnDimension GetFillStyle()
	{
		return fillStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ColumnDimension FillStyle()
	{
		if (fillStyle == null)
		{
			fillStyle = new ColumnDimension();
		}
		return fillStyle;
	}

	internal ColumnDimension GetLineStyle()
	{
		return lineStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ColumnDimension LineStyle()
	{
		if (lineStyle == null)
		{
			lineStyle = new ColumnDimension();
		}
		return lineStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellKind5 Kind()
	{
		return kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Kind(CellKind5 A_0)
	{
		kind = A_0;
	}

	internal CellsColor ForeColor()
	{
		return foreColor;
	}

	internal void ForeColor(CellsColor A_0)
	{
		foreColor = A_0;
	}

	internal CellsColor BackColor()
	{
		return backColor;
	}

	internal void BackColor(CellsColor A_0)
	{
		backColor = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Width()
	{
		return widthUnits / SpreadsheetConstants.EmusPerPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Width(double A_0)
	{
		widthUnits = (int)(A_0 * SpreadsheetConstants.EmusPerPoint);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Height()
	{
		return heightUnits / SpreadsheetConstants.EmusPerPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Height(double A_0)
	{
		heightUnits = (int)(A_0 * SpreadsheetConstants.EmusPerPoint);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList Items()
	{
		return items;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Items(ArrayList A_0)
	{
		items = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Offset()
	{
		return offsetUnits / SpreadsheetConstants.EmusPerPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Offset(double A_0)
	{
		offsetUnits = (int)(A_0 * SpreadsheetConstants.EmusPerPoint);
	}

	internal void CopyFrom(ShapeFormat4 A_0)
	{
		offsetUnits = A_0.offsetUnits;
		if (A_0.items != null)
		{
			items = new ArrayList();
			items.AddRange(A_0.items);
		}
		widthUnits = A_0.widthUnits;
		heightUnits = A_0.heightUnits;
		if (A_0.foreColor != null)
		{
			foreColor = new CellsColor(ResolveSource().jsn().rdq());
			foreColor.baef.fnq(A_0.foreColor.baef);
		}
		if (A_0.backColor != null)
		{
			backColor = new CellsColor(ResolveSource().jsn().rdq());
			backColor.baef.fnq(A_0.backColor.baef);
		}
		kind = A_0.kind;
		if (A_0.lineStyle != null)
		{
			lineStyle = new ColumnDimension();
			lineStyle.CopyFrom(A_0.lineStyle);
		}
		if (A_0.fillStyle != null)
		{
			fillStyle = new ColumnDimension();
			fillStyle.CopyFrom(A_0.fillStyle);
		}
	}
}
