/// <summary>
/// Reads and writes one binary record body as a fixed sequence of fields, and can shift selected
/// stored values by a delta. ReadBody and WriteBody walk the same layout in the same order: a
/// header, three single values placed between fixed groups, a block of 186 values, then up to four
/// more blocks. Whether each of those four blocks is present depends on zhn, which the header read
/// sets. Both methods share the instance fields, so a record read with ReadBody writes back the
/// same layout. IsExtended exposes one bit of zhr, and ApplyDelta adjusts 44 values from the
/// 186-value block.
/// </summary>
internal class ExtendedRecord : BinaryRecord
{
    /// <summary>
    /// A view over bit value 512 (0x0200) of zhr. Example: with zhr = 768 (512 + 256) the getter
    /// returns true, and setting it to false leaves 256. Setting it to true on 256 gives 768 again.
    /// Because zhr is written out by WriteHeader, changing this property changes the header bytes.
    /// </summary>
    public bool IsExtended
    {
        get
        {
            // Masking with 512 leaves either 0 or 512, so comparing to 512 is the same test as
            // checking for a non-zero result.
            return (zhr & 512) == 512;
        }
        set
        {
            if (value)
            {
                // OR sets only this bit and keeps the others. Setting true when the bit is already
                // set leaves zhr unchanged.
                zhr |= 512;
                // Returning here keeps the clearing step below from undoing the bit that was just
                // set.
                return;
            }
            // 65023 is 0xFDFF, which is 0xFFFF with the 0x0200 bit removed. Every other bit of the
            // low 16 is kept, so 768 becomes 256, and a value without the bit stays as it was.
            zhr &= 65023;
        }
    }

    /// <summary>
    /// Fills the fixed header in this order: seven values through hpu, one Int32, two single bytes
    /// and 12 raw bytes. ReadBody calls this first because the second value, zhn, decides which
    /// optional blocks follow. Reordering these reads changes the byte layout, so WriteHeader must
    /// be changed in step.
    /// </summary>
    private void ReadHeader(System.IO.BinaryReader reader)
    {
        zhm = BinaryHelper.hpu(reader);
        // zhn is the value that ReadBody and WriteBody compare against 217, 257, 268 and 274 to
        // decide which optional blocks are present.
        zhn = BinaryHelper.hpu(reader);
        zho = BinaryHelper.hpu(reader);
        zhp = BinaryHelper.hpu(reader);
        zhq = BinaryHelper.hpu(reader);
        // zhr holds the bit that IsExtended reads and writes, so that flag comes from the stored
        // header.
        zhr = BinaryHelper.hpu(reader);
        zhs = BinaryHelper.hpu(reader);
        // BinaryReader.ReadInt32 consumes four bytes in little-endian order. It throws
        // EndOfStreamException if fewer than four bytes remain.
        zht = reader.ReadInt32();
        zhu = reader.ReadByte();
        zhv = reader.ReadByte();
        // BinaryReader.ReadBytes does not throw when the stream ends early; it returns a shorter
        // array. That shorter length is what WriteHeader later writes back.
        zhw = reader.ReadBytes(12);
    }

    /// <summary>
    /// Writes the header fields back in exactly the order ReadHeader read them. A record read and
    /// then written reproduces the same sequence of header fields.
    /// </summary>
    private void WriteHeader(System.IO.BinaryWriter writer)
    {
        // hps is the writer for all seven values that ReadHeader took through hpu, in the same
        // positions.
        BinaryHelper.hps(writer, zhm);
        BinaryHelper.hps(writer, zhn);
        BinaryHelper.hps(writer, zho);
        BinaryHelper.hps(writer, zhp);
        BinaryHelper.hps(writer, zhq);
        BinaryHelper.hps(writer, zhr);
        BinaryHelper.hps(writer, zhs);
        // Which BinaryWriter.Write overload runs depends on the declared type of zht. That type
        // has to keep its width to match the four bytes ReadInt32 consumed.
        writer.Write(zht);
        // zhu and zhv must each produce one byte here to mirror the two ReadByte calls.
        writer.Write(zhu);
        writer.Write(zhv);
        // BinaryWriter.Write(byte[]) writes the array contents with no length prefix. The reader
        // therefore depends on zhw holding exactly 12 bytes to find the fields after it.
        writer.Write(zhw);
    }

    /// <summary>
    /// Reads a 26-byte raw block kept unparsed, then one hpu value. ReadBody calls this right after
    /// zhx, between the header and zia.
    /// </summary>
    private void ReadShortValues(System.IO.BinaryReader reader)
    {
        // These 26 bytes are stored as read and written back unchanged by WriteShortValues.
        zhy = reader.ReadBytes(26);
        zhz = BinaryHelper.hpu(reader);
    }

    /// <summary>
    /// Mirrors ReadShortValues: the raw 26-byte block first, then zhz through hps. This keeps the
    /// order the reader expects.
    /// </summary>
    private void WriteShortValues(System.IO.BinaryWriter writer)
    {
        writer.Write(zhy);
        BinaryHelper.hps(writer, zhz);
    }

    /// <summary>
    /// Reads one hpt value, 8 raw bytes, eight little-endian Int32 values (32 bytes) and a 44-byte
    /// raw block, in that order. It runs after zia and before zim in ReadBody.
    /// </summary>
    private void ReadCounts(System.IO.BinaryReader reader)
    {
        // zib is read with hpt, unlike the hpu values in the header, yet WriteCounts writes it
        // with the same hps helper used everywhere.
        zib = BinaryHelper.hpt(reader);
        zic = reader.ReadBytes(8);
        // zid through zik are eight consecutive Int32 reads. Each one throws EndOfStreamException
        // if the stream runs out partway through.
        zid = reader.ReadInt32();
        zie = reader.ReadInt32();
        zif = reader.ReadInt32();
        zig = reader.ReadInt32();
        zih = reader.ReadInt32();
        zii = reader.ReadInt32();
        zij = reader.ReadInt32();
        zik = reader.ReadInt32();
        // The trailing 44 bytes are kept raw. Like the other byte arrays, a short read here yields
        // a shorter array instead of an exception.
        zil = reader.ReadBytes(44);
    }

