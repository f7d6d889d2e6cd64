/*
 * Reads and writes the summary and document-summary property streams of an embedded storage,
 * moving their entries into and out of builtin and custom property collections. Attach stores the
 * two target collections and then reads the summary stream before the document-summary stream. For
 * each entry, its id picks a name and an expected value type, and SetBuiltinProperty assigns the
 * value only when its type matches. Save builds new property sets in memory, fills them from the
 * builtin collection and then the custom one, and stores both streams back into the storage.
 * Static hashtables, built once in the type initializer, translate between ids and names in both
 * directions.
 */
using System;
using System.Xml.Schema;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using WelriTec;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;
using System.Security.Cryptography;

/// <summary>
/// Holds the target collections and the sections under construction as instance state, so one
/// instance should run a single Attach or Save at a time.
/// </summary>
internal class DocumentPropertyWriter
{
	// Methods
	internal void Attach(EmbeddedStorage comp, BuiltinDocumentProperties builtin, CustomDocumentProperties custom)
	{
		// Attach and Save both overwrite these fields, so the collections from the last call are
		// the ones read from or written to.
		this.m_builtin = builtin;
		this.m_custom = custom;
		this.ReadSummaryInformation(comp);
		this.ReadDocumentSummaryInformation(comp);
	}

	private void ReadSummaryInformation(EmbeddedStorage comp)
	{
		// A missing stream is allowed: the method returns and leaves the builtin properties
		// unchanged.
		Stream docProps = comp.GetStream(BookmarkStart.b("҅ޯᇑ࿓Ҝàཕ䀗ᇙၛᐝ俟䂡", 4));
		
		if (docProps == null) return;

		EmbeddedObjectTable properties = new EmbeddedObjectTable(docProps); // read properties

		if (properties.Entries().Count == 0)
			return;

		// Only the first section of the summary stream is read; any further sections are ignored.
		EmbeddedEntry set = (EmbeddedEntry) properties.Entries()[0];
		PropertyCollection list = set.ᜂ();

		int index = 0;
		while (index < list.ᜂ())
		{
			PropertyEntry property = list.ᜀ(index);
			switch (property.exo)
			{
				// Id 1 is never mapped to a property; the comment above AddSummaryProperty
				// likewise keeps ids 0 and 1 out of the written sets.
				case 1:
					break;

				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 18:
					this.SetBuiltinProperty(GetSummaryName(property.exo), property.ᜂ, PropertyValueType.String);
					break;

				// Id 9 is accepted only when it holds a string; other value types are dropped here
				// rather than in SetBuiltinProperty.
				case 9:
					if (property.ᜂ is string)
						this.SetBuiltinProperty(BookmarkStart.b("", 4), property.ᜂ, PropertyValueType.String);
					break;

				// The stored DateTime is turned into an editing duration: ToMinutes counts the
				// minutes after REF_DATE, so REF_DATE plus 150 minutes becomes a TimeSpan of 150
				// minutes.
				case 10:
					if (property.ᜂ is DateTime)
						this.SetBuiltinProperty(BookmarkStart.b("", 4), TimeSpan.FromMinutes(ToMinutes((DateTime) property.ᜂ)), PropertyValueType.Other);
					break;

				case 11:
				case 12:
				case 13:
					this.SetBuiltinProperty(GetSummaryName(property.exo), property.ᜂ, PropertyValueType.Date);
					break;

				case 14:
				case 15:
				case 16:
				case 19:
					this.SetBuiltinProperty(GetSummaryName(property.exo), property.ᜂ, PropertyValueType.Int);
					break;

				default:
					break;
			}
			index++;
		}
	}

	private void ReadDocumentSummaryInformation(EmbeddedStorage comp)
	{
		Stream docProps = comp.GetStream(BookmarkStart.b("쉽ᾶశᐦ᎘Ѻ઼Ⴞ偀⃂⃄⁆ᯈ攊⹌✎㙐ꖒᶔᩖ昘᳚㩜㻞啠᫢䌤᪦ᆨ㋪బ࠮噰", 13));
		if (docProps == null) return;

		EmbeddedObjectTable properties = new EmbeddedObjectTable(docProps);

		// A section whose identifier equals EmbeddedEntry.ᜋ, the same identifier Save gives
		// m_dsetN, is read as builtin properties; every other section is read as custom
		// properties.
		foreach (EmbeddedEntry section in properties.Entries())
		{
			if (section.ᜁ().Equals(EmbeddedEntry.ᜋ))
				this.ReadDocumentSummaryProperties(section.ᜂ());
			else
				this.ReadCustomProperties(section.ᜂ());
		}
	}

