/*
 * Parses a font stream's table directory and the tables whose tags it matches, then fills a
 * FontTableData record that Write serializes field by field. Load reads the directory from the
 * stream's current position and checks every entry against the declared font size. It then seeks
 * to each matching table and lets the small reader classes consume their fixed layouts:
 * HeaderTable, IndexTable, and MetricTable with its MetricRecords. Name strings from qualifying
 * records are turned into byte arrays by ToBytes and stored with their sizes, and a derived
 * Checksum completes the record. Any failed size check makes Load return null instead of a partial
 * record.
 */
using System.IO;
using System.Text;

internal class EmbeddedFontReader
{
    /// <summary>
    /// Output record: Write emits the fields in declaration order, and each variable-length array
    /// comes right after the ushort that gives its size.
    /// </summary>
    internal class FontTableData
    {
        internal uint Checksum;
        internal uint FileSize;
        internal uint Version;
        internal uint Flags;
        /// <summary>
        /// Fixed-length arrays (Panose, Bounds, Ranges, Codes) are written element by element, so
        /// their sizes are part of the output layout and must not change.
        /// </summary>
        internal readonly byte[] Panose = new byte[10];
        internal byte Format;
        internal byte IsItalic;
        internal uint Width;
        internal ushort Height;
        internal ushort Depth;
        internal readonly uint[] Bounds = new uint[4];
        internal readonly uint[] Ranges = new uint[2];
        internal uint Offset;
        internal readonly uint[] Codes = new uint[4];
        internal ushort Ascent;
        internal ushort Descent;
        /// <summary>
        /// Data is written only when Descent is nonzero; Load sets Descent to the size that came
        /// with the family name.
        /// </summary>
        internal byte[] Data;
        internal ushort Spacing;
        internal ushort Length;
        internal byte[] Body;
        internal ushort Low;
        internal ushort High;
        internal byte[] Extra;
        internal ushort Ordinal;
        internal ushort Tag;
        internal byte[] Payload;
        internal ushort Left;
        internal ushort Right;

        /// <summary>
        /// Every array whose size field is nonzero must be non-null here, since BinaryWriter.Write
        /// throws ArgumentNullException for a null array; Load always supplies arrays through
        /// ToBytes.
        /// </summary>
        internal void Write(BinaryWriter writer)
        {
            writer.Write(this.Checksum);
            writer.Write(this.FileSize);
            writer.Write(this.Version);
            writer.Write(this.Flags);
            writer.Write(this.Panose);
            writer.Write(this.Format);
            writer.Write(this.IsItalic);
            writer.Write(this.Width);
            writer.Write(this.Height);
            writer.Write(this.Depth);
            foreach (uint value in this.Bounds)
            {
                writer.Write(value);
            }
            foreach (uint value in this.Ranges)
            {
                writer.Write(value);
            }
            writer.Write(this.Offset);
            foreach (uint value in this.Codes)
            {
                writer.Write(value);
            }

            writer.Write(this.Ascent);
            writer.Write(this.Descent);
            // A zero size writes no bytes after it, so whoever reads this layout uses the size
            // field to know whether array bytes follow.
            if (this.Descent != 0)
            {
                writer.Write(this.Data);
            }

            writer.Write(this.Spacing);
            writer.Write(this.Length);
            if (this.Length != 0)
            {
                writer.Write(this.Body);
            }

            writer.Write(this.Low);
            writer.Write(this.High);
            if (this.High != 0)
            {
                writer.Write(this.Extra);
            }

            writer.Write(this.Ordinal);
            writer.Write(this.Tag);
            if (this.Tag != 0)
            {
                writer.Write(this.Payload);
            }

            writer.Write(this.Left);
            writer.Write(this.Right);
        }
    }

