/*
 * Moves a cell when rows or columns are shifted, inserted or deleted, passes those changes on to
 * the cell's stored record, and reports what kind of value the cell holds. The position methods
 * update rowIndex or columnIndex first. Only when Value is an Entry2 do they clear the entry's
 * Name and hand old and new coordinates, entry.Content and, where present, entry.Handle to
 * SerializerDispatch. InsertRows, DeleteRows, InsertColumns and DeleteColumns each end in
 * RaiseChange, which picks the SerializerDispatch call for each ChangeKind. ClassifyValue,
 * ValueKind and ReadNumber map the runtime type of Value to a kind.
 */
using System;
using System.Collections.Generic;

internal partial class Cell
{
	/// <summary>
	/// Merges other into this cell first. The rest runs only when other holds a record: dirty text
	/// is copied, and if the columns differ a frame is written with this column, the difference and
	/// other's column. For example, this column 5 and other column 3 give 5, 2, 3, with the row
	/// slots zero.
	/// </summary>
	internal void ApplyColumnDelta(Cell other)
	{
		this.Merge(other);
		if (!other.IsRecord())
		{
			return;
		}
		if (other.IsDirty())
		{
			this.Text(other.Text());
		}
		if (other.columnIndex == this.columnIndex)
		{
			return;
		}
		Entry2 entry = (Entry2)this.Value;
		entry.Name = null;
		SerializerDispatch.WriteFrame(this.context.Context(), 0, 0, 0, (int)this.columnIndex, this.columnIndex - other.columnIndex, (int)other.columnIndex, entry.Content, -1, -1);
	}

	/// <summary>
	/// Row counterpart of ApplyColumnDelta: the row values fill the first three slots and the
	/// column slots are zero.
	/// </summary>
	internal void ApplyRowDelta(Cell other)
	{
		this.Merge(other);
		if (!other.IsRecord())
		{
			return;
		}
		if (other.IsDirty())
		{
			this.Text(other.Text());
		}
		if (other.rowIndex == this.rowIndex)
		{
			return;
		}
		Entry2 entry = (Entry2)this.Value;
		entry.Name = null;
		SerializerDispatch.WriteFrame(this.context.Context(), this.rowIndex, this.rowIndex - other.rowIndex, other.rowIndex, 0, 0, 0, entry.Content, -1, -1);
	}

	/// <summary>
	/// With moveSelf, only cells at or past start move, by count. For example, start 4 and count 2
	/// move column 6 to 8 and leave column 3 alone. An unmoved record cell is still handed to the
	/// entry, with equal old and new columns.
	/// </summary>
	internal void ShiftColumns(int start, int count, Worksheet2 sheet, bool moveSelf)
	{
		int oldColumn = this.columnIndex;
		if (moveSelf && this.columnIndex >= start)
		{
			this.columnIndex = (short)(this.columnIndex + count);
		}
		int newColumn = this.columnIndex;
		// The position is updated before this check, so cells without a record still move.
		if (!this.IsRecord())
		{
			return;
		}
		Entry2 entry = (Entry2)this.Value;
		entry.Name = null;
		if (entry.Handle != null)
		{
			entry.Handle.ShiftColumns(sheet, moveSelf, oldColumn, newColumn, count, start);
		}
		SerializerDispatch.WriteBody(sheet, moveSelf, start, count, oldColumn, newColumn, -1, -1, entry.Content);
	}

	/// <summary>
	/// Row counterpart of ShiftColumns, writing through WriteHeader instead of WriteBody.
	/// </summary>
	internal void ShiftRows(int start, int count, Worksheet2 sheet, bool moveSelf)
	{
		int oldRow = this.rowIndex;
		if (moveSelf && this.rowIndex >= start)
		{
			this.rowIndex += count;
		}
		int newRow = this.rowIndex;
		if (!this.IsRecord())
		{
			return;
		}
		Entry2 entry = (Entry2)this.Value;
		entry.Name = null;
		if (entry.Handle != null)
		{
			entry.Handle.ShiftRows(sheet, moveSelf, oldRow, newRow, count, start);
		}
		SerializerDispatch.WriteHeader(sheet, moveSelf, start, count, oldRow, newRow, -1, -1, entry.Content);
	}

