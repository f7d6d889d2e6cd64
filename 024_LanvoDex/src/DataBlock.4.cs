/*
 * Reads and writes one binary record with a fixed field order. ReadContent fills the instance
 * fields from a BinaryReader in this order: a header, a single value, a short block, a single
 * value, a long block, a single value, then a run of 186 values. It then reads groups of 30, 56
 * and 56 values and a 152-byte trailer, each only when the second header value acby is large
 * enough. WriteContent makes the matching writer calls in the same order and tests acby against
 * the same thresholds, so a record read and written with acby unchanged keeps its layout.
 * GetFlag512 and SetFlag512 work on one bit of the header value accc. AdvanceCounters adds a delta
 * to 44 of the 186 run values when they lie past a given position.
 */
using System.IO;

#nullable disable
/// <summary>
/// All of a record's state lives in instance fields. The two RecordBase overrides fill them on read
/// and emit them on write, so one instance carries the values from a read to a later write.
/// </summary>
internal class DataBlock : RecordBase
{
  /// <summary>
  /// Tests bit 0x0200 of accc. Masking keeps only that bit, so the result is true for any accc with
  /// it set. For example, 0x0203 gives true and 0x0003 gives false. No other bit affects the
  /// result.
  /// </summary>
  public bool GetFlag512() => (uint) (this.accc & 512 /*0x0200*/) > 0U;

  /// <summary>
  /// Sets or clears bit 0x0200 of accc and leaves every other bit alone. Calling it twice with the
  /// same value gives the same result. For example, true on 0x0003 gives 0x0203, and false on
  /// 0x0203 gives 0x0003 again.
  /// </summary>
  public void SetFlag512(bool value)
  {
    if (value)
      this.accc |= (ushort) 512;
    else
      this.accc &= (ushort) 65023;
  }

  /// <summary>
  /// Consumes the header in a fixed order: seven values through BinaryHelper.idh, one Int32, two
  /// single bytes, then 12 raw bytes. WriteHeader emits the same sequence. Adding, removing or
  /// reordering a step here without the same change there shifts every later field in the stream.
  /// </summary>
  private void ReadHeader(BinaryReader reader)
  {
    this.acbx = BinaryHelper.idh(reader);
    // acby is the gate that ReadContent and WriteContent compare against 217, 257, 268 and 274. It
    // has to be filled before any gated group is read, which holds because ReadHeader runs first
    // in ReadContent.
    this.acby = BinaryHelper.idh(reader);
    this.acbz = BinaryHelper.idh(reader);
    this.acca = BinaryHelper.idh(reader);
    this.accb = BinaryHelper.idh(reader);
    // accc holds the bit that GetFlag512 and SetFlag512 read and change.
    this.accc = BinaryHelper.idh(reader);
    this.accd = BinaryHelper.idh(reader);
    this.acce = reader.ReadInt32();
    this.accf = reader.ReadByte();
    this.accg = reader.ReadByte();
    // BinaryReader.ReadBytes returns fewer bytes instead of throwing when the stream ends early. A
    // truncated input therefore leaves acch shorter than 12, and WriteHeader would write it back
    // at that shorter length.
    this.acch = reader.ReadBytes(12);
  }

  /// <summary>
  /// Mirrors ReadHeader call for call, using BinaryHelper.idf where the reader used idh and
  /// BinaryWriter.Write for the Int32, the two bytes and the byte array.
  /// </summary>
  private void WriteHeader(BinaryWriter writer)
  {
    BinaryHelper.idf(writer, this.acbx);
    BinaryHelper.idf(writer, this.acby);
    BinaryHelper.idf(writer, this.acbz);
    BinaryHelper.idf(writer, this.acca);
    BinaryHelper.idf(writer, this.accb);
    BinaryHelper.idf(writer, this.accc);
    BinaryHelper.idf(writer, this.accd);
    writer.Write(this.acce);
    writer.Write(this.accf);
    writer.Write(this.accg);
    // The array is written at whatever length it has, with no check against 12. A null array makes
    // BinaryWriter.Write throw ArgumentNullException, so acch must have been assigned before a
    // write.
    writer.Write(this.acch);
  }

  /// <summary>
  /// Reads 26 raw bytes into accj, then one value through BinaryHelper.idh into acck. ReadContent
  /// calls this between the single values acci and accl.
  /// </summary>
  private void ReadShortValues(BinaryReader reader)
  {
    this.accj = reader.ReadBytes(26);
    this.acck = BinaryHelper.idh(reader);
  }

  private void WriteShortValues(BinaryWriter writer)
  {
    // accj is written at its current length. The layout only matches ReadShortValues while it
    // stays exactly 26 bytes and non-null.
    writer.Write(this.accj);
    BinaryHelper.idf(writer, this.acck);
  }

  /// <summary>
  /// Reads one value through BinaryHelper.idg, 8 raw bytes, eight Int32 values (acco to accv) and
  /// 44 raw bytes. The fixed part after the first value is 8 + 8×4 + 44 = 84 bytes.
  /// </summary>
  private void ReadLongValues(BinaryReader reader)
  {
    this.accm = BinaryHelper.idg(reader);
    this.accn = reader.ReadBytes(8);
    this.acco = reader.ReadInt32();
    this.accp = reader.ReadInt32();
    this.accq = reader.ReadInt32();
    this.accr = reader.ReadInt32();
    this.accs = reader.ReadInt32();
    this.acct = reader.ReadInt32();
    this.accu = reader.ReadInt32();
    this.accv = reader.ReadInt32();
    // As with the other byte arrays, a stream that ends early leaves accw shorter than 44 bytes
    // rather than raising an error.
    this.accw = reader.ReadBytes(44);
  }

  /// <summary>
  /// Mirrors ReadLongValues in the same order: idf for accm, then the 8-byte array, the eight Int32
  /// values in acco-to-accv order and the 44-byte array. Both arrays must be non-null and keep
  /// their lengths.
  /// </summary>
  private void WriteLongValues(BinaryWriter writer)
  {
    BinaryHelper.idf(writer, this.accm);
    writer.Write(this.accn);
    writer.Write(this.acco);
    writer.Write(this.accp);
    writer.Write(this.accq);
    writer.Write(this.accr);
    writer.Write(this.accs);
    writer.Write(this.acct);
    writer.Write(this.accu);
    writer.Write(this.accv);
    writer.Write(this.accw);
  }

