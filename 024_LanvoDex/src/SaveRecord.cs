using System.IO;

internal partial class SaveRecord : RecordBase
{
	/// <summary>
	/// Tests bit 9 (value 512) of abup. The result is true only when that one bit is set; the other
	/// bits of abup have no effect.
	/// </summary>
	public bool IsFlagged()
	{
		return (this.abup & 512) == 512;
	}

	/// <summary>
	/// Sets or clears bit 9 of abup and leaves every other bit unchanged.
	/// </summary>
	public void SetFlagged(bool value)
	{
		if (value)
		{
			this.abup |= 512;
		}
		else
		{
			// 65023 is 0xFDFF, all 16 bits set except bit 9. Clearing the bit this way keeps the
			// other low bits intact. Because the mask itself is a 16-bit value, it also clears any
			// bit above the lowest 16 if abup is wider than that.
			this.abup &= 65023;
		}
	}

	/// <summary>
	/// Reads the base fields at the start of the record, in stream order. abul, the second value
	/// read, later selects which extension tables are present, so it has to be read before any of
	/// them.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		this.abuk = BinaryHelper.hxr(reader);
		this.abul = BinaryHelper.hxr(reader);
		this.abum = BinaryHelper.hxr(reader);
		this.abun = BinaryHelper.hxr(reader);
		this.abuo = BinaryHelper.hxr(reader);
		this.abup = BinaryHelper.hxr(reader);
		this.abuq = BinaryHelper.hxr(reader);
		this.abur = reader.ReadInt32();
		this.abus = reader.ReadByte();
		this.abut = reader.ReadByte();
		// This field is always 12 bytes. ReadBytes returns fewer bytes when the stream ends early,
		// and the shorter array would then be written back shorter.
		this.abuu = reader.ReadBytes(12);
	}

	/// <summary>
	/// Writes the fields in the same order ReadHeader reads them. The byte arrays are written at
	/// whatever length they hold, so the record keeps its fixed size only if each array still has
	/// the length it had when it was read.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.hxp(writer, this.abuk);
		BinaryHelper.hxp(writer, this.abul);
		BinaryHelper.hxp(writer, this.abum);
		BinaryHelper.hxp(writer, this.abun);
		BinaryHelper.hxp(writer, this.abuo);
		BinaryHelper.hxp(writer, this.abup);
		BinaryHelper.hxp(writer, this.abuq);
		writer.Write(this.abur);
		writer.Write(this.abus);
		writer.Write(this.abut);
		writer.Write(this.abuu);
	}

	/// <summary>
	/// A block of 26 bytes kept as raw bytes, then one value read through the helper. The bytes are
	/// kept just so they can be written back unchanged.
	/// </summary>
	private void ReadReservedBlock(BinaryReader reader)
	{
		this.abuw = reader.ReadBytes(26);
		this.abux = BinaryHelper.hxr(reader);
	}

	private void WriteReservedBlock(BinaryWriter writer)
	{
		writer.Write(this.abuw);
		BinaryHelper.hxp(writer, this.abux);
	}

	/// <summary>
	/// Reads one value through the helper, 8 raw bytes, eight 32-bit integers and a 44-byte
	/// trailing block. The integers are read with ReadInt32, so they are four bytes each in the
	/// little-endian order BinaryReader uses.
	/// </summary>
	private void ReadLongBlock(BinaryReader reader)
	{
		this.abuz = BinaryHelper.hxq(reader);
		this.abva = reader.ReadBytes(8);
		this.abvb = reader.ReadInt32();
		this.abvc = reader.ReadInt32();
		this.abvd = reader.ReadInt32();
		this.abve = reader.ReadInt32();
		this.abvf = reader.ReadInt32();
		this.abvg = reader.ReadInt32();
		this.abvh = reader.ReadInt32();
		this.abvi = reader.ReadInt32();
		this.abvj = reader.ReadBytes(44);
	}

	private void WriteLongBlock(BinaryWriter writer)
	{
		BinaryHelper.hxp(writer, this.abuz);
		writer.Write(this.abva);
		writer.Write(this.abvb);
		writer.Write(this.abvc);
		writer.Write(this.abvd);
		writer.Write(this.abve);
		writer.Write(this.abvf);
		writer.Write(this.abvg);
		writer.Write(this.abvh);
		writer.Write(this.abvi);
		writer.Write(this.abvj);
	}

	/// <summary>
	/// The main offset table. Every entry is read through the same helper, one after another, so
	/// the position of each field in this list is its position in the file. Some of these entries
	/// are shifted by AdvanceCounters.
	/// </summary>
	private void ReadOffsetTable(BinaryReader reader)
	{
		this.abvl = BinaryHelper.hxq(reader);
		this.abvm = BinaryHelper.hxq(reader);
		this.abvn = BinaryHelper.hxq(reader);
		this.abvo = BinaryHelper.hxq(reader);
		this.abvp = BinaryHelper.hxq(reader);
		this.abvq = BinaryHelper.hxq(reader);
		this.abvr = BinaryHelper.hxq(reader);
		this.abvs = BinaryHelper.hxq(reader);
		this.abvt = BinaryHelper.hxq(reader);
		this.abvu = BinaryHelper.hxq(reader);
		this.abvv = BinaryHelper.hxq(reader);
		this.abvw = BinaryHelper.hxq(reader);
		this.abvx = BinaryHelper.hxq(reader);
		this.abvy = BinaryHelper.hxq(reader);
		this.abvz = BinaryHelper.hxq(reader);
		this.abwa = BinaryHelper.hxq(reader);
		this.abwb = BinaryHelper.hxq(reader);
		this.abwc = BinaryHelper.hxq(reader);
		this.abwd = BinaryHelper.hxq(reader);
		this.abwe = BinaryHelper.hxq(reader);
		this.abwf = BinaryHelper.hxq(reader);
		this.abwg = BinaryHelper.hxq(reader);
		this.abwh = BinaryHelper.hxq(reader);
		this.abwi = BinaryHelper.hxq(reader);
		this.abwj = BinaryHelper.hxq(reader);
		this.abwk = BinaryHelper.hxq(reader);
		this.abwl = BinaryHelper.hxq(reader);
		this.abwm = BinaryHelper.hxq(reader);
		this.abwn = BinaryHelper.hxq(reader);
		this.abwo = BinaryHelper.hxq(reader);
		this.abwp = BinaryHelper.hxq(reader);
		this.abwq = BinaryHelper.hxq(reader);
		this.abwr = BinaryHelper.hxq(reader);
		this.abws = BinaryHelper.hxq(reader);
		this.abwt = BinaryHelper.hxq(reader);
		this.abwu = BinaryHelper.hxq(reader);
		this.abwv = BinaryHelper.hxq(reader);
		this.abww = BinaryHelper.hxq(reader);
		this.abwx = BinaryHelper.hxq(reader);
		this.abwy = BinaryHelper.hxq(reader);
		this.abwz = BinaryHelper.hxq(reader);
		this.abxa = BinaryHelper.hxq(reader);
		this.abxb = BinaryHelper.hxq(reader);
		this.abxc = BinaryHelper.hxq(reader);
		this.abxd = BinaryHelper.hxq(reader);
		this.abxe = BinaryHelper.hxq(reader);
		this.abxf = BinaryHelper.hxq(reader);
		this.abxg = BinaryHelper.hxq(reader);
		this.abxh = BinaryHelper.hxq(reader);
		this.abxi = BinaryHelper.hxq(reader);
		this.abxj = BinaryHelper.hxq(reader);
		this.abxk = BinaryHelper.hxq(reader);
		this.abxl = BinaryHelper.hxq(reader);
		this.abxm = BinaryHelper.hxq(reader);
		this.abxn = BinaryHelper.hxq(reader);
		this.abxo = BinaryHelper.hxq(reader);
		this.abxp = BinaryHelper.hxq(reader);
		this.abxq = BinaryHelper.hxq(reader);
		this.abxr = BinaryHelper.hxq(reader);
		this.abxs = BinaryHelper.hxq(reader);
		this.abxt = BinaryHelper.hxq(reader);
		this.abxu = BinaryHelper.hxq(reader);
		this.abxv = BinaryHelper.hxq(reader);
		this.abxw = BinaryHelper.hxq(reader);
		this.abxx = BinaryHelper.hxq(reader);
		this.abxy = BinaryHelper.hxq(reader);
		this.abxz = BinaryHelper.hxq(reader);
		this.abya = BinaryHelper.hxq(reader);
		this.abyb = BinaryHelper.hxq(reader);
		this.abyc = BinaryHelper.hxq(reader);
		this.abyd = BinaryHelper.hxq(reader);
		this.abye = BinaryHelper.hxq(reader);
		this.abyf = BinaryHelper.hxq(reader);
		this.abyg = BinaryHelper.hxq(reader);
		this.abyh = BinaryHelper.hxq(reader);
		this.abyi = BinaryHelper.hxq(reader);
		this.abyj = BinaryHelper.hxq(reader);
		this.abyk = BinaryHelper.hxq(reader);
		this.abyl = BinaryHelper.hxq(reader);
		this.abym = BinaryHelper.hxq(reader);
		this.abyn = BinaryHelper.hxq(reader);
		this.abyo = BinaryHelper.hxq(reader);
		this.abyp = BinaryHelper.hxq(reader);
		this.abyq = BinaryHelper.hxq(reader);
		this.abyr = BinaryHelper.hxq(reader);
		this.abys = BinaryHelper.hxq(reader);
		this.abyt = BinaryHelper.hxq(reader);
		this.abyu = BinaryHelper.hxq(reader);
		this.abyv = BinaryHelper.hxq(reader);
		this.abyw = BinaryHelper.hxq(reader);
		this.abyx = BinaryHelper.hxq(reader);
		this.abyy = BinaryHelper.hxq(reader);
		this.abyz = BinaryHelper.hxq(reader);
		this.abza = BinaryHelper.hxq(reader);
		this.abzb = BinaryHelper.hxq(reader);
		this.abzc = BinaryHelper.hxq(reader);
		this.abzd = BinaryHelper.hxq(reader);
		this.abze = BinaryHelper.hxq(reader);
		this.abzf = BinaryHelper.hxq(reader);
		this.abzg = BinaryHelper.hxq(reader);
		this.abzh = BinaryHelper.hxq(reader);
		this.abzi = BinaryHelper.hxq(reader);
		this.abzj = BinaryHelper.hxq(reader);
		this.abzk = BinaryHelper.hxq(reader);
		this.abzl = BinaryHelper.hxq(reader);
		this.abzm = BinaryHelper.hxq(reader);
		this.abzn = BinaryHelper.hxq(reader);
		this.abzo = BinaryHelper.hxq(reader);
		this.abzp = BinaryHelper.hxq(reader);
		this.abzq = BinaryHelper.hxq(reader);
		this.abzr = BinaryHelper.hxq(reader);
		this.abzs = BinaryHelper.hxq(reader);
		this.abzt = BinaryHelper.hxq(reader);
		this.abzu = BinaryHelper.hxq(reader);
		this.abzv = BinaryHelper.hxq(reader);
		this.abzw = BinaryHelper.hxq(reader);
		this.abzx = BinaryHelper.hxq(reader);
		this.abzy = BinaryHelper.hxq(reader);
		this.abzz = BinaryHelper.hxq(reader);
		this.acaa = BinaryHelper.hxq(reader);
		this.acab = BinaryHelper.hxq(reader);
		this.acac = BinaryHelper.hxq(reader);
		this.acad = BinaryHelper.hxq(reader);
		this.acae = BinaryHelper.hxq(reader);
		this.acaf = BinaryHelper.hxq(reader);
		this.acag = BinaryHelper.hxq(reader);
		this.acah = BinaryHelper.hxq(reader);
		this.acai = BinaryHelper.hxq(reader);
		this.acaj = BinaryHelper.hxq(reader);
		this.acak = BinaryHelper.hxq(reader);
		this.acal = BinaryHelper.hxq(reader);
		this.acam = BinaryHelper.hxq(reader);
		this.acan = BinaryHelper.hxq(reader);
		this.acao = BinaryHelper.hxq(reader);
		this.acap = BinaryHelper.hxq(reader);
		this.acaq = BinaryHelper.hxq(reader);
		this.acar = BinaryHelper.hxq(reader);
		this.acas = BinaryHelper.hxq(reader);
		this.acat = BinaryHelper.hxq(reader);
		this.acau = BinaryHelper.hxq(reader);
		this.acav = BinaryHelper.hxq(reader);
		this.acaw = BinaryHelper.hxq(reader);
		this.acax = BinaryHelper.hxq(reader);
		this.acay = BinaryHelper.hxq(reader);
		this.acaz = BinaryHelper.hxq(reader);
		this.acba = BinaryHelper.hxq(reader);
		this.acbb = BinaryHelper.hxq(reader);
		this.acbc = BinaryHelper.hxq(reader);
		this.acbd = BinaryHelper.hxq(reader);
		this.acbe = BinaryHelper.hxq(reader);
		this.acbf = BinaryHelper.hxq(reader);
		this.acbg = BinaryHelper.hxq(reader);
		this.acbh = BinaryHelper.hxq(reader);
		this.acbi = BinaryHelper.hxq(reader);
		this.acbj = BinaryHelper.hxq(reader);
		this.acbk = BinaryHelper.hxq(reader);
		this.acbl = BinaryHelper.hxq(reader);
		this.acbm = BinaryHelper.hxq(reader);
		this.acbn = BinaryHelper.hxq(reader);
		this.acbo = BinaryHelper.hxq(reader);
		this.acbp = BinaryHelper.hxq(reader);
		this.acbq = BinaryHelper.hxq(reader);
		this.acbr = BinaryHelper.hxq(reader);
		this.acbs = BinaryHelper.hxq(reader);
		this.acbt = BinaryHelper.hxq(reader);
		this.acbu = BinaryHelper.hxq(reader);
		this.acbv = BinaryHelper.hxq(reader);
		this.acbw = BinaryHelper.hxq(reader);
		this.acbx = BinaryHelper.hxq(reader);
		this.acby = BinaryHelper.hxq(reader);
		this.acbz = BinaryHelper.hxq(reader);
		this.acca = BinaryHelper.hxq(reader);
		this.accb = BinaryHelper.hxq(reader);
		this.accc = BinaryHelper.hxq(reader);
		this.accd = BinaryHelper.hxq(reader);
		this.acce = BinaryHelper.hxq(reader);
		this.accf = BinaryHelper.hxq(reader);
		this.accg = BinaryHelper.hxq(reader);
		this.acch = BinaryHelper.hxq(reader);
		this.acci = BinaryHelper.hxq(reader);
		this.accj = BinaryHelper.hxq(reader);
		this.acck = BinaryHelper.hxq(reader);
		this.accl = BinaryHelper.hxq(reader);
		this.accm = BinaryHelper.hxq(reader);
		this.accn = BinaryHelper.hxq(reader);
		this.acco = BinaryHelper.hxq(reader);
	}

	private void WriteOffsetTable(BinaryWriter writer)
	{
		BinaryHelper.hxp(writer, this.abvl);
		BinaryHelper.hxp(writer, this.abvm);
		BinaryHelper.hxp(writer, this.abvn);
		BinaryHelper.hxp(writer, this.abvo);
		BinaryHelper.hxp(writer, this.abvp);
		BinaryHelper.hxp(writer, this.abvq);
		BinaryHelper.hxp(writer, this.abvr);
		BinaryHelper.hxp(writer, this.abvs);
		BinaryHelper.hxp(writer, this.abvt);
		BinaryHelper.hxp(writer, this.abvu);
		BinaryHelper.hxp(writer, this.abvv);
		BinaryHelper.hxp(writer, this.abvw);
		BinaryHelper.hxp(writer, this.abvx);
		BinaryHelper.hxp(writer, this.abvy);
		BinaryHelper.hxp(writer, this.abvz);
		BinaryHelper.hxp(writer, this.abwa);
		BinaryHelper.hxp(writer, this.abwb);
		BinaryHelper.hxp(writer, this.abwc);
		BinaryHelper.hxp(writer, this.abwd);
		BinaryHelper.hxp(writer, this.abwe);
		BinaryHelper.hxp(writer, this.abwf);
		BinaryHelper.hxp(writer, this.abwg);
		BinaryHelper.hxp(writer, this.abwh);
		BinaryHelper.hxp(writer, this.abwi);
		BinaryHelper.hxp(writer, this.abwj);
		BinaryHelper.hxp(writer, this.abwk);
		BinaryHelper.hxp(writer, this.abwl);
		BinaryHelper.hxp(writer, this.abwm);
		BinaryHelper.hxp(writer, this.abwn);
		BinaryHelper.hxp(writer, this.abwo);
		BinaryHelper.hxp(writer, this.abwp);
		BinaryHelper.hxp(writer, this.abwq);
		BinaryHelper.hxp(writer, this.abwr);
		BinaryHelper.hxp(writer, this.abws);
		BinaryHelper.hxp(writer, this.abwt);
		BinaryHelper.hxp(writer, this.abwu);
		BinaryHelper.hxp(writer, this.abwv);
		BinaryHelper.hxp(writer, this.abww);
		BinaryHelper.hxp(writer, this.abwx);
		BinaryHelper.hxp(writer, this.abwy);
		BinaryHelper.hxp(writer, this.abwz);
		BinaryHelper.hxp(writer, this.abxa);
		BinaryHelper.hxp(writer, this.abxb);
		BinaryHelper.hxp(writer, this.abxc);
		BinaryHelper.hxp(writer, this.abxd);
		BinaryHelper.hxp(writer, this.abxe);
		BinaryHelper.hxp(writer, this.abxf);
		BinaryHelper.hxp(writer, this.abxg);
		BinaryHelper.hxp(writer, this.abxh);
		BinaryHelper.hxp(writer, this.abxi);
		BinaryHelper.hxp(writer, this.abxj);
		BinaryHelper.hxp(writer, this.abxk);
		BinaryHelper.hxp(writer, this.abxl);
		BinaryHelper.hxp(writer, this.abxm);
		BinaryHelper.hxp(writer, this.abxn);
		BinaryHelper.hxp(writer, this.abxo);
		BinaryHelper.hxp(writer, this.abxp);
		BinaryHelper.hxp(writer, this.abxq);
		BinaryHelper.hxp(writer, this.abxr);
		BinaryHelper.hxp(writer, this.abxs);
		BinaryHelper.hxp(writer, this.abxt);
		BinaryHelper.hxp(writer, this.abxu);
		BinaryHelper.hxp(writer, this.abxv);
		BinaryHelper.hxp(writer, this.abxw);
		BinaryHelper.hxp(writer, this.abxx);
		BinaryHelper.hxp(writer, this.abxy);
		BinaryHelper.hxp(writer, this.abxz);
		BinaryHelper.hxp(writer, this.abya);
		BinaryHelper.hxp(writer, this.abyb);
		BinaryHelper.hxp(writer, this.abyc);
		BinaryHelper.hxp(writer, this.abyd);
		BinaryHelper.hxp(writer, this.abye);
		BinaryHelper.hxp(writer, this.abyf);
		BinaryHelper.hxp(writer, this.abyg);
		BinaryHelper.hxp(writer, this.abyh);
		BinaryHelper.hxp(writer, this.abyi);
		BinaryHelper.hxp(writer, this.abyj);
		BinaryHelper.hxp(writer, this.abyk);
		BinaryHelper.hxp(writer, this.abyl);
		BinaryHelper.hxp(writer, this.abym);
		BinaryHelper.hxp(writer, this.abyn);
		BinaryHelper.hxp(writer, this.abyo);
		BinaryHelper.hxp(writer, this.abyp);
		BinaryHelper.hxp(writer, this.abyq);
		BinaryHelper.hxp(writer, this.abyr);
		BinaryHelper.hxp(writer, this.abys);
		BinaryHelper.hxp(writer, this.abyt);
		BinaryHelper.hxp(writer, this.abyu);
		BinaryHelper.hxp(writer, this.abyv);
		BinaryHelper.hxp(writer, this.abyw);
		BinaryHelper.hxp(writer, this.abyx);
		BinaryHelper.hxp(writer, this.abyy);
		BinaryHelper.hxp(writer, this.abyz);
		BinaryHelper.hxp(writer, this.abza);
		BinaryHelper.hxp(writer, this.abzb);
		BinaryHelper.hxp(writer, this.abzc);
		BinaryHelper.hxp(writer, this.abzd);
		BinaryHelper.hxp(writer, this.abze);
		BinaryHelper.hxp(writer, this.abzf);
		BinaryHelper.hxp(writer, this.abzg);
		BinaryHelper.hxp(writer, this.abzh);
		BinaryHelper.hxp(writer, this.abzi);
		BinaryHelper.hxp(writer, this.abzj);
		BinaryHelper.hxp(writer, this.abzk);
		BinaryHelper.hxp(writer, this.abzl);
		BinaryHelper.hxp(writer, this.abzm);
		BinaryHelper.hxp(writer, this.abzn);
		BinaryHelper.hxp(writer, this.abzo);
		BinaryHelper.hxp(writer, this.abzp);
		BinaryHelper.hxp(writer, this.abzq);
		BinaryHelper.hxp(writer, this.abzr);
		BinaryHelper.hxp(writer, this.abzs);
		BinaryHelper.hxp(writer, this.abzt);
		BinaryHelper.hxp(writer, this.abzu);
		BinaryHelper.hxp(writer, this.abzv);
		BinaryHelper.hxp(writer, this.abzw);
		BinaryHelper.hxp(writer, this.abzx);
		BinaryHelper.hxp(writer, this.abzy);
		BinaryHelper.hxp(writer, this.abzz);
		BinaryHelper.hxp(writer, this.acaa);
		BinaryHelper.hxp(writer, this.acab);
		BinaryHelper.hxp(writer, this.acac);
		BinaryHelper.hxp(writer, this.acad);
		BinaryHelper.hxp(writer, this.acae);
		BinaryHelper.hxp(writer, this.acaf);
		BinaryHelper.hxp(writer, this.acag);
		BinaryHelper.hxp(writer, this.acah);
		BinaryHelper.hxp(writer, this.acai);
		BinaryHelper.hxp(writer, this.acaj);
		BinaryHelper.hxp(writer, this.acak);
		BinaryHelper.hxp(writer, this.acal);
		BinaryHelper.hxp(writer, this.acam);
		BinaryHelper.hxp(writer, this.acan);
		BinaryHelper.hxp(writer, this.acao);
		BinaryHelper.hxp(writer, this.acap);
		BinaryHelper.hxp(writer, this.acaq);
		BinaryHelper.hxp(writer, this.acar);
		BinaryHelper.hxp(writer, this.acas);
		BinaryHelper.hxp(writer, this.acat);
		BinaryHelper.hxp(writer, this.acau);
		BinaryHelper.hxp(writer, this.acav);
		BinaryHelper.hxp(writer, this.acaw);
		BinaryHelper.hxp(writer, this.acax);
		BinaryHelper.hxp(writer, this.acay);
		BinaryHelper.hxp(writer, this.acaz);
		BinaryHelper.hxp(writer, this.acba);
		BinaryHelper.hxp(writer, this.acbb);
		BinaryHelper.hxp(writer, this.acbc);
		BinaryHelper.hxp(writer, this.acbd);
		BinaryHelper.hxp(writer, this.acbe);
		BinaryHelper.hxp(writer, this.acbf);
		BinaryHelper.hxp(writer, this.acbg);
		BinaryHelper.hxp(writer, this.acbh);
		BinaryHelper.hxp(writer, this.acbi);
		BinaryHelper.hxp(writer, this.acbj);
		BinaryHelper.hxp(writer, this.acbk);
		BinaryHelper.hxp(writer, this.acbl);
		BinaryHelper.hxp(writer, this.acbm);
		BinaryHelper.hxp(writer, this.acbn);
		BinaryHelper.hxp(writer, this.acbo);
		BinaryHelper.hxp(writer, this.acbp);
		BinaryHelper.hxp(writer, this.acbq);
		BinaryHelper.hxp(writer, this.acbr);
		BinaryHelper.hxp(writer, this.acbs);
		BinaryHelper.hxp(writer, this.acbt);
		BinaryHelper.hxp(writer, this.acbu);
		BinaryHelper.hxp(writer, this.acbv);
		BinaryHelper.hxp(writer, this.acbw);
		BinaryHelper.hxp(writer, this.acbx);
		BinaryHelper.hxp(writer, this.acby);
		BinaryHelper.hxp(writer, this.acbz);
		BinaryHelper.hxp(writer, this.acca);
		BinaryHelper.hxp(writer, this.accb);
		BinaryHelper.hxp(writer, this.accc);
		BinaryHelper.hxp(writer, this.accd);
		BinaryHelper.hxp(writer, this.acce);
		BinaryHelper.hxp(writer, this.accf);
		BinaryHelper.hxp(writer, this.accg);
		BinaryHelper.hxp(writer, this.acch);
		BinaryHelper.hxp(writer, this.acci);
		BinaryHelper.hxp(writer, this.accj);
		BinaryHelper.hxp(writer, this.acck);
		BinaryHelper.hxp(writer, this.accl);
		BinaryHelper.hxp(writer, this.accm);
		BinaryHelper.hxp(writer, this.accn);
		BinaryHelper.hxp(writer, this.acco);
	}

	/// <summary>
	/// Present only when abul is at least 217. Every entry is read through the same helper as the
	/// main offset table. None of these entries are shifted by AdvanceCounters.
	/// </summary>
	private void ReadExtensionTable1(BinaryReader reader)
	{
		this.accp = BinaryHelper.hxq(reader);
		this.accq = BinaryHelper.hxq(reader);
		this.accr = BinaryHelper.hxq(reader);
		this.accs = BinaryHelper.hxq(reader);
		this.acct = BinaryHelper.hxq(reader);
		this.accu = BinaryHelper.hxq(reader);
		this.accv = BinaryHelper.hxq(reader);
		this.accw = BinaryHelper.hxq(reader);
		this.accx = BinaryHelper.hxq(reader);
		this.accy = BinaryHelper.hxq(reader);
		this.accz = BinaryHelper.hxq(reader);
		this.acda = BinaryHelper.hxq(reader);
		this.acdb = BinaryHelper.hxq(reader);
		this.acdc = BinaryHelper.hxq(reader);
		this.acdd = BinaryHelper.hxq(reader);
		this.acde = BinaryHelper.hxq(reader);
		this.acdf = BinaryHelper.hxq(reader);
		this.acdg = BinaryHelper.hxq(reader);
		this.acdh = BinaryHelper.hxq(reader);
		this.acdi = BinaryHelper.hxq(reader);
		this.acdj = BinaryHelper.hxq(reader);
		this.acdk = BinaryHelper.hxq(reader);
		this.acdl = BinaryHelper.hxq(reader);
		this.acdm = BinaryHelper.hxq(reader);
		this.acdn = BinaryHelper.hxq(reader);
		this.acdo = BinaryHelper.hxq(reader);
		this.acdp = BinaryHelper.hxq(reader);
		this.acdq = BinaryHelper.hxq(reader);
		this.acdr = BinaryHelper.hxq(reader);
		this.acds = BinaryHelper.hxq(reader);
	}

	private void WriteExtensionTable1(BinaryWriter writer)
	{
		BinaryHelper.hxp(writer, this.accp);
		BinaryHelper.hxp(writer, this.accq);
		BinaryHelper.hxp(writer, this.accr);
		BinaryHelper.hxp(writer, this.accs);
		BinaryHelper.hxp(writer, this.acct);
		BinaryHelper.hxp(writer, this.accu);
		BinaryHelper.hxp(writer, this.accv);
		BinaryHelper.hxp(writer, this.accw);
		BinaryHelper.hxp(writer, this.accx);
		BinaryHelper.hxp(writer, this.accy);
		BinaryHelper.hxp(writer, this.accz);
		BinaryHelper.hxp(writer, this.acda);
		BinaryHelper.hxp(writer, this.acdb);
		BinaryHelper.hxp(writer, this.acdc);
		BinaryHelper.hxp(writer, this.acdd);
		BinaryHelper.hxp(writer, this.acde);
		BinaryHelper.hxp(writer, this.acdf);
		BinaryHelper.hxp(writer, this.acdg);
		BinaryHelper.hxp(writer, this.acdh);
		BinaryHelper.hxp(writer, this.acdi);
		BinaryHelper.hxp(writer, this.acdj);
		BinaryHelper.hxp(writer, this.acdk);
		BinaryHelper.hxp(writer, this.acdl);
		BinaryHelper.hxp(writer, this.acdm);
		BinaryHelper.hxp(writer, this.acdn);
		BinaryHelper.hxp(writer, this.acdo);
		BinaryHelper.hxp(writer, this.acdp);
		BinaryHelper.hxp(writer, this.acdq);
		BinaryHelper.hxp(writer, this.acdr);
		BinaryHelper.hxp(writer, this.acds);
	}

	/// <summary>
	/// Present only when abul is at least 257, and it follows table 1.
	/// </summary>
	private void ReadExtensionTable2(BinaryReader reader)
	{
		this.acdt = BinaryHelper.hxq(reader);
		this.acdu = BinaryHelper.hxq(reader);
		this.acdv = BinaryHelper.hxq(reader);
		this.acdw = BinaryHelper.hxq(reader);
		this.acdx = BinaryHelper.hxq(reader);
		this.acdy = BinaryHelper.hxq(reader);
		this.acdz = BinaryHelper.hxq(reader);
		this.acea = BinaryHelper.hxq(reader);
		this.aceb = BinaryHelper.hxq(reader);
		this.acec = BinaryHelper.hxq(reader);
		this.aced = BinaryHelper.hxq(reader);
		this.acee = BinaryHelper.hxq(reader);
		this.acef = BinaryHelper.hxq(reader);
		this.aceg = BinaryHelper.hxq(reader);
		this.aceh = BinaryHelper.hxq(reader);
		this.acei = BinaryHelper.hxq(reader);
		this.acej = BinaryHelper.hxq(reader);
		this.acek = BinaryHelper.hxq(reader);
		this.acel = BinaryHelper.hxq(reader);
		this.acem = BinaryHelper.hxq(reader);
		this.acen = BinaryHelper.hxq(reader);
		this.aceo = BinaryHelper.hxq(reader);
		this.acep = BinaryHelper.hxq(reader);
		this.aceq = BinaryHelper.hxq(reader);
		this.acer = BinaryHelper.hxq(reader);
		this.aces = BinaryHelper.hxq(reader);
		this.acet = BinaryHelper.hxq(reader);
		this.aceu = BinaryHelper.hxq(reader);
		this.acev = BinaryHelper.hxq(reader);
		this.acew = BinaryHelper.hxq(reader);
		this.acex = BinaryHelper.hxq(reader);
		this.acey = BinaryHelper.hxq(reader);
		this.acez = BinaryHelper.hxq(reader);
		this.acfa = BinaryHelper.hxq(reader);
		this.acfb = BinaryHelper.hxq(reader);
		this.acfc = BinaryHelper.hxq(reader);
		this.acfd = BinaryHelper.hxq(reader);
		this.acfe = BinaryHelper.hxq(reader);
		this.acff = BinaryHelper.hxq(reader);
		this.acfg = BinaryHelper.hxq(reader);
		this.acfh = BinaryHelper.hxq(reader);
		this.acfi = BinaryHelper.hxq(reader);
		this.acfj = BinaryHelper.hxq(reader);
		this.acfk = BinaryHelper.hxq(reader);
		this.acfl = BinaryHelper.hxq(reader);
		this.acfm = BinaryHelper.hxq(reader);
		this.acfn = BinaryHelper.hxq(reader);
		this.acfo = BinaryHelper.hxq(reader);
		this.acfp = BinaryHelper.hxq(reader);
		this.acfq = BinaryHelper.hxq(reader);
		this.acfr = BinaryHelper.hxq(reader);
		this.acfs = BinaryHelper.hxq(reader);
		this.acft = BinaryHelper.hxq(reader);
		this.acfu = BinaryHelper.hxq(reader);
		this.acfv = BinaryHelper.hxq(reader);
		this.acfw = BinaryHelper.hxq(reader);
	}

	private void WriteExtensionTable2(BinaryWriter writer)
	{
		BinaryHelper.hxp(writer, this.acdt);
		BinaryHelper.hxp(writer, this.acdu);
		BinaryHelper.hxp(writer, this.acdv);
		BinaryHelper.hxp(writer, this.acdw);
		BinaryHelper.hxp(writer, this.acdx);
		BinaryHelper.hxp(writer, this.acdy);
		BinaryHelper.hxp(writer, this.acdz);
		BinaryHelper.hxp(writer, this.acea);
		BinaryHelper.hxp(writer, this.aceb);
		BinaryHelper.hxp(writer, this.acec);
		BinaryHelper.hxp(writer, this.aced);
		BinaryHelper.hxp(writer, this.acee);
		BinaryHelper.hxp(writer, this.acef);
		BinaryHelper.hxp(writer, this.aceg);
		BinaryHelper.hxp(writer, this.aceh);
		BinaryHelper.hxp(writer, this.acei);
		BinaryHelper.hxp(writer, this.acej);
		BinaryHelper.hxp(writer, this.acek);
		BinaryHelper.hxp(writer, this.acel);
		BinaryHelper.hxp(writer, this.acem);
		BinaryHelper.hxp(writer, this.acen);
		BinaryHelper.hxp(writer, this.aceo);
		BinaryHelper.hxp(writer, this.acep);
		BinaryHelper.hxp(writer, this.aceq);
		BinaryHelper.hxp(writer, this.acer);
		BinaryHelper.hxp(writer, this.aces);
		BinaryHelper.hxp(writer, this.acet);
		BinaryHelper.hxp(writer, this.aceu);
		BinaryHelper.hxp(writer, this.acev);
		BinaryHelper.hxp(writer, this.acew);
		BinaryHelper.hxp(writer, this.acex);
		BinaryHelper.hxp(writer, this.acey);
		BinaryHelper.hxp(writer, this.acez);
		BinaryHelper.hxp(writer, this.acfa);
		BinaryHelper.hxp(writer, this.acfb);
		BinaryHelper.hxp(writer, this.acfc);
		BinaryHelper.hxp(writer, this.acfd);
		BinaryHelper.hxp(writer, this.acfe);
		BinaryHelper.hxp(writer, this.acff);
		BinaryHelper.hxp(writer, this.acfg);
		BinaryHelper.hxp(writer, this.acfh);
		BinaryHelper.hxp(writer, this.acfi);
		BinaryHelper.hxp(writer, this.acfj);
		BinaryHelper.hxp(writer, this.acfk);
		BinaryHelper.hxp(writer, this.acfl);
		BinaryHelper.hxp(writer, this.acfm);
		BinaryHelper.hxp(writer, this.acfn);
		BinaryHelper.hxp(writer, this.acfo);
		BinaryHelper.hxp(writer, this.acfp);
		BinaryHelper.hxp(writer, this.acfq);
		BinaryHelper.hxp(writer, this.acfr);
		BinaryHelper.hxp(writer, this.acfs);
		BinaryHelper.hxp(writer, this.acft);
		BinaryHelper.hxp(writer, this.acfu);
		BinaryHelper.hxp(writer, this.acfv);
		BinaryHelper.hxp(writer, this.acfw);
	}

	/// <summary>
	/// Present only when abul is at least 268, and it follows table 2.
	/// </summary>
	private void ReadExtensionTable3(BinaryReader reader)
	{
		this.acfx = BinaryHelper.hxq(reader);
		this.acfy = BinaryHelper.hxq(reader);
		this.acfz = BinaryHelper.hxq(reader);
		this.acga = BinaryHelper.hxq(reader);
		this.acgb = BinaryHelper.hxq(reader);
		this.acgc = BinaryHelper.hxq(reader);
		this.acgd = BinaryHelper.hxq(reader);
		this.acge = BinaryHelper.hxq(reader);
		this.acgf = BinaryHelper.hxq(reader);
		this.acgg = BinaryHelper.hxq(reader);
		this.acgh = BinaryHelper.hxq(reader);
		this.acgi = BinaryHelper.hxq(reader);
		this.acgj = BinaryHelper.hxq(reader);
		this.acgk = BinaryHelper.hxq(reader);
		this.acgl = BinaryHelper.hxq(reader);
		this.acgm = BinaryHelper.hxq(reader);
		this.acgn = BinaryHelper.hxq(reader);
		this.acgo = BinaryHelper.hxq(reader);
		this.acgp = BinaryHelper.hxq(reader);
		this.acgq = BinaryHelper.hxq(reader);
		this.acgr = BinaryHelper.hxq(reader);
		this.acgs = BinaryHelper.hxq(reader);
		this.acgt = BinaryHelper.hxq(reader);
		this.acgu = BinaryHelper.hxq(reader);
		this.acgv = BinaryHelper.hxq(reader);
		this.acgw = BinaryHelper.hxq(reader);
		this.acgx = BinaryHelper.hxq(reader);
		this.acgy = BinaryHelper.hxq(reader);
		this.acgz = BinaryHelper.hxq(reader);
		this.acha = BinaryHelper.hxq(reader);
		this.achb = BinaryHelper.hxq(reader);
		this.achc = BinaryHelper.hxq(reader);
		this.achd = BinaryHelper.hxq(reader);
		this.ache = BinaryHelper.hxq(reader);
		this.achf = BinaryHelper.hxq(reader);
		this.achg = BinaryHelper.hxq(reader);
		this.achh = BinaryHelper.hxq(reader);
		this.achi = BinaryHelper.hxq(reader);
		this.achj = BinaryHelper.hxq(reader);
		this.achk = BinaryHelper.hxq(reader);
		this.achl = BinaryHelper.hxq(reader);
		this.achm = BinaryHelper.hxq(reader);
		this.achn = BinaryHelper.hxq(reader);
		this.acho = BinaryHelper.hxq(reader);
		this.achp = BinaryHelper.hxq(reader);
		this.achq = BinaryHelper.hxq(reader);
		this.achr = BinaryHelper.hxq(reader);
		this.achs = BinaryHelper.hxq(reader);
		this.acht = BinaryHelper.hxq(reader);
		this.achu = BinaryHelper.hxq(reader);
		this.achv = BinaryHelper.hxq(reader);
		this.achw = BinaryHelper.hxq(reader);
		this.achx = BinaryHelper.hxq(reader);
		this.achy = BinaryHelper.hxq(reader);
		this.achz = BinaryHelper.hxq(reader);
		this.acia = BinaryHelper.hxq(reader);
	}

	private void WriteExtensionTable3(BinaryWriter writer)
	{
		BinaryHelper.hxp(writer, this.acfx);
		BinaryHelper.hxp(writer, this.acfy);
		BinaryHelper.hxp(writer, this.acfz);
		BinaryHelper.hxp(writer, this.acga);
		BinaryHelper.hxp(writer, this.acgb);
		BinaryHelper.hxp(writer, this.acgc);
		BinaryHelper.hxp(writer, this.acgd);
		BinaryHelper.hxp(writer, this.acge);
		BinaryHelper.hxp(writer, this.acgf);
		BinaryHelper.hxp(writer, this.acgg);
		BinaryHelper.hxp(writer, this.acgh);
		BinaryHelper.hxp(writer, this.acgi);
		BinaryHelper.hxp(writer, this.acgj);
		BinaryHelper.hxp(writer, this.acgk);
		BinaryHelper.hxp(writer, this.acgl);
		BinaryHelper.hxp(writer, this.acgm);
		BinaryHelper.hxp(writer, this.acgn);
		BinaryHelper.hxp(writer, this.acgo);
		BinaryHelper.hxp(writer, this.acgp);
		BinaryHelper.hxp(writer, this.acgq);
		BinaryHelper.hxp(writer, this.acgr);
		BinaryHelper.hxp(writer, this.acgs);
		BinaryHelper.hxp(writer, this.acgt);
		BinaryHelper.hxp(writer, this.acgu);
		BinaryHelper.hxp(writer, this.acgv);
		BinaryHelper.hxp(writer, this.acgw);
		BinaryHelper.hxp(writer, this.acgx);
		BinaryHelper.hxp(writer, this.acgy);
		BinaryHelper.hxp(writer, this.acgz);
		BinaryHelper.hxp(writer, this.acha);
		BinaryHelper.hxp(writer, this.achb);
		BinaryHelper.hxp(writer, this.achc);
		BinaryHelper.hxp(writer, this.achd);
		BinaryHelper.hxp(writer, this.ache);
		BinaryHelper.hxp(writer, this.achf);
		BinaryHelper.hxp(writer, this.achg);
		BinaryHelper.hxp(writer, this.achh);
		BinaryHelper.hxp(writer, this.achi);
		BinaryHelper.hxp(writer, this.achj);
		BinaryHelper.hxp(writer, this.achk);
		BinaryHelper.hxp(writer, this.achl);
		BinaryHelper.hxp(writer, this.achm);
		BinaryHelper.hxp(writer, this.achn);
		BinaryHelper.hxp(writer, this.acho);
		BinaryHelper.hxp(writer, this.achp);
		BinaryHelper.hxp(writer, this.achq);
		BinaryHelper.hxp(writer, this.achr);
		BinaryHelper.hxp(writer, this.achs);
		BinaryHelper.hxp(writer, this.acht);
		BinaryHelper.hxp(writer, this.achu);
		BinaryHelper.hxp(writer, this.achv);
		BinaryHelper.hxp(writer, this.achw);
		BinaryHelper.hxp(writer, this.achx);
		BinaryHelper.hxp(writer, this.achy);
		BinaryHelper.hxp(writer, this.achz);
		BinaryHelper.hxp(writer, this.acia);
	}

	/// <summary>
	/// Present only when abul is at least 274. It is kept as 152 raw bytes so it can be written
	/// back unchanged.
	/// </summary>
	private void ReadExtensionTable4(BinaryReader reader)
	{
		this.acib = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes acib at whatever length it holds. It has to be 152 bytes long, or every byte after it
	/// will be out of place.
	/// </summary>
	private void WriteExtensionTable4(BinaryWriter writer)
	{
		writer.Write(this.acib);
	}

	/// <summary>
	/// The read order has to match the byte layout exactly, because every field is read in sequence
	/// with nothing to mark where one ends. Header, then a single value, the reserved block,
	/// another single value, the long block, another single value, then the offset table. Moving,
	/// adding or dropping one read shifts every field after it. Serialize writes the same sequence,
	/// so any change here needs the matching change there.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		this.ReadHeader(reader);
		this.abuv = BinaryHelper.hxr(reader);
		this.ReadReservedBlock(reader);
		this.abuy = BinaryHelper.hxr(reader);
		this.ReadLongBlock(reader);
		this.abvk = BinaryHelper.hxr(reader);
		this.ReadOffsetTable(reader);
		// abul, read in the header, chooses which extension tables follow the main offset table.
		// The checks are cumulative, not exclusive: a value of 260 reads table 1 and table 2, and
		// a value of 274 or more reads all four tables in order. Below 217 the record ends after
		// the main offset table.
		if (this.abul >= 217)
		{
			this.ReadExtensionTable1(reader);
		}
		if (this.abul >= 257)
		{
			this.ReadExtensionTable2(reader);
		}
		if (this.abul >= 268)
		{
			this.ReadExtensionTable3(reader);
		}
		if (this.abul >= 274)
		{
			this.ReadExtensionTable4(reader);
		}
	}

	/// <summary>
	/// Writes the fields back in exactly the order Deserialize reads them. The two methods have to
	/// stay mirror images of each other, or a record that is read and then written will not
	/// round-trip.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		this.WriteHeader(writer);
		BinaryHelper.hxp(writer, this.abuv);
		this.WriteReservedBlock(writer);
		BinaryHelper.hxp(writer, this.abuy);
		this.WriteLongBlock(writer);
		BinaryHelper.hxp(writer, this.abvk);
		this.WriteOffsetTable(writer);
		// The same abul thresholds as Deserialize decide which tables are written, so a record
		// read and then written back keeps its length. If abul is changed between the read and the
		// write, tables not read are written from whatever the fields then hold, and tables that
		// were read are dropped from the output.
		if (this.abul >= 217)
		{
			this.WriteExtensionTable1(writer);
		}
		if (this.abul >= 257)
		{
			this.WriteExtensionTable2(writer);
		}
		if (this.abul >= 268)
		{
			this.WriteExtensionTable3(writer);
		}
		if (this.abul >= 274)
		{
			this.WriteExtensionTable4(writer);
		}
	}

	/// <summary>
	/// Shifts every stored offset that lies strictly after position by delta, so the header still
	/// points at the right places once delta bytes are inserted at position. An offset equal to
	/// position is left alone: content that starts exactly at the insertion point stays put and the
	/// new bytes go in front of it. Only the offsets listed here move; the other entries of the
	/// offset table and all extension-table entries are left as they are, so a value added to the
	/// layout that holds a stream position must also be added here or it will point at stale data
	/// after an insert.
	/// </summary>
	public void AdvanceCounters(long position, long delta)
	{
		// Each field is tested against position before it is changed, never after, so the order of
		// these blocks does not matter and a field shifted once is not tested again. A negative
		// delta shifts the same fields backwards, but nothing here checks that the result stays at
		// or beyond position.
		if (this.abwl > position)
		{
			this.abwl += delta;
		}
		if (this.abzh > position)
		{
			this.abzh += delta;
		}
		if (this.abwx > position)
		{
			this.abwx += delta;
		}
		if (this.abzd > position)
		{
			this.abzd += delta;
		}
		if (this.abwv > position)
		{
			this.abwv += delta;
		}
		if (this.abwt > position)
		{
			this.abwt += delta;
		}
		if (this.abzz > position)
		{
			this.abzz += delta;
		}
		if (this.abwz > position)
		{
			this.abwz += delta;
		}
		if (this.abwr > position)
		{
			this.abwr += delta;
		}
		if (this.abzv > position)
		{
			this.abzv += delta;
		}
		if (this.acbz > position)
		{
			this.acbz += delta;
		}
		if (this.abyr > position)
		{
			this.abyr += delta;
		}
		if (this.abyt > position)
		{
			this.abyt += delta;
		}
		if (this.abxd > position)
		{
			this.abxd += delta;
		}
		if (this.abxf > position)
		{
			this.abxf += delta;
		}
		if (this.abzr > position)
		{
			this.abzr += delta;
		}
		if (this.abyp > position)
		{
			this.abyp += delta;
		}
		if (this.abyn > position)
		{
			this.abyn += delta;
		}
		if (this.abyh > position)
		{
			this.abyh += delta;
		}
		if (this.abxb > position)
		{
			this.abxb += delta;
		}
		if (this.acat > position)
		{
			this.acat += delta;
		}
		if (this.acaf > position)
		{
			this.acaf += delta;
		}
		if (this.abzp > position)
		{
			this.abzp += delta;
		}
		if (this.acbd > position)
		{
			this.acbd += delta;
		}
		if (this.acbx > position)
		{
			this.acbx += delta;
		}
		if (this.abzn > position)
		{
			this.abzn += delta;
		}
		if (this.abzl > position)
		{
			this.abzl += delta;
		}
		if (this.acaz > position)
		{
			this.acaz += delta;
		}
		if (this.accl > position)
		{
			this.accl += delta;
		}
		if (this.abxh > position)
		{
			this.abxh += delta;
		}
		if (this.acav > position)
		{
			this.acav += delta;
		}
		if (this.acab > position)
		{
			this.acab += delta;
		}
		if (this.abxn > position)
		{
			this.abxn += delta;
		}
		if (this.abxr > position)
		{
			this.abxr += delta;
		}
		if (this.abxp > position)
		{
			this.abxp += delta;
		}
		if (this.abxl > position)
		{
			this.abxl += delta;
		}
		if (this.abxt > position)
		{
			this.abxt += delta;
		}
		if (this.abxz > position)
		{
			this.abxz += delta;
		}
		if (this.abyv > position)
		{
			this.abyv += delta;
		}
		if (this.abzj > position)
		{
			this.abzj += delta;
		}
		if (this.abwp > position)
		{
			this.abwp += delta;
		}
		if (this.abxv > position)
		{
			this.abxv += delta;
		}
		if (this.abxx > position)
		{
			this.abxx += delta;
		}
		if (this.abxj > position)
		{
			this.abxj += delta;
		}
	}
}
