using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

// Out: a Word-file font table reader (DocumentStorage's resource/content tables, embedded font data through FontSubsetter),
// named by no compiled file; 062 FontSubsetter.cs, made only here, out with it (LanvoDex.Front.props).
#if LANVODEX_062_WORD_FONT_TABLE
class FontResourceRegistry
{
	internal ResourceEntryTable PrimaryTable = new ResourceEntryTable();

	private ContentRecordTable contentRecords = new ContentRecordTable();

	private string lastName = "";

	private int lastIndex = -1;

	public void Load(DocumentStorage storage)
	{
		storage.WordReader().BaseStream.Seek(storage.CurrentFileTable().ResourceTableOffset, SeekOrigin.Begin);
		PrimaryTable.ReadFrom(storage.WordReader());
		if (storage.CurrentFileTable().ContentTableSize == 0)
		{
			return;
		}
		storage.WordReader().BaseStream.Seek(storage.CurrentFileTable().ContentTableOffset, SeekOrigin.Begin);
		contentRecords.ReadFrom(storage.WordReader());
	}

	public bool IsCached(string name)
	{
		return lastName == name;
	}

	public int RegisterResource(string name, string value)
	{
		if (IsCached(name))
		{
			return lastIndex;
		}
		int index = PrimaryTable.IndexOfKey(name);
		if (index != -1)
		{
			lastName = name;
			lastIndex = index;
			return index;
		}
		ResourceEntry entry = ResourceEntry.Create();
		entry.SetValue(value);
		entry.SetKey(name);
		return PrimaryTable.Entries().Add(entry);
	}

	public int EmitEntry(ScaledFont font)
	{
		if (IsCached(font.FontProgram.GetFontName()))
		{
			return lastIndex;
		}
		int index = PrimaryTable.IndexOfKey(font.FontProgram.GetFontName());
		if (index == -1)
		{
			MemoryStream output = new MemoryStream();
			Stream source = font.FontProgram.GetFontData().OpenStream();
			try
			{
				FontSubsetter.FontOutputFile subset = FontSubsetter.BuildSubsetFont(source, (uint)source.Length);
				if (subset == null)
				{
					return RegisterResource(PdfNamedAction.DecryptString("", 0), "");
				}
				index = PrimaryTable.AddEntry(subset);
				ContentRecord record = new ContentRecord();
				record.SetIsEncrypted(subset.Style == 1);
				record.SetIsCompressed(subset.Ascender > 500u);
				record.SetSize(4294967295L);
				record.SetVersion((short)index);
				BinaryWriter writer = new BinaryWriter(output);
				subset.WriteTo(writer);
				source.Seek(0L, SeekOrigin.Begin);
				StreamUtility.CopyStream(source, output);
				output.Seek(0L, SeekOrigin.Begin);
				record.ContentStream = output;
				contentRecords.Records().Add(record);
			}
			finally
			{
				if (source != null)
				{
					source.Dispose();
				}
			}
		}
		lastName = font.FontProgram.GetFontName();
		lastIndex = index;
		return index;
	}

	public void Attach(DocumentStorage storage)
	{
		storage.WriteRecord(PrimaryTable);
		contentRecords.SetWriter(storage.TableWriter());
		storage.WriteRecord(contentRecords);
	}
}
#endif

// ObservedFont is 062's copy of 015 CacheWrapper (the observed font wrapper: glyph use list, used names, refresh/clear
// listeners) over PageFontBase, the copy of 015 DocumentFont that is out; no other file names it.
#if LANVODEX_062_PAGEFONT_COPY
partial class ObservedFont : PageFontBase, IFontHandle, IItemHandler, IRefreshListener, IItemReporter
{
	private PageFontBase innerFont;

	private ObservableItemList items;

	private LockableNameSet usedNames;

	private bool isBound;

	private object syncRoot = new object();

	internal ObservedFont(PageFontBase font) : base(font.Source)
	{
		Bind(font);
		items = new ObservableItemList();
		items.Listeners.Add(this);
		items.Observers.Add(this);
		items.Watchers.Add(this);
		usedNames = new LockableNameSet();
		usedNames.Lock();
	}

	public override string PostScriptName()
	{
		return innerFont.PostScriptName;
	}

	public override string Style()
	{
		return innerFont.Style();
	}

	public override LanvoDex.General.Paper.Font.Common.FontStyle FullName()
	{
		return innerFont.FullName;
	}

	public override string FamilyName()
	{
		return innerFont.FamilyName;
	}

	public override CultureNameTable Metrics()
	{
		return innerFont.Metrics;
	}

	public override CharacterNameMap Ascent()
	{
		return innerFont.Ascent;
	}

	public ObservableItemList Target()
	{
		return items;
	}

	internal LockableNameSet GlyphIdType()
	{
		return usedNames;
	}

