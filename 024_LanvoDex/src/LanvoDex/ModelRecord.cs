/*
 * Reads and writes one record as a fixed sequence of binary fields, and lets callers flip one flag
 * bit and shift a set of stored 64-bit values before the record is written again. Read and Write
 * walk the same steps in the same order: a header, a lone word, a 26-byte tail plus a word,
 * another word, a counters block, another word, a 186-value main block, then up to four extra
 * blocks. Whether each extra block is present depends on the second header word, zyg. Write checks
 * zyg as it is at write time, so the output layout follows the current zyg, not the one that was
 * read. AdjustOffsets edits 44 main-block values in place and IsBit9Set edits one bit of zyk, and
 * both changes reach the stream only through the next Write.
 */
namespace LanvoDex
{
    using System.IO;

    internal partial class ModelRecord : RecordBase
    {
        /// <summary>
        /// Exposes bit 9 (mask 0x200, decimal 512) of the header word zyk as a boolean. Changing it
        /// alters only the in-memory field, and the new bit reaches the stream when WriteHeader
        /// next writes zyk.
        /// </summary>
        public bool IsBit9Set
        {
            get
            {
                // Masking first keeps other bits from affecting the result. For zyk = 0x0345,
                // 0x0345 & 0x200 = 0x200, so the getter returns true. For zyk = 0x0145 the AND
                // gives 0, so it returns false.
                return (this.zyk & 0x200) == 0x200;
            }
            set
            {
                // Assigning the state the bit already has leaves zyk unchanged in either branch,
                // so repeated assignments give the same value.
                if (value)
                {
                    // OR sets only bit 9 and every other bit keeps its value, for example 0x0145 |
                    // 0x200 = 0x0345.
                    this.zyk |= 0x200;
                }
                else
                {
                    // 0xfdff is 0xffff with bit 9 cleared, so 0x0345 becomes 0x0145. The mask has
                    // no bits above bit 15, so this AND also clears any bit of zyk above bit 15.
                    // That only matters if zyk ever holds a value larger than 0xffff.
                    this.zyk &= 0xfdff;
                }
            }
        }

        /// <summary>
        /// Reads the leading fields of the record in fixed order: seven values through
        /// BinaryHelper.ReadWord, one 32-bit integer, two single bytes and a 12-byte raw array.
        /// Read calls this first because the version tests at the end of Read depend on zyg, which
        /// is set here.
        /// </summary>
        private void ReadHeader(BinaryReader reader)
        {
            this.zyf = BinaryHelper.ReadWord(reader);
            // zyg is the value that every version test in Read and Write compares against 217,
            // 257, 268 and 274.
            this.zyg = BinaryHelper.ReadWord(reader);
            this.zyh = BinaryHelper.ReadWord(reader);
            this.zyi = BinaryHelper.ReadWord(reader);
            this.zyj = BinaryHelper.ReadWord(reader);
            // zyk is the word whose bit 9 the IsBit9Set property reads and changes.
            this.zyk = BinaryHelper.ReadWord(reader);
            this.zyl = BinaryHelper.ReadWord(reader);
            // zym is read with ReadInt32, which takes four little-endian bytes, unlike the
            // surrounding values that come through ReadWord. WriteHeader must write it back with a
            // call of the same width, or every later field moves.
            this.zym = reader.ReadInt32();
            // zyn and zyo are single bytes. ReadByte throws EndOfStreamException when no byte is
            // left.
            this.zyn = reader.ReadByte();
            this.zyo = reader.ReadByte();
            // ReadBytes returns fewer than 12 bytes, without throwing, if the stream ends early.
            // zyp therefore holds only what was available, and WriteHeader later writes back
            // whatever length zyp has.
            this.zyp = reader.ReadBytes(12);
        }

        /// <summary>
        /// Mirrors ReadHeader field for field in the same order. Round-tripping a record depends on
        /// the two lists staying aligned: moving a line here without the same move in ReadHeader
        /// puts every later header value in its neighbour's slot when the output is read back.
        /// </summary>
        private void WriteHeader(BinaryWriter writer)
        {
            BinaryHelper.Write(writer, this.zyf);
            BinaryHelper.Write(writer, this.zyg);
            BinaryHelper.Write(writer, this.zyh);
            BinaryHelper.Write(writer, this.zyi);
            BinaryHelper.Write(writer, this.zyj);
            BinaryHelper.Write(writer, this.zyk);
            BinaryHelper.Write(writer, this.zyl);
            writer.Write(this.zym);
            writer.Write(this.zyn);
            writer.Write(this.zyo);
            // BinaryWriter.Write(byte[]) writes the array's full current length and throws
            // ArgumentNullException for a null array. zyp must hold an array when Write runs, and
            // its length decides how many bytes follow the header.
            writer.Write(this.zyp);
        }

        /// <summary>
        /// Reads a 26-byte (0x1a) raw array and then one word. Read calls it right after the lone
        /// word zyq, so these bytes lie between zyq and zyt in the stream.
        /// </summary>
        private void ReadHeaderTail(BinaryReader reader)
        {
            // zyr is kept as raw bytes with no parsing. Like zyp, it may come back shorter than 26
            // bytes if the stream ends early.
            this.zyr = reader.ReadBytes(0x1a);
            this.zys = BinaryHelper.ReadWord(reader);
        }

        /// <summary>
        /// Writes zyr at its current length and then zys, mirroring ReadHeaderTail. A null zyr
        /// makes BinaryWriter.Write throw before zys is written.
        /// </summary>
        private void WriteHeaderTail(BinaryWriter writer)
        {
            writer.Write(this.zyr);
            BinaryHelper.Write(writer, this.zys);
        }

        /// <summary>
        /// Reads the counters section: one value through BinaryHelper.ReadLong, 8 raw bytes, eight
        /// 32-bit integers (32 bytes) and a 44-byte (0x2c) raw array. Read calls it after the lone
        /// word zyt and before the word zzf.
        /// </summary>
        private void ReadCounters(BinaryReader reader)
        {
            // zyu uses the same ReadLong helper as the main block. zyv right after it is 8 raw
            // bytes that are stored unparsed.
            this.zyu = BinaryHelper.ReadLong(reader);
            this.zyv = reader.ReadBytes(8);
            // Each of the eight ReadInt32 calls takes four bytes in little-endian order, the fixed
            // BinaryReader format, and throws EndOfStreamException if fewer remain.
            this.zyw = reader.ReadInt32();
            this.zyx = reader.ReadInt32();
            this.zyy = reader.ReadInt32();
            this.zyz = reader.ReadInt32();
            this.zza = reader.ReadInt32();
            this.zzb = reader.ReadInt32();
            this.zzc = reader.ReadInt32();
            this.zzd = reader.ReadInt32();
            // zze is the last field before the lone word zzf, which Read reads next.
            this.zze = reader.ReadBytes(0x2c);
        }

