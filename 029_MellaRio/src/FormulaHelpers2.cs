/*
 * Helpers that turn cell value lists to and from formula-style text. FillCellValues wraps each raw
 * value in a CellValue2 and tags it as a number, string or BoolErr record. SplitIntoGroups builds
 * on it: it splits each entry on newlines into parallel lists, one per group. JoinValues and
 * SplitQuoted convert between an ArrayList and a brace-wrapped, comma-separated list. FindCell and
 * MatchesFormulaTokens inspect sheet blocks and parsed formula data.
 */
using System.Collections;
using System.Globalization;
using System.Text;

internal class FormulaHelpers2
{
	internal static bool MatchesFormulaTokens(FormulaBase acceptedFormula, WorkbookContext rangeData)
	{
		if (acceptedFormula.Data != null)
		{
			// When the dispatcher resolves the formula data to an array, the answer comes from
			// comparing that array's entries alone, and the token scan below is not reached.
			int[] array = FormulaReaderDispatcher.DispatchArray(rangeData, acceptedFormula.Data, -1, true, 0, 0);
			if (array != null)
			{
				if (array[1] == array[3])
				{
					return false;
				}
				if (array[2] == array[4])
				{
					return false;
				}
				return true;
			}
		}
		// Otherwise the result is true only if some string token contains a newline.
		if (acceptedFormula.Tokens == null)
		{
			return false;
		}
		foreach (object obj in acceptedFormula.Tokens)
		{
			if (obj == null || !(obj is string))
			{
				continue;
			}
			string textValue = (string)obj;
			if (textValue.IndexOf('\n') != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every input value yields exactly one CellValue2 in whoseArrayList, in input order; a null
	/// source list adds nothing.
	/// </summary>
	internal static void FillCellValues(ArrayList stringArrayList, ArrayList whoseArrayList, bool isTop)
	{
		if (stringArrayList == null)
		{
			return;
		}
		foreach (object obj in stringArrayList)
		{
			CellValue2 cellValue = new CellValue2(obj, 0, null);
			whoseArrayList.Add(cellValue);
			if (obj is double || obj is int)
			{
				cellValue.ValueKind = ValueKind8.NumberRecord;
				continue;
			}
			string text = (string)obj;
			if (CodeConverter.IsValidIdentifier(text))
			{
				cellValue.ValueKind = ValueKind8.BoolErrRecord;
				// With isTop set, identifier text gets the value 0.0, and numeric text is parsed
				// with the invariant culture, so "1.5" becomes the number 1.5.
				if (isTop)
				{
					cellValue.Value = 0.0;
				}
			}
			else if (isTop && SpreadsheetUtilities.IsValidNumericText(text))
			{
				cellValue.Value = double.Parse(text, CultureInfo.InvariantCulture);
				cellValue.ValueKind = ValueKind8.NumberRecord;
			}
			else
			{
				cellValue.ValueKind = ValueKind8.StringRecord;
			}
		}
	}

	/// <summary>
	/// Only the row selects the block, so the result depends on iRow alone; a missing block or one
	/// without a selection gives null.
	/// </summary>
	internal static CellFormat7 FindCell(Allocator sheet, int iRow, int jCol)
	{
		int num = sheet.Cells().FindBlockIndex(iRow);
		if (num == -1)
		{
			return null;
		}
		Track track = sheet.Cells().GetBlock(num);
		if (!track.HasSelection())
		{
			return null;
		}
		return track.GetSelectionEvent();
	}

	internal static string JoinValues(ArrayList objArray)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('{');
		for (int i = 0; i < objArray.Count; i++)
		{
			object obj = objArray[i];
			if (obj is double)
			{
				double num = (double)obj;
				// Whole-number doubles print without a fraction, so the list 1.0, 2.5, "x" yields
				// "{1,2.5,x}".
				if (num != (int)num)
				{
					stringBuilder.Append(num.ToString("", CultureInfo.InvariantCulture));
				}
				else
				{
					stringBuilder.Append((int)num);
				}
			}
			else
			{
				stringBuilder.Append((string)obj);
			}
			stringBuilder.Append(',');
		}
		// Cutting the final character removes the trailing comma before the closing brace is
		// added.
		return stringBuilder.ToString(0, stringBuilder.Length - 1) + "}";
	}

	/// <summary>
	/// Splits on commas outside single quotes, keeping the quotes, so "a,'b,c',d" yields "a",
	/// "'b,c'" and "d".
	/// </summary>
	internal static string[] SplitQuoted(string wValue)
	{
		ArrayList arrayList = new ArrayList();
		char[] array = wValue.ToCharArray();
		bool flag = false;
		int num = 0;
		for (int i = 0; i < array.Length; i++)
		{
			char c = array[i];
			if (c == '\'')
			{
				flag = !flag;
			}
			if (!flag && c == ',')
			{
				arrayList.Add(new string(array, num, i - num));
				num = i + 1;
			}
		}
		// Without any separating comma, the whole input comes back unchanged as a single element.
		if (arrayList.Count == 0)
		{
			return new string[1] { wValue };
		}
		arrayList.Add(new string(array, num, array.Length - num));
		string[] result = new string[arrayList.Count];
		for (int j = 0; j < arrayList.Count; j++)
		{
			result[j] = (string)arrayList[j];
		}
		return result;
	}

	/// <summary>
	/// columns is set to the largest number of newline pieces in any entry; null entries do not
	/// count.
	/// </summary>
	internal static ArrayList SplitIntoGroups(ArrayList ExcelArray, bool isKeepObj, bool isRemoveColumn, ref int columns)
	{
		columns = 1;
		string[][] array = new string[ExcelArray.Count][];
		for (int i = 0; i < ExcelArray.Count; i++)
		{
			if (ExcelArray[i] == null)
			{
				continue;
			}
			string text = ExcelArray[i].ToString();
			array[i] = TextHelpers.SplitRespectingQuotes(text, '\n');
			if (array[i] != null && columns < array[i].Length)
			{
				columns = array[i].Length;
			}
		}
		// When no entry splits, the result is one flat list of CellValue2 values rather than a
		// list of groups.
		if (columns == 1)
		{
			ArrayList obj = new ArrayList();
			FillCellValues(ExcelArray, obj, true);
			return obj;
		}
		ArrayList arrayList = new ArrayList();
		for (int j = 0; j < columns; j++)
		{
			arrayList.Add(new ArrayList());
		}
		for (int k = 0; k < array.Length; k++)
		{
			// A null entry still adds an empty value to every group, which keeps all groups the
			// same length.
			if (array[k] == null)
			{
				for (int l = 0; l < columns; l++)
				{
					((ArrayList)arrayList[l]).Add(new CellValue2(null, 0, null));
				}
				continue;
			}
			// Pieces are stored in reverse order: with two groups, "a\nb" puts "a" in group 1 and
			// "b" in group 0, while a single piece "c" leaves group 0 empty.
			for (int group = columns - 1; group >= 0; group--)
			{
				int index = columns - 1 - group;
				if (index >= array[k].Length)
				{
					((ArrayList)arrayList[group]).Add(new CellValue2(null, 0, null));
					continue;
				}
				string value = array[k][index];
				CellValue2 cellValue = new CellValue2(value, 0, null);
				((ArrayList)arrayList[group]).Add(cellValue);
				if (value == null)
				{
					continue;
				}
				if (CodeConverter.IsValidIdentifier(value))
				{
					cellValue.ValueKind = ValueKind8.BoolErrRecord;
				}
				else
				{
					cellValue.ValueKind = ValueKind8.StringRecord;
				}
			}
		}
		return arrayList;
	}
}
