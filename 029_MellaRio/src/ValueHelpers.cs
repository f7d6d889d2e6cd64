/*
 * Classifies worksheet cells and gathers numeric values for aggregation. ReadValues adds one
 * cell's number and counts it. ReadRecords walks argument packs for one column, resolving shared
 * columns through the table's item lists, and passes each value to AddValue, which counts or
 * converts by mode.
 */
using System;
using System.Collections;

internal class ValueHelpers
{
	internal static bool IsBlankCell(Worksheet3 sheet)
	{
		CellKind3 kind = sheet.era();
		if (kind >= CellKind3.FirstData && kind <= CellKind3.LastData)
		{
			return true;
		}
		return false;
	}

	internal static bool IsEmptyValue(Worksheet3 sheet)
	{
		if (sheet.eqb().anwf() != 1)
		{
			return false;
		}
		if (sheet.epy().anwf() == 0)
		{
			return sheet.era() == CellKind3.Blank;
		}
		CellKind3 kind = sheet.era();
		if (kind >= CellKind3.None && kind <= CellKind3.Blank)
		{
			return true;
		}
		if (kind >= CellKind3.FirstEmpty && kind <= CellKind3.LastEmpty)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A Boolean adds 1.0 or 0.0. Missing is counted but adds nothing. Error returns false. Other
	/// types return true without being counted.
	/// </summary>
	internal static bool ReadValues(ArrayList values, Cell3 cell, ref int count)
	{
		switch (cell.ValueType())
		{
		case CellType2.Boolean:
		{
			ArrayList target = values;
			double number = cell.ResolveBool() ? 1.0 : 0.0;
			target.Add(number);
			count++;
			return true;
		}
		case CellType2.Number:
		case CellType2.Date:
			values.Add(cell.ConvertToDouble());
			count++;
			return true;
		case CellType2.Error:
			return false;
		case CellType2.Missing:
			count++;
			return true;
		default:
			return true;
		}
	}

	/// <summary>
	/// Returns an empty list when the style's column index falls outside sharedColumns. For a
	/// shared column, each pack holds an int position into the record's Items, and that item's
	/// Payload is the value. Out-of-range positions, nulls and, with skipPacked, packed rows are
	/// skipped.
	/// </summary>
	internal static ArrayList ReadRecords(ArrayList packs, bool skipPacked, CellStyle2 style, bool[] sharedColumns, ErrorCode2 mode, ArrayTable table, int column, ErrorSink errors, out int count, out bool hasInvalid)
	{
		count = 0;
		hasInvalid = false;
		int index = style.opu();
		ArrayList result = new ArrayList();
		if (index < 0)
		{
			return result;
		}
		if (index >= sharedColumns.Length)
		{
			return result;
		}
		if (sharedColumns[index])
		{
			SheetRecord record = (SheetRecord)table.Fields[index];
			ArrayList items = record.Items;
			if (items == null || items.Count == 0)
			{
				count = 0;
				return result;
			}
			for (int i = 0; i < packs.Count; i++)
			{
				ArgumentPack pack = (ArgumentPack)packs[i];
				if (skipPacked && pack.isPacked)
				{
					continue;
				}
				if (pack.values[index] == null)
				{
					continue;
				}
				int itemIndex = (int)pack.values[index];
				if (itemIndex >= items.Count)
				{
					continue;
				}
				object value = ((SharedState)items[itemIndex]).Payload;
				if (value == null)
				{
					continue;
				}
				AddValue(result, value, mode, ref count, ref hasInvalid);
			}
			return result;
		}
		for (int i = 0; i < packs.Count; i++)
		{
			ArgumentPack pack = (ArgumentPack)packs[i];
			object value = pack.values[index];
			if (value == null)
			{
				continue;
			}
			AddValue(result, value, mode, ref count, ref hasInvalid);
		}
		return result;
	}

	/// <summary>
	/// CountAll counts every value and CountNumbers counts only int or double. Other modes add int,
	/// double or DateTime as a double (int 3 becomes 3.0) and set hasInvalid for any other type.
	/// </summary>
	private static void AddValue(ArrayList result, object value, ErrorCode2 mode, ref int count, ref bool hasInvalid)
	{
		if (mode == ErrorCode2.CountAll)
		{
			count++;
			return;
		}
		if (mode == ErrorCode2.CountNumbers)
		{
			if (value is int || value is double)
			{
				count++;
			}
			return;
		}
		if (value is int)
		{
			result.Add((double)(int)value);
			count++;
		}
		else if (value is double)
		{
			result.Add(value);
			count++;
		}
		else if (value is DateTime)
		{
			result.Add(DateConverter.asia((DateTime)value, false));
			count++;
		}
		else
		{
			hasInvalid = true;
		}
	}
}
