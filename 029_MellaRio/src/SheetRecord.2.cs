/*
 * Builds tag-4177 records whose byte 1 is 1 for a fixed 8-byte body, or 2 when a payload follows
 * at offset 6, which makes the size the payload length plus 6. For each cell, WriteAllCells writes
 * a record built from the cell value, plus an optional StringRecord2. It then writes three typed
 * blocks of kinds 1, 2 and 3 straight to the writer. A byte-array cell value also carries a
 * reference, a row and a column, which are used to fetch text from another worksheet.
 */
using System;

internal partial class SheetRecord : PacketBase
{
	internal SheetRecord()
	{
		Tag((short)4177);
	}

	internal void SetDefaultData()
	{
		Size(8);
		data = new byte[8];
		data[1] = 1;
		data[2] = 1;
	}

	internal void SetValueByte(int value)
	{
		Size(8);
		data = new byte[8];
		data[0] = (byte)value;
		data[1] = 1;
	}

	internal void ResetData()
	{
		Size(8);
		data = new byte[8];
		data[1] = 1;
	}

	internal void SetPayload(byte[] payload)
	{
		if (payload == null)
		{
			Size(8);
			data = new byte[8];
			data[1] = 1;
			return;
		}
		Size((short)(payload.Length + 6));
		data = new byte[(uint)Size()];
		data[1] = 2;
		Array.Copy(payload, 0, data, 6, payload.Length);
	}

	/// <summary>
	/// Size is 6 plus the payload length, or 8 with no payload. Bytes 2-5 are filled only when the
	/// format is not Editable or ode() holds, and a payload written at offset 6 leaves them intact.
	/// </summary>
	internal void WriteCellValue(RangeFormat format, Workbook2 workbook, SheetContext sheet, byte[] payload)
	{
		Size(6);
		if (payload != null && payload.Length != 0)
		{
			Size((short)(Size() + payload.Length));
		}
		else
		{
			Size((short)(Size() + 2));
		}
		data = new byte[(uint)Size()];
		data[1] = 1;
		if (!format.Editable() || format.ode())
		{
			if (format.Label2() != null && format.Label2() != "")
			{
				data[2] = 1;
				ushort seconds = (ushort)format.Seconds();
				Array.Copy(BitConverter.GetBytes(seconds), 0, data, 4, 2);
			}
			else if (format.Seconds() > 0)
			{
				data[2] = 1;
				Array.Copy(BitConverter.GetBytes(format.odd()), 0, data, 4, 2);
			}
			// If neither branch above set byte 2, ode() alone sets it and puts 9 in byte 4.
			if (format.ode() && data[2] != 1)
			{
				data[2] = 1;
				data[4] = 9;
			}
		}
		if (payload != null && payload.Length != 0)
		{
			data[1] = 2;
			Array.Copy(payload, 0, data, 6, payload.Length);
		}
	}

	internal void WriteCellRecords(SheetModel sheet, Cell2 cell, Workbook2 workbook, int bookIndex, BinaryStreamWriter writer)
	{
		object value = cell.xce();
		if (value == null || (value is string && (string)value == ""))
		{
			Size(8);
			data = new byte[8];
			data[1] = 1;
			__n5feceb66ffc86f38d952786c(writer);
			return;
		}
		if (value is string)
		{
			Size(8);
			data = new byte[8];
			data[1] = 1;
			__n5feceb66ffc86f38d952786c(writer);
			WriteString(workbook.fet(), (string)value, writer);
			return;
		}
		// Values other than strings and byte arrays write nothing.
		if (!(value is byte[]))
		{
			return;
		}
		byte[] array = (byte[])value;
		Size((short)(6 + array.Length));
		data = new byte[(uint)Size()];
		data[1] = 2;
		Array.Copy(array, 0, data, 6, array.Length);
		__n5feceb66ffc86f38d952786c(writer);
		// Fields are read from the payload: bytes 3-4 give the reference, bytes 5-6 the row and
		// byte 7 the column. The bookIndex argument is replaced by the lookup result.
		int offset = 2;
		int reference = BitConverter.ToUInt16(array, offset + 1);
		bookIndex = workbook.ffa().wuv(reference);
		// An index outside 0..Count-1 falls back to the cell's xat text, and no string is written
		// when that is null too.
		if (bookIndex >= 0 && bookIndex < workbook.Count)
		{
			WorkbookContext context = workbook.few(bookIndex);
			Worksheet2 worksheet = context.ardu();
			int row = BitConverter.ToUInt16(array, offset + 3);
			byte column = array[offset + 5];
			EvaluationContext2 evaluation = worksheet.xkk(row, column, false);
			string text = evaluation.lmd();
			WriteString(workbook.fet(), text, writer);
			return;
		}
		if (cell.xat != null)
		{
			WriteString(workbook.fet(), cell.xat, writer);
		}
	}

