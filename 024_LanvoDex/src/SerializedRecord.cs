/*
 * Reads and writes one fixed-layout binary record, where the reading order and the writing order
 * must match exactly. ReadRecord first pulls a base block, then a short group and a long group,
 * with a single value read before each group. It then reads a 186-value group, followed by up to
 * four more groups chosen by comparing acok (read inside the base block) against 217, 257, 268 and
 * 274. WriteRecord replays the same sequence with BinaryHelper.isc and BinaryWriter in place of
 * BinaryHelper.ise, isd and BinaryReader, so every Write method has to stay the mirror of its Read
 * method. HasExtendedFlag exposes the 512 bit of acoo, and Advance shifts 44 of the 186 group
 * values that lie past a given position.
 */
using System.IO;

internal partial class SerializedRecord : RecordBase
{
    /// <summary>
    /// Views bit 9 (value 512, hex 0x200) of acoo as a boolean. The getter masks that bit, and the
    /// setter either ORs it in or ANDs with its 16-bit complement, so the other bits of the low 16
    /// keep their values. Because WriteBase writes acoo out, changing this property also changes
    /// the serialized record.
    /// </summary>
    public bool HasExtendedFlag
    {
        get
        {
            // Only one bit is masked, so the result is either 512 or 0. Example: acoo = 513 gives
            // 513 & 512 = 512, so the getter returns true; acoo = 1 gives 1 & 512 = 0, so it
            // returns false.
            return (acoo & 512) == 512;
        }
        set
        {
            // A value of true takes this branch and ORs the bit in; a value of false skips it and
            // reaches the AND below.
            if (value)
            {
                // Example: acoo = 1 becomes 1 | 512 = 513. If the bit is already set, the OR
                // leaves acoo as it was.
                acoo |= 512;
                // Returning here keeps control from falling through into the clearing step below,
                // which would undo the bit just set.
                return;
            }
            // 65023 is 0xFDFF, which has every bit of the low 16 set except bit 9, so this clears
            // the 512 bit alone within those bits. Example: 513 & 65023 = 1. Clearing a bit that
            // is already clear leaves acoo unchanged.
            acoo &= 65023;
        }
    }

    /// <summary>
    /// Reads the leading block in a fixed order: seven values through BinaryHelper.ise, one
    /// four-byte int, two single bytes and a 12-byte array. ReadRecord and WriteRecord both branch
    /// on acok, which is read here, so ReadBase must run before any of their threshold tests.
    /// </summary>
    private void ReadBase(BinaryReader reader)
    {
        // acoj is read first, so however many bytes ise consumes here decides where acok starts in
        // the stream.
        acoj = BinaryHelper.ise(reader);
        // acok is the gating value. At 217 or more the optional groups begin to be read and
        // written, and at 274 or more all four of them are.
        acok = BinaryHelper.ise(reader);
        acol = BinaryHelper.ise(reader);
        acom = BinaryHelper.ise(reader);
        acon = BinaryHelper.ise(reader);
        // acoo is the value whose 512 bit HasExtendedFlag reads and sets; it round-trips through
        // WriteBase together with any change made through that property.
        acoo = BinaryHelper.ise(reader);
        acop = BinaryHelper.ise(reader);
        // ReadInt32 takes four bytes in little-endian order and throws EndOfStreamException if
        // fewer remain.
        acoq = reader.ReadInt32();
        // acor and acos each take exactly one byte, with no length prefix or padding.
        acor = reader.ReadByte();
        acos = reader.ReadByte();
        // ReadBytes returns a shorter array if the stream ends before 12 bytes are read. WriteBase
        // writes back whatever array is held, so the block length on output follows the array
        // length.
        acot = reader.ReadBytes(12);
    }

    /// <summary>
    /// Writes the leading block with the same calls and order as ReadBase: isc for each value
    /// ReadBase read through ise, then the int, the two bytes and the byte array. Changing the
    /// order in only one of the two methods shifts every later field by the width of the moved
    /// value.
    /// </summary>
    private void WriteBase(BinaryWriter writer)
    {
        BinaryHelper.isc(writer, acoj);
        BinaryHelper.isc(writer, acok);
        BinaryHelper.isc(writer, acol);
        BinaryHelper.isc(writer, acom);
        BinaryHelper.isc(writer, acon);
        BinaryHelper.isc(writer, acoo);
        BinaryHelper.isc(writer, acop);
        // The Write overload chosen depends on each field's declared type. These fields must keep
        // types that write four bytes, one byte and one byte, mirroring ReadInt32 and the two
        // ReadByte calls.
        writer.Write(acoq);
        writer.Write(acor);
        writer.Write(acos);
        writer.Write(acot);
    }

    /// <summary>
    /// Reads a 26-byte raw array followed by one value through ise. ReadRecord reads acou through
    /// ise just before calling this method.
    /// </summary>
    private void ReadShortValues(BinaryReader reader)
    {
        // Exactly 26 bytes are requested. On output, WriteShortValues writes the array's actual
        // length, not a stored count.
        acov = reader.ReadBytes(26);
        acow = BinaryHelper.ise(reader);
    }

    /// <summary>
    /// Mirrors ReadShortValues: the raw 26-byte array first, then acow through isc.
    /// </summary>
    private void WriteShortValues(BinaryWriter writer)
    {
        writer.Write(acov);
        BinaryHelper.isc(writer, acow);
    }

