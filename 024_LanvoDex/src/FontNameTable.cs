/*
 * Reads, holds and rebuilds a font's name table: the strings such as family, full and PostScript
 * name, each keyed by platform, encoding, language and name ID. ReadTable copies the raw table
 * bytes, then parses each record header and pulls its string from the string area. AddRecord files
 * every parsed or added record both in a map keyed on all four IDs and in per-name-ID lists.
 * GetName and GetLocalizedNames read the lists, SetName and SetFamilyName add Windows and Mac
 * records, and WriteTable turns the map back into a header, record array and string area, or
 * defers to the base class when iwf() is false.
 */
using System;
using System.Collections;
using System.IO;

internal class FontNameTable : TableBase
{
	/// <summary>
	/// Encoding IDs for platform 3; AddWindowsRecord always writes 1, Unicode_BMP_UCS2.
	/// </summary>
	public enum MSPlatformSpecificID
	{
		Symbol = 0x0,
		Unicode_BMP_UCS2 = 0x1,
		ShiftJIS = 0x2,
		PRC = 0x3,
		Big5 = 0x4,
		Wansung = 0x5,
		Johab = 0x6,
		Reserved1 = 0x7,
		Reserved2 = 0x8,
		Reserved3 = 0x9,
		Unicode_UCS4 = 0xa
	}

	public const string TableTag = "name";

	public const string TableTagAlias = "name";