        /// <summary>
        /// Writes the counter fields in ReadCounters order. zyv and zze are written at whatever
        /// length those arrays hold, so replacing either with an array of another size moves every
        /// later field in the output.
        /// </summary>
        private void WriteCounters(BinaryWriter writer)
        {
            BinaryHelper.Write(writer, this.zyu);
            writer.Write(this.zyv);
            writer.Write(this.zyw);
            writer.Write(this.zyx);
            writer.Write(this.zyy);
            writer.Write(this.zyz);
            writer.Write(this.zza);
            writer.Write(this.zzb);
            writer.Write(this.zzc);
            writer.Write(this.zzd);
            // A null zze makes BinaryWriter.Write throw, so Write stops here and nothing from zzf
            // onward is written.
            writer.Write(this.zze);
        }

        /// <summary>
        /// Reads 186 consecutive values through BinaryHelper.ReadLong into fields zzg through aagj,
        /// with no branching. This block is read for every zyg value. The 44 fields that
        /// AdjustOffsets can shift all lie inside it.
        /// </summary>
        private void ReadMainBlock(BinaryReader reader)
        {
            this.zzg = BinaryHelper.ReadLong(reader);
            this.zzh = BinaryHelper.ReadLong(reader);
            this.zzi = BinaryHelper.ReadLong(reader);
            this.zzj = BinaryHelper.ReadLong(reader);
            this.zzk = BinaryHelper.ReadLong(reader);
            this.zzl = BinaryHelper.ReadLong(reader);
            this.zzm = BinaryHelper.ReadLong(reader);
            this.zzn = BinaryHelper.ReadLong(reader);
            this.zzo = BinaryHelper.ReadLong(reader);
            this.zzp = BinaryHelper.ReadLong(reader);
            this.zzq = BinaryHelper.ReadLong(reader);
            this.zzr = BinaryHelper.ReadLong(reader);
            this.zzs = BinaryHelper.ReadLong(reader);
            this.zzt = BinaryHelper.ReadLong(reader);
            this.zzu = BinaryHelper.ReadLong(reader);
            this.zzv = BinaryHelper.ReadLong(reader);
            this.zzw = BinaryHelper.ReadLong(reader);
            this.zzx = BinaryHelper.ReadLong(reader);
            this.zzy = BinaryHelper.ReadLong(reader);
            this.zzz = BinaryHelper.ReadLong(reader);
            // Read order is the order of these statements, not of the field names. A field added
            // anywhere in this list needs a line at the same position in WriteMainBlock.
            this.aaaa = BinaryHelper.ReadLong(reader);
            this.aaab = BinaryHelper.ReadLong(reader);
            this.aaac = BinaryHelper.ReadLong(reader);
            this.aaad = BinaryHelper.ReadLong(reader);
            this.aaae = BinaryHelper.ReadLong(reader);
            this.aaaf = BinaryHelper.ReadLong(reader);
            this.aaag = BinaryHelper.ReadLong(reader);
            this.aaah = BinaryHelper.ReadLong(reader);
            this.aaai = BinaryHelper.ReadLong(reader);
            this.aaaj = BinaryHelper.ReadLong(reader);
            this.aaak = BinaryHelper.ReadLong(reader);
            this.aaal = BinaryHelper.ReadLong(reader);
            this.aaam = BinaryHelper.ReadLong(reader);
            this.aaan = BinaryHelper.ReadLong(reader);
            this.aaao = BinaryHelper.ReadLong(reader);
            this.aaap = BinaryHelper.ReadLong(reader);
            this.aaaq = BinaryHelper.ReadLong(reader);
            this.aaar = BinaryHelper.ReadLong(reader);
            this.aaas = BinaryHelper.ReadLong(reader);
            this.aaat = BinaryHelper.ReadLong(reader);
            this.aaau = BinaryHelper.ReadLong(reader);
            this.aaav = BinaryHelper.ReadLong(reader);
            this.aaaw = BinaryHelper.ReadLong(reader);
            this.aaax = BinaryHelper.ReadLong(reader);
            this.aaay = BinaryHelper.ReadLong(reader);
            this.aaaz = BinaryHelper.ReadLong(reader);
            this.aaba = BinaryHelper.ReadLong(reader);
            this.aabb = BinaryHelper.ReadLong(reader);
            this.aabc = BinaryHelper.ReadLong(reader);
            this.aabd = BinaryHelper.ReadLong(reader);
            this.aabe = BinaryHelper.ReadLong(reader);
            this.aabf = BinaryHelper.ReadLong(reader);
            this.aabg = BinaryHelper.ReadLong(reader);
            this.aabh = BinaryHelper.ReadLong(reader);
            this.aabi = BinaryHelper.ReadLong(reader);
            this.aabj = BinaryHelper.ReadLong(reader);
            this.aabk = BinaryHelper.ReadLong(reader);
            this.aabl = BinaryHelper.ReadLong(reader);
            this.aabm = BinaryHelper.ReadLong(reader);
            this.aabn = BinaryHelper.ReadLong(reader);
            this.aabo = BinaryHelper.ReadLong(reader);
            this.aabp = BinaryHelper.ReadLong(reader);
            this.aabq = BinaryHelper.ReadLong(reader);
            this.aabr = BinaryHelper.ReadLong(reader);
            this.aabs = BinaryHelper.ReadLong(reader);
            this.aabt = BinaryHelper.ReadLong(reader);
            this.aabu = BinaryHelper.ReadLong(reader);
            this.aabv = BinaryHelper.ReadLong(reader);
            this.aabw = BinaryHelper.ReadLong(reader);
            this.aabx = BinaryHelper.ReadLong(reader);
            this.aaby = BinaryHelper.ReadLong(reader);
            this.aabz = BinaryHelper.ReadLong(reader);
            this.aaca = BinaryHelper.ReadLong(reader);
            this.aacb = BinaryHelper.ReadLong(reader);
            this.aacc = BinaryHelper.ReadLong(reader);
            this.aacd = BinaryHelper.ReadLong(reader);
            this.aace = BinaryHelper.ReadLong(reader);
            this.aacf = BinaryHelper.ReadLong(reader);
            this.aacg = BinaryHelper.ReadLong(reader);
            this.aach = BinaryHelper.ReadLong(reader);
            this.aaci = BinaryHelper.ReadLong(reader);
            this.aacj = BinaryHelper.ReadLong(reader);
            this.aack = BinaryHelper.ReadLong(reader);
            this.aacl = BinaryHelper.ReadLong(reader);
            this.aacm = BinaryHelper.ReadLong(reader);
            this.aacn = BinaryHelper.ReadLong(reader);
            this.aaco = BinaryHelper.ReadLong(reader);
            this.aacp = BinaryHelper.ReadLong(reader);
            this.aacq = BinaryHelper.ReadLong(reader);
            this.aacr = BinaryHelper.ReadLong(reader);
            this.aacs = BinaryHelper.ReadLong(reader);
            this.aact = BinaryHelper.ReadLong(reader);
            this.aacu = BinaryHelper.ReadLong(reader);
            this.aacv = BinaryHelper.ReadLong(reader);
            this.aacw = BinaryHelper.ReadLong(reader);
            this.aacx = BinaryHelper.ReadLong(reader);
            this.aacy = BinaryHelper.ReadLong(reader);
            this.aacz = BinaryHelper.ReadLong(reader);
            this.aada = BinaryHelper.ReadLong(reader);
            this.aadb = BinaryHelper.ReadLong(reader);
            this.aadc = BinaryHelper.ReadLong(reader);
            this.aadd = BinaryHelper.ReadLong(reader);
            this.aade = BinaryHelper.ReadLong(reader);
            this.aadf = BinaryHelper.ReadLong(reader);
            this.aadg = BinaryHelper.ReadLong(reader);
            this.aadh = BinaryHelper.ReadLong(reader);
            this.aadi = BinaryHelper.ReadLong(reader);
            this.aadj = BinaryHelper.ReadLong(reader);
            this.aadk = BinaryHelper.ReadLong(reader);
            this.aadl = BinaryHelper.ReadLong(reader);
            this.aadm = BinaryHelper.ReadLong(reader);
            this.aadn = BinaryHelper.ReadLong(reader);
            this.aado = BinaryHelper.ReadLong(reader);
            this.aadp = BinaryHelper.ReadLong(reader);
            this.aadq = BinaryHelper.ReadLong(reader);
            this.aadr = BinaryHelper.ReadLong(reader);
            this.aads = BinaryHelper.ReadLong(reader);
            this.aadt = BinaryHelper.ReadLong(reader);
            this.aadu = BinaryHelper.ReadLong(reader);
            this.aadv = BinaryHelper.ReadLong(reader);
            this.aadw = BinaryHelper.ReadLong(reader);
            this.aadx = BinaryHelper.ReadLong(reader);
            this.aady = BinaryHelper.ReadLong(reader);
            this.aadz = BinaryHelper.ReadLong(reader);
            this.aaea = BinaryHelper.ReadLong(reader);
            this.aaeb = BinaryHelper.ReadLong(reader);
            this.aaec = BinaryHelper.ReadLong(reader);
            this.aaed = BinaryHelper.ReadLong(reader);
            this.aaee = BinaryHelper.ReadLong(reader);
            this.aaef = BinaryHelper.ReadLong(reader);
            this.aaeg = BinaryHelper.ReadLong(reader);
            this.aaeh = BinaryHelper.ReadLong(reader);
            this.aaei = BinaryHelper.ReadLong(reader);
            this.aaej = BinaryHelper.ReadLong(reader);
            this.aaek = BinaryHelper.ReadLong(reader);
            this.aael = BinaryHelper.ReadLong(reader);
            this.aaem = BinaryHelper.ReadLong(reader);
            this.aaen = BinaryHelper.ReadLong(reader);
            this.aaeo = BinaryHelper.ReadLong(reader);
            this.aaep = BinaryHelper.ReadLong(reader);
            this.aaeq = BinaryHelper.ReadLong(reader);
            this.aaer = BinaryHelper.ReadLong(reader);
            this.aaes = BinaryHelper.ReadLong(reader);
            this.aaet = BinaryHelper.ReadLong(reader);
            this.aaeu = BinaryHelper.ReadLong(reader);
            this.aaev = BinaryHelper.ReadLong(reader);
            this.aaew = BinaryHelper.ReadLong(reader);
            this.aaex = BinaryHelper.ReadLong(reader);
            this.aaey = BinaryHelper.ReadLong(reader);
            this.aaez = BinaryHelper.ReadLong(reader);
            this.aafa = BinaryHelper.ReadLong(reader);
            this.aafb = BinaryHelper.ReadLong(reader);
            this.aafc = BinaryHelper.ReadLong(reader);
            this.aafd = BinaryHelper.ReadLong(reader);
            this.aafe = BinaryHelper.ReadLong(reader);
            this.aaff = BinaryHelper.ReadLong(reader);
            this.aafg = BinaryHelper.ReadLong(reader);
            this.aafh = BinaryHelper.ReadLong(reader);
            this.aafi = BinaryHelper.ReadLong(reader);
            this.aafj = BinaryHelper.ReadLong(reader);
            this.aafk = BinaryHelper.ReadLong(reader);
            this.aafl = BinaryHelper.ReadLong(reader);
            this.aafm = BinaryHelper.ReadLong(reader);
            this.aafn = BinaryHelper.ReadLong(reader);
            this.aafo = BinaryHelper.ReadLong(reader);
            this.aafp = BinaryHelper.ReadLong(reader);
            this.aafq = BinaryHelper.ReadLong(reader);
            this.aafr = BinaryHelper.ReadLong(reader);
            this.aafs = BinaryHelper.ReadLong(reader);
            this.aaft = BinaryHelper.ReadLong(reader);
            this.aafu = BinaryHelper.ReadLong(reader);
            this.aafv = BinaryHelper.ReadLong(reader);
            this.aafw = BinaryHelper.ReadLong(reader);
            this.aafx = BinaryHelper.ReadLong(reader);
            this.aafy = BinaryHelper.ReadLong(reader);
            this.aafz = BinaryHelper.ReadLong(reader);
            this.aaga = BinaryHelper.ReadLong(reader);
            this.aagb = BinaryHelper.ReadLong(reader);
            this.aagc = BinaryHelper.ReadLong(reader);
            this.aagd = BinaryHelper.ReadLong(reader);
            this.aage = BinaryHelper.ReadLong(reader);
            this.aagf = BinaryHelper.ReadLong(reader);
            this.aagg = BinaryHelper.ReadLong(reader);
            this.aagh = BinaryHelper.ReadLong(reader);
            this.aagi = BinaryHelper.ReadLong(reader);
            // aagj ends the part that every record contains. Anything after it is present only
            // when zyg is at least 217.
            this.aagj = BinaryHelper.ReadLong(reader);
        }

