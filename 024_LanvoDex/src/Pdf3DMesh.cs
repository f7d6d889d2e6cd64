/*
 * Parses and writes a character-to-glyph mapping whose source groups are code ranges with a
 * starting glyph. Read expands every range into one mapping entry per code and adds code 65535
 * mapped to glyph 0. Write emits each stored entry as a one-code group, together with the language
 * value kept in the instance.
 */
using System;

internal class Pdf3DMesh : CmapBase
{
    public Pdf3DMesh(int platformId, int encodingId, CachedTable mapping, int language)
        : base(platformId, encodingId, mapping)
    {
        languageId = language;
    }

    public int DataLength()
    {
        return languageId;
    }

    public static Pdf3DMesh Read(IDataReader reader,
        TableHeader header)
    {
        reader.BaseStream().Position = header.Offset();

        // Two 16-bit values and one 32-bit value are skipped before the language and group count.
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadInt32();
        int language = reader.ReadInt32();
        int groupCount = reader.ReadInt32();

        CachedTable mapping = new CachedTable();

        for (int i = 0; i < groupCount; ++i)
        {
            int startCode = reader.ReadInt32();
            int endCode = reader.ReadInt32();
            int glyph = reader.ReadInt32();

            if (startCode <= endCode &&
                startCode >= 0 &&
                endCode <= 0x10FFFF &&
                glyph >= 0)
            {
                // Glyph ids rise by one per code: a group 65..67 with glyph 10 maps 65 to 10, 66
                // to 11 and 67 to 12.
                for (int code = startCode; code <= endCode; ++code)
                {
                    mapping.Add(code,
                        glyph++);
                }
            }
            else
            {
                throw new InvalidOperationException("Invalid values in Endpoint Table");
            }
        }

        mapping.Add(65535,
                0);

        return new Pdf3DMesh(header.PlatformId(),
          header.EncodingId(),
          mapping,
          language);
    }

    public override void Write(IDataWriter writer)
    {
        writer.Write(12);
        writer.Write(0x00);
        // The length is the 8 + 8 term plus 12 bytes per group; three entries give 16 + 36 = 52.
        writer.WriteInt32(8 + 8 + Mapping().Count() * (4 + 4 + 4));
        writer.WriteInt32(languageId);
        writer.WriteInt32(Mapping().Count());

        for (int i = 0; i < Mapping().Count(); ++i)
        {
            int code = Mapping().KeyAt(i);
            int glyph = (int)Mapping().ValueAt(i);

            writer.WriteInt32(code);
            writer.WriteInt32(code);
            writer.WriteInt32(glyph);
        }
    }
}
