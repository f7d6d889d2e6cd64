/*
 * Reads and writes one DataRecord as a flat binary layout, field by field, and can shift a set of
 * stored position values after data is inserted or removed elsewhere. Deserialize and Serialize
 * call the paired Read and Write helpers in exactly the same order, so each Write method must stay
 * the mirror of its Read method. The field zfd, read second in ReadBase, decides how many trailing
 * blocks follow the 186 fields of ReadOffsets; blocks named for 217, 257, 268 and 274 are added
 * cumulatively. IsHidden exposes one bit of zfh, and AdvanceOffsets moves 44 of the values read by
 * ReadOffsets.
 */
using System.IO;

internal partial class DataRecord : ActionBase
{
	/// <summary>
	/// Exposes the 0x200 bit of zfh as a flag; other bits of zfh are read and written unchanged
	/// through ReadBase and WriteBase.
	/// </summary>
	public bool IsHidden
	{
		get
		{
			// Masks out every bit except 0x200 and compares with 512, which is the same value in
			// decimal, so the result is true only when that bit is set. With zfh = 513 (0x201),
			// the masked value is 512, so the getter returns true.
			return (zfh & 0x200) == 512;
		}
		set
		{
			if (value)
			{
				// ORing in 512 sets the flag bit and leaves the bits already set alone; setting
				// true when the bit is already on changes nothing.
				zfh |= 512;
			}
			else
			{
				// 65023 is 0xFFFF with the 0x200 bit cleared, so the AND drops the flag. For
				// example, 513 & 65023 gives 1, and IsHidden then reads false.
				zfh &= 65023;
			}
		}
	}

	/// <summary>
	/// Reads the leading block: seven values through ActionIo.hne, one Int32, two single bytes and
	/// a 12-byte array. zfd is read here, and Deserialize relies on that, since the later version
	/// checks test it.
	/// </summary>
	private void ReadBase(BinaryReader reader)
	{
		zfc = ActionIo.hne(reader);
		zfd = ActionIo.hne(reader);
		zfe = ActionIo.hne(reader);
		zff = ActionIo.hne(reader);
		zfg = ActionIo.hne(reader);
		zfh = ActionIo.hne(reader);
		zfi = ActionIo.hne(reader);
		// ReadInt32 and ReadByte fix the widths of these fields on input; WriteBase writes the
		// same fields in the same order, so both sides stay aligned.
		zfj = reader.ReadInt32();
		zfk = reader.ReadByte();
		zfl = reader.ReadByte();
		// ReadBytes(12) returns fewer than 12 bytes if the stream ends early. WriteBase writes
		// whatever length zfm has, so a shorter array shifts every later field.
		zfm = reader.ReadBytes(12);
	}

	/// <summary>
	/// Writes the leading block in the order ReadBase reads it: the seven hne fields through hnc,
	/// then zfj, zfk, zfl and the raw zfm bytes.
	/// </summary>
	private void WriteBase(BinaryWriter writer)
	{
		ActionIo.hnc(writer, zfc);
		ActionIo.hnc(writer, zfd);
		ActionIo.hnc(writer, zfe);
		ActionIo.hnc(writer, zff);
		ActionIo.hnc(writer, zfg);
		ActionIo.hnc(writer, zfh);
		ActionIo.hnc(writer, zfi);
		writer.Write(zfj);
		writer.Write(zfk);
		writer.Write(zfl);
		// BinaryWriter.Write(byte[]) writes the bytes with no length prefix, so zfm must keep the
		// 12 bytes ReadBase expects on the next read.
		writer.Write(zfm);
	}

	/// <summary>
	/// Reads a fixed 26-byte array followed by one hne value; Deserialize calls this between the
	/// reads of zfn and zfq.
	/// </summary>
	private void ReadShortValues(BinaryReader reader)
	{
		zfo = reader.ReadBytes(26);
		zfp = ActionIo.hne(reader);
	}

	/// <summary>
	/// Mirrors ReadShortValues. zfo is written raw, so it has to stay 26 bytes long for the
	/// following zfp to land where the reader looks for it.
	/// </summary>
	private void WriteShortValues(BinaryWriter writer)
	{
		writer.Write(zfo);
		ActionIo.hnc(writer, zfp);
	}

	/// <summary>
	/// Reads one hnd value, an 8-byte array, eight Int32 values from zft to zga, and a 44-byte
	/// trailing array, in that order.
	/// </summary>
	private void ReadLongValues(BinaryReader reader)
	{
		zfr = ActionIo.hnd(reader);
		zfs = reader.ReadBytes(8);
		zft = reader.ReadInt32();
		zfu = reader.ReadInt32();
		zfv = reader.ReadInt32();
		zfw = reader.ReadInt32();
		zfx = reader.ReadInt32();
		zfy = reader.ReadInt32();
		zfz = reader.ReadInt32();
		zga = reader.ReadInt32();
		zgb = reader.ReadBytes(44);
	}

	/// <summary>
	/// Mirrors ReadLongValues field for field. The two byte arrays zfs and zgb are written without
	/// length prefixes, so they must stay 8 and 44 bytes long.
	/// </summary>
	private void WriteLongValues(BinaryWriter writer)
	{
		ActionIo.hnc(writer, zfr);
		writer.Write(zfs);
		writer.Write(zft);
		writer.Write(zfu);
		writer.Write(zfv);
		writer.Write(zfw);
		writer.Write(zfx);
		writer.Write(zfy);
		writer.Write(zfz);
		writer.Write(zga);
		writer.Write(zgb);
	}

