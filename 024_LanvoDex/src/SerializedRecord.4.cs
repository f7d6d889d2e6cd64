using System.IO;
using System.Windows.Forms;

internal class SerializedRecord : RecordBase
{
    /// <summary>
    /// Bit 0x200 of tje. Setting or clearing it leaves the other flag bits as they were.
    /// </summary>
    public bool WhichTableFlag
    {
        get
        {
            return (tje & 0x200) == 0x200;
        }
        set
        {
            if (value)
            {
                tje |= 0x200;
            }
            else
            {
                // 0xFDFF is the complement of 0x200 in 16 bits, so only that bit is cleared.
                tje &= 0xFDFF;
            }
        }
    }

    /// <summary>
    /// Reads the fixed leading fields. The order and the widths must match WriteHeader. tja, read
    /// second, decides which optional tables ReadBody and WriteBody handle.
    /// </summary>
    void ReadHeader(BinaryReader reader)
    {
        tiz = PrimitiveIO.fla(reader);
        tja = PrimitiveIO.fla(reader);
        tjb = PrimitiveIO.fla(reader);
        tjc = PrimitiveIO.fla(reader);
        tjd = PrimitiveIO.fla(reader);
        tje = PrimitiveIO.fla(reader);
        tjf = PrimitiveIO.fla(reader);
        // These three are read with BinaryReader directly: a 4-byte little-endian int, then two
        // single bytes.
        tjg = reader.ReadInt32();
        tjh = reader.ReadByte();
        tji = reader.ReadByte();
        // Twelve bytes are kept opaque so they can be written back as read. ReadBytes returns
        // fewer bytes at end of stream, and the writer then emits only what was read.
        tjj = reader.ReadBytes(12);
    }

    /// <summary>
    /// Mirror of ReadHeader. Every field must be written in the same order and width it was read.
    /// </summary>
    void WriteHeader(BinaryWriter writer)
    {
        PrimitiveIO.fky(writer, tiz);
        PrimitiveIO.fky(writer, tja);
        PrimitiveIO.fky(writer, tjb);
        PrimitiveIO.fky(writer, tjc);
        PrimitiveIO.fky(writer, tjd);
        PrimitiveIO.fky(writer, tje);
        PrimitiveIO.fky(writer, tjf);
        writer.Write(tjg);
        writer.Write(tjh);
        writer.Write(tji);
        writer.Write(tjj);
    }

    /// <summary>
    /// Twenty-six opaque bytes followed by one value read with the same helper as the header
    /// fields.
    /// </summary>
    void ReadShortSection(BinaryReader reader)
    {
        tjl = reader.ReadBytes(26);
        tjm = PrimitiveIO.fla(reader);
    }

    /// <summary>
    /// Mirror of ReadShortSection.
    /// </summary>
    void WriteShortSection(BinaryWriter writer)
    {
        writer.Write(tjl);
        PrimitiveIO.fky(writer, tjm);
    }

    /// <summary>
    /// One value read with fkz, eight opaque bytes, eight 4-byte ints, then forty-four opaque
    /// bytes. The total fixed part is 8 + 32 + 44 = 84 bytes plus whatever fkz consumes.
    /// </summary>
    void ReadLongSection(BinaryReader reader)
    {
        tjo = PrimitiveIO.fkz(reader);
        tjp = reader.ReadBytes(8);
        tjq = reader.ReadInt32();
        tjr = reader.ReadInt32();
        tjs = reader.ReadInt32();
        tjt = reader.ReadInt32();
        tju = reader.ReadInt32();
        tjv = reader.ReadInt32();
        tjw = reader.ReadInt32();
        tjx = reader.ReadInt32();
        tjy = reader.ReadBytes(44);
    }

    /// <summary>
    /// Mirror of ReadLongSection. The opaque byte arrays are written at whatever length they hold,
    /// so a replaced array of another size shifts everything after it.
    /// </summary>
    void WriteLongSection(BinaryWriter writer)
    {
        PrimitiveIO.fky(writer, tjo);
        writer.Write(tjp);
        writer.Write(tjq);
        writer.Write(tjr);
        writer.Write(tjs);
        writer.Write(tjt);
        writer.Write(tju);
        writer.Write(tjv);
        writer.Write(tjw);
        writer.Write(tjx);
        writer.Write(tjy);
    }

