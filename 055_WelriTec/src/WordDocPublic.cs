/*
 * Holds a fixed binary header block as a set of mutable fields and converts it to and from a
 * stream, always in BinaryReader/BinaryWriter little-endian order. Read parses a 64-byte header,
 * then 22 ints and a ushort count, then 93 eight-byte int slots, most of them offset/length pairs.
 * It may then jump ahead to a trailing pair of ushorts. Write emits the same sequence, pads with
 * zeros up to BlockSize and appends two fixed ushorts. One private WriteHeader defines the 64-byte
 * header layout for both Write and WriteHeader(MemoryStream), so the header can be rewritten in
 * place. Write first trims one character from a count, so every call changes state, and
 * UpdateFcMac derives FcMac from the counts and the encoding width.
 */
using System;
using System.IO;
using System.Text;

[System.CLSCompliant(false)]
internal class WordDocPublic
{
    /// <summary>
    /// Write pads the stream up to this absolute position before its two trailing ushorts. The
    /// value also equals the offset where Read looks for CswNew under the default FcLcbCount of
    /// 108: 154 bytes precede the slot array, and 154 + 108 * 8 = 1018.
    /// </summary>
    internal const int BlockSize = 1018;     //长度

    /// <summary>
    /// These nine ushorts have no property. Read fills them and WriteHeader writes them back at the
    /// same header positions, so their values survive a read-then-write round trip unchanged. A new
    /// instance writes them as zero.
    /// </summary>
    private ushort pnFbpChpFirstW6;
    private ushort pnChpFirstW6;
    private ushort cpnBteChpW6;
    private ushort pnFbpPapFirstW6;
    private ushort pnPapFirstW6;
    private ushort cpnBtePapW6;
    private ushort pnFbpLvcFirstW6;
    private ushort pnLvcFirstW6;
    private ushort cpnBteLvcW6;

    /// <summary>
    /// Copies of Csw and Cslw taken by a plain Read, which ReadKeepingCounts puts back over the
    /// values found in the stream. Both start at zero, so calling ReadKeepingCounts before any Read
    /// sets both counts to zero.
    /// </summary>
    private ushort savedCsw;
    private ushort savedCslw;
    private bool writeReservation;
    private bool farEast;

    /// <summary>
    /// Slots with no property. Read fills each one and Write emits it at the same position in the
    /// slot array, so the values round-trip. The constructor leaves them at zero. lowDateTime and
    /// highDateTime together take up one eight-byte slot among them.
    /// </summary>
    private int fcPgdMotherOldOld;
    private int lcbPgdMotherOldOld;
    private int fcBkdMotherOldOld;
    private int lcbBkdMotherOldOld;
    private int fcPgdFtnOldOld;
    private int lcbPgdFtnOldOld;
    private int fcBkdFtnOldOld;
    private int lcbBkdFtnOldOld;
    private int fcPgdEdnOldOld;
    private int lcbPgdEdnOldOld;
    private int fcBkdEdnOldOld;
    private int lcbBkdEdnOldOld;
    private int fcSttbfIntlFld;
    private int lcbSttbfIntlFld;
    private int fcRouteSlip;
    private int lcbRouteSlip;
    private int fcSttbSavedBy;
    private int lcbSttbSavedBy;
    private int fcSttbFnm;
    private int lcbSttbFnm;
    private int fcDocUndoWord9;
    private int lcbDocUndoWord9;
    private int fcRgbUse;
    private int lcbRgbUse;
    private int fcUsp;
    private int lcbUsp;
    private int fcUskf;
    private int lcbUskf;
    private int fcPlcupcRgbUse;
    private int lcbPlcupcRgbUse;
    private int fcPlcupcUsp;
    private int lcbPlcupcUsp;
    private int fcSttbGlsyStyle;
    private int lcbSttbGlsyStyle;
    private int fcPlgosl;
    private int lcbPlgosl;
    private int lowDateTime;
    private int highDateTime;
    private int fcPlcfAsumy;
    private int lcbPlcfAsumy;
    private int fcSttbfUssr;
    private int lcbSttbfUssr;

    /// <summary>
    /// Defaults to UTF-16 (Encoding.Unicode), which makes BytesPerChar 2 until another encoding is
    /// assigned.
    /// </summary>
    private System.Text.Encoding utf = System.Text.Encoding.Unicode;

    /// <summary>
    /// Fills in the defaults for a new block. The numbers are stored as given, not derived. All
    /// counts, slots and the private ushorts stay zero, so a fresh instance followed by UpdateFcMac
    /// gives FcMac equal to FcMin, 2048.
    /// </summary>
    internal WordDocPublic()
    {
        Ident = 42476;
        Fib = 193;
        Product = 16437;
        Lid = 1033;
        IsComplex = false;
        ExtChar = true;
        FibBack = 191;
        Word97Saved = true;
        Spare0 = false;
        Csw = 14;
        MagicCreated = 27234;
        MagicRevised = 27234;
        MagicCreatedPrivate = 13007;
        MagicRevisedPrivate = 13007;
        LidFE = 1033;
        Cslw = 22;
        // The chained assignment gives all three properties the same value. PnChpFirst,
        // PnPapFirst, PnLvcFirst and the Cpn counts stay zero.
        PnFbpChpFirst = PnFbpPapFirst = PnFbpLvcFirst = 1048575;
        // With 108, Read's final lookup lands exactly at BlockSize. Changing it alters only the
        // value written and that lookup. Write still emits exactly 93 slots.
        FcLcbCount = 108;
        ProductCreated = 11404;
        ProductRevised = 11404;
        FcMin = 2048;
        // True here means WriteHeader sets bit 512 of the flag word for a new block.
        WhichTableStream = true;
    }

    /// <summary>
    /// Read-only view of IsComplex, which Read sets from bit value 4 of the first flag byte.
    /// </summary>
    internal bool IsComplexFile
    {
        get { return IsComplex; }
    }

    internal string TableStreamName
    {
        get
        {
            string prefix;
            if (!WhichTableStream)
            {
                prefix = "*";
            }
            else
            {
                prefix = "";
            }
            return prefix + " *";
        }
    }

    /// <summary>
    /// The encoding affects only BytesPerChar and therefore UpdateFcMac. Neither Read nor Write
    /// uses it.
    /// </summary>
    internal System.Text.Encoding TextEncoding
    {
        get { return utf; }
        set { utf = value; }
    }