    /// <summary>
    /// Writes the count group back in the order ReadCounts used. The two raw arrays are written at
    /// their current length with no prefix, so they must keep 8 and 44 bytes for the layout to stay
    /// aligned.
    /// </summary>
    private void WriteCounts(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hps(writer, zib);
        writer.Write(zic);
        writer.Write(zid);
        writer.Write(zie);
        writer.Write(zif);
        writer.Write(zig);
        writer.Write(zih);
        writer.Write(zii);
        writer.Write(zij);
        writer.Write(zik);
        writer.Write(zil);
    }

    /// <summary>
    /// Reads the base block unconditionally: 186 values through hpt, from zin to zpq, in the
    /// sequence shown. All 44 values that ApplyDelta adjusts come from this block. Its field order
    /// is the byte layout, so WriteOffsets must list the same fields in the same order.
    /// </summary>
    private void ReadOffsets(System.IO.BinaryReader reader)
    {
        // First of the 186 values. The position of each assignment in this list, not the field
        // name, decides which bytes it receives.
        zin = BinaryHelper.hpt(reader);
        zio = BinaryHelper.hpt(reader);
        zip = BinaryHelper.hpt(reader);
        ziq = BinaryHelper.hpt(reader);
        zir = BinaryHelper.hpt(reader);
        zis = BinaryHelper.hpt(reader);
        zit = BinaryHelper.hpt(reader);
        ziu = BinaryHelper.hpt(reader);
        ziv = BinaryHelper.hpt(reader);
        ziw = BinaryHelper.hpt(reader);
        zix = BinaryHelper.hpt(reader);
        ziy = BinaryHelper.hpt(reader);
        ziz = BinaryHelper.hpt(reader);
        zja = BinaryHelper.hpt(reader);
        zjb = BinaryHelper.hpt(reader);
        zjc = BinaryHelper.hpt(reader);
        zjd = BinaryHelper.hpt(reader);
        zje = BinaryHelper.hpt(reader);
        zjf = BinaryHelper.hpt(reader);
        zjg = BinaryHelper.hpt(reader);
        zjh = BinaryHelper.hpt(reader);
        zji = BinaryHelper.hpt(reader);
        zjj = BinaryHelper.hpt(reader);
        zjk = BinaryHelper.hpt(reader);
        zjl = BinaryHelper.hpt(reader);
        zjm = BinaryHelper.hpt(reader);
        zjn = BinaryHelper.hpt(reader);
        zjo = BinaryHelper.hpt(reader);
        zjp = BinaryHelper.hpt(reader);
        zjq = BinaryHelper.hpt(reader);
        zjr = BinaryHelper.hpt(reader);
        zjs = BinaryHelper.hpt(reader);
        zjt = BinaryHelper.hpt(reader);
        zju = BinaryHelper.hpt(reader);
        zjv = BinaryHelper.hpt(reader);
        zjw = BinaryHelper.hpt(reader);
        zjx = BinaryHelper.hpt(reader);
        zjy = BinaryHelper.hpt(reader);
        zjz = BinaryHelper.hpt(reader);
        zka = BinaryHelper.hpt(reader);
        zkb = BinaryHelper.hpt(reader);
        zkc = BinaryHelper.hpt(reader);
        zkd = BinaryHelper.hpt(reader);
        zke = BinaryHelper.hpt(reader);
        zkf = BinaryHelper.hpt(reader);
        zkg = BinaryHelper.hpt(reader);
        zkh = BinaryHelper.hpt(reader);
        zki = BinaryHelper.hpt(reader);
        zkj = BinaryHelper.hpt(reader);
        zkk = BinaryHelper.hpt(reader);
        zkl = BinaryHelper.hpt(reader);
        zkm = BinaryHelper.hpt(reader);
        // The reads simply continue in sequence. Removing or swapping one line shifts every
        // following field onto the wrong bytes.
        zkn = BinaryHelper.hpt(reader);
        zko = BinaryHelper.hpt(reader);
        zkp = BinaryHelper.hpt(reader);
        zkq = BinaryHelper.hpt(reader);
        zkr = BinaryHelper.hpt(reader);
        zks = BinaryHelper.hpt(reader);
        zkt = BinaryHelper.hpt(reader);
        zku = BinaryHelper.hpt(reader);
        zkv = BinaryHelper.hpt(reader);
        zkw = BinaryHelper.hpt(reader);
        zkx = BinaryHelper.hpt(reader);
        zky = BinaryHelper.hpt(reader);
        zkz = BinaryHelper.hpt(reader);
        zla = BinaryHelper.hpt(reader);
        zlb = BinaryHelper.hpt(reader);
        zlc = BinaryHelper.hpt(reader);
        zld = BinaryHelper.hpt(reader);
        zle = BinaryHelper.hpt(reader);
        zlf = BinaryHelper.hpt(reader);
        zlg = BinaryHelper.hpt(reader);
        zlh = BinaryHelper.hpt(reader);
        zli = BinaryHelper.hpt(reader);
        zlj = BinaryHelper.hpt(reader);
        zlk = BinaryHelper.hpt(reader);
        zll = BinaryHelper.hpt(reader);
        zlm = BinaryHelper.hpt(reader);
        zln = BinaryHelper.hpt(reader);
        zlo = BinaryHelper.hpt(reader);
        zlp = BinaryHelper.hpt(reader);
        zlq = BinaryHelper.hpt(reader);
        zlr = BinaryHelper.hpt(reader);
        zls = BinaryHelper.hpt(reader);
        zlt = BinaryHelper.hpt(reader);
        zlu = BinaryHelper.hpt(reader);
        zlv = BinaryHelper.hpt(reader);
        zlw = BinaryHelper.hpt(reader);
        zlx = BinaryHelper.hpt(reader);
        zly = BinaryHelper.hpt(reader);
        zlz = BinaryHelper.hpt(reader);
        zma = BinaryHelper.hpt(reader);
        zmb = BinaryHelper.hpt(reader);
        zmc = BinaryHelper.hpt(reader);
        zmd = BinaryHelper.hpt(reader);
        zme = BinaryHelper.hpt(reader);
        zmf = BinaryHelper.hpt(reader);
        zmg = BinaryHelper.hpt(reader);
        zmh = BinaryHelper.hpt(reader);
        zmi = BinaryHelper.hpt(reader);
        zmj = BinaryHelper.hpt(reader);
        zmk = BinaryHelper.hpt(reader);
        zml = BinaryHelper.hpt(reader);
        zmm = BinaryHelper.hpt(reader);
        zmn = BinaryHelper.hpt(reader);
        zmo = BinaryHelper.hpt(reader);
        zmp = BinaryHelper.hpt(reader);
        zmq = BinaryHelper.hpt(reader);
        zmr = BinaryHelper.hpt(reader);
        zms = BinaryHelper.hpt(reader);
        zmt = BinaryHelper.hpt(reader);
        zmu = BinaryHelper.hpt(reader);
        zmv = BinaryHelper.hpt(reader);
        zmw = BinaryHelper.hpt(reader);
        zmx = BinaryHelper.hpt(reader);
        zmy = BinaryHelper.hpt(reader);
        zmz = BinaryHelper.hpt(reader);
        zna = BinaryHelper.hpt(reader);
        znb = BinaryHelper.hpt(reader);
        znc = BinaryHelper.hpt(reader);
        znd = BinaryHelper.hpt(reader);
        zne = BinaryHelper.hpt(reader);
        znf = BinaryHelper.hpt(reader);
        zng = BinaryHelper.hpt(reader);
        znh = BinaryHelper.hpt(reader);
        zni = BinaryHelper.hpt(reader);
        znj = BinaryHelper.hpt(reader);
        znk = BinaryHelper.hpt(reader);
        znl = BinaryHelper.hpt(reader);
        znm = BinaryHelper.hpt(reader);
        znn = BinaryHelper.hpt(reader);
        zno = BinaryHelper.hpt(reader);
        znp = BinaryHelper.hpt(reader);
        znq = BinaryHelper.hpt(reader);
        znr = BinaryHelper.hpt(reader);
        zns = BinaryHelper.hpt(reader);
        znt = BinaryHelper.hpt(reader);
        znu = BinaryHelper.hpt(reader);
        znv = BinaryHelper.hpt(reader);
        znw = BinaryHelper.hpt(reader);
        znx = BinaryHelper.hpt(reader);
        zny = BinaryHelper.hpt(reader);
        znz = BinaryHelper.hpt(reader);
        zoa = BinaryHelper.hpt(reader);
        zob = BinaryHelper.hpt(reader);
        zoc = BinaryHelper.hpt(reader);
        zod = BinaryHelper.hpt(reader);
        zoe = BinaryHelper.hpt(reader);
        zof = BinaryHelper.hpt(reader);
        zog = BinaryHelper.hpt(reader);
        zoh = BinaryHelper.hpt(reader);
        zoi = BinaryHelper.hpt(reader);
        zoj = BinaryHelper.hpt(reader);
        zok = BinaryHelper.hpt(reader);
        zol = BinaryHelper.hpt(reader);
        zom = BinaryHelper.hpt(reader);
        zon = BinaryHelper.hpt(reader);
        zoo = BinaryHelper.hpt(reader);
        zop = BinaryHelper.hpt(reader);
        zoq = BinaryHelper.hpt(reader);
        zor = BinaryHelper.hpt(reader);
        zos = BinaryHelper.hpt(reader);
        zot = BinaryHelper.hpt(reader);
        zou = BinaryHelper.hpt(reader);
        zov = BinaryHelper.hpt(reader);
        zow = BinaryHelper.hpt(reader);
        zox = BinaryHelper.hpt(reader);
        zoy = BinaryHelper.hpt(reader);
        zoz = BinaryHelper.hpt(reader);
        zpa = BinaryHelper.hpt(reader);
        zpb = BinaryHelper.hpt(reader);
        zpc = BinaryHelper.hpt(reader);
        zpd = BinaryHelper.hpt(reader);
        zpe = BinaryHelper.hpt(reader);
        zpf = BinaryHelper.hpt(reader);
        zpg = BinaryHelper.hpt(reader);
        zph = BinaryHelper.hpt(reader);
        zpi = BinaryHelper.hpt(reader);
        zpj = BinaryHelper.hpt(reader);
        zpk = BinaryHelper.hpt(reader);
        zpl = BinaryHelper.hpt(reader);
        zpm = BinaryHelper.hpt(reader);
        zpn = BinaryHelper.hpt(reader);
        zpo = BinaryHelper.hpt(reader);
        zpp = BinaryHelper.hpt(reader);
        // Last value of the base block. For zhn below 217, ReadBody stops reading after this
        // value.
        zpq = BinaryHelper.hpt(reader);
    }

