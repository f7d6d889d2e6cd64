/*
 * Reads and writes one fixed-layout binary record whose length depends on a version number stored
 * in its own header. Deserialize reads the header, three standalone values and two small blocks,
 * then one large block that is always present, then up to four further blocks, each gated by
 * comparing version with a threshold. Serialize writes the same pieces in the same order under the
 * same tests, so a record read and written back without edits keeps its layout. Each Read helper
 * has a Write twin that must list the same fields in the same order. Advance moves a fixed subset
 * of the always-present values that lie past a given position, and IsFlagged exposes a single bit
 * of flags.
 */
using System.IO;

internal partial class FileInfoBlock : RecordBase
{
	/// <summary>
	/// Reads and edits only bit 0x200 (512) of flags. The change lives in the field alone and
	/// reaches the stream only when Serialize runs again.
	/// </summary>
	public bool IsFlagged
	{
		get
		{
			// Masking with 0x200 leaves either 0 or 512, so the comparison is true exactly when
			// that bit is set. For example, flags 0x0A05 masks to 0x0200 and gives true, while
			// 0x0805 masks to 0 and gives false.
			return (flags & 0x200) == 512;
		}
		set
		{
			if (value)
			{
				// OR-ing 512 turns the bit on and leaves every other bit as it was. Setting true a
				// second time changes nothing.
				flags |= 512;
			}
			else
			{
				// 65023 is 0xFDFF, which has every one of the low 16 bits set except 0x200.
				// AND-ing with it clears that bit and keeps the other low bits, so 0x0A05 becomes
				// 0x0805.
				flags &= 65023;
			}
		}
	}

