/*
 * Reads and writes one fixed-layout binary record and exposes two helpers over its stored values.
 * Deserialize fills the instance fields from a BinaryReader and Serialize writes the same fields
 * back to a BinaryWriter, both calling private section methods in one fixed order. That order is a
 * header, a single value, a signature block, a single value, an info block, a single value, and a
 * base block of values, followed by extension blocks and a byte payload that are present only when
 * the Version read in the header is high enough. Each Write method mirrors its Read method field
 * by field, so the instance fields are the state shared between the two paths. IsFlagged reads and
 * sets one bit of Flags, and AdvanceCounter adds a delta to a fixed subset of the stored values
 * that lie above a given offset.
 */
using System.IO;

internal partial class StreamRecord : RecordBase
{
    /// <summary>
    /// Boolean view of the 0x0200 bit of Flags. Flags is written by WriteHeader, so setting this
    /// property changes the header bytes on the next Serialize.
    /// </summary>
    public bool IsFlagged
    {
        get
        {
            // Masks out every bit except 0x0200 and compares the result with the mask. For
            // example, Flags 0x0203 gives 0x0200 and returns true, while 0x01FF gives 0 and
            // returns false.
            return (this.Flags & 0x0200) == 0x0200;
        }
        set
        {
            // Only the one bit is changed. OR with 0x0200 sets it, and AND with 0xfdff (0x0200
            // with all 16 bits inverted) clears it, so 0x0201 becomes 0x0001. Setting a bit that
            // is already set, or clearing one that is already clear, leaves Flags unchanged.
            if (value)
                this.Flags |= 0x0200;
            else
                this.Flags &= 0xfdff;
        }
    }

    /// <summary>
    /// First section of the record, so the reader must be positioned at the record's first byte.
    /// Version is read here, and Deserialize depends on it afterwards to decide which optional
    /// blocks follow, so this call has to come before any version check.
    /// </summary>
    private void ReadHeader(BinaryReader reader)
    {
        this.Id = BinaryHelper.fkg(reader);
        // Version is the value that Deserialize and Serialize compare against 217, 257, 268 and
        // 274 to choose the later blocks.
        this.Version = BinaryHelper.fkg(reader);
        this.tgz = BinaryHelper.fkg(reader);
        this.tha = BinaryHelper.fkg(reader);
        this.thb = BinaryHelper.fkg(reader);
        // Flags holds the bit that IsFlagged reads and writes.
        this.Flags = BinaryHelper.fkg(reader);
        this.thd = BinaryHelper.fkg(reader);
        // BinaryReader.ReadInt32 always consumes exactly four bytes in little-endian order. It
        // throws EndOfStreamException if fewer remain.
        this.Length2 = reader.ReadInt32();
        // Kind and Mode each take one byte from the stream.
        this.Kind = reader.ReadByte();
        this.Mode = reader.ReadByte();
        // Twelve bytes are kept as a raw array. ReadBytes returns a shorter array instead of
        // throwing when the stream ends early, so a truncated input is not detected at this line.
        this.Reserved = reader.ReadBytes(12);
    }

    /// <summary>
    /// Writes the header fields in exactly the order ReadHeader reads them. Adding, removing or
    /// moving a field in one method without the other shifts every later section of the record.
    /// </summary>
    private void WriteHeader(BinaryWriter writer)
    {
        BinaryHelper.fke(writer, this.Id);
        BinaryHelper.fke(writer, this.Version);
        BinaryHelper.fke(writer, this.tgz);
        BinaryHelper.fke(writer, this.tha);
        BinaryHelper.fke(writer, this.thb);
        BinaryHelper.fke(writer, this.Flags);
        BinaryHelper.fke(writer, this.thd);
        // BinaryWriter.Write(int) emits four little-endian bytes, which matches the ReadInt32 in
        // ReadHeader.
        writer.Write(this.Length2);
        // The Write overload is chosen from each field's declared type. Kind and Mode must
        // therefore stay single-byte types for the output to match the two ReadByte calls.
        writer.Write(this.Kind);
        writer.Write(this.Mode);
        // The array is written at whatever length it currently has, so it must hold 12 bytes for
        // the following sections to line up on the next read. Write throws ArgumentNullException
        // if it is null.
        writer.Write(this.Reserved);
    }

    /// <summary>
    /// Reads a 0x1a-byte (26-byte) raw block followed by one value read with fkg. Deserialize calls
    /// it right after the single value thi, which follows the header.
    /// </summary>
    private void ReadSignature(BinaryReader reader)
    {
        // 0x1a is 26 bytes. The array can come back shorter at the end of the stream.
        this.Signature = reader.ReadBytes(0x1a);
        this.Checksum = BinaryHelper.fkg(reader);
    }

    /// <summary>
    /// Mirror of ReadSignature: the raw bytes first, then Checksum.
    /// </summary>
    private void WriteSignature(BinaryWriter writer)
    {
        // Signature is written at its current length, so it must stay 26 bytes for Checksum and
        // everything after it to land where the reader expects.
        writer.Write(this.Signature);
        BinaryHelper.fke(writer, this.Checksum);
    }

    /// <summary>
    /// Reads the info section in this order: one value via fkf, an 8-byte array, eight Int32 values
    /// (32 bytes in total), and a 0x2c-byte (44-byte) array. Deserialize reaches it after the
    /// single value thl.
    /// </summary>
    private void ReadInfo(BinaryReader reader)
    {
        this.Timestamp = BinaryHelper.fkf(reader);
        // Eight raw bytes are kept as a byte array, not converted to any other type.
        this.Guid = reader.ReadBytes(8);
        // Each of these eight ReadInt32 calls takes four little-endian bytes. They run in a fixed
        // sequence, so the field order here defines the on-disk layout.
        this.tho = reader.ReadInt32();
        this.thp = reader.ReadInt32();
        this.thq = reader.ReadInt32();
        this.thr = reader.ReadInt32();
        this.ths = reader.ReadInt32();
        this.tht = reader.ReadInt32();
        this.thu = reader.ReadInt32();
        this.thv = reader.ReadInt32();
        // 0x2c is 44 bytes, read as a raw trailing block of the info section.
        this.thw = reader.ReadBytes(0x2c);
    }

    /// <summary>
    /// Mirror of ReadInfo, with fields in the same order. The two byte arrays are written at their
    /// current lengths.
    /// </summary>
    private void WriteInfo(BinaryWriter writer)
    {
        BinaryHelper.fke(writer, this.Timestamp);
        // Guid must hold 8 bytes for the Int32 values after it to line up on the next read. A null
        // array makes Write throw.
        writer.Write(this.Guid);
        // Write(int) gives four bytes per field, matching the eight ReadInt32 calls.
        writer.Write(this.tho);
        writer.Write(this.thp);
        writer.Write(this.thq);
        writer.Write(this.thr);
        writer.Write(this.ths);
        writer.Write(this.tht);
        writer.Write(this.thu);
        writer.Write(this.thv);
        // thw must be 44 bytes long. Any other length moves the single value thx and the whole
        // base block that Serialize writes next.
        writer.Write(this.thw);
    }

