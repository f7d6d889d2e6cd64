using System.IO;

internal class ArchiveEntry : RecordBase2
{
  /// <summary>
  /// Bit 512 of abem holds the hidden flag. Setting or clearing the flag changes only that bit, so
  /// the other flags that share abem keep their values.
  /// </summary>
  public bool IsHidden
  {
    get
    {
      return (this.abem & 512) == 512;
    }
    set
    {
      // 65023 is every bit of the low 16 except 512, so this clears the hidden bit and leaves the
      // rest of the low half as it was.
      if (value)
        this.abem |= 512;
      else
        this.abem &= 65023;
    }
  }

  /// <summary>
  /// The header is the first part of the payload. It holds seven fields handled by the shared
  /// helper, then a four-byte integer, two single bytes and a 12-byte block. WriteHeader must keep
  /// the same order.
  /// </summary>
  private void ReadHeader(BinaryReader reader)
  {
    this.abeh = BinaryHelpers.hvx(reader);
    this.abei = BinaryHelpers.hvx(reader);
    this.abej = BinaryHelpers.hvx(reader);
    this.abek = BinaryHelpers.hvx(reader);
    this.abel = BinaryHelpers.hvx(reader);
    this.abem = BinaryHelpers.hvx(reader);
    this.aben = BinaryHelpers.hvx(reader);
    this.abeo = reader.ReadInt32();
    this.abep = reader.ReadByte();
    this.abeq = reader.ReadByte();
    // ReadBytes may return fewer than 12 bytes at the end of the stream. The array is then written
    // back at that shorter length, which moves every later field.
    this.aber = reader.ReadBytes(12);
  }

  /// <summary>
  /// Writes the header fields in the order ReadHeader reads them.
  /// </summary>
  private void WriteHeader(BinaryWriter writer)
  {
    BinaryHelpers.hvv(writer, this.abeh);
    BinaryHelpers.hvv(writer, this.abei);
    BinaryHelpers.hvv(writer, this.abej);
    BinaryHelpers.hvv(writer, this.abek);
    BinaryHelpers.hvv(writer, this.abel);
    BinaryHelpers.hvv(writer, this.abem);
    BinaryHelpers.hvv(writer, this.aben);
    writer.Write(this.abeo);
    writer.Write(this.abep);
    writer.Write(this.abeq);
    // aber is written at whatever length it has. The layout expects 12 bytes, so an array of
    // another length moves every later field.
    writer.Write(this.aber);
  }

  /// <summary>
  /// The identity block is a 26-byte block followed by one field handled by the helper.
  /// </summary>
  private void ReadIdentity(BinaryReader reader)
  {
    this.abet = reader.ReadBytes(26);
    this.abeu = BinaryHelpers.hvx(reader);
  }

  private void WriteIdentity(BinaryWriter writer)
  {
    // abet must hold 26 bytes to keep the later fields aligned.
    writer.Write(this.abet);
    BinaryHelpers.hvv(writer, this.abeu);
  }

  /// <summary>
  /// The sizes block is one helper-read field, an 8-byte block, eight four-byte integers and a
  /// 44-byte block, in that order.
  /// </summary>
  private void ReadSizes(BinaryReader reader)
  {
    this.abew = BinaryHelpers.hvw(reader);
    this.abex = reader.ReadBytes(8);
    this.abey = reader.ReadInt32();
    this.abez = reader.ReadInt32();
    this.abfa = reader.ReadInt32();
    this.abfb = reader.ReadInt32();
    this.abfc = reader.ReadInt32();
    this.abfd = reader.ReadInt32();
    this.abfe = reader.ReadInt32();
    this.abff = reader.ReadInt32();
    // The 44 bytes are kept as they were read, so a record that is read and saved again keeps them
    // unchanged.
    this.abfg = reader.ReadBytes(44);
  }

  /// <summary>
  /// Writes the sizes block in the order ReadSizes reads it. The two byte arrays must keep their 8-
  /// and 44-byte lengths.
  /// </summary>
  private void WriteSizes(BinaryWriter writer)
  {
    BinaryHelpers.hvv(writer, this.abew);
    writer.Write(this.abex);
    writer.Write(this.abey);
    writer.Write(this.abez);
    writer.Write(this.abfa);
    writer.Write(this.abfb);
    writer.Write(this.abfc);
    writer.Write(this.abfd);
    writer.Write(this.abfe);
    writer.Write(this.abff);
    writer.Write(this.abfg);
  }

