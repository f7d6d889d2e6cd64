/*
 * Reads and writes one fixed-layout binary record through a BinaryReader or BinaryWriter, keeping
 * every value in a private field so that WriteBody can emit what ReadBody consumed. ReadBody walks
 * the layout in a fixed order: a header, a single value, a 26-byte section, a single value, a long
 * section, a single value, and then a table of 186 values that is always present. The second
 * header value, abux, then decides how many more tables follow, and both directions check it at
 * the same points. Between a read and a write, AdvanceOffsets can shift 44 entries of the main
 * table in place, and IsTable1Stream reads or flips one bit of the header.
 */
using System.IO;

/// <summary>
/// Field values stay on the instance between ReadBody and WriteBody. The write methods take
/// everything from fields, so a field that no read filled and no other code set is written with
/// whatever it holds. The read and write method for each section must keep exactly the same field
/// order.
/// </summary>
internal class BinaryRecord : RecordBase
{
	/// <summary>
	/// Exposes bit 0x200 (decimal 512) of abvb, the sixth value read by ReadHeader. Setting true
	/// ORs the bit in, and setting false ANDs with the mask 65023.
	/// </summary>
	public bool IsTable1Stream
	{
		get
		{
			// The mask-and-compare ignores every other bit. For example, abvb = 2560 (0x0A00)
			// gives 2560 & 512 = 512, so true, while abvb = 2048 gives 0, so false.
			return (this.abvb & 512) == 512;
		}
		set
		{
			if (!value)
			{
				// 65023 is 0xFDFF, which is all sixteen low bits except 0x200, so clearing abvb =
				// 2560 leaves 2048. The early return keeps the OR below from setting the bit
				// again.
				this.abvb &= 65023;
				return;
			}
			// The OR leaves bits that are already set, so setting true is repeatable: 2048 becomes
			// 2560 and stays 2560.
			this.abvb |= 512;
		}
	}

	/// <summary>
	/// Fills the header fields in stream order: seven values through BinaryHelper.hyh, one 32-bit
	/// int, two single bytes and a 12-byte block. WriteHeader emits the same fields in the same
	/// order, so a field added, removed or moved here must change there too, or a read-then-write
	/// round trip shifts every later section.
	/// </summary>
	private void ReadHeader(BinaryReader A_0)
	{
		this.abuw = BinaryHelper.hyh(A_0);
		// ReadBody and WriteBody compare abux against 217, 257, 268 and 274 to decide which
		// trailing tables exist, so it must be read here, before those checks run.
		this.abux = BinaryHelper.hyh(A_0);
		this.abuy = BinaryHelper.hyh(A_0);
		this.abuz = BinaryHelper.hyh(A_0);
		this.abva = BinaryHelper.hyh(A_0);
		// abvb holds the bit that IsTable1Stream exposes.
		this.abvb = BinaryHelper.hyh(A_0);
		this.abvc = BinaryHelper.hyh(A_0);
		this.abvd = A_0.ReadInt32();
		this.abve = A_0.ReadByte();
		this.abvf = A_0.ReadByte();
		// BinaryReader.ReadBytes returns a shorter array instead of throwing when the stream ends
		// early. On a truncated stream abvg can therefore hold fewer than 12 bytes, and
		// WriteHeader then writes only that many.
		this.abvg = A_0.ReadBytes(12);
	}

	/// <summary>
	/// Writes the header back in ReadHeader's order using the fields as they stand now, so changes
	/// made after ReadBody, such as through IsTable1Stream, appear in the output.
	/// </summary>
	private void WriteHeader(BinaryWriter A_0)
	{
		BinaryHelper.hyf(A_0, this.abuw);
		BinaryHelper.hyf(A_0, this.abux);
		BinaryHelper.hyf(A_0, this.abuy);
		BinaryHelper.hyf(A_0, this.abuz);
		BinaryHelper.hyf(A_0, this.abva);
		BinaryHelper.hyf(A_0, this.abvb);
		BinaryHelper.hyf(A_0, this.abvc);
		// BinaryWriter.Write(int) emits four little-endian bytes and Write(byte) emits one,
		// matching ReadInt32 and ReadByte on the read side.
		A_0.Write(this.abvd);
		A_0.Write(this.abve);
		A_0.Write(this.abvf);
		// Write(byte[]) writes the array as it is, with no length prefix, so the byte count in the
		// stream equals abvg's length. A null array throws ArgumentNullException.
		A_0.Write(this.abvg);
	}

	/// <summary>
	/// Reads a raw 26-byte block into abvi, then one value through BinaryHelper.hyh into abvj.
	/// ReadBody calls it right after reading abvh.
	/// </summary>
	private void ReadShortSection(BinaryReader A_0)
	{
		this.abvi = A_0.ReadBytes(26);
		this.abvj = BinaryHelper.hyh(A_0);
	}

	/// <summary>
	/// Mirror of ReadShortSection. abvi is written whole, so its length, not the constant 26,
	/// decides how many bytes go out.
	/// </summary>
	private void WriteShortSection(BinaryWriter A_0)
	{
		A_0.Write(this.abvi);
		BinaryHelper.hyf(A_0, this.abvj);
	}

	/// <summary>
	/// Reads one value through BinaryHelper.hyg, an 8-byte raw block, eight 32-bit ints (32 bytes)
	/// into abvn through abvu, and a 44-byte raw block. Apart from the first value, the section
	/// spans 8 + 32 + 44 = 84 bytes.
	/// </summary>
	private void ReadLongSection(BinaryReader A_0)
	{
		this.abvl = BinaryHelper.hyg(A_0);
		this.abvm = A_0.ReadBytes(8);
		this.abvn = A_0.ReadInt32();
		this.abvo = A_0.ReadInt32();
		this.abvp = A_0.ReadInt32();
		this.abvq = A_0.ReadInt32();
		this.abvr = A_0.ReadInt32();
		this.abvs = A_0.ReadInt32();
		this.abvt = A_0.ReadInt32();
		this.abvu = A_0.ReadInt32();
		this.abvv = A_0.ReadBytes(44);
	}

	/// <summary>
	/// Writes the long section in read order. Both byte arrays go out at their current lengths and
	/// must not be null.
	/// </summary>
	private void WriteLongSection(BinaryWriter A_0)
	{
		BinaryHelper.hyf(A_0, this.abvl);
		A_0.Write(this.abvm);
		A_0.Write(this.abvn);
		A_0.Write(this.abvo);
		A_0.Write(this.abvp);
		A_0.Write(this.abvq);
		A_0.Write(this.abvr);
		A_0.Write(this.abvs);
		A_0.Write(this.abvt);
		A_0.Write(this.abvu);
		A_0.Write(this.abvv);
	}

