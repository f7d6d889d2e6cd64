/*
 * Reads and writes one binary record in a fixed field order through a BinaryReader and
 * BinaryWriter, and can move a set of stored values by a delta. Read and Write walk the same
 * sequence: a base section, a short-values section, a long-values section and an unconditional
 * block of 186 values, each of the last three preceded by one separately handled value. Up to four
 * further sections follow, chosen by comparing tmw against 217, 257, 268 and 274. tmw is read in
 * the base section before any of those tests, so it decides how many trailing sections exist.
 * Write emits the fields in the same order and under the same tmw tests as Read consumes them, so
 * the two must be edited together. Advance adds a delta to 44 of the 186 values when they lie past
 * a given position.
 */
using System.IO;
internal partial class ArchiveRecord: SerializableRecord
{
    /// <summary>
    /// Exposes bit 512 (0x200) of tna as a flag; reading or writing it leaves the other bits of tna
    /// as the base section read them.
    /// </summary>
    public bool WhichTableStream
    {
        get
        {
            // The mask keeps only bit 512, so the comparison is true exactly when that bit is set;
            // for tna = 2565 (0x0A05) the AND gives 512 and the getter returns true, for 2053
            // (0x0805) it gives 0 and returns false.
            return (tna & 512) == 512;
        }
        set
        {
            // Setting true ORs the bit in, so 2053 (0x0805) becomes 2565 (0x0A05); if the bit is
            // already set the value does not change, so repeated sets are harmless.
            if (value)
            {
                tna |= 512;
                // Returning here keeps the clearing step below from running right after the bit
                // has been set.
                return;
            }
            // 65023 is 0xFDFF, every bit of the low sixteen except 512, so the AND clears that one
            // bit: 2565 becomes 2053, and a value without the bit stays as it was.
            tna &= 65023;
        }
    }
    /// <summary>
    /// Reads the first section: seven values through BinaryHelper.fnz, then a 4-byte int, two
    /// single bytes and a 12-byte array, in exactly the order WriteBase emits them. tmw is the
    /// second value read, and Read later compares it against the section thresholds, so moving it
    /// would change which trailing sections are parsed.
    /// </summary>
    private void ReadBase(System.IO.BinaryReader reader)
    {
        // The stream carries no tags, so the field each value lands in is fixed by the order of
        // these lines alone.
        tmv = BinaryHelper.fnz(reader);
        tmw = BinaryHelper.fnz(reader);
        tmx = BinaryHelper.fnz(reader);
        tmy = BinaryHelper.fnz(reader);
        tmz = BinaryHelper.fnz(reader);
        // tna holds the flag bit exposed by WhichTableStream, so after this line the property
        // reflects the stored value.
        tna = BinaryHelper.fnz(reader);
        tnb = BinaryHelper.fnz(reader);
        // ReadInt32 consumes four bytes, little-endian, and throws EndOfStreamException if fewer
        // remain.
        tnc = reader.ReadInt32();
        // Each ReadByte consumes a single byte, so tnd and tne together take the two bytes right
        // after tnc.
        tnd = reader.ReadByte();
        tne = reader.ReadByte();
        // ReadBytes(12) returns a shorter array instead of throwing when the stream ends early;
        // WriteBase then writes only the bytes actually held, so a truncated input is not padded
        // back to 12 bytes on output.
        tnf = reader.ReadBytes(12);
    }
    /// <summary>
    /// Writes the base section in the same order ReadBase reads it; the values read there through
    /// fnz are the ones written here through fnx, so each read and write pair must keep the same
    /// position.
    /// </summary>
    private void WriteBase(System.IO.BinaryWriter writer)
    {
        BinaryHelper.fnx(writer, tmv);
        BinaryHelper.fnx(writer, tmw);
        BinaryHelper.fnx(writer, tmx);
        BinaryHelper.fnx(writer, tmy);
        BinaryHelper.fnx(writer, tmz);
        BinaryHelper.fnx(writer, tna);
        BinaryHelper.fnx(writer, tnb);
        // The BinaryWriter.Write overload is chosen from the declared type of each field, so that
        // type, not ReadInt32 or ReadByte, decides how many bytes land here; tnc has to write four
        // bytes, and tnd and tne one each, for the section to read back.
        writer.Write(tnc);
        writer.Write(tnd);
        writer.Write(tne);
        // Write(byte[]) emits the whole array, whatever its length, and throws
        // ArgumentNullException when tnf is null, so tnf must have been read or set to a 12-byte
        // array before writing.
        writer.Write(tnf);
    }
    /// <summary>
    /// Reads the 26-byte block tnh followed by one fnz value; Read calls it right after tng, and
    /// WriteShortValues mirrors it.
    /// </summary>
    private void ReadShortValues(System.IO.BinaryReader reader)
    {
        // As with the other fixed arrays, an early end of stream yields fewer than 26 bytes rather
        // than an exception.
        tnh = reader.ReadBytes(26);
        tni = BinaryHelper.fnz(reader);
    }
    /// <summary>
    /// Writes tnh in full and then tni, matching ReadShortValues; a tnh of any length other than 26
    /// would shift every later field by the difference.
    /// </summary>
    private void WriteShortValues(System.IO.BinaryWriter writer)
    {
        writer.Write(tnh);
        BinaryHelper.fnx(writer, tni);
    }
    /// <summary>
    /// Reads one fny value, an 8-byte array, eight 4-byte ints (32 bytes) and a 44-byte array, so
    /// apart from tnk the section takes 8 + 32 + 44 = 84 bytes.
    /// </summary>
    private void ReadLongValues(System.IO.BinaryReader reader)
    {
        // tnk is the only value in this section read through a helper; the rest are fixed-width
        // reads.
        tnk = BinaryHelper.fny(reader);
        tnl = reader.ReadBytes(8);
        // The eight ints tnm through tnt are read back to back with no gaps, and WriteLongValues
        // writes them in this same order.
        tnm = reader.ReadInt32();
        tnn = reader.ReadInt32();
        tno = reader.ReadInt32();
        tnp = reader.ReadInt32();
        tnq = reader.ReadInt32();
        tnr = reader.ReadInt32();
        tns = reader.ReadInt32();
        tnt = reader.ReadInt32();
        // tnu is kept as 44 raw bytes without interpretation and written back unchanged by
        // WriteLongValues.
        tnu = reader.ReadBytes(44);
    }
    /// <summary>
    /// Mirrors ReadLongValues; tnl and tnu are written at their current lengths, so replacing
    /// either with an array of another length changes where every later section starts.
    /// </summary>
    private void WriteLongValues(System.IO.BinaryWriter writer)
    {
        BinaryHelper.fnx(writer, tnk);
        writer.Write(tnl);
        writer.Write(tnm);
        writer.Write(tnn);
        writer.Write(tno);
        writer.Write(tnp);
        writer.Write(tnq);
        writer.Write(tnr);
        writer.Write(tns);
        writer.Write(tnt);
        writer.Write(tnu);
    }
    /// <summary>
    /// Reads 186 consecutive fny values with no condition or count; Read calls this for every
    /// record, unlike the four sections it gates on tmw.
    /// </summary>
    private void ReadOffsets97(System.IO.BinaryReader reader)
    {
        // The read order here is the stream order, so each field's position comes from its line,
        // not its name; WriteOffsets97 lists the fields in the same sequence.
        tnw = BinaryHelper.fny(reader);
        tnx = BinaryHelper.fny(reader);
        tny = BinaryHelper.fny(reader);
        tnz = BinaryHelper.fny(reader);
        toa = BinaryHelper.fny(reader);
        tob = BinaryHelper.fny(reader);
        toc = BinaryHelper.fny(reader);
        tod = BinaryHelper.fny(reader);
        toe = BinaryHelper.fny(reader);
        tof = BinaryHelper.fny(reader);
        tog = BinaryHelper.fny(reader);
        toh = BinaryHelper.fny(reader);
        toi = BinaryHelper.fny(reader);
        toj = BinaryHelper.fny(reader);
        tok = BinaryHelper.fny(reader);
        tol = BinaryHelper.fny(reader);
        tom = BinaryHelper.fny(reader);
        ton = BinaryHelper.fny(reader);
        too = BinaryHelper.fny(reader);
        toq = BinaryHelper.fny(reader);
        tor = BinaryHelper.fny(reader);
        tos = BinaryHelper.fny(reader);
        tot = BinaryHelper.fny(reader);
        tou = BinaryHelper.fny(reader);
        tov = BinaryHelper.fny(reader);
        tow = BinaryHelper.fny(reader);
        // tox, like the other 43 values Advance adjusts, is read in this block; Advance touches no
        // value from the tmw-gated blocks.
        tox = BinaryHelper.fny(reader);
        toy = BinaryHelper.fny(reader);
        toz = BinaryHelper.fny(reader);
        tpa = BinaryHelper.fny(reader);
        tpb = BinaryHelper.fny(reader);
        tpc = BinaryHelper.fny(reader);
        tpd = BinaryHelper.fny(reader);
        tpe = BinaryHelper.fny(reader);
        tpf = BinaryHelper.fny(reader);
        tpg = BinaryHelper.fny(reader);
        tph = BinaryHelper.fny(reader);
        tpi = BinaryHelper.fny(reader);
        tpj = BinaryHelper.fny(reader);
        tpk = BinaryHelper.fny(reader);
        tpl = BinaryHelper.fny(reader);
        tpm = BinaryHelper.fny(reader);
        tpn = BinaryHelper.fny(reader);
        tpo = BinaryHelper.fny(reader);
        tpp = BinaryHelper.fny(reader);
        tpq = BinaryHelper.fny(reader);
        tpr = BinaryHelper.fny(reader);
        tps = BinaryHelper.fny(reader);
        tpt = BinaryHelper.fny(reader);
        tpu = BinaryHelper.fny(reader);
        tpv = BinaryHelper.fny(reader);
        tpw = BinaryHelper.fny(reader);
        tpx = BinaryHelper.fny(reader);
        tpy = BinaryHelper.fny(reader);
        tpz = BinaryHelper.fny(reader);
        tqa = BinaryHelper.fny(reader);
        tqb = BinaryHelper.fny(reader);
        tqc = BinaryHelper.fny(reader);
        tqd = BinaryHelper.fny(reader);
        tqe = BinaryHelper.fny(reader);
        tqf = BinaryHelper.fny(reader);
        tqg = BinaryHelper.fny(reader);
        tqh = BinaryHelper.fny(reader);
        tqi = BinaryHelper.fny(reader);
        tqj = BinaryHelper.fny(reader);
        tqk = BinaryHelper.fny(reader);
        tql = BinaryHelper.fny(reader);
        tqm = BinaryHelper.fny(reader);
        tqn = BinaryHelper.fny(reader);
        tqo = BinaryHelper.fny(reader);
        tqp = BinaryHelper.fny(reader);
        tqq = BinaryHelper.fny(reader);
        tqr = BinaryHelper.fny(reader);
        tqs = BinaryHelper.fny(reader);
        tqt = BinaryHelper.fny(reader);
        tqu = BinaryHelper.fny(reader);
        tqv = BinaryHelper.fny(reader);
        tqw = BinaryHelper.fny(reader);
        tqx = BinaryHelper.fny(reader);
        tqy = BinaryHelper.fny(reader);
        tqz = BinaryHelper.fny(reader);
        tra = BinaryHelper.fny(reader);
        trb = BinaryHelper.fny(reader);
        trd = BinaryHelper.fny(reader);
        tre = BinaryHelper.fny(reader);
        trf = BinaryHelper.fny(reader);
        trg = BinaryHelper.fny(reader);
        trh = BinaryHelper.fny(reader);
        tri = BinaryHelper.fny(reader);
        trj = BinaryHelper.fny(reader);
        trk = BinaryHelper.fny(reader);
        trl = BinaryHelper.fny(reader);
        trm = BinaryHelper.fny(reader);
        trn = BinaryHelper.fny(reader);
        tro = BinaryHelper.fny(reader);
        trp = BinaryHelper.fny(reader);
        trq = BinaryHelper.fny(reader);
        trr = BinaryHelper.fny(reader);
        trs = BinaryHelper.fny(reader);
        trt = BinaryHelper.fny(reader);
        tru = BinaryHelper.fny(reader);
        trv = BinaryHelper.fny(reader);
        trw = BinaryHelper.fny(reader);
        trx = BinaryHelper.fny(reader);
        trz = BinaryHelper.fny(reader);
        tsa = BinaryHelper.fny(reader);
        tsb = BinaryHelper.fny(reader);
        tsc = BinaryHelper.fny(reader);
        tsd = BinaryHelper.fny(reader);
        tse = BinaryHelper.fny(reader);
        tsf = BinaryHelper.fny(reader);
        tsg = BinaryHelper.fny(reader);
        tsh = BinaryHelper.fny(reader);
        tsi = BinaryHelper.fny(reader);
        tsj = BinaryHelper.fny(reader);
        tsk = BinaryHelper.fny(reader);
        tsl = BinaryHelper.fny(reader);
        tsm = BinaryHelper.fny(reader);
        tsn = BinaryHelper.fny(reader);
        tso = BinaryHelper.fny(reader);
        tsp = BinaryHelper.fny(reader);
        tsq = BinaryHelper.fny(reader);
        tsr = BinaryHelper.fny(reader);
        tss = BinaryHelper.fny(reader);
        tst = BinaryHelper.fny(reader);
        tsu = BinaryHelper.fny(reader);
        tsv = BinaryHelper.fny(reader);
        tsw = BinaryHelper.fny(reader);
        tsx = BinaryHelper.fny(reader);
        tsy = BinaryHelper.fny(reader);
        tsz = BinaryHelper.fny(reader);
        tta = BinaryHelper.fny(reader);
        ttb = BinaryHelper.fny(reader);
        ttc = BinaryHelper.fny(reader);
        ttd = BinaryHelper.fny(reader);
        tte = BinaryHelper.fny(reader);
        ttf = BinaryHelper.fny(reader);
        ttg = BinaryHelper.fny(reader);
        tth = BinaryHelper.fny(reader);
        tti = BinaryHelper.fny(reader);
        ttj = BinaryHelper.fny(reader);
        ttk = BinaryHelper.fny(reader);
        ttl = BinaryHelper.fny(reader);
        ttm = BinaryHelper.fny(reader);
        ttn = BinaryHelper.fny(reader);
        tto = BinaryHelper.fny(reader);
        ttp = BinaryHelper.fny(reader);
        ttq = BinaryHelper.fny(reader);
        ttr = BinaryHelper.fny(reader);
        ttt = BinaryHelper.fny(reader);
        ttu = BinaryHelper.fny(reader);
        ttv = BinaryHelper.fny(reader);
        ttw = BinaryHelper.fny(reader);
        ttx = BinaryHelper.fny(reader);
        tty = BinaryHelper.fny(reader);
        ttz = BinaryHelper.fny(reader);
        tua = BinaryHelper.fny(reader);
        tub = BinaryHelper.fny(reader);
        tuc = BinaryHelper.fny(reader);
        tud = BinaryHelper.fny(reader);
        tue = BinaryHelper.fny(reader);
        tuf = BinaryHelper.fny(reader);
        tug = BinaryHelper.fny(reader);
        tuh = BinaryHelper.fny(reader);
        tui = BinaryHelper.fny(reader);
        tuj = BinaryHelper.fny(reader);
        tuk = BinaryHelper.fny(reader);
        tul = BinaryHelper.fny(reader);
        tum = BinaryHelper.fny(reader);
        tun = BinaryHelper.fny(reader);
        tuo = BinaryHelper.fny(reader);
        tup = BinaryHelper.fny(reader);
        tuq = BinaryHelper.fny(reader);
        tur = BinaryHelper.fny(reader);
        tus = BinaryHelper.fny(reader);
        tut = BinaryHelper.fny(reader);
        tuu = BinaryHelper.fny(reader);
        tuv = BinaryHelper.fny(reader);
        tuw = BinaryHelper.fny(reader);
        tux = BinaryHelper.fny(reader);
        tuy = BinaryHelper.fny(reader);
        tuz = BinaryHelper.fny(reader);
        tva = BinaryHelper.fny(reader);
        tvb = BinaryHelper.fny(reader);
        tvc = BinaryHelper.fny(reader);
        tvd = BinaryHelper.fny(reader);
    }
    /// <summary>
    /// Writes the 186 values back in the order ReadOffsets97 read them; adding, removing or
    /// reordering a line here without the matching change there misaligns every section after it.
    /// </summary>
    private void WriteOffsets97(System.IO.BinaryWriter writer)
    {
        BinaryHelper.fnx(writer, tnw);
        BinaryHelper.fnx(writer, tnx);
        BinaryHelper.fnx(writer, tny);
        BinaryHelper.fnx(writer, tnz);
        BinaryHelper.fnx(writer, toa);
        BinaryHelper.fnx(writer, tob);
        BinaryHelper.fnx(writer, toc);
        BinaryHelper.fnx(writer, tod);
        BinaryHelper.fnx(writer, toe);
        BinaryHelper.fnx(writer, tof);
        BinaryHelper.fnx(writer, tog);
        BinaryHelper.fnx(writer, toh);
        BinaryHelper.fnx(writer, toi);
        BinaryHelper.fnx(writer, toj);
        BinaryHelper.fnx(writer, tok);
        BinaryHelper.fnx(writer, tol);
        BinaryHelper.fnx(writer, tom);
        BinaryHelper.fnx(writer, ton);
        BinaryHelper.fnx(writer, too);
        BinaryHelper.fnx(writer, toq);
        BinaryHelper.fnx(writer, tor);
        BinaryHelper.fnx(writer, tos);
        BinaryHelper.fnx(writer, tot);
        BinaryHelper.fnx(writer, tou);
        BinaryHelper.fnx(writer, tov);
        BinaryHelper.fnx(writer, tow);
        BinaryHelper.fnx(writer, tox);
        BinaryHelper.fnx(writer, toy);
        BinaryHelper.fnx(writer, toz);
        BinaryHelper.fnx(writer, tpa);
        BinaryHelper.fnx(writer, tpb);
        BinaryHelper.fnx(writer, tpc);
        BinaryHelper.fnx(writer, tpd);
        BinaryHelper.fnx(writer, tpe);
        BinaryHelper.fnx(writer, tpf);
        BinaryHelper.fnx(writer, tpg);
        BinaryHelper.fnx(writer, tph);
        BinaryHelper.fnx(writer, tpi);
        BinaryHelper.fnx(writer, tpj);
        BinaryHelper.fnx(writer, tpk);
        BinaryHelper.fnx(writer, tpl);
        BinaryHelper.fnx(writer, tpm);
        BinaryHelper.fnx(writer, tpn);
        BinaryHelper.fnx(writer, tpo);
        BinaryHelper.fnx(writer, tpp);
        BinaryHelper.fnx(writer, tpq);
        BinaryHelper.fnx(writer, tpr);
        BinaryHelper.fnx(writer, tps);
        BinaryHelper.fnx(writer, tpt);
        BinaryHelper.fnx(writer, tpu);
        BinaryHelper.fnx(writer, tpv);
        BinaryHelper.fnx(writer, tpw);
        BinaryHelper.fnx(writer, tpx);
        BinaryHelper.fnx(writer, tpy);
        BinaryHelper.fnx(writer, tpz);
        BinaryHelper.fnx(writer, tqa);
        BinaryHelper.fnx(writer, tqb);
        BinaryHelper.fnx(writer, tqc);
        BinaryHelper.fnx(writer, tqd);
        BinaryHelper.fnx(writer, tqe);
        BinaryHelper.fnx(writer, tqf);
        BinaryHelper.fnx(writer, tqg);
        BinaryHelper.fnx(writer, tqh);
        BinaryHelper.fnx(writer, tqi);
        BinaryHelper.fnx(writer, tqj);
        BinaryHelper.fnx(writer, tqk);
        BinaryHelper.fnx(writer, tql);
        BinaryHelper.fnx(writer, tqm);
        BinaryHelper.fnx(writer, tqn);
        BinaryHelper.fnx(writer, tqo);
        BinaryHelper.fnx(writer, tqp);
        BinaryHelper.fnx(writer, tqq);
        BinaryHelper.fnx(writer, tqr);
        BinaryHelper.fnx(writer, tqs);
        BinaryHelper.fnx(writer, tqt);
        BinaryHelper.fnx(writer, tqu);
        BinaryHelper.fnx(writer, tqv);
        BinaryHelper.fnx(writer, tqw);
        BinaryHelper.fnx(writer, tqx);
        BinaryHelper.fnx(writer, tqy);
        BinaryHelper.fnx(writer, tqz);
        BinaryHelper.fnx(writer, tra);
        BinaryHelper.fnx(writer, trb);
        BinaryHelper.fnx(writer, trd);
        BinaryHelper.fnx(writer, tre);
        BinaryHelper.fnx(writer, trf);
        BinaryHelper.fnx(writer, trg);
        BinaryHelper.fnx(writer, trh);
        BinaryHelper.fnx(writer, tri);
        BinaryHelper.fnx(writer, trj);
        BinaryHelper.fnx(writer, trk);
        BinaryHelper.fnx(writer, trl);
        BinaryHelper.fnx(writer, trm);
        BinaryHelper.fnx(writer, trn);
        BinaryHelper.fnx(writer, tro);
        BinaryHelper.fnx(writer, trp);
        BinaryHelper.fnx(writer, trq);
        BinaryHelper.fnx(writer, trr);
        BinaryHelper.fnx(writer, trs);
        BinaryHelper.fnx(writer, trt);
        BinaryHelper.fnx(writer, tru);
        BinaryHelper.fnx(writer, trv);
        BinaryHelper.fnx(writer, trw);
        BinaryHelper.fnx(writer, trx);
        BinaryHelper.fnx(writer, trz);
        BinaryHelper.fnx(writer, tsa);
        BinaryHelper.fnx(writer, tsb);
        BinaryHelper.fnx(writer, tsc);
        BinaryHelper.fnx(writer, tsd);
        BinaryHelper.fnx(writer, tse);
        BinaryHelper.fnx(writer, tsf);
        BinaryHelper.fnx(writer, tsg);
        BinaryHelper.fnx(writer, tsh);
        BinaryHelper.fnx(writer, tsi);
        BinaryHelper.fnx(writer, tsj);
        BinaryHelper.fnx(writer, tsk);
        BinaryHelper.fnx(writer, tsl);
        BinaryHelper.fnx(writer, tsm);
        BinaryHelper.fnx(writer, tsn);
        BinaryHelper.fnx(writer, tso);
        BinaryHelper.fnx(writer, tsp);
        BinaryHelper.fnx(writer, tsq);
        BinaryHelper.fnx(writer, tsr);
        BinaryHelper.fnx(writer, tss);
        BinaryHelper.fnx(writer, tst);
        BinaryHelper.fnx(writer, tsu);
        BinaryHelper.fnx(writer, tsv);
        BinaryHelper.fnx(writer, tsw);
        BinaryHelper.fnx(writer, tsx);
        BinaryHelper.fnx(writer, tsy);
        BinaryHelper.fnx(writer, tsz);
        BinaryHelper.fnx(writer, tta);
        BinaryHelper.fnx(writer, ttb);
        BinaryHelper.fnx(writer, ttc);
        BinaryHelper.fnx(writer, ttd);
        BinaryHelper.fnx(writer, tte);
        BinaryHelper.fnx(writer, ttf);
        BinaryHelper.fnx(writer, ttg);
        BinaryHelper.fnx(writer, tth);
        BinaryHelper.fnx(writer, tti);
        BinaryHelper.fnx(writer, ttj);
        BinaryHelper.fnx(writer, ttk);
        BinaryHelper.fnx(writer, ttl);
        BinaryHelper.fnx(writer, ttm);
        BinaryHelper.fnx(writer, ttn);
        BinaryHelper.fnx(writer, tto);
        BinaryHelper.fnx(writer, ttp);
        BinaryHelper.fnx(writer, ttq);
        BinaryHelper.fnx(writer, ttr);
        BinaryHelper.fnx(writer, ttt);
        BinaryHelper.fnx(writer, ttu);
        BinaryHelper.fnx(writer, ttv);
        BinaryHelper.fnx(writer, ttw);
        BinaryHelper.fnx(writer, ttx);
        BinaryHelper.fnx(writer, tty);
        BinaryHelper.fnx(writer, ttz);
        BinaryHelper.fnx(writer, tua);
        BinaryHelper.fnx(writer, tub);
        BinaryHelper.fnx(writer, tuc);
        BinaryHelper.fnx(writer, tud);
        BinaryHelper.fnx(writer, tue);
        BinaryHelper.fnx(writer, tuf);
        BinaryHelper.fnx(writer, tug);
        BinaryHelper.fnx(writer, tuh);
        BinaryHelper.fnx(writer, tui);
        BinaryHelper.fnx(writer, tuj);
        BinaryHelper.fnx(writer, tuk);
        BinaryHelper.fnx(writer, tul);
        BinaryHelper.fnx(writer, tum);
        BinaryHelper.fnx(writer, tun);
        BinaryHelper.fnx(writer, tuo);
        BinaryHelper.fnx(writer, tup);
        BinaryHelper.fnx(writer, tuq);
        BinaryHelper.fnx(writer, tur);
        BinaryHelper.fnx(writer, tus);
        BinaryHelper.fnx(writer, tut);
        BinaryHelper.fnx(writer, tuu);
        BinaryHelper.fnx(writer, tuv);
        BinaryHelper.fnx(writer, tuw);
        BinaryHelper.fnx(writer, tux);
        BinaryHelper.fnx(writer, tuy);
        BinaryHelper.fnx(writer, tuz);
        BinaryHelper.fnx(writer, tva);
        BinaryHelper.fnx(writer, tvb);
        BinaryHelper.fnx(writer, tvc);
        BinaryHelper.fnx(writer, tvd);
    }
    /// <summary>
    /// Reads 30 fny values; Read calls it only when tmw is at least 217, directly after the
    /// 186-value block.
    /// </summary>
    private void ReadOffsets2000(System.IO.BinaryReader reader)
    {
        tve = BinaryHelper.fny(reader);
        tvf = BinaryHelper.fny(reader);
        tvg = BinaryHelper.fny(reader);
        tvh = BinaryHelper.fny(reader);
        tvi = BinaryHelper.fny(reader);
        tvj = BinaryHelper.fny(reader);
        tvk = BinaryHelper.fny(reader);
        tvl = BinaryHelper.fny(reader);
        tvm = BinaryHelper.fny(reader);
        tvn = BinaryHelper.fny(reader);
        tvo = BinaryHelper.fny(reader);
        tvp = BinaryHelper.fny(reader);
        tvq = BinaryHelper.fny(reader);
        tvr = BinaryHelper.fny(reader);
        tvs = BinaryHelper.fny(reader);
        tvt = BinaryHelper.fny(reader);
        tvu = BinaryHelper.fny(reader);
        tvv = BinaryHelper.fny(reader);
        tvw = BinaryHelper.fny(reader);
        tvx = BinaryHelper.fny(reader);
        tvy = BinaryHelper.fny(reader);
        tvz = BinaryHelper.fny(reader);
        twa = BinaryHelper.fny(reader);
        twb = BinaryHelper.fny(reader);
        twc = BinaryHelper.fny(reader);
        twd = BinaryHelper.fny(reader);
        twe = BinaryHelper.fny(reader);
        twf = BinaryHelper.fny(reader);
        twg = BinaryHelper.fny(reader);
        twh = BinaryHelper.fny(reader);
    }
    /// <summary>
    /// Mirrors ReadOffsets2000 and is likewise called only when tmw &gt;= 217, so changing tmw on a
    /// record in memory changes whether these 30 values are written.
    /// </summary>
    private void WriteOffsets2000(System.IO.BinaryWriter writer)
    {
        BinaryHelper.fnx(writer, tve);
        BinaryHelper.fnx(writer, tvf);
        BinaryHelper.fnx(writer, tvg);
        BinaryHelper.fnx(writer, tvh);
        BinaryHelper.fnx(writer, tvi);
        BinaryHelper.fnx(writer, tvj);
        BinaryHelper.fnx(writer, tvk);
        BinaryHelper.fnx(writer, tvl);
        BinaryHelper.fnx(writer, tvm);
        BinaryHelper.fnx(writer, tvn);
        BinaryHelper.fnx(writer, tvo);
        BinaryHelper.fnx(writer, tvp);
        BinaryHelper.fnx(writer, tvq);
        BinaryHelper.fnx(writer, tvr);
        BinaryHelper.fnx(writer, tvs);
        BinaryHelper.fnx(writer, tvt);
        BinaryHelper.fnx(writer, tvu);
        BinaryHelper.fnx(writer, tvv);
        BinaryHelper.fnx(writer, tvw);
        BinaryHelper.fnx(writer, tvx);
        BinaryHelper.fnx(writer, tvy);
        BinaryHelper.fnx(writer, tvz);
        BinaryHelper.fnx(writer, twa);
        BinaryHelper.fnx(writer, twb);
        BinaryHelper.fnx(writer, twc);
        BinaryHelper.fnx(writer, twd);
        BinaryHelper.fnx(writer, twe);
        BinaryHelper.fnx(writer, twf);
        BinaryHelper.fnx(writer, twg);
        BinaryHelper.fnx(writer, twh);
    }
    /// <summary>
    /// Reads 56 fny values; Read reaches it only when tmw &gt;= 257, and since 257 exceeds 217 the
    /// 30-value block has always been read before it.
    /// </summary>
    private void ReadOffsets2002(System.IO.BinaryReader reader)
    {
        twi = BinaryHelper.fny(reader);
        twj = BinaryHelper.fny(reader);
        twk = BinaryHelper.fny(reader);
        twl = BinaryHelper.fny(reader);
        twm = BinaryHelper.fny(reader);
        twn = BinaryHelper.fny(reader);
        two = BinaryHelper.fny(reader);
        twp = BinaryHelper.fny(reader);
        twq = BinaryHelper.fny(reader);
        twr = BinaryHelper.fny(reader);
        tws = BinaryHelper.fny(reader);
        twt = BinaryHelper.fny(reader);
        twu = BinaryHelper.fny(reader);
        twv = BinaryHelper.fny(reader);
        tww = BinaryHelper.fny(reader);
        twx = BinaryHelper.fny(reader);
        twy = BinaryHelper.fny(reader);
        twz = BinaryHelper.fny(reader);
        txa = BinaryHelper.fny(reader);
        txb = BinaryHelper.fny(reader);
        txc = BinaryHelper.fny(reader);
        txd = BinaryHelper.fny(reader);
        txe = BinaryHelper.fny(reader);
        txf = BinaryHelper.fny(reader);
        txg = BinaryHelper.fny(reader);
        txh = BinaryHelper.fny(reader);
        txi = BinaryHelper.fny(reader);
        txj = BinaryHelper.fny(reader);
        txk = BinaryHelper.fny(reader);
        txl = BinaryHelper.fny(reader);
        txm = BinaryHelper.fny(reader);
        txn = BinaryHelper.fny(reader);
        txo = BinaryHelper.fny(reader);
        txp = BinaryHelper.fny(reader);
        txq = BinaryHelper.fny(reader);
        txr = BinaryHelper.fny(reader);
        txs = BinaryHelper.fny(reader);
        txt = BinaryHelper.fny(reader);
        txu = BinaryHelper.fny(reader);
        txv = BinaryHelper.fny(reader);
        txw = BinaryHelper.fny(reader);
        txx = BinaryHelper.fny(reader);
        txy = BinaryHelper.fny(reader);
        txz = BinaryHelper.fny(reader);
        tya = BinaryHelper.fny(reader);
        tyb = BinaryHelper.fny(reader);
        tyc = BinaryHelper.fny(reader);
        tyd = BinaryHelper.fny(reader);
        tye = BinaryHelper.fny(reader);
        tyf = BinaryHelper.fny(reader);
        tyg = BinaryHelper.fny(reader);
        tyh = BinaryHelper.fny(reader);
        tyi = BinaryHelper.fny(reader);
        tyj = BinaryHelper.fny(reader);
        tyk = BinaryHelper.fny(reader);
        tyl = BinaryHelper.fny(reader);
    }
    /// <summary>
    /// Writes the same 56 values in read order, under the same tmw &gt;= 257 test.
    /// </summary>
    private void WriteOffsets2002(System.IO.BinaryWriter writer)
    {
        BinaryHelper.fnx(writer, twi);
        BinaryHelper.fnx(writer, twj);
        BinaryHelper.fnx(writer, twk);
        BinaryHelper.fnx(writer, twl);
        BinaryHelper.fnx(writer, twm);
        BinaryHelper.fnx(writer, twn);
        BinaryHelper.fnx(writer, two);
        BinaryHelper.fnx(writer, twp);
        BinaryHelper.fnx(writer, twq);
        BinaryHelper.fnx(writer, twr);
        BinaryHelper.fnx(writer, tws);
        BinaryHelper.fnx(writer, twt);
        BinaryHelper.fnx(writer, twu);
        BinaryHelper.fnx(writer, twv);
        BinaryHelper.fnx(writer, tww);
        BinaryHelper.fnx(writer, twx);
        BinaryHelper.fnx(writer, twy);
        BinaryHelper.fnx(writer, twz);
        BinaryHelper.fnx(writer, txa);
        BinaryHelper.fnx(writer, txb);
        BinaryHelper.fnx(writer, txc);
        BinaryHelper.fnx(writer, txd);
        BinaryHelper.fnx(writer, txe);
        BinaryHelper.fnx(writer, txf);
        BinaryHelper.fnx(writer, txg);
        BinaryHelper.fnx(writer, txh);
        BinaryHelper.fnx(writer, txi);
        BinaryHelper.fnx(writer, txj);
        BinaryHelper.fnx(writer, txk);
        BinaryHelper.fnx(writer, txl);
        BinaryHelper.fnx(writer, txm);
        BinaryHelper.fnx(writer, txn);
        BinaryHelper.fnx(writer, txo);
        BinaryHelper.fnx(writer, txp);
        BinaryHelper.fnx(writer, txq);
        BinaryHelper.fnx(writer, txr);
        BinaryHelper.fnx(writer, txs);
        BinaryHelper.fnx(writer, txt);
        BinaryHelper.fnx(writer, txu);
        BinaryHelper.fnx(writer, txv);
        BinaryHelper.fnx(writer, txw);
        BinaryHelper.fnx(writer, txx);
        BinaryHelper.fnx(writer, txy);
        BinaryHelper.fnx(writer, txz);
        BinaryHelper.fnx(writer, tya);
        BinaryHelper.fnx(writer, tyb);
        BinaryHelper.fnx(writer, tyc);
        BinaryHelper.fnx(writer, tyd);
        BinaryHelper.fnx(writer, tye);
        BinaryHelper.fnx(writer, tyf);
        BinaryHelper.fnx(writer, tyg);
        BinaryHelper.fnx(writer, tyh);
        BinaryHelper.fnx(writer, tyi);
        BinaryHelper.fnx(writer, tyj);
        BinaryHelper.fnx(writer, tyk);
        BinaryHelper.fnx(writer, tyl);
    }
    /// <summary>
    /// Reads another 56 fny values, present only when tmw &gt;= 268, by which point the 30-value
    /// block and the first 56-value block have both been read.
    /// </summary>
    private void ReadOffsets2003(System.IO.BinaryReader reader)
    {
        tym = BinaryHelper.fny(reader);
        tyn = BinaryHelper.fny(reader);
        tyo = BinaryHelper.fny(reader);
        typ = BinaryHelper.fny(reader);
        tyq = BinaryHelper.fny(reader);
        tyr = BinaryHelper.fny(reader);
        tys = BinaryHelper.fny(reader);
        tyt = BinaryHelper.fny(reader);
        tyu = BinaryHelper.fny(reader);
        tyv = BinaryHelper.fny(reader);
        tyw = BinaryHelper.fny(reader);
        tyx = BinaryHelper.fny(reader);
        tyy = BinaryHelper.fny(reader);
        tyz = BinaryHelper.fny(reader);
        tza = BinaryHelper.fny(reader);
        tzb = BinaryHelper.fny(reader);
        tzc = BinaryHelper.fny(reader);
        tzd = BinaryHelper.fny(reader);
        tze = BinaryHelper.fny(reader);
        tzf = BinaryHelper.fny(reader);
        tzg = BinaryHelper.fny(reader);
        tzh = BinaryHelper.fny(reader);
        tzi = BinaryHelper.fny(reader);
        tzj = BinaryHelper.fny(reader);
        tzk = BinaryHelper.fny(reader);
        tzl = BinaryHelper.fny(reader);
        tzm = BinaryHelper.fny(reader);
        tzn = BinaryHelper.fny(reader);
        tzo = BinaryHelper.fny(reader);
        tzp = BinaryHelper.fny(reader);
        tzq = BinaryHelper.fny(reader);
        tzr = BinaryHelper.fny(reader);
        tzs = BinaryHelper.fny(reader);
        tzt = BinaryHelper.fny(reader);
        tzu = BinaryHelper.fny(reader);
        tzv = BinaryHelper.fny(reader);
        tzw = BinaryHelper.fny(reader);
        tzx = BinaryHelper.fny(reader);
        tzy = BinaryHelper.fny(reader);
        tzz = BinaryHelper.fny(reader);
        uaa = BinaryHelper.fny(reader);
        uab = BinaryHelper.fny(reader);
        uac = BinaryHelper.fny(reader);
        uad = BinaryHelper.fny(reader);
        uae = BinaryHelper.fny(reader);
        uaf = BinaryHelper.fny(reader);
        uag = BinaryHelper.fny(reader);
        uah = BinaryHelper.fny(reader);
        uai = BinaryHelper.fny(reader);
        uaj = BinaryHelper.fny(reader);
        uak = BinaryHelper.fny(reader);
        ual = BinaryHelper.fny(reader);
        uam = BinaryHelper.fny(reader);
        uan = BinaryHelper.fny(reader);
        uao = BinaryHelper.fny(reader);
        uap = BinaryHelper.fny(reader);
    }
    /// <summary>
    /// Mirrors ReadOffsets2003 under the tmw &gt;= 268 test in Write.
    /// </summary>
    private void WriteOffsets2003(System.IO.BinaryWriter writer)
    {
        BinaryHelper.fnx(writer, tym);
        BinaryHelper.fnx(writer, tyn);
        BinaryHelper.fnx(writer, tyo);
        BinaryHelper.fnx(writer, typ);
        BinaryHelper.fnx(writer, tyq);
        BinaryHelper.fnx(writer, tyr);
        BinaryHelper.fnx(writer, tys);
        BinaryHelper.fnx(writer, tyt);
        BinaryHelper.fnx(writer, tyu);
        BinaryHelper.fnx(writer, tyv);
        BinaryHelper.fnx(writer, tyw);
        BinaryHelper.fnx(writer, tyx);
        BinaryHelper.fnx(writer, tyy);
        BinaryHelper.fnx(writer, tyz);
        BinaryHelper.fnx(writer, tza);
        BinaryHelper.fnx(writer, tzb);
        BinaryHelper.fnx(writer, tzc);
        BinaryHelper.fnx(writer, tzd);
        BinaryHelper.fnx(writer, tze);
        BinaryHelper.fnx(writer, tzf);
        BinaryHelper.fnx(writer, tzg);
        BinaryHelper.fnx(writer, tzh);
        BinaryHelper.fnx(writer, tzi);
        BinaryHelper.fnx(writer, tzj);
        BinaryHelper.fnx(writer, tzk);
        BinaryHelper.fnx(writer, tzl);
        BinaryHelper.fnx(writer, tzm);
        BinaryHelper.fnx(writer, tzn);
        BinaryHelper.fnx(writer, tzo);
        BinaryHelper.fnx(writer, tzp);
        BinaryHelper.fnx(writer, tzq);
        BinaryHelper.fnx(writer, tzr);
        BinaryHelper.fnx(writer, tzs);
        BinaryHelper.fnx(writer, tzt);
        BinaryHelper.fnx(writer, tzu);
        BinaryHelper.fnx(writer, tzv);
        BinaryHelper.fnx(writer, tzw);
        BinaryHelper.fnx(writer, tzx);
        BinaryHelper.fnx(writer, tzy);
        BinaryHelper.fnx(writer, tzz);
        BinaryHelper.fnx(writer, uaa);
        BinaryHelper.fnx(writer, uab);
        BinaryHelper.fnx(writer, uac);
        BinaryHelper.fnx(writer, uad);
        BinaryHelper.fnx(writer, uae);
        BinaryHelper.fnx(writer, uaf);
        BinaryHelper.fnx(writer, uag);
        BinaryHelper.fnx(writer, uah);
        BinaryHelper.fnx(writer, uai);
        BinaryHelper.fnx(writer, uaj);
        BinaryHelper.fnx(writer, uak);
        BinaryHelper.fnx(writer, ual);
        BinaryHelper.fnx(writer, uam);
        BinaryHelper.fnx(writer, uan);
        BinaryHelper.fnx(writer, uao);
        BinaryHelper.fnx(writer, uap);
    }
    /// <summary>
    /// Keeps the last section as an opaque 152-byte array, read only when tmw &gt;= 274; its
    /// contents are not split into fields.
    /// </summary>
    private void ReadOffsets2007(System.IO.BinaryReader reader)
    {
        // An early end of stream leaves uaq shorter than 152 bytes, and WriteOffsets2007 then
        // writes only that shorter array.
        uaq = reader.ReadBytes(152);
    }
    /// <summary>
    /// Writes uaq at its current length; a record with tmw &gt;= 274 whose uaq was not filled by
    /// Read must hold a 152-byte array here for Read to parse the output.
    /// </summary>
    private void WriteOffsets2007(System.IO.BinaryWriter writer)
    {
        writer.Write(uaq);
    }
    /// <summary>
    /// Parses the whole record from the reader's current position: the unconditional sections come
    /// first, then four independent tests on tmw in ascending order. Because each threshold is
    /// higher than the one before, the sections read always form a prefix of the list. For tmw =
    /// 260, the 217 and 257 tests pass and 268 and 274 fail, so the 30-value and first 56-value
    /// blocks are read and the rest are not; tmw below 217 reads only the unconditional part.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        // ReadBase must run first, since it sets tmw before the tests below use it.
        ReadBase(reader);
        // tng sits between the base and short-values sections and is read on its own, so Write has
        // to emit it at the same point, as it does.
        tng = BinaryHelper.fnz(reader);
        ReadShortValues(reader);
        // tnj likewise sits between the short-values and long-values sections.
        tnj = BinaryHelper.fnz(reader);
        ReadLongValues(reader);
        // tnv comes just before the 186-value block.
        tnv = BinaryHelper.fnz(reader);
        ReadOffsets97(reader);
        // tmw here is the value ReadBase took from this same record, so the tests gate on the
        // record's own data.
        if (tmw >= 217)
        {
            ReadOffsets2000(reader);
        }
        if (tmw >= 257)
        {
            ReadOffsets2002(reader);
        }
        if (tmw >= 268)
        {
            ReadOffsets2003(reader);
        }
        // 274 is the last test; a tmw above 274 adds nothing beyond the 152-byte block, so any
        // further bytes in the stream are left unread.
        if (tmw >= 274)
        {
            ReadOffsets2007(reader);
        }
    }
    /// <summary>
    /// Serializes in exactly Read's order with the same four tmw thresholds, so output from here
    /// can be parsed by Read; the two methods must be changed together.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter writer)
    {
        // WriteBase writes tmw before any test below, so a reader sees the same tmw that chose the
        // written sections.
        WriteBase(writer);
        BinaryHelper.fnx(writer, tng);
        WriteShortValues(writer);
        BinaryHelper.fnx(writer, tnj);
        WriteLongValues(writer);
        BinaryHelper.fnx(writer, tnv);
        WriteOffsets97(writer);
        // These tests use the current tmw, not the value seen at read time, so setting tmw before
        // writing decides which optional sections are emitted; for tmw = 217 only the 30-value
        // block is added.
        if (tmw >= 217)
        {
            WriteOffsets2000(writer);
        }
        if (tmw >= 257)
        {
            WriteOffsets2002(writer);
        }
        if (tmw >= 268)
        {
            WriteOffsets2003(writer);
        }
        if (tmw >= 274)
        {
            WriteOffsets2007(writer);
        }
    }
    /// <summary>
    /// Adds delta to each of 44 values from the 186-value block when that value is strictly greater
    /// than position; a value equal to position is left as is. With position 1000 and delta 200, a
    /// value of 1500 becomes 1700 while 1000 and 800 stay unchanged. A negative delta lowers the
    /// later values instead. Fields not listed here, including every value from the tmw-gated
    /// sections, are left as they are.
    /// </summary>
    public void Advance(long position, long delta)
    {
        // Each line compares its own field against the unchanged position argument, so the order
        // of these lines does not affect the result.
        if (tox > position) { tox += delta; }
        if (tru > position) { tru += delta; }
        if (tpj > position) { tpj += delta; }
        if (trq > position) { trq += delta; }
        if (tph > position) { tph += delta; }
        if (tpf > position) { tpf += delta; }
        if (tsn > position) { tsn += delta; }
        if (tpl > position) { tpl += delta; }
        if (tpd > position) { tpd += delta; }
        if (tsj > position) { tsj += delta; }
        if (tuo > position) { tuo += delta; }
        if (tre > position) { tre += delta; }
        if (trg > position) { trg += delta; }
        if (tpp > position) { tpp += delta; }
        if (tpr > position) { tpr += delta; }
        if (tsf > position) { tsf += delta; }
        if (trb > position) { trb += delta; }
        if (tqz > position) { tqz += delta; }
        if (tqt > position) { tqt += delta; }
        if (tpn > position) { tpn += delta; }
        if (tth > position) { tth += delta; }
        if (tst > position) { tst += delta; }
        if (tsd > position) { tsd += delta; }
        if (ttr > position) { ttr += delta; }
        if (tum > position) { tum += delta; }
        if (tsb > position) { tsb += delta; }
        if (trz > position) { trz += delta; }
        if (ttn > position) { ttn += delta; }
        if (tva > position) { tva += delta; }
        if (tpt > position) { tpt += delta; }
        if (ttj > position) { ttj += delta; }
        if (tsp > position) { tsp += delta; }
        if (tpz > position) { tpz += delta; }
        if (tqd > position) { tqd += delta; }
        if (tqb > position) { tqb += delta; }
        if (tpx > position) { tpx += delta; }
        if (tqf > position) { tqf += delta; }
        if (tql > position) { tql += delta; }
        if (tri > position) { tri += delta; }
        if (trw > position) { trw += delta; }
        if (tpb > position) { tpb += delta; }
        if (tqh > position) { tqh += delta; }
        if (tqj > position) { tqj += delta; }
        // tpv is the last of the 44; a value from the 186-value block that is missing from this
        // list keeps its value even when it lies past position.
        if (tpv > position) { tpv += delta; }
    }
}
