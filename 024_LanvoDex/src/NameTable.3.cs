using System;
using System.Collections;
using System.IO;

internal class NameTable : FontTableBase
{
	/// <summary>
	/// Name = "name".
	/// </summary>
	public const string TagName = "name";
	/// <summary>
	/// Table tag = "name".
	/// </summary>
	public const string TableTag = "name";

	private const string DefaultEncodingName = "ENCODING_DEFAULT";
	private const string AppleUnicodeEncodingName = "ENCODING_APPLE_UNICODE";
	private const string MicrosoftEncodingName = "ENCODING_MICROSOFT";
	private const string IsoAsciiEncodingName = "ENCODING_ISO_ASCII";
	private const string Iso10646EncodingName = "ENCODING_ISO_10646";
	private const string Iso8859EncodingName = "ENCODING_ISO_8859";
	private const string MicrosoftWriteEncodingName = "ENCODING_MICROSOFT_WRITE";
	private const string MacintoshWriteEncodingName = "ENCODING_MACINTOSH_WRITE";
	private const string UnsupportedPlatformMessage = "UNSUPPORTED_PLATFORM {0}";

	/// <summary>
	/// NameID.
	/// </summary>
	public enum NameID: ushort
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
	}

	///<summary>
	/// Platform IDs (for the Name table)
	///</summary>
	public enum PlatformIDEnum
	{
		AppleUnicode = 0,
		Macintosh = 1,
		ISO = 2,
		Microsoft = 3
	}

	///<summary>
	/// Apple Unicode platform-specific IDs (for the Name table)
	///</summary>
	public enum UnicodePlatformSpecificID
	{
		Default = 0,
		Version1_1 = 1,
		ISO10646_1993 = 2,
		Unicode2_0 = 3
	}

	/// <summary>
	/// Macintosh platform-specific IDs (for the Name table)
	/// </summary>
	public enum MacPlatformSpecificID
	{
		Roman = 0,
		Japanese = 1,
		Traditional_Chinese = 2,
		Korean = 3,
		Arabic = 4,
		Hebrew = 5,
		Greek = 6,
		Russian = 7,
		RSymbol = 8,
		Devanagari = 9,
		Gurmukhi = 10,
		Gujarati = 11,
		Oriya = 12,
		Bengali = 13,
		Tamil = 14,
		Telugu = 15,
		Kannada = 16,
		Malayalam = 17,
		Sinhalese = 18,
		Burmese = 19,
		Khmer = 20,
		Thai = 21,
		Laotian = 22,
		Georgian = 23,
		Armenian = 24,
		Simplified_Chinese = 25,
		Tibetan = 26,
		Mongolian = 27,
		Geez = 28,
		Slavic = 29,
		Vietnamese = 30,
		Sindhi = 31,
		Uninterpreted = 32
	}

	/// <summary>
	/// Macintosh Language IDs(for the Name table)
	/// </summary>
	public enum MacLanguageID
	{
		English = 0,
		French = 1,
		German = 2,
		Italian = 3,
		Dutch = 4,
		Swedish = 5,
		Spanish = 6,
		Danish = 7,
		Portuguese = 8,
		Norwegian = 9,
		Hebrew = 10,
		Japanese = 11,
		Arabic = 12,
		Finnish = 13,
		Greek = 14,
		Icelandic = 15,
		Maltese = 16,
		Turkish = 17,
		Croatian = 18,
		Chinese_traditional = 19,
		Urdu = 20,
		Hindi = 21,
		Thai = 22,
		Korean = 23,
		Lithuanian = 24,
		Polish = 25,
		Hungarian = 26,
		Estonian = 27,
		Latvian = 28,
		Sami = 29,
		Faroese = 30,
		Farsi_Persian = 31,
		Russian = 32,
		Chinese_simplified = 33,
		Flemish = 34,
		Irish_Gaelic = 35,
		Albanian = 36,
		Romanian = 37,
		Czech = 38,
		Slovak = 39,
		Slovenian = 40,
		Yiddish = 41,
		Serbian = 42,
		Macedonian = 43,
		Bulgarian = 44,
		Ukrainian = 45,
		Byelorussian = 46,
		Uzbek = 47,
		Kazakh = 48,
		Azerbaijani_Cyrillic_script = 49,
		Azerbaijani_Arabic_script = 50,
		Armenian = 51,
		Georgian = 52,
		Moldavian = 53,
		Kirghiz = 54,
		Tajiki = 55,
		Turkmen = 56,
		Mongolian_Mongolian_script = 57,
		Mongolian_Cyrillic_script = 58,
		Pashto = 59,
		Kurdish = 60,
		Kashmiri = 61,
		Sindhi = 62,
		Tibetan = 63,
		Nepali = 64,
		Sanskrit = 65,
		Marathi = 66,
		Bengali = 67,
		Assamese = 68,
		Gujarati = 69,
		Punjabi = 70,
		Oriya = 71,
		Malayalam = 72,
		Kannada = 73,
		Tamil = 74,
		Telugu = 75,
		Sinhalese = 76,
		Burmese = 77,
		Khmer = 78,
		Lao = 79,
		Vietnamese = 80,
		Indonesian = 81,
		Tagalog = 82,
		Malay_Roman_script = 83,
		Malay_Arabic_script = 84,
		Amharic = 85,
		Tigrinya = 86,
		Galla = 87,
		Somali = 88,
		Swahili = 89,
		Kinyarwanda_Ruanda = 90,
		Rundi = 91,
		Nyanja_Chewa = 92,
		Malagasy = 93,
		Esperanto = 94,
		Welsh = 128,
		Basque = 129,
		Catalan = 130,
		Latin = 131,
		Quechua = 132,
		Guarani = 133,
		Aymara = 134,
		Tatar = 135,
		Uighur = 136,
		Dzongkha = 137,
		Javanese_Roman_script = 138,
		Sundanese_Roman_script = 139,
		Galician = 140,
		Afrikaans = 141,
		Breton = 142,
		Inuktitut = 143,
		Scottish_Gaelic = 144,
		Manx_Gaelic = 145,
		Irish_Gaelic_with_dot_above = 146,
		Tongan = 147,
		Greek_polytonic = 148,
		Greenlandic = 149,
		Azerbaijani_Roman_script = 150
	}

	/// <summary>
	/// Microsoft MS Windows Platform-specific Language IDs for the English language
	/// </summary>
	public enum MSLanguageID
	{
		English_American = 0x0409,
		English_British = 0x0809,
		English_Australian = 0x0C09,
		English_Canadian = 0x1009,
		English_NewZealand = 0x1409
	}

	/// <summary>
	/// Microsoft Platform-specific IDs (for the Name table)
	/// </summary>
	public enum MSPlatformSpecificID
	{
		Symbol = 0,
		Unicode_BMP_UCS2 = 1,
		ShiftJIS = 2,
		PRC = 3,
		Big5 = 4,
		Wansung = 5,
		Johab = 6,
		Reserved1 = 7,
		Reserved2 = 8,
		Reserved3 = 9,
		Unicode_UCS4 = 10
	}

	/// <summary>
	/// Name record.
	/// </summary>
	private class NameRecord
	{
		/// <summary>
		///	Platform ID.
		/// </summary>
		public ushort PlatformId;
		/// <summary>
		/// Platform-specific encoding ID.
		/// </summary>
		public ushort EncodingId;
		/// <summary>
		/// Language ID.
		/// </summary>
		public ushort LanguageId;
		/// <summary>
		/// Name ID.
		/// </summary>
		public ushort NameId;
		/// <summary>
		/// String value.
		/// </summary>
		public string Value;
	}

	/// <summary>
	/// Name records keyed by name, platform, encoding and language.
	/// </summary>
	private class NameRecordDictionary : Hashtable
	{
		/// <summary>
		/// Add name record.
		/// </summary>
		/// <param name="A_0">Name record.</param>
		public void AddRecord(NameRecord A_0)
		{
			string key = GetKey(A_0);
			this.Add(key, A_0);
		}

		/// <summary>
		/// Check if the key is exist by given name record.
		/// </summary>
		/// <param name="A_0">Name record.</param>
		/// <returns>If is exist return true else false.</returns>
		public bool HasRecord(NameRecord A_0)
		{
			string key = GetKey(A_0);
			return this.ContainsKey(key);
		}

		/// <summary>
		/// Remove name record.
		/// </summary>
		/// <param name="A_0">Name record.</param>
		public void RemoveRecord(NameRecord A_0)
		{
			string key = GetKey(A_0);
			this.Remove(key);
		}

		/// <summary>
		/// Get key by name record
		/// </summary>
		/// <param name="A_0">Name record.</param>
		/// <returns>Key</returns>
		private string GetKey(NameRecord A_0)
		{
			return string.Format("{0},{1},{2},{3}", A_0.NameId, A_0.PlatformId, A_0.EncodingId, A_0.LanguageId);
		}
	}
	private NameRecordDictionary _itemsEntries;
	private Hashtable _nameIDItemsEntries;
	private byte[] _originalData;
	/// <summary>
	/// Initializes a new instance of the <see cref="NameTable"/> class.
	/// </summary>
	/// <param name="font">Font.</param>
	public NameTable(FontDirectory font)
		: base(font)
	{
		_itemsEntries = new NameRecordDictionary();
		_nameIDItemsEntries = new Hashtable();
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="NameTable"/> class.
	/// </summary>
	/// <param name="font">Font.</param>
	/// <param name="A_1">A_1.</param>
	/// <param name="A_2">A_2.</param>
	/// <param name="A_3">A_3.</param>
	public NameTable(FontReader font, uint A_1, uint A_2, uint A_3)
		: base(font, A_1, A_2, A_3)
	{
		_nameIDItemsEntries = new Hashtable();
		_originalData = new byte[(int)TableLength];
		long oldPos = font.Ttf.BinaryReader.BaseStream.Position;
		font.Ttf.BinaryReader.BaseStream.Position = A_2;
		font.Ttf.BinaryReader.BaseStream.Read(_originalData, 0, (int)A_3);
		font.Ttf.BinaryReader.BaseStream.Position = oldPos;
	}

	internal override void Read2(ByteReader A_0)
	{
		//name table format 0
		ushort FormatSelector;//Format selector. Always 0.
		ushort StringCount;//The number of name records in this format.
		ushort StringOffset;//The offset in bytes to the strings storage, relative to the beginning of the Name table.

		_originalData = new byte[(int)TableLength];
		A_0.SeekReader(OffsetInTable);
		A_0.ReadBytes((int)TableLength).CopyTo(_originalData, 0);

		A_0.SeekReader(OffsetInTable);//will seek to the beginning of the name table

		FormatSelector = A_0.ReadUInt16();
		StringCount = A_0.ReadUInt16();
		_itemsEntries = new NameRecordDictionary();
		StringOffset = A_0.ReadUInt16();

		for (int i = 0; i < StringCount; ++i)
		{
			NameRecord item = new NameRecord();

			item.PlatformId = A_0.ReadUInt16();
			item.EncodingId = A_0.ReadUInt16();
			item.LanguageId = A_0.ReadUInt16();
			item.NameId = A_0.ReadUInt16();

			ushort length = A_0.ReadUInt16();
			ushort offset = A_0.ReadUInt16();
			string encoding = DefaultEncodingName;

			if (item.PlatformId == (ushort)PlatformIDEnum.AppleUnicode)
			{
				encoding = AppleUnicodeEncodingName;
			}
			else if (item.PlatformId == (ushort)PlatformIDEnum.Microsoft)
			{
				encoding = MicrosoftEncodingName;
			}
			else if (item.PlatformId == (ushort)PlatformIDEnum.ISO)
			{
				if (item.EncodingId == 0)
				{
					encoding = IsoAsciiEncodingName;
				}
				else if (item.EncodingId == 1)
				{
					encoding = Iso10646EncodingName;
				}
				else if (item.EncodingId == 2)
				{
					encoding = Iso8859EncodingName;
				}
			}
			else if (item.PlatformId != (ushort)PlatformIDEnum.Macintosh)
			{
				Logger.Warning(string.Format(UnsupportedPlatformMessage, item.PlatformId));
				continue;
			}

			if ((long)StringOffset + offset + length > TableLength)
			{
				continue;
			}

			long tableOffset = A_0.Position;

			A_0.SeekReader(OffsetInTable + StringOffset + offset);
			item.Value = A_0.ReadString(length, encoding, true);

			AddItem(item, true);//add name to dictionary and save it original

			A_0.SeekReader(tableOffset);//back to om pos
		}
		base.Read(A_0);
	}

	internal override void Write(out byte[] A_0, out uint A_1, out uint A_2)
	{
		if (!IsModifide)
		{
			base.WriteOriginal(out A_0, out A_1, out A_2);
			return;
		}
		using (MemoryStream memory = new MemoryStream())
		{
			int offset = 0;
			FontTableWriter writeHelper = new FontTableWriter(memory, true);

			string current = GetName(NameID.FullName);
			if (current == null)
			{
				current = GetName(NameID.FontFamily);
			}

			if (current == null)
			{
				current = Guid.NewGuid().ToString();
			}

			Set(1, current, false);
			Set(2, "Regular", false);
			Set(3, current, false);
			Set(4, current, false);
			Set(5, "Regular", false);
			Set(6, current, false);


			SetMs(1, current, false);
			SetMs(2, "Regular", false);
			SetMs(3, current, false);
			SetMs(4, current, false);
			SetMs(5, "Regular", false);
			SetMs(6, current, false);

			offset = 0;
			ushort nameTableEntrySize = 12;
			ushort tableHeaderSize = 6;//Format selector,StringCount,StringOffset sizes
			writeHelper.WriteUInt16(0);//Table format selector
			writeHelper.WriteUInt16((ushort)_itemsEntries.Count);//table string count
			writeHelper.WriteUInt16((ushort)(nameTableEntrySize * _itemsEntries.Count + tableHeaderSize));//String offset in table

			//writing the name table entries pointers
			foreach (string key in _itemsEntries.Keys)
			{
				NameRecord item = (NameRecord)_itemsEntries[key];
				writeHelper.WriteUInt16(item.PlatformId);
				writeHelper.WriteUInt16(item.EncodingId);
				writeHelper.WriteUInt16(item.LanguageId);
				writeHelper.WriteUInt16(item.NameId);

				if (item.PlatformId == (ushort)PlatformIDEnum.Microsoft)
				{
					writeHelper.WriteUInt16((ushort)(item.Value.Length * 2));
					writeHelper.WriteUInt16((ushort)offset);
					offset += item.Value.Length * 2;
				}
				else
				{
					writeHelper.WriteUInt16((ushort)item.Value.Length);
					writeHelper.WriteUInt16((ushort)offset);
					offset += item.Value.Length;
				}
			}

			//writing the name table entries values
			foreach (string key in _itemsEntries.Keys)
			{
				NameRecord item = (NameRecord)_itemsEntries[key];

				if (item.PlatformId == (ushort)PlatformIDEnum.Microsoft)
				{
					writeHelper.WriteString(item.Value, MicrosoftWriteEncodingName);
				}
				else if (item.PlatformId == (ushort)PlatformIDEnum.Macintosh)
				{
					writeHelper.WriteString(item.Value, MacintoshWriteEncodingName);
				}
			}
			base.WriteTable(writeHelper, memory, out A_0, out A_1, out A_2);
		}
	}

	/// <summary>
	/// Replaces all names with the given font name.
	/// </summary>
	/// <param name="A_0">Font name.</param>
	internal void SetFontName(string A_0)
	{
		_itemsEntries.Clear();
		_nameIDItemsEntries.Clear();
		SetName(NameID.FontFamily, A_0);
		SetName(NameID.FullName, A_0);
		SetName(NameID.PostScriptName, A_0.Replace(" ", ""));
		IsModifide = true;
	}

	/// <summary>
	/// Get localized strings by given NameID.
	/// </summary>
	/// <param name="A_0">NameID.</param>
	/// <returns>If Exist return strings else return null.</returns>
	public StringTable GetLocalizedStrings(NameID A_0)
	{
		StringTable entries = null;
		if (_nameIDItemsEntries.ContainsKey((ushort)A_0))
		{
			entries = new StringTable();
			ArrayList entryList = (ArrayList)_nameIDItemsEntries[(ushort)A_0];
			foreach (NameRecord item in entryList)
			{
				if (item.PlatformId == ParserConfig.Instance.PlatformId)
				{
					entries.Register(item.Value, (StringTable.LanguageID)item.LanguageId);
				}
			}
		}
		return entries;
	}

	/// <summary>
	/// Sets the Microsoft and Macintosh entries of the given NameID.
	/// </summary>
	/// <param name="A_0">NameID.</param>
	/// <param name="A_1">String.</param>
	public void SetName(NameID A_0, string A_1)
	{
		SetMs((ushort)A_0, A_1, true);
		Set((ushort)A_0, A_1, true);
	}

	/// <summary>
	/// Get string by given NameID.
	/// </summary>
	/// <param name="A_0">NameID.</param>
	/// <returns>If Exist return string else return null.</returns>
	public string GetName(NameID A_0)
	{
		if (!_nameIDItemsEntries.ContainsKey((ushort)A_0))
			return null;

		ArrayList entryList = (ArrayList)_nameIDItemsEntries[(ushort)A_0];

		foreach (NameRecord item in entryList)
		{
			if (item.PlatformId == ParserConfig.Instance.PlatformId
				&& (item.LanguageId == (ushort)MSLanguageID.English_American || item.LanguageId == (ushort)MSLanguageID.English_British))
				return item.Value;
		}

		return ((NameRecord)entryList[0]).Value;
	}

	/// <summary>
	/// Sets the Macintosh English entry.
	/// </summary>
	/// <param name="A_0">NameID.</param>
	/// <param name="A_1">String.</param>
	/// <param name="A_2">Replace an existing entry.</param>
	private void Set(int A_0, string A_1, bool A_2)
	{
		Set((int)MacLanguageID.English, A_0, (int)PlatformIDEnum.Macintosh, 0, A_1, A_2);
	}

	/// <summary>
	/// Sets the Microsoft American English entry.
	/// </summary>
	/// <param name="A_0">NameID.</param>
	/// <param name="A_1">String.</param>
	/// <param name="A_2">Replace an existing entry.</param>
	private void SetMs(int A_0, string A_1, bool A_2)
	{
		Set((int)MSLanguageID.English_American, A_0, (int)PlatformIDEnum.Microsoft, 1, A_1, A_2);
	}

	/// <summary>
	/// Set value by given language, NameID, platform, encoding and String.
	/// </summary>
	/// <param name="A_0">Language ID.</param>
	/// <param name="A_1">NameID.</param>
	/// <param name="A_2">Platform ID.</param>
	/// <param name="A_3">Encoding ID.</param>
	/// <param name="A_4">String.</param>
	/// <param name="A_5">Replace an existing entry.</param>
	private void Set(int A_0, int A_1, int A_2, int A_3, string A_4, bool A_5)
	{
		NameRecord item = new NameRecord();
		item.LanguageId = (ushort)A_0;
		item.NameId = (ushort)A_1;
		item.PlatformId = (ushort)A_2;
		item.EncodingId = (ushort)A_3;
		item.Value = A_4;
		AddItem(item, A_5);
	}

	/// <summary>
	/// Adds a record, replacing an existing one when asked to.
	/// </summary>
	/// <param name="item">Name record.</param>
	/// <param name="A_1">Replace an existing entry.</param>
	private void AddItem(NameRecord item, bool A_1)
	{
		if (_itemsEntries.HasRecord(item))
		{
			if (A_1)
			{
				//will Remove original and add the new one
				_itemsEntries.RemoveRecord(item);
				_itemsEntries.AddRecord(item);
			}
		}
		else
		{
			_itemsEntries.AddRecord(item);
		}

		if (_nameIDItemsEntries.ContainsKey(item.NameId))
		{
			//add item
			((ArrayList)_nameIDItemsEntries[item.NameId]).Add(item);
		}
		else
		{//Add item sub entry to collection for quick search
			ArrayList list = new ArrayList();
			list.Add(item);
			_nameIDItemsEntries.Add(item.NameId, list);
		}
	}
}
