/*
 * Reads and writes one fixed-layout binary record body, and shifts some of its stored values that
 * lie past a given position by a given amount. ReadBody and WriteBody walk the same sequence: a
 * header, a single value between each pair of blocks, an identity block, a metrics block, and a
 * long run of BinaryHelper.imn values. Up to four trailing blocks follow, and which of them appear
 * depends on the header value aakt. Each Read method has a Write twin that emits the same fields
 * in the same order, with BinaryHelper.imm or the matching BinaryWriter call. Advance changes 44
 * fields of the long run in place, and IsFlagged and SetFlagged test and change one bit of aakx.
 */
using System.IO;

/// <summary>
/// The field order across the Read and Write methods below is the stream order. Moving a field in
/// one method without the same move in its twin shifts every later field.
/// </summary>
internal class PackedRecord : RecordBase
{
    /// <summary>
    /// Tests only the 0x200 bit of aakx, and no other bit affects the result. For aakx = 0x0201 the
    /// mask gives 0x0200 and the method returns true; for 0x01FF it gives 0 and returns false.
    /// </summary>
    public bool IsFlagged()
    {
        return (this.aakx & 0x200) == 0x200;
    }

    /// <summary>
    /// Changes only the 0x200 bit of aakx in memory. The change reaches the stream only when
    /// WriteBody later writes aakx through WriteHeader.
    /// </summary>
    public void SetFlagged(bool value)
    {
        if (value)
        {
            // OR sets the bit and leaves the other bits as they were, so calling this when the bit
            // is already set changes nothing.
            this.aakx |= 0x200;
        }
        else
        {
            // 0xFDFF has every one of the low sixteen bits set except 0x200, so 0x0301 becomes
            // 0x0101 and the other bits in those sixteen survive.
            this.aakx &= 0xFDFF;
        }
    }

    /// <summary>
    /// Reads seven values through BinaryHelper.imo into aaks to aaky, then a 32-bit integer, two
    /// single bytes and a 12-byte array. aakt, the second of these, is the value ReadBody compares
    /// against 217, 257, 268 and 274, so the header must be read before any of the conditional
    /// blocks.
    /// </summary>
    private void ReadHeader(BinaryReader reader)
    {
        // Each imo call consumes whatever bytes that helper reads, so where every later field
        // starts depends on these seven calls.
        this.aaks = BinaryHelper.imo(reader);
        // aakt is the only field that decides which of the four trailing blocks ReadBody reads and
        // WriteBody writes.
        this.aakt = BinaryHelper.imo(reader);
        this.aaku = BinaryHelper.imo(reader);
        this.aakv = BinaryHelper.imo(reader);
        this.aakw = BinaryHelper.imo(reader);
        // aakx is the field IsFlagged and SetFlagged work on, and its 0x200 bit comes straight
        // from the stream here.
        this.aakx = BinaryHelper.imo(reader);
        this.aaky = BinaryHelper.imo(reader);
        // BinaryReader.ReadInt32 takes four bytes in little-endian order.
        this.aakz = reader.ReadInt32();
        this.aala = reader.ReadByte();
        this.aalb = reader.ReadByte();
        // ReadBytes returns fewer than 12 bytes if the stream ends first. WriteHeader writes aalc
        // with no length prefix, so whatever length aalc holds is the length written back.
        this.aalc = reader.ReadBytes(12);
    }

    /// <summary>
    /// Mirrors ReadHeader with the same fields in the same order, using BinaryHelper.imm where
    /// ReadHeader uses imo for the first seven.
    /// </summary>
    private void WriteHeader(BinaryWriter writer)
    {
        BinaryHelper.imm(writer, this.aaks);
        BinaryHelper.imm(writer, this.aakt);
        BinaryHelper.imm(writer, this.aaku);
        BinaryHelper.imm(writer, this.aakv);
        BinaryHelper.imm(writer, this.aakw);
        // aakx is written as currently held, so a SetFlagged call made before WriteBody shows up
        // in the output here.
        BinaryHelper.imm(writer, this.aakx);
        BinaryHelper.imm(writer, this.aaky);
        writer.Write(this.aakz);
        writer.Write(this.aala);
        writer.Write(this.aalb);
        // BinaryWriter.Write(byte[]) emits only the array's bytes, with no count. A reader
        // expecting exactly 12 bytes here relies on aalc still being 12 long.
        writer.Write(this.aalc);
    }

    /// <summary>
    /// Reads a 26-byte array into aale, then one value through imo into aalf. ReadBody calls this
    /// right after reading aald, so aald, aale and aalf sit back to back in the stream.
    /// </summary>
    private void ReadIdentityBlock(BinaryReader reader)
    {
        // At the end of the stream ReadBytes(26) may return a shorter array, and that shorter
        // array is what WriteIdentityBlock later writes.
        this.aale = reader.ReadBytes(26);
        this.aalf = BinaryHelper.imo(reader);
    }

    /// <summary>
    /// Writes aale raw and then aalf. aale must stay 26 bytes long for aalf to land where
    /// ReadIdentityBlock expects it.
    /// </summary>
    private void WriteIdentityBlock(BinaryWriter writer)
    {
        writer.Write(this.aale);
        BinaryHelper.imm(writer, this.aalf);
    }

    /// <summary>
    /// Reads aalh through imn, then an 8-byte array, eight 32-bit integers aalj to aalq taking 32
    /// bytes, and a 44-byte array.
    /// </summary>
    private void ReadMetricsBlock(BinaryReader reader)
    {
        // aalh is the only metrics field read through a BinaryHelper call; the rest use fixed-size
        // BinaryReader calls.
        this.aalh = BinaryHelper.imn(reader);
        this.aali = reader.ReadBytes(8);
        this.aalj = reader.ReadInt32();
        this.aalk = reader.ReadInt32();
        this.aall = reader.ReadInt32();
        this.aalm = reader.ReadInt32();
        this.aaln = reader.ReadInt32();
        this.aalo = reader.ReadInt32();
        this.aalp = reader.ReadInt32();
        this.aalq = reader.ReadInt32();
        // The 44 raw bytes end the metrics block, and ReadBody then reads aals before the long run
        // of imn values.
        this.aalr = reader.ReadBytes(44);
    }

    /// <summary>
    /// Uses the same order as ReadMetricsBlock. aali and aalr are written raw, so their lengths of
    /// 8 and 44 bytes hold the layout in place.
    /// </summary>
    private void WriteMetricsBlock(BinaryWriter writer)
    {
        BinaryHelper.imm(writer, this.aalh);
        writer.Write(this.aali);
        writer.Write(this.aalj);
        writer.Write(this.aalk);
        writer.Write(this.aall);
        writer.Write(this.aalm);
        writer.Write(this.aaln);
        writer.Write(this.aalo);
        writer.Write(this.aalp);
        writer.Write(this.aalq);
        // aalr closes the block, and WriteBody writes aals immediately after it.
        writer.Write(this.aalr);
    }

