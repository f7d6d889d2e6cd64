/*
 * Reads and writes one SaveRecord as a fixed sequence of binary fields through the overridden Read
 * and Write, which call paired helpers in the same order. That order is a header, zey, a 26-byte
 * block with one value, zfb, a block of mixed integers and raw bytes, zfn, then 186 values read
 * with BinaryHelper.hlf. Up to four further blocks follow, each present only when zeo, read in the
 * header, reaches its threshold. Each Read helper has a Write twin with the same fields in the
 * same order. IsFlagSet and SetFlagSet work on the 512 bit of Flags, and AdvanceTimers shifts 44
 * of the hlf values.
 */
using System;
using System.IO;
using System.Windows.Forms;
internal partial class SaveRecord : BinaryRecord
{
    /// <summary>
    /// Reports whether the 512 bit of Flags is set, leaving every other bit out of the test.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public bool IsFlagSet()
    {
        // The loop body returns on its first pass, so this acts as a single plain return.
        while (true)
        {
            // Masking with 512 keeps only that bit. Flags = 0x0203 gives 0x0200, equal to 512, so
            // true. Flags = 0x01FF gives 0, so false.
            return (Flags & 512) == 512;
        }
    }

    /// <summary>
    /// Sets or clears the 512 bit of Flags and keeps the remaining bits as they were. The new value
    /// reaches the stream only when WriteHeader later writes Flags.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetFlagSet(bool value)
    {
        while (true)
        {
            // The branch picks OR to set the bit or AND with a mask to clear it, so calling it
            // twice with the same value changes nothing the second time.
            if (value)
            {
                // OR only adds the bit. Flags = 0x0003 becomes 0x0203, and a value that already
                // has it stays the same.
                Flags |= 512;
            }
            else
            {
                // 65023 is 0xFDFF, which is every bit of a 16-bit value except 512. Flags = 0x0203
                // becomes 0x0003, and 0x0003 stays 0x0003.
                Flags &= 65023;
            }
            // The break ends the loop after its single pass, so the body runs exactly once per
            // call.
            break;
        }
    }

    /// <summary>
    /// Fills the header fields at the very start of a record, in the order WriteHeader emits them.
    /// Read calls this first because zeo, set here, decides which later blocks exist in the stream.
    /// </summary>
    private void ReadHeader(System.IO.BinaryReader reader)
    {
        while (true)
        {
            // Seven values are read with BinaryHelper.hlg one after another. Their order must
            // match the hle calls in WriteHeader, or every later field is read from the wrong
            // place.
            zen = BinaryHelper.hlg(reader);
            // zeo is the value Read and Write compare against 217, 257, 268 and 274 to choose the
            // extra blocks at the end of the record.
            zeo = BinaryHelper.hlg(reader);
            zep = BinaryHelper.hlg(reader);
            zeq = BinaryHelper.hlg(reader);
            zer = BinaryHelper.hlg(reader);
            // Flags comes from the stream here, so IsFlagSet reflects the stored value until
            // SetFlagSet changes it.
            Flags = BinaryHelper.hlg(reader);
            zet = BinaryHelper.hlg(reader);
            // BinaryReader.ReadInt32 takes four bytes in little-endian order and throws
            // EndOfStreamException if fewer remain.
            zeu = reader.ReadInt32();
            // Two single bytes follow the 32-bit value, each read with ReadByte.
            zev = reader.ReadByte();
            zew = reader.ReadByte();
            // ReadBytes(12) returns a shorter array instead of throwing when the stream ends
            // early, and that shorter array is stored as it is.
            zex = reader.ReadBytes(12);
            break;
        }
    }

    /// <summary>
    /// Writes the header in exactly the order ReadHeader consumes it. The current field values are
    /// used, so changes made through SetFlagSet or to zeo go into the output.
    /// </summary>
    private void WriteHeader(System.IO.BinaryWriter writer)
    {
        while (true)
        {
            // Each hle call mirrors an hlg call in ReadHeader, position by position. Adding or
            // moving one here without the same change there shifts the rest of the record.
            BinaryHelper.hle(writer, zen);
            BinaryHelper.hle(writer, zeo);
            BinaryHelper.hle(writer, zep);
            BinaryHelper.hle(writer, zeq);
            BinaryHelper.hle(writer, zer);
            // Flags is written at the sixth position, the same slot ReadHeader read it from.
            BinaryHelper.hle(writer, Flags);
            BinaryHelper.hle(writer, zet);
            // Each Write call picks the BinaryWriter overload for the field's declared type. These
            // types must match what ReadHeader reads (Int32, byte, byte) for the layout to line
            // up.
            writer.Write(zeu);
            writer.Write(zev);
            writer.Write(zew);
            // BinaryWriter.Write(byte[]) writes the whole array with no length prefix. zex must
            // hold exactly 12 bytes for the fields after it to land where Read expects them.
            writer.Write(zex);
            break;
        }
    }

    /// <summary>
    /// Reads a fixed 26-byte raw block followed by one hlg value. Read calls it right after zey,
    /// and WriteWordValues must keep the same order.
    /// </summary>
    private void ReadWordValues(System.IO.BinaryReader reader)
    {
        while (true)
        {
            // The 26 bytes are kept as an undecoded array. A stream that ends early yields fewer
            // bytes here rather than an exception.
            zez = reader.ReadBytes(26);
            zfa = BinaryHelper.hlg(reader);
            break;
        }
    }

    /// <summary>
    /// Mirror of ReadWordValues: the raw block first, then zfa.
    /// </summary>
    private void WriteWordValues(System.IO.BinaryWriter writer)
    {
        while (true)
        {
            // zez is written with no length prefix, so it must stay 26 bytes long for the next
            // field to be at the expected position.
            writer.Write(zez);
            BinaryHelper.hle(writer, zfa);
            break;
        }
    }

    /// <summary>
    /// Reads one hlf value, 8 raw bytes, eight 32-bit integers and 44 raw bytes, in that order.
    /// Read calls this between zfb and zfn.
    /// </summary>
    private void ReadLongValues(System.IO.BinaryReader reader)
    {
        while (true)
        {
            // zfc is read with hlf, the same helper used for the long runs of values further on,
            // not with hlg.
            zfc = BinaryHelper.hlf(reader);
            zfd = reader.ReadBytes(8);
            // Eight consecutive ReadInt32 calls, zfe through zfl, take 32 bytes in total. Each
            // throws EndOfStreamException on a short stream.
            zfe = reader.ReadInt32();
            zff = reader.ReadInt32();
            zfg = reader.ReadInt32();
            zfh = reader.ReadInt32();
            zfi = reader.ReadInt32();
            zfj = reader.ReadInt32();
            zfk = reader.ReadInt32();
            zfl = reader.ReadInt32();
            // The trailing 44 bytes stay raw. Like every ReadBytes call here, it returns a shorter
            // array at end of stream.
            zfm = reader.ReadBytes(44);
            break;
        }
    }

