/*
 * Reads and writes one record body as a fixed, ordered sequence of fields through a BinaryReader
 * or BinaryWriter. Each Read helper has a matching Write helper that emits the same fields in the
 * same order. ReadContent and WriteContent chain the helpers and place a few single values between
 * them. They then add further blocks only when rkk, which the fixed block fills early, reaches
 * 217, 257, 268 or 274. UseAlternateTable exposes one bit of rko, and AdvanceCounters shifts
 * selected values from the ReadOffsetPairs block that lie beyond a given position. Round-tripping
 * depends on both sides staying in lockstep.
 */
using System.IO;

internal class SaveRecord : FlagRecordBase
{
	/// <summary>
	/// Exposes bit 0x200 of rko as a boolean. Neither the getter nor the setter touches any other
	/// bit, so the other flags held in rko survive a toggle.
	/// </summary>
	public bool UseAlternateTable
	{
		get
		{
			// Masking and then comparing with the mask is true only when that single bit is set.
			// For rko 0x0A05 the AND gives 0x0200, so the result is true; for 0x0805 the AND gives
			// 0, so it is false.
			return (rko & 0x200) == 0x200;
		}
		set
		{
			if (value)
			{
				// OR sets the bit whether or not it was already set, so repeated sets leave rko
				// unchanged; the return skips the clearing branch below.
				rko |= 0x200;
				return;
			}
			// 0xFDFF has every low 16-bit position set except 0x200, so the AND clears just that
			// bit: 0x0A05 becomes 0x0805, and a value without the bit stays the same.
			rko &= 0xFDFF;
		}
	}

