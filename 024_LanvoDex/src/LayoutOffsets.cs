/*
 * Reads and writes one fixed-layout binary record through the RecordBase Deserialize and Serialize
 * overrides. Both directions walk the same sequence: a header, three standalone values placed
 * between a short and a long value block, a base group of offsets, then up to four extra groups
 * whose presence depends on the second header value, abug. Each Read helper has a Write twin that
 * handles the same fields in the same order, so the two must always be changed together or a
 * record stops round-tripping. AdvanceCounters shifts part of the base offsets in place between a
 * read and a write, and UsesAlternateTable reads and edits one bit of the header field abuk.
 */
using System.IO;

/// <summary>
/// The record's values live in fields that Deserialize fills and Serialize writes back in the same
/// order. A read followed by a write with no edits in between emits the same values in the same
/// sequence, provided abug and the byte-array lengths are left as they were read.
/// </summary>
internal class LayoutOffsets : RecordBase
{
    /// <summary>
    /// Wraps bit 9 (value 512, hex 0x200) of the header field abuk. The getter and setter both
    /// touch only that bit, so the other flag bits in abuk survive a toggle and are written back by
    /// WriteHeader unchanged.
    /// </summary>
    public bool UsesAlternateTable
    {
        get
        {
            // Masking with 512 isolates the bit, and comparing to 512 gives true only when it is
            // set. For example, abuk = 0x0301 gives 0x0301 & 0x0200 = 0x0200, which is true; abuk
            // = 0x0101 gives 0, which is false.
            return (abuk & 512) == 512;
        }
        set
        {
            // Setting true ORs the bit in, so a value that already has it set stays the same. For
            // example, 0x0101 becomes 0x0301, and 0x0301 stays 0x0301.
            if (value)
            {
                abuk |= 512;
                // Returning here keeps the set branch from falling through into the clearing
                // statement below, which would undo it.
                return;
            }
            // ~512 is the negative int -513, which is outside the ushort range, so the cast must
            // be unchecked to compile. It yields 0xFDFF (65023). ANDing with it clears only bit 9:
            // 0x0301 becomes 0x0101, and a value without the bit is left unchanged.
            abuk &= unchecked((ushort)~512);
        }
    }

    /// <summary>
    /// Reads the fixed header, which always comes first. It holds seven values through hxq, then a
    /// 32-bit int, two single bytes, and a 12-byte block. Deserialize later compares the second
    /// value, abug, against thresholds to decide which optional offset groups follow, so this must
    /// run before any of them. ReadInt32 and ReadByte throw at the end of the stream. ReadBytes
    /// instead returns a shorter array, which WriteHeader would then write back short.
    /// </summary>
    private void ReadHeader(BinaryReader reader)
    {
        // abug is read second and is never changed here. Deserialize and Serialize both branch on
        // it to include or skip the V217, V257, V268 and V274 groups, so its value fixes how many
        // fields the rest of the record has.
        abuf = BinaryHelper.hxq(reader);
        abug = BinaryHelper.hxq(reader);
        abuh = BinaryHelper.hxq(reader);
        abui = BinaryHelper.hxq(reader);
        abuj = BinaryHelper.hxq(reader);
        // abuk is the field whose bit 9 UsesAlternateTable reads and edits.
        abuk = BinaryHelper.hxq(reader);
        abul = BinaryHelper.hxq(reader);
        abum = reader.ReadInt32();
        abun = reader.ReadByte();
        abuo = reader.ReadByte();
        // abup is kept as an opaque 12-byte block and written back as is. Its length after an edit
        // decides how many bytes WriteHeader emits, so anything other than 12 moves every later
        // field in the output.
        abup = reader.ReadBytes(12);
    }

    /// <summary>
    /// Mirrors ReadHeader field for field, using hxo for each value that hxq read. abup must not be
    /// null here, because BinaryWriter.Write rejects a null byte array. This is the case for a
    /// header built in code rather than read.
    /// </summary>
    private void WriteHeader(BinaryWriter writer)
    {
        BinaryHelper.hxo(writer, abuf);
        BinaryHelper.hxo(writer, abug);
        BinaryHelper.hxo(writer, abuh);
        BinaryHelper.hxo(writer, abui);
        BinaryHelper.hxo(writer, abuj);
        BinaryHelper.hxo(writer, abuk);
        BinaryHelper.hxo(writer, abul);
        writer.Write(abum);
        writer.Write(abun);
        writer.Write(abuo);
        writer.Write(abup);
    }

    /// <summary>
    /// Reads the block that follows the standalone value abuq: 26 opaque bytes and then one hxq
    /// value. The 26-byte count must match WriteShortValues's output length for the later offsets
    /// to stay aligned.
    /// </summary>
    private void ReadShortValues(BinaryReader reader)
    {
        abur = reader.ReadBytes(26);
        abus = BinaryHelper.hxq(reader);
    }

    /// <summary>
    /// Writes abur exactly as stored, then abus. A replaced abur of any length other than 26 shifts
    /// everything after it in the output.
    /// </summary>
    private void WriteShortValues(BinaryWriter writer)
    {
        writer.Write(abur);
        BinaryHelper.hxo(writer, abus);
    }

    /// <summary>
    /// Reads the block that follows abut: one hxp value, an opaque 8-byte block, eight 32-bit ints,
    /// and an opaque 44-byte tail. The ints are read in fixed order abuw through abvd, and
    /// WriteLongValues must emit them in the same order.
    /// </summary>
    private void ReadLongValues(BinaryReader reader)
    {
        abuu = BinaryHelper.hxp(reader);
        abuv = reader.ReadBytes(8);
        abuw = reader.ReadInt32();
        abux = reader.ReadInt32();
        abuy = reader.ReadInt32();
        abuz = reader.ReadInt32();
        abva = reader.ReadInt32();
        abvb = reader.ReadInt32();
        abvc = reader.ReadInt32();
        abvd = reader.ReadInt32();
        // abve is kept as a 44-byte block. As with the other byte arrays, a short read at end of
        // stream is stored as is rather than raising an error.
        abve = reader.ReadBytes(44);
    }

