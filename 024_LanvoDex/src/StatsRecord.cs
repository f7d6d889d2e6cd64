/// <summary>
/// Reads and writes one binary record whose layout is a fixed run of fields, and lets callers test
/// or change one flag bit and shift a set of stored values. Deserialize and Serialize walk the same
/// sequence: the leading group from ReadBase/WriteBase, single values placed between the word, long
/// and 186-value blocks, then up to four trailing blocks chosen by acnf, which ReadBase fills in.
/// Each Read method has a Write twin that must stay in step with it field by field, or a record
/// written here will not read back. IsFlagged works on acnj, and AdvanceCounter rewrites 44 of the
/// values held by the ReadBlock97 block.
/// </summary>
internal class StatsRecord : RecordBase {

  /// <summary>
  /// Boolean view over bit 0x200 of acnj, with no field of its own, so it changes whenever acnj is
  /// read in or assigned.
  /// </summary>
  public bool IsFlagged {
    get {
      // Masking before comparing keeps the other bits out of the result: acnj = 0x0301 masks to
      // 0x0200, so true, and acnj = 0x0101 masks to 0, so false.
      return (acnj & 0x200) == 0x200;
    }
    // Setting false ANDs with 0xFDFF, which drops 0x200, so 0x0301 becomes 0x0101; setting true
    // ORs the bit in, so 0x0101 becomes 0x0301.
    set {
      if (value) {
        // Setting a value the bit already has leaves acnj unchanged, so repeated sets are
        // harmless.
        acnj |= 0x200;
      } else acnj &= 0xFDFF;
    }
  }

  /// <summary>
  /// Reads the leading group. It must run first in Deserialize because acnf, set here, decides
  /// which trailing blocks follow. The mix of helper reads, one Int32, two single bytes and a
  /// 12-byte run fixes the layout, and WriteBase has to mirror it exactly.
  /// </summary>
  private void ReadBase(System.IO.BinaryReader reader) {
    // Values read through iqj here are written back through iqh in WriteBase, slot for slot.
    acne = BinaryHelper.iqj(reader);
    // acnf is the value both Deserialize and Serialize compare with 217, 257, 268 and 274 to
    // decide which trailing blocks exist.
    acnf = BinaryHelper.iqj(reader);
    acng = BinaryHelper.iqj(reader);
    acnh = BinaryHelper.iqj(reader);
    acni = BinaryHelper.iqj(reader);
    // acnj carries the bit exposed by IsFlagged.
    acnj = BinaryHelper.iqj(reader);
    acnk = BinaryHelper.iqj(reader);
    // The raw reads use BinaryReader directly, which reads little-endian, while the helper reads
    // use whatever encoding BinaryHelper applies.
    acnl = reader.ReadInt32();
    // acnm and acnn take one byte each, matched by writer.Write(byte) in WriteBase.
    acnm = reader.ReadByte();
    acnn = reader.ReadByte();
    // Twelve bytes kept opaque and written back as they are.
    acno = reader.ReadBytes(12);
  }

  /// <summary>
  /// Mirror of ReadBase; every field goes out in the order it was read, so changing one method
  /// means changing the other.
  /// </summary>
  private void WriteBase(System.IO.BinaryWriter writer) {
    BinaryHelper.iqh(writer, acne);
    BinaryHelper.iqh(writer, acnf);
    BinaryHelper.iqh(writer, acng);
    BinaryHelper.iqh(writer, acnh);
    BinaryHelper.iqh(writer, acni);
    BinaryHelper.iqh(writer, acnj);
    BinaryHelper.iqh(writer, acnk);
    // writer.Write on these fields picks the overload from the field's type, so acnl stays four
    // bytes and acnm and acnn one each.
    writer.Write(acnl);
    writer.Write(acnm);
    writer.Write(acnn);
    // The array is written at whatever length it holds, so the layout stays at 12 bytes only while
    // acno keeps that length; an array of any other size shifts every later field.
    writer.Write(acno);
  }

  /// <summary>
  /// A 26-byte opaque run followed by one helper value; Deserialize calls it right after reading
  /// acnp.
  /// </summary>
  private void ReadWordBlock(System.IO.BinaryReader reader) {
    acnq = reader.ReadBytes(26);
    // acnr is read with iqj and written with iqh, as in the leading group.
    acnr = BinaryHelper.iqj(reader);
  }

  /// <summary>
  /// Mirror of ReadWordBlock; acnq must still be 26 bytes for the fields after it to line up.
  /// </summary>
  private void WriteWordBlock(System.IO.BinaryWriter writer) {
    writer.Write(acnq);
    BinaryHelper.iqh(writer, acnr);
  }

  /// <summary>
  /// Reads one helper value, eight raw bytes, eight Int32 values and a 44-byte tail, in that order.
  /// </summary>
  private void ReadLongBlock(System.IO.BinaryReader reader) {
    acnt = BinaryHelper.iqi(reader);
    acnu = reader.ReadBytes(8);
    // These eight Int32 values bypass BinaryHelper on both read and write, so each round-trips as
    // four bytes.
    acnv = reader.ReadInt32();
    acnw = reader.ReadInt32();
    acnx = reader.ReadInt32();
    acny = reader.ReadInt32();
    acnz = reader.ReadInt32();
    acoa = reader.ReadInt32();
    acob = reader.ReadInt32();
    acoc = reader.ReadInt32();
    // The 44-byte tail is kept opaque and not interpreted here.
    acod = reader.ReadBytes(44);
  }

  /// <summary>
  /// Mirror of ReadLongBlock; acnu and acod must keep 8 and 44 bytes.
  /// </summary>
  private void WriteLongBlock(System.IO.BinaryWriter writer) {
    // acnt was read with iqi but goes out through iqh, the same pairing every value in the large
    // blocks uses.
    BinaryHelper.iqh(writer, acnt);
    writer.Write(acnu);
    writer.Write(acnv);
    writer.Write(acnw);
    writer.Write(acnx);
    writer.Write(acny);
    writer.Write(acnz);
    writer.Write(acoa);
    writer.Write(acob);
    writer.Write(acoc);
    writer.Write(acod);
  }

