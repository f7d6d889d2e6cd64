/*
 * Reads and writes one fixed-layout binary record body field by field, and moves 44 of its values
 * by a delta when they lie past a given position. ReadBody and WriteBody run the same sequence.
 * First comes a header, then three single values placed between three fixed blocks, then a base
 * group of 186 values, then up to four extra groups chosen by eri, which the header supplies. Each
 * Read helper has a Write twin that visits the same fields in the same order, so a record that is
 * read and then written keeps its layout only while the two lists stay in step. ExtendedFlag
 * exposes one bit of erm, and ApplyDelta adjusts base-group values against a position.
 */
using System.IO;

/// <summary>
/// The layout is set purely by the order of calls: nothing here seeks, skips or reads a tag, so
/// each field's place in the stream depends on every field read before it.
/// </summary>
internal class SaveRecord : RecordBase2
{
	/// <summary>
	/// Reads and writes only the 512 bit (0x200) of erm and leaves the other bits alone. For
	/// example, with erm = 513 (0x201) the getter returns true, setting false leaves 1, and setting
	/// true again restores 513.
	/// </summary>
	public bool ExtendedFlag
	{
		get
		{
			// With a single-bit mask, comparing the masked value to 512 gives the same answer as
			// testing it against zero.
			return (erm & 512) == 512;
		}
		set
		{
			if (value)
			{
				// OR-ing is idempotent, so setting true when the bit is already on leaves erm
				// unchanged.
				erm |= 512;
			}
			else
			{
				// 65023 is 0xFDFF: every bit of the low 16 except 512. The AND therefore clears
				// just that bit and keeps the other low bits, for example 0x0A05 becomes 0x0805.
				erm &= 65023;
			}
		}
	}

	/// <summary>
	/// Reads seven values through BinaryHelper.ddd, then one little-endian Int32, two single bytes
	/// and a 12-byte block. eri, the second value, is what ReadBody later tests to decide which
	/// extra groups exist, so this method must run before any of those groups are read.
	/// </summary>
	private void ReadHeader(BinaryReader reader)
	{
		erh = BinaryHelper.ddd(reader);
		eri = BinaryHelper.ddd(reader);
		erj = BinaryHelper.ddd(reader);
		erk = BinaryHelper.ddd(reader);
		erl = BinaryHelper.ddd(reader);
		erm = BinaryHelper.ddd(reader);
		ern = BinaryHelper.ddd(reader);
		// ReadInt32 and ReadByte throw EndOfStreamException when the stream runs out in the middle
		// of a header.
		ero = reader.ReadInt32();
		erp = reader.ReadByte();
		erq = reader.ReadByte();
		// ReadBytes does not throw at end of stream. It returns however many bytes remain, so a
		// truncated header leaves err shorter than 12.
		err = reader.ReadBytes(12);
	}

	/// <summary>
	/// Must emit exactly the fields ReadHeader consumes, in the same order. Otherwise every later
	/// field in the body is written at a shifted position.
	/// </summary>
	private void WriteHeader(BinaryWriter writer)
	{
		BinaryHelper.ddb(writer, erh);
		BinaryHelper.ddb(writer, eri);
		BinaryHelper.ddb(writer, erj);
		BinaryHelper.ddb(writer, erk);
		BinaryHelper.ddb(writer, erl);
		BinaryHelper.ddb(writer, erm);
		BinaryHelper.ddb(writer, ern);
		writer.Write(ero);
		writer.Write(erp);
		writer.Write(erq);
		// BinaryWriter.Write(byte[]) writes the whole array, so err controls its own width. An
		// array of any length other than 12 moves everything after it.
		writer.Write(err);
	}

	/// <summary>
	/// Reads a 26-byte block followed by one ddd value. ReadBody places ert just before this pair
	/// and erw just after it.
	/// </summary>
	private void ReadShortValues(BinaryReader reader)
	{
		eru = reader.ReadBytes(26);
		erv = BinaryHelper.ddd(reader);
	}

	private void WriteShortValues(BinaryWriter writer)
	{
		// Like err, eru is written at its current length, so the 26-byte slot only holds if the
		// array still has 26 entries.
		writer.Write(eru);
		BinaryHelper.ddb(writer, erv);
	}

	/// <summary>
	/// Reads one ddc value, an 8-byte block, eight Int32 fields (erz through esg) and a 44-byte
	/// block. That is 84 fixed bytes plus whatever ddc consumes.
	/// </summary>
	private void ReadLongValues(BinaryReader reader)
	{
		erx = BinaryHelper.ddc(reader);
		ery = reader.ReadBytes(8);
		// The eight Int32 reads are 4 bytes each, little-endian as BinaryReader defines, 32 bytes
		// in total.
		erz = reader.ReadInt32();
		esa = reader.ReadInt32();
		esb = reader.ReadInt32();
		esc = reader.ReadInt32();
		esd = reader.ReadInt32();
		ese = reader.ReadInt32();
		esf = reader.ReadInt32();
		esg = reader.ReadInt32();
		esh = reader.ReadBytes(44);
	}

	/// <summary>
	/// Mirrors ReadLongValues field for field. The two byte arrays are written at their current
	/// lengths, 8 and 44 after a normal read.
	/// </summary>
	private void WriteLongValues(BinaryWriter writer)
	{
		BinaryHelper.ddb(writer, erx);
		writer.Write(ery);
		writer.Write(erz);
		writer.Write(esa);
		writer.Write(esb);
		writer.Write(esc);
		writer.Write(esd);
		writer.Write(ese);
		writer.Write(esf);
		writer.Write(esg);
		writer.Write(esh);
	}

