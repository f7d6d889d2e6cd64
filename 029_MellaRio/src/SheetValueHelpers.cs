using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal class SheetValueHelpers
{
	internal static bool ContainsMatch(IRecordProperties properties, Workbook2 workbook)
	{
		if (properties.Data() != null)
		{
			int[] array = FormulaReaderDispatcher.DispatchArray(workbook.Sheets(), properties.Data(), -1, true, 0, 0);
			if (array != null)
			{
				return array[1] != array[3] && array[2] != array[4];
			}
		}
		if (properties.GetValues() == null)
		{
			return false;
		}
		IEnumerator enumerator = properties.GetValues().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				if (obj == null || !(obj is string))
				{
					continue;
				}
				string text = (string)obj;
				if (text.IndexOf('\n') != -1)
				{
					return true;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return false;
	}

	internal static void CollectValues(ArrayList values, ArrayList records, bool parseText)
	{
		if (values == null)
		{
			return;
		}
		IEnumerator enumerator = values.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				Fragment item = new Fragment(current, 0, null);
				records.Add(item);
				if (current is double || current is int)
				{
					item.CellType = CellType2.Number;
					continue;
				}
				string text = (string)current;
				if (ErrorConverter.IsErrorValue(text))
				{
					item.CellType = CellType2.Error;
					if (parseText)
					{
						item.NumberValue = 0.0;
					}
				}
				else if (parseText && SpreadsheetUtilities.IsValidNumericText(text))
				{
					item.NumberValue = double.Parse(text, CultureInfo.InvariantCulture);
					item.CellType = CellType2.Number;
				}
				else
				{
					item.CellType = CellType2.String;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

#if MELLARIO_SHEETSHAPE_UNUSED // returns the cell format SheetShape (out, reached by nothing built); its one caller FormulaExpression.CreateAndAddValue is under #if
	internal static SheetShape ResolveAddress(SheetDataWriter writer, int row, int column)
	{
		int index = writer.GetCellStore().FindTrackIndex(row);
		if (index == -1)
		{
			return null;
		}
		Track track = writer.GetCellStore().GetTrack(index);
		if (!track.HasTarget())
		{
			return null;
		}
		return track.ResolveTarget();
	}
#endif

	internal static string FormatArrayLiteral(ArrayList values)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('{');
		for (int i = 0; i < values.Count; i++)
		{
			object obj = values[i];
			if (obj is double)
			{
				double number = (double)obj;
				if (number != (int)number)
				{
					stringBuilder.Append(number.ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					stringBuilder.Append((int)number);
				}
			}
			else
			{
				stringBuilder.Append((string)obj);
			}
			stringBuilder.Append(',');
		}
		return stringBuilder.ToString(0, stringBuilder.Length - 1) + '}';
	}

	internal static string[] SplitCsvLine(string line)
	{
		ArrayList parts = new ArrayList();
		char[] chars = line.ToCharArray();
		bool inQuotes = false;
		int start = 0;
		for (int index = 0; index < chars.Length; index++)
		{
			char c = chars[index];
			if (c == '\'')
			{
				inQuotes = !inQuotes;
			}
			if (!inQuotes && c == ',')
			{
				parts.Add(new string(chars, start, index - start));
				start = index + 1;
			}
		}
		if (parts.Count == 0)
		{
			return new string[1] { line };
		}
		parts.Add(new string(chars, start, chars.Length - start));
		string[] result = new string[parts.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = (string)parts[i];
		}
		return result;
	}

	internal static ArrayList ParseDelimitedGrid(ArrayList values, bool numericMode, bool errorMode, ref int rowCount)
	{
		rowCount = 1;
		string[][] lines = new string[values.Count][];
		for (int index = 0; index < values.Count; index++)
		{
			if (values[index] == null)
			{
				continue;
			}
			string text = values[index].ToString();
			lines[index] = TextHelpers.SplitRespectingQuotes(text, '\n');
			if (lines[index] != null && rowCount < lines[index].Length)
			{
				rowCount = lines[index].Length;
			}
		}
		if (rowCount == 1)
		{
			ArrayList singleRow = new ArrayList();
			CollectValues(values, singleRow, true);
			return singleRow;
		}
		ArrayList rows = new ArrayList();
		for (int row = 0; row < rowCount; row++)
		{
			rows.Add(new ArrayList());
		}
		for (int column = 0; column < lines.Length; column++)
		{
			if (lines[column] == null)
			{
				for (int row = 0; row < rowCount; row++)
				{
					((ArrayList)rows[row]).Add(new Fragment(null, 0, null));
				}
				continue;
			}
			for (int row = rowCount - 1; row >= 0; row--)
			{
				int lineIndex = rowCount - 1 - row;
				if (lineIndex >= lines[column].Length)
				{
					((ArrayList)rows[row]).Add(new Fragment(null, 0, null));
					continue;
				}
				string s = lines[column][lineIndex];
				Fragment item = new Fragment(s, 0, null);
				((ArrayList)rows[row]).Add(item);
				if (s == null)
				{
					continue;
				}
				if (ErrorConverter.IsErrorValue(s))
				{
					item.CellType = CellType2.Error;
				}
				else
				{
					item.CellType = CellType2.String;
				}
			}
		}
		return rows;
	}

	public SheetValueHelpers()
	{
	}
}