    /// <summary>
    /// One 16-byte directory entry: four 32-bit values read in order, each passed through aly.ᜀ.
    /// </summary>
    private class TableEntry
    {
        internal aly Tag;
        private aly sum;
        internal aly Length;
        internal aly Checksum;
        /// <summary>
        /// Reads from the current position and leaves the stream just past the entry, which lets
        /// TableDirectory read entries back to back.
        /// </summary>
        internal void Read(Stream stream)
        {
            // The reader is not disposed, so the shared stream stays open for the next reader.
            BinaryReader binaryReader = new BinaryReader(stream);
            this.Tag = aly.ᜀ(binaryReader.ReadUInt32());
            this.sum = aly.ᜀ(binaryReader.ReadUInt32());
            this.Length = aly.ᜀ(binaryReader.ReadUInt32());
            this.Checksum = aly.ᜀ(binaryReader.ReadUInt32());
        }
    }

    /// <summary>
    /// A 12-byte header (one 32-bit and four 16-bit values) followed by numTables entries of 16
    /// bytes each.
    /// </summary>
    private class TableDirectory
    {
        private uint version;
        internal bzl numTables;
        private bzl searchRange;
        private bzl entrySelector;
        private bzl rangeShift;
        internal TableEntry[] Entries = null;
        internal void Read(Stream stream)
        {
            BinaryReader binaryReader = new BinaryReader(stream);
            // version is stored as read, unlike the four ushorts that go through bzl.ᜀ.
            this.version = binaryReader.ReadUInt32();
            this.numTables = bzl.ᜀ(binaryReader.ReadUInt16());
            this.searchRange = bzl.ᜀ(binaryReader.ReadUInt16());
            this.entrySelector = bzl.ᜀ(binaryReader.ReadUInt16());
            this.rangeShift = bzl.ᜀ(binaryReader.ReadUInt16());
            // With zero tables Entries is empty, and Load's table loop does nothing.
            this.Entries = new TableEntry[(int)bzl.ᜀ(this.numTables)];
            for (int num = 0; num < bzl.ᜀ(this.numTables); num++)
            {
                TableEntry entry = new TableEntry();
                entry.Read(stream);
                this.Entries[num] = entry;
            }
        }
    }

    /// <summary>
    /// Read consumes 96 bytes: 16 ushorts (32), Panose (10), four 32-bit Offsets (16), vendorId
    /// (4), eight ushorts (16), two 32-bit Extras (8) and five ushorts (10). This total matches
    /// Load's 96-byte check only while vendorId holds single-byte characters, because ReadChars(4)
    /// decodes characters rather than reading bytes.
    /// </summary>
    private class HeaderTable
    {
        private bzl version;
        private bzl averageCharWidth;
        internal bzl Ascender;
        private bzl widthClass;
        internal bzl LineGap;
        private bzl subscriptXSize;
        private bzl subscriptYSize;
        private bzl subscriptXOffset;
        private bzl subscriptYOffset;
        private bzl superscriptXSize;
        private bzl superscriptYSize;
        private bzl superscriptXOffset;
        private bzl superscriptYOffset;
        private bzl strikeoutSize;
        private bzl strikeoutPosition;
        private bzl familyClass;
        internal bzl NumberOfMetrics;
        private bzl firstCharIndex;
        private bzl lastCharIndex;
        private bzl typoAscender;
        private bzl typoDescender;
        private bzl typoLineGap;
        private bzl winAscent;
        private bzl winDescent;
        private bzl xHeight;
        private bzl capHeight;
        private bzl defaultChar;
        private bzl breakChar;
        private bzl maxContext;
        internal byte[] Panose = new byte[10];
        internal readonly aly[] Offsets = new aly[4];
        private char[] vendorId = new char[4];
        internal readonly aly[] Extras = new aly[2];