	/// <summary>
	/// Unlike the other methods, this writes the tag and size straight to the writer rather than
	/// filling data.
	/// </summary>
	internal void WriteTypedValue(byte kind, CellBuilder builder, int bookIndex, BinaryStreamWriter writer, int extra)
	{
		writer.WriteInt16(4177);
		if (builder == null)
		{
			writer.WriteInt16(8);
			writer.Write(kind);
			// With no builder, kind 2 gets flag byte 0 and every other kind gets 1.
			if (kind == 2)
			{
				writer.Write((byte)0);
			}
			else
			{
				writer.Write((byte)1);
			}
			writer.WriteInt16(0);
			writer.Write(0);
			return;
		}
		BlockState state = builder.__ne629fa6598d732768f7c726b();
		switch (state)
		{
		case BlockState.Empty:
		case BlockState.Blank:
			writer.WriteInt16(8);
			writer.Write(kind);
			writer.Write((byte)1);
			writer.WriteInt16(0);
			writer.Write(0);
			return;
		case BlockState.Simple:
			// Sizes 15 and 19 are fixed and do not depend on the builder's byte count. Kind 1 puts
			// extra after a zero int16.
			writer.WriteInt16(15);
			writer.Write(kind);
			writer.Write((byte)2);
			if (kind == 1)
			{
				writer.WriteInt16(0);
				writer.Write((short)extra);
			}
			else
			{
				writer.Write(0);
			}
			writer.Write(builder.__n4b227777d4dd1fc61c6f884f());
			return;
		case BlockState.Extended:
			writer.WriteInt16(19);
			writer.Write(kind);
			writer.Write((byte)2);
			if (kind == 1)
			{
				writer.WriteInt16(0);
				writer.Write((short)extra);
			}
			else
			{
				writer.Write(0);
			}
			writer.Write(builder.__n4b227777d4dd1fc61c6f884f());
			return;
		// Here the size follows the builder's bytes: 10 bytes give a size of 16.
		case BlockState.Variable:
		case BlockState.VariableText:
		{
			byte[] data = builder.__n4b227777d4dd1fc61c6f884f();
			writer.Write((short)(data.Length + 6));
			writer.Write(kind);
			writer.Write((byte)2);
			writer.Write(0);
			writer.Write(data);
			return;
		}
		}
		// Any other state throws.
		throw new Exception(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 6));
	}

	internal void WriteAllCells(SheetModel sheet, Cell2 cell, Workbook2 workbook, int bookIndex, BinaryStreamWriter writer)
	{
		WriteCellRecords(sheet, cell, workbook, bookIndex, writer);
		WriteTypedValue(1, cell.xck(), bookIndex, writer, cell.xaz);
		WriteTypedValue(2, cell.xcn(), bookIndex, writer, 0);
		// Kind 3 uses the cell's xcp block only when CharTests.off accepts xdb(); otherwise a null
		// builder gives the default 8-byte body.
		if (CharTests.off(cell.xdb()))
		{
			WriteTypedValue(3, cell.xcp(), bookIndex, writer, 0);
		}
		else
		{
			WriteTypedValue(3, null, bookIndex, writer, 0);
		}
	}

	private void WriteString(SheetContext sheet, string text, BinaryStreamWriter writer)
	{
		StringRecord2 record = new StringRecord2(sheet, text);
		record.WriteTo(writer);
	}
}
