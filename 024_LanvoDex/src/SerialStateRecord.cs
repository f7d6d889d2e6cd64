/*
 * Reads and writes one fixed-layout binary record as a SerializableBase subclass. Deserialize and
 * Serialize walk the same sequence of paired private readers and writers, so a record that is read
 * and written back keeps its byte layout. The layout is a base block, then three single values
 * each followed by a block, then a long run of values read with esp, and finally up to four
 * trailing blocks. Whether each trailing block is present depends on ggv, the second value
 * ReadBase loads. IsExtended exposes one bit of ggz, and AdvanceTimers shifts a subset of the
 * esp-read values that lie beyond a given position.
 */
using System.IO;

internal partial class SerialStateRecord : SerializableBase
{
	/// <summary>
	/// Flag stored as bit 0x200 (decimal 512) inside ggz, so it is saved and loaded with ggz and
	/// needs no field of its own in the stream.
	/// </summary>
	public bool IsExtended
	{
		get
		{
			// Masking leaves only bit 9, so the result is 512 when the bit is set and 0 otherwise.
			// For example, ggz = 0x0203 gives 0x0200 and returns true, while ggz = 0x0003 returns
			// false.
			return (ggz & 0x200) == 512;
		}
		set
		{
			if (value)
			{
				// Setting ORs the bit in, so the other bits of ggz keep their values.
				ggz |= 0x200;
				return;
			}
			// Clearing ANDs with the complement of 0x200 within the low 16 bits. For example,
			// 0x0203 becomes 0x0003.
			ggz &= 0xFDFF;
		}
	}

	/// <summary>
	/// Loads the leading block in a fixed order that WriteBase must mirror exactly. Seven esq
	/// values come first, then a 32-bit integer, two single bytes and a 12-byte array. A stream
	/// that ends early makes the BinaryReader calls throw EndOfStreamException, except for
	/// ReadBytes, which returns a shorter array instead.
	/// </summary>
	private void ReadBase(BinaryReader A_0)
	{
		ggu = BinaryHelper.esq(A_0);
		// ggv is the value Deserialize and Serialize compare against 217, 257, 268 and 274 to
		// decide which trailing blocks exist. It must be read here, before any of those
		// comparisons run.
		ggv = BinaryHelper.esq(A_0);
		ggw = BinaryHelper.esq(A_0);
		ggx = BinaryHelper.esq(A_0);
		ggy = BinaryHelper.esq(A_0);
		ggz = BinaryHelper.esq(A_0);
		gha = BinaryHelper.esq(A_0);
		ghb = A_0.ReadInt32();
		ghc = A_0.ReadByte();
		ghd = A_0.ReadByte();
		// ReadBytes can return fewer than 12 bytes at end of stream. WriteBase then writes back
		// only what was read, so the round trip stays consistent with the truncated input.
		ghe = A_0.ReadBytes(12);
	}

	/// <summary>
	/// Writes the leading block in exactly the order ReadBase reads it. eso is the write
	/// counterpart to esq here, so the two lists must be edited together, or every later field is
	/// read at a shifted position.
	/// </summary>
	private void WriteBase(BinaryWriter A_0)
	{
		BinaryHelper.eso(A_0, ggu);
		BinaryHelper.eso(A_0, ggv);
		BinaryHelper.eso(A_0, ggw);
		BinaryHelper.eso(A_0, ggx);
		BinaryHelper.eso(A_0, ggy);
		BinaryHelper.eso(A_0, ggz);
		BinaryHelper.eso(A_0, gha);
		A_0.Write(ghb);
		A_0.Write(ghc);
		A_0.Write(ghd);
		// The whole ghe array is written with no length prefix. It has to keep the 12 bytes that
		// ReadBase expects, or the following fields will be misaligned on the next read.
		A_0.Write(ghe);
	}

	/// <summary>
	/// Reads a raw 26-byte array followed by one esq value. Deserialize calls it right after ghf.
	/// </summary>
	private void ReadShortBlock(BinaryReader A_0)
	{
		ghg = A_0.ReadBytes(26);
		ghh = BinaryHelper.esq(A_0);
	}

	/// <summary>
	/// Writes the counterpart of ReadShortBlock. ghg is written unprefixed, so its length must stay
	/// 26 to round-trip.
	/// </summary>
	private void WriteShortBlock(BinaryWriter A_0)
	{
		A_0.Write(ghg);
		BinaryHelper.eso(A_0, ghh);
	}

	/// <summary>
	/// Reads one esp value, an 8-byte array, eight 32-bit integers and a 44-byte array, in that
	/// order. That comes to 8 + 32 + 44 = 84 bytes beyond whatever esp consumes.
	/// </summary>
	private void ReadLongBlock(BinaryReader A_0)
	{
		ghj = BinaryHelper.esp(A_0);
		ghk = A_0.ReadBytes(8);
		ghl = A_0.ReadInt32();
		ghm = A_0.ReadInt32();
		ghn = A_0.ReadInt32();
		gho = A_0.ReadInt32();
		ghp = A_0.ReadInt32();
		ghq = A_0.ReadInt32();
		ghr = A_0.ReadInt32();
		ghs = A_0.ReadInt32();
		// The trailing 44 bytes are kept as an opaque array and handed back unchanged by
		// WriteLongBlock.
		ght = A_0.ReadBytes(44);
	}

	/// <summary>
	/// Mirrors ReadLongBlock field for field. The byte arrays ghk and ght must keep lengths 8 and
	/// 44 for the layout to survive a round trip.
	/// </summary>
	private void WriteLongBlock(BinaryWriter A_0)
	{
		BinaryHelper.eso(A_0, ghj);
		A_0.Write(ghk);
		A_0.Write(ghl);
		A_0.Write(ghm);
		A_0.Write(ghn);
		A_0.Write(gho);
		A_0.Write(ghp);
		A_0.Write(ghq);
		A_0.Write(ghr);
		A_0.Write(ghs);
		A_0.Write(ght);
	}