    /// <summary>
    /// Reads the base block of 186 values, one after another with fkf, into separate fields. A
    /// value is identified only by its position in this sequence, so inserting, removing or
    /// reordering a line changes how every later value and every extension block is read.
    /// AdvanceCounter later adjusts 44 of these fields.
    /// </summary>
    private void ReadOffsets(BinaryReader reader)
    {
        // The first value of the base block immediately follows the single value thx read by
        // Deserialize.
        this.thy = BinaryHelper.fkf(reader);
        this.thz = BinaryHelper.fkf(reader);
        this.tia = BinaryHelper.fkf(reader);
        this.tib = BinaryHelper.fkf(reader);
        this.tic = BinaryHelper.fkf(reader);
        this.tid = BinaryHelper.fkf(reader);
        this.tie = BinaryHelper.fkf(reader);
        this.tif = BinaryHelper.fkf(reader);
        this.tig = BinaryHelper.fkf(reader);
        this.tih = BinaryHelper.fkf(reader);
        this.tii = BinaryHelper.fkf(reader);
        this.tij = BinaryHelper.fkf(reader);
        this.tik = BinaryHelper.fkf(reader);
        this.til = BinaryHelper.fkf(reader);
        this.tim = BinaryHelper.fkf(reader);
        this.tin = BinaryHelper.fkf(reader);
        this.tio = BinaryHelper.fkf(reader);
        this.tip = BinaryHelper.fkf(reader);
        this.tiq = BinaryHelper.fkf(reader);
        this.tir = BinaryHelper.fkf(reader);
        this.tis = BinaryHelper.fkf(reader);
        this.tit = BinaryHelper.fkf(reader);
        this.tiu = BinaryHelper.fkf(reader);
        this.tiv = BinaryHelper.fkf(reader);
        this.tiw = BinaryHelper.fkf(reader);
        this.tix = BinaryHelper.fkf(reader);
        this.tiy = BinaryHelper.fkf(reader);
        this.tiz = BinaryHelper.fkf(reader);
        this.tja = BinaryHelper.fkf(reader);
        this.tjb = BinaryHelper.fkf(reader);
        this.tjc = BinaryHelper.fkf(reader);
        this.tjd = BinaryHelper.fkf(reader);
        this.tje = BinaryHelper.fkf(reader);
        this.tjf = BinaryHelper.fkf(reader);
        this.tjg = BinaryHelper.fkf(reader);
        this.tjh = BinaryHelper.fkf(reader);
        this.tji = BinaryHelper.fkf(reader);
        this.tjj = BinaryHelper.fkf(reader);
        this.tjk = BinaryHelper.fkf(reader);
        this.tjl = BinaryHelper.fkf(reader);
        this.tjm = BinaryHelper.fkf(reader);
        this.tjn = BinaryHelper.fkf(reader);
        this.tjo = BinaryHelper.fkf(reader);
        this.tjp = BinaryHelper.fkf(reader);
        this.tjq = BinaryHelper.fkf(reader);
        this.tjr = BinaryHelper.fkf(reader);
        this.tjs = BinaryHelper.fkf(reader);
        this.tjt = BinaryHelper.fkf(reader);
        this.tju = BinaryHelper.fkf(reader);
        this.tjv = BinaryHelper.fkf(reader);
        this.tjw = BinaryHelper.fkf(reader);
        this.tjx = BinaryHelper.fkf(reader);
        this.tjy = BinaryHelper.fkf(reader);
        this.tjz = BinaryHelper.fkf(reader);
        this.tka = BinaryHelper.fkf(reader);
        this.tkb = BinaryHelper.fkf(reader);
        this.tkc = BinaryHelper.fkf(reader);
        this.tkd = BinaryHelper.fkf(reader);
        this.tke = BinaryHelper.fkf(reader);
        this.tkf = BinaryHelper.fkf(reader);
        // TimerC is one of the values that AdvanceCounter shifts.
        this.TimerC = BinaryHelper.fkf(reader);
        this.tkh = BinaryHelper.fkf(reader);
        this.tki = BinaryHelper.fkf(reader);
        this.tkj = BinaryHelper.fkf(reader);
        this.tkk = BinaryHelper.fkf(reader);
        this.tkl = BinaryHelper.fkf(reader);
        this.tkm = BinaryHelper.fkf(reader);
        // privirel is stored like its neighbours but is not one of the fields AdvanceCounter
        // adjusts.
        this.privirel = BinaryHelper.fkf(reader);
        this.tko = BinaryHelper.fkf(reader);
        this.tkp = BinaryHelper.fkf(reader);
        this.tkq = BinaryHelper.fkf(reader);
        this.tkr = BinaryHelper.fkf(reader);
        this.tks = BinaryHelper.fkf(reader);
        this.tkt = BinaryHelper.fkf(reader);
        this.tku = BinaryHelper.fkf(reader);
        this.tkv = BinaryHelper.fkf(reader);
        this.tkw = BinaryHelper.fkf(reader);
        this.tkx = BinaryHelper.fkf(reader);
        this.tky = BinaryHelper.fkf(reader);
        this.tkz = BinaryHelper.fkf(reader);
        this.tla = BinaryHelper.fkf(reader);
        this.tlb = BinaryHelper.fkf(reader);
        this.tlc = BinaryHelper.fkf(reader);
        this.tld = BinaryHelper.fkf(reader);
        this.tle = BinaryHelper.fkf(reader);
        this.tlf = BinaryHelper.fkf(reader);
        this.tlg = BinaryHelper.fkf(reader);
        this.tlh = BinaryHelper.fkf(reader);
        this.tli = BinaryHelper.fkf(reader);
        this.tlj = BinaryHelper.fkf(reader);
        this.tlk = BinaryHelper.fkf(reader);
        this.tll = BinaryHelper.fkf(reader);
        this.tlm = BinaryHelper.fkf(reader);
        this.tln = BinaryHelper.fkf(reader);
        this.tlo = BinaryHelper.fkf(reader);
        this.tlp = BinaryHelper.fkf(reader);
        this.tlq = BinaryHelper.fkf(reader);
        this.tlr = BinaryHelper.fkf(reader);
        this.tls = BinaryHelper.fkf(reader);
        this.tlt = BinaryHelper.fkf(reader);
        this.tlu = BinaryHelper.fkf(reader);
        this.tlv = BinaryHelper.fkf(reader);
        this.tlw = BinaryHelper.fkf(reader);
        this.tlx = BinaryHelper.fkf(reader);
        this.tly = BinaryHelper.fkf(reader);
        this.tlz = BinaryHelper.fkf(reader);
        // TimerB is also among the values adjusted by AdvanceCounter.
        this.TimerB = BinaryHelper.fkf(reader);
        this.tmb = BinaryHelper.fkf(reader);
        this.tmc = BinaryHelper.fkf(reader);
        this.tmd = BinaryHelper.fkf(reader);
        this.tme = BinaryHelper.fkf(reader);
        this.tmf = BinaryHelper.fkf(reader);
        this.tmg = BinaryHelper.fkf(reader);
        this.tmh = BinaryHelper.fkf(reader);
        this.tmi = BinaryHelper.fkf(reader);
        this.tmj = BinaryHelper.fkf(reader);
        this.tmk = BinaryHelper.fkf(reader);
        this.tml = BinaryHelper.fkf(reader);
        this.tmm = BinaryHelper.fkf(reader);
        this.tmn = BinaryHelper.fkf(reader);
        // TimerA is likewise adjusted by AdvanceCounter when it lies above the given offset.
        this.TimerA = BinaryHelper.fkf(reader);
        this.tmp = BinaryHelper.fkf(reader);
        this.tmq = BinaryHelper.fkf(reader);
        this.tmr = BinaryHelper.fkf(reader);
        this.tms = BinaryHelper.fkf(reader);
        this.tmt = BinaryHelper.fkf(reader);
        this.tmu = BinaryHelper.fkf(reader);
        this.tmv = BinaryHelper.fkf(reader);
        this.tmw = BinaryHelper.fkf(reader);
        this.tmx = BinaryHelper.fkf(reader);
        this.tmy = BinaryHelper.fkf(reader);
        this.tmz = BinaryHelper.fkf(reader);
        this.tna = BinaryHelper.fkf(reader);
        this.tnb = BinaryHelper.fkf(reader);
        this.tnc = BinaryHelper.fkf(reader);
        this.tnd = BinaryHelper.fkf(reader);
        this.tne = BinaryHelper.fkf(reader);
        this.tnf = BinaryHelper.fkf(reader);
        this.tng = BinaryHelper.fkf(reader);
        this.tnh = BinaryHelper.fkf(reader);
        this.tni = BinaryHelper.fkf(reader);
        this.tnj = BinaryHelper.fkf(reader);
        this.tnk = BinaryHelper.fkf(reader);
        this.tnl = BinaryHelper.fkf(reader);
        this.tnm = BinaryHelper.fkf(reader);
        this.tnn = BinaryHelper.fkf(reader);
        this.tno = BinaryHelper.fkf(reader);
        this.tnp = BinaryHelper.fkf(reader);
        this.tnq = BinaryHelper.fkf(reader);
        this.tnr = BinaryHelper.fkf(reader);
        this.tns = BinaryHelper.fkf(reader);
        this.tnt = BinaryHelper.fkf(reader);
        this.tnu = BinaryHelper.fkf(reader);
        this.tnv = BinaryHelper.fkf(reader);
        this.tnw = BinaryHelper.fkf(reader);
        this.tnx = BinaryHelper.fkf(reader);
        this.tny = BinaryHelper.fkf(reader);
        this.tnz = BinaryHelper.fkf(reader);
        this.toa = BinaryHelper.fkf(reader);
        this.tob = BinaryHelper.fkf(reader);
        this.toc = BinaryHelper.fkf(reader);
        this.tod = BinaryHelper.fkf(reader);
        this.toe = BinaryHelper.fkf(reader);
        this.tof = BinaryHelper.fkf(reader);
        this.tog = BinaryHelper.fkf(reader);
        this.toh = BinaryHelper.fkf(reader);
        this.toi = BinaryHelper.fkf(reader);
        this.toj = BinaryHelper.fkf(reader);
        this.tok = BinaryHelper.fkf(reader);
        this.tol = BinaryHelper.fkf(reader);
        this.tom = BinaryHelper.fkf(reader);
        this.ton = BinaryHelper.fkf(reader);
        this.too = BinaryHelper.fkf(reader);
        this.toq = BinaryHelper.fkf(reader);
        this.tor = BinaryHelper.fkf(reader);
        this.tos = BinaryHelper.fkf(reader);
        this.tot = BinaryHelper.fkf(reader);
        this.tou = BinaryHelper.fkf(reader);
        this.tov = BinaryHelper.fkf(reader);
        this.tow = BinaryHelper.fkf(reader);
        this.tox = BinaryHelper.fkf(reader);
        this.toy = BinaryHelper.fkf(reader);
        this.toz = BinaryHelper.fkf(reader);
        this.tpa = BinaryHelper.fkf(reader);
        this.tpb = BinaryHelper.fkf(reader);
        // This is the last value present in every record. Whatever Deserialize reads after this
        // point depends on Version.
        this.tpc = BinaryHelper.fkf(reader);
    }

