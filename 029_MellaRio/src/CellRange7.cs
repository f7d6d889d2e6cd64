/*
 * Holds the row and column bounds of a cell range. Ranges are ordered by rows only. ToString joins
 * both bound pairs as formatted by DateConverter.asia, then the four raw numbers, with separators
 * from RecordTableEnumerator.b. Parse is the reverse route, filling rows from its first string and
 * columns from its second, both through DateConverter.asia.
 */
using System;
using System.Text;

internal struct CellRange7 : IComparable
{
	/// <summary>
	/// Nothing here requires a start to be at or below its end.
	/// </summary>
	public int StartRow;
	public int StartColumn;
	public int EndRow;
	public int EndColumn;

	/// <summary>
	/// 与<paramref name="obj"/>比较，该实例小于<paramref name="obj"/>返回-1，等于返回0，大于返回1
	/// </summary>
	public int CompareTo(object obj)
	{
		// Unboxing throws InvalidCastException for another type and NullReferenceException for
		// null.
		CellRange7 other = (CellRange7)obj;
		if (this.StartRow > other.StartRow)
		{
			return 1;
		}
		if (this.StartRow < other.StartRow)
		{
			return -1;
		}
		// Columns are not compared, so rows 1–5 in columns A–B and rows 1–5 in columns C–D compare
		// as 0.
		if (this.EndRow > other.EndRow)
		{
			return 1;
		}
		if (this.EndRow < other.EndRow)
		{
			return -1;
		}
		return 0;
	}
	public override string ToString()
	{
		int key = 15;
		StringBuilder sb = new StringBuilder();
		// Every separator uses the same b call with key 15, so all of them are equal.
		sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		sb.Append(DateConverter.asia(this.StartRow, this.EndRow));
		sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		sb.Append(DateConverter.asia(this.StartColumn, this.EndColumn));
		sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		sb.Append(this.StartRow);
		sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		sb.Append(this.EndRow);
		sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		sb.Append(this.StartColumn);
		sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		sb.Append(this.EndColumn);
		sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		return sb.ToString();
	}
	/// <summary>
	/// Copies each field one by one, which gives the same result as a plain struct assignment.
	/// </summary>
	internal static CellRange7 Clone(CellRange7 source)
	{
		return new CellRange7
		{
			StartRow = source.StartRow,
			EndRow = source.EndRow,
			StartColumn = source.StartColumn,
			EndColumn = source.EndColumn
		};
	}
	public static CellRange7 Create(int startRow, int endRow, int startColumn, int endColumn)
	{
		return new CellRange7(){StartRow=startRow, EndRow=endRow, StartColumn=startColumn, EndColumn=endColumn};
	}
	public static CellRange7 Parse(string first, string second)
	{
		CellRange7 cellRange = default(CellRange7);
		int num;
		int num2;
		DateConverter.asia(first, out num, out num2);
		cellRange.StartRow = num;
		cellRange.EndRow = num2;
		// num and num2 are reused, so the row values must already be stored before this call.
		DateConverter.asia(second, out num, out num2);
		cellRange.StartColumn = num;
		cellRange.EndColumn = num2;
		return cellRange;
	}
}
