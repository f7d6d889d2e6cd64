/*
 * Reads a font file, or one face of a font collection, into a GlyphCodec, lists the faces a source
 * holds, and writes full or subset copies of a font. Every public operation opens a stream from a
 * FontSource2, wraps it in a TableDirectoryReader, and positions on one face's table directory,
 * usually through SelectFont. The Read helpers each seek one table and parse it into a field.
 * Those fields are shared state: ReadSegments, CreateCodec and WriteFont depend on tables read
 * earlier, and every operation overwrites them, so calls on one instance must not overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

internal partial class TrueTypeFontLoader
{
  internal FontHost Host;
  private static readonly string[] optionalTableNames;
  /// <summary>
  /// Maps each full font name found in a collection to the stream offset of its face.
  /// IndexCollectionNames fills it and SelectFont reads it. Entries are never cleared, so they stay
  /// across calls on the same instance.
  /// </summary>
  private readonly IDictionary offsetsByName;
  private ContainerBase characterMap;
  private HorizontalMetrics horizontalMetrics;
  private SegmentTable segmentTable;
  /// <summary>
  /// Set by SelectFont and copied into the codec by CreateCodec.
  /// </summary>
  private bool isCollection;
  private PostTable postTable;
  private HeadTable headTable;
  private Os2Table os2Table;
  private NameTable nameTable;
  /// <summary>
  /// The three streams below come from GlyphSubsetter during a subset write and are emitted by
  /// WriteFont in place of the source tables.
  /// </summary>
  private MemoryStream glyphDataStream;
  private MemoryStream indexStream;
  private MemoryStream tableDirectoryStream;
  /// <summary>
  /// fontCount and fontOffsets are filled by ReadCollectionHeader and hold one offset per face in
  /// the collection.
  /// </summary>
  private int fontCount;
  private uint[] fontOffsets;
  private MaxProfileTable maxProfile;
  /// <summary>
  /// Set only by LoadBytesNamed. GetFontStyle uses it as a fallback when the font's own data gives
  /// a regular style, and it stays set for later loads on this instance.
  /// </summary>
  private string requestedName;
  private TableDirectoryReader reader;
  internal Dictionary<char, int> GlyphIndexByChar;
  internal ByteReader2 DataReader;
  private SortedList tableOrder;

  public TrueTypeFontLoader() => this.offsetsByName = (IDictionary) CaseInsensitiveTableFactory.CreateCaseInsensitiveTable();

  public GlyphCodec Load(FontSource2 source, string fontName)
  {
    // The stream is opened here and disposed in the finally block, so it is closed on success and
    // when parsing throws. The exception still propagates to the caller.
    Stream inputStream1 = source.__n4e07408562bedb8b60ce05c1();
    GlyphCodec output1;
    try
    {
      GlyphCodec output2 = this.LoadFromStream(inputStream1, fontName);
      // Attaches the source to the codec so the write methods can reopen the font later through
      // codec.wgt().
      output2.wfm(source);
      output1 = output2;
    }
    finally
    {
      inputStream1?.Dispose();
    }
    return output1;
  }

  public GlyphCodec LoadFile(string path, string fontName) => this.Load((FontSource2) new FileFontSource(path), fontName);

  public GlyphCodec LoadBytes(byte[] data, string fontName) => this.Load((FontSource2) new ByteFontSource(data), fontName);

  public GlyphCodec LoadBytesNamed(byte[] data, string name, string fontName)
  {
    // This name remains on the instance after the call and also affects later loads.
    this.requestedName = name;
    return this.Load((FontSource2) new ByteFontSource(data), fontName);
  }

  private GlyphCodec LoadFromStream(Stream stream, string fontName)
  {
    this.reader = new TableDirectoryReader(stream);
    this.SelectFont(fontName);
    this.ReadMetrics();
    this.ReadNames();
    this.ReadOs2();
    this.ReadHorizontalMetrics();
    this.ReadHead();
    this.ReadSegments();
    this.ReadCharacterMap();
    this.ReadPost();
    return this.CreateCodec();
  }

  internal FontDescriptor[] ReadFontFaces(FontSource2 source)
  {
    try
    {
      if (!source.__nd4735e3a265e16eee03f5971())
        return new FontDescriptor[0];
      using (Stream inputStream = source.__n4e07408562bedb8b60ce05c1())
      {
        this.reader = new TableDirectoryReader(inputStream);
        // A collection yields one descriptor per face. A plain font yields exactly one, or none if
        // its table directory cannot be loaded.
        if (this.ReadCollectionHeader())
          return this.ReadCollectionDescriptors(source);
        if (!this.ReadTableDirectoryAt(0))
          return new FontDescriptor[0];
        return new FontDescriptor[] { this.CreateDescriptor(source, false) };
      }
    }
    catch (Exception)
    {
      return new FontDescriptor[0];
    }
  }

  private FontDescriptor CreateDescriptor(FontSource2 source, bool inCollection)
  {
    this.ReadMetrics();
    this.ReadNames();
    this.ReadOs2();
    // Records whether the face contains a particular table. CreateCodec tests for the same table.
    bool hasTable = this.reader.Tables().ContainsKey(PdfNamedAction.b("", 5));
    FontStyle style = this.GetFontStyle();
    string fullName = this.nameTable.ujt(NameString.FullFontName);
    string familyName = this.nameTable.ujt(NameString.FamilyName);
    // Both lookup tables use each name as its own key and value, so repeated names across
    // languages collapse to one entry.
    LookupTable fullNames = new LookupTable(false);
    foreach (string str in this.nameTable.uju(NameString.FullFontName))
      fullNames[(object) str] = (object) str;
    LookupTable familyNames = new LookupTable(false);
    foreach (string str in this.nameTable.uju(NameString.FamilyName))
      familyNames[(object) str] = (object) str;
    return new FontDescriptor(source, fullName, familyName, fullNames, familyNames, style, inCollection, hasTable);
  }

  private FontDescriptor[] ReadCollectionDescriptors(FontSource2 source)
  {
    if (this.fontCount > 0)
    {
      ArrayList arrayList = new ArrayList();
      for (int index = 0; index < this.fontCount; ++index)
      {
        // Each face is parsed by moving the shared stream to that face's offset and reloading the
        // directory before reading its tables.
        this.reader.BaseStream().Position = (long) this.fontOffsets[index];
        this.reader.EnsureLoaded();
        arrayList.Add((object) this.CreateDescriptor(source, true));
      }
      return (FontDescriptor[]) arrayList.ToArray(typeof (FontDescriptor));
    }
    return new FontDescriptor[0];
  }

  private void IndexCollectionNames()
  {
    // Throws unless ReadCollectionHeader has already recorded at least one face.
    if (this.fontCount <= 0)
      throw new InvalidOperationException(PdfNamedAction.b("", 5));
    for (int index = 0; index < this.fontCount; ++index)
    {
      this.reader.BaseStream().Position = (long) this.fontOffsets[index];
      this.reader.EnsureLoaded();
      this.reader.SeekTable(PdfNamedAction.b("", 5));
      this.ParseNameTable();
      // When two faces share a full name, the later face's offset overwrites the earlier one.
      foreach (string key in this.nameTable.uju(NameString.FullFontName))
        this.offsetsByName[(object) key] = (object) this.fontOffsets[index];
    }
  }

  internal void WriteTo(GlyphCodec codec, Stream output)
  {
    if (codec == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 9));
    using (Stream stream = codec.wgt().__n4e07408562bedb8b60ce05c1())
    {
      this.reader = new TableDirectoryReader(stream);
      this.SelectFont(codec.wfk());
      // Copies every table of the selected face through unchanged into a new container. The
      // container is built with the source header value uks.
      PdfObjectWriter writer = new PdfObjectWriter(this.reader.Header().uks);
      foreach (string name in this.reader.Tables().Keys)
        writer.aoll(name, this.reader.ReadTable(name));
      writer.aoll(output);
    }
  }

  internal void WriteSubsetWithFilter(
    GlyphCodec codec,
    CharacterSet usedCharacters,
    CharacterSet usedGlyphs,
    Stream output)
  {
    if (codec == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 14));
    if (usedGlyphs == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 14));
    if (output == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 14));
    using (Stream stream = codec.wgt().__n4e07408562bedb8b60ce05c1())
    {
      this.reader = new TableDirectoryReader(stream);
      this.SelectFont(codec.wfk());
      this.ReadMetrics();
      this.ReadHorizontalMetrics();
      this.ReadHead();
      this.ReadSegments();
      this.ReadCharacterMap();
      this.ReadMaxProfile();
      // The reads above must come first: the subsetter needs the parsed metrics in aokb, and
      // SerializeGlyphs needs segmentTable.
      GlyphSubsetter subsetter = new GlyphSubsetter(this.reader.Reader(), this.aokb.ahaf());
      // The count is cast to ushort, so counts above 65535 wrap.
      ushort glyphCount = (ushort) subsetter.SerializeGlyphs(this.GetTable(PdfNamedAction.b("", 14)), this.GetTable(PdfNamedAction.b("", 14)), this.segmentTable, usedGlyphs);
      // The subsetter must produce exactly as many glyphs as usedGlyphs reports, otherwise nothing
      // is written.
      if ((int) glyphCount != (int) usedGlyphs.alca())
        throw new InvalidOperationException(PdfNamedAction.b("", 14));
      this.tableDirectoryStream = subsetter.TableDirectoryStream();
      this.glyphDataStream = subsetter.GlyphDataStream();
      this.indexStream = subsetter.IndexStream();
      // The new glyph count is stored in the parsed tables so their rebuilt bytes in WriteFont
      // match the subset.
      this.headTable.aspr = glyphCount;
      this.horizontalMetrics.aksl = glyphCount;
      // Unlike WriteSubset, this variant also trims the character map and the max profile table to
      // the used characters and glyphs before writing.
      this.characterMap.ukn(usedCharacters);
      this.maxProfile.who(usedGlyphs);
      this.WriteFont(output);
    }
  }

  internal void WriteSubset(
    GlyphCodec codec,
    CharacterSet usedGlyphs,
    Stream output)
  {
    if (codec == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 11));
    if (output == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 11));
    using (Stream stream = codec.wgt().__n4e07408562bedb8b60ce05c1())
    {
      this.reader = new TableDirectoryReader(stream);
      this.SelectFont(codec.wfk());
      this.ReadMetrics();
      this.ReadHorizontalMetrics();
      this.ReadHead();
      this.ReadSegments();
      this.ReadCharacterMap();
      this.ReadMaxProfile();
      GlyphSubsetter subsetter = new GlyphSubsetter(this.reader.Reader(), this.aokb.ahaf());
      // WriteFont still writes characterMap and maxProfile. Here they are written as parsed,
      // without being narrowed to the subset.
      ushort num = (ushort) subsetter.SerializeGlyphs(this.GetTable(PdfNamedAction.b("", 11)), this.GetTable(PdfNamedAction.b("", 11)), this.segmentTable, usedGlyphs);
      this.tableDirectoryStream = subsetter.TableDirectoryStream();
      this.glyphDataStream = subsetter.GlyphDataStream();
      this.indexStream = subsetter.IndexStream();
      this.headTable.aspr = num;
      this.horizontalMetrics.aksl = num;
      this.WriteFont(output);
    }
  }

  internal void WriteEmbeddedSubset(
    GlyphCodec codec,
    CharacterSet usedGlyphs,
    Stream output,
    bool rawOnly)
  {
    if (codec == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 3));
    if (usedGlyphs == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 3));
    if (output == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 3));
    using (Stream stream = codec.wgt().__n4e07408562bedb8b60ce05c1())
    {
      this.reader = new TableDirectoryReader(stream);
      this.SelectFont(codec.wfk());
      this.reader.SeekTable(PdfNamedAction.b("", 3));
      // Parses a single table from the reader's current position and narrows it to the used
      // glyphs.
      PdfObjectBase table = PdfObjectBase.Parse(this.reader.Reader());
      table.LoadItems(usedGlyphs);
      // With rawOnly the narrowed table is written alone. Otherwise it is wrapped in a new
      // container with any of optionalTableNames the source contains.
      if (!rawOnly)
      {
        PdfObjectWriter writer = new PdfObjectWriter(this.reader.Header().uks);
        writer.aoll(PdfNamedAction.b("", 3), table.ToBytes());
        foreach (string str in TrueTypeFontLoader.optionalTableNames)
        {
          if (this.reader.Tables().ContainsKey(str))
            writer.aoll(str, this.reader.ReadTable(str));
        }
        writer.aoll(output);
      }
      else
        table.SerializeToStream(output);
    }
  }

  internal Hashtable MapCharacters(GlyphCodec codec, CharacterSet characters, int count)
  {
    if (codec == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 19));
    if (characters == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 19));
    using (Stream stream = codec.wgt().__n4e07408562bedb8b60ce05c1())
    {
      this.reader = new TableDirectoryReader(stream);
      this.SelectFont(codec.wfk());
      this.ReadMetrics();
      // Only the metrics table is read before CollectGlyphs, so this path needs no segment, head
      // or character map parsing. count is passed through unchanged.
      return new GlyphSubsetter(this.reader.Reader(), this.aokb.ahaf()).CollectGlyphs(this.GetTable(PdfNamedAction.b("", 19)), this.GetTable(PdfNamedAction.b("", 19)), characters, count);
    }
  }

  private void ReadMaxProfile()
  {
    this.reader.SeekTable(PdfNamedAction.b("", 19));
    this.maxProfile = new MaxProfileTable(this.reader.Reader());
  }

  private void SelectFont(string fontName)
  {
    // For a plain font the directory at offset 0 is used and fontName is ignored.
    this.isCollection = false;
    if (!this.ReadCollectionHeader())
    {
      if (!this.ReadTableDirectoryAt(0))
        throw new InvalidOperationException(PdfNamedAction.b("", 11));
      return;
    }
    this.isCollection = true;
    this.IndexCollectionNames();
    // fontName must match a full name indexed by IndexCollectionNames, because the looked-up value
    // is unboxed straight to uint. The offset is then narrowed to int.
    if (!this.ReadTableDirectoryAt((int) (uint) this.offsetsByName[(object) fontName]))
      throw new InvalidOperationException(PdfNamedAction.b("", 11));
  }

  private bool ReadTableDirectoryAt(int offset)
  {
    // Positions the underlying stream first, because LoadTables reads the directory from the
    // current position.
    this.reader.BaseStream().Position = (long) offset;
    return this.reader.LoadTables();
  }

  private void ReadMetrics()
  {
    this.reader.SeekTable(PdfNamedAction.b("", 2));
    this.aokb = PdfPageWriter.ahaf(this.reader.Reader());
  }

  private void ReadHorizontalMetrics()
  {
    this.reader.SeekTable(PdfNamedAction.b("", 4));
    this.horizontalMetrics = new HorizontalMetrics(this.reader.Reader());
  }

  private void ReadHead()
  {
    this.reader.SeekTable(PdfNamedAction.b("", 10));
    this.headTable = new HeadTable(this.reader.Reader());
  }

  private void ReadNames()
  {
    this.reader.SeekTable(PdfNamedAction.b("", 16));
    this.ParseNameTable();
  }

  private void ReadOs2()
  {
    this.reader.SeekTable(PdfNamedAction.b("", 18));
    this.os2Table = new Os2Table(this.reader.Reader());
  }

  private void ReadSegments()
  {
    // Both checks enforce the call order, since the segment table is sized from
    // horizontalMetrics.aksl and headTable.aspr.
    if (this.headTable == null)
      throw new InvalidOperationException(PdfNamedAction.b("", 9));
    if (this.horizontalMetrics == null)
      throw new InvalidOperationException(PdfNamedAction.b("", 9));
    this.reader.SeekTable(PdfNamedAction.b("", 9));
    this.segmentTable = new SegmentTable(this.reader.Reader(), this.horizontalMetrics.aksl, this.headTable.aspr);
  }

  private void ReadCharacterMap()
  {
    this.reader.SeekTable(PdfNamedAction.b("", 0));
    this.characterMap = ContainerBase.ukn(this.reader.Reader());
  }

  private void ReadPost()
  {
    // The table is optional. When it is absent, a default PostTable is used so CreateCodec can
    // still call aiqy().
    if (this.reader.Tables().ContainsKey(PdfNamedAction.b("", 1)))
    {
      this.reader.SeekTable(PdfNamedAction.b("", 1));
      this.postTable = PostTable.aiqy(this.reader.Reader());
    }
    else
      this.postTable = new PostTable();
  }

  private GlyphCodec CreateCodec()
  {
    GlyphCodec input = new GlyphCodec();
    input.wfv(this.isCollection);
    if (this.reader.Tables().ContainsKey(PdfNamedAction.b("", 5)))
      input.wfy(true);
    input.wfw((int) this.aokb.agzz);
    input.wgm((int) this.aokb.ahac);
    input.wgo((int) this.aokb.ahae);
    input.wgq((int) this.aokb.ahab);
    input.wfk((int) this.aokb.ahad);
    input.wfm(this.os2Table);
    input.wfm(this.nameTable);
    // Three exclusive cases choose which OS/2 fields feed wfy, wfl and wfu: the wgk() flag of the
    // codec, the OS/2 wje() flag, or the fallback below.
    if (input.wgk())
    {
      input.wfy((int) this.os2Table.wip);
      input.wfl((int) this.os2Table.wiq);
      input.wfu(this.os2Table.wip + this.os2Table.wiq);
    }
    else if (this.os2Table.wje())
    {
      input.wfy((int) this.os2Table.why);
      input.wfl(-this.os2Table.whz);
      input.wfu(this.os2Table.why - this.os2Table.whz + this.os2Table.wia);
    }
    else
    {
      input.wfy((int) this.os2Table.wip);
      input.wfl((int) this.os2Table.wiq);
      // The extra gap only adds space the horizontal metrics need beyond the OS/2 sum. For
      // example, wip 800, wiq 200, aksc 900, aksg -100 give 1000 - 1000 = 0, so aksh 50 adds 50
      // and wfu becomes 1050. Negative results clamp to 0.
      int num1 = Math.Max(0, this.horizontalMetrics.aksh - (this.os2Table.wip + this.os2Table.wiq - (this.horizontalMetrics.aksc - this.horizontalMetrics.aksg)));
      input.wfu(this.os2Table.wip + this.os2Table.wiq + num1);
    }
    if (this.os2Table.wjd())
    {
      // num2 is how far wfx() + wfz() exceeds agzz. It is split into two halves, with the odd unit
      // going to num4: 201 becomes 100 and 101. A negative num2 is split the same way.
      int num2 = input.wfx() + input.wfz() - this.aokb.agzz;
      int num3 = num2 / 2;
      int num4 = num2 - num3;
      // The gap is 30% of wfx() + wfz() minus the excess, clamped at 0. For example, 900 + 300
      // gives 360, and an excess of 200 leaves 160.
      int num5 = (int) (0.3 * (double) (input.wfx() + input.wfz()));
      input.wgb(num2);
      num5 -= num2;
      int gap = num5 > 0 ? num5 : 0;
      input.wfy(input.wfx() + num3);
      input.wfl(input.wfz() + num4);
      input.wfu(input.wfx() + input.wfz() + gap);
    }
    // Converts the aksf/akse ratio into degrees with the sign flipped. For example, aksf 1 and
    // akse 5 give atan2 of about 11.31 degrees, so the value is -11.31.
    input.wfm((float) (-Math.Atan2((double) this.horizontalMetrics.aksf, (double) this.horizontalMetrics.akse) * 180.0 / Math.PI));
    input.wfo((int) this.os2Table.wiu);
    input.wgk((int) this.os2Table.wit);
    input.wfz((int) this.os2Table.wiy);
    input.wfv((int) this.os2Table.wix);
    input.wgg((int) this.os2Table.wjc);
    input.wgh((int) this.os2Table.wjb);
    input.wfm(this.GetFontStyle());
    input.wft((int) this.os2Table.whw);
    input.wgg(this.os2Table.wjd());
    // The flag is set if either the character map or the OS/2 table reports it.
    input.wfm(this.characterMap.__ne7f6c011776e8db7cd330b54() | this.os2Table.wjf());
    input.wfm(this.characterMap.ukn(this.segmentTable, input.wgu(), this.GlyphIndexByChar));
    input.wfm(this.characterMap);
    // True only when the value-4 bit of whu is set and the value-8 bit is clear.
    input.wft((this.os2Table.whu & 4) != 0 && (this.os2Table.whu & 8) == 0);
    input.wfm(this.postTable.aiqy());
    return input;
  }

  private FontStyle GetFontStyle()
  {
    // The base style comes from the OS/2 table when wht is non-zero, otherwise from the metrics
    // object aokb.
    FontStyle fontStyle = this.os2Table.wht != (short) 0 ? this.os2Table.wjg() : this.aokb.ahag();
    string str = this.nameTable.ujs(NameString.SubFamilyName);
    if (StringUtil.aaxl(str, PdfNamedAction.b("", 15), true))
      fontStyle |= FontStyle.Bold;
    if (StringUtil.aaxl(str, PdfNamedAction.b("", 15), true))
      fontStyle |= FontStyle.Italic;
    // The requested name is checked only when neither the tables nor the subfamily string gave
    // bold or italic.
    if (fontStyle == FontStyle.Regular)
    {
      if (StringUtil.aaxl(this.requestedName, PdfNamedAction.b("", 15), true))
        fontStyle |= FontStyle.Bold;
      if (StringUtil.aaxl(this.requestedName, PdfNamedAction.b("", 15), true))
        fontStyle |= FontStyle.Italic;
    }
    return fontStyle;
  }

  private TableEntry GetTable(string name)
  {
    // Fails with a message naming the table when it is absent or not a TableEntry.
    if (this.reader.Tables()[(object) name] is TableEntry entry)
      return entry;
    throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 6), (object) name));
  }

  private bool ReadCollectionHeader()
  {
    this.reader.Reader().aazu().Position = 0L;
    // The first four characters must match a fixed tag, otherwise the source is treated as a
    // single font.
    if (new string(this.reader.Reader().aazw(4)) != PdfNamedAction.b("", 18))
      return false;
    int version = this.reader.Reader().aazv();
    // Only versions 65536 and 131072 are accepted. Any other value also means the source is not a
    // collection.
    if (version != 65536 && version != 131072)
      return false;
    this.fontCount = this.reader.Reader().aazv();
    Stream data = this.reader.Reader().aazu();
    // Rejects a negative count, or a count whose 4-byte offsets would run past the stream end. The
    // product is computed in long so a huge count cannot overflow.
    if (this.fontCount < 0 || (long) this.fontCount * 4L > data.Length - data.Position)
      throw new InvalidDataException();
    this.fontOffsets = new uint[this.fontCount];
    for (int index = 0; index < this.fontCount; ++index)
      this.fontOffsets[index] = this.reader.Reader().aazx();
    // Version 131072 has three more 32-bit fields after the offsets, which are read and discarded.
    if (version == 131072)
    {
      this.reader.Reader().aazx();
      this.reader.Reader().aazx();
      this.reader.Reader().aazx();
    }
    return true;
  }

  private void ParseNameTable()
  {
    // Record string offsets are relative to the start of this table, so its position is saved
    // before any header field is read.
    long position = this.reader.Reader().aazu().Position;
    // Only a leading format value of 0 is accepted.
    if (this.reader.Reader().aazz() != (ushort) 0)
      throw new InvalidOperationException(PdfNamedAction.b("", 7));
    int count = (int) this.reader.Reader().aazz();
    int stringOffset = (int) this.reader.Reader().aazz();
    this.nameTable = new NameTable();
    for (int index = 0; index < count; ++index)
    {
      int platformId = (int) this.reader.Reader().aazz();
      int encodingId = (int) this.reader.Reader().aazz();
      int languageId = (int) this.reader.Reader().aazz();
      int nameId = (int) this.reader.Reader().aazz();
      int length = (int) this.reader.Reader().aazz();
      int offset = (int) this.reader.Reader().aazz();
      Encoding encoding = (Encoding) null;
      switch (platformId)
      {
        // The platform ID, and for some platforms the encoding ID, choose how the string bytes are
        // decoded.
        case 0:
          encoding = Encoding.BigEndianUnicode;
          break;
        case 1:
          // Platform 1 encodings 0, 1, 2, 3 and 25 are all decoded with code page 1252.
          if (encodingId == 0 || encodingId == 1 || encodingId == 2 || encodingId == 3 || encodingId == 25)
            encoding = Encoding.GetEncoding(1252);
          break;
        case 2:
        {
          string name = PdfNamedAction.b("", 7);
          switch (encodingId)
          {
            case 0:
              name = PdfNamedAction.b("", 7);
              break;
            case 1:
              name = PdfNamedAction.b("", 7);
              break;
            case 2:
              name = PdfNamedAction.b("", 7);
              break;
          }
          encoding = Encoding.GetEncoding(name);
          break;
        }
        case 3:
          if (encodingId == 0 || encodingId == 1 || encodingId == 10)
            encoding = Encoding.BigEndianUnicode;
          break;
      }
      // Records whose platform/encoding pair matched no case are skipped, and the stream is
      // already at the next record.
      if (encoding == null)
        continue;
      // Jumps to the string data and then restores the position, so the next six-field record is
      // read from the right place.
      int current = (int) this.reader.Reader().aazu().Position;
      this.reader.Reader().aazu().Position = position + (long) stringOffset + (long) offset;
      byte[] bytes = this.reader.Reader().abaa(length);
      // The raw nameId is cast to NameString, so IDs without a named member are stored too.
      this.nameTable.ujr((NameString) nameId, languageId, encoding.GetString(bytes));
      this.reader.Reader().aazu().Position = (long) current;
    }
  }

  private void WriteFont(Stream output)
  {
    // The call sequence fixes the order in which tables reach the writer. CopyTable passes source
    // tables through and skips absent ones, while WriteTable always adds rebuilt bytes.
    PdfObjectWriter writer = new PdfObjectWriter(this.reader.Header().uks);
    this.CopyTable(writer, PdfNamedAction.b("", 19));
    this.WriteTable(writer, PdfNamedAction.b("", 19), this.horizontalMetrics.llk());
    this.WriteTable(writer, PdfNamedAction.b("", 19), this.headTable.llk());
    this.WriteTable(writer, PdfNamedAction.b("", 19), this.indexStream.ToArray());
    this.CopyTable(writer, PdfNamedAction.b("", 19));
    this.CopyTable(writer, PdfNamedAction.b("", 19));
    this.CopyTable(writer, PdfNamedAction.b("", 19));
    this.WriteTable(writer, PdfNamedAction.b("", 19), this.tableDirectoryStream.ToArray());
    this.WriteTable(writer, PdfNamedAction.b("", 19), this.glyphDataStream.ToArray());
    this.WriteTable(writer, PdfNamedAction.b("", 19), this.characterMap.llk());
    this.CopyTable(writer, PdfNamedAction.b("", 19));
    this.CopyTable(writer, PdfNamedAction.b("", 19));
    this.WriteTable(writer, PdfNamedAction.b("", 19), this.maxProfile.llk());
    writer.aoll(output);
  }

  private void CopyTable(PdfObjectWriter writer, string name)
  {
    if (!this.reader.Tables().ContainsKey(name))
      return;
    writer.aoll(name, this.reader.ReadTable(name));
  }

  private void WriteTable(PdfObjectWriter writer, string name, byte[] data) => writer.aoll(name, data);

  static TrueTypeFontLoader()
  {
    // WriteEmbeddedSubset copies whichever of these eight table names the source font contains.
    TrueTypeFontLoader.optionalTableNames = new string[]
    {
      PdfNamedAction.b("", 3),
      PdfNamedAction.b("", 3),
      PdfNamedAction.b("", 3),
      PdfNamedAction.b("", 3),
      PdfNamedAction.b("", 3),
      PdfNamedAction.b("", 3),
      PdfNamedAction.b("", 3),
      PdfNamedAction.b("", 3)
    };
  }
}
