/// <summary>
/// Reads and writes a fixed-layout binary record field by field. ReadBody walks a header, a padding
/// run, an info block and a large block of values read with BinaryHelper.hme, then appends up to
/// four more blocks depending on how large zei is. WriteBody emits the same fields in the same
/// order. zei is set by ReadHeader and must hold its value before the later blocks are read or
/// written. IsFlag512Set exposes one bit of zem, and Animate shifts 44 of the main-block values
/// that lie beyond a given point.
/// </summary>
internal class AnimationClip : ClipBase {
    /// <summary>
    /// Reads and changes only the 512 bit of zem. zem is one of the header values WriteHeader
    /// writes back, so a change made here shows up in the next WriteBody output.
    /// </summary>
    public bool IsFlag512Set
    {
        get
        {
            // Masking with 512 and comparing to 512 gives true exactly when that bit is on,
            // whatever the other bits hold. For example, zem = 515 (512 + 3) yields true and zem =
            // 3 yields false.
            return (zem & 512) == 512;
        }
        set
        {
            // True ORs the bit in. False ANDs with 65023, which is 65535 minus 512, so the 512 bit
            // is cleared and every other bit of the low 16 is kept: 515 becomes 3. Both branches
            // are idempotent, so assigning the current value again changes nothing.
            if (value)
                zem |= 512;
            else
                zem &= 65023;
        }
    }

    /// <summary>
    /// Consumes the header in a fixed order: seven values through BinaryHelper.hmf, then a 32-bit
    /// integer, two single bytes and a 12-byte run. WriteHeader must stay in lockstep with this
    /// sequence, since a swap or an added field shifts every later block.
    /// </summary>
    private void ReadHeader(System.IO.BinaryReader A_0)
    {
        zeh = BinaryHelper.hmf(A_0);
        // zei is the second header value and the one ReadBody and WriteBody compare against 217,
        // 257, 268 and 274. It must be read here before any optional block is considered.
        zei = BinaryHelper.hmf(A_0);
        zej = BinaryHelper.hmf(A_0);
        zek = BinaryHelper.hmf(A_0);
        zel = BinaryHelper.hmf(A_0);
        // zem holds the bit behind IsFlag512Set.
        zem = BinaryHelper.hmf(A_0);
        zen = BinaryHelper.hmf(A_0);
        // ReadInt32 and ReadByte throw EndOfStreamException if the stream ends early. A truncated
        // header therefore stops the read part way, with the earlier fields already assigned.
        zeo = A_0.ReadInt32();
        zep = A_0.ReadByte();
        zeq = A_0.ReadByte();
        // ReadBytes can return fewer than 12 bytes at end of stream without throwing. WriteHeader
        // writes back whatever length zer has, so a short read yields a shorter header on output.
        zer = A_0.ReadBytes(12);
    }

    /// <summary>
    /// Writes the header fields in exactly the order ReadHeader consumed them, using
    /// BinaryHelper.hmd for the seven values that were read with hmf.
    /// </summary>
    private void WriteHeader(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.hmd(A_0, zeh);
        BinaryHelper.hmd(A_0, zei);
        BinaryHelper.hmd(A_0, zej);
        BinaryHelper.hmd(A_0, zek);
        BinaryHelper.hmd(A_0, zel);
        BinaryHelper.hmd(A_0, zem);
        BinaryHelper.hmd(A_0, zen);
        // BinaryWriter picks the overload from each field's declared type. Changing zeo to a wider
        // type, or zep or zeq to an int, would change the number of bytes written here without
        // changing what ReadHeader consumes.
        A_0.Write(zeo);
        A_0.Write(zep);
        A_0.Write(zeq);
        // zer is written raw with no length prefix. A null array makes BinaryWriter.Write throw
        // ArgumentNullException, and any length other than 12 misaligns everything read after it.
        A_0.Write(zer);
    }

    /// <summary>
    /// Reads the 26-byte raw run and one hmf value that follow zes. The bytes are kept unchanged so
    /// WritePadding can echo them.
    /// </summary>
    private void ReadPadding(System.IO.BinaryReader A_0)
    {
        zet = A_0.ReadBytes(26);
        zeu = BinaryHelper.hmf(A_0);
    }

    /// <summary>
    /// Mirror of ReadPadding: the raw bytes first, then zeu through hmd, matching the read order.
    /// </summary>
    private void WritePadding(System.IO.BinaryWriter A_0)
    {
        A_0.Write(zet);
        BinaryHelper.hmd(A_0, zeu);
    }

    /// <summary>
    /// Info block: one value through BinaryHelper.hme, an 8-byte raw run, eight 32-bit integers and
    /// a 44-byte raw run, all kept as read.
    /// </summary>
    private void ReadInfo(System.IO.BinaryReader A_0)
    {
        // zew is the only value in this block read with hme rather than hmf or a plain
        // BinaryReader call.
        zew = BinaryHelper.hme(A_0);
        zex = A_0.ReadBytes(8);
        // BinaryReader reads each of these eight integers in little-endian order, and WriteInfo
        // writes them back the same way through BinaryWriter.
        zey = A_0.ReadInt32();
        zez = A_0.ReadInt32();
        zfa = A_0.ReadInt32();
        zfb = A_0.ReadInt32();
        zfc = A_0.ReadInt32();
        zfd = A_0.ReadInt32();
        zfe = A_0.ReadInt32();
        zff = A_0.ReadInt32();
        // As with zer, a stream that ends early leaves zfg shorter than 44 bytes rather than
        // failing.
        zfg = A_0.ReadBytes(44);
    }

    /// <summary>
    /// Writes the info block in ReadInfo's order. zew goes through hmd just like the hmf-read
    /// values, so hmd handles values coming from both hmf and hme.
    /// </summary>
    private void WriteInfo(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.hmd(A_0, zew);
        A_0.Write(zex);
        A_0.Write(zey);
        A_0.Write(zez);
        A_0.Write(zfa);
        A_0.Write(zfb);
        A_0.Write(zfc);
        A_0.Write(zfd);
        A_0.Write(zfe);
        A_0.Write(zff);
        // The 44-byte run closes the block with no length prefix, so its array length decides how
        // many bytes are written.
        A_0.Write(zfg);
    }

