internal partial class SaveRecord : PropertyBase
{
	/// <summary>
	/// Exposes the 0x200 bit of Flags as a boolean. Flags is filled by ReadHeader and written back
	/// by WriteHeader, so changing this property between a read and a write alters that bit in the
	/// saved header.
	/// </summary>
	public bool IsExtended
	{
		get
		{
			// Masks out every bit except 0x200 (512) and compares the result with 512, so this is
			// true only when that bit is set. For example, Flags 0x0203 masks to 0x0200, which
			// equals 512, giving true, while 0x0103 masks to 0, giving false.
			return (Flags & 0x200) == 512;
		}
		set
		{
			if (value)
			{
				// OR-ing 512 turns the bit on and leaves every other bit of Flags as it was.
				// Setting it when the bit is already on changes nothing.
				Flags |= 512;
			}
			else
			{
				// 65023 is 0xFDFF, which is the low sixteen bits with only 0x200 cleared. ANDing
				// with it clears this flag and keeps the other low-sixteen bits, so 0x0203 becomes
				// 0x0003.
				Flags &= 65023;
			}
		}
	}

	/// <summary>
	/// Reads the fixed head of the record: seven values through BinaryFieldIO.fce, then a 32-bit
	/// integer, two single bytes and a 12-byte block. The steps are the exact inverse of
	/// WriteHeader. Adding, removing or reordering a step here without the same change there makes
	/// every later field in ReadContent land on the wrong bytes.
	/// </summary>
	private void ReadHeader(System.IO.BinaryReader reader)
	{
		ris = BinaryFieldIO.fce(reader);
		// Version is taken from the stream here, ahead of every later group, because ReadContent
		// compares it against 217, 257, 268 and 274 to decide which trailing groups exist in this
		// record.
		Version = BinaryFieldIO.fce(reader);
		riu = BinaryFieldIO.fce(reader);
		riv = BinaryFieldIO.fce(reader);
		riw = BinaryFieldIO.fce(reader);
		// Flags is loaded at this point, so IsExtended reflects stored data only after this read
		// has run.
		Flags = BinaryFieldIO.fce(reader);
		riy = BinaryFieldIO.fce(reader);
		riz = reader.ReadInt32();
		rja = reader.ReadByte();
		rjb = reader.ReadByte();
		// BinaryReader.ReadBytes returns a shorter array instead of throwing when the stream ends
		// early, so a truncated record leaves rjc with fewer than 12 bytes. ReadInt32 and ReadByte
		// above throw EndOfStreamException in that situation instead.
		rjc = reader.ReadBytes(12);
	}

	/// <summary>
	/// Writes the head in the same order ReadHeader reads it. Each fce value is paired with an fcc
	/// call, and the integer, the two bytes and the byte block go through BinaryWriter.Write.
	/// </summary>
	private void WriteHeader(System.IO.BinaryWriter writer)
	{
		BinaryFieldIO.fcc(writer, ris);
		BinaryFieldIO.fcc(writer, Version);
		BinaryFieldIO.fcc(writer, riu);
		BinaryFieldIO.fcc(writer, riv);
		BinaryFieldIO.fcc(writer, riw);
		BinaryFieldIO.fcc(writer, Flags);
		BinaryFieldIO.fcc(writer, riy);
		writer.Write(riz);
		writer.Write(rja);
		writer.Write(rjb);
		// Write(byte[]) emits exactly as many bytes as the array holds, so rjc must still be 12
		// bytes long for the fields after it to sit where ReadHeader expects them. A null array
		// makes Write throw ArgumentNullException.
		writer.Write(rjc);
	}

	/// <summary>
	/// Reads a 26-byte block followed by one fce value. ReadContent calls this after reading rjd
	/// and before reading rjg.
	/// </summary>
	private void ReadLabel(System.IO.BinaryReader reader)
	{
		rje = reader.ReadBytes(26);
		rjf = BinaryFieldIO.fce(reader);
	}

	/// <summary>
	/// Mirror of ReadLabel. rje is written at whatever length it currently has, so it must remain
	/// 26 bytes for the layout to round-trip.
	/// </summary>
	private void WriteLabel(System.IO.BinaryWriter writer)
	{
		writer.Write(rje);
		BinaryFieldIO.fcc(writer, rjf);
	}

	/// <summary>
	/// Reads one fcd value, an 8-byte block, eight 32-bit integers and a 44-byte block, in that
	/// order. After the fcd value the fixed part is 8 + 8 × 4 + 44 = 84 bytes. WriteDetails writes
	/// the same sequence.
	/// </summary>
	private void ReadDetails(System.IO.BinaryReader reader)
	{
		rjh = BinaryFieldIO.fcd(reader);
		rji = reader.ReadBytes(8);
		rjj = reader.ReadInt32();
		rjk = reader.ReadInt32();
		rjl = reader.ReadInt32();
		rjm = reader.ReadInt32();
		rjn = reader.ReadInt32();
		rjo = reader.ReadInt32();
		rjp = reader.ReadInt32();
		rjq = reader.ReadInt32();
		// Like the other byte blocks, rjr may come back shorter than 44 bytes if the stream runs
		// out. A short stream during any of the ReadInt32 calls above throws instead.
		rjr = reader.ReadBytes(44);
	}

	/// <summary>
	/// Writes what ReadDetails reads, in the same order. The eight integers go through
	/// BinaryWriter.Write(int) at four bytes each, and the two byte arrays must keep lengths 8 and
	/// 44.
	/// </summary>
	private void WriteDetails(System.IO.BinaryWriter writer)
	{
		BinaryFieldIO.fcc(writer, rjh);
		writer.Write(rji);
		writer.Write(rjj);
		writer.Write(rjk);
		writer.Write(rjl);
		writer.Write(rjm);
		writer.Write(rjn);
		writer.Write(rjo);
		writer.Write(rjp);
		writer.Write(rjq);
		writer.Write(rjr);
	}