        /// <summary>
        /// Writes the same 186 fields in the same order as ReadMainBlock. The two lists must stay
        /// aligned one for one, because a skipped or swapped line would shift every later value
        /// into its neighbour's slot when the record is read back.
        /// </summary>
        private void WriteMainBlock(BinaryWriter writer)
        {
            BinaryHelper.Write(writer, this.zzg);
            BinaryHelper.Write(writer, this.zzh);
            BinaryHelper.Write(writer, this.zzi);
            BinaryHelper.Write(writer, this.zzj);
            BinaryHelper.Write(writer, this.zzk);
            BinaryHelper.Write(writer, this.zzl);
            BinaryHelper.Write(writer, this.zzm);
            BinaryHelper.Write(writer, this.zzn);
            BinaryHelper.Write(writer, this.zzo);
            BinaryHelper.Write(writer, this.zzp);
            BinaryHelper.Write(writer, this.zzq);
            BinaryHelper.Write(writer, this.zzr);
            BinaryHelper.Write(writer, this.zzs);
            BinaryHelper.Write(writer, this.zzt);
            BinaryHelper.Write(writer, this.zzu);
            BinaryHelper.Write(writer, this.zzv);
            BinaryHelper.Write(writer, this.zzw);
            BinaryHelper.Write(writer, this.zzx);
            BinaryHelper.Write(writer, this.zzy);
            BinaryHelper.Write(writer, this.zzz);
            BinaryHelper.Write(writer, this.aaaa);
            BinaryHelper.Write(writer, this.aaab);
            BinaryHelper.Write(writer, this.aaac);
            BinaryHelper.Write(writer, this.aaad);
            BinaryHelper.Write(writer, this.aaae);
            BinaryHelper.Write(writer, this.aaaf);
            // aaag is the first field here that AdjustOffsets may have changed. This block writes
            // the value as it stands after any shift, so AdjustOffsets has to run before Write for
            // the shift to reach the output.
            BinaryHelper.Write(writer, this.aaag);
            BinaryHelper.Write(writer, this.aaah);
            BinaryHelper.Write(writer, this.aaai);
            BinaryHelper.Write(writer, this.aaaj);
            BinaryHelper.Write(writer, this.aaak);
            BinaryHelper.Write(writer, this.aaal);
            BinaryHelper.Write(writer, this.aaam);
            BinaryHelper.Write(writer, this.aaan);
            BinaryHelper.Write(writer, this.aaao);
            BinaryHelper.Write(writer, this.aaap);
            BinaryHelper.Write(writer, this.aaaq);
            BinaryHelper.Write(writer, this.aaar);
            BinaryHelper.Write(writer, this.aaas);
            BinaryHelper.Write(writer, this.aaat);
            BinaryHelper.Write(writer, this.aaau);
            BinaryHelper.Write(writer, this.aaav);
            BinaryHelper.Write(writer, this.aaaw);
            BinaryHelper.Write(writer, this.aaax);
            BinaryHelper.Write(writer, this.aaay);
            BinaryHelper.Write(writer, this.aaaz);
            BinaryHelper.Write(writer, this.aaba);
            BinaryHelper.Write(writer, this.aabb);
            BinaryHelper.Write(writer, this.aabc);
            BinaryHelper.Write(writer, this.aabd);
            BinaryHelper.Write(writer, this.aabe);
            BinaryHelper.Write(writer, this.aabf);
            BinaryHelper.Write(writer, this.aabg);
            BinaryHelper.Write(writer, this.aabh);
            BinaryHelper.Write(writer, this.aabi);
            BinaryHelper.Write(writer, this.aabj);
            BinaryHelper.Write(writer, this.aabk);
            BinaryHelper.Write(writer, this.aabl);
            BinaryHelper.Write(writer, this.aabm);
            BinaryHelper.Write(writer, this.aabn);
            BinaryHelper.Write(writer, this.aabo);
            BinaryHelper.Write(writer, this.aabp);
            BinaryHelper.Write(writer, this.aabq);
            BinaryHelper.Write(writer, this.aabr);
            BinaryHelper.Write(writer, this.aabs);
            BinaryHelper.Write(writer, this.aabt);
            BinaryHelper.Write(writer, this.aabu);
            BinaryHelper.Write(writer, this.aabv);
            BinaryHelper.Write(writer, this.aabw);
            BinaryHelper.Write(writer, this.aabx);
            BinaryHelper.Write(writer, this.aaby);
            BinaryHelper.Write(writer, this.aabz);
            BinaryHelper.Write(writer, this.aaca);
            BinaryHelper.Write(writer, this.aacb);
            BinaryHelper.Write(writer, this.aacc);
            BinaryHelper.Write(writer, this.aacd);
            BinaryHelper.Write(writer, this.aace);
            BinaryHelper.Write(writer, this.aacf);
            BinaryHelper.Write(writer, this.aacg);
            BinaryHelper.Write(writer, this.aach);
            BinaryHelper.Write(writer, this.aaci);
            BinaryHelper.Write(writer, this.aacj);
            BinaryHelper.Write(writer, this.aack);
            BinaryHelper.Write(writer, this.aacl);
            BinaryHelper.Write(writer, this.aacm);
            BinaryHelper.Write(writer, this.aacn);
            BinaryHelper.Write(writer, this.aaco);
            BinaryHelper.Write(writer, this.aacp);
            BinaryHelper.Write(writer, this.aacq);
            BinaryHelper.Write(writer, this.aacr);
            BinaryHelper.Write(writer, this.aacs);
            BinaryHelper.Write(writer, this.aact);
            BinaryHelper.Write(writer, this.aacu);
            BinaryHelper.Write(writer, this.aacv);
            BinaryHelper.Write(writer, this.aacw);
            BinaryHelper.Write(writer, this.aacx);
            BinaryHelper.Write(writer, this.aacy);
            BinaryHelper.Write(writer, this.aacz);
            BinaryHelper.Write(writer, this.aada);
            BinaryHelper.Write(writer, this.aadb);
            BinaryHelper.Write(writer, this.aadc);
            BinaryHelper.Write(writer, this.aadd);
            BinaryHelper.Write(writer, this.aade);
            BinaryHelper.Write(writer, this.aadf);
            BinaryHelper.Write(writer, this.aadg);
            BinaryHelper.Write(writer, this.aadh);
            BinaryHelper.Write(writer, this.aadi);
            BinaryHelper.Write(writer, this.aadj);
            BinaryHelper.Write(writer, this.aadk);
            BinaryHelper.Write(writer, this.aadl);
            BinaryHelper.Write(writer, this.aadm);
            BinaryHelper.Write(writer, this.aadn);
            BinaryHelper.Write(writer, this.aado);
            BinaryHelper.Write(writer, this.aadp);
            BinaryHelper.Write(writer, this.aadq);
            BinaryHelper.Write(writer, this.aadr);
            BinaryHelper.Write(writer, this.aads);
            BinaryHelper.Write(writer, this.aadt);
            BinaryHelper.Write(writer, this.aadu);
            BinaryHelper.Write(writer, this.aadv);
            BinaryHelper.Write(writer, this.aadw);
            BinaryHelper.Write(writer, this.aadx);
            BinaryHelper.Write(writer, this.aady);
            BinaryHelper.Write(writer, this.aadz);
            BinaryHelper.Write(writer, this.aaea);
            BinaryHelper.Write(writer, this.aaeb);
            BinaryHelper.Write(writer, this.aaec);
            BinaryHelper.Write(writer, this.aaed);
            BinaryHelper.Write(writer, this.aaee);
            BinaryHelper.Write(writer, this.aaef);
            BinaryHelper.Write(writer, this.aaeg);
            BinaryHelper.Write(writer, this.aaeh);
            BinaryHelper.Write(writer, this.aaei);
            BinaryHelper.Write(writer, this.aaej);
            BinaryHelper.Write(writer, this.aaek);
            BinaryHelper.Write(writer, this.aael);
            BinaryHelper.Write(writer, this.aaem);
            BinaryHelper.Write(writer, this.aaen);
            BinaryHelper.Write(writer, this.aaeo);
            BinaryHelper.Write(writer, this.aaep);
            BinaryHelper.Write(writer, this.aaeq);
            BinaryHelper.Write(writer, this.aaer);
            BinaryHelper.Write(writer, this.aaes);
            BinaryHelper.Write(writer, this.aaet);
            BinaryHelper.Write(writer, this.aaeu);
            BinaryHelper.Write(writer, this.aaev);
            BinaryHelper.Write(writer, this.aaew);
            BinaryHelper.Write(writer, this.aaex);
            BinaryHelper.Write(writer, this.aaey);
            BinaryHelper.Write(writer, this.aaez);
            BinaryHelper.Write(writer, this.aafa);
            BinaryHelper.Write(writer, this.aafb);
            BinaryHelper.Write(writer, this.aafc);
            BinaryHelper.Write(writer, this.aafd);
            BinaryHelper.Write(writer, this.aafe);
            BinaryHelper.Write(writer, this.aaff);
            BinaryHelper.Write(writer, this.aafg);
            BinaryHelper.Write(writer, this.aafh);
            BinaryHelper.Write(writer, this.aafi);
            BinaryHelper.Write(writer, this.aafj);
            BinaryHelper.Write(writer, this.aafk);
            BinaryHelper.Write(writer, this.aafl);
            BinaryHelper.Write(writer, this.aafm);
            BinaryHelper.Write(writer, this.aafn);
            BinaryHelper.Write(writer, this.aafo);
            BinaryHelper.Write(writer, this.aafp);
            BinaryHelper.Write(writer, this.aafq);
            BinaryHelper.Write(writer, this.aafr);
            BinaryHelper.Write(writer, this.aafs);
            BinaryHelper.Write(writer, this.aaft);
            BinaryHelper.Write(writer, this.aafu);
            BinaryHelper.Write(writer, this.aafv);
            BinaryHelper.Write(writer, this.aafw);
            BinaryHelper.Write(writer, this.aafx);
            BinaryHelper.Write(writer, this.aafy);
            BinaryHelper.Write(writer, this.aafz);
            BinaryHelper.Write(writer, this.aaga);
            BinaryHelper.Write(writer, this.aagb);
            BinaryHelper.Write(writer, this.aagc);
            BinaryHelper.Write(writer, this.aagd);
            BinaryHelper.Write(writer, this.aage);
            BinaryHelper.Write(writer, this.aagf);
            BinaryHelper.Write(writer, this.aagg);
            BinaryHelper.Write(writer, this.aagh);
            BinaryHelper.Write(writer, this.aagi);
            BinaryHelper.Write(writer, this.aagj);
        }

