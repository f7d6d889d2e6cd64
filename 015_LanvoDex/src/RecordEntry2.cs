/*
 * Reads and writes one fixed-order binary record. It has a header, three inline 16-bit values
 * between fixed blocks, a base block of 186 values, and up to four trailing blocks whose presence
 * depends on zic, the header's second 16-bit value. Each Read method has a Write twin that emits
 * the same fields in the same order, and the two SerializeBody overloads call them in matching
 * sequence. A written record therefore has the layout that was read, as long as zic and the raw
 * array lengths are unchanged. The fields are the shared state: the reader fills them, IsExtended
 * and AdvancePosition change some of them, and the writer emits their current values.
 */
using System.IO;

internal partial class RecordEntry2 : SerializableBase
{
	/// <summary>
	/// Exposes bit 0x200 (value 512) of the header field zig as a flag. The other bits of zig are
	/// left alone. WriteHeader writes zig back, so toggling this property changes the serialized
	/// header.
	/// </summary>
	public bool IsExtended
	{
		get
		{
			// ANDing with 512 and comparing to 512 tests only that bit. For zig = 773 (0x305), 773
			// & 512 = 512, so the flag reads true. For zig = 261 (0x105), the AND gives 0 and it
			// reads false.
			return (zig & 512) == 512;
		}
		set
		{
			// Setting true ORs the bit in, so repeating it changes nothing: 261 | 512 = 773, and
			// 773 | 512 stays 773.
			if (value)
			{
				zig |= 512;
			}
			else
			{
				// 65023 is 0xFFFF with bit 0x200 cleared, so the AND drops just that bit from the
				// low 16: 773 & 65023 = 261. If zig is wider than 16 bits, any bits above the low
				// 16 are cleared as well.
				zig &= 65023;
			}
		}
	}

