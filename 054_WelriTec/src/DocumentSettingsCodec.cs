/*
 * Reads and writes one fixed binary block of document-wide settings, mapping packed bit fields
 * onto document.Settings, footnote and endnote options, view setup and a shared CompatibilityFlags
 * object. ReadDocumentSettings seeks to the locator's offset and reads a leading part present at
 * every size. It then reads further sections in stream order, each only when the block size
 * reaches one of the size constants; fields it does not use are still read so the position stays
 * aligned. WriteDocumentSettings emits every section in one unbranched pass and returns the byte
 * count. Both directions share helpers for the compatibility words and the trailing math section.
 */
using System;
using System.IO;
using WelriTec;

internal static class DocumentSettingsCodec
{
  /// <summary>
  /// Size thresholds compared against the block size; each later section is read only when the size
  /// is at least the matching value, so a smaller block stops earlier in the layout.
  /// </summary>
  private const int Dop97Size = 500;
  private const int Dop2000Size = 544;
  private const int Dop2002Size = 594;
  private const int Dop2003Size = 616;
  private const int Dop2007Size = 674;
  /// <summary>
  /// Fixed character counts of the two punctuation arrays; both are always read and written at full
  /// length, whatever the stored length fields say.
  /// </summary>
  private const int FollowingPunctuationLength = 101;
  private const int LeadingPunctuationLength = 51;

