/// <summary>
/// Reads and writes one binary record as a fixed sequence of header values, byte blocks and value
/// tables, and offers a bit flag and a bulk shift over selected stored values. DeserializeState and
/// SerializeState call paired Read/Write helpers in exactly the same order, so each helper pair
/// must stay a mirror image for a record to round-trip. The second header value, acbl, is read
/// first and then decides which of the later tables are present, with the same thresholds used on
/// both read and write. IsExtended and AdvanceTimers work only on fields these helpers fill, so
/// they are meaningful only after a record is loaded or its fields are set.
/// </summary>
class SaveState : RecordBase
{
    #region Properties

    /// <summary>
    /// Exposes bit 0x200 of the packed header value acbp as a boolean, leaving every other bit as
    /// it is, so the flag is saved by WriteHeader along with the rest of acbp.
    /// </summary>
    public bool IsExtended
    {
        get
        {
            // Only the 0x200 bit is tested, so acbp = 0x0201 reads as true, and acbp = 0x01FF (bit
            // 9 clear) reads as false even though many lower bits are set.
            return (acbp & 0x200) != 0x0;
        }
        set
        {
            if (value)
            {
                // Setting the bit is idempotent: 0x0001 becomes 0x0201, and 0x0201 stays 0x0201.
                acbp |= 0x200;
            }
            else
            {
                // The mask 0xFDFF has every low-16 bit set except 0x200, so only the flag is
                // cleared: 0x0201 becomes 0x0001, while a value without the bit passes through
                // unchanged.
                acbp &= 0xFDFF;
            }
        }
    }

    #endregion
    #region Serialization

    /// <summary>
    /// Reads the fixed header block in stream order. acbl, the second value, is the one
    /// DeserializeState later compares against its thresholds, so this method must run before any
    /// version-gated table. WriteHeader has to emit the same fields in the same order and with the
    /// same BinaryHelper calls.
    /// </summary>
    void ReadHeader(System.IO.BinaryReader A_0)
    {
        // The first seven values all go through BinaryHelper.icz, and WriteHeader writes them back
        // with BinaryHelper.icx, so these two helpers must stay inverse to each other for the
        // header to round-trip.
        acbk = BinaryHelper.icz(A_0);
        acbl = BinaryHelper.icz(A_0);
        acbm = BinaryHelper.icz(A_0);
        acbn = BinaryHelper.icz(A_0);
        acbo = BinaryHelper.icz(A_0);
        acbp = BinaryHelper.icz(A_0);
        acbq = BinaryHelper.icz(A_0);
        // ReadInt32 consumes four little-endian bytes and throws EndOfStreamException if the
        // stream ends first, which aborts the whole DeserializeState call with the record partly
        // filled.
        acbr = A_0.ReadInt32();
        acbs = A_0.ReadByte();
        acbt = A_0.ReadByte();
        // Reads 0xC (12) raw bytes. BinaryReader.ReadBytes returns a shorter array instead of
        // throwing when the stream ends early, and WriteHeader then writes back only that many
        // bytes.
        acbu = A_0.ReadBytes(0xc);
    }

    /// <summary>
    /// Mirror of ReadHeader: seven icx values, one Int32, two single bytes, then the acbu byte
    /// array written at whatever length it currently has, so the header size on output depends on
    /// acbu holding 12 bytes.
    /// </summary>
    void WriteHeader(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.icx(A_0, acbk);
        BinaryHelper.icx(A_0, acbl);
        BinaryHelper.icx(A_0, acbm);
        BinaryHelper.icx(A_0, acbn);
        BinaryHelper.icx(A_0, acbo);
        BinaryHelper.icx(A_0, acbp);
        BinaryHelper.icx(A_0, acbq);
        A_0.Write(acbr);
        A_0.Write(acbs);
        A_0.Write(acbt);
        A_0.Write(acbu);
    }

    /// <summary>
    /// Reads the identity block: a 26-byte (0x1A) raw array followed by one icz value, matching
    /// WriteIdentity field for field.
    /// </summary>
    void ReadIdentity(System.IO.BinaryReader A_0)
    {
        // Kept as raw bytes and written back unchanged, so the 26 bytes round-trip without
        // interpretation by this class.
        acbw = A_0.ReadBytes(0x1a);
        acbx = BinaryHelper.icz(A_0);
    }

    /// <summary>
    /// Writes acbw at its current array length, then acbx with icx. If acbw was replaced with an
    /// array of another length, every later field in the output shifts by the difference.
    /// </summary>
    void WriteIdentity(System.IO.BinaryWriter A_0)
    {
        A_0.Write(acbw);
        BinaryHelper.icx(A_0, acbx);
    }

    /// <summary>
    /// Reads the counters block: one icy value, an 8-byte array, eight 32-bit integers and a
    /// 44-byte (0x2C) array. WriteCounters must keep this exact order.
    /// </summary>
    void ReadCounters(System.IO.BinaryReader A_0)
    {
        // Unlike the header, this value goes through BinaryHelper.icy, and WriteCounters writes it
        // back with icx, so icy and icx are the pair that must agree here and in all four tables.
        acbz = BinaryHelper.icy(A_0);
        acca = A_0.ReadBytes(0x8);
        accb = A_0.ReadInt32();
        accc = A_0.ReadInt32();
        accd = A_0.ReadInt32();
        acce = A_0.ReadInt32();
        accf = A_0.ReadInt32();
        accg = A_0.ReadInt32();
        acch = A_0.ReadInt32();
        acci = A_0.ReadInt32();
        // The 0x2C (44) bytes closing the block are stored raw and written back unchanged, subject
        // to the same short-read behaviour of ReadBytes at stream end as the other byte blocks.
        accj = A_0.ReadBytes(0x2c);
    }

    /// <summary>
    /// Mirror of ReadCounters; the eight Int32 writes each produce four bytes, so the block's size
    /// is fixed apart from the lengths of the acca and accj arrays.
    /// </summary>
    void WriteCounters(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.icx(A_0, acbz);
        A_0.Write(acca);
        A_0.Write(accb);
        A_0.Write(accc);
        A_0.Write(accd);
        A_0.Write(acce);
        A_0.Write(accf);
        A_0.Write(accg);
        A_0.Write(acch);
        A_0.Write(acci);
        A_0.Write(accj);
    }