	/// <summary>
	/// Reads the always-present table of 186 values, each through BinaryHelper.hyg, into the
	/// consecutive fields abvx to acda. The count and order are fixed, and nothing here depends on
	/// abux.
	/// </summary>
	private void ReadOffsetTable(BinaryReader A_0)
	{
		// abvx is the first entry. AdvanceOffsets can later change only entries between abwx and
		// accx, so the leading entries up to abww and the last ones from accy on keep their read
		// values.
		this.abvx = BinaryHelper.hyg(A_0);
		this.abvy = BinaryHelper.hyg(A_0);
		this.abvz = BinaryHelper.hyg(A_0);
		this.abwa = BinaryHelper.hyg(A_0);
		this.abwb = BinaryHelper.hyg(A_0);
		this.abwc = BinaryHelper.hyg(A_0);
		this.abwd = BinaryHelper.hyg(A_0);
		this.abwe = BinaryHelper.hyg(A_0);
		this.abwf = BinaryHelper.hyg(A_0);
		this.abwg = BinaryHelper.hyg(A_0);
		this.abwh = BinaryHelper.hyg(A_0);
		this.abwi = BinaryHelper.hyg(A_0);
		this.abwj = BinaryHelper.hyg(A_0);
		this.abwk = BinaryHelper.hyg(A_0);
		this.abwl = BinaryHelper.hyg(A_0);
		this.abwm = BinaryHelper.hyg(A_0);
		this.abwn = BinaryHelper.hyg(A_0);
		this.abwo = BinaryHelper.hyg(A_0);
		this.abwp = BinaryHelper.hyg(A_0);
		this.abwq = BinaryHelper.hyg(A_0);
		this.abwr = BinaryHelper.hyg(A_0);
		this.abws = BinaryHelper.hyg(A_0);
		this.abwt = BinaryHelper.hyg(A_0);
		this.abwu = BinaryHelper.hyg(A_0);
		this.abwv = BinaryHelper.hyg(A_0);
		this.abww = BinaryHelper.hyg(A_0);
		this.abwx = BinaryHelper.hyg(A_0);
		this.abwy = BinaryHelper.hyg(A_0);
		this.abwz = BinaryHelper.hyg(A_0);
		this.abxa = BinaryHelper.hyg(A_0);
		this.abxb = BinaryHelper.hyg(A_0);
		this.abxc = BinaryHelper.hyg(A_0);
		this.abxd = BinaryHelper.hyg(A_0);
		this.abxe = BinaryHelper.hyg(A_0);
		this.abxf = BinaryHelper.hyg(A_0);
		this.abxg = BinaryHelper.hyg(A_0);
		this.abxh = BinaryHelper.hyg(A_0);
		this.abxi = BinaryHelper.hyg(A_0);
		this.abxj = BinaryHelper.hyg(A_0);
		this.abxk = BinaryHelper.hyg(A_0);
		this.abxl = BinaryHelper.hyg(A_0);
		this.abxm = BinaryHelper.hyg(A_0);
		this.abxn = BinaryHelper.hyg(A_0);
		this.abxo = BinaryHelper.hyg(A_0);
		this.abxp = BinaryHelper.hyg(A_0);
		this.abxq = BinaryHelper.hyg(A_0);
		this.abxr = BinaryHelper.hyg(A_0);
		this.abxs = BinaryHelper.hyg(A_0);
		this.abxt = BinaryHelper.hyg(A_0);
		this.abxu = BinaryHelper.hyg(A_0);
		this.abxv = BinaryHelper.hyg(A_0);
		this.abxw = BinaryHelper.hyg(A_0);
		this.abxx = BinaryHelper.hyg(A_0);
		this.abxy = BinaryHelper.hyg(A_0);
		this.abxz = BinaryHelper.hyg(A_0);
		this.abya = BinaryHelper.hyg(A_0);
		this.abyb = BinaryHelper.hyg(A_0);
		this.abyc = BinaryHelper.hyg(A_0);
		this.abyd = BinaryHelper.hyg(A_0);
		this.abye = BinaryHelper.hyg(A_0);
		this.abyf = BinaryHelper.hyg(A_0);
		this.abyg = BinaryHelper.hyg(A_0);
		this.abyh = BinaryHelper.hyg(A_0);
		this.abyi = BinaryHelper.hyg(A_0);
		this.abyj = BinaryHelper.hyg(A_0);
		this.abyk = BinaryHelper.hyg(A_0);
		this.abyl = BinaryHelper.hyg(A_0);
		this.abym = BinaryHelper.hyg(A_0);
		this.abyn = BinaryHelper.hyg(A_0);
		this.abyo = BinaryHelper.hyg(A_0);
		this.abyp = BinaryHelper.hyg(A_0);
		this.abyq = BinaryHelper.hyg(A_0);
		this.abyr = BinaryHelper.hyg(A_0);
		this.abys = BinaryHelper.hyg(A_0);
		this.abyt = BinaryHelper.hyg(A_0);
		this.abyu = BinaryHelper.hyg(A_0);
		this.abyv = BinaryHelper.hyg(A_0);
		this.abyw = BinaryHelper.hyg(A_0);
		this.abyx = BinaryHelper.hyg(A_0);
		this.abyy = BinaryHelper.hyg(A_0);
		this.abyz = BinaryHelper.hyg(A_0);
		this.abza = BinaryHelper.hyg(A_0);
		this.abzb = BinaryHelper.hyg(A_0);
		this.abzc = BinaryHelper.hyg(A_0);
		this.abzd = BinaryHelper.hyg(A_0);
		this.abze = BinaryHelper.hyg(A_0);
		this.abzf = BinaryHelper.hyg(A_0);
		this.abzg = BinaryHelper.hyg(A_0);
		this.abzh = BinaryHelper.hyg(A_0);
		this.abzi = BinaryHelper.hyg(A_0);
		this.abzj = BinaryHelper.hyg(A_0);
		this.abzk = BinaryHelper.hyg(A_0);
		this.abzl = BinaryHelper.hyg(A_0);
		this.abzm = BinaryHelper.hyg(A_0);
		this.abzn = BinaryHelper.hyg(A_0);
		this.abzo = BinaryHelper.hyg(A_0);
		this.abzp = BinaryHelper.hyg(A_0);
		this.abzq = BinaryHelper.hyg(A_0);
		this.abzr = BinaryHelper.hyg(A_0);
		this.abzs = BinaryHelper.hyg(A_0);
		this.abzt = BinaryHelper.hyg(A_0);
		this.abzu = BinaryHelper.hyg(A_0);
		this.abzv = BinaryHelper.hyg(A_0);
		this.abzw = BinaryHelper.hyg(A_0);
		this.abzx = BinaryHelper.hyg(A_0);
		this.abzy = BinaryHelper.hyg(A_0);
		this.abzz = BinaryHelper.hyg(A_0);
		this.acaa = BinaryHelper.hyg(A_0);
		this.acab = BinaryHelper.hyg(A_0);
		this.acac = BinaryHelper.hyg(A_0);
		this.acad = BinaryHelper.hyg(A_0);
		this.acae = BinaryHelper.hyg(A_0);
		this.acaf = BinaryHelper.hyg(A_0);
		this.acag = BinaryHelper.hyg(A_0);
		this.acah = BinaryHelper.hyg(A_0);
		this.acai = BinaryHelper.hyg(A_0);
		this.acaj = BinaryHelper.hyg(A_0);
		this.acak = BinaryHelper.hyg(A_0);
		this.acal = BinaryHelper.hyg(A_0);
		this.acam = BinaryHelper.hyg(A_0);
		this.acan = BinaryHelper.hyg(A_0);
		this.acao = BinaryHelper.hyg(A_0);
		this.acap = BinaryHelper.hyg(A_0);
		this.acaq = BinaryHelper.hyg(A_0);
		this.acar = BinaryHelper.hyg(A_0);
		this.acas = BinaryHelper.hyg(A_0);
		this.acat = BinaryHelper.hyg(A_0);
		this.acau = BinaryHelper.hyg(A_0);
		this.acav = BinaryHelper.hyg(A_0);
		this.acaw = BinaryHelper.hyg(A_0);
		this.acax = BinaryHelper.hyg(A_0);
		this.acay = BinaryHelper.hyg(A_0);
		this.acaz = BinaryHelper.hyg(A_0);
		this.acba = BinaryHelper.hyg(A_0);
		this.acbb = BinaryHelper.hyg(A_0);
		this.acbc = BinaryHelper.hyg(A_0);
		this.acbd = BinaryHelper.hyg(A_0);
		this.acbe = BinaryHelper.hyg(A_0);
		this.acbf = BinaryHelper.hyg(A_0);
		this.acbg = BinaryHelper.hyg(A_0);
		this.acbh = BinaryHelper.hyg(A_0);
		this.acbi = BinaryHelper.hyg(A_0);
		this.acbj = BinaryHelper.hyg(A_0);
		this.acbk = BinaryHelper.hyg(A_0);
		this.acbl = BinaryHelper.hyg(A_0);
		this.acbm = BinaryHelper.hyg(A_0);
		this.acbn = BinaryHelper.hyg(A_0);
		this.acbo = BinaryHelper.hyg(A_0);
		this.acbp = BinaryHelper.hyg(A_0);
		this.acbq = BinaryHelper.hyg(A_0);
		this.acbr = BinaryHelper.hyg(A_0);
		this.acbs = BinaryHelper.hyg(A_0);
		this.acbt = BinaryHelper.hyg(A_0);
		this.acbu = BinaryHelper.hyg(A_0);
		this.acbv = BinaryHelper.hyg(A_0);
		this.acbw = BinaryHelper.hyg(A_0);
		this.acbx = BinaryHelper.hyg(A_0);
		this.acby = BinaryHelper.hyg(A_0);
		this.acbz = BinaryHelper.hyg(A_0);
		this.acca = BinaryHelper.hyg(A_0);
		this.accb = BinaryHelper.hyg(A_0);
		this.accc = BinaryHelper.hyg(A_0);
		this.accd = BinaryHelper.hyg(A_0);
		this.acce = BinaryHelper.hyg(A_0);
		this.accf = BinaryHelper.hyg(A_0);
		this.accg = BinaryHelper.hyg(A_0);
		this.acch = BinaryHelper.hyg(A_0);
		this.acci = BinaryHelper.hyg(A_0);
		this.accj = BinaryHelper.hyg(A_0);
		this.acck = BinaryHelper.hyg(A_0);
		this.accl = BinaryHelper.hyg(A_0);
		this.accm = BinaryHelper.hyg(A_0);
		this.accn = BinaryHelper.hyg(A_0);
		this.acco = BinaryHelper.hyg(A_0);
		this.accp = BinaryHelper.hyg(A_0);
		this.accq = BinaryHelper.hyg(A_0);
		this.accr = BinaryHelper.hyg(A_0);
		this.accs = BinaryHelper.hyg(A_0);
		this.acct = BinaryHelper.hyg(A_0);
		this.accu = BinaryHelper.hyg(A_0);
		this.accv = BinaryHelper.hyg(A_0);
		this.accw = BinaryHelper.hyg(A_0);
		this.accx = BinaryHelper.hyg(A_0);
		this.accy = BinaryHelper.hyg(A_0);
		this.accz = BinaryHelper.hyg(A_0);
		this.acda = BinaryHelper.hyg(A_0);
	}

