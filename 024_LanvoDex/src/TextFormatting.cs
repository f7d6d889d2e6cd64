/*
 * Reads and writes two CMYK colour records followed by a 16-bit alignment value, in the same order
 * both ways. It also offers two checks for preset combinations of these values.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class TextFormatting : RecordBase
{
	internal CmykColor FirstBorder
	{
		get
		{
			return firstBorder;
		}
		set
		{
			firstBorder = value;
		}
	}

	internal CmykColor SecondBorder
	{
		get
		{
			return secondBorder;
		}
		set
		{
			secondBorder = value;
		}
	}

	internal Ipat Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	/// <summary>
	/// True only when both colours are pure black (C, M and Y 0, K 255) and alignment is ipatAuto.
	/// Any other channel value gives false.
	/// </summary>
	internal bool HasAutoAlignment
	{
		get
		{
			return FirstBorder.Cyan == 0
				&& FirstBorder.Magenta == 0
				&& FirstBorder.Yellow == 0
				&& FirstBorder.Black == byte.MaxValue
				&& SecondBorder.Cyan == 0
				&& SecondBorder.Magenta == 0
				&& SecondBorder.Yellow == 0
				&& SecondBorder.Black == byte.MaxValue
				&& Alignment == Ipat.ipatAuto;
		}
	}

	/// <summary>
	/// True only when every channel of both colours is 255 and alignment is ipatAuto. For example,
	/// a Cyan of 254 in either colour gives false.
	/// </summary>
	internal bool HasFullBorders
	{
		get
		{
			return FirstBorder.Cyan == byte.MaxValue
				&& FirstBorder.Magenta == byte.MaxValue
				&& FirstBorder.Yellow == byte.MaxValue
				&& FirstBorder.Black == byte.MaxValue
				&& SecondBorder.Cyan == byte.MaxValue
				&& SecondBorder.Magenta == byte.MaxValue
				&& SecondBorder.Yellow == byte.MaxValue
				&& SecondBorder.Black == byte.MaxValue
				&& Alignment == Ipat.ipatAuto;
		}
	}

	protected override void ReadContent(BinaryReader reader)
	{
		FirstBorder.__n5feceb66ffc86f38d952786c(reader);
		SecondBorder.__n5feceb66ffc86f38d952786c(reader);
		// Read as ushort and cast directly, so unknown alignment values are kept.
		Alignment = (Ipat)reader.ReadUInt16();
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		FirstBorder.__n06de973bb45531d52cdbd483(writer);
		SecondBorder.__n06de973bb45531d52cdbd483(writer);
		writer.Write((ushort)Alignment);
	}

	public TextFormatting()
	{
		firstBorder = new CmykColor();
		secondBorder = new CmykColor();
	}
}