  /// <summary>
  /// Reads 186 helper values in one fixed order. Deserialize calls it for every record without
  /// checking acnf, so this block is always present.
  /// </summary>
  private void ReadBlock97(System.IO.BinaryReader reader) {
    // The fields run from acof to acvi in name order matching their position in the stream.
    // Forty-four of them are also shifted by AdvanceCounter.
    acof = BinaryHelper.iqi(reader);
    acog = BinaryHelper.iqi(reader);
    acoh = BinaryHelper.iqi(reader);
    acoi = BinaryHelper.iqi(reader);
    acoj = BinaryHelper.iqi(reader);
    acok = BinaryHelper.iqi(reader);
    acol = BinaryHelper.iqi(reader);
    acom = BinaryHelper.iqi(reader);
    acon = BinaryHelper.iqi(reader);
    acoo = BinaryHelper.iqi(reader);
    acop = BinaryHelper.iqi(reader);
    acoq = BinaryHelper.iqi(reader);
    acor = BinaryHelper.iqi(reader);
    acos = BinaryHelper.iqi(reader);
    acot = BinaryHelper.iqi(reader);
    acou = BinaryHelper.iqi(reader);
    acov = BinaryHelper.iqi(reader);
    acow = BinaryHelper.iqi(reader);
    acox = BinaryHelper.iqi(reader);
    acoy = BinaryHelper.iqi(reader);
    acoz = BinaryHelper.iqi(reader);
    acpa = BinaryHelper.iqi(reader);
    acpb = BinaryHelper.iqi(reader);
    acpc = BinaryHelper.iqi(reader);
    acpd = BinaryHelper.iqi(reader);
    acpe = BinaryHelper.iqi(reader);
    acpf = BinaryHelper.iqi(reader);
    acpg = BinaryHelper.iqi(reader);
    acph = BinaryHelper.iqi(reader);
    acpi = BinaryHelper.iqi(reader);
    acpj = BinaryHelper.iqi(reader);
    acpk = BinaryHelper.iqi(reader);
    acpl = BinaryHelper.iqi(reader);
    acpm = BinaryHelper.iqi(reader);
    acpn = BinaryHelper.iqi(reader);
    acpo = BinaryHelper.iqi(reader);
    acpp = BinaryHelper.iqi(reader);
    acpq = BinaryHelper.iqi(reader);
    acpr = BinaryHelper.iqi(reader);
    acps = BinaryHelper.iqi(reader);
    acpt = BinaryHelper.iqi(reader);
    acpu = BinaryHelper.iqi(reader);
    acpv = BinaryHelper.iqi(reader);
    acpw = BinaryHelper.iqi(reader);
    acpx = BinaryHelper.iqi(reader);
    acpy = BinaryHelper.iqi(reader);
    acpz = BinaryHelper.iqi(reader);
    acqa = BinaryHelper.iqi(reader);
    acqb = BinaryHelper.iqi(reader);
    acqc = BinaryHelper.iqi(reader);
    acqd = BinaryHelper.iqi(reader);
    acqe = BinaryHelper.iqi(reader);
    acqf = BinaryHelper.iqi(reader);
    acqg = BinaryHelper.iqi(reader);
    acqh = BinaryHelper.iqi(reader);
    acqi = BinaryHelper.iqi(reader);
    acqj = BinaryHelper.iqi(reader);
    acqk = BinaryHelper.iqi(reader);
    acql = BinaryHelper.iqi(reader);
    acqm = BinaryHelper.iqi(reader);
    acqn = BinaryHelper.iqi(reader);
    acqo = BinaryHelper.iqi(reader);
    acqp = BinaryHelper.iqi(reader);
    acqq = BinaryHelper.iqi(reader);
    acqr = BinaryHelper.iqi(reader);
    acqs = BinaryHelper.iqi(reader);
    acqt = BinaryHelper.iqi(reader);
    acqu = BinaryHelper.iqi(reader);
    acqv = BinaryHelper.iqi(reader);
    acqw = BinaryHelper.iqi(reader);
    acqx = BinaryHelper.iqi(reader);
    acqy = BinaryHelper.iqi(reader);
    acqz = BinaryHelper.iqi(reader);
    acra = BinaryHelper.iqi(reader);
    acrb = BinaryHelper.iqi(reader);
    acrc = BinaryHelper.iqi(reader);
    acrd = BinaryHelper.iqi(reader);
    acre = BinaryHelper.iqi(reader);
    acrf = BinaryHelper.iqi(reader);
    acrg = BinaryHelper.iqi(reader);
    acrh = BinaryHelper.iqi(reader);
    acri = BinaryHelper.iqi(reader);
    acrj = BinaryHelper.iqi(reader);
    acrk = BinaryHelper.iqi(reader);
    acrl = BinaryHelper.iqi(reader);
    acrm = BinaryHelper.iqi(reader);
    acrn = BinaryHelper.iqi(reader);
    acro = BinaryHelper.iqi(reader);
    acrp = BinaryHelper.iqi(reader);
    acrq = BinaryHelper.iqi(reader);
    acrr = BinaryHelper.iqi(reader);
    acrs = BinaryHelper.iqi(reader);
    acrt = BinaryHelper.iqi(reader);
    acru = BinaryHelper.iqi(reader);
    acrv = BinaryHelper.iqi(reader);
    acrw = BinaryHelper.iqi(reader);
    acrx = BinaryHelper.iqi(reader);
    acry = BinaryHelper.iqi(reader);
    acrz = BinaryHelper.iqi(reader);
    acsa = BinaryHelper.iqi(reader);
    acsb = BinaryHelper.iqi(reader);
    acsc = BinaryHelper.iqi(reader);
    acsd = BinaryHelper.iqi(reader);
    acse = BinaryHelper.iqi(reader);
    acsf = BinaryHelper.iqi(reader);
    acsg = BinaryHelper.iqi(reader);
    acsh = BinaryHelper.iqi(reader);
    acsi = BinaryHelper.iqi(reader);
    acsj = BinaryHelper.iqi(reader);
    acsk = BinaryHelper.iqi(reader);
    acsl = BinaryHelper.iqi(reader);
    acsm = BinaryHelper.iqi(reader);
    acsn = BinaryHelper.iqi(reader);
    acso = BinaryHelper.iqi(reader);
    acsp = BinaryHelper.iqi(reader);
    acsq = BinaryHelper.iqi(reader);
    acsr = BinaryHelper.iqi(reader);
    acss = BinaryHelper.iqi(reader);
    acst = BinaryHelper.iqi(reader);
    acsu = BinaryHelper.iqi(reader);
    acsv = BinaryHelper.iqi(reader);
    acsw = BinaryHelper.iqi(reader);
    acsx = BinaryHelper.iqi(reader);
    acsy = BinaryHelper.iqi(reader);
    acsz = BinaryHelper.iqi(reader);
    acta = BinaryHelper.iqi(reader);
    actb = BinaryHelper.iqi(reader);
    actc = BinaryHelper.iqi(reader);
    actd = BinaryHelper.iqi(reader);
    acte = BinaryHelper.iqi(reader);
    actf = BinaryHelper.iqi(reader);
    actg = BinaryHelper.iqi(reader);
    acth = BinaryHelper.iqi(reader);
    acti = BinaryHelper.iqi(reader);
    actj = BinaryHelper.iqi(reader);
    actk = BinaryHelper.iqi(reader);
    actl = BinaryHelper.iqi(reader);
    actm = BinaryHelper.iqi(reader);
    actn = BinaryHelper.iqi(reader);
    acto = BinaryHelper.iqi(reader);
    actp = BinaryHelper.iqi(reader);
    actq = BinaryHelper.iqi(reader);
    actr = BinaryHelper.iqi(reader);
    acts = BinaryHelper.iqi(reader);
    actt = BinaryHelper.iqi(reader);
    actu = BinaryHelper.iqi(reader);
    actv = BinaryHelper.iqi(reader);
    actw = BinaryHelper.iqi(reader);
    actx = BinaryHelper.iqi(reader);
    acty = BinaryHelper.iqi(reader);
    actz = BinaryHelper.iqi(reader);
    acua = BinaryHelper.iqi(reader);
    acub = BinaryHelper.iqi(reader);
    acuc = BinaryHelper.iqi(reader);
    acud = BinaryHelper.iqi(reader);
    acue = BinaryHelper.iqi(reader);
    acuf = BinaryHelper.iqi(reader);
    acug = BinaryHelper.iqi(reader);
    acuh = BinaryHelper.iqi(reader);
    acui = BinaryHelper.iqi(reader);
    acuj = BinaryHelper.iqi(reader);
    acuk = BinaryHelper.iqi(reader);
    acul = BinaryHelper.iqi(reader);
    acum = BinaryHelper.iqi(reader);
    acun = BinaryHelper.iqi(reader);
    acuo = BinaryHelper.iqi(reader);
    acup = BinaryHelper.iqi(reader);
    acuq = BinaryHelper.iqi(reader);
    acur = BinaryHelper.iqi(reader);
    acus = BinaryHelper.iqi(reader);
    acut = BinaryHelper.iqi(reader);
    acuu = BinaryHelper.iqi(reader);
    acuv = BinaryHelper.iqi(reader);
    acuw = BinaryHelper.iqi(reader);
    acux = BinaryHelper.iqi(reader);
    acuy = BinaryHelper.iqi(reader);
    acuz = BinaryHelper.iqi(reader);
    acva = BinaryHelper.iqi(reader);
    acvb = BinaryHelper.iqi(reader);
    acvc = BinaryHelper.iqi(reader);
    acvd = BinaryHelper.iqi(reader);
    acve = BinaryHelper.iqi(reader);
    acvf = BinaryHelper.iqi(reader);
    acvg = BinaryHelper.iqi(reader);
    acvh = BinaryHelper.iqi(reader);
    acvi = BinaryHelper.iqi(reader);
  }

