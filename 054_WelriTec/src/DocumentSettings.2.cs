/*
 * Holds one document-wide settings record: the stream constructor decodes it field by field from a
 * given offset, and WriteToStream encodes the same fields back in the same order before letting
 * each sub-table write itself. Many small values are packed into shared 16-bit words, and the
 * properties expose slices of those words or of the flags decoded from them. The sub-tables (view,
 * fonts, paragraphs, styles, lists, sections, bookmarks) are created lazily with this record as
 * owner, and the record length decides which of them are read. Protection lives both in
 * section-table codes and in three restriction flags, which ProtectionType, ApplyRestriction and
 * SetProtection keep in step.
 */
using System;
using System.IO;
using WelriTec;

internal class DocumentSettings : RecordBase3
{
  internal const int MaxRecordSize = 15;

  /// <summary>
  /// Key mixed into the password hash.
  /// </summary>
  const ushort PasswordHashKey = 0xCE4B;

  #region Var
  /// <summary>
  /// Low and high nibbles of packedLayoutWord (bits 2–5 and 6–9); WriteToStream merges them back
  /// into that word.
  /// </summary>
  private byte layoutFlagsLow;
  private byte layoutFlagsHigh = 2;
  private byte revision = 0x3;
  /// <summary>
  /// Upper bits of packedViewWord, above the two line-spacing bits.
  /// </summary>
  private int viewType = 1;
  private byte lineSpacingRule;
  /// <summary>
  /// Upper 14 bits of the second record word, above the two textDirection bits.
  /// </summary>
  private int zoomLevel = 1;
  private byte textDirection;

  /// <summary>
  /// These mirror the first record word: bit 0 locked, bits 1 and 2 single flags, bits 3–4, bits
  /// 5–6 compatibility, bit 7, then bits 8–15.
  /// </summary>
  private bool isLocked;
  private bool flagBit1 = true;
  private bool flagBit2;
  private int flagBits3To4;
  private byte compatibility = 0x1;
  private int flagBit7;
  private int flagBits8To15;

  /// <summary>
  /// Bits 6 and 7 carry the spelling state; the other bits pass through unchanged.
  /// </summary>
  private byte proofFlags = 49;
  /// <summary>
  /// Bit 3 is ShowMarkup, bit 4 ShowFieldCodes and bit 7 hasProtectedRanges; the default 0x8 means
  /// markup shown.
  /// </summary>
  private byte recordFlags = 0x8;

  /// <summary>
  /// The sixteen flags below are bits 0–15 of the third record word, in order; bits 4, 9 and 14 are
  /// the comment, form-field and revision restrictions.
  /// </summary>
  private bool checkBit0;
  private bool checkBit1 = true;
  private bool checkBit2 = true;
  private bool checkBit3;
  private bool commentsRestricted;
  private bool isHidden;
  private bool checkBit6;
  private bool checkBit7 = true;
  private bool checkBit8;
  private bool formFieldsRestricted;
  private bool checkBit10;
  private bool checkBit11 = true;
  private bool checkBit12 = true;
  private bool checkBit13;
  private bool revisionsRestricted;
  private bool checkBit15;

  private bool isEnabled;
  private bool isWriteProtected;
  private bool isReadOnlyRecommended;

  private ushort defaultTabStop = 0x2D0;
  private int codePage = 1251;
  private int dotsPerInch = 360;
  private int zoom;
  private int extraWord;
  private int zoomPercent;

  /// <summary>
  /// Packed date codes as read, kept even when the constructor replaces the decoded dates with the
  /// current time.
  /// </summary>
  private uint createdCode;
  private uint savedCode;
  private uint printedCode;

  /// <summary>
  /// These values are read and written back unchanged; nothing else in the class interprets them.
  /// </summary>
  private int storedShort1;
  private int editingMinutes;
  private int storedInt1;
  private int storedInt2;
  private int storedShort2;
  private int storedInt3;

  private ushort packedViewWord = 0x4;
  private ushort packedLayoutWord = 0x1003;

  private int storedInt4;
  private int storedInt5;
  private int storedInt6;
  private int storedShort3;
  private int storedInt7;
  private int storedInt8;
  private uint passwordHash;

  /// <summary>
  /// Bits 0–2 break type, bits 3–11 index, bits 12–13 layout, bit 15 locked. The default 0x0321
  /// gives break type 1, index (0x320 &gt;&gt; 3) = 100, layout 0, not locked.
  /// </summary>
  private ushort sectionWord = 0x0321;
  private bool hasHeaderFooter = true;
  private bool hasProtectedRanges;

  /// <summary>
  /// Bytes that follow the known part of the record.
  /// </summary>
  internal byte[] rawPayload;