    /// <summary>
    /// Base offset table, present in every version. Each entry is read with fkz, and
    /// WriteOffsetTable writes them back with fky in the same sequence. Inserting, removing or
    /// reordering a line in one method without the other misaligns the rest of the record.
    /// </summary>
    void ReadOffsetTable(BinaryReader reader)
    {
        tka = PrimitiveIO.fkz(reader);
        tkb = PrimitiveIO.fkz(reader);
        tkc = PrimitiveIO.fkz(reader);
        tkd = PrimitiveIO.fkz(reader);
        tke = PrimitiveIO.fkz(reader);
        tkf = PrimitiveIO.fkz(reader);
        tkg = PrimitiveIO.fkz(reader);
        tkh = PrimitiveIO.fkz(reader);
        tki = PrimitiveIO.fkz(reader);
        tkj = PrimitiveIO.fkz(reader);
        tkk = PrimitiveIO.fkz(reader);
        tkl = PrimitiveIO.fkz(reader);
        tkm = PrimitiveIO.fkz(reader);
        privirel = PrimitiveIO.fkz(reader);
        tko = PrimitiveIO.fkz(reader);
        tkp = PrimitiveIO.fkz(reader);
        tkq = PrimitiveIO.fkz(reader);
        tkr = PrimitiveIO.fkz(reader);
        tks = PrimitiveIO.fkz(reader);
        tkt = PrimitiveIO.fkz(reader);
        tku = PrimitiveIO.fkz(reader);
        tkv = PrimitiveIO.fkz(reader);
        tkw = PrimitiveIO.fkz(reader);
        tkx = PrimitiveIO.fkz(reader);
        tky = PrimitiveIO.fkz(reader);
        tkz = PrimitiveIO.fkz(reader);
        tla = PrimitiveIO.fkz(reader);
        tlb = PrimitiveIO.fkz(reader);
        tlc = PrimitiveIO.fkz(reader);
        tld = PrimitiveIO.fkz(reader);
        tle = PrimitiveIO.fkz(reader);
        tlf = PrimitiveIO.fkz(reader);
        tlg = PrimitiveIO.fkz(reader);
        tlh = PrimitiveIO.fkz(reader);
        tli = PrimitiveIO.fkz(reader);
        tlj = PrimitiveIO.fkz(reader);
        tlk = PrimitiveIO.fkz(reader);
        tll = PrimitiveIO.fkz(reader);
        tlm = PrimitiveIO.fkz(reader);
        tln = PrimitiveIO.fkz(reader);
        tlo = PrimitiveIO.fkz(reader);
        tlp = PrimitiveIO.fkz(reader);
        tlq = PrimitiveIO.fkz(reader);
        tlr = PrimitiveIO.fkz(reader);
        tls = PrimitiveIO.fkz(reader);
        tlt = PrimitiveIO.fkz(reader);
        tlu = PrimitiveIO.fkz(reader);
        tlv = PrimitiveIO.fkz(reader);
        tlw = PrimitiveIO.fkz(reader);
        tlx = PrimitiveIO.fkz(reader);
        tly = PrimitiveIO.fkz(reader);
        tlz = PrimitiveIO.fkz(reader);
        tma = PrimitiveIO.fkz(reader);
        tmb = PrimitiveIO.fkz(reader);
        tmc = PrimitiveIO.fkz(reader);
        tmd = PrimitiveIO.fkz(reader);
        tme = PrimitiveIO.fkz(reader);
        tmf = PrimitiveIO.fkz(reader);
        tmg = PrimitiveIO.fkz(reader);
        tmh = PrimitiveIO.fkz(reader);
        tmi = PrimitiveIO.fkz(reader);
        tmj = PrimitiveIO.fkz(reader);
        tmk = PrimitiveIO.fkz(reader);
        tml = PrimitiveIO.fkz(reader);
        tmm = PrimitiveIO.fkz(reader);
        tmn = PrimitiveIO.fkz(reader);
        tmo = PrimitiveIO.fkz(reader);
        tmp = PrimitiveIO.fkz(reader);
        tmq = PrimitiveIO.fkz(reader);
        tmr = PrimitiveIO.fkz(reader);
        tms = PrimitiveIO.fkz(reader);
        tmt = PrimitiveIO.fkz(reader);
        tmu = PrimitiveIO.fkz(reader);
        tmv = PrimitiveIO.fkz(reader);
        tmw = PrimitiveIO.fkz(reader);
        tmx = PrimitiveIO.fkz(reader);
        tmy = PrimitiveIO.fkz(reader);
        tmz = PrimitiveIO.fkz(reader);
        tna = PrimitiveIO.fkz(reader);
        tnb = PrimitiveIO.fkz(reader);
        tnc = PrimitiveIO.fkz(reader);
        tnd = PrimitiveIO.fkz(reader);
        tne = PrimitiveIO.fkz(reader);
        tnf = PrimitiveIO.fkz(reader);
        tng = PrimitiveIO.fkz(reader);
        tnh = PrimitiveIO.fkz(reader);
        tni = PrimitiveIO.fkz(reader);
        tnj = PrimitiveIO.fkz(reader);
        tnk = PrimitiveIO.fkz(reader);
        tnl = PrimitiveIO.fkz(reader);
        tnm = PrimitiveIO.fkz(reader);
        tnn = PrimitiveIO.fkz(reader);
        tno = PrimitiveIO.fkz(reader);
        tnp = PrimitiveIO.fkz(reader);
        tnq = PrimitiveIO.fkz(reader);
        tnr = PrimitiveIO.fkz(reader);
        tns = PrimitiveIO.fkz(reader);
        tnt = PrimitiveIO.fkz(reader);
        tnu = PrimitiveIO.fkz(reader);
        tnv = PrimitiveIO.fkz(reader);
        tnw = PrimitiveIO.fkz(reader);
        tnx = PrimitiveIO.fkz(reader);
        tny = PrimitiveIO.fkz(reader);
        tnz = PrimitiveIO.fkz(reader);
        toa = PrimitiveIO.fkz(reader);
        tob = PrimitiveIO.fkz(reader);
        toc = PrimitiveIO.fkz(reader);
        tod = PrimitiveIO.fkz(reader);
        toe = PrimitiveIO.fkz(reader);
        tof = PrimitiveIO.fkz(reader);
        tog = PrimitiveIO.fkz(reader);
        toh = PrimitiveIO.fkz(reader);
        toi = PrimitiveIO.fkz(reader);
        toj = PrimitiveIO.fkz(reader);
        tok = PrimitiveIO.fkz(reader);
        tol = PrimitiveIO.fkz(reader);
        tom = PrimitiveIO.fkz(reader);
        ton = PrimitiveIO.fkz(reader);
        too = PrimitiveIO.fkz(reader);
        toq = PrimitiveIO.fkz(reader);
        tor = PrimitiveIO.fkz(reader);
        tos = PrimitiveIO.fkz(reader);
        tot = PrimitiveIO.fkz(reader);
        tou = PrimitiveIO.fkz(reader);
        tov = PrimitiveIO.fkz(reader);
        tow = PrimitiveIO.fkz(reader);
        tox = PrimitiveIO.fkz(reader);
        toy = PrimitiveIO.fkz(reader);
        toz = PrimitiveIO.fkz(reader);
        tpa = PrimitiveIO.fkz(reader);
        tpb = PrimitiveIO.fkz(reader);
        tpc = PrimitiveIO.fkz(reader);
        tpd = PrimitiveIO.fkz(reader);
        tpe = PrimitiveIO.fkz(reader);
        tpf = PrimitiveIO.fkz(reader);
        tpg = PrimitiveIO.fkz(reader);
        tph = PrimitiveIO.fkz(reader);
        tpi = PrimitiveIO.fkz(reader);
        tpj = PrimitiveIO.fkz(reader);
        tpk = PrimitiveIO.fkz(reader);
        tpl = PrimitiveIO.fkz(reader);
        tpm = PrimitiveIO.fkz(reader);
        tpn = PrimitiveIO.fkz(reader);
        tpo = PrimitiveIO.fkz(reader);
        tpp = PrimitiveIO.fkz(reader);
        tpq = PrimitiveIO.fkz(reader);
        tpr = PrimitiveIO.fkz(reader);
        tps = PrimitiveIO.fkz(reader);
        tpt = PrimitiveIO.fkz(reader);
        tpu = PrimitiveIO.fkz(reader);
        tpv = PrimitiveIO.fkz(reader);
        tpw = PrimitiveIO.fkz(reader);
        tpx = PrimitiveIO.fkz(reader);
        tpy = PrimitiveIO.fkz(reader);
        tpz = PrimitiveIO.fkz(reader);
        tqa = PrimitiveIO.fkz(reader);
        tqb = PrimitiveIO.fkz(reader);
        tqc = PrimitiveIO.fkz(reader);
        tqd = PrimitiveIO.fkz(reader);
        tqe = PrimitiveIO.fkz(reader);
        tqf = PrimitiveIO.fkz(reader);
        tqg = PrimitiveIO.fkz(reader);
        tqh = PrimitiveIO.fkz(reader);
        tqi = PrimitiveIO.fkz(reader);
        tqj = PrimitiveIO.fkz(reader);
        tqk = PrimitiveIO.fkz(reader);
        tql = PrimitiveIO.fkz(reader);
        tqm = PrimitiveIO.fkz(reader);
        tqn = PrimitiveIO.fkz(reader);
        tqo = PrimitiveIO.fkz(reader);
        tqp = PrimitiveIO.fkz(reader);
        tqq = PrimitiveIO.fkz(reader);
        tqr = PrimitiveIO.fkz(reader);
        tqs = PrimitiveIO.fkz(reader);
        tqt = PrimitiveIO.fkz(reader);
        tqu = PrimitiveIO.fkz(reader);
        tqv = PrimitiveIO.fkz(reader);
        tqw = PrimitiveIO.fkz(reader);
        tqx = PrimitiveIO.fkz(reader);
        tqy = PrimitiveIO.fkz(reader);
        tqz = PrimitiveIO.fkz(reader);
        tra = PrimitiveIO.fkz(reader);
        trb = PrimitiveIO.fkz(reader);
        trd = PrimitiveIO.fkz(reader);
        tre = PrimitiveIO.fkz(reader);
        trf = PrimitiveIO.fkz(reader);
    }