    /// <summary>
    /// Emits the long value block in the same order ReadLongValues consumed it. abuv and abve must
    /// be non-null, and they should keep their 8-byte and 44-byte lengths so the offsets that
    /// follow stay in place.
    /// </summary>
    private void WriteLongValues(BinaryWriter writer)
    {
        BinaryHelper.hxo(writer, abuu);
        writer.Write(abuv);
        writer.Write(abuw);
        writer.Write(abux);
        writer.Write(abuy);
        writer.Write(abuz);
        writer.Write(abva);
        writer.Write(abvb);
        writer.Write(abvc);
        writer.Write(abvd);
        writer.Write(abve);
    }

    /// <summary>
    /// Reads the base offset group, which is present in every record whatever abug is. It consists
    /// of 186 consecutive hxp values, abvg through accj, in the order the fields are named. A
    /// subset of these, not all of them, is the set that AdvanceCounters shifts.
    /// </summary>
    private void ReadBaseOffsets(BinaryReader reader)
    {
        abvg = BinaryHelper.hxp(reader);
        abvh = BinaryHelper.hxp(reader);
        abvi = BinaryHelper.hxp(reader);
        abvj = BinaryHelper.hxp(reader);
        abvk = BinaryHelper.hxp(reader);
        abvl = BinaryHelper.hxp(reader);
        abvm = BinaryHelper.hxp(reader);
        abvn = BinaryHelper.hxp(reader);
        abvo = BinaryHelper.hxp(reader);
        abvp = BinaryHelper.hxp(reader);
        abvq = BinaryHelper.hxp(reader);
        abvr = BinaryHelper.hxp(reader);
        abvs = BinaryHelper.hxp(reader);
        abvt = BinaryHelper.hxp(reader);
        abvu = BinaryHelper.hxp(reader);
        abvv = BinaryHelper.hxp(reader);
        abvw = BinaryHelper.hxp(reader);
        abvx = BinaryHelper.hxp(reader);
        abvy = BinaryHelper.hxp(reader);
        abvz = BinaryHelper.hxp(reader);
        abwa = BinaryHelper.hxp(reader);
        abwb = BinaryHelper.hxp(reader);
        abwc = BinaryHelper.hxp(reader);
        abwd = BinaryHelper.hxp(reader);
        abwe = BinaryHelper.hxp(reader);
        abwf = BinaryHelper.hxp(reader);
        abwg = BinaryHelper.hxp(reader);
        abwh = BinaryHelper.hxp(reader);
        abwi = BinaryHelper.hxp(reader);
        abwj = BinaryHelper.hxp(reader);
        abwk = BinaryHelper.hxp(reader);
        abwl = BinaryHelper.hxp(reader);
        abwm = BinaryHelper.hxp(reader);
        abwn = BinaryHelper.hxp(reader);
        abwo = BinaryHelper.hxp(reader);
        abwp = BinaryHelper.hxp(reader);
        abwq = BinaryHelper.hxp(reader);
        abwr = BinaryHelper.hxp(reader);
        abws = BinaryHelper.hxp(reader);
        abwt = BinaryHelper.hxp(reader);
        abwu = BinaryHelper.hxp(reader);
        abwv = BinaryHelper.hxp(reader);
        abww = BinaryHelper.hxp(reader);
        abwx = BinaryHelper.hxp(reader);
        abwy = BinaryHelper.hxp(reader);
        abwz = BinaryHelper.hxp(reader);
        abxa = BinaryHelper.hxp(reader);
        abxb = BinaryHelper.hxp(reader);
        abxc = BinaryHelper.hxp(reader);
        abxd = BinaryHelper.hxp(reader);
        abxe = BinaryHelper.hxp(reader);
        abxf = BinaryHelper.hxp(reader);
        abxg = BinaryHelper.hxp(reader);
        abxh = BinaryHelper.hxp(reader);
        abxi = BinaryHelper.hxp(reader);
        abxj = BinaryHelper.hxp(reader);
        abxk = BinaryHelper.hxp(reader);
        abxl = BinaryHelper.hxp(reader);
        abxm = BinaryHelper.hxp(reader);
        abxn = BinaryHelper.hxp(reader);
        abxo = BinaryHelper.hxp(reader);
        abxp = BinaryHelper.hxp(reader);
        abxq = BinaryHelper.hxp(reader);
        abxr = BinaryHelper.hxp(reader);
        abxs = BinaryHelper.hxp(reader);
        abxt = BinaryHelper.hxp(reader);
        abxu = BinaryHelper.hxp(reader);
        abxv = BinaryHelper.hxp(reader);
        abxw = BinaryHelper.hxp(reader);
        abxx = BinaryHelper.hxp(reader);
        abxy = BinaryHelper.hxp(reader);
        abxz = BinaryHelper.hxp(reader);
        abya = BinaryHelper.hxp(reader);
        abyb = BinaryHelper.hxp(reader);
        abyc = BinaryHelper.hxp(reader);
        abyd = BinaryHelper.hxp(reader);
        abye = BinaryHelper.hxp(reader);
        abyf = BinaryHelper.hxp(reader);
        abyg = BinaryHelper.hxp(reader);
        abyh = BinaryHelper.hxp(reader);
        abyi = BinaryHelper.hxp(reader);
        abyj = BinaryHelper.hxp(reader);
        abyk = BinaryHelper.hxp(reader);
        abyl = BinaryHelper.hxp(reader);
        abym = BinaryHelper.hxp(reader);
        abyn = BinaryHelper.hxp(reader);
        abyo = BinaryHelper.hxp(reader);
        abyp = BinaryHelper.hxp(reader);
        abyq = BinaryHelper.hxp(reader);
        abyr = BinaryHelper.hxp(reader);
        abys = BinaryHelper.hxp(reader);
        abyt = BinaryHelper.hxp(reader);
        abyu = BinaryHelper.hxp(reader);
        abyv = BinaryHelper.hxp(reader);
        abyw = BinaryHelper.hxp(reader);
        abyx = BinaryHelper.hxp(reader);
        abyy = BinaryHelper.hxp(reader);
        abyz = BinaryHelper.hxp(reader);
        abza = BinaryHelper.hxp(reader);
        abzb = BinaryHelper.hxp(reader);
        abzc = BinaryHelper.hxp(reader);
        abzd = BinaryHelper.hxp(reader);
        abze = BinaryHelper.hxp(reader);
        abzf = BinaryHelper.hxp(reader);
        abzg = BinaryHelper.hxp(reader);
        abzh = BinaryHelper.hxp(reader);
        abzi = BinaryHelper.hxp(reader);
        abzj = BinaryHelper.hxp(reader);
        abzk = BinaryHelper.hxp(reader);
        abzl = BinaryHelper.hxp(reader);
        abzm = BinaryHelper.hxp(reader);
        abzn = BinaryHelper.hxp(reader);
        abzo = BinaryHelper.hxp(reader);
        abzp = BinaryHelper.hxp(reader);
        abzq = BinaryHelper.hxp(reader);
        abzr = BinaryHelper.hxp(reader);
        abzs = BinaryHelper.hxp(reader);
        abzt = BinaryHelper.hxp(reader);
        abzu = BinaryHelper.hxp(reader);
        abzv = BinaryHelper.hxp(reader);
        abzw = BinaryHelper.hxp(reader);
        abzx = BinaryHelper.hxp(reader);
        abzy = BinaryHelper.hxp(reader);
        abzz = BinaryHelper.hxp(reader);
        acaa = BinaryHelper.hxp(reader);
        acab = BinaryHelper.hxp(reader);
        acac = BinaryHelper.hxp(reader);
        acad = BinaryHelper.hxp(reader);
        acae = BinaryHelper.hxp(reader);
        acaf = BinaryHelper.hxp(reader);
        acag = BinaryHelper.hxp(reader);
        acah = BinaryHelper.hxp(reader);
        acai = BinaryHelper.hxp(reader);
        acaj = BinaryHelper.hxp(reader);
        acak = BinaryHelper.hxp(reader);
        acal = BinaryHelper.hxp(reader);
        acam = BinaryHelper.hxp(reader);
        acan = BinaryHelper.hxp(reader);
        acao = BinaryHelper.hxp(reader);
        acap = BinaryHelper.hxp(reader);
        acaq = BinaryHelper.hxp(reader);
        acar = BinaryHelper.hxp(reader);
        acas = BinaryHelper.hxp(reader);
        acat = BinaryHelper.hxp(reader);
        acau = BinaryHelper.hxp(reader);
        acav = BinaryHelper.hxp(reader);
        acaw = BinaryHelper.hxp(reader);
        acax = BinaryHelper.hxp(reader);
        acay = BinaryHelper.hxp(reader);
        acaz = BinaryHelper.hxp(reader);
        acba = BinaryHelper.hxp(reader);
        acbb = BinaryHelper.hxp(reader);
        acbc = BinaryHelper.hxp(reader);
        acbd = BinaryHelper.hxp(reader);
        acbe = BinaryHelper.hxp(reader);
        acbf = BinaryHelper.hxp(reader);
        acbg = BinaryHelper.hxp(reader);
        acbh = BinaryHelper.hxp(reader);
        acbi = BinaryHelper.hxp(reader);
        acbj = BinaryHelper.hxp(reader);
        acbk = BinaryHelper.hxp(reader);
        acbl = BinaryHelper.hxp(reader);
        acbm = BinaryHelper.hxp(reader);
        acbn = BinaryHelper.hxp(reader);
        acbo = BinaryHelper.hxp(reader);
        acbp = BinaryHelper.hxp(reader);
        acbq = BinaryHelper.hxp(reader);
        acbr = BinaryHelper.hxp(reader);
        acbs = BinaryHelper.hxp(reader);
        acbt = BinaryHelper.hxp(reader);
        acbu = BinaryHelper.hxp(reader);
        acbv = BinaryHelper.hxp(reader);
        acbw = BinaryHelper.hxp(reader);
        acbx = BinaryHelper.hxp(reader);
        acby = BinaryHelper.hxp(reader);
        acbz = BinaryHelper.hxp(reader);
        acca = BinaryHelper.hxp(reader);
        accb = BinaryHelper.hxp(reader);
        accc = BinaryHelper.hxp(reader);
        accd = BinaryHelper.hxp(reader);
        acce = BinaryHelper.hxp(reader);
        accf = BinaryHelper.hxp(reader);
        accg = BinaryHelper.hxp(reader);
        acch = BinaryHelper.hxp(reader);
        acci = BinaryHelper.hxp(reader);
        accj = BinaryHelper.hxp(reader);
    }

