/// <summary>
/// Keeps one record's fields and moves them to and from a binary stream in a fixed order,
/// overriding the base's ReadBody and WriteBody hooks. ReadBody reads a header, then three single
/// values placed between a short block and a long block, then a large offset table. After that it
/// reads further blocks only when zrs, the header's second value, reaches 217, 257, 268 and 274.
/// WriteBody mirrors that sequence step for step, so each Read/Write helper pair must stay in step
/// field by field. IsExtended toggles one bit of zrw, and ShiftOffsets adds a delta to a chosen set
/// of offset-table fields that lie beyond a given position. Data round-trips only if zrs and the
/// lengths of the byte-array fields are unchanged between reading and writing.
/// </summary>
internal class SerialRecord : RecordBase
{
 public bool IsExtended
 {
  get
  {
   // Bit 512 (0x200) of zrw carries the flag, and the other bits do not affect it. For example,
   // zrw = 0x0203 gives true and zrw = 0x0003 gives false.
   return (zrw & 512) == 512;
  }
  set
  {
   // Setting true ORs the bit in and returns early, so the clearing mask below runs only for
   // false. Other bits are kept, so 0x0003 becomes 0x0203, and setting true twice changes nothing
   // further.
   if (value)
   {
    zrw |= 512;
    return;
   }
   // 65023 is 0xFDFF, which is every bit of the low sixteen except 512, so 0x0203 becomes 0x0003.
   // Because the mask has no bits above the low sixteen, any higher bits of zrw are cleared as
   // well.
   zrw &= 65023;
  }
 }

 /// <summary>
 /// Reads the header in exactly the order WriteHeader writes it: seven values through hsk, one
 /// Int32, two single bytes and a 12-byte block. There is no tag or length in the stream, so only
 /// position tells the fields apart.
 /// </summary>
 private void ReadHeader(System.IO.BinaryReader reader)
 {
  zrr = BinaryFieldIO.hsk(reader);
  // zrs is the value that ReadBody and WriteBody compare with 217, 257, 268 and 274. It must stay
  // second in both header methods, or every optional block later on is chosen from the wrong
  // value.
  zrs = BinaryFieldIO.hsk(reader);
  zrt = BinaryFieldIO.hsk(reader);
  zru = BinaryFieldIO.hsk(reader);
  zrv = BinaryFieldIO.hsk(reader);
  // zrw is the field that IsExtended reads and sets, so its bit 512 survives a read followed by a
  // write unchanged.
  zrw = BinaryFieldIO.hsk(reader);
  zrx = BinaryFieldIO.hsk(reader);
  zry = reader.ReadInt32();
  zrz = reader.ReadByte();
  zsa = reader.ReadByte();
  // BinaryReader.ReadBytes returns fewer than 12 bytes if the stream ends first. WriteHeader
  // writes whatever length zsb has, so a shorter array would move every later field on write.
  zsb = reader.ReadBytes(12);
 }

 /// <summary>
 /// Mirrors ReadHeader field for field: each hsk value goes back through hsi, and the Int32, the
 /// two bytes and the array go back through BinaryWriter.Write. This keeps the written layout
 /// identical to the one read.
 /// </summary>
 private void WriteHeader(System.IO.BinaryWriter writer)
 {
  BinaryFieldIO.hsi(writer, zrr);
  BinaryFieldIO.hsi(writer, zrs);
  BinaryFieldIO.hsi(writer, zrt);
  BinaryFieldIO.hsi(writer, zru);
  BinaryFieldIO.hsi(writer, zrv);
  BinaryFieldIO.hsi(writer, zrw);
  BinaryFieldIO.hsi(writer, zrx);
  // BinaryWriter picks the Write overload from the field's static type. If zry, zrz or zsa were
  // widened, these writes would emit more bytes than ReadHeader consumed, and the layout would no
  // longer match.
  writer.Write(zry);
  writer.Write(zrz);
  writer.Write(zsa);
  writer.Write(zsb);
 }

 /// <summary>
 /// Reads a fixed 26-byte block and then one value through hsk. ReadBody calls this between reading
 /// zsc and zsf, and WriteBody keeps the same placement.
 /// </summary>
 private void ReadShortValues(System.IO.BinaryReader reader)
 {
  zsd = reader.ReadBytes(26);
  zse = BinaryFieldIO.hsk(reader);
 }

 private void WriteShortValues(System.IO.BinaryWriter writer)
 {
  // The array length is not checked, so zsd must still hold exactly 26 bytes for zse to land where
  // ReadShortValues expects it.
  writer.Write(zsd);
  BinaryFieldIO.hsi(writer, zse);
 }

 /// <summary>
 /// Reads one value through hsj, an 8-byte block, eight Int32 values and a 44-byte block, which is
 /// the same sequence WriteLongValues emits.
 /// </summary>
 private void ReadLongValues(System.IO.BinaryReader reader)
 {
  // zsg is read with hsj, whereas the header values use hsk, and both are written back with hsi.
  // When editing, keep the same reader on each field so the read and write widths stay paired.
  zsg = BinaryFieldIO.hsj(reader);
  zsh = reader.ReadBytes(8);
  zsi = reader.ReadInt32();
  zsj = reader.ReadInt32();
  zsk = reader.ReadInt32();
  zsl = reader.ReadInt32();
  zsm = reader.ReadInt32();
  zsn = reader.ReadInt32();
  zso = reader.ReadInt32();
  zsp = reader.ReadInt32();
  // zsq closes this block. As with the other byte blocks, its length on write decides where zsr
  // and the offset table start.
  zsq = reader.ReadBytes(44);
 }

 /// <summary>
 /// Writes zsg, zsh, the eight Int32 fields and zsq in the order ReadLongValues reads them.
 /// Reordering any one of them moves everything that follows.
 /// </summary>
 private void WriteLongValues(System.IO.BinaryWriter writer)
 {
  BinaryFieldIO.hsi(writer, zsg);
  writer.Write(zsh);
  writer.Write(zsi);
  writer.Write(zsj);
  writer.Write(zsk);
  writer.Write(zsl);
  writer.Write(zsm);
  writer.Write(zsn);
  writer.Write(zso);
  writer.Write(zsp);
  writer.Write(zsq);
 }