  /// <summary>
  /// Reads fields strictly in stream order, so any added, removed or resized read shifts every
  /// later field. Each bit field is pulled out with a mask and, where needed, a right shift.
  /// </summary>
  internal static void ReadDocumentSettings(BinaryReader reader, SettingsLocator locator, WelriTec.Document document)
  {
    DocumentSettings settings = document.Settings;
    // locator.afeh is used as the absolute stream offset and locator.afei as the block size that
    // gates the optional sections.
    int offset = locator.afeh;
    int size = locator.afei;
    reader.BaseStream.Seek((long) offset, SeekOrigin.Begin);
    int flags = reader.ReadUInt16();
    settings.zgp = (flags & 1) != 0;
    settings.ziq = (flags & 2) != 0;
    // Bits 5–6 give the footnote position; e.g. flags 0x0040 gives (0x40 & 0x60) >> 5 = 2.
    document.FootnoteOptions.azm((FootnotePosition) ((flags & 96) >> 5));
    flags = reader.ReadUInt16();
    // Low two bits are the restart rule and the remaining 14 bits the start number; e.g. 0x0009
    // gives rule 1 and start number 2.
    document.FootnoteOptions.azm((FootnoteRestartRule) (flags & 3));
    document.FootnoteOptions.azl((flags & 65532) >> 2);
    flags = reader.ReadUInt16();
    // Stored inverted: zge is true when bit 2048 is clear.
    settings.zge = (flags & 2048) == 0;
    settings.zgb = (flags & 4096) != 0;
    settings.zfn = (flags & 16384) != 0;
    settings.zfu = (flags & 32768) != 0;
    flags = reader.ReadUInt16();
    settings.zim = (flags & 4) != 0;
    settings.zin = (flags & 8) != 0;
    settings.zgm = (flags & 16) != 0;
    settings.zff = (flags & 32) != 0;
    settings.zgn = (flags & 512) != 0;
    settings.zeu = (flags & 1024) != 0;
    // This zjd value can be replaced by the zjd call inside ApplyVersionCompatibility, which runs
    // later for blocks of at least Dop2000Size.
    settings.zjd((flags & 2048) != 0);
    settings.zio = (flags & 4096) != 0;
    settings.zgo = (flags & 16384) != 0;
    settings.zfb = (flags & 32768) != 0;
    // Reads whose results are dropped only advance the stream; the writer fills these slots from
    // built-in document properties and constants.
    reader.ReadUInt16();
    settings.zga = reader.ReadUInt16();
    reader.ReadUInt16();
    settings.zgd = reader.ReadUInt16();
    settings.zgc = reader.ReadUInt16();
    reader.ReadUInt16();
    reader.ReadUInt32();
    reader.ReadUInt32();
    reader.ReadUInt32();
    reader.ReadInt16();
    reader.ReadInt32();
    reader.ReadInt32();
    reader.ReadInt32();
    reader.ReadInt16();
    reader.ReadInt32();
    flags = reader.ReadUInt16();
    // Same packing as the footnote word above: rule in bits 0–1, start number in bits 2–15.
    document.EndnoteOptions.RestartRule = (FootnoteRestartRule) (flags & 3);
    document.EndnoteOptions.StartNumber = (flags & 65532) >> 2;
    flags = reader.ReadUInt16();
    document.EndnoteOptions.azm((FootnotePosition) (flags & 3));
    settings.zfa = (flags & 1024) != 0;
    settings.zfe = (flags & 2048) != 0;
    // Inverted like zge: true when bit 4096 is clear.
    settings.zha = (flags & 4096) == 0;
    reader.ReadInt32();
    reader.ReadInt32();
    reader.ReadInt32();
    reader.ReadInt16();
    reader.ReadInt32();
    reader.ReadInt32();
    document.LegacyHash = (uint) reader.ReadInt32();
    flags = reader.ReadUInt16();
    document.ViewSetup.DocumentViewType = (DocumentViewType) (flags & 7);
    // Bits 3–11 hold the zoom percentage; e.g. 0x0321 gives view type 1 and (0x321 & 0xFF8) >> 3 =
    // 100. A zero leaves the existing ZoomPercent untouched.
    int zoomPercent = (flags & 4088) >> 3;
    if (zoomPercent > 0)
      document.ViewSetup.ZoomPercent = zoomPercent;
    document.ViewSetup.ZoomType = (ZoomType) ((flags & 12288) >> 12);
    settings.zfj = (flags & 32768) != 0;
    // Called after the flag word that set zjd and before any compatibility word is read, so the
    // compatibility bits below apply on top of its zmr(true) call.
    ApplyVersionCompatibility(settings, size);
    // One CompatibilityFlags reference receives the bits of every compatibility word read below.
    CompatibilityFlags compatibility = settings.zjf();
    if (size >= Dop97Size)
    {
      flags = reader.ReadInt32();
      // First compatibility word; the Dop2000Size section decodes a second word through the same
      // helper, so its bits are applied after these.
      ReadCompatibilityFlags(flags, compatibility);
      settings.zfs = (TextMode) reader.ReadUInt16();
      flags = reader.ReadUInt16();
      settings.zhb = (flags & 1) != 0;
      settings.zhc = (CharacterSpacing) ((flags & 6) >> 1);
      settings.zhe = (flags & 24) != 0;
      settings.zhd = (flags & 32) != 0;
      // The two stored lengths come before the fixed-size arrays they describe.
      int followingLength = reader.ReadInt16();
      int leadingLength = reader.ReadInt16();
      // Bits 7–9 carry a level that StringCodec.uqp turns into zhf; e.g. flags 0x0100 gives (0x100
      // & 0x380) >> 7 = 2.
      int kinsokuLevel = (flags & 896) >> 7;
      settings.zhf = StringCodec.uqp(kinsokuLevel);
      char[] followingChars = StringCodec.uqp(reader, true, FollowingPunctuationLength);
      char[] leadingChars = StringCodec.uqp(reader, true, LeadingPunctuationLength);
      // Lengths are capped at the array sizes, so a stored length of 300 keeps only 101
      // characters.
      settings.zhh = new string(followingChars, 0, Math.Min(followingLength, FollowingPunctuationLength));
      settings.zhg = new string(leadingChars, 0, Math.Min(leadingLength, LeadingPunctuationLength));
      settings.zgy = reader.ReadInt16();
      settings.zgz = reader.ReadInt16();
      settings.zgt = reader.ReadInt16();
      settings.zgu = reader.ReadInt16();
      flags = reader.ReadUInt16();
      // Low 7 bits go to zgw; bits 8–14 go to zgv, e.g. 0x0A05 gives zgw 5 and zgv 10.
      settings.zgw = flags & 127;
      settings.zir = (flags & 128) != 0;
      settings.zgv = (flags & 32512) >> 8;
      settings.zgx = (flags & 32768) != 0;
      flags = reader.ReadUInt16();
      // Bits 1–4 form a 4-bit value from 0 to 15.
      settings.zil = (flags & 30) >> 1;
      // Bit 32 marks that protection is present at all; only then does bit 64 choose Clean over
      // Dirty.
      if ((flags & 32) == 0)
        settings.zfl = DocumentProtection.None;
      else
        settings.zfl = (flags & 64) != 0 ? DocumentProtection.Clean : DocumentProtection.Dirty;
      settings.zfd = (flags & 128) != 0;
      settings.zis = (flags & 256) != 0;
      settings.zip = (flags & 512) != 0;
      settings.zfg = (flags & 2048) != 0;
      settings.zfh = (flags & 4096) == 0;
      settings.zfi = (flags & 8192) == 0;
      flags = reader.ReadUInt16();
      settings.zit = (flags & 1) != 0;
      settings.ziu = (flags & 2) != 0;
      // These 12 skipped bytes match the two ushorts and two ints the writer emits at this point.
      reader.ReadBytes(12);
      reader.ReadInt32();
      reader.ReadInt32();
      document.VbaDocumentEvents = (VbaEventsMode) reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadBytes(30);
      reader.ReadUInt32();
      reader.ReadUInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadUInt32();
      document.FootnoteOptions.azm((FootnoteNumberFormat) reader.ReadInt16());
      document.EndnoteOptions.azm((FootnoteNumberFormat) reader.ReadInt16());
      reader.ReadUInt16();
      reader.ReadUInt16();
    }
    if (size >= Dop2000Size)
    {
      reader.ReadUInt16();
      // The ushort before it is dropped; it lines up with the third trailing zero ushort of the
      // writer's earlier section.
      settings.ziw = reader.ReadUInt16();
      flags = reader.ReadInt32();
      settings.zgf = (flags & 2) != 0;
      // Bit 268435456 guards the view fields in the same word; without it they keep their current
      // values. The writer always sets it.
      if ((flags & 268435456) != 0)
      {
        settings.zhm = (flags & 512) == 0;
        settings.zhk = (flags & 1024) != 0;
        settings.zhl = (flags & 2048) != 0;
        settings.zhr = (ViewLayoutMode) ((flags & 61440) >> 12);
        settings.zho = (flags & 65536) == 0;
        settings.zhp = (flags & 131072) == 0;
        // Bits 18–27 form a 10-bit value, 0 to 1023.
        settings.zhq = (flags & 268173312) >> 18;
      }
      flags = reader.ReadInt32();
      ReadCompatibilityFlags(flags, compatibility);
      flags = reader.ReadInt32();
      compatibility.zln((flags & 1) != 0);
      compatibility.zju((flags & 2) != 0);
      compatibility.zkn((flags & 4) != 0);
      compatibility.zlr((flags & 8) != 0);
      compatibility.zls((flags & 16) != 0);
      compatibility.zlc((flags & 32) != 0);
      compatibility.zlu((flags & 64) != 0);
      compatibility.zjw((flags & 128) != 0);
      compatibility.zlt((flags & 256) != 0);
      compatibility.zjo((flags & 512) != 0);
      // The third compatibility word is only partly meaningful in smaller blocks: bits 1024 and up
      // are applied only once the size reaches the matching threshold.
      if (size >= Dop2002Size)
      {
        compatibility.zlp((flags & 1024) != 0);
        compatibility.zkt((flags & 2048) != 0);
        compatibility.zlz((flags & 4096) != 0);
        compatibility.zmb((flags & 8192) != 0);
        compatibility.zmd((flags & 16384) != 0);
        compatibility.zmf((flags & 32768) != 0);
      }
      if (size >= Dop2003Size)
      {
        compatibility.zmg((flags & 65536) != 0);
        compatibility.zkw((flags & 131072) != 0);
      }
      if (size >= Dop2007Size)
      {
        compatibility.zjp((flags & 262144) != 0);
        compatibility.zlv((flags & 524288) != 0);
        compatibility.zlq((flags & 1048576) != 0);
        compatibility.zme((flags & 2097152) != 0);
        compatibility.zml((flags & 4194304) != 0);
        compatibility.zmm((flags & 8388608) != 0);
        compatibility.zmh((flags & 16777216) != 0);
        compatibility.zkb((flags & 33554432) != 0);
        compatibility.zll((flags & 67108864) != 0);
        compatibility.zmj((flags & 134217728) != 0);
        compatibility.zkl((flags & 268435456) != 0);
        compatibility.zmn((flags & 536870912) != 0);
        compatibility.zmo((flags & 1073741824) != 0);
        compatibility.zmp((flags & int.MinValue) != 0);
      }
      // Only bit 0 of this word is used, and only for blocks of at least Dop2007Size.
      flags = reader.ReadInt32();
      if (size >= Dop2007Size)
        compatibility.zmc((flags & 1) != 0);
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      flags = reader.ReadInt32();
      document.ViewSetup.DoNotDisplayPageBoundaries = (flags & 131072) != 0;
      settings.zex = (flags & 8388608) != 0;
      // Bit 134217728 guards the four fields below, the same pattern as the view-field guard
      // above; the writer always sets it.
      if ((flags & 134217728) != 0)
      {
        settings.zhs = (flags & 268435456) != 0;
        settings.zht = (flags & 536870912) != 0;
        settings.zhy = (flags & 1073741824) == 0;
        settings.zib = (flags & int.MinValue) != 0;
      }
    }
    // This section starts right after the whole Dop2000Size section, including its final flag
    // word.
    if (size >= Dop2002Size)
    {
      reader.ReadInt32();
      flags = reader.ReadUInt16();
      settings.zfc = (flags & 1) != 0;
      // Inverted: zic is true when bit 8 is clear.
      settings.zic = (flags & 8) == 0;
      settings.zid = (flags & 16) != 0;
      settings.zgr = (flags & 64) != 0;
      settings.zgq = (flags & 128) != 0;
      settings.zfq = (flags & 2048) != 0;
      settings.zfv = (flags & 4096) != 0;
      settings.zfw = (flags & 8192) != 0;
      settings.zfx = (flags & 16384) != 0;
      settings.zfy = (flags & 32768) != 0;
      settings.zix = reader.ReadUInt16();
      reader.ReadUInt16();
      settings.ziy = reader.ReadUInt16();
      settings.zgs = reader.ReadUInt16();
      settings.zif = reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      settings.zie = reader.ReadInt32();
    }
    if (size >= Dop2003Size)
    {
      flags = reader.ReadInt32();
      settings.zgk = (flags & 1) != 0;
      settings.zew = (flags & 4) != 0;
      settings.zhu = (flags & 8) != 0;
      settings.zhz = (flags & 16) != 0;
      // zev is true only when both bit 2 and bit 32 are set.
      settings.zev = (flags & 2) != 0 && (flags & 32) != 0;
      settings.zhw = (flags & 128) != 0;
      settings.zhx = (flags & 256) != 0;
      settings.zfp = (flags & 2048) != 0;
      settings.zfo = (flags & 4096) != 0;
      flags = reader.ReadUInt16();
      settings.zgg = (flags & 1) != 0;
      settings.zfz = (flags & 2) != 0;
      settings.zgh = (flags & 4) != 0;
      settings.zgi = (flags & 8) != 0;
      // Bits 4–6 form a 3-bit value; on write these bits are derived from ProtectionType instead
      // of zgj.
      settings.zgj = (flags & 112) >> 4;
      document.ViewSetup.DisplayBackgroundShape = (flags & 128) != 0;
      reader.ReadUInt16();
      reader.ReadUInt16();
      reader.ReadInt32();
      reader.ReadUInt16();
      reader.ReadUInt16();
      reader.ReadInt32();
    }
    if (size >= Dop2007Size)
    {
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      // The math section is the last part of a block of at least Dop2007Size.
      ReadMathSettings(reader, document);
    }
  }