    /// <summary>
    /// Writes the 186 base offsets back in the same order ReadBaseOffsets read them. Reordering
    /// either list changes which stored value lands in which field on the next read.
    /// </summary>
    private void WriteBaseOffsets(BinaryWriter writer)
    {
        BinaryHelper.hxo(writer, abvg);
        BinaryHelper.hxo(writer, abvh);
        BinaryHelper.hxo(writer, abvi);
        BinaryHelper.hxo(writer, abvj);
        BinaryHelper.hxo(writer, abvk);
        BinaryHelper.hxo(writer, abvl);
        BinaryHelper.hxo(writer, abvm);
        BinaryHelper.hxo(writer, abvn);
        BinaryHelper.hxo(writer, abvo);
        BinaryHelper.hxo(writer, abvp);
        BinaryHelper.hxo(writer, abvq);
        BinaryHelper.hxo(writer, abvr);
        BinaryHelper.hxo(writer, abvs);
        BinaryHelper.hxo(writer, abvt);
        BinaryHelper.hxo(writer, abvu);
        BinaryHelper.hxo(writer, abvv);
        BinaryHelper.hxo(writer, abvw);
        BinaryHelper.hxo(writer, abvx);
        BinaryHelper.hxo(writer, abvy);
        BinaryHelper.hxo(writer, abvz);
        BinaryHelper.hxo(writer, abwa);
        BinaryHelper.hxo(writer, abwb);
        BinaryHelper.hxo(writer, abwc);
        BinaryHelper.hxo(writer, abwd);
        BinaryHelper.hxo(writer, abwe);
        BinaryHelper.hxo(writer, abwf);
        BinaryHelper.hxo(writer, abwg);
        BinaryHelper.hxo(writer, abwh);
        BinaryHelper.hxo(writer, abwi);
        BinaryHelper.hxo(writer, abwj);
        BinaryHelper.hxo(writer, abwk);
        BinaryHelper.hxo(writer, abwl);
        BinaryHelper.hxo(writer, abwm);
        BinaryHelper.hxo(writer, abwn);
        BinaryHelper.hxo(writer, abwo);
        BinaryHelper.hxo(writer, abwp);
        BinaryHelper.hxo(writer, abwq);
        BinaryHelper.hxo(writer, abwr);
        BinaryHelper.hxo(writer, abws);
        BinaryHelper.hxo(writer, abwt);
        BinaryHelper.hxo(writer, abwu);
        BinaryHelper.hxo(writer, abwv);
        BinaryHelper.hxo(writer, abww);
        BinaryHelper.hxo(writer, abwx);
        BinaryHelper.hxo(writer, abwy);
        BinaryHelper.hxo(writer, abwz);
        BinaryHelper.hxo(writer, abxa);
        BinaryHelper.hxo(writer, abxb);
        BinaryHelper.hxo(writer, abxc);
        BinaryHelper.hxo(writer, abxd);
        BinaryHelper.hxo(writer, abxe);
        BinaryHelper.hxo(writer, abxf);
        BinaryHelper.hxo(writer, abxg);
        BinaryHelper.hxo(writer, abxh);
        BinaryHelper.hxo(writer, abxi);
        BinaryHelper.hxo(writer, abxj);
        BinaryHelper.hxo(writer, abxk);
        BinaryHelper.hxo(writer, abxl);
        BinaryHelper.hxo(writer, abxm);
        BinaryHelper.hxo(writer, abxn);
        BinaryHelper.hxo(writer, abxo);
        BinaryHelper.hxo(writer, abxp);
        BinaryHelper.hxo(writer, abxq);
        BinaryHelper.hxo(writer, abxr);
        BinaryHelper.hxo(writer, abxs);
        BinaryHelper.hxo(writer, abxt);
        BinaryHelper.hxo(writer, abxu);
        BinaryHelper.hxo(writer, abxv);
        BinaryHelper.hxo(writer, abxw);
        BinaryHelper.hxo(writer, abxx);
        BinaryHelper.hxo(writer, abxy);
        BinaryHelper.hxo(writer, abxz);
        BinaryHelper.hxo(writer, abya);
        BinaryHelper.hxo(writer, abyb);
        BinaryHelper.hxo(writer, abyc);
        BinaryHelper.hxo(writer, abyd);
        BinaryHelper.hxo(writer, abye);
        BinaryHelper.hxo(writer, abyf);
        BinaryHelper.hxo(writer, abyg);
        BinaryHelper.hxo(writer, abyh);
        BinaryHelper.hxo(writer, abyi);
        BinaryHelper.hxo(writer, abyj);
        BinaryHelper.hxo(writer, abyk);
        BinaryHelper.hxo(writer, abyl);
        BinaryHelper.hxo(writer, abym);
        BinaryHelper.hxo(writer, abyn);
        BinaryHelper.hxo(writer, abyo);
        BinaryHelper.hxo(writer, abyp);
        BinaryHelper.hxo(writer, abyq);
        BinaryHelper.hxo(writer, abyr);
        BinaryHelper.hxo(writer, abys);
        BinaryHelper.hxo(writer, abyt);
        BinaryHelper.hxo(writer, abyu);
        BinaryHelper.hxo(writer, abyv);
        BinaryHelper.hxo(writer, abyw);
        BinaryHelper.hxo(writer, abyx);
        BinaryHelper.hxo(writer, abyy);
        BinaryHelper.hxo(writer, abyz);
        BinaryHelper.hxo(writer, abza);
        BinaryHelper.hxo(writer, abzb);
        BinaryHelper.hxo(writer, abzc);
        BinaryHelper.hxo(writer, abzd);
        BinaryHelper.hxo(writer, abze);
        BinaryHelper.hxo(writer, abzf);
        BinaryHelper.hxo(writer, abzg);
        BinaryHelper.hxo(writer, abzh);
        BinaryHelper.hxo(writer, abzi);
        BinaryHelper.hxo(writer, abzj);
        BinaryHelper.hxo(writer, abzk);
        BinaryHelper.hxo(writer, abzl);
        BinaryHelper.hxo(writer, abzm);
        BinaryHelper.hxo(writer, abzn);
        BinaryHelper.hxo(writer, abzo);
        BinaryHelper.hxo(writer, abzp);
        BinaryHelper.hxo(writer, abzq);
        BinaryHelper.hxo(writer, abzr);
        BinaryHelper.hxo(writer, abzs);
        BinaryHelper.hxo(writer, abzt);
        BinaryHelper.hxo(writer, abzu);
        BinaryHelper.hxo(writer, abzv);
        BinaryHelper.hxo(writer, abzw);
        BinaryHelper.hxo(writer, abzx);
        BinaryHelper.hxo(writer, abzy);
        BinaryHelper.hxo(writer, abzz);
        BinaryHelper.hxo(writer, acaa);
        BinaryHelper.hxo(writer, acab);
        BinaryHelper.hxo(writer, acac);
        BinaryHelper.hxo(writer, acad);
        BinaryHelper.hxo(writer, acae);
        BinaryHelper.hxo(writer, acaf);
        BinaryHelper.hxo(writer, acag);
        BinaryHelper.hxo(writer, acah);
        BinaryHelper.hxo(writer, acai);
        BinaryHelper.hxo(writer, acaj);
        BinaryHelper.hxo(writer, acak);
        BinaryHelper.hxo(writer, acal);
        BinaryHelper.hxo(writer, acam);
        BinaryHelper.hxo(writer, acan);
        BinaryHelper.hxo(writer, acao);
        BinaryHelper.hxo(writer, acap);
        BinaryHelper.hxo(writer, acaq);
        BinaryHelper.hxo(writer, acar);
        BinaryHelper.hxo(writer, acas);
        BinaryHelper.hxo(writer, acat);
        BinaryHelper.hxo(writer, acau);
        BinaryHelper.hxo(writer, acav);
        BinaryHelper.hxo(writer, acaw);
        BinaryHelper.hxo(writer, acax);
        BinaryHelper.hxo(writer, acay);
        BinaryHelper.hxo(writer, acaz);
        BinaryHelper.hxo(writer, acba);
        BinaryHelper.hxo(writer, acbb);
        BinaryHelper.hxo(writer, acbc);
        BinaryHelper.hxo(writer, acbd);
        BinaryHelper.hxo(writer, acbe);
        BinaryHelper.hxo(writer, acbf);
        BinaryHelper.hxo(writer, acbg);
        BinaryHelper.hxo(writer, acbh);
        BinaryHelper.hxo(writer, acbi);
        BinaryHelper.hxo(writer, acbj);
        BinaryHelper.hxo(writer, acbk);
        BinaryHelper.hxo(writer, acbl);
        BinaryHelper.hxo(writer, acbm);
        BinaryHelper.hxo(writer, acbn);
        BinaryHelper.hxo(writer, acbo);
        BinaryHelper.hxo(writer, acbp);
        BinaryHelper.hxo(writer, acbq);
        BinaryHelper.hxo(writer, acbr);
        BinaryHelper.hxo(writer, acbs);
        BinaryHelper.hxo(writer, acbt);
        BinaryHelper.hxo(writer, acbu);
        BinaryHelper.hxo(writer, acbv);
        BinaryHelper.hxo(writer, acbw);
        BinaryHelper.hxo(writer, acbx);
        BinaryHelper.hxo(writer, acby);
        BinaryHelper.hxo(writer, acbz);
        BinaryHelper.hxo(writer, acca);
        BinaryHelper.hxo(writer, accb);
        BinaryHelper.hxo(writer, accc);
        BinaryHelper.hxo(writer, accd);
        BinaryHelper.hxo(writer, acce);
        BinaryHelper.hxo(writer, accf);
        BinaryHelper.hxo(writer, accg);
        BinaryHelper.hxo(writer, acch);
        BinaryHelper.hxo(writer, acci);
        BinaryHelper.hxo(writer, accj);
    }

