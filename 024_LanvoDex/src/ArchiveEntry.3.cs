/*
 * Reads and writes one record's payload as a fixed sequence of fields, followed by up to four
 * trailing blocks whose presence depends on zpt, the second value read in the header. ReadPayload
 * and WritePayload call matching per-block readers and writers in the same order, with the single
 * values zqd, zqg and zqs between blocks, so each field is written back at the position it was
 * read from. The same zpt thresholds gate both directions. AlternateTable exposes one bit of zpx
 * as a boolean. ShiftOffsets adds a delta to selected offset-table values that lie beyond a given
 * position and leaves all other fields alone.
 */
using System.IO;



/// <summary>
/// Every field of the payload is kept between reading and writing, including raw byte runs that are
/// never interpreted. A round trip reproduces the layout only if zpt and each array length are left
/// as they were read.
/// </summary>
internal class ArchiveEntry : RecordBase
{
	/// <summary>
	/// Reading and writing this flag touches only bit 0x200 (512) of zpx, so the other flag bits
	/// survive a set or clear.
	/// </summary>
	public bool AlternateTable
	{
		get
		{
			// For zpx = 0x0201 the mask leaves 0x0200, which equals 512, so the getter returns
			// true; for zpx = 0x0001 the mask gives 0 and it returns false.
			return (zpx & 0x200) == 512;
		}
		set
		{
			if (value)
			{
				// OR-ing 512 is idempotent, so setting true when the bit is already on changes
				// nothing.
				zpx |= 512;
			}
			else
			{
				// 65023 is 65535 minus 512, which is every one of the low 16 bits except 0x200, so
				// the AND clears only that bit; for zpx = 0x0201 the result is 0x0001.
				zpx &= 65023;
			}
		}
	}

