/*
 * Holds one record's fields and moves them between a BinaryReader and a BinaryWriter in a fixed
 * field order. The layout is chosen by tdl, the second value in the header. Deserialize fills the
 * fields by calling the private Read helpers in sequence, and Serialize calls the matching Write
 * helpers in exactly the same sequence, so a record read and then written unchanged gives back the
 * same layout, as far as fis, fir and fiq round-trip their values. Four optional blocks follow
 * only when tdl reaches 217, 257, 268 and 274. TableFlag exposes one bit of tdp, and ShiftOffsets
 * moves 44 entry-table values that lie beyond a given position by a delta.
 */
using System.IO;

/// <summary>
/// Every Read helper and its Write partner must name the same fields in the same order, because the
/// stream carries no field tags in this code and only position decides which field a value lands
/// in.
/// </summary>
internal class ResourceSection : RecordBase
{
	/// <summary>
	/// Reads and writes bit 9 of tdp (mask 0x200, decimal 512). Because WriteHeader writes tdp back
	/// whole, the flag is stored by the next Serialize.
	/// </summary>
	public bool TableFlag
	{
		get
		{
			// Example: tdp = 0x0601 gives 0x0601 & 0x200 = 0x200 = 512, so the getter returns
			// true; tdp = 0x0401 gives 0 and returns false.
			return (tdp & 0x200u) == 512;
		}
		set
		{
			// Setting true ORs 512 in, so setting it again leaves tdp unchanged. The early return
			// keeps the clearing mask from running right after the bit was set.
			if (value)
			{
				tdp |= 512;
				return;
			}
			// Clearing ANDs with 0xFDFF, which has every one of the low 16 bits set except 0x200.
			// Example: 0x0601 & 0xFDFF = 0x0401, so bits 0 and 10 stay as they were.
			tdp &= 0xFDFF;
		}
	}