    /// <summary>
    /// Reads the first optional group of 30 hxp values, acck through acdn. Deserialize calls it
    /// only when abug is at least 217, and it comes directly after the base group.
    /// </summary>
    private void ReadOffsetsV217(BinaryReader reader)
    {
        acck = BinaryHelper.hxp(reader);
        accl = BinaryHelper.hxp(reader);
        accm = BinaryHelper.hxp(reader);
        accn = BinaryHelper.hxp(reader);
        acco = BinaryHelper.hxp(reader);
        accp = BinaryHelper.hxp(reader);
        accq = BinaryHelper.hxp(reader);
        accr = BinaryHelper.hxp(reader);
        accs = BinaryHelper.hxp(reader);
        acct = BinaryHelper.hxp(reader);
        accu = BinaryHelper.hxp(reader);
        accv = BinaryHelper.hxp(reader);
        accw = BinaryHelper.hxp(reader);
        accx = BinaryHelper.hxp(reader);
        accy = BinaryHelper.hxp(reader);
        accz = BinaryHelper.hxp(reader);
        acda = BinaryHelper.hxp(reader);
        acdb = BinaryHelper.hxp(reader);
        acdc = BinaryHelper.hxp(reader);
        acdd = BinaryHelper.hxp(reader);
        acde = BinaryHelper.hxp(reader);
        acdf = BinaryHelper.hxp(reader);
        acdg = BinaryHelper.hxp(reader);
        acdh = BinaryHelper.hxp(reader);
        acdi = BinaryHelper.hxp(reader);
        acdj = BinaryHelper.hxp(reader);
        acdk = BinaryHelper.hxp(reader);
        acdl = BinaryHelper.hxp(reader);
        acdm = BinaryHelper.hxp(reader);
        acdn = BinaryHelper.hxp(reader);
    }

