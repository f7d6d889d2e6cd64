/*
 * Reads and writes one binary record whose layout is fixed apart from optional tail sections. Each
 * Read method has a Write partner that emits the same fields in the same order, using hnu where
 * the reader used hnw or hnv. Deserialize and Serialize run the sections in one sequence: header,
 * a standalone value, the short block, another value, the long block, another value, then the base
 * offset table. Further sections follow only when the second header value, zmv, reaches 217, 257,
 * 268 or 274. ApplyDelta shifts chosen base-table entries that lie past a given position, and
 * IsEnabled reads or sets one bit of zmz.
 */
using System.IO;

/// <summary>
/// Supplies RecordBase's Deserialize and Serialize overrides. Every field Deserialize reads is
/// written by Serialize at the same point, so the two must be changed together.
/// </summary>
internal class SaveData : RecordBase
{
	/// <summary>
	/// The attribute sets the metadata special-name flag on the method. Inside C# both IsEnabled
	/// overloads are still called as ordinary methods: IsEnabled() reads the bit and
	/// IsEnabled(value) writes it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEnabled()
	{
		// Tests bit 0x200 alone, so other bits of zmz don't change the result. Example: zmz =
		// 0x0205 gives true, and zmz = 0x0005 gives false.
		return (zmz & 0x200) == 0x200;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsEnabled(bool value)
	{
		// Passing false clears the bit and passing true sets it. Repeating either call leaves zmz
		// as it already is.
		if (!value) {
			// 65023 is 0xFDFF, which is every low 16-bit position except 0x200, so the AND clears
			// only that bit among the low 16. Example: 0x0205 & 0xFDFF = 0x0005.
			zmz &= 65023;
		} else {
			// The OR sets bit 0x200 and keeps all other bits. Example: 0x0005 | 0x0200 = 0x0205.
			zmz |= 0x200;
		}
	}

	/// <summary>
	/// Header layout, in stream order: seven values through hnw, one 32-bit integer, two single
	/// bytes and 12 raw bytes. Nothing in the stream tags or counts these items, so reading one
	/// item too many or too few misaligns every field after it. zmv, read second, later decides
	/// which optional sections Deserialize reads.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		zmu = BinaryHelper.hnw(reader);
		zmv = BinaryHelper.hnw(reader);
		zmw = BinaryHelper.hnw(reader);
		zmx = BinaryHelper.hnw(reader);
		zmy = BinaryHelper.hnw(reader);
		zmz = BinaryHelper.hnw(reader);
		zna = BinaryHelper.hnw(reader);
		// znb comes straight from BinaryReader.ReadInt32, which reads four little-endian bytes,
		// unlike the seven helper-read values before it.
		znb = reader.ReadInt32();
		znc = reader.ReadByte();
		znd = reader.ReadByte();
		// ReadBytes gives back fewer than 12 bytes if the stream ends first. WriteHeader writes
		// whatever array zne holds.
		zne = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirrors ReadHeader item for item, writing the seven leading values through hnu and the rest
	/// with BinaryWriter.Write.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.hnu(writer, zmu);
		BinaryHelper.hnu(writer, zmv);
		BinaryHelper.hnu(writer, zmw);
		BinaryHelper.hnu(writer, zmx);
		BinaryHelper.hnu(writer, zmy);
		BinaryHelper.hnu(writer, zmz);
		BinaryHelper.hnu(writer, zna);
		writer.Write(znb);
		writer.Write(znc);
		writer.Write(znd);
		// Write(byte[]) emits the whole array as stored, so the output length here is zne's
		// length.
		writer.Write(zne);
	}

	/// <summary>
	/// The short block is 26 raw bytes followed by one hnw value. WriteShortBlock writes the same
	/// two items in the same order.
	/// </summary>
	private void ReadShortBlock(BinaryReader reader)
	{
		zng = reader.ReadBytes(26);
		// znh is the only value in this block that goes through the helper; the 26 bytes before it
		// are kept as an uninterpreted array.
		znh = BinaryHelper.hnw(reader);
	}

	private void WriteShortBlock(BinaryWriter writer)
	{
		writer.Write(zng);
		BinaryHelper.hnu(writer, znh);
	}

	/// <summary>
	/// The long block is one hnv value, 8 raw bytes, eight 32-bit integers (znl through zns) and 44
	/// raw bytes. Its fixed-size part is 8 + 8×4 + 44 = 84 bytes, plus whatever hnv consumes for
	/// znj.
	/// </summary>
	private void ReadLongBlock(BinaryReader reader)
	{
		// znj is the only hnv value outside the offset tables.
		znj = BinaryHelper.hnv(reader);
		znk = reader.ReadBytes(8);
		znl = reader.ReadInt32();
		znm = reader.ReadInt32();
		znn = reader.ReadInt32();
		zno = reader.ReadInt32();
		znp = reader.ReadInt32();
		znq = reader.ReadInt32();
		znr = reader.ReadInt32();
		zns = reader.ReadInt32();
		znt = reader.ReadBytes(44);
	}

	/// <summary>
	/// Mirrors ReadLongBlock. znj is written with hnu, the same helper used for the hnw-read values
	/// elsewhere, so hnu here takes the value hnv returned.
	/// </summary>
	private void WriteLongBlock(BinaryWriter writer)
	{
		BinaryHelper.hnu(writer, znj);
		writer.Write(znk);
		writer.Write(znl);
		writer.Write(znm);
		writer.Write(znn);
		writer.Write(zno);
		writer.Write(znp);
		writer.Write(znq);
		writer.Write(znr);
		writer.Write(zns);
		writer.Write(znt);
	}