    /// <summary>
    /// Writes the same 186 values in the same order as ReadOffsets. A field added to one of the two
    /// lists must go at the same position in the other, or round-tripping a record shifts every
    /// value after it.
    /// </summary>
    private void WriteOffsets(BinaryWriter writer)
    {
        BinaryHelper.fke(writer, this.thy);
        BinaryHelper.fke(writer, this.thz);
        BinaryHelper.fke(writer, this.tia);
        BinaryHelper.fke(writer, this.tib);
        BinaryHelper.fke(writer, this.tic);
        BinaryHelper.fke(writer, this.tid);
        BinaryHelper.fke(writer, this.tie);
        BinaryHelper.fke(writer, this.tif);
        BinaryHelper.fke(writer, this.tig);
        BinaryHelper.fke(writer, this.tih);
        BinaryHelper.fke(writer, this.tii);
        BinaryHelper.fke(writer, this.tij);
        BinaryHelper.fke(writer, this.tik);
        BinaryHelper.fke(writer, this.til);
        BinaryHelper.fke(writer, this.tim);
        BinaryHelper.fke(writer, this.tin);
        BinaryHelper.fke(writer, this.tio);
        BinaryHelper.fke(writer, this.tip);
        BinaryHelper.fke(writer, this.tiq);
        BinaryHelper.fke(writer, this.tir);
        BinaryHelper.fke(writer, this.tis);
        BinaryHelper.fke(writer, this.tit);
        BinaryHelper.fke(writer, this.tiu);
        BinaryHelper.fke(writer, this.tiv);
        BinaryHelper.fke(writer, this.tiw);
        BinaryHelper.fke(writer, this.tix);
        BinaryHelper.fke(writer, this.tiy);
        BinaryHelper.fke(writer, this.tiz);
        BinaryHelper.fke(writer, this.tja);
        BinaryHelper.fke(writer, this.tjb);
        BinaryHelper.fke(writer, this.tjc);
        BinaryHelper.fke(writer, this.tjd);
        BinaryHelper.fke(writer, this.tje);
        BinaryHelper.fke(writer, this.tjf);
        BinaryHelper.fke(writer, this.tjg);
        BinaryHelper.fke(writer, this.tjh);
        BinaryHelper.fke(writer, this.tji);
        BinaryHelper.fke(writer, this.tjj);
        BinaryHelper.fke(writer, this.tjk);
        BinaryHelper.fke(writer, this.tjl);
        BinaryHelper.fke(writer, this.tjm);
        BinaryHelper.fke(writer, this.tjn);
        BinaryHelper.fke(writer, this.tjo);
        BinaryHelper.fke(writer, this.tjp);
        BinaryHelper.fke(writer, this.tjq);
        BinaryHelper.fke(writer, this.tjr);
        BinaryHelper.fke(writer, this.tjs);
        BinaryHelper.fke(writer, this.tjt);
        BinaryHelper.fke(writer, this.tju);
        BinaryHelper.fke(writer, this.tjv);
        BinaryHelper.fke(writer, this.tjw);
        BinaryHelper.fke(writer, this.tjx);
        BinaryHelper.fke(writer, this.tjy);
        BinaryHelper.fke(writer, this.tjz);
        BinaryHelper.fke(writer, this.tka);
        BinaryHelper.fke(writer, this.tkb);
        BinaryHelper.fke(writer, this.tkc);
        BinaryHelper.fke(writer, this.tkd);
        BinaryHelper.fke(writer, this.tke);
        BinaryHelper.fke(writer, this.tkf);
        // TimerC is written at the same position ReadOffsets filled it from.
        BinaryHelper.fke(writer, this.TimerC);
        BinaryHelper.fke(writer, this.tkh);
        BinaryHelper.fke(writer, this.tki);
        BinaryHelper.fke(writer, this.tkj);
        BinaryHelper.fke(writer, this.tkk);
        BinaryHelper.fke(writer, this.tkl);
        BinaryHelper.fke(writer, this.tkm);
        BinaryHelper.fke(writer, this.privirel);
        BinaryHelper.fke(writer, this.tko);
        BinaryHelper.fke(writer, this.tkp);
        BinaryHelper.fke(writer, this.tkq);
        BinaryHelper.fke(writer, this.tkr);
        BinaryHelper.fke(writer, this.tks);
        BinaryHelper.fke(writer, this.tkt);
        BinaryHelper.fke(writer, this.tku);
        BinaryHelper.fke(writer, this.tkv);
        BinaryHelper.fke(writer, this.tkw);
        BinaryHelper.fke(writer, this.tkx);
        BinaryHelper.fke(writer, this.tky);
        BinaryHelper.fke(writer, this.tkz);
        BinaryHelper.fke(writer, this.tla);
        BinaryHelper.fke(writer, this.tlb);
        BinaryHelper.fke(writer, this.tlc);
        BinaryHelper.fke(writer, this.tld);
        BinaryHelper.fke(writer, this.tle);
        BinaryHelper.fke(writer, this.tlf);
        BinaryHelper.fke(writer, this.tlg);
        BinaryHelper.fke(writer, this.tlh);
        BinaryHelper.fke(writer, this.tli);
        BinaryHelper.fke(writer, this.tlj);
        BinaryHelper.fke(writer, this.tlk);
        BinaryHelper.fke(writer, this.tll);
        BinaryHelper.fke(writer, this.tlm);
        BinaryHelper.fke(writer, this.tln);
        BinaryHelper.fke(writer, this.tlo);
        BinaryHelper.fke(writer, this.tlp);
        BinaryHelper.fke(writer, this.tlq);
        BinaryHelper.fke(writer, this.tlr);
        BinaryHelper.fke(writer, this.tls);
        BinaryHelper.fke(writer, this.tlt);
        BinaryHelper.fke(writer, this.tlu);
        BinaryHelper.fke(writer, this.tlv);
        BinaryHelper.fke(writer, this.tlw);
        BinaryHelper.fke(writer, this.tlx);
        BinaryHelper.fke(writer, this.tly);
        BinaryHelper.fke(writer, this.tlz);
        // TimerB keeps the same slot as in ReadOffsets. After AdvanceCounter, the shifted value is
        // what gets written here.
        BinaryHelper.fke(writer, this.TimerB);
        BinaryHelper.fke(writer, this.tmb);
        BinaryHelper.fke(writer, this.tmc);
        BinaryHelper.fke(writer, this.tmd);
        BinaryHelper.fke(writer, this.tme);
        BinaryHelper.fke(writer, this.tmf);
        BinaryHelper.fke(writer, this.tmg);
        BinaryHelper.fke(writer, this.tmh);
        BinaryHelper.fke(writer, this.tmi);
        BinaryHelper.fke(writer, this.tmj);
        BinaryHelper.fke(writer, this.tmk);
        BinaryHelper.fke(writer, this.tml);
        BinaryHelper.fke(writer, this.tmm);
        BinaryHelper.fke(writer, this.tmn);
        // TimerA is written in the same slot it was read from.
        BinaryHelper.fke(writer, this.TimerA);
        BinaryHelper.fke(writer, this.tmp);
        BinaryHelper.fke(writer, this.tmq);
        BinaryHelper.fke(writer, this.tmr);
        BinaryHelper.fke(writer, this.tms);
        BinaryHelper.fke(writer, this.tmt);
        BinaryHelper.fke(writer, this.tmu);
        BinaryHelper.fke(writer, this.tmv);
        BinaryHelper.fke(writer, this.tmw);
        BinaryHelper.fke(writer, this.tmx);
        BinaryHelper.fke(writer, this.tmy);
        BinaryHelper.fke(writer, this.tmz);
        BinaryHelper.fke(writer, this.tna);
        BinaryHelper.fke(writer, this.tnb);
        BinaryHelper.fke(writer, this.tnc);
        BinaryHelper.fke(writer, this.tnd);
        BinaryHelper.fke(writer, this.tne);
        BinaryHelper.fke(writer, this.tnf);
        BinaryHelper.fke(writer, this.tng);
        BinaryHelper.fke(writer, this.tnh);
        BinaryHelper.fke(writer, this.tni);
        BinaryHelper.fke(writer, this.tnj);
        BinaryHelper.fke(writer, this.tnk);
        BinaryHelper.fke(writer, this.tnl);
        BinaryHelper.fke(writer, this.tnm);
        BinaryHelper.fke(writer, this.tnn);
        BinaryHelper.fke(writer, this.tno);
        BinaryHelper.fke(writer, this.tnp);
        BinaryHelper.fke(writer, this.tnq);
        BinaryHelper.fke(writer, this.tnr);
        BinaryHelper.fke(writer, this.tns);
        BinaryHelper.fke(writer, this.tnt);
        BinaryHelper.fke(writer, this.tnu);
        BinaryHelper.fke(writer, this.tnv);
        BinaryHelper.fke(writer, this.tnw);
        BinaryHelper.fke(writer, this.tnx);
        BinaryHelper.fke(writer, this.tny);
        BinaryHelper.fke(writer, this.tnz);
        BinaryHelper.fke(writer, this.toa);
        BinaryHelper.fke(writer, this.tob);
        BinaryHelper.fke(writer, this.toc);
        BinaryHelper.fke(writer, this.tod);
        BinaryHelper.fke(writer, this.toe);
        BinaryHelper.fke(writer, this.tof);
        BinaryHelper.fke(writer, this.tog);
        BinaryHelper.fke(writer, this.toh);
        BinaryHelper.fke(writer, this.toi);
        BinaryHelper.fke(writer, this.toj);
        BinaryHelper.fke(writer, this.tok);
        BinaryHelper.fke(writer, this.tol);
        BinaryHelper.fke(writer, this.tom);
        BinaryHelper.fke(writer, this.ton);
        BinaryHelper.fke(writer, this.too);
        BinaryHelper.fke(writer, this.toq);
        BinaryHelper.fke(writer, this.tor);
        BinaryHelper.fke(writer, this.tos);
        BinaryHelper.fke(writer, this.tot);
        BinaryHelper.fke(writer, this.tou);
        BinaryHelper.fke(writer, this.tov);
        BinaryHelper.fke(writer, this.tow);
        BinaryHelper.fke(writer, this.tox);
        BinaryHelper.fke(writer, this.toy);
        BinaryHelper.fke(writer, this.toz);
        BinaryHelper.fke(writer, this.tpa);
        BinaryHelper.fke(writer, this.tpb);
        // After this value, Serialize appends only the extension blocks and the payload allowed by
        // the current Version.
        BinaryHelper.fke(writer, this.tpc);
    }

