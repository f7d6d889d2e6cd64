/*
 * Reads and writes one fixed-order binary record for SaveRecord, keeps a flag bit inside a header
 * value, and shifts stored positions. Deserialize reads a header, a byte-and-word group, a group
 * of 32-bit integers and a base block of 186 values, with one value read through SprmIO.hnu before
 * each of the last three groups. It then reads up to four more blocks chosen by thresholds on zgv.
 * Serialize writes the same fields in the same order under the same tests. AdvanceTimers moves 44
 * base-block values past a given position.
 */
using System.IO;

internal partial class SaveRecord : EntryListBase
{
	/// <summary>
	/// Exposes bit 0x200 (512) of the header value zgz as a boolean. The getter and the setter both
	/// keep the other bits in the low 16, and the setter changes no other field.
	/// </summary>
	public bool IsExtended
	{
		get
		{
// Masking with 512 and comparing to 512 is true only when that one bit is set. For zgz = 0x0205
// the result is true, and for 0x0005 it is false.
return (this.zgz & 512) == 512;
		}
		set
		{
if(value)
{
// OR sets the bit and changes nothing if it is already set. Setting true on 0x0005 gives 0x0205,
// and on 0x0205 it leaves 0x0205.
this.zgz |= 512;
}
else
{
// 65023 is 0xFFFF with 0x200 removed, so the AND clears only that bit among the low 16. For
// example, 0x0205 becomes 0x0005, and 0x0005 stays 0x0005.
this.zgz &= 65023;
}
return;
		}
	}

	/// <summary>
	/// Reads the header at the reader's current position: seven values through SprmIO.hnu, then a
	/// 32-bit integer, two single bytes and a 12-byte array, in that order. WriteHeader must keep
	/// the same order and widths, or every later field in Deserialize would be read from a shifted
	/// position.
	/// </summary>
	private void ReadHeader(System.IO.BinaryReader reader)
	{
this.zgu = SprmIO.hnu(reader);
// zgv is read second and later decides which optional blocks Deserialize and Serialize handle. It
// must therefore hold its value before either method reaches those tests.
this.zgv = SprmIO.hnu(reader);
this.zgw = SprmIO.hnu(reader);
this.zgx = SprmIO.hnu(reader);
this.zgy = SprmIO.hnu(reader);
// zgz carries the bit that IsExtended reads and writes.
this.zgz = SprmIO.hnu(reader);
this.zha = SprmIO.hnu(reader);
this.zhb = reader.ReadInt32();
this.zhc = reader.ReadByte();
this.zhd = reader.ReadByte();
// Kept as raw bytes that are not interpreted here. BinaryReader.ReadBytes returns fewer than 12
// bytes if the stream ends first, and WriteHeader writes back whatever length results.
this.zhe = reader.ReadBytes(12);
return;
	}

	/// <summary>
	/// Writes the header fields back in exactly the order ReadHeader reads them. zhe is written at
	/// its actual length, so a zhe that is not 12 bytes long moves the offset of everything written
	/// after it.
	/// </summary>
	private void WriteHeader(System.IO.BinaryWriter writer)
	{
SprmIO.hns(writer, this.zgu);
SprmIO.hns(writer, this.zgv);
SprmIO.hns(writer, this.zgw);
SprmIO.hns(writer, this.zgx);
SprmIO.hns(writer, this.zgy);
SprmIO.hns(writer, this.zgz);
SprmIO.hns(writer, this.zha);
writer.Write(this.zhb);
writer.Write(this.zhc);
writer.Write(this.zhd);
writer.Write(this.zhe);
return;
	}

	/// <summary>
	/// Reads 26 raw bytes followed by one value through SprmIO.hnu. WriteWords mirrors this order.
	/// </summary>
	private void ReadWords(System.IO.BinaryReader reader)
	{
// zhg is kept as a raw array; a stream that ends early yields a shorter array, which WriteWords
// writes at that shorter length.
this.zhg = reader.ReadBytes(26);
this.zhh = SprmIO.hnu(reader);
return;
	}

	/// <summary>
	/// Writes zhg at its actual length and then zhh, matching ReadWords.
	/// </summary>
	private void WriteWords(System.IO.BinaryWriter writer)
	{
writer.Write(this.zhg);
SprmIO.hns(writer, this.zhh);
return;
	}

	/// <summary>
	/// Reads one value through SprmIO.hnt, then 8 raw bytes, eight 32-bit integers and a 44-byte
	/// array, in that order.
	/// </summary>
	private void ReadLongs(System.IO.BinaryReader reader)
	{
// zhj is read through SprmIO.hnt, unlike the header values read through SprmIO.hnu, yet both kinds
// are written back through SprmIO.hns.
this.zhj = SprmIO.hnt(reader);
this.zhk = reader.ReadBytes(8);
this.zhl = reader.ReadInt32();
this.zhm = reader.ReadInt32();
this.zhn = reader.ReadInt32();
this.zho = reader.ReadInt32();
this.zhp = reader.ReadInt32();
this.zhq = reader.ReadInt32();
this.zhr = reader.ReadInt32();
this.zhs = reader.ReadInt32();
this.zht = reader.ReadBytes(44);
return;
	}

	/// <summary>
	/// Mirrors ReadLongs field for field. Reordering the eight integers here without the same
	/// change in ReadLongs would make a written record read back with its integers swapped.
	/// </summary>
	private void WriteLongs(System.IO.BinaryWriter writer)
	{
SprmIO.hns(writer, this.zhj);
writer.Write(this.zhk);
writer.Write(this.zhl);
writer.Write(this.zhm);
writer.Write(this.zhn);
writer.Write(this.zho);
writer.Write(this.zhp);
writer.Write(this.zhq);
writer.Write(this.zhr);
writer.Write(this.zhs);
writer.Write(this.zht);
return;
	}

