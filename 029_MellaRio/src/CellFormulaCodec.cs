/*
 * Turns formula text into encoded byte arrays and attaches them to cells, and reads stored
 * formulas back into parsed nodes. Formula text goes through the parser and then the encoder. When
 * reading back, the record reader or the token parser is picked by the workbook's pending state.
 * All four helpers are built once in the constructor around the same workbook context. Two static
 * helpers copy or re-encode formula bytes between workbooks whose states differ, and spread a
 * computed result across a cell's range.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

internal partial class CellFormulaCodec
{
	internal const byte FlagKindOne = 1;

	internal const byte FlagKindTwo = 2;

	private WorkbookContext workbook;

	private EncoderRouter encoder;

	private FormulaParser4 parser;

	private FormulaTokenParser tokenParser;

	/// <summary>
	/// Used instead of tokenParser whenever the workbook is in pending state.
	/// </summary>
	private SpreadsheetRecordReader2 recordReader;

	internal EncoderRouter GetFormulaEncoder
	{
		get
		{
			return encoder;
		}
	}

	/// <summary>
	/// A null input gives null, and equal states give a plain copy. Legacy to Pending re-encodes
	/// with A_3 to A_5, while Pending to Legacy uses only A_3. Any other pair of states falls
	/// through and returns null.
	/// </summary>
	internal static byte[] ConvertBytesBetweenVersions(WorkbookContext A_0, WorkbookContext A_1, byte[] A_2, int A_3, int A_4, int A_5)
	{
		byte[] array = null;
		if (A_2 == null)
		{
			return null;
		}
		if (A_0.GetWorkbook().PendingState == A_1.GetWorkbook().PendingState)
		{
			array = new byte[A_2.Length];
			Array.Copy(A_2, 0, array, 0, A_2.Length);
			return array;
		}
		if (A_0.GetWorkbook().PendingState == ChangeState.Legacy)
		{
			if (A_1.GetWorkbook().PendingState == ChangeState.Pending)
			{
				array = RecordSerializer2.EncodeBlock(A_2, A_3, A_4, A_5, false);
			}
		}
		else if (A_0.GetWorkbook().PendingState == ChangeState.Pending)
		{
			if (A_1.GetWorkbook().PendingState == ChangeState.Legacy)
			{
				array = StreamEncoder.EncodeRecords(A_2, A_3);
			}
		}
		return array;
	}

	internal CellFormulaCodec(WorkbookContext A_0)
	{
		workbook = A_0;
		parser = new FormulaParser4(workbook);
		encoder = new EncoderRouter(workbook);
		tokenParser = new FormulaTokenParser(workbook);
		recordReader = new SpreadsheetRecordReader2(workbook);
	}

	/// <summary>
	/// The text must start with '=' and parse to a Name node. That node is switched to ExternalName
	/// before encoding, and its name is returned through A_1.
	/// </summary>
	internal byte[] EncodeFormulaWithValue(string A_0, out string A_1, Cell A_2)
	{
		if (A_0[0] != '=')
		{
			throw new CriteriaException(StatusCode.InvalidFormula, ExceptionMessages.FormulaError);
		}
		DocumentNode node = ParseFormula(A_0);
		if (node.Kind() != OperandKind2.Name)
		{
			throw new CriteriaException(StatusCode.InvalidFormula, ExceptionMessages.FormulaError);
		}
		node.Kind(OperandKind2.ExternalName);
		A_1 = node.Name();
		byte[] encoded = encoder.EncodeMessage(node, workbook, A_2, 0, 0, 0, OperandKind.forOneCell, GridlineMode.forCellValueIs, false);
		// The result is five bytes longer than the encoding, with 57 as its first byte. The
		// encoding minus its first two bytes lands at index 7, so bytes 1 to 6 stay zero. For
		// example, 10 encoded bytes give a 15-byte array, with 8 bytes copied into 7..14.
		byte[] array = new byte[encoded.Length + 5];
		array[0] = 57;
		Array.Copy(encoded, 2, array, 7, encoded.Length - 2);
		return array;
	}

	internal bool IsFormulaReady
	{
		get
		{
			return encoder.IsReady;
		}
	}

	/// <summary>
	/// Forwards every argument unchanged to EncodeFormulaText.
	/// </summary>
	internal byte[] kkk(string A_0, int A_1, int A_2, GridlineMode A_3, OperandKind A_4, bool A_5, bool A_6)
	{
		return EncodeFormulaText(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
	}

	/// <summary>
	/// No cell is passed to the encoder, and A_5 becomes flag byte 1 or 0. Any failure is rethrown
	/// as CriteriaException carrying the inner message and the formula text.
	/// </summary>
	internal byte[] EncodeFormulaText(string A_0, int A_1, int A_2, GridlineMode A_3, OperandKind A_4, bool A_5, bool A_6)
	{
		try
		{
			DocumentNode node = ParseFormula(A_0);
			return encoder.EncodeMessage(node, workbook, null, A_1, A_2, (!A_5) ? ((byte)0) : ((byte)1), A_4, A_3, A_6);
		}
		catch (Exception ex)
		{
			throw new CriteriaException(StatusCode.InvalidFormula, ex.Message + ExceptionMessages.FormulaError + A_0 + ExceptionMessages.FormulaError);
		}
	}

	/// <summary>
	/// The loop starts at 1, which drops the leading character. flag marks being inside single
	/// quotes and flag2 inside double quotes. Line breaks survive only inside quotes.
	/// </summary>
	internal static string UnquoteFormulaText(string A_0)
	{
		const string operators = " %&()*+,-/:<=>^";
		StringBuilder stringBuilder = new StringBuilder(A_0.Length);
		bool flag = false;
		bool flag2 = false;
		for (int i = 1; i < A_0.Length; i++)
		{
			char c = A_0[i];
			switch (c)
			{
			case '\n':
			case '\r':
				if (flag || flag2)
				{
					stringBuilder.Append(c);
				}
				break;
			case ' ':
				if (flag || flag2)
				{
					stringBuilder.Append(c);
				}
				else if (i != 0 && i != A_0.Length - 1 && operators.IndexOf(A_0[i - 1]) < 0 && operators.IndexOf(A_0[i + 1]) < 0)
				{
					stringBuilder.Append(' ');
				}
				break;
			case '"':
				if (!flag2)
				{
					flag2 = true;
				}
				else if (i < A_0.Length - 1)
				{
					if (A_0[i + 1] == '"')
					{
						stringBuilder.Append('"');
						i++;
					}
					else
					{
						flag2 = false;
					}
				}
				stringBuilder.Append('"');
				break;
			case '\'':
				// Single quotes toggle flag only outside a double-quoted string, and they are
				// always copied.
				if (!flag2)
				{
					flag = !flag;
				}
				stringBuilder.Append('\'');
				break;
			default:
				stringBuilder.Append(c);
				break;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The parse offset is 1 past a leading '=' and 0 otherwise. The encoding uses the cell's own
	/// row, column and the A_2 flag.
	/// </summary>
	internal void WriteFormulaToCell(Cell A_0, string A_1, byte A_2, bool A_3)
	{
		int num = 1;
		if (A_1[0] != '=')
		{
			num = 0;
		}
		try
		{
			DocumentNode formula = parser.Parse(A_1, num);
			byte[] prgs = encoder.EncodeMessage(formula, workbook, A_0, A_0.Row(), A_0.Column(), A_2, OperandKind.forOneCell, GridlineMode.forCellValueIs, true);
			Entry2 entry = new Entry2(A_1, prgs, null);
			// When A_3 is false, the stored entry keeps no name.
			if (!A_3)
			{
				entry.Name = null;
			}
			A_0.Store(entry);
		}
		catch (Exception ex)
		{
			// On failure the cell is still bound to an entry holding the text with no bytes, and
			// the error is then raised.
			Entry2 failed = new Entry2(A_1, null, null);
			A_0.Bind(failed);
			throw new CriteriaException(StatusCode.InvalidFormula, ExceptionMessages.UnSupportCFForumla + A_0.Address() + ": " + ex.Message + ExceptionMessages.ParseCF + " " + A_0.Text() + ExceptionMessages.RemovedCF);
		}
	}

	/// <summary>
	/// Returns the encoding for the cell without storing it, and accepts only '='-prefixed text.
	/// </summary>
	internal byte[] EncodeFormulaForCell(Cell A_0, string A_1, byte A_2)
	{
		if (A_1[0] == '=')
		{
			try
			{
				DocumentNode formula = ParseFormula(A_1);
				return encoder.EncodeMessage(formula, workbook, A_0, A_0.Row(), A_0.Column(), A_2, OperandKind.forOneCell, GridlineMode.forCellValueIs, true);
			}
			catch (Exception ex)
			{
				throw new CriteriaException(StatusCode.InvalidFormula, ExceptionMessages.UnSupportCFForumla + A_0.Address() + ": " + ex.Message + ExceptionMessages.ParseCF + " " + A_0.Text() + ExceptionMessages.RemovedCF);
			}
		}
		throw new CriteriaException(StatusCode.InvalidFormula, ExceptionMessages.UnSupportCFForumla + A_0.Text() + ExceptionMessages.RemovedCF);
	}

	internal void WriteSharedFormula(Cell A_0, string A_1, int A_2, int A_3)
	{
		if (A_1[0] == '=')
		{
			DocumentNode formula = ParseFormula(A_1);
			// Encoded relative to row 0, column 0 in shared-formula mode. Unlike the array
			// version, parse errors here are not wrapped.
			byte[] prgs = encoder.EncodeMessage(formula, workbook, A_0, 0, 0, 0, OperandKind.forOneCell, GridlineMode.forSharedFormula, true);
			// The range starts at the cell and covers A_2 rows and A_3 columns. For example, a
			// cell at row 4, column 2 with A_2=3 and A_3=2 covers rows 4-6 and columns 2-3.
			ShapeRecord item = new ShapeRecord(new RangeBounds
			{
				FirstX = A_0.Row(),
				FirstY = A_0.Column(),
				LastX = A_0.Row() + A_2 - 1,
				LastY = A_0.Column() + A_3 - 1
			}, true, prgs);
			// The cell stores only a header pointing at its own position, and the full encoding
			// stays in the record held through Handle.
			prgs = encoder.BuildHeader(1, A_0.Row(), A_0.Column());
			Entry2 myFormula = new Entry2(A_1, prgs, null);
			myFormula.Handle = item;
			A_0.Store(myFormula);
			return;
		}
		throw new CriteriaException(StatusCode.InvalidFormula, ExceptionMessages.UnSupportCFForumla + A_1 + ExceptionMessages.NotSupportCFForumla);
	}

	internal DocumentNode ParseFormula(string A_0)
	{
		int num = 1;
		if (A_0[0] != '=')
		{
			num = 0;
		}
		return parser.Parse(A_0, num);
	}

	/// <summary>
	/// Same layout as WriteSharedFormula, but encoded at the cell's actual position with flag 1,
	/// and the record is marked false rather than true.
	/// </summary>
	internal void WriteArrayFormula(Cell A_0, string A_1, int A_2, int A_3)
	{
		if (A_1[0] == '=')
		{
			try
			{
				DocumentNode formula = ParseFormula(A_1);
				byte[] prgs = encoder.EncodeMessage(formula, workbook, A_0, A_0.Row(), A_0.Column(), 1, OperandKind.forOneCell, GridlineMode.forCellValueIs, true);
				ShapeRecord item = new ShapeRecord(new RangeBounds
				{
					FirstX = A_0.Row(),
					FirstY = A_0.Column(),
					LastX = A_0.Row() + A_2 - 1,
					LastY = A_0.Column() + A_3 - 1
				}, false, prgs);
				prgs = encoder.BuildHeader(1, A_0.Row(), A_0.Column());
				Entry2 myFormula = new Entry2(A_1, prgs, null);
				myFormula.Handle = item;
				A_0.Store(myFormula);
				return;
			}
			catch (Exception ex)
			{
				throw new CriteriaException(StatusCode.InvalidFormula, ExceptionMessages.UnSupportCFForumla + A_0.Address() + ": " + ex.Message + ExceptionMessages.ParseCF + " " + A_1 + ExceptionMessages.RemovedCF);
			}
		}
		throw new CriteriaException(StatusCode.InvalidFormula, ExceptionMessages.UnSupportCFForumla + A_1 + ExceptionMessages.NotSupportCFForumla);
	}

	/// <summary>
	/// Stored bytes are decoded when present. Otherwise the text is parsed and run through the
	/// encoder in forBlanksBool mode, its bytes are discarded, and the node is returned.
	/// </summary>
	internal DocumentNode ParseFormulaFromReference(CellRecord A_0, Cell A_1)
	{
		if (A_0.Data() != null)
		{
			return ParseStoredFormula(A_1, A_0.Data(), -1);
		}
		DocumentNode ptg = ParseFormula(A_0.Formula());
		encoder.EncodeMessage(ptg, workbook, null, 0, 0, 0, OperandKind.forOneCell, GridlineMode.forBlanksBool, true);
		return ptg;
	}

	/// <summary>
	/// Requires raw data on the cell, then decodes with no explicit bytes and -1.
	/// </summary>
	internal DocumentNode ParseCellFormula(Cell A_0)
	{
		if (A_0.RawData() != null)
		{
			return ParseStoredFormula(A_0, null, -1);
		}
		throw new CriteriaException(StatusCode.InvalidFormula, ExceptionMessages.UnSupportDVBlank + A_0.Address() + ExceptionMessages.ParseCF + A_0.Text() + ExceptionMessages.RemovedCF);
	}

	internal DocumentNode ParseStoredFormula(Cell A_0, byte[] A_1, int A_2)
	{
		if (workbook.GetWorkbook().IsPendingState())
		{
			return recordReader.ReadRecord(A_0, A_1, A_2);
		}
		return tokenParser.ParseTokens(A_0, A_1, A_2);
	}

	/// <summary>
	/// Reads the flag from whichever reader matches the current state.
	/// </summary>
	internal bool IsStoreReady
	{
		get
		{
			if (workbook.GetWorkbook().IsPendingState())
			{
				return recordReader.hasSharedFormula;
			}
			return tokenParser.IsCompoundRef;
		}
	}

	/// <summary>
	/// Pending layout: the first four bytes read as Int32 must equal 7 and byte 4 must match A_0.
	/// Other layout: byte 0 must be 5 and byte 2 must match A_0.
	/// </summary>
	internal bool CheckRecordMarker(byte A_0, byte[] A_1)
	{
		if (workbook.GetWorkbook().IsPendingState())
		{
			int num4 = BitConverter.ToInt32(A_1, 0);
			if (num4 != 7)
			{
				return false;
			}
			return A_1[4] == A_0;
		}
		if (A_1[0] != 5)
		{
			return false;
		}
		return A_1[2] == A_0;
	}

	/// <summary>
	/// Pending layout reads an Int32 row at offset 5 and the column at 9. Otherwise the row is a
	/// UInt16 at 3 and the column the byte at 5.
	/// </summary>
	internal void ReadRowAndColumn(byte[] A_0, out int A_1, out int A_2)
	{
		if (workbook.GetWorkbook().IsPendingState())
		{
			A_1 = BitConverter.ToInt32(A_0, 5);
			A_2 = ReferenceCodec.ReadUInt14(A_0, 9);
		}
		else
		{
			A_1 = BitConverter.ToUInt16(A_0, 3);
			A_2 = A_0[5];
		}
	}

	/// <summary>
	/// Fills the range held by the cell's handle. Null sets every cell to NA, and a non-array value
	/// is copied into every cell. An array supplies one element per row from FirstX.
	/// </summary>
	internal static void FillRangeValues(object A_0, Cell A_1)
	{
		RangeBounds range = A_1.Handle().Range;
		Allocator cells = A_1.Context();
		Cell cell = null;
		if (A_0 == null)
		{
			for (int row = range.FirstX; row <= range.LastX; row++)
			{
				for (int col = range.FirstY; col <= range.LastY; col++)
				{
					cell = cells.GetCellFlagged(row, col, false);
					cell.ApplyValue(ErrorValue2.NA, 2);
				}
			}
			return;
		}
		if (!(A_0 is Array))
		{
			for (int row = range.FirstX; row <= range.LastX; row++)
			{
				for (int col = range.FirstY; col <= range.LastY; col++)
				{
					cell = cells.GetCellFlagged(row, col, false);
					cell.ApplyValue(A_0, 2);
				}
			}
			return;
		}
		Array array = (Array)A_0;
		for (int i = 0; i < array.Length && range.FirstX + i <= range.LastX; i++)
		{
			int row = range.FirstX + i;
			object obj2 = array.GetValue(i);
			if (obj2 == null)
			{
				for (int col = range.FirstY; col <= range.LastY; col++)
				{
					cell = cells.GetCellFlagged(row, col, false);
					cell.ApplyValue(ErrorValue2.NA, 2);
				}
			}
			else if (obj2 is Array)
			{
				Array array2 = (Array)obj2;
				// Elements beyond LastY are ignored and short rows are padded with NA. For
				// example, a 2x3 range given {{1,2},{3,4,5,6}} yields 1,2,NA and 3,4,5. An element
				// that is neither null nor an array leaves its row untouched.
				for (int j = 0; j < array2.Length && range.FirstY + j <= range.LastY; j++)
				{
					cell = cells.GetCellFlagged(row, range.FirstY + j, false);
					object value = array2.GetValue(j);
					cell.ApplyValue(value, 2);
				}
				if (range.LastY - range.FirstY + 1 > array2.Length)
				{
					for (int col = range.FirstY + array2.Length; col <= range.LastY; col++)
					{
						cell = cells.GetCellFlagged(row, col, false);
						cell.ApplyValue(ErrorValue2.NA, 2);
					}
				}
			}
		}
		// Rows past the end of the array are filled with NA.
		if (array.Length < range.LastX - range.FirstX + 1)
		{
			for (int row = range.FirstX + array.Length; row <= range.LastX; row++)
			{
				for (int col = range.FirstY; col <= range.LastY; col++)
				{
					cell = cells.GetCellFlagged(row, col, false);
					cell.ApplyValue(ErrorValue2.NA, 2);
				}
			}
		}
	}
}
