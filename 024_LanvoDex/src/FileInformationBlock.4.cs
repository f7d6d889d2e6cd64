/*
 * Reads and writes one binary record as a long fixed sequence of values, and can shift selected
 * stored values that lie past a given position. ReadBody and WriteBody walk the same path: the
 * header from ReadBase, three single values placed between fixed groups, the 186 values of
 * ReadOffsets97, then up to four more blocks, each switched on by a threshold test on zwk. zwk is
 * read in the header, so it must be set before any threshold is tested. The write side repeats the
 * same thresholds, so a record that is read and then written keeps its layout. IsHidden exposes
 * one bit of zwo as a bool, and Step adjusts 44 values from the ReadOffsets97 block.
 */
using System.IO;

internal partial class FileInformationBlock : RecordBase
{
	/// <summary>
	/// Maps bit 0x200 of zwo to a bool. The getter masks that bit. The setter either ORs it in or
	/// ANDs with 0xFDFF, which is 0xFFFF with that one bit cleared. Example: with zwo at 0x0005,
	/// setting true gives 0x0205, and setting false again gives 0x0005. The other low bits are
	/// never changed by either branch.
	/// </summary>
	public bool IsHidden
	{
		get
		{
			// For a single-bit mask, comparing with 0x200 gives the same answer as testing for
			// nonzero.
			return (zwo & 0x200) == 0x200;
		}
		set
		{
			if (value)
			{
				// ORing is idempotent, so setting true twice leaves zwo unchanged after the first
				// time.
				zwo |= 0x200;
			}
			else
			{
				// ANDing with the complement mask clears only bit 0x200, so setting false on a
				// value that lacks the bit is a no-op.
				zwo &= 0xFDFF;
			}
		}
	}

	/// <summary>
	/// Reads the leading header in a fixed order: seven helper values, one Int32, two single bytes,
	/// then 12 raw bytes. zwk comes from this header, and ReadBody and WriteBody use it to decide
	/// which later blocks exist. This method must therefore run before any of those tests.
	/// </summary>
	private void ReadBase(BinaryReader reader)
	{
		zwj = BinaryHelper.hsa(reader);
		// zwk is the value that ReadBody and WriteBody compare against 217, 257, 268 and 274.
		zwk = BinaryHelper.hsa(reader);
		zwl = BinaryHelper.hsa(reader);
		zwm = BinaryHelper.hsa(reader);
		zwn = BinaryHelper.hsa(reader);
		zwo = BinaryHelper.hsa(reader);
		zwp = BinaryHelper.hsa(reader);
		// BinaryReader.ReadInt32 throws EndOfStreamException if fewer than four bytes remain, so a
		// truncated header fails here.
		zwq = reader.ReadInt32();
		zwr = reader.ReadByte();
		zws = reader.ReadByte();
		// ReadBytes returns a shorter array, without throwing, when the stream ends early. zwt can
		// then hold fewer than 12 bytes, and WriteBase will write back only that many.
		zwt = reader.ReadBytes(12);
	}

	/// <summary>
	/// Writes the header fields in exactly the order ReadBase reads them. Any field added, removed
	/// or reordered must change in both methods. Otherwise every later value in the record is read
	/// from the wrong place.
	/// </summary>
	private void WriteBase(BinaryWriter writer)
	{
		BinaryHelper.hry(writer, zwj);
		BinaryHelper.hry(writer, zwk);
		BinaryHelper.hry(writer, zwl);
		BinaryHelper.hry(writer, zwm);
		BinaryHelper.hry(writer, zwn);
		// zwo is written as currently held, so a change made through IsHidden reaches the output
		// here.
		BinaryHelper.hry(writer, zwo);
		BinaryHelper.hry(writer, zwp);
		writer.Write(zwq);
		writer.Write(zwr);
		writer.Write(zws);
		// BinaryWriter.Write(byte[]) writes the array at its current length with no padding. A zwt
		// that is not 12 bytes long therefore shifts everything after it.
		writer.Write(zwt);
	}

	/// <summary>
	/// Reads 26 raw bytes into zwv, then one helper value into zww. ReadBody calls it right after
	/// zwu, and WriteShortValues keeps the same two-step order.
	/// </summary>
	private void ReadShortValues(BinaryReader reader)
	{
		// ReadBytes may return fewer than 26 bytes at end of stream. The short array is kept as
		// is.
		zwv = reader.ReadBytes(26);
		zww = BinaryHelper.hsa(reader);
	}

	/// <summary>
	/// Mirror of ReadShortValues. zwv is written at whatever length it holds.
	/// </summary>
	private void WriteShortValues(BinaryWriter writer)
	{
		writer.Write(zwv);
		BinaryHelper.hry(writer, zww);
	}

	/// <summary>
	/// Reads one helper value into zwy, then 8 raw bytes, then eight Int32 values zxa through zxh,
	/// then 44 raw bytes. The order here must match WriteLongValues exactly.
	/// </summary>
	private void ReadLongValues(BinaryReader reader)
	{
		// zwy is read with hrz, unlike the header values that use hsa. On the write side, hry is
		// used for both kinds.
		zwy = BinaryHelper.hrz(reader);
		zwz = reader.ReadBytes(8);
		zxa = reader.ReadInt32();
		zxb = reader.ReadInt32();
		zxc = reader.ReadInt32();
		zxd = reader.ReadInt32();
		zxe = reader.ReadInt32();
		zxf = reader.ReadInt32();
		zxg = reader.ReadInt32();
		zxh = reader.ReadInt32();
		// The 44-byte tail is kept as raw bytes and written back unchanged, so its content passes
		// through without being interpreted.
		zxi = reader.ReadBytes(44);
	}

	/// <summary>
	/// Writes the long-values group in the same order ReadLongValues reads it. It uses hry for zwy
	/// and BinaryWriter.Write for the Int32s and the two byte arrays.
	/// </summary>
	private void WriteLongValues(BinaryWriter writer)
	{
		BinaryHelper.hry(writer, zwy);
		writer.Write(zwz);
		writer.Write(zxa);
		writer.Write(zxb);
		writer.Write(zxc);
		writer.Write(zxd);
		writer.Write(zxe);
		writer.Write(zxf);
		writer.Write(zxg);
		writer.Write(zxh);
		writer.Write(zxi);
	}

