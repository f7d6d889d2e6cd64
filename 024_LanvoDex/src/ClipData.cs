/*
 * Reads and writes one fixed-layout binary record as a flat run of fields in a fixed order, and
 * can shift a chosen set of its stored values past a given point. Deserialize calls the header,
 * section and block readers in sequence, and Serialize calls the matching writers in the same
 * sequence, so each Read/Write pair must stay an exact mirror for a record to round-trip byte for
 * byte. The second header value, abvq, is read first and decides how many trailing blocks follow
 * the first offset block; Serialize tests the same field, so the output layout follows abvq at
 * write time. IsFlagSet and AdvanceTimeline change loaded fields in place, and those changes
 * appear in the next Serialize.
 */
using System.IO;

internal partial class ClipData : RecordBase
{
	/// <summary>
	/// Views bit 0x200 of abvu as a boolean, leaving the other bits of abvu untouched when it is
	/// read and, within the low sixteen bits, when it is written.
	/// </summary>
	public bool IsFlagSet
	{
		get
		{
			// Masking and comparing to the mask itself is true only when that one bit is on; for
			// example abvu = 0x0301 gives 0x0200 and so true, while 0x0101 gives 0 and so false.
			return (abvu & 0x200) == 0x200;
		}
		set
		{
			if (value)
			{
				// OR-ing sets the bit and is idempotent, so setting true twice leaves abvu as
				// after the first call; the early return skips the clearing step below.
				abvu |= 0x200;
				return;
			}
			// 0xFDFF is 0xFFFF with bit 0x200 removed, so for example 0x0301 & 0xFDFF = 0x0101:
			// the flag goes off and bits 0x100 and 0x001 stay as they were.
			abvu &= 0xFDFF;
		}
	}

