/*
 * Holds the fields of a font's "head" table: revision, flags, units per em, creation and
 * modification dates, bounding box, style bits and format codes. One constructor fills defaults
 * for a table built in memory, and the other hands its arguments to the base for a table that
 * Read2 will later fill from a stream. Read2 and GetTableData read and write the fields in the
 * same fixed order. GetTableData serialises the fields itself only for a complete table whose
 * revision is 1.0, and otherwise defers to the base.
 */
using System;

internal class HeadTable : FontTable3 {
  public const string TableTag = "head";
  public const string TableIdentifier = "head";
  private float fontRevision;
  private HeadTable.FontFlagsEnum fontFlags;
  private float fontRevisionFraction;
  private uint checksumAdjustment;
  private uint magicNumber;
  private uint unitsPerEm;
  private DateTime created;
  private DateTime modified;
  private short xMin;
  private short yMin;
  private short xMax;
  private short yMax;
  private HeadTable.MacStyleEnum macStyle;
  private ushort lowestRecPpem;
  private short fontDirectionHint;
  private short indexToLocFormat;
  private short glyphDataFormat;

  public HeadTable(FontFile A_0)
    : base(A_0) {
    // These defaults apply only to a table built in memory. The dates take the local current time
    // at construction.
    this.fontRevision = 1.0f;
    this.fontFlags = default(HeadTable.FontFlagsEnum);
    this.fontRevisionFraction = 0.0f;
    this.checksumAdjustment = 0U;
    this.magicNumber = 1594834165U;
    this.unitsPerEm = 2048U;
    this.created = DateTime.Now;
    this.modified = DateTime.Now;
    this.xMin = (short) 0;
    this.yMin = (short) 0;
    this.xMax = (short) 0;
    this.yMax = (short) 0;
    this.macStyle = default(HeadTable.MacStyleEnum);
    this.lowestRecPpem = (ushort) 0;
    this.fontDirectionHint = (short) 0;
    this.indexToLocFormat = (short) 1;
    this.glyphDataFormat = (short) 0;
  }

  /// <summary>
  /// This constructor sets no fields, so they keep the language zero values (revision 0.0, default
  /// dates) until Read2 runs. Without Read2, GetTableData would therefore take the base path.
  /// </summary>
  public HeadTable(ChainLink A_0, uint A_1, uint A_2, uint A_3)
    : base(A_0, A_1, A_2, A_3) {
  }

  public float FontRevision() {
    return this.fontRevision;
  }

  public HeadTable.FontFlagsEnum FontFlags() {
    return this.fontFlags;
  }

  public float FontRevisionFraction() {
    return this.fontRevisionFraction;
  }

  public uint ChecksumAdjustment() {
    return this.checksumAdjustment;
  }

  public uint MagicNumber() {
    return this.magicNumber;
  }

  public uint UnitsPerEm() {
    return this.unitsPerEm;
  }

  /// <summary>
  /// GetTableData writes this value in 16 bits and also copies it into xMax and yMax as signed
  /// shorts. Only values up to 32767 are therefore written unchanged; 40000, for example, becomes
  /// -25536 in the box.
  /// </summary>
  public void SetUnitsPerEm(uint A_0) {
    this.unitsPerEm = A_0;
  }

  public DateTime Created() {
    return this.created;
  }

  public DateTime Modified() {
    return this.modified;
  }

  public short XMin() {
    return this.xMin;
  }

  public short YMin() {
    return this.yMin;
  }

  public short XMax() {
    return this.xMax;
  }

  public short YMax() {
    return this.yMax;
  }

  public HeadTable.MacStyleEnum MacStyle() {
    return this.macStyle;
  }

  public ushort LowestRecPpem() {
    return this.lowestRecPpem;
  }

  public short FontDirectionHint() {
    return this.fontDirectionHint;
  }

  public short IndexToLocFormat() {
    return this.indexToLocFormat;
  }

  public void SetIndexToLocFormat(short A_0) {
    this.indexToLocFormat = A_0;
  }

  public short GlyphDataFormat() {
    return this.glyphDataFormat;
  }

