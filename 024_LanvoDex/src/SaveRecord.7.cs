/*
 * Reads and writes one binary record as a fixed sequence of fields, where the amount of trailing
 * data depends on zgq, the second value in the header. Deserialize walks the stream through the
 * header, the short and long value groups and a base table of 186 values. It then reads up to four
 * more blocks, each only when zgq reaches 217, 257, 268 or 274. Serialize writes the same fields
 * in the same order under the same tests, so the two methods must change together. Advance shifts
 * a subset of the base-table values by a delta, and IsExtended exposes one bit of zgu.
 */
using System.IO;

/// <summary>
/// Each field read in Deserialize is written back by Serialize at the same place in the stream. A
/// field added to one side and not the other shifts every later field.
/// </summary>
internal class SaveRecord : RecordBase
{
	/// <summary>
	/// Treats bit 9 of zgu (mask 0x200, decimal 512) as a flag; the getter looks at no other bit.
	/// </summary>
	public bool IsExtended
	{
		get
		{
			// Example: zgu = 0x0A05 gives 0x0A05 & 0x200 = 0x200 = 512, so the flag is true; zgu =
			// 0x0805 gives 0, so it is false.
			return (zgu & 0x200) == 512;
		}
		set
		{
			if (value)
			{
				// OR keeps every other bit as it was; for zgu = 0x0805 the result is 0x0A05, and
				// setting it again changes nothing.
				zgu |= 512;
			}
			else
			{
				// 65023 is 0xFDFF, all of the low 16 bits except bit 9; for zgu = 0x0A05 the
				// result is 0x0805.
				zgu &= 65023;
			}
		}
	}

