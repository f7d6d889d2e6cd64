/*
 * Builds tag-4177 records. Several methods fill the record's own buffer: an 8-byte empty form, a
 * byte value, raw bytes, or a cell value with an optional formula. Byte 1 is 1 for the plain forms
 * and 2 once a payload is copied in at offset 6. WriteOperands writes a cell record, then three
 * operand records numbered 1 to 3 straight to the writer. A string cell value is followed by a
 * separate Unicode string record.
 */
using System;

internal class CellValueRecord2 : PacketBase
{
	internal CellValueRecord2()
	{
		Tag(4177);
	}

	internal void WriteDefault()
	{
		Size(8);
		data = new byte[8];
		data[1] = 1;
		data[2] = 1;
	}

	internal void WriteByteValue(int value)
	{
		Size(8);
		data = new byte[8];
		data[0] = (byte)value;
		data[1] = 1;
	}

	internal void WriteEmpty()
	{
		Size(8);
		data = new byte[8];
		data[1] = 1;
	}

	/// <summary>
	/// A null array yields the same 8-byte empty record as WriteEmpty. Otherwise a 6-byte header
	/// precedes the payload, so 5 bytes give a size of 11.
	/// </summary>
	internal void WriteBytes(byte[] bytes)
	{
		if (bytes == null)
		{
			Size(8);
			data = new byte[8];
			data[1] = 1;
		}
		else
		{
			Size((short)(bytes.Length + 6));
			data = new byte[Size()];
			data[1] = 2;
			Array.Copy(bytes, 0, data, 6, bytes.Length);
		}
	}

	/// <summary>
	/// The size is 6 plus either 2 or the formula's length, so a 10-byte formula gives 16.
	/// </summary>
	internal void WriteCellValue(CellFormat3 format, WorkbookContext workbook, Session session, byte[] formula)
	{
		Size(6);
		if (formula == null || formula.Length == 0)
		{
			Size((short)(Size() + 2));
		}
		else
		{
			Size((short)(Size() + formula.Length));
		}
		data = new byte[Size()];
		data[1] = 1;
		// The position is written only when the format is not auto-sized or is read-only. With
		// text, Position2 goes to bytes 4–5; without text, Position is written only if Position2
		// is positive.
		if (!format.AutoSize() || format.ReadOnlyEffective())
		{
			if (format.get_Text() != null && format.get_Text() != "")
			{
				data[2] = 1;
				ushort value = (ushort)format.Position2();
				Array.Copy(BitConverter.GetBytes(value), 0, data, 4, 2);
			}
			else
			{
				if (format.Position2() > 0)
				{
					data[2] = 1;
					Array.Copy(BitConverter.GetBytes(format.Position()), 0, data, 4, 2);
				}
			}
			// A read-only format that got no position above is still marked, with value 9 in byte
			// 4.
			if (format.ReadOnlyEffective() && data[2] != 1)
			{
				data[2] = 1;
				data[4] = 9;
			}
		}
		if (formula != null)
		{
			if (formula.Length != 0)
			{
				data[1] = 2;
				Array.Copy(formula, 0, data, 6, formula.Length);
			}
		}
	}