	/// <summary>
	/// Reads 186 values in sequence through hrz into zxk through aaen. This block is read for every
	/// record regardless of zwk. Each value is identified only by its place in the sequence, so
	/// inserting, dropping or reordering a line here and in WriteOffsets97 shifts all the values
	/// after it.
	/// </summary>
	private void ReadOffsets97(BinaryReader reader)
	{
		// The first value of the block, zxk. It is not among the values Step adjusts.
		zxk = BinaryHelper.hrz(reader);
		zxl = BinaryHelper.hrz(reader);
		zxm = BinaryHelper.hrz(reader);
		zxn = BinaryHelper.hrz(reader);
		zxo = BinaryHelper.hrz(reader);
		zxp = BinaryHelper.hrz(reader);
		zxq = BinaryHelper.hrz(reader);
		zxr = BinaryHelper.hrz(reader);
		zxs = BinaryHelper.hrz(reader);
		zxt = BinaryHelper.hrz(reader);
		zxu = BinaryHelper.hrz(reader);
		zxv = BinaryHelper.hrz(reader);
		zxw = BinaryHelper.hrz(reader);
		zxx = BinaryHelper.hrz(reader);
		zxy = BinaryHelper.hrz(reader);
		zxz = BinaryHelper.hrz(reader);
		zya = BinaryHelper.hrz(reader);
		zyb = BinaryHelper.hrz(reader);
		zyc = BinaryHelper.hrz(reader);
		zyd = BinaryHelper.hrz(reader);
		zye = BinaryHelper.hrz(reader);
		zyf = BinaryHelper.hrz(reader);
		zyg = BinaryHelper.hrz(reader);
		zyh = BinaryHelper.hrz(reader);
		zyi = BinaryHelper.hrz(reader);
		zyj = BinaryHelper.hrz(reader);
		zyk = BinaryHelper.hrz(reader);
		zyl = BinaryHelper.hrz(reader);
		zym = BinaryHelper.hrz(reader);
		zyn = BinaryHelper.hrz(reader);
		zyo = BinaryHelper.hrz(reader);
		zyp = BinaryHelper.hrz(reader);
		zyq = BinaryHelper.hrz(reader);
		zyr = BinaryHelper.hrz(reader);
		zys = BinaryHelper.hrz(reader);
		zyt = BinaryHelper.hrz(reader);
		zyu = BinaryHelper.hrz(reader);
		zyv = BinaryHelper.hrz(reader);
		zyw = BinaryHelper.hrz(reader);
		zyx = BinaryHelper.hrz(reader);
		zyy = BinaryHelper.hrz(reader);
		zyz = BinaryHelper.hrz(reader);
		zza = BinaryHelper.hrz(reader);
		zzb = BinaryHelper.hrz(reader);
		zzc = BinaryHelper.hrz(reader);
		zzd = BinaryHelper.hrz(reader);
		zze = BinaryHelper.hrz(reader);
		zzf = BinaryHelper.hrz(reader);
		zzg = BinaryHelper.hrz(reader);
		zzh = BinaryHelper.hrz(reader);
		zzi = BinaryHelper.hrz(reader);
		zzj = BinaryHelper.hrz(reader);
		zzk = BinaryHelper.hrz(reader);
		zzl = BinaryHelper.hrz(reader);
		zzm = BinaryHelper.hrz(reader);
		zzn = BinaryHelper.hrz(reader);
		zzo = BinaryHelper.hrz(reader);
		zzp = BinaryHelper.hrz(reader);
		zzq = BinaryHelper.hrz(reader);
		zzr = BinaryHelper.hrz(reader);
		zzs = BinaryHelper.hrz(reader);
		zzt = BinaryHelper.hrz(reader);
		zzu = BinaryHelper.hrz(reader);
		zzv = BinaryHelper.hrz(reader);
		zzw = BinaryHelper.hrz(reader);
		zzx = BinaryHelper.hrz(reader);
		zzy = BinaryHelper.hrz(reader);
		zzz = BinaryHelper.hrz(reader);
		aaaa = BinaryHelper.hrz(reader);
		aaab = BinaryHelper.hrz(reader);
		aaac = BinaryHelper.hrz(reader);
		aaad = BinaryHelper.hrz(reader);
		aaae = BinaryHelper.hrz(reader);
		aaaf = BinaryHelper.hrz(reader);
		aaag = BinaryHelper.hrz(reader);
		aaah = BinaryHelper.hrz(reader);
		aaai = BinaryHelper.hrz(reader);
		aaaj = BinaryHelper.hrz(reader);
		aaak = BinaryHelper.hrz(reader);
		aaal = BinaryHelper.hrz(reader);
		aaam = BinaryHelper.hrz(reader);
		aaan = BinaryHelper.hrz(reader);
		aaao = BinaryHelper.hrz(reader);
		aaap = BinaryHelper.hrz(reader);
		aaaq = BinaryHelper.hrz(reader);
		aaar = BinaryHelper.hrz(reader);
		aaas = BinaryHelper.hrz(reader);
		aaat = BinaryHelper.hrz(reader);
		aaau = BinaryHelper.hrz(reader);
		aaav = BinaryHelper.hrz(reader);
		aaaw = BinaryHelper.hrz(reader);
		aaax = BinaryHelper.hrz(reader);
		aaay = BinaryHelper.hrz(reader);
		aaaz = BinaryHelper.hrz(reader);
		aaba = BinaryHelper.hrz(reader);
		aabb = BinaryHelper.hrz(reader);
		aabc = BinaryHelper.hrz(reader);
		aabd = BinaryHelper.hrz(reader);
		aabe = BinaryHelper.hrz(reader);
		aabf = BinaryHelper.hrz(reader);
		aabg = BinaryHelper.hrz(reader);
		aabh = BinaryHelper.hrz(reader);
		aabi = BinaryHelper.hrz(reader);
		aabj = BinaryHelper.hrz(reader);
		aabk = BinaryHelper.hrz(reader);
		aabl = BinaryHelper.hrz(reader);
		aabm = BinaryHelper.hrz(reader);
		aabn = BinaryHelper.hrz(reader);
		aabo = BinaryHelper.hrz(reader);
		aabp = BinaryHelper.hrz(reader);
		aabq = BinaryHelper.hrz(reader);
		aabr = BinaryHelper.hrz(reader);
		aabs = BinaryHelper.hrz(reader);
		aabt = BinaryHelper.hrz(reader);
		aabu = BinaryHelper.hrz(reader);
		aabv = BinaryHelper.hrz(reader);
		aabw = BinaryHelper.hrz(reader);
		aabx = BinaryHelper.hrz(reader);
		aaby = BinaryHelper.hrz(reader);
		aabz = BinaryHelper.hrz(reader);
		aaca = BinaryHelper.hrz(reader);
		aacb = BinaryHelper.hrz(reader);
		aacc = BinaryHelper.hrz(reader);
		aacd = BinaryHelper.hrz(reader);
		aace = BinaryHelper.hrz(reader);
		aacf = BinaryHelper.hrz(reader);
		aacg = BinaryHelper.hrz(reader);
		aach = BinaryHelper.hrz(reader);
		aaci = BinaryHelper.hrz(reader);
		aacj = BinaryHelper.hrz(reader);
		aack = BinaryHelper.hrz(reader);
		aacl = BinaryHelper.hrz(reader);
		aacm = BinaryHelper.hrz(reader);
		aacn = BinaryHelper.hrz(reader);
		aaco = BinaryHelper.hrz(reader);
		aacp = BinaryHelper.hrz(reader);
		aacq = BinaryHelper.hrz(reader);
		aacr = BinaryHelper.hrz(reader);
		aacs = BinaryHelper.hrz(reader);
		aact = BinaryHelper.hrz(reader);
		aacu = BinaryHelper.hrz(reader);
		aacv = BinaryHelper.hrz(reader);
		aacw = BinaryHelper.hrz(reader);
		aacx = BinaryHelper.hrz(reader);
		aacy = BinaryHelper.hrz(reader);
		aacz = BinaryHelper.hrz(reader);
		aada = BinaryHelper.hrz(reader);
		aadb = BinaryHelper.hrz(reader);
		aadc = BinaryHelper.hrz(reader);
		aadd = BinaryHelper.hrz(reader);
		aade = BinaryHelper.hrz(reader);
		aadf = BinaryHelper.hrz(reader);
		aadg = BinaryHelper.hrz(reader);
		aadh = BinaryHelper.hrz(reader);
		aadi = BinaryHelper.hrz(reader);
		aadj = BinaryHelper.hrz(reader);
		aadk = BinaryHelper.hrz(reader);
		aadl = BinaryHelper.hrz(reader);
		aadm = BinaryHelper.hrz(reader);
		aadn = BinaryHelper.hrz(reader);
		aado = BinaryHelper.hrz(reader);
		aadp = BinaryHelper.hrz(reader);
		aadq = BinaryHelper.hrz(reader);
		aadr = BinaryHelper.hrz(reader);
		aads = BinaryHelper.hrz(reader);
		aadt = BinaryHelper.hrz(reader);
		aadu = BinaryHelper.hrz(reader);
		aadv = BinaryHelper.hrz(reader);
		aadw = BinaryHelper.hrz(reader);
		aadx = BinaryHelper.hrz(reader);
		aady = BinaryHelper.hrz(reader);
		aadz = BinaryHelper.hrz(reader);
		aaea = BinaryHelper.hrz(reader);
		aaeb = BinaryHelper.hrz(reader);
		aaec = BinaryHelper.hrz(reader);
		aaed = BinaryHelper.hrz(reader);
		aaee = BinaryHelper.hrz(reader);
		aaef = BinaryHelper.hrz(reader);
		aaeg = BinaryHelper.hrz(reader);
		aaeh = BinaryHelper.hrz(reader);
		aaei = BinaryHelper.hrz(reader);
		aaej = BinaryHelper.hrz(reader);
		aaek = BinaryHelper.hrz(reader);
		aael = BinaryHelper.hrz(reader);
		aaem = BinaryHelper.hrz(reader);
		aaen = BinaryHelper.hrz(reader);
	}

