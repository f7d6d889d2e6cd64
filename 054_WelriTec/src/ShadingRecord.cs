// Written from its callers (ParagraphProperties2, SprmWriter.2, CellFormat3): the shading of a paragraph or run, MS-DOC Shd80 (2.9.249, two bytes of colour indices) and Shd (2.9.248, two COLORREFs and the pattern).
using System;
using System.Drawing;
using WelriTec;

internal class ShadingRecord
{
	private Color foreColor = Color.Empty;
	private Color backColor = Color.Empty;
	private TextureStyle texture = TextureStyle.TextureNone;

	internal ShadingRecord()
	{
	}

	// Shd80: icoFore bits 0-4, icoBack bits 5-9, ipat bits 10-15.
	internal ShadingRecord(short shd80)
	{
		foreColor = NamedColor.ColorAt(shd80 & 0x1F);
		backColor = NamedColor.ColorAt((shd80 >> 5) & 0x1F);
		texture = (TextureStyle)((shd80 >> 10) & 0x3F);
	}

	internal short ToInt16()
	{
		int value = NamedColor.NearestIndex(foreColor) & 0x1F;
		value |= (NamedColor.NearestIndex(backColor) & 0x1F) << 5;
		value |= ((int)texture & 0x3F) << 10;
		return (short)value;
	}

	// Shd: cvFore (4), cvBack (4), ipat (2).
	internal void Parse(byte[] data, int offset)
	{
		foreColor = NamedColor.UnpackColor(BitConverter.ToUInt32(data, offset));
		backColor = NamedColor.UnpackColor(BitConverter.ToUInt32(data, offset + 4));
		texture = (TextureStyle)BitConverter.ToUInt16(data, offset + 8);
	}

	internal byte[] ToBytes()
	{
		byte[] data = new byte[10];
		BitConverter.GetBytes(NamedColor.ToPacked(foreColor)).CopyTo(data, 0);
		BitConverter.GetBytes(NamedColor.ToPacked(backColor)).CopyTo(data, 4);
		BitConverter.GetBytes((ushort)texture).CopyTo(data, 8);
		return data;
	}

	internal Color GetForeColor() { return foreColor; }

	internal void SetForeColor(Color value) { foreColor = value; }

	internal Color GetBackColor() { return backColor; }

	internal void SetBackColor(Color value) { backColor = value; }

	internal TextureStyle GetTexture() { return texture; }

	internal void SetTexture(TextureStyle value) { texture = value; }
}
