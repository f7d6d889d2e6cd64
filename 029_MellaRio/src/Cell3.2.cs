/*
 * Holds one spreadsheet cell's value, typed setters, and the steps that keep related state in step
 * when the value changes, is written out, or moves. Every public setter first calls ResolveValue,
 * which releases or unlinks the previous value (formula payload, shared string, array block,
 * children and dependents) before the new one is stored. SetObject and SetText route arbitrary
 * input to the narrower setters by runtime type or by parsing. Serialize writes a formula cell's
 * records to a stream, and UpdateFrom, UpdateRow and Apply rewrite formula references after a cell
 * is copied or columns shift.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell3
{
	/// <summary>
	/// Starts at -1, and SetColumn puts it back to -1 whenever the cell is moved to another column.
	/// </summary>
	internal int Position = -1;

	internal Cell3(int row, short column, SheetDataWriter writer)
	{
		Row = row;
		Column = column;
		Workbook = writer;
		// Raises the writer's DefaultStyle to this column when the column is larger, so it holds
		// the largest column seen by this constructor.
		if (column > writer.DefaultStyle)
		{
			writer.set_DefaultStyle(column);
		}
	}

	internal Cell3(SheetDataWriter writer)
	{
		Workbook = writer;
	}

	/// <summary>
	/// Drops the value without calling ResolveValue, so nothing linked to the old value is released
	/// here.
	/// </summary>
	internal virtual void SetColumn(int column)
	{
		Value = null;
		Position = -1;
		Column = (short)column;
	}

	public void SetBoolean(bool value)
	{
		ResolveValue();
		Value = ((!value) ? ((object)SpreadsheetConstants.FalseValue) : ((object)SpreadsheetConstants.TrueValue));
	}

	public void SetInt(int value)
	{
		ResolveValue();
		// Zero is stored as the shared ZeroInt constant rather than a newly boxed integer.
		Value = ((value != 0) ? ((object)value) : ((object)SpreadsheetConstants.ZeroInt));
	}

	public void SetNumber(double value)
	{
		ResolveValue();
		// NaN and either infinity cannot be stored as a number, so the cell receives an empty
		// string instead.
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			Value = "";
			return;
		}
		Value = ((value == 0.0) ? SpreadsheetConstants.ZeroDouble : ((object)value));
	}

	/// <summary>
	/// Unlike SetNumber, this skips ResolveValue and the NaN/infinity check, so the caller must
	/// already have cleared the old value.
	/// </summary>
	internal void SetDouble(double value)
	{
		Value = ((value != 0.0) ? ((object)value) : ((object)SpreadsheetConstants.ZeroDouble));
	}

	internal bool IsEmpty()
	{
		if (Value == null)
		{
			return true;
		}
		if (ValueKind() != CellKind6.String)
		{
			return false;
		}
		// A string value counts as empty only when its display text is "".
		return GetDisplayText() == "";
	}

	internal void ResolveValue()
	{
		// When this flag is set, the old value is released together with everything linked to it;
		// otherwise only array blocks and strings are handled.
		if (Workbook.Workbook.rdq().acxk)
		{
			// A formula cell's Value is a ResourceEntry, and its payload is written back through
			// BinaryFieldCodec before Value is cleared.
			if (HasFormula())
			{
				CopyBlockValues();
				Workbook.Workbook.rdq().acxl.yno(this);
				Weight((byte)0);
				if (Workbook.Workbook.rdq().acxm != null)
				{
					Workbook.Workbook.rdq().acxm.vec(this);
				}
				ResourceEntry entry = (ResourceEntry)Value;
				byte[] payload = entry.Payload;
				BinaryFieldCodec.WriteRecord(payload, -1, -1, this);
				Workbook.Workbook.rdq().acxm.vec(this);
				Value = null;
				return;
			}
			if (ValueType() == CellType2.String)
			{
				Workbook.Workbook.rbd.aqbb(Value, this);
			}
			Value = null;
			if (Workbook.Workbook.rdq().acxm != null)
			{
				Workbook.Workbook.rdq().acxm.vec(this);
			}
			// Child cells and dependent cells are each passed to yno and have their weight reset
			// to zero, the same as this cell in the formula branch.
			IEnumerator enumerator = GetChildEnumerator();
			if (enumerator != null)
			{
				while (enumerator.MoveNext())
				{
					Cell3 current = (Cell3)enumerator.Current;
					Workbook.Workbook.rdq().acxl.yno(current);
					current.Weight((byte)0);
				}
			}
			if (Dependents.Count > 0)
			{
				foreach (Cell3 dependent in Dependents)
				{
					Workbook.Workbook.rdq().acxl.yno(dependent);
					dependent.Weight((byte)0);
				}
			}
		}
		else if (Value != null)
		{
			switch (ValueKind())
			{
			case CellKind6.Array:
				CopyBlockValues();
				break;
			case CellKind6.String:
				Workbook.Workbook.rbd.aqbb(Value, this);
				break;
			}
			Value = null;
		}
	}

	public void SetText(string text, bool parse, bool applyFormat)
	{
		ResolveValue();
		// Null, empty, or unparsed text is stored as a plain string without reaching the parser.
		if (text == null || text == "" || !parse)
		{
			SetStringValue(text);
			return;
		}
		CellSpan span = CellParser.irc(text, Workbook.Workbook.rdq().acyd());
		if (span == null)
		{
			SetStringValue(text);
			return;
		}
		// The parsed value goes through SetObject, so a parsed number or date takes the same path
		// as a typed value.
		SetObject(span.alup());
		if (applyFormat)
		{
			// The second part of the parse result becomes the text of a new shape, which is then
			// applied to the cell.
			SheetShape shape = BuildNode();
			shape.Text(span.aluq());
			UpdateCells(shape);
		}
	}

	public void SetTextWithFlag(string text, bool parse)
	{
		SetText(text, parse, false);
	}

	public virtual void SetStringValue(string text)
	{
		ResolveValue();
		if (text != null)
		{
			// A leading apostrophe forces text storage: "'123" is stored as the string "123", and
			// its shape is marked with IsLayoutLocked(true).
			if (text.Length > 0 && text[0] == '\'')
			{
				SheetShape shape = BuildNode();
				shape.IsLayoutLocked(true);
				text = text.Substring(1);
				ResolveIndex(shape);
			}
			SetLongText(text);
		}
	}

	internal void SetLongText(string text)
	{
		// When vyh accepts the text it is kept directly in Value; other text goes to the string
		// store after the length check.
		bool flag = ErrorConverter.vyh(text);
		if (!flag)
		{
			// When the xgv option is on, text longer than 32767 characters throws StringTooLong
			// with the cell address.
			if (Sheet().jso().acyd().xgv() && text.Length > 32767)
			{
				throw new RecordException(ErrorCode.StringTooLong, Address() + RecordTableEnumerator.b("", 16));
			}
			Workbook.Workbook.rbd.aqbb(text, this);
		}
		else
		{
			Value = text;
		}
	}

	public void SetDateTime(DateTime value)
	{
		ResolveValue();
		double num = DateConverter.asia(value, Workbook.Workbook.rdq().acyd().xga());
		// A negative serial number is stored as text, using the cell's number format when the
		// shape has one and DateTime.ToString otherwise.
		if (num < 0.0)
		{
			SheetShape shape = GetRoot();
			string text = ((shape.HasNumericFormat() ? FormatValue(shape, value) : value.ToString()));
			SetStringValue(text);
		}
		else
		{
			SetNumber(num);
		}
	}

	private static string FormatValue(SheetShape shape, object value)
	{
		ArrayOperation options = shape.Drawing().rdq().acyd();
		bool xef = options.xef;
		return NumberFormatter.abnq(shape.LevelByte(), shape.Text(), value, options.xga(), options.xhi(), options.xhj(), xef);
	}

	public DateTime AsDateTime()
	{
		if (Value == null)
		{
			throw new RecordException(ErrorCode.InvalidCast, RecordTableEnumerator.b("", 18) + Address());
		}
		object obj = Value;
		// For a ResourceEntry the stored Origin is converted, and a null Origin is an invalid
		// cast.
		if (obj is ResourceEntry)
		{
			obj = ((ResourceEntry)Value).Origin;
			if (obj == null)
			{
				throw new RecordException(ErrorCode.InvalidCast, RecordTableEnumerator.b("", 18) + Address());
			}
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Int32:
			// Integer and double values are treated as serial numbers and converted with the same
			// xga option used by SetDateTime.
			return DateConverter.asia((double)(int)obj, Workbook.Workbook.rdq().acyd().xga());
		case TypeCode.Double:
			return DateConverter.asia((double)obj, Workbook.Workbook.rdq().acyd().xga());
		case TypeCode.DateTime:
			return (DateTime)obj;
		default:
			throw new RecordException(ErrorCode.InvalidCast, RecordTableEnumerator.b("", 18) + Address());
		}
	}

	public void SetObject(object value)
	{
		ResolveValue();
		if (value == null)
		{
			return;
		}
		Type type = value.GetType();
		switch (Type.GetTypeCode(type))
		{
		case TypeCode.Byte:
			SetInt((int)(byte)value);
			return;
		case TypeCode.Boolean:
			SetBoolean(ValueConverter2.ToBool(value));
			return;
		case TypeCode.UInt16:
			SetInt((int)(ushort)value);
			return;
		case TypeCode.UInt32:
			// Values up to 536870911 are stored as integers and larger ones as doubles; for
			// example 600000000u goes to SetNumber.
			if ((uint)value <= 536870911)
			{
				SetInt(ValueConverter2.ToInt((uint)value));
			}
			else
			{
				SetNumber((uint)value);
			}
			return;
		case TypeCode.UInt64:
			if ((ulong)value <= 536870911)
			{
				SetInt(ValueConverter2.ToInt((ulong)value));
			}
			else
			{
				SetNumber((ulong)value);
			}
			return;
		case TypeCode.SByte:
			SetInt((int)(sbyte)value);
			return;
		case TypeCode.Int16:
			SetInt((short)value);
			return;
		case TypeCode.Int32:
			SetInt(ValueConverter2.ToInt(value));
			return;
		case TypeCode.Int64:
		{
			long num = (long)value;
			// Only longs within plus or minus 536870911 become integers; -600000000 is stored as a
			// double.
			if (num >= -536870911 && num <= 536870911)
			{
				SetInt((int)num);
			}
			else
			{
				SetNumber(num);
			}
			return;
		}
		case TypeCode.Single:
			SetNumber((float)value);
			return;
		case TypeCode.Double:
			SetNumber(ValueConverter2.ToDouble(value));
			return;
		case TypeCode.Decimal:
			SetNumber(ValueConverter2.ToDouble((decimal)value));
			return;
		case TypeCode.DateTime:
			this.SetDateTime((DateTime)value);
			return;
		case TypeCode.String:
			SetStringValue((string)value);
			return;
		case TypeCode.Char:
			SetStringValue(((char)value).ToString());
			return;
		// Null-like type codes only clear the cell, leaving it without a value.
		case TypeCode.Empty:
		case TypeCode.DBNull:
			ResolveValue();
			return;
		default:
			SetStringValue(value.ToString());
			return;
		}
	}

	internal void Serialize(ref byte[] buffer, ref int length, int styleIndex, BinaryStreamWriter writer)
	{
		// Only valid for formula cells, since Value is cast to ResourceEntry; a null payload
		// writes nothing.
		ResourceEntry entry = (ResourceEntry)Value;
		try
		{
			if (entry.Payload == null)
			{
				return;
			}
			// Bytes already buffered are written first and the buffer is replaced with a new one
			// of the same size, keeping the earlier data ahead of this cell's records.
			if (length != 0)
			{
				writer.Write(buffer, length);
				length = 0;
				buffer = new byte[buffer.Length];
			}
			FormulaCellPacket cellRecord = new FormulaCellPacket(entry.Payload);
			cellRecord.WriteCell((ushort)Row, (byte)Column, (ushort)styleIndex, entry.Origin, IsLinked(), Workbook.Workbook.rdq().acyd().xei, Workbook.Workbook.rdq().acyd().xga());
			cellRecord.WriteTo(writer);
			// Content, when present, is written as either a format record or an image record
			// depending on aboi; otherwise an Owner produces an external record.
			if (entry.Content != null)
			{
				if (entry.Content.aboi())
				{
					DataFormatRecord formatRecord = new DataFormatRecord();
					formatRecord.akil(entry.Content);
					formatRecord.WriteTo(writer);
				}
				else
				{
					ImageRecord2 imageRecord = new ImageRecord2();
					imageRecord.WriteImage(entry.Content);
					imageRecord.WriteTo(writer);
				}
			}
			else if (entry.Owner != null)
			{
				ExternalRecord externalRecord = new ExternalRecord(entry.Owner);
				externalRecord.WriteTo(writer);
			}
			object origin = entry.Origin;
			if (origin == null)
			{
				return;
			}
			string text = null;
			// A string origin is written as a string record unless vyg accepts it; an AnchorTag
			// origin writes its Label.
			if (origin is string)
			{
				text = (string)origin;
				if (ErrorConverter.vyg(text))
				{
					return;
				}
			}
			else if (origin is AnchorTag)
			{
				text = ((AnchorTag)origin).Label;
			}
			if (text != null)
			{
				StringRecord2 stringRecord = new StringRecord2(text);
				stringRecord.WriteTo(writer);
			}
		}
		catch (OutOfMemoryException ex)
		{
			throw ex;
		}
		catch (Exception)
		{
			throw new RecordException(ErrorCode.SaveFailed, string.Concat(new string[6]
			{
				RecordTableEnumerator.b("", 7),
				entry.Name,
				RecordTableEnumerator.b("", 7),
				Workbook.GetOptions().jsx(),
				RecordTableEnumerator.b("", 7),
				Address()
			}));
		}
	}

	public int GetRow()
	{
		return Row;
	}

	internal void SetRow(ushort row)
	{
		Row = row;
	}

	public int GetColumn()
	{
		return Column;
	}

	internal void UpdateFrom(Cell3 source)
	{
		MergeFrom(source);
		if (!source.HasFormula())
		{
			return;
		}
		if (source.IsLinked())
		{
			SetText(source.GetText());
		}
		// Formula references are shifted by the column difference; a source at column 3 copied to
		// column 5 shifts them by 2.
		if (source.Column != Column)
		{
			ResourceEntry entry = (ResourceEntry)Value;
			entry.Name = null;
			BinaryFieldCodec.WriteFrame(Workbook.Workbook, 0, 0, 0, Column, Column - source.Column, source.Column, entry.Payload, -1, -1);
		}
	}

	internal void UpdateRow(Cell3 source)
	{
		MergeFrom(source);
		if (!source.HasFormula())
		{
			return;
		}
		if (source.IsLinked())
		{
			SetText(source.GetText());
		}
		// The same adjustment as UpdateFrom but along rows: a source at row 10 copied to row 12
		// shifts references by 2.
		if (source.Row != Row)
		{
			ResourceEntry entry = (ResourceEntry)Value;
			entry.Name = null;
			BinaryFieldCodec.WriteFrame(Workbook.Workbook, Row, Row - source.Row, source.Row, 0, 0, 0, entry.Payload, -1, -1);
		}
	}

	internal void Apply(int start, int count, SheetContext context, bool shift)
	{
		int oldColumn = Column;
		// With shift set, cells at or after start move right by count: for start 4 and count 2,
		// column 6 becomes 8 and column 3 stays.
		if (shift && Column >= start)
		{
			Column = (short)(Column + count);
		}
		int newColumn = Column;
		if (!HasFormula())
		{
			return;
		}
		ResourceEntry entry = (ResourceEntry)Value;
		// Clearing Name and passing both the old and new column lets the Content or payload
		// references follow the move.
		entry.Name = null;
		if (entry.Content != null)
		{
			entry.Content.abog(context, shift, oldColumn, newColumn, count, start);
		}
		else
		{
			BinaryFieldCodec.WriteFieldsChecked(context, shift, start, count, oldColumn, newColumn, -1, -1, entry.Payload);
		}
	}
}