    /// <summary>
    /// Reads the primary table, 186 consecutive values from accl through acjo, each with
    /// BinaryHelper.icy. This table is present for every value of acbl, and AdvanceTimers adjusts a
    /// subset of its fields.
    /// </summary>
    void ReadPrimaryTable(System.IO.BinaryReader A_0)
    {
        // Field order here defines the on-disk layout; inserting, removing or reordering a line
        // must be repeated in WritePrimaryTable at the same position.
        accl = BinaryHelper.icy(A_0);
        accm = BinaryHelper.icy(A_0);
        accn = BinaryHelper.icy(A_0);
        acco = BinaryHelper.icy(A_0);
        accp = BinaryHelper.icy(A_0);
        accq = BinaryHelper.icy(A_0);
        accr = BinaryHelper.icy(A_0);
        accs = BinaryHelper.icy(A_0);
        acct = BinaryHelper.icy(A_0);
        accu = BinaryHelper.icy(A_0);
        accv = BinaryHelper.icy(A_0);
        accw = BinaryHelper.icy(A_0);
        accx = BinaryHelper.icy(A_0);
        accy = BinaryHelper.icy(A_0);
        accz = BinaryHelper.icy(A_0);
        acda = BinaryHelper.icy(A_0);
        acdb = BinaryHelper.icy(A_0);
        acdc = BinaryHelper.icy(A_0);
        acdd = BinaryHelper.icy(A_0);
        acde = BinaryHelper.icy(A_0);
        acdf = BinaryHelper.icy(A_0);
        acdg = BinaryHelper.icy(A_0);
        acdh = BinaryHelper.icy(A_0);
        acdi = BinaryHelper.icy(A_0);
        acdj = BinaryHelper.icy(A_0);
        acdk = BinaryHelper.icy(A_0);
        acdl = BinaryHelper.icy(A_0);
        acdm = BinaryHelper.icy(A_0);
        acdn = BinaryHelper.icy(A_0);
        acdo = BinaryHelper.icy(A_0);
        acdp = BinaryHelper.icy(A_0);
        acdq = BinaryHelper.icy(A_0);
        acdr = BinaryHelper.icy(A_0);
        acds = BinaryHelper.icy(A_0);
        acdt = BinaryHelper.icy(A_0);
        acdu = BinaryHelper.icy(A_0);
        acdv = BinaryHelper.icy(A_0);
        acdw = BinaryHelper.icy(A_0);
        acdx = BinaryHelper.icy(A_0);
        acdy = BinaryHelper.icy(A_0);
        acdz = BinaryHelper.icy(A_0);
        acea = BinaryHelper.icy(A_0);
        aceb = BinaryHelper.icy(A_0);
        acec = BinaryHelper.icy(A_0);
        aced = BinaryHelper.icy(A_0);
        acee = BinaryHelper.icy(A_0);
        acef = BinaryHelper.icy(A_0);
        aceg = BinaryHelper.icy(A_0);
        aceh = BinaryHelper.icy(A_0);
        acei = BinaryHelper.icy(A_0);
        acej = BinaryHelper.icy(A_0);
        acek = BinaryHelper.icy(A_0);
        acel = BinaryHelper.icy(A_0);
        acem = BinaryHelper.icy(A_0);
        acen = BinaryHelper.icy(A_0);
        aceo = BinaryHelper.icy(A_0);
        acep = BinaryHelper.icy(A_0);
        aceq = BinaryHelper.icy(A_0);
        acer = BinaryHelper.icy(A_0);
        aces = BinaryHelper.icy(A_0);
        acet = BinaryHelper.icy(A_0);
        aceu = BinaryHelper.icy(A_0);
        acev = BinaryHelper.icy(A_0);
        acew = BinaryHelper.icy(A_0);
        acex = BinaryHelper.icy(A_0);
        acey = BinaryHelper.icy(A_0);
        acez = BinaryHelper.icy(A_0);
        acfa = BinaryHelper.icy(A_0);
        acfb = BinaryHelper.icy(A_0);
        acfc = BinaryHelper.icy(A_0);
        acfd = BinaryHelper.icy(A_0);
        acfe = BinaryHelper.icy(A_0);
        acff = BinaryHelper.icy(A_0);
        acfg = BinaryHelper.icy(A_0);
        acfh = BinaryHelper.icy(A_0);
        acfi = BinaryHelper.icy(A_0);
        acfj = BinaryHelper.icy(A_0);
        acfk = BinaryHelper.icy(A_0);
        acfl = BinaryHelper.icy(A_0);
        acfm = BinaryHelper.icy(A_0);
        acfn = BinaryHelper.icy(A_0);
        acfo = BinaryHelper.icy(A_0);
        acfp = BinaryHelper.icy(A_0);
        acfq = BinaryHelper.icy(A_0);
        acfr = BinaryHelper.icy(A_0);
        acfs = BinaryHelper.icy(A_0);
        acft = BinaryHelper.icy(A_0);
        acfu = BinaryHelper.icy(A_0);
        acfv = BinaryHelper.icy(A_0);
        acfw = BinaryHelper.icy(A_0);
        acfx = BinaryHelper.icy(A_0);
        acfy = BinaryHelper.icy(A_0);
        acfz = BinaryHelper.icy(A_0);
        acga = BinaryHelper.icy(A_0);
        acgb = BinaryHelper.icy(A_0);
        acgc = BinaryHelper.icy(A_0);
        acgd = BinaryHelper.icy(A_0);
        acge = BinaryHelper.icy(A_0);
        acgf = BinaryHelper.icy(A_0);
        acgg = BinaryHelper.icy(A_0);
        acgh = BinaryHelper.icy(A_0);
        acgi = BinaryHelper.icy(A_0);
        acgj = BinaryHelper.icy(A_0);
        acgk = BinaryHelper.icy(A_0);
        acgl = BinaryHelper.icy(A_0);
        acgm = BinaryHelper.icy(A_0);
        acgn = BinaryHelper.icy(A_0);
        acgo = BinaryHelper.icy(A_0);
        acgp = BinaryHelper.icy(A_0);
        acgq = BinaryHelper.icy(A_0);
        acgr = BinaryHelper.icy(A_0);
        acgs = BinaryHelper.icy(A_0);
        acgt = BinaryHelper.icy(A_0);
        acgu = BinaryHelper.icy(A_0);
        acgv = BinaryHelper.icy(A_0);
        acgw = BinaryHelper.icy(A_0);
        acgx = BinaryHelper.icy(A_0);
        acgy = BinaryHelper.icy(A_0);
        acgz = BinaryHelper.icy(A_0);
        acha = BinaryHelper.icy(A_0);
        achb = BinaryHelper.icy(A_0);
        achc = BinaryHelper.icy(A_0);
        achd = BinaryHelper.icy(A_0);
        ache = BinaryHelper.icy(A_0);
        achf = BinaryHelper.icy(A_0);
        achg = BinaryHelper.icy(A_0);
        achh = BinaryHelper.icy(A_0);
        achi = BinaryHelper.icy(A_0);
        achj = BinaryHelper.icy(A_0);
        achk = BinaryHelper.icy(A_0);
        achl = BinaryHelper.icy(A_0);
        achm = BinaryHelper.icy(A_0);
        achn = BinaryHelper.icy(A_0);
        acho = BinaryHelper.icy(A_0);
        achp = BinaryHelper.icy(A_0);
        achq = BinaryHelper.icy(A_0);
        achr = BinaryHelper.icy(A_0);
        achs = BinaryHelper.icy(A_0);
        acht = BinaryHelper.icy(A_0);
        achu = BinaryHelper.icy(A_0);
        achv = BinaryHelper.icy(A_0);
        achw = BinaryHelper.icy(A_0);
        achx = BinaryHelper.icy(A_0);
        achy = BinaryHelper.icy(A_0);
        achz = BinaryHelper.icy(A_0);
        acia = BinaryHelper.icy(A_0);
        acib = BinaryHelper.icy(A_0);
        acic = BinaryHelper.icy(A_0);
        acid = BinaryHelper.icy(A_0);
        acie = BinaryHelper.icy(A_0);
        acif = BinaryHelper.icy(A_0);
        acig = BinaryHelper.icy(A_0);
        acih = BinaryHelper.icy(A_0);
        acii = BinaryHelper.icy(A_0);
        acij = BinaryHelper.icy(A_0);
        acik = BinaryHelper.icy(A_0);
        acil = BinaryHelper.icy(A_0);
        acim = BinaryHelper.icy(A_0);
        acin = BinaryHelper.icy(A_0);
        acio = BinaryHelper.icy(A_0);
        acip = BinaryHelper.icy(A_0);
        aciq = BinaryHelper.icy(A_0);
        acir = BinaryHelper.icy(A_0);
        acis = BinaryHelper.icy(A_0);
        acit = BinaryHelper.icy(A_0);
        aciu = BinaryHelper.icy(A_0);
        aciv = BinaryHelper.icy(A_0);
        aciw = BinaryHelper.icy(A_0);
        acix = BinaryHelper.icy(A_0);
        aciy = BinaryHelper.icy(A_0);
        aciz = BinaryHelper.icy(A_0);
        acja = BinaryHelper.icy(A_0);
        acjb = BinaryHelper.icy(A_0);
        acjc = BinaryHelper.icy(A_0);
        acjd = BinaryHelper.icy(A_0);
        acje = BinaryHelper.icy(A_0);
        acjf = BinaryHelper.icy(A_0);
        acjg = BinaryHelper.icy(A_0);
        acjh = BinaryHelper.icy(A_0);
        acji = BinaryHelper.icy(A_0);
        acjj = BinaryHelper.icy(A_0);
        acjk = BinaryHelper.icy(A_0);
        acjl = BinaryHelper.icy(A_0);
        acjm = BinaryHelper.icy(A_0);
        acjn = BinaryHelper.icy(A_0);
        acjo = BinaryHelper.icy(A_0);
    }

