/*
 * Reads and writes one record's fields to and from a binary stream in a fixed order, and can shift
 * a chosen set of its numeric fields. ReadContent and WriteContent run the same sequence: header,
 * the standalone value zgs, label, the standalone value zgv, layout, the standalone value zhh,
 * main table, then up to four extension blocks. Each Read helper and its Write twin must therefore
 * keep identical field order and widths. The second header value, zgi, decides which extension
 * blocks exist, so it is read well before it is tested. IsFlagSet exposes one bit of the header
 * value zgm, and AdvanceCounters moves 44 main-table values that lie beyond a given position by a
 * delta.
 */
using System.IO;

internal partial class StateRecord : RecordBase2
{
	/// <summary>
	/// Reads and writes only the 512 bit (0x200) of zgm and leaves the other low 16 bits as they
	/// were. The flag can be toggled without disturbing the rest of that header word, and
	/// WriteHeader later writes the word back with only this bit changed.
	/// </summary>
	public bool IsFlagSet
	{
		get
		{
			// ANDing with 512 and comparing to 512 is true only when that one bit is set. For zgm
			// = 517 the AND gives 512, which is true; for zgm = 5 it gives 0, which is false.
			return (zgm & 512) == 512;
		}
		set
		{
			if (value)
			{
				// OR sets the bit and does nothing if it is already set, so 5 becomes 517 and 517
				// stays 517.
				zgm |= 512;
			}
			else
			{
				// 65023 is 0xFDFF, the complement of 512 within 16 bits, so among the low 16 bits
				// the AND clears only the flag. 517 becomes 5, and 5 stays 5.
				zgm &= 65023;
			}
		}
	}
	/// <summary>
	/// Reads the header in a fixed order: seven values through BinaryCodec.hmy, one little-endian
	/// Int32, two single bytes and a 12-byte block. WriteHeader emits the same sequence. Adding,
	/// removing or reordering a field here needs the identical change there, or every later section
	/// of the record is taken from the wrong offset.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		zgh = BinaryCodec.hmy(reader);
		// zgi is the value that ReadContent and WriteContent compare against 217, 257, 268 and 274
		// to choose the extension blocks after the main table. It must be read here, before those
		// checks run.
		zgi = BinaryCodec.hmy(reader);
		zgj = BinaryCodec.hmy(reader);
		zgk = BinaryCodec.hmy(reader);
		zgl = BinaryCodec.hmy(reader);
		// zgm holds the bit that IsFlagSet reads and sets.
		zgm = BinaryCodec.hmy(reader);
		zgn = BinaryCodec.hmy(reader);
		// A single four-byte integer sits between the hmy values and the two bytes, and
		// WriteHeader writes zgo as an int in the same slot.
		zgo = reader.ReadInt32();
		zgp = reader.ReadByte();
		zgq = reader.ReadByte();
		// BinaryReader.ReadBytes returns fewer bytes if the stream ends early. zgr's length
		// therefore reflects what was available, which may be less than 12.
		zgr = reader.ReadBytes(12);
	}
	/// <summary>
	/// Writes the header in exactly the order ReadHeader reads it.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryCodec.hmw(writer, zgh);
		BinaryCodec.hmw(writer, zgi);
		BinaryCodec.hmw(writer, zgj);
		BinaryCodec.hmw(writer, zgk);
		BinaryCodec.hmw(writer, zgl);
		BinaryCodec.hmw(writer, zgm);
		BinaryCodec.hmw(writer, zgn);
		writer.Write(zgo);
		writer.Write(zgp);
		writer.Write(zgq);
		// The whole zgr array is written without a length prefix. It must hold exactly 12 bytes so
		// that the label and later sections line up with what ReadHeader expects.
		writer.Write(zgr);
	}
	/// <summary>
	/// Reads a raw 26-byte block followed by one hmy value. ReadContent calls it between the
	/// standalone values zgs and zgv.
	/// </summary>
	private void ReadLabel(BinaryReader reader)
	{
		zgt = reader.ReadBytes(26);
		zgu = BinaryCodec.hmy(reader);
	}
	private void WriteLabel(BinaryWriter writer)
	{
		// zgt is written without a length prefix, so it must be 26 bytes long for a round trip to
		// stay aligned.
		writer.Write(zgt);
		BinaryCodec.hmw(writer, zgu);
	}
	/// <summary>
	/// Reads one hmx value, an 8-byte block, eight Int32 values from zgy through zhf, and a 44-byte
	/// block, in that order. WriteLayout mirrors the sequence exactly.
	/// </summary>
	private void ReadLayout(BinaryReader reader)
	{
		zgw = BinaryCodec.hmx(reader);
		zgx = reader.ReadBytes(8);
		// zgy through zhf are eight consecutive four-byte integers, 32 bytes in all, between the
		// two raw blocks.
		zgy = reader.ReadInt32();
		zgz = reader.ReadInt32();
		zha = reader.ReadInt32();
		zhb = reader.ReadInt32();
		zhc = reader.ReadInt32();
		zhd = reader.ReadInt32();
		zhe = reader.ReadInt32();
		zhf = reader.ReadInt32();
		zhg = reader.ReadBytes(44);
	}
	private void WriteLayout(BinaryWriter writer)
	{
		BinaryCodec.hmw(writer, zgw);
		// zgx and zhg are written raw and must be 8 and 44 bytes long to match what ReadLayout
		// consumes.
		writer.Write(zgx);
		writer.Write(zgy);
		writer.Write(zgz);
		writer.Write(zha);
		writer.Write(zhb);
		writer.Write(zhc);
		writer.Write(zhd);
		writer.Write(zhe);
		writer.Write(zhf);
		writer.Write(zhg);
	}
	/// <summary>
	/// Reads the 186 main-table values, zhi through zol, each through BinaryCodec.hmx. This block
	/// is read whatever zgi holds. Its order must match WriteMainTable line for line: a swap in
	/// only one of the two lists would exchange two values on every round trip without raising any
	/// error.
	/// </summary>
	private void ReadMainTable(BinaryReader reader)
	{
		// Each hmx read here pairs with an hmw write at the same position in WriteMainTable.
		zhi = BinaryCodec.hmx(reader);
		zhj = BinaryCodec.hmx(reader);
		zhk = BinaryCodec.hmx(reader);
		zhl = BinaryCodec.hmx(reader);
		zhm = BinaryCodec.hmx(reader);
		zhn = BinaryCodec.hmx(reader);
		zho = BinaryCodec.hmx(reader);
		zhp = BinaryCodec.hmx(reader);
		zhq = BinaryCodec.hmx(reader);
		zhr = BinaryCodec.hmx(reader);
		zhs = BinaryCodec.hmx(reader);
		zht = BinaryCodec.hmx(reader);
		zhu = BinaryCodec.hmx(reader);
		zhv = BinaryCodec.hmx(reader);
		zhw = BinaryCodec.hmx(reader);
		zhx = BinaryCodec.hmx(reader);
		zhy = BinaryCodec.hmx(reader);
		zhz = BinaryCodec.hmx(reader);
		zia = BinaryCodec.hmx(reader);
		zib = BinaryCodec.hmx(reader);
		zic = BinaryCodec.hmx(reader);
		zid = BinaryCodec.hmx(reader);
		zie = BinaryCodec.hmx(reader);
		zif = BinaryCodec.hmx(reader);
		zig = BinaryCodec.hmx(reader);
		zih = BinaryCodec.hmx(reader);
		zii = BinaryCodec.hmx(reader);
		zij = BinaryCodec.hmx(reader);
		zik = BinaryCodec.hmx(reader);
		zil = BinaryCodec.hmx(reader);
		zim = BinaryCodec.hmx(reader);
		zin = BinaryCodec.hmx(reader);
		zio = BinaryCodec.hmx(reader);
		zip = BinaryCodec.hmx(reader);
		ziq = BinaryCodec.hmx(reader);
		zir = BinaryCodec.hmx(reader);
		zis = BinaryCodec.hmx(reader);
		zit = BinaryCodec.hmx(reader);
		ziu = BinaryCodec.hmx(reader);
		ziv = BinaryCodec.hmx(reader);
		ziw = BinaryCodec.hmx(reader);
		zix = BinaryCodec.hmx(reader);
		ziy = BinaryCodec.hmx(reader);
		ziz = BinaryCodec.hmx(reader);
		zja = BinaryCodec.hmx(reader);
		zjb = BinaryCodec.hmx(reader);
		zjc = BinaryCodec.hmx(reader);
		zjd = BinaryCodec.hmx(reader);
		zje = BinaryCodec.hmx(reader);
		zjf = BinaryCodec.hmx(reader);
		zjg = BinaryCodec.hmx(reader);
		zjh = BinaryCodec.hmx(reader);
		zji = BinaryCodec.hmx(reader);
		zjj = BinaryCodec.hmx(reader);
		zjk = BinaryCodec.hmx(reader);
		zjl = BinaryCodec.hmx(reader);
		zjm = BinaryCodec.hmx(reader);
		zjn = BinaryCodec.hmx(reader);
		zjo = BinaryCodec.hmx(reader);
		zjp = BinaryCodec.hmx(reader);
		zjq = BinaryCodec.hmx(reader);
		zjr = BinaryCodec.hmx(reader);
		zjs = BinaryCodec.hmx(reader);
		zjt = BinaryCodec.hmx(reader);
		zju = BinaryCodec.hmx(reader);
		zjv = BinaryCodec.hmx(reader);
		zjw = BinaryCodec.hmx(reader);
		zjx = BinaryCodec.hmx(reader);
		zjy = BinaryCodec.hmx(reader);
		zjz = BinaryCodec.hmx(reader);
		zka = BinaryCodec.hmx(reader);
		zkb = BinaryCodec.hmx(reader);
		zkc = BinaryCodec.hmx(reader);
		zkd = BinaryCodec.hmx(reader);
		zke = BinaryCodec.hmx(reader);
		zkf = BinaryCodec.hmx(reader);
		zkg = BinaryCodec.hmx(reader);
		zkh = BinaryCodec.hmx(reader);
		zki = BinaryCodec.hmx(reader);
		zkj = BinaryCodec.hmx(reader);
		zkk = BinaryCodec.hmx(reader);
		zkl = BinaryCodec.hmx(reader);
		zkm = BinaryCodec.hmx(reader);
		zkn = BinaryCodec.hmx(reader);
		zko = BinaryCodec.hmx(reader);
		zkp = BinaryCodec.hmx(reader);
		zkq = BinaryCodec.hmx(reader);
		zkr = BinaryCodec.hmx(reader);
		zks = BinaryCodec.hmx(reader);
		zkt = BinaryCodec.hmx(reader);
		zku = BinaryCodec.hmx(reader);
		zkv = BinaryCodec.hmx(reader);
		zkw = BinaryCodec.hmx(reader);
		zkx = BinaryCodec.hmx(reader);
		zky = BinaryCodec.hmx(reader);
		zkz = BinaryCodec.hmx(reader);
		zla = BinaryCodec.hmx(reader);
		zlb = BinaryCodec.hmx(reader);
		zlc = BinaryCodec.hmx(reader);
		zld = BinaryCodec.hmx(reader);
		zle = BinaryCodec.hmx(reader);
		zlf = BinaryCodec.hmx(reader);
		zlg = BinaryCodec.hmx(reader);
		zlh = BinaryCodec.hmx(reader);
		zli = BinaryCodec.hmx(reader);
		zlj = BinaryCodec.hmx(reader);
		zlk = BinaryCodec.hmx(reader);
		zll = BinaryCodec.hmx(reader);
		zlm = BinaryCodec.hmx(reader);
		zln = BinaryCodec.hmx(reader);
		zlo = BinaryCodec.hmx(reader);
		zlp = BinaryCodec.hmx(reader);
		zlq = BinaryCodec.hmx(reader);
		zlr = BinaryCodec.hmx(reader);
		zls = BinaryCodec.hmx(reader);
		zlt = BinaryCodec.hmx(reader);
		zlu = BinaryCodec.hmx(reader);
		zlv = BinaryCodec.hmx(reader);
		zlw = BinaryCodec.hmx(reader);
		zlx = BinaryCodec.hmx(reader);
		zly = BinaryCodec.hmx(reader);
		zlz = BinaryCodec.hmx(reader);
		zma = BinaryCodec.hmx(reader);
		zmb = BinaryCodec.hmx(reader);
		zmc = BinaryCodec.hmx(reader);
		zmd = BinaryCodec.hmx(reader);
		zme = BinaryCodec.hmx(reader);
		zmf = BinaryCodec.hmx(reader);
		zmg = BinaryCodec.hmx(reader);
		zmh = BinaryCodec.hmx(reader);
		zmi = BinaryCodec.hmx(reader);
		zmj = BinaryCodec.hmx(reader);
		zmk = BinaryCodec.hmx(reader);
		zml = BinaryCodec.hmx(reader);
		zmm = BinaryCodec.hmx(reader);
		zmn = BinaryCodec.hmx(reader);
		zmo = BinaryCodec.hmx(reader);
		zmp = BinaryCodec.hmx(reader);
		zmq = BinaryCodec.hmx(reader);
		zmr = BinaryCodec.hmx(reader);
		zms = BinaryCodec.hmx(reader);
		zmt = BinaryCodec.hmx(reader);
		zmu = BinaryCodec.hmx(reader);
		zmv = BinaryCodec.hmx(reader);
		zmw = BinaryCodec.hmx(reader);
		zmx = BinaryCodec.hmx(reader);
		zmy = BinaryCodec.hmx(reader);
		zmz = BinaryCodec.hmx(reader);
		zna = BinaryCodec.hmx(reader);
		znb = BinaryCodec.hmx(reader);
		znc = BinaryCodec.hmx(reader);
		znd = BinaryCodec.hmx(reader);
		zne = BinaryCodec.hmx(reader);
		znf = BinaryCodec.hmx(reader);
		zng = BinaryCodec.hmx(reader);
		znh = BinaryCodec.hmx(reader);
		zni = BinaryCodec.hmx(reader);
		znj = BinaryCodec.hmx(reader);
		znk = BinaryCodec.hmx(reader);
		znl = BinaryCodec.hmx(reader);
		znm = BinaryCodec.hmx(reader);
		znn = BinaryCodec.hmx(reader);
		zno = BinaryCodec.hmx(reader);
		znp = BinaryCodec.hmx(reader);
		znq = BinaryCodec.hmx(reader);
		znr = BinaryCodec.hmx(reader);
		zns = BinaryCodec.hmx(reader);
		znt = BinaryCodec.hmx(reader);
		znu = BinaryCodec.hmx(reader);
		znv = BinaryCodec.hmx(reader);
		znw = BinaryCodec.hmx(reader);
		znx = BinaryCodec.hmx(reader);
		zny = BinaryCodec.hmx(reader);
		znz = BinaryCodec.hmx(reader);
		zoa = BinaryCodec.hmx(reader);
		zob = BinaryCodec.hmx(reader);
		zoc = BinaryCodec.hmx(reader);
		zod = BinaryCodec.hmx(reader);
		zoe = BinaryCodec.hmx(reader);
		zof = BinaryCodec.hmx(reader);
		zog = BinaryCodec.hmx(reader);
		zoh = BinaryCodec.hmx(reader);
		zoi = BinaryCodec.hmx(reader);
		zoj = BinaryCodec.hmx(reader);
		zok = BinaryCodec.hmx(reader);
		zol = BinaryCodec.hmx(reader);
	}
	/// <summary>
	/// Writes the same 186 values in the order ReadMainTable reads them. AdvanceCounters adjusts 44
	/// of these fields, so those shifts are what reach the stream here.
	/// </summary>
	private void WriteMainTable(BinaryWriter writer)
	{
		BinaryCodec.hmw(writer, zhi);
		BinaryCodec.hmw(writer, zhj);
		BinaryCodec.hmw(writer, zhk);
		BinaryCodec.hmw(writer, zhl);
		BinaryCodec.hmw(writer, zhm);
		BinaryCodec.hmw(writer, zhn);
		BinaryCodec.hmw(writer, zho);
		BinaryCodec.hmw(writer, zhp);
		BinaryCodec.hmw(writer, zhq);
		BinaryCodec.hmw(writer, zhr);
		BinaryCodec.hmw(writer, zhs);
		BinaryCodec.hmw(writer, zht);
		BinaryCodec.hmw(writer, zhu);
		BinaryCodec.hmw(writer, zhv);
		BinaryCodec.hmw(writer, zhw);
		BinaryCodec.hmw(writer, zhx);
		BinaryCodec.hmw(writer, zhy);
		BinaryCodec.hmw(writer, zhz);
		BinaryCodec.hmw(writer, zia);
		BinaryCodec.hmw(writer, zib);
		BinaryCodec.hmw(writer, zic);
		BinaryCodec.hmw(writer, zid);
		BinaryCodec.hmw(writer, zie);
		BinaryCodec.hmw(writer, zif);
		BinaryCodec.hmw(writer, zig);
		BinaryCodec.hmw(writer, zih);
		BinaryCodec.hmw(writer, zii);
		BinaryCodec.hmw(writer, zij);
		BinaryCodec.hmw(writer, zik);
		BinaryCodec.hmw(writer, zil);
		BinaryCodec.hmw(writer, zim);
		BinaryCodec.hmw(writer, zin);
		BinaryCodec.hmw(writer, zio);
		BinaryCodec.hmw(writer, zip);
		BinaryCodec.hmw(writer, ziq);
		BinaryCodec.hmw(writer, zir);
		BinaryCodec.hmw(writer, zis);
		BinaryCodec.hmw(writer, zit);
		BinaryCodec.hmw(writer, ziu);
		BinaryCodec.hmw(writer, ziv);
		BinaryCodec.hmw(writer, ziw);
		BinaryCodec.hmw(writer, zix);
		BinaryCodec.hmw(writer, ziy);
		BinaryCodec.hmw(writer, ziz);
		BinaryCodec.hmw(writer, zja);
		BinaryCodec.hmw(writer, zjb);
		BinaryCodec.hmw(writer, zjc);
		BinaryCodec.hmw(writer, zjd);
		BinaryCodec.hmw(writer, zje);
		BinaryCodec.hmw(writer, zjf);
		BinaryCodec.hmw(writer, zjg);
		BinaryCodec.hmw(writer, zjh);
		BinaryCodec.hmw(writer, zji);
		BinaryCodec.hmw(writer, zjj);
		BinaryCodec.hmw(writer, zjk);
		BinaryCodec.hmw(writer, zjl);
		BinaryCodec.hmw(writer, zjm);
		BinaryCodec.hmw(writer, zjn);
		BinaryCodec.hmw(writer, zjo);
		BinaryCodec.hmw(writer, zjp);
		BinaryCodec.hmw(writer, zjq);
		BinaryCodec.hmw(writer, zjr);
		BinaryCodec.hmw(writer, zjs);
		BinaryCodec.hmw(writer, zjt);
		BinaryCodec.hmw(writer, zju);
		BinaryCodec.hmw(writer, zjv);
		BinaryCodec.hmw(writer, zjw);
		BinaryCodec.hmw(writer, zjx);
		BinaryCodec.hmw(writer, zjy);
		BinaryCodec.hmw(writer, zjz);
		BinaryCodec.hmw(writer, zka);
		BinaryCodec.hmw(writer, zkb);
		BinaryCodec.hmw(writer, zkc);
		BinaryCodec.hmw(writer, zkd);
		BinaryCodec.hmw(writer, zke);
		BinaryCodec.hmw(writer, zkf);
		BinaryCodec.hmw(writer, zkg);
		BinaryCodec.hmw(writer, zkh);
		BinaryCodec.hmw(writer, zki);
		BinaryCodec.hmw(writer, zkj);
		BinaryCodec.hmw(writer, zkk);
		BinaryCodec.hmw(writer, zkl);
		BinaryCodec.hmw(writer, zkm);
		BinaryCodec.hmw(writer, zkn);
		BinaryCodec.hmw(writer, zko);
		BinaryCodec.hmw(writer, zkp);
		BinaryCodec.hmw(writer, zkq);
		BinaryCodec.hmw(writer, zkr);
		BinaryCodec.hmw(writer, zks);
		BinaryCodec.hmw(writer, zkt);
		BinaryCodec.hmw(writer, zku);
		BinaryCodec.hmw(writer, zkv);
		BinaryCodec.hmw(writer, zkw);
		BinaryCodec.hmw(writer, zkx);
		BinaryCodec.hmw(writer, zky);
		BinaryCodec.hmw(writer, zkz);
		BinaryCodec.hmw(writer, zla);
		BinaryCodec.hmw(writer, zlb);
		BinaryCodec.hmw(writer, zlc);
		BinaryCodec.hmw(writer, zld);
		BinaryCodec.hmw(writer, zle);
		BinaryCodec.hmw(writer, zlf);
		BinaryCodec.hmw(writer, zlg);
		BinaryCodec.hmw(writer, zlh);
		BinaryCodec.hmw(writer, zli);
		BinaryCodec.hmw(writer, zlj);
		BinaryCodec.hmw(writer, zlk);
		BinaryCodec.hmw(writer, zll);
		BinaryCodec.hmw(writer, zlm);
		BinaryCodec.hmw(writer, zln);
		BinaryCodec.hmw(writer, zlo);
		BinaryCodec.hmw(writer, zlp);
		BinaryCodec.hmw(writer, zlq);
		BinaryCodec.hmw(writer, zlr);
		BinaryCodec.hmw(writer, zls);
		BinaryCodec.hmw(writer, zlt);
		BinaryCodec.hmw(writer, zlu);
		BinaryCodec.hmw(writer, zlv);
		BinaryCodec.hmw(writer, zlw);
		BinaryCodec.hmw(writer, zlx);
		BinaryCodec.hmw(writer, zly);
		BinaryCodec.hmw(writer, zlz);
		BinaryCodec.hmw(writer, zma);
		BinaryCodec.hmw(writer, zmb);
		BinaryCodec.hmw(writer, zmc);
		BinaryCodec.hmw(writer, zmd);
		BinaryCodec.hmw(writer, zme);
		BinaryCodec.hmw(writer, zmf);
		BinaryCodec.hmw(writer, zmg);
		BinaryCodec.hmw(writer, zmh);
		BinaryCodec.hmw(writer, zmi);
		BinaryCodec.hmw(writer, zmj);
		BinaryCodec.hmw(writer, zmk);
		BinaryCodec.hmw(writer, zml);
		BinaryCodec.hmw(writer, zmm);
		BinaryCodec.hmw(writer, zmn);
		BinaryCodec.hmw(writer, zmo);
		BinaryCodec.hmw(writer, zmp);
		BinaryCodec.hmw(writer, zmq);
		BinaryCodec.hmw(writer, zmr);
		BinaryCodec.hmw(writer, zms);
		BinaryCodec.hmw(writer, zmt);
		BinaryCodec.hmw(writer, zmu);
		BinaryCodec.hmw(writer, zmv);
		BinaryCodec.hmw(writer, zmw);
		BinaryCodec.hmw(writer, zmx);
		BinaryCodec.hmw(writer, zmy);
		BinaryCodec.hmw(writer, zmz);
		BinaryCodec.hmw(writer, zna);
		BinaryCodec.hmw(writer, znb);
		BinaryCodec.hmw(writer, znc);
		BinaryCodec.hmw(writer, znd);
		BinaryCodec.hmw(writer, zne);
		BinaryCodec.hmw(writer, znf);
		BinaryCodec.hmw(writer, zng);
		BinaryCodec.hmw(writer, znh);
		BinaryCodec.hmw(writer, zni);
		BinaryCodec.hmw(writer, znj);
		BinaryCodec.hmw(writer, znk);
		BinaryCodec.hmw(writer, znl);
		BinaryCodec.hmw(writer, znm);
		BinaryCodec.hmw(writer, znn);
		BinaryCodec.hmw(writer, zno);
		BinaryCodec.hmw(writer, znp);
		BinaryCodec.hmw(writer, znq);
		BinaryCodec.hmw(writer, znr);
		BinaryCodec.hmw(writer, zns);
		BinaryCodec.hmw(writer, znt);
		BinaryCodec.hmw(writer, znu);
		BinaryCodec.hmw(writer, znv);
		BinaryCodec.hmw(writer, znw);
		BinaryCodec.hmw(writer, znx);
		BinaryCodec.hmw(writer, zny);
		BinaryCodec.hmw(writer, znz);
		BinaryCodec.hmw(writer, zoa);
		BinaryCodec.hmw(writer, zob);
		BinaryCodec.hmw(writer, zoc);
		BinaryCodec.hmw(writer, zod);
		BinaryCodec.hmw(writer, zoe);
		BinaryCodec.hmw(writer, zof);
		BinaryCodec.hmw(writer, zog);
		BinaryCodec.hmw(writer, zoh);
		BinaryCodec.hmw(writer, zoi);
		BinaryCodec.hmw(writer, zoj);
		BinaryCodec.hmw(writer, zok);
		BinaryCodec.hmw(writer, zol);
	}
	/// <summary>
	/// First optional block: 30 hmx values, zom through zpp. ReadContent reads it only when zgi is
	/// at least 217.
	/// </summary>
	private void ReadExtension1(BinaryReader reader)
	{
		zom = BinaryCodec.hmx(reader);
		zon = BinaryCodec.hmx(reader);
		zoo = BinaryCodec.hmx(reader);
		zop = BinaryCodec.hmx(reader);
		zoq = BinaryCodec.hmx(reader);
		zor = BinaryCodec.hmx(reader);
		zos = BinaryCodec.hmx(reader);
		zot = BinaryCodec.hmx(reader);
		zou = BinaryCodec.hmx(reader);
		zov = BinaryCodec.hmx(reader);
		zow = BinaryCodec.hmx(reader);
		zox = BinaryCodec.hmx(reader);
		zoy = BinaryCodec.hmx(reader);
		zoz = BinaryCodec.hmx(reader);
		zpa = BinaryCodec.hmx(reader);
		zpb = BinaryCodec.hmx(reader);
		zpc = BinaryCodec.hmx(reader);
		zpd = BinaryCodec.hmx(reader);
		zpe = BinaryCodec.hmx(reader);
		zpf = BinaryCodec.hmx(reader);
		zpg = BinaryCodec.hmx(reader);
		zph = BinaryCodec.hmx(reader);
		zpi = BinaryCodec.hmx(reader);
		zpj = BinaryCodec.hmx(reader);
		zpk = BinaryCodec.hmx(reader);
		zpl = BinaryCodec.hmx(reader);
		zpm = BinaryCodec.hmx(reader);
		zpn = BinaryCodec.hmx(reader);
		zpo = BinaryCodec.hmx(reader);
		zpp = BinaryCodec.hmx(reader);
	}
	/// <summary>
	/// Counterpart of ReadExtension1, called under the same zgi &gt;= 217 test. A record read with
	/// a lower zgi leaves these fields unread and also never writes them.
	/// </summary>
	private void WriteExtension1(BinaryWriter writer)
	{
		BinaryCodec.hmw(writer, zom);
		BinaryCodec.hmw(writer, zon);
		BinaryCodec.hmw(writer, zoo);
		BinaryCodec.hmw(writer, zop);
		BinaryCodec.hmw(writer, zoq);
		BinaryCodec.hmw(writer, zor);
		BinaryCodec.hmw(writer, zos);
		BinaryCodec.hmw(writer, zot);
		BinaryCodec.hmw(writer, zou);
		BinaryCodec.hmw(writer, zov);
		BinaryCodec.hmw(writer, zow);
		BinaryCodec.hmw(writer, zox);
		BinaryCodec.hmw(writer, zoy);
		BinaryCodec.hmw(writer, zoz);
		BinaryCodec.hmw(writer, zpa);
		BinaryCodec.hmw(writer, zpb);
		BinaryCodec.hmw(writer, zpc);
		BinaryCodec.hmw(writer, zpd);
		BinaryCodec.hmw(writer, zpe);
		BinaryCodec.hmw(writer, zpf);
		BinaryCodec.hmw(writer, zpg);
		BinaryCodec.hmw(writer, zph);
		BinaryCodec.hmw(writer, zpi);
		BinaryCodec.hmw(writer, zpj);
		BinaryCodec.hmw(writer, zpk);
		BinaryCodec.hmw(writer, zpl);
		BinaryCodec.hmw(writer, zpm);
		BinaryCodec.hmw(writer, zpn);
		BinaryCodec.hmw(writer, zpo);
		BinaryCodec.hmw(writer, zpp);
	}
	/// <summary>
	/// Second optional block: 56 hmx values, zpq through zrt, present when zgi is at least 257.
	/// Because the thresholds rise, this block always comes after the first one in the stream.
	/// </summary>
	private void ReadExtension2(BinaryReader reader)
	{
		zpq = BinaryCodec.hmx(reader);
		zpr = BinaryCodec.hmx(reader);
		zps = BinaryCodec.hmx(reader);
		zpt = BinaryCodec.hmx(reader);
		zpu = BinaryCodec.hmx(reader);
		zpv = BinaryCodec.hmx(reader);
		zpw = BinaryCodec.hmx(reader);
		zpx = BinaryCodec.hmx(reader);
		zpy = BinaryCodec.hmx(reader);
		zpz = BinaryCodec.hmx(reader);
		zqa = BinaryCodec.hmx(reader);
		zqb = BinaryCodec.hmx(reader);
		zqc = BinaryCodec.hmx(reader);
		zqd = BinaryCodec.hmx(reader);
		zqe = BinaryCodec.hmx(reader);
		zqf = BinaryCodec.hmx(reader);
		zqg = BinaryCodec.hmx(reader);
		zqh = BinaryCodec.hmx(reader);
		zqi = BinaryCodec.hmx(reader);
		zqj = BinaryCodec.hmx(reader);
		zqk = BinaryCodec.hmx(reader);
		zql = BinaryCodec.hmx(reader);
		zqm = BinaryCodec.hmx(reader);
		zqn = BinaryCodec.hmx(reader);
		zqo = BinaryCodec.hmx(reader);
		zqp = BinaryCodec.hmx(reader);
		zqq = BinaryCodec.hmx(reader);
		zqr = BinaryCodec.hmx(reader);
		zqs = BinaryCodec.hmx(reader);
		zqt = BinaryCodec.hmx(reader);
		zqu = BinaryCodec.hmx(reader);
		zqv = BinaryCodec.hmx(reader);
		zqw = BinaryCodec.hmx(reader);
		zqx = BinaryCodec.hmx(reader);
		zqy = BinaryCodec.hmx(reader);
		zqz = BinaryCodec.hmx(reader);
		zra = BinaryCodec.hmx(reader);
		zrb = BinaryCodec.hmx(reader);
		zrc = BinaryCodec.hmx(reader);
		zrd = BinaryCodec.hmx(reader);
		zre = BinaryCodec.hmx(reader);
		zrf = BinaryCodec.hmx(reader);
		zrg = BinaryCodec.hmx(reader);
		zrh = BinaryCodec.hmx(reader);
		zri = BinaryCodec.hmx(reader);
		zrj = BinaryCodec.hmx(reader);
		zrk = BinaryCodec.hmx(reader);
		zrl = BinaryCodec.hmx(reader);
		zrm = BinaryCodec.hmx(reader);
		zrn = BinaryCodec.hmx(reader);
		zro = BinaryCodec.hmx(reader);
		zrp = BinaryCodec.hmx(reader);
		zrq = BinaryCodec.hmx(reader);
		zrr = BinaryCodec.hmx(reader);
		zrs = BinaryCodec.hmx(reader);
		zrt = BinaryCodec.hmx(reader);
	}
	/// <summary>
	/// Mirrors ReadExtension2 field for field, so the order of the 56 values must stay identical in
	/// both methods.
	/// </summary>
	private void WriteExtension2(BinaryWriter writer)
	{
		BinaryCodec.hmw(writer, zpq);
		BinaryCodec.hmw(writer, zpr);
		BinaryCodec.hmw(writer, zps);
		BinaryCodec.hmw(writer, zpt);
		BinaryCodec.hmw(writer, zpu);
		BinaryCodec.hmw(writer, zpv);
		BinaryCodec.hmw(writer, zpw);
		BinaryCodec.hmw(writer, zpx);
		BinaryCodec.hmw(writer, zpy);
		BinaryCodec.hmw(writer, zpz);
		BinaryCodec.hmw(writer, zqa);
		BinaryCodec.hmw(writer, zqb);
		BinaryCodec.hmw(writer, zqc);
		BinaryCodec.hmw(writer, zqd);
		BinaryCodec.hmw(writer, zqe);
		BinaryCodec.hmw(writer, zqf);
		BinaryCodec.hmw(writer, zqg);
		BinaryCodec.hmw(writer, zqh);
		BinaryCodec.hmw(writer, zqi);
		BinaryCodec.hmw(writer, zqj);
		BinaryCodec.hmw(writer, zqk);
		BinaryCodec.hmw(writer, zql);
		BinaryCodec.hmw(writer, zqm);
		BinaryCodec.hmw(writer, zqn);
		BinaryCodec.hmw(writer, zqo);
		BinaryCodec.hmw(writer, zqp);
		BinaryCodec.hmw(writer, zqq);
		BinaryCodec.hmw(writer, zqr);
		BinaryCodec.hmw(writer, zqs);
		BinaryCodec.hmw(writer, zqt);
		BinaryCodec.hmw(writer, zqu);
		BinaryCodec.hmw(writer, zqv);
		BinaryCodec.hmw(writer, zqw);
		BinaryCodec.hmw(writer, zqx);
		BinaryCodec.hmw(writer, zqy);
		BinaryCodec.hmw(writer, zqz);
		BinaryCodec.hmw(writer, zra);
		BinaryCodec.hmw(writer, zrb);
		BinaryCodec.hmw(writer, zrc);
		BinaryCodec.hmw(writer, zrd);
		BinaryCodec.hmw(writer, zre);
		BinaryCodec.hmw(writer, zrf);
		BinaryCodec.hmw(writer, zrg);
		BinaryCodec.hmw(writer, zrh);
		BinaryCodec.hmw(writer, zri);
		BinaryCodec.hmw(writer, zrj);
		BinaryCodec.hmw(writer, zrk);
		BinaryCodec.hmw(writer, zrl);
		BinaryCodec.hmw(writer, zrm);
		BinaryCodec.hmw(writer, zrn);
		BinaryCodec.hmw(writer, zro);
		BinaryCodec.hmw(writer, zrp);
		BinaryCodec.hmw(writer, zrq);
		BinaryCodec.hmw(writer, zrr);
		BinaryCodec.hmw(writer, zrs);
		BinaryCodec.hmw(writer, zrt);
	}
	/// <summary>
	/// Third optional block: 56 hmx values, zru through ztx, present when zgi is at least 268.
	/// </summary>
	private void ReadExtension3(BinaryReader reader)
	{
		zru = BinaryCodec.hmx(reader);
		zrv = BinaryCodec.hmx(reader);
		zrw = BinaryCodec.hmx(reader);
		zrx = BinaryCodec.hmx(reader);
		zry = BinaryCodec.hmx(reader);
		zrz = BinaryCodec.hmx(reader);
		zsa = BinaryCodec.hmx(reader);
		zsb = BinaryCodec.hmx(reader);
		zsc = BinaryCodec.hmx(reader);
		zsd = BinaryCodec.hmx(reader);
		zse = BinaryCodec.hmx(reader);
		zsf = BinaryCodec.hmx(reader);
		zsg = BinaryCodec.hmx(reader);
		zsh = BinaryCodec.hmx(reader);
		zsi = BinaryCodec.hmx(reader);
		zsj = BinaryCodec.hmx(reader);
		zsk = BinaryCodec.hmx(reader);
		zsl = BinaryCodec.hmx(reader);
		zsm = BinaryCodec.hmx(reader);
		zsn = BinaryCodec.hmx(reader);
		zso = BinaryCodec.hmx(reader);
		zsp = BinaryCodec.hmx(reader);
		zsq = BinaryCodec.hmx(reader);
		zsr = BinaryCodec.hmx(reader);
		zss = BinaryCodec.hmx(reader);
		zst = BinaryCodec.hmx(reader);
		zsu = BinaryCodec.hmx(reader);
		zsv = BinaryCodec.hmx(reader);
		zsw = BinaryCodec.hmx(reader);
		zsx = BinaryCodec.hmx(reader);
		zsy = BinaryCodec.hmx(reader);
		zsz = BinaryCodec.hmx(reader);
		zta = BinaryCodec.hmx(reader);
		ztb = BinaryCodec.hmx(reader);
		ztc = BinaryCodec.hmx(reader);
		ztd = BinaryCodec.hmx(reader);
		zte = BinaryCodec.hmx(reader);
		ztf = BinaryCodec.hmx(reader);
		ztg = BinaryCodec.hmx(reader);
		zth = BinaryCodec.hmx(reader);
		zti = BinaryCodec.hmx(reader);
		ztj = BinaryCodec.hmx(reader);
		ztk = BinaryCodec.hmx(reader);
		ztl = BinaryCodec.hmx(reader);
		ztm = BinaryCodec.hmx(reader);
		ztn = BinaryCodec.hmx(reader);
		zto = BinaryCodec.hmx(reader);
		ztp = BinaryCodec.hmx(reader);
		ztq = BinaryCodec.hmx(reader);
		ztr = BinaryCodec.hmx(reader);
		zts = BinaryCodec.hmx(reader);
		ztt = BinaryCodec.hmx(reader);
		ztu = BinaryCodec.hmx(reader);
		ztv = BinaryCodec.hmx(reader);
		ztw = BinaryCodec.hmx(reader);
		ztx = BinaryCodec.hmx(reader);
	}
	/// <summary>
	/// Mirrors ReadExtension3 field for field, so the order of the 56 values must stay identical in
	/// both methods.
	/// </summary>
	private void WriteExtension3(BinaryWriter writer)
	{
		BinaryCodec.hmw(writer, zru);
		BinaryCodec.hmw(writer, zrv);
		BinaryCodec.hmw(writer, zrw);
		BinaryCodec.hmw(writer, zrx);
		BinaryCodec.hmw(writer, zry);
		BinaryCodec.hmw(writer, zrz);
		BinaryCodec.hmw(writer, zsa);
		BinaryCodec.hmw(writer, zsb);
		BinaryCodec.hmw(writer, zsc);
		BinaryCodec.hmw(writer, zsd);
		BinaryCodec.hmw(writer, zse);
		BinaryCodec.hmw(writer, zsf);
		BinaryCodec.hmw(writer, zsg);
		BinaryCodec.hmw(writer, zsh);
		BinaryCodec.hmw(writer, zsi);
		BinaryCodec.hmw(writer, zsj);
		BinaryCodec.hmw(writer, zsk);
		BinaryCodec.hmw(writer, zsl);
		BinaryCodec.hmw(writer, zsm);
		BinaryCodec.hmw(writer, zsn);
		BinaryCodec.hmw(writer, zso);
		BinaryCodec.hmw(writer, zsp);
		BinaryCodec.hmw(writer, zsq);
		BinaryCodec.hmw(writer, zsr);
		BinaryCodec.hmw(writer, zss);
		BinaryCodec.hmw(writer, zst);
		BinaryCodec.hmw(writer, zsu);
		BinaryCodec.hmw(writer, zsv);
		BinaryCodec.hmw(writer, zsw);
		BinaryCodec.hmw(writer, zsx);
		BinaryCodec.hmw(writer, zsy);
		BinaryCodec.hmw(writer, zsz);
		BinaryCodec.hmw(writer, zta);
		BinaryCodec.hmw(writer, ztb);
		BinaryCodec.hmw(writer, ztc);
		BinaryCodec.hmw(writer, ztd);
		BinaryCodec.hmw(writer, zte);
		BinaryCodec.hmw(writer, ztf);
		BinaryCodec.hmw(writer, ztg);
		BinaryCodec.hmw(writer, zth);
		BinaryCodec.hmw(writer, zti);
		BinaryCodec.hmw(writer, ztj);
		BinaryCodec.hmw(writer, ztk);
		BinaryCodec.hmw(writer, ztl);
		BinaryCodec.hmw(writer, ztm);
		BinaryCodec.hmw(writer, ztn);
		BinaryCodec.hmw(writer, zto);
		BinaryCodec.hmw(writer, ztp);
		BinaryCodec.hmw(writer, ztq);
		BinaryCodec.hmw(writer, ztr);
		BinaryCodec.hmw(writer, zts);
		BinaryCodec.hmw(writer, ztt);
		BinaryCodec.hmw(writer, ztu);
		BinaryCodec.hmw(writer, ztv);
		BinaryCodec.hmw(writer, ztw);
		BinaryCodec.hmw(writer, ztx);
	}
	/// <summary>
	/// Fourth optional block: a single raw 152-byte array, present when zgi is at least 274.
	/// </summary>
	private void ReadExtension4(BinaryReader reader)
	{
		zty = reader.ReadBytes(152);
	}
	/// <summary>
	/// zty is written without a length prefix and must be 152 bytes long for a reader to stay
	/// aligned at the end of the record.
	/// </summary>
	private void WriteExtension4(BinaryWriter writer)
	{
		writer.Write(zty);
	}
	/// <summary>
	/// Reads the whole record: header, zgs, label, zgv, layout, zhh and the main table, then
	/// extension blocks chosen by zgi. Each extension test stands alone, but the thresholds rise,
	/// so the blocks present always form a leading run. With zgi = 260, extensions 1 and 2 are read
	/// and the rest skipped; with zgi = 216, none are read; with zgi of 274 or more, all four are
	/// read.
	/// </summary>
	protected override void ReadContent(BinaryReader reader)
	{
		ReadHeader(reader);
		// zgs sits between the header and the label and is read directly with hmy rather than
		// inside a helper. WriteContent writes it in the same slot.
		zgs = BinaryCodec.hmy(reader);
		ReadLabel(reader);
		zgv = BinaryCodec.hmy(reader);
		ReadLayout(reader);
		// zhh separates the layout from the main table. Like zgs and zgv, it must be read and
		// written at exactly this point.
		zhh = BinaryCodec.hmy(reader);
		ReadMainTable(reader);
		// Each test uses >=, so a zgi exactly equal to a threshold includes that block: zgi = 217
		// reads extension 1.
		if (zgi >= 217)
		{
			ReadExtension1(reader);
		}
		if (zgi >= 257)
		{
			ReadExtension2(reader);
		}
		if (zgi >= 268)
		{
			ReadExtension3(reader);
		}
		if (zgi >= 274)
		{
			ReadExtension4(reader);
		}
	}
	/// <summary>
	/// Writes the record in the order ReadContent reads it and uses the current zgi to pick the
	/// extension blocks. Changing zgi before writing changes which blocks are emitted, and a later
	/// ReadContent sees that same zgi in the header and parses accordingly.
	/// </summary>
	protected override void WriteContent(BinaryWriter writer)
	{
		// The header goes first, so the zgi written there matches the extension blocks this method
		// appends below.
		WriteHeader(writer);
		BinaryCodec.hmw(writer, zgs);
		WriteLabel(writer);
		BinaryCodec.hmw(writer, zgv);
		WriteLayout(writer);
		BinaryCodec.hmw(writer, zhh);
		WriteMainTable(writer);
		// These thresholds are the same as in ReadContent. Keeping the two sets of numbers
		// identical is what lets a written record be read back.
		if (zgi >= 217)
		{
			WriteExtension1(writer);
		}
		if (zgi >= 257)
		{
			WriteExtension2(writer);
		}
		if (zgi >= 268)
		{
			WriteExtension3(writer);
		}
		if (zgi >= 274)
		{
			WriteExtension4(writer);
		}
	}
	/// <summary>
	/// Adds delta to each of 44 main-table fields whose value is strictly greater than position.
	/// Values equal to or below position stay as they are. Each field is compared using its own
	/// value before any change, so the order of the checks does not affect the result. Example:
	/// position 1000 and delta 16 turn zii = 1200 into 1216, leave zle = 1000 at 1000, and leave
	/// ziu = 0 at 0. A negative delta moves the same fields down. Extension fields and the other
	/// 142 main-table fields are never touched.
	/// </summary>
	public void AdvanceCounters(long position, long delta)
	{
		// The strict > means a field sitting exactly at position counts as not beyond it and keeps
		// its value.
		if (zii > position)
		{
			zii += delta;
		}
		if (zle > position)
		{
			zle += delta;
		}
		if (ziu > position)
		{
			ziu += delta;
		}
		if (zla > position)
		{
			zla += delta;
		}
		if (zis > position)
		{
			zis += delta;
		}
		if (ziq > position)
		{
			ziq += delta;
		}
		if (zlw > position)
		{
			zlw += delta;
		}
		if (ziw > position)
		{
			ziw += delta;
		}
		if (zio > position)
		{
			zio += delta;
		}
		if (zls > position)
		{
			zls += delta;
		}
		if (znw > position)
		{
			znw += delta;
		}
		if (zko > position)
		{
			zko += delta;
		}
		if (zkq > position)
		{
			zkq += delta;
		}
		if (zja > position)
		{
			zja += delta;
		}
		if (zjc > position)
		{
			zjc += delta;
		}
		if (zlo > position)
		{
			zlo += delta;
		}
		if (zkm > position)
		{
			zkm += delta;
		}
		if (zkk > position)
		{
			zkk += delta;
		}
		if (zke > position)
		{
			zke += delta;
		}
		if (ziy > position)
		{
			ziy += delta;
		}
		if (zmq > position)
		{
			zmq += delta;
		}
		if (zmc > position)
		{
			zmc += delta;
		}
		if (zlm > position)
		{
			zlm += delta;
		}
		if (zna > position)
		{
			zna += delta;
		}
		if (znu > position)
		{
			znu += delta;
		}
		if (zlk > position)
		{
			zlk += delta;
		}
		if (zli > position)
		{
			zli += delta;
		}
		if (zmw > position)
		{
			zmw += delta;
		}
		if (zoi > position)
		{
			zoi += delta;
		}
		if (zje > position)
		{
			zje += delta;
		}
		if (zms > position)
		{
			zms += delta;
		}
		if (zly > position)
		{
			zly += delta;
		}
		if (zjk > position)
		{
			zjk += delta;
		}
		if (zjo > position)
		{
			zjo += delta;
		}
		if (zjm > position)
		{
			zjm += delta;
		}
		if (zji > position)
		{
			zji += delta;
		}
		if (zjq > position)
		{
			zjq += delta;
		}
		if (zjw > position)
		{
			zjw += delta;
		}
		if (zks > position)
		{
			zks += delta;
		}
		if (zlg > position)
		{
			zlg += delta;
		}
		if (zim > position)
		{
			zim += delta;
		}
		if (zjs > position)
		{
			zjs += delta;
		}
		if (zju > position)
		{
			zju += delta;
		}
		// For another main-table field to follow these shifts, it needs its own compare-and-add
		// block like this one. Fields not listed here keep their values.
		if (zjg > position)
		{
			zjg += delta;
		}
	}
	/// <summary>
	/// The constructor assigns nothing itself. Fields keep whatever they hold until ReadContent
	/// fills them or callers set them, and the zgi present at write time decides which extension
	/// blocks WriteContent emits.
	/// </summary>
	public StateRecord()
	{
	}
}
