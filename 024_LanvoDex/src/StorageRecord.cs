internal partial class StorageRecord : RecordBase
{
    /// <summary>
    /// Exposes the 512 bit (0x200) of zhi as a flag. The other bits of zhi are not interpreted
    /// here. WriteHeader writes zhi back out, so toggling this flag changes the serialized header.
    /// </summary>
    public bool IsActive
    {
        get
        {
            // Masks out every bit except 512. For example, zhi = 513 gives true and zhi = 1 gives
            // false.
            return (zhi & 512) == 512;
        }
        set
        {
            // A true value sets the bit and a false value clears it. Assigning the value the flag
            // already has leaves zhi unchanged.
            if (value)
            {
                // OR sets the bit without disturbing the others: 1 | 512 = 513. If the bit is
                // already set, zhi stays the same.
                zhi |= 512;
            }
            else
            {
                // 65023 is 0xFDFF, which is 0xFFFF with only the 512 bit cleared. So 513 & 65023 =
                // 1, and the other low 16 bits keep their values.
                zhi &= 65023;
            }
        }
    }

    /// <summary>
    /// Reads the fixed leading group of the record in this order: seven values through SprmIo.hnx,
    /// one 32-bit integer, two single bytes and a 12-byte block. The reader only moves forward, so
    /// the order cannot change, and WriteHeader must emit the same sequence.
    /// </summary>
    private void ReadHeader(System.IO.BinaryReader reader)
    {
        zhd = SprmIo.hnx(reader);
        // zhe is read here, ahead of every gated block, so ReadFields can already test it when
        // deciding which offset blocks follow.
        zhe = SprmIo.hnx(reader);
        zhf = SprmIo.hnx(reader);
        zhg = SprmIo.hnx(reader);
        zhh = SprmIo.hnx(reader);
        // zhi carries the bit that IsActive reads and writes.
        zhi = SprmIo.hnx(reader);
        zhj = SprmIo.hnx(reader);
        // BinaryReader.ReadInt32 consumes four bytes in little-endian order.
        zhk = reader.ReadInt32();
        zhl = reader.ReadByte();
        zhm = reader.ReadByte();
        // ReadBytes returns a shorter array instead of throwing if the stream ends early. After a
        // truncated read, zhn can therefore hold fewer than 12 bytes.
        zhn = reader.ReadBytes(12);
    }

    /// <summary>
    /// Mirrors ReadHeader with the same fields, order and helper pairing. A record that was read
    /// and then left unchanged is written back with its header laid out as it was read.
    /// </summary>
    private void WriteHeader(System.IO.BinaryWriter writer)
    {
        SprmIo.hnv(writer, zhd);
        SprmIo.hnv(writer, zhe);
        SprmIo.hnv(writer, zhf);
        SprmIo.hnv(writer, zhg);
        SprmIo.hnv(writer, zhh);
        SprmIo.hnv(writer, zhi);
        SprmIo.hnv(writer, zhj);
        // zhk, zhl and zhm are written through the BinaryWriter.Write overloads that match their
        // field types. These pair with the ReadInt32 and ReadByte calls that filled them.
        writer.Write(zhk);
        writer.Write(zhl);
        writer.Write(zhm);
        // Write(byte[]) emits the whole array at whatever length it has. zhn must hold exactly 12
        // bytes for later fields to land where ReadHeader expects them, and a null zhn makes
        // BinaryWriter throw.
        writer.Write(zhn);
    }

    /// <summary>
    /// Reads a 26-byte raw block followed by one hnx value. ReadFields calls this between reading
    /// zho and zhr.
    /// </summary>
    private void ReadShortValues(System.IO.BinaryReader reader)
    {
        // Kept as raw bytes; nothing in this class looks inside zhp.
        zhp = reader.ReadBytes(26);
        zhq = SprmIo.hnx(reader);
    }

    /// <summary>
    /// Writes zhp and then zhq, the same order ReadShortValues used to read them.
    /// </summary>
    private void WriteShortValues(System.IO.BinaryWriter writer)
    {
        // Same length rule as zhn: all 26 bytes must be present for zhq and everything after it to
        // stay aligned.
        writer.Write(zhp);
        SprmIo.hnv(writer, zhq);
    }

    /// <summary>
    /// Reads, in order: one hnw value, an 8-byte block, eight 32-bit integers (zhu through zib) and
    /// a trailing 44-byte block.
    /// </summary>
    private void ReadLongValues(System.IO.BinaryReader reader)
    {
        // zhs is read with hnw, like the offset tables, rather than with the hnx used for the
        // header values.
        zhs = SprmIo.hnw(reader);
        zht = reader.ReadBytes(8);
        // zhu through zib are eight consecutive little-endian 32-bit integers, 32 bytes in all.
        zhu = reader.ReadInt32();
        zhv = reader.ReadInt32();
        zhw = reader.ReadInt32();
        zhx = reader.ReadInt32();
        zhy = reader.ReadInt32();
        zhz = reader.ReadInt32();
        zia = reader.ReadInt32();
        zib = reader.ReadInt32();
        // 44 raw bytes close the block. If the stream ends early, zic ends up shorter than 44.
        zic = reader.ReadBytes(44);
    }

    /// <summary>
    /// Mirrors ReadLongValues. The eight integers are written with BinaryWriter.Write, four
    /// little-endian bytes each.
    /// </summary>
    private void WriteLongValues(System.IO.BinaryWriter writer)
    {
        SprmIo.hnv(writer, zhs);
        // zht and zic are written at their current lengths. They must stay 8 and 44 bytes long to
        // keep the layout that ReadLongValues expects.
        writer.Write(zht);
        writer.Write(zhu);
        writer.Write(zhv);
        writer.Write(zhw);
        writer.Write(zhx);
        writer.Write(zhy);
        writer.Write(zhz);
        writer.Write(zia);
        writer.Write(zib);
        writer.Write(zic);
    }

    /// <summary>
    /// Reads the unconditional offset table: 186 values, zie through zph, each through SprmIo.hnw,
    /// in declaration order. Forty-four of them are the fields Advance adjusts; the rest are only
    /// carried through to WriteBaseOffsets.
    /// </summary>
    private void ReadBaseOffsets(System.IO.BinaryReader reader)
    {
        // The sequence is positional. Inserting, dropping or reordering a line here shifts every
        // later value and every gated block, and the matching line in WriteBaseOffsets must change
        // the same way.
        zie = SprmIo.hnw(reader);
        zif = SprmIo.hnw(reader);
        zig = SprmIo.hnw(reader);
        zih = SprmIo.hnw(reader);
        zii = SprmIo.hnw(reader);
        zij = SprmIo.hnw(reader);
        zik = SprmIo.hnw(reader);
        zil = SprmIo.hnw(reader);
        zim = SprmIo.hnw(reader);
        zin = SprmIo.hnw(reader);
        zio = SprmIo.hnw(reader);
        zip = SprmIo.hnw(reader);
        ziq = SprmIo.hnw(reader);
        zir = SprmIo.hnw(reader);
        zis = SprmIo.hnw(reader);
        zit = SprmIo.hnw(reader);
        ziu = SprmIo.hnw(reader);
        ziv = SprmIo.hnw(reader);
        ziw = SprmIo.hnw(reader);
        zix = SprmIo.hnw(reader);
        ziy = SprmIo.hnw(reader);
        ziz = SprmIo.hnw(reader);
        zja = SprmIo.hnw(reader);
        zjb = SprmIo.hnw(reader);
        zjc = SprmIo.hnw(reader);
        zjd = SprmIo.hnw(reader);
        // zje is one of the values Advance moves when content is inserted before it.
        zje = SprmIo.hnw(reader);
        zjf = SprmIo.hnw(reader);
        zjg = SprmIo.hnw(reader);
        zjh = SprmIo.hnw(reader);
        zji = SprmIo.hnw(reader);
        zjj = SprmIo.hnw(reader);
        zjk = SprmIo.hnw(reader);
        zjl = SprmIo.hnw(reader);
        zjm = SprmIo.hnw(reader);
        zjn = SprmIo.hnw(reader);
        zjo = SprmIo.hnw(reader);
        zjp = SprmIo.hnw(reader);
        zjq = SprmIo.hnw(reader);
        zjr = SprmIo.hnw(reader);
        zjs = SprmIo.hnw(reader);
        zjt = SprmIo.hnw(reader);
        zju = SprmIo.hnw(reader);
        zjv = SprmIo.hnw(reader);
        zjw = SprmIo.hnw(reader);
        zjx = SprmIo.hnw(reader);
        zjy = SprmIo.hnw(reader);
        zjz = SprmIo.hnw(reader);
        zka = SprmIo.hnw(reader);
        zkb = SprmIo.hnw(reader);
        zkc = SprmIo.hnw(reader);
        zkd = SprmIo.hnw(reader);
        zke = SprmIo.hnw(reader);
        zkf = SprmIo.hnw(reader);
        zkg = SprmIo.hnw(reader);
        zkh = SprmIo.hnw(reader);
        zki = SprmIo.hnw(reader);
        zkj = SprmIo.hnw(reader);
        zkk = SprmIo.hnw(reader);
        zkl = SprmIo.hnw(reader);
        zkm = SprmIo.hnw(reader);
        zkn = SprmIo.hnw(reader);
        zko = SprmIo.hnw(reader);
        zkp = SprmIo.hnw(reader);
        zkq = SprmIo.hnw(reader);
        zkr = SprmIo.hnw(reader);
        zks = SprmIo.hnw(reader);
        zkt = SprmIo.hnw(reader);
        zku = SprmIo.hnw(reader);
        zkv = SprmIo.hnw(reader);
        zkw = SprmIo.hnw(reader);
        zkx = SprmIo.hnw(reader);
        zky = SprmIo.hnw(reader);
        zkz = SprmIo.hnw(reader);
        zla = SprmIo.hnw(reader);
        zlb = SprmIo.hnw(reader);
        zlc = SprmIo.hnw(reader);
        zld = SprmIo.hnw(reader);
        zle = SprmIo.hnw(reader);
        zlf = SprmIo.hnw(reader);
        zlg = SprmIo.hnw(reader);
        zlh = SprmIo.hnw(reader);
        zli = SprmIo.hnw(reader);
        zlj = SprmIo.hnw(reader);
        zlk = SprmIo.hnw(reader);
        zll = SprmIo.hnw(reader);
        zlm = SprmIo.hnw(reader);
        zln = SprmIo.hnw(reader);
        zlo = SprmIo.hnw(reader);
        zlp = SprmIo.hnw(reader);
        zlq = SprmIo.hnw(reader);
        zlr = SprmIo.hnw(reader);
        zls = SprmIo.hnw(reader);
        zlt = SprmIo.hnw(reader);
        zlu = SprmIo.hnw(reader);
        zlv = SprmIo.hnw(reader);
        zlw = SprmIo.hnw(reader);
        zlx = SprmIo.hnw(reader);
        zly = SprmIo.hnw(reader);
        zlz = SprmIo.hnw(reader);
        zma = SprmIo.hnw(reader);
        zmb = SprmIo.hnw(reader);
        zmc = SprmIo.hnw(reader);
        zmd = SprmIo.hnw(reader);
        zme = SprmIo.hnw(reader);
        zmf = SprmIo.hnw(reader);
        zmg = SprmIo.hnw(reader);
        zmh = SprmIo.hnw(reader);
        zmi = SprmIo.hnw(reader);
        zmj = SprmIo.hnw(reader);
        zmk = SprmIo.hnw(reader);
        zml = SprmIo.hnw(reader);
        zmm = SprmIo.hnw(reader);
        zmn = SprmIo.hnw(reader);
        zmo = SprmIo.hnw(reader);
        zmp = SprmIo.hnw(reader);
        zmq = SprmIo.hnw(reader);
        zmr = SprmIo.hnw(reader);
        zms = SprmIo.hnw(reader);
        zmt = SprmIo.hnw(reader);
        zmu = SprmIo.hnw(reader);
        zmv = SprmIo.hnw(reader);
        zmw = SprmIo.hnw(reader);
        zmx = SprmIo.hnw(reader);
        zmy = SprmIo.hnw(reader);
        zmz = SprmIo.hnw(reader);
        zna = SprmIo.hnw(reader);
        znb = SprmIo.hnw(reader);
        znc = SprmIo.hnw(reader);
        znd = SprmIo.hnw(reader);
        zne = SprmIo.hnw(reader);
        znf = SprmIo.hnw(reader);
        zng = SprmIo.hnw(reader);
        znh = SprmIo.hnw(reader);
        zni = SprmIo.hnw(reader);
        znj = SprmIo.hnw(reader);
        znk = SprmIo.hnw(reader);
        znl = SprmIo.hnw(reader);
        znm = SprmIo.hnw(reader);
        znn = SprmIo.hnw(reader);
        zno = SprmIo.hnw(reader);
        znp = SprmIo.hnw(reader);
        znq = SprmIo.hnw(reader);
        znr = SprmIo.hnw(reader);
        zns = SprmIo.hnw(reader);
        znt = SprmIo.hnw(reader);
        znu = SprmIo.hnw(reader);
        znv = SprmIo.hnw(reader);
        znw = SprmIo.hnw(reader);
        znx = SprmIo.hnw(reader);
        zny = SprmIo.hnw(reader);
        znz = SprmIo.hnw(reader);
        zoa = SprmIo.hnw(reader);
        zob = SprmIo.hnw(reader);
        zoc = SprmIo.hnw(reader);
        zod = SprmIo.hnw(reader);
        zoe = SprmIo.hnw(reader);
        zof = SprmIo.hnw(reader);
        zog = SprmIo.hnw(reader);
        zoh = SprmIo.hnw(reader);
        zoi = SprmIo.hnw(reader);
        zoj = SprmIo.hnw(reader);
        zok = SprmIo.hnw(reader);
        zol = SprmIo.hnw(reader);
        zom = SprmIo.hnw(reader);
        zon = SprmIo.hnw(reader);
        zoo = SprmIo.hnw(reader);
        zop = SprmIo.hnw(reader);
        zoq = SprmIo.hnw(reader);
        zor = SprmIo.hnw(reader);
        zos = SprmIo.hnw(reader);
        zot = SprmIo.hnw(reader);
        zou = SprmIo.hnw(reader);
        zov = SprmIo.hnw(reader);
        zow = SprmIo.hnw(reader);
        zox = SprmIo.hnw(reader);
        zoy = SprmIo.hnw(reader);
        zoz = SprmIo.hnw(reader);
        zpa = SprmIo.hnw(reader);
        zpb = SprmIo.hnw(reader);
        zpc = SprmIo.hnw(reader);
        zpd = SprmIo.hnw(reader);
        zpe = SprmIo.hnw(reader);
        zpf = SprmIo.hnw(reader);
        zpg = SprmIo.hnw(reader);
        // zph ends the base table. The first gated block, if any, starts directly after it.
        zph = SprmIo.hnw(reader);
    }

    /// <summary>
    /// Writes the 186 base values back with hnv, in the order ReadBaseOffsets read them. If Advance
    /// has run, the shifted values are the ones written.
    /// </summary>
    private void WriteBaseOffsets(System.IO.BinaryWriter writer)
    {
        // Each line pairs one-to-one with the same field's line in ReadBaseOffsets, and the two
        // lists must stay in step.
        SprmIo.hnv(writer, zie);
        SprmIo.hnv(writer, zif);
        SprmIo.hnv(writer, zig);
        SprmIo.hnv(writer, zih);
        SprmIo.hnv(writer, zii);
        SprmIo.hnv(writer, zij);
        SprmIo.hnv(writer, zik);
        SprmIo.hnv(writer, zil);
        SprmIo.hnv(writer, zim);
        SprmIo.hnv(writer, zin);
        SprmIo.hnv(writer, zio);
        SprmIo.hnv(writer, zip);
        SprmIo.hnv(writer, ziq);
        SprmIo.hnv(writer, zir);
        SprmIo.hnv(writer, zis);
        SprmIo.hnv(writer, zit);
        SprmIo.hnv(writer, ziu);
        SprmIo.hnv(writer, ziv);
        SprmIo.hnv(writer, ziw);
        SprmIo.hnv(writer, zix);
        SprmIo.hnv(writer, ziy);
        SprmIo.hnv(writer, ziz);
        SprmIo.hnv(writer, zja);
        SprmIo.hnv(writer, zjb);
        SprmIo.hnv(writer, zjc);
        SprmIo.hnv(writer, zjd);
        SprmIo.hnv(writer, zje);
        SprmIo.hnv(writer, zjf);
        SprmIo.hnv(writer, zjg);
        SprmIo.hnv(writer, zjh);
        SprmIo.hnv(writer, zji);
        SprmIo.hnv(writer, zjj);
        SprmIo.hnv(writer, zjk);
        SprmIo.hnv(writer, zjl);
        SprmIo.hnv(writer, zjm);
        SprmIo.hnv(writer, zjn);
        SprmIo.hnv(writer, zjo);
        SprmIo.hnv(writer, zjp);
        SprmIo.hnv(writer, zjq);
        SprmIo.hnv(writer, zjr);
        SprmIo.hnv(writer, zjs);
        SprmIo.hnv(writer, zjt);
        SprmIo.hnv(writer, zju);
        SprmIo.hnv(writer, zjv);
        SprmIo.hnv(writer, zjw);
        SprmIo.hnv(writer, zjx);
        SprmIo.hnv(writer, zjy);
        SprmIo.hnv(writer, zjz);
        SprmIo.hnv(writer, zka);
        SprmIo.hnv(writer, zkb);
        SprmIo.hnv(writer, zkc);
        SprmIo.hnv(writer, zkd);
        SprmIo.hnv(writer, zke);
        SprmIo.hnv(writer, zkf);
        SprmIo.hnv(writer, zkg);
        SprmIo.hnv(writer, zkh);
        SprmIo.hnv(writer, zki);
        SprmIo.hnv(writer, zkj);
        SprmIo.hnv(writer, zkk);
        SprmIo.hnv(writer, zkl);
        SprmIo.hnv(writer, zkm);
        SprmIo.hnv(writer, zkn);
        SprmIo.hnv(writer, zko);
        SprmIo.hnv(writer, zkp);
        SprmIo.hnv(writer, zkq);
        SprmIo.hnv(writer, zkr);
        SprmIo.hnv(writer, zks);
        SprmIo.hnv(writer, zkt);
        SprmIo.hnv(writer, zku);
        SprmIo.hnv(writer, zkv);
        SprmIo.hnv(writer, zkw);
        SprmIo.hnv(writer, zkx);
        SprmIo.hnv(writer, zky);
        SprmIo.hnv(writer, zkz);
        SprmIo.hnv(writer, zla);
        SprmIo.hnv(writer, zlb);
        SprmIo.hnv(writer, zlc);
        SprmIo.hnv(writer, zld);
        SprmIo.hnv(writer, zle);
        SprmIo.hnv(writer, zlf);
        SprmIo.hnv(writer, zlg);
        SprmIo.hnv(writer, zlh);
        SprmIo.hnv(writer, zli);
        SprmIo.hnv(writer, zlj);
        SprmIo.hnv(writer, zlk);
        SprmIo.hnv(writer, zll);
        SprmIo.hnv(writer, zlm);
        SprmIo.hnv(writer, zln);
        SprmIo.hnv(writer, zlo);
        SprmIo.hnv(writer, zlp);
        SprmIo.hnv(writer, zlq);
        SprmIo.hnv(writer, zlr);
        SprmIo.hnv(writer, zls);
        SprmIo.hnv(writer, zlt);
        SprmIo.hnv(writer, zlu);
        SprmIo.hnv(writer, zlv);
        SprmIo.hnv(writer, zlw);
        SprmIo.hnv(writer, zlx);
        SprmIo.hnv(writer, zly);
        SprmIo.hnv(writer, zlz);
        SprmIo.hnv(writer, zma);
        SprmIo.hnv(writer, zmb);
        SprmIo.hnv(writer, zmc);
        SprmIo.hnv(writer, zmd);
        SprmIo.hnv(writer, zme);
        SprmIo.hnv(writer, zmf);
        SprmIo.hnv(writer, zmg);
        SprmIo.hnv(writer, zmh);
        SprmIo.hnv(writer, zmi);
        SprmIo.hnv(writer, zmj);
        SprmIo.hnv(writer, zmk);
        SprmIo.hnv(writer, zml);
        SprmIo.hnv(writer, zmm);
        SprmIo.hnv(writer, zmn);
        SprmIo.hnv(writer, zmo);
        SprmIo.hnv(writer, zmp);
        SprmIo.hnv(writer, zmq);
        SprmIo.hnv(writer, zmr);
        SprmIo.hnv(writer, zms);
        SprmIo.hnv(writer, zmt);
        SprmIo.hnv(writer, zmu);
        SprmIo.hnv(writer, zmv);
        SprmIo.hnv(writer, zmw);
        SprmIo.hnv(writer, zmx);
        SprmIo.hnv(writer, zmy);
        SprmIo.hnv(writer, zmz);
        SprmIo.hnv(writer, zna);
        SprmIo.hnv(writer, znb);
        SprmIo.hnv(writer, znc);
        SprmIo.hnv(writer, znd);
        SprmIo.hnv(writer, zne);
        SprmIo.hnv(writer, znf);
        SprmIo.hnv(writer, zng);
        SprmIo.hnv(writer, znh);
        SprmIo.hnv(writer, zni);
        SprmIo.hnv(writer, znj);
        SprmIo.hnv(writer, znk);
        SprmIo.hnv(writer, znl);
        SprmIo.hnv(writer, znm);
        SprmIo.hnv(writer, znn);
        SprmIo.hnv(writer, zno);
        SprmIo.hnv(writer, znp);
        SprmIo.hnv(writer, znq);
        SprmIo.hnv(writer, znr);
        SprmIo.hnv(writer, zns);
        SprmIo.hnv(writer, znt);
        SprmIo.hnv(writer, znu);
        SprmIo.hnv(writer, znv);
        SprmIo.hnv(writer, znw);
        SprmIo.hnv(writer, znx);
        SprmIo.hnv(writer, zny);
        SprmIo.hnv(writer, znz);
        SprmIo.hnv(writer, zoa);
        SprmIo.hnv(writer, zob);
        SprmIo.hnv(writer, zoc);
        SprmIo.hnv(writer, zod);
        SprmIo.hnv(writer, zoe);
        SprmIo.hnv(writer, zof);
        SprmIo.hnv(writer, zog);
        SprmIo.hnv(writer, zoh);
        SprmIo.hnv(writer, zoi);
        SprmIo.hnv(writer, zoj);
        SprmIo.hnv(writer, zok);
        SprmIo.hnv(writer, zol);
        SprmIo.hnv(writer, zom);
        SprmIo.hnv(writer, zon);
        SprmIo.hnv(writer, zoo);
        SprmIo.hnv(writer, zop);
        SprmIo.hnv(writer, zoq);
        SprmIo.hnv(writer, zor);
        SprmIo.hnv(writer, zos);
        SprmIo.hnv(writer, zot);
        SprmIo.hnv(writer, zou);
        SprmIo.hnv(writer, zov);
        SprmIo.hnv(writer, zow);
        SprmIo.hnv(writer, zox);
        SprmIo.hnv(writer, zoy);
        SprmIo.hnv(writer, zoz);
        SprmIo.hnv(writer, zpa);
        SprmIo.hnv(writer, zpb);
        SprmIo.hnv(writer, zpc);
        SprmIo.hnv(writer, zpd);
        SprmIo.hnv(writer, zpe);
        SprmIo.hnv(writer, zpf);
        SprmIo.hnv(writer, zpg);
        // zph is the last base value written. WriteFields goes straight on to the gated blocks
        // after it.
        SprmIo.hnv(writer, zph);
    }

    /// <summary>
    /// Reads 30 more hnw values, zpi through zql. ReadFields only calls this when zhe is at least
    /// 217.
    /// </summary>
    private void ReadOffsetsLevel1(System.IO.BinaryReader reader)
    {
        // Advance does not touch any field in this block.
        zpi = SprmIo.hnw(reader);
        zpj = SprmIo.hnw(reader);
        zpk = SprmIo.hnw(reader);
        zpl = SprmIo.hnw(reader);
        zpm = SprmIo.hnw(reader);
        zpn = SprmIo.hnw(reader);
        zpo = SprmIo.hnw(reader);
        zpp = SprmIo.hnw(reader);
        zpq = SprmIo.hnw(reader);
        zpr = SprmIo.hnw(reader);
        zps = SprmIo.hnw(reader);
        zpt = SprmIo.hnw(reader);
        zpu = SprmIo.hnw(reader);
        zpv = SprmIo.hnw(reader);
        zpw = SprmIo.hnw(reader);
        zpx = SprmIo.hnw(reader);
        zpy = SprmIo.hnw(reader);
        zpz = SprmIo.hnw(reader);
        zqa = SprmIo.hnw(reader);
        zqb = SprmIo.hnw(reader);
        zqc = SprmIo.hnw(reader);
        zqd = SprmIo.hnw(reader);
        zqe = SprmIo.hnw(reader);
        zqf = SprmIo.hnw(reader);
        zqg = SprmIo.hnw(reader);
        zqh = SprmIo.hnw(reader);
        zqi = SprmIo.hnw(reader);
        zqj = SprmIo.hnw(reader);
        zqk = SprmIo.hnw(reader);
        zql = SprmIo.hnw(reader);
    }

    /// <summary>
    /// Mirrors ReadOffsetsLevel1 and is called under the same zhe &gt;= 217 test, so the block is
    /// written exactly when it would be read.
    /// </summary>
    private void WriteOffsetsLevel1(System.IO.BinaryWriter writer)
    {
        SprmIo.hnv(writer, zpi);
        SprmIo.hnv(writer, zpj);
        SprmIo.hnv(writer, zpk);
        SprmIo.hnv(writer, zpl);
        SprmIo.hnv(writer, zpm);
        SprmIo.hnv(writer, zpn);
        SprmIo.hnv(writer, zpo);
        SprmIo.hnv(writer, zpp);
        SprmIo.hnv(writer, zpq);
        SprmIo.hnv(writer, zpr);
        SprmIo.hnv(writer, zps);
        SprmIo.hnv(writer, zpt);
        SprmIo.hnv(writer, zpu);
        SprmIo.hnv(writer, zpv);
        SprmIo.hnv(writer, zpw);
        SprmIo.hnv(writer, zpx);
        SprmIo.hnv(writer, zpy);
        SprmIo.hnv(writer, zpz);
        SprmIo.hnv(writer, zqa);
        SprmIo.hnv(writer, zqb);
        SprmIo.hnv(writer, zqc);
        SprmIo.hnv(writer, zqd);
        SprmIo.hnv(writer, zqe);
        SprmIo.hnv(writer, zqf);
        SprmIo.hnv(writer, zqg);
        SprmIo.hnv(writer, zqh);
        SprmIo.hnv(writer, zqi);
        SprmIo.hnv(writer, zqj);
        SprmIo.hnv(writer, zqk);
        SprmIo.hnv(writer, zql);
    }

    /// <summary>
    /// Reads 56 hnw values, zqm through zsp, present when zhe is at least 257. Because 257 also
    /// passes the 217 test, this block always comes right after the level-1 block.
    /// </summary>
    private void ReadOffsetsLevel2(System.IO.BinaryReader reader)
    {
        zqm = SprmIo.hnw(reader);
        zqn = SprmIo.hnw(reader);
        zqo = SprmIo.hnw(reader);
        zqp = SprmIo.hnw(reader);
        zqq = SprmIo.hnw(reader);
        zqr = SprmIo.hnw(reader);
        zqs = SprmIo.hnw(reader);
        zqt = SprmIo.hnw(reader);
        zqu = SprmIo.hnw(reader);
        zqv = SprmIo.hnw(reader);
        zqw = SprmIo.hnw(reader);
        zqx = SprmIo.hnw(reader);
        zqy = SprmIo.hnw(reader);
        zqz = SprmIo.hnw(reader);
        zra = SprmIo.hnw(reader);
        zrb = SprmIo.hnw(reader);
        zrc = SprmIo.hnw(reader);
        zrd = SprmIo.hnw(reader);
        zre = SprmIo.hnw(reader);
        zrf = SprmIo.hnw(reader);
        zrg = SprmIo.hnw(reader);
        zrh = SprmIo.hnw(reader);
        zri = SprmIo.hnw(reader);
        zrj = SprmIo.hnw(reader);
        zrk = SprmIo.hnw(reader);
        zrl = SprmIo.hnw(reader);
        zrm = SprmIo.hnw(reader);
        zrn = SprmIo.hnw(reader);
        zro = SprmIo.hnw(reader);
        zrp = SprmIo.hnw(reader);
        zrq = SprmIo.hnw(reader);
        zrr = SprmIo.hnw(reader);
        zrs = SprmIo.hnw(reader);
        zrt = SprmIo.hnw(reader);
        zru = SprmIo.hnw(reader);
        zrv = SprmIo.hnw(reader);
        zrw = SprmIo.hnw(reader);
        zrx = SprmIo.hnw(reader);
        zry = SprmIo.hnw(reader);
        zrz = SprmIo.hnw(reader);
        zsa = SprmIo.hnw(reader);
        zsb = SprmIo.hnw(reader);
        zsc = SprmIo.hnw(reader);
        zsd = SprmIo.hnw(reader);
        zse = SprmIo.hnw(reader);
        zsf = SprmIo.hnw(reader);
        zsg = SprmIo.hnw(reader);
        zsh = SprmIo.hnw(reader);
        zsi = SprmIo.hnw(reader);
        zsj = SprmIo.hnw(reader);
        zsk = SprmIo.hnw(reader);
        zsl = SprmIo.hnw(reader);
        zsm = SprmIo.hnw(reader);
        zsn = SprmIo.hnw(reader);
        zso = SprmIo.hnw(reader);
        zsp = SprmIo.hnw(reader);
    }

    /// <summary>
    /// Writes the 56 level-2 values in read order. WriteFields gates this on zhe &gt;= 257, as
    /// ReadFields does.
    /// </summary>
    private void WriteOffsetsLevel2(System.IO.BinaryWriter writer)
    {
        SprmIo.hnv(writer, zqm);
        SprmIo.hnv(writer, zqn);
        SprmIo.hnv(writer, zqo);
        SprmIo.hnv(writer, zqp);
        SprmIo.hnv(writer, zqq);
        SprmIo.hnv(writer, zqr);
        SprmIo.hnv(writer, zqs);
        SprmIo.hnv(writer, zqt);
        SprmIo.hnv(writer, zqu);
        SprmIo.hnv(writer, zqv);
        SprmIo.hnv(writer, zqw);
        SprmIo.hnv(writer, zqx);
        SprmIo.hnv(writer, zqy);
        SprmIo.hnv(writer, zqz);
        SprmIo.hnv(writer, zra);
        SprmIo.hnv(writer, zrb);
        SprmIo.hnv(writer, zrc);
        SprmIo.hnv(writer, zrd);
        SprmIo.hnv(writer, zre);
        SprmIo.hnv(writer, zrf);
        SprmIo.hnv(writer, zrg);
        SprmIo.hnv(writer, zrh);
        SprmIo.hnv(writer, zri);
        SprmIo.hnv(writer, zrj);
        SprmIo.hnv(writer, zrk);
        SprmIo.hnv(writer, zrl);
        SprmIo.hnv(writer, zrm);
        SprmIo.hnv(writer, zrn);
        SprmIo.hnv(writer, zro);
        SprmIo.hnv(writer, zrp);
        SprmIo.hnv(writer, zrq);
        SprmIo.hnv(writer, zrr);
        SprmIo.hnv(writer, zrs);
        SprmIo.hnv(writer, zrt);
        SprmIo.hnv(writer, zru);
        SprmIo.hnv(writer, zrv);
        SprmIo.hnv(writer, zrw);
        SprmIo.hnv(writer, zrx);
        SprmIo.hnv(writer, zry);
        SprmIo.hnv(writer, zrz);
        SprmIo.hnv(writer, zsa);
        SprmIo.hnv(writer, zsb);
        SprmIo.hnv(writer, zsc);
        SprmIo.hnv(writer, zsd);
        SprmIo.hnv(writer, zse);
        SprmIo.hnv(writer, zsf);
        SprmIo.hnv(writer, zsg);
        SprmIo.hnv(writer, zsh);
        SprmIo.hnv(writer, zsi);
        SprmIo.hnv(writer, zsj);
        SprmIo.hnv(writer, zsk);
        SprmIo.hnv(writer, zsl);
        SprmIo.hnv(writer, zsm);
        SprmIo.hnv(writer, zsn);
        SprmIo.hnv(writer, zso);
        SprmIo.hnv(writer, zsp);
    }

    /// <summary>
    /// Reads another 56 hnw values, zsq through zut, when zhe is at least 268. It comes after
    /// levels 1 and 2, which that value also enables.
    /// </summary>
    private void ReadOffsetsLevel3(System.IO.BinaryReader reader)
    {
        zsq = SprmIo.hnw(reader);
        zsr = SprmIo.hnw(reader);
        zss = SprmIo.hnw(reader);
        zst = SprmIo.hnw(reader);
        zsu = SprmIo.hnw(reader);
        zsv = SprmIo.hnw(reader);
        zsw = SprmIo.hnw(reader);
        zsx = SprmIo.hnw(reader);
        zsy = SprmIo.hnw(reader);
        zsz = SprmIo.hnw(reader);
        zta = SprmIo.hnw(reader);
        ztb = SprmIo.hnw(reader);
        ztc = SprmIo.hnw(reader);
        ztd = SprmIo.hnw(reader);
        zte = SprmIo.hnw(reader);
        ztf = SprmIo.hnw(reader);
        ztg = SprmIo.hnw(reader);
        zth = SprmIo.hnw(reader);
        zti = SprmIo.hnw(reader);
        ztj = SprmIo.hnw(reader);
        ztk = SprmIo.hnw(reader);
        ztl = SprmIo.hnw(reader);
        ztm = SprmIo.hnw(reader);
        ztn = SprmIo.hnw(reader);
        zto = SprmIo.hnw(reader);
        ztp = SprmIo.hnw(reader);
        ztq = SprmIo.hnw(reader);
        ztr = SprmIo.hnw(reader);
        zts = SprmIo.hnw(reader);
        ztt = SprmIo.hnw(reader);
        ztu = SprmIo.hnw(reader);
        ztv = SprmIo.hnw(reader);
        ztw = SprmIo.hnw(reader);
        ztx = SprmIo.hnw(reader);
        zty = SprmIo.hnw(reader);
        ztz = SprmIo.hnw(reader);
        zua = SprmIo.hnw(reader);
        zub = SprmIo.hnw(reader);
        zuc = SprmIo.hnw(reader);
        zud = SprmIo.hnw(reader);
        zue = SprmIo.hnw(reader);
        zuf = SprmIo.hnw(reader);
        zug = SprmIo.hnw(reader);
        zuh = SprmIo.hnw(reader);
        zui = SprmIo.hnw(reader);
        zuj = SprmIo.hnw(reader);
        zuk = SprmIo.hnw(reader);
        zul = SprmIo.hnw(reader);
        zum = SprmIo.hnw(reader);
        zun = SprmIo.hnw(reader);
        zuo = SprmIo.hnw(reader);
        zup = SprmIo.hnw(reader);
        zuq = SprmIo.hnw(reader);
        zur = SprmIo.hnw(reader);
        zus = SprmIo.hnw(reader);
        zut = SprmIo.hnw(reader);
    }

    /// <summary>
    /// Mirrors ReadOffsetsLevel3; it is written only when zhe &gt;= 268.
    /// </summary>
    private void WriteOffsetsLevel3(System.IO.BinaryWriter writer)
    {
        SprmIo.hnv(writer, zsq);
        SprmIo.hnv(writer, zsr);
        SprmIo.hnv(writer, zss);
        SprmIo.hnv(writer, zst);
        SprmIo.hnv(writer, zsu);
        SprmIo.hnv(writer, zsv);
        SprmIo.hnv(writer, zsw);
        SprmIo.hnv(writer, zsx);
        SprmIo.hnv(writer, zsy);
        SprmIo.hnv(writer, zsz);
        SprmIo.hnv(writer, zta);
        SprmIo.hnv(writer, ztb);
        SprmIo.hnv(writer, ztc);
        SprmIo.hnv(writer, ztd);
        SprmIo.hnv(writer, zte);
        SprmIo.hnv(writer, ztf);
        SprmIo.hnv(writer, ztg);
        SprmIo.hnv(writer, zth);
        SprmIo.hnv(writer, zti);
        SprmIo.hnv(writer, ztj);
        SprmIo.hnv(writer, ztk);
        SprmIo.hnv(writer, ztl);
        SprmIo.hnv(writer, ztm);
        SprmIo.hnv(writer, ztn);
        SprmIo.hnv(writer, zto);
        SprmIo.hnv(writer, ztp);
        SprmIo.hnv(writer, ztq);
        SprmIo.hnv(writer, ztr);
        SprmIo.hnv(writer, zts);
        SprmIo.hnv(writer, ztt);
        SprmIo.hnv(writer, ztu);
        SprmIo.hnv(writer, ztv);
        SprmIo.hnv(writer, ztw);
        SprmIo.hnv(writer, ztx);
        SprmIo.hnv(writer, zty);
        SprmIo.hnv(writer, ztz);
        SprmIo.hnv(writer, zua);
        SprmIo.hnv(writer, zub);
        SprmIo.hnv(writer, zuc);
        SprmIo.hnv(writer, zud);
        SprmIo.hnv(writer, zue);
        SprmIo.hnv(writer, zuf);
        SprmIo.hnv(writer, zug);
        SprmIo.hnv(writer, zuh);
        SprmIo.hnv(writer, zui);
        SprmIo.hnv(writer, zuj);
        SprmIo.hnv(writer, zuk);
        SprmIo.hnv(writer, zul);
        SprmIo.hnv(writer, zum);
        SprmIo.hnv(writer, zun);
        SprmIo.hnv(writer, zuo);
        SprmIo.hnv(writer, zup);
        SprmIo.hnv(writer, zuq);
        SprmIo.hnv(writer, zur);
        SprmIo.hnv(writer, zus);
        SprmIo.hnv(writer, zut);
    }

    /// <summary>
    /// The highest level is a single 152-byte block held as raw bytes. It is read only when zhe is
    /// at least 274.
    /// </summary>
    private void ReadOffsetsLevel4(System.IO.BinaryReader reader)
    {
        // As with the other ReadBytes calls, a stream that ends early gives a shorter zuu without
        // an exception.
        zuu = reader.ReadBytes(152);
    }

    /// <summary>
    /// Writes the level-4 block only; WriteFields calls it last, when zhe &gt;= 274.
    /// </summary>
    private void WriteOffsetsLevel4(System.IO.BinaryWriter writer)
    {
        // Writes zuu at its current length. It must be 152 bytes for the written record to match
        // what ReadOffsetsLevel4 expects.
        writer.Write(zuu);
    }

    /// <summary>
    /// Fills every field from the reader in one forward pass, in a fixed order. That order is:
    /// header, zho, short values, zhr, long values, zid, the base offset table, then zero to four
    /// gated blocks chosen by zhe. Each step starts where the previous one stopped, so WriteFields
    /// must follow exactly this sequence.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        ReadHeader(reader);
        // zho, zhr and zid sit between the groups rather than inside them, each read with hnx.
        // WriteFields writes them at the same points.
        zho = SprmIo.hnx(reader);
        ReadShortValues(reader);
        zhr = SprmIo.hnx(reader);
        ReadLongValues(reader);
        zid = SprmIo.hnx(reader);
        // The base table is read unconditionally, whatever zhe holds.
        ReadBaseOffsets(reader);
        // The gates are cumulative thresholds on zhe, which ReadHeader has already set. For
        // example, zhe = 216 reads no gated block, zhe = 260 reads levels 1 and 2, and zhe = 274
        // or more reads all four. Fields of a skipped block keep whatever value they had before
        // this call.
        if (zhe >= 217)
        {
            ReadOffsetsLevel1(reader);
        }
        // Any zhe that passes this test also passed the 217 test, so level 2 is read directly
        // after level 1.
        if (zhe >= 257)
        {
            ReadOffsetsLevel2(reader);
        }
        if (zhe >= 268)
        {
            ReadOffsetsLevel3(reader);
        }
        // Nothing is read after level 4, so any bytes that follow in the stream are left for the
        // caller.
        if (zhe >= 274)
        {
            ReadOffsetsLevel4(reader);
        }
    }

    /// <summary>
    /// Writes the record in the same order ReadFields reads it, with the same zhe thresholds. The
    /// gated blocks depend on zhe's current value, so changing zhe before writing changes which
    /// blocks are emitted. A block that was never read is written from whatever values its fields
    /// already hold.
    /// </summary>
    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // The header goes first, so zhe and the IsActive bit in zhi are written before any gated
        // block.
        WriteHeader(writer);
        SprmIo.hnv(writer, zho);
        WriteShortValues(writer);
        SprmIo.hnv(writer, zhr);
        WriteLongValues(writer);
        SprmIo.hnv(writer, zid);
        WriteBaseOffsets(writer);
        // Same example as when reading: zhe = 260 emits levels 1 and 2 only.
        if (zhe >= 217)
        {
            WriteOffsetsLevel1(writer);
        }
        if (zhe >= 257)
        {
            WriteOffsetsLevel2(writer);
        }
        if (zhe >= 268)
        {
            WriteOffsetsLevel3(writer);
        }
        if (zhe >= 274)
        {
            WriteOffsetsLevel4(writer);
        }
    }

    /// <summary>
    /// Shifts 44 of the base offset fields by insertLength when they lie strictly beyond stlLength,
    /// so positions after an insertion point follow the inserted content. Example: with stlLength =
    /// 1000 and insertLength = 50, a field at 1200 becomes 1250, while fields at 1000 or 400 stay
    /// put. Fields of the gated blocks and the remaining base fields are not changed, and calling
    /// this twice shifts a qualifying field twice.
    /// </summary>
    public void Advance(long stlLength, long insertLength)
    {
        // The test is strict: a value equal to stlLength counts as lying before the insertion and
        // is not moved.
        if (zje > stlLength)
        {
            // A negative insertLength moves the value down by the same amount. Each field is
            // tested against stlLength before its own shift, so one field's change never affects
            // another field's test.
            zje += insertLength;
        }
        if (zma > stlLength)
        {
            zma += insertLength;
        }
        if (zjq > stlLength)
        {
            zjq += insertLength;
        }
        if (zlw > stlLength)
        {
            zlw += insertLength;
        }
        if (zjo > stlLength)
        {
            zjo += insertLength;
        }
        if (zjm > stlLength)
        {
            zjm += insertLength;
        }
        if (zms > stlLength)
        {
            zms += insertLength;
        }
        if (zjs > stlLength)
        {
            zjs += insertLength;
        }
        if (zjk > stlLength)
        {
            zjk += insertLength;
        }
        if (zmo > stlLength)
        {
            zmo += insertLength;
        }
        // zos and zoq come from late in the base table. These checks do not follow the read order,
        // but each one is independent, so their order does not change the result.
        if (zos > stlLength)
        {
            zos += insertLength;
        }
        if (zlk > stlLength)
        {
            zlk += insertLength;
        }
        if (zlm > stlLength)
        {
            zlm += insertLength;
        }
        if (zjw > stlLength)
        {
            zjw += insertLength;
        }
        if (zjy > stlLength)
        {
            zjy += insertLength;
        }
        if (zmk > stlLength)
        {
            zmk += insertLength;
        }
        if (zli > stlLength)
        {
            zli += insertLength;
        }
        if (zlg > stlLength)
        {
            zlg += insertLength;
        }
        if (zla > stlLength)
        {
            zla += insertLength;
        }
        if (zju > stlLength)
        {
            zju += insertLength;
        }
        if (znm > stlLength)
        {
            znm += insertLength;
        }
        if (zmy > stlLength)
        {
            zmy += insertLength;
        }
        if (zmi > stlLength)
        {
            zmi += insertLength;
        }
        if (znw > stlLength)
        {
            znw += insertLength;
        }
        if (zoq > stlLength)
        {
            zoq += insertLength;
        }
        if (zmg > stlLength)
        {
            zmg += insertLength;
        }
        if (zme > stlLength)
        {
            zme += insertLength;
        }
        if (zns > stlLength)
        {
            zns += insertLength;
        }
        // zpe, near the end of the base table, is the latest-read field that this method shifts.
        if (zpe > stlLength)
        {
            zpe += insertLength;
        }
        if (zka > stlLength)
        {
            zka += insertLength;
        }
        if (zno > stlLength)
        {
            zno += insertLength;
        }
        if (zmu > stlLength)
        {
            zmu += insertLength;
        }
        if (zkg > stlLength)
        {
            zkg += insertLength;
        }
        if (zkk > stlLength)
        {
            zkk += insertLength;
        }
        if (zki > stlLength)
        {
            zki += insertLength;
        }
        if (zke > stlLength)
        {
            zke += insertLength;
        }
        if (zkm > stlLength)
        {
            zkm += insertLength;
        }
        if (zks > stlLength)
        {
            zks += insertLength;
        }
        if (zlo > stlLength)
        {
            zlo += insertLength;
        }
        if (zmc > stlLength)
        {
            zmc += insertLength;
        }
        if (zji > stlLength)
        {
            zji += insertLength;
        }
        if (zko > stlLength)
        {
            zko += insertLength;
        }
        if (zkq > stlLength)
        {
            zkq += insertLength;
        }
        // zkc is the last field adjusted. No field appears twice in this method, so each
        // qualifying value moves exactly once per call.
        if (zkc > stlLength)
        {
            zkc += insertLength;
        }
    }
}
