using System.IO;

internal partial class ArchiveEntry : RecordBase
{
	/// <summary>
	/// Bit 0x200 (512) of flagsA holds this flag. The getter compares the masked value with 512, so
	/// any other bits set in flagsA do not affect the result.
	/// </summary>
	public bool IsMarked
	{
		get => (flagsA & 0x200) == 512;
		set
		{
			if (value)
			{
				flagsA |= 512;
			}
			else
			{
				// 65023 is 0xFDFF, which is every bit except 0x200. Only this flag is cleared, and
				// the other fifteen bits of flagsA keep their values.
				flagsA &= 65023;
			}
		}
	}

	/// <summary>
	/// Reads the fixed base part of the header. That is seven 16-bit fields, a 32-bit lKey, two
	/// single bytes and 12 reserved bytes, for 14 + 4 + 1 + 1 + 12 = 32 bytes. The reserved bytes
	/// are kept so they can be written back untouched.
	/// </summary>
	private void ReadBase(BinaryReader reader)
	{
		wIdent = BinaryHelper.ReadUInt16(reader);
		nFib = BinaryHelper.ReadUInt16(reader);
		unused = BinaryHelper.ReadUInt16(reader);
		lid = BinaryHelper.ReadUInt16(reader);
		pnNext = BinaryHelper.ReadUInt16(reader);
		flagsA = BinaryHelper.ReadUInt16(reader);
		nFibBack = BinaryHelper.ReadUInt16(reader);
		lKey = reader.ReadInt32();
		envr = reader.ReadByte();
		flagsB = reader.ReadByte();
		baseReserved = reader.ReadBytes(12);
	}

