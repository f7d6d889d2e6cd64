/// <summary>
/// Holds one fixed-layout binary record and moves it between a BinaryReader and a BinaryWriter
/// field by field, in one fixed order. ReadBody fills the private fields through the Read helpers:
/// first the base fields, the rgW block and the rgLw block, then the fc/lcb block that is always
/// present, then up to four more blocks chosen by nFib. WriteBody emits the same fields through
/// matching Write helpers in the same order, so a record read and then written reproduces the
/// layout it came from. Between the two calls, IsVisible can flip one bit of flags, and Advance can
/// shift a fixed set of fc values lying beyond a given position. ReadBody must run before WriteBody
/// or Advance, because until then the fields hold defaults and the byte arrays are null.
/// </summary>
internal class BinaryRecord : RecordBase {

    /// <summary>
    /// The base fields, down to baseReserved, are filled by ReadBase and emitted by WriteBase in
    /// exactly this declaration order. Their declaration order carries no meaning of its own; the
    /// byte order comes from the sequence of calls in those two methods, which must be kept in step
    /// with each other.
    /// </summary>
    private ushort wIdent;
    /// <summary>
    /// nFib is read early, inside ReadBase, and then decides which of the later blocks ReadBody and
    /// WriteBody process. It is compared with &gt;= against 217, 257, 268 and 274. Nothing in this
    /// class assigns it outside ReadBase, so a written record uses the same blocks that were read.
    /// </summary>
    private ushort nFib;
    private ushort unused;
    private ushort lid;
    private ushort pnNext;
    /// <summary>
    /// Bit 512 of flags backs the IsVisible property. Every other bit is kept as read and written
    /// back unchanged, because IsVisible's setter only ORs in or masks out that one bit.
    /// </summary>
    private ushort flags;
    private ushort nFibBack;
    /// <summary>
    /// lKey is read with ReadInt32 and written with Write(int). Both are 4-byte little-endian
    /// operations in BinaryReader and BinaryWriter, so the value round-trips bit for bit, including
    /// negative values.
    /// </summary>
    private int lKey;
    private byte envr;
    private byte flags2;
    /// <summary>
    /// baseReserved holds 12 raw bytes. This class never interprets them and only copies them from
    /// the input back to the output.
    /// </summary>
    private byte[] baseReserved;

    /// <summary>
    /// csw is read between ReadBase and ReadRgW and written back at the same place. The size of the
    /// rgW block does not depend on it: ReadRgW always takes 26 raw bytes and then lidFE, whatever
    /// csw holds.
    /// </summary>
    private ushort csw;
    /// <summary>
    /// rgWReserved holds 26 raw bytes that come before lidFE. They are kept as read and written
    /// back as is.
    /// </summary>
    private byte[] rgWReserved;
    private ushort lidFE;

    /// <summary>
    /// cslw works like csw. It is stored and written back, but ReadRgLw reads the same fixed
    /// sequence of fields whatever its value.
    /// </summary>
    private ushort cslw;
    /// <summary>
    /// cbMac is the first value in the rgLw block. It is held in a long and goes through the same
    /// BinaryHelper read and write calls as the fc/lcb values.
    /// </summary>
    private long cbMac;
    /// <summary>
    /// rgLwReserved1 holds 8 raw bytes between cbMac and ccpText. They are copied through without
    /// interpretation.
    /// </summary>
    private byte[] rgLwReserved1;
    /// <summary>
    /// The eight ccp fields, from ccpText to ccpHdrTxbx, are signed 32-bit values. They are read
    /// with ReadInt32 and written with Write(int) in this order. Advance does not change them.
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
    /// rgLwReserved2 holds 44 raw bytes that close the rgLw block. They are copied through as read.
    /// </summary>
    private byte[] rgLwReserved2;

    /// <summary>
    /// cbRgFcLcb is read just before the fc/lcb blocks and written back at the same place. Which
    /// blocks follow is decided by nFib alone, not by this value.
    /// </summary>
    private ushort cbRgFcLcb;

    /// <summary>
    /// Each line from here to fcSttbfUssr declares a pair of values. ReadFcLcb97 reads them pair by
    /// pair in this order, fc before lcb. Advance compares some of the fc values against a position
    /// and shifts them. It never changes an lcb value, so each lcb stays as read.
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
    private long fcSttbCaption, lcbSttbCaption;
    private long fcSttbAutoCaption, lcbSttbAutoCaption;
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
    /// dwLowDateTime and dwHighDateTime sit among the fc/lcb pairs and are read and written with
    /// the same helpers. They are not named fc or lcb, and Advance never changes them.
    /// </summary>
    private long dwLowDateTime, dwHighDateTime;
    private long fcPlcfLvcPre10, lcbPlcfLvcPre10;
    private long fcPlcfAsumy, lcbPlcfAsumy;
    private long fcPlcfGram, lcbPlcfGram;
    private long fcSttbListNames, lcbSttbListNames;
    private long fcSttbfUssr, lcbSttbfUssr;

    /// <summary>
    /// The thirty numbered values of the 2000 block are carried only as a sequence. ReadFcLcb2000
    /// fills them from Entry01 to Entry30 and WriteFcLcb2000 emits them in the same order. No other
    /// member reads them, and Advance does not shift them.
    /// </summary>
    private long fcLcb2000Entry01, fcLcb2000Entry02, fcLcb2000Entry03, fcLcb2000Entry04, fcLcb2000Entry05;
    private long fcLcb2000Entry06, fcLcb2000Entry07, fcLcb2000Entry08, fcLcb2000Entry09, fcLcb2000Entry10;
    private long fcLcb2000Entry11, fcLcb2000Entry12, fcLcb2000Entry13, fcLcb2000Entry14, fcLcb2000Entry15;
    private long fcLcb2000Entry16, fcLcb2000Entry17, fcLcb2000Entry18, fcLcb2000Entry19, fcLcb2000Entry20;
    private long fcLcb2000Entry21, fcLcb2000Entry22, fcLcb2000Entry23, fcLcb2000Entry24, fcLcb2000Entry25;
    private long fcLcb2000Entry26, fcLcb2000Entry27, fcLcb2000Entry28, fcLcb2000Entry29, fcLcb2000Entry30;

    /// <summary>
    /// The fifty-six numbered values of the 2002 block follow the same pattern. They are filled and
    /// emitted in numeric order and never adjusted.
    /// </summary>
    private long fcLcb2002Entry01, fcLcb2002Entry02, fcLcb2002Entry03, fcLcb2002Entry04, fcLcb2002Entry05;
    private long fcLcb2002Entry06, fcLcb2002Entry07, fcLcb2002Entry08, fcLcb2002Entry09, fcLcb2002Entry10;
    private long fcLcb2002Entry11, fcLcb2002Entry12, fcLcb2002Entry13, fcLcb2002Entry14, fcLcb2002Entry15;
    private long fcLcb2002Entry16, fcLcb2002Entry17, fcLcb2002Entry18, fcLcb2002Entry19, fcLcb2002Entry20;
    private long fcLcb2002Entry21, fcLcb2002Entry22, fcLcb2002Entry23, fcLcb2002Entry24, fcLcb2002Entry25;
    private long fcLcb2002Entry26, fcLcb2002Entry27, fcLcb2002Entry28, fcLcb2002Entry29, fcLcb2002Entry30;
    private long fcLcb2002Entry31, fcLcb2002Entry32, fcLcb2002Entry33, fcLcb2002Entry34, fcLcb2002Entry35;
    private long fcLcb2002Entry36, fcLcb2002Entry37, fcLcb2002Entry38, fcLcb2002Entry39, fcLcb2002Entry40;
    private long fcLcb2002Entry41, fcLcb2002Entry42, fcLcb2002Entry43, fcLcb2002Entry44, fcLcb2002Entry45;
    private long fcLcb2002Entry46, fcLcb2002Entry47, fcLcb2002Entry48, fcLcb2002Entry49, fcLcb2002Entry50;
    private long fcLcb2002Entry51, fcLcb2002Entry52, fcLcb2002Entry53, fcLcb2002Entry54, fcLcb2002Entry55;
    private long fcLcb2002Entry56;