	/// <summary>
	/// Writes the 186 entries in ReadOffsetTable's order. This table is written for every value of
	/// abux, so a new entry must go at the same position in both methods.
	/// </summary>
	private void WriteOffsetTable(BinaryWriter A_0)
	{
		BinaryHelper.hyf(A_0, this.abvx);
		BinaryHelper.hyf(A_0, this.abvy);
		BinaryHelper.hyf(A_0, this.abvz);
		BinaryHelper.hyf(A_0, this.abwa);
		BinaryHelper.hyf(A_0, this.abwb);
		BinaryHelper.hyf(A_0, this.abwc);
		BinaryHelper.hyf(A_0, this.abwd);
		BinaryHelper.hyf(A_0, this.abwe);
		BinaryHelper.hyf(A_0, this.abwf);
		BinaryHelper.hyf(A_0, this.abwg);
		BinaryHelper.hyf(A_0, this.abwh);
		BinaryHelper.hyf(A_0, this.abwi);
		BinaryHelper.hyf(A_0, this.abwj);
		BinaryHelper.hyf(A_0, this.abwk);
		BinaryHelper.hyf(A_0, this.abwl);
		BinaryHelper.hyf(A_0, this.abwm);
		BinaryHelper.hyf(A_0, this.abwn);
		BinaryHelper.hyf(A_0, this.abwo);
		BinaryHelper.hyf(A_0, this.abwp);
		BinaryHelper.hyf(A_0, this.abwq);
		BinaryHelper.hyf(A_0, this.abwr);
		BinaryHelper.hyf(A_0, this.abws);
		BinaryHelper.hyf(A_0, this.abwt);
		BinaryHelper.hyf(A_0, this.abwu);
		BinaryHelper.hyf(A_0, this.abwv);
		BinaryHelper.hyf(A_0, this.abww);
		BinaryHelper.hyf(A_0, this.abwx);
		BinaryHelper.hyf(A_0, this.abwy);
		BinaryHelper.hyf(A_0, this.abwz);
		BinaryHelper.hyf(A_0, this.abxa);
		BinaryHelper.hyf(A_0, this.abxb);
		BinaryHelper.hyf(A_0, this.abxc);
		BinaryHelper.hyf(A_0, this.abxd);
		BinaryHelper.hyf(A_0, this.abxe);
		BinaryHelper.hyf(A_0, this.abxf);
		BinaryHelper.hyf(A_0, this.abxg);
		BinaryHelper.hyf(A_0, this.abxh);
		BinaryHelper.hyf(A_0, this.abxi);
		BinaryHelper.hyf(A_0, this.abxj);
		BinaryHelper.hyf(A_0, this.abxk);
		BinaryHelper.hyf(A_0, this.abxl);
		BinaryHelper.hyf(A_0, this.abxm);
		BinaryHelper.hyf(A_0, this.abxn);
		BinaryHelper.hyf(A_0, this.abxo);
		BinaryHelper.hyf(A_0, this.abxp);
		BinaryHelper.hyf(A_0, this.abxq);
		BinaryHelper.hyf(A_0, this.abxr);
		BinaryHelper.hyf(A_0, this.abxs);
		BinaryHelper.hyf(A_0, this.abxt);
		BinaryHelper.hyf(A_0, this.abxu);
		BinaryHelper.hyf(A_0, this.abxv);
		BinaryHelper.hyf(A_0, this.abxw);
		BinaryHelper.hyf(A_0, this.abxx);
		BinaryHelper.hyf(A_0, this.abxy);
		BinaryHelper.hyf(A_0, this.abxz);
		BinaryHelper.hyf(A_0, this.abya);
		BinaryHelper.hyf(A_0, this.abyb);
		BinaryHelper.hyf(A_0, this.abyc);
		BinaryHelper.hyf(A_0, this.abyd);
		BinaryHelper.hyf(A_0, this.abye);
		BinaryHelper.hyf(A_0, this.abyf);
		BinaryHelper.hyf(A_0, this.abyg);
		BinaryHelper.hyf(A_0, this.abyh);
		BinaryHelper.hyf(A_0, this.abyi);
		BinaryHelper.hyf(A_0, this.abyj);
		BinaryHelper.hyf(A_0, this.abyk);
		BinaryHelper.hyf(A_0, this.abyl);
		BinaryHelper.hyf(A_0, this.abym);
		BinaryHelper.hyf(A_0, this.abyn);
		BinaryHelper.hyf(A_0, this.abyo);
		BinaryHelper.hyf(A_0, this.abyp);
		BinaryHelper.hyf(A_0, this.abyq);
		BinaryHelper.hyf(A_0, this.abyr);
		BinaryHelper.hyf(A_0, this.abys);
		BinaryHelper.hyf(A_0, this.abyt);
		BinaryHelper.hyf(A_0, this.abyu);
		BinaryHelper.hyf(A_0, this.abyv);
		BinaryHelper.hyf(A_0, this.abyw);
		BinaryHelper.hyf(A_0, this.abyx);
		BinaryHelper.hyf(A_0, this.abyy);
		BinaryHelper.hyf(A_0, this.abyz);
		BinaryHelper.hyf(A_0, this.abza);
		BinaryHelper.hyf(A_0, this.abzb);
		BinaryHelper.hyf(A_0, this.abzc);
		BinaryHelper.hyf(A_0, this.abzd);
		BinaryHelper.hyf(A_0, this.abze);
		BinaryHelper.hyf(A_0, this.abzf);
		BinaryHelper.hyf(A_0, this.abzg);
		BinaryHelper.hyf(A_0, this.abzh);
		BinaryHelper.hyf(A_0, this.abzi);
		BinaryHelper.hyf(A_0, this.abzj);
		BinaryHelper.hyf(A_0, this.abzk);
		BinaryHelper.hyf(A_0, this.abzl);
		BinaryHelper.hyf(A_0, this.abzm);
		BinaryHelper.hyf(A_0, this.abzn);
		BinaryHelper.hyf(A_0, this.abzo);
		BinaryHelper.hyf(A_0, this.abzp);
		BinaryHelper.hyf(A_0, this.abzq);
		BinaryHelper.hyf(A_0, this.abzr);
		BinaryHelper.hyf(A_0, this.abzs);
		BinaryHelper.hyf(A_0, this.abzt);
		BinaryHelper.hyf(A_0, this.abzu);
		BinaryHelper.hyf(A_0, this.abzv);
		BinaryHelper.hyf(A_0, this.abzw);
		BinaryHelper.hyf(A_0, this.abzx);
		BinaryHelper.hyf(A_0, this.abzy);
		BinaryHelper.hyf(A_0, this.abzz);
		BinaryHelper.hyf(A_0, this.acaa);
		BinaryHelper.hyf(A_0, this.acab);
		BinaryHelper.hyf(A_0, this.acac);
		BinaryHelper.hyf(A_0, this.acad);
		BinaryHelper.hyf(A_0, this.acae);
		BinaryHelper.hyf(A_0, this.acaf);
		BinaryHelper.hyf(A_0, this.acag);
		BinaryHelper.hyf(A_0, this.acah);
		BinaryHelper.hyf(A_0, this.acai);
		BinaryHelper.hyf(A_0, this.acaj);
		BinaryHelper.hyf(A_0, this.acak);
		BinaryHelper.hyf(A_0, this.acal);
		BinaryHelper.hyf(A_0, this.acam);
		BinaryHelper.hyf(A_0, this.acan);
		BinaryHelper.hyf(A_0, this.acao);
		BinaryHelper.hyf(A_0, this.acap);
		BinaryHelper.hyf(A_0, this.acaq);
		BinaryHelper.hyf(A_0, this.acar);
		BinaryHelper.hyf(A_0, this.acas);
		BinaryHelper.hyf(A_0, this.acat);
		BinaryHelper.hyf(A_0, this.acau);
		BinaryHelper.hyf(A_0, this.acav);
		BinaryHelper.hyf(A_0, this.acaw);
		BinaryHelper.hyf(A_0, this.acax);
		BinaryHelper.hyf(A_0, this.acay);
		BinaryHelper.hyf(A_0, this.acaz);
		BinaryHelper.hyf(A_0, this.acba);
		BinaryHelper.hyf(A_0, this.acbb);
		BinaryHelper.hyf(A_0, this.acbc);
		BinaryHelper.hyf(A_0, this.acbd);
		BinaryHelper.hyf(A_0, this.acbe);
		BinaryHelper.hyf(A_0, this.acbf);
		BinaryHelper.hyf(A_0, this.acbg);
		BinaryHelper.hyf(A_0, this.acbh);
		BinaryHelper.hyf(A_0, this.acbi);
		BinaryHelper.hyf(A_0, this.acbj);
		BinaryHelper.hyf(A_0, this.acbk);
		BinaryHelper.hyf(A_0, this.acbl);
		BinaryHelper.hyf(A_0, this.acbm);
		BinaryHelper.hyf(A_0, this.acbn);
		BinaryHelper.hyf(A_0, this.acbo);
		BinaryHelper.hyf(A_0, this.acbp);
		BinaryHelper.hyf(A_0, this.acbq);
		BinaryHelper.hyf(A_0, this.acbr);
		BinaryHelper.hyf(A_0, this.acbs);
		BinaryHelper.hyf(A_0, this.acbt);
		BinaryHelper.hyf(A_0, this.acbu);
		BinaryHelper.hyf(A_0, this.acbv);
		BinaryHelper.hyf(A_0, this.acbw);
		BinaryHelper.hyf(A_0, this.acbx);
		BinaryHelper.hyf(A_0, this.acby);
		BinaryHelper.hyf(A_0, this.acbz);
		BinaryHelper.hyf(A_0, this.acca);
		BinaryHelper.hyf(A_0, this.accb);
		BinaryHelper.hyf(A_0, this.accc);
		BinaryHelper.hyf(A_0, this.accd);
		BinaryHelper.hyf(A_0, this.acce);
		BinaryHelper.hyf(A_0, this.accf);
		BinaryHelper.hyf(A_0, this.accg);
		BinaryHelper.hyf(A_0, this.acch);
		BinaryHelper.hyf(A_0, this.acci);
		BinaryHelper.hyf(A_0, this.accj);
		BinaryHelper.hyf(A_0, this.acck);
		BinaryHelper.hyf(A_0, this.accl);
		BinaryHelper.hyf(A_0, this.accm);
		BinaryHelper.hyf(A_0, this.accn);
		BinaryHelper.hyf(A_0, this.acco);
		BinaryHelper.hyf(A_0, this.accp);
		BinaryHelper.hyf(A_0, this.accq);
		BinaryHelper.hyf(A_0, this.accr);
		BinaryHelper.hyf(A_0, this.accs);
		BinaryHelper.hyf(A_0, this.acct);
		BinaryHelper.hyf(A_0, this.accu);
		BinaryHelper.hyf(A_0, this.accv);
		BinaryHelper.hyf(A_0, this.accw);
		BinaryHelper.hyf(A_0, this.accx);
		BinaryHelper.hyf(A_0, this.accy);
		BinaryHelper.hyf(A_0, this.accz);
		BinaryHelper.hyf(A_0, this.acda);
	}