        /// <summary>
        /// Reads 30 more values through ReadLong. Read calls it only when zyg is at least 217: zyg
        /// = 216 skips the block and zyg = 217 includes it.
        /// </summary>
        private void ReadVersion217Block(BinaryReader reader)
        {
            // aagk is the first value after the main block, and it is only reached once the 186
            // main-block reads have taken their share of the stream.
            this.aagk = BinaryHelper.ReadLong(reader);
            this.aagl = BinaryHelper.ReadLong(reader);
            this.aagm = BinaryHelper.ReadLong(reader);
            this.aagn = BinaryHelper.ReadLong(reader);
            this.aago = BinaryHelper.ReadLong(reader);
            this.aagp = BinaryHelper.ReadLong(reader);
            this.aagq = BinaryHelper.ReadLong(reader);
            this.aagr = BinaryHelper.ReadLong(reader);
            this.aags = BinaryHelper.ReadLong(reader);
            this.aagt = BinaryHelper.ReadLong(reader);
            this.aagu = BinaryHelper.ReadLong(reader);
            this.aagv = BinaryHelper.ReadLong(reader);
            this.aagw = BinaryHelper.ReadLong(reader);
            this.aagx = BinaryHelper.ReadLong(reader);
            this.aagy = BinaryHelper.ReadLong(reader);
            this.aagz = BinaryHelper.ReadLong(reader);
            this.aaha = BinaryHelper.ReadLong(reader);
            this.aahb = BinaryHelper.ReadLong(reader);
            this.aahc = BinaryHelper.ReadLong(reader);
            this.aahd = BinaryHelper.ReadLong(reader);
            this.aahe = BinaryHelper.ReadLong(reader);
            this.aahf = BinaryHelper.ReadLong(reader);
            this.aahg = BinaryHelper.ReadLong(reader);
            this.aahh = BinaryHelper.ReadLong(reader);
            this.aahi = BinaryHelper.ReadLong(reader);
            this.aahj = BinaryHelper.ReadLong(reader);
            this.aahk = BinaryHelper.ReadLong(reader);
            this.aahl = BinaryHelper.ReadLong(reader);
            this.aahm = BinaryHelper.ReadLong(reader);
            this.aahn = BinaryHelper.ReadLong(reader);
        }