    /// <summary>
    /// Writes the same sequence as ReadLongValues, field for field.
    /// </summary>
    private void WriteLongValues(BinaryWriter writer)
    {
        while (true)
        {
            // zfc is written with hle to match the hlf read in ReadLongValues.
            BinaryHelper.hle(writer, zfc);
            // zfd is written with no length prefix, so it must keep its 8 bytes.
            writer.Write(zfd);
            writer.Write(zfe);
            writer.Write(zff);
            writer.Write(zfg);
            writer.Write(zfh);
            writer.Write(zfi);
            writer.Write(zfj);
            writer.Write(zfk);
            writer.Write(zfl);
            // zfm must stay 44 bytes. A different length moves zfn and all 186 values after it.
            writer.Write(zfm);
            break;
        }
    }

    /// <summary>
    /// Reads 186 consecutive values, zfo through zmr, with BinaryHelper.hlf. This block is read for
    /// every record whatever zeo holds. AdvanceTimers later adjusts 44 of these fields.
    /// </summary>
    private void ReadOffsets(BinaryReader reader)
    {
        while (true)
        {
            // zfo is the first value after zfn. The sequence runs in strict name order down to
            // zmr.
            zfo = BinaryHelper.hlf(reader);
            zfp = BinaryHelper.hlf(reader);
            zfq = BinaryHelper.hlf(reader);
            zfr = BinaryHelper.hlf(reader);
            zfs = BinaryHelper.hlf(reader);
            zft = BinaryHelper.hlf(reader);
            zfu = BinaryHelper.hlf(reader);
            zfv = BinaryHelper.hlf(reader);
            zfw = BinaryHelper.hlf(reader);
            zfx = BinaryHelper.hlf(reader);
            zfy = BinaryHelper.hlf(reader);
            zfz = BinaryHelper.hlf(reader);
            zga = BinaryHelper.hlf(reader);
            zgb = BinaryHelper.hlf(reader);
            zgc = BinaryHelper.hlf(reader);
            zgd = BinaryHelper.hlf(reader);
            zge = BinaryHelper.hlf(reader);
            zgf = BinaryHelper.hlf(reader);
            zgg = BinaryHelper.hlf(reader);
            zgh = BinaryHelper.hlf(reader);
            zgi = BinaryHelper.hlf(reader);
            zgj = BinaryHelper.hlf(reader);
            zgk = BinaryHelper.hlf(reader);
            zgl = BinaryHelper.hlf(reader);
            zgm = BinaryHelper.hlf(reader);
            zgn = BinaryHelper.hlf(reader);
            zgo = BinaryHelper.hlf(reader);
            zgp = BinaryHelper.hlf(reader);
            zgq = BinaryHelper.hlf(reader);
            zgr = BinaryHelper.hlf(reader);
            zgs = BinaryHelper.hlf(reader);
            zgt = BinaryHelper.hlf(reader);
            zgu = BinaryHelper.hlf(reader);
            zgv = BinaryHelper.hlf(reader);
            zgw = BinaryHelper.hlf(reader);
            zgx = BinaryHelper.hlf(reader);
            zgy = BinaryHelper.hlf(reader);
            zgz = BinaryHelper.hlf(reader);
            // zha, like many fields in this run, is also one of the fields AdvanceTimers may
            // shift.
            zha = BinaryHelper.hlf(reader);
            zhb = BinaryHelper.hlf(reader);
            zhc = BinaryHelper.hlf(reader);
            zhd = BinaryHelper.hlf(reader);
            zhe = BinaryHelper.hlf(reader);
            zhf = BinaryHelper.hlf(reader);
            zhg = BinaryHelper.hlf(reader);
            zhh = BinaryHelper.hlf(reader);
            zhi = BinaryHelper.hlf(reader);
            zhj = BinaryHelper.hlf(reader);
            zhk = BinaryHelper.hlf(reader);
            zhl = BinaryHelper.hlf(reader);
            zhm = BinaryHelper.hlf(reader);
            zhn = BinaryHelper.hlf(reader);
            zho = BinaryHelper.hlf(reader);
            zhp = BinaryHelper.hlf(reader);
            zhq = BinaryHelper.hlf(reader);
            zhr = BinaryHelper.hlf(reader);
            zhs = BinaryHelper.hlf(reader);
            zht = BinaryHelper.hlf(reader);
            zhu = BinaryHelper.hlf(reader);
            zhv = BinaryHelper.hlf(reader);
            zhw = BinaryHelper.hlf(reader);
            zhx = BinaryHelper.hlf(reader);
            zhy = BinaryHelper.hlf(reader);
            zhz = BinaryHelper.hlf(reader);
            zia = BinaryHelper.hlf(reader);
            zib = BinaryHelper.hlf(reader);
            zic = BinaryHelper.hlf(reader);
            zid = BinaryHelper.hlf(reader);
            zie = BinaryHelper.hlf(reader);
            zif = BinaryHelper.hlf(reader);
            zig = BinaryHelper.hlf(reader);
            zih = BinaryHelper.hlf(reader);
            zii = BinaryHelper.hlf(reader);
            zij = BinaryHelper.hlf(reader);
            zik = BinaryHelper.hlf(reader);
            zil = BinaryHelper.hlf(reader);
            zim = BinaryHelper.hlf(reader);
            zin = BinaryHelper.hlf(reader);
            zio = BinaryHelper.hlf(reader);
            zip = BinaryHelper.hlf(reader);
            ziq = BinaryHelper.hlf(reader);
            zir = BinaryHelper.hlf(reader);
            zis = BinaryHelper.hlf(reader);
            zit = BinaryHelper.hlf(reader);
            ziu = BinaryHelper.hlf(reader);
            ziv = BinaryHelper.hlf(reader);
            ziw = BinaryHelper.hlf(reader);
            zix = BinaryHelper.hlf(reader);
            ziy = BinaryHelper.hlf(reader);
            ziz = BinaryHelper.hlf(reader);
            zja = BinaryHelper.hlf(reader);
            zjb = BinaryHelper.hlf(reader);
            zjc = BinaryHelper.hlf(reader);
            zjd = BinaryHelper.hlf(reader);
            zje = BinaryHelper.hlf(reader);
            zjf = BinaryHelper.hlf(reader);
            zjg = BinaryHelper.hlf(reader);
            zjh = BinaryHelper.hlf(reader);
            zji = BinaryHelper.hlf(reader);
            zjj = BinaryHelper.hlf(reader);
            zjk = BinaryHelper.hlf(reader);
            zjl = BinaryHelper.hlf(reader);
            zjm = BinaryHelper.hlf(reader);
            zjn = BinaryHelper.hlf(reader);
            zjo = BinaryHelper.hlf(reader);
            zjp = BinaryHelper.hlf(reader);
            zjq = BinaryHelper.hlf(reader);
            zjr = BinaryHelper.hlf(reader);
            zjs = BinaryHelper.hlf(reader);
            zjt = BinaryHelper.hlf(reader);
            zju = BinaryHelper.hlf(reader);
            zjv = BinaryHelper.hlf(reader);
            zjw = BinaryHelper.hlf(reader);
            zjx = BinaryHelper.hlf(reader);
            zjy = BinaryHelper.hlf(reader);
            zjz = BinaryHelper.hlf(reader);
            zka = BinaryHelper.hlf(reader);
            zkb = BinaryHelper.hlf(reader);
            zkc = BinaryHelper.hlf(reader);
            zkd = BinaryHelper.hlf(reader);
            zke = BinaryHelper.hlf(reader);
            zkf = BinaryHelper.hlf(reader);
            zkg = BinaryHelper.hlf(reader);
            zkh = BinaryHelper.hlf(reader);
            zki = BinaryHelper.hlf(reader);
            zkj = BinaryHelper.hlf(reader);
            zkk = BinaryHelper.hlf(reader);
            zkl = BinaryHelper.hlf(reader);
            zkm = BinaryHelper.hlf(reader);
            zkn = BinaryHelper.hlf(reader);
            zko = BinaryHelper.hlf(reader);
            zkp = BinaryHelper.hlf(reader);
            zkq = BinaryHelper.hlf(reader);
            zkr = BinaryHelper.hlf(reader);
            zks = BinaryHelper.hlf(reader);
            zkt = BinaryHelper.hlf(reader);
            zku = BinaryHelper.hlf(reader);
            zkv = BinaryHelper.hlf(reader);
            zkw = BinaryHelper.hlf(reader);
            zkx = BinaryHelper.hlf(reader);
            zky = BinaryHelper.hlf(reader);
            zkz = BinaryHelper.hlf(reader);
            zla = BinaryHelper.hlf(reader);
            zlb = BinaryHelper.hlf(reader);
            zlc = BinaryHelper.hlf(reader);
            zld = BinaryHelper.hlf(reader);
            zle = BinaryHelper.hlf(reader);
            zlf = BinaryHelper.hlf(reader);
            zlg = BinaryHelper.hlf(reader);
            zlh = BinaryHelper.hlf(reader);
            zli = BinaryHelper.hlf(reader);
            zlj = BinaryHelper.hlf(reader);
            zlk = BinaryHelper.hlf(reader);
            zll = BinaryHelper.hlf(reader);
            zlm = BinaryHelper.hlf(reader);
            zln = BinaryHelper.hlf(reader);
            zlo = BinaryHelper.hlf(reader);
            zlp = BinaryHelper.hlf(reader);
            zlq = BinaryHelper.hlf(reader);
            zlr = BinaryHelper.hlf(reader);
            zls = BinaryHelper.hlf(reader);
            zlt = BinaryHelper.hlf(reader);
            zlu = BinaryHelper.hlf(reader);
            zlv = BinaryHelper.hlf(reader);
            zlw = BinaryHelper.hlf(reader);
            zlx = BinaryHelper.hlf(reader);
            zly = BinaryHelper.hlf(reader);
            zlz = BinaryHelper.hlf(reader);
            zma = BinaryHelper.hlf(reader);
            zmb = BinaryHelper.hlf(reader);
            zmc = BinaryHelper.hlf(reader);
            zmd = BinaryHelper.hlf(reader);
            zme = BinaryHelper.hlf(reader);
            zmf = BinaryHelper.hlf(reader);
            zmg = BinaryHelper.hlf(reader);
            zmh = BinaryHelper.hlf(reader);
            zmi = BinaryHelper.hlf(reader);
            zmj = BinaryHelper.hlf(reader);
            zmk = BinaryHelper.hlf(reader);
            zml = BinaryHelper.hlf(reader);
            zmm = BinaryHelper.hlf(reader);
            zmn = BinaryHelper.hlf(reader);
            zmo = BinaryHelper.hlf(reader);
            zmp = BinaryHelper.hlf(reader);
            zmq = BinaryHelper.hlf(reader);
            // zmr closes the unconditional run. In Read, the zeo-gated blocks start directly after
            // it.
            zmr = BinaryHelper.hlf(reader);
            break;
        }
    }