    /// <summary>
    /// Reads 186 consecutive values through BinaryHelper.imn, from aalt through aasw, in
    /// alphabetical order of their names. Advance later adjusts 44 of them. Changing the count or
    /// order here without the same change in WriteOffsetTable moves every later field, including
    /// the conditional blocks.
    /// </summary>
    private void ReadOffsetTable(BinaryReader reader)
    {
        // This method fixes the number of entries; no value read from the stream sets it.
        this.aalt = BinaryHelper.imn(reader);
        this.aalu = BinaryHelper.imn(reader);
        this.aalv = BinaryHelper.imn(reader);
        this.aalw = BinaryHelper.imn(reader);
        this.aalx = BinaryHelper.imn(reader);
        this.aaly = BinaryHelper.imn(reader);
        this.aalz = BinaryHelper.imn(reader);
        this.aama = BinaryHelper.imn(reader);
        this.aamb = BinaryHelper.imn(reader);
        this.aamc = BinaryHelper.imn(reader);
        this.aamd = BinaryHelper.imn(reader);
        this.aame = BinaryHelper.imn(reader);
        this.aamf = BinaryHelper.imn(reader);
        this.aamg = BinaryHelper.imn(reader);
        this.aamh = BinaryHelper.imn(reader);
        this.aami = BinaryHelper.imn(reader);
        this.aamj = BinaryHelper.imn(reader);
        this.aamk = BinaryHelper.imn(reader);
        this.aaml = BinaryHelper.imn(reader);
        this.aamm = BinaryHelper.imn(reader);
        this.aamn = BinaryHelper.imn(reader);
        this.aamo = BinaryHelper.imn(reader);
        this.aamp = BinaryHelper.imn(reader);
        this.aamq = BinaryHelper.imn(reader);
        this.aamr = BinaryHelper.imn(reader);
        this.aams = BinaryHelper.imn(reader);
        this.aamt = BinaryHelper.imn(reader);
        this.aamu = BinaryHelper.imn(reader);
        this.aamv = BinaryHelper.imn(reader);
        this.aamw = BinaryHelper.imn(reader);
        this.aamx = BinaryHelper.imn(reader);
        this.aamy = BinaryHelper.imn(reader);
        this.aamz = BinaryHelper.imn(reader);
        this.aana = BinaryHelper.imn(reader);
        this.aanb = BinaryHelper.imn(reader);
        this.aanc = BinaryHelper.imn(reader);
        this.aand = BinaryHelper.imn(reader);
        this.aane = BinaryHelper.imn(reader);
        this.aanf = BinaryHelper.imn(reader);
        this.aang = BinaryHelper.imn(reader);
        this.aanh = BinaryHelper.imn(reader);
        this.aani = BinaryHelper.imn(reader);
        this.aanj = BinaryHelper.imn(reader);
        this.aank = BinaryHelper.imn(reader);
        this.aanl = BinaryHelper.imn(reader);
        this.aanm = BinaryHelper.imn(reader);
        this.aann = BinaryHelper.imn(reader);
        this.aano = BinaryHelper.imn(reader);
        this.aanp = BinaryHelper.imn(reader);
        this.aanq = BinaryHelper.imn(reader);
        this.aanr = BinaryHelper.imn(reader);
        this.aans = BinaryHelper.imn(reader);
        this.aant = BinaryHelper.imn(reader);
        this.aanu = BinaryHelper.imn(reader);
        this.aanv = BinaryHelper.imn(reader);
        this.aanw = BinaryHelper.imn(reader);
        this.aanx = BinaryHelper.imn(reader);
        this.aany = BinaryHelper.imn(reader);
        this.aanz = BinaryHelper.imn(reader);
        this.aaoa = BinaryHelper.imn(reader);
        this.aaob = BinaryHelper.imn(reader);
        this.aaoc = BinaryHelper.imn(reader);
        this.aaod = BinaryHelper.imn(reader);
        this.aaoe = BinaryHelper.imn(reader);
        this.aaof = BinaryHelper.imn(reader);
        this.aaog = BinaryHelper.imn(reader);
        this.aaoh = BinaryHelper.imn(reader);
        this.aaoi = BinaryHelper.imn(reader);
        this.aaoj = BinaryHelper.imn(reader);
        this.aaok = BinaryHelper.imn(reader);
        this.aaol = BinaryHelper.imn(reader);
        this.aaom = BinaryHelper.imn(reader);
        this.aaon = BinaryHelper.imn(reader);
        this.aaoo = BinaryHelper.imn(reader);
        this.aaop = BinaryHelper.imn(reader);
        this.aaoq = BinaryHelper.imn(reader);
        this.aaor = BinaryHelper.imn(reader);
        this.aaos = BinaryHelper.imn(reader);
        this.aaot = BinaryHelper.imn(reader);
        this.aaou = BinaryHelper.imn(reader);
        this.aaov = BinaryHelper.imn(reader);
        this.aaow = BinaryHelper.imn(reader);
        this.aaox = BinaryHelper.imn(reader);
        this.aaoy = BinaryHelper.imn(reader);
        this.aaoz = BinaryHelper.imn(reader);
        this.aapa = BinaryHelper.imn(reader);
        this.aapb = BinaryHelper.imn(reader);
        this.aapc = BinaryHelper.imn(reader);
        this.aapd = BinaryHelper.imn(reader);
        this.aape = BinaryHelper.imn(reader);
        this.aapf = BinaryHelper.imn(reader);
        this.aapg = BinaryHelper.imn(reader);
        this.aaph = BinaryHelper.imn(reader);
        this.aapi = BinaryHelper.imn(reader);
        this.aapj = BinaryHelper.imn(reader);
        this.aapk = BinaryHelper.imn(reader);
        this.aapl = BinaryHelper.imn(reader);
        this.aapm = BinaryHelper.imn(reader);
        this.aapn = BinaryHelper.imn(reader);
        this.aapo = BinaryHelper.imn(reader);
        this.aapp = BinaryHelper.imn(reader);
        this.aapq = BinaryHelper.imn(reader);
        this.aapr = BinaryHelper.imn(reader);
        this.aaps = BinaryHelper.imn(reader);
        this.aapt = BinaryHelper.imn(reader);
        this.aapu = BinaryHelper.imn(reader);
        this.aapv = BinaryHelper.imn(reader);
        this.aapw = BinaryHelper.imn(reader);
        this.aapx = BinaryHelper.imn(reader);
        this.aapy = BinaryHelper.imn(reader);
        this.aapz = BinaryHelper.imn(reader);
        this.aaqa = BinaryHelper.imn(reader);
        this.aaqb = BinaryHelper.imn(reader);
        this.aaqc = BinaryHelper.imn(reader);
        this.aaqd = BinaryHelper.imn(reader);
        this.aaqe = BinaryHelper.imn(reader);
        this.aaqf = BinaryHelper.imn(reader);
        this.aaqg = BinaryHelper.imn(reader);
        this.aaqh = BinaryHelper.imn(reader);
        this.aaqi = BinaryHelper.imn(reader);
        this.aaqj = BinaryHelper.imn(reader);
        this.aaqk = BinaryHelper.imn(reader);
        this.aaql = BinaryHelper.imn(reader);
        this.aaqm = BinaryHelper.imn(reader);
        this.aaqn = BinaryHelper.imn(reader);
        this.aaqo = BinaryHelper.imn(reader);
        this.aaqp = BinaryHelper.imn(reader);
        this.aaqq = BinaryHelper.imn(reader);
        this.aaqr = BinaryHelper.imn(reader);
        this.aaqs = BinaryHelper.imn(reader);
        this.aaqt = BinaryHelper.imn(reader);
        this.aaqu = BinaryHelper.imn(reader);
        this.aaqv = BinaryHelper.imn(reader);
        this.aaqw = BinaryHelper.imn(reader);
        this.aaqx = BinaryHelper.imn(reader);
        this.aaqy = BinaryHelper.imn(reader);
        this.aaqz = BinaryHelper.imn(reader);
        this.aara = BinaryHelper.imn(reader);
        this.aarb = BinaryHelper.imn(reader);
        this.aarc = BinaryHelper.imn(reader);
        this.aard = BinaryHelper.imn(reader);
        this.aare = BinaryHelper.imn(reader);
        this.aarf = BinaryHelper.imn(reader);
        this.aarg = BinaryHelper.imn(reader);
        this.aarh = BinaryHelper.imn(reader);
        this.aari = BinaryHelper.imn(reader);
        this.aarj = BinaryHelper.imn(reader);
        this.aark = BinaryHelper.imn(reader);
        this.aarl = BinaryHelper.imn(reader);
        this.aarm = BinaryHelper.imn(reader);
        this.aarn = BinaryHelper.imn(reader);
        this.aaro = BinaryHelper.imn(reader);
        this.aarp = BinaryHelper.imn(reader);
        this.aarq = BinaryHelper.imn(reader);
        this.aarr = BinaryHelper.imn(reader);
        this.aars = BinaryHelper.imn(reader);
        this.aart = BinaryHelper.imn(reader);
        this.aaru = BinaryHelper.imn(reader);
        this.aarv = BinaryHelper.imn(reader);
        this.aarw = BinaryHelper.imn(reader);
        this.aarx = BinaryHelper.imn(reader);
        this.aary = BinaryHelper.imn(reader);
        this.aarz = BinaryHelper.imn(reader);
        this.aasa = BinaryHelper.imn(reader);
        this.aasb = BinaryHelper.imn(reader);
        this.aasc = BinaryHelper.imn(reader);
        this.aasd = BinaryHelper.imn(reader);
        this.aase = BinaryHelper.imn(reader);
        this.aasf = BinaryHelper.imn(reader);
        this.aasg = BinaryHelper.imn(reader);
        this.aash = BinaryHelper.imn(reader);
        this.aasi = BinaryHelper.imn(reader);
        this.aasj = BinaryHelper.imn(reader);
        this.aask = BinaryHelper.imn(reader);
        this.aasl = BinaryHelper.imn(reader);
        this.aasm = BinaryHelper.imn(reader);
        this.aasn = BinaryHelper.imn(reader);
        this.aaso = BinaryHelper.imn(reader);
        this.aasp = BinaryHelper.imn(reader);
        this.aasq = BinaryHelper.imn(reader);
        this.aasr = BinaryHelper.imn(reader);
        this.aass = BinaryHelper.imn(reader);
        this.aast = BinaryHelper.imn(reader);
        this.aasu = BinaryHelper.imn(reader);
        this.aasv = BinaryHelper.imn(reader);
        // aasw ends the run. ReadBody next checks aakt for the blocks that follow.
        this.aasw = BinaryHelper.imn(reader);
    }