 /// <summary>
 /// Reads the main offset table: 186 consecutive values, all through hsj, with no count or marker
 /// in the stream. ShiftOffsets adjusts only a subset of these fields, and never touches the fields
 /// read by the later optional blocks.
 /// </summary>
 private void ReadOffsetTable(System.IO.BinaryReader reader)
 {
  // zss is the first table entry. Each assignment here corresponds one-to-one, in the same
  // position, with an hsi call in WriteOffsetTable.
  zss = BinaryFieldIO.hsj(reader);
  zst = BinaryFieldIO.hsj(reader);
  zsu = BinaryFieldIO.hsj(reader);
  zsv = BinaryFieldIO.hsj(reader);
  zsw = BinaryFieldIO.hsj(reader);
  zsx = BinaryFieldIO.hsj(reader);
  zsy = BinaryFieldIO.hsj(reader);
  zsz = BinaryFieldIO.hsj(reader);
  zta = BinaryFieldIO.hsj(reader);
  ztb = BinaryFieldIO.hsj(reader);
  ztc = BinaryFieldIO.hsj(reader);
  ztd = BinaryFieldIO.hsj(reader);
  zte = BinaryFieldIO.hsj(reader);
  ztf = BinaryFieldIO.hsj(reader);
  ztg = BinaryFieldIO.hsj(reader);
  zth = BinaryFieldIO.hsj(reader);
  zti = BinaryFieldIO.hsj(reader);
  ztj = BinaryFieldIO.hsj(reader);
  ztk = BinaryFieldIO.hsj(reader);
  ztl = BinaryFieldIO.hsj(reader);
  ztm = BinaryFieldIO.hsj(reader);
  ztn = BinaryFieldIO.hsj(reader);
  zto = BinaryFieldIO.hsj(reader);
  ztp = BinaryFieldIO.hsj(reader);
  ztq = BinaryFieldIO.hsj(reader);
  ztr = BinaryFieldIO.hsj(reader);
  zts = BinaryFieldIO.hsj(reader);
  ztt = BinaryFieldIO.hsj(reader);
  ztu = BinaryFieldIO.hsj(reader);
  ztv = BinaryFieldIO.hsj(reader);
  ztw = BinaryFieldIO.hsj(reader);
  ztx = BinaryFieldIO.hsj(reader);
  zty = BinaryFieldIO.hsj(reader);
  ztz = BinaryFieldIO.hsj(reader);
  zua = BinaryFieldIO.hsj(reader);
  zub = BinaryFieldIO.hsj(reader);
  zuc = BinaryFieldIO.hsj(reader);
  zud = BinaryFieldIO.hsj(reader);
  zue = BinaryFieldIO.hsj(reader);
  zuf = BinaryFieldIO.hsj(reader);
  zug = BinaryFieldIO.hsj(reader);
  zuh = BinaryFieldIO.hsj(reader);
  zui = BinaryFieldIO.hsj(reader);
  zuj = BinaryFieldIO.hsj(reader);
  zuk = BinaryFieldIO.hsj(reader);
  zul = BinaryFieldIO.hsj(reader);
  zum = BinaryFieldIO.hsj(reader);
  zun = BinaryFieldIO.hsj(reader);
  zuo = BinaryFieldIO.hsj(reader);
  zup = BinaryFieldIO.hsj(reader);
  zuq = BinaryFieldIO.hsj(reader);
  zur = BinaryFieldIO.hsj(reader);
  zus = BinaryFieldIO.hsj(reader);
  zut = BinaryFieldIO.hsj(reader);
  zuu = BinaryFieldIO.hsj(reader);
  zuv = BinaryFieldIO.hsj(reader);
  zuw = BinaryFieldIO.hsj(reader);
  zux = BinaryFieldIO.hsj(reader);
  zuy = BinaryFieldIO.hsj(reader);
  zuz = BinaryFieldIO.hsj(reader);
  zva = BinaryFieldIO.hsj(reader);
  zvb = BinaryFieldIO.hsj(reader);
  zvc = BinaryFieldIO.hsj(reader);
  zvd = BinaryFieldIO.hsj(reader);
  zve = BinaryFieldIO.hsj(reader);
  zvf = BinaryFieldIO.hsj(reader);
  zvg = BinaryFieldIO.hsj(reader);
  zvh = BinaryFieldIO.hsj(reader);
  zvi = BinaryFieldIO.hsj(reader);
  zvj = BinaryFieldIO.hsj(reader);
  zvk = BinaryFieldIO.hsj(reader);
  zvl = BinaryFieldIO.hsj(reader);
  zvm = BinaryFieldIO.hsj(reader);
  zvn = BinaryFieldIO.hsj(reader);
  zvo = BinaryFieldIO.hsj(reader);
  zvp = BinaryFieldIO.hsj(reader);
  zvq = BinaryFieldIO.hsj(reader);
  zvr = BinaryFieldIO.hsj(reader);
  zvs = BinaryFieldIO.hsj(reader);
  zvt = BinaryFieldIO.hsj(reader);
  zvu = BinaryFieldIO.hsj(reader);
  zvv = BinaryFieldIO.hsj(reader);
  zvw = BinaryFieldIO.hsj(reader);
  zvx = BinaryFieldIO.hsj(reader);
  zvy = BinaryFieldIO.hsj(reader);
  zvz = BinaryFieldIO.hsj(reader);
  zwa = BinaryFieldIO.hsj(reader);
  zwb = BinaryFieldIO.hsj(reader);
  zwc = BinaryFieldIO.hsj(reader);
  zwd = BinaryFieldIO.hsj(reader);
  zwe = BinaryFieldIO.hsj(reader);
  zwf = BinaryFieldIO.hsj(reader);
  zwg = BinaryFieldIO.hsj(reader);
  zwh = BinaryFieldIO.hsj(reader);
  zwi = BinaryFieldIO.hsj(reader);
  zwj = BinaryFieldIO.hsj(reader);
  zwk = BinaryFieldIO.hsj(reader);
  zwl = BinaryFieldIO.hsj(reader);
  zwm = BinaryFieldIO.hsj(reader);
  zwn = BinaryFieldIO.hsj(reader);
  zwo = BinaryFieldIO.hsj(reader);
  zwp = BinaryFieldIO.hsj(reader);
  zwq = BinaryFieldIO.hsj(reader);
  zwr = BinaryFieldIO.hsj(reader);
  zws = BinaryFieldIO.hsj(reader);
  zwt = BinaryFieldIO.hsj(reader);
  zwu = BinaryFieldIO.hsj(reader);
  zwv = BinaryFieldIO.hsj(reader);
  zww = BinaryFieldIO.hsj(reader);
  zwx = BinaryFieldIO.hsj(reader);
  zwy = BinaryFieldIO.hsj(reader);
  zwz = BinaryFieldIO.hsj(reader);
  zxa = BinaryFieldIO.hsj(reader);
  zxb = BinaryFieldIO.hsj(reader);
  zxc = BinaryFieldIO.hsj(reader);
  zxd = BinaryFieldIO.hsj(reader);
  zxe = BinaryFieldIO.hsj(reader);
  zxf = BinaryFieldIO.hsj(reader);
  zxg = BinaryFieldIO.hsj(reader);
  zxh = BinaryFieldIO.hsj(reader);
  zxi = BinaryFieldIO.hsj(reader);
  zxj = BinaryFieldIO.hsj(reader);
  zxk = BinaryFieldIO.hsj(reader);
  zxl = BinaryFieldIO.hsj(reader);
  zxm = BinaryFieldIO.hsj(reader);
  zxn = BinaryFieldIO.hsj(reader);
  zxo = BinaryFieldIO.hsj(reader);
  zxp = BinaryFieldIO.hsj(reader);
  zxq = BinaryFieldIO.hsj(reader);
  zxr = BinaryFieldIO.hsj(reader);
  zxs = BinaryFieldIO.hsj(reader);
  zxt = BinaryFieldIO.hsj(reader);
  zxu = BinaryFieldIO.hsj(reader);
  zxv = BinaryFieldIO.hsj(reader);
  zxw = BinaryFieldIO.hsj(reader);
  zxx = BinaryFieldIO.hsj(reader);
  zxy = BinaryFieldIO.hsj(reader);
  zxz = BinaryFieldIO.hsj(reader);
  zya = BinaryFieldIO.hsj(reader);
  zyb = BinaryFieldIO.hsj(reader);
  zyc = BinaryFieldIO.hsj(reader);
  zyd = BinaryFieldIO.hsj(reader);
  zye = BinaryFieldIO.hsj(reader);
  zyf = BinaryFieldIO.hsj(reader);
  zyg = BinaryFieldIO.hsj(reader);
  zyh = BinaryFieldIO.hsj(reader);
  zyi = BinaryFieldIO.hsj(reader);
  zyj = BinaryFieldIO.hsj(reader);
  zyk = BinaryFieldIO.hsj(reader);
  zyl = BinaryFieldIO.hsj(reader);
  zym = BinaryFieldIO.hsj(reader);
  zyn = BinaryFieldIO.hsj(reader);
  zyo = BinaryFieldIO.hsj(reader);
  zyp = BinaryFieldIO.hsj(reader);
  zyq = BinaryFieldIO.hsj(reader);
  zyr = BinaryFieldIO.hsj(reader);
  zys = BinaryFieldIO.hsj(reader);
  zyt = BinaryFieldIO.hsj(reader);
  zyu = BinaryFieldIO.hsj(reader);
  zyv = BinaryFieldIO.hsj(reader);
  zyw = BinaryFieldIO.hsj(reader);
  zyx = BinaryFieldIO.hsj(reader);
  zyy = BinaryFieldIO.hsj(reader);
  zyz = BinaryFieldIO.hsj(reader);
  zza = BinaryFieldIO.hsj(reader);
  zzb = BinaryFieldIO.hsj(reader);
  zzc = BinaryFieldIO.hsj(reader);
  zzd = BinaryFieldIO.hsj(reader);
  zze = BinaryFieldIO.hsj(reader);
  zzf = BinaryFieldIO.hsj(reader);
  zzg = BinaryFieldIO.hsj(reader);
  zzh = BinaryFieldIO.hsj(reader);
  zzi = BinaryFieldIO.hsj(reader);
  zzj = BinaryFieldIO.hsj(reader);
  zzk = BinaryFieldIO.hsj(reader);
  zzl = BinaryFieldIO.hsj(reader);
  zzm = BinaryFieldIO.hsj(reader);
  zzn = BinaryFieldIO.hsj(reader);
  zzo = BinaryFieldIO.hsj(reader);
  zzp = BinaryFieldIO.hsj(reader);
  zzq = BinaryFieldIO.hsj(reader);
  zzr = BinaryFieldIO.hsj(reader);
  zzs = BinaryFieldIO.hsj(reader);
  zzt = BinaryFieldIO.hsj(reader);
  zzu = BinaryFieldIO.hsj(reader);
  zzv = BinaryFieldIO.hsj(reader);
 }