	/// <summary>
	/// Reads the 186 values from zgd through zng, all through ActionIo.hnd, in alphabetical order
	/// of their names. AdvanceOffsets later adjusts 44 of these.
	/// </summary>
	private void ReadOffsets(BinaryReader reader)
	{
		// Order matters here: any field added, removed or swapped must change WriteOffsets the
		// same way, or every following value is read into the wrong field.
		zgd = ActionIo.hnd(reader);
		zge = ActionIo.hnd(reader);
		zgf = ActionIo.hnd(reader);
		zgg = ActionIo.hnd(reader);
		zgh = ActionIo.hnd(reader);
		zgi = ActionIo.hnd(reader);
		zgj = ActionIo.hnd(reader);
		zgk = ActionIo.hnd(reader);
		zgl = ActionIo.hnd(reader);
		zgm = ActionIo.hnd(reader);
		zgn = ActionIo.hnd(reader);
		zgo = ActionIo.hnd(reader);
		zgp = ActionIo.hnd(reader);
		zgq = ActionIo.hnd(reader);
		zgr = ActionIo.hnd(reader);
		zgs = ActionIo.hnd(reader);
		zgt = ActionIo.hnd(reader);
		zgu = ActionIo.hnd(reader);
		zgv = ActionIo.hnd(reader);
		zgw = ActionIo.hnd(reader);
		zgx = ActionIo.hnd(reader);
		zgy = ActionIo.hnd(reader);
		zgz = ActionIo.hnd(reader);
		zha = ActionIo.hnd(reader);
		zhb = ActionIo.hnd(reader);
		zhc = ActionIo.hnd(reader);
		zhd = ActionIo.hnd(reader);
		zhe = ActionIo.hnd(reader);
		zhf = ActionIo.hnd(reader);
		zhg = ActionIo.hnd(reader);
		zhh = ActionIo.hnd(reader);
		zhi = ActionIo.hnd(reader);
		zhj = ActionIo.hnd(reader);
		zhk = ActionIo.hnd(reader);
		zhl = ActionIo.hnd(reader);
		zhm = ActionIo.hnd(reader);
		zhn = ActionIo.hnd(reader);
		zho = ActionIo.hnd(reader);
		zhp = ActionIo.hnd(reader);
		zhq = ActionIo.hnd(reader);
		zhr = ActionIo.hnd(reader);
		zhs = ActionIo.hnd(reader);
		zht = ActionIo.hnd(reader);
		zhu = ActionIo.hnd(reader);
		zhv = ActionIo.hnd(reader);
		zhw = ActionIo.hnd(reader);
		zhx = ActionIo.hnd(reader);
		zhy = ActionIo.hnd(reader);
		zhz = ActionIo.hnd(reader);
		zia = ActionIo.hnd(reader);
		zib = ActionIo.hnd(reader);
		zic = ActionIo.hnd(reader);
		zid = ActionIo.hnd(reader);
		zie = ActionIo.hnd(reader);
		zif = ActionIo.hnd(reader);
		zig = ActionIo.hnd(reader);
		zih = ActionIo.hnd(reader);
		zii = ActionIo.hnd(reader);
		zij = ActionIo.hnd(reader);
		zik = ActionIo.hnd(reader);
		zil = ActionIo.hnd(reader);
		zim = ActionIo.hnd(reader);
		zin = ActionIo.hnd(reader);
		zio = ActionIo.hnd(reader);
		zip = ActionIo.hnd(reader);
		ziq = ActionIo.hnd(reader);
		zir = ActionIo.hnd(reader);
		zis = ActionIo.hnd(reader);
		zit = ActionIo.hnd(reader);
		ziu = ActionIo.hnd(reader);
		ziv = ActionIo.hnd(reader);
		ziw = ActionIo.hnd(reader);
		zix = ActionIo.hnd(reader);
		ziy = ActionIo.hnd(reader);
		ziz = ActionIo.hnd(reader);
		zja = ActionIo.hnd(reader);
		zjb = ActionIo.hnd(reader);
		zjc = ActionIo.hnd(reader);
		zjd = ActionIo.hnd(reader);
		zje = ActionIo.hnd(reader);
		zjf = ActionIo.hnd(reader);
		zjg = ActionIo.hnd(reader);
		zjh = ActionIo.hnd(reader);
		zji = ActionIo.hnd(reader);
		zjj = ActionIo.hnd(reader);
		zjk = ActionIo.hnd(reader);
		zjl = ActionIo.hnd(reader);
		zjm = ActionIo.hnd(reader);
		zjn = ActionIo.hnd(reader);
		zjo = ActionIo.hnd(reader);
		zjp = ActionIo.hnd(reader);
		zjq = ActionIo.hnd(reader);
		zjr = ActionIo.hnd(reader);
		zjs = ActionIo.hnd(reader);
		zjt = ActionIo.hnd(reader);
		zju = ActionIo.hnd(reader);
		zjv = ActionIo.hnd(reader);
		zjw = ActionIo.hnd(reader);
		zjx = ActionIo.hnd(reader);
		zjy = ActionIo.hnd(reader);
		zjz = ActionIo.hnd(reader);
		zka = ActionIo.hnd(reader);
		zkb = ActionIo.hnd(reader);
		zkc = ActionIo.hnd(reader);
		zkd = ActionIo.hnd(reader);
		zke = ActionIo.hnd(reader);
		zkf = ActionIo.hnd(reader);
		zkg = ActionIo.hnd(reader);
		zkh = ActionIo.hnd(reader);
		zki = ActionIo.hnd(reader);
		zkj = ActionIo.hnd(reader);
		zkk = ActionIo.hnd(reader);
		zkl = ActionIo.hnd(reader);
		zkm = ActionIo.hnd(reader);
		zkn = ActionIo.hnd(reader);
		zko = ActionIo.hnd(reader);
		zkp = ActionIo.hnd(reader);
		zkq = ActionIo.hnd(reader);
		zkr = ActionIo.hnd(reader);
		zks = ActionIo.hnd(reader);
		zkt = ActionIo.hnd(reader);
		zku = ActionIo.hnd(reader);
		zkv = ActionIo.hnd(reader);
		zkw = ActionIo.hnd(reader);
		zkx = ActionIo.hnd(reader);
		zky = ActionIo.hnd(reader);
		zkz = ActionIo.hnd(reader);
		zla = ActionIo.hnd(reader);
		zlb = ActionIo.hnd(reader);
		zlc = ActionIo.hnd(reader);
		zld = ActionIo.hnd(reader);
		zle = ActionIo.hnd(reader);
		zlf = ActionIo.hnd(reader);
		zlg = ActionIo.hnd(reader);
		zlh = ActionIo.hnd(reader);
		zli = ActionIo.hnd(reader);
		zlj = ActionIo.hnd(reader);
		zlk = ActionIo.hnd(reader);
		zll = ActionIo.hnd(reader);
		zlm = ActionIo.hnd(reader);
		zln = ActionIo.hnd(reader);
		zlo = ActionIo.hnd(reader);
		zlp = ActionIo.hnd(reader);
		zlq = ActionIo.hnd(reader);
		zlr = ActionIo.hnd(reader);
		zls = ActionIo.hnd(reader);
		zlt = ActionIo.hnd(reader);
		zlu = ActionIo.hnd(reader);
		zlv = ActionIo.hnd(reader);
		zlw = ActionIo.hnd(reader);
		zlx = ActionIo.hnd(reader);
		zly = ActionIo.hnd(reader);
		zlz = ActionIo.hnd(reader);
		zma = ActionIo.hnd(reader);
		zmb = ActionIo.hnd(reader);
		zmc = ActionIo.hnd(reader);
		zmd = ActionIo.hnd(reader);
		zme = ActionIo.hnd(reader);
		zmf = ActionIo.hnd(reader);
		zmg = ActionIo.hnd(reader);
		zmh = ActionIo.hnd(reader);
		zmi = ActionIo.hnd(reader);
		zmj = ActionIo.hnd(reader);
		zmk = ActionIo.hnd(reader);
		zml = ActionIo.hnd(reader);
		zmm = ActionIo.hnd(reader);
		zmn = ActionIo.hnd(reader);
		zmo = ActionIo.hnd(reader);
		zmp = ActionIo.hnd(reader);
		zmq = ActionIo.hnd(reader);
		zmr = ActionIo.hnd(reader);
		zms = ActionIo.hnd(reader);
		zmt = ActionIo.hnd(reader);
		zmu = ActionIo.hnd(reader);
		zmv = ActionIo.hnd(reader);
		zmw = ActionIo.hnd(reader);
		zmx = ActionIo.hnd(reader);
		zmy = ActionIo.hnd(reader);
		zmz = ActionIo.hnd(reader);
		zna = ActionIo.hnd(reader);
		znb = ActionIo.hnd(reader);
		znc = ActionIo.hnd(reader);
		znd = ActionIo.hnd(reader);
		zne = ActionIo.hnd(reader);
		znf = ActionIo.hnd(reader);
		zng = ActionIo.hnd(reader);
	}