	/// <summary>
	/// Reads the main run of esp values, one after another, into the fields from ghv to goz; the
	/// name gid does not appear in the sequence. This block is always present, whatever ggv holds,
	/// and AdvanceTimers adjusts only fields drawn from it.
	/// </summary>
	private void ReadOffsets(BinaryReader A_0)
	{
		ghv = BinaryHelper.esp(A_0);
		ghw = BinaryHelper.esp(A_0);
		ghx = BinaryHelper.esp(A_0);
		ghy = BinaryHelper.esp(A_0);
		ghz = BinaryHelper.esp(A_0);
		gia = BinaryHelper.esp(A_0);
		gib = BinaryHelper.esp(A_0);
		gic = BinaryHelper.esp(A_0);
		gie = BinaryHelper.esp(A_0);
		gif = BinaryHelper.esp(A_0);
		gig = BinaryHelper.esp(A_0);
		gih = BinaryHelper.esp(A_0);
		gii = BinaryHelper.esp(A_0);
		gij = BinaryHelper.esp(A_0);
		gik = BinaryHelper.esp(A_0);
		gil = BinaryHelper.esp(A_0);
		gim = BinaryHelper.esp(A_0);
		gin = BinaryHelper.esp(A_0);
		gio = BinaryHelper.esp(A_0);
		gip = BinaryHelper.esp(A_0);
		giq = BinaryHelper.esp(A_0);
		gir = BinaryHelper.esp(A_0);
		gis = BinaryHelper.esp(A_0);
		git = BinaryHelper.esp(A_0);
		giu = BinaryHelper.esp(A_0);
		giv = BinaryHelper.esp(A_0);
		giw = BinaryHelper.esp(A_0);
		gix = BinaryHelper.esp(A_0);
		giy = BinaryHelper.esp(A_0);
		giz = BinaryHelper.esp(A_0);
		gja = BinaryHelper.esp(A_0);
		gjb = BinaryHelper.esp(A_0);
		gjc = BinaryHelper.esp(A_0);
		gjd = BinaryHelper.esp(A_0);
		gje = BinaryHelper.esp(A_0);
		gjf = BinaryHelper.esp(A_0);
		gjg = BinaryHelper.esp(A_0);
		gjh = BinaryHelper.esp(A_0);
		gji = BinaryHelper.esp(A_0);
		gjj = BinaryHelper.esp(A_0);
		gjk = BinaryHelper.esp(A_0);
		gjl = BinaryHelper.esp(A_0);
		gjm = BinaryHelper.esp(A_0);
		gjn = BinaryHelper.esp(A_0);
		gjo = BinaryHelper.esp(A_0);
		gjp = BinaryHelper.esp(A_0);
		gjq = BinaryHelper.esp(A_0);
		gjr = BinaryHelper.esp(A_0);
		gjs = BinaryHelper.esp(A_0);
		gjt = BinaryHelper.esp(A_0);
		gju = BinaryHelper.esp(A_0);
		gjv = BinaryHelper.esp(A_0);
		gjw = BinaryHelper.esp(A_0);
		gjx = BinaryHelper.esp(A_0);
		gjy = BinaryHelper.esp(A_0);
		gjz = BinaryHelper.esp(A_0);
		gka = BinaryHelper.esp(A_0);
		gkb = BinaryHelper.esp(A_0);
		gkc = BinaryHelper.esp(A_0);
		gkd = BinaryHelper.esp(A_0);
		gke = BinaryHelper.esp(A_0);
		gkf = BinaryHelper.esp(A_0);
		gkg = BinaryHelper.esp(A_0);
		gkh = BinaryHelper.esp(A_0);
		gki = BinaryHelper.esp(A_0);
		gkj = BinaryHelper.esp(A_0);
		gkk = BinaryHelper.esp(A_0);
		gkl = BinaryHelper.esp(A_0);
		gkm = BinaryHelper.esp(A_0);
		gkn = BinaryHelper.esp(A_0);
		gko = BinaryHelper.esp(A_0);
		gkp = BinaryHelper.esp(A_0);
		gkq = BinaryHelper.esp(A_0);
		gkr = BinaryHelper.esp(A_0);
		gks = BinaryHelper.esp(A_0);
		gkt = BinaryHelper.esp(A_0);
		gku = BinaryHelper.esp(A_0);
		gkv = BinaryHelper.esp(A_0);
		gkw = BinaryHelper.esp(A_0);
		gkx = BinaryHelper.esp(A_0);
		gky = BinaryHelper.esp(A_0);
		gkz = BinaryHelper.esp(A_0);
		gla = BinaryHelper.esp(A_0);
		glb = BinaryHelper.esp(A_0);
		glc = BinaryHelper.esp(A_0);
		gld = BinaryHelper.esp(A_0);
		gle = BinaryHelper.esp(A_0);
		glf = BinaryHelper.esp(A_0);
		glg = BinaryHelper.esp(A_0);
		glh = BinaryHelper.esp(A_0);
		gli = BinaryHelper.esp(A_0);
		glj = BinaryHelper.esp(A_0);
		glk = BinaryHelper.esp(A_0);
		gll = BinaryHelper.esp(A_0);
		glm = BinaryHelper.esp(A_0);
		gln = BinaryHelper.esp(A_0);
		glo = BinaryHelper.esp(A_0);
		glp = BinaryHelper.esp(A_0);
		glq = BinaryHelper.esp(A_0);
		glr = BinaryHelper.esp(A_0);
		gls = BinaryHelper.esp(A_0);
		glt = BinaryHelper.esp(A_0);
		glu = BinaryHelper.esp(A_0);
		glv = BinaryHelper.esp(A_0);
		glw = BinaryHelper.esp(A_0);
		glx = BinaryHelper.esp(A_0);
		gly = BinaryHelper.esp(A_0);
		glz = BinaryHelper.esp(A_0);
		gma = BinaryHelper.esp(A_0);
		gmb = BinaryHelper.esp(A_0);
		gmc = BinaryHelper.esp(A_0);
		gmd = BinaryHelper.esp(A_0);
		gme = BinaryHelper.esp(A_0);
		gmf = BinaryHelper.esp(A_0);
		gmg = BinaryHelper.esp(A_0);
		gmh = BinaryHelper.esp(A_0);
		gmi = BinaryHelper.esp(A_0);
		gmj = BinaryHelper.esp(A_0);
		gmk = BinaryHelper.esp(A_0);
		gml = BinaryHelper.esp(A_0);
		gmm = BinaryHelper.esp(A_0);
		gmn = BinaryHelper.esp(A_0);
		gmo = BinaryHelper.esp(A_0);
		gmp = BinaryHelper.esp(A_0);
		gmq = BinaryHelper.esp(A_0);
		gmr = BinaryHelper.esp(A_0);
		gms = BinaryHelper.esp(A_0);
		gmt = BinaryHelper.esp(A_0);
		gmu = BinaryHelper.esp(A_0);
		gmv = BinaryHelper.esp(A_0);
		gmw = BinaryHelper.esp(A_0);
		gmx = BinaryHelper.esp(A_0);
		gmy = BinaryHelper.esp(A_0);
		gmz = BinaryHelper.esp(A_0);
		gna = BinaryHelper.esp(A_0);
		gnb = BinaryHelper.esp(A_0);
		gnc = BinaryHelper.esp(A_0);
		gnd = BinaryHelper.esp(A_0);
		gne = BinaryHelper.esp(A_0);
		gnf = BinaryHelper.esp(A_0);
		gng = BinaryHelper.esp(A_0);
		gnh = BinaryHelper.esp(A_0);
		gni = BinaryHelper.esp(A_0);
		gnj = BinaryHelper.esp(A_0);
		gnk = BinaryHelper.esp(A_0);
		gnl = BinaryHelper.esp(A_0);
		gnm = BinaryHelper.esp(A_0);
		gnn = BinaryHelper.esp(A_0);
		gno = BinaryHelper.esp(A_0);
		gnp = BinaryHelper.esp(A_0);
		gnq = BinaryHelper.esp(A_0);
		gnr = BinaryHelper.esp(A_0);
		gns = BinaryHelper.esp(A_0);
		gnt = BinaryHelper.esp(A_0);
		gnu = BinaryHelper.esp(A_0);
		gnv = BinaryHelper.esp(A_0);
		gnw = BinaryHelper.esp(A_0);
		gnx = BinaryHelper.esp(A_0);
		gny = BinaryHelper.esp(A_0);
		gnz = BinaryHelper.esp(A_0);
		goa = BinaryHelper.esp(A_0);
		gob = BinaryHelper.esp(A_0);
		goc = BinaryHelper.esp(A_0);
		god = BinaryHelper.esp(A_0);
		goe = BinaryHelper.esp(A_0);
		gof = BinaryHelper.esp(A_0);
		gog = BinaryHelper.esp(A_0);
		goh = BinaryHelper.esp(A_0);
		goi = BinaryHelper.esp(A_0);
		goj = BinaryHelper.esp(A_0);
		gok = BinaryHelper.esp(A_0);
		gol = BinaryHelper.esp(A_0);
		gom = BinaryHelper.esp(A_0);
		gon = BinaryHelper.esp(A_0);
		goo = BinaryHelper.esp(A_0);
		gop = BinaryHelper.esp(A_0);
		goq = BinaryHelper.esp(A_0);
		gor = BinaryHelper.esp(A_0);
		gos = BinaryHelper.esp(A_0);
		got = BinaryHelper.esp(A_0);
		gou = BinaryHelper.esp(A_0);
		gov = BinaryHelper.esp(A_0);
		gow = BinaryHelper.esp(A_0);
		gox = BinaryHelper.esp(A_0);
		goy = BinaryHelper.esp(A_0);
		goz = BinaryHelper.esp(A_0);
	}