	/// <summary>
	/// Reads 186 values, all through ddc, and the order of these calls is the on-disk order.
	/// ApplyDelta later adjusts 44 of them.
	/// </summary>
	private void ReadBaseOffsets(BinaryReader reader)
	{
		esj = BinaryHelper.ddc(reader);
		esk = BinaryHelper.ddc(reader);
		esl = BinaryHelper.ddc(reader);
		esm = BinaryHelper.ddc(reader);
		esn = BinaryHelper.ddc(reader);
		eso = BinaryHelper.ddc(reader);
		esp = BinaryHelper.ddc(reader);
		esq = BinaryHelper.ddc(reader);
		esr = BinaryHelper.ddc(reader);
		ess = BinaryHelper.ddc(reader);
		est = BinaryHelper.ddc(reader);
		esu = BinaryHelper.ddc(reader);
		esv = BinaryHelper.ddc(reader);
		esw = BinaryHelper.ddc(reader);
		esx = BinaryHelper.ddc(reader);
		esy = BinaryHelper.ddc(reader);
		esz = BinaryHelper.ddc(reader);
		eta = BinaryHelper.ddc(reader);
		etb = BinaryHelper.ddc(reader);
		etc = BinaryHelper.ddc(reader);
		etd = BinaryHelper.ddc(reader);
		etf = BinaryHelper.ddc(reader);
		etg = BinaryHelper.ddc(reader);
		eth = BinaryHelper.ddc(reader);
		eti = BinaryHelper.ddc(reader);
		etj = BinaryHelper.ddc(reader);
		etk = BinaryHelper.ddc(reader);
		etl = BinaryHelper.ddc(reader);
		etm = BinaryHelper.ddc(reader);
		etn = BinaryHelper.ddc(reader);
		eto = BinaryHelper.ddc(reader);
		etp = BinaryHelper.ddc(reader);
		etq = BinaryHelper.ddc(reader);
		etr = BinaryHelper.ddc(reader);
		ets = BinaryHelper.ddc(reader);
		ett = BinaryHelper.ddc(reader);
		etu = BinaryHelper.ddc(reader);
		etv = BinaryHelper.ddc(reader);
		etw = BinaryHelper.ddc(reader);
		etx = BinaryHelper.ddc(reader);
		ety = BinaryHelper.ddc(reader);
		etz = BinaryHelper.ddc(reader);
		eua = BinaryHelper.ddc(reader);
		eub = BinaryHelper.ddc(reader);
		euc = BinaryHelper.ddc(reader);
		eud = BinaryHelper.ddc(reader);
		eue = BinaryHelper.ddc(reader);
		euf = BinaryHelper.ddc(reader);
		eug = BinaryHelper.ddc(reader);
		euh = BinaryHelper.ddc(reader);
		eui = BinaryHelper.ddc(reader);
		euj = BinaryHelper.ddc(reader);
		euk = BinaryHelper.ddc(reader);
		eul = BinaryHelper.ddc(reader);
		eum = BinaryHelper.ddc(reader);
		eun = BinaryHelper.ddc(reader);
		euo = BinaryHelper.ddc(reader);
		eup = BinaryHelper.ddc(reader);
		euq = BinaryHelper.ddc(reader);
		eur = BinaryHelper.ddc(reader);
		eus = BinaryHelper.ddc(reader);
		eut = BinaryHelper.ddc(reader);
		euu = BinaryHelper.ddc(reader);
		euv = BinaryHelper.ddc(reader);
		euw = BinaryHelper.ddc(reader);
		eux = BinaryHelper.ddc(reader);
		euy = BinaryHelper.ddc(reader);
		euz = BinaryHelper.ddc(reader);
		eva = BinaryHelper.ddc(reader);
		evb = BinaryHelper.ddc(reader);
		evc = BinaryHelper.ddc(reader);
		evd = BinaryHelper.ddc(reader);
		eve = BinaryHelper.ddc(reader);
		evf = BinaryHelper.ddc(reader);
		evg = BinaryHelper.ddc(reader);
		evh = BinaryHelper.ddc(reader);
		evi = BinaryHelper.ddc(reader);
		evj = BinaryHelper.ddc(reader);
		evk = BinaryHelper.ddc(reader);
		evl = BinaryHelper.ddc(reader);
		evm = BinaryHelper.ddc(reader);
		evn = BinaryHelper.ddc(reader);
		evo = BinaryHelper.ddc(reader);
		evp = BinaryHelper.ddc(reader);
		evq = BinaryHelper.ddc(reader);
		// Only the position of a line in this list matters to the format. Inserting, removing or
		// swapping an entry changes where every following value is read from.
		evr = BinaryHelper.ddc(reader);
		evs = BinaryHelper.ddc(reader);
		evt = BinaryHelper.ddc(reader);
		evu = BinaryHelper.ddc(reader);
		evv = BinaryHelper.ddc(reader);
		evw = BinaryHelper.ddc(reader);
		evx = BinaryHelper.ddc(reader);
		evy = BinaryHelper.ddc(reader);
		evz = BinaryHelper.ddc(reader);
		ewa = BinaryHelper.ddc(reader);
		ewb = BinaryHelper.ddc(reader);
		ewc = BinaryHelper.ddc(reader);
		ewd = BinaryHelper.ddc(reader);
		ewe = BinaryHelper.ddc(reader);
		ewf = BinaryHelper.ddc(reader);
		ewg = BinaryHelper.ddc(reader);
		ewh = BinaryHelper.ddc(reader);
		ewi = BinaryHelper.ddc(reader);
		ewj = BinaryHelper.ddc(reader);
		ewk = BinaryHelper.ddc(reader);
		ewl = BinaryHelper.ddc(reader);
		ewm = BinaryHelper.ddc(reader);
		ewn = BinaryHelper.ddc(reader);
		ewo = BinaryHelper.ddc(reader);
		ewp = BinaryHelper.ddc(reader);
		ewq = BinaryHelper.ddc(reader);
		ewr = BinaryHelper.ddc(reader);
		ews = BinaryHelper.ddc(reader);
		ewt = BinaryHelper.ddc(reader);
		ewu = BinaryHelper.ddc(reader);
		ewv = BinaryHelper.ddc(reader);
		eww = BinaryHelper.ddc(reader);
		ewx = BinaryHelper.ddc(reader);
		ewy = BinaryHelper.ddc(reader);
		ewz = BinaryHelper.ddc(reader);
		exa = BinaryHelper.ddc(reader);
		exb = BinaryHelper.ddc(reader);
		exc = BinaryHelper.ddc(reader);
		exd = BinaryHelper.ddc(reader);
		exe = BinaryHelper.ddc(reader);
		exf = BinaryHelper.ddc(reader);
		exg = BinaryHelper.ddc(reader);
		exh = BinaryHelper.ddc(reader);
		exi = BinaryHelper.ddc(reader);
		exj = BinaryHelper.ddc(reader);
		exk = BinaryHelper.ddc(reader);
		exl = BinaryHelper.ddc(reader);
		exm = BinaryHelper.ddc(reader);
		exn = BinaryHelper.ddc(reader);
		exo = BinaryHelper.ddc(reader);
		exq = BinaryHelper.ddc(reader);
		exr = BinaryHelper.ddc(reader);
		exs = BinaryHelper.ddc(reader);
		ext = BinaryHelper.ddc(reader);
		exu = BinaryHelper.ddc(reader);
		exv = BinaryHelper.ddc(reader);
		exw = BinaryHelper.ddc(reader);
		exx = BinaryHelper.ddc(reader);
		exy = BinaryHelper.ddc(reader);
		exz = BinaryHelper.ddc(reader);
		eya = BinaryHelper.ddc(reader);
		eyb = BinaryHelper.ddc(reader);
		eyc = BinaryHelper.ddc(reader);
		eyd = BinaryHelper.ddc(reader);
		eye = BinaryHelper.ddc(reader);
		eyf = BinaryHelper.ddc(reader);
		eyg = BinaryHelper.ddc(reader);
		eyh = BinaryHelper.ddc(reader);
		eyi = BinaryHelper.ddc(reader);
		eyj = BinaryHelper.ddc(reader);
		eyk = BinaryHelper.ddc(reader);
		eyl = BinaryHelper.ddc(reader);
		eym = BinaryHelper.ddc(reader);
		eyn = BinaryHelper.ddc(reader);
		eyo = BinaryHelper.ddc(reader);
		eyp = BinaryHelper.ddc(reader);
		eyq = BinaryHelper.ddc(reader);
		eyr = BinaryHelper.ddc(reader);
		eys = BinaryHelper.ddc(reader);
		eyt = BinaryHelper.ddc(reader);
		eyu = BinaryHelper.ddc(reader);
		eyv = BinaryHelper.ddc(reader);
		eyw = BinaryHelper.ddc(reader);
		eyx = BinaryHelper.ddc(reader);
		eyy = BinaryHelper.ddc(reader);
		eyz = BinaryHelper.ddc(reader);
		eza = BinaryHelper.ddc(reader);
		ezb = BinaryHelper.ddc(reader);
		ezc = BinaryHelper.ddc(reader);
		ezd = BinaryHelper.ddc(reader);
		eze = BinaryHelper.ddc(reader);
		ezf = BinaryHelper.ddc(reader);
		ezg = BinaryHelper.ddc(reader);
		ezh = BinaryHelper.ddc(reader);
		ezi = BinaryHelper.ddc(reader);
		ezj = BinaryHelper.ddc(reader);
		ezk = BinaryHelper.ddc(reader);
		ezl = BinaryHelper.ddc(reader);
		ezm = BinaryHelper.ddc(reader);
		ezn = BinaryHelper.ddc(reader);
		ezo = BinaryHelper.ddc(reader);
	}