    /// <summary>
    /// Writes the same 186 values in the same order as ReadOffsets. Inserting, dropping or
    /// reordering an entry in only one of the two moves every later value, including the zeo-gated
    /// blocks.
    /// </summary>
    private void WriteOffsets(BinaryWriter writer)
    {
        while (true)
        {
            // Each hle call pairs with the hlf call at the same position in ReadOffsets.
            BinaryHelper.hle(writer, zfo);
            BinaryHelper.hle(writer, zfp);
            BinaryHelper.hle(writer, zfq);
            BinaryHelper.hle(writer, zfr);
            BinaryHelper.hle(writer, zfs);
            BinaryHelper.hle(writer, zft);
            BinaryHelper.hle(writer, zfu);
            BinaryHelper.hle(writer, zfv);
            BinaryHelper.hle(writer, zfw);
            BinaryHelper.hle(writer, zfx);
            BinaryHelper.hle(writer, zfy);
            BinaryHelper.hle(writer, zfz);
            BinaryHelper.hle(writer, zga);
            BinaryHelper.hle(writer, zgb);
            BinaryHelper.hle(writer, zgc);
            BinaryHelper.hle(writer, zgd);
            BinaryHelper.hle(writer, zge);
            BinaryHelper.hle(writer, zgf);
            BinaryHelper.hle(writer, zgg);
            BinaryHelper.hle(writer, zgh);
            BinaryHelper.hle(writer, zgi);
            BinaryHelper.hle(writer, zgj);
            BinaryHelper.hle(writer, zgk);
            BinaryHelper.hle(writer, zgl);
            BinaryHelper.hle(writer, zgm);
            BinaryHelper.hle(writer, zgn);
            BinaryHelper.hle(writer, zgo);
            BinaryHelper.hle(writer, zgp);
            BinaryHelper.hle(writer, zgq);
            BinaryHelper.hle(writer, zgr);
            BinaryHelper.hle(writer, zgs);
            BinaryHelper.hle(writer, zgt);
            BinaryHelper.hle(writer, zgu);
            BinaryHelper.hle(writer, zgv);
            BinaryHelper.hle(writer, zgw);
            BinaryHelper.hle(writer, zgx);
            BinaryHelper.hle(writer, zgy);
            BinaryHelper.hle(writer, zgz);
            BinaryHelper.hle(writer, zha);
            BinaryHelper.hle(writer, zhb);
            BinaryHelper.hle(writer, zhc);
            BinaryHelper.hle(writer, zhd);
            BinaryHelper.hle(writer, zhe);
            BinaryHelper.hle(writer, zhf);
            BinaryHelper.hle(writer, zhg);
            BinaryHelper.hle(writer, zhh);
            BinaryHelper.hle(writer, zhi);
            BinaryHelper.hle(writer, zhj);
            BinaryHelper.hle(writer, zhk);
            BinaryHelper.hle(writer, zhl);
            BinaryHelper.hle(writer, zhm);
            BinaryHelper.hle(writer, zhn);
            BinaryHelper.hle(writer, zho);
            BinaryHelper.hle(writer, zhp);
            BinaryHelper.hle(writer, zhq);
            BinaryHelper.hle(writer, zhr);
            BinaryHelper.hle(writer, zhs);
            BinaryHelper.hle(writer, zht);
            BinaryHelper.hle(writer, zhu);
            BinaryHelper.hle(writer, zhv);
            BinaryHelper.hle(writer, zhw);
            BinaryHelper.hle(writer, zhx);
            BinaryHelper.hle(writer, zhy);
            BinaryHelper.hle(writer, zhz);
            BinaryHelper.hle(writer, zia);
            BinaryHelper.hle(writer, zib);
            BinaryHelper.hle(writer, zic);
            BinaryHelper.hle(writer, zid);
            BinaryHelper.hle(writer, zie);
            BinaryHelper.hle(writer, zif);
            BinaryHelper.hle(writer, zig);
            BinaryHelper.hle(writer, zih);
            BinaryHelper.hle(writer, zii);
            BinaryHelper.hle(writer, zij);
            BinaryHelper.hle(writer, zik);
            BinaryHelper.hle(writer, zil);
            BinaryHelper.hle(writer, zim);
            BinaryHelper.hle(writer, zin);
            BinaryHelper.hle(writer, zio);
            BinaryHelper.hle(writer, zip);
            BinaryHelper.hle(writer, ziq);
            BinaryHelper.hle(writer, zir);
            BinaryHelper.hle(writer, zis);
            BinaryHelper.hle(writer, zit);
            BinaryHelper.hle(writer, ziu);
            BinaryHelper.hle(writer, ziv);
            BinaryHelper.hle(writer, ziw);
            BinaryHelper.hle(writer, zix);
            BinaryHelper.hle(writer, ziy);
            BinaryHelper.hle(writer, ziz);
            BinaryHelper.hle(writer, zja);
            BinaryHelper.hle(writer, zjb);
            BinaryHelper.hle(writer, zjc);
            BinaryHelper.hle(writer, zjd);
            BinaryHelper.hle(writer, zje);
            BinaryHelper.hle(writer, zjf);
            BinaryHelper.hle(writer, zjg);
            BinaryHelper.hle(writer, zjh);
            BinaryHelper.hle(writer, zji);
            BinaryHelper.hle(writer, zjj);
            BinaryHelper.hle(writer, zjk);
            BinaryHelper.hle(writer, zjl);
            BinaryHelper.hle(writer, zjm);
            BinaryHelper.hle(writer, zjn);
            BinaryHelper.hle(writer, zjo);
            BinaryHelper.hle(writer, zjp);
            BinaryHelper.hle(writer, zjq);
            BinaryHelper.hle(writer, zjr);
            BinaryHelper.hle(writer, zjs);
            BinaryHelper.hle(writer, zjt);
            BinaryHelper.hle(writer, zju);
            BinaryHelper.hle(writer, zjv);
            BinaryHelper.hle(writer, zjw);
            BinaryHelper.hle(writer, zjx);
            BinaryHelper.hle(writer, zjy);
            BinaryHelper.hle(writer, zjz);
            BinaryHelper.hle(writer, zka);
            BinaryHelper.hle(writer, zkb);
            BinaryHelper.hle(writer, zkc);
            BinaryHelper.hle(writer, zkd);
            BinaryHelper.hle(writer, zke);
            BinaryHelper.hle(writer, zkf);
            BinaryHelper.hle(writer, zkg);
            BinaryHelper.hle(writer, zkh);
            BinaryHelper.hle(writer, zki);
            BinaryHelper.hle(writer, zkj);
            BinaryHelper.hle(writer, zkk);
            BinaryHelper.hle(writer, zkl);
            BinaryHelper.hle(writer, zkm);
            BinaryHelper.hle(writer, zkn);
            BinaryHelper.hle(writer, zko);
            BinaryHelper.hle(writer, zkp);
            BinaryHelper.hle(writer, zkq);
            BinaryHelper.hle(writer, zkr);
            BinaryHelper.hle(writer, zks);
            BinaryHelper.hle(writer, zkt);
            BinaryHelper.hle(writer, zku);
            BinaryHelper.hle(writer, zkv);
            BinaryHelper.hle(writer, zkw);
            BinaryHelper.hle(writer, zkx);
            BinaryHelper.hle(writer, zky);
            BinaryHelper.hle(writer, zkz);
            BinaryHelper.hle(writer, zla);
            BinaryHelper.hle(writer, zlb);
            BinaryHelper.hle(writer, zlc);
            BinaryHelper.hle(writer, zld);
            BinaryHelper.hle(writer, zle);
            BinaryHelper.hle(writer, zlf);
            BinaryHelper.hle(writer, zlg);
            BinaryHelper.hle(writer, zlh);
            BinaryHelper.hle(writer, zli);
            BinaryHelper.hle(writer, zlj);
            BinaryHelper.hle(writer, zlk);
            BinaryHelper.hle(writer, zll);
            BinaryHelper.hle(writer, zlm);
            BinaryHelper.hle(writer, zln);
            BinaryHelper.hle(writer, zlo);
            BinaryHelper.hle(writer, zlp);
            BinaryHelper.hle(writer, zlq);
            BinaryHelper.hle(writer, zlr);
            BinaryHelper.hle(writer, zls);
            BinaryHelper.hle(writer, zlt);
            BinaryHelper.hle(writer, zlu);
            BinaryHelper.hle(writer, zlv);
            BinaryHelper.hle(writer, zlw);
            BinaryHelper.hle(writer, zlx);
            BinaryHelper.hle(writer, zly);
            BinaryHelper.hle(writer, zlz);
            BinaryHelper.hle(writer, zma);
            BinaryHelper.hle(writer, zmb);
            BinaryHelper.hle(writer, zmc);
            BinaryHelper.hle(writer, zmd);
            BinaryHelper.hle(writer, zme);
            BinaryHelper.hle(writer, zmf);
            BinaryHelper.hle(writer, zmg);
            BinaryHelper.hle(writer, zmh);
            BinaryHelper.hle(writer, zmi);
            BinaryHelper.hle(writer, zmj);
            BinaryHelper.hle(writer, zmk);
            BinaryHelper.hle(writer, zml);
            BinaryHelper.hle(writer, zmm);
            BinaryHelper.hle(writer, zmn);
            BinaryHelper.hle(writer, zmo);
            BinaryHelper.hle(writer, zmp);
            BinaryHelper.hle(writer, zmq);
            // zmr is written last, matching its place at the end of ReadOffsets.
            BinaryHelper.hle(writer, zmr);
            break;
        }
    }