  /// <summary>
  /// Reads the trailing math section in the same order WriteMathSettings writes it: a flag word, a
  /// font index, two ints, four skipped ints and a final int.
  /// </summary>
  private static void ReadMathSettings(BinaryReader reader, WelriTec.Document document)
  {
    DocumentSettings settings = document.Settings;
    int flags = reader.ReadInt32();
    // Bits 0–1, 2–3 and 4–6 are cast to three different enum types and passed to matching
    // overloads of dax.
    settings.zij.dax((ColorMode) (flags & 3));
    settings.zij.dax((TextDirection3) ((flags & 12) >> 2));
    settings.zij.dax((ImageQuality) ((flags & 112) >> 4));
    settings.zij.dbh((flags & 256) != 0);
    settings.zij.dax((Trend) ((flags & 512) >> 9));
    settings.zij.dbh((Trend) ((flags & 1024) >> 10));
    settings.zij.dax((flags & 2048) != 0);
    settings.zij.dbb((flags & 4096) != 0);
    // The font index is read as a signed 16-bit value.
    int fontIndex = reader.ReadInt16();
    // An index at or past the font list count leaves the setting unchanged instead of looking up a
    // font.
    if (fontIndex < document.FontInfoList.adtk())
      settings.zij.dax(document.FontInfoList.adtm(fontIndex).jbj());
    settings.zij.dau(reader.ReadInt32());
    settings.zij.dbg(reader.ReadInt32());
    reader.ReadInt32();
    reader.ReadInt32();
    reader.ReadInt32();
    reader.ReadInt32();
    settings.zij.dbe(reader.ReadInt32());
  }