	/// <summary>
	/// Reads the base block of 186 consecutive values, zhv through zoy, each through SprmIO.hnt.
	/// Deserialize reads this block for every value of zgv, and AdvanceTimers adjusts 44 of these
	/// values.
	/// </summary>
	private void ReadOffsets97(System.IO.BinaryReader reader)
	{
// The order of these assignments is the stream order; each line consumes the next value, so the
// position of a line fixes which bytes the field receives.
this.zhv = SprmIO.hnt(reader);
this.zhw = SprmIO.hnt(reader);
this.zhx = SprmIO.hnt(reader);
this.zhy = SprmIO.hnt(reader);
this.zhz = SprmIO.hnt(reader);
this.zia = SprmIO.hnt(reader);
this.zib = SprmIO.hnt(reader);
this.zic = SprmIO.hnt(reader);
this.zid = SprmIO.hnt(reader);
this.zie = SprmIO.hnt(reader);
this.zif = SprmIO.hnt(reader);
this.zig = SprmIO.hnt(reader);
this.zih = SprmIO.hnt(reader);
this.zii = SprmIO.hnt(reader);
this.zij = SprmIO.hnt(reader);
this.zik = SprmIO.hnt(reader);
this.zil = SprmIO.hnt(reader);
this.zim = SprmIO.hnt(reader);
this.zin = SprmIO.hnt(reader);
this.zio = SprmIO.hnt(reader);
this.zip = SprmIO.hnt(reader);
this.ziq = SprmIO.hnt(reader);
this.zir = SprmIO.hnt(reader);
this.zis = SprmIO.hnt(reader);
this.zit = SprmIO.hnt(reader);
this.ziu = SprmIO.hnt(reader);
this.ziv = SprmIO.hnt(reader);
this.ziw = SprmIO.hnt(reader);
this.zix = SprmIO.hnt(reader);
this.ziy = SprmIO.hnt(reader);
this.ziz = SprmIO.hnt(reader);
this.zja = SprmIO.hnt(reader);
this.zjb = SprmIO.hnt(reader);
this.zjc = SprmIO.hnt(reader);
this.zjd = SprmIO.hnt(reader);
this.zje = SprmIO.hnt(reader);
this.zjf = SprmIO.hnt(reader);
this.zjg = SprmIO.hnt(reader);
this.zjh = SprmIO.hnt(reader);
this.zji = SprmIO.hnt(reader);
this.zjj = SprmIO.hnt(reader);
this.zjk = SprmIO.hnt(reader);
this.zjl = SprmIO.hnt(reader);
this.zjm = SprmIO.hnt(reader);
this.zjn = SprmIO.hnt(reader);
this.zjo = SprmIO.hnt(reader);
this.zjp = SprmIO.hnt(reader);
this.zjq = SprmIO.hnt(reader);
this.zjr = SprmIO.hnt(reader);
this.zjs = SprmIO.hnt(reader);
this.zjt = SprmIO.hnt(reader);
this.zju = SprmIO.hnt(reader);
this.zjv = SprmIO.hnt(reader);
this.zjw = SprmIO.hnt(reader);
this.zjx = SprmIO.hnt(reader);
this.zjy = SprmIO.hnt(reader);
this.zjz = SprmIO.hnt(reader);
this.zka = SprmIO.hnt(reader);
this.zkb = SprmIO.hnt(reader);
this.zkc = SprmIO.hnt(reader);
this.zkd = SprmIO.hnt(reader);
this.zke = SprmIO.hnt(reader);
this.zkf = SprmIO.hnt(reader);
this.zkg = SprmIO.hnt(reader);
this.zkh = SprmIO.hnt(reader);
this.zki = SprmIO.hnt(reader);
this.zkj = SprmIO.hnt(reader);
this.zkk = SprmIO.hnt(reader);
this.zkl = SprmIO.hnt(reader);
this.zkm = SprmIO.hnt(reader);
this.zkn = SprmIO.hnt(reader);
this.zko = SprmIO.hnt(reader);
this.zkp = SprmIO.hnt(reader);
this.zkq = SprmIO.hnt(reader);
this.zkr = SprmIO.hnt(reader);
this.zks = SprmIO.hnt(reader);
this.zkt = SprmIO.hnt(reader);
this.zku = SprmIO.hnt(reader);
this.zkv = SprmIO.hnt(reader);
this.zkw = SprmIO.hnt(reader);
this.zkx = SprmIO.hnt(reader);
this.zky = SprmIO.hnt(reader);
this.zkz = SprmIO.hnt(reader);
this.zla = SprmIO.hnt(reader);
this.zlb = SprmIO.hnt(reader);
this.zlc = SprmIO.hnt(reader);
this.zld = SprmIO.hnt(reader);
this.zle = SprmIO.hnt(reader);
this.zlf = SprmIO.hnt(reader);
this.zlg = SprmIO.hnt(reader);
this.zlh = SprmIO.hnt(reader);
this.zli = SprmIO.hnt(reader);
this.zlj = SprmIO.hnt(reader);
this.zlk = SprmIO.hnt(reader);
this.zll = SprmIO.hnt(reader);
this.zlm = SprmIO.hnt(reader);
this.zln = SprmIO.hnt(reader);
this.zlo = SprmIO.hnt(reader);
this.zlp = SprmIO.hnt(reader);
this.zlq = SprmIO.hnt(reader);
this.zlr = SprmIO.hnt(reader);
this.zls = SprmIO.hnt(reader);
this.zlt = SprmIO.hnt(reader);
this.zlu = SprmIO.hnt(reader);
this.zlv = SprmIO.hnt(reader);
this.zlw = SprmIO.hnt(reader);
this.zlx = SprmIO.hnt(reader);
this.zly = SprmIO.hnt(reader);
this.zlz = SprmIO.hnt(reader);
this.zma = SprmIO.hnt(reader);
this.zmb = SprmIO.hnt(reader);
this.zmc = SprmIO.hnt(reader);
this.zmd = SprmIO.hnt(reader);
this.zme = SprmIO.hnt(reader);
this.zmf = SprmIO.hnt(reader);
this.zmg = SprmIO.hnt(reader);
this.zmh = SprmIO.hnt(reader);
this.zmi = SprmIO.hnt(reader);
this.zmj = SprmIO.hnt(reader);
this.zmk = SprmIO.hnt(reader);
this.zml = SprmIO.hnt(reader);
this.zmm = SprmIO.hnt(reader);
this.zmn = SprmIO.hnt(reader);
this.zmo = SprmIO.hnt(reader);
this.zmp = SprmIO.hnt(reader);
this.zmq = SprmIO.hnt(reader);
this.zmr = SprmIO.hnt(reader);
this.zms = SprmIO.hnt(reader);
this.zmt = SprmIO.hnt(reader);
this.zmu = SprmIO.hnt(reader);
this.zmv = SprmIO.hnt(reader);
this.zmw = SprmIO.hnt(reader);
this.zmx = SprmIO.hnt(reader);
this.zmy = SprmIO.hnt(reader);
this.zmz = SprmIO.hnt(reader);
this.zna = SprmIO.hnt(reader);
this.znb = SprmIO.hnt(reader);
this.znc = SprmIO.hnt(reader);
this.znd = SprmIO.hnt(reader);
this.zne = SprmIO.hnt(reader);
this.znf = SprmIO.hnt(reader);
this.zng = SprmIO.hnt(reader);
this.znh = SprmIO.hnt(reader);
this.zni = SprmIO.hnt(reader);
this.znj = SprmIO.hnt(reader);
this.znk = SprmIO.hnt(reader);
this.znl = SprmIO.hnt(reader);
this.znm = SprmIO.hnt(reader);
this.znn = SprmIO.hnt(reader);
this.zno = SprmIO.hnt(reader);
this.znp = SprmIO.hnt(reader);
this.znq = SprmIO.hnt(reader);
this.znr = SprmIO.hnt(reader);
this.zns = SprmIO.hnt(reader);
this.znt = SprmIO.hnt(reader);
this.znu = SprmIO.hnt(reader);
this.znv = SprmIO.hnt(reader);
this.znw = SprmIO.hnt(reader);
this.znx = SprmIO.hnt(reader);
this.zny = SprmIO.hnt(reader);
this.znz = SprmIO.hnt(reader);
this.zoa = SprmIO.hnt(reader);
this.zob = SprmIO.hnt(reader);
this.zoc = SprmIO.hnt(reader);
this.zod = SprmIO.hnt(reader);
this.zoe = SprmIO.hnt(reader);
this.zof = SprmIO.hnt(reader);
this.zog = SprmIO.hnt(reader);
this.zoh = SprmIO.hnt(reader);
this.zoi = SprmIO.hnt(reader);
this.zoj = SprmIO.hnt(reader);
this.zok = SprmIO.hnt(reader);
this.zol = SprmIO.hnt(reader);
this.zom = SprmIO.hnt(reader);
this.zon = SprmIO.hnt(reader);
this.zoo = SprmIO.hnt(reader);
this.zop = SprmIO.hnt(reader);
this.zoq = SprmIO.hnt(reader);
this.zor = SprmIO.hnt(reader);
this.zos = SprmIO.hnt(reader);
this.zot = SprmIO.hnt(reader);
this.zou = SprmIO.hnt(reader);
this.zov = SprmIO.hnt(reader);
this.zow = SprmIO.hnt(reader);
this.zox = SprmIO.hnt(reader);
this.zoy = SprmIO.hnt(reader);
return;
	}

