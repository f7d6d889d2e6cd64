/*
 * Reads and writes a fixed-layout binary header whose field order is the byte order in the stream,
 * and lets callers move its stored positions. ReadContent and WriteContent run the same sequence
 * of section helpers: a base block, a 16-bit count before each of three blocks, and then up to
 * five offset/length blocks chosen by nFib. Every Read helper has a Write partner that emits the
 * same fields in the same order, so a record that is read and then written reproduces its layout.
 * AdvanceCounters changes a chosen set of the position fields in place, so it has to run before
 * WriteContent for the new values to reach the output. UseTable1Stream is a view onto one bit of
 * the shared flags field.
 */
using System.IO;

internal partial class ArchiveRecord : RecordBase
{
    /// <summary>
    /// Exposes bit 9 (value 512, hex 0x0200) of flags as a boolean and keeps the other bits
    /// unchanged. For example, flags 0x0201 reads as true, and setting false turns it into 0x0001.
    /// The property holds no state of its own, so anything that later overwrites flags, such as
    /// ReadFibBase, also changes what it returns.
    /// </summary>
    public bool UseTable1Stream
    {
        get
        {
            // Masks out every bit except 512 and compares the result with 512, so the other bits
            // in flags have no effect on the answer.
            return (flags & 512) == 512;
        }
        set
        {
            // Setting true ORs the bit in and returns at once. Without that early return the
            // clearing line below would also run and undo the set.
            if (value)
            {
                flags |= 512;
                // This return is what separates the set path from the clear path below it; the
                // setter has no else branch.
                return;
            }
            // 65023 is 0xFDFF, which is 0xFFFF with bit 512 removed, so the AND clears only that
            // bit. For example, 0x0203 becomes 0x0003. Any bits of flags above the low 16 are
            // cleared as well.
            flags &= 65023;
        }
    }

    /// <summary>
    /// Fills the first header block from the current reader position. The order here is the on-disk
    /// order and has to match WriteFibBase field for field. This block includes nFib, which
    /// ReadContent later uses to decide which optional blocks follow, and flags, which
    /// UseTable1Stream reads. It has to run before either of those.
    /// </summary>
    private void ReadFibBase(BinaryReader reader)
    {
        wIdent = BinaryCodec.ReadUInt16(reader);
        nFib = BinaryCodec.ReadUInt16(reader);
        unusedWord = BinaryCodec.ReadUInt16(reader);
        lid = BinaryCodec.ReadUInt16(reader);
        pnNext = BinaryCodec.ReadUInt16(reader);
        flags = BinaryCodec.ReadUInt16(reader);
        nFibBack = BinaryCodec.ReadUInt16(reader);
        // lKey and the two single-byte fields after it are read with BinaryReader's own methods
        // rather than BinaryCodec. WriteFibBase writes them back with the matching BinaryWriter
        // overloads, so each field is encoded the same way in both directions.
        lKey = reader.ReadInt32();
        envr = reader.ReadByte();
        flags2 = reader.ReadByte();
        // The twelve reserved bytes are kept as an opaque array so they can be written back
        // unchanged. BinaryReader.ReadBytes returns a shorter array, without throwing, when the
        // stream ends early. A truncated input therefore yields a shorter array, and the write
        // emits that shorter run.
        reservedBase = reader.ReadBytes(12);
    }

    /// <summary>
    /// Emits the first header block in exactly the order ReadFibBase consumed it. If a field is
    /// added, removed or reordered here, the same change is needed in the reader, or every later
    /// block in the stream will be misaligned.
    /// </summary>
    private void WriteFibBase(BinaryWriter writer)
    {
        BinaryCodec.Write(writer, wIdent);
        BinaryCodec.Write(writer, nFib);
        BinaryCodec.Write(writer, unusedWord);
        BinaryCodec.Write(writer, lid);
        BinaryCodec.Write(writer, pnNext);
        BinaryCodec.Write(writer, flags);
        BinaryCodec.Write(writer, nFibBack);
        // Written with the int overload of BinaryWriter so it matches the reader.ReadInt32 used to
        // read it.
        writer.Write(lKey);
        writer.Write(envr);
        writer.Write(flags2);
        // Writes the stored reserved array as it is, so its length on output is whatever was read
        // into it.
        writer.Write(reservedBase);
    }

    /// <summary>
    /// Reads a block made of 26 opaque bytes followed by lidFE. In ReadContent it is preceded by
    /// the csw count, but that count does not change how many bytes are taken here; the size is
    /// fixed by this code.
    /// </summary>
    private void ReadFibRgW(BinaryReader reader)
    {
        fibRgWReserved = reader.ReadBytes(26);
        lidFE = BinaryCodec.ReadUInt16(reader);
    }

    /// <summary>
    /// Mirrors ReadFibRgW. The reserved array goes out first and lidFE last, which keeps the same
    /// byte order as the read.
    /// </summary>
    private void WriteFibRgW(BinaryWriter writer)
    {
        writer.Write(fibRgWReserved);
        BinaryCodec.Write(writer, lidFE);
    }

    /// <summary>
    /// Reads cbMac through BinaryCodec, skips over 8 opaque bytes by storing them, and then reads
    /// eight ccp* counts with BinaryReader.ReadInt32, which takes four little-endian bytes each.
    /// The trailing 44 bytes are also kept as an array. The size of this block is fixed by the code
    /// and does not depend on the cslw value read before it.
    /// </summary>
    private void ReadFibRgLw(BinaryReader reader)
    {
        cbMac = BinaryCodec.ReadInt32(reader);
        fibRgLwReserved = reader.ReadBytes(8);
        ccpText = reader.ReadInt32();
        ccpFtn = reader.ReadInt32();
        ccpHdd = reader.ReadInt32();
        ccpMcr = reader.ReadInt32();
        ccpAtn = reader.ReadInt32();
        ccpEdn = reader.ReadInt32();
        ccpTxbx = reader.ReadInt32();
        ccpHdrTxbx = reader.ReadInt32();
        // These 44 trailing bytes are not interpreted. They are only stored so that WriteFibRgLw
        // can write them back in place.
        fibRgLwTail = reader.ReadBytes(44);
    }

    /// <summary>
    /// Mirrors ReadFibRgLw, using the same split between BinaryCodec for cbMac and the BinaryWriter
    /// int overload for the ccp* counts, so each value has the same encoding on output as on input.
    /// </summary>
    private void WriteFibRgLw(BinaryWriter writer)
    {
        BinaryCodec.Write(writer, cbMac);
        writer.Write(fibRgLwReserved);
        writer.Write(ccpText);
        writer.Write(ccpFtn);
        writer.Write(ccpHdd);
        writer.Write(ccpMcr);
        writer.Write(ccpAtn);
        writer.Write(ccpEdn);
        writer.Write(ccpTxbx);
        writer.Write(ccpHdrTxbx);
        writer.Write(fibRgLwTail);
    }

