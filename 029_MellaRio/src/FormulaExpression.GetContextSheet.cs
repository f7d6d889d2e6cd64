using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaExpression : IRecordProperties
{
	private Workbook2 workbook;

	private SheetContext context;

	private byte[] tokens;

	private ArrayList values;

	private ValueKind4 kind;

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	private int GetContextSheet()
	{
		return context.GetSheetIndex();
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	internal SheetContext GetReference()
	{
		return context;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	internal void SetReference(SheetContext value)
	{
		context = value;
	}

	internal FormulaExpression(Workbook2 workbook, SheetContext context, string text)
	{
		this.workbook = workbook;
		this.context = context;
		values = ParseText(text);
	}

	internal FormulaExpression(Workbook2 workbook, SheetContext context)
	{
		this.workbook = workbook;
		this.context = context;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	private bool IsTokenList()
	{
		if (tokens != null)
		{
			return tokens[4] == 41;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public ArrayList GetValues()
	{
		return values;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public void SetValues(ArrayList value)
	{
		values = value;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public byte[] Data()
	{
		return tokens;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public void SetTokenBytes(byte[] value)
	{
		tokens = value;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public bool HasReference()
	{
		if (tokens != null)
		{
			byte b = tokens[4];
			switch (b)
			{
			case 42:
			case 43:
			case 60:
			case 61:
			case 74:
			case 75:
			case 92:
			case 93:
			case 106:
			case 107:
			case 124:
			case 125:
				return true;
			}
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public string Title()
	{
		switch (kind)
		{
		case ValueKind4.Union:
		{
			string text = workbook.feb().EncodeSegment(-1, -1, tokens, 0, 0, false);
			return text.Substring(1, text.Length - 1);
		}
		case ValueKind4.Array:
		case ValueKind4.Other:
			return SheetValueHelpers.FormatArrayLiteral(values);
		case ValueKind4.Cell:
		case ValueKind4.Range:
		case ValueKind4.Name:
			return workbook.feb().EncodeSegment(-1, -1, tokens, 0, 0, false);
		default:
			return "";
		}
	}

	private int GetMaxSpan(bool byColumns)
	{
		int pos = 4;
		int max = 1;
		while (pos < tokens.Length - 4)
		{
			switch (tokens[pos])
			{
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 57:
			case 89:
			case 121:
				pos += 7;
				break;
			case 58:
			case 90:
			case 122:
			case 60:
			case 92:
			case 124:
				pos += 9;
				break;
			case 61:
			case 93:
			case 125:
				pos += 15;
				break;
			case 59:
			case 91:
			case 123:
			{
				int firstRow = BitConverter.ToInt32(tokens, pos + 3);
				int lastRow = BitConverter.ToInt32(tokens, pos + 7);
				int firstColumn = BitHelper.amcp(tokens, pos + 11);
				int lastColumn = BitHelper.amcp(tokens, pos + 13);
				if (firstRow > lastRow)
				{
					int swap = firstRow;
					firstRow = lastRow;
					lastRow = swap;
				}
				if (firstColumn > lastColumn)
				{
					int swap = firstColumn;
					firstColumn = lastColumn;
					lastColumn = swap;
				}
				if (firstRow != lastRow && firstColumn != lastColumn)
				{
					int span;
					if (!byColumns)
					{
						span = lastRow - firstRow + 1;
					}
					else
					{
						span = lastColumn - firstColumn + 1;
					}
					if (span > max)
					{
						max = span;
					}
				}
				pos += 15;
				break;
			}
			default:
				pos++;
				break;
			}
		}
		return max;
	}

	// called by nothing built (no file constructs FormulaExpression; IRecordProperties.ExpandValues has no built caller); the token expander ExpandTokens is held nowhere in this class (FormulaBuilder.ExpandArrayValues is its twin)
#if MELLARIO_FORMULAEXPRESSION_VALUES_UNUSED
	public ArrayList ExpandValues(bool byColumns, bool numeric, ref int count)
	{
		bool flag = false;
		if (numeric && values != null && values.Count > 0)
		{
			return SheetValueHelpers.ParseDelimitedGrid(values, byColumns, numeric, ref count);
		}
		if (tokens != null)
		{
			count = GetMaxSpan(byColumns);
			if (count > 1)
			{
				return ExpandTokens(byColumns, ref count);
			}
		}
		count = 1;
		return CreateValueList(false, numeric, ref flag);
	}
#endif

	private void AddExternalValues(ArrayList list, bool numeric, int startRow, int startColumn, int rowCount, int columnCount, int referenceIndex, int blockIndex)
	{
		ExternalReference2 reference = workbook.rds()[referenceIndex];
		if (blockIndex < 0 || reference.SheetNames() == null || blockIndex > reference.SheetNames().Length)
		{
			if (numeric)
			{
				list.Add(new Fragment((object)0.0, 0, (string)null));
			}
			else
			{
				list.Add(new Fragment((object)null, 0, (string)null));
			}
			return;
		}
		SortedEntryList entries = reference.GetBlock(blockIndex);
		if (entries != null)
		{
			entries.HasEntries();
		}
		object[][] array = RangeEvaluator.BuildObjectGrid(entries, startRow, startColumn, rowCount, columnCount);
		for (int i = 0; i < array.Length; i++)
		{
			for (int j = 0; j < array[i].Length; j++)
			{
				if (array[i][j] != null)
				{
					if (!numeric)
					{
						list.Add(new Fragment((object)array[i][j].ToString(), 0, (string)null));
					}
					else if (array[i][j] is double)
					{
						list.Add(new Fragment(array[i][j], 0, null));
					}
					else
					{
						list.Add(new Fragment((object)0.0, 0, (string)null));
					}
				}
				else if (numeric)
				{
					list.Add(new Fragment((object)0.0, 0, (string)null));
				}
				else
				{
					list.Add(new Fragment((object)null, 0, (string)null));
				}
			}
		}
	}

	// called by nothing built (no file constructs FormulaExpression; IRecordProperties.GetDisplayText has no built caller); the value reader CreateValueList is held nowhere in this class (FormulaBuilder.ReadValues is its twin)
#if MELLARIO_FORMULAEXPRESSION_VALUES_UNUSED
	public string GetDisplayText()
	{
		bool failed = false;
		ArrayList arrayList = CreateValueList(false, false, ref failed);
		if (failed)
		{
			return "";
		}
		if (arrayList == null)
		{
			return "";
		}
		if (arrayList.Count != 0)
		{
			Fragment record = (Fragment)arrayList[0];
			return record.frn();
		}
		return "";
	}
#endif

#if MELLARIO_SHEETSHAPE_UNUSED // reads the cell style as the cell format SheetShape (out, reached by nothing built); called by no file
	public Fragment CreateAndAddValue(ArrayList list, SheetDataWriter writer, int row, int column, bool numeric)
	{
		SheetShape shape = null;
		Cell3 cell = null;
		Fragment record = new Fragment();
		if (writer.GetRowHeight2(row) == 0.0 || writer.GetColumnWidth(column) == 0.0)
		{
			record.frj = false;
		}
		cell = writer.GetCellAt(row, column);
		if (cell != null)
		{
			record.frk = false;
			record.frm = cell.ValueType();
			CellType2 type = cell.ValueType();
			if (type != CellType2.Blank)
			{
				record.frg = GetCellValue(cell);
			}
			else
			{
				record.frk = true;
				if (numeric)
				{
					record.frg = 0.0;
				}
				else
				{
					record.frg = "";
				}
			}
			if (cell.IsValid)
			{
				shape = cell.GetRoot();
			}
			if (shape == null)
			{
				record.fri = "";
				record.frh = 0;
			}
			else
			{
				record.fri = shape.Text();
				record.frh = shape.LevelByte();
				record.frl = shape.HasNumericFormat();
			}
		}
		else
		{
			record.frk = true;
			record.frm = CellType2.Blank;
			shape = SheetValueHelpers.ResolveAddress(writer, row, column);
			if (numeric)
			{
				record.frg = 0.0;
			}
			else
			{
				record.frg = "";
			}
			if (shape != null)
			{
				record.frh = shape.LevelByte();
				record.fri = shape.Text();
				record.frl = shape.HasNumericFormat();
			}
		}
		list.Add(record);
		return record;
	}
#endif

	private double ToNumber(Cell3 cell)
	{
		try
		{
			switch (cell.ValueType())
			{
			case CellType2.Boolean:
				if (cell.ResolveBool())
				{
					return 1;
				}
				return 0;
			case CellType2.Number:
			case CellType2.Formula:
				return cell.ConvertToDouble();
			default:
				return 0.0;
			}
		}
		catch
		{
			return 0.0;
		}
	}

	private object GetCellValue(Cell3 cell)
	{
		try
		{
			switch (cell.ValueType())
			{
			case CellType2.Boolean:
				return cell.Value2();
			case CellType2.String:
			case CellType2.Blank:
			case CellType2.Error:
			case CellType2.RichText:
				return cell.GetDisplayText();
			case CellType2.Number:
			case CellType2.Formula:
				return cell.ConvertToDouble();
			default:
				return 0;
			}
		}
		catch
		{
			return 0;
		}
	}

	public void GetRowAndColumn(out int bookIndex, out int sheetIndex)
	{
		if (tokens == null)
		{
			bookIndex = workbook.red();
			sheetIndex = GetContextSheet();
		}
		else
		{
			int index = 4;
			int num = BitConverter.ToUInt16(tokens, index + 1);
			sheetIndex = workbook.rdz().kji(num);
			bookIndex = workbook.rdz().kjj(num);
		}
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public int Index()
	{
		if (tokens == null)
		{
			return GetContextSheet();
		}
		int index = 4;
		int num = BitConverter.ToUInt16(tokens, index + 1);
		return workbook.rdz().kji(num);
	}

	private void BuildUnion(string[] parts)
	{
		if (parts[0][0] == '(')
		{
			parts[0] = parts[0].Substring(1);
			string text = parts[parts.Length - 1];
			parts[parts.Length - 1] = text.Substring(0, text.Length - 1);
		}
		workbook.red();
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i] = parts[i].Trim();
		}
		if (parts.Length > 0 && parts[0][0] == '=')
		{
			parts[0] = parts[0].Substring(1);
		}
		ArrayList arrayList = new ArrayList(parts.Length);
		int length = 3 + parts.Length - 1 + 1;
		for (int j = 0; j < parts.Length; j++)
		{
			byte[] encoded = EncodeFormula(parts[j]);
			byte[] body = new byte[encoded.Length - 8];
			Array.Copy(encoded, 4, body, 0, body.Length);
			arrayList.Add(body);
			length += body.Length;
		}
		byte[] result = new byte[length + 8];
		Array.Copy(BitConverter.GetBytes(length), 0, result, 0, 4);
		int pos = 4;
		result[pos] = 41;
		Array.Copy(BitConverter.GetBytes((ushort)(length - 4)), 0, result, pos + 1, 2);
		pos += 3;
		for (int k = 0; k < arrayList.Count; k++)
		{
			byte[] body = (byte[])arrayList[k];
			Array.Copy(body, 0, result, pos, body.Length);
			pos += body.Length;
			if (k > 0)
			{
				result[pos] = 16;
				pos++;
			}
		}
		result[pos++] = 21;
		tokens = result;
		kind = ValueKind4.Union;
	}

	internal int ResolveSheetIndex(int sheet)
	{
		return workbook.rdz().kjg(workbook.red(), sheet);
	}

	private ArrayList ParseText(string text)
	{
		if (text == null)
		{
			return null;
		}
		if (text == "")
		{
			return null;
		}
		values = ParseLiteral(text);
		return values;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public int Length()
	{
		if (values != null && !HasArrayValues())
		{
			return values.Count;
		}
		switch (kind)
		{
		case ValueKind4.None:
			return 0;
		case ValueKind4.Array:
		case ValueKind4.Other:
			if (values == null)
			{
				return 0;
			}
			return values.Count;
		case ValueKind4.Cell:
			return 1;
		case ValueKind4.Range:
		{
			int rows = Width() - Left() + 1;
			if (rows != 1)
			{
				return rows;
			}
			return Height() - Top() + 1;
		}
		case ValueKind4.Name:
		{
			CellRange6 range = Style();
			if (range == null)
			{
				return 0;
			}
			if (range.Width() == 1)
			{
				return range.Height();
			}
			return range.Width();
		}
		case ValueKind4.Union:
		{
			if (tokens == null)
			{
				return 0;
			}
			int count = 0;
			int pos = 4;
			while (pos < tokens.Length - 4)
			{
				switch (tokens[pos])
				{
				case 41:
				case 73:
				case 105:
					pos += 3;
					break;
				case 58:
				case 90:
				case 122:
					count++;
					pos += 9;
					break;
				case 60:
				case 92:
				case 124:
					pos += 9;
					break;
				case 61:
				case 93:
				case 125:
					pos += 15;
					break;
				case 59:
				case 91:
				case 123:
				{
					int firstRow = BitConverter.ToInt32(tokens, pos + 3);
					int lastRow = BitConverter.ToInt32(tokens, pos + 7);
					int firstColumn = BitHelper.amcp(tokens, pos + 11);
					int lastColumn = BitHelper.amcp(tokens, pos + 13);
					if (firstRow > lastRow)
					{
						int swap = firstRow;
						firstRow = lastRow;
						lastRow = swap;
					}
					if (firstColumn > lastColumn)
					{
						int swap = firstColumn;
						firstColumn = lastColumn;
						lastColumn = swap;
					}
					if (firstRow != lastRow)
					{
						count += lastRow - firstRow + 1;
					}
					else
					{
						count += lastColumn - firstColumn + 1;
					}
					pos += 15;
					break;
				}
				default:
					pos++;
					break;
				}
			}
			return count;
		}
		default:
			throw new RecordException(ErrorCode.azem, RecordTableEnumerator.b("", 0));
		}
	}

	private ArrayList ParseLiteral(string text)
	{
		if (text[0] == '{')
		{
			if (text[text.Length - 1] != '}')
			{
				throw new RecordException(ErrorCode.azem, RecordTableEnumerator.b("", 19));
			}
			string inner = text.Substring(1, text.Length - 2).Trim();
			if (inner == "")
			{
				throw new RecordException(ErrorCode.azem, RecordTableEnumerator.b("", 19));
			}
			ArrayList arrayList = new ArrayList();
			string[] array = CellValueHelpers.SplitQuoted(inner, ',');
			kind = ValueKind4.Array;
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = array[i].Trim();
				try
				{
					if (SpreadsheetUtilities.IsNumericLiteral(array[i]))
					{
						double value = CellTokenMapper.ParseDouble(array[i]);
						arrayList.Add(value);
					}
					else if (ErrorConverter.vyh(array[i]))
					{
						arrayList.Add(array[i]);
					}
					else if (array[i].ToUpper() == RecordTableEnumerator.b("", 19))
					{
						arrayList.Add(1.0);
					}
					else if (array[i].ToUpper() == RecordTableEnumerator.b("", 19))
					{
						arrayList.Add(0.0);
					}
					else
					{
						kind = ValueKind4.Other;
						break;
					}
				}
				catch (Exception)
				{
					throw new RecordException(ErrorCode.azem, RecordTableEnumerator.b("", 19));
				}
			}
			if (kind == ValueKind4.Other)
			{
				arrayList.Clear();
				for (int j = 0; j < array.Length; j++)
				{
					string text2 = array[j].Trim();
					if (text2 != null && text2 != "" && text2[0] == '"')
					{
						text2 = text2.Substring(1, text2.Length - 2).Trim();
					}
					arrayList.Add(text2);
				}
			}
			return arrayList;
		}
		if (text.IndexOf(',') != -1)
		{
			string[] parts = SheetValueHelpers.SplitCsvLine(text);
			if (parts.Length > 1)
			{
				BuildUnion(parts);
				return null;
			}
		}
		if (text[0] == '(' && text[text.Length - 1] == ')')
		{
			text = text.Substring(1, text.Length - 2);
		}
		tokens = EncodeFormula(text);
		if (kind != ValueKind4.Name && tokens != null)
		{
			if (tokens.Length == 17)
			{
				kind = ValueKind4.Cell;
			}
			else
			{
				kind = ValueKind4.Range;
			}
		}
		return null;
	}

	private byte[] EncodeReference(string sheetText, string address)
	{
		int num = 0;
		int num2 = 0;
		int[] array = FormulaHelper.ParseReference(workbook.Sheets(), sheetText);
		num2 = array[0];
		num = array[1];
		int num5 = address.IndexOf(':');
		int row = 0;
		int column = 0;
		byte[] array2 = null;
		int index = 0;
		if (num5 == -1)
		{
			if (TryParseCell(address, false, out row, out column))
			{
				array2 = new byte[17];
				array2[0] = 9;
				index = 4;
				array2[index] = 58;
				kind = ValueKind4.Cell;
				BitHelper.amcq(array2, index + 3, row, 0, true, false);
				BitHelper.WriteColumn(array2, index + 7, column, 0, true, false);
			}
			else
			{
				ExternalReference2 reference = workbook.rds()[num];
				int num6 = -1;
				for (int i = 0; i < reference.Parts().Count; i++)
				{
					CellRecord3 record = (CellRecord3)reference.Parts()[i];
					if (record.Text().ToUpper() == address.ToUpper())
					{
						num6 = i;
						break;
					}
				}
				if (num6 == -1)
				{
					throw new RecordException(ErrorCode.azip, RecordTableEnumerator.b("", 0));
				}
				array2 = new byte[15];
				array2[0] = 7;
				index = 4;
				array2[index] = 57;
				Array.Copy(BitConverter.GetBytes((ushort)num6 + 1), 0, array2, index + 3, 2);
				kind = ValueKind4.Name;
			}
		}
		else
		{
			kind = ValueKind4.Range;
			array2 = new byte[23];
			array2[0] = 15;
			index = 4;
			array2[index] = 59;
			string text = address.Substring(0, num5).Trim();
			TryParseCell(text, true, out row, out column);
			BitHelper.amcq(array2, index + 3, row, 0, true, false);
			BitHelper.WriteColumn(array2, index + 11, column, 0, true, false);
			string text2 = address.Substring(num5 + 1).Trim();
			TryParseCell(text2, true, out row, out column);
			BitHelper.amcq(array2, index + 7, row, 0, true, false);
			BitHelper.WriteColumn(array2, index + 13, column, 0, true, false);
		}
		Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array2, 5, 2);
		return array2;
	}

	private bool TryParseCell(string text, bool encode, out int row, out int column)
	{
		bool rowFlag = false;
		bool columnFlag = false;
		bool otherFlag = false;
		bool lastFlag = false;
		return CellRecordEncoder.TryParseCellAddress(text, out row, out column, encode, ref rowFlag, ref columnFlag, ref otherFlag, ref lastFlag);
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public bool IsReadOnly()
	{
		if (tokens != null && tokens.Length == 23)
		{
			int index = 4;
			return BitConverter.ToInt32(tokens, index + 3) != BitConverter.ToInt32(tokens, index + 7);
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public int Left()
	{
		if (tokens != null)
		{
			int index = 4;
			return BitConverter.ToInt32(tokens, index + 3);
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public int Top()
	{
		if (tokens != null)
		{
			int index = 4;
			switch (kind)
			{
			case ValueKind4.Cell:
				return BitHelper.amcp(tokens, index + 7);
			case ValueKind4.Range:
				return BitHelper.amcp(tokens, index + 11);
			default:
				return 0;
			}
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public int Width()
	{
		if (tokens != null)
		{
			int index = 4;
			switch (kind)
			{
			case ValueKind4.Cell:
				return BitConverter.ToInt32(tokens, index + 3);
			case ValueKind4.Range:
				return BitConverter.ToInt32(tokens, index + 7);
			default:
				return 0;
			}
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public int Height()
	{
		if (tokens != null)
		{
			int index = 4;
			switch (kind)
			{
			case ValueKind4.Cell:
				return BitHelper.amcp(tokens, index + 7);
			case ValueKind4.Range:
				return BitHelper.amcp(tokens, index + 13);
			}
			return 0;
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public ValueKind4 Owner()
	{
		return kind;
	}

	[System.Runtime.CompilerServices.SpecialNameAttribute]
	public void SetValueType(ValueKind4 value)
	{
		kind = value;
	}

	public void CopyWithRemap(IRecordProperties source, int sheetIndex, CopyOptions options)
	{
		FormulaExpression other = null;
		if (source is FormulaExpression)
		{
			other = (FormulaExpression)source;
		}
		else
		{
#if MELLARIO_UNSETTLED_EXPRESSIONCOPY // the copy type of the other rendering (as ParsedFormula is FormulaBuilder's): declared by no built file
			other = ((ExpressionWriter)source).pja();
#endif
		}
		kind = other.kind;
		if (other.values != null)
		{
			values = new ArrayList(other.values.Count);
			values.AddRange(other.values);
		}
		if (other.tokens == null)
		{
			tokens = null;
			return;
		}
		tokens = new byte[other.tokens.Length];
		Array.Copy(other.tokens, tokens, tokens.Length);
		if (options.zpd)
		{
			return;
		}
		bool sameWorkbook = other.workbook == workbook;
		if (options.zpf == CopyFlag.Move && sameWorkbook)
		{
			return;
		}
		int defaultReference = workbook.rdz().kjh(workbook.red(), 65535, 65535);
		if (defaultReference == -1)
		{
			defaultReference = workbook.rdz().kjg((ushort)workbook.red(), (ushort)65535, (ushort)65535);
		}
		byte[] data = tokens;
		int pos = 4;
		while (pos < data.Length - 4)
		{
			byte token = data[pos];
			switch (token)
			{
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 57:
			case 89:
			case 121:
			{
				int referenceIndex = BitConverter.ToUInt16(data, pos + 1);
				CellAddress entry = other.workbook.rdz().GetItem(referenceIndex);
				if (options.zpm[referenceIndex] != null)
				{
					referenceIndex = (int)options.zpm[referenceIndex];
					Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, data, pos + 1, 2);
				}
				if (entry.ColumnIndex == other.workbook.red())
				{
					int nameIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
					if (options.zpg[nameIndex] != null)
					{
						nameIndex = (int)options.zpg[nameIndex];
						Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, data, pos + 3, 2);
					}
				}
				pos += 7;
				break;
			}
			case 58:
			case 59:
			case 90:
			case 91:
			case 122:
			case 123:
			{
				int referenceIndex = BitConverter.ToUInt16(data, pos + 1);
				if (options.zpm[referenceIndex] != null)
				{
					referenceIndex = (int)options.zpm[referenceIndex];
					Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, data, pos + 1, 2);
				}
				else if (!sameWorkbook)
				{
					referenceIndex = RangeEvaluator.ResolveCellIndex(referenceIndex, other.workbook.Sheets(), workbook.Sheets(), options.zpm, options.zpn);
					if (referenceIndex == -1)
					{
						referenceIndex = defaultReference;
					}
					Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, data, pos + 1, 2);
				}
				if (token == 58 || token == 90 || token == 122)
				{
					pos += 9;
				}
				else
				{
					pos += 15;
				}
				break;
			}
			case 60:
			case 92:
			case 124:
				pos += 9;
				break;
			case 61:
			case 93:
			case 125:
				pos += 15;
				break;
			case 35:
			case 67:
			case 99:
			{
				int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
				if (options.zpg[nameIndex] != null)
				{
					nameIndex = (int)options.zpg[nameIndex];
					Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, data, pos + 1, 2);
				}
				pos += 5;
				break;
			}
			default:
				pos++;
				break;
			}
		}
	}

	public void Refresh()
	{
		if (tokens == null)
		{
			return;
		}
		if (!SerializerDispatch.IsValid(tokens, -1, -1, workbook.Sheets()))
		{
			return;
		}
		tokens = null;
		if (values == null)
		{
			values = new ArrayList();
			values.Add(0.0);
			kind = ValueKind4.Array;
			return;
		}
		switch (kind)
		{
		case ValueKind4.None:
		case ValueKind4.Cell:
		case ValueKind4.Range:
		case ValueKind4.Name:
		case ValueKind4.Union:
			break;
		default:
			return;
		}
		foreach (object current in values)
		{
			if (current != null && (current is string || current is bool))
			{
				kind = ValueKind4.Other;
				return;
			}
		}
		kind = ValueKind4.Array;
	}

#if MELLARIO_UNSETTLED_EXPRESSIONCOPY // returns that copy type (XmlReader.cs's ExpressionWriter is another class); its one caller Worksheet2.2.cs is out
	internal ExpressionWriter CloneExpression()
	{
		ExpressionWriter writer = new ExpressionWriter(workbook, context);
		if (values != null)
		{
			writer.piz(new ArrayList());
			writer.__n4e07408562bedb8b60ce05c1().AddRange(values);
		}
		if (tokens != null)
		{
			writer.piz(TableEncoder.Transform(tokens, -1));
		}
		writer.piz(kind);
		return writer;
	}
#endif
}
