internal partial class FontBase : sprᵯ, IFontProgram
{
	/// <summary>
	/// Returns the glyph cache created in the constructor; GetGlyphByCode and the CharCode
	/// enumeration read their code-to-index and metric lookups from it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal GlyphCache GetGlyphCache()
	{
		return ᜇ;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal GlyphRecord[] GetGlyphs()
	{
		// May be null or empty; GetGlyphByCode then falls back to the single record from
		// GetGlyphRecord.
		return kvf;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGlyphs(GlyphRecord[] glyphs)
	{
		kvf = glyphs;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GlyphRecord GetGlyphRecord()
	{
		// Fallback record used by GetGlyphByCode when no per-glyph record applies, and also the
		// record the glyph builder is always made from.
		return kve;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetGlyphRecord(GlyphRecord glyphRecord)
	{
		kve = glyphRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList GetSubsets()
	{
		return kvk;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FontOptions GetOptions()
	{
		// Uses no instance state and returns whatever FontOptionsFactory.ᜀ() yields.
		return FontOptionsFactory.ᜀ();
	}

	/// <summary>
	/// The explicit interface members call the public virtual getters, so overrides in subclasses
	/// such as FontWrapper also apply when the font is reached through IFontProgram.
	/// </summary>
	FontOptions IFontProgram.ᜀ()
	{
		return this.GetOptions();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string GetFamilyName()
	{
		return kvc;
	}

	string IFontProgram.ᜃ()
	{
		return this.GetFamilyName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetFamilyName(string familyName)
	{
		kvc = familyName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string GetBaseName()
	{
		return kvb;
	}

	string IFontProgram.ᜄ()
	{
		return this.GetBaseName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetBaseName(string baseName)
	{
		kvb = baseName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual FontName GetPrimaryFontName()
	{
		// Lazy creation with double-checked locking on the dedicated lock kvl. The name is built
		// from the base name at the first call, so a later SetBaseName does not change an already
		// cached name.
		if (kvi == null)
		{
			lock (kvl)
			{
				if (kvi == null)
				{
					// A null base name becomes an empty string, so this never passes null to
					// FontName.
					kvi = new FontName(GetBaseName() ?? string.Empty);
				}
			}
		}
		return kvi;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetPrimaryFontName(FontName fontName)
	{
		kvi = fontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual FontName GetSecondaryFontName()
	{
		// Same lazy pattern as the primary name, but it uses its own lock kvm so the two names do
		// not block each other.
		if (kvj == null)
		{
			lock (kvm)
			{
				if (kvj == null)
				{
					kvj = new FontName(GetBaseName() ?? string.Empty);
				}
			}
		}
		return kvj;
	}

	FontName IFontProgram.ᜆ()
	{
		return this.GetSecondaryFontName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetSecondaryFontName(FontName fontName)
	{
		kvj = fontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string GetDisplayName()
	{
		return kvd;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetDisplayName(string displayName)
	{
		kvd = displayName;
		// The style is derived again on every display-name change, so GetStyle reflects the most
		// recent value passed here.
		kvg = ParseStyle(kvd);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual LanvoDex.General.Paper.Font.Common.FontStyle GetStyle()
	{
		return kvg;
	}

	LanvoDex.General.Paper.Font.Common.FontStyle IFontProgram.ᜂ()
	{
		return this.GetStyle();
	}

	[System.Runtime.CompilerServices.SpecialName]
	FontMetrics IFontProgram.ᜇ()
	{
		// Returns the FontCharMap built in the constructor.
		return ᜈ;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual sprᫎ GetDataSource()
	{
		return ᜆ;
	}

	sprᫎ IFontProgram.ᜈ()
	{
		return this.GetDataSource();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual FontHandle GetHandle()
	{
		return ᜉ;
	}

	FontHandle IFontProgram.ᜉ()
	{
		return this.GetHandle();
	}

	/// <summary>
	/// The lock objects are created here so the lazy name getters always have something to lock.
	/// Helper objects receive this font. The style starts as the enum default, not Regular, until
	/// SetDisplayName runs. The names and glyph records stay null until they are set.
	/// </summary>
	internal FontBase(spr᫃ source)
	{
		kvl = new object();
		kvm = new object();
		ᜆ = new spr᮫(this);
		ᜇ = new GlyphCache();
		ᜈ = new FontCharMap(this);
		ᜉ = new sprẦ(this);
		kvh = source;
		kvg = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		kvk = new System.Collections.ArrayList();
	}

	/// <summary>
	/// A name is resolved through the handle's tables, and a numeric spr᷌ is used as the code
	/// directly. Any other CharCode type, and null, throws FontException.
	/// </summary>
	public virtual sprᯱ GetGlyph(CharCode charCode)
	{
		if (charCode is CharCodeName)
		{
			return FindGlyph(((CharCodeName)charCode).ᜂ());
		}
		if (charCode is spr᷌)
		{
			return GetGlyphByCode(((spr᷌)charCode).ᜂ());
		}
		throw new FontException("memberId");
	}

	/// <summary>
	/// Returns null when GetCharCode reports -1 for an unknown name.
	/// </summary>
	public sprᯱ FindGlyph(string charName)
	{
		int code = GetCharCode(charName);
		if (code != -1)
		{
			return GetGlyphByCode(code);
		}
		return null;
	}

	/// <summary>
	/// Only an sprẦ handle can resolve names. The table value is an int that is narrowed to char,
	/// mapped by the handle, and must come back as spr᷌ or the cast throws. The method returns -1
	/// when the handle is not sprẦ or the name is absent.
	/// </summary>
	internal int GetCharCode(string charName)
	{
		sprẦ handle = GetHandle() as sprẦ;
		if (handle != null)
		{
			System.Collections.Hashtable charIds = handle.ᜁ();
			if (charIds.ContainsKey(charName))
			{
				spr᷌ code = (spr᷌)GetHandle().ᜁ((char)(int)charIds[charName]);
				return code.ᜂ();
			}
		}
		return -1;
	}

	/// <summary>
	/// The per-glyph index is a byte from the cache. For example, with three records, an index of 5
	/// falls back to GetGlyphRecord(), which must then be non-null because its width is read next.
	/// </summary>
	public sprᯱ GetGlyphByCode(int code)
	{
		double width = 0.0;
		GlyphRecord glyphRecord = GetGlyphRecord();
		if (kvf != null)
		{
			if (kvf.Length != 0)
			{
				byte glyphId = GetGlyphCache().ᜀ().ᜀ(code);
				if (glyphId < kvf.Length)
				{
					glyphRecord = kvf[glyphId];
				}
			}
		}
		width = glyphRecord.ᜁ().ᜀ;
		// Two values for the code come out of the cache's metric source and go into the
		// GlyphMetrics below.
		ᜇ.ᜇ().ᜀ(code, out int firstValue, out int secondValue);
		sprẉ glyphBuilder = new sprẉ(GetGlyphRecord().ᜂ().ᜌ);
		sprᯱ glyph = new sprᯱ();
		// glyphData links the builder, this font, the chosen record and the empty glyph, and it is
		// attached to the builder before the width and metrics are filled in.
		sprᰲ glyphData = new sprᰲ(glyphBuilder, this, glyphRecord, glyph);
		glyphBuilder.ᜀ(glyphData);
		glyphData.fpr().ᜀ(width);
		glyphBuilder.ᜁ(new GlyphMetrics(ᜇ.ᜇ().ᜀ(), firstValue, secondValue));
		return glyph;
	}

	CharCode[] IFontProgram.ᜊ()
	{
		// Yields spr᷌ codes 0 to n-1, where n is ᜇ.ᜇ().ᜅ() and is read again on each pass. For
		// example, n = 3 gives 0, 1 and 2.
		CharCode[] codes = new CharCode[ᜇ.ᜇ().ᜅ()];
		int index = 0;
		int glyphIndex = 0;
		while (true)
		{
			if (glyphIndex >= ᜇ.ᜇ().ᜅ())
			{
				return codes;
			}
			codes[index] = new spr᷌(glyphIndex);
			index++;
			glyphIndex++;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GetGlyphIdType()
	{
		// Always Int32Index; it ignores any font data.
		return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
	}

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFontProgram.ᜋ()
	{
		return this.GetGlyphIdType();
	}

	[System.Runtime.CompilerServices.SpecialName]
	spr᫃ IFontProgram.ᜌ()
	{
		return kvh;
	}

	/// <summary>
	/// For each character, the first candidate name that appears in the handle's ᜂ() table and
	/// yields a non-null glyph adds that glyph's width. Characters with no match add nothing. The
	/// sum is in thousandths of the size, so widths of 500 and 250 at size 12 give 9. The handle
	/// must be sprẦ, or the cast throws.
	/// </summary>
	public double MeasureString(string text, double fontSize)
	{
		double width = 0.0;
		System.Collections.Hashtable charIds = ((sprẦ)GetHandle()).ᜂ();
		int charIndex = 0;
		while (charIndex < text.Length)
		{
			string[] charNames = sprᨗ.ᜀ().ᜀ(text[charIndex]);
			string[] names = charNames;
			int nameIndex = 0;
			while (nameIndex < names.Length)
			{
				string name = names[nameIndex];
				if (charIds.ContainsKey(name))
				{
					int charId = (int)charIds[name];
					sprᯱ glyph = GetGlyph(new spr᷌(charId));
					if (glyph != null)
					{
						width += glyph.ᜃ();
						break;
					}
				}
				nameIndex++;
			}
			charIndex++;
		}
		return width * fontSize / 1000.0;
	}

	/// <summary>
	/// Matches lowercase substrings, so "Bold Italic" gives Italic|Bold and "SemiBold" gives Bold.
	/// Null or no match gives Regular.
	/// </summary>
	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string styleName)
	{
		LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		if (styleName != null)
		{
			string text = styleName.ToLower();
			if (text.IndexOf("italic") != -1)
			{
				fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
			if (text.IndexOf("bold") != -1)
			{
				fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}
		}
		if (fontStyle == default(LanvoDex.General.Paper.Font.Common.FontStyle))
		{
			fontStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
		}
		return fontStyle;
	}
}
