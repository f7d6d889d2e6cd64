/*
 * Reads and writes a fixed-order binary header record in this sequence: a base section, a
 * reserved-bytes section, a section of integers, and then a run of offset/length pairs. The middle
 * sections are each preceded by a single codec-read value, and the length of the final run depends
 * on the nFib value read near the start. Deserialize pulls each section in turn through the
 * private Read helpers, and Serialize emits the same sections through their Write twins in the
 * same order. The two paths must therefore stay in lockstep field by field. nFib is the only state
 * that decides the layout, and it is compared against four thresholds to choose which extra offset
 * blocks follow the base block. IsFlagged exposes one bit of the flags word, and SeekAndAdvance
 * shifts a fixed subset of stored offsets that lie past a given position.
 */
using System.IO;

/// <summary>
/// Holds every header field as private state between a Deserialize and a later Serialize. Serialize
/// writes back exactly what was read unless IsFlagged or SeekAndAdvance changed something in
/// between. Fields are grouped in the order they appear in the stream. Moving a declaration has no
/// effect, but reordering a Read or Write call shifts every later field.
/// </summary>
internal class BinaryRecord : SerializableBase
{
    /// <summary>
    /// The four thresholds are cumulative lower bounds on nFib. A header with nFib 257 reads the
    /// base block, then the 2000 block, then the 2002 block. It stops before the 2003 and 2007
    /// blocks because 257 is below 268. Any value below 217 gets only the base offset block. The
    /// constants must stay in ascending order for the chained if statements in Deserialize and
    /// Serialize to describe one growing layout.
    /// </summary>
    private const int Word2000Version = 217;
    private const int Word2002Version = 257;
    private const int Word2003Version = 268;
    private const int Word2007Version = 274;

    /// <summary>
    /// Selects a single bit of flags, bit 9 counting from zero. The getter tests it, and the setter
    /// turns it on with a bitwise or.
    /// </summary>
    private const int FlagMask = 0x0200;
    /// <summary>
    /// Equals the 16-bit complement of FlagMask, so and-ing with it clears bit 9 and keeps the
    /// other low 16 bits. Because the constant has no bits above 15, the same and-operation also
    /// drops any higher bits that flags may hold.
    /// </summary>
    private const int ClearFlagMask = 0xFDFF;

    /// <summary>
    /// Fields of the base section, filled by ReadFibBase in declaration order. The int-typed ones
    /// come from BinaryValueCodec.fbv, except lKey, which uses ReadInt32.
    /// </summary>
    private int wIdent;
    /// <summary>
    /// Drives the layout: the value read here decides which offset blocks Deserialize reads and
    /// which ones Serialize writes.
    /// </summary>
    private int nFib;
    private int unused;
    private int lid;
    private int pnNext;
    private int flags;
    private int nFibBack;
    private int lKey;
    /// <summary>
    /// Single raw bytes read with ReadByte, so each occupies exactly one byte in the stream.
    /// </summary>
    private byte envr;
    private byte miscFlags;
    /// <summary>
    /// Twelve opaque bytes ending the base section, kept only so they can be written back
    /// unchanged.
    /// </summary>
    private byte[] baseReserved;

    /// <summary>
    /// Value read between the base section and the reserved bytes. It is stored and written back
    /// but not consulted when reading, since the following section always takes 26 bytes plus
    /// lidFE.
    /// </summary>
    private int csw;
    /// <summary>
    /// Twenty-six opaque bytes kept for a byte-exact round trip.
    /// </summary>
    private byte[] fibRgWReserved;
    private int lidFE;

    /// <summary>
    /// Value read before the integer section. Like csw it is echoed on write, and the integer
    /// section's size is fixed by the code rather than by this value.
    /// </summary>
    private int cslw;
    /// <summary>
    /// Held as long because BinaryValueCodec.fbu returns a value that is assigned to long fields
    /// throughout this class.
    /// </summary>
    private long cbMac;
    private byte[] fibRgLwReserved;
    /// <summary>
    /// Counts read as plain four-byte integers with ReadInt32, unlike the codec-read values around
    /// them. The writer uses BinaryWriter.Write(int) for each, so the width matches on both sides.
    /// </summary>
    private int ccpText;
    private int ccpFtn;
    private int ccpHdd;
    /// <summary>
    /// A single reserved integer placed between ccpHdd and ccpAtn. It must keep its slot, or every
    /// count after it would be read one position off.
    /// </summary>
    private int fibRgLwReserved3;
    private int ccpAtn;
    private int ccpEdn;
    private int ccpTxbx;
    private int ccpHdrTxbx;
    /// <summary>
    /// Forty-four opaque bytes closing the integer section, preserved as read.
    /// </summary>
    private byte[] fibRgLwReservedTail;

    /// <summary>
    /// Value read just before the offset blocks and written back unchanged. Which blocks follow is
    /// decided by nFib alone, not by this value.
    /// </summary>
    private int cbRgFcLcb;

    /// <summary>
    /// Offset/length pairs of the base block, all read with fbu and written with fbt. Each fc field
    /// is a position and its lcb twin a length. SeekAndAdvance only ever touches fc fields, so
    /// lengths keep their values when offsets move.
    /// </summary>
    private long fcStshfOrig, lcbStshfOrig;
    private long fcStshf, lcbStshf;
    private long fcPlcffndRef, lcbPlcffndRef;
    private long fcPlcffndTxt, lcbPlcffndTxt;
    private long fcPlcfandRef, lcbPlcfandRef;
    private long fcPlcfandTxt, lcbPlcfandTxt;
    private long fcPlcfSed, lcbPlcfSed;
    private long fcPlcPad, lcbPlcPad;
    private long fcPlcfPhe, lcbPlcfPhe;
    private long fcSttbfGlsy, lcbSttbfGlsy;
    private long fcPlcfGlsy, lcbPlcfGlsy;
    private long fcPlcfHdd, lcbPlcfHdd;
    private long fcPlcfBteChpx, lcbPlcfBteChpx;
    private long fcPlcfBtePapx, lcbPlcfBtePapx;
    private long fcPlcfSea, lcbPlcfSea;
    private long fcSttbfFfn, lcbSttbfFfn;
    private long fcPlcfFldMom, lcbPlcfFldMom;
    private long fcPlcfFldHdr, lcbPlcfFldHdr;
    private long fcPlcfFldFtn, lcbPlcfFldFtn;
    private long fcPlcfFldAtn, lcbPlcfFldAtn;
    private long fcPlcfFldMcr, lcbPlcfFldMcr;
    private long fcSttbfBkmk, lcbSttbfBkmk;
    private long fcPlcfBkf, lcbPlcfBkf;
    private long fcPlcfBkl, lcbPlcfBkl;
    private long fcCmds, lcbCmds;
    /// <summary>
    /// Pairs named as unused are still read and written so that every pair after them keeps its
    /// position in the stream.
    /// </summary>
    private long fcUnused1, lcbUnused1;
    private long fcSttbfMcr, lcbSttbfMcr;
    private long fcPrDrvr, lcbPrDrvr;
    private long fcPrEnvPort, lcbPrEnvPort;
    private long fcPrEnvLand, lcbPrEnvLand;
    private long fcWss, lcbWss;
    private long fcDop, lcbDop;
    private long fcSttbfAssoc, lcbSttbfAssoc;
    private long fcClx, lcbClx;
    private long fcPlcfPgdFtn, lcbPlcfPgdFtn;
    private long fcAutosaveSource, lcbAutosaveSource;
    private long fcGrpXstAtnOwners, lcbGrpXstAtnOwners;
    private long fcSttbfAtnBkmk, lcbSttbfAtnBkmk;
    private long fcUnused2, lcbUnused2;
    private long fcUnused3, lcbUnused3;
    private long fcPlcSpaMom, lcbPlcSpaMom;
    private long fcPlcSpaHdr, lcbPlcSpaHdr;
    private long fcPlcfAtnBkf, lcbPlcfAtnBkf;
    private long fcPlcfAtnBkl, lcbPlcfAtnBkl;
    private long fcPms, lcbPms;
    private long fcFormFldSttbs, lcbFormFldSttbs;
    private long fcPlcfendRef, lcbPlcfendRef;
    private long fcPlcfendTxt, lcbPlcfendTxt;
    private long fcPlcfFldEdn, lcbPlcfFldEdn;
    private long fcUnused4, lcbUnused4;
    private long fcDggInfo, lcbDggInfo;
    private long fcSttbfRMark, lcbSttbfRMark;
    private long fcSttbfCaption, lcbSttbfCaption;
    private long fcSttbfAutoCaption, lcbSttbfAutoCaption;
    private long fcPlcfWkb, lcbPlcfWkb;
    private long fcPlcfSpl, lcbPlcfSpl;
    private long fcPlcftxbxTxt, lcbPlcftxbxTxt;
    private long fcPlcfFldTxbx, lcbPlcfFldTxbx;
    private long fcPlcfHdrtxbxTxt, lcbPlcfHdrtxbxTxt;
    private long fcPlcffldHdrTxbx, lcbPlcffldHdrTxbx;
    private long fcStwUser, lcbStwUser;
    private long fcSttbTtmbd, lcbSttbTtmbd;
    private long fcCookieData, lcbCookieData;
    private long fcPgdMotherOldOld, lcbPgdMotherOldOld;
    private long fcBkdMotherOldOld, lcbBkdMotherOldOld;
    private long fcPgdFtnOldOld, lcbPgdFtnOldOld;
    private long fcBkdFtnOldOld, lcbBkdFtnOldOld;
    private long fcPgdEdnOldOld, lcbPgdEdnOldOld;
    private long fcBkdEdnOldOld, lcbBkdEdnOldOld;
    private long fcSttbfIntlFld, lcbSttbfIntlFld;
    private long fcRouteSlip, lcbRouteSlip;
    private long fcSttbSavedBy, lcbSttbSavedBy;
    private long fcSttbFnm, lcbSttbFnm;
    private long fcPlfLst, lcbPlfLst;
    private long fcPlfLfo, lcbPlfLfo;
    private long fcPlcfTxbxBkd, lcbPlcfTxbxBkd;
    private long fcPlcfTxbxHdrBkd, lcbPlcfTxbxHdrBkd;
    private long fcDocUndoWord9, lcbDocUndoWord9;
    private long fcRgbUse, lcbRgbUse;
    private long fcUsp, lcbUsp;
    private long fcUskf, lcbUskf;
    private long fcPlcupcRgbUse, lcbPlcupcRgbUse;
    private long fcPlcupcUsp, lcbPlcupcUsp;
    private long fcSttbGlsyStyle, lcbSttbGlsyStyle;
    private long fcPlgosl, lcbPlgosl;
    private long fcPlcocx, lcbPlcocx;
    private long fcPlcfBteLvc, lcbPlcfBteLvc;
    /// <summary>
    /// These two values sit between the fcPlcfBteLvc and fcPlcfLvcPre10 pairs and are read the same
    /// way as an fc/lcb pair. Their slot must be kept for the later pairs to line up.
    /// </summary>
    private long dwLowDateTime, dwHighDateTime;
    private long fcPlcfLvcPre10, lcbPlcfLvcPre10;
    private long fcPlcfAsumy, lcbPlcfAsumy;
    private long fcPlcfGram, lcbPlcfGram;
    private long fcSttbListNames, lcbSttbListNames;
    private long fcSttbfUssr, lcbSttbfUssr;