	/// <summary>
	/// Reads the opening block: seven values through fis, then a four-byte int, two single bytes
	/// and a 12-byte raw run. tdl, the second value, is the one Deserialize compares with 217, 257,
	/// 268 and 274, so it must be read before any optional block is decided.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		// Each fis or fir call in a Read helper is paired with an fiq call at the same slot in the
		// matching Write helper.
		tdk = StreamIO.fis(reader);
		tdl = StreamIO.fis(reader);
		tdm = StreamIO.fis(reader);
		tdn = StreamIO.fis(reader);
		tdo = StreamIO.fis(reader);
		// tdp is the value TableFlag reads and edits.
		tdp = StreamIO.fis(reader);
		tdq = StreamIO.fis(reader);
		// BinaryReader reads this int as four little-endian bytes, and BinaryWriter.Write writes
		// it back the same way.
		tdr = reader.ReadInt32();
		tds = reader.ReadByte();
		tdt = reader.ReadByte();
		// Write(byte[]) emits exactly the array's length, so anything assigned to tdu must stay 12
		// bytes long to keep every later field at its position.
		tdu = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirror of ReadHeader. Any reorder here must be matched there, or every following block will
	/// be read from the wrong offset.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		StreamIO.fiq(writer, tdk);
		StreamIO.fiq(writer, tdl);
		StreamIO.fiq(writer, tdm);
		StreamIO.fiq(writer, tdn);
		StreamIO.fiq(writer, tdo);
		StreamIO.fiq(writer, tdp);
		StreamIO.fiq(writer, tdq);
		writer.Write(tdr);
		writer.Write(tds);
		writer.Write(tdt);
		writer.Write(tdu);
	}

	/// <summary>
	/// Reads the 26 raw bytes and the single fis value that follow tdv. Deserialize reads tdv
	/// between this block and ReadHeader, so the helper boundaries are not one contiguous run of
	/// fields.
	/// </summary>
	private void ReadHeaderTail(BinaryReader reader)
	{
		tdw = reader.ReadBytes(26);
		tdx = StreamIO.fis(reader);
	}

	/// <summary>
	/// Writes tdw as its whole array, so tdw must keep the 26-byte length ReadHeaderTail gave it.
	/// </summary>
	private void WriteHeaderTail(BinaryWriter writer)
	{
		writer.Write(tdw);
		StreamIO.fiq(writer, tdx);
	}

	/// <summary>
	/// Reads one fir value, an 8-byte raw run, eight four-byte ints and a 44-byte raw run: 8 + 32 +
	/// 44 = 84 bytes beyond whatever fir consumes.
	/// </summary>
	private void ReadLimits(BinaryReader reader)
	{
		// tdz is the only fir value in this block; WriteLimits passes it to fiq at the same slot.
		tdz = StreamIO.fir(reader);
		tea = reader.ReadBytes(8);
		teb = reader.ReadInt32();
		tec = reader.ReadInt32();
		ted = reader.ReadInt32();
		tee = reader.ReadInt32();
		tef = reader.ReadInt32();
		teg = reader.ReadInt32();
		teh = reader.ReadInt32();
		tei = reader.ReadInt32();
		tej = reader.ReadBytes(44);
	}

	/// <summary>
	/// Writes the same fields in ReadLimits order. tea and tej must stay 8 and 44 bytes long, since
	/// Write(byte[]) emits exactly the array's length.
	/// </summary>
	private void WriteLimits(BinaryWriter writer)
	{
		StreamIO.fiq(writer, tdz);
		writer.Write(tea);
		writer.Write(teb);
		writer.Write(tec);
		writer.Write(ted);
		writer.Write(tee);
		writer.Write(tef);
		writer.Write(teg);
		writer.Write(teh);
		writer.Write(tei);
		writer.Write(tej);
	}

	/// <summary>
	/// Reads the unconditional entry table: 186 consecutive fir values with nothing between them,
	/// present at every tdl. The 44 values that ShiftOffsets moves all come from this table.
	/// </summary>
	private void ReadEntries(BinaryReader reader)
	{
		tel = StreamIO.fir(reader);
		tem = StreamIO.fir(reader);
		ten = StreamIO.fir(reader);
		teo = StreamIO.fir(reader);
		tep = StreamIO.fir(reader);
		teq = StreamIO.fir(reader);
		ter = StreamIO.fir(reader);
		tes = StreamIO.fir(reader);
		tet = StreamIO.fir(reader);
		teu = StreamIO.fir(reader);
		tev = StreamIO.fir(reader);
		tew = StreamIO.fir(reader);
		tex = StreamIO.fir(reader);
		tey = StreamIO.fir(reader);
		tez = StreamIO.fir(reader);
		tfa = StreamIO.fir(reader);
		tfb = StreamIO.fir(reader);
		tfc = StreamIO.fir(reader);
		tfd = StreamIO.fir(reader);
		tfe = StreamIO.fir(reader);
		tff = StreamIO.fir(reader);
		tfg = StreamIO.fir(reader);
		tfh = StreamIO.fir(reader);
		tfi = StreamIO.fir(reader);
		tfj = StreamIO.fir(reader);
		tfk = StreamIO.fir(reader);
		tfl = StreamIO.fir(reader);
		tfm = StreamIO.fir(reader);
		tfn = StreamIO.fir(reader);
		tfo = StreamIO.fir(reader);
		tfp = StreamIO.fir(reader);
		tfq = StreamIO.fir(reader);
		tfr = StreamIO.fir(reader);
		tfs = StreamIO.fir(reader);
		tft = StreamIO.fir(reader);
		tfu = StreamIO.fir(reader);
		tfv = StreamIO.fir(reader);
		tfw = StreamIO.fir(reader);
		tfx = StreamIO.fir(reader);
		tfy = StreamIO.fir(reader);
		tfz = StreamIO.fir(reader);
		tga = StreamIO.fir(reader);
		tgb = StreamIO.fir(reader);
		tgc = StreamIO.fir(reader);
		tgd = StreamIO.fir(reader);
		tge = StreamIO.fir(reader);
		tgf = StreamIO.fir(reader);
		tgg = StreamIO.fir(reader);
		tgh = StreamIO.fir(reader);
		tgi = StreamIO.fir(reader);
		tgj = StreamIO.fir(reader);
		tgk = StreamIO.fir(reader);
		tgl = StreamIO.fir(reader);
		tgm = StreamIO.fir(reader);
		tgn = StreamIO.fir(reader);
		tgo = StreamIO.fir(reader);
		tgp = StreamIO.fir(reader);
		tgq = StreamIO.fir(reader);
		tgr = StreamIO.fir(reader);
		tgs = StreamIO.fir(reader);
		tgu = StreamIO.fir(reader);
		tgv = StreamIO.fir(reader);
		tgw = StreamIO.fir(reader);
		tgx = StreamIO.fir(reader);
		tgy = StreamIO.fir(reader);
		tgz = StreamIO.fir(reader);
		tha = StreamIO.fir(reader);
		thb = StreamIO.fir(reader);
		thc = StreamIO.fir(reader);
		thd = StreamIO.fir(reader);
		the = StreamIO.fir(reader);
		thf = StreamIO.fir(reader);
		thg = StreamIO.fir(reader);
		thh = StreamIO.fir(reader);
		thi = StreamIO.fir(reader);
		thj = StreamIO.fir(reader);
		thk = StreamIO.fir(reader);
		thl = StreamIO.fir(reader);
		thm = StreamIO.fir(reader);
		thn = StreamIO.fir(reader);
		tho = StreamIO.fir(reader);
		thp = StreamIO.fir(reader);
		thq = StreamIO.fir(reader);
		thr = StreamIO.fir(reader);
		ths = StreamIO.fir(reader);
		tht = StreamIO.fir(reader);
		thu = StreamIO.fir(reader);
		thv = StreamIO.fir(reader);
		thw = StreamIO.fir(reader);
		thx = StreamIO.fir(reader);
		thy = StreamIO.fir(reader);
		thz = StreamIO.fir(reader);
		tia = StreamIO.fir(reader);
		tib = StreamIO.fir(reader);
		tic = StreamIO.fir(reader);
		tid = StreamIO.fir(reader);
		tie = StreamIO.fir(reader);
		tif = StreamIO.fir(reader);
		tig = StreamIO.fir(reader);
		tih = StreamIO.fir(reader);
		tii = StreamIO.fir(reader);
		tij = StreamIO.fir(reader);
		tik = StreamIO.fir(reader);
		til = StreamIO.fir(reader);
		tim = StreamIO.fir(reader);
		tin = StreamIO.fir(reader);
		tio = StreamIO.fir(reader);
		tip = StreamIO.fir(reader);
		tiq = StreamIO.fir(reader);
		tir = StreamIO.fir(reader);
		tis = StreamIO.fir(reader);
		tit = StreamIO.fir(reader);
		tiu = StreamIO.fir(reader);
		tiv = StreamIO.fir(reader);
		tiw = StreamIO.fir(reader);
		tix = StreamIO.fir(reader);
		tiy = StreamIO.fir(reader);
		tiz = StreamIO.fir(reader);
		tja = StreamIO.fir(reader);
		tjb = StreamIO.fir(reader);
		tjc = StreamIO.fir(reader);
		tjd = StreamIO.fir(reader);
		tje = StreamIO.fir(reader);
		tjf = StreamIO.fir(reader);
		tjg = StreamIO.fir(reader);
		tjh = StreamIO.fir(reader);
		tji = StreamIO.fir(reader);
		tjj = StreamIO.fir(reader);
		tjk = StreamIO.fir(reader);
		tjl = StreamIO.fir(reader);
		tjm = StreamIO.fir(reader);
		tjn = StreamIO.fir(reader);
		tjo = StreamIO.fir(reader);
		tjp = StreamIO.fir(reader);
		tjq = StreamIO.fir(reader);
		tjr = StreamIO.fir(reader);
		tjs = StreamIO.fir(reader);
		tjt = StreamIO.fir(reader);
		tju = StreamIO.fir(reader);
		tjv = StreamIO.fir(reader);
		tjw = StreamIO.fir(reader);
		tjx = StreamIO.fir(reader);
		tjy = StreamIO.fir(reader);
		tjz = StreamIO.fir(reader);
		tka = StreamIO.fir(reader);
		tkb = StreamIO.fir(reader);
		tkc = StreamIO.fir(reader);
		tkd = StreamIO.fir(reader);
		tke = StreamIO.fir(reader);
		tkf = StreamIO.fir(reader);
		tkg = StreamIO.fir(reader);
		tkh = StreamIO.fir(reader);
		tki = StreamIO.fir(reader);
		tkj = StreamIO.fir(reader);
		tkk = StreamIO.fir(reader);
		tkl = StreamIO.fir(reader);
		tkm = StreamIO.fir(reader);
		privirel = StreamIO.fir(reader);
		tko = StreamIO.fir(reader);
		tkp = StreamIO.fir(reader);
		tkq = StreamIO.fir(reader);
		tkr = StreamIO.fir(reader);
		tks = StreamIO.fir(reader);
		tkt = StreamIO.fir(reader);
		tku = StreamIO.fir(reader);
		tkv = StreamIO.fir(reader);
		tkw = StreamIO.fir(reader);
		tkx = StreamIO.fir(reader);
		tky = StreamIO.fir(reader);
		tkz = StreamIO.fir(reader);
		tla = StreamIO.fir(reader);
		tlb = StreamIO.fir(reader);
		tlc = StreamIO.fir(reader);
		tld = StreamIO.fir(reader);
		tle = StreamIO.fir(reader);
		tlf = StreamIO.fir(reader);
		tlg = StreamIO.fir(reader);
		tlh = StreamIO.fir(reader);
		tli = StreamIO.fir(reader);
		tlj = StreamIO.fir(reader);
		tlk = StreamIO.fir(reader);
		tll = StreamIO.fir(reader);
		tlm = StreamIO.fir(reader);
		tln = StreamIO.fir(reader);
		tlo = StreamIO.fir(reader);
		tlp = StreamIO.fir(reader);
	}

	/// <summary>
	/// Writes the 186 entries in the identical order. Inserting, removing or swapping a line here
	/// without the same change in ReadEntries moves every later value into the wrong field on the
	/// next read.
	/// </summary>
	private void WriteEntries(BinaryWriter writer)
	{
		StreamIO.fiq(writer, tel);
		StreamIO.fiq(writer, tem);
		StreamIO.fiq(writer, ten);
		StreamIO.fiq(writer, teo);
		StreamIO.fiq(writer, tep);
		StreamIO.fiq(writer, teq);
		StreamIO.fiq(writer, ter);
		StreamIO.fiq(writer, tes);
		StreamIO.fiq(writer, tet);
		StreamIO.fiq(writer, teu);
		StreamIO.fiq(writer, tev);
		StreamIO.fiq(writer, tew);
		StreamIO.fiq(writer, tex);
		StreamIO.fiq(writer, tey);
		StreamIO.fiq(writer, tez);
		StreamIO.fiq(writer, tfa);
		StreamIO.fiq(writer, tfb);
		StreamIO.fiq(writer, tfc);
		StreamIO.fiq(writer, tfd);
		StreamIO.fiq(writer, tfe);
		StreamIO.fiq(writer, tff);
		StreamIO.fiq(writer, tfg);
		StreamIO.fiq(writer, tfh);
		StreamIO.fiq(writer, tfi);
		StreamIO.fiq(writer, tfj);
		StreamIO.fiq(writer, tfk);
		StreamIO.fiq(writer, tfl);
		StreamIO.fiq(writer, tfm);
		StreamIO.fiq(writer, tfn);
		StreamIO.fiq(writer, tfo);
		StreamIO.fiq(writer, tfp);
		StreamIO.fiq(writer, tfq);
		StreamIO.fiq(writer, tfr);
		StreamIO.fiq(writer, tfs);
		StreamIO.fiq(writer, tft);
		StreamIO.fiq(writer, tfu);
		StreamIO.fiq(writer, tfv);
		StreamIO.fiq(writer, tfw);
		StreamIO.fiq(writer, tfx);
		StreamIO.fiq(writer, tfy);
		StreamIO.fiq(writer, tfz);
		StreamIO.fiq(writer, tga);
		StreamIO.fiq(writer, tgb);
		StreamIO.fiq(writer, tgc);
		StreamIO.fiq(writer, tgd);
		StreamIO.fiq(writer, tge);
		StreamIO.fiq(writer, tgf);
		StreamIO.fiq(writer, tgg);
		StreamIO.fiq(writer, tgh);
		StreamIO.fiq(writer, tgi);
		StreamIO.fiq(writer, tgj);
		StreamIO.fiq(writer, tgk);
		StreamIO.fiq(writer, tgl);
		StreamIO.fiq(writer, tgm);
		StreamIO.fiq(writer, tgn);
		StreamIO.fiq(writer, tgo);
		StreamIO.fiq(writer, tgp);
		StreamIO.fiq(writer, tgq);
		StreamIO.fiq(writer, tgr);
		StreamIO.fiq(writer, tgs);
		StreamIO.fiq(writer, tgu);
		StreamIO.fiq(writer, tgv);
		StreamIO.fiq(writer, tgw);
		StreamIO.fiq(writer, tgx);
		StreamIO.fiq(writer, tgy);
		StreamIO.fiq(writer, tgz);
		StreamIO.fiq(writer, tha);
		StreamIO.fiq(writer, thb);
		StreamIO.fiq(writer, thc);
		StreamIO.fiq(writer, thd);
		StreamIO.fiq(writer, the);
		StreamIO.fiq(writer, thf);
		StreamIO.fiq(writer, thg);
		StreamIO.fiq(writer, thh);
		StreamIO.fiq(writer, thi);
		StreamIO.fiq(writer, thj);
		StreamIO.fiq(writer, thk);
		StreamIO.fiq(writer, thl);
		StreamIO.fiq(writer, thm);
		StreamIO.fiq(writer, thn);
		StreamIO.fiq(writer, tho);
		StreamIO.fiq(writer, thp);
		StreamIO.fiq(writer, thq);
		StreamIO.fiq(writer, thr);
		StreamIO.fiq(writer, ths);
		StreamIO.fiq(writer, tht);
		StreamIO.fiq(writer, thu);
		StreamIO.fiq(writer, thv);
		StreamIO.fiq(writer, thw);
		StreamIO.fiq(writer, thx);
		StreamIO.fiq(writer, thy);
		StreamIO.fiq(writer, thz);
		StreamIO.fiq(writer, tia);
		StreamIO.fiq(writer, tib);
		StreamIO.fiq(writer, tic);
		StreamIO.fiq(writer, tid);
		StreamIO.fiq(writer, tie);
		StreamIO.fiq(writer, tif);
		StreamIO.fiq(writer, tig);
		StreamIO.fiq(writer, tih);
		StreamIO.fiq(writer, tii);
		StreamIO.fiq(writer, tij);
		StreamIO.fiq(writer, tik);
		StreamIO.fiq(writer, til);
		StreamIO.fiq(writer, tim);
		StreamIO.fiq(writer, tin);
		StreamIO.fiq(writer, tio);
		StreamIO.fiq(writer, tip);
		StreamIO.fiq(writer, tiq);
		StreamIO.fiq(writer, tir);
		StreamIO.fiq(writer, tis);
		StreamIO.fiq(writer, tit);
		StreamIO.fiq(writer, tiu);
		StreamIO.fiq(writer, tiv);
		StreamIO.fiq(writer, tiw);
		StreamIO.fiq(writer, tix);
		StreamIO.fiq(writer, tiy);
		StreamIO.fiq(writer, tiz);
		StreamIO.fiq(writer, tja);
		StreamIO.fiq(writer, tjb);
		StreamIO.fiq(writer, tjc);
		StreamIO.fiq(writer, tjd);
		StreamIO.fiq(writer, tje);
		StreamIO.fiq(writer, tjf);
		StreamIO.fiq(writer, tjg);
		StreamIO.fiq(writer, tjh);
		StreamIO.fiq(writer, tji);
		StreamIO.fiq(writer, tjj);
		StreamIO.fiq(writer, tjk);
		StreamIO.fiq(writer, tjl);
		StreamIO.fiq(writer, tjm);
		StreamIO.fiq(writer, tjn);
		StreamIO.fiq(writer, tjo);
		StreamIO.fiq(writer, tjp);
		StreamIO.fiq(writer, tjq);
		StreamIO.fiq(writer, tjr);
		StreamIO.fiq(writer, tjs);
		StreamIO.fiq(writer, tjt);
		StreamIO.fiq(writer, tju);
		StreamIO.fiq(writer, tjv);
		StreamIO.fiq(writer, tjw);
		StreamIO.fiq(writer, tjx);
		StreamIO.fiq(writer, tjy);
		StreamIO.fiq(writer, tjz);
		StreamIO.fiq(writer, tka);
		StreamIO.fiq(writer, tkb);
		StreamIO.fiq(writer, tkc);
		StreamIO.fiq(writer, tkd);
		StreamIO.fiq(writer, tke);
		StreamIO.fiq(writer, tkf);
		StreamIO.fiq(writer, tkg);
		StreamIO.fiq(writer, tkh);
		StreamIO.fiq(writer, tki);
		StreamIO.fiq(writer, tkj);
		StreamIO.fiq(writer, tkk);
		StreamIO.fiq(writer, tkl);
		StreamIO.fiq(writer, tkm);
		StreamIO.fiq(writer, privirel);
		StreamIO.fiq(writer, tko);
		StreamIO.fiq(writer, tkp);
		StreamIO.fiq(writer, tkq);
		StreamIO.fiq(writer, tkr);
		StreamIO.fiq(writer, tks);
		StreamIO.fiq(writer, tkt);
		StreamIO.fiq(writer, tku);
		StreamIO.fiq(writer, tkv);
		StreamIO.fiq(writer, tkw);
		StreamIO.fiq(writer, tkx);
		StreamIO.fiq(writer, tky);
		StreamIO.fiq(writer, tkz);
		StreamIO.fiq(writer, tla);
		StreamIO.fiq(writer, tlb);
		StreamIO.fiq(writer, tlc);
		StreamIO.fiq(writer, tld);
		StreamIO.fiq(writer, tle);
		StreamIO.fiq(writer, tlf);
		StreamIO.fiq(writer, tlg);
		StreamIO.fiq(writer, tlh);
		StreamIO.fiq(writer, tli);
		StreamIO.fiq(writer, tlj);
		StreamIO.fiq(writer, tlk);
		StreamIO.fiq(writer, tll);
		StreamIO.fiq(writer, tlm);
		StreamIO.fiq(writer, tln);
		StreamIO.fiq(writer, tlo);
		StreamIO.fiq(writer, tlp);
	}

	/// <summary>
	/// Reads 30 more fir values, present only when tdl is at least 217.
	/// </summary>
	private void ReadEntries217(BinaryReader reader)
	{
		tlq = StreamIO.fir(reader);
		tlr = StreamIO.fir(reader);
		tls = StreamIO.fir(reader);
		tlt = StreamIO.fir(reader);
		tlu = StreamIO.fir(reader);
		tlv = StreamIO.fir(reader);
		tlw = StreamIO.fir(reader);
		tlx = StreamIO.fir(reader);
		tly = StreamIO.fir(reader);
		tlz = StreamIO.fir(reader);
		tma = StreamIO.fir(reader);
		tmb = StreamIO.fir(reader);
		tmc = StreamIO.fir(reader);
		tmd = StreamIO.fir(reader);
		tme = StreamIO.fir(reader);
		tmf = StreamIO.fir(reader);
		tmg = StreamIO.fir(reader);
		tmh = StreamIO.fir(reader);
		tmi = StreamIO.fir(reader);
		tmj = StreamIO.fir(reader);
		tmk = StreamIO.fir(reader);
		tml = StreamIO.fir(reader);
		tmm = StreamIO.fir(reader);
		tmn = StreamIO.fir(reader);
		tmo = StreamIO.fir(reader);
		tmp = StreamIO.fir(reader);
		tmq = StreamIO.fir(reader);
		tmr = StreamIO.fir(reader);
		tms = StreamIO.fir(reader);
		tmt = StreamIO.fir(reader);
	}

	/// <summary>
	/// Mirror of ReadEntries217. Serialize calls it under the same tdl test, so the block is
	/// written exactly when a reader expects it.
	/// </summary>
	private void WriteEntries217(BinaryWriter writer)
	{
		StreamIO.fiq(writer, tlq);
		StreamIO.fiq(writer, tlr);
		StreamIO.fiq(writer, tls);
		StreamIO.fiq(writer, tlt);
		StreamIO.fiq(writer, tlu);
		StreamIO.fiq(writer, tlv);
		StreamIO.fiq(writer, tlw);
		StreamIO.fiq(writer, tlx);
		StreamIO.fiq(writer, tly);
		StreamIO.fiq(writer, tlz);
		StreamIO.fiq(writer, tma);
		StreamIO.fiq(writer, tmb);
		StreamIO.fiq(writer, tmc);
		StreamIO.fiq(writer, tmd);
		StreamIO.fiq(writer, tme);
		StreamIO.fiq(writer, tmf);
		StreamIO.fiq(writer, tmg);
		StreamIO.fiq(writer, tmh);
		StreamIO.fiq(writer, tmi);
		StreamIO.fiq(writer, tmj);
		StreamIO.fiq(writer, tmk);
		StreamIO.fiq(writer, tml);
		StreamIO.fiq(writer, tmm);
		StreamIO.fiq(writer, tmn);
		StreamIO.fiq(writer, tmo);
		StreamIO.fiq(writer, tmp);
		StreamIO.fiq(writer, tmq);
		StreamIO.fiq(writer, tmr);
		StreamIO.fiq(writer, tms);
		StreamIO.fiq(writer, tmt);
	}

	/// <summary>
	/// Reads 56 fir values for records with tdl of at least 257. They follow the 217 block, which
	/// is always present at such a tdl because the gates add up.
	/// </summary>
	private void ReadEntries257(BinaryReader reader)
	{
		tmu = StreamIO.fir(reader);
		tmv = StreamIO.fir(reader);
		tmw = StreamIO.fir(reader);
		tmx = StreamIO.fir(reader);
		tmy = StreamIO.fir(reader);
		tmz = StreamIO.fir(reader);
		tna = StreamIO.fir(reader);
		tnb = StreamIO.fir(reader);
		tnc = StreamIO.fir(reader);
		tnd = StreamIO.fir(reader);
		tne = StreamIO.fir(reader);
		tnf = StreamIO.fir(reader);
		tng = StreamIO.fir(reader);
		tnh = StreamIO.fir(reader);
		tni = StreamIO.fir(reader);
		tnj = StreamIO.fir(reader);
		tnk = StreamIO.fir(reader);
		tnl = StreamIO.fir(reader);
		tnm = StreamIO.fir(reader);
		tnn = StreamIO.fir(reader);
		tno = StreamIO.fir(reader);
		tnp = StreamIO.fir(reader);
		tnq = StreamIO.fir(reader);
		tnr = StreamIO.fir(reader);
		tns = StreamIO.fir(reader);
		tnt = StreamIO.fir(reader);
		tnu = StreamIO.fir(reader);
		tnv = StreamIO.fir(reader);
		tnw = StreamIO.fir(reader);
		tnx = StreamIO.fir(reader);
		tny = StreamIO.fir(reader);
		tnz = StreamIO.fir(reader);
		toa = StreamIO.fir(reader);
		tob = StreamIO.fir(reader);
		toc = StreamIO.fir(reader);
		tod = StreamIO.fir(reader);
		toe = StreamIO.fir(reader);
		tof = StreamIO.fir(reader);
		tog = StreamIO.fir(reader);
		toh = StreamIO.fir(reader);
		toi = StreamIO.fir(reader);
		toj = StreamIO.fir(reader);
		tok = StreamIO.fir(reader);
		tol = StreamIO.fir(reader);
		tom = StreamIO.fir(reader);
		ton = StreamIO.fir(reader);
		too = StreamIO.fir(reader);
		toq = StreamIO.fir(reader);
		tor = StreamIO.fir(reader);
		tos = StreamIO.fir(reader);
		tot = StreamIO.fir(reader);
		tou = StreamIO.fir(reader);
		tov = StreamIO.fir(reader);
		tow = StreamIO.fir(reader);
		tox = StreamIO.fir(reader);
		toy = StreamIO.fir(reader);
	}

	/// <summary>
	/// Writes the 56 values of ReadEntries257 in the same order they were read.
	/// </summary>
	private void WriteEntries257(BinaryWriter writer)
	{
		StreamIO.fiq(writer, tmu);
		StreamIO.fiq(writer, tmv);
		StreamIO.fiq(writer, tmw);
		StreamIO.fiq(writer, tmx);
		StreamIO.fiq(writer, tmy);
		StreamIO.fiq(writer, tmz);
		StreamIO.fiq(writer, tna);
		StreamIO.fiq(writer, tnb);
		StreamIO.fiq(writer, tnc);
		StreamIO.fiq(writer, tnd);
		StreamIO.fiq(writer, tne);
		StreamIO.fiq(writer, tnf);
		StreamIO.fiq(writer, tng);
		StreamIO.fiq(writer, tnh);
		StreamIO.fiq(writer, tni);
		StreamIO.fiq(writer, tnj);
		StreamIO.fiq(writer, tnk);
		StreamIO.fiq(writer, tnl);
		StreamIO.fiq(writer, tnm);
		StreamIO.fiq(writer, tnn);
		StreamIO.fiq(writer, tno);
		StreamIO.fiq(writer, tnp);
		StreamIO.fiq(writer, tnq);
		StreamIO.fiq(writer, tnr);
		StreamIO.fiq(writer, tns);
		StreamIO.fiq(writer, tnt);
		StreamIO.fiq(writer, tnu);
		StreamIO.fiq(writer, tnv);
		StreamIO.fiq(writer, tnw);
		StreamIO.fiq(writer, tnx);
		StreamIO.fiq(writer, tny);
		StreamIO.fiq(writer, tnz);
		StreamIO.fiq(writer, toa);
		StreamIO.fiq(writer, tob);
		StreamIO.fiq(writer, toc);
		StreamIO.fiq(writer, tod);
		StreamIO.fiq(writer, toe);
		StreamIO.fiq(writer, tof);
		StreamIO.fiq(writer, tog);
		StreamIO.fiq(writer, toh);
		StreamIO.fiq(writer, toi);
		StreamIO.fiq(writer, toj);
		StreamIO.fiq(writer, tok);
		StreamIO.fiq(writer, tol);
		StreamIO.fiq(writer, tom);
		StreamIO.fiq(writer, ton);
		StreamIO.fiq(writer, too);
		StreamIO.fiq(writer, toq);
		StreamIO.fiq(writer, tor);
		StreamIO.fiq(writer, tos);
		StreamIO.fiq(writer, tot);
		StreamIO.fiq(writer, tou);
		StreamIO.fiq(writer, tov);
		StreamIO.fiq(writer, tow);
		StreamIO.fiq(writer, tox);
		StreamIO.fiq(writer, toy);
	}

	/// <summary>
	/// Reads a further 56 fir values for tdl of at least 268, placed after the 257 block.
	/// </summary>
	private void ReadEntries268(BinaryReader reader)
	{
		toz = StreamIO.fir(reader);
		tpa = StreamIO.fir(reader);
		tpb = StreamIO.fir(reader);
		tpc = StreamIO.fir(reader);
		tpd = StreamIO.fir(reader);
		tpe = StreamIO.fir(reader);
		tpf = StreamIO.fir(reader);
		tpg = StreamIO.fir(reader);
		tph = StreamIO.fir(reader);
		tpi = StreamIO.fir(reader);
		tpj = StreamIO.fir(reader);
		tpk = StreamIO.fir(reader);
		tpl = StreamIO.fir(reader);
		tpm = StreamIO.fir(reader);
		tpn = StreamIO.fir(reader);
		tpo = StreamIO.fir(reader);
		tpp = StreamIO.fir(reader);
		tpq = StreamIO.fir(reader);
		tpr = StreamIO.fir(reader);
		tps = StreamIO.fir(reader);
		tpt = StreamIO.fir(reader);
		tpu = StreamIO.fir(reader);
		tpv = StreamIO.fir(reader);
		tpw = StreamIO.fir(reader);
		tpx = StreamIO.fir(reader);
		tpy = StreamIO.fir(reader);
		tpz = StreamIO.fir(reader);
		tqa = StreamIO.fir(reader);
		tqb = StreamIO.fir(reader);
		tqc = StreamIO.fir(reader);
		tqd = StreamIO.fir(reader);
		tqe = StreamIO.fir(reader);
		tqf = StreamIO.fir(reader);
		tqg = StreamIO.fir(reader);
		tqh = StreamIO.fir(reader);
		tqi = StreamIO.fir(reader);
		tqj = StreamIO.fir(reader);
		tqk = StreamIO.fir(reader);
		tql = StreamIO.fir(reader);
		tqm = StreamIO.fir(reader);
		tqn = StreamIO.fir(reader);
		tqo = StreamIO.fir(reader);
		tqp = StreamIO.fir(reader);
		tqq = StreamIO.fir(reader);
		tqr = StreamIO.fir(reader);
		tqs = StreamIO.fir(reader);
		tqt = StreamIO.fir(reader);
		tqu = StreamIO.fir(reader);
		tqv = StreamIO.fir(reader);
		tqw = StreamIO.fir(reader);
		tqx = StreamIO.fir(reader);
		tqy = StreamIO.fir(reader);
		tqz = StreamIO.fir(reader);
		tra = StreamIO.fir(reader);
		trb = StreamIO.fir(reader);
		trd = StreamIO.fir(reader);
	}

	/// <summary>
	/// Writes the 268-block values in read order; a mismatch here would only show with records
	/// whose tdl is at least 268.
	/// </summary>
	private void WriteEntries268(BinaryWriter writer)
	{
		StreamIO.fiq(writer, toz);
		StreamIO.fiq(writer, tpa);
		StreamIO.fiq(writer, tpb);
		StreamIO.fiq(writer, tpc);
		StreamIO.fiq(writer, tpd);
		StreamIO.fiq(writer, tpe);
		StreamIO.fiq(writer, tpf);
		StreamIO.fiq(writer, tpg);
		StreamIO.fiq(writer, tph);
		StreamIO.fiq(writer, tpi);
		StreamIO.fiq(writer, tpj);
		StreamIO.fiq(writer, tpk);
		StreamIO.fiq(writer, tpl);
		StreamIO.fiq(writer, tpm);
		StreamIO.fiq(writer, tpn);
		StreamIO.fiq(writer, tpo);
		StreamIO.fiq(writer, tpp);
		StreamIO.fiq(writer, tpq);
		StreamIO.fiq(writer, tpr);
		StreamIO.fiq(writer, tps);
		StreamIO.fiq(writer, tpt);
		StreamIO.fiq(writer, tpu);
		StreamIO.fiq(writer, tpv);
		StreamIO.fiq(writer, tpw);
		StreamIO.fiq(writer, tpx);
		StreamIO.fiq(writer, tpy);
		StreamIO.fiq(writer, tpz);
		StreamIO.fiq(writer, tqa);
		StreamIO.fiq(writer, tqb);
		StreamIO.fiq(writer, tqc);
		StreamIO.fiq(writer, tqd);
		StreamIO.fiq(writer, tqe);
		StreamIO.fiq(writer, tqf);
		StreamIO.fiq(writer, tqg);
		StreamIO.fiq(writer, tqh);
		StreamIO.fiq(writer, tqi);
		StreamIO.fiq(writer, tqj);
		StreamIO.fiq(writer, tqk);
		StreamIO.fiq(writer, tql);
		StreamIO.fiq(writer, tqm);
		StreamIO.fiq(writer, tqn);
		StreamIO.fiq(writer, tqo);
		StreamIO.fiq(writer, tqp);
		StreamIO.fiq(writer, tqq);
		StreamIO.fiq(writer, tqr);
		StreamIO.fiq(writer, tqs);
		StreamIO.fiq(writer, tqt);
		StreamIO.fiq(writer, tqu);
		StreamIO.fiq(writer, tqv);
		StreamIO.fiq(writer, tqw);
		StreamIO.fiq(writer, tqx);
		StreamIO.fiq(writer, tqy);
		StreamIO.fiq(writer, tqz);
		StreamIO.fiq(writer, tra);
		StreamIO.fiq(writer, trb);
		StreamIO.fiq(writer, trd);
	}

	/// <summary>
	/// Keeps the last block as 152 raw bytes without interpreting them, read only when tdl is at
	/// least 274.
	/// </summary>
	private void ReadExtension274(BinaryReader reader)
	{
		tre = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes tre whole, so tre must hold the 152 bytes to emit whenever tdl is at least 274,
	/// including when tdl was raised after reading a record with a smaller tdl.
	/// </summary>
	private void WriteExtension274(BinaryWriter writer)
	{
		writer.Write(tre);
	}

	/// <summary>
	/// Fills every field in stream order. The fixed part runs header, tdv, header tail, tdy,
	/// limits, tek and the 186-entry table; after that, tdl decides how many optional blocks
	/// follow.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		ReadHeader(reader);
		// tdv, tdy and tek are single fis values read between helper blocks; Serialize writes them
		// at the same points.
		tdv = StreamIO.fis(reader);
		ReadHeaderTail(reader);
		tdy = StreamIO.fis(reader);
		ReadLimits(reader);
		tek = StreamIO.fis(reader);
		ReadEntries(reader);
		// The gates are independent ifs with rising thresholds, so they add up. tdl = 260 reads
		// the 217 and 257 blocks (30 + 56 fir values) and skips 268 and 274; tdl = 216 reads none;
		// tdl = 274 reads all four. The blocks are read in this order because that is the order in
		// which they sit in the stream.
		if (tdl >= 217)
		{
			ReadEntries217(reader);
		}
		if (tdl >= 257)
		{
			ReadEntries257(reader);
		}
		if (tdl >= 268)
		{
			ReadEntries268(reader);
		}
		if (tdl >= 274)
		{
			ReadExtension274(reader);
		}
	}

	/// <summary>
	/// Emits the fields in exactly Deserialize's order and under the same tdl tests, but uses the
	/// current tdl rather than the one first read. Changing tdl before calling this changes which
	/// optional blocks are written, and the fields of any newly included block must already hold
	/// the values to write.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		// WriteHeader must come first so that tdl lands second in the stream, where Deserialize
		// reads it before deciding any optional block.
		WriteHeader(writer);
		StreamIO.fiq(writer, tdv);
		WriteHeaderTail(writer);
		StreamIO.fiq(writer, tdy);
		WriteLimits(writer);
		StreamIO.fiq(writer, tek);
		WriteEntries(writer);
		// These are the same cumulative thresholds as in Deserialize. Example: tdl = 270 writes
		// the 217, 257 and 268 blocks but not the 152-byte extension.
		if (tdl >= 217)
		{
			WriteEntries217(writer);
		}
		if (tdl >= 257)
		{
			WriteEntries257(writer);
		}
		if (tdl >= 268)
		{
			WriteEntries268(writer);
		}
		if (tdl >= 274)
		{
			WriteExtension274(writer);
		}
	}

	/// <summary>
	/// Adds delta to each of 44 entry-table values that is strictly greater than position and
	/// leaves the rest as they are; header values and the optional blocks are not touched. Example:
	/// position = 1000, delta = 64: tfl = 1200 becomes 1264, while tfl = 1000 and tfl = 0 stay put.
	/// A negative delta moves the same values down instead.
	/// </summary>
	public void ShiftOffsets(long position, long delta)
	{
		// The comparison is strict, so a value equal to position counts as lying before it. Zero
		// values stay unchanged while position is not negative, but with position = -1 a zero
		// passes 0 > -1 and is moved too.
		if (tfl > position)
		{
			tfl += delta;
		}
		if (tii > position)
		{
			tii += delta;
		}
		if (tfx > position)
		{
			tfx += delta;
		}
		if (tie > position)
		{
			tie += delta;
		}
		if (tfv > position)
		{
			tfv += delta;
		}
		if (tft > position)
		{
			tft += delta;
		}
		if (tja > position)
		{
			tja += delta;
		}
		if (tfz > position)
		{
			tfz += delta;
		}
		if (tfr > position)
		{
			tfr += delta;
		}
		if (tiw > position)
		{
			tiw += delta;
		}
		if (tla > position)
		{
			tla += delta;
		}
		if (ths > position)
		{
			ths += delta;
		}
		if (thu > position)
		{
			thu += delta;
		}
		if (tgd > position)
		{
			tgd += delta;
		}
		if (tgf > position)
		{
			tgf += delta;
		}
		if (tis > position)
		{
			tis += delta;
		}
		if (thq > position)
		{
			thq += delta;
		}
		if (tho > position)
		{
			tho += delta;
		}
		if (thi > position)
		{
			thi += delta;
		}
		if (tgb > position)
		{
			tgb += delta;
		}
		if (tju > position)
		{
			tju += delta;
		}
		if (tjg > position)
		{
			tjg += delta;
		}
		if (tiq > position)
		{
			tiq += delta;
		}
		if (tke > position)
		{
			tke += delta;
		}
		if (tky > position)
		{
			tky += delta;
		}
		if (tio > position)
		{
			tio += delta;
		}
		if (tim > position)
		{
			tim += delta;
		}
		if (tka > position)
		{
			tka += delta;
		}
		if (tlm > position)
		{
			tlm += delta;
		}
		if (tgh > position)
		{
			tgh += delta;
		}
		if (tjw > position)
		{
			tjw += delta;
		}
		if (tjc > position)
		{
			tjc += delta;
		}
		if (tgn > position)
		{
			tgn += delta;
		}
		if (tgr > position)
		{
			tgr += delta;
		}
		if (tgp > position)
		{
			tgp += delta;
		}
		if (tgl > position)
		{
			tgl += delta;
		}
		if (tgu > position)
		{
			tgu += delta;
		}
		if (tha > position)
		{
			tha += delta;
		}
		if (thw > position)
		{
			thw += delta;
		}
		if (tik > position)
		{
			tik += delta;
		}
		if (tfp > position)
		{
			tfp += delta;
		}
		if (tgw > position)
		{
			tgw += delta;
		}
		if (tgy > position)
		{
			tgy += delta;
		}
		// tgj, like the other 43, is tested against position and not against any value shifted
		// earlier, so the checks are independent and one call moves every qualifying value by the
		// same delta whatever order the checks run in.
		if (tgj > position)
		{
			tgj += delta;
		}
	}
}