    /// <summary>
    /// Writes the 186 primary-table fields with icx in the same order ReadPrimaryTable reads them.
    /// </summary>
    void WritePrimaryTable(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.icx(A_0, accl);
        BinaryHelper.icx(A_0, accm);
        BinaryHelper.icx(A_0, accn);
        BinaryHelper.icx(A_0, acco);
        BinaryHelper.icx(A_0, accp);
        BinaryHelper.icx(A_0, accq);
        BinaryHelper.icx(A_0, accr);
        BinaryHelper.icx(A_0, accs);
        BinaryHelper.icx(A_0, acct);
        BinaryHelper.icx(A_0, accu);
        BinaryHelper.icx(A_0, accv);
        BinaryHelper.icx(A_0, accw);
        BinaryHelper.icx(A_0, accx);
        BinaryHelper.icx(A_0, accy);
        BinaryHelper.icx(A_0, accz);
        BinaryHelper.icx(A_0, acda);
        BinaryHelper.icx(A_0, acdb);
        BinaryHelper.icx(A_0, acdc);
        BinaryHelper.icx(A_0, acdd);
        BinaryHelper.icx(A_0, acde);
        BinaryHelper.icx(A_0, acdf);
        BinaryHelper.icx(A_0, acdg);
        BinaryHelper.icx(A_0, acdh);
        BinaryHelper.icx(A_0, acdi);
        BinaryHelper.icx(A_0, acdj);
        BinaryHelper.icx(A_0, acdk);
        BinaryHelper.icx(A_0, acdl);
        BinaryHelper.icx(A_0, acdm);
        BinaryHelper.icx(A_0, acdn);
        BinaryHelper.icx(A_0, acdo);
        BinaryHelper.icx(A_0, acdp);
        BinaryHelper.icx(A_0, acdq);
        BinaryHelper.icx(A_0, acdr);
        BinaryHelper.icx(A_0, acds);
        BinaryHelper.icx(A_0, acdt);
        BinaryHelper.icx(A_0, acdu);
        BinaryHelper.icx(A_0, acdv);
        BinaryHelper.icx(A_0, acdw);
        BinaryHelper.icx(A_0, acdx);
        BinaryHelper.icx(A_0, acdy);
        BinaryHelper.icx(A_0, acdz);
        BinaryHelper.icx(A_0, acea);
        BinaryHelper.icx(A_0, aceb);
        BinaryHelper.icx(A_0, acec);
        BinaryHelper.icx(A_0, aced);
        BinaryHelper.icx(A_0, acee);
        BinaryHelper.icx(A_0, acef);
        BinaryHelper.icx(A_0, aceg);
        BinaryHelper.icx(A_0, aceh);
        BinaryHelper.icx(A_0, acei);
        BinaryHelper.icx(A_0, acej);
        BinaryHelper.icx(A_0, acek);
        BinaryHelper.icx(A_0, acel);
        BinaryHelper.icx(A_0, acem);
        BinaryHelper.icx(A_0, acen);
        BinaryHelper.icx(A_0, aceo);
        BinaryHelper.icx(A_0, acep);
        BinaryHelper.icx(A_0, aceq);
        BinaryHelper.icx(A_0, acer);
        BinaryHelper.icx(A_0, aces);
        BinaryHelper.icx(A_0, acet);
        BinaryHelper.icx(A_0, aceu);
        BinaryHelper.icx(A_0, acev);
        BinaryHelper.icx(A_0, acew);
        BinaryHelper.icx(A_0, acex);
        BinaryHelper.icx(A_0, acey);
        BinaryHelper.icx(A_0, acez);
        BinaryHelper.icx(A_0, acfa);
        BinaryHelper.icx(A_0, acfb);
        BinaryHelper.icx(A_0, acfc);
        BinaryHelper.icx(A_0, acfd);
        BinaryHelper.icx(A_0, acfe);
        BinaryHelper.icx(A_0, acff);
        BinaryHelper.icx(A_0, acfg);
        BinaryHelper.icx(A_0, acfh);
        BinaryHelper.icx(A_0, acfi);
        BinaryHelper.icx(A_0, acfj);
        BinaryHelper.icx(A_0, acfk);
        BinaryHelper.icx(A_0, acfl);
        BinaryHelper.icx(A_0, acfm);
        BinaryHelper.icx(A_0, acfn);
        BinaryHelper.icx(A_0, acfo);
        BinaryHelper.icx(A_0, acfp);
        BinaryHelper.icx(A_0, acfq);
        BinaryHelper.icx(A_0, acfr);
        BinaryHelper.icx(A_0, acfs);
        BinaryHelper.icx(A_0, acft);
        BinaryHelper.icx(A_0, acfu);
        BinaryHelper.icx(A_0, acfv);
        BinaryHelper.icx(A_0, acfw);
        BinaryHelper.icx(A_0, acfx);
        BinaryHelper.icx(A_0, acfy);
        BinaryHelper.icx(A_0, acfz);
        BinaryHelper.icx(A_0, acga);
        BinaryHelper.icx(A_0, acgb);
        BinaryHelper.icx(A_0, acgc);
        BinaryHelper.icx(A_0, acgd);
        BinaryHelper.icx(A_0, acge);
        BinaryHelper.icx(A_0, acgf);
        BinaryHelper.icx(A_0, acgg);
        BinaryHelper.icx(A_0, acgh);
        BinaryHelper.icx(A_0, acgi);
        BinaryHelper.icx(A_0, acgj);
        BinaryHelper.icx(A_0, acgk);
        BinaryHelper.icx(A_0, acgl);
        BinaryHelper.icx(A_0, acgm);
        BinaryHelper.icx(A_0, acgn);
        BinaryHelper.icx(A_0, acgo);
        BinaryHelper.icx(A_0, acgp);
        BinaryHelper.icx(A_0, acgq);
        BinaryHelper.icx(A_0, acgr);
        BinaryHelper.icx(A_0, acgs);
        BinaryHelper.icx(A_0, acgt);
        BinaryHelper.icx(A_0, acgu);
        BinaryHelper.icx(A_0, acgv);
        BinaryHelper.icx(A_0, acgw);
        BinaryHelper.icx(A_0, acgx);
        BinaryHelper.icx(A_0, acgy);
        BinaryHelper.icx(A_0, acgz);
        BinaryHelper.icx(A_0, acha);
        BinaryHelper.icx(A_0, achb);
        BinaryHelper.icx(A_0, achc);
        BinaryHelper.icx(A_0, achd);
        BinaryHelper.icx(A_0, ache);
        BinaryHelper.icx(A_0, achf);
        BinaryHelper.icx(A_0, achg);
        BinaryHelper.icx(A_0, achh);
        BinaryHelper.icx(A_0, achi);
        BinaryHelper.icx(A_0, achj);
        BinaryHelper.icx(A_0, achk);
        BinaryHelper.icx(A_0, achl);
        BinaryHelper.icx(A_0, achm);
        BinaryHelper.icx(A_0, achn);
        BinaryHelper.icx(A_0, acho);
        BinaryHelper.icx(A_0, achp);
        BinaryHelper.icx(A_0, achq);
        BinaryHelper.icx(A_0, achr);
        BinaryHelper.icx(A_0, achs);
        BinaryHelper.icx(A_0, acht);
        BinaryHelper.icx(A_0, achu);
        BinaryHelper.icx(A_0, achv);
        BinaryHelper.icx(A_0, achw);
        BinaryHelper.icx(A_0, achx);
        BinaryHelper.icx(A_0, achy);
        BinaryHelper.icx(A_0, achz);
        BinaryHelper.icx(A_0, acia);
        BinaryHelper.icx(A_0, acib);
        BinaryHelper.icx(A_0, acic);
        BinaryHelper.icx(A_0, acid);
        BinaryHelper.icx(A_0, acie);
        BinaryHelper.icx(A_0, acif);
        BinaryHelper.icx(A_0, acig);
        BinaryHelper.icx(A_0, acih);
        BinaryHelper.icx(A_0, acii);
        BinaryHelper.icx(A_0, acij);
        BinaryHelper.icx(A_0, acik);
        BinaryHelper.icx(A_0, acil);
        BinaryHelper.icx(A_0, acim);
        BinaryHelper.icx(A_0, acin);
        BinaryHelper.icx(A_0, acio);
        BinaryHelper.icx(A_0, acip);
        BinaryHelper.icx(A_0, aciq);
        BinaryHelper.icx(A_0, acir);
        BinaryHelper.icx(A_0, acis);
        BinaryHelper.icx(A_0, acit);
        BinaryHelper.icx(A_0, aciu);
        BinaryHelper.icx(A_0, aciv);
        BinaryHelper.icx(A_0, aciw);
        BinaryHelper.icx(A_0, acix);
        BinaryHelper.icx(A_0, aciy);
        BinaryHelper.icx(A_0, aciz);
        BinaryHelper.icx(A_0, acja);
        BinaryHelper.icx(A_0, acjb);
        BinaryHelper.icx(A_0, acjc);
        BinaryHelper.icx(A_0, acjd);
        BinaryHelper.icx(A_0, acje);
        BinaryHelper.icx(A_0, acjf);
        BinaryHelper.icx(A_0, acjg);
        BinaryHelper.icx(A_0, acjh);
        BinaryHelper.icx(A_0, acji);
        BinaryHelper.icx(A_0, acjj);
        BinaryHelper.icx(A_0, acjk);
        BinaryHelper.icx(A_0, acjl);
        BinaryHelper.icx(A_0, acjm);
        BinaryHelper.icx(A_0, acjn);
        BinaryHelper.icx(A_0, acjo);
    }