    /// <summary>
    /// Pairs of the 2000 block, present only when nFib is at least 217. They follow the base block
    /// directly.
    /// </summary>
    private long fcPlcfTch, lcbPlcfTch;
    private long fcRmdThreading, lcbRmdThreading;
    private long fcMid, lcbMid;
    private long fcSttbRgtplc, lcbSttbRgtplc;
    private long fcMsoEnvelope, lcbMsoEnvelope;
    private long fcPlcfLad, lcbPlcfLad;
    private long fcRgDofr, lcbRgDofr;
    private long fcPlcosl, lcbPlcosl;
    private long fcPlcfCookieOld, lcbPlcfCookieOld;
    private long fcPgdMotherOld, lcbPgdMotherOld;
    private long fcBkdMotherOld, lcbBkdMotherOld;
    private long fcPgdFtnOld, lcbPgdFtnOld;
    private long fcBkdFtnOld, lcbBkdFtnOld;
    private long fcPgdEdnOld, lcbPgdEdnOld;
    private long fcBkdEdnOld, lcbBkdEdnOld;

    /// <summary>
    /// Pairs of the 2002 block, present only when nFib is at least 257. They come after the 2000
    /// block, which is always present whenever this one is.
    /// </summary>
    private long fcUnusedXp1, lcbUnusedXp1;
    private long fcPlcfPgp, lcbPlcfPgp;
    private long fcPlcfuim, lcbPlcfuim;
    private long fcPlfguidUim, lcbPlfguidUim;
    private long fcAtrdExtra, lcbAtrdExtra;
    private long fcPlrsid, lcbPlrsid;
    private long fcSttbfBkmkFactoid, lcbSttbfBkmkFactoid;
    private long fcPlcfBkfFactoid, lcbPlcfBkfFactoid;
    private long fcPlcfcookie, lcbPlcfcookie;
    private long fcPlcfBklFactoid, lcbPlcfBklFactoid;
    private long fcFactoidData, lcbFactoidData;
    private long fcDocUndo, lcbDocUndo;
    private long fcSttbfBkmkFcc, lcbSttbfBkmkFcc;
    private long fcPlcfBkfFcc, lcbPlcfBkfFcc;
    private long fcPlcfBklFcc, lcbPlcfBklFcc;
    private long fcSttbfbkmkBPRepairs, lcbSttbfbkmkBPRepairs;
    private long fcPlcfbkfBPRepairs, lcbPlcfbkfBPRepairs;
    private long fcPlcfbklBPRepairs, lcbPlcfbklBPRepairs;
    private long fcPmsNew, lcbPmsNew;
    private long fcODSO, lcbODSO;
    private long fcPlcfpmiOldXP, lcbPlcfpmiOldXP;
    private long fcPlcfpmiNewXP, lcbPlcfpmiNewXP;
    private long fcPlcfpmiMixedXP, lcbPlcfpmiMixedXP;
    private long fcUnusedXp2, lcbUnusedXp2;
    private long fcPlcffactoid, lcbPlcffactoid;
    private long fcPlcflvcOldXP, lcbPlcflvcOldXP;
    private long fcPlcflvcNewXP, lcbPlcflvcNewXP;
    private long fcPlcflvcMixedXP, lcbPlcflvcMixedXP;

    /// <summary>
    /// Pairs of the 2003 block, present only when nFib is at least 268.
    /// </summary>
    private long fcHplxsdr, lcbHplxsdr;
    private long fcSttbfBkmkSdt, lcbSttbfBkmkSdt;
    private long fcPlcfBkfSdt, lcbPlcfBkfSdt;
    private long fcPlcfBklSdt, lcbPlcfBklSdt;
    private long fcCustomXForm, lcbCustomXForm;
    private long fcSttbfBkmkProt, lcbSttbfBkmkProt;
    private long fcPlcfBkfProt, lcbPlcfBkfProt;
    private long fcPlcfBklProt, lcbPlcfBklProt;
    private long fcSttbProtUser, lcbSttbProtUser;
    private long fcUnused2003, lcbUnused2003;
    private long fcPlcfpmiOld, lcbPlcfpmiOld;
    private long fcPlcfpmiOldInline, lcbPlcfpmiOldInline;
    private long fcPlcfpmiNew, lcbPlcfpmiNew;
    private long fcPlcfpmiNewInline, lcbPlcfpmiNewInline;
    private long fcPlcflvcOld, lcbPlcflvcOld;
    private long fcPlcflvcOldInline, lcbPlcflvcOldInline;
    private long fcPlcflvcNew, lcbPlcflvcNew;
    private long fcPlcflvcNewInline, lcbPlcflvcNewInline;
    private long fcPgdMother, lcbPgdMother;
    private long fcBkdMother, lcbBkdMother;
    private long fcAfdMother, lcbAfdMother;
    private long fcPgdFtn, lcbPgdFtn;
    private long fcBkdFtn, lcbBkdFtn;
    private long fcAfdFtn, lcbAfdFtn;
    private long fcPgdEdn, lcbPgdEdn;
    private long fcBkdEdn, lcbBkdEdn;
    private long fcAfdEdn, lcbAfdEdn;
    private long fcAfd, lcbAfd;

    /// <summary>
    /// The 2007 block is kept as 152 raw bytes rather than parsed, and is only filled when nFib is
    /// at least 274. For lower versions it stays null, and Serialize never writes it because the
    /// same threshold guards both sides.
    /// </summary>
    private byte[] fibRgFcLcb2007;

    /// <summary>
    /// Reads and sets bit 9 of flags in place. Serialize writes the flags word, so a change made
    /// here appears in the next output.
    /// </summary>
    public bool IsFlagged
    {
        get
        {
            // Tests the bit only. For flags 0x0A00, 0x0A00 & 0x0200 is 0x0200, which equals the
            // mask, so the getter returns true; for 0x0800 the and-result is 0 and it returns
            // false.
            return (flags & FlagMask) == FlagMask;
        }
        set
        {
            // Setting true ors the mask in and returns early, leaving every other bit as it was.
            // Starting from 0x0800 gives 0x0A00.
            if (value)
            {
                flags |= FlagMask;
                return;
            }
            // Clearing ands with 0xFDFF. From 0x0A00 this gives 0x0800, and any bit above bit 15
            // in flags is also cleared by the same mask.
            flags &= ClearFlagMask;
        }
    }

    /// <summary>
    /// Reads the base section in its fixed order. The first seven values use BinaryValueCodec.fbv,
    /// then lKey uses ReadInt32, then two single bytes, then twelve reserved bytes. WriteFibBase
    /// emits the same sequence.
    /// </summary>
    private void ReadFibBase(BinaryReader reader)
    {
        wIdent = BinaryValueCodec.fbv(reader);
        // nFib must be read here, before any later block, because Deserialize branches on it once
        // the base offset block is done.
        nFib = BinaryValueCodec.fbv(reader);
        unused = BinaryValueCodec.fbv(reader);
        lid = BinaryValueCodec.fbv(reader);
        pnNext = BinaryValueCodec.fbv(reader);
        flags = BinaryValueCodec.fbv(reader);
        nFibBack = BinaryValueCodec.fbv(reader);
        // Read with ReadInt32 rather than through the codec, so it always takes four little-endian
        // bytes. WriteFibBase pairs it with writer.Write(int).
        lKey = reader.ReadInt32();
        envr = reader.ReadByte();
        miscFlags = reader.ReadByte();
        // ReadBytes returns a shorter array if the stream ends first. The array is then stored
        // as-is, and the write side emits whatever length was read.
        baseReserved = reader.ReadBytes(12);
    }

    /// <summary>
    /// Mirrors ReadFibBase call for call. The fbv reads are matched by fbt writes, lKey by
    /// Write(int), and the two bytes by Write(byte). The reserved array is written last.
    /// </summary>
    private void WriteFibBase(BinaryWriter writer)
    {
        BinaryValueCodec.fbt(writer, wIdent);
        BinaryValueCodec.fbt(writer, nFib);
        BinaryValueCodec.fbt(writer, unused);
        BinaryValueCodec.fbt(writer, lid);
        BinaryValueCodec.fbt(writer, pnNext);
        BinaryValueCodec.fbt(writer, flags);
        BinaryValueCodec.fbt(writer, nFibBack);
        writer.Write(lKey);
        writer.Write(envr);
        writer.Write(miscFlags);
        // BinaryWriter.Write(byte[]) rejects null. Serialize therefore expects baseReserved to
        // have been filled, as Deserialize does, before it runs on a freshly constructed record.
        writer.Write(baseReserved);
    }

    /// <summary>
    /// Reads the reserved-bytes section: a fixed 26 bytes, then lidFE through the codec.
    /// </summary>
    private void ReadFibRgW(BinaryReader reader)
    {
        fibRgWReserved = reader.ReadBytes(26);
        // lidFE comes after the reserved bytes, so its position depends on that fixed count of 26.
        lidFE = BinaryValueCodec.fbv(reader);
    }

