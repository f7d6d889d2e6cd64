internal partial class BinaryRecord : SerializableBase
{
    /// <summary>
    /// Tests one bit of aaur. 512 is 0x200, so the result depends on that bit alone and ignores
    /// every other bit in the field. For example, aaur = 515 (0x203) gives 515 &amp; 512 = 512 and
    /// returns true, while aaur = 3 gives 0 and returns false.
    /// </summary>
    public bool IsExtendedFlagSet()
    {
        return (aaur & 512) == 512;
    }

    /// <summary>
    /// Sets or clears the same 0x200 bit of aaur that IsExtendedFlagSet reads and leaves the other
    /// bits as they were. A later WriteHeader then stores the updated field in its usual slot.
    /// Calling it twice with the same argument changes nothing the second time.
    /// </summary>
    public void SetExtendedFlag(bool A_0)
    {
        if (A_0)
        {
            // OR with 512 turns the bit on whether or not it was already on: aaur = 3 becomes 515,
            // and aaur = 515 stays 515.
            aaur |= 512;
        }
        else
        {
            // 65023 is 0xFDFF, every bit of a 16-bit value except 0x200, so the AND clears only
            // that flag: aaur = 515 becomes 3, and aaur = 3 stays 3.
            aaur &= 65023;
        }
    }

    /// <summary>
    /// Reads the leading fixed block in a set order: seven values through PrimitiveIO.hvw, one
    /// ReadInt32 value, two single bytes and a 12-byte run. WriteHeader emits the same fields in
    /// the same order. A change to one must be mirrored in the other, or every later block of the
    /// record is read from the wrong position.
    /// </summary>
    private void ReadHeader(System.IO.BinaryReader A_0)
    {
        // The reads consume the stream one after another, so where each later field starts depends
        // on how many bytes every earlier call takes.
        aaum = PrimitiveIO.hvw(A_0);
        // ReadAll and WriteAll compare aaun against 217, 257, 268 and 274 to decide which optional
        // blocks follow, so it has to be filled here before those checks run.
        aaun = PrimitiveIO.hvw(A_0);
        aauo = PrimitiveIO.hvw(A_0);
        aaup = PrimitiveIO.hvw(A_0);
        aauq = PrimitiveIO.hvw(A_0);
        // aaur holds the bits that IsExtendedFlagSet and SetExtendedFlag work on.
        aaur = PrimitiveIO.hvw(A_0);
        aaus = PrimitiveIO.hvw(A_0);
        // BinaryReader.ReadInt32 takes four bytes in little-endian order and throws
        // EndOfStreamException if fewer remain.
        aaut = A_0.ReadInt32();
        // The write side picks its Write overload from each field's declared type. aaut, aauu and
        // aauv must therefore keep the types that ReadInt32 and ReadByte return (int and byte), or
        // the written sizes differ from the read ones.
        aauu = A_0.ReadByte();
        aauv = A_0.ReadByte();
        // ReadBytes returns a shorter array instead of throwing when the stream ends early, so a
        // truncated input can leave aauw with fewer than 12 bytes.
        aauw = A_0.ReadBytes(12);
    }

    /// <summary>
    /// Writes the header fields back in exactly ReadHeader's order. The hvw fields go through
    /// PrimitiveIO.hvu and the rest through BinaryWriter.Write.
    /// </summary>
    private void WriteHeader(System.IO.BinaryWriter A_0)
    {
        PrimitiveIO.hvu(A_0, aaum);
        PrimitiveIO.hvu(A_0, aaun);
        PrimitiveIO.hvu(A_0, aauo);
        PrimitiveIO.hvu(A_0, aaup);
        PrimitiveIO.hvu(A_0, aauq);
        PrimitiveIO.hvu(A_0, aaur);
        PrimitiveIO.hvu(A_0, aaus);
        A_0.Write(aaut);
        A_0.Write(aauu);
        A_0.Write(aauv);
        // Write(byte[]) emits the array's current length, so the header keeps its size only while
        // aauw holds exactly 12 bytes.
        A_0.Write(aauw);
    }

    /// <summary>
    /// Reads a 26-byte run followed by one hvw value. The bytes are stored as read, so
    /// WriteReservedWords reproduces them unchanged.
    /// </summary>
    private void ReadReservedWords(System.IO.BinaryReader A_0)
    {
        aauy = A_0.ReadBytes(26);
        aauz = PrimitiveIO.hvw(A_0);
    }

    /// <summary>
    /// Writes the same two fields back in read order. aauy must still be 26 bytes long for the
    /// following blocks to land where a reader expects them.
    /// </summary>
    private void WriteReservedWords(System.IO.BinaryWriter A_0)
    {
        A_0.Write(aauy);
        PrimitiveIO.hvu(A_0, aauz);
    }

    /// <summary>
    /// Reads one hvv value, an 8-byte run, eight consecutive ReadInt32 values (32 bytes) and a
    /// 44-byte run, in that order.
    /// </summary>
    private void ReadLongValues(System.IO.BinaryReader A_0)
    {
        aavb = PrimitiveIO.hvv(A_0);
        aavc = A_0.ReadBytes(8);
        // aavd through aavk are eight separate four-byte reads. Their order here is their order in
        // the stream, and WriteLongValues writes them in the same order.
        aavd = A_0.ReadInt32();
        aave = A_0.ReadInt32();
        aavf = A_0.ReadInt32();
        aavg = A_0.ReadInt32();
        aavh = A_0.ReadInt32();
        aavi = A_0.ReadInt32();
        aavj = A_0.ReadInt32();
        aavk = A_0.ReadInt32();
        // The block's size on output follows the actual lengths of aavc and aavl, so those arrays
        // must stay 8 and 44 bytes to keep the layout.
        aavl = A_0.ReadBytes(44);
    }

    /// <summary>
    /// Writes the block in the same order ReadLongValues consumed it: hvu for the first value and
    /// BinaryWriter.Write for the rest.
    /// </summary>
    private void WriteLongValues(System.IO.BinaryWriter A_0)
    {
        PrimitiveIO.hvu(A_0, aavb);
        A_0.Write(aavc);
        A_0.Write(aavd);
        A_0.Write(aave);
        A_0.Write(aavf);
        A_0.Write(aavg);
        A_0.Write(aavh);
        A_0.Write(aavi);
        A_0.Write(aavj);
        A_0.Write(aavk);
        A_0.Write(aavl);
    }

    /// <summary>
    /// Reads the 186 hvv values every record carries whatever its aaun, from aavn through abcq. The
    /// fields follow one another in the sequence their names run, and that sequence is the stream
    /// order. AdvanceCounters adjusts only fields from this block.
    /// </summary>
    private void ReadCoreOffsets(System.IO.BinaryReader A_0)
    {
        // Nothing marks where one value ends and the next begins. Each call simply takes the next
        // item, so one inserted or missing read shifts every later field.
        aavn = PrimitiveIO.hvv(A_0);
        aavo = PrimitiveIO.hvv(A_0);
        aavp = PrimitiveIO.hvv(A_0);
        aavq = PrimitiveIO.hvv(A_0);
        aavr = PrimitiveIO.hvv(A_0);
        aavs = PrimitiveIO.hvv(A_0);
        aavt = PrimitiveIO.hvv(A_0);
        aavu = PrimitiveIO.hvv(A_0);
        aavv = PrimitiveIO.hvv(A_0);
        aavw = PrimitiveIO.hvv(A_0);
        aavx = PrimitiveIO.hvv(A_0);
        aavy = PrimitiveIO.hvv(A_0);
        aavz = PrimitiveIO.hvv(A_0);
        aawa = PrimitiveIO.hvv(A_0);
        aawb = PrimitiveIO.hvv(A_0);
        aawc = PrimitiveIO.hvv(A_0);
        aawd = PrimitiveIO.hvv(A_0);
        aawe = PrimitiveIO.hvv(A_0);
        aawf = PrimitiveIO.hvv(A_0);
        aawg = PrimitiveIO.hvv(A_0);
        aawh = PrimitiveIO.hvv(A_0);
        aawi = PrimitiveIO.hvv(A_0);
        aawj = PrimitiveIO.hvv(A_0);
        aawk = PrimitiveIO.hvv(A_0);
        aawl = PrimitiveIO.hvv(A_0);
        aawm = PrimitiveIO.hvv(A_0);
        aawn = PrimitiveIO.hvv(A_0);
        aawo = PrimitiveIO.hvv(A_0);
        aawp = PrimitiveIO.hvv(A_0);
        aawq = PrimitiveIO.hvv(A_0);
        aawr = PrimitiveIO.hvv(A_0);
        aaws = PrimitiveIO.hvv(A_0);
        aawt = PrimitiveIO.hvv(A_0);
        aawu = PrimitiveIO.hvv(A_0);
        aawv = PrimitiveIO.hvv(A_0);
        aaww = PrimitiveIO.hvv(A_0);
        aawx = PrimitiveIO.hvv(A_0);
        aawy = PrimitiveIO.hvv(A_0);
        aawz = PrimitiveIO.hvv(A_0);
        aaxa = PrimitiveIO.hvv(A_0);
        aaxb = PrimitiveIO.hvv(A_0);
        aaxc = PrimitiveIO.hvv(A_0);
        aaxd = PrimitiveIO.hvv(A_0);
        aaxe = PrimitiveIO.hvv(A_0);
        aaxf = PrimitiveIO.hvv(A_0);
        aaxg = PrimitiveIO.hvv(A_0);
        aaxh = PrimitiveIO.hvv(A_0);
        aaxi = PrimitiveIO.hvv(A_0);
        aaxj = PrimitiveIO.hvv(A_0);
        aaxk = PrimitiveIO.hvv(A_0);
        aaxl = PrimitiveIO.hvv(A_0);
        aaxm = PrimitiveIO.hvv(A_0);
        aaxn = PrimitiveIO.hvv(A_0);
        aaxo = PrimitiveIO.hvv(A_0);
        aaxp = PrimitiveIO.hvv(A_0);
        aaxq = PrimitiveIO.hvv(A_0);
        aaxr = PrimitiveIO.hvv(A_0);
        aaxs = PrimitiveIO.hvv(A_0);
        aaxt = PrimitiveIO.hvv(A_0);
        aaxu = PrimitiveIO.hvv(A_0);
        aaxv = PrimitiveIO.hvv(A_0);
        aaxw = PrimitiveIO.hvv(A_0);
        aaxx = PrimitiveIO.hvv(A_0);
        aaxy = PrimitiveIO.hvv(A_0);
        aaxz = PrimitiveIO.hvv(A_0);
        aaya = PrimitiveIO.hvv(A_0);
        aayb = PrimitiveIO.hvv(A_0);
        aayc = PrimitiveIO.hvv(A_0);
        aayd = PrimitiveIO.hvv(A_0);
        aaye = PrimitiveIO.hvv(A_0);
        aayf = PrimitiveIO.hvv(A_0);
        aayg = PrimitiveIO.hvv(A_0);
        aayh = PrimitiveIO.hvv(A_0);
        aayi = PrimitiveIO.hvv(A_0);
        aayj = PrimitiveIO.hvv(A_0);
        aayk = PrimitiveIO.hvv(A_0);
        aayl = PrimitiveIO.hvv(A_0);
        aaym = PrimitiveIO.hvv(A_0);
        aayn = PrimitiveIO.hvv(A_0);
        aayo = PrimitiveIO.hvv(A_0);
        aayp = PrimitiveIO.hvv(A_0);
        aayq = PrimitiveIO.hvv(A_0);
        aayr = PrimitiveIO.hvv(A_0);
        aays = PrimitiveIO.hvv(A_0);
        aayt = PrimitiveIO.hvv(A_0);
        aayu = PrimitiveIO.hvv(A_0);
        aayv = PrimitiveIO.hvv(A_0);
        aayw = PrimitiveIO.hvv(A_0);
        aayx = PrimitiveIO.hvv(A_0);
        aayy = PrimitiveIO.hvv(A_0);
        aayz = PrimitiveIO.hvv(A_0);
        aaza = PrimitiveIO.hvv(A_0);
        aazb = PrimitiveIO.hvv(A_0);
        aazc = PrimitiveIO.hvv(A_0);
        aazd = PrimitiveIO.hvv(A_0);
        aaze = PrimitiveIO.hvv(A_0);
        aazf = PrimitiveIO.hvv(A_0);
        aazg = PrimitiveIO.hvv(A_0);
        aazh = PrimitiveIO.hvv(A_0);
        aazi = PrimitiveIO.hvv(A_0);
        aazj = PrimitiveIO.hvv(A_0);
        aazk = PrimitiveIO.hvv(A_0);
        aazl = PrimitiveIO.hvv(A_0);
        aazm = PrimitiveIO.hvv(A_0);
        aazn = PrimitiveIO.hvv(A_0);
        aazo = PrimitiveIO.hvv(A_0);
        aazp = PrimitiveIO.hvv(A_0);
        aazq = PrimitiveIO.hvv(A_0);
        aazr = PrimitiveIO.hvv(A_0);
        aazs = PrimitiveIO.hvv(A_0);
        aazt = PrimitiveIO.hvv(A_0);
        aazu = PrimitiveIO.hvv(A_0);
        aazv = PrimitiveIO.hvv(A_0);
        aazw = PrimitiveIO.hvv(A_0);
        aazx = PrimitiveIO.hvv(A_0);
        aazy = PrimitiveIO.hvv(A_0);
        aazz = PrimitiveIO.hvv(A_0);
        abaa = PrimitiveIO.hvv(A_0);
        abab = PrimitiveIO.hvv(A_0);
        abac = PrimitiveIO.hvv(A_0);
        abad = PrimitiveIO.hvv(A_0);
        abae = PrimitiveIO.hvv(A_0);
        abaf = PrimitiveIO.hvv(A_0);
        abag = PrimitiveIO.hvv(A_0);
        abah = PrimitiveIO.hvv(A_0);
        abai = PrimitiveIO.hvv(A_0);
        abaj = PrimitiveIO.hvv(A_0);
        abak = PrimitiveIO.hvv(A_0);
        abal = PrimitiveIO.hvv(A_0);
        abam = PrimitiveIO.hvv(A_0);
        aban = PrimitiveIO.hvv(A_0);
        abao = PrimitiveIO.hvv(A_0);
        abap = PrimitiveIO.hvv(A_0);
        abaq = PrimitiveIO.hvv(A_0);
        abar = PrimitiveIO.hvv(A_0);
        abas = PrimitiveIO.hvv(A_0);
        abat = PrimitiveIO.hvv(A_0);
        abau = PrimitiveIO.hvv(A_0);
        abav = PrimitiveIO.hvv(A_0);
        abaw = PrimitiveIO.hvv(A_0);
        abax = PrimitiveIO.hvv(A_0);
        abay = PrimitiveIO.hvv(A_0);
        abaz = PrimitiveIO.hvv(A_0);
        abba = PrimitiveIO.hvv(A_0);
        abbb = PrimitiveIO.hvv(A_0);
        abbc = PrimitiveIO.hvv(A_0);
        abbd = PrimitiveIO.hvv(A_0);
        abbe = PrimitiveIO.hvv(A_0);
        abbf = PrimitiveIO.hvv(A_0);
        abbg = PrimitiveIO.hvv(A_0);
        abbh = PrimitiveIO.hvv(A_0);
        abbi = PrimitiveIO.hvv(A_0);
        abbj = PrimitiveIO.hvv(A_0);
        abbk = PrimitiveIO.hvv(A_0);
        abbl = PrimitiveIO.hvv(A_0);
        abbm = PrimitiveIO.hvv(A_0);
        abbn = PrimitiveIO.hvv(A_0);
        abbo = PrimitiveIO.hvv(A_0);
        abbp = PrimitiveIO.hvv(A_0);
        abbq = PrimitiveIO.hvv(A_0);
        abbr = PrimitiveIO.hvv(A_0);
        abbs = PrimitiveIO.hvv(A_0);
        abbt = PrimitiveIO.hvv(A_0);
        abbu = PrimitiveIO.hvv(A_0);
        abbv = PrimitiveIO.hvv(A_0);
        abbw = PrimitiveIO.hvv(A_0);
        abbx = PrimitiveIO.hvv(A_0);
        abby = PrimitiveIO.hvv(A_0);
        abbz = PrimitiveIO.hvv(A_0);
        abca = PrimitiveIO.hvv(A_0);
        abcb = PrimitiveIO.hvv(A_0);
        abcc = PrimitiveIO.hvv(A_0);
        abcd = PrimitiveIO.hvv(A_0);
        abce = PrimitiveIO.hvv(A_0);
        abcf = PrimitiveIO.hvv(A_0);
        abcg = PrimitiveIO.hvv(A_0);
        abch = PrimitiveIO.hvv(A_0);
        abci = PrimitiveIO.hvv(A_0);
        abcj = PrimitiveIO.hvv(A_0);
        abck = PrimitiveIO.hvv(A_0);
        abcl = PrimitiveIO.hvv(A_0);
        abcm = PrimitiveIO.hvv(A_0);
        abcn = PrimitiveIO.hvv(A_0);
        abco = PrimitiveIO.hvv(A_0);
        abcp = PrimitiveIO.hvv(A_0);
        // abcq is the last value always present. Anything after this depends on aaun.
        abcq = PrimitiveIO.hvv(A_0);
    }

    /// <summary>
    /// Writes the same 186 values through hvu in ReadCoreOffsets' order. A field added, dropped or
    /// moved in one method and not the other shifts every value after it.
    /// </summary>
    private void WriteCoreOffsets(System.IO.BinaryWriter A_0)
    {
        PrimitiveIO.hvu(A_0, aavn);
        PrimitiveIO.hvu(A_0, aavo);
        PrimitiveIO.hvu(A_0, aavp);
        PrimitiveIO.hvu(A_0, aavq);
        PrimitiveIO.hvu(A_0, aavr);
        PrimitiveIO.hvu(A_0, aavs);
        PrimitiveIO.hvu(A_0, aavt);
        PrimitiveIO.hvu(A_0, aavu);
        PrimitiveIO.hvu(A_0, aavv);
        PrimitiveIO.hvu(A_0, aavw);
        PrimitiveIO.hvu(A_0, aavx);
        PrimitiveIO.hvu(A_0, aavy);
        PrimitiveIO.hvu(A_0, aavz);
        PrimitiveIO.hvu(A_0, aawa);
        PrimitiveIO.hvu(A_0, aawb);
        PrimitiveIO.hvu(A_0, aawc);
        PrimitiveIO.hvu(A_0, aawd);
        PrimitiveIO.hvu(A_0, aawe);
        PrimitiveIO.hvu(A_0, aawf);
        PrimitiveIO.hvu(A_0, aawg);
        PrimitiveIO.hvu(A_0, aawh);
        PrimitiveIO.hvu(A_0, aawi);
        PrimitiveIO.hvu(A_0, aawj);
        PrimitiveIO.hvu(A_0, aawk);
        PrimitiveIO.hvu(A_0, aawl);
        PrimitiveIO.hvu(A_0, aawm);
        PrimitiveIO.hvu(A_0, aawn);
        PrimitiveIO.hvu(A_0, aawo);
        PrimitiveIO.hvu(A_0, aawp);
        PrimitiveIO.hvu(A_0, aawq);
        PrimitiveIO.hvu(A_0, aawr);
        PrimitiveIO.hvu(A_0, aaws);
        PrimitiveIO.hvu(A_0, aawt);
        PrimitiveIO.hvu(A_0, aawu);
        PrimitiveIO.hvu(A_0, aawv);
        PrimitiveIO.hvu(A_0, aaww);
        PrimitiveIO.hvu(A_0, aawx);
        PrimitiveIO.hvu(A_0, aawy);
        PrimitiveIO.hvu(A_0, aawz);
        PrimitiveIO.hvu(A_0, aaxa);
        PrimitiveIO.hvu(A_0, aaxb);
        PrimitiveIO.hvu(A_0, aaxc);
        PrimitiveIO.hvu(A_0, aaxd);
        PrimitiveIO.hvu(A_0, aaxe);
        PrimitiveIO.hvu(A_0, aaxf);
        PrimitiveIO.hvu(A_0, aaxg);
        PrimitiveIO.hvu(A_0, aaxh);
        PrimitiveIO.hvu(A_0, aaxi);
        PrimitiveIO.hvu(A_0, aaxj);
        PrimitiveIO.hvu(A_0, aaxk);
        PrimitiveIO.hvu(A_0, aaxl);
        PrimitiveIO.hvu(A_0, aaxm);
        PrimitiveIO.hvu(A_0, aaxn);
        PrimitiveIO.hvu(A_0, aaxo);
        PrimitiveIO.hvu(A_0, aaxp);
        PrimitiveIO.hvu(A_0, aaxq);
        PrimitiveIO.hvu(A_0, aaxr);
        PrimitiveIO.hvu(A_0, aaxs);
        PrimitiveIO.hvu(A_0, aaxt);
        PrimitiveIO.hvu(A_0, aaxu);
        PrimitiveIO.hvu(A_0, aaxv);
        PrimitiveIO.hvu(A_0, aaxw);
        PrimitiveIO.hvu(A_0, aaxx);
        PrimitiveIO.hvu(A_0, aaxy);
        PrimitiveIO.hvu(A_0, aaxz);
        PrimitiveIO.hvu(A_0, aaya);
        PrimitiveIO.hvu(A_0, aayb);
        PrimitiveIO.hvu(A_0, aayc);
        PrimitiveIO.hvu(A_0, aayd);
        PrimitiveIO.hvu(A_0, aaye);
        PrimitiveIO.hvu(A_0, aayf);
        PrimitiveIO.hvu(A_0, aayg);
        PrimitiveIO.hvu(A_0, aayh);
        PrimitiveIO.hvu(A_0, aayi);
        PrimitiveIO.hvu(A_0, aayj);
        PrimitiveIO.hvu(A_0, aayk);
        PrimitiveIO.hvu(A_0, aayl);
        PrimitiveIO.hvu(A_0, aaym);
        PrimitiveIO.hvu(A_0, aayn);
        PrimitiveIO.hvu(A_0, aayo);
        PrimitiveIO.hvu(A_0, aayp);
        PrimitiveIO.hvu(A_0, aayq);
        PrimitiveIO.hvu(A_0, aayr);
        PrimitiveIO.hvu(A_0, aays);
        PrimitiveIO.hvu(A_0, aayt);
        PrimitiveIO.hvu(A_0, aayu);
        PrimitiveIO.hvu(A_0, aayv);
        PrimitiveIO.hvu(A_0, aayw);
        PrimitiveIO.hvu(A_0, aayx);
        PrimitiveIO.hvu(A_0, aayy);
        PrimitiveIO.hvu(A_0, aayz);
        PrimitiveIO.hvu(A_0, aaza);
        PrimitiveIO.hvu(A_0, aazb);
        PrimitiveIO.hvu(A_0, aazc);
        PrimitiveIO.hvu(A_0, aazd);
        PrimitiveIO.hvu(A_0, aaze);
        PrimitiveIO.hvu(A_0, aazf);
        PrimitiveIO.hvu(A_0, aazg);
        PrimitiveIO.hvu(A_0, aazh);
        PrimitiveIO.hvu(A_0, aazi);
        PrimitiveIO.hvu(A_0, aazj);
        PrimitiveIO.hvu(A_0, aazk);
        PrimitiveIO.hvu(A_0, aazl);
        PrimitiveIO.hvu(A_0, aazm);
        PrimitiveIO.hvu(A_0, aazn);
        PrimitiveIO.hvu(A_0, aazo);
        PrimitiveIO.hvu(A_0, aazp);
        PrimitiveIO.hvu(A_0, aazq);
        PrimitiveIO.hvu(A_0, aazr);
        PrimitiveIO.hvu(A_0, aazs);
        PrimitiveIO.hvu(A_0, aazt);
        PrimitiveIO.hvu(A_0, aazu);
        PrimitiveIO.hvu(A_0, aazv);
        PrimitiveIO.hvu(A_0, aazw);
        PrimitiveIO.hvu(A_0, aazx);
        PrimitiveIO.hvu(A_0, aazy);
        PrimitiveIO.hvu(A_0, aazz);
        PrimitiveIO.hvu(A_0, abaa);
        PrimitiveIO.hvu(A_0, abab);
        PrimitiveIO.hvu(A_0, abac);
        PrimitiveIO.hvu(A_0, abad);
        PrimitiveIO.hvu(A_0, abae);
        PrimitiveIO.hvu(A_0, abaf);
        PrimitiveIO.hvu(A_0, abag);
        PrimitiveIO.hvu(A_0, abah);
        PrimitiveIO.hvu(A_0, abai);
        PrimitiveIO.hvu(A_0, abaj);
        PrimitiveIO.hvu(A_0, abak);
        PrimitiveIO.hvu(A_0, abal);
        PrimitiveIO.hvu(A_0, abam);
        PrimitiveIO.hvu(A_0, aban);
        PrimitiveIO.hvu(A_0, abao);
        PrimitiveIO.hvu(A_0, abap);
        PrimitiveIO.hvu(A_0, abaq);
        PrimitiveIO.hvu(A_0, abar);
        PrimitiveIO.hvu(A_0, abas);
        PrimitiveIO.hvu(A_0, abat);
        PrimitiveIO.hvu(A_0, abau);
        PrimitiveIO.hvu(A_0, abav);
        PrimitiveIO.hvu(A_0, abaw);
        PrimitiveIO.hvu(A_0, abax);
        PrimitiveIO.hvu(A_0, abay);
        PrimitiveIO.hvu(A_0, abaz);
        PrimitiveIO.hvu(A_0, abba);
        PrimitiveIO.hvu(A_0, abbb);
        PrimitiveIO.hvu(A_0, abbc);
        PrimitiveIO.hvu(A_0, abbd);
        PrimitiveIO.hvu(A_0, abbe);
        PrimitiveIO.hvu(A_0, abbf);
        PrimitiveIO.hvu(A_0, abbg);
        PrimitiveIO.hvu(A_0, abbh);
        PrimitiveIO.hvu(A_0, abbi);
        PrimitiveIO.hvu(A_0, abbj);
        PrimitiveIO.hvu(A_0, abbk);
        PrimitiveIO.hvu(A_0, abbl);
        PrimitiveIO.hvu(A_0, abbm);
        PrimitiveIO.hvu(A_0, abbn);
        PrimitiveIO.hvu(A_0, abbo);
        PrimitiveIO.hvu(A_0, abbp);
        PrimitiveIO.hvu(A_0, abbq);
        PrimitiveIO.hvu(A_0, abbr);
        PrimitiveIO.hvu(A_0, abbs);
        PrimitiveIO.hvu(A_0, abbt);
        PrimitiveIO.hvu(A_0, abbu);
        PrimitiveIO.hvu(A_0, abbv);
        PrimitiveIO.hvu(A_0, abbw);
        PrimitiveIO.hvu(A_0, abbx);
        PrimitiveIO.hvu(A_0, abby);
        PrimitiveIO.hvu(A_0, abbz);
        PrimitiveIO.hvu(A_0, abca);
        PrimitiveIO.hvu(A_0, abcb);
        PrimitiveIO.hvu(A_0, abcc);
        PrimitiveIO.hvu(A_0, abcd);
        PrimitiveIO.hvu(A_0, abce);
        PrimitiveIO.hvu(A_0, abcf);
        PrimitiveIO.hvu(A_0, abcg);
        PrimitiveIO.hvu(A_0, abch);
        PrimitiveIO.hvu(A_0, abci);
        PrimitiveIO.hvu(A_0, abcj);
        PrimitiveIO.hvu(A_0, abck);
        PrimitiveIO.hvu(A_0, abcl);
        PrimitiveIO.hvu(A_0, abcm);
        PrimitiveIO.hvu(A_0, abcn);
        PrimitiveIO.hvu(A_0, abco);
        PrimitiveIO.hvu(A_0, abcp);
        PrimitiveIO.hvu(A_0, abcq);
    }

    /// <summary>
    /// Read only when aaun is at least 217. It holds 30 hvv values, abcr through abdu, which come
    /// straight after the core block.
    /// </summary>
    private void ReadOffsetsV217(System.IO.BinaryReader A_0)
    {
        abcr = PrimitiveIO.hvv(A_0);
        abcs = PrimitiveIO.hvv(A_0);
        abct = PrimitiveIO.hvv(A_0);
        abcu = PrimitiveIO.hvv(A_0);
        abcv = PrimitiveIO.hvv(A_0);
        abcw = PrimitiveIO.hvv(A_0);
        abcx = PrimitiveIO.hvv(A_0);
        abcy = PrimitiveIO.hvv(A_0);
        abcz = PrimitiveIO.hvv(A_0);
        abda = PrimitiveIO.hvv(A_0);
        abdb = PrimitiveIO.hvv(A_0);
        abdc = PrimitiveIO.hvv(A_0);
        abdd = PrimitiveIO.hvv(A_0);
        abde = PrimitiveIO.hvv(A_0);
        abdf = PrimitiveIO.hvv(A_0);
        abdg = PrimitiveIO.hvv(A_0);
        abdh = PrimitiveIO.hvv(A_0);
        abdi = PrimitiveIO.hvv(A_0);
        abdj = PrimitiveIO.hvv(A_0);
        abdk = PrimitiveIO.hvv(A_0);
        abdl = PrimitiveIO.hvv(A_0);
        abdm = PrimitiveIO.hvv(A_0);
        abdn = PrimitiveIO.hvv(A_0);
        abdo = PrimitiveIO.hvv(A_0);
        abdp = PrimitiveIO.hvv(A_0);
        abdq = PrimitiveIO.hvv(A_0);
        abdr = PrimitiveIO.hvv(A_0);
        abds = PrimitiveIO.hvv(A_0);
        abdt = PrimitiveIO.hvv(A_0);
        abdu = PrimitiveIO.hvv(A_0);
    }

    /// <summary>
    /// WriteAll calls this under the same aaun &gt;= 217 test, so a record's aaun decides whether
    /// these 30 values appear in the output at all.
    /// </summary>
    private void WriteOffsetsV217(System.IO.BinaryWriter A_0)
    {
        PrimitiveIO.hvu(A_0, abcr);
        PrimitiveIO.hvu(A_0, abcs);
        PrimitiveIO.hvu(A_0, abct);
        PrimitiveIO.hvu(A_0, abcu);
        PrimitiveIO.hvu(A_0, abcv);
        PrimitiveIO.hvu(A_0, abcw);
        PrimitiveIO.hvu(A_0, abcx);
        PrimitiveIO.hvu(A_0, abcy);
        PrimitiveIO.hvu(A_0, abcz);
        PrimitiveIO.hvu(A_0, abda);
        PrimitiveIO.hvu(A_0, abdb);
        PrimitiveIO.hvu(A_0, abdc);
        PrimitiveIO.hvu(A_0, abdd);
        PrimitiveIO.hvu(A_0, abde);
        PrimitiveIO.hvu(A_0, abdf);
        PrimitiveIO.hvu(A_0, abdg);
        PrimitiveIO.hvu(A_0, abdh);
        PrimitiveIO.hvu(A_0, abdi);
        PrimitiveIO.hvu(A_0, abdj);
        PrimitiveIO.hvu(A_0, abdk);
        PrimitiveIO.hvu(A_0, abdl);
        PrimitiveIO.hvu(A_0, abdm);
        PrimitiveIO.hvu(A_0, abdn);
        PrimitiveIO.hvu(A_0, abdo);
        PrimitiveIO.hvu(A_0, abdp);
        PrimitiveIO.hvu(A_0, abdq);
        PrimitiveIO.hvu(A_0, abdr);
        PrimitiveIO.hvu(A_0, abds);
        PrimitiveIO.hvu(A_0, abdt);
        PrimitiveIO.hvu(A_0, abdu);
    }

    /// <summary>
    /// Read only when aaun is at least 257. It holds 56 hvv values, abdv through abfy. The version
    /// checks in ReadAll are cumulative, so this block always follows the 217 block.
    /// </summary>
    private void ReadOffsetsV257(System.IO.BinaryReader A_0)
    {
        abdv = PrimitiveIO.hvv(A_0);
        abdw = PrimitiveIO.hvv(A_0);
        abdx = PrimitiveIO.hvv(A_0);
        abdy = PrimitiveIO.hvv(A_0);
        abdz = PrimitiveIO.hvv(A_0);
        abea = PrimitiveIO.hvv(A_0);
        abeb = PrimitiveIO.hvv(A_0);
        abec = PrimitiveIO.hvv(A_0);
        abed = PrimitiveIO.hvv(A_0);
        abee = PrimitiveIO.hvv(A_0);
        abef = PrimitiveIO.hvv(A_0);
        abeg = PrimitiveIO.hvv(A_0);
        abeh = PrimitiveIO.hvv(A_0);
        abei = PrimitiveIO.hvv(A_0);
        abej = PrimitiveIO.hvv(A_0);
        abek = PrimitiveIO.hvv(A_0);
        abel = PrimitiveIO.hvv(A_0);
        abem = PrimitiveIO.hvv(A_0);
        aben = PrimitiveIO.hvv(A_0);
        abeo = PrimitiveIO.hvv(A_0);
        abep = PrimitiveIO.hvv(A_0);
        abeq = PrimitiveIO.hvv(A_0);
        aber = PrimitiveIO.hvv(A_0);
        abes = PrimitiveIO.hvv(A_0);
        abet = PrimitiveIO.hvv(A_0);
        abeu = PrimitiveIO.hvv(A_0);
        abev = PrimitiveIO.hvv(A_0);
        abew = PrimitiveIO.hvv(A_0);
        abex = PrimitiveIO.hvv(A_0);
        abey = PrimitiveIO.hvv(A_0);
        abez = PrimitiveIO.hvv(A_0);
        abfa = PrimitiveIO.hvv(A_0);
        abfb = PrimitiveIO.hvv(A_0);
        abfc = PrimitiveIO.hvv(A_0);
        abfd = PrimitiveIO.hvv(A_0);
        abfe = PrimitiveIO.hvv(A_0);
        abff = PrimitiveIO.hvv(A_0);
        abfg = PrimitiveIO.hvv(A_0);
        abfh = PrimitiveIO.hvv(A_0);
        abfi = PrimitiveIO.hvv(A_0);
        abfj = PrimitiveIO.hvv(A_0);
        abfk = PrimitiveIO.hvv(A_0);
        abfl = PrimitiveIO.hvv(A_0);
        abfm = PrimitiveIO.hvv(A_0);
        abfn = PrimitiveIO.hvv(A_0);
        abfo = PrimitiveIO.hvv(A_0);
        abfp = PrimitiveIO.hvv(A_0);
        abfq = PrimitiveIO.hvv(A_0);
        abfr = PrimitiveIO.hvv(A_0);
        abfs = PrimitiveIO.hvv(A_0);
        abft = PrimitiveIO.hvv(A_0);
        abfu = PrimitiveIO.hvv(A_0);
        abfv = PrimitiveIO.hvv(A_0);
        abfw = PrimitiveIO.hvv(A_0);
        abfx = PrimitiveIO.hvv(A_0);
        abfy = PrimitiveIO.hvv(A_0);
    }

    /// <summary>
    /// Writes the 56 values back in ReadOffsetsV257's order, only when aaun is at least 257.
    /// </summary>
    private void WriteOffsetsV257(System.IO.BinaryWriter A_0)
    {
        PrimitiveIO.hvu(A_0, abdv);
        PrimitiveIO.hvu(A_0, abdw);
        PrimitiveIO.hvu(A_0, abdx);
        PrimitiveIO.hvu(A_0, abdy);
        PrimitiveIO.hvu(A_0, abdz);
        PrimitiveIO.hvu(A_0, abea);
        PrimitiveIO.hvu(A_0, abeb);
        PrimitiveIO.hvu(A_0, abec);
        PrimitiveIO.hvu(A_0, abed);
        PrimitiveIO.hvu(A_0, abee);
        PrimitiveIO.hvu(A_0, abef);
        PrimitiveIO.hvu(A_0, abeg);
        PrimitiveIO.hvu(A_0, abeh);
        PrimitiveIO.hvu(A_0, abei);
        PrimitiveIO.hvu(A_0, abej);
        PrimitiveIO.hvu(A_0, abek);
        PrimitiveIO.hvu(A_0, abel);
        PrimitiveIO.hvu(A_0, abem);
        PrimitiveIO.hvu(A_0, aben);
        PrimitiveIO.hvu(A_0, abeo);
        PrimitiveIO.hvu(A_0, abep);
        PrimitiveIO.hvu(A_0, abeq);
        PrimitiveIO.hvu(A_0, aber);
        PrimitiveIO.hvu(A_0, abes);
        PrimitiveIO.hvu(A_0, abet);
        PrimitiveIO.hvu(A_0, abeu);
        PrimitiveIO.hvu(A_0, abev);
        PrimitiveIO.hvu(A_0, abew);
        PrimitiveIO.hvu(A_0, abex);
        PrimitiveIO.hvu(A_0, abey);
        PrimitiveIO.hvu(A_0, abez);
        PrimitiveIO.hvu(A_0, abfa);
        PrimitiveIO.hvu(A_0, abfb);
        PrimitiveIO.hvu(A_0, abfc);
        PrimitiveIO.hvu(A_0, abfd);
        PrimitiveIO.hvu(A_0, abfe);
        PrimitiveIO.hvu(A_0, abff);
        PrimitiveIO.hvu(A_0, abfg);
        PrimitiveIO.hvu(A_0, abfh);
        PrimitiveIO.hvu(A_0, abfi);
        PrimitiveIO.hvu(A_0, abfj);
        PrimitiveIO.hvu(A_0, abfk);
        PrimitiveIO.hvu(A_0, abfl);
        PrimitiveIO.hvu(A_0, abfm);
        PrimitiveIO.hvu(A_0, abfn);
        PrimitiveIO.hvu(A_0, abfo);
        PrimitiveIO.hvu(A_0, abfp);
        PrimitiveIO.hvu(A_0, abfq);
        PrimitiveIO.hvu(A_0, abfr);
        PrimitiveIO.hvu(A_0, abfs);
        PrimitiveIO.hvu(A_0, abft);
        PrimitiveIO.hvu(A_0, abfu);
        PrimitiveIO.hvu(A_0, abfv);
        PrimitiveIO.hvu(A_0, abfw);
        PrimitiveIO.hvu(A_0, abfx);
        PrimitiveIO.hvu(A_0, abfy);
    }

    /// <summary>
    /// Read only when aaun is at least 268. It holds another 56 hvv values, abfz through abic,
    /// placed after the 257 block.
    /// </summary>
    private void ReadOffsetsV268(System.IO.BinaryReader A_0)
    {
        abfz = PrimitiveIO.hvv(A_0);
        abga = PrimitiveIO.hvv(A_0);
        abgb = PrimitiveIO.hvv(A_0);
        abgc = PrimitiveIO.hvv(A_0);
        abgd = PrimitiveIO.hvv(A_0);
        abge = PrimitiveIO.hvv(A_0);
        abgf = PrimitiveIO.hvv(A_0);
        abgg = PrimitiveIO.hvv(A_0);
        abgh = PrimitiveIO.hvv(A_0);
        abgi = PrimitiveIO.hvv(A_0);
        abgj = PrimitiveIO.hvv(A_0);
        abgk = PrimitiveIO.hvv(A_0);
        abgl = PrimitiveIO.hvv(A_0);
        abgm = PrimitiveIO.hvv(A_0);
        abgn = PrimitiveIO.hvv(A_0);
        abgo = PrimitiveIO.hvv(A_0);
        abgp = PrimitiveIO.hvv(A_0);
        abgq = PrimitiveIO.hvv(A_0);
        abgr = PrimitiveIO.hvv(A_0);
        abgs = PrimitiveIO.hvv(A_0);
        abgt = PrimitiveIO.hvv(A_0);
        abgu = PrimitiveIO.hvv(A_0);
        abgv = PrimitiveIO.hvv(A_0);
        abgw = PrimitiveIO.hvv(A_0);
        abgx = PrimitiveIO.hvv(A_0);
        abgy = PrimitiveIO.hvv(A_0);
        abgz = PrimitiveIO.hvv(A_0);
        abha = PrimitiveIO.hvv(A_0);
        abhb = PrimitiveIO.hvv(A_0);
        abhc = PrimitiveIO.hvv(A_0);
        abhd = PrimitiveIO.hvv(A_0);
        abhe = PrimitiveIO.hvv(A_0);
        abhf = PrimitiveIO.hvv(A_0);
        abhg = PrimitiveIO.hvv(A_0);
        abhh = PrimitiveIO.hvv(A_0);
        abhi = PrimitiveIO.hvv(A_0);
        abhj = PrimitiveIO.hvv(A_0);
        abhk = PrimitiveIO.hvv(A_0);
        abhl = PrimitiveIO.hvv(A_0);
        abhm = PrimitiveIO.hvv(A_0);
        abhn = PrimitiveIO.hvv(A_0);
        abho = PrimitiveIO.hvv(A_0);
        abhp = PrimitiveIO.hvv(A_0);
        abhq = PrimitiveIO.hvv(A_0);
        abhr = PrimitiveIO.hvv(A_0);
        abhs = PrimitiveIO.hvv(A_0);
        abht = PrimitiveIO.hvv(A_0);
        abhu = PrimitiveIO.hvv(A_0);
        abhv = PrimitiveIO.hvv(A_0);
        abhw = PrimitiveIO.hvv(A_0);
        abhx = PrimitiveIO.hvv(A_0);
        abhy = PrimitiveIO.hvv(A_0);
        abhz = PrimitiveIO.hvv(A_0);
        abia = PrimitiveIO.hvv(A_0);
        abib = PrimitiveIO.hvv(A_0);
        abic = PrimitiveIO.hvv(A_0);
    }

    /// <summary>
    /// Writes the 56 values back in ReadOffsetsV268's order, only when aaun is at least 268.
    /// </summary>
    private void WriteOffsetsV268(System.IO.BinaryWriter A_0)
    {
        PrimitiveIO.hvu(A_0, abfz);
        PrimitiveIO.hvu(A_0, abga);
        PrimitiveIO.hvu(A_0, abgb);
        PrimitiveIO.hvu(A_0, abgc);
        PrimitiveIO.hvu(A_0, abgd);
        PrimitiveIO.hvu(A_0, abge);
        PrimitiveIO.hvu(A_0, abgf);
        PrimitiveIO.hvu(A_0, abgg);
        PrimitiveIO.hvu(A_0, abgh);
        PrimitiveIO.hvu(A_0, abgi);
        PrimitiveIO.hvu(A_0, abgj);
        PrimitiveIO.hvu(A_0, abgk);
        PrimitiveIO.hvu(A_0, abgl);
        PrimitiveIO.hvu(A_0, abgm);
        PrimitiveIO.hvu(A_0, abgn);
        PrimitiveIO.hvu(A_0, abgo);
        PrimitiveIO.hvu(A_0, abgp);
        PrimitiveIO.hvu(A_0, abgq);
        PrimitiveIO.hvu(A_0, abgr);
        PrimitiveIO.hvu(A_0, abgs);
        PrimitiveIO.hvu(A_0, abgt);
        PrimitiveIO.hvu(A_0, abgu);
        PrimitiveIO.hvu(A_0, abgv);
        PrimitiveIO.hvu(A_0, abgw);
        PrimitiveIO.hvu(A_0, abgx);
        PrimitiveIO.hvu(A_0, abgy);
        PrimitiveIO.hvu(A_0, abgz);
        PrimitiveIO.hvu(A_0, abha);
        PrimitiveIO.hvu(A_0, abhb);
        PrimitiveIO.hvu(A_0, abhc);
        PrimitiveIO.hvu(A_0, abhd);
        PrimitiveIO.hvu(A_0, abhe);
        PrimitiveIO.hvu(A_0, abhf);
        PrimitiveIO.hvu(A_0, abhg);
        PrimitiveIO.hvu(A_0, abhh);
        PrimitiveIO.hvu(A_0, abhi);
        PrimitiveIO.hvu(A_0, abhj);
        PrimitiveIO.hvu(A_0, abhk);
        PrimitiveIO.hvu(A_0, abhl);
        PrimitiveIO.hvu(A_0, abhm);
        PrimitiveIO.hvu(A_0, abhn);
        PrimitiveIO.hvu(A_0, abho);
        PrimitiveIO.hvu(A_0, abhp);
        PrimitiveIO.hvu(A_0, abhq);
        PrimitiveIO.hvu(A_0, abhr);
        PrimitiveIO.hvu(A_0, abhs);
        PrimitiveIO.hvu(A_0, abht);
        PrimitiveIO.hvu(A_0, abhu);
        PrimitiveIO.hvu(A_0, abhv);
        PrimitiveIO.hvu(A_0, abhw);
        PrimitiveIO.hvu(A_0, abhx);
        PrimitiveIO.hvu(A_0, abhy);
        PrimitiveIO.hvu(A_0, abhz);
        PrimitiveIO.hvu(A_0, abia);
        PrimitiveIO.hvu(A_0, abib);
        PrimitiveIO.hvu(A_0, abic);
    }

    /// <summary>
    /// Read only when aaun is at least 274. It is a single 152-byte run at the end of the record,
    /// stored as read.
    /// </summary>
    private void ReadTrailerV274(System.IO.BinaryReader A_0)
    {
        abid = A_0.ReadBytes(152);
    }

    /// <summary>
    /// abid must still be 152 bytes when written back, or the output no longer has the fixed
    /// trailer length that ReadTrailerV274 takes.
    /// </summary>
    private void WriteTrailerV274(System.IO.BinaryWriter A_0)
    {
        A_0.Write(abid);
    }

    /// <summary>
    /// Reads the whole record: the four fixed blocks with one hvw value between each pair (aaux,
    /// aava, aavm), then the optional blocks chosen by aaun. The gates use &gt;= and run in rising
    /// order, so the blocks are cumulative. aaun = 260 reads the 217 and 257 blocks but not the 268
    /// block or trailer. aaun = 274 or above reads all four, and aaun below 217 reads only the
    /// fixed part.
    /// </summary>
    protected override void ReadAll(System.IO.BinaryReader A_0)
    {
        // ReadHeader has to run first because it fills aaun, which every later test reads.
        ReadHeader(A_0);
        // aaux, aava and aavm sit between blocks rather than inside them, so ReadAll and WriteAll
        // must both place them at the same points.
        aaux = PrimitiveIO.hvw(A_0);
        ReadReservedWords(A_0);
        aava = PrimitiveIO.hvw(A_0);
        ReadLongValues(A_0);
        aavm = PrimitiveIO.hvw(A_0);
        ReadCoreOffsets(A_0);

        // The four checks are separate ifs, not else-ifs. That is what makes a higher aaun include
        // every lower block too.
        if (aaun >= 217)
        {
            ReadOffsetsV217(A_0);
        }

        if (aaun >= 257)
        {
            ReadOffsetsV257(A_0);
        }

        if (aaun >= 268)
        {
            ReadOffsetsV268(A_0);
        }

        // The trailer is read last and nothing follows it. Any bytes after it in the stream are
        // left unread by this method.
        if (aaun >= 274)
        {
            ReadTrailerV274(A_0);
        }
    }

    /// <summary>
    /// Writes the record in exactly the sequence ReadAll reads it, with the optional blocks chosen
    /// from the current aaun. Changing aaun before writing therefore changes the layout. Lowering
    /// it drops the newer blocks from the output. Raising it writes those blocks from whatever
    /// their fields hold, even if this instance never read them.
    /// </summary>
    protected override void WriteAll(System.IO.BinaryWriter A_0)
    {
        // WriteHeader writes aaun itself. A reader of this output then selects the same optional
        // blocks that the checks below write.
        WriteHeader(A_0);
        PrimitiveIO.hvu(A_0, aaux);
        WriteReservedWords(A_0);
        PrimitiveIO.hvu(A_0, aava);
        WriteLongValues(A_0);
        PrimitiveIO.hvu(A_0, aavm);
        // The fixed part ends here. Which blocks follow depends only on aaun, not on whether the
        // matching Read methods ran.
        WriteCoreOffsets(A_0);

        if (aaun >= 217)
        {
            WriteOffsetsV217(A_0);
        }

        if (aaun >= 257)
        {
            WriteOffsetsV257(A_0);
        }

        if (aaun >= 268)
        {
            WriteOffsetsV268(A_0);
        }

        if (aaun >= 274)
        {
            WriteTrailerV274(A_0);
        }
    }

    /// <summary>
    /// Adds A_1 to each of 44 listed core-block fields whose value is strictly greater than A_0.
    /// Other fields are left alone. With aawn = 1000, A_0 = 500 and A_1 = 64, aawn becomes 1064;
    /// with aawn = 500 it stays 500 because the test is strict. A negative A_1 moves values down
    /// instead. No field from the 217, 257 or 268 blocks is adjusted, and core fields not listed
    /// here are untouched.
    /// </summary>
    public void AdvanceCounters(long A_0, long A_1)
    {
        // Each line tests its own field against the same A_0 and changes only that field, so the
        // order of these lines does not affect the result.
        if (aawn > A_0) aawn += A_1;
        if (aazj > A_0) aazj += A_1;
        if (aawz > A_0) aawz += A_1;
        if (aazf > A_0) aazf += A_1;
        if (aawx > A_0) aawx += A_1;
        if (aawv > A_0) aawv += A_1;
        if (abab > A_0) abab += A_1;
        if (aaxb > A_0) aaxb += A_1;
        if (aawt > A_0) aawt += A_1;
        if (aazx > A_0) aazx += A_1;
        if (abcb > A_0) abcb += A_1;
        if (aayt > A_0) aayt += A_1;
        if (aayv > A_0) aayv += A_1;
        if (aaxf > A_0) aaxf += A_1;
        if (aaxh > A_0) aaxh += A_1;
        if (aazt > A_0) aazt += A_1;
        if (aayr > A_0) aayr += A_1;
        if (aayp > A_0) aayp += A_1;
        if (aayj > A_0) aayj += A_1;
        if (aaxd > A_0) aaxd += A_1;
        if (abav > A_0) abav += A_1;
        if (abah > A_0) abah += A_1;
        if (aazr > A_0) aazr += A_1;
        if (abbf > A_0) abbf += A_1;
        if (abbz > A_0) abbz += A_1;
        if (aazp > A_0) aazp += A_1;
        if (aazn > A_0) aazn += A_1;
        if (abbb > A_0) abbb += A_1;
        if (abcn > A_0) abcn += A_1;
        if (aaxj > A_0) aaxj += A_1;
        if (abax > A_0) abax += A_1;
        if (abad > A_0) abad += A_1;
        if (aaxp > A_0) aaxp += A_1;
        if (aaxt > A_0) aaxt += A_1;
        if (aaxr > A_0) aaxr += A_1;
        if (aaxn > A_0) aaxn += A_1;
        if (aaxv > A_0) aaxv += A_1;
        if (aayb > A_0) aayb += A_1;
        if (aayx > A_0) aayx += A_1;
        if (aazl > A_0) aazl += A_1;
        if (aawr > A_0) aawr += A_1;
        if (aaxx > A_0) aaxx += A_1;
        if (aaxz > A_0) aaxz += A_1;
        // A field changed here keeps its new value in memory only. WriteAll or WriteCoreOffsets
        // must run afterwards for the change to reach a stream.
        if (aaxl > A_0) aaxl += A_1;
    }

    /// <summary>
    /// Does no reading itself. Every field keeps its declared default until ReadAll fills it or a
    /// caller sets it.
    /// </summary>
    public BinaryRecord()
    {
    }
}