	private void ReadDocumentSummaryProperties(PropertyCollection list)
	{
		int index = 0;
		while (index < list.ᜂ())
		{
			PropertyEntry property = list.ᜀ(index);
			switch (property.exo)
			{
				case 2:
				case 14:
				case 15:
				case 26:
				case 27:
					this.SetBuiltinProperty(GetDocumentSummaryName(property.exo), property.ᜂ, PropertyValueType.String);
					break;

				case 4:
				case 5:
				case 6:
				case 17:
				case 23:
					this.SetBuiltinProperty(GetDocumentSummaryName(property.exo), property.ᜂ, PropertyValueType.Int);
					break;

				case 12:
					this.SetBuiltinProperty(BookmarkStart.b("", 10), property.ᜂ, PropertyValueType.ObjectArray);
					break;

				case 13:
					this.SetBuiltinProperty(BookmarkStart.b("", 10), property.ᜂ, PropertyValueType.StringArray);
					break;

				case 16:
					this.SetBuiltinProperty(BookmarkStart.b("", 10), property.ᜂ, PropertyValueType.Boolean);
					break;

				default:
					break;
			}
			index++;
		}
	}

	private void SetBuiltinProperty(string name, object value, PropertyValueType type)
	{
		// The value is dropped silently when DocumentProperty.ᜀ(value) is not the type the caller
		// expects, so a mismatched entry leaves the builtin property untouched instead of failing
		// a cast below.
		PropertyValueType valueType = DocumentProperty.ᜀ(value);
		if (valueType != type)
			return;

		CommonHelper.ThrowIfNullOrEmpty(name, BookmarkStart.b("", 7));
		CommonHelper.ThrowIfNull(value, BookmarkStart.b("", 7));
		DocumentProperty prop = new DocumentProperty(name, value);

		// The lookup table is built lazily on first use and then shared through KeywordTables for
		// all later calls.
		if (KeywordTables.TokenTable125 == null)
		{
			KeywordTables.TokenTable125 = new Dictionary<string, int>(29)
			{
				{ BookmarkStart.b("", 7), 0 },
				{ BookmarkStart.b("", 7), 1 },
				{ BookmarkStart.b("", 7), 2 },
				{ BookmarkStart.b("", 7), 3 },
				{ BookmarkStart.b("", 7), 4 },
				{ BookmarkStart.b("", 7), 5 },
				{ BookmarkStart.b("", 7), 6 },
				{ BookmarkStart.b("", 7), 7 },
				{ BookmarkStart.b("", 7), 8 },
				{ BookmarkStart.b("", 7), 9 },
				{ BookmarkStart.b("", 7), 10 },
				{ BookmarkStart.b("", 7), 11 },
				{ BookmarkStart.b("", 7), 12 },
				{ BookmarkStart.b("", 7), 13 },
				{ BookmarkStart.b("", 7), 14 },
				{ BookmarkStart.b("", 7), 15 },
				{ BookmarkStart.b("", 7), 16 },
				{ BookmarkStart.b("", 7), 17 },
				{ BookmarkStart.b("", 7), 18 },
				{ BookmarkStart.b("", 7), 19 },
				{ BookmarkStart.b("", 7), 20 },
				{ BookmarkStart.b("", 7), 21 },
				{ BookmarkStart.b("", 7), 22 },
				{ BookmarkStart.b("", 7), 23 },
				{ BookmarkStart.b("", 7), 24 },
				{ BookmarkStart.b("", 7), 25 },
				{ BookmarkStart.b("", 7), 26 },
				{ BookmarkStart.b("", 7), 27 },
				{ BookmarkStart.b("", 7), 28 },
			};
		}

		int index;
		// A name missing from the table is ignored, so unknown names never reach the switch.
		if (!KeywordTables.TokenTable125.TryGetValue(name, out index))
			return;

		switch (index)
		{
			case 0:
				m_builtin.RevisionNumber = (string) value;
				break;
			case 1:
				m_builtin.Title = (string) value;
				break;
			case 2:
				m_builtin.Subject = (string) value;
				break;
			case 3:
				m_builtin.Author = (string) value;
				break;
			case 4:
				m_builtin.Keywords = (string) value;
				break;
			case 5:
				m_builtin.Comments = (string) value;
				break;
			case 6:
				m_builtin.Template = (string) value;
				break;
			// Indexes 7 and 8 both set LastAuthor; 10 and 11, and 19 and 20, likewise share one
			// target, so two names can feed the same property.
			case 7:
			case 8:
				m_builtin.LastAuthor = (string) value;
				break;
			case 9:
				m_builtin.LastPrinted = (DateTime) value;
				break;
			case 10:
			case 11:
				m_builtin.CreateDate = (DateTime) value;
				break;
			case 12:
				m_builtin.LastSaveDate = (DateTime) value;
				break;
			case 13:
				m_builtin.PageCount = (int) value;
				break;
			case 14:
				m_builtin.WordCount = (int) value;
				break;
			case 15:
				m_builtin.Thumbnail = (string) value;
				break;
			case 16:
				m_builtin.CharCount = (int) value;
				break;
			case 17:
				m_builtin.DocSecurity = (int) value;
				break;
			case 18:
				m_builtin.ApplicationName = (string) value;
				break;
			case 19:
			case 20:
				m_builtin.TotalEditingTime = (TimeSpan) value;
				break;
			case 21:
				m_builtin.CharCountWithSpace = (int) value;
				break;
			// Unlike the other cases, this one stores the whole DocumentProperty under key 12 and
			// keeps the first one added, so a later duplicate does not replace it.
			case 22:
				if (!m_builtin.DocumentHash.ContainsKey(12))
					m_builtin.DocumentHash.Add(12, prop);
				break;
			case 23:
				m_builtin.Category = (string) value;
				break;
			case 24:
				m_builtin.Manager = (string) value;
				break;
			case 25:
				m_builtin.Company = (string) value;
				break;
			case 26:
				m_builtin.BytesCount = (int) value;
				break;
			case 27:
				m_builtin.LinesCount = (int) value;
				break;
			case 28:
				m_builtin.ParagraphCount = (int) value;
				break;
		}
	}