    /// <summary>
    /// Reads the secondary table, 30 icy values from acjp through acks. DeserializeState calls it
    /// only when acbl is at least 217.
    /// </summary>
    void ReadSecondaryTable(System.IO.BinaryReader A_0)
    {
        acjp = BinaryHelper.icy(A_0);
        acjq = BinaryHelper.icy(A_0);
        acjr = BinaryHelper.icy(A_0);
        acjs = BinaryHelper.icy(A_0);
        acjt = BinaryHelper.icy(A_0);
        acju = BinaryHelper.icy(A_0);
        acjv = BinaryHelper.icy(A_0);
        acjw = BinaryHelper.icy(A_0);
        acjx = BinaryHelper.icy(A_0);
        acjy = BinaryHelper.icy(A_0);
        acjz = BinaryHelper.icy(A_0);
        acka = BinaryHelper.icy(A_0);
        ackb = BinaryHelper.icy(A_0);
        ackc = BinaryHelper.icy(A_0);
        ackd = BinaryHelper.icy(A_0);
        acke = BinaryHelper.icy(A_0);
        ackf = BinaryHelper.icy(A_0);
        ackg = BinaryHelper.icy(A_0);
        ackh = BinaryHelper.icy(A_0);
        acki = BinaryHelper.icy(A_0);
        ackj = BinaryHelper.icy(A_0);
        ackk = BinaryHelper.icy(A_0);
        ackl = BinaryHelper.icy(A_0);
        ackm = BinaryHelper.icy(A_0);
        ackn = BinaryHelper.icy(A_0);
        acko = BinaryHelper.icy(A_0);
        ackp = BinaryHelper.icy(A_0);
        ackq = BinaryHelper.icy(A_0);
        ackr = BinaryHelper.icy(A_0);
        acks = BinaryHelper.icy(A_0);
    }