  /// <summary>
  /// MinValue in lastPrinted and totalEditingTime means "not set"; WriteToStream checks for it
  /// before encoding either value.
  /// </summary>
  private DateTime created = DateTime.Now;
  private DateTime lastSaved = DateTime.Now;
  private DateTime lastPrinted = DateTime.MinValue;
  private TimeSpan totalEditingTime = TimeSpan.MinValue;

  private ViewStore viewSettings;
  private FontTableStore fontTable;
  private ParagraphStore paragraphTable;
  private StyleSheetStore styleSheet;
  private ListStore listTable;
  private SectionStore sectionTable;
  private BookmarkStore bookmarkTable;

  private WelriTec.ProofState spellingState;
  #endregion

  /// <summary>
  /// Each table accessor creates its store on first use with this record as owner. Because
  /// WriteToStream goes through these accessors, every table is written even if the record was too
  /// short for it to be read.
  /// </summary>
  internal FontTableStore FontTable
  {
    get
    {
      if (fontTable == null)
      {
        fontTable = new FontTableStore(this);
      }
      return fontTable;
    }
  }

  internal ParagraphStore ParagraphTable
  {
    get
    {
      if (paragraphTable == null)
      {
        paragraphTable = new ParagraphStore(this);
      }
      return paragraphTable;
    }
  }

  internal StyleSheetStore StyleSheet
  {
    get
    {
      if (styleSheet == null)
      {
        styleSheet = new StyleSheetStore(this);
      }
      return styleSheet;
    }
  }

  internal ListStore ListTable
  {
    get
    {
      if (listTable == null)
      {
        listTable = new ListStore(this);
      }
      return listTable;
    }
  }

  internal SectionStore SectionTable
  {
    get
    {
      if (sectionTable == null)
      {
        sectionTable = new SectionStore(this);
      }
      return sectionTable;
    }
  }

  internal BookmarkStore BookmarkTable
  {
    get
    {
      if (bookmarkTable == null)
      {
        bookmarkTable = new BookmarkStore(this);
      }
      return bookmarkTable;
    }
  }

  internal ViewStore ViewSettings
  {
    get
    {
      if (viewSettings == null)
      {
        viewSettings = new ViewStore(this);
      }
      return viewSettings;
    }
  }

  /// <summary>
  /// The setter writes only while the table's current value is in 0–4; otherwise the assignment is
  /// silently dropped.
  /// </summary>
  internal byte ParagraphLevel
  {
    get
    {
      return (byte)ParagraphTable.zni();
    }
    set
    {
      if (ParagraphTable.zni() >= 5
        || ParagraphTable.zni() < 0)
      {
        return;
      }
      ParagraphTable.znl((ushort)value);
    }
  }

  internal byte ParagraphAlignment
  {
    get
    {
      return (byte)ParagraphTable.znv();
    }
    set
    {
      if (ParagraphTable.znv() >= 5
        || ParagraphTable.znv() < 0)
      {
        return;
      }
      ParagraphTable.zna((ushort)value);
    }
  }

  internal byte Revision
  {
    get { return revision; }
    set { revision = value; }
  }

  internal int ViewType
  {
    get { return viewType; }
    set { viewType = value; }
  }

  /// <summary>
  /// The setter stores the value only while the current field is in 0–2; otherwise it silently
  /// returns.
  /// </summary>
  internal byte LineSpacingRule
  {
    get { return lineSpacingRule; }
    set
    {
      if (lineSpacingRule >= 3
        || lineSpacingRule < 0)
      {
        return;
      }
      lineSpacingRule = value;
    }
  }

  internal WelriTec.ProofState SpellingState
  {
    get { return spellingState; }
    set { spellingState = value; }
  }

  internal int ZoomLevel
  {
    get { return zoomLevel; }
    set { zoomLevel = value; }
  }

  /// <summary>
  /// Only 0–2 are accepted because the value occupies two bits of the second record word; other
  /// values are ignored.
  /// </summary>
  internal byte TextDirection
  {
    get { return textDirection; }
    set
    {
      if (value < 0 || value >= 3)
      {
        return;
      }
      textDirection = value;
    }
  }

  /// <summary>
  /// Only 0–2 are stored, fitting bits 5–6 of the first record word; other values are ignored.
  /// </summary>
  internal byte Compatibility
  {
    get { return compatibility; }
    set
    {
      if (value < 0 || value >= 3)
      {
        return;
      }
      compatibility = value;
    }
  }

