/*
 * Holds one cell value whose kind decides which fields count: text, a formula or reference (both
 * kept in one formula field), or a range location plus an index into it. The Text, Formula,
 * Reference, BindRange and AssignRange members set their data and switch the kind together, so the
 * kind always names the data that was last assigned. IsEquivalentTo compares sheet and kind first
 * and then only the fields of that kind.
 */
using Spire;
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;

internal class CellValue5
{
	private RangeSelection owner;

	private FlagKind sheet;

	private AuthMode valueKind;

	private CellFormat7 formula;

	private CellLocation range;

	private int index;

	private string text;

	/// <summary>
	/// Row and column start at -1 until a caller sets them, and IsEquivalentTo ignores both.
	/// </summary>
	private int row = -1;

	private int column = -1;

	#region Constructor
	internal CellValue5(RangeSelection owner)
	{
		this.owner = owner;
	}
	#endregion

	internal void CopyFrom(CellValue5 other)
	{
		row = other.row;
		sheet = other.sheet;
		valueKind = other.valueKind;
		// Builds a new CellFormat7 for this owner's workbook and copies into it, so the two values
		// do not share one formula object.
		if (other.formula != null)
		{
			formula = new CellFormat7(owner.Source.Workbook());
			formula.CopyFrom(other.formula);
		}
		range = other.range;
		index = other.index;
		text = other.text;
	}

	internal bool IsEquivalentTo(CellValue5 other)
	{
		if (sheet != other.sheet)
		{
			return false;
		}
		if (valueKind != other.valueKind)
		{
			return false;
		}
		switch (valueKind)
		{
		case AuthMode.Text:
			// Null and empty text count as equal, so either pair of null and "" returns true.
			if (text == other.text)
			{
				return true;
			}
			if (text == null)
			{
				return other.text == "";
			}
			if (text == "")
			{
				return other.text == null;
			}
			return false;
		// Formula and Reference share the formula field, so both compare it through Matches, and
		// two null formulas are equal.
		case AuthMode.Formula:
		case AuthMode.Reference:
			if (formula != null)
			{
				return formula.Matches(other.formula);
			}
			return other.formula == null;
		case AuthMode.Range:
			if (range != other.range)
			{
				return false;
			}
			return index == other.index;
		// Kinds with no data of their own match once sheet and kind agree.
		default:
			return true;
		}
	}

	internal RangeSelection Owner
	{
		get
		{
			return owner;
		}
	}

	public FlagKind Sheet
	{
		get
		{
			return sheet;
		}
		set
		{
			sheet = value;
		}
	}

	public int Row
	{
		get
		{
			return row;
		}
		set
		{
			row = value;
		}
	}

	public AuthMode ValueKind
	{
		get
		{
			return valueKind;
		}
		internal set
		{
			valueKind = value;
		}
	}

	internal void AssignFormula(CellFormat7 formula)
	{
		this.formula = formula;
	}

	internal int Column
	{
		get
		{
			return column;
		}
		set
		{
			column = value;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
			valueKind = AuthMode.Text;
		}
	}

	internal void BindRange(CellLocation location, int index)
	{
		valueKind = AuthMode.Range;
		range = location;
		this.index = index;
	}

	public void AssignRange(CellLocation location, int index)
	{
		valueKind = AuthMode.Range;
		range = location;
		int num = ValueConverter4.GetCount(location);
		// The index must be below the count the range reports: with a count of 3, index 2 is kept
		// and index 3 throws.
		if (index >= num)
		{
			throw new FormulaException3(ErrorCode.InvalidIndex, "" + location + "" + num);
		}
		this.index = index;
	}

	public CellLocation Range
	{
		get
		{
			return range;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
	}

	public CellFormat7 Formula
	{
		get
		{
			return formula;
		}
		set
		{
			formula = value;
			valueKind = AuthMode.Formula;
		}
	}

	public CellFormat7 Reference
	{
		get
		{
			return formula;
		}
		set
		{
			formula = value;
			valueKind = AuthMode.Reference;
		}
	}
}