	/// <summary>
	/// Writes the same fields in the same order ReadOffsets reads them. Inserting, removing or
	/// reordering an entry in only one of the two methods shifts every value after it.
	/// </summary>
	private void WriteOffsets(BinaryWriter A_0)
	{
		BinaryHelper.eso(A_0, ghv);
		BinaryHelper.eso(A_0, ghw);
		BinaryHelper.eso(A_0, ghx);
		BinaryHelper.eso(A_0, ghy);
		BinaryHelper.eso(A_0, ghz);
		BinaryHelper.eso(A_0, gia);
		BinaryHelper.eso(A_0, gib);
		BinaryHelper.eso(A_0, gic);
		BinaryHelper.eso(A_0, gie);
		BinaryHelper.eso(A_0, gif);
		BinaryHelper.eso(A_0, gig);
		BinaryHelper.eso(A_0, gih);
		BinaryHelper.eso(A_0, gii);
		BinaryHelper.eso(A_0, gij);
		BinaryHelper.eso(A_0, gik);
		BinaryHelper.eso(A_0, gil);
		BinaryHelper.eso(A_0, gim);
		BinaryHelper.eso(A_0, gin);
		BinaryHelper.eso(A_0, gio);
		BinaryHelper.eso(A_0, gip);
		BinaryHelper.eso(A_0, giq);
		BinaryHelper.eso(A_0, gir);
		BinaryHelper.eso(A_0, gis);
		BinaryHelper.eso(A_0, git);
		BinaryHelper.eso(A_0, giu);
		BinaryHelper.eso(A_0, giv);
		BinaryHelper.eso(A_0, giw);
		BinaryHelper.eso(A_0, gix);
		BinaryHelper.eso(A_0, giy);
		BinaryHelper.eso(A_0, giz);
		BinaryHelper.eso(A_0, gja);
		BinaryHelper.eso(A_0, gjb);
		BinaryHelper.eso(A_0, gjc);
		BinaryHelper.eso(A_0, gjd);
		BinaryHelper.eso(A_0, gje);
		BinaryHelper.eso(A_0, gjf);
		BinaryHelper.eso(A_0, gjg);
		BinaryHelper.eso(A_0, gjh);
		BinaryHelper.eso(A_0, gji);
		BinaryHelper.eso(A_0, gjj);
		BinaryHelper.eso(A_0, gjk);
		BinaryHelper.eso(A_0, gjl);
		BinaryHelper.eso(A_0, gjm);
		BinaryHelper.eso(A_0, gjn);
		BinaryHelper.eso(A_0, gjo);
		BinaryHelper.eso(A_0, gjp);
		BinaryHelper.eso(A_0, gjq);
		BinaryHelper.eso(A_0, gjr);
		BinaryHelper.eso(A_0, gjs);
		BinaryHelper.eso(A_0, gjt);
		BinaryHelper.eso(A_0, gju);
		BinaryHelper.eso(A_0, gjv);
		BinaryHelper.eso(A_0, gjw);
		BinaryHelper.eso(A_0, gjx);
		BinaryHelper.eso(A_0, gjy);
		BinaryHelper.eso(A_0, gjz);
		BinaryHelper.eso(A_0, gka);
		BinaryHelper.eso(A_0, gkb);
		BinaryHelper.eso(A_0, gkc);
		BinaryHelper.eso(A_0, gkd);
		BinaryHelper.eso(A_0, gke);
		BinaryHelper.eso(A_0, gkf);
		BinaryHelper.eso(A_0, gkg);
		BinaryHelper.eso(A_0, gkh);
		BinaryHelper.eso(A_0, gki);
		BinaryHelper.eso(A_0, gkj);
		BinaryHelper.eso(A_0, gkk);
		BinaryHelper.eso(A_0, gkl);
		BinaryHelper.eso(A_0, gkm);
		BinaryHelper.eso(A_0, gkn);
		BinaryHelper.eso(A_0, gko);
		BinaryHelper.eso(A_0, gkp);
		BinaryHelper.eso(A_0, gkq);
		BinaryHelper.eso(A_0, gkr);
		BinaryHelper.eso(A_0, gks);
		BinaryHelper.eso(A_0, gkt);
		BinaryHelper.eso(A_0, gku);
		BinaryHelper.eso(A_0, gkv);
		BinaryHelper.eso(A_0, gkw);
		BinaryHelper.eso(A_0, gkx);
		BinaryHelper.eso(A_0, gky);
		BinaryHelper.eso(A_0, gkz);
		BinaryHelper.eso(A_0, gla);
		BinaryHelper.eso(A_0, glb);
		BinaryHelper.eso(A_0, glc);
		BinaryHelper.eso(A_0, gld);
		BinaryHelper.eso(A_0, gle);
		BinaryHelper.eso(A_0, glf);
		BinaryHelper.eso(A_0, glg);
		BinaryHelper.eso(A_0, glh);
		BinaryHelper.eso(A_0, gli);
		BinaryHelper.eso(A_0, glj);
		BinaryHelper.eso(A_0, glk);
		BinaryHelper.eso(A_0, gll);
		BinaryHelper.eso(A_0, glm);
		BinaryHelper.eso(A_0, gln);
		BinaryHelper.eso(A_0, glo);
		BinaryHelper.eso(A_0, glp);
		BinaryHelper.eso(A_0, glq);
		BinaryHelper.eso(A_0, glr);
		BinaryHelper.eso(A_0, gls);
		BinaryHelper.eso(A_0, glt);
		BinaryHelper.eso(A_0, glu);
		BinaryHelper.eso(A_0, glv);
		BinaryHelper.eso(A_0, glw);
		BinaryHelper.eso(A_0, glx);
		BinaryHelper.eso(A_0, gly);
		BinaryHelper.eso(A_0, glz);
		BinaryHelper.eso(A_0, gma);
		BinaryHelper.eso(A_0, gmb);
		BinaryHelper.eso(A_0, gmc);
		BinaryHelper.eso(A_0, gmd);
		BinaryHelper.eso(A_0, gme);
		BinaryHelper.eso(A_0, gmf);
		BinaryHelper.eso(A_0, gmg);
		BinaryHelper.eso(A_0, gmh);
		BinaryHelper.eso(A_0, gmi);
		BinaryHelper.eso(A_0, gmj);
		BinaryHelper.eso(A_0, gmk);
		BinaryHelper.eso(A_0, gml);
		BinaryHelper.eso(A_0, gmm);
		BinaryHelper.eso(A_0, gmn);
		BinaryHelper.eso(A_0, gmo);
		BinaryHelper.eso(A_0, gmp);
		BinaryHelper.eso(A_0, gmq);
		BinaryHelper.eso(A_0, gmr);
		BinaryHelper.eso(A_0, gms);
		BinaryHelper.eso(A_0, gmt);
		BinaryHelper.eso(A_0, gmu);
		BinaryHelper.eso(A_0, gmv);
		BinaryHelper.eso(A_0, gmw);
		BinaryHelper.eso(A_0, gmx);
		BinaryHelper.eso(A_0, gmy);
		BinaryHelper.eso(A_0, gmz);
		BinaryHelper.eso(A_0, gna);
		BinaryHelper.eso(A_0, gnb);
		BinaryHelper.eso(A_0, gnc);
		BinaryHelper.eso(A_0, gnd);
		BinaryHelper.eso(A_0, gne);
		BinaryHelper.eso(A_0, gnf);
		BinaryHelper.eso(A_0, gng);
		BinaryHelper.eso(A_0, gnh);
		BinaryHelper.eso(A_0, gni);
		BinaryHelper.eso(A_0, gnj);
		BinaryHelper.eso(A_0, gnk);
		BinaryHelper.eso(A_0, gnl);
		BinaryHelper.eso(A_0, gnm);
		BinaryHelper.eso(A_0, gnn);
		BinaryHelper.eso(A_0, gno);
		BinaryHelper.eso(A_0, gnp);
		BinaryHelper.eso(A_0, gnq);
		BinaryHelper.eso(A_0, gnr);
		BinaryHelper.eso(A_0, gns);
		BinaryHelper.eso(A_0, gnt);
		BinaryHelper.eso(A_0, gnu);
		BinaryHelper.eso(A_0, gnv);
		BinaryHelper.eso(A_0, gnw);
		BinaryHelper.eso(A_0, gnx);
		BinaryHelper.eso(A_0, gny);
		BinaryHelper.eso(A_0, gnz);
		BinaryHelper.eso(A_0, goa);
		BinaryHelper.eso(A_0, gob);
		BinaryHelper.eso(A_0, goc);
		BinaryHelper.eso(A_0, god);
		BinaryHelper.eso(A_0, goe);
		BinaryHelper.eso(A_0, gof);
		BinaryHelper.eso(A_0, gog);
		BinaryHelper.eso(A_0, goh);
		BinaryHelper.eso(A_0, goi);
		BinaryHelper.eso(A_0, goj);
		BinaryHelper.eso(A_0, gok);
		BinaryHelper.eso(A_0, gol);
		BinaryHelper.eso(A_0, gom);
		BinaryHelper.eso(A_0, gon);
		BinaryHelper.eso(A_0, goo);
		BinaryHelper.eso(A_0, gop);
		BinaryHelper.eso(A_0, goq);
		BinaryHelper.eso(A_0, gor);
		BinaryHelper.eso(A_0, gos);
		BinaryHelper.eso(A_0, got);
		BinaryHelper.eso(A_0, gou);
		BinaryHelper.eso(A_0, gov);
		BinaryHelper.eso(A_0, gow);
		BinaryHelper.eso(A_0, gox);
		BinaryHelper.eso(A_0, goy);
		BinaryHelper.eso(A_0, goz);
	}