        internal void Read(Stream stream)
        {
            BinaryReader binaryReader = new BinaryReader(stream);
            this.version = bzl.ᜀ(binaryReader.ReadUInt16());
            this.averageCharWidth = bzl.ᜀ(binaryReader.ReadUInt16());
            this.Ascender = bzl.ᜀ(binaryReader.ReadUInt16());
            this.widthClass = bzl.ᜀ(binaryReader.ReadUInt16());
            this.LineGap = bzl.ᜀ(binaryReader.ReadUInt16());
            this.subscriptXSize = bzl.ᜀ(binaryReader.ReadUInt16());
            this.subscriptYSize = bzl.ᜀ(binaryReader.ReadUInt16());
            this.subscriptXOffset = bzl.ᜀ(binaryReader.ReadUInt16());
            this.subscriptYOffset = bzl.ᜀ(binaryReader.ReadUInt16());
            this.superscriptXSize = bzl.ᜀ(binaryReader.ReadUInt16());
            this.superscriptYSize = bzl.ᜀ(binaryReader.ReadUInt16());
            this.superscriptXOffset = bzl.ᜀ(binaryReader.ReadUInt16());
            this.superscriptYOffset = bzl.ᜀ(binaryReader.ReadUInt16());
            this.strikeoutSize = bzl.ᜀ(binaryReader.ReadUInt16());
            this.strikeoutPosition = bzl.ᜀ(binaryReader.ReadUInt16());
            this.familyClass = bzl.ᜀ(binaryReader.ReadUInt16());
            this.Panose = binaryReader.ReadBytes(10);
            for (int num2 = 0; num2 < 4; num2++)
            {
                this.Offsets[num2] = aly.ᜀ(binaryReader.ReadUInt32());
            }
            this.vendorId = binaryReader.ReadChars(4);
            this.NumberOfMetrics = bzl.ᜀ(binaryReader.ReadUInt16());
            this.firstCharIndex = bzl.ᜀ(binaryReader.ReadUInt16());
            this.lastCharIndex = bzl.ᜀ(binaryReader.ReadUInt16());
            this.typoAscender = bzl.ᜀ(binaryReader.ReadUInt16());
            this.typoDescender = bzl.ᜀ(binaryReader.ReadUInt16());
            this.typoLineGap = bzl.ᜀ(binaryReader.ReadUInt16());
            this.winAscent = bzl.ᜀ(binaryReader.ReadUInt16());
            this.winDescent = bzl.ᜀ(binaryReader.ReadUInt16());
            for (int num3 = 0; num3 < 2; num3++)
            {
                this.Extras[num3] = aly.ᜀ(binaryReader.ReadUInt32());
            }
            this.xHeight = bzl.ᜀ(binaryReader.ReadUInt16());
            this.capHeight = bzl.ᜀ(binaryReader.ReadUInt16());
            this.defaultChar = bzl.ᜀ(binaryReader.ReadUInt16());
            this.breakChar = bzl.ᜀ(binaryReader.ReadUInt16());
            this.maxContext = bzl.ᜀ(binaryReader.ReadUInt16());
        }
    }

    /// <summary>
    /// Read consumes 54 bytes: four 32-bit values (16), two ushorts (4), two pairs of raw 32-bit
    /// values (16) and nine ushorts (18), which is the extent Load checks before reading.
    /// </summary>
    private class IndexTable
    {
        private uint version;
        private uint revision;
        internal aly Origin;
        private aly magicNumber;
        private bzl flags;
        private bzl unitsPerEm;
        private readonly uint[] created = new uint[0x02];
        private readonly uint[] modified = new uint[0x02];
        private bzl xMin;
        private bzl yMin;
        private bzl xMax;
        private bzl yMax;
        private bzl macStyle;
        private bzl lowestRecPpem;
        private bzl fontDirectionHint;
        private bzl indexToLocFormat;
        private bzl glyphDataFormat;
        internal void Read(Stream stream)
        {
            BinaryReader binaryReader = new BinaryReader(stream);
            this.version = binaryReader.ReadUInt32();
            this.revision = binaryReader.ReadUInt32();
            this.Origin = aly.ᜀ(binaryReader.ReadUInt32());
            this.magicNumber = aly.ᜀ(binaryReader.ReadUInt32());
            this.flags = bzl.ᜀ(binaryReader.ReadUInt16());
            this.unitsPerEm = bzl.ᜀ(binaryReader.ReadUInt16());
            // created and modified are kept as raw 32-bit values without aly.ᜀ.
            for (int num2 = 0; num2 < 2; num2++)
            {
                this.created[num2] = binaryReader.ReadUInt32();
            }
            for (int num3 = 0; num3 < 2; num3++)
            {
                this.modified[num3] = binaryReader.ReadUInt32();
            }
            this.xMin = bzl.ᜀ(binaryReader.ReadUInt16());
            this.yMin = bzl.ᜀ(binaryReader.ReadUInt16());
            this.xMax = bzl.ᜀ(binaryReader.ReadUInt16());
            this.yMax = bzl.ᜀ(binaryReader.ReadUInt16());
            this.macStyle = bzl.ᜀ(binaryReader.ReadUInt16());
            this.lowestRecPpem = bzl.ᜀ(binaryReader.ReadUInt16());
            this.fontDirectionHint = bzl.ᜀ(binaryReader.ReadUInt16());
            this.indexToLocFormat = bzl.ᜀ(binaryReader.ReadUInt16());
            this.glyphDataFormat = bzl.ᜀ(binaryReader.ReadUInt16());
        }
    }

