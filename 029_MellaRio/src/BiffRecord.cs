/// <summary>
/// Serializes a record as a variable-length id, then a variable-length byte count and the payload
/// bytes, and packs color values into fixed eight-byte slots. A record built from an id alone has
/// no payload and is written as its id plus a single zero length byte. The int constructor stores
/// the four bytes of the value as the payload. WriteTo builds the header in a small scratch array
/// through WriteVarInt and writes it ahead of the payload.
/// </summary>
internal class BiffRecord 
{ 
	protected byte[] data; 
	protected int recordId; 
	protected BiffRecord()
	{
	}
	internal BiffRecord(int id)
	{
		recordId = id;
	}
	internal BiffRecord(int id, int value) : this(id)
	{
		data = System.BitConverter.GetBytes(value);
	}
	internal void WriteTo(System.IO.Stream output)
	{
		byte[] array = new byte[8];
		int offset = 0;
		WriteVarInt(array, ref offset, recordId);
		if (data != null)
		{
			WriteVarInt(array, ref offset, data.Length);
			output.Write(array, 0, offset);
			output.Write(data, 0, data.Length);
			return;
		}
		// The scratch array starts zero-filled, so the extra byte at offset encodes a length of 0.
		output.Write(array, 0, offset + 1);
	}
	/// <summary>
	/// Emits seven bits per byte, lowest group first, and sets the high bit on every byte except
	/// the last; for example 588 becomes 204 then 4.
	/// </summary>
	private void WriteVarInt(byte[] buffer, ref int offset, int value)
	{
		while (true)
		{
			int num2 = value % 128;
			int num3 = value / 128;
			if (num3 <= 0)
			{
				buffer[offset++] = (byte)num2;
				return;
			}
			num2 |= 128;
			buffer[offset++] = (byte)num2;
			value = num3;
		}
	}
	protected void WriteColor(byte[] buffer, int offset, System.Drawing.Color color)
	{
		if (color.IsEmpty)
		{
			return;
		}
		data[0] = 2;
		data[4] = color.R;
		data[5] = color.G;
		data[6] = color.B;
		data[7] = color.A;
	}
	internal void WriteCellRef(byte[] buffer, int offset, ColorValue2 color, int index)
	{
		if (color.IsSystem)
		{
			data[offset] = 1;
			byte[] value = System.BitConverter.GetBytes((ushort)index);
			System.Array.Copy(value, 0, data, offset + 1, 2);
			return;
		}
		data[offset] = 4;
		Workbook2 workbook = new Workbook2();
		int num = color.ResolveArgb(workbook);
		data[offset + 4] = (byte)((num & 16711680) >> 16);
		data[offset + 5] = (byte)((num & 65280) >> 8);
		data[offset + 6] = (byte)(num & 255);
		data[offset + 7] = 255;
	}
	internal void WriteCellValue(byte[] buffer, int offset, ColorValue2 color, int index, Workbook2 workbook)
	{
		if (color.IsSystem)
		{
			buffer[offset] = 1;
			byte[] value = System.BitConverter.GetBytes((ushort)index);
			System.Array.Copy(value, 0, buffer, offset + 1, 2);
			return;
		}
		// Byte 0 holds the kind code shifted left once, with bit 0 set for every kind except Rgb:
		// Theme (3) gives 7, and Rgb (2) gives 4.
		if (color.Kind != FormulaErrorKind.Rgb)
		{
			buffer[offset] = (byte)((EncodeColorKind(color.Kind) << 1) + 1);
		}
		else
		{
			buffer[offset] = (byte)(EncodeColorKind(color.Kind) << 1);
		}
		buffer[offset + 1] = (byte)color.Rgb;
		// Tint is scaled to a signed 16-bit value and stored at bytes 2 and 3, so 0.5 becomes
		// 16383 after truncation.
		byte[] tint = System.BitConverter.GetBytes((short)(color.Tint * 32767.0));
		System.Array.Copy(tint, 0, buffer, offset + 2, 2);
		int num2 = color.ResolveArgb(workbook);
		// Bytes 4 to 6 take the red, green and blue bytes of the resolved ARGB value, and byte 7
		// is fixed at 255.
		buffer[offset + 4] = (byte)((num2 & 16711680) >> 16);
		buffer[offset + 5] = (byte)((num2 & 65280) >> 8);
		buffer[offset + 6] = (byte)(num2 & 255);
		buffer[offset + 7] = 255;
	}
	/// <summary>
	/// None and any unlisted kind share code 4.
	/// </summary>
	internal byte EncodeColorKind(FormulaErrorKind kind)
	{
		switch (kind)
		{
		case FormulaErrorKind.Automatic:
			return 0;
		case FormulaErrorKind.None:
			return 4;
		case FormulaErrorKind.Rgb:
			return 2;
		case FormulaErrorKind.Indexed:
			return 1;
		case FormulaErrorKind.Theme:
			return 3;
		default:
			return 4;
		}
	}
} 