    /// <summary>
    /// Writes the reserved bytes first and lidFE second, matching ReadFibRgW. fibRgWReserved must
    /// be non-null here for the same reason as baseReserved.
    /// </summary>
    private void WriteFibRgW(BinaryWriter writer)
    {
        writer.Write(fibRgWReserved);
        BinaryValueCodec.fbt(writer, lidFE);
    }

    /// <summary>
    /// Reads the integer section. First comes cbMac through the codec, then eight reserved bytes,
    /// then eight four-byte integers, then 44 reserved bytes. WriteFibRgLw must use the same order
    /// and the same read/write pairing for each item.
    /// </summary>
    private void ReadFibRgLw(BinaryReader reader)
    {
        // The only codec-read value in this section. Everything after it uses raw ReadInt32 or
        // ReadBytes.
        cbMac = BinaryValueCodec.fbu(reader);
        fibRgLwReserved = reader.ReadBytes(8);
        // From here through ccpHdrTxbx, each value takes exactly four bytes regardless of what the
        // codec does elsewhere.
        ccpText = reader.ReadInt32();
        ccpFtn = reader.ReadInt32();
        ccpHdd = reader.ReadInt32();
        fibRgLwReserved3 = reader.ReadInt32();
        ccpAtn = reader.ReadInt32();
        ccpEdn = reader.ReadInt32();
        ccpTxbx = reader.ReadInt32();
        ccpHdrTxbx = reader.ReadInt32();
        // Consumes the fixed 44-byte tail so that the next value read in Deserialize, cbRgFcLcb,
        // starts in the right place.
        fibRgLwReservedTail = reader.ReadBytes(44);
    }

    /// <summary>
    /// Writes the integer section in the same order as ReadFibRgLw. cbMac goes through fbt, the
    /// counts through Write(int), and the two reserved arrays through Write(byte[]).
    /// </summary>
    private void WriteFibRgLw(BinaryWriter writer)
    {
        BinaryValueCodec.fbt(writer, cbMac);
        writer.Write(fibRgLwReserved);
        writer.Write(ccpText);
        writer.Write(ccpFtn);
        writer.Write(ccpHdd);
        writer.Write(fibRgLwReserved3);
        writer.Write(ccpAtn);
        writer.Write(ccpEdn);
        writer.Write(ccpTxbx);
        writer.Write(ccpHdrTxbx);
        writer.Write(fibRgLwReservedTail);
    }

    /// <summary>
    /// Reads the 93 fc/lcb pairs of the base block, dwLowDateTime and dwHighDateTime included. Each
    /// value goes through fbu. The pair order defines the stream layout and is matched line for
    /// line by WriteFibRgFcLcb97.
    /// </summary>
    private void ReadFibRgFcLcb97(BinaryReader reader)
    {
        fcStshfOrig = BinaryValueCodec.fbu(reader);
        lcbStshfOrig = BinaryValueCodec.fbu(reader);
        fcStshf = BinaryValueCodec.fbu(reader);
        lcbStshf = BinaryValueCodec.fbu(reader);
        fcPlcffndRef = BinaryValueCodec.fbu(reader);
        lcbPlcffndRef = BinaryValueCodec.fbu(reader);
        fcPlcffndTxt = BinaryValueCodec.fbu(reader);
        lcbPlcffndTxt = BinaryValueCodec.fbu(reader);
        fcPlcfandRef = BinaryValueCodec.fbu(reader);
        lcbPlcfandRef = BinaryValueCodec.fbu(reader);
        fcPlcfandTxt = BinaryValueCodec.fbu(reader);
        lcbPlcfandTxt = BinaryValueCodec.fbu(reader);
        fcPlcfSed = BinaryValueCodec.fbu(reader);
        lcbPlcfSed = BinaryValueCodec.fbu(reader);
        fcPlcPad = BinaryValueCodec.fbu(reader);
        lcbPlcPad = BinaryValueCodec.fbu(reader);
        fcPlcfPhe = BinaryValueCodec.fbu(reader);
        lcbPlcfPhe = BinaryValueCodec.fbu(reader);
        fcSttbfGlsy = BinaryValueCodec.fbu(reader);
        lcbSttbfGlsy = BinaryValueCodec.fbu(reader);
        fcPlcfGlsy = BinaryValueCodec.fbu(reader);
        lcbPlcfGlsy = BinaryValueCodec.fbu(reader);
        fcPlcfHdd = BinaryValueCodec.fbu(reader);
        lcbPlcfHdd = BinaryValueCodec.fbu(reader);
        fcPlcfBteChpx = BinaryValueCodec.fbu(reader);
        lcbPlcfBteChpx = BinaryValueCodec.fbu(reader);
        fcPlcfBtePapx = BinaryValueCodec.fbu(reader);
        lcbPlcfBtePapx = BinaryValueCodec.fbu(reader);
        fcPlcfSea = BinaryValueCodec.fbu(reader);
        lcbPlcfSea = BinaryValueCodec.fbu(reader);
        fcSttbfFfn = BinaryValueCodec.fbu(reader);
        lcbSttbfFfn = BinaryValueCodec.fbu(reader);
        fcPlcfFldMom = BinaryValueCodec.fbu(reader);
        lcbPlcfFldMom = BinaryValueCodec.fbu(reader);
        fcPlcfFldHdr = BinaryValueCodec.fbu(reader);
        lcbPlcfFldHdr = BinaryValueCodec.fbu(reader);
        fcPlcfFldFtn = BinaryValueCodec.fbu(reader);
        lcbPlcfFldFtn = BinaryValueCodec.fbu(reader);
        fcPlcfFldAtn = BinaryValueCodec.fbu(reader);
        lcbPlcfFldAtn = BinaryValueCodec.fbu(reader);
        fcPlcfFldMcr = BinaryValueCodec.fbu(reader);
        lcbPlcfFldMcr = BinaryValueCodec.fbu(reader);
        fcSttbfBkmk = BinaryValueCodec.fbu(reader);
        lcbSttbfBkmk = BinaryValueCodec.fbu(reader);
        fcPlcfBkf = BinaryValueCodec.fbu(reader);
        lcbPlcfBkf = BinaryValueCodec.fbu(reader);
        fcPlcfBkl = BinaryValueCodec.fbu(reader);
        lcbPlcfBkl = BinaryValueCodec.fbu(reader);
        fcCmds = BinaryValueCodec.fbu(reader);
        lcbCmds = BinaryValueCodec.fbu(reader);
        fcUnused1 = BinaryValueCodec.fbu(reader);
        lcbUnused1 = BinaryValueCodec.fbu(reader);
        fcSttbfMcr = BinaryValueCodec.fbu(reader);
        lcbSttbfMcr = BinaryValueCodec.fbu(reader);
        fcPrDrvr = BinaryValueCodec.fbu(reader);
        lcbPrDrvr = BinaryValueCodec.fbu(reader);
        fcPrEnvPort = BinaryValueCodec.fbu(reader);
        lcbPrEnvPort = BinaryValueCodec.fbu(reader);
        fcPrEnvLand = BinaryValueCodec.fbu(reader);
        lcbPrEnvLand = BinaryValueCodec.fbu(reader);
        fcWss = BinaryValueCodec.fbu(reader);
        lcbWss = BinaryValueCodec.fbu(reader);
        fcDop = BinaryValueCodec.fbu(reader);
        lcbDop = BinaryValueCodec.fbu(reader);
        fcSttbfAssoc = BinaryValueCodec.fbu(reader);
        lcbSttbfAssoc = BinaryValueCodec.fbu(reader);
        fcClx = BinaryValueCodec.fbu(reader);
        lcbClx = BinaryValueCodec.fbu(reader);
        fcPlcfPgdFtn = BinaryValueCodec.fbu(reader);
        lcbPlcfPgdFtn = BinaryValueCodec.fbu(reader);
        fcAutosaveSource = BinaryValueCodec.fbu(reader);
        lcbAutosaveSource = BinaryValueCodec.fbu(reader);
        fcGrpXstAtnOwners = BinaryValueCodec.fbu(reader);
        lcbGrpXstAtnOwners = BinaryValueCodec.fbu(reader);
        fcSttbfAtnBkmk = BinaryValueCodec.fbu(reader);
        lcbSttbfAtnBkmk = BinaryValueCodec.fbu(reader);
        fcUnused2 = BinaryValueCodec.fbu(reader);
        lcbUnused2 = BinaryValueCodec.fbu(reader);
        fcUnused3 = BinaryValueCodec.fbu(reader);
        lcbUnused3 = BinaryValueCodec.fbu(reader);
        fcPlcSpaMom = BinaryValueCodec.fbu(reader);
        lcbPlcSpaMom = BinaryValueCodec.fbu(reader);
        fcPlcSpaHdr = BinaryValueCodec.fbu(reader);
        lcbPlcSpaHdr = BinaryValueCodec.fbu(reader);
        fcPlcfAtnBkf = BinaryValueCodec.fbu(reader);
        lcbPlcfAtnBkf = BinaryValueCodec.fbu(reader);
        fcPlcfAtnBkl = BinaryValueCodec.fbu(reader);
        lcbPlcfAtnBkl = BinaryValueCodec.fbu(reader);
        fcPms = BinaryValueCodec.fbu(reader);
        lcbPms = BinaryValueCodec.fbu(reader);
        fcFormFldSttbs = BinaryValueCodec.fbu(reader);
        lcbFormFldSttbs = BinaryValueCodec.fbu(reader);
        fcPlcfendRef = BinaryValueCodec.fbu(reader);
        lcbPlcfendRef = BinaryValueCodec.fbu(reader);
        fcPlcfendTxt = BinaryValueCodec.fbu(reader);
        lcbPlcfendTxt = BinaryValueCodec.fbu(reader);
        fcPlcfFldEdn = BinaryValueCodec.fbu(reader);
        lcbPlcfFldEdn = BinaryValueCodec.fbu(reader);
        fcUnused4 = BinaryValueCodec.fbu(reader);
        lcbUnused4 = BinaryValueCodec.fbu(reader);
        fcDggInfo = BinaryValueCodec.fbu(reader);
        lcbDggInfo = BinaryValueCodec.fbu(reader);
        fcSttbfRMark = BinaryValueCodec.fbu(reader);
        lcbSttbfRMark = BinaryValueCodec.fbu(reader);
        fcSttbfCaption = BinaryValueCodec.fbu(reader);
        lcbSttbfCaption = BinaryValueCodec.fbu(reader);
        fcSttbfAutoCaption = BinaryValueCodec.fbu(reader);
        lcbSttbfAutoCaption = BinaryValueCodec.fbu(reader);
        fcPlcfWkb = BinaryValueCodec.fbu(reader);
        lcbPlcfWkb = BinaryValueCodec.fbu(reader);
        fcPlcfSpl = BinaryValueCodec.fbu(reader);
        lcbPlcfSpl = BinaryValueCodec.fbu(reader);
        fcPlcftxbxTxt = BinaryValueCodec.fbu(reader);
        lcbPlcftxbxTxt = BinaryValueCodec.fbu(reader);
        fcPlcfFldTxbx = BinaryValueCodec.fbu(reader);
        lcbPlcfFldTxbx = BinaryValueCodec.fbu(reader);
        fcPlcfHdrtxbxTxt = BinaryValueCodec.fbu(reader);
        lcbPlcfHdrtxbxTxt = BinaryValueCodec.fbu(reader);
        fcPlcffldHdrTxbx = BinaryValueCodec.fbu(reader);
        lcbPlcffldHdrTxbx = BinaryValueCodec.fbu(reader);
        fcStwUser = BinaryValueCodec.fbu(reader);
        lcbStwUser = BinaryValueCodec.fbu(reader);
        fcSttbTtmbd = BinaryValueCodec.fbu(reader);
        lcbSttbTtmbd = BinaryValueCodec.fbu(reader);
        fcCookieData = BinaryValueCodec.fbu(reader);
        lcbCookieData = BinaryValueCodec.fbu(reader);
        fcPgdMotherOldOld = BinaryValueCodec.fbu(reader);
        lcbPgdMotherOldOld = BinaryValueCodec.fbu(reader);
        fcBkdMotherOldOld = BinaryValueCodec.fbu(reader);
        lcbBkdMotherOldOld = BinaryValueCodec.fbu(reader);
        fcPgdFtnOldOld = BinaryValueCodec.fbu(reader);
        lcbPgdFtnOldOld = BinaryValueCodec.fbu(reader);
        fcBkdFtnOldOld = BinaryValueCodec.fbu(reader);
        lcbBkdFtnOldOld = BinaryValueCodec.fbu(reader);
        fcPgdEdnOldOld = BinaryValueCodec.fbu(reader);
        lcbPgdEdnOldOld = BinaryValueCodec.fbu(reader);
        fcBkdEdnOldOld = BinaryValueCodec.fbu(reader);
        lcbBkdEdnOldOld = BinaryValueCodec.fbu(reader);
        fcSttbfIntlFld = BinaryValueCodec.fbu(reader);
        lcbSttbfIntlFld = BinaryValueCodec.fbu(reader);
        fcRouteSlip = BinaryValueCodec.fbu(reader);
        lcbRouteSlip = BinaryValueCodec.fbu(reader);
        fcSttbSavedBy = BinaryValueCodec.fbu(reader);
        lcbSttbSavedBy = BinaryValueCodec.fbu(reader);
        fcSttbFnm = BinaryValueCodec.fbu(reader);
        lcbSttbFnm = BinaryValueCodec.fbu(reader);
        fcPlfLst = BinaryValueCodec.fbu(reader);
        lcbPlfLst = BinaryValueCodec.fbu(reader);
        fcPlfLfo = BinaryValueCodec.fbu(reader);
        lcbPlfLfo = BinaryValueCodec.fbu(reader);
        fcPlcfTxbxBkd = BinaryValueCodec.fbu(reader);
        lcbPlcfTxbxBkd = BinaryValueCodec.fbu(reader);
        fcPlcfTxbxHdrBkd = BinaryValueCodec.fbu(reader);
        lcbPlcfTxbxHdrBkd = BinaryValueCodec.fbu(reader);
        fcDocUndoWord9 = BinaryValueCodec.fbu(reader);
        lcbDocUndoWord9 = BinaryValueCodec.fbu(reader);
        fcRgbUse = BinaryValueCodec.fbu(reader);
        lcbRgbUse = BinaryValueCodec.fbu(reader);
        fcUsp = BinaryValueCodec.fbu(reader);
        lcbUsp = BinaryValueCodec.fbu(reader);
        fcUskf = BinaryValueCodec.fbu(reader);
        lcbUskf = BinaryValueCodec.fbu(reader);
        fcPlcupcRgbUse = BinaryValueCodec.fbu(reader);
        lcbPlcupcRgbUse = BinaryValueCodec.fbu(reader);
        fcPlcupcUsp = BinaryValueCodec.fbu(reader);
        lcbPlcupcUsp = BinaryValueCodec.fbu(reader);
        fcSttbGlsyStyle = BinaryValueCodec.fbu(reader);
        lcbSttbGlsyStyle = BinaryValueCodec.fbu(reader);
        fcPlgosl = BinaryValueCodec.fbu(reader);
        lcbPlgosl = BinaryValueCodec.fbu(reader);
        fcPlcocx = BinaryValueCodec.fbu(reader);
        lcbPlcocx = BinaryValueCodec.fbu(reader);
        fcPlcfBteLvc = BinaryValueCodec.fbu(reader);
        lcbPlcfBteLvc = BinaryValueCodec.fbu(reader);
        // These two values take the place of one pair in the sequence. Dropping or moving them
        // would misalign every pair read after them.
        dwLowDateTime = BinaryValueCodec.fbu(reader);
        dwHighDateTime = BinaryValueCodec.fbu(reader);
        fcPlcfLvcPre10 = BinaryValueCodec.fbu(reader);
        lcbPlcfLvcPre10 = BinaryValueCodec.fbu(reader);
        fcPlcfAsumy = BinaryValueCodec.fbu(reader);
        lcbPlcfAsumy = BinaryValueCodec.fbu(reader);
        fcPlcfGram = BinaryValueCodec.fbu(reader);
        lcbPlcfGram = BinaryValueCodec.fbu(reader);
        fcSttbListNames = BinaryValueCodec.fbu(reader);
        lcbSttbListNames = BinaryValueCodec.fbu(reader);
        fcSttbfUssr = BinaryValueCodec.fbu(reader);
        // Last value of the base block. Deserialize reads the versioned blocks right after this,
        // starting with the 2000 block when nFib allows.
        lcbSttbfUssr = BinaryValueCodec.fbu(reader);
    }