    /// <summary>
    /// Reads 186 consecutive values with BinaryHelper.hme, zfi through zml, one call each with
    /// nothing in between. ReadBody performs this block for every record regardless of zei, and 44
    /// of these fields are the ones Animate shifts.
    /// </summary>
    private void ReadMainOffsets(System.IO.BinaryReader A_0)
    {
        zfi = BinaryHelper.hme(A_0);
        zfj = BinaryHelper.hme(A_0);
        zfk = BinaryHelper.hme(A_0);
        zfl = BinaryHelper.hme(A_0);
        zfm = BinaryHelper.hme(A_0);
        zfn = BinaryHelper.hme(A_0);
        zfo = BinaryHelper.hme(A_0);
        zfp = BinaryHelper.hme(A_0);
        zfq = BinaryHelper.hme(A_0);
        zfr = BinaryHelper.hme(A_0);
        zfs = BinaryHelper.hme(A_0);
        zft = BinaryHelper.hme(A_0);
        zfu = BinaryHelper.hme(A_0);
        zfv = BinaryHelper.hme(A_0);
        zfw = BinaryHelper.hme(A_0);
        zfx = BinaryHelper.hme(A_0);
        zfy = BinaryHelper.hme(A_0);
        zfz = BinaryHelper.hme(A_0);
        zga = BinaryHelper.hme(A_0);
        zgb = BinaryHelper.hme(A_0);
        zgc = BinaryHelper.hme(A_0);
        zgd = BinaryHelper.hme(A_0);
        zge = BinaryHelper.hme(A_0);
        zgf = BinaryHelper.hme(A_0);
        zgg = BinaryHelper.hme(A_0);
        zgh = BinaryHelper.hme(A_0);
        zgi = BinaryHelper.hme(A_0);
        zgj = BinaryHelper.hme(A_0);
        zgk = BinaryHelper.hme(A_0);
        zgl = BinaryHelper.hme(A_0);
        zgm = BinaryHelper.hme(A_0);
        zgn = BinaryHelper.hme(A_0);
        zgo = BinaryHelper.hme(A_0);
        zgp = BinaryHelper.hme(A_0);
        zgq = BinaryHelper.hme(A_0);
        zgr = BinaryHelper.hme(A_0);
        zgs = BinaryHelper.hme(A_0);
        zgt = BinaryHelper.hme(A_0);
        zgu = BinaryHelper.hme(A_0);
        zgv = BinaryHelper.hme(A_0);
        zgw = BinaryHelper.hme(A_0);
        zgx = BinaryHelper.hme(A_0);
        zgy = BinaryHelper.hme(A_0);
        zgz = BinaryHelper.hme(A_0);
        zha = BinaryHelper.hme(A_0);
        zhb = BinaryHelper.hme(A_0);
        zhc = BinaryHelper.hme(A_0);
        zhd = BinaryHelper.hme(A_0);
        zhe = BinaryHelper.hme(A_0);
        zhf = BinaryHelper.hme(A_0);
        zhg = BinaryHelper.hme(A_0);
        zhh = BinaryHelper.hme(A_0);
        zhi = BinaryHelper.hme(A_0);
        zhj = BinaryHelper.hme(A_0);
        zhk = BinaryHelper.hme(A_0);
        zhl = BinaryHelper.hme(A_0);
        zhm = BinaryHelper.hme(A_0);
        zhn = BinaryHelper.hme(A_0);
        zho = BinaryHelper.hme(A_0);
        zhp = BinaryHelper.hme(A_0);
        zhq = BinaryHelper.hme(A_0);
        zhr = BinaryHelper.hme(A_0);
        zhs = BinaryHelper.hme(A_0);
        zht = BinaryHelper.hme(A_0);
        zhu = BinaryHelper.hme(A_0);
        zhv = BinaryHelper.hme(A_0);
        zhw = BinaryHelper.hme(A_0);
        zhx = BinaryHelper.hme(A_0);
        zhy = BinaryHelper.hme(A_0);
        zhz = BinaryHelper.hme(A_0);
        zia = BinaryHelper.hme(A_0);
        zib = BinaryHelper.hme(A_0);
        zic = BinaryHelper.hme(A_0);
        zid = BinaryHelper.hme(A_0);
        zie = BinaryHelper.hme(A_0);
        zif = BinaryHelper.hme(A_0);
        zig = BinaryHelper.hme(A_0);
        zih = BinaryHelper.hme(A_0);
        zii = BinaryHelper.hme(A_0);
        zij = BinaryHelper.hme(A_0);
        zik = BinaryHelper.hme(A_0);
        zil = BinaryHelper.hme(A_0);
        zim = BinaryHelper.hme(A_0);
        zin = BinaryHelper.hme(A_0);
        zio = BinaryHelper.hme(A_0);
        zip = BinaryHelper.hme(A_0);
        ziq = BinaryHelper.hme(A_0);
        zir = BinaryHelper.hme(A_0);
        zis = BinaryHelper.hme(A_0);
        zit = BinaryHelper.hme(A_0);
        ziu = BinaryHelper.hme(A_0);
        ziv = BinaryHelper.hme(A_0);
        ziw = BinaryHelper.hme(A_0);
        zix = BinaryHelper.hme(A_0);
        ziy = BinaryHelper.hme(A_0);
        ziz = BinaryHelper.hme(A_0);
        zja = BinaryHelper.hme(A_0);
        zjb = BinaryHelper.hme(A_0);
        zjc = BinaryHelper.hme(A_0);
        zjd = BinaryHelper.hme(A_0);
        zje = BinaryHelper.hme(A_0);
        zjf = BinaryHelper.hme(A_0);
        zjg = BinaryHelper.hme(A_0);
        zjh = BinaryHelper.hme(A_0);
        zji = BinaryHelper.hme(A_0);
        zjj = BinaryHelper.hme(A_0);
        zjk = BinaryHelper.hme(A_0);
        zjl = BinaryHelper.hme(A_0);
        zjm = BinaryHelper.hme(A_0);
        zjn = BinaryHelper.hme(A_0);
        zjo = BinaryHelper.hme(A_0);
        zjp = BinaryHelper.hme(A_0);
        zjq = BinaryHelper.hme(A_0);
        zjr = BinaryHelper.hme(A_0);
        zjs = BinaryHelper.hme(A_0);
        zjt = BinaryHelper.hme(A_0);
        zju = BinaryHelper.hme(A_0);
        zjv = BinaryHelper.hme(A_0);
        zjw = BinaryHelper.hme(A_0);
        zjx = BinaryHelper.hme(A_0);
        zjy = BinaryHelper.hme(A_0);
        zjz = BinaryHelper.hme(A_0);
        zka = BinaryHelper.hme(A_0);
        zkb = BinaryHelper.hme(A_0);
        zkc = BinaryHelper.hme(A_0);
        zkd = BinaryHelper.hme(A_0);
        zke = BinaryHelper.hme(A_0);
        zkf = BinaryHelper.hme(A_0);
        zkg = BinaryHelper.hme(A_0);
        zkh = BinaryHelper.hme(A_0);
        zki = BinaryHelper.hme(A_0);
        zkj = BinaryHelper.hme(A_0);
        zkk = BinaryHelper.hme(A_0);
        zkl = BinaryHelper.hme(A_0);
        zkm = BinaryHelper.hme(A_0);
        zkn = BinaryHelper.hme(A_0);
        zko = BinaryHelper.hme(A_0);
        zkp = BinaryHelper.hme(A_0);
        zkq = BinaryHelper.hme(A_0);
        zkr = BinaryHelper.hme(A_0);
        zks = BinaryHelper.hme(A_0);
        zkt = BinaryHelper.hme(A_0);
        zku = BinaryHelper.hme(A_0);
        zkv = BinaryHelper.hme(A_0);
        zkw = BinaryHelper.hme(A_0);
        zkx = BinaryHelper.hme(A_0);
        zky = BinaryHelper.hme(A_0);
        zkz = BinaryHelper.hme(A_0);
        zla = BinaryHelper.hme(A_0);
        zlb = BinaryHelper.hme(A_0);
        zlc = BinaryHelper.hme(A_0);
        zld = BinaryHelper.hme(A_0);
        zle = BinaryHelper.hme(A_0);
        zlf = BinaryHelper.hme(A_0);
        zlg = BinaryHelper.hme(A_0);
        zlh = BinaryHelper.hme(A_0);
        zli = BinaryHelper.hme(A_0);
        zlj = BinaryHelper.hme(A_0);
        zlk = BinaryHelper.hme(A_0);
        zll = BinaryHelper.hme(A_0);
        zlm = BinaryHelper.hme(A_0);
        zln = BinaryHelper.hme(A_0);
        zlo = BinaryHelper.hme(A_0);
        zlp = BinaryHelper.hme(A_0);
        zlq = BinaryHelper.hme(A_0);
        zlr = BinaryHelper.hme(A_0);
        zls = BinaryHelper.hme(A_0);
        zlt = BinaryHelper.hme(A_0);
        zlu = BinaryHelper.hme(A_0);
        zlv = BinaryHelper.hme(A_0);
        zlw = BinaryHelper.hme(A_0);
        zlx = BinaryHelper.hme(A_0);
        zly = BinaryHelper.hme(A_0);
        zlz = BinaryHelper.hme(A_0);
        zma = BinaryHelper.hme(A_0);
        zmb = BinaryHelper.hme(A_0);
        zmc = BinaryHelper.hme(A_0);
        zmd = BinaryHelper.hme(A_0);
        zme = BinaryHelper.hme(A_0);
        zmf = BinaryHelper.hme(A_0);
        zmg = BinaryHelper.hme(A_0);
        zmh = BinaryHelper.hme(A_0);
        zmi = BinaryHelper.hme(A_0);
        zmj = BinaryHelper.hme(A_0);
        zmk = BinaryHelper.hme(A_0);
        // zml closes the block; ReadBody continues with the zei-gated blocks right after it.
        zml = BinaryHelper.hme(A_0);
    }

