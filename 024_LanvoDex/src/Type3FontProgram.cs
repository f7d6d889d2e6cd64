/*
 * Serves a font whose glyphs are held as an array and drawn through a content stream, answering
 * glyph, metric and name queries for callers of IFontProgram. A glyph request is resolved either
 * by index or by name, and a name goes through the character table's hashtable to an index.
 * BuildGlyph then picks a glyph through the char map, falls back to the missing glyph, and renders
 * it into a fresh result. The missing glyph must be set before any glyph is built, because
 * BuildGlyph reads from it on every call. MeasureString sums built glyph widths, and the file and
 * descriptor refs are created lazily on first read.
 */
using System;
using System.Collections;

internal class Type3FontProgram : sprᲈ, IFontProgram
{
	/// <summary>
	/// Helper objects receive this instance. The glyph array, missing glyph, names and refs stay
	/// null until their setters run.
	/// </summary>
	internal Type3FontProgram(sprᴟ data)
	{
		this.pageLock = new object();
		this.glyphLock = new object();
		this.metrics = new FontMetrics(this);
		this.charMap = new CharMap();
		this.names = new FontNameTable(this);
		this.tables = new CharacterMap(this);
		this.fontData = data;
		this.fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		this.pageList = new System.Collections.ArrayList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CharMap GetCharMap()
	{
		return this.charMap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal spr᭱[] GetGlyphs()
	{
		return this.glyphArray;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGlyphs(spr᭱[] glyphs)
	{
		this.glyphArray = glyphs;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr᭱ GetMissingGlyph()
	{
		return this.missingGlyph;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMissingGlyph(spr᭱ glyph)
	{
		this.missingGlyph = glyph;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList GetPageList()
	{
		return this.pageList;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprḍ GetEncoding()
	{
		return sprị.ᜀ();
	}

	sprḍ IFontProgram.ᜀ()
	{
		return this.GetEncoding();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string GetFontName()
	{
		return this.fontName;
	}

	string IFontProgram.ᜃ()
	{
		return this.GetFontName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetFontName(string value)
	{
		this.fontName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string GetSubtype()
	{
		return this.subtype;
	}

	string IFontProgram.ᜄ()
	{
		return this.GetSubtype();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetSubtype(string value)
	{
		this.subtype = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual PageRef GetFileRef()
	{
		// Double-checked creation: the outer test skips locking once the ref exists, and the inner
		// test stops two racing threads from each creating one. A null subtype gives an
		// empty-string name.
		if (PageRef.ᜁ(this.fileRef, (string)null))
		{
			lock (this.pageLock)
			{
				if (PageRef.ᜁ(this.fileRef, (string)null))
				{
					this.fileRef = new PageRef((this.GetSubtype() != (string)null) ? this.GetSubtype() : string.Empty);
				}
			}
		}
		return this.fileRef;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetFileRef(PageRef value)
	{
		this.fileRef = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual PageRef GetDescriptorRef()
	{
		// Uses a separate lock from the file ref, so creating one ref never waits on the other.
		if (PageRef.ᜁ(this.descriptorRef, (string)null))
		{
			lock (this.glyphLock)
			{
				if (PageRef.ᜁ(this.descriptorRef, (string)null))
				{
					this.descriptorRef = new PageRef((this.GetSubtype() != (string)null) ? this.GetSubtype() : string.Empty);
				}
			}
		}
		return this.descriptorRef;
	}

	PageRef IFontProgram.ᜆ()
	{
		return this.GetDescriptorRef();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetDescriptorRef(PageRef value)
	{
		this.descriptorRef = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string GetBaseFont()
	{
		return this.baseFont;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetBaseFont(string value)
	{
		this.baseFont = value;
		// The style is re-derived on every set, so a base font named "Arial,BoldItalic" yields
		// Bold and Italic.
		this.fontStyle = this.ParseFontStyle(this.baseFont);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual LanvoDex.General.Paper.Font.Common.FontStyle GetFontStyle()
	{
		return this.fontStyle;
	}

	LanvoDex.General.Paper.Font.Common.FontStyle IFontProgram.ᜂ()
	{
		return this.GetFontStyle();
	}

	[System.Runtime.CompilerServices.SpecialName]
	sprẒ IFontProgram.ᜇ()
	{
		return this.names;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual FontInfo GetMetrics()
	{
		return this.metrics;
	}

	FontInfo IFontProgram.ᜈ()
	{
		return this.GetMetrics();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual sprṧ GetTables()
	{
		return this.tables;
	}

	sprṧ IFontProgram.ᜉ()
	{
		return this.GetTables();
	}

	public virtual sprἛ GetGlyph(sprᷟ glyphId)
	{
		GlyphIndex glyphIndex = glyphId as GlyphIndex;
		// An index goes straight to BuildGlyph, a character code is resolved by name, and any
		// other id type throws.
		if (GlyphIndex.ᜀ(glyphIndex, null))
		{
			return this.BuildGlyph(glyphIndex.ᜂ());
		}
		CharCode charCode = glyphId as CharCode;
		if (sprᷟ.ᜀ(charCode, null))
		{
			return this.GetGlyphByName(charCode.ᜂ());
		}
		throw new spr᭮(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	sprἛ IFontProgram.ᜀ(sprᷟ glyphId)
	{
		return this.GetGlyph(glyphId);
	}

	public sprἛ GetGlyphByName(string name)
	{
		// GetGlyphIndex returns -1 when the name cannot be resolved, and that becomes a null glyph
		// here.
		int index = this.GetGlyphIndex(name);
		if (index != -1)
		{
			return this.BuildGlyph(index);
		}
		return (sprἛ)null;
	}

	internal int GetGlyphIndex(string name)
	{
		// Resolution takes two steps: the hashtable maps the name to a code, and the table's
		// lookup for that code, cast to char, must yield a GlyphIndex. Any other table type, or an
		// unknown name, gives -1.
		CharacterMap characterMap = this.GetTables() as CharacterMap;
		if (characterMap != null)
		{
			System.Collections.Hashtable hashtable = characterMap.ᜁ();
			if (hashtable.ContainsKey(name))
			{
				return ((GlyphIndex)this.GetTables().ᜁ((char)(int)hashtable[name])).ᜂ();
			}
		}
		return -1;
	}

	public sprἛ BuildGlyph(int code)
	{
		// The missing glyph stays in use when the array is null or empty, or when the mapped byte
		// index lies past the array's end. A code the char map rejects returns null instead.
		spr᭱ glyph = this.GetMissingGlyph();
		if (this.glyphArray != null && this.glyphArray.Length != 0)
		{
			if (!this.GetCharMap().ᜀ().ᜁ(code))
			{
				return null;
			}
			byte index = this.GetCharMap().ᜀ().ᜀ(code);
			if (index < this.glyphArray.Length)
			{
				glyph = this.glyphArray[index];
			}
		}
		// The width comes from whichever glyph was chosen and is handed to the renderer before the
		// stream is processed.
		double width = glyph.ᜁ().ᜀ;
		int first;
		int second;
		this.charMap.ᜇ().ᜀ(code, out first, out second);
		// The stream is always built from the missing glyph's data, whatever glyph was chosen. The
		// renderer is registered before the stream runs with the code's two looked-up metric
		// values.
		ContentStream contentStream = new ContentStream(this.GetMissingGlyph().ᜂ().ᜌ);
		sprἛ result = new sprἛ();
		sprᾋ renderer = new sprᾋ(contentStream, this, glyph, result);
		contentStream.ᜀ(renderer);
		renderer.jzn().ᜀ(width);
		contentStream.ᜁ(new TextMetrics(this.charMap.ᜇ().ᜀ(), first, second));
		return result;
	}

	sprᷟ[] IFontProgram.ᜊ()
	{
		// The array holds one GlyphIndex per map entry, numbered 0 up to the count minus 1.
		sprᷟ[] array = new sprᷟ[this.charMap.ᜇ().ᜅ()];
		int num = 0;
		for (int i = 0; i < this.charMap.ᜇ().ᜅ(); i++)
		{
			array[num] = new GlyphIndex(i);
			num++;
		}
		return array;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GetGlyphIdType()
	{
		return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
	}

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFontProgram.ᜋ()
	{
		return this.GetGlyphIdType();
	}

	[System.Runtime.CompilerServices.SpecialName]
	sprᴟ IFontProgram.ᜌ()
	{
		return this.fontData;
	}

	// 
	// Lets you measure a string and returns it's width in points
	// 
	public double MeasureString(string text, double fontSize)
	{
		double width = 0.0;
		// For each character, the candidate names are tried in order, and the first one that is in
		// the hashtable and builds a non-null glyph adds its width. Characters with no match add
		// nothing.
		System.Collections.Hashtable hashtable = ((CharacterMap)this.GetTables()).ᜂ();
		for (int position = 0; position < text.Length; position++)
		{
			string[] candidates = EncodingTable.ᜀ().ᜀ((int)text[position]);
			for (int i = 0; i < candidates.Length; i++)
			{
				string name = candidates[i];
				if (hashtable.ContainsKey(name))
				{
					sprἛ glyph = this.GetGlyph(new GlyphIndex((int)hashtable[name]));
					if (glyph != null)
					{
						width += glyph.ᜃ();
						break;
					}
				}
			}
		}
		// Widths are in thousandths of the font size, so a total of 500 at size 12 gives 6 points.
		return width * fontSize / 1000.0;
	}

	// 
	// Converts a font name to a font style
	// 
	private LanvoDex.General.Paper.Font.Common.FontStyle ParseFontStyle(string name)
	{
		// The match is a case-insensitive substring test, so "SemiBoldItalic" sets both flags. A
		// null name, or one with neither word, yields Regular.
		LanvoDex.General.Paper.Font.Common.FontStyle result = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		if (name != null)
		{
			string text = name.ToLower();
			if (text.IndexOf("bold") != -1)
			{
				result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}
			if (text.IndexOf("italic") != -1)
			{
				result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
		}
		if (result == default(LanvoDex.General.Paper.Font.Common.FontStyle))
		{
			result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
		}
		return result;
	}
}
