/// <summary>
/// Routes each reference-record operation to one of two codecs. When the context's workbook reports
/// BIFF format the call goes to BiffRecordCodec, and otherwise it goes to RecordReferenceCodec. The
/// arguments are passed through unchanged, and the chosen codec's result or out values are returned
/// as they come. The class holds no state, so its static methods can be called in any order.
/// Dispatch alone guards its input, returning false for null data before the workbook is consulted.
/// DispatchNames takes its context from the record's Book instead of a parameter.
/// </summary>
internal class FormulaReaderDispatcher
{
	internal static bool Dispatch(WorkbookContext context, byte[] data, int offset)
	{
		if (data == null)
		{
			return false;
		}
		if (context.GetWorkbook().IsBiffFormat())
		{
			return BiffRecordCodec.IsReferenceRecord(data, offset);
		}
		return RecordReferenceCodec.CheckRecordLength(data, offset);
	}

	internal static int[] DispatchArray(WorkbookContext context, byte[] data, int offset, bool flag, int row, int column)
	{
		if (context.GetWorkbook().IsBiffFormat())
		{
			return BiffRecordCodec.ParseRangeRecord(context, data, offset, flag, row, column);
		}
		return RecordReferenceCodec.ReadRangeRecord(context, data, offset, flag, row, column);
	}

	internal static bool DispatchSource(WorkbookContext context, CellRangeReference reference, byte[] data, int offset)
	{
		if (context.GetWorkbook().IsBiffFormat())
		{
			return BiffRecordCodec.ReadCellRecord(context, reference, data, offset);
		}
		return RecordReferenceCodec.TryReadCellRecord(context, reference, data, offset);
	}

	internal static RangeBounds DispatchParsed(WorkbookContext context, byte[] data, int offset, int row, int column, out bool isValid)
	{
		if (context.GetWorkbook().IsBiffFormat())
		{
			return BiffRecordCodec.ReadAreaRecord(context, data, offset, row, column, out isValid);
		}
		return RecordReferenceCodec.ReadAreaReference(context, data, offset, row, column, out isValid);
	}

	internal static void DispatchNames(CellRecord record, bool flag, out string first, out string second)
	{
		WorkbookContext context = record.Book;
		if (context.GetWorkbook().IsBiffFormat())
		{
			BiffRecordCodec.SplitFormulaParts(record, flag, out first, out second);
			return;
		}
		RecordReferenceCodec.BuildFormulaText(record, flag, out first, out second);
	}

	internal static byte[] DispatchBytes(WorkbookContext context, int index, RangeBounds bounds)
	{
		if (context.GetWorkbook().IsBiffFormat())
		{
			return BiffRecordCodec.BuildAreaRecord(context, index, bounds);
		}
		return RecordReferenceCodec.EncodeAreaReference(context, index, bounds);
	}

	internal static byte[] DispatchText(WorkbookContext context, int index, string text)
	{
		if (context.GetWorkbook().IsBiffFormat())
		{
			return BiffRecordCodec.EncodeSheetReference(context, index, text);
		}
		return RecordReferenceCodec.EncodeStringReference(context, index, text);
	}
}
