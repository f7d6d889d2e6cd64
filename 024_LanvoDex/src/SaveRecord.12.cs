internal partial class SaveRecord : RecordBase
{
	/// <summary>
	/// Reads and writes a single flag bit, value 512 (0x200, bit 9), inside zhi. The getter leaves
	/// the other bits of zhi as they are. Because zhi is serialized by SerializeHeader, changing
	/// this flag changes what is written back on the next write.
	/// </summary>
	public bool IsLocked
	{
		get
		{
			// Masking with 512 and comparing to 512 is true only when that bit is set. For zhi =
			// 515 (512 + 3) the result is 512, so true; for zhi = 3 it is 0, so false.
			return (zhi & 512) == 512;
		}
		set
		{
			if (value)
			{
				// OR sets bit 9 without touching the rest, so zhi = 3 becomes 515. Setting it
				// again changes nothing.
				zhi |= 512;
				// The return keeps the clearing step below from running after the bit was set.
				return;
			}
			// 65023 is 0xFDFF, every bit of the low 16 except 512, so zhi = 515 becomes 3. Any
			// bits of zhi above the low 16 are also cleared by this mask.
			zhi &= 65023;
		}
	}

	/// <summary>
	/// Reads the fixed header in stream order: seven values through BinaryHelper.hpa, then a 32-bit
	/// integer, two single bytes and a 12-byte array. The writer overload below emits the same
	/// fields in the same order, so the two must change together. Adding, removing or reordering a
	/// field in only one of them shifts every later field of the record when it is read back.
	/// </summary>
	private void SerializeHeader(System.IO.BinaryReader reader)
	{
		zhd = BinaryHelper.hpa(reader);
		// zhe is the value SerializeBody compares with 217, 257, 268 and 274 to decide which
		// extension blocks follow. It must therefore be read here, before those checks run.
		zhe = BinaryHelper.hpa(reader);
		zhf = BinaryHelper.hpa(reader);
		zhg = BinaryHelper.hpa(reader);
		zhh = BinaryHelper.hpa(reader);
		// zhi holds the flag bits that IsLocked reads and changes.
		zhi = BinaryHelper.hpa(reader);
		zhj = BinaryHelper.hpa(reader);
		// BinaryReader reads Int32 as four bytes in little-endian order, and the matching Write in
		// the writer overload uses the same order.
		zhk = reader.ReadInt32();
		zhl = reader.ReadByte();
		zhm = reader.ReadByte();
		// ReadBytes(12) returns fewer than 12 bytes if the stream ends first, so on a truncated
		// input zhn can be shorter than the layout expects.
		zhn = reader.ReadBytes(12);
	}

	/// <summary>
	/// Writes the header fields in exactly the order the reader overload reads them, with hoy in
	/// place of hpa for the first seven values.
	/// </summary>
	private void SerializeHeader(System.IO.BinaryWriter writer)
	{
		BinaryHelper.hoy(writer, zhd);
		BinaryHelper.hoy(writer, zhe);
		BinaryHelper.hoy(writer, zhf);
		BinaryHelper.hoy(writer, zhg);
		BinaryHelper.hoy(writer, zhh);
		BinaryHelper.hoy(writer, zhi);
		BinaryHelper.hoy(writer, zhj);
		writer.Write(zhk);
		writer.Write(zhl);
		writer.Write(zhm);
		// The array is written at whatever length it currently has, but the reader always takes 12
		// bytes back. zhn must stay 12 bytes long for the fields after it to line up.
		writer.Write(zhn);
	}

	/// <summary>
	/// Reads a 26-byte array followed by one hpa value. SerializeBody reads this block right after
	/// zho and before zhr.
	/// </summary>
	private void SerializeShortBlock(System.IO.BinaryReader reader)
	{
		// zhp is taken as 26 raw bytes with no conversion; on a truncated stream ReadBytes may
		// return fewer.
		zhp = reader.ReadBytes(26);
		zhq = BinaryHelper.hpa(reader);
	}

	private void SerializeShortBlock(System.IO.BinaryWriter writer)
	{
		// As with zhn, the reader expects zhp to be 26 bytes. Any other length here would offset
		// zhq and everything after it.
		writer.Write(zhp);
		BinaryHelper.hoy(writer, zhq);
	}

	/// <summary>
	/// Reads one hoz value, an 8-byte array, eight 32-bit integers in a row and a trailing 44-byte
	/// array. Its writer counterpart mirrors this sequence field for field.
	/// </summary>
	private void SerializeLongBlock(System.IO.BinaryReader reader)
	{
		// zhs is the only hoz value in this block, and the writer overload writes it back with hoy
		// as its first item.
		zhs = BinaryHelper.hoz(reader);
		zht = reader.ReadBytes(8);
		// The eight ReadInt32 calls from zhu to zib take four bytes each, 32 bytes in all, between
		// the 8-byte and 44-byte arrays.
		zhu = reader.ReadInt32();
		zhv = reader.ReadInt32();
		zhw = reader.ReadInt32();
		zhx = reader.ReadInt32();
		zhy = reader.ReadInt32();
		zhz = reader.ReadInt32();
		zia = reader.ReadInt32();
		zib = reader.ReadInt32();
		// zic, 44 raw bytes, ends the long block; SerializeBody reads zid right after it.
		zic = reader.ReadBytes(44);
	}

	/// <summary>
	/// Follows the same sequence as the reader. zht and zic must hold 8 and 44 bytes so the next
	/// block starts where the reader looks for it.
	/// </summary>
	private void SerializeLongBlock(System.IO.BinaryWriter writer)
	{
		BinaryHelper.hoy(writer, zhs);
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
	/// Reads 186 consecutive values, zie through zph, each through BinaryHelper.hoz. This block is
	/// always present, whatever the value of zhe. AdvanceTimers shifts 44 of these fields, and only
	/// fields from this block.
	/// </summary>
	private void SerializeOffsetBlock(System.IO.BinaryReader reader)
	{
		// The field order here is the stream order. The writer overload lists the same fields in
		// the same sequence, so the two lists must be edited together.
		zie = BinaryHelper.hoz(reader);
		zif = BinaryHelper.hoz(reader);
		zig = BinaryHelper.hoz(reader);
		zih = BinaryHelper.hoz(reader);
		zii = BinaryHelper.hoz(reader);
		zij = BinaryHelper.hoz(reader);
		zik = BinaryHelper.hoz(reader);
		zil = BinaryHelper.hoz(reader);
		zim = BinaryHelper.hoz(reader);
		zin = BinaryHelper.hoz(reader);
		zio = BinaryHelper.hoz(reader);
		zip = BinaryHelper.hoz(reader);
		ziq = BinaryHelper.hoz(reader);
		zir = BinaryHelper.hoz(reader);
		zis = BinaryHelper.hoz(reader);
		zit = BinaryHelper.hoz(reader);
		ziu = BinaryHelper.hoz(reader);
		ziv = BinaryHelper.hoz(reader);
		ziw = BinaryHelper.hoz(reader);
		zix = BinaryHelper.hoz(reader);
		ziy = BinaryHelper.hoz(reader);
		ziz = BinaryHelper.hoz(reader);
		zja = BinaryHelper.hoz(reader);
		zjb = BinaryHelper.hoz(reader);
		zjc = BinaryHelper.hoz(reader);
		zjd = BinaryHelper.hoz(reader);
		zje = BinaryHelper.hoz(reader);
		zjf = BinaryHelper.hoz(reader);
		zjg = BinaryHelper.hoz(reader);
		zjh = BinaryHelper.hoz(reader);
		zji = BinaryHelper.hoz(reader);
		zjj = BinaryHelper.hoz(reader);
		zjk = BinaryHelper.hoz(reader);
		zjl = BinaryHelper.hoz(reader);
		zjm = BinaryHelper.hoz(reader);
		zjn = BinaryHelper.hoz(reader);
		zjo = BinaryHelper.hoz(reader);
		zjp = BinaryHelper.hoz(reader);
		zjq = BinaryHelper.hoz(reader);
		zjr = BinaryHelper.hoz(reader);
		zjs = BinaryHelper.hoz(reader);
		zjt = BinaryHelper.hoz(reader);
		zju = BinaryHelper.hoz(reader);
		zjv = BinaryHelper.hoz(reader);
		zjw = BinaryHelper.hoz(reader);
		zjx = BinaryHelper.hoz(reader);
		zjy = BinaryHelper.hoz(reader);
		zjz = BinaryHelper.hoz(reader);
		zka = BinaryHelper.hoz(reader);
		zkb = BinaryHelper.hoz(reader);
		zkc = BinaryHelper.hoz(reader);
		zkd = BinaryHelper.hoz(reader);
		zke = BinaryHelper.hoz(reader);
		zkf = BinaryHelper.hoz(reader);
		zkg = BinaryHelper.hoz(reader);
		zkh = BinaryHelper.hoz(reader);
		zki = BinaryHelper.hoz(reader);
		zkj = BinaryHelper.hoz(reader);
		zkk = BinaryHelper.hoz(reader);
		zkl = BinaryHelper.hoz(reader);
		zkm = BinaryHelper.hoz(reader);
		zkn = BinaryHelper.hoz(reader);
		zko = BinaryHelper.hoz(reader);
		zkp = BinaryHelper.hoz(reader);
		zkq = BinaryHelper.hoz(reader);
		zkr = BinaryHelper.hoz(reader);
		zks = BinaryHelper.hoz(reader);
		zkt = BinaryHelper.hoz(reader);
		zku = BinaryHelper.hoz(reader);
		zkv = BinaryHelper.hoz(reader);
		zkw = BinaryHelper.hoz(reader);
		zkx = BinaryHelper.hoz(reader);
		zky = BinaryHelper.hoz(reader);
		zkz = BinaryHelper.hoz(reader);
		zla = BinaryHelper.hoz(reader);
		zlb = BinaryHelper.hoz(reader);
		zlc = BinaryHelper.hoz(reader);
		zld = BinaryHelper.hoz(reader);
		zle = BinaryHelper.hoz(reader);
		zlf = BinaryHelper.hoz(reader);
		zlg = BinaryHelper.hoz(reader);
		zlh = BinaryHelper.hoz(reader);
		zli = BinaryHelper.hoz(reader);
		zlj = BinaryHelper.hoz(reader);
		zlk = BinaryHelper.hoz(reader);
		zll = BinaryHelper.hoz(reader);
		zlm = BinaryHelper.hoz(reader);
		zln = BinaryHelper.hoz(reader);
		zlo = BinaryHelper.hoz(reader);
		zlp = BinaryHelper.hoz(reader);
		zlq = BinaryHelper.hoz(reader);
		zlr = BinaryHelper.hoz(reader);
		zls = BinaryHelper.hoz(reader);
		zlt = BinaryHelper.hoz(reader);
		zlu = BinaryHelper.hoz(reader);
		zlv = BinaryHelper.hoz(reader);
		zlw = BinaryHelper.hoz(reader);
		zlx = BinaryHelper.hoz(reader);
		zly = BinaryHelper.hoz(reader);
		zlz = BinaryHelper.hoz(reader);
		zma = BinaryHelper.hoz(reader);
		zmb = BinaryHelper.hoz(reader);
		zmc = BinaryHelper.hoz(reader);
		zmd = BinaryHelper.hoz(reader);
		zme = BinaryHelper.hoz(reader);
		zmf = BinaryHelper.hoz(reader);
		zmg = BinaryHelper.hoz(reader);
		zmh = BinaryHelper.hoz(reader);
		zmi = BinaryHelper.hoz(reader);
		zmj = BinaryHelper.hoz(reader);
		zmk = BinaryHelper.hoz(reader);
		zml = BinaryHelper.hoz(reader);
		zmm = BinaryHelper.hoz(reader);
		zmn = BinaryHelper.hoz(reader);
		zmo = BinaryHelper.hoz(reader);
		zmp = BinaryHelper.hoz(reader);
		zmq = BinaryHelper.hoz(reader);
		zmr = BinaryHelper.hoz(reader);
		zms = BinaryHelper.hoz(reader);
		zmt = BinaryHelper.hoz(reader);
		zmu = BinaryHelper.hoz(reader);
		zmv = BinaryHelper.hoz(reader);
		zmw = BinaryHelper.hoz(reader);
		zmx = BinaryHelper.hoz(reader);
		zmy = BinaryHelper.hoz(reader);
		zmz = BinaryHelper.hoz(reader);
		zna = BinaryHelper.hoz(reader);
		znb = BinaryHelper.hoz(reader);
		znc = BinaryHelper.hoz(reader);
		znd = BinaryHelper.hoz(reader);
		zne = BinaryHelper.hoz(reader);
		znf = BinaryHelper.hoz(reader);
		zng = BinaryHelper.hoz(reader);
		znh = BinaryHelper.hoz(reader);
		zni = BinaryHelper.hoz(reader);
		znj = BinaryHelper.hoz(reader);
		znk = BinaryHelper.hoz(reader);
		znl = BinaryHelper.hoz(reader);
		znm = BinaryHelper.hoz(reader);
		znn = BinaryHelper.hoz(reader);
		zno = BinaryHelper.hoz(reader);
		znp = BinaryHelper.hoz(reader);
		znq = BinaryHelper.hoz(reader);
		znr = BinaryHelper.hoz(reader);
		zns = BinaryHelper.hoz(reader);
		znt = BinaryHelper.hoz(reader);
		znu = BinaryHelper.hoz(reader);
		znv = BinaryHelper.hoz(reader);
		znw = BinaryHelper.hoz(reader);
		znx = BinaryHelper.hoz(reader);
		zny = BinaryHelper.hoz(reader);
		znz = BinaryHelper.hoz(reader);
		zoa = BinaryHelper.hoz(reader);
		zob = BinaryHelper.hoz(reader);
		zoc = BinaryHelper.hoz(reader);
		zod = BinaryHelper.hoz(reader);
		zoe = BinaryHelper.hoz(reader);
		zof = BinaryHelper.hoz(reader);
		zog = BinaryHelper.hoz(reader);
		zoh = BinaryHelper.hoz(reader);
		zoi = BinaryHelper.hoz(reader);
		zoj = BinaryHelper.hoz(reader);
		zok = BinaryHelper.hoz(reader);
		zol = BinaryHelper.hoz(reader);
		zom = BinaryHelper.hoz(reader);
		zon = BinaryHelper.hoz(reader);
		zoo = BinaryHelper.hoz(reader);
		zop = BinaryHelper.hoz(reader);
		zoq = BinaryHelper.hoz(reader);
		zor = BinaryHelper.hoz(reader);
		zos = BinaryHelper.hoz(reader);
		zot = BinaryHelper.hoz(reader);
		zou = BinaryHelper.hoz(reader);
		zov = BinaryHelper.hoz(reader);
		zow = BinaryHelper.hoz(reader);
		zox = BinaryHelper.hoz(reader);
		zoy = BinaryHelper.hoz(reader);
		zoz = BinaryHelper.hoz(reader);
		zpa = BinaryHelper.hoz(reader);
		zpb = BinaryHelper.hoz(reader);
		zpc = BinaryHelper.hoz(reader);
		zpd = BinaryHelper.hoz(reader);
		zpe = BinaryHelper.hoz(reader);
		zpf = BinaryHelper.hoz(reader);
		zpg = BinaryHelper.hoz(reader);
		zph = BinaryHelper.hoz(reader);
	}

	/// <summary>
	/// Writes the 186 fields zie through zph with BinaryHelper.hoy in the reader's order, so a
	/// record read and then written without changes keeps this block's layout.
	/// </summary>
	private void SerializeOffsetBlock(System.IO.BinaryWriter writer)
	{
		BinaryHelper.hoy(writer, zie);
		BinaryHelper.hoy(writer, zif);
		BinaryHelper.hoy(writer, zig);
		BinaryHelper.hoy(writer, zih);
		BinaryHelper.hoy(writer, zii);
		BinaryHelper.hoy(writer, zij);
		BinaryHelper.hoy(writer, zik);
		BinaryHelper.hoy(writer, zil);
		BinaryHelper.hoy(writer, zim);
		BinaryHelper.hoy(writer, zin);
		BinaryHelper.hoy(writer, zio);
		BinaryHelper.hoy(writer, zip);
		BinaryHelper.hoy(writer, ziq);
		BinaryHelper.hoy(writer, zir);
		BinaryHelper.hoy(writer, zis);
		BinaryHelper.hoy(writer, zit);
		BinaryHelper.hoy(writer, ziu);
		BinaryHelper.hoy(writer, ziv);
		BinaryHelper.hoy(writer, ziw);
		BinaryHelper.hoy(writer, zix);
		BinaryHelper.hoy(writer, ziy);
		BinaryHelper.hoy(writer, ziz);
		BinaryHelper.hoy(writer, zja);
		BinaryHelper.hoy(writer, zjb);
		BinaryHelper.hoy(writer, zjc);
		BinaryHelper.hoy(writer, zjd);
		BinaryHelper.hoy(writer, zje);
		BinaryHelper.hoy(writer, zjf);
		BinaryHelper.hoy(writer, zjg);
		BinaryHelper.hoy(writer, zjh);
		BinaryHelper.hoy(writer, zji);
		BinaryHelper.hoy(writer, zjj);
		BinaryHelper.hoy(writer, zjk);
		BinaryHelper.hoy(writer, zjl);
		BinaryHelper.hoy(writer, zjm);
		BinaryHelper.hoy(writer, zjn);
		BinaryHelper.hoy(writer, zjo);
		BinaryHelper.hoy(writer, zjp);
		BinaryHelper.hoy(writer, zjq);
		BinaryHelper.hoy(writer, zjr);
		BinaryHelper.hoy(writer, zjs);
		BinaryHelper.hoy(writer, zjt);
		BinaryHelper.hoy(writer, zju);
		BinaryHelper.hoy(writer, zjv);
		BinaryHelper.hoy(writer, zjw);
		BinaryHelper.hoy(writer, zjx);
		BinaryHelper.hoy(writer, zjy);
		BinaryHelper.hoy(writer, zjz);
		BinaryHelper.hoy(writer, zka);
		BinaryHelper.hoy(writer, zkb);
		BinaryHelper.hoy(writer, zkc);
		BinaryHelper.hoy(writer, zkd);
		BinaryHelper.hoy(writer, zke);
		BinaryHelper.hoy(writer, zkf);
		BinaryHelper.hoy(writer, zkg);
		BinaryHelper.hoy(writer, zkh);
		BinaryHelper.hoy(writer, zki);
		BinaryHelper.hoy(writer, zkj);
		BinaryHelper.hoy(writer, zkk);
		BinaryHelper.hoy(writer, zkl);
		BinaryHelper.hoy(writer, zkm);
		BinaryHelper.hoy(writer, zkn);
		BinaryHelper.hoy(writer, zko);
		BinaryHelper.hoy(writer, zkp);
		BinaryHelper.hoy(writer, zkq);
		BinaryHelper.hoy(writer, zkr);
		BinaryHelper.hoy(writer, zks);
		BinaryHelper.hoy(writer, zkt);
		BinaryHelper.hoy(writer, zku);
		BinaryHelper.hoy(writer, zkv);
		BinaryHelper.hoy(writer, zkw);
		BinaryHelper.hoy(writer, zkx);
		BinaryHelper.hoy(writer, zky);
		BinaryHelper.hoy(writer, zkz);
		BinaryHelper.hoy(writer, zla);
		BinaryHelper.hoy(writer, zlb);
		BinaryHelper.hoy(writer, zlc);
		BinaryHelper.hoy(writer, zld);
		BinaryHelper.hoy(writer, zle);
		BinaryHelper.hoy(writer, zlf);
		BinaryHelper.hoy(writer, zlg);
		BinaryHelper.hoy(writer, zlh);
		BinaryHelper.hoy(writer, zli);
		BinaryHelper.hoy(writer, zlj);
		BinaryHelper.hoy(writer, zlk);
		BinaryHelper.hoy(writer, zll);
		BinaryHelper.hoy(writer, zlm);
		BinaryHelper.hoy(writer, zln);
		BinaryHelper.hoy(writer, zlo);
		BinaryHelper.hoy(writer, zlp);
		BinaryHelper.hoy(writer, zlq);
		BinaryHelper.hoy(writer, zlr);
		BinaryHelper.hoy(writer, zls);
		BinaryHelper.hoy(writer, zlt);
		BinaryHelper.hoy(writer, zlu);
		BinaryHelper.hoy(writer, zlv);
		BinaryHelper.hoy(writer, zlw);
		BinaryHelper.hoy(writer, zlx);
		BinaryHelper.hoy(writer, zly);
		BinaryHelper.hoy(writer, zlz);
		BinaryHelper.hoy(writer, zma);
		BinaryHelper.hoy(writer, zmb);
		BinaryHelper.hoy(writer, zmc);
		BinaryHelper.hoy(writer, zmd);
		BinaryHelper.hoy(writer, zme);
		BinaryHelper.hoy(writer, zmf);
		BinaryHelper.hoy(writer, zmg);
		BinaryHelper.hoy(writer, zmh);
		BinaryHelper.hoy(writer, zmi);
		BinaryHelper.hoy(writer, zmj);
		BinaryHelper.hoy(writer, zmk);
		BinaryHelper.hoy(writer, zml);
		BinaryHelper.hoy(writer, zmm);
		BinaryHelper.hoy(writer, zmn);
		BinaryHelper.hoy(writer, zmo);
		BinaryHelper.hoy(writer, zmp);
		BinaryHelper.hoy(writer, zmq);
		BinaryHelper.hoy(writer, zmr);
		BinaryHelper.hoy(writer, zms);
		BinaryHelper.hoy(writer, zmt);
		BinaryHelper.hoy(writer, zmu);
		BinaryHelper.hoy(writer, zmv);
		BinaryHelper.hoy(writer, zmw);
		BinaryHelper.hoy(writer, zmx);
		BinaryHelper.hoy(writer, zmy);
		BinaryHelper.hoy(writer, zmz);
		BinaryHelper.hoy(writer, zna);
		BinaryHelper.hoy(writer, znb);
		BinaryHelper.hoy(writer, znc);
		BinaryHelper.hoy(writer, znd);
		BinaryHelper.hoy(writer, zne);
		BinaryHelper.hoy(writer, znf);
		BinaryHelper.hoy(writer, zng);
		BinaryHelper.hoy(writer, znh);
		BinaryHelper.hoy(writer, zni);
		BinaryHelper.hoy(writer, znj);
		BinaryHelper.hoy(writer, znk);
		BinaryHelper.hoy(writer, znl);
		BinaryHelper.hoy(writer, znm);
		BinaryHelper.hoy(writer, znn);
		BinaryHelper.hoy(writer, zno);
		BinaryHelper.hoy(writer, znp);
		BinaryHelper.hoy(writer, znq);
		BinaryHelper.hoy(writer, znr);
		BinaryHelper.hoy(writer, zns);
		BinaryHelper.hoy(writer, znt);
		BinaryHelper.hoy(writer, znu);
		BinaryHelper.hoy(writer, znv);
		BinaryHelper.hoy(writer, znw);
		BinaryHelper.hoy(writer, znx);
		BinaryHelper.hoy(writer, zny);
		BinaryHelper.hoy(writer, znz);
		BinaryHelper.hoy(writer, zoa);
		BinaryHelper.hoy(writer, zob);
		BinaryHelper.hoy(writer, zoc);
		BinaryHelper.hoy(writer, zod);
		BinaryHelper.hoy(writer, zoe);
		BinaryHelper.hoy(writer, zof);
		BinaryHelper.hoy(writer, zog);
		BinaryHelper.hoy(writer, zoh);
		BinaryHelper.hoy(writer, zoi);
		BinaryHelper.hoy(writer, zoj);
		BinaryHelper.hoy(writer, zok);
		BinaryHelper.hoy(writer, zol);
		BinaryHelper.hoy(writer, zom);
		BinaryHelper.hoy(writer, zon);
		BinaryHelper.hoy(writer, zoo);
		BinaryHelper.hoy(writer, zop);
		BinaryHelper.hoy(writer, zoq);
		BinaryHelper.hoy(writer, zor);
		BinaryHelper.hoy(writer, zos);
		BinaryHelper.hoy(writer, zot);
		BinaryHelper.hoy(writer, zou);
		BinaryHelper.hoy(writer, zov);
		BinaryHelper.hoy(writer, zow);
		BinaryHelper.hoy(writer, zox);
		BinaryHelper.hoy(writer, zoy);
		BinaryHelper.hoy(writer, zoz);
		BinaryHelper.hoy(writer, zpa);
		BinaryHelper.hoy(writer, zpb);
		BinaryHelper.hoy(writer, zpc);
		BinaryHelper.hoy(writer, zpd);
		BinaryHelper.hoy(writer, zpe);
		BinaryHelper.hoy(writer, zpf);
		BinaryHelper.hoy(writer, zpg);
		BinaryHelper.hoy(writer, zph);
	}

	/// <summary>
	/// Reads the 30 fields zpi through zql. SerializeBody calls this only when zhe is at least 217.
	/// </summary>
	private void SerializeFirstExtension(System.IO.BinaryReader reader)
	{
		zpi = BinaryHelper.hoz(reader);
		zpj = BinaryHelper.hoz(reader);
		zpk = BinaryHelper.hoz(reader);
		zpl = BinaryHelper.hoz(reader);
		zpm = BinaryHelper.hoz(reader);
		zpn = BinaryHelper.hoz(reader);
		zpo = BinaryHelper.hoz(reader);
		zpp = BinaryHelper.hoz(reader);
		zpq = BinaryHelper.hoz(reader);
		zpr = BinaryHelper.hoz(reader);
		zps = BinaryHelper.hoz(reader);
		zpt = BinaryHelper.hoz(reader);
		zpu = BinaryHelper.hoz(reader);
		zpv = BinaryHelper.hoz(reader);
		zpw = BinaryHelper.hoz(reader);
		zpx = BinaryHelper.hoz(reader);
		zpy = BinaryHelper.hoz(reader);
		zpz = BinaryHelper.hoz(reader);
		zqa = BinaryHelper.hoz(reader);
		zqb = BinaryHelper.hoz(reader);
		zqc = BinaryHelper.hoz(reader);
		zqd = BinaryHelper.hoz(reader);
		zqe = BinaryHelper.hoz(reader);
		zqf = BinaryHelper.hoz(reader);
		zqg = BinaryHelper.hoz(reader);
		zqh = BinaryHelper.hoz(reader);
		zqi = BinaryHelper.hoz(reader);
		zqj = BinaryHelper.hoz(reader);
		zqk = BinaryHelper.hoz(reader);
		zql = BinaryHelper.hoz(reader);
	}

	/// <summary>
	/// Writes zpi through zql in reader order under the same zhe &gt;= 217 test, so a stream
	/// written with a lower zhe carries none of these 30 fields.
	/// </summary>
	private void SerializeFirstExtension(System.IO.BinaryWriter writer)
	{
		BinaryHelper.hoy(writer, zpi);
		BinaryHelper.hoy(writer, zpj);
		BinaryHelper.hoy(writer, zpk);
		BinaryHelper.hoy(writer, zpl);
		BinaryHelper.hoy(writer, zpm);
		BinaryHelper.hoy(writer, zpn);
		BinaryHelper.hoy(writer, zpo);
		BinaryHelper.hoy(writer, zpp);
		BinaryHelper.hoy(writer, zpq);
		BinaryHelper.hoy(writer, zpr);
		BinaryHelper.hoy(writer, zps);
		BinaryHelper.hoy(writer, zpt);
		BinaryHelper.hoy(writer, zpu);
		BinaryHelper.hoy(writer, zpv);
		BinaryHelper.hoy(writer, zpw);
		BinaryHelper.hoy(writer, zpx);
		BinaryHelper.hoy(writer, zpy);
		BinaryHelper.hoy(writer, zpz);
		BinaryHelper.hoy(writer, zqa);
		BinaryHelper.hoy(writer, zqb);
		BinaryHelper.hoy(writer, zqc);
		BinaryHelper.hoy(writer, zqd);
		BinaryHelper.hoy(writer, zqe);
		BinaryHelper.hoy(writer, zqf);
		BinaryHelper.hoy(writer, zqg);
		BinaryHelper.hoy(writer, zqh);
		BinaryHelper.hoy(writer, zqi);
		BinaryHelper.hoy(writer, zqj);
		BinaryHelper.hoy(writer, zqk);
		BinaryHelper.hoy(writer, zql);
	}

	/// <summary>
	/// Reads 56 fields, zqm through zsp, which are present only when zhe is at least 257.
	/// </summary>
	private void SerializeSecondExtension(System.IO.BinaryReader reader)
	{
		zqm = BinaryHelper.hoz(reader);
		zqn = BinaryHelper.hoz(reader);
		zqo = BinaryHelper.hoz(reader);
		zqp = BinaryHelper.hoz(reader);
		zqq = BinaryHelper.hoz(reader);
		zqr = BinaryHelper.hoz(reader);
		zqs = BinaryHelper.hoz(reader);
		zqt = BinaryHelper.hoz(reader);
		zqu = BinaryHelper.hoz(reader);
		zqv = BinaryHelper.hoz(reader);
		zqw = BinaryHelper.hoz(reader);
		zqx = BinaryHelper.hoz(reader);
		zqy = BinaryHelper.hoz(reader);
		zqz = BinaryHelper.hoz(reader);
		zra = BinaryHelper.hoz(reader);
		zrb = BinaryHelper.hoz(reader);
		zrc = BinaryHelper.hoz(reader);
		zrd = BinaryHelper.hoz(reader);
		zre = BinaryHelper.hoz(reader);
		zrf = BinaryHelper.hoz(reader);
		zrg = BinaryHelper.hoz(reader);
		zrh = BinaryHelper.hoz(reader);
		zri = BinaryHelper.hoz(reader);
		zrj = BinaryHelper.hoz(reader);
		zrk = BinaryHelper.hoz(reader);
		zrl = BinaryHelper.hoz(reader);
		zrm = BinaryHelper.hoz(reader);
		zrn = BinaryHelper.hoz(reader);
		zro = BinaryHelper.hoz(reader);
		zrp = BinaryHelper.hoz(reader);
		zrq = BinaryHelper.hoz(reader);
		zrr = BinaryHelper.hoz(reader);
		zrs = BinaryHelper.hoz(reader);
		zrt = BinaryHelper.hoz(reader);
		zru = BinaryHelper.hoz(reader);
		zrv = BinaryHelper.hoz(reader);
		zrw = BinaryHelper.hoz(reader);
		zrx = BinaryHelper.hoz(reader);
		zry = BinaryHelper.hoz(reader);
		zrz = BinaryHelper.hoz(reader);
		zsa = BinaryHelper.hoz(reader);
		zsb = BinaryHelper.hoz(reader);
		zsc = BinaryHelper.hoz(reader);
		zsd = BinaryHelper.hoz(reader);
		zse = BinaryHelper.hoz(reader);
		zsf = BinaryHelper.hoz(reader);
		zsg = BinaryHelper.hoz(reader);
		zsh = BinaryHelper.hoz(reader);
		zsi = BinaryHelper.hoz(reader);
		zsj = BinaryHelper.hoz(reader);
		zsk = BinaryHelper.hoz(reader);
		zsl = BinaryHelper.hoz(reader);
		zsm = BinaryHelper.hoz(reader);
		zsn = BinaryHelper.hoz(reader);
		zso = BinaryHelper.hoz(reader);
		zsp = BinaryHelper.hoz(reader);
	}

	/// <summary>
	/// Mirrors the reader's 56 fields and is gated by the same zhe &gt;= 257 check in
	/// SerializeBody.
	/// </summary>
	private void SerializeSecondExtension(System.IO.BinaryWriter writer)
	{
		BinaryHelper.hoy(writer, zqm);
		BinaryHelper.hoy(writer, zqn);
		BinaryHelper.hoy(writer, zqo);
		BinaryHelper.hoy(writer, zqp);
		BinaryHelper.hoy(writer, zqq);
		BinaryHelper.hoy(writer, zqr);
		BinaryHelper.hoy(writer, zqs);
		BinaryHelper.hoy(writer, zqt);
		BinaryHelper.hoy(writer, zqu);
		BinaryHelper.hoy(writer, zqv);
		BinaryHelper.hoy(writer, zqw);
		BinaryHelper.hoy(writer, zqx);
		BinaryHelper.hoy(writer, zqy);
		BinaryHelper.hoy(writer, zqz);
		BinaryHelper.hoy(writer, zra);
		BinaryHelper.hoy(writer, zrb);
		BinaryHelper.hoy(writer, zrc);
		BinaryHelper.hoy(writer, zrd);
		BinaryHelper.hoy(writer, zre);
		BinaryHelper.hoy(writer, zrf);
		BinaryHelper.hoy(writer, zrg);
		BinaryHelper.hoy(writer, zrh);
		BinaryHelper.hoy(writer, zri);
		BinaryHelper.hoy(writer, zrj);
		BinaryHelper.hoy(writer, zrk);
		BinaryHelper.hoy(writer, zrl);
		BinaryHelper.hoy(writer, zrm);
		BinaryHelper.hoy(writer, zrn);
		BinaryHelper.hoy(writer, zro);
		BinaryHelper.hoy(writer, zrp);
		BinaryHelper.hoy(writer, zrq);
		BinaryHelper.hoy(writer, zrr);
		BinaryHelper.hoy(writer, zrs);
		BinaryHelper.hoy(writer, zrt);
		BinaryHelper.hoy(writer, zru);
		BinaryHelper.hoy(writer, zrv);
		BinaryHelper.hoy(writer, zrw);
		BinaryHelper.hoy(writer, zrx);
		BinaryHelper.hoy(writer, zry);
		BinaryHelper.hoy(writer, zrz);
		BinaryHelper.hoy(writer, zsa);
		BinaryHelper.hoy(writer, zsb);
		BinaryHelper.hoy(writer, zsc);
		BinaryHelper.hoy(writer, zsd);
		BinaryHelper.hoy(writer, zse);
		BinaryHelper.hoy(writer, zsf);
		BinaryHelper.hoy(writer, zsg);
		BinaryHelper.hoy(writer, zsh);
		BinaryHelper.hoy(writer, zsi);
		BinaryHelper.hoy(writer, zsj);
		BinaryHelper.hoy(writer, zsk);
		BinaryHelper.hoy(writer, zsl);
		BinaryHelper.hoy(writer, zsm);
		BinaryHelper.hoy(writer, zsn);
		BinaryHelper.hoy(writer, zso);
		BinaryHelper.hoy(writer, zsp);
	}

	/// <summary>
	/// Reads 56 fields, zsq through zut, which are present only when zhe is at least 268.
	/// </summary>
	private void SerializeThirdExtension(System.IO.BinaryReader reader)
	{
		zsq = BinaryHelper.hoz(reader);
		zsr = BinaryHelper.hoz(reader);
		zss = BinaryHelper.hoz(reader);
		zst = BinaryHelper.hoz(reader);
		zsu = BinaryHelper.hoz(reader);
		zsv = BinaryHelper.hoz(reader);
		zsw = BinaryHelper.hoz(reader);
		zsx = BinaryHelper.hoz(reader);
		zsy = BinaryHelper.hoz(reader);
		zsz = BinaryHelper.hoz(reader);
		zta = BinaryHelper.hoz(reader);
		ztb = BinaryHelper.hoz(reader);
		ztc = BinaryHelper.hoz(reader);
		ztd = BinaryHelper.hoz(reader);
		zte = BinaryHelper.hoz(reader);
		ztf = BinaryHelper.hoz(reader);
		ztg = BinaryHelper.hoz(reader);
		zth = BinaryHelper.hoz(reader);
		zti = BinaryHelper.hoz(reader);
		ztj = BinaryHelper.hoz(reader);
		ztk = BinaryHelper.hoz(reader);
		ztl = BinaryHelper.hoz(reader);
		ztm = BinaryHelper.hoz(reader);
		ztn = BinaryHelper.hoz(reader);
		zto = BinaryHelper.hoz(reader);
		ztp = BinaryHelper.hoz(reader);
		ztq = BinaryHelper.hoz(reader);
		ztr = BinaryHelper.hoz(reader);
		zts = BinaryHelper.hoz(reader);
		ztt = BinaryHelper.hoz(reader);
		ztu = BinaryHelper.hoz(reader);
		ztv = BinaryHelper.hoz(reader);
		ztw = BinaryHelper.hoz(reader);
		ztx = BinaryHelper.hoz(reader);
		zty = BinaryHelper.hoz(reader);
		ztz = BinaryHelper.hoz(reader);
		zua = BinaryHelper.hoz(reader);
		zub = BinaryHelper.hoz(reader);
		zuc = BinaryHelper.hoz(reader);
		zud = BinaryHelper.hoz(reader);
		zue = BinaryHelper.hoz(reader);
		zuf = BinaryHelper.hoz(reader);
		zug = BinaryHelper.hoz(reader);
		zuh = BinaryHelper.hoz(reader);
		zui = BinaryHelper.hoz(reader);
		zuj = BinaryHelper.hoz(reader);
		zuk = BinaryHelper.hoz(reader);
		zul = BinaryHelper.hoz(reader);
		zum = BinaryHelper.hoz(reader);
		zun = BinaryHelper.hoz(reader);
		zuo = BinaryHelper.hoz(reader);
		zup = BinaryHelper.hoz(reader);
		zuq = BinaryHelper.hoz(reader);
		zur = BinaryHelper.hoz(reader);
		zus = BinaryHelper.hoz(reader);
		zut = BinaryHelper.hoz(reader);
	}

	/// <summary>
	/// Writes zsq through zut in reader order, under the zhe &gt;= 268 check.
	/// </summary>
	private void SerializeThirdExtension(System.IO.BinaryWriter writer)
	{
		BinaryHelper.hoy(writer, zsq);
		BinaryHelper.hoy(writer, zsr);
		BinaryHelper.hoy(writer, zss);
		BinaryHelper.hoy(writer, zst);
		BinaryHelper.hoy(writer, zsu);
		BinaryHelper.hoy(writer, zsv);
		BinaryHelper.hoy(writer, zsw);
		BinaryHelper.hoy(writer, zsx);
		BinaryHelper.hoy(writer, zsy);
		BinaryHelper.hoy(writer, zsz);
		BinaryHelper.hoy(writer, zta);
		BinaryHelper.hoy(writer, ztb);
		BinaryHelper.hoy(writer, ztc);
		BinaryHelper.hoy(writer, ztd);
		BinaryHelper.hoy(writer, zte);
		BinaryHelper.hoy(writer, ztf);
		BinaryHelper.hoy(writer, ztg);
		BinaryHelper.hoy(writer, zth);
		BinaryHelper.hoy(writer, zti);
		BinaryHelper.hoy(writer, ztj);
		BinaryHelper.hoy(writer, ztk);
		BinaryHelper.hoy(writer, ztl);
		BinaryHelper.hoy(writer, ztm);
		BinaryHelper.hoy(writer, ztn);
		BinaryHelper.hoy(writer, zto);
		BinaryHelper.hoy(writer, ztp);
		BinaryHelper.hoy(writer, ztq);
		BinaryHelper.hoy(writer, ztr);
		BinaryHelper.hoy(writer, zts);
		BinaryHelper.hoy(writer, ztt);
		BinaryHelper.hoy(writer, ztu);
		BinaryHelper.hoy(writer, ztv);
		BinaryHelper.hoy(writer, ztw);
		BinaryHelper.hoy(writer, ztx);
		BinaryHelper.hoy(writer, zty);
		BinaryHelper.hoy(writer, ztz);
		BinaryHelper.hoy(writer, zua);
		BinaryHelper.hoy(writer, zub);
		BinaryHelper.hoy(writer, zuc);
		BinaryHelper.hoy(writer, zud);
		BinaryHelper.hoy(writer, zue);
		BinaryHelper.hoy(writer, zuf);
		BinaryHelper.hoy(writer, zug);
		BinaryHelper.hoy(writer, zuh);
		BinaryHelper.hoy(writer, zui);
		BinaryHelper.hoy(writer, zuj);
		BinaryHelper.hoy(writer, zuk);
		BinaryHelper.hoy(writer, zul);
		BinaryHelper.hoy(writer, zum);
		BinaryHelper.hoy(writer, zun);
		BinaryHelper.hoy(writer, zuo);
		BinaryHelper.hoy(writer, zup);
		BinaryHelper.hoy(writer, zuq);
		BinaryHelper.hoy(writer, zur);
		BinaryHelper.hoy(writer, zus);
		BinaryHelper.hoy(writer, zut);
	}

	/// <summary>
	/// Reads a single 152-byte array, present only when zhe is at least 274.
	/// </summary>
	private void SerializeFourthExtension(System.IO.BinaryReader reader)
	{
		// As with the other fixed arrays, a truncated stream can leave zuu shorter than 152 bytes.
		zuu = reader.ReadBytes(152);
	}

	private void SerializeFourthExtension(System.IO.BinaryWriter writer)
	{
		// The array is written at its current length, while the reader takes 152 bytes back, so
		// zuu must keep that length for the layout to hold.
		writer.Write(zuu);
	}

	/// <summary>
	/// Overrides the RecordBase member and reads the whole record in this order: the header, zho,
	/// the short block, zhr, the long block, zid and the offset block, then the extension blocks
	/// that zhe allows. Because the thresholds rise, the blocks present always form a prefix of the
	/// four. With zhe = 260, the first and second extensions are read and the third and fourth are
	/// skipped.
	/// </summary>
	protected override void SerializeBody(System.IO.BinaryReader reader)
	{
		SerializeHeader(reader);
		// zho, zhr and zid sit between the blocks rather than inside them, so their reads must
		// stay at these points in the sequence.
		zho = BinaryHelper.hpa(reader);
		SerializeShortBlock(reader);
		zhr = BinaryHelper.hpa(reader);
		SerializeLongBlock(reader);
		zid = BinaryHelper.hpa(reader);
		SerializeOffsetBlock(reader);
		// zhe was set by SerializeHeader above. Fields of a skipped extension are not assigned
		// here and keep whatever values they held before the read.
		if (zhe >= 217)
		{
			SerializeFirstExtension(reader);
		}
		// These tests are independent ifs, not else-if, so each later extension is added to the
		// earlier ones rather than replacing them.
		if (zhe >= 257)
		{
			SerializeSecondExtension(reader);
		}
		if (zhe >= 268)
		{
			SerializeThirdExtension(reader);
		}
		// With zhe at 274 or more, all four tests pass and every extension is read; with zhe below
		// 217, none is.
		if (zhe >= 274)
		{
			SerializeFourthExtension(reader);
		}
	}

	/// <summary>
	/// Writes the record in the same order as the reader overload. The gates use the current zhe,
	/// so the blocks emitted depend on zhe at write time, not on the value it had when the record
	/// was read. Raising zhe before writing adds extension blocks filled from the fields' current
	/// values.
	/// </summary>
	protected override void SerializeBody(System.IO.BinaryWriter writer)
	{
		// The header goes first because it carries zhe, which the reader needs before it decides
		// which extensions to read.
		SerializeHeader(writer);
		BinaryHelper.hoy(writer, zho);
		SerializeShortBlock(writer);
		BinaryHelper.hoy(writer, zhr);
		SerializeLongBlock(writer);
		BinaryHelper.hoy(writer, zid);
		SerializeOffsetBlock(writer);
		// For zhe = 216 the output ends after the offset block; for zhe = 217 it also carries the
		// 30 fields of the first extension.
		if (zhe >= 217)
		{
			SerializeFirstExtension(writer);
		}
		if (zhe >= 257)
		{
			SerializeSecondExtension(writer);
		}
		if (zhe >= 268)
		{
			SerializeThirdExtension(writer);
		}
		if (zhe >= 274)
		{
			SerializeFourthExtension(writer);
		}
	}

	/// <summary>
	/// Goes through 44 fields from the offset block and adds delta to a field only if its value is
	/// strictly greater than threshold. Values equal to or below threshold stay unchanged. Each
	/// field is tested against its own value, so the order of the checks does not change the
	/// result. Fields of the extension blocks are never touched.
	/// </summary>
	public void AdvanceTimers(long threshold, long delta)
	{
		// With threshold 1000 and delta 50, zje = 1200 becomes 1250, while zje = 1000 or 0 stays
		// as it is.
		if (zje > threshold)
		{
			// A negative delta moves the value down, possibly to or below threshold, and there is
			// no second check after the addition.
			zje += delta;
		}
		if (zma > threshold)
		{
			zma += delta;
		}
		if (zjq > threshold)
		{
			zjq += delta;
		}
		if (zlw > threshold)
		{
			zlw += delta;
		}
		if (zjo > threshold)
		{
			zjo += delta;
		}
		if (zjm > threshold)
		{
			zjm += delta;
		}
		if (zms > threshold)
		{
			zms += delta;
		}
		if (zjs > threshold)
		{
			zjs += delta;
		}
		if (zjk > threshold)
		{
			zjk += delta;
		}
		if (zmo > threshold)
		{
			zmo += delta;
		}
		if (zos > threshold)
		{
			zos += delta;
		}
		if (zlk > threshold)
		{
			zlk += delta;
		}
		if (zlm > threshold)
		{
			zlm += delta;
		}
		if (zjw > threshold)
		{
			zjw += delta;
		}
		if (zjy > threshold)
		{
			zjy += delta;
		}
		if (zmk > threshold)
		{
			zmk += delta;
		}
		if (zli > threshold)
		{
			zli += delta;
		}
		if (zlg > threshold)
		{
			zlg += delta;
		}
		if (zla > threshold)
		{
			zla += delta;
		}
		if (zju > threshold)
		{
			zju += delta;
		}
		if (znm > threshold)
		{
			znm += delta;
		}
		if (zmy > threshold)
		{
			zmy += delta;
		}
		if (zmi > threshold)
		{
			zmi += delta;
		}
		if (znw > threshold)
		{
			znw += delta;
		}
		if (zoq > threshold)
		{
			zoq += delta;
		}
		if (zmg > threshold)
		{
			zmg += delta;
		}
		if (zme > threshold)
		{
			zme += delta;
		}
		if (zns > threshold)
		{
			zns += delta;
		}
		if (zpe > threshold)
		{
			zpe += delta;
		}
		if (zka > threshold)
		{
			zka += delta;
		}
		if (zno > threshold)
		{
			zno += delta;
		}
		if (zmu > threshold)
		{
			zmu += delta;
		}
		if (zkg > threshold)
		{
			zkg += delta;
		}
		if (zkk > threshold)
		{
			zkk += delta;
		}
		if (zki > threshold)
		{
			zki += delta;
		}
		if (zke > threshold)
		{
			zke += delta;
		}
		if (zkm > threshold)
		{
			zkm += delta;
		}
		if (zks > threshold)
		{
			zks += delta;
		}
		if (zlo > threshold)
		{
			zlo += delta;
		}
		if (zmc > threshold)
		{
			zmc += delta;
		}
		if (zji > threshold)
		{
			zji += delta;
		}
		if (zko > threshold)
		{
			zko += delta;
		}
		if (zkq > threshold)
		{
			zkq += delta;
		}
		if (zkc > threshold)
		{
			// This is the last of the 44 checks. A field added to the offset block is not shifted
			// unless a matching check is added to this list.
			zkc += delta;
		}
	}
}