	private void ReadCustomProperties(PropertyCollection list)
	{
		// Entries are collected first and link sources attached afterwards, because a link-source
		// entry may come before the property it belongs to.
		Hashtable byId = new Hashtable();
		Hashtable linkSources = new Hashtable();

		int index = 0;
		while (index < list.ᜂ())
		{
			PropertyEntry property = list.ᜀ(index);
			if (property.ᜁ != BookmarkStart.b("", 15))
			{
				// An id with the PID_HASH bit set marks a link source: id 0x1000005 is stored
				// under key 5, the id of the property it belongs to.
				if ((property.exo & PID_HASH) != 0)
				{
					linkSources[property.exo & ~PID_HASH] = property.ᜂ;
				}
				else if (CommonHelper.IsNotNullOrEmpty(property.ᜁ) && property.ᜁ != BookmarkStart.b("", 15))
				{
					DocumentProperty prop;
					// If a custom property with this name already exists, it is reused rather than
					// replaced, so its current value is kept.
					if (m_custom.CustomHash.ContainsKey(property.ᜁ))
						prop = m_custom.ᜀ(property.ᜁ);
					else
						prop = m_custom.Add(property.ᜁ, property.ᜂ);
					byId[property.exo] = prop;
				}
			}
			index++;
		}

		foreach (DictionaryEntry entry in linkSources)
		{
			// A link source whose id has no matching named property is skipped.
			DocumentProperty prop = (DocumentProperty) byId[(int) entry.Key];
			if (prop != null)
				prop.LinkSource = (string) entry.Value;
		}
	}

