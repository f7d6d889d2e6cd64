/*
 * Reads and writes one binary record in a fixed field order. First come a header block, then three
 * single values placed between a short block, a long block and a base offset block, then up to
 * four more offset blocks. Which of those last blocks exist depends on the value held in kxc.
 * Deserialize and Serialize call paired Read/Write helpers in mirrored order, so the bytes written
 * match the bytes read as long as field order and kxc stay unchanged between the calls. ReadBase
 * fills kxc, so it must run before any optional block is tested. IsTable1Stream exposes one bit of
 * kxg, and Advance shifts a fixed set of offset fields that lie past a given position.
 */
using System.IO;

internal partial class FileRecord : RecordBase
{
	/// <summary>
	/// Maps to the 512 bit (hex 0x200) of kxg. Setting it changes no other field, so the change
	/// reaches the stream only when Serialize writes kxg through WriteBase.
	/// </summary>
	public bool IsTable1Stream
	{
		get
		{
			// Masking and comparing with the same constant is true only when that one bit is set.
			// For kxg = 515 (0x203) the mask gives 512 and the result is true; for kxg = 3 it
			// gives 0 and the result is false.
			return (kxg & 512) == 512;
		}
		set
		{
			if (value)
			{
				// OR sets the bit and keeps all others. The return right after it skips the
				// clearing step below, so only one branch ever takes effect.
				kxg |= 512;
				return;
			}
			// 65023 is 0xFDFF, every bit of a 16-bit value except 512, so this AND clears the flag
			// and keeps the other low bits; for kxg = 515 the result is 3.
			kxg &= 65023;
		}
	}

