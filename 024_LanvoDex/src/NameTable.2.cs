using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;

class NameTable : FontTable
{
    /// <summary>
    /// Represents the tag of the name table.
    /// </summary>
    public const string TableTagName = "name";

    /// <summary>
    /// Represents the alias tag of the name table.
    /// </summary>
    public const string TableTagAlias = "name";

    /// <summary> Read and write name fonttable dictionary.</summary>
    private NameRecordTable m_nameTable;

    /// <summary> Hastable containing names of same nameid.</summary>
    private System.Collections.Hashtable m_valueTable;

    private byte[] m_nameTableData;

    #region Constructors
    /// <summary>
    /// Initializes an instance of NameTable class.
    /// </summary>
    /// <param name="fontDictionary"> Object containing font information.</param>
    public NameTable(PdfContext fontDictionary)
        : base(fontDictionary)
    {
        //Create name table.
        m_nameTable = new NameRecordTable();
        m_valueTable = new System.Collections.Hashtable();
    }

    /// <summary>
    /// Initializes an instance of NameTable class.
    /// </summary>
    /// <param name="ttf"> Object containing font information.</param>
    /// <param name="checksum"> Checksum of the table.</param>
    /// <param name="offset">Offset of the table.</param>
    /// <param name="length">Length of the table.</param>
    public NameTable(FontProgram ttf, uint checksum, uint offset, uint length)
        : base(ttf, checksum, offset, length)
    {
        m_valueTable = new System.Collections.Hashtable();
        m_nameTableData = new byte[(long)idp()];
        long originalPos = ttf.tmz().aeax().__nd4735e3a265e16eee03f5971().Position;
        ttf.tmz().aeax().__nd4735e3a265e16eee03f5971().Position = (long)offset;
        ttf.tmz().aeax().__nd4735e3a265e16eee03f5971().Read(m_nameTableData, 0, (int)length);
        ttf.tmz().aeax().__nd4735e3a265e16eee03f5971().Position = originalPos;
    }
    #endregion

    #region Methods
    /// <summary>
    ///  Reads and parses name table data.
    /// </summary>
    /// <param name="reader">Reader object.</param>
    internal override void ReadTable(DataReader reader)
    {
        m_nameTableData = new byte[(long)idp()];
        reader.ieb((long)ido());
        reader.iee((int)idp()).CopyTo((System.Array)m_nameTableData, 0);
        reader.ieb((long)ido());
        reader.ien();
        ushort count = reader.ien();
        m_nameTable = new NameRecordTable();
        ushort stringOffset = reader.ien();

        for (int i = 0; i < count; i++)
        {
            NameRecord record = new NameRecord();
            record.PlatformId = reader.ien();
            record.EncodingId = reader.ien();
            record.LanguageId = reader.ien();
            record.NameId = reader.ien();
            int length = reader.ien();
            int offset = reader.ien();
            string encoding = "";

            if (record.PlatformId == 0)
            {
                encoding = "";
            }
            else if (record.PlatformId == 1)
            {
            }
            else if (record.PlatformId == 3)
            {
                encoding = "";
            }
            else if (record.PlatformId == 2)
            {
                if (record.EncodingId == 0)
                {
                    encoding = "";
                }
                else if (record.EncodingId == 1)
                {
                    encoding = "";
                }
                else if (record.EncodingId == 2)
                {
                    encoding = "";
                }
            }
            else
            {
                ErrorReporter.kzd(string.Format("", (object)record.PlatformId));
                continue;
            }

            long pos = reader.idy();
            reader.ieb(ido() + stringOffset + offset);
            record.Value = reader.ieb(length, encoding, true);
            AddRecord(record, true);
            reader.ieb(pos);
        }
        base.idn(reader);
    }