	/// <summary>
	/// Reads the group of 186 fcd values that every record carries whatever its Version. The order
	/// is fixed by the stream layout and must match WriteTimers entry for entry. AdvanceTimers
	/// adjusts a subset of these fields.
	/// </summary>
	private void ReadTimers(System.IO.BinaryReader reader)
	{
		// Each line consumes the next value in turn. Inserting a field in the middle of this list
		// shifts every value after it, including everything ReadContent reads in the later groups.
		rjt = BinaryFieldIO.fcd(reader);
		rju = BinaryFieldIO.fcd(reader);
		rjv = BinaryFieldIO.fcd(reader);
		rjw = BinaryFieldIO.fcd(reader);
		rjx = BinaryFieldIO.fcd(reader);
		rjy = BinaryFieldIO.fcd(reader);
		rjz = BinaryFieldIO.fcd(reader);
		rka = BinaryFieldIO.fcd(reader);
		rkb = BinaryFieldIO.fcd(reader);
		rkc = BinaryFieldIO.fcd(reader);
		rkd = BinaryFieldIO.fcd(reader);
		rke = BinaryFieldIO.fcd(reader);
		rkf = BinaryFieldIO.fcd(reader);
		rkg = BinaryFieldIO.fcd(reader);
		rkh = BinaryFieldIO.fcd(reader);
		rki = BinaryFieldIO.fcd(reader);
		rkj = BinaryFieldIO.fcd(reader);
		rkk = BinaryFieldIO.fcd(reader);
		rkl = BinaryFieldIO.fcd(reader);
		rkm = BinaryFieldIO.fcd(reader);
		rkn = BinaryFieldIO.fcd(reader);
		rko = BinaryFieldIO.fcd(reader);
		rkp = BinaryFieldIO.fcd(reader);
		rkq = BinaryFieldIO.fcd(reader);
		rkr = BinaryFieldIO.fcd(reader);
		rks = BinaryFieldIO.fcd(reader);
		rkt = BinaryFieldIO.fcd(reader);
		rku = BinaryFieldIO.fcd(reader);
		rkv = BinaryFieldIO.fcd(reader);
		rkw = BinaryFieldIO.fcd(reader);
		rkx = BinaryFieldIO.fcd(reader);
		rky = BinaryFieldIO.fcd(reader);
		rkz = BinaryFieldIO.fcd(reader);
		rla = BinaryFieldIO.fcd(reader);
		rlb = BinaryFieldIO.fcd(reader);
		rlc = BinaryFieldIO.fcd(reader);
		rld = BinaryFieldIO.fcd(reader);
		rle = BinaryFieldIO.fcd(reader);
		rlf = BinaryFieldIO.fcd(reader);
		rlg = BinaryFieldIO.fcd(reader);
		rlh = BinaryFieldIO.fcd(reader);
		rli = BinaryFieldIO.fcd(reader);
		rlj = BinaryFieldIO.fcd(reader);
		rlk = BinaryFieldIO.fcd(reader);
		rll = BinaryFieldIO.fcd(reader);
		rlm = BinaryFieldIO.fcd(reader);
		rln = BinaryFieldIO.fcd(reader);
		rlo = BinaryFieldIO.fcd(reader);
		rlp = BinaryFieldIO.fcd(reader);
		rlq = BinaryFieldIO.fcd(reader);
		rlr = BinaryFieldIO.fcd(reader);
		rls = BinaryFieldIO.fcd(reader);
		rlt = BinaryFieldIO.fcd(reader);
		rlu = BinaryFieldIO.fcd(reader);
		rlv = BinaryFieldIO.fcd(reader);
		rlw = BinaryFieldIO.fcd(reader);
		rlx = BinaryFieldIO.fcd(reader);
		rly = BinaryFieldIO.fcd(reader);
		rlz = BinaryFieldIO.fcd(reader);
		rma = BinaryFieldIO.fcd(reader);
		rmb = BinaryFieldIO.fcd(reader);
		rmc = BinaryFieldIO.fcd(reader);
		rmd = BinaryFieldIO.fcd(reader);
		rme = BinaryFieldIO.fcd(reader);
		rmf = BinaryFieldIO.fcd(reader);
		rmg = BinaryFieldIO.fcd(reader);
		rmh = BinaryFieldIO.fcd(reader);
		rmi = BinaryFieldIO.fcd(reader);
		rmj = BinaryFieldIO.fcd(reader);
		rmk = BinaryFieldIO.fcd(reader);
		rml = BinaryFieldIO.fcd(reader);
		rmm = BinaryFieldIO.fcd(reader);
		rmn = BinaryFieldIO.fcd(reader);
		rmo = BinaryFieldIO.fcd(reader);
		rmp = BinaryFieldIO.fcd(reader);
		rmq = BinaryFieldIO.fcd(reader);
		rmr = BinaryFieldIO.fcd(reader);
		rms = BinaryFieldIO.fcd(reader);
		rmt = BinaryFieldIO.fcd(reader);
		rmu = BinaryFieldIO.fcd(reader);
		rmv = BinaryFieldIO.fcd(reader);
		rmw = BinaryFieldIO.fcd(reader);
		rmx = BinaryFieldIO.fcd(reader);
		rmy = BinaryFieldIO.fcd(reader);
		rmz = BinaryFieldIO.fcd(reader);
		rna = BinaryFieldIO.fcd(reader);
		rnb = BinaryFieldIO.fcd(reader);
		rnc = BinaryFieldIO.fcd(reader);
		rnd = BinaryFieldIO.fcd(reader);
		rne = BinaryFieldIO.fcd(reader);
		rnf = BinaryFieldIO.fcd(reader);
		rng = BinaryFieldIO.fcd(reader);
		rnh = BinaryFieldIO.fcd(reader);
		rni = BinaryFieldIO.fcd(reader);
		rnj = BinaryFieldIO.fcd(reader);
		rnk = BinaryFieldIO.fcd(reader);
		rnl = BinaryFieldIO.fcd(reader);
		rnm = BinaryFieldIO.fcd(reader);
		rnn = BinaryFieldIO.fcd(reader);
		rno = BinaryFieldIO.fcd(reader);
		rnp = BinaryFieldIO.fcd(reader);
		rnq = BinaryFieldIO.fcd(reader);
		rnr = BinaryFieldIO.fcd(reader);
		rns = BinaryFieldIO.fcd(reader);
		rnt = BinaryFieldIO.fcd(reader);
		rnu = BinaryFieldIO.fcd(reader);
		rnv = BinaryFieldIO.fcd(reader);
		rnw = BinaryFieldIO.fcd(reader);
		rnx = BinaryFieldIO.fcd(reader);
		rny = BinaryFieldIO.fcd(reader);
		rnz = BinaryFieldIO.fcd(reader);
		roa = BinaryFieldIO.fcd(reader);
		rob = BinaryFieldIO.fcd(reader);
		roc = BinaryFieldIO.fcd(reader);
		rod = BinaryFieldIO.fcd(reader);
		roe = BinaryFieldIO.fcd(reader);
		rof = BinaryFieldIO.fcd(reader);
		rog = BinaryFieldIO.fcd(reader);
		roh = BinaryFieldIO.fcd(reader);
		roj = BinaryFieldIO.fcd(reader);
		rok = BinaryFieldIO.fcd(reader);
		rol = BinaryFieldIO.fcd(reader);
		rom = BinaryFieldIO.fcd(reader);
		ron = BinaryFieldIO.fcd(reader);
		roo = BinaryFieldIO.fcd(reader);
		rop = BinaryFieldIO.fcd(reader);
		roq = BinaryFieldIO.fcd(reader);
		ror = BinaryFieldIO.fcd(reader);
		ros = BinaryFieldIO.fcd(reader);
		rot = BinaryFieldIO.fcd(reader);
		rou = BinaryFieldIO.fcd(reader);
		rov = BinaryFieldIO.fcd(reader);
		rox = BinaryFieldIO.fcd(reader);
		roy = BinaryFieldIO.fcd(reader);
		roz = BinaryFieldIO.fcd(reader);
		rpa = BinaryFieldIO.fcd(reader);
		rpb = BinaryFieldIO.fcd(reader);
		rpc = BinaryFieldIO.fcd(reader);
		rpd = BinaryFieldIO.fcd(reader);
		rpe = BinaryFieldIO.fcd(reader);
		rpf = BinaryFieldIO.fcd(reader);
		rpg = BinaryFieldIO.fcd(reader);
		rph = BinaryFieldIO.fcd(reader);
		rpi = BinaryFieldIO.fcd(reader);
		rpj = BinaryFieldIO.fcd(reader);
		rpk = BinaryFieldIO.fcd(reader);
		rpl = BinaryFieldIO.fcd(reader);
		rpm = BinaryFieldIO.fcd(reader);
		rpn = BinaryFieldIO.fcd(reader);
		rpo = BinaryFieldIO.fcd(reader);
		rpp = BinaryFieldIO.fcd(reader);
		rpq = BinaryFieldIO.fcd(reader);
		rpr = BinaryFieldIO.fcd(reader);
		rps = BinaryFieldIO.fcd(reader);
		rpt = BinaryFieldIO.fcd(reader);
		rpu = BinaryFieldIO.fcd(reader);
		rpv = BinaryFieldIO.fcd(reader);
		rpw = BinaryFieldIO.fcd(reader);
		rpx = BinaryFieldIO.fcd(reader);
		rpy = BinaryFieldIO.fcd(reader);
		rpz = BinaryFieldIO.fcd(reader);
		rqa = BinaryFieldIO.fcd(reader);
		rqb = BinaryFieldIO.fcd(reader);
		rqc = BinaryFieldIO.fcd(reader);
		rqd = BinaryFieldIO.fcd(reader);
		rqe = BinaryFieldIO.fcd(reader);
		rqf = BinaryFieldIO.fcd(reader);
		rqg = BinaryFieldIO.fcd(reader);
		rqh = BinaryFieldIO.fcd(reader);
		rqi = BinaryFieldIO.fcd(reader);
		rqj = BinaryFieldIO.fcd(reader);
		rqk = BinaryFieldIO.fcd(reader);
		rql = BinaryFieldIO.fcd(reader);
		rqm = BinaryFieldIO.fcd(reader);
		rqn = BinaryFieldIO.fcd(reader);
		rqo = BinaryFieldIO.fcd(reader);
		rqp = BinaryFieldIO.fcd(reader);
		rqq = BinaryFieldIO.fcd(reader);
		rqr = BinaryFieldIO.fcd(reader);
		rqs = BinaryFieldIO.fcd(reader);
		rqt = BinaryFieldIO.fcd(reader);
		rqu = BinaryFieldIO.fcd(reader);
		rqv = BinaryFieldIO.fcd(reader);
		rqw = BinaryFieldIO.fcd(reader);
		rqx = BinaryFieldIO.fcd(reader);
		rqy = BinaryFieldIO.fcd(reader);
	}