    /// <summary>
    /// Mirror of ReadSecondaryTable; SerializeState calls it under the same acbl &gt;= 217
    /// condition so the output layout matches what a reader of that version expects.
    /// </summary>
    void WriteSecondaryTable(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.icx(A_0, acjp);
        BinaryHelper.icx(A_0, acjq);
        BinaryHelper.icx(A_0, acjr);
        BinaryHelper.icx(A_0, acjs);
        BinaryHelper.icx(A_0, acjt);
        BinaryHelper.icx(A_0, acju);
        BinaryHelper.icx(A_0, acjv);
        BinaryHelper.icx(A_0, acjw);
        BinaryHelper.icx(A_0, acjx);
        BinaryHelper.icx(A_0, acjy);
        BinaryHelper.icx(A_0, acjz);
        BinaryHelper.icx(A_0, acka);
        BinaryHelper.icx(A_0, ackb);
        BinaryHelper.icx(A_0, ackc);
        BinaryHelper.icx(A_0, ackd);
        BinaryHelper.icx(A_0, acke);
        BinaryHelper.icx(A_0, ackf);
        BinaryHelper.icx(A_0, ackg);
        BinaryHelper.icx(A_0, ackh);
        BinaryHelper.icx(A_0, acki);
        BinaryHelper.icx(A_0, ackj);
        BinaryHelper.icx(A_0, ackk);
        BinaryHelper.icx(A_0, ackl);
        BinaryHelper.icx(A_0, ackm);
        BinaryHelper.icx(A_0, ackn);
        BinaryHelper.icx(A_0, acko);
        BinaryHelper.icx(A_0, ackp);
        BinaryHelper.icx(A_0, ackq);
        BinaryHelper.icx(A_0, ackr);
        BinaryHelper.icx(A_0, acks);
    }