	/// <summary>
	/// Must name the same 186 fields in the same order as ReadBaseOffsets. A field added to one
	/// list and not the other misaligns every value after it, including all the version-gated
	/// groups.
	/// </summary>
	private void WriteBaseOffsets(BinaryWriter writer)
	{
		BinaryHelper.ddb(writer, esj);
		BinaryHelper.ddb(writer, esk);
		BinaryHelper.ddb(writer, esl);
		BinaryHelper.ddb(writer, esm);
		BinaryHelper.ddb(writer, esn);
		BinaryHelper.ddb(writer, eso);
		BinaryHelper.ddb(writer, esp);
		BinaryHelper.ddb(writer, esq);
		BinaryHelper.ddb(writer, esr);
		BinaryHelper.ddb(writer, ess);
		BinaryHelper.ddb(writer, est);
		BinaryHelper.ddb(writer, esu);
		BinaryHelper.ddb(writer, esv);
		BinaryHelper.ddb(writer, esw);
		BinaryHelper.ddb(writer, esx);
		BinaryHelper.ddb(writer, esy);
		BinaryHelper.ddb(writer, esz);
		BinaryHelper.ddb(writer, eta);
		BinaryHelper.ddb(writer, etb);
		BinaryHelper.ddb(writer, etc);
		BinaryHelper.ddb(writer, etd);
		BinaryHelper.ddb(writer, etf);
		BinaryHelper.ddb(writer, etg);
		BinaryHelper.ddb(writer, eth);
		BinaryHelper.ddb(writer, eti);
		BinaryHelper.ddb(writer, etj);
		BinaryHelper.ddb(writer, etk);
		BinaryHelper.ddb(writer, etl);
		BinaryHelper.ddb(writer, etm);
		BinaryHelper.ddb(writer, etn);
		BinaryHelper.ddb(writer, eto);
		BinaryHelper.ddb(writer, etp);
		BinaryHelper.ddb(writer, etq);
		BinaryHelper.ddb(writer, etr);
		BinaryHelper.ddb(writer, ets);
		BinaryHelper.ddb(writer, ett);
		BinaryHelper.ddb(writer, etu);
		BinaryHelper.ddb(writer, etv);
		BinaryHelper.ddb(writer, etw);
		BinaryHelper.ddb(writer, etx);
		BinaryHelper.ddb(writer, ety);
		BinaryHelper.ddb(writer, etz);
		BinaryHelper.ddb(writer, eua);
		BinaryHelper.ddb(writer, eub);
		BinaryHelper.ddb(writer, euc);
		BinaryHelper.ddb(writer, eud);
		BinaryHelper.ddb(writer, eue);
		BinaryHelper.ddb(writer, euf);
		BinaryHelper.ddb(writer, eug);
		BinaryHelper.ddb(writer, euh);
		BinaryHelper.ddb(writer, eui);
		BinaryHelper.ddb(writer, euj);
		BinaryHelper.ddb(writer, euk);
		BinaryHelper.ddb(writer, eul);
		BinaryHelper.ddb(writer, eum);
		BinaryHelper.ddb(writer, eun);
		BinaryHelper.ddb(writer, euo);
		BinaryHelper.ddb(writer, eup);
		BinaryHelper.ddb(writer, euq);
		BinaryHelper.ddb(writer, eur);
		BinaryHelper.ddb(writer, eus);
		BinaryHelper.ddb(writer, eut);
		BinaryHelper.ddb(writer, euu);
		BinaryHelper.ddb(writer, euv);
		BinaryHelper.ddb(writer, euw);
		BinaryHelper.ddb(writer, eux);
		BinaryHelper.ddb(writer, euy);
		BinaryHelper.ddb(writer, euz);
		BinaryHelper.ddb(writer, eva);
		BinaryHelper.ddb(writer, evb);
		BinaryHelper.ddb(writer, evc);
		BinaryHelper.ddb(writer, evd);
		BinaryHelper.ddb(writer, eve);
		BinaryHelper.ddb(writer, evf);
		BinaryHelper.ddb(writer, evg);
		BinaryHelper.ddb(writer, evh);
		BinaryHelper.ddb(writer, evi);
		BinaryHelper.ddb(writer, evj);
		BinaryHelper.ddb(writer, evk);
		BinaryHelper.ddb(writer, evl);
		BinaryHelper.ddb(writer, evm);
		BinaryHelper.ddb(writer, evn);
		BinaryHelper.ddb(writer, evo);
		BinaryHelper.ddb(writer, evp);
		BinaryHelper.ddb(writer, evq);
		BinaryHelper.ddb(writer, evr);
		BinaryHelper.ddb(writer, evs);
		BinaryHelper.ddb(writer, evt);
		BinaryHelper.ddb(writer, evu);
		BinaryHelper.ddb(writer, evv);
		BinaryHelper.ddb(writer, evw);
		// The order here tracks ReadBaseOffsets line for line. Keep any edit in both methods at
		// the same position.
		BinaryHelper.ddb(writer, evx);
		BinaryHelper.ddb(writer, evy);
		BinaryHelper.ddb(writer, evz);
		BinaryHelper.ddb(writer, ewa);
		BinaryHelper.ddb(writer, ewb);
		BinaryHelper.ddb(writer, ewc);
		BinaryHelper.ddb(writer, ewd);
		BinaryHelper.ddb(writer, ewe);
		BinaryHelper.ddb(writer, ewf);
		BinaryHelper.ddb(writer, ewg);
		BinaryHelper.ddb(writer, ewh);
		BinaryHelper.ddb(writer, ewi);
		BinaryHelper.ddb(writer, ewj);
		BinaryHelper.ddb(writer, ewk);
		BinaryHelper.ddb(writer, ewl);
		BinaryHelper.ddb(writer, ewm);
		BinaryHelper.ddb(writer, ewn);
		BinaryHelper.ddb(writer, ewo);
		BinaryHelper.ddb(writer, ewp);
		BinaryHelper.ddb(writer, ewq);
		BinaryHelper.ddb(writer, ewr);
		BinaryHelper.ddb(writer, ews);
		BinaryHelper.ddb(writer, ewt);
		BinaryHelper.ddb(writer, ewu);
		BinaryHelper.ddb(writer, ewv);
		BinaryHelper.ddb(writer, eww);
		BinaryHelper.ddb(writer, ewx);
		BinaryHelper.ddb(writer, ewy);
		BinaryHelper.ddb(writer, ewz);
		BinaryHelper.ddb(writer, exa);
		BinaryHelper.ddb(writer, exb);
		BinaryHelper.ddb(writer, exc);
		BinaryHelper.ddb(writer, exd);
		BinaryHelper.ddb(writer, exe);
		BinaryHelper.ddb(writer, exf);
		BinaryHelper.ddb(writer, exg);
		BinaryHelper.ddb(writer, exh);
		BinaryHelper.ddb(writer, exi);
		BinaryHelper.ddb(writer, exj);
		BinaryHelper.ddb(writer, exk);
		BinaryHelper.ddb(writer, exl);
		BinaryHelper.ddb(writer, exm);
		BinaryHelper.ddb(writer, exn);
		BinaryHelper.ddb(writer, exo);
		BinaryHelper.ddb(writer, exq);
		BinaryHelper.ddb(writer, exr);
		BinaryHelper.ddb(writer, exs);
		BinaryHelper.ddb(writer, ext);
		BinaryHelper.ddb(writer, exu);
		BinaryHelper.ddb(writer, exv);
		BinaryHelper.ddb(writer, exw);
		BinaryHelper.ddb(writer, exx);
		BinaryHelper.ddb(writer, exy);
		BinaryHelper.ddb(writer, exz);
		BinaryHelper.ddb(writer, eya);
		BinaryHelper.ddb(writer, eyb);
		BinaryHelper.ddb(writer, eyc);
		BinaryHelper.ddb(writer, eyd);
		BinaryHelper.ddb(writer, eye);
		BinaryHelper.ddb(writer, eyf);
		BinaryHelper.ddb(writer, eyg);
		BinaryHelper.ddb(writer, eyh);
		BinaryHelper.ddb(writer, eyi);
		BinaryHelper.ddb(writer, eyj);
		BinaryHelper.ddb(writer, eyk);
		BinaryHelper.ddb(writer, eyl);
		BinaryHelper.ddb(writer, eym);
		BinaryHelper.ddb(writer, eyn);
		BinaryHelper.ddb(writer, eyo);
		BinaryHelper.ddb(writer, eyp);
		BinaryHelper.ddb(writer, eyq);
		BinaryHelper.ddb(writer, eyr);
		BinaryHelper.ddb(writer, eys);
		BinaryHelper.ddb(writer, eyt);
		BinaryHelper.ddb(writer, eyu);
		BinaryHelper.ddb(writer, eyv);
		BinaryHelper.ddb(writer, eyw);
		BinaryHelper.ddb(writer, eyx);
		BinaryHelper.ddb(writer, eyy);
		BinaryHelper.ddb(writer, eyz);
		BinaryHelper.ddb(writer, eza);
		BinaryHelper.ddb(writer, ezb);
		BinaryHelper.ddb(writer, ezc);
		BinaryHelper.ddb(writer, ezd);
		BinaryHelper.ddb(writer, eze);
		BinaryHelper.ddb(writer, ezf);
		BinaryHelper.ddb(writer, ezg);
		BinaryHelper.ddb(writer, ezh);
		BinaryHelper.ddb(writer, ezi);
		BinaryHelper.ddb(writer, ezj);
		BinaryHelper.ddb(writer, ezk);
		BinaryHelper.ddb(writer, ezl);
		BinaryHelper.ddb(writer, ezm);
		BinaryHelper.ddb(writer, ezn);
		BinaryHelper.ddb(writer, ezo);
	}