    /// <summary>
    /// Mirror of ReadOffsetTable. The sequence must stay identical to the read order.
    /// </summary>
    void WriteOffsetTable(BinaryWriter writer)
    {
        PrimitiveIO.fky(writer, tka);
        PrimitiveIO.fky(writer, tkb);
        PrimitiveIO.fky(writer, tkc);
        PrimitiveIO.fky(writer, tkd);
        PrimitiveIO.fky(writer, tke);
        PrimitiveIO.fky(writer, tkf);
        PrimitiveIO.fky(writer, tkg);
        PrimitiveIO.fky(writer, tkh);
        PrimitiveIO.fky(writer, tki);
        PrimitiveIO.fky(writer, tkj);
        PrimitiveIO.fky(writer, tkk);
        PrimitiveIO.fky(writer, tkl);
        PrimitiveIO.fky(writer, tkm);
        PrimitiveIO.fky(writer, privirel);
        PrimitiveIO.fky(writer, tko);
        PrimitiveIO.fky(writer, tkp);
        PrimitiveIO.fky(writer, tkq);
        PrimitiveIO.fky(writer, tkr);
        PrimitiveIO.fky(writer, tks);
        PrimitiveIO.fky(writer, tkt);
        PrimitiveIO.fky(writer, tku);
        PrimitiveIO.fky(writer, tkv);
        PrimitiveIO.fky(writer, tkw);
        PrimitiveIO.fky(writer, tkx);
        PrimitiveIO.fky(writer, tky);
        PrimitiveIO.fky(writer, tkz);
        PrimitiveIO.fky(writer, tla);
        PrimitiveIO.fky(writer, tlb);
        PrimitiveIO.fky(writer, tlc);
        PrimitiveIO.fky(writer, tld);
        PrimitiveIO.fky(writer, tle);
        PrimitiveIO.fky(writer, tlf);
        PrimitiveIO.fky(writer, tlg);
        PrimitiveIO.fky(writer, tlh);
        PrimitiveIO.fky(writer, tli);
        PrimitiveIO.fky(writer, tlj);
        PrimitiveIO.fky(writer, tlk);
        PrimitiveIO.fky(writer, tll);
        PrimitiveIO.fky(writer, tlm);
        PrimitiveIO.fky(writer, tln);
        PrimitiveIO.fky(writer, tlo);
        PrimitiveIO.fky(writer, tlp);
        PrimitiveIO.fky(writer, tlq);
        PrimitiveIO.fky(writer, tlr);
        PrimitiveIO.fky(writer, tls);
        PrimitiveIO.fky(writer, tlt);
        PrimitiveIO.fky(writer, tlu);
        PrimitiveIO.fky(writer, tlv);
        PrimitiveIO.fky(writer, tlw);
        PrimitiveIO.fky(writer, tlx);
        PrimitiveIO.fky(writer, tly);
        PrimitiveIO.fky(writer, tlz);
        PrimitiveIO.fky(writer, tma);
        PrimitiveIO.fky(writer, tmb);
        PrimitiveIO.fky(writer, tmc);
        PrimitiveIO.fky(writer, tmd);
        PrimitiveIO.fky(writer, tme);
        PrimitiveIO.fky(writer, tmf);
        PrimitiveIO.fky(writer, tmg);
        PrimitiveIO.fky(writer, tmh);
        PrimitiveIO.fky(writer, tmi);
        PrimitiveIO.fky(writer, tmj);
        PrimitiveIO.fky(writer, tmk);
        PrimitiveIO.fky(writer, tml);
        PrimitiveIO.fky(writer, tmm);
        PrimitiveIO.fky(writer, tmn);
        PrimitiveIO.fky(writer, tmo);
        PrimitiveIO.fky(writer, tmp);
        PrimitiveIO.fky(writer, tmq);
        PrimitiveIO.fky(writer, tmr);
        PrimitiveIO.fky(writer, tms);
        PrimitiveIO.fky(writer, tmt);
        PrimitiveIO.fky(writer, tmu);
        PrimitiveIO.fky(writer, tmv);
        PrimitiveIO.fky(writer, tmw);
        PrimitiveIO.fky(writer, tmx);
        PrimitiveIO.fky(writer, tmy);
        PrimitiveIO.fky(writer, tmz);
        PrimitiveIO.fky(writer, tna);
        PrimitiveIO.fky(writer, tnb);
        PrimitiveIO.fky(writer, tnc);
        PrimitiveIO.fky(writer, tnd);
        PrimitiveIO.fky(writer, tne);
        PrimitiveIO.fky(writer, tnf);
        PrimitiveIO.fky(writer, tng);
        PrimitiveIO.fky(writer, tnh);
        PrimitiveIO.fky(writer, tni);
        PrimitiveIO.fky(writer, tnj);
        PrimitiveIO.fky(writer, tnk);
        PrimitiveIO.fky(writer, tnl);
        PrimitiveIO.fky(writer, tnm);
        PrimitiveIO.fky(writer, tnn);
        PrimitiveIO.fky(writer, tno);
        PrimitiveIO.fky(writer, tnp);
        PrimitiveIO.fky(writer, tnq);
        PrimitiveIO.fky(writer, tnr);
        PrimitiveIO.fky(writer, tns);
        PrimitiveIO.fky(writer, tnt);
        PrimitiveIO.fky(writer, tnu);
        PrimitiveIO.fky(writer, tnv);
        PrimitiveIO.fky(writer, tnw);
        PrimitiveIO.fky(writer, tnx);
        PrimitiveIO.fky(writer, tny);
        PrimitiveIO.fky(writer, tnz);
        PrimitiveIO.fky(writer, toa);
        PrimitiveIO.fky(writer, tob);
        PrimitiveIO.fky(writer, toc);
        PrimitiveIO.fky(writer, tod);
        PrimitiveIO.fky(writer, toe);
        PrimitiveIO.fky(writer, tof);
        PrimitiveIO.fky(writer, tog);
        PrimitiveIO.fky(writer, toh);
        PrimitiveIO.fky(writer, toi);
        PrimitiveIO.fky(writer, toj);
        PrimitiveIO.fky(writer, tok);
        PrimitiveIO.fky(writer, tol);
        PrimitiveIO.fky(writer, tom);
        PrimitiveIO.fky(writer, ton);
        PrimitiveIO.fky(writer, too);
        PrimitiveIO.fky(writer, toq);
        PrimitiveIO.fky(writer, tor);
        PrimitiveIO.fky(writer, tos);
        PrimitiveIO.fky(writer, tot);
        PrimitiveIO.fky(writer, tou);
        PrimitiveIO.fky(writer, tov);
        PrimitiveIO.fky(writer, tow);
        PrimitiveIO.fky(writer, tox);
        PrimitiveIO.fky(writer, toy);
        PrimitiveIO.fky(writer, toz);
        PrimitiveIO.fky(writer, tpa);
        PrimitiveIO.fky(writer, tpb);
        PrimitiveIO.fky(writer, tpc);
        PrimitiveIO.fky(writer, tpd);
        PrimitiveIO.fky(writer, tpe);
        PrimitiveIO.fky(writer, tpf);
        PrimitiveIO.fky(writer, tpg);
        PrimitiveIO.fky(writer, tph);
        PrimitiveIO.fky(writer, tpi);
        PrimitiveIO.fky(writer, tpj);
        PrimitiveIO.fky(writer, tpk);
        PrimitiveIO.fky(writer, tpl);
        PrimitiveIO.fky(writer, tpm);
        PrimitiveIO.fky(writer, tpn);
        PrimitiveIO.fky(writer, tpo);
        PrimitiveIO.fky(writer, tpp);
        PrimitiveIO.fky(writer, tpq);
        PrimitiveIO.fky(writer, tpr);
        PrimitiveIO.fky(writer, tps);
        PrimitiveIO.fky(writer, tpt);
        PrimitiveIO.fky(writer, tpu);
        PrimitiveIO.fky(writer, tpv);
        PrimitiveIO.fky(writer, tpw);
        PrimitiveIO.fky(writer, tpx);
        PrimitiveIO.fky(writer, tpy);
        PrimitiveIO.fky(writer, tpz);
        PrimitiveIO.fky(writer, tqa);
        PrimitiveIO.fky(writer, tqb);
        PrimitiveIO.fky(writer, tqc);
        PrimitiveIO.fky(writer, tqd);
        PrimitiveIO.fky(writer, tqe);
        PrimitiveIO.fky(writer, tqf);
        PrimitiveIO.fky(writer, tqg);
        PrimitiveIO.fky(writer, tqh);
        PrimitiveIO.fky(writer, tqi);
        PrimitiveIO.fky(writer, tqj);
        PrimitiveIO.fky(writer, tqk);
        PrimitiveIO.fky(writer, tql);
        PrimitiveIO.fky(writer, tqm);
        PrimitiveIO.fky(writer, tqn);
        PrimitiveIO.fky(writer, tqo);
        PrimitiveIO.fky(writer, tqp);
        PrimitiveIO.fky(writer, tqq);
        PrimitiveIO.fky(writer, tqr);
        PrimitiveIO.fky(writer, tqs);
        PrimitiveIO.fky(writer, tqt);
        PrimitiveIO.fky(writer, tqu);
        PrimitiveIO.fky(writer, tqv);
        PrimitiveIO.fky(writer, tqw);
        PrimitiveIO.fky(writer, tqx);
        PrimitiveIO.fky(writer, tqy);
        PrimitiveIO.fky(writer, tqz);
        PrimitiveIO.fky(writer, tra);
        PrimitiveIO.fky(writer, trb);
        PrimitiveIO.fky(writer, trd);
        PrimitiveIO.fky(writer, tre);
        PrimitiveIO.fky(writer, trf);
    }