	/// <summary>
	/// Writes the same 186 fields, zgd through zng, through hnc in the order ReadOffsets reads
	/// them.
	/// </summary>
	private void WriteOffsets(BinaryWriter writer)
	{
		ActionIo.hnc(writer, zgd);
		ActionIo.hnc(writer, zge);
		ActionIo.hnc(writer, zgf);
		ActionIo.hnc(writer, zgg);
		ActionIo.hnc(writer, zgh);
		ActionIo.hnc(writer, zgi);
		ActionIo.hnc(writer, zgj);
		ActionIo.hnc(writer, zgk);
		ActionIo.hnc(writer, zgl);
		ActionIo.hnc(writer, zgm);
		ActionIo.hnc(writer, zgn);
		ActionIo.hnc(writer, zgo);
		ActionIo.hnc(writer, zgp);
		ActionIo.hnc(writer, zgq);
		ActionIo.hnc(writer, zgr);
		ActionIo.hnc(writer, zgs);
		ActionIo.hnc(writer, zgt);
		ActionIo.hnc(writer, zgu);
		ActionIo.hnc(writer, zgv);
		ActionIo.hnc(writer, zgw);
		ActionIo.hnc(writer, zgx);
		ActionIo.hnc(writer, zgy);
		ActionIo.hnc(writer, zgz);
		ActionIo.hnc(writer, zha);
		ActionIo.hnc(writer, zhb);
		ActionIo.hnc(writer, zhc);
		ActionIo.hnc(writer, zhd);
		ActionIo.hnc(writer, zhe);
		ActionIo.hnc(writer, zhf);
		ActionIo.hnc(writer, zhg);
		ActionIo.hnc(writer, zhh);
		ActionIo.hnc(writer, zhi);
		ActionIo.hnc(writer, zhj);
		ActionIo.hnc(writer, zhk);
		ActionIo.hnc(writer, zhl);
		ActionIo.hnc(writer, zhm);
		ActionIo.hnc(writer, zhn);
		ActionIo.hnc(writer, zho);
		ActionIo.hnc(writer, zhp);
		ActionIo.hnc(writer, zhq);
		ActionIo.hnc(writer, zhr);
		ActionIo.hnc(writer, zhs);
		ActionIo.hnc(writer, zht);
		ActionIo.hnc(writer, zhu);
		ActionIo.hnc(writer, zhv);
		ActionIo.hnc(writer, zhw);
		ActionIo.hnc(writer, zhx);
		ActionIo.hnc(writer, zhy);
		ActionIo.hnc(writer, zhz);
		ActionIo.hnc(writer, zia);
		ActionIo.hnc(writer, zib);
		ActionIo.hnc(writer, zic);
		ActionIo.hnc(writer, zid);
		ActionIo.hnc(writer, zie);
		ActionIo.hnc(writer, zif);
		ActionIo.hnc(writer, zig);
		ActionIo.hnc(writer, zih);
		ActionIo.hnc(writer, zii);
		ActionIo.hnc(writer, zij);
		ActionIo.hnc(writer, zik);
		ActionIo.hnc(writer, zil);
		ActionIo.hnc(writer, zim);
		ActionIo.hnc(writer, zin);
		ActionIo.hnc(writer, zio);
		ActionIo.hnc(writer, zip);
		ActionIo.hnc(writer, ziq);
		ActionIo.hnc(writer, zir);
		ActionIo.hnc(writer, zis);
		ActionIo.hnc(writer, zit);
		ActionIo.hnc(writer, ziu);
		ActionIo.hnc(writer, ziv);
		ActionIo.hnc(writer, ziw);
		ActionIo.hnc(writer, zix);
		ActionIo.hnc(writer, ziy);
		ActionIo.hnc(writer, ziz);
		ActionIo.hnc(writer, zja);
		ActionIo.hnc(writer, zjb);
		ActionIo.hnc(writer, zjc);
		ActionIo.hnc(writer, zjd);
		ActionIo.hnc(writer, zje);
		ActionIo.hnc(writer, zjf);
		ActionIo.hnc(writer, zjg);
		ActionIo.hnc(writer, zjh);
		ActionIo.hnc(writer, zji);
		ActionIo.hnc(writer, zjj);
		ActionIo.hnc(writer, zjk);
		ActionIo.hnc(writer, zjl);
		ActionIo.hnc(writer, zjm);
		ActionIo.hnc(writer, zjn);
		ActionIo.hnc(writer, zjo);
		ActionIo.hnc(writer, zjp);
		ActionIo.hnc(writer, zjq);
		ActionIo.hnc(writer, zjr);
		ActionIo.hnc(writer, zjs);
		ActionIo.hnc(writer, zjt);
		ActionIo.hnc(writer, zju);
		ActionIo.hnc(writer, zjv);
		ActionIo.hnc(writer, zjw);
		ActionIo.hnc(writer, zjx);
		ActionIo.hnc(writer, zjy);
		ActionIo.hnc(writer, zjz);
		ActionIo.hnc(writer, zka);
		ActionIo.hnc(writer, zkb);
		ActionIo.hnc(writer, zkc);
		ActionIo.hnc(writer, zkd);
		ActionIo.hnc(writer, zke);
		ActionIo.hnc(writer, zkf);
		ActionIo.hnc(writer, zkg);
		ActionIo.hnc(writer, zkh);
		ActionIo.hnc(writer, zki);
		ActionIo.hnc(writer, zkj);
		ActionIo.hnc(writer, zkk);
		ActionIo.hnc(writer, zkl);
		ActionIo.hnc(writer, zkm);
		ActionIo.hnc(writer, zkn);
		ActionIo.hnc(writer, zko);
		ActionIo.hnc(writer, zkp);
		ActionIo.hnc(writer, zkq);
		ActionIo.hnc(writer, zkr);
		ActionIo.hnc(writer, zks);
		ActionIo.hnc(writer, zkt);
		ActionIo.hnc(writer, zku);
		ActionIo.hnc(writer, zkv);
		ActionIo.hnc(writer, zkw);
		ActionIo.hnc(writer, zkx);
		ActionIo.hnc(writer, zky);
		ActionIo.hnc(writer, zkz);
		ActionIo.hnc(writer, zla);
		ActionIo.hnc(writer, zlb);
		ActionIo.hnc(writer, zlc);
		ActionIo.hnc(writer, zld);
		ActionIo.hnc(writer, zle);
		ActionIo.hnc(writer, zlf);
		ActionIo.hnc(writer, zlg);
		ActionIo.hnc(writer, zlh);
		ActionIo.hnc(writer, zli);
		ActionIo.hnc(writer, zlj);
		ActionIo.hnc(writer, zlk);
		ActionIo.hnc(writer, zll);
		ActionIo.hnc(writer, zlm);
		ActionIo.hnc(writer, zln);
		ActionIo.hnc(writer, zlo);
		ActionIo.hnc(writer, zlp);
		ActionIo.hnc(writer, zlq);
		ActionIo.hnc(writer, zlr);
		ActionIo.hnc(writer, zls);
		ActionIo.hnc(writer, zlt);
		ActionIo.hnc(writer, zlu);
		ActionIo.hnc(writer, zlv);
		ActionIo.hnc(writer, zlw);
		ActionIo.hnc(writer, zlx);
		ActionIo.hnc(writer, zly);
		ActionIo.hnc(writer, zlz);
		ActionIo.hnc(writer, zma);
		ActionIo.hnc(writer, zmb);
		ActionIo.hnc(writer, zmc);
		ActionIo.hnc(writer, zmd);
		ActionIo.hnc(writer, zme);
		ActionIo.hnc(writer, zmf);
		ActionIo.hnc(writer, zmg);
		ActionIo.hnc(writer, zmh);
		ActionIo.hnc(writer, zmi);
		ActionIo.hnc(writer, zmj);
		ActionIo.hnc(writer, zmk);
		ActionIo.hnc(writer, zml);
		ActionIo.hnc(writer, zmm);
		ActionIo.hnc(writer, zmn);
		ActionIo.hnc(writer, zmo);
		ActionIo.hnc(writer, zmp);
		ActionIo.hnc(writer, zmq);
		ActionIo.hnc(writer, zmr);
		ActionIo.hnc(writer, zms);
		ActionIo.hnc(writer, zmt);
		ActionIo.hnc(writer, zmu);
		ActionIo.hnc(writer, zmv);
		ActionIo.hnc(writer, zmw);
		ActionIo.hnc(writer, zmx);
		ActionIo.hnc(writer, zmy);
		ActionIo.hnc(writer, zmz);
		ActionIo.hnc(writer, zna);
		ActionIo.hnc(writer, znb);
		ActionIo.hnc(writer, znc);
		ActionIo.hnc(writer, znd);
		ActionIo.hnc(writer, zne);
		ActionIo.hnc(writer, znf);
		ActionIo.hnc(writer, zng);
	}

