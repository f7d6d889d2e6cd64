/*
 * Serializes one binary record as a fixed sequence of fields and can shift a chosen set of its
 * stored positions. Read and Write go through the same groups in the same order: header, short
 * values, long values, then a base block of offsets. The header value syj then decides which of
 * four extra offset blocks are added. All reads and writes go through StreamHelper.fgg, fgf and
 * fge or through BinaryReader/BinaryWriter directly. The record's only state is its fields: Read
 * fills them, Write emits them, and TableStreamFlag and AdvanceTimers change some of them in
 * between.
 */
using System.IO;

internal class RecordEntry : RecordBase
{
	/// <summary>
	/// Exposes the 512 bit of syn as a bool. Because syn is also read and written as part of the
	/// header, changing this property changes the flags value that Write emits.
	/// </summary>
	public bool TableStreamFlag
	{
		get
		{
			// Masking with 512 and then comparing to 512 is true whenever that single bit is set,
			// whatever the other bits are. For example, syn = 513 gives 513 & 512 = 512, so the
			// result is true; syn = 1 gives 0, so the result is false.
			return (this.syn & 512) == 512;
		}
		set
		{
			if (value)
			{
				// ORing sets only the 512 bit and leaves every other bit of syn as it was, so
				// setting true twice gives the same result as setting it once.
				this.syn |= 512;
				// The early return keeps the clearing mask below from running right after the bit
				// has been set.
				return;
			}
			// 65023 is 65535 minus 512, so the AND clears the 512 bit and keeps the other fifteen
			// low bits. For example, syn = 513 becomes 1.
			this.syn &= 65023;
		}
	}

