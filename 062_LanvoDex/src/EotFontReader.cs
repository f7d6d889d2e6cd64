/*
 * Extracts the font data from an Embedded OpenType image. It reads the little-endian header,
 * checks the total size, version code and magic number, then skips the size-prefixed name strings
 * and any version 2.1 or 2.2 additions. The bytes that remain must match the header's font data
 * size. Depending on the flags, they are then XOR-decoded and MTX-decompressed. TryExtract wraps
 * ExtractFont so that any failure gives null instead of an exception.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType;

internal class EotFontReader {
    private const int FlagCompressed = 4;
    private const int FlagXorEncrypted = 268435456;
    private const short MagicNumber = 20556;
    private const int VersionCode10 = 65536;
    private const int VersionCode21 = 131073;
    private const int VersionCode22 = 131074;
    private const byte XorKey = 80;

    /// <summary>
    /// Null stands both for empty input and for any exception from parsing or decompression, so
    /// callers cannot tell the two apart.
    /// </summary>
    public static byte[] TryExtract(byte[] data)
    {
        byte[] result;
        try {
            result = ExtractFont(data);
        } catch (Exception) {
            result = null;
        }
        return result;
    }

    public static byte[] ExtractFont(byte[] data)
    {
        if (data == null) {
            return null;
        }
        if (data.Length == 0) {
            return null;
        }

        using (MemoryStream memoryStream = new MemoryStream(data)) {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
                uint eotSize = binaryReader.ReadUInt32();
                // The first field must equal the whole array length, so truncated or padded input
                // is rejected before anything else is read.
                if (eotSize != binaryReader.BaseStream.Length) {
                    throw new InvalidOperationException(PdfNamedAction.DecryptString("翩자藚㬻⵽貯⢽ꪫ똟③貳ꚵ뾷⢹馽Ⓕ竿㊹꾻垿㖡詷硛ⴻ㲿流夃齅ꕇꍉ㏋篍刏", 5));
                }

                uint fontDataSize = binaryReader.ReadUInt32();
                EotVersion eotVersion = ParseVersion(binaryReader.ReadInt32());
                if (eotVersion == EotVersion.Unknown) {
                    throw new InvalidOperationException(PdfNamedAction.DecryptString("翩자藚㬻⵽貯⢽ꪫ똟③貳ꚵ뾷⢹馽Ⓕ竿㊹꾻垿㖡詷硛ⴻ㲿流夃齅ꕇꍉ㏋篍刏", 5));
                }

                int flags = binaryReader.ReadInt32();
                // Skips the 18 bytes of fixed fields between the flags and the magic number.
                binaryReader.BaseStream.Position += 18L;
                short magic = binaryReader.ReadInt16();
                if (magic != MagicNumber) {
                    throw new InvalidOperationException(PdfNamedAction.DecryptString("翩자藚㬻⵽貯⢽ꪫ똟③貳ꚵ뾷⢹馽Ⓕ竿㊹꾻垿㖡詷硛ⴻ㲿流夃齅ꕇꍉ㏋篍刏", 5));
                }

                binaryReader.BaseStream.Position += 46L;
                ushort familyNameSize = binaryReader.ReadUInt16();
                // Each of these names is a size-prefixed string followed by 2 padding bytes; the
                // full name below has no trailing padding.
                binaryReader.BaseStream.Position += familyNameSize + 2;
                ushort styleNameSize = binaryReader.ReadUInt16();
                binaryReader.BaseStream.Position += styleNameSize + 2;
                ushort versionNameSize = binaryReader.ReadUInt16();
                binaryReader.BaseStream.Position += versionNameSize + 2;
                ushort fullNameSize = binaryReader.ReadUInt16();
                binaryReader.BaseStream.Position += fullNameSize;

                // Versions 2.1 and 2.2 add 2 padding bytes and then a size-prefixed root string.
                if (eotVersion == EotVersion.Version21 || eotVersion == EotVersion.Version22) {
                    binaryReader.BaseStream.Position += 2L;
                    ushort rootStringSize = binaryReader.ReadUInt16();
                    binaryReader.BaseStream.Position += rootStringSize;
                }

                if (eotVersion == EotVersion.Version22) {
                    // Version 2.2 then adds 10 fixed bytes, a size-prefixed signature, 4 more
                    // bytes and an EUDC font block with a 32-bit size; all of these are skipped.
                    binaryReader.BaseStream.Position += 10L;
                    ushort signatureSize = binaryReader.ReadUInt16();
                    binaryReader.BaseStream.Position += signatureSize;
                    binaryReader.BaseStream.Position += 4L;
                    uint eudcFontSize = binaryReader.ReadUInt32();
                    binaryReader.BaseStream.Position += eudcFontSize;
                }

                // The font data must run exactly to the end. In a version 1.0 image with all names
                // empty, the reader stands at offset 96, so the length must be 96 plus
                // fontDataSize.
                if (binaryReader.BaseStream.Position + fontDataSize != binaryReader.BaseStream.Length) {
                    throw new InvalidOperationException(PdfNamedAction.DecryptString("翩자藚㬻⵽貯⢽ꪫ똟③貳ꚵ뾷⢹馽Ⓕ竿㊹꾻垿㖡詷硛ⴻ㲿流夃齅ꕇꍉ㏋篍刏", 5));
                }

                byte[] array = binaryReader.ReadBytes((int)fontDataSize);
                // XOR decoding runs first, so when both flags are set the decompressor receives
                // the decoded bytes.
                if (BitZalnenor.HasAnyBit(flags, FlagXorEncrypted)) {
                    XorDecode(array);
                }
                if (BitZalnenor.HasAnyBit(flags, FlagCompressed)) {
                    array = MtxDecompressor.Decompress(array);
                }

                return array;
            }
        }
    }

    private static EotVersion ParseVersion(int value)
    {
        switch (value) {
            case VersionCode10:
                return EotVersion.Version10;
            case VersionCode21:
                return EotVersion.Version21;
            case VersionCode22:
                return EotVersion.Version22;
            default:
                return EotVersion.Unknown;
        }
    }

    private static void XorDecode(byte[] data)
    {
        for (int j = 0; j < data.Length; j++) {
            data[j] = (byte)(data[j] ^ XorKey);
        }
    }
}