	/// <summary>
	/// Writes the same 186 values in the same order ReadOffsets97 reads them. Any change of these
	/// values made through Step is carried into the output here.
	/// </summary>
	private void WriteOffsets97(BinaryWriter writer)
	{
		BinaryHelper.hry(writer, zxk);
		BinaryHelper.hry(writer, zxl);
		BinaryHelper.hry(writer, zxm);
		BinaryHelper.hry(writer, zxn);
		BinaryHelper.hry(writer, zxo);
		BinaryHelper.hry(writer, zxp);
		BinaryHelper.hry(writer, zxq);
		BinaryHelper.hry(writer, zxr);
		BinaryHelper.hry(writer, zxs);
		BinaryHelper.hry(writer, zxt);
		BinaryHelper.hry(writer, zxu);
		BinaryHelper.hry(writer, zxv);
		BinaryHelper.hry(writer, zxw);
		BinaryHelper.hry(writer, zxx);
		BinaryHelper.hry(writer, zxy);
		BinaryHelper.hry(writer, zxz);
		BinaryHelper.hry(writer, zya);
		BinaryHelper.hry(writer, zyb);
		BinaryHelper.hry(writer, zyc);
		BinaryHelper.hry(writer, zyd);
		BinaryHelper.hry(writer, zye);
		BinaryHelper.hry(writer, zyf);
		BinaryHelper.hry(writer, zyg);
		BinaryHelper.hry(writer, zyh);
		BinaryHelper.hry(writer, zyi);
		BinaryHelper.hry(writer, zyj);
		BinaryHelper.hry(writer, zyk);
		BinaryHelper.hry(writer, zyl);
		BinaryHelper.hry(writer, zym);
		BinaryHelper.hry(writer, zyn);
		BinaryHelper.hry(writer, zyo);
		BinaryHelper.hry(writer, zyp);
		BinaryHelper.hry(writer, zyq);
		BinaryHelper.hry(writer, zyr);
		BinaryHelper.hry(writer, zys);
		BinaryHelper.hry(writer, zyt);
		BinaryHelper.hry(writer, zyu);
		BinaryHelper.hry(writer, zyv);
		BinaryHelper.hry(writer, zyw);
		BinaryHelper.hry(writer, zyx);
		BinaryHelper.hry(writer, zyy);
		BinaryHelper.hry(writer, zyz);
		BinaryHelper.hry(writer, zza);
		BinaryHelper.hry(writer, zzb);
		BinaryHelper.hry(writer, zzc);
		BinaryHelper.hry(writer, zzd);
		BinaryHelper.hry(writer, zze);
		BinaryHelper.hry(writer, zzf);
		BinaryHelper.hry(writer, zzg);
		BinaryHelper.hry(writer, zzh);
		BinaryHelper.hry(writer, zzi);
		BinaryHelper.hry(writer, zzj);
		BinaryHelper.hry(writer, zzk);
		BinaryHelper.hry(writer, zzl);
		BinaryHelper.hry(writer, zzm);
		BinaryHelper.hry(writer, zzn);
		BinaryHelper.hry(writer, zzo);
		BinaryHelper.hry(writer, zzp);
		BinaryHelper.hry(writer, zzq);
		BinaryHelper.hry(writer, zzr);
		BinaryHelper.hry(writer, zzs);
		BinaryHelper.hry(writer, zzt);
		BinaryHelper.hry(writer, zzu);
		BinaryHelper.hry(writer, zzv);
		BinaryHelper.hry(writer, zzw);
		BinaryHelper.hry(writer, zzx);
		BinaryHelper.hry(writer, zzy);
		BinaryHelper.hry(writer, zzz);
		BinaryHelper.hry(writer, aaaa);
		BinaryHelper.hry(writer, aaab);
		BinaryHelper.hry(writer, aaac);
		BinaryHelper.hry(writer, aaad);
		BinaryHelper.hry(writer, aaae);
		BinaryHelper.hry(writer, aaaf);
		BinaryHelper.hry(writer, aaag);
		BinaryHelper.hry(writer, aaah);
		BinaryHelper.hry(writer, aaai);
		BinaryHelper.hry(writer, aaaj);
		BinaryHelper.hry(writer, aaak);
		BinaryHelper.hry(writer, aaal);
		BinaryHelper.hry(writer, aaam);
		BinaryHelper.hry(writer, aaan);
		BinaryHelper.hry(writer, aaao);
		BinaryHelper.hry(writer, aaap);
		BinaryHelper.hry(writer, aaaq);
		BinaryHelper.hry(writer, aaar);
		BinaryHelper.hry(writer, aaas);
		BinaryHelper.hry(writer, aaat);
		BinaryHelper.hry(writer, aaau);
		BinaryHelper.hry(writer, aaav);
		BinaryHelper.hry(writer, aaaw);
		BinaryHelper.hry(writer, aaax);
		BinaryHelper.hry(writer, aaay);
		BinaryHelper.hry(writer, aaaz);
		BinaryHelper.hry(writer, aaba);
		BinaryHelper.hry(writer, aabb);
		BinaryHelper.hry(writer, aabc);
		BinaryHelper.hry(writer, aabd);
		BinaryHelper.hry(writer, aabe);
		BinaryHelper.hry(writer, aabf);
		BinaryHelper.hry(writer, aabg);
		BinaryHelper.hry(writer, aabh);
		BinaryHelper.hry(writer, aabi);
		BinaryHelper.hry(writer, aabj);
		BinaryHelper.hry(writer, aabk);
		BinaryHelper.hry(writer, aabl);
		BinaryHelper.hry(writer, aabm);
		BinaryHelper.hry(writer, aabn);
		BinaryHelper.hry(writer, aabo);
		BinaryHelper.hry(writer, aabp);
		BinaryHelper.hry(writer, aabq);
		BinaryHelper.hry(writer, aabr);
		BinaryHelper.hry(writer, aabs);
		BinaryHelper.hry(writer, aabt);
		BinaryHelper.hry(writer, aabu);
		BinaryHelper.hry(writer, aabv);
		BinaryHelper.hry(writer, aabw);
		BinaryHelper.hry(writer, aabx);
		BinaryHelper.hry(writer, aaby);
		BinaryHelper.hry(writer, aabz);
		BinaryHelper.hry(writer, aaca);
		BinaryHelper.hry(writer, aacb);
		BinaryHelper.hry(writer, aacc);
		BinaryHelper.hry(writer, aacd);
		BinaryHelper.hry(writer, aace);
		BinaryHelper.hry(writer, aacf);
		BinaryHelper.hry(writer, aacg);
		BinaryHelper.hry(writer, aach);
		BinaryHelper.hry(writer, aaci);
		BinaryHelper.hry(writer, aacj);
		BinaryHelper.hry(writer, aack);
		BinaryHelper.hry(writer, aacl);
		BinaryHelper.hry(writer, aacm);
		BinaryHelper.hry(writer, aacn);
		BinaryHelper.hry(writer, aaco);
		BinaryHelper.hry(writer, aacp);
		BinaryHelper.hry(writer, aacq);
		BinaryHelper.hry(writer, aacr);
		BinaryHelper.hry(writer, aacs);
		BinaryHelper.hry(writer, aact);
		BinaryHelper.hry(writer, aacu);
		BinaryHelper.hry(writer, aacv);
		BinaryHelper.hry(writer, aacw);
		BinaryHelper.hry(writer, aacx);
		BinaryHelper.hry(writer, aacy);
		BinaryHelper.hry(writer, aacz);
		BinaryHelper.hry(writer, aada);
		BinaryHelper.hry(writer, aadb);
		BinaryHelper.hry(writer, aadc);
		BinaryHelper.hry(writer, aadd);
		BinaryHelper.hry(writer, aade);
		BinaryHelper.hry(writer, aadf);
		BinaryHelper.hry(writer, aadg);
		BinaryHelper.hry(writer, aadh);
		BinaryHelper.hry(writer, aadi);
		BinaryHelper.hry(writer, aadj);
		BinaryHelper.hry(writer, aadk);
		BinaryHelper.hry(writer, aadl);
		BinaryHelper.hry(writer, aadm);
		BinaryHelper.hry(writer, aadn);
		BinaryHelper.hry(writer, aado);
		BinaryHelper.hry(writer, aadp);
		BinaryHelper.hry(writer, aadq);
		BinaryHelper.hry(writer, aadr);
		BinaryHelper.hry(writer, aads);
		BinaryHelper.hry(writer, aadt);
		BinaryHelper.hry(writer, aadu);
		BinaryHelper.hry(writer, aadv);
		BinaryHelper.hry(writer, aadw);
		BinaryHelper.hry(writer, aadx);
		BinaryHelper.hry(writer, aady);
		BinaryHelper.hry(writer, aadz);
		BinaryHelper.hry(writer, aaea);
		BinaryHelper.hry(writer, aaeb);
		BinaryHelper.hry(writer, aaec);
		BinaryHelper.hry(writer, aaed);
		BinaryHelper.hry(writer, aaee);
		BinaryHelper.hry(writer, aaef);
		BinaryHelper.hry(writer, aaeg);
		BinaryHelper.hry(writer, aaeh);
		BinaryHelper.hry(writer, aaei);
		BinaryHelper.hry(writer, aaej);
		BinaryHelper.hry(writer, aaek);
		BinaryHelper.hry(writer, aael);
		BinaryHelper.hry(writer, aaem);
		BinaryHelper.hry(writer, aaen);
	}