    /// <summary>
    /// Writes the same 186 fields with hmd in the same sequence as ReadMainOffsets. Inserting,
    /// removing or reordering a line here without the matching change there would shift every later
    /// value by one slot.
    /// </summary>
    private void WriteMainOffsets(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.hmd(A_0, zfi);
        BinaryHelper.hmd(A_0, zfj);
        BinaryHelper.hmd(A_0, zfk);
        BinaryHelper.hmd(A_0, zfl);
        BinaryHelper.hmd(A_0, zfm);
        BinaryHelper.hmd(A_0, zfn);
        BinaryHelper.hmd(A_0, zfo);
        BinaryHelper.hmd(A_0, zfp);
        BinaryHelper.hmd(A_0, zfq);
        BinaryHelper.hmd(A_0, zfr);
        BinaryHelper.hmd(A_0, zfs);
        BinaryHelper.hmd(A_0, zft);
        BinaryHelper.hmd(A_0, zfu);
        BinaryHelper.hmd(A_0, zfv);
        BinaryHelper.hmd(A_0, zfw);
        BinaryHelper.hmd(A_0, zfx);
        BinaryHelper.hmd(A_0, zfy);
        BinaryHelper.hmd(A_0, zfz);
        BinaryHelper.hmd(A_0, zga);
        BinaryHelper.hmd(A_0, zgb);
        BinaryHelper.hmd(A_0, zgc);
        BinaryHelper.hmd(A_0, zgd);
        BinaryHelper.hmd(A_0, zge);
        BinaryHelper.hmd(A_0, zgf);
        BinaryHelper.hmd(A_0, zgg);
        BinaryHelper.hmd(A_0, zgh);
        BinaryHelper.hmd(A_0, zgi);
        BinaryHelper.hmd(A_0, zgj);
        BinaryHelper.hmd(A_0, zgk);
        BinaryHelper.hmd(A_0, zgl);
        BinaryHelper.hmd(A_0, zgm);
        BinaryHelper.hmd(A_0, zgn);
        BinaryHelper.hmd(A_0, zgo);
        BinaryHelper.hmd(A_0, zgp);
        BinaryHelper.hmd(A_0, zgq);
        BinaryHelper.hmd(A_0, zgr);
        BinaryHelper.hmd(A_0, zgs);
        BinaryHelper.hmd(A_0, zgt);
        BinaryHelper.hmd(A_0, zgu);
        BinaryHelper.hmd(A_0, zgv);
        BinaryHelper.hmd(A_0, zgw);
        BinaryHelper.hmd(A_0, zgx);
        BinaryHelper.hmd(A_0, zgy);
        BinaryHelper.hmd(A_0, zgz);
        BinaryHelper.hmd(A_0, zha);
        BinaryHelper.hmd(A_0, zhb);
        BinaryHelper.hmd(A_0, zhc);
        BinaryHelper.hmd(A_0, zhd);
        BinaryHelper.hmd(A_0, zhe);
        BinaryHelper.hmd(A_0, zhf);
        BinaryHelper.hmd(A_0, zhg);
        BinaryHelper.hmd(A_0, zhh);
        BinaryHelper.hmd(A_0, zhi);
        BinaryHelper.hmd(A_0, zhj);
        BinaryHelper.hmd(A_0, zhk);
        BinaryHelper.hmd(A_0, zhl);
        BinaryHelper.hmd(A_0, zhm);
        BinaryHelper.hmd(A_0, zhn);
        BinaryHelper.hmd(A_0, zho);
        BinaryHelper.hmd(A_0, zhp);
        BinaryHelper.hmd(A_0, zhq);
        BinaryHelper.hmd(A_0, zhr);
        BinaryHelper.hmd(A_0, zhs);
        BinaryHelper.hmd(A_0, zht);
        BinaryHelper.hmd(A_0, zhu);
        BinaryHelper.hmd(A_0, zhv);
        BinaryHelper.hmd(A_0, zhw);
        BinaryHelper.hmd(A_0, zhx);
        BinaryHelper.hmd(A_0, zhy);
        BinaryHelper.hmd(A_0, zhz);
        BinaryHelper.hmd(A_0, zia);
        BinaryHelper.hmd(A_0, zib);
        BinaryHelper.hmd(A_0, zic);
        BinaryHelper.hmd(A_0, zid);
        BinaryHelper.hmd(A_0, zie);
        BinaryHelper.hmd(A_0, zif);
        BinaryHelper.hmd(A_0, zig);
        BinaryHelper.hmd(A_0, zih);
        BinaryHelper.hmd(A_0, zii);
        BinaryHelper.hmd(A_0, zij);
        BinaryHelper.hmd(A_0, zik);
        BinaryHelper.hmd(A_0, zil);
        BinaryHelper.hmd(A_0, zim);
        BinaryHelper.hmd(A_0, zin);
        BinaryHelper.hmd(A_0, zio);
        BinaryHelper.hmd(A_0, zip);
        BinaryHelper.hmd(A_0, ziq);
        BinaryHelper.hmd(A_0, zir);
        BinaryHelper.hmd(A_0, zis);
        BinaryHelper.hmd(A_0, zit);
        BinaryHelper.hmd(A_0, ziu);
        BinaryHelper.hmd(A_0, ziv);
        BinaryHelper.hmd(A_0, ziw);
        BinaryHelper.hmd(A_0, zix);
        BinaryHelper.hmd(A_0, ziy);
        BinaryHelper.hmd(A_0, ziz);
        BinaryHelper.hmd(A_0, zja);
        BinaryHelper.hmd(A_0, zjb);
        BinaryHelper.hmd(A_0, zjc);
        BinaryHelper.hmd(A_0, zjd);
        BinaryHelper.hmd(A_0, zje);
        BinaryHelper.hmd(A_0, zjf);
        BinaryHelper.hmd(A_0, zjg);
        BinaryHelper.hmd(A_0, zjh);
        BinaryHelper.hmd(A_0, zji);
        BinaryHelper.hmd(A_0, zjj);
        BinaryHelper.hmd(A_0, zjk);
        BinaryHelper.hmd(A_0, zjl);
        BinaryHelper.hmd(A_0, zjm);
        BinaryHelper.hmd(A_0, zjn);
        BinaryHelper.hmd(A_0, zjo);
        BinaryHelper.hmd(A_0, zjp);
        BinaryHelper.hmd(A_0, zjq);
        BinaryHelper.hmd(A_0, zjr);
        BinaryHelper.hmd(A_0, zjs);
        BinaryHelper.hmd(A_0, zjt);
        BinaryHelper.hmd(A_0, zju);
        BinaryHelper.hmd(A_0, zjv);
        BinaryHelper.hmd(A_0, zjw);
        BinaryHelper.hmd(A_0, zjx);
        BinaryHelper.hmd(A_0, zjy);
        BinaryHelper.hmd(A_0, zjz);
        BinaryHelper.hmd(A_0, zka);
        BinaryHelper.hmd(A_0, zkb);
        BinaryHelper.hmd(A_0, zkc);
        BinaryHelper.hmd(A_0, zkd);
        BinaryHelper.hmd(A_0, zke);
        BinaryHelper.hmd(A_0, zkf);
        BinaryHelper.hmd(A_0, zkg);
        BinaryHelper.hmd(A_0, zkh);
        BinaryHelper.hmd(A_0, zki);
        BinaryHelper.hmd(A_0, zkj);
        BinaryHelper.hmd(A_0, zkk);
        BinaryHelper.hmd(A_0, zkl);
        BinaryHelper.hmd(A_0, zkm);
        BinaryHelper.hmd(A_0, zkn);
        BinaryHelper.hmd(A_0, zko);
        BinaryHelper.hmd(A_0, zkp);
        BinaryHelper.hmd(A_0, zkq);
        BinaryHelper.hmd(A_0, zkr);
        BinaryHelper.hmd(A_0, zks);
        BinaryHelper.hmd(A_0, zkt);
        BinaryHelper.hmd(A_0, zku);
        BinaryHelper.hmd(A_0, zkv);
        BinaryHelper.hmd(A_0, zkw);
        BinaryHelper.hmd(A_0, zkx);
        BinaryHelper.hmd(A_0, zky);
        BinaryHelper.hmd(A_0, zkz);
        BinaryHelper.hmd(A_0, zla);
        BinaryHelper.hmd(A_0, zlb);
        BinaryHelper.hmd(A_0, zlc);
        BinaryHelper.hmd(A_0, zld);
        BinaryHelper.hmd(A_0, zle);
        BinaryHelper.hmd(A_0, zlf);
        BinaryHelper.hmd(A_0, zlg);
        BinaryHelper.hmd(A_0, zlh);
        BinaryHelper.hmd(A_0, zli);
        BinaryHelper.hmd(A_0, zlj);
        BinaryHelper.hmd(A_0, zlk);
        BinaryHelper.hmd(A_0, zll);
        BinaryHelper.hmd(A_0, zlm);
        BinaryHelper.hmd(A_0, zln);
        BinaryHelper.hmd(A_0, zlo);
        BinaryHelper.hmd(A_0, zlp);
        BinaryHelper.hmd(A_0, zlq);
        BinaryHelper.hmd(A_0, zlr);
        BinaryHelper.hmd(A_0, zls);
        BinaryHelper.hmd(A_0, zlt);
        BinaryHelper.hmd(A_0, zlu);
        BinaryHelper.hmd(A_0, zlv);
        BinaryHelper.hmd(A_0, zlw);
        BinaryHelper.hmd(A_0, zlx);
        BinaryHelper.hmd(A_0, zly);
        BinaryHelper.hmd(A_0, zlz);
        BinaryHelper.hmd(A_0, zma);
        BinaryHelper.hmd(A_0, zmb);
        BinaryHelper.hmd(A_0, zmc);
        BinaryHelper.hmd(A_0, zmd);
        BinaryHelper.hmd(A_0, zme);
        BinaryHelper.hmd(A_0, zmf);
        BinaryHelper.hmd(A_0, zmg);
        BinaryHelper.hmd(A_0, zmh);
        BinaryHelper.hmd(A_0, zmi);
        BinaryHelper.hmd(A_0, zmj);
        BinaryHelper.hmd(A_0, zmk);
        BinaryHelper.hmd(A_0, zml);
    }

