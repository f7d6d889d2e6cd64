/*
 * Reads and writes paragraph properties as sprm records, the opcode-plus-operand entries of a
 * binary document format. On the read side, ApplyParagraphBytes or ApplyStyleEntry points the
 * reader at a target ParagraphFormat and an optional table-state object, then hands the bytes to a
 * SprmStreamReader, which calls back into ApplySprm once per sprm. On the write side,
 * SerializeParagraph, CreateStyleEntry and BuildParagraphPayload run ApplyFormatChanges, which
 * walks the format's stored attributes and emits matching sprms. The fields brp (target format),
 * brq (current operand reader) and tableState are shared by both directions and must be set before
 * each pass. Most lengths are stored as points and travel as twentieths, so reads divide by 20 and
 * writes multiply by 20.
 */
using System;
using System.IO;
using System.Collections;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Documents.Converters.BinaryDoc;

/// <summary>
/// Acts both as the decoder of paragraph sprms, through IPropertyApplier.ApplySprm, and as the
/// encoder of a ParagraphFormat back into sprm bytes, through the overrides of the base class.
/// </summary>
internal class ParagraphSprmReader : SprmReaderBase, IPropertyApplier
{
    /// <summary>
    /// Value of the length byte written in front of a PNumRM operand.
    /// </summary>
    private const int NumberingRevisionLength = 128;
    /// <summary>
    /// Fixed character count of the numbering text in a PNumRM operand, used for both reading and
    /// writing.
    /// </summary>
    private const int NumberingTextLength = 64;
    /// <summary>
    /// Indents read from PDxaLeft80, PDxaLeft180, PDxaLeft and PDxaLeft1 are kept only when below
    /// this value.
    /// </summary>
    private const int MaxIndent = 31680;
    /// <summary>
    /// Maps the five scaled sprms (PDylBefore, PDylAfter, PDxcLeft1, PDxcLeft, PDxcRight) to their
    /// attribute keys; consulted by ApplyScaledSprm for any sprm the main switch does not handle.
    /// </summary>
    private static readonly Hashtable sprmToAttribute;
    /// <summary>
    /// Reverse of sprmToAttribute, filled from the same pairs; consulted by WriteMappedSprm for
    /// attribute keys with no explicit case.
    /// </summary>
    private static readonly Hashtable attributeToSprm;
    /// <summary>
    /// Attribute keys whose sprms are written through ApplyPropertyChange; its switch covers
    /// exactly these four values and throws on any other, so both must change together.
    /// </summary>
    private static readonly int[] handledAttributes;
    /// <summary>
    /// Stream reader that parses sprm bytes and calls back into this object's ApplySprm for each
    /// sprm.
    /// </summary>
    private readonly SprmStreamReader reader;
    /// <summary>
    /// Optional table-state object; PFInTable, PFTtp, PItap and the sub-table sprms are read into
    /// it, and ApplyFormatChanges writes them back out. It is null for formats outside tables, in
    /// which case those sprms have no effect.
    /// </summary>
    private sprᰬ tableState;

    /// <summary>
    /// The BinaryReader is given to the SprmStreamReader, and the second argument is passed on to
    /// the base class.
    /// </summary>
    internal ParagraphSprmReader(BinaryReader A_0, sprᰨ A_1)
        : base(A_1)
    {
        this.reader = new SprmStreamReader(this, A_0);
    }

    /// <summary>
    /// Produces the style-table entry for a paragraph format: the style index plus the serialized
    /// sprm bytes.
    /// </summary>
    internal EncodedParagraphFormat CreateStyleEntry(ParagraphFormat A_0, sprᰬ A_1)
    {
        // When the format belongs to a paragraph with a style, the style's index is looked up and
        // written into the format's Istd. The caller's format is changed as a side effect.
        if (A_0.OwnerBase is Paragraph paragraph && paragraph.ParaStyle != null)
        {
            int num = A_0.Document.Styles.ᜁ((WelriTec.Documents.Style)paragraph.ParaStyle);
            // A lookup result of 4095 is stored as index 0.
            if (num == 4095)
                num = 0;
            A_0.Istd = num;
        }
        return new EncodedParagraphFormat(A_0.Istd, this.SerializeParagraph(A_0, A_1));
    }

    /// <summary>
    /// Serializes a format's attributes to sprm bytes through the base class, which in turn runs
    /// ApplyFormatChanges.
    /// </summary>
    internal byte[] SerializeParagraph(ParagraphFormat A_0, sprᰬ A_1)
    {
        // Stored first because ApplyFormatChanges reads tableState at the end to append the
        // in-table sprms.
        this.tableState = A_1;
        return base.ᜀ((WordAttrCollection)A_0);
    }

    /// <summary>
    /// Reverse of CreateStyleEntry: copies the entry's style index onto the format, then decodes
    /// the entry's sprm bytes into it.
    /// </summary>
    internal void ApplyStyleEntry(EncodedParagraphFormat A_0, ParagraphFormat A_1, sprᰬ A_2)
    {
        A_1.Istd = A_0.ᜁ();
        this.ApplyParagraphBytes(A_0.ᜃ(), A_1, A_2);
    }

    /// <summary>
    /// Decodes a sprm byte array into the given format; the target must be set before parsing
    /// because every ApplySprm callback writes to brp and tableState.
    /// </summary>
    internal void ApplyParagraphBytes(byte[] A_0, ParagraphFormat A_1, sprᰬ A_2)
    {
        this.SetTargetFormat(A_1, A_2);
        this.reader.ᜀ(A_0);
        this.ResetReader();
    }

    /// <summary>
    /// Decodes into a table style's paragraph properties. brt is set as well, and tableState is
    /// left as it was.
    /// </summary>
    internal void ApplyParagraphRecord(byte[] A_0, TableStyle2 A_1)
    {
        this.brt = A_1;
        this.brp = A_1.ParaPr;
        this.reader.ᜀ(A_0);
    }