	/// <summary>
	/// Reads a further 30 values, aaeo through aafr. ReadBody calls this only when zwk is 217 or
	/// more. For a record below that, these fields are never set by reading.
	/// </summary>
	private void ReadOffsets2000(BinaryReader reader)
	{
		aaeo = BinaryHelper.hrz(reader);
		aaep = BinaryHelper.hrz(reader);
		aaeq = BinaryHelper.hrz(reader);
		aaer = BinaryHelper.hrz(reader);
		aaes = BinaryHelper.hrz(reader);
		aaet = BinaryHelper.hrz(reader);
		aaeu = BinaryHelper.hrz(reader);
		aaev = BinaryHelper.hrz(reader);
		aaew = BinaryHelper.hrz(reader);
		aaex = BinaryHelper.hrz(reader);
		aaey = BinaryHelper.hrz(reader);
		aaez = BinaryHelper.hrz(reader);
		aafa = BinaryHelper.hrz(reader);
		aafb = BinaryHelper.hrz(reader);
		aafc = BinaryHelper.hrz(reader);
		aafd = BinaryHelper.hrz(reader);
		aafe = BinaryHelper.hrz(reader);
		aaff = BinaryHelper.hrz(reader);
		aafg = BinaryHelper.hrz(reader);
		aafh = BinaryHelper.hrz(reader);
		aafi = BinaryHelper.hrz(reader);
		aafj = BinaryHelper.hrz(reader);
		aafk = BinaryHelper.hrz(reader);
		aafl = BinaryHelper.hrz(reader);
		aafm = BinaryHelper.hrz(reader);
		aafn = BinaryHelper.hrz(reader);
		aafo = BinaryHelper.hrz(reader);
		aafp = BinaryHelper.hrz(reader);
		aafq = BinaryHelper.hrz(reader);
		aafr = BinaryHelper.hrz(reader);
	}

