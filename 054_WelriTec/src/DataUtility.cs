// Written from its caller (EmbeddedFontLoader.RegisterFont: a font the document keeps as Embedded OpenType is turned
// into the font file PrivateFontCollection loads, null when there is none; DataUtility is held in no folder and no twin names
// the call) after the Embedded OpenType format (the W3C EOT submission), as the out LanvoDex rendering EotFontReader.cs reads it:
// EOTSize, FontDataSize, Version (1.0, 2.1, 2.2), Flags, the fixed header to MagicNumber 0x504C, the four names (each after
// its padding and size), the root string (2.1, 2.2), the 2.2 signature and EUDC font, then the font data; data XOR-ed with
// 0x50 (TTEMBED_XORENCRYPTDATA) is restored. Data compressed with MicroType Express (TTEMBED_TTCOMPRESSED) gives null: its
// decompressor (MtxDecompressor, which EotFontReader calls) is held in no folder. A structure that does not fit gives null.
using System;
using System.IO;

internal static class DataUtility
{
	private const uint FlagCompressed = 0x4;

	private const uint FlagXorEncrypted = 0x10000000;

	private const ushort MagicNumber = 0x504C;

	private const uint Version10 = 0x00010000;

	private const uint Version21 = 0x00020001;

	private const uint Version22 = 0x00020002;

	private const byte XorKey = 0x50;

	internal static byte[] TryExtractFont(byte[] eot)
	{
		if (eot == null || eot.Length == 0)
		{
			return null;
		}
		try
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(eot)))
			{
				uint eotSize = reader.ReadUInt32();
				uint fontDataSize = reader.ReadUInt32();
				uint version = reader.ReadUInt32();
				uint flags = reader.ReadUInt32();
				if (eotSize != eot.Length || (version != Version10 && version != Version21 && version != Version22))
				{
					return null;
				}
				// FontPANOSE (10), Charset, Italic, Weight (4), fsType (2).
				reader.BaseStream.Position += 18L;
				if (reader.ReadUInt16() != MagicNumber)
				{
					return null;
				}
				// UnicodeRange1-4, CodePageRange1-2, CheckSumAdjustment, Reserved1-4, Padding1.
				reader.BaseStream.Position += 46L;
				SkipSized(reader);
				reader.BaseStream.Position += 2L;
				SkipSized(reader);
				reader.BaseStream.Position += 2L;
				SkipSized(reader);
				reader.BaseStream.Position += 2L;
				SkipSized(reader);
				if (version == Version21 || version == Version22)
				{
					reader.BaseStream.Position += 2L;
					SkipSized(reader);
				}
				if (version == Version22)
				{
					// RootStringCheckSum, EUDCCodePage, Padding6, then the signature; EUDCFlags, then the EUDC font.
					reader.BaseStream.Position += 10L;
					SkipSized(reader);
					reader.BaseStream.Position += 4L;
					reader.BaseStream.Position += reader.ReadUInt32();
				}
				if (reader.BaseStream.Position + fontDataSize != eot.Length)
				{
					return null;
				}
				byte[] fontData = reader.ReadBytes((int)fontDataSize);
				if ((flags & FlagXorEncrypted) != 0)
				{
					for (int i = 0; i < fontData.Length; i++)
					{
						fontData[i] = (byte)(fontData[i] ^ XorKey);
					}
				}
				if ((flags & FlagCompressed) != 0)
				{
					return null;
				}
				return fontData;
			}
		}
		catch (EndOfStreamException)
		{
			return null;
		}
	}

	private static void SkipSized(BinaryReader reader)
	{
		ushort size = reader.ReadUInt16();
		reader.BaseStream.Position += size;
	}
}