	/// <summary>
	/// Reads the first optional block of 30 esp values, gpa to gqd. Deserialize calls it only when
	/// ggv is at least 217.
	/// </summary>
	private void ReadOffsetsV217(BinaryReader A_0)
	{
		gpa = BinaryHelper.esp(A_0);
		gpb = BinaryHelper.esp(A_0);
		gpc = BinaryHelper.esp(A_0);
		gpd = BinaryHelper.esp(A_0);
		gpe = BinaryHelper.esp(A_0);
		gpf = BinaryHelper.esp(A_0);
		gpg = BinaryHelper.esp(A_0);
		gph = BinaryHelper.esp(A_0);
		gpi = BinaryHelper.esp(A_0);
		gpj = BinaryHelper.esp(A_0);
		gpk = BinaryHelper.esp(A_0);
		gpl = BinaryHelper.esp(A_0);
		gpm = BinaryHelper.esp(A_0);
		gpn = BinaryHelper.esp(A_0);
		gpo = BinaryHelper.esp(A_0);
		gpp = BinaryHelper.esp(A_0);
		gpq = BinaryHelper.esp(A_0);
		gpr = BinaryHelper.esp(A_0);
		gps = BinaryHelper.esp(A_0);
		gpt = BinaryHelper.esp(A_0);
		gpu = BinaryHelper.esp(A_0);
		gpv = BinaryHelper.esp(A_0);
		gpw = BinaryHelper.esp(A_0);
		gpx = BinaryHelper.esp(A_0);
		gpy = BinaryHelper.esp(A_0);
		gpz = BinaryHelper.esp(A_0);
		gqa = BinaryHelper.esp(A_0);
		gqb = BinaryHelper.esp(A_0);
		gqc = BinaryHelper.esp(A_0);
		gqd = BinaryHelper.esp(A_0);
	}