	/// <summary>
	/// Writes the 186 values of ReadTimers in the same order. Any edit to one list needs the
	/// matching edit in the other.
	/// </summary>
	private void WriteTimers(System.IO.BinaryWriter writer)
	{
		BinaryFieldIO.fcc(writer, rjt);
		BinaryFieldIO.fcc(writer, rju);
		BinaryFieldIO.fcc(writer, rjv);
		BinaryFieldIO.fcc(writer, rjw);
		BinaryFieldIO.fcc(writer, rjx);
		BinaryFieldIO.fcc(writer, rjy);
		BinaryFieldIO.fcc(writer, rjz);
		BinaryFieldIO.fcc(writer, rka);
		BinaryFieldIO.fcc(writer, rkb);
		BinaryFieldIO.fcc(writer, rkc);
		BinaryFieldIO.fcc(writer, rkd);
		BinaryFieldIO.fcc(writer, rke);
		BinaryFieldIO.fcc(writer, rkf);
		BinaryFieldIO.fcc(writer, rkg);
		BinaryFieldIO.fcc(writer, rkh);
		BinaryFieldIO.fcc(writer, rki);
		BinaryFieldIO.fcc(writer, rkj);
		BinaryFieldIO.fcc(writer, rkk);
		BinaryFieldIO.fcc(writer, rkl);
		BinaryFieldIO.fcc(writer, rkm);
		BinaryFieldIO.fcc(writer, rkn);
		BinaryFieldIO.fcc(writer, rko);
		BinaryFieldIO.fcc(writer, rkp);
		BinaryFieldIO.fcc(writer, rkq);
		BinaryFieldIO.fcc(writer, rkr);
		BinaryFieldIO.fcc(writer, rks);
		BinaryFieldIO.fcc(writer, rkt);
		BinaryFieldIO.fcc(writer, rku);
		BinaryFieldIO.fcc(writer, rkv);
		BinaryFieldIO.fcc(writer, rkw);
		BinaryFieldIO.fcc(writer, rkx);
		BinaryFieldIO.fcc(writer, rky);
		BinaryFieldIO.fcc(writer, rkz);
		BinaryFieldIO.fcc(writer, rla);
		BinaryFieldIO.fcc(writer, rlb);
		BinaryFieldIO.fcc(writer, rlc);
		BinaryFieldIO.fcc(writer, rld);
		BinaryFieldIO.fcc(writer, rle);
		BinaryFieldIO.fcc(writer, rlf);
		BinaryFieldIO.fcc(writer, rlg);
		BinaryFieldIO.fcc(writer, rlh);
		BinaryFieldIO.fcc(writer, rli);
		BinaryFieldIO.fcc(writer, rlj);
		BinaryFieldIO.fcc(writer, rlk);
		BinaryFieldIO.fcc(writer, rll);
		BinaryFieldIO.fcc(writer, rlm);
		BinaryFieldIO.fcc(writer, rln);
		BinaryFieldIO.fcc(writer, rlo);
		BinaryFieldIO.fcc(writer, rlp);
		BinaryFieldIO.fcc(writer, rlq);
		BinaryFieldIO.fcc(writer, rlr);
		BinaryFieldIO.fcc(writer, rls);
		BinaryFieldIO.fcc(writer, rlt);
		BinaryFieldIO.fcc(writer, rlu);
		BinaryFieldIO.fcc(writer, rlv);
		BinaryFieldIO.fcc(writer, rlw);
		BinaryFieldIO.fcc(writer, rlx);
		BinaryFieldIO.fcc(writer, rly);
		BinaryFieldIO.fcc(writer, rlz);
		BinaryFieldIO.fcc(writer, rma);
		BinaryFieldIO.fcc(writer, rmb);
		BinaryFieldIO.fcc(writer, rmc);
		BinaryFieldIO.fcc(writer, rmd);
		BinaryFieldIO.fcc(writer, rme);
		BinaryFieldIO.fcc(writer, rmf);
		BinaryFieldIO.fcc(writer, rmg);
		BinaryFieldIO.fcc(writer, rmh);
		BinaryFieldIO.fcc(writer, rmi);
		BinaryFieldIO.fcc(writer, rmj);
		BinaryFieldIO.fcc(writer, rmk);
		BinaryFieldIO.fcc(writer, rml);
		BinaryFieldIO.fcc(writer, rmm);
		BinaryFieldIO.fcc(writer, rmn);
		BinaryFieldIO.fcc(writer, rmo);
		BinaryFieldIO.fcc(writer, rmp);
		BinaryFieldIO.fcc(writer, rmq);
		BinaryFieldIO.fcc(writer, rmr);
		BinaryFieldIO.fcc(writer, rms);
		BinaryFieldIO.fcc(writer, rmt);
		BinaryFieldIO.fcc(writer, rmu);
		BinaryFieldIO.fcc(writer, rmv);
		BinaryFieldIO.fcc(writer, rmw);
		BinaryFieldIO.fcc(writer, rmx);
		BinaryFieldIO.fcc(writer, rmy);
		BinaryFieldIO.fcc(writer, rmz);
		BinaryFieldIO.fcc(writer, rna);
		BinaryFieldIO.fcc(writer, rnb);
		BinaryFieldIO.fcc(writer, rnc);
		BinaryFieldIO.fcc(writer, rnd);
		BinaryFieldIO.fcc(writer, rne);
		BinaryFieldIO.fcc(writer, rnf);
		BinaryFieldIO.fcc(writer, rng);
		BinaryFieldIO.fcc(writer, rnh);
		BinaryFieldIO.fcc(writer, rni);
		BinaryFieldIO.fcc(writer, rnj);
		BinaryFieldIO.fcc(writer, rnk);
		BinaryFieldIO.fcc(writer, rnl);
		BinaryFieldIO.fcc(writer, rnm);
		BinaryFieldIO.fcc(writer, rnn);
		BinaryFieldIO.fcc(writer, rno);
		BinaryFieldIO.fcc(writer, rnp);
		BinaryFieldIO.fcc(writer, rnq);
		BinaryFieldIO.fcc(writer, rnr);
		BinaryFieldIO.fcc(writer, rns);
		BinaryFieldIO.fcc(writer, rnt);
		BinaryFieldIO.fcc(writer, rnu);
		BinaryFieldIO.fcc(writer, rnv);
		BinaryFieldIO.fcc(writer, rnw);
		BinaryFieldIO.fcc(writer, rnx);
		BinaryFieldIO.fcc(writer, rny);
		BinaryFieldIO.fcc(writer, rnz);
		BinaryFieldIO.fcc(writer, roa);
		BinaryFieldIO.fcc(writer, rob);
		BinaryFieldIO.fcc(writer, roc);
		BinaryFieldIO.fcc(writer, rod);
		BinaryFieldIO.fcc(writer, roe);
		BinaryFieldIO.fcc(writer, rof);
		BinaryFieldIO.fcc(writer, rog);
		BinaryFieldIO.fcc(writer, roh);
		BinaryFieldIO.fcc(writer, roj);
		BinaryFieldIO.fcc(writer, rok);
		BinaryFieldIO.fcc(writer, rol);
		BinaryFieldIO.fcc(writer, rom);
		BinaryFieldIO.fcc(writer, ron);
		BinaryFieldIO.fcc(writer, roo);
		BinaryFieldIO.fcc(writer, rop);
		BinaryFieldIO.fcc(writer, roq);
		BinaryFieldIO.fcc(writer, ror);
		BinaryFieldIO.fcc(writer, ros);
		BinaryFieldIO.fcc(writer, rot);
		BinaryFieldIO.fcc(writer, rou);
		BinaryFieldIO.fcc(writer, rov);
		BinaryFieldIO.fcc(writer, rox);
		BinaryFieldIO.fcc(writer, roy);
		BinaryFieldIO.fcc(writer, roz);
		BinaryFieldIO.fcc(writer, rpa);
		BinaryFieldIO.fcc(writer, rpb);
		BinaryFieldIO.fcc(writer, rpc);
		BinaryFieldIO.fcc(writer, rpd);
		BinaryFieldIO.fcc(writer, rpe);
		BinaryFieldIO.fcc(writer, rpf);
		BinaryFieldIO.fcc(writer, rpg);
		BinaryFieldIO.fcc(writer, rph);
		BinaryFieldIO.fcc(writer, rpi);
		BinaryFieldIO.fcc(writer, rpj);
		BinaryFieldIO.fcc(writer, rpk);
		BinaryFieldIO.fcc(writer, rpl);
		BinaryFieldIO.fcc(writer, rpm);
		BinaryFieldIO.fcc(writer, rpn);
		BinaryFieldIO.fcc(writer, rpo);
		BinaryFieldIO.fcc(writer, rpp);
		BinaryFieldIO.fcc(writer, rpq);
		BinaryFieldIO.fcc(writer, rpr);
		BinaryFieldIO.fcc(writer, rps);
		BinaryFieldIO.fcc(writer, rpt);
		BinaryFieldIO.fcc(writer, rpu);
		BinaryFieldIO.fcc(writer, rpv);
		BinaryFieldIO.fcc(writer, rpw);
		BinaryFieldIO.fcc(writer, rpx);
		BinaryFieldIO.fcc(writer, rpy);
		BinaryFieldIO.fcc(writer, rpz);
		BinaryFieldIO.fcc(writer, rqa);
		BinaryFieldIO.fcc(writer, rqb);
		BinaryFieldIO.fcc(writer, rqc);
		BinaryFieldIO.fcc(writer, rqd);
		BinaryFieldIO.fcc(writer, rqe);
		BinaryFieldIO.fcc(writer, rqf);
		BinaryFieldIO.fcc(writer, rqg);
		BinaryFieldIO.fcc(writer, rqh);
		BinaryFieldIO.fcc(writer, rqi);
		BinaryFieldIO.fcc(writer, rqj);
		BinaryFieldIO.fcc(writer, rqk);
		BinaryFieldIO.fcc(writer, rql);
		BinaryFieldIO.fcc(writer, rqm);
		BinaryFieldIO.fcc(writer, rqn);
		BinaryFieldIO.fcc(writer, rqo);
		BinaryFieldIO.fcc(writer, rqp);
		BinaryFieldIO.fcc(writer, rqq);
		BinaryFieldIO.fcc(writer, rqr);
		BinaryFieldIO.fcc(writer, rqs);
		BinaryFieldIO.fcc(writer, rqt);
		BinaryFieldIO.fcc(writer, rqu);
		BinaryFieldIO.fcc(writer, rqv);
		BinaryFieldIO.fcc(writer, rqw);
		BinaryFieldIO.fcc(writer, rqx);
		BinaryFieldIO.fcc(writer, rqy);
	}