	internal void Save(BuiltinDocumentProperties builtin, CustomDocumentProperties custom, EmbeddedStorage comp)
	{
		this.m_builtin = builtin;
		this.m_custom = custom;

		EmbeddedObjectTable si = new EmbeddedObjectTable(); // SummaryInformation
		// Every section is created with code page 1200, the UTF-16 code page.
		m_pset = new EmbeddedEntry(EmbeddedEntry.ᜊ, CP_UNICODE);
		si.Entries().Add(m_pset);

		EmbeddedObjectTable dsi = new EmbeddedObjectTable(); // DocumentSummaryInformation
		m_dsetN = new EmbeddedEntry(EmbeddedEntry.ᜋ, CP_UNICODE);
		dsi.Entries().Add(m_dsetN);
		m_dsetU = new EmbeddedEntry(EmbeddedEntry.ᜌ, CP_UNICODE); // user-defined section
		dsi.Entries().Add(m_dsetU);

		// User-defined ids begin at 2 and rise by one for each AddUserProperty call, so ids follow
		// the order of the writes below.
		m_mapid = 2;

		// Builtin properties go first, so a link-base entry written by WriteProperty takes a lower
		// user id than any custom property.
		this.WriteBuiltinProperties(); // builtin property
		this.WriteCustomProperties(); // custom property

		// The user section is removed when m_dsetU.ᜂ().ᜂ() is zero; this check must come after
		// both write passes, since either one may add entries to it.
		if (m_dsetU.ᜂ().ᜂ() == 0)
			dsi.Entries().Remove(m_dsetU);

		MemoryStream msi = new MemoryStream();
		si.Save(msi);
		comp[BookmarkStart.b("ࠁഃᔅ倇䴉Ⰻؠ╏椑ᰓ႕募", 15)] = msi;

		MemoryStream mdsi = new MemoryStream();
		dsi.Save(mdsi);
		comp[BookmarkStart.b("ሁԃ㘅愇p扉㤋⩍猏ὑⵓൕ丗", 15)] = mdsi;
	}

	void WriteBuiltinProperties()
	{
		// Summary-hash entries take the by-name path and document-hash entries take the by-id path
		// (manager set to true).
		foreach(int id in this.m_builtin.SummaryHash.Keys)
		{
			this.WriteProperty(this.m_builtin.SummaryHash[id]);
		}

		foreach(int id in this.m_builtin.DocumentHash.Keys)
		{
			this.WriteProperty(this.m_builtin.DocumentHash[id], true);
		}
	}

	void WriteProperty(DocumentProperty prop)
	{
		this.WriteProperty(prop, false);
	}
	void WriteProperty(DocumentProperty prop, bool manager)
	{
		if (prop == null)
			return;

		if (manager)
		{
			// In this path the stored PropertyId is read directly as a document-summary id, so the
			// listed ids are written unchanged.
			PIDDSI id = (PIDDSI) prop.PropertyId;
			switch (id)
			{
				case PIDDSI.ByteCount:
				case PIDDSI.LineCount:
				case PIDDSI.ParCount:
				case PIDDSI.HeadingPair:
				case PIDDSI.DocParts:
				case PIDDSI.Manager:
				case PIDDSI.Company:
				case PIDDSI.LinksDirty:
				case PIDDSI.CharactersWithSpaces:
				case PIDDSI.Version:
				case PIDDSI.ContentType:
				case PIDDSI.ContentStatus:
					this.AddDocumentSummaryProperty((int) prop.PropertyId, prop.Value);
					break;

				case PIDDSI.LinkBase:
					string linkbase = prop.Value.ToString();
					if (CommonHelper.IsNotNullOrEmpty(linkbase))
					{
						// The array has two more bytes than the UTF-16 text, and they are left
						// zero to end the string: a 3-character link base gives 8 bytes.
						byte[] data = new byte[linkbase.Length * 2 + 2];
						Encoding.Unicode.GetBytes(linkbase, 0, linkbase.Length, data, 0);
						this.AddUserProperty(BookmarkStart.b("", 11), data);
					}
					break;

				default:
					// Besides the listed ids, only id 1000 passes through; every other id is
					// dropped.
					if ((int) id == 1000)
						this.AddDocumentSummaryProperty((int) prop.PropertyId, prop.Value);
					break;
			}
		}
		else
		{
			switch (prop.PropertyId)
			{
				case BuiltInProperty.Category:
				case BuiltInProperty.ByteCount:
				case BuiltInProperty.LineCount:
				case BuiltInProperty.ParagraphCount:
				case BuiltInProperty.HeadingPair:
				case BuiltInProperty.DocParts:
				case BuiltInProperty.Manager:
				case BuiltInProperty.Company:
				case BuiltInProperty.LinksDirty:
				case BuiltInProperty.CharactersWithSpaces:
				case BuiltInProperty.Version:
				case BuiltInProperty.ContentType:
				case BuiltInProperty.ContentStatus:
					// The id is found from the property name through s_Name2DocPropID, not from
					// PropertyId.
					this.AddDocumentSummaryProperty(GetDocumentSummaryId(prop.Name), prop.Value);
					break;

				case BuiltInProperty.LinkBase:
					string linkbase = prop.Value.ToString();
					if (CommonHelper.IsNotNullOrEmpty(linkbase))
					{
						byte[] data = new byte[linkbase.Length * 2 + 2];
						Encoding.Unicode.GetBytes(linkbase, 0, linkbase.Length, data, 0);
						this.AddUserProperty(BookmarkStart.b("", 11), data);
					}
					break;

				case BuiltInProperty.Title:
				case BuiltInProperty.Subject:
				case BuiltInProperty.Author:
				case BuiltInProperty.Comments:
				case BuiltInProperty.Template:
				case BuiltInProperty.LastAuthor:
				case BuiltInProperty.LastPrinted:
				case BuiltInProperty.CreationDate:
				case BuiltInProperty.PageCount:
				case BuiltInProperty.WordCount:
				case BuiltInProperty.CharCount:
				case BuiltInProperty.ApplicationName:
				case BuiltInProperty.Security:
					this.AddSummaryProperty(GetSummaryId(prop.Name), prop.Value);
					break;

				case BuiltInProperty.RevisionNumber:
					// The revision number is always written under id 9 as a string, whatever type
					// its value has.
					this.AddSummaryProperty(9, prop.Value.ToString());
					break;

				case BuiltInProperty.EditTime:
					TimeSpan editTime = (TimeSpan) prop.Value;
					// The cast cuts off partial minutes, so 90.7 minutes is stored as 90;
					// FromMinutes then stores it as REF_DATE plus that many minutes.
					int minutes = (int) editTime.TotalMinutes;
					this.AddSummaryProperty(10, FromMinutes(minutes));
					break;

				case BuiltInProperty.LastSaveDate:
					// The stored value is not used: the last-save date is always written as the
					// current UTC time.
					this.AddSummaryProperty(13, DateTime.Now.ToUniversalTime());
					break;

				default:
					break;
			}
		}
	}