    /// <summary>
    /// Reads 30 hlf values, zms through znv. Read calls this only when zeo is at least 217, so on
    /// records below that these fields keep whatever they held before the call.
    /// </summary>
    private void ReadOffsetsV217(BinaryReader reader)
    {
        while (true)
        {
            // The block starts immediately after zmr, with no length or marker read first.
            zms = BinaryHelper.hlf(reader);
            zmt = BinaryHelper.hlf(reader);
            zmu = BinaryHelper.hlf(reader);
            zmv = BinaryHelper.hlf(reader);
            zmw = BinaryHelper.hlf(reader);
            zmx = BinaryHelper.hlf(reader);
            zmy = BinaryHelper.hlf(reader);
            zmz = BinaryHelper.hlf(reader);
            zna = BinaryHelper.hlf(reader);
            znb = BinaryHelper.hlf(reader);
            znc = BinaryHelper.hlf(reader);
            znd = BinaryHelper.hlf(reader);
            zne = BinaryHelper.hlf(reader);
            znf = BinaryHelper.hlf(reader);
            zng = BinaryHelper.hlf(reader);
            znh = BinaryHelper.hlf(reader);
            zni = BinaryHelper.hlf(reader);
            znj = BinaryHelper.hlf(reader);
            znk = BinaryHelper.hlf(reader);
            znl = BinaryHelper.hlf(reader);
            znm = BinaryHelper.hlf(reader);
            znn = BinaryHelper.hlf(reader);
            zno = BinaryHelper.hlf(reader);
            znp = BinaryHelper.hlf(reader);
            znq = BinaryHelper.hlf(reader);
            znr = BinaryHelper.hlf(reader);
            zns = BinaryHelper.hlf(reader);
            znt = BinaryHelper.hlf(reader);
            znu = BinaryHelper.hlf(reader);
            // znv ends this block. Records with zeo of at least 257 continue straight into the
            // ReadOffsetsV257 values.
            znv = BinaryHelper.hlf(reader);
            break;
        }
    }