	/// <summary>
	/// Reads 30 more values, acdb to acee, through BinaryHelper.hyg. ReadBody calls it only when
	/// abux is at least 217, and AdvanceOffsets never changes these fields.
	/// </summary>
	private void ReadOffsetTableV217(BinaryReader A_0)
	{
		this.acdb = BinaryHelper.hyg(A_0);
		this.acdc = BinaryHelper.hyg(A_0);
		this.acdd = BinaryHelper.hyg(A_0);
		this.acde = BinaryHelper.hyg(A_0);
		this.acdf = BinaryHelper.hyg(A_0);
		this.acdg = BinaryHelper.hyg(A_0);
		this.acdh = BinaryHelper.hyg(A_0);
		this.acdi = BinaryHelper.hyg(A_0);
		this.acdj = BinaryHelper.hyg(A_0);
		this.acdk = BinaryHelper.hyg(A_0);
		this.acdl = BinaryHelper.hyg(A_0);
		this.acdm = BinaryHelper.hyg(A_0);
		this.acdn = BinaryHelper.hyg(A_0);
		this.acdo = BinaryHelper.hyg(A_0);
		this.acdp = BinaryHelper.hyg(A_0);
		this.acdq = BinaryHelper.hyg(A_0);
		this.acdr = BinaryHelper.hyg(A_0);
		this.acds = BinaryHelper.hyg(A_0);
		this.acdt = BinaryHelper.hyg(A_0);
		this.acdu = BinaryHelper.hyg(A_0);
		this.acdv = BinaryHelper.hyg(A_0);
		this.acdw = BinaryHelper.hyg(A_0);
		this.acdx = BinaryHelper.hyg(A_0);
		this.acdy = BinaryHelper.hyg(A_0);
		this.acdz = BinaryHelper.hyg(A_0);
		this.acea = BinaryHelper.hyg(A_0);
		this.aceb = BinaryHelper.hyg(A_0);
		this.acec = BinaryHelper.hyg(A_0);
		this.aced = BinaryHelper.hyg(A_0);
		this.acee = BinaryHelper.hyg(A_0);
	}