	/// <summary>
	/// Reads 30 ddc values. ReadBody calls this only when eri is at least 217, so for smaller eri
	/// these fields keep whatever value they held before the read.
	/// </summary>
	private void ReadOffsets2000(BinaryReader reader)
	{
		ezp = BinaryHelper.ddc(reader);
		ezq = BinaryHelper.ddc(reader);
		ezr = BinaryHelper.ddc(reader);
		ezs = BinaryHelper.ddc(reader);
		ezt = BinaryHelper.ddc(reader);
		ezu = BinaryHelper.ddc(reader);
		ezv = BinaryHelper.ddc(reader);
		ezw = BinaryHelper.ddc(reader);
		ezx = BinaryHelper.ddc(reader);
		ezy = BinaryHelper.ddc(reader);
		ezz = BinaryHelper.ddc(reader);
		faa = BinaryHelper.ddc(reader);
		fab = BinaryHelper.ddc(reader);
		fac = BinaryHelper.ddc(reader);
		fad = BinaryHelper.ddc(reader);
		fae = BinaryHelper.ddc(reader);
		faf = BinaryHelper.ddc(reader);
		fag = BinaryHelper.ddc(reader);
		fah = BinaryHelper.ddc(reader);
		fai = BinaryHelper.ddc(reader);
		faj = BinaryHelper.ddc(reader);
		fak = BinaryHelper.ddc(reader);
		fal = BinaryHelper.ddc(reader);
		fam = BinaryHelper.ddc(reader);
		fan = BinaryHelper.ddc(reader);
		fao = BinaryHelper.ddc(reader);
		fap = BinaryHelper.ddc(reader);
		faq = BinaryHelper.ddc(reader);
		far = BinaryHelper.ddc(reader);
		fas = BinaryHelper.ddc(reader);
	}