 /// <summary>
 /// Writes the 186 table fields in the order ReadOffsetTable reads them. Adding, removing or
 /// reordering a line here without the same change there misaligns every later value, including the
 /// optional blocks.
 /// </summary>
 private void WriteOffsetTable(System.IO.BinaryWriter writer)
 {
  BinaryFieldIO.hsi(writer, zss);
  BinaryFieldIO.hsi(writer, zst);
  BinaryFieldIO.hsi(writer, zsu);
  BinaryFieldIO.hsi(writer, zsv);
  BinaryFieldIO.hsi(writer, zsw);
  BinaryFieldIO.hsi(writer, zsx);
  BinaryFieldIO.hsi(writer, zsy);
  BinaryFieldIO.hsi(writer, zsz);
  BinaryFieldIO.hsi(writer, zta);
  BinaryFieldIO.hsi(writer, ztb);
  BinaryFieldIO.hsi(writer, ztc);
  BinaryFieldIO.hsi(writer, ztd);
  BinaryFieldIO.hsi(writer, zte);
  BinaryFieldIO.hsi(writer, ztf);
  BinaryFieldIO.hsi(writer, ztg);
  BinaryFieldIO.hsi(writer, zth);
  BinaryFieldIO.hsi(writer, zti);
  BinaryFieldIO.hsi(writer, ztj);
  BinaryFieldIO.hsi(writer, ztk);
  BinaryFieldIO.hsi(writer, ztl);
  BinaryFieldIO.hsi(writer, ztm);
  BinaryFieldIO.hsi(writer, ztn);
  BinaryFieldIO.hsi(writer, zto);
  BinaryFieldIO.hsi(writer, ztp);
  BinaryFieldIO.hsi(writer, ztq);
  BinaryFieldIO.hsi(writer, ztr);
  BinaryFieldIO.hsi(writer, zts);
  BinaryFieldIO.hsi(writer, ztt);
  BinaryFieldIO.hsi(writer, ztu);
  BinaryFieldIO.hsi(writer, ztv);
  BinaryFieldIO.hsi(writer, ztw);
  BinaryFieldIO.hsi(writer, ztx);
  BinaryFieldIO.hsi(writer, zty);
  BinaryFieldIO.hsi(writer, ztz);
  BinaryFieldIO.hsi(writer, zua);
  BinaryFieldIO.hsi(writer, zub);
  BinaryFieldIO.hsi(writer, zuc);
  BinaryFieldIO.hsi(writer, zud);
  BinaryFieldIO.hsi(writer, zue);
  BinaryFieldIO.hsi(writer, zuf);
  BinaryFieldIO.hsi(writer, zug);
  BinaryFieldIO.hsi(writer, zuh);
  BinaryFieldIO.hsi(writer, zui);
  BinaryFieldIO.hsi(writer, zuj);
  BinaryFieldIO.hsi(writer, zuk);
  BinaryFieldIO.hsi(writer, zul);
  BinaryFieldIO.hsi(writer, zum);
  BinaryFieldIO.hsi(writer, zun);
  BinaryFieldIO.hsi(writer, zuo);
  BinaryFieldIO.hsi(writer, zup);
  BinaryFieldIO.hsi(writer, zuq);
  BinaryFieldIO.hsi(writer, zur);
  BinaryFieldIO.hsi(writer, zus);
  BinaryFieldIO.hsi(writer, zut);
  BinaryFieldIO.hsi(writer, zuu);
  BinaryFieldIO.hsi(writer, zuv);
  BinaryFieldIO.hsi(writer, zuw);
  BinaryFieldIO.hsi(writer, zux);
  BinaryFieldIO.hsi(writer, zuy);
  BinaryFieldIO.hsi(writer, zuz);
  BinaryFieldIO.hsi(writer, zva);
  BinaryFieldIO.hsi(writer, zvb);
  BinaryFieldIO.hsi(writer, zvc);
  BinaryFieldIO.hsi(writer, zvd);
  BinaryFieldIO.hsi(writer, zve);
  BinaryFieldIO.hsi(writer, zvf);
  BinaryFieldIO.hsi(writer, zvg);
  BinaryFieldIO.hsi(writer, zvh);
  BinaryFieldIO.hsi(writer, zvi);
  BinaryFieldIO.hsi(writer, zvj);
  BinaryFieldIO.hsi(writer, zvk);
  BinaryFieldIO.hsi(writer, zvl);
  BinaryFieldIO.hsi(writer, zvm);
  BinaryFieldIO.hsi(writer, zvn);
  BinaryFieldIO.hsi(writer, zvo);
  BinaryFieldIO.hsi(writer, zvp);
  BinaryFieldIO.hsi(writer, zvq);
  BinaryFieldIO.hsi(writer, zvr);
  BinaryFieldIO.hsi(writer, zvs);
  BinaryFieldIO.hsi(writer, zvt);
  BinaryFieldIO.hsi(writer, zvu);
  BinaryFieldIO.hsi(writer, zvv);
  BinaryFieldIO.hsi(writer, zvw);
  BinaryFieldIO.hsi(writer, zvx);
  BinaryFieldIO.hsi(writer, zvy);
  BinaryFieldIO.hsi(writer, zvz);
  BinaryFieldIO.hsi(writer, zwa);
  BinaryFieldIO.hsi(writer, zwb);
  BinaryFieldIO.hsi(writer, zwc);
  BinaryFieldIO.hsi(writer, zwd);
  BinaryFieldIO.hsi(writer, zwe);
  BinaryFieldIO.hsi(writer, zwf);
  BinaryFieldIO.hsi(writer, zwg);
  BinaryFieldIO.hsi(writer, zwh);
  BinaryFieldIO.hsi(writer, zwi);
  BinaryFieldIO.hsi(writer, zwj);
  BinaryFieldIO.hsi(writer, zwk);
  BinaryFieldIO.hsi(writer, zwl);
  BinaryFieldIO.hsi(writer, zwm);
  BinaryFieldIO.hsi(writer, zwn);
  BinaryFieldIO.hsi(writer, zwo);
  BinaryFieldIO.hsi(writer, zwp);
  BinaryFieldIO.hsi(writer, zwq);
  BinaryFieldIO.hsi(writer, zwr);
  BinaryFieldIO.hsi(writer, zws);
  BinaryFieldIO.hsi(writer, zwt);
  BinaryFieldIO.hsi(writer, zwu);
  BinaryFieldIO.hsi(writer, zwv);
  BinaryFieldIO.hsi(writer, zww);
  BinaryFieldIO.hsi(writer, zwx);
  BinaryFieldIO.hsi(writer, zwy);
  BinaryFieldIO.hsi(writer, zwz);
  BinaryFieldIO.hsi(writer, zxa);
  BinaryFieldIO.hsi(writer, zxb);
  BinaryFieldIO.hsi(writer, zxc);
  BinaryFieldIO.hsi(writer, zxd);
  BinaryFieldIO.hsi(writer, zxe);
  BinaryFieldIO.hsi(writer, zxf);
  BinaryFieldIO.hsi(writer, zxg);
  BinaryFieldIO.hsi(writer, zxh);
  BinaryFieldIO.hsi(writer, zxi);
  BinaryFieldIO.hsi(writer, zxj);
  BinaryFieldIO.hsi(writer, zxk);
  BinaryFieldIO.hsi(writer, zxl);
  BinaryFieldIO.hsi(writer, zxm);
  BinaryFieldIO.hsi(writer, zxn);
  BinaryFieldIO.hsi(writer, zxo);
  BinaryFieldIO.hsi(writer, zxp);
  BinaryFieldIO.hsi(writer, zxq);
  BinaryFieldIO.hsi(writer, zxr);
  BinaryFieldIO.hsi(writer, zxs);
  BinaryFieldIO.hsi(writer, zxt);
  BinaryFieldIO.hsi(writer, zxu);
  BinaryFieldIO.hsi(writer, zxv);
  BinaryFieldIO.hsi(writer, zxw);
  BinaryFieldIO.hsi(writer, zxx);
  BinaryFieldIO.hsi(writer, zxy);
  BinaryFieldIO.hsi(writer, zxz);
  BinaryFieldIO.hsi(writer, zya);
  BinaryFieldIO.hsi(writer, zyb);
  BinaryFieldIO.hsi(writer, zyc);
  BinaryFieldIO.hsi(writer, zyd);
  BinaryFieldIO.hsi(writer, zye);
  BinaryFieldIO.hsi(writer, zyf);
  BinaryFieldIO.hsi(writer, zyg);
  BinaryFieldIO.hsi(writer, zyh);
  BinaryFieldIO.hsi(writer, zyi);
  BinaryFieldIO.hsi(writer, zyj);
  BinaryFieldIO.hsi(writer, zyk);
  BinaryFieldIO.hsi(writer, zyl);
  BinaryFieldIO.hsi(writer, zym);
  BinaryFieldIO.hsi(writer, zyn);
  BinaryFieldIO.hsi(writer, zyo);
  BinaryFieldIO.hsi(writer, zyp);
  BinaryFieldIO.hsi(writer, zyq);
  BinaryFieldIO.hsi(writer, zyr);
  BinaryFieldIO.hsi(writer, zys);
  BinaryFieldIO.hsi(writer, zyt);
  BinaryFieldIO.hsi(writer, zyu);
  BinaryFieldIO.hsi(writer, zyv);
  BinaryFieldIO.hsi(writer, zyw);
  BinaryFieldIO.hsi(writer, zyx);
  BinaryFieldIO.hsi(writer, zyy);
  BinaryFieldIO.hsi(writer, zyz);
  BinaryFieldIO.hsi(writer, zza);
  BinaryFieldIO.hsi(writer, zzb);
  BinaryFieldIO.hsi(writer, zzc);
  BinaryFieldIO.hsi(writer, zzd);
  BinaryFieldIO.hsi(writer, zze);
  BinaryFieldIO.hsi(writer, zzf);
  BinaryFieldIO.hsi(writer, zzg);
  BinaryFieldIO.hsi(writer, zzh);
  BinaryFieldIO.hsi(writer, zzi);
  BinaryFieldIO.hsi(writer, zzj);
  BinaryFieldIO.hsi(writer, zzk);
  BinaryFieldIO.hsi(writer, zzl);
  BinaryFieldIO.hsi(writer, zzm);
  BinaryFieldIO.hsi(writer, zzn);
  BinaryFieldIO.hsi(writer, zzo);
  BinaryFieldIO.hsi(writer, zzp);
  BinaryFieldIO.hsi(writer, zzq);
  BinaryFieldIO.hsi(writer, zzr);
  BinaryFieldIO.hsi(writer, zzs);
  BinaryFieldIO.hsi(writer, zzt);
  BinaryFieldIO.hsi(writer, zzu);
  BinaryFieldIO.hsi(writer, zzv);
 }