	/// <summary>
	/// Reads 30 more hnd values, znh through zok. Deserialize calls this only when zfd is at least
	/// 217.
	/// </summary>
	private void ReadOffsetsV217(BinaryReader reader)
	{
		znh = ActionIo.hnd(reader);
		zni = ActionIo.hnd(reader);
		znj = ActionIo.hnd(reader);
		znk = ActionIo.hnd(reader);
		znl = ActionIo.hnd(reader);
		znm = ActionIo.hnd(reader);
		znn = ActionIo.hnd(reader);
		zno = ActionIo.hnd(reader);
		znp = ActionIo.hnd(reader);
		znq = ActionIo.hnd(reader);
		znr = ActionIo.hnd(reader);
		zns = ActionIo.hnd(reader);
		znt = ActionIo.hnd(reader);
		znu = ActionIo.hnd(reader);
		znv = ActionIo.hnd(reader);
		znw = ActionIo.hnd(reader);
		znx = ActionIo.hnd(reader);
		zny = ActionIo.hnd(reader);
		znz = ActionIo.hnd(reader);
		zoa = ActionIo.hnd(reader);
		zob = ActionIo.hnd(reader);
		zoc = ActionIo.hnd(reader);
		zod = ActionIo.hnd(reader);
		zoe = ActionIo.hnd(reader);
		zof = ActionIo.hnd(reader);
		zog = ActionIo.hnd(reader);
		zoh = ActionIo.hnd(reader);
		zoi = ActionIo.hnd(reader);
		zoj = ActionIo.hnd(reader);
		zok = ActionIo.hnd(reader);
	}

