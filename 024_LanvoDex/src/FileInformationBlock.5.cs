/*
 * Reads and writes a fixed-layout binary header record field by field, and shifts its stored
 * offsets when bytes move elsewhere. Load walks the sections in order: a base block, then a count
 * and a short block, then a count and a long block, then a count and a series of offset/length
 * pair blocks. Save writes the same sections in the same order, so a record loaded and saved
 * unchanged produces the same bytes. Which pair blocks follow the first one depends only on nFib,
 * compared against ascending thresholds. Tick works on the same loaded fields, moving selected
 * offsets by a delta.
 */
using System.IO;

internal partial class FileInformationBlock : OperationBase
{
	/// <summary>
	/// Exposes one bit of flags, the 0x0200 bit (512), as a bool. The other bits of flags are left
	/// as they are on both read and write.
	/// </summary>
	public bool UseTable1Stream
	{
		get
		{
			// Masking with 512 and comparing to 512 is true only when that single bit is set,
			// whatever the other bits are. For example, flags 0x0203 gives true and 0x0003 gives
			// false.
			return (flags & 512) == 512;
		}
		set
		{
			if (value)
			{
				// OR-ing sets the bit without disturbing the others. Setting it when it is already
				// set leaves flags unchanged, and 0x0001 becomes 0x0201.
				flags |= 512;
			}
			else
			{
				// 65023 is 0xFDFF, which has every low-16 bit set except 0x0200. The AND therefore
				// clears just that bit, so 0x0203 becomes 0x0003.
				flags &= 65023;
			}
		}
	}

	/// <summary>
	/// Reads the leading fixed block in stream order, and that order must match SaveBase exactly.
	/// Inserting, removing or reordering a read here shifts every later field that Load reads. The
	/// nFib value read here is what Load later uses to choose the optional pair blocks, so this
	/// must run before those checks.
	/// </summary>
	private void LoadBase(BinaryReader reader)
	{
		wIdent = BinaryHelper.ReadShort(reader);
		nFib = BinaryHelper.ReadShort(reader);
		// unused is kept and written back as read, which holds lid and the fields after it at
		// their places in the stream.
		unused = BinaryHelper.ReadShort(reader);
		lid = BinaryHelper.ReadShort(reader);
		pnNext = BinaryHelper.ReadShort(reader);
		flags = BinaryHelper.ReadShort(reader);
		nFibBack = BinaryHelper.ReadShort(reader);
		// lKey, envr and flags2 are read with BinaryReader directly rather than through
		// BinaryHelper, with lKey as a little-endian Int32. SaveBase writes the same three values
		// with BinaryWriter, so the two sides stay symmetric.
		lKey = reader.ReadInt32();
		envr = reader.ReadByte();
		flags2 = reader.ReadByte();
		// ReadBytes returns a shorter array instead of throwing if the stream ends early. A
		// truncated input therefore leaves baseReserved under 12 bytes, and SaveBase then writes
		// that shorter array.
		baseReserved = reader.ReadBytes(12);
	}