  /// <summary>
  /// Reads 186 values, accy through ackb, each through BinaryHelper.idg, with no version condition.
  /// Counting accy as index 0, the 44 values that AdvanceCounters shifts all sit at even indices in
  /// this run. For example, acdy is at index 26 and acjy at 182. WriteOffsetPairs must keep this
  /// exact order.
  /// </summary>
  private void ReadOffsetPairs(BinaryReader reader)
  {
    this.accy = BinaryHelper.idg(reader);
    this.accz = BinaryHelper.idg(reader);
    this.acda = BinaryHelper.idg(reader);
    this.acdb = BinaryHelper.idg(reader);
    this.acdc = BinaryHelper.idg(reader);
    this.acdd = BinaryHelper.idg(reader);
    this.acde = BinaryHelper.idg(reader);
    this.acdf = BinaryHelper.idg(reader);
    this.acdg = BinaryHelper.idg(reader);
    this.acdh = BinaryHelper.idg(reader);
    this.acdi = BinaryHelper.idg(reader);
    this.acdj = BinaryHelper.idg(reader);
    this.acdk = BinaryHelper.idg(reader);
    this.acdl = BinaryHelper.idg(reader);
    this.acdm = BinaryHelper.idg(reader);
    this.acdn = BinaryHelper.idg(reader);
    this.acdo = BinaryHelper.idg(reader);
    this.acdp = BinaryHelper.idg(reader);
    this.acdq = BinaryHelper.idg(reader);
    this.acdr = BinaryHelper.idg(reader);
    this.acds = BinaryHelper.idg(reader);
    this.acdt = BinaryHelper.idg(reader);
    this.acdu = BinaryHelper.idg(reader);
    this.acdv = BinaryHelper.idg(reader);
    this.acdw = BinaryHelper.idg(reader);
    this.acdx = BinaryHelper.idg(reader);
    // acdy is at index 26 of the run and is the first value that AdvanceCounters tests against its
    // position argument.
    this.acdy = BinaryHelper.idg(reader);
    this.acdz = BinaryHelper.idg(reader);
    this.acea = BinaryHelper.idg(reader);
    this.aceb = BinaryHelper.idg(reader);
    this.acec = BinaryHelper.idg(reader);
    this.aced = BinaryHelper.idg(reader);
    this.acee = BinaryHelper.idg(reader);
    this.acef = BinaryHelper.idg(reader);
    this.aceg = BinaryHelper.idg(reader);
    this.aceh = BinaryHelper.idg(reader);
    this.acei = BinaryHelper.idg(reader);
    this.acej = BinaryHelper.idg(reader);
    this.acek = BinaryHelper.idg(reader);
    this.acel = BinaryHelper.idg(reader);
    this.acem = BinaryHelper.idg(reader);
    this.acen = BinaryHelper.idg(reader);
    this.aceo = BinaryHelper.idg(reader);
    this.acep = BinaryHelper.idg(reader);
    this.aceq = BinaryHelper.idg(reader);
    this.acer = BinaryHelper.idg(reader);
    this.aces = BinaryHelper.idg(reader);
    this.acet = BinaryHelper.idg(reader);
    this.aceu = BinaryHelper.idg(reader);
    this.acev = BinaryHelper.idg(reader);
    this.acew = BinaryHelper.idg(reader);
    this.acex = BinaryHelper.idg(reader);
    this.acey = BinaryHelper.idg(reader);
    this.acez = BinaryHelper.idg(reader);
    this.acfa = BinaryHelper.idg(reader);
    this.acfb = BinaryHelper.idg(reader);
    this.acfc = BinaryHelper.idg(reader);
    this.acfd = BinaryHelper.idg(reader);
    this.acfe = BinaryHelper.idg(reader);
    // acff, at index 71, is not among the values AdvanceCounters shifts; acfm at index 66 and acfu
    // at index 74 are.
    this.acff = BinaryHelper.idg(reader);
    this.acfg = BinaryHelper.idg(reader);
    this.acfh = BinaryHelper.idg(reader);
    this.acfi = BinaryHelper.idg(reader);
    this.acfj = BinaryHelper.idg(reader);
    this.acfk = BinaryHelper.idg(reader);
    this.acfl = BinaryHelper.idg(reader);
    this.acfm = BinaryHelper.idg(reader);
    this.acfn = BinaryHelper.idg(reader);
    this.acfo = BinaryHelper.idg(reader);
    this.acfp = BinaryHelper.idg(reader);
    this.acfq = BinaryHelper.idg(reader);
    this.acfr = BinaryHelper.idg(reader);
    this.acfs = BinaryHelper.idg(reader);
    this.acft = BinaryHelper.idg(reader);
    this.acfu = BinaryHelper.idg(reader);
    this.acfv = BinaryHelper.idg(reader);
    this.acfw = BinaryHelper.idg(reader);
    this.acfx = BinaryHelper.idg(reader);
    this.acfy = BinaryHelper.idg(reader);
    this.acfz = BinaryHelper.idg(reader);
    this.acga = BinaryHelper.idg(reader);
    this.acgb = BinaryHelper.idg(reader);
    this.acgc = BinaryHelper.idg(reader);
    this.acgd = BinaryHelper.idg(reader);
    this.acge = BinaryHelper.idg(reader);
    this.acgf = BinaryHelper.idg(reader);
    this.acgg = BinaryHelper.idg(reader);
    this.acgh = BinaryHelper.idg(reader);
    this.acgi = BinaryHelper.idg(reader);
    this.acgj = BinaryHelper.idg(reader);
    this.acgk = BinaryHelper.idg(reader);
    this.acgl = BinaryHelper.idg(reader);
    this.acgm = BinaryHelper.idg(reader);
    this.acgn = BinaryHelper.idg(reader);
    this.acgo = BinaryHelper.idg(reader);
    this.acgp = BinaryHelper.idg(reader);
    this.acgq = BinaryHelper.idg(reader);
    this.acgr = BinaryHelper.idg(reader);
    this.acgs = BinaryHelper.idg(reader);
    this.acgt = BinaryHelper.idg(reader);
    this.acgu = BinaryHelper.idg(reader);
    this.acgv = BinaryHelper.idg(reader);
    this.acgw = BinaryHelper.idg(reader);
    this.acgx = BinaryHelper.idg(reader);
    this.acgy = BinaryHelper.idg(reader);
    this.acgz = BinaryHelper.idg(reader);
    this.acha = BinaryHelper.idg(reader);
    this.achb = BinaryHelper.idg(reader);
    this.achc = BinaryHelper.idg(reader);
    this.achd = BinaryHelper.idg(reader);
    this.ache = BinaryHelper.idg(reader);
    this.achf = BinaryHelper.idg(reader);
    this.achg = BinaryHelper.idg(reader);
    this.achh = BinaryHelper.idg(reader);
    this.achi = BinaryHelper.idg(reader);
    this.achj = BinaryHelper.idg(reader);
    this.achk = BinaryHelper.idg(reader);
    this.achl = BinaryHelper.idg(reader);
    this.achm = BinaryHelper.idg(reader);
    this.achn = BinaryHelper.idg(reader);
    this.acho = BinaryHelper.idg(reader);
    this.achp = BinaryHelper.idg(reader);
    this.achq = BinaryHelper.idg(reader);
    this.achr = BinaryHelper.idg(reader);
    this.achs = BinaryHelper.idg(reader);
    this.acht = BinaryHelper.idg(reader);
    this.achu = BinaryHelper.idg(reader);
    this.achv = BinaryHelper.idg(reader);
    this.achw = BinaryHelper.idg(reader);
    this.achx = BinaryHelper.idg(reader);
    this.achy = BinaryHelper.idg(reader);
    this.achz = BinaryHelper.idg(reader);
    this.acia = BinaryHelper.idg(reader);
    this.acib = BinaryHelper.idg(reader);
    this.acic = BinaryHelper.idg(reader);
    this.acid = BinaryHelper.idg(reader);
    this.acie = BinaryHelper.idg(reader);
    this.acif = BinaryHelper.idg(reader);
    this.acig = BinaryHelper.idg(reader);
    this.acih = BinaryHelper.idg(reader);
    this.acii = BinaryHelper.idg(reader);
    this.acij = BinaryHelper.idg(reader);
    this.acik = BinaryHelper.idg(reader);
    this.acil = BinaryHelper.idg(reader);
    this.acim = BinaryHelper.idg(reader);
    this.acin = BinaryHelper.idg(reader);
    this.acio = BinaryHelper.idg(reader);
    this.acip = BinaryHelper.idg(reader);
    this.aciq = BinaryHelper.idg(reader);
    this.acir = BinaryHelper.idg(reader);
    this.acis = BinaryHelper.idg(reader);
    this.acit = BinaryHelper.idg(reader);
    this.aciu = BinaryHelper.idg(reader);
    this.aciv = BinaryHelper.idg(reader);
    this.aciw = BinaryHelper.idg(reader);
    this.acix = BinaryHelper.idg(reader);
    this.aciy = BinaryHelper.idg(reader);
    this.aciz = BinaryHelper.idg(reader);
    this.acja = BinaryHelper.idg(reader);
    this.acjb = BinaryHelper.idg(reader);
    this.acjc = BinaryHelper.idg(reader);
    this.acjd = BinaryHelper.idg(reader);
    this.acje = BinaryHelper.idg(reader);
    this.acjf = BinaryHelper.idg(reader);
    this.acjg = BinaryHelper.idg(reader);
    this.acjh = BinaryHelper.idg(reader);
    this.acji = BinaryHelper.idg(reader);
    this.acjj = BinaryHelper.idg(reader);
    this.acjk = BinaryHelper.idg(reader);
    this.acjl = BinaryHelper.idg(reader);
    this.acjm = BinaryHelper.idg(reader);
    this.acjn = BinaryHelper.idg(reader);
    this.acjo = BinaryHelper.idg(reader);
    this.acjp = BinaryHelper.idg(reader);
    this.acjq = BinaryHelper.idg(reader);
    this.acjr = BinaryHelper.idg(reader);
    this.acjs = BinaryHelper.idg(reader);
    this.acjt = BinaryHelper.idg(reader);
    this.acju = BinaryHelper.idg(reader);
    this.acjv = BinaryHelper.idg(reader);
    this.acjw = BinaryHelper.idg(reader);
    this.acjx = BinaryHelper.idg(reader);
    this.acjy = BinaryHelper.idg(reader);
    this.acjz = BinaryHelper.idg(reader);
    this.acka = BinaryHelper.idg(reader);
    // ackb is at index 185, the last of the 186 values. AdvanceCounters never changes it.
    this.ackb = BinaryHelper.idg(reader);
  }

