using System;
using System.Collections;
using System.Text;

internal partial class CellTokenMapper
{
	internal static UnderlineStyle ParseOutcome(string value)
	{
		string text = value;

		if (text == null)
		{
			return UnderlineStyle.Single;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
		{
			return UnderlineStyle.Single;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
		{
			return UnderlineStyle.SingleAccounting;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
		{
			return UnderlineStyle.Double;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
		{
			return UnderlineStyle.DoubleAccounting;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
		{
			return UnderlineStyle.None;
		}
		return UnderlineStyle.Single;
	}

	internal static int ReadUInt16(byte[] buffer, int offset)
	{
		short num = (short)ReadLittleEndian(buffer, offset, 2);
		return (num >= 0) ? num : (num & 65535);
	}

	internal static long ReadLittleEndian(byte[] buffer, int offset, int length)
	{
		int num = 0;

		for (int i = offset + length - 1; i >= offset; i--)
		{
			num <<= 8;
			num |= buffer[i] & 255;
		}

		return num;
	}

	internal static void WriteUInt16(byte[] buffer, int offset, short value)
	{
		WriteLittleEndian(buffer, offset, 2, value);
	}

	internal static void WriteLittleEndian(byte[] buffer, int offset, int length, long value)
	{
		for (int i = offset; i < length + offset; i++)
		{
			buffer[i] = (byte)(value & 255L);
			value >>= 8;
		}
	}

	internal static string[] DescribeValue(Cell3 cell)
	{
		string[] result = new string[2];
		object value = cell.Value2();

		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Boolean:
			result[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 352);
			result[0] = (!cell.ResolveBool()) ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 357) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 341);
			return result;
		case TypeCode.Int32:
		case TypeCode.Double:
		case TypeCode.DateTime:
			result[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
			result[0] = ToInvariantString(cell.ConvertToDouble());
			return result;
		case TypeCode.String:
			result[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
			result[0] = (string)value;
			return result;
		default:
			throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 340));
		}
	}

	// called by nothing built; the sheet's selection list juu() and its ExportRecords are held by no built SheetContext/CellRecordList2 (their users are out)
#if MELLARIO_JOINAREASEQUENCE_UNUSED
	internal static string JoinAreaSequence(SheetContext context)
	{
		CellRecordList2 records = context.juu();
		if (records == null)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		}

		StringBuilder stringBuilder = new StringBuilder();
		ArrayList arrayList = records.ExportRecords();
		for (int num = 0; num < arrayList.Count; num++)
		{
			CellRange7 range = (CellRange7)arrayList[num];
			if (num > 0)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 342));
			}
			stringBuilder.Append(FormatAreaCore(range));
		}

		return stringBuilder.ToString();
	}
#endif

	internal static string FormatAreaCore(CellRange7 range)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(DateConverter.asib(range.EndRow)).Append(ToInvariantString(range.StartRow + 1));

		if (range.EndRow != range.EndColumn || range.StartRow != range.StartColumn)
		{
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 232))
				.Append(DateConverter.asib(range.EndColumn))
				.Append(ToInvariantString(range.StartColumn + 1));
		}

		return stringBuilder.ToString();
	}

	internal static string FormatArea(CellRange7 range)
	{
		StringBuilder stringBuilder = new StringBuilder();

		if (range.StartRow == 0 && (range.StartColumn == 65535 || range.StartColumn == 1048575))
		{
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(ToInvariantString(range.EndRow + 1));
			if (range.EndRow != range.EndColumn)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(ToInvariantString(range.EndColumn + 1));
			}
		}
		else if (range.EndRow == 0 && (range.EndColumn == 255 || range.EndColumn == 16383))
		{
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(ToInvariantString(range.StartRow + 1));
			if (range.EndRow != range.EndColumn || range.StartRow != range.StartColumn)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(ToInvariantString(range.StartColumn + 1));
			}
		}
		else
		{
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(ToInvariantString(range.StartRow + 1)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(ToInvariantString(range.EndRow + 1));
			if (range.EndRow != range.EndColumn || range.StartRow != range.StartColumn)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(ToInvariantString(range.StartColumn + 1)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)).Append(ToInvariantString(range.EndColumn + 1));
			}
		}

		return stringBuilder.ToString();
	}

	internal static CellRange7 ParseArea(string text)
	{
		CellRange7 result = default(CellRange7);
		string[] array = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), "").Split(':');
		DateConverter.asia(array[0], out int row, out int column);
		result.StartRow = row;
		result.EndRow = column;
		
		if (array.Length != 1)
		{
			DateConverter.asia(array[1], out int lastRow, out column);
			result.StartColumn = lastRow;
			result.EndColumn = column;
			
			return result;
		}

		result.StartColumn = result.StartRow;
		result.EndColumn = result.EndRow;
		return result;
	}

	internal static string GetOrientationName(FlagKind orientation)
	{
		switch (orientation)
		{
		case FlagKind.Portrait:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 202);
		case FlagKind.Landscape:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 333);
		default:
			throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 340));
		}
	}

	internal static FlagKind ParseOrientationName(string name)
	{
		string text = name;

		if (text != null)
		{
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 189))
			{
				return FlagKind.Portrait;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 189))
			{
				return FlagKind.Landscape;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 333))
			{
				return FlagKind.Landscape;
			}
		}
		throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 340));
	}

	internal static string GetAlignmentName(AlignmentKind alignment)
	{
		switch (alignment)
		{
		case AlignmentKind.Left:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 168);
		case AlignmentKind.Center:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 168);
		case AlignmentKind.Right:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 172);
		default:
			throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 340));
		}
	}

	internal static AlignmentKind ParseAlignmentName(string name)
	{
		string text = name;

		if (text != null)
		{
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 168))
			{
				return AlignmentKind.Left;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 168))
			{
				return AlignmentKind.Center;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 172))
			{
				return AlignmentKind.Right;
			}
		}
		throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 340));
	}

	internal static string GetPositionName(Alignment6 position)
	{
		switch (position)
		{
		case Alignment6.Left:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 151);
		case Alignment6.Right:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 151);
		case Alignment6.Top:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 158);
		case Alignment6.Bottom:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 167);
		default:
			throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 340));
		}
	}

	internal static Alignment6 ParsePositionName(string name)
	{
		string text = name;

		if (text != null)
		{
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 151))
			{
				return Alignment6.Left;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 151))
			{
				return Alignment6.Right;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 158))
			{
				return Alignment6.Top;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 167))
			{
				return Alignment6.Bottom;
			}
		}
		throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 340));
	}

	internal static string GetScopeName(PrintOrder mode)
	{
		switch (mode)
		{
		case PrintOrder.OverThenDown:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 147);
		case PrintOrder.DownThenOver:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 136);
		default:
			throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 340));
		}
	}

	internal static PrintOrder ParseScopeName(string name)
	{
		string text = name.ToLower();

		if (text != null)
		{
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 147))
			{
				return PrintOrder.OverThenDown;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 136))
			{
				return PrintOrder.DownThenOver;
			}
		}
		throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 340));
	}
}