	/// <summary>
	/// FirstY..LastY bound the column and FirstX bounds the row. For example, FirstX 10, FirstY 2,
	/// LastY 4 and count 3 move a cell at row 12, column 3 to row 15, but leave column 5 untouched.
	/// The coordinates captured before the move go to RaiseChange.
	/// </summary>
	internal void InsertRows(RangeBounds bounds, int count, Worksheet2 sheet, bool option)
	{
		int oldRow = this.rowIndex;
		int oldColumn = this.columnIndex;
		if (this.columnIndex >= bounds.FirstY && this.columnIndex <= bounds.LastY && this.rowIndex >= bounds.FirstX)
		{
			this.rowIndex += count;
		}
		this.RaiseChange(ChangeKind.InsertRows, bounds, count, sheet, option, oldRow, oldColumn);
	}

	/// <summary>
	/// Returns 2 for a cell inside the deleted block, without moving it or raising a change.
	/// Returns 1 for a cell below the block, which moves up by count, and 0 otherwise. For example,
	/// FirstX 5, LastX 7 and count 3 give 2 for row 6, and row 9 becomes row 6 with result 1.
	/// </summary>
	internal int DeleteRows(RangeBounds bounds, int count, Worksheet2 sheet, bool option)
	{
		int result = 0;
		int oldRow = this.rowIndex;
		int oldColumn = this.columnIndex;
		if (this.columnIndex >= bounds.FirstY && this.columnIndex <= bounds.LastY && this.rowIndex >= bounds.FirstX)
		{
			if (this.rowIndex <= bounds.LastX)
			{
				return 2;
			}
			this.rowIndex -= count;
			result = 1;
		}
		this.RaiseChange(ChangeKind.DeleteRows, bounds, count, sheet, option, oldRow, oldColumn);
		return result;
	}

	/// <summary>
	/// Here the X bounds limit the row and FirstY the column. RaiseChange receives the
	/// already-updated coordinates, but its InsertColumns case does not read them.
	/// </summary>
	internal void InsertColumns(RangeBounds bounds, int count, Worksheet2 sheet, bool option)
	{
		if (this.rowIndex >= bounds.FirstX && this.rowIndex <= bounds.LastX && this.columnIndex >= bounds.FirstY)
		{
			this.columnIndex = (short)(this.columnIndex + count);
		}
		this.RaiseChange(ChangeKind.InsertColumns, bounds, count, sheet, option, this.rowIndex, this.columnIndex);
	}

	/// <summary>
	/// True means the cell's column lies in FirstY..LastY within the row range, and no change is
	/// raised. Columns past LastY shift left by count.
	/// </summary>
	internal bool DeleteColumns(RangeBounds bounds, int count, Worksheet2 sheet, bool option)
	{
		if (this.rowIndex >= bounds.FirstX && this.rowIndex <= bounds.LastX)
		{
			if (this.columnIndex > bounds.LastY)
			{
				this.columnIndex = (short)(this.columnIndex - count);
			}
			else if (this.columnIndex >= bounds.FirstY)
			{
				return true;
			}
		}
		this.RaiseChange(ChangeKind.DeleteColumns, bounds, count, sheet, option, this.rowIndex, this.columnIndex);
		return false;
	}