	/// <summary>
	/// Reads 30 fcd values that ReadContent requests only when Version is 217 or higher. In records
	/// with a lower version, this part of the stream ends right after the ReadTimers group.
	/// </summary>
	private void ReadExtraTimers(System.IO.BinaryReader reader)
	{
		rqz = BinaryFieldIO.fcd(reader);
		rra = BinaryFieldIO.fcd(reader);
		rrb = BinaryFieldIO.fcd(reader);
		rrc = BinaryFieldIO.fcd(reader);
		rrd = BinaryFieldIO.fcd(reader);
		rre = BinaryFieldIO.fcd(reader);
		rrf = BinaryFieldIO.fcd(reader);
		rrg = BinaryFieldIO.fcd(reader);
		rrh = BinaryFieldIO.fcd(reader);
		rri = BinaryFieldIO.fcd(reader);
		rrj = BinaryFieldIO.fcd(reader);
		rrk = BinaryFieldIO.fcd(reader);
		rrl = BinaryFieldIO.fcd(reader);
		rrm = BinaryFieldIO.fcd(reader);
		rrn = BinaryFieldIO.fcd(reader);
		rro = BinaryFieldIO.fcd(reader);
		rrp = BinaryFieldIO.fcd(reader);
		rrq = BinaryFieldIO.fcd(reader);
		rrr = BinaryFieldIO.fcd(reader);
		rrs = BinaryFieldIO.fcd(reader);
		rrt = BinaryFieldIO.fcd(reader);
		rru = BinaryFieldIO.fcd(reader);
		rrv = BinaryFieldIO.fcd(reader);
		rrw = BinaryFieldIO.fcd(reader);
		rrx = BinaryFieldIO.fcd(reader);
		rry = BinaryFieldIO.fcd(reader);
		rrz = BinaryFieldIO.fcd(reader);
		rsa = BinaryFieldIO.fcd(reader);
		rsb = BinaryFieldIO.fcd(reader);
		rsc = BinaryFieldIO.fcd(reader);
	}