	/// <summary>
	/// Reads the base table: 186 consecutive hnv values, znv through zuy, with no count or
	/// separator in the stream. The number and order of these reads is therefore part of the
	/// format. ApplyDelta later adjusts 44 of these entries; the rest are only carried through to
	/// Serialize.
	/// </summary>
	private void ReadOffsetTable(BinaryReader reader)
	{
		znv = BinaryHelper.hnv(reader);
		znw = BinaryHelper.hnv(reader);
		znx = BinaryHelper.hnv(reader);
		zny = BinaryHelper.hnv(reader);
		znz = BinaryHelper.hnv(reader);
		zoa = BinaryHelper.hnv(reader);
		zob = BinaryHelper.hnv(reader);
		zoc = BinaryHelper.hnv(reader);
		zod = BinaryHelper.hnv(reader);
		zoe = BinaryHelper.hnv(reader);
		zof = BinaryHelper.hnv(reader);
		zog = BinaryHelper.hnv(reader);
		zoh = BinaryHelper.hnv(reader);
		zoi = BinaryHelper.hnv(reader);
		zoj = BinaryHelper.hnv(reader);
		zok = BinaryHelper.hnv(reader);
		zol = BinaryHelper.hnv(reader);
		zom = BinaryHelper.hnv(reader);
		zon = BinaryHelper.hnv(reader);
		zoo = BinaryHelper.hnv(reader);
		zop = BinaryHelper.hnv(reader);
		zoq = BinaryHelper.hnv(reader);
		zor = BinaryHelper.hnv(reader);
		zos = BinaryHelper.hnv(reader);
		zot = BinaryHelper.hnv(reader);
		zou = BinaryHelper.hnv(reader);
		zov = BinaryHelper.hnv(reader);
		zow = BinaryHelper.hnv(reader);
		// zov is the earliest entry in this table that ApplyDelta can shift.
		zox = BinaryHelper.hnv(reader);
		zoy = BinaryHelper.hnv(reader);
		zoz = BinaryHelper.hnv(reader);
		zpa = BinaryHelper.hnv(reader);
		zpb = BinaryHelper.hnv(reader);
		zpc = BinaryHelper.hnv(reader);
		zpd = BinaryHelper.hnv(reader);
		zpe = BinaryHelper.hnv(reader);
		zpf = BinaryHelper.hnv(reader);
		zpg = BinaryHelper.hnv(reader);
		zph = BinaryHelper.hnv(reader);
		zpi = BinaryHelper.hnv(reader);
		zpj = BinaryHelper.hnv(reader);
		zpk = BinaryHelper.hnv(reader);
		zpl = BinaryHelper.hnv(reader);
		zpm = BinaryHelper.hnv(reader);
		zpn = BinaryHelper.hnv(reader);
		zpo = BinaryHelper.hnv(reader);
		zpp = BinaryHelper.hnv(reader);
		zpq = BinaryHelper.hnv(reader);
		zpr = BinaryHelper.hnv(reader);
		zps = BinaryHelper.hnv(reader);
		zpt = BinaryHelper.hnv(reader);
		zpu = BinaryHelper.hnv(reader);
		zpv = BinaryHelper.hnv(reader);
		zpw = BinaryHelper.hnv(reader);
		zpx = BinaryHelper.hnv(reader);
		zpy = BinaryHelper.hnv(reader);
		zpz = BinaryHelper.hnv(reader);
		zqa = BinaryHelper.hnv(reader);
		zqb = BinaryHelper.hnv(reader);
		zqc = BinaryHelper.hnv(reader);
		zqd = BinaryHelper.hnv(reader);
		zqe = BinaryHelper.hnv(reader);
		zqf = BinaryHelper.hnv(reader);
		zqg = BinaryHelper.hnv(reader);
		zqh = BinaryHelper.hnv(reader);
		zqi = BinaryHelper.hnv(reader);
		zqj = BinaryHelper.hnv(reader);
		zqk = BinaryHelper.hnv(reader);
		zql = BinaryHelper.hnv(reader);
		zqm = BinaryHelper.hnv(reader);
		zqn = BinaryHelper.hnv(reader);
		zqo = BinaryHelper.hnv(reader);
		zqp = BinaryHelper.hnv(reader);
		zqq = BinaryHelper.hnv(reader);
		zqr = BinaryHelper.hnv(reader);
		zqs = BinaryHelper.hnv(reader);
		zqt = BinaryHelper.hnv(reader);
		zqu = BinaryHelper.hnv(reader);
		zqv = BinaryHelper.hnv(reader);
		zqw = BinaryHelper.hnv(reader);
		zqx = BinaryHelper.hnv(reader);
		zqy = BinaryHelper.hnv(reader);
		zqz = BinaryHelper.hnv(reader);
		zra = BinaryHelper.hnv(reader);
		zrb = BinaryHelper.hnv(reader);
		zrc = BinaryHelper.hnv(reader);
		zrd = BinaryHelper.hnv(reader);
		zre = BinaryHelper.hnv(reader);
		zrf = BinaryHelper.hnv(reader);
		zrg = BinaryHelper.hnv(reader);
		zrh = BinaryHelper.hnv(reader);
		zri = BinaryHelper.hnv(reader);
		zrj = BinaryHelper.hnv(reader);
		zrk = BinaryHelper.hnv(reader);
		zrl = BinaryHelper.hnv(reader);
		zrm = BinaryHelper.hnv(reader);
		zrn = BinaryHelper.hnv(reader);
		zro = BinaryHelper.hnv(reader);
		zrp = BinaryHelper.hnv(reader);
		zrq = BinaryHelper.hnv(reader);
		zrr = BinaryHelper.hnv(reader);
		zrs = BinaryHelper.hnv(reader);
		zrt = BinaryHelper.hnv(reader);
		zru = BinaryHelper.hnv(reader);
		zrv = BinaryHelper.hnv(reader);
		zrw = BinaryHelper.hnv(reader);
		zrx = BinaryHelper.hnv(reader);
		zry = BinaryHelper.hnv(reader);
		zrz = BinaryHelper.hnv(reader);
		zsa = BinaryHelper.hnv(reader);
		zsb = BinaryHelper.hnv(reader);
		zsc = BinaryHelper.hnv(reader);
		zsd = BinaryHelper.hnv(reader);
		zse = BinaryHelper.hnv(reader);
		zsf = BinaryHelper.hnv(reader);
		zsg = BinaryHelper.hnv(reader);
		zsh = BinaryHelper.hnv(reader);
		zsi = BinaryHelper.hnv(reader);
		zsj = BinaryHelper.hnv(reader);
		zsk = BinaryHelper.hnv(reader);
		zsl = BinaryHelper.hnv(reader);
		zsm = BinaryHelper.hnv(reader);
		zsn = BinaryHelper.hnv(reader);
		zso = BinaryHelper.hnv(reader);
		zsp = BinaryHelper.hnv(reader);
		zsq = BinaryHelper.hnv(reader);
		zsr = BinaryHelper.hnv(reader);
		zss = BinaryHelper.hnv(reader);
		zst = BinaryHelper.hnv(reader);
		zsu = BinaryHelper.hnv(reader);
		zsv = BinaryHelper.hnv(reader);
		zsw = BinaryHelper.hnv(reader);
		zsx = BinaryHelper.hnv(reader);
		zsy = BinaryHelper.hnv(reader);
		zsz = BinaryHelper.hnv(reader);
		zta = BinaryHelper.hnv(reader);
		ztb = BinaryHelper.hnv(reader);
		ztc = BinaryHelper.hnv(reader);
		ztd = BinaryHelper.hnv(reader);
		zte = BinaryHelper.hnv(reader);
		ztf = BinaryHelper.hnv(reader);
		ztg = BinaryHelper.hnv(reader);
		zth = BinaryHelper.hnv(reader);
		zti = BinaryHelper.hnv(reader);
		ztj = BinaryHelper.hnv(reader);
		ztk = BinaryHelper.hnv(reader);
		ztl = BinaryHelper.hnv(reader);
		ztm = BinaryHelper.hnv(reader);
		ztn = BinaryHelper.hnv(reader);
		zto = BinaryHelper.hnv(reader);
		ztp = BinaryHelper.hnv(reader);
		ztq = BinaryHelper.hnv(reader);
		ztr = BinaryHelper.hnv(reader);
		zts = BinaryHelper.hnv(reader);
		ztt = BinaryHelper.hnv(reader);
		ztu = BinaryHelper.hnv(reader);
		ztv = BinaryHelper.hnv(reader);
		ztw = BinaryHelper.hnv(reader);
		ztx = BinaryHelper.hnv(reader);
		zty = BinaryHelper.hnv(reader);
		ztz = BinaryHelper.hnv(reader);
		zua = BinaryHelper.hnv(reader);
		zub = BinaryHelper.hnv(reader);
		zuc = BinaryHelper.hnv(reader);
		zud = BinaryHelper.hnv(reader);
		zue = BinaryHelper.hnv(reader);
		zuf = BinaryHelper.hnv(reader);
		zug = BinaryHelper.hnv(reader);
		zuh = BinaryHelper.hnv(reader);
		zui = BinaryHelper.hnv(reader);
		zuj = BinaryHelper.hnv(reader);
		zuk = BinaryHelper.hnv(reader);
		zul = BinaryHelper.hnv(reader);
		zum = BinaryHelper.hnv(reader);
		zun = BinaryHelper.hnv(reader);
		zuo = BinaryHelper.hnv(reader);
		zup = BinaryHelper.hnv(reader);
		zuq = BinaryHelper.hnv(reader);
		zur = BinaryHelper.hnv(reader);
		zus = BinaryHelper.hnv(reader);
		zut = BinaryHelper.hnv(reader);
		zuu = BinaryHelper.hnv(reader);
		// zuv is the last entry in table order that ApplyDelta can shift; zuw, zux and zuy after
		// it are never adjusted there.
		zuv = BinaryHelper.hnv(reader);
		zuw = BinaryHelper.hnv(reader);
		zux = BinaryHelper.hnv(reader);
		zuy = BinaryHelper.hnv(reader);
	}