    private void ReadFibRgFcLcb97(BinaryReader reader)
    {
        fcStshfOrig = BinaryCodec.ReadInt32(reader);
        lcbStshfOrig = BinaryCodec.ReadInt32(reader);
        fcStshf = BinaryCodec.ReadInt32(reader);
        lcbStshf = BinaryCodec.ReadInt32(reader);
        fcPlcffndRef = BinaryCodec.ReadInt32(reader);
        lcbPlcffndRef = BinaryCodec.ReadInt32(reader);
        fcPlcffndTxt = BinaryCodec.ReadInt32(reader);
        lcbPlcffndTxt = BinaryCodec.ReadInt32(reader);
        fcPlcfandRef = BinaryCodec.ReadInt32(reader);
        lcbPlcfandRef = BinaryCodec.ReadInt32(reader);
        fcPlcfandTxt = BinaryCodec.ReadInt32(reader);
        lcbPlcfandTxt = BinaryCodec.ReadInt32(reader);
        fcPlcfSed = BinaryCodec.ReadInt32(reader);
        lcbPlcfSed = BinaryCodec.ReadInt32(reader);
        fcPlcPad = BinaryCodec.ReadInt32(reader);
        lcbPlcPad = BinaryCodec.ReadInt32(reader);
        fcPlcfPhe = BinaryCodec.ReadInt32(reader);
        lcbPlcfPhe = BinaryCodec.ReadInt32(reader);
        fcSttbfGlsy = BinaryCodec.ReadInt32(reader);
        lcbSttbfGlsy = BinaryCodec.ReadInt32(reader);
        fcPlcfGlsy = BinaryCodec.ReadInt32(reader);
        lcbPlcfGlsy = BinaryCodec.ReadInt32(reader);
        fcPlcfHdd = BinaryCodec.ReadInt32(reader);
        lcbPlcfHdd = BinaryCodec.ReadInt32(reader);
        fcPlcfBteChpx = BinaryCodec.ReadInt32(reader);
        lcbPlcfBteChpx = BinaryCodec.ReadInt32(reader);
        fcPlcfBtePapx = BinaryCodec.ReadInt32(reader);
        lcbPlcfBtePapx = BinaryCodec.ReadInt32(reader);
        fcPlcfSea = BinaryCodec.ReadInt32(reader);
        lcbPlcfSea = BinaryCodec.ReadInt32(reader);
        fcSttbfFfn = BinaryCodec.ReadInt32(reader);
        lcbSttbfFfn = BinaryCodec.ReadInt32(reader);
        fcPlcfFldMom = BinaryCodec.ReadInt32(reader);
        lcbPlcfFldMom = BinaryCodec.ReadInt32(reader);
        fcPlcfFldHdr = BinaryCodec.ReadInt32(reader);
        lcbPlcfFldHdr = BinaryCodec.ReadInt32(reader);
        fcPlcfFldFtn = BinaryCodec.ReadInt32(reader);
        lcbPlcfFldFtn = BinaryCodec.ReadInt32(reader);
        fcPlcfFldAtn = BinaryCodec.ReadInt32(reader);
        lcbPlcfFldAtn = BinaryCodec.ReadInt32(reader);
        fcPlcfFldMcr = BinaryCodec.ReadInt32(reader);
        lcbPlcfFldMcr = BinaryCodec.ReadInt32(reader);
        fcSttbfBkmk = BinaryCodec.ReadInt32(reader);
        lcbSttbfBkmk = BinaryCodec.ReadInt32(reader);
        fcPlcfBkf = BinaryCodec.ReadInt32(reader);
        lcbPlcfBkf = BinaryCodec.ReadInt32(reader);
        fcPlcfBkl = BinaryCodec.ReadInt32(reader);
        lcbPlcfBkl = BinaryCodec.ReadInt32(reader);
        fcCmds = BinaryCodec.ReadInt32(reader);
        lcbCmds = BinaryCodec.ReadInt32(reader);
        fcUnused1 = BinaryCodec.ReadInt32(reader);
        lcbUnused1 = BinaryCodec.ReadInt32(reader);
        fcSttbfMcr = BinaryCodec.ReadInt32(reader);
        lcbSttbfMcr = BinaryCodec.ReadInt32(reader);
        fcPrDrvr = BinaryCodec.ReadInt32(reader);
        lcbPrDrvr = BinaryCodec.ReadInt32(reader);
        fcPrEnvPort = BinaryCodec.ReadInt32(reader);
        lcbPrEnvPort = BinaryCodec.ReadInt32(reader);
        fcPrEnvLand = BinaryCodec.ReadInt32(reader);
        lcbPrEnvLand = BinaryCodec.ReadInt32(reader);
        fcWss = BinaryCodec.ReadInt32(reader);
        lcbWss = BinaryCodec.ReadInt32(reader);
        fcDop = BinaryCodec.ReadInt32(reader);
        lcbDop = BinaryCodec.ReadInt32(reader);
        fcSttbfAssoc = BinaryCodec.ReadInt32(reader);
        lcbSttbfAssoc = BinaryCodec.ReadInt32(reader);
        fcClx = BinaryCodec.ReadInt32(reader);
        lcbClx = BinaryCodec.ReadInt32(reader);
        fcPlcfPgdFtn = BinaryCodec.ReadInt32(reader);
        lcbPlcfPgdFtn = BinaryCodec.ReadInt32(reader);
        fcAutosaveSource = BinaryCodec.ReadInt32(reader);
        lcbAutosaveSource = BinaryCodec.ReadInt32(reader);
        fcGrpXstAtnOwners = BinaryCodec.ReadInt32(reader);
        lcbGrpXstAtnOwners = BinaryCodec.ReadInt32(reader);
        fcSttbfAtnBkmk = BinaryCodec.ReadInt32(reader);
        lcbSttbfAtnBkmk = BinaryCodec.ReadInt32(reader);
        fcUnused2 = BinaryCodec.ReadInt32(reader);
        lcbUnused2 = BinaryCodec.ReadInt32(reader);
        fcUnused3 = BinaryCodec.ReadInt32(reader);
        lcbUnused3 = BinaryCodec.ReadInt32(reader);
        fcPlcSpaMom = BinaryCodec.ReadInt32(reader);
        lcbPlcSpaMom = BinaryCodec.ReadInt32(reader);
        fcPlcSpaHdr = BinaryCodec.ReadInt32(reader);
        lcbPlcSpaHdr = BinaryCodec.ReadInt32(reader);
        fcPlcfAtnBkf = BinaryCodec.ReadInt32(reader);
        lcbPlcfAtnBkf = BinaryCodec.ReadInt32(reader);
        fcPlcfAtnBkl = BinaryCodec.ReadInt32(reader);
        lcbPlcfAtnBkl = BinaryCodec.ReadInt32(reader);
        fcPms = BinaryCodec.ReadInt32(reader);
        lcbPms = BinaryCodec.ReadInt32(reader);
        fcFormFldSttbs = BinaryCodec.ReadInt32(reader);
        lcbFormFldSttbs = BinaryCodec.ReadInt32(reader);
        fcPlcfendRef = BinaryCodec.ReadInt32(reader);
        lcbPlcfendRef = BinaryCodec.ReadInt32(reader);
        fcPlcfendTxt = BinaryCodec.ReadInt32(reader);
        lcbPlcfendTxt = BinaryCodec.ReadInt32(reader);
        fcPlcfFldEdn = BinaryCodec.ReadInt32(reader);
        lcbPlcfFldEdn = BinaryCodec.ReadInt32(reader);
        fcUnused4 = BinaryCodec.ReadInt32(reader);
        lcbUnused4 = BinaryCodec.ReadInt32(reader);
        fcDggInfo = BinaryCodec.ReadInt32(reader);
        lcbDggInfo = BinaryCodec.ReadInt32(reader);
        fcSttbfRMark = BinaryCodec.ReadInt32(reader);
        lcbSttbfRMark = BinaryCodec.ReadInt32(reader);
        fcSttbfCaption = BinaryCodec.ReadInt32(reader);
        lcbSttbfCaption = BinaryCodec.ReadInt32(reader);
        fcSttbfAutoCaption = BinaryCodec.ReadInt32(reader);
        lcbSttbfAutoCaption = BinaryCodec.ReadInt32(reader);
        fcPlcfWkb = BinaryCodec.ReadInt32(reader);
        lcbPlcfWkb = BinaryCodec.ReadInt32(reader);
        fcPlcfSpl = BinaryCodec.ReadInt32(reader);
        lcbPlcfSpl = BinaryCodec.ReadInt32(reader);
        fcPlcftxbxTxt = BinaryCodec.ReadInt32(reader);
        lcbPlcftxbxTxt = BinaryCodec.ReadInt32(reader);
        fcPlcfFldTxbx = BinaryCodec.ReadInt32(reader);
        lcbPlcfFldTxbx = BinaryCodec.ReadInt32(reader);
        fcPlcfHdrtxbxTxt = BinaryCodec.ReadInt32(reader);
        lcbPlcfHdrtxbxTxt = BinaryCodec.ReadInt32(reader);
        fcPlcffldHdrTxbx = BinaryCodec.ReadInt32(reader);
        lcbPlcffldHdrTxbx = BinaryCodec.ReadInt32(reader);
        fcStwUser = BinaryCodec.ReadInt32(reader);
        lcbStwUser = BinaryCodec.ReadInt32(reader);
        fcSttbTtmbd = BinaryCodec.ReadInt32(reader);
        lcbSttbTtmbd = BinaryCodec.ReadInt32(reader);
        fcCookieData = BinaryCodec.ReadInt32(reader);
        lcbCookieData = BinaryCodec.ReadInt32(reader);
        fcPgdMotherOldOld = BinaryCodec.ReadInt32(reader);
        lcbPgdMotherOldOld = BinaryCodec.ReadInt32(reader);
        fcBkdMotherOldOld = BinaryCodec.ReadInt32(reader);
        lcbBkdMotherOldOld = BinaryCodec.ReadInt32(reader);
        fcPgdFtnOldOld = BinaryCodec.ReadInt32(reader);
        lcbPgdFtnOldOld = BinaryCodec.ReadInt32(reader);
        fcBkdFtnOldOld = BinaryCodec.ReadInt32(reader);
        lcbBkdFtnOldOld = BinaryCodec.ReadInt32(reader);
        fcPgdEdnOldOld = BinaryCodec.ReadInt32(reader);
        lcbPgdEdnOldOld = BinaryCodec.ReadInt32(reader);
        fcBkdEdnOldOld = BinaryCodec.ReadInt32(reader);
        lcbBkdEdnOldOld = BinaryCodec.ReadInt32(reader);
        fcSttbfIntlFld = BinaryCodec.ReadInt32(reader);
        lcbSttbfIntlFld = BinaryCodec.ReadInt32(reader);
        fcRouteSlip = BinaryCodec.ReadInt32(reader);
        lcbRouteSlip = BinaryCodec.ReadInt32(reader);
        fcSttbSavedBy = BinaryCodec.ReadInt32(reader);
        lcbSttbSavedBy = BinaryCodec.ReadInt32(reader);
        fcSttbFnm = BinaryCodec.ReadInt32(reader);
        lcbSttbFnm = BinaryCodec.ReadInt32(reader);
        fcPlfLst = BinaryCodec.ReadInt32(reader);
        lcbPlfLst = BinaryCodec.ReadInt32(reader);
        fcPlfLfo = BinaryCodec.ReadInt32(reader);
        lcbPlfLfo = BinaryCodec.ReadInt32(reader);
        fcPlcfTxbxBkd = BinaryCodec.ReadInt32(reader);
        lcbPlcfTxbxBkd = BinaryCodec.ReadInt32(reader);
        fcPlcfTxbxHdrBkd = BinaryCodec.ReadInt32(reader);
        lcbPlcfTxbxHdrBkd = BinaryCodec.ReadInt32(reader);
        fcDocUndoWord9 = BinaryCodec.ReadInt32(reader);
        lcbDocUndoWord9 = BinaryCodec.ReadInt32(reader);
        fcRgbUse = BinaryCodec.ReadInt32(reader);
        lcbRgbUse = BinaryCodec.ReadInt32(reader);
        fcUsp = BinaryCodec.ReadInt32(reader);
        lcbUsp = BinaryCodec.ReadInt32(reader);
        fcUskf = BinaryCodec.ReadInt32(reader);
        lcbUskf = BinaryCodec.ReadInt32(reader);
        fcPlcupcRgbUse = BinaryCodec.ReadInt32(reader);
        lcbPlcupcRgbUse = BinaryCodec.ReadInt32(reader);
        fcPlcupcUsp = BinaryCodec.ReadInt32(reader);
        lcbPlcupcUsp = BinaryCodec.ReadInt32(reader);
        fcSttbGlsyStyle = BinaryCodec.ReadInt32(reader);
        lcbSttbGlsyStyle = BinaryCodec.ReadInt32(reader);
        fcPlgosl = BinaryCodec.ReadInt32(reader);
        lcbPlgosl = BinaryCodec.ReadInt32(reader);
        fcPlcocx = BinaryCodec.ReadInt32(reader);
        lcbPlcocx = BinaryCodec.ReadInt32(reader);
        fcPlcfBteLvc = BinaryCodec.ReadInt32(reader);
        lcbPlcfBteLvc = BinaryCodec.ReadInt32(reader);
        // These two values sit in the middle of the pair sequence and are read in the same way.
        // AdvanceCounters never changes them.
        dwLowDateTime = BinaryCodec.ReadInt32(reader);
        dwHighDateTime = BinaryCodec.ReadInt32(reader);
        fcPlcfLvcPre10 = BinaryCodec.ReadInt32(reader);
        lcbPlcfLvcPre10 = BinaryCodec.ReadInt32(reader);
        fcPlcfAsumy = BinaryCodec.ReadInt32(reader);
        lcbPlcfAsumy = BinaryCodec.ReadInt32(reader);
        fcPlcfGram = BinaryCodec.ReadInt32(reader);
        lcbPlcfGram = BinaryCodec.ReadInt32(reader);
        fcSttbListNames = BinaryCodec.ReadInt32(reader);
        lcbSttbListNames = BinaryCodec.ReadInt32(reader);
        fcSttbfUssr = BinaryCodec.ReadInt32(reader);
        lcbSttbfUssr = BinaryCodec.ReadInt32(reader);
    }