    /// <summary>
    /// Reads one value through isd, an 8-byte array, eight four-byte ints and a 44-byte array, in
    /// that order. The raw part of this group is therefore 8 + 8 × 4 + 44 = 84 bytes, plus whatever
    /// isd consumes.
    /// </summary>
    private void ReadLongValues(BinaryReader reader)
    {
        // acoy is the only value in this group read through isd; the rest are raw ints and byte
        // arrays.
        acoy = BinaryHelper.isd(reader);
        acoz = reader.ReadBytes(8);
        // The eight ints acpa to acph are read one after another, and WriteLongValues writes them
        // in the same order, field for field.
        acpa = reader.ReadInt32();
        acpb = reader.ReadInt32();
        acpc = reader.ReadInt32();
        acpd = reader.ReadInt32();
        acpe = reader.ReadInt32();
        acpf = reader.ReadInt32();
        acpg = reader.ReadInt32();
        acph = reader.ReadInt32();
        // The 44-byte array closes the group, and ReadRecord reads acpj through ise right after
        // it.
        acpi = reader.ReadBytes(44);
    }

    /// <summary>
    /// Mirrors ReadLongValues field for field: isc for acoy, then the 8-byte array, the eight ints
    /// and the 44-byte array.
    /// </summary>
    private void WriteLongValues(BinaryWriter writer)
    {
        BinaryHelper.isc(writer, acoy);
        writer.Write(acoz);
        writer.Write(acpa);
        writer.Write(acpb);
        writer.Write(acpc);
        writer.Write(acpd);
        writer.Write(acpe);
        writer.Write(acpf);
        writer.Write(acpg);
        writer.Write(acph);
        writer.Write(acpi);
    }

    /// <summary>
    /// Reads 186 consecutive values through isd into the fields acpk through acwn. ReadRecord calls
    /// this without checking acok, so every record carries this group. Advance later shifts 44 of
    /// these fields.
    /// </summary>
    private void ReadPairs97(BinaryReader reader)
    {
        acpk = BinaryHelper.isd(reader);
        acpl = BinaryHelper.isd(reader);
        acpm = BinaryHelper.isd(reader);
        acpn = BinaryHelper.isd(reader);
        acpo = BinaryHelper.isd(reader);
        acpp = BinaryHelper.isd(reader);
        acpq = BinaryHelper.isd(reader);
        acpr = BinaryHelper.isd(reader);
        acps = BinaryHelper.isd(reader);
        acpt = BinaryHelper.isd(reader);
        acpu = BinaryHelper.isd(reader);
        acpv = BinaryHelper.isd(reader);
        acpw = BinaryHelper.isd(reader);
        acpx = BinaryHelper.isd(reader);
        acpy = BinaryHelper.isd(reader);
        acpz = BinaryHelper.isd(reader);
        acqa = BinaryHelper.isd(reader);
        acqb = BinaryHelper.isd(reader);
        acqc = BinaryHelper.isd(reader);
        acqd = BinaryHelper.isd(reader);
        acqe = BinaryHelper.isd(reader);
        acqf = BinaryHelper.isd(reader);
        acqg = BinaryHelper.isd(reader);
        acqh = BinaryHelper.isd(reader);
        acqi = BinaryHelper.isd(reader);
        acqj = BinaryHelper.isd(reader);
        acqk = BinaryHelper.isd(reader);
        acql = BinaryHelper.isd(reader);
        acqm = BinaryHelper.isd(reader);
        acqn = BinaryHelper.isd(reader);
        acqo = BinaryHelper.isd(reader);
        acqp = BinaryHelper.isd(reader);
        acqq = BinaryHelper.isd(reader);
        acqr = BinaryHelper.isd(reader);
        acqs = BinaryHelper.isd(reader);
        acqt = BinaryHelper.isd(reader);
        acqu = BinaryHelper.isd(reader);
        acqv = BinaryHelper.isd(reader);
        acqw = BinaryHelper.isd(reader);
        acqx = BinaryHelper.isd(reader);
        acqy = BinaryHelper.isd(reader);
        acqz = BinaryHelper.isd(reader);
        acra = BinaryHelper.isd(reader);
        acrb = BinaryHelper.isd(reader);
        acrc = BinaryHelper.isd(reader);
        acrd = BinaryHelper.isd(reader);
        acre = BinaryHelper.isd(reader);
        acrf = BinaryHelper.isd(reader);
        acrg = BinaryHelper.isd(reader);
        acrh = BinaryHelper.isd(reader);
        acri = BinaryHelper.isd(reader);
        acrj = BinaryHelper.isd(reader);
        acrk = BinaryHelper.isd(reader);
        acrl = BinaryHelper.isd(reader);
        acrm = BinaryHelper.isd(reader);
        acrn = BinaryHelper.isd(reader);
        acro = BinaryHelper.isd(reader);
        acrp = BinaryHelper.isd(reader);
        acrq = BinaryHelper.isd(reader);
        acrr = BinaryHelper.isd(reader);
        acrs = BinaryHelper.isd(reader);
        acrt = BinaryHelper.isd(reader);
        acru = BinaryHelper.isd(reader);
        acrv = BinaryHelper.isd(reader);
        acrw = BinaryHelper.isd(reader);
        acrx = BinaryHelper.isd(reader);
        acry = BinaryHelper.isd(reader);
        acrz = BinaryHelper.isd(reader);
        acsa = BinaryHelper.isd(reader);
        acsb = BinaryHelper.isd(reader);
        acsc = BinaryHelper.isd(reader);
        acsd = BinaryHelper.isd(reader);
        acse = BinaryHelper.isd(reader);
        acsf = BinaryHelper.isd(reader);
        acsg = BinaryHelper.isd(reader);
        acsh = BinaryHelper.isd(reader);
        acsi = BinaryHelper.isd(reader);
        acsj = BinaryHelper.isd(reader);
        acsk = BinaryHelper.isd(reader);
        acsl = BinaryHelper.isd(reader);
        acsm = BinaryHelper.isd(reader);
        acsn = BinaryHelper.isd(reader);
        acso = BinaryHelper.isd(reader);
        acsp = BinaryHelper.isd(reader);
        acsq = BinaryHelper.isd(reader);
        acsr = BinaryHelper.isd(reader);
        acss = BinaryHelper.isd(reader);
        acst = BinaryHelper.isd(reader);
        acsu = BinaryHelper.isd(reader);
        acsv = BinaryHelper.isd(reader);
        acsw = BinaryHelper.isd(reader);
        acsx = BinaryHelper.isd(reader);
        acsy = BinaryHelper.isd(reader);
        acsz = BinaryHelper.isd(reader);
        acta = BinaryHelper.isd(reader);
        actb = BinaryHelper.isd(reader);
        actc = BinaryHelper.isd(reader);
        actd = BinaryHelper.isd(reader);
        acte = BinaryHelper.isd(reader);
        actf = BinaryHelper.isd(reader);
        actg = BinaryHelper.isd(reader);
        acth = BinaryHelper.isd(reader);
        acti = BinaryHelper.isd(reader);
        actj = BinaryHelper.isd(reader);
        actk = BinaryHelper.isd(reader);
        actl = BinaryHelper.isd(reader);
        actm = BinaryHelper.isd(reader);
        actn = BinaryHelper.isd(reader);
        acto = BinaryHelper.isd(reader);
        actp = BinaryHelper.isd(reader);
        actq = BinaryHelper.isd(reader);
        actr = BinaryHelper.isd(reader);
        acts = BinaryHelper.isd(reader);
        actt = BinaryHelper.isd(reader);
        actu = BinaryHelper.isd(reader);
        actv = BinaryHelper.isd(reader);
        actw = BinaryHelper.isd(reader);
        actx = BinaryHelper.isd(reader);
        acty = BinaryHelper.isd(reader);
        actz = BinaryHelper.isd(reader);
        acua = BinaryHelper.isd(reader);
        acub = BinaryHelper.isd(reader);
        acuc = BinaryHelper.isd(reader);
        acud = BinaryHelper.isd(reader);
        acue = BinaryHelper.isd(reader);
        acuf = BinaryHelper.isd(reader);
        acug = BinaryHelper.isd(reader);
        acuh = BinaryHelper.isd(reader);
        acui = BinaryHelper.isd(reader);
        acuj = BinaryHelper.isd(reader);
        acuk = BinaryHelper.isd(reader);
        acul = BinaryHelper.isd(reader);
        acum = BinaryHelper.isd(reader);
        acun = BinaryHelper.isd(reader);
        acuo = BinaryHelper.isd(reader);
        acup = BinaryHelper.isd(reader);
        acuq = BinaryHelper.isd(reader);
        acur = BinaryHelper.isd(reader);
        acus = BinaryHelper.isd(reader);
        acut = BinaryHelper.isd(reader);
        acuu = BinaryHelper.isd(reader);
        acuv = BinaryHelper.isd(reader);
        acuw = BinaryHelper.isd(reader);
        acux = BinaryHelper.isd(reader);
        acuy = BinaryHelper.isd(reader);
        acuz = BinaryHelper.isd(reader);
        acva = BinaryHelper.isd(reader);
        acvb = BinaryHelper.isd(reader);
        acvc = BinaryHelper.isd(reader);
        acvd = BinaryHelper.isd(reader);
        acve = BinaryHelper.isd(reader);
        acvf = BinaryHelper.isd(reader);
        acvg = BinaryHelper.isd(reader);
        acvh = BinaryHelper.isd(reader);
        acvi = BinaryHelper.isd(reader);
        acvj = BinaryHelper.isd(reader);
        acvk = BinaryHelper.isd(reader);
        acvl = BinaryHelper.isd(reader);
        acvm = BinaryHelper.isd(reader);
        acvn = BinaryHelper.isd(reader);
        acvo = BinaryHelper.isd(reader);
        acvp = BinaryHelper.isd(reader);
        acvq = BinaryHelper.isd(reader);
        acvr = BinaryHelper.isd(reader);
        acvs = BinaryHelper.isd(reader);
        acvt = BinaryHelper.isd(reader);
        acvu = BinaryHelper.isd(reader);
        acvv = BinaryHelper.isd(reader);
        acvw = BinaryHelper.isd(reader);
        acvx = BinaryHelper.isd(reader);
        acvy = BinaryHelper.isd(reader);
        acvz = BinaryHelper.isd(reader);
        acwa = BinaryHelper.isd(reader);
        acwb = BinaryHelper.isd(reader);
        acwc = BinaryHelper.isd(reader);
        acwd = BinaryHelper.isd(reader);
        acwe = BinaryHelper.isd(reader);
        acwf = BinaryHelper.isd(reader);
        acwg = BinaryHelper.isd(reader);
        acwh = BinaryHelper.isd(reader);
        acwi = BinaryHelper.isd(reader);
        acwj = BinaryHelper.isd(reader);
        acwk = BinaryHelper.isd(reader);
        acwl = BinaryHelper.isd(reader);
        acwm = BinaryHelper.isd(reader);
        acwn = BinaryHelper.isd(reader);
    }