    /// <summary>
    /// Writes the same 186 values, from zin to zpq, in the order ReadOffsets read them. Any
    /// adjustments ApplyDelta made to the 44 selected fields appear in the output here.
    /// </summary>
    private void WriteOffsets(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hps(writer, zin);
        BinaryHelper.hps(writer, zio);
        BinaryHelper.hps(writer, zip);
        BinaryHelper.hps(writer, ziq);
        BinaryHelper.hps(writer, zir);
        BinaryHelper.hps(writer, zis);
        BinaryHelper.hps(writer, zit);
        BinaryHelper.hps(writer, ziu);
        BinaryHelper.hps(writer, ziv);
        BinaryHelper.hps(writer, ziw);
        BinaryHelper.hps(writer, zix);
        BinaryHelper.hps(writer, ziy);
        BinaryHelper.hps(writer, ziz);
        BinaryHelper.hps(writer, zja);
        BinaryHelper.hps(writer, zjb);
        BinaryHelper.hps(writer, zjc);
        BinaryHelper.hps(writer, zjd);
        BinaryHelper.hps(writer, zje);
        BinaryHelper.hps(writer, zjf);
        BinaryHelper.hps(writer, zjg);
        BinaryHelper.hps(writer, zjh);
        BinaryHelper.hps(writer, zji);
        BinaryHelper.hps(writer, zjj);
        BinaryHelper.hps(writer, zjk);
        BinaryHelper.hps(writer, zjl);
        BinaryHelper.hps(writer, zjm);
        BinaryHelper.hps(writer, zjn);
        BinaryHelper.hps(writer, zjo);
        BinaryHelper.hps(writer, zjp);
        BinaryHelper.hps(writer, zjq);
        BinaryHelper.hps(writer, zjr);
        BinaryHelper.hps(writer, zjs);
        BinaryHelper.hps(writer, zjt);
        BinaryHelper.hps(writer, zju);
        BinaryHelper.hps(writer, zjv);
        BinaryHelper.hps(writer, zjw);
        BinaryHelper.hps(writer, zjx);
        BinaryHelper.hps(writer, zjy);
        BinaryHelper.hps(writer, zjz);
        BinaryHelper.hps(writer, zka);
        BinaryHelper.hps(writer, zkb);
        BinaryHelper.hps(writer, zkc);
        BinaryHelper.hps(writer, zkd);
        BinaryHelper.hps(writer, zke);
        BinaryHelper.hps(writer, zkf);
        BinaryHelper.hps(writer, zkg);
        BinaryHelper.hps(writer, zkh);
        BinaryHelper.hps(writer, zki);
        BinaryHelper.hps(writer, zkj);
        BinaryHelper.hps(writer, zkk);
        BinaryHelper.hps(writer, zkl);
        BinaryHelper.hps(writer, zkm);
        BinaryHelper.hps(writer, zkn);
        BinaryHelper.hps(writer, zko);
        BinaryHelper.hps(writer, zkp);
        BinaryHelper.hps(writer, zkq);
        BinaryHelper.hps(writer, zkr);
        BinaryHelper.hps(writer, zks);
        BinaryHelper.hps(writer, zkt);
        BinaryHelper.hps(writer, zku);
        BinaryHelper.hps(writer, zkv);
        BinaryHelper.hps(writer, zkw);
        BinaryHelper.hps(writer, zkx);
        BinaryHelper.hps(writer, zky);
        BinaryHelper.hps(writer, zkz);
        BinaryHelper.hps(writer, zla);
        BinaryHelper.hps(writer, zlb);
        BinaryHelper.hps(writer, zlc);
        BinaryHelper.hps(writer, zld);
        BinaryHelper.hps(writer, zle);
        BinaryHelper.hps(writer, zlf);
        BinaryHelper.hps(writer, zlg);
        BinaryHelper.hps(writer, zlh);
        BinaryHelper.hps(writer, zli);
        BinaryHelper.hps(writer, zlj);
        BinaryHelper.hps(writer, zlk);
        BinaryHelper.hps(writer, zll);
        BinaryHelper.hps(writer, zlm);
        BinaryHelper.hps(writer, zln);
        BinaryHelper.hps(writer, zlo);
        BinaryHelper.hps(writer, zlp);
        BinaryHelper.hps(writer, zlq);
        BinaryHelper.hps(writer, zlr);
        BinaryHelper.hps(writer, zls);
        BinaryHelper.hps(writer, zlt);
        BinaryHelper.hps(writer, zlu);
        BinaryHelper.hps(writer, zlv);
        BinaryHelper.hps(writer, zlw);
        BinaryHelper.hps(writer, zlx);
        BinaryHelper.hps(writer, zly);
        BinaryHelper.hps(writer, zlz);
        // The write order continues to match ReadOffsets line for line.
        BinaryHelper.hps(writer, zma);
        BinaryHelper.hps(writer, zmb);
        BinaryHelper.hps(writer, zmc);
        BinaryHelper.hps(writer, zmd);
        BinaryHelper.hps(writer, zme);
        BinaryHelper.hps(writer, zmf);
        BinaryHelper.hps(writer, zmg);
        BinaryHelper.hps(writer, zmh);
        BinaryHelper.hps(writer, zmi);
        BinaryHelper.hps(writer, zmj);
        BinaryHelper.hps(writer, zmk);
        BinaryHelper.hps(writer, zml);
        BinaryHelper.hps(writer, zmm);
        BinaryHelper.hps(writer, zmn);
        BinaryHelper.hps(writer, zmo);
        BinaryHelper.hps(writer, zmp);
        BinaryHelper.hps(writer, zmq);
        BinaryHelper.hps(writer, zmr);
        BinaryHelper.hps(writer, zms);
        BinaryHelper.hps(writer, zmt);
        BinaryHelper.hps(writer, zmu);
        BinaryHelper.hps(writer, zmv);
        BinaryHelper.hps(writer, zmw);
        BinaryHelper.hps(writer, zmx);
        BinaryHelper.hps(writer, zmy);
        BinaryHelper.hps(writer, zmz);
        BinaryHelper.hps(writer, zna);
        BinaryHelper.hps(writer, znb);
        BinaryHelper.hps(writer, znc);
        BinaryHelper.hps(writer, znd);
        BinaryHelper.hps(writer, zne);
        BinaryHelper.hps(writer, znf);
        BinaryHelper.hps(writer, zng);
        BinaryHelper.hps(writer, znh);
        BinaryHelper.hps(writer, zni);
        BinaryHelper.hps(writer, znj);
        BinaryHelper.hps(writer, znk);
        BinaryHelper.hps(writer, znl);
        BinaryHelper.hps(writer, znm);
        BinaryHelper.hps(writer, znn);
        BinaryHelper.hps(writer, zno);
        BinaryHelper.hps(writer, znp);
        BinaryHelper.hps(writer, znq);
        BinaryHelper.hps(writer, znr);
        BinaryHelper.hps(writer, zns);
        BinaryHelper.hps(writer, znt);
        BinaryHelper.hps(writer, znu);
        BinaryHelper.hps(writer, znv);
        BinaryHelper.hps(writer, znw);
        BinaryHelper.hps(writer, znx);
        BinaryHelper.hps(writer, zny);
        BinaryHelper.hps(writer, znz);
        BinaryHelper.hps(writer, zoa);
        BinaryHelper.hps(writer, zob);
        BinaryHelper.hps(writer, zoc);
        BinaryHelper.hps(writer, zod);
        BinaryHelper.hps(writer, zoe);
        BinaryHelper.hps(writer, zof);
        BinaryHelper.hps(writer, zog);
        BinaryHelper.hps(writer, zoh);
        BinaryHelper.hps(writer, zoi);
        BinaryHelper.hps(writer, zoj);
        BinaryHelper.hps(writer, zok);
        BinaryHelper.hps(writer, zol);
        BinaryHelper.hps(writer, zom);
        BinaryHelper.hps(writer, zon);
        BinaryHelper.hps(writer, zoo);
        BinaryHelper.hps(writer, zop);
        BinaryHelper.hps(writer, zoq);
        BinaryHelper.hps(writer, zor);
        BinaryHelper.hps(writer, zos);
        BinaryHelper.hps(writer, zot);
        BinaryHelper.hps(writer, zou);
        BinaryHelper.hps(writer, zov);
        BinaryHelper.hps(writer, zow);
        BinaryHelper.hps(writer, zox);
        BinaryHelper.hps(writer, zoy);
        BinaryHelper.hps(writer, zoz);
        BinaryHelper.hps(writer, zpa);
        BinaryHelper.hps(writer, zpb);
        BinaryHelper.hps(writer, zpc);
        BinaryHelper.hps(writer, zpd);
        BinaryHelper.hps(writer, zpe);
        BinaryHelper.hps(writer, zpf);
        BinaryHelper.hps(writer, zpg);
        BinaryHelper.hps(writer, zph);
        BinaryHelper.hps(writer, zpi);
        BinaryHelper.hps(writer, zpj);
        BinaryHelper.hps(writer, zpk);
        BinaryHelper.hps(writer, zpl);
        BinaryHelper.hps(writer, zpm);
        BinaryHelper.hps(writer, zpn);
        BinaryHelper.hps(writer, zpo);
        BinaryHelper.hps(writer, zpp);
        // Last value of the base block on the write side. Further blocks follow only when zhn
        // allows them.
        BinaryHelper.hps(writer, zpq);
    }