 /// <summary>
 /// This block follows the main table and is read only when zrs &gt;= 217. It holds thirty values
 /// read through hsj, from zzw through aaaz.
 /// </summary>
 private void ReadOffsetsV217(System.IO.BinaryReader reader)
 {
  zzw = BinaryFieldIO.hsj(reader);
  zzx = BinaryFieldIO.hsj(reader);
  zzy = BinaryFieldIO.hsj(reader);
  zzz = BinaryFieldIO.hsj(reader);
  aaaa = BinaryFieldIO.hsj(reader);
  aaab = BinaryFieldIO.hsj(reader);
  aaac = BinaryFieldIO.hsj(reader);
  aaad = BinaryFieldIO.hsj(reader);
  aaae = BinaryFieldIO.hsj(reader);
  aaaf = BinaryFieldIO.hsj(reader);
  aaag = BinaryFieldIO.hsj(reader);
  aaah = BinaryFieldIO.hsj(reader);
  aaai = BinaryFieldIO.hsj(reader);
  aaaj = BinaryFieldIO.hsj(reader);
  aaak = BinaryFieldIO.hsj(reader);
  aaal = BinaryFieldIO.hsj(reader);
  aaam = BinaryFieldIO.hsj(reader);
  aaan = BinaryFieldIO.hsj(reader);
  aaao = BinaryFieldIO.hsj(reader);
  aaap = BinaryFieldIO.hsj(reader);
  aaaq = BinaryFieldIO.hsj(reader);
  aaar = BinaryFieldIO.hsj(reader);
  aaas = BinaryFieldIO.hsj(reader);
  aaat = BinaryFieldIO.hsj(reader);
  aaau = BinaryFieldIO.hsj(reader);
  aaav = BinaryFieldIO.hsj(reader);
  aaaw = BinaryFieldIO.hsj(reader);
  aaax = BinaryFieldIO.hsj(reader);
  aaay = BinaryFieldIO.hsj(reader);
  aaaz = BinaryFieldIO.hsj(reader);
 }

