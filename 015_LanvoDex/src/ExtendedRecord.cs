internal partial class ExtendedRecord : RecordBase {
    /// <summary>
    /// Exposes the bit with value 512 inside zcw as a bool. ReadHeader fills zcw and WriteHeader
    /// writes it back, so changing this property between ReadPayload and WritePayload changes the
    /// header that gets written.
    /// </summary>
    public bool IsExtended {
        get {
            // Masking keeps only that one bit, so the comparison is true exactly when the bit is
            // set. For zcw = 2565 the masked value is 512 and the getter returns true. For zcw =
            // 2053 it is 0 and the getter returns false.
            return (zcw & 512) == 512;
        }
        set {
            if (value) {
                // OR-ing sets the bit without touching the others: 2053 | 512 gives 2565. Setting
                // it when it is already set leaves zcw unchanged.
                zcw |= 512;
            }
            else {
                // 65023 is 65535 minus 512, so this AND clears the flag bit and keeps the rest of
                // the low 16 bits. For example, 2565 & 65023 gives 2053. Clearing a bit that is
                // already clear changes nothing.
                zcw &= 65023;
            }
        }
    }
    /// <summary>
    /// Reads the leading fields of the payload. Nothing in the stream marks where one field ends
    /// and the next begins, so the order and width of every read here must match WriteHeader
    /// exactly. Reading one field too many or too few shifts every later value that ReadPayload
    /// reads.
    /// </summary>
    private void ReadHeader(System.IO.BinaryReader reader) {
        zcr = BinaryHelper.hmg(reader);
        // ReadPayload and WritePayload compare zcs against 217, 257, 268 and 274 to decide which
        // trailing blocks exist. It therefore has to be read here, before any of those blocks is
        // reached.
        zcs = BinaryHelper.hmg(reader);
        zct = BinaryHelper.hmg(reader);
        zcu = BinaryHelper.hmg(reader);
        zcv = BinaryHelper.hmg(reader);
        // zcw holds the flag bits that IsExtended reads and changes.
        zcw = BinaryHelper.hmg(reader);
        zcx = BinaryHelper.hmg(reader);
        // BinaryReader reads this as four little-endian bytes, and the two ReadByte calls that
        // follow take one byte each. These widths are fixed regardless of how much hmg consumes.
        zcy = reader.ReadInt32();
        zcz = reader.ReadByte();
        zda = reader.ReadByte();
        // ReadBytes returns a shorter array instead of throwing when the stream ends early.
        // WriteHeader writes back whatever length came in, so the 12-byte width holds only when
        // the input had enough bytes.
        zdb = reader.ReadBytes(12);
    }
    /// <summary>
    /// Writes the same fields in the same order as ReadHeader. A record read and written straight
    /// away reproduces its header only while hme emits the form that hmg consumes. The same hme
    /// call also writes back the hmf-read fields used by the other Write methods.
    /// </summary>
    private void WriteHeader(System.IO.BinaryWriter writer) {
        BinaryHelper.hme(writer, zcr);
        BinaryHelper.hme(writer, zcs);
        BinaryHelper.hme(writer, zct);
        BinaryHelper.hme(writer, zcu);
        BinaryHelper.hme(writer, zcv);
        BinaryHelper.hme(writer, zcw);
        BinaryHelper.hme(writer, zcx);
        // BinaryWriter picks the Write overload from each field's declared type. zcy, zcz and zda
        // must therefore keep the types that match ReadInt32 and ReadByte. Changing one to another
        // numeric type would change how many bytes go out and shift everything after it.
        writer.Write(zcy);
        writer.Write(zcz);
        writer.Write(zda);
        // Write(byte[]) emits the array with no length prefix and throws on null. zdb must hold an
        // array before this runs, and the array's actual length, not the 12 used when reading,
        // decides how many bytes are written.
        writer.Write(zdb);
    }
    /// <summary>
    /// Reads a fixed 26-byte raw block followed by one hmg field. ReadPayload calls this between
    /// its standalone reads of zdc and zdf, and that position is part of the layout.
    /// </summary>
    private void ReadIdentification(System.IO.BinaryReader reader) {
        zdd = reader.ReadBytes(26);
        zde = BinaryHelper.hmg(reader);
    }
    /// <summary>
    /// Writes zdd back raw and unprefixed. If zdd is not 26 bytes long, every field written after
    /// it lands at a different offset than ReadIdentification expects.
    /// </summary>
    private void WriteIdentification(System.IO.BinaryWriter writer) {
        writer.Write(zdd);
        BinaryHelper.hme(writer, zde);
    }
    /// <summary>
    /// Reads one hmf field, an 8-byte raw block, eight 32-bit integers zdi through zdp, and a
    /// 44-byte raw block. Apart from the hmf field, that is 8 + 32 + 44 = 84 bytes.
    /// </summary>
    private void ReadCounters(System.IO.BinaryReader reader) {
        zdg = BinaryHelper.hmf(reader);
        zdh = reader.ReadBytes(8);
        // Each ReadInt32 fills its own field. Their order is the only thing tying each field to
        // its place in the stream, so swapping two lines here without swapping them in
        // WriteCounters exchanges their values on a round trip.
        zdi = reader.ReadInt32();
        zdj = reader.ReadInt32();
        zdk = reader.ReadInt32();
        zdl = reader.ReadInt32();
        zdm = reader.ReadInt32();
        zdn = reader.ReadInt32();
        zdo = reader.ReadInt32();
        zdp = reader.ReadInt32();
        // The 44-byte block is carried through as-is: WriteCounters writes the same array back
        // after the eight integers.
        zdq = reader.ReadBytes(44);
    }
    /// <summary>
    /// Writes the same fields in the same order as ReadCounters. zdi through zdp must stay 32-bit
    /// so that each Write call emits four bytes, matching the ReadInt32 on the other side.
    /// </summary>
    private void WriteCounters(System.IO.BinaryWriter writer) {
        BinaryHelper.hme(writer, zdg);
        writer.Write(zdh);
        writer.Write(zdi);
        writer.Write(zdj);
        writer.Write(zdk);
        writer.Write(zdl);
        writer.Write(zdm);
        writer.Write(zdn);
        writer.Write(zdo);
        writer.Write(zdp);
        writer.Write(zdq);
    }
    /// <summary>
    /// Reads the base table: 186 consecutive hmf fields, zds through zkv, present in every record
    /// whatever the value of zcs. AdvanceTimers adjusts 44 of these fields; the rest are only
    /// stored and written back.
    /// </summary>
    private void ReadOffsetTable(System.IO.BinaryReader reader) {
        // The field names here run in step with their position in the stream. A field inserted
        // into this list must be inserted at the same spot in WriteOffsetTable, or every later
        // field pairs with the wrong value on write.
        zds = BinaryHelper.hmf(reader);
        zdt = BinaryHelper.hmf(reader);
        zdu = BinaryHelper.hmf(reader);
        zdv = BinaryHelper.hmf(reader);
        zdw = BinaryHelper.hmf(reader);
        zdx = BinaryHelper.hmf(reader);
        zdy = BinaryHelper.hmf(reader);
        zdz = BinaryHelper.hmf(reader);
        zea = BinaryHelper.hmf(reader);
        zeb = BinaryHelper.hmf(reader);
        zec = BinaryHelper.hmf(reader);
        zed = BinaryHelper.hmf(reader);
        zee = BinaryHelper.hmf(reader);
        zef = BinaryHelper.hmf(reader);
        zeg = BinaryHelper.hmf(reader);
        zeh = BinaryHelper.hmf(reader);
        zei = BinaryHelper.hmf(reader);
        zej = BinaryHelper.hmf(reader);
        zek = BinaryHelper.hmf(reader);
        zel = BinaryHelper.hmf(reader);
        zem = BinaryHelper.hmf(reader);
        zen = BinaryHelper.hmf(reader);
        zeo = BinaryHelper.hmf(reader);
        zep = BinaryHelper.hmf(reader);
        zeq = BinaryHelper.hmf(reader);
        zer = BinaryHelper.hmf(reader);
        zes = BinaryHelper.hmf(reader);
        zet = BinaryHelper.hmf(reader);
        zeu = BinaryHelper.hmf(reader);
        zev = BinaryHelper.hmf(reader);
        zew = BinaryHelper.hmf(reader);
        zex = BinaryHelper.hmf(reader);
        zey = BinaryHelper.hmf(reader);
        zez = BinaryHelper.hmf(reader);
        zfa = BinaryHelper.hmf(reader);
        zfb = BinaryHelper.hmf(reader);
        zfc = BinaryHelper.hmf(reader);
        zfd = BinaryHelper.hmf(reader);
        zfe = BinaryHelper.hmf(reader);
        zff = BinaryHelper.hmf(reader);
        zfg = BinaryHelper.hmf(reader);
        zfh = BinaryHelper.hmf(reader);
        zfi = BinaryHelper.hmf(reader);
        zfj = BinaryHelper.hmf(reader);
        zfk = BinaryHelper.hmf(reader);
        zfl = BinaryHelper.hmf(reader);
        zfm = BinaryHelper.hmf(reader);
        zfn = BinaryHelper.hmf(reader);
        zfo = BinaryHelper.hmf(reader);
        zfp = BinaryHelper.hmf(reader);
        zfq = BinaryHelper.hmf(reader);
        zfr = BinaryHelper.hmf(reader);
        zfs = BinaryHelper.hmf(reader);
        zft = BinaryHelper.hmf(reader);
        zfu = BinaryHelper.hmf(reader);
        zfv = BinaryHelper.hmf(reader);
        zfw = BinaryHelper.hmf(reader);
        zfx = BinaryHelper.hmf(reader);
        zfy = BinaryHelper.hmf(reader);
        zfz = BinaryHelper.hmf(reader);
        zga = BinaryHelper.hmf(reader);
        zgb = BinaryHelper.hmf(reader);
        zgc = BinaryHelper.hmf(reader);
        zgd = BinaryHelper.hmf(reader);
        zge = BinaryHelper.hmf(reader);
        zgf = BinaryHelper.hmf(reader);
        zgg = BinaryHelper.hmf(reader);
        zgh = BinaryHelper.hmf(reader);
        zgi = BinaryHelper.hmf(reader);
        zgj = BinaryHelper.hmf(reader);
        zgk = BinaryHelper.hmf(reader);
        zgl = BinaryHelper.hmf(reader);
        zgm = BinaryHelper.hmf(reader);
        zgn = BinaryHelper.hmf(reader);
        zgo = BinaryHelper.hmf(reader);
        zgp = BinaryHelper.hmf(reader);
        zgq = BinaryHelper.hmf(reader);
        zgr = BinaryHelper.hmf(reader);
        zgs = BinaryHelper.hmf(reader);
        zgt = BinaryHelper.hmf(reader);
        zgu = BinaryHelper.hmf(reader);
        zgv = BinaryHelper.hmf(reader);
        zgw = BinaryHelper.hmf(reader);
        zgx = BinaryHelper.hmf(reader);
        zgy = BinaryHelper.hmf(reader);
        zgz = BinaryHelper.hmf(reader);
        zha = BinaryHelper.hmf(reader);
        zhb = BinaryHelper.hmf(reader);
        zhc = BinaryHelper.hmf(reader);
        zhd = BinaryHelper.hmf(reader);
        zhe = BinaryHelper.hmf(reader);
        zhf = BinaryHelper.hmf(reader);
        zhg = BinaryHelper.hmf(reader);
        zhh = BinaryHelper.hmf(reader);
        zhi = BinaryHelper.hmf(reader);
        zhj = BinaryHelper.hmf(reader);
        zhk = BinaryHelper.hmf(reader);
        zhl = BinaryHelper.hmf(reader);
        zhm = BinaryHelper.hmf(reader);
        zhn = BinaryHelper.hmf(reader);
        zho = BinaryHelper.hmf(reader);
        zhp = BinaryHelper.hmf(reader);
        zhq = BinaryHelper.hmf(reader);
        zhr = BinaryHelper.hmf(reader);
        zhs = BinaryHelper.hmf(reader);
        zht = BinaryHelper.hmf(reader);
        zhu = BinaryHelper.hmf(reader);
        zhv = BinaryHelper.hmf(reader);
        zhw = BinaryHelper.hmf(reader);
        zhx = BinaryHelper.hmf(reader);
        zhy = BinaryHelper.hmf(reader);
        zhz = BinaryHelper.hmf(reader);
        zia = BinaryHelper.hmf(reader);
        zib = BinaryHelper.hmf(reader);
        zic = BinaryHelper.hmf(reader);
        zid = BinaryHelper.hmf(reader);
        zie = BinaryHelper.hmf(reader);
        zif = BinaryHelper.hmf(reader);
        zig = BinaryHelper.hmf(reader);
        zih = BinaryHelper.hmf(reader);
        zii = BinaryHelper.hmf(reader);
        zij = BinaryHelper.hmf(reader);
        zik = BinaryHelper.hmf(reader);
        zil = BinaryHelper.hmf(reader);
        zim = BinaryHelper.hmf(reader);
        zin = BinaryHelper.hmf(reader);
        zio = BinaryHelper.hmf(reader);
        zip = BinaryHelper.hmf(reader);
        ziq = BinaryHelper.hmf(reader);
        zir = BinaryHelper.hmf(reader);
        zis = BinaryHelper.hmf(reader);
        zit = BinaryHelper.hmf(reader);
        ziu = BinaryHelper.hmf(reader);
        ziv = BinaryHelper.hmf(reader);
        ziw = BinaryHelper.hmf(reader);
        zix = BinaryHelper.hmf(reader);
        ziy = BinaryHelper.hmf(reader);
        ziz = BinaryHelper.hmf(reader);
        zja = BinaryHelper.hmf(reader);
        zjb = BinaryHelper.hmf(reader);
        zjc = BinaryHelper.hmf(reader);
        zjd = BinaryHelper.hmf(reader);
        zje = BinaryHelper.hmf(reader);
        zjf = BinaryHelper.hmf(reader);
        zjg = BinaryHelper.hmf(reader);
        zjh = BinaryHelper.hmf(reader);
        zji = BinaryHelper.hmf(reader);
        zjj = BinaryHelper.hmf(reader);
        zjk = BinaryHelper.hmf(reader);
        zjl = BinaryHelper.hmf(reader);
        zjm = BinaryHelper.hmf(reader);
        zjn = BinaryHelper.hmf(reader);
        zjo = BinaryHelper.hmf(reader);
        zjp = BinaryHelper.hmf(reader);
        zjq = BinaryHelper.hmf(reader);
        zjr = BinaryHelper.hmf(reader);
        zjs = BinaryHelper.hmf(reader);
        zjt = BinaryHelper.hmf(reader);
        zju = BinaryHelper.hmf(reader);
        zjv = BinaryHelper.hmf(reader);
        zjw = BinaryHelper.hmf(reader);
        zjx = BinaryHelper.hmf(reader);
        zjy = BinaryHelper.hmf(reader);
        zjz = BinaryHelper.hmf(reader);
        zka = BinaryHelper.hmf(reader);
        zkb = BinaryHelper.hmf(reader);
        zkc = BinaryHelper.hmf(reader);
        zkd = BinaryHelper.hmf(reader);
        zke = BinaryHelper.hmf(reader);
        zkf = BinaryHelper.hmf(reader);
        zkg = BinaryHelper.hmf(reader);
        zkh = BinaryHelper.hmf(reader);
        zki = BinaryHelper.hmf(reader);
        zkj = BinaryHelper.hmf(reader);
        zkk = BinaryHelper.hmf(reader);
        zkl = BinaryHelper.hmf(reader);
        zkm = BinaryHelper.hmf(reader);
        zkn = BinaryHelper.hmf(reader);
        zko = BinaryHelper.hmf(reader);
        zkp = BinaryHelper.hmf(reader);
        zkq = BinaryHelper.hmf(reader);
        zkr = BinaryHelper.hmf(reader);
        zks = BinaryHelper.hmf(reader);
        zkt = BinaryHelper.hmf(reader);
        zku = BinaryHelper.hmf(reader);
        zkv = BinaryHelper.hmf(reader);
    }
    /// <summary>
    /// Writes the same 186 fields in the same order as ReadOffsetTable. The two lists must stay in
    /// lockstep, entry by entry, for a read record to be written back byte for byte.
    /// </summary>
    private void WriteOffsetTable(System.IO.BinaryWriter writer) {
        BinaryHelper.hme(writer, zds);
        BinaryHelper.hme(writer, zdt);
        BinaryHelper.hme(writer, zdu);
        BinaryHelper.hme(writer, zdv);
        BinaryHelper.hme(writer, zdw);
        BinaryHelper.hme(writer, zdx);
        BinaryHelper.hme(writer, zdy);
        BinaryHelper.hme(writer, zdz);
        BinaryHelper.hme(writer, zea);
        BinaryHelper.hme(writer, zeb);
        BinaryHelper.hme(writer, zec);
        BinaryHelper.hme(writer, zed);
        BinaryHelper.hme(writer, zee);
        BinaryHelper.hme(writer, zef);
        BinaryHelper.hme(writer, zeg);
        BinaryHelper.hme(writer, zeh);
        BinaryHelper.hme(writer, zei);
        BinaryHelper.hme(writer, zej);
        BinaryHelper.hme(writer, zek);
        BinaryHelper.hme(writer, zel);
        BinaryHelper.hme(writer, zem);
        BinaryHelper.hme(writer, zen);
        BinaryHelper.hme(writer, zeo);
        BinaryHelper.hme(writer, zep);
        BinaryHelper.hme(writer, zeq);
        BinaryHelper.hme(writer, zer);
        BinaryHelper.hme(writer, zes);
        BinaryHelper.hme(writer, zet);
        BinaryHelper.hme(writer, zeu);
        BinaryHelper.hme(writer, zev);
        BinaryHelper.hme(writer, zew);
        BinaryHelper.hme(writer, zex);
        BinaryHelper.hme(writer, zey);
        BinaryHelper.hme(writer, zez);
        BinaryHelper.hme(writer, zfa);
        BinaryHelper.hme(writer, zfb);
        BinaryHelper.hme(writer, zfc);
        BinaryHelper.hme(writer, zfd);
        BinaryHelper.hme(writer, zfe);
        BinaryHelper.hme(writer, zff);
        BinaryHelper.hme(writer, zfg);
        BinaryHelper.hme(writer, zfh);
        BinaryHelper.hme(writer, zfi);
        BinaryHelper.hme(writer, zfj);
        BinaryHelper.hme(writer, zfk);
        BinaryHelper.hme(writer, zfl);
        BinaryHelper.hme(writer, zfm);
        BinaryHelper.hme(writer, zfn);
        BinaryHelper.hme(writer, zfo);
        BinaryHelper.hme(writer, zfp);
        BinaryHelper.hme(writer, zfq);
        BinaryHelper.hme(writer, zfr);
        BinaryHelper.hme(writer, zfs);
        BinaryHelper.hme(writer, zft);
        BinaryHelper.hme(writer, zfu);
        BinaryHelper.hme(writer, zfv);
        BinaryHelper.hme(writer, zfw);
        BinaryHelper.hme(writer, zfx);
        BinaryHelper.hme(writer, zfy);
        BinaryHelper.hme(writer, zfz);
        BinaryHelper.hme(writer, zga);
        BinaryHelper.hme(writer, zgb);
        BinaryHelper.hme(writer, zgc);
        BinaryHelper.hme(writer, zgd);
        BinaryHelper.hme(writer, zge);
        BinaryHelper.hme(writer, zgf);
        BinaryHelper.hme(writer, zgg);
        BinaryHelper.hme(writer, zgh);
        BinaryHelper.hme(writer, zgi);
        BinaryHelper.hme(writer, zgj);
        BinaryHelper.hme(writer, zgk);
        BinaryHelper.hme(writer, zgl);
        BinaryHelper.hme(writer, zgm);
        BinaryHelper.hme(writer, zgn);
        BinaryHelper.hme(writer, zgo);
        BinaryHelper.hme(writer, zgp);
        BinaryHelper.hme(writer, zgq);
        BinaryHelper.hme(writer, zgr);
        BinaryHelper.hme(writer, zgs);
        BinaryHelper.hme(writer, zgt);
        BinaryHelper.hme(writer, zgu);
        BinaryHelper.hme(writer, zgv);
        BinaryHelper.hme(writer, zgw);
        BinaryHelper.hme(writer, zgx);
        BinaryHelper.hme(writer, zgy);
        BinaryHelper.hme(writer, zgz);
        BinaryHelper.hme(writer, zha);
        BinaryHelper.hme(writer, zhb);
        BinaryHelper.hme(writer, zhc);
        BinaryHelper.hme(writer, zhd);
        BinaryHelper.hme(writer, zhe);
        BinaryHelper.hme(writer, zhf);
        BinaryHelper.hme(writer, zhg);
        BinaryHelper.hme(writer, zhh);
        BinaryHelper.hme(writer, zhi);
        BinaryHelper.hme(writer, zhj);
        BinaryHelper.hme(writer, zhk);
        BinaryHelper.hme(writer, zhl);
        BinaryHelper.hme(writer, zhm);
        BinaryHelper.hme(writer, zhn);
        BinaryHelper.hme(writer, zho);
        BinaryHelper.hme(writer, zhp);
        BinaryHelper.hme(writer, zhq);
        BinaryHelper.hme(writer, zhr);
        BinaryHelper.hme(writer, zhs);
        BinaryHelper.hme(writer, zht);
        BinaryHelper.hme(writer, zhu);
        BinaryHelper.hme(writer, zhv);
        BinaryHelper.hme(writer, zhw);
        BinaryHelper.hme(writer, zhx);
        BinaryHelper.hme(writer, zhy);
        BinaryHelper.hme(writer, zhz);
        BinaryHelper.hme(writer, zia);
        BinaryHelper.hme(writer, zib);
        BinaryHelper.hme(writer, zic);
        BinaryHelper.hme(writer, zid);
        BinaryHelper.hme(writer, zie);
        BinaryHelper.hme(writer, zif);
        BinaryHelper.hme(writer, zig);
        BinaryHelper.hme(writer, zih);
        BinaryHelper.hme(writer, zii);
        BinaryHelper.hme(writer, zij);
        BinaryHelper.hme(writer, zik);
        BinaryHelper.hme(writer, zil);
        BinaryHelper.hme(writer, zim);
        BinaryHelper.hme(writer, zin);
        BinaryHelper.hme(writer, zio);
        BinaryHelper.hme(writer, zip);
        BinaryHelper.hme(writer, ziq);
        BinaryHelper.hme(writer, zir);
        BinaryHelper.hme(writer, zis);
        BinaryHelper.hme(writer, zit);
        BinaryHelper.hme(writer, ziu);
        BinaryHelper.hme(writer, ziv);
        BinaryHelper.hme(writer, ziw);
        BinaryHelper.hme(writer, zix);
        BinaryHelper.hme(writer, ziy);
        BinaryHelper.hme(writer, ziz);
        BinaryHelper.hme(writer, zja);
        BinaryHelper.hme(writer, zjb);
        BinaryHelper.hme(writer, zjc);
        BinaryHelper.hme(writer, zjd);
        BinaryHelper.hme(writer, zje);
        BinaryHelper.hme(writer, zjf);
        BinaryHelper.hme(writer, zjg);
        BinaryHelper.hme(writer, zjh);
        BinaryHelper.hme(writer, zji);
        BinaryHelper.hme(writer, zjj);
        BinaryHelper.hme(writer, zjk);
        BinaryHelper.hme(writer, zjl);
        BinaryHelper.hme(writer, zjm);
        BinaryHelper.hme(writer, zjn);
        BinaryHelper.hme(writer, zjo);
        BinaryHelper.hme(writer, zjp);
        BinaryHelper.hme(writer, zjq);
        BinaryHelper.hme(writer, zjr);
        BinaryHelper.hme(writer, zjs);
        BinaryHelper.hme(writer, zjt);
        BinaryHelper.hme(writer, zju);
        BinaryHelper.hme(writer, zjv);
        BinaryHelper.hme(writer, zjw);
        BinaryHelper.hme(writer, zjx);
        BinaryHelper.hme(writer, zjy);
        BinaryHelper.hme(writer, zjz);
        BinaryHelper.hme(writer, zka);
        BinaryHelper.hme(writer, zkb);
        BinaryHelper.hme(writer, zkc);
        BinaryHelper.hme(writer, zkd);
        BinaryHelper.hme(writer, zke);
        BinaryHelper.hme(writer, zkf);
        BinaryHelper.hme(writer, zkg);
        BinaryHelper.hme(writer, zkh);
        BinaryHelper.hme(writer, zki);
        BinaryHelper.hme(writer, zkj);
        BinaryHelper.hme(writer, zkk);
        BinaryHelper.hme(writer, zkl);
        BinaryHelper.hme(writer, zkm);
        BinaryHelper.hme(writer, zkn);
        BinaryHelper.hme(writer, zko);
        BinaryHelper.hme(writer, zkp);
        BinaryHelper.hme(writer, zkq);
        BinaryHelper.hme(writer, zkr);
        BinaryHelper.hme(writer, zks);
        BinaryHelper.hme(writer, zkt);
        BinaryHelper.hme(writer, zku);
        BinaryHelper.hme(writer, zkv);
    }
    /// <summary>
    /// Block present only when zcs is at least 217: 30 hmf fields, zkw through zlz, placed right
    /// after the base table. With this block a record holds 186 + 30 = 216 table fields.
    /// AdvanceTimers does not adjust any of them.
    /// </summary>
    private void ReadOffsetsV217(System.IO.BinaryReader reader) {
        zkw = BinaryHelper.hmf(reader);
        zkx = BinaryHelper.hmf(reader);
        zky = BinaryHelper.hmf(reader);
        zkz = BinaryHelper.hmf(reader);
        zla = BinaryHelper.hmf(reader);
        zlb = BinaryHelper.hmf(reader);
        zlc = BinaryHelper.hmf(reader);
        zld = BinaryHelper.hmf(reader);
        zle = BinaryHelper.hmf(reader);
        zlf = BinaryHelper.hmf(reader);
        zlg = BinaryHelper.hmf(reader);
        zlh = BinaryHelper.hmf(reader);
        zli = BinaryHelper.hmf(reader);
        zlj = BinaryHelper.hmf(reader);
        zlk = BinaryHelper.hmf(reader);
        zll = BinaryHelper.hmf(reader);
        zlm = BinaryHelper.hmf(reader);
        zln = BinaryHelper.hmf(reader);
        zlo = BinaryHelper.hmf(reader);
        zlp = BinaryHelper.hmf(reader);
        zlq = BinaryHelper.hmf(reader);
        zlr = BinaryHelper.hmf(reader);
        zls = BinaryHelper.hmf(reader);
        zlt = BinaryHelper.hmf(reader);
        zlu = BinaryHelper.hmf(reader);
        zlv = BinaryHelper.hmf(reader);
        zlw = BinaryHelper.hmf(reader);
        zlx = BinaryHelper.hmf(reader);
        zly = BinaryHelper.hmf(reader);
        zlz = BinaryHelper.hmf(reader);
    }
    /// <summary>
    /// Writes the same 30 fields as ReadOffsetsV217. WritePayload calls this only under the same
    /// zcs &gt;= 217 test.
    /// </summary>
    private void WriteOffsetsV217(System.IO.BinaryWriter writer) {
        BinaryHelper.hme(writer, zkw);
        BinaryHelper.hme(writer, zkx);
        BinaryHelper.hme(writer, zky);
        BinaryHelper.hme(writer, zkz);
        BinaryHelper.hme(writer, zla);
        BinaryHelper.hme(writer, zlb);
        BinaryHelper.hme(writer, zlc);
        BinaryHelper.hme(writer, zld);
        BinaryHelper.hme(writer, zle);
        BinaryHelper.hme(writer, zlf);
        BinaryHelper.hme(writer, zlg);
        BinaryHelper.hme(writer, zlh);
        BinaryHelper.hme(writer, zli);
        BinaryHelper.hme(writer, zlj);
        BinaryHelper.hme(writer, zlk);
        BinaryHelper.hme(writer, zll);
        BinaryHelper.hme(writer, zlm);
        BinaryHelper.hme(writer, zln);
        BinaryHelper.hme(writer, zlo);
        BinaryHelper.hme(writer, zlp);
        BinaryHelper.hme(writer, zlq);
        BinaryHelper.hme(writer, zlr);
        BinaryHelper.hme(writer, zls);
        BinaryHelper.hme(writer, zlt);
        BinaryHelper.hme(writer, zlu);
        BinaryHelper.hme(writer, zlv);
        BinaryHelper.hme(writer, zlw);
        BinaryHelper.hme(writer, zlx);
        BinaryHelper.hme(writer, zly);
        BinaryHelper.hme(writer, zlz);
    }
    /// <summary>
    /// Block present when zcs is at least 257: 56 hmf fields, zma through zod. The tests in
    /// ReadPayload are cumulative, so any record that reaches this block has already read the V217
    /// block, for 216 + 56 = 272 table fields in total.
    /// </summary>
    private void ReadOffsetsV257(System.IO.BinaryReader reader) {
        zma = BinaryHelper.hmf(reader);
        zmb = BinaryHelper.hmf(reader);
        zmc = BinaryHelper.hmf(reader);
        zmd = BinaryHelper.hmf(reader);
        zme = BinaryHelper.hmf(reader);
        zmf = BinaryHelper.hmf(reader);
        zmg = BinaryHelper.hmf(reader);
        zmh = BinaryHelper.hmf(reader);
        zmi = BinaryHelper.hmf(reader);
        zmj = BinaryHelper.hmf(reader);
        zmk = BinaryHelper.hmf(reader);
        zml = BinaryHelper.hmf(reader);
        zmm = BinaryHelper.hmf(reader);
        zmn = BinaryHelper.hmf(reader);
        zmo = BinaryHelper.hmf(reader);
        zmp = BinaryHelper.hmf(reader);
        zmq = BinaryHelper.hmf(reader);
        zmr = BinaryHelper.hmf(reader);
        zms = BinaryHelper.hmf(reader);
        zmt = BinaryHelper.hmf(reader);
        zmu = BinaryHelper.hmf(reader);
        zmv = BinaryHelper.hmf(reader);
        zmw = BinaryHelper.hmf(reader);
        zmx = BinaryHelper.hmf(reader);
        zmy = BinaryHelper.hmf(reader);
        zmz = BinaryHelper.hmf(reader);
        zna = BinaryHelper.hmf(reader);
        znb = BinaryHelper.hmf(reader);
        znc = BinaryHelper.hmf(reader);
        znd = BinaryHelper.hmf(reader);
        zne = BinaryHelper.hmf(reader);
        znf = BinaryHelper.hmf(reader);
        zng = BinaryHelper.hmf(reader);
        znh = BinaryHelper.hmf(reader);
        zni = BinaryHelper.hmf(reader);
        znj = BinaryHelper.hmf(reader);
        znk = BinaryHelper.hmf(reader);
        znl = BinaryHelper.hmf(reader);
        znm = BinaryHelper.hmf(reader);
        znn = BinaryHelper.hmf(reader);
        zno = BinaryHelper.hmf(reader);
        znp = BinaryHelper.hmf(reader);
        znq = BinaryHelper.hmf(reader);
        znr = BinaryHelper.hmf(reader);
        zns = BinaryHelper.hmf(reader);
        znt = BinaryHelper.hmf(reader);
        znu = BinaryHelper.hmf(reader);
        znv = BinaryHelper.hmf(reader);
        znw = BinaryHelper.hmf(reader);
        znx = BinaryHelper.hmf(reader);
        zny = BinaryHelper.hmf(reader);
        znz = BinaryHelper.hmf(reader);
        zoa = BinaryHelper.hmf(reader);
        zob = BinaryHelper.hmf(reader);
        zoc = BinaryHelper.hmf(reader);
        zod = BinaryHelper.hmf(reader);
    }
    /// <summary>
    /// Writes the same 56 fields as ReadOffsetsV257, in the same order, under the zcs &gt;= 257
    /// test.
    /// </summary>
    private void WriteOffsetsV257(System.IO.BinaryWriter writer) {
        BinaryHelper.hme(writer, zma);
        BinaryHelper.hme(writer, zmb);
        BinaryHelper.hme(writer, zmc);
        BinaryHelper.hme(writer, zmd);
        BinaryHelper.hme(writer, zme);
        BinaryHelper.hme(writer, zmf);
        BinaryHelper.hme(writer, zmg);
        BinaryHelper.hme(writer, zmh);
        BinaryHelper.hme(writer, zmi);
        BinaryHelper.hme(writer, zmj);
        BinaryHelper.hme(writer, zmk);
        BinaryHelper.hme(writer, zml);
        BinaryHelper.hme(writer, zmm);
        BinaryHelper.hme(writer, zmn);
        BinaryHelper.hme(writer, zmo);
        BinaryHelper.hme(writer, zmp);
        BinaryHelper.hme(writer, zmq);
        BinaryHelper.hme(writer, zmr);
        BinaryHelper.hme(writer, zms);
        BinaryHelper.hme(writer, zmt);
        BinaryHelper.hme(writer, zmu);
        BinaryHelper.hme(writer, zmv);
        BinaryHelper.hme(writer, zmw);
        BinaryHelper.hme(writer, zmx);
        BinaryHelper.hme(writer, zmy);
        BinaryHelper.hme(writer, zmz);
        BinaryHelper.hme(writer, zna);
        BinaryHelper.hme(writer, znb);
        BinaryHelper.hme(writer, znc);
        BinaryHelper.hme(writer, znd);
        BinaryHelper.hme(writer, zne);
        BinaryHelper.hme(writer, znf);
        BinaryHelper.hme(writer, zng);
        BinaryHelper.hme(writer, znh);
        BinaryHelper.hme(writer, zni);
        BinaryHelper.hme(writer, znj);
        BinaryHelper.hme(writer, znk);
        BinaryHelper.hme(writer, znl);
        BinaryHelper.hme(writer, znm);
        BinaryHelper.hme(writer, znn);
        BinaryHelper.hme(writer, zno);
        BinaryHelper.hme(writer, znp);
        BinaryHelper.hme(writer, znq);
        BinaryHelper.hme(writer, znr);
        BinaryHelper.hme(writer, zns);
        BinaryHelper.hme(writer, znt);
        BinaryHelper.hme(writer, znu);
        BinaryHelper.hme(writer, znv);
        BinaryHelper.hme(writer, znw);
        BinaryHelper.hme(writer, znx);
        BinaryHelper.hme(writer, zny);
        BinaryHelper.hme(writer, znz);
        BinaryHelper.hme(writer, zoa);
        BinaryHelper.hme(writer, zob);
        BinaryHelper.hme(writer, zoc);
        BinaryHelper.hme(writer, zod);
    }
    /// <summary>
    /// Block present when zcs is at least 268: another 56 hmf fields, zoe through zqh. That brings
    /// the total to 272 + 56 = 328 table fields.
    /// </summary>
    private void ReadOffsetsV268(System.IO.BinaryReader reader) {
        zoe = BinaryHelper.hmf(reader);
        zof = BinaryHelper.hmf(reader);
        zog = BinaryHelper.hmf(reader);
        zoh = BinaryHelper.hmf(reader);
        zoi = BinaryHelper.hmf(reader);
        zoj = BinaryHelper.hmf(reader);
        zok = BinaryHelper.hmf(reader);
        zol = BinaryHelper.hmf(reader);
        zom = BinaryHelper.hmf(reader);
        zon = BinaryHelper.hmf(reader);
        zoo = BinaryHelper.hmf(reader);
        zop = BinaryHelper.hmf(reader);
        zoq = BinaryHelper.hmf(reader);
        zor = BinaryHelper.hmf(reader);
        zos = BinaryHelper.hmf(reader);
        zot = BinaryHelper.hmf(reader);
        zou = BinaryHelper.hmf(reader);
        zov = BinaryHelper.hmf(reader);
        zow = BinaryHelper.hmf(reader);
        zox = BinaryHelper.hmf(reader);
        zoy = BinaryHelper.hmf(reader);
        zoz = BinaryHelper.hmf(reader);
        zpa = BinaryHelper.hmf(reader);
        zpb = BinaryHelper.hmf(reader);
        zpc = BinaryHelper.hmf(reader);
        zpd = BinaryHelper.hmf(reader);
        zpe = BinaryHelper.hmf(reader);
        zpf = BinaryHelper.hmf(reader);
        zpg = BinaryHelper.hmf(reader);
        zph = BinaryHelper.hmf(reader);
        zpi = BinaryHelper.hmf(reader);
        zpj = BinaryHelper.hmf(reader);
        zpk = BinaryHelper.hmf(reader);
        zpl = BinaryHelper.hmf(reader);
        zpm = BinaryHelper.hmf(reader);
        zpn = BinaryHelper.hmf(reader);
        zpo = BinaryHelper.hmf(reader);
        zpp = BinaryHelper.hmf(reader);
        zpq = BinaryHelper.hmf(reader);
        zpr = BinaryHelper.hmf(reader);
        zps = BinaryHelper.hmf(reader);
        zpt = BinaryHelper.hmf(reader);
        zpu = BinaryHelper.hmf(reader);
        zpv = BinaryHelper.hmf(reader);
        zpw = BinaryHelper.hmf(reader);
        zpx = BinaryHelper.hmf(reader);
        zpy = BinaryHelper.hmf(reader);
        zpz = BinaryHelper.hmf(reader);
        zqa = BinaryHelper.hmf(reader);
        zqb = BinaryHelper.hmf(reader);
        zqc = BinaryHelper.hmf(reader);
        zqd = BinaryHelper.hmf(reader);
        zqe = BinaryHelper.hmf(reader);
        zqf = BinaryHelper.hmf(reader);
        zqg = BinaryHelper.hmf(reader);
        zqh = BinaryHelper.hmf(reader);
    }
    /// <summary>
    /// Writes the same 56 fields as ReadOffsetsV268, in the same order, under the zcs &gt;= 268
    /// test.
    /// </summary>
    private void WriteOffsetsV268(System.IO.BinaryWriter writer) {
        BinaryHelper.hme(writer, zoe);
        BinaryHelper.hme(writer, zof);
        BinaryHelper.hme(writer, zog);
        BinaryHelper.hme(writer, zoh);
        BinaryHelper.hme(writer, zoi);
        BinaryHelper.hme(writer, zoj);
        BinaryHelper.hme(writer, zok);
        BinaryHelper.hme(writer, zol);
        BinaryHelper.hme(writer, zom);
        BinaryHelper.hme(writer, zon);
        BinaryHelper.hme(writer, zoo);
        BinaryHelper.hme(writer, zop);
        BinaryHelper.hme(writer, zoq);
        BinaryHelper.hme(writer, zor);
        BinaryHelper.hme(writer, zos);
        BinaryHelper.hme(writer, zot);
        BinaryHelper.hme(writer, zou);
        BinaryHelper.hme(writer, zov);
        BinaryHelper.hme(writer, zow);
        BinaryHelper.hme(writer, zox);
        BinaryHelper.hme(writer, zoy);
        BinaryHelper.hme(writer, zoz);
        BinaryHelper.hme(writer, zpa);
        BinaryHelper.hme(writer, zpb);
        BinaryHelper.hme(writer, zpc);
        BinaryHelper.hme(writer, zpd);
        BinaryHelper.hme(writer, zpe);
        BinaryHelper.hme(writer, zpf);
        BinaryHelper.hme(writer, zpg);
        BinaryHelper.hme(writer, zph);
        BinaryHelper.hme(writer, zpi);
        BinaryHelper.hme(writer, zpj);
        BinaryHelper.hme(writer, zpk);
        BinaryHelper.hme(writer, zpl);
        BinaryHelper.hme(writer, zpm);
        BinaryHelper.hme(writer, zpn);
        BinaryHelper.hme(writer, zpo);
        BinaryHelper.hme(writer, zpp);
        BinaryHelper.hme(writer, zpq);
        BinaryHelper.hme(writer, zpr);
        BinaryHelper.hme(writer, zps);
        BinaryHelper.hme(writer, zpt);
        BinaryHelper.hme(writer, zpu);
        BinaryHelper.hme(writer, zpv);
        BinaryHelper.hme(writer, zpw);
        BinaryHelper.hme(writer, zpx);
        BinaryHelper.hme(writer, zpy);
        BinaryHelper.hme(writer, zpz);
        BinaryHelper.hme(writer, zqa);
        BinaryHelper.hme(writer, zqb);
        BinaryHelper.hme(writer, zqc);
        BinaryHelper.hme(writer, zqd);
        BinaryHelper.hme(writer, zqe);
        BinaryHelper.hme(writer, zqf);
        BinaryHelper.hme(writer, zqg);
        BinaryHelper.hme(writer, zqh);
    }
    /// <summary>
    /// Present when zcs is at least 274: 152 raw bytes stored unchanged in zqi. Like the other
    /// ReadBytes calls, this returns a shorter array if the stream runs out.
    /// </summary>
    private void ReadReservedV274(System.IO.BinaryReader reader) {
        zqi = reader.ReadBytes(152);
    }
    /// <summary>
    /// Writes zqi back with no length prefix. zqi must be non-null whenever zcs is 274 or more at
    /// write time. That includes records whose zcs was raised after reading, which never ran
    /// ReadReservedV274.
    /// </summary>
    private void WriteReservedV274(System.IO.BinaryWriter writer) {
        writer.Write(zqi);
    }
    /// <summary>
    /// Parses the whole payload in a fixed order: header, zdc, identification, zdf, counters, zdr,
    /// base table, then the optional blocks. The standalone hmg reads between the groups are part
    /// of the layout, and WritePayload repeats them at exactly the same points.
    /// </summary>
    protected override void ReadPayload(System.IO.BinaryReader reader) {
        ReadHeader(reader);
        // zdc sits between the header and the identification block, outside both helpers. Moving
        // this read into either helper would need the matching move on the write side as well.
        zdc = BinaryHelper.hmg(reader);
        ReadIdentification(reader);
        zdf = BinaryHelper.hmg(reader);
        ReadCounters(reader);
        zdr = BinaryHelper.hmg(reader);
        // The base table is read unconditionally, so even the lowest zcs values carry all 186
        // fields.
        ReadOffsetTable(reader);
        // The version tests are separate ifs, not else-ifs, so each block applies at its threshold
        // and every higher value. zcs = 216 reads none of them, 217 to 256 reads V217, 257 to 267
        // adds V257, 268 to 273 adds V268, and 274 or more adds the 152-byte block. The blocks sit
        // in the stream in this order, so the tests must stay in this order too.
        if (zcs >= 217) {
            ReadOffsetsV217(reader);
        }
        if (zcs >= 257) {
            ReadOffsetsV257(reader);
        }
        if (zcs >= 268) {
            ReadOffsetsV268(reader);
        }
        // The 152-byte block is the last thing read here. Any bytes after it are left in the
        // reader for the caller.
        if (zcs >= 274) {
            ReadReservedV274(reader);
        }
    }
    /// <summary>
    /// Writes in exactly the order ReadPayload parses. The version tests use the current zcs, not
    /// the value that was read, so changing zcs first changes the output. Lowering it below 217
    /// drops all the optional blocks. Raising it to 274 writes V217, V257, V268 and zqi, whose
    /// fields then need meaningful values and a non-null zqi.
    /// </summary>
    protected override void WritePayload(System.IO.BinaryWriter writer) {
        WriteHeader(writer);
        BinaryHelper.hme(writer, zdc);
        WriteIdentification(writer);
        BinaryHelper.hme(writer, zdf);
        WriteCounters(writer);
        BinaryHelper.hme(writer, zdr);
        WriteOffsetTable(writer);
        // These cumulative tests must match ReadPayload's thresholds, so that a record written
        // with a given zcs reads back correctly with that same zcs.
        if (zcs >= 217) {
            WriteOffsetsV217(writer);
        }
        if (zcs >= 257) {
            WriteOffsetsV257(writer);
        }
        if (zcs >= 268) {
            WriteOffsetsV268(writer);
        }
        if (zcs >= 274) {
            WriteReservedV274(writer);
        }
    }
    /// <summary>
    /// Adds delta to 44 of the base-table fields whose current value is greater than position, and
    /// leaves fields at or below position alone. The counters, the header and the V217, V257 and
    /// V268 blocks are not touched. Each test reads and changes only its own field, so the order of
    /// the tests does not affect the result.
    /// </summary>
    public void AdvanceTimers(long position, long delta) {
        // The comparison is strict. With position = 1000 and delta = 16, zes = 1001 becomes 1017,
        // while zes = 1000 and zes = 0 stay as they are. A negative delta moves qualifying values
        // down in the same way.
        if (zes > position) {
            zes += delta;
        }
        if (zey > position) {
            zey += delta;
        }
        if (zge > position) {
            zge += delta;
        }
        if (zic > position) {
            zic += delta;
        }
        if (zig > position) {
            zig += delta;
        }
        if (zii > position) {
            zii += delta;
        }
        if (zim > position) {
            zim += delta;
        }
        if (zja > position) {
            zja += delta;
        }
        if (zjc > position) {
            zjc += delta;
        }
        if (zjg > position) {
            zjg += delta;
        }
        if (zjk > position) {
            zjk += delta;
        }
        if (zke > position) {
            zke += delta;
        }
        if (zkg > position) {
            zkg += delta;
        }
        if (zks > position) {
            zks += delta;
        }
        // The tests do not follow stream order: zew through zgc come after the first run. Only
        // these branches decide which fields are shifted, so a field that should move with the
        // others needs its own test here.
        if (zew > position) {
            zew += delta;
        }
        if (zfa > position) {
            zfa += delta;
        }
        if (zfc > position) {
            zfc += delta;
        }
        if (zfe > position) {
            zfe += delta;
        }
        if (zfg > position) {
            zfg += delta;
        }
        if (zfi > position) {
            zfi += delta;
        }
        if (zfk > position) {
            zfk += delta;
        }
        if (zfm > position) {
            zfm += delta;
        }
        if (zfo > position) {
            zfo += delta;
        }
        if (zfq > position) {
            zfq += delta;
        }
        if (zfs > position) {
            zfs += delta;
        }
        if (zfu > position) {
            zfu += delta;
        }
        if (zfw > position) {
            zfw += delta;
        }
        if (zfy > position) {
            zfy += delta;
        }
        if (zga > position) {
            zga += delta;
        }
        if (zgc > position) {
            zgc += delta;
        }
        // Each test looks at the value before this call changes it, so one call shifts a field at
        // most once. Repeated calls compound: with position 1000 and delta 16, a field at 1001
        // goes to 1017 and then to 1033. With delta -10, a field at 1005 drops to 995 and is left
        // alone on the second call.
        if (zgg > position) {
            zgg += delta;
        }
        if (zgo > position) {
            zgo += delta;
        }
        if (zgu > position) {
            zgu += delta;
        }
        if (zgw > position) {
            zgw += delta;
        }
        if (zgy > position) {
            zgy += delta;
        }
        if (zha > position) {
            zha += delta;
        }
        if (zhc > position) {
            zhc += delta;
        }
        if (zhk > position) {
            zhk += delta;
        }
        if (zho > position) {
            zho += delta;
        }
        if (zhq > position) {
            zhq += delta;
        }
        if (zhs > position) {
            zhs += delta;
        }
        if (zhu > position) {
            zhu += delta;
        }
        if (zhw > position) {
            zhw += delta;
        }
        // This is the last of the 44 tests. The method returns nothing and writes nothing, so the
        // shifted values reach the stream only when WritePayload runs afterwards.
        if (zhy > position) {
            zhy += delta;
        }
    }
}