    /// <summary>
    /// Writes the 30 values of the first optional group. Serialize calls it under the same abug
    /// threshold of 217 that gated the read, so a record read below that version gets no bytes from
    /// this group.
    /// </summary>
    private void WriteOffsetsV217(BinaryWriter writer)
    {
        BinaryHelper.hxo(writer, acck);
        BinaryHelper.hxo(writer, accl);
        BinaryHelper.hxo(writer, accm);
        BinaryHelper.hxo(writer, accn);
        BinaryHelper.hxo(writer, acco);
        BinaryHelper.hxo(writer, accp);
        BinaryHelper.hxo(writer, accq);
        BinaryHelper.hxo(writer, accr);
        BinaryHelper.hxo(writer, accs);
        BinaryHelper.hxo(writer, acct);
        BinaryHelper.hxo(writer, accu);
        BinaryHelper.hxo(writer, accv);
        BinaryHelper.hxo(writer, accw);
        BinaryHelper.hxo(writer, accx);
        BinaryHelper.hxo(writer, accy);
        BinaryHelper.hxo(writer, accz);
        BinaryHelper.hxo(writer, acda);
        BinaryHelper.hxo(writer, acdb);
        BinaryHelper.hxo(writer, acdc);
        BinaryHelper.hxo(writer, acdd);
        BinaryHelper.hxo(writer, acde);
        BinaryHelper.hxo(writer, acdf);
        BinaryHelper.hxo(writer, acdg);
        BinaryHelper.hxo(writer, acdh);
        BinaryHelper.hxo(writer, acdi);
        BinaryHelper.hxo(writer, acdj);
        BinaryHelper.hxo(writer, acdk);
        BinaryHelper.hxo(writer, acdl);
        BinaryHelper.hxo(writer, acdm);
        BinaryHelper.hxo(writer, acdn);
    }