	public virtual IFontFace Source()
	{
		return GetInnerFont();
	}

	public override Glyph GetGlyph(EquatableKey key)
	{
		if (Target().Contains(key))
		{
			return base.GetGlyph(key);
		}
		return null;
	}

	protected void Bind(PageFontBase font)
	{
		innerFont = font;
		isBound = true;
	}

	public void Refresh(object sender)
	{
		try
		{
			usedNames.Unlock();
			usedNames.Clear();
		}
		finally
		{
			usedNames.Lock();
		}
	}

	public void Report(object sender, ItemEventArgs e)
	{
		try
		{
			usedNames.Unlock();
			usedNames.Remove(ResolveName(e.Element));
		}
		finally
		{
			usedNames.Lock();
		}
	}

	public void Update(object sender, ItemEventArgs e)
	{
		try
		{
			usedNames.Unlock();
			usedNames.Add(ResolveName(e.Element));
		}
		finally
		{
			usedNames.Lock();
		}
	}

	void IItemHandler.Report(object sender, ItemEventArgs e)
	{
		Update(sender, e);
	}

	internal string ResolveName(EquatableKey key)
	{
		IntBox code = key as IntBox;
		if (IntBox.NotEqualTo(code, null))
		{
			NamedKey mapped = Ascent().Lookup((char)code.Value2) as NamedKey;
			if (mapped != null)
			{
				return mapped.Value();
			}
			return null;
		}
		NamedKey named = key as NamedKey;
		if (named != null)
		{
			return named.Value();
		}
		return NamedKey.Default.Value();
	}
}
#endif

#if LANVODEX_062_FONT_KIND_COPY // TrueTypeFormat: 062's copy of the TrueType font kind 015 TrueTypeActions (the "ttf" kind with three names; 062's registry names it RegistryContext, aliased to TrueTypeActions in RenamedTypes.Front.cs); named by nothing built
class TrueTypeFormat : FontLocator
{
	private const string Extension = "ttf";

	public override string Key()
	{
		return PdfNamedAction.DecryptString("", 19);
	}

	public string Description()
	{
		return PdfNamedAction.DecryptString("", 7);
	}

	public string Category()
	{
		return PdfNamedAction.DecryptString("", 12);
	}

	public string Identifier()
	{
		return PdfNamedAction.DecryptString("", 18);
	}
}
#endif

// TrueTypeFontInfo is 062's copy of 015 FontTableReader (LanvoDex.Wpf4.cs, built: the OpenType face's program-size view, glyph data
// size and the (3,0) symbol cmap check, which OpenTypeFace makes itself); nothing compiled makes or names it.
#if LANVODEX_062_PAGEFONT_COPY
class TrueTypeFontInfo : IFontInfo
{
	private FontFile fontFile;

	internal TrueTypeFontInfo(FontFile fontFile)
	{
		this.fontFile = fontFile;
	}

	public long GetLength()
	{
		if (fontFile.Tables().GlyphData() == null)
		{
			return 0L;
		}
		return fontFile.Tables().GlyphData().Size();
	}

	long IFontInfo.Length()
	{
		return GetLength();
	}

	public bool HasSymbolEncoding()
	{
		return fontFile.Tables().CharacterMap().FindSubtables(3, 0).Length > 0;
	}
}
#endif

// FontSettingsHolder: a holder of font settings (FontSettings, held by no file); nothing compiled names it.
#if LANVODEX_062_FONT_SETTINGS_HOLDER
class FontSettingsHolder
{
	private FontSettings settings;

	public FontSettingsHolder()
	{
		Settings(new FontSettings());
	}

	public FontSettings Settings()
	{
		return settings;
	}

	public void Settings(FontSettings value)
	{
		settings = value;
	}
}
#endif

class ByteBuffer3
{
	private byte[] buffer;

	private int count;

	public ByteBuffer3(int capacity)
	{
		buffer = new byte[capacity];
	}

	public void Write(byte value)
	{
		buffer[count++] = value;
	}

	public byte[] Buffer()
	{
		return buffer;
	}

	public int Count()
	{
		return count;
	}
}

// ResourceHolder: a font-resource holder on ResourceProvider (held nowhere); named by no compiled file (062 InternalInterfaces.2 names it under #if).
#if LANVODEX_062_UNNAMED_DECLS
class ResourceHolder : ResourceProvider
{
	private FontResource resource;

	public FontResource Source()
	{
		return resource;
	}

	public void Resource(FontResource value)
	{
		resource = value;
	}
}
#endif

// RefreshListenerCollection holds the IRefreshListener that only ObservedFont (under #if above) implements; nothing compiled names it.
#if LANVODEX_062_PAGEFONT_COPY
class RefreshListenerCollection : CollectionBase
{
	public void Add(IRefreshListener listener)
	{
		List.Add(listener);
	}