	/// <summary>
	/// Writes the same 30 fields in read order. WriteBody applies the same eri threshold, so the
	/// group appears in the output exactly when the reader would expect it.
	/// </summary>
	private void WriteOffsets2000(BinaryWriter writer)
	{
		BinaryHelper.ddb(writer, ezp);
		BinaryHelper.ddb(writer, ezq);
		BinaryHelper.ddb(writer, ezr);
		BinaryHelper.ddb(writer, ezs);
		BinaryHelper.ddb(writer, ezt);
		BinaryHelper.ddb(writer, ezu);
		BinaryHelper.ddb(writer, ezv);
		BinaryHelper.ddb(writer, ezw);
		BinaryHelper.ddb(writer, ezx);
		BinaryHelper.ddb(writer, ezy);
		BinaryHelper.ddb(writer, ezz);
		BinaryHelper.ddb(writer, faa);
		BinaryHelper.ddb(writer, fab);
		BinaryHelper.ddb(writer, fac);
		BinaryHelper.ddb(writer, fad);
		BinaryHelper.ddb(writer, fae);
		BinaryHelper.ddb(writer, faf);
		BinaryHelper.ddb(writer, fag);
		BinaryHelper.ddb(writer, fah);
		BinaryHelper.ddb(writer, fai);
		BinaryHelper.ddb(writer, faj);
		BinaryHelper.ddb(writer, fak);
		BinaryHelper.ddb(writer, fal);
		BinaryHelper.ddb(writer, fam);
		BinaryHelper.ddb(writer, fan);
		BinaryHelper.ddb(writer, fao);
		BinaryHelper.ddb(writer, fap);
		BinaryHelper.ddb(writer, faq);
		BinaryHelper.ddb(writer, far);
		BinaryHelper.ddb(writer, fas);
	}