	/// <summary>
	/// Writes the 186 base-block values in the order ReadOffsets97 reads them. Inserting, dropping
	/// or reordering a line on only one side shifts every later value, including the zgv-gated
	/// blocks that follow.
	/// </summary>
	private void WriteOffsets97(System.IO.BinaryWriter writer)
	{
SprmIO.hns(writer, this.zhv);
SprmIO.hns(writer, this.zhw);
SprmIO.hns(writer, this.zhx);
SprmIO.hns(writer, this.zhy);
SprmIO.hns(writer, this.zhz);
SprmIO.hns(writer, this.zia);
SprmIO.hns(writer, this.zib);
SprmIO.hns(writer, this.zic);
SprmIO.hns(writer, this.zid);
SprmIO.hns(writer, this.zie);
SprmIO.hns(writer, this.zif);
SprmIO.hns(writer, this.zig);
SprmIO.hns(writer, this.zih);
SprmIO.hns(writer, this.zii);
SprmIO.hns(writer, this.zij);
SprmIO.hns(writer, this.zik);
SprmIO.hns(writer, this.zil);
SprmIO.hns(writer, this.zim);
SprmIO.hns(writer, this.zin);
SprmIO.hns(writer, this.zio);
SprmIO.hns(writer, this.zip);
SprmIO.hns(writer, this.ziq);
SprmIO.hns(writer, this.zir);
SprmIO.hns(writer, this.zis);
SprmIO.hns(writer, this.zit);
SprmIO.hns(writer, this.ziu);
SprmIO.hns(writer, this.ziv);
SprmIO.hns(writer, this.ziw);
SprmIO.hns(writer, this.zix);
SprmIO.hns(writer, this.ziy);
SprmIO.hns(writer, this.ziz);
SprmIO.hns(writer, this.zja);
SprmIO.hns(writer, this.zjb);
SprmIO.hns(writer, this.zjc);
SprmIO.hns(writer, this.zjd);
SprmIO.hns(writer, this.zje);
SprmIO.hns(writer, this.zjf);
SprmIO.hns(writer, this.zjg);
SprmIO.hns(writer, this.zjh);
SprmIO.hns(writer, this.zji);
SprmIO.hns(writer, this.zjj);
SprmIO.hns(writer, this.zjk);
SprmIO.hns(writer, this.zjl);
SprmIO.hns(writer, this.zjm);
SprmIO.hns(writer, this.zjn);
SprmIO.hns(writer, this.zjo);
SprmIO.hns(writer, this.zjp);
SprmIO.hns(writer, this.zjq);
SprmIO.hns(writer, this.zjr);
SprmIO.hns(writer, this.zjs);
SprmIO.hns(writer, this.zjt);
SprmIO.hns(writer, this.zju);
SprmIO.hns(writer, this.zjv);
SprmIO.hns(writer, this.zjw);
SprmIO.hns(writer, this.zjx);
SprmIO.hns(writer, this.zjy);
SprmIO.hns(writer, this.zjz);
SprmIO.hns(writer, this.zka);
SprmIO.hns(writer, this.zkb);
SprmIO.hns(writer, this.zkc);
SprmIO.hns(writer, this.zkd);
SprmIO.hns(writer, this.zke);
SprmIO.hns(writer, this.zkf);
SprmIO.hns(writer, this.zkg);
SprmIO.hns(writer, this.zkh);
SprmIO.hns(writer, this.zki);
SprmIO.hns(writer, this.zkj);
SprmIO.hns(writer, this.zkk);
SprmIO.hns(writer, this.zkl);
SprmIO.hns(writer, this.zkm);
SprmIO.hns(writer, this.zkn);
SprmIO.hns(writer, this.zko);
SprmIO.hns(writer, this.zkp);
SprmIO.hns(writer, this.zkq);
SprmIO.hns(writer, this.zkr);
SprmIO.hns(writer, this.zks);
SprmIO.hns(writer, this.zkt);
SprmIO.hns(writer, this.zku);
SprmIO.hns(writer, this.zkv);
SprmIO.hns(writer, this.zkw);
SprmIO.hns(writer, this.zkx);
SprmIO.hns(writer, this.zky);
SprmIO.hns(writer, this.zkz);
SprmIO.hns(writer, this.zla);
SprmIO.hns(writer, this.zlb);
SprmIO.hns(writer, this.zlc);
SprmIO.hns(writer, this.zld);
SprmIO.hns(writer, this.zle);
SprmIO.hns(writer, this.zlf);
SprmIO.hns(writer, this.zlg);
SprmIO.hns(writer, this.zlh);
SprmIO.hns(writer, this.zli);
SprmIO.hns(writer, this.zlj);
SprmIO.hns(writer, this.zlk);
SprmIO.hns(writer, this.zll);
SprmIO.hns(writer, this.zlm);
SprmIO.hns(writer, this.zln);
SprmIO.hns(writer, this.zlo);
SprmIO.hns(writer, this.zlp);
SprmIO.hns(writer, this.zlq);
SprmIO.hns(writer, this.zlr);
SprmIO.hns(writer, this.zls);
SprmIO.hns(writer, this.zlt);
SprmIO.hns(writer, this.zlu);
SprmIO.hns(writer, this.zlv);
SprmIO.hns(writer, this.zlw);
SprmIO.hns(writer, this.zlx);
SprmIO.hns(writer, this.zly);
SprmIO.hns(writer, this.zlz);
SprmIO.hns(writer, this.zma);
SprmIO.hns(writer, this.zmb);
SprmIO.hns(writer, this.zmc);
SprmIO.hns(writer, this.zmd);
SprmIO.hns(writer, this.zme);
SprmIO.hns(writer, this.zmf);
SprmIO.hns(writer, this.zmg);
SprmIO.hns(writer, this.zmh);
SprmIO.hns(writer, this.zmi);
SprmIO.hns(writer, this.zmj);
SprmIO.hns(writer, this.zmk);
SprmIO.hns(writer, this.zml);
SprmIO.hns(writer, this.zmm);
SprmIO.hns(writer, this.zmn);
SprmIO.hns(writer, this.zmo);
SprmIO.hns(writer, this.zmp);
SprmIO.hns(writer, this.zmq);
SprmIO.hns(writer, this.zmr);
SprmIO.hns(writer, this.zms);
SprmIO.hns(writer, this.zmt);
SprmIO.hns(writer, this.zmu);
SprmIO.hns(writer, this.zmv);
SprmIO.hns(writer, this.zmw);
SprmIO.hns(writer, this.zmx);
SprmIO.hns(writer, this.zmy);
SprmIO.hns(writer, this.zmz);
SprmIO.hns(writer, this.zna);
SprmIO.hns(writer, this.znb);
SprmIO.hns(writer, this.znc);
SprmIO.hns(writer, this.znd);
SprmIO.hns(writer, this.zne);
SprmIO.hns(writer, this.znf);
SprmIO.hns(writer, this.zng);
SprmIO.hns(writer, this.znh);
SprmIO.hns(writer, this.zni);
SprmIO.hns(writer, this.znj);
SprmIO.hns(writer, this.znk);
SprmIO.hns(writer, this.znl);
SprmIO.hns(writer, this.znm);
SprmIO.hns(writer, this.znn);
SprmIO.hns(writer, this.zno);
SprmIO.hns(writer, this.znp);
SprmIO.hns(writer, this.znq);
SprmIO.hns(writer, this.znr);
SprmIO.hns(writer, this.zns);
SprmIO.hns(writer, this.znt);
SprmIO.hns(writer, this.znu);
SprmIO.hns(writer, this.znv);
SprmIO.hns(writer, this.znw);
SprmIO.hns(writer, this.znx);
SprmIO.hns(writer, this.zny);
SprmIO.hns(writer, this.znz);
SprmIO.hns(writer, this.zoa);
SprmIO.hns(writer, this.zob);
SprmIO.hns(writer, this.zoc);
SprmIO.hns(writer, this.zod);
SprmIO.hns(writer, this.zoe);
SprmIO.hns(writer, this.zof);
SprmIO.hns(writer, this.zog);
SprmIO.hns(writer, this.zoh);
SprmIO.hns(writer, this.zoi);
SprmIO.hns(writer, this.zoj);
SprmIO.hns(writer, this.zok);
SprmIO.hns(writer, this.zol);
SprmIO.hns(writer, this.zom);
SprmIO.hns(writer, this.zon);
SprmIO.hns(writer, this.zoo);
SprmIO.hns(writer, this.zop);
SprmIO.hns(writer, this.zoq);
SprmIO.hns(writer, this.zor);
SprmIO.hns(writer, this.zos);
SprmIO.hns(writer, this.zot);
SprmIO.hns(writer, this.zou);
SprmIO.hns(writer, this.zov);
SprmIO.hns(writer, this.zow);
SprmIO.hns(writer, this.zox);
SprmIO.hns(writer, this.zoy);
return;
	}