    /// <summary>
    /// The fifty-six numbered values of the 2003 block mirror the 2002 block in count and handling.
    /// They are filled in numeric order by ReadFcLcb2003 and never interpreted or shifted.
    /// </summary>
    private long fcLcb2003Entry01, fcLcb2003Entry02, fcLcb2003Entry03, fcLcb2003Entry04, fcLcb2003Entry05;
    private long fcLcb2003Entry06, fcLcb2003Entry07, fcLcb2003Entry08, fcLcb2003Entry09, fcLcb2003Entry10;
    private long fcLcb2003Entry11, fcLcb2003Entry12, fcLcb2003Entry13, fcLcb2003Entry14, fcLcb2003Entry15;
    private long fcLcb2003Entry16, fcLcb2003Entry17, fcLcb2003Entry18, fcLcb2003Entry19, fcLcb2003Entry20;
    private long fcLcb2003Entry21, fcLcb2003Entry22, fcLcb2003Entry23, fcLcb2003Entry24, fcLcb2003Entry25;
    private long fcLcb2003Entry26, fcLcb2003Entry27, fcLcb2003Entry28, fcLcb2003Entry29, fcLcb2003Entry30;
    private long fcLcb2003Entry31, fcLcb2003Entry32, fcLcb2003Entry33, fcLcb2003Entry34, fcLcb2003Entry35;
    private long fcLcb2003Entry36, fcLcb2003Entry37, fcLcb2003Entry38, fcLcb2003Entry39, fcLcb2003Entry40;
    private long fcLcb2003Entry41, fcLcb2003Entry42, fcLcb2003Entry43, fcLcb2003Entry44, fcLcb2003Entry45;
    private long fcLcb2003Entry46, fcLcb2003Entry47, fcLcb2003Entry48, fcLcb2003Entry49, fcLcb2003Entry50;
    private long fcLcb2003Entry51, fcLcb2003Entry52, fcLcb2003Entry53, fcLcb2003Entry54, fcLcb2003Entry55;
    private long fcLcb2003Entry56;

    /// <summary>
    /// fcLcb2007Bytes holds the last block as 152 raw bytes. It stays null unless ReadFcLcb2007
    /// ran, which happens only when nFib is at least 274.
    /// </summary>
    private byte[] fcLcb2007Bytes;

    /// <summary>
    /// IsVisible reads and writes bit 512 of flags, leaving every other bit untouched. Example:
    /// flags 0x0201 gives true; setting it to false leaves 0x0001, and setting it back to true
    /// restores 0x0201.
    /// </summary>
    public bool IsVisible {
        get {
            // Masking with 512 isolates that one bit, so the comparison holds for any combination
            // of the other fifteen bits.
            return ((this.flags & 512) 
                        == 512);
        }
        set {
            if (value) {
                // The OR only sets the bit, so setting true on a record where it is already set
                // changes nothing.
                this.flags |= 512;
            }
            else {
                // 65023 is 65535 minus 512, so it is every 16-bit bit except 512. The AND clears
                // that bit alone. Example: 0x0203 & 65023 gives 0x0003.
                this.flags &= 65023;
            }
        }
    }
    
    /// <summary>
    /// ReadBase fills the base fields in stream order. It must consume exactly what WriteBase
    /// emits, in the same sequence; reordering either method alone would shift every later field on
    /// a round trip.
    /// </summary>
    private void ReadBase(System.IO.BinaryReader reader) {
        // Each BinaryHelper.iqp result is stored in a ushort field. WriteBase passes the same
        // fields back to BinaryHelper.iqn, so the pairing of these two helpers decides how many
        // bytes each value takes.
        this.wIdent = BinaryHelper.iqp(reader);
        this.nFib = BinaryHelper.iqp(reader);
        this.unused = BinaryHelper.iqp(reader);
        this.lid = BinaryHelper.iqp(reader);
        this.pnNext = BinaryHelper.iqp(reader);
        this.flags = BinaryHelper.iqp(reader);
        this.nFibBack = BinaryHelper.iqp(reader);
        // lKey comes after the seven iqp values and before the two single bytes envr and flags2,
        // matching the order in WriteBase.
        this.lKey = reader.ReadInt32();
        this.envr = reader.ReadByte();
        this.flags2 = reader.ReadByte();
        // ReadBytes returns a shorter array instead of throwing when the stream ends early. A
        // truncated input therefore leaves a short baseReserved, and WriteBase later emits only
        // those bytes.
        this.baseReserved = reader.ReadBytes(12);
    }
    
    /// <summary>
    /// WriteBase emits the base fields in the same order ReadBase consumed them. It needs
    /// baseReserved to be non-null, because BinaryWriter.Write(byte[]) throws ArgumentNullException
    /// on null. In practice this means ReadBase must have run first.
    /// </summary>
    private void WriteBase(System.IO.BinaryWriter writer) {
        BinaryHelper.iqn(writer, this.wIdent);
        BinaryHelper.iqn(writer, this.nFib);
        BinaryHelper.iqn(writer, this.unused);
        BinaryHelper.iqn(writer, this.lid);
        BinaryHelper.iqn(writer, this.pnNext);
        BinaryHelper.iqn(writer, this.flags);
        BinaryHelper.iqn(writer, this.nFibBack);
        writer.Write(this.lKey);
        writer.Write(this.envr);
        writer.Write(this.flags2);
        // The array is written at whatever length it has. A 12-byte array from a full read
        // restores the original span, and a shorter array from a truncated read writes fewer
        // bytes.
        writer.Write(this.baseReserved);
    }
    
    /// <summary>
    /// ReadRgW always takes 26 raw bytes and then lidFE, whatever csw says.
    /// </summary>
    private void ReadRgW(System.IO.BinaryReader reader) {
        this.rgWReserved = reader.ReadBytes(26);
        this.lidFE = BinaryHelper.iqp(reader);
    }
    
    /// <summary>
    /// WriteRgW mirrors ReadRgW: the raw bytes come first, then lidFE. It also depends on
    /// rgWReserved having been filled by a read.
    /// </summary>
    private void WriteRgW(System.IO.BinaryWriter writer) {
        writer.Write(this.rgWReserved);
        BinaryHelper.iqn(writer, this.lidFE);
    }
    
    /// <summary>
    /// ReadRgLw consumes a fixed sequence: cbMac, 8 raw bytes, eight Int32 counts, then 44 raw
    /// bytes. cslw, which ReadBody reads just before this, does not change that sequence.
    /// </summary>
    private void ReadRgLw(System.IO.BinaryReader reader) {
        // cbMac is read with the same helper as the fc/lcb values and stored in a long.
        this.cbMac = BinaryHelper.iqo(reader);
        this.rgLwReserved1 = reader.ReadBytes(8);
        this.ccpText = reader.ReadInt32();
        this.ccpFtn = reader.ReadInt32();
        this.ccpHdd = reader.ReadInt32();
        this.ccpMcr = reader.ReadInt32();
        this.ccpAtn = reader.ReadInt32();
        this.ccpEdn = reader.ReadInt32();
        this.ccpTxbx = reader.ReadInt32();
        this.ccpHdrTxbx = reader.ReadInt32();
        // The trailing 44 bytes are captured whole, so anything in them survives a round trip even
        // though this class does not interpret them.
        this.rgLwReserved2 = reader.ReadBytes(44);
    }
    