  /// <summary>
  /// The base offset group is present in every version. The field order here is the order in the
  /// stream, and WriteOffsets must list the same fields in the same sequence.
  /// </summary>
  private void ReadOffsets(BinaryReader reader)
  {
    this.abfi = BinaryHelpers.hvw(reader);
    this.abfj = BinaryHelpers.hvw(reader);
    this.abfk = BinaryHelpers.hvw(reader);
    this.abfl = BinaryHelpers.hvw(reader);
    this.abfm = BinaryHelpers.hvw(reader);
    this.abfn = BinaryHelpers.hvw(reader);
    this.abfo = BinaryHelpers.hvw(reader);
    this.abfp = BinaryHelpers.hvw(reader);
    this.abfq = BinaryHelpers.hvw(reader);
    this.abfr = BinaryHelpers.hvw(reader);
    this.abfs = BinaryHelpers.hvw(reader);
    this.abft = BinaryHelpers.hvw(reader);
    this.abfu = BinaryHelpers.hvw(reader);
    this.abfv = BinaryHelpers.hvw(reader);
    this.abfw = BinaryHelpers.hvw(reader);
    this.abfx = BinaryHelpers.hvw(reader);
    this.abfy = BinaryHelpers.hvw(reader);
    this.abfz = BinaryHelpers.hvw(reader);
    this.abga = BinaryHelpers.hvw(reader);
    this.abgb = BinaryHelpers.hvw(reader);
    this.abgc = BinaryHelpers.hvw(reader);
    this.abgd = BinaryHelpers.hvw(reader);
    this.abge = BinaryHelpers.hvw(reader);
    this.abgf = BinaryHelpers.hvw(reader);
    this.abgg = BinaryHelpers.hvw(reader);
    this.abgh = BinaryHelpers.hvw(reader);
    this.abgi = BinaryHelpers.hvw(reader);
    this.abgj = BinaryHelpers.hvw(reader);
    this.abgk = BinaryHelpers.hvw(reader);
    this.abgl = BinaryHelpers.hvw(reader);
    this.abgm = BinaryHelpers.hvw(reader);
    this.abgn = BinaryHelpers.hvw(reader);
    this.abgo = BinaryHelpers.hvw(reader);
    this.abgp = BinaryHelpers.hvw(reader);
    this.abgq = BinaryHelpers.hvw(reader);
    this.abgr = BinaryHelpers.hvw(reader);
    this.abgs = BinaryHelpers.hvw(reader);
    this.abgt = BinaryHelpers.hvw(reader);
    this.abgu = BinaryHelpers.hvw(reader);
    this.abgv = BinaryHelpers.hvw(reader);
    this.abgw = BinaryHelpers.hvw(reader);
    this.abgx = BinaryHelpers.hvw(reader);
    this.abgy = BinaryHelpers.hvw(reader);
    this.abgz = BinaryHelpers.hvw(reader);
    this.abha = BinaryHelpers.hvw(reader);
    this.abhb = BinaryHelpers.hvw(reader);
    this.abhc = BinaryHelpers.hvw(reader);
    this.abhd = BinaryHelpers.hvw(reader);
    this.abhe = BinaryHelpers.hvw(reader);
    this.abhf = BinaryHelpers.hvw(reader);
    this.abhg = BinaryHelpers.hvw(reader);
    this.abhh = BinaryHelpers.hvw(reader);
    this.abhi = BinaryHelpers.hvw(reader);
    this.abhj = BinaryHelpers.hvw(reader);
    this.abhk = BinaryHelpers.hvw(reader);
    this.abhl = BinaryHelpers.hvw(reader);
    this.abhm = BinaryHelpers.hvw(reader);
    this.abhn = BinaryHelpers.hvw(reader);
    this.abho = BinaryHelpers.hvw(reader);
    this.abhp = BinaryHelpers.hvw(reader);
    this.abhq = BinaryHelpers.hvw(reader);
    this.abhr = BinaryHelpers.hvw(reader);
    this.abhs = BinaryHelpers.hvw(reader);
    this.abht = BinaryHelpers.hvw(reader);
    this.abhu = BinaryHelpers.hvw(reader);
    this.abhv = BinaryHelpers.hvw(reader);
    this.abhw = BinaryHelpers.hvw(reader);
    this.abhx = BinaryHelpers.hvw(reader);
    this.abhy = BinaryHelpers.hvw(reader);
    this.abhz = BinaryHelpers.hvw(reader);
    this.abia = BinaryHelpers.hvw(reader);
    this.abib = BinaryHelpers.hvw(reader);
    this.abic = BinaryHelpers.hvw(reader);
    this.abid = BinaryHelpers.hvw(reader);
    this.abie = BinaryHelpers.hvw(reader);
    this.abif = BinaryHelpers.hvw(reader);
    this.abig = BinaryHelpers.hvw(reader);
    this.abih = BinaryHelpers.hvw(reader);
    this.abii = BinaryHelpers.hvw(reader);
    this.abij = BinaryHelpers.hvw(reader);
    this.abik = BinaryHelpers.hvw(reader);
    this.abil = BinaryHelpers.hvw(reader);
    this.abim = BinaryHelpers.hvw(reader);
    this.abin = BinaryHelpers.hvw(reader);
    this.abio = BinaryHelpers.hvw(reader);
    this.abip = BinaryHelpers.hvw(reader);
    this.abiq = BinaryHelpers.hvw(reader);
    this.abir = BinaryHelpers.hvw(reader);
    this.abis = BinaryHelpers.hvw(reader);
    this.abit = BinaryHelpers.hvw(reader);
    this.abiu = BinaryHelpers.hvw(reader);
    this.abiv = BinaryHelpers.hvw(reader);
    this.abiw = BinaryHelpers.hvw(reader);
    this.abix = BinaryHelpers.hvw(reader);
    this.abiy = BinaryHelpers.hvw(reader);
    this.abiz = BinaryHelpers.hvw(reader);
    this.abja = BinaryHelpers.hvw(reader);
    this.abjb = BinaryHelpers.hvw(reader);
    this.abjc = BinaryHelpers.hvw(reader);
    this.abjd = BinaryHelpers.hvw(reader);
    this.abje = BinaryHelpers.hvw(reader);
    this.abjf = BinaryHelpers.hvw(reader);
    this.abjg = BinaryHelpers.hvw(reader);
    this.abjh = BinaryHelpers.hvw(reader);
    this.abji = BinaryHelpers.hvw(reader);
    this.abjj = BinaryHelpers.hvw(reader);
    this.abjk = BinaryHelpers.hvw(reader);
    this.abjl = BinaryHelpers.hvw(reader);
    this.abjm = BinaryHelpers.hvw(reader);
    this.abjn = BinaryHelpers.hvw(reader);
    this.abjo = BinaryHelpers.hvw(reader);
    this.abjp = BinaryHelpers.hvw(reader);
    this.abjq = BinaryHelpers.hvw(reader);
    this.abjr = BinaryHelpers.hvw(reader);
    this.abjs = BinaryHelpers.hvw(reader);
    this.abjt = BinaryHelpers.hvw(reader);
    this.abju = BinaryHelpers.hvw(reader);
    this.abjv = BinaryHelpers.hvw(reader);
    this.abjw = BinaryHelpers.hvw(reader);
    this.abjx = BinaryHelpers.hvw(reader);
    this.abjy = BinaryHelpers.hvw(reader);
    this.abjz = BinaryHelpers.hvw(reader);
    this.abka = BinaryHelpers.hvw(reader);
    this.abkb = BinaryHelpers.hvw(reader);
    this.abkc = BinaryHelpers.hvw(reader);
    this.abkd = BinaryHelpers.hvw(reader);
    this.abke = BinaryHelpers.hvw(reader);
    this.abkf = BinaryHelpers.hvw(reader);
    this.abkg = BinaryHelpers.hvw(reader);
    this.abkh = BinaryHelpers.hvw(reader);
    this.abki = BinaryHelpers.hvw(reader);
    this.abkj = BinaryHelpers.hvw(reader);
    this.abkk = BinaryHelpers.hvw(reader);
    this.abkl = BinaryHelpers.hvw(reader);
    this.abkm = BinaryHelpers.hvw(reader);
    this.abkn = BinaryHelpers.hvw(reader);
    this.abko = BinaryHelpers.hvw(reader);
    this.abkp = BinaryHelpers.hvw(reader);
    this.abkq = BinaryHelpers.hvw(reader);
    this.abkr = BinaryHelpers.hvw(reader);
    this.abks = BinaryHelpers.hvw(reader);
    this.abkt = BinaryHelpers.hvw(reader);
    this.abku = BinaryHelpers.hvw(reader);
    this.abkv = BinaryHelpers.hvw(reader);
    this.abkw = BinaryHelpers.hvw(reader);
    this.abkx = BinaryHelpers.hvw(reader);
    this.abky = BinaryHelpers.hvw(reader);
    this.abkz = BinaryHelpers.hvw(reader);
    this.abla = BinaryHelpers.hvw(reader);
    this.ablb = BinaryHelpers.hvw(reader);
    this.ablc = BinaryHelpers.hvw(reader);
    this.abld = BinaryHelpers.hvw(reader);
    this.able = BinaryHelpers.hvw(reader);
    this.ablf = BinaryHelpers.hvw(reader);
    this.ablg = BinaryHelpers.hvw(reader);
    this.ablh = BinaryHelpers.hvw(reader);
    this.abli = BinaryHelpers.hvw(reader);
    this.ablj = BinaryHelpers.hvw(reader);
    this.ablk = BinaryHelpers.hvw(reader);
    this.abll = BinaryHelpers.hvw(reader);
    this.ablm = BinaryHelpers.hvw(reader);
    this.abln = BinaryHelpers.hvw(reader);
    this.ablo = BinaryHelpers.hvw(reader);
    this.ablp = BinaryHelpers.hvw(reader);
    this.ablq = BinaryHelpers.hvw(reader);
    this.ablr = BinaryHelpers.hvw(reader);
    this.abls = BinaryHelpers.hvw(reader);
    this.ablt = BinaryHelpers.hvw(reader);
    this.ablu = BinaryHelpers.hvw(reader);
    this.ablv = BinaryHelpers.hvw(reader);
    this.ablw = BinaryHelpers.hvw(reader);
    this.ablx = BinaryHelpers.hvw(reader);
    this.ably = BinaryHelpers.hvw(reader);
    this.ablz = BinaryHelpers.hvw(reader);
    this.abma = BinaryHelpers.hvw(reader);
    this.abmb = BinaryHelpers.hvw(reader);
    this.abmc = BinaryHelpers.hvw(reader);
    this.abmd = BinaryHelpers.hvw(reader);
    this.abme = BinaryHelpers.hvw(reader);
    this.abmf = BinaryHelpers.hvw(reader);
    this.abmg = BinaryHelpers.hvw(reader);
    this.abmh = BinaryHelpers.hvw(reader);
    this.abmi = BinaryHelpers.hvw(reader);
    this.abmj = BinaryHelpers.hvw(reader);
    this.abmk = BinaryHelpers.hvw(reader);
    this.abml = BinaryHelpers.hvw(reader);
  }