  /// <summary>
  /// Writes the same 186 values through BinaryHelper.idf in the order ReadOffsetPairs read them.
  /// This runs unconditionally, like the read.
  /// </summary>
  private void WriteOffsetPairs(BinaryWriter writer)
  {
    BinaryHelper.idf(writer, this.accy);
    BinaryHelper.idf(writer, this.accz);
    BinaryHelper.idf(writer, this.acda);
    BinaryHelper.idf(writer, this.acdb);
    BinaryHelper.idf(writer, this.acdc);
    BinaryHelper.idf(writer, this.acdd);
    BinaryHelper.idf(writer, this.acde);
    BinaryHelper.idf(writer, this.acdf);
    BinaryHelper.idf(writer, this.acdg);
    BinaryHelper.idf(writer, this.acdh);
    BinaryHelper.idf(writer, this.acdi);
    BinaryHelper.idf(writer, this.acdj);
    BinaryHelper.idf(writer, this.acdk);
    BinaryHelper.idf(writer, this.acdl);
    BinaryHelper.idf(writer, this.acdm);
    BinaryHelper.idf(writer, this.acdn);
    BinaryHelper.idf(writer, this.acdo);
    BinaryHelper.idf(writer, this.acdp);
    BinaryHelper.idf(writer, this.acdq);
    BinaryHelper.idf(writer, this.acdr);
    BinaryHelper.idf(writer, this.acds);
    BinaryHelper.idf(writer, this.acdt);
    BinaryHelper.idf(writer, this.acdu);
    BinaryHelper.idf(writer, this.acdv);
    BinaryHelper.idf(writer, this.acdw);
    BinaryHelper.idf(writer, this.acdx);
    BinaryHelper.idf(writer, this.acdy);
    BinaryHelper.idf(writer, this.acdz);
    BinaryHelper.idf(writer, this.acea);
    BinaryHelper.idf(writer, this.aceb);
    BinaryHelper.idf(writer, this.acec);
    BinaryHelper.idf(writer, this.aced);
    BinaryHelper.idf(writer, this.acee);
    BinaryHelper.idf(writer, this.acef);
    BinaryHelper.idf(writer, this.aceg);
    BinaryHelper.idf(writer, this.aceh);
    BinaryHelper.idf(writer, this.acei);
    BinaryHelper.idf(writer, this.acej);
    BinaryHelper.idf(writer, this.acek);
    BinaryHelper.idf(writer, this.acel);
    BinaryHelper.idf(writer, this.acem);
    BinaryHelper.idf(writer, this.acen);
    BinaryHelper.idf(writer, this.aceo);
    BinaryHelper.idf(writer, this.acep);
    BinaryHelper.idf(writer, this.aceq);
    BinaryHelper.idf(writer, this.acer);
    BinaryHelper.idf(writer, this.aces);
    BinaryHelper.idf(writer, this.acet);
    BinaryHelper.idf(writer, this.aceu);
    BinaryHelper.idf(writer, this.acev);
    BinaryHelper.idf(writer, this.acew);
    BinaryHelper.idf(writer, this.acex);
    BinaryHelper.idf(writer, this.acey);
    BinaryHelper.idf(writer, this.acez);
    BinaryHelper.idf(writer, this.acfa);
    BinaryHelper.idf(writer, this.acfb);
    BinaryHelper.idf(writer, this.acfc);
    BinaryHelper.idf(writer, this.acfd);
    BinaryHelper.idf(writer, this.acfe);
    BinaryHelper.idf(writer, this.acff);
    BinaryHelper.idf(writer, this.acfg);
    BinaryHelper.idf(writer, this.acfh);
    BinaryHelper.idf(writer, this.acfi);
    BinaryHelper.idf(writer, this.acfj);
    BinaryHelper.idf(writer, this.acfk);
    BinaryHelper.idf(writer, this.acfl);
    BinaryHelper.idf(writer, this.acfm);
    BinaryHelper.idf(writer, this.acfn);
    BinaryHelper.idf(writer, this.acfo);
    BinaryHelper.idf(writer, this.acfp);
    BinaryHelper.idf(writer, this.acfq);
    BinaryHelper.idf(writer, this.acfr);
    BinaryHelper.idf(writer, this.acfs);
    BinaryHelper.idf(writer, this.acft);
    BinaryHelper.idf(writer, this.acfu);
    BinaryHelper.idf(writer, this.acfv);
    BinaryHelper.idf(writer, this.acfw);
    BinaryHelper.idf(writer, this.acfx);
    BinaryHelper.idf(writer, this.acfy);
    BinaryHelper.idf(writer, this.acfz);
    BinaryHelper.idf(writer, this.acga);
    BinaryHelper.idf(writer, this.acgb);
    BinaryHelper.idf(writer, this.acgc);
    BinaryHelper.idf(writer, this.acgd);
    BinaryHelper.idf(writer, this.acge);
    BinaryHelper.idf(writer, this.acgf);
    BinaryHelper.idf(writer, this.acgg);
    BinaryHelper.idf(writer, this.acgh);
    BinaryHelper.idf(writer, this.acgi);
    BinaryHelper.idf(writer, this.acgj);
    BinaryHelper.idf(writer, this.acgk);
    BinaryHelper.idf(writer, this.acgl);
    BinaryHelper.idf(writer, this.acgm);
    BinaryHelper.idf(writer, this.acgn);
    BinaryHelper.idf(writer, this.acgo);
    BinaryHelper.idf(writer, this.acgp);
    BinaryHelper.idf(writer, this.acgq);
    BinaryHelper.idf(writer, this.acgr);
    BinaryHelper.idf(writer, this.acgs);
    BinaryHelper.idf(writer, this.acgt);
    BinaryHelper.idf(writer, this.acgu);
    BinaryHelper.idf(writer, this.acgv);
    BinaryHelper.idf(writer, this.acgw);
    BinaryHelper.idf(writer, this.acgx);
    BinaryHelper.idf(writer, this.acgy);
    BinaryHelper.idf(writer, this.acgz);
    BinaryHelper.idf(writer, this.acha);
    BinaryHelper.idf(writer, this.achb);
    BinaryHelper.idf(writer, this.achc);
    BinaryHelper.idf(writer, this.achd);
    BinaryHelper.idf(writer, this.ache);
    BinaryHelper.idf(writer, this.achf);
    BinaryHelper.idf(writer, this.achg);
    BinaryHelper.idf(writer, this.achh);
    BinaryHelper.idf(writer, this.achi);
    BinaryHelper.idf(writer, this.achj);
    BinaryHelper.idf(writer, this.achk);
    BinaryHelper.idf(writer, this.achl);
    BinaryHelper.idf(writer, this.achm);
    BinaryHelper.idf(writer, this.achn);
    BinaryHelper.idf(writer, this.acho);
    BinaryHelper.idf(writer, this.achp);
    BinaryHelper.idf(writer, this.achq);
    BinaryHelper.idf(writer, this.achr);
    BinaryHelper.idf(writer, this.achs);
    BinaryHelper.idf(writer, this.acht);
    BinaryHelper.idf(writer, this.achu);
    BinaryHelper.idf(writer, this.achv);
    BinaryHelper.idf(writer, this.achw);
    BinaryHelper.idf(writer, this.achx);
    BinaryHelper.idf(writer, this.achy);
    BinaryHelper.idf(writer, this.achz);
    BinaryHelper.idf(writer, this.acia);
    BinaryHelper.idf(writer, this.acib);
    BinaryHelper.idf(writer, this.acic);
    BinaryHelper.idf(writer, this.acid);
    BinaryHelper.idf(writer, this.acie);
    BinaryHelper.idf(writer, this.acif);
    BinaryHelper.idf(writer, this.acig);
    BinaryHelper.idf(writer, this.acih);
    BinaryHelper.idf(writer, this.acii);
    BinaryHelper.idf(writer, this.acij);
    BinaryHelper.idf(writer, this.acik);
    BinaryHelper.idf(writer, this.acil);
    BinaryHelper.idf(writer, this.acim);
    BinaryHelper.idf(writer, this.acin);
    BinaryHelper.idf(writer, this.acio);
    BinaryHelper.idf(writer, this.acip);
    BinaryHelper.idf(writer, this.aciq);
    BinaryHelper.idf(writer, this.acir);
    BinaryHelper.idf(writer, this.acis);
    BinaryHelper.idf(writer, this.acit);
    BinaryHelper.idf(writer, this.aciu);
    BinaryHelper.idf(writer, this.aciv);
    BinaryHelper.idf(writer, this.aciw);
    BinaryHelper.idf(writer, this.acix);
    BinaryHelper.idf(writer, this.aciy);
    BinaryHelper.idf(writer, this.aciz);
    BinaryHelper.idf(writer, this.acja);
    BinaryHelper.idf(writer, this.acjb);
    BinaryHelper.idf(writer, this.acjc);
    BinaryHelper.idf(writer, this.acjd);
    BinaryHelper.idf(writer, this.acje);
    BinaryHelper.idf(writer, this.acjf);
    BinaryHelper.idf(writer, this.acjg);
    BinaryHelper.idf(writer, this.acjh);
    BinaryHelper.idf(writer, this.acji);
    BinaryHelper.idf(writer, this.acjj);
    BinaryHelper.idf(writer, this.acjk);
    BinaryHelper.idf(writer, this.acjl);
    BinaryHelper.idf(writer, this.acjm);
    BinaryHelper.idf(writer, this.acjn);
    BinaryHelper.idf(writer, this.acjo);
    BinaryHelper.idf(writer, this.acjp);
    BinaryHelper.idf(writer, this.acjq);
    BinaryHelper.idf(writer, this.acjr);
    BinaryHelper.idf(writer, this.acjs);
    BinaryHelper.idf(writer, this.acjt);
    BinaryHelper.idf(writer, this.acju);
    BinaryHelper.idf(writer, this.acjv);
    BinaryHelper.idf(writer, this.acjw);
    BinaryHelper.idf(writer, this.acjx);
    BinaryHelper.idf(writer, this.acjy);
    BinaryHelper.idf(writer, this.acjz);
    BinaryHelper.idf(writer, this.acka);
    // The 186th value. After it WriteContent only emits the groups whose acby thresholds are met.
    BinaryHelper.idf(writer, this.ackb);
  }