  /// <summary>
  /// Gets or sets which editing the document's protection still allows.
  /// </summary>
  internal WelriTec.ProtectionType ProtectionType
  {
    // Maps section-table code 7 to none, 2 to form fields, 1 to comments and 0 to revisions. Code
    // 3 means reading only when zri() is true and none otherwise; any other code also maps to
    // none.
    get
    {
      switch (SectionTable.zry())
      {
        case 7:
          return WelriTec.ProtectionType.NoProtection;

        case 2:
          return WelriTec.ProtectionType.AllowOnlyFormFields;

        case 3:
          if (SectionTable.zri())
          {
            return WelriTec.ProtectionType.AllowOnlyReading;
          }
          return WelriTec.ProtectionType.NoProtection;

        case 1:
          return WelriTec.ProtectionType.AllowOnlyComments;

        case 0:
          return WelriTec.ProtectionType.AllowOnlyRevisions;

        default:
          return WelriTec.ProtectionType.NoProtection;
      }
    }
    set
    {
      // Resets to a baseline of zsa(false) and code 3 before each case sets its own values.
      SectionTable.zsa(false);
      SectionTable.zrt(0x3);
      switch (value)
      {
        case WelriTec.ProtectionType.NoProtection:
          SectionTable.zrj(false);
          SectionTable.zsa(false);
          SectionTable.zrt(0x7);
          // This must follow zrt(0x7): ApplyRestriction reads ProtectionType, which now yields
          // NoProtection, so all three restriction flags are cleared. The other cases leave the
          // flags to SetProtection.
          this.ApplyRestriction(false);
          break;

        case WelriTec.ProtectionType.AllowOnlyComments:
          SectionTable.zrj(false);
          SectionTable.zsa(true);
          SectionTable.zrt(0x1);
          break;
        case WelriTec.ProtectionType.AllowOnlyRevisions:
          SectionTable.zrj(false);
          SectionTable.zsa(true);
          SectionTable.zrt(0x0);
          break;
        case WelriTec.ProtectionType.AllowOnlyFormFields:
          SectionTable.zrj(false);
          SectionTable.zsa(true);
          SectionTable.zrt(0x2);
          break;
        case WelriTec.ProtectionType.AllowOnlyReading:
          SectionTable.zrj(true);
          SectionTable.zsa(true);
          SectionTable.zrt(0x3);
          break;
        // Values outside the five known members throw ArgumentException after the baseline reset
        // above has already been applied.
        default:
          throw new ArgumentException();
      }
    }
  }

  internal int ZoomPercent
  {
    get { return zoomPercent; }
    set { zoomPercent = value; }
  }

  internal bool IsWriteProtected
  {
    get { return isWriteProtected; }
    set { isWriteProtected = value; }
  }

  internal bool IsReadOnlyRecommended
  {
    get { return isReadOnlyRecommended; }
    set { isReadOnlyRecommended = value; }
  }

  internal bool IsEnabled
  {
    get { return isEnabled; }
    set { isEnabled = value; }
  }

  /// <summary>
  /// True when any one of the comment, revision or form-field restriction bits from the third
  /// record word is set.
  /// </summary>
  internal bool IsRestricted
  {
    get
    {
      return commentsRestricted || revisionsRestricted || formFieldsRestricted;
    }
  }

  /// <summary>
  /// Sets the restriction flag matching the current ProtectionType; reading-only shares the
  /// comments flag. NoProtection clears all three flags whatever the argument is.
  /// </summary>
  internal void ApplyRestriction(bool value)
  {
    switch (ProtectionType)
    {
      case WelriTec.ProtectionType.AllowOnlyFormFields:
        formFieldsRestricted = value;
        return;
      case WelriTec.ProtectionType.AllowOnlyComments:
      case WelriTec.ProtectionType.AllowOnlyReading:
        commentsRestricted = value;
        return;
      case WelriTec.ProtectionType.AllowOnlyRevisions:
        revisionsRestricted = value;
        return;
      case WelriTec.ProtectionType.NoProtection:
        commentsRestricted = false;
        formFieldsRestricted = false;
        revisionsRestricted = false;
        return;
    }
  }

  /// <summary>
  /// Read-only here; it changes only when read from the stream or through SetProtection.
  /// </summary>
  internal uint PasswordHash
  {
    get { return passwordHash; }
  }

  internal bool IsLocked
  {
    get { return isLocked; }
    set { isLocked = value; }
  }

  /// <summary>
  /// The setter clears bits 0–2, then adds the value masked to three bits, so 9 stores 1.
  /// </summary>
  internal byte SectionBreakType
  {
    get
    {
      return (byte)(sectionWord & 0x7);
    }
    set
    {
      sectionWord &= 0xFFF8;
      sectionWord += (ushort)(value & 0x7);
    }
  }

  /// <summary>
  /// Takes nine bits, 0–511. The setter shifts the value left by 3 without masking, so callers must
  /// keep it in that range or it adds into the layout and lock bits.
  /// </summary>
  internal ushort SectionIndex
  {
    get
    {
      return (ushort)((sectionWord & 0xFF8) >> 3);
    }
    set
    {
      sectionWord &= 0xF007;
      sectionWord += (ushort)(value << 3);
    }
  }