	public enum UnicodePlatformSpecificID
	{
		Default = 0,
		Version1_1 = 1,
		ISO10646_1993 = 2,
		Unicode2_0 = 3
	}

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
		Japanese = 0xb,
		Arabic = 0xc,
		Finnish = 0xd,
		Greek = 0xe,
		Icelandic = 0xf,
		Maltese = 0x10,
		Turkish = 0x11,
		Croatian = 0x12,
		Chinese_traditional = 0x13,
		Urdu = 0x14,
		Hindi = 0x15,
		Thai = 0x16,
		Korean = 0x17,
		Lithuanian = 0x18,
		Polish = 0x19,
		Hungarian = 0x1a,
		Estonian = 0x1b,
		Latvian = 0x1c,
		Sami = 0x1d,
		Faroese = 0x1e,
		Farsi_Persian = 0x1f,
		Russian = 0x20,
		Chinese_simplified = 0x21,
		Flemish = 0x22,
		Irish_Gaelic = 0x23,
		Albanian = 0x24,
		Romanian = 0x25,
		Czech = 0x26,
		Slovak = 0x27,
		Slovenian = 0x28,
		Yiddish = 0x29,
		Serbian = 0x2a,
		Macedonian = 0x2b,
		Bulgarian = 0x2c,
		Ukrainian = 0x2d,
		Byelorussian = 0x2e,
		Uzbek = 0x2f,
		Kazakh = 0x30,
		Azerbaijani_Cyrillic_script = 0x31,
		Azerbaijani_Arabic_script = 0x32,
		Armenian = 0x33,
		Georgian = 0x34,
		Moldavian = 0x35,
		Kirghiz = 0x36,
		Tajiki = 0x37,
		Turkmen = 0x38,
		Mongolian_Mongolian_script = 0x39,
		Mongolian_Cyrillic_script = 0x3a,
		Pashto = 0x3b,
		Kurdish = 0x3c,
		Kashmiri = 0x3d,
		Sindhi = 0x3e,
		Tibetan = 0x3f,
		Nepali = 0x40,
		Sanskrit = 0x41,
		Marathi = 0x42,
		Bengali = 0x43,
		Assamese = 0x44,
		Gujarati = 0x45,
		Punjabi = 0x46,
		Oriya = 0x47,
		Malayalam = 0x48,
		Kannada = 0x49,
		Tamil = 0x4a,
		Telugu = 0x4b,
		Sinhalese = 0x4c,
		Burmese = 0x4d,
		Khmer = 0x4e,
		Lao = 0x4f,
		Vietnamese = 0x50,
		Indonesian = 0x51,
		Tagalog = 0x52,
		Malay_Roman_script = 0x53,
		Malay_Arabic_script = 0x54,
		Amharic = 0x55,
		Tigrinya = 0x56,
		Galla = 0x57,
		Somali = 0x58,
		Swahili = 0x59,
		Kinyarwanda_Ruanda = 0x5a,
		Rundi = 0x5b,
		Nyanja_Chewa = 0x5c,
		Malagasy = 0x5d,
		Esperanto = 0x5e,
		Welsh = 0x80,
		Basque = 0x81,
		Catalan = 0x82,
		Latin = 0x83,
		Quechua = 0x84,
		Guarani = 0x85,
		Aymara = 0x86,
		Tatar = 0x87,
		Uighur = 0x88,
		Dzongkha = 0x89,
		Javanese_Roman_script = 0x8a,
		Sundanese_Roman_script = 0x8b,
		Galician = 0x8c,
		Afrikaans = 0x8d,
		Breton = 0x8e,
		Inuktitut = 0x8f,
		Scottish_Gaelic = 0x90,
		Manx_Gaelic = 0x91,
		Irish_Gaelic_with_dot_above = 0x92,
		Tongan = 0x93,
		Greek_polytonic = 0x94,
		Greenlandic = 0x95,
		Azerbaijani_Roman_script = 0x96
	}

	/// <summary>
	/// Encoding IDs for platform 1; AddMacRecord always writes 0, Roman.
	/// </summary>
	public enum MacPlatformSpecificID
	{
		Roman = 0x0,
		Japanese = 0x1,
		Traditional_Chinese = 0x2,
		Korean = 0x3,
		Arabic = 0x4,
		Hebrew = 0x5,
		Greek = 0x6,
		Russian = 0x7,
		RSymbol = 0x8,
		Devanagari = 0x9,
		Gurmukhi = 0xa,
		Gujarati = 0xb,
		Oriya = 0xc,
		Bengali = 0xd,
		Tamil = 0xe,
		Telugu = 0xf,
		Kannada = 0x10,
		Malayalam = 0x11,
		Sinhalese = 0x12,
		Burmese = 0x13,
		Khmer = 0x14,
		Thai = 0x15,
		Laotian = 0x16,
		Georgian = 0x17,
		Armenian = 0x18,
		Simplified_Chinese = 0x19,
		Tibetan = 0x1a,
		Mongolian = 0x1b,
		Geez = 0x1c,
		Slavic = 0x1d,
		Vietnamese = 0x1e,
		Sindhi = 0x1f,
		Uninterpreted = 0x20
	}

	/// <summary>
	/// 0x409 is decimal 1033, the language ID AddWindowsRecord writes; GetName prefers 0x409 and
	/// 0x809.
	/// </summary>
	public enum MSLanguageID
	{
		English_American = 0x409,
		English_British = 0x809,
		English_Australian = 0xc09,
		English_Canadian = 0x1009,
		English_NewZealand = 0x1409
	}

	/// <summary>
	/// There is no member for ID 0xf, so it falls between LicenseInfoUrl and PreferredFamily.
	/// </summary>
	public enum NameID : ushort
	{
		CopyrightNotice = 0x0,
		FontFamily = 0x1,
		FontSubfamily = 0x2,
		UniqueFontID = 0x3,
		FullName = 0x4,
		Version = 0x5,
		PostScriptName = 0x6,
		TrademarkNotice = 0x7,
		ManufacturerName = 0x8,
		DesignerName = 0x9,
		Description = 0xa,
		URLVendor = 0xb,
		URLDesigner = 0xc,
		LicenseDescription = 0xd,
		LicenseInfoUrl = 0xe,
		PreferredFamily = 0x10,
		PreferredSubfamily = 0x11,
		CompatibleFull = 0x12,
		SampleText = 0x13
	}

	/// <summary>
	/// The helpers in this class only create records on platforms 1 and 3.
	/// </summary>
	public enum PlatformIDEnum
	{
		AppleUnicode = 0,
		Macintosh = 1,
		ISO = 2,
		Microsoft = 3
	}

	/// <summary>
	/// One table entry: the four IDs exactly as read from or written to the file, plus the decoded
	/// string.
	/// </summary>
	private class NameRecord
	{
		public ushort PlatformId;

		public ushort SpecificId;

		public ushort LanguageId;

		public ushort NameId;

		public string Value;

		public NameRecord()
		{
		}
	}

	/// <summary>
	/// Keys are strings formatted from NameId, PlatformId, SpecificId and LanguageId, so two
	/// records clash only when all four match. Hashtable.Add throws on a duplicate key, so
	/// StoreRecord must follow a HasRecord check, as AddRecord does.
	/// </summary>
	private class NameRecordMap : Hashtable
	{
		public void StoreRecord(NameRecord record)
		{
			string key = BuildKey(record);
			Add(key, record);
		}

		public bool HasRecord(NameRecord record)
		{
			string key = BuildKey(record);
			return ContainsKey(key);
		}

		public void DropRecord(NameRecord record)
		{
			string key = BuildKey(record);
			Remove(key);
		}

		private string BuildKey(NameRecord record)
		{
			return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 19), record.NameId, record.PlatformId, record.SpecificId, record.LanguageId);
		}
	}

	/// <summary>
	/// The set WriteTable serializes, at most one record per four-ID key.
	/// </summary>
	private NameRecordMap records;

	/// <summary>
	/// Maps a ushort NameId to an ArrayList of records; GetName and GetLocalizedNames read only
	/// this.
	/// </summary>
	private Hashtable recordsById;

	private byte[] rawData;

	public FontNameTable(FontFile3 font)
		: base(font)
	{
		records = new NameRecordMap();
		recordsById = new Hashtable();
	}

	/// <summary>
	/// Copies the table bytes straight from the font's stream, then restores the stream's position
	/// so other reads of that stream carry on unchanged.
	/// </summary>
	public FontNameTable(FontFile font, uint checksum, uint offset, uint length)
		: base(font, checksum, offset, length)
	{
		recordsById = new Hashtable();
		rawData = new byte[(long)iwi()];
		long position = font.ugk().aetw().__n4e07408562bedb8b60ce05c1()
			.Position;
		font.ugk().aetw().__n4e07408562bedb8b60ce05c1()
			.Position = offset;
		font.ugk().aetw().__n4e07408562bedb8b60ce05c1()
			.Read(rawData, 0, (int)length);
		font.ugk().aetw().__n4e07408562bedb8b60ce05c1()
			.Position = position;
	}

	internal override void ReadTable(BinaryStream reader)
	{
		rawData = new byte[(long)iwi()];
		// The first jump copies the whole table into rawData; the second returns to the table
		// start for parsing.
		reader.iwt((long)iwh());
		reader.iwt((int)iwi()).CopyTo(rawData, 0);
		reader.iwt((long)iwh());
		// The format field is read and discarded.
		reader.ixf();
		ushort count = reader.ixf();
		records = new NameRecordMap();
		ushort stringOffset = reader.ixf();
		for (int i = 0; i < count; i++)
		{
			NameRecord record = new NameRecord();
			record.PlatformId = reader.ixf();
			record.SpecificId = reader.ixf();
			record.LanguageId = reader.ixf();
			record.NameId = reader.ixf();
			int length = reader.ixf();
			int valueOffset = reader.ixf();
			// Platform 1 and platform-2 records with a SpecificId above 2 keep this default
			// encoding.
			string encoding = LanvoDex.Actions.PdfNamedAction.b("", 11);
			switch (record.PlatformId)
			{
			case 0:
				encoding = LanvoDex.Actions.PdfNamedAction.b("", 11);
				break;
			case 1:
				break;
			case 3:
				encoding = LanvoDex.Actions.PdfNamedAction.b("", 11);
				break;
			case 2:
				if (record.SpecificId == 0)
				{
					encoding = LanvoDex.Actions.PdfNamedAction.b("", 11);
				}
				else if (record.SpecificId == 1)
				{
					encoding = LanvoDex.Actions.PdfNamedAction.b("", 11);
				}
				else if (record.SpecificId == 2)
				{
					encoding = LanvoDex.Actions.PdfNamedAction.b("", 11);
				}
				break;
			// An unknown platform is logged and the record skipped; its six header fields are
			// already consumed, so the next pass reads the next header.
			default:
				Logger.Log(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 11), record.PlatformId));
				continue;
			}
			// Saved so the reader can return to the record array after jumping into the string
			// area.
			long position = reader.iwq();
			// The string sits at iwh() + stringOffset + valueOffset, e.g. 1000 + 150 + 20 = 1170.
			reader.iwt(iwh() + stringOffset + valueOffset);
			record.Value = reader.iwt(length, encoding, true);
			AddRecord(record, true);
			reader.iwt(position);
		}
		base.iwg(reader);
	}

	internal override void WriteTable(out byte[] data, out uint checksum, out uint length)
	{
		// When iwf() is false the base class supplies the output.
		if (!iwf())
		{
			base.iwg(out data, out checksum, out length);
			return;
		}
		using (MemoryStream stream = new MemoryStream())
		{
			BigEndianWriter writer = new BigEndianWriter(stream, true);
			// The name falls back from FullName to FontFamily to a new GUID string, so it is never
			// null.
			string name = GetName(NameID.FullName);
			if (name == null)
			{
				name = GetName(NameID.FontFamily);
			}
			if (name == null)
			{
				name = Guid.NewGuid().ToString();
			}
			// With replace false, a record already present for the same four IDs keeps its value;
			// only missing ones are added.
			AddMacRecord((int)NameID.FontFamily, name, false);
			AddMacRecord((int)NameID.FontSubfamily, LanvoDex.Actions.PdfNamedAction.b("", 15), false);
			AddMacRecord((int)NameID.UniqueFontID, name, false);
			AddMacRecord((int)NameID.FullName, name, false);
			AddMacRecord((int)NameID.Version, LanvoDex.Actions.PdfNamedAction.b("", 15), false);
			AddMacRecord((int)NameID.PostScriptName, name, false);
			AddWindowsRecord((int)NameID.FontFamily, name, false);
			AddWindowsRecord((int)NameID.FontSubfamily, LanvoDex.Actions.PdfNamedAction.b("", 15), false);
			AddWindowsRecord((int)NameID.UniqueFontID, name, false);
			AddWindowsRecord((int)NameID.FullName, name, false);
			AddWindowsRecord((int)NameID.Version, LanvoDex.Actions.PdfNamedAction.b("", 15), false);
			AddWindowsRecord((int)NameID.PostScriptName, name, false);
			int valueOffset = 0;
			int recordSize = 12;
			int headerSize = 6;
			// Header: format 0, record count, then the string area offset, 12 bytes per record
			// plus the 6-byte header, e.g. 12 records give 150.
			writer.lqp((ushort)0);
			writer.lqp((ushort)records.Count);
			writer.lqp((ushort)(recordSize * records.Count + headerSize));
			foreach (string recordKey in records.Keys)
			{
				NameRecord record = (NameRecord)records[recordKey];
				writer.lqp(record.PlatformId);
				writer.lqp(record.SpecificId);
				writer.lqp(record.LanguageId);
				writer.lqp(record.NameId);
				// Windows strings count 2 bytes per character, e.g. a 5-character value gets
				// length 10 and moves the next offset by 10; other platforms count 1 per
				// character.
				if (record.PlatformId == 3)
				{
					writer.lqp((ushort)(record.Value.Length * 2));
					writer.lqp((ushort)valueOffset);
					valueOffset += record.Value.Length * 2;
				}
				else
				{
					writer.lqp((ushort)record.Value.Length);
					writer.lqp((ushort)valueOffset);
					valueOffset += record.Value.Length;
				}
			}
			// The second pass walks the keys in the same order as the first, since the Hashtable
			// is not changed in between, so each string lands at the offset written for it.
			foreach (string recordKey in records.Keys)
			{
				NameRecord record = (NameRecord)records[recordKey];
				if (record.PlatformId == 3)
				{
					writer.lqn(record.Value, LanvoDex.Actions.PdfNamedAction.b("", 15));
				}
				else if (record.PlatformId == 1)
				{
					writer.lqn(record.Value, LanvoDex.Actions.PdfNamedAction.b("", 15));
				}
			}
			// iwg turns the written stream into data, checksum and length.
			iwg(writer, stream, out data, out checksum, out length);
		}
	}

	private void AddWindowsRecord(int nameId, string value, bool replace)
	{
		// Language 1033 (0x409), platform 3, encoding 1.
		AddRecord(1033, nameId, 3, 1, value, replace);
	}

	private void AddMacRecord(int nameId, string value, bool replace)
	{
		// Language 0, platform 1, encoding 0.
		AddRecord(0, nameId, 1, 0, value, replace);
	}

	private void AddRecord(int languageId, int nameId, int platformId, int specificId, string value, bool replace)
	{
		NameRecord nameRecord = new NameRecord();
		nameRecord.LanguageId = (ushort)languageId;
		nameRecord.NameId = (ushort)nameId;
		nameRecord.PlatformId = (ushort)platformId;
		nameRecord.SpecificId = (ushort)specificId;
		nameRecord.Value = value;
		AddRecord(nameRecord, replace);
	}

	internal void SetFamilyName(string familyName)
	{
		// Both collections are emptied first, so only the Windows and Mac records for these three
		// names remain.
		records.Clear();
		recordsById.Clear();
		SetName(NameID.FontFamily, familyName);
		SetName(NameID.FullName, familyName);
		SetName(NameID.PostScriptName, familyName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 14), ""));
		iwg(true);
	}

	/// <summary>
	/// A new key is stored; an existing key is overwritten only when replace is true.
	/// </summary>
	private void AddRecord(NameRecord record, bool replace)
	{
		if (!records.HasRecord(record))
		{
			records.StoreRecord(record);
		}
		else if (replace)
		{
			records.DropRecord(record);
			records.StoreRecord(record);
		}
		// The by-ID list is created on first use, so every list in recordsById has at least one
		// entry.
		if (!recordsById.ContainsKey(record.NameId))
		{
			recordsById.Add(record.NameId, new ArrayList());
		}
		((ArrayList)recordsById[record.NameId]).Add(record);
	}

	public LocaleNames GetLocalizedNames(NameID nameId)
	{
		// Returns null when no record exists for the ID; otherwise the result may still be empty
		// if no record matches the platform below.
		if (!recordsById.ContainsKey((ushort)nameId))
		{
			return null;
		}
		LocaleNames result = new LocaleNames();
		ArrayList list = (ArrayList)recordsById[(ushort)nameId];
		foreach (NameRecord record in list)
		{
			// Only records whose platform equals FontEncodingRegistry.lrx().lry() are registered,
			// each under its own language ID.
			if (record.PlatformId == FontEncodingRegistry.lrx().lry())
			{
				result.Register(record.Value, (LocaleNames.LanguageID)record.LanguageId);
			}
		}
		return result;
	}

	public void SetName(NameID nameId, string value)
	{
		AddWindowsRecord((ushort)nameId, value, true);
		AddMacRecord((ushort)nameId, value, true);
	}

	public string GetName(NameID nameId)
	{
		if (!recordsById.ContainsKey((ushort)nameId))
		{
			return null;
		}
		ArrayList list = (ArrayList)recordsById[(ushort)nameId];
		foreach (NameRecord record in list)
		{
			if (record.PlatformId != FontEncodingRegistry.lrx().lry())
			{
				continue;
			}
			// The first record on the chosen platform with language 0x409 or 0x809 wins.
			if (record.LanguageId == (int)MSLanguageID.English_American || record.LanguageId == (int)MSLanguageID.English_British)
			{
				return record.Value;
			}
		}
		// With no such match the first record filed for this ID is returned, whatever its platform
		// or language; the list is never empty here.
		return ((NameRecord)list[0]).Value;
	}
}
