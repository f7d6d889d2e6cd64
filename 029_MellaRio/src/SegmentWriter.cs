/*
 * Encodes one formula cell condition into a record: a 6-byte header with kind, operator code and
 * two lengths, then either the writer's payload or six zero bytes, then the formula and, for range
 * operators, the value bytes.
 */
using System;

internal class SegmentWriter : PacketBase
{
	internal SegmentWriter()
	{
		Tag(433);
	}

	internal void WriteBody(ContainerState state)
	{
		FormulaCell3 item = state.Item;
		// Example: with no writer, a 7-byte formula and Between with a 5-byte value, the size is
		// 12 + 5 + 3 = 20 bytes, since the first two bytes of each array are not copied.
		int size = (state.Writer != null) ? (state.Writer.Size() + 6) : 12;
		int formulaLength = 0;
		int valueLength = 0;
		RecordKind kind = item.ValueType;
		PhaseKind op = item.Kind;
		byte[] formula;
		// A supplied payload replaces the cell's formula and forces Expression, which in turn
		// drops the operator to None.
		if (state.Payload != null)
		{
			kind = RecordKind.Expression;
			formula = state.Payload;
		}
		else
		{
			item.RefreshEncodedForms();
			formula = item.FormulaBytes;
		}
		if (kind == RecordKind.Expression)
		{
			op = PhaseKind.None;
		}
		size += formula.Length - 2;
		formulaLength = formula.Length - 2;
		if (kind == RecordKind.CellValue && item.ValueBytes != null && (op == PhaseKind.Between || op == PhaseKind.NotBetween))
		{
			size += item.ValueBytes.Length - 2;
			valueLength = item.ValueBytes.Length - 2;
		}
		Size((short)size);
		data = new byte[Size()];
		int num = 0;
		switch (kind)
		{
		case RecordKind.CellValue:
			data[num] = 1;
			break;
		case RecordKind.Expression:
			data[num] = 2;
			break;
		}
		data[num + 1] = EncodeKind(op);
		num += 2;
		Array.Copy(BitConverter.GetBytes((short)formulaLength), 0, data, num, 2);
		Array.Copy(BitConverter.GetBytes((short)valueLength), 0, data, num + 2, 2);
		num += 4;
		if (state.Writer != null)
		{
			Array.Copy(state.Writer.Payload(), 0, data, num, state.Writer.Size());
			num += state.Writer.Size();
		}
		else
		{
			num += 6;
		}
		Array.Copy(formula, 2, data, num, formula.Length - 2);
		num += formula.Length - 2;
		if (kind == RecordKind.CellValue && item.ValueBytes != null && (op == PhaseKind.Between || op == PhaseKind.NotBetween))
		{
			byte[] values = item.ValueBytes;
			Array.Copy(values, 2, data, num, values.Length - 2);
		}
	}

	internal static byte EncodeKind(PhaseKind kind)
	{
		switch (kind)
		{
		case PhaseKind.Between:
			return 1;
		case PhaseKind.Equal:
			return 3;
		case PhaseKind.Greater:
			return 5;
		case PhaseKind.GreaterOrEqual:
			return 7;
		case PhaseKind.Less:
			return 6;
		case PhaseKind.LessOrEqual:
			return 8;
		case PhaseKind.None:
			return 0;
		case PhaseKind.NotBetween:
			return 2;
		case PhaseKind.NotEqual:
			return 4;
		default:
			// Unknown operators encode as 0, the same as None.
			return 0;
		}
	}
}