  /// <summary>
  /// The reader is moved to the position returned by Length() before any field is read. The read
  /// order must match the write order in GetTableData, so a change to one needs the same change to
  /// the other.
  /// </summary>
  internal override void Read2(BigEndianReader A_0) {
    A_0.Seek((long) this.Length());
    this.fontRevision = A_0.ReadFixed();
    this.fontRevisionFraction = A_0.ReadFixed();
    this.checksumAdjustment = A_0.ReadUInt32();
    this.magicNumber = A_0.ReadUInt32();
    this.fontFlags = (HeadTable.FontFlagsEnum) A_0.ReadUInt16();
    // The field is stored as 16 bits and widened to uint here.
    this.unitsPerEm = (uint) A_0.ReadUInt16();
    this.created = A_0.ReadDateTolerant(true);
    this.modified = A_0.ReadDateTolerant(true);
    this.xMin = A_0.ReadShort();
    this.yMin = A_0.ReadShort();
    this.xMax = A_0.ReadShort();
    this.yMax = A_0.ReadShort();
    this.macStyle = (HeadTable.MacStyleEnum) A_0.ReadUInt16();
    this.lowestRecPpem = A_0.ReadUInt16();
    this.fontDirectionHint = A_0.ReadInt16();
    this.indexToLocFormat = A_0.ReadInt16();
    this.glyphDataFormat = A_0.ReadInt16();
    // The base class reads only after all head fields are consumed.
    base.Read2(A_0);
  }

  /// <summary>
  /// The exact comparison with 1.0 means a table read with any other revision is emitted through
  /// the base class instead of being rebuilt.
  /// </summary>
  internal override void GetTableData(out byte[] A_0, out uint A_1, out uint A_2) {
    if ((double) this.fontRevision == 1.0 && this.IsComplete()) {
      using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream()) {
        using (BigEndianWriter2 writer = new BigEndianWriter2((System.IO.Stream) memoryStream, true)) {
          // Before writing, the bounding box is replaced by a square from (0,0) to (unitsPerEm,
          // unitsPerEm), such as (0,0)-(2048,2048) with the default units, and lowestRecPpem is
          // set to 6. Because these assignments change the fields themselves, the getters
          // afterwards return the new values.
          this.xMin = (short) 0;
          this.yMin = (short) 0;
          this.xMax = (short) this.unitsPerEm;
          this.yMax = (short) this.unitsPerEm;
          this.lowestRecPpem = (ushort) 6;
          writer.WriteFixed(this.fontRevision);
          writer.WriteFixed(this.fontRevisionFraction);
          writer.WriteUInt32(this.checksumAdjustment);
          writer.WriteUInt32(this.magicNumber);
          writer.WriteUInt16((ushort) this.fontFlags);
          writer.WriteUInt16((ushort) this.unitsPerEm);
          writer.WriteMacDate(this.created);
          writer.WriteMacDate(this.modified);
          writer.WriteInt16Value(this.xMin);
          writer.WriteInt16Value(this.yMin);
          writer.WriteInt16Value(this.xMax);
          writer.WriteInt16Value(this.yMax);
          writer.WriteUInt16((ushort) this.macStyle);
          writer.WriteUInt16(this.lowestRecPpem);
          writer.WriteInt16(this.fontDirectionHint);
          writer.WriteInt16(this.indexToLocFormat);
          writer.WriteInt16(this.glyphDataFormat);
          // WriteTable produces the three out values from the writer and the stream while both are
          // still open.
          this.WriteTable(writer, memoryStream, out A_0, out A_1, out A_2);
        }
      }
    }
    else {
      base.GetTableData(out A_0, out A_1, out A_2);
    }
  }

  /// <summary>
  /// Members combine bitwise. The values 512 and 1024 have no named member but can still appear
  /// after the cast in Read2.
  /// </summary>
  [Flags]
  public enum FontFlagsEnum {
    Baseline = 1,
    LeftSideBearingPoint = 2,
    InstructionsDependOnPointSize = 4,
    ForcePpemToIntegerValues = 8,
    InstructionsMayAlterAdvanceWidth = 16, // 0x00000010
    FontMayRequireLayoutForCorrectLinguisticRendering = 32, // 0x00000020
    FontContainsMetamorphosisEffects = 64, // 0x00000040
    FontContainsStrongRightToLeftGlyphs = 128, // 0x00000080
    FontContainsIndicRotationGlyphs = 256, // 0x00000100
    LosslesslyCompressedFontData = 2048, // 0x00000800
    FontConvertedIsLossy = 4096, // 0x00001000
    FontOptimizedForClearType = 8192, // 0x00002000
  }

  /// <summary>
  /// Style bits combine bitwise and are stored as 16 bits.
  /// </summary>
  [Flags]
  public enum MacStyleEnum {
    Bold = 1,
    Italic = 2,
    Underline = 4,
    Outline = 8,
    Shadow = 16, // 0x00000010
    Condensed = 32, // 0x00000020
    Extended = 64, // 0x00000040
  }
}