	/// <summary>
	/// Reads the opening group of the record. The order of these reads is the on-disk order, and
	/// WriteHeader must match it exactly, so fields cannot be reordered here without also
	/// reordering them there.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		this.syi = StreamHelper.fgg(reader);
		// syj is read second, and Read and Write later compare it against 217, 257, 268 and 274 to
		// decide which trailing offset blocks exist. It must therefore hold its final value before
		// the gates are evaluated.
		this.syj = StreamHelper.fgg(reader);
		this.syk = StreamHelper.fgg(reader);
		this.syl = StreamHelper.fgg(reader);
		this.sym = StreamHelper.fgg(reader);
		// syn is the value that TableStreamFlag reads and changes through its 512 bit.
		this.syn = StreamHelper.fgg(reader);
		this.syo = StreamHelper.fgg(reader);
		// From here the reader's own primitives are used instead of StreamHelper. ReadInt32 throws
		// EndOfStreamException if fewer than four bytes remain.
		this.syp = reader.ReadInt32();
		this.syq = reader.ReadByte();
		this.syr = reader.ReadByte();
		// ReadBytes returns a shorter array instead of throwing if the stream ends early. A short
		// sys would then be written back shorter by WriteHeader, so the layout would change on the
		// round trip.
		this.sys = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirrors ReadHeader field for field. Keeping the two in the same order is what lets a record
	/// read by Read come out of Write unchanged.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		StreamHelper.fge(writer, this.syi);
		StreamHelper.fge(writer, this.syj);
		StreamHelper.fge(writer, this.syk);
		StreamHelper.fge(writer, this.syl);
		StreamHelper.fge(writer, this.sym);
		// Writes syn including any change made through TableStreamFlag since the record was read.
		StreamHelper.fge(writer, this.syn);
		StreamHelper.fge(writer, this.syo);
		writer.Write(this.syp);
		writer.Write(this.syq);
		writer.Write(this.syr);
		// Writes every byte of sys, whatever its length. The layout stays fixed only while the
		// array keeps the 12 bytes that ReadHeader takes.
		writer.Write(this.sys);
	}

	/// <summary>
	/// Reads a 26-byte raw block and then one StreamHelper.fgg value. Read calls it between syt and
	/// syw.
	/// </summary>
	private void ReadShortValues(BinaryReader reader)
	{
		// The 26 bytes are kept as an opaque array. Nothing in this class looks inside it, so it
		// passes through unchanged.
		this.syu = reader.ReadBytes(26);
		this.syv = StreamHelper.fgg(reader);
	}

	/// <summary>
	/// Writes the same two items in the same order as ReadShortValues. syu must still be 26 bytes
	/// long to keep the following fields aligned.
	/// </summary>
	private void WriteShortValues(BinaryWriter writer)
	{
		writer.Write(this.syu);
		StreamHelper.fge(writer, this.syv);
	}

	/// <summary>
	/// Reads one fgf value, an 8-byte array, eight Int32 values in sequence and a trailing 44-byte
	/// array. That makes 4 times 8, or 32, bytes of integers between the two raw blocks.
	/// </summary>
	private void ReadLongValues(BinaryReader reader)
	{
		// syx comes through StreamHelper.fgf, the same helper used for all offset blocks, while
		// the values after it use the reader directly.
		this.syx = StreamHelper.fgf(reader);
		this.syy = reader.ReadBytes(8);
		this.syz = reader.ReadInt32();
		this.sza = reader.ReadInt32();
		this.szb = reader.ReadInt32();
		this.szc = reader.ReadInt32();
		this.szd = reader.ReadInt32();
		this.sze = reader.ReadInt32();
		this.szf = reader.ReadInt32();
		this.szg = reader.ReadInt32();
		// ReadBytes(44) may return fewer bytes at the end of the stream. The array length then no
		// longer matches what later fields expect when the record is written.
		this.szh = reader.ReadBytes(44);
	}

	/// <summary>
	/// Writes the long-values group in the same order ReadLongValues reads it. syy and szh are
	/// written at whatever length they currently have.
	/// </summary>
	private void WriteLongValues(BinaryWriter writer)
	{
		StreamHelper.fge(writer, this.syx);
		writer.Write(this.syy);
		writer.Write(this.syz);
		writer.Write(this.sza);
		writer.Write(this.szb);
		writer.Write(this.szc);
		writer.Write(this.szd);
		writer.Write(this.sze);
		writer.Write(this.szf);
		writer.Write(this.szg);
		// The trailing raw block is written last in this group, just before Write emits szi.
		writer.Write(this.szh);
	}

	/// <summary>
	/// Reads the base offset block, which is always present regardless of syj. It consists of 186
	/// consecutive StreamHelper.fgf values, and 44 of them are the ones AdvanceTimers can shift.
	/// </summary>
	private void ReadBaseOffsets(BinaryReader reader)
	{
		// The first field of the block. The order down to tgn is the stored order, and
		// WriteBaseOffsets repeats it exactly.
		this.szj = StreamHelper.fgf(reader);
		this.szk = StreamHelper.fgf(reader);
		this.szl = StreamHelper.fgf(reader);
		this.szm = StreamHelper.fgf(reader);
		this.szn = StreamHelper.fgf(reader);
		this.szo = StreamHelper.fgf(reader);
		this.szp = StreamHelper.fgf(reader);
		this.szq = StreamHelper.fgf(reader);
		this.szr = StreamHelper.fgf(reader);
		this.szs = StreamHelper.fgf(reader);
		this.szt = StreamHelper.fgf(reader);
		this.szu = StreamHelper.fgf(reader);
		this.szv = StreamHelper.fgf(reader);
		this.szw = StreamHelper.fgf(reader);
		this.szx = StreamHelper.fgf(reader);
		this.szy = StreamHelper.fgf(reader);
		this.szz = StreamHelper.fgf(reader);
		this.taa = StreamHelper.fgf(reader);
		this.tab = StreamHelper.fgf(reader);
		this.tac = StreamHelper.fgf(reader);
		this.tad = StreamHelper.fgf(reader);
		this.tae = StreamHelper.fgf(reader);
		this.taf = StreamHelper.fgf(reader);
		this.tah = StreamHelper.fgf(reader);
		this.tai = StreamHelper.fgf(reader);
		this.taj = StreamHelper.fgf(reader);
		this.tak = StreamHelper.fgf(reader);
		this.tal = StreamHelper.fgf(reader);
		this.tam = StreamHelper.fgf(reader);
		this.tan = StreamHelper.fgf(reader);
		this.tao = StreamHelper.fgf(reader);
		this.tap = StreamHelper.fgf(reader);
		this.taq = StreamHelper.fgf(reader);
		this.tar = StreamHelper.fgf(reader);
		this.tas = StreamHelper.fgf(reader);
		this.tat = StreamHelper.fgf(reader);
		this.tau = StreamHelper.fgf(reader);
		this.tav = StreamHelper.fgf(reader);
		this.taw = StreamHelper.fgf(reader);
		this.tax = StreamHelper.fgf(reader);
		this.tay = StreamHelper.fgf(reader);
		this.taz = StreamHelper.fgf(reader);
		this.tba = StreamHelper.fgf(reader);
		this.tbb = StreamHelper.fgf(reader);
		this.tbc = StreamHelper.fgf(reader);
		this.tbd = StreamHelper.fgf(reader);
		this.tbe = StreamHelper.fgf(reader);
		this.tbf = StreamHelper.fgf(reader);
		this.tbg = StreamHelper.fgf(reader);
		this.tbh = StreamHelper.fgf(reader);
		this.tbi = StreamHelper.fgf(reader);
		this.tbj = StreamHelper.fgf(reader);
		this.tbk = StreamHelper.fgf(reader);
		this.tbl = StreamHelper.fgf(reader);
		this.tbm = StreamHelper.fgf(reader);
		this.tbn = StreamHelper.fgf(reader);
		this.tbo = StreamHelper.fgf(reader);
		this.tbp = StreamHelper.fgf(reader);
		this.tbq = StreamHelper.fgf(reader);
		this.tbr = StreamHelper.fgf(reader);
		this.tbs = StreamHelper.fgf(reader);
		this.tbt = StreamHelper.fgf(reader);
		this.tbu = StreamHelper.fgf(reader);
		this.tbv = StreamHelper.fgf(reader);
		this.tbw = StreamHelper.fgf(reader);
		this.tbx = StreamHelper.fgf(reader);
		this.tby = StreamHelper.fgf(reader);
		this.tbz = StreamHelper.fgf(reader);
		this.tca = StreamHelper.fgf(reader);
		this.tcb = StreamHelper.fgf(reader);
		this.tcc = StreamHelper.fgf(reader);
		this.tcd = StreamHelper.fgf(reader);
		this.tce = StreamHelper.fgf(reader);
		this.tcf = StreamHelper.fgf(reader);
		this.tcg = StreamHelper.fgf(reader);
		this.tch = StreamHelper.fgf(reader);
		this.tci = StreamHelper.fgf(reader);
		this.tcj = StreamHelper.fgf(reader);
		this.tck = StreamHelper.fgf(reader);
		this.tcl = StreamHelper.fgf(reader);
		this.tcm = StreamHelper.fgf(reader);
		this.tcn = StreamHelper.fgf(reader);
		this.tco = StreamHelper.fgf(reader);
		this.tcp = StreamHelper.fgf(reader);
		this.tcq = StreamHelper.fgf(reader);
		this.tcr = StreamHelper.fgf(reader);
		this.tcs = StreamHelper.fgf(reader);
		this.tct = StreamHelper.fgf(reader);
		this.tcu = StreamHelper.fgf(reader);
		this.tcv = StreamHelper.fgf(reader);
		this.tcw = StreamHelper.fgf(reader);
		this.tcx = StreamHelper.fgf(reader);
		this.tcy = StreamHelper.fgf(reader);
		this.tcz = StreamHelper.fgf(reader);
		this.tda = StreamHelper.fgf(reader);
		this.tdb = StreamHelper.fgf(reader);
		this.tdc = StreamHelper.fgf(reader);
		this.tdd = StreamHelper.fgf(reader);
		this.tde = StreamHelper.fgf(reader);
		this.tdf = StreamHelper.fgf(reader);
		this.tdg = StreamHelper.fgf(reader);
		this.tdh = StreamHelper.fgf(reader);
		this.tdi = StreamHelper.fgf(reader);
		this.tdj = StreamHelper.fgf(reader);
		this.tdk = StreamHelper.fgf(reader);
		this.tdl = StreamHelper.fgf(reader);
		this.tdm = StreamHelper.fgf(reader);
		this.tdn = StreamHelper.fgf(reader);
		this.tdo = StreamHelper.fgf(reader);
		this.tdp = StreamHelper.fgf(reader);
		this.tdq = StreamHelper.fgf(reader);
		this.tdr = StreamHelper.fgf(reader);
		this.tds = StreamHelper.fgf(reader);
		this.tdt = StreamHelper.fgf(reader);
		this.tdu = StreamHelper.fgf(reader);
		this.tdv = StreamHelper.fgf(reader);
		this.tdw = StreamHelper.fgf(reader);
		this.tdx = StreamHelper.fgf(reader);
		this.tdy = StreamHelper.fgf(reader);
		this.tdz = StreamHelper.fgf(reader);
		this.tea = StreamHelper.fgf(reader);
		this.teb = StreamHelper.fgf(reader);
		this.tec = StreamHelper.fgf(reader);
		this.ted = StreamHelper.fgf(reader);
		this.tee = StreamHelper.fgf(reader);
		this.tef = StreamHelper.fgf(reader);
		this.teg = StreamHelper.fgf(reader);
		this.teh = StreamHelper.fgf(reader);
		this.tei = StreamHelper.fgf(reader);
		this.tej = StreamHelper.fgf(reader);
		this.tek = StreamHelper.fgf(reader);
		this.tel = StreamHelper.fgf(reader);
		this.tem = StreamHelper.fgf(reader);
		this.ten = StreamHelper.fgf(reader);
		this.teo = StreamHelper.fgf(reader);
		this.tep = StreamHelper.fgf(reader);
		this.teq = StreamHelper.fgf(reader);
		this.ter = StreamHelper.fgf(reader);
		this.tes = StreamHelper.fgf(reader);
		this.tet = StreamHelper.fgf(reader);
		this.teu = StreamHelper.fgf(reader);
		this.tev = StreamHelper.fgf(reader);
		this.tew = StreamHelper.fgf(reader);
		this.tex = StreamHelper.fgf(reader);
		this.tey = StreamHelper.fgf(reader);
		this.tez = StreamHelper.fgf(reader);
		this.tfa = StreamHelper.fgf(reader);
		this.tfb = StreamHelper.fgf(reader);
		this.tfc = StreamHelper.fgf(reader);
		this.tfd = StreamHelper.fgf(reader);
		this.tfe = StreamHelper.fgf(reader);
		this.tff = StreamHelper.fgf(reader);
		this.tfg = StreamHelper.fgf(reader);
		this.tfh = StreamHelper.fgf(reader);
		this.tfi = StreamHelper.fgf(reader);
		this.tfj = StreamHelper.fgf(reader);
		this.tfk = StreamHelper.fgf(reader);
		this.tfl = StreamHelper.fgf(reader);
		this.tfm = StreamHelper.fgf(reader);
		this.tfn = StreamHelper.fgf(reader);
		this.tfo = StreamHelper.fgf(reader);
		this.tfp = StreamHelper.fgf(reader);
		this.tfq = StreamHelper.fgf(reader);
		this.tfr = StreamHelper.fgf(reader);
		this.tfs = StreamHelper.fgf(reader);
		this.tft = StreamHelper.fgf(reader);
		this.tfu = StreamHelper.fgf(reader);
		this.tfv = StreamHelper.fgf(reader);
		this.tfw = StreamHelper.fgf(reader);
		this.tfx = StreamHelper.fgf(reader);
		this.tfy = StreamHelper.fgf(reader);
		this.tfz = StreamHelper.fgf(reader);
		this.tga = StreamHelper.fgf(reader);
		this.tgb = StreamHelper.fgf(reader);
		this.tgc = StreamHelper.fgf(reader);
		this.tgd = StreamHelper.fgf(reader);
		this.tge = StreamHelper.fgf(reader);
		this.tgf = StreamHelper.fgf(reader);
		this.tgg = StreamHelper.fgf(reader);
		this.tgh = StreamHelper.fgf(reader);
		this.tgi = StreamHelper.fgf(reader);
		this.tgj = StreamHelper.fgf(reader);
		this.tgk = StreamHelper.fgf(reader);
		this.tgl = StreamHelper.fgf(reader);
		this.tgm = StreamHelper.fgf(reader);
		this.tgn = StreamHelper.fgf(reader);
	}

	/// <summary>
	/// Writes the 186 base offsets in the order ReadBaseOffsets read them. A shift applied by
	/// AdvanceTimers ends up in the output here.
	/// </summary>
	private void WriteBaseOffsets(BinaryWriter writer)
	{
		// Each value goes through StreamHelper.fge, the counterpart used throughout this class for
		// values read with fgf.
		StreamHelper.fge(writer, this.szj);
		StreamHelper.fge(writer, this.szk);
		StreamHelper.fge(writer, this.szl);
		StreamHelper.fge(writer, this.szm);
		StreamHelper.fge(writer, this.szn);
		StreamHelper.fge(writer, this.szo);
		StreamHelper.fge(writer, this.szp);
		StreamHelper.fge(writer, this.szq);
		StreamHelper.fge(writer, this.szr);
		StreamHelper.fge(writer, this.szs);
		StreamHelper.fge(writer, this.szt);
		StreamHelper.fge(writer, this.szu);
		StreamHelper.fge(writer, this.szv);
		StreamHelper.fge(writer, this.szw);
		StreamHelper.fge(writer, this.szx);
		StreamHelper.fge(writer, this.szy);
		StreamHelper.fge(writer, this.szz);
		StreamHelper.fge(writer, this.taa);
		StreamHelper.fge(writer, this.tab);
		StreamHelper.fge(writer, this.tac);
		StreamHelper.fge(writer, this.tad);
		StreamHelper.fge(writer, this.tae);
		StreamHelper.fge(writer, this.taf);
		StreamHelper.fge(writer, this.tah);
		StreamHelper.fge(writer, this.tai);
		StreamHelper.fge(writer, this.taj);
		StreamHelper.fge(writer, this.tak);
		StreamHelper.fge(writer, this.tal);
		StreamHelper.fge(writer, this.tam);
		StreamHelper.fge(writer, this.tan);
		StreamHelper.fge(writer, this.tao);
		StreamHelper.fge(writer, this.tap);
		StreamHelper.fge(writer, this.taq);
		StreamHelper.fge(writer, this.tar);
		StreamHelper.fge(writer, this.tas);
		StreamHelper.fge(writer, this.tat);
		StreamHelper.fge(writer, this.tau);
		StreamHelper.fge(writer, this.tav);
		StreamHelper.fge(writer, this.taw);
		StreamHelper.fge(writer, this.tax);
		StreamHelper.fge(writer, this.tay);
		StreamHelper.fge(writer, this.taz);
		StreamHelper.fge(writer, this.tba);
		StreamHelper.fge(writer, this.tbb);
		StreamHelper.fge(writer, this.tbc);
		StreamHelper.fge(writer, this.tbd);
		StreamHelper.fge(writer, this.tbe);
		StreamHelper.fge(writer, this.tbf);
		StreamHelper.fge(writer, this.tbg);
		StreamHelper.fge(writer, this.tbh);
		StreamHelper.fge(writer, this.tbi);
		StreamHelper.fge(writer, this.tbj);
		StreamHelper.fge(writer, this.tbk);
		StreamHelper.fge(writer, this.tbl);
		StreamHelper.fge(writer, this.tbm);
		StreamHelper.fge(writer, this.tbn);
		StreamHelper.fge(writer, this.tbo);
		StreamHelper.fge(writer, this.tbp);
		StreamHelper.fge(writer, this.tbq);
		StreamHelper.fge(writer, this.tbr);
		StreamHelper.fge(writer, this.tbs);
		StreamHelper.fge(writer, this.tbt);
		StreamHelper.fge(writer, this.tbu);
		StreamHelper.fge(writer, this.tbv);
		StreamHelper.fge(writer, this.tbw);
		StreamHelper.fge(writer, this.tbx);
		StreamHelper.fge(writer, this.tby);
		StreamHelper.fge(writer, this.tbz);
		StreamHelper.fge(writer, this.tca);
		StreamHelper.fge(writer, this.tcb);
		StreamHelper.fge(writer, this.tcc);
		StreamHelper.fge(writer, this.tcd);
		StreamHelper.fge(writer, this.tce);
		StreamHelper.fge(writer, this.tcf);
		StreamHelper.fge(writer, this.tcg);
		StreamHelper.fge(writer, this.tch);
		StreamHelper.fge(writer, this.tci);
		StreamHelper.fge(writer, this.tcj);
		StreamHelper.fge(writer, this.tck);
		StreamHelper.fge(writer, this.tcl);
		StreamHelper.fge(writer, this.tcm);
		StreamHelper.fge(writer, this.tcn);
		StreamHelper.fge(writer, this.tco);
		StreamHelper.fge(writer, this.tcp);
		StreamHelper.fge(writer, this.tcq);
		StreamHelper.fge(writer, this.tcr);
		StreamHelper.fge(writer, this.tcs);
		StreamHelper.fge(writer, this.tct);
		StreamHelper.fge(writer, this.tcu);
		StreamHelper.fge(writer, this.tcv);
		StreamHelper.fge(writer, this.tcw);
		StreamHelper.fge(writer, this.tcx);
		StreamHelper.fge(writer, this.tcy);
		StreamHelper.fge(writer, this.tcz);
		StreamHelper.fge(writer, this.tda);
		StreamHelper.fge(writer, this.tdb);
		StreamHelper.fge(writer, this.tdc);
		StreamHelper.fge(writer, this.tdd);
		StreamHelper.fge(writer, this.tde);
		StreamHelper.fge(writer, this.tdf);
		StreamHelper.fge(writer, this.tdg);
		StreamHelper.fge(writer, this.tdh);
		StreamHelper.fge(writer, this.tdi);
		StreamHelper.fge(writer, this.tdj);
		StreamHelper.fge(writer, this.tdk);
		StreamHelper.fge(writer, this.tdl);
		StreamHelper.fge(writer, this.tdm);
		StreamHelper.fge(writer, this.tdn);
		StreamHelper.fge(writer, this.tdo);
		StreamHelper.fge(writer, this.tdp);
		StreamHelper.fge(writer, this.tdq);
		StreamHelper.fge(writer, this.tdr);
		StreamHelper.fge(writer, this.tds);
		StreamHelper.fge(writer, this.tdt);
		StreamHelper.fge(writer, this.tdu);
		StreamHelper.fge(writer, this.tdv);
		StreamHelper.fge(writer, this.tdw);
		StreamHelper.fge(writer, this.tdx);
		StreamHelper.fge(writer, this.tdy);
		StreamHelper.fge(writer, this.tdz);
		StreamHelper.fge(writer, this.tea);
		StreamHelper.fge(writer, this.teb);
		StreamHelper.fge(writer, this.tec);
		StreamHelper.fge(writer, this.ted);
		StreamHelper.fge(writer, this.tee);
		StreamHelper.fge(writer, this.tef);
		StreamHelper.fge(writer, this.teg);
		StreamHelper.fge(writer, this.teh);
		StreamHelper.fge(writer, this.tei);
		StreamHelper.fge(writer, this.tej);
		StreamHelper.fge(writer, this.tek);
		StreamHelper.fge(writer, this.tel);
		StreamHelper.fge(writer, this.tem);
		StreamHelper.fge(writer, this.ten);
		StreamHelper.fge(writer, this.teo);
		StreamHelper.fge(writer, this.tep);
		StreamHelper.fge(writer, this.teq);
		StreamHelper.fge(writer, this.ter);
		StreamHelper.fge(writer, this.tes);
		StreamHelper.fge(writer, this.tet);
		StreamHelper.fge(writer, this.teu);
		StreamHelper.fge(writer, this.tev);
		StreamHelper.fge(writer, this.tew);
		StreamHelper.fge(writer, this.tex);
		StreamHelper.fge(writer, this.tey);
		StreamHelper.fge(writer, this.tez);
		StreamHelper.fge(writer, this.tfa);
		StreamHelper.fge(writer, this.tfb);
		StreamHelper.fge(writer, this.tfc);
		StreamHelper.fge(writer, this.tfd);
		StreamHelper.fge(writer, this.tfe);
		StreamHelper.fge(writer, this.tff);
		StreamHelper.fge(writer, this.tfg);
		StreamHelper.fge(writer, this.tfh);
		StreamHelper.fge(writer, this.tfi);
		StreamHelper.fge(writer, this.tfj);
		StreamHelper.fge(writer, this.tfk);
		StreamHelper.fge(writer, this.tfl);
		StreamHelper.fge(writer, this.tfm);
		StreamHelper.fge(writer, this.tfn);
		StreamHelper.fge(writer, this.tfo);
		StreamHelper.fge(writer, this.tfp);
		StreamHelper.fge(writer, this.tfq);
		StreamHelper.fge(writer, this.tfr);
		StreamHelper.fge(writer, this.tfs);
		StreamHelper.fge(writer, this.tft);
		StreamHelper.fge(writer, this.tfu);
		StreamHelper.fge(writer, this.tfv);
		StreamHelper.fge(writer, this.tfw);
		StreamHelper.fge(writer, this.tfx);
		StreamHelper.fge(writer, this.tfy);
		StreamHelper.fge(writer, this.tfz);
		StreamHelper.fge(writer, this.tga);
		StreamHelper.fge(writer, this.tgb);
		StreamHelper.fge(writer, this.tgc);
		StreamHelper.fge(writer, this.tgd);
		StreamHelper.fge(writer, this.tge);
		StreamHelper.fge(writer, this.tgf);
		StreamHelper.fge(writer, this.tgg);
		StreamHelper.fge(writer, this.tgh);
		StreamHelper.fge(writer, this.tgi);
		StreamHelper.fge(writer, this.tgj);
		StreamHelper.fge(writer, this.tgk);
		StreamHelper.fge(writer, this.tgl);
		StreamHelper.fge(writer, this.tgm);
		StreamHelper.fge(writer, this.tgn);
	}

	/// <summary>
	/// Reads 30 further fgf values. Read calls it only when syj is at least 217.
	/// </summary>
	private void ReadOffsetsV217(BinaryReader reader)
	{
		this.tgo = StreamHelper.fgf(reader);
		this.tgp = StreamHelper.fgf(reader);
		this.tgq = StreamHelper.fgf(reader);
		this.tgr = StreamHelper.fgf(reader);
		this.tgs = StreamHelper.fgf(reader);
		this.tgu = StreamHelper.fgf(reader);
		this.tgv = StreamHelper.fgf(reader);
		this.tgw = StreamHelper.fgf(reader);
		this.tgx = StreamHelper.fgf(reader);
		this.tgy = StreamHelper.fgf(reader);
		this.tgz = StreamHelper.fgf(reader);
		this.tha = StreamHelper.fgf(reader);
		this.thb = StreamHelper.fgf(reader);
		this.thc = StreamHelper.fgf(reader);
		this.thd = StreamHelper.fgf(reader);
		this.the = StreamHelper.fgf(reader);
		this.thf = StreamHelper.fgf(reader);
		this.thg = StreamHelper.fgf(reader);
		this.thh = StreamHelper.fgf(reader);
		this.thi = StreamHelper.fgf(reader);
		this.thj = StreamHelper.fgf(reader);
		this.thk = StreamHelper.fgf(reader);
		this.thl = StreamHelper.fgf(reader);
		this.thm = StreamHelper.fgf(reader);
		this.thn = StreamHelper.fgf(reader);
		this.tho = StreamHelper.fgf(reader);
		this.thp = StreamHelper.fgf(reader);
		this.thq = StreamHelper.fgf(reader);
		this.thr = StreamHelper.fgf(reader);
		this.ths = StreamHelper.fgf(reader);
	}

	/// <summary>
	/// Writes the 30 values of ReadOffsetsV217 in the same order. Write calls it under the same syj
	/// test, so a record read and written with an unchanged syj keeps its size.
	/// </summary>
	private void WriteOffsetsV217(BinaryWriter writer)
	{
		StreamHelper.fge(writer, this.tgo);
		StreamHelper.fge(writer, this.tgp);
		StreamHelper.fge(writer, this.tgq);
		StreamHelper.fge(writer, this.tgr);
		StreamHelper.fge(writer, this.tgs);
		StreamHelper.fge(writer, this.tgu);
		StreamHelper.fge(writer, this.tgv);
		StreamHelper.fge(writer, this.tgw);
		StreamHelper.fge(writer, this.tgx);
		StreamHelper.fge(writer, this.tgy);
		StreamHelper.fge(writer, this.tgz);
		StreamHelper.fge(writer, this.tha);
		StreamHelper.fge(writer, this.thb);
		StreamHelper.fge(writer, this.thc);
		StreamHelper.fge(writer, this.thd);
		StreamHelper.fge(writer, this.the);
		StreamHelper.fge(writer, this.thf);
		StreamHelper.fge(writer, this.thg);
		StreamHelper.fge(writer, this.thh);
		StreamHelper.fge(writer, this.thi);
		StreamHelper.fge(writer, this.thj);
		StreamHelper.fge(writer, this.thk);
		StreamHelper.fge(writer, this.thl);
		StreamHelper.fge(writer, this.thm);
		StreamHelper.fge(writer, this.thn);
		StreamHelper.fge(writer, this.tho);
		StreamHelper.fge(writer, this.thp);
		StreamHelper.fge(writer, this.thq);
		StreamHelper.fge(writer, this.thr);
		StreamHelper.fge(writer, this.ths);
	}

	/// <summary>
	/// Reads 56 fgf values. Read calls it when syj is at least 257, which by then also means the
	/// 217 block has been read.
	/// </summary>
	private void ReadOffsetsV257(BinaryReader reader)
	{
		this.tht = StreamHelper.fgf(reader);
		this.thu = StreamHelper.fgf(reader);
		this.thv = StreamHelper.fgf(reader);
		this.thw = StreamHelper.fgf(reader);
		this.thx = StreamHelper.fgf(reader);
		this.thy = StreamHelper.fgf(reader);
		this.thz = StreamHelper.fgf(reader);
		this.tia = StreamHelper.fgf(reader);
		this.tib = StreamHelper.fgf(reader);
		this.tic = StreamHelper.fgf(reader);
		this.tid = StreamHelper.fgf(reader);
		this.tie = StreamHelper.fgf(reader);
		this.tif = StreamHelper.fgf(reader);
		this.tig = StreamHelper.fgf(reader);
		this.tih = StreamHelper.fgf(reader);
		this.tii = StreamHelper.fgf(reader);
		this.tij = StreamHelper.fgf(reader);
		this.tik = StreamHelper.fgf(reader);
		this.til = StreamHelper.fgf(reader);
		this.tim = StreamHelper.fgf(reader);
		this.tin = StreamHelper.fgf(reader);
		this.tio = StreamHelper.fgf(reader);
		this.tip = StreamHelper.fgf(reader);
		this.tiq = StreamHelper.fgf(reader);
		this.tir = StreamHelper.fgf(reader);
		this.tis = StreamHelper.fgf(reader);
		this.tit = StreamHelper.fgf(reader);
		this.tiu = StreamHelper.fgf(reader);
		this.tiv = StreamHelper.fgf(reader);
		this.tiw = StreamHelper.fgf(reader);
		this.tix = StreamHelper.fgf(reader);
		this.tiy = StreamHelper.fgf(reader);
		this.tiz = StreamHelper.fgf(reader);
		this.tja = StreamHelper.fgf(reader);
		this.tjb = StreamHelper.fgf(reader);
		this.tjc = StreamHelper.fgf(reader);
		this.tjd = StreamHelper.fgf(reader);
		this.tje = StreamHelper.fgf(reader);
		this.tjf = StreamHelper.fgf(reader);
		this.tjg = StreamHelper.fgf(reader);
		this.tjh = StreamHelper.fgf(reader);
		this.tji = StreamHelper.fgf(reader);
		this.tjj = StreamHelper.fgf(reader);
		this.tjk = StreamHelper.fgf(reader);
		this.tjl = StreamHelper.fgf(reader);
		this.tjm = StreamHelper.fgf(reader);
		this.tjn = StreamHelper.fgf(reader);
		this.tjo = StreamHelper.fgf(reader);
		this.tjp = StreamHelper.fgf(reader);
		this.tjq = StreamHelper.fgf(reader);
		this.tjr = StreamHelper.fgf(reader);
		this.tjs = StreamHelper.fgf(reader);
		this.tjt = StreamHelper.fgf(reader);
		this.tju = StreamHelper.fgf(reader);
		this.tjv = StreamHelper.fgf(reader);
		this.tjw = StreamHelper.fgf(reader);
	}

	/// <summary>
	/// Writes the 56 values read by ReadOffsetsV257 in the same order. It runs only under the same
	/// syj test in Write.
	/// </summary>
	private void WriteOffsetsV257(BinaryWriter writer)
	{
		StreamHelper.fge(writer, this.tht);
		StreamHelper.fge(writer, this.thu);
		StreamHelper.fge(writer, this.thv);
		StreamHelper.fge(writer, this.thw);
		StreamHelper.fge(writer, this.thx);
		StreamHelper.fge(writer, this.thy);
		StreamHelper.fge(writer, this.thz);
		StreamHelper.fge(writer, this.tia);
		StreamHelper.fge(writer, this.tib);
		StreamHelper.fge(writer, this.tic);
		StreamHelper.fge(writer, this.tid);
		StreamHelper.fge(writer, this.tie);
		StreamHelper.fge(writer, this.tif);
		StreamHelper.fge(writer, this.tig);
		StreamHelper.fge(writer, this.tih);
		StreamHelper.fge(writer, this.tii);
		StreamHelper.fge(writer, this.tij);
		StreamHelper.fge(writer, this.tik);
		StreamHelper.fge(writer, this.til);
		StreamHelper.fge(writer, this.tim);
		StreamHelper.fge(writer, this.tin);
		StreamHelper.fge(writer, this.tio);
		StreamHelper.fge(writer, this.tip);
		StreamHelper.fge(writer, this.tiq);
		StreamHelper.fge(writer, this.tir);
		StreamHelper.fge(writer, this.tis);
		StreamHelper.fge(writer, this.tit);
		StreamHelper.fge(writer, this.tiu);
		StreamHelper.fge(writer, this.tiv);
		StreamHelper.fge(writer, this.tiw);
		StreamHelper.fge(writer, this.tix);
		StreamHelper.fge(writer, this.tiy);
		StreamHelper.fge(writer, this.tiz);
		StreamHelper.fge(writer, this.tja);
		StreamHelper.fge(writer, this.tjb);
		StreamHelper.fge(writer, this.tjc);
		StreamHelper.fge(writer, this.tjd);
		StreamHelper.fge(writer, this.tje);
		StreamHelper.fge(writer, this.tjf);
		StreamHelper.fge(writer, this.tjg);
		StreamHelper.fge(writer, this.tjh);
		StreamHelper.fge(writer, this.tji);
		StreamHelper.fge(writer, this.tjj);
		StreamHelper.fge(writer, this.tjk);
		StreamHelper.fge(writer, this.tjl);
		StreamHelper.fge(writer, this.tjm);
		StreamHelper.fge(writer, this.tjn);
		StreamHelper.fge(writer, this.tjo);
		StreamHelper.fge(writer, this.tjp);
		StreamHelper.fge(writer, this.tjq);
		StreamHelper.fge(writer, this.tjr);
		StreamHelper.fge(writer, this.tjs);
		StreamHelper.fge(writer, this.tjt);
		StreamHelper.fge(writer, this.tju);
		StreamHelper.fge(writer, this.tjv);
		StreamHelper.fge(writer, this.tjw);
	}

	/// <summary>
	/// Reads 56 more fgf values, gated on syj being at least 268. The field privirel sits in the
	/// middle of the sequence and takes part like any other.
	/// </summary>
	private void ReadOffsetsV268(BinaryReader reader)
	{
		this.tjx = StreamHelper.fgf(reader);
		this.tjy = StreamHelper.fgf(reader);
		this.tjz = StreamHelper.fgf(reader);
		this.tka = StreamHelper.fgf(reader);
		this.tkb = StreamHelper.fgf(reader);
		this.tkc = StreamHelper.fgf(reader);
		this.tkd = StreamHelper.fgf(reader);
		this.tke = StreamHelper.fgf(reader);
		this.tkf = StreamHelper.fgf(reader);
		this.tkg = StreamHelper.fgf(reader);
		this.tkh = StreamHelper.fgf(reader);
		this.tki = StreamHelper.fgf(reader);
		this.tkj = StreamHelper.fgf(reader);
		this.tkk = StreamHelper.fgf(reader);
		this.tkl = StreamHelper.fgf(reader);
		this.tkm = StreamHelper.fgf(reader);
		this.privirel = StreamHelper.fgf(reader);
		this.tko = StreamHelper.fgf(reader);
		this.tkp = StreamHelper.fgf(reader);
		this.tkq = StreamHelper.fgf(reader);
		this.tkr = StreamHelper.fgf(reader);
		this.tks = StreamHelper.fgf(reader);
		this.tkt = StreamHelper.fgf(reader);
		this.tku = StreamHelper.fgf(reader);
		this.tkv = StreamHelper.fgf(reader);
		this.tkw = StreamHelper.fgf(reader);
		this.tkx = StreamHelper.fgf(reader);
		this.tky = StreamHelper.fgf(reader);
		this.tkz = StreamHelper.fgf(reader);
		this.tla = StreamHelper.fgf(reader);
		this.tlb = StreamHelper.fgf(reader);
		this.tlc = StreamHelper.fgf(reader);
		this.tld = StreamHelper.fgf(reader);
		this.tle = StreamHelper.fgf(reader);
		this.tlf = StreamHelper.fgf(reader);
		this.tlg = StreamHelper.fgf(reader);
		this.tlh = StreamHelper.fgf(reader);
		this.tli = StreamHelper.fgf(reader);
		this.tlj = StreamHelper.fgf(reader);
		this.tlk = StreamHelper.fgf(reader);
		this.tll = StreamHelper.fgf(reader);
		this.tlm = StreamHelper.fgf(reader);
		this.tln = StreamHelper.fgf(reader);
		this.tlo = StreamHelper.fgf(reader);
		this.tlp = StreamHelper.fgf(reader);
		this.tlq = StreamHelper.fgf(reader);
		this.tlr = StreamHelper.fgf(reader);
		this.tls = StreamHelper.fgf(reader);
		this.tlt = StreamHelper.fgf(reader);
		this.tlu = StreamHelper.fgf(reader);
		this.tlv = StreamHelper.fgf(reader);
		this.tlw = StreamHelper.fgf(reader);
		this.tlx = StreamHelper.fgf(reader);
		this.tly = StreamHelper.fgf(reader);
		this.tlz = StreamHelper.fgf(reader);
		this.tma = StreamHelper.fgf(reader);
	}

	/// <summary>
	/// Writes the 56 values of ReadOffsetsV268 in stored order, including privirel at the same
	/// position.
	/// </summary>
	private void WriteOffsetsV268(BinaryWriter writer)
	{
		StreamHelper.fge(writer, this.tjx);
		StreamHelper.fge(writer, this.tjy);
		StreamHelper.fge(writer, this.tjz);
		StreamHelper.fge(writer, this.tka);
		StreamHelper.fge(writer, this.tkb);
		StreamHelper.fge(writer, this.tkc);
		StreamHelper.fge(writer, this.tkd);
		StreamHelper.fge(writer, this.tke);
		StreamHelper.fge(writer, this.tkf);
		StreamHelper.fge(writer, this.tkg);
		StreamHelper.fge(writer, this.tkh);
		StreamHelper.fge(writer, this.tki);
		StreamHelper.fge(writer, this.tkj);
		StreamHelper.fge(writer, this.tkk);
		StreamHelper.fge(writer, this.tkl);
		StreamHelper.fge(writer, this.tkm);
		StreamHelper.fge(writer, this.privirel);
		StreamHelper.fge(writer, this.tko);
		StreamHelper.fge(writer, this.tkp);
		StreamHelper.fge(writer, this.tkq);
		StreamHelper.fge(writer, this.tkr);
		StreamHelper.fge(writer, this.tks);
		StreamHelper.fge(writer, this.tkt);
		StreamHelper.fge(writer, this.tku);
		StreamHelper.fge(writer, this.tkv);
		StreamHelper.fge(writer, this.tkw);
		StreamHelper.fge(writer, this.tkx);
		StreamHelper.fge(writer, this.tky);
		StreamHelper.fge(writer, this.tkz);
		StreamHelper.fge(writer, this.tla);
		StreamHelper.fge(writer, this.tlb);
		StreamHelper.fge(writer, this.tlc);
		StreamHelper.fge(writer, this.tld);
		StreamHelper.fge(writer, this.tle);
		StreamHelper.fge(writer, this.tlf);
		StreamHelper.fge(writer, this.tlg);
		StreamHelper.fge(writer, this.tlh);
		StreamHelper.fge(writer, this.tli);
		StreamHelper.fge(writer, this.tlj);
		StreamHelper.fge(writer, this.tlk);
		StreamHelper.fge(writer, this.tll);
		StreamHelper.fge(writer, this.tlm);
		StreamHelper.fge(writer, this.tln);
		StreamHelper.fge(writer, this.tlo);
		StreamHelper.fge(writer, this.tlp);
		StreamHelper.fge(writer, this.tlq);
		StreamHelper.fge(writer, this.tlr);
		StreamHelper.fge(writer, this.tls);
		StreamHelper.fge(writer, this.tlt);
		StreamHelper.fge(writer, this.tlu);
		StreamHelper.fge(writer, this.tlv);
		StreamHelper.fge(writer, this.tlw);
		StreamHelper.fge(writer, this.tlx);
		StreamHelper.fge(writer, this.tly);
		StreamHelper.fge(writer, this.tlz);
		StreamHelper.fge(writer, this.tma);
	}

	/// <summary>
	/// The last optional block is kept as 152 raw bytes and not as separate values. It is present
	/// when syj is at least 274.
	/// </summary>
	private void ReadOffsetsV274(BinaryReader reader)
	{
		// As with the other raw blocks, a stream that ends early yields a shorter tmb and so a
		// shorter record on write.
		this.tmb = reader.ReadBytes(152);
	}

	private void WriteOffsetsV274(BinaryWriter writer)
	{
		// Writes tmb at whatever length it currently has. Only a 152-byte array keeps the block
		// the same size ReadOffsetsV274 expects.
		writer.Write(this.tmb);
	}

	/// <summary>
	/// Drives the full decode: the fixed groups first, then the optional blocks. The inline reads
	/// of syt, syw and szi sit between the helper methods, so the helpers cannot be called in a
	/// different order.
	/// </summary>
	protected override void Read(BinaryReader reader)
	{
		this.ReadHeader(reader);
		// syt is read between the header and the short values. Write emits it at the same point.
		this.syt = StreamHelper.fgg(reader);
		this.ReadShortValues(reader);
		// syw separates the short-values group from the long-values group.
		this.syw = StreamHelper.fgg(reader);
		this.ReadLongValues(reader);
		// szi is the last fixed value before the base offsets.
		this.szi = StreamHelper.fgg(reader);
		this.ReadBaseOffsets(reader);
		// The gates are cumulative, not exclusive. For example, syj = 260 passes the 217 and 257
		// tests and fails 268 and 274, so two extra blocks are read: 30 plus 56 values after the
		// base block.
		if (this.syj >= 217)
		{
			this.ReadOffsetsV217(reader);
		}
		// Blocks are read in ascending threshold order, and that order is also their order in the
		// stream. Testing 257 before 217 would place the blocks wrongly.
		if (this.syj >= 257)
		{
			this.ReadOffsetsV257(reader);
		}
		if (this.syj >= 268)
		{
			this.ReadOffsetsV268(reader);
		}
		// With syj at 274 or more, all four extra blocks are read, ending with the 152 raw bytes.
		if (this.syj >= 274)
		{
			this.ReadOffsetsV274(reader);
		}
	}

	/// <summary>
	/// Encodes the record as the exact mirror of Read. Because the gates depend on the current syj,
	/// changing syj before writing adds or drops whole trailing blocks.
	/// </summary>
	protected override void Write(BinaryWriter writer)
	{
		// The header goes out first, including syj. A reader of the output therefore sees the same
		// threshold value that decides the blocks written below.
		this.WriteHeader(writer);
		StreamHelper.fge(writer, this.syt);
		this.WriteShortValues(writer);
		StreamHelper.fge(writer, this.syw);
		this.WriteLongValues(writer);
		StreamHelper.fge(writer, this.szi);
		this.WriteBaseOffsets(writer);
		// Uses the same cumulative thresholds as Read. For example, syj = 217 writes only the V217
		// block after the base offsets, and syj = 216 writes none.
		if (this.syj >= 217)
		{
			this.WriteOffsetsV217(writer);
		}
		if (this.syj >= 257)
		{
			this.WriteOffsetsV257(writer);
		}
		if (this.syj >= 268)
		{
			this.WriteOffsetsV268(writer);
		}
		// The raw 152-byte block is emitted last, and only when syj is at least 274.
		if (this.syj >= 274)
		{
			this.WriteOffsetsV274(writer);
		}
	}

	/// <summary>
	/// Moves 44 of the base offsets by delta when they lie strictly after position. Each field is
	/// tested against position independently, so the order of the checks does not matter. None of
	/// the fields from the V217, V257, V268 or V274 blocks are touched. A negative delta moves the
	/// selected values back instead of forward.
	/// </summary>
	public void AdvanceTimers(long position, long delta)
	{
		// The comparison is strict. With position = 100 and delta = 20, tak = 150 becomes 170,
		// while tak = 100 or lower stays unchanged.
		if (this.tak > position)
		{
			// The adjusted value stays in the field and only reaches the output when Write later
			// calls WriteBaseOffsets.
			this.tak += delta;
		}
		if (this.tdg > position)
		{
			this.tdg += delta;
		}
		if (this.taw > position)
		{
			this.taw += delta;
		}
		if (this.tdc > position)
		{
			this.tdc += delta;
		}
		if (this.tau > position)
		{
			this.tau += delta;
		}
		if (this.tas > position)
		{
			this.tas += delta;
		}
		if (this.tdy > position)
		{
			this.tdy += delta;
		}
		if (this.tay > position)
		{
			this.tay += delta;
		}
		if (this.taq > position)
		{
			this.taq += delta;
		}
		if (this.tdu > position)
		{
			this.tdu += delta;
		}
		if (this.tfy > position)
		{
			this.tfy += delta;
		}
		if (this.tcq > position)
		{
			this.tcq += delta;
		}
		if (this.tcs > position)
		{
			this.tcs += delta;
		}
		if (this.tbc > position)
		{
			this.tbc += delta;
		}
		if (this.tbe > position)
		{
			this.tbe += delta;
		}
		if (this.tdq > position)
		{
			this.tdq += delta;
		}
		if (this.tco > position)
		{
			this.tco += delta;
		}
		if (this.tcm > position)
		{
			this.tcm += delta;
		}
		if (this.tcg > position)
		{
			this.tcg += delta;
		}
		if (this.tba > position)
		{
			this.tba += delta;
		}
		if (this.tes > position)
		{
			this.tes += delta;
		}
		if (this.tee > position)
		{
			this.tee += delta;
		}
		if (this.tdo > position)
		{
			this.tdo += delta;
		}
		if (this.tfc > position)
		{
			this.tfc += delta;
		}
		if (this.tfw > position)
		{
			this.tfw += delta;
		}
		if (this.tdm > position)
		{
			this.tdm += delta;
		}
		if (this.tdk > position)
		{
			this.tdk += delta;
		}
		if (this.tey > position)
		{
			this.tey += delta;
		}
		if (this.tgk > position)
		{
			this.tgk += delta;
		}
		if (this.tbg > position)
		{
			this.tbg += delta;
		}
		if (this.teu > position)
		{
			this.teu += delta;
		}
		if (this.tea > position)
		{
			this.tea += delta;
		}
		if (this.tbm > position)
		{
			this.tbm += delta;
		}
		if (this.tbq > position)
		{
			this.tbq += delta;
		}
		if (this.tbo > position)
		{
			this.tbo += delta;
		}
		if (this.tbk > position)
		{
			this.tbk += delta;
		}
		if (this.tbs > position)
		{
			this.tbs += delta;
		}
		if (this.tby > position)
		{
			this.tby += delta;
		}
		if (this.tcu > position)
		{
			this.tcu += delta;
		}
		if (this.tdi > position)
		{
			this.tdi += delta;
		}
		if (this.tao > position)
		{
			this.tao += delta;
		}
		if (this.tbu > position)
		{
			this.tbu += delta;
		}
		if (this.tbw > position)
		{
			this.tbw += delta;
		}
		// tbi is the last of the 44 fields checked. Any other field must be added to this list to
		// be moved by AdvanceTimers.
		if (this.tbi > position)
		{
			this.tbi += delta;
		}
	}
}