	/// <summary>
	/// Written only under the same abux ≥ 217 test in WriteBody, in read order.
	/// </summary>
	private void WriteOffsetTableV217(BinaryWriter A_0)
	{
		BinaryHelper.hyf(A_0, this.acdb);
		BinaryHelper.hyf(A_0, this.acdc);
		BinaryHelper.hyf(A_0, this.acdd);
		BinaryHelper.hyf(A_0, this.acde);
		BinaryHelper.hyf(A_0, this.acdf);
		BinaryHelper.hyf(A_0, this.acdg);
		BinaryHelper.hyf(A_0, this.acdh);
		BinaryHelper.hyf(A_0, this.acdi);
		BinaryHelper.hyf(A_0, this.acdj);
		BinaryHelper.hyf(A_0, this.acdk);
		BinaryHelper.hyf(A_0, this.acdl);
		BinaryHelper.hyf(A_0, this.acdm);
		BinaryHelper.hyf(A_0, this.acdn);
		BinaryHelper.hyf(A_0, this.acdo);
		BinaryHelper.hyf(A_0, this.acdp);
		BinaryHelper.hyf(A_0, this.acdq);
		BinaryHelper.hyf(A_0, this.acdr);
		BinaryHelper.hyf(A_0, this.acds);
		BinaryHelper.hyf(A_0, this.acdt);
		BinaryHelper.hyf(A_0, this.acdu);
		BinaryHelper.hyf(A_0, this.acdv);
		BinaryHelper.hyf(A_0, this.acdw);
		BinaryHelper.hyf(A_0, this.acdx);
		BinaryHelper.hyf(A_0, this.acdy);
		BinaryHelper.hyf(A_0, this.acdz);
		BinaryHelper.hyf(A_0, this.acea);
		BinaryHelper.hyf(A_0, this.aceb);
		BinaryHelper.hyf(A_0, this.acec);
		BinaryHelper.hyf(A_0, this.aced);
		BinaryHelper.hyf(A_0, this.acee);
	}

