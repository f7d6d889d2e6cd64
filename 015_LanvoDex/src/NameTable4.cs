/*
 * Holds a font's naming records in two indexes and moves them between binary table bytes and
 * memory. ReadTable parses the header and fixed-size records, reads each string from the storage
 * area and files it through read. read keeps one record per name, platform, encoding and language
 * key in NameRecordIndex and also appends it to a per-NameId list. GetName and GetLocalizedNames
 * answer from that list, and the setters add records through the same path. WriteTable, when hsc()
 * is true, fills in missing core names and serializes header, records and strings from the index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class NameTable4 : FontTable2
{
    public enum MacPlatformSpecificID : int
    {
        Roman = 0, Japanese, Traditional_Chinese, Korean, Arabic,
        Hebrew, Greek, Russian, RSymbol, Devanagari,
        Gurmukhi, Gujarati, Oriya, Bengali, Tamil,
        Telugu, Kannada, Malayalam, Sinhalese, Burmese,
        Khmer, Thai, Laotian, Georgian, Armenian,
        Simplified_Chinese, Tibetan, Mongolian, Geez, Slavic,
        Vietnamese, Sindhi, Uninterpreted
    };
    /// <summary>
    /// Values run consecutively from 0 to Esperanto at 94, then resume at 128 with Welsh, so 95 to
    /// 127 have no member.
    /// </summary>
    public enum MacLanguageID : int
    {
        English = 0, French, German, Italian, Dutch,
        Swedish, Spanish, Danish, Portuguese, Norwegian,
        Hebrew, Japanese, Arabic, Finnish, Greek,
        Icelandic, Maltese, Turkish, Croatian, Chinese_traditional,
        Urdu, Hindi, Thai, Korean, Lithuanian,
        Polish, Hungarian, Estonian, Latvian, Sami,
        Faroese, Farsi_Persian, Russian, Chinese_simplified, Flemish,
        Irish_Gaelic, Albanian, Romanian, Czech, Slovak,
        Slovenian, Yiddish, Serbian, Macedonian, Bulgarian,
        Ukrainian, Byelorussian, Uzbek, Kazakh, Azerbaijani_Cyrillic_script,
        Azerbaijani_Arabic_script, Armenian, Georgian, Moldavian, Kirghiz,
        Tajiki, Turkmen, Mongolian_Mongolian_script, Mongolian_Cyrillic_script, Pashto,
        Kurdish, Kashmiri, Sindhi, Tibetan, Nepali,
        Sanskrit, Marathi, Bengali, Assamese, Gujarati,
        Punjabi, Oriya, Malayalam, Kannada, Tamil,
        Telugu, Sinhalese, Burmese, Khmer, Lao,
        Vietnamese, Indonesian, Tagalog, Malay_Roman_script, Malay_Arabic_script,
        Amharic, Tigrinya, Galla, Somali, Swahili,
        Kinyarwanda_Ruanda, Rundi, Nyanja_Chewa, Malagasy, Esperanto,
        Welsh = 128, Basque, Catalan, Latin, Quechua,
        Guarani, Aymara, Tatar, Uighur, Dzongkha,
        Javanese_Roman_script, Sundanese_Roman_script, Galician, Afrikaans, Breton,
        Inuktitut, Scottish_Gaelic, Manx_Gaelic, Irish_Gaelic_with_dot_above, Tongan,
        Greek_polytonic, Greenlandic, Azerbaijani_Roman_script
    };
    public enum MSPlatformSpecificID : int
    {
        Symbol = 0, Unicode_BMP_UCS2, ShiftJIS, PRC, Big5,
        Wansung, Johab, Reserved1, Reserved2, Reserved3,
        Unicode_UCS4
    };
    /// <summary>
    /// GetName prefers records with the first two codes; SetMicrosoftName writes 1033, which equals
    /// English_American (0x0409).
    /// </summary>
    public enum MSLanguageID : int
    {
        English_American = 0x0409,
        English_British = 0x0809,
        English_Australian = 0x0C09,
        English_Canadian = 0x1009,
        English_NewZealand = 0x1409
    };

    /// <summary>
    /// No member has the value 15, so the values jump from 14 to 16.
    /// </summary>
    public enum NameID : ushort
    {
        CopyrightNotice = 0,
        FontFamily = 1,
        FontSubfamily = 2,
        UniqueFontID = 3,
        FullName = 4,
        Version = 5,
        PostScriptName = 6,
        TrademarkNotice = 7,
        ManufacturerName = 8,
        DesignerName = 9,
        Description = 10,
        URLVendor = 11,
        URLDesigner = 12,
        LicenseDescription = 13,
        LicenseInfoUrl = 14,
        PreferredFamily = 16,
        PreferredSubfamily = 17,
        CompatibleFull = 18,
        SampleText = 19
    };
    public enum PlatformIDEnum : int
    {
        AppleUnicode = 0,
        Macintosh,
        ISO,
        Microsoft
    };
    public enum UnicodePlatformSpecificID : int
    {
        Default = 0,
        Version1_1,
        ISO10646_1993,
        Unicode2_0
    };

    /// <summary>
    /// Holds at most one record per combination of the four IDs. InsertRecord uses Hashtable.Add,
    /// which throws on an existing key, so callers check ContainsRecord first, as read does.
    /// </summary>
    private class NameRecordIndex : Hashtable
    {
        public void InsertRecord(NameRecord record)
        {
            string text;
            text = BuildKey(record);
            this.Add(text, record);
        }

        public bool ContainsRecord(NameRecord record)
        {
            string text;
            text = BuildKey(record);
            return this.ContainsKey(text);
        }

        public void RemoveRecord(NameRecord record)
        {
            string text;
            text = BuildKey(record);
            this.Remove(text);
        }

        /// <summary>
        /// For NameId 1, PlatformId 3, EncodingId 1 and LanguageId 1033 the key is "1_3_1_1033";
        /// the field order only has to match across the three callers.
        /// </summary>
        private string BuildKey(NameRecord record)
        {
            string str;
            str = string.Format("{0}_{1}_{2}_{3}", new object[]{record.NameId, record.PlatformId, record.EncodingId, record.LanguageId});
            return str;
        }

    }

    public const String NameTableTag = "name";
    public const String NameTableAltTag = "name";
    NameRecordIndex records;
    /// <summary>
    /// Keys are boxed ushort NameIds and values are ArrayLists in insertion order. Lookups cast to
    /// ushort because a boxed int of the same number would not match the key.
    /// </summary>
    Hashtable recordsByNameId;
    byte[] tableData;

    /// <summary>
    /// Starts with both indexes empty, for a table filled through the setters.
    /// </summary>
    public NameTable4(GraphicsState2 state) : base(state)
    {
        this.records = new NameRecordIndex();
        this.recordsByNameId = new Hashtable();
    }

    /// <summary>
    /// Saves the shared stream's position, copies tableLength bytes from tableOffset and restores
    /// the position, so the caller's place is unchanged. records stays null until ReadTable creates
    /// it, so ReadTable must run before the setters or WriteTable's rebuild.
    /// </summary>
    public NameTable4(DocumentStream stream, uint checkSum, uint tableOffset, uint tableLength)
        : base(stream, checkSum, tableOffset, tableLength)
    {
        this.recordsByNameId = new Hashtable();
        this.tableData = new byte[hsf()];
        long offset = stream.rxu().abei().__nd4735e3a265e16eee03f5971().Position;
        stream.rxu().abei().__nd4735e3a265e16eee03f5971().Position = tableOffset;
        stream.rxu().abei().__nd4735e3a265e16eee03f5971().Read(tableData, 0, (int)tableLength);
        stream.rxu().abei().__nd4735e3a265e16eee03f5971().Position = offset;

    }

    /// <summary>
    /// Copies hsf() bytes from hse() into tableData, then seeks back to hse() and parses the same
    /// bytes.
    /// </summary>
    internal override void ReadTable(ByteReader reader)
    {
        this.tableData = new byte[hsf()];
        reader.hsq(hse());
        reader.hst((int)hsf()).CopyTo(this.tableData, 0);

        reader.hsq(hse());
        ushort num;
        int length;
        int stringOffset;
        int i;
        ushort num3;
        long num4;
        string text;
        NameRecord record;

        // The first ushort, the format field, is discarded. The next two give the record count and
        // the storage offset relative to the table start.
        reader.htc();
        num = reader.htc();
        this.records = new NameRecordIndex();
        num3 = reader.htc();
        // Each record is six ushorts, 12 bytes, so every iteration begins at the next record
        // header.
        for (i = 0; i < num; i++)
        {
            record = new NameRecord();
            record.PlatformId = reader.htc();
            record.EncodingId = reader.htc();
            record.LanguageId = reader.htc();
            record.NameId = reader.htc();
            length = reader.htc();
            stringOffset = reader.htc();
            // The platform branches only choose the second argument passed to reader.hsq for this
            // record's string.
            text = "";
            if (record.PlatformId == (int)PlatformIDEnum.AppleUnicode)
            {
                text = "";
            }
            else if (record.PlatformId == (int)PlatformIDEnum.Macintosh)
            {
            }
            else if (record.PlatformId == (int)PlatformIDEnum.Microsoft)
            {
                text = "";
            }
            else if (record.PlatformId == (int)PlatformIDEnum.ISO)
            {
                if (record.EncodingId == 0)
                {
                    text = "";
                }
                else if (record.EncodingId == 1)
                {
                    text = "";
                }
                else if (record.EncodingId == 2)
                {
                    text = "";
                }
            }
            else
            {
                // An unrecognized platform is reported and skipped. Its 12 header bytes are
                // already consumed, so the loop stays aligned.
                Diagnostics2.khw(string.Format("", record.PlatformId));
                continue;
            }
            // Strings sit at table start plus storage offset plus record offset. For example,
            // hse() 500, storage 150 and offset 20 give 670. The hsn() value is passed back to hsq
            // afterwards to return to the record list.
            num4 = reader.hsn();
            reader.hsq((hse() + num3) + stringOffset);
            record.Value = reader.hsq(length, text, true);
            // Passing true lets a later record with the same four IDs replace the earlier one in
            // the index.
            read(record, true);
            reader.hsq(num4);
        }
        base.hsd(reader);
    }

    /// <summary>
    /// Returns the result of base.hsd when hsc() is false; otherwise rebuilds the table from the
    /// index.
    /// </summary>
    internal override void WriteTable(out byte[] data, out uint checkSum, out uint length)
    {
        if (!hsc())
        {
            base.hsd(out data, out checkSum, out length);
            return;
        }
        MemoryStream l_ms;
        using (l_ms = new MemoryStream())
        {
            using (BinaryStreamWriter l_rw = new BinaryStreamWriter(l_ms, true))
            {
                String l_uid;

                int l_offset = 0;
                NameRecord record;
                short num5;

                // The identifier comes from FullName, then FontFamily. A new GUID string is used
                // only when neither has a record.
                l_uid = GetName(NameID.FullName);
                if (l_uid == null)
                {
                    l_uid = GetName(NameID.FontFamily);
                }
                if (l_uid == null)
                {
                    l_uid = Guid.NewGuid().ToString();
                }

                // With replace false, these calls add only names whose key is missing and keep
                // existing values. Afterwards each core name has at least one Macintosh and one
                // Microsoft record.
                SetMacintoshName((ushort)NameID.FontFamily, l_uid, false);
                SetMacintoshName((ushort)NameID.FontSubfamily, "Version 1.000", false);
                SetMacintoshName((ushort)NameID.UniqueFontID, l_uid, false);
                SetMacintoshName((ushort)NameID.FullName, l_uid, false);
                SetMacintoshName((ushort)NameID.Version, "Version 1.000", false);
                SetMacintoshName((ushort)NameID.PostScriptName, l_uid, false);

                this.SetMicrosoftName((ushort)NameID.FontFamily, l_uid, false);
                this.SetMicrosoftName((ushort)NameID.FontSubfamily, "Version 1.000", false);
                this.SetMicrosoftName((ushort)NameID.UniqueFontID, l_uid, false);
                this.SetMicrosoftName((ushort)NameID.FullName, l_uid, false);
                this.SetMicrosoftName((ushort)NameID.Version, "Version 1.000", false);
                this.SetMicrosoftName((ushort)NameID.PostScriptName, l_uid, false);

                l_offset = 0;

                // The header is 6 bytes and each record 12, so strings start at 12 * count + 6; 12
                // records give 150. The ushort casts wrap silently past 65535.
                num5 = (short)0xc;
                ushort num6 = (ushort)(6);

                l_rw.WriteUInt16((ushort)0);
                l_rw.WriteUInt16((ushort)this.records.Count);
                l_rw.WriteUInt16((ushort)((num5 * this.records.Count) + num6));

                // Both loops enumerate the same unmodified Hashtable, so keys come in the same
                // order and each offset matches where its string lands.
                foreach (string sstr in this.records.Keys)
                {
                    record = (NameRecord)this.records[sstr];
                    l_rw.WriteUInt16(record.PlatformId);
                    l_rw.WriteUInt16(record.EncodingId);
                    l_rw.WriteUInt16(record.LanguageId);
                    l_rw.WriteUInt16(record.NameId);
                    // Microsoft records count two bytes per character and others one. "Arial" gets
                    // length 10 on Microsoft and 5 elsewhere, and the offsets run 0, 10, 15 in key
                    // order.
                    if (record.PlatformId == (int)PlatformIDEnum.Microsoft)
                    {
                        l_rw.WriteUInt16((ushort)(record.Value.Length * 2));
                        l_rw.WriteUInt16((ushort)l_offset);
                        l_offset += record.Value.Length * 2;
                    }
                    else
                    {
                        l_rw.WriteUInt16((ushort)record.Value.Length);
                        l_rw.WriteUInt16((ushort)l_offset);
                        l_offset += record.Value.Length;
                    }
                }

                foreach (string l_key in this.records.Keys)
                {
                    record = (NameRecord)this.records[l_key];
                    if (record.PlatformId == (int)PlatformIDEnum.Microsoft)
                    {
                        l_rw.Write(record.Value, "");
                    }
                    else if (record.PlatformId == (int)PlatformIDEnum.Macintosh)
                    {
                        l_rw.Write(record.Value, "");
                    }
                }

                hsd(l_rw, l_ms, out data, out checkSum, out length);


            }
        }
    }

    /// <summary>
    /// Platform 3 (Microsoft), encoding 1 (Unicode_BMP_UCS2) and language 1033. replace decides
    /// whether an existing key is overwritten.
    /// </summary>
    private void SetMicrosoftName(int nameId, string value, bool replace)
    {
        AddName(1033, nameId, 3, 1, value, replace);
    }

    /// <summary>
    /// Platform 1 (Macintosh), encoding 0 (Roman) and language 0 (English), per the enums above.
    /// </summary>
    private void SetMacintoshName(int nameId, string value, bool replace)
    {
        AddName(0, nameId, 1, 0, value, replace);
    }

    private void AddName(int languageId, int nameId, int platformId, int encodingId, string value, bool replace)
    {
        NameRecord record;
        record = new NameRecord();
        record.LanguageId = (ushort)languageId;
        record.NameId = (ushort)nameId;
        record.PlatformId = (ushort)platformId;
        record.EncodingId = (ushort)encodingId;
        record.Value = value;
        read(record, replace);
    }

    /// <summary>
    /// Discards every record, then stores family, full and PostScript names for both platforms, six
    /// records in all. Spaces are removed for PostScript, so "My Font" becomes "MyFont".
    /// </summary>
    internal void SetFontName(string fontName)
    {
        this.records.Clear();
        this.recordsByNameId.Clear();
        SetName(NameID.FontFamily, fontName);
        SetName(NameID.FullName, fontName);
        SetName(NameID.PostScriptName, fontName.Replace(" ", ""));
        base.hsd(true);
    }

    /// <summary>
    /// A new key is inserted; an existing key is swapped only when replace is true. Every call also
    /// appends to the per-NameId list that the getters search.
    /// </summary>
    private void read(NameRecord record, bool replace)
    {
        if (!this.records.ContainsRecord(record))
        {
            this.records.InsertRecord(record);
        }
        else if (replace)
        {
            this.records.RemoveRecord(record);
            this.records.InsertRecord(record);
        }
        if (!this.recordsByNameId.ContainsKey(record.NameId))
        {
            this.recordsByNameId.Add(record.NameId, new ArrayList());

        }
        ((ArrayList)this.recordsByNameId[record.NameId]).Add(record);
    }

    /// <summary>
    /// Returns null when no record has this NameId. Otherwise the map holds values from records on
    /// the ParserOptions.kif().kig() platform, keyed by language, and may be empty.
    /// </summary>
    public LanguageMap GetLocalizedNames(NameID nameId)
    {
        LanguageMap l_label;

        if (!this.recordsByNameId.ContainsKey((ushort)nameId))
        {
            return null;
        }
        l_label = new LanguageMap();
        ArrayList list;
        list = (ArrayList)this.recordsByNameId[(ushort)nameId];
        foreach (NameRecord item in list)
        {

            if (item.PlatformId == ParserOptions.kif().kig())
            {
                l_label.Register(item.Value, (LanguageMap.LanguageID)item.LanguageId);
            }
        }
        return l_label;

    }

    public void SetName(NameID nameId, string value)
    {
        this.SetMicrosoftName((ushort)nameId, value, true);
        this.SetMacintoshName((ushort)nameId, value, true);
    }

    /// <summary>
    /// Returns null for an absent NameId. Otherwise it returns the first record in insertion order
    /// on the kig() platform with language 0x0409 or 0x0809. Failing that, it returns the first
    /// stored record whatever its platform; read only creates a list when adding to it, so it is
    /// never empty.
    /// </summary>
    public string GetName(NameID nameId)
    {
        ArrayList list;

        if (!this.recordsByNameId.ContainsKey((ushort)nameId))
        {
            return (null);
        }
        list = (ArrayList)this.recordsByNameId[(ushort)nameId];
        foreach (NameRecord nameRecord in list)
        {
            if (nameRecord.PlatformId == ParserOptions.kif().kig()
                && (nameRecord.LanguageId == (ushort)MSLanguageID.English_American
                    || nameRecord.LanguageId == (ushort)MSLanguageID.English_British))
            {
                return nameRecord.Value;
            }
        }
        return ((NameRecord)list[0]).Value;

    }

    //Nested Types

    private class NameRecord
    {
        /// <summary>
        /// These four IDs are read in platform, encoding, language, name order and written back in
        /// that order.
        /// </summary>
        public ushort PlatformId;
        public ushort EncodingId;
        public ushort LanguageId;
        public ushort NameId;
        public string Value;

    }
}
