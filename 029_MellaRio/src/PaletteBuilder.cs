/*
 * Builds colour-stop collections from packed byte tables and matches a collection back to a table.
 * A table has a UInt16 stop count at byte 0 and a UInt16 stride at byte 4. From byte 6 come 8-byte
 * stops: red, green, blue, one unread byte, then a UInt16 fraction and a whole byte giving the
 * position (fraction / 65536 + whole) * 100. FindMatchingColor and CreateFromKind look tables up
 * by LayoutMode, and GetBytesForCode looks them up by CodePageKind.
 */
using System;
using System.Drawing;

internal class PaletteBuilder
{
	/// <summary>
	/// Returns the first LayoutMode whose table has as many stops as styles and matches every stop
	/// in position and resolved ARGB colour; otherwise returns LayoutMode.Custom.
	/// </summary>
	internal static LayoutMode FindMatchingColor(Workbook3 workbook, StyleCollection3 styles)
	{
		foreach (LayoutMode kind in Enum.GetValues(typeof(LayoutMode)))
		{
			byte[] data = ByteSignatures.hjg(kind);
			int count = BitConverter.ToUInt16(data, 0);
			int stride = BitConverter.ToUInt16(data, 4);
			if (stride != 8 && count * stride != data.Length - 6)
			{
				continue;
			}
			if (count != styles.Count)
			{
				continue;
			}
			bool matches = true;
			int offset = 6;
			for (int index = 0; index < count; index++)
			{
				ColorEntry entry = styles[index];
				// Color.FromArgb with three bytes sets alpha to 255, so a stop matches only if its
				// resolved colour equals that opaque value.
				int argb = Color.FromArgb(data[offset], data[offset + 1], data[offset + 2]).ToArgb();
				offset += 4;
				// Example: fraction 32768 and whole byte 0 give (0.5 + 0) * 100 = 50.
				double position = (BitConverter.ToUInt16(data, offset) / 65536f + data[offset + 2]) * 100f;
				if (Math.Abs(position - entry.Position()) > double.Epsilon || entry.Color.fnp(workbook) != argb)
				{
					matches = false;
					break;
				}
				offset += 4;
			}
			if (matches)
			{
				return kind;
			}
		}
		return LayoutMode.Custom;
	}

	internal static StyleCollection3 CreateFromKind(FillStyle fill, LayoutMode kind, bool reverse, bool mirror)
	{
		byte[] data = ByteSignatures.hjg(kind);
		return BuildFromBytes(fill, data, reverse, mirror);
	}

	/// <summary>
	/// Returns null when the header check fails; otherwise creates one ColorEntry per stop, with
	/// its colour packed as 0xRRGGBB in RGB mode.
	/// </summary>
	internal static StyleCollection3 BuildFromBytes(FillStyle fill, byte[] data, bool reverse, bool mirror)
	{
		int count = BitConverter.ToUInt16(data, 0);
		int stride = BitConverter.ToUInt16(data, 4);
		if (stride != 8 && count * stride != data.Length - 6)
		{
			return null;
		}
		int offset = 6;
		StyleCollection3 styles = new StyleCollection3(fill);
		for (int index = 0; index < count; index++)
		{
			ColorEntry entry = new ColorEntry(styles);
			entry.Color.SetMode(ColorMode.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
			offset += 4;
			entry.SetPosition((double)((BitConverter.ToUInt16(data, offset) / 65536f + data[offset + 2]) * 100f));
			offset += 4;
			if (reverse)
			{
				// Reversing changes each position to 100 - p and prepends the stop, so stops at 0,
				// 30 and 100 become 0, 70 and 100 in order.
				entry.SetPosition(100d - entry.Position());
				styles.Insert(0, entry);
			}
			else
			{
				styles.Add(entry);
			}
		}
		if (mirror)
		{
			// Mirroring halves the first count stops and inserts each copy, at 100 - half, at
			// index count, so later copies land before earlier ones. For example, 0, 30 and 100
			// become 0, 15, 50, 85 and 100, and the stop at 50 gets no copy.
			for (int index = 0; index < count; index++)
			{
				ColorEntry source = styles[index];
				source.SetPosition(source.Position() / 2d);
				if (100d - source.Position() == source.Position())
				{
					continue;
				}
				ColorEntry mirrored = new ColorEntry(styles);
				mirrored.SetPosition(100d - source.Position());
				mirrored.Color.CopyFrom(source.Color);
				styles.Insert(count, mirrored);
			}
		}
		return styles;
	}

	internal static byte[] GetBytesForCode(CodePageKind kind)
	{
		// Kinds without a case here return null.
		switch (kind)
		{
		case CodePageKind.EarlySunset:
			return ByteSignatures.hmx();
		case CodePageKind.LateSunset:
			return ByteSignatures.hna();
		case CodePageKind.Nightfall:
			return ByteSignatures.hmv();
		case CodePageKind.Daybreak:
			return ByteSignatures.hnc();
		case CodePageKind.Horizon:
			return ByteSignatures.hjj();
		case CodePageKind.Desert:
			return ByteSignatures.hnd();
		case CodePageKind.Ocean:
			return ByteSignatures.hmh();
		case CodePageKind.CalmWater:
			return ByteSignatures.hmw();
		case CodePageKind.Fire:
			return ByteSignatures.hmt();
		case CodePageKind.Fog:
			return ByteSignatures.hje();
		case CodePageKind.Moss:
			return ByteSignatures.hmp();
		case CodePageKind.Peacock:
			return ByteSignatures.hjg();
		case CodePageKind.Wheat:
			return ByteSignatures.hjm();
		case CodePageKind.Parchment:
			return ByteSignatures.hnb();
		case CodePageKind.Mahogany:
			return ByteSignatures.hmr();
		case CodePageKind.Rainbow:
			return ByteSignatures.hmy();
		case CodePageKind.RainbowII:
			return ByteSignatures.hmz();
		case CodePageKind.Gold:
			return ByteSignatures.hmq();
		case CodePageKind.GoldII:
			return ByteSignatures.hjz();
		case CodePageKind.Brass:
			return ByteSignatures.hms();
		case CodePageKind.Chrome:
			return ByteSignatures.hjo();
		case CodePageKind.ChromeII:
			return ByteSignatures.hjv();
		case CodePageKind.Silver:
			return ByteSignatures.hmu();
		case CodePageKind.Sapphire:
			return ByteSignatures.hjx();
		default:
			return null;
		}
	}
}