    /// <summary>
    /// WriteRgLw emits the rgLw fields in the same sequence ReadRgLw reads them. Both raw arrays
    /// must be non-null, or BinaryWriter.Write(byte[]) throws.
    /// </summary>
    private void WriteRgLw(System.IO.BinaryWriter writer) {
        BinaryHelper.iqn(writer, this.cbMac);
        writer.Write(this.rgLwReserved1);
        writer.Write(this.ccpText);
        writer.Write(this.ccpFtn);
        writer.Write(this.ccpHdd);
        writer.Write(this.ccpMcr);
        writer.Write(this.ccpAtn);
        writer.Write(this.ccpEdn);
        writer.Write(this.ccpTxbx);
        writer.Write(this.ccpHdrTxbx);
        writer.Write(this.rgLwReserved2);
    }
    
    /// <summary>
    /// ReadFcLcb97 makes 186 BinaryHelper.iqo calls, in pairs: an fc value and then its lcb value,
    /// plus the dwLowDateTime/dwHighDateTime pair in the middle. ReadBody always calls it, whatever
    /// nFib holds. WriteFcLcb97 emits the same 186 values in the same order, so adding, removing or
    /// moving a line here needs the same change there.
    /// </summary>
    private void ReadFcLcb97(System.IO.BinaryReader reader) {
        this.fcStshfOrig = BinaryHelper.iqo(reader);
        this.lcbStshfOrig = BinaryHelper.iqo(reader);
        this.fcStshf = BinaryHelper.iqo(reader);
        this.lcbStshf = BinaryHelper.iqo(reader);
        this.fcPlcffndRef = BinaryHelper.iqo(reader);
        this.lcbPlcffndRef = BinaryHelper.iqo(reader);
        this.fcPlcffndTxt = BinaryHelper.iqo(reader);
        this.lcbPlcffndTxt = BinaryHelper.iqo(reader);
        this.fcPlcfandRef = BinaryHelper.iqo(reader);
        this.lcbPlcfandRef = BinaryHelper.iqo(reader);
        this.fcPlcfandTxt = BinaryHelper.iqo(reader);
        this.lcbPlcfandTxt = BinaryHelper.iqo(reader);
        this.fcPlcfSed = BinaryHelper.iqo(reader);
        this.lcbPlcfSed = BinaryHelper.iqo(reader);
        this.fcPlcPad = BinaryHelper.iqo(reader);
        this.lcbPlcPad = BinaryHelper.iqo(reader);
        this.fcPlcfPhe = BinaryHelper.iqo(reader);
        this.lcbPlcfPhe = BinaryHelper.iqo(reader);
        this.fcSttbfGlsy = BinaryHelper.iqo(reader);
        this.lcbSttbfGlsy = BinaryHelper.iqo(reader);
        this.fcPlcfGlsy = BinaryHelper.iqo(reader);
        this.lcbPlcfGlsy = BinaryHelper.iqo(reader);
        this.fcPlcfHdd = BinaryHelper.iqo(reader);
        this.lcbPlcfHdd = BinaryHelper.iqo(reader);
        this.fcPlcfBteChpx = BinaryHelper.iqo(reader);
        this.lcbPlcfBteChpx = BinaryHelper.iqo(reader);
        this.fcPlcfBtePapx = BinaryHelper.iqo(reader);
        this.lcbPlcfBtePapx = BinaryHelper.iqo(reader);
        this.fcPlcfSea = BinaryHelper.iqo(reader);
        this.lcbPlcfSea = BinaryHelper.iqo(reader);
        this.fcSttbfFfn = BinaryHelper.iqo(reader);
        this.lcbSttbfFfn = BinaryHelper.iqo(reader);
        this.fcPlcfFldMom = BinaryHelper.iqo(reader);
        this.lcbPlcfFldMom = BinaryHelper.iqo(reader);
        this.fcPlcfFldHdr = BinaryHelper.iqo(reader);
        this.lcbPlcfFldHdr = BinaryHelper.iqo(reader);
        this.fcPlcfFldFtn = BinaryHelper.iqo(reader);
        this.lcbPlcfFldFtn = BinaryHelper.iqo(reader);
        this.fcPlcfFldAtn = BinaryHelper.iqo(reader);
        this.lcbPlcfFldAtn = BinaryHelper.iqo(reader);
        this.fcPlcfFldMcr = BinaryHelper.iqo(reader);
        this.lcbPlcfFldMcr = BinaryHelper.iqo(reader);
        this.fcSttbfBkmk = BinaryHelper.iqo(reader);
        this.lcbSttbfBkmk = BinaryHelper.iqo(reader);
        this.fcPlcfBkf = BinaryHelper.iqo(reader);
        this.lcbPlcfBkf = BinaryHelper.iqo(reader);
        this.fcPlcfBkl = BinaryHelper.iqo(reader);
        this.lcbPlcfBkl = BinaryHelper.iqo(reader);
        this.fcCmds = BinaryHelper.iqo(reader);
        this.lcbCmds = BinaryHelper.iqo(reader);
        this.fcUnused1 = BinaryHelper.iqo(reader);
        this.lcbUnused1 = BinaryHelper.iqo(reader);
        this.fcSttbfMcr = BinaryHelper.iqo(reader);
        this.lcbSttbfMcr = BinaryHelper.iqo(reader);
        this.fcPrDrvr = BinaryHelper.iqo(reader);
        this.lcbPrDrvr = BinaryHelper.iqo(reader);
        this.fcPrEnvPort = BinaryHelper.iqo(reader);
        this.lcbPrEnvPort = BinaryHelper.iqo(reader);
        this.fcPrEnvLand = BinaryHelper.iqo(reader);
        this.lcbPrEnvLand = BinaryHelper.iqo(reader);
        this.fcWss = BinaryHelper.iqo(reader);
        this.lcbWss = BinaryHelper.iqo(reader);
        this.fcDop = BinaryHelper.iqo(reader);
        this.lcbDop = BinaryHelper.iqo(reader);
        this.fcSttbfAssoc = BinaryHelper.iqo(reader);
        this.lcbSttbfAssoc = BinaryHelper.iqo(reader);
        this.fcClx = BinaryHelper.iqo(reader);
        this.lcbClx = BinaryHelper.iqo(reader);
        this.fcPlcfPgdFtn = BinaryHelper.iqo(reader);
        this.lcbPlcfPgdFtn = BinaryHelper.iqo(reader);
        this.fcAutosaveSource = BinaryHelper.iqo(reader);
        this.lcbAutosaveSource = BinaryHelper.iqo(reader);
        this.fcGrpXstAtnOwners = BinaryHelper.iqo(reader);
        this.lcbGrpXstAtnOwners = BinaryHelper.iqo(reader);
        this.fcSttbfAtnBkmk = BinaryHelper.iqo(reader);
        this.lcbSttbfAtnBkmk = BinaryHelper.iqo(reader);
        this.fcUnused2 = BinaryHelper.iqo(reader);
        this.lcbUnused2 = BinaryHelper.iqo(reader);
        this.fcUnused3 = BinaryHelper.iqo(reader);
        this.lcbUnused3 = BinaryHelper.iqo(reader);
        this.fcPlcSpaMom = BinaryHelper.iqo(reader);
        this.lcbPlcSpaMom = BinaryHelper.iqo(reader);
        this.fcPlcSpaHdr = BinaryHelper.iqo(reader);
        this.lcbPlcSpaHdr = BinaryHelper.iqo(reader);
        this.fcPlcfAtnBkf = BinaryHelper.iqo(reader);
        this.lcbPlcfAtnBkf = BinaryHelper.iqo(reader);
        this.fcPlcfAtnBkl = BinaryHelper.iqo(reader);
        this.lcbPlcfAtnBkl = BinaryHelper.iqo(reader);
        this.fcPms = BinaryHelper.iqo(reader);
        this.lcbPms = BinaryHelper.iqo(reader);
        this.fcFormFldSttbs = BinaryHelper.iqo(reader);
        this.lcbFormFldSttbs = BinaryHelper.iqo(reader);
        this.fcPlcfendRef = BinaryHelper.iqo(reader);
        this.lcbPlcfendRef = BinaryHelper.iqo(reader);
        this.fcPlcfendTxt = BinaryHelper.iqo(reader);
        this.lcbPlcfendTxt = BinaryHelper.iqo(reader);
        this.fcPlcfFldEdn = BinaryHelper.iqo(reader);
        this.lcbPlcfFldEdn = BinaryHelper.iqo(reader);
        this.fcUnused4 = BinaryHelper.iqo(reader);
        this.lcbUnused4 = BinaryHelper.iqo(reader);
        this.fcDggInfo = BinaryHelper.iqo(reader);
        this.lcbDggInfo = BinaryHelper.iqo(reader);
        this.fcSttbfRMark = BinaryHelper.iqo(reader);
        this.lcbSttbfRMark = BinaryHelper.iqo(reader);
        this.fcSttbCaption = BinaryHelper.iqo(reader);
        this.lcbSttbCaption = BinaryHelper.iqo(reader);
        this.fcSttbAutoCaption = BinaryHelper.iqo(reader);
        this.lcbSttbAutoCaption = BinaryHelper.iqo(reader);
        this.fcPlcfWkb = BinaryHelper.iqo(reader);
        this.lcbPlcfWkb = BinaryHelper.iqo(reader);
        this.fcPlcfSpl = BinaryHelper.iqo(reader);
        this.lcbPlcfSpl = BinaryHelper.iqo(reader);
        this.fcPlcftxbxTxt = BinaryHelper.iqo(reader);
        this.lcbPlcftxbxTxt = BinaryHelper.iqo(reader);
        this.fcPlcfFldTxbx = BinaryHelper.iqo(reader);
        this.lcbPlcfFldTxbx = BinaryHelper.iqo(reader);
        this.fcPlcfHdrtxbxTxt = BinaryHelper.iqo(reader);
        this.lcbPlcfHdrtxbxTxt = BinaryHelper.iqo(reader);
        this.fcPlcffldHdrTxbx = BinaryHelper.iqo(reader);
        this.lcbPlcffldHdrTxbx = BinaryHelper.iqo(reader);
        this.fcStwUser = BinaryHelper.iqo(reader);
        this.lcbStwUser = BinaryHelper.iqo(reader);
        this.fcSttbTtmbd = BinaryHelper.iqo(reader);
        this.lcbSttbTtmbd = BinaryHelper.iqo(reader);
        this.fcCookieData = BinaryHelper.iqo(reader);
        this.lcbCookieData = BinaryHelper.iqo(reader);
        this.fcPgdMotherOldOld = BinaryHelper.iqo(reader);
        this.lcbPgdMotherOldOld = BinaryHelper.iqo(reader);
        this.fcBkdMotherOldOld = BinaryHelper.iqo(reader);
        this.lcbBkdMotherOldOld = BinaryHelper.iqo(reader);
        this.fcPgdFtnOldOld = BinaryHelper.iqo(reader);
        this.lcbPgdFtnOldOld = BinaryHelper.iqo(reader);
        this.fcBkdFtnOldOld = BinaryHelper.iqo(reader);
        this.lcbBkdFtnOldOld = BinaryHelper.iqo(reader);
        this.fcPgdEdnOldOld = BinaryHelper.iqo(reader);
        this.lcbPgdEdnOldOld = BinaryHelper.iqo(reader);
        this.fcBkdEdnOldOld = BinaryHelper.iqo(reader);
        this.lcbBkdEdnOldOld = BinaryHelper.iqo(reader);
        this.fcSttbfIntlFld = BinaryHelper.iqo(reader);
        this.lcbSttbfIntlFld = BinaryHelper.iqo(reader);
        this.fcRouteSlip = BinaryHelper.iqo(reader);
        this.lcbRouteSlip = BinaryHelper.iqo(reader);
        this.fcSttbSavedBy = BinaryHelper.iqo(reader);
        this.lcbSttbSavedBy = BinaryHelper.iqo(reader);
        this.fcSttbFnm = BinaryHelper.iqo(reader);
        this.lcbSttbFnm = BinaryHelper.iqo(reader);
        this.fcPlfLst = BinaryHelper.iqo(reader);
        this.lcbPlfLst = BinaryHelper.iqo(reader);
        this.fcPlfLfo = BinaryHelper.iqo(reader);
        this.lcbPlfLfo = BinaryHelper.iqo(reader);
        this.fcPlcfTxbxBkd = BinaryHelper.iqo(reader);
        this.lcbPlcfTxbxBkd = BinaryHelper.iqo(reader);
        this.fcPlcfTxbxHdrBkd = BinaryHelper.iqo(reader);
        this.lcbPlcfTxbxHdrBkd = BinaryHelper.iqo(reader);
        this.fcDocUndoWord9 = BinaryHelper.iqo(reader);
        this.lcbDocUndoWord9 = BinaryHelper.iqo(reader);
        this.fcRgbUse = BinaryHelper.iqo(reader);
        this.lcbRgbUse = BinaryHelper.iqo(reader);
        this.fcUsp = BinaryHelper.iqo(reader);
        this.lcbUsp = BinaryHelper.iqo(reader);
        this.fcUskf = BinaryHelper.iqo(reader);
        this.lcbUskf = BinaryHelper.iqo(reader);
        this.fcPlcupcRgbUse = BinaryHelper.iqo(reader);
        this.lcbPlcupcRgbUse = BinaryHelper.iqo(reader);
        this.fcPlcupcUsp = BinaryHelper.iqo(reader);
        this.lcbPlcupcUsp = BinaryHelper.iqo(reader);
        this.fcSttbGlsyStyle = BinaryHelper.iqo(reader);
        this.lcbSttbGlsyStyle = BinaryHelper.iqo(reader);
        this.fcPlgosl = BinaryHelper.iqo(reader);
        this.lcbPlgosl = BinaryHelper.iqo(reader);
        this.fcPlcocx = BinaryHelper.iqo(reader);
        this.lcbPlcocx = BinaryHelper.iqo(reader);
        this.fcPlcfBteLvc = BinaryHelper.iqo(reader);
        this.lcbPlcfBteLvc = BinaryHelper.iqo(reader);
        // This pair is read at this point in the sequence like any fc/lcb pair, so the values
        // after it line up only while both methods keep it here.
        this.dwLowDateTime = BinaryHelper.iqo(reader);
        this.dwHighDateTime = BinaryHelper.iqo(reader);
        this.fcPlcfLvcPre10 = BinaryHelper.iqo(reader);
        this.lcbPlcfLvcPre10 = BinaryHelper.iqo(reader);
        this.fcPlcfAsumy = BinaryHelper.iqo(reader);
        this.lcbPlcfAsumy = BinaryHelper.iqo(reader);
        this.fcPlcfGram = BinaryHelper.iqo(reader);
        this.lcbPlcfGram = BinaryHelper.iqo(reader);
        this.fcSttbListNames = BinaryHelper.iqo(reader);
        this.lcbSttbListNames = BinaryHelper.iqo(reader);
        this.fcSttbfUssr = BinaryHelper.iqo(reader);
        // This is the last value of the block that is always present. The optional blocks that
        // ReadBody reads next start right after it.
        this.lcbSttbfUssr = BinaryHelper.iqo(reader);
    }
    