    /// <summary>
    /// Reads the tertiary table, 56 icy values from ackt through acmw, present only when acbl is at
    /// least 257.
    /// </summary>
    void ReadTertiaryTable(System.IO.BinaryReader A_0)
    {
        ackt = BinaryHelper.icy(A_0);
        acku = BinaryHelper.icy(A_0);
        ackv = BinaryHelper.icy(A_0);
        ackw = BinaryHelper.icy(A_0);
        ackx = BinaryHelper.icy(A_0);
        acky = BinaryHelper.icy(A_0);
        ackz = BinaryHelper.icy(A_0);
        acla = BinaryHelper.icy(A_0);
        aclb = BinaryHelper.icy(A_0);
        aclc = BinaryHelper.icy(A_0);
        acld = BinaryHelper.icy(A_0);
        acle = BinaryHelper.icy(A_0);
        aclf = BinaryHelper.icy(A_0);
        aclg = BinaryHelper.icy(A_0);
        aclh = BinaryHelper.icy(A_0);
        acli = BinaryHelper.icy(A_0);
        aclj = BinaryHelper.icy(A_0);
        aclk = BinaryHelper.icy(A_0);
        acll = BinaryHelper.icy(A_0);
        aclm = BinaryHelper.icy(A_0);
        acln = BinaryHelper.icy(A_0);
        aclo = BinaryHelper.icy(A_0);
        aclp = BinaryHelper.icy(A_0);
        aclq = BinaryHelper.icy(A_0);
        aclr = BinaryHelper.icy(A_0);
        acls = BinaryHelper.icy(A_0);
        aclt = BinaryHelper.icy(A_0);
        aclu = BinaryHelper.icy(A_0);
        aclv = BinaryHelper.icy(A_0);
        aclw = BinaryHelper.icy(A_0);
        aclx = BinaryHelper.icy(A_0);
        acly = BinaryHelper.icy(A_0);
        aclz = BinaryHelper.icy(A_0);
        acma = BinaryHelper.icy(A_0);
        acmb = BinaryHelper.icy(A_0);
        acmc = BinaryHelper.icy(A_0);
        acmd = BinaryHelper.icy(A_0);
        acme = BinaryHelper.icy(A_0);
        acmf = BinaryHelper.icy(A_0);
        acmg = BinaryHelper.icy(A_0);
        acmh = BinaryHelper.icy(A_0);
        acmi = BinaryHelper.icy(A_0);
        acmj = BinaryHelper.icy(A_0);
        acmk = BinaryHelper.icy(A_0);
        acml = BinaryHelper.icy(A_0);
        acmm = BinaryHelper.icy(A_0);
        acmn = BinaryHelper.icy(A_0);
        acmo = BinaryHelper.icy(A_0);
        acmp = BinaryHelper.icy(A_0);
        acmq = BinaryHelper.icy(A_0);
        acmr = BinaryHelper.icy(A_0);
        acms = BinaryHelper.icy(A_0);
        acmt = BinaryHelper.icy(A_0);
        acmu = BinaryHelper.icy(A_0);
        acmv = BinaryHelper.icy(A_0);
        acmw = BinaryHelper.icy(A_0);
    }

    /// <summary>
    /// Writes the 56 tertiary-table fields in read order; called only when acbl &gt;= 257.
    /// </summary>
    void WriteTertiaryTable(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.icx(A_0, ackt);
        BinaryHelper.icx(A_0, acku);
        BinaryHelper.icx(A_0, ackv);
        BinaryHelper.icx(A_0, ackw);
        BinaryHelper.icx(A_0, ackx);
        BinaryHelper.icx(A_0, acky);
        BinaryHelper.icx(A_0, ackz);
        BinaryHelper.icx(A_0, acla);
        BinaryHelper.icx(A_0, aclb);
        BinaryHelper.icx(A_0, aclc);
        BinaryHelper.icx(A_0, acld);
        BinaryHelper.icx(A_0, acle);
        BinaryHelper.icx(A_0, aclf);
        BinaryHelper.icx(A_0, aclg);
        BinaryHelper.icx(A_0, aclh);
        BinaryHelper.icx(A_0, acli);
        BinaryHelper.icx(A_0, aclj);
        BinaryHelper.icx(A_0, aclk);
        BinaryHelper.icx(A_0, acll);
        BinaryHelper.icx(A_0, aclm);
        BinaryHelper.icx(A_0, acln);
        BinaryHelper.icx(A_0, aclo);
        BinaryHelper.icx(A_0, aclp);
        BinaryHelper.icx(A_0, aclq);
        BinaryHelper.icx(A_0, aclr);
        BinaryHelper.icx(A_0, acls);
        BinaryHelper.icx(A_0, aclt);
        BinaryHelper.icx(A_0, aclu);
        BinaryHelper.icx(A_0, aclv);
        BinaryHelper.icx(A_0, aclw);
        BinaryHelper.icx(A_0, aclx);
        BinaryHelper.icx(A_0, acly);
        BinaryHelper.icx(A_0, aclz);
        BinaryHelper.icx(A_0, acma);
        BinaryHelper.icx(A_0, acmb);
        BinaryHelper.icx(A_0, acmc);
        BinaryHelper.icx(A_0, acmd);
        BinaryHelper.icx(A_0, acme);
        BinaryHelper.icx(A_0, acmf);
        BinaryHelper.icx(A_0, acmg);
        BinaryHelper.icx(A_0, acmh);
        BinaryHelper.icx(A_0, acmi);
        BinaryHelper.icx(A_0, acmj);
        BinaryHelper.icx(A_0, acmk);
        BinaryHelper.icx(A_0, acml);
        BinaryHelper.icx(A_0, acmm);
        BinaryHelper.icx(A_0, acmn);
        BinaryHelper.icx(A_0, acmo);
        BinaryHelper.icx(A_0, acmp);
        BinaryHelper.icx(A_0, acmq);
        BinaryHelper.icx(A_0, acmr);
        BinaryHelper.icx(A_0, acms);
        BinaryHelper.icx(A_0, acmt);
        BinaryHelper.icx(A_0, acmu);
        BinaryHelper.icx(A_0, acmv);
        BinaryHelper.icx(A_0, acmw);
    }

