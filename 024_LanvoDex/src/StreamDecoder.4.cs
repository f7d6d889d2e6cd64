/*
 * Decodes a stream made of segments. It reads flag words and an optional set of code values, then
 * gathers the sub-image writers of every referenced image decoder. When a flag allows, it reads a
 * run-length coded list of per-segment code lengths. It then passes all of this to a new
 * BlockWriter, which is either attached to a handler's target or written out directly.
 * PackedRecord and ObjectListRecord are fixed-layout binary records: one packs bit fields into
 * 16-bit words, the other reads and writes nested records at a fixed stride.
 */
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class StreamDecoder : BaseDecoder
{
  /// <summary>
  /// Filled by ReadFlags. Every flag value this class reads later is looked up here or in
  /// secondaryBits.
  /// </summary>
  private PrimaryFlagSet primaryBits;
  private SecondaryFlagSet secondaryBits;
  private bool compressed;
  /// <summary>
  /// Both code arrays hold two entries. ReadFlags sets them only when the codes flag is nonzero and
  /// the code mode is zero; otherwise they stay zero.
  /// </summary>
  private short[] primaryCodes;
  private short[] secondaryCodes;
  private ReferenceTable tableSource;
  private BitDecoder codeReader;
  private GridBuilder tableBuilder;

  public StreamDecoder(DecoderContext context, bool isCompressed) : base(context)
  {
    primaryBits = new PrimaryFlagSet();
    secondaryBits = new SecondaryFlagSet();
    primaryCodes = new short[2];
    secondaryCodes = new short[2];
    tableSource = new ReferenceTable();
    codeReader = new BitDecoder();
    tableBuilder = new GridBuilder();
    compressed = isCompressed;
  }

  /// <summary>
  /// Reads, in order: the base step, the flag words (ReadFlags), and a four-value header that
  /// codeReader turns into tkb. Changing this order changes which stream values land in which
  /// field.
  /// </summary>
  public override void __n5feceb66ffc86f38d952786c()
  {
    int flagKey = 3;
    base.__n5feceb66ffc86f38d952786c();
    ReadFlags();
    short[] header = new short[4];
    RasterIO.akvr(header);
    tkb = codeReader.oyt(header);
    int count = ByteSource.mlc();
    int[] ids = ByteSource.mld();
    IList others = new ArrayList();
    IList decoders = new ArrayList();
    int segmentCount = 0;
    // Decoders of kind 0 are image decoders: they are queued and their segment counts are summed.
    // Kind 53 is kept in a separate list, and every other kind is skipped.
    for (int index = 0; index < count; index++)
    {
      DecoderBase decoder = RasterIO.akvv(ids[index]);
      int kind = decoder.ByteSource.mla();
      if (kind == 0)
      {
        decoders.Add(decoder);
        segmentCount += ((ImageDecoder)(object)decoder).GetSegmentCount();
      }
      else if (kind == 53)
      {
        others.Add(decoder);
      }
    }

    // bitCount is the smallest n with 2^n >= segmentCount. For 5 segments, limit goes 1, 2, 4, 8,
    // so bitCount is 3. For 0 or 1 segments it stays 0.
    int bitCount = 0;
    for (int limit = 1; limit < segmentCount; limit <<= 1)
    {
      bitCount++;
    }

    // Sub-images are copied in decoder order into one flat array. Their total must not exceed the
    // summed segment counts, or the store at blocks[position] runs past the array's end.
    int position = 0;
    BlockWriter[] blocks = new BlockWriter[segmentCount];
    IEnumerator enumerator = decoders.GetEnumerator();
    while (enumerator.MoveNext())
    {
      DecoderBase decoder = (DecoderBase)enumerator.Current;
      if (decoder.ByteSource.mla() != 0)
      {
        continue;
      }
      BlockWriter[] subImages = ((ImageDecoder)(object)decoder).GetSubImages();
      for (int index = 0; index < subImages.Length; index++)
      {
        blocks[position] = subImages[index];
        position++;
      }
    }

    // All eight tables stay null when useTables is false. A selector value not listed in a switch
    // also leaves that table null.
    int[][] firstTable = null;
    int[][] secondTable = null;
    int[][] thirdTable = null;
    int[][] fourthTable = null;
    int[][] fifthTable = null;
    int[][] sixthTable = null;
    int[][] seventhTable = null;
    int[][] eighthTable = null;
    bool useTables = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
    if (useTables)
    {
      switch (secondaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)))
      {
        case 0:
          firstTable = tableSource.aeip;
          break;
        case 1:
          firstTable = tableSource.aeiq;
          break;
      }
      switch (secondaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)))
      {
        case 0:
          secondTable = tableSource.aeir;
          break;
        case 1:
          secondTable = tableSource.aeis;
          break;
        case 2:
          secondTable = tableSource.aeit;
          break;
      }
      switch (secondaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)))
      {
        case 0:
          thirdTable = tableSource.aeiu;
          break;
        case 1:
          thirdTable = tableSource.aeiv;
          break;
        case 2:
          thirdTable = tableSource.aeiw;
          break;
      }
      switch (secondaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)))
      {
        case 0:
          fourthTable = tableSource.aeix;
          break;
        case 1:
          fourthTable = tableSource.aeiy;
          break;
      }
      switch (secondaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)))
      {
        case 0:
          fifthTable = tableSource.aeix;
          break;
        case 1:
          fifthTable = tableSource.aeiy;
          break;
      }
      switch (secondaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)))
      {
        case 0:
          sixthTable = tableSource.aeix;
          break;
        case 1:
          sixthTable = tableSource.aeiy;
          break;
      }
      switch (secondaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)))
      {
        case 0:
          seventhTable = tableSource.aeix;
          break;
        case 1:
          seventhTable = tableSource.aeiy;
          break;
      }
      if (secondaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)) == 0)
      {
        eighthTable = tableSource.aeik;
      }
    }

    // Both grids have rows of four columns. codeTable has 36 rows; segmentTable has one row per
    // segment plus one final row.
    int[][] codeTable = tableBuilder.oxb(36, 4);
    int[][] segmentTable = tableBuilder.oxb(segmentCount + 1, 4);
    if (useTables)
    {
      RasterIO.akvt();
      int entry;
      // Rows 0-31 map each symbol to itself, with a 4-bit value read from the stream in the second
      // column. Rows 32-34 add symbols 259, 515 and 523, each with its own read value and a third
      // column of 2, 3 and 7.
      for (entry = 0; entry < 32; entry++)
      {
        codeTable[entry] = new int[] { entry, RasterIO.akvu(4), 0, 0 };
      }
      codeTable[32] = new int[] { 259, RasterIO.akvu(4), 2, 0 };
      codeTable[33] = new int[] { 515, RasterIO.akvu(4), 3, 0 };
      codeTable[34] = new int[] { 523, RasterIO.akvu(4), 7, 0 };
      // The last row keeps zeros in its first two columns and tableSource.aeij in its third
      // column. The same pattern is used for segmentTable's final row.
      int[] terminator = new int[3];
      terminator[2] = tableSource.aeij;
      codeTable[35] = terminator;
      codeTable = tableSource.aeiz(codeTable, 35);

      for (entry = 0; entry < segmentCount; entry++)
      {
        segmentTable[entry] = new int[] { entry, 0, 0, 0 };
      }

      entry = 0;
      // Each decoded symbol up to 256 is stored as the length of the next segment. Values 257-512
      // repeat the previous length (symbol - 256) times, so 259 copies it into the next 3 entries.
      // Values above 512 write (symbol - 512) zeros, so 515 writes 3 zeros. Both kinds of run stop
      // at segmentCount, and any surplus count is dropped.
      while (entry < segmentCount)
      {
        int symbol = RasterPalette.aeiz(codeTable).zaj();
        if (symbol <= 256)
        {
          segmentTable[entry++][1] = symbol;
        }
        else if (symbol <= 512)
        {
          // A repeat needs an earlier length to copy, so one arriving before any entry is filled
          // is rejected.
          if (entry == 0)
          {
            throw new InvalidDataException("Symbol code length repeat has no previous value.");
          }
          symbol -= 256;
          while (symbol != 0 && entry < segmentCount)
          {
            segmentTable[entry][1] = segmentTable[entry - 1][1];
            entry++;
            symbol--;
          }
        }
        else
        {
          symbol -= 512;
          while (symbol != 0 && entry < segmentCount)
          {
            segmentTable[entry++][1] = 0;
            symbol--;
          }
        }
      }
      segmentTable[segmentCount][1] = 0;
      segmentTable[segmentCount][2] = tableSource.aeij;
      segmentTable = tableSource.aeiz(segmentTable, segmentCount);
      RasterIO.akvt();
    }
    else
    {
      // Without tables no segment table exists. BufferWriter instead gets bitCount, the number of
      // bits needed to index any segment.
      segmentTable = null;
      BufferWriter.zaa(bitCount);
      BufferWriter.zab();
    }

    bool useExtension = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
    int selector = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey));
    int firstParameter = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey));
    int secondParameter = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey));
    bool enabled = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
    int thirdParameter = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey));
    int fourthParameter = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey));
    int reservedSize = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey));
    // reservedSize is passed to BufferWriter only when the extension flag is set, although it is
    // always read from the flags.
    if (useExtension)
    {
      BufferWriter.yzn(reservedSize, (Handle)null);
    }

    BlockWriter writer = new BlockWriter(oyi, oyj, BufferWriter, RasterPalette, RasterOptions);
    writer.ajju(useTables, useExtension, tkb, selector, segmentCount, segmentTable, bitCount, blocks, firstParameter, secondParameter, enabled, thirdParameter, fourthParameter, firstTable, secondTable, thirdTable, fourthTable, fifthTable, sixthTable, seventhTable, eighthTable, reservedSize, primaryCodes, secondaryCodes, RasterIO);
    // In compressed mode the finished writer is handed to the target of the handler chosen by
    // ByteSource.mle(), together with a mode from oym. Otherwise the writer gets ByteSource.mky()
    // as ajjs and is written through RasterIO.
    if (compressed)
    {
      Handler handler = RasterIO.akvq(ByteSource.mle());
      BlockWriter target = handler.ruq();
      int mode = oym.GetFlagValue(PdfNamedAction.b("", flagKey));
      target.ajju(writer, oyk, oyl, (long)mode);
    }
    else
    {
      writer.ajjs = ByteSource.mky();
      RasterIO.akvr(writer);
    }
    RasterIO.akvt();
  }

  /// <summary>
  /// The first flag word always goes into primaryBits. A second word is read into secondaryBits
  /// only when its flag is nonzero; otherwise secondaryBits keeps its earlier state.
  /// </summary>
  private void ReadFlags()
  {
    int flagKey = 19;
    short[] buffer = new short[2];
    RasterIO.akvr(buffer);
    int flags = codeReader.oyu(buffer);
    primaryBits.setFlags(flags);
    bool hasSecondary = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
    if (hasSecondary)
    {
      short[] secondary = new short[2];
      RasterIO.akvr(secondary);
      flags = codeReader.oyu(secondary);
      secondaryBits.setFlags(flags);
    }
    bool codesPresent = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
    int codeMode = primaryBits.GetFlagValue(PdfNamedAction.b("", flagKey));
    if (codesPresent && codeMode == 0)
    {
      // The codes are read alternately: primary 0, secondary 0, primary 1, secondary 1.
      primaryCodes[0] = kbv();
      secondaryCodes[0] = kbv();
      primaryCodes[1] = kbv();
      secondaryCodes[1] = kbv();
    }
  }
}