    /// <summary>
    /// Writes the same 186 values in the same order as ReadFibRgFcLcb97. Any fc* value changed by
    /// AdvanceCounters since the read goes out with its new value here.
    /// </summary>
    private void WriteFibRgFcLcb97(BinaryWriter writer)
    {
        BinaryCodec.Write(writer, fcStshfOrig);
        BinaryCodec.Write(writer, lcbStshfOrig);
        BinaryCodec.Write(writer, fcStshf);
        BinaryCodec.Write(writer, lcbStshf);
        BinaryCodec.Write(writer, fcPlcffndRef);
        BinaryCodec.Write(writer, lcbPlcffndRef);
        BinaryCodec.Write(writer, fcPlcffndTxt);
        BinaryCodec.Write(writer, lcbPlcffndTxt);
        BinaryCodec.Write(writer, fcPlcfandRef);
        BinaryCodec.Write(writer, lcbPlcfandRef);
        BinaryCodec.Write(writer, fcPlcfandTxt);
        BinaryCodec.Write(writer, lcbPlcfandTxt);
        BinaryCodec.Write(writer, fcPlcfSed);
        BinaryCodec.Write(writer, lcbPlcfSed);
        BinaryCodec.Write(writer, fcPlcPad);
        BinaryCodec.Write(writer, lcbPlcPad);
        BinaryCodec.Write(writer, fcPlcfPhe);
        BinaryCodec.Write(writer, lcbPlcfPhe);
        BinaryCodec.Write(writer, fcSttbfGlsy);
        BinaryCodec.Write(writer, lcbSttbfGlsy);
        BinaryCodec.Write(writer, fcPlcfGlsy);
        BinaryCodec.Write(writer, lcbPlcfGlsy);
        BinaryCodec.Write(writer, fcPlcfHdd);
        BinaryCodec.Write(writer, lcbPlcfHdd);
        BinaryCodec.Write(writer, fcPlcfBteChpx);
        BinaryCodec.Write(writer, lcbPlcfBteChpx);
        BinaryCodec.Write(writer, fcPlcfBtePapx);
        BinaryCodec.Write(writer, lcbPlcfBtePapx);
        BinaryCodec.Write(writer, fcPlcfSea);
        BinaryCodec.Write(writer, lcbPlcfSea);
        BinaryCodec.Write(writer, fcSttbfFfn);
        BinaryCodec.Write(writer, lcbSttbfFfn);
        BinaryCodec.Write(writer, fcPlcfFldMom);
        BinaryCodec.Write(writer, lcbPlcfFldMom);
        BinaryCodec.Write(writer, fcPlcfFldHdr);
        BinaryCodec.Write(writer, lcbPlcfFldHdr);
        BinaryCodec.Write(writer, fcPlcfFldFtn);
        BinaryCodec.Write(writer, lcbPlcfFldFtn);
        BinaryCodec.Write(writer, fcPlcfFldAtn);
        BinaryCodec.Write(writer, lcbPlcfFldAtn);
        BinaryCodec.Write(writer, fcPlcfFldMcr);
        BinaryCodec.Write(writer, lcbPlcfFldMcr);
        BinaryCodec.Write(writer, fcSttbfBkmk);
        BinaryCodec.Write(writer, lcbSttbfBkmk);
        BinaryCodec.Write(writer, fcPlcfBkf);
        BinaryCodec.Write(writer, lcbPlcfBkf);
        BinaryCodec.Write(writer, fcPlcfBkl);
        BinaryCodec.Write(writer, lcbPlcfBkl);
        BinaryCodec.Write(writer, fcCmds);
        BinaryCodec.Write(writer, lcbCmds);
        BinaryCodec.Write(writer, fcUnused1);
        BinaryCodec.Write(writer, lcbUnused1);
        BinaryCodec.Write(writer, fcSttbfMcr);
        BinaryCodec.Write(writer, lcbSttbfMcr);
        BinaryCodec.Write(writer, fcPrDrvr);
        BinaryCodec.Write(writer, lcbPrDrvr);
        BinaryCodec.Write(writer, fcPrEnvPort);
        BinaryCodec.Write(writer, lcbPrEnvPort);
        BinaryCodec.Write(writer, fcPrEnvLand);
        BinaryCodec.Write(writer, lcbPrEnvLand);
        BinaryCodec.Write(writer, fcWss);
        BinaryCodec.Write(writer, lcbWss);
        BinaryCodec.Write(writer, fcDop);
        BinaryCodec.Write(writer, lcbDop);
        BinaryCodec.Write(writer, fcSttbfAssoc);
        BinaryCodec.Write(writer, lcbSttbfAssoc);
        BinaryCodec.Write(writer, fcClx);
        BinaryCodec.Write(writer, lcbClx);
        BinaryCodec.Write(writer, fcPlcfPgdFtn);
        BinaryCodec.Write(writer, lcbPlcfPgdFtn);
        BinaryCodec.Write(writer, fcAutosaveSource);
        BinaryCodec.Write(writer, lcbAutosaveSource);
        BinaryCodec.Write(writer, fcGrpXstAtnOwners);
        BinaryCodec.Write(writer, lcbGrpXstAtnOwners);
        BinaryCodec.Write(writer, fcSttbfAtnBkmk);
        BinaryCodec.Write(writer, lcbSttbfAtnBkmk);
        BinaryCodec.Write(writer, fcUnused2);
        BinaryCodec.Write(writer, lcbUnused2);
        BinaryCodec.Write(writer, fcUnused3);
        BinaryCodec.Write(writer, lcbUnused3);
        BinaryCodec.Write(writer, fcPlcSpaMom);
        BinaryCodec.Write(writer, lcbPlcSpaMom);
        BinaryCodec.Write(writer, fcPlcSpaHdr);
        BinaryCodec.Write(writer, lcbPlcSpaHdr);
        BinaryCodec.Write(writer, fcPlcfAtnBkf);
        BinaryCodec.Write(writer, lcbPlcfAtnBkf);
        BinaryCodec.Write(writer, fcPlcfAtnBkl);
        BinaryCodec.Write(writer, lcbPlcfAtnBkl);
        BinaryCodec.Write(writer, fcPms);
        BinaryCodec.Write(writer, lcbPms);
        BinaryCodec.Write(writer, fcFormFldSttbs);
        BinaryCodec.Write(writer, lcbFormFldSttbs);
        BinaryCodec.Write(writer, fcPlcfendRef);
        BinaryCodec.Write(writer, lcbPlcfendRef);
        BinaryCodec.Write(writer, fcPlcfendTxt);
        BinaryCodec.Write(writer, lcbPlcfendTxt);
        BinaryCodec.Write(writer, fcPlcfFldEdn);
        BinaryCodec.Write(writer, lcbPlcfFldEdn);
        BinaryCodec.Write(writer, fcUnused4);
        BinaryCodec.Write(writer, lcbUnused4);
        BinaryCodec.Write(writer, fcDggInfo);
        BinaryCodec.Write(writer, lcbDggInfo);
        BinaryCodec.Write(writer, fcSttbfRMark);
        BinaryCodec.Write(writer, lcbSttbfRMark);
        BinaryCodec.Write(writer, fcSttbfCaption);
        BinaryCodec.Write(writer, lcbSttbfCaption);
        BinaryCodec.Write(writer, fcSttbfAutoCaption);
        BinaryCodec.Write(writer, lcbSttbfAutoCaption);
        BinaryCodec.Write(writer, fcPlcfWkb);
        BinaryCodec.Write(writer, lcbPlcfWkb);
        BinaryCodec.Write(writer, fcPlcfSpl);
        BinaryCodec.Write(writer, lcbPlcfSpl);
        BinaryCodec.Write(writer, fcPlcftxbxTxt);
        BinaryCodec.Write(writer, lcbPlcftxbxTxt);
        BinaryCodec.Write(writer, fcPlcfFldTxbx);
        BinaryCodec.Write(writer, lcbPlcfFldTxbx);
        BinaryCodec.Write(writer, fcPlcfHdrtxbxTxt);
        BinaryCodec.Write(writer, lcbPlcfHdrtxbxTxt);
        BinaryCodec.Write(writer, fcPlcffldHdrTxbx);
        BinaryCodec.Write(writer, lcbPlcffldHdrTxbx);
        BinaryCodec.Write(writer, fcStwUser);
        BinaryCodec.Write(writer, lcbStwUser);
        BinaryCodec.Write(writer, fcSttbTtmbd);
        BinaryCodec.Write(writer, lcbSttbTtmbd);
        BinaryCodec.Write(writer, fcCookieData);
        BinaryCodec.Write(writer, lcbCookieData);
        BinaryCodec.Write(writer, fcPgdMotherOldOld);
        BinaryCodec.Write(writer, lcbPgdMotherOldOld);
        BinaryCodec.Write(writer, fcBkdMotherOldOld);
        BinaryCodec.Write(writer, lcbBkdMotherOldOld);
        BinaryCodec.Write(writer, fcPgdFtnOldOld);
        BinaryCodec.Write(writer, lcbPgdFtnOldOld);
        BinaryCodec.Write(writer, fcBkdFtnOldOld);
        BinaryCodec.Write(writer, lcbBkdFtnOldOld);
        BinaryCodec.Write(writer, fcPgdEdnOldOld);
        BinaryCodec.Write(writer, lcbPgdEdnOldOld);
        BinaryCodec.Write(writer, fcBkdEdnOldOld);
        BinaryCodec.Write(writer, lcbBkdEdnOldOld);
        BinaryCodec.Write(writer, fcSttbfIntlFld);
        BinaryCodec.Write(writer, lcbSttbfIntlFld);
        BinaryCodec.Write(writer, fcRouteSlip);
        BinaryCodec.Write(writer, lcbRouteSlip);
        BinaryCodec.Write(writer, fcSttbSavedBy);
        BinaryCodec.Write(writer, lcbSttbSavedBy);
        BinaryCodec.Write(writer, fcSttbFnm);
        BinaryCodec.Write(writer, lcbSttbFnm);
        BinaryCodec.Write(writer, fcPlfLst);
        BinaryCodec.Write(writer, lcbPlfLst);
        BinaryCodec.Write(writer, fcPlfLfo);
        BinaryCodec.Write(writer, lcbPlfLfo);
        BinaryCodec.Write(writer, fcPlcfTxbxBkd);
        BinaryCodec.Write(writer, lcbPlcfTxbxBkd);
        BinaryCodec.Write(writer, fcPlcfTxbxHdrBkd);
        BinaryCodec.Write(writer, lcbPlcfTxbxHdrBkd);
        BinaryCodec.Write(writer, fcDocUndoWord9);
        BinaryCodec.Write(writer, lcbDocUndoWord9);
        BinaryCodec.Write(writer, fcRgbUse);
        BinaryCodec.Write(writer, lcbRgbUse);
        BinaryCodec.Write(writer, fcUsp);
        BinaryCodec.Write(writer, lcbUsp);
        BinaryCodec.Write(writer, fcUskf);
        BinaryCodec.Write(writer, lcbUskf);
        BinaryCodec.Write(writer, fcPlcupcRgbUse);
        BinaryCodec.Write(writer, lcbPlcupcRgbUse);
        BinaryCodec.Write(writer, fcPlcupcUsp);
        BinaryCodec.Write(writer, lcbPlcupcUsp);
        BinaryCodec.Write(writer, fcSttbGlsyStyle);
        BinaryCodec.Write(writer, lcbSttbGlsyStyle);
        BinaryCodec.Write(writer, fcPlgosl);
        BinaryCodec.Write(writer, lcbPlgosl);
        BinaryCodec.Write(writer, fcPlcocx);
        BinaryCodec.Write(writer, lcbPlcocx);
        BinaryCodec.Write(writer, fcPlcfBteLvc);
        BinaryCodec.Write(writer, lcbPlcfBteLvc);
        BinaryCodec.Write(writer, dwLowDateTime);
        BinaryCodec.Write(writer, dwHighDateTime);
        BinaryCodec.Write(writer, fcPlcfLvcPre10);
        BinaryCodec.Write(writer, lcbPlcfLvcPre10);
        BinaryCodec.Write(writer, fcPlcfAsumy);
        BinaryCodec.Write(writer, lcbPlcfAsumy);
        BinaryCodec.Write(writer, fcPlcfGram);
        BinaryCodec.Write(writer, lcbPlcfGram);
        BinaryCodec.Write(writer, fcSttbListNames);
        BinaryCodec.Write(writer, lcbSttbListNames);
        BinaryCodec.Write(writer, fcSttbfUssr);
        BinaryCodec.Write(writer, lcbSttbfUssr);
    }