  /// <summary>
  /// Two bits, 0–3; like SectionIndex, the setter adds the shifted value without masking it.
  /// </summary>
  internal byte DocumentLayout
  {
    get
    {
      return (byte)((sectionWord & 0x3000) >> 12);
    }
    set
    {
      sectionWord &= 0xCFFF;
      sectionWord += (ushort)(value << 12);
    }
  }

  /// <summary>
  /// Only bit 15 is touched, and no accessor reads or writes bit 14.
  /// </summary>
  internal bool IsSectionLocked
  {
    get
    {
      return ((sectionWord & 0x8000) >> 15 != 0);
    }
    set
    {
      sectionWord = (ushort)((sectionWord & 0x7FFF) | (value ? 1 : 0) << 15);
    }
  }

  internal ushort DefaultTabStop
  {
    get { return defaultTabStop; }
    set { defaultTabStop = value; }
  }

  internal byte RecordFlags
  {
    get { return recordFlags; }
    set { recordFlags = value; }
  }

  internal int DotsPerInch
  {
    get { return dotsPerInch; }
    set { dotsPerInch = value; }
  }

  internal int Zoom
  {
    get { return zoom; }
    set { zoom = value; }
  }

  /// <summary>
  /// Bit 3 of recordFlags; the setter clears that bit with 0xF7 and then ORs the new value in.
  /// </summary>
  internal bool ShowMarkup
  {
    get
    {
      return ((recordFlags & 0x8) >> 3 != 0);
    }
    set
    {
      recordFlags = (byte)((recordFlags & 0xF7) | (value ? 1 : 0) << 3);
    }
  }

  internal bool ShowFieldCodes
  {
    get
    {
      return ((recordFlags & 0x10) >> 4 != 0);
    }
    set
    {
      recordFlags = (byte)((recordFlags & 0xEF) | (value ? 1 : 0) << 4);
    }
  }

  internal byte[] RawPayload
  {
    get { return rawPayload; }
    set { rawPayload = value; }
  }

  internal bool IsHidden
  {
    get { return isHidden; }
    set { isHidden = value; }
  }

  internal bool HasHeaderFooter
  {
    get { return hasHeaderFooter; }
    set { hasHeaderFooter = value; }
  }

  internal bool HasProtectedRanges
  {
    get { return hasProtectedRanges; }
    set { hasProtectedRanges = value; }
  }