    /// <summary>
    /// Sets the shared target used by ApplySprm and ApplyFormatChanges; a null table state disables
    /// the table-related sprms.
    /// </summary>
    internal void SetTargetFormat(ParagraphFormat A_0, sprᰬ A_1)
    {
        this.brp = A_0;
        this.tableState = A_1;
    }

    internal void ResetReader()
    {
    }

    /// <summary>
    /// Handles one sprm. Only paragraph-type sprms are interpreted, and any other type returns true
    /// without reading its operand. Recognized sprms return true. Unknown ones fall through to
    /// ApplyScaledSprm, whose result tells the caller whether the sprm was understood.
    /// </summary>
    public bool ApplySprm(SprmCode A_0, SprmType A_1, int A_2, BinaryReader A_3)
    {
        if (A_1 != SprmType.Pap)
            return true;
        // Stored so that helper methods that read from brq consume the same operand; in this
        // method A_3 and brq are the same reader.
        this.brq = A_3;
        switch (A_0)
        {
            // PJc is stored under 1610 while PJcEx goes to 1020, so the two alignments are kept
            // apart on read.
            case SprmCode.PJc:
                this.brp.SetAttr(1610, (object)((HorizontalAlignment)A_3.ReadByte()));
                break;
            case SprmCode.PFSideBySide:
                // Boolean sprms take a single byte, and only the value 1 counts as true; any other
                // byte, such as 0x81, gives false.
                this.brp.SetAttr(1030, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFKeep:
                this.brp.SetAttr(1040, (object)(A_3.ReadByte() == (byte)1));
                break;
            case SprmCode.PFKeepFollow:
                this.brp.SetAttr(1050, (object)(A_3.ReadByte() == (byte)1));
                break;
            case SprmCode.PFPageBreakBefore:
                this.brp.SetAttr(1060, (object)(A_3.ReadByte() == (byte)1));
                break;
            case SprmCode.PFNoLineNumb:
                this.brp.SetAttr(1130, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFInTable:
                // Sets a nesting depth of 1 only when none is set yet, so a depth already read
                // from PItap is not overwritten.
                if (this.tableState != null && this.brq.ReadByte() == (byte)1 && this.tableState.ᜃ == 0)
                    this.tableState.ᜃ = 1;
                break;
            case SprmCode.PFTtp:
                if (this.tableState != null)
                    this.tableState.lwd = this.brq.ReadByte() == (byte)1;
                break;
            // Frame sprms write to the format's Frame rather than to the paragraph attributes; brp
            // must therefore be a ParagraphFormat here.
            case SprmCode.PWr:
                (this.brp as ParagraphFormat).Frame.SetAttr(18, (object)((FrameTextWrap)this.brq.ReadByte()));
                break;
            case SprmCode.PFNoAutoHyph:
                this.brp.SetAttr(1410, (object)(A_3.ReadByte() == (byte)1));
                break;
            case SprmCode.PFLockAnchor:
                (this.brp as ParagraphFormat).Frame.SetAttr(5, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFWidowControl:
                this.brp.SetAttr(1470, (object)(A_3.ReadByte() == (byte)1));
                break;
            case SprmCode.PFKinsoku:
                this.brp.SetAttr(1070, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFWordWrap:
                this.brp.SetAttr(1080, (object)(A_3.ReadByte() == (byte)1));
                break;
            case SprmCode.PFOverflowPunct:
                this.brp.SetAttr(1090, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFTopLinePunct:
                this.brp.SetAttr(1100, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFAutoSpaceDE:
                this.brp.SetAttr(1240, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFAutoSpaceDN:
                this.brp.SetAttr(1250, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFBiDi:
                this.TargetFormat.IsBidi = this.brq.ReadByte() == (byte)1;
                break;
            // The list revision object under 1125 is created on first use, so PFNumRMIns and
            // PNumRM can arrive in either order and share one object.
            case SprmCode.PFNumRMIns:
                if (this.TargetFormat.ᜐ(1125) == null)
                    this.TargetFormat.SetAttr(1125, new ListFormat2());
                ((ListFormat2)this.TargetFormat.ᜐ(1125)).ᜁ(A_3.ReadByte() != (byte)0);
                break;
            // These sprms are recognized but ignored. Returning true keeps them from reaching
            // ApplyScaledSprm.
            case SprmCode.PCrLf:
                break;
            case SprmCode.PFUsePgsuSettings:
                this.brp.SetAttr(1260, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFAdjustRight:
                this.brp.SetAttr(1270, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PSubTableEndOfCell:
                if (this.tableState != null)
                    this.tableState.ᜂ = this.brq.ReadByte() == (byte)1;
                break;
            case SprmCode.PSubTableEndOfRow:
                if (this.tableState != null)
                    this.tableState.lwe = this.brq.ReadByte() == (byte)1;
                break;
            case SprmCode.PFBeforeAuto:
                this.brp.SetAttr(1210, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PFAfterAuto:
                this.brp.SetAttr(1230, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PJcEx:
                HorizontalAlignment horizontalAlignment = (HorizontalAlignment)A_3.ReadByte();
                this.brp.SetAttr(1020, (object)horizontalAlignment);
                break;
            case SprmCode.PFNoAllowOverlap:
                (this.brp as ParagraphFormat).Frame.SetAttr(13, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PNoSpaceBetweenSameStyle:
                this.brp.SetAttr(1022, (object)(A_3.ReadByte() == (byte)1));
                break;
            case SprmCode.PFMirrorIndents:
                this.brp.SetAttr(1145, (object)(this.brq.ReadByte() == (byte)1));
                break;
            case SprmCode.PIncLvl:
                break;
            // A level byte the ListLevel check rejects is replaced by 0 before it is stored under
            // 1110.
            case SprmCode.PIlvl:
                byte level = this.brq.ReadByte();
                if (!ListLevel.ᜆ((int)level))
                    level = (byte)0;
                this.TargetFormat.SetAttr(1110, (object)(int)level);
                break;
            case SprmCode.PPc:
                this.ᜃ(11, 12);
                break;
            case SprmCode.POutLvl:
                this.brp.SetAttr(1280, (object)this.brq.ReadByte());
                break;
            // Its one-byte operand is read and discarded.
            case SprmCode.PWall:
                this.brq.ReadByte();
                break;
            // The sign of the signed height selects the size rule. For example, 720 gives Exact
            // with 720, 0 gives Auto with 0, and -720 gives AtLeast with -720 kept as is.
            case SprmCode.PWHeightAbs:
                int height = (int)this.brq.ReadInt16();
                if (height > 0)
                {
                    (this.brp as ParagraphFormat).Frame.SetAttr(6, (object)(short)height);
                    (this.brp as ParagraphFormat).Frame.SetAttr(7, (object)FrameSizeRule.Exact);
                }
                else if (height == 0)
                {
                    (this.brp as ParagraphFormat).Frame.SetAttr(6, (object)(short)0);
                    (this.brp as ParagraphFormat).Frame.SetAttr(7, (object)FrameSizeRule.Auto);
                }
                else
                {
                    (this.brp as ParagraphFormat).Frame.SetAttr(6, (object)(short)height);
                    (this.brp as ParagraphFormat).Frame.SetAttr(7, (object)FrameSizeRule.AtLeast);
                }
                break;
            case SprmCode.PDcs:
                // The low three bits give the drop-cap position and bits 3 to 7 the second value.
                // For example, 0x0B gives position 3 and 1.
                int num2 = (int)this.brq.ReadInt16();
                (this.brp as ParagraphFormat).Frame.SetAttr(20, (object)(DropCapPosition)(num2 & 7));
                (this.brp as ParagraphFormat).Frame.SetAttr(21, (object)((num2 & 248) >> 3));
                break;
            case SprmCode.PShd:
                this.ᜇ(1460);
                break;
            case SprmCode.PWAlignFont:
                this.brp.SetAttr(1510, (object)((TextAlignment)this.brq.ReadUInt16()));
                break;
            case SprmCode.PFrameTextFlow:
                (this.brp as ParagraphFormat).Frame.SetAttr(14, (object)(TextDirection)this.brq.ReadInt16());
                break;
            // The style index goes both to Istd and to attribute 1000, so later code that reads
            // either one sees the same value.
            case SprmCode.PIstd:
                int istd = (int)this.brq.ReadInt16();
                this.TargetFormat.Istd = istd;
                this.brp.SetAttr(1000, (object)istd);
                break;
            case SprmCode.PIlfo:
                int listIndex = (int)this.brq.ReadInt16();
                // 2047 is stored as list index 0.
                if (listIndex == 2047)
                    listIndex = 0;
                this.brp.SetAttr(1120, (object)listIndex);
                break;
            // Both nesting sprms add a signed delta to the current indent rather than replacing
            // it.
            case SprmCode.PNest:
                this.AdjustNestingIndent(1620);
                break;
            case SprmCode.PNestEx:
                this.AdjustNestingIndent(1160);
                break;
            case SprmCode.PDyaLine:
                // The first short is the spacing and the second is the multiple flag.
                int lineSpacing = (int)this.brq.ReadInt16();
                bool flag = (int)this.brq.ReadInt16() != 0;
                // A negative spacing means Exactly; otherwise the flag chooses Multiple or
                // AtLeast. For example, (-240, 0) gives Exactly with -12, and (240, 1) gives
                // Multiple with 12.
                LineSpacingRule lineSpacingRule = lineSpacing < 0 ? LineSpacingRule.Exactly : (flag ? LineSpacingRule.Multiple : LineSpacingRule.AtLeast);
                this.brp.SetAttr(1655, (object)lineSpacingRule);
                // The spacing is stored divided by 20 and keeps its sign, so an Exactly value is
                // stored as negative.
                float num1 = (float)lineSpacing / 20f;
                this.brp.SetAttr(1650, (object)num1);
                break;
            case SprmCode.PBrcTop:
                this.ᜆ(1350);
                break;
            case SprmCode.PBrcLeft:
                this.ᜆ(1360);
                break;
            case SprmCode.PBrcBottom:
                this.ᜆ(1370);
                break;
            case SprmCode.PBrcRight:
                this.ᜆ(1380);
                break;
            case SprmCode.PBrcBetween:
                this.ᜆ(1390);
                break;
            case SprmCode.PIpgp:
                break;
            case SprmCode.PRsid:
                // Four bytes are always consumed, but only the values 0 and 1 set attribute 1580;
                // any other value leaves it unchanged.
                int rsid = this.brq.ReadInt32();
                if (rsid == 0)
                    this.brp.SetAttr(1580, (object)false);
                if (rsid == 1)
                    this.brp.SetAttr(1580, (object)true);
                break;
            case SprmCode.PTableProps:
                break;
            case SprmCode.PBrcBar:
                this.ᜆ(1400);
                break;
            case SprmCode.PItap:
                if (this.tableState != null)
                {
                    // Nesting depth; values below 0 or above 1000 are replaced by 1. For example,
                    // 5000 becomes 1 and 3 stays 3.
                    this.tableState.ᜃ = this.brq.ReadInt32();
                    if (this.tableState.ᜃ < 0 || this.tableState.ᜃ > 1000)
                        this.tableState.ᜃ = 1;
                }
                break;
            case SprmCode.PDxaRight80:
                // Lengths in twentieths become points; for example, 360 becomes 18.
                this.brp.SetAttr(1630, (object)(this.brq.ReadInt16() / 20f));
                break;
            case SprmCode.PDxaLeft80:
                // Left indents go through SetIndentIfValid, so values of MaxIndent or more are
                // dropped, while right indents are always stored.
                this.SetIndentIfValid(1620, this.brq.ReadInt16() / 20f);
                break;
            case SprmCode.PDxaLeft180:
                this.SetIndentIfValid(1640, this.brq.ReadInt16() / 20f);
                break;
            case SprmCode.PDxaAbs:
                this.ᜁ(3, 8);
                break;
            case SprmCode.PDyaAbs:
                this.ᜂ(4, 15);
                break;
            case SprmCode.PDxaWidth:
                (this.brp as ParagraphFormat).Frame.SetAttr(17, (object)this.brq.ReadInt16());
                break;
            case SprmCode.PDyaFromText:
                (this.brp as ParagraphFormat).Frame.SetAttr(16, (object)this.brq.ReadInt16());
                break;
            case SprmCode.PDxaFromText:
                (this.brp as ParagraphFormat).Frame.SetAttr(9, (object)this.brq.ReadInt16());
                break;
            case SprmCode.PDxaRight:
                this.brp.SetAttr(1150, (object)(this.brq.ReadInt16() / 20f));
                break;
            case SprmCode.PDxaLeft:
                this.SetIndentIfValid(1160, this.brq.ReadInt16() / 20f);
                break;
            case SprmCode.PDxaLeft1:
                this.SetIndentIfValid(1170, (float)A_3.ReadInt16() / 20f);
                break;
            case SprmCode.PDyaBefore:
                this.brp.SetAttr(1200, (object)(this.brq.ReadInt16() / 20f));
                break;
            case SprmCode.PDyaAfter:
                this.brp.SetAttr(1220, (object)(this.brq.ReadInt16() / 20f));
                break;
            // Operand: one byte that is discarded, a first and last style index, then last - first
            // + 1 ushort entries. The whole table is read before it is used, so the stream ends up
            // past the operand.
            case SprmCode.PIstdPermute:
                A_3.ReadByte();
                int first = (int)A_3.ReadUInt16();
                int last = (int)A_3.ReadUInt16();
                // When last is below first, no entries are read.
                if (last < first)
                    break;
                int[] permutation = new int[last - first + 1];
                for (int index = 0; index < permutation.Length; ++index)
                    permutation[index] = (int)A_3.ReadUInt16();
                // Remaps Istd through the table when it lies above first and at or below last. For
                // example, with first 10, last 12 and table {20, 21, 22}, Istd 11 becomes 21.
                if (this.TargetFormat.Istd > first && this.TargetFormat.Istd <= last)
                    this.TargetFormat.Istd = permutation[this.TargetFormat.Istd - first];
                break;
            // The two tab sprms differ only in the flag passed to TabStopWriter, which updates the
            // format's Tabs collection in place.
            case SprmCode.PChgTabs:
                TabStopWriter.ᜀ(A_3, this.TargetFormat.Tabs, false);
                break;
            case SprmCode.PChgTabsWithTolerance:
                TabStopWriter.ᜀ(this.brq, this.TargetFormat.Tabs, true);
                break;
            case SprmCode.PAnld:
                break;
            // Shares the lazily created list revision object with PFNumRMIns.
            case SprmCode.PNumRM:
                if (this.TargetFormat.ᜐ(1125) == null)
                    this.TargetFormat.SetAttr(1125, new ListFormat2());
                this.ReadNumberingRevision((ListFormat2)this.TargetFormat.ᜐ(1125));
                break;
            case SprmCode.PShdEx:
                this.ᜅ(1460);
                break;
            case SprmCode.PBrcTopEx:
                this.ᜄ(1350);
                break;
            case SprmCode.PBrcLeftEx:
                this.ᜄ(1360);
                break;
            case SprmCode.PBrcBottomEx:
                this.ᜄ(1370);
                break;
            case SprmCode.PBrcRightEx:
                this.ᜄ(1380);
                break;
            case SprmCode.PBrcBetweenEx:
                this.ᜄ(1390);
                break;
            case SprmCode.PCnf:
                this.ᜀ((IPropertyApplier)this, A_3, A_2, TableStylePrType.Para);
                break;
            case SprmCode.PTIstdInfo:
                break;
            // A new ParagraphFormat built from the bru document is passed to the base handler.
            case SprmCode.PPropRMark:
                this.ᜁ((WordAttrCollection)new ParagraphFormat((IDocument)this.bru));
                break;
            // Anything the switch does not name is tried against the scaled-value table; its
            // result becomes this method's return value.
            default:
                return this.ApplyScaledSprm(A_0, A_3);
        }
        return true;
    }

    /// <summary>
    /// Looks up the sprm in sprmToAttribute. If found, it reads a signed short and stores it; for
    /// example, 150 under key 1165 becomes 1.5. It returns false when the sprm is not in the table,
    /// and in that case nothing is read.
    /// </summary>
    private bool ApplyScaledSprm(SprmCode A_0, BinaryReader A_1)
    {
        object attribute = DictionaryHelper.ᜀ((IDictionary)ParagraphSprmReader.sprmToAttribute, (object)A_0);
        if (attribute != null)
        {
            int key = (int)attribute;
            if (key == 1155 || key == 1165 || key == 1175 || key == 1205 || key == 1225)
                this.TargetFormat.SetAttr(key, (object)(A_1.ReadInt16() / 100f));
            else
                this.TargetFormat.SetAttr(key, (object)(float)A_1.ReadInt16());
        }
        return attribute != null;
    }

    /// <summary>
    /// Stores an indent only when it is below MaxIndent; otherwise the attribute keeps its previous
    /// value.
    /// </summary>
    private void SetIndentIfValid(int A_0, float A_1)
    {
        if (A_1 < (float)MaxIndent)
            this.brp.SetAttr(A_0, (object)A_1);
    }

    /// <summary>
    /// Adds the signed operand to the attribute's current value and clamps the sum at 0. For
    /// example, a current value of 10 and a delta of -30 give 0, while 10 and 25 give 35.
    /// </summary>
    private void AdjustNestingIndent(int A_0)
    {
        int val1 = (int)this.brq.ReadInt16();
        int num = (int)this.brp.bow(A_0);
        int num2 = num + val1;
        this.brp.SetAttr(A_0, (object)(num2 >= 0 ? num2 : 0));
    }

    /// <summary>
    /// Builds the sprm bytes for a table style: first its own paragraph properties, then one PCnf
    /// block for each conditional format that has paragraph properties.
    /// </summary>
    internal byte[] BuildParagraphPayload(TableStyle2 A_0)
    {
        // Rewinds the output so earlier content from this writer is written over.
        this.brr.BaseStream.Position = 0L;
        this.brp = A_0.ParaPr;
        this.ApplyFormatChanges();
        // Conditional formats without ParaPr are skipped. When the loop ends, brp points at the
        // last conditional ParaPr written.
        foreach (ConditionalFormattingCode key in A_0.ᜄ().Keys)
        {
            ConditionalFormats formats = A_0.ᜄ()[key];
            if (formats.ParaPr != null)
            {
                // The position returned when the PCnf entry is opened is handed back after its
                // content has been written.
                long position = base.ᜀ(SprmCode.PCnf, key);
                this.brp = formats.ParaPr;
                this.ApplyFormatChanges();
                base.ᜀ(position);
            }
        }
        return this.bsa();
    }

    /// <summary>
    /// Writes the current brp as sprms. A changed format without the bsd() condition has its
    /// revision format written first, and its own state is then wrapped in a PPropRMark at the end.
    /// Its attributes are then emitted, followed by list, table and derived sprms in a fixed order.
    /// </summary>
    protected override void ApplyFormatChanges()
    {
        this.ᜀ(ParagraphSprmReader.handledAttributes);
        WordAttrCollection revisionSource = null;
        // When this holds, brp is swapped to the revision format, and revisionSource keeps the
        // original so it can be restored at the end.
        if ((this.brp as ParagraphFormat).IsChangedFormat && !this.bsd())
        {
            revisionSource = this.brp;
            this.brp = this.brp.FormatRevision.ᜀ();
        }
        // Each stored key is mapped to a sprm writer; keys with no case go to WriteMappedSprm,
        // which ignores keys outside its table.
        for (int index = 0; index < this.brp.Count; ++index)
        {
            int key = this.brp.dws(index);
            object value = this.brp.dwt(index);
            switch (key)
            {
                case 20:
                    base.ᜀ(value);
                    break;
                case 40:
                    this.ᜁ(value);
                    break;
                // The style index is written only under the bsd() condition and only when a base
                // format exists, using the base style's position in DocStyleCollection.
                case 1000:
                    if (this.bsd() && ((ParagraphFormat)this.brp).BaseFormat != null)
                    {
                        WelriTec.Documents.Style ownerBase = ((ParagraphFormat)this.brp).BaseFormat.OwnerBase as WelriTec.Documents.Style;
                        int num5 = this.brp.Document.Styles.DocStyleCollection.ᜁ(ownerBase);
                        this.ᜄ(SprmCode.PIstd, (object)num5);
                    }
                    break;
                case 1020:
                    this.WriteAlignment((HorizontalAlignment)value);
                    break;
                case 1030:
                    this.ᜁ(SprmCode.PFSideBySide, value);
                    break;
                case 1040:
                    this.ᜁ(SprmCode.PFKeep, value);
                    break;
                case 1050:
                    this.ᜁ(SprmCode.PFKeepFollow, value);
                    break;
                case 1060:
                    this.ᜁ(SprmCode.PFPageBreakBefore, value);
                    break;
                case 1070:
                    this.ᜁ(SprmCode.PFKinsoku, value);
                    break;
                case 1080:
                    this.ᜁ(SprmCode.PFWordWrap, value);
                    break;
                case 1090:
                    this.ᜁ(SprmCode.PFOverflowPunct, value);
                    break;
                case 1100:
                    this.ᜁ(SprmCode.PFTopLinePunct, value);
                    break;
                // Key 1125 is written only as a trigger: WriteNumberingRevision reads the list
                // revision object from the format itself.
                case 1125:
                    this.WriteNumberingRevision();
                    break;
                case 1130:
                    this.ᜁ(SprmCode.PFNoLineNumb, value);
                    break;
                case 1140:
                    TabCollection tabs = this.TargetFormat.Tabs;
                    if (tabs != null)
                        TabStopWriter.ᜀ(tabs, this.brr);
                    break;
                case 1145:
                    this.ᜁ(SprmCode.PFMirrorIndents, (object)(bool)value);
                    break;
                case 1150:
                    // Points are rounded to twentieths, and right and left are swapped for bidi
                    // paragraphs. For example, a right indent of 18.0 becomes 360 under
                    // PDxaRight80, or under PDxaLeft80 when IsBidi is set.
                    this.WriteBidiIndent((int)Math.Round((double)((float)value * 20f)), SprmCode.PDxaRight80, SprmCode.PDxaLeft80);
                    break;
                case 1155:
                    this.ᜂ(SprmCode.PDxcRight, value, 100f);
                    break;
                case 1160:
                    this.WriteBidiIndent((int)Math.Round((double)((float)value * 20f)), SprmCode.PDxaLeft80, SprmCode.PDxaRight80);
                    break;
                case 1165:
                    this.ᜂ(SprmCode.PDxcLeft, value, 100f);
                    break;
                case 1170:
                    this.ᜂ(SprmCode.PDxaLeft180, value, 20f);
                    break;
                case 1175:
                    this.ᜂ(SprmCode.PDxcLeft1, value, 100f);
                    break;
                case 1200:
                    this.ᜂ(SprmCode.PDyaBefore, value, 20f);
                    break;
                case 1205:
                    this.ᜂ(SprmCode.PDylBefore, value, 100f);
                    break;
                case 1210:
                    this.ᜁ(SprmCode.PFBeforeAuto, value);
                    break;
                case 1220:
                    this.ᜂ(SprmCode.PDyaAfter, value, 20f);
                    break;
                case 1225:
                    this.ᜂ(SprmCode.PDylAfter, value, 100f);
                    break;
                case 1230:
                    this.ᜁ(SprmCode.PFAfterAuto, value);
                    break;
                case 1240:
                    this.ᜁ(SprmCode.PFAutoSpaceDE, value);
                    break;
                case 1250:
                    this.ᜁ(SprmCode.PFAutoSpaceDN, value);
                    break;
                case 1260:
                    this.ᜁ(SprmCode.PFUsePgsuSettings, value);
                    break;
                case 1270:
                    this.ᜁ(SprmCode.PFAdjustRight, value);
                    break;
                case 1280:
                    this.ᜅ(SprmCode.POutLvl, value);
                    break;
                case 1410:
                    this.ᜁ(SprmCode.PFNoAutoHyph, value);
                    break;
                case 1460:
                    this.ᜂ(SprmCode.PShd, value);
                    break;
                case 1470:
                    this.ᜁ(SprmCode.PFWidowControl, value);
                    break;
                case 1510:
                    this.ᜄ(SprmCode.PWAlignFont, value);
                    break;
                case 1560:
                    this.ᜁ(SprmCode.PFBiDi, (object)(bool)value);
                    break;
                default:
                    this.WriteMappedSprm(key, value);
                    break;
            }
        }
        // List sprms come from the owning paragraph or paragraph style. In revision mode, the list
        // format's own revision is written instead.
        if (this.brp.OwnerBase is Paragraph)
        {
            Paragraph ownerBase1 = this.brp.OwnerBase as Paragraph;
            if (revisionSource == null)
                this.WriteListFormat(ownerBase1.ListFormat, false);
            else
                this.WriteListFormat(ownerBase1.ListFormat.FormatRevision.ᜀ() as ListFormat, true);
        }
        else if (this.brp.OwnerBase is ParagraphStyle)
        {
            ParagraphStyle ownerBase2 = this.brp.OwnerBase as ParagraphStyle;
            if (revisionSource == null)
                this.WriteListFormat(ownerBase2.ListFormat, false);
            else
                this.WriteListFormat(ownerBase2.ListFormat.FormatRevision.ᜀ() as ListFormat, true);
        }
        this.bse();
        // Table-state sprms are appended after the attributes. The in-table flag and the depth are
        // written only when the depth is not zero.
        if (this.tableState != null)
        {
            if (this.tableState.ᜂ)
                this.brr.ᜀ(SprmCode.PSubTableEndOfCell, this.tableState.ᜂ);
            if (this.tableState.lwe)
                this.brr.ᜀ(SprmCode.PSubTableEndOfRow, this.tableState.lwe);
            if (this.tableState.ᜃ != 0)
                this.brr.ᜀ(SprmCode.PFInTable, true);
            if (this.tableState.lwd)
                this.brr.ᜀ(SprmCode.PFTtp, this.tableState.lwd);
            if (this.tableState.ᜃ != 0)
                this.brr.ᜂ(SprmCode.PItap, this.tableState.ᜃ);
        }
        // These run after the loop, so they see the final attribute set, including the revision
        // swap.
        base.ᜀ(SprmCode.PDxaRight, 1150, 20f);
        base.ᜀ(SprmCode.PDxaLeft, 1160, 20f);
        base.ᜀ(SprmCode.PDxaLeft1, 1170, 20f);
        this.ᜆ(SprmCode.PJcEx, 1020);
        this.ᜊ(SprmCode.PNoSpaceBetweenSameStyle, 1022);
        this.ᜋ(SprmCode.PRsid, 1580);
        // brp is put back to the original format before the revision mark is written, so later
        // calls see the caller's format again.
        if (revisionSource != null)
        {
            this.brp = revisionSource;
            base.ᜀ(SprmCode.PPropRMark, SprmCode.PWall);
        }
    }

    /// <summary>
    /// A real list with a current list style goes to WriteStyleListFormat. An empty list writes its
    /// level, if set, followed by list index 0. Otherwise only the level is written, and only when
    /// it is set.
    /// </summary>
    private void WriteListFormat(ListFormat A_0, bool A_1)
    {
        if (A_0.ListType != ListType.NoList && !A_0.IsEmptyList && A_0.CurrentListStyle != null)
        {
            this.WriteStyleListFormat(A_0, A_1);
            return;
        }
        if (A_0.IsEmptyList)
        {
            if (A_0.HasKey(0))
                this.ᜅ(SprmCode.PIlvl, (object)A_0.ListLevelNumber);
            this.ᜄ(SprmCode.PIlfo, (object)0);
        }
        else if (A_0.HasKey(0))
        {
            this.ᜅ(SprmCode.PIlvl, (object)A_0.ListLevelNumber);
        }
    }

    /// <summary>
    /// Writes the level and list-index sprms for a list with a list style. When the paragraph's
    /// style has no list of its own and the paragraph format has no list reference, it attaches the
    /// list to the style instead and writes no sprms.
    /// </summary>
    private void WriteStyleListFormat(ListFormat A_0, bool A_1)
    {
        string s = null;
        WelriTec.Documents.Style A_1_1 = null;
        ParagraphFormat paragraphFormat = null;
        if (A_0.OwnerParagraph != null)
        {
            paragraphFormat = A_0.OwnerParagraph.Format;
            A_1_1 = A_0.OwnerParagraph.ParaStyle;
            // In revision mode, the revision paragraph format and its base style take the place of
            // the live ones.
            if (A_1)
            {
                paragraphFormat = paragraphFormat.FormatRevision.ᜀ() as ParagraphFormat;
                A_1_1 = paragraphFormat.BaseFormat != null ? paragraphFormat.BaseFormat.OwnerBase as ParagraphStyle : null;
            }
            s = A_1_1 != null ? A_1_1.Name : null;
        }
        // The list index is computed before the branch, so both the style path and the sprm path
        // use the same value.
        int num = A_0.Document.ListStyles.ᜀ(A_0, true);
        if (s != null && !paragraphFormat.HasListReference)
        {
            Document document = A_0.OwnerParagraph.Document;
            ParagraphStyle paragraphStyle = A_1_1 as ParagraphStyle;
            // A style that already has a list index makes the method return without writing
            // anything.
            if (paragraphStyle.ListIndex != -1)
                return;
            ListStyle listStyle = A_0.OwnerParagraph.Document.ListStyles.FindByName(A_0.CustomStyleName);
            // The document model is changed here: the style takes the list index and, for
            // multi-level lists, the list level, and the list level records the style name.
            paragraphStyle.ListIndex = num;
            document.Styles.ᜁ(paragraphStyle);
            if (listStyle.Levels.Count > 1)
                paragraphStyle.ListLevel = A_0.ListLevelNumber;
            s = s.Replace(BookmarkStart.b("", 17), "");
            listStyle.Levels[A_0.ListLevelNumber].ParaStyleName = s;
            return;
        }
        // Keys 0 and 1 control whether the level sprm and the list-index sprm are written.
        if (A_0.HasKey(0))
            this.ᜅ(SprmCode.PIlvl, (object)A_0.ListLevelNumber);
        if (A_0.HasKey(1))
            this.ᜄ(SprmCode.PIlfo, (object)num);
    }

    /// <summary>
    /// Writes the grouped sprms for the four keys in handledAttributes; any other key throws
    /// InvalidOperationException.
    /// </summary>
    protected override void ApplyPropertyChange(int A_0)
    {
        switch (A_0)
        {
            case 1172:
                TabCollection tabs = this.TargetFormat.Tabs;
                if (tabs != null)
                    TabStopWriter.ᜀ(tabs, this.brr);
                break;
            case 1174:
                this.WriteLineSpacing();
                break;
            // Frame properties are written as a group: absolute positions, then width if set, then
            // positioning, then wrap if set.
            case 1288:
                base.ᜀ(SprmCode.PDxaAbs, 3, 8);
                this.ᜁ(SprmCode.PDyaAbs, 4, 15);
                if (this.brp is ParagraphFormat && ((ParagraphFormat)this.brp).Frame.HasKey(17))
                    this.ᜂ(SprmCode.PDxaWidth, ((ParagraphFormat)this.brp).Frame.ᜐ(17), 1f);
                this.ᜂ(SprmCode.PPc, 11, 12);
                if (this.brp is ParagraphFormat && ((ParagraphFormat)this.brp).Frame.HasKey(18))
                    this.ᜅ(SprmCode.PWr, ((ParagraphFormat)this.brp).Frame.ᜐ(18));
                break;
            // The shading sprm is written first, followed by the five extended borders in the
            // order top, left, bottom, right, between.
            case 1522:
                this.ᜄ(SprmCode.PShdEx, 1460);
                this.ᜈ(SprmCode.PBrcTopEx, 1350);
                this.ᜈ(SprmCode.PBrcLeftEx, 1360);
                this.ᜈ(SprmCode.PBrcBottomEx, 1370);
                this.ᜈ(SprmCode.PBrcRightEx, 1380);
                this.ᜈ(SprmCode.PBrcBetweenEx, 1390);
                break;
            default:
                throw new InvalidOperationException(string.Format("Unknown ilvl value: {0}", (object)A_0));
        }
    }

    /// <summary>
    /// Writes a key's sprm as an integer parsed from the value's text, so the value's ToString must
    /// produce an integer. It returns false, writing nothing, when the key is not in
    /// attributeToSprm.
    /// </summary>
    private bool WriteMappedSprm(int A_0, object A_1)
    {
        object sprm = DictionaryHelper.ᜀ((IDictionary)ParagraphSprmReader.attributeToSprm, (object)A_0);
        if (sprm != null)
            this.ᜄ((SprmCode)sprm, (object)int.Parse(A_1.ToString()));
        return sprm != null;
    }

    private void WriteAlignment(HorizontalAlignment A_0)
    {
        // For bidi paragraphs, Left and Right are swapped before writing, and other alignments
        // pass through unchanged.
        if (this.TargetFormat.IsBidi)
        {
            switch (A_0)
            {
                case HorizontalAlignment.Left:
                    A_0 = HorizontalAlignment.Right;
                    break;
                case HorizontalAlignment.Right:
                    A_0 = HorizontalAlignment.Left;
                    break;
            }
        }
        this.brr.ᜁ(SprmCode.PJc, (int)A_0);
    }

    /// <summary>
    /// Picks the second sprm code when the target format is bidi and the first otherwise, then
    /// writes the value under that code.
    /// </summary>
    private void WriteBidiIndent(int A_0, SprmCode A_1, SprmCode A_2)
    {
        SprmCode A_0_1 = this.TargetFormat.IsBidi ? A_2 : A_1;
        this.brr.ᜃ(A_0_1, A_0);
    }

    /// <summary>
    /// Reverse of the PDyaLine read: writes spacing in twentieths with a negative sign for Exactly,
    /// then 1 for Multiple and 0 otherwise. Nothing is written when attribute 1650 is absent.
    /// </summary>
    private void WriteLineSpacing()
    {
        LineSpacingRule A_1 = LineSpacingRule.Multiple;
        // With no stored rule, Multiple is used.
        if (this.brp.dwo(1655))
            A_1 = (LineSpacingRule)this.brp.bow(1655);
        if (!this.brp.dwo(1650))
            return;
        int spacing = (int)Math.Round((double)((float)this.brp.bow(1650) * 20f));
        // A positive Exactly value is negated so the reader detects Exactly again. For example,
        // 12.0 becomes -240, while an already negative -12.0 stays -240.
        int num = A_1 == LineSpacingRule.Exactly && spacing > 0 ? -spacing : spacing;
        this.brr.ᜀ(SprmCode.PDyaLine);
        this.brr.Write((short)num);
        this.brr.Write(A_1 == LineSpacingRule.Multiple ? (short)1 : (short)0);
    }

    /// <summary>
    /// Reads the PNumRM operand field by field. The layout must stay in step with
    /// WriteNumberingRevision, which writes the same fields in the same order.
    /// </summary>
    private void ReadNumberingRevision(ListFormat2 A_0)
    {
        // Any nonzero byte counts as true here, unlike the boolean sprms, which test for 1.
        int num1 = (int)this.brq.ReadByte();
        A_0.ᜀ(num1 != 0);
        this.brq.ReadByte();
        // The signed short is passed through ListIdMapper before it is stored.
        A_0.ᜁ(ListIdMapper.ᜀ((int)this.brq.ReadInt16()));
        ((ListTemplateBase)A_0).ᜀ(DateTimeWriter.ᜀ(this.brq));
        // Three arrays of nine entries follow, of bytes, pattern bytes and 32-bit ints, with a
        // discarded short between the second and the third.
        for (int index = 0; index < 9; ++index)
            A_0.ᜇ()[index] = this.brq.ReadByte();
        for (int index = 0; index < 9; ++index)
            A_0.ᜂ()[index] = (ListPatternType)this.brq.ReadByte();
        this.brq.ReadInt16();
        for (int index = 0; index < 9; ++index)
            A_0.ᜈ()[index] = this.brq.ReadInt32();
        // The numbering text is a fixed-width Unicode field of NumberingTextLength characters.
        A_0.ᜀ(BinaryDocStrings.ReadFixedUnicodeString(this.brq, NumberingTextLength));
    }

    /// <summary>
    /// Writes the list revision object under 1125, if any, as a PFNumRMIns sprm and a PNumRM sprm,
    /// each guarded by its own flag. The PNumRM operand mirrors ReadNumberingRevision after its
    /// leading length byte.
    /// </summary>
    private void WriteNumberingRevision()
    {
        ListFormat2 orFormat = (ListFormat2)this.TargetFormat.ᜐ(1125);
        if (orFormat == null)
            return;
        if (orFormat.ᜉ())
            this.brr.ᜀ(SprmCode.PFNumRMIns, true);
        if (!orFormat.ᜅ())
            return;
        this.brr.ᜀ(SprmCode.PNumRM);
        // The length byte is always the constant, not a measured size.
        this.brr.Write((byte)NumberingRevisionLength);
        this.brr.Write(orFormat.ᜃ() ? (byte)1 : (byte)0);
        this.brr.Write((byte)0);
        this.brr.Write((short)ListIdMapper.ᜀ(orFormat.ᜊ()));
        DateTimeWriter.ᜁ(orFormat.ᜋ(), this.brr);
        for (int index = 0; index < 9; ++index)
            this.brr.Write(orFormat.ᜇ()[index]);
        for (int index = 0; index < 9; ++index)
            this.brr.Write((byte)orFormat.ᜂ()[index]);
        this.brr.Write((short)0);
        for (int index = 0; index < 9; ++index)
            this.brr.Write(orFormat.ᜈ()[index]);
        BinaryDocStrings.WriteFixedUnicodeString(orFormat.ᜄ(), (BinaryWriter)this.brr, NumberingTextLength);
    }

    /// <summary>
    /// Typed view of brp; it throws InvalidCastException if brp holds a collection that is not a
    /// ParagraphFormat.
    /// </summary>
    private ParagraphFormat TargetFormat => (ParagraphFormat)this.brp;

    /// <summary>
    /// Builds both lookup tables from one list of pairs, so the scaled sprms map the same way on
    /// read and on write.
    /// </summary>
    static ParagraphSprmReader()
    {
        ParagraphSprmReader.sprmToAttribute = new Hashtable();
        ParagraphSprmReader.attributeToSprm = new Hashtable();
        ParagraphSprmReader.handledAttributes = new int[4] { 1174, 1172, 1288, 1522 };
        // The array alternates sprm code and attribute key: five pairs, each listed as sprm first
        // and key second.
        DictionaryHelper.ᜁ(new object[10]
        {
            (object)SprmCode.PDylBefore,
            (object)1205,
            (object)SprmCode.PDylAfter,
            (object)1225,
            (object)SprmCode.PDxcLeft1,
            (object)1175,
            (object)SprmCode.PDxcLeft,
            (object)1165,
            (object)SprmCode.PDxcRight,
            (object)1155
        }, (IDictionary)ParagraphSprmReader.sprmToAttribute, (IDictionary)ParagraphSprmReader.attributeToSprm);
    }
}