	/// <summary>
	/// Reads 56 values, acef to acgi, when abux ≥ 257. Because the tests in ReadBody are
	/// cumulative, this table always follows the 217 table when both are present.
	/// </summary>
	private void ReadOffsetTableV257(BinaryReader A_0)
	{
		this.acef = BinaryHelper.hyg(A_0);
		this.aceg = BinaryHelper.hyg(A_0);
		this.aceh = BinaryHelper.hyg(A_0);
		this.acei = BinaryHelper.hyg(A_0);
		this.acej = BinaryHelper.hyg(A_0);
		this.acek = BinaryHelper.hyg(A_0);
		this.acel = BinaryHelper.hyg(A_0);
		this.acem = BinaryHelper.hyg(A_0);
		this.acen = BinaryHelper.hyg(A_0);
		this.aceo = BinaryHelper.hyg(A_0);
		this.acep = BinaryHelper.hyg(A_0);
		this.aceq = BinaryHelper.hyg(A_0);
		this.acer = BinaryHelper.hyg(A_0);
		this.aces = BinaryHelper.hyg(A_0);
		this.acet = BinaryHelper.hyg(A_0);
		this.aceu = BinaryHelper.hyg(A_0);
		this.acev = BinaryHelper.hyg(A_0);
		this.acew = BinaryHelper.hyg(A_0);
		this.acex = BinaryHelper.hyg(A_0);
		this.acey = BinaryHelper.hyg(A_0);
		this.acez = BinaryHelper.hyg(A_0);
		this.acfa = BinaryHelper.hyg(A_0);
		this.acfb = BinaryHelper.hyg(A_0);
		this.acfc = BinaryHelper.hyg(A_0);
		this.acfd = BinaryHelper.hyg(A_0);
		this.acfe = BinaryHelper.hyg(A_0);
		this.acff = BinaryHelper.hyg(A_0);
		this.acfg = BinaryHelper.hyg(A_0);
		this.acfh = BinaryHelper.hyg(A_0);
		this.acfi = BinaryHelper.hyg(A_0);
		this.acfj = BinaryHelper.hyg(A_0);
		this.acfk = BinaryHelper.hyg(A_0);
		this.acfl = BinaryHelper.hyg(A_0);
		this.acfm = BinaryHelper.hyg(A_0);
		this.acfn = BinaryHelper.hyg(A_0);
		this.acfo = BinaryHelper.hyg(A_0);
		this.acfp = BinaryHelper.hyg(A_0);
		this.acfq = BinaryHelper.hyg(A_0);
		this.acfr = BinaryHelper.hyg(A_0);
		this.acfs = BinaryHelper.hyg(A_0);
		this.acft = BinaryHelper.hyg(A_0);
		this.acfu = BinaryHelper.hyg(A_0);
		this.acfv = BinaryHelper.hyg(A_0);
		this.acfw = BinaryHelper.hyg(A_0);
		this.acfx = BinaryHelper.hyg(A_0);
		this.acfy = BinaryHelper.hyg(A_0);
		this.acfz = BinaryHelper.hyg(A_0);
		this.acga = BinaryHelper.hyg(A_0);
		this.acgb = BinaryHelper.hyg(A_0);
		this.acgc = BinaryHelper.hyg(A_0);
		this.acgd = BinaryHelper.hyg(A_0);
		this.acge = BinaryHelper.hyg(A_0);
		this.acgf = BinaryHelper.hyg(A_0);
		this.acgg = BinaryHelper.hyg(A_0);
		this.acgh = BinaryHelper.hyg(A_0);
		this.acgi = BinaryHelper.hyg(A_0);
	}

	/// <summary>
	/// Written only when abux ≥ 257, right after the 217 table.
	/// </summary>
	private void WriteOffsetTableV257(BinaryWriter A_0)
	{
		BinaryHelper.hyf(A_0, this.acef);
		BinaryHelper.hyf(A_0, this.aceg);
		BinaryHelper.hyf(A_0, this.aceh);
		BinaryHelper.hyf(A_0, this.acei);
		BinaryHelper.hyf(A_0, this.acej);
		BinaryHelper.hyf(A_0, this.acek);
		BinaryHelper.hyf(A_0, this.acel);
		BinaryHelper.hyf(A_0, this.acem);
		BinaryHelper.hyf(A_0, this.acen);
		BinaryHelper.hyf(A_0, this.aceo);
		BinaryHelper.hyf(A_0, this.acep);
		BinaryHelper.hyf(A_0, this.aceq);
		BinaryHelper.hyf(A_0, this.acer);
		BinaryHelper.hyf(A_0, this.aces);
		BinaryHelper.hyf(A_0, this.acet);
		BinaryHelper.hyf(A_0, this.aceu);
		BinaryHelper.hyf(A_0, this.acev);
		BinaryHelper.hyf(A_0, this.acew);
		BinaryHelper.hyf(A_0, this.acex);
		BinaryHelper.hyf(A_0, this.acey);
		BinaryHelper.hyf(A_0, this.acez);
		BinaryHelper.hyf(A_0, this.acfa);
		BinaryHelper.hyf(A_0, this.acfb);
		BinaryHelper.hyf(A_0, this.acfc);
		BinaryHelper.hyf(A_0, this.acfd);
		BinaryHelper.hyf(A_0, this.acfe);
		BinaryHelper.hyf(A_0, this.acff);
		BinaryHelper.hyf(A_0, this.acfg);
		BinaryHelper.hyf(A_0, this.acfh);
		BinaryHelper.hyf(A_0, this.acfi);
		BinaryHelper.hyf(A_0, this.acfj);
		BinaryHelper.hyf(A_0, this.acfk);
		BinaryHelper.hyf(A_0, this.acfl);
		BinaryHelper.hyf(A_0, this.acfm);
		BinaryHelper.hyf(A_0, this.acfn);
		BinaryHelper.hyf(A_0, this.acfo);
		BinaryHelper.hyf(A_0, this.acfp);
		BinaryHelper.hyf(A_0, this.acfq);
		BinaryHelper.hyf(A_0, this.acfr);
		BinaryHelper.hyf(A_0, this.acfs);
		BinaryHelper.hyf(A_0, this.acft);
		BinaryHelper.hyf(A_0, this.acfu);
		BinaryHelper.hyf(A_0, this.acfv);
		BinaryHelper.hyf(A_0, this.acfw);
		BinaryHelper.hyf(A_0, this.acfx);
		BinaryHelper.hyf(A_0, this.acfy);
		BinaryHelper.hyf(A_0, this.acfz);
		BinaryHelper.hyf(A_0, this.acga);
		BinaryHelper.hyf(A_0, this.acgb);
		BinaryHelper.hyf(A_0, this.acgc);
		BinaryHelper.hyf(A_0, this.acgd);
		BinaryHelper.hyf(A_0, this.acge);
		BinaryHelper.hyf(A_0, this.acgf);
		BinaryHelper.hyf(A_0, this.acgg);
		BinaryHelper.hyf(A_0, this.acgh);
		BinaryHelper.hyf(A_0, this.acgi);
	}

