/*
 * Collects a series' data points in a hashtable keyed by point index, along with an optional
 * formula, a value type and a read-only flag fixed at construction. ConvertToString turns numeric
 * entries into string entries and switches the type. Index is stored here but is not used by the
 * other members.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartSeriesValues
{
	private readonly bool isReadOnly;

	private string formula;

	private DmlChartValueType valueType;

	private Hashtable entries;

	private int index;

	public ChartSeriesValues(DmlChartValueType valueType, bool isReadOnly)
	{
		this.valueType = valueType;
		this.isReadOnly = isReadOnly;
		entries = new Hashtable();
	}

	public Hashtable Entries()
	{
		return entries;
	}

	public string Formula()
	{
		return formula;
	}

	/// <summary>
	/// Null or empty values, and values that Utilities.IsSameText matches to the stored string, are
	/// ignored and leave the current formula unchanged.
	/// </summary>
	public void Assign(string value)
	{
		if (!Utilities.IsNotNullOrEmpty(value))
		{
			return;
		}
		if (Utilities.IsSameText(value, PdfNamedAction.DecryptString("", 17)))
		{
			return;
		}
		if (Utilities.IsSameText(value, PdfNamedAction.DecryptString("", 17)))
		{
			return;
		}
		formula = value;
	}

	public bool IsReadOnly()
	{
		return isReadOnly;
	}

	public DmlChartValueType ValueType()
	{
		return valueType;
	}

	public int Count()
	{
		return entries.Count;
	}

	public int Index()
	{
		return index;
	}

	public void Index(int value)
	{
		index = value;
	}

	/// <summary>
	/// Points are keyed by their own Index, so adding a second point with the same index replaces
	/// the first one.
	/// </summary>
	public void Add(ChartValue value)
	{
		entries[(object)value.Index] = (object)value;
	}

	/// <summary>
	/// Only numeric collections are converted. Each entry keeps its key and index, and its Text()
	/// becomes the string value. A fresh table replaces the old one, so the loop never changes the
	/// table it is reading. Non-numeric entries would fail the cast.
	/// </summary>
	internal void ConvertToString()
	{
		if (valueType != DmlChartValueType.Numeric)
		{
			return;
		}
		valueType = DmlChartValueType.String;
		Hashtable converted = new Hashtable();
		foreach (DictionaryEntry entry in entries)
		{
			NumericDataValue numericValue = (NumericDataValue)entry.Value;
			converted[entry.Key] = (object)new StringDataValue(numericValue.Index, numericValue.Text());
		}
		entries = converted;
	}
}
