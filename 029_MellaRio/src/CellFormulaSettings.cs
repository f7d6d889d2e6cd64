/*
 * Holds one cell-level settings record bound to a CellEntry: a kind, an alignment, a non-negative
 * width, a locked flag, an enabled flag fixed at construction, two optional formulas and a lazily
 * built ChartItem. The two formula-text setters normalize their input through SetMultipleFormula
 * and then parse it with WriterFactory.Create, using the sheet's owner workbook and context.
 * CopyFrom transfers every field from another record after the base copy.
 */
using System;

internal class CellFormulaSettings : ElementRecord
{
	private CellEntry _workbook;

	private EdgeCode _valueObject = EdgeCode.Cell;

	private double _setValue;

	private FormulaBase _formula;

	private FormulaBase _acceptedValueFormula;

	private ChartItem _inputMessager;

	private ValueKind9 _valueType = ValueKind9.XL;

	private bool _requiredPart = true;

	private bool _showInportMessage = true;

	public EdgeCode Kind
	{
		get
		{
			return _valueObject;
		}
		set
		{
			_valueObject = value;
		}
	}

	public ValueKind9 Alignment
	{
		get
		{
			return _valueType;
		}
		set
		{
			_valueType = value;
		}
	}

	internal void SetAlignment(ValueKind9 type)
	{
		_valueType = type;
	}

	/// <summary>
	/// The public setter rejects negative values with an ArgumentException, while SetWidth below
	/// stores any value unchecked.
	/// </summary>
	public double Width
	{
		get
		{
			return _setValue;
		}
		set
		{
			if (value < 0.0)
			{
				throw new ArgumentException("Invalid constant value.");
			}
			_setValue = value;
		}
	}

	internal void SetWidth(double setvalue)
	{
		_setValue = setvalue;
	}

	internal bool Enabled
	{
		get
		{
			return _requiredPart;
		}
	}

	public bool Locked
	{
		get
		{
			return _showInportMessage;
		}
		set
		{
			_showInportMessage = value;
		}
	}

	/// <summary>
	/// Reading returns null when no formula is set; setting null, blank or a bare "=" clears the
	/// formula, and anything else is parsed against the owning sheet.
	/// </summary>
	public string FormulaText
	{
		get
		{
			if (_formula != null)
			{
				return _formula.Text;
			}
			return null;
		}
		set
		{
			string text = SetMultipleFormula(value);
			if (text == null)
			{
				_formula = null;
			}
			else if (text != "")
			{
				_formula = WriterFactory.Create(_workbook.OwnerWorkbook, _workbook.OwnerContext, text);
			}
		}
	}

	/// <summary>
	/// Trims the text, drops one leading '=', and maps anything left empty to null, so " =A1 "
	/// becomes "A1" and "=" becomes null.
	/// </summary>
	private string SetMultipleFormula(string value)
	{
		if (value == null)
		{
			return null;
		}
		value = value.Trim();
		if (value == "")
		{
			return null;
		}
		if (value[0] == '=')
		{
			value = value.Substring(1);
		}
		if (value == "")
		{
			return null;
		}
		return value;
	}

	internal FormulaBase Formula
	{
		get
		{
			return _formula;
		}
		set
		{
			_formula = value;
		}
	}

	public string ArrayFormulaText
	{
		get
		{
			if (_acceptedValueFormula == null)
			{
				return null;
			}
			return _acceptedValueFormula.Text;
		}
		set
		{
			string text = SetMultipleFormula(value);
			if (text == null)
			{
				_acceptedValueFormula = null;
			}
			else if (text != "")
			{
				_acceptedValueFormula = WriterFactory.Create(_workbook.OwnerWorkbook, _workbook.OwnerContext, text);
			}
		}
	}

	internal FormulaBase ArrayFormula
	{
		get
		{
			return _acceptedValueFormula;
		}
		set
		{
			_acceptedValueFormula = value;
		}
	}

	internal CellEntry Sheet
	{
		get
		{
			return _workbook;
		}
	}

	/// <summary>
	/// Created on first access, with this record as its owner, so records that never touch it carry
	/// no ChartItem.
	/// </summary>
	internal ChartItem Elements
	{
		get
		{
			if (_inputMessager == null)
			{
				_inputMessager = new ChartItem(_workbook.CurrentRecord().Owner().GetOwner(), this, ChartElementType.Auto);
			}
			return _inputMessager;
		}
	}

	/// <summary>
	/// The flag r becomes the value returned by Enabled and can only change later through CopyFrom.
	/// </summary>
	internal CellFormulaSettings(CellEntry sheet, bool r)
		: base(sheet.SheetRows().Host, sheet)
	{
		_workbook = sheet;
		_requiredPart = r;
	}

	internal void CopyFrom(CellFormulaSettings rec)
	{
		base.CopyFrom(rec);
		_valueObject = rec._valueObject;
		_setValue = rec._setValue;
		_valueType = rec._valueType;
		_acceptedValueFormula = rec._acceptedValueFormula;
		_formula = rec._formula;
		_showInportMessage = rec._showInportMessage;
		_requiredPart = rec._requiredPart;
		// A new ChartItem owned by this record receives the source's contents, and only when the
		// source had already built one.
		if (rec._inputMessager != null)
		{
			_inputMessager = new ChartItem(_workbook.CurrentRecord().Owner().GetOwner(), this, ChartElementType.Auto);
			_inputMessager.CopyFrom(rec._inputMessager);
		}
	}
}