    /// <summary>
    /// Six ushorts, 12 bytes per record, which is the stride in Load's per-record bounds check.
    /// </summary>
    private class MetricRecord
    {
        internal bzl Advance;
        internal bzl LeftSideBearing;
        internal bzl RightSideBearing;
        internal bzl Extent;
        internal bzl Ascent;
        internal bzl Descent;
        internal void Read(Stream stream)
        {
            BinaryReader binaryReader = new BinaryReader(stream);
            this.Advance = bzl.ᜀ(binaryReader.ReadUInt16());
            this.LeftSideBearing = bzl.ᜀ(binaryReader.ReadUInt16());
            this.RightSideBearing = bzl.ᜀ(binaryReader.ReadUInt16());
            this.Extent = bzl.ᜀ(binaryReader.ReadUInt16());
            this.Ascent = bzl.ᜀ(binaryReader.ReadUInt16());
            this.Descent = bzl.ᜀ(binaryReader.ReadUInt16());
        }
    }

    /// <summary>
    /// A 6-byte header of three ushorts followed by Count records. Load adds Offset to the table
    /// position, and then a record's Descent, to find that record's string data.
    /// </summary>
    private class MetricTable
    {
        internal bzl Version; // Table Version.
        internal bzl Count; // Record Count.
        internal bzl Offset;
        internal MetricRecord[] Records = null;
        internal void Read(Stream stream)
        {
            BinaryReader binaryReader = new BinaryReader(stream);
            this.Version = bzl.ᜀ(binaryReader.ReadUInt16());
            this.Count = bzl.ᜀ(binaryReader.ReadUInt16());
            this.Offset = bzl.ᜀ(binaryReader.ReadUInt16());
            // All Count records are read here, before Load checks each record's position against
            // the font size.
            this.Records = new MetricRecord[(int)bzl.ᜀ(this.Count)];
            for (int num2 = 0; num2 < bzl.ᜀ(this.Count); num2++)
            {
                MetricRecord record = new MetricRecord();
                record.Read(stream);
                this.Records[num2] = record;
            }
        }
    }