/// <summary>
/// The serialized layout is 8 bytes: a 16-bit field word, a 32-bit offset, and a 16-bit word
/// holding Shift.
/// </summary>
internal class PackedRecord : RecordBase2
{
  private short Code;
  private bool IsExtended;
  private uint Offset;
  private short Shift;

  public short GetCode()
  {
    return Code;
  }

  public void SetCode(short A_0)
  {
    Code = A_0;
  }

  public bool GetIsExtended()
  {
    return IsExtended;
  }

  public void SetIsExtended(bool A_0)
  {
    IsExtended = A_0;
  }

  public uint GetOffset()
  {
    return Offset;
  }

  public void SetOffset(uint A_0)
  {
    Offset = A_0;
  }

  public short GetShift()
  {
    return Shift;
  }

  public void SetShift(short A_0)
  {
    Shift = A_0;
  }

  /// <summary>
  /// In the first word, bits 0-11 become Code and bit 12 becomes IsExtended; bits 13-15 are
  /// dropped. For example, 0x1ABC gives Code 0xABC with IsExtended true. The last word is shifted
  /// right by 4, so 0x0123 gives Shift 0x12 and Shift never exceeds 0x0FFF.
  /// </summary>
  protected override void Deserialize(BinaryReader A_0)
  {
    ushort a = A_0.ReadUInt16();
    Code = (short)(a & 0xfff);
    IsExtended = ((a >> 12 & 1) == 1);
    Offset = A_0.ReadUInt32();
    a = A_0.ReadUInt16();
    Shift = (short)(a >> 4);
  }

