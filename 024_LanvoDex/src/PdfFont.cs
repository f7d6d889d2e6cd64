/*
 * Represents a font backed by a FontFile, either built as a new font with its own tables or
 * wrapped around an existing font file with an owning host. Lookups take a character code that is
 * either an index code (FontTable) or a name code (GlyphNameCode). When the font file carries a
 * font data stream, a descriptor loaded on first use answers glyph lookups; otherwise the font
 * file's glyph data and glyph names do. EncodeGlyphs appends glyphs while keeping the location,
 * metric and glyph-count tables in step.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

internal class PdfFont : FontBase, IFont
{
	/// <summary>
	/// Separate lock objects for the descriptor load, CMap creation and Metrics creation, so one
	/// lazy initialization does not block the others.
	/// </summary>
	private readonly object loadSync;

	private readonly object cmapSync;

	private readonly object metricsSync;

	private FontEncoding glyphMapper;

	private GlyphCollection glyphSet;

	private FontFile document;

	private IFont descriptor;

	private FontHost owner;

	private FontResources resources;

	private FontStyle style;

	private string subfamilyName;

	private string fullName;

	private string familyName;

	private CMapTable cmap;

	private CMapTable metrics;

	/// <summary>
	/// Set once EnsureLoaded has run, even when no descriptor was found, so a font file without a
	/// stream is not checked again.
	/// </summary>
	private bool loaded;

	/// <summary>
	/// Only the lock objects are initialized here; glyphMapper, document, resources and the other
	/// fields stay at their defaults until set.
	/// </summary>
	public PdfFont(PdfFont font)
	{
		this.loadSync = new object();
		this.cmapSync = new object();
		this.metricsSync = new object();
	}

	/// <summary>
	/// Builds a new font file table by table, setting IndexToLocFormat to 1 before any glyph is
	/// encoded.
	/// </summary>
	public PdfFont()
	{
		this.loadSync = new object();
		this.cmapSync = new object();
		this.metricsSync = new object();
		this.glyphMapper = new FontGlyphMapper(this);
		this.document = FontFile.Create();
		this.document.Header = new PageContentOperator(this.document);
		this.document.Header.IndexToLocFormat = 1;
		this.document.HorizontalHeader = new PageResourceTable(this.document);
		this.document.HorizontalMetrics = new ObjectRegistry(this.document);
		this.document.MaximumProfile = new MaximumProfileTable(this.document);
		this.document.Colors = new ColorTable(this.document);
		this.document.Names = new NameTable(this.document);
		this.document.Streams = new StreamTable(this.document);
		this.document.Dictionary = new ResourceDictionary(this.document);
		this.document.PostScript = new PostScriptTable(this.document);
		this.document.ContentWriter = new ContentWriter2(this.document);
		FontSettings missingGlyph = new FontSettings();
		missingGlyph.AdvanceWidth = 600d;
		// Going through EncodeGlyphs gives the location, metrics and glyph-count tables their
		// entries for this first glyph, which has advance width 600.
		this.EncodeGlyphs(missingGlyph);
		this.document.CharacterMap.Map(0xFFFF, 0);
	}

	/// <summary>
	/// Resources is set only by this constructor, and GetGlyphs reads its GlyphCount; style starts
	/// at its default until SubfamilyName is set.
	/// </summary>
	internal PdfFont(FontHost owner, FontFile document)
	{
		this.loadSync = new object();
		this.cmapSync = new object();
		this.metricsSync = new object();
		this.glyphMapper = new FontGlyphMapper(this);
		this.document = document;
		this.resources = new FontEventSink(this);
		this.owner = owner;
		this.style = default(FontStyle);
	}

	/// <summary>
	/// Stored in the glyph data options, not in the style field, so it is independent of Style.
	/// </summary>
	internal FontStyleSetting FontStyleSetting
	{
		get
		{
			return this.Document.GlyphData.Options.Style;
		}
		set
		{
			this.Document.GlyphData.Options.Style = value;
		}
	}

	public virtual FontFile Document
	{
		get
		{
			return this.document;
		}
		set
		{
			this.document = value;
		}
	}

	public virtual IFont Descriptor
	{
		get
		{
			// Triggers the one-time load; the result stays null when the font file has no font
			// data stream.
			this.EnsureLoaded();
			return this.descriptor;
		}
	}

	public FontFamily Glyphs
	{
		get
		{
			// Returns the same FontFactory.Family whatever this font's data is.
			return FontFactory.Family;
		}
	}

	FontFamily IFont.Glyphs
	{
		get
		{
			return this.Glyphs;
		}
	}

	public virtual string FullName
	{
		get
		{
			return this.fullName;
		}
		set
		{
			this.fullName = value;
			// Name table updates are skipped when the font file has no name table.
			if (this.Document.Names != null)
			{
				this.Document.Names.SetName(NameTable.NameID.FamilyName, this.familyName);
			}
		}
	}

	string IFont.FullName
	{
		get
		{
			return this.FullName;
		}
	}

	public virtual string SubfamilyName
	{
		get
		{
			return this.subfamilyName;
		}
		set
		{
			this.subfamilyName = value;
			// Style is recomputed from the new text on each set, before the name table is checked,
			// so it changes even without a name table.
			this.style = this.ParseStyle(this.subfamilyName);
			if (this.Document.Names != null)
			{
				this.Document.Names.SetName(NameTable.NameID.SubfamilyName, this.subfamilyName);
			}
		}
	}

	string IFont.SubfamilyName
	{
		get
		{
			return this.SubfamilyName;
		}
	}

	public virtual FontStyle Style
	{
		get
		{
			return this.style;
		}
	}

	FontStyle IFont.Style
	{
		get
		{
			return this.Style;
		}
	}

	public virtual string FamilyName
	{
		get
		{
			return this.familyName;
		}
		set
		{
			this.familyName = value;
			// Skipped when the name table or the new value is null, so setting null leaves both
			// name entries as they were.
			if (this.Document.Names != null && this.familyName != null)
			{
				this.Document.Names.SetName(NameTable.NameID.FullName, this.familyName);
				// The PostScript name entry gets the family name with every occurrence of a fixed
				// string removed.
				this.Document.Names.SetName(NameTable.NameID.PostScriptName, this.familyName.Replace(PdfDocumentActions.b("", 10), ""));
			}
		}
	}

	string IFont.FamilyName
	{
		get
		{
			return this.FamilyName;
		}
	}

	public virtual CMapTable CMap
	{
		get
		{
			// Double-checked locking creates one table even on concurrent first reads; it is built
			// from FamilyName at that moment, so a family name set later does not change it.
			if (this.cmap == null)
			{
				lock (this.cmapSync)
				{
					if (this.cmap == null)
					{
						this.cmap = new CMapTable(this.FamilyName);
					}
				}
			}
			return this.cmap;
		}
		set
		{
			this.cmap = value;
		}
	}

	CMapTable IFont.CMap
	{
		get
		{
			return this.CMap;
		}
	}

	CMapTable IFont.Metrics
	{
		get
		{
			if (this.metrics == null)
			{
				lock (this.metricsSync)
				{
					if (this.metrics == null)
					{
						this.metrics = new CMapTable(this.FamilyName);
					}
				}
			}
			return this.metrics;
		}
	}

	/// <summary>
	/// Metrics is write-only here; reads go through IFont.Metrics, which creates a table on first
	/// read if none was assigned.
	/// </summary>
	public virtual CMapTable Metrics
	{
		set
		{
			this.metrics = value;
		}
	}

	public virtual FontResources Resources
	{
		get
		{
			return this.resources;
		}
	}

	FontResources IFont.Resources
	{
		get
		{
			return this.Resources;
		}
	}

	GlyphSet IFont.GlyphSet
	{
		get
		{
			// Created on first read without a lock, bound to the Document current at that time.
			if (this.glyphSet == null)
			{
				this.glyphSet = new GlyphCollection(this.Document);
			}
			return this.glyphSet;
		}
	}

	public virtual FontEncoding GlyphMapper
	{
		get
		{
			return this.glyphMapper;
		}
	}

	FontEncoding IFont.GlyphMapper
	{
		get
		{
			return this.GlyphMapper;
		}
	}

	/// <summary>
	/// Index codes give their index directly and name codes are looked up in the glyph names; any
	/// other code, or a name code when there are no glyph names, yields 0.
	/// </summary>
	internal int GetGlyphIndex(CharacterCode code)
	{
		FontTable indexCode = code as FontTable;
		if (indexCode != null)
		{
			return indexCode.Index;
		}
		if (this.Document.GlyphNames != null)
		{
			GlyphNameCode nameCode = code as GlyphNameCode;
			if (nameCode != null)
			{
				return this.Document.GlyphNames.IndexOf(nameCode.Name);
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the new glyph's id; a glyph already in the glyph data returns its existing index
	/// instead.
	/// </summary>
	public ushort EncodeGlyphs(FontSettings glyph)
	{
		// For a run collection, each run's glyph is encoded first, then the collection itself goes
		// through the same steps.
		if (glyph is TextRunCollection)
		{
			TextRunCollection runs = (TextRunCollection)glyph;
			foreach (TextRun run in runs.Runs)
			{
				this.EncodeGlyphs(run.Glyph);
			}
		}
		if (this.Document.GlyphData.Contains(glyph))
		{
			return this.Document.GlyphData.IndexOf(glyph);
		}
		if (this.Document.GlyphData == null)
		{
			return 0;
		}
		// Read before the add, so the id equals the old count: with 3 glyphs the new one gets id 3
		// and the count becomes 4.
		ushort glyphId = this.Document.MaximumProfile.GlyphCount;
		byte[] data;
		this.Document.GlyphData.Add(glyph, out data);
		// The location list holds a leading 0 and then each glyph's end offset; offsets [0, 40]
		// plus 24 bytes of data give [0, 40, 64].
		if (this.Document.GlyphLocations.Offsets.Count == 0)
		{
			this.Document.GlyphLocations.Offsets.Add(0);
		}
		uint lastOffset = this.Document.GlyphLocations.Offsets.GetAt(this.Document.GlyphLocations.Offsets.Count - 1);
		this.Document.GlyphLocations.Offsets.Add((uint)(lastOffset + data.Length));
		// Each encoded glyph adds one metric entry, with the advance width cast to ushort and the
		// left side bearing cast to short.
		this.Document.HorizontalHeader.MetricCount++;
		this.Document.HorizontalMetrics.Entries.Add(new ObjectRegistry.MetricEntry((ushort)glyph.AdvanceWidth, (short)glyph.LeftSideBearing));
		this.Document.MaximumProfile.GlyphCount++;
		return glyphId;
	}

	/// <summary>
	/// Returns null for code types other than index and name codes.
	/// </summary>
	public virtual FontSettings GetGlyph(CharacterCode code)
	{
		FontSettings glyph = null;
		FontTable indexCode = code as FontTable;
		if (indexCode != null)
		{
			glyph = this.GetFontByIndex(indexCode.Index);
		}
		else
		{
			GlyphNameCode nameCode = code as GlyphNameCode;
			if (nameCode != null)
			{
				glyph = this.GetFont(nameCode.Name);
			}
		}
		return glyph;
	}

	public FontSettings GetFont(string name)
	{
		FontSettings glyph = null;
		if (this.Descriptor != null)
		{
			// The cast throws InvalidCastException if the loaded descriptor is not a
			// FontMetricsSource.
			glyph = ((FontMetricsSource)this.Descriptor).GetGlyphByName(name);
		}
		else if (this.Document.GlyphNames != null)
		{
			int index = this.Document.GlyphNames.IndexOf(name);
			glyph = this.GetFontByIndex(index);
		}
		return glyph;
	}

	public FontSettings GetFontByIndex(int index)
	{
		FontSettings glyph = null;
		if (this.Descriptor != null)
		{
			glyph = ((FontMetricsSource)this.Descriptor).GetGlyph(index);
		}
		else
		{
			glyph = this.Document.GlyphData.GetGlyph(index);
		}
		return glyph;
	}

	public CharacterCode[] GetGlyphs()
	{
		// One index code per glyph counted by Resources, numbered 0 through GlyphCount − 1.
		CharacterCode[] codes = new CharacterCode[this.Resources.GlyphCount];
		for (int i = 0; i < this.Resources.GlyphCount; i++)
		{
			codes[i] = new FontTable(i);
		}
		return codes;
	}

	CharacterCode[] IFont.GetGlyphs()
	{
		return this.GetGlyphs();
	}

	public GlyphIDTypeEnum GlyphIdType
	{
		get
		{
			return GlyphIDTypeEnum.Int32Index;
		}
	}

	GlyphIDTypeEnum IFont.GlyphIdType
	{
		get
		{
			return this.GlyphIdType;
		}
	}

	public FontHost Owner
	{
		get
		{
			return this.owner;
		}
	}

	FontHost IFont.Owner
	{
		get
		{
			return this.Owner;
		}
	}

	/// <summary>
	/// Sums each character's advance scaled to 1000 units per em, then scales to size: advance 600
	/// with 2048 units per em gives 292.97 per character, and at size 12 one such character
	/// measures 3.52. Characters with no code or glyph add nothing, and with no character map the
	/// result is 0.
	/// </summary>
	public double MeasureText(string text, double size)
	{
		double width = 0d;
		if (this.Document.CharacterMap != null)
		{
			for (int i = 0; i < text.Length; i++)
			{
				CharacterCode code = this.GlyphMapper.GetCharacterCode(text[i]);
				if (code != null)
				{
					FontSettings glyph = this.GetGlyph(code);
					if (glyph != null)
					{
						width += glyph.AdvanceWidth / glyph.UnitsPerEm * 1000d;
					}
				}
			}
		}
		return width * size / 1000d;
	}

	/// <summary>
	/// Index codes write that glyph, name codes write by name, and other code types write nothing.
	/// </summary>
	public virtual void WriteCharacter(CharacterCode code, CachedFont cache)
	{
		FontTable indexCode = code as FontTable;
		if (indexCode != null)
		{
			this.WriteGlyph(indexCode.Index, cache);
			return;
		}
		GlyphNameCode nameCode = code as GlyphNameCode;
		if (nameCode != null)
		{
			this.WriteText(nameCode.Name, cache);
		}
	}

	public void WriteText(string name, CachedFont cache)
	{
		if (this.Descriptor != null)
		{
			// Writing by name works only while no descriptor is loaded.
			throw new NotImplementedException(PdfDocumentActions.b("", 13));
		}
		if (this.Document.GlyphNames != null)
		{
			int index = this.Document.GlyphNames.IndexOf(name);
			this.WriteGlyph(index, cache);
		}
	}

	public void WriteGlyph(int index, CachedFont cache)
	{
		if (this.Descriptor != null)
		{
			throw new NotImplementedException(PdfDocumentActions.b("", 16));
		}
		this.Document.GlyphData.Write(index, cache);
	}

	private void EnsureLoaded()
	{
		if (!this.loaded)
		{
			lock (this.loadSync)
			{
				if (!this.loaded)
				{
					if (this.Document.FontData != null && this.Document.FontData.Stream != null)
					{
						// Loads through the shared FontManager loader with FontFactory.Default,
						// reading the font data stream.
						this.descriptor = FontManager.Instance.Loader.Load(FontFactory.Default, this.Document.FontData.Stream);
					}
					this.loaded = true;
				}
			}
		}
	}

	private FontStyle ParseStyle(string subfamily)
	{
		FontStyle result = default(FontStyle);
		if (subfamily != null)
		{
			// Lowercased first so the search ignores case.
			string lowered = subfamily.ToLower();
			if (lowered.IndexOf(PdfDocumentActions.b("", 8)) != -1)
			{
				result |= FontStyle.Italic;
			}
			if (lowered.IndexOf(PdfDocumentActions.b("", 8)) != -1)
			{
				result |= FontStyle.Bold;
			}
		}
		// A null subfamily, or one with no matching text, yields Regular rather than the default
		// value.
		if (result == default(FontStyle))
		{
			result = FontStyle.Regular;
		}
		return result;
	}
}