    /// <summary>
    /// Mirror of ReadOffsetsV217, called by Write under the same zeo &gt;= 217 test.
    /// </summary>
    private void WriteOffsetsV217(BinaryWriter writer)
    {
        while (true)
        {
            // The same 30 fields are written in the same order as ReadOffsetsV217.
            BinaryHelper.hle(writer, zms);
            BinaryHelper.hle(writer, zmt);
            BinaryHelper.hle(writer, zmu);
            BinaryHelper.hle(writer, zmv);
            BinaryHelper.hle(writer, zmw);
            BinaryHelper.hle(writer, zmx);
            BinaryHelper.hle(writer, zmy);
            BinaryHelper.hle(writer, zmz);
            BinaryHelper.hle(writer, zna);
            BinaryHelper.hle(writer, znb);
            BinaryHelper.hle(writer, znc);
            BinaryHelper.hle(writer, znd);
            BinaryHelper.hle(writer, zne);
            BinaryHelper.hle(writer, znf);
            BinaryHelper.hle(writer, zng);
            BinaryHelper.hle(writer, znh);
            BinaryHelper.hle(writer, zni);
            BinaryHelper.hle(writer, znj);
            BinaryHelper.hle(writer, znk);
            BinaryHelper.hle(writer, znl);
            BinaryHelper.hle(writer, znm);
            BinaryHelper.hle(writer, znn);
            BinaryHelper.hle(writer, zno);
            BinaryHelper.hle(writer, znp);
            BinaryHelper.hle(writer, znq);
            BinaryHelper.hle(writer, znr);
            BinaryHelper.hle(writer, zns);
            BinaryHelper.hle(writer, znt);
            BinaryHelper.hle(writer, znu);
            BinaryHelper.hle(writer, znv);
            break;
        }
    }