    /// <summary>
    /// WriteFcLcb97 makes 186 BinaryHelper.iqn calls in the same order as ReadFcLcb97's reads. It
    /// writes the current field values, so any offsets changed by Advance appear in the output in
    /// their new form.
    /// </summary>
    private void WriteFcLcb97(System.IO.BinaryWriter writer) {
        BinaryHelper.iqn(writer, this.fcStshfOrig);
        BinaryHelper.iqn(writer, this.lcbStshfOrig);
        BinaryHelper.iqn(writer, this.fcStshf);
        BinaryHelper.iqn(writer, this.lcbStshf);
        BinaryHelper.iqn(writer, this.fcPlcffndRef);
        BinaryHelper.iqn(writer, this.lcbPlcffndRef);
        BinaryHelper.iqn(writer, this.fcPlcffndTxt);
        BinaryHelper.iqn(writer, this.lcbPlcffndTxt);
        BinaryHelper.iqn(writer, this.fcPlcfandRef);
        BinaryHelper.iqn(writer, this.lcbPlcfandRef);
        BinaryHelper.iqn(writer, this.fcPlcfandTxt);
        BinaryHelper.iqn(writer, this.lcbPlcfandTxt);
        BinaryHelper.iqn(writer, this.fcPlcfSed);
        BinaryHelper.iqn(writer, this.lcbPlcfSed);
        BinaryHelper.iqn(writer, this.fcPlcPad);
        BinaryHelper.iqn(writer, this.lcbPlcPad);
        BinaryHelper.iqn(writer, this.fcPlcfPhe);
        BinaryHelper.iqn(writer, this.lcbPlcfPhe);
        BinaryHelper.iqn(writer, this.fcSttbfGlsy);
        BinaryHelper.iqn(writer, this.lcbSttbfGlsy);
        BinaryHelper.iqn(writer, this.fcPlcfGlsy);
        BinaryHelper.iqn(writer, this.lcbPlcfGlsy);
        BinaryHelper.iqn(writer, this.fcPlcfHdd);
        BinaryHelper.iqn(writer, this.lcbPlcfHdd);
        BinaryHelper.iqn(writer, this.fcPlcfBteChpx);
        BinaryHelper.iqn(writer, this.lcbPlcfBteChpx);
        BinaryHelper.iqn(writer, this.fcPlcfBtePapx);
        BinaryHelper.iqn(writer, this.lcbPlcfBtePapx);
        BinaryHelper.iqn(writer, this.fcPlcfSea);
        BinaryHelper.iqn(writer, this.lcbPlcfSea);
        BinaryHelper.iqn(writer, this.fcSttbfFfn);
        BinaryHelper.iqn(writer, this.lcbSttbfFfn);
        BinaryHelper.iqn(writer, this.fcPlcfFldMom);
        BinaryHelper.iqn(writer, this.lcbPlcfFldMom);
        BinaryHelper.iqn(writer, this.fcPlcfFldHdr);
        BinaryHelper.iqn(writer, this.lcbPlcfFldHdr);
        BinaryHelper.iqn(writer, this.fcPlcfFldFtn);
        BinaryHelper.iqn(writer, this.lcbPlcfFldFtn);
        BinaryHelper.iqn(writer, this.fcPlcfFldAtn);
        BinaryHelper.iqn(writer, this.lcbPlcfFldAtn);
        BinaryHelper.iqn(writer, this.fcPlcfFldMcr);
        BinaryHelper.iqn(writer, this.lcbPlcfFldMcr);
        BinaryHelper.iqn(writer, this.fcSttbfBkmk);
        BinaryHelper.iqn(writer, this.lcbSttbfBkmk);
        BinaryHelper.iqn(writer, this.fcPlcfBkf);
        BinaryHelper.iqn(writer, this.lcbPlcfBkf);
        BinaryHelper.iqn(writer, this.fcPlcfBkl);
        BinaryHelper.iqn(writer, this.lcbPlcfBkl);
        BinaryHelper.iqn(writer, this.fcCmds);
        BinaryHelper.iqn(writer, this.lcbCmds);
        BinaryHelper.iqn(writer, this.fcUnused1);
        BinaryHelper.iqn(writer, this.lcbUnused1);
        BinaryHelper.iqn(writer, this.fcSttbfMcr);
        BinaryHelper.iqn(writer, this.lcbSttbfMcr);
        BinaryHelper.iqn(writer, this.fcPrDrvr);
        BinaryHelper.iqn(writer, this.lcbPrDrvr);
        BinaryHelper.iqn(writer, this.fcPrEnvPort);
        BinaryHelper.iqn(writer, this.lcbPrEnvPort);
        BinaryHelper.iqn(writer, this.fcPrEnvLand);
        BinaryHelper.iqn(writer, this.lcbPrEnvLand);
        BinaryHelper.iqn(writer, this.fcWss);
        BinaryHelper.iqn(writer, this.lcbWss);
        BinaryHelper.iqn(writer, this.fcDop);
        BinaryHelper.iqn(writer, this.lcbDop);
        BinaryHelper.iqn(writer, this.fcSttbfAssoc);
        BinaryHelper.iqn(writer, this.lcbSttbfAssoc);
        BinaryHelper.iqn(writer, this.fcClx);
        BinaryHelper.iqn(writer, this.lcbClx);
        BinaryHelper.iqn(writer, this.fcPlcfPgdFtn);
        BinaryHelper.iqn(writer, this.lcbPlcfPgdFtn);
        BinaryHelper.iqn(writer, this.fcAutosaveSource);
        BinaryHelper.iqn(writer, this.lcbAutosaveSource);
        BinaryHelper.iqn(writer, this.fcGrpXstAtnOwners);
        BinaryHelper.iqn(writer, this.lcbGrpXstAtnOwners);
        BinaryHelper.iqn(writer, this.fcSttbfAtnBkmk);
        BinaryHelper.iqn(writer, this.lcbSttbfAtnBkmk);
        BinaryHelper.iqn(writer, this.fcUnused2);
        BinaryHelper.iqn(writer, this.lcbUnused2);
        BinaryHelper.iqn(writer, this.fcUnused3);
        BinaryHelper.iqn(writer, this.lcbUnused3);
        BinaryHelper.iqn(writer, this.fcPlcSpaMom);
        BinaryHelper.iqn(writer, this.lcbPlcSpaMom);
        BinaryHelper.iqn(writer, this.fcPlcSpaHdr);
        BinaryHelper.iqn(writer, this.lcbPlcSpaHdr);
        BinaryHelper.iqn(writer, this.fcPlcfAtnBkf);
        BinaryHelper.iqn(writer, this.lcbPlcfAtnBkf);
        BinaryHelper.iqn(writer, this.fcPlcfAtnBkl);
        BinaryHelper.iqn(writer, this.lcbPlcfAtnBkl);
        BinaryHelper.iqn(writer, this.fcPms);
        BinaryHelper.iqn(writer, this.lcbPms);
        BinaryHelper.iqn(writer, this.fcFormFldSttbs);
        BinaryHelper.iqn(writer, this.lcbFormFldSttbs);
        BinaryHelper.iqn(writer, this.fcPlcfendRef);
        BinaryHelper.iqn(writer, this.lcbPlcfendRef);
        BinaryHelper.iqn(writer, this.fcPlcfendTxt);
        BinaryHelper.iqn(writer, this.lcbPlcfendTxt);
        BinaryHelper.iqn(writer, this.fcPlcfFldEdn);
        BinaryHelper.iqn(writer, this.lcbPlcfFldEdn);
        BinaryHelper.iqn(writer, this.fcUnused4);
        BinaryHelper.iqn(writer, this.lcbUnused4);
        BinaryHelper.iqn(writer, this.fcDggInfo);
        BinaryHelper.iqn(writer, this.lcbDggInfo);
        BinaryHelper.iqn(writer, this.fcSttbfRMark);
        BinaryHelper.iqn(writer, this.lcbSttbfRMark);
        BinaryHelper.iqn(writer, this.fcSttbCaption);
        BinaryHelper.iqn(writer, this.lcbSttbCaption);
        BinaryHelper.iqn(writer, this.fcSttbAutoCaption);
        BinaryHelper.iqn(writer, this.lcbSttbAutoCaption);
        BinaryHelper.iqn(writer, this.fcPlcfWkb);
        BinaryHelper.iqn(writer, this.lcbPlcfWkb);
        BinaryHelper.iqn(writer, this.fcPlcfSpl);
        BinaryHelper.iqn(writer, this.lcbPlcfSpl);
        BinaryHelper.iqn(writer, this.fcPlcftxbxTxt);
        BinaryHelper.iqn(writer, this.lcbPlcftxbxTxt);
        BinaryHelper.iqn(writer, this.fcPlcfFldTxbx);
        BinaryHelper.iqn(writer, this.lcbPlcfFldTxbx);
        BinaryHelper.iqn(writer, this.fcPlcfHdrtxbxTxt);
        BinaryHelper.iqn(writer, this.lcbPlcfHdrtxbxTxt);
        BinaryHelper.iqn(writer, this.fcPlcffldHdrTxbx);
        BinaryHelper.iqn(writer, this.lcbPlcffldHdrTxbx);
        BinaryHelper.iqn(writer, this.fcStwUser);
        BinaryHelper.iqn(writer, this.lcbStwUser);
        BinaryHelper.iqn(writer, this.fcSttbTtmbd);
        BinaryHelper.iqn(writer, this.lcbSttbTtmbd);
        BinaryHelper.iqn(writer, this.fcCookieData);
        BinaryHelper.iqn(writer, this.lcbCookieData);
        BinaryHelper.iqn(writer, this.fcPgdMotherOldOld);
        BinaryHelper.iqn(writer, this.lcbPgdMotherOldOld);
        BinaryHelper.iqn(writer, this.fcBkdMotherOldOld);
        BinaryHelper.iqn(writer, this.lcbBkdMotherOldOld);
        BinaryHelper.iqn(writer, this.fcPgdFtnOldOld);
        BinaryHelper.iqn(writer, this.lcbPgdFtnOldOld);
        BinaryHelper.iqn(writer, this.fcBkdFtnOldOld);
        BinaryHelper.iqn(writer, this.lcbBkdFtnOldOld);
        BinaryHelper.iqn(writer, this.fcPgdEdnOldOld);
        BinaryHelper.iqn(writer, this.lcbPgdEdnOldOld);
        BinaryHelper.iqn(writer, this.fcBkdEdnOldOld);
        BinaryHelper.iqn(writer, this.lcbBkdEdnOldOld);
        BinaryHelper.iqn(writer, this.fcSttbfIntlFld);
        BinaryHelper.iqn(writer, this.lcbSttbfIntlFld);
        BinaryHelper.iqn(writer, this.fcRouteSlip);
        BinaryHelper.iqn(writer, this.lcbRouteSlip);
        BinaryHelper.iqn(writer, this.fcSttbSavedBy);
        BinaryHelper.iqn(writer, this.lcbSttbSavedBy);
        BinaryHelper.iqn(writer, this.fcSttbFnm);
        BinaryHelper.iqn(writer, this.lcbSttbFnm);
        BinaryHelper.iqn(writer, this.fcPlfLst);
        BinaryHelper.iqn(writer, this.lcbPlfLst);
        BinaryHelper.iqn(writer, this.fcPlfLfo);
        BinaryHelper.iqn(writer, this.lcbPlfLfo);
        BinaryHelper.iqn(writer, this.fcPlcfTxbxBkd);
        BinaryHelper.iqn(writer, this.lcbPlcfTxbxBkd);
        BinaryHelper.iqn(writer, this.fcPlcfTxbxHdrBkd);
        BinaryHelper.iqn(writer, this.lcbPlcfTxbxHdrBkd);
        BinaryHelper.iqn(writer, this.fcDocUndoWord9);
        BinaryHelper.iqn(writer, this.lcbDocUndoWord9);
        BinaryHelper.iqn(writer, this.fcRgbUse);
        BinaryHelper.iqn(writer, this.lcbRgbUse);
        BinaryHelper.iqn(writer, this.fcUsp);
        BinaryHelper.iqn(writer, this.lcbUsp);
        BinaryHelper.iqn(writer, this.fcUskf);
        BinaryHelper.iqn(writer, this.lcbUskf);
        BinaryHelper.iqn(writer, this.fcPlcupcRgbUse);
        BinaryHelper.iqn(writer, this.lcbPlcupcRgbUse);
        BinaryHelper.iqn(writer, this.fcPlcupcUsp);
        BinaryHelper.iqn(writer, this.lcbPlcupcUsp);
        BinaryHelper.iqn(writer, this.fcSttbGlsyStyle);
        BinaryHelper.iqn(writer, this.lcbSttbGlsyStyle);
        BinaryHelper.iqn(writer, this.fcPlgosl);
        BinaryHelper.iqn(writer, this.lcbPlgosl);
        BinaryHelper.iqn(writer, this.fcPlcocx);
        BinaryHelper.iqn(writer, this.lcbPlcocx);
        BinaryHelper.iqn(writer, this.fcPlcfBteLvc);
        BinaryHelper.iqn(writer, this.lcbPlcfBteLvc);
        // The pair is written at the same place it was read, keeping every later value in the
        // block aligned.
        BinaryHelper.iqn(writer, this.dwLowDateTime);
        BinaryHelper.iqn(writer, this.dwHighDateTime);
        BinaryHelper.iqn(writer, this.fcPlcfLvcPre10);
        BinaryHelper.iqn(writer, this.lcbPlcfLvcPre10);
        BinaryHelper.iqn(writer, this.fcPlcfAsumy);
        BinaryHelper.iqn(writer, this.lcbPlcfAsumy);
        BinaryHelper.iqn(writer, this.fcPlcfGram);
        BinaryHelper.iqn(writer, this.lcbPlcfGram);
        BinaryHelper.iqn(writer, this.fcSttbListNames);
        BinaryHelper.iqn(writer, this.lcbSttbListNames);
        BinaryHelper.iqn(writer, this.fcSttbfUssr);
        BinaryHelper.iqn(writer, this.lcbSttbfUssr);
    }
    