	/// <summary>
	/// Counterpart of ReadOffsetsV217, called under the same ggv &gt;= 217 test so the reader and
	/// the writer agree on whether the block exists.
	/// </summary>
	private void WriteOffsetsV217(BinaryWriter A_0)
	{
		BinaryHelper.eso(A_0, gpa);
		BinaryHelper.eso(A_0, gpb);
		BinaryHelper.eso(A_0, gpc);
		BinaryHelper.eso(A_0, gpd);
		BinaryHelper.eso(A_0, gpe);
		BinaryHelper.eso(A_0, gpf);
		BinaryHelper.eso(A_0, gpg);
		BinaryHelper.eso(A_0, gph);
		BinaryHelper.eso(A_0, gpi);
		BinaryHelper.eso(A_0, gpj);
		BinaryHelper.eso(A_0, gpk);
		BinaryHelper.eso(A_0, gpl);
		BinaryHelper.eso(A_0, gpm);
		BinaryHelper.eso(A_0, gpn);
		BinaryHelper.eso(A_0, gpo);
		BinaryHelper.eso(A_0, gpp);
		BinaryHelper.eso(A_0, gpq);
		BinaryHelper.eso(A_0, gpr);
		BinaryHelper.eso(A_0, gps);
		BinaryHelper.eso(A_0, gpt);
		BinaryHelper.eso(A_0, gpu);
		BinaryHelper.eso(A_0, gpv);
		BinaryHelper.eso(A_0, gpw);
		BinaryHelper.eso(A_0, gpx);
		BinaryHelper.eso(A_0, gpy);
		BinaryHelper.eso(A_0, gpz);
		BinaryHelper.eso(A_0, gqa);
		BinaryHelper.eso(A_0, gqb);
		BinaryHelper.eso(A_0, gqc);
		BinaryHelper.eso(A_0, gqd);
	}