    /// <summary>
    /// Reads 30 values with fkf. Deserialize calls it only when Version is at least 217, directly
    /// after the base block, so these values start at the byte right after tpc.
    /// </summary>
    private void ReadExtension217(BinaryReader reader)
    {
        // The first of the 30 values in this block.
        this.tpd = BinaryHelper.fkf(reader);
        this.tpe = BinaryHelper.fkf(reader);
        this.tpf = BinaryHelper.fkf(reader);
        this.tpg = BinaryHelper.fkf(reader);
        this.tph = BinaryHelper.fkf(reader);
        this.tpi = BinaryHelper.fkf(reader);
        this.tpj = BinaryHelper.fkf(reader);
        this.tpk = BinaryHelper.fkf(reader);
        this.tpl = BinaryHelper.fkf(reader);
        this.tpm = BinaryHelper.fkf(reader);
        this.tpn = BinaryHelper.fkf(reader);
        this.tpo = BinaryHelper.fkf(reader);
        this.tpp = BinaryHelper.fkf(reader);
        this.tpq = BinaryHelper.fkf(reader);
        this.tpr = BinaryHelper.fkf(reader);
        this.tps = BinaryHelper.fkf(reader);
        this.tpt = BinaryHelper.fkf(reader);
        this.tpu = BinaryHelper.fkf(reader);
        this.tpv = BinaryHelper.fkf(reader);
        this.tpw = BinaryHelper.fkf(reader);
        this.tpx = BinaryHelper.fkf(reader);
        this.tpy = BinaryHelper.fkf(reader);
        this.tpz = BinaryHelper.fkf(reader);
        this.tqa = BinaryHelper.fkf(reader);
        this.tqb = BinaryHelper.fkf(reader);
        this.tqc = BinaryHelper.fkf(reader);
        this.tqd = BinaryHelper.fkf(reader);
        this.tqe = BinaryHelper.fkf(reader);
        this.tqf = BinaryHelper.fkf(reader);
        // The last value of this block. Records with Version 257 or higher continue with
        // ReadExtension257.
        this.tqg = BinaryHelper.fkf(reader);
    }