  /// <summary>
  /// Reads 30 values, ackc through aclf, through BinaryHelper.idg. ReadContent calls it only when
  /// acby is at least 217, right after the 186-value run.
  /// </summary>
  private void ReadPairsVersion217(BinaryReader reader)
  {
    this.ackc = BinaryHelper.idg(reader);
    this.ackd = BinaryHelper.idg(reader);
    this.acke = BinaryHelper.idg(reader);
    this.ackf = BinaryHelper.idg(reader);
    this.ackg = BinaryHelper.idg(reader);
    this.ackh = BinaryHelper.idg(reader);
    this.acki = BinaryHelper.idg(reader);
    this.ackj = BinaryHelper.idg(reader);
    this.ackk = BinaryHelper.idg(reader);
    this.ackl = BinaryHelper.idg(reader);
    this.ackm = BinaryHelper.idg(reader);
    this.ackn = BinaryHelper.idg(reader);
    this.acko = BinaryHelper.idg(reader);
    this.ackp = BinaryHelper.idg(reader);
    this.ackq = BinaryHelper.idg(reader);
    this.ackr = BinaryHelper.idg(reader);
    this.acks = BinaryHelper.idg(reader);
    this.ackt = BinaryHelper.idg(reader);
    this.acku = BinaryHelper.idg(reader);
    this.ackv = BinaryHelper.idg(reader);
    this.ackw = BinaryHelper.idg(reader);
    this.ackx = BinaryHelper.idg(reader);
    this.acky = BinaryHelper.idg(reader);
    this.ackz = BinaryHelper.idg(reader);
    this.acla = BinaryHelper.idg(reader);
    this.aclb = BinaryHelper.idg(reader);
    this.aclc = BinaryHelper.idg(reader);
    this.acld = BinaryHelper.idg(reader);
    this.acle = BinaryHelper.idg(reader);
    this.aclf = BinaryHelper.idg(reader);
  }