 /// <summary>
 /// Runs only under the same zrs &gt;= 217 test in WriteBody, and writes the thirty fields in the
 /// order ReadOffsetsV217 reads them.
 /// </summary>
 private void WriteOffsetsV217(System.IO.BinaryWriter writer)
 {
  BinaryFieldIO.hsi(writer, zzw);
  BinaryFieldIO.hsi(writer, zzx);
  BinaryFieldIO.hsi(writer, zzy);
  BinaryFieldIO.hsi(writer, zzz);
  BinaryFieldIO.hsi(writer, aaaa);
  BinaryFieldIO.hsi(writer, aaab);
  BinaryFieldIO.hsi(writer, aaac);
  BinaryFieldIO.hsi(writer, aaad);
  BinaryFieldIO.hsi(writer, aaae);
  BinaryFieldIO.hsi(writer, aaaf);
  BinaryFieldIO.hsi(writer, aaag);
  BinaryFieldIO.hsi(writer, aaah);
  BinaryFieldIO.hsi(writer, aaai);
  BinaryFieldIO.hsi(writer, aaaj);
  BinaryFieldIO.hsi(writer, aaak);
  BinaryFieldIO.hsi(writer, aaal);
  BinaryFieldIO.hsi(writer, aaam);
  BinaryFieldIO.hsi(writer, aaan);
  BinaryFieldIO.hsi(writer, aaao);
  BinaryFieldIO.hsi(writer, aaap);
  BinaryFieldIO.hsi(writer, aaaq);
  BinaryFieldIO.hsi(writer, aaar);
  BinaryFieldIO.hsi(writer, aaas);
  BinaryFieldIO.hsi(writer, aaat);
  BinaryFieldIO.hsi(writer, aaau);
  BinaryFieldIO.hsi(writer, aaav);
  BinaryFieldIO.hsi(writer, aaaw);
  BinaryFieldIO.hsi(writer, aaax);
  BinaryFieldIO.hsi(writer, aaay);
  BinaryFieldIO.hsi(writer, aaaz);
 }