	/// <summary>
	/// Writes the 30 values that ReadExtraTimers reads, in the same order. WriteContent calls it
	/// under the same Version test, so a record written back keeps the layout it was read with.
	/// </summary>
	private void WriteExtraTimers(System.IO.BinaryWriter writer)
	{
		BinaryFieldIO.fcc(writer, rqz);
		BinaryFieldIO.fcc(writer, rra);
		BinaryFieldIO.fcc(writer, rrb);
		BinaryFieldIO.fcc(writer, rrc);
		BinaryFieldIO.fcc(writer, rrd);
		BinaryFieldIO.fcc(writer, rre);
		BinaryFieldIO.fcc(writer, rrf);
		BinaryFieldIO.fcc(writer, rrg);
		BinaryFieldIO.fcc(writer, rrh);
		BinaryFieldIO.fcc(writer, rri);
		BinaryFieldIO.fcc(writer, rrj);
		BinaryFieldIO.fcc(writer, rrk);
		BinaryFieldIO.fcc(writer, rrl);
		BinaryFieldIO.fcc(writer, rrm);
		BinaryFieldIO.fcc(writer, rrn);
		BinaryFieldIO.fcc(writer, rro);
		BinaryFieldIO.fcc(writer, rrp);
		BinaryFieldIO.fcc(writer, rrq);
		BinaryFieldIO.fcc(writer, rrr);
		BinaryFieldIO.fcc(writer, rrs);
		BinaryFieldIO.fcc(writer, rrt);
		BinaryFieldIO.fcc(writer, rru);
		BinaryFieldIO.fcc(writer, rrv);
		BinaryFieldIO.fcc(writer, rrw);
		BinaryFieldIO.fcc(writer, rrx);
		BinaryFieldIO.fcc(writer, rry);
		BinaryFieldIO.fcc(writer, rrz);
		BinaryFieldIO.fcc(writer, rsa);
		BinaryFieldIO.fcc(writer, rsb);
		BinaryFieldIO.fcc(writer, rsc);
	}