	/// <summary>
	/// Writes the same 186 entries in the same order as ReadOffsetTable. Adding, dropping or
	/// swapping a line here without the same change there would move every later value in the
	/// output.
	/// </summary>
	private void WriteOffsetTable(BinaryWriter writer)
	{
		BinaryHelper.hnu(writer, znv);
		BinaryHelper.hnu(writer, znw);
		BinaryHelper.hnu(writer, znx);
		BinaryHelper.hnu(writer, zny);
		BinaryHelper.hnu(writer, znz);
		BinaryHelper.hnu(writer, zoa);
		BinaryHelper.hnu(writer, zob);
		BinaryHelper.hnu(writer, zoc);
		BinaryHelper.hnu(writer, zod);
		BinaryHelper.hnu(writer, zoe);
		BinaryHelper.hnu(writer, zof);
		BinaryHelper.hnu(writer, zog);
		BinaryHelper.hnu(writer, zoh);
		BinaryHelper.hnu(writer, zoi);
		BinaryHelper.hnu(writer, zoj);
		BinaryHelper.hnu(writer, zok);
		BinaryHelper.hnu(writer, zol);
		BinaryHelper.hnu(writer, zom);
		BinaryHelper.hnu(writer, zon);
		BinaryHelper.hnu(writer, zoo);
		BinaryHelper.hnu(writer, zop);
		BinaryHelper.hnu(writer, zoq);
		BinaryHelper.hnu(writer, zor);
		BinaryHelper.hnu(writer, zos);
		BinaryHelper.hnu(writer, zot);
		BinaryHelper.hnu(writer, zou);
		BinaryHelper.hnu(writer, zov);
		BinaryHelper.hnu(writer, zow);
		BinaryHelper.hnu(writer, zox);
		BinaryHelper.hnu(writer, zoy);
		BinaryHelper.hnu(writer, zoz);
		BinaryHelper.hnu(writer, zpa);
		BinaryHelper.hnu(writer, zpb);
		BinaryHelper.hnu(writer, zpc);
		BinaryHelper.hnu(writer, zpd);
		BinaryHelper.hnu(writer, zpe);
		BinaryHelper.hnu(writer, zpf);
		BinaryHelper.hnu(writer, zpg);
		BinaryHelper.hnu(writer, zph);
		BinaryHelper.hnu(writer, zpi);
		BinaryHelper.hnu(writer, zpj);
		BinaryHelper.hnu(writer, zpk);
		BinaryHelper.hnu(writer, zpl);
		BinaryHelper.hnu(writer, zpm);
		BinaryHelper.hnu(writer, zpn);
		BinaryHelper.hnu(writer, zpo);
		BinaryHelper.hnu(writer, zpp);
		BinaryHelper.hnu(writer, zpq);
		BinaryHelper.hnu(writer, zpr);
		BinaryHelper.hnu(writer, zps);
		BinaryHelper.hnu(writer, zpt);
		BinaryHelper.hnu(writer, zpu);
		BinaryHelper.hnu(writer, zpv);
		BinaryHelper.hnu(writer, zpw);
		BinaryHelper.hnu(writer, zpx);
		BinaryHelper.hnu(writer, zpy);
		BinaryHelper.hnu(writer, zpz);
		BinaryHelper.hnu(writer, zqa);
		BinaryHelper.hnu(writer, zqb);
		BinaryHelper.hnu(writer, zqc);
		BinaryHelper.hnu(writer, zqd);
		BinaryHelper.hnu(writer, zqe);
		BinaryHelper.hnu(writer, zqf);
		BinaryHelper.hnu(writer, zqg);
		BinaryHelper.hnu(writer, zqh);
		BinaryHelper.hnu(writer, zqi);
		BinaryHelper.hnu(writer, zqj);
		BinaryHelper.hnu(writer, zqk);
		BinaryHelper.hnu(writer, zql);
		BinaryHelper.hnu(writer, zqm);
		BinaryHelper.hnu(writer, zqn);
		BinaryHelper.hnu(writer, zqo);
		BinaryHelper.hnu(writer, zqp);
		BinaryHelper.hnu(writer, zqq);
		BinaryHelper.hnu(writer, zqr);
		BinaryHelper.hnu(writer, zqs);
		BinaryHelper.hnu(writer, zqt);
		BinaryHelper.hnu(writer, zqu);
		BinaryHelper.hnu(writer, zqv);
		BinaryHelper.hnu(writer, zqw);
		BinaryHelper.hnu(writer, zqx);
		BinaryHelper.hnu(writer, zqy);
		BinaryHelper.hnu(writer, zqz);
		BinaryHelper.hnu(writer, zra);
		BinaryHelper.hnu(writer, zrb);
		BinaryHelper.hnu(writer, zrc);
		BinaryHelper.hnu(writer, zrd);
		BinaryHelper.hnu(writer, zre);
		BinaryHelper.hnu(writer, zrf);
		BinaryHelper.hnu(writer, zrg);
		BinaryHelper.hnu(writer, zrh);
		BinaryHelper.hnu(writer, zri);
		BinaryHelper.hnu(writer, zrj);
		BinaryHelper.hnu(writer, zrk);
		BinaryHelper.hnu(writer, zrl);
		BinaryHelper.hnu(writer, zrm);
		BinaryHelper.hnu(writer, zrn);
		BinaryHelper.hnu(writer, zro);
		BinaryHelper.hnu(writer, zrp);
		BinaryHelper.hnu(writer, zrq);
		BinaryHelper.hnu(writer, zrr);
		BinaryHelper.hnu(writer, zrs);
		BinaryHelper.hnu(writer, zrt);
		BinaryHelper.hnu(writer, zru);
		BinaryHelper.hnu(writer, zrv);
		BinaryHelper.hnu(writer, zrw);
		BinaryHelper.hnu(writer, zrx);
		BinaryHelper.hnu(writer, zry);
		BinaryHelper.hnu(writer, zrz);
		BinaryHelper.hnu(writer, zsa);
		BinaryHelper.hnu(writer, zsb);
		BinaryHelper.hnu(writer, zsc);
		BinaryHelper.hnu(writer, zsd);
		BinaryHelper.hnu(writer, zse);
		BinaryHelper.hnu(writer, zsf);
		BinaryHelper.hnu(writer, zsg);
		BinaryHelper.hnu(writer, zsh);
		BinaryHelper.hnu(writer, zsi);
		BinaryHelper.hnu(writer, zsj);
		BinaryHelper.hnu(writer, zsk);
		BinaryHelper.hnu(writer, zsl);
		BinaryHelper.hnu(writer, zsm);
		BinaryHelper.hnu(writer, zsn);
		BinaryHelper.hnu(writer, zso);
		BinaryHelper.hnu(writer, zsp);
		BinaryHelper.hnu(writer, zsq);
		BinaryHelper.hnu(writer, zsr);
		BinaryHelper.hnu(writer, zss);
		BinaryHelper.hnu(writer, zst);
		BinaryHelper.hnu(writer, zsu);
		BinaryHelper.hnu(writer, zsv);
		BinaryHelper.hnu(writer, zsw);
		BinaryHelper.hnu(writer, zsx);
		BinaryHelper.hnu(writer, zsy);
		BinaryHelper.hnu(writer, zsz);
		BinaryHelper.hnu(writer, zta);
		BinaryHelper.hnu(writer, ztb);
		BinaryHelper.hnu(writer, ztc);
		BinaryHelper.hnu(writer, ztd);
		BinaryHelper.hnu(writer, zte);
		BinaryHelper.hnu(writer, ztf);
		BinaryHelper.hnu(writer, ztg);
		BinaryHelper.hnu(writer, zth);
		BinaryHelper.hnu(writer, zti);
		BinaryHelper.hnu(writer, ztj);
		BinaryHelper.hnu(writer, ztk);
		BinaryHelper.hnu(writer, ztl);
		BinaryHelper.hnu(writer, ztm);
		BinaryHelper.hnu(writer, ztn);
		BinaryHelper.hnu(writer, zto);
		BinaryHelper.hnu(writer, ztp);
		BinaryHelper.hnu(writer, ztq);
		BinaryHelper.hnu(writer, ztr);
		BinaryHelper.hnu(writer, zts);
		BinaryHelper.hnu(writer, ztt);
		BinaryHelper.hnu(writer, ztu);
		BinaryHelper.hnu(writer, ztv);
		BinaryHelper.hnu(writer, ztw);
		BinaryHelper.hnu(writer, ztx);
		BinaryHelper.hnu(writer, zty);
		BinaryHelper.hnu(writer, ztz);
		BinaryHelper.hnu(writer, zua);
		BinaryHelper.hnu(writer, zub);
		BinaryHelper.hnu(writer, zuc);
		BinaryHelper.hnu(writer, zud);
		BinaryHelper.hnu(writer, zue);
		BinaryHelper.hnu(writer, zuf);
		BinaryHelper.hnu(writer, zug);
		BinaryHelper.hnu(writer, zuh);
		BinaryHelper.hnu(writer, zui);
		BinaryHelper.hnu(writer, zuj);
		BinaryHelper.hnu(writer, zuk);
		BinaryHelper.hnu(writer, zul);
		BinaryHelper.hnu(writer, zum);
		BinaryHelper.hnu(writer, zun);
		BinaryHelper.hnu(writer, zuo);
		BinaryHelper.hnu(writer, zup);
		BinaryHelper.hnu(writer, zuq);
		BinaryHelper.hnu(writer, zur);
		BinaryHelper.hnu(writer, zus);
		BinaryHelper.hnu(writer, zut);
		BinaryHelper.hnu(writer, zuu);
		BinaryHelper.hnu(writer, zuv);
		BinaryHelper.hnu(writer, zuw);
		BinaryHelper.hnu(writer, zux);
		BinaryHelper.hnu(writer, zuy);
	}

