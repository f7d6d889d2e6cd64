/*
 * Extracts the font payload from an EOT container held in a byte array. DecodeEot walks the header
 * with a BinaryReader, checks the total size, version and magic value, and skips the
 * variable-length name blocks and the version-specific blocks. It then reads fontDataSize bytes,
 * which must end the buffer exactly. The payload is XORed in place when the encryption flag is set
 * and then passed to ChunkSplitter.SplitChunks when the compressed flag is set. DecodeSafe turns
 * any exception into a null result.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType;

internal class EotDecoder
{
	private const int CompressedFlag = 4;
	private const int XorEncryptedFlag = 0x10000000;
	private const short MagicNumber = 0x504C;
	private const int Version10Value = 0x00010000;
	private const int Version21Value = 0x00020001;
	private const int Version22Value = 0x00020002;
	private const byte XorKey = 0x50;

	/// <summary>
	/// Null here means either a null or empty input or any failure while parsing.
	/// </summary>
	public static byte[] DecodeSafe(byte[] data)
	{
		try
		{
			return DecodeEot(data);
		}
		catch (Exception)
		{
			return null;
		}
	}

	public static byte[] DecodeEot(byte[] data)
	{
		if (data == null || data.Length == 0)
		{
			return null;
		}
		MemoryStream stream = new MemoryStream(data);
		try
		{
			BinaryReader reader = new BinaryReader(stream);
			uint eotSize = reader.ReadUInt32();
			// The first field must equal the whole buffer's length, so a truncated or padded array
			// is rejected.
			if ((long)eotSize != reader.BaseStream.Length)
			{
				throw new InvalidOperationException(PdfNamedAction.b("ҥҨ", 4));
			}
			uint fontDataSize = reader.ReadUInt32();
			EotVersion version = GetVersion(reader.ReadInt32());
			if (version == EotVersion.Unknown)
			{
				throw new InvalidOperationException(PdfNamedAction.b("ҥҨ", 4));
			}
			int flags = reader.ReadInt32();
			reader.BaseStream.Position += 18L;
			short magic = reader.ReadInt16();
			if (magic != MagicNumber)
			{
				throw new InvalidOperationException(PdfNamedAction.b("ҥҨ", 4));
			}
			reader.BaseStream.Position += 46L;
			ushort familyNameSize = reader.ReadUInt16();
			// Each of these names is skipped by its byte size plus two: a family name size of 10
			// moves the position 12 bytes before the next size is read. The full name below gets
			// no extra two.
			reader.BaseStream.Position += familyNameSize + 2;
			ushort styleNameSize = reader.ReadUInt16();
			reader.BaseStream.Position += styleNameSize + 2;
			ushort versionNameSize = reader.ReadUInt16();
			reader.BaseStream.Position += versionNameSize + 2;
			ushort fullNameSize = reader.ReadUInt16();
			reader.BaseStream.Position += fullNameSize;
			if (version == EotVersion.Version21 || version == EotVersion.Version22)
			{
				reader.BaseStream.Position += 2L;
				ushort rootStringSize = reader.ReadUInt16();
				reader.BaseStream.Position += rootStringSize;
				if (version == EotVersion.Version22)
				{
					reader.BaseStream.Position += 10L;
					ushort signatureSize = reader.ReadUInt16();
					reader.BaseStream.Position += signatureSize;
					reader.BaseStream.Position += 4L;
					uint eudcFontSize = reader.ReadUInt32();
					reader.BaseStream.Position += eudcFontSize;
				}
			}
			// The payload must end exactly at the end of the buffer, so any trailing or missing
			// byte throws.
			if (reader.BaseStream.Position + (long)fontDataSize != reader.BaseStream.Length)
			{
				throw new InvalidOperationException(PdfNamedAction.b("ҥҨ", 4));
			}
			byte[] fontData = reader.ReadBytes((int)fontDataSize);
			// Decryption runs before the compressed check, so when both flags are set SplitChunks
			// receives the un-XORed bytes.
			if (ByteFlags.aayc(flags, XorEncryptedFlag))
			{
				XorDecrypt(fontData);
			}
			if (ByteFlags.aayc(flags, CompressedFlag))
			{
				fontData = ChunkSplitter.SplitChunks(fontData);
			}
			return fontData;
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	/// <summary>
	/// Only the three exact version values are recognised: 0x00020002 gives Version22, and any
	/// other value yields Unknown, which makes DecodeEot throw.
	/// </summary>
	private static EotVersion GetVersion(int value)
	{
		switch (value)
		{
			case Version10Value:
				return EotVersion.Version10;
			case Version21Value:
				return EotVersion.Version21;
			case Version22Value:
				return EotVersion.Version22;
			default:
				return EotVersion.Unknown;
		}
	}

	private static void XorDecrypt(byte[] data)
	{
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = (byte)(data[i] ^ XorKey);
		}
	}
}
