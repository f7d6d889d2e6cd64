/*
 * Serializes a cell state into a record tagged 158 whose byte layout starts at 24 bytes. The
 * unnamed entry method chooses the path: it either writes a condition with up to two operands plus
 * trailing UTF-16 strings, or writes a short header and keeps a RecordGroup. WriteTo then emits
 * that RecordGroup after the base output, so the entry method must run first.
 */
using System;
using System.Text;

internal class CellRecordWriter2 : PacketBase
{
	private static readonly string[] ErrorNames = { "", "", "", "", "", "", "" };

	/// <summary>
	/// Parallel to ErrorNames: a name's index here selects its code.
	/// </summary>
	private static readonly int[] ErrorCodes = { 7, 42, 29, 0, 36, 23, 15 };

	private RecordGroup recordGroup;

	internal CellRecordWriter2()
	{
		Tag((short)158);
		Size(24);
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		base.WriteTo(writer);
		if (recordGroup != null)
		{
			recordGroup.WriteTo(writer);
		}
	}

	/// <summary>
	/// Clears any earlier group, so only the Values path with non-simple items leaves one for
	/// WriteTo. Kinds not listed skip the switch and get the header with no group.
	/// </summary>
	internal void __n5feceb66ffc86f38d952786c(SheetCellState state)
	{
		recordGroup = null;
		switch (state.Kind())
		{
		case CellChangeKind.Custom:
		case CellChangeKind.Criteria:
			WriteCondition(new CellFormat8(state));
			return;
		case CellChangeKind.Values:
		{
			ElementCollection3 items = (ElementCollection3)state.Content();
			if (items.Count < 1)
			{
				WriteCondition(new CellFormat8(state));
				return;
			}
			bool simple;
			// A list counts as simple only with one or two string items and IsActive false. Three
			// or more items always go to the RecordGroup.
			switch (items.Count)
			{
			case 1:
				simple = !items.IsActive() && items[0] is string;
				break;
			case 2:
				simple = !items.IsActive() && items[0] is string && items[1] is string;
				break;
			default:
				simple = false;
				break;
			}
			if (simple)
			{
				WriteCondition(new CellFormat8(state));
				return;
			}
			recordGroup = new RecordGroup();
			recordGroup.WriteRecordList(state);
			break;
		}
		}
		data = new byte[Size()];
		data[0] = (byte)state.Depth();
		data[2] = 1;
		data[5] = 2;
		data[12] = 40;
		data[13] = 64;
	}

	private static int GetErrorCode(string text)
	{
		// Returns -1 for null or unlisted text, otherwise the code at the same index.
		int index = text == null ? -1 : Array.IndexOf(ErrorNames, text);
		return index < 0 ? -1 : ErrorCodes[index];
	}

	private void WriteCondition(CellFormat8 format)
	{
		int valueError = -1;
		int resultError = -1;
		string valueText = null;
		string resultText = null;
		if (!format.IsMerged())
		{
			if (format.ValueKind != ValueKind2.None && format.Value is string)
			{
				valueText = (string)format.Value;
				// Only text starting with '#' is looked up; unmatched text keeps -1 and is stored
				// as a string.
				valueError = valueText.Length > 0 && valueText[0] == '#' ? GetErrorCode(valueText) : -1;
				if (valueError == -1)
				{
					// Each stored string needs a marker byte plus two bytes per UTF-16 char. For
					// "abc": 24 + 7 = 31.
					Size((short)(Size() + (short)(2 * valueText.Length + 1)));
				}
			}
			if (format.ResultKind != ValueKind2.None && format.ResultValue is string)
			{
				resultText = (string)format.ResultValue;
				resultError = resultText.Length > 0 && resultText[0] == '#' ? GetErrorCode(resultText) : -1;
				if (resultError == -1)
				{
					Size((short)(Size() + (short)(2 * resultText.Length + 1)));
				}
			}
		}
		data = new byte[Size()];
		data[0] = (byte)format.FormatIndex;
		Array.Copy(BitConverter.GetBytes(format.Flags), 0, data, 2, 2);
		if (format.Value == null)
		{
			if (format.IsMerged())
			{
				return;
			}
			// With no value, a non-merged format overwrites the low flag byte. Only Equal and
			// NotEqual set byte 4.
			data[2] = 4;
			switch (format.ValueKind)
			{
			case ValueKind2.Equal:
				data[4] = 12;
				break;
			case ValueKind2.NotEqual:
				data[4] = 14;
				break;
			}
			data[5] = 2;
			return;
		}
		if (format.ValueKind != ValueKind2.None)
		{
			// Operand slots are ten bytes each, at 4–13 and 14–23, so string tails start at 24.
			WriteOperand(4, format.ValueKind, format.Value, valueError);
		}
		if (format.ResultKind != ValueKind2.None)
		{
			WriteOperand(14, format.ResultKind, format.ResultValue, resultError);
		}
		int offset = 24;
		if (valueError == -1 && valueText != null)
		{
			data[24] = 1;
			Array.Copy(Encoding.Unicode.GetBytes(valueText), 0, data, 25, valueText.Length * 2);
			offset += 1 + valueText.Length * 2;
		}
		if (resultError == -1 && resultText != null)
		{
			data[offset] = 1;
			// The result text follows the value text. After "abc", its marker sits at 31.
			Array.Copy(Encoding.Unicode.GetBytes(resultText), 0, data, offset + 1, resultText.Length * 2);
		}
	}

	private void WriteOperand(int offset, ValueKind2 kind, object value, int errorCode)
	{
		switch (kind)
		{
		case ValueKind2.LessOrEqual:
			data[offset + 1] = 3;
			break;
		case ValueKind2.Less:
			data[offset + 1] = 1;
			break;
		case ValueKind2.Equal:
			data[offset + 1] = 2;
			break;
		case ValueKind2.Greater:
			data[offset + 1] = 4;
			break;
		case ValueKind2.NotEqual:
			data[offset + 1] = 5;
			break;
		case ValueKind2.GreaterOrEqual:
			data[offset + 1] = 6;
			break;
		}
		if (errorCode != -1)
		{
			// Error codes share tag 8 with booleans, and byte 3 set to 1 tells them apart.
			data[offset] = 8;
			data[offset + 2] = (byte)errorCode;
			data[offset + 3] = 1;
			return;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Boolean:
			data[offset] = 8;
			data[offset + 2] = (byte)((bool)value ? 1 : 0);
			break;
		case TypeCode.Int32:
			data[offset] = 4;
			// Integers are widened to double, so both numeric kinds use the same 8-byte layout.
			Array.Copy(BitConverter.GetBytes((double)(int)value), 0, data, offset + 2, 8);
			break;
		case TypeCode.Double:
			data[offset] = 4;
			Array.Copy(BitConverter.GetBytes((double)value), 0, data, offset + 2, 8);
			break;
		case TypeCode.String:
			data[offset] = 6;
			// Only the length byte goes in the slot. The characters go in the tail after byte 24.
			data[offset + 6] = (byte)((string)value).Length;
			break;
		}
	}
}