    /// <summary>
    /// Reads 56 hlf values, znw through zpz. Read calls this only when zeo is at least 257, and
    /// always after the 217 block, since 257 also passes that test.
    /// </summary>
    private void ReadOffsetsV257(BinaryReader reader)
    {
        while (true)
        {
            // znw continues directly after znv when both blocks are present.
            znw = BinaryHelper.hlf(reader);
            znx = BinaryHelper.hlf(reader);
            zny = BinaryHelper.hlf(reader);
            znz = BinaryHelper.hlf(reader);
            zoa = BinaryHelper.hlf(reader);
            zob = BinaryHelper.hlf(reader);
            zoc = BinaryHelper.hlf(reader);
            zod = BinaryHelper.hlf(reader);
            zoe = BinaryHelper.hlf(reader);
            zof = BinaryHelper.hlf(reader);
            zog = BinaryHelper.hlf(reader);
            zoh = BinaryHelper.hlf(reader);
            zoi = BinaryHelper.hlf(reader);
            zoj = BinaryHelper.hlf(reader);
            zok = BinaryHelper.hlf(reader);
            zol = BinaryHelper.hlf(reader);
            zom = BinaryHelper.hlf(reader);
            zon = BinaryHelper.hlf(reader);
            zoo = BinaryHelper.hlf(reader);
            zop = BinaryHelper.hlf(reader);
            zoq = BinaryHelper.hlf(reader);
            zor = BinaryHelper.hlf(reader);
            zos = BinaryHelper.hlf(reader);
            zot = BinaryHelper.hlf(reader);
            zou = BinaryHelper.hlf(reader);
            zov = BinaryHelper.hlf(reader);
            zow = BinaryHelper.hlf(reader);
            zox = BinaryHelper.hlf(reader);
            zoy = BinaryHelper.hlf(reader);
            zoz = BinaryHelper.hlf(reader);
            zpa = BinaryHelper.hlf(reader);
            zpb = BinaryHelper.hlf(reader);
            zpc = BinaryHelper.hlf(reader);
            zpd = BinaryHelper.hlf(reader);
            zpe = BinaryHelper.hlf(reader);
            zpf = BinaryHelper.hlf(reader);
            zpg = BinaryHelper.hlf(reader);
            zph = BinaryHelper.hlf(reader);
            zpi = BinaryHelper.hlf(reader);
            zpj = BinaryHelper.hlf(reader);
            zpk = BinaryHelper.hlf(reader);
            zpl = BinaryHelper.hlf(reader);
            zpm = BinaryHelper.hlf(reader);
            zpn = BinaryHelper.hlf(reader);
            zpo = BinaryHelper.hlf(reader);
            zpp = BinaryHelper.hlf(reader);
            zpq = BinaryHelper.hlf(reader);
            zpr = BinaryHelper.hlf(reader);
            zps = BinaryHelper.hlf(reader);
            zpt = BinaryHelper.hlf(reader);
            zpu = BinaryHelper.hlf(reader);
            zpv = BinaryHelper.hlf(reader);
            zpw = BinaryHelper.hlf(reader);
            zpx = BinaryHelper.hlf(reader);
            zpy = BinaryHelper.hlf(reader);
            zpz = BinaryHelper.hlf(reader);
            break;
        }
    }

    /// <summary>
    /// Mirror of ReadOffsetsV257. It writes the 56 fields under the same zeo test and in the same
    /// order.
    /// </summary>
    private void WriteOffsetsV257(BinaryWriter writer)
    {
        while (true)
        {
            BinaryHelper.hle(writer, znw);
            BinaryHelper.hle(writer, znx);
            BinaryHelper.hle(writer, zny);
            BinaryHelper.hle(writer, znz);
            BinaryHelper.hle(writer, zoa);
            BinaryHelper.hle(writer, zob);
            BinaryHelper.hle(writer, zoc);
            BinaryHelper.hle(writer, zod);
            BinaryHelper.hle(writer, zoe);
            BinaryHelper.hle(writer, zof);
            BinaryHelper.hle(writer, zog);
            BinaryHelper.hle(writer, zoh);
            BinaryHelper.hle(writer, zoi);
            BinaryHelper.hle(writer, zoj);
            BinaryHelper.hle(writer, zok);
            BinaryHelper.hle(writer, zol);
            BinaryHelper.hle(writer, zom);
            BinaryHelper.hle(writer, zon);
            BinaryHelper.hle(writer, zoo);
            BinaryHelper.hle(writer, zop);
            BinaryHelper.hle(writer, zoq);
            BinaryHelper.hle(writer, zor);
            BinaryHelper.hle(writer, zos);
            BinaryHelper.hle(writer, zot);
            BinaryHelper.hle(writer, zou);
            BinaryHelper.hle(writer, zov);
            BinaryHelper.hle(writer, zow);
            BinaryHelper.hle(writer, zox);
            BinaryHelper.hle(writer, zoy);
            BinaryHelper.hle(writer, zoz);
            BinaryHelper.hle(writer, zpa);
            BinaryHelper.hle(writer, zpb);
            BinaryHelper.hle(writer, zpc);
            BinaryHelper.hle(writer, zpd);
            BinaryHelper.hle(writer, zpe);
            BinaryHelper.hle(writer, zpf);
            BinaryHelper.hle(writer, zpg);
            BinaryHelper.hle(writer, zph);
            BinaryHelper.hle(writer, zpi);
            BinaryHelper.hle(writer, zpj);
            BinaryHelper.hle(writer, zpk);
            BinaryHelper.hle(writer, zpl);
            BinaryHelper.hle(writer, zpm);
            BinaryHelper.hle(writer, zpn);
            BinaryHelper.hle(writer, zpo);
            BinaryHelper.hle(writer, zpp);
            BinaryHelper.hle(writer, zpq);
            BinaryHelper.hle(writer, zpr);
            BinaryHelper.hle(writer, zps);
            BinaryHelper.hle(writer, zpt);
            BinaryHelper.hle(writer, zpu);
            BinaryHelper.hle(writer, zpv);
            BinaryHelper.hle(writer, zpw);
            BinaryHelper.hle(writer, zpx);
            BinaryHelper.hle(writer, zpy);
            BinaryHelper.hle(writer, zpz);
            break;
        }
    }