	/// <summary>
	/// Reads the 56 values acgj to acim when abux ≥ 268. At this level a record carries 186 + 30 +
	/// 56 + 56 = 328 values read through hyg after the long section.
	/// </summary>
	private void ReadOffsetTableV268(BinaryReader A_0)
	{
		this.acgj = BinaryHelper.hyg(A_0);
		this.acgk = BinaryHelper.hyg(A_0);
		this.acgl = BinaryHelper.hyg(A_0);
		this.acgm = BinaryHelper.hyg(A_0);
		this.acgn = BinaryHelper.hyg(A_0);
		this.acgo = BinaryHelper.hyg(A_0);
		this.acgp = BinaryHelper.hyg(A_0);
		this.acgq = BinaryHelper.hyg(A_0);
		this.acgr = BinaryHelper.hyg(A_0);
		this.acgs = BinaryHelper.hyg(A_0);
		this.acgt = BinaryHelper.hyg(A_0);
		this.acgu = BinaryHelper.hyg(A_0);
		this.acgv = BinaryHelper.hyg(A_0);
		this.acgw = BinaryHelper.hyg(A_0);
		this.acgx = BinaryHelper.hyg(A_0);
		this.acgy = BinaryHelper.hyg(A_0);
		this.acgz = BinaryHelper.hyg(A_0);
		this.acha = BinaryHelper.hyg(A_0);
		this.achb = BinaryHelper.hyg(A_0);
		this.achc = BinaryHelper.hyg(A_0);
		this.achd = BinaryHelper.hyg(A_0);
		this.ache = BinaryHelper.hyg(A_0);
		this.achf = BinaryHelper.hyg(A_0);
		this.achg = BinaryHelper.hyg(A_0);
		this.achh = BinaryHelper.hyg(A_0);
		this.achi = BinaryHelper.hyg(A_0);
		this.achj = BinaryHelper.hyg(A_0);
		this.achk = BinaryHelper.hyg(A_0);
		this.achl = BinaryHelper.hyg(A_0);
		this.achm = BinaryHelper.hyg(A_0);
		this.achn = BinaryHelper.hyg(A_0);
		this.acho = BinaryHelper.hyg(A_0);
		this.achp = BinaryHelper.hyg(A_0);
		this.achq = BinaryHelper.hyg(A_0);
		this.achr = BinaryHelper.hyg(A_0);
		this.achs = BinaryHelper.hyg(A_0);
		this.acht = BinaryHelper.hyg(A_0);
		this.achu = BinaryHelper.hyg(A_0);
		this.achv = BinaryHelper.hyg(A_0);
		this.achw = BinaryHelper.hyg(A_0);
		this.achx = BinaryHelper.hyg(A_0);
		this.achy = BinaryHelper.hyg(A_0);
		this.achz = BinaryHelper.hyg(A_0);
		this.acia = BinaryHelper.hyg(A_0);
		this.acib = BinaryHelper.hyg(A_0);
		this.acic = BinaryHelper.hyg(A_0);
		this.acid = BinaryHelper.hyg(A_0);
		this.acie = BinaryHelper.hyg(A_0);
		this.acif = BinaryHelper.hyg(A_0);
		this.acig = BinaryHelper.hyg(A_0);
		this.acih = BinaryHelper.hyg(A_0);
		this.acii = BinaryHelper.hyg(A_0);
		this.acij = BinaryHelper.hyg(A_0);
		this.acik = BinaryHelper.hyg(A_0);
		this.acil = BinaryHelper.hyg(A_0);
		this.acim = BinaryHelper.hyg(A_0);
	}

	/// <summary>
	/// Mirror of ReadOffsetTableV268, emitted only when abux ≥ 268.
	/// </summary>
	private void WriteOffsetTableV268(BinaryWriter A_0)
	{
		BinaryHelper.hyf(A_0, this.acgj);
		BinaryHelper.hyf(A_0, this.acgk);
		BinaryHelper.hyf(A_0, this.acgl);
		BinaryHelper.hyf(A_0, this.acgm);
		BinaryHelper.hyf(A_0, this.acgn);
		BinaryHelper.hyf(A_0, this.acgo);
		BinaryHelper.hyf(A_0, this.acgp);
		BinaryHelper.hyf(A_0, this.acgq);
		BinaryHelper.hyf(A_0, this.acgr);
		BinaryHelper.hyf(A_0, this.acgs);
		BinaryHelper.hyf(A_0, this.acgt);
		BinaryHelper.hyf(A_0, this.acgu);
		BinaryHelper.hyf(A_0, this.acgv);
		BinaryHelper.hyf(A_0, this.acgw);
		BinaryHelper.hyf(A_0, this.acgx);
		BinaryHelper.hyf(A_0, this.acgy);
		BinaryHelper.hyf(A_0, this.acgz);
		BinaryHelper.hyf(A_0, this.acha);
		BinaryHelper.hyf(A_0, this.achb);
		BinaryHelper.hyf(A_0, this.achc);
		BinaryHelper.hyf(A_0, this.achd);
		BinaryHelper.hyf(A_0, this.ache);
		BinaryHelper.hyf(A_0, this.achf);
		BinaryHelper.hyf(A_0, this.achg);
		BinaryHelper.hyf(A_0, this.achh);
		BinaryHelper.hyf(A_0, this.achi);
		BinaryHelper.hyf(A_0, this.achj);
		BinaryHelper.hyf(A_0, this.achk);
		BinaryHelper.hyf(A_0, this.achl);
		BinaryHelper.hyf(A_0, this.achm);
		BinaryHelper.hyf(A_0, this.achn);
		BinaryHelper.hyf(A_0, this.acho);
		BinaryHelper.hyf(A_0, this.achp);
		BinaryHelper.hyf(A_0, this.achq);
		BinaryHelper.hyf(A_0, this.achr);
		BinaryHelper.hyf(A_0, this.achs);
		BinaryHelper.hyf(A_0, this.acht);
		BinaryHelper.hyf(A_0, this.achu);
		BinaryHelper.hyf(A_0, this.achv);
		BinaryHelper.hyf(A_0, this.achw);
		BinaryHelper.hyf(A_0, this.achx);
		BinaryHelper.hyf(A_0, this.achy);
		BinaryHelper.hyf(A_0, this.achz);
		BinaryHelper.hyf(A_0, this.acia);
		BinaryHelper.hyf(A_0, this.acib);
		BinaryHelper.hyf(A_0, this.acic);
		BinaryHelper.hyf(A_0, this.acid);
		BinaryHelper.hyf(A_0, this.acie);
		BinaryHelper.hyf(A_0, this.acif);
		BinaryHelper.hyf(A_0, this.acig);
		BinaryHelper.hyf(A_0, this.acih);
		BinaryHelper.hyf(A_0, this.acii);
		BinaryHelper.hyf(A_0, this.acij);
		BinaryHelper.hyf(A_0, this.acik);
		BinaryHelper.hyf(A_0, this.acil);
		BinaryHelper.hyf(A_0, this.acim);
	}

	/// <summary>
	/// Reads the final 152 raw bytes into acin, only when abux ≥ 274. As with the other ReadBytes
	/// calls, a stream that ends early leaves a shorter array.
	/// </summary>
	private void ReadTrailerV274(BinaryReader A_0)
	{
		this.acin = A_0.ReadBytes(152);
	}

	/// <summary>
	/// acin must be non-null whenever abux is 274 or more at write time, because Write(byte[])
	/// throws ArgumentNullException on null. It is written at whatever length it has.
	/// </summary>
	private void WriteTrailerV274(BinaryWriter A_0)
	{
		A_0.Write(this.acin);
	}