	/// <summary>
	/// Writes znh through zok in read order. Serialize uses the same zfd test as Deserialize, so
	/// the block is present on disk exactly when the reader will look for it.
	/// </summary>
	private void WriteOffsetsV217(BinaryWriter writer)
	{
		ActionIo.hnc(writer, znh);
		ActionIo.hnc(writer, zni);
		ActionIo.hnc(writer, znj);
		ActionIo.hnc(writer, znk);
		ActionIo.hnc(writer, znl);
		ActionIo.hnc(writer, znm);
		ActionIo.hnc(writer, znn);
		ActionIo.hnc(writer, zno);
		ActionIo.hnc(writer, znp);
		ActionIo.hnc(writer, znq);
		ActionIo.hnc(writer, znr);
		ActionIo.hnc(writer, zns);
		ActionIo.hnc(writer, znt);
		ActionIo.hnc(writer, znu);
		ActionIo.hnc(writer, znv);
		ActionIo.hnc(writer, znw);
		ActionIo.hnc(writer, znx);
		ActionIo.hnc(writer, zny);
		ActionIo.hnc(writer, znz);
		ActionIo.hnc(writer, zoa);
		ActionIo.hnc(writer, zob);
		ActionIo.hnc(writer, zoc);
		ActionIo.hnc(writer, zod);
		ActionIo.hnc(writer, zoe);
		ActionIo.hnc(writer, zof);
		ActionIo.hnc(writer, zog);
		ActionIo.hnc(writer, zoh);
		ActionIo.hnc(writer, zoi);
		ActionIo.hnc(writer, zoj);
		ActionIo.hnc(writer, zok);
	}