	/// <summary>
	/// Consumes the fixed start of the record: seven values through huj, a 32-bit size, two single
	/// bytes and 12 raw bytes. Deserialize calls this first, and the tests that choose the trailing
	/// blocks read version only after it returns.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		abcp = BinaryHelper.huj(reader);
		// version is the second huj value in the header. Every block-selection test in Deserialize
		// and Serialize compares against it, so its place in this sequence must stay the same.
		version = BinaryHelper.huj(reader);
		abcr = BinaryHelper.huj(reader);
		abcs = BinaryHelper.huj(reader);
		abct = BinaryHelper.huj(reader);
		flags = BinaryHelper.huj(reader);
		abcv = BinaryHelper.huj(reader);
		// Read with BinaryReader.ReadInt32 as four little-endian bytes rather than through huj
		// like the values before it.
		size = reader.ReadInt32();
		abcx = reader.ReadByte();
		abcy = reader.ReadByte();
		// BinaryReader.ReadBytes returns a shorter array instead of throwing when the stream ends
		// early. A truncated header therefore leaves a short array here, and WriteHeader writes it
		// back at that shorter length.
		abcz = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirror of ReadHeader: it writes the same ten pieces in the same order, using huh where the
	/// reader used huj. A field added to or moved in one method must change the same way in the
	/// other, or every later byte shifts on a read-then-write round trip.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.huh(writer, abcp);
		BinaryHelper.huh(writer, version);
		BinaryHelper.huh(writer, abcr);
		BinaryHelper.huh(writer, abcs);
		BinaryHelper.huh(writer, abct);
		BinaryHelper.huh(writer, flags);
		BinaryHelper.huh(writer, abcv);
		// Writes size back exactly as stored. Nothing here recomputes it from the record's current
		// contents.
		writer.Write(size);
		writer.Write(abcx);
		writer.Write(abcy);
		// Write(byte[]) emits the whole array at whatever length it has, with no length prefix.
		writer.Write(abcz);
	}

	/// <summary>
	/// Reads 26 uninterpreted bytes followed by one huj value. Deserialize calls it between the
	/// standalone reads of abda and abdd.
	/// </summary>
	private void ReadShortBlock(BinaryReader reader)
	{
		abdb = reader.ReadBytes(26);
		abdc = BinaryHelper.huj(reader);
	}

	/// <summary>
	/// Writes back the 26-byte run and then abdc, in the order ReadShortBlock consumed them.
	/// </summary>
	private void WriteShortBlock(BinaryWriter writer)
	{
		writer.Write(abdb);
		BinaryHelper.huh(writer, abdc);
	}

	/// <summary>
	/// Reads one hui value, 8 raw bytes, eight Int32 values and then 44 raw bytes. The two byte
	/// runs are kept whole so they are written back byte for byte.
	/// </summary>
	private void ReadIntBlock(BinaryReader reader)
	{
		abde = BinaryHelper.hui(reader);
		abdf = reader.ReadBytes(8);
		abdg = reader.ReadInt32();
		abdh = reader.ReadInt32();
		abdi = reader.ReadInt32();
		abdj = reader.ReadInt32();
		abdk = reader.ReadInt32();
		abdl = reader.ReadInt32();
		abdm = reader.ReadInt32();
		abdn = reader.ReadInt32();
		abdo = reader.ReadBytes(44);
	}

	/// <summary>
	/// Follows ReadIntBlock's order exactly. abde was read through hui but goes out through huh, so
	/// the round trip relies on huh producing what hui consumes.
	/// </summary>
	private void WriteIntBlock(BinaryWriter writer)
	{
		BinaryHelper.huh(writer, abde);
		writer.Write(abdf);
		writer.Write(abdg);
		writer.Write(abdh);
		writer.Write(abdi);
		writer.Write(abdj);
		writer.Write(abdk);
		writer.Write(abdl);
		writer.Write(abdm);
		writer.Write(abdn);
		writer.Write(abdo);
	}

	/// <summary>
	/// Reads the block present at every version: 186 values, each through hui, stored in abdq
	/// through abkt in name order. Advance later adjusts 44 of these values and no field outside
	/// this block.
	/// </summary>
	private void ReadOffsets97(BinaryReader reader)
	{
		abdq = BinaryHelper.hui(reader);
		abdr = BinaryHelper.hui(reader);
		abds = BinaryHelper.hui(reader);
		abdt = BinaryHelper.hui(reader);
		abdu = BinaryHelper.hui(reader);
		abdv = BinaryHelper.hui(reader);
		abdw = BinaryHelper.hui(reader);
		abdx = BinaryHelper.hui(reader);
		abdy = BinaryHelper.hui(reader);
		abdz = BinaryHelper.hui(reader);
		abea = BinaryHelper.hui(reader);
		abeb = BinaryHelper.hui(reader);
		abec = BinaryHelper.hui(reader);
		abed = BinaryHelper.hui(reader);
		abee = BinaryHelper.hui(reader);
		abef = BinaryHelper.hui(reader);
		abeg = BinaryHelper.hui(reader);
		abeh = BinaryHelper.hui(reader);
		abei = BinaryHelper.hui(reader);
		abej = BinaryHelper.hui(reader);
		abek = BinaryHelper.hui(reader);
		abel = BinaryHelper.hui(reader);
		abem = BinaryHelper.hui(reader);
		aben = BinaryHelper.hui(reader);
		abeo = BinaryHelper.hui(reader);
		abep = BinaryHelper.hui(reader);
		abeq = BinaryHelper.hui(reader);
		aber = BinaryHelper.hui(reader);
		abes = BinaryHelper.hui(reader);
		abet = BinaryHelper.hui(reader);
		abeu = BinaryHelper.hui(reader);
		abev = BinaryHelper.hui(reader);
		abew = BinaryHelper.hui(reader);
		abex = BinaryHelper.hui(reader);
		abey = BinaryHelper.hui(reader);
		abez = BinaryHelper.hui(reader);
		abfa = BinaryHelper.hui(reader);
		abfb = BinaryHelper.hui(reader);
		abfc = BinaryHelper.hui(reader);
		abfd = BinaryHelper.hui(reader);
		abfe = BinaryHelper.hui(reader);
		abff = BinaryHelper.hui(reader);
		abfg = BinaryHelper.hui(reader);
		abfh = BinaryHelper.hui(reader);
		abfi = BinaryHelper.hui(reader);
		abfj = BinaryHelper.hui(reader);
		abfk = BinaryHelper.hui(reader);
		abfl = BinaryHelper.hui(reader);
		abfm = BinaryHelper.hui(reader);
		abfn = BinaryHelper.hui(reader);
		abfo = BinaryHelper.hui(reader);
		abfp = BinaryHelper.hui(reader);
		abfq = BinaryHelper.hui(reader);
		abfr = BinaryHelper.hui(reader);
		abfs = BinaryHelper.hui(reader);
		abft = BinaryHelper.hui(reader);
		abfu = BinaryHelper.hui(reader);
		abfv = BinaryHelper.hui(reader);
		abfw = BinaryHelper.hui(reader);
		abfx = BinaryHelper.hui(reader);
		abfy = BinaryHelper.hui(reader);
		abfz = BinaryHelper.hui(reader);
		abga = BinaryHelper.hui(reader);
		abgb = BinaryHelper.hui(reader);
		abgc = BinaryHelper.hui(reader);
		abgd = BinaryHelper.hui(reader);
		abge = BinaryHelper.hui(reader);
		abgf = BinaryHelper.hui(reader);
		abgg = BinaryHelper.hui(reader);
		abgh = BinaryHelper.hui(reader);
		abgi = BinaryHelper.hui(reader);
		abgj = BinaryHelper.hui(reader);
		abgk = BinaryHelper.hui(reader);
		abgl = BinaryHelper.hui(reader);
		abgm = BinaryHelper.hui(reader);
		abgn = BinaryHelper.hui(reader);
		abgo = BinaryHelper.hui(reader);
		abgp = BinaryHelper.hui(reader);
		abgq = BinaryHelper.hui(reader);
		abgr = BinaryHelper.hui(reader);
		abgs = BinaryHelper.hui(reader);
		abgt = BinaryHelper.hui(reader);
		abgu = BinaryHelper.hui(reader);
		abgv = BinaryHelper.hui(reader);
		abgw = BinaryHelper.hui(reader);
		abgx = BinaryHelper.hui(reader);
		abgy = BinaryHelper.hui(reader);
		abgz = BinaryHelper.hui(reader);
		abha = BinaryHelper.hui(reader);
		abhb = BinaryHelper.hui(reader);
		abhc = BinaryHelper.hui(reader);
		abhd = BinaryHelper.hui(reader);
		abhe = BinaryHelper.hui(reader);
		abhf = BinaryHelper.hui(reader);
		abhg = BinaryHelper.hui(reader);
		abhh = BinaryHelper.hui(reader);
		abhi = BinaryHelper.hui(reader);
		abhj = BinaryHelper.hui(reader);
		abhk = BinaryHelper.hui(reader);
		abhl = BinaryHelper.hui(reader);
		abhm = BinaryHelper.hui(reader);
		abhn = BinaryHelper.hui(reader);
		abho = BinaryHelper.hui(reader);
		abhp = BinaryHelper.hui(reader);
		abhq = BinaryHelper.hui(reader);
		abhr = BinaryHelper.hui(reader);
		abhs = BinaryHelper.hui(reader);
		abht = BinaryHelper.hui(reader);
		abhu = BinaryHelper.hui(reader);
		abhv = BinaryHelper.hui(reader);
		abhw = BinaryHelper.hui(reader);
		abhx = BinaryHelper.hui(reader);
		abhy = BinaryHelper.hui(reader);
		abhz = BinaryHelper.hui(reader);
		abia = BinaryHelper.hui(reader);
		abib = BinaryHelper.hui(reader);
		abic = BinaryHelper.hui(reader);
		abid = BinaryHelper.hui(reader);
		abie = BinaryHelper.hui(reader);
		abif = BinaryHelper.hui(reader);
		abig = BinaryHelper.hui(reader);
		abih = BinaryHelper.hui(reader);
		abii = BinaryHelper.hui(reader);
		abij = BinaryHelper.hui(reader);
		abik = BinaryHelper.hui(reader);
		abil = BinaryHelper.hui(reader);
		abim = BinaryHelper.hui(reader);
		abin = BinaryHelper.hui(reader);
		abio = BinaryHelper.hui(reader);
		abip = BinaryHelper.hui(reader);
		abiq = BinaryHelper.hui(reader);
		abir = BinaryHelper.hui(reader);
		abis = BinaryHelper.hui(reader);
		abit = BinaryHelper.hui(reader);
		abiu = BinaryHelper.hui(reader);
		abiv = BinaryHelper.hui(reader);
		abiw = BinaryHelper.hui(reader);
		abix = BinaryHelper.hui(reader);
		abiy = BinaryHelper.hui(reader);
		abiz = BinaryHelper.hui(reader);
		abja = BinaryHelper.hui(reader);
		abjb = BinaryHelper.hui(reader);
		abjc = BinaryHelper.hui(reader);
		abjd = BinaryHelper.hui(reader);
		abje = BinaryHelper.hui(reader);
		abjf = BinaryHelper.hui(reader);
		abjg = BinaryHelper.hui(reader);
		abjh = BinaryHelper.hui(reader);
		abji = BinaryHelper.hui(reader);
		abjj = BinaryHelper.hui(reader);
		abjk = BinaryHelper.hui(reader);
		abjl = BinaryHelper.hui(reader);
		abjm = BinaryHelper.hui(reader);
		abjn = BinaryHelper.hui(reader);
		abjo = BinaryHelper.hui(reader);
		abjp = BinaryHelper.hui(reader);
		abjq = BinaryHelper.hui(reader);
		abjr = BinaryHelper.hui(reader);
		abjs = BinaryHelper.hui(reader);
		abjt = BinaryHelper.hui(reader);
		abju = BinaryHelper.hui(reader);
		abjv = BinaryHelper.hui(reader);
		abjw = BinaryHelper.hui(reader);
		abjx = BinaryHelper.hui(reader);
		abjy = BinaryHelper.hui(reader);
		abjz = BinaryHelper.hui(reader);
		abka = BinaryHelper.hui(reader);
		abkb = BinaryHelper.hui(reader);
		abkc = BinaryHelper.hui(reader);
		abkd = BinaryHelper.hui(reader);
		abke = BinaryHelper.hui(reader);
		abkf = BinaryHelper.hui(reader);
		abkg = BinaryHelper.hui(reader);
		abkh = BinaryHelper.hui(reader);
		abki = BinaryHelper.hui(reader);
		abkj = BinaryHelper.hui(reader);
		abkk = BinaryHelper.hui(reader);
		abkl = BinaryHelper.hui(reader);
		abkm = BinaryHelper.hui(reader);
		abkn = BinaryHelper.hui(reader);
		abko = BinaryHelper.hui(reader);
		abkp = BinaryHelper.hui(reader);
		abkq = BinaryHelper.hui(reader);
		abkr = BinaryHelper.hui(reader);
		abks = BinaryHelper.hui(reader);
		abkt = BinaryHelper.hui(reader);
	}

	/// <summary>
	/// Writes the 186 values back in exactly ReadOffsets97's order. Position in the stream is the
	/// only link between a field and its bytes, so reordering either list silently swaps values
	/// rather than failing.
	/// </summary>
	private void WriteOffsets97(BinaryWriter writer)
	{
		BinaryHelper.huh(writer, abdq);
		BinaryHelper.huh(writer, abdr);
		BinaryHelper.huh(writer, abds);
		BinaryHelper.huh(writer, abdt);
		BinaryHelper.huh(writer, abdu);
		BinaryHelper.huh(writer, abdv);
		BinaryHelper.huh(writer, abdw);
		BinaryHelper.huh(writer, abdx);
		BinaryHelper.huh(writer, abdy);
		BinaryHelper.huh(writer, abdz);
		BinaryHelper.huh(writer, abea);
		BinaryHelper.huh(writer, abeb);
		BinaryHelper.huh(writer, abec);
		BinaryHelper.huh(writer, abed);
		BinaryHelper.huh(writer, abee);
		BinaryHelper.huh(writer, abef);
		BinaryHelper.huh(writer, abeg);
		BinaryHelper.huh(writer, abeh);
		BinaryHelper.huh(writer, abei);
		BinaryHelper.huh(writer, abej);
		BinaryHelper.huh(writer, abek);
		BinaryHelper.huh(writer, abel);
		BinaryHelper.huh(writer, abem);
		BinaryHelper.huh(writer, aben);
		BinaryHelper.huh(writer, abeo);
		BinaryHelper.huh(writer, abep);
		BinaryHelper.huh(writer, abeq);
		BinaryHelper.huh(writer, aber);
		BinaryHelper.huh(writer, abes);
		BinaryHelper.huh(writer, abet);
		BinaryHelper.huh(writer, abeu);
		BinaryHelper.huh(writer, abev);
		BinaryHelper.huh(writer, abew);
		BinaryHelper.huh(writer, abex);
		BinaryHelper.huh(writer, abey);
		BinaryHelper.huh(writer, abez);
		BinaryHelper.huh(writer, abfa);
		BinaryHelper.huh(writer, abfb);
		BinaryHelper.huh(writer, abfc);
		BinaryHelper.huh(writer, abfd);
		BinaryHelper.huh(writer, abfe);
		BinaryHelper.huh(writer, abff);
		BinaryHelper.huh(writer, abfg);
		BinaryHelper.huh(writer, abfh);
		BinaryHelper.huh(writer, abfi);
		BinaryHelper.huh(writer, abfj);
		BinaryHelper.huh(writer, abfk);
		BinaryHelper.huh(writer, abfl);
		BinaryHelper.huh(writer, abfm);
		BinaryHelper.huh(writer, abfn);
		BinaryHelper.huh(writer, abfo);
		BinaryHelper.huh(writer, abfp);
		BinaryHelper.huh(writer, abfq);
		BinaryHelper.huh(writer, abfr);
		BinaryHelper.huh(writer, abfs);
		BinaryHelper.huh(writer, abft);
		BinaryHelper.huh(writer, abfu);
		BinaryHelper.huh(writer, abfv);
		BinaryHelper.huh(writer, abfw);
		BinaryHelper.huh(writer, abfx);
		BinaryHelper.huh(writer, abfy);
		BinaryHelper.huh(writer, abfz);
		BinaryHelper.huh(writer, abga);
		BinaryHelper.huh(writer, abgb);
		BinaryHelper.huh(writer, abgc);
		// Every entry in this method uses huh, matching the hui calls on the read side one for
		// one.
		BinaryHelper.huh(writer, abgd);
		BinaryHelper.huh(writer, abge);
		BinaryHelper.huh(writer, abgf);
		BinaryHelper.huh(writer, abgg);
		BinaryHelper.huh(writer, abgh);
		BinaryHelper.huh(writer, abgi);
		BinaryHelper.huh(writer, abgj);
		BinaryHelper.huh(writer, abgk);
		BinaryHelper.huh(writer, abgl);
		BinaryHelper.huh(writer, abgm);
		BinaryHelper.huh(writer, abgn);
		BinaryHelper.huh(writer, abgo);
		BinaryHelper.huh(writer, abgp);
		BinaryHelper.huh(writer, abgq);
		BinaryHelper.huh(writer, abgr);
		BinaryHelper.huh(writer, abgs);
		BinaryHelper.huh(writer, abgt);
		BinaryHelper.huh(writer, abgu);
		BinaryHelper.huh(writer, abgv);
		BinaryHelper.huh(writer, abgw);
		BinaryHelper.huh(writer, abgx);
		BinaryHelper.huh(writer, abgy);
		BinaryHelper.huh(writer, abgz);
		BinaryHelper.huh(writer, abha);
		BinaryHelper.huh(writer, abhb);
		BinaryHelper.huh(writer, abhc);
		BinaryHelper.huh(writer, abhd);
		BinaryHelper.huh(writer, abhe);
		BinaryHelper.huh(writer, abhf);
		BinaryHelper.huh(writer, abhg);
		BinaryHelper.huh(writer, abhh);
		BinaryHelper.huh(writer, abhi);
		BinaryHelper.huh(writer, abhj);
		BinaryHelper.huh(writer, abhk);
		BinaryHelper.huh(writer, abhl);
		BinaryHelper.huh(writer, abhm);
		BinaryHelper.huh(writer, abhn);
		BinaryHelper.huh(writer, abho);
		BinaryHelper.huh(writer, abhp);
		BinaryHelper.huh(writer, abhq);
		BinaryHelper.huh(writer, abhr);
		BinaryHelper.huh(writer, abhs);
		BinaryHelper.huh(writer, abht);
		BinaryHelper.huh(writer, abhu);
		BinaryHelper.huh(writer, abhv);
		BinaryHelper.huh(writer, abhw);
		BinaryHelper.huh(writer, abhx);
		BinaryHelper.huh(writer, abhy);
		BinaryHelper.huh(writer, abhz);
		BinaryHelper.huh(writer, abia);
		BinaryHelper.huh(writer, abib);
		BinaryHelper.huh(writer, abic);
		BinaryHelper.huh(writer, abid);
		BinaryHelper.huh(writer, abie);
		BinaryHelper.huh(writer, abif);
		BinaryHelper.huh(writer, abig);
		BinaryHelper.huh(writer, abih);
		BinaryHelper.huh(writer, abii);
		BinaryHelper.huh(writer, abij);
		BinaryHelper.huh(writer, abik);
		BinaryHelper.huh(writer, abil);
		BinaryHelper.huh(writer, abim);
		BinaryHelper.huh(writer, abin);
		BinaryHelper.huh(writer, abio);
		BinaryHelper.huh(writer, abip);
		BinaryHelper.huh(writer, abiq);
		BinaryHelper.huh(writer, abir);
		BinaryHelper.huh(writer, abis);
		BinaryHelper.huh(writer, abit);
		BinaryHelper.huh(writer, abiu);
		BinaryHelper.huh(writer, abiv);
		BinaryHelper.huh(writer, abiw);
		BinaryHelper.huh(writer, abix);
		BinaryHelper.huh(writer, abiy);
		BinaryHelper.huh(writer, abiz);
		BinaryHelper.huh(writer, abja);
		BinaryHelper.huh(writer, abjb);
		BinaryHelper.huh(writer, abjc);
		BinaryHelper.huh(writer, abjd);
		BinaryHelper.huh(writer, abje);
		BinaryHelper.huh(writer, abjf);
		BinaryHelper.huh(writer, abjg);
		BinaryHelper.huh(writer, abjh);
		BinaryHelper.huh(writer, abji);
		BinaryHelper.huh(writer, abjj);
		BinaryHelper.huh(writer, abjk);
		BinaryHelper.huh(writer, abjl);
		BinaryHelper.huh(writer, abjm);
		BinaryHelper.huh(writer, abjn);
		BinaryHelper.huh(writer, abjo);
		BinaryHelper.huh(writer, abjp);
		BinaryHelper.huh(writer, abjq);
		BinaryHelper.huh(writer, abjr);
		BinaryHelper.huh(writer, abjs);
		BinaryHelper.huh(writer, abjt);
		BinaryHelper.huh(writer, abju);
		BinaryHelper.huh(writer, abjv);
		BinaryHelper.huh(writer, abjw);
		BinaryHelper.huh(writer, abjx);
		BinaryHelper.huh(writer, abjy);
		BinaryHelper.huh(writer, abjz);
		BinaryHelper.huh(writer, abka);
		BinaryHelper.huh(writer, abkb);
		BinaryHelper.huh(writer, abkc);
		BinaryHelper.huh(writer, abkd);
		BinaryHelper.huh(writer, abke);
		BinaryHelper.huh(writer, abkf);
		BinaryHelper.huh(writer, abkg);
		BinaryHelper.huh(writer, abkh);
		BinaryHelper.huh(writer, abki);
		BinaryHelper.huh(writer, abkj);
		BinaryHelper.huh(writer, abkk);
		BinaryHelper.huh(writer, abkl);
		BinaryHelper.huh(writer, abkm);
		BinaryHelper.huh(writer, abkn);
		BinaryHelper.huh(writer, abko);
		BinaryHelper.huh(writer, abkp);
		BinaryHelper.huh(writer, abkq);
		BinaryHelper.huh(writer, abkr);
		BinaryHelper.huh(writer, abks);
		BinaryHelper.huh(writer, abkt);
	}

	/// <summary>
	/// Reads the 30 values abku through ablx. Deserialize calls this only when version is at least
	/// 217; below that, these fields are not touched and keep whatever values they already held.
	/// </summary>
	private void ReadOffsets2000(BinaryReader reader)
	{
		abku = BinaryHelper.hui(reader);
		abkv = BinaryHelper.hui(reader);
		abkw = BinaryHelper.hui(reader);
		abkx = BinaryHelper.hui(reader);
		abky = BinaryHelper.hui(reader);
		abkz = BinaryHelper.hui(reader);
		abla = BinaryHelper.hui(reader);
		ablb = BinaryHelper.hui(reader);
		ablc = BinaryHelper.hui(reader);
		abld = BinaryHelper.hui(reader);
		able = BinaryHelper.hui(reader);
		ablf = BinaryHelper.hui(reader);
		ablg = BinaryHelper.hui(reader);
		ablh = BinaryHelper.hui(reader);
		abli = BinaryHelper.hui(reader);
		ablj = BinaryHelper.hui(reader);
		ablk = BinaryHelper.hui(reader);
		abll = BinaryHelper.hui(reader);
		ablm = BinaryHelper.hui(reader);
		abln = BinaryHelper.hui(reader);
		ablo = BinaryHelper.hui(reader);
		ablp = BinaryHelper.hui(reader);
		ablq = BinaryHelper.hui(reader);
		ablr = BinaryHelper.hui(reader);
		abls = BinaryHelper.hui(reader);
		ablt = BinaryHelper.hui(reader);
		ablu = BinaryHelper.hui(reader);
		ablv = BinaryHelper.hui(reader);
		ablw = BinaryHelper.hui(reader);
		ablx = BinaryHelper.hui(reader);
	}

	/// <summary>
	/// Called under the same version &gt;= 217 test as the read, so the number of values written
	/// matches what a later Deserialize of the output will expect.
	/// </summary>
	private void WriteOffsets2000(BinaryWriter writer)
	{
		BinaryHelper.huh(writer, abku);
		BinaryHelper.huh(writer, abkv);
		BinaryHelper.huh(writer, abkw);
		BinaryHelper.huh(writer, abkx);
		BinaryHelper.huh(writer, abky);
		BinaryHelper.huh(writer, abkz);
		BinaryHelper.huh(writer, abla);
		BinaryHelper.huh(writer, ablb);
		BinaryHelper.huh(writer, ablc);
		BinaryHelper.huh(writer, abld);
		BinaryHelper.huh(writer, able);
		BinaryHelper.huh(writer, ablf);
		BinaryHelper.huh(writer, ablg);
		BinaryHelper.huh(writer, ablh);
		BinaryHelper.huh(writer, abli);
		BinaryHelper.huh(writer, ablj);
		BinaryHelper.huh(writer, ablk);
		BinaryHelper.huh(writer, abll);
		BinaryHelper.huh(writer, ablm);
		BinaryHelper.huh(writer, abln);
		BinaryHelper.huh(writer, ablo);
		BinaryHelper.huh(writer, ablp);
		BinaryHelper.huh(writer, ablq);
		BinaryHelper.huh(writer, ablr);
		BinaryHelper.huh(writer, abls);
		BinaryHelper.huh(writer, ablt);
		BinaryHelper.huh(writer, ablu);
		BinaryHelper.huh(writer, ablv);
		BinaryHelper.huh(writer, ablw);
		BinaryHelper.huh(writer, ablx);
	}

	/// <summary>
	/// Reads the 56 values ably through abob, which are present only from version 257 on. These are
	/// always read after the block from ReadOffsets2000.
	/// </summary>
	private void ReadOffsets2002(BinaryReader reader)
	{
		ably = BinaryHelper.hui(reader);
		ablz = BinaryHelper.hui(reader);
		abma = BinaryHelper.hui(reader);
		abmb = BinaryHelper.hui(reader);
		abmc = BinaryHelper.hui(reader);
		abmd = BinaryHelper.hui(reader);
		abme = BinaryHelper.hui(reader);
		abmf = BinaryHelper.hui(reader);
		abmg = BinaryHelper.hui(reader);
		abmh = BinaryHelper.hui(reader);
		abmi = BinaryHelper.hui(reader);
		abmj = BinaryHelper.hui(reader);
		abmk = BinaryHelper.hui(reader);
		abml = BinaryHelper.hui(reader);
		abmm = BinaryHelper.hui(reader);
		abmn = BinaryHelper.hui(reader);
		abmo = BinaryHelper.hui(reader);
		abmp = BinaryHelper.hui(reader);
		abmq = BinaryHelper.hui(reader);
		abmr = BinaryHelper.hui(reader);
		abms = BinaryHelper.hui(reader);
		abmt = BinaryHelper.hui(reader);
		abmu = BinaryHelper.hui(reader);
		abmv = BinaryHelper.hui(reader);
		abmw = BinaryHelper.hui(reader);
		abmx = BinaryHelper.hui(reader);
		abmy = BinaryHelper.hui(reader);
		abmz = BinaryHelper.hui(reader);
		abna = BinaryHelper.hui(reader);
		abnb = BinaryHelper.hui(reader);
		abnc = BinaryHelper.hui(reader);
		abnd = BinaryHelper.hui(reader);
		abne = BinaryHelper.hui(reader);
		abnf = BinaryHelper.hui(reader);
		abng = BinaryHelper.hui(reader);
		abnh = BinaryHelper.hui(reader);
		abni = BinaryHelper.hui(reader);
		abnj = BinaryHelper.hui(reader);
		abnk = BinaryHelper.hui(reader);
		abnl = BinaryHelper.hui(reader);
		abnm = BinaryHelper.hui(reader);
		abnn = BinaryHelper.hui(reader);
		abno = BinaryHelper.hui(reader);
		abnp = BinaryHelper.hui(reader);
		abnq = BinaryHelper.hui(reader);
		abnr = BinaryHelper.hui(reader);
		abns = BinaryHelper.hui(reader);
		abnt = BinaryHelper.hui(reader);
		abnu = BinaryHelper.hui(reader);
		abnv = BinaryHelper.hui(reader);
		abnw = BinaryHelper.hui(reader);
		abnx = BinaryHelper.hui(reader);
		abny = BinaryHelper.hui(reader);
		abnz = BinaryHelper.hui(reader);
		aboa = BinaryHelper.hui(reader);
		abob = BinaryHelper.hui(reader);
	}

	/// <summary>
	/// Writes the 56 values in ReadOffsets2002's order, under the same version &gt;= 257 test.
	/// </summary>
	private void WriteOffsets2002(BinaryWriter writer)
	{
		BinaryHelper.huh(writer, ably);
		BinaryHelper.huh(writer, ablz);
		BinaryHelper.huh(writer, abma);
		BinaryHelper.huh(writer, abmb);
		BinaryHelper.huh(writer, abmc);
		BinaryHelper.huh(writer, abmd);
		BinaryHelper.huh(writer, abme);
		BinaryHelper.huh(writer, abmf);
		BinaryHelper.huh(writer, abmg);
		BinaryHelper.huh(writer, abmh);
		BinaryHelper.huh(writer, abmi);
		BinaryHelper.huh(writer, abmj);
		BinaryHelper.huh(writer, abmk);
		BinaryHelper.huh(writer, abml);
		BinaryHelper.huh(writer, abmm);
		BinaryHelper.huh(writer, abmn);
		BinaryHelper.huh(writer, abmo);
		BinaryHelper.huh(writer, abmp);
		BinaryHelper.huh(writer, abmq);
		BinaryHelper.huh(writer, abmr);
		BinaryHelper.huh(writer, abms);
		BinaryHelper.huh(writer, abmt);
		BinaryHelper.huh(writer, abmu);
		BinaryHelper.huh(writer, abmv);
		BinaryHelper.huh(writer, abmw);
		BinaryHelper.huh(writer, abmx);
		BinaryHelper.huh(writer, abmy);
		BinaryHelper.huh(writer, abmz);
		BinaryHelper.huh(writer, abna);
		BinaryHelper.huh(writer, abnb);
		BinaryHelper.huh(writer, abnc);
		BinaryHelper.huh(writer, abnd);
		BinaryHelper.huh(writer, abne);
		BinaryHelper.huh(writer, abnf);
		BinaryHelper.huh(writer, abng);
		BinaryHelper.huh(writer, abnh);
		BinaryHelper.huh(writer, abni);
		BinaryHelper.huh(writer, abnj);
		BinaryHelper.huh(writer, abnk);
		BinaryHelper.huh(writer, abnl);
		BinaryHelper.huh(writer, abnm);
		BinaryHelper.huh(writer, abnn);
		BinaryHelper.huh(writer, abno);
		BinaryHelper.huh(writer, abnp);
		BinaryHelper.huh(writer, abnq);
		BinaryHelper.huh(writer, abnr);
		BinaryHelper.huh(writer, abns);
		BinaryHelper.huh(writer, abnt);
		BinaryHelper.huh(writer, abnu);
		BinaryHelper.huh(writer, abnv);
		BinaryHelper.huh(writer, abnw);
		BinaryHelper.huh(writer, abnx);
		BinaryHelper.huh(writer, abny);
		BinaryHelper.huh(writer, abnz);
		BinaryHelper.huh(writer, aboa);
		BinaryHelper.huh(writer, abob);
	}

	/// <summary>
	/// Reads the 56 values aboc through abqf, which are present from version 268 on.
	/// </summary>
	private void ReadOffsets2003(BinaryReader reader)
	{
		aboc = BinaryHelper.hui(reader);
		abod = BinaryHelper.hui(reader);
		aboe = BinaryHelper.hui(reader);
		abof = BinaryHelper.hui(reader);
		abog = BinaryHelper.hui(reader);
		aboh = BinaryHelper.hui(reader);
		aboi = BinaryHelper.hui(reader);
		aboj = BinaryHelper.hui(reader);
		abok = BinaryHelper.hui(reader);
		abol = BinaryHelper.hui(reader);
		abom = BinaryHelper.hui(reader);
		abon = BinaryHelper.hui(reader);
		aboo = BinaryHelper.hui(reader);
		abop = BinaryHelper.hui(reader);
		aboq = BinaryHelper.hui(reader);
		abor = BinaryHelper.hui(reader);
		abos = BinaryHelper.hui(reader);
		abot = BinaryHelper.hui(reader);
		abou = BinaryHelper.hui(reader);
		abov = BinaryHelper.hui(reader);
		abow = BinaryHelper.hui(reader);
		abox = BinaryHelper.hui(reader);
		aboy = BinaryHelper.hui(reader);
		aboz = BinaryHelper.hui(reader);
		abpa = BinaryHelper.hui(reader);
		abpb = BinaryHelper.hui(reader);
		abpc = BinaryHelper.hui(reader);
		abpd = BinaryHelper.hui(reader);
		abpe = BinaryHelper.hui(reader);
		abpf = BinaryHelper.hui(reader);
		abpg = BinaryHelper.hui(reader);
		abph = BinaryHelper.hui(reader);
		abpi = BinaryHelper.hui(reader);
		abpj = BinaryHelper.hui(reader);
		abpk = BinaryHelper.hui(reader);
		abpl = BinaryHelper.hui(reader);
		abpm = BinaryHelper.hui(reader);
		abpn = BinaryHelper.hui(reader);
		abpo = BinaryHelper.hui(reader);
		abpp = BinaryHelper.hui(reader);
		abpq = BinaryHelper.hui(reader);
		abpr = BinaryHelper.hui(reader);
		abps = BinaryHelper.hui(reader);
		abpt = BinaryHelper.hui(reader);
		abpu = BinaryHelper.hui(reader);
		abpv = BinaryHelper.hui(reader);
		abpw = BinaryHelper.hui(reader);
		abpx = BinaryHelper.hui(reader);
		abpy = BinaryHelper.hui(reader);
		abpz = BinaryHelper.hui(reader);
		abqa = BinaryHelper.hui(reader);
		abqb = BinaryHelper.hui(reader);
		abqc = BinaryHelper.hui(reader);
		abqd = BinaryHelper.hui(reader);
		abqe = BinaryHelper.hui(reader);
		abqf = BinaryHelper.hui(reader);
	}

	/// <summary>
	/// Writes the 56 values in ReadOffsets2003's order; Serialize calls it only when version is at
	/// least 268.
	/// </summary>
	private void WriteOffsets2003(BinaryWriter writer)
	{
		BinaryHelper.huh(writer, aboc);
		BinaryHelper.huh(writer, abod);
		BinaryHelper.huh(writer, aboe);
		BinaryHelper.huh(writer, abof);
		BinaryHelper.huh(writer, abog);
		BinaryHelper.huh(writer, aboh);
		BinaryHelper.huh(writer, aboi);
		BinaryHelper.huh(writer, aboj);
		BinaryHelper.huh(writer, abok);
		BinaryHelper.huh(writer, abol);
		BinaryHelper.huh(writer, abom);
		BinaryHelper.huh(writer, abon);
		BinaryHelper.huh(writer, aboo);
		BinaryHelper.huh(writer, abop);
		BinaryHelper.huh(writer, aboq);
		BinaryHelper.huh(writer, abor);
		BinaryHelper.huh(writer, abos);
		BinaryHelper.huh(writer, abot);
		BinaryHelper.huh(writer, abou);
		BinaryHelper.huh(writer, abov);
		BinaryHelper.huh(writer, abow);
		BinaryHelper.huh(writer, abox);
		BinaryHelper.huh(writer, aboy);
		BinaryHelper.huh(writer, aboz);
		BinaryHelper.huh(writer, abpa);
		BinaryHelper.huh(writer, abpb);
		BinaryHelper.huh(writer, abpc);
		BinaryHelper.huh(writer, abpd);
		BinaryHelper.huh(writer, abpe);
		BinaryHelper.huh(writer, abpf);
		BinaryHelper.huh(writer, abpg);
		BinaryHelper.huh(writer, abph);
		BinaryHelper.huh(writer, abpi);
		BinaryHelper.huh(writer, abpj);
		BinaryHelper.huh(writer, abpk);
		BinaryHelper.huh(writer, abpl);
		BinaryHelper.huh(writer, abpm);
		BinaryHelper.huh(writer, abpn);
		BinaryHelper.huh(writer, abpo);
		BinaryHelper.huh(writer, abpp);
		BinaryHelper.huh(writer, abpq);
		BinaryHelper.huh(writer, abpr);
		BinaryHelper.huh(writer, abps);
		BinaryHelper.huh(writer, abpt);
		BinaryHelper.huh(writer, abpu);
		BinaryHelper.huh(writer, abpv);
		BinaryHelper.huh(writer, abpw);
		BinaryHelper.huh(writer, abpx);
		BinaryHelper.huh(writer, abpy);
		BinaryHelper.huh(writer, abpz);
		BinaryHelper.huh(writer, abqa);
		BinaryHelper.huh(writer, abqb);
		BinaryHelper.huh(writer, abqc);
		BinaryHelper.huh(writer, abqd);
		BinaryHelper.huh(writer, abqe);
		BinaryHelper.huh(writer, abqf);
	}

	/// <summary>
	/// From version 274 on, the stream has a final 152-byte run that is kept as one opaque array
	/// rather than split into fields.
	/// </summary>
	private void ReadOffsets2007(BinaryReader reader)
	{
		// As with the other ReadBytes calls, a stream that ends early yields a shorter array and
		// no exception. WriteOffsets2007 then writes back only those bytes.
		abqg = reader.ReadBytes(152);
	}

	private void WriteOffsets2007(BinaryWriter writer)
	{
		// Writes abqg at whatever length it holds, so the trailing block is only 152 bytes if the
		// array still is.
		writer.Write(abqg);
	}

	/// <summary>
	/// Reads in a fixed order: header, abda, short block, abdd, int block, abdp, the always-present
	/// block, then the versioned blocks. The version tests are cumulative thresholds, not exact
	/// matches. Version 260 reads the 217 and 257 blocks and skips the 268 and 274 ones, while any
	/// version of 274 or above reads all four.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		ReadHeader(reader);
		// abda, abdd and abdp sit between blocks rather than inside them. Each must be written at
		// the matching point in Serialize for the layout to line up.
		abda = BinaryHelper.huj(reader);
		ReadShortBlock(reader);
		abdd = BinaryHelper.huj(reader);
		ReadIntBlock(reader);
		abdp = BinaryHelper.huj(reader);
		ReadOffsets97(reader);
		// version was set by ReadHeader earlier in this same call, so the header must come first.
		// A version below 217 reads none of the four versioned blocks.
		if (version >= 217)
		{
			ReadOffsets2000(reader);
		}
		if (version >= 257)
		{
			ReadOffsets2002(reader);
		}
		if (version >= 268)
		{
			ReadOffsets2003(reader);
		}
		// The blocks are read in ascending threshold order. The stream position after each read is
		// where the next block begins, so this order cannot change independently of Serialize.
		if (version >= 274)
		{
			ReadOffsets2007(reader);
		}
	}

	/// <summary>
	/// Emits the record in Deserialize's order and tests version at write time. Changing version
	/// before this call therefore changes the layout. Raising it writes blocks whose fields were
	/// never filled from a stream, and lowering it leaves out blocks that were read.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		WriteHeader(writer);
		BinaryHelper.huh(writer, abda);
		WriteShortBlock(writer);
		BinaryHelper.huh(writer, abdd);
		WriteIntBlock(writer);
		BinaryHelper.huh(writer, abdp);
		WriteOffsets97(writer);
		// Each threshold here matches the one in Deserialize. Changing one side alone would make
		// this class read data that it wrote with a different length at that version.
		if (version >= 217)
		{
			WriteOffsets2000(writer);
		}
		if (version >= 257)
		{
			WriteOffsets2002(writer);
		}
		if (version >= 268)
		{
			WriteOffsets2003(writer);
		}
		if (version >= 274)
		{
			WriteOffsets2007(writer);
		}
	}

	/// <summary>
	/// Adds delta to each of 44 values from the always-present block that lies strictly after
	/// position, and leaves the rest untouched. For example, position 1000 with delta 64 turns 1200
	/// into 1264 but leaves 1000 and 800 as they are. A negative delta moves qualifying values down
	/// by the same amount. Header fields and everything read by ReadOffsets2000, 2002, 2003 and
	/// 2007 are not changed here.
	/// </summary>
	public void Advance(long position, long delta)
	{
		// Each check reads and updates only its own field, once, against the value it held when
		// the call began. No value can be shifted twice in one call, and the order of the checks
		// has no effect on the result.
		if (abeq > position)
		{
			// A field equal to position fails the strict comparison and stays put; only values
			// beyond it move.
			abeq += delta;
		}
		if (abhm > position)
		{
			abhm += delta;
		}
		if (abfc > position)
		{
			abfc += delta;
		}
		if (abhi > position)
		{
			abhi += delta;
		}
		if (abfa > position)
		{
			abfa += delta;
		}
		if (abey > position)
		{
			abey += delta;
		}
		if (abie > position)
		{
			abie += delta;
		}
		if (abfe > position)
		{
			abfe += delta;
		}
		if (abew > position)
		{
			abew += delta;
		}
		if (abia > position)
		{
			abia += delta;
		}
		if (abke > position)
		{
			abke += delta;
		}
		if (abgw > position)
		{
			abgw += delta;
		}
		if (abgy > position)
		{
			abgy += delta;
		}
		if (abfi > position)
		{
			abfi += delta;
		}
		if (abfk > position)
		{
			abfk += delta;
		}
		if (abhw > position)
		{
			abhw += delta;
		}
		if (abgu > position)
		{
			abgu += delta;
		}
		if (abgs > position)
		{
			abgs += delta;
		}
		if (abgm > position)
		{
			abgm += delta;
		}
		if (abfg > position)
		{
			abfg += delta;
		}
		if (abiy > position)
		{
			abiy += delta;
		}
		if (abik > position)
		{
			abik += delta;
		}
		if (abhu > position)
		{
			abhu += delta;
		}
		// Counting from abdq as position zero, every field adjusted in this method sits at an even
		// position in that block. The field that follows each one is never shifted here.
		if (abji > position)
		{
			abji += delta;
		}
		if (abkc > position)
		{
			abkc += delta;
		}
		if (abhs > position)
		{
			abhs += delta;
		}
		if (abhq > position)
		{
			abhq += delta;
		}
		if (abje > position)
		{
			abje += delta;
		}
		if (abkq > position)
		{
			abkq += delta;
		}
		if (abfm > position)
		{
			abfm += delta;
		}
		if (abja > position)
		{
			abja += delta;
		}
		if (abig > position)
		{
			abig += delta;
		}
		if (abfs > position)
		{
			abfs += delta;
		}
		if (abfw > position)
		{
			abfw += delta;
		}
		if (abfu > position)
		{
			abfu += delta;
		}
		if (abfq > position)
		{
			abfq += delta;
		}
		if (abfy > position)
		{
			abfy += delta;
		}
		if (abge > position)
		{
			abge += delta;
		}
		if (abha > position)
		{
			abha += delta;
		}
		if (abho > position)
		{
			abho += delta;
		}
		if (abeu > position)
		{
			abeu += delta;
		}
		if (abga > position)
		{
			abga += delta;
		}
		if (abgc > position)
		{
			abgc += delta;
		}
		// Last of the 44 checks. Fields not named in this method keep their values whatever
		// position and delta are passed.
		if (abfo > position)
		{
			abfo += delta;
		}
	}
}
