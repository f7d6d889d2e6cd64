/*
 * Pulls the raw font bytes out of an Embedded OpenType container. The header is checked three
 * ways: the total size must match the buffer, the version must be known and the magic value must
 * match. Fixed and size-prefixed header fields are then skipped until the font data is reached.
 * The bytes that remain must equal the declared font size. Depending on the flags, the data is
 * XOR-unscrambled, then decompressed. ConvertOrNull wraps the whole parse and turns any failure
 * into null.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType;

internal class EmbeddedOpenTypeConverter
{
	private const int CompressedFlag = 4;

	private const int XorEncryptedFlag = 268435456;

	private const short MagicNumber = 20556;

	private const int Version10Value = 65536;

	private const int Version21Value = 131073;

	private const int Version22Value = 131074;

	private const byte XorKey = 80;

	/// <summary>
	/// Any exception becomes a null result, whether it comes from the size, version and magic
	/// checks or from a read past the buffer's end.
	/// </summary>
	public static byte[] ConvertOrNull(byte[] data)
	{
		byte[] result;
		try
		{
			result = ExtractFontData(data);
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	public static byte[] ExtractFontData(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		if (data.Length == 0)
		{
			return null;
		}
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			uint totalSize = binaryReader.ReadUInt32();
			// BinaryReader reads little-endian, and this first field must equal the whole buffer
			// length.
			if (binaryReader.BaseStream.Length != totalSize)
			{
				throw new InvalidOperationException(PdfNamedAction.b("肌䄓崕蠗桙䌛崝够戡堣挥茧唩蹫紭䐯戱筳擵䬷谹葻崽䤿ɁЃ̅Ӊ؋ߍࡏࡑʓМ텙节鈝蘟册", 19));
			}
			uint fontDataSize = binaryReader.ReadUInt32();
			EotVersion eotVersion = ParseVersion(binaryReader.ReadInt32());
			if (eotVersion == EotVersion.Unknown)
			{
				throw new InvalidOperationException(PdfNamedAction.b("肌䄓崕蠗桙䌛崝够戡堣挥茧唩蹫紭䐯戱筳擵䬷谹葻崽䤿ɁЃ̅Ӊ؋ߍࡏࡑʓМ텙节鈝蘟册", 19));
			}
			int flags = binaryReader.ReadInt32();
			// Skips 18 bytes of fixed fields that are not used here, to reach the magic value.
			binaryReader.BaseStream.Position += 18L;
			short magic = binaryReader.ReadInt16();
			if (magic != MagicNumber)
			{
				throw new InvalidOperationException(PdfNamedAction.b("肌䄓崕蠗桙䌛崝够戡堣挥茧唩蹫紭䐯戱筳擵䬷谹葻崽䤿ɁЃ̅Ӊ؋ߍࡏࡑʓМ텙节鈝蘟册", 19));
			}
			binaryReader.BaseStream.Position += 46L;
			ushort familyNameSize = binaryReader.ReadUInt16();
			// Each name is a 16-bit size followed by that many bytes, and 2 more bytes sit before
			// the next size field.
			binaryReader.BaseStream.Position += familyNameSize + 2;
			ushort styleNameSize = binaryReader.ReadUInt16();
			binaryReader.BaseStream.Position += styleNameSize + 2;
			ushort versionNameSize = binaryReader.ReadUInt16();
			binaryReader.BaseStream.Position += versionNameSize + 2;
			ushort fullNameSize = binaryReader.ReadUInt16();
			binaryReader.BaseStream.Position += fullNameSize;
			// Versions 2.1 and 2.2 add a size-prefixed root string after 2 more bytes. Version 2.2
			// also skips a size-prefixed signature and a further size-prefixed block.
			if (eotVersion == EotVersion.Version21 || eotVersion == EotVersion.Version22)
			{
				binaryReader.BaseStream.Position += 2L;
				ushort rootStringSize = binaryReader.ReadUInt16();
				binaryReader.BaseStream.Position += rootStringSize;
			}
			if (eotVersion == EotVersion.Version22)
			{
				binaryReader.BaseStream.Position += 10L;
				ushort signatureSize = binaryReader.ReadUInt16();
				binaryReader.BaseStream.Position += signatureSize;
				binaryReader.BaseStream.Position += 4L;
				uint extraFontSize = binaryReader.ReadUInt32();
				binaryReader.BaseStream.Position += extraFontSize;
			}
			// The font data must run exactly to the end of the buffer, so a wrong size in any
			// skipped field is caught here.
			if (binaryReader.BaseStream.Position + fontDataSize != binaryReader.BaseStream.Length)
			{
				throw new InvalidOperationException(PdfNamedAction.b("肌䄓崕蠗桙䌛崝够戡堣挥茧唩蹫紭䐯戱筳擵䬷谹葻崽䤿ɁЃ̅Ӊ؋ߍࡏࡑʓМ텙节鈝蘟册", 19));
			}
			byte[] fontData = binaryReader.ReadBytes((int)fontDataSize);
			// Unscrambling runs before decompression, so the XOR applies to the compressed bytes.
			if (BitUtilities.AnyBitSet(flags, XorEncryptedFlag))
			{
				Unscramble(fontData);
			}
			if (BitUtilities.AnyBitSet(flags, CompressedFlag))
			{
				fontData = BlobParser.ParseBlocks(fontData);
			}
			return fontData;
		}
	}

	/// <summary>
	/// Any value other than the three known ones yields Unknown, which ExtractFontData rejects.
	/// </summary>
	private static EotVersion ParseVersion(int value)
	{
		switch (value)
		{
		case 65536:
			return EotVersion.Version10;
		case 131073:
			return EotVersion.Version21;
		case 131074:
			return EotVersion.Version22;
		default:
			return EotVersion.Unknown;
		}
	}

	/// <summary>
	/// XORs each byte in place with 0x50; applying it twice restores the input.
	/// </summary>
	private static void Unscramble(byte[] data)
	{
		for (int i = 0; i < data.Length; i++)
		{
			data[i] ^= 80;
		}
	}
}