    /// <summary>
    /// Writes the same 186 fields in the same order through BinaryHelper.imm, including any values
    /// Advance has shifted since they were read.
    /// </summary>
    private void WriteOffsetTable(BinaryWriter writer)
    {
        BinaryHelper.imm(writer, this.aalt);
        BinaryHelper.imm(writer, this.aalu);
        BinaryHelper.imm(writer, this.aalv);
        BinaryHelper.imm(writer, this.aalw);
        BinaryHelper.imm(writer, this.aalx);
        BinaryHelper.imm(writer, this.aaly);
        BinaryHelper.imm(writer, this.aalz);
        BinaryHelper.imm(writer, this.aama);
        BinaryHelper.imm(writer, this.aamb);
        BinaryHelper.imm(writer, this.aamc);
        BinaryHelper.imm(writer, this.aamd);
        BinaryHelper.imm(writer, this.aame);
        BinaryHelper.imm(writer, this.aamf);
        BinaryHelper.imm(writer, this.aamg);
        BinaryHelper.imm(writer, this.aamh);
        BinaryHelper.imm(writer, this.aami);
        BinaryHelper.imm(writer, this.aamj);
        BinaryHelper.imm(writer, this.aamk);
        BinaryHelper.imm(writer, this.aaml);
        BinaryHelper.imm(writer, this.aamm);
        BinaryHelper.imm(writer, this.aamn);
        BinaryHelper.imm(writer, this.aamo);
        BinaryHelper.imm(writer, this.aamp);
        BinaryHelper.imm(writer, this.aamq);
        BinaryHelper.imm(writer, this.aamr);
        BinaryHelper.imm(writer, this.aams);
        BinaryHelper.imm(writer, this.aamt);
        BinaryHelper.imm(writer, this.aamu);
        BinaryHelper.imm(writer, this.aamv);
        BinaryHelper.imm(writer, this.aamw);
        BinaryHelper.imm(writer, this.aamx);
        BinaryHelper.imm(writer, this.aamy);
        BinaryHelper.imm(writer, this.aamz);
        BinaryHelper.imm(writer, this.aana);
        BinaryHelper.imm(writer, this.aanb);
        BinaryHelper.imm(writer, this.aanc);
        BinaryHelper.imm(writer, this.aand);
        BinaryHelper.imm(writer, this.aane);
        BinaryHelper.imm(writer, this.aanf);
        BinaryHelper.imm(writer, this.aang);
        BinaryHelper.imm(writer, this.aanh);
        BinaryHelper.imm(writer, this.aani);
        BinaryHelper.imm(writer, this.aanj);
        BinaryHelper.imm(writer, this.aank);
        BinaryHelper.imm(writer, this.aanl);
        BinaryHelper.imm(writer, this.aanm);
        BinaryHelper.imm(writer, this.aann);
        BinaryHelper.imm(writer, this.aano);
        BinaryHelper.imm(writer, this.aanp);
        BinaryHelper.imm(writer, this.aanq);
        BinaryHelper.imm(writer, this.aanr);
        BinaryHelper.imm(writer, this.aans);
        BinaryHelper.imm(writer, this.aant);
        BinaryHelper.imm(writer, this.aanu);
        BinaryHelper.imm(writer, this.aanv);
        BinaryHelper.imm(writer, this.aanw);
        BinaryHelper.imm(writer, this.aanx);
        BinaryHelper.imm(writer, this.aany);
        BinaryHelper.imm(writer, this.aanz);
        BinaryHelper.imm(writer, this.aaoa);
        BinaryHelper.imm(writer, this.aaob);
        BinaryHelper.imm(writer, this.aaoc);
        BinaryHelper.imm(writer, this.aaod);
        BinaryHelper.imm(writer, this.aaoe);
        BinaryHelper.imm(writer, this.aaof);
        BinaryHelper.imm(writer, this.aaog);
        BinaryHelper.imm(writer, this.aaoh);
        BinaryHelper.imm(writer, this.aaoi);
        BinaryHelper.imm(writer, this.aaoj);
        BinaryHelper.imm(writer, this.aaok);
        BinaryHelper.imm(writer, this.aaol);
        BinaryHelper.imm(writer, this.aaom);
        BinaryHelper.imm(writer, this.aaon);
        BinaryHelper.imm(writer, this.aaoo);
        BinaryHelper.imm(writer, this.aaop);
        BinaryHelper.imm(writer, this.aaoq);
        BinaryHelper.imm(writer, this.aaor);
        BinaryHelper.imm(writer, this.aaos);
        BinaryHelper.imm(writer, this.aaot);
        BinaryHelper.imm(writer, this.aaou);
        BinaryHelper.imm(writer, this.aaov);
        BinaryHelper.imm(writer, this.aaow);
        BinaryHelper.imm(writer, this.aaox);
        BinaryHelper.imm(writer, this.aaoy);
        BinaryHelper.imm(writer, this.aaoz);
        BinaryHelper.imm(writer, this.aapa);
        BinaryHelper.imm(writer, this.aapb);
        BinaryHelper.imm(writer, this.aapc);
        BinaryHelper.imm(writer, this.aapd);
        BinaryHelper.imm(writer, this.aape);
        BinaryHelper.imm(writer, this.aapf);
        BinaryHelper.imm(writer, this.aapg);
        BinaryHelper.imm(writer, this.aaph);
        BinaryHelper.imm(writer, this.aapi);
        BinaryHelper.imm(writer, this.aapj);
        BinaryHelper.imm(writer, this.aapk);
        BinaryHelper.imm(writer, this.aapl);
        BinaryHelper.imm(writer, this.aapm);
        BinaryHelper.imm(writer, this.aapn);
        BinaryHelper.imm(writer, this.aapo);
        BinaryHelper.imm(writer, this.aapp);
        BinaryHelper.imm(writer, this.aapq);
        BinaryHelper.imm(writer, this.aapr);
        BinaryHelper.imm(writer, this.aaps);
        BinaryHelper.imm(writer, this.aapt);
        BinaryHelper.imm(writer, this.aapu);
        BinaryHelper.imm(writer, this.aapv);
        BinaryHelper.imm(writer, this.aapw);
        BinaryHelper.imm(writer, this.aapx);
        BinaryHelper.imm(writer, this.aapy);
        BinaryHelper.imm(writer, this.aapz);
        BinaryHelper.imm(writer, this.aaqa);
        BinaryHelper.imm(writer, this.aaqb);
        BinaryHelper.imm(writer, this.aaqc);
        BinaryHelper.imm(writer, this.aaqd);
        BinaryHelper.imm(writer, this.aaqe);
        BinaryHelper.imm(writer, this.aaqf);
        BinaryHelper.imm(writer, this.aaqg);
        BinaryHelper.imm(writer, this.aaqh);
        BinaryHelper.imm(writer, this.aaqi);
        BinaryHelper.imm(writer, this.aaqj);
        BinaryHelper.imm(writer, this.aaqk);
        BinaryHelper.imm(writer, this.aaql);
        BinaryHelper.imm(writer, this.aaqm);
        BinaryHelper.imm(writer, this.aaqn);
        BinaryHelper.imm(writer, this.aaqo);
        BinaryHelper.imm(writer, this.aaqp);
        BinaryHelper.imm(writer, this.aaqq);
        BinaryHelper.imm(writer, this.aaqr);
        BinaryHelper.imm(writer, this.aaqs);
        BinaryHelper.imm(writer, this.aaqt);
        BinaryHelper.imm(writer, this.aaqu);
        BinaryHelper.imm(writer, this.aaqv);
        BinaryHelper.imm(writer, this.aaqw);
        BinaryHelper.imm(writer, this.aaqx);
        BinaryHelper.imm(writer, this.aaqy);
        BinaryHelper.imm(writer, this.aaqz);
        BinaryHelper.imm(writer, this.aara);
        BinaryHelper.imm(writer, this.aarb);
        BinaryHelper.imm(writer, this.aarc);
        BinaryHelper.imm(writer, this.aard);
        BinaryHelper.imm(writer, this.aare);
        BinaryHelper.imm(writer, this.aarf);
        BinaryHelper.imm(writer, this.aarg);
        BinaryHelper.imm(writer, this.aarh);
        BinaryHelper.imm(writer, this.aari);
        BinaryHelper.imm(writer, this.aarj);
        BinaryHelper.imm(writer, this.aark);
        BinaryHelper.imm(writer, this.aarl);
        BinaryHelper.imm(writer, this.aarm);
        BinaryHelper.imm(writer, this.aarn);
        BinaryHelper.imm(writer, this.aaro);
        BinaryHelper.imm(writer, this.aarp);
        BinaryHelper.imm(writer, this.aarq);
        BinaryHelper.imm(writer, this.aarr);
        BinaryHelper.imm(writer, this.aars);
        BinaryHelper.imm(writer, this.aart);
        BinaryHelper.imm(writer, this.aaru);
        BinaryHelper.imm(writer, this.aarv);
        BinaryHelper.imm(writer, this.aarw);
        BinaryHelper.imm(writer, this.aarx);
        BinaryHelper.imm(writer, this.aary);
        BinaryHelper.imm(writer, this.aarz);
        BinaryHelper.imm(writer, this.aasa);
        BinaryHelper.imm(writer, this.aasb);
        BinaryHelper.imm(writer, this.aasc);
        BinaryHelper.imm(writer, this.aasd);
        BinaryHelper.imm(writer, this.aase);
        BinaryHelper.imm(writer, this.aasf);
        BinaryHelper.imm(writer, this.aasg);
        BinaryHelper.imm(writer, this.aash);
        BinaryHelper.imm(writer, this.aasi);
        BinaryHelper.imm(writer, this.aasj);
        BinaryHelper.imm(writer, this.aask);
        BinaryHelper.imm(writer, this.aasl);
        BinaryHelper.imm(writer, this.aasm);
        BinaryHelper.imm(writer, this.aasn);
        BinaryHelper.imm(writer, this.aaso);
        BinaryHelper.imm(writer, this.aasp);
        BinaryHelper.imm(writer, this.aasq);
        BinaryHelper.imm(writer, this.aasr);
        BinaryHelper.imm(writer, this.aass);
        BinaryHelper.imm(writer, this.aast);
        BinaryHelper.imm(writer, this.aasu);
        BinaryHelper.imm(writer, this.aasv);
        // aasw is the last entry written here, and WriteBody then decides which conditional blocks
        // follow.
        BinaryHelper.imm(writer, this.aasw);
    }