    /// <summary>
    /// Reads a 30-value extension of the offset table. ReadContent calls it only when nFib is at
    /// least 217, and it always comes directly after the 97 block.
    /// </summary>
    private void ReadFibRgFcLcb2000(BinaryReader reader)
    {
        fcPlcfTch = BinaryCodec.ReadInt32(reader);
        lcbPlcfTch = BinaryCodec.ReadInt32(reader);
        fcRmdThreading = BinaryCodec.ReadInt32(reader);
        lcbRmdThreading = BinaryCodec.ReadInt32(reader);
        fcMid = BinaryCodec.ReadInt32(reader);
        lcbMid = BinaryCodec.ReadInt32(reader);
        fcSttbRgtplc = BinaryCodec.ReadInt32(reader);
        lcbSttbRgtplc = BinaryCodec.ReadInt32(reader);
        fcMsoEnvelope = BinaryCodec.ReadInt32(reader);
        lcbMsoEnvelope = BinaryCodec.ReadInt32(reader);
        fcPlcfLad = BinaryCodec.ReadInt32(reader);
        lcbPlcfLad = BinaryCodec.ReadInt32(reader);
        fcRgDofr = BinaryCodec.ReadInt32(reader);
        lcbRgDofr = BinaryCodec.ReadInt32(reader);
        fcPlcosl = BinaryCodec.ReadInt32(reader);
        lcbPlcosl = BinaryCodec.ReadInt32(reader);
        fcPlcfCookieOld = BinaryCodec.ReadInt32(reader);
        lcbPlcfCookieOld = BinaryCodec.ReadInt32(reader);
        fcPgdMotherOld = BinaryCodec.ReadInt32(reader);
        lcbPgdMotherOld = BinaryCodec.ReadInt32(reader);
        fcBkdMotherOld = BinaryCodec.ReadInt32(reader);
        lcbBkdMotherOld = BinaryCodec.ReadInt32(reader);
        fcPgdFtnOld = BinaryCodec.ReadInt32(reader);
        lcbPgdFtnOld = BinaryCodec.ReadInt32(reader);
        fcBkdFtnOld = BinaryCodec.ReadInt32(reader);
        lcbBkdFtnOld = BinaryCodec.ReadInt32(reader);
        fcPgdEdnOld = BinaryCodec.ReadInt32(reader);
        lcbPgdEdnOld = BinaryCodec.ReadInt32(reader);
        fcBkdEdnOld = BinaryCodec.ReadInt32(reader);
        lcbBkdEdnOld = BinaryCodec.ReadInt32(reader);
    }