    /// <summary>
    /// Writes the base-block pairs with fbt in exactly the order ReadFibRgFcLcb97 reads them. Any
    /// offset changed by SeekAndAdvance is emitted here.
    /// </summary>
    private void WriteFibRgFcLcb97(BinaryWriter writer)
    {
        BinaryValueCodec.fbt(writer, fcStshfOrig);
        BinaryValueCodec.fbt(writer, lcbStshfOrig);
        BinaryValueCodec.fbt(writer, fcStshf);
        BinaryValueCodec.fbt(writer, lcbStshf);
        BinaryValueCodec.fbt(writer, fcPlcffndRef);
        BinaryValueCodec.fbt(writer, lcbPlcffndRef);
        BinaryValueCodec.fbt(writer, fcPlcffndTxt);
        BinaryValueCodec.fbt(writer, lcbPlcffndTxt);
        BinaryValueCodec.fbt(writer, fcPlcfandRef);
        BinaryValueCodec.fbt(writer, lcbPlcfandRef);
        BinaryValueCodec.fbt(writer, fcPlcfandTxt);
        BinaryValueCodec.fbt(writer, lcbPlcfandTxt);
        BinaryValueCodec.fbt(writer, fcPlcfSed);
        BinaryValueCodec.fbt(writer, lcbPlcfSed);
        BinaryValueCodec.fbt(writer, fcPlcPad);
        BinaryValueCodec.fbt(writer, lcbPlcPad);
        BinaryValueCodec.fbt(writer, fcPlcfPhe);
        BinaryValueCodec.fbt(writer, lcbPlcfPhe);
        BinaryValueCodec.fbt(writer, fcSttbfGlsy);
        BinaryValueCodec.fbt(writer, lcbSttbfGlsy);
        BinaryValueCodec.fbt(writer, fcPlcfGlsy);
        BinaryValueCodec.fbt(writer, lcbPlcfGlsy);
        BinaryValueCodec.fbt(writer, fcPlcfHdd);
        BinaryValueCodec.fbt(writer, lcbPlcfHdd);
        BinaryValueCodec.fbt(writer, fcPlcfBteChpx);
        BinaryValueCodec.fbt(writer, lcbPlcfBteChpx);
        BinaryValueCodec.fbt(writer, fcPlcfBtePapx);
        BinaryValueCodec.fbt(writer, lcbPlcfBtePapx);
        BinaryValueCodec.fbt(writer, fcPlcfSea);
        BinaryValueCodec.fbt(writer, lcbPlcfSea);
        BinaryValueCodec.fbt(writer, fcSttbfFfn);
        BinaryValueCodec.fbt(writer, lcbSttbfFfn);
        BinaryValueCodec.fbt(writer, fcPlcfFldMom);
        BinaryValueCodec.fbt(writer, lcbPlcfFldMom);
        BinaryValueCodec.fbt(writer, fcPlcfFldHdr);
        BinaryValueCodec.fbt(writer, lcbPlcfFldHdr);
        BinaryValueCodec.fbt(writer, fcPlcfFldFtn);
        BinaryValueCodec.fbt(writer, lcbPlcfFldFtn);
        BinaryValueCodec.fbt(writer, fcPlcfFldAtn);
        BinaryValueCodec.fbt(writer, lcbPlcfFldAtn);
        BinaryValueCodec.fbt(writer, fcPlcfFldMcr);
        BinaryValueCodec.fbt(writer, lcbPlcfFldMcr);
        BinaryValueCodec.fbt(writer, fcSttbfBkmk);
        BinaryValueCodec.fbt(writer, lcbSttbfBkmk);
        BinaryValueCodec.fbt(writer, fcPlcfBkf);
        BinaryValueCodec.fbt(writer, lcbPlcfBkf);
        BinaryValueCodec.fbt(writer, fcPlcfBkl);
        BinaryValueCodec.fbt(writer, lcbPlcfBkl);
        BinaryValueCodec.fbt(writer, fcCmds);
        BinaryValueCodec.fbt(writer, lcbCmds);
        BinaryValueCodec.fbt(writer, fcUnused1);
        BinaryValueCodec.fbt(writer, lcbUnused1);
        BinaryValueCodec.fbt(writer, fcSttbfMcr);
        BinaryValueCodec.fbt(writer, lcbSttbfMcr);
        BinaryValueCodec.fbt(writer, fcPrDrvr);
        BinaryValueCodec.fbt(writer, lcbPrDrvr);
        BinaryValueCodec.fbt(writer, fcPrEnvPort);
        BinaryValueCodec.fbt(writer, lcbPrEnvPort);
        BinaryValueCodec.fbt(writer, fcPrEnvLand);
        BinaryValueCodec.fbt(writer, lcbPrEnvLand);
        BinaryValueCodec.fbt(writer, fcWss);
        BinaryValueCodec.fbt(writer, lcbWss);
        BinaryValueCodec.fbt(writer, fcDop);
        BinaryValueCodec.fbt(writer, lcbDop);
        BinaryValueCodec.fbt(writer, fcSttbfAssoc);
        BinaryValueCodec.fbt(writer, lcbSttbfAssoc);
        BinaryValueCodec.fbt(writer, fcClx);
        BinaryValueCodec.fbt(writer, lcbClx);
        BinaryValueCodec.fbt(writer, fcPlcfPgdFtn);
        BinaryValueCodec.fbt(writer, lcbPlcfPgdFtn);
        BinaryValueCodec.fbt(writer, fcAutosaveSource);
        BinaryValueCodec.fbt(writer, lcbAutosaveSource);
        BinaryValueCodec.fbt(writer, fcGrpXstAtnOwners);
        BinaryValueCodec.fbt(writer, lcbGrpXstAtnOwners);
        BinaryValueCodec.fbt(writer, fcSttbfAtnBkmk);
        BinaryValueCodec.fbt(writer, lcbSttbfAtnBkmk);
        BinaryValueCodec.fbt(writer, fcUnused2);
        BinaryValueCodec.fbt(writer, lcbUnused2);
        BinaryValueCodec.fbt(writer, fcUnused3);
        BinaryValueCodec.fbt(writer, lcbUnused3);
        BinaryValueCodec.fbt(writer, fcPlcSpaMom);
        BinaryValueCodec.fbt(writer, lcbPlcSpaMom);
        BinaryValueCodec.fbt(writer, fcPlcSpaHdr);
        BinaryValueCodec.fbt(writer, lcbPlcSpaHdr);
        BinaryValueCodec.fbt(writer, fcPlcfAtnBkf);
        BinaryValueCodec.fbt(writer, lcbPlcfAtnBkf);
        BinaryValueCodec.fbt(writer, fcPlcfAtnBkl);
        BinaryValueCodec.fbt(writer, lcbPlcfAtnBkl);
        BinaryValueCodec.fbt(writer, fcPms);
        BinaryValueCodec.fbt(writer, lcbPms);
        BinaryValueCodec.fbt(writer, fcFormFldSttbs);
        BinaryValueCodec.fbt(writer, lcbFormFldSttbs);
        BinaryValueCodec.fbt(writer, fcPlcfendRef);
        BinaryValueCodec.fbt(writer, lcbPlcfendRef);
        BinaryValueCodec.fbt(writer, fcPlcfendTxt);
        BinaryValueCodec.fbt(writer, lcbPlcfendTxt);
        BinaryValueCodec.fbt(writer, fcPlcfFldEdn);
        BinaryValueCodec.fbt(writer, lcbPlcfFldEdn);
        BinaryValueCodec.fbt(writer, fcUnused4);
        BinaryValueCodec.fbt(writer, lcbUnused4);
        BinaryValueCodec.fbt(writer, fcDggInfo);
        BinaryValueCodec.fbt(writer, lcbDggInfo);
        BinaryValueCodec.fbt(writer, fcSttbfRMark);
        BinaryValueCodec.fbt(writer, lcbSttbfRMark);
        BinaryValueCodec.fbt(writer, fcSttbfCaption);
        BinaryValueCodec.fbt(writer, lcbSttbfCaption);
        BinaryValueCodec.fbt(writer, fcSttbfAutoCaption);
        BinaryValueCodec.fbt(writer, lcbSttbfAutoCaption);
        BinaryValueCodec.fbt(writer, fcPlcfWkb);
        BinaryValueCodec.fbt(writer, lcbPlcfWkb);
        BinaryValueCodec.fbt(writer, fcPlcfSpl);
        BinaryValueCodec.fbt(writer, lcbPlcfSpl);
        BinaryValueCodec.fbt(writer, fcPlcftxbxTxt);
        BinaryValueCodec.fbt(writer, lcbPlcftxbxTxt);
        BinaryValueCodec.fbt(writer, fcPlcfFldTxbx);
        BinaryValueCodec.fbt(writer, lcbPlcfFldTxbx);
        BinaryValueCodec.fbt(writer, fcPlcfHdrtxbxTxt);
        BinaryValueCodec.fbt(writer, lcbPlcfHdrtxbxTxt);
        BinaryValueCodec.fbt(writer, fcPlcffldHdrTxbx);
        BinaryValueCodec.fbt(writer, lcbPlcffldHdrTxbx);
        BinaryValueCodec.fbt(writer, fcStwUser);
        BinaryValueCodec.fbt(writer, lcbStwUser);
        BinaryValueCodec.fbt(writer, fcSttbTtmbd);
        BinaryValueCodec.fbt(writer, lcbSttbTtmbd);
        BinaryValueCodec.fbt(writer, fcCookieData);
        BinaryValueCodec.fbt(writer, lcbCookieData);
        BinaryValueCodec.fbt(writer, fcPgdMotherOldOld);
        BinaryValueCodec.fbt(writer, lcbPgdMotherOldOld);
        BinaryValueCodec.fbt(writer, fcBkdMotherOldOld);
        BinaryValueCodec.fbt(writer, lcbBkdMotherOldOld);
        BinaryValueCodec.fbt(writer, fcPgdFtnOldOld);
        BinaryValueCodec.fbt(writer, lcbPgdFtnOldOld);
        BinaryValueCodec.fbt(writer, fcBkdFtnOldOld);
        BinaryValueCodec.fbt(writer, lcbBkdFtnOldOld);
        BinaryValueCodec.fbt(writer, fcPgdEdnOldOld);
        BinaryValueCodec.fbt(writer, lcbPgdEdnOldOld);
        BinaryValueCodec.fbt(writer, fcBkdEdnOldOld);
        BinaryValueCodec.fbt(writer, lcbBkdEdnOldOld);
        BinaryValueCodec.fbt(writer, fcSttbfIntlFld);
        BinaryValueCodec.fbt(writer, lcbSttbfIntlFld);
        BinaryValueCodec.fbt(writer, fcRouteSlip);
        BinaryValueCodec.fbt(writer, lcbRouteSlip);
        BinaryValueCodec.fbt(writer, fcSttbSavedBy);
        BinaryValueCodec.fbt(writer, lcbSttbSavedBy);
        BinaryValueCodec.fbt(writer, fcSttbFnm);
        BinaryValueCodec.fbt(writer, lcbSttbFnm);
        BinaryValueCodec.fbt(writer, fcPlfLst);
        BinaryValueCodec.fbt(writer, lcbPlfLst);
        BinaryValueCodec.fbt(writer, fcPlfLfo);
        BinaryValueCodec.fbt(writer, lcbPlfLfo);
        BinaryValueCodec.fbt(writer, fcPlcfTxbxBkd);
        BinaryValueCodec.fbt(writer, lcbPlcfTxbxBkd);
        BinaryValueCodec.fbt(writer, fcPlcfTxbxHdrBkd);
        BinaryValueCodec.fbt(writer, lcbPlcfTxbxHdrBkd);
        BinaryValueCodec.fbt(writer, fcDocUndoWord9);
        BinaryValueCodec.fbt(writer, lcbDocUndoWord9);
        BinaryValueCodec.fbt(writer, fcRgbUse);
        BinaryValueCodec.fbt(writer, lcbRgbUse);
        BinaryValueCodec.fbt(writer, fcUsp);
        BinaryValueCodec.fbt(writer, lcbUsp);
        BinaryValueCodec.fbt(writer, fcUskf);
        BinaryValueCodec.fbt(writer, lcbUskf);
        BinaryValueCodec.fbt(writer, fcPlcupcRgbUse);
        BinaryValueCodec.fbt(writer, lcbPlcupcRgbUse);
        BinaryValueCodec.fbt(writer, fcPlcupcUsp);
        BinaryValueCodec.fbt(writer, lcbPlcupcUsp);
        BinaryValueCodec.fbt(writer, fcSttbGlsyStyle);
        BinaryValueCodec.fbt(writer, lcbSttbGlsyStyle);
        BinaryValueCodec.fbt(writer, fcPlgosl);
        BinaryValueCodec.fbt(writer, lcbPlgosl);
        BinaryValueCodec.fbt(writer, fcPlcocx);
        BinaryValueCodec.fbt(writer, lcbPlcocx);
        BinaryValueCodec.fbt(writer, fcPlcfBteLvc);
        BinaryValueCodec.fbt(writer, lcbPlcfBteLvc);
        // Written at the same position they were read from, keeping later pairs in place.
        BinaryValueCodec.fbt(writer, dwLowDateTime);
        BinaryValueCodec.fbt(writer, dwHighDateTime);
        BinaryValueCodec.fbt(writer, fcPlcfLvcPre10);
        BinaryValueCodec.fbt(writer, lcbPlcfLvcPre10);
        BinaryValueCodec.fbt(writer, fcPlcfAsumy);
        BinaryValueCodec.fbt(writer, lcbPlcfAsumy);
        BinaryValueCodec.fbt(writer, fcPlcfGram);
        BinaryValueCodec.fbt(writer, lcbPlcfGram);
        BinaryValueCodec.fbt(writer, fcSttbListNames);
        BinaryValueCodec.fbt(writer, lcbSttbListNames);
        BinaryValueCodec.fbt(writer, fcSttbfUssr);
        BinaryValueCodec.fbt(writer, lcbSttbfUssr);
    }