	/// <summary>
	/// Reads 56 ddc values. ReadBody calls this only when eri is at least 257, and only after the
	/// 217 group, because the thresholds rise.
	/// </summary>
	private void ReadOffsets2002(BinaryReader reader)
	{
		fat = BinaryHelper.ddc(reader);
		fau = BinaryHelper.ddc(reader);
		fav = BinaryHelper.ddc(reader);
		faw = BinaryHelper.ddc(reader);
		fax = BinaryHelper.ddc(reader);
		fay = BinaryHelper.ddc(reader);
		faz = BinaryHelper.ddc(reader);
		fba = BinaryHelper.ddc(reader);
		fbb = BinaryHelper.ddc(reader);
		fbc = BinaryHelper.ddc(reader);
		fbd = BinaryHelper.ddc(reader);
		fbe = BinaryHelper.ddc(reader);
		fbf = BinaryHelper.ddc(reader);
		fbg = BinaryHelper.ddc(reader);
		fbh = BinaryHelper.ddc(reader);
		fbi = BinaryHelper.ddc(reader);
		fbj = BinaryHelper.ddc(reader);
		fbk = BinaryHelper.ddc(reader);
		fbl = BinaryHelper.ddc(reader);
		fbm = BinaryHelper.ddc(reader);
		fbn = BinaryHelper.ddc(reader);
		fbo = BinaryHelper.ddc(reader);
		fbp = BinaryHelper.ddc(reader);
		fbq = BinaryHelper.ddc(reader);
		fbr = BinaryHelper.ddc(reader);
		fbs = BinaryHelper.ddc(reader);
		fbt = BinaryHelper.ddc(reader);
		fbu = BinaryHelper.ddc(reader);
		fbv = BinaryHelper.ddc(reader);
		fbw = BinaryHelper.ddc(reader);
		fbx = BinaryHelper.ddc(reader);
		fby = BinaryHelper.ddc(reader);
		fbz = BinaryHelper.ddc(reader);
		fca = BinaryHelper.ddc(reader);
		fcb = BinaryHelper.ddc(reader);
		fcc = BinaryHelper.ddc(reader);
		fcd = BinaryHelper.ddc(reader);
		fce = BinaryHelper.ddc(reader);
		fcf = BinaryHelper.ddc(reader);
		fcg = BinaryHelper.ddc(reader);
		fch = BinaryHelper.ddc(reader);
		fci = BinaryHelper.ddc(reader);
		fcj = BinaryHelper.ddc(reader);
		fck = BinaryHelper.ddc(reader);
		fcl = BinaryHelper.ddc(reader);
		fcm = BinaryHelper.ddc(reader);
		fcn = BinaryHelper.ddc(reader);
		fco = BinaryHelper.ddc(reader);
		fcp = BinaryHelper.ddc(reader);
		fcq = BinaryHelper.ddc(reader);
		fcr = BinaryHelper.ddc(reader);
		fcs = BinaryHelper.ddc(reader);
		fct = BinaryHelper.ddc(reader);
		fcu = BinaryHelper.ddc(reader);
		fcv = BinaryHelper.ddc(reader);
		fcw = BinaryHelper.ddc(reader);
	}

	/// <summary>
	/// Writes the same 56 fields in read order, under the same eri threshold of 257 in WriteBody.
	/// </summary>
	private void WriteOffsets2002(BinaryWriter writer)
	{
		BinaryHelper.ddb(writer, fat);
		BinaryHelper.ddb(writer, fau);
		BinaryHelper.ddb(writer, fav);
		BinaryHelper.ddb(writer, faw);
		BinaryHelper.ddb(writer, fax);
		BinaryHelper.ddb(writer, fay);
		BinaryHelper.ddb(writer, faz);
		BinaryHelper.ddb(writer, fba);
		BinaryHelper.ddb(writer, fbb);
		BinaryHelper.ddb(writer, fbc);
		BinaryHelper.ddb(writer, fbd);
		BinaryHelper.ddb(writer, fbe);
		BinaryHelper.ddb(writer, fbf);
		BinaryHelper.ddb(writer, fbg);
		BinaryHelper.ddb(writer, fbh);
		BinaryHelper.ddb(writer, fbi);
		BinaryHelper.ddb(writer, fbj);
		BinaryHelper.ddb(writer, fbk);
		BinaryHelper.ddb(writer, fbl);
		BinaryHelper.ddb(writer, fbm);
		BinaryHelper.ddb(writer, fbn);
		BinaryHelper.ddb(writer, fbo);
		BinaryHelper.ddb(writer, fbp);
		BinaryHelper.ddb(writer, fbq);
		BinaryHelper.ddb(writer, fbr);
		BinaryHelper.ddb(writer, fbs);
		BinaryHelper.ddb(writer, fbt);
		BinaryHelper.ddb(writer, fbu);
		BinaryHelper.ddb(writer, fbv);
		BinaryHelper.ddb(writer, fbw);
		BinaryHelper.ddb(writer, fbx);
		BinaryHelper.ddb(writer, fby);
		BinaryHelper.ddb(writer, fbz);
		BinaryHelper.ddb(writer, fca);
		BinaryHelper.ddb(writer, fcb);
		BinaryHelper.ddb(writer, fcc);
		BinaryHelper.ddb(writer, fcd);
		BinaryHelper.ddb(writer, fce);
		BinaryHelper.ddb(writer, fcf);
		BinaryHelper.ddb(writer, fcg);
		BinaryHelper.ddb(writer, fch);
		BinaryHelper.ddb(writer, fci);
		BinaryHelper.ddb(writer, fcj);
		BinaryHelper.ddb(writer, fck);
		BinaryHelper.ddb(writer, fcl);
		BinaryHelper.ddb(writer, fcm);
		BinaryHelper.ddb(writer, fcn);
		BinaryHelper.ddb(writer, fco);
		BinaryHelper.ddb(writer, fcp);
		BinaryHelper.ddb(writer, fcq);
		BinaryHelper.ddb(writer, fcr);
		BinaryHelper.ddb(writer, fcs);
		BinaryHelper.ddb(writer, fct);
		BinaryHelper.ddb(writer, fcu);
		BinaryHelper.ddb(writer, fcv);
		BinaryHelper.ddb(writer, fcw);
	}

