/*
 * Records where a drawn item sits on a sheet: its anchor row and column, its size in points and
 * its left and top offsets, all taken from an owning BorderSettings. For Absolute placement the
 * constructor reads left and top first, then switches the owner to TwoCell while reading the cell
 * bounds and restores the old placement. OneCell and TwoCell read the bounds first and the offsets
 * after. Owners for which fnm() is true get no geometry, and group owners get a Children list. The
 * string properties switch on the owner's kind and cast the owner to the matching concrete type.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Position and size of a drawn item, in points.
/// </summary>
internal class CellGeometry
{
	private int row;
	private int column;
	private double width;
	private double height;
	private double left;
	private double top;
	private int firstRow;
	private int firstColumn;
	private BorderSettings owner;
	private int index;
	internal ArrayList Children;
	internal bool IsSelected;
	private string label;

	/// <summary>
	/// Leaves owner null, so TopUnits and the kind-dependent properties, which all dereference the
	/// owner, cannot be used on an instance built this way.
	/// </summary>
	internal CellGeometry(int row)
	{
		this.row = row;
	}

	internal CellGeometry(BorderSettings owner, int index, string label)
	{
		this.owner = owner;
		this.index = index;
		this.label = label;
		AxisKind2 placement = owner.foa();
		if (this.owner.fny() == NodeKind2.Group)
		{
			this.Children = new ArrayList();
		}
		if (this.owner.fnm())
		{
			return;
		}
		switch (placement)
		{
			case AxisKind2.Absolute:
				this.left = owner.fox();
				this.top = owner.fpc();
				// TwoCell is set only for the ReadCellBounds call and is restored on the next
				// line; without the restore the owner would stay in TwoCell.
				owner.flw(AxisKind2.TwoCell);
				this.ReadCellBounds(owner);
				owner.flw(placement);
				break;
			case AxisKind2.OneCell:
			case AxisKind2.TwoCell:
				this.ReadCellBounds(owner);
				this.left = owner.fox();
				this.top = owner.fpc();
				break;
		}
	}

	private void ReadCellBounds(BorderSettings owner)
	{
		this.row = owner.fob();
		this.column = owner.foe();
		// Converts to points by multiplying by 72 and dividing by fgt(). If fgt() returns 96, a
		// width of 96 becomes 72.0, rounded to two decimals.
		this.width = Math.Round(owner.fpj() * 72f / owner.fne().fgt(), 2);
		this.height = Math.Round(owner.fpf() * 72f / owner.fne().fgt(), 2);
		this.firstRow = owner.foj();
		this.firstColumn = owner.fon();
	}

	internal int Index
	{
		get { return this.index; }
	}

	public double Width
	{
		get { return this.width; }
		set { this.width = value; }
	}

	public double Height
	{
		get { return this.height; }
		set { this.height = value; }
	}

	public int Row
	{
		get { return this.row; }
	}

	public int FirstRow
	{
		get { return this.firstRow; }
	}

	public int Column
	{
		get { return this.column; }
	}

	public int FirstColumn
	{
		get { return this.firstColumn; }
	}

	public double Left
	{
		get { return this.left; }
		set { this.left = value; }
	}

	public double Top
	{
		get { return this.top; }
		set { this.top = value; }
	}

	public int TopUnits
	{
		// Reverses the point conversion and rounds half up. With fgt() of 96, a top of 10 points
		// gives 10*96/72+0.5 = 13.83, truncated to 13.
		get { return (int)(this.top * this.owner.fne().fgt() / 72d + 0.5); }
	}

	public string Label
	{
		get { return this.label; }
	}

	internal string ReferencePrefix
	{
		get
		{
			switch (this.owner.fny())
			{
				case NodeKind2.Cell:
					if (this.owner.fmo())
					{
						return CellsColor.b("", 18);
					}
					return "";
				case NodeKind2.Sheet:
				case NodeKind2.Label:
				case NodeKind2.Page:
				case NodeKind2.Table:
					return CellsColor.b("", 18);
				default:
					return "";
			}
		}
	}

	internal string FullReference
	{
		get
		{
			string reference = string.Concat(this.owner.fnf().argb(), CellsColor.b("", 6), this.index);
			switch (this.owner.fny())
			{
				case NodeKind2.Cell:
				case NodeKind2.Sheet:
				case NodeKind2.Label:
				case NodeKind2.Table:
					return CellsColor.b("", 6) + reference;
				case NodeKind2.Page:
					return CellsColor.b("", 6) + this.owner.fnf().argb();
				default:
					return "";
			}
		}
	}

	internal string SourceName
	{
		get
		{
			switch (this.owner.fny())
			{
				case NodeKind2.Cell:
					// Each cast depends on the kind matching the owner's concrete type; a mismatch
					// throws InvalidCastException.
					return ((ExtendedCell)this.owner).fqm().kxh();
				case NodeKind2.Sheet:
					return ((SheetBinding)this.owner).fqs();
				case NodeKind2.Label:
					return ((LabelCell)this.owner).fqs();
				case NodeKind2.Table:
					return ((ChildTable)this.owner).fqs();
				default:
					return null;
			}
		}
	}

	internal string SheetName
	{
		get
		{
			switch (this.owner.fny())
			{
				case NodeKind2.Label:
					return ((LabelCell)this.owner).fqs();
				case NodeKind2.Page:
					return ((PageCache)this.owner).fqs();
				default:
					return "";
			}
		}
	}

	internal NodeKind2 Kind
	{
		get { return this.owner.fny(); }
	}

	internal BorderSettings Owner
	{
		get { return this.owner; }
	}
}