	/// <summary>
	/// Reads 30 values, zoz through zqc, through SprmIO.hnt. Deserialize calls it only when zgv is
	/// at least 217, and AdvanceTimers does not touch these fields.
	/// </summary>
	private void ReadOffsets2000(System.IO.BinaryReader reader)
	{
this.zoz = SprmIO.hnt(reader);
this.zpa = SprmIO.hnt(reader);
this.zpb = SprmIO.hnt(reader);
this.zpc = SprmIO.hnt(reader);
this.zpd = SprmIO.hnt(reader);
this.zpe = SprmIO.hnt(reader);
this.zpf = SprmIO.hnt(reader);
this.zpg = SprmIO.hnt(reader);
this.zph = SprmIO.hnt(reader);
this.zpi = SprmIO.hnt(reader);
this.zpj = SprmIO.hnt(reader);
this.zpk = SprmIO.hnt(reader);
this.zpl = SprmIO.hnt(reader);
this.zpm = SprmIO.hnt(reader);
this.zpn = SprmIO.hnt(reader);
this.zpo = SprmIO.hnt(reader);
this.zpp = SprmIO.hnt(reader);
this.zpq = SprmIO.hnt(reader);
this.zpr = SprmIO.hnt(reader);
this.zps = SprmIO.hnt(reader);
this.zpt = SprmIO.hnt(reader);
this.zpu = SprmIO.hnt(reader);
this.zpv = SprmIO.hnt(reader);
this.zpw = SprmIO.hnt(reader);
this.zpx = SprmIO.hnt(reader);
this.zpy = SprmIO.hnt(reader);
this.zpz = SprmIO.hnt(reader);
this.zqa = SprmIO.hnt(reader);
this.zqb = SprmIO.hnt(reader);
this.zqc = SprmIO.hnt(reader);
return;
	}