	/// <summary>
	/// Writes the tag and length straight to the writer instead of using the record buffer. A null
	/// formula gives an 8-byte body whose second byte is 0 for id 2 and 1 otherwise. Reference
	/// kinds carry the format index only for id 1. Any kind not listed throws.
	/// </summary>
	internal void WriteOperand(byte id, FormulaBase formula, int sheetIndex, BinaryStreamWriter writer, int formatIndex)
	{
		writer.WriteInt16(4177);
		if (formula == null)
		{
			writer.WriteInt16(8);
			writer.Write(id);
			if (id == 2)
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
		switch (formula.ResultKind)
		{
		case ValueKind4.Text:
		case ValueKind4.Constant:
			writer.WriteInt16(8);
			writer.Write(id);
			writer.Write((byte)1);
			writer.WriteInt16(0);
			writer.Write(0);
			return;
		case ValueKind4.CellReference:
			writer.WriteInt16(15);
			writer.Write(id);
			writer.Write((byte)2);
			if (id == 1)
			{
				writer.WriteInt16(0);
				writer.Write((short)formatIndex);
			}
			else
			{
				writer.Write(0);
			}
			writer.Write(formula.Data);
			return;
		case ValueKind4.AreaReference:
			writer.WriteInt16(19);
			writer.Write(id);
			writer.Write((byte)2);
			if (id == 1)
			{
				writer.WriteInt16(0);
				writer.Write((short)formatIndex);
			}
			else
			{
				writer.Write(0);
			}
			writer.Write(formula.Data);
			return;
		case ValueKind4.Formula:
		case ValueKind4.NamedFormula:
		{
			byte[] bytes = formula.Data;
			// The length is the token bytes plus a 6-byte prefix of id, marker byte and a 4-byte
			// zero.
			writer.Write((short)(bytes.Length + 6));
			writer.Write(id);
			writer.Write((byte)2);
			writer.Write(0);
			writer.Write(bytes);
			return;
		}
		default:
			throw new Exception("");
		}
	}

	/// <summary>
	/// The third operand uses the upper-bound formula only for auto-shape value kinds. Otherwise it
	/// falls back to the null 8-byte form.
	/// </summary>
	internal void WriteOperands(SheetContext context, CellEntry entry, WorkbookContext workbook, int sheetIndex, BinaryStreamWriter writer)
	{
		WriteCellRecord(context, entry, workbook, sheetIndex, writer);
		WriteOperand(1, entry.Formula(), sheetIndex, writer, entry.indexHint);
		WriteOperand(2, entry.LowerBoundFormula(), sheetIndex, writer, 0);
		if (ShapeCollection2.IsAutoShapeType(entry.ValueKind()))
		{
			WriteOperand(3, entry.UpperBoundFormula(), sheetIndex, writer, 0);
		}
		else
		{
			WriteOperand(3, null, sheetIndex, writer, 0);
		}
	}

	/// <summary>
	/// A null or empty-string value gives an 8-byte empty record. A byte array is copied at offset
	/// 6 and then read back for a sheet key at bytes 3–4, a row at 5–6 and a column at 7, so an
	/// array shorter than 8 bytes makes these reads throw. The sheetIndex argument is overwritten
	/// by the lookup.
	/// </summary>
	internal void WriteCellRecord(SheetContext context, CellEntry entry, WorkbookContext workbook, int sheetIndex, BinaryStreamWriter writer)
	{
		object obj = entry.CellValue();
		if (obj == null)
		{
			Size(8);
			data = new byte[8];
			data[1] = 1;
			WriteTo(writer);
			return;
		}
		if (obj is string)
		{
			if ((string)obj == "")
			{
				Size(8);
				data = new byte[8];
				data[1] = 1;
				WriteTo(writer);
				return;
			}
			Size(8);
			data = new byte[8];
			data[1] = 1;
			WriteTo(writer);
			WriteUnicodeString(workbook.GetSession(), (string)obj, writer);
		}
		else if (obj is byte[])
		{
			byte[] array = (byte[])obj;
			Size((short)(6 + array.Length));
			data = new byte[Size()];
			data[1] = 2;
			Array.Copy(array, 0, data, 6, array.Length);
			WriteTo(writer);
			int num = 2;
			int key = BitConverter.ToUInt16(array, num + 1);
			sheetIndex = workbook.rgr().klz(workbook, key);
			// If the key resolves to a valid sheet, that cell's display text follows as a string
			// record. If not, cellText is used when present, and otherwise no string record is
			// written.
			if (sheetIndex >= 0 && sheetIndex < workbook.Count)
			{
				Worksheet2 sheet = workbook.GetSheet(sheetIndex);
				Allocator allocator = sheet.Context();
				int rowInd = BitConverter.ToUInt16(array, num + 3);
				byte column = array[num + 5];
				Cell cell = allocator.GetCellFlagged(rowInd, column, false);
				string text = cell.DisplayText();
				WriteUnicodeString(workbook.GetSession(), text, writer);
			}
			else if (entry.cellText != null)
			{
				WriteUnicodeString(workbook.GetSession(), entry.cellText, writer);
			}
		}
	}

	private void WriteUnicodeString(Session session, string text, BinaryStreamWriter writer)
	{
		new UnicodeStringRecord(session, text).WriteTo(writer);
	}
}