	/// <summary>
	/// Reads the leading block in a fixed order: seven values through BinaryHelper.pvh, one 32-bit
	/// integer, two single bytes and a 12-byte raw array. The second value, kxc, later decides
	/// which optional offset blocks Deserialize reads, which is why this method has to run first.
	/// ReadInt32 and ReadByte throw EndOfStreamException on a truncated stream, while ReadBytes
	/// returns a shorter array instead.
	/// </summary>
	private void ReadBase(BinaryReader reader)
	{
		// The seven pvh reads have to stay in this sequence, because WriteBase sends them back
		// through pvf in the same order.
		kxb = BinaryHelper.pvh(reader);
		kxc = BinaryHelper.pvh(reader);
		kxd = BinaryHelper.pvh(reader);
		kxe = BinaryHelper.pvh(reader);
		kxf = BinaryHelper.pvh(reader);
		kxg = BinaryHelper.pvh(reader);
		kxh = BinaryHelper.pvh(reader);
		// kxi is read directly by BinaryReader as a four-byte little-endian integer, not through
		// BinaryHelper.
		kxi = reader.ReadInt32();
		kxj = reader.ReadByte();
		kxk = reader.ReadByte();
		kxl = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirror of ReadBase: writes the same eleven fields in the same order, sending the pvh-read
	/// values back through BinaryHelper.pvf. kxl is written at whatever length it holds, so the
	/// block keeps its size only while that array still has 12 elements.
	/// </summary>
	private void WriteBase(BinaryWriter writer)
	{
		BinaryHelper.pvf(writer, kxb);
		BinaryHelper.pvf(writer, kxc);
		BinaryHelper.pvf(writer, kxd);
		BinaryHelper.pvf(writer, kxe);
		BinaryHelper.pvf(writer, kxf);
		BinaryHelper.pvf(writer, kxg);
		BinaryHelper.pvf(writer, kxh);
		writer.Write(kxi);
		writer.Write(kxj);
		writer.Write(kxk);
		writer.Write(kxl);
	}

	/// <summary>
	/// Reads a 26-byte raw array, kept uninterpreted so WriteShorts can reproduce it, and then one
	/// more value through pvh.
	/// </summary>
	private void ReadShorts(BinaryReader reader)
	{
		kxn = reader.ReadBytes(26);
		kxo = BinaryHelper.pvh(reader);
	}

	/// <summary>
	/// Writes kxn and then kxo, the order ReadShorts read them in. A kxn of any length other than
	/// 26 bytes shifts everything written after it.
	/// </summary>
	private void WriteShorts(BinaryWriter writer)
	{
		writer.Write(kxn);
		BinaryHelper.pvf(writer, kxo);
	}

	/// <summary>
	/// Reads one value through pvg, an 8-byte raw array, eight 32-bit integers (32 bytes) and a
	/// 44-byte raw array, in that order. The two raw arrays carry unparsed bytes so they round-trip
	/// unchanged.
	/// </summary>
	private void ReadLongs(BinaryReader reader)
	{
		kxq = BinaryHelper.pvg(reader);
		kxr = reader.ReadBytes(8);
		kxs = reader.ReadInt32();
		kxt = reader.ReadInt32();
		kxu = reader.ReadInt32();
		kxv = reader.ReadInt32();
		kxw = reader.ReadInt32();
		kxx = reader.ReadInt32();
		kxy = reader.ReadInt32();
		kxz = reader.ReadInt32();
		kya = reader.ReadBytes(44);
	}

	/// <summary>
	/// Writes the same eleven items ReadLongs reads, in the same order. The integer fields go out
	/// as four bytes each through BinaryWriter.Write.
	/// </summary>
	private void WriteLongs(BinaryWriter writer)
	{
		BinaryHelper.pvf(writer, kxq);
		writer.Write(kxr);
		writer.Write(kxs);
		writer.Write(kxt);
		writer.Write(kxu);
		writer.Write(kxv);
		writer.Write(kxw);
		writer.Write(kxx);
		writer.Write(kxy);
		writer.Write(kxz);
		writer.Write(kya);
	}

	/// <summary>
	/// Reads the base offset block: 186 pvg values in a row, read whatever kxc holds. Forty-four of
	/// these fields are the ones Advance adjusts. Adding, removing or reordering a line here must
	/// be matched in WriteOffsets97, or every later block is read from the wrong place.
	/// </summary>
	private void ReadOffsets97(BinaryReader reader)
	{
		kyc = BinaryHelper.pvg(reader);
		kyd = BinaryHelper.pvg(reader);
		kye = BinaryHelper.pvg(reader);
		kyf = BinaryHelper.pvg(reader);
		kyg = BinaryHelper.pvg(reader);
		kyh = BinaryHelper.pvg(reader);
		kyi = BinaryHelper.pvg(reader);
		kyj = BinaryHelper.pvg(reader);
		kyk = BinaryHelper.pvg(reader);
		kyl = BinaryHelper.pvg(reader);
		kym = BinaryHelper.pvg(reader);
		kyn = BinaryHelper.pvg(reader);
		kyo = BinaryHelper.pvg(reader);
		kyp = BinaryHelper.pvg(reader);
		kyq = BinaryHelper.pvg(reader);
		kyr = BinaryHelper.pvg(reader);
		kys = BinaryHelper.pvg(reader);
		kyt = BinaryHelper.pvg(reader);
		kyu = BinaryHelper.pvg(reader);
		kyv = BinaryHelper.pvg(reader);
		kyw = BinaryHelper.pvg(reader);
		kyx = BinaryHelper.pvg(reader);
		kyy = BinaryHelper.pvg(reader);
		kyz = BinaryHelper.pvg(reader);
		kza = BinaryHelper.pvg(reader);
		kzb = BinaryHelper.pvg(reader);
		kzc = BinaryHelper.pvg(reader);
		kzd = BinaryHelper.pvg(reader);
		kze = BinaryHelper.pvg(reader);
		kzf = BinaryHelper.pvg(reader);
		kzg = BinaryHelper.pvg(reader);
		kzh = BinaryHelper.pvg(reader);
		kzi = BinaryHelper.pvg(reader);
		kzj = BinaryHelper.pvg(reader);
		kzk = BinaryHelper.pvg(reader);
		kzl = BinaryHelper.pvg(reader);
		kzm = BinaryHelper.pvg(reader);
		kzn = BinaryHelper.pvg(reader);
		kzo = BinaryHelper.pvg(reader);
		kzp = BinaryHelper.pvg(reader);
		kzq = BinaryHelper.pvg(reader);
		kzr = BinaryHelper.pvg(reader);
		kzs = BinaryHelper.pvg(reader);
		kzt = BinaryHelper.pvg(reader);
		kzu = BinaryHelper.pvg(reader);
		kzv = BinaryHelper.pvg(reader);
		kzw = BinaryHelper.pvg(reader);
		kzx = BinaryHelper.pvg(reader);
		kzy = BinaryHelper.pvg(reader);
		kzz = BinaryHelper.pvg(reader);
		laa = BinaryHelper.pvg(reader);
		lab = BinaryHelper.pvg(reader);
		lac = BinaryHelper.pvg(reader);
		lad = BinaryHelper.pvg(reader);
		lae = BinaryHelper.pvg(reader);
		laf = BinaryHelper.pvg(reader);
		lag = BinaryHelper.pvg(reader);
		lah = BinaryHelper.pvg(reader);
		lai = BinaryHelper.pvg(reader);
		laj = BinaryHelper.pvg(reader);
		lak = BinaryHelper.pvg(reader);
		lal = BinaryHelper.pvg(reader);
		lam = BinaryHelper.pvg(reader);
		lan = BinaryHelper.pvg(reader);
		lao = BinaryHelper.pvg(reader);
		lap = BinaryHelper.pvg(reader);
		laq = BinaryHelper.pvg(reader);
		lar = BinaryHelper.pvg(reader);
		las = BinaryHelper.pvg(reader);
		lat = BinaryHelper.pvg(reader);
		lau = BinaryHelper.pvg(reader);
		lav = BinaryHelper.pvg(reader);
		law = BinaryHelper.pvg(reader);
		lax = BinaryHelper.pvg(reader);
		lay = BinaryHelper.pvg(reader);
		laz = BinaryHelper.pvg(reader);
		lba = BinaryHelper.pvg(reader);
		lbb = BinaryHelper.pvg(reader);
		lbc = BinaryHelper.pvg(reader);
		lbd = BinaryHelper.pvg(reader);
		lbe = BinaryHelper.pvg(reader);
		lbf = BinaryHelper.pvg(reader);
		lbg = BinaryHelper.pvg(reader);
		lbh = BinaryHelper.pvg(reader);
		lbi = BinaryHelper.pvg(reader);
		lbj = BinaryHelper.pvg(reader);
		lbk = BinaryHelper.pvg(reader);
		lbl = BinaryHelper.pvg(reader);
		lbm = BinaryHelper.pvg(reader);
		lbn = BinaryHelper.pvg(reader);
		lbo = BinaryHelper.pvg(reader);
		lbp = BinaryHelper.pvg(reader);
		lbq = BinaryHelper.pvg(reader);
		lbr = BinaryHelper.pvg(reader);
		lbs = BinaryHelper.pvg(reader);
		lbt = BinaryHelper.pvg(reader);
		lbu = BinaryHelper.pvg(reader);
		lbv = BinaryHelper.pvg(reader);
		lbw = BinaryHelper.pvg(reader);
		lbx = BinaryHelper.pvg(reader);
		lby = BinaryHelper.pvg(reader);
		lbz = BinaryHelper.pvg(reader);
		lca = BinaryHelper.pvg(reader);
		lcb = BinaryHelper.pvg(reader);
		lcc = BinaryHelper.pvg(reader);
		lcd = BinaryHelper.pvg(reader);
		lce = BinaryHelper.pvg(reader);
		lcf = BinaryHelper.pvg(reader);
		lcg = BinaryHelper.pvg(reader);
		lch = BinaryHelper.pvg(reader);
		lci = BinaryHelper.pvg(reader);
		lcj = BinaryHelper.pvg(reader);
		lck = BinaryHelper.pvg(reader);
		lcl = BinaryHelper.pvg(reader);
		lcn = BinaryHelper.pvg(reader);
		lco = BinaryHelper.pvg(reader);
		lcp = BinaryHelper.pvg(reader);
		lcq = BinaryHelper.pvg(reader);
		lcr = BinaryHelper.pvg(reader);
		lct = BinaryHelper.pvg(reader);
		lcu = BinaryHelper.pvg(reader);
		lcv = BinaryHelper.pvg(reader);
		lcw = BinaryHelper.pvg(reader);
		lcx = BinaryHelper.pvg(reader);
		lcy = BinaryHelper.pvg(reader);
		lcz = BinaryHelper.pvg(reader);
		lda = BinaryHelper.pvg(reader);
		ldb = BinaryHelper.pvg(reader);
		ldc = BinaryHelper.pvg(reader);
		ldd = BinaryHelper.pvg(reader);
		lde = BinaryHelper.pvg(reader);
		ldf = BinaryHelper.pvg(reader);
		ldg = BinaryHelper.pvg(reader);
		ldh = BinaryHelper.pvg(reader);
		ldi = BinaryHelper.pvg(reader);
		ldj = BinaryHelper.pvg(reader);
		ldk = BinaryHelper.pvg(reader);
		ldl = BinaryHelper.pvg(reader);
		ldm = BinaryHelper.pvg(reader);
		ldn = BinaryHelper.pvg(reader);
		ldo = BinaryHelper.pvg(reader);
		ldp = BinaryHelper.pvg(reader);
		ldq = BinaryHelper.pvg(reader);
		ldr = BinaryHelper.pvg(reader);
		lds = BinaryHelper.pvg(reader);
		ldt = BinaryHelper.pvg(reader);
		ldu = BinaryHelper.pvg(reader);
		ldv = BinaryHelper.pvg(reader);
		ldw = BinaryHelper.pvg(reader);
		ldx = BinaryHelper.pvg(reader);
		ldy = BinaryHelper.pvg(reader);
		ldz = BinaryHelper.pvg(reader);
		lea = BinaryHelper.pvg(reader);
		leb = BinaryHelper.pvg(reader);
		lec = BinaryHelper.pvg(reader);
		led = BinaryHelper.pvg(reader);
		lee = BinaryHelper.pvg(reader);
		lef = BinaryHelper.pvg(reader);
		leg = BinaryHelper.pvg(reader);
		leh = BinaryHelper.pvg(reader);
		lei = BinaryHelper.pvg(reader);
		lej = BinaryHelper.pvg(reader);
		lek = BinaryHelper.pvg(reader);
		lel = BinaryHelper.pvg(reader);
		lem = BinaryHelper.pvg(reader);
		leo = BinaryHelper.pvg(reader);
		lep = BinaryHelper.pvg(reader);
		leq = BinaryHelper.pvg(reader);
		ler = BinaryHelper.pvg(reader);
		les = BinaryHelper.pvg(reader);
		leu = BinaryHelper.pvg(reader);
		lew = BinaryHelper.pvg(reader);
		lex = BinaryHelper.pvg(reader);
		ley = BinaryHelper.pvg(reader);
		lez = BinaryHelper.pvg(reader);
		lfa = BinaryHelper.pvg(reader);
		lfb = BinaryHelper.pvg(reader);
		lfc = BinaryHelper.pvg(reader);
		lfd = BinaryHelper.pvg(reader);
		lfe = BinaryHelper.pvg(reader);
		lff = BinaryHelper.pvg(reader);
		lfg = BinaryHelper.pvg(reader);
		lfh = BinaryHelper.pvg(reader);
		lfi = BinaryHelper.pvg(reader);
		lfj = BinaryHelper.pvg(reader);
		lfk = BinaryHelper.pvg(reader);
	}

	/// <summary>
	/// Writes the same 186 fields in the order ReadOffsets97 read them. The two lists must stay
	/// aligned line for line.
	/// </summary>
	private void WriteOffsets97(BinaryWriter writer)
	{
		BinaryHelper.pvf(writer, kyc);
		BinaryHelper.pvf(writer, kyd);
		BinaryHelper.pvf(writer, kye);
		BinaryHelper.pvf(writer, kyf);
		BinaryHelper.pvf(writer, kyg);
		BinaryHelper.pvf(writer, kyh);
		BinaryHelper.pvf(writer, kyi);
		BinaryHelper.pvf(writer, kyj);
		BinaryHelper.pvf(writer, kyk);
		BinaryHelper.pvf(writer, kyl);
		BinaryHelper.pvf(writer, kym);
		BinaryHelper.pvf(writer, kyn);
		BinaryHelper.pvf(writer, kyo);
		BinaryHelper.pvf(writer, kyp);
		BinaryHelper.pvf(writer, kyq);
		BinaryHelper.pvf(writer, kyr);
		BinaryHelper.pvf(writer, kys);
		BinaryHelper.pvf(writer, kyt);
		BinaryHelper.pvf(writer, kyu);
		BinaryHelper.pvf(writer, kyv);
		BinaryHelper.pvf(writer, kyw);
		BinaryHelper.pvf(writer, kyx);
		BinaryHelper.pvf(writer, kyy);
		BinaryHelper.pvf(writer, kyz);
		BinaryHelper.pvf(writer, kza);
		BinaryHelper.pvf(writer, kzb);
		BinaryHelper.pvf(writer, kzc);
		BinaryHelper.pvf(writer, kzd);
		BinaryHelper.pvf(writer, kze);
		BinaryHelper.pvf(writer, kzf);
		BinaryHelper.pvf(writer, kzg);
		BinaryHelper.pvf(writer, kzh);
		BinaryHelper.pvf(writer, kzi);
		BinaryHelper.pvf(writer, kzj);
		BinaryHelper.pvf(writer, kzk);
		BinaryHelper.pvf(writer, kzl);
		BinaryHelper.pvf(writer, kzm);
		BinaryHelper.pvf(writer, kzn);
		BinaryHelper.pvf(writer, kzo);
		BinaryHelper.pvf(writer, kzp);
		BinaryHelper.pvf(writer, kzq);
		BinaryHelper.pvf(writer, kzr);
		BinaryHelper.pvf(writer, kzs);
		BinaryHelper.pvf(writer, kzt);
		BinaryHelper.pvf(writer, kzu);
		BinaryHelper.pvf(writer, kzv);
		BinaryHelper.pvf(writer, kzw);
		BinaryHelper.pvf(writer, kzx);
		BinaryHelper.pvf(writer, kzy);
		BinaryHelper.pvf(writer, kzz);
		BinaryHelper.pvf(writer, laa);
		BinaryHelper.pvf(writer, lab);
		BinaryHelper.pvf(writer, lac);
		BinaryHelper.pvf(writer, lad);
		BinaryHelper.pvf(writer, lae);
		BinaryHelper.pvf(writer, laf);
		BinaryHelper.pvf(writer, lag);
		BinaryHelper.pvf(writer, lah);
		BinaryHelper.pvf(writer, lai);
		BinaryHelper.pvf(writer, laj);
		BinaryHelper.pvf(writer, lak);
		BinaryHelper.pvf(writer, lal);
		BinaryHelper.pvf(writer, lam);
		BinaryHelper.pvf(writer, lan);
		BinaryHelper.pvf(writer, lao);
		BinaryHelper.pvf(writer, lap);
		BinaryHelper.pvf(writer, laq);
		BinaryHelper.pvf(writer, lar);
		BinaryHelper.pvf(writer, las);
		BinaryHelper.pvf(writer, lat);
		BinaryHelper.pvf(writer, lau);
		BinaryHelper.pvf(writer, lav);
		BinaryHelper.pvf(writer, law);
		BinaryHelper.pvf(writer, lax);
		BinaryHelper.pvf(writer, lay);
		BinaryHelper.pvf(writer, laz);
		BinaryHelper.pvf(writer, lba);
		BinaryHelper.pvf(writer, lbb);
		BinaryHelper.pvf(writer, lbc);
		BinaryHelper.pvf(writer, lbd);
		BinaryHelper.pvf(writer, lbe);
		BinaryHelper.pvf(writer, lbf);
		BinaryHelper.pvf(writer, lbg);
		BinaryHelper.pvf(writer, lbh);
		BinaryHelper.pvf(writer, lbi);
		BinaryHelper.pvf(writer, lbj);
		BinaryHelper.pvf(writer, lbk);
		BinaryHelper.pvf(writer, lbl);
		BinaryHelper.pvf(writer, lbm);
		BinaryHelper.pvf(writer, lbn);
		BinaryHelper.pvf(writer, lbo);
		BinaryHelper.pvf(writer, lbp);
		BinaryHelper.pvf(writer, lbq);
		BinaryHelper.pvf(writer, lbr);
		BinaryHelper.pvf(writer, lbs);
		BinaryHelper.pvf(writer, lbt);
		BinaryHelper.pvf(writer, lbu);
		BinaryHelper.pvf(writer, lbv);
		BinaryHelper.pvf(writer, lbw);
		BinaryHelper.pvf(writer, lbx);
		BinaryHelper.pvf(writer, lby);
		BinaryHelper.pvf(writer, lbz);
		BinaryHelper.pvf(writer, lca);
		BinaryHelper.pvf(writer, lcb);
		BinaryHelper.pvf(writer, lcc);
		BinaryHelper.pvf(writer, lcd);
		BinaryHelper.pvf(writer, lce);
		BinaryHelper.pvf(writer, lcf);
		BinaryHelper.pvf(writer, lcg);
		BinaryHelper.pvf(writer, lch);
		BinaryHelper.pvf(writer, lci);
		BinaryHelper.pvf(writer, lcj);
		BinaryHelper.pvf(writer, lck);
		BinaryHelper.pvf(writer, lcl);
		BinaryHelper.pvf(writer, lcn);
		BinaryHelper.pvf(writer, lco);
		BinaryHelper.pvf(writer, lcp);
		BinaryHelper.pvf(writer, lcq);
		BinaryHelper.pvf(writer, lcr);
		BinaryHelper.pvf(writer, lct);
		BinaryHelper.pvf(writer, lcu);
		BinaryHelper.pvf(writer, lcv);
		BinaryHelper.pvf(writer, lcw);
		BinaryHelper.pvf(writer, lcx);
		BinaryHelper.pvf(writer, lcy);
		BinaryHelper.pvf(writer, lcz);
		BinaryHelper.pvf(writer, lda);
		BinaryHelper.pvf(writer, ldb);
		BinaryHelper.pvf(writer, ldc);
		BinaryHelper.pvf(writer, ldd);
		BinaryHelper.pvf(writer, lde);
		BinaryHelper.pvf(writer, ldf);
		BinaryHelper.pvf(writer, ldg);
		BinaryHelper.pvf(writer, ldh);
		BinaryHelper.pvf(writer, ldi);
		BinaryHelper.pvf(writer, ldj);
		BinaryHelper.pvf(writer, ldk);
		BinaryHelper.pvf(writer, ldl);
		BinaryHelper.pvf(writer, ldm);
		BinaryHelper.pvf(writer, ldn);
		BinaryHelper.pvf(writer, ldo);
		BinaryHelper.pvf(writer, ldp);
		BinaryHelper.pvf(writer, ldq);
		BinaryHelper.pvf(writer, ldr);
		BinaryHelper.pvf(writer, lds);
		BinaryHelper.pvf(writer, ldt);
		BinaryHelper.pvf(writer, ldu);
		BinaryHelper.pvf(writer, ldv);
		BinaryHelper.pvf(writer, ldw);
		BinaryHelper.pvf(writer, ldx);
		BinaryHelper.pvf(writer, ldy);
		BinaryHelper.pvf(writer, ldz);
		BinaryHelper.pvf(writer, lea);
		BinaryHelper.pvf(writer, leb);
		BinaryHelper.pvf(writer, lec);
		BinaryHelper.pvf(writer, led);
		BinaryHelper.pvf(writer, lee);
		BinaryHelper.pvf(writer, lef);
		BinaryHelper.pvf(writer, leg);
		BinaryHelper.pvf(writer, leh);
		BinaryHelper.pvf(writer, lei);
		BinaryHelper.pvf(writer, lej);
		BinaryHelper.pvf(writer, lek);
		BinaryHelper.pvf(writer, lel);
		BinaryHelper.pvf(writer, lem);
		BinaryHelper.pvf(writer, leo);
		BinaryHelper.pvf(writer, lep);
		BinaryHelper.pvf(writer, leq);
		BinaryHelper.pvf(writer, ler);
		BinaryHelper.pvf(writer, les);
		BinaryHelper.pvf(writer, leu);
		BinaryHelper.pvf(writer, lew);
		BinaryHelper.pvf(writer, lex);
		BinaryHelper.pvf(writer, ley);
		BinaryHelper.pvf(writer, lez);
		BinaryHelper.pvf(writer, lfa);
		BinaryHelper.pvf(writer, lfb);
		BinaryHelper.pvf(writer, lfc);
		BinaryHelper.pvf(writer, lfd);
		BinaryHelper.pvf(writer, lfe);
		BinaryHelper.pvf(writer, lff);
		BinaryHelper.pvf(writer, lfg);
		BinaryHelper.pvf(writer, lfh);
		BinaryHelper.pvf(writer, lfi);
		BinaryHelper.pvf(writer, lfj);
		BinaryHelper.pvf(writer, lfk);
	}

	/// <summary>
	/// Reads 30 more pvg values. Deserialize calls it only when kxc is at least 217.
	/// </summary>
	private void ReadOffsets2000(BinaryReader reader)
	{
		lfl = BinaryHelper.pvg(reader);
		lfm = BinaryHelper.pvg(reader);
		lfn = BinaryHelper.pvg(reader);
		lfo = BinaryHelper.pvg(reader);
		lfp = BinaryHelper.pvg(reader);
		lfq = BinaryHelper.pvg(reader);
		lfr = BinaryHelper.pvg(reader);
		lfs = BinaryHelper.pvg(reader);
		lft = BinaryHelper.pvg(reader);
		lfu = BinaryHelper.pvg(reader);
		lfv = BinaryHelper.pvg(reader);
		lfw = BinaryHelper.pvg(reader);
		lfx = BinaryHelper.pvg(reader);
		lfy = BinaryHelper.pvg(reader);
		lfz = BinaryHelper.pvg(reader);
		lga = BinaryHelper.pvg(reader);
		lgb = BinaryHelper.pvg(reader);
		lgc = BinaryHelper.pvg(reader);
		lgd = BinaryHelper.pvg(reader);
		lge = BinaryHelper.pvg(reader);
		lgf = BinaryHelper.pvg(reader);
		lgg = BinaryHelper.pvg(reader);
		lgh = BinaryHelper.pvg(reader);
		lgi = BinaryHelper.pvg(reader);
		lgj = BinaryHelper.pvg(reader);
		lgk = BinaryHelper.pvg(reader);
		lgl = BinaryHelper.pvg(reader);
		lgm = BinaryHelper.pvg(reader);
		lgn = BinaryHelper.pvg(reader);
		lgo = BinaryHelper.pvg(reader);
	}

	/// <summary>
	/// Writes the 30 fields from ReadOffsets2000 in the same order. Serialize uses the same 217
	/// threshold, so this block appears in the output exactly when it would be read back.
	/// </summary>
	private void WriteOffsets2000(BinaryWriter writer)
	{
		BinaryHelper.pvf(writer, lfl);
		BinaryHelper.pvf(writer, lfm);
		BinaryHelper.pvf(writer, lfn);
		BinaryHelper.pvf(writer, lfo);
		BinaryHelper.pvf(writer, lfp);
		BinaryHelper.pvf(writer, lfq);
		BinaryHelper.pvf(writer, lfr);
		BinaryHelper.pvf(writer, lfs);
		BinaryHelper.pvf(writer, lft);
		BinaryHelper.pvf(writer, lfu);
		BinaryHelper.pvf(writer, lfv);
		BinaryHelper.pvf(writer, lfw);
		BinaryHelper.pvf(writer, lfx);
		BinaryHelper.pvf(writer, lfy);
		BinaryHelper.pvf(writer, lfz);
		BinaryHelper.pvf(writer, lga);
		BinaryHelper.pvf(writer, lgb);
		BinaryHelper.pvf(writer, lgc);
		BinaryHelper.pvf(writer, lgd);
		BinaryHelper.pvf(writer, lge);
		BinaryHelper.pvf(writer, lgf);
		BinaryHelper.pvf(writer, lgg);
		BinaryHelper.pvf(writer, lgh);
		BinaryHelper.pvf(writer, lgi);
		BinaryHelper.pvf(writer, lgj);
		BinaryHelper.pvf(writer, lgk);
		BinaryHelper.pvf(writer, lgl);
		BinaryHelper.pvf(writer, lgm);
		BinaryHelper.pvf(writer, lgn);
		BinaryHelper.pvf(writer, lgo);
	}

	/// <summary>
	/// Reads 56 pvg values and is called only when kxc is at least 257. Any kxc that meets this
	/// threshold also meets the lower one, so this block always follows the ReadOffsets2000 block.
	/// </summary>
	private void ReadOffsets2002(BinaryReader reader)
	{
		lgp = BinaryHelper.pvg(reader);
		lgq = BinaryHelper.pvg(reader);
		lgr = BinaryHelper.pvg(reader);
		lgs = BinaryHelper.pvg(reader);
		lgt = BinaryHelper.pvg(reader);
		lgu = BinaryHelper.pvg(reader);
		lgv = BinaryHelper.pvg(reader);
		lgw = BinaryHelper.pvg(reader);
		lgx = BinaryHelper.pvg(reader);
		lgy = BinaryHelper.pvg(reader);
		lgz = BinaryHelper.pvg(reader);
		lha = BinaryHelper.pvg(reader);
		lhb = BinaryHelper.pvg(reader);
		lhc = BinaryHelper.pvg(reader);
		lhd = BinaryHelper.pvg(reader);
		lhe = BinaryHelper.pvg(reader);
		lhf = BinaryHelper.pvg(reader);
		lhg = BinaryHelper.pvg(reader);
		lhh = BinaryHelper.pvg(reader);
		lhi = BinaryHelper.pvg(reader);
		lhj = BinaryHelper.pvg(reader);
		lhk = BinaryHelper.pvg(reader);
		lhl = BinaryHelper.pvg(reader);
		lhm = BinaryHelper.pvg(reader);
		lhn = BinaryHelper.pvg(reader);
		lho = BinaryHelper.pvg(reader);
		lhp = BinaryHelper.pvg(reader);
		lhq = BinaryHelper.pvg(reader);
		lhr = BinaryHelper.pvg(reader);
		lhs = BinaryHelper.pvg(reader);
		lht = BinaryHelper.pvg(reader);
		lhu = BinaryHelper.pvg(reader);
		lhv = BinaryHelper.pvg(reader);
		lhw = BinaryHelper.pvg(reader);
		lhx = BinaryHelper.pvg(reader);
		lhy = BinaryHelper.pvg(reader);
		lhz = BinaryHelper.pvg(reader);
		lia = BinaryHelper.pvg(reader);
		lic = BinaryHelper.pvg(reader);
		lid = BinaryHelper.pvg(reader);
		lie = BinaryHelper.pvg(reader);
		lif = BinaryHelper.pvg(reader);
		lig = BinaryHelper.pvg(reader);
		lih = BinaryHelper.pvg(reader);
		lii = BinaryHelper.pvg(reader);
		lij = BinaryHelper.pvg(reader);
		lik = BinaryHelper.pvg(reader);
		lil = BinaryHelper.pvg(reader);
		lim = BinaryHelper.pvg(reader);
		lin = BinaryHelper.pvg(reader);
		lio = BinaryHelper.pvg(reader);
		lip = BinaryHelper.pvg(reader);
		liq = BinaryHelper.pvg(reader);
		lir = BinaryHelper.pvg(reader);
		lis = BinaryHelper.pvg(reader);
		lit = BinaryHelper.pvg(reader);
	}

	/// <summary>
	/// Writes the 56 fields from ReadOffsets2002 in read order. For the same threshold reason it
	/// always comes after WriteOffsets2000.
	/// </summary>
	private void WriteOffsets2002(BinaryWriter writer)
	{
		BinaryHelper.pvf(writer, lgp);
		BinaryHelper.pvf(writer, lgq);
		BinaryHelper.pvf(writer, lgr);
		BinaryHelper.pvf(writer, lgs);
		BinaryHelper.pvf(writer, lgt);
		BinaryHelper.pvf(writer, lgu);
		BinaryHelper.pvf(writer, lgv);
		BinaryHelper.pvf(writer, lgw);
		BinaryHelper.pvf(writer, lgx);
		BinaryHelper.pvf(writer, lgy);
		BinaryHelper.pvf(writer, lgz);
		BinaryHelper.pvf(writer, lha);
		BinaryHelper.pvf(writer, lhb);
		BinaryHelper.pvf(writer, lhc);
		BinaryHelper.pvf(writer, lhd);
		BinaryHelper.pvf(writer, lhe);
		BinaryHelper.pvf(writer, lhf);
		BinaryHelper.pvf(writer, lhg);
		BinaryHelper.pvf(writer, lhh);
		BinaryHelper.pvf(writer, lhi);
		BinaryHelper.pvf(writer, lhj);
		BinaryHelper.pvf(writer, lhk);
		BinaryHelper.pvf(writer, lhl);
		BinaryHelper.pvf(writer, lhm);
		BinaryHelper.pvf(writer, lhn);
		BinaryHelper.pvf(writer, lho);
		BinaryHelper.pvf(writer, lhp);
		BinaryHelper.pvf(writer, lhq);
		BinaryHelper.pvf(writer, lhr);
		BinaryHelper.pvf(writer, lhs);
		BinaryHelper.pvf(writer, lht);
		BinaryHelper.pvf(writer, lhu);
		BinaryHelper.pvf(writer, lhv);
		BinaryHelper.pvf(writer, lhw);
		BinaryHelper.pvf(writer, lhx);
		BinaryHelper.pvf(writer, lhy);
		BinaryHelper.pvf(writer, lhz);
		BinaryHelper.pvf(writer, lia);
		BinaryHelper.pvf(writer, lic);
		BinaryHelper.pvf(writer, lid);
		BinaryHelper.pvf(writer, lie);
		BinaryHelper.pvf(writer, lif);
		BinaryHelper.pvf(writer, lig);
		BinaryHelper.pvf(writer, lih);
		BinaryHelper.pvf(writer, lii);
		BinaryHelper.pvf(writer, lij);
		BinaryHelper.pvf(writer, lik);
		BinaryHelper.pvf(writer, lil);
		BinaryHelper.pvf(writer, lim);
		BinaryHelper.pvf(writer, lin);
		BinaryHelper.pvf(writer, lio);
		BinaryHelper.pvf(writer, lip);
		BinaryHelper.pvf(writer, liq);
		BinaryHelper.pvf(writer, lir);
		BinaryHelper.pvf(writer, lis);
		BinaryHelper.pvf(writer, lit);
	}

	/// <summary>
	/// Reads 56 pvg values and is called only when kxc is at least 268, so it always follows the
	/// 2000 and 2002 blocks.
	/// </summary>
	private void ReadOffsets2003(BinaryReader reader)
	{
		liu = BinaryHelper.pvg(reader);
		liv = BinaryHelper.pvg(reader);
		liw = BinaryHelper.pvg(reader);
		lix = BinaryHelper.pvg(reader);
		liy = BinaryHelper.pvg(reader);
		liz = BinaryHelper.pvg(reader);
		lja = BinaryHelper.pvg(reader);
		ljb = BinaryHelper.pvg(reader);
		ljc = BinaryHelper.pvg(reader);
		ljd = BinaryHelper.pvg(reader);
		lje = BinaryHelper.pvg(reader);
		ljf = BinaryHelper.pvg(reader);
		ljg = BinaryHelper.pvg(reader);
		ljh = BinaryHelper.pvg(reader);
		lji = BinaryHelper.pvg(reader);
		ljj = BinaryHelper.pvg(reader);
		ljk = BinaryHelper.pvg(reader);
		ljl = BinaryHelper.pvg(reader);
		ljm = BinaryHelper.pvg(reader);
		ljn = BinaryHelper.pvg(reader);
		ljo = BinaryHelper.pvg(reader);
		ljp = BinaryHelper.pvg(reader);
		ljq = BinaryHelper.pvg(reader);
		ljr = BinaryHelper.pvg(reader);
		ljs = BinaryHelper.pvg(reader);
		ljt = BinaryHelper.pvg(reader);
		lju = BinaryHelper.pvg(reader);
		ljv = BinaryHelper.pvg(reader);
		ljw = BinaryHelper.pvg(reader);
		ljx = BinaryHelper.pvg(reader);
		ljy = BinaryHelper.pvg(reader);
		ljz = BinaryHelper.pvg(reader);
		lka = BinaryHelper.pvg(reader);
		lkb = BinaryHelper.pvg(reader);
		lkc = BinaryHelper.pvg(reader);
		lkd = BinaryHelper.pvg(reader);
		lke = BinaryHelper.pvg(reader);
		lkf = BinaryHelper.pvg(reader);
		lkg = BinaryHelper.pvg(reader);
		lkh = BinaryHelper.pvg(reader);
		lki = BinaryHelper.pvg(reader);
		lkj = BinaryHelper.pvg(reader);
		lkk = BinaryHelper.pvg(reader);
		lkl = BinaryHelper.pvg(reader);
		lkm = BinaryHelper.pvg(reader);
		lkn = BinaryHelper.pvg(reader);
		lko = BinaryHelper.pvg(reader);
		lkp = BinaryHelper.pvg(reader);
		lkq = BinaryHelper.pvg(reader);
		lkr = BinaryHelper.pvg(reader);
		lks = BinaryHelper.pvg(reader);
		lkt = BinaryHelper.pvg(reader);
		lku = BinaryHelper.pvg(reader);
		lkv = BinaryHelper.pvg(reader);
		lkw = BinaryHelper.pvg(reader);
		lkx = BinaryHelper.pvg(reader);
	}

	/// <summary>
	/// Writes the 56 fields from ReadOffsets2003 in the order they were read, from liu through lkx.
	/// </summary>
	private void WriteOffsets2003(BinaryWriter writer)
	{
		BinaryHelper.pvf(writer, liu);
		BinaryHelper.pvf(writer, liv);
		BinaryHelper.pvf(writer, liw);
		BinaryHelper.pvf(writer, lix);
		BinaryHelper.pvf(writer, liy);
		BinaryHelper.pvf(writer, liz);
		BinaryHelper.pvf(writer, lja);
		BinaryHelper.pvf(writer, ljb);
		BinaryHelper.pvf(writer, ljc);
		BinaryHelper.pvf(writer, ljd);
		BinaryHelper.pvf(writer, lje);
		BinaryHelper.pvf(writer, ljf);
		BinaryHelper.pvf(writer, ljg);
		BinaryHelper.pvf(writer, ljh);
		BinaryHelper.pvf(writer, lji);
		BinaryHelper.pvf(writer, ljj);
		BinaryHelper.pvf(writer, ljk);
		BinaryHelper.pvf(writer, ljl);
		BinaryHelper.pvf(writer, ljm);
		BinaryHelper.pvf(writer, ljn);
		BinaryHelper.pvf(writer, ljo);
		BinaryHelper.pvf(writer, ljp);
		BinaryHelper.pvf(writer, ljq);
		BinaryHelper.pvf(writer, ljr);
		BinaryHelper.pvf(writer, ljs);
		BinaryHelper.pvf(writer, ljt);
		BinaryHelper.pvf(writer, lju);
		BinaryHelper.pvf(writer, ljv);
		BinaryHelper.pvf(writer, ljw);
		BinaryHelper.pvf(writer, ljx);
		BinaryHelper.pvf(writer, ljy);
		BinaryHelper.pvf(writer, ljz);
		BinaryHelper.pvf(writer, lka);
		BinaryHelper.pvf(writer, lkb);
		BinaryHelper.pvf(writer, lkc);
		BinaryHelper.pvf(writer, lkd);
		BinaryHelper.pvf(writer, lke);
		BinaryHelper.pvf(writer, lkf);
		BinaryHelper.pvf(writer, lkg);
		BinaryHelper.pvf(writer, lkh);
		BinaryHelper.pvf(writer, lki);
		BinaryHelper.pvf(writer, lkj);
		BinaryHelper.pvf(writer, lkk);
		BinaryHelper.pvf(writer, lkl);
		BinaryHelper.pvf(writer, lkm);
		BinaryHelper.pvf(writer, lkn);
		BinaryHelper.pvf(writer, lko);
		BinaryHelper.pvf(writer, lkp);
		BinaryHelper.pvf(writer, lkq);
		BinaryHelper.pvf(writer, lkr);
		BinaryHelper.pvf(writer, lks);
		BinaryHelper.pvf(writer, lkt);
		BinaryHelper.pvf(writer, lku);
		BinaryHelper.pvf(writer, lkv);
		BinaryHelper.pvf(writer, lkw);
		BinaryHelper.pvf(writer, lkx);
	}

	/// <summary>
	/// Reads the last optional block, present when kxc is at least 274. It is kept whole as 152 raw
	/// bytes rather than split into fields.
	/// </summary>
	private void ReadOffsets2007(BinaryReader reader)
	{
		lky = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes lky back unchanged. Its length decides how many bytes this block takes in the output.
	/// </summary>
	private void WriteOffsets2007(BinaryWriter writer)
	{
		writer.Write(lky);
	}

	/// <summary>
	/// Reads the whole record. Fixed sections come first, with three single pvh values (kxm, kxp,
	/// kyb) read between them at their set positions. Each optional block is then read once kxc has
	/// reached its threshold. The checks are separate, but the thresholds rise in order, so the
	/// blocks read always form a prefix. For kxc = 260, the 2000 and 2002 blocks are read and the
	/// 2003 and 2007 blocks are skipped; their fields keep the values they already held.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		ReadBase(reader);
		// kxm sits between the header and the ReadShorts block, and Serialize writes it at the
		// same point.
		kxm = BinaryHelper.pvh(reader);
		ReadShorts(reader);
		kxp = BinaryHelper.pvh(reader);
		ReadLongs(reader);
		kyb = BinaryHelper.pvh(reader);
		ReadOffsets97(reader);
		// kxc was set inside ReadBase above, which is why the header must be read before these
		// tests.
		if (kxc >= 217)
		{
			ReadOffsets2000(reader);
		}
		// Checked on its own rather than nested, yet it can only pass when the 217 test above has
		// passed too.
		if (kxc >= 257)
		{
			ReadOffsets2002(reader);
		}
		if (kxc >= 268)
		{
			ReadOffsets2003(reader);
		}
		if (kxc >= 274)
		{
			ReadOffsets2007(reader);
		}
	}

	/// <summary>
	/// Writes the record in the order Deserialize reads it, using the current kxc to choose the
	/// optional blocks. Changing kxc after a read changes which blocks are written. Raising it from
	/// 260 to 270 adds the 2003 block, filled from whatever liu to lkx hold; lowering it drops
	/// blocks along with their data.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		WriteBase(writer);
		BinaryHelper.pvf(writer, kxm);
		WriteShorts(writer);
		BinaryHelper.pvf(writer, kxp);
		WriteLongs(writer);
		BinaryHelper.pvf(writer, kyb);
		WriteOffsets97(writer);
		// These thresholds must match the ones in Deserialize exactly, or a written record would
		// not read back the same way.
		if (kxc >= 217)
		{
			WriteOffsets2000(writer);
		}
		if (kxc >= 257)
		{
			WriteOffsets2002(writer);
		}
		if (kxc >= 268)
		{
			WriteOffsets2003(writer);
		}
		if (kxc >= 274)
		{
			WriteOffsets2007(writer);
		}
	}