	/// <summary>
	/// Leading block of the body. It must be read first because ReadContent later tests rkk, which
	/// is filled here, to decide which trailing blocks are present.
	/// </summary>
	private void ReadFixedBlock(BinaryReader reader)
	{
		// Seven values are read with the same helper, in the order WriteFixedBlock repeats.
		// Swapping any two on one side only shifts every later field.
		rkj = BinaryHelper.fcd(reader);
		rkk = BinaryHelper.fcd(reader);
		rkl = BinaryHelper.fcd(reader);
		rkm = BinaryHelper.fcd(reader);
		rkn = BinaryHelper.fcd(reader);
		// rko is the value behind UseAlternateTable, so that bit reaches the output unchanged
		// unless the property is set between read and write.
		rko = BinaryHelper.fcd(reader);
		rkp = BinaryHelper.fcd(reader);
		// Mixed raw reads follow: a four-byte integer, two single bytes and a 12-byte array, using
		// BinaryReader's fixed little-endian sizes.
		rkq = reader.ReadInt32();
		rkr = reader.ReadByte();
		rks = reader.ReadByte();
		// ReadBytes returns a shorter array rather than failing when the stream ends early, and
		// that shorter array would later be written back as is.
		rkt = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirror of ReadFixedBlock. Writing a byte array emits exactly its current length, so rkt must
	/// still hold 12 bytes to keep the layout. A null array makes the write throw.
	/// </summary>
	private void WriteFixedBlock(BinaryWriter writer)
	{
		BinaryHelper.fcb(writer, rkj);
		BinaryHelper.fcb(writer, rkk);
		BinaryHelper.fcb(writer, rkl);
		BinaryHelper.fcb(writer, rkm);
		BinaryHelper.fcb(writer, rkn);
		BinaryHelper.fcb(writer, rko);
		BinaryHelper.fcb(writer, rkp);
		writer.Write(rkq);
		writer.Write(rkr);
		writer.Write(rks);
		writer.Write(rkt);
	}

	/// <summary>
	/// Reads 26 raw bytes and then one value through the same helper used in the fixed block;
	/// WriteShortValues writes them in this order.
	/// </summary>
	private void ReadShortValues(BinaryReader reader)
	{
		rkv = reader.ReadBytes(26);
		rkw = BinaryHelper.fcd(reader);
	}

	/// <summary>
	/// Any change in the length of rkv shifts rkw and every later field in the output.
	/// </summary>
	private void WriteShortValues(BinaryWriter writer)
	{
		writer.Write(rkv);
		BinaryHelper.fcb(writer, rkw);
	}

	/// <summary>
	/// Reads one value with fcc rather than fcd, then eight raw bytes, eight four-byte integers and
	/// a 44-byte array, in that order.
	/// </summary>
	private void ReadLongValues(BinaryReader reader)
	{
		rky = BinaryHelper.fcc(reader);
		rkz = reader.ReadBytes(8);
		rla = reader.ReadInt32();
		rlb = reader.ReadInt32();
		rlc = reader.ReadInt32();
		rld = reader.ReadInt32();
		rle = reader.ReadInt32();
		rlf = reader.ReadInt32();
		rlg = reader.ReadInt32();
		rlh = reader.ReadInt32();
		rli = reader.ReadBytes(44);
	}

	/// <summary>
	/// Writes back the same sequence. rkz and rli must keep their lengths of 8 and 44 bytes, or
	/// everything after them moves.
	/// </summary>
	private void WriteLongValues(BinaryWriter writer)
	{
		BinaryHelper.fcb(writer, rky);
		writer.Write(rkz);
		writer.Write(rla);
		writer.Write(rlb);
		writer.Write(rlc);
		writer.Write(rld);
		writer.Write(rle);
		writer.Write(rlf);
		writer.Write(rlg);
		writer.Write(rlh);
		writer.Write(rli);
	}

	/// <summary>
	/// The largest block, read for every record, with one fcc value per field. Every field adjusted
	/// by AdvanceCounters comes from this block, and WriteOffsetPairs must keep this exact order.
	/// </summary>
	private void ReadOffsetPairs(BinaryReader reader)
	{
		rlk = BinaryHelper.fcc(reader);
		rll = BinaryHelper.fcc(reader);
		rlm = BinaryHelper.fcc(reader);
		rln = BinaryHelper.fcc(reader);
		rlo = BinaryHelper.fcc(reader);
		rlp = BinaryHelper.fcc(reader);
		rlq = BinaryHelper.fcc(reader);
		rlr = BinaryHelper.fcc(reader);
		rls = BinaryHelper.fcc(reader);
		rlt = BinaryHelper.fcc(reader);
		rlu = BinaryHelper.fcc(reader);
		rlv = BinaryHelper.fcc(reader);
		rlw = BinaryHelper.fcc(reader);
		rlx = BinaryHelper.fcc(reader);
		rly = BinaryHelper.fcc(reader);
		rlz = BinaryHelper.fcc(reader);
		rma = BinaryHelper.fcc(reader);
		rmb = BinaryHelper.fcc(reader);
		rmc = BinaryHelper.fcc(reader);
		rmd = BinaryHelper.fcc(reader);
		rme = BinaryHelper.fcc(reader);
		rmf = BinaryHelper.fcc(reader);
		rmg = BinaryHelper.fcc(reader);
		rmh = BinaryHelper.fcc(reader);
		rmi = BinaryHelper.fcc(reader);
		rmj = BinaryHelper.fcc(reader);
		rmk = BinaryHelper.fcc(reader);
		rml = BinaryHelper.fcc(reader);
		rmm = BinaryHelper.fcc(reader);
		rmn = BinaryHelper.fcc(reader);
		rmo = BinaryHelper.fcc(reader);
		rmp = BinaryHelper.fcc(reader);
		rmq = BinaryHelper.fcc(reader);
		rmr = BinaryHelper.fcc(reader);
		rms = BinaryHelper.fcc(reader);
		rmt = BinaryHelper.fcc(reader);
		rmu = BinaryHelper.fcc(reader);
		rmv = BinaryHelper.fcc(reader);
		rmw = BinaryHelper.fcc(reader);
		rmx = BinaryHelper.fcc(reader);
		rmy = BinaryHelper.fcc(reader);
		rmz = BinaryHelper.fcc(reader);
		rna = BinaryHelper.fcc(reader);
		rnb = BinaryHelper.fcc(reader);
		rnc = BinaryHelper.fcc(reader);
		rnd = BinaryHelper.fcc(reader);
		rne = BinaryHelper.fcc(reader);
		rnf = BinaryHelper.fcc(reader);
		rng = BinaryHelper.fcc(reader);
		rnh = BinaryHelper.fcc(reader);
		rni = BinaryHelper.fcc(reader);
		rnj = BinaryHelper.fcc(reader);
		rnk = BinaryHelper.fcc(reader);
		rnl = BinaryHelper.fcc(reader);
		rnm = BinaryHelper.fcc(reader);
		rnn = BinaryHelper.fcc(reader);
		rno = BinaryHelper.fcc(reader);
		rnp = BinaryHelper.fcc(reader);
		rnq = BinaryHelper.fcc(reader);
		rnr = BinaryHelper.fcc(reader);
		rns = BinaryHelper.fcc(reader);
		rnt = BinaryHelper.fcc(reader);
		rnu = BinaryHelper.fcc(reader);
		rnv = BinaryHelper.fcc(reader);
		rnw = BinaryHelper.fcc(reader);
		rnx = BinaryHelper.fcc(reader);
		rny = BinaryHelper.fcc(reader);
		rnz = BinaryHelper.fcc(reader);
		roa = BinaryHelper.fcc(reader);
		rob = BinaryHelper.fcc(reader);
		roc = BinaryHelper.fcc(reader);
		rod = BinaryHelper.fcc(reader);
		roe = BinaryHelper.fcc(reader);
		rof = BinaryHelper.fcc(reader);
		rog = BinaryHelper.fcc(reader);
		roh = BinaryHelper.fcc(reader);
		roj = BinaryHelper.fcc(reader);
		rok = BinaryHelper.fcc(reader);
		rol = BinaryHelper.fcc(reader);
		rom = BinaryHelper.fcc(reader);
		ron = BinaryHelper.fcc(reader);
		roo = BinaryHelper.fcc(reader);
		rop = BinaryHelper.fcc(reader);
		roq = BinaryHelper.fcc(reader);
		ror = BinaryHelper.fcc(reader);
		ros = BinaryHelper.fcc(reader);
		rot = BinaryHelper.fcc(reader);
		rou = BinaryHelper.fcc(reader);
		rov = BinaryHelper.fcc(reader);
		rox = BinaryHelper.fcc(reader);
		roy = BinaryHelper.fcc(reader);
		roz = BinaryHelper.fcc(reader);
		rpa = BinaryHelper.fcc(reader);
		rpb = BinaryHelper.fcc(reader);
		rpc = BinaryHelper.fcc(reader);
		rpd = BinaryHelper.fcc(reader);
		rpe = BinaryHelper.fcc(reader);
		rpf = BinaryHelper.fcc(reader);
		rpg = BinaryHelper.fcc(reader);
		rph = BinaryHelper.fcc(reader);
		rpi = BinaryHelper.fcc(reader);
		rpj = BinaryHelper.fcc(reader);
		rpk = BinaryHelper.fcc(reader);
		rpl = BinaryHelper.fcc(reader);
		rpm = BinaryHelper.fcc(reader);
		rpn = BinaryHelper.fcc(reader);
		rpo = BinaryHelper.fcc(reader);
		rpp = BinaryHelper.fcc(reader);
		rpq = BinaryHelper.fcc(reader);
		rpr = BinaryHelper.fcc(reader);
		rps = BinaryHelper.fcc(reader);
		rpt = BinaryHelper.fcc(reader);
		rpu = BinaryHelper.fcc(reader);
		rpv = BinaryHelper.fcc(reader);
		rpw = BinaryHelper.fcc(reader);
		rpx = BinaryHelper.fcc(reader);
		rpy = BinaryHelper.fcc(reader);
		rpz = BinaryHelper.fcc(reader);
		rqa = BinaryHelper.fcc(reader);
		rqb = BinaryHelper.fcc(reader);
		rqc = BinaryHelper.fcc(reader);
		rqd = BinaryHelper.fcc(reader);
		rqe = BinaryHelper.fcc(reader);
		rqf = BinaryHelper.fcc(reader);
		rqg = BinaryHelper.fcc(reader);
		rqh = BinaryHelper.fcc(reader);
		rqi = BinaryHelper.fcc(reader);
		rqj = BinaryHelper.fcc(reader);
		rqk = BinaryHelper.fcc(reader);
		rql = BinaryHelper.fcc(reader);
		rqm = BinaryHelper.fcc(reader);
		rqn = BinaryHelper.fcc(reader);
		rqo = BinaryHelper.fcc(reader);
		rqp = BinaryHelper.fcc(reader);
		rqq = BinaryHelper.fcc(reader);
		rqr = BinaryHelper.fcc(reader);
		rqs = BinaryHelper.fcc(reader);
		rqt = BinaryHelper.fcc(reader);
		rqu = BinaryHelper.fcc(reader);
		rqv = BinaryHelper.fcc(reader);
		rqw = BinaryHelper.fcc(reader);
		rqx = BinaryHelper.fcc(reader);
		rqy = BinaryHelper.fcc(reader);
		rqz = BinaryHelper.fcc(reader);
		rra = BinaryHelper.fcc(reader);
		rrb = BinaryHelper.fcc(reader);
		rrc = BinaryHelper.fcc(reader);
		rrd = BinaryHelper.fcc(reader);
		rre = BinaryHelper.fcc(reader);
		rrf = BinaryHelper.fcc(reader);
		rrg = BinaryHelper.fcc(reader);
		rrh = BinaryHelper.fcc(reader);
		rri = BinaryHelper.fcc(reader);
		rrj = BinaryHelper.fcc(reader);
		rrk = BinaryHelper.fcc(reader);
		rrl = BinaryHelper.fcc(reader);
		rrm = BinaryHelper.fcc(reader);
		rrn = BinaryHelper.fcc(reader);
		rro = BinaryHelper.fcc(reader);
		rrp = BinaryHelper.fcc(reader);
		rrq = BinaryHelper.fcc(reader);
		rrr = BinaryHelper.fcc(reader);
		rrs = BinaryHelper.fcc(reader);
		rrt = BinaryHelper.fcc(reader);
		rru = BinaryHelper.fcc(reader);
		rrv = BinaryHelper.fcc(reader);
		rrw = BinaryHelper.fcc(reader);
		rrx = BinaryHelper.fcc(reader);
		rry = BinaryHelper.fcc(reader);
		rrz = BinaryHelper.fcc(reader);
		rsa = BinaryHelper.fcc(reader);
		rsb = BinaryHelper.fcc(reader);
		rsc = BinaryHelper.fcc(reader);
		rsd = BinaryHelper.fcc(reader);
		rse = BinaryHelper.fcc(reader);
		rsf = BinaryHelper.fcc(reader);
		rsg = BinaryHelper.fcc(reader);
		rsh = BinaryHelper.fcc(reader);
		rsi = BinaryHelper.fcc(reader);
		rsj = BinaryHelper.fcc(reader);
		rsk = BinaryHelper.fcc(reader);
		rsl = BinaryHelper.fcc(reader);
		rsm = BinaryHelper.fcc(reader);
		rsn = BinaryHelper.fcc(reader);
		rso = BinaryHelper.fcc(reader);
		rsp = BinaryHelper.fcc(reader);
	}

	/// <summary>
	/// Writes field by field in the order ReadOffsetPairs read them. Adding or removing a field on
	/// one side only misaligns everything after it, including the gated blocks.
	/// </summary>
	private void WriteOffsetPairs(BinaryWriter writer)
	{
		BinaryHelper.fcb(writer, rlk);
		BinaryHelper.fcb(writer, rll);
		BinaryHelper.fcb(writer, rlm);
		BinaryHelper.fcb(writer, rln);
		BinaryHelper.fcb(writer, rlo);
		BinaryHelper.fcb(writer, rlp);
		BinaryHelper.fcb(writer, rlq);
		BinaryHelper.fcb(writer, rlr);
		BinaryHelper.fcb(writer, rls);
		BinaryHelper.fcb(writer, rlt);
		BinaryHelper.fcb(writer, rlu);
		BinaryHelper.fcb(writer, rlv);
		BinaryHelper.fcb(writer, rlw);
		BinaryHelper.fcb(writer, rlx);
		BinaryHelper.fcb(writer, rly);
		BinaryHelper.fcb(writer, rlz);
		BinaryHelper.fcb(writer, rma);
		BinaryHelper.fcb(writer, rmb);
		BinaryHelper.fcb(writer, rmc);
		BinaryHelper.fcb(writer, rmd);
		BinaryHelper.fcb(writer, rme);
		BinaryHelper.fcb(writer, rmf);
		BinaryHelper.fcb(writer, rmg);
		BinaryHelper.fcb(writer, rmh);
		BinaryHelper.fcb(writer, rmi);
		BinaryHelper.fcb(writer, rmj);
		BinaryHelper.fcb(writer, rmk);
		BinaryHelper.fcb(writer, rml);
		BinaryHelper.fcb(writer, rmm);
		BinaryHelper.fcb(writer, rmn);
		BinaryHelper.fcb(writer, rmo);
		BinaryHelper.fcb(writer, rmp);
		BinaryHelper.fcb(writer, rmq);
		BinaryHelper.fcb(writer, rmr);
		BinaryHelper.fcb(writer, rms);
		BinaryHelper.fcb(writer, rmt);
		BinaryHelper.fcb(writer, rmu);
		BinaryHelper.fcb(writer, rmv);
		BinaryHelper.fcb(writer, rmw);
		BinaryHelper.fcb(writer, rmx);
		BinaryHelper.fcb(writer, rmy);
		BinaryHelper.fcb(writer, rmz);
		BinaryHelper.fcb(writer, rna);
		BinaryHelper.fcb(writer, rnb);
		BinaryHelper.fcb(writer, rnc);
		BinaryHelper.fcb(writer, rnd);
		BinaryHelper.fcb(writer, rne);
		BinaryHelper.fcb(writer, rnf);
		BinaryHelper.fcb(writer, rng);
		BinaryHelper.fcb(writer, rnh);
		BinaryHelper.fcb(writer, rni);
		BinaryHelper.fcb(writer, rnj);
		BinaryHelper.fcb(writer, rnk);
		BinaryHelper.fcb(writer, rnl);
		BinaryHelper.fcb(writer, rnm);
		BinaryHelper.fcb(writer, rnn);
		BinaryHelper.fcb(writer, rno);
		BinaryHelper.fcb(writer, rnp);
		BinaryHelper.fcb(writer, rnq);
		BinaryHelper.fcb(writer, rnr);
		BinaryHelper.fcb(writer, rns);
		BinaryHelper.fcb(writer, rnt);
		BinaryHelper.fcb(writer, rnu);
		BinaryHelper.fcb(writer, rnv);
		BinaryHelper.fcb(writer, rnw);
		BinaryHelper.fcb(writer, rnx);
		BinaryHelper.fcb(writer, rny);
		BinaryHelper.fcb(writer, rnz);
		BinaryHelper.fcb(writer, roa);
		BinaryHelper.fcb(writer, rob);
		BinaryHelper.fcb(writer, roc);
		BinaryHelper.fcb(writer, rod);
		BinaryHelper.fcb(writer, roe);
		BinaryHelper.fcb(writer, rof);
		BinaryHelper.fcb(writer, rog);
		BinaryHelper.fcb(writer, roh);
		BinaryHelper.fcb(writer, roj);
		BinaryHelper.fcb(writer, rok);
		BinaryHelper.fcb(writer, rol);
		BinaryHelper.fcb(writer, rom);
		BinaryHelper.fcb(writer, ron);
		BinaryHelper.fcb(writer, roo);
		BinaryHelper.fcb(writer, rop);
		BinaryHelper.fcb(writer, roq);
		BinaryHelper.fcb(writer, ror);
		BinaryHelper.fcb(writer, ros);
		BinaryHelper.fcb(writer, rot);
		BinaryHelper.fcb(writer, rou);
		BinaryHelper.fcb(writer, rov);
		BinaryHelper.fcb(writer, rox);
		BinaryHelper.fcb(writer, roy);
		BinaryHelper.fcb(writer, roz);
		BinaryHelper.fcb(writer, rpa);
		BinaryHelper.fcb(writer, rpb);
		BinaryHelper.fcb(writer, rpc);
		BinaryHelper.fcb(writer, rpd);
		BinaryHelper.fcb(writer, rpe);
		BinaryHelper.fcb(writer, rpf);
		BinaryHelper.fcb(writer, rpg);
		BinaryHelper.fcb(writer, rph);
		BinaryHelper.fcb(writer, rpi);
		BinaryHelper.fcb(writer, rpj);
		BinaryHelper.fcb(writer, rpk);
		BinaryHelper.fcb(writer, rpl);
		BinaryHelper.fcb(writer, rpm);
		BinaryHelper.fcb(writer, rpn);
		BinaryHelper.fcb(writer, rpo);
		BinaryHelper.fcb(writer, rpp);
		BinaryHelper.fcb(writer, rpq);
		BinaryHelper.fcb(writer, rpr);
		BinaryHelper.fcb(writer, rps);
		BinaryHelper.fcb(writer, rpt);
		BinaryHelper.fcb(writer, rpu);
		BinaryHelper.fcb(writer, rpv);
		BinaryHelper.fcb(writer, rpw);
		BinaryHelper.fcb(writer, rpx);
		BinaryHelper.fcb(writer, rpy);
		BinaryHelper.fcb(writer, rpz);
		BinaryHelper.fcb(writer, rqa);
		BinaryHelper.fcb(writer, rqb);
		BinaryHelper.fcb(writer, rqc);
		BinaryHelper.fcb(writer, rqd);
		BinaryHelper.fcb(writer, rqe);
		BinaryHelper.fcb(writer, rqf);
		BinaryHelper.fcb(writer, rqg);
		BinaryHelper.fcb(writer, rqh);
		BinaryHelper.fcb(writer, rqi);
		BinaryHelper.fcb(writer, rqj);
		BinaryHelper.fcb(writer, rqk);
		BinaryHelper.fcb(writer, rql);
		BinaryHelper.fcb(writer, rqm);
		BinaryHelper.fcb(writer, rqn);
		BinaryHelper.fcb(writer, rqo);
		BinaryHelper.fcb(writer, rqp);
		BinaryHelper.fcb(writer, rqq);
		BinaryHelper.fcb(writer, rqr);
		BinaryHelper.fcb(writer, rqs);
		BinaryHelper.fcb(writer, rqt);
		BinaryHelper.fcb(writer, rqu);
		BinaryHelper.fcb(writer, rqv);
		BinaryHelper.fcb(writer, rqw);
		BinaryHelper.fcb(writer, rqx);
		BinaryHelper.fcb(writer, rqy);
		BinaryHelper.fcb(writer, rqz);
		BinaryHelper.fcb(writer, rra);
		BinaryHelper.fcb(writer, rrb);
		BinaryHelper.fcb(writer, rrc);
		BinaryHelper.fcb(writer, rrd);
		BinaryHelper.fcb(writer, rre);
		BinaryHelper.fcb(writer, rrf);
		BinaryHelper.fcb(writer, rrg);
		BinaryHelper.fcb(writer, rrh);
		BinaryHelper.fcb(writer, rri);
		BinaryHelper.fcb(writer, rrj);
		BinaryHelper.fcb(writer, rrk);
		BinaryHelper.fcb(writer, rrl);
		BinaryHelper.fcb(writer, rrm);
		BinaryHelper.fcb(writer, rrn);
		BinaryHelper.fcb(writer, rro);
		BinaryHelper.fcb(writer, rrp);
		BinaryHelper.fcb(writer, rrq);
		BinaryHelper.fcb(writer, rrr);
		BinaryHelper.fcb(writer, rrs);
		BinaryHelper.fcb(writer, rrt);
		BinaryHelper.fcb(writer, rru);
		BinaryHelper.fcb(writer, rrv);
		BinaryHelper.fcb(writer, rrw);
		BinaryHelper.fcb(writer, rrx);
		BinaryHelper.fcb(writer, rry);
		BinaryHelper.fcb(writer, rrz);
		BinaryHelper.fcb(writer, rsa);
		BinaryHelper.fcb(writer, rsb);
		BinaryHelper.fcb(writer, rsc);
		BinaryHelper.fcb(writer, rsd);
		BinaryHelper.fcb(writer, rse);
		BinaryHelper.fcb(writer, rsf);
		BinaryHelper.fcb(writer, rsg);
		BinaryHelper.fcb(writer, rsh);
		BinaryHelper.fcb(writer, rsi);
		BinaryHelper.fcb(writer, rsj);
		BinaryHelper.fcb(writer, rsk);
		BinaryHelper.fcb(writer, rsl);
		BinaryHelper.fcb(writer, rsm);
		BinaryHelper.fcb(writer, rsn);
		BinaryHelper.fcb(writer, rso);
		BinaryHelper.fcb(writer, rsp);
	}

	/// <summary>
	/// Read only when rkk is at least 217. The later gated blocks follow it directly in the stream,
	/// so it has to come before ReadOffsetsV257.
	/// </summary>
	private void ReadOffsetsV217(BinaryReader reader)
	{
		rsq = BinaryHelper.fcc(reader);
		rsr = BinaryHelper.fcc(reader);
		rss = BinaryHelper.fcc(reader);
		rst = BinaryHelper.fcc(reader);
		rsu = BinaryHelper.fcc(reader);
		rsv = BinaryHelper.fcc(reader);
		rsw = BinaryHelper.fcc(reader);
		rsx = BinaryHelper.fcc(reader);
		rsy = BinaryHelper.fcc(reader);
		rsz = BinaryHelper.fcc(reader);
		rta = BinaryHelper.fcc(reader);
		rtb = BinaryHelper.fcc(reader);
		rtc = BinaryHelper.fcc(reader);
		rtd = BinaryHelper.fcc(reader);
		rte = BinaryHelper.fcc(reader);
		rtg = BinaryHelper.fcc(reader);
		rth = BinaryHelper.fcc(reader);
		rti = BinaryHelper.fcc(reader);
		rtj = BinaryHelper.fcc(reader);
		rtk = BinaryHelper.fcc(reader);
		rtl = BinaryHelper.fcc(reader);
		rtm = BinaryHelper.fcc(reader);
		rtn = BinaryHelper.fcc(reader);
		rto = BinaryHelper.fcc(reader);
		rtp = BinaryHelper.fcc(reader);
		rtq = BinaryHelper.fcc(reader);
		rtr = BinaryHelper.fcc(reader);
		rtt = BinaryHelper.fcc(reader);
		rtu = BinaryHelper.fcc(reader);
		rtv = BinaryHelper.fcc(reader);
	}

	/// <summary>
	/// WriteContent calls this under the same rkk test as the read, so a record keeps its shape
	/// across a round trip as long as rkk is not changed.
	/// </summary>
	private void WriteOffsetsV217(BinaryWriter writer)
	{
		BinaryHelper.fcb(writer, rsq);
		BinaryHelper.fcb(writer, rsr);
		BinaryHelper.fcb(writer, rss);
		BinaryHelper.fcb(writer, rst);
		BinaryHelper.fcb(writer, rsu);
		BinaryHelper.fcb(writer, rsv);
		BinaryHelper.fcb(writer, rsw);
		BinaryHelper.fcb(writer, rsx);
		BinaryHelper.fcb(writer, rsy);
		BinaryHelper.fcb(writer, rsz);
		BinaryHelper.fcb(writer, rta);
		BinaryHelper.fcb(writer, rtb);
		BinaryHelper.fcb(writer, rtc);
		BinaryHelper.fcb(writer, rtd);
		BinaryHelper.fcb(writer, rte);
		BinaryHelper.fcb(writer, rtg);
		BinaryHelper.fcb(writer, rth);
		BinaryHelper.fcb(writer, rti);
		BinaryHelper.fcb(writer, rtj);
		BinaryHelper.fcb(writer, rtk);
		BinaryHelper.fcb(writer, rtl);
		BinaryHelper.fcb(writer, rtm);
		BinaryHelper.fcb(writer, rtn);
		BinaryHelper.fcb(writer, rto);
		BinaryHelper.fcb(writer, rtp);
		BinaryHelper.fcb(writer, rtq);
		BinaryHelper.fcb(writer, rtr);
		BinaryHelper.fcb(writer, rtt);
		BinaryHelper.fcb(writer, rtu);
		BinaryHelper.fcb(writer, rtv);
	}

	/// <summary>
	/// Present when rkk is at least 257. The 217 block has then already been read, because the
	/// tests in ReadContent are separate ifs, not alternatives.
	/// </summary>
	private void ReadOffsetsV257(BinaryReader reader)
	{
		rtw = BinaryHelper.fcc(reader);
		rtx = BinaryHelper.fcc(reader);
		rty = BinaryHelper.fcc(reader);
		rtz = BinaryHelper.fcc(reader);
		rua = BinaryHelper.fcc(reader);
		rub = BinaryHelper.fcc(reader);
		ruc = BinaryHelper.fcc(reader);
		rud = BinaryHelper.fcc(reader);
		rue = BinaryHelper.fcc(reader);
		ruf = BinaryHelper.fcc(reader);
		rug = BinaryHelper.fcc(reader);
		ruh = BinaryHelper.fcc(reader);
		rui = BinaryHelper.fcc(reader);
		ruj = BinaryHelper.fcc(reader);
		ruk = BinaryHelper.fcc(reader);
		rul = BinaryHelper.fcc(reader);
		rum = BinaryHelper.fcc(reader);
		run = BinaryHelper.fcc(reader);
		ruo = BinaryHelper.fcc(reader);
		rup = BinaryHelper.fcc(reader);
		ruq = BinaryHelper.fcc(reader);
		rur = BinaryHelper.fcc(reader);
		rus = BinaryHelper.fcc(reader);
		rut = BinaryHelper.fcc(reader);
		ruu = BinaryHelper.fcc(reader);
		ruv = BinaryHelper.fcc(reader);
		ruw = BinaryHelper.fcc(reader);
		rux = BinaryHelper.fcc(reader);
		ruy = BinaryHelper.fcc(reader);
		ruz = BinaryHelper.fcc(reader);
		rva = BinaryHelper.fcc(reader);
		rvb = BinaryHelper.fcc(reader);
		rvc = BinaryHelper.fcc(reader);
		rvd = BinaryHelper.fcc(reader);
		rve = BinaryHelper.fcc(reader);
		rvf = BinaryHelper.fcc(reader);
		rvg = BinaryHelper.fcc(reader);
		rvh = BinaryHelper.fcc(reader);
		rvi = BinaryHelper.fcc(reader);
		rvj = BinaryHelper.fcc(reader);
		rvk = BinaryHelper.fcc(reader);
		rvl = BinaryHelper.fcc(reader);
		rvm = BinaryHelper.fcc(reader);
		rvn = BinaryHelper.fcc(reader);
		rvo = BinaryHelper.fcc(reader);
		rvp = BinaryHelper.fcc(reader);
		rvq = BinaryHelper.fcc(reader);
		rvr = BinaryHelper.fcc(reader);
		rvs = BinaryHelper.fcc(reader);
		rvt = BinaryHelper.fcc(reader);
		rvu = BinaryHelper.fcc(reader);
		rvv = BinaryHelper.fcc(reader);
		rvw = BinaryHelper.fcc(reader);
		rvx = BinaryHelper.fcc(reader);
		rvy = BinaryHelper.fcc(reader);
		rvz = BinaryHelper.fcc(reader);
	}

	/// <summary>
	/// Mirror of ReadOffsetsV257, using the same order and the same helper pairing.
	/// </summary>
	private void WriteOffsetsV257(BinaryWriter writer)
	{
		BinaryHelper.fcb(writer, rtw);
		BinaryHelper.fcb(writer, rtx);
		BinaryHelper.fcb(writer, rty);
		BinaryHelper.fcb(writer, rtz);
		BinaryHelper.fcb(writer, rua);
		BinaryHelper.fcb(writer, rub);
		BinaryHelper.fcb(writer, ruc);
		BinaryHelper.fcb(writer, rud);
		BinaryHelper.fcb(writer, rue);
		BinaryHelper.fcb(writer, ruf);
		BinaryHelper.fcb(writer, rug);
		BinaryHelper.fcb(writer, ruh);
		BinaryHelper.fcb(writer, rui);
		BinaryHelper.fcb(writer, ruj);
		BinaryHelper.fcb(writer, ruk);
		BinaryHelper.fcb(writer, rul);
		BinaryHelper.fcb(writer, rum);
		BinaryHelper.fcb(writer, run);
		BinaryHelper.fcb(writer, ruo);
		BinaryHelper.fcb(writer, rup);
		BinaryHelper.fcb(writer, ruq);
		BinaryHelper.fcb(writer, rur);
		BinaryHelper.fcb(writer, rus);
		BinaryHelper.fcb(writer, rut);
		BinaryHelper.fcb(writer, ruu);
		BinaryHelper.fcb(writer, ruv);
		BinaryHelper.fcb(writer, ruw);
		BinaryHelper.fcb(writer, rux);
		BinaryHelper.fcb(writer, ruy);
		BinaryHelper.fcb(writer, ruz);
		BinaryHelper.fcb(writer, rva);
		BinaryHelper.fcb(writer, rvb);
		BinaryHelper.fcb(writer, rvc);
		BinaryHelper.fcb(writer, rvd);
		BinaryHelper.fcb(writer, rve);
		BinaryHelper.fcb(writer, rvf);
		BinaryHelper.fcb(writer, rvg);
		BinaryHelper.fcb(writer, rvh);
		BinaryHelper.fcb(writer, rvi);
		BinaryHelper.fcb(writer, rvj);
		BinaryHelper.fcb(writer, rvk);
		BinaryHelper.fcb(writer, rvl);
		BinaryHelper.fcb(writer, rvm);
		BinaryHelper.fcb(writer, rvn);
		BinaryHelper.fcb(writer, rvo);
		BinaryHelper.fcb(writer, rvp);
		BinaryHelper.fcb(writer, rvq);
		BinaryHelper.fcb(writer, rvr);
		BinaryHelper.fcb(writer, rvs);
		BinaryHelper.fcb(writer, rvt);
		BinaryHelper.fcb(writer, rvu);
		BinaryHelper.fcb(writer, rvv);
		BinaryHelper.fcb(writer, rvw);
		BinaryHelper.fcb(writer, rvx);
		BinaryHelper.fcb(writer, rvy);
		BinaryHelper.fcb(writer, rvz);
	}

	/// <summary>
	/// Present only when rkk is at least 268, and read after both earlier gated blocks.
	/// </summary>
	private void ReadOffsetsV268(BinaryReader reader)
	{
		rwa = BinaryHelper.fcc(reader);
		rwb = BinaryHelper.fcc(reader);
		rwc = BinaryHelper.fcc(reader);
		rwd = BinaryHelper.fcc(reader);
		rwe = BinaryHelper.fcc(reader);
		rwf = BinaryHelper.fcc(reader);
		rwg = BinaryHelper.fcc(reader);
		rwh = BinaryHelper.fcc(reader);
		rwi = BinaryHelper.fcc(reader);
		rwj = BinaryHelper.fcc(reader);
		rwk = BinaryHelper.fcc(reader);
		rwl = BinaryHelper.fcc(reader);
		rwm = BinaryHelper.fcc(reader);
		rwn = BinaryHelper.fcc(reader);
		rwo = BinaryHelper.fcc(reader);
		rwp = BinaryHelper.fcc(reader);
		rwq = BinaryHelper.fcc(reader);
		rwr = BinaryHelper.fcc(reader);
		rws = BinaryHelper.fcc(reader);
		rwt = BinaryHelper.fcc(reader);
		rwu = BinaryHelper.fcc(reader);
		rwv = BinaryHelper.fcc(reader);
		rww = BinaryHelper.fcc(reader);
		rwx = BinaryHelper.fcc(reader);
		rwy = BinaryHelper.fcc(reader);
		rwz = BinaryHelper.fcc(reader);
		rxa = BinaryHelper.fcc(reader);
		rxb = BinaryHelper.fcc(reader);
		rxc = BinaryHelper.fcc(reader);
		rxd = BinaryHelper.fcc(reader);
		rxe = BinaryHelper.fcc(reader);
		rxf = BinaryHelper.fcc(reader);
		rxg = BinaryHelper.fcc(reader);
		rxh = BinaryHelper.fcc(reader);
		rxi = BinaryHelper.fcc(reader);
		rxj = BinaryHelper.fcc(reader);
		rxk = BinaryHelper.fcc(reader);
		rxl = BinaryHelper.fcc(reader);
		rxm = BinaryHelper.fcc(reader);
		rxn = BinaryHelper.fcc(reader);
		rxo = BinaryHelper.fcc(reader);
		rxp = BinaryHelper.fcc(reader);
		rxq = BinaryHelper.fcc(reader);
		rxr = BinaryHelper.fcc(reader);
		rxs = BinaryHelper.fcc(reader);
		rxt = BinaryHelper.fcc(reader);
		rxu = BinaryHelper.fcc(reader);
		rxv = BinaryHelper.fcc(reader);
		rxw = BinaryHelper.fcc(reader);
		rxx = BinaryHelper.fcc(reader);
		rxy = BinaryHelper.fcc(reader);
		rxz = BinaryHelper.fcc(reader);
		rya = BinaryHelper.fcc(reader);
		ryb = BinaryHelper.fcc(reader);
		ryc = BinaryHelper.fcc(reader);
		ryd = BinaryHelper.fcc(reader);
	}

	/// <summary>
	/// Mirror of ReadOffsetsV268; it is written only under the matching rkk test in WriteContent.
	/// </summary>
	private void WriteOffsetsV268(BinaryWriter writer)
	{
		BinaryHelper.fcb(writer, rwa);
		BinaryHelper.fcb(writer, rwb);
		BinaryHelper.fcb(writer, rwc);
		BinaryHelper.fcb(writer, rwd);
		BinaryHelper.fcb(writer, rwe);
		BinaryHelper.fcb(writer, rwf);
		BinaryHelper.fcb(writer, rwg);
		BinaryHelper.fcb(writer, rwh);
		BinaryHelper.fcb(writer, rwi);
		BinaryHelper.fcb(writer, rwj);
		BinaryHelper.fcb(writer, rwk);
		BinaryHelper.fcb(writer, rwl);
		BinaryHelper.fcb(writer, rwm);
		BinaryHelper.fcb(writer, rwn);
		BinaryHelper.fcb(writer, rwo);
		BinaryHelper.fcb(writer, rwp);
		BinaryHelper.fcb(writer, rwq);
		BinaryHelper.fcb(writer, rwr);
		BinaryHelper.fcb(writer, rws);
		BinaryHelper.fcb(writer, rwt);
		BinaryHelper.fcb(writer, rwu);
		BinaryHelper.fcb(writer, rwv);
		BinaryHelper.fcb(writer, rww);
		BinaryHelper.fcb(writer, rwx);
		BinaryHelper.fcb(writer, rwy);
		BinaryHelper.fcb(writer, rwz);
		BinaryHelper.fcb(writer, rxa);
		BinaryHelper.fcb(writer, rxb);
		BinaryHelper.fcb(writer, rxc);
		BinaryHelper.fcb(writer, rxd);
		BinaryHelper.fcb(writer, rxe);
		BinaryHelper.fcb(writer, rxf);
		BinaryHelper.fcb(writer, rxg);
		BinaryHelper.fcb(writer, rxh);
		BinaryHelper.fcb(writer, rxi);
		BinaryHelper.fcb(writer, rxj);
		BinaryHelper.fcb(writer, rxk);
		BinaryHelper.fcb(writer, rxl);
		BinaryHelper.fcb(writer, rxm);
		BinaryHelper.fcb(writer, rxn);
		BinaryHelper.fcb(writer, rxo);
		BinaryHelper.fcb(writer, rxp);
		BinaryHelper.fcb(writer, rxq);
		BinaryHelper.fcb(writer, rxr);
		BinaryHelper.fcb(writer, rxs);
		BinaryHelper.fcb(writer, rxt);
		BinaryHelper.fcb(writer, rxu);
		BinaryHelper.fcb(writer, rxv);
		BinaryHelper.fcb(writer, rxw);
		BinaryHelper.fcb(writer, rxx);
		BinaryHelper.fcb(writer, rxy);
		BinaryHelper.fcb(writer, rxz);
		BinaryHelper.fcb(writer, rya);
		BinaryHelper.fcb(writer, ryb);
		BinaryHelper.fcb(writer, ryc);
		BinaryHelper.fcb(writer, ryd);
	}

	/// <summary>
	/// Last gated part: an opaque 152-byte array that is kept only so it can be written back
	/// unchanged.
	/// </summary>
	private void ReadTailV274(BinaryReader reader)
	{
		// Like the other fixed-size reads, this returns a shorter array at the end of the stream
		// instead of throwing.
		rye = reader.ReadBytes(152);
	}

	/// <summary>
	/// rye is assigned only by ReadTailV274, so when rkk is at least 274 the array must be set
	/// before writing, or the write throws on null.
	/// </summary>
	private void WriteTailV274(BinaryWriter writer)
	{
		writer.Write(rye);
	}

	/// <summary>
	/// Reads the whole body in one pass; the order of these calls is the layout on the stream.
	/// </summary>
	protected override void ReadContent(BinaryReader reader)
	{
		ReadFixedBlock(reader);
		// Single values between blocks are read here rather than in a helper, and WriteContent
		// writes them at the same points.
		rku = BinaryHelper.fcd(reader);
		ReadShortValues(reader);
		rkx = BinaryHelper.fcd(reader);
		ReadLongValues(reader);
		rlj = BinaryHelper.fcd(reader);
		// Up to this point every record has the same layout; what follows depends on rkk.
		ReadOffsetPairs(reader);
		// The thresholds are cumulative. With rkk 260, the 217 and 257 blocks are read but not the
		// 268 block or the tail; with rkk 216, none of them is read.
		if (rkk >= 217)
		{
			ReadOffsetsV217(reader);
		}
		if (rkk >= 257)
		{
			ReadOffsetsV257(reader);
		}
		if (rkk >= 268)
		{
			ReadOffsetsV268(reader);
		}
		// With rkk at 274 or more, all four gated parts are read, ending with the 152-byte tail.
		if (rkk >= 274)
		{
			ReadTailV274(reader);
		}
	}

	/// <summary>
	/// Writes in exactly the order ReadContent reads, but uses the current value of rkk. Raising or
	/// lowering rkk before writing adds or drops gated blocks whose fields may never have been
	/// read.
	/// </summary>
	protected override void WriteContent(BinaryWriter writer)
	{
		WriteFixedBlock(writer);
		BinaryHelper.fcb(writer, rku);
		WriteShortValues(writer);
		BinaryHelper.fcb(writer, rkx);
		WriteLongValues(writer);
		// rlj sits between the long values and the ReadOffsetPairs block on both sides; moving it
		// on one side only would shift the whole block.
		BinaryHelper.fcb(writer, rlj);
		WriteOffsetPairs(writer);
		// These are the same cumulative thresholds as on the read side. Changing one number
		// without the matching read test breaks round trips.
		if (rkk >= 217)
		{
			WriteOffsetsV217(writer);
		}
		if (rkk >= 257)
		{
			WriteOffsetsV257(writer);
		}
		if (rkk >= 268)
		{
			WriteOffsetsV268(writer);
		}
		if (rkk >= 274)
		{
			WriteTailV274(writer);
		}
	}

	/// <summary>
	/// Adds delta to each listed value that is strictly greater than position, so values past that
	/// point move together while those at or before it stay. Only fields from the ReadOffsetPairs
	/// block are listed; the gated blocks and the other values are left alone.
	/// </summary>
	public void AdvanceCounters(long position, long delta)
	{
		// The comparison is strict. With position 100 and delta 16, a value of 120 becomes 136,
		// while 100 and 80 stay as they are.
		if (rmk > position)
		{
			// The cast to uint keeps only the low 32 bits of delta, so a delta of 0x1_0000_0010
			// adds 0x10.
			rmk += (uint)delta;
		}
		// Each check is independent and uses only its own field, so the order of these blocks does
		// not change the result.
		if (rpi > position)
		{
			rpi += (uint)delta;
		}
		if (rmw > position)
		{
			rmw += (uint)delta;
		}
		if (rpe > position)
		{
			rpe += (uint)delta;
		}
		if (rmu > position)
		{
			rmu += (uint)delta;
		}
		if (rms > position)
		{
			rms += (uint)delta;
		}
		if (rqa > position)
		{
			rqa += (uint)delta;
		}
		if (rmy > position)
		{
			rmy += (uint)delta;
		}
		if (rmq > position)
		{
			rmq += (uint)delta;
		}
		if (rpw > position)
		{
			rpw += (uint)delta;
		}
		if (rsa > position)
		{
			rsa += (uint)delta;
		}
		if (ror > position)
		{
			ror += (uint)delta;
		}
		if (rot > position)
		{
			rot += (uint)delta;
		}
		if (rnc > position)
		{
			rnc += (uint)delta;
		}
		if (rne > position)
		{
			rne += (uint)delta;
		}
		if (rps > position)
		{
			rps += (uint)delta;
		}
		if (rop > position)
		{
			rop += (uint)delta;
		}
		if (ron > position)
		{
			ron += (uint)delta;
		}
		if (rog > position)
		{
			rog += (uint)delta;
		}
		if (rna > position)
		{
			rna += (uint)delta;
		}
		if (rqu > position)
		{
			rqu += (uint)delta;
		}
		if (rqg > position)
		{
			rqg += (uint)delta;
		}
		if (rpq > position)
		{
			rpq += (uint)delta;
		}
		if (rre > position)
		{
			rre += (uint)delta;
		}
		if (rry > position)
		{
			rry += (uint)delta;
		}
		if (rpo > position)
		{
			rpo += (uint)delta;
		}
		if (rpm > position)
		{
			rpm += (uint)delta;
		}
		if (rra > position)
		{
			rra += (uint)delta;
		}
		if (rsm > position)
		{
			rsm += (uint)delta;
		}
		if (rng > position)
		{
			rng += (uint)delta;
		}
		if (rqw > position)
		{
			rqw += (uint)delta;
		}
		if (rqc > position)
		{
			rqc += (uint)delta;
		}
		if (rnm > position)
		{
			rnm += (uint)delta;
		}
		if (rnq > position)
		{
			rnq += (uint)delta;
		}
		if (rno > position)
		{
			rno += (uint)delta;
		}
		if (rnk > position)
		{
			rnk += (uint)delta;
		}
		if (rns > position)
		{
			rns += (uint)delta;
		}
		if (rny > position)
		{
			rny += (uint)delta;
		}
		if (rov > position)
		{
			rov += (uint)delta;
		}
		if (rpk > position)
		{
			rpk += (uint)delta;
		}
		if (rmo > position)
		{
			rmo += (uint)delta;
		}
		if (rnu > position)
		{
			rnu += (uint)delta;
		}
		if (rnw > position)
		{
			rnw += (uint)delta;
		}
		// No field appears twice in this list, so each value that qualifies moves exactly once per
		// call. Calling the method twice with the same arguments can move a value again once it
		// has passed position.
		if (rni > position)
		{
			rni += (uint)delta;
		}
	}
}
