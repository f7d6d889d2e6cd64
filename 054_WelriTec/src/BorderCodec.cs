/*
 * Reads and writes a two-color border or shading with a texture in one of two binary layouts. The
 * compact 2-byte form packs two palette color indices and the texture into one ushort. The 10-byte
 * form stores two packed ARGB ints and a ushort texture. WriteBorderVersioned picks the layout
 * from its modern flag and GetVersionSize gives the matching byte count, so a caller stepping
 * through a stream must pass the same flag to both. A nil texture is written as all-one bits in
 * either layout.
 */
using System.Drawing;
using System.IO;

internal class BorderCodec
{
	internal const int LegacyVersion = 2;

	internal const int ModernVersion = 10;

	internal static ColorBorder ReadBorder(BinaryReader reader, ColorBorder border)
	{
		if (border == null)
		{
			border = new ColorBorder();
		}
		// Bits 0-4 and 5-9 are palette indices and bits 10-15 the texture; e.g. 0x0423 gives
		// indices 3 and 1 and texture 1.
		int num = reader.ReadUInt16();
		border.__n5feceb66ffc86f38d952786c(ColorPalette3.ToColor((BorderStyleFlag)(num & 0x1F)));
		border.adlv(ColorPalette3.ToColor((BorderStyleFlag)((num & 0x3E0) >> 5)));
		border.__n5feceb66ffc86f38d952786c((TextureStyle)((num & 0xFC00) >> 10));
		return border;
	}

	internal static ColorBorder ReadColorBorder(BinaryReader reader, ColorBorder border)
	{
		if (border == null)
		{
			border = new ColorBorder();
		}
		int num = reader.ReadInt32();
		Color color;
		// -16777216 is 0xFF000000, opaque black with zero RGB, which this reader takes to mean no
		// color rather than black.
		if (num == -16777216)
		{
			color = Color.Empty;
		}
		else
		{
			color = ColorPalette3.FromPackedArgb(num);
		}
		border.__n5feceb66ffc86f38d952786c(color);
		num = reader.ReadInt32();
		if (num == -16777216)
		{
			color = Color.Empty;
		}
		else
		{
			color = ColorPalette3.FromPackedArgb(num);
		}
		border.adlv(color);
		border.__n5feceb66ffc86f38d952786c(TextConversion.NormalizeTexture((TextureStyle)reader.ReadUInt16()));
		// A nil texture clears both colors, whatever ints were stored.
		if (border.adly() == TextureStyle.TextureNil)
		{
			border.adlv(Color.Empty);
			border.__n5feceb66ffc86f38d952786c(Color.Empty);
		}
		return border;
	}

	internal static void WriteBorder(ColorBorder border, BinaryWriter writer)
	{
		int num = 0;
		if (border.adly() == TextureStyle.TextureNil)
		{
			// 65535 sets every index and texture bit, and nothing else is packed.
			num = 65535;
		}
		else
		{
			num |= (int)ColorPalette3.ToColorIndex(border.adlx());
			num |= (int)ColorPalette3.ToColorIndex(border.adlu()) << 5;
			num |= (int)border.adly() << 10;
		}
		writer.Write((ushort)num);
	}

	internal static void WriteShading(ColorBorder border, BinaryWriter writer)
	{
		if (border.adly() == TextureStyle.TextureNil)
		{
			writer.Write(uint.MaxValue);
			writer.Write(uint.MaxValue);
			writer.Write((ushort)65535);
		}
		else
		{
			writer.Write(ColorPalette3.ToPackedArgb(border.adlx()));
			writer.Write(ColorPalette3.ToPackedArgb(border.adlu()));
			writer.Write((ushort)border.adly());
		}
	}

	internal static void WriteBorderVersioned(ColorBorder border, BinaryWriter writer, bool modern)
	{
		if (modern)
		{
			WriteShading(border, writer);
		}
		else
		{
			WriteBorder(border, writer);
		}
	}

	/// <summary>
	/// 10 is two 4-byte ARGB ints plus a 2-byte texture, and 2 is the single packed ushort.
	/// </summary>
	internal static int GetVersionSize(bool modern)
	{
		if (modern)
		{
			return 10;
		}
		return 2;
	}
}