 /// <summary>
 /// Read only when zrs &gt;= 257, and always after the 217 block because the tests are cumulative.
 /// It holds fifty-six values read through hsj, from aaba through aadd.
 /// </summary>
 private void ReadOffsetsV257(System.IO.BinaryReader reader)
 {
  aaba = BinaryFieldIO.hsj(reader);
  aabb = BinaryFieldIO.hsj(reader);
  aabc = BinaryFieldIO.hsj(reader);
  aabd = BinaryFieldIO.hsj(reader);
  aabe = BinaryFieldIO.hsj(reader);
  aabf = BinaryFieldIO.hsj(reader);
  aabg = BinaryFieldIO.hsj(reader);
  aabh = BinaryFieldIO.hsj(reader);
  aabi = BinaryFieldIO.hsj(reader);
  aabj = BinaryFieldIO.hsj(reader);
  aabk = BinaryFieldIO.hsj(reader);
  aabl = BinaryFieldIO.hsj(reader);
  aabm = BinaryFieldIO.hsj(reader);
  aabn = BinaryFieldIO.hsj(reader);
  aabo = BinaryFieldIO.hsj(reader);
  aabp = BinaryFieldIO.hsj(reader);
  aabq = BinaryFieldIO.hsj(reader);
  aabr = BinaryFieldIO.hsj(reader);
  aabs = BinaryFieldIO.hsj(reader);
  aabt = BinaryFieldIO.hsj(reader);
  aabu = BinaryFieldIO.hsj(reader);
  aabv = BinaryFieldIO.hsj(reader);
  aabw = BinaryFieldIO.hsj(reader);
  aabx = BinaryFieldIO.hsj(reader);
  aaby = BinaryFieldIO.hsj(reader);
  aabz = BinaryFieldIO.hsj(reader);
  aaca = BinaryFieldIO.hsj(reader);
  aacb = BinaryFieldIO.hsj(reader);
  aacc = BinaryFieldIO.hsj(reader);
  aacd = BinaryFieldIO.hsj(reader);
  aace = BinaryFieldIO.hsj(reader);
  aacf = BinaryFieldIO.hsj(reader);
  aacg = BinaryFieldIO.hsj(reader);
  aach = BinaryFieldIO.hsj(reader);
  aaci = BinaryFieldIO.hsj(reader);
  aacj = BinaryFieldIO.hsj(reader);
  aack = BinaryFieldIO.hsj(reader);
  aacl = BinaryFieldIO.hsj(reader);
  aacm = BinaryFieldIO.hsj(reader);
  aacn = BinaryFieldIO.hsj(reader);
  aaco = BinaryFieldIO.hsj(reader);
  aacp = BinaryFieldIO.hsj(reader);
  aacq = BinaryFieldIO.hsj(reader);
  aacr = BinaryFieldIO.hsj(reader);
  aacs = BinaryFieldIO.hsj(reader);
  aact = BinaryFieldIO.hsj(reader);
  aacu = BinaryFieldIO.hsj(reader);
  aacv = BinaryFieldIO.hsj(reader);
  aacw = BinaryFieldIO.hsj(reader);
  aacx = BinaryFieldIO.hsj(reader);
  aacy = BinaryFieldIO.hsj(reader);
  aacz = BinaryFieldIO.hsj(reader);
  aada = BinaryFieldIO.hsj(reader);
  aadb = BinaryFieldIO.hsj(reader);
  aadc = BinaryFieldIO.hsj(reader);
  aadd = BinaryFieldIO.hsj(reader);
 }

 /// <summary>
 /// Writes the fifty-six fields in the order ReadOffsetsV257 reads them. WriteBody calls it only
 /// after WriteOffsetsV217, which keeps the same nesting.
 /// </summary>
 private void WriteOffsetsV257(System.IO.BinaryWriter writer)
 {
  BinaryFieldIO.hsi(writer, aaba);
  BinaryFieldIO.hsi(writer, aabb);
  BinaryFieldIO.hsi(writer, aabc);
  BinaryFieldIO.hsi(writer, aabd);
  BinaryFieldIO.hsi(writer, aabe);
  BinaryFieldIO.hsi(writer, aabf);
  BinaryFieldIO.hsi(writer, aabg);
  BinaryFieldIO.hsi(writer, aabh);
  BinaryFieldIO.hsi(writer, aabi);
  BinaryFieldIO.hsi(writer, aabj);
  BinaryFieldIO.hsi(writer, aabk);
  BinaryFieldIO.hsi(writer, aabl);
  BinaryFieldIO.hsi(writer, aabm);
  BinaryFieldIO.hsi(writer, aabn);
  BinaryFieldIO.hsi(writer, aabo);
  BinaryFieldIO.hsi(writer, aabp);
  BinaryFieldIO.hsi(writer, aabq);
  BinaryFieldIO.hsi(writer, aabr);
  BinaryFieldIO.hsi(writer, aabs);
  BinaryFieldIO.hsi(writer, aabt);
  BinaryFieldIO.hsi(writer, aabu);
  BinaryFieldIO.hsi(writer, aabv);
  BinaryFieldIO.hsi(writer, aabw);
  BinaryFieldIO.hsi(writer, aabx);
  BinaryFieldIO.hsi(writer, aaby);
  BinaryFieldIO.hsi(writer, aabz);
  BinaryFieldIO.hsi(writer, aaca);
  BinaryFieldIO.hsi(writer, aacb);
  BinaryFieldIO.hsi(writer, aacc);
  BinaryFieldIO.hsi(writer, aacd);
  BinaryFieldIO.hsi(writer, aace);
  BinaryFieldIO.hsi(writer, aacf);
  BinaryFieldIO.hsi(writer, aacg);
  BinaryFieldIO.hsi(writer, aach);
  BinaryFieldIO.hsi(writer, aaci);
  BinaryFieldIO.hsi(writer, aacj);
  BinaryFieldIO.hsi(writer, aack);
  BinaryFieldIO.hsi(writer, aacl);
  BinaryFieldIO.hsi(writer, aacm);
  BinaryFieldIO.hsi(writer, aacn);
  BinaryFieldIO.hsi(writer, aaco);
  BinaryFieldIO.hsi(writer, aacp);
  BinaryFieldIO.hsi(writer, aacq);
  BinaryFieldIO.hsi(writer, aacr);
  BinaryFieldIO.hsi(writer, aacs);
  BinaryFieldIO.hsi(writer, aact);
  BinaryFieldIO.hsi(writer, aacu);
  BinaryFieldIO.hsi(writer, aacv);
  BinaryFieldIO.hsi(writer, aacw);
  BinaryFieldIO.hsi(writer, aacx);
  BinaryFieldIO.hsi(writer, aacy);
  BinaryFieldIO.hsi(writer, aacz);
  BinaryFieldIO.hsi(writer, aada);
  BinaryFieldIO.hsi(writer, aadb);
  BinaryFieldIO.hsi(writer, aadc);
  BinaryFieldIO.hsi(writer, aadd);
 }

