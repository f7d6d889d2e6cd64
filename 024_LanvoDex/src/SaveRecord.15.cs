/*
 * Reads and writes one binary header record, keeping each value it reads in a field so the same
 * layout can be written back. ReadContent and WriteContent walk the same sequence. First come a
 * fixed header, a short block, a long block and a large offset section, with a single value
 * between each pair. Then up to four optional sections follow, chosen by comparing the header
 * value rif against rising thresholds. The writer tests the same rif field, so a record that is
 * read and then written keeps the same set of sections. IsTable1Stream exposes one bit of the flag
 * field rij, and AdvanceCounters adds a delta to a fixed set of stored positions that lie past a
 * given point.
 */
using System.IO;

/// <summary>
/// Binary header record whose trailing sections depend on the stored format version.
/// </summary>
internal partial class SaveRecord : RecordBase
{
	#region 属性

	/// <summary>
	/// Gets or sets the flag bit 0x0200 of the header flags.
	/// </summary>
	public bool IsTable1Stream
	{
		// The getter masks rij with 512 (0x0200) and compares the result against the mask, so no
		// other bit affects the answer; e.g. rij 0x0403 gives 0x0000 and so false, while 0x0603
		// gives 0x0200 and so true.
		get
		{
			return (rij & 512) == 512;
		}
		set
		{
			// Setting the flag ORs 512 into rij and leaves every other bit as it was.
			if (value)
			{
				rij |= 512;
				// This return stops the clearing step below from running right after the bit has
				// been set.
				return;
			}
			// 65023 is 0xFDFF, the 16-bit mask with only bit 0x0200 cleared, so ANDing with it
			// turns the flag off and keeps the other low 16 bits; e.g. 0x0603 becomes 0x0403.
			rij &= 65023;
		}
	}

	#endregion

	#region 构造函数

	/// <summary>
	/// Initializes a new instance of the <see cref="SaveRecord" /> class.
	/// </summary>
	public SaveRecord()
	{
	}

	#endregion

	#region 读写

	/// <summary>
	/// Reads the record, including the sections present for its version.
	/// </summary>
	/// <param name="reader">The source reader.</param>
	protected override void ReadContent(BinaryReader reader)
	{
		// ReadHeader fills rif, and the version tests below read it, so the header has to come
		// first. Each step consumes exactly the bytes the matching step in WriteContent produces.
		// Reordering a call here without the same change there shifts every later field.
		ReadHeader(reader);
		// A single value sits between the header and the short block. It is read through fbr like
		// the header values and written back by fbp at the same point.
		rip = FieldCodec.fbr(reader);
		ReadShortBlock(reader);
		// A second single fbr value sits between the short and long blocks.
		ris = FieldCodec.fbr(reader);
		ReadLongBlock(reader);
		// A third single value precedes the offset sections and, like the blocks before it, is
		// read whatever rif holds.
		rje = FieldCodec.fbr(reader);
		// ReadOffsets97 runs at every version; only the four sections after it depend on rif.
		ReadOffsets97(reader);
		// The thresholds rise (217, 257, 268, 274) and each test stands alone, so a version that
		// passes a later one also reads every earlier optional section. For example, rif 260 reads
		// the sections of ReadOffsets2000 and ReadOffsets2002 but not the last two. Any rif below
		// 217 stops after ReadOffsets97.
		if (rif >= 217)
			ReadOffsets2000(reader);
		if (rif >= 257)
			ReadOffsets2002(reader);
		if (rif >= 268)
			ReadOffsets2003(reader);
		// Only this last section is kept as raw bytes rather than separate values; see
		// ReadOffsets2007.
		if (rif >= 274)
			ReadOffsets2007(reader);
	}

	/// <summary>
	/// Writes the record, including the sections present for its version.
	/// </summary>
	/// <param name="writer">The target writer.</param>
	protected override void WriteContent(BinaryWriter writer)
	{
		// Mirrors ReadContent step for step. The written layout depends only on the current field
		// values, including rif, so changing rif before writing adds optional sections to the
		// output or drops them.
		WriteHeader(writer);
		FieldCodec.fbp(writer, rip);
		WriteShortBlock(writer);
		FieldCodec.fbp(writer, ris);
		WriteLongBlock(writer);
		FieldCodec.fbp(writer, rje);
		// The offset section from WriteOffsets97 is written at every version, just as ReadContent
		// always reads it.
		WriteOffsets97(writer);
		// Uses the same rif thresholds as ReadContent. Keeping the two lists identical is what
		// lets a written record be read back with the same field boundaries.
		if (rif >= 217)
			WriteOffsets2000(writer);
		if (rif >= 257)
			WriteOffsets2002(writer);
		if (rif >= 268)
			WriteOffsets2003(writer);
		if (rif >= 274)
			WriteOffsets2007(writer);
	}

