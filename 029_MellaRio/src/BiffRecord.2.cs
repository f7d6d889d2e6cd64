/*
 * Serializes a record as a variable-length record number, a variable-length payload size and then
 * the payload bytes, and fills color fields into payloads. The several properties below all read
 * and write the same two fields. A constructor or subclass sets recordId and payload, and WriteTo
 * then emits them. WriteTo needs no other call first.
 */
using System;
using System.Drawing;
using System.IO;

internal class BiffRecord
{
	#region Fields
	/// <summary>
	/// Record body. When it is null, WriteTo writes the record with a size of zero and no body.
	/// </summary>
	protected byte[] payload;

	protected int recordId;
	#endregion

	#region Constructors
	protected BiffRecord()
	{
	}

	internal BiffRecord(int recordId)
	{
		this.recordId = recordId;
	}

	internal BiffRecord(int recordId, int value)
	{
		this.recordId = recordId;
		this.payload = BitConverter.GetBytes(value);
	}
	#endregion

	// The names the records written as RecordBase2 and the other subclasses give the record number and the payload.
	internal int Code
	{
		get { return recordId; }
		set { recordId = value; }
	}

	internal int RecordCode
	{
		get { return recordId; }
		set { recordId = value; }
	}

	protected int iws
	{
		get { return recordId; }
		set { recordId = value; }
	}

	internal byte[] Data
	{
		get { return payload; }
		set { payload = value; }
	}

	protected byte[] iwr
	{
		get { return payload; }
		set { payload = value; }
	}

	protected byte[] data
	{
		get { return payload; }
		set { payload = value; }
	}

	#region Methods
	internal void Write(Stream output)
	{
		WriteTo(output);
	}

	internal void WriteTo(Stream output)
	{
		// Both variable-length numbers are built in this one 8-byte buffer before anything is
		// written to the stream.
		byte[] header = new byte[8];
		int length = 0;
		WriteVarInt(header, ref length, recordId);
		if (payload != null)
		{
			WriteVarInt(header, ref length, payload.Length);
			output.Write(header, 0, length);
			output.Write(payload, 0, payload.Length);
			return;
		}
		// The extra byte is still zero from the new array, so a record without payload is written
		// with a size of 0.
		output.Write(header, 0, length + 1);
	}

	/// <summary>
	/// Writes seven bits per byte, lowest group first, and sets the high bit on every byte except
	/// the last. For example, 300 gives 300 % 128 = 44 with rest 2, so it writes 172 (44 | 128) and
	/// then 2.
	/// </summary>
	private void WriteVarInt(byte[] buffer, ref int offset, int value)
	{
		int current;
		while (true)
		{
			current = value % 128;
			int rest = value / 128;
			if (rest <= 0)
				break;

			current |= 128;
			buffer[offset++] = (byte)current;
			value = rest;
		}
		buffer[offset++] = (byte)current;
	}

	protected void WriteColor(byte[] buffer, int offset, Color color)
	{
		// An empty color leaves the payload unchanged. Otherwise byte 0 is set to 2 and R, G, B
		// and A go in bytes 4 to 7.
		if (color.IsEmpty)
			return;

		payload[0] = 2;
		payload[4] = color.R;
		payload[5] = color.G;
		payload[6] = color.B;
		payload[7] = color.A;
	}

	internal void WriteNumericValue(byte[] buffer, int offset, ColorValue2 color, int index)
	{
		// A system color stores type 1 and the index as two little-endian bytes after it. Any
		// other color stores type 4 and its resolved RGB with alpha 255.
		if (color.IsSystem())
		{
			payload[offset] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)index), 0, payload, offset + 1, 2);
			return;
		}

		payload[offset] = 4;
		Workbook3 workbook = new Workbook3();
		int rgb = color.ResolveArgb(workbook);
		// The resolved value is split from the top down: 0x336699 gives 0x33, 0x66 and 0x99 in
		// bytes 4 to 6.
		payload[offset + 4] = (byte)((rgb & 0xFF0000) >> 16);
		payload[offset + 5] = (byte)((rgb & 0xFF00) >> 8);
		payload[offset + 6] = (byte)(rgb & 0xFF);
		payload[offset + 7] = 255;
	}

	internal void WriteCellValue(byte[] buffer, int offset, ColorValue2 color, int index, Workbook3 workbook)
	{
		if (color.IsSystem())
		{
			buffer[offset] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)index), 0, buffer, offset + 1, 2);
			return;
		}

		// The type byte is the mode code shifted left once, plus 1 for anything but Rgb. Theme (3)
		// gives 7, and Rgb (2) gives 4.
		if (color.Kind() != FormulaErrorKind.Rgb)
			buffer[offset] = (byte)((GetTypeCode(color.Kind()) << 1) + 1);
		else
			buffer[offset] = (byte)(GetTypeCode(color.Kind()) << 1);

		buffer[offset + 1] = (byte)color.Rgb();
		// Tint is scaled to a signed 16-bit value, so 0.5 becomes 16383 after truncation.
		Array.Copy(BitConverter.GetBytes((short)(color.Tint() * 32767d)), 0, buffer, offset + 2, 2);
		int rgb = color.ResolveArgb(workbook);
		buffer[offset + 4] = (byte)((rgb & 0xFF0000) >> 16);
		buffer[offset + 5] = (byte)((rgb & 0xFF00) >> 8);
		buffer[offset + 6] = (byte)(rgb & 0xFF);
		buffer[offset + 7] = 255;
	}

	internal byte GetTypeCode(ColorMode mode)
	{
		switch (mode)
		{
			case ColorMode.Auto:
				return 0;
			case ColorMode.System:
				return 4;
			case ColorMode.Rgb:
				return 2;
			case ColorMode.Indexed:
				return 1;
			case ColorMode.Theme:
				return 3;
			// Unknown modes fall back to 4, the same code as System.
			default:
				return 4;
		}
	}
	#endregion
}