  internal DocumentSettings()
  {
  }
  /// <summary>
  /// Reads exactly the layout WriteToStream emits, in the same order. Length is the record size
  /// measured from offset, so the thresholds below compare against the record, not the stream.
  /// </summary>
  internal DocumentSettings(Stream stream, int offset, int length, bool useCurrentTime)
    : this()
  {
    stream.Position = offset;
    int flags;
    int num2;
    int num3;

    // First word: for example 0x0045 sets isLocked, flagBit2 and compatibility ((0x45 & 0x60) >>
    // 5) = 2.
    flags = cjh(stream);
    isLocked = (flags & 1) != 0;
    flagBit1 = (flags & 2) != 0;
    flagBit2 = (flags & 4) != 0;
    flagBits3To4 = (flags & 24) >> 3;
    compatibility = (byte)((flags & 96) >> 5);
    flagBit7 = (flags & 128) >> 7;
    flagBits8To15 = (flags & 65280) >> 8;
    // Second word: 0x0009 gives textDirection 1 and zoomLevel 2.
    num2 = cjh(stream);
    textDirection = (byte)(num2 & 3);
    zoomLevel = (num2 & 65532) >> 2;
    // Bit 6 set means Clean; otherwise bit 7 means Dirty; neither means None.
    proofFlags = (byte)stream.ReadByte();
    if (((proofFlags >> 6) & 1) != 0)
    {
      spellingState = WelriTec.ProofState.Clean;
    }
    else if (((proofFlags >> 6) & 2) != 0)
    {
      spellingState = WelriTec.ProofState.Dirty;
    }
    else
    {
      spellingState = WelriTec.ProofState.None;
    }
    // Bit 7 is copied out to hasProtectedRanges, but the whole byte is kept and written back with
    // that bit resynced.
    recordFlags = (byte)stream.ReadByte();
    hasProtectedRanges = (recordFlags & 128) != 0;

    // Third word: 0x4010 sets commentsRestricted and revisionsRestricted.
    num3 = cjh(stream);
    checkBit0 = (num3 & 1) != 0;
    checkBit1 = (num3 & 2) != 0;
    checkBit2 = (num3 & 4) != 0;
    checkBit3 = (num3 & 8) != 0;
    commentsRestricted = (num3 & 0x10) != 0;
    isHidden = (num3 & 0x20) != 0;
    checkBit6 = (num3 & 0x40) != 0;
    checkBit7 = (num3 & 0x80) != 0;
    checkBit8 = (num3 & 0x100) != 0;
    formFieldsRestricted = (num3 & 0x200) != 0;

    checkBit10 = (num3 & 0x400) != 0;
    checkBit11 = (num3 & 0x800) != 0;
    checkBit12 = (num3 & 0x1000) != 0;
    checkBit13 = (num3 & 0x2000) != 0;
    revisionsRestricted = (num3 & 0x4000) != 0;
    checkBit15 = (num3 & 0x8000) != 0;

    // The view settings sit between the flag words and the tab stop, so this call must stay in
    // this position to keep later fields aligned.
    ViewSettings.zxk(stream);


    defaultTabStop = (ushort)cjh(stream);
    codePage = (ushort)cjh(stream);
    dotsPerInch = (ushort)cjh(stream);
    zoom = (ushort)cjh(stream);
    extraWord = (ushort)cjh(stream);
    createdCode = (uint)cji(stream);
    // With useCurrentTime set, the stored codes are still consumed and kept, so the stream stays
    // aligned; only the decoded dates are replaced by now.
    if (!useCurrentTime)
    {
      created = this.ToDateTime(createdCode);
    }
    else
    {
      created = DateTime.Now;
    }
    savedCode = (uint)cji(stream);
    if (!useCurrentTime)
    {
      lastSaved = this.ToDateTime(savedCode);
    }
    else
    {
      lastSaved = DateTime.Now;
    }
    printedCode = (uint)cji(stream);
    if (!useCurrentTime)
    {
      lastPrinted = this.ToDateTime(printedCode);
    }
    else
    {
      lastPrinted = DateTime.Now;
    }
    storedShort1 = (int)cjj(stream);
    editingMinutes = (int)cjg(stream);
    totalEditingTime = TimeSpan.FromMinutes(editingMinutes);
    storedInt1 = (int)cjg(stream);
    storedInt2 = (int)cjg(stream);
    storedShort2 = (int)cjj(stream);
    storedInt3 = cjg(stream);
    // The low two bits give the line spacing rule and the rest the view type; 0x0004 gives rule 0,
    // type 1.
    packedViewWord = (ushort)cjh(stream);
    lineSpacingRule = (byte)(packedViewWord & 3);
    viewType = (packedViewWord & 0xFFFC) >> 2;
    // 0x1003 decodes to revision 3, both nibbles 0 and hasHeaderFooter true.
    packedLayoutWord = (ushort)cjh(stream);
    layoutFlagsLow = (byte)((packedLayoutWord & 0x3C) >> 2);
    layoutFlagsHigh = (byte)((packedLayoutWord & 0x3C0) >> 6);
    revision = (byte)(packedLayoutWord & 3);
    hasHeaderFooter = ((packedLayoutWord & 0x1000) == 0x1000);
    storedInt4 = cjg(stream);
    storedInt5 = cjg(stream);
    storedInt6 = cjg(stream);
    storedShort3 = cjj(stream);
    storedInt7 = cjg(stream);
    storedInt8 = cjg(stream);
    passwordHash = cji(stream);
    sectionWord = (ushort)cjh(stream);
    // Each table is read only when the record is long enough to contain it, and in this order,
    // since each read continues from the current stream position.
    if (length >= 88)
    {
      FontTable.zlt(stream);
    }
    if (length >= 500)
    {
      ParagraphTable.znc(stream);
    }
    if (length >= 544)
    {
      StyleSheet.zoh(stream);
    }
    if (length >= 594)
    {
      ListTable.zqh(stream);
    }
    // Older, shorter records carry no section table, so protection is derived from the restriction
    // flags using the same codes the ProtectionType getter maps back: comments 1, form fields 2,
    // revisions 0.
    if (length >= 616)
    {
      SectionTable.zrt(stream);
    }
    else if (commentsRestricted)
    {
      SectionTable.zsa(true);
      SectionTable.zrt(0x1);
    }
    else if (formFieldsRestricted)
    {
      SectionTable.zsa(true);
      SectionTable.zrt(0x2);
    }
    else if (revisionsRestricted)
    {
      SectionTable.zsa(true);
      SectionTable.zrt(0x0);
    }
    if (length > 674)
    {
      BookmarkTable.zsi(stream);
    }
    // Any bytes left in the record after the known fields are kept verbatim in rawPayload so
    // WriteToStream can append them again.
    if (length > (stream.Position - offset))
    {
      int remaining = length - ((int)stream.Position - offset);
      rawPayload = new byte[remaining];
      stream.Read(rawPayload, 0, remaining);
    }
  }