	/// <summary>
	/// Reads the fixed header: seven values through BinaryHelper.hyo, then a 32-bit integer, two
	/// single bytes and a 12-byte block. Must run before anything that tests abvq, since abvq is
	/// the second value read here.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		abvp = BinaryHelper.hyo(reader);
		abvq = BinaryHelper.hyo(reader);
		abvr = BinaryHelper.hyo(reader);
		abvs = BinaryHelper.hyo(reader);
		abvt = BinaryHelper.hyo(reader);
		abvu = BinaryHelper.hyo(reader);
		abvv = BinaryHelper.hyo(reader);
		// ReadInt32 throws EndOfStreamException if fewer than four bytes remain, so a truncated
		// header fails here rather than leaving the field half-filled.
		abvw = reader.ReadInt32();
		abvx = reader.ReadByte();
		abvy = reader.ReadByte();
		// ReadBytes returns a shorter array instead of throwing when the stream ends early, so
		// abvz can hold fewer than 12 bytes after a truncated read.
		abvz = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirror of ReadHeader: the same fields in the same order, with hym as the writer for each
	/// value that hyo read.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.hym(writer, abvp);
		BinaryHelper.hym(writer, abvq);
		BinaryHelper.hym(writer, abvr);
		BinaryHelper.hym(writer, abvs);
		BinaryHelper.hym(writer, abvt);
		BinaryHelper.hym(writer, abvu);
		BinaryHelper.hym(writer, abvv);
		writer.Write(abvw);
		writer.Write(abvx);
		writer.Write(abvy);
		// BinaryWriter.Write(byte[]) writes the array as-is with no length prefix, so abvz must
		// still hold exactly 12 bytes or every later field shifts in the output; a null array
		// makes this call throw.
		writer.Write(abvz);
	}

	/// <summary>
	/// Reads a raw 26-byte block followed by one hyo value; Deserialize calls it right after
	/// reading abwa.
	/// </summary>
	private void ReadShortSection(BinaryReader reader)
	{
		abwb = reader.ReadBytes(26);
		abwc = BinaryHelper.hyo(reader);
	}

	/// <summary>
	/// Writes the short section back; abwb must be 26 bytes long for the following fields to land
	/// where ReadShortSection expects them.
	/// </summary>
	private void WriteShortSection(BinaryWriter writer)
	{
		writer.Write(abwb);
		BinaryHelper.hym(writer, abwc);
	}

	/// <summary>
	/// Reads one hyn value, an 8-byte block, eight 32-bit integers and a trailing 44-byte block, in
	/// that order.
	/// </summary>
	private void ReadLongSection(BinaryReader reader)
	{
		abwe = BinaryHelper.hyn(reader);
		abwf = reader.ReadBytes(8);
		abwg = reader.ReadInt32();
		abwh = reader.ReadInt32();
		abwi = reader.ReadInt32();
		abwj = reader.ReadInt32();
		abwk = reader.ReadInt32();
		abwl = reader.ReadInt32();
		abwm = reader.ReadInt32();
		abwn = reader.ReadInt32();
		// Like the other ReadBytes calls, this yields fewer than 44 bytes if the stream ends
		// early, without raising an error.
		abwo = reader.ReadBytes(44);
	}

	/// <summary>
	/// Mirror of ReadLongSection; abwf and abwo go out without length prefixes, so their lengths (8
	/// and 44) must be unchanged for the record to keep its layout.
	/// </summary>
	private void WriteLongSection(BinaryWriter writer)
	{
		BinaryHelper.hym(writer, abwe);
		writer.Write(abwf);
		writer.Write(abwg);
		writer.Write(abwh);
		writer.Write(abwi);
		writer.Write(abwj);
		writer.Write(abwk);
		writer.Write(abwl);
		writer.Write(abwm);
		writer.Write(abwn);
		writer.Write(abwo);
	}

	/// <summary>
	/// Reads the first and always-present offset block, a long run of hyn values from abwq through
	/// acdt. Every field that AdvanceTimeline shifts is loaded here; the later blocks hold none of
	/// them.
	/// </summary>
	private void ReadOffsets97(BinaryReader reader)
	{
		// Each hyn call consumes its value before the next starts, so reordering or dropping any
		// line here misaligns every field after it unless WriteOffsets97 changes the same way.
		abwq = BinaryHelper.hyn(reader);
		abwr = BinaryHelper.hyn(reader);
		abws = BinaryHelper.hyn(reader);
		abwt = BinaryHelper.hyn(reader);
		abwu = BinaryHelper.hyn(reader);
		abwv = BinaryHelper.hyn(reader);
		abww = BinaryHelper.hyn(reader);
		abwx = BinaryHelper.hyn(reader);
		abwy = BinaryHelper.hyn(reader);
		abwz = BinaryHelper.hyn(reader);
		abxa = BinaryHelper.hyn(reader);
		abxb = BinaryHelper.hyn(reader);
		abxc = BinaryHelper.hyn(reader);
		abxd = BinaryHelper.hyn(reader);
		abxe = BinaryHelper.hyn(reader);
		abxf = BinaryHelper.hyn(reader);
		abxg = BinaryHelper.hyn(reader);
		abxh = BinaryHelper.hyn(reader);
		abxi = BinaryHelper.hyn(reader);
		abxj = BinaryHelper.hyn(reader);
		abxk = BinaryHelper.hyn(reader);
		abxl = BinaryHelper.hyn(reader);
		abxm = BinaryHelper.hyn(reader);
		abxn = BinaryHelper.hyn(reader);
		abxo = BinaryHelper.hyn(reader);
		abxp = BinaryHelper.hyn(reader);
		abxq = BinaryHelper.hyn(reader);
		abxr = BinaryHelper.hyn(reader);
		abxs = BinaryHelper.hyn(reader);
		abxt = BinaryHelper.hyn(reader);
		abxu = BinaryHelper.hyn(reader);
		abxv = BinaryHelper.hyn(reader);
		abxw = BinaryHelper.hyn(reader);
		abxx = BinaryHelper.hyn(reader);
		abxy = BinaryHelper.hyn(reader);
		abxz = BinaryHelper.hyn(reader);
		abya = BinaryHelper.hyn(reader);
		abyb = BinaryHelper.hyn(reader);
		abyc = BinaryHelper.hyn(reader);
		abyd = BinaryHelper.hyn(reader);
		abye = BinaryHelper.hyn(reader);
		abyf = BinaryHelper.hyn(reader);
		abyg = BinaryHelper.hyn(reader);
		abyh = BinaryHelper.hyn(reader);
		abyi = BinaryHelper.hyn(reader);
		abyj = BinaryHelper.hyn(reader);
		abyk = BinaryHelper.hyn(reader);
		abyl = BinaryHelper.hyn(reader);
		abym = BinaryHelper.hyn(reader);
		abyn = BinaryHelper.hyn(reader);
		abyo = BinaryHelper.hyn(reader);
		abyp = BinaryHelper.hyn(reader);
		abyq = BinaryHelper.hyn(reader);
		abyr = BinaryHelper.hyn(reader);
		abys = BinaryHelper.hyn(reader);
		abyt = BinaryHelper.hyn(reader);
		abyu = BinaryHelper.hyn(reader);
		abyv = BinaryHelper.hyn(reader);
		abyw = BinaryHelper.hyn(reader);
		abyx = BinaryHelper.hyn(reader);
		abyy = BinaryHelper.hyn(reader);
		abyz = BinaryHelper.hyn(reader);
		abza = BinaryHelper.hyn(reader);
		abzb = BinaryHelper.hyn(reader);
		abzc = BinaryHelper.hyn(reader);
		abzd = BinaryHelper.hyn(reader);
		abze = BinaryHelper.hyn(reader);
		abzf = BinaryHelper.hyn(reader);
		abzg = BinaryHelper.hyn(reader);
		abzh = BinaryHelper.hyn(reader);
		abzi = BinaryHelper.hyn(reader);
		abzj = BinaryHelper.hyn(reader);
		abzk = BinaryHelper.hyn(reader);
		abzl = BinaryHelper.hyn(reader);
		abzm = BinaryHelper.hyn(reader);
		abzn = BinaryHelper.hyn(reader);
		abzo = BinaryHelper.hyn(reader);
		abzp = BinaryHelper.hyn(reader);
		abzq = BinaryHelper.hyn(reader);
		abzr = BinaryHelper.hyn(reader);
		abzs = BinaryHelper.hyn(reader);
		abzt = BinaryHelper.hyn(reader);
		abzu = BinaryHelper.hyn(reader);
		abzv = BinaryHelper.hyn(reader);
		abzw = BinaryHelper.hyn(reader);
		abzx = BinaryHelper.hyn(reader);
		abzy = BinaryHelper.hyn(reader);
		abzz = BinaryHelper.hyn(reader);
		acaa = BinaryHelper.hyn(reader);
		acab = BinaryHelper.hyn(reader);
		acac = BinaryHelper.hyn(reader);
		acad = BinaryHelper.hyn(reader);
		acae = BinaryHelper.hyn(reader);
		acaf = BinaryHelper.hyn(reader);
		acag = BinaryHelper.hyn(reader);
		acah = BinaryHelper.hyn(reader);
		acai = BinaryHelper.hyn(reader);
		acaj = BinaryHelper.hyn(reader);
		acak = BinaryHelper.hyn(reader);
		acal = BinaryHelper.hyn(reader);
		acam = BinaryHelper.hyn(reader);
		acan = BinaryHelper.hyn(reader);
		acao = BinaryHelper.hyn(reader);
		acap = BinaryHelper.hyn(reader);
		acaq = BinaryHelper.hyn(reader);
		acar = BinaryHelper.hyn(reader);
		acas = BinaryHelper.hyn(reader);
		acat = BinaryHelper.hyn(reader);
		acau = BinaryHelper.hyn(reader);
		acav = BinaryHelper.hyn(reader);
		acaw = BinaryHelper.hyn(reader);
		acax = BinaryHelper.hyn(reader);
		acay = BinaryHelper.hyn(reader);
		acaz = BinaryHelper.hyn(reader);
		acba = BinaryHelper.hyn(reader);
		acbb = BinaryHelper.hyn(reader);
		acbc = BinaryHelper.hyn(reader);
		acbd = BinaryHelper.hyn(reader);
		acbe = BinaryHelper.hyn(reader);
		acbf = BinaryHelper.hyn(reader);
		acbg = BinaryHelper.hyn(reader);
		acbh = BinaryHelper.hyn(reader);
		acbi = BinaryHelper.hyn(reader);
		acbj = BinaryHelper.hyn(reader);
		acbk = BinaryHelper.hyn(reader);
		acbl = BinaryHelper.hyn(reader);
		acbm = BinaryHelper.hyn(reader);
		acbn = BinaryHelper.hyn(reader);
		acbo = BinaryHelper.hyn(reader);
		acbp = BinaryHelper.hyn(reader);
		acbq = BinaryHelper.hyn(reader);
		acbr = BinaryHelper.hyn(reader);
		acbs = BinaryHelper.hyn(reader);
		acbt = BinaryHelper.hyn(reader);
		acbu = BinaryHelper.hyn(reader);
		acbv = BinaryHelper.hyn(reader);
		acbw = BinaryHelper.hyn(reader);
		acbx = BinaryHelper.hyn(reader);
		acby = BinaryHelper.hyn(reader);
		acbz = BinaryHelper.hyn(reader);
		acca = BinaryHelper.hyn(reader);
		accb = BinaryHelper.hyn(reader);
		accc = BinaryHelper.hyn(reader);
		accd = BinaryHelper.hyn(reader);
		acce = BinaryHelper.hyn(reader);
		accf = BinaryHelper.hyn(reader);
		accg = BinaryHelper.hyn(reader);
		acch = BinaryHelper.hyn(reader);
		acci = BinaryHelper.hyn(reader);
		accj = BinaryHelper.hyn(reader);
		acck = BinaryHelper.hyn(reader);
		accl = BinaryHelper.hyn(reader);
		accm = BinaryHelper.hyn(reader);
		accn = BinaryHelper.hyn(reader);
		acco = BinaryHelper.hyn(reader);
		accp = BinaryHelper.hyn(reader);
		accq = BinaryHelper.hyn(reader);
		accr = BinaryHelper.hyn(reader);
		accs = BinaryHelper.hyn(reader);
		acct = BinaryHelper.hyn(reader);
		accu = BinaryHelper.hyn(reader);
		accv = BinaryHelper.hyn(reader);
		accw = BinaryHelper.hyn(reader);
		accx = BinaryHelper.hyn(reader);
		accy = BinaryHelper.hyn(reader);
		accz = BinaryHelper.hyn(reader);
		acda = BinaryHelper.hyn(reader);
		acdb = BinaryHelper.hyn(reader);
		acdc = BinaryHelper.hyn(reader);
		acdd = BinaryHelper.hyn(reader);
		acde = BinaryHelper.hyn(reader);
		acdf = BinaryHelper.hyn(reader);
		acdg = BinaryHelper.hyn(reader);
		acdh = BinaryHelper.hyn(reader);
		acdi = BinaryHelper.hyn(reader);
		acdj = BinaryHelper.hyn(reader);
		acdk = BinaryHelper.hyn(reader);
		acdl = BinaryHelper.hyn(reader);
		acdm = BinaryHelper.hyn(reader);
		acdn = BinaryHelper.hyn(reader);
		acdo = BinaryHelper.hyn(reader);
		acdp = BinaryHelper.hyn(reader);
		acdq = BinaryHelper.hyn(reader);
		acdr = BinaryHelper.hyn(reader);
		acds = BinaryHelper.hyn(reader);
		acdt = BinaryHelper.hyn(reader);
	}

	/// <summary>
	/// Writes the first offset block with hym in the exact field order ReadOffsets97 uses; this
	/// block is written for every abvq value.
	/// </summary>
	private void WriteOffsets97(BinaryWriter writer)
	{
		BinaryHelper.hym(writer, abwq);
		BinaryHelper.hym(writer, abwr);
		BinaryHelper.hym(writer, abws);
		BinaryHelper.hym(writer, abwt);
		BinaryHelper.hym(writer, abwu);
		BinaryHelper.hym(writer, abwv);
		BinaryHelper.hym(writer, abww);
		BinaryHelper.hym(writer, abwx);
		BinaryHelper.hym(writer, abwy);
		BinaryHelper.hym(writer, abwz);
		BinaryHelper.hym(writer, abxa);
		BinaryHelper.hym(writer, abxb);
		BinaryHelper.hym(writer, abxc);
		BinaryHelper.hym(writer, abxd);
		BinaryHelper.hym(writer, abxe);
		BinaryHelper.hym(writer, abxf);
		BinaryHelper.hym(writer, abxg);
		BinaryHelper.hym(writer, abxh);
		BinaryHelper.hym(writer, abxi);
		BinaryHelper.hym(writer, abxj);
		BinaryHelper.hym(writer, abxk);
		BinaryHelper.hym(writer, abxl);
		BinaryHelper.hym(writer, abxm);
		BinaryHelper.hym(writer, abxn);
		BinaryHelper.hym(writer, abxo);
		BinaryHelper.hym(writer, abxp);
		BinaryHelper.hym(writer, abxq);
		BinaryHelper.hym(writer, abxr);
		BinaryHelper.hym(writer, abxs);
		BinaryHelper.hym(writer, abxt);
		BinaryHelper.hym(writer, abxu);
		BinaryHelper.hym(writer, abxv);
		BinaryHelper.hym(writer, abxw);
		BinaryHelper.hym(writer, abxx);
		BinaryHelper.hym(writer, abxy);
		BinaryHelper.hym(writer, abxz);
		BinaryHelper.hym(writer, abya);
		BinaryHelper.hym(writer, abyb);
		BinaryHelper.hym(writer, abyc);
		BinaryHelper.hym(writer, abyd);
		BinaryHelper.hym(writer, abye);
		BinaryHelper.hym(writer, abyf);
		BinaryHelper.hym(writer, abyg);
		BinaryHelper.hym(writer, abyh);
		BinaryHelper.hym(writer, abyi);
		BinaryHelper.hym(writer, abyj);
		BinaryHelper.hym(writer, abyk);
		BinaryHelper.hym(writer, abyl);
		BinaryHelper.hym(writer, abym);
		BinaryHelper.hym(writer, abyn);
		BinaryHelper.hym(writer, abyo);
		BinaryHelper.hym(writer, abyp);
		BinaryHelper.hym(writer, abyq);
		BinaryHelper.hym(writer, abyr);
		BinaryHelper.hym(writer, abys);
		BinaryHelper.hym(writer, abyt);
		BinaryHelper.hym(writer, abyu);
		BinaryHelper.hym(writer, abyv);
		BinaryHelper.hym(writer, abyw);
		BinaryHelper.hym(writer, abyx);
		BinaryHelper.hym(writer, abyy);
		BinaryHelper.hym(writer, abyz);
		BinaryHelper.hym(writer, abza);
		BinaryHelper.hym(writer, abzb);
		BinaryHelper.hym(writer, abzc);
		BinaryHelper.hym(writer, abzd);
		BinaryHelper.hym(writer, abze);
		BinaryHelper.hym(writer, abzf);
		BinaryHelper.hym(writer, abzg);
		BinaryHelper.hym(writer, abzh);
		BinaryHelper.hym(writer, abzi);
		BinaryHelper.hym(writer, abzj);
		BinaryHelper.hym(writer, abzk);
		BinaryHelper.hym(writer, abzl);
		BinaryHelper.hym(writer, abzm);
		BinaryHelper.hym(writer, abzn);
		BinaryHelper.hym(writer, abzo);
		BinaryHelper.hym(writer, abzp);
		BinaryHelper.hym(writer, abzq);
		BinaryHelper.hym(writer, abzr);
		BinaryHelper.hym(writer, abzs);
		BinaryHelper.hym(writer, abzt);
		BinaryHelper.hym(writer, abzu);
		BinaryHelper.hym(writer, abzv);
		BinaryHelper.hym(writer, abzw);
		BinaryHelper.hym(writer, abzx);
		BinaryHelper.hym(writer, abzy);
		BinaryHelper.hym(writer, abzz);
		BinaryHelper.hym(writer, acaa);
		BinaryHelper.hym(writer, acab);
		BinaryHelper.hym(writer, acac);
		BinaryHelper.hym(writer, acad);
		BinaryHelper.hym(writer, acae);
		BinaryHelper.hym(writer, acaf);
		BinaryHelper.hym(writer, acag);
		BinaryHelper.hym(writer, acah);
		BinaryHelper.hym(writer, acai);
		BinaryHelper.hym(writer, acaj);
		BinaryHelper.hym(writer, acak);
		BinaryHelper.hym(writer, acal);
		BinaryHelper.hym(writer, acam);
		BinaryHelper.hym(writer, acan);
		BinaryHelper.hym(writer, acao);
		BinaryHelper.hym(writer, acap);
		BinaryHelper.hym(writer, acaq);
		BinaryHelper.hym(writer, acar);
		BinaryHelper.hym(writer, acas);
		BinaryHelper.hym(writer, acat);
		BinaryHelper.hym(writer, acau);
		BinaryHelper.hym(writer, acav);
		BinaryHelper.hym(writer, acaw);
		BinaryHelper.hym(writer, acax);
		BinaryHelper.hym(writer, acay);
		BinaryHelper.hym(writer, acaz);
		BinaryHelper.hym(writer, acba);
		BinaryHelper.hym(writer, acbb);
		BinaryHelper.hym(writer, acbc);
		BinaryHelper.hym(writer, acbd);
		BinaryHelper.hym(writer, acbe);
		BinaryHelper.hym(writer, acbf);
		BinaryHelper.hym(writer, acbg);
		BinaryHelper.hym(writer, acbh);
		BinaryHelper.hym(writer, acbi);
		BinaryHelper.hym(writer, acbj);
		BinaryHelper.hym(writer, acbk);
		BinaryHelper.hym(writer, acbl);
		BinaryHelper.hym(writer, acbm);
		BinaryHelper.hym(writer, acbn);
		BinaryHelper.hym(writer, acbo);
		BinaryHelper.hym(writer, acbp);
		BinaryHelper.hym(writer, acbq);
		BinaryHelper.hym(writer, acbr);
		BinaryHelper.hym(writer, acbs);
		BinaryHelper.hym(writer, acbt);
		BinaryHelper.hym(writer, acbu);
		BinaryHelper.hym(writer, acbv);
		BinaryHelper.hym(writer, acbw);
		BinaryHelper.hym(writer, acbx);
		BinaryHelper.hym(writer, acby);
		BinaryHelper.hym(writer, acbz);
		BinaryHelper.hym(writer, acca);
		BinaryHelper.hym(writer, accb);
		BinaryHelper.hym(writer, accc);
		BinaryHelper.hym(writer, accd);
		BinaryHelper.hym(writer, acce);
		BinaryHelper.hym(writer, accf);
		BinaryHelper.hym(writer, accg);
		BinaryHelper.hym(writer, acch);
		BinaryHelper.hym(writer, acci);
		BinaryHelper.hym(writer, accj);
		BinaryHelper.hym(writer, acck);
		BinaryHelper.hym(writer, accl);
		BinaryHelper.hym(writer, accm);
		BinaryHelper.hym(writer, accn);
		BinaryHelper.hym(writer, acco);
		BinaryHelper.hym(writer, accp);
		BinaryHelper.hym(writer, accq);
		BinaryHelper.hym(writer, accr);
		BinaryHelper.hym(writer, accs);
		BinaryHelper.hym(writer, acct);
		BinaryHelper.hym(writer, accu);
		BinaryHelper.hym(writer, accv);
		BinaryHelper.hym(writer, accw);
		BinaryHelper.hym(writer, accx);
		BinaryHelper.hym(writer, accy);
		BinaryHelper.hym(writer, accz);
		BinaryHelper.hym(writer, acda);
		BinaryHelper.hym(writer, acdb);
		BinaryHelper.hym(writer, acdc);
		BinaryHelper.hym(writer, acdd);
		BinaryHelper.hym(writer, acde);
		BinaryHelper.hym(writer, acdf);
		BinaryHelper.hym(writer, acdg);
		BinaryHelper.hym(writer, acdh);
		BinaryHelper.hym(writer, acdi);
		BinaryHelper.hym(writer, acdj);
		BinaryHelper.hym(writer, acdk);
		BinaryHelper.hym(writer, acdl);
		BinaryHelper.hym(writer, acdm);
		BinaryHelper.hym(writer, acdn);
		BinaryHelper.hym(writer, acdo);
		BinaryHelper.hym(writer, acdp);
		BinaryHelper.hym(writer, acdq);
		BinaryHelper.hym(writer, acdr);
		BinaryHelper.hym(writer, acds);
		BinaryHelper.hym(writer, acdt);
	}

	/// <summary>
	/// Reads the first optional block, abvq &gt;= 217, a run of hyn values from acdu through acex.
	/// </summary>
	private void ReadOffsets2000(BinaryReader reader)
	{
		acdu = BinaryHelper.hyn(reader);
		acdv = BinaryHelper.hyn(reader);
		acdw = BinaryHelper.hyn(reader);
		acdx = BinaryHelper.hyn(reader);
		acdy = BinaryHelper.hyn(reader);
		acdz = BinaryHelper.hyn(reader);
		acea = BinaryHelper.hyn(reader);
		aceb = BinaryHelper.hyn(reader);
		acec = BinaryHelper.hyn(reader);
		aced = BinaryHelper.hyn(reader);
		acee = BinaryHelper.hyn(reader);
		acef = BinaryHelper.hyn(reader);
		aceg = BinaryHelper.hyn(reader);
		aceh = BinaryHelper.hyn(reader);
		acei = BinaryHelper.hyn(reader);
		acej = BinaryHelper.hyn(reader);
		acek = BinaryHelper.hyn(reader);
		acel = BinaryHelper.hyn(reader);
		acem = BinaryHelper.hyn(reader);
		acen = BinaryHelper.hyn(reader);
		aceo = BinaryHelper.hyn(reader);
		acep = BinaryHelper.hyn(reader);
		aceq = BinaryHelper.hyn(reader);
		acer = BinaryHelper.hyn(reader);
		aces = BinaryHelper.hyn(reader);
		acet = BinaryHelper.hyn(reader);
		aceu = BinaryHelper.hyn(reader);
		acev = BinaryHelper.hyn(reader);
		acew = BinaryHelper.hyn(reader);
		acex = BinaryHelper.hyn(reader);
	}

	/// <summary>
	/// Writes the block read by ReadOffsets2000, in the same order; Serialize calls it only when
	/// abvq &gt;= 217.
	/// </summary>
	private void WriteOffsets2000(BinaryWriter writer)
	{
		BinaryHelper.hym(writer, acdu);
		BinaryHelper.hym(writer, acdv);
		BinaryHelper.hym(writer, acdw);
		BinaryHelper.hym(writer, acdx);
		BinaryHelper.hym(writer, acdy);
		BinaryHelper.hym(writer, acdz);
		BinaryHelper.hym(writer, acea);
		BinaryHelper.hym(writer, aceb);
		BinaryHelper.hym(writer, acec);
		BinaryHelper.hym(writer, aced);
		BinaryHelper.hym(writer, acee);
		BinaryHelper.hym(writer, acef);
		BinaryHelper.hym(writer, aceg);
		BinaryHelper.hym(writer, aceh);
		BinaryHelper.hym(writer, acei);
		BinaryHelper.hym(writer, acej);
		BinaryHelper.hym(writer, acek);
		BinaryHelper.hym(writer, acel);
		BinaryHelper.hym(writer, acem);
		BinaryHelper.hym(writer, acen);
		BinaryHelper.hym(writer, aceo);
		BinaryHelper.hym(writer, acep);
		BinaryHelper.hym(writer, aceq);
		BinaryHelper.hym(writer, acer);
		BinaryHelper.hym(writer, aces);
		BinaryHelper.hym(writer, acet);
		BinaryHelper.hym(writer, aceu);
		BinaryHelper.hym(writer, acev);
		BinaryHelper.hym(writer, acew);
		BinaryHelper.hym(writer, acex);
	}

	/// <summary>
	/// Reads the second optional block, abvq &gt;= 257, of hyn values from acey through achb, and
	/// it always follows the block read by ReadOffsets2000.
	/// </summary>
	private void ReadOffsets2002(BinaryReader reader)
	{
		acey = BinaryHelper.hyn(reader);
		acez = BinaryHelper.hyn(reader);
		acfa = BinaryHelper.hyn(reader);
		acfb = BinaryHelper.hyn(reader);
		acfc = BinaryHelper.hyn(reader);
		acfd = BinaryHelper.hyn(reader);
		acfe = BinaryHelper.hyn(reader);
		acff = BinaryHelper.hyn(reader);
		acfg = BinaryHelper.hyn(reader);
		acfh = BinaryHelper.hyn(reader);
		acfi = BinaryHelper.hyn(reader);
		acfj = BinaryHelper.hyn(reader);
		acfk = BinaryHelper.hyn(reader);
		acfl = BinaryHelper.hyn(reader);
		acfm = BinaryHelper.hyn(reader);
		acfn = BinaryHelper.hyn(reader);
		acfo = BinaryHelper.hyn(reader);
		acfp = BinaryHelper.hyn(reader);
		acfq = BinaryHelper.hyn(reader);
		acfr = BinaryHelper.hyn(reader);
		acfs = BinaryHelper.hyn(reader);
		acft = BinaryHelper.hyn(reader);
		acfu = BinaryHelper.hyn(reader);
		acfv = BinaryHelper.hyn(reader);
		acfw = BinaryHelper.hyn(reader);
		acfx = BinaryHelper.hyn(reader);
		acfy = BinaryHelper.hyn(reader);
		acfz = BinaryHelper.hyn(reader);
		acga = BinaryHelper.hyn(reader);
		acgb = BinaryHelper.hyn(reader);
		acgc = BinaryHelper.hyn(reader);
		acgd = BinaryHelper.hyn(reader);
		acge = BinaryHelper.hyn(reader);
		acgf = BinaryHelper.hyn(reader);
		acgg = BinaryHelper.hyn(reader);
		acgh = BinaryHelper.hyn(reader);
		acgi = BinaryHelper.hyn(reader);
		acgj = BinaryHelper.hyn(reader);
		acgk = BinaryHelper.hyn(reader);
		acgl = BinaryHelper.hyn(reader);
		acgm = BinaryHelper.hyn(reader);
		acgn = BinaryHelper.hyn(reader);
		acgo = BinaryHelper.hyn(reader);
		acgp = BinaryHelper.hyn(reader);
		acgq = BinaryHelper.hyn(reader);
		acgr = BinaryHelper.hyn(reader);
		acgs = BinaryHelper.hyn(reader);
		acgt = BinaryHelper.hyn(reader);
		acgu = BinaryHelper.hyn(reader);
		acgv = BinaryHelper.hyn(reader);
		acgw = BinaryHelper.hyn(reader);
		acgx = BinaryHelper.hyn(reader);
		acgy = BinaryHelper.hyn(reader);
		acgz = BinaryHelper.hyn(reader);
		acha = BinaryHelper.hyn(reader);
		achb = BinaryHelper.hyn(reader);
	}

	/// <summary>
	/// Writes acey through achb in reading order; called only when abvq &gt;= 257.
	/// </summary>
	private void WriteOffsets2002(BinaryWriter writer)
	{
		BinaryHelper.hym(writer, acey);
		BinaryHelper.hym(writer, acez);
		BinaryHelper.hym(writer, acfa);
		BinaryHelper.hym(writer, acfb);
		BinaryHelper.hym(writer, acfc);
		BinaryHelper.hym(writer, acfd);
		BinaryHelper.hym(writer, acfe);
		BinaryHelper.hym(writer, acff);
		BinaryHelper.hym(writer, acfg);
		BinaryHelper.hym(writer, acfh);
		BinaryHelper.hym(writer, acfi);
		BinaryHelper.hym(writer, acfj);
		BinaryHelper.hym(writer, acfk);
		BinaryHelper.hym(writer, acfl);
		BinaryHelper.hym(writer, acfm);
		BinaryHelper.hym(writer, acfn);
		BinaryHelper.hym(writer, acfo);
		BinaryHelper.hym(writer, acfp);
		BinaryHelper.hym(writer, acfq);
		BinaryHelper.hym(writer, acfr);
		BinaryHelper.hym(writer, acfs);
		BinaryHelper.hym(writer, acft);
		BinaryHelper.hym(writer, acfu);
		BinaryHelper.hym(writer, acfv);
		BinaryHelper.hym(writer, acfw);
		BinaryHelper.hym(writer, acfx);
		BinaryHelper.hym(writer, acfy);
		BinaryHelper.hym(writer, acfz);
		BinaryHelper.hym(writer, acga);
		BinaryHelper.hym(writer, acgb);
		BinaryHelper.hym(writer, acgc);
		BinaryHelper.hym(writer, acgd);
		BinaryHelper.hym(writer, acge);
		BinaryHelper.hym(writer, acgf);
		BinaryHelper.hym(writer, acgg);
		BinaryHelper.hym(writer, acgh);
		BinaryHelper.hym(writer, acgi);
		BinaryHelper.hym(writer, acgj);
		BinaryHelper.hym(writer, acgk);
		BinaryHelper.hym(writer, acgl);
		BinaryHelper.hym(writer, acgm);
		BinaryHelper.hym(writer, acgn);
		BinaryHelper.hym(writer, acgo);
		BinaryHelper.hym(writer, acgp);
		BinaryHelper.hym(writer, acgq);
		BinaryHelper.hym(writer, acgr);
		BinaryHelper.hym(writer, acgs);
		BinaryHelper.hym(writer, acgt);
		BinaryHelper.hym(writer, acgu);
		BinaryHelper.hym(writer, acgv);
		BinaryHelper.hym(writer, acgw);
		BinaryHelper.hym(writer, acgx);
		BinaryHelper.hym(writer, acgy);
		BinaryHelper.hym(writer, acgz);
		BinaryHelper.hym(writer, acha);
		BinaryHelper.hym(writer, achb);
	}

	/// <summary>
	/// Reads the third optional block, abvq &gt;= 268, of hyn values from achc through acjf.
	/// </summary>
	private void ReadOffsets2003(BinaryReader reader)
	{
		achc = BinaryHelper.hyn(reader);
		achd = BinaryHelper.hyn(reader);
		ache = BinaryHelper.hyn(reader);
		achf = BinaryHelper.hyn(reader);
		achg = BinaryHelper.hyn(reader);
		achh = BinaryHelper.hyn(reader);
		achi = BinaryHelper.hyn(reader);
		achj = BinaryHelper.hyn(reader);
		achk = BinaryHelper.hyn(reader);
		achl = BinaryHelper.hyn(reader);
		achm = BinaryHelper.hyn(reader);
		achn = BinaryHelper.hyn(reader);
		acho = BinaryHelper.hyn(reader);
		achp = BinaryHelper.hyn(reader);
		achq = BinaryHelper.hyn(reader);
		achr = BinaryHelper.hyn(reader);
		achs = BinaryHelper.hyn(reader);
		acht = BinaryHelper.hyn(reader);
		achu = BinaryHelper.hyn(reader);
		achv = BinaryHelper.hyn(reader);
		achw = BinaryHelper.hyn(reader);
		achx = BinaryHelper.hyn(reader);
		achy = BinaryHelper.hyn(reader);
		achz = BinaryHelper.hyn(reader);
		acia = BinaryHelper.hyn(reader);
		acib = BinaryHelper.hyn(reader);
		acic = BinaryHelper.hyn(reader);
		acid = BinaryHelper.hyn(reader);
		acie = BinaryHelper.hyn(reader);
		acif = BinaryHelper.hyn(reader);
		acig = BinaryHelper.hyn(reader);
		acih = BinaryHelper.hyn(reader);
		acii = BinaryHelper.hyn(reader);
		acij = BinaryHelper.hyn(reader);
		acik = BinaryHelper.hyn(reader);
		acil = BinaryHelper.hyn(reader);
		acim = BinaryHelper.hyn(reader);
		acin = BinaryHelper.hyn(reader);
		acio = BinaryHelper.hyn(reader);
		acip = BinaryHelper.hyn(reader);
		aciq = BinaryHelper.hyn(reader);
		acir = BinaryHelper.hyn(reader);
		acis = BinaryHelper.hyn(reader);
		acit = BinaryHelper.hyn(reader);
		aciu = BinaryHelper.hyn(reader);
		aciv = BinaryHelper.hyn(reader);
		aciw = BinaryHelper.hyn(reader);
		acix = BinaryHelper.hyn(reader);
		aciy = BinaryHelper.hyn(reader);
		aciz = BinaryHelper.hyn(reader);
		acja = BinaryHelper.hyn(reader);
		acjb = BinaryHelper.hyn(reader);
		acjc = BinaryHelper.hyn(reader);
		acjd = BinaryHelper.hyn(reader);
		acje = BinaryHelper.hyn(reader);
		acjf = BinaryHelper.hyn(reader);
	}

	/// <summary>
	/// Writes achc through acjf in reading order; called only when abvq &gt;= 268.
	/// </summary>
	private void WriteOffsets2003(BinaryWriter writer)
	{
		BinaryHelper.hym(writer, achc);
		BinaryHelper.hym(writer, achd);
		BinaryHelper.hym(writer, ache);
		BinaryHelper.hym(writer, achf);
		BinaryHelper.hym(writer, achg);
		BinaryHelper.hym(writer, achh);
		BinaryHelper.hym(writer, achi);
		BinaryHelper.hym(writer, achj);
		BinaryHelper.hym(writer, achk);
		BinaryHelper.hym(writer, achl);
		BinaryHelper.hym(writer, achm);
		BinaryHelper.hym(writer, achn);
		BinaryHelper.hym(writer, acho);
		BinaryHelper.hym(writer, achp);
		BinaryHelper.hym(writer, achq);
		BinaryHelper.hym(writer, achr);
		BinaryHelper.hym(writer, achs);
		BinaryHelper.hym(writer, acht);
		BinaryHelper.hym(writer, achu);
		BinaryHelper.hym(writer, achv);
		BinaryHelper.hym(writer, achw);
		BinaryHelper.hym(writer, achx);
		BinaryHelper.hym(writer, achy);
		BinaryHelper.hym(writer, achz);
		BinaryHelper.hym(writer, acia);
		BinaryHelper.hym(writer, acib);
		BinaryHelper.hym(writer, acic);
		BinaryHelper.hym(writer, acid);
		BinaryHelper.hym(writer, acie);
		BinaryHelper.hym(writer, acif);
		BinaryHelper.hym(writer, acig);
		BinaryHelper.hym(writer, acih);
		BinaryHelper.hym(writer, acii);
		BinaryHelper.hym(writer, acij);
		BinaryHelper.hym(writer, acik);
		BinaryHelper.hym(writer, acil);
		BinaryHelper.hym(writer, acim);
		BinaryHelper.hym(writer, acin);
		BinaryHelper.hym(writer, acio);
		BinaryHelper.hym(writer, acip);
		BinaryHelper.hym(writer, aciq);
		BinaryHelper.hym(writer, acir);
		BinaryHelper.hym(writer, acis);
		BinaryHelper.hym(writer, acit);
		BinaryHelper.hym(writer, aciu);
		BinaryHelper.hym(writer, aciv);
		BinaryHelper.hym(writer, aciw);
		BinaryHelper.hym(writer, acix);
		BinaryHelper.hym(writer, aciy);
		BinaryHelper.hym(writer, aciz);
		BinaryHelper.hym(writer, acja);
		BinaryHelper.hym(writer, acjb);
		BinaryHelper.hym(writer, acjc);
		BinaryHelper.hym(writer, acjd);
		BinaryHelper.hym(writer, acje);
		BinaryHelper.hym(writer, acjf);
	}

	/// <summary>
	/// Reads the last optional block, abvq &gt;= 274, as one opaque 152-byte array rather than as
	/// separate values.
	/// </summary>
	private void ReadOffsets2007(BinaryReader reader)
	{
		// Because the block stays a raw array, its contents are carried through Serialize
		// unchanged and are never parsed or shifted.
		acjg = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes acjg back as-is; it must be a non-null array of 152 bytes when abvq &gt;= 274, or the
	/// record is either rejected by the writer or written with the wrong size.
	/// </summary>
	private void WriteOffsets2007(BinaryWriter writer)
	{
		writer.Write(acjg);
	}

	/// <summary>
	/// Fills every field from the reader in one fixed sequence; a failed read leaves the fields set
	/// so far changed and the rest at their earlier values.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		// The header comes first because it supplies abvq, which the block tests below depend on.
		ReadHeader(reader);
		// abwa, abwd and abwp are single hyo values read between sections, not inside them, so
		// Serialize must write them at the same points.
		abwa = BinaryHelper.hyo(reader);
		ReadShortSection(reader);
		abwd = BinaryHelper.hyo(reader);
		ReadLongSection(reader);
		abwp = BinaryHelper.hyo(reader);
		// The first offset block is read for every abvq value.
		ReadOffsets97(reader);
		// The thresholds rise from 217 to 274, so the optional blocks are cumulative: abvq = 260
		// reads the 217 and 257 blocks, but not the 268 block or the 152-byte one.
		if (abvq >= 217)
		{
			ReadOffsets2000(reader);
		}
		if (abvq >= 257)
		{
			ReadOffsets2002(reader);
		}
		if (abvq >= 268)
		{
			ReadOffsets2003(reader);
		}
		// With abvq at 274 or above every block is read, so the record ends with the 152-byte
		// array.
		if (abvq >= 274)
		{
			ReadOffsets2007(reader);
		}
	}

	/// <summary>
	/// Writes every field in the order Deserialize reads them, so a record read and written back
	/// without changes reproduces the same layout.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		// WriteHeader writes abvq too, so the value written and the block choice below always
		// agree; changing abvq before calling this changes which blocks are written.
		WriteHeader(writer);
		BinaryHelper.hym(writer, abwa);
		WriteShortSection(writer);
		BinaryHelper.hym(writer, abwd);
		WriteLongSection(writer);
		BinaryHelper.hym(writer, abwp);
		WriteOffsets97(writer);
		// These tests use the same thresholds as Deserialize; if one pair differs, a record would
		// be written with blocks that its reader skips or expects.
		if (abvq >= 217)
		{
			WriteOffsets2000(writer);
		}
		if (abvq >= 257)
		{
			WriteOffsets2002(writer);
		}
		if (abvq >= 268)
		{
			WriteOffsets2003(writer);
		}
		// Writes the 152-byte block only for abvq >= 274, so lowering abvq below 274 drops that
		// block from the output.
		if (abvq >= 274)
		{
			WriteOffsets2007(writer);
		}
	}

	/// <summary>
	/// Adds delta to each listed field from the first offset block whose value is strictly greater
	/// than position, and leaves every other field alone; fields outside this list, and all later
	/// blocks, are never shifted.
	/// </summary>
	public void AdvanceTimeline(long position, long delta)
	{
		// The test is strict, so a value equal to position stays put: with position = 1000 and
		// delta = 64, a field at 1000 stays 1000 while one at 1500 becomes 1564.
		if (abxq > position)
		{
			// Each test compares the field's own value with the same position, so the order of
			// these checks does not change the result, and a field added to the record is shifted
			// only if it is also listed here.
			abxq += delta;
		}
		if (acam > position)
		{
			acam += delta;
		}
		if (abyc > position)
		{
			abyc += delta;
		}
		if (acai > position)
		{
			acai += delta;
		}
		if (abya > position)
		{
			abya += delta;
		}
		if (abxy > position)
		{
			abxy += delta;
		}
		if (acbe > position)
		{
			acbe += delta;
		}
		if (abye > position)
		{
			abye += delta;
		}
		if (abxw > position)
		{
			abxw += delta;
		}
		if (acba > position)
		{
			acba += delta;
		}
		if (acde > position)
		{
			acde += delta;
		}
		if (abzw > position)
		{
			abzw += delta;
		}
		if (abzy > position)
		{
			abzy += delta;
		}
		if (abyi > position)
		{
			abyi += delta;
		}
		if (abyk > position)
		{
			abyk += delta;
		}
		if (acaw > position)
		{
			acaw += delta;
		}
		if (abzu > position)
		{
			abzu += delta;
		}
		if (abzs > position)
		{
			abzs += delta;
		}
		if (abzm > position)
		{
			abzm += delta;
		}
		if (abyg > position)
		{
			abyg += delta;
		}
		if (acby > position)
		{
			acby += delta;
		}
		if (acbk > position)
		{
			acbk += delta;
		}
		if (acau > position)
		{
			acau += delta;
		}
		if (acci > position)
		{
			acci += delta;
		}
		if (acdc > position)
		{
			acdc += delta;
		}
		if (acas > position)
		{
			acas += delta;
		}
		if (acaq > position)
		{
			acaq += delta;
		}
		if (acce > position)
		{
			acce += delta;
		}
		if (acdq > position)
		{
			acdq += delta;
		}
		if (abym > position)
		{
			abym += delta;
		}
		if (acca > position)
		{
			acca += delta;
		}
		if (acbg > position)
		{
			acbg += delta;
		}
		if (abys > position)
		{
			abys += delta;
		}
		if (abyw > position)
		{
			abyw += delta;
		}
		if (abyu > position)
		{
			abyu += delta;
		}
		if (abyq > position)
		{
			abyq += delta;
		}
		if (abyy > position)
		{
			abyy += delta;
		}
		if (abze > position)
		{
			abze += delta;
		}
		if (acaa > position)
		{
			acaa += delta;
		}
		if (acao > position)
		{
			acao += delta;
		}
		if (abxu > position)
		{
			abxu += delta;
		}
		if (abza > position)
		{
			abza += delta;
		}
		if (abzc > position)
		{
			abzc += delta;
		}
		// The last shifted field; a field from ReadOffsets97 that should move with the others has
		// to be added as another check of this same form.
		if (abyo > position)
		{
			abyo += delta;
		}
	}

	/// <summary>
	/// Leaves all fields at their default values; the byte-array fields stay null until Deserialize
	/// or other code assigns them.
	/// </summary>
	public ClipData()
	{
	}
}