    /// <summary>
    /// Mirror of ReadExtension217: the same 30 fields in the same order. Serialize calls it under
    /// the same Version test, so a record read and written without changing Version keeps its
    /// layout.
    /// </summary>
    private void WriteExtension217(BinaryWriter writer)
    {
        BinaryHelper.fke(writer, this.tpd);
        BinaryHelper.fke(writer, this.tpe);
        BinaryHelper.fke(writer, this.tpf);
        BinaryHelper.fke(writer, this.tpg);
        BinaryHelper.fke(writer, this.tph);
        BinaryHelper.fke(writer, this.tpi);
        BinaryHelper.fke(writer, this.tpj);
        BinaryHelper.fke(writer, this.tpk);
        BinaryHelper.fke(writer, this.tpl);
        BinaryHelper.fke(writer, this.tpm);
        BinaryHelper.fke(writer, this.tpn);
        BinaryHelper.fke(writer, this.tpo);
        BinaryHelper.fke(writer, this.tpp);
        BinaryHelper.fke(writer, this.tpq);
        BinaryHelper.fke(writer, this.tpr);
        BinaryHelper.fke(writer, this.tps);
        BinaryHelper.fke(writer, this.tpt);
        BinaryHelper.fke(writer, this.tpu);
        BinaryHelper.fke(writer, this.tpv);
        BinaryHelper.fke(writer, this.tpw);
        BinaryHelper.fke(writer, this.tpx);
        BinaryHelper.fke(writer, this.tpy);
        BinaryHelper.fke(writer, this.tpz);
        BinaryHelper.fke(writer, this.tqa);
        BinaryHelper.fke(writer, this.tqb);
        BinaryHelper.fke(writer, this.tqc);
        BinaryHelper.fke(writer, this.tqd);
        BinaryHelper.fke(writer, this.tqe);
        BinaryHelper.fke(writer, this.tqf);
        BinaryHelper.fke(writer, this.tqg);
    }