    /// <summary>
    /// Writes the first byteCount / 2 entries of chars, each through bzl.ᜀ, and returns the
    /// collected bytes. With byteCount 0 the loop never runs, so a null chars array yields an empty
    /// array. With byteCount 5 only two entries are written, because the division truncates.
    /// </summary>
    private static byte[] ToBytes(bzl[] chars, ushort byteCount)
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(memoryStream))
            {
                uint count = (uint)(byteCount / 2);
                for (int i = 0; i < count; i++)
                {
                    writer.Write(bzl.ᜀ(chars[i]));
                }
                result = memoryStream.ToArray();
            }
        }
        return result;
    }

    /// <summary>
    /// fontSize is the bound that every position and extent is checked against. The stream must sit
    /// at the directory when called, while table positions are seeked from the stream's beginning.
    /// </summary>
    internal static FontTableData Load(Stream stream, uint fontSize)
    {
        uint num = fontSize;
        FontTableData bx = new FontTableData();
        bx.FileSize = num;
        // Version and Flags get fixed values before any check, so they are the same on every
        // returned record.
        bx.Version = 131073u;
        bx.Flags = 0u;
        // Below 12 bytes not even the directory header fits, so nothing is read.
        if (num < 12u)
        {
            return null;
        }

        TableDirectory directory = new TableDirectory();
        directory.Read(stream);
        // The header and all entries must fit; for example, 10 tables need a fontSize of at least
        // 12 + 10 * 16 = 172.
        if (num < 12 + bzl.ᜀ(directory.numTables) * 16)
        {
            return null;
        }

        bool hasHeader = false;
        bool hasIndex = false;
        bool hasNames = false;
        bzl[] familyName = null;
        ushort familyNameSize = 0;
        bzl[] styleName = null;
        ushort styleNameSize = 0;
        bzl[] fullName = null;
        ushort fullNameSize = 0;
        bzl[] versionName = null;
        ushort versionNameSize = 0;

        for (int num7 = 0; num7 < bzl.ᜀ(directory.numTables); num7++)
        {
            // The entry's Length serves as the table's start position and its Checksum as the
            // extent added to it, as the checks and Seek calls below use them.
            uint num8 = aly.ᜁ(directory.Entries[num7].Length);
            uint num9 = aly.ᜁ(directory.Entries[num7].Checksum);
            if (num < num8)
            {
                return null;
            }
            if (num < num9)
            {
                return null;
            }
            // The sum is checked as well as each part: a table starting at 900 with extent 200
            // fails a 1000-byte font, even though each value alone fits.
            if (num < num8 + num9)
            {
                return null;
            }

            // The tag bytes are read as ASCII and compared with a four-character literal that
            // includes a trailing space.
            string b = Encoding.ASCII.GetString(aly.ᜀ(directory.Entries[num7].Tag));
            if (b == "CFF ")
            {
                // num8 + 96 is the end of the HeaderTable layout read below.
                if (num < num8 + 96u)
                {
                    return null;
                }
                hasHeader = true;
                HeaderTable header = new HeaderTable();
                // Seeking from Begin reads the table at its absolute position, wherever the
                // previous reader left the stream.
                stream.Seek((long)num8, SeekOrigin.Begin);
                header.Read(stream);
                for (int k = 0; k < 10; k++)
                {
                    bx.Panose[k] = header.Panose[k];
                }
                // Only the lowest bit is kept, so 0x0041 gives 1 and 0x0040 gives 0.
                bx.IsItalic = (byte)(bzl.ᜀ(header.NumberOfMetrics) & 1);
                // Width comes from Ascender and Height from LineGap.
                bx.Width = bzl.ᜀ(header.Ascender);
                bx.Height = bzl.ᜀ(header.LineGap);
                for (int l = 0; l < 4; l++)
                {
                    bx.Bounds[l] = aly.ᜁ(header.Offsets[l]);
                }
                for (int m = 0; m < 2; m++)
                {
                    bx.Ranges[m] = aly.ᜁ(header.Extras[m]);
                }
            }
            else if (b == "CFF ")
            {
                // 54 is the byte count that IndexTable.Read consumes.
                if (num < num8 + 54u)
                {
                    return null;
                }
                hasIndex = true;
                IndexTable index = new IndexTable();
                stream.Seek((long)num8, SeekOrigin.Begin);
                index.Read(stream);
                // Only Origin is copied out of this table.
                bx.Offset = aly.ᜁ(index.Origin);
            }
            else if (b == "CFF ")
            {
                // This check covers only the 6-byte header; each record is checked inside the
                // loop.
                if (num < num8 + 6u)
                {
                    return null;
                }
                hasNames = true;
                MetricTable names = new MetricTable();
                stream.Seek((long)num8, SeekOrigin.Begin);
                names.Read(stream);
                for (int i = 0; i < bzl.ᜀ(names.Count); i++)
                {
                    // Record i ends at table + 6 + (i + 1) * 12; with the table at 100, the third
                    // record (i = 2) needs a fontSize of at least 142.
                    if ((long)num < (long)(num8 + 6u) + (i + 1) * 12)
                    {
                        return null;
                    }
                    MetricRecord record = names.Records[i];
                    // Only records whose first three fields are 3, 1 and 1033 are kept; others are
                    // skipped without ending the loop.
                    if (bzl.ᜀ(record.Advance) != 3)
                    {
                        continue;
                    }
                    if (bzl.ᜀ(record.LeftSideBearing) != 1)
                    {
                        continue;
                    }
                    if (bzl.ᜀ(record.RightSideBearing) != 1033)
                    {
                        continue;
                    }
                    // String data starts at table + Offset + Descent, and Ascent bytes past that
                    // must fit. With table 100, Offset 50, Descent 20 and Ascent 30, fontSize must
                    // be at least 200.
                    if (num < num8 + bzl.ᜀ(names.Offset) + bzl.ᜀ(record.Descent) + bzl.ᜀ(record.Ascent))
                    {
                        return null;
                    }

                    // Ascent is the byte count in the check above, the number of 16-bit reads
                    // below, and the size later passed to ToBytes.
                    ushort length = bzl.ᜀ(record.Ascent);
                    stream.Seek((long)(num8 + bzl.ᜀ(names.Offset) + bzl.ᜀ(record.Descent)), SeekOrigin.Begin);
                    BinaryReader binaryReader = new BinaryReader(stream);
                    bzl[] chars = new bzl[(int)length];
                    for (int n = 0; n < length; n++)
                    {
                        // Near the end, the position is pulled back to the last two bytes, so
                        // reads past the end repeat them instead of throwing. In a 1000-byte
                        // stream, any read at position 998 or later reads bytes 998 and 999.
                        if (stream.Position >= stream.Length - 2L)
                        {
                            stream.Position = stream.Length - 2L;
                        }
                        chars[n] = bzl.ᜀ(binaryReader.ReadUInt16());
                    }

                    // Extent picks the slot: 1 family, 2 style, 4 full, 5 version. Other values
                    // drop the string, and a later record with the same Extent replaces the
                    // earlier one.
                    switch (bzl.ᜀ(record.Extent))
                    {
                        case 1:
                            familyNameSize = length;
                            familyName = chars;
                            break;
                        case 2:
                            styleNameSize = length;
                            styleName = chars;
                            break;
                        case 4:
                            fullNameSize = length;
                            fullName = chars;
                            break;
                        case 5:
                            versionNameSize = length;
                            versionName = chars;
                            break;
                    }
                }
            }

            // The scan stops once all three flags are set; otherwise it runs over every entry.
            if (hasHeader && hasIndex && hasNames)
            {
                break;
            }
        }

        // These values are the same on every returned record and do not depend on the parsed
        // tables.
        bx.Format = 1;
        bx.Depth = 20556;
        bx.Codes[0] = 0u;
        bx.Codes[1] = 0u;
        bx.Codes[2] = 0u;
        bx.Codes[3] = 0u;
        bx.Ascent = 0;
        // Each name's size goes into the ushort that Write uses to decide whether the matching
        // array follows. A name that was never found keeps size 0, and ToBytes returns an empty
        // array for it.
        bx.Descent = familyNameSize;
        bx.Data = ToBytes(familyName, familyNameSize);
        bx.Length = styleNameSize;
        bx.Body = ToBytes(styleName, styleNameSize);
        // The version name fills High/Extra and the full name Tag/Payload, so Write emits family,
        // style, version, then full.
        bx.High = versionNameSize;
        bx.Extra = ToBytes(versionName, versionNameSize);
        bx.Tag = fullNameSize;
        bx.Payload = ToBytes(fullName, fullNameSize);
        // Sum of 100, the four name sizes and fontSize; sizes 10, 12, 8 and 20 with a 5000-byte
        // font give 5150.
        bx.Checksum = 100u + familyNameSize + styleNameSize + versionNameSize + fullNameSize + fontSize;
        return bx;
    }
}