    /// <summary>
    /// Writes the same 186 fields through isc, in the same order as ReadPairs97. Inserting,
    /// removing or swapping a line here without the same change in ReadPairs97 would misalign every
    /// value that follows, including the conditional groups.
    /// </summary>
    private void WritePairs97(BinaryWriter writer)
    {
        BinaryHelper.isc(writer, acpk);
        BinaryHelper.isc(writer, acpl);
        BinaryHelper.isc(writer, acpm);
        BinaryHelper.isc(writer, acpn);
        BinaryHelper.isc(writer, acpo);
        BinaryHelper.isc(writer, acpp);
        BinaryHelper.isc(writer, acpq);
        BinaryHelper.isc(writer, acpr);
        BinaryHelper.isc(writer, acps);
        BinaryHelper.isc(writer, acpt);
        BinaryHelper.isc(writer, acpu);
        BinaryHelper.isc(writer, acpv);
        BinaryHelper.isc(writer, acpw);
        BinaryHelper.isc(writer, acpx);
        BinaryHelper.isc(writer, acpy);
        BinaryHelper.isc(writer, acpz);
        BinaryHelper.isc(writer, acqa);
        BinaryHelper.isc(writer, acqb);
        BinaryHelper.isc(writer, acqc);
        BinaryHelper.isc(writer, acqd);
        BinaryHelper.isc(writer, acqe);
        BinaryHelper.isc(writer, acqf);
        BinaryHelper.isc(writer, acqg);
        BinaryHelper.isc(writer, acqh);
        BinaryHelper.isc(writer, acqi);
        BinaryHelper.isc(writer, acqj);
        BinaryHelper.isc(writer, acqk);
        BinaryHelper.isc(writer, acql);
        BinaryHelper.isc(writer, acqm);
        BinaryHelper.isc(writer, acqn);
        BinaryHelper.isc(writer, acqo);
        BinaryHelper.isc(writer, acqp);
        BinaryHelper.isc(writer, acqq);
        BinaryHelper.isc(writer, acqr);
        BinaryHelper.isc(writer, acqs);
        BinaryHelper.isc(writer, acqt);
        BinaryHelper.isc(writer, acqu);
        BinaryHelper.isc(writer, acqv);
        BinaryHelper.isc(writer, acqw);
        BinaryHelper.isc(writer, acqx);
        BinaryHelper.isc(writer, acqy);
        BinaryHelper.isc(writer, acqz);
        BinaryHelper.isc(writer, acra);
        BinaryHelper.isc(writer, acrb);
        BinaryHelper.isc(writer, acrc);
        BinaryHelper.isc(writer, acrd);
        BinaryHelper.isc(writer, acre);
        BinaryHelper.isc(writer, acrf);
        BinaryHelper.isc(writer, acrg);
        BinaryHelper.isc(writer, acrh);
        BinaryHelper.isc(writer, acri);
        BinaryHelper.isc(writer, acrj);
        BinaryHelper.isc(writer, acrk);
        BinaryHelper.isc(writer, acrl);
        BinaryHelper.isc(writer, acrm);
        BinaryHelper.isc(writer, acrn);
        BinaryHelper.isc(writer, acro);
        BinaryHelper.isc(writer, acrp);
        BinaryHelper.isc(writer, acrq);
        BinaryHelper.isc(writer, acrr);
        BinaryHelper.isc(writer, acrs);
        BinaryHelper.isc(writer, acrt);
        BinaryHelper.isc(writer, acru);
        BinaryHelper.isc(writer, acrv);
        BinaryHelper.isc(writer, acrw);
        BinaryHelper.isc(writer, acrx);
        BinaryHelper.isc(writer, acry);
        BinaryHelper.isc(writer, acrz);
        BinaryHelper.isc(writer, acsa);
        BinaryHelper.isc(writer, acsb);
        BinaryHelper.isc(writer, acsc);
        BinaryHelper.isc(writer, acsd);
        BinaryHelper.isc(writer, acse);
        BinaryHelper.isc(writer, acsf);
        BinaryHelper.isc(writer, acsg);
        BinaryHelper.isc(writer, acsh);
        BinaryHelper.isc(writer, acsi);
        BinaryHelper.isc(writer, acsj);
        BinaryHelper.isc(writer, acsk);
        BinaryHelper.isc(writer, acsl);
        BinaryHelper.isc(writer, acsm);
        BinaryHelper.isc(writer, acsn);
        BinaryHelper.isc(writer, acso);
        BinaryHelper.isc(writer, acsp);
        BinaryHelper.isc(writer, acsq);
        BinaryHelper.isc(writer, acsr);
        BinaryHelper.isc(writer, acss);
        BinaryHelper.isc(writer, acst);
        BinaryHelper.isc(writer, acsu);
        BinaryHelper.isc(writer, acsv);
        BinaryHelper.isc(writer, acsw);
        BinaryHelper.isc(writer, acsx);
        BinaryHelper.isc(writer, acsy);
        BinaryHelper.isc(writer, acsz);
        BinaryHelper.isc(writer, acta);
        BinaryHelper.isc(writer, actb);
        BinaryHelper.isc(writer, actc);
        BinaryHelper.isc(writer, actd);
        BinaryHelper.isc(writer, acte);
        BinaryHelper.isc(writer, actf);
        BinaryHelper.isc(writer, actg);
        BinaryHelper.isc(writer, acth);
        BinaryHelper.isc(writer, acti);
        BinaryHelper.isc(writer, actj);
        BinaryHelper.isc(writer, actk);
        BinaryHelper.isc(writer, actl);
        BinaryHelper.isc(writer, actm);
        BinaryHelper.isc(writer, actn);
        BinaryHelper.isc(writer, acto);
        BinaryHelper.isc(writer, actp);
        BinaryHelper.isc(writer, actq);
        BinaryHelper.isc(writer, actr);
        BinaryHelper.isc(writer, acts);
        BinaryHelper.isc(writer, actt);
        BinaryHelper.isc(writer, actu);
        BinaryHelper.isc(writer, actv);
        BinaryHelper.isc(writer, actw);
        BinaryHelper.isc(writer, actx);
        BinaryHelper.isc(writer, acty);
        BinaryHelper.isc(writer, actz);
        BinaryHelper.isc(writer, acua);
        BinaryHelper.isc(writer, acub);
        BinaryHelper.isc(writer, acuc);
        BinaryHelper.isc(writer, acud);
        BinaryHelper.isc(writer, acue);
        BinaryHelper.isc(writer, acuf);
        BinaryHelper.isc(writer, acug);
        BinaryHelper.isc(writer, acuh);
        BinaryHelper.isc(writer, acui);
        BinaryHelper.isc(writer, acuj);
        BinaryHelper.isc(writer, acuk);
        BinaryHelper.isc(writer, acul);
        BinaryHelper.isc(writer, acum);
        BinaryHelper.isc(writer, acun);
        BinaryHelper.isc(writer, acuo);
        BinaryHelper.isc(writer, acup);
        BinaryHelper.isc(writer, acuq);
        BinaryHelper.isc(writer, acur);
        BinaryHelper.isc(writer, acus);
        BinaryHelper.isc(writer, acut);
        BinaryHelper.isc(writer, acuu);
        BinaryHelper.isc(writer, acuv);
        BinaryHelper.isc(writer, acuw);
        BinaryHelper.isc(writer, acux);
        BinaryHelper.isc(writer, acuy);
        BinaryHelper.isc(writer, acuz);
        BinaryHelper.isc(writer, acva);
        BinaryHelper.isc(writer, acvb);
        BinaryHelper.isc(writer, acvc);
        BinaryHelper.isc(writer, acvd);
        BinaryHelper.isc(writer, acve);
        BinaryHelper.isc(writer, acvf);
        BinaryHelper.isc(writer, acvg);
        BinaryHelper.isc(writer, acvh);
        BinaryHelper.isc(writer, acvi);
        BinaryHelper.isc(writer, acvj);
        BinaryHelper.isc(writer, acvk);
        BinaryHelper.isc(writer, acvl);
        BinaryHelper.isc(writer, acvm);
        BinaryHelper.isc(writer, acvn);
        BinaryHelper.isc(writer, acvo);
        BinaryHelper.isc(writer, acvp);
        BinaryHelper.isc(writer, acvq);
        BinaryHelper.isc(writer, acvr);
        BinaryHelper.isc(writer, acvs);
        BinaryHelper.isc(writer, acvt);
        BinaryHelper.isc(writer, acvu);
        BinaryHelper.isc(writer, acvv);
        BinaryHelper.isc(writer, acvw);
        BinaryHelper.isc(writer, acvx);
        BinaryHelper.isc(writer, acvy);
        BinaryHelper.isc(writer, acvz);
        BinaryHelper.isc(writer, acwa);
        BinaryHelper.isc(writer, acwb);
        BinaryHelper.isc(writer, acwc);
        BinaryHelper.isc(writer, acwd);
        BinaryHelper.isc(writer, acwe);
        BinaryHelper.isc(writer, acwf);
        BinaryHelper.isc(writer, acwg);
        BinaryHelper.isc(writer, acwh);
        BinaryHelper.isc(writer, acwi);
        BinaryHelper.isc(writer, acwj);
        BinaryHelper.isc(writer, acwk);
        BinaryHelper.isc(writer, acwl);
        BinaryHelper.isc(writer, acwm);
        BinaryHelper.isc(writer, acwn);
    }