    internal int BytesPerChar
    {
        get
        {
            // Encoding does not overload !=, so this compares against the shared Encoding.ASCII
            // instance by reference. Any other instance, UTF-8 included, yields 2.
            if (this.utf != Encoding.ASCII)
            {
                return 2;
            }
            return 1;
        }
    }

    /// <summary>
    /// Header properties. Their byte layout comes only from the statement order in Read and
    /// WriteHeader, not from the order of these declarations. Several of the booleans share flag
    /// bytes; WriteHeader shows their bit positions.
    /// </summary>
    internal ushort Ident { get; set; }
    internal ushort Fib { get; set; }
    internal ushort Product { get; set; }
    internal short Lid { get; set; }
    internal short PnNext { get; set; }
    internal bool IsTemplate { get; set; }
    internal bool IsGlossary { get; set; }
    internal bool IsComplex { get; set; }
    internal bool HasPictures { get; set; }
    /// <summary>
    /// Holds the high nibble of the first flag byte. WriteHeader masks it with 240 after shifting,
    /// so only values 0 to 15 survive writing.
    /// </summary>
    internal int QuickSaves { get; set; }
    internal bool IsEncrypted { get; set; }
    internal bool WhichTableStream { get; set; }
    internal bool IsReadOnlyRecommended { get; set; }
    internal bool ExtChar { get; set; }
    internal bool IsObfuscated { get; set; }
    internal ushort FibBack { get; set; }
    internal uint Key { get; set; }
    internal ushort Spare { get; set; }
    internal byte Envr { get; set; }
    internal bool IsMac { get; set; }
    internal bool EmptySpecial { get; set; }
    internal bool LoadOverridePage { get; set; }
    internal bool FutureSavedUndo { get; set; }
    internal bool Word97Saved { get; set; }
    internal bool Spare0 { get; set; }
    internal ushort Chs { get; set; }
    internal ushort ChsTables { get; set; }
    internal int FcMin { get; set; }
    internal int FcMac { get; set; }
    internal ushort Csw { get; set; }
    internal ushort MagicCreated { get; set; }
    internal ushort MagicRevised { get; set; }
    internal ushort MagicCreatedPrivate { get; set; }
    internal ushort MagicRevisedPrivate { get; set; }
    internal short LidFE { get; set; }
    internal ushort Cslw { get; set; }
    internal ushort FcLcbCount { get; set; }
    internal ushort CswNew { get; set; }
    internal ushort FibNew { get; set; }
    internal int ReadMarker { get; set; }

    /// <summary>
    /// Written by Write right after the 64-byte header: these 22 ints fill offsets 64 to 152. The
    /// ushort FcLcbCount then sits at 152, and the slot array begins at 154.
    /// </summary>
    internal int CbMac { get; set; }
    internal int ProductCreated { get; set; }
    internal int ProductRevised { get; set; }
    internal int CcpText { get; set; }
    internal int CcpFtn { get; set; }
    internal int CcpHdd { get; set; }
    internal int CcpMcr { get; set; }
    internal int CcpAtn { get; set; }
    internal int CcpEdn { get; set; }
    internal int CcpTxbx { get; set; }
    internal int CcpHdrTxbx { get; set; }
    internal int PnFbpChpFirst { get; set; }
    internal int PnChpFirst { get; set; }
    internal int CpnBteChp { get; set; }
    internal int PnFbpPapFirst { get; set; }
    internal int PnPapFirst { get; set; }
    internal int CpnBtePap { get; set; }
    internal int PnFbpLvcFirst { get; set; }
    internal int PnLvcFirst { get; set; }
    internal int CpnBteLvc { get; set; }
    internal int FcIslandFirst { get; set; }
    internal int FcIslandLim { get; set; }