    /// <summary>
    /// Reads the second optional group of 56 hxp values, acdo through acfr. It is present when abug
    /// is at least 257, which also implies the 217 group was read just before it.
    /// </summary>
    private void ReadOffsetsV257(BinaryReader reader)
    {
        acdo = BinaryHelper.hxp(reader);
        acdp = BinaryHelper.hxp(reader);
        acdq = BinaryHelper.hxp(reader);
        acdr = BinaryHelper.hxp(reader);
        acds = BinaryHelper.hxp(reader);
        acdt = BinaryHelper.hxp(reader);
        acdu = BinaryHelper.hxp(reader);
        acdv = BinaryHelper.hxp(reader);
        acdw = BinaryHelper.hxp(reader);
        acdx = BinaryHelper.hxp(reader);
        acdy = BinaryHelper.hxp(reader);
        acdz = BinaryHelper.hxp(reader);
        acea = BinaryHelper.hxp(reader);
        aceb = BinaryHelper.hxp(reader);
        acec = BinaryHelper.hxp(reader);
        aced = BinaryHelper.hxp(reader);
        acee = BinaryHelper.hxp(reader);
        acef = BinaryHelper.hxp(reader);
        aceg = BinaryHelper.hxp(reader);
        aceh = BinaryHelper.hxp(reader);
        acei = BinaryHelper.hxp(reader);
        acej = BinaryHelper.hxp(reader);
        acek = BinaryHelper.hxp(reader);
        acel = BinaryHelper.hxp(reader);
        acem = BinaryHelper.hxp(reader);
        acen = BinaryHelper.hxp(reader);
        aceo = BinaryHelper.hxp(reader);
        acep = BinaryHelper.hxp(reader);
        aceq = BinaryHelper.hxp(reader);
        acer = BinaryHelper.hxp(reader);
        aces = BinaryHelper.hxp(reader);
        acet = BinaryHelper.hxp(reader);
        aceu = BinaryHelper.hxp(reader);
        acev = BinaryHelper.hxp(reader);
        acew = BinaryHelper.hxp(reader);
        acex = BinaryHelper.hxp(reader);
        acey = BinaryHelper.hxp(reader);
        acez = BinaryHelper.hxp(reader);
        acfa = BinaryHelper.hxp(reader);
        acfb = BinaryHelper.hxp(reader);
        acfc = BinaryHelper.hxp(reader);
        acfd = BinaryHelper.hxp(reader);
        acfe = BinaryHelper.hxp(reader);
        acff = BinaryHelper.hxp(reader);
        acfg = BinaryHelper.hxp(reader);
        acfh = BinaryHelper.hxp(reader);
        acfi = BinaryHelper.hxp(reader);
        acfj = BinaryHelper.hxp(reader);
        acfk = BinaryHelper.hxp(reader);
        acfl = BinaryHelper.hxp(reader);
        acfm = BinaryHelper.hxp(reader);
        acfn = BinaryHelper.hxp(reader);
        acfo = BinaryHelper.hxp(reader);
        acfp = BinaryHelper.hxp(reader);
        acfq = BinaryHelper.hxp(reader);
        acfr = BinaryHelper.hxp(reader);
    }

    /// <summary>
    /// Writes the 56 values of the 257 group in read order, right after the 217 group when both are
    /// present.
    /// </summary>
    private void WriteOffsetsV257(BinaryWriter writer)
    {
        BinaryHelper.hxo(writer, acdo);
        BinaryHelper.hxo(writer, acdp);
        BinaryHelper.hxo(writer, acdq);
        BinaryHelper.hxo(writer, acdr);
        BinaryHelper.hxo(writer, acds);
        BinaryHelper.hxo(writer, acdt);
        BinaryHelper.hxo(writer, acdu);
        BinaryHelper.hxo(writer, acdv);
        BinaryHelper.hxo(writer, acdw);
        BinaryHelper.hxo(writer, acdx);
        BinaryHelper.hxo(writer, acdy);
        BinaryHelper.hxo(writer, acdz);
        BinaryHelper.hxo(writer, acea);
        BinaryHelper.hxo(writer, aceb);
        BinaryHelper.hxo(writer, acec);
        BinaryHelper.hxo(writer, aced);
        BinaryHelper.hxo(writer, acee);
        BinaryHelper.hxo(writer, acef);
        BinaryHelper.hxo(writer, aceg);
        BinaryHelper.hxo(writer, aceh);
        BinaryHelper.hxo(writer, acei);
        BinaryHelper.hxo(writer, acej);
        BinaryHelper.hxo(writer, acek);
        BinaryHelper.hxo(writer, acel);
        BinaryHelper.hxo(writer, acem);
        BinaryHelper.hxo(writer, acen);
        BinaryHelper.hxo(writer, aceo);
        BinaryHelper.hxo(writer, acep);
        BinaryHelper.hxo(writer, aceq);
        BinaryHelper.hxo(writer, acer);
        BinaryHelper.hxo(writer, aces);
        BinaryHelper.hxo(writer, acet);
        BinaryHelper.hxo(writer, aceu);
        BinaryHelper.hxo(writer, acev);
        BinaryHelper.hxo(writer, acew);
        BinaryHelper.hxo(writer, acex);
        BinaryHelper.hxo(writer, acey);
        BinaryHelper.hxo(writer, acez);
        BinaryHelper.hxo(writer, acfa);
        BinaryHelper.hxo(writer, acfb);
        BinaryHelper.hxo(writer, acfc);
        BinaryHelper.hxo(writer, acfd);
        BinaryHelper.hxo(writer, acfe);
        BinaryHelper.hxo(writer, acff);
        BinaryHelper.hxo(writer, acfg);
        BinaryHelper.hxo(writer, acfh);
        BinaryHelper.hxo(writer, acfi);
        BinaryHelper.hxo(writer, acfj);
        BinaryHelper.hxo(writer, acfk);
        BinaryHelper.hxo(writer, acfl);
        BinaryHelper.hxo(writer, acfm);
        BinaryHelper.hxo(writer, acfn);
        BinaryHelper.hxo(writer, acfo);
        BinaryHelper.hxo(writer, acfp);
        BinaryHelper.hxo(writer, acfq);
        BinaryHelper.hxo(writer, acfr);
    }