	static string GetSummaryName(int id)
	{
		// s_SummaryID2Name is keyed by id; the result is cast to string for use as a property
		// name.
		return (string) DictionaryHelper.ᜁ(s_SummaryID2Name, id);
	}

	static string GetDocumentSummaryName(int id)
	{
		return (string) DictionaryHelper.ᜁ(s_DocProp, id);
	}

	static int GetSummaryId(string name)
	{
		// The two name-to-id lookups cast the result straight to int, for use as the id of the
		// entry written.
		return (int) DictionaryHelper.ᜁ(s_SummaryName2ID, name);
	}

	static int GetDocumentSummaryId(string name)
	{
		return (int) DictionaryHelper.ᜁ(s_Name2DocPropID, name);
	}

	// by id. do not set id 0x0 and 0x1
	void AddSummaryProperty(int id, object val)
	{
		m_pset.ᜂ().ᜀ(new PropertyEntry(id, null, val));
	}
	void AddDocumentSummaryProperty(int id, object val)
	{
		m_dsetN.ᜂ().ᜀ(new PropertyEntry(id, null, val));
	}
	/// <summary>
	/// Returns the id it assigned, so WriteCustomProperties can give the link-source entry the same
	/// id with PID_HASH set.
	/// </summary>
	int AddUserProperty(string name, object val)
	{
		int id = m_mapid++;
		m_dsetU.ᜂ().ᜀ(new PropertyEntry(id, name, val));
		return id;
	}

	void WriteCustomProperties()
	{
		foreach(string s in this.m_custom.CustomHash.Keys)
		{
			DocumentProperty prop = this.m_custom.CustomHash[s];
		
			int id = this.AddUserProperty(prop.Name, prop.Value);

			if(CommonHelper.IsNotNullOrEmpty(prop.LinkSource))
			{
				// The link source is written with the property's id plus the PID_HASH bit,
				// matching how ReadCustomProperties pairs them on load.
				m_dsetU.ᜂ().ᜀ(new PropertyEntry(PID_HASH | id, null, prop.LinkSource));
			}
		}
	}

	static int ToMinutes(DateTime date)
	{
		if (date == DateTime.MinValue)
			return 0;

		TimeSpan ts = date - REF_DATE;
		double total = ts.TotalMinutes;

		// Dates before REF_DATE, or more than Int32.MaxValue minutes after it, give 0, the same as
		// DateTime.MinValue.
		if (total <= 0 || total >= Int32.MaxValue)
		{
			return 0; // out of range
		}
		return (int) total;
	}

	static DateTime FromMinutes(int val)
	{
		// Zero maps to DateTime.MinValue, so ToMinutes returns 0 for it and a zero edit time
		// survives writing and reading.
		if (val == 0)
		{
			return DateTime.MinValue;
		}

		TimeSpan ts = TimeSpan.FromMinutes(val);
		return REF_DATE + ts;
	}