	/// <summary>
	/// Every case returns early for cells without a record, and unlisted kinds do nothing. Only
	/// InsertRows and DeleteRows pass coordinates to Handle.ApplyChange. InsertColumns sends
	/// Handle.Data through the same WriteExtended call as Content, and DeleteColumns does not touch
	/// Handle.
	/// </summary>
	internal void RaiseChange(ChangeKind kind, RangeBounds bounds, int count, Worksheet2 sheet, bool option, int oldRow, int oldColumn)
	{
		Entry2 entry;
		switch (kind)
		{
		case ChangeKind.InsertRows:
			if (!this.IsRecord())
			{
				return;
			}
			entry = (Entry2)this.Value;
			SerializerDispatch.WriteChunk(bounds, count, sheet, option, entry.Content, -1, -1);
			entry.Name = null;
			if (entry.Handle != null)
			{
				entry.Handle.ApplyChange(sheet, option, bounds, count, ChangeKind.InsertRows, oldRow, oldColumn, this.rowIndex, this.columnIndex);
			}
			return;
		case ChangeKind.DeleteColumns:
			if (!this.IsRecord())
			{
				return;
			}
			entry = (Entry2)this.Value;
			SerializerDispatch.WriteSegment(bounds, count, sheet, option, entry.Content, -1, -1);
			entry.Name = null;
			return;
		case ChangeKind.InsertColumns:
			if (!this.IsRecord())
			{
				return;
			}
			entry = (Entry2)this.Value;
			SerializerDispatch.WriteExtended(bounds, count, sheet, option, entry.Content, -1, -1, 0, 0, 0, 0);
			entry.Name = null;
			if (entry.Handle != null)
			{
				SerializerDispatch.WriteExtended(bounds, count, sheet, option, entry.Handle.Data, -1, -1, 0, 0, 0, 0);
			}
			return;
		case ChangeKind.DeleteRows:
			if (!this.IsRecord())
			{
				return;
			}
			entry = (Entry2)this.Value;
			SerializerDispatch.WriteChunkRaw(bounds, count, sheet, option, entry.Content, -1, -1);
			entry.Name = null;
			if (entry.Handle != null)
			{
				entry.Handle.ApplyChange(sheet, option, bounds, count, ChangeKind.DeleteRows, oldRow, oldColumn, this.rowIndex, this.columnIndex);
			}
			return;
		}
	}

	/// <summary>
	/// A null Value gives false.
	/// </summary>
	public bool IsRecord()
	{
			return this.Value is Entry2;
	}

	/// <summary>
	/// When other is non-null, the result is other's own check with null, and this cell's value is
	/// not consulted. With null, the marker is searched in Handle.Data when a Handle exists,
	/// otherwise in Content. A null or non-Entry2 Value, or a null Content, gives false.
	/// </summary>
	internal bool MatchesValue(Cell other)
	{
		if (other != null)
		{
			return other.MatchesValue(null);
		}
		if (this.Value == null)
		{
			return false;
		}
		if (!(this.Value is Entry2))
		{
			return false;
		}
		Entry2 entry = (Entry2)this.Value;
		if (entry.Handle != null)
		{
			return SerializerDispatch.ContainsMarker(this.context.Context(), entry.Handle.Data, -1);
		}
		if (entry.Content == null)
		{
			return false;
		}
		return SerializerDispatch.ContainsMarker(this.context.Context(), entry.Content, -1);
	}

	internal Entry2 GetRecord()
	{
			if (this.Value == null)
			{
				return null;
			}
			if (!(this.Value is Entry2))
			{
				return null;
			}
			return (Entry2)this.Value;
	}

	/// <summary>
	/// An Entry2 is replaced by its inner Value before classifying. Int32 and Double are both
	/// Number. A string is Error when CodeConverter.IsKnownKey accepts it and Text otherwise, a
	/// RecordKey is Text, and any other type is Other.
	/// </summary>
	internal ValueKind8 ClassifyValue()
	{
		if (this.Value == null)
		{
			return ValueKind8.Empty;
		}
		object obj = this.Value;
		if (obj is Entry2)
		{
			obj = ((Entry2)this.Value).Value;
			if (obj == null)
			{
				return ValueKind8.Empty;
			}
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			return ValueKind8.Boolean;
		case TypeCode.Int32:
		case TypeCode.Double:
			return ValueKind8.Number;
		case TypeCode.DateTime:
			return ValueKind8.DateTime;
		case TypeCode.String:
			if (!CodeConverter.IsKnownKey((string)obj))
			{
				return ValueKind8.Text;
			}
			return ValueKind8.Error;
		}
		if (!(obj is RecordKey))
		{
			return ValueKind8.Other;
		}
		return ValueKind8.Text;
	}