  /// <summary>
  /// Must list the same 186 fields in the same order as ReadBlock97; adding, dropping or swapping
  /// one entry in only one of the two shifts every later value on the next read.
  /// </summary>
  private void WriteBlock97(System.IO.BinaryWriter writer) {
    BinaryHelper.iqh(writer, acof);
    BinaryHelper.iqh(writer, acog);
    BinaryHelper.iqh(writer, acoh);
    BinaryHelper.iqh(writer, acoi);
    BinaryHelper.iqh(writer, acoj);
    BinaryHelper.iqh(writer, acok);
    BinaryHelper.iqh(writer, acol);
    BinaryHelper.iqh(writer, acom);
    BinaryHelper.iqh(writer, acon);
    BinaryHelper.iqh(writer, acoo);
    BinaryHelper.iqh(writer, acop);
    BinaryHelper.iqh(writer, acoq);
    BinaryHelper.iqh(writer, acor);
    BinaryHelper.iqh(writer, acos);
    BinaryHelper.iqh(writer, acot);
    BinaryHelper.iqh(writer, acou);
    BinaryHelper.iqh(writer, acov);
    BinaryHelper.iqh(writer, acow);
    BinaryHelper.iqh(writer, acox);
    BinaryHelper.iqh(writer, acoy);
    BinaryHelper.iqh(writer, acoz);
    BinaryHelper.iqh(writer, acpa);
    BinaryHelper.iqh(writer, acpb);
    BinaryHelper.iqh(writer, acpc);
    BinaryHelper.iqh(writer, acpd);
    BinaryHelper.iqh(writer, acpe);
    BinaryHelper.iqh(writer, acpf);
    BinaryHelper.iqh(writer, acpg);
    BinaryHelper.iqh(writer, acph);
    BinaryHelper.iqh(writer, acpi);
    BinaryHelper.iqh(writer, acpj);
    BinaryHelper.iqh(writer, acpk);
    BinaryHelper.iqh(writer, acpl);
    BinaryHelper.iqh(writer, acpm);
    BinaryHelper.iqh(writer, acpn);
    BinaryHelper.iqh(writer, acpo);
    BinaryHelper.iqh(writer, acpp);
    BinaryHelper.iqh(writer, acpq);
    BinaryHelper.iqh(writer, acpr);
    BinaryHelper.iqh(writer, acps);
    BinaryHelper.iqh(writer, acpt);
    BinaryHelper.iqh(writer, acpu);
    BinaryHelper.iqh(writer, acpv);
    BinaryHelper.iqh(writer, acpw);
    BinaryHelper.iqh(writer, acpx);
    BinaryHelper.iqh(writer, acpy);
    BinaryHelper.iqh(writer, acpz);
    BinaryHelper.iqh(writer, acqa);
    BinaryHelper.iqh(writer, acqb);
    BinaryHelper.iqh(writer, acqc);
    BinaryHelper.iqh(writer, acqd);
    BinaryHelper.iqh(writer, acqe);
    BinaryHelper.iqh(writer, acqf);
    BinaryHelper.iqh(writer, acqg);
    BinaryHelper.iqh(writer, acqh);
    BinaryHelper.iqh(writer, acqi);
    BinaryHelper.iqh(writer, acqj);
    BinaryHelper.iqh(writer, acqk);
    BinaryHelper.iqh(writer, acql);
    BinaryHelper.iqh(writer, acqm);
    BinaryHelper.iqh(writer, acqn);
    BinaryHelper.iqh(writer, acqo);
    BinaryHelper.iqh(writer, acqp);
    BinaryHelper.iqh(writer, acqq);
    BinaryHelper.iqh(writer, acqr);
    BinaryHelper.iqh(writer, acqs);
    BinaryHelper.iqh(writer, acqt);
    BinaryHelper.iqh(writer, acqu);
    BinaryHelper.iqh(writer, acqv);
    BinaryHelper.iqh(writer, acqw);
    BinaryHelper.iqh(writer, acqx);
    BinaryHelper.iqh(writer, acqy);
    BinaryHelper.iqh(writer, acqz);
    BinaryHelper.iqh(writer, acra);
    BinaryHelper.iqh(writer, acrb);
    BinaryHelper.iqh(writer, acrc);
    BinaryHelper.iqh(writer, acrd);
    BinaryHelper.iqh(writer, acre);
    BinaryHelper.iqh(writer, acrf);
    BinaryHelper.iqh(writer, acrg);
    BinaryHelper.iqh(writer, acrh);
    BinaryHelper.iqh(writer, acri);
    BinaryHelper.iqh(writer, acrj);
    BinaryHelper.iqh(writer, acrk);
    BinaryHelper.iqh(writer, acrl);
    BinaryHelper.iqh(writer, acrm);
    BinaryHelper.iqh(writer, acrn);
    BinaryHelper.iqh(writer, acro);
    BinaryHelper.iqh(writer, acrp);
    BinaryHelper.iqh(writer, acrq);
    BinaryHelper.iqh(writer, acrr);
    BinaryHelper.iqh(writer, acrs);
    BinaryHelper.iqh(writer, acrt);
    BinaryHelper.iqh(writer, acru);
    BinaryHelper.iqh(writer, acrv);
    BinaryHelper.iqh(writer, acrw);
    BinaryHelper.iqh(writer, acrx);
    BinaryHelper.iqh(writer, acry);
    BinaryHelper.iqh(writer, acrz);
    BinaryHelper.iqh(writer, acsa);
    BinaryHelper.iqh(writer, acsb);
    BinaryHelper.iqh(writer, acsc);
    BinaryHelper.iqh(writer, acsd);
    BinaryHelper.iqh(writer, acse);
    BinaryHelper.iqh(writer, acsf);
    BinaryHelper.iqh(writer, acsg);
    BinaryHelper.iqh(writer, acsh);
    BinaryHelper.iqh(writer, acsi);
    BinaryHelper.iqh(writer, acsj);
    BinaryHelper.iqh(writer, acsk);
    BinaryHelper.iqh(writer, acsl);
    BinaryHelper.iqh(writer, acsm);
    BinaryHelper.iqh(writer, acsn);
    BinaryHelper.iqh(writer, acso);
    BinaryHelper.iqh(writer, acsp);
    BinaryHelper.iqh(writer, acsq);
    BinaryHelper.iqh(writer, acsr);
    BinaryHelper.iqh(writer, acss);
    BinaryHelper.iqh(writer, acst);
    BinaryHelper.iqh(writer, acsu);
    BinaryHelper.iqh(writer, acsv);
    BinaryHelper.iqh(writer, acsw);
    BinaryHelper.iqh(writer, acsx);
    BinaryHelper.iqh(writer, acsy);
    BinaryHelper.iqh(writer, acsz);
    BinaryHelper.iqh(writer, acta);
    BinaryHelper.iqh(writer, actb);
    BinaryHelper.iqh(writer, actc);
    BinaryHelper.iqh(writer, actd);
    BinaryHelper.iqh(writer, acte);
    BinaryHelper.iqh(writer, actf);
    BinaryHelper.iqh(writer, actg);
    BinaryHelper.iqh(writer, acth);
    BinaryHelper.iqh(writer, acti);
    BinaryHelper.iqh(writer, actj);
    BinaryHelper.iqh(writer, actk);
    BinaryHelper.iqh(writer, actl);
    BinaryHelper.iqh(writer, actm);
    BinaryHelper.iqh(writer, actn);
    BinaryHelper.iqh(writer, acto);
    BinaryHelper.iqh(writer, actp);
    BinaryHelper.iqh(writer, actq);
    BinaryHelper.iqh(writer, actr);
    BinaryHelper.iqh(writer, acts);
    BinaryHelper.iqh(writer, actt);
    BinaryHelper.iqh(writer, actu);
    BinaryHelper.iqh(writer, actv);
    BinaryHelper.iqh(writer, actw);
    BinaryHelper.iqh(writer, actx);
    BinaryHelper.iqh(writer, acty);
    BinaryHelper.iqh(writer, actz);
    BinaryHelper.iqh(writer, acua);
    BinaryHelper.iqh(writer, acub);
    BinaryHelper.iqh(writer, acuc);
    BinaryHelper.iqh(writer, acud);
    BinaryHelper.iqh(writer, acue);
    BinaryHelper.iqh(writer, acuf);
    BinaryHelper.iqh(writer, acug);
    BinaryHelper.iqh(writer, acuh);
    BinaryHelper.iqh(writer, acui);
    BinaryHelper.iqh(writer, acuj);
    BinaryHelper.iqh(writer, acuk);
    BinaryHelper.iqh(writer, acul);
    BinaryHelper.iqh(writer, acum);
    BinaryHelper.iqh(writer, acun);
    BinaryHelper.iqh(writer, acuo);
    BinaryHelper.iqh(writer, acup);
    BinaryHelper.iqh(writer, acuq);
    BinaryHelper.iqh(writer, acur);
    BinaryHelper.iqh(writer, acus);
    BinaryHelper.iqh(writer, acut);
    BinaryHelper.iqh(writer, acuu);
    BinaryHelper.iqh(writer, acuv);
    BinaryHelper.iqh(writer, acuw);
    BinaryHelper.iqh(writer, acux);
    BinaryHelper.iqh(writer, acuy);
    BinaryHelper.iqh(writer, acuz);
    BinaryHelper.iqh(writer, acva);
    BinaryHelper.iqh(writer, acvb);
    BinaryHelper.iqh(writer, acvc);
    BinaryHelper.iqh(writer, acvd);
    BinaryHelper.iqh(writer, acve);
    BinaryHelper.iqh(writer, acvf);
    BinaryHelper.iqh(writer, acvg);
    BinaryHelper.iqh(writer, acvh);
    BinaryHelper.iqh(writer, acvi);
  }

