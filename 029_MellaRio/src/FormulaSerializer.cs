/*
 * Turns formula text into the workbook's binary formula form, turns stored formulas back into
 * parse nodes, and writes compiled formulas into cells, including array and shared formulas. Every
 * path parses with one FormulaParser and serializes with one FormulaEvaluator5, and both are bound
 * to the workbook given to the constructor. Where the byte layout depends on the file format, the
 * code branches on FileFormat.IsExtended. It then either hands the work to SharedFormulaWriter or
 * PlainFormulaWriter, or reads fixed byte offsets. Several entry points rethrow any failure as
 * FormulaException3 with InvalidFormula, joining the inner message with the sheet, cell or formula
 * text.
 */
using System;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class FormulaSerializer
{
	#region 变量
	/// <summary>
	/// Result-type codes passed to Serialize; SetArrayFormula passes the literal 1, the same value
	/// as ResultTypeNumber.
	/// </summary>
	internal const byte ResultTypeNumber = 1;
	internal const byte ResultTypeText = 2;

	/// <summary>
	/// Every helper below is created over this same workbook, so they all see one file format.
	/// </summary>
	private Workbook2 m_book;
	private FormulaEvaluator5 m_evaluator;
	private FormulaParser m_parser;
	private PlainFormulaWriter m_plainWriter;
	private SharedFormulaWriter m_sharedWriter;
	#endregion
	#region 属性
	/// <summary>
	/// Gets FormulaEvaluator5.
	/// </summary>
	internal FormulaEvaluator5 Evaluator
	{
		get
		{
			return m_evaluator;
		}
	}
	/// <summary>
	/// Delegates to the evaluator, so it reflects whatever its last work left behind.
	/// </summary>
	internal bool HasResult
	{
		get
		{
			return m_evaluator.HasResult;
		}
	}
	/// <summary>
	/// Reports the flag from the writer that matches the current file format, the same choice
	/// CreateFormula makes.
	/// </summary>
	internal bool IsExtendedFormat
	{
		get
		{
			if (m_book.FileFormat.IsExtended)
			{
				return m_sharedWriter.IsExtended;
			}
			return m_plainWriter.IsExtended;
		}
	}
	#endregion
	#region CONSTRUCTION
	/// <summary>
	/// creates a new FormulaSerializer
	/// </summary>
	internal FormulaSerializer(Workbook2 book)
	{
		m_book = book;
		m_parser = new FormulaParser(m_book);
		m_evaluator = new FormulaEvaluator5(m_book);
		m_plainWriter = new PlainFormulaWriter(m_book);
		m_sharedWriter = new SharedFormulaWriter(m_book);
	}
	#endregion
	#region IMPLEMENT
	/// <summary>
	/// 在两个工作簿的文件格式之间复制公式二进制
	/// </summary>
	internal static byte[] CloneFormulaBytes(Workbook2 source, Workbook2 target, byte[] data, int start, int row, int column)
	{
		if (data == null)
		{
			return null;
		}
		ReferenceKind sourceKind = source.FileFormat.Kind;
		ReferenceKind targetKind = target.FileFormat.Kind;
		if (sourceKind == targetKind)
		{
			byte[] copy = new byte[data.Length];
			Array.Copy(data, 0, copy, 0, data.Length);
			return copy;
		}
		if (sourceKind == ReferenceKind.Legacy && targetKind == ReferenceKind.Extended)
		{
			return ArrayCopier2.Copy(data, start, row, column, false);
		}
		if (sourceKind == ReferenceKind.Extended && targetKind == ReferenceKind.Legacy)
		{
			return SubArrayReader.Read(data, start);
		}
		return null;
	}
	/// <summary>
	/// 转换公式为二进制,用于数据验证
	/// </summary>
	internal byte[] ToFormulaBytes(string formula, out string text, EvaluationContext2 context)
	{
		// The formula must start with '=' and parse to a Formula node; anything else, including
		// other node kinds, reaches the throw at the end.
		int key = 5;
		if (formula[0] == '=')
		{
			SpreadsheetNode node = ParseFormula(formula);
			if (node.NodeKind == NodeKind3.Formula)
			{
				node.NodeKind(NodeKind3.ValidationFormula);
				text = node.Label();
				byte[] bin = m_evaluator.Serialize(node, m_book, context, 0, 0, 0, ValueKind2.Value, ParseFlags.None, false);
				// The serialized bytes lose their first two bytes and are placed from offset 7,
				// after a leading 0x39 and six zero bytes. For a 10-byte bin, the result is 15
				// bytes, and bin[2..9] lands in result[7..14].
				byte[] result = new byte[bin.Length + 5];
				result[0] = 0x39;
				Array.Copy(bin, 2, result, 7, bin.Length - 2);
				return result;
			}
		}
		throw new FormulaException3(ErrorCode.InvalidFormula, CellsColor.b("", key));
	}
	/// <summary>
	/// 转换公式为二进制
	/// </summary>
	internal byte[] Compile(string formula, int column, int row, ParseFlags flags, ValueKind2 valueKind, bool numeric, bool useContext)
	{
		int key = 7;
		byte[] result;
		try
		{
			SpreadsheetNode node = ParseFormula(formula);
			// Serializes with no evaluation context; the bool numeric becomes result type 1 or 0.
			result = m_evaluator.Serialize(node, m_book, null, column, row, numeric ? 1 : 0, valueKind, flags, useContext);
		}
		catch (Exception e)
		{
			// Any exception from parsing or serializing is wrapped, and the formula text is
			// included in the message.
			throw new FormulaException3(ErrorCode.InvalidFormula, e.Message + CellsColor.b("", key) + formula + CellsColor.b("", key));
		}
		return result;
	}
	/// <summary>
	/// 规范公式中的空格、换行和引号
	/// </summary>
	internal static string NormalizeQuotes(string formula)
	{
		StringBuilder builder = new StringBuilder(formula.Length);
		bool inSheetName = false;
		bool inString = false;
		for (int i = 1; i < formula.Length; i++)
		{
			char ch = formula[i];
			switch (ch)
			{
				case '\n':
				case '\r':
					if (inSheetName || inString)
					{
						builder.Append(ch);
					}
					break;
				case ' ':
					if (inSheetName || inString)
					{
						builder.Append(ch);
					}
					else if (i != formula.Length - 1 && !IsOperator(formula[i - 1]) && !IsOperator(formula[i + 1]))
					{
						builder.Append(' ');
					}
					break;
				// An apostrophe toggles sheet-name mode only outside a string literal, so
				// apostrophes inside strings are copied as plain text.
				case '\'':
					if (!inString)
					{
						inSheetName = !inSheetName;
					}
					builder.Append('\'');
					break;
				// Inside a string, a doubled quote is emitted as two quotes with the second one
				// skipped, and the string stays open. A single quote closes it. A quote that ends
				// the input is appended without changing state.
				case '"':
					if (!inString)
					{
						inString = true;
					}
					else if (i < formula.Length - 1)
					{
						if (formula[i + 1] == '"')
						{
							builder.Append('"');
							i++;
						}
						else
						{
							inString = false;
						}
					}
					builder.Append('"');
					break;
				default:
					builder.Append(ch);
					break;
			}
		}
		return builder.ToString();
	}
	/// <summary>
	/// Space counts as an operator here, so a space next to another space is never kept by
	/// NormalizeQuotes.
	/// </summary>
	private static bool IsOperator(char ch)
	{
		switch (ch)
		{
			case ' ':
			case '%':
			case '&':
			case '(':
			case ')':
			case '*':
			case '+':
			case ',':
			case '-':
			case '/':
			case ':':
			case '<':
			case '=':
			case '>':
			case '^':
				return true;
		}
		return false;
	}
	/// <summary>
	/// 转换公式并写入单元格
	/// </summary>
	internal void WriteFormulaValue(EvaluationContext2 context, string formula, byte resultType, bool keepValue)
	{
		int key = 12;
		// The parser starts after a leading '=' when one is present, so text without '=' is
		// accepted here, unlike in CompileFormulaValue.
		int start = 1;
		if (formula[0] != '=')
		{
			start = 0;
		}
		try
		{
			SpreadsheetNode node = m_parser.Parse(formula, start);
			byte[] bin = m_evaluator.Serialize(node, m_book, context, context.Column, context.Row, resultType, ValueKind2.Value, ParseFlags.None, true);
			FormulaCellRecord record = new FormulaCellRecord(formula, bin, null);
			// With keepValue false, the cached result is cleared so the cell holds only the new
			// formula.
			if (!keepValue)
			{
				record.CachedValue = null;
			}
			context.SetFormula(record);
		}
		catch (Exception e)
		{
			// Before rethrowing, the cell is given a record with the formula text and no binary,
			// so the text is not lost.
			FormulaCellRecord failed = new FormulaCellRecord(formula, null, null);
			context.SetCellValue(failed);
			throw new FormulaException3(ErrorCode.InvalidFormula, string.Concat(new string[]
			{
				CellsColor.b("", key),
				context.SheetName,
				CellsColor.b("", key),
				e.Message,
				CellsColor.b("", key),
				context.CellName,
				CellsColor.b("", key)
			}));
		}
	}
	/// <summary>
	/// 转换单元格公式为二进制
	/// </summary>
	internal byte[] CompileFormulaValue(EvaluationContext2 context, string formula, byte resultType)
	{
		int key = 14;
		if (formula[0] != '=')
		{
			throw new FormulaException3(ErrorCode.InvalidFormula, CellsColor.b("", key) + context.CellName + CellsColor.b("", key));
		}
		byte[] result;
		try
		{
			SpreadsheetNode node = ParseFormula(formula);
			result = m_evaluator.Serialize(node, m_book, context, context.Column, context.Row, resultType, ValueKind2.Value, ParseFlags.None, true);
		}
		catch (Exception e)
		{
			throw new FormulaException3(ErrorCode.InvalidFormula, string.Concat(new string[]
			{
				CellsColor.b("", key),
				context.SheetName,
				CellsColor.b("", key),
				e.Message,
				CellsColor.b("", key),
				context.CellName,
				CellsColor.b("", key)
			}));
		}
		return result;
	}
	/// <summary>
	/// 设置共享公式
	/// </summary>
	internal void SetSharedFormula(EvaluationContext2 context, string formula, int columnCount, int rowCount)
	{
		int key = 3;
		if (formula[0] != '=')
		{
			throw new FormulaException3(ErrorCode.InvalidFormula, CellsColor.b("", key) + formula + CellsColor.b("", key));
		}
		SpreadsheetNode node = ParseFormula(formula);
		// Serialized at position 0,0 with ParseFlags.Shared and outside any try block, so parse
		// errors propagate unwrapped. The range spans columnCount by rowCount cells from the
		// anchor: with an anchor at column 4, row 10, 3 columns and 2 rows give columns 4 to 6 and
		// rows 10 to 11.
		byte[] bin = m_evaluator.Serialize(node, m_book, context, 0, 0, 0, ValueKind2.Value, ParseFlags.Shared, true);
		ArrayFormula arrayFormula = new ArrayFormula(new CellRange5()
		{
			firstColumn = context.Column,
			firstRow = context.Row,
			lastColumn = context.Column + columnCount - 1,
			lastRow = context.Row + rowCount - 1
		}, true, bin);
		// The anchor cell's own binary is replaced by a reference built from the anchor column and
		// row. The full formula lives in the ArrayFormula attached to the record.
		bin = m_evaluator.CreateExpReference((byte)1, context.Column, context.Row);
		FormulaCellRecord record = new FormulaCellRecord(formula, bin, null);
		record.SetArray(arrayFormula);
		context.SetFormula(record);
	}
	/// <summary>
	/// 解析公式字符串,自动跳过开头的等号
	/// </summary>
	internal SpreadsheetNode ParseFormula(string formula)
	{
		int start = 1;
		if (formula[0] != '=')
		{
			start = 0;
		}
		return m_parser.Parse(formula, start);
	}
	/// <summary>
	/// 设置数组公式
	/// </summary>
	internal void SetArrayFormula(EvaluationContext2 context, string formula, int columnCount, int rowCount)
	{
		int key = 0;
		if (formula[0] != '=')
		{
			throw new FormulaException3(ErrorCode.InvalidFormula, CellsColor.b("", key) + formula + CellsColor.b("", key));
		}
		try
		{
			SpreadsheetNode node = ParseFormula(formula);
			// Unlike the shared form, the array formula is serialized relative to its anchor cell,
			// and the ArrayFormula is flagged false.
			byte[] bin = m_evaluator.Serialize(node, m_book, context, context.Column, context.Row, 1, ValueKind2.Value, ParseFlags.None, true);
			ArrayFormula arrayFormula = new ArrayFormula(new CellRange5()
			{
				firstColumn = context.Column,
				firstRow = context.Row,
				lastColumn = context.Column + columnCount - 1,
				lastRow = context.Row + rowCount - 1
			}, false, bin);
			bin = m_evaluator.CreateExpReference((byte)1, context.Column, context.Row);
			FormulaCellRecord record = new FormulaCellRecord(formula, bin, null);
			record.SetArray(arrayFormula);
			context.SetFormula(record);
		}
		catch (Exception e)
		{
			throw new FormulaException3(ErrorCode.InvalidFormula, string.Concat(new string[]
			{
				CellsColor.b("", key),
				context.SheetName,
				CellsColor.b("", key),
				e.Message,
				CellsColor.b("", key),
				formula,
				CellsColor.b("", key)
			}));
		}
	}
	/// <summary>
	/// 解析共享公式
	/// </summary>
	internal SpreadsheetNode ParseSharedFormula(CellFormulaSource source, EvaluationContext2 context)
	{
		// Stored bytes take priority over the text. Otherwise the text is parsed, and Serialize
		// runs with Validate; its bytes are discarded, so the call matters only for what it throws
		// or changes on the node.
		if (source.FormulaBytes != null)
		{
			return CreateFormula(context, source.FormulaBytes, -1);
		}
		SpreadsheetNode node = ParseFormula(source.FormulaText);
		m_evaluator.Serialize(node, m_book, null, 0, 0, 0, ValueKind2.Value, ParseFlags.Validate, true);
		return node;
	}
	/// <summary>
	/// 从单元格读取公式
	/// </summary>
	internal SpreadsheetNode ParseFormulaFromCell(EvaluationContext2 context)
	{
		int key = 17;
		// Passes null data, so the writer builds the node from the context's own formula.
		if (context.Formula != null)
		{
			return CreateFormula(context, null, -1);
		}
		throw new FormulaException3(ErrorCode.InvalidFormula, string.Concat(new string[]
		{
			CellsColor.b("", key),
			context.SheetName,
			CellsColor.b("", key),
			context.CellName,
			CellsColor.b("", key)
		}));
	}
	internal SpreadsheetNode CreateFormula(EvaluationContext2 context, byte[] data, int index)
	{
		if (m_book.FileFormat.IsExtended)
		{
			return m_sharedWriter.CreateNode(context, data, index);
		}
		return m_plainWriter.CreateNode(context, data, index);
	}
	/// <summary>
	/// In the extended layout, the first four bytes read as an Int32 must be 7, and byte 4 is
	/// compared. In the legacy layout, byte 0 must be 5, and byte 2 is compared. Data shorter than
	/// these offsets throws.
	/// </summary>
	internal bool MatchesRecord(byte value, byte[] data)
	{
		if (m_book.FileFormat.IsExtended)
		{
			int recordType = BitConverter.ToInt32(data, 0);
			if (recordType != 7)
			{
				return false;
			}
			return data[4] == value;
		}
		if (data[0] != 5)
		{
			return false;
		}
		return data[2] == value;
	}
	/// <summary>
	/// 读取行号和列号
	/// </summary>
	internal void ReadRowColumn(byte[] data, out int row, out int column)
	{
		if (m_book.FileFormat.IsExtended)
		{
			row = BitConverter.ToInt32(data, 5);
			column = CellRefCodec.ReadColumnIndex(data, 9);
			return;
		}
		// In the legacy layout, the row is a 16-bit value and the column a single byte, so columns
		// above 255 cannot be read here.
		row = BitConverter.ToUInt16(data, 3);
		column = data[5];
	}
	/// <summary>
	/// 将数组结果填入数组公式的区域,多余的单元格填入错误值
	/// </summary>
	internal static void FillArray(object value, EvaluationContext2 context)
	{
		// Every cell in the range is set with type byte 2. A null value gives NotAvailable
		// everywhere, and a non-array value is copied into every cell.
		CellRange5 range = context.ArrayFormula.Range;
		Worksheet2 sheet = context.Worksheet;
		EvaluationContext2 cell = null;
		if (value == null)
		{
			for (int column = range.firstColumn; column <= range.lastColumn; column++)
			{
				for (int row = range.firstRow; row <= range.lastRow; row++)
				{
					cell = sheet.GetCell(column, row, false);
					cell.SetValue(ErrorValue3.NotAvailable, (byte)2);
				}
			}
			return;
		}
		if (value is Array)
		{
			// The outer array is read as columns and each inner array as rows. Values beyond the
			// range are ignored, and cells the arrays do not reach get NotAvailable. For a 3x2
			// range with value [[1,2,3]], column one gets 1 and 2, and the other two columns get
			// NotAvailable.
			Array columns = (Array)value;
			for (int n = 0; n < columns.Length && range.firstColumn + n <= range.lastColumn; n++)
			{
				int column = range.firstColumn + n;
				object item = columns.GetValue(n);
				if (item == null)
				{
					for (int row = range.firstRow; row <= range.lastRow; row++)
					{
						cell = sheet.GetCell(column, row, false);
						cell.SetValue(ErrorValue3.NotAvailable, (byte)2);
					}
				}
				else if (item is Array)
				{
					Array rows = (Array)item;
					for (int x = 0; x < rows.Length && range.firstRow + x <= range.lastRow; x++)
					{
						cell = sheet.GetCell(column, range.firstRow + x, false);
						cell.SetValue(rows.GetValue(x), (byte)2);
					}
					if (range.lastRow - range.firstRow + 1 > rows.Length)
					{
						for (int row = range.firstRow + rows.Length; row <= range.lastRow; row++)
						{
							cell = sheet.GetCell(column, row, false);
							cell.SetValue(ErrorValue3.NotAvailable, (byte)2);
						}
					}
				}
			}
			// Fills every column after the last one supplied when the outer array is shorter than
			// the range.
			if (columns.Length < range.lastColumn - range.firstColumn + 1)
			{
				for (int column = range.firstColumn + columns.Length; column <= range.lastColumn; column++)
				{
					for (int row = range.firstRow; row <= range.lastRow; row++)
					{
						cell = sheet.GetCell(column, row, false);
						cell.SetValue(ErrorValue3.NotAvailable, (byte)2);
					}
				}
			}
			return;
		}
		for (int column = range.firstColumn; column <= range.lastColumn; column++)
		{
			for (int row = range.firstRow; row <= range.lastRow; row++)
			{
				cell = sheet.GetCell(column, row, false);
				cell.SetValue(value, (byte)2);
			}
		}
	}
	#endregion
}