  /// <summary>
  /// Rebuilding each DateTime from Ticks gives a value of unspecified kind.
  /// </summary>
  internal void ApplyBuiltinProperties(WelriTec.BuiltinDocumentProperties builtinDocProperties)
  {
    created = new System.DateTime(builtinDocProperties.CreateDate.Ticks);
    lastSaved = new System.DateTime(builtinDocProperties.LastSaveDate.Ticks);
    lastPrinted = new System.DateTime(builtinDocProperties.LastPrinted.Ticks);
    totalEditingTime = builtinDocProperties.TotalEditingTime;
  }

  /// <summary>
  /// Writes this instance to the stream
  /// </summary>
  /// <param name="stream">The stream to write to</param>
  internal int WriteToStream(System.IO.Stream stream)
  {
    int let;
    // Bit 1 of the first word is forced on for every write.
    flagBit1 = true;
    long startPos = stream.Position;

    let = 0;
    let |= isLocked ? 1 : 0;
    let |= flagBit1 ? 2 : 0;
    let |= flagBit2 ? 4 : 0;
    let |= flagBits3To4 << 3;
    let |= compatibility << 5;
    let |= flagBit7 << 7;
    let |= flagBits8To15 << 8;
    cjf(stream, (ushort)let);

    let = 0;
    let |= textDirection;
    let |= zoomLevel << 2;
    cjf(stream, (ushort)let);

    // Bits 6 and 7 of proofFlags are recomputed from spellingState through cjf; the other bits
    // remain as read or as defaulted.
    proofFlags = (byte)cjf((int)proofFlags, 6, false);
    if (spellingState == default(WelriTec.ProofState))
    {
      proofFlags = (byte)cjf((int)proofFlags, 7, false);
    }
    else if (spellingState == WelriTec.ProofState.Dirty)
    {
      proofFlags = (byte)cjf((int)proofFlags, 7, true);
    }

    stream.WriteByte(proofFlags);

    // Bit 7 is recomputed from hasProtectedRanges, while bits 3 and 4 keep whatever ShowMarkup and
    // ShowFieldCodes set.
    if (hasProtectedRanges)
    {
      recordFlags |= 0x80;
    }
    else
    {
      recordFlags = (byte)cjf((int)recordFlags, 0x80, 0);
    }

    stream.WriteByte(recordFlags);

    let = 0;
    let |= checkBit0 ? 1 : 0;
    let |= checkBit1 ? 2 : 0;
    let |= checkBit2 ? 4 : 0;
    let |= checkBit3 ? 8 : 0;
    let |= commentsRestricted ? 0x10 : 0;
    let |= isHidden ? 0x20 : 0;
    let |= checkBit6 ? 0x40 : 0;
    let |= checkBit7 ? 0x80 : 0;
    let |= checkBit8 ? 0x100 : 0;
    let |= formFieldsRestricted ? 0x200 : 0;

    let |= checkBit10 ? 0x400 : 0;
    let |= checkBit11 ? 0x800 : 0;
    let |= checkBit12 ? 0x1000 : 0;
    let |= checkBit13 ? 0x2000 : 0;
    let |= revisionsRestricted ? 0x4000 : 0;
    let |= checkBit15 ? 0x8000 : 0;
    cjf(stream, (ushort)let);

    // Written at the same position the constructor reads it from.
    ViewSettings.zxf(stream);

    cjf(stream, defaultTabStop);
    cjf(stream, (ushort)codePage);
    cjf(stream, (ushort)dotsPerInch);
    cjf(stream, (ushort)zoom);
    cjf(stream, (ushort)extraWord);
    cjf(stream, this.ToDateCode(created));
    cjf(stream, this.ToDateCode(lastSaved));
    // An unset print date is written as zero instead of a date code.
    if (lastPrinted != DateTime.MinValue)
    {
      cjf(stream, this.ToDateCode(lastPrinted));
    }
    else
    {
      cjg(stream, 0);
    }
    cjf(stream, (short)storedShort1);
    // When no editing time was loaded or applied, the minutes read from the stream go out
    // unchanged; otherwise they are recomputed and truncated, so 90.7 minutes becomes 90.
    if (totalEditingTime != TimeSpan.MinValue)
    {
      editingMinutes = (int)totalEditingTime.TotalMinutes;
    }
    cjg(stream, editingMinutes);
    cjg(stream, storedInt1);
    cjg(stream, storedInt2);
    cjf(stream, (short)storedShort2);
    cjg(stream, storedInt3);

    // This word is rebuilt from zero, so only the line spacing rule and view type survive.
    packedViewWord = 0;
    packedViewWord |= lineSpacingRule;
    packedViewWord |= (ushort)(viewType << 2);

    cjf(stream, packedViewWord);

    // Unlike packedViewWord, this word is not reset first; only masks 3, 0x3C, 0x3C0 and bit 12
    // are updated here.
    packedLayoutWord = (ushort)cjf((int)packedLayoutWord, 3, (int)revision);
    packedLayoutWord = (ushort)cjf((int)packedLayoutWord, 0x3C, (int)layoutFlagsLow);
    packedLayoutWord = (ushort)cjf((int)packedLayoutWord, 0x3C0, (int)layoutFlagsHigh);
    if (hasHeaderFooter)
    {
      packedLayoutWord |= 0x1000;
    }
    else
    {
      packedLayoutWord = (ushort)cjf((int)packedLayoutWord, 0x1000, 0);
    }

    cjf(stream, packedLayoutWord);

    cjg(stream, storedInt4);
    cjg(stream, storedInt5);
    cjg(stream, storedInt6);
    cjf(stream, (short)storedShort3);
    cjg(stream, storedInt7);
    cjg(stream, storedInt8);
    cjf(stream, passwordHash);
    cjf(stream, sectionWord);

    // Tables are written in the constructor's read order; all six are written regardless of the
    // length the record was read with.
    FontTable.zls(stream);
    ParagraphTable.zna(stream);
    StyleSheet.zol(stream);
    ListTable.zqk(stream);
    SectionTable.zrz(stream);
    BookmarkTable.zsj(stream);
    if (rawPayload != null)
    {
      stream.Write(rawPayload, 0, rawPayload.Length);
    }
    // Returns the bytes written since the start position, including tables and payload.
    return (int)(stream.Position - startPos);
  }

