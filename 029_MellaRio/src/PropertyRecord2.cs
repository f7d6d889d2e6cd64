/*
 * Builds a fixed 14-byte record tagged 4156 from a cell format. Byte 0 encodes the fill mode,
 * bytes 2–3 hold Index, bytes 4–5 hold Flags and bytes 6–13 hold Scale. Byte 1 is never written,
 * so it stays zero. Numbers are laid out in the machine byte order that BitConverter uses.
 */
using System;
using System.Drawing;
using System.Text;

internal class PropertyRecord2 : PacketBase
{
	internal PropertyRecord2(CellFormat4 format)
	{
		Tag(4156);
		Size(14);
		data = new byte[Size()];
		// Mode1, Mode0 and Mode2 map to 2, 1 and 3. Any other fill value leaves byte 0 at zero.
		switch (format.Fill)
		{
		case AlignmentMode2.Mode1:
			data[0] = 2;
			break;
		case AlignmentMode2.Mode0:
			data[0] = 1;
			break;
		case AlignmentMode2.Mode2:
			data[0] = 3;
			break;
		}
		// Only the first two bytes of Index's encoding are copied. Scale must encode to at least
		// eight bytes.
		System.Array.Copy(System.BitConverter.GetBytes(format.Index), 0, data, 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes(format.Flags), 0, data, 4, 2);
		System.Array.Copy(System.BitConverter.GetBytes(format.Scale), 0, data, 6, 8);
	}
}