    /// <summary>
    /// Reads 30 more hme values, zmm through znp. ReadBody calls this only when zei is at least
    /// 217, and WriteBody gates WriteOffsetsV217 on the same test, so for a given zei the block
    /// appears on output exactly when it is expected on input.
    /// </summary>
    private void ReadOffsetsV217(System.IO.BinaryReader A_0)
    {
        zmm = BinaryHelper.hme(A_0);
        zmn = BinaryHelper.hme(A_0);
        zmo = BinaryHelper.hme(A_0);
        zmp = BinaryHelper.hme(A_0);
        zmq = BinaryHelper.hme(A_0);
        zmr = BinaryHelper.hme(A_0);
        zms = BinaryHelper.hme(A_0);
        zmt = BinaryHelper.hme(A_0);
        zmu = BinaryHelper.hme(A_0);
        zmv = BinaryHelper.hme(A_0);
        zmw = BinaryHelper.hme(A_0);
        zmx = BinaryHelper.hme(A_0);
        zmy = BinaryHelper.hme(A_0);
        zmz = BinaryHelper.hme(A_0);
        zna = BinaryHelper.hme(A_0);
        znb = BinaryHelper.hme(A_0);
        znc = BinaryHelper.hme(A_0);
        znd = BinaryHelper.hme(A_0);
        zne = BinaryHelper.hme(A_0);
        znf = BinaryHelper.hme(A_0);
        zng = BinaryHelper.hme(A_0);
        znh = BinaryHelper.hme(A_0);
        zni = BinaryHelper.hme(A_0);
        znj = BinaryHelper.hme(A_0);
        znk = BinaryHelper.hme(A_0);
        znl = BinaryHelper.hme(A_0);
        znm = BinaryHelper.hme(A_0);
        znn = BinaryHelper.hme(A_0);
        zno = BinaryHelper.hme(A_0);
        znp = BinaryHelper.hme(A_0);
    }