    /// <summary>
    /// Mirrors ReadFibRgFcLcb2000, and WriteContent applies the same nFib &gt;= 217 gate. None of
    /// these fields is in AdvanceCounters, so they are written back with the values that were read.
    /// </summary>
    private void WriteFibRgFcLcb2000(BinaryWriter writer)
    {
        BinaryCodec.Write(writer, fcPlcfTch);
        BinaryCodec.Write(writer, lcbPlcfTch);
        BinaryCodec.Write(writer, fcRmdThreading);
        BinaryCodec.Write(writer, lcbRmdThreading);
        BinaryCodec.Write(writer, fcMid);
        BinaryCodec.Write(writer, lcbMid);
        BinaryCodec.Write(writer, fcSttbRgtplc);
        BinaryCodec.Write(writer, lcbSttbRgtplc);
        BinaryCodec.Write(writer, fcMsoEnvelope);
        BinaryCodec.Write(writer, lcbMsoEnvelope);
        BinaryCodec.Write(writer, fcPlcfLad);
        BinaryCodec.Write(writer, lcbPlcfLad);
        BinaryCodec.Write(writer, fcRgDofr);
        BinaryCodec.Write(writer, lcbRgDofr);
        BinaryCodec.Write(writer, fcPlcosl);
        BinaryCodec.Write(writer, lcbPlcosl);
        BinaryCodec.Write(writer, fcPlcfCookieOld);
        BinaryCodec.Write(writer, lcbPlcfCookieOld);
        BinaryCodec.Write(writer, fcPgdMotherOld);
        BinaryCodec.Write(writer, lcbPgdMotherOld);
        BinaryCodec.Write(writer, fcBkdMotherOld);
        BinaryCodec.Write(writer, lcbBkdMotherOld);
        BinaryCodec.Write(writer, fcPgdFtnOld);
        BinaryCodec.Write(writer, lcbPgdFtnOld);
        BinaryCodec.Write(writer, fcBkdFtnOld);
        BinaryCodec.Write(writer, lcbBkdFtnOld);
        BinaryCodec.Write(writer, fcPgdEdnOld);
        BinaryCodec.Write(writer, lcbPgdEdnOld);
        BinaryCodec.Write(writer, fcBkdEdnOld);
        BinaryCodec.Write(writer, lcbBkdEdnOld);
    }