 /// <summary>
 /// Read only when zrs &gt;= 268, after both earlier optional blocks. It holds another fifty-six
 /// values read through hsj, from aade through aafh.
 /// </summary>
 private void ReadOffsetsV268(System.IO.BinaryReader reader)
 {
  aade = BinaryFieldIO.hsj(reader);
  aadf = BinaryFieldIO.hsj(reader);
  aadg = BinaryFieldIO.hsj(reader);
  aadh = BinaryFieldIO.hsj(reader);
  aadi = BinaryFieldIO.hsj(reader);
  aadj = BinaryFieldIO.hsj(reader);
  aadk = BinaryFieldIO.hsj(reader);
  aadl = BinaryFieldIO.hsj(reader);
  aadm = BinaryFieldIO.hsj(reader);
  aadn = BinaryFieldIO.hsj(reader);
  aado = BinaryFieldIO.hsj(reader);
  aadp = BinaryFieldIO.hsj(reader);
  aadq = BinaryFieldIO.hsj(reader);
  aadr = BinaryFieldIO.hsj(reader);
  aads = BinaryFieldIO.hsj(reader);
  aadt = BinaryFieldIO.hsj(reader);
  aadu = BinaryFieldIO.hsj(reader);
  aadv = BinaryFieldIO.hsj(reader);
  aadw = BinaryFieldIO.hsj(reader);
  aadx = BinaryFieldIO.hsj(reader);
  aady = BinaryFieldIO.hsj(reader);
  aadz = BinaryFieldIO.hsj(reader);
  aaea = BinaryFieldIO.hsj(reader);
  aaeb = BinaryFieldIO.hsj(reader);
  aaec = BinaryFieldIO.hsj(reader);
  aaed = BinaryFieldIO.hsj(reader);
  aaee = BinaryFieldIO.hsj(reader);
  aaef = BinaryFieldIO.hsj(reader);
  aaeg = BinaryFieldIO.hsj(reader);
  aaeh = BinaryFieldIO.hsj(reader);
  aaei = BinaryFieldIO.hsj(reader);
  aaej = BinaryFieldIO.hsj(reader);
  aaek = BinaryFieldIO.hsj(reader);
  aael = BinaryFieldIO.hsj(reader);
  aaem = BinaryFieldIO.hsj(reader);
  aaen = BinaryFieldIO.hsj(reader);
  aaeo = BinaryFieldIO.hsj(reader);
  aaep = BinaryFieldIO.hsj(reader);
  aaeq = BinaryFieldIO.hsj(reader);
  aaer = BinaryFieldIO.hsj(reader);
  aaes = BinaryFieldIO.hsj(reader);
  aaet = BinaryFieldIO.hsj(reader);
  aaeu = BinaryFieldIO.hsj(reader);
  aaev = BinaryFieldIO.hsj(reader);
  aaew = BinaryFieldIO.hsj(reader);
  aaex = BinaryFieldIO.hsj(reader);
  aaey = BinaryFieldIO.hsj(reader);
  aaez = BinaryFieldIO.hsj(reader);
  aafa = BinaryFieldIO.hsj(reader);
  aafb = BinaryFieldIO.hsj(reader);
  aafc = BinaryFieldIO.hsj(reader);
  aafd = BinaryFieldIO.hsj(reader);
  aafe = BinaryFieldIO.hsj(reader);
  aaff = BinaryFieldIO.hsj(reader);
  aafg = BinaryFieldIO.hsj(reader);
  aafh = BinaryFieldIO.hsj(reader);
 }

 /// <summary>
 /// Writes the fifty-six fields in the order ReadOffsetsV268 reads them. Like the other optional
 /// writers, it is guarded by the same threshold as its reader.
 /// </summary>
 private void WriteOffsetsV268(System.IO.BinaryWriter writer)
 {
  BinaryFieldIO.hsi(writer, aade);
  BinaryFieldIO.hsi(writer, aadf);
  BinaryFieldIO.hsi(writer, aadg);
  BinaryFieldIO.hsi(writer, aadh);
  BinaryFieldIO.hsi(writer, aadi);
  BinaryFieldIO.hsi(writer, aadj);
  BinaryFieldIO.hsi(writer, aadk);
  BinaryFieldIO.hsi(writer, aadl);
  BinaryFieldIO.hsi(writer, aadm);
  BinaryFieldIO.hsi(writer, aadn);
  BinaryFieldIO.hsi(writer, aado);
  BinaryFieldIO.hsi(writer, aadp);
  BinaryFieldIO.hsi(writer, aadq);
  BinaryFieldIO.hsi(writer, aadr);
  BinaryFieldIO.hsi(writer, aads);
  BinaryFieldIO.hsi(writer, aadt);
  BinaryFieldIO.hsi(writer, aadu);
  BinaryFieldIO.hsi(writer, aadv);
  BinaryFieldIO.hsi(writer, aadw);
  BinaryFieldIO.hsi(writer, aadx);
  BinaryFieldIO.hsi(writer, aady);
  BinaryFieldIO.hsi(writer, aadz);
  BinaryFieldIO.hsi(writer, aaea);
  BinaryFieldIO.hsi(writer, aaeb);
  BinaryFieldIO.hsi(writer, aaec);
  BinaryFieldIO.hsi(writer, aaed);
  BinaryFieldIO.hsi(writer, aaee);
  BinaryFieldIO.hsi(writer, aaef);
  BinaryFieldIO.hsi(writer, aaeg);
  BinaryFieldIO.hsi(writer, aaeh);
  BinaryFieldIO.hsi(writer, aaei);
  BinaryFieldIO.hsi(writer, aaej);
  BinaryFieldIO.hsi(writer, aaek);
  BinaryFieldIO.hsi(writer, aael);
  BinaryFieldIO.hsi(writer, aaem);
  BinaryFieldIO.hsi(writer, aaen);
  BinaryFieldIO.hsi(writer, aaeo);
  BinaryFieldIO.hsi(writer, aaep);
  BinaryFieldIO.hsi(writer, aaeq);
  BinaryFieldIO.hsi(writer, aaer);
  BinaryFieldIO.hsi(writer, aaes);
  BinaryFieldIO.hsi(writer, aaet);
  BinaryFieldIO.hsi(writer, aaeu);
  BinaryFieldIO.hsi(writer, aaev);
  BinaryFieldIO.hsi(writer, aaew);
  BinaryFieldIO.hsi(writer, aaex);
  BinaryFieldIO.hsi(writer, aaey);
  BinaryFieldIO.hsi(writer, aaez);
  BinaryFieldIO.hsi(writer, aafa);
  BinaryFieldIO.hsi(writer, aafb);
  BinaryFieldIO.hsi(writer, aafc);
  BinaryFieldIO.hsi(writer, aafd);
  BinaryFieldIO.hsi(writer, aafe);
  BinaryFieldIO.hsi(writer, aaff);
  BinaryFieldIO.hsi(writer, aafg);
  BinaryFieldIO.hsi(writer, aafh);
 }

 /// <summary>
 /// The final block, read only when zrs &gt;= 274, is 152 raw bytes kept as they are in aafi.
 /// Nothing in this class looks inside them.
 /// </summary>
 private void ReadTrailerV274(System.IO.BinaryReader reader)
 {
  aafi = reader.ReadBytes(152);
 }

 private void WriteTrailerV274(System.IO.BinaryWriter writer)
 {
  // Writes aafi whole. It must hold exactly 152 bytes to reproduce the layout, and it must be
  // assigned whenever zrs is at least 274, or this write has no array to emit.
  writer.Write(aafi);
 }