    /// <summary>
    /// Writes the 30 fields of ReadOffsetsV217 in the same order; WriteBody calls it under the same
    /// zei &gt;= 217 test.
    /// </summary>
    private void WriteOffsetsV217(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.hmd(A_0, zmm);
        BinaryHelper.hmd(A_0, zmn);
        BinaryHelper.hmd(A_0, zmo);
        BinaryHelper.hmd(A_0, zmp);
        BinaryHelper.hmd(A_0, zmq);
        BinaryHelper.hmd(A_0, zmr);
        BinaryHelper.hmd(A_0, zms);
        BinaryHelper.hmd(A_0, zmt);
        BinaryHelper.hmd(A_0, zmu);
        BinaryHelper.hmd(A_0, zmv);
        BinaryHelper.hmd(A_0, zmw);
        BinaryHelper.hmd(A_0, zmx);
        BinaryHelper.hmd(A_0, zmy);
        BinaryHelper.hmd(A_0, zmz);
        BinaryHelper.hmd(A_0, zna);
        BinaryHelper.hmd(A_0, znb);
        BinaryHelper.hmd(A_0, znc);
        BinaryHelper.hmd(A_0, znd);
        BinaryHelper.hmd(A_0, zne);
        BinaryHelper.hmd(A_0, znf);
        BinaryHelper.hmd(A_0, zng);
        BinaryHelper.hmd(A_0, znh);
        BinaryHelper.hmd(A_0, zni);
        BinaryHelper.hmd(A_0, znj);
        BinaryHelper.hmd(A_0, znk);
        BinaryHelper.hmd(A_0, znl);
        BinaryHelper.hmd(A_0, znm);
        BinaryHelper.hmd(A_0, znn);
        BinaryHelper.hmd(A_0, zno);
        BinaryHelper.hmd(A_0, znp);
    }