    /// <summary>
    /// Reads the 15 pairs of the 2000 block. Deserialize calls this only when nFib is at least 217.
    /// </summary>
    private void ReadFibRgFcLcb2000(BinaryReader reader)
    {
        fcPlcfTch = BinaryValueCodec.fbu(reader);
        lcbPlcfTch = BinaryValueCodec.fbu(reader);
        fcRmdThreading = BinaryValueCodec.fbu(reader);
        lcbRmdThreading = BinaryValueCodec.fbu(reader);
        fcMid = BinaryValueCodec.fbu(reader);
        lcbMid = BinaryValueCodec.fbu(reader);
        fcSttbRgtplc = BinaryValueCodec.fbu(reader);
        lcbSttbRgtplc = BinaryValueCodec.fbu(reader);
        fcMsoEnvelope = BinaryValueCodec.fbu(reader);
        lcbMsoEnvelope = BinaryValueCodec.fbu(reader);
        fcPlcfLad = BinaryValueCodec.fbu(reader);
        lcbPlcfLad = BinaryValueCodec.fbu(reader);
        fcRgDofr = BinaryValueCodec.fbu(reader);
        lcbRgDofr = BinaryValueCodec.fbu(reader);
        fcPlcosl = BinaryValueCodec.fbu(reader);
        lcbPlcosl = BinaryValueCodec.fbu(reader);
        fcPlcfCookieOld = BinaryValueCodec.fbu(reader);
        lcbPlcfCookieOld = BinaryValueCodec.fbu(reader);
        fcPgdMotherOld = BinaryValueCodec.fbu(reader);
        lcbPgdMotherOld = BinaryValueCodec.fbu(reader);
        fcBkdMotherOld = BinaryValueCodec.fbu(reader);
        lcbBkdMotherOld = BinaryValueCodec.fbu(reader);
        fcPgdFtnOld = BinaryValueCodec.fbu(reader);
        lcbPgdFtnOld = BinaryValueCodec.fbu(reader);
        fcBkdFtnOld = BinaryValueCodec.fbu(reader);
        lcbBkdFtnOld = BinaryValueCodec.fbu(reader);
        fcPgdEdnOld = BinaryValueCodec.fbu(reader);
        lcbPgdEdnOld = BinaryValueCodec.fbu(reader);
        fcBkdEdnOld = BinaryValueCodec.fbu(reader);
        lcbBkdEdnOld = BinaryValueCodec.fbu(reader);
    }