	/// <summary>
	/// Reads 56 hnd values, zol through zqo, present only when zfd is at least 257.
	/// </summary>
	private void ReadOffsetsV257(BinaryReader reader)
	{
		zol = ActionIo.hnd(reader);
		zom = ActionIo.hnd(reader);
		zon = ActionIo.hnd(reader);
		zoo = ActionIo.hnd(reader);
		zop = ActionIo.hnd(reader);
		zoq = ActionIo.hnd(reader);
		zor = ActionIo.hnd(reader);
		zos = ActionIo.hnd(reader);
		zot = ActionIo.hnd(reader);
		zou = ActionIo.hnd(reader);
		zov = ActionIo.hnd(reader);
		zow = ActionIo.hnd(reader);
		zox = ActionIo.hnd(reader);
		zoy = ActionIo.hnd(reader);
		zoz = ActionIo.hnd(reader);
		zpa = ActionIo.hnd(reader);
		zpb = ActionIo.hnd(reader);
		zpc = ActionIo.hnd(reader);
		zpd = ActionIo.hnd(reader);
		zpe = ActionIo.hnd(reader);
		zpf = ActionIo.hnd(reader);
		zpg = ActionIo.hnd(reader);
		zph = ActionIo.hnd(reader);
		zpi = ActionIo.hnd(reader);
		zpj = ActionIo.hnd(reader);
		zpk = ActionIo.hnd(reader);
		zpl = ActionIo.hnd(reader);
		zpm = ActionIo.hnd(reader);
		zpn = ActionIo.hnd(reader);
		zpo = ActionIo.hnd(reader);
		zpp = ActionIo.hnd(reader);
		zpq = ActionIo.hnd(reader);
		zpr = ActionIo.hnd(reader);
		zps = ActionIo.hnd(reader);
		zpt = ActionIo.hnd(reader);
		zpu = ActionIo.hnd(reader);
		zpv = ActionIo.hnd(reader);
		zpw = ActionIo.hnd(reader);
		zpx = ActionIo.hnd(reader);
		zpy = ActionIo.hnd(reader);
		zpz = ActionIo.hnd(reader);
		zqa = ActionIo.hnd(reader);
		zqb = ActionIo.hnd(reader);
		zqc = ActionIo.hnd(reader);
		zqd = ActionIo.hnd(reader);
		zqe = ActionIo.hnd(reader);
		zqf = ActionIo.hnd(reader);
		zqg = ActionIo.hnd(reader);
		zqh = ActionIo.hnd(reader);
		zqi = ActionIo.hnd(reader);
		zqj = ActionIo.hnd(reader);
		zqk = ActionIo.hnd(reader);
		zql = ActionIo.hnd(reader);
		zqm = ActionIo.hnd(reader);
		zqn = ActionIo.hnd(reader);
		zqo = ActionIo.hnd(reader);
	}

	/// <summary>
	/// Mirrors ReadOffsetsV257; these 56 fields are written only under the same zfd threshold as on
	/// read.
	/// </summary>
	private void WriteOffsetsV257(BinaryWriter writer)
	{
		ActionIo.hnc(writer, zol);
		ActionIo.hnc(writer, zom);
		ActionIo.hnc(writer, zon);
		ActionIo.hnc(writer, zoo);
		ActionIo.hnc(writer, zop);
		ActionIo.hnc(writer, zoq);
		ActionIo.hnc(writer, zor);
		ActionIo.hnc(writer, zos);
		ActionIo.hnc(writer, zot);
		ActionIo.hnc(writer, zou);
		ActionIo.hnc(writer, zov);
		ActionIo.hnc(writer, zow);
		ActionIo.hnc(writer, zox);
		ActionIo.hnc(writer, zoy);
		ActionIo.hnc(writer, zoz);
		ActionIo.hnc(writer, zpa);
		ActionIo.hnc(writer, zpb);
		ActionIo.hnc(writer, zpc);
		ActionIo.hnc(writer, zpd);
		ActionIo.hnc(writer, zpe);
		ActionIo.hnc(writer, zpf);
		ActionIo.hnc(writer, zpg);
		ActionIo.hnc(writer, zph);
		ActionIo.hnc(writer, zpi);
		ActionIo.hnc(writer, zpj);
		ActionIo.hnc(writer, zpk);
		ActionIo.hnc(writer, zpl);
		ActionIo.hnc(writer, zpm);
		ActionIo.hnc(writer, zpn);
		ActionIo.hnc(writer, zpo);
		ActionIo.hnc(writer, zpp);
		ActionIo.hnc(writer, zpq);
		ActionIo.hnc(writer, zpr);
		ActionIo.hnc(writer, zps);
		ActionIo.hnc(writer, zpt);
		ActionIo.hnc(writer, zpu);
		ActionIo.hnc(writer, zpv);
		ActionIo.hnc(writer, zpw);
		ActionIo.hnc(writer, zpx);
		ActionIo.hnc(writer, zpy);
		ActionIo.hnc(writer, zpz);
		ActionIo.hnc(writer, zqa);
		ActionIo.hnc(writer, zqb);
		ActionIo.hnc(writer, zqc);
		ActionIo.hnc(writer, zqd);
		ActionIo.hnc(writer, zqe);
		ActionIo.hnc(writer, zqf);
		ActionIo.hnc(writer, zqg);
		ActionIo.hnc(writer, zqh);
		ActionIo.hnc(writer, zqi);
		ActionIo.hnc(writer, zqj);
		ActionIo.hnc(writer, zqk);
		ActionIo.hnc(writer, zql);
		ActionIo.hnc(writer, zqm);
		ActionIo.hnc(writer, zqn);
		ActionIo.hnc(writer, zqo);
	}