	/// <summary>
	/// Counterpart of ReadOffsets2000, called by Serialize under the same zgv &gt;= 217 test. The
	/// block is therefore written exactly when Deserialize would read it back.
	/// </summary>
	private void WriteOffsets2000(System.IO.BinaryWriter writer)
	{
SprmIO.hns(writer, this.zoz);
SprmIO.hns(writer, this.zpa);
SprmIO.hns(writer, this.zpb);
SprmIO.hns(writer, this.zpc);
SprmIO.hns(writer, this.zpd);
SprmIO.hns(writer, this.zpe);
SprmIO.hns(writer, this.zpf);
SprmIO.hns(writer, this.zpg);
SprmIO.hns(writer, this.zph);
SprmIO.hns(writer, this.zpi);
SprmIO.hns(writer, this.zpj);
SprmIO.hns(writer, this.zpk);
SprmIO.hns(writer, this.zpl);
SprmIO.hns(writer, this.zpm);
SprmIO.hns(writer, this.zpn);
SprmIO.hns(writer, this.zpo);
SprmIO.hns(writer, this.zpp);
SprmIO.hns(writer, this.zpq);
SprmIO.hns(writer, this.zpr);
SprmIO.hns(writer, this.zps);
SprmIO.hns(writer, this.zpt);
SprmIO.hns(writer, this.zpu);
SprmIO.hns(writer, this.zpv);
SprmIO.hns(writer, this.zpw);
SprmIO.hns(writer, this.zpx);
SprmIO.hns(writer, this.zpy);
SprmIO.hns(writer, this.zpz);
SprmIO.hns(writer, this.zqa);
SprmIO.hns(writer, this.zqb);
SprmIO.hns(writer, this.zqc);
return;
	}

	/// <summary>
	/// Reads 56 values, zqd through zsg. It is reached only when zgv is at least 257, which means
	/// the 217 block has already been read just before it.
	/// </summary>
	private void ReadOffsets2002(System.IO.BinaryReader reader)
	{
this.zqd = SprmIO.hnt(reader);
this.zqe = SprmIO.hnt(reader);
this.zqf = SprmIO.hnt(reader);
this.zqg = SprmIO.hnt(reader);
this.zqh = SprmIO.hnt(reader);
this.zqi = SprmIO.hnt(reader);
this.zqj = SprmIO.hnt(reader);
this.zqk = SprmIO.hnt(reader);
this.zql = SprmIO.hnt(reader);
this.zqm = SprmIO.hnt(reader);
this.zqn = SprmIO.hnt(reader);
this.zqo = SprmIO.hnt(reader);
this.zqp = SprmIO.hnt(reader);
this.zqq = SprmIO.hnt(reader);
this.zqr = SprmIO.hnt(reader);
this.zqs = SprmIO.hnt(reader);
this.zqt = SprmIO.hnt(reader);
this.zqu = SprmIO.hnt(reader);
this.zqv = SprmIO.hnt(reader);
this.zqw = SprmIO.hnt(reader);
this.zqx = SprmIO.hnt(reader);
this.zqy = SprmIO.hnt(reader);
this.zqz = SprmIO.hnt(reader);
this.zra = SprmIO.hnt(reader);
this.zrb = SprmIO.hnt(reader);
this.zrc = SprmIO.hnt(reader);
this.zrd = SprmIO.hnt(reader);
this.zre = SprmIO.hnt(reader);
this.zrf = SprmIO.hnt(reader);
this.zrg = SprmIO.hnt(reader);
this.zrh = SprmIO.hnt(reader);
this.zri = SprmIO.hnt(reader);
this.zrj = SprmIO.hnt(reader);
this.zrk = SprmIO.hnt(reader);
this.zrl = SprmIO.hnt(reader);
this.zrm = SprmIO.hnt(reader);
this.zrn = SprmIO.hnt(reader);
this.zro = SprmIO.hnt(reader);
this.zrp = SprmIO.hnt(reader);
this.zrq = SprmIO.hnt(reader);
this.zrr = SprmIO.hnt(reader);
this.zrs = SprmIO.hnt(reader);
this.zrt = SprmIO.hnt(reader);
this.zru = SprmIO.hnt(reader);
this.zrv = SprmIO.hnt(reader);
this.zrw = SprmIO.hnt(reader);
this.zrx = SprmIO.hnt(reader);
this.zry = SprmIO.hnt(reader);
this.zrz = SprmIO.hnt(reader);
this.zsa = SprmIO.hnt(reader);
this.zsb = SprmIO.hnt(reader);
this.zsc = SprmIO.hnt(reader);
this.zsd = SprmIO.hnt(reader);
this.zse = SprmIO.hnt(reader);
this.zsf = SprmIO.hnt(reader);
this.zsg = SprmIO.hnt(reader);
return;
	}