    /// <summary>
    /// Reads 56 hme values, znq through zpt, present only when zei is at least 257. Because 257 is
    /// above 217, any input that has this block also has the 30-value block before it.
    /// </summary>
    private void ReadOffsetsV257(System.IO.BinaryReader A_0)
    {
        znq = BinaryHelper.hme(A_0);
        znr = BinaryHelper.hme(A_0);
        zns = BinaryHelper.hme(A_0);
        znt = BinaryHelper.hme(A_0);
        znu = BinaryHelper.hme(A_0);
        znv = BinaryHelper.hme(A_0);
        znw = BinaryHelper.hme(A_0);
        znx = BinaryHelper.hme(A_0);
        zny = BinaryHelper.hme(A_0);
        znz = BinaryHelper.hme(A_0);
        zoa = BinaryHelper.hme(A_0);
        zob = BinaryHelper.hme(A_0);
        zoc = BinaryHelper.hme(A_0);
        zod = BinaryHelper.hme(A_0);
        zoe = BinaryHelper.hme(A_0);
        zof = BinaryHelper.hme(A_0);
        zog = BinaryHelper.hme(A_0);
        zoh = BinaryHelper.hme(A_0);
        zoi = BinaryHelper.hme(A_0);
        zoj = BinaryHelper.hme(A_0);
        zok = BinaryHelper.hme(A_0);
        zol = BinaryHelper.hme(A_0);
        zom = BinaryHelper.hme(A_0);
        zon = BinaryHelper.hme(A_0);
        zoo = BinaryHelper.hme(A_0);
        zop = BinaryHelper.hme(A_0);
        zoq = BinaryHelper.hme(A_0);
        zor = BinaryHelper.hme(A_0);
        zos = BinaryHelper.hme(A_0);
        zot = BinaryHelper.hme(A_0);
        zou = BinaryHelper.hme(A_0);
        zov = BinaryHelper.hme(A_0);
        zow = BinaryHelper.hme(A_0);
        zox = BinaryHelper.hme(A_0);
        zoy = BinaryHelper.hme(A_0);
        zoz = BinaryHelper.hme(A_0);
        zpa = BinaryHelper.hme(A_0);
        zpb = BinaryHelper.hme(A_0);
        zpc = BinaryHelper.hme(A_0);
        zpd = BinaryHelper.hme(A_0);
        zpe = BinaryHelper.hme(A_0);
        zpf = BinaryHelper.hme(A_0);
        zpg = BinaryHelper.hme(A_0);
        zph = BinaryHelper.hme(A_0);
        zpi = BinaryHelper.hme(A_0);
        zpj = BinaryHelper.hme(A_0);
        zpk = BinaryHelper.hme(A_0);
        zpl = BinaryHelper.hme(A_0);
        zpm = BinaryHelper.hme(A_0);
        zpn = BinaryHelper.hme(A_0);
        zpo = BinaryHelper.hme(A_0);
        zpp = BinaryHelper.hme(A_0);
        zpq = BinaryHelper.hme(A_0);
        zpr = BinaryHelper.hme(A_0);
        zps = BinaryHelper.hme(A_0);
        zpt = BinaryHelper.hme(A_0);
    }

    /// <summary>
    /// Mirror of ReadOffsetsV257 for the same 56 fields, written in read order.
    /// </summary>
    private void WriteOffsetsV257(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.hmd(A_0, znq);
        BinaryHelper.hmd(A_0, znr);
        BinaryHelper.hmd(A_0, zns);
        BinaryHelper.hmd(A_0, znt);
        BinaryHelper.hmd(A_0, znu);
        BinaryHelper.hmd(A_0, znv);
        BinaryHelper.hmd(A_0, znw);
        BinaryHelper.hmd(A_0, znx);
        BinaryHelper.hmd(A_0, zny);
        BinaryHelper.hmd(A_0, znz);
        BinaryHelper.hmd(A_0, zoa);
        BinaryHelper.hmd(A_0, zob);
        BinaryHelper.hmd(A_0, zoc);
        BinaryHelper.hmd(A_0, zod);
        BinaryHelper.hmd(A_0, zoe);
        BinaryHelper.hmd(A_0, zof);
        BinaryHelper.hmd(A_0, zog);
        BinaryHelper.hmd(A_0, zoh);
        BinaryHelper.hmd(A_0, zoi);
        BinaryHelper.hmd(A_0, zoj);
        BinaryHelper.hmd(A_0, zok);
        BinaryHelper.hmd(A_0, zol);
        BinaryHelper.hmd(A_0, zom);
        BinaryHelper.hmd(A_0, zon);
        BinaryHelper.hmd(A_0, zoo);
        BinaryHelper.hmd(A_0, zop);
        BinaryHelper.hmd(A_0, zoq);
        BinaryHelper.hmd(A_0, zor);
        BinaryHelper.hmd(A_0, zos);
        BinaryHelper.hmd(A_0, zot);
        BinaryHelper.hmd(A_0, zou);
        BinaryHelper.hmd(A_0, zov);
        BinaryHelper.hmd(A_0, zow);
        BinaryHelper.hmd(A_0, zox);
        BinaryHelper.hmd(A_0, zoy);
        BinaryHelper.hmd(A_0, zoz);
        BinaryHelper.hmd(A_0, zpa);
        BinaryHelper.hmd(A_0, zpb);
        BinaryHelper.hmd(A_0, zpc);
        BinaryHelper.hmd(A_0, zpd);
        BinaryHelper.hmd(A_0, zpe);
        BinaryHelper.hmd(A_0, zpf);
        BinaryHelper.hmd(A_0, zpg);
        BinaryHelper.hmd(A_0, zph);
        BinaryHelper.hmd(A_0, zpi);
        BinaryHelper.hmd(A_0, zpj);
        BinaryHelper.hmd(A_0, zpk);
        BinaryHelper.hmd(A_0, zpl);
        BinaryHelper.hmd(A_0, zpm);
        BinaryHelper.hmd(A_0, zpn);
        BinaryHelper.hmd(A_0, zpo);
        BinaryHelper.hmd(A_0, zpp);
        BinaryHelper.hmd(A_0, zpq);
        BinaryHelper.hmd(A_0, zpr);
        BinaryHelper.hmd(A_0, zps);
        BinaryHelper.hmd(A_0, zpt);
    }