	/// <summary>
	/// Reads 56 fcd values, present only when Version is at least 257. That gate is above 217, so
	/// any record that has this group also has the ExtraTimers group before it.
	/// </summary>
	private void ReadSecondaryValues(System.IO.BinaryReader reader)
	{
		rsd = BinaryFieldIO.fcd(reader);
		rse = BinaryFieldIO.fcd(reader);
		rsf = BinaryFieldIO.fcd(reader);
		rsg = BinaryFieldIO.fcd(reader);
		rsh = BinaryFieldIO.fcd(reader);
		rsi = BinaryFieldIO.fcd(reader);
		rsj = BinaryFieldIO.fcd(reader);
		rsk = BinaryFieldIO.fcd(reader);
		rsl = BinaryFieldIO.fcd(reader);
		rsm = BinaryFieldIO.fcd(reader);
		rsn = BinaryFieldIO.fcd(reader);
		rso = BinaryFieldIO.fcd(reader);
		rsp = BinaryFieldIO.fcd(reader);
		rsq = BinaryFieldIO.fcd(reader);
		rsr = BinaryFieldIO.fcd(reader);
		rss = BinaryFieldIO.fcd(reader);
		rst = BinaryFieldIO.fcd(reader);
		rsu = BinaryFieldIO.fcd(reader);
		rsv = BinaryFieldIO.fcd(reader);
		rsw = BinaryFieldIO.fcd(reader);
		rsx = BinaryFieldIO.fcd(reader);
		rsy = BinaryFieldIO.fcd(reader);
		rsz = BinaryFieldIO.fcd(reader);
		rta = BinaryFieldIO.fcd(reader);
		rtb = BinaryFieldIO.fcd(reader);
		rtc = BinaryFieldIO.fcd(reader);
		rtd = BinaryFieldIO.fcd(reader);
		rte = BinaryFieldIO.fcd(reader);
		rtg = BinaryFieldIO.fcd(reader);
		rth = BinaryFieldIO.fcd(reader);
		rti = BinaryFieldIO.fcd(reader);
		rtj = BinaryFieldIO.fcd(reader);
		rtk = BinaryFieldIO.fcd(reader);
		rtl = BinaryFieldIO.fcd(reader);
		rtm = BinaryFieldIO.fcd(reader);
		rtn = BinaryFieldIO.fcd(reader);
		rto = BinaryFieldIO.fcd(reader);
		rtp = BinaryFieldIO.fcd(reader);
		rtq = BinaryFieldIO.fcd(reader);
		rtr = BinaryFieldIO.fcd(reader);
		rtt = BinaryFieldIO.fcd(reader);
		rtu = BinaryFieldIO.fcd(reader);
		rtv = BinaryFieldIO.fcd(reader);
		rtw = BinaryFieldIO.fcd(reader);
		rtx = BinaryFieldIO.fcd(reader);
		rty = BinaryFieldIO.fcd(reader);
		rtz = BinaryFieldIO.fcd(reader);
		rua = BinaryFieldIO.fcd(reader);
		rub = BinaryFieldIO.fcd(reader);
		ruc = BinaryFieldIO.fcd(reader);
		rud = BinaryFieldIO.fcd(reader);
		rue = BinaryFieldIO.fcd(reader);
		ruf = BinaryFieldIO.fcd(reader);
		rug = BinaryFieldIO.fcd(reader);
		ruh = BinaryFieldIO.fcd(reader);
		rui = BinaryFieldIO.fcd(reader);
	}

	/// <summary>
	/// Mirror of ReadSecondaryValues, writing the same 56 values in the same order.
	/// </summary>
	private void WriteSecondaryValues(System.IO.BinaryWriter writer)
	{
		BinaryFieldIO.fcc(writer, rsd);
		BinaryFieldIO.fcc(writer, rse);
		BinaryFieldIO.fcc(writer, rsf);
		BinaryFieldIO.fcc(writer, rsg);
		BinaryFieldIO.fcc(writer, rsh);
		BinaryFieldIO.fcc(writer, rsi);
		BinaryFieldIO.fcc(writer, rsj);
		BinaryFieldIO.fcc(writer, rsk);
		BinaryFieldIO.fcc(writer, rsl);
		BinaryFieldIO.fcc(writer, rsm);
		BinaryFieldIO.fcc(writer, rsn);
		BinaryFieldIO.fcc(writer, rso);
		BinaryFieldIO.fcc(writer, rsp);
		BinaryFieldIO.fcc(writer, rsq);
		BinaryFieldIO.fcc(writer, rsr);
		BinaryFieldIO.fcc(writer, rss);
		BinaryFieldIO.fcc(writer, rst);
		BinaryFieldIO.fcc(writer, rsu);
		BinaryFieldIO.fcc(writer, rsv);
		BinaryFieldIO.fcc(writer, rsw);
		BinaryFieldIO.fcc(writer, rsx);
		BinaryFieldIO.fcc(writer, rsy);
		BinaryFieldIO.fcc(writer, rsz);
		BinaryFieldIO.fcc(writer, rta);
		BinaryFieldIO.fcc(writer, rtb);
		BinaryFieldIO.fcc(writer, rtc);
		BinaryFieldIO.fcc(writer, rtd);
		BinaryFieldIO.fcc(writer, rte);
		BinaryFieldIO.fcc(writer, rtg);
		BinaryFieldIO.fcc(writer, rth);
		BinaryFieldIO.fcc(writer, rti);
		BinaryFieldIO.fcc(writer, rtj);
		BinaryFieldIO.fcc(writer, rtk);
		BinaryFieldIO.fcc(writer, rtl);
		BinaryFieldIO.fcc(writer, rtm);
		BinaryFieldIO.fcc(writer, rtn);
		BinaryFieldIO.fcc(writer, rto);
		BinaryFieldIO.fcc(writer, rtp);
		BinaryFieldIO.fcc(writer, rtq);
		BinaryFieldIO.fcc(writer, rtr);
		BinaryFieldIO.fcc(writer, rtt);
		BinaryFieldIO.fcc(writer, rtu);
		BinaryFieldIO.fcc(writer, rtv);
		BinaryFieldIO.fcc(writer, rtw);
		BinaryFieldIO.fcc(writer, rtx);
		BinaryFieldIO.fcc(writer, rty);
		BinaryFieldIO.fcc(writer, rtz);
		BinaryFieldIO.fcc(writer, rua);
		BinaryFieldIO.fcc(writer, rub);
		BinaryFieldIO.fcc(writer, ruc);
		BinaryFieldIO.fcc(writer, rud);
		BinaryFieldIO.fcc(writer, rue);
		BinaryFieldIO.fcc(writer, ruf);
		BinaryFieldIO.fcc(writer, rug);
		BinaryFieldIO.fcc(writer, ruh);
		BinaryFieldIO.fcc(writer, rui);
	}