	/// <summary>
	/// Reads the second optional block of 56 esp values, gqe to gsh. Deserialize calls it only when
	/// ggv is at least 257, always after the 217 block.
	/// </summary>
	private void ReadOffsetsV257(BinaryReader A_0)
	{
		gqe = BinaryHelper.esp(A_0);
		gqf = BinaryHelper.esp(A_0);
		gqg = BinaryHelper.esp(A_0);
		gqh = BinaryHelper.esp(A_0);
		gqi = BinaryHelper.esp(A_0);
		gqj = BinaryHelper.esp(A_0);
		gqk = BinaryHelper.esp(A_0);
		gql = BinaryHelper.esp(A_0);
		gqm = BinaryHelper.esp(A_0);
		gqn = BinaryHelper.esp(A_0);
		gqo = BinaryHelper.esp(A_0);
		gqp = BinaryHelper.esp(A_0);
		gqq = BinaryHelper.esp(A_0);
		gqr = BinaryHelper.esp(A_0);
		gqs = BinaryHelper.esp(A_0);
		gqt = BinaryHelper.esp(A_0);
		gqu = BinaryHelper.esp(A_0);
		gqv = BinaryHelper.esp(A_0);
		gqw = BinaryHelper.esp(A_0);
		gqx = BinaryHelper.esp(A_0);
		gqy = BinaryHelper.esp(A_0);
		gqz = BinaryHelper.esp(A_0);
		gra = BinaryHelper.esp(A_0);
		grb = BinaryHelper.esp(A_0);
		grc = BinaryHelper.esp(A_0);
		grd = BinaryHelper.esp(A_0);
		gre = BinaryHelper.esp(A_0);
		grf = BinaryHelper.esp(A_0);
		grg = BinaryHelper.esp(A_0);
		grh = BinaryHelper.esp(A_0);
		gri = BinaryHelper.esp(A_0);
		grj = BinaryHelper.esp(A_0);
		grk = BinaryHelper.esp(A_0);
		grl = BinaryHelper.esp(A_0);
		grm = BinaryHelper.esp(A_0);
		grn = BinaryHelper.esp(A_0);
		gro = BinaryHelper.esp(A_0);
		grp = BinaryHelper.esp(A_0);
		grq = BinaryHelper.esp(A_0);
		grr = BinaryHelper.esp(A_0);
		grs = BinaryHelper.esp(A_0);
		grt = BinaryHelper.esp(A_0);
		gru = BinaryHelper.esp(A_0);
		grv = BinaryHelper.esp(A_0);
		grw = BinaryHelper.esp(A_0);
		grx = BinaryHelper.esp(A_0);
		gry = BinaryHelper.esp(A_0);
		grz = BinaryHelper.esp(A_0);
		gsa = BinaryHelper.esp(A_0);
		gsb = BinaryHelper.esp(A_0);
		gsc = BinaryHelper.esp(A_0);
		gsd = BinaryHelper.esp(A_0);
		gse = BinaryHelper.esp(A_0);
		gsf = BinaryHelper.esp(A_0);
		gsg = BinaryHelper.esp(A_0);
		gsh = BinaryHelper.esp(A_0);
	}

	/// <summary>
	/// Writes the 257 block in the order ReadOffsetsV257 reads it.
	/// </summary>
	private void WriteOffsetsV257(BinaryWriter A_0)
	{
		BinaryHelper.eso(A_0, gqe);
		BinaryHelper.eso(A_0, gqf);
		BinaryHelper.eso(A_0, gqg);
		BinaryHelper.eso(A_0, gqh);
		BinaryHelper.eso(A_0, gqi);
		BinaryHelper.eso(A_0, gqj);
		BinaryHelper.eso(A_0, gqk);
		BinaryHelper.eso(A_0, gql);
		BinaryHelper.eso(A_0, gqm);
		BinaryHelper.eso(A_0, gqn);
		BinaryHelper.eso(A_0, gqo);
		BinaryHelper.eso(A_0, gqp);
		BinaryHelper.eso(A_0, gqq);
		BinaryHelper.eso(A_0, gqr);
		BinaryHelper.eso(A_0, gqs);
		BinaryHelper.eso(A_0, gqt);
		BinaryHelper.eso(A_0, gqu);
		BinaryHelper.eso(A_0, gqv);
		BinaryHelper.eso(A_0, gqw);
		BinaryHelper.eso(A_0, gqx);
		BinaryHelper.eso(A_0, gqy);
		BinaryHelper.eso(A_0, gqz);
		BinaryHelper.eso(A_0, gra);
		BinaryHelper.eso(A_0, grb);
		BinaryHelper.eso(A_0, grc);
		BinaryHelper.eso(A_0, grd);
		BinaryHelper.eso(A_0, gre);
		BinaryHelper.eso(A_0, grf);
		BinaryHelper.eso(A_0, grg);
		BinaryHelper.eso(A_0, grh);
		BinaryHelper.eso(A_0, gri);
		BinaryHelper.eso(A_0, grj);
		BinaryHelper.eso(A_0, grk);
		BinaryHelper.eso(A_0, grl);
		BinaryHelper.eso(A_0, grm);
		BinaryHelper.eso(A_0, grn);
		BinaryHelper.eso(A_0, gro);
		BinaryHelper.eso(A_0, grp);
		BinaryHelper.eso(A_0, grq);
		BinaryHelper.eso(A_0, grr);
		BinaryHelper.eso(A_0, grs);
		BinaryHelper.eso(A_0, grt);
		BinaryHelper.eso(A_0, gru);
		BinaryHelper.eso(A_0, grv);
		BinaryHelper.eso(A_0, grw);
		BinaryHelper.eso(A_0, grx);
		BinaryHelper.eso(A_0, gry);
		BinaryHelper.eso(A_0, grz);
		BinaryHelper.eso(A_0, gsa);
		BinaryHelper.eso(A_0, gsb);
		BinaryHelper.eso(A_0, gsc);
		BinaryHelper.eso(A_0, gsd);
		BinaryHelper.eso(A_0, gse);
		BinaryHelper.eso(A_0, gsf);
		BinaryHelper.eso(A_0, gsg);
		BinaryHelper.eso(A_0, gsh);
	}