    /// <summary>
    /// Offset/length pairs of ints. Together with the private fields above, they make up the 93
    /// eight-byte slots that Read and Write handle in one fixed order from offset 154.
    /// </summary>
    internal int FcStshfOrig { get; set; }
    internal int LcbStshfOrig { get; set; }
    internal int FcStshf { get; set; }
    internal int LcbStshf { get; set; }
    internal int FcPlcffndRef { get; set; }
    internal int LcbPlcffndRef { get; set; }
    internal int FcPlcffndTxt { get; set; }
    internal int LcbPlcffndTxt { get; set; }
    internal int FcPlcfandRef { get; set; }
    internal int LcbPlcfandRef { get; set; }
    internal int FcPlcfandTxt { get; set; }
    internal int LcbPlcfandTxt { get; set; }
    internal int FcPlcfSed { get; set; }
    internal int LcbPlcfSed { get; set; }
    internal int FcPlcPad { get; set; }
    internal int LcbPlcPad { get; set; }
    internal int FcPlcfPhe { get; set; }
    internal int LcbPlcfPhe { get; set; }
    internal int FcSttbfGlsy { get; set; }
    internal int LcbSttbfGlsy { get; set; }
    internal int FcPlcfGlsy { get; set; }
    internal int LcbPlcfGlsy { get; set; }
    internal int FcPlcfHdd { get; set; }
    internal int LcbPlcfHdd { get; set; }
    internal int FcPlcfBteChpx { get; set; }
    internal int LcbPlcfBteChpx { get; set; }
    internal int FcPlcfBtePapx { get; set; }
    internal int LcbPlcfBtePapx { get; set; }
    internal int FcPlcfSea { get; set; }
    internal int LcbPlcfSea { get; set; }
    internal int FcSttbfFfn { get; set; }
    internal int LcbSttbfFfn { get; set; }
    internal int FcPlcfFldMom { get; set; }
    internal int LcbPlcfFldMom { get; set; }
    internal int FcPlcfFldHdr { get; set; }
    internal int LcbPlcfFldHdr { get; set; }
    internal int FcPlcfFldFtn { get; set; }
    internal int LcbPlcfFldFtn { get; set; }
    internal int FcPlcfFldAtn { get; set; }
    internal int LcbPlcfFldAtn { get; set; }
    internal int FcPlcfFldMcr { get; set; }
    internal int LcbPlcfFldMcr { get; set; }
    internal int FcSttbfBkmk { get; set; }
    internal int LcbSttbfBkmk { get; set; }
    internal int FcPlcfBkf { get; set; }
    internal int LcbPlcfBkf { get; set; }
    internal int FcPlcfBkl { get; set; }
    internal int LcbPlcfBkl { get; set; }
    internal int FcCmds { get; set; }
    internal int LcbCmds { get; set; }
    internal int FcPlcMcr { get; set; }
    internal int LcbPlcMcr { get; set; }
    internal int FcSttbfMcr { get; set; }
    internal int LcbSttbfMcr { get; set; }
    internal int FcPrDrvr { get; set; }
    internal int LcbPrDrvr { get; set; }
    internal int FcPrEnvPort { get; set; }
    internal int LcbPrEnvPort { get; set; }
    internal int FcPrEnvLand { get; set; }
    internal int LcbPrEnvLand { get; set; }
    internal int FcWss { get; set; }
    internal int LcbWss { get; set; }
    internal int FcDop { get; set; }
    internal int LcbDop { get; set; }
    internal int FcSttbfAssoc { get; set; }
    internal int LcbSttbfAssoc { get; set; }
    internal int FcClx { get; set; }
    internal int LcbClx { get; set; }
    internal int FcPlcfPgdFtn { get; set; }
    internal int LcbPlcfPgdFtn { get; set; }
    internal int FcAutosaveSource { get; set; }
    internal int LcbAutosaveSource { get; set; }
    internal int FcGrpXstAtnOwners { get; set; }
    internal int LcbGrpXstAtnOwners { get; set; }
    internal int FcSttbfAtnBkmk { get; set; }
    internal int LcbSttbfAtnBkmk { get; set; }
    internal int FcPlcDoaMom { get; set; }
    internal int LcbPlcDoaMom { get; set; }
    internal int FcPlcDoaHdr { get; set; }
    internal int LcbPlcDoaHdr { get; set; }
    internal int FcPlcSpaMom { get; set; }
    internal int LcbPlcSpaMom { get; set; }
    internal int FcPlcSpaHdr { get; set; }
    internal int LcbPlcSpaHdr { get; set; }
    internal int FcPlcfAtnBkf { get; set; }
    internal int LcbPlcfAtnBkf { get; set; }
    internal int FcPlcfAtnBkl { get; set; }
    internal int LcbPlcfAtnBkl { get; set; }
    internal int FcPms { get; set; }
    internal int LcbPms { get; set; }
    internal int FcFormFldSttbs { get; set; }
    internal int LcbFormFldSttbs { get; set; }
    internal int FcPlcfendRef { get; set; }
    internal int LcbPlcfendRef { get; set; }
    internal int FcPlcfendTxt { get; set; }
    internal int LcbPlcfendTxt { get; set; }
    internal int FcPlcfFldEdn { get; set; }
    internal int LcbPlcfFldEdn { get; set; }
    internal int FcPlcfPgdEdn { get; set; }
    internal int LcbPlcfPgdEdn { get; set; }
    internal int FcDggInfo { get; set; }
    internal int LcbDggInfo { get; set; }
    internal int FcSttbfRMark { get; set; }
    internal int LcbSttbfRMark { get; set; }
    internal int FcSttbfCaption { get; set; }
    internal int LcbSttbfCaption { get; set; }
    internal int FcSttbfAutoCaption { get; set; }
    internal int LcbSttbfAutoCaption { get; set; }
    internal int FcPlcfWkb { get; set; }
    internal int LcbPlcfWkb { get; set; }
    internal int FcPlcfSpl { get; set; }
    internal int LcbPlcfSpl { get; set; }
    internal int FcPlcftxbxTxt { get; set; }
    internal int LcbPlcftxbxTxt { get; set; }
    internal int FcPlcfFldTxbx { get; set; }
    internal int LcbPlcfFldTxbx { get; set; }
    internal int FcPlcfHdrtxbxTxt { get; set; }
    internal int LcbPlcfHdrtxbxTxt { get; set; }
    internal int FcPlcffldHdrTxbx { get; set; }
    internal int LcbPlcffldHdrTxbx { get; set; }
    internal int FcStwUser { get; set; }
    internal int LcbStwUser { get; set; }
    internal int FcSttbTtmbd { get; set; }
    internal int LcbSttbTtmbd { get; set; }
    internal int FcCookieData { get; set; }
    internal int LcbCookieData { get; set; }
    internal int FcPlfLst { get; set; }
    internal int LcbPlfLst { get; set; }
    internal int FcPlfLfo { get; set; }
    internal int LcbPlfLfo { get; set; }
    internal int FcPlcfTxbxBkd { get; set; }
    internal int LcbPlcfTxbxBkd { get; set; }
    internal int FcPlcfTxbxHdrBkd { get; set; }
    internal int LcbPlcfTxbxHdrBkd { get; set; }
    internal int FcPlcocx { get; set; }
    internal int LcbPlcocx { get; set; }
    internal int FcPlcfBteLvc { get; set; }
    internal int LcbPlcfBteLvc { get; set; }
    internal int FcPlcfLvcPre10 { get; set; }
    internal int LcbPlcfLvcPre10 { get; set; }
    internal int FcPlcfGram { get; set; }
    internal int LcbPlcfGram { get; set; }
    internal int FcSttbListNames { get; set; }
    internal int LcbSttbListNames { get; set; }

    /// <summary>
    /// Parses a block from the stream's current position and records Csw and Cslw for a later
    /// ReadKeepingCounts.
    /// </summary>
    internal void Read(Stream stream)
    {
        Read(stream, false);
    }

    /// <summary>
    /// Parses exactly like Read, but replaces the Csw and Cslw found in the stream with the ones
    /// saved by the previous plain Read. A second block can therefore be loaded without those two
    /// counts changing.
    /// </summary>
    internal void ReadKeepingCounts(Stream stream)
    {
        Read(stream, true);
    }