    /// <summary>
    /// Present only when tja is at least 217. It is read right after the base table and before the
    /// 257 table.
    /// </summary>
    void ReadOffsetTable217(BinaryReader reader)
    {
        trg = PrimitiveIO.fkz(reader);
        trh = PrimitiveIO.fkz(reader);
        tri = PrimitiveIO.fkz(reader);
        trj = PrimitiveIO.fkz(reader);
        trk = PrimitiveIO.fkz(reader);
        trl = PrimitiveIO.fkz(reader);
        trm = PrimitiveIO.fkz(reader);
        trn = PrimitiveIO.fkz(reader);
        tro = PrimitiveIO.fkz(reader);
        trp = PrimitiveIO.fkz(reader);
        trq = PrimitiveIO.fkz(reader);
        trr = PrimitiveIO.fkz(reader);
        trs = PrimitiveIO.fkz(reader);
        trt = PrimitiveIO.fkz(reader);
        tru = PrimitiveIO.fkz(reader);
        trv = PrimitiveIO.fkz(reader);
        trw = PrimitiveIO.fkz(reader);
        trx = PrimitiveIO.fkz(reader);
        trz = PrimitiveIO.fkz(reader);
        tsa = PrimitiveIO.fkz(reader);
        tsb = PrimitiveIO.fkz(reader);
        tsc = PrimitiveIO.fkz(reader);
        tsd = PrimitiveIO.fkz(reader);
        tse = PrimitiveIO.fkz(reader);
        tsf = PrimitiveIO.fkz(reader);
        tsg = PrimitiveIO.fkz(reader);
        tsh = PrimitiveIO.fkz(reader);
        tsi = PrimitiveIO.fkz(reader);
        tsj = PrimitiveIO.fkz(reader);
        tsk = PrimitiveIO.fkz(reader);
    }

