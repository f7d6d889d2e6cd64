/*
 * Implements several single-argument text and number worksheet functions, plus the evaluator's way
 * of turning a single cell reference or a rectangular range into a value. Each text function
 * resolves its first child node through ResolveValue, returns an empty string or 0.0 when that
 * value is null, and passes an ErrorValue2 result through unchanged. ResolveCellReference picks
 * its result from the name of the reference's parent node, using a lookup table that is built once
 * into the static LookupTables.LookupTable053. It may also record a CacheEntry in EntryMap and
 * EntryList during recalculation.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator7
{
	private object ApplyTextCase(DocumentNode node, Cell cell, bool upperCase)
	{
		DocumentNode argument = (DocumentNode)node.Children()[0];
		object obj = ResolveValue(argument, cell);
		if (obj == null)
		{
			return "";
		}
		if (obj is ErrorValue2)
		{
			return obj;
		}
		// ToUpper and ToLower with no arguments use the current culture. Non-string values such as
		// numbers are converted with ToString first, so the result is always a string.
		if (upperCase)
		{
			return obj.ToString().ToUpper();
		}
		return obj.ToString().ToLower();
	}

	private object ResolveArrayValue(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode)node.Children()[0];
		object obj = ResolveValue(argument, cell);
		if (obj == null)
		{
			return "";
		}
		if (obj is ErrorValue2)
		{
			return obj;
		}
		// For an array argument, each non-null item in the array returned by CopyJaggedArray is
		// replaced in place by its trimmed text, so numbers become strings. Null rows and null
		// items are left as they are.
		if (obj is object[][])
		{
			object[][] rows = JaggedArrayUtil.CopyJaggedArray((object[][])obj);
			for (int i = 0; i < rows.Length; i++)
			{
				object[] row = rows[i];
				if (row == null)
				{
					continue;
				}
				for (int j = 0; j < row.Length; j++)
				{
					object item = row[j];
					if (item != null)
					{
						row[j] = item.ToString().Trim();
					}
				}
			}
			return rows;
		}
		// Any other value is converted to text first, and the conversion can itself yield an
		// error. If it does not, whitespace in the text is collapsed.
		obj = FormulaHelper.ToTextValue(obj);
		if (obj is ErrorValue2)
		{
			return obj;
		}
		return DoubleByteText.CollapseWhitespace((string)obj);
	}

	private object ParseNumberCell(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode)node.Children()[0];
		object obj = ResolveValue(argument, cell);
		// An empty argument counts as zero, booleans are rejected, and values that are not
		// strings, such as numbers, are returned as they are.
		if (obj == null)
		{
			return 0.0;
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return ErrorValue2.Value;
		}
		if (typeCode != TypeCode.String)
		{
			return obj;
		}
		// Replace with a null replacement removes every occurrence of the string from
		// RecordTableEnumerator.b. If nothing is left, or the culture-aware parse still returns a
		// string, the text was not numeric and the result is an error.
		string text = obj.ToString().Replace(RecordTableEnumerator.b("ing\u001afrec𤽛f\u001b~\v\u007fँ⸛嘿⊓峊攍㝖䩱", 7), null);
		if (text == null || text == "")
		{
			return ErrorValue2.Value;
		}
		obj = SpreadsheetUtilities.ParseValueWithCulture(text, true);
		if (obj is string)
		{
			return ErrorValue2.Value;
		}
		return obj;
	}

	private object ParsePercentage(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode)node.Children()[0];
		object obj = ResolveValue(argument, cell);
		if (obj == null)
		{
			return 0.0;
		}
		// The optional second and third arguments give the decimal and group separators, and only
		// their first character is used. A missing, null or empty argument falls back to the
		// current culture's separator.
		object separator = null;
		string text2 = string.Empty;
		if (node.Children().Count >= 2)
		{
			separator = ResolveValue((DocumentNode)node.Children()[1], cell);
			if (separator != null)
			{
				text2 = separator.ToString();
				if (text2.Length > 1)
				{
					char c = text2[0];
					text2 = c.ToString();
				}
			}
		}
		if (string.IsNullOrEmpty(text2))
		{
			char decimalSeparator = CultureHelper.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
			text2 = decimalSeparator.ToString();
		}
		separator = null;
		string text = string.Empty;
		if (node.Children().Count >= 3)
		{
			separator = ResolveValue((DocumentNode)node.Children()[2], cell);
			if (separator != null)
			{
				text = separator.ToString();
				if (text.Length > 1)
				{
					char c2 = text[0];
					text = c2.ToString();
				}
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			char groupSeparator = CultureHelper.GetCurrentCulture().NumberFormat.NumberGroupSeparator[0];
			text = groupSeparator.ToString();
		}
		// Boolean, Char, Byte, DateTime and object values are errors. Other numeric types are
		// returned unchanged, and only strings are parsed further.
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Empty:
		case TypeCode.Object:
		case TypeCode.DBNull:
		case TypeCode.Boolean:
		case TypeCode.Char:
		case TypeCode.Byte:
		case TypeCode.DateTime:
			return ErrorValue2.Value;
		case TypeCode.String:
			break;
		default:
			return obj;
		}
		string text3 = obj.ToString().Replace(RecordTableEnumerator.b("ing\u001afrec𤽛f\u001b~\v\u007fँ⸛嘿⊓峊攍㝖䩱", 2), null);
		// Unlike ParseNumberCell, text that is empty after the removal gives 0.0 rather than an
		// error.
		if (text3 == null || text3 == "")
		{
			return 0.0;
		}
		// With '.' as the decimal separator and ',' as the group separator, "1.2.3" fails here
		// because it has two decimal separators. "1.234,5" fails on the next check because the
		// decimal separator comes before the last group separator. "1,234.5" passes, and the group
		// separators are then stripped.
		if (text3.IndexOf(text2) != text3.LastIndexOf(text2))
		{
			return ErrorValue2.Value;
		}
		int decimalIndex = text3.IndexOf(text2);
		if (decimalIndex >= 0 && decimalIndex < text3.LastIndexOf(text))
		{
			return ErrorValue2.Value;
		}
		text3 = text3.Replace(text, "");
		int num = 0;
		// From the first occurrence of the trailing marker to the end of the text, every character
		// must be '%'. num counts those characters, and a parsed double is divided by 100^num. For
		// example, with num 2 and a parsed value of 50, the result is 50 / 100^2 = 0.005.
		if (text3.EndsWith(RecordTableEnumerator.b("睡𡌧", 2)))
		{
			int num2 = text3.IndexOf(RecordTableEnumerator.b("睡𡌧", 2));
			for (int i = num2; i < text3.Length; i++)
			{
				if (text3[i] != '%')
				{
					return ErrorValue2.Value;
				}
			}
			num = text3.Length - num2;
			text3 = text3.Replace(RecordTableEnumerator.b("睡𡌧", 2), "");
		}
		object obj2 = SpreadsheetUtilities.ParseValueWithCulture(text3, true);
		if (obj2 is string)
		{
			return ErrorValue2.Value;
		}
		if (obj2 is double && num > 0)
		{
			return (double)obj2 / Math.Pow(100.0, num);
		}
		return obj2;
	}

	private object ResolveCellReference(DocumentNode node, Worksheet2 sheet, Cell cell, int row, int column)
	{
		Cell target;
		// The parent's name selects a case through the lazily built table. Names that are not in
		// the table, and references without a parent, go to the plain lookup at the end.
		if (node != null && node.Parent() != null)
		{
			string name = node.Parent().Name();
			if (name != null)
			{
				if (LookupTables.LookupTable053 == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(13);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 0);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 1);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 2);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 3);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 4);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 5);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 6);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 7);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 8);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 9);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 10);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 11);
					table.Add(RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18), 12);
					LookupTables.LookupTable053 = table;
				}
				int kind;
				if (LookupTables.LookupTable053.TryGetValue(name, out kind))
				{
					switch (kind)
					{
					// The result depends on where the reference sits. As the parent's second
					// child, it yields a single-cell CellAnchor whose first and last row and
					// column are all equal. In any other position, it reads the cell and returns
					// null for an empty one.
					case 0:
					{
						if (node.Parent().Children()[1] == node)
						{
							CellAnchor anchor = default(CellAnchor);
							anchor.Range.FirstX = row;
							anchor.Range.LastX = row;
							anchor.Range.FirstY = column;
							anchor.Range.LastY = column;
							anchor.SheetIndex = sheet.RowCount();
							return anchor;
						}
						target = sheet.Context().GetCell(row, column, false);
						Forward(cell, target);
						if (target.ValueKind2() == FillMode3.Empty)
						{
							return null;
						}
						return GetCellValue(target);
					}
					case 1:
						// Row and column arguments are zero-based, so the one-based position is
						// returned, for example column 0 gives 1.0.
						return (double)(column + 1);
					case 2:
					case 3:
						return 1.0;
					case 4:
						target = sheet.Context().GetCell(row, column, false);
						Forward(cell, target);
						return GetCellValue(target);
					case 5:
					case 6:
					{
						// A null value gives 0.0. When the name equals the string being compared
						// here, any other value gives 1.0. For the remaining names, only a double
						// gives 1.0.
						target = sheet.Context().GetCell(row, column, false);
						Forward(cell, target);
						object result = GetCellValue(target);
						if (result == null)
						{
							return 0.0;
						}
						if (name == RecordTableEnumerator.b("慧ビⳳ劯䬰㨲䧸ࡲ尶㤽㣳䩳㐲仰塃楺訥槑ᵳ❺欉㐧苴⺶셡⒣", 18))
						{
							return 1.0;
						}
						if (Type.GetTypeCode(result.GetType()) != TypeCode.Double)
						{
							return 0.0;
						}
						return 1.0;
					}
					case 7:
					{
						// An anchor is returned only when the reference is not the parent's first
						// child and the grandparent has the name being compared here. Otherwise
						// GetCell is called without the false flag, and a null cell yields null.
						if (node.Parent().Parent() != null && node.Parent().Children()[0] != (object)node && node.Parent().Parent().Name() == RecordTableEnumerator.b("獥ᑕ湒", 18))
						{
							CellAnchor anchor = default(CellAnchor);
							anchor.Range.FirstX = row;
							anchor.Range.LastX = row;
							anchor.Range.FirstY = column;
							anchor.Range.LastY = column;
							anchor.SheetIndex = sheet.RowCount();
							anchor.BookIndex = Context.Sheets().rgu();
							anchor.Sheet = sheet;
							return anchor;
						}
						target = sheet.Context().GetCell(row, column);
						if (target == null)
						{
							return null;
						}
						Forward(cell, target);
						return GetCellValue(target);
					}
					case 8:
						return (double)(row + 1);
					case 9:
						target = sheet.Context().GetCell(row, column, false);
						Forward(cell, target);
						if (target.ValueKind2() == FillMode3.Empty)
						{
							return null;
						}
						return GetCellValue(target);
					case 10:
					case 11:
					{
						CellAnchor anchor = default(CellAnchor);
						anchor.Range.FirstX = row;
						anchor.Range.LastX = row;
						anchor.Range.FirstY = column;
						anchor.Range.LastY = column;
						anchor.SheetIndex = sheet.RowCount();
						anchor.BookIndex = Context.Sheets().rgu();
						anchor.Sheet = sheet;
						return anchor;
					}
					case 12:
					{
						if (node.Parent().Children()[1] == node)
						{
							CellAnchor anchor = default(CellAnchor);
							anchor.Range.FirstX = row;
							anchor.Range.LastX = row;
							anchor.Range.FirstY = column;
							anchor.Range.LastY = column;
							anchor.SheetIndex = sheet.RowCount();
							anchor.BookIndex = Context.Sheets().rgu();
							anchor.Sheet = sheet;
							return anchor;
						}
						target = sheet.Context().GetCell(row, column, false);
						Forward(cell, target);
						if (target.ValueKind2() == FillMode3.Empty)
						{
							return null;
						}
						return GetCellValue(target);
					}
					}
				}
			}
		}
		// Forward is called with the calling cell and the target before the value is read,
		// matching each case above.
		target = sheet.Context().GetCell(row, column, false);
		Forward(cell, target);
		if (target.ValueKind2() == FillMode3.Empty)
		{
			return null;
		}
		object value = GetCellValue(target);
		// The entry key joins the sheet name, the separator string and the cell address. Setting
		// cell.Locked to true stops a second entry for the same cell while it stays locked.
		// version takes the entry count at the moment the entry is added.
		if (IsRecalculating && target.IsRecord() && target.Locked && cell != null && !cell.Locked)
		{
			string key = string.Concat(cell.Context().Worksheet().SheetName(), RecordTableEnumerator.b("照珗七\u0006䨎ኁ䏖", 18), cell.Address());
			CacheEntry entry = new CacheEntry();
			entry.owner = Context.Sheets().rhn().ParseCellFormula(cell);
			entry.count = 1;
			entry.value = cell.ComputedValue();
			entry.dirty = false;
			entry.version = entryMap.Count;
			entry.cell = cell;
			cell.Locked = true;
			EntryMap[key] = entry;
			EntryList.Add(entry);
		}
		return value;
	}

	private object BuildNumericRange(DocumentNode node, Worksheet2 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		// A range from firstRow 2 to lastRow 4 gives 3 rows, each lastColumn - firstColumn + 1
		// wide. Rows with no track are skipped and keep the default 0.0 in every column.
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int num = 0; num <= lastRow - firstRow; num++)
		{
			array[num] = new double[lastColumn - firstColumn + 1];
		}
		for (int num2 = firstRow; num2 <= lastRow; num2++)
		{
			Track track = sheet.Context().aecs().EnsureBlock(num2);
			if (track == null)
			{
				continue;
			}
			for (int num3 = firstColumn; num3 <= lastColumn; num3++)
			{
				// Within an existing row, the first missing cell, null value, error or unsupported
				// type ends the whole call with an error. DateTime values are stored as serial
				// numbers, using the document's 1904 setting.
				Cell target = track.FindEventAtOrAfter(num3);
				if (target == null)
				{
					return ErrorValue2.Value;
				}
				object obj = GetCellValue(target);
				if (obj == null)
				{
					return ErrorValue2.Value;
				}
				if (obj is ErrorValue2)
				{
					return obj;
				}
				switch (Type.GetTypeCode(obj.GetType()))
				{
				case TypeCode.Double:
					array[num2 - firstRow][num3 - firstColumn] = (double)obj;
					break;
				case TypeCode.DateTime:
					array[num2 - firstRow][num3 - firstColumn] = FormatDetector.ToSerialDate((DateTime)obj, Context.Document().IsDate1904());
					break;
				default:
					return ErrorValue2.Value;
				}
			}
		}
		return array;
	}
}