    /// <summary>
    /// Reads the third optional group of 56 hxp values, acfs through achv. It is present when abug
    /// is at least 268.
    /// </summary>
    private void ReadOffsetsV268(BinaryReader reader)
    {
        acfs = BinaryHelper.hxp(reader);
        acft = BinaryHelper.hxp(reader);
        acfu = BinaryHelper.hxp(reader);
        acfv = BinaryHelper.hxp(reader);
        acfw = BinaryHelper.hxp(reader);
        acfx = BinaryHelper.hxp(reader);
        acfy = BinaryHelper.hxp(reader);
        acfz = BinaryHelper.hxp(reader);
        acga = BinaryHelper.hxp(reader);
        acgb = BinaryHelper.hxp(reader);
        acgc = BinaryHelper.hxp(reader);
        acgd = BinaryHelper.hxp(reader);
        acge = BinaryHelper.hxp(reader);
        acgf = BinaryHelper.hxp(reader);
        acgg = BinaryHelper.hxp(reader);
        acgh = BinaryHelper.hxp(reader);
        acgi = BinaryHelper.hxp(reader);
        acgj = BinaryHelper.hxp(reader);
        acgk = BinaryHelper.hxp(reader);
        acgl = BinaryHelper.hxp(reader);
        acgm = BinaryHelper.hxp(reader);
        acgn = BinaryHelper.hxp(reader);
        acgo = BinaryHelper.hxp(reader);
        acgp = BinaryHelper.hxp(reader);
        acgq = BinaryHelper.hxp(reader);
        acgr = BinaryHelper.hxp(reader);
        acgs = BinaryHelper.hxp(reader);
        acgt = BinaryHelper.hxp(reader);
        acgu = BinaryHelper.hxp(reader);
        acgv = BinaryHelper.hxp(reader);
        acgw = BinaryHelper.hxp(reader);
        acgx = BinaryHelper.hxp(reader);
        acgy = BinaryHelper.hxp(reader);
        acgz = BinaryHelper.hxp(reader);
        acha = BinaryHelper.hxp(reader);
        achb = BinaryHelper.hxp(reader);
        achc = BinaryHelper.hxp(reader);
        achd = BinaryHelper.hxp(reader);
        ache = BinaryHelper.hxp(reader);
        achf = BinaryHelper.hxp(reader);
        achg = BinaryHelper.hxp(reader);
        achh = BinaryHelper.hxp(reader);
        achi = BinaryHelper.hxp(reader);
        achj = BinaryHelper.hxp(reader);
        achk = BinaryHelper.hxp(reader);
        achl = BinaryHelper.hxp(reader);
        achm = BinaryHelper.hxp(reader);
        achn = BinaryHelper.hxp(reader);
        acho = BinaryHelper.hxp(reader);
        achp = BinaryHelper.hxp(reader);
        achq = BinaryHelper.hxp(reader);
        achr = BinaryHelper.hxp(reader);
        achs = BinaryHelper.hxp(reader);
        acht = BinaryHelper.hxp(reader);
        achu = BinaryHelper.hxp(reader);
        achv = BinaryHelper.hxp(reader);
    }

    /// <summary>
    /// Writes the 56 values of the 268 group. It is gated the same way as the read, so raising abug
    /// past 268 on a record read at a lower version writes these fields with whatever values they
    /// currently hold.
    /// </summary>
    private void WriteOffsetsV268(BinaryWriter writer)
    {
        BinaryHelper.hxo(writer, acfs);
        BinaryHelper.hxo(writer, acft);
        BinaryHelper.hxo(writer, acfu);
        BinaryHelper.hxo(writer, acfv);
        BinaryHelper.hxo(writer, acfw);
        BinaryHelper.hxo(writer, acfx);
        BinaryHelper.hxo(writer, acfy);
        BinaryHelper.hxo(writer, acfz);
        BinaryHelper.hxo(writer, acga);
        BinaryHelper.hxo(writer, acgb);
        BinaryHelper.hxo(writer, acgc);
        BinaryHelper.hxo(writer, acgd);
        BinaryHelper.hxo(writer, acge);
        BinaryHelper.hxo(writer, acgf);
        BinaryHelper.hxo(writer, acgg);
        BinaryHelper.hxo(writer, acgh);
        BinaryHelper.hxo(writer, acgi);
        BinaryHelper.hxo(writer, acgj);
        BinaryHelper.hxo(writer, acgk);
        BinaryHelper.hxo(writer, acgl);
        BinaryHelper.hxo(writer, acgm);
        BinaryHelper.hxo(writer, acgn);
        BinaryHelper.hxo(writer, acgo);
        BinaryHelper.hxo(writer, acgp);
        BinaryHelper.hxo(writer, acgq);
        BinaryHelper.hxo(writer, acgr);
        BinaryHelper.hxo(writer, acgs);
        BinaryHelper.hxo(writer, acgt);
        BinaryHelper.hxo(writer, acgu);
        BinaryHelper.hxo(writer, acgv);
        BinaryHelper.hxo(writer, acgw);
        BinaryHelper.hxo(writer, acgx);
        BinaryHelper.hxo(writer, acgy);
        BinaryHelper.hxo(writer, acgz);
        BinaryHelper.hxo(writer, acha);
        BinaryHelper.hxo(writer, achb);
        BinaryHelper.hxo(writer, achc);
        BinaryHelper.hxo(writer, achd);
        BinaryHelper.hxo(writer, ache);
        BinaryHelper.hxo(writer, achf);
        BinaryHelper.hxo(writer, achg);
        BinaryHelper.hxo(writer, achh);
        BinaryHelper.hxo(writer, achi);
        BinaryHelper.hxo(writer, achj);
        BinaryHelper.hxo(writer, achk);
        BinaryHelper.hxo(writer, achl);
        BinaryHelper.hxo(writer, achm);
        BinaryHelper.hxo(writer, achn);
        BinaryHelper.hxo(writer, acho);
        BinaryHelper.hxo(writer, achp);
        BinaryHelper.hxo(writer, achq);
        BinaryHelper.hxo(writer, achr);
        BinaryHelper.hxo(writer, achs);
        BinaryHelper.hxo(writer, acht);
        BinaryHelper.hxo(writer, achu);
        BinaryHelper.hxo(writer, achv);
    }