    /// <summary>
    /// Mirror of ReadOffsetTable217. ReadBody and WriteBody apply the same gate.
    /// </summary>
    void WriteOffsetTable217(BinaryWriter writer)
    {
        PrimitiveIO.fky(writer, trg);
        PrimitiveIO.fky(writer, trh);
        PrimitiveIO.fky(writer, tri);
        PrimitiveIO.fky(writer, trj);
        PrimitiveIO.fky(writer, trk);
        PrimitiveIO.fky(writer, trl);
        PrimitiveIO.fky(writer, trm);
        PrimitiveIO.fky(writer, trn);
        PrimitiveIO.fky(writer, tro);
        PrimitiveIO.fky(writer, trp);
        PrimitiveIO.fky(writer, trq);
        PrimitiveIO.fky(writer, trr);
        PrimitiveIO.fky(writer, trs);
        PrimitiveIO.fky(writer, trt);
        PrimitiveIO.fky(writer, tru);
        PrimitiveIO.fky(writer, trv);
        PrimitiveIO.fky(writer, trw);
        PrimitiveIO.fky(writer, trx);
        PrimitiveIO.fky(writer, trz);
        PrimitiveIO.fky(writer, tsa);
        PrimitiveIO.fky(writer, tsb);
        PrimitiveIO.fky(writer, tsc);
        PrimitiveIO.fky(writer, tsd);
        PrimitiveIO.fky(writer, tse);
        PrimitiveIO.fky(writer, tsf);
        PrimitiveIO.fky(writer, tsg);
        PrimitiveIO.fky(writer, tsh);
        PrimitiveIO.fky(writer, tsi);
        PrimitiveIO.fky(writer, tsj);
        PrimitiveIO.fky(writer, tsk);
    }