  /// <summary>
  /// Writes the 30 values in the same order as ReadPairsVersion217. WriteContent calls it whenever
  /// the current acby is at least 217, whether or not these fields were filled by a read.
  /// </summary>
  private void WritePairsVersion217(BinaryWriter writer)
  {
    BinaryHelper.idf(writer, this.ackc);
    BinaryHelper.idf(writer, this.ackd);
    BinaryHelper.idf(writer, this.acke);
    BinaryHelper.idf(writer, this.ackf);
    BinaryHelper.idf(writer, this.ackg);
    BinaryHelper.idf(writer, this.ackh);
    BinaryHelper.idf(writer, this.acki);
    BinaryHelper.idf(writer, this.ackj);
    BinaryHelper.idf(writer, this.ackk);
    BinaryHelper.idf(writer, this.ackl);
    BinaryHelper.idf(writer, this.ackm);
    BinaryHelper.idf(writer, this.ackn);
    BinaryHelper.idf(writer, this.acko);
    BinaryHelper.idf(writer, this.ackp);
    BinaryHelper.idf(writer, this.ackq);
    BinaryHelper.idf(writer, this.ackr);
    BinaryHelper.idf(writer, this.acks);
    BinaryHelper.idf(writer, this.ackt);
    BinaryHelper.idf(writer, this.acku);
    BinaryHelper.idf(writer, this.ackv);
    BinaryHelper.idf(writer, this.ackw);
    BinaryHelper.idf(writer, this.ackx);
    BinaryHelper.idf(writer, this.acky);
    BinaryHelper.idf(writer, this.ackz);
    BinaryHelper.idf(writer, this.acla);
    BinaryHelper.idf(writer, this.aclb);
    BinaryHelper.idf(writer, this.aclc);
    BinaryHelper.idf(writer, this.acld);
    BinaryHelper.idf(writer, this.acle);
    BinaryHelper.idf(writer, this.aclf);
  }