	/// <summary>
	/// Writes the 56 values of the zgv &gt;= 257 block in the order ReadOffsets2002 reads them.
	/// </summary>
	private void WriteOffsets2002(System.IO.BinaryWriter writer)
	{
SprmIO.hns(writer, this.zqd);
SprmIO.hns(writer, this.zqe);
SprmIO.hns(writer, this.zqf);
SprmIO.hns(writer, this.zqg);
SprmIO.hns(writer, this.zqh);
SprmIO.hns(writer, this.zqi);
SprmIO.hns(writer, this.zqj);
SprmIO.hns(writer, this.zqk);
SprmIO.hns(writer, this.zql);
SprmIO.hns(writer, this.zqm);
SprmIO.hns(writer, this.zqn);
SprmIO.hns(writer, this.zqo);
SprmIO.hns(writer, this.zqp);
SprmIO.hns(writer, this.zqq);
SprmIO.hns(writer, this.zqr);
SprmIO.hns(writer, this.zqs);
SprmIO.hns(writer, this.zqt);
SprmIO.hns(writer, this.zqu);
SprmIO.hns(writer, this.zqv);
SprmIO.hns(writer, this.zqw);
SprmIO.hns(writer, this.zqx);
SprmIO.hns(writer, this.zqy);
SprmIO.hns(writer, this.zqz);
SprmIO.hns(writer, this.zra);
SprmIO.hns(writer, this.zrb);
SprmIO.hns(writer, this.zrc);
SprmIO.hns(writer, this.zrd);
SprmIO.hns(writer, this.zre);
SprmIO.hns(writer, this.zrf);
SprmIO.hns(writer, this.zrg);
SprmIO.hns(writer, this.zrh);
SprmIO.hns(writer, this.zri);
SprmIO.hns(writer, this.zrj);
SprmIO.hns(writer, this.zrk);
SprmIO.hns(writer, this.zrl);
SprmIO.hns(writer, this.zrm);
SprmIO.hns(writer, this.zrn);
SprmIO.hns(writer, this.zro);
SprmIO.hns(writer, this.zrp);
SprmIO.hns(writer, this.zrq);
SprmIO.hns(writer, this.zrr);
SprmIO.hns(writer, this.zrs);
SprmIO.hns(writer, this.zrt);
SprmIO.hns(writer, this.zru);
SprmIO.hns(writer, this.zrv);
SprmIO.hns(writer, this.zrw);
SprmIO.hns(writer, this.zrx);
SprmIO.hns(writer, this.zry);
SprmIO.hns(writer, this.zrz);
SprmIO.hns(writer, this.zsa);
SprmIO.hns(writer, this.zsb);
SprmIO.hns(writer, this.zsc);
SprmIO.hns(writer, this.zsd);
SprmIO.hns(writer, this.zse);
SprmIO.hns(writer, this.zsf);
SprmIO.hns(writer, this.zsg);
return;
	}

	/// <summary>
	/// Reads another 56 values, zsh through zuk, for records whose zgv is at least 268. In the
	/// stream they follow the 257 block.
	/// </summary>
	private void ReadOffsets2003(System.IO.BinaryReader reader)
	{
this.zsh = SprmIO.hnt(reader);
this.zsi = SprmIO.hnt(reader);
this.zsj = SprmIO.hnt(reader);
this.zsk = SprmIO.hnt(reader);
this.zsl = SprmIO.hnt(reader);
this.zsm = SprmIO.hnt(reader);
this.zsn = SprmIO.hnt(reader);
this.zso = SprmIO.hnt(reader);
this.zsp = SprmIO.hnt(reader);
this.zsq = SprmIO.hnt(reader);
this.zsr = SprmIO.hnt(reader);
this.zss = SprmIO.hnt(reader);
this.zst = SprmIO.hnt(reader);
this.zsu = SprmIO.hnt(reader);
this.zsv = SprmIO.hnt(reader);
this.zsw = SprmIO.hnt(reader);
this.zsx = SprmIO.hnt(reader);
this.zsy = SprmIO.hnt(reader);
this.zsz = SprmIO.hnt(reader);
this.zta = SprmIO.hnt(reader);
this.ztb = SprmIO.hnt(reader);
this.ztc = SprmIO.hnt(reader);
this.ztd = SprmIO.hnt(reader);
this.zte = SprmIO.hnt(reader);
this.ztf = SprmIO.hnt(reader);
this.ztg = SprmIO.hnt(reader);
this.zth = SprmIO.hnt(reader);
this.zti = SprmIO.hnt(reader);
this.ztj = SprmIO.hnt(reader);
this.ztk = SprmIO.hnt(reader);
this.ztl = SprmIO.hnt(reader);
this.ztm = SprmIO.hnt(reader);
this.ztn = SprmIO.hnt(reader);
this.zto = SprmIO.hnt(reader);
this.ztp = SprmIO.hnt(reader);
this.ztq = SprmIO.hnt(reader);
this.ztr = SprmIO.hnt(reader);
this.zts = SprmIO.hnt(reader);
this.ztt = SprmIO.hnt(reader);
this.ztu = SprmIO.hnt(reader);
this.ztv = SprmIO.hnt(reader);
this.ztw = SprmIO.hnt(reader);
this.ztx = SprmIO.hnt(reader);
this.zty = SprmIO.hnt(reader);
this.ztz = SprmIO.hnt(reader);
this.zua = SprmIO.hnt(reader);
this.zub = SprmIO.hnt(reader);
this.zuc = SprmIO.hnt(reader);
this.zud = SprmIO.hnt(reader);
this.zue = SprmIO.hnt(reader);
this.zuf = SprmIO.hnt(reader);
this.zug = SprmIO.hnt(reader);
this.zuh = SprmIO.hnt(reader);
this.zui = SprmIO.hnt(reader);
this.zuj = SprmIO.hnt(reader);
this.zuk = SprmIO.hnt(reader);
return;
	}