    /// <summary>
    /// Writes the 2000 block in read order. Serialize calls it under the same nFib test, so a
    /// record without this block never writes it.
    /// </summary>
    private void WriteFibRgFcLcb2000(BinaryWriter writer)
    {
        BinaryValueCodec.fbt(writer, fcPlcfTch);
        BinaryValueCodec.fbt(writer, lcbPlcfTch);
        BinaryValueCodec.fbt(writer, fcRmdThreading);
        BinaryValueCodec.fbt(writer, lcbRmdThreading);
        BinaryValueCodec.fbt(writer, fcMid);
        BinaryValueCodec.fbt(writer, lcbMid);
        BinaryValueCodec.fbt(writer, fcSttbRgtplc);
        BinaryValueCodec.fbt(writer, lcbSttbRgtplc);
        BinaryValueCodec.fbt(writer, fcMsoEnvelope);
        BinaryValueCodec.fbt(writer, lcbMsoEnvelope);
        BinaryValueCodec.fbt(writer, fcPlcfLad);
        BinaryValueCodec.fbt(writer, lcbPlcfLad);
        BinaryValueCodec.fbt(writer, fcRgDofr);
        BinaryValueCodec.fbt(writer, lcbRgDofr);
        BinaryValueCodec.fbt(writer, fcPlcosl);
        BinaryValueCodec.fbt(writer, lcbPlcosl);
        BinaryValueCodec.fbt(writer, fcPlcfCookieOld);
        BinaryValueCodec.fbt(writer, lcbPlcfCookieOld);
        BinaryValueCodec.fbt(writer, fcPgdMotherOld);
        BinaryValueCodec.fbt(writer, lcbPgdMotherOld);
        BinaryValueCodec.fbt(writer, fcBkdMotherOld);
        BinaryValueCodec.fbt(writer, lcbBkdMotherOld);
        BinaryValueCodec.fbt(writer, fcPgdFtnOld);
        BinaryValueCodec.fbt(writer, lcbPgdFtnOld);
        BinaryValueCodec.fbt(writer, fcBkdFtnOld);
        BinaryValueCodec.fbt(writer, lcbBkdFtnOld);
        BinaryValueCodec.fbt(writer, fcPgdEdnOld);
        BinaryValueCodec.fbt(writer, lcbPgdEdnOld);
        BinaryValueCodec.fbt(writer, fcBkdEdnOld);
        BinaryValueCodec.fbt(writer, lcbBkdEdnOld);
    }

    /// <summary>
    /// Reads the 28 pairs of the 2002 block, called only when nFib is at least 257. By then the
    /// 2000 block has already been consumed.
    /// </summary>
    private void ReadFibRgFcLcb2002(BinaryReader reader)
    {
        fcUnusedXp1 = BinaryValueCodec.fbu(reader);
        lcbUnusedXp1 = BinaryValueCodec.fbu(reader);
        fcPlcfPgp = BinaryValueCodec.fbu(reader);
        lcbPlcfPgp = BinaryValueCodec.fbu(reader);
        fcPlcfuim = BinaryValueCodec.fbu(reader);
        lcbPlcfuim = BinaryValueCodec.fbu(reader);
        fcPlfguidUim = BinaryValueCodec.fbu(reader);
        lcbPlfguidUim = BinaryValueCodec.fbu(reader);
        fcAtrdExtra = BinaryValueCodec.fbu(reader);
        lcbAtrdExtra = BinaryValueCodec.fbu(reader);
        fcPlrsid = BinaryValueCodec.fbu(reader);
        lcbPlrsid = BinaryValueCodec.fbu(reader);
        fcSttbfBkmkFactoid = BinaryValueCodec.fbu(reader);
        lcbSttbfBkmkFactoid = BinaryValueCodec.fbu(reader);
        fcPlcfBkfFactoid = BinaryValueCodec.fbu(reader);
        lcbPlcfBkfFactoid = BinaryValueCodec.fbu(reader);
        fcPlcfcookie = BinaryValueCodec.fbu(reader);
        lcbPlcfcookie = BinaryValueCodec.fbu(reader);
        fcPlcfBklFactoid = BinaryValueCodec.fbu(reader);
        lcbPlcfBklFactoid = BinaryValueCodec.fbu(reader);
        fcFactoidData = BinaryValueCodec.fbu(reader);
        lcbFactoidData = BinaryValueCodec.fbu(reader);
        fcDocUndo = BinaryValueCodec.fbu(reader);
        lcbDocUndo = BinaryValueCodec.fbu(reader);
        fcSttbfBkmkFcc = BinaryValueCodec.fbu(reader);
        lcbSttbfBkmkFcc = BinaryValueCodec.fbu(reader);
        fcPlcfBkfFcc = BinaryValueCodec.fbu(reader);
        lcbPlcfBkfFcc = BinaryValueCodec.fbu(reader);
        fcPlcfBklFcc = BinaryValueCodec.fbu(reader);
        lcbPlcfBklFcc = BinaryValueCodec.fbu(reader);
        fcSttbfbkmkBPRepairs = BinaryValueCodec.fbu(reader);
        lcbSttbfbkmkBPRepairs = BinaryValueCodec.fbu(reader);
        fcPlcfbkfBPRepairs = BinaryValueCodec.fbu(reader);
        lcbPlcfbkfBPRepairs = BinaryValueCodec.fbu(reader);
        fcPlcfbklBPRepairs = BinaryValueCodec.fbu(reader);
        lcbPlcfbklBPRepairs = BinaryValueCodec.fbu(reader);
        fcPmsNew = BinaryValueCodec.fbu(reader);
        lcbPmsNew = BinaryValueCodec.fbu(reader);
        fcODSO = BinaryValueCodec.fbu(reader);
        lcbODSO = BinaryValueCodec.fbu(reader);
        fcPlcfpmiOldXP = BinaryValueCodec.fbu(reader);
        lcbPlcfpmiOldXP = BinaryValueCodec.fbu(reader);
        fcPlcfpmiNewXP = BinaryValueCodec.fbu(reader);
        lcbPlcfpmiNewXP = BinaryValueCodec.fbu(reader);
        fcPlcfpmiMixedXP = BinaryValueCodec.fbu(reader);
        lcbPlcfpmiMixedXP = BinaryValueCodec.fbu(reader);
        fcUnusedXp2 = BinaryValueCodec.fbu(reader);
        lcbUnusedXp2 = BinaryValueCodec.fbu(reader);
        fcPlcffactoid = BinaryValueCodec.fbu(reader);
        lcbPlcffactoid = BinaryValueCodec.fbu(reader);
        fcPlcflvcOldXP = BinaryValueCodec.fbu(reader);
        lcbPlcflvcOldXP = BinaryValueCodec.fbu(reader);
        fcPlcflvcNewXP = BinaryValueCodec.fbu(reader);
        lcbPlcflvcNewXP = BinaryValueCodec.fbu(reader);
        fcPlcflvcMixedXP = BinaryValueCodec.fbu(reader);
        lcbPlcflvcMixedXP = BinaryValueCodec.fbu(reader);
    }

