/*
 * Holds a formula's constant array as a rows-by-columns grid of numbers, strings, booleans, bytes
 * or empty cells, and moves it between three forms: formula text, an in-memory grid and a binary
 * stream. The string constructor splits the text into rows and operands, checks that every row has
 * the same number of cells, parses each cell, and sets the token code to tArray2. ReadArray fills
 * the grid from a provider. Serialize and GetDataSize walk the grid row by row and must agree on
 * each cell's byte count. ToString turns the grid back into text. The stored last-row and
 * last-column indices must match the grid's bounds, because ToString indexes by them.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tArray1)]
[FormulaTokenAttribute(FormulaToken.tArray2)]
[FormulaTokenAttribute(FormulaToken.tArray3)]
internal class ArrayPtg : Ptg, AttributeToken, ICloneable
{
	/// <summary>
	/// Type tags written before each serialized cell; ReadValues and Serialize use the same
	/// numbers, so these constants and those switch cases must stay in step.
	/// </summary>
	public const byte DoubleType = 1;

	public const byte StringType = 2;

	public const byte BoolType = 4;

	public const byte ByteType = 16;

	public const byte EmptyType = 0;

	public static readonly string RowSeparator = ",";

	public static readonly string ColumnSeparator = ";";

	private byte lastColumnIndex;

	private ushort lastRowIndex;

	private object[,] values;

	
	public ArrayPtg()
	{
	}

	
	public ArrayPtg(string parameters, FormulaUtil formulaUtil)
	{
		// Drops the first and last characters, so "{1,2}" leaves "1,2" for splitting.
		parameters = parameters.Substring(1, parameters.Length - 2);
		System.Collections.Generic.List<string> arrays = formulaUtil.SplitArray(parameters, formulaUtil.ArrayRowSeparator);
		System.Collections.Generic.List<string>[] array = new System.Collections.Generic.List<string>[arrays.Count];
		for (int i = 0; i < arrays.Count; i++)
		{
			string arrayParameter = arrays[i];
			array[i] = formulaUtil.SplitArray(arrayParameter, formulaUtil.OperandsSeparator);
			// Each row is checked against the one before it, so a ragged input such as "1,2;3"
			// fails here before any cell is parsed.
			if (!((i <= 0) || (array[i].Count == array[i - 1].Count)))
			{
				throw new ArgumentException(base.ArgumentsExceptionText);
			}
		}
		ConstructTable(array, formulaUtil);
		SetTokenCode(2);
	}

	public ArrayPtg(DataProvider provider, int offset, ExcelVersion version)
		: base(provider, offset, version)
	{
	}

	/// <summary>
	/// Counts 3 header bytes, plus 9 bytes for each fixed-width cell (1 tag byte and 8 data bytes)
	/// and 4 plus the UTF-16 byte count for a string. For example, a 1x2 grid {1,"ab"} gives 3 + 9
	/// + (4 + 4) = 20, which matches what Serialize writes.
	/// </summary>
	public int GetDataSize()
	{
		int size = 0;
		if (values == null)
		{
			return size;
		}
		size += 3;
		object[,] array = values;
		int upperBound = array.GetUpperBound(0);
		int upperBound2 = array.GetUpperBound(1);
		for (int i = array.GetLowerBound(0); i <= upperBound; i++)
		{
			for (int j = array.GetLowerBound(1); j <= upperBound2; j++)
			{
				object item = array[i, j];
				if (item == null || item is double || item is bool || item is byte)
				{
					size += 9;
				}
				else if (item is string)
				{
					size += Encoding.Unicode.GetByteCount((string)item) + 4;
				}
				else
				{
					throw new ArrayTypeMismatchException("item");
				}
			}
		}
		return size;
	}

	
	/// <summary>
	/// Only the fixed 8-byte token is counted here; the array body is sized separately by
	/// GetDataSize.
	/// </summary>
	public override int GetSize(ExcelVersion version)
	{
		return 8;
	}

	
	/// <summary>
	/// The stored indices are zero-based, so a stored column byte of 2 and row word of 0 mean a
	/// grid of 1 row and 3 columns; the cells start after the 3-byte header.
	/// </summary>
	public int ReadArray(DataProvider provider, int offset)
	{
		lastColumnIndex = provider.ReadByte(offset);
		lastRowIndex = 
			(ushort)provider.ReadInt16(offset + 1);
		return ReadValues(provider, offset + 3, lastColumnIndex + 1, lastRowIndex + 1);
	}

	/// <summary>
	/// Cells are read row-major, each as a tag byte followed by its payload. Fixed types always
	/// consume 8 bytes, even when fewer are meaningful. Strings advance by the count returned
	/// through the out parameter. The returned offset points just past the last cell.
	/// </summary>
	private int ReadValues(DataProvider provider, int offset, int columnCount, int rowCount)
	{
		values = new object[rowCount, columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < columnCount; j++)
			{
				byte b2 = provider.ReadByte(offset++);
				byte b = b2;
				switch (b)
				{
				case 0:
					values[i, j] = null;
					offset += 8;
					break;
				case 1:
				{
					double num = provider.ReadDouble(offset);
					values[i, j] = num;
					offset += 8;
					break;
				}
				case 2:
				{
					int num2 = default(int);
					string str = provider.ReadString16Bit(offset, out num2);
					values[i, j] = str;
					offset += num2;
					break;
				}
				case 4:
				{
					bool flag = provider.ReadBoolean(offset);
					values[i, j] = flag;
					offset += 8;
					break;
				}
				case 16:
					values[i, j] = provider.ReadByte(offset);
					offset += 8;
					break;
				default:
					// An unknown tag stops reading, because without it the width of the following
					// cell cannot be known.
					throw new ArgumentOutOfRangeException("cell_type" + b2);
				}
			}
		}
		return offset;
	}

	private void ConstructTable(System.Collections.Generic.List<string>[] rows, FormulaUtil formulaUtil)
	{
		int num = rows.Length;
		int num2 = rows[0].Count;
		// The indices are stored as byte and ushort, so the column count must stay within 256 and
		// the row count within 65536 for the casts to keep their values.
		lastColumnIndex = (byte)(num2 - 1);
		lastRowIndex = (ushort)(num - 1);
		values = new object[num, num2];
		for (int i = 0; i < num; i++)
		{
			if (rows[i].Count != num2)
			{
				// Clears the partly built grid so that a failed parse does not leave a half-filled
				// array behind.
				values = null;
				throw new ArgumentException(base.ArgumentsExceptionText);
			}
			for (int j = 0; j < num2; j++)
			{
				values[i, j] = ParseValue(rows[i][j], formulaUtil);
			}
		}
	}

	/// <summary>
	/// Tries each kind of value in a fixed order: number, then boolean, then a quoted string, then
	/// a single error token. Because NumberStyles.Any allows exponents, "1e3" becomes 1000.0 before
	/// any other rule is tried. Anything else becomes null.
	/// </summary>
	private object ParseValue(string value, FormulaUtil formulaUtil)
	{
		if (value.Length == 0)
		{
			throw new ArgumentException(base.ArgumentsExceptionText);
		}
		double num;
		if (double.TryParse(value, NumberStyles.Any, formulaUtil.NumberFormat, out num))
		{
			return num;
		}
		try
		{
			return bool.Parse(value.ToLower());
		}
		catch (FormatException)
		{
		}
		// Strips only the outer quotes, so "\"x\"" stores x.
		if ((value[0] == '"') && ('"' == value[value.Length - 1]))
		{
			return value.Substring(1, value.Length - 2);
		}
		// Only a text that parses to exactly one ErrorValuePtg yields a value, namely its error
		// code; any other formula text gives an empty cell.
		Ptg[] ptgs = formulaUtil.ParseFormulaString(value);
		if (ptgs == null || ptgs.Length != 1)
		{
			return null;
		}
		ErrorValuePtg errorPtg = ptgs[0] as ErrorValuePtg;
		if (errorPtg == null)
		{
			return null;
		}
		return errorPtg.GetErrorCode();
	}

	/// <summary>
	/// Writes the same layout that ReadArray reads: the last-column byte, the last-row word, then
	/// each cell as a tag followed by its payload. The values grid must be set before this is
	/// called.
	/// </summary>
	public ByteBuffer Serialize()
	{
		ByteBuffer Result = new ByteBuffer(false);
		Result.WriteByte(lastColumnIndex);
		Result.WriteBytes(BitConverter.GetBytes(lastRowIndex));
		object[,] array = values;
		int upperBound = array.GetUpperBound(0);
		int upperBound2 = array.GetUpperBound(1);
		for (int i = array.GetLowerBound(0); i <= upperBound; i++)
		{
			for (int j = array.GetLowerBound(1); j <= upperBound2; j++)
			{
				object item = array[i, j];
				if (item == null)
				{
					Result.WriteByte(0);
					Result.WriteBytes(GetItemBytes());
				}
				else if (item is double)
				{
					Result.WriteByte(1);
					Result.WriteBytes(GetItemBytes((double)item));
				}
				else if (item is string)
				{
					Result.WriteByte(2);
					Result.WriteBytes(GetItemBytes((string)item));
				}
				else if (item is bool)
				{
					Result.WriteByte(4);
					Result.WriteBytes(GetItemBytes((bool)item));
				}
				else
				{
					if (!(item is byte))
					{
						throw new ArrayTypeMismatchException("item");
					}
					Result.WriteByte(16);
					Result.WriteBytes(GetItemBytes((byte)item));
				}
			}
		}
		return Result;
	}

	private byte[] GetItemBytes(bool value)
	{
		byte[] array = new byte[8];
		if (value)
		{
			array[0] = 1;
		}
		return array;
	}

	private byte[] GetItemBytes(byte value)
	{
		byte[] array = new byte[8];
		array[0] = value;
		return array;
	}

	private byte[] GetItemBytes()
	{
		byte[] array = new byte[8];
		return array;
	}

	private byte[] GetItemBytes(double value)
	{
		return BitConverter.GetBytes(value);
	}

	/// <summary>
	/// The layout is a 2-byte character count, a flag byte set to 1, then UTF-16 bytes. For "ab"
	/// that gives 02 00 01 followed by 4 bytes, 7 bytes in all.
	/// </summary>
	private byte[] GetItemBytes(string value)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		byte[] array = new byte[bytes.Length + 3];
		bytes.CopyTo(array, 3);
		BitConverter.GetBytes((ushort)value.Length).CopyTo(array, 0);
		array[2] = 1;
		return array;
	}

	private void SetTokenCode(int arrayType)
	{
		switch (arrayType)
		{
		case 1:
			TokenCode = FormulaToken.tArray1;
			break;
		case 2:
			TokenCode = FormulaToken.tArray2;
			break;
		case 3:
			TokenCode = FormulaToken.tArray3;
			break;
		default:
			throw new ArgumentOutOfRangeException("arrayType");
		}
	}

	
	/// <summary>
	/// The prefix comes from TablePtg. OperandsSeparator goes between cells and ArrayRowSeparator
	/// between rows, falling back to the static separators when formulaUtil is null. String cells
	/// are put back in double quotes so that ParseValue reads them as strings.
	/// </summary>
	public override string ToString(FormulaUtil formulaUtil, int row, int col, bool row_abs, NumberFormatInfo numberFormat, bool relativeFormula)
	{
		string text = string.Empty;
		text += base.TablePtg;
		string operandsSeparator = ColumnSeparator;
		string arrayRowSeparator = RowSeparator;
		if (formulaUtil != null)
		{
			operandsSeparator = formulaUtil.OperandsSeparator;
			arrayRowSeparator = formulaUtil.ArrayRowSeparator;
		}
		for (int i = 0; i <= lastRowIndex; i++)
		{
			// The inner loop stops one short of the last column, so the last cell of each row is
			// appended without a trailing separator.
			for (int j = 0; j < lastColumnIndex; j++)
			{
				text = text + ((!(values[i, j] is string)) ? values[i, j] : ('"' + values[i, j].ToString() + '"'));
				text += operandsSeparator;
			}
			text = text + ((!(values[i, lastColumnIndex] is string)) ? values[i, lastColumnIndex] : ('"' + values[i, lastColumnIndex].ToString() + '"'));
			if (i != lastRowIndex)
			{
				text += arrayRowSeparator;
			}
		}
		return text + '}';
	}

	
	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] array = base.ToByteArray(version);
		// The byte at index 1 of the base encoding is forced to zero before the array is returned.
		array[1] = 0;
		return array;
	}

	public static FormulaToken GetTokenCode(int arrayType)
	{
		switch (arrayType)
		{
		case 1:
			return FormulaToken.tArray1;
		case 2:
			return FormulaToken.tArray2;
		case 3:
			return FormulaToken.tArray3;
		default:
			throw new ArgumentOutOfRangeException("arrayType");
		}
	}

	public object Clone()
	{
		object result = base.Clone();
		object[,] array = values;
		if (values != null)
		{
			int length = array.GetLength(0);
			int length2 = array.GetLength(1);
			for (int i = 0; i < length; i++)
			{
				for (int j = 0; j < length2; j++)
				{
					values[i, j] = array[i, j];
				}
			}
		}
		return result;
	}

	
	/// <summary>
	/// Skips the token's remaining bytes, GetSize minus the already-consumed code byte, without
	/// reading them; the array body is read through ReadArray instead.
	/// </summary>
	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		offset = offset + (GetSize(version) - 1);
	}
}