    /// <summary>
    /// Reads the quaternary table, 56 icy values from acmx through acpa, present only when acbl is
    /// at least 268.
    /// </summary>
    void ReadQuaternaryTable(System.IO.BinaryReader A_0)
    {
        acmx = BinaryHelper.icy(A_0);
        acmy = BinaryHelper.icy(A_0);
        acmz = BinaryHelper.icy(A_0);
        acna = BinaryHelper.icy(A_0);
        acnb = BinaryHelper.icy(A_0);
        acnc = BinaryHelper.icy(A_0);
        acnd = BinaryHelper.icy(A_0);
        acne = BinaryHelper.icy(A_0);
        acnf = BinaryHelper.icy(A_0);
        acng = BinaryHelper.icy(A_0);
        acnh = BinaryHelper.icy(A_0);
        acni = BinaryHelper.icy(A_0);
        acnj = BinaryHelper.icy(A_0);
        acnk = BinaryHelper.icy(A_0);
        acnl = BinaryHelper.icy(A_0);
        acnm = BinaryHelper.icy(A_0);
        acnn = BinaryHelper.icy(A_0);
        acno = BinaryHelper.icy(A_0);
        acnp = BinaryHelper.icy(A_0);
        acnq = BinaryHelper.icy(A_0);
        acnr = BinaryHelper.icy(A_0);
        acns = BinaryHelper.icy(A_0);
        acnt = BinaryHelper.icy(A_0);
        acnu = BinaryHelper.icy(A_0);
        acnv = BinaryHelper.icy(A_0);
        acnw = BinaryHelper.icy(A_0);
        acnx = BinaryHelper.icy(A_0);
        acny = BinaryHelper.icy(A_0);
        acnz = BinaryHelper.icy(A_0);
        acoa = BinaryHelper.icy(A_0);
        acob = BinaryHelper.icy(A_0);
        acoc = BinaryHelper.icy(A_0);
        acod = BinaryHelper.icy(A_0);
        acoe = BinaryHelper.icy(A_0);
        acof = BinaryHelper.icy(A_0);
        acog = BinaryHelper.icy(A_0);
        acoh = BinaryHelper.icy(A_0);
        acoi = BinaryHelper.icy(A_0);
        acoj = BinaryHelper.icy(A_0);
        acok = BinaryHelper.icy(A_0);
        acol = BinaryHelper.icy(A_0);
        acom = BinaryHelper.icy(A_0);
        acon = BinaryHelper.icy(A_0);
        acoo = BinaryHelper.icy(A_0);
        acop = BinaryHelper.icy(A_0);
        acoq = BinaryHelper.icy(A_0);
        acor = BinaryHelper.icy(A_0);
        acos = BinaryHelper.icy(A_0);
        acot = BinaryHelper.icy(A_0);
        acou = BinaryHelper.icy(A_0);
        acov = BinaryHelper.icy(A_0);
        acow = BinaryHelper.icy(A_0);
        acox = BinaryHelper.icy(A_0);
        acoy = BinaryHelper.icy(A_0);
        acoz = BinaryHelper.icy(A_0);
        acpa = BinaryHelper.icy(A_0);
    }

    /// <summary>
    /// Writes the 56 quaternary-table fields in read order; called only when acbl &gt;= 268.
    /// </summary>
    void WriteQuaternaryTable(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.icx(A_0, acmx);
        BinaryHelper.icx(A_0, acmy);
        BinaryHelper.icx(A_0, acmz);
        BinaryHelper.icx(A_0, acna);
        BinaryHelper.icx(A_0, acnb);
        BinaryHelper.icx(A_0, acnc);
        BinaryHelper.icx(A_0, acnd);
        BinaryHelper.icx(A_0, acne);
        BinaryHelper.icx(A_0, acnf);
        BinaryHelper.icx(A_0, acng);
        BinaryHelper.icx(A_0, acnh);
        BinaryHelper.icx(A_0, acni);
        BinaryHelper.icx(A_0, acnj);
        BinaryHelper.icx(A_0, acnk);
        BinaryHelper.icx(A_0, acnl);
        BinaryHelper.icx(A_0, acnm);
        BinaryHelper.icx(A_0, acnn);
        BinaryHelper.icx(A_0, acno);
        BinaryHelper.icx(A_0, acnp);
        BinaryHelper.icx(A_0, acnq);
        BinaryHelper.icx(A_0, acnr);
        BinaryHelper.icx(A_0, acns);
        BinaryHelper.icx(A_0, acnt);
        BinaryHelper.icx(A_0, acnu);
        BinaryHelper.icx(A_0, acnv);
        BinaryHelper.icx(A_0, acnw);
        BinaryHelper.icx(A_0, acnx);
        BinaryHelper.icx(A_0, acny);
        BinaryHelper.icx(A_0, acnz);
        BinaryHelper.icx(A_0, acoa);
        BinaryHelper.icx(A_0, acob);
        BinaryHelper.icx(A_0, acoc);
        BinaryHelper.icx(A_0, acod);
        BinaryHelper.icx(A_0, acoe);
        BinaryHelper.icx(A_0, acof);
        BinaryHelper.icx(A_0, acog);
        BinaryHelper.icx(A_0, acoh);
        BinaryHelper.icx(A_0, acoi);
        BinaryHelper.icx(A_0, acoj);
        BinaryHelper.icx(A_0, acok);
        BinaryHelper.icx(A_0, acol);
        BinaryHelper.icx(A_0, acom);
        BinaryHelper.icx(A_0, acon);
        BinaryHelper.icx(A_0, acoo);
        BinaryHelper.icx(A_0, acop);
        BinaryHelper.icx(A_0, acoq);
        BinaryHelper.icx(A_0, acor);
        BinaryHelper.icx(A_0, acos);
        BinaryHelper.icx(A_0, acot);
        BinaryHelper.icx(A_0, acou);
        BinaryHelper.icx(A_0, acov);
        BinaryHelper.icx(A_0, acow);
        BinaryHelper.icx(A_0, acox);
        BinaryHelper.icx(A_0, acoy);
        BinaryHelper.icx(A_0, acoz);
        BinaryHelper.icx(A_0, acpa);
    }

    /// <summary>
    /// Reads the final block of 0x98 (152) raw bytes, present only when acbl is at least 274.
    /// </summary>
    void ReadTrailingBytes(System.IO.BinaryReader A_0)
    {
        acpb = A_0.ReadBytes(0x98);
    }