    /// <summary>
    /// Present only when tja is at least 257. It always follows the 217 table, which the same
    /// condition also requires.
    /// </summary>
    void ReadOffsetTable257(BinaryReader reader)
    {
        tsl = PrimitiveIO.fkz(reader);
        tsm = PrimitiveIO.fkz(reader);
        tsn = PrimitiveIO.fkz(reader);
        tso = PrimitiveIO.fkz(reader);
        tsp = PrimitiveIO.fkz(reader);
        tsq = PrimitiveIO.fkz(reader);
        tsr = PrimitiveIO.fkz(reader);
        tss = PrimitiveIO.fkz(reader);
        tst = PrimitiveIO.fkz(reader);
        tsu = PrimitiveIO.fkz(reader);
        tsv = PrimitiveIO.fkz(reader);
        tsw = PrimitiveIO.fkz(reader);
        tsx = PrimitiveIO.fkz(reader);
        tsy = PrimitiveIO.fkz(reader);
        tsz = PrimitiveIO.fkz(reader);
        tta = PrimitiveIO.fkz(reader);
        ttb = PrimitiveIO.fkz(reader);
        ttc = PrimitiveIO.fkz(reader);
        ttd = PrimitiveIO.fkz(reader);
        tte = PrimitiveIO.fkz(reader);
        ttf = PrimitiveIO.fkz(reader);
        ttg = PrimitiveIO.fkz(reader);
        tth = PrimitiveIO.fkz(reader);
        tti = PrimitiveIO.fkz(reader);
        ttj = PrimitiveIO.fkz(reader);
        ttk = PrimitiveIO.fkz(reader);
        ttl = PrimitiveIO.fkz(reader);
        ttm = PrimitiveIO.fkz(reader);
        ttn = PrimitiveIO.fkz(reader);
        tto = PrimitiveIO.fkz(reader);
        ttp = PrimitiveIO.fkz(reader);
        ttq = PrimitiveIO.fkz(reader);
        ttr = PrimitiveIO.fkz(reader);
        ttt = PrimitiveIO.fkz(reader);
        ttu = PrimitiveIO.fkz(reader);
        ttv = PrimitiveIO.fkz(reader);
        ttw = PrimitiveIO.fkz(reader);
        ttx = PrimitiveIO.fkz(reader);
        tty = PrimitiveIO.fkz(reader);
        ttz = PrimitiveIO.fkz(reader);
        tua = PrimitiveIO.fkz(reader);
        tub = PrimitiveIO.fkz(reader);
        tuc = PrimitiveIO.fkz(reader);
        tud = PrimitiveIO.fkz(reader);
        tue = PrimitiveIO.fkz(reader);
        tuf = PrimitiveIO.fkz(reader);
        tug = PrimitiveIO.fkz(reader);
        tuh = PrimitiveIO.fkz(reader);
        tui = PrimitiveIO.fkz(reader);
        tuj = PrimitiveIO.fkz(reader);
        tuk = PrimitiveIO.fkz(reader);
        tul = PrimitiveIO.fkz(reader);
        tum = PrimitiveIO.fkz(reader);
        tun = PrimitiveIO.fkz(reader);
        tuo = PrimitiveIO.fkz(reader);
        tup = PrimitiveIO.fkz(reader);
    }

    /// <summary>
    /// Mirror of ReadOffsetTable257.
    /// </summary>
    void WriteOffsetTable257(BinaryWriter writer)
    {
        PrimitiveIO.fky(writer, tsl);
        PrimitiveIO.fky(writer, tsm);
        PrimitiveIO.fky(writer, tsn);
        PrimitiveIO.fky(writer, tso);
        PrimitiveIO.fky(writer, tsp);
        PrimitiveIO.fky(writer, tsq);
        PrimitiveIO.fky(writer, tsr);
        PrimitiveIO.fky(writer, tss);
        PrimitiveIO.fky(writer, tst);
        PrimitiveIO.fky(writer, tsu);
        PrimitiveIO.fky(writer, tsv);
        PrimitiveIO.fky(writer, tsw);
        PrimitiveIO.fky(writer, tsx);
        PrimitiveIO.fky(writer, tsy);
        PrimitiveIO.fky(writer, tsz);
        PrimitiveIO.fky(writer, tta);
        PrimitiveIO.fky(writer, ttb);
        PrimitiveIO.fky(writer, ttc);
        PrimitiveIO.fky(writer, ttd);
        PrimitiveIO.fky(writer, tte);
        PrimitiveIO.fky(writer, ttf);
        PrimitiveIO.fky(writer, ttg);
        PrimitiveIO.fky(writer, tth);
        PrimitiveIO.fky(writer, tti);
        PrimitiveIO.fky(writer, ttj);
        PrimitiveIO.fky(writer, ttk);
        PrimitiveIO.fky(writer, ttl);
        PrimitiveIO.fky(writer, ttm);
        PrimitiveIO.fky(writer, ttn);
        PrimitiveIO.fky(writer, tto);
        PrimitiveIO.fky(writer, ttp);
        PrimitiveIO.fky(writer, ttq);
        PrimitiveIO.fky(writer, ttr);
        PrimitiveIO.fky(writer, ttt);
        PrimitiveIO.fky(writer, ttu);
        PrimitiveIO.fky(writer, ttv);
        PrimitiveIO.fky(writer, ttw);
        PrimitiveIO.fky(writer, ttx);
        PrimitiveIO.fky(writer, tty);
        PrimitiveIO.fky(writer, ttz);
        PrimitiveIO.fky(writer, tua);
        PrimitiveIO.fky(writer, tub);
        PrimitiveIO.fky(writer, tuc);
        PrimitiveIO.fky(writer, tud);
        PrimitiveIO.fky(writer, tue);
        PrimitiveIO.fky(writer, tuf);
        PrimitiveIO.fky(writer, tug);
        PrimitiveIO.fky(writer, tuh);
        PrimitiveIO.fky(writer, tui);
        PrimitiveIO.fky(writer, tuj);
        PrimitiveIO.fky(writer, tuk);
        PrimitiveIO.fky(writer, tul);
        PrimitiveIO.fky(writer, tum);
        PrimitiveIO.fky(writer, tun);
        PrimitiveIO.fky(writer, tuo);
        PrimitiveIO.fky(writer, tup);
    }