    /// <summary>
    /// Reads 56 values with fkf. It runs only for Version 257 or higher, and every such version
    /// also passes the 217 test, so this block always follows the 30 values of ReadExtension217.
    /// </summary>
    private void ReadExtension257(BinaryReader reader)
    {
        // The first value here directly follows tqg from the previous block.
        this.tqh = BinaryHelper.fkf(reader);
        this.tqi = BinaryHelper.fkf(reader);
        this.tqj = BinaryHelper.fkf(reader);
        this.tqk = BinaryHelper.fkf(reader);
        this.tql = BinaryHelper.fkf(reader);
        this.tqm = BinaryHelper.fkf(reader);
        this.tqn = BinaryHelper.fkf(reader);
        this.tqo = BinaryHelper.fkf(reader);
        this.tqp = BinaryHelper.fkf(reader);
        this.tqq = BinaryHelper.fkf(reader);
        this.tqr = BinaryHelper.fkf(reader);
        this.tqs = BinaryHelper.fkf(reader);
        this.tqt = BinaryHelper.fkf(reader);
        this.tqu = BinaryHelper.fkf(reader);
        this.tqv = BinaryHelper.fkf(reader);
        this.tqw = BinaryHelper.fkf(reader);
        this.tqx = BinaryHelper.fkf(reader);
        this.tqy = BinaryHelper.fkf(reader);
        this.tqz = BinaryHelper.fkf(reader);
        this.tra = BinaryHelper.fkf(reader);
        this.trb = BinaryHelper.fkf(reader);
        this.trd = BinaryHelper.fkf(reader);
        this.tre = BinaryHelper.fkf(reader);
        this.trf = BinaryHelper.fkf(reader);
        this.trg = BinaryHelper.fkf(reader);
        this.trh = BinaryHelper.fkf(reader);
        this.tri = BinaryHelper.fkf(reader);
        this.trj = BinaryHelper.fkf(reader);
        this.trk = BinaryHelper.fkf(reader);
        this.trl = BinaryHelper.fkf(reader);
        this.trm = BinaryHelper.fkf(reader);
        this.trn = BinaryHelper.fkf(reader);
        this.tro = BinaryHelper.fkf(reader);
        this.trp = BinaryHelper.fkf(reader);
        this.trq = BinaryHelper.fkf(reader);
        this.trr = BinaryHelper.fkf(reader);
        this.trs = BinaryHelper.fkf(reader);
        this.trt = BinaryHelper.fkf(reader);
        this.tru = BinaryHelper.fkf(reader);
        this.trv = BinaryHelper.fkf(reader);
        this.trw = BinaryHelper.fkf(reader);
        this.trx = BinaryHelper.fkf(reader);
        this.trz = BinaryHelper.fkf(reader);
        this.tsa = BinaryHelper.fkf(reader);
        this.tsb = BinaryHelper.fkf(reader);
        this.tsc = BinaryHelper.fkf(reader);
        this.tsd = BinaryHelper.fkf(reader);
        this.tse = BinaryHelper.fkf(reader);
        this.tsf = BinaryHelper.fkf(reader);
        this.tsg = BinaryHelper.fkf(reader);
        this.tsh = BinaryHelper.fkf(reader);
        this.tsi = BinaryHelper.fkf(reader);
        this.tsj = BinaryHelper.fkf(reader);
        this.tsk = BinaryHelper.fkf(reader);
        this.tsl = BinaryHelper.fkf(reader);
        // The last value of this block. Records with Version 268 or higher continue with
        // ReadExtension268.
        this.tsm = BinaryHelper.fkf(reader);
    }

    /// <summary>
    /// Writes the same 56 fields in the same order as ReadExtension257. It is called only for
    /// Version 257 or higher.
    /// </summary>
    private void WriteExtension257(BinaryWriter writer)
    {
        BinaryHelper.fke(writer, this.tqh);
        BinaryHelper.fke(writer, this.tqi);
        BinaryHelper.fke(writer, this.tqj);
        BinaryHelper.fke(writer, this.tqk);
        BinaryHelper.fke(writer, this.tql);
        BinaryHelper.fke(writer, this.tqm);
        BinaryHelper.fke(writer, this.tqn);
        BinaryHelper.fke(writer, this.tqo);
        BinaryHelper.fke(writer, this.tqp);
        BinaryHelper.fke(writer, this.tqq);
        BinaryHelper.fke(writer, this.tqr);
        BinaryHelper.fke(writer, this.tqs);
        BinaryHelper.fke(writer, this.tqt);
        BinaryHelper.fke(writer, this.tqu);
        BinaryHelper.fke(writer, this.tqv);
        BinaryHelper.fke(writer, this.tqw);
        BinaryHelper.fke(writer, this.tqx);
        BinaryHelper.fke(writer, this.tqy);
        BinaryHelper.fke(writer, this.tqz);
        BinaryHelper.fke(writer, this.tra);
        BinaryHelper.fke(writer, this.trb);
        BinaryHelper.fke(writer, this.trd);
        BinaryHelper.fke(writer, this.tre);
        BinaryHelper.fke(writer, this.trf);
        BinaryHelper.fke(writer, this.trg);
        BinaryHelper.fke(writer, this.trh);
        BinaryHelper.fke(writer, this.tri);
        BinaryHelper.fke(writer, this.trj);
        BinaryHelper.fke(writer, this.trk);
        BinaryHelper.fke(writer, this.trl);
        BinaryHelper.fke(writer, this.trm);
        BinaryHelper.fke(writer, this.trn);
        BinaryHelper.fke(writer, this.tro);
        BinaryHelper.fke(writer, this.trp);
        BinaryHelper.fke(writer, this.trq);
        BinaryHelper.fke(writer, this.trr);
        BinaryHelper.fke(writer, this.trs);
        BinaryHelper.fke(writer, this.trt);
        BinaryHelper.fke(writer, this.tru);
        BinaryHelper.fke(writer, this.trv);
        BinaryHelper.fke(writer, this.trw);
        BinaryHelper.fke(writer, this.trx);
        BinaryHelper.fke(writer, this.trz);
        BinaryHelper.fke(writer, this.tsa);
        BinaryHelper.fke(writer, this.tsb);
        BinaryHelper.fke(writer, this.tsc);
        BinaryHelper.fke(writer, this.tsd);
        BinaryHelper.fke(writer, this.tse);
        BinaryHelper.fke(writer, this.tsf);
        BinaryHelper.fke(writer, this.tsg);
        BinaryHelper.fke(writer, this.tsh);
        BinaryHelper.fke(writer, this.tsi);
        BinaryHelper.fke(writer, this.tsj);
        BinaryHelper.fke(writer, this.tsk);
        BinaryHelper.fke(writer, this.tsl);
        BinaryHelper.fke(writer, this.tsm);
    }