  /// <summary>
  /// Writes the base offset group in the same order ReadOffsets reads it. If a field is added or
  /// removed here and not there, every later field moves.
  /// </summary>
  private void WriteOffsets(BinaryWriter writer)
  {
    BinaryHelpers.hvv(writer, this.abfi);
    BinaryHelpers.hvv(writer, this.abfj);
    BinaryHelpers.hvv(writer, this.abfk);
    BinaryHelpers.hvv(writer, this.abfl);
    BinaryHelpers.hvv(writer, this.abfm);
    BinaryHelpers.hvv(writer, this.abfn);
    BinaryHelpers.hvv(writer, this.abfo);
    BinaryHelpers.hvv(writer, this.abfp);
    BinaryHelpers.hvv(writer, this.abfq);
    BinaryHelpers.hvv(writer, this.abfr);
    BinaryHelpers.hvv(writer, this.abfs);
    BinaryHelpers.hvv(writer, this.abft);
    BinaryHelpers.hvv(writer, this.abfu);
    BinaryHelpers.hvv(writer, this.abfv);
    BinaryHelpers.hvv(writer, this.abfw);
    BinaryHelpers.hvv(writer, this.abfx);
    BinaryHelpers.hvv(writer, this.abfy);
    BinaryHelpers.hvv(writer, this.abfz);
    BinaryHelpers.hvv(writer, this.abga);
    BinaryHelpers.hvv(writer, this.abgb);
    BinaryHelpers.hvv(writer, this.abgc);
    BinaryHelpers.hvv(writer, this.abgd);
    BinaryHelpers.hvv(writer, this.abge);
    BinaryHelpers.hvv(writer, this.abgf);
    BinaryHelpers.hvv(writer, this.abgg);
    BinaryHelpers.hvv(writer, this.abgh);
    BinaryHelpers.hvv(writer, this.abgi);
    BinaryHelpers.hvv(writer, this.abgj);
    BinaryHelpers.hvv(writer, this.abgk);
    BinaryHelpers.hvv(writer, this.abgl);
    BinaryHelpers.hvv(writer, this.abgm);
    BinaryHelpers.hvv(writer, this.abgn);
    BinaryHelpers.hvv(writer, this.abgo);
    BinaryHelpers.hvv(writer, this.abgp);
    BinaryHelpers.hvv(writer, this.abgq);
    BinaryHelpers.hvv(writer, this.abgr);
    BinaryHelpers.hvv(writer, this.abgs);
    BinaryHelpers.hvv(writer, this.abgt);
    BinaryHelpers.hvv(writer, this.abgu);
    BinaryHelpers.hvv(writer, this.abgv);
    BinaryHelpers.hvv(writer, this.abgw);
    BinaryHelpers.hvv(writer, this.abgx);
    BinaryHelpers.hvv(writer, this.abgy);
    BinaryHelpers.hvv(writer, this.abgz);
    BinaryHelpers.hvv(writer, this.abha);
    BinaryHelpers.hvv(writer, this.abhb);
    BinaryHelpers.hvv(writer, this.abhc);
    BinaryHelpers.hvv(writer, this.abhd);
    BinaryHelpers.hvv(writer, this.abhe);
    BinaryHelpers.hvv(writer, this.abhf);
    BinaryHelpers.hvv(writer, this.abhg);
    BinaryHelpers.hvv(writer, this.abhh);
    BinaryHelpers.hvv(writer, this.abhi);
    BinaryHelpers.hvv(writer, this.abhj);
    BinaryHelpers.hvv(writer, this.abhk);
    BinaryHelpers.hvv(writer, this.abhl);
    BinaryHelpers.hvv(writer, this.abhm);
    BinaryHelpers.hvv(writer, this.abhn);
    BinaryHelpers.hvv(writer, this.abho);
    BinaryHelpers.hvv(writer, this.abhp);
    BinaryHelpers.hvv(writer, this.abhq);
    BinaryHelpers.hvv(writer, this.abhr);
    BinaryHelpers.hvv(writer, this.abhs);
    BinaryHelpers.hvv(writer, this.abht);
    BinaryHelpers.hvv(writer, this.abhu);
    BinaryHelpers.hvv(writer, this.abhv);
    BinaryHelpers.hvv(writer, this.abhw);
    BinaryHelpers.hvv(writer, this.abhx);
    BinaryHelpers.hvv(writer, this.abhy);
    BinaryHelpers.hvv(writer, this.abhz);
    BinaryHelpers.hvv(writer, this.abia);
    BinaryHelpers.hvv(writer, this.abib);
    BinaryHelpers.hvv(writer, this.abic);
    BinaryHelpers.hvv(writer, this.abid);
    BinaryHelpers.hvv(writer, this.abie);
    BinaryHelpers.hvv(writer, this.abif);
    BinaryHelpers.hvv(writer, this.abig);
    BinaryHelpers.hvv(writer, this.abih);
    BinaryHelpers.hvv(writer, this.abii);
    BinaryHelpers.hvv(writer, this.abij);
    BinaryHelpers.hvv(writer, this.abik);
    BinaryHelpers.hvv(writer, this.abil);
    BinaryHelpers.hvv(writer, this.abim);
    BinaryHelpers.hvv(writer, this.abin);
    BinaryHelpers.hvv(writer, this.abio);
    BinaryHelpers.hvv(writer, this.abip);
    BinaryHelpers.hvv(writer, this.abiq);
    BinaryHelpers.hvv(writer, this.abir);
    BinaryHelpers.hvv(writer, this.abis);
    BinaryHelpers.hvv(writer, this.abit);
    BinaryHelpers.hvv(writer, this.abiu);
    BinaryHelpers.hvv(writer, this.abiv);
    BinaryHelpers.hvv(writer, this.abiw);
    BinaryHelpers.hvv(writer, this.abix);
    BinaryHelpers.hvv(writer, this.abiy);
    BinaryHelpers.hvv(writer, this.abiz);
    BinaryHelpers.hvv(writer, this.abja);
    BinaryHelpers.hvv(writer, this.abjb);
    BinaryHelpers.hvv(writer, this.abjc);
    BinaryHelpers.hvv(writer, this.abjd);
    BinaryHelpers.hvv(writer, this.abje);
    BinaryHelpers.hvv(writer, this.abjf);
    BinaryHelpers.hvv(writer, this.abjg);
    BinaryHelpers.hvv(writer, this.abjh);
    BinaryHelpers.hvv(writer, this.abji);
    BinaryHelpers.hvv(writer, this.abjj);
    BinaryHelpers.hvv(writer, this.abjk);
    BinaryHelpers.hvv(writer, this.abjl);
    BinaryHelpers.hvv(writer, this.abjm);
    BinaryHelpers.hvv(writer, this.abjn);
    BinaryHelpers.hvv(writer, this.abjo);
    BinaryHelpers.hvv(writer, this.abjp);
    BinaryHelpers.hvv(writer, this.abjq);
    BinaryHelpers.hvv(writer, this.abjr);
    BinaryHelpers.hvv(writer, this.abjs);
    BinaryHelpers.hvv(writer, this.abjt);
    BinaryHelpers.hvv(writer, this.abju);
    BinaryHelpers.hvv(writer, this.abjv);
    BinaryHelpers.hvv(writer, this.abjw);
    BinaryHelpers.hvv(writer, this.abjx);
    BinaryHelpers.hvv(writer, this.abjy);
    BinaryHelpers.hvv(writer, this.abjz);
    BinaryHelpers.hvv(writer, this.abka);
    BinaryHelpers.hvv(writer, this.abkb);
    BinaryHelpers.hvv(writer, this.abkc);
    BinaryHelpers.hvv(writer, this.abkd);
    BinaryHelpers.hvv(writer, this.abke);
    BinaryHelpers.hvv(writer, this.abkf);
    BinaryHelpers.hvv(writer, this.abkg);
    BinaryHelpers.hvv(writer, this.abkh);
    BinaryHelpers.hvv(writer, this.abki);
    BinaryHelpers.hvv(writer, this.abkj);
    BinaryHelpers.hvv(writer, this.abkk);
    BinaryHelpers.hvv(writer, this.abkl);
    BinaryHelpers.hvv(writer, this.abkm);
    BinaryHelpers.hvv(writer, this.abkn);
    BinaryHelpers.hvv(writer, this.abko);
    BinaryHelpers.hvv(writer, this.abkp);
    BinaryHelpers.hvv(writer, this.abkq);
    BinaryHelpers.hvv(writer, this.abkr);
    BinaryHelpers.hvv(writer, this.abks);
    BinaryHelpers.hvv(writer, this.abkt);
    BinaryHelpers.hvv(writer, this.abku);
    BinaryHelpers.hvv(writer, this.abkv);
    BinaryHelpers.hvv(writer, this.abkw);
    BinaryHelpers.hvv(writer, this.abkx);
    BinaryHelpers.hvv(writer, this.abky);
    BinaryHelpers.hvv(writer, this.abkz);
    BinaryHelpers.hvv(writer, this.abla);
    BinaryHelpers.hvv(writer, this.ablb);
    BinaryHelpers.hvv(writer, this.ablc);
    BinaryHelpers.hvv(writer, this.abld);
    BinaryHelpers.hvv(writer, this.able);
    BinaryHelpers.hvv(writer, this.ablf);
    BinaryHelpers.hvv(writer, this.ablg);
    BinaryHelpers.hvv(writer, this.ablh);
    BinaryHelpers.hvv(writer, this.abli);
    BinaryHelpers.hvv(writer, this.ablj);
    BinaryHelpers.hvv(writer, this.ablk);
    BinaryHelpers.hvv(writer, this.abll);
    BinaryHelpers.hvv(writer, this.ablm);
    BinaryHelpers.hvv(writer, this.abln);
    BinaryHelpers.hvv(writer, this.ablo);
    BinaryHelpers.hvv(writer, this.ablp);
    BinaryHelpers.hvv(writer, this.ablq);
    BinaryHelpers.hvv(writer, this.ablr);
    BinaryHelpers.hvv(writer, this.abls);
    BinaryHelpers.hvv(writer, this.ablt);
    BinaryHelpers.hvv(writer, this.ablu);
    BinaryHelpers.hvv(writer, this.ablv);
    BinaryHelpers.hvv(writer, this.ablw);
    BinaryHelpers.hvv(writer, this.ablx);
    BinaryHelpers.hvv(writer, this.ably);
    BinaryHelpers.hvv(writer, this.ablz);
    BinaryHelpers.hvv(writer, this.abma);
    BinaryHelpers.hvv(writer, this.abmb);
    BinaryHelpers.hvv(writer, this.abmc);
    BinaryHelpers.hvv(writer, this.abmd);
    BinaryHelpers.hvv(writer, this.abme);
    BinaryHelpers.hvv(writer, this.abmf);
    BinaryHelpers.hvv(writer, this.abmg);
    BinaryHelpers.hvv(writer, this.abmh);
    BinaryHelpers.hvv(writer, this.abmi);
    BinaryHelpers.hvv(writer, this.abmj);
    BinaryHelpers.hvv(writer, this.abmk);
    BinaryHelpers.hvv(writer, this.abml);
  }

