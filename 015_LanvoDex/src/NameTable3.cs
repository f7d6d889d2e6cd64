/*
 * Holds a font's naming table as a set of records, each tagged with platform, encoding, language
 * and name ID and carrying decoded text. ReadTable parses the records from a big-endian reader and
 * files each one in two indexes: a hashtable keyed by all four IDs, and a map from name ID to a
 * list of records. GetName and GetLocalizedNames search that list, filtered by the platform that
 * ParserSettings reports. SetFontName and SetName replace names, and once SourceOnly is set,
 * ReadRawTable writes a fresh table from the records instead of deferring to the base class.
 */
using LanvoDex.Actions;
using System;
using System.IO;
using System.Collections;

internal class NameTable3 : FontTable
{
    /// <summary>
    /// Tag under which this table appears in the font's table directory; the alias holds the same
    /// text.
    /// </summary>
    public const string TableTag = "name";
    public const string TableTagAlias = "name";
    /// <summary>
    /// One record per distinct combination of name ID, platform, encoding and language. That
    /// combination is the key, so adding a matching record either replaces the existing one or
    /// keeps it.
    /// </summary>
    private NameRecordTable records;
    /// <summary>
    /// Maps each name ID, boxed as a ushort, to an ArrayList of every record passed to AddRecord
    /// with that ID, in the order added, including records the keyed table did not keep.
    /// </summary>
    private System.Collections.Hashtable recordsById;
    /// <summary>
    /// Byte-for-byte copy of the table as it sits in the font.
    /// </summary>
    private byte[] rawData;
    /// <summary>
    /// Creates an empty table for building names from scratch; rawData stays unset.
    /// </summary>
    public NameTable3(ActionCollection2 collection)
        : base(collection)
    {
        records = new NameRecordTable();
        recordsById = new System.Collections.Hashtable();
    }
    /// <summary>
    /// Copies the table's bytes straight from the stream reached through the node. records is not
    /// created here, so ReadTable must run before AddRecord, SetName or SetFontName is used on an
    /// instance made this way.
    /// </summary>
    public NameTable3(LinkedNode node, uint checksum, uint offset, uint length)
        : base(node, checksum, offset, length)
    {
        recordsById = new System.Collections.Hashtable();
        rawData = new byte[(long)Length];
        // The stream position is saved and put back after the read, so any other reader of that
        // stream carries on where it was.
        long savedPosition = node.Value.abju().__nd4735e3a265e16eee03f5971().Position;
        node.Value.abju().__nd4735e3a265e16eee03f5971().Position = offset;
        node.Value.abju().__nd4735e3a265e16eee03f5971().Read(rawData, 0, (int)length);
        node.Value.abju().__nd4735e3a265e16eee03f5971().Position = savedPosition;
    }
    /// <summary>
    /// Parses the header (format, record count, string storage offset) and then the 12-byte records
    /// that follow it. Each record's text is decoded from the string storage and added with replace
    /// set, so a later record with the same four IDs supersedes an earlier one.
    /// </summary>
    internal override void ReadTable(BigEndianReader reader)
    {
        rawData = new byte[(long)Length];
        reader.Seek(Offset);
        reader.ReadBytes((int)Length).CopyTo(rawData, 0);
        // Returns to the table start after taking the raw copy, so the header is read from its
        // first byte.
        reader.Seek(Offset);
        // Format field, read only to step past it.
        reader.ReadUInt16();
        ushort count = reader.ReadUInt16();
        records = new NameRecordTable();
        // Offset of the string storage from the table start; in a table with 3 records it is
        // normally 6 + 3 × 12 = 42.
        ushort stringOffset = reader.ReadUInt16();
        int index = 0;
        while (index < count)
        {
            NameRecord record = new NameRecord();
            record.Platform = reader.ReadUInt16();
            record.Encoding = reader.ReadUInt16();
            record.Language = reader.ReadUInt16();
            record.NameId = reader.ReadUInt16();
            int textLength = reader.ReadUInt16();
            int textOffset = reader.ReadUInt16();
            // Fallback encoding name, kept for platform 1 and for platform 2 encoding IDs other
            // than 0, 1 and 2. Platforms 0 and 3, and those three platform 2 encodings, each get
            // their own name.
            string encodingName = PdfNamedAction.b("", 16);
            if (record.Platform == 0)
            {
                encodingName = PdfNamedAction.b("", 16);
            }
            else if (record.Platform == 3)
            {
                encodingName = PdfNamedAction.b("", 16);
            }
            else if (record.Platform == 2)
            {
                if (record.Encoding == 0)
                {
                    encodingName = PdfNamedAction.b("", 16);
                }
                else if (record.Encoding == 1)
                {
                    encodingName = PdfNamedAction.b("", 16);
                }
                else if (record.Encoding == 2)
                {
                    encodingName = PdfNamedAction.b("", 16);
                }
            }
            else if (record.Platform != 1)
            {
                DebugLog.WriteMessage(string.Format(PdfNamedAction.b("", 16), record.Platform));
                index++;
                continue;
            }
            // The text lives elsewhere, so the position just past the record is saved; without
            // restoring it afterwards, the next record's fields would be read from string data.
            long position = reader.Position;
            // The text address is table offset plus storage offset plus record offset, e.g. 100 +
            // 42 + 10 = 152.
            reader.Seek(Offset + stringOffset + textOffset);
            // Reads textLength bytes and decodes them with the encoding name chosen above.
            record.Text = reader.ReadEncodedStringTolerant(textLength, encodingName, true);
            AddRecord(record, true);
            reader.Seek(position);
            index++;
        }
        // Base-class reading runs only after all records are in place.
        base.ReadTable(reader);
    }
    /// <summary>
    /// When SourceOnly is false the base class supplies the bytes. When it is true, a new table is
    /// written from the records after name IDs 1 to 6 are added for both the Macintosh and
    /// Microsoft platforms.
    /// </summary>
    internal override void ReadRawTable(out byte[] data, out uint checksum, out uint length)
    {
        if (!SourceOnly)
        {
            base.ReadRawTable(out data, out checksum, out length);
            return;
        }
        using (MemoryStream memoryStream = new MemoryStream())
        {
            BigEndianWriter3 writer = new BigEndianWriter3(memoryStream, true);
            // The name for the added records comes from the full name, then the family name; if
            // both are missing, a new GUID string is used, so the table never lacks one.
            string name = GetName(NameID.FullName);
            if (name == null)
            {
                name = GetName(NameID.FontFamily);
            }
            if (name == null)
            {
                name = Guid.NewGuid().ToString();
            }
            // Added with replace false, so any record already held under the same four IDs keeps
            // its text in the keyed table; IDs 2 and 5 get a fixed string rather than the font
            // name.
            AddMacName(1, name, false);
            AddMacName(2, PdfNamedAction.b("", 9), false);
            AddMacName(3, name, false);
            AddMacName(4, name, false);
            AddMacName(5, PdfNamedAction.b("", 9), false);
            AddMacName(6, name, false);
            AddMicrosoftName(1, name, false);
            AddMicrosoftName(2, PdfNamedAction.b("", 9), false);
            AddMicrosoftName(3, name, false);
            AddMicrosoftName(4, name, false);
            AddMicrosoftName(5, PdfNamedAction.b("", 9), false);
            AddMicrosoftName(6, name, false);
            int dataOffset = 0;
            // Each record is six uint16 fields, 12 bytes, and the header is three uint16 fields, 6
            // bytes.
            int recordSize = 12;
            int headerSize = 6;
            writer.WriteUInt16(0);
            writer.WriteUInt16((ushort)records.Count);
            // String storage starts right after the record array; with only the 12 records added
            // above, that is 12 × 12 + 6 = 150.
            writer.WriteUInt16((ushort)(recordSize * records.Count + headerSize));
            // Both passes walk the same Keys collection with no change in between, so strings are
            // written in the same order as the offsets handed out here. That order is the
            // hashtable's, not sorted by ID.
            IEnumerator enumerator = records.Keys.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    string key = (string)enumerator.Current;
                    NameRecord record = (NameRecord)records[key];
                    writer.WriteUInt16(record.Platform);
                    writer.WriteUInt16(record.Encoding);
                    writer.WriteUInt16(record.Language);
                    writer.WriteUInt16(record.NameId);
                    // Non-Microsoft text is counted at one byte per character and Microsoft text
                    // at two. For example, a 5-character name gives length 5 at offset 0 for one
                    // and length 10 at offset 5 for the next. Lengths and offsets above 65535 wrap
                    // when cast to ushort.
                    if (record.Platform != 3)
                    {
                        writer.WriteUInt16((ushort)record.Text.Length);
                        writer.WriteUInt16((ushort)dataOffset);
                        dataOffset += record.Text.Length;
                    }
                    else
                    {
                        writer.WriteUInt16((ushort)(record.Text.Length * 2));
                        writer.WriteUInt16((ushort)dataOffset);
                        dataOffset += record.Text.Length * 2;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            IEnumerator enumerator2 = records.Keys.GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    string key = (string)enumerator2.Current;
                    NameRecord record = (NameRecord)records[key];
                    // String bytes are written only for platform 3 and platform 1 records, each
                    // with a fixed encoding name.
                    if (record.Platform == 3)
                    {
                        writer.WriteText(record.Text, PdfNamedAction.b("", 9));
                    }
                    else if (record.Platform == 1)
                    {
                        writer.WriteText(record.Text, PdfNamedAction.b("", 9));
                    }
                }
            }
            finally
            {
                IDisposable disposable2 = enumerator2 as IDisposable;
                if (disposable2 != null)
                {
                    disposable2.Dispose();
                }
            }
            // WriteTable turns the written stream into the three out values.
            WriteTable(writer, memoryStream, out data, out checksum, out length);
        }
    }
    /// <summary>
    /// Microsoft record: platform 3, encoding 1, language 1033, which is the English_American value
    /// of MSLanguageID.
    /// </summary>
    private void AddMicrosoftName(int nameId, string text, bool replace)
    {
        AddName(1033, nameId, 3, 1, text, replace);
    }
    /// <summary>
    /// Macintosh record: platform 1, encoding 0 (Roman in MacPlatformSpecificID), language 0
    /// (English in MacLanguageID).
    /// </summary>
    private void AddMacName(int nameId, string text, bool replace)
    {
        AddName(0, nameId, 1, 0, text, replace);
    }
    /// <summary>
    /// The integers are narrowed to ushort, so values outside 0 to 65535 wrap.
    /// </summary>
    private void AddName(int language, int nameId, int platform, int encoding, string text, bool replace)
    {
        NameRecord record = new NameRecord();
        record.Language = (ushort)language;
        record.NameId = (ushort)nameId;
        record.Platform = (ushort)platform;
        record.Encoding = (ushort)encoding;
        record.Text = text;
        AddRecord(record, replace);
    }
    /// <summary>
    /// Drops every existing name, then sets the family, full and PostScript names, the last with
    /// each occurrence of a fixed substring removed. It also sets SourceOnly so ReadRawTable
    /// rebuilds the table. name must not be null, since Replace is called on it.
    /// </summary>
    internal void SetFontName(string name)
    {
        records.Clear();
        recordsById.Clear();
        SetName(NameID.FontFamily, name);
        SetName(NameID.FullName, name);
        SetName(NameID.PostScriptName, name.Replace(PdfNamedAction.b("", 4), ""));
        SourceOnly = true;
    }
    /// <summary>
    /// Hashtable.Add throws on a duplicate key, so an existing key is either left as it is or, when
    /// replace is set, removed first and re-added. The record is appended to its ID list in all
    /// three cases.
    /// </summary>
    private void AddRecord(NameRecord record, bool replace)
    {
        if (!records.ContainsRecord(record))
        {
            records.AddRecord(record);
        }
        else if (replace)
        {
            records.RemoveRecord(record);
            records.AddRecord(record);
        }
        if (!recordsById.ContainsKey(record.NameId))
        {
            // Keys are boxed ushort values, so lookups must also pass a ushort; a boxed int of the
            // same value does not match.
            recordsById.Add(record.NameId, new System.Collections.ArrayList());
        }
        ((System.Collections.ArrayList)recordsById[record.NameId]).Add(record);
    }
    /// <summary>
    /// Returns null when no record has this ID. Otherwise it returns a CultureNameTable holding the
    /// text of each record on the platform reported by ParserSettings, under its language ID; the
    /// table is empty when no record is on that platform.
    /// </summary>
    public CultureNameTable GetLocalizedNames(NameID id)
    {
        if (recordsById.ContainsKey((ushort)id))
        {
            CultureNameTable names = new CultureNameTable();
            System.Collections.ArrayList arrayList = (System.Collections.ArrayList)recordsById[(ushort)id];
            IEnumerator enumerator = arrayList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    NameRecord record = (NameRecord)enumerator.Current;
                    if (record.Platform == ParserSettings.Instance().Version())
                    {
                        names.Register(record.Text, (CultureNameTable.LanguageID)record.Language);
                    }
                }
                return names;
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Writes the text for both Microsoft and Macintosh records, replacing any with the same four
    /// IDs.
    /// </summary>
    public void SetName(NameID id, string text)
    {
        AddMicrosoftName((int)id, text, true);
        AddMacName((int)id, text, true);
    }
    /// <summary>
    /// Prefers the first record on the ParserSettings platform whose language is 1033 or 2057
    /// (American or British English in MSLanguageID). Failing that, it returns the first record for
    /// the ID whatever its platform or language. The list cannot be empty, because AddRecord adds a
    /// record to a list right after creating it.
    /// </summary>
    public string GetName(NameID id)
    {
        if (!recordsById.ContainsKey((ushort)id))
        {
            return null;
        }
        System.Collections.ArrayList arrayList = (System.Collections.ArrayList)recordsById[(ushort)id];
        IEnumerator enumerator = arrayList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                NameRecord record = (NameRecord)enumerator.Current;
                if (record.Platform != ParserSettings.Instance().Version())
                {
                    continue;
                }
                if (record.Language == 1033 || record.Language == 2057)
                {
                    return record.Text;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return ((NameRecord)arrayList[0]).Text;
    }
    /// <summary>
    /// Values are name IDs: 0 to 14 in order, then 16 to 19, with 15 skipped; for example, FullName
    /// is 4 and PostScriptName is 6.
    /// </summary>
    public enum NameID : ushort
    {
        CopyrightNotice,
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
    public enum UnicodePlatformSpecificID
    {
        Default,
        Version1_1,
        ISO10646_1993,
        Unicode2_0
    }
    public enum MSLanguageID
    {
        English_American = 1033,
        English_British = 2057,
        English_Australian = 3081,
        English_Canadian = 4105,
        English_NewZealand = 5129
    }
    /// <summary>
    /// Values count up from 0 in order, then continue from 128 starting at Welsh.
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
    /// Values 0 to 3 are the platform IDs that ReadTable tells apart.
    /// </summary>
    public enum PlatformIDEnum
    {
        AppleUnicode,
        Macintosh,
        ISO,
        Microsoft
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
    /// <summary>
    /// Keyed table whose string key is built only from a record's four IDs, so two records with the
    /// same IDs collide whatever their text.
    /// </summary>
    private class NameRecordTable : Hashtable
    {
        public void AddRecord(NameRecord record)
        {
            string key = BuildKey(record);
            Add(key, record);
        }
        public bool ContainsRecord(NameRecord record)
        {
            string key = BuildKey(record);
            return ContainsKey(key);
        }
        public void RemoveRecord(NameRecord record)
        {
            string key = BuildKey(record);
            Remove(key);
        }
        private string BuildKey(NameRecord record)
        {
            // The key text is the name ID, platform, encoding and language, in that order,
            // formatted with a fixed format string.
            string format = PdfNamedAction.b("", 4);
            return string.Format(format, new object[]
			{
				record.NameId,
				record.Platform,
				record.Encoding,
				record.Language
			});
        }
    }
    /// <summary>
    /// Mutable record holding the four uint16 IDs as read or set, plus the decoded text.
    /// </summary>
    private class NameRecord
    {
        public ushort Platform;
        public ushort Encoding;
        public ushort Language;
        public ushort NameId;
        public string Text;
    }
}
