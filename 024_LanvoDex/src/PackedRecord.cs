internal partial class PackedRecord : RecordBase {
    /// <summary>
    /// A view over bit 0x200 of acau, the sixth value ReadHeader reads. The flag has no storage of
    /// its own, so after ReadHeader it reports what the stream held, and setting it changes what
    /// WriteHeader emits.
    /// </summary>
    public bool UsesSecondTableStream {
        get {
            // Masks out every bit except 0x200 before comparing, so other flags in acau never
            // affect the result: 0x0201 gives true and 0x0001 gives false.
            return (acau & 0x200) == 0x200;
        }
        // Changes only bit 0x200 and keeps the rest of acau, so callers can flip this flag without
        // disturbing other flags stored in the same value.
        set {
            if (value) {
                // The OR sets the bit, so 0x0001 becomes 0x0201. A value that already holds the
                // bit stays unchanged, so setting true twice is harmless.
                acau |= 0x200;
                // Returning here keeps the clearing statement below from undoing the bit just set.
                return;
            }
            // 0xFDFF is 0x200 inverted across 16 bits, so the AND clears that one flag and keeps
            // the other low 16 bits: 0x0201 becomes 0x0001.
            acau &= 0xFDFF;
        }
    }

    /// <summary>
    /// Reads the fixed leading fields in stream order: seven values through BinaryIo.ibw, then a
    /// 32-bit integer, two single bytes and a 12-byte block. WriteHeader must emit the same
    /// sequence. Moving or adding a read here without mirroring it there shifts every field that
    /// follows on a round trip.
    /// </summary>
    private void ReadHeader(System.IO.BinaryReader reader) {
        // Each of these first seven values goes through ibw, and WriteHeader writes each back with
        // ibu at the same position.
        acap = BinaryIo.ibw(reader);
        // acaq is read second, and acon later tests it to choose which optional blocks to read and
        // write. ReadHeader must therefore run before those threshold checks.
        acaq = BinaryIo.ibw(reader);
        acar = BinaryIo.ibw(reader);
        acas = BinaryIo.ibw(reader);
        acat = BinaryIo.ibw(reader);
        // acau is the flag value behind UsesSecondTableStream, and the property tests and changes
        // its bit 0x200.
        acau = BinaryIo.ibw(reader);
        acav = BinaryIo.ibw(reader);
        // BinaryReader.ReadInt32 consumes four bytes in little-endian order and throws
        // EndOfStreamException if the stream ends first.
        acaw = reader.ReadInt32();
        // acax and acay each consume exactly one byte, and ReadByte throws at the end of the
        // stream.
        acax = reader.ReadByte();
        acay = reader.ReadByte();
        // ReadBytes returns a shorter array instead of throwing when the stream runs out. On
        // truncated input acaz holds fewer than 12 bytes, and WriteHeader then writes that shorter
        // array back.
        acaz = reader.ReadBytes(12);
    }

    /// <summary>
    /// Mirrors ReadHeader, writing the same fields in the same order through BinaryIo.ibu and
    /// BinaryWriter, so a header read and written unchanged keeps its layout. Write(byte[]) writes
    /// exactly the array's bytes with no length prefix, so the length of acaz decides how many
    /// bytes land at the end.
    /// </summary>
    private void WriteHeader(System.IO.BinaryWriter writer) {
        BinaryIo.ibu(writer, acap);
        BinaryIo.ibu(writer, acaq);
        BinaryIo.ibu(writer, acar);
        BinaryIo.ibu(writer, acas);
        BinaryIo.ibu(writer, acat);
        // acau goes out holding whatever UsesSecondTableStream last set, so a change to that flag
        // reaches the stream only through this call.
        BinaryIo.ibu(writer, acau);
        BinaryIo.ibu(writer, acav);
        writer.Write(acaw);
        writer.Write(acax);
        writer.Write(acay);
        // BinaryWriter.Write(byte[]) throws ArgumentNullException on null, so acaz must hold an
        // array before writing.
        writer.Write(acaz);
    }

    /// <summary>
    /// Reads a raw 26-byte block kept as-is, then one more value through ibw. WriteWordValues
    /// writes both back in the same order.
    /// </summary>
    private void ReadWordValues(System.IO.BinaryReader reader) {
        // The block is kept unparsed, so its bytes pass through a read and write cycle unchanged.
        // A short stream yields a shorter array here too.
        acbb = reader.ReadBytes(26);
        acbc = BinaryIo.ibw(reader);
    }

    /// <summary>
    /// Pairs with ReadWordValues. The array is written without a length prefix, so it must still
    /// hold 26 bytes for acbc and everything after it to sit where the reading side expects.
    /// </summary>
    private void WriteWordValues(System.IO.BinaryWriter writer) {
        writer.Write(acbb);
        BinaryIo.ibu(writer, acbc);
    }

    /// <summary>
    /// Reads one value through ibv, an 8-byte raw block, eight 32-bit integers and a 44-byte raw
    /// block, in that fixed order. WriteLongValues writes the same sequence back.
    /// </summary>
    private void ReadLongValues(System.IO.BinaryReader reader) {
        // This leading value goes through ibv, not ibw like the header values. WriteLongValues
        // writes it back with ibu at the same position, and the two methods must keep this pairing
        // in step.
        acbe = BinaryIo.ibv(reader);
        acbf = reader.ReadBytes(8);
        // These eight ReadInt32 calls take four bytes each, 32 in all. Unlike the ReadBytes calls
        // around them, they throw EndOfStreamException on a truncated stream.
        acbg = reader.ReadInt32();
        acbh = reader.ReadInt32();
        acbi = reader.ReadInt32();
        acbj = reader.ReadInt32();
        acbk = reader.ReadInt32();
        acbl = reader.ReadInt32();
        acbm = reader.ReadInt32();
        acbn = reader.ReadInt32();
        // The trailing 44 bytes are kept verbatim. As with the other raw blocks, a short read
        // leaves a shorter array that is written back at its shorter length.
        acbo = reader.ReadBytes(44);
    }

    /// <summary>
    /// Writes acbe, the 8-byte block, the eight integers and the 44-byte block in exactly the order
    /// ReadLongValues read them.
    /// </summary>
    private void WriteLongValues(System.IO.BinaryWriter writer) {
        BinaryIo.ibu(writer, acbe);
        writer.Write(acbf);
        writer.Write(acbg);
        writer.Write(acbh);
        writer.Write(acbi);
        writer.Write(acbj);
        writer.Write(acbk);
        writer.Write(acbl);
        writer.Write(acbm);
        writer.Write(acbn);
        writer.Write(acbo);
    }

    /// <summary>
    /// Reads the run acbq through acit, each value through ibv, with no branching, so this block is
    /// read whatever acaq holds. ShiftOffsets later adjusts a subset of these fields in place, and
    /// WriteOffsets97 writes the whole run back.
    /// </summary>
    private void ReadOffsets97(System.IO.BinaryReader reader) {
        acbq = BinaryIo.ibv(reader);
        acbr = BinaryIo.ibv(reader);
        acbs = BinaryIo.ibv(reader);
        acbt = BinaryIo.ibv(reader);
        acbu = BinaryIo.ibv(reader);
        acbv = BinaryIo.ibv(reader);
        acbw = BinaryIo.ibv(reader);
        acbx = BinaryIo.ibv(reader);
        acby = BinaryIo.ibv(reader);
        acbz = BinaryIo.ibv(reader);
        acca = BinaryIo.ibv(reader);
        accb = BinaryIo.ibv(reader);
        accc = BinaryIo.ibv(reader);
        accd = BinaryIo.ibv(reader);
        acce = BinaryIo.ibv(reader);
        accf = BinaryIo.ibv(reader);
        accg = BinaryIo.ibv(reader);
        // accq is the first field of this block that ShiftOffsets moves. The fields before it,
        // acbq through accp, and accr right after it are never shifted.
        acch = BinaryIo.ibv(reader);
        acci = BinaryIo.ibv(reader);
        accj = BinaryIo.ibv(reader);
        acck = BinaryIo.ibv(reader);
        accl = BinaryIo.ibv(reader);
        accm = BinaryIo.ibv(reader);
        accn = BinaryIo.ibv(reader);
        acco = BinaryIo.ibv(reader);
        accp = BinaryIo.ibv(reader);
        accq = BinaryIo.ibv(reader);
        accr = BinaryIo.ibv(reader);
        accs = BinaryIo.ibv(reader);
        acct = BinaryIo.ibv(reader);
        accu = BinaryIo.ibv(reader);
        accv = BinaryIo.ibv(reader);
        accw = BinaryIo.ibv(reader);
        accx = BinaryIo.ibv(reader);
        accy = BinaryIo.ibv(reader);
        accz = BinaryIo.ibv(reader);
        acda = BinaryIo.ibv(reader);
        acdb = BinaryIo.ibv(reader);
        acdc = BinaryIo.ibv(reader);
        acdd = BinaryIo.ibv(reader);
        acde = BinaryIo.ibv(reader);
        acdf = BinaryIo.ibv(reader);
        acdg = BinaryIo.ibv(reader);
        acdh = BinaryIo.ibv(reader);
        acdi = BinaryIo.ibv(reader);
        acdj = BinaryIo.ibv(reader);
        acdk = BinaryIo.ibv(reader);
        acdl = BinaryIo.ibv(reader);
        acdm = BinaryIo.ibv(reader);
        acdn = BinaryIo.ibv(reader);
        acdo = BinaryIo.ibv(reader);
        acdp = BinaryIo.ibv(reader);
        acdq = BinaryIo.ibv(reader);
        acdr = BinaryIo.ibv(reader);
        acds = BinaryIo.ibv(reader);
        acdt = BinaryIo.ibv(reader);
        acdu = BinaryIo.ibv(reader);
        acdv = BinaryIo.ibv(reader);
        acdw = BinaryIo.ibv(reader);
        acdx = BinaryIo.ibv(reader);
        acdy = BinaryIo.ibv(reader);
        acdz = BinaryIo.ibv(reader);
        acea = BinaryIo.ibv(reader);
        aceb = BinaryIo.ibv(reader);
        acec = BinaryIo.ibv(reader);
        aced = BinaryIo.ibv(reader);
        acee = BinaryIo.ibv(reader);
        acef = BinaryIo.ibv(reader);
        aceg = BinaryIo.ibv(reader);
        aceh = BinaryIo.ibv(reader);
        acei = BinaryIo.ibv(reader);
        acej = BinaryIo.ibv(reader);
        acek = BinaryIo.ibv(reader);
        acel = BinaryIo.ibv(reader);
        acem = BinaryIo.ibv(reader);
        acen = BinaryIo.ibv(reader);
        aceo = BinaryIo.ibv(reader);
        acep = BinaryIo.ibv(reader);
        aceq = BinaryIo.ibv(reader);
        acer = BinaryIo.ibv(reader);
        aces = BinaryIo.ibv(reader);
        acet = BinaryIo.ibv(reader);
        aceu = BinaryIo.ibv(reader);
        acev = BinaryIo.ibv(reader);
        acew = BinaryIo.ibv(reader);
        acex = BinaryIo.ibv(reader);
        acey = BinaryIo.ibv(reader);
        acez = BinaryIo.ibv(reader);
        acfa = BinaryIo.ibv(reader);
        acfb = BinaryIo.ibv(reader);
        acfc = BinaryIo.ibv(reader);
        acfd = BinaryIo.ibv(reader);
        acfe = BinaryIo.ibv(reader);
        acff = BinaryIo.ibv(reader);
        acfg = BinaryIo.ibv(reader);
        acfh = BinaryIo.ibv(reader);
        acfi = BinaryIo.ibv(reader);
        acfj = BinaryIo.ibv(reader);
        acfk = BinaryIo.ibv(reader);
        acfl = BinaryIo.ibv(reader);
        acfm = BinaryIo.ibv(reader);
        acfn = BinaryIo.ibv(reader);
        acfo = BinaryIo.ibv(reader);
        acfp = BinaryIo.ibv(reader);
        acfq = BinaryIo.ibv(reader);
        acfr = BinaryIo.ibv(reader);
        acfs = BinaryIo.ibv(reader);
        acft = BinaryIo.ibv(reader);
        acfu = BinaryIo.ibv(reader);
        acfv = BinaryIo.ibv(reader);
        acfw = BinaryIo.ibv(reader);
        acfx = BinaryIo.ibv(reader);
        acfy = BinaryIo.ibv(reader);
        acfz = BinaryIo.ibv(reader);
        acga = BinaryIo.ibv(reader);
        acgb = BinaryIo.ibv(reader);
        acgc = BinaryIo.ibv(reader);
        acgd = BinaryIo.ibv(reader);
        acge = BinaryIo.ibv(reader);
        acgf = BinaryIo.ibv(reader);
        acgg = BinaryIo.ibv(reader);
        acgh = BinaryIo.ibv(reader);
        acgi = BinaryIo.ibv(reader);
        acgj = BinaryIo.ibv(reader);
        acgk = BinaryIo.ibv(reader);
        acgl = BinaryIo.ibv(reader);
        acgm = BinaryIo.ibv(reader);
        acgn = BinaryIo.ibv(reader);
        acgo = BinaryIo.ibv(reader);
        acgp = BinaryIo.ibv(reader);
        acgq = BinaryIo.ibv(reader);
        acgr = BinaryIo.ibv(reader);
        acgs = BinaryIo.ibv(reader);
        acgt = BinaryIo.ibv(reader);
        acgu = BinaryIo.ibv(reader);
        acgv = BinaryIo.ibv(reader);
        acgw = BinaryIo.ibv(reader);
        acgx = BinaryIo.ibv(reader);
        acgy = BinaryIo.ibv(reader);
        acgz = BinaryIo.ibv(reader);
        acha = BinaryIo.ibv(reader);
        achb = BinaryIo.ibv(reader);
        achc = BinaryIo.ibv(reader);
        achd = BinaryIo.ibv(reader);
        ache = BinaryIo.ibv(reader);
        achf = BinaryIo.ibv(reader);
        achg = BinaryIo.ibv(reader);
        achh = BinaryIo.ibv(reader);
        achi = BinaryIo.ibv(reader);
        achj = BinaryIo.ibv(reader);
        achk = BinaryIo.ibv(reader);
        achl = BinaryIo.ibv(reader);
        achm = BinaryIo.ibv(reader);
        achn = BinaryIo.ibv(reader);
        acho = BinaryIo.ibv(reader);
        achp = BinaryIo.ibv(reader);
        achq = BinaryIo.ibv(reader);
        achr = BinaryIo.ibv(reader);
        achs = BinaryIo.ibv(reader);
        acht = BinaryIo.ibv(reader);
        achu = BinaryIo.ibv(reader);
        achv = BinaryIo.ibv(reader);
        achw = BinaryIo.ibv(reader);
        achx = BinaryIo.ibv(reader);
        achy = BinaryIo.ibv(reader);
        achz = BinaryIo.ibv(reader);
        acia = BinaryIo.ibv(reader);
        acib = BinaryIo.ibv(reader);
        acic = BinaryIo.ibv(reader);
        acid = BinaryIo.ibv(reader);
        acie = BinaryIo.ibv(reader);
        acif = BinaryIo.ibv(reader);
        acig = BinaryIo.ibv(reader);
        acih = BinaryIo.ibv(reader);
        acii = BinaryIo.ibv(reader);
        acij = BinaryIo.ibv(reader);
        acik = BinaryIo.ibv(reader);
        acil = BinaryIo.ibv(reader);
        acim = BinaryIo.ibv(reader);
        acin = BinaryIo.ibv(reader);
        acio = BinaryIo.ibv(reader);
        acip = BinaryIo.ibv(reader);
        aciq = BinaryIo.ibv(reader);
        acir = BinaryIo.ibv(reader);
        acis = BinaryIo.ibv(reader);
        // acit ends this block. The next read in acon, if any, starts straight after it in the
        // stream.
        acit = BinaryIo.ibv(reader);
    }

    /// <summary>
    /// Writes acbq through acit back in read order. A value moved by ShiftOffsets therefore lands
    /// at the same position it was read from.
    /// </summary>
    private void WriteOffsets97(System.IO.BinaryWriter writer) {
        BinaryIo.ibu(writer, acbq);
        BinaryIo.ibu(writer, acbr);
        BinaryIo.ibu(writer, acbs);
        BinaryIo.ibu(writer, acbt);
        BinaryIo.ibu(writer, acbu);
        BinaryIo.ibu(writer, acbv);
        BinaryIo.ibu(writer, acbw);
        BinaryIo.ibu(writer, acbx);
        BinaryIo.ibu(writer, acby);
        BinaryIo.ibu(writer, acbz);
        BinaryIo.ibu(writer, acca);
        BinaryIo.ibu(writer, accb);
        BinaryIo.ibu(writer, accc);
        BinaryIo.ibu(writer, accd);
        BinaryIo.ibu(writer, acce);
        BinaryIo.ibu(writer, accf);
        BinaryIo.ibu(writer, accg);
        BinaryIo.ibu(writer, acch);
        BinaryIo.ibu(writer, acci);
        BinaryIo.ibu(writer, accj);
        BinaryIo.ibu(writer, acck);
        BinaryIo.ibu(writer, accl);
        BinaryIo.ibu(writer, accm);
        BinaryIo.ibu(writer, accn);
        BinaryIo.ibu(writer, acco);
        BinaryIo.ibu(writer, accp);
        BinaryIo.ibu(writer, accq);
        BinaryIo.ibu(writer, accr);
        BinaryIo.ibu(writer, accs);
        BinaryIo.ibu(writer, acct);
        BinaryIo.ibu(writer, accu);
        BinaryIo.ibu(writer, accv);
        BinaryIo.ibu(writer, accw);
        BinaryIo.ibu(writer, accx);
        BinaryIo.ibu(writer, accy);
        BinaryIo.ibu(writer, accz);
        BinaryIo.ibu(writer, acda);
        BinaryIo.ibu(writer, acdb);
        BinaryIo.ibu(writer, acdc);
        BinaryIo.ibu(writer, acdd);
        BinaryIo.ibu(writer, acde);
        BinaryIo.ibu(writer, acdf);
        BinaryIo.ibu(writer, acdg);
        BinaryIo.ibu(writer, acdh);
        BinaryIo.ibu(writer, acdi);
        BinaryIo.ibu(writer, acdj);
        BinaryIo.ibu(writer, acdk);
        BinaryIo.ibu(writer, acdl);
        BinaryIo.ibu(writer, acdm);
        BinaryIo.ibu(writer, acdn);
        BinaryIo.ibu(writer, acdo);
        BinaryIo.ibu(writer, acdp);
        BinaryIo.ibu(writer, acdq);
        BinaryIo.ibu(writer, acdr);
        BinaryIo.ibu(writer, acds);
        BinaryIo.ibu(writer, acdt);
        BinaryIo.ibu(writer, acdu);
        BinaryIo.ibu(writer, acdv);
        BinaryIo.ibu(writer, acdw);
        BinaryIo.ibu(writer, acdx);
        BinaryIo.ibu(writer, acdy);
        BinaryIo.ibu(writer, acdz);
        BinaryIo.ibu(writer, acea);
        BinaryIo.ibu(writer, aceb);
        BinaryIo.ibu(writer, acec);
        BinaryIo.ibu(writer, aced);
        BinaryIo.ibu(writer, acee);
        BinaryIo.ibu(writer, acef);
        BinaryIo.ibu(writer, aceg);
        BinaryIo.ibu(writer, aceh);
        BinaryIo.ibu(writer, acei);
        BinaryIo.ibu(writer, acej);
        BinaryIo.ibu(writer, acek);
        BinaryIo.ibu(writer, acel);
        BinaryIo.ibu(writer, acem);
        BinaryIo.ibu(writer, acen);
        BinaryIo.ibu(writer, aceo);
        BinaryIo.ibu(writer, acep);
        BinaryIo.ibu(writer, aceq);
        BinaryIo.ibu(writer, acer);
        BinaryIo.ibu(writer, aces);
        BinaryIo.ibu(writer, acet);
        BinaryIo.ibu(writer, aceu);
        BinaryIo.ibu(writer, acev);
        BinaryIo.ibu(writer, acew);
        BinaryIo.ibu(writer, acex);
        BinaryIo.ibu(writer, acey);
        BinaryIo.ibu(writer, acez);
        BinaryIo.ibu(writer, acfa);
        BinaryIo.ibu(writer, acfb);
        BinaryIo.ibu(writer, acfc);
        BinaryIo.ibu(writer, acfd);
        BinaryIo.ibu(writer, acfe);
        BinaryIo.ibu(writer, acff);
        BinaryIo.ibu(writer, acfg);
        BinaryIo.ibu(writer, acfh);
        BinaryIo.ibu(writer, acfi);
        BinaryIo.ibu(writer, acfj);
        BinaryIo.ibu(writer, acfk);
        BinaryIo.ibu(writer, acfl);
        BinaryIo.ibu(writer, acfm);
        BinaryIo.ibu(writer, acfn);
        BinaryIo.ibu(writer, acfo);
        BinaryIo.ibu(writer, acfp);
        BinaryIo.ibu(writer, acfq);
        BinaryIo.ibu(writer, acfr);
        BinaryIo.ibu(writer, acfs);
        BinaryIo.ibu(writer, acft);
        BinaryIo.ibu(writer, acfu);
        BinaryIo.ibu(writer, acfv);
        BinaryIo.ibu(writer, acfw);
        BinaryIo.ibu(writer, acfx);
        BinaryIo.ibu(writer, acfy);
        BinaryIo.ibu(writer, acfz);
        BinaryIo.ibu(writer, acga);
        BinaryIo.ibu(writer, acgb);
        BinaryIo.ibu(writer, acgc);
        BinaryIo.ibu(writer, acgd);
        BinaryIo.ibu(writer, acge);
        BinaryIo.ibu(writer, acgf);
        BinaryIo.ibu(writer, acgg);
        BinaryIo.ibu(writer, acgh);
        BinaryIo.ibu(writer, acgi);
        BinaryIo.ibu(writer, acgj);
        BinaryIo.ibu(writer, acgk);
        BinaryIo.ibu(writer, acgl);
        BinaryIo.ibu(writer, acgm);
        BinaryIo.ibu(writer, acgn);
        BinaryIo.ibu(writer, acgo);
        BinaryIo.ibu(writer, acgp);
        BinaryIo.ibu(writer, acgq);
        BinaryIo.ibu(writer, acgr);
        BinaryIo.ibu(writer, acgs);
        BinaryIo.ibu(writer, acgt);
        BinaryIo.ibu(writer, acgu);
        BinaryIo.ibu(writer, acgv);
        BinaryIo.ibu(writer, acgw);
        BinaryIo.ibu(writer, acgx);
        BinaryIo.ibu(writer, acgy);
        BinaryIo.ibu(writer, acgz);
        BinaryIo.ibu(writer, acha);
        BinaryIo.ibu(writer, achb);
        BinaryIo.ibu(writer, achc);
        BinaryIo.ibu(writer, achd);
        BinaryIo.ibu(writer, ache);
        BinaryIo.ibu(writer, achf);
        BinaryIo.ibu(writer, achg);
        BinaryIo.ibu(writer, achh);
        BinaryIo.ibu(writer, achi);
        BinaryIo.ibu(writer, achj);
        BinaryIo.ibu(writer, achk);
        BinaryIo.ibu(writer, achl);
        BinaryIo.ibu(writer, achm);
        BinaryIo.ibu(writer, achn);
        BinaryIo.ibu(writer, acho);
        BinaryIo.ibu(writer, achp);
        BinaryIo.ibu(writer, achq);
        BinaryIo.ibu(writer, achr);
        BinaryIo.ibu(writer, achs);
        BinaryIo.ibu(writer, acht);
        BinaryIo.ibu(writer, achu);
        BinaryIo.ibu(writer, achv);
        BinaryIo.ibu(writer, achw);
        BinaryIo.ibu(writer, achx);
        BinaryIo.ibu(writer, achy);
        BinaryIo.ibu(writer, achz);
        BinaryIo.ibu(writer, acia);
        BinaryIo.ibu(writer, acib);
        BinaryIo.ibu(writer, acic);
        BinaryIo.ibu(writer, acid);
        BinaryIo.ibu(writer, acie);
        BinaryIo.ibu(writer, acif);
        BinaryIo.ibu(writer, acig);
        BinaryIo.ibu(writer, acih);
        BinaryIo.ibu(writer, acii);
        BinaryIo.ibu(writer, acij);
        BinaryIo.ibu(writer, acik);
        BinaryIo.ibu(writer, acil);
        BinaryIo.ibu(writer, acim);
        BinaryIo.ibu(writer, acin);
        BinaryIo.ibu(writer, acio);
        BinaryIo.ibu(writer, acip);
        BinaryIo.ibu(writer, aciq);
        BinaryIo.ibu(writer, acir);
        BinaryIo.ibu(writer, acis);
        BinaryIo.ibu(writer, acit);
    }

    /// <summary>
    /// Runs only when acaq is at least 217. Its values follow acit directly in the stream, and
    /// WriteOffsets2000 writes them back under the same test.
    /// </summary>
    private void ReadOffsets2000(System.IO.BinaryReader reader) {
        // aciu follows the last value of ReadOffsets97, so that block must have consumed its full
        // run first.
        aciu = BinaryIo.ibv(reader);
        aciv = BinaryIo.ibv(reader);
        aciw = BinaryIo.ibv(reader);
        acix = BinaryIo.ibv(reader);
        aciy = BinaryIo.ibv(reader);
        aciz = BinaryIo.ibv(reader);
        acja = BinaryIo.ibv(reader);
        acjb = BinaryIo.ibv(reader);
        acjc = BinaryIo.ibv(reader);
        acjd = BinaryIo.ibv(reader);
        acje = BinaryIo.ibv(reader);
        acjf = BinaryIo.ibv(reader);
        acjg = BinaryIo.ibv(reader);
        acjh = BinaryIo.ibv(reader);
        acji = BinaryIo.ibv(reader);
        acjj = BinaryIo.ibv(reader);
        acjk = BinaryIo.ibv(reader);
        acjl = BinaryIo.ibv(reader);
        acjm = BinaryIo.ibv(reader);
        acjn = BinaryIo.ibv(reader);
        acjo = BinaryIo.ibv(reader);
        acjp = BinaryIo.ibv(reader);
        acjq = BinaryIo.ibv(reader);
        acjr = BinaryIo.ibv(reader);
        acjs = BinaryIo.ibv(reader);
        acjt = BinaryIo.ibv(reader);
        acju = BinaryIo.ibv(reader);
        acjv = BinaryIo.ibv(reader);
        acjw = BinaryIo.ibv(reader);
        acjx = BinaryIo.ibv(reader);
    }

    /// <summary>
    /// Reached only under the same acaq test as ReadOffsets2000. ShiftOffsets does not touch aciu
    /// through acjx, so these values are written exactly as read.
    /// </summary>
    private void WriteOffsets2000(System.IO.BinaryWriter writer) {
        BinaryIo.ibu(writer, aciu);
        BinaryIo.ibu(writer, aciv);
        BinaryIo.ibu(writer, aciw);
        BinaryIo.ibu(writer, acix);
        BinaryIo.ibu(writer, aciy);
        BinaryIo.ibu(writer, aciz);
        BinaryIo.ibu(writer, acja);
        BinaryIo.ibu(writer, acjb);
        BinaryIo.ibu(writer, acjc);
        BinaryIo.ibu(writer, acjd);
        BinaryIo.ibu(writer, acje);
        BinaryIo.ibu(writer, acjf);
        BinaryIo.ibu(writer, acjg);
        BinaryIo.ibu(writer, acjh);
        BinaryIo.ibu(writer, acji);
        BinaryIo.ibu(writer, acjj);
        BinaryIo.ibu(writer, acjk);
        BinaryIo.ibu(writer, acjl);
        BinaryIo.ibu(writer, acjm);
        BinaryIo.ibu(writer, acjn);
        BinaryIo.ibu(writer, acjo);
        BinaryIo.ibu(writer, acjp);
        BinaryIo.ibu(writer, acjq);
        BinaryIo.ibu(writer, acjr);
        BinaryIo.ibu(writer, acjs);
        BinaryIo.ibu(writer, acjt);
        BinaryIo.ibu(writer, acju);
        BinaryIo.ibu(writer, acjv);
        BinaryIo.ibu(writer, acjw);
        BinaryIo.ibu(writer, acjx);
    }

    /// <summary>
    /// Runs only when acaq is at least 257. Because the thresholds in acon rise, ReadOffsets2000
    /// has always run first, so acjy directly follows acjx in the stream.
    /// </summary>
    private void ReadOffsets2002(System.IO.BinaryReader reader) {
        acjy = BinaryIo.ibv(reader);
        acjz = BinaryIo.ibv(reader);
        acka = BinaryIo.ibv(reader);
        ackb = BinaryIo.ibv(reader);
        ackc = BinaryIo.ibv(reader);
        ackd = BinaryIo.ibv(reader);
        acke = BinaryIo.ibv(reader);
        ackf = BinaryIo.ibv(reader);
        ackg = BinaryIo.ibv(reader);
        ackh = BinaryIo.ibv(reader);
        acki = BinaryIo.ibv(reader);
        ackj = BinaryIo.ibv(reader);
        ackk = BinaryIo.ibv(reader);
        ackl = BinaryIo.ibv(reader);
        ackm = BinaryIo.ibv(reader);
        ackn = BinaryIo.ibv(reader);
        acko = BinaryIo.ibv(reader);
        ackp = BinaryIo.ibv(reader);
        ackq = BinaryIo.ibv(reader);
        ackr = BinaryIo.ibv(reader);
        acks = BinaryIo.ibv(reader);
        ackt = BinaryIo.ibv(reader);
        acku = BinaryIo.ibv(reader);
        ackv = BinaryIo.ibv(reader);
        ackw = BinaryIo.ibv(reader);
        ackx = BinaryIo.ibv(reader);
        acky = BinaryIo.ibv(reader);
        ackz = BinaryIo.ibv(reader);
        acla = BinaryIo.ibv(reader);
        aclb = BinaryIo.ibv(reader);
        aclc = BinaryIo.ibv(reader);
        acld = BinaryIo.ibv(reader);
        acle = BinaryIo.ibv(reader);
        aclf = BinaryIo.ibv(reader);
        aclg = BinaryIo.ibv(reader);
        aclh = BinaryIo.ibv(reader);
        acli = BinaryIo.ibv(reader);
        aclj = BinaryIo.ibv(reader);
        aclk = BinaryIo.ibv(reader);
        acll = BinaryIo.ibv(reader);
        aclm = BinaryIo.ibv(reader);
        acln = BinaryIo.ibv(reader);
        aclo = BinaryIo.ibv(reader);
        aclp = BinaryIo.ibv(reader);
        aclq = BinaryIo.ibv(reader);
        aclr = BinaryIo.ibv(reader);
        acls = BinaryIo.ibv(reader);
        aclt = BinaryIo.ibv(reader);
        aclu = BinaryIo.ibv(reader);
        aclv = BinaryIo.ibv(reader);
        aclw = BinaryIo.ibv(reader);
        aclx = BinaryIo.ibv(reader);
        acly = BinaryIo.ibv(reader);
        aclz = BinaryIo.ibv(reader);
        acma = BinaryIo.ibv(reader);
        acmb = BinaryIo.ibv(reader);
    }

    /// <summary>
    /// Mirrors ReadOffsets2002 field for field. ShiftOffsets adjusts none of acjy through acmb.
    /// </summary>
    private void WriteOffsets2002(System.IO.BinaryWriter writer) {
        BinaryIo.ibu(writer, acjy);
        BinaryIo.ibu(writer, acjz);
        BinaryIo.ibu(writer, acka);
        BinaryIo.ibu(writer, ackb);
        BinaryIo.ibu(writer, ackc);
        BinaryIo.ibu(writer, ackd);
        BinaryIo.ibu(writer, acke);
        BinaryIo.ibu(writer, ackf);
        BinaryIo.ibu(writer, ackg);
        BinaryIo.ibu(writer, ackh);
        BinaryIo.ibu(writer, acki);
        BinaryIo.ibu(writer, ackj);
        BinaryIo.ibu(writer, ackk);
        BinaryIo.ibu(writer, ackl);
        BinaryIo.ibu(writer, ackm);
        BinaryIo.ibu(writer, ackn);
        BinaryIo.ibu(writer, acko);
        BinaryIo.ibu(writer, ackp);
        BinaryIo.ibu(writer, ackq);
        BinaryIo.ibu(writer, ackr);
        BinaryIo.ibu(writer, acks);
        BinaryIo.ibu(writer, ackt);
        BinaryIo.ibu(writer, acku);
        BinaryIo.ibu(writer, ackv);
        BinaryIo.ibu(writer, ackw);
        BinaryIo.ibu(writer, ackx);
        BinaryIo.ibu(writer, acky);
        BinaryIo.ibu(writer, ackz);
        BinaryIo.ibu(writer, acla);
        BinaryIo.ibu(writer, aclb);
        BinaryIo.ibu(writer, aclc);
        BinaryIo.ibu(writer, acld);
        BinaryIo.ibu(writer, acle);
        BinaryIo.ibu(writer, aclf);
        BinaryIo.ibu(writer, aclg);
        BinaryIo.ibu(writer, aclh);
        BinaryIo.ibu(writer, acli);
        BinaryIo.ibu(writer, aclj);
        BinaryIo.ibu(writer, aclk);
        BinaryIo.ibu(writer, acll);
        BinaryIo.ibu(writer, aclm);
        BinaryIo.ibu(writer, acln);
        BinaryIo.ibu(writer, aclo);
        BinaryIo.ibu(writer, aclp);
        BinaryIo.ibu(writer, aclq);
        BinaryIo.ibu(writer, aclr);
        BinaryIo.ibu(writer, acls);
        BinaryIo.ibu(writer, aclt);
        BinaryIo.ibu(writer, aclu);
        BinaryIo.ibu(writer, aclv);
        BinaryIo.ibu(writer, aclw);
        BinaryIo.ibu(writer, aclx);
        BinaryIo.ibu(writer, acly);
        BinaryIo.ibu(writer, aclz);
        BinaryIo.ibu(writer, acma);
        BinaryIo.ibu(writer, acmb);
    }

    /// <summary>
    /// Runs when acaq is at least 268 and follows the ReadOffsets2002 block. Like the blocks before
    /// it, it reads each value with ibv.
    /// </summary>
    private void ReadOffsets2003(System.IO.BinaryReader reader) {
        acmc = BinaryIo.ibv(reader);
        acmd = BinaryIo.ibv(reader);
        acme = BinaryIo.ibv(reader);
        acmf = BinaryIo.ibv(reader);
        acmg = BinaryIo.ibv(reader);
        acmh = BinaryIo.ibv(reader);
        acmi = BinaryIo.ibv(reader);
        acmj = BinaryIo.ibv(reader);
        acmk = BinaryIo.ibv(reader);
        acml = BinaryIo.ibv(reader);
        acmm = BinaryIo.ibv(reader);
        acmn = BinaryIo.ibv(reader);
        acmo = BinaryIo.ibv(reader);
        acmp = BinaryIo.ibv(reader);
        acmq = BinaryIo.ibv(reader);
        acmr = BinaryIo.ibv(reader);
        acms = BinaryIo.ibv(reader);
        acmt = BinaryIo.ibv(reader);
        acmu = BinaryIo.ibv(reader);
        acmv = BinaryIo.ibv(reader);
        acmw = BinaryIo.ibv(reader);
        acmx = BinaryIo.ibv(reader);
        acmy = BinaryIo.ibv(reader);
        acmz = BinaryIo.ibv(reader);
        acna = BinaryIo.ibv(reader);
        acnb = BinaryIo.ibv(reader);
        acnc = BinaryIo.ibv(reader);
        acnd = BinaryIo.ibv(reader);
        acne = BinaryIo.ibv(reader);
        acnf = BinaryIo.ibv(reader);
        acng = BinaryIo.ibv(reader);
        acnh = BinaryIo.ibv(reader);
        acni = BinaryIo.ibv(reader);
        acnj = BinaryIo.ibv(reader);
        acnk = BinaryIo.ibv(reader);
        acnl = BinaryIo.ibv(reader);
        acnm = BinaryIo.ibv(reader);
        acnn = BinaryIo.ibv(reader);
        acno = BinaryIo.ibv(reader);
        acnp = BinaryIo.ibv(reader);
        acnq = BinaryIo.ibv(reader);
        acnr = BinaryIo.ibv(reader);
        acns = BinaryIo.ibv(reader);
        acnt = BinaryIo.ibv(reader);
        acnu = BinaryIo.ibv(reader);
        acnv = BinaryIo.ibv(reader);
        acnw = BinaryIo.ibv(reader);
        acnx = BinaryIo.ibv(reader);
        acny = BinaryIo.ibv(reader);
        acnz = BinaryIo.ibv(reader);
        acoa = BinaryIo.ibv(reader);
        acob = BinaryIo.ibv(reader);
        acoc = BinaryIo.ibv(reader);
        acod = BinaryIo.ibv(reader);
        acoe = BinaryIo.ibv(reader);
        acof = BinaryIo.ibv(reader);
    }

    /// <summary>
    /// Writes acmc through acof in read order. Like the other optional blocks, these values pass
    /// through without being changed by ShiftOffsets.
    /// </summary>
    private void WriteOffsets2003(System.IO.BinaryWriter writer) {
        BinaryIo.ibu(writer, acmc);
        BinaryIo.ibu(writer, acmd);
        BinaryIo.ibu(writer, acme);
        BinaryIo.ibu(writer, acmf);
        BinaryIo.ibu(writer, acmg);
        BinaryIo.ibu(writer, acmh);
        BinaryIo.ibu(writer, acmi);
        BinaryIo.ibu(writer, acmj);
        BinaryIo.ibu(writer, acmk);
        BinaryIo.ibu(writer, acml);
        BinaryIo.ibu(writer, acmm);
        BinaryIo.ibu(writer, acmn);
        BinaryIo.ibu(writer, acmo);
        BinaryIo.ibu(writer, acmp);
        BinaryIo.ibu(writer, acmq);
        BinaryIo.ibu(writer, acmr);
        BinaryIo.ibu(writer, acms);
        BinaryIo.ibu(writer, acmt);
        BinaryIo.ibu(writer, acmu);
        BinaryIo.ibu(writer, acmv);
        BinaryIo.ibu(writer, acmw);
        BinaryIo.ibu(writer, acmx);
        BinaryIo.ibu(writer, acmy);
        BinaryIo.ibu(writer, acmz);
        BinaryIo.ibu(writer, acna);
        BinaryIo.ibu(writer, acnb);
        BinaryIo.ibu(writer, acnc);
        BinaryIo.ibu(writer, acnd);
        BinaryIo.ibu(writer, acne);
        BinaryIo.ibu(writer, acnf);
        BinaryIo.ibu(writer, acng);
        BinaryIo.ibu(writer, acnh);
        BinaryIo.ibu(writer, acni);
        BinaryIo.ibu(writer, acnj);
        BinaryIo.ibu(writer, acnk);
        BinaryIo.ibu(writer, acnl);
        BinaryIo.ibu(writer, acnm);
        BinaryIo.ibu(writer, acnn);
        BinaryIo.ibu(writer, acno);
        BinaryIo.ibu(writer, acnp);
        BinaryIo.ibu(writer, acnq);
        BinaryIo.ibu(writer, acnr);
        BinaryIo.ibu(writer, acns);
        BinaryIo.ibu(writer, acnt);
        BinaryIo.ibu(writer, acnu);
        BinaryIo.ibu(writer, acnv);
        BinaryIo.ibu(writer, acnw);
        BinaryIo.ibu(writer, acnx);
        BinaryIo.ibu(writer, acny);
        BinaryIo.ibu(writer, acnz);
        BinaryIo.ibu(writer, acoa);
        BinaryIo.ibu(writer, acob);
        BinaryIo.ibu(writer, acoc);
        BinaryIo.ibu(writer, acod);
        BinaryIo.ibu(writer, acoe);
        BinaryIo.ibu(writer, acof);
    }

    /// <summary>
    /// The last optional block, read when acaq is at least 274, is not split into fields. Its 152
    /// bytes are held raw in acog, so nothing in this class reads or adjusts individual values
    /// inside it.
    /// </summary>
    private void ReadOffsets2007(System.IO.BinaryReader reader) {
        // A stream that ends early leaves acog shorter than 152 bytes, and WriteOffsets2007 writes
        // back only what was read.
        acog = reader.ReadBytes(152);
    }

    /// <summary>
    /// Writes acog back verbatim, with no length prefix. Write throws on a null array, so acog must
    /// be set whenever acaq is at least 274.
    /// </summary>
    private void WriteOffsets2007(System.IO.BinaryWriter writer) {
        writer.Write(acog);
    }

    /// <summary>
    /// Reads the whole record in one forward pass. The header comes first, then acba, acbd and acbp
    /// are each read by ibw just before the word, long and base value blocks. Up to four optional
    /// blocks chosen by acaq follow. The writing overload below keeps the identical sequence, so
    /// the two must change together.
    /// </summary>
    protected override void acon(System.IO.BinaryReader A_0) {
        // ReadHeader must come first because it fills acaq, which the threshold checks below read.
        ReadHeader(A_0);
        // acba sits between the header and the 26-byte block, and the writing overload puts it
        // back at the same point.
        acba = BinaryIo.ibw(A_0);
        ReadWordValues(A_0);
        acbd = BinaryIo.ibw(A_0);
        ReadLongValues(A_0);
        // acbp is the last single value before the block that is always present, so the base value
        // fields start right after it.
        acbp = BinaryIo.ibw(A_0);
        ReadOffsets97(A_0);
        // The thresholds rise (217, 257, 268, 274) and each if stands alone rather than as
        // else-if, so the blocks are cumulative. With acaq = 260, only the ReadOffsets2000 and
        // ReadOffsets2002 blocks are read. With 274 or more all four are read, and below 217 none
        // are.
        if (acaq >= 217) {
            ReadOffsets2000(A_0);
        }
        if (acaq >= 257) {
            ReadOffsets2002(A_0);
        }
        if (acaq >= 268) {
            ReadOffsets2003(A_0);
        }
        // Any bytes after the raw 152-byte block are left unread by this method.
        if (acaq >= 274) {
            ReadOffsets2007(A_0);
        }
    }

    /// <summary>
    /// Writes in the order the reading overload consumed, using the current acaq to choose the
    /// optional blocks. A record read and written back unchanged therefore keeps its block
    /// sequence. Raising acaq before writing emits blocks whose fields were never read, with
    /// whatever values they hold.
    /// </summary>
    protected override void acon(System.IO.BinaryWriter A_0) {
        WriteHeader(A_0);
        // acba, acbd and acbp go out at the positions they were read from, each just before its
        // following block.
        BinaryIo.ibu(A_0, acba);
        WriteWordValues(A_0);
        BinaryIo.ibu(A_0, acbd);
        WriteLongValues(A_0);
        // acbp must go out right before the base value block, as in the reading overload, or every
        // later value shifts in the output.
        BinaryIo.ibu(A_0, acbp);
        WriteOffsets97(A_0);
        // These tests must match the reading overload exactly. Otherwise, for the same acaq, the
        // written stream would hold a different set of blocks than the reader expects to parse.
        if (acaq >= 217) {
            WriteOffsets2000(A_0);
        }
        if (acaq >= 257) {
            WriteOffsets2002(A_0);
        }
        if (acaq >= 268) {
            WriteOffsets2003(A_0);
        }
        if (acaq >= 274) {
            // The raw block is written last. Together with the checks above, this decides the
            // total length of what this record writes.
            WriteOffsets2007(A_0);
        }
    }

    /// <summary>
    /// Adds delta to a fixed set of fields from the ReadOffsets97 block whenever their value is
    /// strictly greater than position. A positive delta moves them later and a negative one moves
    /// them earlier. No other field changes, including the rest of that block and every optional
    /// block.
    /// </summary>
    public void ShiftOffsets(long position, long delta) {
        // The comparison is strict. With position 1000 and delta 16, a value of 1200 becomes 1216,
        // while a value of exactly 1000, or of 800, stays put.
        if (accq > position) {
            // Each test reads and changes only its own field, so the order of these 44 checks does
            // not affect the result. Calling ShiftOffsets twice applies delta twice.
            accq += delta;
        }
        if (acfm > position) {
            acfm += delta;
        }
        if (acdc > position) {
            acdc += delta;
        }
        if (acfi > position) {
            acfi += delta;
        }
        // The shifted fields include accq, accu, accw, accy, acda and acdc. The values read
        // between them, such as accr, acct, accz or acdb, are never compared or changed.
        if (acda > position) {
            acda += delta;
        }
        if (accy > position) {
            accy += delta;
        }
        if (acge > position) {
            acge += delta;
        }
        if (acde > position) {
            acde += delta;
        }
        if (accw > position) {
            accw += delta;
        }
        if (acga > position) {
            acga += delta;
        }
        if (acie > position) {
            acie += delta;
        }
        if (acew > position) {
            acew += delta;
        }
        if (acey > position) {
            acey += delta;
        }
        if (acdi > position) {
            acdi += delta;
        }
        if (acdk > position) {
            acdk += delta;
        }
        if (acfw > position) {
            acfw += delta;
        }
        if (aceu > position) {
            aceu += delta;
        }
        if (aces > position) {
            aces += delta;
        }
        if (acem > position) {
            acem += delta;
        }
        if (acdg > position) {
            acdg += delta;
        }
        if (acgy > position) {
            acgy += delta;
        }
        if (acgk > position) {
            acgk += delta;
        }
        if (acfu > position) {
            acfu += delta;
        }
        if (achi > position) {
            achi += delta;
        }
        if (acic > position) {
            acic += delta;
        }
        if (acfs > position) {
            acfs += delta;
        }
        if (acfq > position) {
            acfq += delta;
        }
        if (ache > position) {
            ache += delta;
        }
        if (aciq > position) {
            aciq += delta;
        }
        if (acdm > position) {
            acdm += delta;
        }
        if (acha > position) {
            acha += delta;
        }
        if (acgg > position) {
            acgg += delta;
        }
        if (acds > position) {
            acds += delta;
        }
        if (acdw > position) {
            acdw += delta;
        }
        if (acdu > position) {
            acdu += delta;
        }
        if (acdq > position) {
            acdq += delta;
        }
        if (acdy > position) {
            acdy += delta;
        }
        if (acee > position) {
            acee += delta;
        }
        if (acfa > position) {
            acfa += delta;
        }
        if (acfo > position) {
            acfo += delta;
        }
        if (accu > position) {
            accu += delta;
        }
        if (acea > position) {
            acea += delta;
        }
        if (acec > position) {
            acec += delta;
        }
        // This is the last check. Every ReadOffsets97 field not named in this method, and every
        // field of the blocks read after it, keeps its value and is written back unchanged.
        if (acdo > position) {
            acdo += delta;
        }
    }

    /// <summary>
    /// Sets nothing itself. Within this class, field values come from the reading acon, and
    /// ShiftOffsets and UsesSecondTableStream adjust them afterwards.
    /// </summary>
    public PackedRecord() {
    }
}