    /// <summary>
    /// Present only when tja is at least 268. It follows the 257 table.
    /// </summary>
    void ReadOffsetTable268(BinaryReader reader)
    {
        tuq = PrimitiveIO.fkz(reader);
        tur = PrimitiveIO.fkz(reader);
        tus = PrimitiveIO.fkz(reader);
        tut = PrimitiveIO.fkz(reader);
        tuu = PrimitiveIO.fkz(reader);
        tuv = PrimitiveIO.fkz(reader);
        tuw = PrimitiveIO.fkz(reader);
        tux = PrimitiveIO.fkz(reader);
        tuy = PrimitiveIO.fkz(reader);
        tuz = PrimitiveIO.fkz(reader);
        tva = PrimitiveIO.fkz(reader);
        tvb = PrimitiveIO.fkz(reader);
        tvc = PrimitiveIO.fkz(reader);
        tvd = PrimitiveIO.fkz(reader);
        tve = PrimitiveIO.fkz(reader);
        tvf = PrimitiveIO.fkz(reader);
        tvg = PrimitiveIO.fkz(reader);
        tvh = PrimitiveIO.fkz(reader);
        tvi = PrimitiveIO.fkz(reader);
        tvj = PrimitiveIO.fkz(reader);
        tvk = PrimitiveIO.fkz(reader);
        tvl = PrimitiveIO.fkz(reader);
        tvm = PrimitiveIO.fkz(reader);
        tvn = PrimitiveIO.fkz(reader);
        tvo = PrimitiveIO.fkz(reader);
        tvp = PrimitiveIO.fkz(reader);
        tvq = PrimitiveIO.fkz(reader);
        tvr = PrimitiveIO.fkz(reader);
        tvs = PrimitiveIO.fkz(reader);
        tvt = PrimitiveIO.fkz(reader);
        tvu = PrimitiveIO.fkz(reader);
        tvv = PrimitiveIO.fkz(reader);
        tvw = PrimitiveIO.fkz(reader);
        tvx = PrimitiveIO.fkz(reader);
        tvy = PrimitiveIO.fkz(reader);
        tvz = PrimitiveIO.fkz(reader);
        twa = PrimitiveIO.fkz(reader);
        twb = PrimitiveIO.fkz(reader);
        twc = PrimitiveIO.fkz(reader);
        twd = PrimitiveIO.fkz(reader);
        twe = PrimitiveIO.fkz(reader);
        twf = PrimitiveIO.fkz(reader);
        twg = PrimitiveIO.fkz(reader);
        twh = PrimitiveIO.fkz(reader);
        twi = PrimitiveIO.fkz(reader);
        twj = PrimitiveIO.fkz(reader);
        twk = PrimitiveIO.fkz(reader);
        twl = PrimitiveIO.fkz(reader);
        twm = PrimitiveIO.fkz(reader);
        twn = PrimitiveIO.fkz(reader);
        two = PrimitiveIO.fkz(reader);
        twp = PrimitiveIO.fkz(reader);
        twq = PrimitiveIO.fkz(reader);
        twr = PrimitiveIO.fkz(reader);
        tws = PrimitiveIO.fkz(reader);
        twt = PrimitiveIO.fkz(reader);
    }

    /// <summary>
    /// Mirror of ReadOffsetTable268.
    /// </summary>
    void WriteOffsetTable268(BinaryWriter writer)
    {
        PrimitiveIO.fky(writer, tuq);
        PrimitiveIO.fky(writer, tur);
        PrimitiveIO.fky(writer, tus);
        PrimitiveIO.fky(writer, tut);
        PrimitiveIO.fky(writer, tuu);
        PrimitiveIO.fky(writer, tuv);
        PrimitiveIO.fky(writer, tuw);
        PrimitiveIO.fky(writer, tux);
        PrimitiveIO.fky(writer, tuy);
        PrimitiveIO.fky(writer, tuz);
        PrimitiveIO.fky(writer, tva);
        PrimitiveIO.fky(writer, tvb);
        PrimitiveIO.fky(writer, tvc);
        PrimitiveIO.fky(writer, tvd);
        PrimitiveIO.fky(writer, tve);
        PrimitiveIO.fky(writer, tvf);
        PrimitiveIO.fky(writer, tvg);
        PrimitiveIO.fky(writer, tvh);
        PrimitiveIO.fky(writer, tvi);
        PrimitiveIO.fky(writer, tvj);
        PrimitiveIO.fky(writer, tvk);
        PrimitiveIO.fky(writer, tvl);
        PrimitiveIO.fky(writer, tvm);
        PrimitiveIO.fky(writer, tvn);
        PrimitiveIO.fky(writer, tvo);
        PrimitiveIO.fky(writer, tvp);
        PrimitiveIO.fky(writer, tvq);
        PrimitiveIO.fky(writer, tvr);
        PrimitiveIO.fky(writer, tvs);
        PrimitiveIO.fky(writer, tvt);
        PrimitiveIO.fky(writer, tvu);
        PrimitiveIO.fky(writer, tvv);
        PrimitiveIO.fky(writer, tvw);
        PrimitiveIO.fky(writer, tvx);
        PrimitiveIO.fky(writer, tvy);
        PrimitiveIO.fky(writer, tvz);
        PrimitiveIO.fky(writer, twa);
        PrimitiveIO.fky(writer, twb);
        PrimitiveIO.fky(writer, twc);
        PrimitiveIO.fky(writer, twd);
        PrimitiveIO.fky(writer, twe);
        PrimitiveIO.fky(writer, twf);
        PrimitiveIO.fky(writer, twg);
        PrimitiveIO.fky(writer, twh);
        PrimitiveIO.fky(writer, twi);
        PrimitiveIO.fky(writer, twj);
        PrimitiveIO.fky(writer, twk);
        PrimitiveIO.fky(writer, twl);
        PrimitiveIO.fky(writer, twm);
        PrimitiveIO.fky(writer, twn);
        PrimitiveIO.fky(writer, two);
        PrimitiveIO.fky(writer, twp);
        PrimitiveIO.fky(writer, twq);
        PrimitiveIO.fky(writer, twr);
        PrimitiveIO.fky(writer, tws);
        PrimitiveIO.fky(writer, twt);
    }

    /// <summary>
    /// Present only when tja is at least 274. It is a fixed block of 0x98 (152) bytes kept opaque
    /// for round-tripping.
    /// </summary>
    void ReadTrailer274(BinaryReader reader)
    {
        twu = reader.ReadBytes(0x98);
    }

    /// <summary>
    /// Writes the trailer at whatever length it holds. Only a 152-byte array keeps the layout the
    /// reader expects.
    /// </summary>
    void WriteTrailer274(BinaryWriter writer)
    {
        writer.Write(twu);
    }