    /// <summary>
    /// Reads 30 values through isd into the fields acwo through acwr. ReadRecord calls this only
    /// when acok is at least 217; otherwise these fields keep whatever they held before the read.
    /// </summary>
    private void ReadPairs2000(BinaryReader reader)
    {
        acwo = BinaryHelper.isd(reader);
        acwp = BinaryHelper.isd(reader);
        acwq = BinaryHelper.isd(reader);
        acwr = BinaryHelper.isd(reader);
        acws = BinaryHelper.isd(reader);
        acwt = BinaryHelper.isd(reader);
        acwu = BinaryHelper.isd(reader);
        acwv = BinaryHelper.isd(reader);
        acww = BinaryHelper.isd(reader);
        acwx = BinaryHelper.isd(reader);
        acwy = BinaryHelper.isd(reader);
        acwz = BinaryHelper.isd(reader);
        acxa = BinaryHelper.isd(reader);
        acxb = BinaryHelper.isd(reader);
        acxc = BinaryHelper.isd(reader);
        acxd = BinaryHelper.isd(reader);
        acxe = BinaryHelper.isd(reader);
        acxf = BinaryHelper.isd(reader);
        acxg = BinaryHelper.isd(reader);
        acxh = BinaryHelper.isd(reader);
        acxi = BinaryHelper.isd(reader);
        acxj = BinaryHelper.isd(reader);
        acxk = BinaryHelper.isd(reader);
        acxl = BinaryHelper.isd(reader);
        acxm = BinaryHelper.isd(reader);
        acxn = BinaryHelper.isd(reader);
        acxo = BinaryHelper.isd(reader);
        acxp = BinaryHelper.isd(reader);
        acxq = BinaryHelper.isd(reader);
        acxr = BinaryHelper.isd(reader);
    }