	/// <summary>
	/// Writes the 30 values of ReadOffsets2000 back in the same order. WriteBody calls it under the
	/// same zwk &gt;= 217 test.
	/// </summary>
	private void WriteOffsets2000(BinaryWriter writer)
	{
		BinaryHelper.hry(writer, aaeo);
		BinaryHelper.hry(writer, aaep);
		BinaryHelper.hry(writer, aaeq);
		BinaryHelper.hry(writer, aaer);
		BinaryHelper.hry(writer, aaes);
		BinaryHelper.hry(writer, aaet);
		BinaryHelper.hry(writer, aaeu);
		BinaryHelper.hry(writer, aaev);
		BinaryHelper.hry(writer, aaew);
		BinaryHelper.hry(writer, aaex);
		BinaryHelper.hry(writer, aaey);
		BinaryHelper.hry(writer, aaez);
		BinaryHelper.hry(writer, aafa);
		BinaryHelper.hry(writer, aafb);
		BinaryHelper.hry(writer, aafc);
		BinaryHelper.hry(writer, aafd);
		BinaryHelper.hry(writer, aafe);
		BinaryHelper.hry(writer, aaff);
		BinaryHelper.hry(writer, aafg);
		BinaryHelper.hry(writer, aafh);
		BinaryHelper.hry(writer, aafi);
		BinaryHelper.hry(writer, aafj);
		BinaryHelper.hry(writer, aafk);
		BinaryHelper.hry(writer, aafl);
		BinaryHelper.hry(writer, aafm);
		BinaryHelper.hry(writer, aafn);
		BinaryHelper.hry(writer, aafo);
		BinaryHelper.hry(writer, aafp);
		BinaryHelper.hry(writer, aafq);
		BinaryHelper.hry(writer, aafr);
	}