    /// <summary>
    /// Writes the 2002 block in the order ReadFibRgFcLcb2002 reads it, only when nFib is at least
    /// 257.
    /// </summary>
    private void WriteFibRgFcLcb2002(BinaryWriter writer)
    {
        BinaryValueCodec.fbt(writer, fcUnusedXp1);
        BinaryValueCodec.fbt(writer, lcbUnusedXp1);
        BinaryValueCodec.fbt(writer, fcPlcfPgp);
        BinaryValueCodec.fbt(writer, lcbPlcfPgp);
        BinaryValueCodec.fbt(writer, fcPlcfuim);
        BinaryValueCodec.fbt(writer, lcbPlcfuim);
        BinaryValueCodec.fbt(writer, fcPlfguidUim);
        BinaryValueCodec.fbt(writer, lcbPlfguidUim);
        BinaryValueCodec.fbt(writer, fcAtrdExtra);
        BinaryValueCodec.fbt(writer, lcbAtrdExtra);
        BinaryValueCodec.fbt(writer, fcPlrsid);
        BinaryValueCodec.fbt(writer, lcbPlrsid);
        BinaryValueCodec.fbt(writer, fcSttbfBkmkFactoid);
        BinaryValueCodec.fbt(writer, lcbSttbfBkmkFactoid);
        BinaryValueCodec.fbt(writer, fcPlcfBkfFactoid);
        BinaryValueCodec.fbt(writer, lcbPlcfBkfFactoid);
        BinaryValueCodec.fbt(writer, fcPlcfcookie);
        BinaryValueCodec.fbt(writer, lcbPlcfcookie);
        BinaryValueCodec.fbt(writer, fcPlcfBklFactoid);
        BinaryValueCodec.fbt(writer, lcbPlcfBklFactoid);
        BinaryValueCodec.fbt(writer, fcFactoidData);
        BinaryValueCodec.fbt(writer, lcbFactoidData);
        BinaryValueCodec.fbt(writer, fcDocUndo);
        BinaryValueCodec.fbt(writer, lcbDocUndo);
        BinaryValueCodec.fbt(writer, fcSttbfBkmkFcc);
        BinaryValueCodec.fbt(writer, lcbSttbfBkmkFcc);
        BinaryValueCodec.fbt(writer, fcPlcfBkfFcc);
        BinaryValueCodec.fbt(writer, lcbPlcfBkfFcc);
        BinaryValueCodec.fbt(writer, fcPlcfBklFcc);
        BinaryValueCodec.fbt(writer, lcbPlcfBklFcc);
        BinaryValueCodec.fbt(writer, fcSttbfbkmkBPRepairs);
        BinaryValueCodec.fbt(writer, lcbSttbfbkmkBPRepairs);
        BinaryValueCodec.fbt(writer, fcPlcfbkfBPRepairs);
        BinaryValueCodec.fbt(writer, lcbPlcfbkfBPRepairs);
        BinaryValueCodec.fbt(writer, fcPlcfbklBPRepairs);
        BinaryValueCodec.fbt(writer, lcbPlcfbklBPRepairs);
        BinaryValueCodec.fbt(writer, fcPmsNew);
        BinaryValueCodec.fbt(writer, lcbPmsNew);
        BinaryValueCodec.fbt(writer, fcODSO);
        BinaryValueCodec.fbt(writer, lcbODSO);
        BinaryValueCodec.fbt(writer, fcPlcfpmiOldXP);
        BinaryValueCodec.fbt(writer, lcbPlcfpmiOldXP);
        BinaryValueCodec.fbt(writer, fcPlcfpmiNewXP);
        BinaryValueCodec.fbt(writer, lcbPlcfpmiNewXP);
        BinaryValueCodec.fbt(writer, fcPlcfpmiMixedXP);
        BinaryValueCodec.fbt(writer, lcbPlcfpmiMixedXP);
        BinaryValueCodec.fbt(writer, fcUnusedXp2);
        BinaryValueCodec.fbt(writer, lcbUnusedXp2);
        BinaryValueCodec.fbt(writer, fcPlcffactoid);
        BinaryValueCodec.fbt(writer, lcbPlcffactoid);
        BinaryValueCodec.fbt(writer, fcPlcflvcOldXP);
        BinaryValueCodec.fbt(writer, lcbPlcflvcOldXP);
        BinaryValueCodec.fbt(writer, fcPlcflvcNewXP);
        BinaryValueCodec.fbt(writer, lcbPlcflvcNewXP);
        BinaryValueCodec.fbt(writer, fcPlcflvcMixedXP);
        BinaryValueCodec.fbt(writer, lcbPlcflvcMixedXP);
    }

    /// <summary>
    /// Reads the 28 pairs of the 2003 block, called only when nFib is at least 268.
    /// </summary>
    private void ReadFibRgFcLcb2003(BinaryReader reader)
    {
        fcHplxsdr = BinaryValueCodec.fbu(reader);
        lcbHplxsdr = BinaryValueCodec.fbu(reader);
        fcSttbfBkmkSdt = BinaryValueCodec.fbu(reader);
        lcbSttbfBkmkSdt = BinaryValueCodec.fbu(reader);
        fcPlcfBkfSdt = BinaryValueCodec.fbu(reader);
        lcbPlcfBkfSdt = BinaryValueCodec.fbu(reader);
        fcPlcfBklSdt = BinaryValueCodec.fbu(reader);
        lcbPlcfBklSdt = BinaryValueCodec.fbu(reader);
        fcCustomXForm = BinaryValueCodec.fbu(reader);
        lcbCustomXForm = BinaryValueCodec.fbu(reader);
        fcSttbfBkmkProt = BinaryValueCodec.fbu(reader);
        lcbSttbfBkmkProt = BinaryValueCodec.fbu(reader);
        fcPlcfBkfProt = BinaryValueCodec.fbu(reader);
        lcbPlcfBkfProt = BinaryValueCodec.fbu(reader);
        fcPlcfBklProt = BinaryValueCodec.fbu(reader);
        lcbPlcfBklProt = BinaryValueCodec.fbu(reader);
        fcSttbProtUser = BinaryValueCodec.fbu(reader);
        lcbSttbProtUser = BinaryValueCodec.fbu(reader);
        fcUnused2003 = BinaryValueCodec.fbu(reader);
        lcbUnused2003 = BinaryValueCodec.fbu(reader);
        fcPlcfpmiOld = BinaryValueCodec.fbu(reader);
        lcbPlcfpmiOld = BinaryValueCodec.fbu(reader);
        fcPlcfpmiOldInline = BinaryValueCodec.fbu(reader);
        lcbPlcfpmiOldInline = BinaryValueCodec.fbu(reader);
        fcPlcfpmiNew = BinaryValueCodec.fbu(reader);
        lcbPlcfpmiNew = BinaryValueCodec.fbu(reader);
        fcPlcfpmiNewInline = BinaryValueCodec.fbu(reader);
        lcbPlcfpmiNewInline = BinaryValueCodec.fbu(reader);
        fcPlcflvcOld = BinaryValueCodec.fbu(reader);
        lcbPlcflvcOld = BinaryValueCodec.fbu(reader);
        fcPlcflvcOldInline = BinaryValueCodec.fbu(reader);
        lcbPlcflvcOldInline = BinaryValueCodec.fbu(reader);
        fcPlcflvcNew = BinaryValueCodec.fbu(reader);
        lcbPlcflvcNew = BinaryValueCodec.fbu(reader);
        fcPlcflvcNewInline = BinaryValueCodec.fbu(reader);
        lcbPlcflvcNewInline = BinaryValueCodec.fbu(reader);
        fcPgdMother = BinaryValueCodec.fbu(reader);
        lcbPgdMother = BinaryValueCodec.fbu(reader);
        fcBkdMother = BinaryValueCodec.fbu(reader);
        lcbBkdMother = BinaryValueCodec.fbu(reader);
        fcAfdMother = BinaryValueCodec.fbu(reader);
        lcbAfdMother = BinaryValueCodec.fbu(reader);
        fcPgdFtn = BinaryValueCodec.fbu(reader);
        lcbPgdFtn = BinaryValueCodec.fbu(reader);
        fcBkdFtn = BinaryValueCodec.fbu(reader);
        lcbBkdFtn = BinaryValueCodec.fbu(reader);
        fcAfdFtn = BinaryValueCodec.fbu(reader);
        lcbAfdFtn = BinaryValueCodec.fbu(reader);
        fcPgdEdn = BinaryValueCodec.fbu(reader);
        lcbPgdEdn = BinaryValueCodec.fbu(reader);
        fcBkdEdn = BinaryValueCodec.fbu(reader);
        lcbBkdEdn = BinaryValueCodec.fbu(reader);
        fcAfdEdn = BinaryValueCodec.fbu(reader);
        lcbAfdEdn = BinaryValueCodec.fbu(reader);
        fcAfd = BinaryValueCodec.fbu(reader);
        lcbAfd = BinaryValueCodec.fbu(reader);
    }