	internal PropertyCollection DocumentProperties
	{
		get
		{
			// m_dsetU is assigned only in Save, so this property needs Save to have run first.
			return m_dsetU.ᜂ();
		}
	}

	BuiltinDocumentProperties m_builtin;
	CustomDocumentProperties m_custom;
	
	EmbeddedEntry m_pset;
	EmbeddedEntry m_dsetN, m_dsetU;

	/// <summary>
	/// Next id for AddUserProperty; reset to 2 at the start of each Save.
	/// </summary>
	int m_mapid;

	private const int CP_UNICODE = 1200;
	/// <summary>
	/// Flag bit that marks a user-section entry as the link source of the property with the same id
	/// once the bit is cleared.
	/// </summary>
	private const int PID_HASH = 0x1000000;


	private const string LINKBASE_NAME = "_PID_LINKBASE";
	static readonly DateTime REF_DATE;

	static Hashtable s_SummaryName2ID, s_SummaryID2Name;
	static Hashtable s_DocProp;
	static Hashtable s_Name2DocPropID;

	static DocumentPropertyWriter()
	{
		REF_DATE = new DateTime(1601, 1, 1);

		s_DocProp = new Hashtable();
		s_Name2DocPropID = new Hashtable();
		s_SummaryID2Name = new Hashtable();
		s_SummaryName2ID = new Hashtable();

		// The array alternates an id with a name, and it is loaded into s_DocProp (id to name) and
		// s_Name2DocPropID (name to id).
		object[] docproperties = new object[] {
			23, BookmarkStart.b("'=<\x1b\x5\x05\x02", 7),
			17, BookmarkStart.b("'=<ꁗ", 7),
			2, BookmarkStart.b("퟼᳞ڀᓂ電ᗊ喌䵎攐\x05\x01\x00\x01", 7),
			4, BookmarkStart.b("퟼᳞ڀᓂ電ᗊ喌䵎攐\x05\x14~", 7),
			5, BookmarkStart.b("퟼᳞ڀᓂ電ᗊ喌䵎簑ꀐ屟탡", 7),
			6, BookmarkStart.b("할\x05\x14~", 7),
			12, BookmarkStart.b("퟼᳞ڀᓂ電ᗊ喌䵎簑ꀐ屟ⓡ", 7),
			13, BookmarkStart.b("퟼᳞ڀᓂ電ᗊ喌䵎簑ꀐ屟㏡", 7),
			14, BookmarkStart.b("'='<\x02", 7),
			15, BookmarkStart.b("'=')\x05\x02\x00\x10", 7),
			16, BookmarkStart.b("퟼᳞ڀᓂ電ᗊ喌䵎簑ꀐ屟\x02\x02\x01\x01", 7),
			27, BookmarkStart.b("", 7),
			26, BookmarkStart.b("", 7),
		};
		DictionaryHelper.ᜁ(docproperties, s_DocProp, s_Name2DocPropID);

		// Same layout for the summary set: s_SummaryID2Name maps id to name and s_SummaryName2ID
		// maps name to id.
		object[] summaryids = new object[] {
			2, BookmarkStart.b("⶚䖞壠⊢၄", 7),
			3, BookmarkStart.b("⥚䧞墠⊢⠤", 7),
			4, BookmarkStart.b("愚壞墠⊢ἦ", 7),
			5, BookmarkStart.b("䶚䖞壠⊢ⴤ", 7),
			6, BookmarkStart.b("㖚䖞壠⊢㐤", 7),
			7, BookmarkStart.b("寚䖞壠⊢劤", 7),
			8, BookmarkStart.b("㦚䖞壠⊢⸤", 7),
			11, BookmarkStart.b("", 7),
			12, BookmarkStart.b("⶚䖞壠⊢㸤", 7),
			13, BookmarkStart.b("㖚䖞壠⊢㰤", 7),
			14, BookmarkStart.b("㶚䖞壠⊢㴤", 7),
			15, BookmarkStart.b("㾚䖞壠⊢㲤", 7),
			16, BookmarkStart.b("ꖚ䖞壠⊢㤤", 7),
			19, BookmarkStart.b("", 7),
			18, BookmarkStart.b("Ⅶ楺戽", 7),
		};
		DictionaryHelper.ᜁ(summaryids, s_SummaryID2Name, s_SummaryName2ID);
	}
}