  /// <summary>
  /// Maps a 32-bit compatibility word bit by bit onto setter calls; bits 4096, 8192, 16384, 32768
  /// and 1048576 are stored inverted, so their setters get true when the bit is clear. int.MinValue
  /// tests the sign bit, 0x80000000.
  /// </summary>
  private static void ReadCompatibilityFlags(int flags, CompatibilityFlags compatibility)
  {
    compatibility.zjr((flags & 1) != 0);
    compatibility.zjt((flags & 2) != 0);
    compatibility.zjv((flags & 4) != 0);
    compatibility.zjx((flags & 8) != 0);
    compatibility.zjz((flags & 16) != 0);
    compatibility.zka((flags & 32) != 0);
    compatibility.zkc((flags & 64) != 0);
    compatibility.zke((flags & 128) != 0);
    compatibility.zkg((flags & 256) != 0);
    compatibility.zki((flags & 512) != 0);
    compatibility.zkk((flags & 1024) != 0);
    compatibility.zkm((flags & 2048) != 0);
    compatibility.zko((flags & 4096) == 0);
    compatibility.zkp((flags & 8192) == 0);
    compatibility.zkd((flags & 16384) == 0);
    compatibility.zks((flags & 32768) == 0);
    compatibility.zjq((flags & 65536) != 0);
    compatibility.zkv((flags & 131072) != 0);
    compatibility.zkx((flags & 262144) != 0);
    compatibility.zky((flags & 524288) != 0);
    compatibility.zjy((flags & 1048576) == 0);
    compatibility.zkr((flags & 2097152) != 0);
    compatibility.zlb((flags & 4194304) != 0);
    compatibility.zkh((flags & 8388608) != 0);
    compatibility.zld((flags & 16777216) != 0);
    compatibility.zla((flags & 33554432) != 0);
    compatibility.zlg((flags & 67108864) != 0);
    compatibility.zlf((flags & 134217728) != 0);
    compatibility.zli((flags & 268435456) != 0);
    compatibility.zlj((flags & 536870912) != 0);
    compatibility.zlk((flags & 1073741824) != 0);
    compatibility.zkq((flags & int.MinValue) != 0);
  }