	/// <summary>
	/// Reads another 56 ddc values. ReadBody calls this only when eri is at least 268, after the
	/// two earlier gated groups.
	/// </summary>
	private void ReadOffsets2003(BinaryReader reader)
	{
		fcx = BinaryHelper.ddc(reader);
		fcy = BinaryHelper.ddc(reader);
		fcz = BinaryHelper.ddc(reader);
		fda = BinaryHelper.ddc(reader);
		fdb = BinaryHelper.ddc(reader);
		fdc = BinaryHelper.ddc(reader);
		fdd = BinaryHelper.ddc(reader);
		fde = BinaryHelper.ddc(reader);
		fdf = BinaryHelper.ddc(reader);
		fdg = BinaryHelper.ddc(reader);
		fdh = BinaryHelper.ddc(reader);
		fdi = BinaryHelper.ddc(reader);
		fdj = BinaryHelper.ddc(reader);
		fdk = BinaryHelper.ddc(reader);
		fdl = BinaryHelper.ddc(reader);
		fdm = BinaryHelper.ddc(reader);
		fdn = BinaryHelper.ddc(reader);
		fdo = BinaryHelper.ddc(reader);
		fdp = BinaryHelper.ddc(reader);
		fdq = BinaryHelper.ddc(reader);
		fdr = BinaryHelper.ddc(reader);
		fds = BinaryHelper.ddc(reader);
		fdt = BinaryHelper.ddc(reader);
		fdu = BinaryHelper.ddc(reader);
		fdv = BinaryHelper.ddc(reader);
		fdw = BinaryHelper.ddc(reader);
		fdx = BinaryHelper.ddc(reader);
		fdy = BinaryHelper.ddc(reader);
		fdz = BinaryHelper.ddc(reader);
		fea = BinaryHelper.ddc(reader);
		feb = BinaryHelper.ddc(reader);
		fec = BinaryHelper.ddc(reader);
		fed = BinaryHelper.ddc(reader);
		fee = BinaryHelper.ddc(reader);
		fef = BinaryHelper.ddc(reader);
		feg = BinaryHelper.ddc(reader);
		feh = BinaryHelper.ddc(reader);
		fei = BinaryHelper.ddc(reader);
		fej = BinaryHelper.ddc(reader);
		fek = BinaryHelper.ddc(reader);
		fel = BinaryHelper.ddc(reader);
		fem = BinaryHelper.ddc(reader);
		fen = BinaryHelper.ddc(reader);
		feo = BinaryHelper.ddc(reader);
		fep = BinaryHelper.ddc(reader);
		feq = BinaryHelper.ddc(reader);
		fer = BinaryHelper.ddc(reader);
		fes = BinaryHelper.ddc(reader);
		fet = BinaryHelper.ddc(reader);
		feu = BinaryHelper.ddc(reader);
		fev = BinaryHelper.ddc(reader);
		few = BinaryHelper.ddc(reader);
		fex = BinaryHelper.ddc(reader);
		fey = BinaryHelper.ddc(reader);
		fez = BinaryHelper.ddc(reader);
		ffa = BinaryHelper.ddc(reader);
	}

	/// <summary>
	/// Writes the same 56 fields in read order, gated in WriteBody on eri of at least 268.
	/// </summary>
	private void WriteOffsets2003(BinaryWriter writer)
	{
		BinaryHelper.ddb(writer, fcx);
		BinaryHelper.ddb(writer, fcy);
		BinaryHelper.ddb(writer, fcz);
		BinaryHelper.ddb(writer, fda);
		BinaryHelper.ddb(writer, fdb);
		BinaryHelper.ddb(writer, fdc);
		BinaryHelper.ddb(writer, fdd);
		BinaryHelper.ddb(writer, fde);
		BinaryHelper.ddb(writer, fdf);
		BinaryHelper.ddb(writer, fdg);
		BinaryHelper.ddb(writer, fdh);
		BinaryHelper.ddb(writer, fdi);
		BinaryHelper.ddb(writer, fdj);
		BinaryHelper.ddb(writer, fdk);
		BinaryHelper.ddb(writer, fdl);
		BinaryHelper.ddb(writer, fdm);
		BinaryHelper.ddb(writer, fdn);
		BinaryHelper.ddb(writer, fdo);
		BinaryHelper.ddb(writer, fdp);
		BinaryHelper.ddb(writer, fdq);
		BinaryHelper.ddb(writer, fdr);
		BinaryHelper.ddb(writer, fds);
		BinaryHelper.ddb(writer, fdt);
		BinaryHelper.ddb(writer, fdu);
		BinaryHelper.ddb(writer, fdv);
		BinaryHelper.ddb(writer, fdw);
		BinaryHelper.ddb(writer, fdx);
		BinaryHelper.ddb(writer, fdy);
		BinaryHelper.ddb(writer, fdz);
		BinaryHelper.ddb(writer, fea);
		BinaryHelper.ddb(writer, feb);
		BinaryHelper.ddb(writer, fec);
		BinaryHelper.ddb(writer, fed);
		BinaryHelper.ddb(writer, fee);
		BinaryHelper.ddb(writer, fef);
		BinaryHelper.ddb(writer, feg);
		BinaryHelper.ddb(writer, feh);
		BinaryHelper.ddb(writer, fei);
		BinaryHelper.ddb(writer, fej);
		BinaryHelper.ddb(writer, fek);
		BinaryHelper.ddb(writer, fel);
		BinaryHelper.ddb(writer, fem);
		BinaryHelper.ddb(writer, fen);
		BinaryHelper.ddb(writer, feo);
		BinaryHelper.ddb(writer, fep);
		BinaryHelper.ddb(writer, feq);
		BinaryHelper.ddb(writer, fer);
		BinaryHelper.ddb(writer, fes);
		BinaryHelper.ddb(writer, fet);
		BinaryHelper.ddb(writer, feu);
		BinaryHelper.ddb(writer, fev);
		BinaryHelper.ddb(writer, few);
		BinaryHelper.ddb(writer, fex);
		BinaryHelper.ddb(writer, fey);
		BinaryHelper.ddb(writer, fez);
		BinaryHelper.ddb(writer, ffa);
	}

	/// <summary>
	/// Keeps this last group as an opaque 152-byte block read only when eri is at least 274.
	/// Nothing in it is parsed, so it is written back unchanged.
	/// </summary>
	private void ReadOffsets2007(BinaryReader reader)
	{
		ffb = reader.ReadBytes(152);
	}