    /// <summary>
    /// Builds the binary data of the name table.
    /// </summary>
    /// <param name="data">Table data.</param>
    /// <param name="checksum">Checksum of the table.</param>
    /// <param name="length">Length of the table.</param>
    internal override void BuildTable(out byte[] data, out uint checksum, out uint length)
    {
        if (!idm())
        {
            base.idn(out data, out checksum, out length);
            return;
        }
        using (MemoryStream stream = new MemoryStream())
        {
            FontWriter writer = new FontWriter((System.IO.Stream)stream, true);
            string fontName = GetName(NameID.FullName);
            if (fontName == null)
            {
                fontName = GetName(NameID.FontFamily);
            }
            if (fontName == null)
            {
                fontName = Guid.NewGuid().ToString();
            }

            AddMacRecord(1, fontName, false);
            AddMacRecord(2, "", false);
            AddMacRecord(3, fontName, false);
            AddMacRecord(4, fontName, false);
            AddMacRecord(5, "", false);
            AddMacRecord(6, fontName, false);
            AddMicrosoftRecord(1, fontName, false);
            AddMicrosoftRecord(2, "", false);
            AddMicrosoftRecord(3, fontName, false);
            AddMicrosoftRecord(4, fontName, false);
            AddMicrosoftRecord(5, "", false);
            AddMicrosoftRecord(6, fontName, false);

            int stringOffset = 0;
            int recordSize = 12;
            int headerSize = 6;
            writer.kyc((ushort)0);
            writer.kyc((ushort)m_nameTable.Count);
            writer.kyc((ushort)(recordSize * m_nameTable.Count + headerSize));

            foreach (string key in m_nameTable.Keys)
            {
                NameRecord record = (NameRecord)m_nameTable[(object)key];
                writer.kyc(record.PlatformId);
                writer.kyc(record.EncodingId);
                writer.kyc(record.LanguageId);
                writer.kyc(record.NameId);
                if (record.PlatformId == 3)
                {
                    writer.kyc((ushort)(record.Value.Length * 2));
                    writer.kyc((ushort)stringOffset);
                    stringOffset += record.Value.Length * 2;
                }
                else
                {
                    writer.kyc((ushort)record.Value.Length);
                    writer.kyc((ushort)stringOffset);
                    stringOffset += record.Value.Length;
                }
            }

            foreach (string key in m_nameTable.Keys)
            {
                NameRecord record = (NameRecord)m_nameTable[(object)key];
                if (record.PlatformId == 3)
                {
                    writer.kye(record.Value, "");
                }
                else if (record.PlatformId == 1)
                {
                    writer.kye(record.Value, "");
                }
            }

            idn(writer, stream, out data, out checksum, out length);
        }
    }

    /// <summary>
    /// Adds a record for the Microsoft platform.
    /// </summary>
    /// <param name="nameId">NameId of the Font</param>
    /// <param name="value">value of font record.</param>
    /// <param name="force">if true it replaces an existing record</param>
    private void AddMicrosoftRecord(int nameId, string value, bool force)
    {
        this.AddRecord(1033, nameId, 3, 1, value, force);
    }

    /// <summary>
    /// Adds a record for the Macintosh platform.
    /// </summary>
    /// <param name="nameId">NameId of the Font</param>
    /// <param name="value">value of font record.</param>
    /// <param name="force">if true it replaces an existing record</param>
    private void AddMacRecord(int nameId, string value, bool force)
    {
        this.AddRecord(0, nameId, 1, 0, value, force);
    }

    /// <summary>
    ///  Applying Platform and language etc..
    /// </summary>
    /// <param name="languageId">Language identifier.</param>
    /// <param name="nameId">NameId identifier</param>
    /// <param name="platformId">The platform identifier</param>
    /// <param name="platformSpecificId">The platform specific identifier</param>
    /// <param name="value">value of font record.</param>
    /// <param name="force">if true it forces</param>
    private void AddRecord(int languageId, int nameId, int platformId, int platformSpecificId, string value, bool force)
    {
        NameRecord record = new NameRecord();
        record.LanguageId = (ushort)languageId;
        record.NameId = (ushort)nameId;
        record.PlatformId = (ushort)platformId;
        record.EncodingId = (ushort)platformSpecificId;
        record.Value = value;
        AddRecord(record, force);
    }