	/// <summary>
	/// Shifts offsets that point past a position by a signed amount, so they keep pointing at the
	/// same data after bytes are inserted or removed there. Only these 44 fields, all from the
	/// ReadOffsets97 block, are adjusted here; every other field is left as it is.
	/// </summary>
	public void Advance(long position, long delta)
	{
		// The test is strictly greater than. With position = 1000 and delta = 24, an offset of
		// 1200 becomes 1224, while offsets of 1000 or 800 stay put. A negative delta moves offsets
		// back in the same way.
		if (kzc > position)
		{
			kzc += delta;
		}
		if (lby > position)
		{
			lby += delta;
		}
		if (kzo > position)
		{
			kzo += delta;
		}
		if (lbu > position)
		{
			lbu += delta;
		}
		if (kzm > position)
		{
			kzm += delta;
		}
		if (kzk > position)
		{
			kzk += delta;
		}
		if (lcr > position)
		{
			lcr += delta;
		}
		if (kzq > position)
		{
			kzq += delta;
		}
		if (kzi > position)
		{
			kzi += delta;
		}
		if (lcn > position)
		{
			lcn += delta;
		}
		if (leu > position)
		{
			leu += delta;
		}
		if (lbi > position)
		{
			lbi += delta;
		}
		if (lbk > position)
		{
			lbk += delta;
		}
		if (kzu > position)
		{
			kzu += delta;
		}
		if (kzw > position)
		{
			kzw += delta;
		}
		if (lci > position)
		{
			lci += delta;
		}
		if (lbg > position)
		{
			lbg += delta;
		}
		if (lbe > position)
		{
			lbe += delta;
		}
		if (lay > position)
		{
			lay += delta;
		}
		if (kzs > position)
		{
			kzs += delta;
		}
		if (ldm > position)
		{
			ldm += delta;
		}
		if (lcy > position)
		{
			lcy += delta;
		}
		if (lcg > position)
		{
			lcg += delta;
		}
		if (ldw > position)
		{
			ldw += delta;
		}
		if (ler > position)
		{
			ler += delta;
		}
		if (lce > position)
		{
			lce += delta;
		}
		if (lcc > position)
		{
			lcc += delta;
		}
		if (lds > position)
		{
			lds += delta;
		}
		if (lfh > position)
		{
			lfh += delta;
		}
		if (kzy > position)
		{
			kzy += delta;
		}
		if (ldo > position)
		{
			ldo += delta;
		}
		if (lcu > position)
		{
			lcu += delta;
		}
		if (lae > position)
		{
			lae += delta;
		}
		if (lai > position)
		{
			lai += delta;
		}
		if (lag > position)
		{
			lag += delta;
		}
		if (lac > position)
		{
			lac += delta;
		}
		if (lak > position)
		{
			lak += delta;
		}
		if (laq > position)
		{
			laq += delta;
		}
		if (lbm > position)
		{
			lbm += delta;
		}
		if (lca > position)
		{
			lca += delta;
		}
		if (kzg > position)
		{
			kzg += delta;
		}
		if (lam > position)
		{
			lam += delta;
		}
		if (lao > position)
		{
			lao += delta;
		}
		// Each field is tested and updated on its own, so the order of these checks does not
		// change the result.
		if (laa > position)
		{
			laa += delta;
		}
	}

	/// <summary>
	/// Does no setup of its own, so every field holds only what its declaration gives it until
	/// Deserialize fills it. Serialize on such a record relies on those values, including kxc for
	/// choosing the optional blocks.
	/// </summary>
	public FileRecord()
	{
	}
}