  /// <summary>
  /// This group is present only when abei is at least 217. It comes directly after the base
  /// offsets.
  /// </summary>
  private void ReadOffsetsV217(BinaryReader reader)
  {
    this.abmm = BinaryHelpers.hvw(reader);
    this.abmn = BinaryHelpers.hvw(reader);
    this.abmo = BinaryHelpers.hvw(reader);
    this.abmp = BinaryHelpers.hvw(reader);
    this.abmq = BinaryHelpers.hvw(reader);
    this.abmr = BinaryHelpers.hvw(reader);
    this.abms = BinaryHelpers.hvw(reader);
    this.abmt = BinaryHelpers.hvw(reader);
    this.abmu = BinaryHelpers.hvw(reader);
    this.abmv = BinaryHelpers.hvw(reader);
    this.abmw = BinaryHelpers.hvw(reader);
    this.abmx = BinaryHelpers.hvw(reader);
    this.abmy = BinaryHelpers.hvw(reader);
    this.abmz = BinaryHelpers.hvw(reader);
    this.abna = BinaryHelpers.hvw(reader);
    this.abnb = BinaryHelpers.hvw(reader);
    this.abnc = BinaryHelpers.hvw(reader);
    this.abnd = BinaryHelpers.hvw(reader);
    this.abne = BinaryHelpers.hvw(reader);
    this.abnf = BinaryHelpers.hvw(reader);
    this.abng = BinaryHelpers.hvw(reader);
    this.abnh = BinaryHelpers.hvw(reader);
    this.abni = BinaryHelpers.hvw(reader);
    this.abnj = BinaryHelpers.hvw(reader);
    this.abnk = BinaryHelpers.hvw(reader);
    this.abnl = BinaryHelpers.hvw(reader);
    this.abnm = BinaryHelpers.hvw(reader);
    this.abnn = BinaryHelpers.hvw(reader);
    this.abno = BinaryHelpers.hvw(reader);
    this.abnp = BinaryHelpers.hvw(reader);
  }