    /// <summary>
    /// Reads 56 more hlf values, zqa through zsd. Read calls this only when zeo is at least 268,
    /// after both earlier gated blocks.
    /// </summary>
    private void ReadOffsetsV268(BinaryReader reader)
    {
        while (true)
        {
            // zqa follows zpz directly, since any zeo of 268 or more has already passed the 217
            // and 257 tests.
            zqa = BinaryHelper.hlf(reader);
            zqb = BinaryHelper.hlf(reader);
            zqc = BinaryHelper.hlf(reader);
            zqd = BinaryHelper.hlf(reader);
            zqe = BinaryHelper.hlf(reader);
            zqf = BinaryHelper.hlf(reader);
            zqg = BinaryHelper.hlf(reader);
            zqh = BinaryHelper.hlf(reader);
            zqi = BinaryHelper.hlf(reader);
            zqj = BinaryHelper.hlf(reader);
            zqk = BinaryHelper.hlf(reader);
            zql = BinaryHelper.hlf(reader);
            zqm = BinaryHelper.hlf(reader);
            zqn = BinaryHelper.hlf(reader);
            zqo = BinaryHelper.hlf(reader);
            zqp = BinaryHelper.hlf(reader);
            zqq = BinaryHelper.hlf(reader);
            zqr = BinaryHelper.hlf(reader);
            zqs = BinaryHelper.hlf(reader);
            zqt = BinaryHelper.hlf(reader);
            zqu = BinaryHelper.hlf(reader);
            zqv = BinaryHelper.hlf(reader);
            zqw = BinaryHelper.hlf(reader);
            zqx = BinaryHelper.hlf(reader);
            zqy = BinaryHelper.hlf(reader);
            zqz = BinaryHelper.hlf(reader);
            zra = BinaryHelper.hlf(reader);
            zrb = BinaryHelper.hlf(reader);
            zrc = BinaryHelper.hlf(reader);
            zrd = BinaryHelper.hlf(reader);
            zre = BinaryHelper.hlf(reader);
            zrf = BinaryHelper.hlf(reader);
            zrg = BinaryHelper.hlf(reader);
            zrh = BinaryHelper.hlf(reader);
            zri = BinaryHelper.hlf(reader);
            zrj = BinaryHelper.hlf(reader);
            zrk = BinaryHelper.hlf(reader);
            zrl = BinaryHelper.hlf(reader);
            zrm = BinaryHelper.hlf(reader);
            zrn = BinaryHelper.hlf(reader);
            zro = BinaryHelper.hlf(reader);
            zrp = BinaryHelper.hlf(reader);
            zrq = BinaryHelper.hlf(reader);
            zrr = BinaryHelper.hlf(reader);
            zrs = BinaryHelper.hlf(reader);
            zrt = BinaryHelper.hlf(reader);
            zru = BinaryHelper.hlf(reader);
            zrv = BinaryHelper.hlf(reader);
            zrw = BinaryHelper.hlf(reader);
            zrx = BinaryHelper.hlf(reader);
            zry = BinaryHelper.hlf(reader);
            zrz = BinaryHelper.hlf(reader);
            zsa = BinaryHelper.hlf(reader);
            zsb = BinaryHelper.hlf(reader);
            zsc = BinaryHelper.hlf(reader);
            zsd = BinaryHelper.hlf(reader);
            break;
        }
    }

    /// <summary>
    /// Mirror of ReadOffsetsV268, writing zqa through zsd under the same zeo &gt;= 268 test.
    /// </summary>
    private void WriteOffsetsV268(BinaryWriter writer)
    {
        while (true)
        {
            BinaryHelper.hle(writer, zqa);
            BinaryHelper.hle(writer, zqb);
            BinaryHelper.hle(writer, zqc);
            BinaryHelper.hle(writer, zqd);
            BinaryHelper.hle(writer, zqe);
            BinaryHelper.hle(writer, zqf);
            BinaryHelper.hle(writer, zqg);
            BinaryHelper.hle(writer, zqh);
            BinaryHelper.hle(writer, zqi);
            BinaryHelper.hle(writer, zqj);
            BinaryHelper.hle(writer, zqk);
            BinaryHelper.hle(writer, zql);
            BinaryHelper.hle(writer, zqm);
            BinaryHelper.hle(writer, zqn);
            BinaryHelper.hle(writer, zqo);
            BinaryHelper.hle(writer, zqp);
            BinaryHelper.hle(writer, zqq);
            BinaryHelper.hle(writer, zqr);
            BinaryHelper.hle(writer, zqs);
            BinaryHelper.hle(writer, zqt);
            BinaryHelper.hle(writer, zqu);
            BinaryHelper.hle(writer, zqv);
            BinaryHelper.hle(writer, zqw);
            BinaryHelper.hle(writer, zqx);
            BinaryHelper.hle(writer, zqy);
            BinaryHelper.hle(writer, zqz);
            BinaryHelper.hle(writer, zra);
            BinaryHelper.hle(writer, zrb);
            BinaryHelper.hle(writer, zrc);
            BinaryHelper.hle(writer, zrd);
            BinaryHelper.hle(writer, zre);
            BinaryHelper.hle(writer, zrf);
            BinaryHelper.hle(writer, zrg);
            BinaryHelper.hle(writer, zrh);
            BinaryHelper.hle(writer, zri);
            BinaryHelper.hle(writer, zrj);
            BinaryHelper.hle(writer, zrk);
            BinaryHelper.hle(writer, zrl);
            BinaryHelper.hle(writer, zrm);
            BinaryHelper.hle(writer, zrn);
            BinaryHelper.hle(writer, zro);
            BinaryHelper.hle(writer, zrp);
            BinaryHelper.hle(writer, zrq);
            BinaryHelper.hle(writer, zrr);
            BinaryHelper.hle(writer, zrs);
            BinaryHelper.hle(writer, zrt);
            BinaryHelper.hle(writer, zru);
            BinaryHelper.hle(writer, zrv);
            BinaryHelper.hle(writer, zrw);
            BinaryHelper.hle(writer, zrx);
            BinaryHelper.hle(writer, zry);
            BinaryHelper.hle(writer, zrz);
            BinaryHelper.hle(writer, zsa);
            BinaryHelper.hle(writer, zsb);
            BinaryHelper.hle(writer, zsc);
            BinaryHelper.hle(writer, zsd);
            break;
        }
    }

    /// <summary>
    /// Reads the last gated block as 152 raw bytes. Read calls it only when zeo is at least 274.
    /// </summary>
    private void ReadOffsetsV274(BinaryReader reader)
    {
        while (true)
        {
            // At end of stream ReadBytes returns fewer than 152 bytes without throwing, and Write
            // later writes back only what was stored.
            zse = reader.ReadBytes(152);
            break;
        }
    }

    /// <summary>
    /// Writes zse with no length prefix, so the block in the output has the length of the stored
    /// array.
    /// </summary>
    private void WriteOffsetsV274(BinaryWriter writer)
    {
        while (true)
        {
            // zse must hold 152 bytes for a later ReadOffsetsV274 to consume the same amount.
            writer.Write(zse);
            break;
        }
    }