        /// <summary>
        /// Writes the 30 fields of the 217 block in the same order. Write calls it under the same
        /// zyg &gt;= 217 test as Read, so the block is written exactly when it was read, provided
        /// zyg was not changed in between.
        /// </summary>
        private void WriteVersion217Block(BinaryWriter writer)
        {
            BinaryHelper.Write(writer, this.aagk);
            BinaryHelper.Write(writer, this.aagl);
            BinaryHelper.Write(writer, this.aagm);
            BinaryHelper.Write(writer, this.aagn);
            BinaryHelper.Write(writer, this.aago);
            BinaryHelper.Write(writer, this.aagp);
            BinaryHelper.Write(writer, this.aagq);
            BinaryHelper.Write(writer, this.aagr);
            BinaryHelper.Write(writer, this.aags);
            BinaryHelper.Write(writer, this.aagt);
            BinaryHelper.Write(writer, this.aagu);
            BinaryHelper.Write(writer, this.aagv);
            BinaryHelper.Write(writer, this.aagw);
            BinaryHelper.Write(writer, this.aagx);
            BinaryHelper.Write(writer, this.aagy);
            BinaryHelper.Write(writer, this.aagz);
            BinaryHelper.Write(writer, this.aaha);
            BinaryHelper.Write(writer, this.aahb);
            BinaryHelper.Write(writer, this.aahc);
            BinaryHelper.Write(writer, this.aahd);
            BinaryHelper.Write(writer, this.aahe);
            BinaryHelper.Write(writer, this.aahf);
            BinaryHelper.Write(writer, this.aahg);
            BinaryHelper.Write(writer, this.aahh);
            BinaryHelper.Write(writer, this.aahi);
            BinaryHelper.Write(writer, this.aahj);
            BinaryHelper.Write(writer, this.aahk);
            BinaryHelper.Write(writer, this.aahl);
            BinaryHelper.Write(writer, this.aahm);
            BinaryHelper.Write(writer, this.aahn);
        }