    /// <summary>
    /// Replaces the names of the font.
    /// </summary>
    /// <param name="fontName">New name of the font.</param>
    internal void SetFontNames(string fontName)
    {
        m_nameTable.Clear();
        m_valueTable.Clear();
        SetName(NameID.FontFamily, fontName);
        SetName(NameID.FullName, fontName);
        SetName(NameID.PostScriptName, fontName.Replace("", ""));
        idn(true);
    }

    /// <summary>
    /// Stores the record in the name table.
    /// </summary>
    /// <param name="record">Record to store.</param>
    /// <param name="force">if true it replaces an existing record</param>
    private void AddRecord(NameRecord record, bool force)
    {
        if (!m_nameTable.HasRecord(record))
        {
            m_nameTable.StoreRecord(record);
        }
        else if (force)
        {
            m_nameTable.DeleteRecord(record);
            m_nameTable.StoreRecord(record);
        }
        if (!m_valueTable.ContainsKey((object)record.NameId))
        {
            m_valueTable.Add((object)record.NameId, new ArrayList());
        }
        ((ArrayList)(this.m_valueTable[(object)record.NameId])).Add(record);
    }

    /// <summary>
    ///  Get the names through nameId
    /// </summary>
    /// <param name="nameId">NameId </param>
    /// <returns>Returns the names by language</returns>
    public NameCollection GetLocalizedNames(NameID nameId)
    {
        if (!m_valueTable.ContainsKey((object)(ushort)nameId))
        {
            return null;
        }
        NameCollection names = new NameCollection();
        ArrayList list = ((ArrayList)(this.m_valueTable[(object)(ushort)nameId]));
        foreach (NameRecord record in list)
        {
            if (record.PlatformId == PlatformProvider.kzm().kzn())
            {
                names.Register(record.Value, (NameCollection.LanguageID)(int)record.LanguageId);
            }
        }
        return names;
    }

    /// <summary>
    /// Set the FontRecord through nameId.
    /// </summary>
    /// <param name="fontNameId">NameId of the Font</param>
    /// <param name="value">Value of the font.</param>
    public void SetName(NameID fontNameId, string value)
    {
        this.AddMicrosoftRecord((int)(ushort)fontNameId, value, true);
        this.AddMacRecord((int)(ushort)fontNameId, value, true);
    }

    /// <summary>
    /// Searches and returns the value of the font record.
    /// according to the NameID provided
    /// </summary>
    /// <param name="fontNameId">NameId of the Font</param>
    /// <returns>Value of the font.</returns>
    public string GetName(NameID fontNameId)
    {
        if (!m_valueTable.ContainsKey((object)(ushort)fontNameId))
        {
            return null;
        }
        ArrayList arrList = ((ArrayList)(this.m_valueTable[(object)(ushort)fontNameId]));
        foreach (NameRecord record in arrList)
        {
            if ((record.PlatformId == PlatformProvider.kzm().kzn()) &&
                ((record.LanguageId == ((ushort)(MSLanguageID.English_American))) || (record.LanguageId == ((ushort)(MSLanguageID.English_British)))))
            {
                return record.Value;
            }
        }
        return ((NameRecord)arrList[0]).Value;
    }
    #endregion

    #region Inner Class Record
    private class NameRecord
    {
        /// <summary> Platform id for Record</summary>
        public ushort PlatformId;
        /// <summary> Platform SpecificId for Record</summary>
        public ushort EncodingId;
        /// <summary> Language id for Record</summary>
        public ushort LanguageId;
        /// <summary> NameId for Record</summary>
        public ushort NameId;
        /// <summary> String value for Record</summary>
        public String Value;
        /// <summary>
        /// Represents a Record constructor.
        /// </summary>
        public NameRecord()
            : base()
        {
        }
    }

    private class NameRecordTable : System.Collections.Hashtable
    {
        public void StoreRecord(NameRecord record)
        {
            string key = GetKey(record);
            Add((object)key, (object)record);
        }