    /// <summary>
    /// Reads a further 56-value extension, used when nFib is at least 257. It always follows the
    /// 2000 block, because 257 is also at least 217.
    /// </summary>
    private void ReadFibRgFcLcb2002(BinaryReader reader)
    {
        fcUnusedXp1 = BinaryCodec.ReadInt32(reader);
        lcbUnusedXp1 = BinaryCodec.ReadInt32(reader);
        fcPlcfPgp = BinaryCodec.ReadInt32(reader);
        lcbPlcfPgp = BinaryCodec.ReadInt32(reader);
        fcPlcfuim = BinaryCodec.ReadInt32(reader);
        lcbPlcfuim = BinaryCodec.ReadInt32(reader);
        fcPlfguidUim = BinaryCodec.ReadInt32(reader);
        lcbPlfguidUim = BinaryCodec.ReadInt32(reader);
        fcAtrdExtra = BinaryCodec.ReadInt32(reader);
        lcbAtrdExtra = BinaryCodec.ReadInt32(reader);
        fcPlrsid = BinaryCodec.ReadInt32(reader);
        lcbPlrsid = BinaryCodec.ReadInt32(reader);
        fcSttbfBkmkFactoid = BinaryCodec.ReadInt32(reader);
        lcbSttbfBkmkFactoid = BinaryCodec.ReadInt32(reader);
        fcPlcfBkfFactoid = BinaryCodec.ReadInt32(reader);
        lcbPlcfBkfFactoid = BinaryCodec.ReadInt32(reader);
        fcPlcfcookie = BinaryCodec.ReadInt32(reader);
        lcbPlcfcookie = BinaryCodec.ReadInt32(reader);
        fcPlcfBklFactoid = BinaryCodec.ReadInt32(reader);
        lcbPlcfBklFactoid = BinaryCodec.ReadInt32(reader);
        fcFactoidData = BinaryCodec.ReadInt32(reader);
        lcbFactoidData = BinaryCodec.ReadInt32(reader);
        fcDocUndo = BinaryCodec.ReadInt32(reader);
        lcbDocUndo = BinaryCodec.ReadInt32(reader);
        fcSttbfBkmkFcc = BinaryCodec.ReadInt32(reader);
        lcbSttbfBkmkFcc = BinaryCodec.ReadInt32(reader);
        fcPlcfBkfFcc = BinaryCodec.ReadInt32(reader);
        lcbPlcfBkfFcc = BinaryCodec.ReadInt32(reader);
        fcPlcfBklFcc = BinaryCodec.ReadInt32(reader);
        lcbPlcfBklFcc = BinaryCodec.ReadInt32(reader);
        fcSttbfbkmkBPRepairs = BinaryCodec.ReadInt32(reader);
        lcbSttbfbkmkBPRepairs = BinaryCodec.ReadInt32(reader);
        fcPlcfbkfBPRepairs = BinaryCodec.ReadInt32(reader);
        lcbPlcfbkfBPRepairs = BinaryCodec.ReadInt32(reader);
        fcPlcfbklBPRepairs = BinaryCodec.ReadInt32(reader);
        lcbPlcfbklBPRepairs = BinaryCodec.ReadInt32(reader);
        fcPmsNew = BinaryCodec.ReadInt32(reader);
        lcbPmsNew = BinaryCodec.ReadInt32(reader);
        fcODSO = BinaryCodec.ReadInt32(reader);
        lcbODSO = BinaryCodec.ReadInt32(reader);
        fcPlcfpmiOldXP = BinaryCodec.ReadInt32(reader);
        lcbPlcfpmiOldXP = BinaryCodec.ReadInt32(reader);
        fcPlcfpmiNewXP = BinaryCodec.ReadInt32(reader);
        lcbPlcfpmiNewXP = BinaryCodec.ReadInt32(reader);
        fcPlcfpmiMixedXP = BinaryCodec.ReadInt32(reader);
        lcbPlcfpmiMixedXP = BinaryCodec.ReadInt32(reader);
        fcUnusedXp2 = BinaryCodec.ReadInt32(reader);
        lcbUnusedXp2 = BinaryCodec.ReadInt32(reader);
        fcPlcffactoid = BinaryCodec.ReadInt32(reader);
        lcbPlcffactoid = BinaryCodec.ReadInt32(reader);
        fcPlcflvcOldXP = BinaryCodec.ReadInt32(reader);
        lcbPlcflvcOldXP = BinaryCodec.ReadInt32(reader);
        fcPlcflvcNewXP = BinaryCodec.ReadInt32(reader);
        lcbPlcflvcNewXP = BinaryCodec.ReadInt32(reader);
        fcPlcflvcMixedXP = BinaryCodec.ReadInt32(reader);
        lcbPlcflvcMixedXP = BinaryCodec.ReadInt32(reader);
    }

    /// <summary>
    /// Mirrors ReadFibRgFcLcb2002 in the same order and under the same nFib gate in WriteContent.
    /// </summary>
    private void WriteFibRgFcLcb2002(BinaryWriter writer)
    {
        BinaryCodec.Write(writer, fcUnusedXp1);
        BinaryCodec.Write(writer, lcbUnusedXp1);
        BinaryCodec.Write(writer, fcPlcfPgp);
        BinaryCodec.Write(writer, lcbPlcfPgp);
        BinaryCodec.Write(writer, fcPlcfuim);
        BinaryCodec.Write(writer, lcbPlcfuim);
        BinaryCodec.Write(writer, fcPlfguidUim);
        BinaryCodec.Write(writer, lcbPlfguidUim);
        BinaryCodec.Write(writer, fcAtrdExtra);
        BinaryCodec.Write(writer, lcbAtrdExtra);
        BinaryCodec.Write(writer, fcPlrsid);
        BinaryCodec.Write(writer, lcbPlrsid);
        BinaryCodec.Write(writer, fcSttbfBkmkFactoid);
        BinaryCodec.Write(writer, lcbSttbfBkmkFactoid);
        BinaryCodec.Write(writer, fcPlcfBkfFactoid);
        BinaryCodec.Write(writer, lcbPlcfBkfFactoid);
        BinaryCodec.Write(writer, fcPlcfcookie);
        BinaryCodec.Write(writer, lcbPlcfcookie);
        BinaryCodec.Write(writer, fcPlcfBklFactoid);
        BinaryCodec.Write(writer, lcbPlcfBklFactoid);
        BinaryCodec.Write(writer, fcFactoidData);
        BinaryCodec.Write(writer, lcbFactoidData);
        BinaryCodec.Write(writer, fcDocUndo);
        BinaryCodec.Write(writer, lcbDocUndo);
        BinaryCodec.Write(writer, fcSttbfBkmkFcc);
        BinaryCodec.Write(writer, lcbSttbfBkmkFcc);
        BinaryCodec.Write(writer, fcPlcfBkfFcc);
        BinaryCodec.Write(writer, lcbPlcfBkfFcc);
        BinaryCodec.Write(writer, fcPlcfBklFcc);
        BinaryCodec.Write(writer, lcbPlcfBklFcc);
        BinaryCodec.Write(writer, fcSttbfbkmkBPRepairs);
        BinaryCodec.Write(writer, lcbSttbfbkmkBPRepairs);
        BinaryCodec.Write(writer, fcPlcfbkfBPRepairs);
        BinaryCodec.Write(writer, lcbPlcfbkfBPRepairs);
        BinaryCodec.Write(writer, fcPlcfbklBPRepairs);
        BinaryCodec.Write(writer, lcbPlcfbklBPRepairs);
        BinaryCodec.Write(writer, fcPmsNew);
        BinaryCodec.Write(writer, lcbPmsNew);
        BinaryCodec.Write(writer, fcODSO);
        BinaryCodec.Write(writer, lcbODSO);
        BinaryCodec.Write(writer, fcPlcfpmiOldXP);
        BinaryCodec.Write(writer, lcbPlcfpmiOldXP);
        BinaryCodec.Write(writer, fcPlcfpmiNewXP);
        BinaryCodec.Write(writer, lcbPlcfpmiNewXP);
        BinaryCodec.Write(writer, fcPlcfpmiMixedXP);
        BinaryCodec.Write(writer, lcbPlcfpmiMixedXP);
        BinaryCodec.Write(writer, fcUnusedXp2);
        BinaryCodec.Write(writer, lcbUnusedXp2);
        BinaryCodec.Write(writer, fcPlcffactoid);
        BinaryCodec.Write(writer, lcbPlcffactoid);
        BinaryCodec.Write(writer, fcPlcflvcOldXP);
        BinaryCodec.Write(writer, lcbPlcflvcOldXP);
        BinaryCodec.Write(writer, fcPlcflvcNewXP);
        BinaryCodec.Write(writer, lcbPlcflvcNewXP);
        BinaryCodec.Write(writer, fcPlcflvcMixedXP);
        BinaryCodec.Write(writer, lcbPlcflvcMixedXP);
    }