    /// <summary>
    /// ReadFcLcb2000 reads thirty values into Entry01 to Entry30 in numeric order. ReadBody calls
    /// it only when nFib is at least 217.
    /// </summary>
    private void ReadFcLcb2000(System.IO.BinaryReader reader) {
        this.fcLcb2000Entry01 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry02 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry03 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry04 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry05 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry06 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry07 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry08 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry09 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry10 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry11 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry12 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry13 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry14 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry15 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry16 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry17 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry18 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry19 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry20 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry21 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry22 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry23 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry24 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry25 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry26 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry27 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry28 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry29 = BinaryHelper.iqo(reader);
        this.fcLcb2000Entry30 = BinaryHelper.iqo(reader);
    }
    
    /// <summary>
    /// WriteFcLcb2000 writes the thirty values in the order ReadFcLcb2000 read them. WriteBody
    /// calls it under the same nFib &gt;= 217 test.
    /// </summary>
    private void WriteFcLcb2000(System.IO.BinaryWriter writer) {
        BinaryHelper.iqn(writer, this.fcLcb2000Entry01);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry02);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry03);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry04);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry05);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry06);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry07);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry08);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry09);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry10);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry11);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry12);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry13);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry14);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry15);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry16);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry17);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry18);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry19);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry20);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry21);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry22);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry23);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry24);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry25);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry26);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry27);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry28);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry29);
        BinaryHelper.iqn(writer, this.fcLcb2000Entry30);
    }
    
    /// <summary>
    /// ReadFcLcb2002 reads fifty-six values in numeric order. ReadBody calls it only when nFib is
    /// at least 257, and by then the 2000 block has already been read.
    /// </summary>
    private void ReadFcLcb2002(System.IO.BinaryReader reader) {
        this.fcLcb2002Entry01 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry02 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry03 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry04 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry05 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry06 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry07 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry08 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry09 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry10 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry11 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry12 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry13 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry14 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry15 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry16 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry17 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry18 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry19 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry20 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry21 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry22 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry23 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry24 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry25 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry26 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry27 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry28 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry29 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry30 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry31 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry32 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry33 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry34 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry35 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry36 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry37 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry38 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry39 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry40 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry41 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry42 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry43 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry44 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry45 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry46 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry47 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry48 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry49 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry50 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry51 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry52 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry53 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry54 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry55 = BinaryHelper.iqo(reader);
        this.fcLcb2002Entry56 = BinaryHelper.iqo(reader);
    }
    
    /// <summary>
    /// WriteFcLcb2002 emits the fifty-six values in the order they were read, after the 2000 block
    /// and under the same nFib test.
    /// </summary>
    private void WriteFcLcb2002(System.IO.BinaryWriter writer) {
        BinaryHelper.iqn(writer, this.fcLcb2002Entry01);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry02);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry03);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry04);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry05);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry06);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry07);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry08);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry09);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry10);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry11);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry12);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry13);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry14);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry15);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry16);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry17);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry18);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry19);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry20);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry21);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry22);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry23);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry24);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry25);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry26);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry27);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry28);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry29);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry30);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry31);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry32);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry33);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry34);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry35);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry36);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry37);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry38);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry39);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry40);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry41);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry42);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry43);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry44);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry45);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry46);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry47);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry48);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry49);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry50);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry51);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry52);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry53);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry54);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry55);
        BinaryHelper.iqn(writer, this.fcLcb2002Entry56);
    }
    
    /// <summary>
    /// ReadFcLcb2003 reads fifty-six values in numeric order. ReadBody calls it only when nFib is
    /// at least 268, after the 2000 and 2002 blocks.
    /// </summary>
    private void ReadFcLcb2003(System.IO.BinaryReader reader) {
        this.fcLcb2003Entry01 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry02 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry03 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry04 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry05 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry06 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry07 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry08 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry09 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry10 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry11 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry12 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry13 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry14 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry15 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry16 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry17 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry18 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry19 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry20 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry21 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry22 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry23 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry24 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry25 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry26 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry27 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry28 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry29 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry30 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry31 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry32 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry33 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry34 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry35 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry36 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry37 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry38 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry39 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry40 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry41 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry42 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry43 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry44 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry45 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry46 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry47 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry48 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry49 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry50 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry51 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry52 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry53 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry54 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry55 = BinaryHelper.iqo(reader);
        this.fcLcb2003Entry56 = BinaryHelper.iqo(reader);
    }
    
    /// <summary>
    /// WriteFcLcb2003 emits the fifty-six values in read order. WriteBody calls it under the same
    /// nFib &gt;= 268 test.
    /// </summary>
    private void WriteFcLcb2003(System.IO.BinaryWriter writer) {
        BinaryHelper.iqn(writer, this.fcLcb2003Entry01);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry02);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry03);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry04);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry05);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry06);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry07);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry08);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry09);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry10);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry11);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry12);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry13);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry14);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry15);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry16);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry17);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry18);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry19);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry20);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry21);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry22);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry23);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry24);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry25);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry26);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry27);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry28);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry29);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry30);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry31);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry32);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry33);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry34);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry35);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry36);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry37);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry38);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry39);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry40);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry41);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry42);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry43);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry44);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry45);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry46);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry47);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry48);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry49);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry50);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry51);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry52);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry53);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry54);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry55);
        BinaryHelper.iqn(writer, this.fcLcb2003Entry56);
    }
    
    /// <summary>
    /// ReadFcLcb2007 keeps the last block as one opaque 152-byte array and does not split it into
    /// values. If the stream ends early, the array is shorter.
    /// </summary>
    private void ReadFcLcb2007(System.IO.BinaryReader reader) {
        this.fcLcb2007Bytes = reader.ReadBytes(152);
    }
    
    /// <summary>
    /// WriteFcLcb2007 writes the array at whatever length it holds. WriteBody calls it only when
    /// nFib is at least 274, which is exactly when ReadBody filled the array.
    /// </summary>
    private void WriteFcLcb2007(System.IO.BinaryWriter writer) {
        writer.Write(this.fcLcb2007Bytes);
    }
    
    /// <summary>
    /// ReadBody reads the whole record in one pass: the base fields, csw, rgW, cslw, rgLw,
    /// cbRgFcLcb, the block that is always present, and then the optional blocks. Because nFib is
    /// set inside ReadBase, the version tests below see the value just read.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader reader) {
        this.ReadBase(reader);
        // csw sits between the base fields and rgW, so it has to be read exactly here, before
        // ReadRgW.
        this.csw = BinaryHelper.iqp(reader);
        this.ReadRgW(reader);
        this.cslw = BinaryHelper.iqp(reader);
        this.ReadRgLw(reader);
        // cbRgFcLcb is the last value before the fc/lcb blocks and is read just ahead of them. The
        // tests that follow never consult it.
        this.cbRgFcLcb = BinaryHelper.iqp(reader);
        // This block is read for every record, including one whose nFib is below 217.
        this.ReadFcLcb97(reader);
        // The four tests are independent ifs with rising thresholds, so the blocks build up. nFib
        // 216 reads none of them; nFib 260 reads the 2000 and 2002 blocks; nFib 270 adds the 2003
        // block; nFib 274 or more reads all four, in this order.
        if ((this.nFib >= 217)) {
            this.ReadFcLcb2000(reader);
        }
        if ((this.nFib >= 257)) {
            this.ReadFcLcb2002(reader);
        }
        if ((this.nFib >= 268)) {
            this.ReadFcLcb2003(reader);
        }
        if ((this.nFib >= 274)) {
            this.ReadFcLcb2007(reader);
        }
    }
    
    /// <summary>
    /// WriteBody emits the record in the same order ReadBody consumed it, using the same nFib
    /// tests, so a record reads back to the same sequence of values. It has to follow a ReadBody
    /// call: before one, baseReserved and the other byte arrays are null and
    /// BinaryWriter.Write(byte[]) throws ArgumentNullException.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter writer) {
        this.WriteBase(writer);
        BinaryHelper.iqn(writer, this.csw);
        this.WriteRgW(writer);
        BinaryHelper.iqn(writer, this.cslw);
        this.WriteRgLw(writer);
        // cbRgFcLcb is written back exactly as read. It is not recomputed, even though nFib alone
        // decides how many blocks follow.
        BinaryHelper.iqn(writer, this.cbRgFcLcb);
        this.WriteFcLcb97(writer);
        // These tests use the nFib read by ReadBody. Nothing in this class changes nFib, so the
        // same blocks are written that were read. Example: nFib 260 writes the 2000 and 2002
        // blocks and skips the last two.
        if ((this.nFib >= 217)) {
            this.WriteFcLcb2000(writer);
        }
        if ((this.nFib >= 257)) {
            this.WriteFcLcb2002(writer);
        }
        if ((this.nFib >= 268)) {
            this.WriteFcLcb2003(writer);
        }
        // This test matches the one that filled fcLcb2007Bytes, so the array is non-null whenever
        // it is written.
        if ((this.nFib >= 274)) {
            this.WriteFcLcb2007(writer);
        }
    }
    
    /// <summary>
    /// Advance adds delta to each of 44 fc values when it lies strictly after position. It tests
    /// each field on its own, so their order here does not matter. Example: position 1000 and delta
    /// 64 move fcDop from 1200 to 1264 but leave an fcClx of exactly 1000 unchanged. A negative
    /// delta moves values down the same way. Every lcb value keeps its length, and any fc value not
    /// named here keeps its value.
    /// </summary>
    public void Advance(long position, long delta) {
        // The test is strictly greater than, so a value equal to position stays put. A value of 0
        // moves only when position is negative.
        if ((this.fcPlcfBtePapx > position)) {
            this.fcPlcfBtePapx = this.fcPlcfBtePapx + delta;
        }
        if ((this.fcDggInfo > position)) {
            this.fcDggInfo = this.fcDggInfo + delta;
        }
        if ((this.fcPlcfFldAtn > position)) {
            this.fcPlcfFldAtn = this.fcPlcfFldAtn + delta;
        }
        if ((this.fcPlcfFldEdn > position)) {
            this.fcPlcfFldEdn = this.fcPlcfFldEdn + delta;
        }
        if ((this.fcPlcfFldFtn > position)) {
            this.fcPlcfFldFtn = this.fcPlcfFldFtn + delta;
        }
        if ((this.fcPlcfFldHdr > position)) {
            this.fcPlcfFldHdr = this.fcPlcfFldHdr + delta;
        }
        if ((this.fcPlcffldHdrTxbx > position)) {
            this.fcPlcffldHdrTxbx = this.fcPlcffldHdrTxbx + delta;
        }
        if ((this.fcPlcfFldMcr > position)) {
            this.fcPlcfFldMcr = this.fcPlcfFldMcr + delta;
        }
        if ((this.fcPlcfFldMom > position)) {
            this.fcPlcfFldMom = this.fcPlcfFldMom + delta;
        }
        if ((this.fcPlcfFldTxbx > position)) {
            this.fcPlcfFldTxbx = this.fcPlcfFldTxbx + delta;
        }
        if ((this.fcPlcocx > position)) {
            this.fcPlcocx = this.fcPlcocx + delta;
        }
        if ((this.fcPlcfAtnBkf > position)) {
            this.fcPlcfAtnBkf = this.fcPlcfAtnBkf + delta;
        }
        if ((this.fcPlcfAtnBkl > position)) {
            this.fcPlcfAtnBkl = this.fcPlcfAtnBkl + delta;
        }
        if ((this.fcPlcfBkf > position)) {
            this.fcPlcfBkf = this.fcPlcfBkf + delta;
        }
        if ((this.fcPlcfBkl > position)) {
            this.fcPlcfBkl = this.fcPlcfBkl + delta;
        }
        if ((this.fcPlcfSpl > position)) {
            this.fcPlcfSpl = this.fcPlcfSpl + delta;
        }
        if ((this.fcPlcSpaHdr > position)) {
            this.fcPlcSpaHdr = this.fcPlcSpaHdr + delta;
        }
        if ((this.fcPlcSpaMom > position)) {
            this.fcPlcSpaMom = this.fcPlcSpaMom + delta;
        }
        if ((this.fcSttbfAtnBkmk > position)) {
            this.fcSttbfAtnBkmk = this.fcSttbfAtnBkmk + delta;
        }
        if ((this.fcSttbfBkmk > position)) {
            this.fcSttbfBkmk = this.fcSttbfBkmk + delta;
        }
        if ((this.fcSttbfIntlFld > position)) {
            this.fcSttbfIntlFld = this.fcSttbfIntlFld + delta;
        }
        // fcCookieData is moved under the same rule as the fields before it, independent of
        // whether any other field moved.
        if ((this.fcCookieData > position)) {
            this.fcCookieData = this.fcCookieData + delta;
        }
        if ((this.fcPlcfWkb > position)) {
            this.fcPlcfWkb = this.fcPlcfWkb + delta;
        }
        if ((this.fcPlfLfo > position)) {
            this.fcPlfLfo = this.fcPlfLfo + delta;
        }
        if ((this.fcPlgosl > position)) {
            this.fcPlgosl = this.fcPlgosl + delta;
        }
        if ((this.fcSttbAutoCaption > position)) {
            this.fcSttbAutoCaption = this.fcSttbAutoCaption + delta;
        }
        if ((this.fcSttbCaption > position)) {
            this.fcSttbCaption = this.fcSttbCaption + delta;
        }
        if ((this.fcSttbFnm > position)) {
            this.fcSttbFnm = this.fcSttbFnm + delta;
        }
        if ((this.fcSttbListNames > position)) {
            this.fcSttbListNames = this.fcSttbListNames + delta;
        }
        // fcCmds and the fields tested after it follow the same strictly-greater rule. With delta
        // 0 every test may pass but nothing changes.
        if ((this.fcCmds > position)) {
            this.fcCmds = this.fcCmds + delta;
        }
        if ((this.fcRouteSlip > position)) {
            this.fcRouteSlip = this.fcRouteSlip + delta;
        }
        if ((this.fcStwUser > position)) {
            this.fcStwUser = this.fcStwUser + delta;
        }
        if ((this.fcPrDrvr > position)) {
            this.fcPrDrvr = this.fcPrDrvr + delta;
        }
        if ((this.fcPrEnvLand > position)) {
            this.fcPrEnvLand = this.fcPrEnvLand + delta;
        }
        if ((this.fcPrEnvPort > position)) {
            this.fcPrEnvPort = this.fcPrEnvPort + delta;
        }
        if ((this.fcSttbfMcr > position)) {
            this.fcSttbfMcr = this.fcSttbfMcr + delta;
        }
        if ((this.fcWss > position)) {
            this.fcWss = this.fcWss + delta;
        }
        // Example for fcClx: with position 500 and delta -32, a value of 800 becomes 768, while a
        // value of 400 stays the same because it does not lie after 500.
        if ((this.fcClx > position)) {
            this.fcClx = this.fcClx + delta;
        }
        if ((this.fcPms > position)) {
            this.fcPms = this.fcPms + delta;
        }
        if ((this.fcSttbfRMark > position)) {
            this.fcSttbfRMark = this.fcSttbfRMark + delta;
        }
        if ((this.fcSttbfFfn > position)) {
            this.fcSttbfFfn = this.fcSttbfFfn + delta;
        }
        // fcDop is handled like the rest. With position 0 and delta 16, any fcDop above 0 grows by
        // 16.
        if ((this.fcDop > position)) {
            this.fcDop = this.fcDop + delta;
        }
        if ((this.fcSttbfAssoc > position)) {
            this.fcSttbfAssoc = this.fcSttbfAssoc + delta;
        }
        // fcUnused1 is the last field adjusted. After this check, each of the 44 tested values has
        // moved by delta exactly once or not at all, so calling Advance again with the same
        // arguments shifts the values that moved a second time.
        if ((this.fcUnused1 > position)) {
            this.fcUnused1 = this.fcUnused1 + delta;
        }
    }
}