    /// <summary>
    /// Reads another 56 hme values, zpu through zrx, present when zei is at least 268. This block
    /// is therefore always preceded by the two smaller optional blocks.
    /// </summary>
    private void ReadOffsetsV268(System.IO.BinaryReader A_0)
    {
        zpu = BinaryHelper.hme(A_0);
        zpv = BinaryHelper.hme(A_0);
        zpw = BinaryHelper.hme(A_0);
        zpx = BinaryHelper.hme(A_0);
        zpy = BinaryHelper.hme(A_0);
        zpz = BinaryHelper.hme(A_0);
        zqa = BinaryHelper.hme(A_0);
        zqb = BinaryHelper.hme(A_0);
        zqc = BinaryHelper.hme(A_0);
        zqd = BinaryHelper.hme(A_0);
        zqe = BinaryHelper.hme(A_0);
        zqf = BinaryHelper.hme(A_0);
        zqg = BinaryHelper.hme(A_0);
        zqh = BinaryHelper.hme(A_0);
        zqi = BinaryHelper.hme(A_0);
        zqj = BinaryHelper.hme(A_0);
        zqk = BinaryHelper.hme(A_0);
        zql = BinaryHelper.hme(A_0);
        zqm = BinaryHelper.hme(A_0);
        zqn = BinaryHelper.hme(A_0);
        zqo = BinaryHelper.hme(A_0);
        zqp = BinaryHelper.hme(A_0);
        zqq = BinaryHelper.hme(A_0);
        zqr = BinaryHelper.hme(A_0);
        zqs = BinaryHelper.hme(A_0);
        zqt = BinaryHelper.hme(A_0);
        zqu = BinaryHelper.hme(A_0);
        zqv = BinaryHelper.hme(A_0);
        zqw = BinaryHelper.hme(A_0);
        zqx = BinaryHelper.hme(A_0);
        zqy = BinaryHelper.hme(A_0);
        zqz = BinaryHelper.hme(A_0);
        zra = BinaryHelper.hme(A_0);
        zrb = BinaryHelper.hme(A_0);
        zrc = BinaryHelper.hme(A_0);
        zrd = BinaryHelper.hme(A_0);
        zre = BinaryHelper.hme(A_0);
        zrf = BinaryHelper.hme(A_0);
        zrg = BinaryHelper.hme(A_0);
        zrh = BinaryHelper.hme(A_0);
        zri = BinaryHelper.hme(A_0);
        zrj = BinaryHelper.hme(A_0);
        zrk = BinaryHelper.hme(A_0);
        zrl = BinaryHelper.hme(A_0);
        zrm = BinaryHelper.hme(A_0);
        zrn = BinaryHelper.hme(A_0);
        zro = BinaryHelper.hme(A_0);
        zrp = BinaryHelper.hme(A_0);
        zrq = BinaryHelper.hme(A_0);
        zrr = BinaryHelper.hme(A_0);
        zrs = BinaryHelper.hme(A_0);
        zrt = BinaryHelper.hme(A_0);
        zru = BinaryHelper.hme(A_0);
        zrv = BinaryHelper.hme(A_0);
        zrw = BinaryHelper.hme(A_0);
        zrx = BinaryHelper.hme(A_0);
    }

    /// <summary>
    /// Writes the 56 fields of ReadOffsetsV268 in read order.
    /// </summary>
    private void WriteOffsetsV268(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.hmd(A_0, zpu);
        BinaryHelper.hmd(A_0, zpv);
        BinaryHelper.hmd(A_0, zpw);
        BinaryHelper.hmd(A_0, zpx);
        BinaryHelper.hmd(A_0, zpy);
        BinaryHelper.hmd(A_0, zpz);
        BinaryHelper.hmd(A_0, zqa);
        BinaryHelper.hmd(A_0, zqb);
        BinaryHelper.hmd(A_0, zqc);
        BinaryHelper.hmd(A_0, zqd);
        BinaryHelper.hmd(A_0, zqe);
        BinaryHelper.hmd(A_0, zqf);
        BinaryHelper.hmd(A_0, zqg);
        BinaryHelper.hmd(A_0, zqh);
        BinaryHelper.hmd(A_0, zqi);
        BinaryHelper.hmd(A_0, zqj);
        BinaryHelper.hmd(A_0, zqk);
        BinaryHelper.hmd(A_0, zql);
        BinaryHelper.hmd(A_0, zqm);
        BinaryHelper.hmd(A_0, zqn);
        BinaryHelper.hmd(A_0, zqo);
        BinaryHelper.hmd(A_0, zqp);
        BinaryHelper.hmd(A_0, zqq);
        BinaryHelper.hmd(A_0, zqr);
        BinaryHelper.hmd(A_0, zqs);
        BinaryHelper.hmd(A_0, zqt);
        BinaryHelper.hmd(A_0, zqu);
        BinaryHelper.hmd(A_0, zqv);
        BinaryHelper.hmd(A_0, zqw);
        BinaryHelper.hmd(A_0, zqx);
        BinaryHelper.hmd(A_0, zqy);
        BinaryHelper.hmd(A_0, zqz);
        BinaryHelper.hmd(A_0, zra);
        BinaryHelper.hmd(A_0, zrb);
        BinaryHelper.hmd(A_0, zrc);
        BinaryHelper.hmd(A_0, zrd);
        BinaryHelper.hmd(A_0, zre);
        BinaryHelper.hmd(A_0, zrf);
        BinaryHelper.hmd(A_0, zrg);
        BinaryHelper.hmd(A_0, zrh);
        BinaryHelper.hmd(A_0, zri);
        BinaryHelper.hmd(A_0, zrj);
        BinaryHelper.hmd(A_0, zrk);
        BinaryHelper.hmd(A_0, zrl);
        BinaryHelper.hmd(A_0, zrm);
        BinaryHelper.hmd(A_0, zrn);
        BinaryHelper.hmd(A_0, zro);
        BinaryHelper.hmd(A_0, zrp);
        BinaryHelper.hmd(A_0, zrq);
        BinaryHelper.hmd(A_0, zrr);
        BinaryHelper.hmd(A_0, zrs);
        BinaryHelper.hmd(A_0, zrt);
        BinaryHelper.hmd(A_0, zru);
        BinaryHelper.hmd(A_0, zrv);
        BinaryHelper.hmd(A_0, zrw);
        BinaryHelper.hmd(A_0, zrx);
    }

    /// <summary>
    /// Keeps the final 152 bytes as an opaque array when zei is at least 274, so WriteReservedV274
    /// can reproduce them as they were.
    /// </summary>
    private void ReadReservedV274(System.IO.BinaryReader A_0)
    {
        // A short stream gives fewer than 152 bytes here without an exception, and
        // WriteReservedV274 later writes that shorter array.
        zry = A_0.ReadBytes(152);
    }

    private void WriteReservedV274(System.IO.BinaryWriter A_0)
    {
        // A null zry makes BinaryWriter.Write throw ArgumentNullException, so zry must be set
        // whenever zei is at least 274 at write time.
        A_0.Write(zry);
    }

