/*
 * Reads, holds and rebuilds the font's naming table, a list of strings each tagged with platform,
 * encoding, language and name ids. Read2 parses the binary header and records, decodes each string
 * from the storage area, and passes it to AddRecord. AddRecord files each record into two maps
 * kept side by side: one keyed by the full id combination, one grouping records by name id.
 * GetName, GetLocalizedNames and SetName query or change those maps, and SetFontName replaces them
 * all and marks the table complete. GetTableData then serializes the records into a fresh table,
 * filling name ids 1 to 6 for Macintosh and Microsoft where absent; an incomplete table is handed
 * to the base class instead.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Table 'name' -- The Naming Table. The 'name' table allows multilingual strings to be associated with the font.
/// </summary>
internal class NameTable4 : FontTable3
{
    #region Fields

    #region Class NameRecord

    /// <summary>
    /// One entry of the table: four identifying ids and the decoded string.
    /// </summary>
    private class NameRecord
    {
        public ushort PlatformId;
        public ushort EncodingId;
        public ushort LanguageId;
        public ushort NameId;

        public string Value;
    }

    /// <summary>
    /// Hashtable holding at most one record per id combination; Hashtable.Add throws when the key
    /// already exists, so callers check ContainsRecord first, as AddRecord does.
    /// </summary>
    private class NameRecordSet : Hashtable
    {
        public void AppendRecord(NameRecord record)
        {
            string key = GetKey(record);
            Add(key, record);
        }

        public bool ContainsRecord(NameRecord record)
        {
            string key = GetKey(record);
            return ContainsKey(key);
        }

        public void RemoveRecord(NameRecord record)
        {
            string key = GetKey(record);
            Remove(key);
        }

        private string GetKey(NameRecord record)
        {
            // Passes the four ids, name id first, to a format string obtained at run time; two
            // records count as duplicates when their formatted keys are equal.
            return string.Format(PdfNamedAction.DecryptString("", 14), new object[] { record.NameId, record.PlatformId, record.EncodingId, record.LanguageId });
        }
    }
    
    #endregion

    /// <summary>
    /// Records keyed by their full id combination; this is the set GetTableData writes out.
    /// </summary>
    private NameRecordSet records;

    /// <summary>
    /// Maps a boxed ushort name id to an ArrayList of records in the order AddRecord saw them;
    /// lookups must box a ushort, since a boxed int never equals a boxed ushort.
    /// </summary>
    private Hashtable recordsById;

    /// <summary>
    /// Copy of the table bytes as found in the source; Read2 and the ChainLink constructor fill it.
    /// </summary>
    private byte[] rawData;

    /// <summary>
    /// Four-character tag under which this table is found.
    /// </summary>
    public const string TagName = "name";
    public const string TagNameAlias = "name";

    #region Enums

    #region Class NameIDCodes

    /// <summary>
    /// Numbered 0 to 3 in order, matching the platform ids tested in Read2 and GetTableData: 1 is
    /// Macintosh, 3 is Microsoft.
    /// </summary>
    public enum PlatformIDEnum
    {
        AppleUnicode,
        Macintosh,
        ISO,
        Microsoft,
    }


    public enum UnicodePlatformSpecificID
    {
        Default,
        Version1_1,
        ISO10646_1993,
        Unicode2_0
    }


    public enum MacPlatformSpecificID
    {
        Roman,
        Japanese,
        Traditional_Chinese,
        Korean,
        Arabic,
        Hebrew,
        Greek,
        Russian,
        RSymbol,
        Devanagari,
        Gurmukhi,
        Gujarati,
        Oriya,
        Bengali,
        Tamil,
        Telugu,
        Kannada,
        Malayalam,
        Sinhalese,
        Burmese,
        Khmer,
        Thai,
        Laotian,
        Georgian,
        Armenian,
        Simplified_Chinese,
        Tibetan,
        Mongolian,
        Geez,
        Slavic,
        Vietnamese,
        Sindhi,
        Uninterpreted
    }


    public enum MSPlatformSpecificID
    {
        Symbol,
        Unicode_BMP_UCS2,
        ShiftJIS,
        PRC,
        Big5,
        Wansung,
        Johab,
        Reserved1,
        Reserved2,
        Reserved3,
        Unicode_UCS4
    }

    /// <summary>
    /// Values 0 to 14 run in order; 15 is skipped, so PreferredFamily resumes at 16.
    /// </summary>
    public enum NameID : ushort
    {
        CopyrightNotice = 0,
        FontFamily,
        FontSubfamily,
        UniqueFontID,
        FullName,
        Version,
        PostScriptName,
        TrademarkNotice,
        ManufacturerName,
        DesignerName,
        Description,
        URLVendor,
        URLDesigner,
        LicenseDescription,
        LicenseInfoUrl,
        PreferredFamily = 16,
        PreferredSubfamily,
        CompatibleFull,
        SampleText
    }

    #endregion

    #region Class LanguageIDCodes

    /// <summary>
    /// Values run in order up to Esperanto and resume at 128 with Welsh.
    /// </summary>
    public enum MacLanguageID
    {
        English,
        French,
        German,
        Italian,
        Dutch,
        Swedish,
        Spanish,
        Danish,
        Portuguese,
        Norwegian,
        Hebrew,
        Japanese,
        Arabic,
        Finnish,
        Greek,
        Icelandic,
        Maltese,
        Turkish,
        Croatian,
        Chinese_traditional,
        Urdu,
        Hindi,
        Thai,
        Korean,
        Lithuanian,
        Polish,
        Hungarian,
        Estonian,
        Latvian,
        Sami,
        Faroese,
        Farsi_Persian,
        Russian,
        Chinese_simplified,
        Flemish,
        Irish_Gaelic,
        Albanian,
        Romanian,
        Czech,
        Slovak,
        Slovenian,
        Yiddish,
        Serbian,
        Macedonian,
        Bulgarian,
        Ukrainian,
        Byelorussian,
        Uzbek,
        Kazakh,
        Azerbaijani_Cyrillic_script,
        Azerbaijani_Arabic_script,
        Armenian,
        Georgian,
        Moldavian,
        Kirghiz,
        Tajiki,
        Turkmen,
        Mongolian_Mongolian_script,
        Mongolian_Cyrillic_script,
        Pashto,
        Kurdish,
        Kashmiri,
        Sindhi,
        Tibetan,
        Nepali,
        Sanskrit,
        Marathi,
        Bengali,
        Assamese,
        Gujarati,
        Punjabi,
        Oriya,
        Malayalam,
        Kannada,
        Tamil,
        Telugu,
        Sinhalese,
        Burmese,
        Khmer,
        Lao,
        Vietnamese,
        Indonesian,
        Tagalog,
        Malay_Roman_script,
        Malay_Arabic_script,
        Amharic,
        Tigrinya,
        Galla,
        Somali,
        Swahili,
        Kinyarwanda_Ruanda,
        Rundi,
        Nyanja_Chewa,
        Malagasy,
        Esperanto,
        Welsh = 128,
        Basque,
        Catalan,
        Latin,
        Quechua,
        Guarani,
        Aymara,
        Tatar,
        Uighur,
        Dzongkha,
        Javanese_Roman_script,
        Sundanese_Roman_script,
        Galician,
        Afrikaans,
        Breton,
        Inuktitut,
        Scottish_Gaelic,
        Manx_Gaelic,
        Irish_Gaelic_with_dot_above,
        Tongan,
        Greek_polytonic,
        Greenlandic,
        Azerbaijani_Roman_script
    }


    /// <summary>
    /// Only five English variants are named; GetName prefers American (0x0409) and British
    /// (0x0809), and AddMicrosoftName writes 1033, which is 0x0409.
    /// </summary>
    public enum MSLanguageID
    {
        English_American = 0x0409,
        English_British = 0x0809,
        English_Australian = 0x0C09,
        English_Canadian = 0x1009,
        English_NewZealand = 0x1409
    }

    #endregion

    #endregion
     
    #endregion

    #region ctors

    /// <summary>
    /// Starts an empty table for a font built in memory; rawData stays unset.
    /// </summary>
    public NameTable4(FontFile A_0) :
        base(A_0) 
    {
        records = new NameRecordSet();
        recordsById = new Hashtable();
    }

    /// <summary>
    /// Copies A_3 bytes starting at stream position A_2 into rawData, which is sized by Checksum,
    /// then puts the stream back where it was so a caller reading the source in sequence is not
    /// moved.
    /// </summary>
    public NameTable4(ChainLink A_0, uint A_1, uint A_2, uint A_3) :
        base(A_0, A_1, A_2, A_3) 
    {
        recordsById = new Hashtable();
        rawData = new byte[(long) Checksum];
        long _start_position = A_0.Node.Source().BaseStream().Position;
        A_0.Node.Source().BaseStream().Position = A_2;
        A_0.Node.Source().BaseStream().Read(rawData, 0, (int) A_3);
        A_0.Node.Source().BaseStream().Position = _start_position;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Parses the table starting at the position held in Length: first copies Checksum bytes into
    /// rawData, then seeks back to read the header (version, record count, storage offset) and the
    /// 12-byte records that follow.
    /// </summary>
    internal override void Read2(BigEndianReader A_0)
    {
        rawData = new byte[(long) Checksum];
        A_0.Seek((long) Length);
        A_0.ReadBytes((int) Checksum).CopyTo(rawData, 0);

        A_0.Seek((long) Length);
        ushort version = A_0.ReadUInt16();
        ushort count = A_0.ReadUInt16();
        records = new NameRecordSet();
        ushort storage_offset = A_0.ReadUInt16();
        // Each iteration reads all six ushorts before any skip, so the reader always sits on the
        // next record even when one is dropped.
        for (int i = 0; i < count; i++)
        {
            NameRecord record = new NameRecord();
            record.PlatformId = A_0.ReadUInt16();
            record.EncodingId = A_0.ReadUInt16();
            record.LanguageId = A_0.ReadUInt16();
            record.NameId = A_0.ReadUInt16();
            int length = A_0.ReadUInt16();
            int offset = A_0.ReadUInt16();
            // This default encoding is kept for platform 1 and for platform 2 with an encoding id
            // above 2.
            string encoding = PdfNamedAction.DecryptString("", 2);
            if (record.PlatformId == 0)
            {
                encoding = PdfNamedAction.DecryptString("", 2);
            }
            else if (record.PlatformId == 3)
            {
                encoding = PdfNamedAction.DecryptString("", 2);
            }
            else if (record.PlatformId == 2)
            {
                if (record.EncodingId == 0)
                    encoding = PdfNamedAction.DecryptString("", 2);
                else if (record.EncodingId == 1)
                    encoding = PdfNamedAction.DecryptString("", 2);
                else if (record.EncodingId == 2)
                    encoding = PdfNamedAction.DecryptString("", 2);
            }
            else if (record.PlatformId != 1)
            {
                // Platforms other than 0 to 3 are logged and left out of the table.
                ErrorLog.Write(string.Format(PdfNamedAction.DecryptString("", 2), record.PlatformId));
                continue;
            }

            // String bytes lie at table start + storage offset + record offset; with the table at
            // 1000, storage offset 294 and record offset 10, the string is read from 1304. The
            // position is saved and restored so the next record header is read in sequence.
            long pos = A_0.Position;
            A_0.Seek(Length + storage_offset + offset);
            record.Value = A_0.ReadEncodedStringTolerant(length, encoding, true);
            // With overwrite set, a later record with the same ids replaces the earlier one in
            // records, while recordsById keeps both.
            AddRecord(record, true);

            A_0.Seek(pos);
        }
        base.Read2(A_0);
    }


    /// <summary>
    /// Produces the bytes, checksum and length to write for this table: tables not marked complete
    /// go to the base class unchanged, complete ones are rebuilt from records.
    /// </summary>
    internal override void GetTableData(out byte[] data, out uint checksum, out uint length)
    {
        if (!IsComplete)
        {
            base.GetTableData(out data, out checksum, out length);
            return;
        }

        using (MemoryStream mem = new MemoryStream())
        {
            using (BigEndianWriter2 writer = new BigEndianWriter2(mem, true))
            {
                // Fallback order for the name used to fill gaps: full name, then family name, then
                // a new GUID string, so the rebuilt table never lacks ids 1 to 6 on either
                // platform.
                string name = GetName(NameID.FullName);
                if (name == null)
                    name = GetName(NameID.FontFamily);
                if (name == null)
                    name = Guid.NewGuid().ToString();

                // overwrite false keeps any existing record for these ids and adds only missing
                // ones. After SetFontName("My Font"), ids 1, 4 and 6 exist on both platforms, so
                // only 2, 3 and 5 are added, giving 12 records.
                AddMacName(1, name, false);
                AddMacName(2, PdfNamedAction.DecryptString("", 19), false);
                AddMacName(3, name, false);
                AddMacName(4, name, false);
                AddMacName(5, PdfNamedAction.DecryptString("", 19), false);
                AddMacName(6, name, false);
                AddMicrosoftName(1, name, false);
                AddMicrosoftName(2, PdfNamedAction.DecryptString("", 19), false);
                AddMicrosoftName(3, name, false);
                AddMicrosoftName(4, name, false);
                AddMicrosoftName(5, PdfNamedAction.DecryptString("", 19), false);
                AddMicrosoftName(6, name, false);

                // offset counts bytes into the string storage area; lengths and offsets are
                // written as ushorts, so values above 65535 wrap.
                int offset = 0;
                int record_size = 12; // size of one NameRecord
                int header_size = 6;

                writer.WriteUInt16((ushort) 0);
                writer.WriteUInt16((ushort) records.Count);
                // The storage area begins right after the 6-byte header and the 12-byte records:
                // 24 records give 12 * 24 + 6 = 294.
                writer.WriteUInt16((ushort) (record_size * records.Count + header_size));

                // Both loops walk records.Keys with no change to the Hashtable in between, so they
                // see the same order and each offset points to its own string.
                foreach (string key in records.Keys)
                {
                    NameRecord record = (NameRecord)records[key];
                    writer.WriteUInt16(record.PlatformId);
                    writer.WriteUInt16(record.EncodingId);
                    writer.WriteUInt16(record.LanguageId);
                    writer.WriteUInt16(record.NameId);

                    // Microsoft strings are counted at two bytes per UTF-16 character, others at
                    // one byte per character: "Arial" gives length 10 on platform 3 and 5 on
                    // platform 1.
                    if (record.PlatformId == 3)
                    {
                        writer.WriteUInt16((ushort) (record.Value.Length * 2));
                        writer.WriteUInt16((ushort) offset);
                        offset += record.Value.Length * 2;
                    }
                    else
                    {
                        writer.WriteUInt16((ushort) record.Value.Length);
                        writer.WriteUInt16((ushort) offset);
                        offset += record.Value.Length;
                    }
                }

                // Strings are written back to back in record order, matching the offsets computed
                // above.
                foreach (string key in records.Keys)
                {
                    NameRecord record = (NameRecord)records[key];
                    if (record.PlatformId == 3)
                        writer.WriteString(record.Value, PdfNamedAction.DecryptString("", 19));
                    else if (record.PlatformId == 1)
                        writer.WriteString(record.Value, PdfNamedAction.DecryptString("", 19));
                }

                // Hands the writer and stream to WriteTable, which fills the three out parameters.
                WriteTable(writer, mem, out data, out checksum, out length);
            }
        }
    }

    /// <summary>
    /// Microsoft record: platform 3, encoding 1 (Unicode_BMP_UCS2 in MSPlatformSpecificID),
    /// language 1033.
    /// </summary>
    private void AddMicrosoftName(int nameId, string value, bool overwrite)
    {
        this.AddName(1033, nameId, 3, 1, value, overwrite);
    }

    /// <summary>
    /// Macintosh record: platform 1, encoding 0 (Roman), language 0 (English in MacLanguageID).
    /// </summary>
    private void AddMacName(int nameId, string value, bool overwrite)
    {
        this.AddName(0, nameId, 1, 0, value, overwrite);
    }

    private void AddName(int languageId, int nameId, int platformId, int encodingId, string value, bool overwrite)
    {
        NameRecord record = new NameRecord();
        record.LanguageId = (ushort)languageId;
        record.NameId = (ushort)nameId;
        record.PlatformId = (ushort)platformId;
        record.EncodingId = (ushort)encodingId;
        record.Value = value;
        AddRecord(record, overwrite);
    }


    /// <summary>
    /// Replaces every record with three names: family and full name set to fontName, and the
    /// PostScript name with spaces removed, so "My Font" becomes "MyFont". Each SetName adds a
    /// Microsoft and a Macintosh record, six in all, and marking the table complete makes
    /// GetTableData rebuild it.
    /// </summary>
    internal void SetFontName(string fontName)
    {
        this.records.Clear();
        this.recordsById.Clear();
        
        this.SetName(NameID.FontFamily, fontName);
        this.SetName(NameID.FullName, fontName);
        this.SetName(NameID.PostScriptName, fontName.Replace(" ", ""));

        base.SetComplete(true);
    }

    /// <summary>
    /// Stores the record in records, replacing one with the same id combination only when overwrite
    /// is set; otherwise the old record stays.
    /// </summary>
    private void AddRecord(NameRecord record, bool overwrite)
    {
        if (!records.ContainsRecord(record))
        {
            records.AppendRecord(record);
        }
        else
        {
            if (overwrite)
            {
                records.RemoveRecord(record);
                records.AppendRecord(record);
            }
        }

        // recordsById receives the record in every case, even when records kept an older one, so a
        // list can hold several records with the same ids; each list has at least one entry once
        // created.
        if (!this.recordsById.ContainsKey(record.NameId))
            this.recordsById.Add(record.NameId, new ArrayList());
        
        ((ArrayList)recordsById[record.NameId]).Add(record);
    }

    /// <summary>
    /// Returns null when no record has this name id; otherwise a table of the values on the current
    /// parser platform, keyed by language id, which is empty if none match.
    /// </summary>
    public CultureNameTable GetLocalizedNames(NameID id)
    {
        if (this.recordsById.ContainsKey((ushort)id))
        {
            CultureNameTable names = new CultureNameTable();
            ArrayList list = (ArrayList)this.recordsById[(ushort)id];
            foreach (NameRecord record in list)
            {
                if (record.PlatformId != (ushort)ParserOptions.Current().PlatformId())
                    continue;

                names.Register(record.Value, (CultureNameTable.LanguageID)(int)record.LanguageId);
            }

            return names;
        }
        else
            return null;
    }

    /// <summary>
    /// Writes the value for both Microsoft and Macintosh, replacing records with the same ids.
    /// </summary>
    public void SetName(NameID id, string value)
    {
        this.AddMicrosoftName((int)(ushort)id, value, true);
        this.AddMacName((int)(ushort)id, value, true);
    }

    /// <summary>
    /// Prefers a record on the current parser platform in American or British English; failing that
    /// it returns the first record added for the id, and null when the id is absent.
    /// </summary>
    public string GetName(NameID id)
    {
        MSLanguageID language;
        if (this.recordsById.ContainsKey((ushort)id))
        {
            ArrayList list = (ArrayList)this.recordsById[(ushort)id];
            foreach (NameRecord record in list)
            {
                language = (MSLanguageID)record.LanguageId;
                if ((record.PlatformId == (ushort)ParserOptions.Current().PlatformId()) && ((language == MSLanguageID.English_American) || (language == MSLanguageID.English_British)))
                {
                    return record.Value;
                }
            }
            return ((NameRecord)list[0]).Value;
        }
        else
            return null;
    }
    #endregion

}