    /// <summary>
    /// Reads the first optional block: 30 hpt values, from zpr to zqu. ReadBody calls it only when
    /// zhn is at least 217.
    /// </summary>
    private void ReadOffsets217(System.IO.BinaryReader reader)
    {
        // First value of the 217 block. It immediately follows zpq in the stream.
        zpr = BinaryHelper.hpt(reader);
        zps = BinaryHelper.hpt(reader);
        zpt = BinaryHelper.hpt(reader);
        zpu = BinaryHelper.hpt(reader);
        zpv = BinaryHelper.hpt(reader);
        zpw = BinaryHelper.hpt(reader);
        zpx = BinaryHelper.hpt(reader);
        zpy = BinaryHelper.hpt(reader);
        zpz = BinaryHelper.hpt(reader);
        zqa = BinaryHelper.hpt(reader);
        zqb = BinaryHelper.hpt(reader);
        zqc = BinaryHelper.hpt(reader);
        zqd = BinaryHelper.hpt(reader);
        zqe = BinaryHelper.hpt(reader);
        zqf = BinaryHelper.hpt(reader);
        zqg = BinaryHelper.hpt(reader);
        zqh = BinaryHelper.hpt(reader);
        zqi = BinaryHelper.hpt(reader);
        zqj = BinaryHelper.hpt(reader);
        zqk = BinaryHelper.hpt(reader);
        zql = BinaryHelper.hpt(reader);
        zqm = BinaryHelper.hpt(reader);
        zqn = BinaryHelper.hpt(reader);
        zqo = BinaryHelper.hpt(reader);
        zqp = BinaryHelper.hpt(reader);
        zqq = BinaryHelper.hpt(reader);
        zqr = BinaryHelper.hpt(reader);
        zqs = BinaryHelper.hpt(reader);
        zqt = BinaryHelper.hpt(reader);
        zqu = BinaryHelper.hpt(reader);
    }