	/// <summary>
	/// Reads the header in exactly the order WriteHeader writes it: seven 16-bit values through
	/// BinaryHelper, one Int32, two single bytes, then a 12-byte raw array. It must be read first,
	/// because zic decides which trailing blocks SerializeBody reads later. Reordering a line here
	/// without the same change in WriteHeader shifts every field after it.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		// Every 16-bit value in this class is read with ReadUInt16Value and written with
		// WriteInt16FromInt, so these two helpers must stay a matching pair.
		zib = BinaryHelper.ReadUInt16Value(reader);
		// zic is the value SerializeBody compares against 217, 257, 268 and 274 to choose which
		// trailing blocks exist in the stream.
		zic = BinaryHelper.ReadUInt16Value(reader);
		zid = BinaryHelper.ReadUInt16Value(reader);
		zie = BinaryHelper.ReadUInt16Value(reader);
		zif = BinaryHelper.ReadUInt16Value(reader);
		// zig is stored whole, and IsExtended reads or changes only its bit 512.
		zig = BinaryHelper.ReadUInt16Value(reader);
		zih = BinaryHelper.ReadUInt16Value(reader);
		// BinaryReader.ReadInt32 consumes four little-endian bytes and throws EndOfStreamException
		// if fewer remain. The two ReadByte calls below also throw at end of stream.
		zii = reader.ReadInt32();
		zij = reader.ReadByte();
		zik = reader.ReadByte();
		// ReadBytes does not throw when the stream ends early; it returns a shorter array instead.
		// WriteHeader writes zil at whatever length it has. A short array here would therefore
		// make the written header shorter and move everything after it.
		zil = reader.ReadBytes(12);
	}

	/// <summary>
	/// Mirror of ReadHeader. The write order must stay identical to the read order so that a record
	/// read and then written keeps its layout.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.WriteInt16FromInt(writer, zib);
		BinaryHelper.WriteInt16FromInt(writer, zic);
		BinaryHelper.WriteInt16FromInt(writer, zid);
		BinaryHelper.WriteInt16FromInt(writer, zie);
		BinaryHelper.WriteInt16FromInt(writer, zif);
		BinaryHelper.WriteInt16FromInt(writer, zig);
		BinaryHelper.WriteInt16FromInt(writer, zih);
		// BinaryWriter.Write picks its overload from the declared type of its argument. zii, zij
		// and zik must be declared int, byte and byte for these three writes to emit the four, one
		// and one bytes that ReadHeader consumes.
		writer.Write(zii);
		writer.Write(zij);
		writer.Write(zik);
		// Write(byte[]) throws ArgumentNullException if zil is null. It writes the array's whole
		// length, so zil must hold exactly 12 bytes to keep the header size.
		writer.Write(zil);
	}

	/// <summary>
	/// Reads a 26-byte raw block followed by one 16-bit value. WriteShortValues writes the same two
	/// items in the same order.
	/// </summary>
	private void ReadShortValues(BinaryReader reader)
	{
		// As with the header array, ReadBytes returns fewer than 26 bytes only when the stream
		// ends. The writer replays whatever length it received.
		zin = reader.ReadBytes(26);
		zio = BinaryHelper.ReadUInt16Value(reader);
	}

	/// <summary>
	/// Mirror of ReadShortValues. The length of zin, not the constant 26, decides how many bytes
	/// are written, and zin must not be null.
	/// </summary>
	private void WriteShortValues(BinaryWriter writer)
	{
		writer.Write(zin);
		BinaryHelper.WriteInt16FromInt(writer, zio);
	}

	/// <summary>
	/// Reads, in order: one value through ReadUInt32AsLong, an 8-byte raw array, the eight Int32
	/// values zis through ziz, and a 44-byte raw array. Leaving aside ziq, that is 8 + 8 × 4 + 44 =
	/// 84 bytes taken directly from the BinaryReader.
	/// </summary>
	private void ReadLongValues(BinaryReader reader)
	{
		// ziq uses the same read helper as every value in the position blocks. WriteLongValues
		// writes it back with WriteInt32FromLong, the helper that pairs with ReadUInt32AsLong
		// everywhere in this class.
		ziq = BinaryHelper.ReadUInt32AsLong(reader);
		zir = reader.ReadBytes(8);
		// The eight Int32 reads do not depend on each other. Only their order matters, and it has
		// to match the eight Write calls in WriteLongValues.
		zis = reader.ReadInt32();
		zit = reader.ReadInt32();
		ziu = reader.ReadInt32();
		ziv = reader.ReadInt32();
		ziw = reader.ReadInt32();
		zix = reader.ReadInt32();
		ziy = reader.ReadInt32();
		ziz = reader.ReadInt32();
		// zja ends this block. The 16-bit value zjb that follows it is read by SerializeBody, not
		// here.
		zja = reader.ReadBytes(44);
	}

	/// <summary>
	/// Mirror of ReadLongValues. The arrays zir and zja are written at their current lengths, so
	/// they must still hold 8 and 44 bytes. The eight int writes must stay in the order zis through
	/// ziz.
	/// </summary>
	private void WriteLongValues(BinaryWriter writer)
	{
		BinaryHelper.WriteInt32FromLong(writer, ziq);
		writer.Write(zir);
		writer.Write(zis);
		writer.Write(zit);
		writer.Write(ziu);
		writer.Write(ziv);
		writer.Write(ziw);
		writer.Write(zix);
		writer.Write(ziy);
		writer.Write(ziz);
		writer.Write(zja);
	}

	/// <summary>
	/// Reads the base block that every record has: 186 consecutive values, zjc through zqf, each
	/// through ReadUInt32AsLong. AdvancePosition shifts 44 of them. The others are only passed
	/// through to WritePositions97.
	/// </summary>
	private void ReadPositions97(BinaryReader reader)
	{
		// The field order runs alphabetically from zjc to zqf, and WritePositions97 relies on
		// exactly this order.
		zjc = BinaryHelper.ReadUInt32AsLong(reader);
		zjd = BinaryHelper.ReadUInt32AsLong(reader);
		zje = BinaryHelper.ReadUInt32AsLong(reader);
		zjf = BinaryHelper.ReadUInt32AsLong(reader);
		zjg = BinaryHelper.ReadUInt32AsLong(reader);
		zjh = BinaryHelper.ReadUInt32AsLong(reader);
		zji = BinaryHelper.ReadUInt32AsLong(reader);
		zjj = BinaryHelper.ReadUInt32AsLong(reader);
		zjk = BinaryHelper.ReadUInt32AsLong(reader);
		zjl = BinaryHelper.ReadUInt32AsLong(reader);
		zjm = BinaryHelper.ReadUInt32AsLong(reader);
		zjn = BinaryHelper.ReadUInt32AsLong(reader);
		zjo = BinaryHelper.ReadUInt32AsLong(reader);
		zjp = BinaryHelper.ReadUInt32AsLong(reader);
		zjq = BinaryHelper.ReadUInt32AsLong(reader);
		zjr = BinaryHelper.ReadUInt32AsLong(reader);
		zjs = BinaryHelper.ReadUInt32AsLong(reader);
		zjt = BinaryHelper.ReadUInt32AsLong(reader);
		zju = BinaryHelper.ReadUInt32AsLong(reader);
		zjv = BinaryHelper.ReadUInt32AsLong(reader);
		zjw = BinaryHelper.ReadUInt32AsLong(reader);
		zjx = BinaryHelper.ReadUInt32AsLong(reader);
		zjy = BinaryHelper.ReadUInt32AsLong(reader);
		zjz = BinaryHelper.ReadUInt32AsLong(reader);
		zka = BinaryHelper.ReadUInt32AsLong(reader);
		zkb = BinaryHelper.ReadUInt32AsLong(reader);
		zkc = BinaryHelper.ReadUInt32AsLong(reader);
		zkd = BinaryHelper.ReadUInt32AsLong(reader);
		zke = BinaryHelper.ReadUInt32AsLong(reader);
		zkf = BinaryHelper.ReadUInt32AsLong(reader);
		zkg = BinaryHelper.ReadUInt32AsLong(reader);
		zkh = BinaryHelper.ReadUInt32AsLong(reader);
		// zki, like zkc, zkg and the other fields listed in AdvancePosition, is moved there when
		// it lies beyond a given position.
		zki = BinaryHelper.ReadUInt32AsLong(reader);
		zkj = BinaryHelper.ReadUInt32AsLong(reader);
		zkk = BinaryHelper.ReadUInt32AsLong(reader);
		zkl = BinaryHelper.ReadUInt32AsLong(reader);
		zkm = BinaryHelper.ReadUInt32AsLong(reader);
		zkn = BinaryHelper.ReadUInt32AsLong(reader);
		zko = BinaryHelper.ReadUInt32AsLong(reader);
		zkp = BinaryHelper.ReadUInt32AsLong(reader);
		zkq = BinaryHelper.ReadUInt32AsLong(reader);
		zkr = BinaryHelper.ReadUInt32AsLong(reader);
		zks = BinaryHelper.ReadUInt32AsLong(reader);
		zkt = BinaryHelper.ReadUInt32AsLong(reader);
		zku = BinaryHelper.ReadUInt32AsLong(reader);
		zkv = BinaryHelper.ReadUInt32AsLong(reader);
		zkw = BinaryHelper.ReadUInt32AsLong(reader);
		zkx = BinaryHelper.ReadUInt32AsLong(reader);
		zky = BinaryHelper.ReadUInt32AsLong(reader);
		zkz = BinaryHelper.ReadUInt32AsLong(reader);
		zla = BinaryHelper.ReadUInt32AsLong(reader);
		zlb = BinaryHelper.ReadUInt32AsLong(reader);
		zlc = BinaryHelper.ReadUInt32AsLong(reader);
		zld = BinaryHelper.ReadUInt32AsLong(reader);
		zle = BinaryHelper.ReadUInt32AsLong(reader);
		zlf = BinaryHelper.ReadUInt32AsLong(reader);
		zlg = BinaryHelper.ReadUInt32AsLong(reader);
		zlh = BinaryHelper.ReadUInt32AsLong(reader);
		zli = BinaryHelper.ReadUInt32AsLong(reader);
		zlj = BinaryHelper.ReadUInt32AsLong(reader);
		zlk = BinaryHelper.ReadUInt32AsLong(reader);
		zll = BinaryHelper.ReadUInt32AsLong(reader);
		zlm = BinaryHelper.ReadUInt32AsLong(reader);
		zln = BinaryHelper.ReadUInt32AsLong(reader);
		zlo = BinaryHelper.ReadUInt32AsLong(reader);
		zlp = BinaryHelper.ReadUInt32AsLong(reader);
		zlq = BinaryHelper.ReadUInt32AsLong(reader);
		zlr = BinaryHelper.ReadUInt32AsLong(reader);
		zls = BinaryHelper.ReadUInt32AsLong(reader);
		zlt = BinaryHelper.ReadUInt32AsLong(reader);
		zlu = BinaryHelper.ReadUInt32AsLong(reader);
		zlv = BinaryHelper.ReadUInt32AsLong(reader);
		zlw = BinaryHelper.ReadUInt32AsLong(reader);
		zlx = BinaryHelper.ReadUInt32AsLong(reader);
		zly = BinaryHelper.ReadUInt32AsLong(reader);
		zlz = BinaryHelper.ReadUInt32AsLong(reader);
		zma = BinaryHelper.ReadUInt32AsLong(reader);
		zmb = BinaryHelper.ReadUInt32AsLong(reader);
		zmc = BinaryHelper.ReadUInt32AsLong(reader);
		zmd = BinaryHelper.ReadUInt32AsLong(reader);
		zme = BinaryHelper.ReadUInt32AsLong(reader);
		zmf = BinaryHelper.ReadUInt32AsLong(reader);
		zmg = BinaryHelper.ReadUInt32AsLong(reader);
		zmh = BinaryHelper.ReadUInt32AsLong(reader);
		zmi = BinaryHelper.ReadUInt32AsLong(reader);
		zmj = BinaryHelper.ReadUInt32AsLong(reader);
		zmk = BinaryHelper.ReadUInt32AsLong(reader);
		zml = BinaryHelper.ReadUInt32AsLong(reader);
		zmm = BinaryHelper.ReadUInt32AsLong(reader);
		zmn = BinaryHelper.ReadUInt32AsLong(reader);
		zmo = BinaryHelper.ReadUInt32AsLong(reader);
		zmp = BinaryHelper.ReadUInt32AsLong(reader);
		zmq = BinaryHelper.ReadUInt32AsLong(reader);
		zmr = BinaryHelper.ReadUInt32AsLong(reader);
		zms = BinaryHelper.ReadUInt32AsLong(reader);
		zmt = BinaryHelper.ReadUInt32AsLong(reader);
		zmu = BinaryHelper.ReadUInt32AsLong(reader);
		zmv = BinaryHelper.ReadUInt32AsLong(reader);
		zmw = BinaryHelper.ReadUInt32AsLong(reader);
		zmx = BinaryHelper.ReadUInt32AsLong(reader);
		zmy = BinaryHelper.ReadUInt32AsLong(reader);
		zmz = BinaryHelper.ReadUInt32AsLong(reader);
		zna = BinaryHelper.ReadUInt32AsLong(reader);
		znb = BinaryHelper.ReadUInt32AsLong(reader);
		znc = BinaryHelper.ReadUInt32AsLong(reader);
		znd = BinaryHelper.ReadUInt32AsLong(reader);
		zne = BinaryHelper.ReadUInt32AsLong(reader);
		znf = BinaryHelper.ReadUInt32AsLong(reader);
		zng = BinaryHelper.ReadUInt32AsLong(reader);
		znh = BinaryHelper.ReadUInt32AsLong(reader);
		zni = BinaryHelper.ReadUInt32AsLong(reader);
		znj = BinaryHelper.ReadUInt32AsLong(reader);
		znk = BinaryHelper.ReadUInt32AsLong(reader);
		znl = BinaryHelper.ReadUInt32AsLong(reader);
		znm = BinaryHelper.ReadUInt32AsLong(reader);
		znn = BinaryHelper.ReadUInt32AsLong(reader);
		zno = BinaryHelper.ReadUInt32AsLong(reader);
		znp = BinaryHelper.ReadUInt32AsLong(reader);
		znq = BinaryHelper.ReadUInt32AsLong(reader);
		znr = BinaryHelper.ReadUInt32AsLong(reader);
		zns = BinaryHelper.ReadUInt32AsLong(reader);
		znt = BinaryHelper.ReadUInt32AsLong(reader);
		znu = BinaryHelper.ReadUInt32AsLong(reader);
		znv = BinaryHelper.ReadUInt32AsLong(reader);
		znw = BinaryHelper.ReadUInt32AsLong(reader);
		znx = BinaryHelper.ReadUInt32AsLong(reader);
		zny = BinaryHelper.ReadUInt32AsLong(reader);
		znz = BinaryHelper.ReadUInt32AsLong(reader);
		zoa = BinaryHelper.ReadUInt32AsLong(reader);
		zob = BinaryHelper.ReadUInt32AsLong(reader);
		zoc = BinaryHelper.ReadUInt32AsLong(reader);
		zod = BinaryHelper.ReadUInt32AsLong(reader);
		zoe = BinaryHelper.ReadUInt32AsLong(reader);
		zof = BinaryHelper.ReadUInt32AsLong(reader);
		zog = BinaryHelper.ReadUInt32AsLong(reader);
		zoh = BinaryHelper.ReadUInt32AsLong(reader);
		zoi = BinaryHelper.ReadUInt32AsLong(reader);
		zoj = BinaryHelper.ReadUInt32AsLong(reader);
		zok = BinaryHelper.ReadUInt32AsLong(reader);
		zol = BinaryHelper.ReadUInt32AsLong(reader);
		zom = BinaryHelper.ReadUInt32AsLong(reader);
		zon = BinaryHelper.ReadUInt32AsLong(reader);
		zoo = BinaryHelper.ReadUInt32AsLong(reader);
		zop = BinaryHelper.ReadUInt32AsLong(reader);
		zoq = BinaryHelper.ReadUInt32AsLong(reader);
		zor = BinaryHelper.ReadUInt32AsLong(reader);
		zos = BinaryHelper.ReadUInt32AsLong(reader);
		zot = BinaryHelper.ReadUInt32AsLong(reader);
		zou = BinaryHelper.ReadUInt32AsLong(reader);
		zov = BinaryHelper.ReadUInt32AsLong(reader);
		zow = BinaryHelper.ReadUInt32AsLong(reader);
		zox = BinaryHelper.ReadUInt32AsLong(reader);
		zoy = BinaryHelper.ReadUInt32AsLong(reader);
		zoz = BinaryHelper.ReadUInt32AsLong(reader);
		zpa = BinaryHelper.ReadUInt32AsLong(reader);
		zpb = BinaryHelper.ReadUInt32AsLong(reader);
		zpc = BinaryHelper.ReadUInt32AsLong(reader);
		zpd = BinaryHelper.ReadUInt32AsLong(reader);
		zpe = BinaryHelper.ReadUInt32AsLong(reader);
		zpf = BinaryHelper.ReadUInt32AsLong(reader);
		zpg = BinaryHelper.ReadUInt32AsLong(reader);
		zph = BinaryHelper.ReadUInt32AsLong(reader);
		zpi = BinaryHelper.ReadUInt32AsLong(reader);
		zpj = BinaryHelper.ReadUInt32AsLong(reader);
		zpk = BinaryHelper.ReadUInt32AsLong(reader);
		zpl = BinaryHelper.ReadUInt32AsLong(reader);
		zpm = BinaryHelper.ReadUInt32AsLong(reader);
		zpn = BinaryHelper.ReadUInt32AsLong(reader);
		zpo = BinaryHelper.ReadUInt32AsLong(reader);
		zpp = BinaryHelper.ReadUInt32AsLong(reader);
		zpq = BinaryHelper.ReadUInt32AsLong(reader);
		zpr = BinaryHelper.ReadUInt32AsLong(reader);
		zps = BinaryHelper.ReadUInt32AsLong(reader);
		zpt = BinaryHelper.ReadUInt32AsLong(reader);
		zpu = BinaryHelper.ReadUInt32AsLong(reader);
		zpv = BinaryHelper.ReadUInt32AsLong(reader);
		zpw = BinaryHelper.ReadUInt32AsLong(reader);
		zpx = BinaryHelper.ReadUInt32AsLong(reader);
		zpy = BinaryHelper.ReadUInt32AsLong(reader);
		zpz = BinaryHelper.ReadUInt32AsLong(reader);
		zqa = BinaryHelper.ReadUInt32AsLong(reader);
		zqb = BinaryHelper.ReadUInt32AsLong(reader);
		// zqc is the last value in this block that AdvancePosition adjusts. The three values after
		// it are only read and written.
		zqc = BinaryHelper.ReadUInt32AsLong(reader);
		zqd = BinaryHelper.ReadUInt32AsLong(reader);
		zqe = BinaryHelper.ReadUInt32AsLong(reader);
		zqf = BinaryHelper.ReadUInt32AsLong(reader);
	}

	/// <summary>
	/// Writes the 186 base values in the order ReadPositions97 read them. The fields are read when
	/// the write happens, so any value AdvancePosition changed is written in its shifted form.
	/// </summary>
	private void WritePositions97(BinaryWriter writer)
	{
		// Each value goes through WriteInt32FromLong, the counterpart of the ReadUInt32AsLong call
		// that filled it.
		BinaryHelper.WriteInt32FromLong(writer, zjc);
		BinaryHelper.WriteInt32FromLong(writer, zjd);
		BinaryHelper.WriteInt32FromLong(writer, zje);
		BinaryHelper.WriteInt32FromLong(writer, zjf);
		BinaryHelper.WriteInt32FromLong(writer, zjg);
		BinaryHelper.WriteInt32FromLong(writer, zjh);
		BinaryHelper.WriteInt32FromLong(writer, zji);
		BinaryHelper.WriteInt32FromLong(writer, zjj);
		BinaryHelper.WriteInt32FromLong(writer, zjk);
		BinaryHelper.WriteInt32FromLong(writer, zjl);
		BinaryHelper.WriteInt32FromLong(writer, zjm);
		BinaryHelper.WriteInt32FromLong(writer, zjn);
		BinaryHelper.WriteInt32FromLong(writer, zjo);
		BinaryHelper.WriteInt32FromLong(writer, zjp);
		BinaryHelper.WriteInt32FromLong(writer, zjq);
		BinaryHelper.WriteInt32FromLong(writer, zjr);
		BinaryHelper.WriteInt32FromLong(writer, zjs);
		BinaryHelper.WriteInt32FromLong(writer, zjt);
		BinaryHelper.WriteInt32FromLong(writer, zju);
		BinaryHelper.WriteInt32FromLong(writer, zjv);
		BinaryHelper.WriteInt32FromLong(writer, zjw);
		BinaryHelper.WriteInt32FromLong(writer, zjx);
		BinaryHelper.WriteInt32FromLong(writer, zjy);
		BinaryHelper.WriteInt32FromLong(writer, zjz);
		BinaryHelper.WriteInt32FromLong(writer, zka);
		BinaryHelper.WriteInt32FromLong(writer, zkb);
		BinaryHelper.WriteInt32FromLong(writer, zkc);
		BinaryHelper.WriteInt32FromLong(writer, zkd);
		BinaryHelper.WriteInt32FromLong(writer, zke);
		BinaryHelper.WriteInt32FromLong(writer, zkf);
		BinaryHelper.WriteInt32FromLong(writer, zkg);
		BinaryHelper.WriteInt32FromLong(writer, zkh);
		BinaryHelper.WriteInt32FromLong(writer, zki);
		BinaryHelper.WriteInt32FromLong(writer, zkj);
		BinaryHelper.WriteInt32FromLong(writer, zkk);
		BinaryHelper.WriteInt32FromLong(writer, zkl);
		BinaryHelper.WriteInt32FromLong(writer, zkm);
		BinaryHelper.WriteInt32FromLong(writer, zkn);
		BinaryHelper.WriteInt32FromLong(writer, zko);
		BinaryHelper.WriteInt32FromLong(writer, zkp);
		BinaryHelper.WriteInt32FromLong(writer, zkq);
		BinaryHelper.WriteInt32FromLong(writer, zkr);
		BinaryHelper.WriteInt32FromLong(writer, zks);
		BinaryHelper.WriteInt32FromLong(writer, zkt);
		BinaryHelper.WriteInt32FromLong(writer, zku);
		BinaryHelper.WriteInt32FromLong(writer, zkv);
		BinaryHelper.WriteInt32FromLong(writer, zkw);
		BinaryHelper.WriteInt32FromLong(writer, zkx);
		BinaryHelper.WriteInt32FromLong(writer, zky);
		BinaryHelper.WriteInt32FromLong(writer, zkz);
		BinaryHelper.WriteInt32FromLong(writer, zla);
		BinaryHelper.WriteInt32FromLong(writer, zlb);
		BinaryHelper.WriteInt32FromLong(writer, zlc);
		BinaryHelper.WriteInt32FromLong(writer, zld);
		BinaryHelper.WriteInt32FromLong(writer, zle);
		BinaryHelper.WriteInt32FromLong(writer, zlf);
		BinaryHelper.WriteInt32FromLong(writer, zlg);
		BinaryHelper.WriteInt32FromLong(writer, zlh);
		BinaryHelper.WriteInt32FromLong(writer, zli);
		BinaryHelper.WriteInt32FromLong(writer, zlj);
		BinaryHelper.WriteInt32FromLong(writer, zlk);
		BinaryHelper.WriteInt32FromLong(writer, zll);
		BinaryHelper.WriteInt32FromLong(writer, zlm);
		BinaryHelper.WriteInt32FromLong(writer, zln);
		BinaryHelper.WriteInt32FromLong(writer, zlo);
		BinaryHelper.WriteInt32FromLong(writer, zlp);
		BinaryHelper.WriteInt32FromLong(writer, zlq);
		BinaryHelper.WriteInt32FromLong(writer, zlr);
		BinaryHelper.WriteInt32FromLong(writer, zls);
		BinaryHelper.WriteInt32FromLong(writer, zlt);
		BinaryHelper.WriteInt32FromLong(writer, zlu);
		BinaryHelper.WriteInt32FromLong(writer, zlv);
		BinaryHelper.WriteInt32FromLong(writer, zlw);
		BinaryHelper.WriteInt32FromLong(writer, zlx);
		BinaryHelper.WriteInt32FromLong(writer, zly);
		BinaryHelper.WriteInt32FromLong(writer, zlz);
		BinaryHelper.WriteInt32FromLong(writer, zma);
		BinaryHelper.WriteInt32FromLong(writer, zmb);
		BinaryHelper.WriteInt32FromLong(writer, zmc);
		BinaryHelper.WriteInt32FromLong(writer, zmd);
		BinaryHelper.WriteInt32FromLong(writer, zme);
		BinaryHelper.WriteInt32FromLong(writer, zmf);
		BinaryHelper.WriteInt32FromLong(writer, zmg);
		BinaryHelper.WriteInt32FromLong(writer, zmh);
		BinaryHelper.WriteInt32FromLong(writer, zmi);
		BinaryHelper.WriteInt32FromLong(writer, zmj);
		BinaryHelper.WriteInt32FromLong(writer, zmk);
		BinaryHelper.WriteInt32FromLong(writer, zml);
		BinaryHelper.WriteInt32FromLong(writer, zmm);
		BinaryHelper.WriteInt32FromLong(writer, zmn);
		BinaryHelper.WriteInt32FromLong(writer, zmo);
		BinaryHelper.WriteInt32FromLong(writer, zmp);
		BinaryHelper.WriteInt32FromLong(writer, zmq);
		BinaryHelper.WriteInt32FromLong(writer, zmr);
		BinaryHelper.WriteInt32FromLong(writer, zms);
		BinaryHelper.WriteInt32FromLong(writer, zmt);
		BinaryHelper.WriteInt32FromLong(writer, zmu);
		BinaryHelper.WriteInt32FromLong(writer, zmv);
		BinaryHelper.WriteInt32FromLong(writer, zmw);
		BinaryHelper.WriteInt32FromLong(writer, zmx);
		BinaryHelper.WriteInt32FromLong(writer, zmy);
		BinaryHelper.WriteInt32FromLong(writer, zmz);
		BinaryHelper.WriteInt32FromLong(writer, zna);
		BinaryHelper.WriteInt32FromLong(writer, znb);
		BinaryHelper.WriteInt32FromLong(writer, znc);
		BinaryHelper.WriteInt32FromLong(writer, znd);
		BinaryHelper.WriteInt32FromLong(writer, zne);
		BinaryHelper.WriteInt32FromLong(writer, znf);
		BinaryHelper.WriteInt32FromLong(writer, zng);
		BinaryHelper.WriteInt32FromLong(writer, znh);
		BinaryHelper.WriteInt32FromLong(writer, zni);
		BinaryHelper.WriteInt32FromLong(writer, znj);
		BinaryHelper.WriteInt32FromLong(writer, znk);
		BinaryHelper.WriteInt32FromLong(writer, znl);
		BinaryHelper.WriteInt32FromLong(writer, znm);
		BinaryHelper.WriteInt32FromLong(writer, znn);
		BinaryHelper.WriteInt32FromLong(writer, zno);
		BinaryHelper.WriteInt32FromLong(writer, znp);
		BinaryHelper.WriteInt32FromLong(writer, znq);
		BinaryHelper.WriteInt32FromLong(writer, znr);
		BinaryHelper.WriteInt32FromLong(writer, zns);
		BinaryHelper.WriteInt32FromLong(writer, znt);
		BinaryHelper.WriteInt32FromLong(writer, znu);
		BinaryHelper.WriteInt32FromLong(writer, znv);
		BinaryHelper.WriteInt32FromLong(writer, znw);
		BinaryHelper.WriteInt32FromLong(writer, znx);
		BinaryHelper.WriteInt32FromLong(writer, zny);
		BinaryHelper.WriteInt32FromLong(writer, znz);
		BinaryHelper.WriteInt32FromLong(writer, zoa);
		BinaryHelper.WriteInt32FromLong(writer, zob);
		BinaryHelper.WriteInt32FromLong(writer, zoc);
		BinaryHelper.WriteInt32FromLong(writer, zod);
		BinaryHelper.WriteInt32FromLong(writer, zoe);
		BinaryHelper.WriteInt32FromLong(writer, zof);
		BinaryHelper.WriteInt32FromLong(writer, zog);
		BinaryHelper.WriteInt32FromLong(writer, zoh);
		BinaryHelper.WriteInt32FromLong(writer, zoi);
		BinaryHelper.WriteInt32FromLong(writer, zoj);
		BinaryHelper.WriteInt32FromLong(writer, zok);
		BinaryHelper.WriteInt32FromLong(writer, zol);
		BinaryHelper.WriteInt32FromLong(writer, zom);
		BinaryHelper.WriteInt32FromLong(writer, zon);
		BinaryHelper.WriteInt32FromLong(writer, zoo);
		BinaryHelper.WriteInt32FromLong(writer, zop);
		BinaryHelper.WriteInt32FromLong(writer, zoq);
		BinaryHelper.WriteInt32FromLong(writer, zor);
		BinaryHelper.WriteInt32FromLong(writer, zos);
		BinaryHelper.WriteInt32FromLong(writer, zot);
		BinaryHelper.WriteInt32FromLong(writer, zou);
		BinaryHelper.WriteInt32FromLong(writer, zov);
		BinaryHelper.WriteInt32FromLong(writer, zow);
		BinaryHelper.WriteInt32FromLong(writer, zox);
		BinaryHelper.WriteInt32FromLong(writer, zoy);
		BinaryHelper.WriteInt32FromLong(writer, zoz);
		BinaryHelper.WriteInt32FromLong(writer, zpa);
		BinaryHelper.WriteInt32FromLong(writer, zpb);
		BinaryHelper.WriteInt32FromLong(writer, zpc);
		BinaryHelper.WriteInt32FromLong(writer, zpd);
		BinaryHelper.WriteInt32FromLong(writer, zpe);
		BinaryHelper.WriteInt32FromLong(writer, zpf);
		BinaryHelper.WriteInt32FromLong(writer, zpg);
		BinaryHelper.WriteInt32FromLong(writer, zph);
		BinaryHelper.WriteInt32FromLong(writer, zpi);
		BinaryHelper.WriteInt32FromLong(writer, zpj);
		BinaryHelper.WriteInt32FromLong(writer, zpk);
		BinaryHelper.WriteInt32FromLong(writer, zpl);
		BinaryHelper.WriteInt32FromLong(writer, zpm);
		BinaryHelper.WriteInt32FromLong(writer, zpn);
		BinaryHelper.WriteInt32FromLong(writer, zpo);
		BinaryHelper.WriteInt32FromLong(writer, zpp);
		BinaryHelper.WriteInt32FromLong(writer, zpq);
		BinaryHelper.WriteInt32FromLong(writer, zpr);
		BinaryHelper.WriteInt32FromLong(writer, zps);
		BinaryHelper.WriteInt32FromLong(writer, zpt);
		BinaryHelper.WriteInt32FromLong(writer, zpu);
		BinaryHelper.WriteInt32FromLong(writer, zpv);
		BinaryHelper.WriteInt32FromLong(writer, zpw);
		BinaryHelper.WriteInt32FromLong(writer, zpx);
		BinaryHelper.WriteInt32FromLong(writer, zpy);
		BinaryHelper.WriteInt32FromLong(writer, zpz);
		BinaryHelper.WriteInt32FromLong(writer, zqa);
		BinaryHelper.WriteInt32FromLong(writer, zqb);
		BinaryHelper.WriteInt32FromLong(writer, zqc);
		BinaryHelper.WriteInt32FromLong(writer, zqd);
		BinaryHelper.WriteInt32FromLong(writer, zqe);
		// zqf closes the base block. The blocks after it are emitted only when zic meets their
		// thresholds in SerializeBody.
		BinaryHelper.WriteInt32FromLong(writer, zqf);
	}

	/// <summary>
	/// Reads 30 values, zqg through zrj. SerializeBody calls this only when zic is at least 217.
	/// For a lower zic these fields are neither read nor reset, so they keep whatever values they
	/// held before.
	/// </summary>
	private void ReadPositions2000(BinaryReader reader)
	{
		zqg = BinaryHelper.ReadUInt32AsLong(reader);
		zqh = BinaryHelper.ReadUInt32AsLong(reader);
		zqi = BinaryHelper.ReadUInt32AsLong(reader);
		zqj = BinaryHelper.ReadUInt32AsLong(reader);
		zqk = BinaryHelper.ReadUInt32AsLong(reader);
		zql = BinaryHelper.ReadUInt32AsLong(reader);
		zqm = BinaryHelper.ReadUInt32AsLong(reader);
		zqn = BinaryHelper.ReadUInt32AsLong(reader);
		zqo = BinaryHelper.ReadUInt32AsLong(reader);
		zqp = BinaryHelper.ReadUInt32AsLong(reader);
		zqq = BinaryHelper.ReadUInt32AsLong(reader);
		zqr = BinaryHelper.ReadUInt32AsLong(reader);
		zqs = BinaryHelper.ReadUInt32AsLong(reader);
		zqt = BinaryHelper.ReadUInt32AsLong(reader);
		zqu = BinaryHelper.ReadUInt32AsLong(reader);
		zqv = BinaryHelper.ReadUInt32AsLong(reader);
		zqw = BinaryHelper.ReadUInt32AsLong(reader);
		zqx = BinaryHelper.ReadUInt32AsLong(reader);
		zqy = BinaryHelper.ReadUInt32AsLong(reader);
		zqz = BinaryHelper.ReadUInt32AsLong(reader);
		zra = BinaryHelper.ReadUInt32AsLong(reader);
		zrb = BinaryHelper.ReadUInt32AsLong(reader);
		zrc = BinaryHelper.ReadUInt32AsLong(reader);
		zrd = BinaryHelper.ReadUInt32AsLong(reader);
		zre = BinaryHelper.ReadUInt32AsLong(reader);
		zrf = BinaryHelper.ReadUInt32AsLong(reader);
		zrg = BinaryHelper.ReadUInt32AsLong(reader);
		zrh = BinaryHelper.ReadUInt32AsLong(reader);
		zri = BinaryHelper.ReadUInt32AsLong(reader);
		zrj = BinaryHelper.ReadUInt32AsLong(reader);
	}

	/// <summary>
	/// Writes the same 30 values and is reached only when zic is at least 217. If zic is raised to
	/// 217 or more after a read with a lower zic, this writes the fields' current values, none of
	/// which came from that stream.
	/// </summary>
	private void WritePositions2000(BinaryWriter writer)
	{
		BinaryHelper.WriteInt32FromLong(writer, zqg);
		BinaryHelper.WriteInt32FromLong(writer, zqh);
		BinaryHelper.WriteInt32FromLong(writer, zqi);
		BinaryHelper.WriteInt32FromLong(writer, zqj);
		BinaryHelper.WriteInt32FromLong(writer, zqk);
		BinaryHelper.WriteInt32FromLong(writer, zql);
		BinaryHelper.WriteInt32FromLong(writer, zqm);
		BinaryHelper.WriteInt32FromLong(writer, zqn);
		BinaryHelper.WriteInt32FromLong(writer, zqo);
		BinaryHelper.WriteInt32FromLong(writer, zqp);
		BinaryHelper.WriteInt32FromLong(writer, zqq);
		BinaryHelper.WriteInt32FromLong(writer, zqr);
		BinaryHelper.WriteInt32FromLong(writer, zqs);
		BinaryHelper.WriteInt32FromLong(writer, zqt);
		BinaryHelper.WriteInt32FromLong(writer, zqu);
		BinaryHelper.WriteInt32FromLong(writer, zqv);
		BinaryHelper.WriteInt32FromLong(writer, zqw);
		BinaryHelper.WriteInt32FromLong(writer, zqx);
		BinaryHelper.WriteInt32FromLong(writer, zqy);
		BinaryHelper.WriteInt32FromLong(writer, zqz);
		BinaryHelper.WriteInt32FromLong(writer, zra);
		BinaryHelper.WriteInt32FromLong(writer, zrb);
		BinaryHelper.WriteInt32FromLong(writer, zrc);
		BinaryHelper.WriteInt32FromLong(writer, zrd);
		BinaryHelper.WriteInt32FromLong(writer, zre);
		BinaryHelper.WriteInt32FromLong(writer, zrf);
		BinaryHelper.WriteInt32FromLong(writer, zrg);
		BinaryHelper.WriteInt32FromLong(writer, zrh);
		BinaryHelper.WriteInt32FromLong(writer, zri);
		BinaryHelper.WriteInt32FromLong(writer, zrj);
	}

	/// <summary>
	/// Reads 56 values, zrk through ztn, only when zic is at least 257. The thresholds rise, so a
	/// record that has this block also has the 30-value block read just before it.
	/// </summary>
	private void ReadPositions2002(BinaryReader reader)
	{
		zrk = BinaryHelper.ReadUInt32AsLong(reader);
		zrl = BinaryHelper.ReadUInt32AsLong(reader);
		zrm = BinaryHelper.ReadUInt32AsLong(reader);
		zrn = BinaryHelper.ReadUInt32AsLong(reader);
		zro = BinaryHelper.ReadUInt32AsLong(reader);
		zrp = BinaryHelper.ReadUInt32AsLong(reader);
		zrq = BinaryHelper.ReadUInt32AsLong(reader);
		zrr = BinaryHelper.ReadUInt32AsLong(reader);
		zrs = BinaryHelper.ReadUInt32AsLong(reader);
		zrt = BinaryHelper.ReadUInt32AsLong(reader);
		zru = BinaryHelper.ReadUInt32AsLong(reader);
		zrv = BinaryHelper.ReadUInt32AsLong(reader);
		zrw = BinaryHelper.ReadUInt32AsLong(reader);
		zrx = BinaryHelper.ReadUInt32AsLong(reader);
		zry = BinaryHelper.ReadUInt32AsLong(reader);
		zrz = BinaryHelper.ReadUInt32AsLong(reader);
		zsa = BinaryHelper.ReadUInt32AsLong(reader);
		zsb = BinaryHelper.ReadUInt32AsLong(reader);
		zsc = BinaryHelper.ReadUInt32AsLong(reader);
		zsd = BinaryHelper.ReadUInt32AsLong(reader);
		zse = BinaryHelper.ReadUInt32AsLong(reader);
		zsf = BinaryHelper.ReadUInt32AsLong(reader);
		zsg = BinaryHelper.ReadUInt32AsLong(reader);
		zsh = BinaryHelper.ReadUInt32AsLong(reader);
		zsi = BinaryHelper.ReadUInt32AsLong(reader);
		zsj = BinaryHelper.ReadUInt32AsLong(reader);
		zsk = BinaryHelper.ReadUInt32AsLong(reader);
		zsl = BinaryHelper.ReadUInt32AsLong(reader);
		zsm = BinaryHelper.ReadUInt32AsLong(reader);
		zsn = BinaryHelper.ReadUInt32AsLong(reader);
		zso = BinaryHelper.ReadUInt32AsLong(reader);
		zsp = BinaryHelper.ReadUInt32AsLong(reader);
		zsq = BinaryHelper.ReadUInt32AsLong(reader);
		zsr = BinaryHelper.ReadUInt32AsLong(reader);
		zss = BinaryHelper.ReadUInt32AsLong(reader);
		zst = BinaryHelper.ReadUInt32AsLong(reader);
		zsu = BinaryHelper.ReadUInt32AsLong(reader);
		zsv = BinaryHelper.ReadUInt32AsLong(reader);
		zsw = BinaryHelper.ReadUInt32AsLong(reader);
		zsx = BinaryHelper.ReadUInt32AsLong(reader);
		zsy = BinaryHelper.ReadUInt32AsLong(reader);
		zsz = BinaryHelper.ReadUInt32AsLong(reader);
		zta = BinaryHelper.ReadUInt32AsLong(reader);
		ztb = BinaryHelper.ReadUInt32AsLong(reader);
		ztc = BinaryHelper.ReadUInt32AsLong(reader);
		ztd = BinaryHelper.ReadUInt32AsLong(reader);
		zte = BinaryHelper.ReadUInt32AsLong(reader);
		ztf = BinaryHelper.ReadUInt32AsLong(reader);
		ztg = BinaryHelper.ReadUInt32AsLong(reader);
		zth = BinaryHelper.ReadUInt32AsLong(reader);
		zti = BinaryHelper.ReadUInt32AsLong(reader);
		ztj = BinaryHelper.ReadUInt32AsLong(reader);
		ztk = BinaryHelper.ReadUInt32AsLong(reader);
		ztl = BinaryHelper.ReadUInt32AsLong(reader);
		ztm = BinaryHelper.ReadUInt32AsLong(reader);
		ztn = BinaryHelper.ReadUInt32AsLong(reader);
	}

	/// <summary>
	/// Mirror of ReadPositions2002, written only when zic is 257 or more. The field order must
	/// match the reader.
	/// </summary>
	private void WritePositions2002(BinaryWriter writer)
	{
		BinaryHelper.WriteInt32FromLong(writer, zrk);
		BinaryHelper.WriteInt32FromLong(writer, zrl);
		BinaryHelper.WriteInt32FromLong(writer, zrm);
		BinaryHelper.WriteInt32FromLong(writer, zrn);
		BinaryHelper.WriteInt32FromLong(writer, zro);
		BinaryHelper.WriteInt32FromLong(writer, zrp);
		BinaryHelper.WriteInt32FromLong(writer, zrq);
		BinaryHelper.WriteInt32FromLong(writer, zrr);
		BinaryHelper.WriteInt32FromLong(writer, zrs);
		BinaryHelper.WriteInt32FromLong(writer, zrt);
		BinaryHelper.WriteInt32FromLong(writer, zru);
		BinaryHelper.WriteInt32FromLong(writer, zrv);
		BinaryHelper.WriteInt32FromLong(writer, zrw);
		BinaryHelper.WriteInt32FromLong(writer, zrx);
		BinaryHelper.WriteInt32FromLong(writer, zry);
		BinaryHelper.WriteInt32FromLong(writer, zrz);
		BinaryHelper.WriteInt32FromLong(writer, zsa);
		BinaryHelper.WriteInt32FromLong(writer, zsb);
		BinaryHelper.WriteInt32FromLong(writer, zsc);
		BinaryHelper.WriteInt32FromLong(writer, zsd);
		BinaryHelper.WriteInt32FromLong(writer, zse);
		BinaryHelper.WriteInt32FromLong(writer, zsf);
		BinaryHelper.WriteInt32FromLong(writer, zsg);
		BinaryHelper.WriteInt32FromLong(writer, zsh);
		BinaryHelper.WriteInt32FromLong(writer, zsi);
		BinaryHelper.WriteInt32FromLong(writer, zsj);
		BinaryHelper.WriteInt32FromLong(writer, zsk);
		BinaryHelper.WriteInt32FromLong(writer, zsl);
		BinaryHelper.WriteInt32FromLong(writer, zsm);
		BinaryHelper.WriteInt32FromLong(writer, zsn);
		BinaryHelper.WriteInt32FromLong(writer, zso);
		BinaryHelper.WriteInt32FromLong(writer, zsp);
		BinaryHelper.WriteInt32FromLong(writer, zsq);
		BinaryHelper.WriteInt32FromLong(writer, zsr);
		BinaryHelper.WriteInt32FromLong(writer, zss);
		BinaryHelper.WriteInt32FromLong(writer, zst);
		BinaryHelper.WriteInt32FromLong(writer, zsu);
		BinaryHelper.WriteInt32FromLong(writer, zsv);
		BinaryHelper.WriteInt32FromLong(writer, zsw);
		BinaryHelper.WriteInt32FromLong(writer, zsx);
		BinaryHelper.WriteInt32FromLong(writer, zsy);
		BinaryHelper.WriteInt32FromLong(writer, zsz);
		BinaryHelper.WriteInt32FromLong(writer, zta);
		BinaryHelper.WriteInt32FromLong(writer, ztb);
		BinaryHelper.WriteInt32FromLong(writer, ztc);
		BinaryHelper.WriteInt32FromLong(writer, ztd);
		BinaryHelper.WriteInt32FromLong(writer, zte);
		BinaryHelper.WriteInt32FromLong(writer, ztf);
		BinaryHelper.WriteInt32FromLong(writer, ztg);
		BinaryHelper.WriteInt32FromLong(writer, zth);
		BinaryHelper.WriteInt32FromLong(writer, zti);
		BinaryHelper.WriteInt32FromLong(writer, ztj);
		BinaryHelper.WriteInt32FromLong(writer, ztk);
		BinaryHelper.WriteInt32FromLong(writer, ztl);
		BinaryHelper.WriteInt32FromLong(writer, ztm);
		BinaryHelper.WriteInt32FromLong(writer, ztn);
	}

	/// <summary>
	/// Reads 56 more values, zto through zvr, only when zic is at least 268. AdvancePosition
	/// touches no value in this block or in the other trailing blocks.
	/// </summary>
	private void ReadPositions2003(BinaryReader reader)
	{
		zto = BinaryHelper.ReadUInt32AsLong(reader);
		ztp = BinaryHelper.ReadUInt32AsLong(reader);
		ztq = BinaryHelper.ReadUInt32AsLong(reader);
		ztr = BinaryHelper.ReadUInt32AsLong(reader);
		zts = BinaryHelper.ReadUInt32AsLong(reader);
		ztt = BinaryHelper.ReadUInt32AsLong(reader);
		ztu = BinaryHelper.ReadUInt32AsLong(reader);
		ztv = BinaryHelper.ReadUInt32AsLong(reader);
		ztw = BinaryHelper.ReadUInt32AsLong(reader);
		ztx = BinaryHelper.ReadUInt32AsLong(reader);
		zty = BinaryHelper.ReadUInt32AsLong(reader);
		ztz = BinaryHelper.ReadUInt32AsLong(reader);
		zua = BinaryHelper.ReadUInt32AsLong(reader);
		zub = BinaryHelper.ReadUInt32AsLong(reader);
		zuc = BinaryHelper.ReadUInt32AsLong(reader);
		zud = BinaryHelper.ReadUInt32AsLong(reader);
		zue = BinaryHelper.ReadUInt32AsLong(reader);
		zuf = BinaryHelper.ReadUInt32AsLong(reader);
		zug = BinaryHelper.ReadUInt32AsLong(reader);
		zuh = BinaryHelper.ReadUInt32AsLong(reader);
		zui = BinaryHelper.ReadUInt32AsLong(reader);
		zuj = BinaryHelper.ReadUInt32AsLong(reader);
		zuk = BinaryHelper.ReadUInt32AsLong(reader);
		zul = BinaryHelper.ReadUInt32AsLong(reader);
		zum = BinaryHelper.ReadUInt32AsLong(reader);
		zun = BinaryHelper.ReadUInt32AsLong(reader);
		zuo = BinaryHelper.ReadUInt32AsLong(reader);
		zup = BinaryHelper.ReadUInt32AsLong(reader);
		zuq = BinaryHelper.ReadUInt32AsLong(reader);
		zur = BinaryHelper.ReadUInt32AsLong(reader);
		zus = BinaryHelper.ReadUInt32AsLong(reader);
		zut = BinaryHelper.ReadUInt32AsLong(reader);
		zuu = BinaryHelper.ReadUInt32AsLong(reader);
		zuv = BinaryHelper.ReadUInt32AsLong(reader);
		zuw = BinaryHelper.ReadUInt32AsLong(reader);
		zux = BinaryHelper.ReadUInt32AsLong(reader);
		zuy = BinaryHelper.ReadUInt32AsLong(reader);
		zuz = BinaryHelper.ReadUInt32AsLong(reader);
		zva = BinaryHelper.ReadUInt32AsLong(reader);
		zvb = BinaryHelper.ReadUInt32AsLong(reader);
		zvc = BinaryHelper.ReadUInt32AsLong(reader);
		zvd = BinaryHelper.ReadUInt32AsLong(reader);
		zve = BinaryHelper.ReadUInt32AsLong(reader);
		zvf = BinaryHelper.ReadUInt32AsLong(reader);
		zvg = BinaryHelper.ReadUInt32AsLong(reader);
		zvh = BinaryHelper.ReadUInt32AsLong(reader);
		zvi = BinaryHelper.ReadUInt32AsLong(reader);
		zvj = BinaryHelper.ReadUInt32AsLong(reader);
		zvk = BinaryHelper.ReadUInt32AsLong(reader);
		zvl = BinaryHelper.ReadUInt32AsLong(reader);
		zvm = BinaryHelper.ReadUInt32AsLong(reader);
		zvn = BinaryHelper.ReadUInt32AsLong(reader);
		zvo = BinaryHelper.ReadUInt32AsLong(reader);
		zvp = BinaryHelper.ReadUInt32AsLong(reader);
		zvq = BinaryHelper.ReadUInt32AsLong(reader);
		zvr = BinaryHelper.ReadUInt32AsLong(reader);
	}

	/// <summary>
	/// Mirror of ReadPositions2003, written only when zic is 268 or more.
	/// </summary>
	private void WritePositions2003(BinaryWriter writer)
	{
		BinaryHelper.WriteInt32FromLong(writer, zto);
		BinaryHelper.WriteInt32FromLong(writer, ztp);
		BinaryHelper.WriteInt32FromLong(writer, ztq);
		BinaryHelper.WriteInt32FromLong(writer, ztr);
		BinaryHelper.WriteInt32FromLong(writer, zts);
		BinaryHelper.WriteInt32FromLong(writer, ztt);
		BinaryHelper.WriteInt32FromLong(writer, ztu);
		BinaryHelper.WriteInt32FromLong(writer, ztv);
		BinaryHelper.WriteInt32FromLong(writer, ztw);
		BinaryHelper.WriteInt32FromLong(writer, ztx);
		BinaryHelper.WriteInt32FromLong(writer, zty);
		BinaryHelper.WriteInt32FromLong(writer, ztz);
		BinaryHelper.WriteInt32FromLong(writer, zua);
		BinaryHelper.WriteInt32FromLong(writer, zub);
		BinaryHelper.WriteInt32FromLong(writer, zuc);
		BinaryHelper.WriteInt32FromLong(writer, zud);
		BinaryHelper.WriteInt32FromLong(writer, zue);
		BinaryHelper.WriteInt32FromLong(writer, zuf);
		BinaryHelper.WriteInt32FromLong(writer, zug);
		BinaryHelper.WriteInt32FromLong(writer, zuh);
		BinaryHelper.WriteInt32FromLong(writer, zui);
		BinaryHelper.WriteInt32FromLong(writer, zuj);
		BinaryHelper.WriteInt32FromLong(writer, zuk);
		BinaryHelper.WriteInt32FromLong(writer, zul);
		BinaryHelper.WriteInt32FromLong(writer, zum);
		BinaryHelper.WriteInt32FromLong(writer, zun);
		BinaryHelper.WriteInt32FromLong(writer, zuo);
		BinaryHelper.WriteInt32FromLong(writer, zup);
		BinaryHelper.WriteInt32FromLong(writer, zuq);
		BinaryHelper.WriteInt32FromLong(writer, zur);
		BinaryHelper.WriteInt32FromLong(writer, zus);
		BinaryHelper.WriteInt32FromLong(writer, zut);
		BinaryHelper.WriteInt32FromLong(writer, zuu);
		BinaryHelper.WriteInt32FromLong(writer, zuv);
		BinaryHelper.WriteInt32FromLong(writer, zuw);
		BinaryHelper.WriteInt32FromLong(writer, zux);
		BinaryHelper.WriteInt32FromLong(writer, zuy);
		BinaryHelper.WriteInt32FromLong(writer, zuz);
		BinaryHelper.WriteInt32FromLong(writer, zva);
		BinaryHelper.WriteInt32FromLong(writer, zvb);
		BinaryHelper.WriteInt32FromLong(writer, zvc);
		BinaryHelper.WriteInt32FromLong(writer, zvd);
		BinaryHelper.WriteInt32FromLong(writer, zve);
		BinaryHelper.WriteInt32FromLong(writer, zvf);
		BinaryHelper.WriteInt32FromLong(writer, zvg);
		BinaryHelper.WriteInt32FromLong(writer, zvh);
		BinaryHelper.WriteInt32FromLong(writer, zvi);
		BinaryHelper.WriteInt32FromLong(writer, zvj);
		BinaryHelper.WriteInt32FromLong(writer, zvk);
		BinaryHelper.WriteInt32FromLong(writer, zvl);
		BinaryHelper.WriteInt32FromLong(writer, zvm);
		BinaryHelper.WriteInt32FromLong(writer, zvn);
		BinaryHelper.WriteInt32FromLong(writer, zvo);
		BinaryHelper.WriteInt32FromLong(writer, zvp);
		BinaryHelper.WriteInt32FromLong(writer, zvq);
		BinaryHelper.WriteInt32FromLong(writer, zvr);
	}

	/// <summary>
	/// The last trailing block is read only when zic is 274 or more. It is kept as one 152-byte
	/// array rather than as separate values.
	/// </summary>
	private void ReadPositions2007(BinaryReader reader)
	{
		// If the stream ends early, this gives a shorter array, and WritePositions2007 writes back
		// exactly that shorter array.
		zvs = reader.ReadBytes(152);
	}

	private void WritePositions2007(BinaryWriter writer)
	{
		// zvs must be non-null whenever zic is 274 or more. For a lower zic this line is never
		// reached, so its value does not matter then.
		writer.Write(zvs);
	}

	/// <summary>
	/// This overload fills the fields from the stream, even though it shares its name with the
	/// writer overload. Blocks are read strictly in sequence with no lengths or markers between
	/// them. Each step therefore depends on every earlier step having consumed exactly its share of
	/// bytes.
	/// </summary>
	protected override void SerializeBody(BinaryReader reader)
	{
		// The header must come first, because zic, read inside it, is needed by every condition
		// below.
		ReadHeader(reader);
		// zim, zip and zjb are single 16-bit values read here between blocks, not inside the block
		// methods. The writer overload writes them at the same three points.
		zim = BinaryHelper.ReadUInt16Value(reader);
		ReadShortValues(reader);
		zip = BinaryHelper.ReadUInt16Value(reader);
		ReadLongValues(reader);
		zjb = BinaryHelper.ReadUInt16Value(reader);
		// The base block is read unconditionally; only the blocks after it depend on zic.
		ReadPositions97(reader);
		// The four checks are separate ifs with rising thresholds, so their effect accumulates.
		// For zic = 260, 260 ≥ 217 and 260 ≥ 257 read two blocks, while 260 < 268 and 260 < 274
		// skip the last two. For zic = 216 no trailing block is read; for zic of 274 or more all
		// four are.
		if (zic >= 217)
		{
			ReadPositions2000(reader);
		}
		if (zic >= 257)
		{
			ReadPositions2002(reader);
		}
		if (zic >= 268)
		{
			ReadPositions2003(reader);
		}
		// The raw 152-byte block is read only for the highest threshold, and always after the
		// three value blocks.
		if (zic >= 274)
		{
			ReadPositions2007(reader);
		}
	}

	/// <summary>
	/// Writes the record in the same sequence as the reader overload, using the current field
	/// values. The trailing blocks depend on zic at write time. Changing zic between reading and
	/// writing therefore changes which blocks appear, and a later read uses the new zic to decide
	/// what to parse.
	/// </summary>
	protected override void SerializeBody(BinaryWriter writer)
	{
		WriteHeader(writer);
		// These are the same three inline 16-bit values as in the reader, at the same places:
		// after the header, after the short block, and after the long block.
		BinaryHelper.WriteInt16FromInt(writer, zim);
		WriteShortValues(writer);
		BinaryHelper.WriteInt16FromInt(writer, zip);
		WriteLongValues(writer);
		BinaryHelper.WriteInt16FromInt(writer, zjb);
		WritePositions97(writer);
		// These thresholds must equal the ones in the reader overload. Otherwise the written
		// output would contain different blocks than the reader overload expects.
		if (zic >= 217)
		{
			WritePositions2000(writer);
		}
		if (zic >= 257)
		{
			WritePositions2002(writer);
		}
		if (zic >= 268)
		{
			WritePositions2003(writer);
		}
		if (zic >= 274)
		{
			WritePositions2007(writer);
		}
	}

	/// <summary>
	/// Shifts 44 of the base-block values by delta, but only those strictly greater than position.
	/// Each field is tested against its own current value before it changes, so the order of the
	/// checks has no effect on the result. Example: with position 1000, delta 64, zkc = 1000 and
	/// zmy = 1200, zkc stays at 1000 and zmy becomes 1264. A negative delta moves matching values
	/// down by the same amount, and delta 0 changes nothing.
	/// </summary>
	public void AdvancePosition(long position, long delta)
	{
		// The comparison is strict, so a value exactly equal to position keeps its value; only
		// values after it move.
		if (zkc > position)
		{
			zkc += delta;
		}
		// With position 0, every listed value above 0 moves, while values that are 0 stay 0.
		if (zmy > position)
		{
			zmy += delta;
		}
		if (zko > position)
		{
			zko += delta;
		}
		if (zmu > position)
		{
			zmu += delta;
		}
		if (zkm > position)
		{
			zkm += delta;
		}
		if (zkk > position)
		{
			zkk += delta;
		}
		if (znq > position)
		{
			znq += delta;
		}
		if (zkq > position)
		{
			zkq += delta;
		}
		if (zki > position)
		{
			zki += delta;
		}
		if (znm > position)
		{
			znm += delta;
		}
		// The checks are not in field order: zpq sits between znm and zmi, and the list jumps
		// across the whole base block. Compare the full list, not a range, when adding or removing
		// a field.
		if (zpq > position)
		{
			zpq += delta;
		}
		if (zmi > position)
		{
			zmi += delta;
		}
		if (zmk > position)
		{
			zmk += delta;
		}
		if (zku > position)
		{
			zku += delta;
		}
		if (zkw > position)
		{
			zkw += delta;
		}
		if (zni > position)
		{
			zni += delta;
		}
		if (zmg > position)
		{
			zmg += delta;
		}
		if (zme > position)
		{
			zme += delta;
		}
		if (zly > position)
		{
			zly += delta;
		}
		if (zks > position)
		{
			zks += delta;
		}
		if (zok > position)
		{
			zok += delta;
		}
		if (znw > position)
		{
			znw += delta;
		}
		if (zng > position)
		{
			zng += delta;
		}
		if (zou > position)
		{
			zou += delta;
		}
		if (zpo > position)
		{
			zpo += delta;
		}
		if (zne > position)
		{
			zne += delta;
		}
		if (znc > position)
		{
			znc += delta;
		}
		if (zoq > position)
		{
			zoq += delta;
		}
		// zqc is the highest base-block field adjusted here. No field from the trailing blocks
		// appears in this method.
		if (zqc > position)
		{
			zqc += delta;
		}
		if (zky > position)
		{
			zky += delta;
		}
		if (zom > position)
		{
			zom += delta;
		}
		if (zns > position)
		{
			zns += delta;
		}
		if (zle > position)
		{
			zle += delta;
		}
		if (zli > position)
		{
			zli += delta;
		}
		if (zlg > position)
		{
			zlg += delta;
		}
		if (zlc > position)
		{
			zlc += delta;
		}
		if (zlk > position)
		{
			zlk += delta;
		}
		if (zlq > position)
		{
			zlq += delta;
		}
		if (zmm > position)
		{
			zmm += delta;
		}
		if (zna > position)
		{
			zna += delta;
		}
		if (zkg > position)
		{
			zkg += delta;
		}
		if (zlm > position)
		{
			zlm += delta;
		}
		if (zlo > position)
		{
			zlo += delta;
		}
		// zla is the last of the 44 checks. Base-block values not listed here, such as zjc, are
		// never shifted by this method.
		if (zla > position)
		{
			zla += delta;
		}
	}
}