        public bool HasRecord(NameRecord record)
        {
            string key = GetKey(record);
            return ContainsKey((object)key);
        }

        public void DeleteRecord(NameRecord record)
        {
            string key = GetKey(record);
            Remove((object)key);
        }

        private string GetKey(NameRecord record)
        {
            return string.Format("", new object[] { record.NameId, record.PlatformId, record.EncodingId, record.LanguageId });
        }

        public NameRecordTable()
        {
        }
    }
    #endregion

    #region NestedType
    public enum MSPlatformSpecificID : int
    {
        /// <summary> 

        /// Symbol names.
        /// </summary>
        Symbol = 0,
        /// <summary> 
        /// Unicode BMP only.
        /// </summary>
        Unicode_BMP_UCS2 = 1,
        /// <summary> 
        /// Shift jis.
        /// </summary>
        ShiftJIS = 2,
        /// <summary> 
        /// PRC
        /// </summary>
        PRC = 3,
        /// <summary> 
        /// Big 5.
        /// </summary>
        Big5 = 4,
        /// <summary> 
        /// Wansung.
        /// </summary>
        Wansung = 5,
        /// <summary> 
        /// Johab.
        /// </summary>
        Johab = 6,
        /// <summary> 
        /// Reserved value 1.
        /// </summary>
        Reserved1 = 7,
        /// <summary> 
        /// Reserved value 2.
        /// </summary>
        Reserved2 = 8,
        /// <summary> 
        /// Reserved value 3.
        /// </summary>
        Reserved3 = 9,
        /// <summary> 
        /// UCS-4.
        /// </summary>
        Unicode_UCS4 = 10
    }
    /// <summary> Language ids for platform 1.</summary>
    public enum MacLanguageID : int
    {
        /// <summary> 
        /// English
        /// </summary>
        English = 0,
        /// <summary> 
        /// French.
        /// </summary>
        French = 1,
        /// <summary> 
        /// German.
        /// </summary>
        German = 2,
        /// <summary> 
        /// Italian.
        /// </summary>
        Italian = 3,
        /// <summary> 
        /// Dutch
        /// </summary>
        Dutch = 4,
        /// <summary> 
        /// Swedish.
        /// </summary>
        Swedish = 5,
        /// <summary> 
        /// Spanish.
        /// </summary>
        Spanish = 6,
        /// <summary> 
        /// Danish.
        /// </summary>
        Danish = 7,
        /// <summary> 
        /// Portuguese.
        /// </summary>
        Portuguese = 8,
        /// <summary> 
        /// Norwegian.
        /// </summary>
        Norwegian = 9,
        /// <summary> 
        /// Hebrew.
        /// </summary>
        Hebrew = 10,
        /// <summary> 
        /// Japanese.
        /// </summary>
        Japanese = 11,
        /// <summary> 
        /// Arabic.
        /// </summary>
        Arabic = 12,
        /// <summary> 
        /// Finnish.
        /// </summary>
        Finnish = 13,
        /// <summary> 
        /// Greek.
        /// </summary>
        Greek = 14,
        /// <summary> 
        /// Icelandic.
        /// </summary>
        Icelandic = 15,
        /// <summary> 
        /// Maltese.
        /// </summary>
        Maltese = 16,
        /// <summary> 
        /// Turkish.
        /// </summary>
        Turkish = 17,
        /// <summary> 
        /// Croatian.
        /// </summary>
        Croatian = 18,
        /// <summary> 
        /// Chinese traditional.
        /// </summary>
        Chinese_traditional = 19,
        /// <summary> 
        /// Urdu.
        /// </summary>
        Urdu = 20,
        /// <summary> 
        /// Hindi.
        /// </summary>
        Hindi = 21,
        /// <summary> 
        /// Thai.
        /// </summary>
        Thai = 22,
        /// <summary> 
        /// Korean.
        /// </summary>
        Korean = 23,
        /// <summary> 
        /// Lithuanian.
        /// </summary>
        Lithuanian = 24,
        /// <summary> 
        /// Polish.
        /// </summary>
        Polish = 25,
        /// <summary> 
        /// Hungarian.
        /// </summary>
        Hungarian = 26,
        /// <summary> 
        /// Estonian.
        /// </summary>
        Estonian = 27,
        /// <summary> 
        /// Latvian.
        /// </summary>
        Latvian = 28,
        /// <summary> 
        /// Sami.
        /// </summary>
        Sami = 29,
        /// <summary> 
        /// Faroese.
        /// </summary>
        Faroese = 30,
        /// <summary> 
        /// Farsi/Persian
        /// </summary>
        Farsi_Persian = 31,
        /// <summary> 
        /// Russian.
        /// </summary>
        Russian = 32,
        /// <summary> 
        /// Chinese simplified.
        /// </summary>
        Chinese_simplified = 33,
        /// <summary> 
        /// Flemish.
        /// </summary>
        Flemish = 34,
        /// <summary> 
        /// Irish gaelic.
        /// </summary>
        Irish_Gaelic = 35,
        /// <summary> 
        /// Albanian.
        /// </summary>
        Albanian = 36,
        /// <summary> 
        /// Romanian.
        /// </summary>
        Romanian = 37,
        /// <summary> 
        /// Czech.
        /// </summary>
        Czech = 38,
        /// <summary> 
        /// Slovak.
        /// </summary>
        Slovak = 39,
        /// <summary> 
        /// Slovenian.
        /// </summary>
        Slovenian = 40,
        /// <summary> 
        /// Yiddish.
        /// </summary>
        Yiddish = 41,
        /// <summary> 
        /// Serbian.
        /// </summary>
        Serbian = 42,
        /// <summary> 
        /// Macedonian.
        /// </summary>
        Macedonian = 43,
        /// <summary> 
        /// Bulgarian.
        /// </summary>
        Bulgarian = 44,
        /// <summary> 
        /// Ukrainian.
        /// </summary>
        Ukrainian = 45,
        /// <summary> 
        /// Byelorussian
        /// </summary>
        Byelorussian = 46,
        /// <summary> 
        /// Uzbek.
        /// </summary>
        Uzbek = 47,
        /// <summary> 
        /// Kazakh.
        /// </summary>
        Kazakh = 48,
        /// <summary> 
        /// Azerbaijani cyrillic script
        /// </summary>
        Azerbaijani_Cyrillic_script = 49,
        /// <summary> 
        /// Azerbaijani arabic script
        /// </summary>
        Azerbaijani_Arabic_script = 50,
        /// <summary> 
        /// Armenian.
        /// </summary>
        Armenian = 51,
        /// <summary> 
        /// Georgian.
        /// </summary>
        Georgian = 52,
        /// <summary> 
        /// Moldavian.
        /// </summary>
        Moldavian = 53,
        /// <summary> 
        /// Kirghiz.
        /// </summary>
        Kirghiz = 54,
        /// <summary> 
        /// Tajiki.
        /// </summary>
        Tajiki = 55,
        /// <summary> 
        /// Turkmen script
        /// </summary>
        Turkmen = 56,
        /// <summary> 
        /// Mongolian mongolian script
        /// </summary>
        Mongolian_Mongolian_script = 57,
        /// <summary> 
        /// Mongolian cyrillic script
        /// </summary>
        Mongolian_Cyrillic_script = 58,
        /// <summary> 
        /// Pashto.
        /// </summary>
        Pashto = 59,
        /// <summary> 
        /// Kurdish.
        /// </summary>
        Kurdish = 60,
        /// <summary> 
        /// Kashmiri.
        /// </summary>
        Kashmiri = 61,
        /// <summary> 
        /// Sindhi.
        /// </summary>
        Sindhi = 62,
        /// <summary> 
        /// Tibetan.
        /// </summary>
        Tibetan = 63,
        /// <summary> 
        /// Nepali.
        /// </summary>
        Nepali = 64,
        /// <summary> 
        /// Sanskrit.
        /// </summary>
        Sanskrit = 65,
        /// <summary> 
        /// Marathi.
        /// </summary>
        Marathi = 66,
        /// <summary> 
        /// Bengali.
        /// </summary>
        Bengali = 67,
        /// <summary> 
        /// Assamese.
        /// </summary>
        Assamese = 68,
        /// <summary> 
        /// Gujarati.
        /// </summary>
        Gujarati = 69,
        /// <summary> 
        /// Punjabi.
        /// </summary>
        Punjabi = 70,
        /// <summary> 
        /// Oriya.
        /// </summary>
        Oriya = 71,
        /// <summary> 
        /// Malayalam.
        /// </summary>
        Malayalam = 72,
        /// <summary> 
        /// Kannada.
        /// </summary>
        Kannada = 73,
        /// <summary> 
        /// Tamil.
        /// </summary>
        Tamil = 74,
        /// <summary> 
        /// Telugu.
        /// </summary>
        Telugu = 75,
        /// <summary> 
        /// Sinhalese script
        /// </summary>
        Sinhalese = 76,
        /// <summary> 
        /// Burmese.
        /// </summary>
        Burmese = 77,
        /// <summary> 
        /// Khmer.
        /// </summary>
        Khmer = 78,
        /// <summary> 
        /// Lao.
        /// </summary>
        Lao = 79,
        /// <summary> 
        /// Vietnamese.
        /// </summary>
        Vietnamese = 80,
        /// <summary> 
        /// Indonesian.
        /// </summary>
        Indonesian = 81,
        /// <summary> 
        /// Tagalog.
        /// </summary>
        Tagalog = 82,
        /// <summary> 
        /// Malay roman script
        /// </summary>
        Malay_Roman_script = 83,
        /// <summary> 
        /// Malay arabic script
        /// </summary>
        Malay_Arabic_script = 84,
        /// <summary> 
        /// Amharic.
        /// </summary>
        Amharic = 85,
        /// <summary> 
        /// Tigrinya.
        /// </summary>
        Tigrinya = 86,
        /// <summary> 
        /// Galla.
        /// </summary>
        Galla = 87,
        /// <summary> 
        /// Somali.
        /// </summary>
        Somali = 88,
        /// <summary> 
        /// Swahili.
        /// </summary>
        Swahili = 89,
        /// <summary> 
        /// Kinyarwanda/ruanda
        /// </summary>
        Kinyarwanda_Ruanda = 90,
        /// <summary> 
        /// Rundi.
        /// </summary>
        Rundi = 91,
        /// <summary> 
        /// Nyanja/chewa
        /// </summary>
        Nyanja_Chewa = 92,
        /// <summary> 
        /// Malagasy.
        /// </summary>
        Malagasy = 93,
        /// <summary> 
        /// Esperanto.
        /// </summary>
        Esperanto = 94,
        /// <summary> 
        /// Welsh.
        /// </summary>
        Welsh = 128,
        /// <summary> 
        /// Basque.
        /// </summary>
        Basque = 129,
        /// <summary> 
        /// Catalan.
        /// </summary>
        Catalan = 130,
        /// <summary> 
        /// Latin.
        /// </summary>
        Latin = 131,
        /// <summary> 
        /// Quechua.
        /// </summary>
        Quechua = 132,
        /// <summary> 
        /// Guarani.
        /// </summary>
        Guarani = 133,
        /// <summary> 
        /// Aymara.
        /// </summary>
        Aymara = 134,
        /// <summary> 
        /// Tatar.
        /// </summary>
        Tatar = 135,
        /// <summary> 
        /// Uighur.
        /// </summary>
        Uighur = 136,
        /// <summary> 
        /// Dzongkha
        /// </summary>
        Dzongkha = 137,
        /// <summary> 
        /// Javanese roman script.
        /// </summary>
        Javanese_Roman_script = 138,
        /// <summary> 
        /// Sundanese roman script.
        /// </summary>
        Sundanese_Roman_script = 139,
        /// <summary> 
        /// Galician.
        /// </summary>
        Galician = 140,
        /// <summary> 
        /// Afrikaans.
        /// </summary>
        Afrikaans = 141,
        /// <summary> 
        /// Breton.
        /// </summary>
        Breton = 142,
        /// <summary> 
        /// Inuktitut.
        /// </summary>
        Inuktitut = 143,
        /// <summary> 
        /// Scottish gaelic.
        /// </summary>
        Scottish_Gaelic = 144,
        /// <summary> 
        /// Manx gaelic.
        /// </summary>
        Manx_Gaelic = 145,
        /// <summary> 
        /// Irish_gaelic_with_dot_above.
        /// </summary>
        Irish_Gaelic_with_dot_above = 146,
        /// <summary> 
        /// Tongan.
        /// </summary>
        Tongan = 147,
        /// <summary> 
        /// Greek_polytonic.
        /// </summary>
        Greek_polytonic = 148,
        /// <summary> 
        /// Greenlandic.
        /// </summary>
        Greenlandic = 149,
        /// <summary> 
        /// Azerbaijani roman script
        /// </summary>
        Azerbaijani_Roman_script = 150

    }
    /// <summary> Platform specific id for platform 1.</summary>
    public enum MacPlatformSpecificID : int
    {
        /// <summary> 
        /// Roman.
        /// </summary>
        Roman = 0,
        /// <summary> 
        /// Japanese.
        /// </summary>
        Japanese = 1,
        /// <summary> 
        /// Traditional chinese.
        /// </summary>
        Traditional_Chinese = 2,
        /// <summary> 
        /// Korean.
        /// </summary>
        Korean = 3,
        /// <summary> 
        /// Arabic.
        /// </summary>
        Arabic = 4,
        /// <summary> 
        /// Hebrew.
        /// </summary>
        Hebrew = 5,
        /// <summary> 
        /// Greek.
        /// </summary>
        Greek = 6,
        /// <summary> 
        /// Russian.
        /// </summary>
        Russian = 7,
        /// <summary> 
        /// Rsymbol.
        /// </summary>
        RSymbol = 8,
        /// <summary> 
        /// Devanagari.
        /// </summary>
        Devanagari = 9,
        /// <summary> 
        /// Gurmukhi.
        /// </summary>
        Gurmukhi = 10,
        /// <summary> 
        /// Gujarati.
        /// </summary>
        Gujarati = 11,
        /// <summary> 
        /// Oriya.
        /// </summary>
        Oriya = 12,
        /// <summary> 
        /// Bengali.
        /// </summary>
        Bengali = 13,
        /// <summary> 
        /// Tamil.
        /// </summary>
        Tamil = 14,
        /// <summary> 
        /// Telugu.
        /// </summary>
        Telugu = 15,
        /// <summary> 
        /// Kannada.
        /// </summary>
        Kannada = 16,
        /// <summary> 
        /// Malayalam.
        /// </summary>
        Malayalam = 17,
        /// <summary> 
        /// Sinhalese.
        /// </summary>
        Sinhalese = 18,
        /// <summary> 
        /// Burmese.
        /// </summary>
        Burmese = 19,
        /// <summary> 
        /// Khmer.
        /// </summary>
        Khmer = 20,
        /// <summary> 
        /// Thai.
        /// </summary>
        Thai = 21,
        /// <summary> 
        /// Laotian.
        /// </summary>
        Laotian = 22,
        /// <summary> 
        /// Gerogian.
        /// </summary>
        Georgian = 23,
        /// <summary> 
        /// Armenian.
        /// </summary>
        Armenian = 24,
        /// <summary> 
        /// Simplified chinese.
        /// </summary>
        Simplified_Chinese = 25,
        /// <summary> 
        /// Tibetan.
        /// </summary>
        Tibetan = 26,
        /// <summary> 
        /// Mongolian.
        /// </summary>
        Mongolian = 27,
        /// <summary> 
        /// Geez.
        /// </summary>
        Geez = 28,
        /// <summary> 
        /// Slavic.
        /// </summary>
        Slavic = 29,
        /// <summary> 
        /// Vietnamese.
        /// </summary>
        Vietnamese = 30,
        /// <summary> 
        /// Sindhi.
        /// </summary>
        Sindhi = 31,
        /// <summary> 
        /// Uninterpreted.
        /// </summary>
        Uninterpreted = 32

    }
    /// <summary> Platform specific ids for platform 0.</summary>
    public enum UnicodePlatformSpecificID : int
    {
        /// <summary> 
        /// Default.
        /// </summary>
        Default = 0,
        /// <summary> 
        /// Version 1.1.
        /// </summary>
        Version1_1 = 1,
        /// <summary> 
        /// ISO 10646 1993.
        /// </summary>
        ISO10646_1993 = 2,
        /// <summary> 
        /// Unicode 2.0.
        /// </summary>
        Unicode2_0 = 3
    }
    /// <summary> Lang ids for platform 3.</summary>
    public enum MSLanguageID : int
    {
        /// <summary> 
        /// English_American
        /// </summary>
        English_American = 1033,
        /// <summary> 
        /// English_British
        /// </summary>
        English_British = 2057,
        /// <summary> 
        /// English_Australian
        /// </summary>
        English_Australian = 3081,
        /// <summary> 
        /// English_Canadian
        /// </summary>
        English_Canadian = 4105,
        /// <summary> 
        /// English_NewZealand
        /// </summary>
        English_NewZealand = 5129
    }
    public enum NameID : ushort
    {
        /// <summary> 
        /// Represents CopyrightNotice
        /// </summary>
        CopyrightNotice = 0,
        /// <summary> 
        /// Represents FontFamily
        /// </summary>
        FontFamily = 1,
        /// <summary> 
        /// Represents FontSubfamily
        /// </summary>
        FontSubfamily = 2,
        /// <summary> 
        /// Represents UniqueFontID
        /// </summary>
        UniqueFontID = 3,
        /// <summary> 
        /// Represents FullName
        /// </summary>
        FullName = 4,
        /// <summary> 
        /// Represents Version
        /// </summary>
        Version = 5,
        /// <summary> 
        /// Represents PostScriptName
        /// </summary>
        PostScriptName = 6,
        /// <summary> 
        /// Represents TrademarkNotice
        /// </summary>
        TrademarkNotice = 7,
        /// <summary> 
        ///Represents ManufacturerName
        /// </summary>
        ManufacturerName = 8,
        /// <summary> 
        /// Represents DesignerName
        /// </summary>
        DesignerName = 9,
        /// <summary> 
        /// Represents Description
        /// </summary>
        Description = 10,
        /// <summary> 
        /// Represents URLVendor
        /// </summary>
        URLVendor = 11,
        /// <summary> 
        /// Represents URLDesigner
        /// </summary>
        URLDesigner = 12,
        /// <summary> 
        /// Represents LicenseDescription
        /// </summary>
        LicenseDescription = 13,
        /// <summary> 
        /// Represents LicenseInfoUrl
        /// </summary>
        LicenseInfoUrl = 14,
        /// <summary> 
        /// Represents PreferredFamily
        /// </summary>
        PreferredFamily = 16,
        /// <summary> 
        /// Represents PreferredSubfamily
        /// </summary>
        PreferredSubfamily = 17,
        /// <summary> 
        /// Represents CompatibleFull
        /// </summary>
        CompatibleFull = 18,
        /// <summary> 
        /// Represents SampleText
        /// </summary>
        SampleText = 19
    }
    public enum PlatformIDEnum : int
    {
        /// <summary> 
        /// Apple unicode.
        /// </summary>
        AppleUnicode = 0,
        /// <summary> 
        /// Macintosh.
        /// </summary>
        Macintosh = 1,
        /// <summary> 
        /// Iso.
        /// </summary>
        ISO = 2,
        /// <summary> 
        /// Microsoft.
        /// </summary>
        Microsoft = 3
    }
    #endregion
}