    /// <summary>
    /// Reads the record in one fixed order: header, a value, the short section, a value, the long
    /// section, a value, the base offset table, then the tables that depend on tja. The layout has
    /// no per-section lengths or markers, so any change in order or size here shifts every later
    /// field. WriteBody must stay its exact mirror.
    /// </summary>
    protected override void ReadBody(BinaryReader reader)
    {
        // ReadHeader fills tja, and every later gate uses it. The header must therefore be read
        // first.
        ReadHeader(reader);
        // A lone value between the header and the short section. It is read here rather than in
        // either helper, so it must stay in this position in both bodies.
        tjk = PrimitiveIO.fla(reader);
        ReadShortSection(reader);
        tjn = PrimitiveIO.fla(reader);
        ReadLongSection(reader);
        // A lone value between the long section and the base offset table, placed the same way in
        // WriteBody.
        tjz = PrimitiveIO.fla(reader);
        ReadOffsetTable(reader);
        // Each gate is cumulative. A tja of 260 reads the 217 and 257 tables but not the 268 table
        // or the trailer. A value below 217 stops after the base table. Nothing checks tja against
        // a highest known value, so a larger value simply reads every section.
        if (tja >= 217)
        {
            ReadOffsetTable217(reader);
        }
        if (tja >= 257)
        {
            ReadOffsetTable257(reader);
        }
        if (tja >= 268)
        {
            ReadOffsetTable268(reader);
        }
        // The trailer is kept as raw bytes so it is written back unchanged.
        if (tja >= 274)
        {
            ReadTrailer274(reader);
        }
    }

    /// <summary>
    /// Writes exactly what ReadBody read, in the same order and under the same tja gates. A record
    /// round-trips byte for byte only while both methods stay aligned. Changing tja before writing
    /// changes which optional tables are emitted.
    /// </summary>
    protected override void WriteBody(BinaryWriter writer)
    {
        WriteHeader(writer);
        PrimitiveIO.fky(writer, tjk);
        WriteShortSection(writer);
        PrimitiveIO.fky(writer, tjn);
        WriteLongSection(writer);
        PrimitiveIO.fky(writer, tjz);
        WriteOffsetTable(writer);
        // These gates must use the same thresholds as ReadBody. Otherwise a file written here
        // would not read back.
        if (tja >= 217)
        {
            WriteOffsetTable217(writer);
        }
        if (tja >= 257)
        {
            WriteOffsetTable257(writer);
        }
        if (tja >= 268)
        {
            WriteOffsetTable268(writer);
        }
        if (tja >= 274)
        {
            WriteTrailer274(writer);
        }
    }

    /// <summary>
    /// Shifts stored file offsets that lie strictly past the given position by delta, so they keep
    /// pointing at the same data after bytes are inserted or removed there. An offset equal to
    /// position is not moved. For example, with position 100 and delta 20, an offset of 150 becomes
    /// 170 while offsets of 100 and 80 stay put. A negative delta pulls later offsets back by the
    /// same amount. Only the fields named below are adjusted. Fields read by the 217, 257 and 268
    /// tables and the rest of the base table keep their values, so a field added to this list must
    /// hold a position in the same file as the one passed in.
    /// </summary>
    public void AdvanceCursor(long position, long delta)
    {
        // Each check compares a field's value before it is changed, so the order of these blocks
        // does not matter. Each field is tested and shifted independently of the others.
        if (tla > position)
        {
            tla += delta;
        }
        if (tnw > position)
        {
            tnw += delta;
        }
        if (tlm > position)
        {
            tlm += delta;
        }
        if (tns > position)
        {
            tns += delta;
        }
        if (tlk > position)
        {
            tlk += delta;
        }
        if (tli > position)
        {
            tli += delta;
        }
        if (too > position)
        {
            too += delta;
        }
        if (tlo > position)
        {
            tlo += delta;
        }
        if (tlg > position)
        {
            tlg += delta;
        }
        if (tok > position)
        {
            tok += delta;
        }
        if (tqp > position)
        {
            tqp += delta;
        }
        if (tng > position)
        {
            tng += delta;
        }
        if (tni > position)
        {
            tni += delta;
        }
        if (tls > position)
        {
            tls += delta;
        }
        if (tlu > position)
        {
            tlu += delta;
        }
        if (tog > position)
        {
            tog += delta;
        }
        if (tne > position)
        {
            tne += delta;
        }
        if (tnc > position)
        {
            tnc += delta;
        }
        if (tmw > position)
        {
            tmw += delta;
        }
        if (tlq > position)
        {
            tlq += delta;
        }
        if (tpj > position)
        {
            tpj += delta;
        }
        if (tov > position)
        {
            tov += delta;
        }
        if (toe > position)
        {
            toe += delta;
        }
        if (tpt > position)
        {
            tpt += delta;
        }
        if (tqn > position)
        {
            tqn += delta;
        }
        if (toc > position)
        {
            toc += delta;
        }
        if (toa > position)
        {
            toa += delta;
        }
        if (tpp > position)
        {
            tpp += delta;
        }
        if (trb > position)
        {
            trb += delta;
        }
        if (tlw > position)
        {
            tlw += delta;
        }
        if (tpl > position)
        {
            tpl += delta;
        }
        if (tor > position)
        {
            tor += delta;
        }
        if (tmc > position)
        {
            tmc += delta;
        }
        if (tmg > position)
        {
            tmg += delta;
        }
        if (tme > position)
        {
            tme += delta;
        }
        if (tma > position)
        {
            tma += delta;
        }
        if (tmi > position)
        {
            tmi += delta;
        }
        if (tmo > position)
        {
            tmo += delta;
        }
        if (tnk > position)
        {
            tnk += delta;
        }
        if (tny > position)
        {
            tny += delta;
        }
        if (tle > position)
        {
            tle += delta;
        }
        if (tmk > position)
        {
            tmk += delta;
        }
        if (tmm > position)
        {
            tmm += delta;
        }
        if (tly > position)
        {
            tly += delta;
        }
    }
}