  /// <summary>
  /// Thirty helper values, read only when acnf is at least 217.
  /// </summary>
  private void ReadBlock2000(System.IO.BinaryReader reader) {
    acvj = BinaryHelper.iqi(reader);
    acvk = BinaryHelper.iqi(reader);
    acvl = BinaryHelper.iqi(reader);
    acvm = BinaryHelper.iqi(reader);
    acvn = BinaryHelper.iqi(reader);
    acvo = BinaryHelper.iqi(reader);
    acvp = BinaryHelper.iqi(reader);
    acvq = BinaryHelper.iqi(reader);
    acvr = BinaryHelper.iqi(reader);
    acvs = BinaryHelper.iqi(reader);
    acvt = BinaryHelper.iqi(reader);
    acvu = BinaryHelper.iqi(reader);
    acvv = BinaryHelper.iqi(reader);
    acvw = BinaryHelper.iqi(reader);
    acvx = BinaryHelper.iqi(reader);
    acvy = BinaryHelper.iqi(reader);
    acvz = BinaryHelper.iqi(reader);
    acwa = BinaryHelper.iqi(reader);
    acwb = BinaryHelper.iqi(reader);
    acwc = BinaryHelper.iqi(reader);
    acwd = BinaryHelper.iqi(reader);
    acwe = BinaryHelper.iqi(reader);
    acwf = BinaryHelper.iqi(reader);
    acwg = BinaryHelper.iqi(reader);
    acwh = BinaryHelper.iqi(reader);
    acwi = BinaryHelper.iqi(reader);
    acwj = BinaryHelper.iqi(reader);
    acwk = BinaryHelper.iqi(reader);
    acwl = BinaryHelper.iqi(reader);
    // acwm is the last field before the ReadBlock2002 block, when that block is present.
    acwm = BinaryHelper.iqi(reader);
  }

