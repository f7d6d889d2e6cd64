/*
 * Translates paragraph formatting both ways between binary property-modifier (sprm) byte runs and
 * ParagraphFormat attribute collections. On the read side, ApplyParagraphEntry,
 * ApplyParagraphBytes and ApplyParagraphGrpprl set CurrentAttrs and the table state, then pass the
 * bytes to a SprmReader that was given this processor as its ISprmContext; ApplySprm turns each
 * paragraph operand into a numbered attribute, a Frame attribute or a table flag. On the write
 * side, SerializeParagraph stores the table state and calls the base Serialize, and the
 * ApplyParagraphProperties override walks the attributes and emits sprms. CurrentAttrs, Reader,
 * Writer and tableInfo are shared instance state, so every call must set its context first and
 * calls must not interleave.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Reads and writes paragraph-level sprms, using the base writer's helpers for borders, shading,
/// positions and revisions, and acting as the sprm callback target for its own SprmReader.
/// </summary>
internal class ParagraphSprmProcessor : SprmWriterBase, ISprmContext
{
    /// <summary>
    /// Written as the length byte of the PNumRM operand, ahead of its fields.
    /// </summary>
    const int NumRMOperandLength = 128;
    /// <summary>
    /// Fixed length passed to SprmTextHelper when reading and writing the number text of a PNumRM
    /// operand, so both directions use the same slot size.
    /// </summary>
    const int NumRMTextLength = 64;
    /// <summary>
    /// Upper bound for indents taken by SetIndentAttr: a converted value of 31680 or more is
    /// dropped and the attribute keeps its previous value.
    /// </summary>
    const int MaxIndentValue = 31680;

    /// <summary>
    /// Both maps are filled once by the static constructor from the same list of pairs, so each
    /// entry in one has its mirror in the other.
    /// </summary>
    private static readonly Hashtable sprmToAttrMap;
    private static readonly Hashtable attrToSprmMap;
    /// <summary>
    /// Attribute ids handed to the base WriteSpecialKeys before the normal attribute loop; the four
    /// ids are exactly the cases ApplyFrameSprm handles, and any other id there throws.
    /// </summary>
    private static readonly int[] specialKeys;

    /// <summary>
    /// Created once per processor and reused for every byte run this instance decodes.
    /// </summary>
    private readonly SprmReader sprmReader;

    /// <summary>
    /// Table flags for the paragraph being read or written; it may be null, and every table-related
    /// read or write checks for that first. ApplyParagraphGrpprl leaves it as the previous call set
    /// it.
    /// </summary>
    private ParagraphTableInfo tableInfo;

    internal ParagraphSprmProcessor(BinaryReader dataReader, BinaryDocContext doc)
        : base(doc)
    {
        // The reader gets this processor as its context, so ApplySprm below is where each decoded
        // paragraph sprm ends up.
        this.sprmReader = new SprmReader(this, dataReader);
    }

    /// <summary>
    /// Casts through object, so it throws InvalidCastException whenever CurrentAttrs holds a
    /// collection that is not a ParagraphFormat.
    /// </summary>
    private ParagraphFormat CurrentParagraphFormat
    {
        get { return (ParagraphFormat)(object)this.CurrentAttrs; }
    }

    /// <summary>
    /// Builds the stored form of a paragraph: the style index plus the serialized sprm bytes from
    /// SerializeParagraph.
    /// </summary>
    internal ParagraphEntry BuildParagraphEntry(ParagraphFormat paraFormat, ParagraphTableInfo tableState)
    {
        if (paraFormat.OwnerBase is Paragraph && ((Paragraph)paraFormat.OwnerBase).ParaStyle != null)
        {
            int styleIndex = paraFormat.Document.Styles.GetStyleIndex((Style)((Paragraph)paraFormat.OwnerBase).ParaStyle);
            // A style index of 4095 returned by GetStyleIndex is stored as 0, so the entry never
            // carries 4095 for a styled paragraph.
            if (styleIndex == 4095)
            {
                styleIndex = 0;
            }
            paraFormat.Istd = styleIndex;
        }
        // When the owner is not a Paragraph or has no style, the Istd already on the format is
        // used unchanged.
        return new ParagraphEntry(paraFormat.Istd, SerializeParagraph(paraFormat, tableState));
    }

    /// <summary>
    /// Table state must be set before serializing, because ApplyParagraphProperties reads tableInfo
    /// while emitting table sprms.
    /// </summary>
    internal byte[] SerializeParagraph(ParagraphFormat format, ParagraphTableInfo tableState)
    {
        this.tableInfo = tableState;
        return base.Serialize((WordAttrCollection)format);
    }

    /// <summary>
    /// The style index is applied first, so a later PIstd or PIstdPermute sprm in the grpprl can
    /// overwrite or remap it.
    /// </summary>
    internal void ApplyParagraphEntry(ParagraphEntry props, ParagraphFormat paraPr, ParagraphTableInfo tableState)
    {
        paraPr.Istd = props.GetIstd();
        ApplyParagraphBytes(props.GetGrpprl(), paraPr, tableState);
    }

    /// <summary>
    /// Order matters: the context must be in place before Read, since every ApplySprm callback
    /// writes into CurrentAttrs and tableInfo.
    /// </summary>
    internal void ApplyParagraphBytes(byte[] chpxFkp, ParagraphFormat paraPr, ParagraphTableInfo tableState)
    {
        this.SetFormatContext(paraPr, tableState);
        this.sprmReader.Read(chpxFkp);
        this.Finish();
    }

    /// <summary>
    /// Decodes document-default paragraph properties straight into defaults.ParaPr; Finish is not
    /// called and tableInfo is not reset here.
    /// </summary>
    internal void ApplyParagraphGrpprl(byte[] chpxFkp, DocumentDefaults defaults)
    {
        // Defaults is set along with CurrentAttrs so that shared base code has the defaults during
        // this read.
        this.Defaults = defaults;
        this.CurrentAttrs = defaults.ParaPr;
        this.sprmReader.Read(chpxFkp);
    }

    internal void SetFormatContext(ParagraphFormat paraPr, ParagraphTableInfo tableState)
    {
        this.CurrentAttrs = paraPr;
        this.tableInfo = tableState;
    }

    internal void Finish()
    {
    }

    /// <summary>
    /// Decodes one sprm whose operand is positioned on operandReader. Non-paragraph sprms are
    /// accepted without reading their operand. Known codes return true after the switch, and codes
    /// handled by none of the cases go to ApplyMappedSprm, whose result is returned.
    /// </summary>
    public bool ApplySprm(SprmCode code, SprmType type, int id, BinaryReader operandReader)
    {
        if (type != SprmType.Pap)
        {
            return true;
        }

        // Reader is stored so that the base helpers (ReadBorder, ReadShading, ReadPositionCode and
        // others) read from the same operand stream.
        this.Reader = operandReader;

        switch (code)
        {
            case SprmCode.PJc:
                this.CurrentAttrs.SetAttr(1610, (HorizontalAlignment)this.Reader.ReadByte());
                break;

            case SprmCode.PFSideBySide:
                // Only a byte of exactly 1 gives true; 0 or any other value, such as 2, is stored
                // as false. The same test is used for the other boolean sprms below.
                this.CurrentAttrs.SetAttr(1030, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFKeep:
                this.CurrentAttrs.SetAttr(1040, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFKeepFollow:
                this.CurrentAttrs.SetAttr(1050, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFPageBreakBefore:
                this.CurrentAttrs.SetAttr(1060, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFNoLineNumb:
                this.CurrentAttrs.SetAttr(1130, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFInTable:
                // The byte is read only when tableInfo exists, and it only raises a depth of 0 to
                // 1; an existing depth such as 2 from PItap is kept.
                if (this.tableInfo != null && this.Reader.ReadByte() == 1 && this.tableInfo.TableDepth == 0)
                {
                    this.tableInfo.TableDepth = 1;
                }
                break;

            case SprmCode.PFTtp:
                if (this.tableInfo != null)
                {
                    this.tableInfo.IsRowEnd = this.Reader.ReadByte() == 1;
                }
                break;

            case SprmCode.PWr:
                // Frame-related sprms write into the paragraph's Frame sub-collection rather than
                // into the paragraph attributes.
                this.CurrentParagraphFormat.Frame.SetAttr(18, (FrameTextWrap)this.Reader.ReadByte());
                break;

            case SprmCode.PFNoAutoHyph:
                this.CurrentAttrs.SetAttr(1410, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFLockAnchor:
                this.CurrentParagraphFormat.Frame.SetAttr(5, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFWidowControl:
                this.CurrentAttrs.SetAttr(1470, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFKinsoku:
                this.CurrentAttrs.SetAttr(1070, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFWordWrap:
                this.CurrentAttrs.SetAttr(1080, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFOverflowPunct:
                this.CurrentAttrs.SetAttr(1090, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFTopLinePunct:
                this.CurrentAttrs.SetAttr(1100, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFAutoSpaceDE:
                this.CurrentAttrs.SetAttr(1240, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFAutoSpaceDN:
                this.CurrentAttrs.SetAttr(1250, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFBiDi:
                this.CurrentParagraphFormat.IsBidi = this.Reader.ReadByte() == 1;
                break;

            case SprmCode.PFNumRMIns:
                // The revision data object is created on first use and then shared, so PFNumRMIns
                // and PNumRM in the same run update one object. Any nonzero byte counts as
                // inserted here.
                if (this.CurrentParagraphFormat.GetPropertyValue(1125) == null)
                {
                    this.CurrentParagraphFormat.SetAttr(1125, new ListOverrideData());
                }
                ((ListOverrideData)this.CurrentParagraphFormat.GetPropertyValue(1125)).SetInserted(operandReader.ReadByte() != 0);
                break;

            // Accepted without reading an operand or setting an attribute; PIncLvl, PIpgp,
            // PTableProps, PAnld and PTIstdInfo are also just acknowledged.
            case SprmCode.PCrLf:
                break;

            case SprmCode.PFUsePgsuSettings:
                this.CurrentAttrs.SetAttr(1260, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFAdjustRight:
                this.CurrentAttrs.SetAttr(1270, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PSubTableEndOfCell:
                if (this.tableInfo != null)
                {
                    this.tableInfo.IsNestedCellEnd = this.Reader.ReadByte() == 1;
                }
                break;

            case SprmCode.PSubTableEndOfRow:
                if (this.tableInfo != null)
                {
                    this.tableInfo.IsNestedRowEnd = this.Reader.ReadByte() == 1;
                }
                break;

            case SprmCode.PFBeforeAuto:
                this.CurrentAttrs.SetAttr(1210, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFAfterAuto:
                this.CurrentAttrs.SetAttr(1230, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PJcEx:
                this.CurrentAttrs.SetAttr(1020, (HorizontalAlignment)this.Reader.ReadByte());
                break;

            case SprmCode.PFNoAllowOverlap:
                this.CurrentParagraphFormat.Frame.SetAttr(13, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PNoSpaceBetweenSameStyle:
                this.CurrentAttrs.SetAttr(1022, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PFMirrorIndents:
                this.CurrentAttrs.SetAttr(1145, this.Reader.ReadByte() == 1);
                break;

            case SprmCode.PIncLvl:
                break;

            case SprmCode.PIlvl:
                {
                    // A level that ListLevel.IsValidLevel rejects is stored as 0 rather than
                    // discarded.
                    byte level = this.Reader.ReadByte();
                    if (!ListLevel.IsValidLevel((int)level))
                    {
                        level = 0;
                    }
                    this.CurrentParagraphFormat.SetAttr(1110, (int)level);
                    break;
                }

            case SprmCode.PPc:
                this.ReadPositionCode(11, 12);
                break;

            case SprmCode.POutLvl:
                this.CurrentAttrs.SetAttr(1280, this.Reader.ReadByte());
                break;

            case SprmCode.PWall:
                // The operand byte is read and discarded, leaving the attributes unchanged.
                this.Reader.ReadByte();
                break;

            case SprmCode.PWHeightAbs:
                {
                    // The sign selects the size rule: 300 gives Exact with height 300, 0 gives
                    // Auto with height 0, and -300 gives AtLeast with the height kept at -300.
                    int height = this.Reader.ReadInt16();
                    if (height > 0)
                    {
                        this.CurrentParagraphFormat.Frame.SetAttr(6, (short)height);
                        this.CurrentParagraphFormat.Frame.SetAttr(7, FrameSizeRule.Exact);
                    }
                    else if (height == 0)
                    {
                        this.CurrentParagraphFormat.Frame.SetAttr(6, (short)0);
                        this.CurrentParagraphFormat.Frame.SetAttr(7, FrameSizeRule.Auto);
                    }
                    else
                    {
                        this.CurrentParagraphFormat.Frame.SetAttr(6, (short)height);
                        this.CurrentParagraphFormat.Frame.SetAttr(7, FrameSizeRule.AtLeast);
                    }
                    break;
                }

            case SprmCode.PDcs:
                {
                    // The low three bits give the drop-cap position and bits 3 to 7 give the
                    // count. For example, 26 gives position 26 & 7 = 2 and count (26 & 248) >> 3 =
                    // 3.
                    int dropCap = this.Reader.ReadInt16();
                    this.CurrentParagraphFormat.Frame.SetAttr(20, (DropCapPosition)(dropCap & 7));
                    this.CurrentParagraphFormat.Frame.SetAttr(21, (dropCap & 248) >> 3);
                    break;
                }

            case SprmCode.PShd:
                this.ReadShading(1460);
                break;

            case SprmCode.PWAlignFont:
                this.CurrentAttrs.SetAttr(1510, (TextAlignment)this.Reader.ReadUInt16());
                break;

            case SprmCode.PFrameTextFlow:
                this.CurrentParagraphFormat.Frame.SetAttr(14, (TextDirection)this.Reader.ReadInt16());
                break;

            case SprmCode.PIstd:
                {
                    // The index is written both to the Istd property and to attribute 1000, so the
                    // two stay in step after a PIstd.
                    int styleIndex = this.Reader.ReadInt16();
                    this.CurrentParagraphFormat.Istd = styleIndex;
                    this.CurrentAttrs.SetAttr(1000, styleIndex);
                    break;
                }

            case SprmCode.PIlfo:
                {
                    int listIndex = this.Reader.ReadInt16();
                    // A list index of 2047 is stored as 0.
                    if (listIndex == 2047)
                    {
                        listIndex = 0;
                    }
                    this.CurrentAttrs.SetAttr(1120, listIndex);
                    break;
                }

            case SprmCode.PNest:
                // PNest and PNestEx adjust an existing indent by a signed delta rather than
                // replacing it (see ApplyIndentDelta).
                this.ApplyIndentDelta(1620);
                break;

            case SprmCode.PNestEx:
                this.ApplyIndentDelta(1160);
                break;

            case SprmCode.PDyaLine:
                {
                    // The first short is the spacing in twentieths and the second short flags
                    // multiple-line spacing. A negative spacing always gives Exactly, whatever the
                    // flag says.
                    int lineSpacing = this.Reader.ReadInt16();
                    bool isMultiple = this.Reader.ReadInt16() != 0;
                    LineSpacingRule rule;
                    if (lineSpacing < 0)
                    {
                        rule = LineSpacingRule.Exactly;
                    }
                    else if (isMultiple)
                    {
                        rule = LineSpacingRule.Multiple;
                    }
                    else
                    {
                        rule = LineSpacingRule.AtLeast;
                    }
                    this.CurrentAttrs.SetAttr(1655, rule);
                    // The value keeps its sign: -240 gives Exactly with 1650 = -12, and 360 with
                    // the flag set gives Multiple with 1650 = 18. WriteLineSpacing turns these
                    // back into the same shorts.
                    this.CurrentAttrs.SetAttr(1650, (float)(lineSpacing / 20f));
                    break;
                }

            case SprmCode.PBrcTop:
                // The six border sprms share ReadBorder and differ only in the attribute key each
                // border lands under.
                this.ReadBorder(1350);
                break;

            case SprmCode.PBrcLeft:
                this.ReadBorder(1360);
                break;

            case SprmCode.PBrcBottom:
                this.ReadBorder(1370);
                break;

            case SprmCode.PBrcRight:
                this.ReadBorder(1380);
                break;

            case SprmCode.PBrcBetween:
                this.ReadBorder(1390);
                break;

            case SprmCode.PBrcBar:
                this.ReadBorder(1400);
                break;

            case SprmCode.PIpgp:
            case SprmCode.PTableProps:
                break;

            case SprmCode.PRsid:
                {
                    // Only 0 and 1 change attribute 1580; any other value is read and ignored, and
                    // the attribute keeps what it had.
                    int rsid = this.Reader.ReadInt32();
                    if (rsid == 0)
                    {
                        this.CurrentAttrs.SetAttr(1580, false);
                    }
                    else if (rsid == 1)
                    {
                        this.CurrentAttrs.SetAttr(1580, true);
                    }
                    break;
                }

            case SprmCode.PItap:
                if (this.tableInfo != null)
                {
                    // Depths outside 0 to 1000, such as -5 or 5000, are replaced by 1.
                    this.tableInfo.TableDepth = this.Reader.ReadInt32();
                    if (this.tableInfo.TableDepth < 0 || this.tableInfo.TableDepth > 1000)
                    {
                        this.tableInfo.TableDepth = 1;
                    }
                }
                break;

            case SprmCode.PDxaRight80:
                // Distances arrive as signed shorts in twentieths, so 360 becomes 18.0. Left and
                // first-line indents go through SetIndentAttr and its upper bound, while right
                // indents are stored directly.
                this.CurrentAttrs.SetAttr(1630, (float)(this.Reader.ReadInt16() / 20f));
                break;

            case SprmCode.PDxaLeft80:
                this.SetIndentAttr(1620, (float)(this.Reader.ReadInt16() / 20f));
                break;

            case SprmCode.PDxaLeft180:
                this.SetIndentAttr(1640, (float)(this.Reader.ReadInt16() / 20f));
                break;

            case SprmCode.PDxaAbs:
                // The frame position readers take the attribute keys for the position value and
                // its related setting; the writers in ApplyFrameSprm use the same key pairs.
                this.ReadHorizontalPosition(3, 8);
                break;

            case SprmCode.PDyaAbs:
                this.ReadVerticalPosition(4, 15);
                break;

            case SprmCode.PDxaWidth:
                // These frame distances are stored as raw shorts, without the division by 20
                // applied to the paragraph spacings.
                this.CurrentParagraphFormat.Frame.SetAttr(17, this.Reader.ReadInt16());
                break;

            case SprmCode.PDyaFromText:
                this.CurrentParagraphFormat.Frame.SetAttr(16, this.Reader.ReadInt16());
                break;

            case SprmCode.PDxaFromText:
                this.CurrentParagraphFormat.Frame.SetAttr(9, this.Reader.ReadInt16());
                break;

            case SprmCode.PDxaRight:
                this.CurrentAttrs.SetAttr(1150, (float)(this.Reader.ReadInt16() / 20f));
                break;

            case SprmCode.PDxaLeft:
                this.SetIndentAttr(1160, (float)(this.Reader.ReadInt16() / 20f));
                break;

            case SprmCode.PDxaLeft1:
                this.SetIndentAttr(1170, (float)(this.Reader.ReadInt16() / 20f));
                break;

            case SprmCode.PDyaBefore:
                this.CurrentAttrs.SetAttr(1200, (float)(this.Reader.ReadInt16() / 20f));
                break;

            case SprmCode.PDyaAfter:
                this.CurrentAttrs.SetAttr(1220, (float)(this.Reader.ReadInt16() / 20f));
                break;

            case SprmCode.PIstdPermute:
                {
                    // The operand is a skipped byte, the first and last indexes, then one ushort
                    // per index in that range. For first 10 and last 12 there are 3 entries, and
                    // an Istd of 11 becomes permutation[1].
                    operandReader.ReadByte();
                    int firstIndex = operandReader.ReadUInt16();
                    int lastIndex = operandReader.ReadUInt16();
                    // A reversed range is ignored, which also leaves the rest of the operand
                    // unread.
                    if (lastIndex < firstIndex)
                    {
                        break;
                    }
                    int permutationLength = lastIndex - firstIndex + 1;
                    Stream operandStream = operandReader.BaseStream;
                    // On a seekable stream the entry count is checked against the remaining bytes,
                    // 2 per entry, before the array is allocated; if the data is too short, the
                    // sprm is skipped.
                    if (operandStream.CanSeek && (long)permutationLength * 2L > operandStream.Length - operandStream.Position)
                    {
                        break;
                    }
                    int[] permutation = new int[permutationLength];
                    for (int i = 0; i < permutation.Length; i++)
                    {
                        permutation[i] = operandReader.ReadUInt16();
                    }
                    // The comparison is strictly greater than firstIndex, so an Istd equal to
                    // firstIndex keeps its value.
                    if (this.CurrentParagraphFormat.Istd > firstIndex && this.CurrentParagraphFormat.Istd <= lastIndex)
                    {
                        this.CurrentParagraphFormat.Istd = permutation[this.CurrentParagraphFormat.Istd - firstIndex];
                    }
                    break;
                }

            case SprmCode.PChgTabs:
                // The boolean selects the tolerance variant of the tab-change operand layout; in
                // both cases the changes are applied to the paragraph's existing Tabs collection.
                TabStopWriter.Read(this.Reader, this.CurrentParagraphFormat.Tabs, false);
                break;

            case SprmCode.PChgTabsWithTolerance:
                TabStopWriter.Read(this.Reader, this.CurrentParagraphFormat.Tabs, true);
                break;

            case SprmCode.PAnld:
                break;

            case SprmCode.PNumRM:
                // As with PFNumRMIns, the revision object is created on first use, and
                // ReadNumberRevision then fills the full record.
                if (this.CurrentParagraphFormat.GetPropertyValue(1125) == null)
                {
                    this.CurrentParagraphFormat.SetAttr(1125, new ListOverrideData());
                }
                this.ReadNumberRevision((ListOverrideData)this.CurrentParagraphFormat.GetPropertyValue(1125));
                break;

            case SprmCode.PShdEx:
                this.ReadShadingEx(1460);
                break;

            case SprmCode.PBrcTopEx:
                this.ReadBorderEx(1350);
                break;

            case SprmCode.PBrcLeftEx:
                this.ReadBorderEx(1360);
                break;

            case SprmCode.PBrcBottomEx:
                this.ReadBorderEx(1370);
                break;

            case SprmCode.PBrcRightEx:
                this.ReadBorderEx(1380);
                break;

            case SprmCode.PBrcBetweenEx:
                this.ReadBorderEx(1390);
                break;

            case SprmCode.PCnf:
                // Conditional (table-style) paragraph formatting is read with this processor
                // passed as the context, so the nested paragraph sprms also come back through
                // ApplySprm.
                this.ReadConditionalFormat((ISprmContext)this, operandReader, id, TableStylePrType.Para);
                break;

            case SprmCode.PTIstdInfo:
                break;

            case SprmCode.PPropRMark:
                // The old-format collection is a fresh ParagraphFormat on the owner document,
                // which ReadFormatRevision fills with the pre-revision properties.
                this.ReadFormatRevision((WordAttrCollection)new ParagraphFormat((IDocument)this.OwnerDocument));
                break;

            default:
                // Codes not handled above are resolved only through the static map; an unmapped
                // code returns false without reading its operand.
                return this.ApplyMappedSprm(code, operandReader);
        }

        return true;
    }

    /// <summary>
    /// Looks up the attribute key for a code and, if one is found, reads a signed short operand.
    /// </summary>
    private bool ApplyMappedSprm(SprmCode code, BinaryReader operandReader)
    {
        object key = LookupHelper.Lookup((IDictionary)sprmToAttrMap, code);
        if (key != null)
        {
            switch ((int)key)
            {
                // These keys are stored in hundredths, so 150 becomes 1.5; the writer uses
                // WriteScaled with 100f for the same keys.
                case 1155:
                case 1165:
                case 1175:
                case 1205:
                case 1225:
                    this.CurrentParagraphFormat.SetAttr((int)key, operandReader.ReadInt16() / 100f);
                    break;

                default:
                    this.CurrentParagraphFormat.SetAttr((int)key, (float)operandReader.ReadInt16());
                    break;
            }
        }
        // The return value tells the caller whether the code was recognised.
        return key != null;
    }

    /// <summary>
    /// Values at or above MaxIndentValue are ignored: 1584.0 (31680 twentieths read as a short,
    /// divided by 20) is set, but a value of 31680 or more would leave the old indent in place.
    /// </summary>
    private void SetIndentAttr(int key, float value)
    {
        if (value < MaxIndentValue)
        {
            this.CurrentAttrs.SetAttr(key, value);
        }
    }

    /// <summary>
    /// Adds the signed delta to the current indent and clamps the result at zero. For example, 100
    /// with a delta of -150 gives 0, and 100 with +50 gives 150. The current value is read as an
    /// int, so the key must already hold a value.
    /// </summary>
    private void ApplyIndentDelta(int key)
    {
        int delta = this.Reader.ReadInt16();
        int current = (int)this.CurrentAttrs.GetAttrValue(key);
        int result = current + delta;
        this.CurrentAttrs.SetAttr(key, result < 0 ? 0 : result);
    }

    /// <summary>
    /// Writes the default paragraph properties and then one PCnf-wrapped block per conditional
    /// style that has paragraph properties, and returns all the bytes together.
    /// </summary>
    internal byte[] SerializeConditionalFormats(DocumentDefaults defaults)
    {
        // Rewinding the writer makes the result begin with these defaults rather than after bytes
        // left from an earlier serialization.
        this.Writer.BaseStream.Position = 0L;
        this.CurrentAttrs = defaults.ParaPr;
        this.ApplyParagraphProperties();
        // Conditional styles without ParaPr produce no PCnf block. CurrentAttrs is left on the
        // last style written, not restored to the defaults.
        foreach (ConditionalFormattingCode conditionCode in defaults.GetConditionalStyles().Keys)
        {
            TableStyle2 conditionalStyle = defaults.GetConditionalStyles()[conditionCode];
            if (conditionalStyle.ParaPr != null)
            {
                // BeginConditional returns a stream position that EndConditional uses to close the
                // same block, so the two calls must stay paired around the nested write.
                long position = base.BeginConditional(SprmCode.PCnf, conditionCode);
                this.CurrentAttrs = conditionalStyle.ParaPr;
                this.ApplyParagraphProperties();
                base.EndConditional(position);
            }
        }
        return this.GetBytes();
    }

    /// <summary>
    /// Emits sprms for CurrentAttrs in this order: the special frame and tab groups, then each
    /// attribute, the list format, pending sprms, table flags and the trailing extended sprms, and
    /// finally, for revised formats, the revision mark.
    /// </summary>
    protected override void ApplyParagraphProperties()
    {
        // This comes first, so tab, line-spacing, frame-position and extended border/shading sprms
        // come before every attribute-driven sprm.
        base.WriteSpecialKeys(specialKeys);
        WordAttrCollection currentFormat = null;

        // For a revised format outside revision mode, the old format is written as the main
        // properties, and the current one is kept in currentFormat for the PPropRMark written at
        // the end.
        if (this.CurrentParagraphFormat.IsChangedFormat && !this.IsRevisionMode())
        {
            currentFormat = this.CurrentAttrs;
            this.CurrentAttrs = this.CurrentAttrs.FormatRevision.GetOldFormat();
        }

        // Attributes are written in the collection's own index order, one switch case per key;
        // keys not listed fall through to the static attribute-to-sprm map.
        for (int index = 0; index < this.CurrentAttrs.Count; index++)
        {
            int key = this.CurrentAttrs.GetKeyAt(index);
            object value = this.CurrentAttrs.GetValueAt(index);

            switch (key)
            {
                case 20:
                    base.WriteComposite(value);
                    break;

                case 40:
                    this.WriteBorders(value);
                    break;

                case 1000:
                    // The style index is only written in revision mode and only when a base format
                    // exists; otherwise key 1000 produces no sprm here.
                    if (this.IsRevisionMode() && this.CurrentParagraphFormat.BaseFormat != null)
                    {
                        Style baseStyle = this.CurrentParagraphFormat.BaseFormat.OwnerBase as Style;
                        int styleIndex = this.CurrentAttrs.Document.Styles.DocStyleCollection.GetStyleIndex(baseStyle);
                        this.WriteShort(SprmCode.PIstd, styleIndex);
                    }
                    break;

                case 1020:
                    // Key 1020 is written as PJc through the bidi mirroring in WriteAlignment, and
                    // again later as PJcEx by WriteAttrAsByte.
                    this.WriteAlignment((HorizontalAlignment)value);
                    break;

                case 1030:
                    this.WriteBool(SprmCode.PFSideBySide, value);
                    break;

                case 1040:
                    this.WriteBool(SprmCode.PFKeep, value);
                    break;

                case 1050:
                    this.WriteBool(SprmCode.PFKeepFollow, value);
                    break;

                case 1060:
                    this.WriteBool(SprmCode.PFPageBreakBefore, value);
                    break;

                case 1070:
                    this.WriteBool(SprmCode.PFKinsoku, value);
                    break;

                case 1080:
                    this.WriteBool(SprmCode.PFWordWrap, value);
                    break;

                case 1090:
                    this.WriteBool(SprmCode.PFOverflowPunct, value);
                    break;

                case 1100:
                    this.WriteBool(SprmCode.PFTopLinePunct, value);
                    break;

                case 1125:
                    // The value in the collection is not passed in; WriteNumberRevision reads key
                    // 1125 from the paragraph format again.
                    this.WriteNumberRevision();
                    break;

                case 1130:
                    this.WriteBool(SprmCode.PFNoLineNumb, value);
                    break;

                case 1140:
                    {
                        TabCollection tabs = this.CurrentParagraphFormat.Tabs;
                        if (tabs != null)
                        {
                            TabStopWriter.Write(tabs, this.Writer);
                        }
                        break;
                    }

                case 1145:
                    this.WriteBool(SprmCode.PFMirrorIndents, (bool)value);
                    break;

                case 1150:
                    // Points are converted to twentieths and rounded: 12.5 becomes 250. Right
                    // indent is written as PDxaRight80, or as PDxaLeft80 for a bidi paragraph, and
                    // the left indent below uses the mirrored pair.
                    this.WriteBidiIndent((int)Math.Round((double)((float)value * 20f)), SprmCode.PDxaRight80, SprmCode.PDxaLeft80);
                    break;

                case 1155:
                    // The hundredth-based keys are scaled by 100, matching the division in
                    // ApplyMappedSprm: 1.5 becomes 150.
                    this.WriteScaled(SprmCode.PDxcRight, value, 100f);
                    break;

                case 1160:
                    this.WriteBidiIndent((int)Math.Round((double)((float)value * 20f)), SprmCode.PDxaLeft80, SprmCode.PDxaRight80);
                    break;

                case 1165:
                    this.WriteScaled(SprmCode.PDxcLeft, value, 100f);
                    break;

                case 1170:
                    this.WriteScaled(SprmCode.PDxaLeft180, value, 20f);
                    break;

                case 1175:
                    this.WriteScaled(SprmCode.PDxcLeft1, value, 100f);
                    break;

                case 1200:
                    this.WriteScaled(SprmCode.PDyaBefore, value, 20f);
                    break;

                case 1205:
                    this.WriteScaled(SprmCode.PDylBefore, value, 100f);
                    break;

                case 1210:
                    this.WriteBool(SprmCode.PFBeforeAuto, value);
                    break;

                case 1220:
                    this.WriteScaled(SprmCode.PDyaAfter, value, 20f);
                    break;

                case 1225:
                    this.WriteScaled(SprmCode.PDylAfter, value, 100f);
                    break;

                case 1230:
                    this.WriteBool(SprmCode.PFAfterAuto, value);
                    break;

                case 1240:
                    this.WriteBool(SprmCode.PFAutoSpaceDE, value);
                    break;

                case 1250:
                    this.WriteBool(SprmCode.PFAutoSpaceDN, value);
                    break;

                case 1260:
                    this.WriteBool(SprmCode.PFUsePgsuSettings, value);
                    break;

                case 1270:
                    this.WriteBool(SprmCode.PFAdjustRight, value);
                    break;

                case 1280:
                    this.WriteByte(SprmCode.POutLvl, value);
                    break;

                case 1410:
                    this.WriteBool(SprmCode.PFNoAutoHyph, value);
                    break;

                case 1460:
                    this.WriteShading(SprmCode.PShd, value);
                    break;

                case 1470:
                    this.WriteBool(SprmCode.PFWidowControl, value);
                    break;

                case 1510:
                    this.WriteShort(SprmCode.PWAlignFont, value);
                    break;

                case 1560:
                    this.WriteBool(SprmCode.PFBiDi, (bool)value);
                    break;

                default:
                    // Keys with no mapping produce no output.
                    this.WriteMappedAttribute(key, value);
                    break;
            }
        }

        // List formatting comes from the owning paragraph or paragraph style, not from the
        // attribute collection, so it is only written for those two owner types. For a revised
        // format, the list format's own old version is used.
        if (this.CurrentAttrs.OwnerBase is Paragraph)
        {
            Paragraph paragraph = (Paragraph)this.CurrentAttrs.OwnerBase;
            if (currentFormat == null)
            {
                this.WriteListFormat(paragraph.ListFormat, false);
            }
            else
            {
                ListFormat oldListFormat = paragraph.ListFormat.FormatRevision.GetOldFormat() as ListFormat;
                this.WriteListFormat(oldListFormat, true);
            }
        }
        else if (this.CurrentAttrs.OwnerBase is ParagraphStyle)
        {
            ParagraphStyle paragraphStyle = (ParagraphStyle)this.CurrentAttrs.OwnerBase;
            if (currentFormat == null)
            {
                this.WriteListFormat(paragraphStyle.ListFormat, false);
            }
            else
            {
                ListFormat oldListFormat = paragraphStyle.ListFormat.FormatRevision.GetOldFormat() as ListFormat;
                this.WriteListFormat(oldListFormat, true);
            }
        }

        // Pending sprms are flushed after the list format and before the table flags.
        this.WritePendingSprms();

        // Table flags are written in a fixed order: nested cell end, nested row end, in-table, row
        // end, then the depth. A depth of 0 writes neither PFInTable nor PItap.
        if (this.tableInfo != null)
        {
            if (this.tableInfo.IsNestedCellEnd)
            {
                this.Writer.WriteBoolSprm(SprmCode.PSubTableEndOfCell, this.tableInfo.IsNestedCellEnd);
            }
            if (this.tableInfo.IsNestedRowEnd)
            {
                this.Writer.WriteBoolSprm(SprmCode.PSubTableEndOfRow, this.tableInfo.IsNestedRowEnd);
            }
            if (this.tableInfo.TableDepth != 0)
            {
                this.Writer.WriteBoolSprm(SprmCode.PFInTable, true);
            }
            if (this.tableInfo.IsRowEnd)
            {
                this.Writer.WriteBoolSprm(SprmCode.PFTtp, this.tableInfo.IsRowEnd);
            }
            if (this.tableInfo.TableDepth != 0)
            {
                this.Writer.WriteIntSprm(SprmCode.PItap, this.tableInfo.TableDepth);
            }
        }

        // The non-80 indent sprms and the extended alignment, spacing and rsid sprms are written
        // after the loop from their keys, so the same indents appear both in the bidi-mapped 80
        // form and in this form.
        base.WriteKeyScaled(SprmCode.PDxaRight, 1150, 20f);
        base.WriteKeyScaled(SprmCode.PDxaLeft, 1160, 20f);
        base.WriteKeyScaled(SprmCode.PDxaLeft1, 1170, 20f);
        this.WriteAttrAsByte(SprmCode.PJcEx, 1020);
        this.WriteAttrAsBool(SprmCode.PNoSpaceBetweenSameStyle, 1022);
        this.WriteAttrAsInt(SprmCode.PRsid, 1580);

        // The current format is restored before WriteRevision, so the revision mark carries the
        // new properties while the main sprms hold the old ones.
        if (currentFormat != null)
        {
            this.CurrentAttrs = currentFormat;
            base.WriteRevision(SprmCode.PPropRMark, SprmCode.PWall);
        }
    }

    /// <summary>
    /// Writes list sprms for a paragraph or style. A real list with a current list style goes
    /// through WriteListStyleReference; otherwise only the level and a zero list index are written,
    /// each when present.
    /// </summary>
    private void WriteListFormat(ListFormat listFormat, bool isRevision)
    {
        // All three conditions must hold to write a list reference: a list type other than NoList,
        // a list that is not empty, and a current list style.
        if (listFormat.ListType != ListType.NoList && !listFormat.IsEmptyList && listFormat.CurrentListStyle != null)
        {
            this.WriteListStyleReference(listFormat, isRevision);
            return;
        }

        // An empty list is written as PIlfo 0, which clears the numbering, and the level is added
        // only when key 0 is set.
        if (listFormat.IsEmptyList)
        {
            if (listFormat.HasKey(0))
            {
                this.WriteByte(SprmCode.PIlvl, listFormat.ListLevelNumber);
            }
            this.WriteShort(SprmCode.PIlfo, 0);
        }
        else if (listFormat.HasKey(0))
        {
            this.WriteByte(SprmCode.PIlvl, listFormat.ListLevelNumber);
        }
    }

    /// <summary>
    /// Either records the list on the paragraph's style and writes nothing, or writes PIlvl and
    /// PIlfo for the paragraph directly.
    /// </summary>
    private void WriteListStyleReference(ListFormat listFormat, bool isRevision)
    {
        string styleName = null;
        Style paraStyle = null;
        ParagraphFormat paragraphFormat = null;

        if (listFormat.OwnerParagraph != null)
        {
            paragraphFormat = listFormat.OwnerParagraph.Format;
            paraStyle = (Style)listFormat.OwnerParagraph.ParaStyle;
            // For a revision, the old paragraph format and the style from its base format are
            // used, so the style name reflects the pre-revision state.
            if (isRevision)
            {
                paragraphFormat = paragraphFormat.FormatRevision.GetOldFormat() as ParagraphFormat;
                paraStyle = paragraphFormat.BaseFormat != null ? paragraphFormat.BaseFormat.OwnerBase as ParagraphStyle : null;
            }
            styleName = paraStyle != null ? paraStyle.Name : null;
        }

        // The list override index is resolved before the branch, so both paths use the same index.
        int listIndex = listFormat.Document.ListStyles.GetListOverrideIndex(listFormat, true);

        // A styled paragraph without its own list reference takes this path, and the list data is
        // attached to the style instead of being written as paragraph sprms.
        if (styleName != null && !paragraphFormat.HasListReference)
        {
            Document document = listFormat.OwnerParagraph.Document;
            ParagraphStyle paragraphStyle = paraStyle as ParagraphStyle;
            // A style that already has a list index (anything other than -1) is left as it is, and
            // no sprms are written for this paragraph.
            if (paragraphStyle.ListIndex != -1)
            {
                return;
            }

            ListStyle listStyle = listFormat.OwnerParagraph.Document.ListStyles.FindByName(listFormat.CustomStyleName);
            // The style gets the list index, and the level only when the list style has more than
            // one level; the list level then stores the style name back as its linked paragraph
            // style.
            paragraphStyle.ListIndex = listIndex;
            document.Styles.GetStyleIndex(paragraphStyle);
            if (listStyle.Levels.Count > 1)
            {
                paragraphStyle.ListLevel = listFormat.ListLevelNumber;
            }
            // Every occurrence of a constant text is removed from the style name before it is
            // stored on the list level.
            styleName = styleName.Replace(BookmarkStart.DecryptString("䌭䘯䐱䘳䨵䈷", 5), "");
            listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = styleName;
            return;
        }

        // Key 0 controls whether the level is written and key 1 whether the list index is written,
        // so a format may emit either one, both or neither.
        if (listFormat.HasKey(0))
        {
            this.WriteByte(SprmCode.PIlvl, listFormat.ListLevelNumber);
        }
        if (listFormat.HasKey(1))
        {
            this.WriteShort(SprmCode.PIlfo, listIndex);
        }
    }

    /// <summary>
    /// Handles the grouped ids from specialKeys; each id writes a block of related sprms, and any
    /// other id throws InvalidOperationException.
    /// </summary>
    protected override void ApplyFrameSprm(int id)
    {
        switch (id)
        {
            case 1172:
                {
                    TabCollection tabs = this.CurrentParagraphFormat.Tabs;
                    if (tabs != null)
                    {
                        TabStopWriter.Write(tabs, this.Writer);
                    }
                    return;
                }

            case 1174:
                this.WriteLineSpacing();
                return;

            // The frame block is written in order: horizontal position, vertical position, width,
            // position code, then wrap. Width and wrap are written only when the current
            // collection is a ParagraphFormat whose frame holds those keys.
            case 1288:
                base.WriteHorizontalPosition(SprmCode.PDxaAbs, 3, 8);
                this.WriteVerticalPosition(SprmCode.PDyaAbs, 4, 15);
                if (this.CurrentAttrs is ParagraphFormat && this.CurrentParagraphFormat.Frame.HasKey(17))
                {
                    this.WriteScaled(SprmCode.PDxaWidth, this.CurrentParagraphFormat.Frame.GetPropertyValue(17), 1f);
                }
                this.WritePositionCode(SprmCode.PPc, 11, 12);
                if (this.CurrentAttrs is ParagraphFormat && this.CurrentParagraphFormat.Frame.HasKey(18))
                {
                    this.WriteByte(SprmCode.PWr, this.CurrentParagraphFormat.Frame.GetPropertyValue(18));
                }
                return;

            // Extended shading and the five extended borders all come from the same keys that the
            // non-extended reads fill.
            case 1522:
                this.WriteShadingEx(SprmCode.PShdEx, 1460);
                this.WriteBorderEx(SprmCode.PBrcTopEx, 1350);
                this.WriteBorderEx(SprmCode.PBrcLeftEx, 1360);
                this.WriteBorderEx(SprmCode.PBrcBottomEx, 1370);
                this.WriteBorderEx(SprmCode.PBrcRightEx, 1380);
                this.WriteBorderEx(SprmCode.PBrcBetweenEx, 1390);
                return;

            default:
                throw new InvalidOperationException(string.Format(BookmarkStart.DecryptString("Missing property mob ", 8), id));
        }
    }

    /// <summary>
    /// Looks up the sprm for an attribute key and writes the value as a short by parsing its string
    /// form; it returns whether a mapping was found.
    /// </summary>
    private bool WriteMappedAttribute(int key, object value)
    {
        object sprm = LookupHelper.Lookup((IDictionary)attrToSprmMap, key);
        if (sprm != null)
        {
            this.WriteShort((SprmCode)sprm, int.Parse(value.ToString()));
        }
        return sprm != null;
    }

    /// <summary>
    /// For a bidi paragraph, Left and Right are swapped before writing (Left becomes Right, Right
    /// becomes Left); other alignments are written as they are.
    /// </summary>
    private void WriteAlignment(HorizontalAlignment alignment)
    {
        if (this.CurrentParagraphFormat.IsBidi)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    alignment = HorizontalAlignment.Right;
                    break;

                case HorizontalAlignment.Right:
                    alignment = HorizontalAlignment.Left;
                    break;
            }
        }
        this.Writer.WriteByteSprm(SprmCode.PJc, (int)alignment);
    }

    /// <summary>
    /// Chooses the sprm by direction: the left-to-right code normally, and the right-to-left code
    /// when the paragraph is bidi.
    /// </summary>
    private void WriteBidiIndent(int value, SprmCode leftToRightCode, SprmCode rightToLeftCode)
    {
        SprmCode code = this.CurrentParagraphFormat.IsBidi ? rightToLeftCode : leftToRightCode;
        this.Writer.WriteShortSprm(code, value);
    }

    /// <summary>
    /// Writes PDyaLine with the same two shorts that ApplySprm reads. The rule defaults to Multiple
    /// when no rule is stored, and nothing is written without a spacing value.
    /// </summary>
    private void WriteLineSpacing()
    {
        LineSpacingRule rule = LineSpacingRule.Multiple;
        if (this.CurrentAttrs.HasAttrValue(1655))
        {
            rule = (LineSpacingRule)this.CurrentAttrs.GetAttrValue(1655);
        }
        if (!this.CurrentAttrs.HasAttrValue(1650))
        {
            return;
        }

        int lineSpacing = (int)Math.Round((double)((float)this.CurrentAttrs.GetAttrValue(1650) * 20f));
        // A positive spacing with rule Exactly is negated: 12.0 gives 240, which is stored as
        // -240. A value that is already negative stays as it is.
        int storedValue = (rule == LineSpacingRule.Exactly && lineSpacing > 0) ? -lineSpacing : lineSpacing;

        this.Writer.WriteOpcode(SprmCode.PDyaLine);
        this.Writer.Write((short)storedValue);
        // The second short is 1 only for Multiple, so AtLeast and Exactly both write 0; on
        // reading, the sign of the first short is what tells those two apart.
        this.Writer.Write((short)(rule == LineSpacingRule.Multiple ? 1 : 0));
    }

    /// <summary>
    /// Reads a PNumRM record field by field: a flag, a skipped byte, the author id, the date, nine
    /// offsets, nine pattern types, a skipped short, nine page numbers and a fixed-length text.
    /// WriteNumberRevision must keep the same order and sizes.
    /// </summary>
    private void ReadNumberRevision(ListOverrideData numberRevision)
    {
        int flag = this.Reader.ReadByte();
        numberRevision.SetIsNumRM(flag != 0);
        this.Reader.ReadByte();
        // The stored author id goes through ListIdConverter, which WriteNumberRevision reverses
        // with ToStoredId.
        numberRevision.SetAuthor(ListIdConverter.FromStoredId((int)this.Reader.ReadInt16()));
        ((RevisionInfo)numberRevision).SetDateTime(SprmStreamHelper.ReadDateTime(this.Reader));
        for (int index = 0; index < 9; index++)
        {
            numberRevision.GetNumberOffsets()[index] = this.Reader.ReadByte();
        }
        for (int index = 0; index < 9; index++)
        {
            numberRevision.GetPatternTypes()[index] = (ListPatternType)this.Reader.ReadByte();
        }
        this.Reader.ReadInt16();
        for (int index = 0; index < 9; index++)
        {
            numberRevision.GetPageNumbers()[index] = this.Reader.ReadInt32();
        }
        numberRevision.SetNumberText(SprmTextHelper.ReadFixedString(this.Reader, NumRMTextLength));
    }

    /// <summary>
    /// Writes the PFNumRMIns flag if the revision is marked inserted, then the full PNumRM record
    /// only when HasNumRM is true; with no revision data, nothing is written.
    /// </summary>
    private void WriteNumberRevision()
    {
        ListOverrideData numberRevision = (ListOverrideData)this.CurrentParagraphFormat.GetPropertyValue(1125);
        if (numberRevision == null)
        {
            return;
        }

        if (numberRevision.IsInserted())
        {
            this.Writer.WriteBoolSprm(SprmCode.PFNumRMIns, true);
        }
        if (!numberRevision.HasNumRM())
        {
            return;
        }

        this.Writer.WriteOpcode(SprmCode.PNumRM);
        // A fixed operand length is written ahead of the fields, then the fields in the same order
        // ReadNumberRevision expects.
        this.Writer.Write((byte)NumRMOperandLength);
        this.Writer.Write((byte)(numberRevision.IsNumRM() ? 1 : 0));
        // The zero byte and the zero short below fill the positions that ReadNumberRevision reads
        // and discards.
        this.Writer.Write((byte)0);
        this.Writer.Write((short)ListIdConverter.ToStoredId(numberRevision.GetAuthor()));
        SprmStreamHelper.WriteDateTime(numberRevision.GetDateTime(), this.Writer);
        for (int index = 0; index < 9; index++)
        {
            this.Writer.Write(numberRevision.GetNumberOffsets()[index]);
        }
        for (int index = 0; index < 9; index++)
        {
            this.Writer.Write((byte)(int)numberRevision.GetPatternTypes()[index]);
        }
        this.Writer.Write((short)0);
        for (int index = 0; index < 9; index++)
        {
            this.Writer.Write(numberRevision.GetPageNumbers()[index]);
        }
        SprmTextHelper.WriteFixedString(numberRevision.GetNumberText(), (BinaryWriter)this.Writer, NumRMTextLength);
    }

    /// <summary>
    /// Builds both lookup maps and the special-key list once per type, before any instance is used.
    /// </summary>
    static ParagraphSprmProcessor()
    {
        sprmToAttrMap = new Hashtable();
        attrToSprmMap = new Hashtable();
        specialKeys = new int[] { 1174, 1172, 1288, 1522 };
        // The array alternates sprm code and attribute key; FillMaps puts each pair into both
        // directions, so ApplyMappedSprm and WriteMappedAttribute share one table.
        object[] pairs = new object[]
        {
            SprmCode.PDylBefore, 1205,
            SprmCode.PDylAfter, 1225,
            SprmCode.PDxcLeft1, 1175,
            SprmCode.PDxcLeft, 1165,
            SprmCode.PDxcRight, 1155
        };
        LookupHelper.FillMaps(pairs, (IDictionary)sprmToAttrMap, (IDictionary)attrToSprmMap);
    }
}