    /// <summary>
    /// Writes the 30 values of the 217 block in read order. WriteBody calls it under the same zhn
    /// &gt;= 217 test.
    /// </summary>
    private void WriteOffsets217(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hps(writer, zpr);
        BinaryHelper.hps(writer, zps);
        BinaryHelper.hps(writer, zpt);
        BinaryHelper.hps(writer, zpu);
        BinaryHelper.hps(writer, zpv);
        BinaryHelper.hps(writer, zpw);
        BinaryHelper.hps(writer, zpx);
        BinaryHelper.hps(writer, zpy);
        BinaryHelper.hps(writer, zpz);
        BinaryHelper.hps(writer, zqa);
        BinaryHelper.hps(writer, zqb);
        BinaryHelper.hps(writer, zqc);
        BinaryHelper.hps(writer, zqd);
        BinaryHelper.hps(writer, zqe);
        BinaryHelper.hps(writer, zqf);
        BinaryHelper.hps(writer, zqg);
        BinaryHelper.hps(writer, zqh);
        BinaryHelper.hps(writer, zqi);
        BinaryHelper.hps(writer, zqj);
        BinaryHelper.hps(writer, zqk);
        BinaryHelper.hps(writer, zql);
        BinaryHelper.hps(writer, zqm);
        BinaryHelper.hps(writer, zqn);
        BinaryHelper.hps(writer, zqo);
        BinaryHelper.hps(writer, zqp);
        BinaryHelper.hps(writer, zqq);
        BinaryHelper.hps(writer, zqr);
        BinaryHelper.hps(writer, zqs);
        BinaryHelper.hps(writer, zqt);
        BinaryHelper.hps(writer, zqu);
    }