    /// <summary>
    /// Read only when aakt is 217 or more. It takes 30 further imn values, aasx through aaua, which
    /// continue straight after aasw with nothing in between.
    /// </summary>
    private void ReadV217Block(BinaryReader reader)
    {
        // aasx follows aasw directly in the stream, so a wrong threshold check would read these
        // values as if they belonged to a later block.
        this.aasx = BinaryHelper.imn(reader);
        this.aasy = BinaryHelper.imn(reader);
        this.aasz = BinaryHelper.imn(reader);
        this.aata = BinaryHelper.imn(reader);
        this.aatb = BinaryHelper.imn(reader);
        this.aatc = BinaryHelper.imn(reader);
        this.aatd = BinaryHelper.imn(reader);
        this.aate = BinaryHelper.imn(reader);
        this.aatf = BinaryHelper.imn(reader);
        this.aatg = BinaryHelper.imn(reader);
        this.aath = BinaryHelper.imn(reader);
        this.aati = BinaryHelper.imn(reader);
        this.aatj = BinaryHelper.imn(reader);
        this.aatk = BinaryHelper.imn(reader);
        this.aatl = BinaryHelper.imn(reader);
        this.aatm = BinaryHelper.imn(reader);
        this.aatn = BinaryHelper.imn(reader);
        this.aato = BinaryHelper.imn(reader);
        this.aatp = BinaryHelper.imn(reader);
        this.aatq = BinaryHelper.imn(reader);
        this.aatr = BinaryHelper.imn(reader);
        this.aats = BinaryHelper.imn(reader);
        this.aatt = BinaryHelper.imn(reader);
        this.aatu = BinaryHelper.imn(reader);
        this.aatv = BinaryHelper.imn(reader);
        this.aatw = BinaryHelper.imn(reader);
        this.aatx = BinaryHelper.imn(reader);
        this.aaty = BinaryHelper.imn(reader);
        this.aatz = BinaryHelper.imn(reader);
        this.aaua = BinaryHelper.imn(reader);
    }