    /// <summary>
    /// Mirrors ReadPairs2000 and runs under the same acok &gt;= 217 test. A record read with acok
    /// below 217 and written unchanged therefore emits no bytes for this group.
    /// </summary>
    private void WritePairs2000(BinaryWriter writer)
    {
        BinaryHelper.isc(writer, acwo);
        BinaryHelper.isc(writer, acwp);
        BinaryHelper.isc(writer, acwq);
        BinaryHelper.isc(writer, acwr);
        BinaryHelper.isc(writer, acws);
        BinaryHelper.isc(writer, acwt);
        BinaryHelper.isc(writer, acwu);
        BinaryHelper.isc(writer, acwv);
        BinaryHelper.isc(writer, acww);
        BinaryHelper.isc(writer, acwx);
        BinaryHelper.isc(writer, acwy);
        BinaryHelper.isc(writer, acwz);
        BinaryHelper.isc(writer, acxa);
        BinaryHelper.isc(writer, acxb);
        BinaryHelper.isc(writer, acxc);
        BinaryHelper.isc(writer, acxd);
        BinaryHelper.isc(writer, acxe);
        BinaryHelper.isc(writer, acxf);
        BinaryHelper.isc(writer, acxg);
        BinaryHelper.isc(writer, acxh);
        BinaryHelper.isc(writer, acxi);
        BinaryHelper.isc(writer, acxj);
        BinaryHelper.isc(writer, acxk);
        BinaryHelper.isc(writer, acxl);
        BinaryHelper.isc(writer, acxm);
        BinaryHelper.isc(writer, acxn);
        BinaryHelper.isc(writer, acxo);
        BinaryHelper.isc(writer, acxp);
        BinaryHelper.isc(writer, acxq);
        BinaryHelper.isc(writer, acxr);
    }