    /// <summary>
    /// Reads the second optional block: 56 hpt values, from zqv to zsy. It is read only when zhn is
    /// at least 257, and always after the 217 block.
    /// </summary>
    private void ReadOffsets257(System.IO.BinaryReader reader)
    {
        zqv = BinaryHelper.hpt(reader);
        zqw = BinaryHelper.hpt(reader);
        zqx = BinaryHelper.hpt(reader);
        zqy = BinaryHelper.hpt(reader);
        zqz = BinaryHelper.hpt(reader);
        zra = BinaryHelper.hpt(reader);
        zrb = BinaryHelper.hpt(reader);
        zrc = BinaryHelper.hpt(reader);
        zrd = BinaryHelper.hpt(reader);
        zre = BinaryHelper.hpt(reader);
        zrf = BinaryHelper.hpt(reader);
        zrg = BinaryHelper.hpt(reader);
        zrh = BinaryHelper.hpt(reader);
        zri = BinaryHelper.hpt(reader);
        zrj = BinaryHelper.hpt(reader);
        zrk = BinaryHelper.hpt(reader);
        zrl = BinaryHelper.hpt(reader);
        zrm = BinaryHelper.hpt(reader);
        zrn = BinaryHelper.hpt(reader);
        zro = BinaryHelper.hpt(reader);
        zrp = BinaryHelper.hpt(reader);
        zrq = BinaryHelper.hpt(reader);
        zrr = BinaryHelper.hpt(reader);
        zrs = BinaryHelper.hpt(reader);
        zrt = BinaryHelper.hpt(reader);
        zru = BinaryHelper.hpt(reader);
        zrv = BinaryHelper.hpt(reader);
        // The reads continue in sequence; the position in the list decides the bytes.
        zrw = BinaryHelper.hpt(reader);
        zrx = BinaryHelper.hpt(reader);
        zry = BinaryHelper.hpt(reader);
        zrz = BinaryHelper.hpt(reader);
        zsa = BinaryHelper.hpt(reader);
        zsb = BinaryHelper.hpt(reader);
        zsc = BinaryHelper.hpt(reader);
        zsd = BinaryHelper.hpt(reader);
        zse = BinaryHelper.hpt(reader);
        zsf = BinaryHelper.hpt(reader);
        zsg = BinaryHelper.hpt(reader);
        zsh = BinaryHelper.hpt(reader);
        zsi = BinaryHelper.hpt(reader);
        zsj = BinaryHelper.hpt(reader);
        zsk = BinaryHelper.hpt(reader);
        zsl = BinaryHelper.hpt(reader);
        zsm = BinaryHelper.hpt(reader);
        zsn = BinaryHelper.hpt(reader);
        zso = BinaryHelper.hpt(reader);
        zsp = BinaryHelper.hpt(reader);
        zsq = BinaryHelper.hpt(reader);
        zsr = BinaryHelper.hpt(reader);
        zss = BinaryHelper.hpt(reader);
        zst = BinaryHelper.hpt(reader);
        zsu = BinaryHelper.hpt(reader);
        zsv = BinaryHelper.hpt(reader);
        zsw = BinaryHelper.hpt(reader);
        zsx = BinaryHelper.hpt(reader);
        zsy = BinaryHelper.hpt(reader);
    }

    /// <summary>
    /// Writes the 56 values of the 257 block in read order, under the same zhn &gt;= 257 test as
    /// the reader.
    /// </summary>
    private void WriteOffsets257(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hps(writer, zqv);
        BinaryHelper.hps(writer, zqw);
        BinaryHelper.hps(writer, zqx);
        BinaryHelper.hps(writer, zqy);
        BinaryHelper.hps(writer, zqz);
        BinaryHelper.hps(writer, zra);
        BinaryHelper.hps(writer, zrb);
        BinaryHelper.hps(writer, zrc);
        BinaryHelper.hps(writer, zrd);
        BinaryHelper.hps(writer, zre);
        BinaryHelper.hps(writer, zrf);
        BinaryHelper.hps(writer, zrg);
        BinaryHelper.hps(writer, zrh);
        BinaryHelper.hps(writer, zri);
        BinaryHelper.hps(writer, zrj);
        BinaryHelper.hps(writer, zrk);
        BinaryHelper.hps(writer, zrl);
        BinaryHelper.hps(writer, zrm);
        BinaryHelper.hps(writer, zrn);
        BinaryHelper.hps(writer, zro);
        BinaryHelper.hps(writer, zrp);
        BinaryHelper.hps(writer, zrq);
        BinaryHelper.hps(writer, zrr);
        BinaryHelper.hps(writer, zrs);
        BinaryHelper.hps(writer, zrt);
        BinaryHelper.hps(writer, zru);
        BinaryHelper.hps(writer, zrv);
        BinaryHelper.hps(writer, zrw);
        BinaryHelper.hps(writer, zrx);
        BinaryHelper.hps(writer, zry);
        BinaryHelper.hps(writer, zrz);
        BinaryHelper.hps(writer, zsa);
        BinaryHelper.hps(writer, zsb);
        BinaryHelper.hps(writer, zsc);
        BinaryHelper.hps(writer, zsd);
        BinaryHelper.hps(writer, zse);
        BinaryHelper.hps(writer, zsf);
        BinaryHelper.hps(writer, zsg);
        BinaryHelper.hps(writer, zsh);
        BinaryHelper.hps(writer, zsi);
        BinaryHelper.hps(writer, zsj);
        BinaryHelper.hps(writer, zsk);
        BinaryHelper.hps(writer, zsl);
        BinaryHelper.hps(writer, zsm);
        BinaryHelper.hps(writer, zsn);
        BinaryHelper.hps(writer, zso);
        BinaryHelper.hps(writer, zsp);
        BinaryHelper.hps(writer, zsq);
        BinaryHelper.hps(writer, zsr);
        BinaryHelper.hps(writer, zss);
        BinaryHelper.hps(writer, zst);
        BinaryHelper.hps(writer, zsu);
        BinaryHelper.hps(writer, zsv);
        BinaryHelper.hps(writer, zsw);
        BinaryHelper.hps(writer, zsx);
        BinaryHelper.hps(writer, zsy);
    }

