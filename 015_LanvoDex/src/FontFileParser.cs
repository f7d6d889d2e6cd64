/*
 * Turns a font held in a stream into a SubsetFontFile record, which can then serialize itself with
 * a BinaryWriter. ParseFontFile reads the table directory from the stream's current position and
 * checks every entry's offset and length against the given font length. For matching tables it
 * seeks to the table and lets the nested reader classes consume their fixed layouts. Style values,
 * one 32-bit header value and the data of selected naming records are copied into the record.
 * Naming data are grouped into four slots by lookup type and packed into byte arrays by
 * ToByteArray; any bounds failure makes ParseFontFile return null.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads the tables of a font file and builds the font description record.
/// </summary>
internal class FontFileParser
{
    /// <summary>
    /// Writes the first half of the given values into a byte array.
    /// </summary>
    /// <param name="values">the values read from the font</param>
    /// <param name="length">the length in bytes</param>
    private static byte[] ToByteArray(Word16Value[] values, UInt16 length)
    {
        byte[] buffer;
        using (MemoryStream ms = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(ms))
        {
            // Writes length / 2 values, so an odd byte length loses its last byte: a length of 13
            // writes 6 values. When length is 0 the loop never runs and values is never touched,
            // so a null array yields an empty byte array; ParseFontFile relies on this for lookup
            // types that no record supplied.
            uint count = (uint)(length / 2);
            for (int i = 0; i < count; i++)
            {
                // Each value goes through Word16Value.Convert, the same call ParseFontFile applied
                // when reading it, before the writer emits it.
                writer.Write(Word16Value.Convert(values[i]));
            }
            // ToArray copies the whole MemoryStream content regardless of its position, so the
            // array holds exactly the bytes written above.
            buffer = ms.ToArray();
        }
        return buffer;
    }

    /// <summary>
    /// Parses the font data and returns the font description record, or null if the data is invalid.
    /// </summary>
    /// <param name="fontData">the font data</param>
    /// <param name="fontLength">the length of the font data</param>
    internal static SubsetFontFile ParseFontFile(Stream fontData, uint fontLength)
    {
        // The record is filled before any length check; if a check fails it is dropped and null is
        // returned. FontOffset holds the whole font length passed in.
        SubsetFontFile result = new SubsetFontFile();
        result.FontOffset = fontLength;
        result.Version = 0x00020001u;
        result.Reserved = 0u;

        // The directory header takes 12 bytes, a 32-bit version followed by four 16-bit values, as
        // TableDirectory.Read consumes them.
        if (fontLength < 12u)
        {
            return null;
        }

        TableDirectory directory = new TableDirectory();
        // TableDirectory.Read starts at the stream's current position and no seek happens first,
        // so the caller must pass a stream positioned at the font's first byte.
        directory.Read(fontData);

        // Each directory entry is four 32-bit values, 16 bytes, so 10 tables need 12 + 10 * 16 =
        // 172 bytes. The check runs after Read, so the entries have already been read from the
        // stream when it fails.
        if (fontLength < 12 + Word16Value.Convert(directory.TableCount) * 16)
        {
            return null;
        }

        // These three flags end the table walk early once all three kinds of table have been
        // handled; tables of any other kind are skipped without being read.
        bool hasOs2 = false;
        bool hasHead = false;
        bool hasName = false;
        // Naming-record data per lookup type. A slot stays null with length 0 when no record of
        // that type was found, and a later record of the same type replaces an earlier one.
        Word16Value[] primaryValues = null;
        UInt16 primaryLength = 0;
        Word16Value[] secondaryValues = null;
        UInt16 secondaryLength = 0;
        Word16Value[] quaternaryValues = null;
        UInt16 quaternaryLength = 0;
        Word16Value[] tertiaryValues = null;
        UInt16 tertiaryLength = 0;

        for (int r = 0; r < Word16Value.Convert(directory.TableCount); r++)
        {
            uint offset = DWordValue.ToUInt32(directory.Tables[r].Offset);
            uint length = DWordValue.ToUInt32(directory.Tables[r].Length);

            // Every table must lie inside the font: with fontLength 250, offset 200 and length
            // 100, offset + length is 300 and the font is rejected.
            if (fontLength < offset || fontLength < length || fontLength < offset + length)
            {
                return null;
            }

            // The tag's four bytes come from DWordValue.Convert and are decoded as ASCII text for
            // the comparisons below.
            string tag = Encoding.ASCII.GetString(DWordValue.Convert(directory.Tables[r].Tag));

            if (tag == "")
            {
                // ReadOs2 consumes 96 bytes when the four vendor characters decode from one byte
                // each: 32 bytes of leading 16-bit values, 10 Panose bytes, 16 bytes of ranges, 4
                // vendor bytes, 16 bytes of 16-bit values, 8 bytes of ranges and 10 final bytes.
                if (fontLength < offset + 96u)
                {
                    return null;
                }
                hasOs2 = true;
                Os2Table os2 = new Os2Table();
                // The stream is moved to the table's absolute offset because every reader class
                // starts at the current position.
                fontData.Seek(offset, SeekOrigin.Begin);
                os2.ReadOs2(fontData);

                for (int w = 0; w < 10; w++)
                {
                    result.Panose[w] = os2.Panose[w];
                }
                // Only bit 0 of FsSelection is kept: 0x0041 gives 1, while 0x0040 gives 0.
                result.FamilyFlag = (byte)(Word16Value.Convert(os2.FsSelection) & 1);
                result.WeightClass = Word16Value.Convert(os2.WeightClass);
                // WidthClass is set to 0 whatever the table's own width value holds.
                result.WidthClass = 0;
                for (int x = 0; x < 4; x++)
                {
                    // Sizes line up: the four values from os2.UnicodeRanges fill the four slots of
                    // result.CodePageRanges, and below, the two values from os2.CodePageRanges
                    // fill the two slots of result.UnicodeRanges.
                    result.CodePageRanges[x] = DWordValue.ToUInt32(os2.UnicodeRanges[x]);
                }
                for (int y = 0; y < 2; y++)
                {
                    result.UnicodeRanges[y] = DWordValue.ToUInt32(os2.CodePageRanges[y]);
                }
            }
            else if (tag == "")
            {
                // ReadHhea consumes 54 bytes: four 32-bit values, two 16-bit values, four 32-bit
                // values for the two two-element arrays and nine final 16-bit values.
                if (fontLength < offset + 54u)
                {
                    return null;
                }
                hasHead = true;
                HheaTable head = new HheaTable();
                fontData.Seek(offset, SeekOrigin.Begin);
                head.ReadHhea(fontData);
                // Checksum receives CreatedTime, the third 32-bit value ReadHhea reads from the
                // table.
                result.Checksum = DWordValue.ToUInt32(head.CreatedTime);
            }
            else if (tag == "")
            {
                // The naming table header is three 16-bit values, 6 bytes, which must fit before
                // the record array is considered.
                if (fontLength < offset + 6u)
                {
                    return null;
                }
                hasName = true;
                LookupTable names = new LookupTable();
                fontData.Seek(offset, SeekOrigin.Begin);
                // ReadRecords reads every record the header counts before the loop below checks
                // each record's position.
                names.ReadRecords(fontData);

                for (int k = 0; k < Word16Value.Convert(names.RecordCount); k++)
                {
                    // Records are 12 bytes each and follow the 6-byte header, so record k must end
                    // by offset + 6 + (k + 1) * 12; for k = 0 that is offset + 18.
                    if (fontLength < offset + 6u + (k + 1) * 12)
                    {
                        return null;
                    }

                    LookupRecord record = names.Records[k];
                    // Only records whose platform, encoding and language ids equal 3, 1 and 1033
                    // are used; all others are skipped without reading their data.
                    if (Word16Value.Convert(record.PlatformId) != 3
                        || Word16Value.Convert(record.EncodingId) != 1
                        || Word16Value.Convert(record.LanguageId) != 1033)
                    {
                        continue;
                    }

                    // String data sits at the table offset plus the header's DataOffset plus the
                    // record's RelativeOffset: 1000 + 54 + 20 gives 1074, and with ByteLength 30
                    // the font must be at least 1104 bytes long.
                    uint start = offset + Word16Value.Convert(names.DataOffset) + Word16Value.Convert(record.RelativeOffset);
                    if (fontLength < start + Word16Value.Convert(record.ByteLength))
                    {
                        return null;
                    }

                    UInt16 count = Word16Value.Convert(record.ByteLength);
                    // Seeking here moves the stream away from the record array, which works only
                    // because ReadRecords already holds every record in memory.
                    fontData.Seek(start, SeekOrigin.Begin);
                    BinaryReader br = new BinaryReader(fontData);
                    // Integer division halves the byte length, so 13 bytes read 6 values and leave
                    // the last byte unread; count keeps the original byte length for the slot.
                    int wordCount = count / 2;
                    Word16Value[] values = new Word16Value[wordCount];
                    for (int j = 0; j < wordCount; j++)
                    {
                        values[j] = Word16Value.Convert(br.ReadUInt16());
                    }

                    // Lookup types 1, 2, 4 and 5 fill the primary, secondary, quaternary and
                    // tertiary slots in that order; values of any other type are read and then
                    // dropped.
                    switch (Word16Value.Convert(record.LookupType))
                    {
                        case 1:
                            primaryLength = count;
                            primaryValues = values;
                            break;
                        case 2:
                            secondaryLength = count;
                            secondaryValues = values;
                            break;
                        case 4:
                            quaternaryLength = count;
                            quaternaryValues = values;
                            break;
                        case 5:
                            tertiaryLength = count;
                            tertiaryValues = values;
                            break;
                    }
                }
            }

            // If any of the three kinds is missing, the loop simply runs out of tables and the
            // record is still returned, with defaults for the missing parts.
            if (hasOs2 && hasHead && hasName)
            {
                break;
            }
        }

        // These header values and cleared flags are the same for every font parsed.
        result.FormatId = 1;
        result.Signature = 20556;
        result.TableFlags[0] = 0u;
        result.TableFlags[1] = 0u;
        result.TableFlags[2] = 0u;
        result.TableFlags[3] = 0u;
        result.PrimaryCount = 0;
        result.PrimaryLength = primaryLength;
        // ToByteArray is called even for empty slots; a null array with length 0 becomes an empty
        // byte array.
        result.PrimaryData = ToByteArray(primaryValues, primaryLength);
        result.SecondaryLength = secondaryLength;
        result.SecondaryData = ToByteArray(secondaryValues, secondaryLength);
        result.TertiaryLength = tertiaryLength;
        result.TertiaryData = ToByteArray(tertiaryValues, tertiaryLength);
        result.QuaternaryLength = quaternaryLength;
        result.QuaternaryData = ToByteArray(quaternaryValues, quaternaryLength);
        // TotalLength adds 100 to the four data lengths and the font length in uint arithmetic:
        // 100 + 20 + 0 + 0 + 0 + 5000 gives 5120.
        result.TotalLength = 100u + primaryLength + secondaryLength + tertiaryLength + quaternaryLength + fontLength;
        return result;
    }

    /// <summary>
    /// The font description record.
    /// </summary>
    internal class SubsetFontFile
    {
        /// <summary>
        /// Write emits these fields in declaration order, except that each data array is written
        /// only when its length field is non-zero.
        /// </summary>
        internal uint TotalLength;
        internal uint FontOffset;
        internal uint Version;
        internal uint Reserved;
        internal readonly byte[] Panose = new byte[10];
        internal byte FormatId;
        internal byte FamilyFlag;
        /// <summary>
        /// WeightClass is a uint, so Write emits four bytes for it even though ParseFontFile fills
        /// it from a 16-bit value.
        /// </summary>
        internal uint WeightClass;
        internal UInt16 WidthClass;
        internal UInt16 Signature;
        internal readonly uint[] CodePageRanges = new uint[4];
        internal readonly uint[] UnicodeRanges = new uint[2];
        internal uint Checksum;
        internal readonly uint[] TableFlags = new uint[4];
        internal UInt16 PrimaryCount;
        internal UInt16 PrimaryLength;
        internal byte[] PrimaryData;
        /// <summary>
        /// ParseFontFile leaves the three offsets and both trailing fields at zero; nothing in this
        /// class sets them.
        /// </summary>
        internal UInt16 SecondaryOffset;
        internal UInt16 SecondaryLength;
        internal byte[] SecondaryData;
        internal UInt16 TertiaryOffset;
        internal UInt16 TertiaryLength;
        internal byte[] TertiaryData;
        internal UInt16 QuaternaryOffset;
        internal UInt16 QuaternaryLength;
        internal byte[] QuaternaryData;
        internal UInt16 TrailingFirst;
        internal UInt16 TrailingSecond;

        /// <summary>
        /// Writes the record.
        /// </summary>
        /// <param name="writer">the data writer</param>
        internal void Write(BinaryWriter writer)
        {
            // BinaryWriter emits each integer little-endian with no padding, so the byte layout is
            // fixed purely by the order of these calls.
            writer.Write(TotalLength);
            writer.Write(FontOffset);
            writer.Write(Version);
            writer.Write(Reserved);
            // Arrays are written as raw bytes with no length prefix, so a reader must know Panose
            // is 10 bytes and the range and flag arrays hold four, two and four values.
            writer.Write(Panose);
            writer.Write(FormatId);
            writer.Write(FamilyFlag);
            writer.Write(WeightClass);
            writer.Write(WidthClass);
            writer.Write(Signature);
            foreach (uint value in CodePageRanges)
            {
                writer.Write(value);
            }
            foreach (uint value in UnicodeRanges)
            {
                writer.Write(value);
            }
            writer.Write(Checksum);
            foreach (uint value in TableFlags)
            {
                writer.Write(value);
            }
            writer.Write(PrimaryCount);
            writer.Write(PrimaryLength);
            // The data block follows its length field only when the length is non-zero; with a
            // zero length the next offset field follows directly.
            if (PrimaryLength != 0)
            {
                writer.Write(PrimaryData);
            }
            writer.Write(SecondaryOffset);
            writer.Write(SecondaryLength);
            if (SecondaryLength != 0)
            {
                writer.Write(SecondaryData);
            }
            writer.Write(TertiaryOffset);
            writer.Write(TertiaryLength);
            if (TertiaryLength != 0)
            {
                writer.Write(TertiaryData);
            }
            writer.Write(QuaternaryOffset);
            writer.Write(QuaternaryLength);
            if (QuaternaryLength != 0)
            {
                writer.Write(QuaternaryData);
            }
            writer.Write(TrailingFirst);
            writer.Write(TrailingSecond);
        }
    }

    /// <summary>
    /// An entry of the font's table directory.
    /// </summary>
    private class TableRecord
    {
        internal DWordValue Tag;
        private DWordValue Checksum;
        internal DWordValue Offset;
        internal DWordValue Length;

        /// <summary>
        /// Reads four 32-bit values, 16 bytes, from the current position; TableDirectory.Read calls
        /// it repeatedly so entries are taken one after another.
        /// </summary>
        internal void Read(Stream A_0)
        {
            BinaryReader br = new BinaryReader(A_0);
            Tag = DWordValue.Convert(br.ReadUInt32());
            Checksum = DWordValue.Convert(br.ReadUInt32());
            Offset = DWordValue.Convert(br.ReadUInt32());
            Length = DWordValue.Convert(br.ReadUInt32());
        }
    }

    /// <summary>
    /// The font's table directory.
    /// </summary>
    private class TableDirectory
    {
        private uint SfntVersion;
        internal Word16Value TableCount;
        private Word16Value SearchRange;
        private Word16Value EntrySelector;
        private Word16Value RangeShift;
        internal TableRecord[] Tables;

        internal void Read(Stream A_0)
        {
            BinaryReader br = new BinaryReader(A_0);
            // The version and the three search values are read only to move past the 12-byte
            // header.
            SfntVersion = br.ReadUInt32();
            TableCount = Word16Value.Convert(br.ReadUInt16());
            SearchRange = Word16Value.Convert(br.ReadUInt16());
            EntrySelector = Word16Value.Convert(br.ReadUInt16());
            RangeShift = Word16Value.Convert(br.ReadUInt16());
            // The array is sized from the header's count and filled by reading each entry straight
            // after the previous one; a count of 0 gives an empty array.
            Tables = new TableRecord[Word16Value.Convert(TableCount)];
            for (int i = 0; i < Word16Value.Convert(TableCount); i++)
            {
                TableRecord record = new TableRecord();
                record.Read(A_0);
                Tables[i] = record;
            }
        }
    }

    /// <summary>
    /// The font's style and metrics table.
    /// </summary>
    private class Os2Table
    {
        private Word16Value TableVersion;
        private Word16Value AverageCharWidth;
        internal Word16Value WeightClass;
        private Word16Value WidthClass;
        private Word16Value EmbeddingType;
        private Word16Value SubscriptXSize;
        private Word16Value SubscriptYSize;
        private Word16Value SubscriptXOffset;
        private Word16Value SubscriptYOffset;
        private Word16Value SuperscriptXSize;
        private Word16Value SuperscriptYSize;
        private Word16Value SuperscriptXOffset;
        private Word16Value SuperscriptYOffset;
        private Word16Value StrikeoutSize;
        private Word16Value StrikeoutPosition;
        private Word16Value FamilyClass;
        internal byte[] Panose = new byte[10];
        internal readonly DWordValue[] UnicodeRanges = new DWordValue[4];
        private char[] VendorId = new char[4];
        internal Word16Value FsSelection;
        private Word16Value FirstCharIndex;
        private Word16Value LastCharIndex;
        private Word16Value TypoAscender;
        private Word16Value TypoDescender;
        private Word16Value TypoLineGap;
        private Word16Value WinAscent;
        private Word16Value WinDescent;
        internal readonly DWordValue[] CodePageRanges = new DWordValue[2];
        private Word16Value XHeight;
        private Word16Value CapHeight;
        private Word16Value DefaultChar;
        private Word16Value BreakChar;
        private Word16Value MaxContext;

        /// <summary>
        /// Reads the fields in the order they lie in the table, from the current position;
        /// ParseFontFile seeks to the table before calling.
        /// </summary>
        internal void ReadOs2(Stream A_0)
        {
            BinaryReader br = new BinaryReader(A_0);
            TableVersion = Word16Value.Convert(br.ReadUInt16());
            AverageCharWidth = Word16Value.Convert(br.ReadUInt16());
            WeightClass = Word16Value.Convert(br.ReadUInt16());
            WidthClass = Word16Value.Convert(br.ReadUInt16());
            EmbeddingType = Word16Value.Convert(br.ReadUInt16());
            SubscriptXSize = Word16Value.Convert(br.ReadUInt16());
            SubscriptYSize = Word16Value.Convert(br.ReadUInt16());
            SubscriptXOffset = Word16Value.Convert(br.ReadUInt16());
            SubscriptYOffset = Word16Value.Convert(br.ReadUInt16());
            SuperscriptXSize = Word16Value.Convert(br.ReadUInt16());
            SuperscriptYSize = Word16Value.Convert(br.ReadUInt16());
            SuperscriptXOffset = Word16Value.Convert(br.ReadUInt16());
            SuperscriptYOffset = Word16Value.Convert(br.ReadUInt16());
            StrikeoutSize = Word16Value.Convert(br.ReadUInt16());
            StrikeoutPosition = Word16Value.Convert(br.ReadUInt16());
            FamilyClass = Word16Value.Convert(br.ReadUInt16());
            // ReadBytes replaces the preallocated Panose array with the array it returns.
            Panose = br.ReadBytes(10);
            for (int i = 0; i < 4; i++)
            {
                UnicodeRanges[i] = DWordValue.Convert(br.ReadUInt32());
            }
            // ReadChars decodes with the reader's encoding, so the number of bytes consumed for
            // the four characters depends on their values.
            VendorId = br.ReadChars(4);
            FsSelection = Word16Value.Convert(br.ReadUInt16());
            FirstCharIndex = Word16Value.Convert(br.ReadUInt16());
            LastCharIndex = Word16Value.Convert(br.ReadUInt16());
            TypoAscender = Word16Value.Convert(br.ReadUInt16());
            TypoDescender = Word16Value.Convert(br.ReadUInt16());
            TypoLineGap = Word16Value.Convert(br.ReadUInt16());
            WinAscent = Word16Value.Convert(br.ReadUInt16());
            WinDescent = Word16Value.Convert(br.ReadUInt16());
            for (int i = 0; i < 2; i++)
            {
                CodePageRanges[i] = DWordValue.Convert(br.ReadUInt32());
            }
            XHeight = Word16Value.Convert(br.ReadUInt16());
            CapHeight = Word16Value.Convert(br.ReadUInt16());
            DefaultChar = Word16Value.Convert(br.ReadUInt16());
            BreakChar = Word16Value.Convert(br.ReadUInt16());
            MaxContext = Word16Value.Convert(br.ReadUInt16());
        }
    }

    /// <summary>
    /// The font's header table.
    /// </summary>
    private class HheaTable
    {
        private uint Version;
        private uint FontRevision;
        internal DWordValue CreatedTime;
        private DWordValue MagicNumber;
        private Word16Value Flags;
        private Word16Value UnitsPerEm;
        private readonly uint[] Created = new uint[2];
        private readonly uint[] Modified = new uint[2];
        private Word16Value XMin;
        private Word16Value YMin;
        private Word16Value XMax;
        private Word16Value YMax;
        private Word16Value MacStyle;
        private Word16Value LowestRecPpem;
        private Word16Value FontDirectionHint;
        private Word16Value IndexToLocFormat;
        private Word16Value GlyphDataFormat;

        /// <summary>
        /// Reads 54 bytes in table order from the current position. The values in the two
        /// two-element arrays are stored as read, without DWordValue.Convert.
        /// </summary>
        internal void ReadHhea(Stream A_0)
        {
            BinaryReader br = new BinaryReader(A_0);
            Version = br.ReadUInt32();
            FontRevision = br.ReadUInt32();
            CreatedTime = DWordValue.Convert(br.ReadUInt32());
            MagicNumber = DWordValue.Convert(br.ReadUInt32());
            Flags = Word16Value.Convert(br.ReadUInt16());
            UnitsPerEm = Word16Value.Convert(br.ReadUInt16());
            for (int i = 0; i < 2; i++)
            {
                Created[i] = br.ReadUInt32();
            }
            for (int i = 0; i < 2; i++)
            {
                Modified[i] = br.ReadUInt32();
            }
            XMin = Word16Value.Convert(br.ReadUInt16());
            YMin = Word16Value.Convert(br.ReadUInt16());
            XMax = Word16Value.Convert(br.ReadUInt16());
            YMax = Word16Value.Convert(br.ReadUInt16());
            MacStyle = Word16Value.Convert(br.ReadUInt16());
            LowestRecPpem = Word16Value.Convert(br.ReadUInt16());
            FontDirectionHint = Word16Value.Convert(br.ReadUInt16());
            IndexToLocFormat = Word16Value.Convert(br.ReadUInt16());
            GlyphDataFormat = Word16Value.Convert(br.ReadUInt16());
        }
    }

    /// <summary>
    /// An entry of the font's naming table.
    /// </summary>
    private class LookupRecord
    {
        internal Word16Value PlatformId;
        internal Word16Value EncodingId;
        internal Word16Value LanguageId;
        internal Word16Value LookupType;
        internal Word16Value ByteLength;
        internal Word16Value RelativeOffset;

        /// <summary>
        /// Reads six 16-bit values, 12 bytes, from the current position; ParseFontFile assumes this
        /// size when bounding record k.
        /// </summary>
        internal void ReadRecord(Stream A_0)
        {
            BinaryReader br = new BinaryReader(A_0);
            PlatformId = Word16Value.Convert(br.ReadUInt16());
            EncodingId = Word16Value.Convert(br.ReadUInt16());
            LanguageId = Word16Value.Convert(br.ReadUInt16());
            LookupType = Word16Value.Convert(br.ReadUInt16());
            ByteLength = Word16Value.Convert(br.ReadUInt16());
            RelativeOffset = Word16Value.Convert(br.ReadUInt16());
        }
    }

    /// <summary>
    /// The font's naming table.
    /// </summary>
    private class LookupTable
    {
        internal Word16Value Version;
        internal Word16Value RecordCount;
        internal Word16Value DataOffset;
        internal LookupRecord[] Records;

        /// <summary>
        /// Reads the 6-byte header and then RecordCount records back to back. DataOffset is
        /// relative to the table start, which is how ParseFontFile uses it to locate string data.
        /// </summary>
        internal void ReadRecords(Stream A_0)
        {
            BinaryReader br = new BinaryReader(A_0);
            Version = Word16Value.Convert(br.ReadUInt16());
            RecordCount = Word16Value.Convert(br.ReadUInt16());
            DataOffset = Word16Value.Convert(br.ReadUInt16());
            Records = new LookupRecord[Word16Value.Convert(RecordCount)];
            for (int i = 0; i < Word16Value.Convert(RecordCount); i++)
            {
                LookupRecord record = new LookupRecord();
                record.ReadRecord(A_0);
                Records[i] = record;
            }
        }
    }
}