    /// <summary>
    /// Writes the 2003 block in read order, guarded by the same nFib threshold as the read.
    /// </summary>
    private void WriteFibRgFcLcb2003(BinaryWriter writer)
    {
        BinaryValueCodec.fbt(writer, fcHplxsdr);
        BinaryValueCodec.fbt(writer, lcbHplxsdr);
        BinaryValueCodec.fbt(writer, fcSttbfBkmkSdt);
        BinaryValueCodec.fbt(writer, lcbSttbfBkmkSdt);
        BinaryValueCodec.fbt(writer, fcPlcfBkfSdt);
        BinaryValueCodec.fbt(writer, lcbPlcfBkfSdt);
        BinaryValueCodec.fbt(writer, fcPlcfBklSdt);
        BinaryValueCodec.fbt(writer, lcbPlcfBklSdt);
        BinaryValueCodec.fbt(writer, fcCustomXForm);
        BinaryValueCodec.fbt(writer, lcbCustomXForm);
        BinaryValueCodec.fbt(writer, fcSttbfBkmkProt);
        BinaryValueCodec.fbt(writer, lcbSttbfBkmkProt);
        BinaryValueCodec.fbt(writer, fcPlcfBkfProt);
        BinaryValueCodec.fbt(writer, lcbPlcfBkfProt);
        BinaryValueCodec.fbt(writer, fcPlcfBklProt);
        BinaryValueCodec.fbt(writer, lcbPlcfBklProt);
        BinaryValueCodec.fbt(writer, fcSttbProtUser);
        BinaryValueCodec.fbt(writer, lcbSttbProtUser);
        BinaryValueCodec.fbt(writer, fcUnused2003);
        BinaryValueCodec.fbt(writer, lcbUnused2003);
        BinaryValueCodec.fbt(writer, fcPlcfpmiOld);
        BinaryValueCodec.fbt(writer, lcbPlcfpmiOld);
        BinaryValueCodec.fbt(writer, fcPlcfpmiOldInline);
        BinaryValueCodec.fbt(writer, lcbPlcfpmiOldInline);
        BinaryValueCodec.fbt(writer, fcPlcfpmiNew);
        BinaryValueCodec.fbt(writer, lcbPlcfpmiNew);
        BinaryValueCodec.fbt(writer, fcPlcfpmiNewInline);
        BinaryValueCodec.fbt(writer, lcbPlcfpmiNewInline);
        BinaryValueCodec.fbt(writer, fcPlcflvcOld);
        BinaryValueCodec.fbt(writer, lcbPlcflvcOld);
        BinaryValueCodec.fbt(writer, fcPlcflvcOldInline);
        BinaryValueCodec.fbt(writer, lcbPlcflvcOldInline);
        BinaryValueCodec.fbt(writer, fcPlcflvcNew);
        BinaryValueCodec.fbt(writer, lcbPlcflvcNew);
        BinaryValueCodec.fbt(writer, fcPlcflvcNewInline);
        BinaryValueCodec.fbt(writer, lcbPlcflvcNewInline);
        BinaryValueCodec.fbt(writer, fcPgdMother);
        BinaryValueCodec.fbt(writer, lcbPgdMother);
        BinaryValueCodec.fbt(writer, fcBkdMother);
        BinaryValueCodec.fbt(writer, lcbBkdMother);
        BinaryValueCodec.fbt(writer, fcAfdMother);
        BinaryValueCodec.fbt(writer, lcbAfdMother);
        BinaryValueCodec.fbt(writer, fcPgdFtn);
        BinaryValueCodec.fbt(writer, lcbPgdFtn);
        BinaryValueCodec.fbt(writer, fcBkdFtn);
        BinaryValueCodec.fbt(writer, lcbBkdFtn);
        BinaryValueCodec.fbt(writer, fcAfdFtn);
        BinaryValueCodec.fbt(writer, lcbAfdFtn);
        BinaryValueCodec.fbt(writer, fcPgdEdn);
        BinaryValueCodec.fbt(writer, lcbPgdEdn);
        BinaryValueCodec.fbt(writer, fcBkdEdn);
        BinaryValueCodec.fbt(writer, lcbBkdEdn);
        BinaryValueCodec.fbt(writer, fcAfdEdn);
        BinaryValueCodec.fbt(writer, lcbAfdEdn);
        BinaryValueCodec.fbt(writer, fcAfd);
        BinaryValueCodec.fbt(writer, lcbAfd);
    }

    /// <summary>
    /// Reads the 2007 block as an unparsed byte run rather than field by field.
    /// </summary>
    private void ReadFibRgFcLcb2007(BinaryReader reader)
    {
        // Takes exactly 152 bytes, or fewer if the stream ends. The array is written back as it
        // stands.
        fibRgFcLcb2007 = reader.ReadBytes(152);
    }

    /// <summary>
    /// Emits the stored 2007 bytes unchanged. Serialize reaches this only when nFib is at least
    /// 274, which is also the only case in which Deserialize filled the array.
    /// </summary>
    private void WriteFibRgFcLcb2007(BinaryWriter writer)
    {
        writer.Write(fibRgFcLcb2007);
    }

    /// <summary>
    /// Reads the whole header in stream order. It handles the base section, csw, the reserved-bytes
    /// section, cslw, the integer section, cbRgFcLcb, and the base offset block, then the versioned
    /// blocks chosen by nFib. Each step continues where the previous one left the reader, so the
    /// order of these calls is the layout.
    /// </summary>
    protected override void Deserialize(BinaryReader reader)
    {
        ReadFibBase(reader);
        // csw, cslw and cbRgFcLcb are read inline between the sections rather than inside the
        // helpers. Serialize writes them at the same points.
        csw = BinaryValueCodec.fbv(reader);
        ReadFibRgW(reader);
        cslw = BinaryValueCodec.fbv(reader);
        ReadFibRgLw(reader);
        cbRgFcLcb = BinaryValueCodec.fbv(reader);
        ReadFibRgFcLcb97(reader);
        // The tests are independent ifs, not else-ifs, so the blocks accumulate. With nFib 268
        // this reads the 2000, 2002 and 2003 blocks and skips the 2007 block. With nFib 300 it
        // reads all four, and with nFib 200 it reads none.
        if (nFib >= Word2000Version)
        {
            ReadFibRgFcLcb2000(reader);
        }
        if (nFib >= Word2002Version)
        {
            ReadFibRgFcLcb2002(reader);
        }
        if (nFib >= Word2003Version)
        {
            ReadFibRgFcLcb2003(reader);
        }
        if (nFib >= Word2007Version)
        {
            ReadFibRgFcLcb2007(reader);
        }
    }

    /// <summary>
    /// Writes the header in the same order Deserialize reads it, each inline value and helper
    /// matched to its read counterpart. Output length depends on the current nFib and on the
    /// lengths of the stored byte arrays.
    /// </summary>
    protected override void Serialize(BinaryWriter writer)
    {
        WriteFibBase(writer);
        BinaryValueCodec.fbt(writer, csw);
        WriteFibRgW(writer);
        BinaryValueCodec.fbt(writer, cslw);
        WriteFibRgLw(writer);
        BinaryValueCodec.fbt(writer, cbRgFcLcb);
        WriteFibRgFcLcb97(writer);
        // The branches use the nFib held now, so the version blocks emitted are the ones chosen by
        // that value. With the nFib that was read, output has the same shape as the input.
        if (nFib >= Word2000Version)
        {
            WriteFibRgFcLcb2000(writer);
        }
        if (nFib >= Word2002Version)
        {
            WriteFibRgFcLcb2002(writer);
        }
        if (nFib >= Word2003Version)
        {
            WriteFibRgFcLcb2003(writer);
        }
        // The 2007 block is written only under the same threshold that filled fibRgFcLcb2007,
        // keeping the null array out of Write(byte[]) for lower versions.
        if (nFib >= Word2007Version)
        {
            WriteFibRgFcLcb2007(writer);
        }
    }

    /// <summary>
    /// Shifts 45 offsets from the base offset block by delta when they lie strictly beyond offset.
    /// It never touches lcb lengths or the pairs of the 2000, 2002 and 2003 blocks. The changes are
    /// written out by the next Serialize.
    /// </summary>
    public void SeekAndAdvance(long offset, long delta)
    {
        // Worked example with offset 1000 and delta 200: an fc of 1500 becomes 1700, an fc of
        // exactly 1000 is left alone because the test is strict, and an fc of 0 stays 0. A
        // negative delta moves the qualifying offsets down by the same amount.
        if (fcPlcfBtePapx > offset) fcPlcfBtePapx += delta;
        if (fcPlcfBteChpx > offset) fcPlcfBteChpx += delta;
        if (fcDggInfo > offset) fcDggInfo += delta;
        if (fcPlcfFldAtn > offset) fcPlcfFldAtn += delta;
        if (fcPlcfFldEdn > offset) fcPlcfFldEdn += delta;
        if (fcPlcfFldFtn > offset) fcPlcfFldFtn += delta;
        if (fcPlcfFldHdr > offset) fcPlcfFldHdr += delta;
        if (fcPlcffldHdrTxbx > offset) fcPlcffldHdrTxbx += delta;
        if (fcPlcfFldMcr > offset) fcPlcfFldMcr += delta;
        if (fcPlcfFldMom > offset) fcPlcfFldMom += delta;
        if (fcPlcfFldTxbx > offset) fcPlcfFldTxbx += delta;
        if (fcPlcocx > offset) fcPlcocx += delta;
        if (fcPlcfAtnBkf > offset) fcPlcfAtnBkf += delta;
        if (fcPlcfAtnBkl > offset) fcPlcfAtnBkl += delta;
        if (fcPlcfBkf > offset) fcPlcfBkf += delta;
        if (fcPlcfBkl > offset) fcPlcfBkl += delta;
        if (fcPlcfSpl > offset) fcPlcfSpl += delta;
        if (fcPlcSpaHdr > offset) fcPlcSpaHdr += delta;
        if (fcPlcSpaMom > offset) fcPlcSpaMom += delta;
        if (fcSttbfAtnBkmk > offset) fcSttbfAtnBkmk += delta;
        if (fcSttbfBkmk > offset) fcSttbfBkmk += delta;
        if (fcSttbfIntlFld > offset) fcSttbfIntlFld += delta;
        if (fcCookieData > offset) fcCookieData += delta;
        if (fcPlcfWkb > offset) fcPlcfWkb += delta;
        if (fcPlfLfo > offset) fcPlfLfo += delta;
        if (fcPlgosl > offset) fcPlgosl += delta;
        if (fcSttbfAutoCaption > offset) fcSttbfAutoCaption += delta;
        if (fcSttbfCaption > offset) fcSttbfCaption += delta;
        if (fcSttbFnm > offset) fcSttbFnm += delta;
        if (fcSttbListNames > offset) fcSttbListNames += delta;
        if (fcCmds > offset) fcCmds += delta;
        if (fcRouteSlip > offset) fcRouteSlip += delta;
        if (fcStwUser > offset) fcStwUser += delta;
        if (fcPrDrvr > offset) fcPrDrvr += delta;
        if (fcPrEnvLand > offset) fcPrEnvLand += delta;
        if (fcPrEnvPort > offset) fcPrEnvPort += delta;
        if (fcSttbfMcr > offset) fcSttbfMcr += delta;
        if (fcWss > offset) fcWss += delta;
        if (fcClx > offset) fcClx += delta;
        if (fcPms > offset) fcPms += delta;
        if (fcSttbfRMark > offset) fcSttbfRMark += delta;
        if (fcSttbfFfn > offset) fcSttbfFfn += delta;
        if (fcDop > offset) fcDop += delta;
        if (fcSttbfAssoc > offset) fcSttbfAssoc += delta;
        // fcUnused1 ends the list of 45 offsets. Offsets absent from the list, such as fcStshf and
        // fcPlcffndRef, keep their stored values whatever offset and delta are.
        if (fcUnused1 > offset) fcUnused1 += delta;
    }

    /// <summary>
    /// Leaves every field at its default, so nFib is 0 and the byte arrays are null until
    /// Deserialize fills them.
    /// </summary>
    public BinaryRecord()
    {
    }
}