	/// <summary>
	/// Moves every stored offset that lies beyond the given position by the given amount.
	/// </summary>
	/// <param name="position">The position after which offsets are moved.</param>
	/// <param name="delta">The amount to add.</param>
	public void AdvanceCounters(long position, long delta)
	{
		// Each test is strict, so an offset equal to position stays put. For example, with
		// position 1000 and delta 64, rkf 1200 becomes 1264 while rkf 1000 stays 1000. A negative
		// delta pulls offsets back under the same rule. Each field is checked on its own, so the
		// order of these lines does not matter. Every field adjusted here is one that
		// ReadOffsets97 fills. Values from the optional sections and the raw bytes in rvz are left
		// unchanged.
		if (rkf > position) rkf += delta;
		if (rnb > position) rnb += delta;
		if (rkr > position) rkr += delta;
		if (rmx > position) rmx += delta;
		if (rkp > position) rkp += delta;
		if (rkn > position) rkn += delta;
		if (rnt > position) rnt += delta;
		if (rkt > position) rkt += delta;
		if (rkl > position) rkl += delta;
		if (rnp > position) rnp += delta;
		if (rpv > position) rpv += delta;
		if (rml > position) rml += delta;
		if (rmn > position) rmn += delta;
		if (rkx > position) rkx += delta;
		if (rkz > position) rkz += delta;
		if (rnl > position) rnl += delta;
		if (rmj > position) rmj += delta;
		if (rmh > position) rmh += delta;
		if (rmb > position) rmb += delta;
		if (rkv > position) rkv += delta;
		if (roo > position) roo += delta;
		if (rnz > position) rnz += delta;
		if (rnj > position) rnj += delta;
		if (roz > position) roz += delta;
		if (rpt > position) rpt += delta;
		if (rnh > position) rnh += delta;
		if (rnf > position) rnf += delta;
		if (rou > position) rou += delta;
		if (rqh > position) rqh += delta;
		if (rlb > position) rlb += delta;
		if (roq > position) roq += delta;
		if (rnv > position) rnv += delta;
		if (rlh > position) rlh += delta;
		if (rll > position) rll += delta;
		if (rlj > position) rlj += delta;
		if (rlf > position) rlf += delta;
		if (rln > position) rln += delta;
		if (rlt > position) rlt += delta;
		if (rmp > position) rmp += delta;
		if (rnd > position) rnd += delta;
		if (rkj > position) rkj += delta;
		if (rlp > position) rlp += delta;
		if (rlr > position) rlr += delta;
		if (rld > position) rld += delta;
	}

	#endregion

	#region 私有方法

