using System;
using System.Text;

internal partial class FormulaDecoder
{
	// One field set: FormulaDecoder.ParseFormulaAt.cs's output/workbook/endPosition/position/isEnabled; this half's
	// names for them are forwarded in a FormulaDecoder partial among the written files.
#if FORMULADECODER_WORKBOOKCONTEXT_FIELDS
	private StringBuilder formulaBuilder;

	private WorkbookContext nameTable;

	private int position;

	private int limit;

	internal bool Enabled = true;
#endif

	internal FormulaDecoder(WorkbookContext context)
	{
		formulaBuilder = new StringBuilder();
		nameTable = context;
	}

	private void AppendPoolString(byte[] data, int offset)
	{
		// The stored index is one-based, so subtracting one gives the zero-based lookup position;
		// a stored zero yields -1.
		int index = BitConverter.ToUInt16(data, offset) - 1;
		formulaBuilder.Append(nameTable.rft().ouq(index).Text());
	}

	/// <summary>
	/// Passes -1 in the second argument.
	/// </summary>
	internal string ReadString(int kind, byte[] data, int offset, int length, bool isShared)
	{
		return ParseFormulaAt(kind, -1, data, offset, length, isShared);
	}
}