  /// <summary>
  /// Written under the same gate and in the same order as ReadOffsetsV217.
  /// </summary>
  private void WriteOffsetsV217(BinaryWriter writer)
  {
    BinaryHelpers.hvv(writer, this.abmm);
    BinaryHelpers.hvv(writer, this.abmn);
    BinaryHelpers.hvv(writer, this.abmo);
    BinaryHelpers.hvv(writer, this.abmp);
    BinaryHelpers.hvv(writer, this.abmq);
    BinaryHelpers.hvv(writer, this.abmr);
    BinaryHelpers.hvv(writer, this.abms);
    BinaryHelpers.hvv(writer, this.abmt);
    BinaryHelpers.hvv(writer, this.abmu);
    BinaryHelpers.hvv(writer, this.abmv);
    BinaryHelpers.hvv(writer, this.abmw);
    BinaryHelpers.hvv(writer, this.abmx);
    BinaryHelpers.hvv(writer, this.abmy);
    BinaryHelpers.hvv(writer, this.abmz);
    BinaryHelpers.hvv(writer, this.abna);
    BinaryHelpers.hvv(writer, this.abnb);
    BinaryHelpers.hvv(writer, this.abnc);
    BinaryHelpers.hvv(writer, this.abnd);
    BinaryHelpers.hvv(writer, this.abne);
    BinaryHelpers.hvv(writer, this.abnf);
    BinaryHelpers.hvv(writer, this.abng);
    BinaryHelpers.hvv(writer, this.abnh);
    BinaryHelpers.hvv(writer, this.abni);
    BinaryHelpers.hvv(writer, this.abnj);
    BinaryHelpers.hvv(writer, this.abnk);
    BinaryHelpers.hvv(writer, this.abnl);
    BinaryHelpers.hvv(writer, this.abnm);
    BinaryHelpers.hvv(writer, this.abnn);
    BinaryHelpers.hvv(writer, this.abno);
    BinaryHelpers.hvv(writer, this.abnp);
  }