	/// <summary>
	/// Writes the zgv &gt;= 268 block in the order ReadOffsets2003 reads it.
	/// </summary>
	private void WriteOffsets2003(System.IO.BinaryWriter writer)
	{
SprmIO.hns(writer, this.zsh);
SprmIO.hns(writer, this.zsi);
SprmIO.hns(writer, this.zsj);
SprmIO.hns(writer, this.zsk);
SprmIO.hns(writer, this.zsl);
SprmIO.hns(writer, this.zsm);
SprmIO.hns(writer, this.zsn);
SprmIO.hns(writer, this.zso);
SprmIO.hns(writer, this.zsp);
SprmIO.hns(writer, this.zsq);
SprmIO.hns(writer, this.zsr);
SprmIO.hns(writer, this.zss);
SprmIO.hns(writer, this.zst);
SprmIO.hns(writer, this.zsu);
SprmIO.hns(writer, this.zsv);
SprmIO.hns(writer, this.zsw);
SprmIO.hns(writer, this.zsx);
SprmIO.hns(writer, this.zsy);
SprmIO.hns(writer, this.zsz);
SprmIO.hns(writer, this.zta);
SprmIO.hns(writer, this.ztb);
SprmIO.hns(writer, this.ztc);
SprmIO.hns(writer, this.ztd);
SprmIO.hns(writer, this.zte);
SprmIO.hns(writer, this.ztf);
SprmIO.hns(writer, this.ztg);
SprmIO.hns(writer, this.zth);
SprmIO.hns(writer, this.zti);
SprmIO.hns(writer, this.ztj);
SprmIO.hns(writer, this.ztk);
SprmIO.hns(writer, this.ztl);
SprmIO.hns(writer, this.ztm);
SprmIO.hns(writer, this.ztn);
SprmIO.hns(writer, this.zto);
SprmIO.hns(writer, this.ztp);
SprmIO.hns(writer, this.ztq);
SprmIO.hns(writer, this.ztr);
SprmIO.hns(writer, this.zts);
SprmIO.hns(writer, this.ztt);
SprmIO.hns(writer, this.ztu);
SprmIO.hns(writer, this.ztv);
SprmIO.hns(writer, this.ztw);
SprmIO.hns(writer, this.ztx);
SprmIO.hns(writer, this.zty);
SprmIO.hns(writer, this.ztz);
SprmIO.hns(writer, this.zua);
SprmIO.hns(writer, this.zub);
SprmIO.hns(writer, this.zuc);
SprmIO.hns(writer, this.zud);
SprmIO.hns(writer, this.zue);
SprmIO.hns(writer, this.zuf);
SprmIO.hns(writer, this.zug);
SprmIO.hns(writer, this.zuh);
SprmIO.hns(writer, this.zui);
SprmIO.hns(writer, this.zuj);
SprmIO.hns(writer, this.zuk);
return;
	}

	/// <summary>
	/// When zgv is at least 274, the last block is taken as a single 152-byte array with no parsing
	/// of separate fields.
	/// </summary>
	private void ReadOffsets2007(System.IO.BinaryReader reader)
	{
// At end of stream ReadBytes returns what remains, so zul can be shorter than 152 bytes.
this.zul = reader.ReadBytes(152);
return;
	}

	/// <summary>
	/// Writes zul at its actual length, so a zul of any other length changes the size of the
	/// record. BinaryWriter.Write throws ArgumentNullException if zul is null.
	/// </summary>
	private void WriteOffsets2007(System.IO.BinaryWriter writer)
	{
writer.Write(this.zul);
return;
	}

	/// <summary>
	/// Reads the whole record in stream order. The thresholds rise (217, 257, 268, 274), so a
	/// record holds the blocks in list order up to the last one its zgv allows. zgv = 260 reads the
	/// base, 217 and 257 blocks and stops. zgv of 274 or more reads all four extra blocks, and zgv
	/// below 217 reads only the base block.
	/// </summary>
	protected override void Deserialize(System.IO.BinaryReader reader)
	{
// The header must come first, because zgv is read inside it and decides the later branches.
this.ReadHeader(reader);
// zhf, zhi and zhu are single values read between the groups rather than inside the group methods.
// Serialize writes them at the same points.
this.zhf = SprmIO.hnu(reader);
this.ReadWords(reader);
this.zhi = SprmIO.hnu(reader);
this.ReadLongs(reader);
this.zhu = SprmIO.hnu(reader);
// The base block has no version test and is always read.
this.ReadOffsets97(reader);
// The tests are separate ifs, not else-ifs, so every block whose threshold zgv meets is read,
// lowest threshold first.
if(this.zgv >= 217)
{
this.ReadOffsets2000(reader);
}
if(this.zgv >= 257)
{
this.ReadOffsets2002(reader);
}
if(this.zgv >= 268)
{
this.ReadOffsets2003(reader);
}
// Nothing is read after the 152-byte array, so any later bytes stay in the caller's stream.
if(this.zgv >= 274)
{
this.ReadOffsets2007(reader);
}
return;
	}

