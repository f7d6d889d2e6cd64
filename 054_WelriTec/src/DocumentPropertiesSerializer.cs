/*
 * Loads and saves a document's built-in and custom properties through the two OLE property set
 * streams of a compound storage. Reading walks each stream's sections and routes every entry by
 * numeric id, either into a typed built-in setter chosen by name or into the custom collection.
 * Writing builds fresh sections, turns each stored property back into a numbered entry and
 * serializes both sets into new memory streams. The built-in and custom collections, the three
 * output sections and the custom id counter are shared instance state. CustomPropertyList depends
 * on a prior SaveToStorage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;
using WelriTec;

internal class DocumentPropertiesSerializer
{
	/// <summary>
	/// Code page passed to every section that SaveToStorage creates.
	/// </summary>
	private const int UnicodeCodePage = 0x4B0;
	/// <summary>
	/// Bit OR-ed onto a custom property's id to mark the entry that holds its link source; for
	/// example, custom id 3 gets a companion entry with id 0x1000003.
	/// </summary>
	private const int LinkFlag = 0x1000000;
	private const string LinkBaseName = "_PID_LINKBASE";

	private BuiltinDocumentProperties builtinProperties;
	private CustomDocumentProperties customProperties;

	/// <summary>
	/// The three sections below are created only by SaveToStorage and stay null until then.
	/// </summary>
	private PropertySet summarySection;
	private PropertySet documentSummarySection;
	private PropertySet customSection;
	/// <summary>
	/// Next id handed out by AddCustomProperty; SaveToStorage resets it on every save.
	/// </summary>
	private int nextCustomId;

	/// <summary>
	/// The FILETIME epoch, used to encode edit time as a date offset in minutes.
	/// </summary>
	private static readonly DateTime FileTimeEpoch;
	private static readonly Hashtable DocumentSummaryNames;
	private static readonly Hashtable DocumentSummaryIds;

	private static readonly Hashtable SummaryNames;
	private static readonly Hashtable SummaryIds;

	internal void Initialize(CompoundStorage storage, BuiltinDocumentProperties builtin, CustomDocumentProperties custom)
	{
		// The collections are stored before reading because both readers write into them through
		// SetBuiltinProperty and ReadCustomProperties.
		builtinProperties = builtin;
		customProperties = custom;
		ReadSummaryInformation(storage);
		ReadDocumentSummaryInformation(storage);
	}

	/// <summary>
	/// Reads Summary Information Stream
	/// </summary>
	private void ReadSummaryInformation(CompoundStorage storage)
	{
		// A storage without this stream leaves the built-in properties unchanged.
		Stream stream = storage.ᜃ(PropertySetStreamNames.SummaryInformation);
		if (stream == null)
			return;

		PropertySetStream propertySetStream = new PropertySetStream(stream);
		// Only the first section is read, and a stream with no sections is ignored.
		if (propertySetStream.ᜀ().Count == 0)
			return;
		PropertySet section = (PropertySet)(propertySetStream.ᜀ()[0]);
		PropertyList properties = section.ᜂ();
		for (int i = 0; i < properties.ᜂ(); i++)
		{
			Property property = properties.ᜀ(i);
			switch (property.exw)
			{
				// Ids are grouped by the value type they must carry; SetBuiltinProperty drops any
				// entry whose value does not match the expected type.
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 18:
					SetBuiltinProperty(GetSummaryName(property.exw), property.ᜂ, PropertyValueType.String);
					break;
				// Id 9 is accepted only when its value is a string.
				case 9:
					if (property.ᜂ is string)
					{
						SetBuiltinProperty(PropertySetStreamNames.SummaryInformation, property.ᜂ, PropertyValueType.String);
					}
					break;
				case 10:
					// Edit time is stored as a date whose offset from the FileTimeEpoch gives the
					// minutes; for example, 1601-01-01 02:30 becomes 150 minutes and so a TimeSpan
					// of 150 minutes.
					if (property.ᜂ is DateTime)
					{
						SetBuiltinProperty(PropertySetStreamNames.SummaryInformation, TimeSpan.FromMinutes(DateTimeToMinutes((DateTime)property.ᜂ)), PropertyValueType.Other);
					}
					break;
				case 11:
				case 12:
				case 13:
					SetBuiltinProperty(GetSummaryName(property.exw), property.ᜂ, PropertyValueType.Date);
					break;
				case 14:
				case 15:
				case 16:
				case 19:
					SetBuiltinProperty(GetSummaryName(property.exw), property.ᜂ, PropertyValueType.Int);
					break;
			}
		}
	}

	/// <summary>
	/// Reads Document Summary Information Stream
	/// </summary>
	private void ReadDocumentSummaryInformation(CompoundStorage storage)
	{
		Stream stream = storage.ᜃ(PropertySetStreamNames.DocumentSummaryInformation);
		if (stream == null)
			return;

		PropertySetStream propertySetStream = new PropertySetStream(stream);
		foreach (PropertySet section in propertySetStream.ᜀ())
		{
			// Sections whose format id differs from the document summary id are all read as custom
			// properties.
			Guid formatId = section.ᜁ();
			if (!(formatId.Equals(PropertySet.ᜋ)))
			{
				ReadCustomProperties(section.ᜂ());
			}
			else
			{
				ReadDocumentSummaryProperties(section.ᜂ());
			}
		}
	}

	private void ReadDocumentSummaryProperties(PropertyList properties)
	{
		for (int i = 0; i < properties.ᜂ(); i++)
		{
			Property property = properties.ᜀ(i);
			switch (property.exw)
			{
				// Same routing as the summary reader: the id picks the name through
				// GetDocumentSummaryName and the expected value type.
				case 2:
				case 14:
				case 15:
				case 26:
				case 27:
					SetBuiltinProperty(GetDocumentSummaryName(property.exw), property.ᜂ, PropertyValueType.String);
					break;
				case 4:
				case 5:
				case 6:
				case 17:
				case 23:
					SetBuiltinProperty(GetDocumentSummaryName(property.exw), property.ᜂ, PropertyValueType.Int);
					break;
				case 12:
					SetBuiltinProperty(PropertySetStreamNames.DocumentSummaryInformation, property.ᜂ, PropertyValueType.ObjectArray);
					break;
				case 13:
					SetBuiltinProperty(PropertySetStreamNames.DocumentSummaryInformation, property.ᜂ, PropertyValueType.StringArray);
					break;
				case 16:
					SetBuiltinProperty(PropertySetStreamNames.DocumentSummaryInformation, property.ᜂ, PropertyValueType.Boolean);
					break;
			}
		}
	}

	/// <summary>
	/// Assigns one built-in property by name. An entry is skipped silently when its value has the
	/// wrong type or its name is not in the index table. Empty names and null values throw before
	/// the lookup.
	/// </summary>
	private void SetBuiltinProperty(string name, object value, PropertyValueType type)
	{
		if (DocumentProperty.ᜀ(value) != type)
			return;

		Utilities2.ThrowIfEmpty(name, BookmarkStart.b("", 0));
		Utilities2.ThrowIfNull(value, BookmarkStart.b("", 0));
		DocumentProperty property = new DocumentProperty(name, value);
		if (name == null)
			return;

		// The name-to-index table is built lazily on first use and then shared through the static
		// field, so later calls only look it up.
		if (ElementIndexTable.mbz == null)
		{
			ElementIndexTable.mbz = new Dictionary<string, int>(29)
			{
				{ BookmarkStart.b("", 0), 0 },
				{ BookmarkStart.b("", 0), 1 },
				{ BookmarkStart.b("", 0), 2 },
				{ BookmarkStart.b("", 0), 3 },
				{ BookmarkStart.b("", 0), 4 },
				{ BookmarkStart.b("", 0), 5 },
				{ BookmarkStart.b("", 0), 6 },
				{ BookmarkStart.b("", 0), 7 },
				{ BookmarkStart.b("", 0), 8 },
				{ BookmarkStart.b("", 0), 9 },
				{ BookmarkStart.b("", 0), 10 },
				{ BookmarkStart.b("", 0), 11 },
				{ BookmarkStart.b("", 0), 12 },
				{ BookmarkStart.b("", 0), 13 },
				{ BookmarkStart.b("", 0), 14 },
				{ BookmarkStart.b("", 0), 15 },
				{ BookmarkStart.b("", 0), 16 },
				{ BookmarkStart.b("", 0), 17 },
				{ BookmarkStart.b("", 0), 18 },
				{ BookmarkStart.b("", 0), 19 },
				{ BookmarkStart.b("", 0), 20 },
				{ BookmarkStart.b("", 0), 21 },
				{ BookmarkStart.b("", 0), 22 },
				{ BookmarkStart.b("", 0), 23 },
				{ BookmarkStart.b("", 0), 24 },
				{ BookmarkStart.b("", 0), 25 },
				{ BookmarkStart.b("", 0), 26 },
				{ BookmarkStart.b("", 0), 27 },
				{ BookmarkStart.b("", 0), 28 }
			};
		}

		int index;
		// Names not in the table are ignored, not reported.
		if (!ElementIndexTable.mbz.TryGetValue(name, out index))
			return;

		switch (index)
		{
			// The casts match the type filter at the top; a value that passed the filter but has
			// another CLR type would throw InvalidCastException here.
			case 0:
				builtinProperties.RevisionNumber = (string)value;
				break;
			case 1:
				builtinProperties.Title = (string)value;
				break;
			case 2:
				builtinProperties.Subject = (string)value;
				break;
			case 3:
				builtinProperties.Author = (string)value;
				break;
			case 4:
				builtinProperties.Keywords = (string)value;
				break;
			case 5:
				builtinProperties.Comments = (string)value;
				break;
			case 6:
				builtinProperties.Template = (string)value;
				break;
			// Several index pairs such as 7 and 8, 10 and 11, or 19 and 20 feed the same property,
			// so whichever name is read last wins.
			case 7:
			case 8:
				builtinProperties.LastAuthor = (string)value;
				break;
			case 9:
				builtinProperties.LastPrinted = (DateTime)value;
				break;
			case 10:
			case 11:
				builtinProperties.CreateDate = (DateTime)value;
				break;
			case 12:
				builtinProperties.LastSaveDate = (DateTime)value;
				break;
			case 13:
				builtinProperties.PageCount = (int)value;
				break;
			case 14:
				builtinProperties.WordCount = (int)value;
				break;
			case 15:
				builtinProperties.Thumbnail = (string)value;
				break;
			case 16:
				builtinProperties.CharCount = (int)value;
				break;
			case 17:
				builtinProperties.DocSecurity = (int)value;
				break;
			case 18:
				builtinProperties.ApplicationName = (string)value;
				break;
			case 19:
			case 20:
				builtinProperties.TotalEditingTime = (TimeSpan)value;
				break;
			case 21:
				builtinProperties.CharCountWithSpace = (int)value;
				break;
			case 22:
				// This entry is kept as a whole DocumentProperty under key 12, and only the first
				// one read is stored.
				if (!builtinProperties.DocumentHash.ContainsKey(12))
				{
					builtinProperties.DocumentHash.Add(12, property);
				}
				break;
			case 23:
				builtinProperties.Category = (string)value;
				break;
			case 24:
				builtinProperties.Manager = (string)value;
				break;
			case 25:
				builtinProperties.Company = (string)value;
				break;
			case 26:
				builtinProperties.BytesCount = (int)value;
				break;
			case 27:
				builtinProperties.LinesCount = (int)value;
				break;
			case 28:
				builtinProperties.ParagraphCount = (int)value;
				break;
		}
	}

	/// <summary>
	/// Link source entries are collected first and attached only after every named entry is read,
	/// so a link entry found before its target property is still attached.
	/// </summary>
	private void ReadCustomProperties(PropertyList properties)
	{
		Hashtable propertiesById = new Hashtable();
		Hashtable linkSources = new Hashtable();
		for (int i = 0; i < properties.ᜂ(); i++)
		{
			Property property = properties.ᜀ(i);
			if (property.ᜁ == PropertySetStreamNames.SpireSummaryInformation)
			{
				continue;
			}
			// A flagged id is masked back to the owning property's id, which is the reverse of
			// what WriteCustomProperties writes.
			if ((property.exw & LinkFlag) != 0)
			{
				int id = property.exw & (~LinkFlag);
				linkSources[(object)id] = property.ᜂ;
				continue;
			}
			// Entries with no name text and the reserved internal name are not exposed as custom
			// properties.
			if (!Utilities2.HasText(property.ᜁ) || property.ᜁ == PropertySetStreamNames.WelriTecumentProperty)
			{
				continue;
			}
			DocumentProperty documentProperty;
			// An existing custom property with the same name is reused rather than added a second
			// time.
			if (customProperties.CustomHash.ContainsKey(property.ᜁ))
			{
				documentProperty = customProperties.ᜀ(property.ᜁ);
			}
			else
			{
				documentProperty = customProperties.Add(property.ᜁ, property.ᜂ);
			}
			// If two entries share an id, the later one replaces the earlier in this map.
			propertiesById[(object)property.exw] = documentProperty;
		}
		foreach (DictionaryEntry entry in linkSources)
		{
			DocumentProperty documentProperty = (DocumentProperty)propertiesById[(object)(int)entry.Key];
			// Link entries whose id matches no named property are dropped.
			if (documentProperty != null)
			{
				documentProperty.LinkSource = (string)(entry.Value);
			}
		}
	}

	/// <summary>
	/// Rebuilds both property set streams from scratch and replaces them in the storage, so
	/// anything already in those streams is discarded. All sections must exist before the write
	/// calls, because a LinkBase built-in property is written into the custom section.
	/// </summary>
	internal void SaveToStorage(BuiltinDocumentProperties builtin, CustomDocumentProperties custom, CompoundStorage storage)
	{
		MemoryStream summaryStream, documentSummaryStream;
		PropertySetStream summarySet = new PropertySetStream();
		summarySection = new PropertySet(PropertySet.ᜊ, UnicodeCodePage);
		summarySet.ᜀ().Add(summarySection);
		PropertySetStream documentSummarySet = new PropertySetStream();
		documentSummarySection = new PropertySet(PropertySet.ᜋ, UnicodeCodePage);
		documentSummarySet.ᜀ().Add(documentSummarySection);
		customSection = new PropertySet(PropertySet.ᜌ, UnicodeCodePage);
		documentSummarySet.ᜀ().Add(customSection);
		// Ids start at 2 because the OLE property set format reserves ids 0 and 1 for the
		// dictionary and the code page.
		nextCustomId = 2;
		builtinProperties = builtin;
		customProperties = custom;
		WriteBuiltinProperties();
		WriteCustomProperties();

		// An empty custom section is removed so the document summary stream then holds only its
		// built-in section.
		if (customSection.ᜂ().ᜂ() == 0)
		{
			documentSummarySet.ᜀ().Remove(customSection);
		}

		summaryStream = new MemoryStream();
		summarySet.ᜀ(summaryStream);
		storage[PropertySetStreamNames.SummaryInformation] = summaryStream;

		documentSummaryStream = new MemoryStream();
		documentSummarySet.ᜀ(documentSummaryStream);
		storage[PropertySetStreamNames.DocumentSummaryInformation] = documentSummaryStream;
	}

	private void WriteBuiltinProperties()
	{
		// Summary entries take the summary path and document entries the document summary path;
		// the order follows the hashtables' key enumeration.
		foreach (int key in builtinProperties.SummaryHash.Keys)
		{
			WriteProperty(builtinProperties.SummaryHash[key]);
		}
		foreach (int key in builtinProperties.DocumentHash.Keys)
		{
			WriteProperty(builtinProperties.DocumentHash[key], true);
		}
	}

	/// <summary>
	/// Writes a built-in document property.
	/// </summary>
	private void WriteProperty(WelriTec.DocumentProperty property)
	{
		WriteProperty(property, false);
	}

	/// <summary>
	/// Turns one built-in property into a section entry. The flag selects which id space PropertyId
	/// is read in, and any id not matched in the chosen switch is not written.
	/// </summary>
	private void WriteProperty(WelriTec.DocumentProperty property, bool isDocumentSummary)
	{
		if (property == null)
			return;

		if (isDocumentSummary)
		{
			PIDDSI id = (PIDDSI)property.PropertyId;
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
					AddDocumentSummaryProperty((int)property.PropertyId, property.Value);
					return;
				case PIDDSI.LinkBase:
					{
						// The link base is written as a named custom entry of UTF-16 bytes plus
						// two zero bytes as a terminator; for example, "ab" becomes 6 bytes, the
						// last two zero.
						string linkBase = property.Value.ToString();
						if (!Utilities2.HasText(linkBase))
							return;
						byte[] bytes = new byte[linkBase.Length * 2 + 2];
						Encoding.Unicode.GetBytes(linkBase, 0, linkBase.Length, bytes, 0);
						AddCustomProperty(LinkBaseName, bytes);
						return;
					}
				case PIDDSI.SlideCount:
				case PIDDSI.NoteCount:
				case PIDDSI.HiddenCount:
				case PIDDSI.MmclipCount:
				case PIDDSI.Scale:
				case PIDDSI.ShareDoc:
				case PIDDSI.Hyperlinks:
				case PIDDSI.HyperlinksChanged:
				case PIDDSI.ExcelDigitalSignature:
					// These document summary ids are deliberately never written.
					return;
				default:
					// The only unnamed id still written is 1000.
					if ((int)id == 1000)
					{
						AddDocumentSummaryProperty((int)property.PropertyId, property.Value);
					}
					return;
			}
		}

		switch (property.PropertyId)
		{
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
				AddSummaryProperty(GetSummaryId(property.Name), property.Value);
				break;
			case BuiltInProperty.RevisionNumber:
				// The revision number is always written as text, whatever its stored type.
				AddSummaryProperty(9, property.Value.ToString());
				break;
			case BuiltInProperty.EditTime:
				{
					TimeSpan editTime = (TimeSpan)property.Value;
					// Fractional minutes are truncated, for example 90.7 minutes becomes 90.
					int minutes = (int)editTime.TotalMinutes;
					AddSummaryProperty(10, MinutesToDateTime(minutes));
					break;
				}
			case BuiltInProperty.LastSaveDate:
				{
					// The stored value is ignored, and the time of saving, in UTC, is written
					// instead.
					DateTime now = DateTime.Now;
					AddSummaryProperty(13, now.ToUniversalTime());
					break;
				}
			// Keywords and Thumbnail are not written to either stream.
			case BuiltInProperty.Keywords:
			case BuiltInProperty.Thumbnail:
				break;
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
				AddDocumentSummaryProperty(GetDocumentSummaryId(property.Name), property.Value);
				break;
			case BuiltInProperty.LinkBase:
				{
					string linkBase = property.Value.ToString();
					if (!Utilities2.HasText(linkBase))
						return;
					byte[] bytes = new byte[linkBase.Length * 2 + 2];
					Encoding.Unicode.GetBytes(linkBase, 0, linkBase.Length, bytes, 0);
					AddCustomProperty(LinkBaseName, bytes);
					break;
				}
		}
	}

	/// <summary>
	/// These four lookups read the tables filled in the static constructor, by id for names and by
	/// name for ids.
	/// </summary>
	private static string GetSummaryName(int id)
	{
		return (string)DictionaryHelper.ᜁ(SummaryNames, id);
	}

	private static string GetDocumentSummaryName(int id)
	{
		return (string)DictionaryHelper.ᜁ(DocumentSummaryNames, id);
	}

	private static int GetSummaryId(string name)
	{
		return (int)DictionaryHelper.ᜁ(SummaryIds, name);
	}

	private static int GetDocumentSummaryId(string name)
	{
		return (int)DictionaryHelper.ᜁ(DocumentSummaryIds, name);
	}

	private void AddSummaryProperty(int id, object value)
	{
		summarySection.ᜂ().ᜀ(new Property(id, null, value));
	}

	private void AddDocumentSummaryProperty(int id, object value)
	{
		documentSummarySection.ᜂ().ᜀ(new Property(id, null, value));
	}

	private int AddCustomProperty(string name, object value)
	{
		// Each call takes a new id, so custom ids in one save are unique and increasing.
		int id = nextCustomId++;
		customSection.ᜂ().ᜀ(new Property(id, name, value));
		return id;
	}

	private void WriteCustomProperties()
	{
		foreach (string name in customProperties.CustomHash.Keys)
		{
			DocumentProperty property = customProperties.CustomHash[name];
			// When a LinkBase was written earlier in the same save, it has already taken id 2, so
			// the first custom property gets 3.
			int id = AddCustomProperty(property.Name, property.Value);
			if (Utilities2.HasText(property.LinkSource))
			{
				// The link source goes into an unnamed companion entry whose id is the owner's id
				// with LinkFlag set.
				customSection.ᜂ().ᜀ(new Property((LinkFlag | id), null, property.LinkSource));
			}
		}
	}

	/// <summary>
	/// Returns whole minutes since the FileTimeEpoch. MinValue, dates at or before the epoch, and
	/// offsets of int.MaxValue minutes or more all give 0.
	/// </summary>
	private static int DateTimeToMinutes(DateTime value)
	{
		if (value == DateTime.MinValue)
			return 0;

		TimeSpan span = value - FileTimeEpoch;
		double minutes = span.TotalMinutes;
		if (!(minutes > 0))
			return 0;
		if (minutes < int.MaxValue)
			return (int)minutes;
		return 0;
	}

	/// <summary>
	/// Inverse of DateTimeToMinutes: 0 maps back to MinValue, and any other count is added to the
	/// epoch.
	/// </summary>
	private static DateTime MinutesToDateTime(int minutes)
	{
		if (minutes == 0)
			return DateTime.MinValue;

		TimeSpan span = TimeSpan.FromMinutes(minutes);
		return FileTimeEpoch + span;
	}

	/// <summary>
	/// Gets the list of custom document properties.
	/// </summary>
	internal PropertyList CustomPropertyList()
	{
		// customSection is null until SaveToStorage has run, so calling this earlier throws
		// NullReferenceException.
		return customSection.ᜂ();
	}

	static DocumentPropertiesSerializer()
	{
		FileTimeEpoch = new DateTime(1601, 1, 1);
		DocumentSummaryNames = new Hashtable();
		DocumentSummaryIds = new Hashtable();
		SummaryNames = new Hashtable();
		SummaryIds = new Hashtable();

		// The flat array alternates id and name, and from it DictionaryHelper fills the two tables
		// that are later read by id and by name.
		object[] documentSummaryEntries = new object[]
		{
			23, BookmarkStart.b("", 13),
			17, BookmarkStart.b("", 13),
			2, BookmarkStart.b("", 13),
			4, BookmarkStart.b("", 13),
			5, BookmarkStart.b("", 13),
			6, BookmarkStart.b("", 13),
			12, BookmarkStart.b("", 13),
			13, BookmarkStart.b("", 13),
			14, BookmarkStart.b("", 13),
			15, BookmarkStart.b("", 13),
			16, BookmarkStart.b("", 13),
			27, BookmarkStart.b("", 13),
			26, BookmarkStart.b("", 13)
		};
		DictionaryHelper.ᜁ(documentSummaryEntries, DocumentSummaryNames, DocumentSummaryIds);

		object[] summaryEntries = new object[]
		{
			2, BookmarkStart.b("", 13),
			3, BookmarkStart.b("", 13),
			4, BookmarkStart.b("", 13),
			5, BookmarkStart.b("", 13),
			6, BookmarkStart.b("", 13),
			7, BookmarkStart.b("", 13),
			8, BookmarkStart.b("", 13),
			11, BookmarkStart.b("", 13),
			12, BookmarkStart.b("", 13),
			13, BookmarkStart.b("", 13),
			14, BookmarkStart.b("", 13),
			15, BookmarkStart.b("", 13),
			16, BookmarkStart.b("", 13),
			19, BookmarkStart.b("", 13),
			18, BookmarkStart.b("", 13)
		};
		DictionaryHelper.ᜁ(summaryEntries, SummaryNames, SummaryIds);
	}
}
