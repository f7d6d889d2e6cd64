/*
 * Reads and writes one fixed-layout binary record as a series of fields, and lets callers move the
 * stored positions when bytes are inserted or removed elsewhere. Deserialize and Serialize run the
 * same steps in the same order: a header, a few standalone values, a short-value block, an int
 * block, a main table of 186 values, and then up to four extra blocks. The second header value,
 * aasp, picks which of the extra blocks are present, so reading and writing depend on it in the
 * same way. IsLocked is bit 0x200 of aast, and ShiftOffsets changes 44 values in the main table in
 * place.
 */
using System.IO;

/// <summary>
/// One instance holds a single decoded record. Serialize only round-trips it if every field keeps
/// the value or array length that Deserialize produced, or one of the same shape.
/// </summary>
internal class StreamSection : RecordBase
{
	/// <summary>
	/// Exposes bit 0x200 of aast as a flag and leaves every other bit of aast as it is. Nothing in
	/// this class writes aast except ReadHeader and this setter.
	/// </summary>
	public bool IsLocked
	{
		get
		{
			// Masking keeps only bit 0x200 before the compare. For example, 0x0203 gives 0x0200
			// and so true, while 0x0103 gives 0 and so false.
			return (aast & 0x200) == 0x200;
		}
		set
		{
			if (value)
			{
				// Setting ORs the bit in, which changes nothing if it is already set. For example,
				// 0x0001 becomes 0x0201.
				aast |= 0x200;
			}
			else
			{
				// Clearing ANDs with 0xFDFF, which has every bit of a 16-bit value set except
				// 0x200. For example, 0x0201 becomes 0x0001.
				aast &= 0xFDFF;
			}
		}
	}

