internal partial class SaveRecord : SerializableBase {
    /// <summary>
    /// Exposes a single bit of zhg as a boolean. Reads and writes change only that bit. Because zhg
    /// is also serialized by WriteHeader, a change made here reaches the output the next time the
    /// record is written.
    /// </summary>
    public bool TableStreamFlag {
        get {
            // Tests bit 9, value 512 or 0x200, in isolation. For example, zhg = 769 (0x301) gives
            // 769 & 512 = 512, so the result is true; zhg = 257 (0x101) gives 0, so it is false.
            return (zhg & 512) == 512;
        }
        set {
            // Setting true ORs in the bit and returns early, so the clearing line below runs only
            // for false. Setting a bit that is already on leaves zhg unchanged.
            if (value) {
                zhg |= 512;
                return;
            }
            // 65023 is 0xFFFF with the 512 bit removed, so the AND clears only that bit and keeps
            // every other low bit. For example, 769 & 65023 = 257, which keeps bits 0 and 8.
            zhg &= 65023;
        }
    }
    /// <summary>
    /// Consumes the leading fixed part of the record in a set order: seven hnv values, one 32-bit
    /// integer, two single bytes and a 12-byte run. WriteHeader must emit exactly the same
    /// sequence, or a read followed by a write will shift every later field.
    /// </summary>
    private void ReadHeader(System.IO.BinaryReader reader) {
        zhb = BinaryHelpers.hnv(reader);
        // zhc is the second value read, and ReadBody and WriteBody both compare it against
        // ascending thresholds to decide which optional offset blocks follow. It therefore has to
        // be known before anything past the ReadOffsets97 block is parsed.
        zhc = BinaryHelpers.hnv(reader);
        zhd = BinaryHelpers.hnv(reader);
        zhe = BinaryHelpers.hnv(reader);
        zhf = BinaryHelpers.hnv(reader);
        // zhg holds the flag bits that TableStreamFlag reads and updates.
        zhg = BinaryHelpers.hnv(reader);
        zhh = BinaryHelpers.hnv(reader);
        // ReadInt32 and ReadByte throw EndOfStreamException when the stream runs out, so a
        // truncated header fails here rather than producing partial values.
        zhi = reader.ReadInt32();
        zhj = reader.ReadByte();
        zhk = reader.ReadByte();
        // ReadBytes returns a shorter array instead of throwing when fewer than 12 bytes remain.
        // WriteHeader writes back whatever length zhl has, so the written size follows the array
        // rather than a fixed 12.
        zhl = reader.ReadBytes(12);
    }
    /// <summary>
    /// Mirror of ReadHeader. The values go out in the same order with the same helpers: hnt for
    /// every value that ReadHeader read with hnv, and BinaryWriter.Write for the int, the two bytes
    /// and the byte array. Reordering any line here breaks the round trip with ReadHeader.
    /// </summary>
    private void WriteHeader(System.IO.BinaryWriter writer) {
        BinaryHelpers.hnt(writer, zhb);
        BinaryHelpers.hnt(writer, zhc);
        BinaryHelpers.hnt(writer, zhd);
        BinaryHelpers.hnt(writer, zhe);
        BinaryHelpers.hnt(writer, zhf);
        BinaryHelpers.hnt(writer, zhg);
        BinaryHelpers.hnt(writer, zhh);
        writer.Write(zhi);
        writer.Write(zhj);
        writer.Write(zhk);
        // Writes the array as stored, with no length prefix, so its current length decides how
        // many bytes this step adds.
        writer.Write(zhl);
    }
    /// <summary>
    /// Reads a fixed 26-byte run followed by one hnv value. The 26 is a literal and does not depend
    /// on zhm, the value ReadBody reads just before this call.
    /// </summary>
    private void ReadWordBlock(System.IO.BinaryReader reader) {
        zhn = reader.ReadBytes(26);
        zho = BinaryHelpers.hnv(reader);
    }
    /// <summary>
    /// Writes the 26-byte run and then zho, matching ReadWordBlock's order.
    /// </summary>
    private void WriteWordBlock(System.IO.BinaryWriter writer) {
        writer.Write(zhn);
        BinaryHelpers.hnt(writer, zho);
    }
    /// <summary>
    /// Reads one hnu value, an 8-byte run, eight 32-bit integers (zhs through zhz, 32 bytes in
    /// total) and a 44-byte run. Like the other blocks, its size is fixed by these calls and not
    /// taken from zhp, which ReadBody reads just before it.
    /// </summary>
    private void ReadLongBlock(System.IO.BinaryReader reader) {
        zhq = BinaryHelpers.hnu(reader);
        zhr = reader.ReadBytes(8);
        // The eight ReadInt32 calls are stored one per field in file order. WriteLongBlock writes
        // them back in the same sequence, so swapping two of these lines would swap their values
        // on output.
        zhs = reader.ReadInt32();
        zht = reader.ReadInt32();
        zhu = reader.ReadInt32();
        zhv = reader.ReadInt32();
        zhw = reader.ReadInt32();
        zhx = reader.ReadInt32();
        zhy = reader.ReadInt32();
        zhz = reader.ReadInt32();
        // As with the other ReadBytes calls, a stream that ends early yields a short array here,
        // and the matching Write emits only that many bytes.
        zia = reader.ReadBytes(44);
    }
    /// <summary>
    /// Mirror of ReadLongBlock: the hnu value is written with hnt, then the 8-byte run, the eight
    /// integers and the 44-byte run, in the order they were read.
    /// </summary>
    private void WriteLongBlock(System.IO.BinaryWriter writer) {
        BinaryHelpers.hnt(writer, zhq);
        writer.Write(zhr);
        writer.Write(zhs);
        writer.Write(zht);
        writer.Write(zhu);
        writer.Write(zhv);
        writer.Write(zhw);
        writer.Write(zhx);
        writer.Write(zhy);
        writer.Write(zhz);
        writer.Write(zia);
    }
    /// <summary>
    /// Reads the block that is always present: 186 consecutive hnu values, from zic through zpf,
    /// with no count or length taken from the stream. The field order here defines the layout, and
    /// WriteOffsets97 must list the same fields in the same order. The 44 fields that TickCounters
    /// shifts all belong to this block.
    /// </summary>
    private void ReadOffsets97(System.IO.BinaryReader reader) {
        // First of the 186 values. Every line in this method is the same call, so moving any one
        // of them changes which field receives which position in the stream.
        zic = BinaryHelpers.hnu(reader);
        zid = BinaryHelpers.hnu(reader);
        zie = BinaryHelpers.hnu(reader);
        zif = BinaryHelpers.hnu(reader);
        zig = BinaryHelpers.hnu(reader);
        zih = BinaryHelpers.hnu(reader);
        zii = BinaryHelpers.hnu(reader);
        zij = BinaryHelpers.hnu(reader);
        zik = BinaryHelpers.hnu(reader);
        zil = BinaryHelpers.hnu(reader);
        zim = BinaryHelpers.hnu(reader);
        zin = BinaryHelpers.hnu(reader);
        zio = BinaryHelpers.hnu(reader);
        zip = BinaryHelpers.hnu(reader);
        ziq = BinaryHelpers.hnu(reader);
        zir = BinaryHelpers.hnu(reader);
        zis = BinaryHelpers.hnu(reader);
        zit = BinaryHelpers.hnu(reader);
        ziu = BinaryHelpers.hnu(reader);
        ziv = BinaryHelpers.hnu(reader);
        ziw = BinaryHelpers.hnu(reader);
        zix = BinaryHelpers.hnu(reader);
        ziy = BinaryHelpers.hnu(reader);
        ziz = BinaryHelpers.hnu(reader);
        zja = BinaryHelpers.hnu(reader);
        zjb = BinaryHelpers.hnu(reader);
        zjc = BinaryHelpers.hnu(reader);
        zjd = BinaryHelpers.hnu(reader);
        zje = BinaryHelpers.hnu(reader);
        zjf = BinaryHelpers.hnu(reader);
        zjg = BinaryHelpers.hnu(reader);
        zjh = BinaryHelpers.hnu(reader);
        zji = BinaryHelpers.hnu(reader);
        zjj = BinaryHelpers.hnu(reader);
        zjk = BinaryHelpers.hnu(reader);
        zjl = BinaryHelpers.hnu(reader);
        zjm = BinaryHelpers.hnu(reader);
        zjn = BinaryHelpers.hnu(reader);
        zjo = BinaryHelpers.hnu(reader);
        zjp = BinaryHelpers.hnu(reader);
        zjq = BinaryHelpers.hnu(reader);
        zjr = BinaryHelpers.hnu(reader);
        zjs = BinaryHelpers.hnu(reader);
        zjt = BinaryHelpers.hnu(reader);
        zju = BinaryHelpers.hnu(reader);
        zjv = BinaryHelpers.hnu(reader);
        zjw = BinaryHelpers.hnu(reader);
        zjx = BinaryHelpers.hnu(reader);
        zjy = BinaryHelpers.hnu(reader);
        zjz = BinaryHelpers.hnu(reader);
        zka = BinaryHelpers.hnu(reader);
        zkb = BinaryHelpers.hnu(reader);
        zkc = BinaryHelpers.hnu(reader);
        zkd = BinaryHelpers.hnu(reader);
        zke = BinaryHelpers.hnu(reader);
        zkf = BinaryHelpers.hnu(reader);
        zkg = BinaryHelpers.hnu(reader);
        zkh = BinaryHelpers.hnu(reader);
        zki = BinaryHelpers.hnu(reader);
        zkj = BinaryHelpers.hnu(reader);
        zkk = BinaryHelpers.hnu(reader);
        zkl = BinaryHelpers.hnu(reader);
        zkm = BinaryHelpers.hnu(reader);
        zkn = BinaryHelpers.hnu(reader);
        zko = BinaryHelpers.hnu(reader);
        zkp = BinaryHelpers.hnu(reader);
        zkq = BinaryHelpers.hnu(reader);
        zkr = BinaryHelpers.hnu(reader);
        zks = BinaryHelpers.hnu(reader);
        zkt = BinaryHelpers.hnu(reader);
        zku = BinaryHelpers.hnu(reader);
        zkv = BinaryHelpers.hnu(reader);
        zkw = BinaryHelpers.hnu(reader);
        zkx = BinaryHelpers.hnu(reader);
        zky = BinaryHelpers.hnu(reader);
        zkz = BinaryHelpers.hnu(reader);
        zla = BinaryHelpers.hnu(reader);
        zlb = BinaryHelpers.hnu(reader);
        zlc = BinaryHelpers.hnu(reader);
        zld = BinaryHelpers.hnu(reader);
        zle = BinaryHelpers.hnu(reader);
        zlf = BinaryHelpers.hnu(reader);
        zlg = BinaryHelpers.hnu(reader);
        zlh = BinaryHelpers.hnu(reader);
        zli = BinaryHelpers.hnu(reader);
        zlj = BinaryHelpers.hnu(reader);
        zlk = BinaryHelpers.hnu(reader);
        zll = BinaryHelpers.hnu(reader);
        zlm = BinaryHelpers.hnu(reader);
        zln = BinaryHelpers.hnu(reader);
        zlo = BinaryHelpers.hnu(reader);
        zlp = BinaryHelpers.hnu(reader);
        zlq = BinaryHelpers.hnu(reader);
        zlr = BinaryHelpers.hnu(reader);
        zls = BinaryHelpers.hnu(reader);
        zlt = BinaryHelpers.hnu(reader);
        zlu = BinaryHelpers.hnu(reader);
        zlv = BinaryHelpers.hnu(reader);
        zlw = BinaryHelpers.hnu(reader);
        zlx = BinaryHelpers.hnu(reader);
        zly = BinaryHelpers.hnu(reader);
        zlz = BinaryHelpers.hnu(reader);
        zma = BinaryHelpers.hnu(reader);
        zmb = BinaryHelpers.hnu(reader);
        zmc = BinaryHelpers.hnu(reader);
        zmd = BinaryHelpers.hnu(reader);
        zme = BinaryHelpers.hnu(reader);
        zmf = BinaryHelpers.hnu(reader);
        zmg = BinaryHelpers.hnu(reader);
        zmh = BinaryHelpers.hnu(reader);
        zmi = BinaryHelpers.hnu(reader);
        zmj = BinaryHelpers.hnu(reader);
        zmk = BinaryHelpers.hnu(reader);
        zml = BinaryHelpers.hnu(reader);
        zmm = BinaryHelpers.hnu(reader);
        zmn = BinaryHelpers.hnu(reader);
        zmo = BinaryHelpers.hnu(reader);
        zmp = BinaryHelpers.hnu(reader);
        zmq = BinaryHelpers.hnu(reader);
        zmr = BinaryHelpers.hnu(reader);
        zms = BinaryHelpers.hnu(reader);
        zmt = BinaryHelpers.hnu(reader);
        zmu = BinaryHelpers.hnu(reader);
        zmv = BinaryHelpers.hnu(reader);
        zmw = BinaryHelpers.hnu(reader);
        zmx = BinaryHelpers.hnu(reader);
        zmy = BinaryHelpers.hnu(reader);
        zmz = BinaryHelpers.hnu(reader);
        zna = BinaryHelpers.hnu(reader);
        znb = BinaryHelpers.hnu(reader);
        znc = BinaryHelpers.hnu(reader);
        znd = BinaryHelpers.hnu(reader);
        zne = BinaryHelpers.hnu(reader);
        znf = BinaryHelpers.hnu(reader);
        zng = BinaryHelpers.hnu(reader);
        znh = BinaryHelpers.hnu(reader);
        zni = BinaryHelpers.hnu(reader);
        znj = BinaryHelpers.hnu(reader);
        znk = BinaryHelpers.hnu(reader);
        znl = BinaryHelpers.hnu(reader);
        znm = BinaryHelpers.hnu(reader);
        znn = BinaryHelpers.hnu(reader);
        zno = BinaryHelpers.hnu(reader);
        znp = BinaryHelpers.hnu(reader);
        znq = BinaryHelpers.hnu(reader);
        znr = BinaryHelpers.hnu(reader);
        zns = BinaryHelpers.hnu(reader);
        znt = BinaryHelpers.hnu(reader);
        znu = BinaryHelpers.hnu(reader);
        znv = BinaryHelpers.hnu(reader);
        znw = BinaryHelpers.hnu(reader);
        znx = BinaryHelpers.hnu(reader);
        zny = BinaryHelpers.hnu(reader);
        znz = BinaryHelpers.hnu(reader);
        zoa = BinaryHelpers.hnu(reader);
        zob = BinaryHelpers.hnu(reader);
        zoc = BinaryHelpers.hnu(reader);
        zod = BinaryHelpers.hnu(reader);
        zoe = BinaryHelpers.hnu(reader);
        zof = BinaryHelpers.hnu(reader);
        zog = BinaryHelpers.hnu(reader);
        zoh = BinaryHelpers.hnu(reader);
        zoi = BinaryHelpers.hnu(reader);
        zoj = BinaryHelpers.hnu(reader);
        zok = BinaryHelpers.hnu(reader);
        zol = BinaryHelpers.hnu(reader);
        zom = BinaryHelpers.hnu(reader);
        zon = BinaryHelpers.hnu(reader);
        zoo = BinaryHelpers.hnu(reader);
        zop = BinaryHelpers.hnu(reader);
        zoq = BinaryHelpers.hnu(reader);
        zor = BinaryHelpers.hnu(reader);
        zos = BinaryHelpers.hnu(reader);
        zot = BinaryHelpers.hnu(reader);
        zou = BinaryHelpers.hnu(reader);
        zov = BinaryHelpers.hnu(reader);
        zow = BinaryHelpers.hnu(reader);
        zox = BinaryHelpers.hnu(reader);
        zoy = BinaryHelpers.hnu(reader);
        zoz = BinaryHelpers.hnu(reader);
        zpa = BinaryHelpers.hnu(reader);
        zpb = BinaryHelpers.hnu(reader);
        zpc = BinaryHelpers.hnu(reader);
        zpd = BinaryHelpers.hnu(reader);
        zpe = BinaryHelpers.hnu(reader);
        // Last value of the block. After this, ReadBody reads the optional blocks only if zhc
        // reaches their thresholds.
        zpf = BinaryHelpers.hnu(reader);
    }
    /// <summary>
    /// Writes the 186 values back with hnt in exactly ReadOffsets97's order. Values that
    /// TickCounters adjusted since the read are written as adjusted.
    /// </summary>
    private void WriteOffsets97(System.IO.BinaryWriter writer) {
        BinaryHelpers.hnt(writer, zic);
        BinaryHelpers.hnt(writer, zid);
        BinaryHelpers.hnt(writer, zie);
        BinaryHelpers.hnt(writer, zif);
        BinaryHelpers.hnt(writer, zig);
        BinaryHelpers.hnt(writer, zih);
        BinaryHelpers.hnt(writer, zii);
        BinaryHelpers.hnt(writer, zij);
        BinaryHelpers.hnt(writer, zik);
        BinaryHelpers.hnt(writer, zil);
        BinaryHelpers.hnt(writer, zim);
        BinaryHelpers.hnt(writer, zin);
        BinaryHelpers.hnt(writer, zio);
        BinaryHelpers.hnt(writer, zip);
        BinaryHelpers.hnt(writer, ziq);
        BinaryHelpers.hnt(writer, zir);
        BinaryHelpers.hnt(writer, zis);
        BinaryHelpers.hnt(writer, zit);
        BinaryHelpers.hnt(writer, ziu);
        BinaryHelpers.hnt(writer, ziv);
        BinaryHelpers.hnt(writer, ziw);
        BinaryHelpers.hnt(writer, zix);
        BinaryHelpers.hnt(writer, ziy);
        BinaryHelpers.hnt(writer, ziz);
        BinaryHelpers.hnt(writer, zja);
        BinaryHelpers.hnt(writer, zjb);
        BinaryHelpers.hnt(writer, zjc);
        BinaryHelpers.hnt(writer, zjd);
        BinaryHelpers.hnt(writer, zje);
        BinaryHelpers.hnt(writer, zjf);
        BinaryHelpers.hnt(writer, zjg);
        BinaryHelpers.hnt(writer, zjh);
        BinaryHelpers.hnt(writer, zji);
        BinaryHelpers.hnt(writer, zjj);
        BinaryHelpers.hnt(writer, zjk);
        BinaryHelpers.hnt(writer, zjl);
        BinaryHelpers.hnt(writer, zjm);
        BinaryHelpers.hnt(writer, zjn);
        BinaryHelpers.hnt(writer, zjo);
        BinaryHelpers.hnt(writer, zjp);
        BinaryHelpers.hnt(writer, zjq);
        BinaryHelpers.hnt(writer, zjr);
        BinaryHelpers.hnt(writer, zjs);
        BinaryHelpers.hnt(writer, zjt);
        BinaryHelpers.hnt(writer, zju);
        BinaryHelpers.hnt(writer, zjv);
        BinaryHelpers.hnt(writer, zjw);
        BinaryHelpers.hnt(writer, zjx);
        BinaryHelpers.hnt(writer, zjy);
        BinaryHelpers.hnt(writer, zjz);
        BinaryHelpers.hnt(writer, zka);
        BinaryHelpers.hnt(writer, zkb);
        BinaryHelpers.hnt(writer, zkc);
        BinaryHelpers.hnt(writer, zkd);
        BinaryHelpers.hnt(writer, zke);
        BinaryHelpers.hnt(writer, zkf);
        BinaryHelpers.hnt(writer, zkg);
        BinaryHelpers.hnt(writer, zkh);
        BinaryHelpers.hnt(writer, zki);
        BinaryHelpers.hnt(writer, zkj);
        BinaryHelpers.hnt(writer, zkk);
        BinaryHelpers.hnt(writer, zkl);
        BinaryHelpers.hnt(writer, zkm);
        BinaryHelpers.hnt(writer, zkn);
        BinaryHelpers.hnt(writer, zko);
        BinaryHelpers.hnt(writer, zkp);
        BinaryHelpers.hnt(writer, zkq);
        BinaryHelpers.hnt(writer, zkr);
        BinaryHelpers.hnt(writer, zks);
        BinaryHelpers.hnt(writer, zkt);
        BinaryHelpers.hnt(writer, zku);
        BinaryHelpers.hnt(writer, zkv);
        BinaryHelpers.hnt(writer, zkw);
        BinaryHelpers.hnt(writer, zkx);
        BinaryHelpers.hnt(writer, zky);
        BinaryHelpers.hnt(writer, zkz);
        BinaryHelpers.hnt(writer, zla);
        BinaryHelpers.hnt(writer, zlb);
        BinaryHelpers.hnt(writer, zlc);
        BinaryHelpers.hnt(writer, zld);
        BinaryHelpers.hnt(writer, zle);
        BinaryHelpers.hnt(writer, zlf);
        BinaryHelpers.hnt(writer, zlg);
        BinaryHelpers.hnt(writer, zlh);
        BinaryHelpers.hnt(writer, zli);
        BinaryHelpers.hnt(writer, zlj);
        BinaryHelpers.hnt(writer, zlk);
        BinaryHelpers.hnt(writer, zll);
        BinaryHelpers.hnt(writer, zlm);
        BinaryHelpers.hnt(writer, zln);
        BinaryHelpers.hnt(writer, zlo);
        BinaryHelpers.hnt(writer, zlp);
        BinaryHelpers.hnt(writer, zlq);
        BinaryHelpers.hnt(writer, zlr);
        BinaryHelpers.hnt(writer, zls);
        BinaryHelpers.hnt(writer, zlt);
        BinaryHelpers.hnt(writer, zlu);
        BinaryHelpers.hnt(writer, zlv);
        BinaryHelpers.hnt(writer, zlw);
        BinaryHelpers.hnt(writer, zlx);
        BinaryHelpers.hnt(writer, zly);
        BinaryHelpers.hnt(writer, zlz);
        BinaryHelpers.hnt(writer, zma);
        BinaryHelpers.hnt(writer, zmb);
        BinaryHelpers.hnt(writer, zmc);
        BinaryHelpers.hnt(writer, zmd);
        BinaryHelpers.hnt(writer, zme);
        BinaryHelpers.hnt(writer, zmf);
        BinaryHelpers.hnt(writer, zmg);
        BinaryHelpers.hnt(writer, zmh);
        BinaryHelpers.hnt(writer, zmi);
        BinaryHelpers.hnt(writer, zmj);
        BinaryHelpers.hnt(writer, zmk);
        BinaryHelpers.hnt(writer, zml);
        BinaryHelpers.hnt(writer, zmm);
        BinaryHelpers.hnt(writer, zmn);
        BinaryHelpers.hnt(writer, zmo);
        BinaryHelpers.hnt(writer, zmp);
        BinaryHelpers.hnt(writer, zmq);
        BinaryHelpers.hnt(writer, zmr);
        BinaryHelpers.hnt(writer, zms);
        BinaryHelpers.hnt(writer, zmt);
        BinaryHelpers.hnt(writer, zmu);
        BinaryHelpers.hnt(writer, zmv);
        BinaryHelpers.hnt(writer, zmw);
        BinaryHelpers.hnt(writer, zmx);
        BinaryHelpers.hnt(writer, zmy);
        BinaryHelpers.hnt(writer, zmz);
        BinaryHelpers.hnt(writer, zna);
        BinaryHelpers.hnt(writer, znb);
        BinaryHelpers.hnt(writer, znc);
        BinaryHelpers.hnt(writer, znd);
        BinaryHelpers.hnt(writer, zne);
        BinaryHelpers.hnt(writer, znf);
        BinaryHelpers.hnt(writer, zng);
        BinaryHelpers.hnt(writer, znh);
        BinaryHelpers.hnt(writer, zni);
        BinaryHelpers.hnt(writer, znj);
        BinaryHelpers.hnt(writer, znk);
        BinaryHelpers.hnt(writer, znl);
        BinaryHelpers.hnt(writer, znm);
        BinaryHelpers.hnt(writer, znn);
        BinaryHelpers.hnt(writer, zno);
        BinaryHelpers.hnt(writer, znp);
        BinaryHelpers.hnt(writer, znq);
        BinaryHelpers.hnt(writer, znr);
        BinaryHelpers.hnt(writer, zns);
        BinaryHelpers.hnt(writer, znt);
        BinaryHelpers.hnt(writer, znu);
        BinaryHelpers.hnt(writer, znv);
        BinaryHelpers.hnt(writer, znw);
        BinaryHelpers.hnt(writer, znx);
        BinaryHelpers.hnt(writer, zny);
        BinaryHelpers.hnt(writer, znz);
        BinaryHelpers.hnt(writer, zoa);
        BinaryHelpers.hnt(writer, zob);
        BinaryHelpers.hnt(writer, zoc);
        BinaryHelpers.hnt(writer, zod);
        BinaryHelpers.hnt(writer, zoe);
        BinaryHelpers.hnt(writer, zof);
        BinaryHelpers.hnt(writer, zog);
        BinaryHelpers.hnt(writer, zoh);
        BinaryHelpers.hnt(writer, zoi);
        BinaryHelpers.hnt(writer, zoj);
        BinaryHelpers.hnt(writer, zok);
        BinaryHelpers.hnt(writer, zol);
        BinaryHelpers.hnt(writer, zom);
        BinaryHelpers.hnt(writer, zon);
        BinaryHelpers.hnt(writer, zoo);
        BinaryHelpers.hnt(writer, zop);
        BinaryHelpers.hnt(writer, zoq);
        BinaryHelpers.hnt(writer, zor);
        BinaryHelpers.hnt(writer, zos);
        BinaryHelpers.hnt(writer, zot);
        BinaryHelpers.hnt(writer, zou);
        BinaryHelpers.hnt(writer, zov);
        BinaryHelpers.hnt(writer, zow);
        BinaryHelpers.hnt(writer, zox);
        BinaryHelpers.hnt(writer, zoy);
        BinaryHelpers.hnt(writer, zoz);
        BinaryHelpers.hnt(writer, zpa);
        BinaryHelpers.hnt(writer, zpb);
        BinaryHelpers.hnt(writer, zpc);
        BinaryHelpers.hnt(writer, zpd);
        BinaryHelpers.hnt(writer, zpe);
        // Final value of the always-present block. WriteBody continues with the optional blocks
        // only when zhc reaches their thresholds.
        BinaryHelpers.hnt(writer, zpf);
    }
    /// <summary>
    /// Optional block of 30 hnu values, zpg through zqj. ReadBody calls it only when zhc is at
    /// least 217; otherwise these fields keep whatever they held before the read.
    /// </summary>
    private void ReadOffsets2000(System.IO.BinaryReader reader) {
        zpg = BinaryHelpers.hnu(reader);
        zph = BinaryHelpers.hnu(reader);
        zpi = BinaryHelpers.hnu(reader);
        zpj = BinaryHelpers.hnu(reader);
        zpk = BinaryHelpers.hnu(reader);
        zpl = BinaryHelpers.hnu(reader);
        zpm = BinaryHelpers.hnu(reader);
        zpn = BinaryHelpers.hnu(reader);
        zpo = BinaryHelpers.hnu(reader);
        zpp = BinaryHelpers.hnu(reader);
        zpq = BinaryHelpers.hnu(reader);
        zpr = BinaryHelpers.hnu(reader);
        zps = BinaryHelpers.hnu(reader);
        zpt = BinaryHelpers.hnu(reader);
        zpu = BinaryHelpers.hnu(reader);
        zpv = BinaryHelpers.hnu(reader);
        zpw = BinaryHelpers.hnu(reader);
        zpx = BinaryHelpers.hnu(reader);
        zpy = BinaryHelpers.hnu(reader);
        zpz = BinaryHelpers.hnu(reader);
        zqa = BinaryHelpers.hnu(reader);
        zqb = BinaryHelpers.hnu(reader);
        zqc = BinaryHelpers.hnu(reader);
        zqd = BinaryHelpers.hnu(reader);
        zqe = BinaryHelpers.hnu(reader);
        zqf = BinaryHelpers.hnu(reader);
        zqg = BinaryHelpers.hnu(reader);
        zqh = BinaryHelpers.hnu(reader);
        zqi = BinaryHelpers.hnu(reader);
        zqj = BinaryHelpers.hnu(reader);
    }
    /// <summary>
    /// Writes the 30 values in ReadOffsets2000's order. WriteBody uses the same zhc threshold as
    /// ReadBody, so the block is written exactly when it would be read.
    /// </summary>
    private void WriteOffsets2000(System.IO.BinaryWriter writer) {
        BinaryHelpers.hnt(writer, zpg);
        BinaryHelpers.hnt(writer, zph);
        BinaryHelpers.hnt(writer, zpi);
        BinaryHelpers.hnt(writer, zpj);
        BinaryHelpers.hnt(writer, zpk);
        BinaryHelpers.hnt(writer, zpl);
        BinaryHelpers.hnt(writer, zpm);
        BinaryHelpers.hnt(writer, zpn);
        BinaryHelpers.hnt(writer, zpo);
        BinaryHelpers.hnt(writer, zpp);
        BinaryHelpers.hnt(writer, zpq);
        BinaryHelpers.hnt(writer, zpr);
        BinaryHelpers.hnt(writer, zps);
        BinaryHelpers.hnt(writer, zpt);
        BinaryHelpers.hnt(writer, zpu);
        BinaryHelpers.hnt(writer, zpv);
        BinaryHelpers.hnt(writer, zpw);
        BinaryHelpers.hnt(writer, zpx);
        BinaryHelpers.hnt(writer, zpy);
        BinaryHelpers.hnt(writer, zpz);
        BinaryHelpers.hnt(writer, zqa);
        BinaryHelpers.hnt(writer, zqb);
        BinaryHelpers.hnt(writer, zqc);
        BinaryHelpers.hnt(writer, zqd);
        BinaryHelpers.hnt(writer, zqe);
        BinaryHelpers.hnt(writer, zqf);
        BinaryHelpers.hnt(writer, zqg);
        BinaryHelpers.hnt(writer, zqh);
        BinaryHelpers.hnt(writer, zqi);
        BinaryHelpers.hnt(writer, zqj);
    }
    /// <summary>
    /// Optional block of 56 hnu values, zqk through zsn. ReadBody reads it when zhc is at least
    /// 257, which also satisfies the lower threshold, so this block always follows the 30-value
    /// one.
    /// </summary>
    private void ReadOffsets2002(System.IO.BinaryReader reader) {
        zqk = BinaryHelpers.hnu(reader);
        zql = BinaryHelpers.hnu(reader);
        zqm = BinaryHelpers.hnu(reader);
        zqn = BinaryHelpers.hnu(reader);
        zqo = BinaryHelpers.hnu(reader);
        zqp = BinaryHelpers.hnu(reader);
        zqq = BinaryHelpers.hnu(reader);
        zqr = BinaryHelpers.hnu(reader);
        zqs = BinaryHelpers.hnu(reader);
        zqt = BinaryHelpers.hnu(reader);
        zqu = BinaryHelpers.hnu(reader);
        zqv = BinaryHelpers.hnu(reader);
        zqw = BinaryHelpers.hnu(reader);
        zqx = BinaryHelpers.hnu(reader);
        zqy = BinaryHelpers.hnu(reader);
        zqz = BinaryHelpers.hnu(reader);
        zra = BinaryHelpers.hnu(reader);
        zrb = BinaryHelpers.hnu(reader);
        zrc = BinaryHelpers.hnu(reader);
        zrd = BinaryHelpers.hnu(reader);
        zre = BinaryHelpers.hnu(reader);
        zrf = BinaryHelpers.hnu(reader);
        zrg = BinaryHelpers.hnu(reader);
        zrh = BinaryHelpers.hnu(reader);
        zri = BinaryHelpers.hnu(reader);
        zrj = BinaryHelpers.hnu(reader);
        zrk = BinaryHelpers.hnu(reader);
        zrl = BinaryHelpers.hnu(reader);
        zrm = BinaryHelpers.hnu(reader);
        zrn = BinaryHelpers.hnu(reader);
        zro = BinaryHelpers.hnu(reader);
        zrp = BinaryHelpers.hnu(reader);
        zrq = BinaryHelpers.hnu(reader);
        zrr = BinaryHelpers.hnu(reader);
        zrs = BinaryHelpers.hnu(reader);
        zrt = BinaryHelpers.hnu(reader);
        zru = BinaryHelpers.hnu(reader);
        zrv = BinaryHelpers.hnu(reader);
        zrw = BinaryHelpers.hnu(reader);
        zrx = BinaryHelpers.hnu(reader);
        zry = BinaryHelpers.hnu(reader);
        zrz = BinaryHelpers.hnu(reader);
        zsa = BinaryHelpers.hnu(reader);
        zsb = BinaryHelpers.hnu(reader);
        zsc = BinaryHelpers.hnu(reader);
        zsd = BinaryHelpers.hnu(reader);
        zse = BinaryHelpers.hnu(reader);
        zsf = BinaryHelpers.hnu(reader);
        zsg = BinaryHelpers.hnu(reader);
        zsh = BinaryHelpers.hnu(reader);
        zsi = BinaryHelpers.hnu(reader);
        zsj = BinaryHelpers.hnu(reader);
        zsk = BinaryHelpers.hnu(reader);
        zsl = BinaryHelpers.hnu(reader);
        zsm = BinaryHelpers.hnu(reader);
        zsn = BinaryHelpers.hnu(reader);
    }
    /// <summary>
    /// Writes the 56 values in the same order they were read.
    /// </summary>
    private void WriteOffsets2002(System.IO.BinaryWriter writer) {
        BinaryHelpers.hnt(writer, zqk);
        BinaryHelpers.hnt(writer, zql);
        BinaryHelpers.hnt(writer, zqm);
        BinaryHelpers.hnt(writer, zqn);
        BinaryHelpers.hnt(writer, zqo);
        BinaryHelpers.hnt(writer, zqp);
        BinaryHelpers.hnt(writer, zqq);
        BinaryHelpers.hnt(writer, zqr);
        BinaryHelpers.hnt(writer, zqs);
        BinaryHelpers.hnt(writer, zqt);
        BinaryHelpers.hnt(writer, zqu);
        BinaryHelpers.hnt(writer, zqv);
        BinaryHelpers.hnt(writer, zqw);
        BinaryHelpers.hnt(writer, zqx);
        BinaryHelpers.hnt(writer, zqy);
        BinaryHelpers.hnt(writer, zqz);
        BinaryHelpers.hnt(writer, zra);
        BinaryHelpers.hnt(writer, zrb);
        BinaryHelpers.hnt(writer, zrc);
        BinaryHelpers.hnt(writer, zrd);
        BinaryHelpers.hnt(writer, zre);
        BinaryHelpers.hnt(writer, zrf);
        BinaryHelpers.hnt(writer, zrg);
        BinaryHelpers.hnt(writer, zrh);
        BinaryHelpers.hnt(writer, zri);
        BinaryHelpers.hnt(writer, zrj);
        BinaryHelpers.hnt(writer, zrk);
        BinaryHelpers.hnt(writer, zrl);
        BinaryHelpers.hnt(writer, zrm);
        BinaryHelpers.hnt(writer, zrn);
        BinaryHelpers.hnt(writer, zro);
        BinaryHelpers.hnt(writer, zrp);
        BinaryHelpers.hnt(writer, zrq);
        BinaryHelpers.hnt(writer, zrr);
        BinaryHelpers.hnt(writer, zrs);
        BinaryHelpers.hnt(writer, zrt);
        BinaryHelpers.hnt(writer, zru);
        BinaryHelpers.hnt(writer, zrv);
        BinaryHelpers.hnt(writer, zrw);
        BinaryHelpers.hnt(writer, zrx);
        BinaryHelpers.hnt(writer, zry);
        BinaryHelpers.hnt(writer, zrz);
        BinaryHelpers.hnt(writer, zsa);
        BinaryHelpers.hnt(writer, zsb);
        BinaryHelpers.hnt(writer, zsc);
        BinaryHelpers.hnt(writer, zsd);
        BinaryHelpers.hnt(writer, zse);
        BinaryHelpers.hnt(writer, zsf);
        BinaryHelpers.hnt(writer, zsg);
        BinaryHelpers.hnt(writer, zsh);
        BinaryHelpers.hnt(writer, zsi);
        BinaryHelpers.hnt(writer, zsj);
        BinaryHelpers.hnt(writer, zsk);
        BinaryHelpers.hnt(writer, zsl);
        BinaryHelpers.hnt(writer, zsm);
        BinaryHelpers.hnt(writer, zsn);
    }
    /// <summary>
    /// Optional block of 56 hnu values, zso through zur. ReadBody reads it only when zhc is at
    /// least 268, and it always comes after both earlier optional blocks.
    /// </summary>
    private void ReadOffsets2003(System.IO.BinaryReader reader) {
        zso = BinaryHelpers.hnu(reader);
        zsp = BinaryHelpers.hnu(reader);
        zsq = BinaryHelpers.hnu(reader);
        zsr = BinaryHelpers.hnu(reader);
        zss = BinaryHelpers.hnu(reader);
        zst = BinaryHelpers.hnu(reader);
        zsu = BinaryHelpers.hnu(reader);
        zsv = BinaryHelpers.hnu(reader);
        zsw = BinaryHelpers.hnu(reader);
        zsx = BinaryHelpers.hnu(reader);
        zsy = BinaryHelpers.hnu(reader);
        zsz = BinaryHelpers.hnu(reader);
        zta = BinaryHelpers.hnu(reader);
        ztb = BinaryHelpers.hnu(reader);
        ztc = BinaryHelpers.hnu(reader);
        ztd = BinaryHelpers.hnu(reader);
        zte = BinaryHelpers.hnu(reader);
        ztf = BinaryHelpers.hnu(reader);
        ztg = BinaryHelpers.hnu(reader);
        zth = BinaryHelpers.hnu(reader);
        zti = BinaryHelpers.hnu(reader);
        ztj = BinaryHelpers.hnu(reader);
        ztk = BinaryHelpers.hnu(reader);
        ztl = BinaryHelpers.hnu(reader);
        ztm = BinaryHelpers.hnu(reader);
        ztn = BinaryHelpers.hnu(reader);
        zto = BinaryHelpers.hnu(reader);
        ztp = BinaryHelpers.hnu(reader);
        ztq = BinaryHelpers.hnu(reader);
        ztr = BinaryHelpers.hnu(reader);
        zts = BinaryHelpers.hnu(reader);
        ztt = BinaryHelpers.hnu(reader);
        ztu = BinaryHelpers.hnu(reader);
        ztv = BinaryHelpers.hnu(reader);
        ztw = BinaryHelpers.hnu(reader);
        ztx = BinaryHelpers.hnu(reader);
        zty = BinaryHelpers.hnu(reader);
        ztz = BinaryHelpers.hnu(reader);
        zua = BinaryHelpers.hnu(reader);
        zub = BinaryHelpers.hnu(reader);
        zuc = BinaryHelpers.hnu(reader);
        zud = BinaryHelpers.hnu(reader);
        zue = BinaryHelpers.hnu(reader);
        zuf = BinaryHelpers.hnu(reader);
        zug = BinaryHelpers.hnu(reader);
        zuh = BinaryHelpers.hnu(reader);
        zui = BinaryHelpers.hnu(reader);
        zuj = BinaryHelpers.hnu(reader);
        zuk = BinaryHelpers.hnu(reader);
        zul = BinaryHelpers.hnu(reader);
        zum = BinaryHelpers.hnu(reader);
        zun = BinaryHelpers.hnu(reader);
        zuo = BinaryHelpers.hnu(reader);
        zup = BinaryHelpers.hnu(reader);
        zuq = BinaryHelpers.hnu(reader);
        zur = BinaryHelpers.hnu(reader);
    }
    /// <summary>
    /// Writes the 56 values in the same order ReadOffsets2003 reads them.
    /// </summary>
    private void WriteOffsets2003(System.IO.BinaryWriter writer) {
        BinaryHelpers.hnt(writer, zso);
        BinaryHelpers.hnt(writer, zsp);
        BinaryHelpers.hnt(writer, zsq);
        BinaryHelpers.hnt(writer, zsr);
        BinaryHelpers.hnt(writer, zss);
        BinaryHelpers.hnt(writer, zst);
        BinaryHelpers.hnt(writer, zsu);
        BinaryHelpers.hnt(writer, zsv);
        BinaryHelpers.hnt(writer, zsw);
        BinaryHelpers.hnt(writer, zsx);
        BinaryHelpers.hnt(writer, zsy);
        BinaryHelpers.hnt(writer, zsz);
        BinaryHelpers.hnt(writer, zta);
        BinaryHelpers.hnt(writer, ztb);
        BinaryHelpers.hnt(writer, ztc);
        BinaryHelpers.hnt(writer, ztd);
        BinaryHelpers.hnt(writer, zte);
        BinaryHelpers.hnt(writer, ztf);
        BinaryHelpers.hnt(writer, ztg);
        BinaryHelpers.hnt(writer, zth);
        BinaryHelpers.hnt(writer, zti);
        BinaryHelpers.hnt(writer, ztj);
        BinaryHelpers.hnt(writer, ztk);
        BinaryHelpers.hnt(writer, ztl);
        BinaryHelpers.hnt(writer, ztm);
        BinaryHelpers.hnt(writer, ztn);
        BinaryHelpers.hnt(writer, zto);
        BinaryHelpers.hnt(writer, ztp);
        BinaryHelpers.hnt(writer, ztq);
        BinaryHelpers.hnt(writer, ztr);
        BinaryHelpers.hnt(writer, zts);
        BinaryHelpers.hnt(writer, ztt);
        BinaryHelpers.hnt(writer, ztu);
        BinaryHelpers.hnt(writer, ztv);
        BinaryHelpers.hnt(writer, ztw);
        BinaryHelpers.hnt(writer, ztx);
        BinaryHelpers.hnt(writer, zty);
        BinaryHelpers.hnt(writer, ztz);
        BinaryHelpers.hnt(writer, zua);
        BinaryHelpers.hnt(writer, zub);
        BinaryHelpers.hnt(writer, zuc);
        BinaryHelpers.hnt(writer, zud);
        BinaryHelpers.hnt(writer, zue);
        BinaryHelpers.hnt(writer, zuf);
        BinaryHelpers.hnt(writer, zug);
        BinaryHelpers.hnt(writer, zuh);
        BinaryHelpers.hnt(writer, zui);
        BinaryHelpers.hnt(writer, zuj);
        BinaryHelpers.hnt(writer, zuk);
        BinaryHelpers.hnt(writer, zul);
        BinaryHelpers.hnt(writer, zum);
        BinaryHelpers.hnt(writer, zun);
        BinaryHelpers.hnt(writer, zuo);
        BinaryHelpers.hnt(writer, zup);
        BinaryHelpers.hnt(writer, zuq);
        BinaryHelpers.hnt(writer, zur);
    }
    /// <summary>
    /// The last optional block is kept as an opaque 152-byte run rather than split into fields. It
    /// is preserved on a round trip but cannot be adjusted by TickCounters.
    /// </summary>
    private void ReadOffsets2007(System.IO.BinaryReader reader) {
        zus = reader.ReadBytes(152);
    }
    /// <summary>
    /// Writes the stored run as is. A run that came back short from ReadBytes is written short as
    /// well.
    /// </summary>
    private void WriteOffsets2007(System.IO.BinaryWriter writer) {
        writer.Write(zus);
    }
    /// <summary>
    /// Parses the whole record in stream order: the header, then alternating hnv values and fixed
    /// blocks, then the always-present offset block, then up to four optional blocks chosen by zhc.
    /// The sequence must match WriteBody step for step, since neither method writes lengths or
    /// markers between parts.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader reader) {
        // Must come first, because it sets zhc, and the version checks below depend on it.
        ReadHeader(reader);
        // zhm, zhp and zib are read between the blocks and stored as values only. They do not
        // change how many bytes the following blocks consume.
        zhm = BinaryHelpers.hnv(reader);
        ReadWordBlock(reader);
        zhp = BinaryHelpers.hnv(reader);
        ReadLongBlock(reader);
        zib = BinaryHelpers.hnv(reader);
        ReadOffsets97(reader);
        // The four checks are independent ifs with ascending thresholds of 217, 257, 268 and 274.
        // Any zhc that passes one check therefore passes all earlier ones. For example, zhc = 260
        // reads the 2000 and 2002 blocks but not the 2003 or 2007 blocks, and zhc = 200 reads none
        // of them.
        if (zhc >= 217) {
            ReadOffsets2000(reader);
        }
        if (zhc >= 257) {
            ReadOffsets2002(reader);
        }
        if (zhc >= 268) {
            ReadOffsets2003(reader);
        }
        // Only zhc values of 274 or more reach the opaque 152-byte block. Values of 268 through
        // 273 stop after the 2003 block.
        if (zhc >= 274) {
            ReadOffsets2007(reader);
        }
    }
    /// <summary>
    /// Writes the record in exactly ReadBody's order and applies the same zhc thresholds. A record
    /// written back with an unchanged zhc therefore has the same parts it was read with. If zhc is
    /// raised after a read, the newly included blocks are written from whatever their fields
    /// currently hold.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter writer) {
        // The header goes first so that zhc is emitted before the blocks it governs. A reader
        // using ReadBody needs that value to decide what follows.
        WriteHeader(writer);
        BinaryHelpers.hnt(writer, zhm);
        WriteWordBlock(writer);
        BinaryHelpers.hnt(writer, zhp);
        WriteLongBlock(writer);
        BinaryHelpers.hnt(writer, zib);
        WriteOffsets97(writer);
        // These thresholds repeat ReadBody's. If one threshold is changed without the other, the
        // written record and the parsed record disagree on which blocks are present.
        if (zhc >= 217) {
            WriteOffsets2000(writer);
        }
        if (zhc >= 257) {
            WriteOffsets2002(writer);
        }
        if (zhc >= 268) {
            WriteOffsets2003(writer);
        }
        if (zhc >= 274) {
            WriteOffsets2007(writer);
        }
    }
    /// <summary>
    /// Shifts stored positions after a change in size at a given point. Every one of the 44 listed
    /// fields that is strictly greater than position has delta added; fields at or below position
    /// stay put. For example, with position = 1000 and delta = 50, a field of 1200 becomes 1250, a
    /// field of 1000 is unchanged, and a field of 900 is unchanged. A negative delta moves fields
    /// back the same way.
    /// </summary>
    public void TickCounters(long position, long delta) {
        // The comparison is strict, so a value exactly equal to position does not move. Each field
        // is tested and updated on its own and appears once, so the order of these blocks does not
        // affect the result.
        if (zjc > position) {
            zjc += delta;
        }
        if (zly > position) {
            zly += delta;
        }
        if (zjo > position) {
            zjo += delta;
        }
        if (zlu > position) {
            zlu += delta;
        }
        if (zjm > position) {
            zjm += delta;
        }
        if (zjk > position) {
            zjk += delta;
        }
        if (zmq > position) {
            zmq += delta;
        }
        if (zjq > position) {
            zjq += delta;
        }
        if (zji > position) {
            zji += delta;
        }
        if (zmm > position) {
            zmm += delta;
        }
        // All fields adjusted here come from the ReadOffsets97 block. Values read by the header,
        // the long block and the optional 2000, 2002, 2003 and 2007 blocks are not shifted by this
        // method.
        if (zoq > position) {
            zoq += delta;
        }
        if (zli > position) {
            zli += delta;
        }
        if (zlk > position) {
            zlk += delta;
        }
        if (zju > position) {
            zju += delta;
        }
        if (zjw > position) {
            zjw += delta;
        }
        if (zmi > position) {
            zmi += delta;
        }
        if (zlg > position) {
            zlg += delta;
        }
        if (zle > position) {
            zle += delta;
        }
        if (zky > position) {
            zky += delta;
        }
        if (zjs > position) {
            zjs += delta;
        }
        if (znk > position) {
            znk += delta;
        }
        if (zmw > position) {
            zmw += delta;
        }
        if (zmg > position) {
            zmg += delta;
        }
        if (znu > position) {
            znu += delta;
        }
        if (zoo > position) {
            zoo += delta;
        }
        if (zme > position) {
            zme += delta;
        }
        if (zmc > position) {
            zmc += delta;
        }
        if (znq > position) {
            znq += delta;
        }
        // zpc is the furthest field in the always-present block that this method touches. Fields
        // listed after it in ReadOffsets97, zpd through zpf, are not adjusted.
        if (zpc > position) {
            zpc += delta;
        }
        if (zjy > position) {
            zjy += delta;
        }
        if (znm > position) {
            znm += delta;
        }
        if (zms > position) {
            zms += delta;
        }
        if (zke > position) {
            zke += delta;
        }
        if (zki > position) {
            zki += delta;
        }
        if (zkg > position) {
            zkg += delta;
        }
        if (zkc > position) {
            zkc += delta;
        }
        if (zkk > position) {
            zkk += delta;
        }
        if (zkq > position) {
            zkq += delta;
        }
        if (zlm > position) {
            zlm += delta;
        }
        if (zma > position) {
            zma += delta;
        }
        if (zjg > position) {
            zjg += delta;
        }
        if (zkm > position) {
            zkm += delta;
        }
        if (zko > position) {
            zko += delta;
        }
        // Final field in the list. Adding a field to the shifting set means adding another
        // compare-and-add block like this one, and nothing here touches the remaining Offsets97
        // values.
        if (zka > position) {
            zka += delta;
        }
    }
    /// <summary>
    /// The constructor does no work of its own. Fields get their values from ReadBody or from
    /// direct assignment before WriteBody is called.
    /// </summary>
    public SaveRecord() {
    }
}