	/// <summary>
	/// Writes the base block in the order LoadBase read it. baseReserved must be non-null here,
	/// because BinaryWriter.Write throws ArgumentNullException for a null array. It is written
	/// verbatim at whatever length it has.
	/// </summary>
	private void SaveBase(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, wIdent);
		BinaryHelper.Write(writer, nFib);
		BinaryHelper.Write(writer, unused);
		BinaryHelper.Write(writer, lid);
		BinaryHelper.Write(writer, pnNext);
		BinaryHelper.Write(writer, flags);
		BinaryHelper.Write(writer, nFibBack);
		writer.Write(lKey);
		writer.Write(envr);
		writer.Write(flags2);
		writer.Write(baseReserved);
	}

	/// <summary>
	/// Reads the short block that follows csw: 26 bytes kept unparsed, then lidFE. The length is
	/// fixed by these calls and does not depend on the csw value Load read just before.
	/// </summary>
	private void LoadShorts(BinaryReader reader)
	{
		rgWReserved = reader.ReadBytes(26);
		// lidFE is found only because exactly 26 bytes were consumed first; changing that count
		// moves this field and everything after it.
		lidFE = BinaryHelper.ReadShort(reader);
	}

	/// <summary>
	/// Mirror of LoadShorts. rgWReserved is written back untouched, so its unparsed bytes survive a
	/// round trip, and it must be non-null.
	/// </summary>
	private void SaveShorts(BinaryWriter writer)
	{
		writer.Write(rgWReserved);
		BinaryHelper.Write(writer, lidFE);
	}

	/// <summary>
	/// Reads the long block that follows cslw: cbMac through BinaryHelper, 8 unparsed bytes, eight
	/// Int32 values through BinaryReader (32 bytes), then 44 unparsed bytes. As with the other
	/// blocks, the size comes from these calls and not from cslw.
	/// </summary>
	private void LoadLongs(BinaryReader reader)
	{
		cbMac = BinaryHelper.ReadInt(reader);
		rgLwReserved1 = reader.ReadBytes(8);
		// The ccp values are read as plain Int32 counts. Nothing in this class adjusts them, and
		// Tick leaves them alone.
		ccpText = reader.ReadInt32();
		ccpFtn = reader.ReadInt32();
		ccpHdd = reader.ReadInt32();
		ccpReserved = reader.ReadInt32();
		ccpAtn = reader.ReadInt32();
		ccpEdn = reader.ReadInt32();
		ccpTxbx = reader.ReadInt32();
		ccpHdrTxbx = reader.ReadInt32();
		rgLwReserved2 = reader.ReadBytes(44);
	}

	/// <summary>
	/// Writes the long block in LoadLongs order. rgLwReserved1 and rgLwReserved2 are written
	/// verbatim and must both be non-null.
	/// </summary>
	private void SaveLongs(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, cbMac);
		writer.Write(rgLwReserved1);
		writer.Write(ccpText);
		writer.Write(ccpFtn);
		writer.Write(ccpHdd);
		writer.Write(ccpReserved);
		writer.Write(ccpAtn);
		writer.Write(ccpEdn);
		writer.Write(ccpTxbx);
		writer.Write(ccpHdrTxbx);
		writer.Write(rgLwReserved2);
	}

	/// <summary>
	/// Reads the first pair block, which Load always reads: fc/lcb pairs in a fixed order, each
	/// through BinaryHelper.ReadInt. Tick treats some of the fc members as positions that can move,
	/// and it never adjusts any lcb member. The order must stay in step with SaveFcLcb97, since
	/// both follow the stream layout.
	/// </summary>
	private void LoadFcLcb97(BinaryReader reader)
	{
		fcStshfOrig = BinaryHelper.ReadInt(reader);
		lcbStshfOrig = BinaryHelper.ReadInt(reader);
		fcStshf = BinaryHelper.ReadInt(reader);
		lcbStshf = BinaryHelper.ReadInt(reader);
		fcPlcffndRef = BinaryHelper.ReadInt(reader);
		lcbPlcffndRef = BinaryHelper.ReadInt(reader);
		fcPlcffndTxt = BinaryHelper.ReadInt(reader);
		lcbPlcffndTxt = BinaryHelper.ReadInt(reader);
		fcPlcfandRef = BinaryHelper.ReadInt(reader);
		lcbPlcfandRef = BinaryHelper.ReadInt(reader);
		fcPlcfandTxt = BinaryHelper.ReadInt(reader);
		lcbPlcfandTxt = BinaryHelper.ReadInt(reader);
		fcPlcfSed = BinaryHelper.ReadInt(reader);
		lcbPlcfSed = BinaryHelper.ReadInt(reader);
		fcPlcPad = BinaryHelper.ReadInt(reader);
		lcbPlcPad = BinaryHelper.ReadInt(reader);
		fcPlcfPhe = BinaryHelper.ReadInt(reader);
		lcbPlcfPhe = BinaryHelper.ReadInt(reader);
		fcSttbfGlsy = BinaryHelper.ReadInt(reader);
		lcbSttbfGlsy = BinaryHelper.ReadInt(reader);
		fcPlcfGlsy = BinaryHelper.ReadInt(reader);
		lcbPlcfGlsy = BinaryHelper.ReadInt(reader);
		fcPlcfHdd = BinaryHelper.ReadInt(reader);
		lcbPlcfHdd = BinaryHelper.ReadInt(reader);
		fcPlcfBteChpx = BinaryHelper.ReadInt(reader);
		lcbPlcfBteChpx = BinaryHelper.ReadInt(reader);
		fcPlcfBtePapx = BinaryHelper.ReadInt(reader);
		lcbPlcfBtePapx = BinaryHelper.ReadInt(reader);
		fcPlcfSea = BinaryHelper.ReadInt(reader);
		lcbPlcfSea = BinaryHelper.ReadInt(reader);
		fcSttbfFfn = BinaryHelper.ReadInt(reader);
		lcbSttbfFfn = BinaryHelper.ReadInt(reader);
		fcPlcfFldMom = BinaryHelper.ReadInt(reader);
		lcbPlcfFldMom = BinaryHelper.ReadInt(reader);
		fcPlcfFldHdr = BinaryHelper.ReadInt(reader);
		lcbPlcfFldHdr = BinaryHelper.ReadInt(reader);
		fcPlcfFldFtn = BinaryHelper.ReadInt(reader);
		lcbPlcfFldFtn = BinaryHelper.ReadInt(reader);
		fcPlcfFldAtn = BinaryHelper.ReadInt(reader);
		lcbPlcfFldAtn = BinaryHelper.ReadInt(reader);
		fcPlcfFldMcr = BinaryHelper.ReadInt(reader);
		lcbPlcfFldMcr = BinaryHelper.ReadInt(reader);
		fcSttbfBkmk = BinaryHelper.ReadInt(reader);
		lcbSttbfBkmk = BinaryHelper.ReadInt(reader);
		fcPlcfBkf = BinaryHelper.ReadInt(reader);
		lcbPlcfBkf = BinaryHelper.ReadInt(reader);
		fcPlcfBkl = BinaryHelper.ReadInt(reader);
		lcbPlcfBkl = BinaryHelper.ReadInt(reader);
		fcCmds = BinaryHelper.ReadInt(reader);
		lcbCmds = BinaryHelper.ReadInt(reader);
		fcUnused1 = BinaryHelper.ReadInt(reader);
		lcbUnused1 = BinaryHelper.ReadInt(reader);
		fcSttbfMcr = BinaryHelper.ReadInt(reader);
		lcbSttbfMcr = BinaryHelper.ReadInt(reader);
		fcPrDrvr = BinaryHelper.ReadInt(reader);
		lcbPrDrvr = BinaryHelper.ReadInt(reader);
		fcPrEnvPort = BinaryHelper.ReadInt(reader);
		lcbPrEnvPort = BinaryHelper.ReadInt(reader);
		fcPrEnvLand = BinaryHelper.ReadInt(reader);
		lcbPrEnvLand = BinaryHelper.ReadInt(reader);
		fcWss = BinaryHelper.ReadInt(reader);
		lcbWss = BinaryHelper.ReadInt(reader);
		fcDop = BinaryHelper.ReadInt(reader);
		lcbDop = BinaryHelper.ReadInt(reader);
		fcSttbfAssoc = BinaryHelper.ReadInt(reader);
		lcbSttbfAssoc = BinaryHelper.ReadInt(reader);
		fcClx = BinaryHelper.ReadInt(reader);
		lcbClx = BinaryHelper.ReadInt(reader);
		fcPlcfPgdFtn = BinaryHelper.ReadInt(reader);
		lcbPlcfPgdFtn = BinaryHelper.ReadInt(reader);
		fcAutosaveSource = BinaryHelper.ReadInt(reader);
		lcbAutosaveSource = BinaryHelper.ReadInt(reader);
		fcGrpXstAtnOwners = BinaryHelper.ReadInt(reader);
		lcbGrpXstAtnOwners = BinaryHelper.ReadInt(reader);
		fcSttbfAtnBkmk = BinaryHelper.ReadInt(reader);
		lcbSttbfAtnBkmk = BinaryHelper.ReadInt(reader);
		fcUnused2 = BinaryHelper.ReadInt(reader);
		lcbUnused2 = BinaryHelper.ReadInt(reader);
		fcUnused3 = BinaryHelper.ReadInt(reader);
		lcbUnused3 = BinaryHelper.ReadInt(reader);
		fcPlcSpaMom = BinaryHelper.ReadInt(reader);
		lcbPlcSpaMom = BinaryHelper.ReadInt(reader);
		fcPlcSpaHdr = BinaryHelper.ReadInt(reader);
		lcbPlcSpaHdr = BinaryHelper.ReadInt(reader);
		fcPlcfAtnBkf = BinaryHelper.ReadInt(reader);
		lcbPlcfAtnBkf = BinaryHelper.ReadInt(reader);
		fcPlcfAtnBkl = BinaryHelper.ReadInt(reader);
		lcbPlcfAtnBkl = BinaryHelper.ReadInt(reader);
		fcPms = BinaryHelper.ReadInt(reader);
		lcbPms = BinaryHelper.ReadInt(reader);
		fcFormFldSttbs = BinaryHelper.ReadInt(reader);
		lcbFormFldSttbs = BinaryHelper.ReadInt(reader);
		fcPlcfendRef = BinaryHelper.ReadInt(reader);
		lcbPlcfendRef = BinaryHelper.ReadInt(reader);
		fcPlcfendTxt = BinaryHelper.ReadInt(reader);
		lcbPlcfendTxt = BinaryHelper.ReadInt(reader);
		fcPlcfFldEdn = BinaryHelper.ReadInt(reader);
		lcbPlcfFldEdn = BinaryHelper.ReadInt(reader);
		fcUnused4 = BinaryHelper.ReadInt(reader);
		lcbUnused4 = BinaryHelper.ReadInt(reader);
		fcDggInfo = BinaryHelper.ReadInt(reader);
		lcbDggInfo = BinaryHelper.ReadInt(reader);
		fcSttbfRMark = BinaryHelper.ReadInt(reader);
		lcbSttbfRMark = BinaryHelper.ReadInt(reader);
		fcSttbCaption = BinaryHelper.ReadInt(reader);
		lcbSttbCaption = BinaryHelper.ReadInt(reader);
		fcSttbAutoCaption = BinaryHelper.ReadInt(reader);
		lcbSttbAutoCaption = BinaryHelper.ReadInt(reader);
		fcPlcfWkb = BinaryHelper.ReadInt(reader);
		lcbPlcfWkb = BinaryHelper.ReadInt(reader);
		fcPlcfSpl = BinaryHelper.ReadInt(reader);
		lcbPlcfSpl = BinaryHelper.ReadInt(reader);
		fcPlcftxbxTxt = BinaryHelper.ReadInt(reader);
		lcbPlcftxbxTxt = BinaryHelper.ReadInt(reader);
		fcPlcfFldTxbx = BinaryHelper.ReadInt(reader);
		lcbPlcfFldTxbx = BinaryHelper.ReadInt(reader);
		fcPlcfHdrtxbxTxt = BinaryHelper.ReadInt(reader);
		lcbPlcfHdrtxbxTxt = BinaryHelper.ReadInt(reader);
		fcPlcffldHdrTxbx = BinaryHelper.ReadInt(reader);
		lcbPlcffldHdrTxbx = BinaryHelper.ReadInt(reader);
		fcStwUser = BinaryHelper.ReadInt(reader);
		lcbStwUser = BinaryHelper.ReadInt(reader);
		fcSttbTtmbd = BinaryHelper.ReadInt(reader);
		lcbSttbTtmbd = BinaryHelper.ReadInt(reader);
		fcCookieData = BinaryHelper.ReadInt(reader);
		lcbCookieData = BinaryHelper.ReadInt(reader);
		fcPgdMotherOldOld = BinaryHelper.ReadInt(reader);
		lcbPgdMotherOldOld = BinaryHelper.ReadInt(reader);
		fcBkdMotherOldOld = BinaryHelper.ReadInt(reader);
		lcbBkdMotherOldOld = BinaryHelper.ReadInt(reader);
		fcPgdFtnOldOld = BinaryHelper.ReadInt(reader);
		lcbPgdFtnOldOld = BinaryHelper.ReadInt(reader);
		fcBkdFtnOldOld = BinaryHelper.ReadInt(reader);
		lcbBkdFtnOldOld = BinaryHelper.ReadInt(reader);
		fcPgdEdnOldOld = BinaryHelper.ReadInt(reader);
		lcbPgdEdnOldOld = BinaryHelper.ReadInt(reader);
		fcBkdEdnOldOld = BinaryHelper.ReadInt(reader);
		lcbBkdEdnOldOld = BinaryHelper.ReadInt(reader);
		fcSttbfIntlFld = BinaryHelper.ReadInt(reader);
		lcbSttbfIntlFld = BinaryHelper.ReadInt(reader);
		fcRouteSlip = BinaryHelper.ReadInt(reader);
		lcbRouteSlip = BinaryHelper.ReadInt(reader);
		fcSttbSavedBy = BinaryHelper.ReadInt(reader);
		lcbSttbSavedBy = BinaryHelper.ReadInt(reader);
		fcSttbFnm = BinaryHelper.ReadInt(reader);
		lcbSttbFnm = BinaryHelper.ReadInt(reader);
		fcPlfLst = BinaryHelper.ReadInt(reader);
		lcbPlfLst = BinaryHelper.ReadInt(reader);
		fcPlfLfo = BinaryHelper.ReadInt(reader);
		lcbPlfLfo = BinaryHelper.ReadInt(reader);
		fcPlcfTxbxBkd = BinaryHelper.ReadInt(reader);
		lcbPlcfTxbxBkd = BinaryHelper.ReadInt(reader);
		fcPlcfTxbxHdrBkd = BinaryHelper.ReadInt(reader);
		lcbPlcfTxbxHdrBkd = BinaryHelper.ReadInt(reader);
		fcDocUndoWord9 = BinaryHelper.ReadInt(reader);
		lcbDocUndoWord9 = BinaryHelper.ReadInt(reader);
		fcRgbUse = BinaryHelper.ReadInt(reader);
		lcbRgbUse = BinaryHelper.ReadInt(reader);
		fcUsp = BinaryHelper.ReadInt(reader);
		lcbUsp = BinaryHelper.ReadInt(reader);
		fcUskf = BinaryHelper.ReadInt(reader);
		lcbUskf = BinaryHelper.ReadInt(reader);
		fcPlcupcRgbUse = BinaryHelper.ReadInt(reader);
		lcbPlcupcRgbUse = BinaryHelper.ReadInt(reader);
		fcPlcupcUsp = BinaryHelper.ReadInt(reader);
		lcbPlcupcUsp = BinaryHelper.ReadInt(reader);
		fcSttbGlsyStyle = BinaryHelper.ReadInt(reader);
		lcbSttbGlsyStyle = BinaryHelper.ReadInt(reader);
		fcPlgosl = BinaryHelper.ReadInt(reader);
		lcbPlgosl = BinaryHelper.ReadInt(reader);
		fcPlcocx = BinaryHelper.ReadInt(reader);
		lcbPlcocx = BinaryHelper.ReadInt(reader);
		fcPlcfBteLvc = BinaryHelper.ReadInt(reader);
		lcbPlcfBteLvc = BinaryHelper.ReadInt(reader);
		// dwLowDateTime and dwHighDateTime fill the slot of one pair, low half first. They are not
		// offsets, and Tick does not shift them.
		dwLowDateTime = BinaryHelper.ReadInt(reader);
		dwHighDateTime = BinaryHelper.ReadInt(reader);
		fcPlcfLvcPre10 = BinaryHelper.ReadInt(reader);
		lcbPlcfLvcPre10 = BinaryHelper.ReadInt(reader);
		fcPlcfAsumy = BinaryHelper.ReadInt(reader);
		lcbPlcfAsumy = BinaryHelper.ReadInt(reader);
		fcPlcfGram = BinaryHelper.ReadInt(reader);
		lcbPlcfGram = BinaryHelper.ReadInt(reader);
		fcSttbListNames = BinaryHelper.ReadInt(reader);
		lcbSttbListNames = BinaryHelper.ReadInt(reader);
		fcSttbfUssr = BinaryHelper.ReadInt(reader);
		lcbSttbfUssr = BinaryHelper.ReadInt(reader);
	}

	/// <summary>
	/// Writes the pair block in exactly the LoadFcLcb97 order, including the two date halves in
	/// place of a pair. A field added to one of the two methods and not the other would misalign
	/// everything written or read after it.
	/// </summary>
	private void SaveFcLcb97(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, fcStshfOrig);
		BinaryHelper.Write(writer, lcbStshfOrig);
		BinaryHelper.Write(writer, fcStshf);
		BinaryHelper.Write(writer, lcbStshf);
		BinaryHelper.Write(writer, fcPlcffndRef);
		BinaryHelper.Write(writer, lcbPlcffndRef);
		BinaryHelper.Write(writer, fcPlcffndTxt);
		BinaryHelper.Write(writer, lcbPlcffndTxt);
		BinaryHelper.Write(writer, fcPlcfandRef);
		BinaryHelper.Write(writer, lcbPlcfandRef);
		BinaryHelper.Write(writer, fcPlcfandTxt);
		BinaryHelper.Write(writer, lcbPlcfandTxt);
		BinaryHelper.Write(writer, fcPlcfSed);
		BinaryHelper.Write(writer, lcbPlcfSed);
		BinaryHelper.Write(writer, fcPlcPad);
		BinaryHelper.Write(writer, lcbPlcPad);
		BinaryHelper.Write(writer, fcPlcfPhe);
		BinaryHelper.Write(writer, lcbPlcfPhe);
		BinaryHelper.Write(writer, fcSttbfGlsy);
		BinaryHelper.Write(writer, lcbSttbfGlsy);
		BinaryHelper.Write(writer, fcPlcfGlsy);
		BinaryHelper.Write(writer, lcbPlcfGlsy);
		BinaryHelper.Write(writer, fcPlcfHdd);
		BinaryHelper.Write(writer, lcbPlcfHdd);
		BinaryHelper.Write(writer, fcPlcfBteChpx);
		BinaryHelper.Write(writer, lcbPlcfBteChpx);
		BinaryHelper.Write(writer, fcPlcfBtePapx);
		BinaryHelper.Write(writer, lcbPlcfBtePapx);
		BinaryHelper.Write(writer, fcPlcfSea);
		BinaryHelper.Write(writer, lcbPlcfSea);
		BinaryHelper.Write(writer, fcSttbfFfn);
		BinaryHelper.Write(writer, lcbSttbfFfn);
		BinaryHelper.Write(writer, fcPlcfFldMom);
		BinaryHelper.Write(writer, lcbPlcfFldMom);
		BinaryHelper.Write(writer, fcPlcfFldHdr);
		BinaryHelper.Write(writer, lcbPlcfFldHdr);
		BinaryHelper.Write(writer, fcPlcfFldFtn);
		BinaryHelper.Write(writer, lcbPlcfFldFtn);
		BinaryHelper.Write(writer, fcPlcfFldAtn);
		BinaryHelper.Write(writer, lcbPlcfFldAtn);
		BinaryHelper.Write(writer, fcPlcfFldMcr);
		BinaryHelper.Write(writer, lcbPlcfFldMcr);
		BinaryHelper.Write(writer, fcSttbfBkmk);
		BinaryHelper.Write(writer, lcbSttbfBkmk);
		BinaryHelper.Write(writer, fcPlcfBkf);
		BinaryHelper.Write(writer, lcbPlcfBkf);
		BinaryHelper.Write(writer, fcPlcfBkl);
		BinaryHelper.Write(writer, lcbPlcfBkl);
		BinaryHelper.Write(writer, fcCmds);
		BinaryHelper.Write(writer, lcbCmds);
		BinaryHelper.Write(writer, fcUnused1);
		BinaryHelper.Write(writer, lcbUnused1);
		BinaryHelper.Write(writer, fcSttbfMcr);
		BinaryHelper.Write(writer, lcbSttbfMcr);
		BinaryHelper.Write(writer, fcPrDrvr);
		BinaryHelper.Write(writer, lcbPrDrvr);
		BinaryHelper.Write(writer, fcPrEnvPort);
		BinaryHelper.Write(writer, lcbPrEnvPort);
		BinaryHelper.Write(writer, fcPrEnvLand);
		BinaryHelper.Write(writer, lcbPrEnvLand);
		BinaryHelper.Write(writer, fcWss);
		BinaryHelper.Write(writer, lcbWss);
		BinaryHelper.Write(writer, fcDop);
		BinaryHelper.Write(writer, lcbDop);
		BinaryHelper.Write(writer, fcSttbfAssoc);
		BinaryHelper.Write(writer, lcbSttbfAssoc);
		BinaryHelper.Write(writer, fcClx);
		BinaryHelper.Write(writer, lcbClx);
		BinaryHelper.Write(writer, fcPlcfPgdFtn);
		BinaryHelper.Write(writer, lcbPlcfPgdFtn);
		BinaryHelper.Write(writer, fcAutosaveSource);
		BinaryHelper.Write(writer, lcbAutosaveSource);
		BinaryHelper.Write(writer, fcGrpXstAtnOwners);
		BinaryHelper.Write(writer, lcbGrpXstAtnOwners);
		BinaryHelper.Write(writer, fcSttbfAtnBkmk);
		BinaryHelper.Write(writer, lcbSttbfAtnBkmk);
		BinaryHelper.Write(writer, fcUnused2);
		BinaryHelper.Write(writer, lcbUnused2);
		BinaryHelper.Write(writer, fcUnused3);
		BinaryHelper.Write(writer, lcbUnused3);
		BinaryHelper.Write(writer, fcPlcSpaMom);
		BinaryHelper.Write(writer, lcbPlcSpaMom);
		BinaryHelper.Write(writer, fcPlcSpaHdr);
		BinaryHelper.Write(writer, lcbPlcSpaHdr);
		BinaryHelper.Write(writer, fcPlcfAtnBkf);
		BinaryHelper.Write(writer, lcbPlcfAtnBkf);
		BinaryHelper.Write(writer, fcPlcfAtnBkl);
		BinaryHelper.Write(writer, lcbPlcfAtnBkl);
		BinaryHelper.Write(writer, fcPms);
		BinaryHelper.Write(writer, lcbPms);
		BinaryHelper.Write(writer, fcFormFldSttbs);
		BinaryHelper.Write(writer, lcbFormFldSttbs);
		BinaryHelper.Write(writer, fcPlcfendRef);
		BinaryHelper.Write(writer, lcbPlcfendRef);
		BinaryHelper.Write(writer, fcPlcfendTxt);
		BinaryHelper.Write(writer, lcbPlcfendTxt);
		BinaryHelper.Write(writer, fcPlcfFldEdn);
		BinaryHelper.Write(writer, lcbPlcfFldEdn);
		BinaryHelper.Write(writer, fcUnused4);
		BinaryHelper.Write(writer, lcbUnused4);
		BinaryHelper.Write(writer, fcDggInfo);
		BinaryHelper.Write(writer, lcbDggInfo);
		BinaryHelper.Write(writer, fcSttbfRMark);
		BinaryHelper.Write(writer, lcbSttbfRMark);
		BinaryHelper.Write(writer, fcSttbCaption);
		BinaryHelper.Write(writer, lcbSttbCaption);
		BinaryHelper.Write(writer, fcSttbAutoCaption);
		BinaryHelper.Write(writer, lcbSttbAutoCaption);
		BinaryHelper.Write(writer, fcPlcfWkb);
		BinaryHelper.Write(writer, lcbPlcfWkb);
		BinaryHelper.Write(writer, fcPlcfSpl);
		BinaryHelper.Write(writer, lcbPlcfSpl);
		BinaryHelper.Write(writer, fcPlcftxbxTxt);
		BinaryHelper.Write(writer, lcbPlcftxbxTxt);
		BinaryHelper.Write(writer, fcPlcfFldTxbx);
		BinaryHelper.Write(writer, lcbPlcfFldTxbx);
		BinaryHelper.Write(writer, fcPlcfHdrtxbxTxt);
		BinaryHelper.Write(writer, lcbPlcfHdrtxbxTxt);
		BinaryHelper.Write(writer, fcPlcffldHdrTxbx);
		BinaryHelper.Write(writer, lcbPlcffldHdrTxbx);
		BinaryHelper.Write(writer, fcStwUser);
		BinaryHelper.Write(writer, lcbStwUser);
		BinaryHelper.Write(writer, fcSttbTtmbd);
		BinaryHelper.Write(writer, lcbSttbTtmbd);
		BinaryHelper.Write(writer, fcCookieData);
		BinaryHelper.Write(writer, lcbCookieData);
		BinaryHelper.Write(writer, fcPgdMotherOldOld);
		BinaryHelper.Write(writer, lcbPgdMotherOldOld);
		BinaryHelper.Write(writer, fcBkdMotherOldOld);
		BinaryHelper.Write(writer, lcbBkdMotherOldOld);
		BinaryHelper.Write(writer, fcPgdFtnOldOld);
		BinaryHelper.Write(writer, lcbPgdFtnOldOld);
		BinaryHelper.Write(writer, fcBkdFtnOldOld);
		BinaryHelper.Write(writer, lcbBkdFtnOldOld);
		BinaryHelper.Write(writer, fcPgdEdnOldOld);
		BinaryHelper.Write(writer, lcbPgdEdnOldOld);
		BinaryHelper.Write(writer, fcBkdEdnOldOld);
		BinaryHelper.Write(writer, lcbBkdEdnOldOld);
		BinaryHelper.Write(writer, fcSttbfIntlFld);
		BinaryHelper.Write(writer, lcbSttbfIntlFld);
		BinaryHelper.Write(writer, fcRouteSlip);
		BinaryHelper.Write(writer, lcbRouteSlip);
		BinaryHelper.Write(writer, fcSttbSavedBy);
		BinaryHelper.Write(writer, lcbSttbSavedBy);
		BinaryHelper.Write(writer, fcSttbFnm);
		BinaryHelper.Write(writer, lcbSttbFnm);
		BinaryHelper.Write(writer, fcPlfLst);
		BinaryHelper.Write(writer, lcbPlfLst);
		BinaryHelper.Write(writer, fcPlfLfo);
		BinaryHelper.Write(writer, lcbPlfLfo);
		BinaryHelper.Write(writer, fcPlcfTxbxBkd);
		BinaryHelper.Write(writer, lcbPlcfTxbxBkd);
		BinaryHelper.Write(writer, fcPlcfTxbxHdrBkd);
		BinaryHelper.Write(writer, lcbPlcfTxbxHdrBkd);
		BinaryHelper.Write(writer, fcDocUndoWord9);
		BinaryHelper.Write(writer, lcbDocUndoWord9);
		BinaryHelper.Write(writer, fcRgbUse);
		BinaryHelper.Write(writer, lcbRgbUse);
		BinaryHelper.Write(writer, fcUsp);
		BinaryHelper.Write(writer, lcbUsp);
		BinaryHelper.Write(writer, fcUskf);
		BinaryHelper.Write(writer, lcbUskf);
		BinaryHelper.Write(writer, fcPlcupcRgbUse);
		BinaryHelper.Write(writer, lcbPlcupcRgbUse);
		BinaryHelper.Write(writer, fcPlcupcUsp);
		BinaryHelper.Write(writer, lcbPlcupcUsp);
		BinaryHelper.Write(writer, fcSttbGlsyStyle);
		BinaryHelper.Write(writer, lcbSttbGlsyStyle);
		BinaryHelper.Write(writer, fcPlgosl);
		BinaryHelper.Write(writer, lcbPlgosl);
		BinaryHelper.Write(writer, fcPlcocx);
		BinaryHelper.Write(writer, lcbPlcocx);
		BinaryHelper.Write(writer, fcPlcfBteLvc);
		BinaryHelper.Write(writer, lcbPlcfBteLvc);
		// Low half goes before high half, as LoadFcLcb97 read them.
		BinaryHelper.Write(writer, dwLowDateTime);
		BinaryHelper.Write(writer, dwHighDateTime);
		BinaryHelper.Write(writer, fcPlcfLvcPre10);
		BinaryHelper.Write(writer, lcbPlcfLvcPre10);
		BinaryHelper.Write(writer, fcPlcfAsumy);
		BinaryHelper.Write(writer, lcbPlcfAsumy);
		BinaryHelper.Write(writer, fcPlcfGram);
		BinaryHelper.Write(writer, lcbPlcfGram);
		BinaryHelper.Write(writer, fcSttbListNames);
		BinaryHelper.Write(writer, lcbSttbListNames);
		BinaryHelper.Write(writer, fcSttbfUssr);
		BinaryHelper.Write(writer, lcbSttbfUssr);
	}

	/// <summary>
	/// Reads the pair block that Load reads only when nFib is at least 217. It comes right after
	/// the first pair block in the stream, and Load always reads that block first.
	/// </summary>
	private void LoadFcLcb2000(BinaryReader reader)
	{
		fcPlcfTch = BinaryHelper.ReadInt(reader);
		lcbPlcfTch = BinaryHelper.ReadInt(reader);
		fcRmdThreading = BinaryHelper.ReadInt(reader);
		lcbRmdThreading = BinaryHelper.ReadInt(reader);
		fcMid = BinaryHelper.ReadInt(reader);
		lcbMid = BinaryHelper.ReadInt(reader);
		fcSttbRgtplc = BinaryHelper.ReadInt(reader);
		lcbSttbRgtplc = BinaryHelper.ReadInt(reader);
		fcMsoEnvelope = BinaryHelper.ReadInt(reader);
		lcbMsoEnvelope = BinaryHelper.ReadInt(reader);
		fcPlcfLad = BinaryHelper.ReadInt(reader);
		lcbPlcfLad = BinaryHelper.ReadInt(reader);
		fcRgDofr = BinaryHelper.ReadInt(reader);
		lcbRgDofr = BinaryHelper.ReadInt(reader);
		fcPlcosl = BinaryHelper.ReadInt(reader);
		lcbPlcosl = BinaryHelper.ReadInt(reader);
		fcPlcfCookieOld = BinaryHelper.ReadInt(reader);
		lcbPlcfCookieOld = BinaryHelper.ReadInt(reader);
		fcPgdMotherOld = BinaryHelper.ReadInt(reader);
		lcbPgdMotherOld = BinaryHelper.ReadInt(reader);
		fcBkdMotherOld = BinaryHelper.ReadInt(reader);
		lcbBkdMotherOld = BinaryHelper.ReadInt(reader);
		fcPgdFtnOld = BinaryHelper.ReadInt(reader);
		lcbPgdFtnOld = BinaryHelper.ReadInt(reader);
		fcBkdFtnOld = BinaryHelper.ReadInt(reader);
		lcbBkdFtnOld = BinaryHelper.ReadInt(reader);
		fcPgdEdnOld = BinaryHelper.ReadInt(reader);
		lcbPgdEdnOld = BinaryHelper.ReadInt(reader);
		fcBkdEdnOld = BinaryHelper.ReadInt(reader);
		lcbBkdEdnOld = BinaryHelper.ReadInt(reader);
	}

	/// <summary>
	/// Mirror of LoadFcLcb2000, called by Save under the same nFib &gt;= 217 condition. That keeps
	/// the written length equal to what a later Load of the same nFib consumes.
	/// </summary>
	private void SaveFcLcb2000(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, fcPlcfTch);
		BinaryHelper.Write(writer, lcbPlcfTch);
		BinaryHelper.Write(writer, fcRmdThreading);
		BinaryHelper.Write(writer, lcbRmdThreading);
		BinaryHelper.Write(writer, fcMid);
		BinaryHelper.Write(writer, lcbMid);
		BinaryHelper.Write(writer, fcSttbRgtplc);
		BinaryHelper.Write(writer, lcbSttbRgtplc);
		BinaryHelper.Write(writer, fcMsoEnvelope);
		BinaryHelper.Write(writer, lcbMsoEnvelope);
		BinaryHelper.Write(writer, fcPlcfLad);
		BinaryHelper.Write(writer, lcbPlcfLad);
		BinaryHelper.Write(writer, fcRgDofr);
		BinaryHelper.Write(writer, lcbRgDofr);
		BinaryHelper.Write(writer, fcPlcosl);
		BinaryHelper.Write(writer, lcbPlcosl);
		BinaryHelper.Write(writer, fcPlcfCookieOld);
		BinaryHelper.Write(writer, lcbPlcfCookieOld);
		BinaryHelper.Write(writer, fcPgdMotherOld);
		BinaryHelper.Write(writer, lcbPgdMotherOld);
		BinaryHelper.Write(writer, fcBkdMotherOld);
		BinaryHelper.Write(writer, lcbBkdMotherOld);
		BinaryHelper.Write(writer, fcPgdFtnOld);
		BinaryHelper.Write(writer, lcbPgdFtnOld);
		BinaryHelper.Write(writer, fcBkdFtnOld);
		BinaryHelper.Write(writer, lcbBkdFtnOld);
		BinaryHelper.Write(writer, fcPgdEdnOld);
		BinaryHelper.Write(writer, lcbPgdEdnOld);
		BinaryHelper.Write(writer, fcBkdEdnOld);
		BinaryHelper.Write(writer, lcbBkdEdnOld);
	}

	/// <summary>
	/// Pair block read only when nFib is at least 257. Because the thresholds ascend, the 2000
	/// block has already been read by the time this runs.
	/// </summary>
	private void LoadFcLcb2002(BinaryReader reader)
	{
		fcUnused5 = BinaryHelper.ReadInt(reader);
		lcbUnused5 = BinaryHelper.ReadInt(reader);
		fcPlcfPgp = BinaryHelper.ReadInt(reader);
		lcbPlcfPgp = BinaryHelper.ReadInt(reader);
		fcPlcfuim = BinaryHelper.ReadInt(reader);
		lcbPlcfuim = BinaryHelper.ReadInt(reader);
		fcPlfguidUim = BinaryHelper.ReadInt(reader);
		lcbPlfguidUim = BinaryHelper.ReadInt(reader);
		fcAtrdExtra = BinaryHelper.ReadInt(reader);
		lcbAtrdExtra = BinaryHelper.ReadInt(reader);
		fcPlrsid = BinaryHelper.ReadInt(reader);
		lcbPlrsid = BinaryHelper.ReadInt(reader);
		fcSttbfBkmkFactoid = BinaryHelper.ReadInt(reader);
		lcbSttbfBkmkFactoid = BinaryHelper.ReadInt(reader);
		fcPlcfBkfFactoid = BinaryHelper.ReadInt(reader);
		lcbPlcfBkfFactoid = BinaryHelper.ReadInt(reader);
		fcPlcfcookie = BinaryHelper.ReadInt(reader);
		lcbPlcfcookie = BinaryHelper.ReadInt(reader);
		fcPlcfBklFactoid = BinaryHelper.ReadInt(reader);
		lcbPlcfBklFactoid = BinaryHelper.ReadInt(reader);
		fcFactoidData = BinaryHelper.ReadInt(reader);
		lcbFactoidData = BinaryHelper.ReadInt(reader);
		fcDocUndo = BinaryHelper.ReadInt(reader);
		lcbDocUndo = BinaryHelper.ReadInt(reader);
		fcSttbfBkmkFcc = BinaryHelper.ReadInt(reader);
		lcbSttbfBkmkFcc = BinaryHelper.ReadInt(reader);
		fcPlcfBkfFcc = BinaryHelper.ReadInt(reader);
		lcbPlcfBkfFcc = BinaryHelper.ReadInt(reader);
		fcPlcfBklFcc = BinaryHelper.ReadInt(reader);
		lcbPlcfBklFcc = BinaryHelper.ReadInt(reader);
		fcSttbfbkmkBPRepairs = BinaryHelper.ReadInt(reader);
		lcbSttbfbkmkBPRepairs = BinaryHelper.ReadInt(reader);
		fcPlcfbkfBPRepairs = BinaryHelper.ReadInt(reader);
		lcbPlcfbkfBPRepairs = BinaryHelper.ReadInt(reader);
		fcPlcfbklBPRepairs = BinaryHelper.ReadInt(reader);
		lcbPlcfbklBPRepairs = BinaryHelper.ReadInt(reader);
		fcPmsNew = BinaryHelper.ReadInt(reader);
		lcbPmsNew = BinaryHelper.ReadInt(reader);
		fcODSO = BinaryHelper.ReadInt(reader);
		lcbODSO = BinaryHelper.ReadInt(reader);
		fcPlcfpmiOldXP = BinaryHelper.ReadInt(reader);
		lcbPlcfpmiOldXP = BinaryHelper.ReadInt(reader);
		fcPlcfpmiNewXP = BinaryHelper.ReadInt(reader);
		lcbPlcfpmiNewXP = BinaryHelper.ReadInt(reader);
		fcPlcfpmiMixedXP = BinaryHelper.ReadInt(reader);
		lcbPlcfpmiMixedXP = BinaryHelper.ReadInt(reader);
		fcUnused6 = BinaryHelper.ReadInt(reader);
		lcbUnused6 = BinaryHelper.ReadInt(reader);
		fcPlcffactoid = BinaryHelper.ReadInt(reader);
		lcbPlcffactoid = BinaryHelper.ReadInt(reader);
		fcPlcflvcOldXP = BinaryHelper.ReadInt(reader);
		lcbPlcflvcOldXP = BinaryHelper.ReadInt(reader);
		fcPlcflvcNewXP = BinaryHelper.ReadInt(reader);
		lcbPlcflvcNewXP = BinaryHelper.ReadInt(reader);
		fcPlcflvcMixedXP = BinaryHelper.ReadInt(reader);
		lcbPlcflvcMixedXP = BinaryHelper.ReadInt(reader);
	}

	/// <summary>
	/// Mirror of LoadFcLcb2002, with the same field order and the same threshold in Save.
	/// </summary>
	private void SaveFcLcb2002(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, fcUnused5);
		BinaryHelper.Write(writer, lcbUnused5);
		BinaryHelper.Write(writer, fcPlcfPgp);
		BinaryHelper.Write(writer, lcbPlcfPgp);
		BinaryHelper.Write(writer, fcPlcfuim);
		BinaryHelper.Write(writer, lcbPlcfuim);
		BinaryHelper.Write(writer, fcPlfguidUim);
		BinaryHelper.Write(writer, lcbPlfguidUim);
		BinaryHelper.Write(writer, fcAtrdExtra);
		BinaryHelper.Write(writer, lcbAtrdExtra);
		BinaryHelper.Write(writer, fcPlrsid);
		BinaryHelper.Write(writer, lcbPlrsid);
		BinaryHelper.Write(writer, fcSttbfBkmkFactoid);
		BinaryHelper.Write(writer, lcbSttbfBkmkFactoid);
		BinaryHelper.Write(writer, fcPlcfBkfFactoid);
		BinaryHelper.Write(writer, lcbPlcfBkfFactoid);
		BinaryHelper.Write(writer, fcPlcfcookie);
		BinaryHelper.Write(writer, lcbPlcfcookie);
		BinaryHelper.Write(writer, fcPlcfBklFactoid);
		BinaryHelper.Write(writer, lcbPlcfBklFactoid);
		BinaryHelper.Write(writer, fcFactoidData);
		BinaryHelper.Write(writer, lcbFactoidData);
		BinaryHelper.Write(writer, fcDocUndo);
		BinaryHelper.Write(writer, lcbDocUndo);
		BinaryHelper.Write(writer, fcSttbfBkmkFcc);
		BinaryHelper.Write(writer, lcbSttbfBkmkFcc);
		BinaryHelper.Write(writer, fcPlcfBkfFcc);
		BinaryHelper.Write(writer, lcbPlcfBkfFcc);
		BinaryHelper.Write(writer, fcPlcfBklFcc);
		BinaryHelper.Write(writer, lcbPlcfBklFcc);
		BinaryHelper.Write(writer, fcSttbfbkmkBPRepairs);
		BinaryHelper.Write(writer, lcbSttbfbkmkBPRepairs);
		BinaryHelper.Write(writer, fcPlcfbkfBPRepairs);
		BinaryHelper.Write(writer, lcbPlcfbkfBPRepairs);
		BinaryHelper.Write(writer, fcPlcfbklBPRepairs);
		BinaryHelper.Write(writer, lcbPlcfbklBPRepairs);
		BinaryHelper.Write(writer, fcPmsNew);
		BinaryHelper.Write(writer, lcbPmsNew);
		BinaryHelper.Write(writer, fcODSO);
		BinaryHelper.Write(writer, lcbODSO);
		BinaryHelper.Write(writer, fcPlcfpmiOldXP);
		BinaryHelper.Write(writer, lcbPlcfpmiOldXP);
		BinaryHelper.Write(writer, fcPlcfpmiNewXP);
		BinaryHelper.Write(writer, lcbPlcfpmiNewXP);
		BinaryHelper.Write(writer, fcPlcfpmiMixedXP);
		BinaryHelper.Write(writer, lcbPlcfpmiMixedXP);
		BinaryHelper.Write(writer, fcUnused6);
		BinaryHelper.Write(writer, lcbUnused6);
		BinaryHelper.Write(writer, fcPlcffactoid);
		BinaryHelper.Write(writer, lcbPlcffactoid);
		BinaryHelper.Write(writer, fcPlcflvcOldXP);
		BinaryHelper.Write(writer, lcbPlcflvcOldXP);
		BinaryHelper.Write(writer, fcPlcflvcNewXP);
		BinaryHelper.Write(writer, lcbPlcflvcNewXP);
		BinaryHelper.Write(writer, fcPlcflvcMixedXP);
		BinaryHelper.Write(writer, lcbPlcflvcMixedXP);
	}

	/// <summary>
	/// Pair block read only when nFib is at least 268, after the 2000 and 2002 blocks.
	/// </summary>
	private void LoadFcLcb2003(BinaryReader reader)
	{
		fcHplxsdr = BinaryHelper.ReadInt(reader);
		lcbHplxsdr = BinaryHelper.ReadInt(reader);
		fcSttbfBkmkSdt = BinaryHelper.ReadInt(reader);
		lcbSttbfBkmkSdt = BinaryHelper.ReadInt(reader);
		fcPlcfBkfSdt = BinaryHelper.ReadInt(reader);
		lcbPlcfBkfSdt = BinaryHelper.ReadInt(reader);
		fcPlcfBklSdt = BinaryHelper.ReadInt(reader);
		lcbPlcfBklSdt = BinaryHelper.ReadInt(reader);
		fcCustomXForm = BinaryHelper.ReadInt(reader);
		lcbCustomXForm = BinaryHelper.ReadInt(reader);
		fcSttbfBkmkProt = BinaryHelper.ReadInt(reader);
		lcbSttbfBkmkProt = BinaryHelper.ReadInt(reader);
		fcPlcfBkfProt = BinaryHelper.ReadInt(reader);
		lcbPlcfBkfProt = BinaryHelper.ReadInt(reader);
		fcPlcfBklProt = BinaryHelper.ReadInt(reader);
		lcbPlcfBklProt = BinaryHelper.ReadInt(reader);
		fcSttbProtUser = BinaryHelper.ReadInt(reader);
		lcbSttbProtUser = BinaryHelper.ReadInt(reader);
		fcUnused7 = BinaryHelper.ReadInt(reader);
		lcbUnused7 = BinaryHelper.ReadInt(reader);
		fcPlcfpmiOld = BinaryHelper.ReadInt(reader);
		lcbPlcfpmiOld = BinaryHelper.ReadInt(reader);
		fcPlcfpmiOldInline = BinaryHelper.ReadInt(reader);
		lcbPlcfpmiOldInline = BinaryHelper.ReadInt(reader);
		fcPlcfpmiNew = BinaryHelper.ReadInt(reader);
		lcbPlcfpmiNew = BinaryHelper.ReadInt(reader);
		fcPlcfpmiNewInline = BinaryHelper.ReadInt(reader);
		lcbPlcfpmiNewInline = BinaryHelper.ReadInt(reader);
		fcPlcflvcOld = BinaryHelper.ReadInt(reader);
		lcbPlcflvcOld = BinaryHelper.ReadInt(reader);
		fcPlcflvcOldInline = BinaryHelper.ReadInt(reader);
		lcbPlcflvcOldInline = BinaryHelper.ReadInt(reader);
		fcPlcflvcNew = BinaryHelper.ReadInt(reader);
		lcbPlcflvcNew = BinaryHelper.ReadInt(reader);
		fcPlcflvcNewInline = BinaryHelper.ReadInt(reader);
		lcbPlcflvcNewInline = BinaryHelper.ReadInt(reader);
		fcPgdMother = BinaryHelper.ReadInt(reader);
		lcbPgdMother = BinaryHelper.ReadInt(reader);
		fcBkdMother = BinaryHelper.ReadInt(reader);
		lcbBkdMother = BinaryHelper.ReadInt(reader);
		fcAfdMother = BinaryHelper.ReadInt(reader);
		lcbAfdMother = BinaryHelper.ReadInt(reader);
		fcPgdFtn = BinaryHelper.ReadInt(reader);
		lcbPgdFtn = BinaryHelper.ReadInt(reader);
		fcBkdFtn = BinaryHelper.ReadInt(reader);
		lcbBkdFtn = BinaryHelper.ReadInt(reader);
		fcAfdFtn = BinaryHelper.ReadInt(reader);
		lcbAfdFtn = BinaryHelper.ReadInt(reader);
		fcPgdEdn = BinaryHelper.ReadInt(reader);
		lcbPgdEdn = BinaryHelper.ReadInt(reader);
		fcBkdEdn = BinaryHelper.ReadInt(reader);
		lcbBkdEdn = BinaryHelper.ReadInt(reader);
		fcAfdEdn = BinaryHelper.ReadInt(reader);
		lcbAfdEdn = BinaryHelper.ReadInt(reader);
		fcAfd = BinaryHelper.ReadInt(reader);
		lcbAfd = BinaryHelper.ReadInt(reader);
	}

	/// <summary>
	/// Mirror of LoadFcLcb2003, and it must keep the same pair order.
	/// </summary>
	private void SaveFcLcb2003(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, fcHplxsdr);
		BinaryHelper.Write(writer, lcbHplxsdr);
		BinaryHelper.Write(writer, fcSttbfBkmkSdt);
		BinaryHelper.Write(writer, lcbSttbfBkmkSdt);
		BinaryHelper.Write(writer, fcPlcfBkfSdt);
		BinaryHelper.Write(writer, lcbPlcfBkfSdt);
		BinaryHelper.Write(writer, fcPlcfBklSdt);
		BinaryHelper.Write(writer, lcbPlcfBklSdt);
		BinaryHelper.Write(writer, fcCustomXForm);
		BinaryHelper.Write(writer, lcbCustomXForm);
		BinaryHelper.Write(writer, fcSttbfBkmkProt);
		BinaryHelper.Write(writer, lcbSttbfBkmkProt);
		BinaryHelper.Write(writer, fcPlcfBkfProt);
		BinaryHelper.Write(writer, lcbPlcfBkfProt);
		BinaryHelper.Write(writer, fcPlcfBklProt);
		BinaryHelper.Write(writer, lcbPlcfBklProt);
		BinaryHelper.Write(writer, fcSttbProtUser);
		BinaryHelper.Write(writer, lcbSttbProtUser);
		BinaryHelper.Write(writer, fcUnused7);
		BinaryHelper.Write(writer, lcbUnused7);
		BinaryHelper.Write(writer, fcPlcfpmiOld);
		BinaryHelper.Write(writer, lcbPlcfpmiOld);
		BinaryHelper.Write(writer, fcPlcfpmiOldInline);
		BinaryHelper.Write(writer, lcbPlcfpmiOldInline);
		BinaryHelper.Write(writer, fcPlcfpmiNew);
		BinaryHelper.Write(writer, lcbPlcfpmiNew);
		BinaryHelper.Write(writer, fcPlcfpmiNewInline);
		BinaryHelper.Write(writer, lcbPlcfpmiNewInline);
		BinaryHelper.Write(writer, fcPlcflvcOld);
		BinaryHelper.Write(writer, lcbPlcflvcOld);
		BinaryHelper.Write(writer, fcPlcflvcOldInline);
		BinaryHelper.Write(writer, lcbPlcflvcOldInline);
		BinaryHelper.Write(writer, fcPlcflvcNew);
		BinaryHelper.Write(writer, lcbPlcflvcNew);
		BinaryHelper.Write(writer, fcPlcflvcNewInline);
		BinaryHelper.Write(writer, lcbPlcflvcNewInline);
		BinaryHelper.Write(writer, fcPgdMother);
		BinaryHelper.Write(writer, lcbPgdMother);
		BinaryHelper.Write(writer, fcBkdMother);
		BinaryHelper.Write(writer, lcbBkdMother);
		BinaryHelper.Write(writer, fcAfdMother);
		BinaryHelper.Write(writer, lcbAfdMother);
		BinaryHelper.Write(writer, fcPgdFtn);
		BinaryHelper.Write(writer, lcbPgdFtn);
		BinaryHelper.Write(writer, fcBkdFtn);
		BinaryHelper.Write(writer, lcbBkdFtn);
		BinaryHelper.Write(writer, fcAfdFtn);
		BinaryHelper.Write(writer, lcbAfdFtn);
		BinaryHelper.Write(writer, fcPgdEdn);
		BinaryHelper.Write(writer, lcbPgdEdn);
		BinaryHelper.Write(writer, fcBkdEdn);
		BinaryHelper.Write(writer, lcbBkdEdn);
		BinaryHelper.Write(writer, fcAfdEdn);
		BinaryHelper.Write(writer, lcbAfdEdn);
		BinaryHelper.Write(writer, fcAfd);
		BinaryHelper.Write(writer, lcbAfd);
	}

	/// <summary>
	/// Keeps the block read when nFib is at least 274 as 152 raw bytes, without splitting it into
	/// fields. Its contents are carried through a round trip, but Tick never adjusts anything
	/// inside it.
	/// </summary>
	private void LoadFcLcb2007(BinaryReader reader)
	{
		rgFcLcb2007 = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes the raw block back as it was loaded. If nFib is at least 274 but rgFcLcb2007 was
	/// never assigned, this call throws, so Save depends on Load having run or on the array being
	/// filled another way.
	/// </summary>
	private void SaveFcLcb2007(BinaryWriter writer)
	{
		writer.Write(rgFcLcb2007);
	}

	/// <summary>
	/// Fills every field from reader in stream order. The three counts csw, cslw and cbRgFcLcb are
	/// stored for Save but do not steer how much is read. Block sizes come only from the Load
	/// methods and from nFib. A stream that ends early throws from the Int32 reads but not from
	/// ReadBytes.
	/// </summary>
	protected override void Load(BinaryReader reader)
	{
		LoadBase(reader);
		// csw sits between the base block and the short block, so it has to be read exactly here.
		csw = BinaryHelper.ReadShort(reader);
		LoadShorts(reader);
		cslw = BinaryHelper.ReadShort(reader);
		LoadLongs(reader);
		cbRgFcLcb = BinaryHelper.ReadShort(reader);
		// The first pair block is read whatever nFib is.
		LoadFcLcb97(reader);
		// The checks are independent ifs on ascending thresholds, so they add up. nFib 217 reads
		// one extra block, 257 reads two, 268 reads three, and 274 or above reads all four. For
		// example, nFib 268 reads the 2000, 2002 and 2003 blocks but skips the raw 152-byte block.
		// Below 217, reading stops after the first pair block, and any bytes after it are left
		// unread.
		if (nFib >= 217)
		{
			LoadFcLcb2000(reader);
		}
		if (nFib >= 257)
		{
			LoadFcLcb2002(reader);
		}
		if (nFib >= 268)
		{
			LoadFcLcb2003(reader);
		}
		if (nFib >= 274)
		{
			LoadFcLcb2007(reader);
		}
	}

	/// <summary>
	/// Writes the record in Load order with the same nFib thresholds, so the current nFib sets how
	/// many blocks are written. If nFib was changed after Load, blocks that were never read are
	/// written from whatever their fields hold. The stored counts are written back unchanged and
	/// are not recomputed.
	/// </summary>
	protected override void Save(BinaryWriter writer)
	{
		SaveBase(writer);
		BinaryHelper.Write(writer, csw);
		SaveShorts(writer);
		BinaryHelper.Write(writer, cslw);
		SaveLongs(writer);
		// cbRgFcLcb is written as stored. Nothing here derives it from the blocks that follow.
		BinaryHelper.Write(writer, cbRgFcLcb);
		SaveFcLcb97(writer);
		// These thresholds must stay identical to those in Load. A mismatch would make the written
		// record longer or shorter than what a later Load reads.
		if (nFib >= 217)
		{
			SaveFcLcb2000(writer);
		}
		if (nFib >= 257)
		{
			SaveFcLcb2002(writer);
		}
		if (nFib >= 268)
		{
			SaveFcLcb2003(writer);
		}
		if (nFib >= 274)
		{
			SaveFcLcb2007(writer);
		}
	}

	/// <summary>
	/// Adjusts stored offsets after a span of bytes moves: each fc field tested below that is
	/// strictly greater than position gets delta added. For example, with position 1000 and delta
	/// 64, fcClx 1200 becomes 1264, fcDop at exactly 1000 stays 1000, and fcWss 500 stays 500. A
	/// negative delta moves offsets down by the same rule. Lengths, fc fields not tested here, and
	/// the raw 152-byte block are left as they are.
	/// </summary>
	public void Tick(long position, long delta)
	{
		// The comparison is strict, so an offset equal to position counts as lying before the
		// change. An fc of 0 is never moved when position is zero or more.
		if (fcPlcfBtePapx > position)
		{
			fcPlcfBtePapx += delta;
		}
		if (fcPlcfBteChpx > position)
		{
			fcPlcfBteChpx += delta;
		}
		if (fcDggInfo > position)
		{
			fcDggInfo += delta;
		}
		if (fcPlcfFldAtn > position)
		{
			fcPlcfFldAtn += delta;
		}
		if (fcPlcfFldEdn > position)
		{
			fcPlcfFldEdn += delta;
		}
		if (fcPlcfFldFtn > position)
		{
			fcPlcfFldFtn += delta;
		}
		if (fcPlcfFldHdr > position)
		{
			fcPlcfFldHdr += delta;
		}
		if (fcPlcffldHdrTxbx > position)
		{
			fcPlcffldHdrTxbx += delta;
		}
		if (fcPlcfFldMcr > position)
		{
			fcPlcfFldMcr += delta;
		}
		if (fcPlcfFldMom > position)
		{
			fcPlcfFldMom += delta;
		}
		if (fcPlcfFldTxbx > position)
		{
			fcPlcfFldTxbx += delta;
		}
		if (fcPlcocx > position)
		{
			fcPlcocx += delta;
		}
		if (fcPlcfAtnBkf > position)
		{
			fcPlcfAtnBkf += delta;
		}
		if (fcPlcfAtnBkl > position)
		{
			fcPlcfAtnBkl += delta;
		}
		if (fcPlcfBkf > position)
		{
			fcPlcfBkf += delta;
		}
		if (fcPlcfBkl > position)
		{
			fcPlcfBkl += delta;
		}
		if (fcPlcfSpl > position)
		{
			fcPlcfSpl += delta;
		}
		if (fcPlcSpaHdr > position)
		{
			fcPlcSpaHdr += delta;
		}
		if (fcPlcSpaMom > position)
		{
			fcPlcSpaMom += delta;
		}
		if (fcSttbfAtnBkmk > position)
		{
			fcSttbfAtnBkmk += delta;
		}
		if (fcSttbfBkmk > position)
		{
			fcSttbfBkmk += delta;
		}
		if (fcSttbfIntlFld > position)
		{
			fcSttbfIntlFld += delta;
		}
		if (fcCookieData > position)
		{
			fcCookieData += delta;
		}
		if (fcPlcfWkb > position)
		{
			fcPlcfWkb += delta;
		}
		if (fcPlfLfo > position)
		{
			fcPlfLfo += delta;
		}
		if (fcPlgosl > position)
		{
			fcPlgosl += delta;
		}
		if (fcSttbAutoCaption > position)
		{
			fcSttbAutoCaption += delta;
		}
		if (fcSttbCaption > position)
		{
			fcSttbCaption += delta;
		}
		if (fcSttbFnm > position)
		{
			fcSttbFnm += delta;
		}
		if (fcSttbListNames > position)
		{
			fcSttbListNames += delta;
		}
		if (fcCmds > position)
		{
			fcCmds += delta;
		}
		if (fcRouteSlip > position)
		{
			fcRouteSlip += delta;
		}
		if (fcStwUser > position)
		{
			fcStwUser += delta;
		}
		if (fcPrDrvr > position)
		{
			fcPrDrvr += delta;
		}
		if (fcPrEnvLand > position)
		{
			fcPrEnvLand += delta;
		}
		if (fcPrEnvPort > position)
		{
			fcPrEnvPort += delta;
		}
		if (fcSttbfMcr > position)
		{
			fcSttbfMcr += delta;
		}
		if (fcWss > position)
		{
			fcWss += delta;
		}
		if (fcClx > position)
		{
			fcClx += delta;
		}
		if (fcPms > position)
		{
			fcPms += delta;
		}
		if (fcSttbfRMark > position)
		{
			fcSttbfRMark += delta;
		}
		if (fcSttbfFfn > position)
		{
			fcSttbfFfn += delta;
		}
		if (fcDop > position)
		{
			fcDop += delta;
		}
		if (fcSttbfAssoc > position)
		{
			fcSttbfAssoc += delta;
		}
		// Each test compares against the same unchanged position and touches only its own field,
		// so the order of these checks does not affect the result, even though it differs from the
		// field layout.
		if (fcUnused1 > position)
		{
			fcUnused1 += delta;
		}
	}
}