    /// <summary>
    /// Reads the third optional block: 56 hpt values, from zsz to zvc. It is read only when zhn is
    /// at least 268, after the 217 and 257 blocks.
    /// </summary>
    private void ReadOffsets268(System.IO.BinaryReader reader)
    {
        zsz = BinaryHelper.hpt(reader);
        zta = BinaryHelper.hpt(reader);
        ztb = BinaryHelper.hpt(reader);
        ztc = BinaryHelper.hpt(reader);
        ztd = BinaryHelper.hpt(reader);
        zte = BinaryHelper.hpt(reader);
        ztf = BinaryHelper.hpt(reader);
        ztg = BinaryHelper.hpt(reader);
        zth = BinaryHelper.hpt(reader);
        zti = BinaryHelper.hpt(reader);
        ztj = BinaryHelper.hpt(reader);
        ztk = BinaryHelper.hpt(reader);
        ztl = BinaryHelper.hpt(reader);
        ztm = BinaryHelper.hpt(reader);
        ztn = BinaryHelper.hpt(reader);
        zto = BinaryHelper.hpt(reader);
        ztp = BinaryHelper.hpt(reader);
        ztq = BinaryHelper.hpt(reader);
        ztr = BinaryHelper.hpt(reader);
        zts = BinaryHelper.hpt(reader);
        ztt = BinaryHelper.hpt(reader);
        ztu = BinaryHelper.hpt(reader);
        ztv = BinaryHelper.hpt(reader);
        ztw = BinaryHelper.hpt(reader);
        ztx = BinaryHelper.hpt(reader);
        zty = BinaryHelper.hpt(reader);
        ztz = BinaryHelper.hpt(reader);
        // The reads continue in sequence; the position in the list decides the bytes.
        zua = BinaryHelper.hpt(reader);
        zub = BinaryHelper.hpt(reader);
        zuc = BinaryHelper.hpt(reader);
        zud = BinaryHelper.hpt(reader);
        zue = BinaryHelper.hpt(reader);
        zuf = BinaryHelper.hpt(reader);
        zug = BinaryHelper.hpt(reader);
        zuh = BinaryHelper.hpt(reader);
        zui = BinaryHelper.hpt(reader);
        zuj = BinaryHelper.hpt(reader);
        zuk = BinaryHelper.hpt(reader);
        zul = BinaryHelper.hpt(reader);
        zum = BinaryHelper.hpt(reader);
        zun = BinaryHelper.hpt(reader);
        zuo = BinaryHelper.hpt(reader);
        zup = BinaryHelper.hpt(reader);
        zuq = BinaryHelper.hpt(reader);
        zur = BinaryHelper.hpt(reader);
        zus = BinaryHelper.hpt(reader);
        zut = BinaryHelper.hpt(reader);
        zuu = BinaryHelper.hpt(reader);
        zuv = BinaryHelper.hpt(reader);
        zuw = BinaryHelper.hpt(reader);
        zux = BinaryHelper.hpt(reader);
        zuy = BinaryHelper.hpt(reader);
        zuz = BinaryHelper.hpt(reader);
        zva = BinaryHelper.hpt(reader);
        zvb = BinaryHelper.hpt(reader);
        zvc = BinaryHelper.hpt(reader);
    }

    /// <summary>
    /// Writes the 56 values of the 268 block in read order, under the same zhn &gt;= 268 test as
    /// the reader.
    /// </summary>
    private void WriteOffsets268(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hps(writer, zsz);
        BinaryHelper.hps(writer, zta);
        BinaryHelper.hps(writer, ztb);
        BinaryHelper.hps(writer, ztc);
        BinaryHelper.hps(writer, ztd);
        BinaryHelper.hps(writer, zte);
        BinaryHelper.hps(writer, ztf);
        BinaryHelper.hps(writer, ztg);
        BinaryHelper.hps(writer, zth);
        BinaryHelper.hps(writer, zti);
        BinaryHelper.hps(writer, ztj);
        BinaryHelper.hps(writer, ztk);
        BinaryHelper.hps(writer, ztl);
        BinaryHelper.hps(writer, ztm);
        BinaryHelper.hps(writer, ztn);
        BinaryHelper.hps(writer, zto);
        BinaryHelper.hps(writer, ztp);
        BinaryHelper.hps(writer, ztq);
        BinaryHelper.hps(writer, ztr);
        BinaryHelper.hps(writer, zts);
        BinaryHelper.hps(writer, ztt);
        BinaryHelper.hps(writer, ztu);
        BinaryHelper.hps(writer, ztv);
        BinaryHelper.hps(writer, ztw);
        BinaryHelper.hps(writer, ztx);
        BinaryHelper.hps(writer, zty);
        BinaryHelper.hps(writer, ztz);
        BinaryHelper.hps(writer, zua);
        BinaryHelper.hps(writer, zub);
        BinaryHelper.hps(writer, zuc);
        BinaryHelper.hps(writer, zud);
        BinaryHelper.hps(writer, zue);
        BinaryHelper.hps(writer, zuf);
        BinaryHelper.hps(writer, zug);
        BinaryHelper.hps(writer, zuh);
        BinaryHelper.hps(writer, zui);
        BinaryHelper.hps(writer, zuj);
        BinaryHelper.hps(writer, zuk);
        BinaryHelper.hps(writer, zul);
        BinaryHelper.hps(writer, zum);
        BinaryHelper.hps(writer, zun);
        BinaryHelper.hps(writer, zuo);
        BinaryHelper.hps(writer, zup);
        BinaryHelper.hps(writer, zuq);
        BinaryHelper.hps(writer, zur);
        BinaryHelper.hps(writer, zus);
        BinaryHelper.hps(writer, zut);
        BinaryHelper.hps(writer, zuu);
        BinaryHelper.hps(writer, zuv);
        BinaryHelper.hps(writer, zuw);
        BinaryHelper.hps(writer, zux);
        BinaryHelper.hps(writer, zuy);
        BinaryHelper.hps(writer, zuz);
        BinaryHelper.hps(writer, zva);
        BinaryHelper.hps(writer, zvb);
        BinaryHelper.hps(writer, zvc);
    }

    /// <summary>
    /// Reads the last optional block as 152 raw bytes, present only when zhn is at least 274. The
    /// bytes are kept as one array and not split into fields.
    /// </summary>
    private void ReadOffsets274(System.IO.BinaryReader reader)
    {
        // If the stream ends early, zvd gets fewer than 152 bytes instead of an exception.
        zvd = reader.ReadBytes(152);
    }

    /// <summary>
    /// Writes zvd back unchanged. It has no length prefix, so its length is exactly what the output
    /// contains for this block.
    /// </summary>
    private void WriteOffsets274(System.IO.BinaryWriter writer)
    {
        writer.Write(zvd);
    }