    /// <summary>
    /// Written under the same aakt &gt;= 217 test in WriteBody, so a record whose aakt is below 217
    /// neither reads nor writes these 30 fields.
    /// </summary>
    private void WriteV217Block(BinaryWriter writer)
    {
        BinaryHelper.imm(writer, this.aasx);
        BinaryHelper.imm(writer, this.aasy);
        BinaryHelper.imm(writer, this.aasz);
        BinaryHelper.imm(writer, this.aata);
        BinaryHelper.imm(writer, this.aatb);
        BinaryHelper.imm(writer, this.aatc);
        BinaryHelper.imm(writer, this.aatd);
        BinaryHelper.imm(writer, this.aate);
        BinaryHelper.imm(writer, this.aatf);
        BinaryHelper.imm(writer, this.aatg);
        BinaryHelper.imm(writer, this.aath);
        BinaryHelper.imm(writer, this.aati);
        BinaryHelper.imm(writer, this.aatj);
        BinaryHelper.imm(writer, this.aatk);
        BinaryHelper.imm(writer, this.aatl);
        BinaryHelper.imm(writer, this.aatm);
        BinaryHelper.imm(writer, this.aatn);
        BinaryHelper.imm(writer, this.aato);
        BinaryHelper.imm(writer, this.aatp);
        BinaryHelper.imm(writer, this.aatq);
        BinaryHelper.imm(writer, this.aatr);
        BinaryHelper.imm(writer, this.aats);
        BinaryHelper.imm(writer, this.aatt);
        BinaryHelper.imm(writer, this.aatu);
        BinaryHelper.imm(writer, this.aatv);
        BinaryHelper.imm(writer, this.aatw);
        BinaryHelper.imm(writer, this.aatx);
        BinaryHelper.imm(writer, this.aaty);
        BinaryHelper.imm(writer, this.aatz);
        BinaryHelper.imm(writer, this.aaua);
    }