  /// <summary>
  /// Written under the same acnf &gt;= 217 test in Serialize, so read and write stay balanced as
  /// long as acnf is not changed in between.
  /// </summary>
  private void WriteBlock2000(System.IO.BinaryWriter writer) {
    BinaryHelper.iqh(writer, acvj);
    BinaryHelper.iqh(writer, acvk);
    BinaryHelper.iqh(writer, acvl);
    BinaryHelper.iqh(writer, acvm);
    BinaryHelper.iqh(writer, acvn);
    BinaryHelper.iqh(writer, acvo);
    BinaryHelper.iqh(writer, acvp);
    BinaryHelper.iqh(writer, acvq);
    BinaryHelper.iqh(writer, acvr);
    BinaryHelper.iqh(writer, acvs);
    BinaryHelper.iqh(writer, acvt);
    BinaryHelper.iqh(writer, acvu);
    BinaryHelper.iqh(writer, acvv);
    BinaryHelper.iqh(writer, acvw);
    BinaryHelper.iqh(writer, acvx);
    BinaryHelper.iqh(writer, acvy);
    BinaryHelper.iqh(writer, acvz);
    BinaryHelper.iqh(writer, acwa);
    BinaryHelper.iqh(writer, acwb);
    BinaryHelper.iqh(writer, acwc);
    BinaryHelper.iqh(writer, acwd);
    BinaryHelper.iqh(writer, acwe);
    BinaryHelper.iqh(writer, acwf);
    BinaryHelper.iqh(writer, acwg);
    BinaryHelper.iqh(writer, acwh);
    BinaryHelper.iqh(writer, acwi);
    BinaryHelper.iqh(writer, acwj);
    BinaryHelper.iqh(writer, acwk);
    BinaryHelper.iqh(writer, acwl);
    BinaryHelper.iqh(writer, acwm);
  }