    /// <summary>
    /// Reads 56 more values with fkf. It runs only for Version 268 or higher, after both earlier
    /// extension blocks have been read.
    /// </summary>
    private void ReadExtension268(BinaryReader reader)
    {
        // The first value here directly follows tsm from ReadExtension257.
        this.tsn = BinaryHelper.fkf(reader);
        this.tso = BinaryHelper.fkf(reader);
        this.tsp = BinaryHelper.fkf(reader);
        this.tsq = BinaryHelper.fkf(reader);
        this.tsr = BinaryHelper.fkf(reader);
        this.tss = BinaryHelper.fkf(reader);
        this.tst = BinaryHelper.fkf(reader);
        this.tsu = BinaryHelper.fkf(reader);
        this.tsv = BinaryHelper.fkf(reader);
        this.tsw = BinaryHelper.fkf(reader);
        this.tsx = BinaryHelper.fkf(reader);
        this.tsy = BinaryHelper.fkf(reader);
        this.tsz = BinaryHelper.fkf(reader);
        this.tta = BinaryHelper.fkf(reader);
        this.ttb = BinaryHelper.fkf(reader);
        this.ttc = BinaryHelper.fkf(reader);
        this.ttd = BinaryHelper.fkf(reader);
        this.tte = BinaryHelper.fkf(reader);
        this.ttf = BinaryHelper.fkf(reader);
        this.ttg = BinaryHelper.fkf(reader);
        this.tth = BinaryHelper.fkf(reader);
        this.tti = BinaryHelper.fkf(reader);
        this.ttj = BinaryHelper.fkf(reader);
        this.ttk = BinaryHelper.fkf(reader);
        this.ttl = BinaryHelper.fkf(reader);
        this.ttm = BinaryHelper.fkf(reader);
        this.ttn = BinaryHelper.fkf(reader);
        this.tto = BinaryHelper.fkf(reader);
        this.ttp = BinaryHelper.fkf(reader);
        this.ttq = BinaryHelper.fkf(reader);
        this.ttr = BinaryHelper.fkf(reader);
        this.ttt = BinaryHelper.fkf(reader);
        this.ttu = BinaryHelper.fkf(reader);
        this.ttv = BinaryHelper.fkf(reader);
        this.ttw = BinaryHelper.fkf(reader);
        this.ttx = BinaryHelper.fkf(reader);
        this.tty = BinaryHelper.fkf(reader);
        this.ttz = BinaryHelper.fkf(reader);
        this.tua = BinaryHelper.fkf(reader);
        this.tub = BinaryHelper.fkf(reader);
        this.tuc = BinaryHelper.fkf(reader);
        this.tud = BinaryHelper.fkf(reader);
        this.tue = BinaryHelper.fkf(reader);
        this.tuf = BinaryHelper.fkf(reader);
        this.tug = BinaryHelper.fkf(reader);
        this.tuh = BinaryHelper.fkf(reader);
        this.tui = BinaryHelper.fkf(reader);
        this.tuj = BinaryHelper.fkf(reader);
        this.tuk = BinaryHelper.fkf(reader);
        this.tul = BinaryHelper.fkf(reader);
        this.tum = BinaryHelper.fkf(reader);
        this.tun = BinaryHelper.fkf(reader);
        this.tuo = BinaryHelper.fkf(reader);
        this.tup = BinaryHelper.fkf(reader);
        this.tuq = BinaryHelper.fkf(reader);
        // The last value before the optional payload.
        this.tur = BinaryHelper.fkf(reader);
    }

    /// <summary>
    /// Mirror of ReadExtension268, with the same 56 fields in the same order.
    /// </summary>
    private void WriteExtension268(BinaryWriter writer)
    {
        BinaryHelper.fke(writer, this.tsn);
        BinaryHelper.fke(writer, this.tso);
        BinaryHelper.fke(writer, this.tsp);
        BinaryHelper.fke(writer, this.tsq);
        BinaryHelper.fke(writer, this.tsr);
        BinaryHelper.fke(writer, this.tss);
        BinaryHelper.fke(writer, this.tst);
        BinaryHelper.fke(writer, this.tsu);
        BinaryHelper.fke(writer, this.tsv);
        BinaryHelper.fke(writer, this.tsw);
        BinaryHelper.fke(writer, this.tsx);
        BinaryHelper.fke(writer, this.tsy);
        BinaryHelper.fke(writer, this.tsz);
        BinaryHelper.fke(writer, this.tta);
        BinaryHelper.fke(writer, this.ttb);
        BinaryHelper.fke(writer, this.ttc);
        BinaryHelper.fke(writer, this.ttd);
        BinaryHelper.fke(writer, this.tte);
        BinaryHelper.fke(writer, this.ttf);
        BinaryHelper.fke(writer, this.ttg);
        BinaryHelper.fke(writer, this.tth);
        BinaryHelper.fke(writer, this.tti);
        BinaryHelper.fke(writer, this.ttj);
        BinaryHelper.fke(writer, this.ttk);
        BinaryHelper.fke(writer, this.ttl);
        BinaryHelper.fke(writer, this.ttm);
        BinaryHelper.fke(writer, this.ttn);
        BinaryHelper.fke(writer, this.tto);
        BinaryHelper.fke(writer, this.ttp);
        BinaryHelper.fke(writer, this.ttq);
        BinaryHelper.fke(writer, this.ttr);
        BinaryHelper.fke(writer, this.ttt);
        BinaryHelper.fke(writer, this.ttu);
        BinaryHelper.fke(writer, this.ttv);
        BinaryHelper.fke(writer, this.ttw);
        BinaryHelper.fke(writer, this.ttx);
        BinaryHelper.fke(writer, this.tty);
        BinaryHelper.fke(writer, this.ttz);
        BinaryHelper.fke(writer, this.tua);
        BinaryHelper.fke(writer, this.tub);
        BinaryHelper.fke(writer, this.tuc);
        BinaryHelper.fke(writer, this.tud);
        BinaryHelper.fke(writer, this.tue);
        BinaryHelper.fke(writer, this.tuf);
        BinaryHelper.fke(writer, this.tug);
        BinaryHelper.fke(writer, this.tuh);
        BinaryHelper.fke(writer, this.tui);
        BinaryHelper.fke(writer, this.tuj);
        BinaryHelper.fke(writer, this.tuk);
        BinaryHelper.fke(writer, this.tul);
        BinaryHelper.fke(writer, this.tum);
        BinaryHelper.fke(writer, this.tun);
        BinaryHelper.fke(writer, this.tuo);
        BinaryHelper.fke(writer, this.tup);
        BinaryHelper.fke(writer, this.tuq);
        BinaryHelper.fke(writer, this.tur);
    }