	/// <summary>
	/// Reached only when zmv is at least 217. It reads 30 hnv values, zuz through zwc, and
	/// ApplyDelta adjusts none of them.
	/// </summary>
	private void ReadOffsetsV217(BinaryReader reader)
	{
		zuz = BinaryHelper.hnv(reader);
		zva = BinaryHelper.hnv(reader);
		zvb = BinaryHelper.hnv(reader);
		zvc = BinaryHelper.hnv(reader);
		zvd = BinaryHelper.hnv(reader);
		zve = BinaryHelper.hnv(reader);
		zvf = BinaryHelper.hnv(reader);
		zvg = BinaryHelper.hnv(reader);
		zvh = BinaryHelper.hnv(reader);
		zvi = BinaryHelper.hnv(reader);
		zvj = BinaryHelper.hnv(reader);
		zvk = BinaryHelper.hnv(reader);
		zvl = BinaryHelper.hnv(reader);
		zvm = BinaryHelper.hnv(reader);
		zvn = BinaryHelper.hnv(reader);
		zvo = BinaryHelper.hnv(reader);
		zvp = BinaryHelper.hnv(reader);
		zvq = BinaryHelper.hnv(reader);
		zvr = BinaryHelper.hnv(reader);
		zvs = BinaryHelper.hnv(reader);
		zvt = BinaryHelper.hnv(reader);
		zvu = BinaryHelper.hnv(reader);
		zvv = BinaryHelper.hnv(reader);
		zvw = BinaryHelper.hnv(reader);
		zvx = BinaryHelper.hnv(reader);
		zvy = BinaryHelper.hnv(reader);
		zvz = BinaryHelper.hnv(reader);
		zwa = BinaryHelper.hnv(reader);
		zwb = BinaryHelper.hnv(reader);
		zwc = BinaryHelper.hnv(reader);
	}