	/// <summary>
	/// Reads 56 fcd values, present only from Version 268 on. Reaching this group also means both
	/// earlier optional groups are in the stream ahead of it.
	/// </summary>
	private void ReadTertiaryValues(System.IO.BinaryReader reader)
	{
		ruj = BinaryFieldIO.fcd(reader);
		ruk = BinaryFieldIO.fcd(reader);
		rul = BinaryFieldIO.fcd(reader);
		rum = BinaryFieldIO.fcd(reader);
		run = BinaryFieldIO.fcd(reader);
		ruo = BinaryFieldIO.fcd(reader);
		rup = BinaryFieldIO.fcd(reader);
		ruq = BinaryFieldIO.fcd(reader);
		rur = BinaryFieldIO.fcd(reader);
		rus = BinaryFieldIO.fcd(reader);
		rut = BinaryFieldIO.fcd(reader);
		ruu = BinaryFieldIO.fcd(reader);
		ruv = BinaryFieldIO.fcd(reader);
		ruw = BinaryFieldIO.fcd(reader);
		rux = BinaryFieldIO.fcd(reader);
		ruy = BinaryFieldIO.fcd(reader);
		ruz = BinaryFieldIO.fcd(reader);
		rva = BinaryFieldIO.fcd(reader);
		rvb = BinaryFieldIO.fcd(reader);
		rvc = BinaryFieldIO.fcd(reader);
		rvd = BinaryFieldIO.fcd(reader);
		rve = BinaryFieldIO.fcd(reader);
		rvf = BinaryFieldIO.fcd(reader);
		rvg = BinaryFieldIO.fcd(reader);
		rvh = BinaryFieldIO.fcd(reader);
		rvi = BinaryFieldIO.fcd(reader);
		rvj = BinaryFieldIO.fcd(reader);
		rvk = BinaryFieldIO.fcd(reader);
		rvl = BinaryFieldIO.fcd(reader);
		rvm = BinaryFieldIO.fcd(reader);
		rvn = BinaryFieldIO.fcd(reader);
		rvo = BinaryFieldIO.fcd(reader);
		rvp = BinaryFieldIO.fcd(reader);
		rvq = BinaryFieldIO.fcd(reader);
		rvr = BinaryFieldIO.fcd(reader);
		rvs = BinaryFieldIO.fcd(reader);
		rvt = BinaryFieldIO.fcd(reader);
		rvu = BinaryFieldIO.fcd(reader);
		rvv = BinaryFieldIO.fcd(reader);
		rvw = BinaryFieldIO.fcd(reader);
		rvx = BinaryFieldIO.fcd(reader);
		rvy = BinaryFieldIO.fcd(reader);
		rvz = BinaryFieldIO.fcd(reader);
		rwa = BinaryFieldIO.fcd(reader);
		rwb = BinaryFieldIO.fcd(reader);
		rwc = BinaryFieldIO.fcd(reader);
		rwd = BinaryFieldIO.fcd(reader);
		rwe = BinaryFieldIO.fcd(reader);
		rwf = BinaryFieldIO.fcd(reader);
		rwg = BinaryFieldIO.fcd(reader);
		rwh = BinaryFieldIO.fcd(reader);
		rwi = BinaryFieldIO.fcd(reader);
		rwj = BinaryFieldIO.fcd(reader);
		rwk = BinaryFieldIO.fcd(reader);
		rwl = BinaryFieldIO.fcd(reader);
		rwm = BinaryFieldIO.fcd(reader);
	}

	/// <summary>
	/// Writes the 56 values of ReadTertiaryValues in the same order.
	/// </summary>
	private void WriteTertiaryValues(System.IO.BinaryWriter writer)
	{
		BinaryFieldIO.fcc(writer, ruj);
		BinaryFieldIO.fcc(writer, ruk);
		BinaryFieldIO.fcc(writer, rul);
		BinaryFieldIO.fcc(writer, rum);
		BinaryFieldIO.fcc(writer, run);
		BinaryFieldIO.fcc(writer, ruo);
		BinaryFieldIO.fcc(writer, rup);
		BinaryFieldIO.fcc(writer, ruq);
		BinaryFieldIO.fcc(writer, rur);
		BinaryFieldIO.fcc(writer, rus);
		BinaryFieldIO.fcc(writer, rut);
		BinaryFieldIO.fcc(writer, ruu);
		BinaryFieldIO.fcc(writer, ruv);
		BinaryFieldIO.fcc(writer, ruw);
		BinaryFieldIO.fcc(writer, rux);
		BinaryFieldIO.fcc(writer, ruy);
		BinaryFieldIO.fcc(writer, ruz);
		BinaryFieldIO.fcc(writer, rva);
		BinaryFieldIO.fcc(writer, rvb);
		BinaryFieldIO.fcc(writer, rvc);
		BinaryFieldIO.fcc(writer, rvd);
		BinaryFieldIO.fcc(writer, rve);
		BinaryFieldIO.fcc(writer, rvf);
		BinaryFieldIO.fcc(writer, rvg);
		BinaryFieldIO.fcc(writer, rvh);
		BinaryFieldIO.fcc(writer, rvi);
		BinaryFieldIO.fcc(writer, rvj);
		BinaryFieldIO.fcc(writer, rvk);
		BinaryFieldIO.fcc(writer, rvl);
		BinaryFieldIO.fcc(writer, rvm);
		BinaryFieldIO.fcc(writer, rvn);
		BinaryFieldIO.fcc(writer, rvo);
		BinaryFieldIO.fcc(writer, rvp);
		BinaryFieldIO.fcc(writer, rvq);
		BinaryFieldIO.fcc(writer, rvr);
		BinaryFieldIO.fcc(writer, rvs);
		BinaryFieldIO.fcc(writer, rvt);
		BinaryFieldIO.fcc(writer, rvu);
		BinaryFieldIO.fcc(writer, rvv);
		BinaryFieldIO.fcc(writer, rvw);
		BinaryFieldIO.fcc(writer, rvx);
		BinaryFieldIO.fcc(writer, rvy);
		BinaryFieldIO.fcc(writer, rvz);
		BinaryFieldIO.fcc(writer, rwa);
		BinaryFieldIO.fcc(writer, rwb);
		BinaryFieldIO.fcc(writer, rwc);
		BinaryFieldIO.fcc(writer, rwd);
		BinaryFieldIO.fcc(writer, rwe);
		BinaryFieldIO.fcc(writer, rwf);
		BinaryFieldIO.fcc(writer, rwg);
		BinaryFieldIO.fcc(writer, rwh);
		BinaryFieldIO.fcc(writer, rwi);
		BinaryFieldIO.fcc(writer, rwj);
		BinaryFieldIO.fcc(writer, rwk);
		BinaryFieldIO.fcc(writer, rwl);
		BinaryFieldIO.fcc(writer, rwm);
	}