        /// <summary>
        /// Reads 56 values when zyg is at least 257. Any such zyg also passes the 217 test, so in
        /// the stream this block always directly follows the 217 block.
        /// </summary>
        private void ReadVersion257Block(BinaryReader reader)
        {
            // aaho starts right after aahn, the last value of the 217 block, with no separator
            // between the two blocks.
            this.aaho = BinaryHelper.ReadLong(reader);
            this.aahp = BinaryHelper.ReadLong(reader);
            this.aahq = BinaryHelper.ReadLong(reader);
            this.aahr = BinaryHelper.ReadLong(reader);
            this.aahs = BinaryHelper.ReadLong(reader);
            this.aaht = BinaryHelper.ReadLong(reader);
            this.aahu = BinaryHelper.ReadLong(reader);
            this.aahv = BinaryHelper.ReadLong(reader);
            this.aahw = BinaryHelper.ReadLong(reader);
            this.aahx = BinaryHelper.ReadLong(reader);
            this.aahy = BinaryHelper.ReadLong(reader);
            this.aahz = BinaryHelper.ReadLong(reader);
            this.aaia = BinaryHelper.ReadLong(reader);
            this.aaib = BinaryHelper.ReadLong(reader);
            this.aaic = BinaryHelper.ReadLong(reader);
            this.aaid = BinaryHelper.ReadLong(reader);
            this.aaie = BinaryHelper.ReadLong(reader);
            this.aaif = BinaryHelper.ReadLong(reader);
            this.aaig = BinaryHelper.ReadLong(reader);
            this.aaih = BinaryHelper.ReadLong(reader);
            this.aaii = BinaryHelper.ReadLong(reader);
            this.aaij = BinaryHelper.ReadLong(reader);
            this.aaik = BinaryHelper.ReadLong(reader);
            this.aail = BinaryHelper.ReadLong(reader);
            this.aaim = BinaryHelper.ReadLong(reader);
            this.aain = BinaryHelper.ReadLong(reader);
            this.aaio = BinaryHelper.ReadLong(reader);
            this.aaip = BinaryHelper.ReadLong(reader);
            this.aaiq = BinaryHelper.ReadLong(reader);
            this.aair = BinaryHelper.ReadLong(reader);
            this.aais = BinaryHelper.ReadLong(reader);
            this.aait = BinaryHelper.ReadLong(reader);
            this.aaiu = BinaryHelper.ReadLong(reader);
            this.aaiv = BinaryHelper.ReadLong(reader);
            this.aaiw = BinaryHelper.ReadLong(reader);
            this.aaix = BinaryHelper.ReadLong(reader);
            this.aaiy = BinaryHelper.ReadLong(reader);
            this.aaiz = BinaryHelper.ReadLong(reader);
            this.aaja = BinaryHelper.ReadLong(reader);
            this.aajb = BinaryHelper.ReadLong(reader);
            this.aajc = BinaryHelper.ReadLong(reader);
            this.aajd = BinaryHelper.ReadLong(reader);
            this.aaje = BinaryHelper.ReadLong(reader);
            this.aajf = BinaryHelper.ReadLong(reader);
            this.aajg = BinaryHelper.ReadLong(reader);
            this.aajh = BinaryHelper.ReadLong(reader);
            this.aaji = BinaryHelper.ReadLong(reader);
            this.aajj = BinaryHelper.ReadLong(reader);
            this.aajk = BinaryHelper.ReadLong(reader);
            this.aajl = BinaryHelper.ReadLong(reader);
            this.aajm = BinaryHelper.ReadLong(reader);
            this.aajn = BinaryHelper.ReadLong(reader);
            this.aajo = BinaryHelper.ReadLong(reader);
            this.aajp = BinaryHelper.ReadLong(reader);
            this.aajq = BinaryHelper.ReadLong(reader);
            this.aajr = BinaryHelper.ReadLong(reader);
        }

        /// <summary>
        /// Counterpart of ReadVersion257Block: the same 56 fields in the same order, under the same
        /// zyg &gt;= 257 test in Write.
        /// </summary>
        private void WriteVersion257Block(BinaryWriter writer)
        {
            BinaryHelper.Write(writer, this.aaho);
            BinaryHelper.Write(writer, this.aahp);
            BinaryHelper.Write(writer, this.aahq);
            BinaryHelper.Write(writer, this.aahr);
            BinaryHelper.Write(writer, this.aahs);
            BinaryHelper.Write(writer, this.aaht);
            BinaryHelper.Write(writer, this.aahu);
            BinaryHelper.Write(writer, this.aahv);
            BinaryHelper.Write(writer, this.aahw);
            BinaryHelper.Write(writer, this.aahx);
            BinaryHelper.Write(writer, this.aahy);
            BinaryHelper.Write(writer, this.aahz);
            BinaryHelper.Write(writer, this.aaia);
            BinaryHelper.Write(writer, this.aaib);
            BinaryHelper.Write(writer, this.aaic);
            BinaryHelper.Write(writer, this.aaid);
            BinaryHelper.Write(writer, this.aaie);
            BinaryHelper.Write(writer, this.aaif);
            BinaryHelper.Write(writer, this.aaig);
            BinaryHelper.Write(writer, this.aaih);
            BinaryHelper.Write(writer, this.aaii);
            BinaryHelper.Write(writer, this.aaij);
            BinaryHelper.Write(writer, this.aaik);
            BinaryHelper.Write(writer, this.aail);
            BinaryHelper.Write(writer, this.aaim);
            BinaryHelper.Write(writer, this.aain);
            BinaryHelper.Write(writer, this.aaio);
            BinaryHelper.Write(writer, this.aaip);
            BinaryHelper.Write(writer, this.aaiq);
            BinaryHelper.Write(writer, this.aair);
            BinaryHelper.Write(writer, this.aais);
            BinaryHelper.Write(writer, this.aait);
            BinaryHelper.Write(writer, this.aaiu);
            BinaryHelper.Write(writer, this.aaiv);
            BinaryHelper.Write(writer, this.aaiw);
            BinaryHelper.Write(writer, this.aaix);
            BinaryHelper.Write(writer, this.aaiy);
            BinaryHelper.Write(writer, this.aaiz);
            BinaryHelper.Write(writer, this.aaja);
            BinaryHelper.Write(writer, this.aajb);
            BinaryHelper.Write(writer, this.aajc);
            BinaryHelper.Write(writer, this.aajd);
            BinaryHelper.Write(writer, this.aaje);
            BinaryHelper.Write(writer, this.aajf);
            BinaryHelper.Write(writer, this.aajg);
            BinaryHelper.Write(writer, this.aajh);
            BinaryHelper.Write(writer, this.aaji);
            BinaryHelper.Write(writer, this.aajj);
            BinaryHelper.Write(writer, this.aajk);
            BinaryHelper.Write(writer, this.aajl);
            BinaryHelper.Write(writer, this.aajm);
            BinaryHelper.Write(writer, this.aajn);
            BinaryHelper.Write(writer, this.aajo);
            BinaryHelper.Write(writer, this.aajp);
            BinaryHelper.Write(writer, this.aajq);
            BinaryHelper.Write(writer, this.aajr);
        }