  /// <summary>
  /// This group is present only when abei is at least 257. It follows the 217 group, which is then
  /// always present too.
  /// </summary>
  private void ReadOffsetsV257(BinaryReader reader)
  {
    this.abnq = BinaryHelpers.hvw(reader);
    this.abnr = BinaryHelpers.hvw(reader);
    this.abns = BinaryHelpers.hvw(reader);
    this.abnt = BinaryHelpers.hvw(reader);
    this.abnu = BinaryHelpers.hvw(reader);
    this.abnv = BinaryHelpers.hvw(reader);
    this.abnw = BinaryHelpers.hvw(reader);
    this.abnx = BinaryHelpers.hvw(reader);
    this.abny = BinaryHelpers.hvw(reader);
    this.abnz = BinaryHelpers.hvw(reader);
    this.aboa = BinaryHelpers.hvw(reader);
    this.abob = BinaryHelpers.hvw(reader);
    this.aboc = BinaryHelpers.hvw(reader);
    this.abod = BinaryHelpers.hvw(reader);
    this.aboe = BinaryHelpers.hvw(reader);
    this.abof = BinaryHelpers.hvw(reader);
    this.abog = BinaryHelpers.hvw(reader);
    this.aboh = BinaryHelpers.hvw(reader);
    this.aboi = BinaryHelpers.hvw(reader);
    this.aboj = BinaryHelpers.hvw(reader);
    this.abok = BinaryHelpers.hvw(reader);
    this.abol = BinaryHelpers.hvw(reader);
    this.abom = BinaryHelpers.hvw(reader);
    this.abon = BinaryHelpers.hvw(reader);
    this.aboo = BinaryHelpers.hvw(reader);
    this.abop = BinaryHelpers.hvw(reader);
    this.aboq = BinaryHelpers.hvw(reader);
    this.abor = BinaryHelpers.hvw(reader);
    this.abos = BinaryHelpers.hvw(reader);
    this.abot = BinaryHelpers.hvw(reader);
    this.abou = BinaryHelpers.hvw(reader);
    this.abov = BinaryHelpers.hvw(reader);
    this.abow = BinaryHelpers.hvw(reader);
    this.abox = BinaryHelpers.hvw(reader);
    this.aboy = BinaryHelpers.hvw(reader);
    this.aboz = BinaryHelpers.hvw(reader);
    this.abpa = BinaryHelpers.hvw(reader);
    this.abpb = BinaryHelpers.hvw(reader);
    this.abpc = BinaryHelpers.hvw(reader);
    this.abpd = BinaryHelpers.hvw(reader);
    this.abpe = BinaryHelpers.hvw(reader);
    this.abpf = BinaryHelpers.hvw(reader);
    this.abpg = BinaryHelpers.hvw(reader);
    this.abph = BinaryHelpers.hvw(reader);
    this.abpi = BinaryHelpers.hvw(reader);
    this.abpj = BinaryHelpers.hvw(reader);
    this.abpk = BinaryHelpers.hvw(reader);
    this.abpl = BinaryHelpers.hvw(reader);
    this.abpm = BinaryHelpers.hvw(reader);
    this.abpn = BinaryHelpers.hvw(reader);
    this.abpo = BinaryHelpers.hvw(reader);
    this.abpp = BinaryHelpers.hvw(reader);
    this.abpq = BinaryHelpers.hvw(reader);
    this.abpr = BinaryHelpers.hvw(reader);
    this.abps = BinaryHelpers.hvw(reader);
    this.abpt = BinaryHelpers.hvw(reader);
  }

  /// <summary>
  /// Written under the same gate and in the same order as ReadOffsetsV257.
  /// </summary>
  private void WriteOffsetsV257(BinaryWriter writer)
  {
    BinaryHelpers.hvv(writer, this.abnq);
    BinaryHelpers.hvv(writer, this.abnr);
    BinaryHelpers.hvv(writer, this.abns);
    BinaryHelpers.hvv(writer, this.abnt);
    BinaryHelpers.hvv(writer, this.abnu);
    BinaryHelpers.hvv(writer, this.abnv);
    BinaryHelpers.hvv(writer, this.abnw);
    BinaryHelpers.hvv(writer, this.abnx);
    BinaryHelpers.hvv(writer, this.abny);
    BinaryHelpers.hvv(writer, this.abnz);
    BinaryHelpers.hvv(writer, this.aboa);
    BinaryHelpers.hvv(writer, this.abob);
    BinaryHelpers.hvv(writer, this.aboc);
    BinaryHelpers.hvv(writer, this.abod);
    BinaryHelpers.hvv(writer, this.aboe);
    BinaryHelpers.hvv(writer, this.abof);
    BinaryHelpers.hvv(writer, this.abog);
    BinaryHelpers.hvv(writer, this.aboh);
    BinaryHelpers.hvv(writer, this.aboi);
    BinaryHelpers.hvv(writer, this.aboj);
    BinaryHelpers.hvv(writer, this.abok);
    BinaryHelpers.hvv(writer, this.abol);
    BinaryHelpers.hvv(writer, this.abom);
    BinaryHelpers.hvv(writer, this.abon);
    BinaryHelpers.hvv(writer, this.aboo);
    BinaryHelpers.hvv(writer, this.abop);
    BinaryHelpers.hvv(writer, this.aboq);
    BinaryHelpers.hvv(writer, this.abor);
    BinaryHelpers.hvv(writer, this.abos);
    BinaryHelpers.hvv(writer, this.abot);
    BinaryHelpers.hvv(writer, this.abou);
    BinaryHelpers.hvv(writer, this.abov);
    BinaryHelpers.hvv(writer, this.abow);
    BinaryHelpers.hvv(writer, this.abox);
    BinaryHelpers.hvv(writer, this.aboy);
    BinaryHelpers.hvv(writer, this.aboz);
    BinaryHelpers.hvv(writer, this.abpa);
    BinaryHelpers.hvv(writer, this.abpb);
    BinaryHelpers.hvv(writer, this.abpc);
    BinaryHelpers.hvv(writer, this.abpd);
    BinaryHelpers.hvv(writer, this.abpe);
    BinaryHelpers.hvv(writer, this.abpf);
    BinaryHelpers.hvv(writer, this.abpg);
    BinaryHelpers.hvv(writer, this.abph);
    BinaryHelpers.hvv(writer, this.abpi);
    BinaryHelpers.hvv(writer, this.abpj);
    BinaryHelpers.hvv(writer, this.abpk);
    BinaryHelpers.hvv(writer, this.abpl);
    BinaryHelpers.hvv(writer, this.abpm);
    BinaryHelpers.hvv(writer, this.abpn);
    BinaryHelpers.hvv(writer, this.abpo);
    BinaryHelpers.hvv(writer, this.abpp);
    BinaryHelpers.hvv(writer, this.abpq);
    BinaryHelpers.hvv(writer, this.abpr);
    BinaryHelpers.hvv(writer, this.abps);
    BinaryHelpers.hvv(writer, this.abpt);
  }