    /// <summary>
    /// Writes acpb at its current length; if acpb is null when acbl &gt;= 274,
    /// BinaryWriter.Write(byte[]) throws ArgumentNullException.
    /// </summary>
    void WriteTrailingBytes(System.IO.BinaryWriter A_0)
    {
        A_0.Write(acpb);
    }

    /// <summary>
    /// Fills every field from the stream in layout order: header, one icz value, identity, one icz
    /// value, counters, one icz value, primary table, then the optional tables chosen by acbl.
    /// </summary>
    protected override void DeserializeState(System.IO.BinaryReader A_0)
    {
        // Must come first because it sets acbl, which every version test below reads.
        ReadHeader(A_0);
        // These three standalone icz values sit between blocks rather than inside a helper;
        // SerializeState writes them at the same three positions with icx.
        acbv = BinaryHelper.icz(A_0);
        ReadIdentity(A_0);
        acby = BinaryHelper.icz(A_0);
        ReadCounters(A_0);
        acck = BinaryHelper.icz(A_0);
        // The primary table is read unconditionally, so even the lowest acbl value carries all 186
        // of its fields.
        ReadPrimaryTable(A_0);
        // The thresholds rise (217, 257, 268, 274), so each section appears only when all earlier
        // ones do. For acbl = 260 the secondary and tertiary tables are read and the rest are
        // skipped; for acbl = 274 or higher, all four optional sections are read.
        if (acbl >= 217) ReadSecondaryTable(A_0);
        // Example: acbl = 256 stops after the secondary table, and the tertiary fields keep
        // whatever values they held before this call.
        if (acbl >= 257) ReadTertiaryTable(A_0);
        if (acbl >= 268) ReadQuaternaryTable(A_0);
        // Nothing after this block is read, so any bytes left in the stream are not consumed here.
        if (acbl >= 274) ReadTrailingBytes(A_0);
    }

    /// <summary>
    /// Writes the record in the same order and with the same acbl thresholds as DeserializeState,
    /// so a loaded record written back without changes produces the same layout.
    /// </summary>
    protected override void SerializeState(System.IO.BinaryWriter A_0)
    {
        // acbl written here is the one tested below, so changing acbl before saving changes which
        // optional tables are emitted; raising it past a threshold writes those tables from
        // whatever the fields currently hold.
        WriteHeader(A_0);
        BinaryHelper.icx(A_0, acbv);
        WriteIdentity(A_0);
        BinaryHelper.icx(A_0, acby);
        WriteCounters(A_0);
        BinaryHelper.icx(A_0, acck);
        // Always written, matching the unconditional read in DeserializeState.
        WritePrimaryTable(A_0);
        // Conditions must match DeserializeState exactly; writing a table the reader will not
        // expect, or omitting one it will, misaligns everything after it.
        if (acbl >= 217) WriteSecondaryTable(A_0);
        if (acbl >= 257) WriteTertiaryTable(A_0);
        if (acbl >= 268) WriteQuaternaryTable(A_0);
        if (acbl >= 274) WriteTrailingBytes(A_0);
    }

    #endregion
    #region Functionality

    /// <summary>
    /// Adds A_1 to each of 44 selected primary-table fields whose value is strictly greater than
    /// A_0, leaving fields equal to or below A_0 unchanged. No field from the secondary, tertiary
    /// or quaternary tables is touched. Example: with A_0 = 500 and A_1 = 200, acdl = 1000 becomes
    /// 1200, while acdl = 500 stays 500. A negative A_1 shifts the same fields down instead.
    /// </summary>
    public void AdvanceTimers(long A_0, long A_1)
    {
        // Each check is independent and compares against the original A_0, so the order of these
        // lines does not change the result.
        if (acdl > A_0) acdl += A_1;
        if (acdp > A_0) acdp += A_1;
        if (acdr > A_0) acdr += A_1;
        if (acdt > A_0) acdt += A_1;
        if (acdv > A_0) acdv += A_1;
        if (acdx > A_0) acdx += A_1;
        if (acdz > A_0) acdz += A_1;
        if (aceb > A_0) aceb += A_1;
        if (aced > A_0) aced += A_1;
        if (acef > A_0) acef += A_1;
        if (aceh > A_0) aceh += A_1;
        if (acej > A_0) acej += A_1;
        if (acel > A_0) acel += A_1;
        if (acen > A_0) acen += A_1;
        if (acep > A_0) acep += A_1;
        if (acer > A_0) acer += A_1;
        if (acet > A_0) acet += A_1;
        if (acev > A_0) acev += A_1;
        if (acex > A_0) acex += A_1;
        if (acez > A_0) acez += A_1;
        if (acfh > A_0) acfh += A_1;
        if (acfn > A_0) acfn += A_1;
        if (acfp > A_0) acfp += A_1;
        if (acfr > A_0) acfr += A_1;
        if (acft > A_0) acft += A_1;
        if (acfv > A_0) acfv += A_1;
        if (acgd > A_0) acgd += A_1;
        if (acgh > A_0) acgh += A_1;
        if (acgj > A_0) acgj += A_1;
        if (acgl > A_0) acgl += A_1;
        if (acgn > A_0) acgn += A_1;
        if (acgp > A_0) acgp += A_1;
        if (acgr > A_0) acgr += A_1;
        if (acgv > A_0) acgv += A_1;
        if (acgz > A_0) acgz += A_1;
        if (achb > A_0) achb += A_1;
        if (achf > A_0) achf += A_1;
        if (acht > A_0) acht += A_1;
        if (achv > A_0) achv += A_1;
        if (achz > A_0) achz += A_1;
        if (acid > A_0) acid += A_1;
        if (acix > A_0) acix += A_1;
        if (aciz > A_0) aciz += A_1;
        // acjl is the last field adjusted; this list has to be edited by hand if another stored
        // value needs the same shift.
        if (acjl > A_0) acjl += A_1;
    }

    #endregion
}
