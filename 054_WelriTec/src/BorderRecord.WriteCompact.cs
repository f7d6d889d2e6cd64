// Written from its callers (ParagraphProperties2, SprmWriter.2, SectionFormat, StyleSet, CellFormat3): the border of a paragraph, cell, run or section, MS-DOC Brc80 (2.9.16, four bytes) and Brc (2.9.15, eight bytes).
using System;
using System.Drawing;
using WelriTec;

internal partial class BorderRecord
{
	private Color color = Color.Empty;
	private byte colorIndex;
	private byte lineWidth;
	private byte borderType;
	private byte space;
	private bool shadow;
	private bool frame;

	internal BorderRecord()
	{
	}

	// Brc80: dptLineWidth, brcType, ico, then dptSpace bits 0-4, fShadow bit 5, fFrame bit 6.
	internal BorderRecord(byte[] data, int offset)
	{
		lineWidth = data[offset];
		borderType = data[offset + 1];
		colorIndex = data[offset + 2];
		color = NamedColor.ColorAt(colorIndex);
		ReadFlags(data[offset + 3]);
	}

	internal void WriteCompact(byte[] data, int offset)
	{
		data[offset] = lineWidth;
		data[offset + 1] = borderType;
		data[offset + 2] = colorIndex;
		data[offset + 3] = WriteFlags();
	}

	// Brc: cv (COLORREF), dptLineWidth, brcType, then dptSpace/fShadow/fFrame as in Brc80 and a reserved byte.
	internal void ReadExtended(byte[] data, int offset)
	{
		color = NamedColor.UnpackColor(BitConverter.ToUInt32(data, offset));
		colorIndex = (byte)NamedColor.NearestIndex(color);
		lineWidth = data[offset + 4];
		borderType = data[offset + 5];
		ReadFlags(data[offset + 6]);
	}

	internal void WriteExtended(byte[] data, int offset)
	{
		BitConverter.GetBytes(NamedColor.ToPacked(color)).CopyTo(data, offset);
		data[offset + 4] = lineWidth;
		data[offset + 5] = borderType;
		data[offset + 6] = WriteFlags();
		data[offset + 7] = 0;
	}

	private void ReadFlags(byte flags)
	{
		space = (byte)(flags & 0x1F);
		shadow = (flags & 0x20) != 0;
		frame = (flags & 0x40) != 0;
	}

	private byte WriteFlags()
	{
		return (byte)((space & 0x1F) | (shadow ? 0x20 : 0) | (frame ? 0x40 : 0));
	}

	internal byte GetBorderType() { return borderType; }

	internal void SetBorderType(byte value) { borderType = value; }

	internal Color GetColor() { return color; }

	internal void SetColor(Color value) { color = value; }

	internal void SetColorIndex(byte value) { colorIndex = value; }

	// In eighths of a point.
	internal byte GetLineWidth() { return lineWidth; }

	internal void SetLineWidth(byte value) { lineWidth = value; }

	// In points.
	internal byte GetSpace() { return space; }

	internal void SetSpace(byte value) { space = value; }

	internal bool GetShadow() { return shadow; }

	internal void SetShadow(bool value) { shadow = value; }
}