    /// <summary>
    /// Reads 56 values through isd into the fields acxs through aczv. ReadRecord calls this only
    /// when acok is at least 257.
    /// </summary>
    private void ReadPairs2002(BinaryReader reader)
    {
        acxs = BinaryHelper.isd(reader);
        acxt = BinaryHelper.isd(reader);
        acxu = BinaryHelper.isd(reader);
        acxv = BinaryHelper.isd(reader);
        acxw = BinaryHelper.isd(reader);
        acxx = BinaryHelper.isd(reader);
        acxy = BinaryHelper.isd(reader);
        acxz = BinaryHelper.isd(reader);
        acya = BinaryHelper.isd(reader);
        acyb = BinaryHelper.isd(reader);
        acyc = BinaryHelper.isd(reader);
        acyd = BinaryHelper.isd(reader);
        acye = BinaryHelper.isd(reader);
        acyf = BinaryHelper.isd(reader);
        acyg = BinaryHelper.isd(reader);
        acyh = BinaryHelper.isd(reader);
        acyi = BinaryHelper.isd(reader);
        acyj = BinaryHelper.isd(reader);
        acyk = BinaryHelper.isd(reader);
        acyl = BinaryHelper.isd(reader);
        acym = BinaryHelper.isd(reader);
        acyn = BinaryHelper.isd(reader);
        acyo = BinaryHelper.isd(reader);
        acyp = BinaryHelper.isd(reader);
        acyq = BinaryHelper.isd(reader);
        acyr = BinaryHelper.isd(reader);
        acys = BinaryHelper.isd(reader);
        acyt = BinaryHelper.isd(reader);
        acyu = BinaryHelper.isd(reader);
        acyv = BinaryHelper.isd(reader);
        acyw = BinaryHelper.isd(reader);
        acyx = BinaryHelper.isd(reader);
        acyy = BinaryHelper.isd(reader);
        acyz = BinaryHelper.isd(reader);
        acza = BinaryHelper.isd(reader);
        aczb = BinaryHelper.isd(reader);
        aczc = BinaryHelper.isd(reader);
        aczd = BinaryHelper.isd(reader);
        acze = BinaryHelper.isd(reader);
        aczf = BinaryHelper.isd(reader);
        aczg = BinaryHelper.isd(reader);
        aczh = BinaryHelper.isd(reader);
        aczi = BinaryHelper.isd(reader);
        aczj = BinaryHelper.isd(reader);
        aczk = BinaryHelper.isd(reader);
        aczl = BinaryHelper.isd(reader);
        aczm = BinaryHelper.isd(reader);
        aczn = BinaryHelper.isd(reader);
        aczo = BinaryHelper.isd(reader);
        aczp = BinaryHelper.isd(reader);
        aczq = BinaryHelper.isd(reader);
        aczr = BinaryHelper.isd(reader);
        aczs = BinaryHelper.isd(reader);
        aczt = BinaryHelper.isd(reader);
        aczu = BinaryHelper.isd(reader);
        aczv = BinaryHelper.isd(reader);
    }

    /// <summary>
    /// Mirrors ReadPairs2002 in the same order, under the same acok &gt;= 257 test in WriteRecord.
    /// </summary>
    private void WritePairs2002(BinaryWriter writer)
    {
        BinaryHelper.isc(writer, acxs);
        BinaryHelper.isc(writer, acxt);
        BinaryHelper.isc(writer, acxu);
        BinaryHelper.isc(writer, acxv);
        BinaryHelper.isc(writer, acxw);
        BinaryHelper.isc(writer, acxx);
        BinaryHelper.isc(writer, acxy);
        BinaryHelper.isc(writer, acxz);
        BinaryHelper.isc(writer, acya);
        BinaryHelper.isc(writer, acyb);
        BinaryHelper.isc(writer, acyc);
        BinaryHelper.isc(writer, acyd);
        BinaryHelper.isc(writer, acye);
        BinaryHelper.isc(writer, acyf);
        BinaryHelper.isc(writer, acyg);
        BinaryHelper.isc(writer, acyh);
        BinaryHelper.isc(writer, acyi);
        BinaryHelper.isc(writer, acyj);
        BinaryHelper.isc(writer, acyk);
        BinaryHelper.isc(writer, acyl);
        BinaryHelper.isc(writer, acym);
        BinaryHelper.isc(writer, acyn);
        BinaryHelper.isc(writer, acyo);
        BinaryHelper.isc(writer, acyp);
        BinaryHelper.isc(writer, acyq);
        BinaryHelper.isc(writer, acyr);
        BinaryHelper.isc(writer, acys);
        BinaryHelper.isc(writer, acyt);
        BinaryHelper.isc(writer, acyu);
        BinaryHelper.isc(writer, acyv);
        BinaryHelper.isc(writer, acyw);
        BinaryHelper.isc(writer, acyx);
        BinaryHelper.isc(writer, acyy);
        BinaryHelper.isc(writer, acyz);
        BinaryHelper.isc(writer, acza);
        BinaryHelper.isc(writer, aczb);
        BinaryHelper.isc(writer, aczc);
        BinaryHelper.isc(writer, aczd);
        BinaryHelper.isc(writer, acze);
        BinaryHelper.isc(writer, aczf);
        BinaryHelper.isc(writer, aczg);
        BinaryHelper.isc(writer, aczh);
        BinaryHelper.isc(writer, aczi);
        BinaryHelper.isc(writer, aczj);
        BinaryHelper.isc(writer, aczk);
        BinaryHelper.isc(writer, aczl);
        BinaryHelper.isc(writer, aczm);
        BinaryHelper.isc(writer, aczn);
        BinaryHelper.isc(writer, aczo);
        BinaryHelper.isc(writer, aczp);
        BinaryHelper.isc(writer, aczq);
        BinaryHelper.isc(writer, aczr);
        BinaryHelper.isc(writer, aczs);
        BinaryHelper.isc(writer, aczt);
        BinaryHelper.isc(writer, aczu);
        BinaryHelper.isc(writer, aczv);
    }