	public void Remove(IRefreshListener listener)
	{
		List.Remove(listener);
	}
}
#endif

class HandlerCollection : CollectionBase
{
	public void Add(IItemHandler handler)
	{
		List.Add(handler);
	}

	public void Remove(IItemHandler handler)
	{
		List.Remove(handler);
	}
}

class FinderFactory : FinderFactoryBase
{
	public FontSource Find(FindCriteria criteria)
	{
		return Find(null, criteria);
	}

	public FontSource Find(FontLocator[] formats, FindCriteria criteria)
	{
		return null;
	}
}

// TableBuilder: the CFF charset reader of 015 PdfFont2 (glyph <-> SID maps), made only by 062 DocumentWriter.cs (not built) and
// over PdfFont2 members no file holds (Target, GetHeadTable) and StandardCharsets (held nowhere); nothing compiled names it.
#if LANVODEX_062_CFF_CHARSET_COPY
partial class TableBuilder
{
	private SubStreamReader reader;

	private PdfFont2 font;

	public TableBuilder(PdfFont2 font, SubStreamReader reader)
	{
		this.reader = reader;
		this.font = font;
	}

	public void Build(GlyphMapping mapping)
	{
		int glyphCount = font.Target().Profile().GlyphCount();
		mapping.PrimaryMap = new ushort[glyphCount];
		long charsetOffset = font.GetHeadTable().TopDictionary().CharsetOffset;
		if (charsetOffset <= 2L)
		{
			switch ((int)charsetOffset)
			{
			case 0:
				for (int glyph = 0; glyph < glyphCount; glyph++)
				{
					mapping.PrimaryMap[glyph] = StandardCharsets.Instance().IsoAdobe().GetGlyphId((byte)glyph);
				}
				break;
			case 1:
				for (int glyph = 0; glyph < glyphCount; glyph++)
				{
					mapping.PrimaryMap[glyph] = StandardCharsets.Instance().Expert().GetGlyphId((byte)glyph);
				}
				break;
			case 2:
				for (int glyph = 0; glyph < glyphCount; glyph++)
				{
					mapping.PrimaryMap[glyph] = StandardCharsets.Instance().ExpertSubset().GetGlyphId((byte)glyph);
				}
				break;
			}
		}
		else
		{
			reader.Seek(charsetOffset);
			byte format = reader.ReadByte();
			switch (format)
			{
			case 0:
				for (int glyph = 1; glyph < glyphCount; glyph++)
				{
					mapping.PrimaryMap[glyph] = reader.ReadUInt16();
				}
				break;
			case 1:
			case 2:
			{
				int glyph = 1;
				while (glyph < glyphCount)
				{
					ushort first = reader.ReadUInt16Strict();
					int left = (format == 1) ? reader.ReadByte() : reader.ReadUInt16Strict();
					for (int i = 0; glyph < glyphCount && i <= left; i++)
					{
						mapping.PrimaryMap[glyph] = first;
						glyph++;
						first++;
					}
				}
				break;
			}
			}
		}
		ushort maxId = 0;
		for (int glyph = 0; glyph < glyphCount; glyph++)
		{
			if (mapping.PrimaryMap[glyph] > maxId)
			{
				maxId = mapping.PrimaryMap[glyph];
			}
		}
		maxId++;
		mapping.SecondaryMap = new ushort[maxId];
		for (int id = 0; id < maxId; id++)
		{
			mapping.SecondaryMap[id] = 0;
		}
		for (int glyph = 0; glyph < glyphCount; glyph++)
		{
			mapping.SecondaryMap[mapping.PrimaryMap[glyph]] = (ushort)glyph;
		}
	}
}
#endif

class OffsetTable2
{
	private int count;

	private byte flag;

	private int[] offsets;

	private byte[] data;

	private long start;

	private long end;

	public long Start()
	{
		return start;
	}

	public void Start(long value)
	{
		start = value;
	}

	public long End()
	{
		return end;
	}

	public void End(long value)
	{
		end = value;
	}

	public int Count()
	{
		return count;
	}

	public void Count(int value)
	{
		count = value;
	}

	public byte Flag()
	{
		return flag;
	}

	public void Flag(byte value)
	{
		flag = value;
	}

	public int[] Offsets()
	{
		return offsets;
	}

	public void Offsets(int[] value)
	{
		offsets = value;
	}

	public byte[] Data()
	{
		return data;
	}

	public void Data(byte[] value)
	{
		data = value;
	}

	public void FindRange(int index, out int start, out int length)
	{
		int next = index + 1;
		while (next < Count() && Offsets()[next] == 0)
		{
			next++;
		}
		length = Offsets()[next] - Offsets()[index];
		start = Offsets()[index] - 1;
	}
}