    /// <summary>
    /// Consumes one record in the fixed order shared with Write. The gated blocks are cumulative.
    /// With zeo = 260, the 217 and 257 blocks are read and the 268 and 274 blocks are skipped. With
    /// zeo below 217, reading stops after ReadOffsets.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        // The header must come first because the tests below depend on zeo, which it sets.
        ReadHeader(reader);
        // zey, zfb and zfn sit between the helper blocks and are read with hlg. Write emits each
        // in the matching slot.
        zey = BinaryHelper.hlg(reader);
        ReadWordValues(reader);
        zfb = BinaryHelper.hlg(reader);
        ReadLongValues(reader);
        zfn = BinaryHelper.hlg(reader);
        ReadOffsets(reader);
        // The four tests are independent ifs, not else-ifs, so a higher zeo also reads every lower
        // block. zeo = 274 reads all four in ascending order.
        if (zeo >= 217)
        {
            ReadOffsetsV217(reader);
        }
        // Reached after the 217 block whenever zeo is at least 257, so the 257 fields always
        // follow the 217 fields in the stream.
        if (zeo >= 257)
        {
            ReadOffsetsV257(reader);
        }
        // A zeo of exactly 268 reads this block but not the 274 one.
        if (zeo >= 268)
        {
            ReadOffsetsV268(reader);
        }
        // Only zeo of 274 or more reaches the 152-byte block, which always comes last.
        if (zeo >= 274)
        {
            ReadOffsetsV274(reader);
        }
    }

    /// <summary>
    /// Emits the record in the order Read consumes it. The gated blocks depend on the zeo held now,
    /// not the one originally read. Raising zeo after Read writes block fields that were never
    /// filled from the stream, and lowering it drops blocks that were read.
    /// </summary>
    protected override void Write(BinaryWriter writer)
    {
        // The header is written first so that a reader gets zeo before the blocks it governs.
        WriteHeader(writer);
        BinaryHelper.hle(writer, zey);
        WriteWordValues(writer);
        BinaryHelper.hle(writer, zfb);
        WriteLongValues(writer);
        BinaryHelper.hle(writer, zfn);
        WriteOffsets(writer);
        // The thresholds and order match Read exactly. With zeo = 260 the 217 and 257 blocks are
        // written and the others are left out.
        if (zeo >= 217)
        {
            WriteOffsetsV217(writer);
        }
        if (zeo >= 257)
        {
            WriteOffsetsV257(writer);
        }
        // The 268 block is written only after the 217 and 257 blocks, keeping the order Read
        // expects.
        if (zeo >= 268)
        {
            WriteOffsetsV268(writer);
        }
        // The 152-byte block ends the record when zeo is at least 274.
        if (zeo >= 274)
        {
            WriteOffsetsV274(writer);
        }
    }

    /// <summary>
    /// Adds delta to each of 44 fields filled by ReadOffsets whose value is strictly greater than
    /// position, and leaves the rest alone. With position = 1000 and delta = 50, a field at 1200
    /// becomes 1250, while fields at 1000 or 900 stay unchanged. A negative delta moves matching
    /// fields backward. Header fields and the zeo-gated block fields are never adjusted here.
    /// </summary>
    public void AdvanceTimers(long position, long delta)
    {
        // The comparison is strict, so a field equal to position does not move. Each test uses the
        // field's value before this call, since no field is compared after another is changed.
        if (zgo > position)
        {
            zgo += delta;
        }
        // The fields are not checked in stream order. Because each test and update touches only
        // its own field, the order of these blocks does not change the result.
        if (zjk > position)
        {
            zjk += delta;
        }
        if (zha > position)
        {
            zha += delta;
        }
        if (zjg > position)
        {
            zjg += delta;
        }
        if (zgy > position)
        {
            zgy += delta;
        }
        if (zgw > position)
        {
            zgw += delta;
        }
        if (zkc > position)
        {
            zkc += delta;
        }
        if (zhc > position)
        {
            zhc += delta;
        }
        if (zgu > position)
        {
            zgu += delta;
        }
        if (zjy > position)
        {
            zjy += delta;
        }
        if (zmc > position)
        {
            zmc += delta;
        }
        if (ziu > position)
        {
            ziu += delta;
        }
        if (ziw > position)
        {
            ziw += delta;
        }
        if (zhg > position)
        {
            zhg += delta;
        }
        if (zhi > position)
        {
            zhi += delta;
        }
        if (zju > position)
        {
            zju += delta;
        }
        if (zis > position)
        {
            zis += delta;
        }
        if (ziq > position)
        {
            ziq += delta;
        }
        if (zik > position)
        {
            zik += delta;
        }
        if (zhe > position)
        {
            zhe += delta;
        }
        if (zkw > position)
        {
            zkw += delta;
        }
        if (zki > position)
        {
            zki += delta;
        }
        if (zjs > position)
        {
            zjs += delta;
        }
        if (zlg > position)
        {
            zlg += delta;
        }
        // zma and zmc are the last fields in stream order that this method adjusts. Nothing from
        // zmd through zmr is shifted.
        if (zma > position)
        {
            zma += delta;
        }
        if (zjq > position)
        {
            zjq += delta;
        }
        if (zjo > position)
        {
            zjo += delta;
        }
        if (zlc > position)
        {
            zlc += delta;
        }
        if (zmo > position)
        {
            zmo += delta;
        }
        if (zhk > position)
        {
            zhk += delta;
        }
        if (zky > position)
        {
            zky += delta;
        }
        if (zke > position)
        {
            zke += delta;
        }
        if (zhq > position)
        {
            zhq += delta;
        }
        if (zhu > position)
        {
            zhu += delta;
        }
        if (zhs > position)
        {
            zhs += delta;
        }
        if (zho > position)
        {
            zho += delta;
        }
        if (zhw > position)
        {
            zhw += delta;
        }
        if (zic > position)
        {
            zic += delta;
        }
        if (ziy > position)
        {
            ziy += delta;
        }
        if (zjm > position)
        {
            zjm += delta;
        }
        // zgs is the earliest field in stream order that this method adjusts. zfo through zgr are
        // never changed here.
        if (zgs > position)
        {
            zgs += delta;
        }
        if (zhy > position)
        {
            zhy += delta;
        }
        if (zia > position)
        {
            zia += delta;
        }
        // zhm is the last of the 44 checks. A field added to the unconditional run that must
        // follow the same shift needs its own test here.
        if (zhm > position)
        {
            zhm += delta;
        }
    }
}
