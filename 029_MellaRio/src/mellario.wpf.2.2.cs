using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaCodec
{
	internal const byte KindOne = 1;

	internal const byte KindTwo = 2;

	private Workbook2 workbook;

	private FormulaEvaluator6 evaluator;

	private FormulaParser4 parser;

	private RecordReader recordReader;

	private ExtendedFormulaParser extendedParser;

	internal FormulaEvaluator6 Evaluator
	{
		get
		{
			return evaluator;
		}
	}

	internal static byte[] ExtractRange(Workbook2 source, Workbook2 target, byte[] data, int offset, int rowShift, int columnShift)
	{
		if (data == null)
		{
			return null;
		}
		byte[] array = null;
		if (source.rdq().aczj() == target.rdq().aczj())
		{
			array = new byte[data.Length];
			Array.Copy(data, 0, array, 0, data.Length);
			return array;
		}
		switch (source.rdq().aczj())
		{
		case ChangeState.Legacy:
			if (target.rdq().aczj() == ChangeState.Pending)
			{
				array = RecordCodec.WriteSizedBlock(data, offset, rowShift, columnShift, false);
			}
			break;
		case ChangeState.Pending:
			if (target.rdq().aczj() == ChangeState.Legacy)
			{
				array = TableEncoder.Transform(data, offset);
			}
			break;
		}
		return array;
	}

	internal FormulaCodec(Workbook2 workbook)
	{
		this.workbook = workbook;
		parser = new FormulaParser4(this.workbook);
		evaluator = new FormulaEvaluator6(this.workbook);
		recordReader = new RecordReader(this.workbook);
		extendedParser = new ExtendedFormulaParser(this.workbook);
	}

	internal byte[] EncodeFormula(string formula, out string name, Cell3 cell)
	{
		FormulaNode2 node = null;
		if (formula[0] == '=')
		{
			node = ParseFormula(formula);
			if (node.pdk() == NodeKind.Name)
			{
				node.pdg(NodeKind.ExternalName);
				name = node.pdg();
				byte[] array = evaluator.ajpy(node, workbook, cell, 0, 0, 0, ValueKind.Custom, ParseOptions.Cell, false);
				byte[] array2 = new byte[array.Length + 5];
				array2[0] = 57;
				Array.Copy(array, 2, array2, 7, array.Length - 2);
				return array2;
			}
		}
		throw new RecordException(ErrorCode.InvalidFormula, RecordTableEnumerator.b("", 15));
	}

	internal bool IsArrayFormula
	{
		get
		{
			return evaluator.ajpy();
		}
	}

	internal byte[] CompileFormula(string formula, int row, int column, ParseOptions options, ValueKind valueKind, bool isShared, bool validate)
	{
		FormulaNode2 node = null;
		try
		{
			node = ParseFormula(formula);
			return evaluator.ajpy(node, workbook, null, row, column, isShared ? 1 : 0, valueKind, options, validate);
		}
		catch (Exception ex)
		{
			throw new RecordException(ErrorCode.InvalidFormula, ex.Message + RecordTableEnumerator.b("", 4) + formula + RecordTableEnumerator.b("", 4));
		}
	}

	internal static string NormalizeFormulaText(string formula)
	{
		const string operators = " %&()*+,-/:<=>^";
		StringBuilder stringBuilder = new StringBuilder(formula.Length);
		bool inQuotedName = false;
		bool inString = false;
		for (int i = 1; i < formula.Length; i++)
		{
			char c = formula[i];
			switch (c)
			{
			case '\n':
			case '\r':
				if (inQuotedName || inString)
				{
					stringBuilder.Append(c);
				}
				break;
			case ' ':
				if (inQuotedName || inString)
				{
					stringBuilder.Append(c);
				}
				else if (i != formula.Length - 1 && operators.IndexOf(formula[i - 1]) < 0 && operators.IndexOf(formula[i + 1]) < 0)
				{
					stringBuilder.Append(' ');
				}
				break;
			case '\'':
				if (!inString)
				{
					inQuotedName = !inQuotedName;
				}
				stringBuilder.Append('\'');
				break;
			case '"':
				if (!inString)
				{
					inString = true;
					stringBuilder.Append('"');
				}
				else if (i < formula.Length - 1 && formula[i + 1] == '"')
				{
					stringBuilder.Append('"');
					i++;
					stringBuilder.Append('"');
				}
				else
				{
					inString = false;
					stringBuilder.Append('"');
				}
				break;
			default:
				stringBuilder.Append(c);
				break;
			}
		}
		return stringBuilder.ToString();
	}

#if MELLARIO_PICTUREDATA_UNUSED // the PictureData/ResourceEntry cell-formula payload rendering: called by no file, reached by no built path
	internal void WriteFormulaValue(Cell3 cell, string formula, byte kind, bool keepName)
	{
		int start = 1;
		if (formula[0] != '=')
		{
			start = 0;
		}
		try
		{
			FormulaNode2 node = parser.ParseFormula(formula, start);
			byte[] data = evaluator.ajpy(node, workbook, cell, cell.GetRow(), cell.GetColumn(), kind, ValueKind.Custom, ParseOptions.Cell, true);
			ResourceEntry entry = new ResourceEntry(formula, data, null);
			if (!keepName)
			{
				entry.Name = null;
			}
			cell.AssignPayload(entry);
		}
		catch (Exception ex)
		{
			ResourceEntry failedEntry = new ResourceEntry(formula, (byte[])null, null);
			cell.AssignValue(failedEntry);
			throw new RecordException(ErrorCode.InvalidFormula, string.Concat(RecordTableEnumerator.b("", 15), cell.Address, RecordTableEnumerator.b("", 15), ex.Message, RecordTableEnumerator.b("", 15), cell.GetText(), RecordTableEnumerator.b("", 15)));
		}
	}
#endif

	internal byte[] CompileCellFormula(Cell3 cell, string formula, byte kind)
	{
		if (formula[0] == '=')
		{
			try
			{
				FormulaNode2 node = ParseFormula(formula);
				return evaluator.ajpy(node, workbook, cell, cell.GetRow(), cell.GetColumn(), kind, ValueKind.Custom, ParseOptions.Cell, true);
			}
			catch (Exception ex)
			{
				throw new RecordException(ErrorCode.InvalidFormula, string.Concat(RecordTableEnumerator.b("", 8), cell.Address, RecordTableEnumerator.b("", 8), ex.Message, RecordTableEnumerator.b("", 8), cell.GetText(), RecordTableEnumerator.b("", 8)));
			}
		}
		throw new RecordException(ErrorCode.InvalidFormula, RecordTableEnumerator.b("", 8) + cell.GetText() + RecordTableEnumerator.b("", 8));
	}

#if MELLARIO_PICTUREDATA_UNUSED // the PictureData/ResourceEntry cell-formula payload rendering: called by no file, reached by no built path
	internal void SetArrayFormula(Cell3 cell, string formula, int rowCount, int columnCount)
	{
		if (formula[0] != '=')
		{
			throw new RecordException(ErrorCode.InvalidFormula, RecordTableEnumerator.b("", 11) + formula + RecordTableEnumerator.b("", 11));
		}
		FormulaNode2 node = ParseFormula(formula);
		byte[] array = evaluator.ajpy(node, workbook, cell, 0, 0, 0, ValueKind.Custom, ParseOptions.ArrayFormula, true);
		PictureData content = new PictureData(new CellRange7
		{
			StartRow = cell.GetRow(),
			EndRow = cell.GetColumn(),
			StartColumn = cell.GetRow() + rowCount - 1,
			EndColumn = cell.GetColumn() + columnCount - 1
		}, true, array);
		array = evaluator.ajpy(KindOne, cell.GetRow(), cell.GetColumn());
		ResourceEntry entry = new ResourceEntry(formula, array, null);
		entry.Content = content;
		cell.AssignPayload(entry);
	}
#endif

	internal FormulaNode2 ParseFormula(string formula)
	{
		int start = 1;
		if (formula[0] != '=')
		{
			start = 0;
		}
		return parser.ParseFormula(formula, start);
	}

#if MELLARIO_PICTUREDATA_UNUSED // the PictureData/ResourceEntry cell-formula payload rendering: called by no file, reached by no built path
	internal void SetSharedFormula(Cell3 cell, string formula, int rowCount, int columnCount)
	{
		if (formula[0] != '=')
		{
			throw new RecordException(ErrorCode.InvalidFormula, RecordTableEnumerator.b("", 14) + formula + RecordTableEnumerator.b("", 14));
		}
		try
		{
			FormulaNode2 node = ParseFormula(formula);
			byte[] array = evaluator.ajpy(node, workbook, cell, cell.GetRow(), cell.GetColumn(), 1, ValueKind.Custom, ParseOptions.Cell, true);
			PictureData content = new PictureData(new CellRange7
			{
				StartRow = cell.GetRow(),
				EndRow = cell.GetColumn(),
				StartColumn = cell.GetRow() + rowCount - 1,
				EndColumn = cell.GetColumn() + columnCount - 1
			}, false, array);
			array = evaluator.ajpy(KindOne, cell.GetRow(), cell.GetColumn());
			ResourceEntry entry = new ResourceEntry(formula, array, null);
			entry.Content = content;
			cell.AssignPayload(entry);
		}
		catch (Exception ex)
		{
			throw new RecordException(ErrorCode.InvalidFormula, string.Concat(RecordTableEnumerator.b("", 14), cell.Address, RecordTableEnumerator.b("", 14), ex.Message, RecordTableEnumerator.b("", 14), formula, RecordTableEnumerator.b("", 14)));
		}
	}
#endif

	internal FormulaNode2 ParseReferenceFormula(NameRecord nameRecord, Cell3 cell)
	{
		if (nameRecord.xtx() != null)
		{
			return LoadFormulaRecord(cell, nameRecord.xtx(), -1);
		}
		FormulaNode2 node = ParseFormula(nameRecord.xun());
		evaluator.ajpy(node, workbook, null, 0, 0, 0, ValueKind.Custom, ParseOptions.DefinedName, true);
		return node;
	}

	internal FormulaNode2 ParseCellFormula(Cell3 cell)
	{
		if (cell.GetData() != null)
		{
			return LoadFormulaRecord(cell, null, -1);
		}
		throw new RecordException(ErrorCode.InvalidFormula, string.Concat(RecordTableEnumerator.b("", 3), cell.Address, RecordTableEnumerator.b("", 3), cell.GetText(), RecordTableEnumerator.b("", 3)));
	}

	internal FormulaNode2 LoadFormulaRecord(Cell3 cell, byte[] data, int offset)
	{
		if (workbook.rdq().aczl())
		{
			return extendedParser.vdl(cell, data, offset);
		}
		return recordReader.ReadRecord(cell, data, offset);
	}

	internal bool HasExtendedStorage
	{
		get
		{
			if (workbook.rdq().aczl())
			{
				return extendedParser.vdk;
			}
			return recordReader.stopRequested;
		}
	}

	internal bool MatchesCellToken(byte token, byte[] data)
	{
		if (workbook.rdq().aczl())
		{
			int recordType = BitConverter.ToInt32(data, 0);
			if (recordType != 7)
			{
				return false;
			}
			return data[4] == token;
		}
		if (data[0] != 5)
		{
			return false;
		}
		return data[2] == token;
	}

	internal void ReadDimensions(byte[] data, out int row, out int column)
	{
		if (workbook.rdq().aczl())
		{
			row = BitConverter.ToInt32(data, 5);
			column = BitHelper.amcp(data, 9);
		}
		else
		{
			row = BitConverter.ToUInt16(data, 3);
			column = data[5];
		}
	}

	internal static void FillArrayRange(object value, Cell3 cell)
	{
		CellRange7 range = cell.Data().aboh();
		SheetDataWriter writer = cell.Workbook2();
		Cell3 target = null;
		if (value == null)
		{
			for (int row = range.StartRow; row <= range.StartColumn; row++)
			{
				for (int column = range.EndRow; column <= range.EndColumn; column++)
				{
					target = writer.GetCellAtWithFlag(row, column, false);
					target.ApplyValue(ErrorValue2.NotAvailable, 2);
				}
			}
			return;
		}
		if (!(value is Array))
		{
			for (int row = range.StartRow; row <= range.StartColumn; row++)
			{
				for (int column = range.EndRow; column <= range.EndColumn; column++)
				{
					target = writer.GetCellAtWithFlag(row, column, false);
					target.ApplyValue(value, 2);
				}
			}
			return;
		}
		Array rows = (Array)value;
		for (int index = 0; index < rows.Length && range.StartRow + index <= range.StartColumn; index++)
		{
			int row = range.StartRow + index;
			object rowValue = rows.GetValue(index);
			if (rowValue == null)
			{
				for (int column = range.EndRow; column <= range.EndColumn; column++)
				{
					target = writer.GetCellAtWithFlag(row, column, false);
					target.ApplyValue(ErrorValue2.NotAvailable, 2);
				}
			}
			else if (rowValue is Array)
			{
				Array values = (Array)rowValue;
				for (int position = 0; position < values.Length && range.EndRow + position <= range.EndColumn; position++)
				{
					target = writer.GetCellAtWithFlag(row, range.EndRow + position, false);
					target.ApplyValue(values.GetValue(position), 2);
				}
				for (int column = range.EndRow + values.Length; column <= range.EndColumn; column++)
				{
					target = writer.GetCellAtWithFlag(row, column, false);
					target.ApplyValue(ErrorValue2.NotAvailable, 2);
				}
			}
		}
		if (rows.Length < range.StartColumn - range.StartRow + 1)
		{
			for (int row = range.StartRow + rows.Length; row <= range.StartColumn; row++)
			{
				for (int column = range.EndRow; column <= range.EndColumn; column++)
				{
					target = writer.GetCellAtWithFlag(row, column, false);
					target.ApplyValue(ErrorValue2.NotAvailable, 2);
				}
			}
		}
	}
}