    /// <summary>
    /// Read only when aakt is 257 or more, and that also means the 217 block was read just before
    /// it. It holds 56 imn values, aaub through aawe.
    /// </summary>
    private void ReadV257Block(BinaryReader reader)
    {
        // aaub follows aaua with nothing in between.
        this.aaub = BinaryHelper.imn(reader);
        this.aauc = BinaryHelper.imn(reader);
        this.aaud = BinaryHelper.imn(reader);
        this.aaue = BinaryHelper.imn(reader);
        this.aauf = BinaryHelper.imn(reader);
        this.aaug = BinaryHelper.imn(reader);
        this.aauh = BinaryHelper.imn(reader);
        this.aaui = BinaryHelper.imn(reader);
        this.aauj = BinaryHelper.imn(reader);
        this.aauk = BinaryHelper.imn(reader);
        this.aaul = BinaryHelper.imn(reader);
        this.aaum = BinaryHelper.imn(reader);
        this.aaun = BinaryHelper.imn(reader);
        this.aauo = BinaryHelper.imn(reader);
        this.aaup = BinaryHelper.imn(reader);
        this.aauq = BinaryHelper.imn(reader);
        this.aaur = BinaryHelper.imn(reader);
        this.aaus = BinaryHelper.imn(reader);
        this.aaut = BinaryHelper.imn(reader);
        this.aauu = BinaryHelper.imn(reader);
        this.aauv = BinaryHelper.imn(reader);
        this.aauw = BinaryHelper.imn(reader);
        this.aaux = BinaryHelper.imn(reader);
        this.aauy = BinaryHelper.imn(reader);
        this.aauz = BinaryHelper.imn(reader);
        this.aava = BinaryHelper.imn(reader);
        this.aavb = BinaryHelper.imn(reader);
        this.aavc = BinaryHelper.imn(reader);
        this.aavd = BinaryHelper.imn(reader);
        this.aave = BinaryHelper.imn(reader);
        this.aavf = BinaryHelper.imn(reader);
        this.aavg = BinaryHelper.imn(reader);
        this.aavh = BinaryHelper.imn(reader);
        this.aavi = BinaryHelper.imn(reader);
        this.aavj = BinaryHelper.imn(reader);
        this.aavk = BinaryHelper.imn(reader);
        this.aavl = BinaryHelper.imn(reader);
        this.aavm = BinaryHelper.imn(reader);
        this.aavn = BinaryHelper.imn(reader);
        this.aavo = BinaryHelper.imn(reader);
        this.aavp = BinaryHelper.imn(reader);
        this.aavq = BinaryHelper.imn(reader);
        this.aavr = BinaryHelper.imn(reader);
        this.aavs = BinaryHelper.imn(reader);
        this.aavt = BinaryHelper.imn(reader);
        this.aavu = BinaryHelper.imn(reader);
        this.aavv = BinaryHelper.imn(reader);
        this.aavw = BinaryHelper.imn(reader);
        this.aavx = BinaryHelper.imn(reader);
        this.aavy = BinaryHelper.imn(reader);
        this.aavz = BinaryHelper.imn(reader);
        this.aawa = BinaryHelper.imn(reader);
        this.aawb = BinaryHelper.imn(reader);
        this.aawc = BinaryHelper.imn(reader);
        this.aawd = BinaryHelper.imn(reader);
        this.aawe = BinaryHelper.imn(reader);
    }

    /// <summary>
    /// Mirrors ReadV257Block using imm. WriteBody emits it after WriteV217Block, matching the read
    /// order.
    /// </summary>
    private void WriteV257Block(BinaryWriter writer)
    {
        BinaryHelper.imm(writer, this.aaub);
        BinaryHelper.imm(writer, this.aauc);
        BinaryHelper.imm(writer, this.aaud);
        BinaryHelper.imm(writer, this.aaue);
        BinaryHelper.imm(writer, this.aauf);
        BinaryHelper.imm(writer, this.aaug);
        BinaryHelper.imm(writer, this.aauh);
        BinaryHelper.imm(writer, this.aaui);
        BinaryHelper.imm(writer, this.aauj);
        BinaryHelper.imm(writer, this.aauk);
        BinaryHelper.imm(writer, this.aaul);
        BinaryHelper.imm(writer, this.aaum);
        BinaryHelper.imm(writer, this.aaun);
        BinaryHelper.imm(writer, this.aauo);
        BinaryHelper.imm(writer, this.aaup);
        BinaryHelper.imm(writer, this.aauq);
        BinaryHelper.imm(writer, this.aaur);
        BinaryHelper.imm(writer, this.aaus);
        BinaryHelper.imm(writer, this.aaut);
        BinaryHelper.imm(writer, this.aauu);
        BinaryHelper.imm(writer, this.aauv);
        BinaryHelper.imm(writer, this.aauw);
        BinaryHelper.imm(writer, this.aaux);
        BinaryHelper.imm(writer, this.aauy);
        BinaryHelper.imm(writer, this.aauz);
        BinaryHelper.imm(writer, this.aava);
        BinaryHelper.imm(writer, this.aavb);
        BinaryHelper.imm(writer, this.aavc);
        BinaryHelper.imm(writer, this.aavd);
        BinaryHelper.imm(writer, this.aave);
        BinaryHelper.imm(writer, this.aavf);
        BinaryHelper.imm(writer, this.aavg);
        BinaryHelper.imm(writer, this.aavh);
        BinaryHelper.imm(writer, this.aavi);
        BinaryHelper.imm(writer, this.aavj);
        BinaryHelper.imm(writer, this.aavk);
        BinaryHelper.imm(writer, this.aavl);
        BinaryHelper.imm(writer, this.aavm);
        BinaryHelper.imm(writer, this.aavn);
        BinaryHelper.imm(writer, this.aavo);
        BinaryHelper.imm(writer, this.aavp);
        BinaryHelper.imm(writer, this.aavq);
        BinaryHelper.imm(writer, this.aavr);
        BinaryHelper.imm(writer, this.aavs);
        BinaryHelper.imm(writer, this.aavt);
        BinaryHelper.imm(writer, this.aavu);
        BinaryHelper.imm(writer, this.aavv);
        BinaryHelper.imm(writer, this.aavw);
        BinaryHelper.imm(writer, this.aavx);
        BinaryHelper.imm(writer, this.aavy);
        BinaryHelper.imm(writer, this.aavz);
        BinaryHelper.imm(writer, this.aawa);
        BinaryHelper.imm(writer, this.aawb);
        BinaryHelper.imm(writer, this.aawc);
        BinaryHelper.imm(writer, this.aawd);
        BinaryHelper.imm(writer, this.aawe);
    }