	/// <summary>
	/// The order of these reads is the on-disk order, and WriteHeader must stay in step with it.
	/// zpt, the second value, later decides which extension blocks ReadPayload and WritePayload
	/// handle, so it must be read before any of them.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		zps = BinaryHelper.hqi(reader);
		zpt = BinaryHelper.hqi(reader);
		zpu = BinaryHelper.hqi(reader);
		zpv = BinaryHelper.hqi(reader);
		zpw = BinaryHelper.hqi(reader);
		zpx = BinaryHelper.hqi(reader);
		zpy = BinaryHelper.hqi(reader);
		// From here the header mixes direct BinaryReader calls with the helper: one Int32, two
		// single bytes, then a raw 12-byte run kept as an opaque array.
		zpz = reader.ReadInt32();
		zqa = reader.ReadByte();
		zqb = reader.ReadByte();
		// ReadBytes returns a shorter array if the stream ends early, and WriteHeader writes
		// whatever length the array holds, so a truncated source gives a shorter header on output.
		zqc = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirror of ReadHeader, in the same order; each hqg call pairs with an hqi read at the same
	/// position, and the byte fields are written as plain BinaryReader counterparts.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.hqg(writer, zps);
		BinaryHelper.hqg(writer, zpt);
		BinaryHelper.hqg(writer, zpu);
		BinaryHelper.hqg(writer, zpv);
		BinaryHelper.hqg(writer, zpw);
		BinaryHelper.hqg(writer, zpx);
		BinaryHelper.hqg(writer, zpy);
		writer.Write(zpz);
		writer.Write(zqa);
		writer.Write(zqb);
		writer.Write(zqc);
	}

	/// <summary>
	/// Reads a 26-byte opaque run followed by one helper-read value. ReadPayload calls it only
	/// after zqd has been read.
	/// </summary>
	private void ReadShortBlock(BinaryReader reader)
	{
		zqe = reader.ReadBytes(26);
		zqf = BinaryHelper.hqi(reader);
	}

	/// <summary>
	/// Writes the 26-byte run at its current length, then zqf, matching ReadShortBlock.
	/// </summary>
	private void WriteShortBlock(BinaryWriter writer)
	{
		writer.Write(zqe);
		BinaryHelper.hqg(writer, zqf);
	}

	/// <summary>
	/// This block starts with one hqh value, then an 8-byte run, eight Int32 values and a 44-byte
	/// run. The raw runs are stored unparsed.
	/// </summary>
	private void ReadLongBlock(BinaryReader reader)
	{
		zqh = BinaryHelper.hqh(reader);
		zqi = reader.ReadBytes(8);
		zqj = reader.ReadInt32();
		zqk = reader.ReadInt32();
		zql = reader.ReadInt32();
		zqm = reader.ReadInt32();
		zqn = reader.ReadInt32();
		zqo = reader.ReadInt32();
		zqp = reader.ReadInt32();
		zqq = reader.ReadInt32();
		zqr = reader.ReadBytes(44);
	}

	/// <summary>
	/// Writes the long block in exactly the order ReadLongBlock read it; inserting or reordering a
	/// field here shifts every later field on output.
	/// </summary>
	private void WriteLongBlock(BinaryWriter writer)
	{
		BinaryHelper.hqg(writer, zqh);
		writer.Write(zqi);
		writer.Write(zqj);
		writer.Write(zqk);
		writer.Write(zql);
		writer.Write(zqm);
		writer.Write(zqn);
		writer.Write(zqo);
		writer.Write(zqp);
		writer.Write(zqq);
		writer.Write(zqr);
	}

	/// <summary>
	/// Reads the long run of hqh values, zqt through zxw, in field-name order. ShiftOffsets adjusts
	/// only values from this block. Later extension blocks depend on this count, because they start
	/// right after the last value.
	/// </summary>
	private void ReadOffsetTable(BinaryReader reader)
	{
		zqt = BinaryHelper.hqh(reader);
		zqu = BinaryHelper.hqh(reader);
		zqv = BinaryHelper.hqh(reader);
		zqw = BinaryHelper.hqh(reader);
		zqx = BinaryHelper.hqh(reader);
		zqy = BinaryHelper.hqh(reader);
		zqz = BinaryHelper.hqh(reader);
		zra = BinaryHelper.hqh(reader);
		zrb = BinaryHelper.hqh(reader);
		zrc = BinaryHelper.hqh(reader);
		zrd = BinaryHelper.hqh(reader);
		zre = BinaryHelper.hqh(reader);
		zrf = BinaryHelper.hqh(reader);
		zrg = BinaryHelper.hqh(reader);
		zrh = BinaryHelper.hqh(reader);
		zri = BinaryHelper.hqh(reader);
		zrj = BinaryHelper.hqh(reader);
		zrk = BinaryHelper.hqh(reader);
		zrl = BinaryHelper.hqh(reader);
		zrm = BinaryHelper.hqh(reader);
		zrn = BinaryHelper.hqh(reader);
		zro = BinaryHelper.hqh(reader);
		zrp = BinaryHelper.hqh(reader);
		zrq = BinaryHelper.hqh(reader);
		zrr = BinaryHelper.hqh(reader);
		zrs = BinaryHelper.hqh(reader);
		zrt = BinaryHelper.hqh(reader);
		zru = BinaryHelper.hqh(reader);
		zrv = BinaryHelper.hqh(reader);
		zrw = BinaryHelper.hqh(reader);
		zrx = BinaryHelper.hqh(reader);
		zry = BinaryHelper.hqh(reader);
		zrz = BinaryHelper.hqh(reader);
		zsa = BinaryHelper.hqh(reader);
		zsb = BinaryHelper.hqh(reader);
		zsc = BinaryHelper.hqh(reader);
		zsd = BinaryHelper.hqh(reader);
		zse = BinaryHelper.hqh(reader);
		zsf = BinaryHelper.hqh(reader);
		zsg = BinaryHelper.hqh(reader);
		zsh = BinaryHelper.hqh(reader);
		zsi = BinaryHelper.hqh(reader);
		zsj = BinaryHelper.hqh(reader);
		zsk = BinaryHelper.hqh(reader);
		zsl = BinaryHelper.hqh(reader);
		zsm = BinaryHelper.hqh(reader);
		zsn = BinaryHelper.hqh(reader);
		zso = BinaryHelper.hqh(reader);
		zsp = BinaryHelper.hqh(reader);
		zsq = BinaryHelper.hqh(reader);
		zsr = BinaryHelper.hqh(reader);
		zss = BinaryHelper.hqh(reader);
		zst = BinaryHelper.hqh(reader);
		zsu = BinaryHelper.hqh(reader);
		zsv = BinaryHelper.hqh(reader);
		zsw = BinaryHelper.hqh(reader);
		zsx = BinaryHelper.hqh(reader);
		zsy = BinaryHelper.hqh(reader);
		zsz = BinaryHelper.hqh(reader);
		zta = BinaryHelper.hqh(reader);
		ztb = BinaryHelper.hqh(reader);
		ztc = BinaryHelper.hqh(reader);
		ztd = BinaryHelper.hqh(reader);
		zte = BinaryHelper.hqh(reader);
		ztf = BinaryHelper.hqh(reader);
		ztg = BinaryHelper.hqh(reader);
		zth = BinaryHelper.hqh(reader);
		zti = BinaryHelper.hqh(reader);
		ztj = BinaryHelper.hqh(reader);
		ztk = BinaryHelper.hqh(reader);
		ztl = BinaryHelper.hqh(reader);
		ztm = BinaryHelper.hqh(reader);
		ztn = BinaryHelper.hqh(reader);
		zto = BinaryHelper.hqh(reader);
		ztp = BinaryHelper.hqh(reader);
		ztq = BinaryHelper.hqh(reader);
		ztr = BinaryHelper.hqh(reader);
		zts = BinaryHelper.hqh(reader);
		ztt = BinaryHelper.hqh(reader);
		ztu = BinaryHelper.hqh(reader);
		ztv = BinaryHelper.hqh(reader);
		ztw = BinaryHelper.hqh(reader);
		ztx = BinaryHelper.hqh(reader);
		zty = BinaryHelper.hqh(reader);
		ztz = BinaryHelper.hqh(reader);
		zua = BinaryHelper.hqh(reader);
		zub = BinaryHelper.hqh(reader);
		zuc = BinaryHelper.hqh(reader);
		zud = BinaryHelper.hqh(reader);
		zue = BinaryHelper.hqh(reader);
		zuf = BinaryHelper.hqh(reader);
		zug = BinaryHelper.hqh(reader);
		zuh = BinaryHelper.hqh(reader);
		zui = BinaryHelper.hqh(reader);
		zuj = BinaryHelper.hqh(reader);
		zuk = BinaryHelper.hqh(reader);
		zul = BinaryHelper.hqh(reader);
		zum = BinaryHelper.hqh(reader);
		zun = BinaryHelper.hqh(reader);
		zuo = BinaryHelper.hqh(reader);
		zup = BinaryHelper.hqh(reader);
		zuq = BinaryHelper.hqh(reader);
		zur = BinaryHelper.hqh(reader);
		zus = BinaryHelper.hqh(reader);
		zut = BinaryHelper.hqh(reader);
		zuu = BinaryHelper.hqh(reader);
		zuv = BinaryHelper.hqh(reader);
		zuw = BinaryHelper.hqh(reader);
		zux = BinaryHelper.hqh(reader);
		zuy = BinaryHelper.hqh(reader);
		zuz = BinaryHelper.hqh(reader);
		zva = BinaryHelper.hqh(reader);
		zvb = BinaryHelper.hqh(reader);
		zvc = BinaryHelper.hqh(reader);
		zvd = BinaryHelper.hqh(reader);
		zve = BinaryHelper.hqh(reader);
		zvf = BinaryHelper.hqh(reader);
		zvg = BinaryHelper.hqh(reader);
		zvh = BinaryHelper.hqh(reader);
		zvi = BinaryHelper.hqh(reader);
		zvj = BinaryHelper.hqh(reader);
		zvk = BinaryHelper.hqh(reader);
		zvl = BinaryHelper.hqh(reader);
		zvm = BinaryHelper.hqh(reader);
		zvn = BinaryHelper.hqh(reader);
		zvo = BinaryHelper.hqh(reader);
		zvp = BinaryHelper.hqh(reader);
		zvq = BinaryHelper.hqh(reader);
		zvr = BinaryHelper.hqh(reader);
		zvs = BinaryHelper.hqh(reader);
		zvt = BinaryHelper.hqh(reader);
		zvu = BinaryHelper.hqh(reader);
		zvv = BinaryHelper.hqh(reader);
		zvw = BinaryHelper.hqh(reader);
		zvx = BinaryHelper.hqh(reader);
		zvy = BinaryHelper.hqh(reader);
		zvz = BinaryHelper.hqh(reader);
		zwa = BinaryHelper.hqh(reader);
		zwb = BinaryHelper.hqh(reader);
		zwc = BinaryHelper.hqh(reader);
		zwd = BinaryHelper.hqh(reader);
		zwe = BinaryHelper.hqh(reader);
		zwf = BinaryHelper.hqh(reader);
		zwg = BinaryHelper.hqh(reader);
		zwh = BinaryHelper.hqh(reader);
		zwi = BinaryHelper.hqh(reader);
		zwj = BinaryHelper.hqh(reader);
		zwk = BinaryHelper.hqh(reader);
		zwl = BinaryHelper.hqh(reader);
		zwm = BinaryHelper.hqh(reader);
		zwn = BinaryHelper.hqh(reader);
		zwo = BinaryHelper.hqh(reader);
		zwp = BinaryHelper.hqh(reader);
		zwq = BinaryHelper.hqh(reader);
		zwr = BinaryHelper.hqh(reader);
		zws = BinaryHelper.hqh(reader);
		zwt = BinaryHelper.hqh(reader);
		zwu = BinaryHelper.hqh(reader);
		zwv = BinaryHelper.hqh(reader);
		zww = BinaryHelper.hqh(reader);
		zwx = BinaryHelper.hqh(reader);
		zwy = BinaryHelper.hqh(reader);
		zwz = BinaryHelper.hqh(reader);
		zxa = BinaryHelper.hqh(reader);
		zxb = BinaryHelper.hqh(reader);
		zxc = BinaryHelper.hqh(reader);
		zxd = BinaryHelper.hqh(reader);
		zxe = BinaryHelper.hqh(reader);
		zxf = BinaryHelper.hqh(reader);
		zxg = BinaryHelper.hqh(reader);
		zxh = BinaryHelper.hqh(reader);
		zxi = BinaryHelper.hqh(reader);
		zxj = BinaryHelper.hqh(reader);
		zxk = BinaryHelper.hqh(reader);
		zxl = BinaryHelper.hqh(reader);
		zxm = BinaryHelper.hqh(reader);
		zxn = BinaryHelper.hqh(reader);
		zxo = BinaryHelper.hqh(reader);
		zxp = BinaryHelper.hqh(reader);
		zxq = BinaryHelper.hqh(reader);
		zxr = BinaryHelper.hqh(reader);
		zxs = BinaryHelper.hqh(reader);
		zxt = BinaryHelper.hqh(reader);
		zxu = BinaryHelper.hqh(reader);
		zxv = BinaryHelper.hqh(reader);
		zxw = BinaryHelper.hqh(reader);
	}

	/// <summary>
	/// Writes the offset table in the same order ReadOffsetTable used. Any values changed by
	/// ShiftOffsets are written here.
	/// </summary>
	private void WriteOffsetTable(BinaryWriter writer)
	{
		BinaryHelper.hqg(writer, zqt);
		BinaryHelper.hqg(writer, zqu);
		BinaryHelper.hqg(writer, zqv);
		BinaryHelper.hqg(writer, zqw);
		BinaryHelper.hqg(writer, zqx);
		BinaryHelper.hqg(writer, zqy);
		BinaryHelper.hqg(writer, zqz);
		BinaryHelper.hqg(writer, zra);
		BinaryHelper.hqg(writer, zrb);
		BinaryHelper.hqg(writer, zrc);
		BinaryHelper.hqg(writer, zrd);
		BinaryHelper.hqg(writer, zre);
		BinaryHelper.hqg(writer, zrf);
		BinaryHelper.hqg(writer, zrg);
		BinaryHelper.hqg(writer, zrh);
		BinaryHelper.hqg(writer, zri);
		BinaryHelper.hqg(writer, zrj);
		BinaryHelper.hqg(writer, zrk);
		BinaryHelper.hqg(writer, zrl);
		BinaryHelper.hqg(writer, zrm);
		BinaryHelper.hqg(writer, zrn);
		BinaryHelper.hqg(writer, zro);
		BinaryHelper.hqg(writer, zrp);
		BinaryHelper.hqg(writer, zrq);
		BinaryHelper.hqg(writer, zrr);
		BinaryHelper.hqg(writer, zrs);
		BinaryHelper.hqg(writer, zrt);
		BinaryHelper.hqg(writer, zru);
		BinaryHelper.hqg(writer, zrv);
		BinaryHelper.hqg(writer, zrw);
		BinaryHelper.hqg(writer, zrx);
		BinaryHelper.hqg(writer, zry);
		BinaryHelper.hqg(writer, zrz);
		BinaryHelper.hqg(writer, zsa);
		BinaryHelper.hqg(writer, zsb);
		BinaryHelper.hqg(writer, zsc);
		BinaryHelper.hqg(writer, zsd);
		BinaryHelper.hqg(writer, zse);
		BinaryHelper.hqg(writer, zsf);
		BinaryHelper.hqg(writer, zsg);
		BinaryHelper.hqg(writer, zsh);
		BinaryHelper.hqg(writer, zsi);
		BinaryHelper.hqg(writer, zsj);
		BinaryHelper.hqg(writer, zsk);
		BinaryHelper.hqg(writer, zsl);
		BinaryHelper.hqg(writer, zsm);
		BinaryHelper.hqg(writer, zsn);
		BinaryHelper.hqg(writer, zso);
		BinaryHelper.hqg(writer, zsp);
		BinaryHelper.hqg(writer, zsq);
		BinaryHelper.hqg(writer, zsr);
		BinaryHelper.hqg(writer, zss);
		BinaryHelper.hqg(writer, zst);
		BinaryHelper.hqg(writer, zsu);
		BinaryHelper.hqg(writer, zsv);
		BinaryHelper.hqg(writer, zsw);
		BinaryHelper.hqg(writer, zsx);
		BinaryHelper.hqg(writer, zsy);
		BinaryHelper.hqg(writer, zsz);
		BinaryHelper.hqg(writer, zta);
		BinaryHelper.hqg(writer, ztb);
		BinaryHelper.hqg(writer, ztc);
		BinaryHelper.hqg(writer, ztd);
		BinaryHelper.hqg(writer, zte);
		BinaryHelper.hqg(writer, ztf);
		BinaryHelper.hqg(writer, ztg);
		BinaryHelper.hqg(writer, zth);
		BinaryHelper.hqg(writer, zti);
		BinaryHelper.hqg(writer, ztj);
		BinaryHelper.hqg(writer, ztk);
		BinaryHelper.hqg(writer, ztl);
		BinaryHelper.hqg(writer, ztm);
		BinaryHelper.hqg(writer, ztn);
		BinaryHelper.hqg(writer, zto);
		BinaryHelper.hqg(writer, ztp);
		BinaryHelper.hqg(writer, ztq);
		BinaryHelper.hqg(writer, ztr);
		BinaryHelper.hqg(writer, zts);
		BinaryHelper.hqg(writer, ztt);
		BinaryHelper.hqg(writer, ztu);
		BinaryHelper.hqg(writer, ztv);
		BinaryHelper.hqg(writer, ztw);
		BinaryHelper.hqg(writer, ztx);
		BinaryHelper.hqg(writer, zty);
		BinaryHelper.hqg(writer, ztz);
		BinaryHelper.hqg(writer, zua);
		BinaryHelper.hqg(writer, zub);
		BinaryHelper.hqg(writer, zuc);
		BinaryHelper.hqg(writer, zud);
		BinaryHelper.hqg(writer, zue);
		BinaryHelper.hqg(writer, zuf);
		BinaryHelper.hqg(writer, zug);
		BinaryHelper.hqg(writer, zuh);
		BinaryHelper.hqg(writer, zui);
		BinaryHelper.hqg(writer, zuj);
		BinaryHelper.hqg(writer, zuk);
		BinaryHelper.hqg(writer, zul);
		BinaryHelper.hqg(writer, zum);
		BinaryHelper.hqg(writer, zun);
		BinaryHelper.hqg(writer, zuo);
		BinaryHelper.hqg(writer, zup);
		BinaryHelper.hqg(writer, zuq);
		BinaryHelper.hqg(writer, zur);
		BinaryHelper.hqg(writer, zus);
		BinaryHelper.hqg(writer, zut);
		BinaryHelper.hqg(writer, zuu);
		BinaryHelper.hqg(writer, zuv);
		BinaryHelper.hqg(writer, zuw);
		BinaryHelper.hqg(writer, zux);
		BinaryHelper.hqg(writer, zuy);
		BinaryHelper.hqg(writer, zuz);
		BinaryHelper.hqg(writer, zva);
		BinaryHelper.hqg(writer, zvb);
		BinaryHelper.hqg(writer, zvc);
		BinaryHelper.hqg(writer, zvd);
		BinaryHelper.hqg(writer, zve);
		BinaryHelper.hqg(writer, zvf);
		BinaryHelper.hqg(writer, zvg);
		BinaryHelper.hqg(writer, zvh);
		BinaryHelper.hqg(writer, zvi);
		BinaryHelper.hqg(writer, zvj);
		BinaryHelper.hqg(writer, zvk);
		BinaryHelper.hqg(writer, zvl);
		BinaryHelper.hqg(writer, zvm);
		BinaryHelper.hqg(writer, zvn);
		BinaryHelper.hqg(writer, zvo);
		BinaryHelper.hqg(writer, zvp);
		BinaryHelper.hqg(writer, zvq);
		BinaryHelper.hqg(writer, zvr);
		BinaryHelper.hqg(writer, zvs);
		BinaryHelper.hqg(writer, zvt);
		BinaryHelper.hqg(writer, zvu);
		BinaryHelper.hqg(writer, zvv);
		BinaryHelper.hqg(writer, zvw);
		BinaryHelper.hqg(writer, zvx);
		BinaryHelper.hqg(writer, zvy);
		BinaryHelper.hqg(writer, zvz);
		BinaryHelper.hqg(writer, zwa);
		BinaryHelper.hqg(writer, zwb);
		BinaryHelper.hqg(writer, zwc);
		BinaryHelper.hqg(writer, zwd);
		BinaryHelper.hqg(writer, zwe);
		BinaryHelper.hqg(writer, zwf);
		BinaryHelper.hqg(writer, zwg);
		BinaryHelper.hqg(writer, zwh);
		BinaryHelper.hqg(writer, zwi);
		BinaryHelper.hqg(writer, zwj);
		BinaryHelper.hqg(writer, zwk);
		BinaryHelper.hqg(writer, zwl);
		BinaryHelper.hqg(writer, zwm);
		BinaryHelper.hqg(writer, zwn);
		BinaryHelper.hqg(writer, zwo);
		BinaryHelper.hqg(writer, zwp);
		BinaryHelper.hqg(writer, zwq);
		BinaryHelper.hqg(writer, zwr);
		BinaryHelper.hqg(writer, zws);
		BinaryHelper.hqg(writer, zwt);
		BinaryHelper.hqg(writer, zwu);
		BinaryHelper.hqg(writer, zwv);
		BinaryHelper.hqg(writer, zww);
		BinaryHelper.hqg(writer, zwx);
		BinaryHelper.hqg(writer, zwy);
		BinaryHelper.hqg(writer, zwz);
		BinaryHelper.hqg(writer, zxa);
		BinaryHelper.hqg(writer, zxb);
		BinaryHelper.hqg(writer, zxc);
		BinaryHelper.hqg(writer, zxd);
		BinaryHelper.hqg(writer, zxe);
		BinaryHelper.hqg(writer, zxf);
		BinaryHelper.hqg(writer, zxg);
		BinaryHelper.hqg(writer, zxh);
		BinaryHelper.hqg(writer, zxi);
		BinaryHelper.hqg(writer, zxj);
		BinaryHelper.hqg(writer, zxk);
		BinaryHelper.hqg(writer, zxl);
		BinaryHelper.hqg(writer, zxm);
		BinaryHelper.hqg(writer, zxn);
		BinaryHelper.hqg(writer, zxo);
		BinaryHelper.hqg(writer, zxp);
		BinaryHelper.hqg(writer, zxq);
		BinaryHelper.hqg(writer, zxr);
		BinaryHelper.hqg(writer, zxs);
		BinaryHelper.hqg(writer, zxt);
		BinaryHelper.hqg(writer, zxu);
		BinaryHelper.hqg(writer, zxv);
		BinaryHelper.hqg(writer, zxw);
	}

	/// <summary>
	/// Read only when zpt is at least 217: thirty hqh values, zxx through zza, placed right after
	/// the offset table.
	/// </summary>
	private void ReadExtension1(BinaryReader reader)
	{
		zxx = BinaryHelper.hqh(reader);
		zxy = BinaryHelper.hqh(reader);
		zxz = BinaryHelper.hqh(reader);
		zya = BinaryHelper.hqh(reader);
		zyb = BinaryHelper.hqh(reader);
		zyc = BinaryHelper.hqh(reader);
		zyd = BinaryHelper.hqh(reader);
		zye = BinaryHelper.hqh(reader);
		zyf = BinaryHelper.hqh(reader);
		zyg = BinaryHelper.hqh(reader);
		zyh = BinaryHelper.hqh(reader);
		zyi = BinaryHelper.hqh(reader);
		zyj = BinaryHelper.hqh(reader);
		zyk = BinaryHelper.hqh(reader);
		zyl = BinaryHelper.hqh(reader);
		zym = BinaryHelper.hqh(reader);
		zyn = BinaryHelper.hqh(reader);
		zyo = BinaryHelper.hqh(reader);
		zyp = BinaryHelper.hqh(reader);
		zyq = BinaryHelper.hqh(reader);
		zyr = BinaryHelper.hqh(reader);
		zys = BinaryHelper.hqh(reader);
		zyt = BinaryHelper.hqh(reader);
		zyu = BinaryHelper.hqh(reader);
		zyv = BinaryHelper.hqh(reader);
		zyw = BinaryHelper.hqh(reader);
		zyx = BinaryHelper.hqh(reader);
		zyy = BinaryHelper.hqh(reader);
		zyz = BinaryHelper.hqh(reader);
		zza = BinaryHelper.hqh(reader);
	}

	/// <summary>
	/// Written under the same zpt &gt;= 217 condition as ReadExtension1, in the same order.
	/// </summary>
	private void WriteExtension1(BinaryWriter writer)
	{
		BinaryHelper.hqg(writer, zxx);
		BinaryHelper.hqg(writer, zxy);
		BinaryHelper.hqg(writer, zxz);
		BinaryHelper.hqg(writer, zya);
		BinaryHelper.hqg(writer, zyb);
		BinaryHelper.hqg(writer, zyc);
		BinaryHelper.hqg(writer, zyd);
		BinaryHelper.hqg(writer, zye);
		BinaryHelper.hqg(writer, zyf);
		BinaryHelper.hqg(writer, zyg);
		BinaryHelper.hqg(writer, zyh);
		BinaryHelper.hqg(writer, zyi);
		BinaryHelper.hqg(writer, zyj);
		BinaryHelper.hqg(writer, zyk);
		BinaryHelper.hqg(writer, zyl);
		BinaryHelper.hqg(writer, zym);
		BinaryHelper.hqg(writer, zyn);
		BinaryHelper.hqg(writer, zyo);
		BinaryHelper.hqg(writer, zyp);
		BinaryHelper.hqg(writer, zyq);
		BinaryHelper.hqg(writer, zyr);
		BinaryHelper.hqg(writer, zys);
		BinaryHelper.hqg(writer, zyt);
		BinaryHelper.hqg(writer, zyu);
		BinaryHelper.hqg(writer, zyv);
		BinaryHelper.hqg(writer, zyw);
		BinaryHelper.hqg(writer, zyx);
		BinaryHelper.hqg(writer, zyy);
		BinaryHelper.hqg(writer, zyz);
		BinaryHelper.hqg(writer, zza);
	}

	/// <summary>
	/// Read only when zpt is at least 257, and only after Extension1, whose threshold is lower: hqh
	/// values zzb through aabe.
	/// </summary>
	private void ReadExtension2(BinaryReader reader)
	{
		zzb = BinaryHelper.hqh(reader);
		zzc = BinaryHelper.hqh(reader);
		zzd = BinaryHelper.hqh(reader);
		zze = BinaryHelper.hqh(reader);
		zzf = BinaryHelper.hqh(reader);
		zzg = BinaryHelper.hqh(reader);
		zzh = BinaryHelper.hqh(reader);
		zzi = BinaryHelper.hqh(reader);
		zzj = BinaryHelper.hqh(reader);
		zzk = BinaryHelper.hqh(reader);
		zzl = BinaryHelper.hqh(reader);
		zzm = BinaryHelper.hqh(reader);
		zzn = BinaryHelper.hqh(reader);
		zzo = BinaryHelper.hqh(reader);
		zzp = BinaryHelper.hqh(reader);
		zzq = BinaryHelper.hqh(reader);
		zzr = BinaryHelper.hqh(reader);
		zzs = BinaryHelper.hqh(reader);
		zzt = BinaryHelper.hqh(reader);
		zzu = BinaryHelper.hqh(reader);
		zzv = BinaryHelper.hqh(reader);
		zzw = BinaryHelper.hqh(reader);
		zzx = BinaryHelper.hqh(reader);
		zzy = BinaryHelper.hqh(reader);
		zzz = BinaryHelper.hqh(reader);
		aaaa = BinaryHelper.hqh(reader);
		aaab = BinaryHelper.hqh(reader);
		aaac = BinaryHelper.hqh(reader);
		aaad = BinaryHelper.hqh(reader);
		aaae = BinaryHelper.hqh(reader);
		aaaf = BinaryHelper.hqh(reader);
		aaag = BinaryHelper.hqh(reader);
		aaah = BinaryHelper.hqh(reader);
		aaai = BinaryHelper.hqh(reader);
		aaaj = BinaryHelper.hqh(reader);
		aaak = BinaryHelper.hqh(reader);
		aaal = BinaryHelper.hqh(reader);
		aaam = BinaryHelper.hqh(reader);
		aaan = BinaryHelper.hqh(reader);
		aaao = BinaryHelper.hqh(reader);
		aaap = BinaryHelper.hqh(reader);
		aaaq = BinaryHelper.hqh(reader);
		aaar = BinaryHelper.hqh(reader);
		aaas = BinaryHelper.hqh(reader);
		aaat = BinaryHelper.hqh(reader);
		aaau = BinaryHelper.hqh(reader);
		aaav = BinaryHelper.hqh(reader);
		aaaw = BinaryHelper.hqh(reader);
		aaax = BinaryHelper.hqh(reader);
		aaay = BinaryHelper.hqh(reader);
		aaaz = BinaryHelper.hqh(reader);
		aaba = BinaryHelper.hqh(reader);
		aabb = BinaryHelper.hqh(reader);
		aabc = BinaryHelper.hqh(reader);
		aabd = BinaryHelper.hqh(reader);
		aabe = BinaryHelper.hqh(reader);
	}

	/// <summary>
	/// Mirror of ReadExtension2, written under the same zpt &gt;= 257 condition.
	/// </summary>
	private void WriteExtension2(BinaryWriter writer)
	{
		BinaryHelper.hqg(writer, zzb);
		BinaryHelper.hqg(writer, zzc);
		BinaryHelper.hqg(writer, zzd);
		BinaryHelper.hqg(writer, zze);
		BinaryHelper.hqg(writer, zzf);
		BinaryHelper.hqg(writer, zzg);
		BinaryHelper.hqg(writer, zzh);
		BinaryHelper.hqg(writer, zzi);
		BinaryHelper.hqg(writer, zzj);
		BinaryHelper.hqg(writer, zzk);
		BinaryHelper.hqg(writer, zzl);
		BinaryHelper.hqg(writer, zzm);
		BinaryHelper.hqg(writer, zzn);
		BinaryHelper.hqg(writer, zzo);
		BinaryHelper.hqg(writer, zzp);
		BinaryHelper.hqg(writer, zzq);
		BinaryHelper.hqg(writer, zzr);
		BinaryHelper.hqg(writer, zzs);
		BinaryHelper.hqg(writer, zzt);
		BinaryHelper.hqg(writer, zzu);
		BinaryHelper.hqg(writer, zzv);
		BinaryHelper.hqg(writer, zzw);
		BinaryHelper.hqg(writer, zzx);
		BinaryHelper.hqg(writer, zzy);
		BinaryHelper.hqg(writer, zzz);
		BinaryHelper.hqg(writer, aaaa);
		BinaryHelper.hqg(writer, aaab);
		BinaryHelper.hqg(writer, aaac);
		BinaryHelper.hqg(writer, aaad);
		BinaryHelper.hqg(writer, aaae);
		BinaryHelper.hqg(writer, aaaf);
		BinaryHelper.hqg(writer, aaag);
		BinaryHelper.hqg(writer, aaah);
		BinaryHelper.hqg(writer, aaai);
		BinaryHelper.hqg(writer, aaaj);
		BinaryHelper.hqg(writer, aaak);
		BinaryHelper.hqg(writer, aaal);
		BinaryHelper.hqg(writer, aaam);
		BinaryHelper.hqg(writer, aaan);
		BinaryHelper.hqg(writer, aaao);
		BinaryHelper.hqg(writer, aaap);
		BinaryHelper.hqg(writer, aaaq);
		BinaryHelper.hqg(writer, aaar);
		BinaryHelper.hqg(writer, aaas);
		BinaryHelper.hqg(writer, aaat);
		BinaryHelper.hqg(writer, aaau);
		BinaryHelper.hqg(writer, aaav);
		BinaryHelper.hqg(writer, aaaw);
		BinaryHelper.hqg(writer, aaax);
		BinaryHelper.hqg(writer, aaay);
		BinaryHelper.hqg(writer, aaaz);
		BinaryHelper.hqg(writer, aaba);
		BinaryHelper.hqg(writer, aabb);
		BinaryHelper.hqg(writer, aabc);
		BinaryHelper.hqg(writer, aabd);
		BinaryHelper.hqg(writer, aabe);
	}

	/// <summary>
	/// Read only when zpt is at least 268, after Extension1 and Extension2: hqh values aabf through
	/// aadi.
	/// </summary>
	private void ReadExtension3(BinaryReader reader)
	{
		aabf = BinaryHelper.hqh(reader);
		aabg = BinaryHelper.hqh(reader);
		aabh = BinaryHelper.hqh(reader);
		aabi = BinaryHelper.hqh(reader);
		aabj = BinaryHelper.hqh(reader);
		aabk = BinaryHelper.hqh(reader);
		aabl = BinaryHelper.hqh(reader);
		aabm = BinaryHelper.hqh(reader);
		aabn = BinaryHelper.hqh(reader);
		aabo = BinaryHelper.hqh(reader);
		aabp = BinaryHelper.hqh(reader);
		aabq = BinaryHelper.hqh(reader);
		aabr = BinaryHelper.hqh(reader);
		aabs = BinaryHelper.hqh(reader);
		aabt = BinaryHelper.hqh(reader);
		aabu = BinaryHelper.hqh(reader);
		aabv = BinaryHelper.hqh(reader);
		aabw = BinaryHelper.hqh(reader);
		aabx = BinaryHelper.hqh(reader);
		aaby = BinaryHelper.hqh(reader);
		aabz = BinaryHelper.hqh(reader);
		aaca = BinaryHelper.hqh(reader);
		aacb = BinaryHelper.hqh(reader);
		aacc = BinaryHelper.hqh(reader);
		aacd = BinaryHelper.hqh(reader);
		aace = BinaryHelper.hqh(reader);
		aacf = BinaryHelper.hqh(reader);
		aacg = BinaryHelper.hqh(reader);
		aach = BinaryHelper.hqh(reader);
		aaci = BinaryHelper.hqh(reader);
		aacj = BinaryHelper.hqh(reader);
		aack = BinaryHelper.hqh(reader);
		aacl = BinaryHelper.hqh(reader);
		aacm = BinaryHelper.hqh(reader);
		aacn = BinaryHelper.hqh(reader);
		aaco = BinaryHelper.hqh(reader);
		aacp = BinaryHelper.hqh(reader);
		aacq = BinaryHelper.hqh(reader);
		aacr = BinaryHelper.hqh(reader);
		aacs = BinaryHelper.hqh(reader);
		aact = BinaryHelper.hqh(reader);
		aacu = BinaryHelper.hqh(reader);
		aacv = BinaryHelper.hqh(reader);
		aacw = BinaryHelper.hqh(reader);
		aacx = BinaryHelper.hqh(reader);
		aacy = BinaryHelper.hqh(reader);
		aacz = BinaryHelper.hqh(reader);
		aada = BinaryHelper.hqh(reader);
		aadb = BinaryHelper.hqh(reader);
		aadc = BinaryHelper.hqh(reader);
		aadd = BinaryHelper.hqh(reader);
		aade = BinaryHelper.hqh(reader);
		aadf = BinaryHelper.hqh(reader);
		aadg = BinaryHelper.hqh(reader);
		aadh = BinaryHelper.hqh(reader);
		aadi = BinaryHelper.hqh(reader);
	}

	/// <summary>
	/// Mirror of ReadExtension3, written under the same zpt &gt;= 268 condition.
	/// </summary>
	private void WriteExtension3(BinaryWriter writer)
	{
		BinaryHelper.hqg(writer, aabf);
		BinaryHelper.hqg(writer, aabg);
		BinaryHelper.hqg(writer, aabh);
		BinaryHelper.hqg(writer, aabi);
		BinaryHelper.hqg(writer, aabj);
		BinaryHelper.hqg(writer, aabk);
		BinaryHelper.hqg(writer, aabl);
		BinaryHelper.hqg(writer, aabm);
		BinaryHelper.hqg(writer, aabn);
		BinaryHelper.hqg(writer, aabo);
		BinaryHelper.hqg(writer, aabp);
		BinaryHelper.hqg(writer, aabq);
		BinaryHelper.hqg(writer, aabr);
		BinaryHelper.hqg(writer, aabs);
		BinaryHelper.hqg(writer, aabt);
		BinaryHelper.hqg(writer, aabu);
		BinaryHelper.hqg(writer, aabv);
		BinaryHelper.hqg(writer, aabw);
		BinaryHelper.hqg(writer, aabx);
		BinaryHelper.hqg(writer, aaby);
		BinaryHelper.hqg(writer, aabz);
		BinaryHelper.hqg(writer, aaca);
		BinaryHelper.hqg(writer, aacb);
		BinaryHelper.hqg(writer, aacc);
		BinaryHelper.hqg(writer, aacd);
		BinaryHelper.hqg(writer, aace);
		BinaryHelper.hqg(writer, aacf);
		BinaryHelper.hqg(writer, aacg);
		BinaryHelper.hqg(writer, aach);
		BinaryHelper.hqg(writer, aaci);
		BinaryHelper.hqg(writer, aacj);
		BinaryHelper.hqg(writer, aack);
		BinaryHelper.hqg(writer, aacl);
		BinaryHelper.hqg(writer, aacm);
		BinaryHelper.hqg(writer, aacn);
		BinaryHelper.hqg(writer, aaco);
		BinaryHelper.hqg(writer, aacp);
		BinaryHelper.hqg(writer, aacq);
		BinaryHelper.hqg(writer, aacr);
		BinaryHelper.hqg(writer, aacs);
		BinaryHelper.hqg(writer, aact);
		BinaryHelper.hqg(writer, aacu);
		BinaryHelper.hqg(writer, aacv);
		BinaryHelper.hqg(writer, aacw);
		BinaryHelper.hqg(writer, aacx);
		BinaryHelper.hqg(writer, aacy);
		BinaryHelper.hqg(writer, aacz);
		BinaryHelper.hqg(writer, aada);
		BinaryHelper.hqg(writer, aadb);
		BinaryHelper.hqg(writer, aadc);
		BinaryHelper.hqg(writer, aadd);
		BinaryHelper.hqg(writer, aade);
		BinaryHelper.hqg(writer, aadf);
		BinaryHelper.hqg(writer, aadg);
		BinaryHelper.hqg(writer, aadh);
		BinaryHelper.hqg(writer, aadi);
	}

	/// <summary>
	/// Last and highest-gated block, read only when zpt is at least 274: a single opaque 152-byte
	/// run.
	/// </summary>
	private void ReadExtension4(BinaryReader reader)
	{
		aadj = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes aadj at whatever length it holds; nothing pads or trims it back to 152 bytes.
	/// </summary>
	private void WriteExtension4(BinaryWriter writer)
	{
		writer.Write(aadj);
	}

	/// <summary>
	/// Reads the whole payload in stream order. The extension checks are independent ifs with
	/// rising thresholds, so they act cumulatively. For zpt = 260, Extension1 (217) and Extension2
	/// (257) are read, but Extension3 (268) and Extension4 (274) are not. For zpt = 200, reading
	/// stops after the offset table.
	/// </summary>
	protected override void ReadPayload(BinaryReader reader)
	{
		ReadHeader(reader);
		// These single values between blocks are read with the same helper as the header values
		// and must keep their places between the blocks.
		zqd = BinaryHelper.hqi(reader);
		ReadShortBlock(reader);
		zqg = BinaryHelper.hqi(reader);
		ReadLongBlock(reader);
		zqs = BinaryHelper.hqi(reader);
		ReadOffsetTable(reader);
		// zpt was set by ReadHeader at the start of this method, so these checks use the value
		// from this same payload.
		if (zpt >= 217)
		{
			ReadExtension1(reader);
		}
		if (zpt >= 257)
		{
			ReadExtension2(reader);
		}
		if (zpt >= 268)
		{
			ReadExtension3(reader);
		}
		// Extension4 is reached only when all three lower thresholds also passed, so it always
		// follows Extension3 in the stream.
		if (zpt >= 274)
		{
			ReadExtension4(reader);
		}
	}

	/// <summary>
	/// Writes the same sequence ReadPayload reads, gated by the current zpt. If zpt is changed
	/// before writing, blocks appear or disappear to match, and their fields are written from
	/// whatever values they hold, including ones never read.
	/// </summary>
	protected override void WritePayload(BinaryWriter writer)
	{
		WriteHeader(writer);
		BinaryHelper.hqg(writer, zqd);
		WriteShortBlock(writer);
		BinaryHelper.hqg(writer, zqg);
		WriteLongBlock(writer);
		BinaryHelper.hqg(writer, zqs);
		WriteOffsetTable(writer);
		// The thresholds must match those in ReadPayload exactly. A mismatch would write blocks
		// the reader does not expect, or leave out blocks it does, and the reader would then take
		// the wrong bytes for every later field.
		if (zpt >= 217)
		{
			WriteExtension1(writer);
		}
		if (zpt >= 257)
		{
			WriteExtension2(writer);
		}
		if (zpt >= 268)
		{
			WriteExtension3(writer);
		}
		if (zpt >= 274)
		{
			WriteExtension4(writer);
		}
	}

	/// <summary>
	/// Adds delta to each listed offset-table value that is strictly greater than position; values
	/// equal to or below it are untouched. Example: with position 1000 and delta 16, a value of
	/// 1200 becomes 1216, while 1000 and 800 stay the same. A negative delta moves values down by
	/// the same rule. Each check compares a field only with its own value, so the order of the
	/// checks does not change the result. Fields outside this list, including every extension
	/// field, are never adjusted.
	/// </summary>
	public void ShiftOffsets(long position, long delta)
	{
		// The comparison is strict, so a value exactly at position stays where it is and only
		// values past it move.
		if (zrt > position)
		{
			zrt += delta;
		}
		if (zup > position)
		{
			zup += delta;
		}
		if (zsf > position)
		{
			zsf += delta;
		}
		if (zul > position)
		{
			zul += delta;
		}
		if (zsd > position)
		{
			zsd += delta;
		}
		if (zsb > position)
		{
			zsb += delta;
		}
		if (zvh > position)
		{
			zvh += delta;
		}
		if (zsh > position)
		{
			zsh += delta;
		}
		if (zrz > position)
		{
			zrz += delta;
		}
		if (zvd > position)
		{
			zvd += delta;
		}
		if (zxh > position)
		{
			zxh += delta;
		}
		if (ztz > position)
		{
			ztz += delta;
		}
		if (zub > position)
		{
			zub += delta;
		}
		if (zsl > position)
		{
			zsl += delta;
		}
		if (zsn > position)
		{
			zsn += delta;
		}
		if (zuz > position)
		{
			zuz += delta;
		}
		if (ztx > position)
		{
			ztx += delta;
		}
		if (ztv > position)
		{
			ztv += delta;
		}
		if (ztp > position)
		{
			ztp += delta;
		}
		if (zsj > position)
		{
			zsj += delta;
		}
		if (zwb > position)
		{
			zwb += delta;
		}
		if (zvn > position)
		{
			zvn += delta;
		}
		if (zux > position)
		{
			zux += delta;
		}
		if (zwl > position)
		{
			zwl += delta;
		}
		if (zxf > position)
		{
			zxf += delta;
		}
		if (zuv > position)
		{
			zuv += delta;
		}
		if (zut > position)
		{
			zut += delta;
		}
		if (zwh > position)
		{
			zwh += delta;
		}
		if (zxt > position)
		{
			zxt += delta;
		}
		if (zsp > position)
		{
			zsp += delta;
		}
		if (zwd > position)
		{
			zwd += delta;
		}
		if (zvj > position)
		{
			zvj += delta;
		}
		if (zsv > position)
		{
			zsv += delta;
		}
		if (zsz > position)
		{
			zsz += delta;
		}
		if (zsx > position)
		{
			zsx += delta;
		}
		if (zst > position)
		{
			zst += delta;
		}
		if (ztb > position)
		{
			ztb += delta;
		}
		if (zth > position)
		{
			zth += delta;
		}
		if (zud > position)
		{
			zud += delta;
		}
		if (zur > position)
		{
			zur += delta;
		}
		if (zrx > position)
		{
			zrx += delta;
		}
		if (ztd > position)
		{
			ztd += delta;
		}
		if (ztf > position)
		{
			ztf += delta;
		}
		// Each field in this method appears once, so no value gets delta added twice in one call.
		// Calling the method twice, however, does apply the shift twice.
		if (zsr > position)
		{
			zsr += delta;
		}
	}
}