    /// <summary>
    /// Emits the header, the 22 ints, FcLcbCount, the 93 slots, zero padding and two ushorts. The
    /// padding length comes from the stream's absolute Position. Only when the stream starts at 0
    /// does the block end at 1018 + 4 = 1022 bytes.
    /// </summary>
    internal void Write(Stream stream)
    {
        // Runs before any byte is written, so the counts emitted below are already reduced by one.
        // Calling Write twice on the same instance reduces them twice.
        TrimSubdocumentLength();
        BinaryWriter writer = new BinaryWriter(stream);
        WriteHeader(writer);
        writer.Write(CbMac);
        writer.Write(ProductCreated);
        writer.Write(ProductRevised);
        writer.Write(CcpText);
        writer.Write(CcpFtn);
        writer.Write(CcpHdd);
        writer.Write(CcpMcr);
        writer.Write(CcpAtn);
        writer.Write(CcpEdn);
        writer.Write(CcpTxbx);
        writer.Write(CcpHdrTxbx);
        writer.Write(PnFbpChpFirst);
        writer.Write(PnChpFirst);
        writer.Write(CpnBteChp);
        writer.Write(PnFbpPapFirst);
        writer.Write(PnPapFirst);
        writer.Write(CpnBtePap);
        writer.Write(PnFbpLvcFirst);
        writer.Write(PnLvcFirst);
        writer.Write(CpnBteLvc);
        writer.Write(FcIslandFirst);
        writer.Write(FcIslandLim);
        // FcLcbCount is written as stored. The number of slots written below is fixed at 93
        // whatever its value.
        writer.Write(FcLcbCount);
        writer.Write(FcStshfOrig);
        writer.Write(LcbStshfOrig);
        writer.Write(FcStshf);
        writer.Write(LcbStshf);
        writer.Write(FcPlcffndRef);
        writer.Write(LcbPlcffndRef);
        writer.Write(FcPlcffndTxt);
        writer.Write(LcbPlcffndTxt);
        writer.Write(FcPlcfandRef);
        writer.Write(LcbPlcfandRef);
        writer.Write(FcPlcfandTxt);
        writer.Write(LcbPlcfandTxt);
        writer.Write(FcPlcfSed);
        writer.Write(LcbPlcfSed);
        writer.Write(FcPlcPad);
        writer.Write(LcbPlcPad);
        writer.Write(FcPlcfPhe);
        writer.Write(LcbPlcfPhe);
        writer.Write(FcSttbfGlsy);
        writer.Write(LcbSttbfGlsy);
        writer.Write(FcPlcfGlsy);
        writer.Write(LcbPlcfGlsy);
        writer.Write(FcPlcfHdd);
        writer.Write(LcbPlcfHdd);
        writer.Write(FcPlcfBteChpx);
        writer.Write(LcbPlcfBteChpx);
        writer.Write(FcPlcfBtePapx);
        writer.Write(LcbPlcfBtePapx);
        writer.Write(FcPlcfSea);
        writer.Write(LcbPlcfSea);
        writer.Write(FcSttbfFfn);
        writer.Write(LcbSttbfFfn);
        writer.Write(FcPlcfFldMom);
        writer.Write(LcbPlcfFldMom);
        writer.Write(FcPlcfFldHdr);
        writer.Write(LcbPlcfFldHdr);
        writer.Write(FcPlcfFldFtn);
        writer.Write(LcbPlcfFldFtn);
        writer.Write(FcPlcfFldAtn);
        writer.Write(LcbPlcfFldAtn);
        writer.Write(FcPlcfFldMcr);
        writer.Write(LcbPlcfFldMcr);
        writer.Write(FcSttbfBkmk);
        writer.Write(LcbSttbfBkmk);
        writer.Write(FcPlcfBkf);
        writer.Write(LcbPlcfBkf);
        writer.Write(FcPlcfBkl);
        writer.Write(LcbPlcfBkl);
        writer.Write(FcCmds);
        writer.Write(LcbCmds);
        writer.Write(FcPlcMcr);
        writer.Write(LcbPlcMcr);
        writer.Write(FcSttbfMcr);
        writer.Write(LcbSttbfMcr);
        writer.Write(FcPrDrvr);
        writer.Write(LcbPrDrvr);
        writer.Write(FcPrEnvPort);
        writer.Write(LcbPrEnvPort);
        writer.Write(FcPrEnvLand);
        writer.Write(LcbPrEnvLand);
        writer.Write(FcWss);
        writer.Write(LcbWss);
        writer.Write(FcDop);
        writer.Write(LcbDop);
        writer.Write(FcSttbfAssoc);
        writer.Write(LcbSttbfAssoc);
        writer.Write(FcClx);
        writer.Write(LcbClx);
        writer.Write(FcPlcfPgdFtn);
        writer.Write(LcbPlcfPgdFtn);
        writer.Write(FcAutosaveSource);
        writer.Write(LcbAutosaveSource);
        writer.Write(FcGrpXstAtnOwners);
        writer.Write(LcbGrpXstAtnOwners);
        writer.Write(FcSttbfAtnBkmk);
        writer.Write(LcbSttbfAtnBkmk);
        writer.Write(FcPlcDoaMom);
        writer.Write(LcbPlcDoaMom);
        writer.Write(FcPlcDoaHdr);
        writer.Write(LcbPlcDoaHdr);
        writer.Write(FcPlcSpaMom);
        writer.Write(LcbPlcSpaMom);
        writer.Write(FcPlcSpaHdr);
        writer.Write(LcbPlcSpaHdr);
        writer.Write(FcPlcfAtnBkf);
        writer.Write(LcbPlcfAtnBkf);
        writer.Write(FcPlcfAtnBkl);
        writer.Write(LcbPlcfAtnBkl);
        writer.Write(FcPms);
        writer.Write(LcbPms);
        writer.Write(FcFormFldSttbs);
        writer.Write(LcbFormFldSttbs);
        writer.Write(FcPlcfendRef);
        writer.Write(LcbPlcfendRef);
        writer.Write(FcPlcfendTxt);
        writer.Write(LcbPlcfendTxt);
        writer.Write(FcPlcfFldEdn);
        writer.Write(LcbPlcfFldEdn);
        writer.Write(FcPlcfPgdEdn);
        writer.Write(LcbPlcfPgdEdn);
        writer.Write(FcDggInfo);
        writer.Write(LcbDggInfo);
        writer.Write(FcSttbfRMark);
        writer.Write(LcbSttbfRMark);
        writer.Write(FcSttbfCaption);
        writer.Write(LcbSttbfCaption);
        writer.Write(FcSttbfAutoCaption);
        writer.Write(LcbSttbfAutoCaption);
        writer.Write(FcPlcfWkb);
        writer.Write(LcbPlcfWkb);
        writer.Write(FcPlcfSpl);
        writer.Write(LcbPlcfSpl);
        writer.Write(FcPlcftxbxTxt);
        writer.Write(LcbPlcftxbxTxt);
        writer.Write(FcPlcfFldTxbx);
        writer.Write(LcbPlcfFldTxbx);
        writer.Write(FcPlcfHdrtxbxTxt);
        writer.Write(LcbPlcfHdrtxbxTxt);
        writer.Write(FcPlcffldHdrTxbx);
        writer.Write(LcbPlcffldHdrTxbx);
        writer.Write(FcStwUser);
        writer.Write(LcbStwUser);
        writer.Write(FcSttbTtmbd);
        writer.Write(LcbSttbTtmbd);
        writer.Write(FcCookieData);
        writer.Write(LcbCookieData);
        writer.Write(fcPgdMotherOldOld);
        writer.Write(lcbPgdMotherOldOld);
        writer.Write(fcBkdMotherOldOld);
        writer.Write(lcbBkdMotherOldOld);
        writer.Write(fcPgdFtnOldOld);
        writer.Write(lcbPgdFtnOldOld);
        writer.Write(fcBkdFtnOldOld);
        writer.Write(lcbBkdFtnOldOld);
        writer.Write(fcPgdEdnOldOld);
        writer.Write(lcbPgdEdnOldOld);
        writer.Write(fcBkdEdnOldOld);
        writer.Write(lcbBkdEdnOldOld);
        writer.Write(fcSttbfIntlFld);
        writer.Write(lcbSttbfIntlFld);
        writer.Write(fcRouteSlip);
        writer.Write(lcbRouteSlip);
        writer.Write(fcSttbSavedBy);
        writer.Write(lcbSttbSavedBy);
        writer.Write(fcSttbFnm);
        writer.Write(lcbSttbFnm);
        writer.Write(FcPlfLst);
        writer.Write(LcbPlfLst);
        writer.Write(FcPlfLfo);
        writer.Write(LcbPlfLfo);
        writer.Write(FcPlcfTxbxBkd);
        writer.Write(LcbPlcfTxbxBkd);
        writer.Write(FcPlcfTxbxHdrBkd);
        writer.Write(LcbPlcfTxbxHdrBkd);
        writer.Write(fcDocUndoWord9);
        writer.Write(lcbDocUndoWord9);
        writer.Write(fcRgbUse);
        writer.Write(lcbRgbUse);
        writer.Write(fcUsp);
        writer.Write(lcbUsp);
        writer.Write(fcUskf);
        writer.Write(lcbUskf);
        writer.Write(fcPlcupcRgbUse);
        writer.Write(lcbPlcupcRgbUse);
        writer.Write(fcPlcupcUsp);
        writer.Write(lcbPlcupcUsp);
        writer.Write(fcSttbGlsyStyle);
        writer.Write(lcbSttbGlsyStyle);
        writer.Write(fcPlgosl);
        writer.Write(lcbPlgosl);
        writer.Write(FcPlcocx);
        writer.Write(LcbPlcocx);
        writer.Write(FcPlcfBteLvc);
        writer.Write(LcbPlcfBteLvc);
        writer.Write(lowDateTime);
        writer.Write(highDateTime);
        writer.Write(FcPlcfLvcPre10);
        writer.Write(LcbPlcfLvcPre10);
        writer.Write(fcPlcfAsumy);
        writer.Write(lcbPlcfAsumy);
        writer.Write(FcPlcfGram);
        writer.Write(LcbPlcfGram);
        writer.Write(FcSttbListNames);
        writer.Write(LcbSttbListNames);
        writer.Write(fcSttbfUssr);
        writer.Write(lcbSttbfUssr);
        // From position 0 the data ends at 154 + 93 * 8 = 898, so the padding is 120 zero bytes.
        // If Position were past 1018, the size would be negative and creating the array throws
        // OverflowException.
        byte[] padding = new byte[BlockSize - stream.Position];
        stream.Write(padding, 0, padding.Length);
        // These four bytes start at offset 1018, where Read looks for CswNew and FibNew when
        // FcLcbCount is 108. Read picks them up as 2 and 268 only if the stream holds more than
        // 1022 bytes.
        writer.Write((ushort)2);
        writer.Write((ushort)268);
    }

