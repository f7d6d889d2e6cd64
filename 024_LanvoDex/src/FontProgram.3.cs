internal partial class FontProgram : spr᳑, IFont
{
	/// <summary>
	/// Each font gets its own lock objects, table wrappers and empty pending list, so instances
	/// share no state; the wrappers receive this instance, and the style starts at the default
	/// value until SetFontName parses one.
	/// </summary>
	internal FontProgram(IFontSource fontSource)
	{
		baseFontLock = new object();
		familyLock = new object();
		charMap = new CharMapTable(this);
		tables = new spr⃮();
		glyphNames = new PostScriptTable(this);
		glyphIndexes = new GlyphIndexTable(this);
		source = fontSource;
		style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		pending = new System.Collections.ArrayList();
	}

	internal spr⃮ Tables()
	{
		return tables;
	}

	internal TableEntry[] TableEntries()
	{
		return tableEntries;
	}

	internal void SetTableEntries(TableEntry[] entries)
	{
		tableEntries = entries;
	}

	public TableEntry Table()
	{
		return table;
	}

	public void SetTable(TableEntry entry)
	{
		table = entry;
	}

	internal System.Collections.ArrayList Pending()
	{
		return pending;
	}

	public FontObjectModel FontObject()
	{
		return ib.ᜀ();
	}

	FontObjectModel IFont.ᜂ()
	{
		return FontObject();
	}

	public virtual string ItemName()
	{
		return itemName;
	}

	string IFont.ᜅ()
	{
		return ItemName();
	}

	public virtual void SetItemName(string value)
	{
		itemName = value;
	}

	public virtual string DisplayName()
	{
		return displayName;
	}

	string IFont.ᜆ()
	{
		return DisplayName();
	}

	public virtual void SetDisplayName(string value)
	{
		displayName = value;
	}

	public virtual spr៍ BaseFontName()
	{
		// Double-checked locking builds the name lazily from DisplayName, using an empty string
		// when DisplayName is null, so concurrent first calls create it only once; a value passed
		// to SetBaseFontName is returned as is.
		if (spr៍.ᜁ(baseFontName, (string)null))
		{
			lock (baseFontLock)
			{
				if (spr៍.ᜁ(baseFontName, (string)null))
				{
					baseFontName = new spr៍(DisplayName() ?? string.Empty);
				}
			}
		}
		return baseFontName;
	}

	spr៍ IFont.ᜇ()
	{
		return BaseFontName();
	}

	public virtual void SetBaseFontName(spr៍ value)
	{
		baseFontName = value;
	}

	public virtual spr៍ FamilyName()
	{
		// Same lazy pattern as BaseFontName, with its own lock: for example, DisplayName "Arial"
		// yields a family name built from "Arial" unless SetFamilyName set one first.
		if (spr៍.ᜁ(familyName, (string)null))
		{
			lock (familyLock)
			{
				if (spr៍.ᜁ(familyName, (string)null))
				{
					familyName = new spr៍(DisplayName() ?? string.Empty);
				}
			}
		}
		return familyName;
	}

	spr៍ IFont.ᜈ()
	{
		return FamilyName();
	}

	public virtual void SetFamilyName(spr៍ value)
	{
		familyName = value;
	}

	public virtual string FontName()
	{
		return fontName;
	}

	string IFont.ᜃ()
	{
		return FontName();
	}

	public virtual void SetFontName(string value)
	{
		fontName = value;
		// The style is recomputed on every set, so Style always reflects the latest font name.
		style = ParseStyle(fontName);
	}

	public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return style;
	}

	LanvoDex.General.Paper.Font.Common.FontStyle IFont.ᜄ()
	{
		return Style();
	}

	IGlyphNames IFont.ᜉ()
	{
		return glyphNames;
	}

	public virtual sprᩛ CharMap()
	{
		return charMap;
	}

	sprᩛ IFont.ᜊ()
	{
		return CharMap();
	}

	public virtual sprṆ GlyphIndexes()
	{
		return glyphIndexes;
	}

	sprṆ IFont.ᜋ()
	{
		return GlyphIndexes();
	}

	/// <summary>
	/// An index identifier goes straight to CreateGlyph; a name identifier goes through the name
	/// lookup and can yield null when the name is unknown; any other identifier type throws
	/// FontException.
	/// </summary>
	public virtual GlyphRun ResolveGlyph(sprᤩ glyphId)
	{
		int messageKey = 7;
		sprὃ glyphIndex = glyphId as sprὃ;
		if (glyphIndex != null)
		{
			return CreateGlyph(glyphIndex.ᜂ());
		}
		StringItem glyphName = glyphId as StringItem;
		if (glyphName != null)
		{
			return GetGlyphByName(glyphName.ᜂ());
		}
		throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
	}

	GlyphRun IFont.ᜀ(sprᤩ glyphId)
	{
		return ResolveGlyph(glyphId);
	}

	public GlyphRun GetGlyphByName(string name)
	{
		int index = GetGlyphIndex(name);
		if (index != -1)
		{
			return CreateGlyph(index);
		}
		return null;
	}

	/// <summary>
	/// Returns -1 when GlyphIndexes is not a GlyphIndexTable or the name is absent; otherwise the
	/// name's hashtable value is cast to char and looked up again, and that result must be an sprὃ
	/// or the cast throws.
	/// </summary>
	internal int GetGlyphIndex(string name)
	{
		GlyphIndexTable indexTable = GlyphIndexes() as GlyphIndexTable;
		if (indexTable == null)
		{
			return -1;
		}
		System.Collections.Hashtable hashtable = indexTable.ᜁ();
		if (!hashtable.ContainsKey(name))
		{
			return -1;
		}
		sprὃ glyphIndex = (sprὃ)GlyphIndexes().ᜁ((char)(int)hashtable[name]);
		return glyphIndex.ᜂ();
	}

	/// <summary>
	/// The default entry is Table(); when tableEntries is non-empty, a per-glyph byte selects an
	/// entry, and a byte past the array end keeps the default. The selected entry supplies the
	/// value passed to the drawer, while the render context is always built from Table().
	/// </summary>
	public GlyphRun CreateGlyph(int index)
	{
		double num = 0.0;
		TableEntry entry = Table();
		if (tableEntries != null && tableEntries.Length != 0)
		{
			// For example, with three entries a byte of 2 selects tableEntries[2], while 5 falls
			// back to Table().
			byte entryIndex = Tables().ᜀ().ᜀ(index);
			if (entryIndex < tableEntries.Length)
			{
				entry = tableEntries[entryIndex];
			}
		}
		num = entry.ᜁ().ᜀ;
		int width;
		int height;
		tables.ᜇ().ᜀ(index, out width, out height);
		RenderContext context = new RenderContext(Table().ᜂ().ᜌ);
		GlyphRun glyph = new GlyphRun();
		GlyphDrawer drawer = new GlyphDrawer(context, this, entry, glyph);
		context.ᜀ(drawer);
		drawer.hfd().ᜀ(num);
		context.ᜁ(new GlyphMetrics(tables.ᜇ().ᜀ(), width, height));
		return glyph;
	}

	sprᤩ[] IFont.ᜌ()
	{
		// Identifiers are simply 0 through count minus one, one per glyph.
		sprᤩ[] array = new sprᤩ[tables.ᜇ().ᜅ()];
		int num = 0;
		for (int i = 0; i < tables.ᜇ().ᜅ(); i++)
		{
			array[num] = new sprὃ(i);
			num++;
		}
		return array;
	}

	public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType()
	{
		return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
	}

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFont.ᜍ()
	{
		return GlyphIdType();
	}

	IFontSource IFont.ᜎ()
	{
		return source;
	}

	/// <summary>
	/// For each character, the encoding's candidate names are tried in order, and the first name
	/// found in the map whose glyph resolves adds glyph.ᜃ(); characters with no match add nothing.
	/// The sum is scaled per 1000 units: 1500 at size 12 gives 18. A null text throws.
	/// </summary>
	public double GetStringWidth(string text, double fontSize)
	{
		double num = 0.0;
		System.Collections.Hashtable glyphCodeNameMap = ((GlyphIndexTable)GlyphIndexes()).ᜂ();
		for (int i = 0; i < text.Length; i++)
		{
			string[] names = Encodings.ᜀ().ᜀ((int)text[i]);
			for (int j = 0; j < names.Length; j++)
			{
				string name = names[j];
				if (!glyphCodeNameMap.ContainsKey(name))
				{
					continue;
				}
				GlyphRun glyph = ResolveGlyph(new sprὃ((int)glyphCodeNameMap[name]));
				if (glyph != null)
				{
					num += glyph.ᜃ();
					break;
				}
			}
		}
		return num * fontSize / 1000.0;
	}

	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string name)
	{
		int num = 11;
		LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		// A null name sets no flags and so falls through to Regular.
		if (name != null)
		{
			string lower = name.ToLower();
			if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", num)) != -1)
			{
				fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
			if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", num)) != -1)
			{
				fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}
		}
		// Only when no substring matched is the style forced to Regular.
		if ((int)fontStyle != 0)
		{
			return fontStyle;
		}
		fontStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
		return fontStyle;
	}
}