  /// <summary>
  /// Reads 56 values, aclg through acnj, through BinaryHelper.idg. This happens only when acby is
  /// at least 257. Because the thresholds rise, this group always follows the 30-value group in the
  /// stream.
  /// </summary>
  private void ReadPairsVersion257(BinaryReader reader)
  {
    this.aclg = BinaryHelper.idg(reader);
    this.aclh = BinaryHelper.idg(reader);
    this.acli = BinaryHelper.idg(reader);
    this.aclj = BinaryHelper.idg(reader);
    this.aclk = BinaryHelper.idg(reader);
    this.acll = BinaryHelper.idg(reader);
    this.aclm = BinaryHelper.idg(reader);
    this.acln = BinaryHelper.idg(reader);
    this.aclo = BinaryHelper.idg(reader);
    this.aclp = BinaryHelper.idg(reader);
    this.aclq = BinaryHelper.idg(reader);
    this.aclr = BinaryHelper.idg(reader);
    this.acls = BinaryHelper.idg(reader);
    this.aclt = BinaryHelper.idg(reader);
    this.aclu = BinaryHelper.idg(reader);
    this.aclv = BinaryHelper.idg(reader);
    this.aclw = BinaryHelper.idg(reader);
    this.aclx = BinaryHelper.idg(reader);
    this.acly = BinaryHelper.idg(reader);
    this.aclz = BinaryHelper.idg(reader);
    this.acma = BinaryHelper.idg(reader);
    this.acmb = BinaryHelper.idg(reader);
    this.acmc = BinaryHelper.idg(reader);
    this.acmd = BinaryHelper.idg(reader);
    this.acme = BinaryHelper.idg(reader);
    this.acmf = BinaryHelper.idg(reader);
    this.acmg = BinaryHelper.idg(reader);
    this.acmh = BinaryHelper.idg(reader);
    this.acmi = BinaryHelper.idg(reader);
    this.acmj = BinaryHelper.idg(reader);
    this.acmk = BinaryHelper.idg(reader);
    this.acml = BinaryHelper.idg(reader);
    this.acmm = BinaryHelper.idg(reader);
    this.acmn = BinaryHelper.idg(reader);
    this.acmo = BinaryHelper.idg(reader);
    this.acmp = BinaryHelper.idg(reader);
    this.acmq = BinaryHelper.idg(reader);
    this.acmr = BinaryHelper.idg(reader);
    this.acms = BinaryHelper.idg(reader);
    this.acmt = BinaryHelper.idg(reader);
    this.acmu = BinaryHelper.idg(reader);
    this.acmv = BinaryHelper.idg(reader);
    this.acmw = BinaryHelper.idg(reader);
    this.acmx = BinaryHelper.idg(reader);
    this.acmy = BinaryHelper.idg(reader);
    this.acmz = BinaryHelper.idg(reader);
    this.acna = BinaryHelper.idg(reader);
    this.acnb = BinaryHelper.idg(reader);
    this.acnc = BinaryHelper.idg(reader);
    this.acnd = BinaryHelper.idg(reader);
    this.acne = BinaryHelper.idg(reader);
    this.acnf = BinaryHelper.idg(reader);
    this.acng = BinaryHelper.idg(reader);
    this.acnh = BinaryHelper.idg(reader);
    this.acni = BinaryHelper.idg(reader);
    this.acnj = BinaryHelper.idg(reader);
  }

  /// <summary>
  /// Writes the 56 values in the order ReadPairsVersion257 read them.
  /// </summary>
  private void WritePairsVersion257(BinaryWriter writer)
  {
    BinaryHelper.idf(writer, this.aclg);
    BinaryHelper.idf(writer, this.aclh);
    BinaryHelper.idf(writer, this.acli);
    BinaryHelper.idf(writer, this.aclj);
    BinaryHelper.idf(writer, this.aclk);
    BinaryHelper.idf(writer, this.acll);
    BinaryHelper.idf(writer, this.aclm);
    BinaryHelper.idf(writer, this.acln);
    BinaryHelper.idf(writer, this.aclo);
    BinaryHelper.idf(writer, this.aclp);
    BinaryHelper.idf(writer, this.aclq);
    BinaryHelper.idf(writer, this.aclr);
    BinaryHelper.idf(writer, this.acls);
    BinaryHelper.idf(writer, this.aclt);
    BinaryHelper.idf(writer, this.aclu);
    BinaryHelper.idf(writer, this.aclv);
    BinaryHelper.idf(writer, this.aclw);
    BinaryHelper.idf(writer, this.aclx);
    BinaryHelper.idf(writer, this.acly);
    BinaryHelper.idf(writer, this.aclz);
    BinaryHelper.idf(writer, this.acma);
    BinaryHelper.idf(writer, this.acmb);
    BinaryHelper.idf(writer, this.acmc);
    BinaryHelper.idf(writer, this.acmd);
    BinaryHelper.idf(writer, this.acme);
    BinaryHelper.idf(writer, this.acmf);
    BinaryHelper.idf(writer, this.acmg);
    BinaryHelper.idf(writer, this.acmh);
    BinaryHelper.idf(writer, this.acmi);
    BinaryHelper.idf(writer, this.acmj);
    BinaryHelper.idf(writer, this.acmk);
    BinaryHelper.idf(writer, this.acml);
    BinaryHelper.idf(writer, this.acmm);
    BinaryHelper.idf(writer, this.acmn);
    BinaryHelper.idf(writer, this.acmo);
    BinaryHelper.idf(writer, this.acmp);
    BinaryHelper.idf(writer, this.acmq);
    BinaryHelper.idf(writer, this.acmr);
    BinaryHelper.idf(writer, this.acms);
    BinaryHelper.idf(writer, this.acmt);
    BinaryHelper.idf(writer, this.acmu);
    BinaryHelper.idf(writer, this.acmv);
    BinaryHelper.idf(writer, this.acmw);
    BinaryHelper.idf(writer, this.acmx);
    BinaryHelper.idf(writer, this.acmy);
    BinaryHelper.idf(writer, this.acmz);
    BinaryHelper.idf(writer, this.acna);
    BinaryHelper.idf(writer, this.acnb);
    BinaryHelper.idf(writer, this.acnc);
    BinaryHelper.idf(writer, this.acnd);
    BinaryHelper.idf(writer, this.acne);
    BinaryHelper.idf(writer, this.acnf);
    BinaryHelper.idf(writer, this.acng);
    BinaryHelper.idf(writer, this.acnh);
    BinaryHelper.idf(writer, this.acni);
    BinaryHelper.idf(writer, this.acnj);
  }

