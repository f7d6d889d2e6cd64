/*
 * Holds every field of a fixed-layout binary block and moves them between memory and a stream in
 * one fixed little-endian order. A 64-byte header is followed by 22 four-byte values, a 16-bit
 * slot count and 93 offset/length pairs. Write then pads with zeros up to BlockSize and appends
 * two 16-bit values. Read, and Reread (which keeps the two count words captured by the first
 * Read), parse the same order, unpack the flag bytes into booleans and, when the slot count and
 * stream length allow, pick up the two trailing words. UpdateFcMac and TrimLastStoryLength derive
 * or adjust the character counts that Write emits. WriteHeader on a MemoryStream rewrites only the
 * leading 64 bytes in place.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// All state lives in private fields, most of them 32-bit offset/length pairs. The properties are
/// plain pass-throughs with no validation, so any value set is written back as is. Fields with no
/// property, such as the W6 words, the OldOld pairs, the date halves, writeReservation and farEast,
/// only reach a stream when Read has filled them; on a new instance they stay zero.
/// </summary>
[CLSCompliant(false)]
internal class RecordBlock
{
	/// <summary>
	/// Write zero-pads up to this absolute stream offset before appending its trailing pair. With
	/// the default 108 slots, this is also where Read looks for CswNew: slots start at offset 154
	/// (64 header bytes, 22 four-byte values, the two-byte count), and 154 + 108 × 8 = 1018.
	/// </summary>
	internal const int BlockSize = 1018;

	/// <summary>
	/// First 16-bit value of the block, at offset 0. Read assigns it before the nFib range check,
	/// so it is overwritten even when Read then throws.
	/// </summary>
	private ushort ident;

	/// <summary>
	/// Number of eight-byte slots declared after offset 154. Read uses it only to find CswNew.
	/// Write always emits its 93 explicit pairs whatever this holds, so changing it does not resize
	/// the output.
	/// </summary>
	private ushort fcLcbCount;

	/// <summary>
	/// The fc/lcb fields pair up by name, not by position. Their stream order is the one used in
	/// Read and Write, which differs from the order they are declared in here; lcbPlcfandRef, for
	/// one, sits far below fcPlcfandRef.
	/// </summary>
	private int fcStshfOrig;

	private int lcbStshfOrig;

	private int fcStshf;

	private int lcbStshf;

	private int fcPlcffndRef;

	private int lcbPlcffndRef;

	private int fcPlcffndTxt;

	private int lcbPlcffndTxt;

	private int fcPlcfandRef;

	/// <summary>
	/// Serialized at header offset 28. UpdateFcMac recomputes it from fcMin and the character
	/// counts; nothing else here keeps it in step with them.
	/// </summary>
	private int fcMac;

	/// <summary>
	/// Count of 16-bit values that follow it in the header. The constructor's 14 matches the
	/// fourteen 16-bit writes WriteHeader makes after it: four magic words, nine W6 words and
	/// lidFE. Reread replaces the streamed value with savedCsw.
	/// </summary>
	private ushort csw;

	private ushort wMagicCreated;

	private ushort wMagicRevised;

	private ushort wMagicCreatedPrivate;

	private ushort wMagicRevisedPrivate;

	/// <summary>
	/// The nine W6 words have no property. They come from Read and go back out in WriteHeader, and
	/// stay zero on a freshly constructed block.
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

	private short lidFE;

	/// <summary>
	/// Count of 32-bit values that follow it. The constructor's 22 matches cbMac through
	/// fcIslandLim as written by Write. Reread replaces the streamed value with savedClw.
	/// </summary>
	private ushort clw;

	private int cbMac;

	private int lProductCreated;

	private int lProductRevised;

	/// <summary>
	/// ccpText through ccpHdrTxbx are character counts. Every one except ccpMcr feeds UpdateFcMac,
	/// and ccpFtn onwards, again without ccpMcr, are the counts TrimLastStoryLength may decrement.
	/// </summary>
	private int ccpText;

	private int ccpFtn;

	private int ccpHdd;

	private int ccpMcr;

	private int ccpAtn;

	private int ccpEdn;

	private int ccpTxbx;

	private int ccpHdrTxbx;

	/// <summary>
	/// In the stream these page fields are interleaved with pnChpFirst, cpnBteChp, pnPapFirst and
	/// cpnBtePap, which are declared near the end of the class. Write order is the Chp trio, then
	/// the Pap trio, then the Lvc trio.
	/// </summary>
	private int pnFbpChpFirst;

	private int pnFbpPapFirst;

	private int pnFbpLvcFirst;

	private int pnLvcFirst;

	private int cpnBteLvc;

	private int fcIslandFirst;

	private int fcIslandLim;

	/// <summary>
	/// Read throws for values 101 through 105 inclusive, right after reading this field. Write
	/// never checks it.
	/// </summary>
	private ushort nFib;

	private int lcbPlcfFldHdr;

	private int fcPlcfFldFtn;

	private int lcbPlcfFldFtn;

	private int fcPlcfFldAtn;

	private int lcbPlcfFldAtn;

	private int fcPlcfFldMcr;

	private int lcbPlcfFldMcr;

	private int fcSttbfBkmk;

	private int lcbSttbfBkmk;

	private int fcPlcfBkf;

	private int lcbPlcfandRef;

	private int fcPlcfandTxt;

	private int lcbPlcfandTxt;

	private int fcPlcfSed;

	private int lcbPlcfSed;

	private int fcPlcPad;

	private int lcbPlcPad;

	private int fcPlcfPhe;

	private int lcbPlcfPhe;

	private int fcSttbfGlsy;

	private int lcbSttbfGlsy;

	private int fcPlcfGlsy;

	private int lcbPlcfGlsy;

	private int fcPlcfHdd;

	private int lcbPlcfHdd;

	private int fcPlcfBteChpx;

	private int lcbPlcfBteChpx;

	private int fcPlcfBtePapx;

	private int lcbPlcfBtePapx;

	private int fcPlcfSea;

	private int lcbPlcfSea;

	private int fcSttbfFfn;

	private int lcbSttbfFfn;

	private int fcPlcfFldMom;

	private int lcbPlcfFldMom;

	private int fcPlcfFldHdr;

	private ushort nProduct;

	private int lcbAutosaveSource;

	private int fcGrpXstAtnOwners;

	private int lcbGrpXstAtnOwners;

	private int fcSttbfAtnBkmk;

	private int lcbSttbfAtnBkmk;

	private int fcUnused2;

	private int lcbUnused2;

	private int fcUnused3;

	private int lcbUnused3;

	private int fcPlcSpaMom;

	private int lcbPlcfBkf;

	private int fcPlcfBkl;

	private int lcbPlcfBkl;

	private int fcCmds;

	private int lcbCmds;

	private int fcUnused1;

	private int lcbUnused1;

	private int fcSttbfMcr;

	private int lcbSttbfMcr;

	private int fcPrDrvr;

	private int lcbPrDrvr;

	private int fcPrEnvPort;

	private int lcbPrEnvPort;

	private int fcPrEnvLand;

	private int lcbPrEnvLand;

	private int fcWss;

	private int lcbWss;

	private int fcDop;

	private int lcbDop;

	private int fcSttbfAssoc;

	private int lcbSttbfAssoc;

	private int fcClx;

	private int lcbClx;

	private int fcPlcfPgdFtn;

	private int lcbPlcfPgdFtn;

	private int fcAutosaveSource;

	private short lid;

	private int lcbSttbfAutoCaption;

	private int fcPlcfWkb;

	private int lcbPlcfWkb;

	private int fcPlcfSpl;

	private int lcbPlcfSpl;

	private int fcPlcftxbxTxt;

	private int lcbPlcftxbxTxt;

	private int fcPlcfFldTxbx;

	private int lcbPlcfFldTxbx;

	private int fcPlcfHdrtxbxTxt;

	private int lcbPlcSpaMom;

	private int fcPlcSpaHdr;

	private int lcbPlcSpaHdr;

	private int fcPlcfAtnBkf;

	private int lcbPlcfAtnBkf;

	private int fcPlcfAtnBkl;

	private int lcbPlcfAtnBkl;

	private int fcPms;

	private int lcbPms;

	private int fcFormFldSttbs;

	private int lcbFormFldSttbs;

	private int fcPlcfendRef;

	private int lcbPlcfendRef;

	private int fcPlcfendTxt;

	private int lcbPlcfendTxt;

	private int fcPlcfFldEdn;

	private int lcbPlcfFldEdn;

	private int fcUnused4;

	private int lcbUnused4;

	private int fcDggInfo;

	private int lcbDggInfo;

	private int fcSttbfRMark;

	private int lcbSttbfRMark;

	private int fcSttbfCaption;

	private int lcbSttbfCaption;

	private int fcSttbfAutoCaption;

	private short pnNext;

	private int lcbPlcfHdrtxbxTxt;

	private int fcPlcffldHdrTxbx;

	private int lcbPlcffldHdrTxbx;

	private int fcStwUser;

	private int lcbStwUser;

	private int fcSttbTtmbd;

	private int lcbSttbTtmbd;

	private int fcCookieData;

	private int lcbCookieData;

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

	private int fcPlfLst;

	private int lcbPlfLst;

	private int fcPlfLfo;

	private int lcbPlfLfo;

	private int fcPlcfTxbxBkd;

	private int lcbPlcfTxbxBkd;

	private int fcPlcfTxbxHdrBkd;

	private int lcbPlcfTxbxHdrBkd;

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

	private int fcPlcocx;

	private int lcbPlcocx;

	private int fcPlcfBteLvc;

	private int lcbPlcfBteLvc;

	/// <summary>
	/// Two 32-bit halves that take one slot of the pair sequence (slot 88 of 93) instead of an
	/// offset/length. No property exposes them.
	/// </summary>
	private int dwLowDateTime;

	private int dwHighDateTime;

	private int fcPlcfLvcPre10;

	private int lcbPlcfLvcPre10;

	private int fcPlcfAsumy;

	private int lcbPlcfAsumy;

	private int fcPlcfGram;

	private int lcbPlcfGram;

	private int fcSttbListNames;

	private int lcbSttbListNames;

	private int fcSttbfUssr;

	private int lcbSttbfUssr;

	/// <summary>
	/// Serialized between pnFbpChpFirst and cpnBteChp; see the note on pnFbpChpFirst for the trio
	/// order.
	/// </summary>
	private int pnChpFirst;

	private int pnPapFirst;

	private int cpnBteChp;

	private int cpnBtePap;

	/// <summary>
	/// Read sets this to 8 once nFib passes its range check. The constructor leaves it at 0.
	/// </summary>
	private int loadedFormat;

	/// <summary>
	/// isTemplate through quickSaveCount are unpacked from the flag byte at offset 10. Bits 0–3 are
	/// the four booleans and the high nibble is quickSaveCount.
	/// </summary>
	private bool isTemplate;

	private bool isGlossary;

	private bool complex;

	private bool hasPictures;

	private int quickSaveCount;

	private bool encrypted;

	private bool whichTableStream;

	private bool extChar;

	private ushort nFibBack;

	/// <summary>
	/// The four key bytes at offset 14. They reach the stream only while encrypted is false.
	/// </summary>
	private uint lKey;

	private ushort reservedWord;

	private byte envr;

	/// <summary>
	/// mac through spare0 are bits 0–5 of the byte at offset 19.
	/// </summary>
	private bool mac;

	private bool emptySpecial;

	private bool loadOverride;

	private bool reserved1;

	private bool reserved2;

	private bool spare0;

	private ushort reserved3;

	private ushort reserved4;

	/// <summary>
	/// Read from offset 24. It is the base UpdateFcMac adds the scaled character total to.
	/// </summary>
	private int fcMin;

	/// <summary>
	/// Snapshot of csw taken by a non-keeping Read, which Reread writes back over the freshly read
	/// value. On an instance never passed to Read it is 0, so a Reread there sets csw to 0.
	/// </summary>
	private ushort savedCsw;

	/// <summary>
	/// Same role as savedCsw, for clw.
	/// </summary>
	private ushort savedClw;

	private bool readOnlyRecommended;

	private bool writeReservation;

	private bool farEast;

	private bool obfuscated;

	/// <summary>
	/// Read fills cswNew and nFibNew only when fcLcbCount is at least 108 and the stream extends
	/// more than four bytes past the slot area. Otherwise both keep whatever they held before.
	/// </summary>
	private ushort cswNew;

	private ushort nFibNew;

	/// <summary>
	/// Only consulted by BytesPerChar. The Encoding.Unicode default makes character counts scale by
	/// 2 in UpdateFcMac.
	/// </summary>
	private Encoding encoding = Encoding.Unicode;

	/// <summary>
	/// Seeds a block that has not come from a stream. Fields not assigned below stay zero,
	/// including every offset/length pair, all character counts and all W6 words.
	/// </summary>
	internal RecordBlock()
	{
		ident = 42476;
		nFib = 193;
		nProduct = 16437;
		lid = 1033;
		complex = false;
		extChar = true;
		nFibBack = 191;
		reserved2 = true;
		spare0 = false;
		csw = 14;
		wMagicCreated = 27234;
		wMagicRevised = 27234;
		wMagicCreatedPrivate = 13007;
		wMagicRevisedPrivate = 13007;
		lidFE = 1033;
		clw = 22;
		// The chained assignment gives all three first-page fields the same value.
		pnFbpChpFirst = (pnFbpPapFirst = (pnFbpLvcFirst = 1048575));
		// 108 slots cover the 93 pairs Write emits plus the 15 eight-byte slots its zero padding
		// fills: 154 + 93 × 8 = 898, and 1018 − 898 = 120 = 15 × 8.
		fcLcbCount = 108;
		lProductCreated = 11404;
		lProductRevised = 11404;
		// Set through the property; this is the base value UpdateFcMac starts from.
		FcMin = 2048;
		// True here sets bit 9 of the flag word on write and selects the TableStreamName prefix.
		WhichTableStream = true;
	}

	/// <summary>
	/// Alias for Complex. Read takes Complex from bit 2 of the first flag byte, and WriteHeader
	/// writes it back as bit 2 of the flag word.
	/// </summary>
	internal bool IsFastSaved
	{
		get { return Complex; }
	}

	/// <summary>
	/// Built from ColumnCollection.b results: a prefix chosen by WhichTableStream, followed by a
	/// second value. Nothing is cached, so each get calls b again.
	/// </summary>
	internal string TableStreamName
	{
		get
		{
			string prefix = WhichTableStream ? WelriTec.Collections.ColumnCollection.b("", 14) : WelriTec.Collections.ColumnCollection.b("", 14);
			return prefix + WelriTec.Collections.ColumnCollection.b("", 14);
		}
	}

	/// <summary>
	/// Setting it changes BytesPerChar, and so the next UpdateFcMac result. A null value is
	/// accepted and counts as not ASCII.
	/// </summary>
	internal Encoding TextEncoding
	{
		get { return encoding; }
		set { encoding = value; }
	}

	/// <summary>
	/// Yields 1 only when the encoding is Encoding.ASCII itself. Any other encoding, UTF-8 and null
	/// included, yields 2. UpdateFcMac multiplies the character total by this.
	/// </summary>
	internal int BytesPerChar
	{
		get
		{
			if (encoding != Encoding.ASCII)
			{
				return 2;
			}
			return 1;
		}
	}

	internal ushort Ident
	{
		get { return ident; }
		set { ident = value; }
	}

	/// <summary>
	/// A value set here only changes where a later Read seeks for CswNew. It has no effect on what
	/// Write emits besides the count itself.
	/// </summary>
	internal ushort FcLcbCount
	{
		get { return fcLcbCount; }
		set { fcLcbCount = value; }
	}

	internal int FcStshfOrig
	{
		get { return fcStshfOrig; }
		set { fcStshfOrig = value; }
	}

	internal int LcbStshfOrig
	{
		get { return lcbStshfOrig; }
		set { lcbStshfOrig = value; }
	}

	internal int FcStshf
	{
		get { return fcStshf; }
		set { fcStshf = value; }
	}

	internal int LcbStshf
	{
		get { return lcbStshf; }
		set { lcbStshf = value; }
	}

	internal int FcPlcffndRef
	{
		get { return fcPlcffndRef; }
		set { fcPlcffndRef = value; }
	}

	internal int LcbPlcffndRef
	{
		get { return lcbPlcffndRef; }
		set { lcbPlcffndRef = value; }
	}

	internal int FcPlcffndTxt
	{
		get { return fcPlcffndTxt; }
		set { fcPlcffndTxt = value; }
	}

	internal int LcbPlcffndTxt
	{
		get { return lcbPlcffndTxt; }
		set { lcbPlcffndTxt = value; }
	}

	internal int FcPlcfandRef
	{
		get { return fcPlcfandRef; }
		set { fcPlcfandRef = value; }
	}

	/// <summary>
	/// Not checked against FcMin. UpdateFcMac overwrites whatever is set here.
	/// </summary>
	internal int FcMac
	{
		get { return fcMac; }
		set { fcMac = value; }
	}

	/// <summary>
	/// A value set here survives Write but is lost on Reread, which restores the count saved by the
	/// first Read.
	/// </summary>
	internal ushort Csw
	{
		get { return csw; }
		set { csw = value; }
	}

	internal ushort WMagicCreated
	{
		get { return wMagicCreated; }
		set { wMagicCreated = value; }
	}

	internal ushort WMagicRevised
	{
		get { return wMagicRevised; }
		set { wMagicRevised = value; }
	}

	internal ushort WMagicCreatedPrivate
	{
		get { return wMagicCreatedPrivate; }
		set { wMagicCreatedPrivate = value; }
	}

	internal ushort WMagicRevisedPrivate
	{
		get { return wMagicRevisedPrivate; }
		set { wMagicRevisedPrivate = value; }
	}

	internal short LidFE
	{
		get { return lidFE; }
		set { lidFE = value; }
	}

	/// <summary>
	/// Like Csw, a value set here is replaced on Reread by the count saved at the first Read.
	/// </summary>
	internal ushort Clw
	{
		get { return clw; }
		set { clw = value; }
	}

	internal int CbMac
	{
		get { return cbMac; }
		set { cbMac = value; }
	}

	internal int LProductCreated
	{
		get { return lProductCreated; }
		set { lProductCreated = value; }
	}

	internal int LProductRevised
	{
		get { return lProductRevised; }
		set { lProductRevised = value; }
	}

	/// <summary>
	/// TrimLastStoryLength never changes this count, so the text length written is exactly the
	/// value set.
	/// </summary>
	internal int CcpText
	{
		get { return ccpText; }
		set { ccpText = value; }
	}

	/// <summary>
	/// Last fallback in TrimLastStoryLength: a Write decrements it only when the five counts
	/// checked before it are all zero or negative.
	/// </summary>
	internal int CcpFtn
	{
		get { return ccpFtn; }
		set { ccpFtn = value; }
	}

	internal int CcpHdd
	{
		get { return ccpHdd; }
		set { ccpHdd = value; }
	}

	/// <summary>
	/// Excluded from both UpdateFcMac and TrimLastStoryLength. It is still written in its place
	/// within the run of counts.
	/// </summary>
	internal int CcpMcr
	{
		get { return ccpMcr; }
		set { ccpMcr = value; }
	}

	internal int CcpAtn
	{
		get { return ccpAtn; }
		set { ccpAtn = value; }
	}

	internal int CcpEdn
	{
		get { return ccpEdn; }
		set { ccpEdn = value; }
	}

	internal int CcpTxbx
	{
		get { return ccpTxbx; }
		set { ccpTxbx = value; }
	}

	/// <summary>
	/// First candidate in TrimLastStoryLength. While positive, it loses one on every Write and
	/// shields every other count from trimming.
	/// </summary>
	internal int CcpHdrTxbx
	{
		get { return ccpHdrTxbx; }
		set { ccpHdrTxbx = value; }
	}

	internal int PnFbpChpFirst
	{
		get { return pnFbpChpFirst; }
		set { pnFbpChpFirst = value; }
	}

	internal int PnFbpPapFirst
	{
		get { return pnFbpPapFirst; }
		set { pnFbpPapFirst = value; }
	}

	internal int PnFbpLvcFirst
	{
		get { return pnFbpLvcFirst; }
		set { pnFbpLvcFirst = value; }
	}

	internal int PnLvcFirst
	{
		get { return pnLvcFirst; }
		set { pnLvcFirst = value; }
	}

	internal int CpnBteLvc
	{
		get { return cpnBteLvc; }
		set { cpnBteLvc = value; }
	}

	internal int FcIslandFirst
	{
		get { return fcIslandFirst; }
		set { fcIslandFirst = value; }
	}

	internal int FcIslandLim
	{
		get { return fcIslandLim; }
		set { fcIslandLim = value; }
	}

	/// <summary>
	/// Only Read rejects 101–105, so a value in that range set here is still written.
	/// </summary>
	internal ushort NFib
	{
		get { return nFib; }
		set { nFib = value; }
	}

	internal int LcbPlcfFldHdr
	{
		get { return lcbPlcfFldHdr; }
		set { lcbPlcfFldHdr = value; }
	}

	internal int FcPlcfFldFtn
	{
		get { return fcPlcfFldFtn; }
		set { fcPlcfFldFtn = value; }
	}

	internal int LcbPlcfFldFtn
	{
		get { return lcbPlcfFldFtn; }
		set { lcbPlcfFldFtn = value; }
	}

	internal int FcPlcfFldAtn
	{
		get { return fcPlcfFldAtn; }
		set { fcPlcfFldAtn = value; }
	}

	internal int LcbPlcfFldAtn
	{
		get { return lcbPlcfFldAtn; }
		set { lcbPlcfFldAtn = value; }
	}

	internal int FcPlcfFldMcr
	{
		get { return fcPlcfFldMcr; }
		set { fcPlcfFldMcr = value; }
	}

	internal int LcbPlcfFldMcr
	{
		get { return lcbPlcfFldMcr; }
		set { lcbPlcfFldMcr = value; }
	}

	internal int FcSttbfBkmk
	{
		get { return fcSttbfBkmk; }
		set { fcSttbfBkmk = value; }
	}

	internal int LcbSttbfBkmk
	{
		get { return lcbSttbfBkmk; }
		set { lcbSttbfBkmk = value; }
	}

	internal int FcPlcfBkf
	{
		get { return fcPlcfBkf; }
		set { fcPlcfBkf = value; }
	}

	internal int LcbPlcfandRef
	{
		get { return lcbPlcfandRef; }
		set { lcbPlcfandRef = value; }
	}

	internal int FcPlcfandTxt
	{
		get { return fcPlcfandTxt; }
		set { fcPlcfandTxt = value; }
	}

	internal int LcbPlcfandTxt
	{
		get { return lcbPlcfandTxt; }
		set { lcbPlcfandTxt = value; }
	}

	internal int FcPlcfSed
	{
		get { return fcPlcfSed; }
		set { fcPlcfSed = value; }
	}

	internal int LcbPlcfSed
	{
		get { return lcbPlcfSed; }
		set { lcbPlcfSed = value; }
	}

	internal int FcPlcPad
	{
		get { return fcPlcPad; }
		set { fcPlcPad = value; }
	}

	internal int LcbPlcPad
	{
		get { return lcbPlcPad; }
		set { lcbPlcPad = value; }
	}

	internal int FcPlcfPhe
	{
		get { return fcPlcfPhe; }
		set { fcPlcfPhe = value; }
	}

	internal int LcbPlcfPhe
	{
		get { return lcbPlcfPhe; }
		set { lcbPlcfPhe = value; }
	}

	internal int FcSttbfGlsy
	{
		get { return fcSttbfGlsy; }
		set { fcSttbfGlsy = value; }
	}

	internal int LcbSttbfGlsy
	{
		get { return lcbSttbfGlsy; }
		set { lcbSttbfGlsy = value; }
	}

	internal int FcPlcfGlsy
	{
		get { return fcPlcfGlsy; }
		set { fcPlcfGlsy = value; }
	}

	internal int LcbPlcfGlsy
	{
		get { return lcbPlcfGlsy; }
		set { lcbPlcfGlsy = value; }
	}

	internal int FcPlcfHdd
	{
		get { return fcPlcfHdd; }
		set { fcPlcfHdd = value; }
	}

	internal int LcbPlcfHdd
	{
		get { return lcbPlcfHdd; }
		set { lcbPlcfHdd = value; }
	}

	internal int FcPlcfBteChpx
	{
		get { return fcPlcfBteChpx; }
		set { fcPlcfBteChpx = value; }
	}

	internal int LcbPlcfBteChpx
	{
		get { return lcbPlcfBteChpx; }
		set { lcbPlcfBteChpx = value; }
	}

	internal int FcPlcfBtePapx
	{
		get { return fcPlcfBtePapx; }
		set { fcPlcfBtePapx = value; }
	}

	internal int LcbPlcfBtePapx
	{
		get { return lcbPlcfBtePapx; }
		set { lcbPlcfBtePapx = value; }
	}

	internal int FcPlcfSea
	{
		get { return fcPlcfSea; }
		set { fcPlcfSea = value; }
	}

	internal int LcbPlcfSea
	{
		get { return lcbPlcfSea; }
		set { lcbPlcfSea = value; }
	}

	internal int FcSttbfFfn
	{
		get { return fcSttbfFfn; }
		set { fcSttbfFfn = value; }
	}

	internal int LcbSttbfFfn
	{
		get { return lcbSttbfFfn; }
		set { lcbSttbfFfn = value; }
	}

	internal int FcPlcfFldMom
	{
		get { return fcPlcfFldMom; }
		set { fcPlcfFldMom = value; }
	}

	internal int LcbPlcfFldMom
	{
		get { return lcbPlcfFldMom; }
		set { lcbPlcfFldMom = value; }
	}

	internal int FcPlcfFldHdr
	{
		get { return fcPlcfFldHdr; }
		set { fcPlcfFldHdr = value; }
	}

	internal ushort NProduct
	{
		get { return nProduct; }
		set { nProduct = value; }
	}

	internal int LcbAutosaveSource
	{
		get { return lcbAutosaveSource; }
		set { lcbAutosaveSource = value; }
	}

	internal int FcGrpXstAtnOwners
	{
		get { return fcGrpXstAtnOwners; }
		set { fcGrpXstAtnOwners = value; }
	}

	internal int LcbGrpXstAtnOwners
	{
		get { return lcbGrpXstAtnOwners; }
		set { lcbGrpXstAtnOwners = value; }
	}

	internal int FcSttbfAtnBkmk
	{
		get { return fcSttbfAtnBkmk; }
		set { fcSttbfAtnBkmk = value; }
	}

	internal int LcbSttbfAtnBkmk
	{
		get { return lcbSttbfAtnBkmk; }
		set { lcbSttbfAtnBkmk = value; }
	}

	internal int FcUnused2
	{
		get { return fcUnused2; }
		set { fcUnused2 = value; }
	}

	internal int LcbUnused2
	{
		get { return lcbUnused2; }
		set { lcbUnused2 = value; }
	}

	internal int FcUnused3
	{
		get { return fcUnused3; }
		set { fcUnused3 = value; }
	}

	internal int LcbUnused3
	{
		get { return lcbUnused3; }
		set { lcbUnused3 = value; }
	}

	internal int FcPlcSpaMom
	{
		get { return fcPlcSpaMom; }
		set { fcPlcSpaMom = value; }
	}

	internal int LcbPlcfBkf
	{
		get { return lcbPlcfBkf; }
		set { lcbPlcfBkf = value; }
	}

	internal int FcPlcfBkl
	{
		get { return fcPlcfBkl; }
		set { fcPlcfBkl = value; }
	}

	internal int LcbPlcfBkl
	{
		get { return lcbPlcfBkl; }
		set { lcbPlcfBkl = value; }
	}

	internal int FcCmds
	{
		get { return fcCmds; }
		set { fcCmds = value; }
	}

	internal int LcbCmds
	{
		get { return lcbCmds; }
		set { lcbCmds = value; }
	}

	internal int FcUnused1
	{
		get { return fcUnused1; }
		set { fcUnused1 = value; }
	}

	internal int LcbUnused1
	{
		get { return lcbUnused1; }
		set { lcbUnused1 = value; }
	}

	internal int FcSttbfMcr
	{
		get { return fcSttbfMcr; }
		set { fcSttbfMcr = value; }
	}

	internal int LcbSttbfMcr
	{
		get { return lcbSttbfMcr; }
		set { lcbSttbfMcr = value; }
	}

	internal int FcPrDrvr
	{
		get { return fcPrDrvr; }
		set { fcPrDrvr = value; }
	}

	internal int LcbPrDrvr
	{
		get { return lcbPrDrvr; }
		set { lcbPrDrvr = value; }
	}

	internal int FcPrEnvPort
	{
		get { return fcPrEnvPort; }
		set { fcPrEnvPort = value; }
	}

	internal int LcbPrEnvPort
	{
		get { return lcbPrEnvPort; }
		set { lcbPrEnvPort = value; }
	}

	internal int FcPrEnvLand
	{
		get { return fcPrEnvLand; }
		set { fcPrEnvLand = value; }
	}

	internal int LcbPrEnvLand
	{
		get { return lcbPrEnvLand; }
		set { lcbPrEnvLand = value; }
	}

	internal int FcWss
	{
		get { return fcWss; }
		set { fcWss = value; }
	}

	internal int LcbWss
	{
		get { return lcbWss; }
		set { lcbWss = value; }
	}

	internal int FcDop
	{
		get { return fcDop; }
		set { fcDop = value; }
	}

	internal int LcbDop
	{
		get { return lcbDop; }
		set { lcbDop = value; }
	}

	internal int FcSttbfAssoc
	{
		get { return fcSttbfAssoc; }
		set { fcSttbfAssoc = value; }
	}

	internal int LcbSttbfAssoc
	{
		get { return lcbSttbfAssoc; }
		set { lcbSttbfAssoc = value; }
	}

	internal int FcClx
	{
		get { return fcClx; }
		set { fcClx = value; }
	}

	internal int LcbClx
	{
		get { return lcbClx; }
		set { lcbClx = value; }
	}

	internal int FcPlcfPgdFtn
	{
		get { return fcPlcfPgdFtn; }
		set { fcPlcfPgdFtn = value; }
	}

	internal int LcbPlcfPgdFtn
	{
		get { return lcbPlcfPgdFtn; }
		set { lcbPlcfPgdFtn = value; }
	}

	internal int FcAutosaveSource
	{
		get { return fcAutosaveSource; }
		set { fcAutosaveSource = value; }
	}

	internal short Lid
	{
		get { return lid; }
		set { lid = value; }
	}

	internal int LcbSttbfAutoCaption
	{
		get { return lcbSttbfAutoCaption; }
		set { lcbSttbfAutoCaption = value; }
	}

	internal int FcPlcfWkb
	{
		get { return fcPlcfWkb; }
		set { fcPlcfWkb = value; }
	}

	internal int LcbPlcfWkb
	{
		get { return lcbPlcfWkb; }
		set { lcbPlcfWkb = value; }
	}

	internal int FcPlcfSpl
	{
		get { return fcPlcfSpl; }
		set { fcPlcfSpl = value; }
	}

	internal int LcbPlcfSpl
	{
		get { return lcbPlcfSpl; }
		set { lcbPlcfSpl = value; }
	}

	internal int FcPlcfGram
	{
		get { return fcPlcfGram; }
		set { fcPlcfGram = value; }
	}

	internal int LcbPlcfGram
	{
		get { return lcbPlcfGram; }
		set { lcbPlcfGram = value; }
	}

	internal int FcPlcftxbxTxt
	{
		get { return fcPlcftxbxTxt; }
		set { fcPlcftxbxTxt = value; }
	}

	internal int LcbPlcftxbxTxt
	{
		get { return lcbPlcftxbxTxt; }
		set { lcbPlcftxbxTxt = value; }
	}

	internal int FcPlcfFldTxbx
	{
		get { return fcPlcfFldTxbx; }
		set { fcPlcfFldTxbx = value; }
	}

	internal int LcbPlcfFldTxbx
	{
		get { return lcbPlcfFldTxbx; }
		set { lcbPlcfFldTxbx = value; }
	}

	internal int FcPlcfHdrtxbxTxt
	{
		get { return fcPlcfHdrtxbxTxt; }
		set { fcPlcfHdrtxbxTxt = value; }
	}

	internal int LcbPlcSpaMom
	{
		get { return lcbPlcSpaMom; }
		set { lcbPlcSpaMom = value; }
	}

	internal int FcPlcSpaHdr
	{
		get { return fcPlcSpaHdr; }
		set { fcPlcSpaHdr = value; }
	}

	internal int LcbPlcSpaHdr
	{
		get { return lcbPlcSpaHdr; }
		set { lcbPlcSpaHdr = value; }
	}

	internal int FcPlcfAtnBkf
	{
		get { return fcPlcfAtnBkf; }
		set { fcPlcfAtnBkf = value; }
	}

	internal int LcbPlcfAtnBkf
	{
		get { return lcbPlcfAtnBkf; }
		set { lcbPlcfAtnBkf = value; }
	}

	internal int FcPlcfAtnBkl
	{
		get { return fcPlcfAtnBkl; }
		set { fcPlcfAtnBkl = value; }
	}

	internal int LcbPlcfAtnBkl
	{
		get { return lcbPlcfAtnBkl; }
		set { lcbPlcfAtnBkl = value; }
	}

	internal int FcPms
	{
		get { return fcPms; }
		set { fcPms = value; }
	}

	internal int LcbPms
	{
		get { return lcbPms; }
		set { lcbPms = value; }
	}

	internal int FcFormFldSttbs
	{
		get { return fcFormFldSttbs; }
		set { fcFormFldSttbs = value; }
	}

	internal int LcbFormFldSttbs
	{
		get { return lcbFormFldSttbs; }
		set { lcbFormFldSttbs = value; }
	}

	internal int FcPlcfendRef
	{
		get { return fcPlcfendRef; }
		set { fcPlcfendRef = value; }
	}

	internal int LcbPlcfendRef
	{
		get { return lcbPlcfendRef; }
		set { lcbPlcfendRef = value; }
	}

	internal int FcPlcfendTxt
	{
		get { return fcPlcfendTxt; }
		set { fcPlcfendTxt = value; }
	}

	internal int LcbPlcfendTxt
	{
		get { return lcbPlcfendTxt; }
		set { lcbPlcfendTxt = value; }
	}

	internal int FcPlcfFldEdn
	{
		get { return fcPlcfFldEdn; }
		set { fcPlcfFldEdn = value; }
	}

	internal int LcbPlcfFldEdn
	{
		get { return lcbPlcfFldEdn; }
		set { lcbPlcfFldEdn = value; }
	}

	internal int FcUnused4
	{
		get { return fcUnused4; }
		set { fcUnused4 = value; }
	}

	internal int LcbUnused4
	{
		get { return lcbUnused4; }
		set { lcbUnused4 = value; }
	}

	internal int FcDggInfo
	{
		get { return fcDggInfo; }
		set { fcDggInfo = value; }
	}

	internal int LcbDggInfo
	{
		get { return lcbDggInfo; }
		set { lcbDggInfo = value; }
	}

	internal int FcSttbfRMark
	{
		get { return fcSttbfRMark; }
		set { fcSttbfRMark = value; }
	}

	internal int LcbSttbfRMark
	{
		get { return lcbSttbfRMark; }
		set { lcbSttbfRMark = value; }
	}

	internal int FcSttbfCaption
	{
		get { return fcSttbfCaption; }
		set { fcSttbfCaption = value; }
	}

	internal int LcbSttbfCaption
	{
		get { return lcbSttbfCaption; }
		set { lcbSttbfCaption = value; }
	}

	internal int FcSttbfAutoCaption
	{
		get { return fcSttbfAutoCaption; }
		set { fcSttbfAutoCaption = value; }
	}

	internal short PnNext
	{
		get { return pnNext; }
		set { pnNext = value; }
	}

	internal int LcbPlcfHdrtxbxTxt
	{
		get { return lcbPlcfHdrtxbxTxt; }
		set { lcbPlcfHdrtxbxTxt = value; }
	}

	internal int FcPlcffldHdrTxbx
	{
		get { return fcPlcffldHdrTxbx; }
		set { fcPlcffldHdrTxbx = value; }
	}

	internal int LcbPlcffldHdrTxbx
	{
		get { return lcbPlcffldHdrTxbx; }
		set { lcbPlcffldHdrTxbx = value; }
	}

	internal int FcSttbTtmbd
	{
		get { return fcSttbTtmbd; }
		set { fcSttbTtmbd = value; }
	}

	internal int LcbSttbTtmbd
	{
		get { return lcbSttbTtmbd; }
		set { lcbSttbTtmbd = value; }
	}

	internal int FcCookieData
	{
		get { return fcCookieData; }
		set { fcCookieData = value; }
	}

	internal int LcbCookieData
	{
		get { return lcbCookieData; }
		set { lcbCookieData = value; }
	}

	internal int FcPlfLst
	{
		get { return fcPlfLst; }
		set { fcPlfLst = value; }
	}

	internal int LcbPlfLst
	{
		get { return lcbPlfLst; }
		set { lcbPlfLst = value; }
	}

	internal int FcPlfLfo
	{
		get { return fcPlfLfo; }
		set { fcPlfLfo = value; }
	}

	internal int LcbPlfLfo
	{
		get { return lcbPlfLfo; }
		set { lcbPlfLfo = value; }
	}

	internal int FcPlcfTxbxBkd
	{
		get { return fcPlcfTxbxBkd; }
		set { fcPlcfTxbxBkd = value; }
	}

	internal int LcbPlcfTxbxBkd
	{
		get { return lcbPlcfTxbxBkd; }
		set { lcbPlcfTxbxBkd = value; }
	}

	internal int FcPlcfTxbxHdrBkd
	{
		get { return fcPlcfTxbxHdrBkd; }
		set { fcPlcfTxbxHdrBkd = value; }
	}

	internal int LcbPlcfTxbxHdrBkd
	{
		get { return lcbPlcfTxbxHdrBkd; }
		set { lcbPlcfTxbxHdrBkd = value; }
	}

	internal int FcPlcocx
	{
		get { return fcPlcocx; }
		set { fcPlcocx = value; }
	}

	internal int LcbPlcocx
	{
		get { return lcbPlcocx; }
		set { lcbPlcocx = value; }
	}

	internal int FcPlcfBteLvc
	{
		get { return fcPlcfBteLvc; }
		set { fcPlcfBteLvc = value; }
	}

	internal int LcbPlcfBteLvc
	{
		get { return lcbPlcfBteLvc; }
		set { lcbPlcfBteLvc = value; }
	}

	internal int FcSttbListNames
	{
		get { return fcSttbListNames; }
		set { fcSttbListNames = value; }
	}

	internal int LcbSttbListNames
	{
		get { return lcbSttbListNames; }
		set { lcbSttbListNames = value; }
	}

	internal int PnChpFirst
	{
		get { return pnChpFirst; }
		set { pnChpFirst = value; }
	}

	internal int PnPapFirst
	{
		get { return pnPapFirst; }
		set { pnPapFirst = value; }
	}

	internal int CpnBteChp
	{
		get { return cpnBteChp; }
		set { cpnBteChp = value; }
	}

	internal int CpnBtePap
	{
		get { return cpnBtePap; }
		set { cpnBtePap = value; }
	}

	/// <summary>
	/// 0 until Read runs, then 8 unless set here.
	/// </summary>
	internal int LoadedFormat
	{
		get { return loadedFormat; }
		set { loadedFormat = value; }
	}

	internal bool IsTemplate
	{
		get { return isTemplate; }
		set { isTemplate = value; }
	}

	internal bool IsGlossary
	{
		get { return isGlossary; }
		set { isGlossary = value; }
	}

	internal bool Complex
	{
		get { return complex; }
		set { complex = value; }
	}

	internal bool HasPictures
	{
		get { return hasPictures; }
		set { hasPictures = value; }
	}

	/// <summary>
	/// Only the low four bits survive WriteHeader: 3 is written as 48, and 17 as 16, which reads
	/// back as 1.
	/// </summary>
	internal int QuickSaveCount
	{
		get { return quickSaveCount; }
		set { quickSaveCount = value; }
	}

	/// <summary>
	/// When true, WriteHeader sets bit 8 of the flag word and writes the constant 52 as four bytes
	/// in place of LKey.
	/// </summary>
	internal bool Encrypted
	{
		get { return encrypted; }
		set { encrypted = value; }
	}

	internal bool Obfuscated
	{
		get { return obfuscated; }
		set { obfuscated = value; }
	}

	internal bool WhichTableStream
	{
		get { return whichTableStream; }
		set { whichTableStream = value; }
	}

	internal bool ExtChar
	{
		get { return extChar; }
		set { extChar = value; }
	}

	internal ushort NFibBack
	{
		get { return nFibBack; }
		set { nFibBack = value; }
	}

	/// <summary>
	/// Written back only while Encrypted is false; otherwise the key slot carries the constant from
	/// WriteHeader.
	/// </summary>
	internal uint LKey
	{
		get { return lKey; }
		set { lKey = value; }
	}

	internal ushort ReservedWord
	{
		get { return reservedWord; }
		set { reservedWord = value; }
	}

	internal byte Envr
	{
		get { return envr; }
		set { envr = value; }
	}

	internal bool Mac
	{
		get { return mac; }
		set { mac = value; }
	}

	internal bool EmptySpecial
	{
		get { return emptySpecial; }
		set { emptySpecial = value; }
	}

	internal bool LoadOverride
	{
		get { return loadOverride; }
		set { loadOverride = value; }
	}

	internal bool Reserved1
	{
		get { return reserved1; }
		set { reserved1 = value; }
	}

	internal bool Reserved2
	{
		get { return reserved2; }
		set { reserved2 = value; }
	}

	internal bool Spare0
	{
		get { return spare0; }
		set { spare0 = value; }
	}

	internal ushort Reserved3
	{
		get { return reserved3; }
		set { reserved3 = value; }
	}

	internal ushort Reserved4
	{
		get { return reserved4; }
		set { reserved4 = value; }
	}

	/// <summary>
	/// Written at offset 24. UpdateFcMac adds the scaled character total to it to derive FcMac.
	/// </summary>
	internal int FcMin
	{
		get { return fcMin; }
		set { fcMin = value; }
	}

	internal int FcPlcfLvcPre10
	{
		get { return fcPlcfLvcPre10; }
		set { fcPlcfLvcPre10 = value; }
	}

	internal int LcbPlcfLvcPre10
	{
		get { return lcbPlcfLvcPre10; }
		set { lcbPlcfLvcPre10 = value; }
	}

	internal bool ReadOnlyRecommended
	{
		get { return readOnlyRecommended; }
		set { readOnlyRecommended = value; }
	}

	internal int FcStwUser
	{
		get { return fcStwUser; }
		set { fcStwUser = value; }
	}

	internal int LcbStwUser
	{
		get { return lcbStwUser; }
		set { lcbStwUser = value; }
	}

	/// <summary>
	/// Write never emits this field; it writes the fixed values 2 and 268 after the padding
	/// instead.
	/// </summary>
	internal ushort CswNew
	{
		get { return cswNew; }
		set { cswNew = value; }
	}

	/// <summary>
	/// Assigned by Read only when CswNew is at least 2. Otherwise it keeps its previous value,
	/// which is zero on a new instance.
	/// </summary>
	internal ushort NFibNew
	{
		get { return nFibNew; }
		set { nFibNew = value; }
	}

	/// <summary>
	/// A fresh parse that stores csw and clw into the saved copies for a later Reread. Every slot
	/// through lcbSttbfUssr is read unconditionally, so fewer than 898 bytes from the start of the
	/// block throws EndOfStreamException partway, leaving earlier fields already overwritten.
	/// </summary>
	internal void Read(Stream stream)
	{
		Read(stream, false);
	}

	/// <summary>
	/// Emits the block at the stream's current position but pads up to the absolute offset
	/// BlockSize, so the layout only lines up when the block starts at position 0; it then ends at
	/// 1022. The counts are trimmed in this object itself, so writing the same instance twice trims
	/// twice.
	/// </summary>
	internal void Write(Stream stream)
	{
		// Trimming runs before the counts are serialized, so the decremented value is what lands
		// in the stream.
		TrimLastStoryLength();
		BinaryWriter writer = new BinaryWriter(stream);
		WriteHeader(writer);
		// The 22 four-byte values start at offset 64, right after the header, matching clw's
		// default of 22.
		writer.Write(cbMac);
		writer.Write(lProductCreated);
		writer.Write(lProductRevised);
		writer.Write(ccpText);
		writer.Write(ccpFtn);
		writer.Write(ccpHdd);
		writer.Write(ccpMcr);
		writer.Write(ccpAtn);
		writer.Write(ccpEdn);
		writer.Write(ccpTxbx);
		writer.Write(ccpHdrTxbx);
		writer.Write(pnFbpChpFirst);
		writer.Write(pnChpFirst);
		writer.Write(cpnBteChp);
		writer.Write(pnFbpPapFirst);
		writer.Write(pnPapFirst);
		writer.Write(cpnBtePap);
		writer.Write(pnFbpLvcFirst);
		writer.Write(pnLvcFirst);
		writer.Write(cpnBteLvc);
		writer.Write(fcIslandFirst);
		writer.Write(fcIslandLim);
		// Slot count at offset 152; the pairs follow from offset 154.
		writer.Write(fcLcbCount);
		// Each pair is an offset then a length, 8 bytes in all. This order must stay identical to
		// Read, because neither side uses names or tags to find a field.
		writer.Write(fcStshfOrig);
		writer.Write(lcbStshfOrig);
		writer.Write(fcStshf);
		writer.Write(lcbStshf);
		writer.Write(fcPlcffndRef);
		writer.Write(lcbPlcffndRef);
		writer.Write(fcPlcffndTxt);
		writer.Write(lcbPlcffndTxt);
		writer.Write(fcPlcfandRef);
		writer.Write(lcbPlcfandRef);
		writer.Write(fcPlcfandTxt);
		writer.Write(lcbPlcfandTxt);
		writer.Write(fcPlcfSed);
		writer.Write(lcbPlcfSed);
		writer.Write(fcPlcPad);
		writer.Write(lcbPlcPad);
		writer.Write(fcPlcfPhe);
		writer.Write(lcbPlcfPhe);
		writer.Write(fcSttbfGlsy);
		writer.Write(lcbSttbfGlsy);
		writer.Write(fcPlcfGlsy);
		writer.Write(lcbPlcfGlsy);
		writer.Write(fcPlcfHdd);
		writer.Write(lcbPlcfHdd);
		writer.Write(fcPlcfBteChpx);
		writer.Write(lcbPlcfBteChpx);
		writer.Write(fcPlcfBtePapx);
		writer.Write(lcbPlcfBtePapx);
		writer.Write(fcPlcfSea);
		writer.Write(lcbPlcfSea);
		writer.Write(fcSttbfFfn);
		writer.Write(lcbSttbfFfn);
		writer.Write(fcPlcfFldMom);
		writer.Write(lcbPlcfFldMom);
		writer.Write(fcPlcfFldHdr);
		writer.Write(lcbPlcfFldHdr);
		writer.Write(fcPlcfFldFtn);
		writer.Write(lcbPlcfFldFtn);
		writer.Write(fcPlcfFldAtn);
		writer.Write(lcbPlcfFldAtn);
		writer.Write(fcPlcfFldMcr);
		writer.Write(lcbPlcfFldMcr);
		writer.Write(fcSttbfBkmk);
		writer.Write(lcbSttbfBkmk);
		writer.Write(fcPlcfBkf);
		writer.Write(lcbPlcfBkf);
		writer.Write(fcPlcfBkl);
		writer.Write(lcbPlcfBkl);
		writer.Write(fcCmds);
		writer.Write(lcbCmds);
		writer.Write(fcUnused1);
		writer.Write(lcbUnused1);
		writer.Write(fcSttbfMcr);
		writer.Write(lcbSttbfMcr);
		writer.Write(fcPrDrvr);
		writer.Write(lcbPrDrvr);
		writer.Write(fcPrEnvPort);
		writer.Write(lcbPrEnvPort);
		writer.Write(fcPrEnvLand);
		writer.Write(lcbPrEnvLand);
		writer.Write(fcWss);
		writer.Write(lcbWss);
		writer.Write(fcDop);
		writer.Write(lcbDop);
		writer.Write(fcSttbfAssoc);
		writer.Write(lcbSttbfAssoc);
		writer.Write(fcClx);
		writer.Write(lcbClx);
		writer.Write(fcPlcfPgdFtn);
		writer.Write(lcbPlcfPgdFtn);
		writer.Write(fcAutosaveSource);
		writer.Write(lcbAutosaveSource);
		writer.Write(fcGrpXstAtnOwners);
		writer.Write(lcbGrpXstAtnOwners);
		writer.Write(fcSttbfAtnBkmk);
		writer.Write(lcbSttbfAtnBkmk);
		writer.Write(fcUnused2);
		writer.Write(lcbUnused2);
		writer.Write(fcUnused3);
		writer.Write(lcbUnused3);
		writer.Write(fcPlcSpaMom);
		writer.Write(lcbPlcSpaMom);
		writer.Write(fcPlcSpaHdr);
		writer.Write(lcbPlcSpaHdr);
		writer.Write(fcPlcfAtnBkf);
		writer.Write(lcbPlcfAtnBkf);
		writer.Write(fcPlcfAtnBkl);
		writer.Write(lcbPlcfAtnBkl);
		writer.Write(fcPms);
		writer.Write(lcbPms);
		writer.Write(fcFormFldSttbs);
		writer.Write(lcbFormFldSttbs);
		writer.Write(fcPlcfendRef);
		writer.Write(lcbPlcfendRef);
		writer.Write(fcPlcfendTxt);
		writer.Write(lcbPlcfendTxt);
		writer.Write(fcPlcfFldEdn);
		writer.Write(lcbPlcfFldEdn);
		writer.Write(fcUnused4);
		writer.Write(lcbUnused4);
		writer.Write(fcDggInfo);
		writer.Write(lcbDggInfo);
		writer.Write(fcSttbfRMark);
		writer.Write(lcbSttbfRMark);
		writer.Write(fcSttbfCaption);
		writer.Write(lcbSttbfCaption);
		writer.Write(fcSttbfAutoCaption);
		writer.Write(lcbSttbfAutoCaption);
		writer.Write(fcPlcfWkb);
		writer.Write(lcbPlcfWkb);
		writer.Write(fcPlcfSpl);
		writer.Write(lcbPlcfSpl);
		writer.Write(fcPlcftxbxTxt);
		writer.Write(lcbPlcftxbxTxt);
		writer.Write(fcPlcfFldTxbx);
		writer.Write(lcbPlcfFldTxbx);
		writer.Write(fcPlcfHdrtxbxTxt);
		writer.Write(lcbPlcfHdrtxbxTxt);
		writer.Write(fcPlcffldHdrTxbx);
		writer.Write(lcbPlcffldHdrTxbx);
		writer.Write(fcStwUser);
		writer.Write(lcbStwUser);
		writer.Write(fcSttbTtmbd);
		writer.Write(lcbSttbTtmbd);
		writer.Write(fcCookieData);
		writer.Write(lcbCookieData);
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
		writer.Write(fcPlfLst);
		writer.Write(lcbPlfLst);
		writer.Write(fcPlfLfo);
		writer.Write(lcbPlfLfo);
		writer.Write(fcPlcfTxbxBkd);
		writer.Write(lcbPlcfTxbxBkd);
		writer.Write(fcPlcfTxbxHdrBkd);
		writer.Write(lcbPlcfTxbxHdrBkd);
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
		writer.Write(fcPlcocx);
		writer.Write(lcbPlcocx);
		writer.Write(fcPlcfBteLvc);
		writer.Write(lcbPlcfBteLvc);
		writer.Write(dwLowDateTime);
		writer.Write(dwHighDateTime);
		writer.Write(fcPlcfLvcPre10);
		writer.Write(lcbPlcfLvcPre10);
		writer.Write(fcPlcfAsumy);
		writer.Write(lcbPlcfAsumy);
		writer.Write(fcPlcfGram);
		writer.Write(lcbPlcfGram);
		writer.Write(fcSttbListNames);
		writer.Write(lcbSttbListNames);
		writer.Write(fcSttbfUssr);
		writer.Write(lcbSttbfUssr);
		// With 93 pairs written from position 0 the stream stands at 898, giving 120 zero bytes.
		// If the position is already past BlockSize, the length is negative and the allocation
		// throws OverflowException.
		byte[] padding = new byte[BlockSize - stream.Position];
		stream.Write(padding, 0, padding.Length);
		// These land at 1018 and 1020, where Read with the default FcLcbCount of 108 looks for
		// CswNew and NFibNew. Read only takes them if the stream continues past 1022; since 2 ≥ 2,
		// NFibNew would then be 268.
		writer.Write((ushort)2);
		writer.Write((ushort)268);
	}

	/// <summary>
	/// Re-parses the block like Read, but keeps the csw and clw captured by the first Read and
	/// discards the values now in the stream. On an instance that never ran Read, those saved
	/// values are 0.
	/// </summary>
	internal void Reread(Stream stream)
	{
		Read(stream, true);
	}

	/// <summary>
	/// Rewinds to offset 0 and overwrites only the first 64 bytes. The 22 values, the pairs and the
	/// padding already in the stream stay untouched, so header fields such as fcMac can be
	/// refreshed after a full Write. The stream is left at position 64.
	/// </summary>
	internal void WriteHeader(MemoryStream stream)
	{
		BinaryWriter binaryWriter = new BinaryWriter(stream);
		binaryWriter.Seek(0, SeekOrigin.Begin);
		WriteHeader(binaryWriter);
	}

	/// <summary>
	/// Ignores CcpMcr and any stale FcMac. Example: FcMin 2048, CcpText 100, CcpFtn 10, the rest 0;
	/// with the Unicode default, 2048 + 110 × 2 = 2268, while with Encoding.ASCII it is 2048 + 110
	/// = 2158. Very large counts overflow int silently.
	/// </summary>
	internal void UpdateFcMac()
	{
		FcMac = FcMin + (CcpText + CcpFtn + CcpHdd + CcpAtn + CcpEdn + CcpTxbx + CcpHdrTxbx) * BytesPerChar;
	}

	/// <summary>
	/// Checks the counts from ccpHdrTxbx back toward ccpFtn, decrements the first positive one by
	/// exactly one, then stops. Example: ccpFtn 5, ccpEdn 2, others 0 → ccpEdn becomes 1 and ccpFtn
	/// stays 5. If all six are zero or negative nothing changes; ccpText and ccpMcr are never
	/// considered.
	/// </summary>
	private void TrimLastStoryLength()
	{
		if (ccpHdrTxbx > 0)
		{
			ccpHdrTxbx--;
			return;
		}
		if (ccpTxbx > 0)
		{
			ccpTxbx--;
			return;
		}
		if (ccpEdn > 0)
		{
			ccpEdn--;
			return;
		}
		if (ccpAtn > 0)
		{
			ccpAtn--;
			return;
		}
		if (ccpHdd > 0)
		{
			ccpHdd--;
			return;
		}
		if (ccpFtn > 0)
		{
			ccpFtn--;
		}
	}

	/// <summary>
	/// Parses the block in the same fixed order WriteHeader and Write use. keepCounts chooses
	/// between saving csw and clw for later and restoring the copies saved earlier.
	/// </summary>
	private void Read(Stream stream, bool keepCounts)
	{
		BinaryReader binaryReader = new BinaryReader(stream);
		ident = binaryReader.ReadUInt16();
		nFib = binaryReader.ReadUInt16();
		// The check runs after only ident and nFib have been read, so no other field has changed
		// yet when it throws.
		if (nFib >= 101 && nFib <= 105)
		{
			throw new Exception(WelriTec.Collections.ColumnCollection.b("", 19));
		}
		loadedFormat = 8;
		nProduct = binaryReader.ReadUInt16();
		lid = binaryReader.ReadInt16();
		pnNext = binaryReader.ReadInt16();
		// Flag byte at offset 10. Example: 0x35 sets isTemplate and complex, leaves isGlossary and
		// hasPictures false, and gives quickSaveCount 3 from the high nibble.
		byte b = binaryReader.ReadByte();
		isTemplate = ((b & 1) != 0);
		isGlossary = ((b & 2) != 0);
		complex = ((b & 4) != 0);
		hasPictures = ((b & 8) != 0);
		quickSaveCount = (b & 0xF0) >> 4;
		// Flag byte at offset 11. WriteHeader rebuilds it as the high byte of one 16-bit word, so
		// bit n here is bit n + 8 there: encrypted 0x01 ↔ 256, whichTableStream 0x02 ↔ 512,
		// extChar 0x10 ↔ 4096.
		b = binaryReader.ReadByte();
		encrypted = ((b & 1) != 0);
		whichTableStream = ((b & 2) != 0);
		readOnlyRecommended = ((b & 4) != 0);
		writeReservation = ((b & 8) != 0);
		extChar = ((b & 0x10) != 0);
		loadOverride = ((b & 0x20) != 0);
		farEast = ((b & 0x40) != 0);
		obfuscated = ((b & 0x80) != 0);
		nFibBack = binaryReader.ReadUInt16();
		// Four key bytes at offset 14, followed by the single envr byte at offset 18.
		lKey = binaryReader.ReadUInt32();
		envr = binaryReader.ReadByte();
		// Byte at offset 19, whose bits 0–5 carry six booleans.
		b = binaryReader.ReadByte();
		mac = ((b & 1) != 0);
		emptySpecial = ((b & 2) != 0);
		loadOverride = ((b & 4) != 0);
		reserved1 = ((b & 8) != 0);
		reserved2 = ((b & 0x10) != 0);
		spare0 = ((b & 0x20) != 0);
		reserved3 = binaryReader.ReadUInt16();
		reserved4 = binaryReader.ReadUInt16();
		fcMin = binaryReader.ReadInt32();
		fcMac = binaryReader.ReadInt32();
		csw = binaryReader.ReadUInt16();
		// A fresh Read records the streamed value; Reread discards it in favour of the recorded
		// one.
		if (keepCounts)
		{
			csw = savedCsw;
		}
		else
		{
			savedCsw = csw;
		}
		wMagicCreated = binaryReader.ReadUInt16();
		wMagicRevised = binaryReader.ReadUInt16();
		wMagicCreatedPrivate = binaryReader.ReadUInt16();
		wMagicRevisedPrivate = binaryReader.ReadUInt16();
		// Nine 16-bit W6 words, offsets 42 through 58.
		pnFbpChpFirstW6 = binaryReader.ReadUInt16();
		pnChpFirstW6 = binaryReader.ReadUInt16();
		cpnBteChpW6 = binaryReader.ReadUInt16();
		pnFbpPapFirstW6 = binaryReader.ReadUInt16();
		pnPapFirstW6 = binaryReader.ReadUInt16();
		cpnBtePapW6 = binaryReader.ReadUInt16();
		pnFbpLvcFirstW6 = binaryReader.ReadUInt16();
		pnLvcFirstW6 = binaryReader.ReadUInt16();
		cpnBteLvcW6 = binaryReader.ReadUInt16();
		lidFE = binaryReader.ReadInt16();
		clw = binaryReader.ReadUInt16();
		if (keepCounts)
		{
			clw = savedClw;
		}
		else
		{
			savedClw = clw;
		}
		// The 22 four-byte values from offset 64, ending at offset 152.
		cbMac = binaryReader.ReadInt32();
		lProductCreated = binaryReader.ReadInt32();
		lProductRevised = binaryReader.ReadInt32();
		ccpText = binaryReader.ReadInt32();
		ccpFtn = binaryReader.ReadInt32();
		ccpHdd = binaryReader.ReadInt32();
		ccpMcr = binaryReader.ReadInt32();
		ccpAtn = binaryReader.ReadInt32();
		ccpEdn = binaryReader.ReadInt32();
		ccpTxbx = binaryReader.ReadInt32();
		ccpHdrTxbx = binaryReader.ReadInt32();
		pnFbpChpFirst = binaryReader.ReadInt32();
		pnChpFirst = binaryReader.ReadInt32();
		cpnBteChp = binaryReader.ReadInt32();
		pnFbpPapFirst = binaryReader.ReadInt32();
		pnPapFirst = binaryReader.ReadInt32();
		cpnBtePap = binaryReader.ReadInt32();
		pnFbpLvcFirst = binaryReader.ReadInt32();
		pnLvcFirst = binaryReader.ReadInt32();
		cpnBteLvc = binaryReader.ReadInt32();
		fcIslandFirst = binaryReader.ReadInt32();
		fcIslandLim = binaryReader.ReadInt32();
		fcLcbCount = binaryReader.ReadUInt16();
		// Absolute stream position of the first slot, 154 when the block starts at 0. The later
		// seek is computed from it, so this part of Read works wherever the block begins.
		int fcLcbStart = (int)binaryReader.BaseStream.Position;
		// All 93 pairs are read whatever fcLcbCount says; a smaller declared count does not
		// shorten the read.
		fcStshfOrig = binaryReader.ReadInt32();
		lcbStshfOrig = binaryReader.ReadInt32();
		fcStshf = binaryReader.ReadInt32();
		lcbStshf = binaryReader.ReadInt32();
		fcPlcffndRef = binaryReader.ReadInt32();
		lcbPlcffndRef = binaryReader.ReadInt32();
		fcPlcffndTxt = binaryReader.ReadInt32();
		lcbPlcffndTxt = binaryReader.ReadInt32();
		fcPlcfandRef = binaryReader.ReadInt32();
		lcbPlcfandRef = binaryReader.ReadInt32();
		fcPlcfandTxt = binaryReader.ReadInt32();
		lcbPlcfandTxt = binaryReader.ReadInt32();
		fcPlcfSed = binaryReader.ReadInt32();
		lcbPlcfSed = binaryReader.ReadInt32();
		fcPlcPad = binaryReader.ReadInt32();
		lcbPlcPad = binaryReader.ReadInt32();
		fcPlcfPhe = binaryReader.ReadInt32();
		lcbPlcfPhe = binaryReader.ReadInt32();
		fcSttbfGlsy = binaryReader.ReadInt32();
		lcbSttbfGlsy = binaryReader.ReadInt32();
		fcPlcfGlsy = binaryReader.ReadInt32();
		lcbPlcfGlsy = binaryReader.ReadInt32();
		fcPlcfHdd = binaryReader.ReadInt32();
		lcbPlcfHdd = binaryReader.ReadInt32();
		fcPlcfBteChpx = binaryReader.ReadInt32();
		lcbPlcfBteChpx = binaryReader.ReadInt32();
		fcPlcfBtePapx = binaryReader.ReadInt32();
		lcbPlcfBtePapx = binaryReader.ReadInt32();
		fcPlcfSea = binaryReader.ReadInt32();
		lcbPlcfSea = binaryReader.ReadInt32();
		fcSttbfFfn = binaryReader.ReadInt32();
		lcbSttbfFfn = binaryReader.ReadInt32();
		fcPlcfFldMom = binaryReader.ReadInt32();
		lcbPlcfFldMom = binaryReader.ReadInt32();
		fcPlcfFldHdr = binaryReader.ReadInt32();
		lcbPlcfFldHdr = binaryReader.ReadInt32();
		fcPlcfFldFtn = binaryReader.ReadInt32();
		lcbPlcfFldFtn = binaryReader.ReadInt32();
		fcPlcfFldAtn = binaryReader.ReadInt32();
		lcbPlcfFldAtn = binaryReader.ReadInt32();
		fcPlcfFldMcr = binaryReader.ReadInt32();
		lcbPlcfFldMcr = binaryReader.ReadInt32();
		fcSttbfBkmk = binaryReader.ReadInt32();
		lcbSttbfBkmk = binaryReader.ReadInt32();
		fcPlcfBkf = binaryReader.ReadInt32();
		lcbPlcfBkf = binaryReader.ReadInt32();
		fcPlcfBkl = binaryReader.ReadInt32();
		lcbPlcfBkl = binaryReader.ReadInt32();
		fcCmds = binaryReader.ReadInt32();
		lcbCmds = binaryReader.ReadInt32();
		fcUnused1 = binaryReader.ReadInt32();
		lcbUnused1 = binaryReader.ReadInt32();
		fcSttbfMcr = binaryReader.ReadInt32();
		lcbSttbfMcr = binaryReader.ReadInt32();
		fcPrDrvr = binaryReader.ReadInt32();
		lcbPrDrvr = binaryReader.ReadInt32();
		fcPrEnvPort = binaryReader.ReadInt32();
		lcbPrEnvPort = binaryReader.ReadInt32();
		fcPrEnvLand = binaryReader.ReadInt32();
		lcbPrEnvLand = binaryReader.ReadInt32();
		fcWss = binaryReader.ReadInt32();
		lcbWss = binaryReader.ReadInt32();
		fcDop = binaryReader.ReadInt32();
		lcbDop = binaryReader.ReadInt32();
		fcSttbfAssoc = binaryReader.ReadInt32();
		lcbSttbfAssoc = binaryReader.ReadInt32();
		fcClx = binaryReader.ReadInt32();
		lcbClx = binaryReader.ReadInt32();
		fcPlcfPgdFtn = binaryReader.ReadInt32();
		lcbPlcfPgdFtn = binaryReader.ReadInt32();
		fcAutosaveSource = binaryReader.ReadInt32();
		lcbAutosaveSource = binaryReader.ReadInt32();
		fcGrpXstAtnOwners = binaryReader.ReadInt32();
		lcbGrpXstAtnOwners = binaryReader.ReadInt32();
		fcSttbfAtnBkmk = binaryReader.ReadInt32();
		lcbSttbfAtnBkmk = binaryReader.ReadInt32();
		fcUnused2 = binaryReader.ReadInt32();
		lcbUnused2 = binaryReader.ReadInt32();
		fcUnused3 = binaryReader.ReadInt32();
		lcbUnused3 = binaryReader.ReadInt32();
		fcPlcSpaMom = binaryReader.ReadInt32();
		lcbPlcSpaMom = binaryReader.ReadInt32();
		fcPlcSpaHdr = binaryReader.ReadInt32();
		lcbPlcSpaHdr = binaryReader.ReadInt32();
		fcPlcfAtnBkf = binaryReader.ReadInt32();
		lcbPlcfAtnBkf = binaryReader.ReadInt32();
		fcPlcfAtnBkl = binaryReader.ReadInt32();
		lcbPlcfAtnBkl = binaryReader.ReadInt32();
		fcPms = binaryReader.ReadInt32();
		lcbPms = binaryReader.ReadInt32();
		fcFormFldSttbs = binaryReader.ReadInt32();
		lcbFormFldSttbs = binaryReader.ReadInt32();
		fcPlcfendRef = binaryReader.ReadInt32();
		lcbPlcfendRef = binaryReader.ReadInt32();
		fcPlcfendTxt = binaryReader.ReadInt32();
		lcbPlcfendTxt = binaryReader.ReadInt32();
		fcPlcfFldEdn = binaryReader.ReadInt32();
		lcbPlcfFldEdn = binaryReader.ReadInt32();
		fcUnused4 = binaryReader.ReadInt32();
		lcbUnused4 = binaryReader.ReadInt32();
		fcDggInfo = binaryReader.ReadInt32();
		lcbDggInfo = binaryReader.ReadInt32();
		fcSttbfRMark = binaryReader.ReadInt32();
		lcbSttbfRMark = binaryReader.ReadInt32();
		fcSttbfCaption = binaryReader.ReadInt32();
		lcbSttbfCaption = binaryReader.ReadInt32();
		fcSttbfAutoCaption = binaryReader.ReadInt32();
		lcbSttbfAutoCaption = binaryReader.ReadInt32();
		fcPlcfWkb = binaryReader.ReadInt32();
		lcbPlcfWkb = binaryReader.ReadInt32();
		fcPlcfSpl = binaryReader.ReadInt32();
		lcbPlcfSpl = binaryReader.ReadInt32();
		fcPlcftxbxTxt = binaryReader.ReadInt32();
		lcbPlcftxbxTxt = binaryReader.ReadInt32();
		fcPlcfFldTxbx = binaryReader.ReadInt32();
		lcbPlcfFldTxbx = binaryReader.ReadInt32();
		fcPlcfHdrtxbxTxt = binaryReader.ReadInt32();
		lcbPlcfHdrtxbxTxt = binaryReader.ReadInt32();
		fcPlcffldHdrTxbx = binaryReader.ReadInt32();
		lcbPlcffldHdrTxbx = binaryReader.ReadInt32();
		fcStwUser = binaryReader.ReadInt32();
		lcbStwUser = binaryReader.ReadInt32();
		fcSttbTtmbd = binaryReader.ReadInt32();
		lcbSttbTtmbd = binaryReader.ReadInt32();
		fcCookieData = binaryReader.ReadInt32();
		lcbCookieData = binaryReader.ReadInt32();
		fcPgdMotherOldOld = binaryReader.ReadInt32();
		lcbPgdMotherOldOld = binaryReader.ReadInt32();
		fcBkdMotherOldOld = binaryReader.ReadInt32();
		lcbBkdMotherOldOld = binaryReader.ReadInt32();
		fcPgdFtnOldOld = binaryReader.ReadInt32();
		lcbPgdFtnOldOld = binaryReader.ReadInt32();
		fcBkdFtnOldOld = binaryReader.ReadInt32();
		lcbBkdFtnOldOld = binaryReader.ReadInt32();
		fcPgdEdnOldOld = binaryReader.ReadInt32();
		lcbPgdEdnOldOld = binaryReader.ReadInt32();
		fcBkdEdnOldOld = binaryReader.ReadInt32();
		lcbBkdEdnOldOld = binaryReader.ReadInt32();
		fcSttbfIntlFld = binaryReader.ReadInt32();
		lcbSttbfIntlFld = binaryReader.ReadInt32();
		fcRouteSlip = binaryReader.ReadInt32();
		lcbRouteSlip = binaryReader.ReadInt32();
		fcSttbSavedBy = binaryReader.ReadInt32();
		lcbSttbSavedBy = binaryReader.ReadInt32();
		fcSttbFnm = binaryReader.ReadInt32();
		lcbSttbFnm = binaryReader.ReadInt32();
		fcPlfLst = binaryReader.ReadInt32();
		lcbPlfLst = binaryReader.ReadInt32();
		fcPlfLfo = binaryReader.ReadInt32();
		lcbPlfLfo = binaryReader.ReadInt32();
		fcPlcfTxbxBkd = binaryReader.ReadInt32();
		lcbPlcfTxbxBkd = binaryReader.ReadInt32();
		fcPlcfTxbxHdrBkd = binaryReader.ReadInt32();
		lcbPlcfTxbxHdrBkd = binaryReader.ReadInt32();
		fcDocUndoWord9 = binaryReader.ReadInt32();
		lcbDocUndoWord9 = binaryReader.ReadInt32();
		fcRgbUse = binaryReader.ReadInt32();
		lcbRgbUse = binaryReader.ReadInt32();
		fcUsp = binaryReader.ReadInt32();
		lcbUsp = binaryReader.ReadInt32();
		fcUskf = binaryReader.ReadInt32();
		lcbUskf = binaryReader.ReadInt32();
		fcPlcupcRgbUse = binaryReader.ReadInt32();
		lcbPlcupcRgbUse = binaryReader.ReadInt32();
		fcPlcupcUsp = binaryReader.ReadInt32();
		lcbPlcupcUsp = binaryReader.ReadInt32();
		fcSttbGlsyStyle = binaryReader.ReadInt32();
		lcbSttbGlsyStyle = binaryReader.ReadInt32();
		fcPlgosl = binaryReader.ReadInt32();
		lcbPlgosl = binaryReader.ReadInt32();
		fcPlcocx = binaryReader.ReadInt32();
		lcbPlcocx = binaryReader.ReadInt32();
		fcPlcfBteLvc = binaryReader.ReadInt32();
		lcbPlcfBteLvc = binaryReader.ReadInt32();
		dwLowDateTime = binaryReader.ReadInt32();
		dwHighDateTime = binaryReader.ReadInt32();
		fcPlcfLvcPre10 = binaryReader.ReadInt32();
		lcbPlcfLvcPre10 = binaryReader.ReadInt32();
		fcPlcfAsumy = binaryReader.ReadInt32();
		lcbPlcfAsumy = binaryReader.ReadInt32();
		fcPlcfGram = binaryReader.ReadInt32();
		lcbPlcfGram = binaryReader.ReadInt32();
		fcSttbListNames = binaryReader.ReadInt32();
		lcbSttbListNames = binaryReader.ReadInt32();
		fcSttbfUssr = binaryReader.ReadInt32();
		lcbSttbfUssr = binaryReader.ReadInt32();
		// With fewer than 108 declared slots, no CswNew or NFibNew is looked for, and both keep
		// their prior values.
		if (fcLcbCount < 108)
		{
			return;
		}
		// The stream must be strictly longer than the slot area plus four bytes. With 108 slots
		// starting at 154 that means Length > 1022, so a stream ending exactly at 1022 skips
		// CswNew.
		if (binaryReader.BaseStream.Length <= fcLcbStart + fcLcbCount * 8 + 4)
		{
			return;
		}
		// Seeks past every declared slot, skipping those beyond the 93 read above; with 108 slots,
		// that is the 120 bytes Write filled with zeros.
		binaryReader.BaseStream.Position = fcLcbStart + fcLcbCount * 8;
		cswNew = binaryReader.ReadUInt16();
		// NFibNew is read only when CswNew says at least two words follow.
		if (cswNew >= 2)
		{
			nFibNew = binaryReader.ReadUInt16();
		}
	}

	/// <summary>
	/// Writes exactly 64 bytes: five 16-bit fields, the packed flag word, nFibBack, four key bytes,
	/// envr, a flag byte, two reserved words, fcMin, fcMac, csw, fourteen 16-bit values and clw.
	/// Read consumes the same 64 bytes in the same order.
	/// </summary>
	private void WriteHeader(BinaryWriter A_0)
	{
		A_0.Write(ident);
		A_0.Write(nFib);
		A_0.Write(nProduct);
		A_0.Write(lid);
		A_0.Write(pnNext);
		// The low byte mirrors Read's first flag byte and the high byte its second, since the word
		// is written little-endian.
		ushort num = 0;
		if (isTemplate)
		{
			num |= 1;
		}
		if (isGlossary)
		{
			num |= 2;
		}
		if (complex)
		{
			num |= 4;
		}
		if (hasPictures)
		{
			num |= 8;
		}
		// Shift binds tighter than &, so this is (quickSaveCount << 4) & 240 and only four bits
		// survive.
		num |= Convert.ToUInt16(240 & quickSaveCount << 4);
		if (encrypted)
		{
			num |= 256;
		}
		if (whichTableStream)
		{
			num |= 512;
		}
		if (readOnlyRecommended)
		{
			num |= 1536;
		}
		if (extChar)
		{
			num |= 4096;
		}
		A_0.Write(num);
		A_0.Write(nFibBack);
		// The key slot is four bytes either way, because the literal 52 is written as an int and
		// lKey as a uint.
		if (encrypted)
		{
			A_0.Write(52);
		}
		else
		{
			A_0.Write(lKey);
		}
		A_0.Write(envr);
		// Bits 0–5 rebuild the byte Read takes from offset 19, in the same bit positions.
		byte b = 0;
		if (mac)
		{
			b |= 1;
		}
		if (emptySpecial)
		{
			b |= 2;
		}
		if (loadOverride)
		{
			b |= 4;
		}
		if (reserved1)
		{
			b |= 8;
		}
		if (reserved2)
		{
			b |= 16;
		}
		if (spare0)
		{
			b |= 32;
		}
		A_0.Write(b);
		A_0.Write(reserved3);
		A_0.Write(reserved4);
		A_0.Write(fcMin);
		A_0.Write(fcMac);
		A_0.Write(csw);
		A_0.Write(wMagicCreated);
		A_0.Write(wMagicRevised);
		A_0.Write(wMagicCreatedPrivate);
		A_0.Write(wMagicRevisedPrivate);
		A_0.Write(pnFbpChpFirstW6);
		A_0.Write(pnChpFirstW6);
		A_0.Write(cpnBteChpW6);
		A_0.Write(pnFbpPapFirstW6);
		A_0.Write(pnPapFirstW6);
		A_0.Write(cpnBtePapW6);
		A_0.Write(pnFbpLvcFirstW6);
		A_0.Write(pnLvcFirstW6);
		A_0.Write(cpnBteLvcW6);
		A_0.Write(lidFE);
		A_0.Write(clw);
	}
}