	/// <summary>
	/// Reads the whole record body in layout order: the header, the value abvh, the short section,
	/// the value abvk, the long section, the value abvw, the main table, and then the version-gated
	/// tables. The three standalone values sit between sections and are kept so WriteBody can put
	/// them back at the same positions.
	/// </summary>
	protected override void ReadBody(BinaryReader A_0)
	{
		this.ReadHeader(A_0);
		this.abvh = BinaryHelper.hyh(A_0);
		this.ReadShortSection(A_0);
		// abvk sits between the short and long sections and, like abvh and abvw, is read with the
		// same hyh helper as the header values.
		this.abvk = BinaryHelper.hyh(A_0);
		this.ReadLongSection(A_0);
		this.abvw = BinaryHelper.hyh(A_0);
		this.ReadOffsetTable(A_0);
		// The four tests are independent and cumulative, not an else-if chain. With abux = 260 the
		// 217 and 257 tables are read but not the 268 table or the trailer; abux = 274 reads all
		// four and abux = 216 reads none. Their order here fixes the stream order of the tables.
		if (this.abux >= 217)
		{
			this.ReadOffsetTableV217(A_0);
		}
		if (this.abux >= 257)
		{
			this.ReadOffsetTableV257(A_0);
		}
		if (this.abux >= 268)
		{
			this.ReadOffsetTableV268(A_0);
		}
		// Only abux ≥ 274 adds the trailer, which comes last, after every table.
		if (this.abux >= 274)
		{
			this.ReadTrailerV274(A_0);
		}
	}

	/// <summary>
	/// Writes the body in exactly ReadBody's order. The optional tables depend on abux as it is
	/// now, not as it was at read time. Lowering abux before writing drops tables from the output,
	/// and raising it writes tables from fields that a read may never have filled.
	/// </summary>
	protected override void WriteBody(BinaryWriter A_0)
	{
		// The header goes first because the read side takes abux from it before any version check.
		this.WriteHeader(A_0);
		BinaryHelper.hyf(A_0, this.abvh);
		this.WriteShortSection(A_0);
		BinaryHelper.hyf(A_0, this.abvk);
		this.WriteLongSection(A_0);
		BinaryHelper.hyf(A_0, this.abvw);
		this.WriteOffsetTable(A_0);
		// Uses the same cumulative thresholds as ReadBody. For abux = 270 the 217, 257 and 268
		// tables are written and the 152-byte trailer is not.
		if (this.abux >= 217)
		{
			this.WriteOffsetTableV217(A_0);
		}
		if (this.abux >= 257)
		{
			this.WriteOffsetTableV257(A_0);
		}
		if (this.abux >= 268)
		{
			this.WriteOffsetTableV268(A_0);
		}
		if (this.abux >= 274)
		{
			this.WriteTrailerV274(A_0);
		}
	}

	/// <summary>
	/// Shifts stored positions. Each of 44 chosen entries of the main table that is strictly
	/// greater than A_0 gets A_1 added; every other field, including all entries of the
	/// version-gated tables, is left as it is. Each test reads only its own field, so test order
	/// does not change the result, and a negative A_1 moves entries down instead. Nothing is
	/// written to a stream here; the new values reach the output only on the next WriteBody.
	/// </summary>
	public void AdvanceOffsets(long A_0, long A_1)
	{
		// The comparison is strict, so an entry equal to A_0 stays. With A_0 = 1000 and A_1 = 64,
		// abwx = 1500 becomes 1564, while abwx = 1000 or 800 stays unchanged.
		if (this.abwx > A_0)
		{
			this.abwx += A_1;
		}
		if (this.abzt > A_0)
		{
			this.abzt += A_1;
		}
		if (this.abxj > A_0)
		{
			this.abxj += A_1;
		}
		if (this.abzp > A_0)
		{
			this.abzp += A_1;
		}
		if (this.abxh > A_0)
		{
			this.abxh += A_1;
		}
		if (this.abxf > A_0)
		{
			this.abxf += A_1;
		}
		if (this.acal > A_0)
		{
			this.acal += A_1;
		}
		if (this.abxl > A_0)
		{
			this.abxl += A_1;
		}
		if (this.abxd > A_0)
		{
			this.abxd += A_1;
		}
		if (this.acah > A_0)
		{
			this.acah += A_1;
		}
		if (this.accl > A_0)
		{
			this.accl += A_1;
		}
		if (this.abzd > A_0)
		{
			this.abzd += A_1;
		}
		if (this.abzf > A_0)
		{
			this.abzf += A_1;
		}
		if (this.abxp > A_0)
		{
			this.abxp += A_1;
		}
		if (this.abxr > A_0)
		{
			this.abxr += A_1;
		}
		if (this.acad > A_0)
		{
			this.acad += A_1;
		}
		if (this.abzb > A_0)
		{
			this.abzb += A_1;
		}
		if (this.abyz > A_0)
		{
			this.abyz += A_1;
		}
		if (this.abyt > A_0)
		{
			this.abyt += A_1;
		}
		if (this.abxn > A_0)
		{
			this.abxn += A_1;
		}
		if (this.acbf > A_0)
		{
			this.acbf += A_1;
		}
		if (this.acar > A_0)
		{
			this.acar += A_1;
		}
		if (this.acab > A_0)
		{
			this.acab += A_1;
		}
		if (this.acbp > A_0)
		{
			this.acbp += A_1;
		}
		if (this.accj > A_0)
		{
			this.accj += A_1;
		}
		if (this.abzz > A_0)
		{
			this.abzz += A_1;
		}
		if (this.abzx > A_0)
		{
			this.abzx += A_1;
		}
		if (this.acbl > A_0)
		{
			this.acbl += A_1;
		}
		if (this.accx > A_0)
		{
			this.accx += A_1;
		}
		if (this.abxt > A_0)
		{
			this.abxt += A_1;
		}
		if (this.acbh > A_0)
		{
			this.acbh += A_1;
		}
		if (this.acan > A_0)
		{
			this.acan += A_1;
		}
		if (this.abxz > A_0)
		{
			this.abxz += A_1;
		}
		if (this.abyd > A_0)
		{
			this.abyd += A_1;
		}
		if (this.abyb > A_0)
		{
			this.abyb += A_1;
		}
		if (this.abxx > A_0)
		{
			this.abxx += A_1;
		}
		if (this.abyf > A_0)
		{
			this.abyf += A_1;
		}
		if (this.abyl > A_0)
		{
			this.abyl += A_1;
		}
		if (this.abzh > A_0)
		{
			this.abzh += A_1;
		}
		if (this.abzv > A_0)
		{
			this.abzv += A_1;
		}
		if (this.abxb > A_0)
		{
			this.abxb += A_1;
		}
		if (this.abyh > A_0)
		{
			this.abyh += A_1;
		}
		if (this.abyj > A_0)
		{
			this.abyj += A_1;
		}
		// abxv is the last entry checked. Entries of the main table outside the 44 named in this
		// method, such as abvx or acda, are never adjusted here.
		if (this.abxv > A_0)
		{
			this.abxv += A_1;
		}
	}
}