    /// <summary>
    /// Reads the last optional group as a single opaque 152-byte block, present when abug is at
    /// least 274. A stream that ends early leaves achw shorter than 152 bytes without raising an
    /// error.
    /// </summary>
    private void ReadOffsetsV274(BinaryReader reader)
    {
        achw = reader.ReadBytes(152);
    }

    /// <summary>
    /// Writes achw back as stored. If abug is at least 274 and achw was never assigned,
    /// BinaryWriter.Write throws because the array is null.
    /// </summary>
    private void WriteOffsetsV274(BinaryWriter writer)
    {
        writer.Write(achw);
    }

    /// <summary>
    /// Reads the whole record in a fixed order. The three standalone hxq values are read here
    /// rather than inside the helpers, so they sit between the helper blocks: abuq after the
    /// header, abut after the short block, and abvf after the long block. The version checks are
    /// independent and cumulative rather than exclusive.
    /// </summary>
    protected override void Deserialize(BinaryReader reader)
    {
        ReadHeader(reader);
        // abuq is read between the header and the short value block. Moving it into or out of a
        // helper would shift every later field unless Serialize changes in step.
        abuq = BinaryHelper.hxq(reader);
        ReadShortValues(reader);
        abut = BinaryHelper.hxq(reader);
        ReadLongValues(reader);
        // abvf is read after the long block and before the base offsets, mirroring where Serialize
        // writes it.
        abvf = BinaryHelper.hxq(reader);
        ReadBaseOffsets(reader);
        // Each check tests abug alone, so one record can include several groups. For example, abug
        // = 260 reads the 217 and 257 groups and skips 268 and 274; abug = 274 reads all four;
        // abug = 216 reads none.
        if (abug >= 217)
            ReadOffsetsV217(reader);
        if (abug >= 257)
            ReadOffsetsV257(reader);
        if (abug >= 268)
            ReadOffsetsV268(reader);
        if (abug >= 274)
            ReadOffsetsV274(reader);
    }

    /// <summary>
    /// Writes the record in exactly the order Deserialize read it, with abuq, abut and abvf in the
    /// same positions between the helper calls. Because the optional groups are gated on the
    /// current abug, the output layout follows that field at write time rather than the version
    /// originally read.
    /// </summary>
    protected override void Serialize(BinaryWriter writer)
    {
        WriteHeader(writer);
        BinaryHelper.hxo(writer, abuq);
        WriteShortValues(writer);
        BinaryHelper.hxo(writer, abut);
        WriteLongValues(writer);
        BinaryHelper.hxo(writer, abvf);
        WriteBaseOffsets(writer);
        // These thresholds must stay identical to the ones in Deserialize. If they differed, a
        // written record would carry a different number of values than its abug tells the reader
        // to expect.
        if (abug >= 217)
            WriteOffsetsV217(writer);
        if (abug >= 257)
            WriteOffsetsV257(writer);
        if (abug >= 268)
            WriteOffsetsV268(writer);
        if (abug >= 274)
            WriteOffsetsV274(writer);
    }

    /// <summary>
    /// Shifts 44 of the stored base-group offsets by delta, but only those that lie strictly beyond
    /// position. Fields from the header, the value blocks and the version-gated groups are not
    /// touched. Each check is independent, so their order has no effect. Because the fields are
    /// compared with and added to long values, delta may be negative to move offsets back.
    /// </summary>
    public void AdvanceCounters(long position, long delta)
    {
        // The comparison is strict, so an offset equal to position stays put. For example, with
        // position 1000 and delta 64, a stored 1200 becomes 1264, while 1000 and 800 are
        // unchanged.
        if (abwg > position)
            abwg += delta;
        if (abzc > position)
            abzc += delta;
        if (abws > position)
            abws += delta;
        if (abyy > position)
            abyy += delta;
        if (abwq > position)
            abwq += delta;
        if (abwo > position)
            abwo += delta;
        if (abzu > position)
            abzu += delta;
        if (abwu > position)
            abwu += delta;
        if (abwm > position)
            abwm += delta;
        if (abzq > position)
            abzq += delta;
        if (acbu > position)
            acbu += delta;
        if (abym > position)
            abym += delta;
        if (abyo > position)
            abyo += delta;
        if (abwy > position)
            abwy += delta;
        if (abxa > position)
            abxa += delta;
        if (abzm > position)
            abzm += delta;
        if (abyk > position)
            abyk += delta;
        if (abyi > position)
            abyi += delta;
        if (abyc > position)
            abyc += delta;
        if (abww > position)
            abww += delta;
        if (acao > position)
            acao += delta;
        if (acaa > position)
            acaa += delta;
        if (abzk > position)
            abzk += delta;
        if (acay > position)
            acay += delta;
        if (acbs > position)
            acbs += delta;
        if (abzi > position)
            abzi += delta;
        if (abzg > position)
            abzg += delta;
        if (acau > position)
            acau += delta;
        if (accg > position)
            accg += delta;
        if (abxc > position)
            abxc += delta;
        if (acaq > position)
            acaq += delta;
        if (abzw > position)
            abzw += delta;
        if (abxi > position)
            abxi += delta;
        if (abxm > position)
            abxm += delta;
        if (abxk > position)
            abxk += delta;
        if (abxg > position)
            abxg += delta;
        if (abxo > position)
            abxo += delta;
        if (abxu > position)
            abxu += delta;
        if (abyq > position)
            abyq += delta;
        if (abze > position)
            abze += delta;
        if (abwk > position)
            abwk += delta;
        if (abxq > position)
            abxq += delta;
        if (abxs > position)
            abxs += delta;
        // This is the last of the 44 adjusted fields. Any base offset not named in this method
        // keeps its value even when it lies beyond position.
        if (abxe > position)
            abxe += delta;
    }
}