    /// <summary>
    /// Read only when aakt is 268 or more. It holds 56 imn values, aawf through aayi.
    /// </summary>
    private void ReadV268Block(BinaryReader reader)
    {
        // aawf follows aawe directly, since the blocks are laid out in ascending threshold order.
        this.aawf = BinaryHelper.imn(reader);
        this.aawg = BinaryHelper.imn(reader);
        this.aawh = BinaryHelper.imn(reader);
        this.aawi = BinaryHelper.imn(reader);
        this.aawj = BinaryHelper.imn(reader);
        this.aawk = BinaryHelper.imn(reader);
        this.aawl = BinaryHelper.imn(reader);
        this.aawm = BinaryHelper.imn(reader);
        this.aawn = BinaryHelper.imn(reader);
        this.aawo = BinaryHelper.imn(reader);
        this.aawp = BinaryHelper.imn(reader);
        this.aawq = BinaryHelper.imn(reader);
        this.aawr = BinaryHelper.imn(reader);
        this.aaws = BinaryHelper.imn(reader);
        this.aawt = BinaryHelper.imn(reader);
        this.aawu = BinaryHelper.imn(reader);
        this.aawv = BinaryHelper.imn(reader);
        this.aaww = BinaryHelper.imn(reader);
        this.aawx = BinaryHelper.imn(reader);
        this.aawy = BinaryHelper.imn(reader);
        this.aawz = BinaryHelper.imn(reader);
        this.aaxa = BinaryHelper.imn(reader);
        this.aaxb = BinaryHelper.imn(reader);
        this.aaxc = BinaryHelper.imn(reader);
        this.aaxd = BinaryHelper.imn(reader);
        this.aaxe = BinaryHelper.imn(reader);
        this.aaxf = BinaryHelper.imn(reader);
        this.aaxg = BinaryHelper.imn(reader);
        this.aaxh = BinaryHelper.imn(reader);
        this.aaxi = BinaryHelper.imn(reader);
        this.aaxj = BinaryHelper.imn(reader);
        this.aaxk = BinaryHelper.imn(reader);
        this.aaxl = BinaryHelper.imn(reader);
        this.aaxm = BinaryHelper.imn(reader);
        this.aaxn = BinaryHelper.imn(reader);
        this.aaxo = BinaryHelper.imn(reader);
        this.aaxp = BinaryHelper.imn(reader);
        this.aaxq = BinaryHelper.imn(reader);
        this.aaxr = BinaryHelper.imn(reader);
        this.aaxs = BinaryHelper.imn(reader);
        this.aaxt = BinaryHelper.imn(reader);
        this.aaxu = BinaryHelper.imn(reader);
        this.aaxv = BinaryHelper.imn(reader);
        this.aaxw = BinaryHelper.imn(reader);
        this.aaxx = BinaryHelper.imn(reader);
        this.aaxy = BinaryHelper.imn(reader);
        this.aaxz = BinaryHelper.imn(reader);
        this.aaya = BinaryHelper.imn(reader);
        this.aayb = BinaryHelper.imn(reader);
        this.aayc = BinaryHelper.imn(reader);
        this.aayd = BinaryHelper.imn(reader);
        this.aaye = BinaryHelper.imn(reader);
        this.aayf = BinaryHelper.imn(reader);
        this.aayg = BinaryHelper.imn(reader);
        this.aayh = BinaryHelper.imn(reader);
        this.aayi = BinaryHelper.imn(reader);
    }

    /// <summary>
    /// Mirrors ReadV268Block. The four conditional blocks build on each other, so for aakt &gt;=
    /// 268 this block follows both the 217 and 257 blocks.
    /// </summary>
    private void WriteV268Block(BinaryWriter writer)
    {
        BinaryHelper.imm(writer, this.aawf);
        BinaryHelper.imm(writer, this.aawg);
        BinaryHelper.imm(writer, this.aawh);
        BinaryHelper.imm(writer, this.aawi);
        BinaryHelper.imm(writer, this.aawj);
        BinaryHelper.imm(writer, this.aawk);
        BinaryHelper.imm(writer, this.aawl);
        BinaryHelper.imm(writer, this.aawm);
        BinaryHelper.imm(writer, this.aawn);
        BinaryHelper.imm(writer, this.aawo);
        BinaryHelper.imm(writer, this.aawp);
        BinaryHelper.imm(writer, this.aawq);
        BinaryHelper.imm(writer, this.aawr);
        BinaryHelper.imm(writer, this.aaws);
        BinaryHelper.imm(writer, this.aawt);
        BinaryHelper.imm(writer, this.aawu);
        BinaryHelper.imm(writer, this.aawv);
        BinaryHelper.imm(writer, this.aaww);
        BinaryHelper.imm(writer, this.aawx);
        BinaryHelper.imm(writer, this.aawy);
        BinaryHelper.imm(writer, this.aawz);
        BinaryHelper.imm(writer, this.aaxa);
        BinaryHelper.imm(writer, this.aaxb);
        BinaryHelper.imm(writer, this.aaxc);
        BinaryHelper.imm(writer, this.aaxd);
        BinaryHelper.imm(writer, this.aaxe);
        BinaryHelper.imm(writer, this.aaxf);
        BinaryHelper.imm(writer, this.aaxg);
        BinaryHelper.imm(writer, this.aaxh);
        BinaryHelper.imm(writer, this.aaxi);
        BinaryHelper.imm(writer, this.aaxj);
        BinaryHelper.imm(writer, this.aaxk);
        BinaryHelper.imm(writer, this.aaxl);
        BinaryHelper.imm(writer, this.aaxm);
        BinaryHelper.imm(writer, this.aaxn);
        BinaryHelper.imm(writer, this.aaxo);
        BinaryHelper.imm(writer, this.aaxp);
        BinaryHelper.imm(writer, this.aaxq);
        BinaryHelper.imm(writer, this.aaxr);
        BinaryHelper.imm(writer, this.aaxs);
        BinaryHelper.imm(writer, this.aaxt);
        BinaryHelper.imm(writer, this.aaxu);
        BinaryHelper.imm(writer, this.aaxv);
        BinaryHelper.imm(writer, this.aaxw);
        BinaryHelper.imm(writer, this.aaxx);
        BinaryHelper.imm(writer, this.aaxy);
        BinaryHelper.imm(writer, this.aaxz);
        BinaryHelper.imm(writer, this.aaya);
        BinaryHelper.imm(writer, this.aayb);
        BinaryHelper.imm(writer, this.aayc);
        BinaryHelper.imm(writer, this.aayd);
        BinaryHelper.imm(writer, this.aaye);
        BinaryHelper.imm(writer, this.aayf);
        BinaryHelper.imm(writer, this.aayg);
        BinaryHelper.imm(writer, this.aayh);
        BinaryHelper.imm(writer, this.aayi);
    }

    /// <summary>
    /// Read only when aakt is 274 or more. A single raw 152-byte array, aayj, closes the body.
    /// </summary>
    private void ReadV274Block(BinaryReader reader)
    {
        // At the end of the stream ReadBytes returns whatever remains, possibly fewer than 152
        // bytes, without throwing.
        this.aayj = reader.ReadBytes(152);
    }

    /// <summary>
    /// Writes aayj raw with no length prefix, so it must be exactly 152 bytes for a later
    /// ReadV274Block to stop at the right place.
    /// </summary>
    private void WriteV274Block(BinaryWriter writer)
    {
        writer.Write(this.aayj);
    }