	/// <summary>
	/// Same mapping as ClassifyValue, except that Int32 and Double are reported as DateTime when
	/// GetRecord2().IsAutoWrap() is true.
	/// </summary>
	public ValueKind8 ValueKind()
	{
			if (this.Value == null)
			{
				return ValueKind8.Empty;
			}
			object obj = this.Value;
			if (obj is Entry2)
			{
				obj = ((Entry2)this.Value).Value;
				if (obj == null)
				{
					return ValueKind8.Empty;
				}
			}
			TypeCode typeCode = Type.GetTypeCode(obj.GetType());
			switch (typeCode)
			{
			case TypeCode.Boolean:
				return ValueKind8.Boolean;
			case TypeCode.Int32:
			case TypeCode.Double:
				if (!this.GetRecord2().IsAutoWrap())
				{
					return ValueKind8.Number;
				}
				return ValueKind8.DateTime;
			case TypeCode.DateTime:
				return ValueKind8.DateTime;
			case TypeCode.String:
				if (!CodeConverter.IsKnownKey((string)obj))
				{
					return ValueKind8.Text;
				}
				return ValueKind8.Error;
			}
			if (!(obj is RecordKey))
			{
				return ValueKind8.Other;
			}
			return ValueKind8.Text;
	}

	/// <summary>
	/// Unlike the two classifiers, this does not unwrap Entry2: any Entry2 value returns Formula.
	/// number is always assigned and stays 0 unless a branch sets it.
	/// </summary>
	internal CellType3 ReadNumber(out double number)
	{
		number = 0.0;
		if (this.Value == null)
		{
			return CellType3.Empty;
		}
		TypeCode typeCode = Type.GetTypeCode(this.Value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			number = (bool)this.Value ? 1 : 0;
			return CellType3.Boolean;
		}
		// number holds the integer either way; NumericCodec.IsInRange only chooses between
		// RkNumber and Number.
		if (typeCode == TypeCode.Int32)
		{
			int intValue = (int)this.Value;
			number = intValue;
			if (!NumericCodec.IsInRange(intValue))
			{
				return CellType3.Number;
			}
			return CellType3.RkNumber;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			number = (double)this.Value;
			if (!NumericCodec.CanEncode(number))
			{
				return CellType3.Number;
			}
			return CellType3.RkNumber;
		case TypeCode.DateTime:
			// The date becomes a serial number using the workbook's 1904-date setting, then faces
			// the same encodability test as a double.
			number = FormatDetector.ToSerialDate((DateTime)this.Value, this.context.Context().GetWorkbook().GetSettings().UsesDate1904());
			if (!NumericCodec.CanEncode(number))
			{
				return CellType3.Number;
			}
			return CellType3.RkNumber;
		case TypeCode.String:
		{
			string text = (string)this.Value;
			if (text != null)
			{
				// The table is built on the first string read and kept in the static
				// LookupTables.LookupTable101 for later calls.
				if (LookupTables.LookupTable101 == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
					dictionary.Add("", 0);
					dictionary.Add("", 1);
					dictionary.Add("", 2);
					dictionary.Add("", 3);
					dictionary.Add("", 4);
					dictionary.Add("", 5);
					dictionary.Add("", 6);
					LookupTables.LookupTable101 = dictionary;
				}
				int index;
				// A matching string returns Error with a fixed number per table index, for example
				// index 1 gives 42. Strings that do not match return String with number -1.
				if (LookupTables.LookupTable101.TryGetValue(text, out index))
				{
					switch (index)
					{
					case 0:
						number = 7.0;
						return CellType3.Error;
					case 1:
						number = 42.0;
						return CellType3.Error;
					case 2:
						number = 29.0;
						return CellType3.Error;
					case 3:
						number = 0.0;
						return CellType3.Error;
					case 4:
						number = 36.0;
						return CellType3.Error;
					case 5:
						number = 23.0;
						return CellType3.Error;
					case 6:
						number = 15.0;
						return CellType3.Error;
					}
				}
			}
			number = -1.0;
			return CellType3.String;
		}
		}
		// A RecordKey returns String with its Index as number, unlike literal text, which gets -1.
		if (this.Value is RecordKey)
		{
			number = ((RecordKey)this.Value).Index;
			return CellType3.String;
		}
		// Types not handled above return Empty.
		if (!(this.Value is Entry2))
		{
			return CellType3.Empty;
		}
		return CellType3.Formula;
	}
}