	/// <summary>
	/// Reads 56 hnd values, zqp through zss, present only when zfd is at least 268.
	/// </summary>
	private void ReadOffsetsV268(BinaryReader reader)
	{
		zqp = ActionIo.hnd(reader);
		zqq = ActionIo.hnd(reader);
		zqr = ActionIo.hnd(reader);
		zqs = ActionIo.hnd(reader);
		zqt = ActionIo.hnd(reader);
		zqu = ActionIo.hnd(reader);
		zqv = ActionIo.hnd(reader);
		zqw = ActionIo.hnd(reader);
		zqx = ActionIo.hnd(reader);
		zqy = ActionIo.hnd(reader);
		zqz = ActionIo.hnd(reader);
		zra = ActionIo.hnd(reader);
		zrb = ActionIo.hnd(reader);
		zrc = ActionIo.hnd(reader);
		zrd = ActionIo.hnd(reader);
		zre = ActionIo.hnd(reader);
		zrf = ActionIo.hnd(reader);
		zrg = ActionIo.hnd(reader);
		zrh = ActionIo.hnd(reader);
		zri = ActionIo.hnd(reader);
		zrj = ActionIo.hnd(reader);
		zrk = ActionIo.hnd(reader);
		zrl = ActionIo.hnd(reader);
		zrm = ActionIo.hnd(reader);
		zrn = ActionIo.hnd(reader);
		zro = ActionIo.hnd(reader);
		zrp = ActionIo.hnd(reader);
		zrq = ActionIo.hnd(reader);
		zrr = ActionIo.hnd(reader);
		zrs = ActionIo.hnd(reader);
		zrt = ActionIo.hnd(reader);
		zru = ActionIo.hnd(reader);
		zrv = ActionIo.hnd(reader);
		zrw = ActionIo.hnd(reader);
		zrx = ActionIo.hnd(reader);
		zry = ActionIo.hnd(reader);
		zrz = ActionIo.hnd(reader);
		zsa = ActionIo.hnd(reader);
		zsb = ActionIo.hnd(reader);
		zsc = ActionIo.hnd(reader);
		zsd = ActionIo.hnd(reader);
		zse = ActionIo.hnd(reader);
		zsf = ActionIo.hnd(reader);
		zsg = ActionIo.hnd(reader);
		zsh = ActionIo.hnd(reader);
		zsi = ActionIo.hnd(reader);
		zsj = ActionIo.hnd(reader);
		zsk = ActionIo.hnd(reader);
		zsl = ActionIo.hnd(reader);
		zsm = ActionIo.hnd(reader);
		zsn = ActionIo.hnd(reader);
		zso = ActionIo.hnd(reader);
		zsp = ActionIo.hnd(reader);
		zsq = ActionIo.hnd(reader);
		zsr = ActionIo.hnd(reader);
		zss = ActionIo.hnd(reader);
	}

	/// <summary>
	/// Mirrors ReadOffsetsV268, writing zqp through zss under the same zfd condition.
	/// </summary>
	private void WriteOffsetsV268(BinaryWriter writer)
	{
		ActionIo.hnc(writer, zqp);
		ActionIo.hnc(writer, zqq);
		ActionIo.hnc(writer, zqr);
		ActionIo.hnc(writer, zqs);
		ActionIo.hnc(writer, zqt);
		ActionIo.hnc(writer, zqu);
		ActionIo.hnc(writer, zqv);
		ActionIo.hnc(writer, zqw);
		ActionIo.hnc(writer, zqx);
		ActionIo.hnc(writer, zqy);
		ActionIo.hnc(writer, zqz);
		ActionIo.hnc(writer, zra);
		ActionIo.hnc(writer, zrb);
		ActionIo.hnc(writer, zrc);
		ActionIo.hnc(writer, zrd);
		ActionIo.hnc(writer, zre);
		ActionIo.hnc(writer, zrf);
		ActionIo.hnc(writer, zrg);
		ActionIo.hnc(writer, zrh);
		ActionIo.hnc(writer, zri);
		ActionIo.hnc(writer, zrj);
		ActionIo.hnc(writer, zrk);
		ActionIo.hnc(writer, zrl);
		ActionIo.hnc(writer, zrm);
		ActionIo.hnc(writer, zrn);
		ActionIo.hnc(writer, zro);
		ActionIo.hnc(writer, zrp);
		ActionIo.hnc(writer, zrq);
		ActionIo.hnc(writer, zrr);
		ActionIo.hnc(writer, zrs);
		ActionIo.hnc(writer, zrt);
		ActionIo.hnc(writer, zru);
		ActionIo.hnc(writer, zrv);
		ActionIo.hnc(writer, zrw);
		ActionIo.hnc(writer, zrx);
		ActionIo.hnc(writer, zry);
		ActionIo.hnc(writer, zrz);
		ActionIo.hnc(writer, zsa);
		ActionIo.hnc(writer, zsb);
		ActionIo.hnc(writer, zsc);
		ActionIo.hnc(writer, zsd);
		ActionIo.hnc(writer, zse);
		ActionIo.hnc(writer, zsf);
		ActionIo.hnc(writer, zsg);
		ActionIo.hnc(writer, zsh);
		ActionIo.hnc(writer, zsi);
		ActionIo.hnc(writer, zsj);
		ActionIo.hnc(writer, zsk);
		ActionIo.hnc(writer, zsl);
		ActionIo.hnc(writer, zsm);
		ActionIo.hnc(writer, zsn);
		ActionIo.hnc(writer, zso);
		ActionIo.hnc(writer, zsp);
		ActionIo.hnc(writer, zsq);
		ActionIo.hnc(writer, zsr);
		ActionIo.hnc(writer, zss);
	}

