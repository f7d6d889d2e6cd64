/*
 * Holds and converts a spreadsheet cell's value. The typed setters normalize input into Value,
 * using shared constants for zero and booleans. ReadRecord and WriteRecord convert between a raw
 * binary record and an Entry2 wrapper that holds formula content and its cached result. Every
 * public setter first calls DetachFromSheet, which releases what the previous Value held before
 * the new value is assigned. SetObject dispatches on the runtime type code to the narrower
 * setters, and text goes through ParseAndSetText and SetStringValue.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell
{
	/// <summary>
	/// Starts at -1, and ResetColumn puts it back to -1; no other method here changes it.
	/// </summary>
	internal int CompareResult = -1;

	internal void ReadRecord(byte[] record, Session session)
	{
		// The first 20 bytes are a fixed header and the rest becomes the Entry2 content, so a
		// record shorter than 20 bytes gives a negative array length and throws.
		byte[] data = new byte[record.Length - 20];
		Array.Copy(record, 20, data, 0, data.Length);
		// Bytes 12 and 13 both 0xFF, with byte 6 in 0–3, mark a non-numeric result whose kind is
		// byte 6 and whose payload is byte 8; for example, byte 6 = 1 and byte 8 = 0 gives
		// FalseValue. Case 0 leaves Value as it was.
		if (record[12] == byte.MaxValue && record[13] == byte.MaxValue && record[6] <= 3)
		{
			switch (record[6])
			{
			case 0:
				break;
			case 1:
				Value = ((record[8] != 0) ? ExcelConstants.TrueValue : ExcelConstants.FalseValue);
				break;
			case 2:
				Value = CodeConverter.ByteToText(record[8]);
				break;
			case 3:
				Value = null;
				break;
			}
		}
		else
		{
			// Eight bytes from offset 6 are read in machine byte order; a result of 0.0 is
			// replaced by the shared ZeroValue constant.
			double number = BitConverter.ToDouble(record, 6);
			Value = ((number == 0.0) ? ExcelConstants.ZeroValue : (number));
		}
		// The decoded result is wrapped together with the content bytes, so from here on Value is
		// always an Entry2.
		Value = new Entry2(null, data, Value);
		// Content starting 5, 0, 1 names another cell; if that cell is a record cell whose handle
		// passes abqx, this wrapper is marked loaded. Content shorter than three bytes throws
		// here.
		if (data[0] == 5 && data[1] == 0 && data[2] == 1)
		{
			int row = 0;
			int column = 0;
			context.Context().rhn().kkk(data, out row, out column);
			Cell cell = context.GetCellOrCreate(row, column);
			if (cell != null && cell.IsRecord() && cell.Handle() != null && cell.Handle().abqx())
			{
				((Entry2)Value).IsLoaded = true;
			}
		}
	}

	/// <summary>
	/// Widens the allocator's StoredWidth to cover this column; for example, a width of 10 and
	/// column 12 give 12.
	/// </summary>
	internal Cell(int row, short column, Allocator allocator)
	{
		rowIndex = row;
		columnIndex = column;
		context = allocator;
		if (column > allocator.StoredWidth)
		{
			allocator.StoredWidth = column;
		}
	}

	internal Cell(Allocator allocator)
	{
		context = allocator;
	}

	/// <summary>
	/// Clears the value without DetachFromSheet, so nothing the old value held is released.
	/// </summary>
	internal virtual void ResetColumn(int column)
	{
		Value = null;
		CompareResult = -1;
		columnIndex = (short)column;
	}

	public void SetBoolean(bool value)
	{
		DetachFromSheet();
		Value = (value ? ExcelConstants.TrueValue : ExcelConstants.FalseValue);
	}

	public void SetInteger(int value)
	{
		DetachFromSheet();
		Value = ((value != 0) ? (value) : ExcelConstants.ZeroValue);
	}

	public void SetNumber(double value)
	{
		DetachFromSheet();
		// NaN and both infinities store a fixed string instead of a number.
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			Value = RecordTableEnumerator.b("魑ꡛ嚝ᅟၡ槣\ue123ᩥ暧啩㵫㩭꙯哱䩳䙵╷ᑹﵻူ㽽懿ᩁ\ueac3居㕇㽉", 11);
		}
		else
		{
			Value = ((value != 0.0) ? (value) : ExcelConstants.ZeroDoubleValue);
		}
	}

	/// <summary>
	/// Unlike SetNumber, this neither detaches the old value nor checks for NaN or infinity.
	/// </summary>
	internal void SetDoubleValue(double value)
	{
		Value = ((value != 0.0) ? (value) : ExcelConstants.ZeroDoubleValue);
	}

	/// <summary>
	/// True for null, or for a string-kind value whose display text is empty; any other kind gives
	/// false.
	/// </summary>
	internal bool IsEmptyString()
	{
		if (Value == null)
		{
			return true;
		}
		if (ValueKind2() != FillMode3.String)
		{
			return false;
		}
		return DisplayText() == "";
	}

	/// <summary>
	/// Two paths, chosen by the adaa flag. When it is set, a record cell refreshes shared formulas,
	/// has its mode reset, has its content written out through SerializerDispatch, and is cleared.
	/// A non-record cell drops its string entry and resets the mode of its children and of every
	/// cell in Cells. When the flag is clear, only formulas and strings need releasing before Value
	/// is nulled.
	/// </summary>
	internal void DetachFromSheet()
	{
		if (context.Context().rgl().adaa)
		{
			if (IsRecord())
			{
				RefreshSharedFormulas();
				context.Context().rgl().adab.yqd(this);
				SetMode(0);
				if (context.Context().rgl().adac != null)
				{
					context.Context().rgl().adac.vgq(this);
				}
				Entry2 entry = (Entry2)Value;
				byte[] content = entry.Content;
				SerializerDispatch.WriteBlock(content, -1, -1, this);
				context.Context().rgl().adac.vgq(this);
				Value = null;
				return;
			}
			if (ValueKind() == ValueKind8.String)
			{
				context.Context().rdt.RemoveWithWriter(Value, this);
			}
			Value = null;
			if (context.Context().rgl().adac != null)
			{
				context.Context().rgl().adac.vgq(this);
			}
			IEnumerator children = EnumerateChildren();
			if (children != null)
			{
				while (children.MoveNext())
				{
					Cell child = (Cell)children.Current;
					context.Context().rgl().adab.yqd(child);
					child.SetMode(0);
				}
			}
			if (Cells.Count <= 0)
			{
				return;
			}
			foreach (Cell cell in Cells)
			{
				context.Context().rgl().adab.yqd(cell);
				cell.SetMode(0);
			}
			return;
		}
		if (Value == null)
		{
			return;
		}
		switch (ValueKind2())
		{
		case FillMode3.Formula:
			RefreshSharedFormulas();
			break;
		case FillMode3.ArrayFormula:
			break;
		case FillMode3.String:
			context.Context().rdt.RemoveWithWriter(Value, this);
			break;
		}
		Value = null;
	}

	/// <summary>
	/// Null or empty text skips resolution. With resolve, a matching annotation supplies the value,
	/// and, when applyLabel is set, its label goes into a cloned format applied through Seek; with
	/// no match, the text is stored as is.
	/// </summary>
	public void SetTextValue(string text, bool resolve, bool applyLabel)
	{
		Annotation annotation = null;
		DetachFromSheet();
		if (text == null || text == "")
		{
			ParseAndSetText(text);
			return;
		}
		if (resolve)
		{
			annotation = RecordParser3.ResolveEntry(text, context.Context().rgl().adat());
			if (annotation != null)
			{
				SetObject(annotation.GetValue());
				if (applyLabel)
				{
					CellFormat7 format = CloneRange();
					format.Name2(annotation.GetLabel());
					Seek(format);
				}
			}
			else
			{
				ParseAndSetText(text);
			}
		}
		else
		{
			ParseAndSetText(text);
		}
	}

	public void SetText(string text, bool resolve)
	{
		this.SetTextValue(text, resolve, false);
	}

	public virtual void ParseAndSetText(string text)
	{
		DetachFromSheet();
		if (text == null)
		{
			return;
		}
		// A leading apostrophe is removed and recorded as a format flag instead; for example,
		// "'123" stores the string "123".
		if (text.Length > 0 && text[0] == '\'')
		{
			CellFormat7 format = CloneRange();
			format.IsVisible(true);
			text = text.Substring(1);
			this.CompareKey(format);
		}
		SetStringValue(text);
	}

	/// <summary>
	/// Identifiers are stored directly in Value; other text goes into the rdt store, which first
	/// throws for strings longer than 32767 characters when saving is enabled.
	/// </summary>
	internal void SetStringValue(string text)
	{
		if (CodeConverter.IsValidIdentifier(text))
		{
			Value = text;
			return;
		}
		if (Worksheet().jvg().adat().IsSaveEnabled() && text.Length > 32767)
		{
			throw new CriteriaException(StatusCode.StringTooLong, Address() + RecordTableEnumerator.b("轮堯䉱䅳㭵噷噹", 9));
		}
		context.Context().rdt.WriteEntry(text, this);
	}

	public void SetDateTime(DateTime value)
	{
		DetachFromSheet();
		// A negative serial means the date has no serial form, so it is stored as text: formatted
		// when the cell format has IsAutoWrap set, otherwise through DateTime.ToString.
		double serial = FormatDetector.ToSerialDate(value, context.Context().rgl().adat().IsReadOnly());
		if (!(serial < 0.0))
		{
			SetNumber(serial);
			return;
		}
		CellFormat7 format = GetRecord2();
		string text = null;
		if (!format.IsAutoWrap())
		{
			text = value.ToString();
		}
		else
		{
			text = FormatValue(format, value);
		}
		ParseAndSetText(text);
	}

	private static string FormatValue(CellFormat7 format, object value)
	{
		WorkbookOptions2 options = format.Workbook().rgl().adat();
		bool isSaved = options.IsSaved;
		return FormatHelper.FormatByTypeCode(format.OutlineLevel(), format.Name(), value, options.IsReadOnly(), (CultureCode)options.ActiveFormat(), options.Culture(), isSaved);
	}

	/// <summary>
	/// An Entry2 is unwrapped to its cached result. Int32 and Double are treated as date serials,
	/// DateTime is returned as is, and anything else, strings included, throws InvalidCast.
	/// </summary>
	public DateTime DateValue()
	{
		if (Value == null)
		{
			throw new CriteriaException(StatusCode.InvalidCast, RecordTableEnumerator.b("츸崺䣼䩾Ꙁ僃㑅戇戉罋㡍㵏㙑罓", 16) + Address());
		}
		object value = Value;
		if (value is Entry2)
		{
			value = ((Entry2)Value).Value;
		}
		if (value == null)
		{
			throw new CriteriaException(StatusCode.InvalidCast, RecordTableEnumerator.b("츸崺䣼䩾Ꙁ僃㑅戇戉罋㡍㵏㙑罓", 16) + Address());
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Int32:
			return FormatDetector.ToDateTimeValue((int)value, context.Context().rgl().adat().IsReadOnly());
		case TypeCode.Double:
			return FormatDetector.ToDateTimeValue((double)value, context.Context().rgl().adat().IsReadOnly());
		case TypeCode.DateTime:
			return (DateTime)value;
		default:
			throw new CriteriaException(StatusCode.InvalidCast, RecordTableEnumerator.b("츸崺䣼䩾Ꙁ僃㑅戇戉罋㡍㵏㙑罓", 16) + Address());
		}
	}

	public void SetObject(object value)
	{
		DetachFromSheet();
		if (value == null)
		{
			return;
		}
		Type type = value.GetType();
		switch (Type.GetTypeCode(type))
		{
		case TypeCode.Empty:
		// The value was already detached above, so this call only repeats it and stores nothing.
		case TypeCode.DBNull:
			DetachFromSheet();
			return;
		case TypeCode.Boolean:
			SetBoolean(ValueConverter.ToBoolean(value));
			return;
		case TypeCode.Char:
			ParseAndSetText(((char)value).ToString());
			return;
		case TypeCode.SByte:
			SetInteger((sbyte)value);
			return;
		case TypeCode.Byte:
			SetInteger((byte)value);
			return;
		case TypeCode.Int16:
			SetInteger((short)value);
			return;
		case TypeCode.UInt16:
			SetInteger((ushort)value);
			return;
		case TypeCode.Int32:
			SetInteger(ValueConverter.ToInt32(value));
			return;
		case TypeCode.UInt32:
			// 536870911 is 2^29−1; values up to it are stored as integers and larger ones as
			// doubles, so 600000000u goes to SetNumber.
			if ((uint)value <= 536870911u)
			{
				SetInteger(ValueConverter.ToInt32((uint)value));
			}
			else
			{
				SetNumber((uint)value);
			}
			return;
		case TypeCode.Int64:
		{
			long number = (long)value;
			// The bound is symmetric, so -536870912 is stored as a double even though it fits in
			// an int.
			if (number > 536870911 || number < -536870911)
			{
				SetNumber(number);
			}
			else
			{
				SetInteger((int)number);
			}
			return;
		}
		case TypeCode.UInt64:
			if ((ulong)value <= 536870911uL)
			{
				SetInteger(ValueConverter.ToInt32((ulong)value));
			}
			else
			{
				SetNumber((ulong)value);
			}
			return;
		case TypeCode.Single:
			SetNumber((double)(float)value);
			return;
		case TypeCode.Double:
			SetNumber(ValueConverter.ToDouble(value));
			return;
		case TypeCode.Decimal:
			SetNumber(ValueConverter.ToDouble((decimal)value));
			return;
		case TypeCode.DateTime:
			this.SetDateTime((DateTime)value);
			return;
		case TypeCode.String:
			ParseAndSetText((string)value);
			return;
		default:
			ParseAndSetText(value.ToString());
			return;
		}
	}

	/// <summary>
	/// Writes this cell as a formula-result record, followed by either the handle's data or range
	/// record, or the owner's region header, and then the string result.
	/// </summary>
	internal void WriteRecord(ref byte[] buffer, ref int length, int index, BinaryStreamWriter writer)
	{
		Entry2 entry = (Entry2)Value;
		try
		{
			if (entry.Content == null)
			{
				return;
			}
			// Buffered bytes are flushed first so that they precede this record in the stream; the
			// buffer is then replaced by a fresh one of the same size.
			if (length != 0)
			{
				writer.Write(buffer, length);
				length = 0;
				buffer = new byte[buffer.Length];
			}
			FormulaResultRecord resultRecord = new FormulaResultRecord(entry.Content);
			// The row is narrowed to ushort and the column to byte.
			resultRecord.WriteCellValue((ushort)rowIndex, (byte)columnIndex, (ushort)index, entry.Value, IsDirty(), context.Context().rgl().adat().Flags, context.Context().rgl().adat().IsReadOnly());
			resultRecord.WriteTo(writer);
			if (entry.Handle != null)
			{
				if (entry.Handle.abqx())
				{
					DataRecordWriter2 dataWriter = new DataRecordWriter2();
					dataWriter.WriteDataRecord(entry.Handle);
					dataWriter.WriteTo(writer);
				}
				else
				{
					RangeRecord rangeRecord = new RangeRecord();
					rangeRecord.WriteRange(entry.Handle);
					rangeRecord.WriteTo(writer);
				}
			}
			else if (entry.Owner != null)
			{
				RegionHeaderMessage header = new RegionHeaderMessage(entry.Owner);
				header.WriteTo(writer);
			}
			object result = entry.Value;
			if (result == null)
			{
				return;
			}
			string text = null;
			// Strings that are known keys are not written as a text packet; a RecordKey result
			// contributes its Name instead.
			if (result is string)
			{
				text = (string)result;
				if (CodeConverter.IsKnownKey(text))
				{
					return;
				}
			}
			else if (result is RecordKey)
			{
				text = ((RecordKey)result).Name;
			}
			if (text != null)
			{
				TextPacket packet = new TextPacket(text);
				packet.WriteTo(writer);
			}
		}
		catch (OutOfMemoryException ex)
		{
			throw ex;
		}
		catch (Exception)
		{
			throw new CriteriaException(StatusCode.SaveFailed, string.Concat(new string[6]
			{
				RecordTableEnumerator.b("魑ꡛऽ嵟颡", 15),
				entry.Name,
				RecordTableEnumerator.b("魑ꡛऽ嵟颡", 15),
				context.Document().jvp(),
				RecordTableEnumerator.b("魑ꡛऽ嵟颡", 15),
				Address()
			}));
		}
	}

	public int Row()
	{
		return rowIndex;
	}

	/// <summary>
	/// Sets the row directly; the column and the allocator's width are left unchanged.
	/// </summary>
	internal void SetRow(ushort row)
	{
		rowIndex = row;
	}

	public int Column()
	{
		return columnIndex;
	}
}