	/// <summary>
	/// Reads the third optional block of 56 esp values, gsi to gul. Deserialize calls it only when
	/// ggv is at least 268, after the 217 and 257 blocks.
	/// </summary>
	private void ReadOffsetsV268(BinaryReader A_0)
	{
		gsi = BinaryHelper.esp(A_0);
		gsj = BinaryHelper.esp(A_0);
		gsk = BinaryHelper.esp(A_0);
		gsl = BinaryHelper.esp(A_0);
		gsm = BinaryHelper.esp(A_0);
		gsn = BinaryHelper.esp(A_0);
		gso = BinaryHelper.esp(A_0);
		gsp = BinaryHelper.esp(A_0);
		gsq = BinaryHelper.esp(A_0);
		gsr = BinaryHelper.esp(A_0);
		gss = BinaryHelper.esp(A_0);
		gst = BinaryHelper.esp(A_0);
		gsu = BinaryHelper.esp(A_0);
		gsv = BinaryHelper.esp(A_0);
		gsw = BinaryHelper.esp(A_0);
		gsx = BinaryHelper.esp(A_0);
		gsy = BinaryHelper.esp(A_0);
		gsz = BinaryHelper.esp(A_0);
		gta = BinaryHelper.esp(A_0);
		gtb = BinaryHelper.esp(A_0);
		gtc = BinaryHelper.esp(A_0);
		gtd = BinaryHelper.esp(A_0);
		gte = BinaryHelper.esp(A_0);
		gtf = BinaryHelper.esp(A_0);
		gtg = BinaryHelper.esp(A_0);
		gth = BinaryHelper.esp(A_0);
		gti = BinaryHelper.esp(A_0);
		gtj = BinaryHelper.esp(A_0);
		gtk = BinaryHelper.esp(A_0);
		gtl = BinaryHelper.esp(A_0);
		gtm = BinaryHelper.esp(A_0);
		gtn = BinaryHelper.esp(A_0);
		gto = BinaryHelper.esp(A_0);
		gtp = BinaryHelper.esp(A_0);
		gtq = BinaryHelper.esp(A_0);
		gtr = BinaryHelper.esp(A_0);
		gts = BinaryHelper.esp(A_0);
		gtt = BinaryHelper.esp(A_0);
		gtu = BinaryHelper.esp(A_0);
		gtv = BinaryHelper.esp(A_0);
		gtw = BinaryHelper.esp(A_0);
		gtx = BinaryHelper.esp(A_0);
		gty = BinaryHelper.esp(A_0);
		gtz = BinaryHelper.esp(A_0);
		gua = BinaryHelper.esp(A_0);
		gub = BinaryHelper.esp(A_0);
		guc = BinaryHelper.esp(A_0);
		gud = BinaryHelper.esp(A_0);
		gue = BinaryHelper.esp(A_0);
		guf = BinaryHelper.esp(A_0);
		gug = BinaryHelper.esp(A_0);
		guh = BinaryHelper.esp(A_0);
		gui = BinaryHelper.esp(A_0);
		guj = BinaryHelper.esp(A_0);
		guk = BinaryHelper.esp(A_0);
		gul = BinaryHelper.esp(A_0);
	}

	/// <summary>
	/// Writes the 268 block in the order ReadOffsetsV268 reads it.
	/// </summary>
	private void WriteOffsetsV268(BinaryWriter A_0)
	{
		BinaryHelper.eso(A_0, gsi);
		BinaryHelper.eso(A_0, gsj);
		BinaryHelper.eso(A_0, gsk);
		BinaryHelper.eso(A_0, gsl);
		BinaryHelper.eso(A_0, gsm);
		BinaryHelper.eso(A_0, gsn);
		BinaryHelper.eso(A_0, gso);
		BinaryHelper.eso(A_0, gsp);
		BinaryHelper.eso(A_0, gsq);
		BinaryHelper.eso(A_0, gsr);
		BinaryHelper.eso(A_0, gss);
		BinaryHelper.eso(A_0, gst);
		BinaryHelper.eso(A_0, gsu);
		BinaryHelper.eso(A_0, gsv);
		BinaryHelper.eso(A_0, gsw);
		BinaryHelper.eso(A_0, gsx);
		BinaryHelper.eso(A_0, gsy);
		BinaryHelper.eso(A_0, gsz);
		BinaryHelper.eso(A_0, gta);
		BinaryHelper.eso(A_0, gtb);
		BinaryHelper.eso(A_0, gtc);
		BinaryHelper.eso(A_0, gtd);
		BinaryHelper.eso(A_0, gte);
		BinaryHelper.eso(A_0, gtf);
		BinaryHelper.eso(A_0, gtg);
		BinaryHelper.eso(A_0, gth);
		BinaryHelper.eso(A_0, gti);
		BinaryHelper.eso(A_0, gtj);
		BinaryHelper.eso(A_0, gtk);
		BinaryHelper.eso(A_0, gtl);
		BinaryHelper.eso(A_0, gtm);
		BinaryHelper.eso(A_0, gtn);
		BinaryHelper.eso(A_0, gto);
		BinaryHelper.eso(A_0, gtp);
		BinaryHelper.eso(A_0, gtq);
		BinaryHelper.eso(A_0, gtr);
		BinaryHelper.eso(A_0, gts);
		BinaryHelper.eso(A_0, gtt);
		BinaryHelper.eso(A_0, gtu);
		BinaryHelper.eso(A_0, gtv);
		BinaryHelper.eso(A_0, gtw);
		BinaryHelper.eso(A_0, gtx);
		BinaryHelper.eso(A_0, gty);
		BinaryHelper.eso(A_0, gtz);
		BinaryHelper.eso(A_0, gua);
		BinaryHelper.eso(A_0, gub);
		BinaryHelper.eso(A_0, guc);
		BinaryHelper.eso(A_0, gud);
		BinaryHelper.eso(A_0, gue);
		BinaryHelper.eso(A_0, guf);
		BinaryHelper.eso(A_0, gug);
		BinaryHelper.eso(A_0, guh);
		BinaryHelper.eso(A_0, gui);
		BinaryHelper.eso(A_0, guj);
		BinaryHelper.eso(A_0, guk);
		BinaryHelper.eso(A_0, gul);
	}

	/// <summary>
	/// Reads the last optional block, present when ggv is at least 274, as 152 uninterpreted bytes.
	/// </summary>
	private void ReadOffsetsV274(BinaryReader A_0)
	{
		gum = A_0.ReadBytes(152);
	}