	/// <summary>
	/// Writes ffb.Length bytes. A block that is not 152 long changes the record's size.
	/// </summary>
	private void WriteOffsets2007(BinaryWriter writer)
	{
		writer.Write(ffb);
	}

	/// <summary>
	/// Reads the fixed part first: header, ert, short values, erw, long values, esi, base group. It
	/// then appends the extra groups whose eri threshold is met. For example, eri = 260 reads the
	/// 217 and 257 groups and skips the 268 and 274 groups.
	/// </summary>
	protected override void ReadBody(BinaryReader reader)
	{
		ReadHeader(reader);
		// ert sits between the header and the short-value block. Reading it anywhere else shifts
		// the rest of the body.
		ert = BinaryHelper.ddd(reader);
		ReadShortValues(reader);
		erw = BinaryHelper.ddd(reader);
		ReadLongValues(reader);
		esi = BinaryHelper.ddd(reader);
		ReadBaseOffsets(reader);
		// The thresholds 217, 257, 268 and 274 rise, so a passing test implies that every earlier
		// test also passed. The gated groups therefore always appear in this order and never with
		// gaps.
		if (eri >= 217)
		{
			ReadOffsets2000(reader);
		}
		if (eri >= 257)
		{
			ReadOffsets2002(reader);
		}
		if (eri >= 268)
		{
			ReadOffsets2003(reader);
		}
		if (eri >= 274)
		{
			ReadOffsets2007(reader);
		}
	}

	/// <summary>
	/// Repeats ReadBody's sequence exactly, so a record read and then written unchanged takes the
	/// same bytes and order.
	/// </summary>
	protected override void WriteBody(BinaryWriter writer)
	{
		WriteHeader(writer);
		BinaryHelper.ddb(writer, ert);
		WriteShortValues(writer);
		BinaryHelper.ddb(writer, erw);
		WriteLongValues(writer);
		BinaryHelper.ddb(writer, esi);
		WriteBaseOffsets(writer);
		// The gates test the current eri, not the value seen at read time. Changing eri before
		// writing changes which groups are emitted. A group that was never read is written from
		// whatever its fields hold.
		if (eri >= 217)
		{
			WriteOffsets2000(writer);
		}
		if (eri >= 257)
		{
			WriteOffsets2002(writer);
		}
		if (eri >= 268)
		{
			WriteOffsets2003(writer);
		}
		if (eri >= 274)
		{
			WriteOffsets2007(writer);
		}
	}

	/// <summary>
	/// Adds delta to each of 44 base-group values that is strictly greater than position. A value
	/// equal to position stays put. With position 1000 and delta 16, a value of 1200 becomes 1216,
	/// while 1000 and 800 stay the same. A negative delta moves the same values down instead.
	/// </summary>
	public void ApplyDelta(long position, long delta)
	{
		// Each test compares against the caller's unchanged position, and no field's update
		// depends on another. The order of these blocks therefore does not affect the result.
		if (etk > position)
		{
			etk += delta;
		}
		if (ewg > position)
		{
			ewg += delta;
		}
		if (etw > position)
		{
			etw += delta;
		}
		if (ewc > position)
		{
			ewc += delta;
		}
		if (etu > position)
		{
			etu += delta;
		}
		// Only fields read by ReadBaseOffsets are touched here. The version-gated groups and the
		// header values keep their values whatever the delta.
		if (ets > position)
		{
			ets += delta;
		}
		if (ewy > position)
		{
			ewy += delta;
		}
		if (ety > position)
		{
			ety += delta;
		}
		if (etq > position)
		{
			etq += delta;
		}
		if (ewu > position)
		{
			ewu += delta;
		}
		if (eyz > position)
		{
			eyz += delta;
		}
		if (evq > position)
		{
			evq += delta;
		}
		if (evs > position)
		{
			evs += delta;
		}
		if (euc > position)
		{
			euc += delta;
		}
		if (eue > position)
		{
			eue += delta;
		}
		if (ewq > position)
		{
			ewq += delta;
		}
		if (evo > position)
		{
			evo += delta;
		}
		if (evm > position)
		{
			evm += delta;
		}
		if (evg > position)
		{
			evg += delta;
		}
		if (eua > position)
		{
			eua += delta;
		}
		// The list does not follow the read order of the base group. Matching it against
		// ReadBaseOffsets by name is the only way to see which values take part.
		if (ext > position)
		{
			ext += delta;
		}
		if (exe > position)
		{
			exe += delta;
		}
		if (ewo > position)
		{
			ewo += delta;
		}
		if (eyd > position)
		{
			eyd += delta;
		}
		if (eyx > position)
		{
			eyx += delta;
		}
		if (ewm > position)
		{
			ewm += delta;
		}
		if (ewk > position)
		{
			ewk += delta;
		}
		if (exz > position)
		{
			exz += delta;
		}
		// ezl is the last base-group value adjusted here. Base values read after it, such as ezm,
		// ezn and ezo, are left as they are.
		if (ezl > position)
		{
			ezl += delta;
		}
		if (eug > position)
		{
			eug += delta;
		}
		if (exv > position)
		{
			exv += delta;
		}
		if (exa > position)
		{
			exa += delta;
		}
		if (eum > position)
		{
			eum += delta;
		}
		if (euq > position)
		{
			euq += delta;
		}
		if (euo > position)
		{
			euo += delta;
		}
		if (euk > position)
		{
			euk += delta;
		}
		if (eus > position)
		{
			eus += delta;
		}
		if (euy > position)
		{
			euy += delta;
		}
		if (evu > position)
		{
			evu += delta;
		}
		if (ewi > position)
		{
			ewi += delta;
		}
		if (eto > position)
		{
			eto += delta;
		}
		if (euu > position)
		{
			euu += delta;
		}
		if (euw > position)
		{
			euw += delta;
		}
		// The 44th and last adjusted value. Nothing is returned, and the new values reach the
		// stream only when WriteBody runs afterward.
		if (eui > position)
		{
			eui += delta;
		}
	}
}