	/// <summary>
	/// Reads 56 values, aafs through aahv. ReadBody calls this only when zwk is 257 or more, which
	/// also means the 2000 block was read first.
	/// </summary>
	private void ReadOffsets2002(BinaryReader reader)
	{
		aafs = BinaryHelper.hrz(reader);
		aaft = BinaryHelper.hrz(reader);
		aafu = BinaryHelper.hrz(reader);
		aafv = BinaryHelper.hrz(reader);
		aafw = BinaryHelper.hrz(reader);
		aafx = BinaryHelper.hrz(reader);
		aafy = BinaryHelper.hrz(reader);
		aafz = BinaryHelper.hrz(reader);
		aaga = BinaryHelper.hrz(reader);
		aagb = BinaryHelper.hrz(reader);
		aagc = BinaryHelper.hrz(reader);
		aagd = BinaryHelper.hrz(reader);
		aage = BinaryHelper.hrz(reader);
		aagf = BinaryHelper.hrz(reader);
		aagg = BinaryHelper.hrz(reader);
		aagh = BinaryHelper.hrz(reader);
		aagi = BinaryHelper.hrz(reader);
		aagj = BinaryHelper.hrz(reader);
		aagk = BinaryHelper.hrz(reader);
		aagl = BinaryHelper.hrz(reader);
		aagm = BinaryHelper.hrz(reader);
		aagn = BinaryHelper.hrz(reader);
		aago = BinaryHelper.hrz(reader);
		aagp = BinaryHelper.hrz(reader);
		aagq = BinaryHelper.hrz(reader);
		aagr = BinaryHelper.hrz(reader);
		aags = BinaryHelper.hrz(reader);
		aagt = BinaryHelper.hrz(reader);
		aagu = BinaryHelper.hrz(reader);
		aagv = BinaryHelper.hrz(reader);
		aagw = BinaryHelper.hrz(reader);
		aagx = BinaryHelper.hrz(reader);
		aagy = BinaryHelper.hrz(reader);
		aagz = BinaryHelper.hrz(reader);
		aaha = BinaryHelper.hrz(reader);
		aahb = BinaryHelper.hrz(reader);
		aahc = BinaryHelper.hrz(reader);
		aahd = BinaryHelper.hrz(reader);
		aahe = BinaryHelper.hrz(reader);
		aahf = BinaryHelper.hrz(reader);
		aahg = BinaryHelper.hrz(reader);
		aahh = BinaryHelper.hrz(reader);
		aahi = BinaryHelper.hrz(reader);
		aahj = BinaryHelper.hrz(reader);
		aahk = BinaryHelper.hrz(reader);
		aahl = BinaryHelper.hrz(reader);
		aahm = BinaryHelper.hrz(reader);
		aahn = BinaryHelper.hrz(reader);
		aaho = BinaryHelper.hrz(reader);
		aahp = BinaryHelper.hrz(reader);
		aahq = BinaryHelper.hrz(reader);
		aahr = BinaryHelper.hrz(reader);
		aahs = BinaryHelper.hrz(reader);
		aaht = BinaryHelper.hrz(reader);
		aahu = BinaryHelper.hrz(reader);
		aahv = BinaryHelper.hrz(reader);
	}

	/// <summary>
	/// Writes the 56 values of ReadOffsets2002 in the same order, under the same zwk &gt;= 257
	/// test.
	/// </summary>
	private void WriteOffsets2002(BinaryWriter writer)
	{
		BinaryHelper.hry(writer, aafs);
		BinaryHelper.hry(writer, aaft);
		BinaryHelper.hry(writer, aafu);
		BinaryHelper.hry(writer, aafv);
		BinaryHelper.hry(writer, aafw);
		BinaryHelper.hry(writer, aafx);
		BinaryHelper.hry(writer, aafy);
		BinaryHelper.hry(writer, aafz);
		BinaryHelper.hry(writer, aaga);
		BinaryHelper.hry(writer, aagb);
		BinaryHelper.hry(writer, aagc);
		BinaryHelper.hry(writer, aagd);
		BinaryHelper.hry(writer, aage);
		BinaryHelper.hry(writer, aagf);
		BinaryHelper.hry(writer, aagg);
		BinaryHelper.hry(writer, aagh);
		BinaryHelper.hry(writer, aagi);
		BinaryHelper.hry(writer, aagj);
		BinaryHelper.hry(writer, aagk);
		BinaryHelper.hry(writer, aagl);
		BinaryHelper.hry(writer, aagm);
		BinaryHelper.hry(writer, aagn);
		BinaryHelper.hry(writer, aago);
		BinaryHelper.hry(writer, aagp);
		BinaryHelper.hry(writer, aagq);
		BinaryHelper.hry(writer, aagr);
		BinaryHelper.hry(writer, aags);
		BinaryHelper.hry(writer, aagt);
		BinaryHelper.hry(writer, aagu);
		BinaryHelper.hry(writer, aagv);
		BinaryHelper.hry(writer, aagw);
		BinaryHelper.hry(writer, aagx);
		BinaryHelper.hry(writer, aagy);
		BinaryHelper.hry(writer, aagz);
		BinaryHelper.hry(writer, aaha);
		BinaryHelper.hry(writer, aahb);
		BinaryHelper.hry(writer, aahc);
		BinaryHelper.hry(writer, aahd);
		BinaryHelper.hry(writer, aahe);
		BinaryHelper.hry(writer, aahf);
		BinaryHelper.hry(writer, aahg);
		BinaryHelper.hry(writer, aahh);
		BinaryHelper.hry(writer, aahi);
		BinaryHelper.hry(writer, aahj);
		BinaryHelper.hry(writer, aahk);
		BinaryHelper.hry(writer, aahl);
		BinaryHelper.hry(writer, aahm);
		BinaryHelper.hry(writer, aahn);
		BinaryHelper.hry(writer, aaho);
		BinaryHelper.hry(writer, aahp);
		BinaryHelper.hry(writer, aahq);
		BinaryHelper.hry(writer, aahr);
		BinaryHelper.hry(writer, aahs);
		BinaryHelper.hry(writer, aaht);
		BinaryHelper.hry(writer, aahu);
		BinaryHelper.hry(writer, aahv);
	}