	/// <summary>
	/// Reads the header fields in one fixed order: seven values through BinaryHelper.htz, one
	/// Int32, two single bytes and a 12-byte block. WriteHeader must emit exactly the same
	/// sequence, or every field after the header is read from the wrong position on the next load.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		aaso = BinaryHelper.htz(reader);
		// aasp is read second and decides later which extra offset blocks Deserialize reads. Its
		// value must be known before anything past the main table is parsed.
		aasp = BinaryHelper.htz(reader);
		aasq = BinaryHelper.htz(reader);
		aasr = BinaryHelper.htz(reader);
		aass = BinaryHelper.htz(reader);
		// aast is the value behind the IsLocked flag.
		aast = BinaryHelper.htz(reader);
		aasu = BinaryHelper.htz(reader);
		aasv = reader.ReadInt32();
		aasw = reader.ReadByte();
		aasx = reader.ReadByte();
		// BinaryReader.ReadBytes returns a shorter array when the stream ends early, and throws no
		// error. The 12-byte block is kept as raw bytes, and WriteHeader writes back whatever
		// length was actually read.
		aasy = reader.ReadBytes(12);
	}

	/// <summary>
	/// This is the mirror of ReadHeader and follows the same order. htx is the writing counterpart
	/// used for every value that ReadHeader read with htz.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.htx(writer, aaso);
		BinaryHelper.htx(writer, aasp);
		BinaryHelper.htx(writer, aasq);
		BinaryHelper.htx(writer, aasr);
		BinaryHelper.htx(writer, aass);
		BinaryHelper.htx(writer, aast);
		BinaryHelper.htx(writer, aasu);
		writer.Write(aasv);
		writer.Write(aasw);
		writer.Write(aasx);
		// BinaryWriter.Write(byte[]) writes the array with no length prefix. The array therefore
		// has to be 12 bytes long to keep the layout, and it must be non-null, which holds once
		// Deserialize has run.
		writer.Write(aasy);
	}

	/// <summary>
	/// Reads a 26-byte raw block and then one htz value. The standalone htz value aasz sits just
	/// before this block in the stream.
	/// </summary>
	private void ReadShortValues(BinaryReader reader)
	{
		aata = reader.ReadBytes(26);
		aatb = BinaryHelper.htz(reader);
	}

	/// <summary>
	/// Writes the 26 bytes and the htz value in the same order that ReadShortValues reads them.
	/// </summary>
	private void WriteShortValues(BinaryWriter writer)
	{
		writer.Write(aata);
		BinaryHelper.htx(writer, aatb);
	}

	/// <summary>
	/// Reads one value with BinaryHelper.hty, an 8-byte raw block, eight Int32 values and a final
	/// 44-byte raw block, in that order.
	/// </summary>
	private void ReadIntValues(BinaryReader reader)
	{
		aatd = BinaryHelper.hty(reader);
		aate = reader.ReadBytes(8);
		// The eight Int32 fields aatf through aatm are consecutive four-byte values, 32 bytes in
		// all.
		aatf = reader.ReadInt32();
		aatg = reader.ReadInt32();
		aath = reader.ReadInt32();
		aati = reader.ReadInt32();
		aatj = reader.ReadInt32();
		aatk = reader.ReadInt32();
		aatl = reader.ReadInt32();
		aatm = reader.ReadInt32();
		// The trailing 44 bytes are kept unparsed and written back as they are by WriteIntValues.
		aatn = reader.ReadBytes(44);
	}

	/// <summary>
	/// This is the mirror of ReadIntValues. The first value goes through htx, and the rest go
	/// through BinaryWriter in the order they were read.
	/// </summary>
	private void WriteIntValues(BinaryWriter writer)
	{
		BinaryHelper.htx(writer, aatd);
		writer.Write(aate);
		writer.Write(aatf);
		writer.Write(aatg);
		writer.Write(aath);
		writer.Write(aati);
		writer.Write(aatj);
		writer.Write(aatk);
		writer.Write(aatl);
		writer.Write(aatm);
		writer.Write(aatn);
	}

	/// <summary>
	/// Reads the main table, 186 consecutive values from aatp through abas, all read with hty.
	/// Every record has this table, whatever the value of aasp. ShiftOffsets adjusts 44 of these
	/// values and none from the later blocks.
	/// </summary>
	private void ReadOffsetTable(BinaryReader reader)
	{
		// The field order here sets the position of each value in the stream. Changing the order
		// here without making the same change in WriteOffsetTable would swap values on the next
		// save.
		aatp = BinaryHelper.hty(reader);
		aatq = BinaryHelper.hty(reader);
		aatr = BinaryHelper.hty(reader);
		aats = BinaryHelper.hty(reader);
		aatt = BinaryHelper.hty(reader);
		aatu = BinaryHelper.hty(reader);
		aatv = BinaryHelper.hty(reader);
		aatw = BinaryHelper.hty(reader);
		aatx = BinaryHelper.hty(reader);
		aaty = BinaryHelper.hty(reader);
		aatz = BinaryHelper.hty(reader);
		aaua = BinaryHelper.hty(reader);
		aaub = BinaryHelper.hty(reader);
		aauc = BinaryHelper.hty(reader);
		aaud = BinaryHelper.hty(reader);
		aaue = BinaryHelper.hty(reader);
		aauf = BinaryHelper.hty(reader);
		aaug = BinaryHelper.hty(reader);
		aauh = BinaryHelper.hty(reader);
		aaui = BinaryHelper.hty(reader);
		aauj = BinaryHelper.hty(reader);
		aauk = BinaryHelper.hty(reader);
		aaul = BinaryHelper.hty(reader);
		aaum = BinaryHelper.hty(reader);
		aaun = BinaryHelper.hty(reader);
		aauo = BinaryHelper.hty(reader);
		aaup = BinaryHelper.hty(reader);
		aauq = BinaryHelper.hty(reader);
		aaur = BinaryHelper.hty(reader);
		aaus = BinaryHelper.hty(reader);
		aaut = BinaryHelper.hty(reader);
		aauu = BinaryHelper.hty(reader);
		aauv = BinaryHelper.hty(reader);
		aauw = BinaryHelper.hty(reader);
		aaux = BinaryHelper.hty(reader);
		aauy = BinaryHelper.hty(reader);
		aauz = BinaryHelper.hty(reader);
		aava = BinaryHelper.hty(reader);
		aavb = BinaryHelper.hty(reader);
		aavc = BinaryHelper.hty(reader);
		aavd = BinaryHelper.hty(reader);
		aave = BinaryHelper.hty(reader);
		aavf = BinaryHelper.hty(reader);
		aavg = BinaryHelper.hty(reader);
		aavh = BinaryHelper.hty(reader);
		aavi = BinaryHelper.hty(reader);
		aavj = BinaryHelper.hty(reader);
		aavk = BinaryHelper.hty(reader);
		aavl = BinaryHelper.hty(reader);
		aavm = BinaryHelper.hty(reader);
		aavn = BinaryHelper.hty(reader);
		aavo = BinaryHelper.hty(reader);
		aavp = BinaryHelper.hty(reader);
		aavq = BinaryHelper.hty(reader);
		aavr = BinaryHelper.hty(reader);
		aavs = BinaryHelper.hty(reader);
		aavt = BinaryHelper.hty(reader);
		aavu = BinaryHelper.hty(reader);
		aavv = BinaryHelper.hty(reader);
		aavw = BinaryHelper.hty(reader);
		aavx = BinaryHelper.hty(reader);
		aavy = BinaryHelper.hty(reader);
		aavz = BinaryHelper.hty(reader);
		aawa = BinaryHelper.hty(reader);
		aawb = BinaryHelper.hty(reader);
		aawc = BinaryHelper.hty(reader);
		aawd = BinaryHelper.hty(reader);
		aawe = BinaryHelper.hty(reader);
		aawf = BinaryHelper.hty(reader);
		aawg = BinaryHelper.hty(reader);
		aawh = BinaryHelper.hty(reader);
		aawi = BinaryHelper.hty(reader);
		aawj = BinaryHelper.hty(reader);
		aawk = BinaryHelper.hty(reader);
		aawl = BinaryHelper.hty(reader);
		aawm = BinaryHelper.hty(reader);
		aawn = BinaryHelper.hty(reader);
		aawo = BinaryHelper.hty(reader);
		aawp = BinaryHelper.hty(reader);
		aawq = BinaryHelper.hty(reader);
		aawr = BinaryHelper.hty(reader);
		aaws = BinaryHelper.hty(reader);
		aawt = BinaryHelper.hty(reader);
		aawu = BinaryHelper.hty(reader);
		aawv = BinaryHelper.hty(reader);
		aaww = BinaryHelper.hty(reader);
		aawx = BinaryHelper.hty(reader);
		aawy = BinaryHelper.hty(reader);
		aawz = BinaryHelper.hty(reader);
		aaxa = BinaryHelper.hty(reader);
		aaxb = BinaryHelper.hty(reader);
		aaxc = BinaryHelper.hty(reader);
		aaxd = BinaryHelper.hty(reader);
		aaxe = BinaryHelper.hty(reader);
		aaxf = BinaryHelper.hty(reader);
		aaxg = BinaryHelper.hty(reader);
		aaxh = BinaryHelper.hty(reader);
		aaxi = BinaryHelper.hty(reader);
		aaxj = BinaryHelper.hty(reader);
		aaxk = BinaryHelper.hty(reader);
		aaxl = BinaryHelper.hty(reader);
		aaxm = BinaryHelper.hty(reader);
		aaxn = BinaryHelper.hty(reader);
		aaxo = BinaryHelper.hty(reader);
		aaxp = BinaryHelper.hty(reader);
		aaxq = BinaryHelper.hty(reader);
		aaxr = BinaryHelper.hty(reader);
		aaxs = BinaryHelper.hty(reader);
		aaxt = BinaryHelper.hty(reader);
		aaxu = BinaryHelper.hty(reader);
		aaxv = BinaryHelper.hty(reader);
		aaxw = BinaryHelper.hty(reader);
		aaxx = BinaryHelper.hty(reader);
		aaxy = BinaryHelper.hty(reader);
		aaxz = BinaryHelper.hty(reader);
		aaya = BinaryHelper.hty(reader);
		aayb = BinaryHelper.hty(reader);
		aayc = BinaryHelper.hty(reader);
		aayd = BinaryHelper.hty(reader);
		aaye = BinaryHelper.hty(reader);
		aayf = BinaryHelper.hty(reader);
		aayg = BinaryHelper.hty(reader);
		aayh = BinaryHelper.hty(reader);
		aayi = BinaryHelper.hty(reader);
		aayj = BinaryHelper.hty(reader);
		aayk = BinaryHelper.hty(reader);
		aayl = BinaryHelper.hty(reader);
		aaym = BinaryHelper.hty(reader);
		aayn = BinaryHelper.hty(reader);
		aayo = BinaryHelper.hty(reader);
		aayp = BinaryHelper.hty(reader);
		aayq = BinaryHelper.hty(reader);
		aayr = BinaryHelper.hty(reader);
		aays = BinaryHelper.hty(reader);
		aayt = BinaryHelper.hty(reader);
		aayu = BinaryHelper.hty(reader);
		aayv = BinaryHelper.hty(reader);
		aayw = BinaryHelper.hty(reader);
		aayx = BinaryHelper.hty(reader);
		aayy = BinaryHelper.hty(reader);
		aayz = BinaryHelper.hty(reader);
		aaza = BinaryHelper.hty(reader);
		aazb = BinaryHelper.hty(reader);
		aazc = BinaryHelper.hty(reader);
		aazd = BinaryHelper.hty(reader);
		aaze = BinaryHelper.hty(reader);
		aazf = BinaryHelper.hty(reader);
		aazg = BinaryHelper.hty(reader);
		aazh = BinaryHelper.hty(reader);
		aazi = BinaryHelper.hty(reader);
		aazj = BinaryHelper.hty(reader);
		aazk = BinaryHelper.hty(reader);
		aazl = BinaryHelper.hty(reader);
		aazm = BinaryHelper.hty(reader);
		aazn = BinaryHelper.hty(reader);
		aazo = BinaryHelper.hty(reader);
		aazp = BinaryHelper.hty(reader);
		aazq = BinaryHelper.hty(reader);
		aazr = BinaryHelper.hty(reader);
		aazs = BinaryHelper.hty(reader);
		aazt = BinaryHelper.hty(reader);
		aazu = BinaryHelper.hty(reader);
		aazv = BinaryHelper.hty(reader);
		aazw = BinaryHelper.hty(reader);
		aazx = BinaryHelper.hty(reader);
		aazy = BinaryHelper.hty(reader);
		aazz = BinaryHelper.hty(reader);
		abaa = BinaryHelper.hty(reader);
		abab = BinaryHelper.hty(reader);
		abac = BinaryHelper.hty(reader);
		abad = BinaryHelper.hty(reader);
		abae = BinaryHelper.hty(reader);
		abaf = BinaryHelper.hty(reader);
		abag = BinaryHelper.hty(reader);
		abah = BinaryHelper.hty(reader);
		abai = BinaryHelper.hty(reader);
		abaj = BinaryHelper.hty(reader);
		abak = BinaryHelper.hty(reader);
		abal = BinaryHelper.hty(reader);
		abam = BinaryHelper.hty(reader);
		aban = BinaryHelper.hty(reader);
		abao = BinaryHelper.hty(reader);
		abap = BinaryHelper.hty(reader);
		abaq = BinaryHelper.hty(reader);
		abar = BinaryHelper.hty(reader);
		abas = BinaryHelper.hty(reader);
	}

	/// <summary>
	/// Writes the 186 main-table values with htx in the same order that ReadOffsetTable reads them.
	/// </summary>
	private void WriteOffsetTable(BinaryWriter writer)
	{
		BinaryHelper.htx(writer, aatp);
		BinaryHelper.htx(writer, aatq);
		BinaryHelper.htx(writer, aatr);
		BinaryHelper.htx(writer, aats);
		BinaryHelper.htx(writer, aatt);
		BinaryHelper.htx(writer, aatu);
		BinaryHelper.htx(writer, aatv);
		BinaryHelper.htx(writer, aatw);
		BinaryHelper.htx(writer, aatx);
		BinaryHelper.htx(writer, aaty);
		BinaryHelper.htx(writer, aatz);
		BinaryHelper.htx(writer, aaua);
		BinaryHelper.htx(writer, aaub);
		BinaryHelper.htx(writer, aauc);
		BinaryHelper.htx(writer, aaud);
		BinaryHelper.htx(writer, aaue);
		BinaryHelper.htx(writer, aauf);
		BinaryHelper.htx(writer, aaug);
		BinaryHelper.htx(writer, aauh);
		BinaryHelper.htx(writer, aaui);
		BinaryHelper.htx(writer, aauj);
		BinaryHelper.htx(writer, aauk);
		BinaryHelper.htx(writer, aaul);
		BinaryHelper.htx(writer, aaum);
		BinaryHelper.htx(writer, aaun);
		BinaryHelper.htx(writer, aauo);
		BinaryHelper.htx(writer, aaup);
		BinaryHelper.htx(writer, aauq);
		BinaryHelper.htx(writer, aaur);
		BinaryHelper.htx(writer, aaus);
		BinaryHelper.htx(writer, aaut);
		BinaryHelper.htx(writer, aauu);
		BinaryHelper.htx(writer, aauv);
		BinaryHelper.htx(writer, aauw);
		BinaryHelper.htx(writer, aaux);
		BinaryHelper.htx(writer, aauy);
		BinaryHelper.htx(writer, aauz);
		BinaryHelper.htx(writer, aava);
		BinaryHelper.htx(writer, aavb);
		BinaryHelper.htx(writer, aavc);
		BinaryHelper.htx(writer, aavd);
		BinaryHelper.htx(writer, aave);
		BinaryHelper.htx(writer, aavf);
		BinaryHelper.htx(writer, aavg);
		BinaryHelper.htx(writer, aavh);
		BinaryHelper.htx(writer, aavi);
		BinaryHelper.htx(writer, aavj);
		BinaryHelper.htx(writer, aavk);
		BinaryHelper.htx(writer, aavl);
		BinaryHelper.htx(writer, aavm);
		BinaryHelper.htx(writer, aavn);
		BinaryHelper.htx(writer, aavo);
		BinaryHelper.htx(writer, aavp);
		BinaryHelper.htx(writer, aavq);
		BinaryHelper.htx(writer, aavr);
		BinaryHelper.htx(writer, aavs);
		BinaryHelper.htx(writer, aavt);
		BinaryHelper.htx(writer, aavu);
		BinaryHelper.htx(writer, aavv);
		BinaryHelper.htx(writer, aavw);
		BinaryHelper.htx(writer, aavx);
		BinaryHelper.htx(writer, aavy);
		BinaryHelper.htx(writer, aavz);
		BinaryHelper.htx(writer, aawa);
		BinaryHelper.htx(writer, aawb);
		BinaryHelper.htx(writer, aawc);
		BinaryHelper.htx(writer, aawd);
		BinaryHelper.htx(writer, aawe);
		BinaryHelper.htx(writer, aawf);
		BinaryHelper.htx(writer, aawg);
		BinaryHelper.htx(writer, aawh);
		BinaryHelper.htx(writer, aawi);
		BinaryHelper.htx(writer, aawj);
		BinaryHelper.htx(writer, aawk);
		BinaryHelper.htx(writer, aawl);
		BinaryHelper.htx(writer, aawm);
		BinaryHelper.htx(writer, aawn);
		BinaryHelper.htx(writer, aawo);
		BinaryHelper.htx(writer, aawp);
		BinaryHelper.htx(writer, aawq);
		BinaryHelper.htx(writer, aawr);
		BinaryHelper.htx(writer, aaws);
		BinaryHelper.htx(writer, aawt);
		BinaryHelper.htx(writer, aawu);
		BinaryHelper.htx(writer, aawv);
		BinaryHelper.htx(writer, aaww);
		BinaryHelper.htx(writer, aawx);
		BinaryHelper.htx(writer, aawy);
		BinaryHelper.htx(writer, aawz);
		BinaryHelper.htx(writer, aaxa);
		BinaryHelper.htx(writer, aaxb);
		BinaryHelper.htx(writer, aaxc);
		BinaryHelper.htx(writer, aaxd);
		BinaryHelper.htx(writer, aaxe);
		BinaryHelper.htx(writer, aaxf);
		BinaryHelper.htx(writer, aaxg);
		BinaryHelper.htx(writer, aaxh);
		BinaryHelper.htx(writer, aaxi);
		BinaryHelper.htx(writer, aaxj);
		BinaryHelper.htx(writer, aaxk);
		BinaryHelper.htx(writer, aaxl);
		BinaryHelper.htx(writer, aaxm);
		BinaryHelper.htx(writer, aaxn);
		BinaryHelper.htx(writer, aaxo);
		BinaryHelper.htx(writer, aaxp);
		BinaryHelper.htx(writer, aaxq);
		BinaryHelper.htx(writer, aaxr);
		BinaryHelper.htx(writer, aaxs);
		BinaryHelper.htx(writer, aaxt);
		BinaryHelper.htx(writer, aaxu);
		BinaryHelper.htx(writer, aaxv);
		BinaryHelper.htx(writer, aaxw);
		BinaryHelper.htx(writer, aaxx);
		BinaryHelper.htx(writer, aaxy);
		BinaryHelper.htx(writer, aaxz);
		BinaryHelper.htx(writer, aaya);
		BinaryHelper.htx(writer, aayb);
		BinaryHelper.htx(writer, aayc);
		BinaryHelper.htx(writer, aayd);
		BinaryHelper.htx(writer, aaye);
		BinaryHelper.htx(writer, aayf);
		BinaryHelper.htx(writer, aayg);
		BinaryHelper.htx(writer, aayh);
		BinaryHelper.htx(writer, aayi);
		BinaryHelper.htx(writer, aayj);
		BinaryHelper.htx(writer, aayk);
		BinaryHelper.htx(writer, aayl);
		BinaryHelper.htx(writer, aaym);
		BinaryHelper.htx(writer, aayn);
		BinaryHelper.htx(writer, aayo);
		BinaryHelper.htx(writer, aayp);
		BinaryHelper.htx(writer, aayq);
		BinaryHelper.htx(writer, aayr);
		BinaryHelper.htx(writer, aays);
		BinaryHelper.htx(writer, aayt);
		BinaryHelper.htx(writer, aayu);
		BinaryHelper.htx(writer, aayv);
		BinaryHelper.htx(writer, aayw);
		BinaryHelper.htx(writer, aayx);
		BinaryHelper.htx(writer, aayy);
		BinaryHelper.htx(writer, aayz);
		BinaryHelper.htx(writer, aaza);
		BinaryHelper.htx(writer, aazb);
		BinaryHelper.htx(writer, aazc);
		BinaryHelper.htx(writer, aazd);
		BinaryHelper.htx(writer, aaze);
		BinaryHelper.htx(writer, aazf);
		BinaryHelper.htx(writer, aazg);
		BinaryHelper.htx(writer, aazh);
		BinaryHelper.htx(writer, aazi);
		BinaryHelper.htx(writer, aazj);
		BinaryHelper.htx(writer, aazk);
		BinaryHelper.htx(writer, aazl);
		BinaryHelper.htx(writer, aazm);
		BinaryHelper.htx(writer, aazn);
		BinaryHelper.htx(writer, aazo);
		BinaryHelper.htx(writer, aazp);
		BinaryHelper.htx(writer, aazq);
		BinaryHelper.htx(writer, aazr);
		BinaryHelper.htx(writer, aazs);
		BinaryHelper.htx(writer, aazt);
		BinaryHelper.htx(writer, aazu);
		BinaryHelper.htx(writer, aazv);
		BinaryHelper.htx(writer, aazw);
		BinaryHelper.htx(writer, aazx);
		BinaryHelper.htx(writer, aazy);
		BinaryHelper.htx(writer, aazz);
		BinaryHelper.htx(writer, abaa);
		BinaryHelper.htx(writer, abab);
		BinaryHelper.htx(writer, abac);
		BinaryHelper.htx(writer, abad);
		BinaryHelper.htx(writer, abae);
		BinaryHelper.htx(writer, abaf);
		BinaryHelper.htx(writer, abag);
		BinaryHelper.htx(writer, abah);
		BinaryHelper.htx(writer, abai);
		BinaryHelper.htx(writer, abaj);
		BinaryHelper.htx(writer, abak);
		BinaryHelper.htx(writer, abal);
		BinaryHelper.htx(writer, abam);
		BinaryHelper.htx(writer, aban);
		BinaryHelper.htx(writer, abao);
		BinaryHelper.htx(writer, abap);
		BinaryHelper.htx(writer, abaq);
		BinaryHelper.htx(writer, abar);
		BinaryHelper.htx(writer, abas);
	}

	/// <summary>
	/// Reads the first extra block, 30 hty values from abat through abaw. Deserialize reads it only
	/// when aasp is at least 217.
	/// </summary>
	private void ReadOffsetTable2000(BinaryReader reader)
	{
		abat = BinaryHelper.hty(reader);
		abau = BinaryHelper.hty(reader);
		abav = BinaryHelper.hty(reader);
		abaw = BinaryHelper.hty(reader);
		abax = BinaryHelper.hty(reader);
		abay = BinaryHelper.hty(reader);
		abaz = BinaryHelper.hty(reader);
		abba = BinaryHelper.hty(reader);
		abbb = BinaryHelper.hty(reader);
		abbc = BinaryHelper.hty(reader);
		abbd = BinaryHelper.hty(reader);
		abbe = BinaryHelper.hty(reader);
		abbf = BinaryHelper.hty(reader);
		abbg = BinaryHelper.hty(reader);
		abbh = BinaryHelper.hty(reader);
		abbi = BinaryHelper.hty(reader);
		abbj = BinaryHelper.hty(reader);
		abbk = BinaryHelper.hty(reader);
		abbl = BinaryHelper.hty(reader);
		abbm = BinaryHelper.hty(reader);
		abbn = BinaryHelper.hty(reader);
		abbo = BinaryHelper.hty(reader);
		abbp = BinaryHelper.hty(reader);
		abbq = BinaryHelper.hty(reader);
		abbr = BinaryHelper.hty(reader);
		abbs = BinaryHelper.hty(reader);
		abbt = BinaryHelper.hty(reader);
		abbu = BinaryHelper.hty(reader);
		abbv = BinaryHelper.hty(reader);
		abbw = BinaryHelper.hty(reader);
	}

	/// <summary>
	/// Writes the 30 values of the first extra block. Serialize calls it under the same aasp test,
	/// so a record read without this block is also written without it.
	/// </summary>
	private void WriteOffsetTable2000(BinaryWriter writer)
	{
		BinaryHelper.htx(writer, abat);
		BinaryHelper.htx(writer, abau);
		BinaryHelper.htx(writer, abav);
		BinaryHelper.htx(writer, abaw);
		BinaryHelper.htx(writer, abax);
		BinaryHelper.htx(writer, abay);
		BinaryHelper.htx(writer, abaz);
		BinaryHelper.htx(writer, abba);
		BinaryHelper.htx(writer, abbb);
		BinaryHelper.htx(writer, abbc);
		BinaryHelper.htx(writer, abbd);
		BinaryHelper.htx(writer, abbe);
		BinaryHelper.htx(writer, abbf);
		BinaryHelper.htx(writer, abbg);
		BinaryHelper.htx(writer, abbh);
		BinaryHelper.htx(writer, abbi);
		BinaryHelper.htx(writer, abbj);
		BinaryHelper.htx(writer, abbk);
		BinaryHelper.htx(writer, abbl);
		BinaryHelper.htx(writer, abbm);
		BinaryHelper.htx(writer, abbn);
		BinaryHelper.htx(writer, abbo);
		BinaryHelper.htx(writer, abbp);
		BinaryHelper.htx(writer, abbq);
		BinaryHelper.htx(writer, abbr);
		BinaryHelper.htx(writer, abbs);
		BinaryHelper.htx(writer, abbt);
		BinaryHelper.htx(writer, abbu);
		BinaryHelper.htx(writer, abbv);
		BinaryHelper.htx(writer, abbw);
	}

	/// <summary>
	/// Reads the second extra block, 56 hty values from abbx through abea. It is present when aasp
	/// is at least 257.
	/// </summary>
	private void ReadOffsetTable2002(BinaryReader reader)
	{
		abbx = BinaryHelper.hty(reader);
		abby = BinaryHelper.hty(reader);
		abbz = BinaryHelper.hty(reader);
		abca = BinaryHelper.hty(reader);
		abcb = BinaryHelper.hty(reader);
		abcc = BinaryHelper.hty(reader);
		abcd = BinaryHelper.hty(reader);
		abce = BinaryHelper.hty(reader);
		abcf = BinaryHelper.hty(reader);
		abcg = BinaryHelper.hty(reader);
		abch = BinaryHelper.hty(reader);
		abci = BinaryHelper.hty(reader);
		abcj = BinaryHelper.hty(reader);
		abck = BinaryHelper.hty(reader);
		abcl = BinaryHelper.hty(reader);
		abcm = BinaryHelper.hty(reader);
		abcn = BinaryHelper.hty(reader);
		abco = BinaryHelper.hty(reader);
		abcp = BinaryHelper.hty(reader);
		abcq = BinaryHelper.hty(reader);
		abcr = BinaryHelper.hty(reader);
		abcs = BinaryHelper.hty(reader);
		abct = BinaryHelper.hty(reader);
		abcu = BinaryHelper.hty(reader);
		abcv = BinaryHelper.hty(reader);
		abcw = BinaryHelper.hty(reader);
		abcx = BinaryHelper.hty(reader);
		abcy = BinaryHelper.hty(reader);
		abcz = BinaryHelper.hty(reader);
		abda = BinaryHelper.hty(reader);
		abdb = BinaryHelper.hty(reader);
		abdc = BinaryHelper.hty(reader);
		abdd = BinaryHelper.hty(reader);
		abde = BinaryHelper.hty(reader);
		abdf = BinaryHelper.hty(reader);
		abdg = BinaryHelper.hty(reader);
		abdh = BinaryHelper.hty(reader);
		abdi = BinaryHelper.hty(reader);
		abdj = BinaryHelper.hty(reader);
		abdk = BinaryHelper.hty(reader);
		abdl = BinaryHelper.hty(reader);
		abdm = BinaryHelper.hty(reader);
		abdn = BinaryHelper.hty(reader);
		abdo = BinaryHelper.hty(reader);
		abdp = BinaryHelper.hty(reader);
		abdq = BinaryHelper.hty(reader);
		abdr = BinaryHelper.hty(reader);
		abds = BinaryHelper.hty(reader);
		abdt = BinaryHelper.hty(reader);
		abdu = BinaryHelper.hty(reader);
		abdv = BinaryHelper.hty(reader);
		abdw = BinaryHelper.hty(reader);
		abdx = BinaryHelper.hty(reader);
		abdy = BinaryHelper.hty(reader);
		abdz = BinaryHelper.hty(reader);
		abea = BinaryHelper.hty(reader);
	}

	/// <summary>
	/// Writes the 56 values of the second extra block in the order they were read.
	/// </summary>
	private void WriteOffsetTable2002(BinaryWriter writer)
	{
		BinaryHelper.htx(writer, abbx);
		BinaryHelper.htx(writer, abby);
		BinaryHelper.htx(writer, abbz);
		BinaryHelper.htx(writer, abca);
		BinaryHelper.htx(writer, abcb);
		BinaryHelper.htx(writer, abcc);
		BinaryHelper.htx(writer, abcd);
		BinaryHelper.htx(writer, abce);
		BinaryHelper.htx(writer, abcf);
		BinaryHelper.htx(writer, abcg);
		BinaryHelper.htx(writer, abch);
		BinaryHelper.htx(writer, abci);
		BinaryHelper.htx(writer, abcj);
		BinaryHelper.htx(writer, abck);
		BinaryHelper.htx(writer, abcl);
		BinaryHelper.htx(writer, abcm);
		BinaryHelper.htx(writer, abcn);
		BinaryHelper.htx(writer, abco);
		BinaryHelper.htx(writer, abcp);
		BinaryHelper.htx(writer, abcq);
		BinaryHelper.htx(writer, abcr);
		BinaryHelper.htx(writer, abcs);
		BinaryHelper.htx(writer, abct);
		BinaryHelper.htx(writer, abcu);
		BinaryHelper.htx(writer, abcv);
		BinaryHelper.htx(writer, abcw);
		BinaryHelper.htx(writer, abcx);
		BinaryHelper.htx(writer, abcy);
		BinaryHelper.htx(writer, abcz);
		BinaryHelper.htx(writer, abda);
		BinaryHelper.htx(writer, abdb);
		BinaryHelper.htx(writer, abdc);
		BinaryHelper.htx(writer, abdd);
		BinaryHelper.htx(writer, abde);
		BinaryHelper.htx(writer, abdf);
		BinaryHelper.htx(writer, abdg);
		BinaryHelper.htx(writer, abdh);
		BinaryHelper.htx(writer, abdi);
		BinaryHelper.htx(writer, abdj);
		BinaryHelper.htx(writer, abdk);
		BinaryHelper.htx(writer, abdl);
		BinaryHelper.htx(writer, abdm);
		BinaryHelper.htx(writer, abdn);
		BinaryHelper.htx(writer, abdo);
		BinaryHelper.htx(writer, abdp);
		BinaryHelper.htx(writer, abdq);
		BinaryHelper.htx(writer, abdr);
		BinaryHelper.htx(writer, abds);
		BinaryHelper.htx(writer, abdt);
		BinaryHelper.htx(writer, abdu);
		BinaryHelper.htx(writer, abdv);
		BinaryHelper.htx(writer, abdw);
		BinaryHelper.htx(writer, abdx);
		BinaryHelper.htx(writer, abdy);
		BinaryHelper.htx(writer, abdz);
		BinaryHelper.htx(writer, abea);
	}

	/// <summary>
	/// Reads the third extra block, 56 hty values from abeb through abge. It is present when aasp
	/// is at least 268.
	/// </summary>
	private void ReadOffsetTable2003(BinaryReader reader)
	{
		abeb = BinaryHelper.hty(reader);
		abec = BinaryHelper.hty(reader);
		abed = BinaryHelper.hty(reader);
		abee = BinaryHelper.hty(reader);
		abef = BinaryHelper.hty(reader);
		abeg = BinaryHelper.hty(reader);
		abeh = BinaryHelper.hty(reader);
		abei = BinaryHelper.hty(reader);
		abej = BinaryHelper.hty(reader);
		abek = BinaryHelper.hty(reader);
		abel = BinaryHelper.hty(reader);
		abem = BinaryHelper.hty(reader);
		aben = BinaryHelper.hty(reader);
		abeo = BinaryHelper.hty(reader);
		abep = BinaryHelper.hty(reader);
		abeq = BinaryHelper.hty(reader);
		aber = BinaryHelper.hty(reader);
		abes = BinaryHelper.hty(reader);
		abet = BinaryHelper.hty(reader);
		abeu = BinaryHelper.hty(reader);
		abev = BinaryHelper.hty(reader);
		abew = BinaryHelper.hty(reader);
		abex = BinaryHelper.hty(reader);
		abey = BinaryHelper.hty(reader);
		abez = BinaryHelper.hty(reader);
		abfa = BinaryHelper.hty(reader);
		abfb = BinaryHelper.hty(reader);
		abfc = BinaryHelper.hty(reader);
		abfd = BinaryHelper.hty(reader);
		abfe = BinaryHelper.hty(reader);
		abff = BinaryHelper.hty(reader);
		abfg = BinaryHelper.hty(reader);
		abfh = BinaryHelper.hty(reader);
		abfi = BinaryHelper.hty(reader);
		abfj = BinaryHelper.hty(reader);
		abfk = BinaryHelper.hty(reader);
		abfl = BinaryHelper.hty(reader);
		abfm = BinaryHelper.hty(reader);
		abfn = BinaryHelper.hty(reader);
		abfo = BinaryHelper.hty(reader);
		abfp = BinaryHelper.hty(reader);
		abfq = BinaryHelper.hty(reader);
		abfr = BinaryHelper.hty(reader);
		abfs = BinaryHelper.hty(reader);
		abft = BinaryHelper.hty(reader);
		abfu = BinaryHelper.hty(reader);
		abfv = BinaryHelper.hty(reader);
		abfw = BinaryHelper.hty(reader);
		abfx = BinaryHelper.hty(reader);
		abfy = BinaryHelper.hty(reader);
		abfz = BinaryHelper.hty(reader);
		abga = BinaryHelper.hty(reader);
		abgb = BinaryHelper.hty(reader);
		abgc = BinaryHelper.hty(reader);
		abgd = BinaryHelper.hty(reader);
		abge = BinaryHelper.hty(reader);
	}

	/// <summary>
	/// Writes the 56 values of the third extra block in the order they were read.
	/// </summary>
	private void WriteOffsetTable2003(BinaryWriter writer)
	{
		BinaryHelper.htx(writer, abeb);
		BinaryHelper.htx(writer, abec);
		BinaryHelper.htx(writer, abed);
		BinaryHelper.htx(writer, abee);
		BinaryHelper.htx(writer, abef);
		BinaryHelper.htx(writer, abeg);
		BinaryHelper.htx(writer, abeh);
		BinaryHelper.htx(writer, abei);
		BinaryHelper.htx(writer, abej);
		BinaryHelper.htx(writer, abek);
		BinaryHelper.htx(writer, abel);
		BinaryHelper.htx(writer, abem);
		BinaryHelper.htx(writer, aben);
		BinaryHelper.htx(writer, abeo);
		BinaryHelper.htx(writer, abep);
		BinaryHelper.htx(writer, abeq);
		BinaryHelper.htx(writer, aber);
		BinaryHelper.htx(writer, abes);
		BinaryHelper.htx(writer, abet);
		BinaryHelper.htx(writer, abeu);
		BinaryHelper.htx(writer, abev);
		BinaryHelper.htx(writer, abew);
		BinaryHelper.htx(writer, abex);
		BinaryHelper.htx(writer, abey);
		BinaryHelper.htx(writer, abez);
		BinaryHelper.htx(writer, abfa);
		BinaryHelper.htx(writer, abfb);
		BinaryHelper.htx(writer, abfc);
		BinaryHelper.htx(writer, abfd);
		BinaryHelper.htx(writer, abfe);
		BinaryHelper.htx(writer, abff);
		BinaryHelper.htx(writer, abfg);
		BinaryHelper.htx(writer, abfh);
		BinaryHelper.htx(writer, abfi);
		BinaryHelper.htx(writer, abfj);
		BinaryHelper.htx(writer, abfk);
		BinaryHelper.htx(writer, abfl);
		BinaryHelper.htx(writer, abfm);
		BinaryHelper.htx(writer, abfn);
		BinaryHelper.htx(writer, abfo);
		BinaryHelper.htx(writer, abfp);
		BinaryHelper.htx(writer, abfq);
		BinaryHelper.htx(writer, abfr);
		BinaryHelper.htx(writer, abfs);
		BinaryHelper.htx(writer, abft);
		BinaryHelper.htx(writer, abfu);
		BinaryHelper.htx(writer, abfv);
		BinaryHelper.htx(writer, abfw);
		BinaryHelper.htx(writer, abfx);
		BinaryHelper.htx(writer, abfy);
		BinaryHelper.htx(writer, abfz);
		BinaryHelper.htx(writer, abga);
		BinaryHelper.htx(writer, abgb);
		BinaryHelper.htx(writer, abgc);
		BinaryHelper.htx(writer, abgd);
		BinaryHelper.htx(writer, abge);
	}

	/// <summary>
	/// Reads the last extra block as 152 raw bytes without parsing them. It is present when aasp is
	/// at least 274.
	/// </summary>
	private void ReadOffsetTable2007(BinaryReader reader)
	{
		abgf = reader.ReadBytes(152);
	}

	private void WriteOffsetTable2007(BinaryWriter writer)
	{
		// The array is written as it is, so it must be the 152 bytes read earlier, or a
		// replacement of the same length, to keep the record size.
		writer.Write(abgf);
	}

	/// <summary>
	/// Parses the whole record in stream order. It runs the three fixed sections, each followed by
	/// a standalone htz value, then the main table, then the extra blocks that aasp allows. The
	/// reader must start exactly at the first header byte, because no step checks a marker or a
	/// length.
	/// </summary>
	protected override void Deserialize(BinaryReader reader)
	{
		ReadHeader(reader);
		// aasz sits between the header and the short-value block and is read on its own rather
		// than inside either helper.
		aasz = BinaryHelper.htz(reader);
		ReadShortValues(reader);
		// aatc sits between the short-value block and the int block.
		aatc = BinaryHelper.htz(reader);
		ReadIntValues(reader);
		// aato is the last standalone value before the main table.
		aato = BinaryHelper.htz(reader);
		ReadOffsetTable(reader);
		// The four checks are independent, and their limits rise as they go, so together they read
		// a prefix of the four blocks. For example, aasp = 260 reads the 217 and 257 blocks but
		// not the 268 or 274 blocks. aasp = 274 or higher reads all four, and anything below 217
		// reads none.
		if (aasp >= 217)
		{
			ReadOffsetTable2000(reader);
		}
		// This test uses aasp as it was read in ReadHeader above. It works only because the header
		// is parsed before any optional block.
		if (aasp >= 257)
		{
			ReadOffsetTable2002(reader);
		}
		if (aasp >= 268)
		{
			ReadOffsetTable2003(reader);
		}
		// This is the highest limit. It adds the 152 raw bytes at the very end of the record.
		if (aasp >= 274)
		{
			ReadOffsetTable2007(reader);
		}
	}

	/// <summary>
	/// Writes the record in exactly the order that Deserialize reads it. The extra blocks are
	/// chosen from the current aasp, not from the value that was loaded. If aasp is raised, for
	/// example from 217 to 257, the 56 values of the second block are written from whatever those
	/// fields hold at that moment.
	/// </summary>
	protected override void Serialize(BinaryWriter writer)
	{
		// The header goes first, and it includes aasp, so a later reader sees the same value that
		// chooses the blocks below.
		WriteHeader(writer);
		BinaryHelper.htx(writer, aasz);
		WriteShortValues(writer);
		BinaryHelper.htx(writer, aatc);
		WriteIntValues(writer);
		BinaryHelper.htx(writer, aato);
		WriteOffsetTable(writer);
		// These limits must stay identical to those in Deserialize. If they differ, a saved record
		// would not parse back to the same fields.
		if (aasp >= 217)
		{
			WriteOffsetTable2000(writer);
		}
		if (aasp >= 257)
		{
			WriteOffsetTable2002(writer);
		}
		if (aasp >= 268)
		{
			WriteOffsetTable2003(writer);
		}
		if (aasp >= 274)
		{
			WriteOffsetTable2007(writer);
		}
	}

	/// <summary>
	/// Moves stored positions after bytes are inserted or removed in the stream that these values
	/// point into. Each of the 44 listed main-table values that is strictly greater than position
	/// has delta added to it, and the rest stay unchanged. For example, with position 1000 and
	/// delta 64, a value of 1500 becomes 1564 while a value of 1000 or 800 stays as it is. A
	/// negative delta moves the later values back by the same amount.
	/// </summary>
	public void ShiftOffsets(long position, long delta)
	{
		// The comparison is strict, so a value that equals position is treated as lying before the
		// change and is not moved.
		if (aaup > position)
		{
			aaup += delta;
		}
		if (aaxl > position)
		{
			aaxl += delta;
		}
		if (aavb > position)
		{
			aavb += delta;
		}
		if (aaxh > position)
		{
			aaxh += delta;
		}
		if (aauz > position)
		{
			aauz += delta;
		}
		if (aaux > position)
		{
			aaux += delta;
		}
		if (aayd > position)
		{
			aayd += delta;
		}
		if (aavd > position)
		{
			aavd += delta;
		}
		if (aauv > position)
		{
			aauv += delta;
		}
		if (aaxz > position)
		{
			aaxz += delta;
		}
		// The list is not in field order, and the order does not matter. Each test reads and
		// writes only its own field, so no update affects another.
		if (abad > position)
		{
			abad += delta;
		}
		if (aawv > position)
		{
			aawv += delta;
		}
		if (aawx > position)
		{
			aawx += delta;
		}
		if (aavh > position)
		{
			aavh += delta;
		}
		if (aavj > position)
		{
			aavj += delta;
		}
		if (aaxv > position)
		{
			aaxv += delta;
		}
		if (aawt > position)
		{
			aawt += delta;
		}
		if (aawr > position)
		{
			aawr += delta;
		}
		if (aawl > position)
		{
			aawl += delta;
		}
		if (aavf > position)
		{
			aavf += delta;
		}
		if (aayx > position)
		{
			aayx += delta;
		}
		if (aayj > position)
		{
			aayj += delta;
		}
		if (aaxt > position)
		{
			aaxt += delta;
		}
		if (aazh > position)
		{
			aazh += delta;
		}
		if (abab > position)
		{
			abab += delta;
		}
		if (aaxr > position)
		{
			aaxr += delta;
		}
		if (aaxp > position)
		{
			aaxp += delta;
		}
		if (aazd > position)
		{
			aazd += delta;
		}
		if (abap > position)
		{
			abap += delta;
		}
		if (aavl > position)
		{
			aavl += delta;
		}
		if (aayz > position)
		{
			aayz += delta;
		}
		if (aayf > position)
		{
			aayf += delta;
		}
		if (aavr > position)
		{
			aavr += delta;
		}
		if (aavv > position)
		{
			aavv += delta;
		}
		if (aavt > position)
		{
			aavt += delta;
		}
		if (aavp > position)
		{
			aavp += delta;
		}
		if (aavx > position)
		{
			aavx += delta;
		}
		if (aawd > position)
		{
			aawd += delta;
		}
		if (aawz > position)
		{
			aawz += delta;
		}
		if (aaxn > position)
		{
			aaxn += delta;
		}
		if (aaut > position)
		{
			aaut += delta;
		}
		if (aavz > position)
		{
			aavz += delta;
		}
		if (aawb > position)
		{
			aawb += delta;
		}
		if (aavn > position)
		{
			// This is the last of the 44 adjusted fields. Values not named in this method,
			// including every value in the extra blocks, keep their numbers whatever the shift.
			aavn += delta;
		}
	}

	/// <summary>
	/// The constructor body assigns nothing, so the fields keep their default values until
	/// Deserialize fills them.
	/// </summary>
	public StreamSection()
	{
	}
}