	/// <summary>
	/// Reads the fixed header: seven values through fbr, then a 32-bit integer, two single bytes
	/// and a 12-byte array. rif, the second value, is the version that ReadContent tests, and rij,
	/// the sixth, holds the flags behind IsTable1Stream.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		rie = FieldCodec.fbr(reader);
		rif = FieldCodec.fbr(reader);
		rig = FieldCodec.fbr(reader);
		rih = FieldCodec.fbr(reader);
		rii = FieldCodec.fbr(reader);
		rij = FieldCodec.fbr(reader);
		rik = FieldCodec.fbr(reader);
		// BinaryReader reads Int32 in little-endian order on every platform, matching
		// writer.Write(int) in WriteHeader.
		ril = reader.ReadInt32();
		rim = reader.ReadByte();
		rin = reader.ReadByte();
		// ReadBytes returns fewer than 12 bytes when the stream ends early rather than throwing. A
		// truncated input therefore leaves a short rio, and WriteHeader would write back that
		// shorter array.
		rio = reader.ReadBytes(12);
	}

	/// <summary>
	/// Writes the header in the same order ReadHeader reads it, value for value.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		FieldCodec.fbp(writer, rie);
		FieldCodec.fbp(writer, rif);
		FieldCodec.fbp(writer, rig);
		FieldCodec.fbp(writer, rih);
		FieldCodec.fbp(writer, rii);
		FieldCodec.fbp(writer, rij);
		FieldCodec.fbp(writer, rik);
		writer.Write(ril);
		writer.Write(rim);
		writer.Write(rin);
		// writer.Write(byte[]) emits the whole array with no length prefix. If rio holds any size
		// other than 12, every field written after it moves.
		writer.Write(rio);
	}

	/// <summary>
	/// Short block: 26 raw bytes kept unparsed in riq, then one fbr value in rir.
	/// </summary>
	private void ReadShortBlock(BinaryReader reader)
	{
		riq = reader.ReadBytes(26);
		rir = FieldCodec.fbr(reader);
	}

	/// <summary>
	/// riq is written as is, so it must stay 26 bytes long for the fields after it to land where
	/// ReadShortBlock expects them.
	/// </summary>
	private void WriteShortBlock(BinaryWriter writer)
	{
		writer.Write(riq);
		FieldCodec.fbp(writer, rir);
	}

	/// <summary>
	/// Long block: one fbq value, 8 raw bytes, eight 32-bit integers and a trailing 44-byte array,
	/// in that fixed order.
	/// </summary>
	private void ReadLongBlock(BinaryReader reader)
	{
		// rit is read with fbq, the same call used for the offset sections, not with fbr as in the
		// header.
		rit = FieldCodec.fbq(reader);
		riu = reader.ReadBytes(8);
		riv = reader.ReadInt32();
		riw = reader.ReadInt32();
		rix = reader.ReadInt32();
		riy = reader.ReadInt32();
		riz = reader.ReadInt32();
		rja = reader.ReadInt32();
		rjb = reader.ReadInt32();
		rjc = reader.ReadInt32();
		// These 44 bytes are kept unparsed and written back unchanged by WriteLongBlock.
		rjd = reader.ReadBytes(44);
	}

	/// <summary>
	/// Follows the same order as ReadLongBlock. riu and rjd must keep their 8- and 44-byte lengths
	/// because they are written without any length marker.
	/// </summary>
	private void WriteLongBlock(BinaryWriter writer)
	{
		FieldCodec.fbp(writer, rit);
		writer.Write(riu);
		writer.Write(riv);
		writer.Write(riw);
		writer.Write(rix);
		writer.Write(riy);
		writer.Write(riz);
		writer.Write(rja);
		writer.Write(rjb);
		writer.Write(rjc);
		writer.Write(rjd);
	}

	/// <summary>
	/// Reads the offset section that is present at every version: 186 fbq values stored one per
	/// field in a fixed sequence. The names skip some letters (there is no roi or row), so a field
	/// added or moved here needs its matching line in WriteOffsets97 at the same position.
	/// </summary>
	private void ReadOffsets97(BinaryReader reader)
	{
		rjf = FieldCodec.fbq(reader);
		rjg = FieldCodec.fbq(reader);
		rjh = FieldCodec.fbq(reader);
		rji = FieldCodec.fbq(reader);
		rjj = FieldCodec.fbq(reader);
		rjk = FieldCodec.fbq(reader);
		rjl = FieldCodec.fbq(reader);
		rjm = FieldCodec.fbq(reader);
		rjn = FieldCodec.fbq(reader);
		rjo = FieldCodec.fbq(reader);
		rjp = FieldCodec.fbq(reader);
		rjq = FieldCodec.fbq(reader);
		rjr = FieldCodec.fbq(reader);
		rjs = FieldCodec.fbq(reader);
		rjt = FieldCodec.fbq(reader);
		rju = FieldCodec.fbq(reader);
		rjv = FieldCodec.fbq(reader);
		rjw = FieldCodec.fbq(reader);
		rjx = FieldCodec.fbq(reader);
		rjy = FieldCodec.fbq(reader);
		rjz = FieldCodec.fbq(reader);
		rka = FieldCodec.fbq(reader);
		rkb = FieldCodec.fbq(reader);
		rkc = FieldCodec.fbq(reader);
		rkd = FieldCodec.fbq(reader);
		rke = FieldCodec.fbq(reader);
		rkf = FieldCodec.fbq(reader);
		rkg = FieldCodec.fbq(reader);
		rkh = FieldCodec.fbq(reader);
		rki = FieldCodec.fbq(reader);
		rkj = FieldCodec.fbq(reader);
		rkk = FieldCodec.fbq(reader);
		rkl = FieldCodec.fbq(reader);
		rkm = FieldCodec.fbq(reader);
		rkn = FieldCodec.fbq(reader);
		rko = FieldCodec.fbq(reader);
		rkp = FieldCodec.fbq(reader);
		rkq = FieldCodec.fbq(reader);
		rkr = FieldCodec.fbq(reader);
		rks = FieldCodec.fbq(reader);
		rkt = FieldCodec.fbq(reader);
		rku = FieldCodec.fbq(reader);
		rkv = FieldCodec.fbq(reader);
		rkw = FieldCodec.fbq(reader);
		rkx = FieldCodec.fbq(reader);
		rky = FieldCodec.fbq(reader);
		rkz = FieldCodec.fbq(reader);
		rla = FieldCodec.fbq(reader);
		rlb = FieldCodec.fbq(reader);
		rlc = FieldCodec.fbq(reader);
		rld = FieldCodec.fbq(reader);
		rle = FieldCodec.fbq(reader);
		rlf = FieldCodec.fbq(reader);
		rlg = FieldCodec.fbq(reader);
		rlh = FieldCodec.fbq(reader);
		rli = FieldCodec.fbq(reader);
		rlj = FieldCodec.fbq(reader);
		rlk = FieldCodec.fbq(reader);
		rll = FieldCodec.fbq(reader);
		rlm = FieldCodec.fbq(reader);
		rln = FieldCodec.fbq(reader);
		rlo = FieldCodec.fbq(reader);
		rlp = FieldCodec.fbq(reader);
		rlq = FieldCodec.fbq(reader);
		rlr = FieldCodec.fbq(reader);
		rls = FieldCodec.fbq(reader);
		rlt = FieldCodec.fbq(reader);
		rlu = FieldCodec.fbq(reader);
		rlv = FieldCodec.fbq(reader);
		rlw = FieldCodec.fbq(reader);
		rlx = FieldCodec.fbq(reader);
		rly = FieldCodec.fbq(reader);
		rlz = FieldCodec.fbq(reader);
		rma = FieldCodec.fbq(reader);
		rmb = FieldCodec.fbq(reader);
		rmc = FieldCodec.fbq(reader);
		rmd = FieldCodec.fbq(reader);
		rme = FieldCodec.fbq(reader);
		rmf = FieldCodec.fbq(reader);
		rmg = FieldCodec.fbq(reader);
		rmh = FieldCodec.fbq(reader);
		rmi = FieldCodec.fbq(reader);
		rmj = FieldCodec.fbq(reader);
		rmk = FieldCodec.fbq(reader);
		rml = FieldCodec.fbq(reader);
		rmm = FieldCodec.fbq(reader);
		rmn = FieldCodec.fbq(reader);
		rmo = FieldCodec.fbq(reader);
		rmp = FieldCodec.fbq(reader);
		rmq = FieldCodec.fbq(reader);
		rmr = FieldCodec.fbq(reader);
		rms = FieldCodec.fbq(reader);
		rmt = FieldCodec.fbq(reader);
		rmu = FieldCodec.fbq(reader);
		rmv = FieldCodec.fbq(reader);
		rmw = FieldCodec.fbq(reader);
		rmx = FieldCodec.fbq(reader);
		rmy = FieldCodec.fbq(reader);
		rmz = FieldCodec.fbq(reader);
		rna = FieldCodec.fbq(reader);
		rnb = FieldCodec.fbq(reader);
		rnc = FieldCodec.fbq(reader);
		rnd = FieldCodec.fbq(reader);
		rne = FieldCodec.fbq(reader);
		rnf = FieldCodec.fbq(reader);
		rng = FieldCodec.fbq(reader);
		rnh = FieldCodec.fbq(reader);
		rni = FieldCodec.fbq(reader);
		rnj = FieldCodec.fbq(reader);
		rnk = FieldCodec.fbq(reader);
		rnl = FieldCodec.fbq(reader);
		rnm = FieldCodec.fbq(reader);
		rnn = FieldCodec.fbq(reader);
		rno = FieldCodec.fbq(reader);
		rnp = FieldCodec.fbq(reader);
		rnq = FieldCodec.fbq(reader);
		rnr = FieldCodec.fbq(reader);
		rns = FieldCodec.fbq(reader);
		rnt = FieldCodec.fbq(reader);
		rnu = FieldCodec.fbq(reader);
		rnv = FieldCodec.fbq(reader);
		rnw = FieldCodec.fbq(reader);
		rnx = FieldCodec.fbq(reader);
		rny = FieldCodec.fbq(reader);
		rnz = FieldCodec.fbq(reader);
		roa = FieldCodec.fbq(reader);
		rob = FieldCodec.fbq(reader);
		roc = FieldCodec.fbq(reader);
		rod = FieldCodec.fbq(reader);
		roe = FieldCodec.fbq(reader);
		rof = FieldCodec.fbq(reader);
		rog = FieldCodec.fbq(reader);
		roh = FieldCodec.fbq(reader);
		roj = FieldCodec.fbq(reader);
		rok = FieldCodec.fbq(reader);
		rol = FieldCodec.fbq(reader);
		rom = FieldCodec.fbq(reader);
		ron = FieldCodec.fbq(reader);
		roo = FieldCodec.fbq(reader);
		rop = FieldCodec.fbq(reader);
		roq = FieldCodec.fbq(reader);
		ror = FieldCodec.fbq(reader);
		ros = FieldCodec.fbq(reader);
		rot = FieldCodec.fbq(reader);
		rou = FieldCodec.fbq(reader);
		rov = FieldCodec.fbq(reader);
		rox = FieldCodec.fbq(reader);
		roy = FieldCodec.fbq(reader);
		roz = FieldCodec.fbq(reader);
		rpa = FieldCodec.fbq(reader);
		rpb = FieldCodec.fbq(reader);
		rpc = FieldCodec.fbq(reader);
		rpd = FieldCodec.fbq(reader);
		rpe = FieldCodec.fbq(reader);
		rpf = FieldCodec.fbq(reader);
		rpg = FieldCodec.fbq(reader);
		rph = FieldCodec.fbq(reader);
		rpi = FieldCodec.fbq(reader);
		rpj = FieldCodec.fbq(reader);
		rpk = FieldCodec.fbq(reader);
		rpl = FieldCodec.fbq(reader);
		rpm = FieldCodec.fbq(reader);
		rpn = FieldCodec.fbq(reader);
		rpo = FieldCodec.fbq(reader);
		rpp = FieldCodec.fbq(reader);
		rpq = FieldCodec.fbq(reader);
		rpr = FieldCodec.fbq(reader);
		rps = FieldCodec.fbq(reader);
		rpt = FieldCodec.fbq(reader);
		rpu = FieldCodec.fbq(reader);
		rpv = FieldCodec.fbq(reader);
		rpw = FieldCodec.fbq(reader);
		rpx = FieldCodec.fbq(reader);
		rpy = FieldCodec.fbq(reader);
		rpz = FieldCodec.fbq(reader);
		rqa = FieldCodec.fbq(reader);
		rqb = FieldCodec.fbq(reader);
		rqc = FieldCodec.fbq(reader);
		rqd = FieldCodec.fbq(reader);
		rqe = FieldCodec.fbq(reader);
		rqf = FieldCodec.fbq(reader);
		rqg = FieldCodec.fbq(reader);
		rqh = FieldCodec.fbq(reader);
		rqi = FieldCodec.fbq(reader);
		rqj = FieldCodec.fbq(reader);
		rqk = FieldCodec.fbq(reader);
	}

	/// <summary>
	/// Writes the same 186 values in the order ReadOffsets97 reads them. This section is written
	/// whatever rif holds.
	/// </summary>
	private void WriteOffsets97(BinaryWriter writer)
	{
		FieldCodec.fbp(writer, rjf);
		FieldCodec.fbp(writer, rjg);
		FieldCodec.fbp(writer, rjh);
		FieldCodec.fbp(writer, rji);
		FieldCodec.fbp(writer, rjj);
		FieldCodec.fbp(writer, rjk);
		FieldCodec.fbp(writer, rjl);
		FieldCodec.fbp(writer, rjm);
		FieldCodec.fbp(writer, rjn);
		FieldCodec.fbp(writer, rjo);
		FieldCodec.fbp(writer, rjp);
		FieldCodec.fbp(writer, rjq);
		FieldCodec.fbp(writer, rjr);
		FieldCodec.fbp(writer, rjs);
		FieldCodec.fbp(writer, rjt);
		FieldCodec.fbp(writer, rju);
		FieldCodec.fbp(writer, rjv);
		FieldCodec.fbp(writer, rjw);
		FieldCodec.fbp(writer, rjx);
		FieldCodec.fbp(writer, rjy);
		FieldCodec.fbp(writer, rjz);
		FieldCodec.fbp(writer, rka);
		FieldCodec.fbp(writer, rkb);
		FieldCodec.fbp(writer, rkc);
		FieldCodec.fbp(writer, rkd);
		FieldCodec.fbp(writer, rke);
		FieldCodec.fbp(writer, rkf);
		FieldCodec.fbp(writer, rkg);
		FieldCodec.fbp(writer, rkh);
		FieldCodec.fbp(writer, rki);
		FieldCodec.fbp(writer, rkj);
		FieldCodec.fbp(writer, rkk);
		FieldCodec.fbp(writer, rkl);
		FieldCodec.fbp(writer, rkm);
		FieldCodec.fbp(writer, rkn);
		FieldCodec.fbp(writer, rko);
		FieldCodec.fbp(writer, rkp);
		FieldCodec.fbp(writer, rkq);
		FieldCodec.fbp(writer, rkr);
		FieldCodec.fbp(writer, rks);
		FieldCodec.fbp(writer, rkt);
		FieldCodec.fbp(writer, rku);
		FieldCodec.fbp(writer, rkv);
		FieldCodec.fbp(writer, rkw);
		FieldCodec.fbp(writer, rkx);
		FieldCodec.fbp(writer, rky);
		FieldCodec.fbp(writer, rkz);
		FieldCodec.fbp(writer, rla);
		FieldCodec.fbp(writer, rlb);
		FieldCodec.fbp(writer, rlc);
		FieldCodec.fbp(writer, rld);
		FieldCodec.fbp(writer, rle);
		FieldCodec.fbp(writer, rlf);
		FieldCodec.fbp(writer, rlg);
		FieldCodec.fbp(writer, rlh);
		FieldCodec.fbp(writer, rli);
		FieldCodec.fbp(writer, rlj);
		FieldCodec.fbp(writer, rlk);
		FieldCodec.fbp(writer, rll);
		FieldCodec.fbp(writer, rlm);
		FieldCodec.fbp(writer, rln);
		FieldCodec.fbp(writer, rlo);
		FieldCodec.fbp(writer, rlp);
		FieldCodec.fbp(writer, rlq);
		FieldCodec.fbp(writer, rlr);
		FieldCodec.fbp(writer, rls);
		FieldCodec.fbp(writer, rlt);
		FieldCodec.fbp(writer, rlu);
		FieldCodec.fbp(writer, rlv);
		FieldCodec.fbp(writer, rlw);
		FieldCodec.fbp(writer, rlx);
		FieldCodec.fbp(writer, rly);
		FieldCodec.fbp(writer, rlz);
		FieldCodec.fbp(writer, rma);
		FieldCodec.fbp(writer, rmb);
		FieldCodec.fbp(writer, rmc);
		FieldCodec.fbp(writer, rmd);
		FieldCodec.fbp(writer, rme);
		FieldCodec.fbp(writer, rmf);
		FieldCodec.fbp(writer, rmg);
		FieldCodec.fbp(writer, rmh);
		FieldCodec.fbp(writer, rmi);
		FieldCodec.fbp(writer, rmj);
		FieldCodec.fbp(writer, rmk);
		FieldCodec.fbp(writer, rml);
		FieldCodec.fbp(writer, rmm);
		FieldCodec.fbp(writer, rmn);
		FieldCodec.fbp(writer, rmo);
		FieldCodec.fbp(writer, rmp);
		FieldCodec.fbp(writer, rmq);
		FieldCodec.fbp(writer, rmr);
		FieldCodec.fbp(writer, rms);
		FieldCodec.fbp(writer, rmt);
		FieldCodec.fbp(writer, rmu);
		FieldCodec.fbp(writer, rmv);
		FieldCodec.fbp(writer, rmw);
		FieldCodec.fbp(writer, rmx);
		FieldCodec.fbp(writer, rmy);
		FieldCodec.fbp(writer, rmz);
		FieldCodec.fbp(writer, rna);
		FieldCodec.fbp(writer, rnb);
		FieldCodec.fbp(writer, rnc);
		FieldCodec.fbp(writer, rnd);
		FieldCodec.fbp(writer, rne);
		FieldCodec.fbp(writer, rnf);
		FieldCodec.fbp(writer, rng);
		FieldCodec.fbp(writer, rnh);
		FieldCodec.fbp(writer, rni);
		FieldCodec.fbp(writer, rnj);
		FieldCodec.fbp(writer, rnk);
		FieldCodec.fbp(writer, rnl);
		FieldCodec.fbp(writer, rnm);
		FieldCodec.fbp(writer, rnn);
		FieldCodec.fbp(writer, rno);
		FieldCodec.fbp(writer, rnp);
		FieldCodec.fbp(writer, rnq);
		FieldCodec.fbp(writer, rnr);
		FieldCodec.fbp(writer, rns);
		FieldCodec.fbp(writer, rnt);
		FieldCodec.fbp(writer, rnu);
		FieldCodec.fbp(writer, rnv);
		FieldCodec.fbp(writer, rnw);
		FieldCodec.fbp(writer, rnx);
		FieldCodec.fbp(writer, rny);
		FieldCodec.fbp(writer, rnz);
		FieldCodec.fbp(writer, roa);
		FieldCodec.fbp(writer, rob);
		FieldCodec.fbp(writer, roc);
		FieldCodec.fbp(writer, rod);
		FieldCodec.fbp(writer, roe);
		FieldCodec.fbp(writer, rof);
		FieldCodec.fbp(writer, rog);
		FieldCodec.fbp(writer, roh);
		FieldCodec.fbp(writer, roj);
		FieldCodec.fbp(writer, rok);
		FieldCodec.fbp(writer, rol);
		FieldCodec.fbp(writer, rom);
		FieldCodec.fbp(writer, ron);
		FieldCodec.fbp(writer, roo);
		FieldCodec.fbp(writer, rop);
		FieldCodec.fbp(writer, roq);
		FieldCodec.fbp(writer, ror);
		FieldCodec.fbp(writer, ros);
		FieldCodec.fbp(writer, rot);
		FieldCodec.fbp(writer, rou);
		FieldCodec.fbp(writer, rov);
		FieldCodec.fbp(writer, rox);
		FieldCodec.fbp(writer, roy);
		FieldCodec.fbp(writer, roz);
		FieldCodec.fbp(writer, rpa);
		FieldCodec.fbp(writer, rpb);
		FieldCodec.fbp(writer, rpc);
		FieldCodec.fbp(writer, rpd);
		FieldCodec.fbp(writer, rpe);
		FieldCodec.fbp(writer, rpf);
		FieldCodec.fbp(writer, rpg);
		FieldCodec.fbp(writer, rph);
		FieldCodec.fbp(writer, rpi);
		FieldCodec.fbp(writer, rpj);
		FieldCodec.fbp(writer, rpk);
		FieldCodec.fbp(writer, rpl);
		FieldCodec.fbp(writer, rpm);
		FieldCodec.fbp(writer, rpn);
		FieldCodec.fbp(writer, rpo);
		FieldCodec.fbp(writer, rpp);
		FieldCodec.fbp(writer, rpq);
		FieldCodec.fbp(writer, rpr);
		FieldCodec.fbp(writer, rps);
		FieldCodec.fbp(writer, rpt);
		FieldCodec.fbp(writer, rpu);
		FieldCodec.fbp(writer, rpv);
		FieldCodec.fbp(writer, rpw);
		FieldCodec.fbp(writer, rpx);
		FieldCodec.fbp(writer, rpy);
		FieldCodec.fbp(writer, rpz);
		FieldCodec.fbp(writer, rqa);
		FieldCodec.fbp(writer, rqb);
		FieldCodec.fbp(writer, rqc);
		FieldCodec.fbp(writer, rqd);
		FieldCodec.fbp(writer, rqe);
		FieldCodec.fbp(writer, rqf);
		FieldCodec.fbp(writer, rqg);
		FieldCodec.fbp(writer, rqh);
		FieldCodec.fbp(writer, rqi);
		FieldCodec.fbp(writer, rqj);
		FieldCodec.fbp(writer, rqk);
	}

	/// <summary>
	/// Present only when rif is at least 217: 30 fbq values, read straight after the section from
	/// ReadOffsets97.
	/// </summary>
	private void ReadOffsets2000(BinaryReader reader)
	{
		rql = FieldCodec.fbq(reader);
		rqm = FieldCodec.fbq(reader);
		rqn = FieldCodec.fbq(reader);
		rqo = FieldCodec.fbq(reader);
		rqp = FieldCodec.fbq(reader);
		rqq = FieldCodec.fbq(reader);
		rqr = FieldCodec.fbq(reader);
		rqs = FieldCodec.fbq(reader);
		rqt = FieldCodec.fbq(reader);
		rqu = FieldCodec.fbq(reader);
		rqv = FieldCodec.fbq(reader);
		rqw = FieldCodec.fbq(reader);
		rqx = FieldCodec.fbq(reader);
		rqy = FieldCodec.fbq(reader);
		rqz = FieldCodec.fbq(reader);
		rra = FieldCodec.fbq(reader);
		rrb = FieldCodec.fbq(reader);
		rrc = FieldCodec.fbq(reader);
		rrd = FieldCodec.fbq(reader);
		rre = FieldCodec.fbq(reader);
		rrf = FieldCodec.fbq(reader);
		rrg = FieldCodec.fbq(reader);
		rrh = FieldCodec.fbq(reader);
		rri = FieldCodec.fbq(reader);
		rrj = FieldCodec.fbq(reader);
		rrk = FieldCodec.fbq(reader);
		rrl = FieldCodec.fbq(reader);
		rrm = FieldCodec.fbq(reader);
		rrn = FieldCodec.fbq(reader);
		rro = FieldCodec.fbq(reader);
	}

	/// <summary>
	/// Writes the same 30 values in read order. ReadContent and WriteContent guard this section
	/// with the same test on rif.
	/// </summary>
	private void WriteOffsets2000(BinaryWriter writer)
	{
		FieldCodec.fbp(writer, rql);
		FieldCodec.fbp(writer, rqm);
		FieldCodec.fbp(writer, rqn);
		FieldCodec.fbp(writer, rqo);
		FieldCodec.fbp(writer, rqp);
		FieldCodec.fbp(writer, rqq);
		FieldCodec.fbp(writer, rqr);
		FieldCodec.fbp(writer, rqs);
		FieldCodec.fbp(writer, rqt);
		FieldCodec.fbp(writer, rqu);
		FieldCodec.fbp(writer, rqv);
		FieldCodec.fbp(writer, rqw);
		FieldCodec.fbp(writer, rqx);
		FieldCodec.fbp(writer, rqy);
		FieldCodec.fbp(writer, rqz);
		FieldCodec.fbp(writer, rra);
		FieldCodec.fbp(writer, rrb);
		FieldCodec.fbp(writer, rrc);
		FieldCodec.fbp(writer, rrd);
		FieldCodec.fbp(writer, rre);
		FieldCodec.fbp(writer, rrf);
		FieldCodec.fbp(writer, rrg);
		FieldCodec.fbp(writer, rrh);
		FieldCodec.fbp(writer, rri);
		FieldCodec.fbp(writer, rrj);
		FieldCodec.fbp(writer, rrk);
		FieldCodec.fbp(writer, rrl);
		FieldCodec.fbp(writer, rrm);
		FieldCodec.fbp(writer, rrn);
		FieldCodec.fbp(writer, rro);
	}

	/// <summary>
	/// Present only when rif is at least 257: 56 fbq values. As with the earlier sections, a few
	/// names are skipped (rtf, rts).
	/// </summary>
	private void ReadOffsets2002(BinaryReader reader)
	{
		rrp = FieldCodec.fbq(reader);
		rrq = FieldCodec.fbq(reader);
		rrr = FieldCodec.fbq(reader);
		rrs = FieldCodec.fbq(reader);
		rrt = FieldCodec.fbq(reader);
		rru = FieldCodec.fbq(reader);
		rrv = FieldCodec.fbq(reader);
		rrw = FieldCodec.fbq(reader);
		rrx = FieldCodec.fbq(reader);
		rry = FieldCodec.fbq(reader);
		rrz = FieldCodec.fbq(reader);
		rsa = FieldCodec.fbq(reader);
		rsb = FieldCodec.fbq(reader);
		rsc = FieldCodec.fbq(reader);
		rsd = FieldCodec.fbq(reader);
		rse = FieldCodec.fbq(reader);
		rsf = FieldCodec.fbq(reader);
		rsg = FieldCodec.fbq(reader);
		rsh = FieldCodec.fbq(reader);
		rsi = FieldCodec.fbq(reader);
		rsj = FieldCodec.fbq(reader);
		rsk = FieldCodec.fbq(reader);
		rsl = FieldCodec.fbq(reader);
		rsm = FieldCodec.fbq(reader);
		rsn = FieldCodec.fbq(reader);
		rso = FieldCodec.fbq(reader);
		rsp = FieldCodec.fbq(reader);
		rsq = FieldCodec.fbq(reader);
		rsr = FieldCodec.fbq(reader);
		rss = FieldCodec.fbq(reader);
		rst = FieldCodec.fbq(reader);
		rsu = FieldCodec.fbq(reader);
		rsv = FieldCodec.fbq(reader);
		rsw = FieldCodec.fbq(reader);
		rsx = FieldCodec.fbq(reader);
		rsy = FieldCodec.fbq(reader);
		rsz = FieldCodec.fbq(reader);
		rta = FieldCodec.fbq(reader);
		rtb = FieldCodec.fbq(reader);
		rtc = FieldCodec.fbq(reader);
		rtd = FieldCodec.fbq(reader);
		rte = FieldCodec.fbq(reader);
		rtg = FieldCodec.fbq(reader);
		rth = FieldCodec.fbq(reader);
		rti = FieldCodec.fbq(reader);
		rtj = FieldCodec.fbq(reader);
		rtk = FieldCodec.fbq(reader);
		rtl = FieldCodec.fbq(reader);
		rtm = FieldCodec.fbq(reader);
		rtn = FieldCodec.fbq(reader);
		rto = FieldCodec.fbq(reader);
		rtp = FieldCodec.fbq(reader);
		rtq = FieldCodec.fbq(reader);
		rtr = FieldCodec.fbq(reader);
		rtt = FieldCodec.fbq(reader);
		rtu = FieldCodec.fbq(reader);
	}

	/// <summary>
	/// Writes the same 56 values in read order. The writer skips the same names as the reader,
	/// which keeps both sides aligned.
	/// </summary>
	private void WriteOffsets2002(BinaryWriter writer)
	{
		FieldCodec.fbp(writer, rrp);
		FieldCodec.fbp(writer, rrq);
		FieldCodec.fbp(writer, rrr);
		FieldCodec.fbp(writer, rrs);
		FieldCodec.fbp(writer, rrt);
		FieldCodec.fbp(writer, rru);
		FieldCodec.fbp(writer, rrv);
		FieldCodec.fbp(writer, rrw);
		FieldCodec.fbp(writer, rrx);
		FieldCodec.fbp(writer, rry);
		FieldCodec.fbp(writer, rrz);
		FieldCodec.fbp(writer, rsa);
		FieldCodec.fbp(writer, rsb);
		FieldCodec.fbp(writer, rsc);
		FieldCodec.fbp(writer, rsd);
		FieldCodec.fbp(writer, rse);
		FieldCodec.fbp(writer, rsf);
		FieldCodec.fbp(writer, rsg);
		FieldCodec.fbp(writer, rsh);
		FieldCodec.fbp(writer, rsi);
		FieldCodec.fbp(writer, rsj);
		FieldCodec.fbp(writer, rsk);
		FieldCodec.fbp(writer, rsl);
		FieldCodec.fbp(writer, rsm);
		FieldCodec.fbp(writer, rsn);
		FieldCodec.fbp(writer, rso);
		FieldCodec.fbp(writer, rsp);
		FieldCodec.fbp(writer, rsq);
		FieldCodec.fbp(writer, rsr);
		FieldCodec.fbp(writer, rss);
		FieldCodec.fbp(writer, rst);
		FieldCodec.fbp(writer, rsu);
		FieldCodec.fbp(writer, rsv);
		FieldCodec.fbp(writer, rsw);
		FieldCodec.fbp(writer, rsx);
		FieldCodec.fbp(writer, rsy);
		FieldCodec.fbp(writer, rsz);
		FieldCodec.fbp(writer, rta);
		FieldCodec.fbp(writer, rtb);
		FieldCodec.fbp(writer, rtc);
		FieldCodec.fbp(writer, rtd);
		FieldCodec.fbp(writer, rte);
		FieldCodec.fbp(writer, rtg);
		FieldCodec.fbp(writer, rth);
		FieldCodec.fbp(writer, rti);
		FieldCodec.fbp(writer, rtj);
		FieldCodec.fbp(writer, rtk);
		FieldCodec.fbp(writer, rtl);
		FieldCodec.fbp(writer, rtm);
		FieldCodec.fbp(writer, rtn);
		FieldCodec.fbp(writer, rto);
		FieldCodec.fbp(writer, rtp);
		FieldCodec.fbp(writer, rtq);
		FieldCodec.fbp(writer, rtr);
		FieldCodec.fbp(writer, rtt);
		FieldCodec.fbp(writer, rtu);
	}

	/// <summary>
	/// Present only when rif is at least 268: another 56 fbq values, read after the section from
	/// ReadOffsets2002.
	/// </summary>
	private void ReadOffsets2003(BinaryReader reader)
	{
		rtv = FieldCodec.fbq(reader);
		rtw = FieldCodec.fbq(reader);
		rtx = FieldCodec.fbq(reader);
		rty = FieldCodec.fbq(reader);
		rtz = FieldCodec.fbq(reader);
		rua = FieldCodec.fbq(reader);
		rub = FieldCodec.fbq(reader);
		ruc = FieldCodec.fbq(reader);
		rud = FieldCodec.fbq(reader);
		rue = FieldCodec.fbq(reader);
		ruf = FieldCodec.fbq(reader);
		rug = FieldCodec.fbq(reader);
		ruh = FieldCodec.fbq(reader);
		rui = FieldCodec.fbq(reader);
		ruj = FieldCodec.fbq(reader);
		ruk = FieldCodec.fbq(reader);
		rul = FieldCodec.fbq(reader);
		rum = FieldCodec.fbq(reader);
		run = FieldCodec.fbq(reader);
		ruo = FieldCodec.fbq(reader);
		rup = FieldCodec.fbq(reader);
		ruq = FieldCodec.fbq(reader);
		rur = FieldCodec.fbq(reader);
		rus = FieldCodec.fbq(reader);
		rut = FieldCodec.fbq(reader);
		ruu = FieldCodec.fbq(reader);
		ruv = FieldCodec.fbq(reader);
		ruw = FieldCodec.fbq(reader);
		rux = FieldCodec.fbq(reader);
		ruy = FieldCodec.fbq(reader);
		ruz = FieldCodec.fbq(reader);
		rva = FieldCodec.fbq(reader);
		rvb = FieldCodec.fbq(reader);
		rvc = FieldCodec.fbq(reader);
		rvd = FieldCodec.fbq(reader);
		rve = FieldCodec.fbq(reader);
		rvf = FieldCodec.fbq(reader);
		rvg = FieldCodec.fbq(reader);
		rvh = FieldCodec.fbq(reader);
		rvi = FieldCodec.fbq(reader);
		rvj = FieldCodec.fbq(reader);
		rvk = FieldCodec.fbq(reader);
		rvl = FieldCodec.fbq(reader);
		rvm = FieldCodec.fbq(reader);
		rvn = FieldCodec.fbq(reader);
		rvo = FieldCodec.fbq(reader);
		rvp = FieldCodec.fbq(reader);
		rvq = FieldCodec.fbq(reader);
		rvr = FieldCodec.fbq(reader);
		rvs = FieldCodec.fbq(reader);
		rvt = FieldCodec.fbq(reader);
		rvu = FieldCodec.fbq(reader);
		rvv = FieldCodec.fbq(reader);
		rvw = FieldCodec.fbq(reader);
		rvx = FieldCodec.fbq(reader);
		rvy = FieldCodec.fbq(reader);
	}

	/// <summary>
	/// Writes the same 56 values in the order ReadOffsets2003 reads them.
	/// </summary>
	private void WriteOffsets2003(BinaryWriter writer)
	{
		FieldCodec.fbp(writer, rtv);
		FieldCodec.fbp(writer, rtw);
		FieldCodec.fbp(writer, rtx);
		FieldCodec.fbp(writer, rty);
		FieldCodec.fbp(writer, rtz);
		FieldCodec.fbp(writer, rua);
		FieldCodec.fbp(writer, rub);
		FieldCodec.fbp(writer, ruc);
		FieldCodec.fbp(writer, rud);
		FieldCodec.fbp(writer, rue);
		FieldCodec.fbp(writer, ruf);
		FieldCodec.fbp(writer, rug);
		FieldCodec.fbp(writer, ruh);
		FieldCodec.fbp(writer, rui);
		FieldCodec.fbp(writer, ruj);
		FieldCodec.fbp(writer, ruk);
		FieldCodec.fbp(writer, rul);
		FieldCodec.fbp(writer, rum);
		FieldCodec.fbp(writer, run);
		FieldCodec.fbp(writer, ruo);
		FieldCodec.fbp(writer, rup);
		FieldCodec.fbp(writer, ruq);
		FieldCodec.fbp(writer, rur);
		FieldCodec.fbp(writer, rus);
		FieldCodec.fbp(writer, rut);
		FieldCodec.fbp(writer, ruu);
		FieldCodec.fbp(writer, ruv);
		FieldCodec.fbp(writer, ruw);
		FieldCodec.fbp(writer, rux);
		FieldCodec.fbp(writer, ruy);
		FieldCodec.fbp(writer, ruz);
		FieldCodec.fbp(writer, rva);
		FieldCodec.fbp(writer, rvb);
		FieldCodec.fbp(writer, rvc);
		FieldCodec.fbp(writer, rvd);
		FieldCodec.fbp(writer, rve);
		FieldCodec.fbp(writer, rvf);
		FieldCodec.fbp(writer, rvg);
		FieldCodec.fbp(writer, rvh);
		FieldCodec.fbp(writer, rvi);
		FieldCodec.fbp(writer, rvj);
		FieldCodec.fbp(writer, rvk);
		FieldCodec.fbp(writer, rvl);
		FieldCodec.fbp(writer, rvm);
		FieldCodec.fbp(writer, rvn);
		FieldCodec.fbp(writer, rvo);
		FieldCodec.fbp(writer, rvp);
		FieldCodec.fbp(writer, rvq);
		FieldCodec.fbp(writer, rvr);
		FieldCodec.fbp(writer, rvs);
		FieldCodec.fbp(writer, rvt);
		FieldCodec.fbp(writer, rvu);
		FieldCodec.fbp(writer, rvv);
		FieldCodec.fbp(writer, rvw);
		FieldCodec.fbp(writer, rvx);
		FieldCodec.fbp(writer, rvy);
	}

	/// <summary>
	/// Present only when rif is at least 274. Unlike the other offset sections it is kept as one
	/// 152-byte array with no separate values, so AdvanceCounters cannot move anything inside it.
	/// </summary>
	private void ReadOffsets2007(BinaryReader reader)
	{
		// A short read at the end of the stream leaves rvz shorter than 152 bytes without an
		// exception.
		rvz = reader.ReadBytes(152);
	}

	private void WriteOffsets2007(BinaryWriter writer)
	{
		// Writes rvz verbatim. It has to hold exactly 152 bytes for the output to match the layout
		// ReadOffsets2007 expects.
		writer.Write(rvz);
	}

	#endregion
}