	/// <summary>
	/// Writes the 217 section under the same zmv &gt;= 217 test that gates reading it, so a record
	/// writes exactly the sections it would read.
	/// </summary>
	private void WriteOffsetsV217(BinaryWriter writer)
	{
		BinaryHelper.hnu(writer, zuz);
		BinaryHelper.hnu(writer, zva);
		BinaryHelper.hnu(writer, zvb);
		BinaryHelper.hnu(writer, zvc);
		BinaryHelper.hnu(writer, zvd);
		BinaryHelper.hnu(writer, zve);
		BinaryHelper.hnu(writer, zvf);
		BinaryHelper.hnu(writer, zvg);
		BinaryHelper.hnu(writer, zvh);
		BinaryHelper.hnu(writer, zvi);
		BinaryHelper.hnu(writer, zvj);
		BinaryHelper.hnu(writer, zvk);
		BinaryHelper.hnu(writer, zvl);
		BinaryHelper.hnu(writer, zvm);
		BinaryHelper.hnu(writer, zvn);
		BinaryHelper.hnu(writer, zvo);
		BinaryHelper.hnu(writer, zvp);
		BinaryHelper.hnu(writer, zvq);
		BinaryHelper.hnu(writer, zvr);
		BinaryHelper.hnu(writer, zvs);
		BinaryHelper.hnu(writer, zvt);
		BinaryHelper.hnu(writer, zvu);
		BinaryHelper.hnu(writer, zvv);
		BinaryHelper.hnu(writer, zvw);
		BinaryHelper.hnu(writer, zvx);
		BinaryHelper.hnu(writer, zvy);
		BinaryHelper.hnu(writer, zvz);
		BinaryHelper.hnu(writer, zwa);
		BinaryHelper.hnu(writer, zwb);
		BinaryHelper.hnu(writer, zwc);
	}

