/*
 * Converts shading, meaning two colors plus a texture style held in a TabInfo, to and from two
 * binary layouts: a packed 2-byte form and a 10-byte form. The fWord97 flag chooses the layout for
 * writing and for sizing. Both readers fill the TabInfo they are given, or create one when it is
 * null.
 */
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal class ShadingSerializer
{
	internal static TabInfo ReadShadingFlags(BinaryReader byr, TabInfo info)
	{
		if (info == null)
		{
			info = new TabInfo();
		}
		// Bits 0-4 hold one color index, bits 5-9 the other and bits 10-15 the style; for example,
		// 0x0421 unpacks to 1, 1 and 1.
		int num = (int)byr.ReadUInt16();
		info.__n5feceb66ffc86f38d952786c(ColorCodec.pha((Category3)(num & 31)));
		info.adlb(ColorCodec.pha((Category3)((num & 992) >> 5)));
		info.__n5feceb66ffc86f38d952786c((TextureStyle)((num & 64512) >> 10));
		return info;
	}

	internal static TabInfo ReadShading(BinaryReader byr, TabInfo info)
	{
		if (info == null)
		{
			info = new TabInfo();
		}
		int num = byr.ReadInt32();
		Color color;
		// The value -16777216 (0xFF000000) is read as no color rather than converted.
		if (num == -16777216)
		{
			color = Color.Empty;
		}
		else
		{
			color = ColorCodec.phb(num);
		}
		info.__n5feceb66ffc86f38d952786c(color);
		num = byr.ReadInt32();
		if (num == -16777216)
		{
			color = Color.Empty;
		}
		else
		{
			color = ColorCodec.phb(num);
		}
		info.adlb(color);
		info.__n5feceb66ffc86f38d952786c(DocumentTextUtil.NormalizeTextureStyle((TextureStyle)((int)byr.ReadUInt16())));
		// A nil texture clears both colors, so no colors read earlier remain.
		if (info.adle() == TextureStyle.TextureNil)
		{
			info.adlb(Color.Empty);
			info.__n5feceb66ffc86f38d952786c(Color.Empty);
		}
		return info;
	}

	internal static void WriteShadingFlags(TabInfo info, BinaryWriter byr)
	{
		int num = 0;
		if (info.adle() != TextureStyle.TextureNil)
		{
			num |= (int)ColorCodec.pha(info.adld());
			num |= (int)ColorCodec.pha(info.adla()) << 5;
			num |= (int)info.adle() << 10;
		}
		else
		{
			// All sixteen bits set marks nil shading, in place of the packed colors.
			num = 65535;
		}
		byr.Write((ushort)num);
	}

	internal static void WriteShading(TabInfo info, BinaryWriter byr)
	{
		if (info.adle() == TextureStyle.TextureNil)
		{
			// Nil shading writes fields of all ones, 4 + 4 + 2 = 10 bytes, matching LargeSize.
			byr.Write(uint.MaxValue);
			byr.Write(uint.MaxValue);
			byr.Write(ushort.MaxValue);
			return;
		}
		byr.Write(ColorCodec.phb(info.adld()));
		byr.Write(ColorCodec.phb(info.adla()));
		byr.Write((ushort)((int)info.adle()));
	}

	internal static void WriteShadingSized(TabInfo info, BinaryWriter byr, bool fWord97)
	{
		if (fWord97)
		{
			ShadingSerializer.WriteShading(info, byr);
			return;
		}
		ShadingSerializer.WriteShadingFlags(info, byr);
	}

	internal static int GetShadingSize(bool fWord97)
	{
		if (fWord97)
		{
			return 10;
		}
		return 2;
	}

	internal const int SmallSize = 2;

	internal const int LargeSize = 10;
}