	/// <summary>
	/// Writes the record in the same order as Deserialize. The blocks are chosen from zgv as it is
	/// now, not from what was read. Every field of each block that zgv enables must hold a value
	/// before this runs, and changing zgv after Deserialize changes which blocks are written.
	/// </summary>
	protected override void Serialize(System.IO.BinaryWriter writer)
	{
// The header goes first so the byte layout matches Deserialize, which takes zgv from it.
this.WriteHeader(writer);
SprmIO.hns(writer, this.zhf);
this.WriteWords(writer);
SprmIO.hns(writer, this.zhi);
this.WriteLongs(writer);
SprmIO.hns(writer, this.zhu);
this.WriteOffsets97(writer);
// Uses the same thresholds as Deserialize, checked in the same order, so a record written here
// reads back with the same set of blocks.
if(this.zgv >= 217)
{
this.WriteOffsets2000(writer);
}
if(this.zgv >= 257)
{
this.WriteOffsets2002(writer);
}
if(this.zgv >= 268)
{
this.WriteOffsets2003(writer);
}
// Writes the 152-byte block last, mirroring its place at the end of Deserialize.
if(this.zgv >= 274)
{
this.WriteOffsets2007(writer);
}
return;
	}

	/// <summary>
	/// Adds delta to 44 of the base-block values when they are strictly greater than position. A
	/// value equal to position stays put: with position = 1000 and delta = 50, a value of 1200
	/// becomes 1250, while 1000 and 900 are unchanged. A negative delta moves the values down in
	/// the same way. The sum is stored with no range check, and the zgv-gated blocks are not
	/// visited.
	/// </summary>
	public void AdvanceTimers(long position, long delta)
	{
// Each field is compared with the same unchanged position, not with values already shifted, so the
// order of these checks does not affect the result.
if(this.ziv > position)
{
this.ziv = this.ziv + delta;
}
if(this.ziz > position)
{
this.ziz = this.ziz + delta;
}
if(this.zjb > position)
{
this.zjb = this.zjb + delta;
}
if(this.zjd > position)
{
this.zjd = this.zjd + delta;
}
if(this.zjf > position)
{
this.zjf = this.zjf + delta;
}
if(this.zjh > position)
{
this.zjh = this.zjh + delta;
}
if(this.zjj > position)
{
this.zjj = this.zjj + delta;
}
// From zjb to zkj the checked fields are every second one in the base block; the fields between
// them keep their values.
if(this.zjl > position)
{
this.zjl = this.zjl + delta;
}
if(this.zjn > position)
{
this.zjn = this.zjn + delta;
}
if(this.zjp > position)
{
this.zjp = this.zjp + delta;
}
if(this.zjr > position)
{
this.zjr = this.zjr + delta;
}
if(this.zjt > position)
{
this.zjt = this.zjt + delta;
}
if(this.zjv > position)
{
this.zjv = this.zjv + delta;
}
if(this.zjx > position)
{
this.zjx = this.zjx + delta;
}
if(this.zjz > position)
{
this.zjz = this.zjz + delta;
}
if(this.zkb > position)
{
this.zkb = this.zkb + delta;
}
if(this.zkd > position)
{
this.zkd = this.zkd + delta;
}
if(this.zkf > position)
{
this.zkf = this.zkf + delta;
}
if(this.zkh > position)
{
this.zkh = this.zkh + delta;
}
if(this.zkj > position)
{
this.zkj = this.zkj + delta;
}
// After zkj the gaps between checked fields vary, so a field next to a shifted one is not
// necessarily shifted.
if(this.zkr > position)
{
this.zkr = this.zkr + delta;
}
if(this.zkx > position)
{
this.zkx = this.zkx + delta;
}
if(this.zkz > position)
{
this.zkz = this.zkz + delta;
}
if(this.zlb > position)
{
this.zlb = this.zlb + delta;
}
if(this.zld > position)
{
this.zld = this.zld + delta;
}
if(this.zlf > position)
{
this.zlf = this.zlf + delta;
}
if(this.zln > position)
{
this.zln = this.zln + delta;
}
if(this.zlr > position)
{
this.zlr = this.zlr + delta;
}
if(this.zlt > position)
{
this.zlt = this.zlt + delta;
}
if(this.zlv > position)
{
this.zlv = this.zlv + delta;
}
if(this.zlx > position)
{
this.zlx = this.zlx + delta;
}
if(this.zlz > position)
{
this.zlz = this.zlz + delta;
}
if(this.zmb > position)
{
this.zmb = this.zmb + delta;
}
if(this.zmf > position)
{
this.zmf = this.zmf + delta;
}
if(this.zmj > position)
{
this.zmj = this.zmj + delta;
}
if(this.zml > position)
{
this.zml = this.zml + delta;
}
if(this.zmp > position)
{
this.zmp = this.zmp + delta;
}
// The checks jump from zmp to znd, and no base-block field between them is shifted.
if(this.znd > position)
{
this.znd = this.znd + delta;
}
if(this.znf > position)
{
this.znf = this.znf + delta;
}
if(this.znj > position)
{
this.znj = this.znj + delta;
}
if(this.znn > position)
{
this.znn = this.znn + delta;
}
if(this.zoh > position)
{
this.zoh = this.zoh + delta;
}
if(this.zoj > position)
{
this.zoj = this.zoj + delta;
}
// zov is the last field shifted. The remaining base-block fields through zoy, and every field of
// the later blocks, keep their values.
if(this.zov > position)
{
this.zov = this.zov + delta;
}
return;
	}
}