  /// <summary>
  /// Creates a copy of the Document properties object.
  /// </summary>
  internal DocumentSettings Clone()
  {
    // MemberwiseClone is shallow, so the copy shares the store objects and the rawPayload array
    // with this instance.
    return (DocumentSettings)this.MemberwiseClone();
  }


  /// <summary>
  /// Sets the protection type. 
  /// </summary>
  /// <param name="protType">The type of protection to set</param>
  /// <param name="password">The current password of protection</param>
  internal void SetProtection(WelriTec.ProtectionType protType, string password)
  {
    // The ProtectionType setter must run first because ApplyRestriction reads the new type to
    // choose which flag to set.
    this.ProtectionType = protType;
    if (protType != WelriTec.ProtectionType.NoProtection)
    {
      ApplyRestriction(true);
    }
    // A null or empty password clears the stored hash, even when protection is being turned on.
    if (string.IsNullOrEmpty(password))
    {
      passwordHash = 0;
      return;
    }
    // With NoProtection and a non-empty password, the existing hash is left unchanged.
    if (protType != WelriTec.ProtectionType.NoProtection)
    {
      passwordHash = PackageWriter2.ove(password);
    }
  }


  /// <summary>
  /// Layout: minute bits 0–5, hour 6–10, day 11–15, month 16–19, and year minus 1900 in bits 20–28.
  /// A field out of range returns the current time instead of throwing, and seconds are always
  /// zero.
  /// </summary>
  private DateTime ToDateTime(uint dateCode)
  {
    ushort lowCode = (ushort)(dateCode & 0xFFFF);
    ushort highCode = (ushort)((dateCode & 0xFFFF0000) >> 16);

    //Minute
    int minute = lowCode & 0x3F;
    if (minute < 0 || minute > 59)
    {
      return DateTime.Now;
    }
    //Hour
    int hour = (lowCode & 0x7C0) >> 6;
    if (hour < 0 || hour > 23)
    {
      return DateTime.Now;
    }
    //Day
    int day = (lowCode & 0xF800) >> 11;
    if (day < 1 || day > 31)
    {
      return DateTime.Now;
    }
    //Month
    int month = highCode & 0xF;
    if (month < 1 || month > 12)
    {
      return DateTime.Now;
    }
    //Year
    int year = ((highCode & 0x1FF0) >> 4) + 1900;
    // Nine year bits give 0–511, hence 1900–2411.
    if (year < 1900 || year > 2411)
    {
      return DateTime.Now;
    }

    System.DateTime dateCreated = new System.DateTime(year, month, day, hour, minute, 0, 0);
    return dateCreated;
  }

  /// <summary>
  /// The inverse of ToDateTime, plus a weekday code in bits 29–31 that ToDateTime ignores. For
  /// example, minute 30 and hour 10 give low bits 30 | (10 &lt;&lt; 6) = 670, and year 1990
  /// contributes 90 &lt;&lt; 20.
  /// </summary>
  private uint ToDateCode(System.DateTime date)
  {
    uint ret = (uint)date.Minute;
    ret |= (uint)(date.Hour << 6);
    ret |= (uint)(date.Day << 0xB);
    ret |= (uint)(date.Month << 0x10);
    ret |= (uint)((date.Year - 0x76c) << 20);
    ret |= (this.ToDayCode(date.DayOfWeek) << 0x1d);
    return ret;
  }

