/*
 * Builds record 510 from a named style: byte 0 holds flag bits 2 (enabled) and 4 (locked), bytes
 * 2–5 the entry count, and from offset 6 either the name or four 0xFF bytes.
 */
using System;

internal class FormulaRecord3 : BiffRecord
{
	internal FormulaRecord3(NamedStyle style)
	{
		base.recordId = 510;
		int num = 6;
		if (style.Name() != null)
		{
			// Four bytes plus two per character, so a three-letter name makes a 16-byte record.
			num += 4 + style.Name().Length * 2;
		}
		else
		{
			num += 4;
		}
		base.data = new byte[num];
		byte[] array = new byte[4] { 255, 255, 255, 255 };
		byte b = 0;
		if (style.IsEnabled())
		{
			b = (byte)(b | 2);
		}
		if (style.IsLocked())
		{
			b = (byte)(b | 4);
		}
		base.data[0] = b;
		EntryList6 entries = style.Entries();
		Array.Copy(BitConverter.GetBytes(entries.Count), 0, base.data, 2, 4);
		int num2 = 6;
		if (style.Name() != null)
		{
			BinaryCodec.WriteString(base.data, ref num2, style.Name());
			return;
		}
		Array.Copy(array, 0, base.data, num2, 4);
		num2 += 4;
	}
}