    /// <summary>
    /// Seeks to the start and rewrites only the 64-byte header, leaving every later byte as it was.
    /// This lets FcMac and other header fields change after the full block is in place. The stream
    /// position ends at 64.
    /// </summary>
    internal void WriteHeader(MemoryStream stream)
    {
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Seek(0, SeekOrigin.Begin);
        WriteHeader(writer);
    }

    /// <summary>
    /// Adds six counts and CcpText, leaving out CcpMcr, scales the total by the encoding width and
    /// offsets it by FcMin. For example, FcMin 2048, CcpText 100 and CcpFtn 10 give 2048 + 110 * 2
    /// = 2268 under UTF-16, or 2158 with Encoding.ASCII. It uses the counts as they stand and does
    /// not trim them the way Write does.
    /// </summary>
    internal void UpdateFcMac()
    {
        FcMac = FcMin + (CcpText + CcpFtn + CcpHdd + CcpAtn + CcpEdn + CcpTxbx + CcpHdrTxbx) * BytesPerChar;
    }

    /// <summary>
    /// Subtracts one from a single count: the first positive one in the order HdrTxbx, Txbx, Edn,
    /// Atn, Hdd, Ftn. CcpText and CcpMcr are never changed, and if all six are zero or negative
    /// nothing happens. For example, CcpEdn 3 with both text-box counts 0 becomes CcpEdn 2, and
    /// CcpAtn, CcpHdd and CcpFtn are left alone.
    /// </summary>
    private void TrimSubdocumentLength()
    {
        if (CcpHdrTxbx > 0)
        {
            CcpHdrTxbx--;
            return;
        }
        if (CcpTxbx > 0)
        {
            CcpTxbx--;
            return;
        }
        if (CcpEdn > 0)
        {
            CcpEdn--;
            return;
        }
        if (CcpAtn > 0)
        {
            CcpAtn--;
            return;
        }
        if (CcpHdd > 0)
        {
            CcpHdd--;
            return;
        }
        if (CcpFtn > 0)
        {
            CcpFtn--;
        }
    }