    /// <summary>
    /// Reads another 56-value extension, used when nFib is at least 268. It follows the 2000 and
    /// 2002 blocks, which are always present at that value.
    /// </summary>
    private void ReadFibRgFcLcb2003(BinaryReader reader)
    {
        fcHplxsdr = BinaryCodec.ReadInt32(reader);
        lcbHplxsdr = BinaryCodec.ReadInt32(reader);
        fcSttbfBkmkSdt = BinaryCodec.ReadInt32(reader);
        lcbSttbfBkmkSdt = BinaryCodec.ReadInt32(reader);
        fcPlcfBkfSdt = BinaryCodec.ReadInt32(reader);
        lcbPlcfBkfSdt = BinaryCodec.ReadInt32(reader);
        fcPlcfBklSdt = BinaryCodec.ReadInt32(reader);
        lcbPlcfBklSdt = BinaryCodec.ReadInt32(reader);
        fcCustomXForm = BinaryCodec.ReadInt32(reader);
        lcbCustomXForm = BinaryCodec.ReadInt32(reader);
        fcSttbfBkmkProt = BinaryCodec.ReadInt32(reader);
        lcbSttbfBkmkProt = BinaryCodec.ReadInt32(reader);
        fcPlcfBkfProt = BinaryCodec.ReadInt32(reader);
        lcbPlcfBkfProt = BinaryCodec.ReadInt32(reader);
        fcPlcfBklProt = BinaryCodec.ReadInt32(reader);
        lcbPlcfBklProt = BinaryCodec.ReadInt32(reader);
        fcSttbProtUser = BinaryCodec.ReadInt32(reader);
        lcbSttbProtUser = BinaryCodec.ReadInt32(reader);
        fcUnused2003 = BinaryCodec.ReadInt32(reader);
        lcbUnused2003 = BinaryCodec.ReadInt32(reader);
        fcPlcfpmiOld = BinaryCodec.ReadInt32(reader);
        lcbPlcfpmiOld = BinaryCodec.ReadInt32(reader);
        fcPlcfpmiOldInline = BinaryCodec.ReadInt32(reader);
        lcbPlcfpmiOldInline = BinaryCodec.ReadInt32(reader);
        fcPlcfpmiNew = BinaryCodec.ReadInt32(reader);
        lcbPlcfpmiNew = BinaryCodec.ReadInt32(reader);
        fcPlcfpmiNewInline = BinaryCodec.ReadInt32(reader);
        lcbPlcfpmiNewInline = BinaryCodec.ReadInt32(reader);
        fcPlcflvcOld = BinaryCodec.ReadInt32(reader);
        lcbPlcflvcOld = BinaryCodec.ReadInt32(reader);
        fcPlcflvcOldInline = BinaryCodec.ReadInt32(reader);
        lcbPlcflvcOldInline = BinaryCodec.ReadInt32(reader);
        fcPlcflvcNew = BinaryCodec.ReadInt32(reader);
        lcbPlcflvcNew = BinaryCodec.ReadInt32(reader);
        fcPlcflvcNewInline = BinaryCodec.ReadInt32(reader);
        lcbPlcflvcNewInline = BinaryCodec.ReadInt32(reader);
        fcPgdMother = BinaryCodec.ReadInt32(reader);
        lcbPgdMother = BinaryCodec.ReadInt32(reader);
        fcBkdMother = BinaryCodec.ReadInt32(reader);
        lcbBkdMother = BinaryCodec.ReadInt32(reader);
        fcAfdMother = BinaryCodec.ReadInt32(reader);
        lcbAfdMother = BinaryCodec.ReadInt32(reader);
        fcPgdFtn = BinaryCodec.ReadInt32(reader);
        lcbPgdFtn = BinaryCodec.ReadInt32(reader);
        fcBkdFtn = BinaryCodec.ReadInt32(reader);
        lcbBkdFtn = BinaryCodec.ReadInt32(reader);
        fcAfdFtn = BinaryCodec.ReadInt32(reader);
        lcbAfdFtn = BinaryCodec.ReadInt32(reader);
        fcPgdEdn = BinaryCodec.ReadInt32(reader);
        lcbPgdEdn = BinaryCodec.ReadInt32(reader);
        fcBkdEdn = BinaryCodec.ReadInt32(reader);
        lcbBkdEdn = BinaryCodec.ReadInt32(reader);
        fcAfdEdn = BinaryCodec.ReadInt32(reader);
        lcbAfdEdn = BinaryCodec.ReadInt32(reader);
        fcAfd = BinaryCodec.ReadInt32(reader);
        lcbAfd = BinaryCodec.ReadInt32(reader);
    }

    /// <summary>
    /// Mirrors ReadFibRgFcLcb2003 field for field and is written only when nFib is at least 268.
    /// </summary>
    private void WriteFibRgFcLcb2003(BinaryWriter writer)
    {
        BinaryCodec.Write(writer, fcHplxsdr);
        BinaryCodec.Write(writer, lcbHplxsdr);
        BinaryCodec.Write(writer, fcSttbfBkmkSdt);
        BinaryCodec.Write(writer, lcbSttbfBkmkSdt);
        BinaryCodec.Write(writer, fcPlcfBkfSdt);
        BinaryCodec.Write(writer, lcbPlcfBkfSdt);
        BinaryCodec.Write(writer, fcPlcfBklSdt);
        BinaryCodec.Write(writer, lcbPlcfBklSdt);
        BinaryCodec.Write(writer, fcCustomXForm);
        BinaryCodec.Write(writer, lcbCustomXForm);
        BinaryCodec.Write(writer, fcSttbfBkmkProt);
        BinaryCodec.Write(writer, lcbSttbfBkmkProt);
        BinaryCodec.Write(writer, fcPlcfBkfProt);
        BinaryCodec.Write(writer, lcbPlcfBkfProt);
        BinaryCodec.Write(writer, fcPlcfBklProt);
        BinaryCodec.Write(writer, lcbPlcfBklProt);
        BinaryCodec.Write(writer, fcSttbProtUser);
        BinaryCodec.Write(writer, lcbSttbProtUser);
        BinaryCodec.Write(writer, fcUnused2003);
        BinaryCodec.Write(writer, lcbUnused2003);
        BinaryCodec.Write(writer, fcPlcfpmiOld);
        BinaryCodec.Write(writer, lcbPlcfpmiOld);
        BinaryCodec.Write(writer, fcPlcfpmiOldInline);
        BinaryCodec.Write(writer, lcbPlcfpmiOldInline);
        BinaryCodec.Write(writer, fcPlcfpmiNew);
        BinaryCodec.Write(writer, lcbPlcfpmiNew);
        BinaryCodec.Write(writer, fcPlcfpmiNewInline);
        BinaryCodec.Write(writer, lcbPlcfpmiNewInline);
        BinaryCodec.Write(writer, fcPlcflvcOld);
        BinaryCodec.Write(writer, lcbPlcflvcOld);
        BinaryCodec.Write(writer, fcPlcflvcOldInline);
        BinaryCodec.Write(writer, lcbPlcflvcOldInline);
        BinaryCodec.Write(writer, fcPlcflvcNew);
        BinaryCodec.Write(writer, lcbPlcflvcNew);
        BinaryCodec.Write(writer, fcPlcflvcNewInline);
        BinaryCodec.Write(writer, lcbPlcflvcNewInline);
        BinaryCodec.Write(writer, fcPgdMother);
        BinaryCodec.Write(writer, lcbPgdMother);
        BinaryCodec.Write(writer, fcBkdMother);
        BinaryCodec.Write(writer, lcbBkdMother);
        BinaryCodec.Write(writer, fcAfdMother);
        BinaryCodec.Write(writer, lcbAfdMother);
        BinaryCodec.Write(writer, fcPgdFtn);
        BinaryCodec.Write(writer, lcbPgdFtn);
        BinaryCodec.Write(writer, fcBkdFtn);
        BinaryCodec.Write(writer, lcbBkdFtn);
        BinaryCodec.Write(writer, fcAfdFtn);
        BinaryCodec.Write(writer, lcbAfdFtn);
        BinaryCodec.Write(writer, fcPgdEdn);
        BinaryCodec.Write(writer, lcbPgdEdn);
        BinaryCodec.Write(writer, fcBkdEdn);
        BinaryCodec.Write(writer, lcbBkdEdn);
        BinaryCodec.Write(writer, fcAfdEdn);
        BinaryCodec.Write(writer, lcbAfdEdn);
        BinaryCodec.Write(writer, fcAfd);
        BinaryCodec.Write(writer, lcbAfd);
    }