    /// <summary>
    /// Reads 56 values through isd into the fields aczw through adbz. ReadRecord calls this only
    /// when acok is at least 268.
    /// </summary>
    private void ReadPairs2003(BinaryReader reader)
    {
        aczw = BinaryHelper.isd(reader);
        aczx = BinaryHelper.isd(reader);
        aczy = BinaryHelper.isd(reader);
        aczz = BinaryHelper.isd(reader);
        adaa = BinaryHelper.isd(reader);
        adab = BinaryHelper.isd(reader);
        adac = BinaryHelper.isd(reader);
        adad = BinaryHelper.isd(reader);
        adae = BinaryHelper.isd(reader);
        adaf = BinaryHelper.isd(reader);
        adag = BinaryHelper.isd(reader);
        adah = BinaryHelper.isd(reader);
        adai = BinaryHelper.isd(reader);
        adaj = BinaryHelper.isd(reader);
        adak = BinaryHelper.isd(reader);
        adal = BinaryHelper.isd(reader);
        adam = BinaryHelper.isd(reader);
        adan = BinaryHelper.isd(reader);
        adao = BinaryHelper.isd(reader);
        adap = BinaryHelper.isd(reader);
        adaq = BinaryHelper.isd(reader);
        adar = BinaryHelper.isd(reader);
        adas = BinaryHelper.isd(reader);
        adat = BinaryHelper.isd(reader);
        adau = BinaryHelper.isd(reader);
        adav = BinaryHelper.isd(reader);
        adaw = BinaryHelper.isd(reader);
        adax = BinaryHelper.isd(reader);
        aday = BinaryHelper.isd(reader);
        adaz = BinaryHelper.isd(reader);
        adba = BinaryHelper.isd(reader);
        adbb = BinaryHelper.isd(reader);
        adbc = BinaryHelper.isd(reader);
        adbd = BinaryHelper.isd(reader);
        adbe = BinaryHelper.isd(reader);
        adbf = BinaryHelper.isd(reader);
        adbg = BinaryHelper.isd(reader);
        adbh = BinaryHelper.isd(reader);
        adbi = BinaryHelper.isd(reader);
        adbj = BinaryHelper.isd(reader);
        adbk = BinaryHelper.isd(reader);
        adbl = BinaryHelper.isd(reader);
        adbm = BinaryHelper.isd(reader);
        adbn = BinaryHelper.isd(reader);
        adbo = BinaryHelper.isd(reader);
        adbp = BinaryHelper.isd(reader);
        adbq = BinaryHelper.isd(reader);
        adbr = BinaryHelper.isd(reader);
        adbs = BinaryHelper.isd(reader);
        adbt = BinaryHelper.isd(reader);
        adbu = BinaryHelper.isd(reader);
        adbv = BinaryHelper.isd(reader);
        adbw = BinaryHelper.isd(reader);
        adbx = BinaryHelper.isd(reader);
        adby = BinaryHelper.isd(reader);
        adbz = BinaryHelper.isd(reader);
    }

    /// <summary>
    /// Mirrors ReadPairs2003 in the same order, under the same acok &gt;= 268 test in WriteRecord.
    /// </summary>
    private void WritePairs2003(BinaryWriter writer)
    {
        BinaryHelper.isc(writer, aczw);
        BinaryHelper.isc(writer, aczx);
        BinaryHelper.isc(writer, aczy);
        BinaryHelper.isc(writer, aczz);
        BinaryHelper.isc(writer, adaa);
        BinaryHelper.isc(writer, adab);
        BinaryHelper.isc(writer, adac);
        BinaryHelper.isc(writer, adad);
        BinaryHelper.isc(writer, adae);
        BinaryHelper.isc(writer, adaf);
        BinaryHelper.isc(writer, adag);
        BinaryHelper.isc(writer, adah);
        BinaryHelper.isc(writer, adai);
        BinaryHelper.isc(writer, adaj);
        BinaryHelper.isc(writer, adak);
        BinaryHelper.isc(writer, adal);
        BinaryHelper.isc(writer, adam);
        BinaryHelper.isc(writer, adan);
        BinaryHelper.isc(writer, adao);
        BinaryHelper.isc(writer, adap);
        BinaryHelper.isc(writer, adaq);
        BinaryHelper.isc(writer, adar);
        BinaryHelper.isc(writer, adas);
        BinaryHelper.isc(writer, adat);
        BinaryHelper.isc(writer, adau);
        BinaryHelper.isc(writer, adav);
        BinaryHelper.isc(writer, adaw);
        BinaryHelper.isc(writer, adax);
        BinaryHelper.isc(writer, aday);
        BinaryHelper.isc(writer, adaz);
        BinaryHelper.isc(writer, adba);
        BinaryHelper.isc(writer, adbb);
        BinaryHelper.isc(writer, adbc);
        BinaryHelper.isc(writer, adbd);
        BinaryHelper.isc(writer, adbe);
        BinaryHelper.isc(writer, adbf);
        BinaryHelper.isc(writer, adbg);
        BinaryHelper.isc(writer, adbh);
        BinaryHelper.isc(writer, adbi);
        BinaryHelper.isc(writer, adbj);
        BinaryHelper.isc(writer, adbk);
        BinaryHelper.isc(writer, adbl);
        BinaryHelper.isc(writer, adbm);
        BinaryHelper.isc(writer, adbn);
        BinaryHelper.isc(writer, adbo);
        BinaryHelper.isc(writer, adbp);
        BinaryHelper.isc(writer, adbq);
        BinaryHelper.isc(writer, adbr);
        BinaryHelper.isc(writer, adbs);
        BinaryHelper.isc(writer, adbt);
        BinaryHelper.isc(writer, adbu);
        BinaryHelper.isc(writer, adbv);
        BinaryHelper.isc(writer, adbw);
        BinaryHelper.isc(writer, adbx);
        BinaryHelper.isc(writer, adby);
        BinaryHelper.isc(writer, adbz);
    }