	/// <summary>
	/// Reads 56 values, aahw through aajz. ReadBody calls this only when zwk is 268 or more.
	/// </summary>
	private void ReadOffsets2003(BinaryReader reader)
	{
		aahw = BinaryHelper.hrz(reader);
		aahx = BinaryHelper.hrz(reader);
		aahy = BinaryHelper.hrz(reader);
		aahz = BinaryHelper.hrz(reader);
		aaia = BinaryHelper.hrz(reader);
		aaib = BinaryHelper.hrz(reader);
		aaic = BinaryHelper.hrz(reader);
		aaid = BinaryHelper.hrz(reader);
		aaie = BinaryHelper.hrz(reader);
		aaif = BinaryHelper.hrz(reader);
		aaig = BinaryHelper.hrz(reader);
		aaih = BinaryHelper.hrz(reader);
		aaii = BinaryHelper.hrz(reader);
		aaij = BinaryHelper.hrz(reader);
		aaik = BinaryHelper.hrz(reader);
		aail = BinaryHelper.hrz(reader);
		aaim = BinaryHelper.hrz(reader);
		aain = BinaryHelper.hrz(reader);
		aaio = BinaryHelper.hrz(reader);
		aaip = BinaryHelper.hrz(reader);
		aaiq = BinaryHelper.hrz(reader);
		aair = BinaryHelper.hrz(reader);
		aais = BinaryHelper.hrz(reader);
		aait = BinaryHelper.hrz(reader);
		aaiu = BinaryHelper.hrz(reader);
		aaiv = BinaryHelper.hrz(reader);
		aaiw = BinaryHelper.hrz(reader);
		aaix = BinaryHelper.hrz(reader);
		aaiy = BinaryHelper.hrz(reader);
		aaiz = BinaryHelper.hrz(reader);
		aaja = BinaryHelper.hrz(reader);
		aajb = BinaryHelper.hrz(reader);
		aajc = BinaryHelper.hrz(reader);
		aajd = BinaryHelper.hrz(reader);
		aaje = BinaryHelper.hrz(reader);
		aajf = BinaryHelper.hrz(reader);
		aajg = BinaryHelper.hrz(reader);
		aajh = BinaryHelper.hrz(reader);
		aaji = BinaryHelper.hrz(reader);
		aajj = BinaryHelper.hrz(reader);
		aajk = BinaryHelper.hrz(reader);
		aajl = BinaryHelper.hrz(reader);
		aajm = BinaryHelper.hrz(reader);
		aajn = BinaryHelper.hrz(reader);
		aajo = BinaryHelper.hrz(reader);
		aajp = BinaryHelper.hrz(reader);
		aajq = BinaryHelper.hrz(reader);
		aajr = BinaryHelper.hrz(reader);
		aajs = BinaryHelper.hrz(reader);
		aajt = BinaryHelper.hrz(reader);
		aaju = BinaryHelper.hrz(reader);
		aajv = BinaryHelper.hrz(reader);
		aajw = BinaryHelper.hrz(reader);
		aajx = BinaryHelper.hrz(reader);
		aajy = BinaryHelper.hrz(reader);
		aajz = BinaryHelper.hrz(reader);
	}

	/// <summary>
	/// Writes the 56 values of ReadOffsets2003 in the same order, under the same zwk &gt;= 268
	/// test.
	/// </summary>
	private void WriteOffsets2003(BinaryWriter writer)
	{
		BinaryHelper.hry(writer, aahw);
		BinaryHelper.hry(writer, aahx);
		BinaryHelper.hry(writer, aahy);
		BinaryHelper.hry(writer, aahz);
		BinaryHelper.hry(writer, aaia);
		BinaryHelper.hry(writer, aaib);
		BinaryHelper.hry(writer, aaic);
		BinaryHelper.hry(writer, aaid);
		BinaryHelper.hry(writer, aaie);
		BinaryHelper.hry(writer, aaif);
		BinaryHelper.hry(writer, aaig);
		BinaryHelper.hry(writer, aaih);
		BinaryHelper.hry(writer, aaii);
		BinaryHelper.hry(writer, aaij);
		BinaryHelper.hry(writer, aaik);
		BinaryHelper.hry(writer, aail);
		BinaryHelper.hry(writer, aaim);
		BinaryHelper.hry(writer, aain);
		BinaryHelper.hry(writer, aaio);
		BinaryHelper.hry(writer, aaip);
		BinaryHelper.hry(writer, aaiq);
		BinaryHelper.hry(writer, aair);
		BinaryHelper.hry(writer, aais);
		BinaryHelper.hry(writer, aait);
		BinaryHelper.hry(writer, aaiu);
		BinaryHelper.hry(writer, aaiv);
		BinaryHelper.hry(writer, aaiw);
		BinaryHelper.hry(writer, aaix);
		BinaryHelper.hry(writer, aaiy);
		BinaryHelper.hry(writer, aaiz);
		BinaryHelper.hry(writer, aaja);
		BinaryHelper.hry(writer, aajb);
		BinaryHelper.hry(writer, aajc);
		BinaryHelper.hry(writer, aajd);
		BinaryHelper.hry(writer, aaje);
		BinaryHelper.hry(writer, aajf);
		BinaryHelper.hry(writer, aajg);
		BinaryHelper.hry(writer, aajh);
		BinaryHelper.hry(writer, aaji);
		BinaryHelper.hry(writer, aajj);
		BinaryHelper.hry(writer, aajk);
		BinaryHelper.hry(writer, aajl);
		BinaryHelper.hry(writer, aajm);
		BinaryHelper.hry(writer, aajn);
		BinaryHelper.hry(writer, aajo);
		BinaryHelper.hry(writer, aajp);
		BinaryHelper.hry(writer, aajq);
		BinaryHelper.hry(writer, aajr);
		BinaryHelper.hry(writer, aajs);
		BinaryHelper.hry(writer, aajt);
		BinaryHelper.hry(writer, aaju);
		BinaryHelper.hry(writer, aajv);
		BinaryHelper.hry(writer, aajw);
		BinaryHelper.hry(writer, aajx);
		BinaryHelper.hry(writer, aajy);
		BinaryHelper.hry(writer, aajz);
	}