    /// <summary>
    /// Full read sequence: header, zes, padding, zev, info, zfh, the main block, then the blocks
    /// chosen by zei. Each step reads from where the previous one stopped, so this order is the
    /// layout. The single values zes, zev and zfh sit between the blocks and are read here rather
    /// than inside any helper.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader A_0)
    {
        // ReadHeader must run first because it sets zei, which every test below reads.
        ReadHeader(A_0);
        // zes is a single hmf value between the header and the padding run; WriteBody writes it
        // back at the same point.
        zes = BinaryHelper.hmf(A_0);
        ReadPadding(A_0);
        zev = BinaryHelper.hmf(A_0);
        ReadInfo(A_0);
        // zfh is read immediately before the 186-value main block.
        zfh = BinaryHelper.hmf(A_0);
        ReadMainOffsets(A_0);
        // These are independent ifs with rising thresholds, so the blocks accumulate. zei = 260
        // reads the 217 and 257 blocks but not the 268 or 274 ones, zei = 216 reads none, and zei
        // = 300 reads all four.
        if (zei >= 217)
            ReadOffsetsV217(A_0);
        if (zei >= 257)
            ReadOffsetsV257(A_0);
        if (zei >= 268)
            ReadOffsetsV268(A_0);
        // At 274 or more, the trailing 152-byte run follows the 268 block.
        if (zei >= 274)
            ReadReservedV274(A_0);
    }

    /// <summary>
    /// Writes the same sequence as ReadBody. The optional blocks are chosen from zei as it is now,
    /// not as it was when read, so changing zei between reading and writing adds or drops whole
    /// blocks. Raising zei from 250 to 260 makes WriteBody emit the 56 fields of WriteOffsetsV257
    /// with whatever values they currently hold.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter A_0)
    {
        // WriteHeader writes zei before any gated block, so a reader of the output sees the same
        // value that chose the blocks written below.
        WriteHeader(A_0);
        BinaryHelper.hmd(A_0, zes);
        WritePadding(A_0);
        BinaryHelper.hmd(A_0, zev);
        WriteInfo(A_0);
        BinaryHelper.hmd(A_0, zfh);
        WriteMainOffsets(A_0);
        // These four tests match ReadBody's thresholds one for one; keeping them identical is what
        // lets ReadBody read this output back.
        if (zei >= 217)
            WriteOffsetsV217(A_0);
        if (zei >= 257)
            WriteOffsetsV257(A_0);
        if (zei >= 268)
            WriteOffsetsV268(A_0);
        if (zei >= 274)
            WriteReservedV274(A_0);
    }

    /// <summary>
    /// Adds A_1 to each of 44 main-block fields whose current value is strictly greater than A_0,
    /// leaving the rest untouched. For A_0 = 1000 and A_1 = 64, a field holding 1200 becomes 1264,
    /// one holding 1000 stays 1000 because the test is strict, and one holding 0 stays 0. A
    /// negative A_1 moves the matching fields down instead. The header, padding, info and
    /// optional-block fields are never changed here.
    /// </summary>
    public void Animate(long A_0, long A_1)
    {
        // Each field is tested against A_0 before its own update, and no field is compared with
        // another, so the order of these checks does not affect the result.
        if (zgi > A_0)
            zgi += A_1;

        // A field at or below A_0 is left alone. Calling with A_0 below every field shifts all 44
        // of them, and calling with A_0 at or above every field changes none.
        if (zje > A_0)
            zje += A_1;

        if (zgu > A_0)
            zgu += A_1;

        if (zja > A_0)
            zja += A_1;

        if (zgs > A_0)
            zgs += A_1;

        if (zgq > A_0)
            zgq += A_1;

        if (zjw > A_0)
            zjw += A_1;

        if (zgw > A_0)
            zgw += A_1;

        if (zgo > A_0)
            zgo += A_1;

        if (zjs > A_0)
            zjs += A_1;

        // The list is not in field order. Whether a field is shifted depends only on its presence
        // in this sequence, so a main-block field not listed here keeps its value when Animate
        // runs.
        if (zlw > A_0)
            zlw += A_1;

        if (zio > A_0)
            zio += A_1;

        if (ziq > A_0)
            ziq += A_1;

        if (zha > A_0)
            zha += A_1;

        if (zhc > A_0)
            zhc += A_1;

        if (zjo > A_0)
            zjo += A_1;

        if (zim > A_0)
            zim += A_1;

        if (zik > A_0)
            zik += A_1;

        if (zie > A_0)
            zie += A_1;

        if (zgy > A_0)
            zgy += A_1;

        if (zkq > A_0)
            zkq += A_1;

        if (zkc > A_0)
            zkc += A_1;

        if (zjm > A_0)
            zjm += A_1;

        if (zla > A_0)
            zla += A_1;

        if (zlu > A_0)
            zlu += A_1;

        if (zjk > A_0)
            zjk += A_1;

        if (zji > A_0)
            zji += A_1;

        if (zkw > A_0)
            zkw += A_1;

        // Calls are cumulative: with a positive A_1 every shifted field stays above A_0, so a
        // second call with the same arguments shifts the same fields again, 1200 going to 1264 and
        // then 1328.
        if (zmi > A_0)
            zmi += A_1;

        if (zhe > A_0)
            zhe += A_1;

        if (zks > A_0)
            zks += A_1;

        if (zjy > A_0)
            zjy += A_1;

        if (zhk > A_0)
            zhk += A_1;

        if (zho > A_0)
            zho += A_1;

        if (zhm > A_0)
            zhm += A_1;

        if (zhi > A_0)
            zhi += A_1;

        if (zhq > A_0)
            zhq += A_1;

        if (zhw > A_0)
            zhw += A_1;

        if (zis > A_0)
            zis += A_1;

        if (zjg > A_0)
            zjg += A_1;

        if (zgm > A_0)
            zgm += A_1;

        if (zhs > A_0)
            zhs += A_1;

        if (zhu > A_0)
            zhu += A_1;

        // This is the last adjustment. Animate returns nothing and does not write, so the shifted
        // values reach the output only through a later WriteBody, inside WriteMainOffsets.
        if (zhg > A_0)
            zhg += A_1;
    }
}