	/// <summary>
	/// Reached only when zmv is at least 257, and always after the 217 section. It reads 56 hnv
	/// values, zwd through zyg.
	/// </summary>
	private void ReadOffsetsV257(BinaryReader reader)
	{
		zwd = BinaryHelper.hnv(reader);
		zwe = BinaryHelper.hnv(reader);
		zwf = BinaryHelper.hnv(reader);
		zwg = BinaryHelper.hnv(reader);
		zwh = BinaryHelper.hnv(reader);
		zwi = BinaryHelper.hnv(reader);
		zwj = BinaryHelper.hnv(reader);
		zwk = BinaryHelper.hnv(reader);
		zwl = BinaryHelper.hnv(reader);
		zwm = BinaryHelper.hnv(reader);
		zwn = BinaryHelper.hnv(reader);
		zwo = BinaryHelper.hnv(reader);
		zwp = BinaryHelper.hnv(reader);
		zwq = BinaryHelper.hnv(reader);
		zwr = BinaryHelper.hnv(reader);
		zws = BinaryHelper.hnv(reader);
		zwt = BinaryHelper.hnv(reader);
		zwu = BinaryHelper.hnv(reader);
		zwv = BinaryHelper.hnv(reader);
		zww = BinaryHelper.hnv(reader);
		zwx = BinaryHelper.hnv(reader);
		zwy = BinaryHelper.hnv(reader);
		zwz = BinaryHelper.hnv(reader);
		zxa = BinaryHelper.hnv(reader);
		zxb = BinaryHelper.hnv(reader);
		zxc = BinaryHelper.hnv(reader);
		zxd = BinaryHelper.hnv(reader);
		zxe = BinaryHelper.hnv(reader);
		zxf = BinaryHelper.hnv(reader);
		zxg = BinaryHelper.hnv(reader);
		zxh = BinaryHelper.hnv(reader);
		zxi = BinaryHelper.hnv(reader);
		zxj = BinaryHelper.hnv(reader);
		zxk = BinaryHelper.hnv(reader);
		zxl = BinaryHelper.hnv(reader);
		zxm = BinaryHelper.hnv(reader);
		zxn = BinaryHelper.hnv(reader);
		zxo = BinaryHelper.hnv(reader);
		zxp = BinaryHelper.hnv(reader);
		zxq = BinaryHelper.hnv(reader);
		zxr = BinaryHelper.hnv(reader);
		zxs = BinaryHelper.hnv(reader);
		zxt = BinaryHelper.hnv(reader);
		zxu = BinaryHelper.hnv(reader);
		zxv = BinaryHelper.hnv(reader);
		zxw = BinaryHelper.hnv(reader);
		zxx = BinaryHelper.hnv(reader);
		zxy = BinaryHelper.hnv(reader);
		zxz = BinaryHelper.hnv(reader);
		zya = BinaryHelper.hnv(reader);
		zyb = BinaryHelper.hnv(reader);
		zyc = BinaryHelper.hnv(reader);
		zyd = BinaryHelper.hnv(reader);
		zye = BinaryHelper.hnv(reader);
		zyf = BinaryHelper.hnv(reader);
		zyg = BinaryHelper.hnv(reader);
	}

	/// <summary>
	/// Writes the 56 entries of the 257 section in read order.
	/// </summary>
	private void WriteOffsetsV257(BinaryWriter writer)
	{
		BinaryHelper.hnu(writer, zwd);
		BinaryHelper.hnu(writer, zwe);
		BinaryHelper.hnu(writer, zwf);
		BinaryHelper.hnu(writer, zwg);
		BinaryHelper.hnu(writer, zwh);
		BinaryHelper.hnu(writer, zwi);
		BinaryHelper.hnu(writer, zwj);
		BinaryHelper.hnu(writer, zwk);
		BinaryHelper.hnu(writer, zwl);
		BinaryHelper.hnu(writer, zwm);
		BinaryHelper.hnu(writer, zwn);
		BinaryHelper.hnu(writer, zwo);
		BinaryHelper.hnu(writer, zwp);
		BinaryHelper.hnu(writer, zwq);
		BinaryHelper.hnu(writer, zwr);
		BinaryHelper.hnu(writer, zws);
		BinaryHelper.hnu(writer, zwt);
		BinaryHelper.hnu(writer, zwu);
		BinaryHelper.hnu(writer, zwv);
		BinaryHelper.hnu(writer, zww);
		BinaryHelper.hnu(writer, zwx);
		BinaryHelper.hnu(writer, zwy);
		BinaryHelper.hnu(writer, zwz);
		BinaryHelper.hnu(writer, zxa);
		BinaryHelper.hnu(writer, zxb);
		BinaryHelper.hnu(writer, zxc);
		BinaryHelper.hnu(writer, zxd);
		BinaryHelper.hnu(writer, zxe);
		BinaryHelper.hnu(writer, zxf);
		BinaryHelper.hnu(writer, zxg);
		BinaryHelper.hnu(writer, zxh);
		BinaryHelper.hnu(writer, zxi);
		BinaryHelper.hnu(writer, zxj);
		BinaryHelper.hnu(writer, zxk);
		BinaryHelper.hnu(writer, zxl);
		BinaryHelper.hnu(writer, zxm);
		BinaryHelper.hnu(writer, zxn);
		BinaryHelper.hnu(writer, zxo);
		BinaryHelper.hnu(writer, zxp);
		BinaryHelper.hnu(writer, zxq);
		BinaryHelper.hnu(writer, zxr);
		BinaryHelper.hnu(writer, zxs);
		BinaryHelper.hnu(writer, zxt);
		BinaryHelper.hnu(writer, zxu);
		BinaryHelper.hnu(writer, zxv);
		BinaryHelper.hnu(writer, zxw);
		BinaryHelper.hnu(writer, zxx);
		BinaryHelper.hnu(writer, zxy);
		BinaryHelper.hnu(writer, zxz);
		BinaryHelper.hnu(writer, zya);
		BinaryHelper.hnu(writer, zyb);
		BinaryHelper.hnu(writer, zyc);
		BinaryHelper.hnu(writer, zyd);
		BinaryHelper.hnu(writer, zye);
		BinaryHelper.hnu(writer, zyf);
		BinaryHelper.hnu(writer, zyg);
	}