        /// <summary>
        /// Reads 56 values when zyg is at least 268. Such a record also passes the 217 and 257
        /// tests, so this block comes after both of them.
        /// </summary>
        private void ReadVersion268Block(BinaryReader reader)
        {
            // aajs follows aajr, the last value of the 257 block.
            this.aajs = BinaryHelper.ReadLong(reader);
            this.aajt = BinaryHelper.ReadLong(reader);
            this.aaju = BinaryHelper.ReadLong(reader);
            this.aajv = BinaryHelper.ReadLong(reader);
            this.aajw = BinaryHelper.ReadLong(reader);
            this.aajx = BinaryHelper.ReadLong(reader);
            this.aajy = BinaryHelper.ReadLong(reader);
            this.aajz = BinaryHelper.ReadLong(reader);
            this.aaka = BinaryHelper.ReadLong(reader);
            this.aakb = BinaryHelper.ReadLong(reader);
            this.aakc = BinaryHelper.ReadLong(reader);
            this.aakd = BinaryHelper.ReadLong(reader);
            this.aake = BinaryHelper.ReadLong(reader);
            this.aakf = BinaryHelper.ReadLong(reader);
            this.aakg = BinaryHelper.ReadLong(reader);
            this.aakh = BinaryHelper.ReadLong(reader);
            this.aaki = BinaryHelper.ReadLong(reader);
            this.aakj = BinaryHelper.ReadLong(reader);
            this.aakk = BinaryHelper.ReadLong(reader);
            this.aakl = BinaryHelper.ReadLong(reader);
            this.aakm = BinaryHelper.ReadLong(reader);
            this.aakn = BinaryHelper.ReadLong(reader);
            this.aako = BinaryHelper.ReadLong(reader);
            this.aakp = BinaryHelper.ReadLong(reader);
            this.aakq = BinaryHelper.ReadLong(reader);
            this.aakr = BinaryHelper.ReadLong(reader);
            this.aaks = BinaryHelper.ReadLong(reader);
            this.aakt = BinaryHelper.ReadLong(reader);
            this.aaku = BinaryHelper.ReadLong(reader);
            this.aakv = BinaryHelper.ReadLong(reader);
            this.aakw = BinaryHelper.ReadLong(reader);
            this.aakx = BinaryHelper.ReadLong(reader);
            this.aaky = BinaryHelper.ReadLong(reader);
            this.aakz = BinaryHelper.ReadLong(reader);
            this.aala = BinaryHelper.ReadLong(reader);
            this.aalb = BinaryHelper.ReadLong(reader);
            this.aalc = BinaryHelper.ReadLong(reader);
            this.aald = BinaryHelper.ReadLong(reader);
            this.aale = BinaryHelper.ReadLong(reader);
            this.aalf = BinaryHelper.ReadLong(reader);
            this.aalg = BinaryHelper.ReadLong(reader);
            this.aalh = BinaryHelper.ReadLong(reader);
            this.aali = BinaryHelper.ReadLong(reader);
            this.aalj = BinaryHelper.ReadLong(reader);
            this.aalk = BinaryHelper.ReadLong(reader);
            this.aall = BinaryHelper.ReadLong(reader);
            this.aalm = BinaryHelper.ReadLong(reader);
            this.aaln = BinaryHelper.ReadLong(reader);
            this.aalo = BinaryHelper.ReadLong(reader);
            this.aalp = BinaryHelper.ReadLong(reader);
            this.aalq = BinaryHelper.ReadLong(reader);
            this.aalr = BinaryHelper.ReadLong(reader);
            this.aals = BinaryHelper.ReadLong(reader);
            this.aalt = BinaryHelper.ReadLong(reader);
            this.aalu = BinaryHelper.ReadLong(reader);
            this.aalv = BinaryHelper.ReadLong(reader);
        }

        /// <summary>
        /// Writes the 56 fields of the 268 block back in read order. AdjustOffsets changes none of
        /// the values in this block or the other version blocks.
        /// </summary>
        private void WriteVersion268Block(BinaryWriter writer)
        {
            BinaryHelper.Write(writer, this.aajs);
            BinaryHelper.Write(writer, this.aajt);
            BinaryHelper.Write(writer, this.aaju);
            BinaryHelper.Write(writer, this.aajv);
            BinaryHelper.Write(writer, this.aajw);
            BinaryHelper.Write(writer, this.aajx);
            BinaryHelper.Write(writer, this.aajy);
            BinaryHelper.Write(writer, this.aajz);
            BinaryHelper.Write(writer, this.aaka);
            BinaryHelper.Write(writer, this.aakb);
            BinaryHelper.Write(writer, this.aakc);
            BinaryHelper.Write(writer, this.aakd);
            BinaryHelper.Write(writer, this.aake);
            BinaryHelper.Write(writer, this.aakf);
            BinaryHelper.Write(writer, this.aakg);
            BinaryHelper.Write(writer, this.aakh);
            BinaryHelper.Write(writer, this.aaki);
            BinaryHelper.Write(writer, this.aakj);
            BinaryHelper.Write(writer, this.aakk);
            BinaryHelper.Write(writer, this.aakl);
            BinaryHelper.Write(writer, this.aakm);
            BinaryHelper.Write(writer, this.aakn);
            BinaryHelper.Write(writer, this.aako);
            BinaryHelper.Write(writer, this.aakp);
            BinaryHelper.Write(writer, this.aakq);
            BinaryHelper.Write(writer, this.aakr);
            BinaryHelper.Write(writer, this.aaks);
            BinaryHelper.Write(writer, this.aakt);
            BinaryHelper.Write(writer, this.aaku);
            BinaryHelper.Write(writer, this.aakv);
            BinaryHelper.Write(writer, this.aakw);
            BinaryHelper.Write(writer, this.aakx);
            BinaryHelper.Write(writer, this.aaky);
            BinaryHelper.Write(writer, this.aakz);
            BinaryHelper.Write(writer, this.aala);
            BinaryHelper.Write(writer, this.aalb);
            BinaryHelper.Write(writer, this.aalc);
            BinaryHelper.Write(writer, this.aald);
            BinaryHelper.Write(writer, this.aale);
            BinaryHelper.Write(writer, this.aalf);
            BinaryHelper.Write(writer, this.aalg);
            BinaryHelper.Write(writer, this.aalh);
            BinaryHelper.Write(writer, this.aali);
            BinaryHelper.Write(writer, this.aalj);
            BinaryHelper.Write(writer, this.aalk);
            BinaryHelper.Write(writer, this.aall);
            BinaryHelper.Write(writer, this.aalm);
            BinaryHelper.Write(writer, this.aaln);
            BinaryHelper.Write(writer, this.aalo);
            BinaryHelper.Write(writer, this.aalp);
            BinaryHelper.Write(writer, this.aalq);
            BinaryHelper.Write(writer, this.aalr);
            BinaryHelper.Write(writer, this.aals);
            BinaryHelper.Write(writer, this.aalt);
            BinaryHelper.Write(writer, this.aalu);
            BinaryHelper.Write(writer, this.aalv);
        }

        /// <summary>
        /// Reads the final section as one 152-byte (0x98) raw array when zyg is at least 274. Its
        /// contents are kept as opaque bytes and never parsed.
        /// </summary>
        private void ReadVersion274Block(BinaryReader reader)
        {
            // As with the other raw arrays, the result is shorter than 152 bytes if the stream
            // ends first, and that shorter length is what gets written back.
            this.aalw = reader.ReadBytes(0x98);
        }

        /// <summary>
        /// Writes aalw at its current length. If zyg is raised to 274 or more on a record read at a
        /// lower value, aalw must be given an array first, because BinaryWriter.Write throws on
        /// null.
        /// </summary>
        private void WriteVersion274Block(BinaryWriter writer)
        {
            writer.Write(this.aalw);
        }