  /// <summary>
  /// Reads another 56 values, acnk through acpn, through BinaryHelper.idg. This happens only when
  /// acby is at least 268, so the 217 and 257 groups always come before it.
  /// </summary>
  private void ReadPairsVersion268(BinaryReader reader)
  {
    this.acnk = BinaryHelper.idg(reader);
    this.acnl = BinaryHelper.idg(reader);
    this.acnm = BinaryHelper.idg(reader);
    this.acnn = BinaryHelper.idg(reader);
    this.acno = BinaryHelper.idg(reader);
    this.acnp = BinaryHelper.idg(reader);
    this.acnq = BinaryHelper.idg(reader);
    this.acnr = BinaryHelper.idg(reader);
    this.acns = BinaryHelper.idg(reader);
    this.acnt = BinaryHelper.idg(reader);
    this.acnu = BinaryHelper.idg(reader);
    this.acnv = BinaryHelper.idg(reader);
    this.acnw = BinaryHelper.idg(reader);
    this.acnx = BinaryHelper.idg(reader);
    this.acny = BinaryHelper.idg(reader);
    this.acnz = BinaryHelper.idg(reader);
    this.acoa = BinaryHelper.idg(reader);
    this.acob = BinaryHelper.idg(reader);
    this.acoc = BinaryHelper.idg(reader);
    this.acod = BinaryHelper.idg(reader);
    this.acoe = BinaryHelper.idg(reader);
    this.acof = BinaryHelper.idg(reader);
    this.acog = BinaryHelper.idg(reader);
    this.acoh = BinaryHelper.idg(reader);
    this.acoi = BinaryHelper.idg(reader);
    this.acoj = BinaryHelper.idg(reader);
    this.acok = BinaryHelper.idg(reader);
    this.acol = BinaryHelper.idg(reader);
    this.acom = BinaryHelper.idg(reader);
    this.acon = BinaryHelper.idg(reader);
    this.acoo = BinaryHelper.idg(reader);
    this.acop = BinaryHelper.idg(reader);
    this.acoq = BinaryHelper.idg(reader);
    this.acor = BinaryHelper.idg(reader);
    this.acos = BinaryHelper.idg(reader);
    this.acot = BinaryHelper.idg(reader);
    this.acou = BinaryHelper.idg(reader);
    this.acov = BinaryHelper.idg(reader);
    this.acow = BinaryHelper.idg(reader);
    this.acox = BinaryHelper.idg(reader);
    this.acoy = BinaryHelper.idg(reader);
    this.acoz = BinaryHelper.idg(reader);
    this.acpa = BinaryHelper.idg(reader);
    this.acpb = BinaryHelper.idg(reader);
    this.acpc = BinaryHelper.idg(reader);
    this.acpd = BinaryHelper.idg(reader);
    this.acpe = BinaryHelper.idg(reader);
    this.acpf = BinaryHelper.idg(reader);
    this.acpg = BinaryHelper.idg(reader);
    this.acph = BinaryHelper.idg(reader);
    this.acpi = BinaryHelper.idg(reader);
    this.acpj = BinaryHelper.idg(reader);
    this.acpk = BinaryHelper.idg(reader);
    this.acpl = BinaryHelper.idg(reader);
    this.acpm = BinaryHelper.idg(reader);
    this.acpn = BinaryHelper.idg(reader);
  }

  /// <summary>
  /// Writes the 56 values in the order ReadPairsVersion268 read them.
  /// </summary>
  private void WritePairsVersion268(BinaryWriter writer)
  {
    BinaryHelper.idf(writer, this.acnk);
    BinaryHelper.idf(writer, this.acnl);
    BinaryHelper.idf(writer, this.acnm);
    BinaryHelper.idf(writer, this.acnn);
    BinaryHelper.idf(writer, this.acno);
    BinaryHelper.idf(writer, this.acnp);
    BinaryHelper.idf(writer, this.acnq);
    BinaryHelper.idf(writer, this.acnr);
    BinaryHelper.idf(writer, this.acns);
    BinaryHelper.idf(writer, this.acnt);
    BinaryHelper.idf(writer, this.acnu);
    BinaryHelper.idf(writer, this.acnv);
    BinaryHelper.idf(writer, this.acnw);
    BinaryHelper.idf(writer, this.acnx);
    BinaryHelper.idf(writer, this.acny);
    BinaryHelper.idf(writer, this.acnz);
    BinaryHelper.idf(writer, this.acoa);
    BinaryHelper.idf(writer, this.acob);
    BinaryHelper.idf(writer, this.acoc);
    BinaryHelper.idf(writer, this.acod);
    BinaryHelper.idf(writer, this.acoe);
    BinaryHelper.idf(writer, this.acof);
    BinaryHelper.idf(writer, this.acog);
    BinaryHelper.idf(writer, this.acoh);
    BinaryHelper.idf(writer, this.acoi);
    BinaryHelper.idf(writer, this.acoj);
    BinaryHelper.idf(writer, this.acok);
    BinaryHelper.idf(writer, this.acol);
    BinaryHelper.idf(writer, this.acom);
    BinaryHelper.idf(writer, this.acon);
    BinaryHelper.idf(writer, this.acoo);
    BinaryHelper.idf(writer, this.acop);
    BinaryHelper.idf(writer, this.acoq);
    BinaryHelper.idf(writer, this.acor);
    BinaryHelper.idf(writer, this.acos);
    BinaryHelper.idf(writer, this.acot);
    BinaryHelper.idf(writer, this.acou);
    BinaryHelper.idf(writer, this.acov);
    BinaryHelper.idf(writer, this.acow);
    BinaryHelper.idf(writer, this.acox);
    BinaryHelper.idf(writer, this.acoy);
    BinaryHelper.idf(writer, this.acoz);
    BinaryHelper.idf(writer, this.acpa);
    BinaryHelper.idf(writer, this.acpb);
    BinaryHelper.idf(writer, this.acpc);
    BinaryHelper.idf(writer, this.acpd);
    BinaryHelper.idf(writer, this.acpe);
    BinaryHelper.idf(writer, this.acpf);
    BinaryHelper.idf(writer, this.acpg);
    BinaryHelper.idf(writer, this.acph);
    BinaryHelper.idf(writer, this.acpi);
    BinaryHelper.idf(writer, this.acpj);
    BinaryHelper.idf(writer, this.acpk);
    BinaryHelper.idf(writer, this.acpl);
    BinaryHelper.idf(writer, this.acpm);
    BinaryHelper.idf(writer, this.acpn);
  }

