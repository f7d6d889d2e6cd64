/*
 * Packs two five-bit levels and a pattern value into one 16-bit word: bits 0 to 4 hold the Border
 * level, bits 5 to 9 the Shading level, and bits 10 to 15 hold Spacing. ToBorderSpec copies these
 * parts into a CellBorderRecord.
 */
using System.IO;

internal partial class TableCellRecord : SerializableBase
{
	internal ColorRecord Border
	{
		get
		{
			return akye;
		}
		set
		{
			akye = value;
		}
	}

	internal ColorRecord Shading
	{
		get
		{
			return akyf;
		}
		set
		{
			akyf = value;
		}
	}

	internal LanvoDex.General.Paper.Word.Doc.Structures.Ipat Spacing
	{
		get
		{
			return akyg;
		}
		set
		{
			akyg = value;
		}
	}

	internal bool IsValid
	{
		get
		{
			// True only when both levels are 31 and the low byte of Spacing is 63, which are the
			// all-ones values of their bit fields.
			if (akye.Level != 31)
			{
				return false;
			}
			if (akyf.Level != 31)
			{
				return false;
			}
			return (byte)akyg == 63;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		ushort value = reader.ReadUInt16();
		Border.Level = (byte)(value & 0x1F);
		Shading.Level = (byte)((value >> 5) & 0x1F);
		Spacing = (LanvoDex.General.Paper.Word.Doc.Structures.Ipat)(value >> 10);
	}

	internal CellBorderRecord ToBorderSpec()
	{
		return new CellBorderRecord
		{
			BottomBorder = Shading.BuildPalette(),
			TopBorder = Border.BuildPalette(),
			Alignment = Spacing
		};
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		// For example, a Border level of 3, a Shading level of 2 and a Spacing of 1 give 3 | 64 |
		// 1024 = 1091.
		writer.Write((ushort)(Border.Level | (Shading.Level << 5) | ((int)Spacing << 10)));
	}

	public TableCellRecord()
	{
		akye = new ColorRecord();
		akyf = new ColorRecord();
	}
}