  /// <summary>
  /// This group is present only when abei is at least 268. It follows the 257 group.
  /// </summary>
  private void ReadOffsetsV268(BinaryReader reader)
  {
    this.abpu = BinaryHelpers.hvw(reader);
    this.abpv = BinaryHelpers.hvw(reader);
    this.abpw = BinaryHelpers.hvw(reader);
    this.abpx = BinaryHelpers.hvw(reader);
    this.abpy = BinaryHelpers.hvw(reader);
    this.abpz = BinaryHelpers.hvw(reader);
    this.abqa = BinaryHelpers.hvw(reader);
    this.abqb = BinaryHelpers.hvw(reader);
    this.abqc = BinaryHelpers.hvw(reader);
    this.abqd = BinaryHelpers.hvw(reader);
    this.abqe = BinaryHelpers.hvw(reader);
    this.abqf = BinaryHelpers.hvw(reader);
    this.abqg = BinaryHelpers.hvw(reader);
    this.abqh = BinaryHelpers.hvw(reader);
    this.abqi = BinaryHelpers.hvw(reader);
    this.abqj = BinaryHelpers.hvw(reader);
    this.abqk = BinaryHelpers.hvw(reader);
    this.abql = BinaryHelpers.hvw(reader);
    this.abqm = BinaryHelpers.hvw(reader);
    this.abqn = BinaryHelpers.hvw(reader);
    this.abqo = BinaryHelpers.hvw(reader);
    this.abqp = BinaryHelpers.hvw(reader);
    this.abqq = BinaryHelpers.hvw(reader);
    this.abqr = BinaryHelpers.hvw(reader);
    this.abqs = BinaryHelpers.hvw(reader);
    this.abqt = BinaryHelpers.hvw(reader);
    this.abqu = BinaryHelpers.hvw(reader);
    this.abqv = BinaryHelpers.hvw(reader);
    this.abqw = BinaryHelpers.hvw(reader);
    this.abqx = BinaryHelpers.hvw(reader);
    this.abqy = BinaryHelpers.hvw(reader);
    this.abqz = BinaryHelpers.hvw(reader);
    this.abra = BinaryHelpers.hvw(reader);
    this.abrb = BinaryHelpers.hvw(reader);
    this.abrc = BinaryHelpers.hvw(reader);
    this.abrd = BinaryHelpers.hvw(reader);
    this.abre = BinaryHelpers.hvw(reader);
    this.abrf = BinaryHelpers.hvw(reader);
    this.abrg = BinaryHelpers.hvw(reader);
    this.abrh = BinaryHelpers.hvw(reader);
    this.abri = BinaryHelpers.hvw(reader);
    this.abrj = BinaryHelpers.hvw(reader);
    this.abrk = BinaryHelpers.hvw(reader);
    this.abrl = BinaryHelpers.hvw(reader);
    this.abrm = BinaryHelpers.hvw(reader);
    this.abrn = BinaryHelpers.hvw(reader);
    this.abro = BinaryHelpers.hvw(reader);
    this.abrp = BinaryHelpers.hvw(reader);
    this.abrq = BinaryHelpers.hvw(reader);
    this.abrr = BinaryHelpers.hvw(reader);
    this.abrs = BinaryHelpers.hvw(reader);
    this.abrt = BinaryHelpers.hvw(reader);
    this.abru = BinaryHelpers.hvw(reader);
    this.abrv = BinaryHelpers.hvw(reader);
    this.abrw = BinaryHelpers.hvw(reader);
    this.abrx = BinaryHelpers.hvw(reader);
  }

  /// <summary>
  /// Written under the same gate and in the same order as ReadOffsetsV268.
  /// </summary>
  private void WriteOffsetsV268(BinaryWriter writer)
  {
    BinaryHelpers.hvv(writer, this.abpu);
    BinaryHelpers.hvv(writer, this.abpv);
    BinaryHelpers.hvv(writer, this.abpw);
    BinaryHelpers.hvv(writer, this.abpx);
    BinaryHelpers.hvv(writer, this.abpy);
    BinaryHelpers.hvv(writer, this.abpz);
    BinaryHelpers.hvv(writer, this.abqa);
    BinaryHelpers.hvv(writer, this.abqb);
    BinaryHelpers.hvv(writer, this.abqc);
    BinaryHelpers.hvv(writer, this.abqd);
    BinaryHelpers.hvv(writer, this.abqe);
    BinaryHelpers.hvv(writer, this.abqf);
    BinaryHelpers.hvv(writer, this.abqg);
    BinaryHelpers.hvv(writer, this.abqh);
    BinaryHelpers.hvv(writer, this.abqi);
    BinaryHelpers.hvv(writer, this.abqj);
    BinaryHelpers.hvv(writer, this.abqk);
    BinaryHelpers.hvv(writer, this.abql);
    BinaryHelpers.hvv(writer, this.abqm);
    BinaryHelpers.hvv(writer, this.abqn);
    BinaryHelpers.hvv(writer, this.abqo);
    BinaryHelpers.hvv(writer, this.abqp);
    BinaryHelpers.hvv(writer, this.abqq);
    BinaryHelpers.hvv(writer, this.abqr);
    BinaryHelpers.hvv(writer, this.abqs);
    BinaryHelpers.hvv(writer, this.abqt);
    BinaryHelpers.hvv(writer, this.abqu);
    BinaryHelpers.hvv(writer, this.abqv);
    BinaryHelpers.hvv(writer, this.abqw);
    BinaryHelpers.hvv(writer, this.abqx);
    BinaryHelpers.hvv(writer, this.abqy);
    BinaryHelpers.hvv(writer, this.abqz);
    BinaryHelpers.hvv(writer, this.abra);
    BinaryHelpers.hvv(writer, this.abrb);
    BinaryHelpers.hvv(writer, this.abrc);
    BinaryHelpers.hvv(writer, this.abrd);
    BinaryHelpers.hvv(writer, this.abre);
    BinaryHelpers.hvv(writer, this.abrf);
    BinaryHelpers.hvv(writer, this.abrg);
    BinaryHelpers.hvv(writer, this.abrh);
    BinaryHelpers.hvv(writer, this.abri);
    BinaryHelpers.hvv(writer, this.abrj);
    BinaryHelpers.hvv(writer, this.abrk);
    BinaryHelpers.hvv(writer, this.abrl);
    BinaryHelpers.hvv(writer, this.abrm);
    BinaryHelpers.hvv(writer, this.abrn);
    BinaryHelpers.hvv(writer, this.abro);
    BinaryHelpers.hvv(writer, this.abrp);
    BinaryHelpers.hvv(writer, this.abrq);
    BinaryHelpers.hvv(writer, this.abrr);
    BinaryHelpers.hvv(writer, this.abrs);
    BinaryHelpers.hvv(writer, this.abrt);
    BinaryHelpers.hvv(writer, this.abru);
    BinaryHelpers.hvv(writer, this.abrv);
    BinaryHelpers.hvv(writer, this.abrw);
    BinaryHelpers.hvv(writer, this.abrx);
  }

  /// <summary>
  /// This reserved block is present only when abei is at least 274 and is the last part of the
  /// payload. It is kept exactly as read so that saving the record does not change it.
  /// </summary>
  private void ReadReservedV274(BinaryReader reader)
  {
    this.abry = reader.ReadBytes(152);
  }