  /// <summary>
  /// Reads the final 152 raw bytes into acpo, only when acby is at least 274. If the stream ends
  /// early, the array is shorter, as with ReadBytes elsewhere.
  /// </summary>
  private void ReadTrailerVersion274(BinaryReader reader) => this.acpo = reader.ReadBytes(152 /*0x98*/);

  /// <summary>
  /// Writes acpo as is. If acby is 274 or more but acpo was never assigned, for example on an
  /// instance whose read took the lower-acby path, BinaryWriter.Write throws ArgumentNullException.
  /// </summary>
  private void WriteTrailerVersion274(BinaryWriter writer) => writer.Write(this.acpo);

  /// <summary>
  /// Fills the whole record from the reader in one pass. The fixed part runs first: header, then
  /// acci, short block, accl, long block, accx, and the 186-value run. Then up to four gated
  /// sections follow, each tested against acby, which ReadHeader has already filled.
  /// </summary>
  protected override void ReadContent(BinaryReader reader)
  {
    this.ReadHeader(reader);
    // acci, accl and accx are single values read between the blocks. Their places here must match
    // the idf calls at the same points in WriteContent.
    this.acci = BinaryHelper.idh(reader);
    this.ReadShortValues(reader);
    this.accl = BinaryHelper.idh(reader);
    this.ReadLongValues(reader);
    this.accx = BinaryHelper.idh(reader);
    this.ReadOffsetPairs(reader);
    // The four tests are independent but rise in value, so they act as cumulative levels. For
    // example, acby = 260 reads the 217 and 257 groups and skips the 268 group and the trailer.
    // acby = 216 reads none of them, and acby = 300 reads all four.
    if (this.acby >= 217)
      this.ReadPairsVersion217(reader);
    if (this.acby >= 257)
      this.ReadPairsVersion257(reader);
    if (this.acby >= 268)
      this.ReadPairsVersion268(reader);
    // With acby at 274 or more, the record ends with the 152-byte trailer. Below that, the last
    // bytes consumed belong to the highest group whose threshold was met.
    if (this.acby >= 274)
      this.ReadTrailerVersion274(reader);
  }

  /// <summary>
  /// Emits the record in exactly the order ReadContent consumed it. Each read call has its
  /// counterpart here: idf for idh and idg values, and BinaryWriter.Write for Int32 values, single
  /// bytes and byte arrays.
  /// </summary>
  protected override void WriteContent(BinaryWriter writer)
  {
    this.WriteHeader(writer);
    BinaryHelper.idf(writer, this.acci);
    this.WriteShortValues(writer);
    BinaryHelper.idf(writer, this.accl);
    this.WriteLongValues(writer);
    BinaryHelper.idf(writer, this.accx);
    this.WriteOffsetPairs(writer);
    // These tests use acby as it is at write time, not as it was at read time. Changing acby
    // between a read and a write changes which groups are emitted, and the output then carries
    // fields the read never filled.
    if (this.acby >= 217)
      this.WritePairsVersion217(writer);
    if (this.acby >= 257)
      this.WritePairsVersion257(writer);
    if (this.acby >= 268)
      this.WritePairsVersion268(writer);
    if (this.acby >= 274)
      this.WriteTrailerVersion274(writer);
  }

  /// <summary>
  /// For each of 44 values from the 186-value run, adds delta when the value is strictly greater
  /// than position. Other values are left alone. For example, with position 1000 and delta 64, acdy
  /// = 1200 becomes 1264, acec = 1000 stays 1000, and acee = 400 stays 400. A negative delta such
  /// as -64 turns 1010 into 946, below position, with no clamp or range check.
  /// </summary>
  public void AdvanceCounters(long position, long delta)
  {
    // The comparison is strict, so a value equal to position is never moved. Every test uses the
    // original position, and each field is handled independently of the others.
    if (this.acdy > position)
      this.acdy += delta;
    if (this.acec > position)
      this.acec += delta;
    if (this.acee > position)
      this.acee += delta;
    if (this.aceg > position)
      this.aceg += delta;
    if (this.acei > position)
      this.acei += delta;
    if (this.acek > position)
      this.acek += delta;
    if (this.acem > position)
      this.acem += delta;
    if (this.aceo > position)
      this.aceo += delta;
    if (this.aceq > position)
      this.aceq += delta;
    if (this.aces > position)
      this.aces += delta;
    if (this.aceu > position)
      this.aceu += delta;
    if (this.acew > position)
      this.acew += delta;
    if (this.acey > position)
      this.acey += delta;
    if (this.acfa > position)
      this.acfa += delta;
    if (this.acfc > position)
      this.acfc += delta;
    if (this.acfe > position)
      this.acfe += delta;
    if (this.acfg > position)
      this.acfg += delta;
    if (this.acfi > position)
      this.acfi += delta;
    if (this.acfk > position)
      this.acfk += delta;
    if (this.acfm > position)
      this.acfm += delta;
    // The set is not every even index of the run. acfo, acfq and acfs, between acfm and acfu, are
    // skipped, as are several other stretches further on.
    if (this.acfu > position)
      this.acfu += delta;
    if (this.acga > position)
      this.acga += delta;
    if (this.acgc > position)
      this.acgc += delta;
    if (this.acge > position)
      this.acge += delta;
    if (this.acgg > position)
      this.acgg += delta;
    if (this.acgi > position)
      this.acgi += delta;
    if (this.acgq > position)
      this.acgq += delta;
    if (this.acgu > position)
      this.acgu += delta;
    if (this.acgw > position)
      this.acgw += delta;
    if (this.acgy > position)
      this.acgy += delta;
    if (this.acha > position)
      this.acha += delta;
    if (this.achc > position)
      this.achc += delta;
    if (this.ache > position)
      this.ache += delta;
    if (this.achi > position)
      this.achi += delta;
    if (this.achm > position)
      this.achm += delta;
    if (this.acho > position)
      this.acho += delta;
    if (this.achs > position)
      this.achs += delta;
    if (this.acig > position)
      this.acig += delta;
    if (this.acii > position)
      this.acii += delta;
    if (this.acim > position)
      this.acim += delta;
    if (this.aciq > position)
      this.aciq += delta;
    if (this.acjk > position)
      this.acjk += delta;
    if (this.acjm > position)
      this.acjm += delta;
    // acjy, at index 182, is the last value adjusted. No header value, no long-block value and no
    // field from the groups gated at 217, 257, 268 or 274 is changed by this method.
    if (this.acjy > position)
      this.acjy += delta;
  }
}