    /// <summary>
    /// Reads fields strictly in stream order, so the stream must sit at the start of the block. A
    /// stream that ends before the 898 bytes read here throws EndOfStreamException partway through,
    /// after the earlier fields have already been overwritten.
    /// </summary>
    private void Read(Stream stream, bool keepCounts)
    {
        BinaryReader reader = new BinaryReader(stream);
        Ident = reader.ReadUInt16();
        Fib = reader.ReadUInt16();
        // Versions 101 to 105 are rejected before any later field is read, but Ident and Fib have
        // already been replaced by then.
        if (Fib >= 101 && Fib <= 105)
        {
            throw new Exception("Unsupported document version.");
        }
        ReadMarker = 8;
        Product = reader.ReadUInt16();
        Lid = reader.ReadInt16();
        PnNext = reader.ReadInt16();
        // Bit values 1 to 8 are single flags and the high nibble is QuickSaves. For example, 0x35
        // sets IsTemplate and IsComplex and gives QuickSaves 3.
        byte flags = reader.ReadByte();
        IsTemplate = (flags & 1) != 0;
        IsGlossary = (flags & 2) != 0;
        IsComplex = (flags & 4) != 0;
        HasPictures = (flags & 8) != 0;
        QuickSaves = (flags & 240) >> 4;
        // The second flag byte. IsEncrypted, WhichTableStream, IsReadOnlyRecommended and ExtChar
        // correspond to bit values 256, 512, 1024 and 4096 of the ushort that WriteHeader builds.
        flags = reader.ReadByte();
        IsEncrypted = (flags & 1) != 0;
        WhichTableStream = (flags & 2) != 0;
        IsReadOnlyRecommended = (flags & 4) != 0;
        writeReservation = (flags & 8) != 0;
        ExtChar = (flags & 16) != 0;
        LoadOverridePage = (flags & 32) != 0;
        farEast = (flags & 64) != 0;
        IsObfuscated = (flags & 128) != 0;
        FibBack = reader.ReadUInt16();
        Key = reader.ReadUInt32();
        Envr = reader.ReadByte();
        // Option byte following Envr, at offset 19. Its bit values match the options byte that
        // WriteHeader assembles.
        flags = reader.ReadByte();
        IsMac = (flags & 1) != 0;
        EmptySpecial = (flags & 2) != 0;
        LoadOverridePage = (flags & 4) != 0;
        FutureSavedUndo = (flags & 8) != 0;
        Word97Saved = (flags & 16) != 0;
        Spare0 = (flags & 32) != 0;
        Chs = reader.ReadUInt16();
        ChsTables = reader.ReadUInt16();
        FcMin = reader.ReadInt32();
        FcMac = reader.ReadInt32();
        Csw = reader.ReadUInt16();
        // The stream value is always consumed first, so later offsets stay correct whichever
        // branch runs.
        if (keepCounts)
        {
            Csw = savedCsw;
        }
        else
        {
            savedCsw = Csw;
        }
        MagicCreated = reader.ReadUInt16();
        MagicRevised = reader.ReadUInt16();
        MagicCreatedPrivate = reader.ReadUInt16();
        MagicRevisedPrivate = reader.ReadUInt16();
        // These nine ushorts fill offsets 42 to 60 and are kept only so WriteHeader can write them
        // back.
        pnFbpChpFirstW6 = reader.ReadUInt16();
        pnChpFirstW6 = reader.ReadUInt16();
        cpnBteChpW6 = reader.ReadUInt16();
        pnFbpPapFirstW6 = reader.ReadUInt16();
        pnPapFirstW6 = reader.ReadUInt16();
        cpnBtePapW6 = reader.ReadUInt16();
        pnFbpLvcFirstW6 = reader.ReadUInt16();
        pnLvcFirstW6 = reader.ReadUInt16();
        cpnBteLvcW6 = reader.ReadUInt16();
        LidFE = reader.ReadInt16();
        Cslw = reader.ReadUInt16();
        if (keepCounts)
        {
            Cslw = savedCslw;
        }
        else
        {
            savedCslw = Cslw;
        }
        // Offset 64 when the block starts at 0. This is where WriteHeader's output ends and
        // Write's own fields begin.
        CbMac = reader.ReadInt32();
        ProductCreated = reader.ReadInt32();
        ProductRevised = reader.ReadInt32();
        CcpText = reader.ReadInt32();
        CcpFtn = reader.ReadInt32();
        CcpHdd = reader.ReadInt32();
        CcpMcr = reader.ReadInt32();
        CcpAtn = reader.ReadInt32();
        CcpEdn = reader.ReadInt32();
        CcpTxbx = reader.ReadInt32();
        CcpHdrTxbx = reader.ReadInt32();
        PnFbpChpFirst = reader.ReadInt32();
        PnChpFirst = reader.ReadInt32();
        CpnBteChp = reader.ReadInt32();
        PnFbpPapFirst = reader.ReadInt32();
        PnPapFirst = reader.ReadInt32();
        CpnBtePap = reader.ReadInt32();
        PnFbpLvcFirst = reader.ReadInt32();
        PnLvcFirst = reader.ReadInt32();
        CpnBteLvc = reader.ReadInt32();
        FcIslandFirst = reader.ReadInt32();
        FcIslandLim = reader.ReadInt32();
        // Controls only the jump to CswNew below. The 93 slots that follow are read whatever its
        // value.
        FcLcbCount = reader.ReadUInt16();
        // Saved before the slots, 154 for a block starting at 0, so the trailing lookup can be
        // measured from the slot array's start.
        int start = (int)reader.BaseStream.Position;
        FcStshfOrig = reader.ReadInt32();
        LcbStshfOrig = reader.ReadInt32();
        FcStshf = reader.ReadInt32();
        LcbStshf = reader.ReadInt32();
        FcPlcffndRef = reader.ReadInt32();
        LcbPlcffndRef = reader.ReadInt32();
        FcPlcffndTxt = reader.ReadInt32();
        LcbPlcffndTxt = reader.ReadInt32();
        FcPlcfandRef = reader.ReadInt32();
        LcbPlcfandRef = reader.ReadInt32();
        FcPlcfandTxt = reader.ReadInt32();
        LcbPlcfandTxt = reader.ReadInt32();
        FcPlcfSed = reader.ReadInt32();
        LcbPlcfSed = reader.ReadInt32();
        FcPlcPad = reader.ReadInt32();
        LcbPlcPad = reader.ReadInt32();
        FcPlcfPhe = reader.ReadInt32();
        LcbPlcfPhe = reader.ReadInt32();
        FcSttbfGlsy = reader.ReadInt32();
        LcbSttbfGlsy = reader.ReadInt32();
        FcPlcfGlsy = reader.ReadInt32();
        LcbPlcfGlsy = reader.ReadInt32();
        FcPlcfHdd = reader.ReadInt32();
        LcbPlcfHdd = reader.ReadInt32();
        FcPlcfBteChpx = reader.ReadInt32();
        LcbPlcfBteChpx = reader.ReadInt32();
        FcPlcfBtePapx = reader.ReadInt32();
        LcbPlcfBtePapx = reader.ReadInt32();
        FcPlcfSea = reader.ReadInt32();
        LcbPlcfSea = reader.ReadInt32();
        FcSttbfFfn = reader.ReadInt32();
        LcbSttbfFfn = reader.ReadInt32();
        FcPlcfFldMom = reader.ReadInt32();
        LcbPlcfFldMom = reader.ReadInt32();
        FcPlcfFldHdr = reader.ReadInt32();
        LcbPlcfFldHdr = reader.ReadInt32();
        FcPlcfFldFtn = reader.ReadInt32();
        LcbPlcfFldFtn = reader.ReadInt32();
        FcPlcfFldAtn = reader.ReadInt32();
        LcbPlcfFldAtn = reader.ReadInt32();
        FcPlcfFldMcr = reader.ReadInt32();
        LcbPlcfFldMcr = reader.ReadInt32();
        FcSttbfBkmk = reader.ReadInt32();
        LcbSttbfBkmk = reader.ReadInt32();
        FcPlcfBkf = reader.ReadInt32();
        LcbPlcfBkf = reader.ReadInt32();
        FcPlcfBkl = reader.ReadInt32();
        LcbPlcfBkl = reader.ReadInt32();
        FcCmds = reader.ReadInt32();
        LcbCmds = reader.ReadInt32();
        FcPlcMcr = reader.ReadInt32();
        LcbPlcMcr = reader.ReadInt32();
        FcSttbfMcr = reader.ReadInt32();
        LcbSttbfMcr = reader.ReadInt32();
        FcPrDrvr = reader.ReadInt32();
        LcbPrDrvr = reader.ReadInt32();
        FcPrEnvPort = reader.ReadInt32();
        LcbPrEnvPort = reader.ReadInt32();
        FcPrEnvLand = reader.ReadInt32();
        LcbPrEnvLand = reader.ReadInt32();
        FcWss = reader.ReadInt32();
        LcbWss = reader.ReadInt32();
        FcDop = reader.ReadInt32();
        LcbDop = reader.ReadInt32();
        FcSttbfAssoc = reader.ReadInt32();
        LcbSttbfAssoc = reader.ReadInt32();
        FcClx = reader.ReadInt32();
        LcbClx = reader.ReadInt32();
        FcPlcfPgdFtn = reader.ReadInt32();
        LcbPlcfPgdFtn = reader.ReadInt32();
        FcAutosaveSource = reader.ReadInt32();
        LcbAutosaveSource = reader.ReadInt32();
        FcGrpXstAtnOwners = reader.ReadInt32();
        LcbGrpXstAtnOwners = reader.ReadInt32();
        FcSttbfAtnBkmk = reader.ReadInt32();
        LcbSttbfAtnBkmk = reader.ReadInt32();
        FcPlcDoaMom = reader.ReadInt32();
        LcbPlcDoaMom = reader.ReadInt32();
        FcPlcDoaHdr = reader.ReadInt32();
        LcbPlcDoaHdr = reader.ReadInt32();
        FcPlcSpaMom = reader.ReadInt32();
        LcbPlcSpaMom = reader.ReadInt32();
        FcPlcSpaHdr = reader.ReadInt32();
        LcbPlcSpaHdr = reader.ReadInt32();
        FcPlcfAtnBkf = reader.ReadInt32();
        LcbPlcfAtnBkf = reader.ReadInt32();
        FcPlcfAtnBkl = reader.ReadInt32();
        LcbPlcfAtnBkl = reader.ReadInt32();
        FcPms = reader.ReadInt32();
        LcbPms = reader.ReadInt32();
        FcFormFldSttbs = reader.ReadInt32();
        LcbFormFldSttbs = reader.ReadInt32();
        FcPlcfendRef = reader.ReadInt32();
        LcbPlcfendRef = reader.ReadInt32();
        FcPlcfendTxt = reader.ReadInt32();
        LcbPlcfendTxt = reader.ReadInt32();
        FcPlcfFldEdn = reader.ReadInt32();
        LcbPlcfFldEdn = reader.ReadInt32();
        FcPlcfPgdEdn = reader.ReadInt32();
        LcbPlcfPgdEdn = reader.ReadInt32();
        FcDggInfo = reader.ReadInt32();
        LcbDggInfo = reader.ReadInt32();
        FcSttbfRMark = reader.ReadInt32();
        LcbSttbfRMark = reader.ReadInt32();
        FcSttbfCaption = reader.ReadInt32();
        LcbSttbfCaption = reader.ReadInt32();
        FcSttbfAutoCaption = reader.ReadInt32();
        LcbSttbfAutoCaption = reader.ReadInt32();
        FcPlcfWkb = reader.ReadInt32();
        LcbPlcfWkb = reader.ReadInt32();
        FcPlcfSpl = reader.ReadInt32();
        LcbPlcfSpl = reader.ReadInt32();
        FcPlcftxbxTxt = reader.ReadInt32();
        LcbPlcftxbxTxt = reader.ReadInt32();
        FcPlcfFldTxbx = reader.ReadInt32();
        LcbPlcfFldTxbx = reader.ReadInt32();
        FcPlcfHdrtxbxTxt = reader.ReadInt32();
        LcbPlcfHdrtxbxTxt = reader.ReadInt32();
        FcPlcffldHdrTxbx = reader.ReadInt32();
        LcbPlcffldHdrTxbx = reader.ReadInt32();
        FcStwUser = reader.ReadInt32();
        LcbStwUser = reader.ReadInt32();
        FcSttbTtmbd = reader.ReadInt32();
        LcbSttbTtmbd = reader.ReadInt32();
        FcCookieData = reader.ReadInt32();
        LcbCookieData = reader.ReadInt32();
        fcPgdMotherOldOld = reader.ReadInt32();
        lcbPgdMotherOldOld = reader.ReadInt32();
        fcBkdMotherOldOld = reader.ReadInt32();
        lcbBkdMotherOldOld = reader.ReadInt32();
        fcPgdFtnOldOld = reader.ReadInt32();
        lcbPgdFtnOldOld = reader.ReadInt32();
        fcBkdFtnOldOld = reader.ReadInt32();
        lcbBkdFtnOldOld = reader.ReadInt32();
        fcPgdEdnOldOld = reader.ReadInt32();
        lcbPgdEdnOldOld = reader.ReadInt32();
        fcBkdEdnOldOld = reader.ReadInt32();
        lcbBkdEdnOldOld = reader.ReadInt32();
        fcSttbfIntlFld = reader.ReadInt32();
        lcbSttbfIntlFld = reader.ReadInt32();
        fcRouteSlip = reader.ReadInt32();
        lcbRouteSlip = reader.ReadInt32();
        fcSttbSavedBy = reader.ReadInt32();
        lcbSttbSavedBy = reader.ReadInt32();
        fcSttbFnm = reader.ReadInt32();
        lcbSttbFnm = reader.ReadInt32();
        FcPlfLst = reader.ReadInt32();
        LcbPlfLst = reader.ReadInt32();
        FcPlfLfo = reader.ReadInt32();
        LcbPlfLfo = reader.ReadInt32();
        FcPlcfTxbxBkd = reader.ReadInt32();
        LcbPlcfTxbxBkd = reader.ReadInt32();
        FcPlcfTxbxHdrBkd = reader.ReadInt32();
        LcbPlcfTxbxHdrBkd = reader.ReadInt32();
        fcDocUndoWord9 = reader.ReadInt32();
        lcbDocUndoWord9 = reader.ReadInt32();
        fcRgbUse = reader.ReadInt32();
        lcbRgbUse = reader.ReadInt32();
        fcUsp = reader.ReadInt32();
        lcbUsp = reader.ReadInt32();
        fcUskf = reader.ReadInt32();
        lcbUskf = reader.ReadInt32();
        fcPlcupcRgbUse = reader.ReadInt32();
        lcbPlcupcRgbUse = reader.ReadInt32();
        fcPlcupcUsp = reader.ReadInt32();
        lcbPlcupcUsp = reader.ReadInt32();
        fcSttbGlsyStyle = reader.ReadInt32();
        lcbSttbGlsyStyle = reader.ReadInt32();
        fcPlgosl = reader.ReadInt32();
        lcbPlgosl = reader.ReadInt32();
        FcPlcocx = reader.ReadInt32();
        LcbPlcocx = reader.ReadInt32();
        FcPlcfBteLvc = reader.ReadInt32();
        LcbPlcfBteLvc = reader.ReadInt32();
        // Read as two plain ints that fill one slot, with no conversion, so Write reproduces the
        // same eight bytes.
        lowDateTime = reader.ReadInt32();
        highDateTime = reader.ReadInt32();
        FcPlcfLvcPre10 = reader.ReadInt32();
        LcbPlcfLvcPre10 = reader.ReadInt32();
        fcPlcfAsumy = reader.ReadInt32();
        lcbPlcfAsumy = reader.ReadInt32();
        FcPlcfGram = reader.ReadInt32();
        LcbPlcfGram = reader.ReadInt32();
        FcSttbListNames = reader.ReadInt32();
        LcbSttbListNames = reader.ReadInt32();
        fcSttbfUssr = reader.ReadInt32();
        lcbSttbfUssr = reader.ReadInt32();
        // A count below 108 ends the read here, and CswNew and FibNew keep whatever values they
        // held before.
        if (FcLcbCount < 108)
        {
            return;
        }
        // CswNew and FibNew are read only when the stream extends more than four bytes past the
        // declared slot array. With count 108 and start 154, Length must exceed 1022.
        if (reader.BaseStream.Length <= start + FcLcbCount * 8 + 4)
        {
            return;
        }
        // Skips the slots beyond the 93 already parsed. With count 108 it moves from 898 to 1018,
        // passing over 15 slots (120 bytes).
        reader.BaseStream.Position = start + FcLcbCount * 8;
        CswNew = reader.ReadUInt16();
        // FibNew is read only when CswNew is at least 2. Otherwise the earlier FibNew stays.
        if (CswNew < 2)
        {
            return;
        }
        FibNew = reader.ReadUInt16();
    }