    /// <summary>
    /// Reads the whole body in the fixed order: header, zhx, short values, zia, counts, zim, the
    /// base block, then the optional blocks allowed by zhn. Example: with zhn = 260 the 217 and 257
    /// blocks are read (30 + 56 values after the 186) and the 268 and 274 blocks are skipped.
    /// WriteBody follows the identical sequence.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        ReadHeader(reader);
        // zhx, zia and zim are single hpu values placed between the fixed groups. Their positions
        // here must match the hps calls in WriteBody.
        zhx = BinaryHelper.hpu(reader);
        ReadShortValues(reader);
        zia = BinaryHelper.hpu(reader);
        ReadCounts(reader);
        zim = BinaryHelper.hpu(reader);
        ReadOffsets(reader);
        // These are separate if statements, not else-if, so the blocks add up. With zhn = 274, all
        // four blocks are read in ascending order. With zhn = 216, none of them is read.
        if (zhn >= 217)
        {
            ReadOffsets217(reader);
        }
        if (zhn >= 257)
        {
            ReadOffsets257(reader);
        }
        // With zhn = 268, the 217, 257 and 268 blocks are read and only the 152-byte block is
        // skipped.
        if (zhn >= 268)
        {
            ReadOffsets268(reader);
        }
        // Only zhn of 274 or more brings in the raw 152-byte block, and it is always last.
        if (zhn >= 274)
        {
            ReadOffsets274(reader);
        }
    }

    /// <summary>
    /// Writes the body in the same order ReadBody reads it. WriteBody checks the current zhn, not
    /// the value it had when the record was read. Changing zhn in between changes which optional
    /// blocks are written, and so the length of the output.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        WriteHeader(writer);
        // Single values go through hps in the same places where ReadBody used hpu.
        BinaryHelper.hps(writer, zhx);
        WriteShortValues(writer);
        BinaryHelper.hps(writer, zia);
        WriteCounts(writer);
        BinaryHelper.hps(writer, zim);
        WriteOffsets(writer);
        // The thresholds 217, 257, 268 and 274 must match ReadBody exactly. If one side changes, a
        // record written here no longer reads back with the same fields.
        if (zhn >= 217)
        {
            WriteOffsets217(writer);
        }
        if (zhn >= 257)
        {
            WriteOffsets257(writer);
        }
        if (zhn >= 268)
        {
            WriteOffsets268(writer);
        }
        // As in ReadBody, the 274 block is written last and only after all the lower blocks.
        if (zhn >= 274)
        {
            WriteOffsets274(writer);
        }
    }

    /// <summary>
    /// Shifts each of 44 selected values from the base block by delta, but only when the value is
    /// strictly greater than position. Example: with position 1000 and delta 16, a value of 1200
    /// becomes 1216, while values of 1000 and 400 stay unchanged. A negative delta moves qualifying
    /// values down. Each field is compared only with position, so the order of the checks does not
    /// affect the result.
    /// </summary>
    public void ApplyDelta(long position, long delta)
    {
        // The test is strict, so a value equal to position is never moved.
        if (zjn > position)
        {
            zjn += delta;
        }
        if (zmj > position)
        {
            zmj += delta;
        }
        if (zjz > position)
        {
            zjz += delta;
        }
        if (zmf > position)
        {
            zmf += delta;
        }
        if (zjx > position)
        {
            zjx += delta;
        }
        if (zjv > position)
        {
            zjv += delta;
        }
        if (znb > position)
        {
            znb += delta;
        }
        if (zkb > position)
        {
            zkb += delta;
        }
        if (zjt > position)
        {
            zjt += delta;
        }
        if (zmx > position)
        {
            zmx += delta;
        }
        // zpb is the highest-named field in this list. It still belongs to the block ReadOffsets
        // fills.
        if (zpb > position)
        {
            zpb += delta;
        }
        if (zlt > position)
        {
            zlt += delta;
        }
        if (zlv > position)
        {
            zlv += delta;
        }
        if (zkf > position)
        {
            zkf += delta;
        }
        if (zkh > position)
        {
            zkh += delta;
        }
        if (zmt > position)
        {
            zmt += delta;
        }
        if (zlr > position)
        {
            zlr += delta;
        }
        if (zlp > position)
        {
            zlp += delta;
        }
        if (zlj > position)
        {
            zlj += delta;
        }
        if (zkd > position)
        {
            zkd += delta;
        }
        if (znv > position)
        {
            znv += delta;
        }
        if (znh > position)
        {
            znh += delta;
        }
        if (zmr > position)
        {
            zmr += delta;
        }
        // Each check is independent: a field that delta moves past position does not affect any
        // other field's test.
        if (zof > position)
        {
            zof += delta;
        }
        if (zoz > position)
        {
            zoz += delta;
        }
        if (zmp > position)
        {
            zmp += delta;
        }
        if (zmn > position)
        {
            zmn += delta;
        }
        if (zob > position)
        {
            zob += delta;
        }
        if (zpn > position)
        {
            zpn += delta;
        }
        if (zkj > position)
        {
            zkj += delta;
        }
        if (znx > position)
        {
            znx += delta;
        }
        if (znd > position)
        {
            znd += delta;
        }
        if (zkp > position)
        {
            zkp += delta;
        }
        if (zkt > position)
        {
            zkt += delta;
        }
        if (zkr > position)
        {
            zkr += delta;
        }
        if (zkn > position)
        {
            zkn += delta;
        }
        if (zkv > position)
        {
            zkv += delta;
        }
        if (zlb > position)
        {
            zlb += delta;
        }
        if (zlx > position)
        {
            zlx += delta;
        }
        if (zml > position)
        {
            zml += delta;
        }
        if (zjr > position)
        {
            zjr += delta;
        }
        if (zkx > position)
        {
            zkx += delta;
        }
        if (zkz > position)
        {
            zkz += delta;
        }
        // Last of the 44 checks. The header, count values, the single values between groups and
        // every field of the 217, 257, 268 and 274 blocks are left as they are.
        if (zkl > position)
        {
            zkl += delta;
        }
    }

    /// <summary>
    /// Adds no setup of its own. The record's fields get their values from ReadBody or from direct
    /// assignment.
    /// </summary>
    public ExtendedRecord()
    {
    }
}