  /// <summary>
  /// Fifty-six helper values, present when acnf is at least 257. Because the thresholds rise, any
  /// record with this block also has the ReadBlock2000 block before it.
  /// </summary>
  private void ReadBlock2002(System.IO.BinaryReader reader) {
    acwn = BinaryHelper.iqi(reader);
    acwo = BinaryHelper.iqi(reader);
    acwp = BinaryHelper.iqi(reader);
    acwq = BinaryHelper.iqi(reader);
    acwr = BinaryHelper.iqi(reader);
    acws = BinaryHelper.iqi(reader);
    acwt = BinaryHelper.iqi(reader);
    acwu = BinaryHelper.iqi(reader);
    acwv = BinaryHelper.iqi(reader);
    acww = BinaryHelper.iqi(reader);
    acwx = BinaryHelper.iqi(reader);
    acwy = BinaryHelper.iqi(reader);
    acwz = BinaryHelper.iqi(reader);
    acxa = BinaryHelper.iqi(reader);
    acxb = BinaryHelper.iqi(reader);
    acxc = BinaryHelper.iqi(reader);
    acxd = BinaryHelper.iqi(reader);
    acxe = BinaryHelper.iqi(reader);
    acxf = BinaryHelper.iqi(reader);
    acxg = BinaryHelper.iqi(reader);
    acxh = BinaryHelper.iqi(reader);
    acxi = BinaryHelper.iqi(reader);
    acxj = BinaryHelper.iqi(reader);
    acxk = BinaryHelper.iqi(reader);
    acxl = BinaryHelper.iqi(reader);
    acxm = BinaryHelper.iqi(reader);
    acxn = BinaryHelper.iqi(reader);
    acxo = BinaryHelper.iqi(reader);
    acxp = BinaryHelper.iqi(reader);
    acxq = BinaryHelper.iqi(reader);
    acxr = BinaryHelper.iqi(reader);
    acxs = BinaryHelper.iqi(reader);
    acxt = BinaryHelper.iqi(reader);
    acxu = BinaryHelper.iqi(reader);
    acxv = BinaryHelper.iqi(reader);
    acxw = BinaryHelper.iqi(reader);
    acxx = BinaryHelper.iqi(reader);
    acxy = BinaryHelper.iqi(reader);
    acxz = BinaryHelper.iqi(reader);
    acya = BinaryHelper.iqi(reader);
    acyb = BinaryHelper.iqi(reader);
    acyc = BinaryHelper.iqi(reader);
    acyd = BinaryHelper.iqi(reader);
    acye = BinaryHelper.iqi(reader);
    acyf = BinaryHelper.iqi(reader);
    acyg = BinaryHelper.iqi(reader);
    acyh = BinaryHelper.iqi(reader);
    acyi = BinaryHelper.iqi(reader);
    acyj = BinaryHelper.iqi(reader);
    acyk = BinaryHelper.iqi(reader);
    acyl = BinaryHelper.iqi(reader);
    acym = BinaryHelper.iqi(reader);
    acyn = BinaryHelper.iqi(reader);
    acyo = BinaryHelper.iqi(reader);
    acyp = BinaryHelper.iqi(reader);
    acyq = BinaryHelper.iqi(reader);
  }

  /// <summary>
  /// Mirror of ReadBlock2002, written when acnf &gt;= 257.
  /// </summary>
  private void WriteBlock2002(System.IO.BinaryWriter writer) {
    BinaryHelper.iqh(writer, acwn);
    BinaryHelper.iqh(writer, acwo);
    BinaryHelper.iqh(writer, acwp);
    BinaryHelper.iqh(writer, acwq);
    BinaryHelper.iqh(writer, acwr);
    BinaryHelper.iqh(writer, acws);
    BinaryHelper.iqh(writer, acwt);
    BinaryHelper.iqh(writer, acwu);
    BinaryHelper.iqh(writer, acwv);
    BinaryHelper.iqh(writer, acww);
    BinaryHelper.iqh(writer, acwx);
    BinaryHelper.iqh(writer, acwy);
    BinaryHelper.iqh(writer, acwz);
    BinaryHelper.iqh(writer, acxa);
    BinaryHelper.iqh(writer, acxb);
    BinaryHelper.iqh(writer, acxc);
    BinaryHelper.iqh(writer, acxd);
    BinaryHelper.iqh(writer, acxe);
    BinaryHelper.iqh(writer, acxf);
    BinaryHelper.iqh(writer, acxg);
    BinaryHelper.iqh(writer, acxh);
    BinaryHelper.iqh(writer, acxi);
    BinaryHelper.iqh(writer, acxj);
    BinaryHelper.iqh(writer, acxk);
    BinaryHelper.iqh(writer, acxl);
    BinaryHelper.iqh(writer, acxm);
    BinaryHelper.iqh(writer, acxn);
    BinaryHelper.iqh(writer, acxo);
    BinaryHelper.iqh(writer, acxp);
    BinaryHelper.iqh(writer, acxq);
    BinaryHelper.iqh(writer, acxr);
    BinaryHelper.iqh(writer, acxs);
    BinaryHelper.iqh(writer, acxt);
    BinaryHelper.iqh(writer, acxu);
    BinaryHelper.iqh(writer, acxv);
    BinaryHelper.iqh(writer, acxw);
    BinaryHelper.iqh(writer, acxx);
    BinaryHelper.iqh(writer, acxy);
    BinaryHelper.iqh(writer, acxz);
    BinaryHelper.iqh(writer, acya);
    BinaryHelper.iqh(writer, acyb);
    BinaryHelper.iqh(writer, acyc);
    BinaryHelper.iqh(writer, acyd);
    BinaryHelper.iqh(writer, acye);
    BinaryHelper.iqh(writer, acyf);
    BinaryHelper.iqh(writer, acyg);
    BinaryHelper.iqh(writer, acyh);
    BinaryHelper.iqh(writer, acyi);
    BinaryHelper.iqh(writer, acyj);
    BinaryHelper.iqh(writer, acyk);
    BinaryHelper.iqh(writer, acyl);
    BinaryHelper.iqh(writer, acym);
    BinaryHelper.iqh(writer, acyn);
    BinaryHelper.iqh(writer, acyo);
    BinaryHelper.iqh(writer, acyp);
    BinaryHelper.iqh(writer, acyq);
  }