        /// <summary>
        /// Fills the record in one forward pass with no seeking. Each step starts where the
        /// previous one stopped, so the order of these calls is the byte layout. Reading ends after
        /// the highest block whose threshold zyg meets, and nothing checks whether more bytes
        /// remain in the stream.
        /// </summary>
        protected override void Read(BinaryReader reader)
        {
            // ReadHeader has to come first because it sets zyg, which controls the four tests at
            // the end of this method.
            this.ReadHeader(reader);
            // zyq, zyt and zzf are lone words read between the helper blocks. Write emits them at
            // the same three points.
            this.zyq = BinaryHelper.ReadWord(reader);
            this.ReadHeaderTail(reader);
            this.zyt = BinaryHelper.ReadWord(reader);
            this.ReadCounters(reader);
            this.zzf = BinaryHelper.ReadWord(reader);
            // The main block is read before any version test because it is present for every zyg
            // value.
            this.ReadMainBlock(reader);
            // The four tests are separate ifs with rising thresholds, so they act as cumulative
            // tiers. zyg = 260 reads the 217 and 257 blocks and skips 268 and 274; zyg = 300 reads
            // all four; zyg = 100 reads none. The tests must stay in ascending order to match the
            // stream.
            if (this.zyg >= 217)
            {
                this.ReadVersion217Block(reader);
            }
            if (this.zyg >= 257)
            {
                this.ReadVersion257Block(reader);
            }
            if (this.zyg >= 268)
            {
                this.ReadVersion268Block(reader);
            }
            if (this.zyg >= 274)
            {
                // With zyg at 274 or more, the 152-byte raw block is the last thing read.
                this.ReadVersion274Block(reader);
            }
        }

        /// <summary>
        /// Writes the record in the same step order as Read. The version blocks are chosen from zyg
        /// as it is now. A record read with zyg = 260 and then set to 268 gains a 56-field block
        /// built from fields that Read never filled. Lowering zyg drops blocks that were read.
        /// </summary>
        protected override void Write(BinaryWriter writer)
        {
            // WriteHeader writes zyk as it is now, including any change made through IsBit9Set,
            // and writes zyg, the value the tests below use.
            this.WriteHeader(writer);
            BinaryHelper.Write(writer, this.zyq);
            this.WriteHeaderTail(writer);
            BinaryHelper.Write(writer, this.zyt);
            this.WriteCounters(writer);
            BinaryHelper.Write(writer, this.zzf);
            // WriteMainBlock writes the 44 fields that AdjustOffsets may have shifted. A shift
            // made after this call is not in the output.
            this.WriteMainBlock(writer);
            // These tests must use the same thresholds in the same order as Read. Otherwise a
            // written record would not read back into the same fields.
            if (this.zyg >= 217)
            {
                this.WriteVersion217Block(writer);
            }
            if (this.zyg >= 257)
            {
                this.WriteVersion257Block(writer);
            }
            if (this.zyg >= 268)
            {
                this.WriteVersion268Block(writer);
            }
            if (this.zyg >= 274)
            {
                // When zyg is at least 274 the output ends with aalw, written at whatever length
                // it holds.
                this.WriteVersion274Block(writer);
            }
        }

        /// <summary>
        /// Adds delta to each of 44 main-block fields whose value is strictly greater than position
        /// and leaves the rest unchanged. With position = 1000 and delta = 16, a field holding 1200
        /// becomes 1216, one holding 1000 stays 1000, and one holding 0 stays 0. A negative delta
        /// moves qualifying values down in the same way. Only the in-memory fields change, and the
        /// output changes on the next Write.
        /// </summary>
        public void AdjustOffsets(long position, long delta)
        {
            // Each call reads and changes only its own field, so the order of this list does not
            // affect the result. Covering another field means adding one more line that passes
            // that field by ref.
            ShiftIfAfter(ref this.aaag, position, delta);
            ShiftIfAfter(ref this.aadc, position, delta);
            ShiftIfAfter(ref this.aaas, position, delta);
            ShiftIfAfter(ref this.aacy, position, delta);
            ShiftIfAfter(ref this.aaaq, position, delta);
            ShiftIfAfter(ref this.aaao, position, delta);
            ShiftIfAfter(ref this.aadu, position, delta);
            ShiftIfAfter(ref this.aaau, position, delta);
            ShiftIfAfter(ref this.aaam, position, delta);
            ShiftIfAfter(ref this.aadq, position, delta);
            ShiftIfAfter(ref this.aafu, position, delta);
            ShiftIfAfter(ref this.aacm, position, delta);
            ShiftIfAfter(ref this.aaco, position, delta);
            ShiftIfAfter(ref this.aaay, position, delta);
            ShiftIfAfter(ref this.aaba, position, delta);
            ShiftIfAfter(ref this.aadm, position, delta);
            ShiftIfAfter(ref this.aack, position, delta);
            ShiftIfAfter(ref this.aaci, position, delta);
            ShiftIfAfter(ref this.aacc, position, delta);
            ShiftIfAfter(ref this.aaaw, position, delta);
            ShiftIfAfter(ref this.aaeo, position, delta);
            ShiftIfAfter(ref this.aaea, position, delta);
            ShiftIfAfter(ref this.aadk, position, delta);
            ShiftIfAfter(ref this.aaey, position, delta);
            ShiftIfAfter(ref this.aafs, position, delta);
            ShiftIfAfter(ref this.aadi, position, delta);
            ShiftIfAfter(ref this.aadg, position, delta);
            ShiftIfAfter(ref this.aaeu, position, delta);
            ShiftIfAfter(ref this.aagg, position, delta);
            ShiftIfAfter(ref this.aabc, position, delta);
            ShiftIfAfter(ref this.aaeq, position, delta);
            ShiftIfAfter(ref this.aadw, position, delta);
            ShiftIfAfter(ref this.aabi, position, delta);
            ShiftIfAfter(ref this.aabm, position, delta);
            ShiftIfAfter(ref this.aabk, position, delta);
            ShiftIfAfter(ref this.aabg, position, delta);
            ShiftIfAfter(ref this.aabo, position, delta);
            ShiftIfAfter(ref this.aabu, position, delta);
            ShiftIfAfter(ref this.aacq, position, delta);
            ShiftIfAfter(ref this.aade, position, delta);
            ShiftIfAfter(ref this.aaak, position, delta);
            ShiftIfAfter(ref this.aabq, position, delta);
            ShiftIfAfter(ref this.aabs, position, delta);
            ShiftIfAfter(ref this.aabe, position, delta);
        }

        /// <summary>
        /// Works on the caller's field directly through ref, which is why each argument must be a
        /// long field or variable and not a property. The test is strict: a value equal to position
        /// is treated as lying before it and is not moved.
        /// </summary>
        private static void ShiftIfAfter(ref long offset, long position, long delta)
        {
            if (offset > position)
            {
                // No range check is made. A negative delta larger than offset minus position moves
                // a value to or below position; for example, offset 1010 with position 1000 and
                // delta -20 gives 990.
                offset += delta;
            }
        }
    }
}
