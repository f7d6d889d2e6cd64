/// <summary>
/// Turns a cell's formula, or a span of formula token bytes, into text. It picks a decoder on every
/// call: FormulaTokenDecoder while the workbook reports a pending state, otherwise FormulaDecoder2.
/// Both decoders are built once from the same workbook context.
/// </summary>
internal class RecordSerializer
{
	private WorkbookContext workbook;

	private FormulaDecoder2 formulaDecoder;

	private FormulaTokenDecoder tokenDecoder;

	internal RecordSerializer(WorkbookContext context)
	{
		workbook = context;
		formulaDecoder = new FormulaDecoder2(context);
		tokenDecoder = new FormulaTokenDecoder(context);
	}

	internal string Serialize(Cell cell)
	{
		if (workbook.GetWorkbook().IsPendingState())
		{
			return tokenDecoder.Format(cell);
		}
		return formulaDecoder.ConvertFormula(cell);
	}

	internal string SerializeRange(int first, byte[] data, int offset, int length, bool option)
	{
		// This is SerializeSpan with the second argument fixed at -1.
		return SerializeSpan(first, -1, data, offset, length, option);
	}

	internal string SerializeSpan(int first, int second, byte[] data, int offset, int length, bool option)
	{
		if (workbook.GetWorkbook().IsPendingState())
		{
			return tokenDecoder.Format(first, second, data, offset, length, option);
		}
		return formulaDecoder.ConvertTokens(first, second, data, offset, length, option);
	}
}