	/// <summary>
	/// Reads the header in stream order: seven values through BinaryHelper.hnj, then one Int32, two
	/// single bytes and a 12-byte array. Deserialize calls it first because every later gate tests
	/// zgq, which this method fills.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		zgp = BinaryHelper.hnj(reader);
		// zgq is the value that Deserialize and Serialize compare against 217, 257, 268 and 274 to
		// decide which trailing blocks are present.
		zgq = BinaryHelper.hnj(reader);
		zgr = BinaryHelper.hnj(reader);
		zgs = BinaryHelper.hnj(reader);
		zgt = BinaryHelper.hnj(reader);
		// zgu holds the bit that IsExtended reads and writes, so the value written back carries
		// that bit as last set.
		zgu = BinaryHelper.hnj(reader);
		zgv = BinaryHelper.hnj(reader);
		// BinaryReader reads an Int32 as four little-endian bytes; the two ReadByte calls that
		// follow take one byte each.
		zgw = reader.ReadInt32();
		zgx = reader.ReadByte();
		zgy = reader.ReadByte();
		// ReadBytes returns fewer than 12 bytes only when the stream ends early. The array is kept
		// as returned and written back unchanged by WriteHeader.
		zgz = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirrors ReadHeader. Field order and the kind of write for each field must match the reads
	/// one for one, or every later field in the output shifts.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.hnh(writer, zgp);
		BinaryHelper.hnh(writer, zgq);
		BinaryHelper.hnh(writer, zgr);
		BinaryHelper.hnh(writer, zgs);
		BinaryHelper.hnh(writer, zgt);
		BinaryHelper.hnh(writer, zgu);
		BinaryHelper.hnh(writer, zgv);
		// writer.Write picks its overload from the field's type, so zgw, zgx and zgy produce the
		// widths that ReadInt32 and ReadByte consumed only while their types stay int and byte.
		writer.Write(zgw);
		writer.Write(zgx);
		writer.Write(zgy);
		// Writing a byte array emits exactly its current length with no length prefix, so zgz must
		// still hold 12 bytes for the layout to stay aligned.
		writer.Write(zgz);
	}

	/// <summary>
	/// Reads the 26-byte array zhb followed by one hnj value; Deserialize calls it between reading
	/// zha and zhd.
	/// </summary>
	private void ReadShortValues(BinaryReader reader)
	{
		// zhb is taken as one raw block; nothing in this class looks inside it.
		zhb = reader.ReadBytes(26);
		zhc = BinaryHelper.hnj(reader);
	}

	/// <summary>
	/// Writes zhb whole and then zhc. zhb must keep its 26-byte length, since nothing here pads or
	/// trims it.
	/// </summary>
	private void WriteShortValues(BinaryWriter writer)
	{
		writer.Write(zhb);
		BinaryHelper.hnh(writer, zhc);
	}

	/// <summary>
	/// Reads the long value group: one value through BinaryHelper.hni (the helper the tables use,
	/// not the hnj used in the header), an 8-byte array, eight Int32 values and a 44-byte array.
	/// </summary>
	private void ReadLongValues(BinaryReader reader)
	{
		zhe = BinaryHelper.hni(reader);
		zhf = reader.ReadBytes(8);
		// Each ReadInt32 advances the stream by four bytes, so the eight values zhg to zhn span 32
		// bytes in this order.
		zhg = reader.ReadInt32();
		zhh = reader.ReadInt32();
		zhi = reader.ReadInt32();
		zhj = reader.ReadInt32();
		zhk = reader.ReadInt32();
		zhl = reader.ReadInt32();
		zhm = reader.ReadInt32();
		zhn = reader.ReadInt32();
		// Like the other fixed arrays, zho keeps whatever ReadBytes returned, which is 44 bytes
		// unless the stream ends first.
		zho = reader.ReadBytes(44);
	}

	/// <summary>
	/// Mirrors ReadLongValues. zhe is written with hnh, the helper this class uses for every hnj
	/// and hni field, and zhf and zho must stay 8 and 44 bytes long.
	/// </summary>
	private void WriteLongValues(BinaryWriter writer)
	{
		BinaryHelper.hnh(writer, zhe);
		writer.Write(zhf);
		writer.Write(zhg);
		writer.Write(zhh);
		writer.Write(zhi);
		writer.Write(zhj);
		writer.Write(zhk);
		writer.Write(zhl);
		writer.Write(zhm);
		writer.Write(zhn);
		writer.Write(zho);
	}

	/// <summary>
	/// Reads the base table, 186 values from zhq to zot, each through BinaryHelper.hni. Deserialize
	/// reads this block for every value of zgq.
	/// </summary>
	private void ReadOffsetTable(BinaryReader reader)
	{
		zhq = BinaryHelper.hni(reader);
		zhr = BinaryHelper.hni(reader);
		zhs = BinaryHelper.hni(reader);
		zht = BinaryHelper.hni(reader);
		zhu = BinaryHelper.hni(reader);
		zhv = BinaryHelper.hni(reader);
		zhw = BinaryHelper.hni(reader);
		zhx = BinaryHelper.hni(reader);
		zhy = BinaryHelper.hni(reader);
		zhz = BinaryHelper.hni(reader);
		zia = BinaryHelper.hni(reader);
		zib = BinaryHelper.hni(reader);
		zic = BinaryHelper.hni(reader);
		zid = BinaryHelper.hni(reader);
		zie = BinaryHelper.hni(reader);
		zif = BinaryHelper.hni(reader);
		zig = BinaryHelper.hni(reader);
		zih = BinaryHelper.hni(reader);
		zii = BinaryHelper.hni(reader);
		zij = BinaryHelper.hni(reader);
		zik = BinaryHelper.hni(reader);
		zil = BinaryHelper.hni(reader);
		zim = BinaryHelper.hni(reader);
		zin = BinaryHelper.hni(reader);
		zio = BinaryHelper.hni(reader);
		zip = BinaryHelper.hni(reader);
		// ziq is the first field Advance checks. Advance refers to fields by name, so reordering
		// the reads here changes the stream layout but not which values get shifted.
		ziq = BinaryHelper.hni(reader);
		zir = BinaryHelper.hni(reader);
		zis = BinaryHelper.hni(reader);
		zit = BinaryHelper.hni(reader);
		ziu = BinaryHelper.hni(reader);
		ziv = BinaryHelper.hni(reader);
		ziw = BinaryHelper.hni(reader);
		zix = BinaryHelper.hni(reader);
		ziy = BinaryHelper.hni(reader);
		ziz = BinaryHelper.hni(reader);
		zja = BinaryHelper.hni(reader);
		zjb = BinaryHelper.hni(reader);
		zjc = BinaryHelper.hni(reader);
		zjd = BinaryHelper.hni(reader);
		zje = BinaryHelper.hni(reader);
		zjf = BinaryHelper.hni(reader);
		zjg = BinaryHelper.hni(reader);
		zjh = BinaryHelper.hni(reader);
		zji = BinaryHelper.hni(reader);
		zjj = BinaryHelper.hni(reader);
		zjk = BinaryHelper.hni(reader);
		zjl = BinaryHelper.hni(reader);
		zjm = BinaryHelper.hni(reader);
		zjn = BinaryHelper.hni(reader);
		zjo = BinaryHelper.hni(reader);
		zjp = BinaryHelper.hni(reader);
		zjq = BinaryHelper.hni(reader);
		zjr = BinaryHelper.hni(reader);
		zjs = BinaryHelper.hni(reader);
		zjt = BinaryHelper.hni(reader);
		zju = BinaryHelper.hni(reader);
		zjv = BinaryHelper.hni(reader);
		zjw = BinaryHelper.hni(reader);
		zjx = BinaryHelper.hni(reader);
		zjy = BinaryHelper.hni(reader);
		zjz = BinaryHelper.hni(reader);
		zka = BinaryHelper.hni(reader);
		zkb = BinaryHelper.hni(reader);
		zkc = BinaryHelper.hni(reader);
		zkd = BinaryHelper.hni(reader);
		zke = BinaryHelper.hni(reader);
		zkf = BinaryHelper.hni(reader);
		zkg = BinaryHelper.hni(reader);
		zkh = BinaryHelper.hni(reader);
		zki = BinaryHelper.hni(reader);
		zkj = BinaryHelper.hni(reader);
		zkk = BinaryHelper.hni(reader);
		zkl = BinaryHelper.hni(reader);
		zkm = BinaryHelper.hni(reader);
		zkn = BinaryHelper.hni(reader);
		zko = BinaryHelper.hni(reader);
		zkp = BinaryHelper.hni(reader);
		zkq = BinaryHelper.hni(reader);
		zkr = BinaryHelper.hni(reader);
		zks = BinaryHelper.hni(reader);
		zkt = BinaryHelper.hni(reader);
		zku = BinaryHelper.hni(reader);
		zkv = BinaryHelper.hni(reader);
		zkw = BinaryHelper.hni(reader);
		zkx = BinaryHelper.hni(reader);
		zky = BinaryHelper.hni(reader);
		zkz = BinaryHelper.hni(reader);
		zla = BinaryHelper.hni(reader);
		zlb = BinaryHelper.hni(reader);
		zlc = BinaryHelper.hni(reader);
		zld = BinaryHelper.hni(reader);
		zle = BinaryHelper.hni(reader);
		zlf = BinaryHelper.hni(reader);
		zlg = BinaryHelper.hni(reader);
		zlh = BinaryHelper.hni(reader);
		zli = BinaryHelper.hni(reader);
		zlj = BinaryHelper.hni(reader);
		zlk = BinaryHelper.hni(reader);
		zll = BinaryHelper.hni(reader);
		zlm = BinaryHelper.hni(reader);
		zln = BinaryHelper.hni(reader);
		zlo = BinaryHelper.hni(reader);
		zlp = BinaryHelper.hni(reader);
		zlq = BinaryHelper.hni(reader);
		zlr = BinaryHelper.hni(reader);
		zls = BinaryHelper.hni(reader);
		zlt = BinaryHelper.hni(reader);
		zlu = BinaryHelper.hni(reader);
		zlv = BinaryHelper.hni(reader);
		zlw = BinaryHelper.hni(reader);
		zlx = BinaryHelper.hni(reader);
		zly = BinaryHelper.hni(reader);
		zlz = BinaryHelper.hni(reader);
		zma = BinaryHelper.hni(reader);
		zmb = BinaryHelper.hni(reader);
		zmc = BinaryHelper.hni(reader);
		zmd = BinaryHelper.hni(reader);
		zme = BinaryHelper.hni(reader);
		zmf = BinaryHelper.hni(reader);
		zmg = BinaryHelper.hni(reader);
		zmh = BinaryHelper.hni(reader);
		zmi = BinaryHelper.hni(reader);
		zmj = BinaryHelper.hni(reader);
		zmk = BinaryHelper.hni(reader);
		zml = BinaryHelper.hni(reader);
		zmm = BinaryHelper.hni(reader);
		zmn = BinaryHelper.hni(reader);
		zmo = BinaryHelper.hni(reader);
		zmp = BinaryHelper.hni(reader);
		zmq = BinaryHelper.hni(reader);
		zmr = BinaryHelper.hni(reader);
		zms = BinaryHelper.hni(reader);
		zmt = BinaryHelper.hni(reader);
		zmu = BinaryHelper.hni(reader);
		zmv = BinaryHelper.hni(reader);
		zmw = BinaryHelper.hni(reader);
		zmx = BinaryHelper.hni(reader);
		zmy = BinaryHelper.hni(reader);
		zmz = BinaryHelper.hni(reader);
		zna = BinaryHelper.hni(reader);
		znb = BinaryHelper.hni(reader);
		znc = BinaryHelper.hni(reader);
		znd = BinaryHelper.hni(reader);
		zne = BinaryHelper.hni(reader);
		znf = BinaryHelper.hni(reader);
		zng = BinaryHelper.hni(reader);
		znh = BinaryHelper.hni(reader);
		zni = BinaryHelper.hni(reader);
		znj = BinaryHelper.hni(reader);
		znk = BinaryHelper.hni(reader);
		znl = BinaryHelper.hni(reader);
		znm = BinaryHelper.hni(reader);
		znn = BinaryHelper.hni(reader);
		zno = BinaryHelper.hni(reader);
		znp = BinaryHelper.hni(reader);
		znq = BinaryHelper.hni(reader);
		znr = BinaryHelper.hni(reader);
		zns = BinaryHelper.hni(reader);
		znt = BinaryHelper.hni(reader);
		znu = BinaryHelper.hni(reader);
		znv = BinaryHelper.hni(reader);
		znw = BinaryHelper.hni(reader);
		znx = BinaryHelper.hni(reader);
		zny = BinaryHelper.hni(reader);
		znz = BinaryHelper.hni(reader);
		zoa = BinaryHelper.hni(reader);
		zob = BinaryHelper.hni(reader);
		zoc = BinaryHelper.hni(reader);
		zod = BinaryHelper.hni(reader);
		zoe = BinaryHelper.hni(reader);
		zof = BinaryHelper.hni(reader);
		zog = BinaryHelper.hni(reader);
		zoh = BinaryHelper.hni(reader);
		zoi = BinaryHelper.hni(reader);
		zoj = BinaryHelper.hni(reader);
		zok = BinaryHelper.hni(reader);
		zol = BinaryHelper.hni(reader);
		zom = BinaryHelper.hni(reader);
		zon = BinaryHelper.hni(reader);
		zoo = BinaryHelper.hni(reader);
		zop = BinaryHelper.hni(reader);
		zoq = BinaryHelper.hni(reader);
		zor = BinaryHelper.hni(reader);
		zos = BinaryHelper.hni(reader);
		// zot ends the base table; the gated blocks in Deserialize begin right after it.
		zot = BinaryHelper.hni(reader);
	}

	/// <summary>
	/// Writes the 186 base-table values from zhq to zot through hnh, in the order ReadOffsetTable
	/// reads them. Serialize writes this block for every zgq.
	/// </summary>
	private void WriteOffsetTable(BinaryWriter writer)
	{
		BinaryHelper.hnh(writer, zhq);
		BinaryHelper.hnh(writer, zhr);
		BinaryHelper.hnh(writer, zhs);
		BinaryHelper.hnh(writer, zht);
		BinaryHelper.hnh(writer, zhu);
		BinaryHelper.hnh(writer, zhv);
		BinaryHelper.hnh(writer, zhw);
		BinaryHelper.hnh(writer, zhx);
		BinaryHelper.hnh(writer, zhy);
		BinaryHelper.hnh(writer, zhz);
		BinaryHelper.hnh(writer, zia);
		BinaryHelper.hnh(writer, zib);
		BinaryHelper.hnh(writer, zic);
		BinaryHelper.hnh(writer, zid);
		BinaryHelper.hnh(writer, zie);
		BinaryHelper.hnh(writer, zif);
		BinaryHelper.hnh(writer, zig);
		BinaryHelper.hnh(writer, zih);
		BinaryHelper.hnh(writer, zii);
		BinaryHelper.hnh(writer, zij);
		BinaryHelper.hnh(writer, zik);
		BinaryHelper.hnh(writer, zil);
		BinaryHelper.hnh(writer, zim);
		BinaryHelper.hnh(writer, zin);
		BinaryHelper.hnh(writer, zio);
		BinaryHelper.hnh(writer, zip);
		BinaryHelper.hnh(writer, ziq);
		BinaryHelper.hnh(writer, zir);
		BinaryHelper.hnh(writer, zis);
		BinaryHelper.hnh(writer, zit);
		BinaryHelper.hnh(writer, ziu);
		BinaryHelper.hnh(writer, ziv);
		BinaryHelper.hnh(writer, ziw);
		BinaryHelper.hnh(writer, zix);
		BinaryHelper.hnh(writer, ziy);
		BinaryHelper.hnh(writer, ziz);
		BinaryHelper.hnh(writer, zja);
		BinaryHelper.hnh(writer, zjb);
		BinaryHelper.hnh(writer, zjc);
		BinaryHelper.hnh(writer, zjd);
		BinaryHelper.hnh(writer, zje);
		BinaryHelper.hnh(writer, zjf);
		BinaryHelper.hnh(writer, zjg);
		BinaryHelper.hnh(writer, zjh);
		BinaryHelper.hnh(writer, zji);
		BinaryHelper.hnh(writer, zjj);
		BinaryHelper.hnh(writer, zjk);
		BinaryHelper.hnh(writer, zjl);
		BinaryHelper.hnh(writer, zjm);
		BinaryHelper.hnh(writer, zjn);
		BinaryHelper.hnh(writer, zjo);
		BinaryHelper.hnh(writer, zjp);
		BinaryHelper.hnh(writer, zjq);
		BinaryHelper.hnh(writer, zjr);
		BinaryHelper.hnh(writer, zjs);
		BinaryHelper.hnh(writer, zjt);
		BinaryHelper.hnh(writer, zju);
		BinaryHelper.hnh(writer, zjv);
		BinaryHelper.hnh(writer, zjw);
		BinaryHelper.hnh(writer, zjx);
		BinaryHelper.hnh(writer, zjy);
		BinaryHelper.hnh(writer, zjz);
		BinaryHelper.hnh(writer, zka);
		BinaryHelper.hnh(writer, zkb);
		BinaryHelper.hnh(writer, zkc);
		BinaryHelper.hnh(writer, zkd);
		BinaryHelper.hnh(writer, zke);
		BinaryHelper.hnh(writer, zkf);
		BinaryHelper.hnh(writer, zkg);
		BinaryHelper.hnh(writer, zkh);
		BinaryHelper.hnh(writer, zki);
		BinaryHelper.hnh(writer, zkj);
		BinaryHelper.hnh(writer, zkk);
		BinaryHelper.hnh(writer, zkl);
		BinaryHelper.hnh(writer, zkm);
		BinaryHelper.hnh(writer, zkn);
		BinaryHelper.hnh(writer, zko);
		BinaryHelper.hnh(writer, zkp);
		BinaryHelper.hnh(writer, zkq);
		BinaryHelper.hnh(writer, zkr);
		BinaryHelper.hnh(writer, zks);
		BinaryHelper.hnh(writer, zkt);
		BinaryHelper.hnh(writer, zku);
		BinaryHelper.hnh(writer, zkv);
		BinaryHelper.hnh(writer, zkw);
		BinaryHelper.hnh(writer, zkx);
		BinaryHelper.hnh(writer, zky);
		BinaryHelper.hnh(writer, zkz);
		BinaryHelper.hnh(writer, zla);
		BinaryHelper.hnh(writer, zlb);
		BinaryHelper.hnh(writer, zlc);
		BinaryHelper.hnh(writer, zld);
		BinaryHelper.hnh(writer, zle);
		BinaryHelper.hnh(writer, zlf);
		BinaryHelper.hnh(writer, zlg);
		BinaryHelper.hnh(writer, zlh);
		BinaryHelper.hnh(writer, zli);
		BinaryHelper.hnh(writer, zlj);
		BinaryHelper.hnh(writer, zlk);
		BinaryHelper.hnh(writer, zll);
		BinaryHelper.hnh(writer, zlm);
		BinaryHelper.hnh(writer, zln);
		BinaryHelper.hnh(writer, zlo);
		BinaryHelper.hnh(writer, zlp);
		BinaryHelper.hnh(writer, zlq);
		BinaryHelper.hnh(writer, zlr);
		BinaryHelper.hnh(writer, zls);
		BinaryHelper.hnh(writer, zlt);
		BinaryHelper.hnh(writer, zlu);
		BinaryHelper.hnh(writer, zlv);
		BinaryHelper.hnh(writer, zlw);
		BinaryHelper.hnh(writer, zlx);
		BinaryHelper.hnh(writer, zly);
		BinaryHelper.hnh(writer, zlz);
		BinaryHelper.hnh(writer, zma);
		BinaryHelper.hnh(writer, zmb);
		BinaryHelper.hnh(writer, zmc);
		BinaryHelper.hnh(writer, zmd);
		BinaryHelper.hnh(writer, zme);
		BinaryHelper.hnh(writer, zmf);
		BinaryHelper.hnh(writer, zmg);
		BinaryHelper.hnh(writer, zmh);
		BinaryHelper.hnh(writer, zmi);
		BinaryHelper.hnh(writer, zmj);
		BinaryHelper.hnh(writer, zmk);
		BinaryHelper.hnh(writer, zml);
		BinaryHelper.hnh(writer, zmm);
		BinaryHelper.hnh(writer, zmn);
		BinaryHelper.hnh(writer, zmo);
		BinaryHelper.hnh(writer, zmp);
		BinaryHelper.hnh(writer, zmq);
		BinaryHelper.hnh(writer, zmr);
		BinaryHelper.hnh(writer, zms);
		BinaryHelper.hnh(writer, zmt);
		BinaryHelper.hnh(writer, zmu);
		BinaryHelper.hnh(writer, zmv);
		BinaryHelper.hnh(writer, zmw);
		BinaryHelper.hnh(writer, zmx);
		BinaryHelper.hnh(writer, zmy);
		BinaryHelper.hnh(writer, zmz);
		BinaryHelper.hnh(writer, zna);
		BinaryHelper.hnh(writer, znb);
		BinaryHelper.hnh(writer, znc);
		BinaryHelper.hnh(writer, znd);
		BinaryHelper.hnh(writer, zne);
		BinaryHelper.hnh(writer, znf);
		BinaryHelper.hnh(writer, zng);
		BinaryHelper.hnh(writer, znh);
		BinaryHelper.hnh(writer, zni);
		BinaryHelper.hnh(writer, znj);
		BinaryHelper.hnh(writer, znk);
		BinaryHelper.hnh(writer, znl);
		BinaryHelper.hnh(writer, znm);
		BinaryHelper.hnh(writer, znn);
		BinaryHelper.hnh(writer, zno);
		BinaryHelper.hnh(writer, znp);
		BinaryHelper.hnh(writer, znq);
		BinaryHelper.hnh(writer, znr);
		BinaryHelper.hnh(writer, zns);
		BinaryHelper.hnh(writer, znt);
		BinaryHelper.hnh(writer, znu);
		BinaryHelper.hnh(writer, znv);
		BinaryHelper.hnh(writer, znw);
		BinaryHelper.hnh(writer, znx);
		BinaryHelper.hnh(writer, zny);
		BinaryHelper.hnh(writer, znz);
		BinaryHelper.hnh(writer, zoa);
		BinaryHelper.hnh(writer, zob);
		BinaryHelper.hnh(writer, zoc);
		BinaryHelper.hnh(writer, zod);
		BinaryHelper.hnh(writer, zoe);
		BinaryHelper.hnh(writer, zof);
		BinaryHelper.hnh(writer, zog);
		BinaryHelper.hnh(writer, zoh);
		BinaryHelper.hnh(writer, zoi);
		BinaryHelper.hnh(writer, zoj);
		BinaryHelper.hnh(writer, zok);
		BinaryHelper.hnh(writer, zol);
		BinaryHelper.hnh(writer, zom);
		BinaryHelper.hnh(writer, zon);
		BinaryHelper.hnh(writer, zoo);
		BinaryHelper.hnh(writer, zop);
		BinaryHelper.hnh(writer, zoq);
		BinaryHelper.hnh(writer, zor);
		BinaryHelper.hnh(writer, zos);
		// After zot the output continues only if zgq passes one or more of the gates in Serialize.
		BinaryHelper.hnh(writer, zot);
	}

	/// <summary>
	/// Reads 30 values, zou to zpx, through hni. Deserialize calls it only when zgq is at least
	/// 217, so for lower values these fields are not filled from the stream.
	/// </summary>
	private void ReadOffsetTable217(BinaryReader reader)
	{
		zou = BinaryHelper.hni(reader);
		zov = BinaryHelper.hni(reader);
		zow = BinaryHelper.hni(reader);
		zox = BinaryHelper.hni(reader);
		zoy = BinaryHelper.hni(reader);
		zoz = BinaryHelper.hni(reader);
		zpa = BinaryHelper.hni(reader);
		zpb = BinaryHelper.hni(reader);
		zpc = BinaryHelper.hni(reader);
		zpd = BinaryHelper.hni(reader);
		zpe = BinaryHelper.hni(reader);
		zpf = BinaryHelper.hni(reader);
		zpg = BinaryHelper.hni(reader);
		zph = BinaryHelper.hni(reader);
		zpi = BinaryHelper.hni(reader);
		zpj = BinaryHelper.hni(reader);
		zpk = BinaryHelper.hni(reader);
		zpl = BinaryHelper.hni(reader);
		zpm = BinaryHelper.hni(reader);
		zpn = BinaryHelper.hni(reader);
		zpo = BinaryHelper.hni(reader);
		zpp = BinaryHelper.hni(reader);
		zpq = BinaryHelper.hni(reader);
		zpr = BinaryHelper.hni(reader);
		zps = BinaryHelper.hni(reader);
		zpt = BinaryHelper.hni(reader);
		zpu = BinaryHelper.hni(reader);
		zpv = BinaryHelper.hni(reader);
		zpw = BinaryHelper.hni(reader);
		zpx = BinaryHelper.hni(reader);
	}

	/// <summary>
	/// Writes the 30 values that ReadOffsetTable217 reads, under the same zgq &gt;= 217 test in
	/// Serialize.
	/// </summary>
	private void WriteOffsetTable217(BinaryWriter writer)
	{
		BinaryHelper.hnh(writer, zou);
		BinaryHelper.hnh(writer, zov);
		BinaryHelper.hnh(writer, zow);
		BinaryHelper.hnh(writer, zox);
		BinaryHelper.hnh(writer, zoy);
		BinaryHelper.hnh(writer, zoz);
		BinaryHelper.hnh(writer, zpa);
		BinaryHelper.hnh(writer, zpb);
		BinaryHelper.hnh(writer, zpc);
		BinaryHelper.hnh(writer, zpd);
		BinaryHelper.hnh(writer, zpe);
		BinaryHelper.hnh(writer, zpf);
		BinaryHelper.hnh(writer, zpg);
		BinaryHelper.hnh(writer, zph);
		BinaryHelper.hnh(writer, zpi);
		BinaryHelper.hnh(writer, zpj);
		BinaryHelper.hnh(writer, zpk);
		BinaryHelper.hnh(writer, zpl);
		BinaryHelper.hnh(writer, zpm);
		BinaryHelper.hnh(writer, zpn);
		BinaryHelper.hnh(writer, zpo);
		BinaryHelper.hnh(writer, zpp);
		BinaryHelper.hnh(writer, zpq);
		BinaryHelper.hnh(writer, zpr);
		BinaryHelper.hnh(writer, zps);
		BinaryHelper.hnh(writer, zpt);
		BinaryHelper.hnh(writer, zpu);
		BinaryHelper.hnh(writer, zpv);
		BinaryHelper.hnh(writer, zpw);
		BinaryHelper.hnh(writer, zpx);
	}

	/// <summary>
	/// Reads 56 values, zpy to zsb, through hni. It is called only when zgq is at least 257, which
	/// means the 217 block has already been read before it.
	/// </summary>
	private void ReadOffsetTable257(BinaryReader reader)
	{
		zpy = BinaryHelper.hni(reader);
		zpz = BinaryHelper.hni(reader);
		zqa = BinaryHelper.hni(reader);
		zqb = BinaryHelper.hni(reader);
		zqc = BinaryHelper.hni(reader);
		zqd = BinaryHelper.hni(reader);
		zqe = BinaryHelper.hni(reader);
		zqf = BinaryHelper.hni(reader);
		zqg = BinaryHelper.hni(reader);
		zqh = BinaryHelper.hni(reader);
		zqi = BinaryHelper.hni(reader);
		zqj = BinaryHelper.hni(reader);
		zqk = BinaryHelper.hni(reader);
		zql = BinaryHelper.hni(reader);
		zqm = BinaryHelper.hni(reader);
		zqn = BinaryHelper.hni(reader);
		zqo = BinaryHelper.hni(reader);
		zqp = BinaryHelper.hni(reader);
		zqq = BinaryHelper.hni(reader);
		zqr = BinaryHelper.hni(reader);
		zqs = BinaryHelper.hni(reader);
		zqt = BinaryHelper.hni(reader);
		zqu = BinaryHelper.hni(reader);
		zqv = BinaryHelper.hni(reader);
		zqw = BinaryHelper.hni(reader);
		zqx = BinaryHelper.hni(reader);
		zqy = BinaryHelper.hni(reader);
		zqz = BinaryHelper.hni(reader);
		zra = BinaryHelper.hni(reader);
		zrb = BinaryHelper.hni(reader);
		zrc = BinaryHelper.hni(reader);
		zrd = BinaryHelper.hni(reader);
		zre = BinaryHelper.hni(reader);
		zrf = BinaryHelper.hni(reader);
		zrg = BinaryHelper.hni(reader);
		zrh = BinaryHelper.hni(reader);
		zri = BinaryHelper.hni(reader);
		zrj = BinaryHelper.hni(reader);
		zrk = BinaryHelper.hni(reader);
		zrl = BinaryHelper.hni(reader);
		zrm = BinaryHelper.hni(reader);
		zrn = BinaryHelper.hni(reader);
		zro = BinaryHelper.hni(reader);
		zrp = BinaryHelper.hni(reader);
		zrq = BinaryHelper.hni(reader);
		zrr = BinaryHelper.hni(reader);
		zrs = BinaryHelper.hni(reader);
		zrt = BinaryHelper.hni(reader);
		zru = BinaryHelper.hni(reader);
		zrv = BinaryHelper.hni(reader);
		zrw = BinaryHelper.hni(reader);
		zrx = BinaryHelper.hni(reader);
		zry = BinaryHelper.hni(reader);
		zrz = BinaryHelper.hni(reader);
		zsa = BinaryHelper.hni(reader);
		zsb = BinaryHelper.hni(reader);
	}

	/// <summary>
	/// Writes zpy to zsb in read order. Serialize calls it only for zgq &gt;= 257, right after
	/// WriteOffsetTable217.
	/// </summary>
	private void WriteOffsetTable257(BinaryWriter writer)
	{
		BinaryHelper.hnh(writer, zpy);
		BinaryHelper.hnh(writer, zpz);
		BinaryHelper.hnh(writer, zqa);
		BinaryHelper.hnh(writer, zqb);
		BinaryHelper.hnh(writer, zqc);
		BinaryHelper.hnh(writer, zqd);
		BinaryHelper.hnh(writer, zqe);
		BinaryHelper.hnh(writer, zqf);
		BinaryHelper.hnh(writer, zqg);
		BinaryHelper.hnh(writer, zqh);
		BinaryHelper.hnh(writer, zqi);
		BinaryHelper.hnh(writer, zqj);
		BinaryHelper.hnh(writer, zqk);
		BinaryHelper.hnh(writer, zql);
		BinaryHelper.hnh(writer, zqm);
		BinaryHelper.hnh(writer, zqn);
		BinaryHelper.hnh(writer, zqo);
		BinaryHelper.hnh(writer, zqp);
		BinaryHelper.hnh(writer, zqq);
		BinaryHelper.hnh(writer, zqr);
		BinaryHelper.hnh(writer, zqs);
		BinaryHelper.hnh(writer, zqt);
		BinaryHelper.hnh(writer, zqu);
		BinaryHelper.hnh(writer, zqv);
		BinaryHelper.hnh(writer, zqw);
		BinaryHelper.hnh(writer, zqx);
		BinaryHelper.hnh(writer, zqy);
		BinaryHelper.hnh(writer, zqz);
		BinaryHelper.hnh(writer, zra);
		BinaryHelper.hnh(writer, zrb);
		BinaryHelper.hnh(writer, zrc);
		BinaryHelper.hnh(writer, zrd);
		BinaryHelper.hnh(writer, zre);
		BinaryHelper.hnh(writer, zrf);
		BinaryHelper.hnh(writer, zrg);
		BinaryHelper.hnh(writer, zrh);
		BinaryHelper.hnh(writer, zri);
		BinaryHelper.hnh(writer, zrj);
		BinaryHelper.hnh(writer, zrk);
		BinaryHelper.hnh(writer, zrl);
		BinaryHelper.hnh(writer, zrm);
		BinaryHelper.hnh(writer, zrn);
		BinaryHelper.hnh(writer, zro);
		BinaryHelper.hnh(writer, zrp);
		BinaryHelper.hnh(writer, zrq);
		BinaryHelper.hnh(writer, zrr);
		BinaryHelper.hnh(writer, zrs);
		BinaryHelper.hnh(writer, zrt);
		BinaryHelper.hnh(writer, zru);
		BinaryHelper.hnh(writer, zrv);
		BinaryHelper.hnh(writer, zrw);
		BinaryHelper.hnh(writer, zrx);
		BinaryHelper.hnh(writer, zry);
		BinaryHelper.hnh(writer, zrz);
		BinaryHelper.hnh(writer, zsa);
		BinaryHelper.hnh(writer, zsb);
	}

	/// <summary>
	/// Reads another 56 values, zsc to zuf, through hni. It is called only for zgq &gt;= 268, after
	/// the 217 and 257 blocks.
	/// </summary>
	private void ReadOffsetTable268(BinaryReader reader)
	{
		zsc = BinaryHelper.hni(reader);
		zsd = BinaryHelper.hni(reader);
		zse = BinaryHelper.hni(reader);
		zsf = BinaryHelper.hni(reader);
		zsg = BinaryHelper.hni(reader);
		zsh = BinaryHelper.hni(reader);
		zsi = BinaryHelper.hni(reader);
		zsj = BinaryHelper.hni(reader);
		zsk = BinaryHelper.hni(reader);
		zsl = BinaryHelper.hni(reader);
		zsm = BinaryHelper.hni(reader);
		zsn = BinaryHelper.hni(reader);
		zso = BinaryHelper.hni(reader);
		zsp = BinaryHelper.hni(reader);
		zsq = BinaryHelper.hni(reader);
		zsr = BinaryHelper.hni(reader);
		zss = BinaryHelper.hni(reader);
		zst = BinaryHelper.hni(reader);
		zsu = BinaryHelper.hni(reader);
		zsv = BinaryHelper.hni(reader);
		zsw = BinaryHelper.hni(reader);
		zsx = BinaryHelper.hni(reader);
		zsy = BinaryHelper.hni(reader);
		zsz = BinaryHelper.hni(reader);
		zta = BinaryHelper.hni(reader);
		ztb = BinaryHelper.hni(reader);
		ztc = BinaryHelper.hni(reader);
		ztd = BinaryHelper.hni(reader);
		zte = BinaryHelper.hni(reader);
		ztf = BinaryHelper.hni(reader);
		ztg = BinaryHelper.hni(reader);
		zth = BinaryHelper.hni(reader);
		zti = BinaryHelper.hni(reader);
		ztj = BinaryHelper.hni(reader);
		ztk = BinaryHelper.hni(reader);
		ztl = BinaryHelper.hni(reader);
		ztm = BinaryHelper.hni(reader);
		ztn = BinaryHelper.hni(reader);
		zto = BinaryHelper.hni(reader);
		ztp = BinaryHelper.hni(reader);
		ztq = BinaryHelper.hni(reader);
		ztr = BinaryHelper.hni(reader);
		zts = BinaryHelper.hni(reader);
		ztt = BinaryHelper.hni(reader);
		ztu = BinaryHelper.hni(reader);
		ztv = BinaryHelper.hni(reader);
		ztw = BinaryHelper.hni(reader);
		ztx = BinaryHelper.hni(reader);
		zty = BinaryHelper.hni(reader);
		ztz = BinaryHelper.hni(reader);
		zua = BinaryHelper.hni(reader);
		zub = BinaryHelper.hni(reader);
		zuc = BinaryHelper.hni(reader);
		zud = BinaryHelper.hni(reader);
		zue = BinaryHelper.hni(reader);
		zuf = BinaryHelper.hni(reader);
	}

	/// <summary>
	/// Writes zsc to zuf for zgq &gt;= 268, matching ReadOffsetTable268 field for field.
	/// </summary>
	private void WriteOffsetTable268(BinaryWriter writer)
	{
		BinaryHelper.hnh(writer, zsc);
		BinaryHelper.hnh(writer, zsd);
		BinaryHelper.hnh(writer, zse);
		BinaryHelper.hnh(writer, zsf);
		BinaryHelper.hnh(writer, zsg);
		BinaryHelper.hnh(writer, zsh);
		BinaryHelper.hnh(writer, zsi);
		BinaryHelper.hnh(writer, zsj);
		BinaryHelper.hnh(writer, zsk);
		BinaryHelper.hnh(writer, zsl);
		BinaryHelper.hnh(writer, zsm);
		BinaryHelper.hnh(writer, zsn);
		BinaryHelper.hnh(writer, zso);
		BinaryHelper.hnh(writer, zsp);
		BinaryHelper.hnh(writer, zsq);
		BinaryHelper.hnh(writer, zsr);
		BinaryHelper.hnh(writer, zss);
		BinaryHelper.hnh(writer, zst);
		BinaryHelper.hnh(writer, zsu);
		BinaryHelper.hnh(writer, zsv);
		BinaryHelper.hnh(writer, zsw);
		BinaryHelper.hnh(writer, zsx);
		BinaryHelper.hnh(writer, zsy);
		BinaryHelper.hnh(writer, zsz);
		BinaryHelper.hnh(writer, zta);
		BinaryHelper.hnh(writer, ztb);
		BinaryHelper.hnh(writer, ztc);
		BinaryHelper.hnh(writer, ztd);
		BinaryHelper.hnh(writer, zte);
		BinaryHelper.hnh(writer, ztf);
		BinaryHelper.hnh(writer, ztg);
		BinaryHelper.hnh(writer, zth);
		BinaryHelper.hnh(writer, zti);
		BinaryHelper.hnh(writer, ztj);
		BinaryHelper.hnh(writer, ztk);
		BinaryHelper.hnh(writer, ztl);
		BinaryHelper.hnh(writer, ztm);
		BinaryHelper.hnh(writer, ztn);
		BinaryHelper.hnh(writer, zto);
		BinaryHelper.hnh(writer, ztp);
		BinaryHelper.hnh(writer, ztq);
		BinaryHelper.hnh(writer, ztr);
		BinaryHelper.hnh(writer, zts);
		BinaryHelper.hnh(writer, ztt);
		BinaryHelper.hnh(writer, ztu);
		BinaryHelper.hnh(writer, ztv);
		BinaryHelper.hnh(writer, ztw);
		BinaryHelper.hnh(writer, ztx);
		BinaryHelper.hnh(writer, zty);
		BinaryHelper.hnh(writer, ztz);
		BinaryHelper.hnh(writer, zua);
		BinaryHelper.hnh(writer, zub);
		BinaryHelper.hnh(writer, zuc);
		BinaryHelper.hnh(writer, zud);
		BinaryHelper.hnh(writer, zue);
		BinaryHelper.hnh(writer, zuf);
	}

	/// <summary>
	/// This last block is one raw 152-byte array rather than separate values, and it is read only
	/// when zgq is at least 274.
	/// </summary>
	private void ReadOffsetTable274(BinaryReader reader)
	{
		zug = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes zug as stored. It must still be 152 bytes long, because ReadOffsetTable274 consumes
	/// exactly that many bytes when the output is read back.
	/// </summary>
	private void WriteOffsetTable274(BinaryWriter writer)
	{
		writer.Write(zug);
	}

	/// <summary>
	/// Fills the record in one forward pass with no seeking, so each step starts where the previous
	/// one stopped. The four gates all use &gt;= on the same zgq, so the blocks stack. For example,
	/// zgq = 260 reads the base table plus the 217 and 257 blocks and stops; zgq = 200 reads only
	/// the base table; zgq = 300 reads all four.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		ReadHeader(reader);
		// zha sits between the header and the short values and is read with hnj, like the header
		// values.
		zha = BinaryHelper.hnj(reader);
		ReadShortValues(reader);
		// zhd and zhp each sit between two groups; Serialize writes them at the same points.
		zhd = BinaryHelper.hnj(reader);
		ReadLongValues(reader);
		zhp = BinaryHelper.hnj(reader);
		ReadOffsetTable(reader);
		// zgq was set by ReadHeader at the start of this method, so the tests below see the value
		// from this same stream.
		if (zgq >= 217)
		{
			ReadOffsetTable217(reader);
		}
		if (zgq >= 257)
		{
			ReadOffsetTable257(reader);
		}
		if (zgq >= 268)
		{
			ReadOffsetTable268(reader);
		}
		// For zgq exactly 274 every gate passes, since each test is inclusive.
		if (zgq >= 274)
		{
			ReadOffsetTable274(reader);
		}
	}

	/// <summary>
	/// Writes the record in the order Deserialize reads it, using the current zgq. Changing zgq
	/// before this call changes which blocks are written, and a later read of the output uses that
	/// new value to decide what follows the base table.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		WriteHeader(writer);
		BinaryHelper.hnh(writer, zha);
		WriteShortValues(writer);
		BinaryHelper.hnh(writer, zhd);
		WriteLongValues(writer);
		BinaryHelper.hnh(writer, zhp);
		WriteOffsetTable(writer);
		// These gates must keep the same thresholds and order as in Deserialize. For zgq = 257,
		// the 217 and 257 blocks are written and the 268 and 274 blocks are left out.
		if (zgq >= 217)
		{
			WriteOffsetTable217(writer);
		}
		if (zgq >= 257)
		{
			WriteOffsetTable257(writer);
		}
		if (zgq >= 268)
		{
			WriteOffsetTable268(writer);
		}
		if (zgq >= 274)
		{
			WriteOffsetTable274(writer);
		}
	}

	/// <summary>
	/// Shifts 44 of the base-table values by delta when they lie strictly beyond position; values
	/// equal to or below position are left alone. Example with position 1000 and delta 16: a field
	/// holding 1200 becomes 1216, while one holding 1000 or 800 is unchanged. A negative delta
	/// moves values down the same way. Each test reads only its own field, so the order of the
	/// checks does not affect the result, and fields outside this list are not changed here.
	/// </summary>
	public void Advance(long position, long delta)
	{
		// The test is strict, so a value sitting exactly at position counts as before the change
		// and keeps its value.
		if (ziq > position)
		{
			ziq += delta;
		}
		if (zlm > position)
		{
			zlm += delta;
		}
		if (zjc > position)
		{
			zjc += delta;
		}
		if (zli > position)
		{
			zli += delta;
		}
		if (zja > position)
		{
			zja += delta;
		}
		if (ziy > position)
		{
			ziy += delta;
		}
		if (zme > position)
		{
			zme += delta;
		}
		if (zje > position)
		{
			zje += delta;
		}
		if (ziw > position)
		{
			ziw += delta;
		}
		if (zma > position)
		{
			zma += delta;
		}
		if (zoe > position)
		{
			zoe += delta;
		}
		if (zkw > position)
		{
			zkw += delta;
		}
		if (zky > position)
		{
			zky += delta;
		}
		if (zji > position)
		{
			zji += delta;
		}
		if (zjk > position)
		{
			zjk += delta;
		}
		if (zlw > position)
		{
			zlw += delta;
		}
		if (zku > position)
		{
			zku += delta;
		}
		if (zks > position)
		{
			zks += delta;
		}
		if (zkm > position)
		{
			zkm += delta;
		}
		if (zjg > position)
		{
			zjg += delta;
		}
		if (zmy > position)
		{
			zmy += delta;
		}
		if (zmk > position)
		{
			zmk += delta;
		}
		if (zlu > position)
		{
			zlu += delta;
		}
		if (zni > position)
		{
			zni += delta;
		}
		if (zoc > position)
		{
			zoc += delta;
		}
		if (zls > position)
		{
			zls += delta;
		}
		if (zlq > position)
		{
			zlq += delta;
		}
		if (zne > position)
		{
			zne += delta;
		}
		if (zoq > position)
		{
			zoq += delta;
		}
		if (zjm > position)
		{
			zjm += delta;
		}
		if (zna > position)
		{
			zna += delta;
		}
		if (zmg > position)
		{
			zmg += delta;
		}
		if (zjs > position)
		{
			zjs += delta;
		}
		if (zjw > position)
		{
			zjw += delta;
		}
		if (zju > position)
		{
			zju += delta;
		}
		if (zjq > position)
		{
			zjq += delta;
		}
		if (zjy > position)
		{
			zjy += delta;
		}
		if (zke > position)
		{
			zke += delta;
		}
		if (zla > position)
		{
			zla += delta;
		}
		if (zlo > position)
		{
			zlo += delta;
		}
		if (ziu > position)
		{
			ziu += delta;
		}
		if (zka > position)
		{
			zka += delta;
		}
		if (zkc > position)
		{
			zkc += delta;
		}
		// zjo is the last field shifted. Any other table value that must move with these needs its
		// own test added here.
		if (zjo > position)
		{
			zjo += delta;
		}
	}

	/// <summary>
	/// Does no setup itself; the record's values come from Deserialize or from callers setting
	/// them, as IsExtended does for zgu.
	/// </summary>
	public SaveRecord()
	{
	}
}
