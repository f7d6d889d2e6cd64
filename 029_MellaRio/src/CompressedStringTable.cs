/*
 * Reads, writes and remaps a font table made of a header (version, italic angle, underline
 * position and thickness, fixed-pitch flag, three memory fields and a checksum) followed, in
 * version 2 only, by a per-glyph name index list and length-prefixed ASCII names. The constructor
 * parses the fields in order from a BinaryStreamReader2, and Serialize writes them back in that
 * same order. Read(GlyphVisitor) zeroes the three memory fields and the checksum and, for version
 * 2, rebuilds the index list and name list for the visitor's glyph mapping. Versions 1 and 3 carry
 * only the header, and any other version throws.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CompressedStringTable : ReaderBase
{
    /// <summary>
    /// The version values are 16.16 fixed-point numbers: 65536 is 1.0, 131072 is 2.0 and 196608 is
    /// 3.0.
    /// </summary>
    internal const int Version1 = 65536;

    internal const int Version2 = 131072;

    internal const int Version25 = 151552;

    internal const int Version3 = 196608;

    /// <summary>
    /// Name indices below this count refer to built-in names; an index of 258 or more selects
    /// Names[index - 258].
    /// </summary>
    private const int StandardNameCount = 258;

    internal int Version;

    internal int ItalicAngle;

    internal short UnderlinePosition;

    internal short UnderlineThickness;

    internal int IsFixedPitch;

    internal int MinMemType42;

    internal int MaxMemType42;

    internal int MinMemType1;

    internal int Checksum;

    internal int CodeCount;

    internal int[] NameIndices;

    /// <summary>
    /// Filled only for version 2, holding the custom names in the order the indices refer to them.
    /// </summary>
    internal ArrayList Names;

    internal CompressedStringTable(BinaryStreamReader2 reader)
    {
        int key = 3;
        Version = reader.ReadInt();
        ItalicAngle = reader.ReadInt();
        UnderlinePosition = reader.ReadShort();
        UnderlineThickness = reader.ReadShort();
        IsFixedPitch = reader.ReadInt();
        MinMemType42 = reader.ReadInt();
        MaxMemType42 = reader.ReadInt();
        MinMemType1 = reader.ReadInt();
        Checksum = reader.ReadInt();
        int version = Version;
        if (version != 65536)
        {
            if (version != 131072)
            {
                if (version != 196608)
                {
                    // Any version other than 1, 2 or 3 is rejected here.
                    throw new InvalidOperationException(RecordTableEnumerator.b("", key));
                }
                // Version 3 has nothing after the header.
                return;
            }
            CodeCount = reader.ReadUShort();
            NameIndices = new int[CodeCount];
            int maxIndex = 0;
            int index = 0;
            ushort value;
            while (index < NameIndices.Length)
            {
                value = reader.ReadUShort();
                NameIndices[index] = value;
                // Values above 32767 do not count toward the custom-name range, so they never
                // cause more names to be read.
                maxIndex = ((value <= 32767) ? Math.Max((int)value, maxIndex) : maxIndex);
                index++;
            }
            // Example: indices {3, 258, 260} give maxIndex 260 and a nameCount of 3. If every
            // index is below 258, the count goes negative and is clamped to 0 on the next line.
            int nameCount = maxIndex - 258 + 1;
            nameCount = ((nameCount >= 0) ? nameCount : 0);
            Names = new ArrayList(nameCount);
            for (int i = 0; i < nameCount; i++)
            {
                Names.Add(ReadName(reader));
            }
        }
    }

    internal override void Serialize(EndianWriter writer)
    {
        int key = 12;
        writer.WriteInt32(Version);
        writer.WriteInt32(ItalicAngle);
        writer.WriteInt16(UnderlinePosition);
        writer.WriteInt16(UnderlineThickness);
        writer.WriteInt32(IsFixedPitch);
        writer.WriteInt32(MinMemType42);
        writer.WriteInt32(MaxMemType42);
        writer.WriteInt32(MinMemType1);
        writer.WriteInt32(Checksum);
        int version = Version;
        if (version == 65536)
        {
            return;
        }
        if (version != 131072)
        {
            if (version == 196608)
            {
                return;
            }
            throw new InvalidOperationException(RecordTableEnumerator.b("", key));
        }
        writer.WriteInt16(CodeCount);
        int[] indices = NameIndices;
        for (int i = 0; i < indices.Length; i++)
        {
            writer.WriteInt16(indices[i]);
        }
        // Names are written in list order, so the name at position k stays reachable as index k +
        // 258.
        for (int i = 0; i < Names.Count; i++)
        {
            WriteName((string)Names[i], writer);
        }
    }

    internal void Read(GlyphVisitor visitor)
    {
        int key = 11;
        // These three memory fields and the checksum are reset to zero for every version, before
        // the version check.
        MinMemType42 = 0;
        MaxMemType42 = 0;
        MinMemType1 = 0;
        Checksum = 0;
        int version = Version;
        if (version == 65536)
        {
            return;
        }
        if (version == 131072)
        {
            Remap(visitor);
            return;
        }
        if (version == 196608)
        {
            return;
        }
        throw new InvalidOperationException(RecordTableEnumerator.b("", key));
    }

    private void Remap(GlyphVisitor visitor)
    {
        // Slots that no glyph maps to keep the value 0. Custom names are appended in glyph order,
        // so a name shared by two glyphs is stored twice. Example: an old index of 300 reads
        // Names[42], and if it is the first custom name added it becomes index 258.
        int[] indices = new int[visitor.GlyphCount()];
        ArrayList names = new ArrayList();
        for (int i = 0; i < visitor.GlyphCount(); i++)
        {
            int oldIndex = visitor.OldIndex(i);
            int newIndex = visitor.NewIndex(i);
            int nameIndex = NameIndices[oldIndex];
            // Built-in indices and values above 32767 are copied unchanged.
            if (nameIndex < 258 || nameIndex > 32767)
            {
                indices[newIndex] = (ushort)nameIndex;
            }
            else
            {
                string name = (string)Names[nameIndex - 258];
                int added = names.Add(name);
                indices[newIndex] = (ushort)(added + 258);
            }
        }
        CodeCount = (ushort)visitor.GlyphCount();
        NameIndices = indices;
        Names = names;
    }

    private static string ReadName(BinaryStreamReader2 reader)
    {
        // A one-byte length comes before each name's ASCII bytes.
        int count = reader.ReadByte();
        byte[] bytes = reader.ReadBytes(count);
        Encoding aSCII = Encoding.ASCII;
        return aSCII.GetString(bytes);
    }

    private static void WriteName(string name, EndianWriter writer)
    {
        int key = 19;
        // The length prefix is a single byte, so longer names cannot be stored. ASCII gives one
        // byte per character, so this check matches the byte count.
        if (name.Length > 255)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", key));
        }
        Encoding aSCII = Encoding.ASCII;
        byte[] bytes = aSCII.GetBytes(name);
        writer.WriteByte((byte)bytes.Length);
        writer.WriteBytes(bytes, 0, bytes.Length);
    }
}
