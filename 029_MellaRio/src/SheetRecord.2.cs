using System;

internal partial class SheetRecord : PacketBase
{
	internal SheetRecord()
	{
		ftx((short)4177);
	}

	internal void SetDefaultData()
	{
		ftt(8);
		ftp = new byte[8];
		ftp[1] = 1;
		ftp[2] = 1;
	}

	internal void SetValueByte(int value)
	{
		ftt(8);
		ftp = new byte[8];
		ftp[0] = (byte)value;
		ftp[1] = 1;
	}

	internal void ResetData()
	{
		ftt(8);
		ftp = new byte[8];
		ftp[1] = 1;
	}

	internal void SetPayload(byte[] payload)
	{
		if (payload == null)
		{
			ftt(8);
			ftp = new byte[8];
			ftp[1] = 1;
			return;
		}
		ftt((short)(payload.Length + 6));
		ftp = new byte[(uint)fts()];
		ftp[1] = 2;
		Array.Copy(payload, 0, ftp, 6, payload.Length);
	}

	internal void WriteCellValue(RangeFormat format, Workbook2 workbook, SheetContext sheet, byte[] payload)
	{
		ftt(6);
		if (payload != null && payload.Length != 0)
		{
			ftt((short)(fts() + payload.Length));
		}
		else
		{
			ftt((short)(fts() + 2));
		}
		ftp = new byte[(uint)fts()];
		ftp[1] = 1;
		if (!format.Editable() || format.ode())
		{
			if (format.Label2() != null && format.Label2() != "")
			{
				ftp[2] = 1;
				ushort seconds = (ushort)format.Seconds();
				Array.Copy(BitConverter.GetBytes(seconds), 0, ftp, 4, 2);
			}
			else if (format.Seconds() > 0)
			{
				ftp[2] = 1;
				Array.Copy(BitConverter.GetBytes(format.odd()), 0, ftp, 4, 2);
			}
			if (format.ode() && ftp[2] != 1)
			{
				ftp[2] = 1;
				ftp[4] = 9;
			}
		}
		if (payload != null && payload.Length != 0)
		{
			ftp[1] = 2;
			Array.Copy(payload, 0, ftp, 6, payload.Length);
		}
	}

	internal void WriteCellRecords(SheetModel sheet, Cell2 cell, Workbook2 workbook, int bookIndex, RecordWriter5 writer)
	{
		object value = cell.xce();
		if (value == null || (value is string && (string)value == ""))
		{
			ftt(8);
			ftp = new byte[8];
			ftp[1] = 1;
			__n5feceb66ffc86f38d952786c(writer);
			return;
		}
		if (value is string)
		{
			ftt(8);
			ftp = new byte[8];
			ftp[1] = 1;
			__n5feceb66ffc86f38d952786c(writer);
			WriteString(workbook.fet(), (string)value, writer);
			return;
		}
		if (!(value is byte[]))
		{
			return;
		}
		byte[] array = (byte[])value;
		ftt((short)(6 + array.Length));
		ftp = new byte[(uint)fts()];
		ftp[1] = 2;
		Array.Copy(array, 0, ftp, 6, array.Length);
		__n5feceb66ffc86f38d952786c(writer);
		int offset = 2;
		int reference = BitConverter.ToUInt16(array, offset + 1);
		bookIndex = workbook.ffa().wuv(reference);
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

	internal void WriteTypedValue(byte kind, CellBuilder builder, int bookIndex, RecordWriter5 writer, int extra)
	{
		writer.uoe(4177);
		if (builder == null)
		{
			writer.uoe(8);
			writer.Write(kind);
			if (kind == 2)
			{
				writer.Write((byte)0);
			}
			else
			{
				writer.Write((byte)1);
			}
			writer.uoe(0);
			writer.Write(0);
			return;
		}
		BlockState state = builder.__ne629fa6598d732768f7c726b();
		switch (state)
		{
		case BlockState.Empty:
		case BlockState.Blank:
			writer.uoe(8);
			writer.Write(kind);
			writer.Write((byte)1);
			writer.uoe(0);
			writer.Write(0);
			return;
		case BlockState.Simple:
			writer.uoe(15);
			writer.Write(kind);
			writer.Write((byte)2);
			if (kind == 1)
			{
				writer.uoe(0);
				writer.Write((short)extra);
			}
			else
			{
				writer.Write(0);
			}
			writer.Write(builder.__n4b227777d4dd1fc61c6f884f());
			return;
		case BlockState.Extended:
			writer.uoe(19);
			writer.Write(kind);
			writer.Write((byte)2);
			if (kind == 1)
			{
				writer.uoe(0);
				writer.Write((short)extra);
			}
			else
			{
				writer.Write(0);
			}
			writer.Write(builder.__n4b227777d4dd1fc61c6f884f());
			return;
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
		throw new Exception(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 6));
	}

	internal void WriteAllCells(SheetModel sheet, Cell2 cell, Workbook2 workbook, int bookIndex, RecordWriter5 writer)
	{
		WriteCellRecords(sheet, cell, workbook, bookIndex, writer);
		WriteTypedValue(1, cell.xck(), bookIndex, writer, cell.xaz);
		WriteTypedValue(2, cell.xcn(), bookIndex, writer, 0);
		if (CharTests.off(cell.xdb()))
		{
			WriteTypedValue(3, cell.xcp(), bookIndex, writer, 0);
		}
		else
		{
			WriteTypedValue(3, null, bookIndex, writer, 0);
		}
	}

	private void WriteString(SheetContext sheet, string text, RecordWriter5 writer)
	{
		StringRecord2 record = new StringRecord2(sheet, text);
		record.__n5feceb66ffc86f38d952786c(writer);
	}
}
