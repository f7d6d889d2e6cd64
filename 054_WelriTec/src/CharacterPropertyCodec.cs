/*
 * Converts character formatting between in-memory format objects and a binary stream of property
 * ids with payloads, in both directions. On the write side, GetFormatBytes and WriteRun set
 * currentFormat and currentFont, and WriteCharacterProperties and WriteFontProperties then emit
 * one property per attribute key. On the read side, the IAttributeHandler callback is given one
 * property id and a BinaryReader at a time, reads that property's payload, and stores it on
 * currentFormat or currentFont. Both directions share the mutable fields below, so one instance
 * handles one run at a time. Reading a character style id needs fontIndexMap, which only
 * Initialize or InitializeFromRun set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Mirrors each property between writing and reading, so a change to one side's payload layout or
/// scaling needs the same change on the other side.
/// </summary>
internal class CharacterPropertyCodec : PropertyCodecBase, IAttributeHandler
{
    #region 构造函数

    /// <summary>
    /// Uses parser.Document as the target document and then runs the same field setup as the
    /// chained constructor.
    /// </summary>
    internal CharacterPropertyCodec(ConversionContext parser, StringTable level)
        : this(parser.Document, parser, level)
    {
        conversionContext = parser;
        chunkWriter = new ChunkWriter(this, null);
    }

    internal CharacterPropertyCodec(Document doc, ConversionContext parser, StringTable parserLevel)
        : base(doc, parserLevel)
    {
        conversionContext = parser;
        chunkWriter = new ChunkWriter(this, null);
    }
    #endregion

    #region 公有方法

    /// <summary>
    /// Stores the style-name-to-id map, the format to fill and the FormatState before handing the
    /// bytes to the ChunkWriter, which was built around this instance, so these fields already hold
    /// the new run's state when the bytes are processed.
    /// </summary>
    internal void Initialize(byte[] bytes, CharacterFormat runProp, FormatState pResult, Dictionary<string, int> styleIndexMap)
    {
        fontIndexMap = styleIndexMap;
        currentFormat = runProp;
        currentFont = pResult;
        chunkWriter.ksu(bytes);
    }

    /// <summary>
    /// Unlike Initialize, this leaves currentFont as it was, so the FormatState cases in the read
    /// callback act on whatever state an earlier call left there, or do nothing when it is null.
    /// </summary>
    internal void InitializeFromRun(byte[] bytes, TableStyle2 paraRun, Dictionary<string, int> styleIndexMap)
    {
        fontIndexMap = styleIndexMap;
        currentRun = paraRun;
        currentFormat = paraRun.RunPr;
        chunkWriter.ksu(bytes);
    }

    internal AttributeValue3 WriteFormatBlock(CharacterFormat runProp, FormatState pResult, bool fRM)
    {
        return new AttributeValue3(GetFormatBytes(runProp, pResult, fRM));
    }

    /// <summary>
    /// A true fRM makes WriteCharacterProperties emit CFFldVanish before any other character
    /// property; the FormatState given here feeds the groups written by WriteFontProperties.
    /// </summary>
    internal byte[] GetFormatBytes(CharacterFormat runProp, FormatState pResult, bool fRM)
    {
        currentFont = pResult;
        hasTrailingData = fRM;
        return dkn((WordAttrCollection)runProp);
    }

    /// <summary>
    /// Rewinds the stream to position 0 so each call starts a fresh buffer, then writes the run's
    /// own format followed by one nested block per conditional entry.
    /// </summary>
    internal byte[] WriteRun(TableStyle2 paraRun)
    {
        writer.BaseStream.Position = 0L;
        currentFormat = paraRun.RunPr;
        dkn();
        // Entries without their own character format are skipped, so they produce no CCnf block at
        // all.
        foreach (BorderStyle5 name in paraRun.GetEntries().Keys)
        {
            FormatRule entry = paraRun.GetEntries()[name];
            if (entry.RunPr != null)
            {
                // The position returned when the CCnf block is opened is passed back after the
                // entry's properties are written, which closes that block. Keep the three calls in
                // this order.
                long endPosition = dkn(PropertyId2.CCnf, name);
                currentFormat = entry.RunPr;
                dkn();
                dkn(endPosition);
            }
        }
        // After the loop, currentFormat still points at the last entry's format, not at the run's
        // own format.
        return dko();
    }

    #endregion

    #region 非公有方法

    /// <summary>
    /// 转换attr属性，将其内容生成prc的二进制流
    /// </summary>
    protected override void WriteCharacterProperties()
    {
        // The three values in headerOffsets are 16, 202 and 402, the same group numbers that
        // WriteFontProperties handles.
        dkn(headerOffsets);
        if (hasTrailingData)
        {
            dkq(PropertyId2.CFFldVanish, (object)true);
        }
        if (currentFormat == null)
            return;

        // When a tracked format change applies, the loop below writes the format returned by
        // FormatRevision. A clone of the current format, combined with that revision, is kept and
        // written afterward under CPropRMark.
        WordAttrCollection formatRevision = null;
        if ((currentFormat as CharacterFormat).IsChangedFormat && !dlf())
        {
            WordAttrCollection revised = currentFormat.Clone() as WordAttrCollection;
            revised.aok(dkh.OwnerBase);
            revised.dbi((FormatBase)currentFormat.FormatRevision.abui());
            formatRevision = revised;
            currentFormat = currentFormat.FormatRevision.abui();
        }

        // The character style is written as its StyleDocId. If no style with that name exists in
        // the document, no CIstd is emitted.
        CharacterFormat charFormat = currentFormat as CharacterFormat;
        if (charFormat != null && !string.IsNullOrEmpty(charFormat.CharStyleName))
        {
            Style charStyle = currentFormat.Document.Styles.DocStyleCollection.FindByName(charFormat.CharStyleName);
            if (charStyle != null)
            {
                dkx(PropertyId2.CIstd, (object)charStyle.StyleDocId);
            }
        }

        // Attributes are visited by index. dlb is called for every key before the switch, and keys
        // with no case below get only that call.
        for (int i = 0; i < currentFormat.Count; i++)
        {
            int key = currentFormat.jcq(i);
            object val = currentFormat.jcr(i);
            dlb(key);
            switch (key)
            {
                case 10:
                    dku(PropertyId2.CFSpecVanish, val);
                    break;
                case 20:
                    {
                        // Only colours present in the ColorConverter2.acgd list can be written, as
                        // their position in it. Any other colour drops the highlight. The reader
                        // at CHighlight indexes the same list.
                        int colorIndex = ColorConverter2.acgd.IndexOf((Color)val);
                        if (colorIndex >= 0)
                        {
                            dlb(PropertyId2.CHighlight, (object)colorIndex);
                        }
                    }
                    break;
                case 30:
                    dkz(PropertyId2.CRsidProp, val);
                    break;
                case 40:
                    dkz(PropertyId2.CRsidText, val);
                    break;
                case 45:
                    dku(PropertyId2.CLbcCRJ, val);
                    break;
                case 60:
                    WriteToggle(60, PropertyId2.CFBold, val);
                    break;
                case 70:
                    WriteToggle(70, PropertyId2.CFItalic, val);
                    break;
                case 80:
                    WriteToggle(80, PropertyId2.CFStrike, val);
                    break;
                case 90:
                    dku(PropertyId2.CFOutline, val);
                    break;
                case 100:
                    WriteToggle(100, PropertyId2.CFShadow, val);
                    break;
                case 110:
                    WriteToggle(110, PropertyId2.CFSmallCaps, val);
                    break;
                case 120:
                    WriteToggle(120, PropertyId2.CFCaps, val);
                    break;
                case 130:
                    WriteToggle(130, PropertyId2.CFVanish, val);
                    break;
                case 140:
                    dku(PropertyId2.CKul, val);
                    break;
                case 150:
                    // The factor 20 mirrors the reader's division at CDxaSpace, where a stored 30
                    // is read back as 1.5.
                    dkn(PropertyId2.CDxaSpace, val, 20f);
                    break;
                case 160:
                    dla(PropertyId2.CIco, val);
                    break;
                case 170:
                    dku(PropertyId2.CFEmboss, val);
                    break;
                case 180:
                    dku(PropertyId2.CFImprint, val);
                    break;
                case 190:
                    // The factor 2 matches the reader's halving at CHps, where a stored 22 is read
                    // back as 11.
                    dkn(PropertyId2.CHps, val, 2f);
                    break;
                case 200:
                    dkn(PropertyId2.CHpsPos, val, 2f);
                    break;
                case 210:
                    dku(PropertyId2.CIss, val);
                    break;
                case 220:
                    dkn(PropertyId2.CHpsKern, val, 2f);
                    break;
                case 230:
                    WriteFontName(PropertyId2.CRgFtc0, val);
                    break;
                case 235:
                    WriteFontName(PropertyId2.CRgFtc1, val);
                    break;
                case 240:
                    WriteFontName(PropertyId2.CRgFtc2, val);
                    break;
                case 250:
                    WriteToggle(250, PropertyId2.CFBoldBi, val);
                    break;
                case 260:
                    WriteToggle(260, PropertyId2.CFItalicBi, val);
                    break;
                case 265:
                    dku(PropertyId2.CFBiDi, val);
                    break;
                case 268:
                    dku(PropertyId2.CFComplexScripts, val);
                    break;
                case 270:
                    WriteFontName(PropertyId2.CFtcBi, val);
                    break;
                case 290:
                    dkx(PropertyId2.CCharScale, val);
                    break;
                case 300:
                    dku(PropertyId2.CFDStrike, val);
                    break;
                case 310:
                    dku(PropertyId2.CSfxText, val);
                    break;
                case 330:
                    dku(PropertyId2.CFUsePgsuSettings, val);
                    break;
                case 340:
                    dkx(PropertyId2.CLidBi, val);
                    break;
                case 350:
                    dkn(PropertyId2.CHpsBi, val, 2f);
                    break;
                case 360:
                    dkp(PropertyId2.CBrc80, val, 8f);
                    break;
                case 370:
                    dkv(PropertyId2.CShd80, val);
                    break;
                case 380:
                    // With NoProof set, both locale slots are written as 1024, whatever value the
                    // format holds. The readers of the *_80 locale ids ignore 1024, so this value
                    // is not stored as a locale on reading.
                    if (!CurrentCharacterFormat.IsNoProof)
                    {
                        dkx(PropertyId2.CRgLid0_80, val);
                        // The second slot is written only when the ASCII and Far East locales
                        // differ, and its value is taken from key 390 rather than from the current
                        // attribute.
                        if (CurrentCharacterFormat.LocaleIdASCII != CurrentCharacterFormat.LocaleIdFarEast)
                        {
                            dkx(PropertyId2.CRgLid1_80, CurrentCharacterFormat.dbf(390));
                        }
                    }
                    else
                    {
                        dkx(PropertyId2.CRgLid0_80, (object)1024);
                        dkx(PropertyId2.CRgLid1_80, (object)1024);
                    }
                    break;
                case 400:
                    dku(PropertyId2.CIdctHint, val);
                    break;
                case 440:
                    dku(PropertyId2.CFNoProof, val);
                    break;
                case 450:
                    dkw(PropertyId2.CCvUl, val);
                    break;
                case 460:
                    // CHresi carries two single bytes, the rule from key 460 and the character
                    // from key 470. The reader at CHresi reads both back in this order, so key 470
                    // is written only together with 460.
                    if (currentFormat.jci(460))
                    {
                        writer.hwc(PropertyId2.CHresi);
                        SpacingRule rule = (SpacingRule)currentFormat.dbg(460);
                        writer.Write((byte)rule);
                        int hyphenChar = (int)currentFormat.dbg(470);
                        writer.Write((byte)hyphenChar);
                    }
                    break;
                case 480:
                    dkz(PropertyId2.CPbiIBullet, val);
                    break;
                case 490:
                    dkx(PropertyId2.CPbiGrf, val);
                    break;
                case 770:
                    {
                        // The default alignment kind is not written, so reading it back leaves key
                        // 770 unset rather than set to the default.
                        AlignmentKind2 kind = (AlignmentKind2)val;
                        if (kind != default(AlignmentKind2))
                        {
                            dku(PropertyId2.CKcd, (object)(byte)kind);
                        }
                    }
                    break;
                case 780:
                    WriteBorderFlags((BorderFlags)val);
                    break;
                case 10012:
                    // Revision keys are written only when the matching flag is also set;
                    // WriteRevision additionally needs the revision object to exist.
                    if (CurrentCharacterFormat.IsDeleteRevision)
                    {
                        WriteRevision(false);
                    }
                    break;
                case 10014:
                    if (CurrentCharacterFormat.IsInsertRevision)
                    {
                        WriteRevision(true);
                    }
                    break;
            }
        }

        dlg();
        // At this point currentFormat is replaced by the saved clone and stays set to it after the
        // method returns.
        if (formatRevision != null)
        {
            currentFormat = formatRevision;
            dkn(PropertyId2.CPropRMark, PropertyId2.CWall);
        }
    }

    /// <summary>
    /// Turns a toggle into a relative value when a reference exists. If the character style sets
    /// the key, the result is pvu when this format's own value equals the style's and pvv when it
    /// differs; otherwise the base format is compared the same way. ToToggle reads 128 as pvu and
    /// 129 as pvv. For example, bold set in both the style and the run gives pvu.
    /// </summary>
    private void WriteToggle(short key, PropertyId2 sprm, object val)
    {
        ToggleValue toggle = (ToggleValue)val;
        CharacterFormat format = currentFormat as CharacterFormat;
        // Formats owned by a list level skip this resolution and write the value they already
        // hold.
        if (!(format.OwnerBase is ListLevel))
        {
            Style style = dkh.Styles.FindByName(format.CharStyleName);
            CharacterFormat baseFormat = format.BaseFormat as CharacterFormat;
            bool ownValue = format.ajng(key);
            if (style != null && style.CharacterFormat.HasValue(key))
            {
                toggle = ownValue == style.CharacterFormat.ajng(key) ? ToggleValue.pvu : ToggleValue.pvv;
            }
            else if (baseFormat != null && baseFormat.HasValue(key))
            {
                toggle = ownValue == baseFormat.ajng(key) ? ToggleValue.pvu : ToggleValue.pvv;
            }
            else if (!ReferenceEquals(val, ToggleValue.pvt) && !ReferenceEquals(val, ToggleValue.pvs))
            {
                toggle = ownValue ? ToggleValue.pvv : ToggleValue.pvu;
            }
        }
        // A null toggle emits nothing for this key.
        if (toggle != null)
        {
            dku(sprm, toggle);
        }
    }

    /// <summary>
    /// 根据当前的类型转换
    /// </summary>
    protected override void WriteFontProperties(int type)
    {
        // Each group number writes a fixed set of properties. Any other number throws, so adding a
        // value to headerOffsets needs a matching case here.
        switch (type)
        {
            case 16:
                if (currentFont == null)
                    return;
                if (currentFont.Index != -1)
                {
                    writer.hwf(PropertyId2.CPicLocation, currentFont.Index);
                }
                // As written here, CFOle2 carries the Hidden flag and CFData the Italic flag. The
                // reader restores them from the same ids.
                if (currentFont.Hidden)
                {
                    writer.hwc(PropertyId2.CFOle2, 1);
                }
                if (currentFont.Italic)
                {
                    writer.hwc(PropertyId2.CFData, 1);
                }
                // A symbol is written only with both a non-zero character and a font name.
                if (currentFont.Symbol == 0 || string.IsNullOrEmpty(currentFont.afbl))
                    return;
                writer.hwc(PropertyId2.CSymbol);
                // The 4-byte payload is the font's table index in bytes 0 to 1 and the symbol
                // character's two bytes in 2 to 3, in BitConverter's byte order. The reader at
                // CSymbol reads them back as two UInt16 values.
                byte[] content = new byte[4];
                short fontId = (short)conversionContext.GetOrAddIndex(currentFont.afbl);
                BitConverter.GetBytes(fontId).CopyTo(content, 0);
                byte[] symbol = BitConverter.GetBytes(currentFont.Symbol);
                content[2] = symbol[0];
                content[3] = symbol[1];
                writer.Write(content);
                return;
            // Bold goes out as CFSpec and Strike as CFObj. The reader sets Bold itself whenever a
            // picture location or symbol is read, so those runs get CFSpec written again.
            case 202:
                if (currentFont == null)
                    return;
                if (currentFont.Bold)
                {
                    writer.hwc(PropertyId2.CFSpec, 1);
                }
                if (currentFont.Strike)
                {
                    writer.hwc(PropertyId2.CFObj, 1);
                }
                return;
            // Writes colour, shading, border and both locale ids in the newer property forms,
            // reading the values from keys 160, 370, 360, 380 and 390 of the current format.
            case 402:
                dkr(PropertyId2.CCv, 160);
                dkx(PropertyId2.CShd, 370);
                dlc(PropertyId2.CBrc, 360);
                dkx(PropertyId2.CRgLid0, CurrentCharacterFormat.dbf(380));
                dkx(PropertyId2.CRgLid1, CurrentCharacterFormat.dbf(390));
                return;
            default:
                throw new InvalidOperationException(string.Format("Unknown property group {0}.", type));
        }
    }

    /// <summary>
    /// A null font name emits nothing. Otherwise the name becomes an id, through StringCodec3 when
    /// dld() is true and through the context's font table otherwise, which may add the name.
    /// </summary>
    private void WriteFontName(PropertyId2 sprm, object val)
    {
        if (val == null)
            return;
        string fontName = (string)val;
        writer.hwd(sprm, dld() ? StringCodec3.ahhl(fontName) : conversionContext.GetOrAddIndex(fontName));
    }

    /// <summary>
    /// Does nothing when the requested revision object is missing, even if the revision flag is
    /// set. Otherwise it writes the mark flag as 129, the author's index from dkf, and the time in
    /// DOS date-time form.
    /// </summary>
    private void WriteRevision(bool insertion)
    {
        CloneableWrapper revision = insertion ? CurrentCharacterFormat.InsertRevision : CurrentCharacterFormat.DeleteRevision;
        if (revision == null)
            return;
        writer.hwc(insertion ? PropertyId2.CFRMarkIns : PropertyId2.CFRMarkDel, 129);
        int authorIndex = dkf.GetIndex(revision.ntn());
        writer.hwd(insertion ? PropertyId2.CIbstRMark : PropertyId2.CIbstRMarkDel, authorIndex);
        writer.hwc(insertion ? PropertyId2.CDttmRMark : PropertyId2.CDttmRMarkDel);
        DosDateTimeConverter.WriteDosTimeValue(revision.ntp(), writer);
    }

    /// <summary>
    /// Returns true for every id it recognises and false for all others. Before the Final pass it
    /// returns true at once without touching the reader.
    /// </summary>
    bool IAttributeHandler.__n5feceb66ffc86f38d952786c(PropertyId2 ch, ReadPass source, int cb, BinaryReader br)
    {
        if (source != ReadPass.Final)
            return true;

        // The reader is stored in a field so the helper methods below can read the rest of the
        // payload.
        reader = br;
        switch (ch)
        {
            // These ids are accepted without reading or storing anything.
            case PropertyId2.None:
            case PropertyId2.CFFldVanish:
            case PropertyId2.CFWebHidden:
            case PropertyId2.CNeedFontFixup:
            case PropertyId2.CFSdtVanish:
            case PropertyId2.CIdslRMark:
            case PropertyId2.CIdslRMarkDel:
            case PropertyId2.CCpg:
            case PropertyId2.CIcoBi:
            case PropertyId2.CRsidRMDel:
            case PropertyId2.CMathPr:
            case PropertyId2.CMajority:
            case PropertyId2.CMajority50:
            case PropertyId2.CPropRMark90:
            case PropertyId2.CDispFldRMark:
                return true;
            case PropertyId2.CFRMarkDel:
                // Insertion and deletion marks exclude each other. Whichever is read first is
                // kept, and a later mark of the other kind is ignored.
                if (reader.ReadByte() != 0 && !CurrentCharacterFormat.IsInsertRevision)
                {
                    CurrentCharacterFormat.IsDeleteRevision = true;
                    CurrentCharacterFormat.DeleteRevision = new CloneableWrapper(RevisionKind.Deletion);
                }
                return true;
            case PropertyId2.CFRMarkIns:
                if (reader.ReadByte() != 0 && !CurrentCharacterFormat.IsDeleteRevision)
                {
                    CurrentCharacterFormat.IsInsertRevision = true;
                    CurrentCharacterFormat.InsertRevision = new CloneableWrapper(RevisionKind.Insertion);
                }
                return true;
            case PropertyId2.CFData:
                if (currentFont != null)
                {
                    currentFont.Italic = reader.ReadByte() == 1;
                }
                return true;
            case PropertyId2.CFOle2:
                if (currentFont != null)
                {
                    currentFont.Hidden = reader.ReadByte() == 1;
                }
                return true;
            case PropertyId2.CFSpecVanish:
                // Each toggle byte goes through ToToggle, so 0, 1, 128 and 129 keep their distinct
                // meanings and any other byte counts as 1.
                currentFormat.SetAttr(10, ToToggle(reader.ReadByte(), 10));
                return true;
            case PropertyId2.CFBold:
                currentFormat.SetAttr(60, ToToggle(reader.ReadByte(), 60));
                return true;
            case PropertyId2.CFItalic:
                currentFormat.SetAttr(70, ToToggle(reader.ReadByte(), 70));
                return true;
            case PropertyId2.CFStrike:
                currentFormat.SetAttr(80, ToToggle(reader.ReadByte(), 80));
                return true;
            case PropertyId2.CFOutline:
                currentFormat.SetAttr(90, ToToggle(reader.ReadByte(), 90));
                return true;
            case PropertyId2.CFShadow:
                currentFormat.SetAttr(100, ToToggle(reader.ReadByte(), 100));
                return true;
            case PropertyId2.CFSmallCaps:
                currentFormat.SetAttr(110, ToToggle(reader.ReadByte(), 110));
                return true;
            case PropertyId2.CFCaps:
                currentFormat.SetAttr(120, ToToggle(reader.ReadByte(), 120));
                return true;
            case PropertyId2.CFVanish:
                currentFormat.SetAttr(130, ToToggle(reader.ReadByte(), 130));
                return true;
            case PropertyId2.CFImprint:
                currentFormat.SetAttr(180, ToToggle(reader.ReadByte(), 180));
                return true;
            case PropertyId2.CFSpec:
                if (currentFont != null)
                {
                    currentFont.Bold = reader.ReadByte() == 1;
                }
                return true;
            case PropertyId2.CFObj:
                if (currentFont != null)
                {
                    currentFont.Strike = reader.ReadByte() == 1;
                }
                return true;
            case PropertyId2.CFEmboss:
                currentFormat.SetAttr(170, ToToggle(reader.ReadByte(), 170));
                return true;
            case PropertyId2.CFBiDi:
                currentFormat.SetAttr(265, ToToggle(reader.ReadByte(), 265));
                return true;
            case PropertyId2.CFBoldBi:
                currentFormat.SetAttr(250, ToToggle(reader.ReadByte(), 250));
                return true;
            case PropertyId2.CFItalicBi:
                currentFormat.SetAttr(260, ToToggle(reader.ReadByte(), 260));
                return true;
            case PropertyId2.CFUsePgsuSettings:
                currentFormat.SetAttr(330, ToToggle(reader.ReadByte(), 330));
                return true;
            case PropertyId2.CFNoProof:
                currentFormat.SetAttr(440, ToToggle(reader.ReadByte(), 440));
                return true;
            case PropertyId2.CFComplexScripts:
                currentFormat.SetAttr(268, ToToggle(reader.ReadByte(), 268));
                return true;
            case PropertyId2.CSfxText:
                currentFormat.SetAttr(310, (object)(TextEffect)reader.ReadByte());
                return true;
            case PropertyId2.CIdctHint:
                currentFormat.SetAttr(400, (object)(int)reader.ReadByte());
                return true;
            case PropertyId2.CLbcCRJ:
                currentFormat.SetAttr(45, (object)(BreakClearType)reader.ReadByte());
                return true;
            case PropertyId2.CHighlight:
                {
                    int colorIndex = reader.ReadByte();
                    // An index past the end of the colour list is ignored and leaves key 20 as it
                    // was.
                    if (colorIndex < ColorConverter2.acgd.Count)
                    {
                        Color highlight = ColorConverter2.acgd[colorIndex];
                        currentFormat.SetAttr(20, (object)highlight);
                    }
                }
                return true;
            case PropertyId2.CKcd:
                currentFormat.SetAttr(770, (object)(AlignmentKind2)br.ReadByte());
                return true;
            case PropertyId2.CKul:
                currentFormat.SetAttr(140, (object)ToUnderline(reader.ReadByte()));
                return true;
            case PropertyId2.CIco:
                currentFormat.SetAttr(160, (object)ColorCodec.pga((BitFlag)reader.ReadByte()));
                return true;
            case PropertyId2.CIss:
                currentFormat.SetAttr(210, (object)(VerticalAlignment)reader.ReadByte());
                return true;
            case PropertyId2.CFDStrike:
                currentFormat.SetAttr(300, ToToggle(reader.ReadByte(), 300));
                return true;
            case PropertyId2.CWall:
                // The byte is read and discarded.
                reader.ReadByte();
                return true;
            case PropertyId2.CIbstRMark:
                ReadRevisionAuthor(CurrentCharacterFormat.InsertRevision);
                return true;
            case PropertyId2.CHpsPos:
                // Position is read as signed and kerning as unsigned, both halved, so a stored 24
                // becomes 12.
                currentFormat.SetAttr(200, (object)(reader.ReadInt16() / 2f));
                return true;
            case PropertyId2.CHpsKern:
                currentFormat.SetAttr(220, (object)(reader.ReadUInt16() / 2f));
                return true;
            case PropertyId2.CHresi:
                currentFormat.SetAttr(460, (object)(SpacingRule)reader.ReadByte());
                currentFormat.SetAttr(470, (object)(int)reader.ReadByte());
                return true;
            case PropertyId2.CCharScale:
                currentFormat.SetAttr(290, (object)(short)reader.ReadUInt16());
                return true;
            case PropertyId2.CLidBi:
                currentFormat.SetAttr(340, (object)(short)reader.ReadUInt16());
                return true;
            case PropertyId2.CIbstRMarkDel:
                ReadRevisionAuthor(CurrentCharacterFormat.DeleteRevision);
                return true;
            case PropertyId2.CShd80:
                dkr(370);
                return true;
            case PropertyId2.CRgLid0_80:
                {
                    int lid = reader.ReadUInt16();
                    // 1024 is the value the writer uses for NoProof runs, so it is not stored as a
                    // locale.
                    if (lid != 1024)
                    {
                        currentFormat.SetAttr(380, (object)(short)lid);
                    }
                }
                return true;
            case PropertyId2.CRgLid1_80:
                {
                    int lid = reader.ReadUInt16();
                    if (lid != 1024)
                    {
                        currentFormat.SetAttr(390, (object)(short)lid);
                    }
                }
                return true;
            case PropertyId2.CRgLid0:
                currentFormat.SetAttr(380, (object)(short)reader.ReadUInt16());
                return true;
            case PropertyId2.CRgLid1:
                currentFormat.SetAttr(390, (object)(short)reader.ReadUInt16());
                return true;
            case PropertyId2.CPbiGrf:
                currentFormat.SetAttr(490, (object)(LanguageCode)reader.ReadInt16());
                return true;
            case PropertyId2.CIstd:
                {
                    // Maps the id back to a name by scanning fontIndexMap for the first entry with
                    // that value, so fontIndexMap must have been set by Initialize or
                    // InitializeFromRun. The name is applied only if the document has a character
                    // style with it.
                    int styleId = reader.ReadInt16();
                    string styleName = string.Empty;
                    foreach (KeyValuePair<string, int> entry in fontIndexMap)
                    {
                        if (entry.Value == styleId)
                        {
                            styleName = entry.Key;
                            break;
                        }
                    }
                    if (currentFormat.Document.Styles.FindByName(styleName, StyleType.CharacterStyle) != null)
                    {
                        (currentFormat as CharacterFormat).CharStyleName = styleName;
                    }
                }
                return true;
            case PropertyId2.CFtcDefault:
                {
                    // A single default font index fills all four font slots, keys 230, 270, 235
                    // and 240.
                    string fontName = conversionContext.NameAt(reader.ReadInt16());
                    currentFormat.SetAttr(230, fontName);
                    currentFormat.SetAttr(270, fontName);
                    currentFormat.SetAttr(235, fontName);
                    currentFormat.SetAttr(240, fontName);
                }
                return true;
            case PropertyId2.CLid:
                {
                    // One locale id fills keys 380, 340 and 390.
                    short lid = (short)reader.ReadUInt16();
                    currentFormat.SetAttr(380, (object)lid);
                    currentFormat.SetAttr(340, (object)lid);
                    currentFormat.SetAttr(390, (object)lid);
                }
                return true;
            case PropertyId2.CHps:
            // Both size ids store to key 190 as half the raw value.
            case PropertyId2.CHpsNew50:
                currentFormat.SetAttr(190, (object)(reader.ReadUInt16() / 2f));
                return true;
            case PropertyId2.CRgFtc0:
                SetFontName(230, reader.ReadInt16());
                return true;
            case PropertyId2.CRgFtc1:
                SetFontName(235, reader.ReadInt16());
                return true;
            case PropertyId2.CRgFtc2:
                SetFontName(240, reader.ReadInt16());
                return true;
            case PropertyId2.CFtcBi:
                SetFontName(270, reader.ReadInt16());
                return true;
            case PropertyId2.CHpsBi:
                currentFormat.SetAttr(350, (object)(reader.ReadUInt16() / 2f));
                return true;
            case PropertyId2.CDttmRMark:
                ReadRevisionTime(CurrentCharacterFormat.InsertRevision);
                return true;
            case PropertyId2.CObjLocation:
                if (currentFont != null)
                {
                    currentFont.Index = reader.ReadInt32();
                }
                return true;
            case PropertyId2.CRsidProp:
                currentFormat.SetAttr(30, (object)reader.ReadInt32());
                return true;
            case PropertyId2.CRsidText:
                currentFormat.SetAttr(40, (object)reader.ReadInt32());
                return true;
            case PropertyId2.CDttmRMarkDel:
                ReadRevisionTime(CurrentCharacterFormat.DeleteRevision);
                return true;
            case PropertyId2.CBrc80:
                dkz(360);
                return true;
            case PropertyId2.CCv:
                currentFormat.SetAttr(160, (object)ColorCodec.pgb(reader.ReadInt32()));
                return true;
            case PropertyId2.CCvUl:
                currentFormat.SetAttr(450, (object)ColorCodec.pgb(reader.ReadInt32()));
                return true;
            case PropertyId2.CPbiIBullet:
                currentFormat.SetAttr(480, (object)reader.ReadInt32());
                return true;
            case PropertyId2.CPicLocation:
                if (currentFont != null)
                {
                    // Reading a picture location or symbol also sets Bold, which group 202 writes
                    // back as CFSpec.
                    currentFont.Index = reader.ReadInt32();
                    currentFont.Bold = true;
                }
                return true;
            case PropertyId2.CSymbol:
                if (currentFont != null)
                {
                    currentFont.afbl = conversionContext.NameAt(reader.ReadUInt16());
                    currentFont.Symbol = (char)reader.ReadUInt16();
                    currentFont.Bold = true;
                }
                return true;
            case PropertyId2.CDxaSpace:
                currentFormat.SetAttr(150, (object)(reader.ReadInt16() / 20f));
                return true;
            case PropertyId2.CShd:
                dlc(370);
                return true;
            case PropertyId2.CBrc:
                dky(360);
                return true;
            case PropertyId2.CFELayout:
                ReadBorderFlags(br);
                return true;
            case PropertyId2.CCnf:
                // Nested conditional blocks are passed back through this same handler as character
                // attributes, with their byte count cb.
                dkn((IAttributeHandler)this, br, cb, AttrKind.Character);
                return true;
            case PropertyId2.CPropRMark:
                // A fresh CharacterFormat for the same document is handed to dkq for the
                // revision-mark block.
                dkq((WordAttrCollection)new CharacterFormat((IDocument)dkh));
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// An id that yields an empty or null name leaves the slot unchanged rather than clearing it.
    /// </summary>
    private void SetFontName(int key, int index)
    {
        string fontName = dld() ? StringCodec3.ahhl(index) : conversionContext.GetNameOrEmpty(index);
        if (!string.IsNullOrEmpty(fontName))
        {
            currentFormat.SetAttr(key, fontName);
        }
    }

    /// <summary>
    /// The payload is a 16-bit field followed by a 32-bit integer. Bits 0 and 1 are flags, bits 8
    /// to 10 a BorderStyle3 value, and bit 12 a flag; for example, 0x301 sets bit 0 and style 3.
    /// </summary>
    private void ReadBorderFlags(BinaryReader br)
    {
        BorderFlags flags = new BorderFlags();
        int bits = br.ReadUInt16();
        flags.hvk((bits & 1) != 0);
        flags.hvm((bits & 2) != 0);
        flags.hvl((BorderStyle3)((bits & 0x700) >> 8));
        flags.hvl((bits & 4096) != 0);
        flags.hvl(br.ReadInt32());
        currentFormat.SetAttr(780, flags);
    }

    /// <summary>
    /// The length byte 6 covers the 2-byte bit field and the 4-byte integer that follow. The bit
    /// layout matches ReadBorderFlags.
    /// </summary>
    private void WriteBorderFlags(BorderFlags flags)
    {
        writer.hwc(PropertyId2.CFELayout);
        writer.Write((byte)6);
        int bits = 0;
        bits |= flags.hvj() ? 1 : 0;
        bits |= flags.hvl() ? 2 : 0;
        bits |= (int)flags.hvn() << 8;
        bits |= flags.hvk() ? 4096 : 0;
        writer.Write((ushort)bits);
        writer.Write(flags.hvm());
    }

    /// <summary>
    /// The author index is always consumed, even when the revision is missing, so the stream stays
    /// aligned for the next property.
    /// </summary>
    private void ReadRevisionAuthor(CloneableWrapper revision)
    {
        int authorIndex = reader.ReadInt16();
        if (revision == null)
            return;
        revision.nto(dkf.GetString(authorIndex));
    }

    /// <summary>
    /// As with the author, the time is always read before checking for a missing revision, so its
    /// bytes are consumed either way.
    /// </summary>
    private void ReadRevisionTime(CloneableWrapper revision)
    {
        DateTime time = DosDateTimeConverter.ReadDosTime(reader);
        if (revision == null)
            return;
        revision.ntq(time);
    }

    /// <summary>
    /// 0 and 1 map to the absolute values pvs and pvt, and 128 and 129 to the relative values pvu
    /// and pvv. Any other byte maps to pvt, like 1.
    /// </summary>
    private ToggleValue ToToggle(int value, short key)
    {
        switch (value)
        {
            case 0:
                return ToggleValue.pvs;
            case 1:
                return ToggleValue.pvt;
            case 128:
                return ToggleValue.pvu;
            case 129:
                return ToggleValue.pvv;
            default:
                return ToggleValue.pvt;
        }
    }

    /// <summary>
    /// Byte values outside the listed underline styles become None instead of an undefined enum
    /// value.
    /// </summary>
    private UnderlineStyle ToUnderline(int value)
    {
        UnderlineStyle style = (UnderlineStyle)value;
        switch (style)
        {
            case UnderlineStyle.None:
            case UnderlineStyle.Single:
            case UnderlineStyle.Words:
            case UnderlineStyle.Double:
            case UnderlineStyle.Dotted:
            case UnderlineStyle.Thick:
            case UnderlineStyle.Dash:
            case UnderlineStyle.DotDash:
            case UnderlineStyle.DotDotDash:
            case UnderlineStyle.Wavy:
            case UnderlineStyle.DottedHeavy:
            case UnderlineStyle.DashHeavy:
            case UnderlineStyle.DotDashHeavy:
            case UnderlineStyle.DotDotDashHeavy:
            case UnderlineStyle.WavyHeavy:
            case UnderlineStyle.DashLong:
            case UnderlineStyle.WavyDouble:
            case UnderlineStyle.DashLongHeavy:
                return style;
            default:
                return UnderlineStyle.None;
        }
    }

    /// <summary>
    /// A direct cast, so it throws if currentFormat holds a collection that is not a
    /// CharacterFormat.
    /// </summary>
    private CharacterFormat CurrentCharacterFormat
    {
        get { return (CharacterFormat)currentFormat; }
    }

    #endregion

    #region 非公有字段

    private ConversionContext conversionContext;
    private ChunkWriter chunkWriter;
    /// <summary>
    /// Holds the run's picture, OLE, symbol and special flags. Every access is guarded against
    /// null, because InitializeFromRun never sets it.
    /// </summary>
    private FormatState currentFont;
    /// <summary>
    /// Set only by GetFormatBytes and not reset by WriteRun, so it carries over to later writes.
    /// </summary>
    private bool hasTrailingData;
    /// <summary>
    /// Maps style names to stored ids. The CIstd reader searches it by value.
    /// </summary>
    private Dictionary<string, int> fontIndexMap;
    /// <summary>
    /// Static and shared by all instances. Each number must have a case in WriteFontProperties.
    /// </summary>
    private static int[] headerOffsets = new int[] { 16, 202, 402 };

    #endregion
}