	/// <summary>
	/// Reached only when zmv is at least 268, following the 217 and 257 sections. It reads 56 more
	/// hnv values, zyh through aaak.
	/// </summary>
	private void ReadOffsetsV268(BinaryReader reader)
	{
		zyh = BinaryHelper.hnv(reader);
		zyi = BinaryHelper.hnv(reader);
		zyj = BinaryHelper.hnv(reader);
		zyk = BinaryHelper.hnv(reader);
		zyl = BinaryHelper.hnv(reader);
		zym = BinaryHelper.hnv(reader);
		zyn = BinaryHelper.hnv(reader);
		zyo = BinaryHelper.hnv(reader);
		zyp = BinaryHelper.hnv(reader);
		zyq = BinaryHelper.hnv(reader);
		zyr = BinaryHelper.hnv(reader);
		zys = BinaryHelper.hnv(reader);
		zyt = BinaryHelper.hnv(reader);
		zyu = BinaryHelper.hnv(reader);
		zyv = BinaryHelper.hnv(reader);
		zyw = BinaryHelper.hnv(reader);
		zyx = BinaryHelper.hnv(reader);
		zyy = BinaryHelper.hnv(reader);
		zyz = BinaryHelper.hnv(reader);
		zza = BinaryHelper.hnv(reader);
		zzb = BinaryHelper.hnv(reader);
		zzc = BinaryHelper.hnv(reader);
		zzd = BinaryHelper.hnv(reader);
		zze = BinaryHelper.hnv(reader);
		zzf = BinaryHelper.hnv(reader);
		zzg = BinaryHelper.hnv(reader);
		zzh = BinaryHelper.hnv(reader);
		zzi = BinaryHelper.hnv(reader);
		zzj = BinaryHelper.hnv(reader);
		zzk = BinaryHelper.hnv(reader);
		zzl = BinaryHelper.hnv(reader);
		zzm = BinaryHelper.hnv(reader);
		zzn = BinaryHelper.hnv(reader);
		zzo = BinaryHelper.hnv(reader);
		zzp = BinaryHelper.hnv(reader);
		zzq = BinaryHelper.hnv(reader);
		zzr = BinaryHelper.hnv(reader);
		zzs = BinaryHelper.hnv(reader);
		zzt = BinaryHelper.hnv(reader);
		zzu = BinaryHelper.hnv(reader);
		zzv = BinaryHelper.hnv(reader);
		zzw = BinaryHelper.hnv(reader);
		zzx = BinaryHelper.hnv(reader);
		zzy = BinaryHelper.hnv(reader);
		zzz = BinaryHelper.hnv(reader);
		aaaa = BinaryHelper.hnv(reader);
		aaab = BinaryHelper.hnv(reader);
		aaac = BinaryHelper.hnv(reader);
		aaad = BinaryHelper.hnv(reader);
		aaae = BinaryHelper.hnv(reader);
		aaaf = BinaryHelper.hnv(reader);
		aaag = BinaryHelper.hnv(reader);
		aaah = BinaryHelper.hnv(reader);
		aaai = BinaryHelper.hnv(reader);
		aaaj = BinaryHelper.hnv(reader);
		aaak = BinaryHelper.hnv(reader);
	}

	/// <summary>
	/// Writes the 56 entries of the 268 section in read order, after the 217 and 257 sections.
	/// </summary>
	private void WriteOffsetsV268(BinaryWriter writer)
	{
		BinaryHelper.hnu(writer, zyh);
		BinaryHelper.hnu(writer, zyi);
		BinaryHelper.hnu(writer, zyj);
		BinaryHelper.hnu(writer, zyk);
		BinaryHelper.hnu(writer, zyl);
		BinaryHelper.hnu(writer, zym);
		BinaryHelper.hnu(writer, zyn);
		BinaryHelper.hnu(writer, zyo);
		BinaryHelper.hnu(writer, zyp);
		BinaryHelper.hnu(writer, zyq);
		BinaryHelper.hnu(writer, zyr);
		BinaryHelper.hnu(writer, zys);
		BinaryHelper.hnu(writer, zyt);
		BinaryHelper.hnu(writer, zyu);
		BinaryHelper.hnu(writer, zyv);
		BinaryHelper.hnu(writer, zyw);
		BinaryHelper.hnu(writer, zyx);
		BinaryHelper.hnu(writer, zyy);
		BinaryHelper.hnu(writer, zyz);
		BinaryHelper.hnu(writer, zza);
		BinaryHelper.hnu(writer, zzb);
		BinaryHelper.hnu(writer, zzc);
		BinaryHelper.hnu(writer, zzd);
		BinaryHelper.hnu(writer, zze);
		BinaryHelper.hnu(writer, zzf);
		BinaryHelper.hnu(writer, zzg);
		BinaryHelper.hnu(writer, zzh);
		BinaryHelper.hnu(writer, zzi);
		BinaryHelper.hnu(writer, zzj);
		BinaryHelper.hnu(writer, zzk);
		BinaryHelper.hnu(writer, zzl);
		BinaryHelper.hnu(writer, zzm);
		BinaryHelper.hnu(writer, zzn);
		BinaryHelper.hnu(writer, zzo);
		BinaryHelper.hnu(writer, zzp);
		BinaryHelper.hnu(writer, zzq);
		BinaryHelper.hnu(writer, zzr);
		BinaryHelper.hnu(writer, zzs);
		BinaryHelper.hnu(writer, zzt);
		BinaryHelper.hnu(writer, zzu);
		BinaryHelper.hnu(writer, zzv);
		BinaryHelper.hnu(writer, zzw);
		BinaryHelper.hnu(writer, zzx);
		BinaryHelper.hnu(writer, zzy);
		BinaryHelper.hnu(writer, zzz);
		BinaryHelper.hnu(writer, aaaa);
		BinaryHelper.hnu(writer, aaab);
		BinaryHelper.hnu(writer, aaac);
		BinaryHelper.hnu(writer, aaad);
		BinaryHelper.hnu(writer, aaae);
		BinaryHelper.hnu(writer, aaaf);
		BinaryHelper.hnu(writer, aaag);
		BinaryHelper.hnu(writer, aaah);
		BinaryHelper.hnu(writer, aaai);
		BinaryHelper.hnu(writer, aaaj);
		BinaryHelper.hnu(writer, aaak);
	}

