using System.Text;

/// <summary>
/// Routes formula text generation to FormulaPrinter when the workbook is in the pending state and
/// to FormulaDecoder3 otherwise. The workbook is captured once at construction, and its state is
/// read again on every call.
/// </summary>
internal class EncodingRouter
{
	private FormulaDecoder3 decoder;

	private FormulaPrinter printer;

	private Workbook2 workbook;

	internal void Flush()
	{
		if (workbook.IsPendingState())
		{
			printer.BuildRowIndex();
			return;
		}
		decoder.BuildOffsetMap();
	}

	internal void Reset()
	{
		if (workbook.IsPendingState())
		{
			printer.Release();
			return;
		}
		decoder.ResetState();
	}

	/// <summary>
	/// Builds both implementations up front, so either route can run without further setup.
	/// </summary>
	internal EncodingRouter(WorkbookContext context)
	{
		workbook = context.GetWorkbook();
		decoder = new FormulaDecoder3(workbook);
		printer = new FormulaPrinter(context);
	}

	internal string Encode(Cell cell)
	{
		if (workbook.IsPendingState())
		{
			return printer.FormatFormula(cell);
		}
		return decoder.DecodeRecord(cell);
	}

	internal string EncodeBytes(int value, byte[] data, int offset, int length, bool flag)
	{
		// Passes -1 as the second value, which goes through EncodeSegment unchanged to the active
		// implementation.
		return EncodeSegment(value, -1, data, offset, length, flag);
	}

	internal string EncodeSegment(int value1, int value2, byte[] data, int offset, int length, bool flag)
	{
		if (workbook.IsPendingState())
		{
			return printer.FormatFormula(value1, value2, data, offset, length, flag);
		}
		return decoder.ParseFormula(value1, value2, data, offset, length, flag);
	}

	internal void AppendTo(StringBuilder builder, DocumentNode node, int value1, int value2, bool flag)
	{
		if (workbook.IsPendingState())
		{
			printer.AppendToken(builder, node, value1, value2, flag);
			return;
		}
		decoder.AppendFormula(builder, node, value1, value2, flag);
	}

	/// <summary>
	/// A new formatter is created on each call. Its second argument is true only when the workbook
	/// is not in the pending state.
	/// </summary>
	internal string EncodeWithConverter(CellRecord3 record)
	{
		FormulaFormatter formatter;
		if (!workbook.IsPendingState())
		{
			formatter = new FormulaFormatter();
			return formatter.BuildFormula(record, true);
		}
		formatter = new FormulaFormatter();
		return formatter.BuildFormula(record, false);
	}
}
