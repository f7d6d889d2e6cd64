/*
 * Builds a font record: a 16-byte header followed by the UTF-16 font name. It returns an entry
 * collection holding the font's format data when the colour is not automatic, and null otherwise.
 */
using System;
using System.Text;

internal class StringRecordSerializer : PacketBase
{
internal StringRecordSerializer()
{
	this.Tag(49);
}

/// <summary>
/// When fqf() is true, it returns 32767 with isAutomatic left true. Otherwise ResolveComponent
/// decides both values, with 32767 as the default.
/// </summary>
private int GetColorIndex(FontInfo2 font, out bool isAutomatic)
{
	isAutomatic = true;
	if (font.formatData.fqf())
	{
		return 32767;
	}

	return font.formatData.ResolveComponent(font.sheet, 32767, out isAutomatic);
}

internal EntryCollection5 BuildRecord(FontInfo2 font, Session session)
{
	EntryCollection5 entries = null;
	Byte[] nameBytes = Encoding.Unicode.GetBytes(font.FontName());
	Int32 nameLength = font.FontName().Length;
	// Each character takes two bytes, so "Arial" gives 16 + 10 = 26.
	this.Size((Int16)(16 + 2 * nameLength));
	this.data = new Byte[this.Size()];
	// Byte 14 holds the character count, not the byte count.
	this.data[14] = (Byte)nameLength;
	this.data[15] = 1;
	Array.Copy(nameBytes, 0, this.data, 16, 2 * nameLength);
	Array.Copy(BitConverter.GetBytes((Int16)font.HeightTwips), 0, this.data, 0, 2);

	UInt16 options = 0;
	if (font.IsBold())
	{
		// Bold sets bit 1, italic sets bit 2, and strikeout sets bit 8.
		options |= 1;
	}
	if (font.IsItalic())
	{
		options |= 2;
	}
	if (font.IsStrikeout())
	{
		options |= 8;
	}
	Array.Copy(BitConverter.GetBytes(options), 0, this.data, 2, 2);

	Boolean isAutomatic = true;
	Int32 colorIndex = this.GetColorIndex(font, out isAutomatic);
	if (colorIndex != -1)
	{
		Array.Copy(BitConverter.GetBytes((UInt16)colorIndex), 0, this.data, 4, 2);
	}
	else
	{
		// The bytes 255 and 127, read little-endian, form 32767, the same value as the default
		// colour.
		this.data[4] = 255;
		this.data[5] = 127;
	}

	if (!isAutomatic)
	{
		if (entries == null)
		{
			entries = new EntryCollection5();
		}
		entries.AddKeyed(ChartType3.FontColor, font.formatData);
	}

	Array.Copy(BitConverter.GetBytes((Int16)font.Weight), 0, this.data, 6, 2);
	Array.Copy(BitConverter.GetBytes(font.ScriptDirection), 0, this.data, 8, 2);

	// Other underline kinds leave byte 10 at zero, since new byte arrays are zero-filled.
	switch (font.UnderlineKind())
	{
		case MellaRio.FontUnderlineType.Single:
			this.data[10] = 1;
			break;
		case MellaRio.FontUnderlineType.Double:
			this.data[10] = 2;
			break;
		case MellaRio.FontUnderlineType.SingleAccounting:
			this.data[10] = 33;
			break;
		case MellaRio.FontUnderlineType.DoubleAccounting:
			this.data[10] = 34;
			break;
	}

	this.data[11] = font.FontFamily;
	this.data[12] = font.CharSet;
	this.data[13] = 0;
	return entries;
}
}