	/// <summary>
	/// Must write the same 32 bytes in the same order as ReadBase. lKey goes through BinaryWriter
	/// directly, just as ReadBase uses ReadInt32 for it.
	/// </summary>
	private void WriteBase(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, wIdent);
		BinaryHelper.Write(writer, nFib);
		BinaryHelper.Write(writer, unused);
		BinaryHelper.Write(writer, lid);
		BinaryHelper.Write(writer, pnNext);
		BinaryHelper.Write(writer, flagsA);
		BinaryHelper.Write(writer, nFibBack);
		writer.Write(lKey);
		writer.Write(envr);
		writer.Write(flagsB);
		writer.Write(baseReserved);
	}

	/// <summary>
	/// Reads 26 reserved bytes followed by lidFE, 28 bytes in total. The reserved part is kept
	/// opaque so that it can be round-tripped.
	/// </summary>
	private void ReadRgW(BinaryReader reader)
	{
		rgWReserved = reader.ReadBytes(26);
		lidFE = BinaryHelper.ReadUInt16(reader);
	}

	private void WriteRgW(BinaryWriter writer)
	{
		writer.Write(rgWReserved);
		BinaryHelper.Write(writer, lidFE);
	}

	/// <summary>
	/// Reads a fixed 88-byte block. cbMac takes 4 bytes and the first reserved run takes 8. The
	/// eight 32-bit counts and the reserved int in the middle take 32 bytes, and the trailing
	/// reserved run takes 44, giving 4 + 8 + 32 + 44 = 88.
	/// </summary>
	private void ReadRgLw(BinaryReader reader)
	{
		cbMac = BinaryHelper.ReadUInt32(reader);
		rgLwReserved1 = reader.ReadBytes(8);
		// The character counts are read with ReadInt32 directly, while cbMac goes through
		// BinaryHelper. WriteRgLw keeps the same split, and the two must stay paired field for
		// field.
		ccpText = reader.ReadInt32();
		ccpFtn = reader.ReadInt32();
		ccpHdd = reader.ReadInt32();
		rgLwReserved3 = reader.ReadInt32();
		ccpAtn = reader.ReadInt32();
		ccpEdn = reader.ReadInt32();
		ccpTxbx = reader.ReadInt32();
		ccpHdrTxbx = reader.ReadInt32();
		rgLwReserved4 = reader.ReadBytes(44);
	}

	/// <summary>
	/// Must mirror ReadRgLw field for field so that the 88-byte block is rewritten unchanged. This
	/// includes both reserved byte arrays.
	/// </summary>
	private void WriteRgLw(BinaryWriter writer)
	{
		BinaryHelper.Write(writer, cbMac);
		writer.Write(rgLwReserved1);
		writer.Write(ccpText);
		writer.Write(ccpFtn);
		writer.Write(ccpHdd);
		writer.Write(rgLwReserved3);
		writer.Write(ccpAtn);
		writer.Write(ccpEdn);
		writer.Write(ccpTxbx);
		writer.Write(ccpHdrTxbx);
		writer.Write(rgLwReserved4);
	}

	/// <summary>
	/// Reads 93 offset/length pairs of 32-bit values, so 93 × 8 = 744 bytes. Every pair is an fc
	/// offset followed by its lcb length. The one exception is the dwLowDateTime/dwHighDateTime
	/// pair, which sits in the same run but is not an offset and length.
	/// </summary>
	private void ReadRgFcLcb97(BinaryReader reader)
	{
		fcStshfOrig = BinaryHelper.ReadUInt32(reader);
		lcbStshfOrig = BinaryHelper.ReadUInt32(reader);
		fcStshf = BinaryHelper.ReadUInt32(reader);
		lcbStshf = BinaryHelper.ReadUInt32(reader);
		fcPlcffndRef = BinaryHelper.ReadUInt32(reader);
		lcbPlcffndRef = BinaryHelper.ReadUInt32(reader);
		fcPlcffndTxt = BinaryHelper.ReadUInt32(reader);
		lcbPlcffndTxt = BinaryHelper.ReadUInt32(reader);
		fcPlcfandRef = BinaryHelper.ReadUInt32(reader);
		lcbPlcfandRef = BinaryHelper.ReadUInt32(reader);
		fcPlcfandTxt = BinaryHelper.ReadUInt32(reader);
		lcbPlcfandTxt = BinaryHelper.ReadUInt32(reader);
		fcPlcfSed = BinaryHelper.ReadUInt32(reader);
		lcbPlcfSed = BinaryHelper.ReadUInt32(reader);
		fcPlcPad = BinaryHelper.ReadUInt32(reader);
		lcbPlcPad = BinaryHelper.ReadUInt32(reader);
		fcPlcfPhe = BinaryHelper.ReadUInt32(reader);
		lcbPlcfPhe = BinaryHelper.ReadUInt32(reader);
		fcSttbfGlsy = BinaryHelper.ReadUInt32(reader);
		lcbSttbfGlsy = BinaryHelper.ReadUInt32(reader);
		fcPlcfGlsy = BinaryHelper.ReadUInt32(reader);
		lcbPlcfGlsy = BinaryHelper.ReadUInt32(reader);
		fcPlcfHdd = BinaryHelper.ReadUInt32(reader);
		lcbPlcfHdd = BinaryHelper.ReadUInt32(reader);
		fcPlcfBteChpx = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBteChpx = BinaryHelper.ReadUInt32(reader);
		fcPlcfBtePapx = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBtePapx = BinaryHelper.ReadUInt32(reader);
		fcPlcfSea = BinaryHelper.ReadUInt32(reader);
		lcbPlcfSea = BinaryHelper.ReadUInt32(reader);
		fcSttbfFfn = BinaryHelper.ReadUInt32(reader);
		lcbSttbfFfn = BinaryHelper.ReadUInt32(reader);
		fcPlcfFldMom = BinaryHelper.ReadUInt32(reader);
		lcbPlcfFldMom = BinaryHelper.ReadUInt32(reader);
		fcPlcfFldHdr = BinaryHelper.ReadUInt32(reader);
		lcbPlcfFldHdr = BinaryHelper.ReadUInt32(reader);
		fcPlcfFldFtn = BinaryHelper.ReadUInt32(reader);
		lcbPlcfFldFtn = BinaryHelper.ReadUInt32(reader);
		fcPlcfFldAtn = BinaryHelper.ReadUInt32(reader);
		lcbPlcfFldAtn = BinaryHelper.ReadUInt32(reader);
		fcPlcfFldMcr = BinaryHelper.ReadUInt32(reader);
		lcbPlcfFldMcr = BinaryHelper.ReadUInt32(reader);
		fcSttbfBkmk = BinaryHelper.ReadUInt32(reader);
		lcbSttbfBkmk = BinaryHelper.ReadUInt32(reader);
		fcPlcfBkf = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBkf = BinaryHelper.ReadUInt32(reader);
		fcPlcfBkl = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBkl = BinaryHelper.ReadUInt32(reader);
		fcCmds = BinaryHelper.ReadUInt32(reader);
		lcbCmds = BinaryHelper.ReadUInt32(reader);
		fcUnused1 = BinaryHelper.ReadUInt32(reader);
		lcbUnused1 = BinaryHelper.ReadUInt32(reader);
		fcSttbfMcr = BinaryHelper.ReadUInt32(reader);
		lcbSttbfMcr = BinaryHelper.ReadUInt32(reader);
		fcPrDrvr = BinaryHelper.ReadUInt32(reader);
		lcbPrDrvr = BinaryHelper.ReadUInt32(reader);
		fcPrEnvPort = BinaryHelper.ReadUInt32(reader);
		lcbPrEnvPort = BinaryHelper.ReadUInt32(reader);
		fcPrEnvLand = BinaryHelper.ReadUInt32(reader);
		lcbPrEnvLand = BinaryHelper.ReadUInt32(reader);
		fcWss = BinaryHelper.ReadUInt32(reader);
		lcbWss = BinaryHelper.ReadUInt32(reader);
		fcDop = BinaryHelper.ReadUInt32(reader);
		lcbDop = BinaryHelper.ReadUInt32(reader);
		fcSttbfAssoc = BinaryHelper.ReadUInt32(reader);
		lcbSttbfAssoc = BinaryHelper.ReadUInt32(reader);
		fcClx = BinaryHelper.ReadUInt32(reader);
		lcbClx = BinaryHelper.ReadUInt32(reader);
		fcPlcfPgdFtn = BinaryHelper.ReadUInt32(reader);
		lcbPlcfPgdFtn = BinaryHelper.ReadUInt32(reader);
		fcAutosaveSource = BinaryHelper.ReadUInt32(reader);
		lcbAutosaveSource = BinaryHelper.ReadUInt32(reader);
		fcGrpXstAtnOwners = BinaryHelper.ReadUInt32(reader);
		lcbGrpXstAtnOwners = BinaryHelper.ReadUInt32(reader);
		fcSttbfAtnBkmk = BinaryHelper.ReadUInt32(reader);
		lcbSttbfAtnBkmk = BinaryHelper.ReadUInt32(reader);
		fcUnused2 = BinaryHelper.ReadUInt32(reader);
		lcbUnused2 = BinaryHelper.ReadUInt32(reader);
		fcUnused3 = BinaryHelper.ReadUInt32(reader);
		lcbUnused3 = BinaryHelper.ReadUInt32(reader);
		fcPlcSpaMom = BinaryHelper.ReadUInt32(reader);
		lcbPlcSpaMom = BinaryHelper.ReadUInt32(reader);
		fcPlcSpaHdr = BinaryHelper.ReadUInt32(reader);
		lcbPlcSpaHdr = BinaryHelper.ReadUInt32(reader);
		fcPlcfAtnBkf = BinaryHelper.ReadUInt32(reader);
		lcbPlcfAtnBkf = BinaryHelper.ReadUInt32(reader);
		fcPlcfAtnBkl = BinaryHelper.ReadUInt32(reader);
		lcbPlcfAtnBkl = BinaryHelper.ReadUInt32(reader);
		fcPms = BinaryHelper.ReadUInt32(reader);
		lcbPms = BinaryHelper.ReadUInt32(reader);
		fcFormFldSttbs = BinaryHelper.ReadUInt32(reader);
		lcbFormFldSttbs = BinaryHelper.ReadUInt32(reader);
		fcPlcfendRef = BinaryHelper.ReadUInt32(reader);
		lcbPlcfendRef = BinaryHelper.ReadUInt32(reader);
		fcPlcfendTxt = BinaryHelper.ReadUInt32(reader);
		lcbPlcfendTxt = BinaryHelper.ReadUInt32(reader);
		fcPlcfFldEdn = BinaryHelper.ReadUInt32(reader);
		lcbPlcfFldEdn = BinaryHelper.ReadUInt32(reader);
		fcUnused4 = BinaryHelper.ReadUInt32(reader);
		lcbUnused4 = BinaryHelper.ReadUInt32(reader);
		fcDggInfo = BinaryHelper.ReadUInt32(reader);
		lcbDggInfo = BinaryHelper.ReadUInt32(reader);
		fcSttbfRMark = BinaryHelper.ReadUInt32(reader);
		lcbSttbfRMark = BinaryHelper.ReadUInt32(reader);
		fcSttbfCaption = BinaryHelper.ReadUInt32(reader);
		lcbSttbfCaption = BinaryHelper.ReadUInt32(reader);
		fcSttbfAutoCaption = BinaryHelper.ReadUInt32(reader);
		lcbSttbfAutoCaption = BinaryHelper.ReadUInt32(reader);
		fcPlcfWkb = BinaryHelper.ReadUInt32(reader);
		lcbPlcfWkb = BinaryHelper.ReadUInt32(reader);
		fcPlcfSpl = BinaryHelper.ReadUInt32(reader);
		lcbPlcfSpl = BinaryHelper.ReadUInt32(reader);
		fcPlcftxbxTxt = BinaryHelper.ReadUInt32(reader);
		lcbPlcftxbxTxt = BinaryHelper.ReadUInt32(reader);
		fcPlcfFldTxbx = BinaryHelper.ReadUInt32(reader);
		lcbPlcfFldTxbx = BinaryHelper.ReadUInt32(reader);
		fcPlcfHdrtxbxTxt = BinaryHelper.ReadUInt32(reader);
		lcbPlcfHdrtxbxTxt = BinaryHelper.ReadUInt32(reader);
		fcPlcffldHdrTxbx = BinaryHelper.ReadUInt32(reader);
		lcbPlcffldHdrTxbx = BinaryHelper.ReadUInt32(reader);
		fcStwUser = BinaryHelper.ReadUInt32(reader);
		lcbStwUser = BinaryHelper.ReadUInt32(reader);
		fcSttbTtmbd = BinaryHelper.ReadUInt32(reader);
		lcbSttbTtmbd = BinaryHelper.ReadUInt32(reader);
		fcCookieData = BinaryHelper.ReadUInt32(reader);
		lcbCookieData = BinaryHelper.ReadUInt32(reader);
		fcPgdMotherOldOld = BinaryHelper.ReadUInt32(reader);
		lcbPgdMotherOldOld = BinaryHelper.ReadUInt32(reader);
		fcBkdMotherOldOld = BinaryHelper.ReadUInt32(reader);
		lcbBkdMotherOldOld = BinaryHelper.ReadUInt32(reader);
		fcPgdFtnOldOld = BinaryHelper.ReadUInt32(reader);
		lcbPgdFtnOldOld = BinaryHelper.ReadUInt32(reader);
		fcBkdFtnOldOld = BinaryHelper.ReadUInt32(reader);
		lcbBkdFtnOldOld = BinaryHelper.ReadUInt32(reader);
		fcPgdEdnOldOld = BinaryHelper.ReadUInt32(reader);
		lcbPgdEdnOldOld = BinaryHelper.ReadUInt32(reader);
		fcBkdEdnOldOld = BinaryHelper.ReadUInt32(reader);
		lcbBkdEdnOldOld = BinaryHelper.ReadUInt32(reader);
		fcSttbfIntlFld = BinaryHelper.ReadUInt32(reader);
		lcbSttbfIntlFld = BinaryHelper.ReadUInt32(reader);
		fcRouteSlip = BinaryHelper.ReadUInt32(reader);
		lcbRouteSlip = BinaryHelper.ReadUInt32(reader);
		fcSttbSavedBy = BinaryHelper.ReadUInt32(reader);
		lcbSttbSavedBy = BinaryHelper.ReadUInt32(reader);
		fcSttbFnm = BinaryHelper.ReadUInt32(reader);
		lcbSttbFnm = BinaryHelper.ReadUInt32(reader);
		fcPlfLst = BinaryHelper.ReadUInt32(reader);
		lcbPlfLst = BinaryHelper.ReadUInt32(reader);
		fcPlfLfo = BinaryHelper.ReadUInt32(reader);
		lcbPlfLfo = BinaryHelper.ReadUInt32(reader);
		fcPlcfTxbxBkd = BinaryHelper.ReadUInt32(reader);
		lcbPlcfTxbxBkd = BinaryHelper.ReadUInt32(reader);
		fcPlcfTxbxHdrBkd = BinaryHelper.ReadUInt32(reader);
		lcbPlcfTxbxHdrBkd = BinaryHelper.ReadUInt32(reader);
		fcDocUndoWord9 = BinaryHelper.ReadUInt32(reader);
		lcbDocUndoWord9 = BinaryHelper.ReadUInt32(reader);
		fcRgbUse = BinaryHelper.ReadUInt32(reader);
		lcbRgbUse = BinaryHelper.ReadUInt32(reader);
		fcUsp = BinaryHelper.ReadUInt32(reader);
		lcbUsp = BinaryHelper.ReadUInt32(reader);
		fcUskf = BinaryHelper.ReadUInt32(reader);
		lcbUskf = BinaryHelper.ReadUInt32(reader);
		fcPlcupcRgbUse = BinaryHelper.ReadUInt32(reader);
		lcbPlcupcRgbUse = BinaryHelper.ReadUInt32(reader);
		fcPlcupcUsp = BinaryHelper.ReadUInt32(reader);
		lcbPlcupcUsp = BinaryHelper.ReadUInt32(reader);
		fcSttbGlsyStyle = BinaryHelper.ReadUInt32(reader);
		lcbSttbGlsyStyle = BinaryHelper.ReadUInt32(reader);
		fcPlgosl = BinaryHelper.ReadUInt32(reader);
		lcbPlgosl = BinaryHelper.ReadUInt32(reader);
		fcPlcocx = BinaryHelper.ReadUInt32(reader);
		lcbPlcocx = BinaryHelper.ReadUInt32(reader);
		fcPlcfBteLvc = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBteLvc = BinaryHelper.ReadUInt32(reader);
		// These two values hold a split 64-bit quantity rather than an offset and a length.
		// Advance does not shift them.
		dwLowDateTime = BinaryHelper.ReadUInt32(reader);
		dwHighDateTime = BinaryHelper.ReadUInt32(reader);
		fcPlcfLvcPre10 = BinaryHelper.ReadUInt32(reader);
		lcbPlcfLvcPre10 = BinaryHelper.ReadUInt32(reader);
		fcPlcfAsumy = BinaryHelper.ReadUInt32(reader);
		lcbPlcfAsumy = BinaryHelper.ReadUInt32(reader);
		fcPlcfGram = BinaryHelper.ReadUInt32(reader);
		lcbPlcfGram = BinaryHelper.ReadUInt32(reader);
		fcSttbListNames = BinaryHelper.ReadUInt32(reader);
		lcbSttbListNames = BinaryHelper.ReadUInt32(reader);
		fcSttbfUssr = BinaryHelper.ReadUInt32(reader);
		lcbSttbfUssr = BinaryHelper.ReadUInt32(reader);
	}

	/// <summary>
	/// Must write the 93 pairs in exactly the order ReadRgFcLcb97 reads them. Swapping any two
	/// lines would silently exchange the offsets of two tables in the output.
	/// </summary>
	private void WriteRgFcLcb97(BinaryWriter writer)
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
		BinaryHelper.Write(writer, fcSttbfCaption);
		BinaryHelper.Write(writer, lcbSttbfCaption);
		BinaryHelper.Write(writer, fcSttbfAutoCaption);
		BinaryHelper.Write(writer, lcbSttbfAutoCaption);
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
	/// Present only when nFib is 217 or higher. It holds 15 offset/length pairs, 120 bytes, and
	/// directly follows the 97 block.
	/// </summary>
	private void ReadRgFcLcb2000(BinaryReader reader)
	{
		fcPlcfTch = BinaryHelper.ReadUInt32(reader);
		lcbPlcfTch = BinaryHelper.ReadUInt32(reader);
		fcRmdThreading = BinaryHelper.ReadUInt32(reader);
		lcbRmdThreading = BinaryHelper.ReadUInt32(reader);
		fcMid = BinaryHelper.ReadUInt32(reader);
		lcbMid = BinaryHelper.ReadUInt32(reader);
		fcSttbRgtplc = BinaryHelper.ReadUInt32(reader);
		lcbSttbRgtplc = BinaryHelper.ReadUInt32(reader);
		fcMsoEnvelope = BinaryHelper.ReadUInt32(reader);
		lcbMsoEnvelope = BinaryHelper.ReadUInt32(reader);
		fcPlcfLad = BinaryHelper.ReadUInt32(reader);
		lcbPlcfLad = BinaryHelper.ReadUInt32(reader);
		fcRgDofr = BinaryHelper.ReadUInt32(reader);
		lcbRgDofr = BinaryHelper.ReadUInt32(reader);
		fcPlcosl = BinaryHelper.ReadUInt32(reader);
		lcbPlcosl = BinaryHelper.ReadUInt32(reader);
		fcPlcfCookieOld = BinaryHelper.ReadUInt32(reader);
		lcbPlcfCookieOld = BinaryHelper.ReadUInt32(reader);
		fcPgdMotherOld = BinaryHelper.ReadUInt32(reader);
		lcbPgdMotherOld = BinaryHelper.ReadUInt32(reader);
		fcBkdMotherOld = BinaryHelper.ReadUInt32(reader);
		lcbBkdMotherOld = BinaryHelper.ReadUInt32(reader);
		fcPgdFtnOld = BinaryHelper.ReadUInt32(reader);
		lcbPgdFtnOld = BinaryHelper.ReadUInt32(reader);
		fcBkdFtnOld = BinaryHelper.ReadUInt32(reader);
		lcbBkdFtnOld = BinaryHelper.ReadUInt32(reader);
		fcPgdEdnOld = BinaryHelper.ReadUInt32(reader);
		lcbPgdEdnOld = BinaryHelper.ReadUInt32(reader);
		fcBkdEdnOld = BinaryHelper.ReadUInt32(reader);
		lcbBkdEdnOld = BinaryHelper.ReadUInt32(reader);
	}

	/// <summary>
	/// Written under the same nFib test as it is read, so it round-trips together with
	/// ReadRgFcLcb2000.
	/// </summary>
	private void WriteRgFcLcb2000(BinaryWriter writer)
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
	/// Present only when nFib is 257 or higher. It holds 28 offset/length pairs, 224 bytes, and
	/// follows the 2000 block.
	/// </summary>
	private void ReadRgFcLcb2002(BinaryReader reader)
	{
		fcUnused5 = BinaryHelper.ReadUInt32(reader);
		lcbUnused5 = BinaryHelper.ReadUInt32(reader);
		fcPlcfPgp = BinaryHelper.ReadUInt32(reader);
		lcbPlcfPgp = BinaryHelper.ReadUInt32(reader);
		fcPlcfuim = BinaryHelper.ReadUInt32(reader);
		lcbPlcfuim = BinaryHelper.ReadUInt32(reader);
		fcPlfguidUim = BinaryHelper.ReadUInt32(reader);
		lcbPlfguidUim = BinaryHelper.ReadUInt32(reader);
		fcAtrdExtra = BinaryHelper.ReadUInt32(reader);
		lcbAtrdExtra = BinaryHelper.ReadUInt32(reader);
		fcPlrsid = BinaryHelper.ReadUInt32(reader);
		lcbPlrsid = BinaryHelper.ReadUInt32(reader);
		fcSttbfBkmkFactoid = BinaryHelper.ReadUInt32(reader);
		lcbSttbfBkmkFactoid = BinaryHelper.ReadUInt32(reader);
		fcPlcfBkfFactoid = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBkfFactoid = BinaryHelper.ReadUInt32(reader);
		fcPlcfcookie = BinaryHelper.ReadUInt32(reader);
		lcbPlcfcookie = BinaryHelper.ReadUInt32(reader);
		fcPlcfBklFactoid = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBklFactoid = BinaryHelper.ReadUInt32(reader);
		fcFactoidData = BinaryHelper.ReadUInt32(reader);
		lcbFactoidData = BinaryHelper.ReadUInt32(reader);
		fcDocUndo = BinaryHelper.ReadUInt32(reader);
		lcbDocUndo = BinaryHelper.ReadUInt32(reader);
		fcSttbfBkmkFcc = BinaryHelper.ReadUInt32(reader);
		lcbSttbfBkmkFcc = BinaryHelper.ReadUInt32(reader);
		fcPlcfBkfFcc = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBkfFcc = BinaryHelper.ReadUInt32(reader);
		fcPlcfBklFcc = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBklFcc = BinaryHelper.ReadUInt32(reader);
		fcSttbfbkmkBPRepairs = BinaryHelper.ReadUInt32(reader);
		lcbSttbfbkmkBPRepairs = BinaryHelper.ReadUInt32(reader);
		fcPlcfbkfBPRepairs = BinaryHelper.ReadUInt32(reader);
		lcbPlcfbkfBPRepairs = BinaryHelper.ReadUInt32(reader);
		fcPlcfbklBPRepairs = BinaryHelper.ReadUInt32(reader);
		lcbPlcfbklBPRepairs = BinaryHelper.ReadUInt32(reader);
		fcPmsNew = BinaryHelper.ReadUInt32(reader);
		lcbPmsNew = BinaryHelper.ReadUInt32(reader);
		fcODSO = BinaryHelper.ReadUInt32(reader);
		lcbODSO = BinaryHelper.ReadUInt32(reader);
		fcPlcfpmiOldXP = BinaryHelper.ReadUInt32(reader);
		lcbPlcfpmiOldXP = BinaryHelper.ReadUInt32(reader);
		fcPlcfpmiNewXP = BinaryHelper.ReadUInt32(reader);
		lcbPlcfpmiNewXP = BinaryHelper.ReadUInt32(reader);
		fcPlcfpmiMixedXP = BinaryHelper.ReadUInt32(reader);
		lcbPlcfpmiMixedXP = BinaryHelper.ReadUInt32(reader);
		fcUnused6 = BinaryHelper.ReadUInt32(reader);
		lcbUnused6 = BinaryHelper.ReadUInt32(reader);
		fcPlcffactoid = BinaryHelper.ReadUInt32(reader);
		lcbPlcffactoid = BinaryHelper.ReadUInt32(reader);
		fcPlcflvcOldXP = BinaryHelper.ReadUInt32(reader);
		lcbPlcflvcOldXP = BinaryHelper.ReadUInt32(reader);
		fcPlcflvcNewXP = BinaryHelper.ReadUInt32(reader);
		lcbPlcflvcNewXP = BinaryHelper.ReadUInt32(reader);
		fcPlcflvcMixedXP = BinaryHelper.ReadUInt32(reader);
		lcbPlcflvcMixedXP = BinaryHelper.ReadUInt32(reader);
	}

	/// <summary>
	/// Must keep the same order as ReadRgFcLcb2002, because the pairs are positional and carry no
	/// tags.
	/// </summary>
	private void WriteRgFcLcb2002(BinaryWriter writer)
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
	/// Present only when nFib is 268 or higher. It holds 28 offset/length pairs, 224 bytes, and
	/// follows the 2002 block.
	/// </summary>
	private void ReadRgFcLcb2003(BinaryReader reader)
	{
		fcHplxsdr = BinaryHelper.ReadUInt32(reader);
		lcbHplxsdr = BinaryHelper.ReadUInt32(reader);
		fcSttbfBkmkSdt = BinaryHelper.ReadUInt32(reader);
		lcbSttbfBkmkSdt = BinaryHelper.ReadUInt32(reader);
		fcPlcfBkfSdt = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBkfSdt = BinaryHelper.ReadUInt32(reader);
		fcPlcfBklSdt = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBklSdt = BinaryHelper.ReadUInt32(reader);
		fcCustomXForm = BinaryHelper.ReadUInt32(reader);
		lcbCustomXForm = BinaryHelper.ReadUInt32(reader);
		fcSttbfBkmkProt = BinaryHelper.ReadUInt32(reader);
		lcbSttbfBkmkProt = BinaryHelper.ReadUInt32(reader);
		fcPlcfBkfProt = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBkfProt = BinaryHelper.ReadUInt32(reader);
		fcPlcfBklProt = BinaryHelper.ReadUInt32(reader);
		lcbPlcfBklProt = BinaryHelper.ReadUInt32(reader);
		fcSttbProtUser = BinaryHelper.ReadUInt32(reader);
		lcbSttbProtUser = BinaryHelper.ReadUInt32(reader);
		fcUnused7 = BinaryHelper.ReadUInt32(reader);
		lcbUnused7 = BinaryHelper.ReadUInt32(reader);
		fcPlcfpmiOld = BinaryHelper.ReadUInt32(reader);
		lcbPlcfpmiOld = BinaryHelper.ReadUInt32(reader);
		fcPlcfpmiOldInline = BinaryHelper.ReadUInt32(reader);
		lcbPlcfpmiOldInline = BinaryHelper.ReadUInt32(reader);
		fcPlcfpmiNew = BinaryHelper.ReadUInt32(reader);
		lcbPlcfpmiNew = BinaryHelper.ReadUInt32(reader);
		fcPlcfpmiNewInline = BinaryHelper.ReadUInt32(reader);
		lcbPlcfpmiNewInline = BinaryHelper.ReadUInt32(reader);
		fcPlcflvcOld = BinaryHelper.ReadUInt32(reader);
		lcbPlcflvcOld = BinaryHelper.ReadUInt32(reader);
		fcPlcflvcOldInline = BinaryHelper.ReadUInt32(reader);
		lcbPlcflvcOldInline = BinaryHelper.ReadUInt32(reader);
		fcPlcflvcNew = BinaryHelper.ReadUInt32(reader);
		lcbPlcflvcNew = BinaryHelper.ReadUInt32(reader);
		fcPlcflvcNewInline = BinaryHelper.ReadUInt32(reader);
		lcbPlcflvcNewInline = BinaryHelper.ReadUInt32(reader);
		fcPgdMother = BinaryHelper.ReadUInt32(reader);
		lcbPgdMother = BinaryHelper.ReadUInt32(reader);
		fcBkdMother = BinaryHelper.ReadUInt32(reader);
		lcbBkdMother = BinaryHelper.ReadUInt32(reader);
		fcAfdMother = BinaryHelper.ReadUInt32(reader);
		lcbAfdMother = BinaryHelper.ReadUInt32(reader);
		fcPgdFtn = BinaryHelper.ReadUInt32(reader);
		lcbPgdFtn = BinaryHelper.ReadUInt32(reader);
		fcBkdFtn = BinaryHelper.ReadUInt32(reader);
		lcbBkdFtn = BinaryHelper.ReadUInt32(reader);
		fcAfdFtn = BinaryHelper.ReadUInt32(reader);
		lcbAfdFtn = BinaryHelper.ReadUInt32(reader);
		fcPgdEdn = BinaryHelper.ReadUInt32(reader);
		lcbPgdEdn = BinaryHelper.ReadUInt32(reader);
		fcBkdEdn = BinaryHelper.ReadUInt32(reader);
		lcbBkdEdn = BinaryHelper.ReadUInt32(reader);
		fcAfdEdn = BinaryHelper.ReadUInt32(reader);
		lcbAfdEdn = BinaryHelper.ReadUInt32(reader);
		fcAfd = BinaryHelper.ReadUInt32(reader);
		lcbAfd = BinaryHelper.ReadUInt32(reader);
	}

	/// <summary>
	/// Must keep the same order as ReadRgFcLcb2003 so the 224 bytes round-trip unchanged.
	/// </summary>
	private void WriteRgFcLcb2003(BinaryWriter writer)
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
	/// Present only when nFib is 274 or higher. The 152 bytes are kept as an opaque array rather
	/// than split into fields, so Advance never shifts any offset stored in them.
	/// </summary>
	private void ReadRgFcLcb2007(BinaryReader reader)
	{
		rgFcLcb2007 = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes the stored array back as it is. Its length decides how many bytes are emitted, so it
	/// has to stay at 152 for the header layout to hold.
	/// </summary>
	private void WriteRgFcLcb2007(BinaryWriter writer)
	{
		writer.Write(rgFcLcb2007);
	}

	/// <summary>
	/// Reads the header fields in their fixed on-disk order. Serialize must write exactly the same
	/// sequence so that a header can round-trip byte for byte. Any field added to or moved in one
	/// of the two methods must be mirrored in the other, or every later field will shift.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		ReadBase(reader);
		// csw and cslw are read and written back as they stand. The sizes of the RgW and RgLw
		// blocks that follow are fixed in code rather than taken from these counts.
		csw = BinaryHelper.ReadUInt16(reader);
		ReadRgW(reader);
		cslw = BinaryHelper.ReadUInt16(reader);
		ReadRgLw(reader);
		// This count is kept only so it can be written back unchanged. The blocks that follow are
		// chosen by nFib, not by this value.
		cbRgFcLcb = BinaryHelper.ReadUInt16(reader);
		ReadRgFcLcb97(reader);
		// The offset blocks are cumulative, and nFib alone decides which of them are present. At
		// 217 or above the 2000 block follows the 97 block. At 257 the 2002 block is added, at 268
		// the 2003 block, and at 274 the 2007 block. For example, nFib 268 reads the 97, 2000,
		// 2002 and 2003 blocks but not the 2007 block. cbRgFcLcb is read and stored but plays no
		// part in this choice.
		if (nFib >= 217)
		{
			ReadRgFcLcb2000(reader);
		}
		if (nFib >= 257)
		{
			ReadRgFcLcb2002(reader);
		}
		if (nFib >= 268)
		{
			ReadRgFcLcb2003(reader);
		}
		if (nFib >= 274)
		{
			ReadRgFcLcb2007(reader);
		}
	}

	/// <summary>
	/// Writes the header in the same order Deserialize reads it. This covers the base part, csw,
	/// RgW, cslw, RgLw and cbRgFcLcb, followed by the offset blocks selected by nFib. With all
	/// blocks present, the offset part comes to 744 + 120 + 224 + 224 + 152 = 1464 bytes.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		WriteBase(writer);
		BinaryHelper.Write(writer, csw);
		WriteRgW(writer);
		BinaryHelper.Write(writer, cslw);
		WriteRgLw(writer);
		BinaryHelper.Write(writer, cbRgFcLcb);
		WriteRgFcLcb97(writer);
		// These thresholds must match the ones in Deserialize. If they differ, a header would be
		// written with a different set of blocks than it was read with, and nothing here checks
		// them against each other.
		if (nFib >= 217)
		{
			WriteRgFcLcb2000(writer);
		}
		if (nFib >= 257)
		{
			WriteRgFcLcb2002(writer);
		}
		if (nFib >= 268)
		{
			WriteRgFcLcb2003(writer);
		}
		if (nFib >= 274)
		{
			WriteRgFcLcb2007(writer);
		}
	}

	/// <summary>
	/// Shifts the stored stream offset of each listed table by delta when that offset lies strictly
	/// after position. Only the fc fields named here move. The lcb lengths are left alone because
	/// the tables keep their size and only their start moves. Every other fc field in the header
	/// also stays put, including the 2000, 2002 and 2003 blocks and the raw 2007 bytes. For
	/// example, with position 1000 and delta 16, an offset of 1200 becomes 1216 while an offset of
	/// exactly 1000 stays at 1000. A table that starts right at the insertion point is treated as
	/// lying before the inserted data.
	/// </summary>
	public void Advance(long position, long delta)
	{
		// Each test uses the strict ">" rather than ">=". An offset of 0 therefore never moves for
		// any position of 0 or more, so empty entries keep their zero offset.
		if (fcPlcfBtePapx > position)
		{
			fcPlcfBtePapx += delta;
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
		if (fcSttbfAutoCaption > position)
		{
			fcSttbfAutoCaption += delta;
		}
		if (fcSttbfCaption > position)
		{
			fcSttbfCaption += delta;
		}
		if (fcSttbSavedBy > position)
		{
			fcSttbSavedBy += delta;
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
		// fcClx is shifted by the same rule as the other offsets, so a piece table that lies after
		// the insertion point keeps its correct start.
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
		// fcUnused1 is included in the shift even though its name marks it as unused. It is moved
		// by the same strict "after position" rule as the others.
		if (fcUnused1 > position)
		{
			fcUnused1 += delta;
		}
		// fcPlcfBteChpx, the character-property bin table, is moved by the same rule.
		if (fcPlcfBteChpx > position)
		{
			fcPlcfBteChpx += delta;
		}
	}
}