	/// <summary>
	/// Reached only when zmv is at least 274. It reads a final 152 raw bytes, kept as one array and
	/// not interpreted here.
	/// </summary>
	private void ReadTrailerV274(BinaryReader reader)
	{
		aaal = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes aaal exactly as stored, so these bytes pass through a read and a write unchanged.
	/// </summary>
	private void WriteTrailerV274(BinaryWriter writer)
	{
		writer.Write(aaal);
	}

	/// <summary>
	/// Reads the sections in the one order the format allows. Three single hnw values, znf, zni and
	/// znu, sit between the blocks and are read here rather than inside a block method. The zmv
	/// checks are cumulative, not exclusive. With zmv = 268 it reads the 217, 257 and 268 sections
	/// but not the trailer; with zmv = 200 it stops after the base table.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		ReadHeader(reader);
		// znf sits between the header's trailing 12 bytes and the short block's 26 bytes.
		znf = BinaryHelper.hnw(reader);
		ReadShortBlock(reader);
		zni = BinaryHelper.hnw(reader);
		ReadLongBlock(reader);
		znu = BinaryHelper.hnw(reader);
		ReadOffsetTable(reader);
		// zmv was set by ReadHeader above, so these tests depend on the header being read first in
		// this method.
		if (zmv >= 217) {
			ReadOffsetsV217(reader);
		}
		if (zmv >= 257) {
			ReadOffsetsV257(reader);
		}
		if (zmv >= 268) {
			ReadOffsetsV268(reader);
		}
		// The trailer test comes last because the trailer follows all three offset sections in the
		// stream.
		if (zmv >= 274) {
			ReadTrailerV274(reader);
		}
	}

	/// <summary>
	/// Writes everything Deserialize reads, in the same order, including the three standalone
	/// values and the same zmv tests. Because the tests use the current zmv, changing it between
	/// read and write changes the output. Raising it from 250 to 260 adds the 257 section, filled
	/// from whatever zwd through zyg hold.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		WriteHeader(writer);
		BinaryHelper.hnu(writer, znf);
		WriteShortBlock(writer);
		BinaryHelper.hnu(writer, zni);
		WriteLongBlock(writer);
		BinaryHelper.hnu(writer, znu);
		WriteOffsetTable(writer);
		// These thresholds match Deserialize's; that match is what lets output from this method be
		// read back by Deserialize.
		if (zmv >= 217) {
			WriteOffsetsV217(writer);
		}
		if (zmv >= 257) {
			WriteOffsetsV257(writer);
		}
		if (zmv >= 268) {
			WriteOffsetsV268(writer);
		}
		if (zmv >= 274) {
			WriteTrailerV274(writer);
		}
	}

	/// <summary>
	/// Shifts 44 entries of the base table by delta when an entry is strictly greater than
	/// position; an entry equal to position stays put. Example with position 1000 and delta 16:
	/// 1001 becomes 1017, while 1000 and 999 are unchanged. A negative delta lowers entries by the
	/// same rule. Each test compares one field with the unchanged position, so the order of the
	/// checks doesn't affect the result. The other 142 base entries and the sections read under zmv
	/// aren't touched.
	/// </summary>
	public void ApplyDelta(long position, long delta)
	{
		// The checks are not in table order, and each one stands alone, so adding or removing one
		// doesn't affect the others.
		if (zov > position) {
			zov += delta;
		}
		if (zrr > position) {
			zrr += delta;
		}
		if (zph > position) {
			zph += delta;
		}
		if (zrn > position) {
			zrn += delta;
		}
		if (zpf > position) {
			zpf += delta;
		}
		if (zpd > position) {
			zpd += delta;
		}
		if (zsj > position) {
			zsj += delta;
		}
		if (zpj > position) {
			zpj += delta;
		}
		if (zpb > position) {
			zpb += delta;
		}
		if (zsf > position) {
			zsf += delta;
		}
		if (zuj > position) {
			zuj += delta;
		}
		if (zrb > position) {
			zrb += delta;
		}
		if (zrd > position) {
			zrd += delta;
		}
		if (zpn > position) {
			zpn += delta;
		}
		if (zpp > position) {
			zpp += delta;
		}
		if (zsb > position) {
			zsb += delta;
		}
		if (zqz > position) {
			zqz += delta;
		}
		if (zqx > position) {
			zqx += delta;
		}
		if (zqr > position) {
			zqr += delta;
		}
		if (zpl > position) {
			zpl += delta;
		}
		if (ztd > position) {
			ztd += delta;
		}
		if (zsp > position) {
			zsp += delta;
		}
		if (zrz > position) {
			zrz += delta;
		}
		if (ztn > position) {
			ztn += delta;
		}
		if (zuh > position) {
			zuh += delta;
		}
		if (zrx > position) {
			zrx += delta;
		}
		if (zrv > position) {
			zrv += delta;
		}
		if (ztj > position) {
			ztj += delta;
		}
		if (zuv > position) {
			zuv += delta;
		}
		if (zpr > position) {
			zpr += delta;
		}
		if (ztf > position) {
			ztf += delta;
		}
		if (zsl > position) {
			zsl += delta;
		}
		if (zpx > position) {
			zpx += delta;
		}
		if (zqb > position) {
			zqb += delta;
		}
		if (zpz > position) {
			zpz += delta;
		}
		if (zpv > position) {
			zpv += delta;
		}
		if (zqd > position) {
			zqd += delta;
		}
		if (zqj > position) {
			zqj += delta;
		}
		if (zrf > position) {
			zrf += delta;
		}
		if (zrt > position) {
			zrt += delta;
		}
		if (zoz > position) {
			zoz += delta;
		}
		if (zqf > position) {
			zqf += delta;
		}
		if (zqh > position) {
			zqh += delta;
		}
		if (zpt > position) {
			zpt += delta;
		}
	}

	/// <summary>
	/// The constructor sets no field itself.
	/// </summary>
	public SaveData()
	{
	}
}