	/// <summary>
	/// Reads a final 152-byte block, present from Version 274 on. The bytes are stored in rwn so
	/// that WriteReserved can emit them again unchanged.
	/// </summary>
	private void ReadReserved(System.IO.BinaryReader reader)
	{
		rwn = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes rwn back. It must hold 152 bytes for a rewritten record to match the layout
	/// ReadReserved expects.
	/// </summary>
	private void WriteReserved(System.IO.BinaryWriter writer)
	{
		writer.Write(rwn);
	}

	/// <summary>
	/// Reads the whole record in stream order: header, a single value, the label, another value,
	/// the details, a third value and the 186-value group. After that come up to four optional
	/// groups chosen by Version. The tests are cumulative: for Version 260 the 217 and 257 tests
	/// pass and the 268 and 274 tests fail, so only ExtraTimers and SecondaryValues are read.
	/// Version 216 reads none of the four, and 274 or above reads all of them.
	/// </summary>
	protected override void ReadContent(System.IO.BinaryReader reader)
	{
		// ReadHeader must run first because it sets Version, which every test below depends on.
		ReadHeader(reader);
		// rjd, rjg and rjs are read between the helper groups rather than inside them, so
		// WriteContent has to write each one at the same position.
		rjd = BinaryFieldIO.fce(reader);
		ReadLabel(reader);
		rjg = BinaryFieldIO.fce(reader);
		ReadDetails(reader);
		rjs = BinaryFieldIO.fce(reader);
		ReadTimers(reader);
		// When a test fails, that group's fields are not touched, so they keep whatever values the
		// object held before this call.
		if (Version >= 217)
		{
			ReadExtraTimers(reader);
		}
		if (Version >= 257)
		{
			ReadSecondaryValues(reader);
		}
		if (Version >= 268)
		{
			ReadTertiaryValues(reader);
		}
		if (Version >= 274)
		{
			ReadReserved(reader);
		}
	}

	/// <summary>
	/// Writes the record in the same order ReadContent reads it and uses the same Version tests, so
	/// reading and then writing without changes reproduces the layout. If Version is raised before
	/// writing, the newer groups are written from whatever their fields currently hold. If it is
	/// lowered, those groups are left out of the output.
	/// </summary>
	protected override void WriteContent(System.IO.BinaryWriter writer)
	{
		WriteHeader(writer);
		BinaryFieldIO.fcc(writer, rjd);
		WriteLabel(writer);
		BinaryFieldIO.fcc(writer, rjg);
		WriteDetails(writer);
		BinaryFieldIO.fcc(writer, rjs);
		WriteTimers(writer);
		// Version is read from the object at write time, so any change to it between read and
		// write decides which of these groups are emitted.
		if (Version >= 217)
		{
			WriteExtraTimers(writer);
		}
		if (Version >= 257)
		{
			WriteSecondaryValues(writer);
		}
		if (Version >= 268)
		{
			WriteTertiaryValues(writer);
		}
		if (Version >= 274)
		{
			WriteReserved(writer);
		}
	}

	/// <summary>
	/// Adds delta to 44 of the fields read by ReadTimers, each only when its current value is
	/// strictly greater than threshold. Values equal to or below threshold stay as they are. With
	/// threshold 1000 and delta 50, a field holding 1200 becomes 1250, one holding 1000 stays 1000
	/// and one holding 0 stays 0. A negative delta moves the qualifying values down instead. No
	/// field from the version-gated groups is touched.
	/// </summary>
	public void AdvanceTimers(long threshold, long delta)
	{
		// Each test reads and updates only its own field, so the order of these checks does not
		// change the result. A field added to this list needs both its own comparison and its own
		// addition.
		if (rkt > threshold)
		{
			rkt += delta;
		}
		if (rnp > threshold)
		{
			rnp += delta;
		}
		if (rlf > threshold)
		{
			rlf += delta;
		}
		if (rnl > threshold)
		{
			rnl += delta;
		}
		if (rld > threshold)
		{
			rld += delta;
		}
		if (rlb > threshold)
		{
			rlb += delta;
		}
		if (roh > threshold)
		{
			roh += delta;
		}
		if (rlh > threshold)
		{
			rlh += delta;
		}
		if (rkz > threshold)
		{
			rkz += delta;
		}
		if (rod > threshold)
		{
			rod += delta;
		}
		if (rqj > threshold)
		{
			rqj += delta;
		}
		if (rmz > threshold)
		{
			rmz += delta;
		}
		if (rnb > threshold)
		{
			rnb += delta;
		}
		if (rll > threshold)
		{
			rll += delta;
		}
		if (rln > threshold)
		{
			rln += delta;
		}
		if (rnz > threshold)
		{
			rnz += delta;
		}
		if (rmx > threshold)
		{
			rmx += delta;
		}
		if (rmv > threshold)
		{
			rmv += delta;
		}
		if (rmp > threshold)
		{
			rmp += delta;
		}
		if (rlj > threshold)
		{
			rlj += delta;
		}
		if (rpd > threshold)
		{
			rpd += delta;
		}
		if (roo > threshold)
		{
			roo += delta;
		}
		if (rnx > threshold)
		{
			rnx += delta;
		}
		if (rpn > threshold)
		{
			rpn += delta;
		}
		if (rqh > threshold)
		{
			rqh += delta;
		}
		if (rnv > threshold)
		{
			rnv += delta;
		}
		if (rnt > threshold)
		{
			rnt += delta;
		}
		if (rpj > threshold)
		{
			rpj += delta;
		}
		if (rqv > threshold)
		{
			rqv += delta;
		}
		if (rlp > threshold)
		{
			rlp += delta;
		}
		if (rpf > threshold)
		{
			rpf += delta;
		}
		if (rok > threshold)
		{
			rok += delta;
		}
		if (rlv > threshold)
		{
			rlv += delta;
		}
		if (rlz > threshold)
		{
			rlz += delta;
		}
		if (rlx > threshold)
		{
			rlx += delta;
		}
		if (rlt > threshold)
		{
			rlt += delta;
		}
		if (rmb > threshold)
		{
			rmb += delta;
		}
		if (rmh > threshold)
		{
			rmh += delta;
		}
		if (rnd > threshold)
		{
			rnd += delta;
		}
		if (rnr > threshold)
		{
			rnr += delta;
		}
		if (rkx > threshold)
		{
			rkx += delta;
		}
		if (rmd > threshold)
		{
			rmd += delta;
		}
		if (rmf > threshold)
		{
			rmf += delta;
		}
		if (rlr > threshold)
		{
			rlr += delta;
		}
	}
}