  /// <summary>
  /// Another 56 helper values, present when acnf is at least 268.
  /// </summary>
  private void ReadBlock2003(System.IO.BinaryReader reader) {
    acyr = BinaryHelper.iqi(reader);
    acys = BinaryHelper.iqi(reader);
    acyt = BinaryHelper.iqi(reader);
    acyu = BinaryHelper.iqi(reader);
    acyv = BinaryHelper.iqi(reader);
    acyw = BinaryHelper.iqi(reader);
    acyx = BinaryHelper.iqi(reader);
    acyy = BinaryHelper.iqi(reader);
    acyz = BinaryHelper.iqi(reader);
    acza = BinaryHelper.iqi(reader);
    aczb = BinaryHelper.iqi(reader);
    aczc = BinaryHelper.iqi(reader);
    aczd = BinaryHelper.iqi(reader);
    acze = BinaryHelper.iqi(reader);
    aczf = BinaryHelper.iqi(reader);
    aczg = BinaryHelper.iqi(reader);
    aczh = BinaryHelper.iqi(reader);
    aczi = BinaryHelper.iqi(reader);
    aczj = BinaryHelper.iqi(reader);
    aczk = BinaryHelper.iqi(reader);
    aczl = BinaryHelper.iqi(reader);
    aczm = BinaryHelper.iqi(reader);
    aczn = BinaryHelper.iqi(reader);
    aczo = BinaryHelper.iqi(reader);
    aczp = BinaryHelper.iqi(reader);
    aczq = BinaryHelper.iqi(reader);
    aczr = BinaryHelper.iqi(reader);
    aczs = BinaryHelper.iqi(reader);
    aczt = BinaryHelper.iqi(reader);
    aczu = BinaryHelper.iqi(reader);
    aczv = BinaryHelper.iqi(reader);
    aczw = BinaryHelper.iqi(reader);
    aczx = BinaryHelper.iqi(reader);
    aczy = BinaryHelper.iqi(reader);
    aczz = BinaryHelper.iqi(reader);
    adaa = BinaryHelper.iqi(reader);
    adab = BinaryHelper.iqi(reader);
    adac = BinaryHelper.iqi(reader);
    adad = BinaryHelper.iqi(reader);
    adae = BinaryHelper.iqi(reader);
    adaf = BinaryHelper.iqi(reader);
    adag = BinaryHelper.iqi(reader);
    adah = BinaryHelper.iqi(reader);
    adai = BinaryHelper.iqi(reader);
    adaj = BinaryHelper.iqi(reader);
    adak = BinaryHelper.iqi(reader);
    adal = BinaryHelper.iqi(reader);
    adam = BinaryHelper.iqi(reader);
    adan = BinaryHelper.iqi(reader);
    adao = BinaryHelper.iqi(reader);
    adap = BinaryHelper.iqi(reader);
    adaq = BinaryHelper.iqi(reader);
    adar = BinaryHelper.iqi(reader);
    adas = BinaryHelper.iqi(reader);
    adat = BinaryHelper.iqi(reader);
    adau = BinaryHelper.iqi(reader);
  }

  /// <summary>
  /// Mirror of ReadBlock2003, written when acnf &gt;= 268.
  /// </summary>
  private void WriteBlock2003(System.IO.BinaryWriter writer) {
    BinaryHelper.iqh(writer, acyr);
    BinaryHelper.iqh(writer, acys);
    BinaryHelper.iqh(writer, acyt);
    BinaryHelper.iqh(writer, acyu);
    BinaryHelper.iqh(writer, acyv);
    BinaryHelper.iqh(writer, acyw);
    BinaryHelper.iqh(writer, acyx);
    BinaryHelper.iqh(writer, acyy);
    BinaryHelper.iqh(writer, acyz);
    BinaryHelper.iqh(writer, acza);
    BinaryHelper.iqh(writer, aczb);
    BinaryHelper.iqh(writer, aczc);
    BinaryHelper.iqh(writer, aczd);
    BinaryHelper.iqh(writer, acze);
    BinaryHelper.iqh(writer, aczf);
    BinaryHelper.iqh(writer, aczg);
    BinaryHelper.iqh(writer, aczh);
    BinaryHelper.iqh(writer, aczi);
    BinaryHelper.iqh(writer, aczj);
    BinaryHelper.iqh(writer, aczk);
    BinaryHelper.iqh(writer, aczl);
    BinaryHelper.iqh(writer, aczm);
    BinaryHelper.iqh(writer, aczn);
    BinaryHelper.iqh(writer, aczo);
    BinaryHelper.iqh(writer, aczp);
    BinaryHelper.iqh(writer, aczq);
    BinaryHelper.iqh(writer, aczr);
    BinaryHelper.iqh(writer, aczs);
    BinaryHelper.iqh(writer, aczt);
    BinaryHelper.iqh(writer, aczu);
    BinaryHelper.iqh(writer, aczv);
    BinaryHelper.iqh(writer, aczw);
    BinaryHelper.iqh(writer, aczx);
    BinaryHelper.iqh(writer, aczy);
    BinaryHelper.iqh(writer, aczz);
    BinaryHelper.iqh(writer, adaa);
    BinaryHelper.iqh(writer, adab);
    BinaryHelper.iqh(writer, adac);
    BinaryHelper.iqh(writer, adad);
    BinaryHelper.iqh(writer, adae);
    BinaryHelper.iqh(writer, adaf);
    BinaryHelper.iqh(writer, adag);
    BinaryHelper.iqh(writer, adah);
    BinaryHelper.iqh(writer, adai);
    BinaryHelper.iqh(writer, adaj);
    BinaryHelper.iqh(writer, adak);
    BinaryHelper.iqh(writer, adal);
    BinaryHelper.iqh(writer, adam);
    BinaryHelper.iqh(writer, adan);
    BinaryHelper.iqh(writer, adao);
    BinaryHelper.iqh(writer, adap);
    BinaryHelper.iqh(writer, adaq);
    BinaryHelper.iqh(writer, adar);
    BinaryHelper.iqh(writer, adas);
    BinaryHelper.iqh(writer, adat);
    BinaryHelper.iqh(writer, adau);
  }