    /// <summary>
    /// Writes the 64-byte fixed header used by both Write and WriteHeader(MemoryStream), in the
    /// same field order that Read parses.
    /// </summary>
    private void WriteHeader(BinaryWriter writer)
    {
        writer.Write(Ident);
        writer.Write(Fib);
        writer.Write(Product);
        writer.Write(Lid);
        writer.Write(PnNext);
        // Read's two flag bytes are packed into one ushort. BinaryWriter writes the low byte
        // first, so values 1 to 128 land in the first byte and 256 upward in the second.
        ushort flags = 0;
        if (IsTemplate)
        {
            flags |= 1;
        }
        if (IsGlossary)
        {
            flags |= 2;
        }
        if (IsComplex)
        {
            flags |= 4;
        }
        if (HasPictures)
        {
            flags |= 8;
        }
        // << binds tighter than &, so this is 240 & (QuickSaves << 4). QuickSaves 3 gives 48,
        // while 16 gives 256 & 240 = 0, which drops the value entirely.
        flags |= Convert.ToUInt16(240 & QuickSaves << 4);
        if (IsEncrypted)
        {
            flags |= 256;
        }
        if (WhichTableStream)
        {
            flags |= 512;
        }
        if (IsReadOnlyRecommended)
        {
            flags |= 1024;
        }
        if (ExtChar)
        {
            flags |= 4096;
        }
        // Two bytes at offset 10, matching Read's two single-byte reads.
        writer.Write(flags);
        writer.Write(FibBack);
        // Both branches write four bytes, since the literal is an int, so the offsets of later
        // fields never depend on IsEncrypted.
        if (IsEncrypted)
        {
            writer.Write(52);
        }
        else
        {
            writer.Write(Key);
        }
        writer.Write(Envr);
        // Packed into one byte with the same bit values Read decodes from the byte after Envr.
        byte options = 0;
        if (IsMac)
        {
            options |= 1;
        }
        if (EmptySpecial)
        {
            options |= 2;
        }
        if (LoadOverridePage)
        {
            options |= 4;
        }
        if (FutureSavedUndo)
        {
            options |= 8;
        }
        if (Word97Saved)
        {
            options |= 16;
        }
        if (Spare0)
        {
            options |= 32;
        }
        writer.Write(options);
        writer.Write(Chs);
        writer.Write(ChsTables);
        writer.Write(FcMin);
        writer.Write(FcMac);
        // Writes the in-memory Csw. After ReadKeepingCounts that is the saved value, not the one
        // that was in the stream.
        writer.Write(Csw);
        writer.Write(MagicCreated);
        writer.Write(MagicRevised);
        writer.Write(MagicCreatedPrivate);
        writer.Write(MagicRevisedPrivate);
        writer.Write(pnFbpChpFirstW6);
        writer.Write(pnChpFirstW6);
        writer.Write(cpnBteChpW6);
        writer.Write(pnFbpPapFirstW6);
        writer.Write(pnPapFirstW6);
        writer.Write(cpnBtePapW6);
        writer.Write(pnFbpLvcFirstW6);
        writer.Write(pnLvcFirstW6);
        writer.Write(cpnBteLvcW6);
        writer.Write(LidFE);
        // Ends at offset 64, the point where Write continues with CbMac.
        writer.Write(Cslw);
    }
}