    /// <summary>
    /// Unlike the other conditional groups, this one is held as a single 152-byte raw array and is
    /// read only when acok is at least 274. Its bytes are not split into fields, so they are
    /// written back exactly as read.
    /// </summary>
    private void ReadPairs2007(BinaryReader reader)
    {
        adca = reader.ReadBytes(152);
    }

    private void WritePairs2007(BinaryWriter writer)
    {
        // Writes adca whole. If ReadBytes returned fewer than 152 bytes because the stream ended,
        // only that many bytes are written.
        writer.Write(adca);
    }

    /// <summary>
    /// Overrides the RecordBase hook to lay out the whole record. The order is: base block, acou,
    /// short group, acox, long group, acpj, the 186-value group, then up to four optional groups.
    /// ReadBase comes first because the optional groups depend on acok.
    /// </summary>
    protected override void ReadRecord(BinaryReader reader)
    {
        ReadBase(reader);
        // acou, acox and acpj are read directly here rather than inside a helper, so WriteRecord
        // has to write each of them at the same point between the groups.
        acou = BinaryHelper.ise(reader);
        ReadShortValues(reader);
        acox = BinaryHelper.ise(reader);
        ReadLongValues(reader);
        acpj = BinaryHelper.ise(reader);
        ReadPairs97(reader);
        // The four tests are independent, and the thresholds rise (217, 257, 268, 274), so the
        // groups build up in order. Example: acok = 260 reads the 217 and 257 groups but not the
        // 268 or 274 ones; acok = 216 reads none; acok = 274 or more reads all four.
        if (acok >= 217)
        {
            ReadPairs2000(reader);
        }
        if (acok >= 257)
        {
            ReadPairs2002(reader);
        }
        if (acok >= 268)
        {
            ReadPairs2003(reader);
        }
        // Past this test nothing more is read. Any bytes left in the stream after the last enabled
        // group are left for the caller.
        if (acok >= 274)
        {
            ReadPairs2007(reader);
        }
    }

    /// <summary>
    /// Writes the record in ReadRecord's order, using the current value of acok rather than the one
    /// originally read. Raising acok before writing adds groups whose fields may never have been
    /// filled. Lowering it drops groups. In both cases a reader that uses the new acok sees a
    /// consistent layout.
    /// </summary>
    protected override void WriteRecord(BinaryWriter writer)
    {
        WriteBase(writer);
        BinaryHelper.isc(writer, acou);
        WriteShortValues(writer);
        BinaryHelper.isc(writer, acox);
        WriteLongValues(writer);
        BinaryHelper.isc(writer, acpj);
        WritePairs97(writer);
        // These thresholds must stay identical to the ones in ReadRecord, or a record written here
        // cannot be read back in step.
        if (acok >= 217)
        {
            WritePairs2000(writer);
        }
        if (acok >= 257)
        {
            WritePairs2002(writer);
        }
        if (acok >= 268)
        {
            WritePairs2003(writer);
        }
        if (acok >= 274)
        {
            // The 152-byte array is written last, so it is also the last thing ReadRecord reads
            // when acok is 274 or more.
            WritePairs2007(writer);
        }
    }

    /// <summary>
    /// Adds delta to each of 44 fields from the 186-value group when, and only when, the field's
    /// value is strictly greater than position. Fields in the other groups, and the other 142
    /// fields of this group, are never changed here. A negative delta moves the affected values
    /// down by the same amount. Each line depends only on its own field, so the order of the lines
    /// does not change the result.
    /// </summary>
    public void Advance(long position, long delta)
    {
        // Example with position = 1000 and delta = 16: a field holding 1200 becomes 1216, while a
        // field holding 1000 or 800 keeps its value because the test is strict.
        if (acqk > position) acqk += delta;
        if (actg > position) actg += delta;
        if (acqw > position) acqw += delta;
        if (actc > position) actc += delta;
        if (acqu > position) acqu += delta;
        if (acqs > position) acqs += delta;
        if (acty > position) acty += delta;
        if (acqy > position) acqy += delta;
        if (acqq > position) acqq += delta;
        if (actu > position) actu += delta;
        if (acvy > position) acvy += delta;
        if (acsq > position) acsq += delta;
        if (acss > position) acss += delta;
        if (acrc > position) acrc += delta;
        if (acre > position) acre += delta;
        if (actq > position) actq += delta;
        if (acso > position) acso += delta;
        if (acsm > position) acsm += delta;
        if (acsg > position) acsg += delta;
        if (acra > position) acra += delta;
        if (acus > position) acus += delta;
        if (acue > position) acue += delta;
        if (acto > position) acto += delta;
        if (acvc > position) acvc += delta;
        if (acvw > position) acvw += delta;
        if (actm > position) actm += delta;
        if (actk > position) actk += delta;
        if (acuy > position) acuy += delta;
        if (acwk > position) acwk += delta;
        if (acrg > position) acrg += delta;
        if (acuu > position) acuu += delta;
        if (acua > position) acua += delta;
        if (acrm > position) acrm += delta;
        if (acrq > position) acrq += delta;
        if (acro > position) acro += delta;
        if (acrk > position) acrk += delta;
        if (acrs > position) acrs += delta;
        if (acry > position) acry += delta;
        if (acsu > position) acsu += delta;
        if (acti > position) acti += delta;
        if (acqo > position) acqo += delta;
        if (acru > position) acru += delta;
        if (acrw > position) acrw += delta;
        if (acri > position) acri += delta;
    }

    /// <summary>
    /// Contains no logic; the fields get their values from ReadRecord or by assignment.
    /// </summary>
    public SerializedRecord()
    {
    }
}