  /// <summary>
  /// The final block is 152 opaque bytes, present when acnf is at least 274, and nothing here
  /// interprets them.
  /// </summary>
  private void ReadBlock2007(System.IO.BinaryReader reader) {
    adav = reader.ReadBytes(152);
  }

  private void WriteBlock2007(System.IO.BinaryWriter writer) {
    // adav is written whole, so it must still be 152 bytes to match what ReadBlock2007 reads.
    writer.Write(adav);
  }

  /// <summary>
  /// Reads the full record in the one order the layout allows. Any override of this in a derived
  /// type or change here must keep the same order as Serialize.
  /// </summary>
  protected override void Deserialize(System.IO.BinaryReader reader) {
    // ReadBase must come first because the acnf checks below depend on it.
    ReadBase(reader);
    // acnp, acns and acoe sit between blocks, not inside them, and Serialize writes them at the
    // same points.
    acnp = BinaryHelper.iqj(reader);
    ReadWordBlock(reader);
    acns = BinaryHelper.iqj(reader);
    ReadLongBlock(reader);
    acoe = BinaryHelper.iqj(reader);
    ReadBlock97(reader);
    // The checks are independent but their thresholds rise, so blocks add up. For example, acnf =
    // 260 reads the 2000 and 2002 blocks and skips 2003 and 2007; acnf = 216 reads none of them;
    // acnf of 274 or more reads all four.
    if (acnf >= 217) {
      ReadBlock2000(reader);
    }
    // A record meeting this threshold already passed the one above, so the ReadBlock2002 block
    // always follows the ReadBlock2000 block in the stream.
    if (acnf >= 257) {
      ReadBlock2002(reader);
    }
    if (acnf >= 268) {
      ReadBlock2003(reader);
    }
    // After this the reader stops; any bytes after the last present block are left unread by this
    // method.
    if (acnf >= 274) {
      ReadBlock2007(reader);
    }
  }

  /// <summary>
  /// Writes in the same order as Deserialize and tests the current acnf. If acnf changed after
  /// reading, the set of trailing blocks written changes too, and any newly included block is
  /// written from whatever its fields hold.
  /// </summary>
  protected override void Serialize(System.IO.BinaryWriter writer) {
    WriteBase(writer);
    // Written at the same point acnp was read, between WriteBase and WriteWordBlock.
    BinaryHelper.iqh(writer, acnp);
    WriteWordBlock(writer);
    BinaryHelper.iqh(writer, acns);
    WriteLongBlock(writer);
    BinaryHelper.iqh(writer, acoe);
    WriteBlock97(writer);
    // These thresholds must match Deserialize one for one, or the trailing blocks written will not
    // be the ones a later read expects.
    if (acnf >= 217) {
      WriteBlock2000(writer);
    }
    if (acnf >= 257) {
      WriteBlock2002(writer);
    }
    if (acnf >= 268) {
      WriteBlock2003(writer);
    }
    if (acnf >= 274) {
      // The 152-byte block is the last thing written when acnf is 274 or more.
      WriteBlock2007(writer);
    }
  }

  /// <summary>
  /// Adds delta to each of 44 ReadBlock97 values that is strictly greater than position and leaves
  /// all others alone. Example: position 100, delta 16 turns 150 into 166 but leaves 100 and 40
  /// unchanged; delta −16 would turn 150 into 134. No field from the blocks gated on acnf is
  /// touched. Each field is tested and changed on its own, so the order of the checks does not
  /// change the result.
  /// </summary>
  public void AdvanceCounter(long position, long delta) {
    // The test is strict greater-than, so a value exactly equal to position is never moved.
    if (acpf > position) acpf += delta;
    if (acsb > position) acsb += delta;
    if (acpr > position) acpr += delta;
    if (acrx > position) acrx += delta;
    if (acpp > position) acpp += delta;
    if (acpn > position) acpn += delta;
    if (acst > position) acst += delta;
    if (acpt > position) acpt += delta;
    if (acpl > position) acpl += delta;
    if (acsp > position) acsp += delta;
    if (acut > position) acut += delta;
    if (acrl > position) acrl += delta;
    if (acrn > position) acrn += delta;
    if (acpx > position) acpx += delta;
    if (acpz > position) acpz += delta;
    if (acsl > position) acsl += delta;
    if (acrj > position) acrj += delta;
    if (acrh > position) acrh += delta;
    if (acrb > position) acrb += delta;
    if (acpv > position) acpv += delta;
    if (actn > position) actn += delta;
    if (acsz > position) acsz += delta;
    if (acsj > position) acsj += delta;
    if (actx > position) actx += delta;
    if (acur > position) acur += delta;
    if (acsh > position) acsh += delta;
    if (acsf > position) acsf += delta;
    if (actt > position) actt += delta;
    // The list is not in field order, so when adding or removing a field, check the whole list
    // rather than a range.
    if (acvf > position) acvf += delta;
    if (acqb > position) acqb += delta;
    if (actp > position) actp += delta;
    if (acsv > position) acsv += delta;
    if (acqh > position) acqh += delta;
    if (acql > position) acql += delta;
    if (acqj > position) acqj += delta;
    if (acqf > position) acqf += delta;
    if (acqn > position) acqn += delta;
    if (acqt > position) acqt += delta;
    if (acrp > position) acrp += delta;
    if (acsd > position) acsd += delta;
    if (acpj > position) acpj += delta;
    if (acqp > position) acqp += delta;
    if (acqr > position) acqr += delta;
    // acqd is the last field adjusted; the other 142 fields of ReadBlock97 are left as they are.
    if (acqd > position) acqd += delta;
  }
}