    /// <summary>
    /// Reads the final section, a raw 0x98-byte (152-byte) array. Deserialize calls it only for
    /// Version 274 or higher.
    /// </summary>
    private void ReadPayload(BinaryReader reader)
    {
        // ReadBytes returns fewer than 152 bytes, without throwing, if the stream ends first.
        this.Payload = reader.ReadBytes(0x98);
    }

    /// <summary>
    /// Writes Payload at its current length. It must be 152 bytes for a later ReadPayload to
    /// consume exactly this section, and a null array makes Write throw.
    /// </summary>
    private void WritePayload(BinaryWriter writer)
    {
        writer.Write(this.Payload);
    }

    /// <summary>
    /// Fills the record from the reader's current position. The three single values thi, thl and
    /// thx are read here, between the sections, rather than inside any section method, so both this
    /// method and Serialize must keep them at the same spots. Each later block is read only if
    /// Version, taken from the header a few steps earlier, reaches its threshold.
    /// </summary>
    protected override void Deserialize(BinaryReader reader)
    {
        // Must run first: every version check below uses the Version this call stores.
        this.ReadHeader(reader);
        // thi sits between the header and the signature block.
        this.thi = BinaryHelper.fkg(reader);
        this.ReadSignature(reader);
        // thl sits between the signature block and the info block.
        this.thl = BinaryHelper.fkg(reader);
        this.ReadInfo(reader);
        // thx sits between the info block and the base block of values.
        this.thx = BinaryHelper.fkg(reader);
        this.ReadOffsets(reader);

        // The thresholds are cumulative and checked in rising order. For example, Version 260
        // passes 217 and 257 but not 268 or 274, so the 30-value and first 56-value blocks are
        // read and the rest are skipped. Below 217, reading stops after the base block.
        if (this.Version >= 217)
            this.ReadExtension217(reader);
        if (this.Version >= 257)
            this.ReadExtension257(reader);
        if (this.Version >= 268)
            this.ReadExtension268(reader);
        // Only Version 274 and above carry the 152-byte payload, which comes after all three
        // extension blocks.
        if (this.Version >= 274)
            this.ReadPayload(reader);
    }

    /// <summary>
    /// Writes the record in the same order Deserialize reads it. The version tests use the
    /// instance's current Version, so changing Version before writing changes which blocks are
    /// emitted. For example, raising it from 260 to 270 also writes the ReadExtension268 fields
    /// with whatever values they currently hold.
    /// </summary>
    protected override void Serialize(BinaryWriter writer)
    {
        // WriteHeader writes the current Version, so the stored value and the blocks chosen below
        // always agree.
        this.WriteHeader(writer);
        // The three single values are written at the same positions Deserialize reads them from.
        BinaryHelper.fke(writer, this.thi);
        this.WriteSignature(writer);
        BinaryHelper.fke(writer, this.thl);
        this.WriteInfo(writer);
        BinaryHelper.fke(writer, this.thx);
        this.WriteOffsets(writer);

        // These are the same cumulative thresholds as in Deserialize. A record read and written
        // back with an unchanged Version gets exactly the blocks it was read with.
        if (this.Version >= 217)
            this.WriteExtension217(writer);
        if (this.Version >= 257)
            this.WriteExtension257(writer);
        if (this.Version >= 268)
            this.WriteExtension268(writer);
        // The payload is written only for Version 274 or higher, and it must be 152 bytes long.
        if (this.Version >= 274)
            this.WritePayload(writer);
    }

    /// <summary>
    /// Adds delta to each of 44 listed fields whose value is strictly greater than offset. All
    /// other fields, including the rest of the base block and every extension field, are left
    /// unchanged. The checks are independent, so their order does not affect the result, and a
    /// negative delta moves the matching values down.
    /// </summary>
    public void AdvanceCounter(long offset, long delta)
    {
        // The comparison is strict. With offset 100 and delta 16, a value of 150 becomes 166, a
        // value of exactly 100 stays 100, and a value of 40 stays 40.
        if (this.tiy > offset)
            this.tiy += delta;
        if (this.tlu > offset)
            this.tlu += delta;
        if (this.tjk > offset)
            this.tjk += delta;
        if (this.tlq > offset)
            this.tlq += delta;
        if (this.tji > offset)
            this.tji += delta;
        if (this.tjg > offset)
            this.tjg += delta;
        if (this.tmm > offset)
            this.tmm += delta;
        if (this.tjm > offset)
            this.tjm += delta;
        if (this.tje > offset)
            this.tje += delta;
        if (this.tmi > offset)
            this.tmi += delta;
        if (this.tom > offset)
            this.tom += delta;
        if (this.tle > offset)
            this.tle += delta;
        if (this.tlg > offset)
            this.tlg += delta;
        if (this.tjq > offset)
            this.tjq += delta;
        if (this.tjs > offset)
            this.tjs += delta;
        if (this.tme > offset)
            this.tme += delta;
        if (this.tlc > offset)
            this.tlc += delta;
        if (this.tla > offset)
            this.tla += delta;
        if (this.tku > offset)
            this.tku += delta;
        if (this.tjo > offset)
            this.tjo += delta;
        if (this.tng > offset)
            this.tng += delta;
        if (this.tms > offset)
            this.tms += delta;
        if (this.tmc > offset)
            this.tmc += delta;
        if (this.tnq > offset)
            this.tnq += delta;
        if (this.tok > offset)
            this.tok += delta;
        // TimerB is handled with the same strict test as the other listed fields.
        if (this.TimerB > offset)
            this.TimerB += delta;
        if (this.tly > offset)
            this.tly += delta;
        if (this.tnm > offset)
            this.tnm += delta;
        if (this.toz > offset)
            this.toz += delta;
        if (this.tju > offset)
            this.tju += delta;
        if (this.tni > offset)
            this.tni += delta;
        // TimerA is shifted the same way, only when it is greater than offset.
        if (this.TimerA > offset)
            this.TimerA += delta;
        if (this.tka > offset)
            this.tka += delta;
        if (this.tke > offset)
            this.tke += delta;
        if (this.tkc > offset)
            this.tkc += delta;
        if (this.tjy > offset)
            this.tjy += delta;
        // TimerC is the third named value in the list. Like the others, it is changed only when it
        // lies above offset.
        if (this.TimerC > offset)
            this.TimerC += delta;
        if (this.tkm > offset)
            this.tkm += delta;
        if (this.tli > offset)
            this.tli += delta;
        if (this.tlw > offset)
            this.tlw += delta;
        if (this.tjc > offset)
            this.tjc += delta;
        if (this.tki > offset)
            this.tki += delta;
        if (this.tkk > offset)
            this.tkk += delta;
        // This is the last adjusted field. Because Serialize writes these fields unchanged, the
        // shifted values reach the output the next time the record is written.
        if (this.tjw > offset)
            this.tjw += delta;
    }
}