    /// <summary>
    /// Fills the fields in stream order: header, aald, identity block, aalg, metrics block, aals,
    /// the run of 186 values, then the conditional blocks. The three values read between blocks
    /// through imo are part of the layout and must stay in these positions. For aakt = 260 the
    /// checks read the 217 and 257 blocks and skip the 268 and 274 ones; for aakt = 100 the body
    /// stops after the run of 186 values.
    /// </summary>
    protected override void ReadBody(BinaryReader reader)
    {
        this.ReadHeader(reader);
        // aald sits between the header and the identity block. It is read here rather than inside
        // either block method, and WriteBody writes it at the same point.
        this.aald = BinaryHelper.imo(reader);
        this.ReadIdentityBlock(reader);
        // aalg separates the identity block from the metrics block.
        this.aalg = BinaryHelper.imo(reader);
        this.ReadMetricsBlock(reader);
        // aals comes between the metrics block and the run of 186 values read next.
        this.aals = BinaryHelper.imo(reader);
        this.ReadOffsetTable(reader);
        // These are independent ifs, not else-ifs, so every threshold at or below aakt adds its
        // block in ascending order. aakt = 300 reads all four blocks.
        if (this.aakt >= 217)
        {
            this.ReadV217Block(reader);
        }
        if (this.aakt >= 257)
        {
            this.ReadV257Block(reader);
        }
        if (this.aakt >= 268)
        {
            this.ReadV268Block(reader);
        }
        // 274 is the highest threshold checked, so an aakt above it reads nothing beyond the 152
        // bytes of aayj.
        if (this.aakt >= 274)
        {
            this.ReadV274Block(reader);
        }
    }

    /// <summary>
    /// Writes the fields in the same order ReadBody reads them. The conditional blocks are chosen
    /// from the current aakt, not from the value that was read. Changing aakt before writing
    /// therefore changes how many blocks are emitted and how a reader will split the result.
    /// </summary>
    protected override void WriteBody(BinaryWriter writer)
    {
        this.WriteHeader(writer);
        // Written at the same point where ReadBody reads aald, between the header and the identity
        // block.
        BinaryHelper.imm(writer, this.aald);
        this.WriteIdentityBlock(writer);
        BinaryHelper.imm(writer, this.aalg);
        this.WriteMetricsBlock(writer);
        // aals goes out just before the run of 186 values, matching its read position.
        BinaryHelper.imm(writer, this.aals);
        this.WriteOffsetTable(writer);
        // These are the same thresholds as in ReadBody. Keeping the two lists identical is what
        // lets a written body be read back field for field.
        if (this.aakt >= 217)
        {
            this.WriteV217Block(writer);
        }
        if (this.aakt >= 257)
        {
            this.WriteV257Block(writer);
        }
        if (this.aakt >= 268)
        {
            this.WriteV268Block(writer);
        }
        if (this.aakt >= 274)
        {
            // This is the last write of the body; nothing follows aayj.
            this.WriteV274Block(writer);
        }
    }

    /// <summary>
    /// For each of 44 fields in the run of 186 values, adds delta when the field's value is
    /// strictly greater than position. With position 1000 and delta 16, a field holding 1200
    /// becomes 1216, while fields holding 1000 or 800 stay as they were. A negative delta moves the
    /// same fields down by that amount. Each field is tested only against its own value, so the
    /// order of the checks doesn't change the outcome. No field in the header, identity, metrics or
    /// conditional blocks is touched.
    /// </summary>
    public void Advance(long position, long delta)
    {
        // The test is strict, so a value equal to position is left alone. The checks run in an
        // order unrelated to the order the fields have in the stream.
        if (this.aamt > position)
        {
            this.aamt += delta;
        }
        if (this.aapp > position)
        {
            this.aapp += delta;
        }
        if (this.aanf > position)
        {
            this.aanf += delta;
        }
        if (this.aapl > position)
        {
            this.aapl += delta;
        }
        if (this.aand > position)
        {
            this.aand += delta;
        }
        if (this.aanb > position)
        {
            this.aanb += delta;
        }
        if (this.aaqh > position)
        {
            this.aaqh += delta;
        }
        if (this.aanh > position)
        {
            this.aanh += delta;
        }
        if (this.aamz > position)
        {
            this.aamz += delta;
        }
        if (this.aaqd > position)
        {
            this.aaqd += delta;
        }
        // aash is one of the adjusted fields from the later part of the run, next to aasf and aast
        // below.
        if (this.aash > position)
        {
            this.aash += delta;
        }
        if (this.aaoz > position)
        {
            this.aaoz += delta;
        }
        if (this.aapb > position)
        {
            this.aapb += delta;
        }
        if (this.aanl > position)
        {
            this.aanl += delta;
        }
        if (this.aann > position)
        {
            this.aann += delta;
        }
        if (this.aapz > position)
        {
            this.aapz += delta;
        }
        if (this.aaox > position)
        {
            this.aaox += delta;
        }
        if (this.aaov > position)
        {
            this.aaov += delta;
        }
        if (this.aaop > position)
        {
            this.aaop += delta;
        }
        if (this.aanj > position)
        {
            this.aanj += delta;
        }
        if (this.aarb > position)
        {
            this.aarb += delta;
        }
        if (this.aaqn > position)
        {
            this.aaqn += delta;
        }
        if (this.aapx > position)
        {
            this.aapx += delta;
        }
        if (this.aarl > position)
        {
            this.aarl += delta;
        }
        if (this.aasf > position)
        {
            this.aasf += delta;
        }
        if (this.aapv > position)
        {
            this.aapv += delta;
        }
        if (this.aapt > position)
        {
            this.aapt += delta;
        }
        if (this.aarh > position)
        {
            this.aarh += delta;
        }
        // aast is included, but aasu, aasv and aasw after it in the run are not.
        if (this.aast > position)
        {
            this.aast += delta;
        }
        if (this.aanp > position)
        {
            this.aanp += delta;
        }
        if (this.aard > position)
        {
            this.aard += delta;
        }
        if (this.aaqj > position)
        {
            this.aaqj += delta;
        }
        if (this.aanv > position)
        {
            this.aanv += delta;
        }
        if (this.aanz > position)
        {
            this.aanz += delta;
        }
        if (this.aanx > position)
        {
            this.aanx += delta;
        }
        if (this.aant > position)
        {
            this.aant += delta;
        }
        if (this.aaob > position)
        {
            this.aaob += delta;
        }
        if (this.aaoh > position)
        {
            this.aaoh += delta;
        }
        if (this.aapd > position)
        {
            this.aapd += delta;
        }
        if (this.aapr > position)
        {
            this.aapr += delta;
        }
        if (this.aamx > position)
        {
            this.aamx += delta;
        }
        if (this.aaod > position)
        {
            this.aaod += delta;
        }
        if (this.aaof > position)
        {
            this.aaof += delta;
        }
        // aanr is the last field checked. A call shifts none, some or all of the 44 fields,
        // depending only on how each value compares to position.
        if (this.aanr > position)
        {
            this.aanr += delta;
        }
    }
}