  /// <summary>
  /// Writes every section in one pass, with no size checks, so a block written here holds all
  /// fields the reader can gate on. Flag words are built by OR-ing bits into value, which is reset
  /// to zero before each word.
  /// </summary>
  internal static int WriteDocumentSettings(WelriTec.Document document, BinaryWriter writer)
  {
    DocumentSettings settings = document.Settings;
    // Start position, used at the end to report how many bytes this call wrote.
    int start = (int) writer.BaseStream.Position;
    int value = 0;
    value |= settings.zgp ? 1 : 0;
    value |= settings.ziq ? 2 : 0;
    // Bit 4 is set when zft.kfw() returns a non-zero value.
    value |= (int) settings.zft.kfw() != 0 ? 4 : 0;
    value |= (int) document.FootnoteOptions.Position << 5;
    writer.Write((ushort) value);
    value = 0;
    value |= (int) document.FootnoteOptions.RestartRule;
    value |= document.FootnoteOptions.StartNumber << 2;
    writer.Write((ushort) value);
    value = 0;
    // Constant bits 0, 4, 5, 6 and 7 are always set; the reader tests only bits 2048 and above in
    // this word.
    value |= 241;
    value |= !settings.zge ? 2048 : 0;
    value |= settings.zgb ? 4096 : 0;
    value |= settings.zfn ? 16384 : 0;
    value |= settings.zfu ? 32768 : 0;
    writer.Write((ushort) value);
    value = 0;
    // Bit 128 is always set; the reader does not test it.
    value |= 128;
    value |= settings.zim ? 4 : 0;
    value |= settings.zin ? 8 : 0;
    value |= settings.zgm ? 16 : 0;
    value |= settings.zff ? 32 : 0;
    value |= settings.zgo ? 512 : 0;
    value |= settings.zeu ? 1024 : 0;
    value |= settings.zjd() ? 2048 : 0;
    value |= settings.zio ? 4096 : 0;
    value |= settings.zgn ? 16384 : 0;
    value |= settings.zfb ? 32768 : 0;
    writer.Write((ushort) value);
    CompatibilityFlags compatibility = settings.zjf();
    value = EncodeCompatibilityFlags(compatibility);
    // Cast to ushort keeps only the low 16 bits of the compatibility word; e.g. 0x0010F000 is
    // written as 0xF000.
    writer.Write((ushort) value);
    writer.Write((ushort) settings.zga);
    writer.Write((ushort) 0);
    writer.Write((ushort) settings.zgd);
    writer.Write((ushort) settings.zgc);
    writer.Write((ushort) 0);
    DateTimeStore.ias(document.BuiltinDocumentProperties.CreateDate, writer);
    DateTimeStore.ias(document.BuiltinDocumentProperties.LastSaveDate, writer);
    DateTimeStore.ias(document.BuiltinDocumentProperties.LastPrinted, writer);
    // A null or empty revision number writes 1; otherwise short.Parse needs a numeric string
    // within the Int16 range, or it throws.
    if (!String.IsNullOrEmpty(document.BuiltinDocumentProperties.RevisionNumber))
    {
      writer.Write(short.Parse(document.BuiltinDocumentProperties.RevisionNumber));
    }
    else
    {
      writer.Write((short) 1);
    }
    writer.Write(document.BuiltinDocumentProperties.TotalEditingTime.Minutes);
    writer.Write(document.BuiltinDocumentProperties.WordCount);
    writer.Write(document.BuiltinDocumentProperties.CharCount);
    writer.Write((short) 1);
    writer.Write(document.BuiltinDocumentProperties.ParagraphCount);
    value = 0;
    value |= (int) document.EndnoteOptions.RestartRule;
    value |= document.EndnoteOptions.StartNumber << 2;
    writer.Write((ushort) value);
    value = 0;
    value |= (int) document.EndnoteOptions.Position;
    value |= settings.zfa ? 1024 : 0;
    value |= settings.zfe ? 2048 : 0;
    value |= !settings.zha ? 4096 : 0;
    writer.Write((ushort) value);
    // Constant fields in the slots the reader skips before LegacyHash.
    writer.Write(1);
    writer.Write(0);
    writer.Write(0);
    writer.Write((short) 1);
    writer.Write(1);
    writer.Write(1);
    writer.Write((int) document.LegacyHash);
    value = 0;
    value |= (int) document.ViewSetup.DocumentViewType;
    // ZoomPercent is shifted without a mask, so it must fit bits 3–11, 0 to 511; e.g. 100 becomes
    // 800.
    value |= document.ViewSetup.ZoomPercent << 3;
    value |= (int) document.ViewSetup.ZoomType << 12;
    value |= settings.zfj ? 32768 : 0;
    writer.Write((ushort) value);
    value = EncodeCompatibilityFlags(compatibility);
    // Full 32-bit compatibility word, read back by ReadCompatibilityFlags when the size reaches
    // Dop97Size.
    writer.Write((uint) value);
    writer.Write((ushort) settings.zfs);
    value = 0;
    value |= settings.zhb ? 1 : 0;
    value |= (int) settings.zhc << 1;
    value |= settings.zhe ? 8 : 0;
    value |= settings.zhd ? 32 : 0;
    int kinsokuLevel = StringCodec.uqp(settings.zhf);
    // The level from StringCodec.uqp goes into bits 7–9, where the reader takes it with mask 896.
    value |= kinsokuLevel << 7;
    writer.Write((ushort) value);
    // Unused array slots stay '\0', so the arrays are always their full fixed length while the
    // length fields record how many characters count.
    char[] followingChars = new char[FollowingPunctuationLength];
    int followingLength = 0;
    if (settings.zhh != null)
    {
      followingLength = Math.Min(FollowingPunctuationLength, settings.zhh.Length);
      settings.zhh.CopyTo(0, followingChars, 0, followingLength);
    }
    char[] leadingChars = new char[LeadingPunctuationLength];
    int leadingLength = 0;
    if (settings.zhg != null)
    {
      leadingLength = Math.Min(LeadingPunctuationLength, settings.zhg.Length);
      settings.zhg.CopyTo(0, leadingChars, 0, leadingLength);
    }
    writer.Write((short) followingLength);
    writer.Write((short) leadingLength);
    writer.Write(followingChars);
    writer.Write(leadingChars);
    writer.Write((short) settings.zgy);
    writer.Write((short) settings.zgz);
    writer.Write((short) settings.zgt);
    writer.Write((short) settings.zgu);
    value = 0;
    value |= settings.zgw;
    value |= settings.zir ? 128 : 0;
    value |= settings.zgv << 8;
    value |= settings.zgx ? 32768 : 0;
    writer.Write((ushort) value);
    value = 0;
    value |= settings.zil << 1;
    // Together these two bits encode the three protection states: None sets neither, Dirty sets
    // 32, Clean sets 32 and 64.
    value |= settings.zfl != DocumentProtection.None ? 32 : 0;
    value |= settings.zfl == DocumentProtection.Clean ? 64 : 0;
    value |= settings.zfd ? 128 : 0;
    value |= settings.zis ? 256 : 0;
    value |= settings.zip ? 512 : 0;
    // Bit 1024 is always set; the reader does not test it.
    value |= 1024;
    value |= settings.zfg ? 2048 : 0;
    value |= !settings.zfh ? 4096 : 0;
    value |= !settings.zfi ? 8192 : 0;
    writer.Write((ushort) value);
    value = 0;
    writer.Write((ushort) value);
    // These two ushorts and two ints are the 12 bytes the reader skips with ReadBytes(12).
    writer.Write((ushort) 16);
    writer.Write((ushort) 25);
    writer.Write(100);
    writer.Write(25);
    writer.Write(0);
    writer.Write(0);
    writer.Write((int) document.VbaDocumentEvents);
    writer.Write(0);
    writer.Write(new byte[30]);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0);
    writer.Write(0);
    writer.Write(0);
    writer.Write((short) document.FootnoteOptions.NumberFormat);
    writer.Write((short) document.EndnoteOptions.NumberFormat);
    writer.Write((ushort) 0);
    writer.Write((ushort) 0);
    // This zero ushort opens the Dop2000Size section and pairs with the reader's first dropped
    // read there.
    writer.Write((ushort) 0);
    writer.Write((ushort) settings.ziw);
    value = 0;
    value |= settings.zgf ? 2 : 0;
    value |= !settings.zhm ? 512 : 0;
    value |= settings.zhk ? 1024 : 0;
    value |= settings.zhl ? 2048 : 0;
    value |= (int) settings.zhr << 12;
    value |= !settings.zho ? 65536 : 0;
    value |= !settings.zhp ? 131072 : 0;
    value |= settings.zhq << 18;
    // Always sets the guard bit, so the reader applies the view fields of this word.
    value |= 268435456;
    writer.Write(value);
    // Second copy of the compatibility word, which the reader decodes with the same helper as the
    // first.
    value = EncodeCompatibilityFlags(compatibility);
    writer.Write((uint) value);
    // Third compatibility word; its bit-to-getter pairs are set out one by one here, not through
    // EncodeCompatibilityFlags.
    value = 0;
    value |= compatibility.zlm() ? 1 : 0;
    value |= compatibility.zlo() ? 2 : 0;
    value |= compatibility.zlp() ? 4 : 0;
    value |= compatibility.zlq() ? 8 : 0;
    value |= compatibility.zld() ? 16 : 0;
    value |= compatibility.zls() ? 32 : 0;
    value |= compatibility.zlt() ? 64 : 0;
    value |= compatibility.zlv() ? 128 : 0;
    value |= compatibility.zlw() ? 256 : 0;
    value |= compatibility.zka() ? 512 : 0;
    value |= compatibility.zlx() ? 1024 : 0;
    value |= compatibility.zly() ? 2048 : 0;
    value |= compatibility.zjt() ? 4096 : 0;
    value |= compatibility.zma() ? 8192 : 0;
    value |= compatibility.zmc() ? 16384 : 0;
    value |= compatibility.zme() ? 32768 : 0;
    value |= compatibility.zmf() ? 65536 : 0;
    value |= compatibility.zmh() ? 131072 : 0;
    value |= compatibility.zmi() ? 262144 : 0;
    value |= compatibility.zmj() ? 524288 : 0;
    value |= compatibility.zlr() ? 1048576 : 0;
    value |= compatibility.zkk() ? 2097152 : 0;
    value |= compatibility.zmk() ? 4194304 : 0;
    value |= compatibility.zlg() ? 8388608 : 0;
    value |= compatibility.zml() ? 16777216 : 0;
    value |= compatibility.zlb() ? 33554432 : 0;
    value |= compatibility.zlj() ? 67108864 : 0;
    value |= compatibility.zlu() ? 134217728 : 0;
    value |= compatibility.zks() ? 268435456 : 0;
    value |= compatibility.zko() ? 536870912 : 0;
    value |= compatibility.zjz() ? 1073741824 : 0;
    value |= compatibility.zli() ? int.MinValue : 0;
    writer.Write((uint) value);
    value = 0;
    value |= compatibility.zmo() ? 1 : 0;
    writer.Write((uint) value);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    value = 0;
    value |= document.ViewSetup.DoNotDisplayPageBoundaries ? 131072 : 0;
    value |= settings.zex ? 8388608 : 0;
    // Always sets the guard bit that makes the reader apply zhs, zht, zhy and zib.
    value |= 134217728;
    value |= settings.zhs ? 268435456 : 0;
    value |= settings.zht ? 536870912 : 0;
    value |= !settings.zhy ? 1073741824 : 0;
    value |= settings.zib ? int.MinValue : 0;
    writer.Write((uint) value);
    // Zero int that the reader drops at the start of the Dop2002Size section.
    writer.Write(0U);
    value = 0;
    value |= settings.zfc ? 1 : 0;
    value |= !settings.zic ? 8 : 0;
    value |= settings.zid ? 16 : 0;
    value |= settings.zgr ? 64 : 0;
    value |= settings.zgq ? 128 : 0;
    value |= settings.zfq ? 2048 : 0;
    value |= settings.zfv ? 4096 : 0;
    value |= settings.zfw ? 8192 : 0;
    value |= settings.zfx ? 16384 : 0;
    value |= settings.zfy ? 32768 : 0;
    writer.Write((ushort) value);
    writer.Write((ushort) settings.zix);
    writer.Write((ushort) 0);
    writer.Write((ushort) settings.ziy);
    writer.Write((ushort) settings.zgs);
    writer.Write((uint) settings.zif);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write((uint) settings.zie);
    value = 0;
    // Bit 1 is set only for the AllowOnlyReading protection type.
    value |= document.ProtectionType == ProtectionType.AllowOnlyReading ? 1 : 0;
    value |= settings.zev ? 2 : 0;
    value |= settings.zew ? 4 : 0;
    value |= settings.zhu ? 8 : 0;
    value |= settings.zhz ? 16 : 0;
    value |= settings.zhw ? 128 : 0;
    value |= settings.zhx ? 256 : 0;
    value |= settings.zfp ? 2048 : 0;
    value |= settings.zfo ? 4096 : 0;
    writer.Write((uint) value);
    value = 0;
    value |= settings.zgg ? 1 : 0;
    value |= settings.zfz ? 2 : 0;
    value |= settings.zgh ? 4 : 0;
    value |= settings.zgi ? 8 : 0;
    // Bits 4–6 are filled from ProtectionType; e.g. AllowOnlyFormFields gives 32, field value 2,
    // and NoProtection gives 7 when zgi is set, otherwise 3. Values outside the five listed cases
    // throw InvalidOperationException.
    switch (document.ProtectionType)
    {
      case ProtectionType.NoProtection:
        value |= settings.zgi ? 112 : 48;
        break;
      case ProtectionType.AllowOnlyRevisions:
        break;
      case ProtectionType.AllowOnlyComments:
        value |= 16;
        break;
      case ProtectionType.AllowOnlyFormFields:
        value |= 32;
        break;
      case ProtectionType.AllowOnlyReading:
        value |= 48;
        break;
      default:
        throw new InvalidOperationException();
    }
    value |= document.ViewSetup.DisplayBackgroundShape ? 128 : 0;
    writer.Write((ushort) value);
    writer.Write((ushort) 0);
    writer.Write((ushort) 0);
    writer.Write(0U);
    writer.Write((ushort) 0);
    writer.Write((ushort) 0);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    // The math section comes last, matching the reader's order for blocks of at least Dop2007Size.
    WriteMathSettings(writer, document);
    // Byte count written by this call, measured from the saved start position.
    return (int) writer.BaseStream.Position - start;
  }

  /// <summary>
  /// Mirrors ReadMathSettings: getters fill bits 0–1, 2–3, 4–6, 8, 9, 10, 11 and 12, followed by
  /// the font index and the remaining integer fields.
  /// </summary>
  private static void WriteMathSettings(BinaryWriter writer, WelriTec.Document document)
  {
    DocumentSettings settings = document.Settings;
    int flags = 0;
    flags |= (int) settings.zij.daw();
    flags |= (int) settings.zij.day() << 2;
    flags |= (int) settings.zij.daz() << 4;
    flags |= settings.zij.dbk() ? 256 : 0;
    flags |= (int) settings.zij.dbe() << 9;
    flags |= (int) settings.zij.dbb() << 10;
    flags |= settings.zij.dbh() ? 2048 : 0;
    flags |= settings.zij.dba() ? 4096 : 0;
    writer.Write((uint) flags);
    // The font from zij.dax() is turned back into a list index by adtm and written as an unsigned
    // 16-bit value.
    writer.Write((ushort) document.FontInfoList.adtm(settings.zij.dax()));
    writer.Write((uint) settings.zij.dbf());
    writer.Write((uint) settings.zij.dbg());
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write(0U);
    writer.Write((uint) settings.zij.dbl());
  }

  /// <summary>
  /// Packs compatibility getters into one 32-bit word, with the five inverted bits set when their
  /// getter is false; with every getter false the result is 0x0010F000. The sign bit comes from
  /// int.MinValue, so casting to uint writes 0x80000000 for it.
  /// </summary>
  private static int EncodeCompatibilityFlags(CompatibilityFlags compatibility)
  {
    int flags = 0;
    flags |= compatibility.zjq() ? 1 : 0;
    flags |= compatibility.zjs() ? 2 : 0;
    flags |= compatibility.zju() ? 4 : 0;
    flags |= compatibility.zjw() ? 8 : 0;
    flags |= compatibility.zjy() ? 16 : 0;
    flags |= compatibility.zjx() ? 32 : 0;
    flags |= compatibility.zkb() ? 64 : 0;
    flags |= compatibility.zkd() ? 128 : 0;
    flags |= compatibility.zkf() ? 256 : 0;
    flags |= compatibility.zkh() ? 512 : 0;
    flags |= compatibility.zkj() ? 1024 : 0;
    flags |= compatibility.zkl() ? 2048 : 0;
    flags |= !compatibility.zkn() ? 4096 : 0;
    flags |= !compatibility.zkg() ? 8192 : 0;
    flags |= !compatibility.zkq() ? 16384 : 0;
    flags |= !compatibility.zkr() ? 32768 : 0;
    flags |= compatibility.zkt() ? 65536 : 0;
    flags |= compatibility.zku() ? 131072 : 0;
    flags |= compatibility.zkw() ? 262144 : 0;
    flags |= compatibility.zkx() ? 524288 : 0;
    flags |= !compatibility.zkz() ? 1048576 : 0;
    flags |= compatibility.zjr() ? 2097152 : 0;
    flags |= compatibility.zla() ? 4194304 : 0;
    flags |= compatibility.zkm() ? 8388608 : 0;
    flags |= compatibility.zlc() ? 16777216 : 0;
    flags |= compatibility.zle() ? 33554432 : 0;
    flags |= compatibility.zlf() ? 67108864 : 0;
    flags |= compatibility.zlh() ? 134217728 : 0;
    flags |= compatibility.zke() ? 268435456 : 0;
    flags |= compatibility.zkp() ? 536870912 : 0;
    flags |= compatibility.zky() ? 1073741824 : 0;
    flags |= compatibility.zll() ? int.MinValue : 0;
    return flags;
  }

  /// <summary>
  /// Checks the thresholds from largest to smallest and calls zjd with the result of one member of
  /// the compatibility object; e.g. size 600 reaches Dop2002Size but not Dop2003Size, so zmg is
  /// used. Below Dop2000Size, zjd is not called at all.
  /// </summary>
  private static void ApplyVersionCompatibility(DocumentSettings settings, int size)
  {
    if (size >= Dop2007Size)
      settings.zjd(settings.zjf().zmu());
    else if (size >= Dop2003Size)
      settings.zjd(settings.zjf().zmt());
    else if (size >= Dop2002Size)
      settings.zjd(settings.zjf().zmg());
    else if (size >= Dop2000Size)
      settings.zjd(settings.zjf().zln());
    // Runs for every block size, including sizes below every threshold.
    settings.zjf().zmr(true);
  }
}