	/// <summary>
	/// Writes gum back unprefixed. If it came from a truncated read, it is shorter than 152 bytes
	/// and the written record is shorter too.
	/// </summary>
	private void WriteOffsetsV274(BinaryWriter A_0)
	{
		A_0.Write(gum);
	}

	/// <summary>
	/// Rebuilds the record from the stream in the fixed order base, ghf, short block, ghi, long
	/// block, ghu, main block, then the trailing blocks. Any change here must be matched in
	/// Serialize.
	/// </summary>
	protected override void Deserialize(BinaryReader A_0)
	{
		ReadBase(A_0);
		// The three single esq values ghf, ghi and ghu sit between blocks rather than inside them,
		// so they are read here in the same sequence.
		ghf = BinaryHelper.esq(A_0);
		ReadShortBlock(A_0);
		ghi = BinaryHelper.esq(A_0);
		ReadLongBlock(A_0);
		ghu = BinaryHelper.esq(A_0);
		ReadOffsets(A_0);
		// The trailing blocks are cumulative rather than exclusive, since each test is a separate
		// if. For example, ggv = 260 reads the 217 and 257 blocks but skips 268 and 274, and ggv =
		// 274 reads all four. Any ggv below 217 stops after the main block.
		if (ggv >= 217)
		{
			ReadOffsetsV217(A_0);
		}
		if (ggv >= 257)
		{
			ReadOffsetsV257(A_0);
		}
		if (ggv >= 268)
		{
			ReadOffsetsV268(A_0);
		}
		if (ggv >= 274)
		{
			// Nothing follows the 274 block, so any bytes still left in the stream after it are
			// not consumed here.
			ReadOffsetsV274(A_0);
		}
	}

	/// <summary>
	/// Emits the record in the same order Deserialize reads it. The trailing blocks are gated on
	/// the current ggv, so a record loaded at one level and then given a different ggv is written
	/// with a different set of blocks.
	/// </summary>
	protected override void Serialize(BinaryWriter A_0)
	{
		WriteBase(A_0);
		BinaryHelper.eso(A_0, ghf);
		WriteShortBlock(A_0);
		BinaryHelper.eso(A_0, ghi);
		WriteLongBlock(A_0);
		BinaryHelper.eso(A_0, ghu);
		WriteOffsets(A_0);
		// These thresholds have to match the ones in Deserialize exactly. A mismatch would make a
		// written record unreadable, because the reader would expect or skip blocks the writer did
		// not produce.
		if (ggv >= 217)
		{
			WriteOffsetsV217(A_0);
		}
		if (ggv >= 257)
		{
			WriteOffsetsV257(A_0);
		}
		if (ggv >= 268)
		{
			WriteOffsetsV268(A_0);
		}
		if (ggv >= 274)
		{
			WriteOffsetsV274(A_0);
		}
	}

	/// <summary>
	/// Shifts a fixed subset of the fields read by ReadOffsets by delta, but only where a field's
	/// value is strictly greater than position. For example, with position = 1000 and delta = 64, a
	/// field holding 1200 becomes 1264, while fields holding exactly 1000 or less are left as they
	/// are. A negative delta moves those values down instead. Fields from the optional blocks are
	/// never adjusted.
	/// </summary>
	public void AdvanceTimers(long position, long delta)
	{
		// The comparison is strict, so a value equal to position counts as lying at or before the
		// point and stays put.
		if (giw > position)
		{
			giw += delta;
		}
		if (gls > position)
		{
			gls += delta;
		}
		if (gji > position)
		{
			gji += delta;
		}
		if (glo > position)
		{
			glo += delta;
		}
		if (gjg > position)
		{
			gjg += delta;
		}
		if (gje > position)
		{
			gje += delta;
		}
		if (gmk > position)
		{
			gmk += delta;
		}
		if (gjk > position)
		{
			gjk += delta;
		}
		if (gjc > position)
		{
			gjc += delta;
		}
		if (gmg > position)
		{
			gmg += delta;
		}
		if (gok > position)
		{
			gok += delta;
		}
		if (glc > position)
		{
			glc += delta;
		}
		if (gle > position)
		{
			gle += delta;
		}
		if (gjo > position)
		{
			gjo += delta;
		}
		if (gjq > position)
		{
			gjq += delta;
		}
		if (gmc > position)
		{
			gmc += delta;
		}
		if (gla > position)
		{
			gla += delta;
		}
		if (gky > position)
		{
			gky += delta;
		}
		if (gks > position)
		{
			gks += delta;
		}
		if (gjm > position)
		{
			gjm += delta;
		}
		if (gne > position)
		{
			gne += delta;
		}
		if (gmq > position)
		{
			gmq += delta;
		}
		if (gma > position)
		{
			gma += delta;
		}
		if (gno > position)
		{
			gno += delta;
		}
		if (goi > position)
		{
			goi += delta;
		}
		if (gly > position)
		{
			gly += delta;
		}
		if (glw > position)
		{
			glw += delta;
		}
		if (gnk > position)
		{
			gnk += delta;
		}
		if (gow > position)
		{
			gow += delta;
		}
		if (gjs > position)
		{
			gjs += delta;
		}
		if (gng > position)
		{
			gng += delta;
		}
		if (gmm > position)
		{
			gmm += delta;
		}
		if (gjy > position)
		{
			gjy += delta;
		}
		if (gkc > position)
		{
			gkc += delta;
		}
		if (gka > position)
		{
			gka += delta;
		}
		if (gjw > position)
		{
			gjw += delta;
		}
		if (gke > position)
		{
			gke += delta;
		}
		if (gkk > position)
		{
			gkk += delta;
		}
		if (glg > position)
		{
			glg += delta;
		}
		if (glu > position)
		{
			glu += delta;
		}
		if (gja > position)
		{
			gja += delta;
		}
		if (gkg > position)
		{
			gkg += delta;
		}
		if (gki > position)
		{
			gki += delta;
		}
		// Each field is tested against the original position independently, and the checks run in
		// no particular field order. Adjusting one field never affects whether another qualifies.
		if (gju > position)
		{
			gju += delta;
		}
	}
}