	/// <summary>
	/// Reads the last block as one raw 152-byte array rather than as separate fields; it is read
	/// only when zfd is at least 274.
	/// </summary>
	private void ReadOffsetsV274(BinaryReader reader)
	{
		zst = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes zst back raw. It must still hold 152 bytes, because no length is stored with it.
	/// </summary>
	private void WriteOffsetsV274(BinaryWriter writer)
	{
		writer.Write(zst);
	}

	/// <summary>
	/// Rebuilds the record in stream order: base block, zfn, short values, zfq, long values, zgc,
	/// the 186-value offset block, then the trailing blocks that zfd allows.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		// ReadBase must come first, because it sets zfd, which the four checks below use.
		ReadBase(reader);
		// zfn, zfq and zgc are read between the helper blocks instead of inside them; Serialize
		// writes them at the same points.
		zfn = ActionIo.hne(reader);
		ReadShortValues(reader);
		zfq = ActionIo.hne(reader);
		ReadLongValues(reader);
		zgc = ActionIo.hne(reader);
		ReadOffsets(reader);
		// The checks are not exclusive: each one adds a further block after the previous ones.
		// With zfd = 260, the V217 and V257 blocks are read and the V268 and V274 blocks are
		// skipped; with zfd = 200, none of them is read.
		if (zfd >= 217)
		{
			ReadOffsetsV217(reader);
		}
		if (zfd >= 257)
		{
			ReadOffsetsV257(reader);
		}
		if (zfd >= 268)
		{
			ReadOffsetsV268(reader);
		}
		// With zfd at 274 or above, all four trailing blocks are read, adding 30 + 56 + 56 hnd
		// values and 152 raw bytes.
		if (zfd >= 274)
		{
			ReadOffsetsV274(reader);
		}
	}

	/// <summary>
	/// Writes the record in the same order Deserialize reads it, with the trailing blocks chosen
	/// from the current value of zfd.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		WriteBase(writer);
		ActionIo.hnc(writer, zfn);
		WriteShortValues(writer);
		ActionIo.hnc(writer, zfq);
		WriteLongValues(writer);
		ActionIo.hnc(writer, zgc);
		WriteOffsets(writer);
		// zfd is tested as it stands now, not as it was read. Changing zfd before saving changes
		// which blocks are written, and fields of any block that was never read keep whatever
		// values they hold in this object.
		if (zfd >= 217)
		{
			WriteOffsetsV217(writer);
		}
		if (zfd >= 257)
		{
			WriteOffsetsV257(writer);
		}
		if (zfd >= 268)
		{
			WriteOffsetsV268(writer);
		}
		if (zfd >= 274)
		{
			WriteOffsetsV274(writer);
		}
	}

	/// <summary>
	/// Adds delta to each of 44 listed fields whose value is strictly greater than position. All of
	/// them come from the ReadOffsets block, and every other field keeps its value. The checks are
	/// independent of each other, so their order has no effect on the result.
	/// </summary>
	public void AdvanceOffsets(long position, long delta)
	{
		// The comparison is strict, so a value equal to position stays where it is. With position
		// = 1000 and delta = 16, a value of 1200 becomes 1216, a value of 1000 stays 1000, and a
		// value of 0 stays 0.
		if (zhd > position)
		{
			// A negative delta moves values down by the same rule. Each field is compared with
			// position before it changes, so one call shifts each field at most once.
			zhd += delta;
		}
		if (zjz > position)
		{
			zjz += delta;
		}
		if (zhp > position)
		{
			zhp += delta;
		}
		if (zjv > position)
		{
			zjv += delta;
		}
		if (zhn > position)
		{
			zhn += delta;
		}
		if (zhl > position)
		{
			zhl += delta;
		}
		if (zkr > position)
		{
			zkr += delta;
		}
		if (zhr > position)
		{
			zhr += delta;
		}
		if (zhj > position)
		{
			zhj += delta;
		}
		if (zkn > position)
		{
			zkn += delta;
		}
		if (zmr > position)
		{
			zmr += delta;
		}
		if (zjj > position)
		{
			zjj += delta;
		}
		if (zjl > position)
		{
			zjl += delta;
		}
		if (zhv > position)
		{
			zhv += delta;
		}
		if (zhx > position)
		{
			zhx += delta;
		}
		if (zkj > position)
		{
			zkj += delta;
		}
		if (zjh > position)
		{
			zjh += delta;
		}
		if (zjf > position)
		{
			zjf += delta;
		}
		if (ziz > position)
		{
			ziz += delta;
		}
		if (zht > position)
		{
			zht += delta;
		}
		if (zll > position)
		{
			zll += delta;
		}
		if (zkx > position)
		{
			zkx += delta;
		}
		if (zkh > position)
		{
			zkh += delta;
		}
		if (zlv > position)
		{
			zlv += delta;
		}
		if (zmp > position)
		{
			zmp += delta;
		}
		if (zkf > position)
		{
			zkf += delta;
		}
		if (zkd > position)
		{
			zkd += delta;
		}
		if (zlr > position)
		{
			zlr += delta;
		}
		if (znd > position)
		{
			znd += delta;
		}
		if (zhz > position)
		{
			zhz += delta;
		}
		if (zln > position)
		{
			zln += delta;
		}
		if (zkt > position)
		{
			zkt += delta;
		}
		if (zif > position)
		{
			zif += delta;
		}
		if (zij > position)
		{
			zij += delta;
		}
		if (zih > position)
		{
			zih += delta;
		}
		if (zid > position)
		{
			zid += delta;
		}
		if (zil > position)
		{
			zil += delta;
		}
		if (zir > position)
		{
			zir += delta;
		}
		if (zjn > position)
		{
			zjn += delta;
		}
		if (zkb > position)
		{
			zkb += delta;
		}
		if (zhh > position)
		{
			zhh += delta;
		}
		if (zin > position)
		{
			zin += delta;
		}
		if (zip > position)
		{
			zip += delta;
		}
		// zib is the last field shifted. The fields read by the V217, V257, V268 and V274 blocks
		// are not changed by this method.
		if (zib > position)
		{
			zib += delta;
		}
	}
}
