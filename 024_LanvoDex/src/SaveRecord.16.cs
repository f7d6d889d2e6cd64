/*
 * Serializes one record to and from a binary stream as a fixed sequence of fields. The base
 * class's ReadContent and WriteContent overrides do the work: each reads or writes a header, three
 * standalone values, a word block, a long block and a large offset block, then up to four further
 * blocks depending on the version value held in rik. Every Read method has a Write twin that must
 * handle the same fields in the same order, because the stream carries no field tags and relies on
 * position alone. IsReadOnly is a single bit in rio, and AdvanceTimers shifts a chosen subset of
 * the offset-block fields by a delta.
 */
using System.IO;

internal partial class SaveRecord : RecordBase
{
	/// <summary>
	/// Exposes bit 512 (0x200) of rio as a boolean and leaves the other bits alone. Because rio is
	/// one of the header fields, the flag is saved and loaded with the header and needs no separate
	/// storage.
	/// </summary>
	public bool IsReadOnly
	{
		get
		{
			// Masks off every bit except 512 and compares to 512, so the result does not depend on
			// any other flags. For example, rio = 0x0203 gives 0x0200, which is true, and rio =
			// 0x0003 gives 0, which is false.
			return (this.rio & 512) == 512;
		}
		set
		{
			if (value)
			{
				// Setting ORs in the bit. If it is already set nothing changes, so repeated sets
				// are harmless.
				this.rio |= 512;
				return;
			}
			// 65023 is 0xFDFF, which is every one of the low sixteen bits except 512. ANDing with
			// it clears the flag, so 0x0203 becomes 0x0003.
			this.rio &= 65023;
		}
	}