  /// <summary>
  /// abry must hold 152 bytes. Because it is written last, a different length changes only the size
  /// of the record, not the position of any earlier field.
  /// </summary>
  private void WriteReservedV274(BinaryWriter writer)
  {
    writer.Write(this.abry);
  }

  /// <summary>
  /// Reads the record in exactly the order WritePayload writes it. Nothing in the stream marks
  /// where a field starts, so any change to the order, the count or the width of a field here must
  /// be made in WritePayload as well. Otherwise every later field is read from the wrong position.
  /// </summary>
  protected override void ReadPayload(BinaryReader reader)
  {
    this.ReadHeader(reader);
    // abes sits between the header and the identity block in the stream. It is read here rather
    // than inside ReadHeader, so ReadHeader and WriteHeader alone do not cover the whole leading
    // part of the record.
    this.abes = BinaryHelpers.hvx(reader);
    this.ReadIdentity(reader);
    // abev and abfh, further below, are likewise single fields read between the blocks. They must
    // keep these positions and must match the writes in WritePayload.
    this.abev = BinaryHelpers.hvx(reader);
    this.ReadSizes(reader);
    this.abfh = BinaryHelpers.hvx(reader);
    this.ReadOffsets(reader);
    // abei was filled by ReadHeader just above and selects which trailing groups follow. The gates
    // are cumulative: a value of 274 or more reads all three extra offset groups and then the
    // reserved block, always in this order. A value below 217 stops after the base offsets.
    if (this.abei >= 217)
      this.ReadOffsetsV217(reader);
    if (this.abei >= 257)
      this.ReadOffsetsV257(reader);
    if (this.abei >= 268)
      this.ReadOffsetsV268(reader);
    if (this.abei >= 274)
      this.ReadReservedV274(reader);
  }

  /// <summary>
  /// Mirror of ReadPayload. The same version gates on abei decide which trailing groups are
  /// written, so a record read with a given abei is written back with the same set of groups. If
  /// abei is raised before saving, the newly included groups are written from whatever values their
  /// fields hold, because nothing was read into them.
  /// </summary>
  protected override void WritePayload(BinaryWriter writer)
  {
    this.WriteHeader(writer);
    BinaryHelpers.hvv(writer, this.abes);
    this.WriteIdentity(writer);
    BinaryHelpers.hvv(writer, this.abev);
    this.WriteSizes(writer);
    BinaryHelpers.hvv(writer, this.abfh);
    this.WriteOffsets(writer);
    // Same cumulative gates as in ReadPayload. Changing a threshold here without changing it there
    // makes the saved record unreadable at its own version.
    if (this.abei >= 217)
      this.WriteOffsetsV217(writer);
    if (this.abei >= 257)
      this.WriteOffsetsV257(writer);
    if (this.abei >= 268)
      this.WriteOffsetsV268(writer);
    if (this.abei >= 274)
      this.WriteReservedV274(writer);
  }

  /// <summary>
  /// Moves every listed stored offset that lies strictly past the given position by delta, so the
  /// offsets still point at the same data after bytes are inserted at that position. The comparison
  /// is strict: an offset equal to the position stays put, so data that starts exactly at the
  /// insertion point is treated as lying before the new bytes. For example, with offset 1000 and
  /// delta 16, a stored 1200 becomes 1216 and a stored 1000 stays 1000. A negative delta moves the
  /// same offsets back by that amount. Only the fields named below are adjusted. Fields from the
  /// version-gated groups (abmm onward) and the remaining base-group fields are never touched here.
  /// A field that starts pointing at moving data must be added to this list, or it will point at
  /// the wrong bytes after an insert. Each check reads the field's value from before this call, and
  /// no field is tested twice, so the order of the checks does not change the result.
  /// </summary>
  public void ShiftOffsets(long offset, long delta)
  {
    if (this.abgi > offset)
      this.abgi += delta;
    if (this.abje > offset)
      this.abje += delta;
    if (this.abgu > offset)
      this.abgu += delta;
    if (this.abja > offset)
      this.abja += delta;
    if (this.abgs > offset)
      this.abgs += delta;
    if (this.abgq > offset)
      this.abgq += delta;
    if (this.abjw > offset)
      this.abjw += delta;
    if (this.abgw > offset)
      this.abgw += delta;
    if (this.abgo > offset)
      this.abgo += delta;
    if (this.abjs > offset)
      this.abjs += delta;
    if (this.ablw > offset)
      this.ablw += delta;
    if (this.abio > offset)
      this.abio += delta;
    if (this.abiq > offset)
      this.abiq += delta;
    if (this.abha > offset)
      this.abha += delta;
    if (this.abhc > offset)
      this.abhc += delta;
    if (this.abjo > offset)
      this.abjo += delta;
    if (this.abim > offset)
      this.abim += delta;
    if (this.abik > offset)
      this.abik += delta;
    if (this.abie > offset)
      this.abie += delta;
    if (this.abgy > offset)
      this.abgy += delta;
    if (this.abkq > offset)
      this.abkq += delta;
    if (this.abkc > offset)
      this.abkc += delta;
    if (this.abjm > offset)
      this.abjm += delta;
    if (this.abla > offset)
      this.abla += delta;
    if (this.ablu > offset)
      this.ablu += delta;
    if (this.abjk > offset)
      this.abjk += delta;
    if (this.abji > offset)
      this.abji += delta;
    if (this.abkw > offset)
      this.abkw += delta;
    if (this.abmi > offset)
      this.abmi += delta;
    if (this.abhe > offset)
      this.abhe += delta;
    if (this.abks > offset)
      this.abks += delta;
    if (this.abjy > offset)
      this.abjy += delta;
    if (this.abhk > offset)
      this.abhk += delta;
    if (this.abho > offset)
      this.abho += delta;
    if (this.abhm > offset)
      this.abhm += delta;
    if (this.abhi > offset)
      this.abhi += delta;
    if (this.abhq > offset)
      this.abhq += delta;
    if (this.abhw > offset)
      this.abhw += delta;
    if (this.abis > offset)
      this.abis += delta;
    if (this.abjg > offset)
      this.abjg += delta;
    if (this.abgm > offset)
      this.abgm += delta;
    if (this.abhs > offset)
      this.abhs += delta;
    if (this.abhu > offset)
      this.abhu += delta;
    if (this.abhg > offset)
      this.abhg += delta;
  }
}
