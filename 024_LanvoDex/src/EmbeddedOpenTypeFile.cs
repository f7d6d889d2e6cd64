/*
 * Pulls the font payload out of an Embedded OpenType container held in a byte array. ReadFontData
 * reads the header strictly in order, checking total size, version and magic, skipping fixed
 * fields and length-prefixed strings plus extra blocks for versions 2.1 and 2.2, and then requires
 * the remaining bytes to equal the declared payload size. Flag bits choose whether the payload is
 * XORed and passed through ByteTransformer.zaw, in that order. TryReadFontData wraps the call so
 * every failure becomes null.
 */
using System;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType;
using System.IO;

internal class EmbeddedOpenTypeFile
{
    private const int CompressedFlag = 0x4;
    private const int XorEncryptFlag = 0x10000000;
    private const short MagicNumber = 0x504C; // 'LP'
    private const int Version10Value = 0x00010000;
    private const int Version21Value = 0x00020001;
    private const int Version22Value = 0x00020002;

    private const byte KEYCONSTANT = 0x50;

    /// <summary>
    /// Returns null both for null or empty input and for any exception, so callers cannot tell why
    /// extraction failed.
    /// </summary>
    public static byte[] TryReadFontData(byte[] ttfData)
    {
        byte[] eotData = null;
        try
        {
            eotData = ReadFontData(ttfData);
        }
        catch (System.Exception e)
        {
            eotData = null;
        }
        return eotData;
    }

    public static byte[] ReadFontData(byte[] ttfData)
    {
        if ((ttfData == null) || (ttfData.Length == 0))
            return null;

        byte[] eotData = null;

        using (MemoryStream ms = new MemoryStream(ttfData))
        {
            BinaryReader br = new BinaryReader(ms);
            uint EotSize = br.ReadUInt32();
            // The declared size must equal the array length exactly, so trailing or missing bytes
            // are rejected.
            if (EotSize != br.BaseStream.Length)
                throw new InvalidOperationException("Unknown");

            uint FontDataSize = br.ReadUInt32();
            EotVersion Version = GetDataVersion(br.ReadInt32());

            if (Version == EotVersion.Unknown)
                throw new InvalidOperationException("Unknown");

            int Flags = br.ReadInt32();
            br.BaseStream.Position += 18;
            // The magic is read at offset 34: four 4-byte fields give 16 bytes, plus the 18
            // skipped.
            short Magic = br.ReadInt16();
            if (Magic != MagicNumber)
                throw new InvalidOperationException("Unknown");

            br.BaseStream.Position += 46;
            int FamilyNameSize = br.ReadUInt16();
            // Each size counts bytes, and the extra 2 skip the field before the next size; a
            // FamilyNameSize of 10 advances 12.
            br.BaseStream.Position += FamilyNameSize + 2;
            int StyleNameSize = br.ReadUInt16();
            br.BaseStream.Position += StyleNameSize + 2;
            int VersionNameSize = br.ReadUInt16();
            br.BaseStream.Position += VersionNameSize + 2;
            int FullNameSize = br.ReadUInt16();
            br.BaseStream.Position += FullNameSize;

            if (Version == EotVersion.Version21 || Version == EotVersion.Version22)
            {
                br.BaseStream.Position += 2;
                int RootStringSize = br.ReadUInt16();
                br.BaseStream.Position += RootStringSize;

                if (Version == EotVersion.Version22)
                {
                    br.BaseStream.Position += 10;
                    int SignatureSize = br.ReadUInt16();
                    br.BaseStream.Position += SignatureSize;
                    br.BaseStream.Position += 4;
                    uint EudcFontSize = br.ReadUInt32();
                    // A size past the end only moves Position beyond Length, which the check below
                    // then rejects.
                    br.BaseStream.Position += EudcFontSize;
                }
            }

            // we've now read all the EOT headers. What remains is the
            // FontData string per EOT specification.
            if (br.BaseStream.Position + FontDataSize != br.BaseStream.Length)
                throw new InvalidOperationException("Unknown");

            // The check above keeps FontDataSize within the array length, so the int cast keeps
            // its value.
            byte[] FontData = br.ReadBytes((int)FontDataSize);

            if (BitMath.abre(Flags, XorEncryptFlag))
                XorFontData(FontData);

            // The XOR runs before zaw, so swapping these steps changes the bytes zaw receives.
            if (BitMath.abre(Flags, CompressedFlag))
                FontData = ByteTransformer.zaw(FontData);

            eotData = FontData;
        }

        return eotData;
    }

    /// <summary>
    /// Any other value maps to Unknown, which ReadFontData rejects.
    /// </summary>
    private static EotVersion GetDataVersion(int value)
    {
        switch (value)
        {
            case Version10Value: return EotVersion.Version10;
            case Version21Value: return EotVersion.Version21;
            case Version22Value: return EotVersion.Version22;
        }

        return EotVersion.Unknown;
    }

    /// <summary>
    /// Works in place on the array it is given, and applying it twice restores the bytes.
    /// </summary>
    private static void XorFontData(byte[] Data)
    {
        for (int i = 0; i < Data.Length; i++)
            Data[i] = (byte)(Data[i] ^ KEYCONSTANT);
    }

}
