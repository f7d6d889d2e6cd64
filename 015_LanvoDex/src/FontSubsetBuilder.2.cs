/*
 * Parses a font file from a stream into a FontData record that WriteTo can serialize. ParseFont
 * reads the table directory at the stream's current position, then seeks into selected tables. It
 * uses the private reader classes (TableDirectory, HeaderTable, MaxpTable, IndexTable) to pull
 * style metrics, one table value and four Unicode name strings. Each reader consumes its fields in
 * a fixed order from wherever the stream points, so ParseFont seeks to the table offset before
 * calling each one. Every offset and length is checked against the declared font size first, and
 * any failure makes ParseFont return null instead of a partial record.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class FontSubsetBuilder
{
  /// <summary>
  /// Writes the first byteLength / 2 elements of chars as 16-bit values and returns the bytes; for
  /// byteLength 7 that is 3 values and 6 bytes, and for byteLength 0 it returns an empty array
  /// without touching chars, so a null array is accepted for a name that was never found.
  /// </summary>
  private static byte[] EncodeName(BigEndianUShort[] chars, ushort byteLength)
  {
    byte[] result = null;
    using(MemoryStream memoryStream = new MemoryStream())
    {
      using(BinaryWriter writer = new BinaryWriter((Stream)memoryStream))
      {
        // Integer division drops an odd trailing byte, so the output length is always even.
        uint count = (uint) byteLength / 2U;
        for(int index = 0; index < count; ++index)
          writer.Write(BigEndianUShort.ToUShort(chars[index]));
        // ToArray is taken inside the using blocks; the buffer's contents are still readable at
        // this point.
        result = memoryStream.ToArray();
      }
    }
    return result;
  }

  /// <summary>
  /// Rebuilds every element of chars as one string and returns only the characters after the first
  /// separator found in it; the bytes are taken from chars at the same indices, so text and chars
  /// must stay the same length.
  /// </summary>
  private static byte[] EncodeTrailingName(BigEndianUShort[] chars, ushort byteLength)
  {
    string text = "";
    for(int index = 0; index < chars.Length; ++index)
    {
      char ch = (char) BigEndianUShort.ToUShort(chars[index]);
      text = text + ch;
    }
    int separator = text.IndexOf(PdfNamedAction.b("", 9));
    // A separator that is missing (-1) or at index 0 leaves nothing to split off, so the whole
    // name is encoded through EncodeName using byteLength; the split path instead ignores
    // byteLength and writes everything up to the end of chars.
    if(separator <= 0)
      return EncodeName(chars, byteLength);
    using(MemoryStream memoryStream = new MemoryStream())
    {
      using(BinaryWriter writer = new BinaryWriter((Stream)memoryStream))
      {
        for(int index = separator + 1; index < text.Length; ++index)
          writer.Write(BigEndianUShort.ToUShort(chars[index]));
        return memoryStream.ToArray();
      }
    }
  }

  /// <summary>
  /// fontSize is the total byte length of the font and is the bound for every offset check; the
  /// stream must already be positioned at the start of the font, because the directory is read
  /// without a seek.
  /// </summary>
  internal static FontSubsetBuilder.FontData ParseFont(Stream stream, uint fontSize)
  {
    uint size = fontSize;
    FontSubsetBuilder.FontData result = new FontSubsetBuilder.FontData();
    result.HeaderVersion = size;
    result.FormatVersion = 131073U;
    result.Reserved = 0U;
    // A font smaller than the 12-byte directory header cannot hold a directory, so the stream is
    // not read at all.
    if(size < 12U)
      return null;
    FontSubsetBuilder.TableDirectory directory = new FontSubsetBuilder.TableDirectory();
    // Reads the 12-byte header plus one 16-byte record per table, advancing the stream past the
    // whole directory.
    directory.ReadFrom(stream);
    // The directory must fit in the font: with 10 tables it needs 12 + 10 * 16 = 172 bytes, and
    // anything smaller returns null.
    if((long) size < 12L + BigEndianUShort.ToUShort(directory.TableCount) * 16)
      return null;

    bool hasStyleTable = false;
    bool hasHeadTable = false;
    bool hasNameTable = false;
    BigEndianUShort[] familyName = null;
    ushort familyNameLength = 0;
    BigEndianUShort[] styleName = null;
    ushort styleNameLength = 0;
    BigEndianUShort[] fullName = null;
    ushort fullNameLength = 0;
    BigEndianUShort[] versionName = null;
    ushort versionNameLength = 0;

    for(int tableIndex = 0; tableIndex < BigEndianUShort.ToUShort(directory.TableCount); ++tableIndex)
    {
      uint tableOffset = DwordValue.vlv(directory.Tables[tableIndex].Offset);
      uint tableLength = DwordValue.vlv(directory.Tables[tableIndex].Length);
      // All three checks are needed, since a table must both start and end within the font; offset
      // 100 with length 50 needs a size of at least 150.
      if(size < tableOffset || size < tableLength || size < tableOffset + tableLength)
        return null;
      // The tag's four bytes are decoded as ASCII and compared with values from PdfNamedAction.b
      // to pick which table reader to use.
      string tag = Encoding.ASCII.GetString(DwordValue.vlu(directory.Tables[tableIndex].Tag));
      if(tag != null)
      {
        if(tag == PdfNamedAction.b("", 1))
        {
          // HeaderTable.ReadFrom consumes 96 bytes, so at least that many must lie between the
          // table offset and the end of the font.
          if(size < tableOffset + 96U)
            return null;
          hasStyleTable = true;
          FontSubsetBuilder.HeaderTable styleTable = new FontSubsetBuilder.HeaderTable();
          stream.Seek((long) tableOffset, SeekOrigin.Begin);
          styleTable.ReadFrom(stream);
          for(int index = 0; index < 10; ++index)
            result.Panose[index] = styleTable.Panose[index];
          // Only bit 0 of StyleFlags is kept, giving 0 or 1.
          result.SerifStyle = (byte) (BigEndianUShort.ToUShort(styleTable.StyleFlags) & 1);
          result.Ascent = BigEndianUShort.ToUShort(styleTable.Ascender);
          result.Weight = BigEndianUShort.ToUShort(styleTable.LineGap);
          for(int index = 0; index < 4; ++index)
            result.LongValues[index] = DwordValue.vlv(styleTable.Codes[index]);
          for(int index = 0; index < 2; ++index)
            result.ExtraValues[index] = DwordValue.vlv(styleTable.ExtraCodes[index]);
        }
        else if(tag == PdfNamedAction.b("", 1))
        {
          // MaxpTable.ReadFrom consumes 54 bytes, so the table must have at least that many before
          // the end of the font.
          if(size < tableOffset + 54U)
            return null;
          hasHeadTable = true;
          FontSubsetBuilder.MaxpTable headTable = new FontSubsetBuilder.MaxpTable();
          stream.Seek((long) tableOffset, SeekOrigin.Begin);
          headTable.ReadFrom(stream);
          result.Magic = DwordValue.vlv(headTable.Signature);
        }
        else if(tag == PdfNamedAction.b("", 1))
        {
          // The 6 bytes are the Version, Count and StorageOffset header read before the records.
          if(size < tableOffset + 6U)
            return null;
          hasNameTable = true;
          FontSubsetBuilder.IndexTable nameTable = new FontSubsetBuilder.IndexTable();
          stream.Seek((long) tableOffset, SeekOrigin.Begin);
          nameTable.ReadFrom(stream);
          // Records are scanned in order; a later record with the same name index replaces an
          // earlier one, so the last match wins.
          for(int recordIndex = 0; recordIndex < BigEndianUShort.ToUShort(nameTable.Count); ++recordIndex)
          {
            // Record n occupies bytes 6 + 12n to 6 + 12(n + 1) of the table, so record 0 needs
            // tableOffset + 18 bytes to lie within the font.
            if((long) size < (long) (tableOffset + 6U) + (recordIndex + 1) * 12)
              return null;
            FontSubsetBuilder.IndexRecord record = nameTable.Records[recordIndex];
            // Only records with platform 3, encoding 1 and language 1033 are used; all others are
            // skipped without reading their strings.
            if(BigEndianUShort.ToUShort(record.PlatformId) != 3)
              continue;
            if(BigEndianUShort.ToUShort(record.EncodingId) != 1)
              continue;
            if(BigEndianUShort.ToUShort(record.LanguageId) != 1033)
              continue;
            uint storageOffset = BigEndianUShort.ToUShort(nameTable.StorageOffset);
            uint recordOffset = BigEndianUShort.ToUShort(record.Offset);
            // The string's location is the table offset plus the table's storage offset plus the
            // record's own offset, and its end must not pass the font size.
            if(size < tableOffset + storageOffset + recordOffset + BigEndianUShort.ToUShort(record.Length))
              return null;
            ushort nameLength = BigEndianUShort.ToUShort(record.Length);
            // A new reader is made on the shared stream and not disposed, so the stream stays open
            // for the remaining tables.
            stream.Seek((long) (tableOffset + storageOffset + recordOffset), SeekOrigin.Begin);
            BinaryReader reader = new BinaryReader(stream);
            BigEndianUShort[] nameChars = new BigEndianUShort[(int) nameLength];
            for(int charIndex = 0; charIndex < nameLength; ++charIndex)
            {
              // Near the end of the stream the position is pulled back two bytes, so each read
              // there repeats the last two bytes instead of running past the end.
              if(stream.Position >= stream.Length - 2L)
                stream.Position = stream.Length - 2L;
              nameChars[charIndex] = BigEndianUShort.FromUShort(reader.ReadUInt16());
            }
            // Name indices 1, 2, 4 and 5 are kept; any other index is read and then dropped.
            switch(BigEndianUShort.ToUShort(record.Index))
            {
              case 1:
                familyNameLength = nameLength;
                familyName = nameChars;
                break;
              case 2:
                styleNameLength = nameLength;
                styleName = nameChars;
                break;
              case 4:
                fullNameLength = nameLength;
                fullName = nameChars;
                break;
              case 5:
                versionNameLength = nameLength;
                versionName = nameChars;
                break;
            }
          }
        }
      }
      // Scanning stops once all three flags are set; otherwise it runs through every directory
      // entry.
      if(hasStyleTable && hasHeadTable && hasNameTable)
        break;
    }

    // Fields set here are fixed constants and do not come from the font; the Secondary, Tertiary
    // and Quaternary offsets keep their default of 0.
    result.FamilyType = 1;
    result.Embedding = 20556;
    result.HeaderChecksums[0] = 0U;
    result.HeaderChecksums[1] = 0U;
    result.HeaderChecksums[2] = 0U;
    result.HeaderChecksums[3] = 0U;
    result.PrimaryOffset = 0;
    result.PrimaryLength = familyNameLength;
    result.PrimaryData = EncodeName(familyName, familyNameLength);
    result.SecondaryLength = styleNameLength;
    result.SecondaryData = EncodeName(styleName, styleNameLength);
    // Index 5 fills the Tertiary slot and index 4 the Quaternary slot, so the slot order differs
    // from the index order.
    result.TertiaryLength = versionNameLength;
    result.TertiaryData = EncodeName(versionName, versionNameLength);
    result.QuaternaryLength = fullNameLength;
    result.QuaternaryData = EncodeName(fullName, fullNameLength);
    // The sum uses uint arithmetic: name lengths 10, 8, 12 and 20 with fontSize 5000 give 100 + 50
    // + 5000 = 5150.
    result.Checksum = 100U + familyNameLength + styleNameLength + versionNameLength + fullNameLength + fontSize;
    return result;
  }

  public FontSubsetBuilder()
  {
  }

  /// <summary>
  /// Holds the values ParseFont extracts, in memory order that differs from the order WriteTo emits
  /// them; the four fixed-size arrays are created once and filled in place.
  /// </summary>
  internal class FontData
  {
    internal uint Checksum;
    internal uint HeaderVersion;
    internal uint FormatVersion;
    internal uint Reserved;
    internal byte FamilyType;
    internal byte SerifStyle;
    internal uint Ascent;
    internal ushort Weight;
    internal ushort Embedding;
    internal uint Magic;
    internal ushort PrimaryOffset;
    internal ushort PrimaryLength;
    internal byte[] PrimaryData;
    internal ushort SecondaryOffset;
    internal ushort SecondaryLength;
    internal byte[] SecondaryData;
    internal ushort TertiaryOffset;
    internal ushort TertiaryLength;
    internal byte[] TertiaryData;
    internal ushort QuaternaryOffset;
    internal ushort QuaternaryLength;
    internal byte[] QuaternaryData;
    internal ushort TrailerA;
    internal ushort TrailerB;
    internal readonly byte[] Panose = new byte[10];
    internal readonly uint[] LongValues = new uint[4];
    internal readonly uint[] ExtraValues = new uint[2];
    internal readonly uint[] HeaderChecksums = new uint[4];

    /// <summary>
    /// Emits the fields through the BinaryWriter in a fixed sequence that differs from the
    /// declaration order, so a reader of this output must follow this method and not the field
    /// list.
    /// </summary>
    internal void WriteTo(BinaryWriter writer)
    {
      writer.Write(this.Checksum);
      writer.Write(this.HeaderVersion);
      writer.Write(this.FormatVersion);
      writer.Write(this.Reserved);
      writer.Write(this.Panose);
      writer.Write(this.FamilyType);
      writer.Write(this.SerifStyle);
      writer.Write(this.Ascent);
      writer.Write(this.Weight);
      writer.Write(this.Embedding);
      foreach(uint num in this.LongValues)
        writer.Write(num);
      foreach(uint num in this.ExtraValues)
        writer.Write(num);
      writer.Write(this.Magic);
      foreach(uint num in this.HeaderChecksums)
        writer.Write(num);
      writer.Write(this.PrimaryOffset);
      writer.Write(this.PrimaryLength);
      // Each name is written as offset, length and then its bytes, and the bytes are skipped when
      // the length is 0, so an empty name adds only its two ushort fields.
      if(this.PrimaryLength != 0)
        writer.Write(this.PrimaryData);
      writer.Write(this.SecondaryOffset);
      writer.Write(this.SecondaryLength);
      if(this.SecondaryLength != 0)
        writer.Write(this.SecondaryData);
      writer.Write(this.TertiaryOffset);
      writer.Write(this.TertiaryLength);
      if(this.TertiaryLength != 0)
        writer.Write(this.TertiaryData);
      writer.Write(this.QuaternaryOffset);
      writer.Write(this.QuaternaryLength);
      if(this.QuaternaryLength != 0)
        writer.Write(this.QuaternaryData);
      writer.Write(this.TrailerA);
      writer.Write(this.TrailerB);
    }

    public FontData()
    {
    }
  }

  /// <summary>
  /// One 16-byte directory entry, read as four 32-bit values in tag, checksum, offset, length
  /// order; the checksum is read only to advance past it.
  /// </summary>
  private class TableRecord
  {
    internal DwordValue Tag;
    private DwordValue Checksum;
    internal DwordValue Offset;
    internal DwordValue Length;

    internal void ReadFrom(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.Tag = DwordValue.vlu(binaryReader.ReadUInt32());
      this.Checksum = DwordValue.vlu(binaryReader.ReadUInt32());
      this.Offset = DwordValue.vlu(binaryReader.ReadUInt32());
      this.Length = DwordValue.vlu(binaryReader.ReadUInt32());
    }

    public TableRecord()
    {
    }
  }

  /// <summary>
  /// The 12-byte directory header followed by its table records, all read in one pass from the
  /// current stream position.
  /// </summary>
  private class TableDirectory
  {
    private uint Version;
    internal BigEndianUShort TableCount;
    private BigEndianUShort SearchRange;
    private BigEndianUShort EntrySelector;
    private BigEndianUShort RangeShift;
    internal FontSubsetBuilder.TableRecord[] Tables;

    internal void ReadFrom(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.Version = binaryReader.ReadUInt32();
      this.TableCount = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.SearchRange = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.EntrySelector = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.RangeShift = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      // The record array is sized from TableCount before the loop, so a count of 0 yields an empty
      // array and no further reads.
      this.Tables = new FontSubsetBuilder.TableRecord[(int) BigEndianUShort.ToUShort(this.TableCount)];
      int index = 0;
      while(index < (int) BigEndianUShort.ToUShort(this.TableCount))
      {
        FontSubsetBuilder.TableRecord record = new FontSubsetBuilder.TableRecord();
        record.ReadFrom(stream);
        this.Tables[index] = record;
        ++index;
      }
    }

    public TableDirectory()
    {
    }
  }

  /// <summary>
  /// Reader for the table ParseFont checks for 96 bytes; fields are consumed in the order of
  /// ReadFrom, not the order they are declared.
  /// </summary>
  private class HeaderTable
  {
    private BigEndianUShort Version;
    private BigEndianUShort AverageCharWidth;
    internal BigEndianUShort Ascender;
    private BigEndianUShort WidthClass;
    internal BigEndianUShort LineGap;
    private BigEndianUShort SubscriptXSize;
    private BigEndianUShort SubscriptYSize;
    private BigEndianUShort SubscriptXOffset;
    private BigEndianUShort SubscriptYOffset;
    private BigEndianUShort SuperscriptXSize;
    private BigEndianUShort SuperscriptYSize;
    private BigEndianUShort SuperscriptXOffset;
    private BigEndianUShort SuperscriptYOffset;
    private BigEndianUShort StrikeoutSize;
    private BigEndianUShort StrikeoutPosition;
    private BigEndianUShort FamilyClass;
    internal BigEndianUShort StyleFlags;
    private BigEndianUShort FirstCharIndex;
    private BigEndianUShort LastCharIndex;
    private BigEndianUShort TypoAscender;
    private BigEndianUShort TypoDescender;
    private BigEndianUShort TypoLineGap;
    private BigEndianUShort WinAscent;
    private BigEndianUShort WinDescent;
    private BigEndianUShort XHeight;
    private BigEndianUShort CapHeight;
    private BigEndianUShort DefaultChar;
    private BigEndianUShort BreakChar;
    private BigEndianUShort MaxContext;
    internal byte[] Panose = new byte[10];
    internal readonly DwordValue[] Codes = new DwordValue[4];
    private char[] VendorId = new char[4];
    internal readonly DwordValue[] ExtraCodes = new DwordValue[2];

    /// <summary>
    /// Reads 16 ushorts, 10 bytes, four 32-bit values, 4 characters, 8 ushorts, two more 32-bit
    /// values and 5 ushorts, for 96 bytes when each character is one byte.
    /// </summary>
    internal void ReadFrom(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.Version = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.AverageCharWidth = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.Ascender = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.WidthClass = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.LineGap = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.SubscriptXSize = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.SubscriptYSize = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.SubscriptXOffset = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.SubscriptYOffset = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.SuperscriptXSize = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.SuperscriptYSize = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.SuperscriptXOffset = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.SuperscriptYOffset = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.StrikeoutSize = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.StrikeoutPosition = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.FamilyClass = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      // ReadBytes replaces the preallocated Panose array with a new one of up to 10 bytes.
      this.Panose = binaryReader.ReadBytes(10);
      for(int index = 0; index < 4; ++index)
        this.Codes[index] = DwordValue.vlu(binaryReader.ReadUInt32());
      // ReadChars decodes with the reader's default UTF-8 encoding, so a byte above 127 can
      // consume more than one byte here and shift every field after it.
      this.VendorId = binaryReader.ReadChars(4);
      this.StyleFlags = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.FirstCharIndex = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.LastCharIndex = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.TypoAscender = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.TypoDescender = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.TypoLineGap = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.WinAscent = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.WinDescent = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      for(int index = 0; index < 2; ++index)
        this.ExtraCodes[index] = DwordValue.vlu(binaryReader.ReadUInt32());
      this.XHeight = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.CapHeight = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.DefaultChar = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.BreakChar = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.MaxContext = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
    }

    public HeaderTable()
    {
    }
  }

  /// <summary>
  /// Reader for the table ParseFont checks for 54 bytes; only Signature is exposed, and the other
  /// fields are read just to move the stream in step.
  /// </summary>
  private class MaxpTable
  {
    private uint TableVersion;
    private uint FontRevision;
    internal DwordValue Signature;
    private DwordValue MagicNumber;
    private BigEndianUShort Flags;
    private BigEndianUShort UnitsPerEm;
    private BigEndianUShort MinX;
    private BigEndianUShort MinY;
    private BigEndianUShort MaxX;
    private BigEndianUShort MaxY;
    private BigEndianUShort MacStyle;
    private BigEndianUShort LowestRecPpem;
    private BigEndianUShort DirectionHint;
    private BigEndianUShort IndexToLocFormat;
    private BigEndianUShort GlyphDataFormat;
    private readonly uint[] Created = new uint[2];
    private readonly uint[] Modified = new uint[2];

    /// <summary>
    /// Reads four 32-bit values, two ushorts, two pairs of 32-bit values and nine ushorts, for 4 *
    /// 4 + 2 * 2 + 16 + 9 * 2 = 54 bytes.
    /// </summary>
    internal void ReadFrom(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.TableVersion = binaryReader.ReadUInt32();
      this.FontRevision = binaryReader.ReadUInt32();
      this.Signature = DwordValue.vlu(binaryReader.ReadUInt32());
      this.MagicNumber = DwordValue.vlu(binaryReader.ReadUInt32());
      this.Flags = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.UnitsPerEm = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      for(int index = 0; index < 2; ++index)
        this.Created[index] = binaryReader.ReadUInt32();
      for(int index = 0; index < 2; ++index)
        this.Modified[index] = binaryReader.ReadUInt32();
      this.MinX = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.MinY = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.MaxX = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.MaxY = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.MacStyle = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.LowestRecPpem = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.DirectionHint = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.IndexToLocFormat = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.GlyphDataFormat = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
    }

    public MaxpTable()
    {
    }
  }

  /// <summary>
  /// One 12-byte name record of six ushorts; Offset is relative to the storage area, and Length is
  /// the string length in bytes.
  /// </summary>
  private class IndexRecord
  {
    internal BigEndianUShort PlatformId;
    internal BigEndianUShort EncodingId;
    internal BigEndianUShort LanguageId;
    internal BigEndianUShort Index;
    internal BigEndianUShort Length;
    internal BigEndianUShort Offset;

    internal void ReadFrom(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.PlatformId = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.EncodingId = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.LanguageId = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.Index = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.Length = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.Offset = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
    }

    public IndexRecord()
    {
    }
  }

  /// <summary>
  /// A 6-byte header followed by Count name records, all read at once by ReadFrom.
  /// </summary>
  private class IndexTable
  {
    internal BigEndianUShort Version;
    internal BigEndianUShort Count;
    internal BigEndianUShort StorageOffset;
    internal FontSubsetBuilder.IndexRecord[] Records;

    internal void ReadFrom(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.Version = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.Count = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      this.StorageOffset = BigEndianUShort.FromUShort(binaryReader.ReadUInt16());
      // The array length follows Count, so ParseFont's per-record bounds check loops over the same
      // number of entries that were read here.
      this.Records = new FontSubsetBuilder.IndexRecord[(int) BigEndianUShort.ToUShort(this.Count)];
      int index = 0;
      while(index < (int) BigEndianUShort.ToUShort(this.Count))
      {
        FontSubsetBuilder.IndexRecord record = new FontSubsetBuilder.IndexRecord();
        record.ReadFrom(stream);
        this.Records[index] = record;
        ++index;
      }
    }

    public IndexTable()
    {
    }
  }
}