    /// <summary>
    /// The last extension is not split into fields. Its 152 bytes are stored as one array, so
    /// values inside it are never read, changed or shifted by AdvanceCounters, and they round-trip
    /// byte for byte. On a short stream ReadBytes returns fewer bytes without throwing.
    /// </summary>
    private void ReadFibRgFcLcb2007(BinaryReader reader)
    {
        fibRgFcLcb2007 = reader.ReadBytes(152);
    }

    /// <summary>
    /// Writes the stored array back unchanged.
    /// </summary>
    private void WriteFibRgFcLcb2007(BinaryWriter writer)
    {
        writer.Write(fibRgFcLcb2007);
    }

    /// <summary>
    /// Overrides RecordBase's content reader and consumes the whole header in stream order: the
    /// base block, then csw and its block, then cslw and its block, then cbRgFcLcb and the 97
    /// offset table, then the extensions. ReadFibBase has to come first because it loads nFib,
    /// which the later gates test.
    /// </summary>
    protected override void ReadContent(BinaryReader reader)
    {
        ReadFibBase(reader);
        // csw, cslw and cbRgFcLcb are stored and written back, but nothing shown uses them to size
        // what follows. The block lengths come from the helper methods and from nFib.
        csw = BinaryCodec.ReadUInt16(reader);
        ReadFibRgW(reader);
        cslw = BinaryCodec.ReadUInt16(reader);
        ReadFibRgLw(reader);
        cbRgFcLcb = BinaryCodec.ReadUInt16(reader);
        ReadFibRgFcLcb97(reader);
        // The nFib thresholds rise (217, 257, 268, 274), so the extensions are cumulative. For
        // example, with nFib 260 the 97, 2000 and 2002 blocks are read, while the 2003 and 2007
        // blocks are not, because 260 is below 268. With nFib 200 only the 97 block is read.
        if (nFib >= 217)
        {
            ReadFibRgFcLcb2000(reader);
        }
        if (nFib >= 257)
        {
            ReadFibRgFcLcb2002(reader);
        }
        if (nFib >= 268)
        {
            ReadFibRgFcLcb2003(reader);
        }
        // Only a value of 274 or more also reads the trailing raw block, and by then all three
        // earlier extensions have been read.
        if (nFib >= 274)
        {
            ReadFibRgFcLcb2007(reader);
        }
    }

    /// <summary>
    /// Overrides RecordBase's content writer and emits the header in the same sequence as
    /// ReadContent. The extension blocks are chosen from the current nFib, not from what was
    /// present on input. If nFib is raised between read and write, for example from 260 to 274, the
    /// 2003 and 2007 blocks are written from whatever those fields hold at that point.
    /// </summary>
    protected override void WriteContent(BinaryWriter writer)
    {
        WriteFibBase(writer);
        BinaryCodec.Write(writer, csw);
        WriteFibRgW(writer);
        BinaryCodec.Write(writer, cslw);
        WriteFibRgLw(writer);
        BinaryCodec.Write(writer, cbRgFcLcb);
        WriteFibRgFcLcb97(writer);
        // These gates must stay identical to the ones in ReadContent. Otherwise a record that is
        // read and then written would gain or lose whole blocks.
        if (nFib >= 217)
        {
            WriteFibRgFcLcb2000(writer);
        }
        if (nFib >= 257)
        {
            WriteFibRgFcLcb2002(writer);
        }
        if (nFib >= 268)
        {
            WriteFibRgFcLcb2003(writer);
        }
        if (nFib >= 274)
        {
            WriteFibRgFcLcb2007(writer);
        }
    }

    /// <summary>
    /// Shifts stored positions after a change of delta bytes at position. Every listed fc* field
    /// that is strictly greater than position gets delta added, and the rest stay as they are. The
    /// matching lcb* lengths are never changed, so each region keeps its size and only moves. A
    /// negative delta moves the positions down. The fields are independent, so the order of the
    /// checks does not change the result.
    /// </summary>
    public void AdvanceCounters(long position, long delta)
    {
        // A worked example with position 1000 and delta 50: fcPlcfBtePapx 1200 becomes 1250, a
        // field at exactly 1000 stays at 1000 because the comparison is strict, and a field
        // holding 0 stays at 0 for any non-negative position.
        if (fcPlcfBtePapx > position) fcPlcfBtePapx += delta;
        if (fcDggInfo > position) fcDggInfo += delta;
        if (fcPlcfFldAtn > position) fcPlcfFldAtn += delta;
        if (fcPlcfFldEdn > position) fcPlcfFldEdn += delta;
        if (fcPlcfFldFtn > position) fcPlcfFldFtn += delta;
        if (fcPlcfFldHdr > position) fcPlcfFldHdr += delta;
        if (fcPlcffldHdrTxbx > position) fcPlcffldHdrTxbx += delta;
        if (fcPlcfFldMcr > position) fcPlcfFldMcr += delta;
        if (fcPlcfFldMom > position) fcPlcfFldMom += delta;
        if (fcPlcfFldTxbx > position) fcPlcfFldTxbx += delta;
        if (fcPlcocx > position) fcPlcocx += delta;
        if (fcPlcfAtnBkf > position) fcPlcfAtnBkf += delta;
        if (fcPlcfAtnBkl > position) fcPlcfAtnBkl += delta;
        if (fcPlcfBkf > position) fcPlcfBkf += delta;
        if (fcPlcfBkl > position) fcPlcfBkl += delta;
        if (fcPlcfSpl > position) fcPlcfSpl += delta;
        if (fcPlcSpaHdr > position) fcPlcSpaHdr += delta;
        if (fcPlcSpaMom > position) fcPlcSpaMom += delta;
        if (fcSttbfAtnBkmk > position) fcSttbfAtnBkmk += delta;
        if (fcSttbfBkmk > position) fcSttbfBkmk += delta;
        if (fcSttbfIntlFld > position) fcSttbfIntlFld += delta;
        if (fcCookieData > position) fcCookieData += delta;
        if (fcPlcfWkb > position) fcPlcfWkb += delta;
        if (fcPlfLfo > position) fcPlfLfo += delta;
        if (fcPlgosl > position) fcPlgosl += delta;
        if (fcSttbfAutoCaption > position) fcSttbfAutoCaption += delta;
        if (fcSttbfCaption > position) fcSttbfCaption += delta;
        if (fcSttbFnm > position) fcSttbFnm += delta;
        if (fcSttbListNames > position) fcSttbListNames += delta;
        if (fcCmds > position) fcCmds += delta;
        if (fcRouteSlip > position) fcRouteSlip += delta;
        if (fcStwUser > position) fcStwUser += delta;
        if (fcPrDrvr > position) fcPrDrvr += delta;
        if (fcPrEnvLand > position) fcPrEnvLand += delta;
        if (fcPrEnvPort > position) fcPrEnvPort += delta;
        if (fcSttbfMcr > position) fcSttbfMcr += delta;
        if (fcWss > position) fcWss += delta;
        // fcClx follows the same rule as the others. Its length lcbClx is not adjusted here, so
        // only its start moves.
        if (fcClx > position) fcClx += delta;
        if (fcPms > position) fcPms += delta;
        if (fcSttbfRMark > position) fcSttbfRMark += delta;
        if (fcSttbfFfn > position) fcSttbfFfn += delta;
        if (fcDop > position) fcDop += delta;
        if (fcSttbfAssoc > position) fcSttbfAssoc += delta;
        // These are the last offsets shifted; the later offsets are left as they are.
        if (fcUnused1 > position) fcUnused1 += delta;
        // Like every check in this method, this shift changes the in-memory field only; the new
        // value reaches the stream when WriteFibRgFcLcb97 runs during WriteContent.
        if (fcPlcfBteChpx > position) fcPlcfBteChpx += delta;
    }
}
