/*
 * Converts character formatting between a CharacterFormat attribute collection and binary sprm
 * property records, in both directions. For reading, Configure or ConfigureFromRun sets Format,
 * the style-id map and field data, then hands the bytes to an AttributeLoader built with this
 * object as its IAttributeReader; ReadAttribute decodes each opcode into a Format key or into
 * FieldData. For writing, WriteFormat stores the field state and calls Serialize, and the
 * WriteAttributes override walks Format's keys and emits one sprm per known key. WriteRun does the
 * same for a table style's base run properties and for each conditional entry, wrapping each entry
 * in a CCnf group. Format, fieldData, fieldVanish and styleIds are shared between calls, so each
 * entry point sets them before any reading or writing starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class CharacterFormatWriter : PropertyCodecBase, IAttributeReader
{
    /// <summary>
    /// Exactly the three keys that WriteVirtualAttribute switches on; passed to ProcessVirtualKeys
    /// at the start of every WriteAttributes pass. Any other value reaching WriteVirtualAttribute
    /// throws.
    /// </summary>
    private static readonly int[] VirtualKeys = new int[] { 16, 202, 402 };

    private DocumentPart part;
    /// <summary>
    /// Built with this instance as its reader, so loading bytes routes every sprm back into
    /// ReadAttribute.
    /// </summary>
    private AttributeLoader loader;
    /// <summary>
    /// Field-related run flags such as special, object, OLE2, data, picture location and symbol. It
    /// may be null; every read or write that touches it checks for null first, and in that case the
    /// operand is either not read or nothing is written.
    /// </summary>
    private FieldData fieldData;
    /// <summary>
    /// When set, WriteAttributes emits CFFldVanish before anything else, even when Format is null.
    /// </summary>
    private bool fieldVanish;
    /// <summary>
    /// Style name to style id. It is searched by value when a CIstd operand is decoded back to a
    /// character style name.
    /// </summary>
    private Dictionary<string, int> styleIds;

    internal CharacterFormatWriter(DocumentPart part, CodecContext context) : this(part.Document, part, context)
    {
        this.part = part;
        loader = new AttributeLoader(this, null);
    }

    internal CharacterFormatWriter(WelriTec.Document document, DocumentPart part, CodecContext context) : base(document, context)
    {
        this.part = part;
        loader = new AttributeLoader(this, null);
    }

    /// <summary>
    /// Typed view of the base Format. It is used where the code needs character-only members such
    /// as revisions, locales or no-proof.
    /// </summary>
    private CharacterFormat CharFormat
    {
        get { return (CharacterFormat)Format; }
    }

    /// <summary>
    /// Stores the style map, target format and field data before loading, because ReadAttribute
    /// reads all three while the loader decodes data.
    /// </summary>
    internal void Configure(byte[] data, CharacterFormat format, FieldData fieldData, Dictionary<string, int> styleIds)
    {
        this.styleIds = styleIds;
        Format = format;
        this.fieldData = fieldData;
        loader.Load(data);
    }

    /// <summary>
    /// Loads table-style run properties: TableStyle is set and Format points at the style's RunPr,
    /// so decoded opcodes, including CCnf groups, land on that style.
    /// </summary>
    internal void ConfigureFromRun(byte[] data, DocTableStyle style, Dictionary<string, int> styleIds)
    {
        this.styleIds = styleIds;
        TableStyle = style;
        Format = style.RunPr;
        loader.Load(data);
    }

    internal FormatResult BuildResult(CharacterFormat format, FieldData fieldData, bool fieldVanish)
    {
        return new FormatResult(WriteFormat(format, fieldData, fieldVanish));
    }

    /// <summary>
    /// The field data and vanish flag must be stored before Serialize, because WriteAttributes and
    /// WriteVirtualAttribute read them while writing.
    /// </summary>
    internal byte[] WriteFormat(CharacterFormat format, FieldData fieldData, bool fieldVanish)
    {
        this.fieldData = fieldData;
        this.fieldVanish = fieldVanish;
        return Serialize(format);
    }

    /// <summary>
    /// Rewinds the writer to position 0 so the output starts fresh. It writes the base RunPr, then
    /// each conditional entry's RunPr between BeginGroup and EndGroup for CCnf keyed by the cell
    /// key. Entries with no run properties are skipped entirely. On return Format still points at
    /// the last written entry's RunPr.
    /// </summary>
    internal byte[] WriteRun(DocTableStyle style)
    {
        Writer.BaseStream.Position = 0L;
        Format = style.RunPr;
        WriteCurrentAttributes();
        foreach (CellKey key in style.FormatEntries().Keys)
        {
            ParagraphRangeValue value = style.FormatEntries()[key];
            if (value.RunPr != null)
            {
                long position = BeginGroup(SprmOpcode.CCnf, key);
                Format = value.RunPr;
                WriteCurrentAttributes();
                EndGroup(position);
            }
        }
        return ToArray();
    }

    /// <summary>
    /// Emits the virtual keys, the optional field-vanish flag, the character style id, then one
    /// sprm per attribute key in Format's own order, and finally any format revision. If Format is
    /// null, only the first two parts are written.
    /// </summary>
    protected override void WriteAttributes()
    {
        ProcessVirtualKeys(VirtualKeys);
        if (fieldVanish)
        {
            WriteBoolean(SprmOpcode.CFFldVanish, true);
        }
        if (Format == null)
        {
            return;
        }

        WordAttrCollection currentFormat = null;
        // For a changed format, the attributes are written from a clone with the revision's old
        // format applied, and the current format is kept aside. The restore after the loop then
        // writes the revision mark against the new values.
        if ((Format as CharacterFormat).IsChangedFormat && !SkipFormatRevision())
        {
            WordAttrCollection clone = Format.Clone() as WordAttrCollection;
            clone.SetOwner(TargetDocument.OwnerBase);
            clone.ApplyAttributes(Format.FormatRevision.GetOldFormat());
            currentFormat = Format;
            Format = clone;
        }

        CharacterFormat characterFormat = Format as CharacterFormat;
        // The style id is written only when the named character style exists in the document's
        // style collection. An unknown name writes no CIstd.
        if (characterFormat != null && !string.IsNullOrEmpty(characterFormat.CharStyleName))
        {
            Style style = Format.Document.Styles.DocStyleCollection.FindByName(characterFormat.CharStyleName);
            if (style != null)
            {
                WriteInt16(SprmOpcode.CIstd, style.Istd);
            }
        }

        for (int i = 0; i < Format.Count; i++)
        {
            int key = Format.GetKeyAt(i);
            object value = Format.GetValueAt(i);
            // Each key is announced to the base before its value is written. Keys not listed in
            // the switch write no sprm.
            BeginAttribute(key);
            switch (key)
            {
                case 10:
                    WriteByte(SprmOpcode.CFSpecVanish, value);
                    break;
                case 20:
                    // The highlight colour is written as its position in ColorTable.Colors. A
                    // colour that is not in the table gives -1, and nothing is written.
                    int colorIndex = ColorTable.Colors.IndexOf((System.Drawing.Color)value);
                    if (colorIndex >= 0)
                    {
                        WriteIndex(SprmOpcode.CHighlight, colorIndex);
                    }
                    break;
                case 30:
                    WriteInt32(SprmOpcode.CRsidProp, value);
                    break;
                case 40:
                    WriteInt32(SprmOpcode.CRsidText, value);
                    break;
                case 45:
                    WriteByte(SprmOpcode.CLbcCRJ, value);
                    break;
                case 60:
                    WriteToggle(60, SprmOpcode.CFBold, value);
                    break;
                case 70:
                    WriteToggle(70, SprmOpcode.CFItalic, value);
                    break;
                case 80:
                    WriteToggle(80, SprmOpcode.CFStrike, value);
                    break;
                case 90:
                    WriteByte(SprmOpcode.CFOutline, value);
                    break;
                case 100:
                    WriteToggle(100, SprmOpcode.CFShadow, value);
                    break;
                case 110:
                    WriteToggle(110, SprmOpcode.CFSmallCaps, value);
                    break;
                case 120:
                    WriteToggle(120, SprmOpcode.CFCaps, value);
                    break;
                case 130:
                    WriteToggle(130, SprmOpcode.CFVanish, value);
                    break;
                case 140:
                    WriteByte(SprmOpcode.CKul, value);
                    break;
                case 150:
                    // Spacing uses a factor of 20, matching the reader, which divides the raw
                    // value by 20. For example, a raw 40 reads back as 2.
                    WriteScaled(SprmOpcode.CDxaSpace, value, 20f);
                    break;
                case 160:
                    WriteColorIndex(SprmOpcode.CIco, value);
                    break;
                case 170:
                    WriteByte(SprmOpcode.CFEmboss, value);
                    break;
                case 180:
                    WriteByte(SprmOpcode.CFImprint, value);
                    break;
                case 190:
                    // Font sizes use a factor of 2, matching the reader's division by 2. For
                    // example, a raw 24 reads back as 12.
                    WriteScaled(SprmOpcode.CHps, value, 2f);
                    break;
                case 200:
                    WriteScaled(SprmOpcode.CHpsPos, value, 2f);
                    break;
                case 210:
                    WriteByte(SprmOpcode.CIss, value);
                    break;
                case 220:
                    WriteScaled(SprmOpcode.CHpsKern, value, 2f);
                    break;
                case 230:
                    WriteFontName(SprmOpcode.CRgFtc0, value);
                    break;
                case 235:
                    WriteFontName(SprmOpcode.CRgFtc1, value);
                    break;
                case 240:
                    WriteFontName(SprmOpcode.CRgFtc2, value);
                    break;
                case 250:
                    WriteToggle(250, SprmOpcode.CFBoldBi, value);
                    break;
                case 260:
                    WriteToggle(260, SprmOpcode.CFItalicBi, value);
                    break;
                case 265:
                    WriteByte(SprmOpcode.CFBiDi, value);
                    break;
                case 268:
                    WriteByte(SprmOpcode.CFComplexScripts, value);
                    break;
                case 270:
                    WriteFontName(SprmOpcode.CFtcBi, value);
                    break;
                case 290:
                    WriteInt16(SprmOpcode.CCharScale, value);
                    break;
                case 300:
                    WriteByte(SprmOpcode.CFDStrike, value);
                    break;
                case 310:
                    WriteByte(SprmOpcode.CSfxText, value);
                    break;
                case 330:
                    WriteByte(SprmOpcode.CFUsePgsuSettings, value);
                    break;
                case 340:
                    WriteInt16(SprmOpcode.CLidBi, value);
                    break;
                case 350:
                    WriteScaled(SprmOpcode.CHpsBi, value, 2f);
                    break;
                case 360:
                    WriteBorder80(SprmOpcode.CBrc80, value, 8f);
                    break;
                case 370:
                    WriteShading80(SprmOpcode.CShd80, value);
                    break;
                case 380:
                    // For no-proof runs, both locales are written as 1024 regardless of the stored
                    // value. The reader skips storing 1024 from these opcodes, so such runs load
                    // back without a locale on keys 380 or 390.
                    if (CharFormat.IsNoProof)
                    {
                        WriteInt16(SprmOpcode.CRgLid0_80, 1024);
                        WriteInt16(SprmOpcode.CRgLid1_80, 1024);
                        break;
                    }
                    WriteInt16(SprmOpcode.CRgLid0_80, value);
                    // The far-east locale is written only when it differs from the ASCII one.
                    if (CharFormat.LocaleIdASCII != CharFormat.LocaleIdFarEast)
                    {
                        WriteInt16(SprmOpcode.CRgLid1_80, CharFormat.GetPropertyValue(390));
                    }
                    break;
                case 400:
                    WriteByte(SprmOpcode.CIdctHint, value);
                    break;
                case 440:
                    WriteByte(SprmOpcode.CFNoProof, value);
                    break;
                case 450:
                    WriteColor(SprmOpcode.CCvUl, value);
                    break;
                case 460:
                    // Emphasis mark and its position share one CHresi sprm: a byte from key 460,
                    // then a byte from key 470. The reader splits them back into the same two
                    // keys.
                    if (Format.HasKey(460))
                    {
                        Writer.WriteSprm(SprmOpcode.CHresi);
                        EmphasisMark mark = (EmphasisMark)Format.GetDirectAttr(460);
                        Writer.Write((byte)mark);
                        int markPosition = (int)Format.GetDirectAttr(470);
                        Writer.Write((byte)markPosition);
                    }
                    break;
                case 480:
                    WriteInt32(SprmOpcode.CPbiIBullet, value);
                    break;
                case 490:
                    WriteInt16(SprmOpcode.CPbiGrf, value);
                    break;
                case 770:
                    RevisionKind kind = (RevisionKind)value;
                    // A kind of None writes no sprm.
                    if (kind != RevisionKind.None)
                    {
                        WriteByte(SprmOpcode.CKcd, (byte)kind);
                    }
                    break;
                case 780:
                    WriteEastAsianLayout((RevisionFlags)value);
                    break;
                case 10012:
                    // Keys 10012 and 10014 write their revision only when the matching delete or
                    // insert flag is set.
                    if (CharFormat.IsDeleteRevision)
                    {
                        WriteRevision(false);
                    }
                    break;
                case 10014:
                    if (CharFormat.IsInsertRevision)
                    {
                        WriteRevision(true);
                    }
                    break;
            }
        }

        // Restoring the saved format must follow FinishAttributes, so the revision mark is written
        // after the old-format attributes have been closed.
        FinishAttributes();
        if (currentFormat != null)
        {
            Format = currentFormat;
            currentFormat = null;
            WriteFormatRevision(SprmOpcode.CPropRMark, SprmOpcode.CWall);
        }
    }

    /// <summary>
    /// Outside list levels, the stored state is replaced by one relative to the inherited value.
    /// The character style is checked first, then the base format. If the run's boolean equals the
    /// inherited one the result is MatchStyle, otherwise InvertStyle. For example, bold true under
    /// a bold style gives MatchStyle, and bold true under a non-bold style gives InvertStyle.
    /// </summary>
    private void WriteToggle(short key, SprmOpcode opcode, object value)
    {
        ToggleState state = (ToggleState)value;
        CharacterFormat format = Format as CharacterFormat;
        if (!(format.OwnerBase is ListLevel))
        {
            Style style = TargetDocument.Styles.FindByName(format.CharStyleName);
            CharacterFormat baseFormat = format.BaseFormat as CharacterFormat;
            bool ownValue = format.GetBoolean(key);
            if (style != null && style.CharacterFormat.HasValue(key))
            {
                bool styleValue = style.CharacterFormat.GetBoolean(key);
                state = ownValue == styleValue ? ToggleState.MatchStyle : ToggleState.InvertStyle;
            }
            else if (baseFormat != null && baseFormat.HasValue(key))
            {
                bool baseValue = baseFormat.GetBoolean(key);
                state = ownValue == baseValue ? ToggleState.MatchStyle : ToggleState.InvertStyle;
            }
            else
            {
                // With nothing to inherit from, explicit On or Off is kept as is. Any other state
                // is mapped from the run's own value: true becomes InvertStyle and false becomes
                // MatchStyle.
                state = state == ToggleState.On || state == ToggleState.Off ? state : (ownValue ? ToggleState.InvertStyle : ToggleState.MatchStyle);
            }
        }
        if (state != null)
        {
            WriteByte(opcode, state);
        }
    }

    protected override void WriteVirtualAttribute(int key)
    {
        switch (key)
        {
            // Writes colour, shading, border and both locales with the non-80 opcodes. The values
            // come from keys 160, 370, 360, 380 and 390 of the current format.
            case 402:
                WriteColor(SprmOpcode.CCv, 160);
                WriteShading(SprmOpcode.CShd, 370);
                WriteBorder(SprmOpcode.CBrc, 360);
                WriteInt16(SprmOpcode.CRgLid0, CharFormat.GetPropertyValue(380));
                WriteInt16(SprmOpcode.CRgLid1, CharFormat.GetPropertyValue(390));
                return;
            // Sets the special and object flags from the field data when present.
            case 202:
                if (fieldData != null)
                {
                    if (fieldData.IsSpecial)
                    {
                        Writer.WriteSprm(SprmOpcode.CFSpec, 1);
                    }
                    if (fieldData.IsObject)
                    {
                        Writer.WriteSprm(SprmOpcode.CFObj, 1);
                    }
                }
                return;
            case 16:
                if (fieldData != null)
                {
                    // A picture location of -1 means none, so it writes nothing.
                    if (fieldData.PictureLocation != -1)
                    {
                        Writer.WriteSprmInt(SprmOpcode.CPicLocation, fieldData.PictureLocation);
                    }
                    if (fieldData.IsOle2)
                    {
                        Writer.WriteSprm(SprmOpcode.CFOle2, 1);
                    }
                    if (fieldData.IsData)
                    {
                        Writer.WriteSprm(SprmOpcode.CFData, 1);
                    }
                    // The symbol operand is 4 bytes: the two bytes of the font-table index from
                    // BitConverter, then the low and high bytes of the character. The CSymbol
                    // reader reads it back as two UInt16 values in the same order. No sprm is
                    // written without both a nonzero character and a font name.
                    if (fieldData.SymbolChar != 0 && !string.IsNullOrEmpty(fieldData.SymbolFontName))
                    {
                        Writer.WriteSprm(SprmOpcode.CSymbol);
                        byte[] operand = new byte[4];
                        short fontIndex = (short)part.GetFontIndex(fieldData.SymbolFontName);
                        BitConverter.GetBytes(fontIndex).CopyTo(operand, 0);
                        byte[] charBytes = BitConverter.GetBytes(fieldData.SymbolChar);
                        operand[2] = charBytes[0];
                        operand[3] = charBytes[1];
                        Writer.Write(operand);
                    }
                }
                return;
            default:
                throw new InvalidOperationException(string.Format("Invalid virtual key {0}.", key));
        }
    }

    /// <summary>
    /// Null names write nothing. Otherwise the name is written either as an inline string encoding
    /// or as an index into the part's font table, depending on EncodeNamesInline. ReadFontName
    /// decodes it by the same test.
    /// </summary>
    private void WriteFontName(SprmOpcode opcode, object value)
    {
        if (value != null)
        {
            string name = (string)value;
            Writer.WriteSprmShort(opcode, EncodeNamesInline() ? StringEncoder.Encode(name) : part.GetFontIndex(name));
        }
    }

    /// <summary>
    /// Writes the revision mark with operand 129, then the author index and the date. If the format
    /// has no revision object of the requested kind, nothing is written.
    /// </summary>
    private void WriteRevision(bool insert)
    {
        RevisionInfo revision = insert ? CharFormat.InsertRevision : CharFormat.DeleteRevision;
        if (revision == null)
        {
            return;
        }
        Writer.WriteSprm(insert ? SprmOpcode.CFRMarkIns : SprmOpcode.CFRMarkDel, 129);
        int authorIndex = ListIdConverter.ToIndex(revision.Author);
        Writer.WriteSprmShort(insert ? SprmOpcode.CIbstRMark : SprmOpcode.CIbstRMarkDel, authorIndex);
        Writer.WriteSprm(insert ? SprmOpcode.CDttmRMark : SprmOpcode.CDttmRMarkDel);
        BinaryHelper.WriteDateTime(revision.Date, Writer);
    }

    /// <summary>
    /// Returns true when the opcode was consumed or deliberately ignored, and false for opcodes
    /// outside this switch. Non-character contexts return true without touching the reader. Every
    /// handled case reads its whole operand, so the stream stays aligned for the next sprm.
    /// </summary>
    bool IAttributeReader.ReadAttribute(SprmOpcode opcode, AttributeContext context, int length, BinaryReader reader)
    {
        if (context != AttributeContext.Character)
        {
            return true;
        }
        // Stored so the helper methods called below read from the same stream.
        Reader = reader;
        switch (opcode)
        {
            case SprmOpcode.None:
            case SprmOpcode.CFFldVanish:
            case SprmOpcode.CFWebHidden:
            case SprmOpcode.CNeedFontFixup:
            case SprmOpcode.CFSdtVanish:
            case SprmOpcode.CIdslRMark:
            case SprmOpcode.CIdslRMarkDel:
            case SprmOpcode.CCpg:
            case SprmOpcode.CIcoBi:
            case SprmOpcode.CRsidRMDel:
            case SprmOpcode.CFMathPr:
            case SprmOpcode.CMajority:
            case SprmOpcode.CMajority50:
            case SprmOpcode.CPropRMark90:
            case SprmOpcode.CDispFldRMark:
                return true;
            case SprmOpcode.CFOle2:
                if (fieldData != null)
                {
                    fieldData.IsOle2 = Reader.ReadByte() == 1;
                }
                return true;
            case SprmOpcode.CFRMarkDel:
                // Insert and delete marks exclude each other: whichever is read first sets its
                // flag, and the later one is ignored. A zero byte sets nothing.
                int deleteMark = Reader.ReadByte();
                if (deleteMark != 0 && !CharFormat.IsInsertRevision)
                {
                    CharFormat.IsDeleteRevision = true;
                    CharFormat.DeleteRevision = new RevisionInfo(WelriTec.Formatting.Revisions.EditRevisionType.Deletion);
                }
                return true;
            case SprmOpcode.CFRMarkIns:
                int insertMark = Reader.ReadByte();
                if (insertMark != 0 && !CharFormat.IsDeleteRevision)
                {
                    CharFormat.IsInsertRevision = true;
                    CharFormat.InsertRevision = new RevisionInfo(WelriTec.Formatting.Revisions.EditRevisionType.Insertion);
                }
                return true;
            case SprmOpcode.CFData:
                if (fieldData != null)
                {
                    fieldData.IsData = Reader.ReadByte() == 1;
                }
                return true;
            case SprmOpcode.CFSpecVanish:
                Format.SetAttr(10, ReadToggle(Reader.ReadByte(), 10));
                return true;
            case SprmOpcode.CFImprint:
                Format.SetAttr(180, ReadToggle(Reader.ReadByte(), 180));
                return true;
            case SprmOpcode.CFSpec:
                if (fieldData != null)
                {
                    fieldData.IsSpecial = Reader.ReadByte() == 1;
                }
                return true;
            case SprmOpcode.CFObj:
                if (fieldData != null)
                {
                    fieldData.IsObject = Reader.ReadByte() == 1;
                }
                return true;
            case SprmOpcode.CFEmboss:
                Format.SetAttr(170, ReadToggle(Reader.ReadByte(), 170));
                return true;
            case SprmOpcode.CFBiDi:
                Format.SetAttr(265, ReadToggle(Reader.ReadByte(), 265));
                return true;
            case SprmOpcode.CFBoldBi:
                Format.SetAttr(250, ReadToggle(Reader.ReadByte(), 250));
                return true;
            case SprmOpcode.CFItalicBi:
                Format.SetAttr(260, ReadToggle(Reader.ReadByte(), 260));
                return true;
            case SprmOpcode.CFBold:
                Format.SetAttr(60, ReadToggle(Reader.ReadByte(), 60));
                return true;
            case SprmOpcode.CFItalic:
                Format.SetAttr(70, ReadToggle(Reader.ReadByte(), 70));
                return true;
            case SprmOpcode.CFStrike:
                Format.SetAttr(80, ReadToggle(Reader.ReadByte(), 80));
                return true;
            case SprmOpcode.CFOutline:
                Format.SetAttr(90, ReadToggle(Reader.ReadByte(), 90));
                return true;
            case SprmOpcode.CFShadow:
                Format.SetAttr(100, ReadToggle(Reader.ReadByte(), 100));
                return true;
            case SprmOpcode.CFSmallCaps:
                Format.SetAttr(110, ReadToggle(Reader.ReadByte(), 110));
                return true;
            case SprmOpcode.CFCaps:
                Format.SetAttr(120, ReadToggle(Reader.ReadByte(), 120));
                return true;
            case SprmOpcode.CFVanish:
                Format.SetAttr(130, ReadToggle(Reader.ReadByte(), 130));
                return true;
            case SprmOpcode.CFComplexScripts:
                Format.SetAttr(268, ReadToggle(Reader.ReadByte(), 268));
                return true;
            case SprmOpcode.CFNoProof:
                Format.SetAttr(440, ReadToggle(Reader.ReadByte(), 440));
                return true;
            case SprmOpcode.CFUsePgsuSettings:
                Format.SetAttr(330, ReadToggle(Reader.ReadByte(), 330));
                return true;
            case SprmOpcode.CIdctHint:
                Format.SetAttr(400, (int)Reader.ReadByte());
                return true;
            case SprmOpcode.CSfxText:
                Format.SetAttr(310, (WelriTec.TextEffect)Reader.ReadByte());
                return true;
            case SprmOpcode.CHighlight:
                int highlightIndex = Reader.ReadByte();
                // Indices outside ColorTable.Colors are ignored, so no highlight is set.
                if (highlightIndex >= 0 && highlightIndex < ColorTable.Colors.Count)
                {
                    System.Drawing.Color highlight = ColorTable.Colors[highlightIndex];
                    Format.SetAttr(20, highlight);
                }
                return true;
            case SprmOpcode.CLbcCRJ:
                Format.SetAttr(45, (LineBreakClear)Reader.ReadByte());
                return true;
            case SprmOpcode.CIco:
                Format.SetAttr(160, WordColorHelper.FromColorIndex((ColorIndex)Reader.ReadByte()));
                return true;
            case SprmOpcode.CKul:
                Format.SetAttr(140, ToUnderlineStyle(Reader.ReadByte()));
                return true;
            case SprmOpcode.CKcd:
                // Reads from the reader parameter, which is the same stream just stored in Reader.
                Format.SetAttr(770, (RevisionKind)reader.ReadByte());
                return true;
            case SprmOpcode.CFDStrike:
                Format.SetAttr(300, ReadToggle(Reader.ReadByte(), 300));
                return true;
            case SprmOpcode.CIss:
                Format.SetAttr(210, (WelriTec.Documents.VerticalAlignment)Reader.ReadByte());
                return true;
            case SprmOpcode.CWall:
                // The operand byte is consumed and discarded.
                Reader.ReadByte();
                return true;
            case SprmOpcode.CIbstRMark:
                // Author and date are attached to whichever revision object exists. They are read
                // even when it is null, so the stream advances.
                ReadRevisionAuthor(CharFormat.InsertRevision);
                return true;
            case SprmOpcode.CHpsKern:
                Format.SetAttr(220, Reader.ReadUInt16() / 2f);
                return true;
            case SprmOpcode.CHpsPos:
                Format.SetAttr(200, Reader.ReadInt16() / 2f);
                return true;
            case SprmOpcode.CCharScale:
                Format.SetAttr(290, (short)Reader.ReadUInt16());
                return true;
            case SprmOpcode.CHresi:
                Format.SetAttr(460, (EmphasisMark)Reader.ReadByte());
                Format.SetAttr(470, (int)Reader.ReadByte());
                return true;
            case SprmOpcode.CRgLid0_80:
                int asciiLocale = Reader.ReadUInt16();
                // The value 1024 is the one the writer emits for no-proof runs; it is not stored
                // as a locale.
                if (asciiLocale != 1024)
                {
                    Format.SetAttr(380, (short)asciiLocale);
                }
                return true;
            case SprmOpcode.CRgLid1_80:
                int farEastLocale = Reader.ReadUInt16();
                if (farEastLocale != 1024)
                {
                    Format.SetAttr(390, (short)farEastLocale);
                }
                return true;
            case SprmOpcode.CIbstRMarkDel:
                ReadRevisionAuthor(CharFormat.DeleteRevision);
                return true;
            case SprmOpcode.CShd80:
                ReadShading80(370);
                return true;
            case SprmOpcode.CLidBi:
                Format.SetAttr(340, (short)Reader.ReadUInt16());
                return true;
            case SprmOpcode.CPbiGrf:
                Format.SetAttr(490, (PictureBulletFlags)Reader.ReadInt16());
                return true;
            case SprmOpcode.CRgLid0:
                Format.SetAttr(380, (short)Reader.ReadUInt16());
                return true;
            case SprmOpcode.CRgLid1:
                Format.SetAttr(390, (short)Reader.ReadUInt16());
                return true;
            case SprmOpcode.CFtcDefault:
                // A single default font index fills all four font keys, 230, 270, 235 and 240,
                // with the same name.
                string fontName = part.GetFontName(Reader.ReadInt16());
                Format.SetAttr(230, fontName);
                Format.SetAttr(270, fontName);
                Format.SetAttr(235, fontName);
                Format.SetAttr(240, fontName);
                return true;
            case SprmOpcode.CIstd:
                // Looks up the first name whose id matches the operand. The name is kept only if a
                // character style by that name exists.
                int styleId = Reader.ReadInt16();
                string styleName = string.Empty;
                foreach (KeyValuePair<string, int> entry in styleIds)
                {
                    if (entry.Value == styleId)
                    {
                        styleName = entry.Key;
                        break;
                    }
                }
                if (Format.Document.Styles.FindByName(styleName, StyleType.CharacterStyle) != null)
                {
                    (Format as CharacterFormat).CharStyleName = styleName;
                }
                return true;
            case SprmOpcode.CHps:
            case SprmOpcode.CHpsMul:
                Format.SetAttr(190, Reader.ReadUInt16() / 2f);
                return true;
            case SprmOpcode.CFtcBi:
                ReadFontName(270, Reader.ReadInt16());
                return true;
            case SprmOpcode.CHpsBi:
                Format.SetAttr(350, Reader.ReadUInt16() / 2f);
                return true;
            case SprmOpcode.CRgFtc0:
                ReadFontName(230, Reader.ReadInt16());
                return true;
            case SprmOpcode.CRgFtc1:
                ReadFontName(235, Reader.ReadInt16());
                return true;
            case SprmOpcode.CRgFtc2:
                ReadFontName(240, Reader.ReadInt16());
                return true;
            case SprmOpcode.CLid:
                // One locale operand sets all three locale keys, 380, 340 and 390.
                short localeId = (short)Reader.ReadUInt16();
                Format.SetAttr(380, localeId);
                Format.SetAttr(340, localeId);
                Format.SetAttr(390, localeId);
                return true;
            case SprmOpcode.CObjLocation:
                if (fieldData != null)
                {
                    fieldData.PictureLocation = Reader.ReadInt32();
                }
                return true;
            case SprmOpcode.CDttmRMark:
                ReadRevisionDate(CharFormat.InsertRevision);
                return true;
            case SprmOpcode.CDttmRMarkDel:
                ReadRevisionDate(CharFormat.DeleteRevision);
                return true;
            case SprmOpcode.CBrc80:
                ReadBorder80(360);
                return true;
            case SprmOpcode.CRsidProp:
                Format.SetAttr(30, Reader.ReadInt32());
                return true;
            case SprmOpcode.CRsidText:
                Format.SetAttr(40, Reader.ReadInt32());
                return true;
            case SprmOpcode.CPbiIBullet:
                Format.SetAttr(480, Reader.ReadInt32());
                return true;
            case SprmOpcode.CCvUl:
                Format.SetAttr(450, WordColorHelper.FromRgb(Reader.ReadInt32()));
                return true;
            case SprmOpcode.CCv:
                Format.SetAttr(160, WordColorHelper.FromRgb(Reader.ReadInt32()));
                return true;
            case SprmOpcode.CSymbol:
                if (fieldData != null)
                {
                    // Reading a symbol or picture location also marks the field data as special.
                    fieldData.SymbolFontName = part.GetFontName(Reader.ReadUInt16());
                    fieldData.SymbolChar = (char)Reader.ReadUInt16();
                    fieldData.IsSpecial = true;
                }
                return true;
            case SprmOpcode.CPicLocation:
                if (fieldData != null)
                {
                    fieldData.PictureLocation = Reader.ReadInt32();
                    fieldData.IsSpecial = true;
                }
                return true;
            case SprmOpcode.CDxaSpace:
                Format.SetAttr(150, Reader.ReadInt16() / 20f);
                return true;
            case SprmOpcode.CFELayout:
                ReadEastAsianLayout(reader);
                return true;
            case SprmOpcode.CShd:
                ReadShading(370);
                return true;
            case SprmOpcode.CBrc:
                ReadBorder(360);
                return true;
            case SprmOpcode.CPropRMark:
                ReadFormatRevision(new CharacterFormat(TargetDocument));
                return true;
            case SprmOpcode.CCnf:
                // A conditional group is decoded recursively with this object as reader, using the
                // length passed in for its operand.
                ReadGroup(this, reader, length, PropertyType.Character);
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// An empty or null decoded name leaves the key unset.
    /// </summary>
    private void ReadFontName(int key, int index)
    {
        string name = EncodeNamesInline() ? StringEncoder.Decode(index) : part.FindFontName(index);
        if (!string.IsNullOrEmpty(name))
        {
            Format.SetAttr(key, name);
        }
    }

    /// <summary>
    /// Reads a 16-bit flag word followed by a 32-bit id. Bit 0 is vertical, bit 1 is combined, bits
    /// 8 to 10 hold the bracket through mask 1792, and bit 12 is vertical-compressed.
    /// </summary>
    private void ReadEastAsianLayout(BinaryReader reader)
    {
        RevisionFlags layout = new RevisionFlags();
        int flags = reader.ReadUInt16();
        layout.IsVertical = (flags & 1) != 0;
        layout.IsCombined = (flags & 2) != 0;
        layout.Bracket = (BracketType)((flags & 1792) >> 8);
        layout.IsVerticalCompressed = (flags & 4096) != 0;
        layout.Id = reader.ReadInt32();
        Format.SetAttr(780, layout);
    }

    private void WriteEastAsianLayout(RevisionFlags layout)
    {
        // The length byte 6 covers the 2-byte flag word plus the 4-byte id. For example, vertical
        // and combined with bracket 3 gives 1 | 2 | 768 = 771. ReadEastAsianLayout recovers
        // bracket 3 from 771 & 1792 = 768, shifted right by 8.
        Writer.WriteSprm(SprmOpcode.CFELayout);
        Writer.Write((byte)6);
        int flags = layout.IsVertical ? 1 : 0;
        flags |= layout.IsCombined ? 2 : 0;
        flags |= (int)layout.Bracket << 8;
        flags |= layout.IsVerticalCompressed ? 4096 : 0;
        Writer.Write((ushort)flags);
        Writer.Write(layout.Id);
    }

    private void ReadRevisionAuthor(RevisionInfo revision)
    {
        int authorIndex = Reader.ReadInt16();
        if (revision != null)
        {
            revision.Author = ListIdConverter.ToName(authorIndex);
        }
    }

    private void ReadRevisionDate(RevisionInfo revision)
    {
        DateTime date = BinaryHelper.ReadDateTime(Reader);
        if (revision != null)
        {
            revision.Date = date;
        }
    }

    /// <summary>
    /// Maps 128 to MatchStyle, 129 to InvertStyle, 0 to Off and 1 to On. Any other byte also yields
    /// On.
    /// </summary>
    private ToggleState ReadToggle(int value, short key)
    {
        switch (value)
        {
            case 128:
                return ToggleState.MatchStyle;
            case 129:
                return ToggleState.InvertStyle;
            case 0:
                return ToggleState.Off;
            case 1:
                return ToggleState.On;
        }
        return ToggleState.On;
    }

    /// <summary>
    /// Values outside the listed underline styles collapse to None.
    /// </summary>
    private UnderlineStyle ToUnderlineStyle(int value)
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
                return style;
            default:
                return UnderlineStyle.None;
        }
    }
}