  /// <summary>
  /// Writes the reverse of Deserialize. It round-trips only when Code fits in 12 bits and Shift in
  /// 12 bits, because Code is not masked and the low 4 bits of the last word are written as zero.
  /// </summary>
  protected override void Serialize(BinaryWriter A_0)
  {
    int extendedBit = IsExtended ? 4096 : 0;
    ushort value = (ushort)(Code | extendedBit);
    A_0.Write(value);
    A_0.Write(Offset);
    A_0.Write((ushort)(Shift << 4));
  }
}

internal class ObjectListRecord : RecordBase
{
  public ObjectListRecord(long A_0) : base(A_0)
  {
    hlq(26L);
  }

  public ObjectListRecord()
  {
    hlq(26L);
  }

  internal ArrayList GetSlots()
  {
    return hll;
  }

  internal ArrayList GetEntries()
  {
    return hln;
  }

  protected override object ReadValue(BinaryReader A_0)
  {
    return BinaryHelper.hnd(A_0);
  }

  /// <summary>
  /// After the nested record has read itself, the stream is moved to the entry's start plus hlp().
  /// The next entry then begins at that fixed stride, however many bytes the record used.
  /// </summary>
  protected override object ReadObject(BinaryReader A_0)
  {
    long position = A_0.BaseStream.Position;
    NestedRecord record = new NestedRecord();
    record.__n5feceb66ffc86f38d952786c(A_0);
    A_0.BaseStream.Position = position + hlp();
    return record;
  }

  protected override void WriteValue(BinaryWriter A_0, object A_1)
  {
    BinaryHelper.hnc(A_0, (long)A_1);
  }

  /// <summary>
  /// Writes shorter than 22 bytes are padded with zeros up to 22. Longer writes are left as they
  /// are.
  /// </summary>
  protected override void WriteObject(BinaryWriter A_0, object A_1)
  {
    long position = A_0.BaseStream.Position;
    NestedRecord record = (NestedRecord)A_1;
    record.__n353767b239099863e13ca954(A_0);
    long written = A_0.BaseStream.Position - position;
    if (written < 22L)
    {
      A_0.Write(new byte[22L - written]);
    }
  }

  /// <summary>
  /// Performs a linear search of the slot list for the first value equal to A_0, then returns the
  /// entry at the same index. This relies on both lists staying parallel. It returns null when no
  /// slot matches or when that entry is not a NestedRecord.
  /// </summary>
  internal NestedRecord FindByOffset(long A_0)
  {
    int index = -1;
    for (int i = 0; i < hll.Count; i++)
    {
      if ((long)hll[i] == A_0)
      {
        index = i;
        break;
      }
    }
    if (index == -1)
    {
      return null;
    }
    return GetEntries()[index] as NestedRecord;
  }
}