	/// <summary>
	/// Reads the last block as 152 raw bytes into aaka, without interpreting them. ReadBody calls
	/// it only when zwk is 274 or more. As with the other ReadBytes calls, a stream that ends early
	/// yields a shorter array.
	/// </summary>
	private void ReadOffsets2007(BinaryReader reader)
	{
		aaka = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes aaka back at its current length, under the same zwk &gt;= 274 test in WriteBody.
	/// </summary>
	private void WriteOffsets2007(BinaryWriter writer)
	{
		writer.Write(aaka);
	}

	/// <summary>
	/// Reads the whole record body. The order is: the header, zwu, the short values, zwx, the long
	/// values, zxj, the ReadOffsets97 block, and then the optional blocks. The thresholds rise from
	/// block to block. Example: zwk = 260 reads the 2000 and 2002 blocks but skips the 2003 and
	/// 2007 blocks, while zwk = 216 stops after ReadOffsets97. zwk = 274 or more reads all five
	/// blocks.
	/// </summary>
	protected override void ReadBody(BinaryReader reader)
	{
		ReadBase(reader);
		// zwu sits between the header and the short-values group. Its place is fixed by this call
		// order, which WriteBody repeats.
		zwu = BinaryHelper.hsa(reader);
		ReadShortValues(reader);
		// zwx sits between the short-values and long-values groups.
		zwx = BinaryHelper.hsa(reader);
		ReadLongValues(reader);
		// zxj comes just before the 186-value block.
		zxj = BinaryHelper.hsa(reader);
		ReadOffsets97(reader);
		// These tests are independent ifs with rising thresholds, so any zwk that passes a later
		// test has already passed every earlier one. The blocks are read strictly in order, and
		// none is skipped in the middle.
		if (zwk >= 217)
		{
			ReadOffsets2000(reader);
		}
		if (zwk >= 257)
		{
			ReadOffsets2002(reader);
		}
		if (zwk >= 268)
		{
			ReadOffsets2003(reader);
		}
		// Highest threshold: only a zwk of 274 or more reaches the raw 152-byte block.
		if (zwk >= 274)
		{
			ReadOffsets2007(reader);
		}
	}

	/// <summary>
	/// Writes the record body in the same order ReadBody reads it. The same zwk tests decide which
	/// optional blocks are written. If zwk is changed between reading and writing, the set of
	/// blocks written changes with it. A block that becomes enabled this way is written from
	/// whatever its fields currently hold, since it was never read.
	/// </summary>
	protected override void WriteBody(BinaryWriter writer)
	{
		WriteBase(writer);
		// zwu, zwx and zxj are written in the same slots ReadBody reads them from. Moving any of
		// these calls misaligns the output.
		BinaryHelper.hry(writer, zwu);
		WriteShortValues(writer);
		BinaryHelper.hry(writer, zwx);
		WriteLongValues(writer);
		BinaryHelper.hry(writer, zxj);
		WriteOffsets97(writer);
		// These thresholds must stay equal to the ones in ReadBody. Otherwise a read followed by a
		// write would add or drop whole blocks.
		if (zwk >= 217)
		{
			WriteOffsets2000(writer);
		}
		if (zwk >= 257)
		{
			WriteOffsets2002(writer);
		}
		if (zwk >= 268)
		{
			WriteOffsets2003(writer);
		}
		if (zwk >= 274)
		{
			WriteOffsets2007(writer);
		}
	}

	/// <summary>
	/// Adds delta to each of 44 values from the ReadOffsets97 block, but only where the value is
	/// strictly greater than position. Values from the later zwk-gated blocks are not touched. Each
	/// test is independent of the others, so their order does not change the result. Example:
	/// position 1000 and delta 50 turns 1200 into 1250, while 1000 and 800 stay as they are. A
	/// negative delta moves values down. Nothing bounds the result, so a value can fall to or below
	/// position.
	/// </summary>
	public void Step(long position, long delta)
	{
		// The strict comparison leaves a value exactly equal to position where it is. Only values
		// after it move.
		if (zyk > position)
		{
			// The test uses the value from before the addition, so each field is shifted at most
			// once per call.
			zyk += delta;
		}
		if (aabg > position)
		{
			aabg += delta;
		}
		if (zyw > position)
		{
			zyw += delta;
		}
		if (aabc > position)
		{
			aabc += delta;
		}
		if (zyu > position)
		{
			zyu += delta;
		}
		if (zys > position)
		{
			zys += delta;
		}
		if (aaby > position)
		{
			aaby += delta;
		}
		if (zyy > position)
		{
			zyy += delta;
		}
		if (zyq > position)
		{
			zyq += delta;
		}
		if (aabu > position)
		{
			aabu += delta;
		}
		if (aady > position)
		{
			aady += delta;
		}
		if (aaaq > position)
		{
			aaaq += delta;
		}
		if (aaas > position)
		{
			aaas += delta;
		}
		if (zzc > position)
		{
			zzc += delta;
		}
		if (zze > position)
		{
			zze += delta;
		}
		if (aabq > position)
		{
			aabq += delta;
		}
		if (aaao > position)
		{
			aaao += delta;
		}
		if (aaam > position)
		{
			aaam += delta;
		}
		if (aaag > position)
		{
			aaag += delta;
		}
		if (zza > position)
		{
			zza += delta;
		}
		if (aacs > position)
		{
			aacs += delta;
		}
		if (aace > position)
		{
			aace += delta;
		}
		if (aabo > position)
		{
			aabo += delta;
		}
		if (aadc > position)
		{
			aadc += delta;
		}
		if (aadw > position)
		{
			aadw += delta;
		}
		if (aabm > position)
		{
			aabm += delta;
		}
		if (aabk > position)
		{
			aabk += delta;
		}
		if (aacy > position)
		{
			aacy += delta;
		}
		if (aaek > position)
		{
			aaek += delta;
		}
		if (zzg > position)
		{
			zzg += delta;
		}
		if (aacu > position)
		{
			aacu += delta;
		}
		if (aaca > position)
		{
			aaca += delta;
		}
		if (zzm > position)
		{
			zzm += delta;
		}
		if (zzq > position)
		{
			zzq += delta;
		}
		if (zzo > position)
		{
			zzo += delta;
		}
		if (zzk > position)
		{
			zzk += delta;
		}
		if (zzs > position)
		{
			zzs += delta;
		}
		if (zzy > position)
		{
			zzy += delta;
		}
		if (aaau > position)
		{
			aaau += delta;
		}
		if (aabi > position)
		{
			aabi += delta;
		}
		if (zyo > position)
		{
			zyo += delta;
		}
		if (zzu > position)
		{
			zzu += delta;
		}
		if (zzw > position)
		{
			zzw += delta;
		}
		if (zzi > position)
		{
			zzi += delta;
		}
	}

	/// <summary>
	/// The constructor does no work of its own. The record's values are set by ReadBody or through
	/// IsHidden and Step.
	/// </summary>
	public FileInformationBlock()
	{
	}
}