	/// <summary>
	/// Reads the header that opens the record. It uses seven BinaryFieldIO.fcu values, then an
	/// Int32, two single bytes and a 12-byte array. The order here fixes the byte layout and must
	/// match WriteHeader exactly.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		this.rij = BinaryFieldIO.fcu(reader);
		// rik is read second and drives ReadContent and WriteContent, which decide from its value
		// which optional blocks follow. The header therefore has to be read before any of those
		// checks run.
		this.rik = BinaryFieldIO.fcu(reader);
		this.ril = BinaryFieldIO.fcu(reader);
		this.rim = BinaryFieldIO.fcu(reader);
		this.rin = BinaryFieldIO.fcu(reader);
		// rio carries the flag bits, including the 512 bit behind IsReadOnly.
		this.rio = BinaryFieldIO.fcu(reader);
		this.rip = BinaryFieldIO.fcu(reader);
		// BinaryReader.ReadInt32 consumes four little-endian bytes, and writer.Write(int) in
		// WriteHeader emits the same four.
		this.riq = reader.ReadInt32();
		this.rir = reader.ReadByte();
		this.ris = reader.ReadByte();
		// The 12 bytes are kept as an opaque array and written back unchanged. This preserves the
		// bytes exactly even though nothing here looks inside them.
		this.rit = reader.ReadBytes(12);
	}

	/// <summary>
	/// Writes the header fields in the same order and with the same encodings ReadHeader used: fcs
	/// for the values read with fcu, then the raw Int32, the two bytes and the array.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryFieldIO.fcs(writer, this.rij);
		BinaryFieldIO.fcs(writer, this.rik);
		BinaryFieldIO.fcs(writer, this.ril);
		BinaryFieldIO.fcs(writer, this.rim);
		BinaryFieldIO.fcs(writer, this.rin);
		BinaryFieldIO.fcs(writer, this.rio);
		BinaryFieldIO.fcs(writer, this.rip);
		writer.Write(this.riq);
		// Passing a byte field to writer.Write picks the single-byte overload, so each of these
		// emits exactly one byte, matching the ReadByte calls.
		writer.Write(this.rir);
		writer.Write(this.ris);
		// Write(byte[]) emits the whole array whatever its length. rit must still hold 12 bytes
		// for the following fields to land where a reader expects them.
		writer.Write(this.rit);
	}

	/// <summary>
	/// Reads a 26-byte opaque array followed by one fcu value. ReadContent calls this between the
	/// riu and rix values.
	/// </summary>
	private void ReadWordBlock(BinaryReader reader)
	{
		// BinaryReader.ReadBytes may return fewer than 26 bytes if the stream ends early. The
		// writer then emits the shorter array, so the record's length follows whatever was read.
		this.riv = reader.ReadBytes(26);
		this.riw = BinaryFieldIO.fcu(reader);
	}

	/// <summary>
	/// Writes the word block back in read order: the 26-byte array first, then riw through fcs.
	/// </summary>
	private void WriteWordBlock(BinaryWriter writer)
	{
		writer.Write(this.riv);
		BinaryFieldIO.fcs(writer, this.riw);
	}

	/// <summary>
	/// Reads the long block in this order: one fct value, an 8-byte array, eight Int32 values from
	/// rja to rjh, and a 44-byte array. Unlike the header, its first value uses fct rather than
	/// fcu, and the writer pairs that with fcs.
	/// </summary>
	private void ReadLongBlock(BinaryReader reader)
	{
		this.riy = BinaryFieldIO.fct(reader);
		// An opaque 8-byte run sits between the fct value and the integers. It is kept whole so it
		// round-trips unchanged.
		this.riz = reader.ReadBytes(8);
		this.rja = reader.ReadInt32();
		this.rjb = reader.ReadInt32();
		this.rjc = reader.ReadInt32();
		this.rjd = reader.ReadInt32();
		this.rje = reader.ReadInt32();
		this.rjf = reader.ReadInt32();
		this.rjg = reader.ReadInt32();
		this.rjh = reader.ReadInt32();
		// The trailing 44 bytes are stored raw, like the other fixed-size arrays, and written back
		// as they are.
		this.rji = reader.ReadBytes(44);
	}

	/// <summary>
	/// Mirrors ReadLongBlock field for field. Reordering either method alone would shift every
	/// value that follows in the stream.
	/// </summary>
	private void WriteLongBlock(BinaryWriter writer)
	{
		BinaryFieldIO.fcs(writer, this.riy);
		writer.Write(this.riz);
		writer.Write(this.rja);
		writer.Write(this.rjb);
		writer.Write(this.rjc);
		writer.Write(this.rjd);
		writer.Write(this.rje);
		writer.Write(this.rjf);
		writer.Write(this.rjg);
		writer.Write(this.rjh);
		writer.Write(this.rji);
	}

	/// <summary>
	/// Reads the main offset block, 186 consecutive values from rjk to rqp, each through
	/// BinaryFieldIO.fct. This block is read for every record regardless of rik. The position of
	/// each field is its only identity, so inserting, removing or reordering a line changes the
	/// meaning of every later value.
	/// </summary>
	private void ReadOffsetBlock(BinaryReader reader)
	{
		// The first value in the block. WriteOffsetBlock must start with the same field.
		this.rjk = BinaryFieldIO.fct(reader);
		this.rjl = BinaryFieldIO.fct(reader);
		this.rjm = BinaryFieldIO.fct(reader);
		this.rjn = BinaryFieldIO.fct(reader);
		this.rjo = BinaryFieldIO.fct(reader);
		this.rjp = BinaryFieldIO.fct(reader);
		this.rjq = BinaryFieldIO.fct(reader);
		this.rjr = BinaryFieldIO.fct(reader);
		this.rjs = BinaryFieldIO.fct(reader);
		this.rjt = BinaryFieldIO.fct(reader);
		this.rju = BinaryFieldIO.fct(reader);
		this.rjv = BinaryFieldIO.fct(reader);
		this.rjw = BinaryFieldIO.fct(reader);
		this.rjx = BinaryFieldIO.fct(reader);
		this.rjy = BinaryFieldIO.fct(reader);
		this.rjz = BinaryFieldIO.fct(reader);
		this.rka = BinaryFieldIO.fct(reader);
		this.rkb = BinaryFieldIO.fct(reader);
		this.rkc = BinaryFieldIO.fct(reader);
		this.rkd = BinaryFieldIO.fct(reader);
		this.rke = BinaryFieldIO.fct(reader);
		this.rkf = BinaryFieldIO.fct(reader);
		this.rkg = BinaryFieldIO.fct(reader);
		this.rkh = BinaryFieldIO.fct(reader);
		this.rki = BinaryFieldIO.fct(reader);
		this.rkj = BinaryFieldIO.fct(reader);
		this.rkk = BinaryFieldIO.fct(reader);
		this.rkl = BinaryFieldIO.fct(reader);
		this.rkm = BinaryFieldIO.fct(reader);
		this.rkn = BinaryFieldIO.fct(reader);
		this.rko = BinaryFieldIO.fct(reader);
		this.rkp = BinaryFieldIO.fct(reader);
		this.rkq = BinaryFieldIO.fct(reader);
		this.rkr = BinaryFieldIO.fct(reader);
		this.rks = BinaryFieldIO.fct(reader);
		this.rkt = BinaryFieldIO.fct(reader);
		this.rku = BinaryFieldIO.fct(reader);
		this.rkv = BinaryFieldIO.fct(reader);
		this.rkw = BinaryFieldIO.fct(reader);
		this.rkx = BinaryFieldIO.fct(reader);
		this.rky = BinaryFieldIO.fct(reader);
		this.rkz = BinaryFieldIO.fct(reader);
		this.rla = BinaryFieldIO.fct(reader);
		this.rlb = BinaryFieldIO.fct(reader);
		this.rlc = BinaryFieldIO.fct(reader);
		this.rld = BinaryFieldIO.fct(reader);
		this.rle = BinaryFieldIO.fct(reader);
		this.rlf = BinaryFieldIO.fct(reader);
		this.rlg = BinaryFieldIO.fct(reader);
		this.rlh = BinaryFieldIO.fct(reader);
		this.rli = BinaryFieldIO.fct(reader);
		this.rlj = BinaryFieldIO.fct(reader);
		this.rlk = BinaryFieldIO.fct(reader);
		this.rll = BinaryFieldIO.fct(reader);
		this.rlm = BinaryFieldIO.fct(reader);
		this.rln = BinaryFieldIO.fct(reader);
		this.rlo = BinaryFieldIO.fct(reader);
		this.rlp = BinaryFieldIO.fct(reader);
		this.rlq = BinaryFieldIO.fct(reader);
		this.rlr = BinaryFieldIO.fct(reader);
		this.rls = BinaryFieldIO.fct(reader);
		this.rlt = BinaryFieldIO.fct(reader);
		this.rlu = BinaryFieldIO.fct(reader);
		this.rlv = BinaryFieldIO.fct(reader);
		this.rlw = BinaryFieldIO.fct(reader);
		this.rlx = BinaryFieldIO.fct(reader);
		this.rly = BinaryFieldIO.fct(reader);
		this.rlz = BinaryFieldIO.fct(reader);
		this.rma = BinaryFieldIO.fct(reader);
		this.rmb = BinaryFieldIO.fct(reader);
		this.rmc = BinaryFieldIO.fct(reader);
		this.rmd = BinaryFieldIO.fct(reader);
		this.rme = BinaryFieldIO.fct(reader);
		this.rmf = BinaryFieldIO.fct(reader);
		this.rmg = BinaryFieldIO.fct(reader);
		this.rmh = BinaryFieldIO.fct(reader);
		this.rmi = BinaryFieldIO.fct(reader);
		this.rmj = BinaryFieldIO.fct(reader);
		this.rmk = BinaryFieldIO.fct(reader);
		this.rml = BinaryFieldIO.fct(reader);
		this.rmm = BinaryFieldIO.fct(reader);
		this.rmn = BinaryFieldIO.fct(reader);
		this.rmo = BinaryFieldIO.fct(reader);
		this.rmp = BinaryFieldIO.fct(reader);
		this.rmq = BinaryFieldIO.fct(reader);
		this.rmr = BinaryFieldIO.fct(reader);
		this.rms = BinaryFieldIO.fct(reader);
		this.rmt = BinaryFieldIO.fct(reader);
		this.rmu = BinaryFieldIO.fct(reader);
		this.rmv = BinaryFieldIO.fct(reader);
		this.rmw = BinaryFieldIO.fct(reader);
		this.rmx = BinaryFieldIO.fct(reader);
		this.rmy = BinaryFieldIO.fct(reader);
		this.rmz = BinaryFieldIO.fct(reader);
		this.rna = BinaryFieldIO.fct(reader);
		this.rnb = BinaryFieldIO.fct(reader);
		this.rnc = BinaryFieldIO.fct(reader);
		this.rnd = BinaryFieldIO.fct(reader);
		this.rne = BinaryFieldIO.fct(reader);
		this.rnf = BinaryFieldIO.fct(reader);
		this.rng = BinaryFieldIO.fct(reader);
		this.rnh = BinaryFieldIO.fct(reader);
		this.rni = BinaryFieldIO.fct(reader);
		this.rnj = BinaryFieldIO.fct(reader);
		this.rnk = BinaryFieldIO.fct(reader);
		this.rnl = BinaryFieldIO.fct(reader);
		this.rnm = BinaryFieldIO.fct(reader);
		this.rnn = BinaryFieldIO.fct(reader);
		this.rno = BinaryFieldIO.fct(reader);
		this.rnp = BinaryFieldIO.fct(reader);
		this.rnq = BinaryFieldIO.fct(reader);
		this.rnr = BinaryFieldIO.fct(reader);
		this.rns = BinaryFieldIO.fct(reader);
		this.rnt = BinaryFieldIO.fct(reader);
		this.rnu = BinaryFieldIO.fct(reader);
		this.rnv = BinaryFieldIO.fct(reader);
		this.rnw = BinaryFieldIO.fct(reader);
		this.rnx = BinaryFieldIO.fct(reader);
		this.rny = BinaryFieldIO.fct(reader);
		this.rnz = BinaryFieldIO.fct(reader);
		this.roa = BinaryFieldIO.fct(reader);
		this.rob = BinaryFieldIO.fct(reader);
		this.roc = BinaryFieldIO.fct(reader);
		this.rod = BinaryFieldIO.fct(reader);
		this.roe = BinaryFieldIO.fct(reader);
		this.rof = BinaryFieldIO.fct(reader);
		this.rog = BinaryFieldIO.fct(reader);
		this.roh = BinaryFieldIO.fct(reader);
		// The sequence runs from roh straight to roj. The same jump appears in WriteOffsetBlock,
		// so the two lists stay aligned.
		this.roj = BinaryFieldIO.fct(reader);
		this.rok = BinaryFieldIO.fct(reader);
		this.rol = BinaryFieldIO.fct(reader);
		this.rom = BinaryFieldIO.fct(reader);
		this.ron = BinaryFieldIO.fct(reader);
		this.roo = BinaryFieldIO.fct(reader);
		this.rop = BinaryFieldIO.fct(reader);
		this.roq = BinaryFieldIO.fct(reader);
		this.ror = BinaryFieldIO.fct(reader);
		this.ros = BinaryFieldIO.fct(reader);
		this.rot = BinaryFieldIO.fct(reader);
		this.rou = BinaryFieldIO.fct(reader);
		this.rov = BinaryFieldIO.fct(reader);
		// Likewise rov is followed by rox here and in the writer. Any edit must keep both methods'
		// lists identical.
		this.rox = BinaryFieldIO.fct(reader);
		this.roy = BinaryFieldIO.fct(reader);
		this.roz = BinaryFieldIO.fct(reader);
		this.rpa = BinaryFieldIO.fct(reader);
		this.rpb = BinaryFieldIO.fct(reader);
		this.rpc = BinaryFieldIO.fct(reader);
		this.rpd = BinaryFieldIO.fct(reader);
		this.rpe = BinaryFieldIO.fct(reader);
		this.rpf = BinaryFieldIO.fct(reader);
		this.rpg = BinaryFieldIO.fct(reader);
		this.rph = BinaryFieldIO.fct(reader);
		this.rpi = BinaryFieldIO.fct(reader);
		this.rpj = BinaryFieldIO.fct(reader);
		this.rpk = BinaryFieldIO.fct(reader);
		this.rpl = BinaryFieldIO.fct(reader);
		this.rpm = BinaryFieldIO.fct(reader);
		this.rpn = BinaryFieldIO.fct(reader);
		this.rpo = BinaryFieldIO.fct(reader);
		this.rpp = BinaryFieldIO.fct(reader);
		this.rpq = BinaryFieldIO.fct(reader);
		this.rpr = BinaryFieldIO.fct(reader);
		this.rps = BinaryFieldIO.fct(reader);
		this.rpt = BinaryFieldIO.fct(reader);
		this.rpu = BinaryFieldIO.fct(reader);
		this.rpv = BinaryFieldIO.fct(reader);
		this.rpw = BinaryFieldIO.fct(reader);
		this.rpx = BinaryFieldIO.fct(reader);
		this.rpy = BinaryFieldIO.fct(reader);
		this.rpz = BinaryFieldIO.fct(reader);
		this.rqa = BinaryFieldIO.fct(reader);
		this.rqb = BinaryFieldIO.fct(reader);
		this.rqc = BinaryFieldIO.fct(reader);
		this.rqd = BinaryFieldIO.fct(reader);
		this.rqe = BinaryFieldIO.fct(reader);
		this.rqf = BinaryFieldIO.fct(reader);
		this.rqg = BinaryFieldIO.fct(reader);
		this.rqh = BinaryFieldIO.fct(reader);
		this.rqi = BinaryFieldIO.fct(reader);
		this.rqj = BinaryFieldIO.fct(reader);
		this.rqk = BinaryFieldIO.fct(reader);
		this.rql = BinaryFieldIO.fct(reader);
		this.rqm = BinaryFieldIO.fct(reader);
		this.rqn = BinaryFieldIO.fct(reader);
		this.rqo = BinaryFieldIO.fct(reader);
		// rqp closes the main block. ReadContent moves straight on to the optional blocks after
		// it.
		this.rqp = BinaryFieldIO.fct(reader);
	}

	/// <summary>
	/// Writes the 186 main-block values with fcs in exactly the order ReadOffsetBlock read them.
	/// These values include every field that AdvanceTimers adjusts, so shifted values are saved
	/// here.
	/// </summary>
	private void WriteOffsetBlock(BinaryWriter writer)
	{
		BinaryFieldIO.fcs(writer, this.rjk);
		BinaryFieldIO.fcs(writer, this.rjl);
		BinaryFieldIO.fcs(writer, this.rjm);
		BinaryFieldIO.fcs(writer, this.rjn);
		BinaryFieldIO.fcs(writer, this.rjo);
		BinaryFieldIO.fcs(writer, this.rjp);
		BinaryFieldIO.fcs(writer, this.rjq);
		BinaryFieldIO.fcs(writer, this.rjr);
		BinaryFieldIO.fcs(writer, this.rjs);
		BinaryFieldIO.fcs(writer, this.rjt);
		BinaryFieldIO.fcs(writer, this.rju);
		BinaryFieldIO.fcs(writer, this.rjv);
		BinaryFieldIO.fcs(writer, this.rjw);
		BinaryFieldIO.fcs(writer, this.rjx);
		BinaryFieldIO.fcs(writer, this.rjy);
		BinaryFieldIO.fcs(writer, this.rjz);
		BinaryFieldIO.fcs(writer, this.rka);
		BinaryFieldIO.fcs(writer, this.rkb);
		BinaryFieldIO.fcs(writer, this.rkc);
		BinaryFieldIO.fcs(writer, this.rkd);
		BinaryFieldIO.fcs(writer, this.rke);
		BinaryFieldIO.fcs(writer, this.rkf);
		BinaryFieldIO.fcs(writer, this.rkg);
		BinaryFieldIO.fcs(writer, this.rkh);
		BinaryFieldIO.fcs(writer, this.rki);
		BinaryFieldIO.fcs(writer, this.rkj);
		BinaryFieldIO.fcs(writer, this.rkk);
		BinaryFieldIO.fcs(writer, this.rkl);
		BinaryFieldIO.fcs(writer, this.rkm);
		BinaryFieldIO.fcs(writer, this.rkn);
		BinaryFieldIO.fcs(writer, this.rko);
		BinaryFieldIO.fcs(writer, this.rkp);
		BinaryFieldIO.fcs(writer, this.rkq);
		BinaryFieldIO.fcs(writer, this.rkr);
		BinaryFieldIO.fcs(writer, this.rks);
		BinaryFieldIO.fcs(writer, this.rkt);
		BinaryFieldIO.fcs(writer, this.rku);
		BinaryFieldIO.fcs(writer, this.rkv);
		BinaryFieldIO.fcs(writer, this.rkw);
		BinaryFieldIO.fcs(writer, this.rkx);
		BinaryFieldIO.fcs(writer, this.rky);
		BinaryFieldIO.fcs(writer, this.rkz);
		BinaryFieldIO.fcs(writer, this.rla);
		BinaryFieldIO.fcs(writer, this.rlb);
		BinaryFieldIO.fcs(writer, this.rlc);
		BinaryFieldIO.fcs(writer, this.rld);
		BinaryFieldIO.fcs(writer, this.rle);
		BinaryFieldIO.fcs(writer, this.rlf);
		BinaryFieldIO.fcs(writer, this.rlg);
		BinaryFieldIO.fcs(writer, this.rlh);
		BinaryFieldIO.fcs(writer, this.rli);
		BinaryFieldIO.fcs(writer, this.rlj);
		BinaryFieldIO.fcs(writer, this.rlk);
		BinaryFieldIO.fcs(writer, this.rll);
		BinaryFieldIO.fcs(writer, this.rlm);
		BinaryFieldIO.fcs(writer, this.rln);
		BinaryFieldIO.fcs(writer, this.rlo);
		BinaryFieldIO.fcs(writer, this.rlp);
		BinaryFieldIO.fcs(writer, this.rlq);
		BinaryFieldIO.fcs(writer, this.rlr);
		BinaryFieldIO.fcs(writer, this.rls);
		BinaryFieldIO.fcs(writer, this.rlt);
		BinaryFieldIO.fcs(writer, this.rlu);
		BinaryFieldIO.fcs(writer, this.rlv);
		BinaryFieldIO.fcs(writer, this.rlw);
		BinaryFieldIO.fcs(writer, this.rlx);
		BinaryFieldIO.fcs(writer, this.rly);
		BinaryFieldIO.fcs(writer, this.rlz);
		BinaryFieldIO.fcs(writer, this.rma);
		BinaryFieldIO.fcs(writer, this.rmb);
		BinaryFieldIO.fcs(writer, this.rmc);
		BinaryFieldIO.fcs(writer, this.rmd);
		BinaryFieldIO.fcs(writer, this.rme);
		BinaryFieldIO.fcs(writer, this.rmf);
		BinaryFieldIO.fcs(writer, this.rmg);
		BinaryFieldIO.fcs(writer, this.rmh);
		BinaryFieldIO.fcs(writer, this.rmi);
		BinaryFieldIO.fcs(writer, this.rmj);
		BinaryFieldIO.fcs(writer, this.rmk);
		BinaryFieldIO.fcs(writer, this.rml);
		BinaryFieldIO.fcs(writer, this.rmm);
		BinaryFieldIO.fcs(writer, this.rmn);
		BinaryFieldIO.fcs(writer, this.rmo);
		BinaryFieldIO.fcs(writer, this.rmp);
		BinaryFieldIO.fcs(writer, this.rmq);
		BinaryFieldIO.fcs(writer, this.rmr);
		BinaryFieldIO.fcs(writer, this.rms);
		BinaryFieldIO.fcs(writer, this.rmt);
		BinaryFieldIO.fcs(writer, this.rmu);
		BinaryFieldIO.fcs(writer, this.rmv);
		BinaryFieldIO.fcs(writer, this.rmw);
		BinaryFieldIO.fcs(writer, this.rmx);
		BinaryFieldIO.fcs(writer, this.rmy);
		BinaryFieldIO.fcs(writer, this.rmz);
		BinaryFieldIO.fcs(writer, this.rna);
		BinaryFieldIO.fcs(writer, this.rnb);
		BinaryFieldIO.fcs(writer, this.rnc);
		BinaryFieldIO.fcs(writer, this.rnd);
		BinaryFieldIO.fcs(writer, this.rne);
		BinaryFieldIO.fcs(writer, this.rnf);
		BinaryFieldIO.fcs(writer, this.rng);
		BinaryFieldIO.fcs(writer, this.rnh);
		BinaryFieldIO.fcs(writer, this.rni);
		BinaryFieldIO.fcs(writer, this.rnj);
		BinaryFieldIO.fcs(writer, this.rnk);
		BinaryFieldIO.fcs(writer, this.rnl);
		BinaryFieldIO.fcs(writer, this.rnm);
		BinaryFieldIO.fcs(writer, this.rnn);
		BinaryFieldIO.fcs(writer, this.rno);
		BinaryFieldIO.fcs(writer, this.rnp);
		BinaryFieldIO.fcs(writer, this.rnq);
		BinaryFieldIO.fcs(writer, this.rnr);
		BinaryFieldIO.fcs(writer, this.rns);
		BinaryFieldIO.fcs(writer, this.rnt);
		BinaryFieldIO.fcs(writer, this.rnu);
		BinaryFieldIO.fcs(writer, this.rnv);
		BinaryFieldIO.fcs(writer, this.rnw);
		BinaryFieldIO.fcs(writer, this.rnx);
		BinaryFieldIO.fcs(writer, this.rny);
		BinaryFieldIO.fcs(writer, this.rnz);
		BinaryFieldIO.fcs(writer, this.roa);
		BinaryFieldIO.fcs(writer, this.rob);
		BinaryFieldIO.fcs(writer, this.roc);
		BinaryFieldIO.fcs(writer, this.rod);
		BinaryFieldIO.fcs(writer, this.roe);
		BinaryFieldIO.fcs(writer, this.rof);
		BinaryFieldIO.fcs(writer, this.rog);
		BinaryFieldIO.fcs(writer, this.roh);
		BinaryFieldIO.fcs(writer, this.roj);
		BinaryFieldIO.fcs(writer, this.rok);
		BinaryFieldIO.fcs(writer, this.rol);
		BinaryFieldIO.fcs(writer, this.rom);
		BinaryFieldIO.fcs(writer, this.ron);
		BinaryFieldIO.fcs(writer, this.roo);
		BinaryFieldIO.fcs(writer, this.rop);
		BinaryFieldIO.fcs(writer, this.roq);
		BinaryFieldIO.fcs(writer, this.ror);
		BinaryFieldIO.fcs(writer, this.ros);
		BinaryFieldIO.fcs(writer, this.rot);
		BinaryFieldIO.fcs(writer, this.rou);
		BinaryFieldIO.fcs(writer, this.rov);
		BinaryFieldIO.fcs(writer, this.rox);
		BinaryFieldIO.fcs(writer, this.roy);
		BinaryFieldIO.fcs(writer, this.roz);
		BinaryFieldIO.fcs(writer, this.rpa);
		BinaryFieldIO.fcs(writer, this.rpb);
		BinaryFieldIO.fcs(writer, this.rpc);
		BinaryFieldIO.fcs(writer, this.rpd);
		BinaryFieldIO.fcs(writer, this.rpe);
		BinaryFieldIO.fcs(writer, this.rpf);
		BinaryFieldIO.fcs(writer, this.rpg);
		BinaryFieldIO.fcs(writer, this.rph);
		BinaryFieldIO.fcs(writer, this.rpi);
		BinaryFieldIO.fcs(writer, this.rpj);
		BinaryFieldIO.fcs(writer, this.rpk);
		BinaryFieldIO.fcs(writer, this.rpl);
		BinaryFieldIO.fcs(writer, this.rpm);
		BinaryFieldIO.fcs(writer, this.rpn);
		BinaryFieldIO.fcs(writer, this.rpo);
		BinaryFieldIO.fcs(writer, this.rpp);
		BinaryFieldIO.fcs(writer, this.rpq);
		BinaryFieldIO.fcs(writer, this.rpr);
		BinaryFieldIO.fcs(writer, this.rps);
		BinaryFieldIO.fcs(writer, this.rpt);
		BinaryFieldIO.fcs(writer, this.rpu);
		BinaryFieldIO.fcs(writer, this.rpv);
		BinaryFieldIO.fcs(writer, this.rpw);
		BinaryFieldIO.fcs(writer, this.rpx);
		BinaryFieldIO.fcs(writer, this.rpy);
		BinaryFieldIO.fcs(writer, this.rpz);
		BinaryFieldIO.fcs(writer, this.rqa);
		BinaryFieldIO.fcs(writer, this.rqb);
		BinaryFieldIO.fcs(writer, this.rqc);
		BinaryFieldIO.fcs(writer, this.rqd);
		BinaryFieldIO.fcs(writer, this.rqe);
		BinaryFieldIO.fcs(writer, this.rqf);
		BinaryFieldIO.fcs(writer, this.rqg);
		BinaryFieldIO.fcs(writer, this.rqh);
		BinaryFieldIO.fcs(writer, this.rqi);
		BinaryFieldIO.fcs(writer, this.rqj);
		BinaryFieldIO.fcs(writer, this.rqk);
		BinaryFieldIO.fcs(writer, this.rql);
		BinaryFieldIO.fcs(writer, this.rqm);
		BinaryFieldIO.fcs(writer, this.rqn);
		BinaryFieldIO.fcs(writer, this.rqo);
		// The last main-block value. Anything written after this point is optional and depends on
		// rik.
		BinaryFieldIO.fcs(writer, this.rqp);
	}

	/// <summary>
	/// Reads 30 more fct values, rqq to rrt. ReadContent calls this only when rik is at least 217.
	/// For lower rik these fields keep whatever they held before the read.
	/// </summary>
	private void ReadOffsetBlock2000(BinaryReader reader)
	{
		this.rqq = BinaryFieldIO.fct(reader);
		this.rqr = BinaryFieldIO.fct(reader);
		this.rqs = BinaryFieldIO.fct(reader);
		this.rqt = BinaryFieldIO.fct(reader);
		this.rqu = BinaryFieldIO.fct(reader);
		this.rqv = BinaryFieldIO.fct(reader);
		this.rqw = BinaryFieldIO.fct(reader);
		this.rqx = BinaryFieldIO.fct(reader);
		this.rqy = BinaryFieldIO.fct(reader);
		this.rqz = BinaryFieldIO.fct(reader);
		this.rra = BinaryFieldIO.fct(reader);
		this.rrb = BinaryFieldIO.fct(reader);
		this.rrc = BinaryFieldIO.fct(reader);
		this.rrd = BinaryFieldIO.fct(reader);
		this.rre = BinaryFieldIO.fct(reader);
		this.rrf = BinaryFieldIO.fct(reader);
		this.rrg = BinaryFieldIO.fct(reader);
		this.rrh = BinaryFieldIO.fct(reader);
		this.rri = BinaryFieldIO.fct(reader);
		this.rrj = BinaryFieldIO.fct(reader);
		this.rrk = BinaryFieldIO.fct(reader);
		this.rrl = BinaryFieldIO.fct(reader);
		this.rrm = BinaryFieldIO.fct(reader);
		this.rrn = BinaryFieldIO.fct(reader);
		this.rro = BinaryFieldIO.fct(reader);
		this.rrp = BinaryFieldIO.fct(reader);
		this.rrq = BinaryFieldIO.fct(reader);
		this.rrr = BinaryFieldIO.fct(reader);
		this.rrs = BinaryFieldIO.fct(reader);
		// rrt ends this block. The next block, if present, starts immediately after it with no
		// marker between them.
		this.rrt = BinaryFieldIO.fct(reader);
	}

	/// <summary>
	/// Writes the same 30 values in read order. WriteContent uses the same 217 test, so this runs
	/// only when rik is high enough.
	/// </summary>
	private void WriteOffsetBlock2000(BinaryWriter writer)
	{
		BinaryFieldIO.fcs(writer, this.rqq);
		BinaryFieldIO.fcs(writer, this.rqr);
		BinaryFieldIO.fcs(writer, this.rqs);
		BinaryFieldIO.fcs(writer, this.rqt);
		BinaryFieldIO.fcs(writer, this.rqu);
		BinaryFieldIO.fcs(writer, this.rqv);
		BinaryFieldIO.fcs(writer, this.rqw);
		BinaryFieldIO.fcs(writer, this.rqx);
		BinaryFieldIO.fcs(writer, this.rqy);
		BinaryFieldIO.fcs(writer, this.rqz);
		BinaryFieldIO.fcs(writer, this.rra);
		BinaryFieldIO.fcs(writer, this.rrb);
		BinaryFieldIO.fcs(writer, this.rrc);
		BinaryFieldIO.fcs(writer, this.rrd);
		BinaryFieldIO.fcs(writer, this.rre);
		BinaryFieldIO.fcs(writer, this.rrf);
		BinaryFieldIO.fcs(writer, this.rrg);
		BinaryFieldIO.fcs(writer, this.rrh);
		BinaryFieldIO.fcs(writer, this.rri);
		BinaryFieldIO.fcs(writer, this.rrj);
		BinaryFieldIO.fcs(writer, this.rrk);
		BinaryFieldIO.fcs(writer, this.rrl);
		BinaryFieldIO.fcs(writer, this.rrm);
		BinaryFieldIO.fcs(writer, this.rrn);
		BinaryFieldIO.fcs(writer, this.rro);
		BinaryFieldIO.fcs(writer, this.rrp);
		BinaryFieldIO.fcs(writer, this.rrq);
		BinaryFieldIO.fcs(writer, this.rrr);
		BinaryFieldIO.fcs(writer, this.rrs);
		BinaryFieldIO.fcs(writer, this.rrt);
	}

	/// <summary>
	/// Reads 56 fct values from rru to rtz. ReadContent calls this only when rik is at least 257,
	/// which also implies the 217 block came first.
	/// </summary>
	private void ReadOffsetBlock2002(BinaryReader reader)
	{
		this.rru = BinaryFieldIO.fct(reader);
		this.rrv = BinaryFieldIO.fct(reader);
		this.rrw = BinaryFieldIO.fct(reader);
		this.rrx = BinaryFieldIO.fct(reader);
		this.rry = BinaryFieldIO.fct(reader);
		this.rrz = BinaryFieldIO.fct(reader);
		this.rsa = BinaryFieldIO.fct(reader);
		this.rsb = BinaryFieldIO.fct(reader);
		this.rsc = BinaryFieldIO.fct(reader);
		this.rsd = BinaryFieldIO.fct(reader);
		this.rse = BinaryFieldIO.fct(reader);
		this.rsf = BinaryFieldIO.fct(reader);
		this.rsg = BinaryFieldIO.fct(reader);
		this.rsh = BinaryFieldIO.fct(reader);
		this.rsi = BinaryFieldIO.fct(reader);
		this.rsj = BinaryFieldIO.fct(reader);
		this.rsk = BinaryFieldIO.fct(reader);
		this.rsl = BinaryFieldIO.fct(reader);
		this.rsm = BinaryFieldIO.fct(reader);
		this.rsn = BinaryFieldIO.fct(reader);
		this.rso = BinaryFieldIO.fct(reader);
		this.rsp = BinaryFieldIO.fct(reader);
		this.rsq = BinaryFieldIO.fct(reader);
		this.rsr = BinaryFieldIO.fct(reader);
		this.rss = BinaryFieldIO.fct(reader);
		this.rst = BinaryFieldIO.fct(reader);
		this.rsu = BinaryFieldIO.fct(reader);
		this.rsv = BinaryFieldIO.fct(reader);
		this.rsw = BinaryFieldIO.fct(reader);
		this.rsx = BinaryFieldIO.fct(reader);
		this.rsy = BinaryFieldIO.fct(reader);
		this.rsz = BinaryFieldIO.fct(reader);
		this.rta = BinaryFieldIO.fct(reader);
		this.rtb = BinaryFieldIO.fct(reader);
		this.rtc = BinaryFieldIO.fct(reader);
		this.rtd = BinaryFieldIO.fct(reader);
		this.rte = BinaryFieldIO.fct(reader);
		// The sequence steps from rte to rtg, and later from rtr to rtt. WriteOffsetBlock2002 has
		// the identical steps, so the two methods stay paired.
		this.rtg = BinaryFieldIO.fct(reader);
		this.rth = BinaryFieldIO.fct(reader);
		this.rti = BinaryFieldIO.fct(reader);
		this.rtj = BinaryFieldIO.fct(reader);
		this.rtk = BinaryFieldIO.fct(reader);
		this.rtl = BinaryFieldIO.fct(reader);
		this.rtm = BinaryFieldIO.fct(reader);
		this.rtn = BinaryFieldIO.fct(reader);
		this.rto = BinaryFieldIO.fct(reader);
		this.rtp = BinaryFieldIO.fct(reader);
		this.rtq = BinaryFieldIO.fct(reader);
		this.rtr = BinaryFieldIO.fct(reader);
		this.rtt = BinaryFieldIO.fct(reader);
		this.rtu = BinaryFieldIO.fct(reader);
		this.rtv = BinaryFieldIO.fct(reader);
		this.rtw = BinaryFieldIO.fct(reader);
		this.rtx = BinaryFieldIO.fct(reader);
		this.rty = BinaryFieldIO.fct(reader);
		this.rtz = BinaryFieldIO.fct(reader);
	}

	/// <summary>
	/// Writes the 56 values in the order ReadOffsetBlock2002 read them. It is reached only when rik
	/// is at least 257.
	/// </summary>
	private void WriteOffsetBlock2002(BinaryWriter writer)
	{
		BinaryFieldIO.fcs(writer, this.rru);
		BinaryFieldIO.fcs(writer, this.rrv);
		BinaryFieldIO.fcs(writer, this.rrw);
		BinaryFieldIO.fcs(writer, this.rrx);
		BinaryFieldIO.fcs(writer, this.rry);
		BinaryFieldIO.fcs(writer, this.rrz);
		BinaryFieldIO.fcs(writer, this.rsa);
		BinaryFieldIO.fcs(writer, this.rsb);
		BinaryFieldIO.fcs(writer, this.rsc);
		BinaryFieldIO.fcs(writer, this.rsd);
		BinaryFieldIO.fcs(writer, this.rse);
		BinaryFieldIO.fcs(writer, this.rsf);
		BinaryFieldIO.fcs(writer, this.rsg);
		BinaryFieldIO.fcs(writer, this.rsh);
		BinaryFieldIO.fcs(writer, this.rsi);
		BinaryFieldIO.fcs(writer, this.rsj);
		BinaryFieldIO.fcs(writer, this.rsk);
		BinaryFieldIO.fcs(writer, this.rsl);
		BinaryFieldIO.fcs(writer, this.rsm);
		BinaryFieldIO.fcs(writer, this.rsn);
		BinaryFieldIO.fcs(writer, this.rso);
		BinaryFieldIO.fcs(writer, this.rsp);
		BinaryFieldIO.fcs(writer, this.rsq);
		BinaryFieldIO.fcs(writer, this.rsr);
		BinaryFieldIO.fcs(writer, this.rss);
		BinaryFieldIO.fcs(writer, this.rst);
		BinaryFieldIO.fcs(writer, this.rsu);
		BinaryFieldIO.fcs(writer, this.rsv);
		BinaryFieldIO.fcs(writer, this.rsw);
		BinaryFieldIO.fcs(writer, this.rsx);
		BinaryFieldIO.fcs(writer, this.rsy);
		BinaryFieldIO.fcs(writer, this.rsz);
		BinaryFieldIO.fcs(writer, this.rta);
		BinaryFieldIO.fcs(writer, this.rtb);
		BinaryFieldIO.fcs(writer, this.rtc);
		BinaryFieldIO.fcs(writer, this.rtd);
		BinaryFieldIO.fcs(writer, this.rte);
		BinaryFieldIO.fcs(writer, this.rtg);
		BinaryFieldIO.fcs(writer, this.rth);
		BinaryFieldIO.fcs(writer, this.rti);
		BinaryFieldIO.fcs(writer, this.rtj);
		BinaryFieldIO.fcs(writer, this.rtk);
		BinaryFieldIO.fcs(writer, this.rtl);
		BinaryFieldIO.fcs(writer, this.rtm);
		BinaryFieldIO.fcs(writer, this.rtn);
		BinaryFieldIO.fcs(writer, this.rto);
		BinaryFieldIO.fcs(writer, this.rtp);
		BinaryFieldIO.fcs(writer, this.rtq);
		BinaryFieldIO.fcs(writer, this.rtr);
		BinaryFieldIO.fcs(writer, this.rtt);
		BinaryFieldIO.fcs(writer, this.rtu);
		BinaryFieldIO.fcs(writer, this.rtv);
		BinaryFieldIO.fcs(writer, this.rtw);
		BinaryFieldIO.fcs(writer, this.rtx);
		BinaryFieldIO.fcs(writer, this.rty);
		BinaryFieldIO.fcs(writer, this.rtz);
	}

	/// <summary>
	/// Reads 56 fct values, rua to rwd, present when rik is at least 268. Because the version
	/// checks in ReadContent are cumulative, this block always follows the 217 and 257 blocks.
	/// </summary>
	private void ReadOffsetBlock2003(BinaryReader reader)
	{
		this.rua = BinaryFieldIO.fct(reader);
		this.rub = BinaryFieldIO.fct(reader);
		this.ruc = BinaryFieldIO.fct(reader);
		this.rud = BinaryFieldIO.fct(reader);
		this.rue = BinaryFieldIO.fct(reader);
		this.ruf = BinaryFieldIO.fct(reader);
		this.rug = BinaryFieldIO.fct(reader);
		this.ruh = BinaryFieldIO.fct(reader);
		this.rui = BinaryFieldIO.fct(reader);
		this.ruj = BinaryFieldIO.fct(reader);
		this.ruk = BinaryFieldIO.fct(reader);
		this.rul = BinaryFieldIO.fct(reader);
		this.rum = BinaryFieldIO.fct(reader);
		this.run = BinaryFieldIO.fct(reader);
		this.ruo = BinaryFieldIO.fct(reader);
		this.rup = BinaryFieldIO.fct(reader);
		this.ruq = BinaryFieldIO.fct(reader);
		this.rur = BinaryFieldIO.fct(reader);
		this.rus = BinaryFieldIO.fct(reader);
		this.rut = BinaryFieldIO.fct(reader);
		this.ruu = BinaryFieldIO.fct(reader);
		this.ruv = BinaryFieldIO.fct(reader);
		this.ruw = BinaryFieldIO.fct(reader);
		this.rux = BinaryFieldIO.fct(reader);
		this.ruy = BinaryFieldIO.fct(reader);
		this.ruz = BinaryFieldIO.fct(reader);
		this.rva = BinaryFieldIO.fct(reader);
		this.rvb = BinaryFieldIO.fct(reader);
		this.rvc = BinaryFieldIO.fct(reader);
		this.rvd = BinaryFieldIO.fct(reader);
		this.rve = BinaryFieldIO.fct(reader);
		this.rvf = BinaryFieldIO.fct(reader);
		this.rvg = BinaryFieldIO.fct(reader);
		this.rvh = BinaryFieldIO.fct(reader);
		this.rvi = BinaryFieldIO.fct(reader);
		this.rvj = BinaryFieldIO.fct(reader);
		this.rvk = BinaryFieldIO.fct(reader);
		this.rvl = BinaryFieldIO.fct(reader);
		this.rvm = BinaryFieldIO.fct(reader);
		this.rvn = BinaryFieldIO.fct(reader);
		this.rvo = BinaryFieldIO.fct(reader);
		this.rvp = BinaryFieldIO.fct(reader);
		this.rvq = BinaryFieldIO.fct(reader);
		this.rvr = BinaryFieldIO.fct(reader);
		this.rvs = BinaryFieldIO.fct(reader);
		this.rvt = BinaryFieldIO.fct(reader);
		this.rvu = BinaryFieldIO.fct(reader);
		this.rvv = BinaryFieldIO.fct(reader);
		this.rvw = BinaryFieldIO.fct(reader);
		this.rvx = BinaryFieldIO.fct(reader);
		this.rvy = BinaryFieldIO.fct(reader);
		this.rvz = BinaryFieldIO.fct(reader);
		this.rwa = BinaryFieldIO.fct(reader);
		this.rwb = BinaryFieldIO.fct(reader);
		this.rwc = BinaryFieldIO.fct(reader);
		// rwd is the last value in this block. Only the 152-byte tail can follow it.
		this.rwd = BinaryFieldIO.fct(reader);
	}

	/// <summary>
	/// Writes the 56 values from rua to rwd in read order. It is used when rik is at least 268.
	/// </summary>
	private void WriteOffsetBlock2003(BinaryWriter writer)
	{
		BinaryFieldIO.fcs(writer, this.rua);
		BinaryFieldIO.fcs(writer, this.rub);
		BinaryFieldIO.fcs(writer, this.ruc);
		BinaryFieldIO.fcs(writer, this.rud);
		BinaryFieldIO.fcs(writer, this.rue);
		BinaryFieldIO.fcs(writer, this.ruf);
		BinaryFieldIO.fcs(writer, this.rug);
		BinaryFieldIO.fcs(writer, this.ruh);
		BinaryFieldIO.fcs(writer, this.rui);
		BinaryFieldIO.fcs(writer, this.ruj);
		BinaryFieldIO.fcs(writer, this.ruk);
		BinaryFieldIO.fcs(writer, this.rul);
		BinaryFieldIO.fcs(writer, this.rum);
		BinaryFieldIO.fcs(writer, this.run);
		BinaryFieldIO.fcs(writer, this.ruo);
		BinaryFieldIO.fcs(writer, this.rup);
		BinaryFieldIO.fcs(writer, this.ruq);
		BinaryFieldIO.fcs(writer, this.rur);
		BinaryFieldIO.fcs(writer, this.rus);
		BinaryFieldIO.fcs(writer, this.rut);
		BinaryFieldIO.fcs(writer, this.ruu);
		BinaryFieldIO.fcs(writer, this.ruv);
		BinaryFieldIO.fcs(writer, this.ruw);
		BinaryFieldIO.fcs(writer, this.rux);
		BinaryFieldIO.fcs(writer, this.ruy);
		BinaryFieldIO.fcs(writer, this.ruz);
		BinaryFieldIO.fcs(writer, this.rva);
		BinaryFieldIO.fcs(writer, this.rvb);
		BinaryFieldIO.fcs(writer, this.rvc);
		BinaryFieldIO.fcs(writer, this.rvd);
		BinaryFieldIO.fcs(writer, this.rve);
		BinaryFieldIO.fcs(writer, this.rvf);
		BinaryFieldIO.fcs(writer, this.rvg);
		BinaryFieldIO.fcs(writer, this.rvh);
		BinaryFieldIO.fcs(writer, this.rvi);
		BinaryFieldIO.fcs(writer, this.rvj);
		BinaryFieldIO.fcs(writer, this.rvk);
		BinaryFieldIO.fcs(writer, this.rvl);
		BinaryFieldIO.fcs(writer, this.rvm);
		BinaryFieldIO.fcs(writer, this.rvn);
		BinaryFieldIO.fcs(writer, this.rvo);
		BinaryFieldIO.fcs(writer, this.rvp);
		BinaryFieldIO.fcs(writer, this.rvq);
		BinaryFieldIO.fcs(writer, this.rvr);
		BinaryFieldIO.fcs(writer, this.rvs);
		BinaryFieldIO.fcs(writer, this.rvt);
		BinaryFieldIO.fcs(writer, this.rvu);
		BinaryFieldIO.fcs(writer, this.rvv);
		BinaryFieldIO.fcs(writer, this.rvw);
		BinaryFieldIO.fcs(writer, this.rvx);
		BinaryFieldIO.fcs(writer, this.rvy);
		BinaryFieldIO.fcs(writer, this.rvz);
		BinaryFieldIO.fcs(writer, this.rwa);
		BinaryFieldIO.fcs(writer, this.rwb);
		BinaryFieldIO.fcs(writer, this.rwc);
		BinaryFieldIO.fcs(writer, this.rwd);
	}

	/// <summary>
	/// Reads a final 152-byte opaque tail, present only when rik is at least 274. It is kept raw so
	/// it can be written back byte for byte.
	/// </summary>
	private void ReadTailBlock(BinaryReader reader)
	{
		this.rwe = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes the tail array as stored. Its length decides how many bytes end the record, so it
	/// must still be 152 for the layout to match.
	/// </summary>
	private void WriteTailBlock(BinaryWriter writer)
	{
		writer.Write(this.rwe);
	}

	/// <summary>
	/// Fills the record from the stream in a fixed order. First come the header, riu, the word
	/// block, rix, the long block, rjj and the main offset block. Then rik selects which of the
	/// four optional sections follow. The header read must come first because every later branch
	/// depends on rik.
	/// </summary>
	protected override void ReadContent(BinaryReader reader)
	{
		this.ReadHeader(reader);
		// riu, rix and rjj are single fcu values that sit between the fixed blocks rather than
		// inside them. Both methods handle them in the same slots.
		this.riu = BinaryFieldIO.fcu(reader);
		this.ReadWordBlock(reader);
		this.rix = BinaryFieldIO.fcu(reader);
		this.ReadLongBlock(reader);
		this.rjj = BinaryFieldIO.fcu(reader);
		this.ReadOffsetBlock(reader);
		// The thresholds rise and are tested independently, so each higher rik adds blocks on top
		// of the lower ones. For example, rik = 260 passes 217 and 257 but fails 268 and 274, so
		// only the 2000 and 2002 blocks are read. rik = 216 reads none of the four, and rik = 274
		// or more reads all of them.
		if (this.rik >= 217)
		{
			this.ReadOffsetBlock2000(reader);
		}
		// The 2002 block is read only after the 2000 block. This relies on the 257 threshold being
		// above 217, which keeps the stream order fixed.
		if (this.rik >= 257)
		{
			this.ReadOffsetBlock2002(reader);
		}
		if (this.rik >= 268)
		{
			this.ReadOffsetBlock2003(reader);
		}
		// With rik at 274 or above, the raw tail comes last. Nothing is read after it.
		if (this.rik >= 274)
		{
			this.ReadTailBlock(reader);
		}
	}

	/// <summary>
	/// Writes the record in the same order ReadContent reads it, using fcs for every fcu or fct
	/// value and the raw BinaryWriter overloads for the integers, bytes and arrays.
	/// </summary>
	protected override void WriteContent(BinaryWriter writer)
	{
		this.WriteHeader(writer);
		BinaryFieldIO.fcs(writer, this.riu);
		this.WriteWordBlock(writer);
		BinaryFieldIO.fcs(writer, this.rix);
		this.WriteLongBlock(writer);
		BinaryFieldIO.fcs(writer, this.rjj);
		this.WriteOffsetBlock(writer);
		// The choice of optional blocks uses rik's current value, not the value it had when the
		// record was loaded. Raising rik after a read makes this write blocks that were never
		// filled from the stream, and lowering it drops blocks, which changes the byte length.
		if (this.rik >= 217)
		{
			this.WriteOffsetBlock2000(writer);
		}
		if (this.rik >= 257)
		{
			this.WriteOffsetBlock2002(writer);
		}
		if (this.rik >= 268)
		{
			this.WriteOffsetBlock2003(writer);
		}
		// The same 274 test as the reader, so a record written here and read back with the same
		// rik ends at the same tail.
		if (this.rik >= 274)
		{
			this.WriteTailBlock(writer);
		}
	}

	/// <summary>
	/// Adds delta to each of 44 main-offset-block fields whose value is strictly greater than
	/// threshold, and leaves the others untouched. Every field named here is one that
	/// WriteOffsetBlock writes, so the changes persist on the next write. No field from the
	/// rik-gated blocks is adjusted.
	/// </summary>
	public void AdvanceTimers(long threshold, long delta)
	{
		// The test is strictly greater than. With threshold 1000 and delta 50, a field holding
		// 1200 becomes 1250, while one holding exactly 1000, or holding 0, stays as it is.
		if (this.rkk > threshold) this.rkk += delta;
		if (this.rng > threshold) this.rng += delta;
		if (this.rkw > threshold) this.rkw += delta;
		if (this.rnc > threshold) this.rnc += delta;
		if (this.rku > threshold) this.rku += delta;
		if (this.rks > threshold) this.rks += delta;
		if (this.rny > threshold) this.rny += delta;
		if (this.rky > threshold) this.rky += delta;
		if (this.rkq > threshold) this.rkq += delta;
		if (this.rnu > threshold) this.rnu += delta;
		// The fields are not adjusted in their stream order. Each check is independent, though, so
		// the sequence has no effect on the result.
		if (this.rqa > threshold) this.rqa += delta;
		if (this.rmq > threshold) this.rmq += delta;
		if (this.rms > threshold) this.rms += delta;
		if (this.rlc > threshold) this.rlc += delta;
		if (this.rle > threshold) this.rle += delta;
		if (this.rnq > threshold) this.rnq += delta;
		if (this.rmo > threshold) this.rmo += delta;
		if (this.rmm > threshold) this.rmm += delta;
		if (this.rmg > threshold) this.rmg += delta;
		if (this.rla > threshold) this.rla += delta;
		if (this.rot > threshold) this.rot += delta;
		if (this.roe > threshold) this.roe += delta;
		if (this.rno > threshold) this.rno += delta;
		if (this.rpe > threshold) this.rpe += delta;
		if (this.rpy > threshold) this.rpy += delta;
		if (this.rnm > threshold) this.rnm += delta;
		if (this.rnk > threshold) this.rnk += delta;
		if (this.rpa > threshold) this.rpa += delta;
		// A negative delta moves qualifying values down instead of up. The comparison uses each
		// field's value from before its own update.
		if (this.rqm > threshold) this.rqm += delta;
		if (this.rlg > threshold) this.rlg += delta;
		if (this.rov > threshold) this.rov += delta;
		if (this.roa > threshold) this.roa += delta;
		if (this.rlm > threshold) this.rlm += delta;
		if (this.rlq > threshold) this.rlq += delta;
		if (this.rlo > threshold) this.rlo += delta;
		if (this.rlk > threshold) this.rlk += delta;
		if (this.rls > threshold) this.rls += delta;
		if (this.rly > threshold) this.rly += delta;
		if (this.rmu > threshold) this.rmu += delta;
		if (this.rni > threshold) this.rni += delta;
		if (this.rko > threshold) this.rko += delta;
		if (this.rlu > threshold) this.rlu += delta;
		if (this.rlw > threshold) this.rlw += delta;
		// Each field is tested and updated once per call, so calling the method twice with the
		// same arguments can shift a value by twice the delta.
		if (this.rli > threshold) this.rli += delta;
	}
}