  /// <summary>
  /// Monday through Saturday map to 1–6; Sunday, the default case, maps to 0.
  /// </summary>
  private uint ToDayCode(System.DayOfWeek dayOfWeek)
  {
    switch (dayOfWeek)
    {
      case System.DayOfWeek.Monday:
        return 1;

      case System.DayOfWeek.Tuesday:
        return 2;

      case System.DayOfWeek.Wednesday:
        return 3;

      case System.DayOfWeek.Thursday:
        return 4;

      case System.DayOfWeek.Friday:
        return 5;

      case System.DayOfWeek.Saturday:
        return 6;

      //Sunday
      default:
        return 0;
    }
  }



  /// <summary>
  /// Hashes the given password into a single word with a key
  /// </summary>
  /// <param name="password">The unhashed password</param>
  internal static ushort ComputePasswordHash(string password)
  {
    // Each character's low 15 bits are rotated up by its position plus one, the results are XORed
    // together, and the sum is XORed with the length and PasswordHashKey. For "A" (0x41), bits 0
    // and 6 rotate to 1 and 7, giving 0x82; then 0x82 ^ 1 ^ 0xCE4B = 0xCEC8.
    if (password == null)
    {
      throw new System.ArgumentNullException("password");
    }

    if (password.Length > 15)
    {
      // More than 15 characters are rejected, and a null password throws ArgumentNullException.
      throw new System.ArgumentOutOfRangeException("password" + 15);
    }

    int ch;
    ushort value;
    bool[] sourcebits, bits;
    ushort sum = 0;
    for (ch = 0; ch < password.Length; ch++)
    {
      sourcebits = ToBits(password[ch]);
      // Position 0 rotates by 1, and position 14 rotates by 15, which is a full turn and leaves
      // its bits unchanged.
      bits = Rotate(sourcebits, ch + 1);
      value = ToWord(bits);
      sum = (ushort)(sum ^ value);
    }
    return (ushort)(sum ^ password.Length ^ PasswordHashKey);
  }

  /// <summary>
  /// Creates a 15 bit array from a character
  /// </summary>
  /// <returns>The 15 bit array</returns>
  private static bool[] ToBits(char value)
  {
    // Only bits 0–14 are taken, so bit 15 of the character is dropped; index 0 holds the lowest
    // bit.
    bool[] returnArray;
    ushort num2;
    ushort p;
    int index;

    returnArray = new bool[15];
    num2 = System.Convert.ToUInt16(value);
    p = 1;
    index = 0;
    for (; index < 15; index++)
    {
      returnArray[index] = (num2 & p) == p;
      p = (ushort)(p << 1);
    }
    return returnArray;
  }

  /// <summary>
  /// Creates a ushort from the bool array
  /// </summary>
  /// <param name="bits">The bit array</param>
  /// <returns>The resulting ushort</returns>
  private static ushort ToWord(bool[] bits)
  {
    // Rebuilds the number with index 0 as the lowest bit; arrays longer than 16 are rejected
    // because they would not fit a ushort.
    ushort ret;
    ushort val;
    int index;
    int high;

    if (bits == null)
    {
      throw new System.ArgumentNullException("bits");
    }

    if (bits.Length > 16)
    {
      throw new System.ArgumentOutOfRangeException("bits");
    }

    ret = 0;
    val = 1;
    index = 0;
    high = bits.Length;

    for (; index < high; index++)
    {
      if (bits[index])
      {
        ret = (ushort)(ret + val);
      }
      val = (ushort)(val << 1);
    }
    return ret;
  }

  /// <summary>
  /// Rotates a bool array by a set amount, conceptually 
  /// allowing it to rotate
  /// </summary>
  /// <param name="bits">The current bits</param>
  /// <param name="amount">The amount to rotate by</param>
  /// <returns></returns>
  private static bool[] Rotate(bool[] bits, int amount)
  {
    // Moves bit i to (i + amount) mod length, so high bits wrap to the bottom. An empty array is
    // returned as is, before the amount is checked.
    bool[] returnBits;
    int index;
    int newIndex;

    if (bits == null)
    {
      throw new System.ArgumentNullException("bits");
    }

    if (bits.Length == 0)
    {
      return bits;
    }

    if (amount < 0)
    {
      throw new System.ArgumentOutOfRangeException("amount");
    }

    returnBits = new bool[bits.Length];
    for (index = 0; index < bits.Length; index++)
    {
      newIndex = (index + amount) % bits.Length;
      returnBits[newIndex] = bits[index];
    }
    return returnBits;
  }


  /// <summary>
  /// Subtracts the remainder and adds y: for x 10 and y 4 this gives 10 − 2 + 4 = 12, and for x 8
  /// it gives 12, the next multiple above. y = 0 throws.
  /// </summary>
  internal static int RoundUpToMultiple(int x, int y)
  {
    int ret;

    if (y == 0)
    {
      throw new System.ArgumentOutOfRangeException("y");
    }

    ret = x % y;

    return x - ret + y;
  }
}