 /// <summary>
 /// Reads the body in this order: header, zsc, short block, zsf, long block, zsr, main table, then
 /// the optional blocks. Because zrs arrives in the header, its value is known before any optional
 /// block is chosen.
 /// </summary>
 protected override void ReadBody(System.IO.BinaryReader reader)
 {
  ReadHeader(reader);
  // zsc, zsf and zsr sit between the helper blocks rather than inside them. WriteBody writes them
  // at the same three points, so moving one here means moving it there too.
  zsc = BinaryFieldIO.hsk(reader);
  ReadShortValues(reader);
  zsf = BinaryFieldIO.hsk(reader);
  ReadLongValues(reader);
  zsr = BinaryFieldIO.hsk(reader);
  ReadOffsetTable(reader);
  // The four tests are separate ifs with rising thresholds, so in effect they nest. With zrs =
  // 260, the 217 and 257 blocks are read but not the 268 block or the trailer. With zrs = 100, no
  // optional block is read, and with zrs = 274 or more, all four are read.
  if (zrs >= 217)
  {
   ReadOffsetsV217(reader);
  }
  if (zrs >= 257)
  {
   ReadOffsetsV257(reader);
  }
  if (zrs >= 268)
  {
   ReadOffsetsV268(reader);
  }
  if (zrs >= 274)
  {
   ReadTrailerV274(reader);
  }
 }

 /// <summary>
 /// Writes the same sequence as ReadBody, but chooses optional blocks from zrs as it is now. If zrs
 /// changed after reading, the output contains a different set of blocks than the input, and any
 /// field never read keeps its default value.
 /// </summary>
 protected override void WriteBody(System.IO.BinaryWriter writer)
 {
  WriteHeader(writer);
  BinaryFieldIO.hsi(writer, zsc);
  WriteShortValues(writer);
  BinaryFieldIO.hsi(writer, zsf);
  WriteLongValues(writer);
  BinaryFieldIO.hsi(writer, zsr);
  WriteOffsetTable(writer);
  // Uses the same cumulative thresholds as ReadBody. They must match exactly, or a record written
  // here cannot be read back by ReadBody into the same fields.
  if (zrs >= 217)
  {
   WriteOffsetsV217(writer);
  }
  if (zrs >= 257)
  {
   WriteOffsetsV257(writer);
  }
  if (zrs >= 268)
  {
   WriteOffsetsV268(writer);
  }
  if (zrs >= 274)
  {
   WriteTrailerV274(writer);
  }
 }

 /// <summary>
 /// Adds delta to each listed offset-table field whose value is strictly greater than offset, and
 /// leaves the rest alone. For example, with offset = 1000 and delta = 16, a field at 1200 becomes
 /// 1216, while fields at 1000 and 500 do not change. A negative delta moves the same fields down
 /// instead.
 /// </summary>
 public void ShiftOffsets(long offset, long delta)
 {
  // The comparison is strict, so a field exactly equal to offset is not shifted. Each test reads
  // and updates only its own field, so the order of these checks does not change the result.
  if (zts > offset)
  {
   zts += delta;
  }
  if (zwo > offset)
  {
   zwo += delta;
  }
  if (zue > offset)
  {
   zue += delta;
  }
  if (zwk > offset)
  {
   zwk += delta;
  }
  if (zuc > offset)
  {
   zuc += delta;
  }
  if (zua > offset)
  {
   zua += delta;
  }
  // The checks follow no table order; zxg, for instance, comes between zua and zug. A maintainer
  // looking for a field must scan the whole list rather than rely on its position in
  // ReadOffsetTable.
  if (zxg > offset)
  {
   zxg += delta;
  }
  if (zug > offset)
  {
   zug += delta;
  }
  if (zty > offset)
  {
   zty += delta;
  }
  if (zxc > offset)
  {
   zxc += delta;
  }
  if (zzg > offset)
  {
   zzg += delta;
  }
  if (zvy > offset)
  {
   zvy += delta;
  }
  if (zwa > offset)
  {
   zwa += delta;
  }
  if (zuk > offset)
  {
   zuk += delta;
  }
  if (zum > offset)
  {
   zum += delta;
  }
  if (zwy > offset)
  {
   zwy += delta;
  }
  if (zvw > offset)
  {
   zvw += delta;
  }
  if (zvu > offset)
  {
   zvu += delta;
  }
  if (zvo > offset)
  {
   zvo += delta;
  }
  if (zui > offset)
  {
   zui += delta;
  }
  if (zya > offset)
  {
   zya += delta;
  }
  if (zxm > offset)
  {
   zxm += delta;
  }
  if (zww > offset)
  {
   zww += delta;
  }
  if (zyk > offset)
  {
   zyk += delta;
  }
  // zze and zzs are the only checked fields from the table's zz range. zzv and the fields just
  // before it are read and written but never shifted here.
  if (zze > offset)
  {
   zze += delta;
  }
  if (zwu > offset)
  {
   zwu += delta;
  }
  if (zws > offset)
  {
   zws += delta;
  }
  if (zyg > offset)
  {
   zyg += delta;
  }
  if (zzs > offset)
  {
   zzs += delta;
  }
  if (zuo > offset)
  {
   zuo += delta;
  }
  if (zyc > offset)
  {
   zyc += delta;
  }
  if (zxi > offset)
  {
   zxi += delta;
  }
  if (zuu > offset)
  {
   zuu += delta;
  }
  if (zuy > offset)
  {
   zuy += delta;
  }
  if (zuw > offset)
  {
   zuw += delta;
  }
  if (zus > offset)
  {
   zus += delta;
  }
  if (zva > offset)
  {
   zva += delta;
  }
  if (zvg > offset)
  {
   zvg += delta;
  }
  if (zwc > offset)
  {
   zwc += delta;
  }
  if (zwq > offset)
  {
   zwq += delta;
  }
  if (ztw > offset)
  {
   ztw += delta;
  }
  if (zvc > offset)
  {
   zvc += delta;
  }
  if (zve > offset)
  {
   zve += delta;
  }
  // Any table field missing from this list, such as zss, zst or zzv, keeps its value whatever
  // offset and delta are. The same holds for every field from the 217, 257 and 268 blocks, so an
  // offset that must follow a move needs its own test added here.
  if (zuq > offset)
  {
   zuq += delta;
  }
 }

 /// <summary>
 /// The constructor does nothing, so every field keeps its default until ReadBody runs or other
 /// code assigns it. In particular, byte-array fields such as zsb, zsd and aafi are null on a fresh
 /// instance.
 /// </summary>
 public SerialRecord()
 {
 }
}
