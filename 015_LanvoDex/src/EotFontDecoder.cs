/*
 * Extracts the font payload from an Embedded OpenType container held in a byte array. ParseEotFont
 * reads the header through BinaryReader, which reads little-endian. It checks the declared total
 * size, the version and the magic number. It then skips the variable-length name strings and, for
 * versions 2.1 and 2.2, their extra fields. The payload must end exactly at the end of the input.
 * It is XORed when the encryption flag is set, and afterwards replaced by ByteTransformer.ᜀ's
 * result when flag 4 is set. TryDecode wraps this and turns any exception into null.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType;

internal class EotFontDecoder {
    private const int FlagCompressed = 4;
    /// <summary>
    /// In hex this is bit 0x10000000 of the flags field.
    /// </summary>
    private const int FlagXorEncrypted = 268435456;
    /// <summary>
    /// In hex this is 0x504C, checked at a fixed position after the first header fields.
    /// </summary>
    private const short MagicNumber = 20556;
    /// <summary>
    /// In hex the versions are 0x00010000, 0x00020001 and 0x00020002.
    /// </summary>
    private const int Version10 = 65536;
    private const int Version21 = 131073;
    private const int Version22 = 131074;
    private const byte XorKey = 80;

    /// <summary>
    /// Any exception from parsing, such as a truncated stream, becomes null, which is the same
    /// result as empty input, so callers cannot tell the causes apart.
    /// </summary>
    public static byte[] TryDecode(byte[] data)
    {
        try {
            return ParseEotFont(data);
        }
        catch (Exception) {
            return null;
        }
    }

    public static byte[] ParseEotFont(byte[] data)
    {
        if (data == null || data.Length == 0) {
            return null;
        }

        using (MemoryStream stream = new MemoryStream(data)) {
            using (BinaryReader reader = new BinaryReader(stream)) {
                uint totalSize = reader.ReadUInt32();
                // The first field must equal the whole input length, so trailing or missing bytes
                // are rejected here.
                if (totalSize != reader.BaseStream.Length) {
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
                }

                uint fontDataSize = reader.ReadUInt32();
                EotVersion version = ToVersion(reader.ReadInt32());
                if (version == EotVersion.Unknown) {
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
                }

                int flags = reader.ReadInt32();
                // Skips 18 bytes of fixed header fields to land on the magic number.
                reader.BaseStream.Position += 18L;
                short magic = reader.ReadInt16();
                if (magic != MagicNumber) {
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
                }

                reader.BaseStream.Position += 46L;
                ushort familyNameSize = reader.ReadUInt16();
                // Each name is skipped together with the 2 bytes that follow it; the full name is
                // skipped without those 2 bytes.
                reader.BaseStream.Position += familyNameSize + 2;
                ushort styleNameSize = reader.ReadUInt16();
                reader.BaseStream.Position += styleNameSize + 2;
                ushort versionNameSize = reader.ReadUInt16();
                reader.BaseStream.Position += versionNameSize + 2;
                ushort fullNameSize = reader.ReadUInt16();
                reader.BaseStream.Position += fullNameSize;

                // Version 1.0 headers end after the full name; 2.1 adds a root string, and 2.2
                // also adds a signature and an EUDC block, each skipped by its size field.
                if (version == EotVersion.Version21 || version == EotVersion.Version22) {
                    reader.BaseStream.Position += 2L;
                    ushort rootStringSize = reader.ReadUInt16();
                    reader.BaseStream.Position += rootStringSize;

                    if (version == EotVersion.Version22) {
                        reader.BaseStream.Position += 10L;
                        ushort signatureSize = reader.ReadUInt16();
                        reader.BaseStream.Position += signatureSize;
                        reader.BaseStream.Position += 4L;
                        uint eudcFontSize = reader.ReadUInt32();
                        reader.BaseStream.Position += eudcFontSize;
                    }
                }

                // The payload must fill the rest of the input exactly: with a length of 1000 and a
                // position of 200, fontDataSize must be 800.
                if (reader.BaseStream.Position + fontDataSize != reader.BaseStream.Length) {
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
                }

                byte[] fontData = reader.ReadBytes((int) fontDataSize);
                // Decryption runs before the transform, so the transform sees the unXORed bytes.
                if (BitMath.ᜁ(flags, FlagXorEncrypted)) {
                    Decrypt(fontData);
                }

                if (BitMath.ᜁ(flags, FlagCompressed)) {
                    fontData = ByteTransformer.ᜀ(fontData);
                }

                return fontData;
            }
        }
    }

    private static EotVersion ToVersion(int value)
    {
        switch (value) {
            case Version10:
                return EotVersion.Version10;
            case Version21:
                return EotVersion.Version21;
            case Version22:
                return EotVersion.Version22;
            default:
                return EotVersion.Unknown;
        }
    }

    private static void Decrypt(byte[] data)
    {
        for (int i = 0; i < data.Length; i++) {
            // XOR with 0x50 is its own inverse, so the loop restores the bytes in place.
            data[i] = (byte) (data[i] ^ XorKey);
        }
    }

    public EotFontDecoder()
    {
    }
}
