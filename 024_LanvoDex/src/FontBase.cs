/*
 * Holds a font's names, style, table records and lookup helpers, and renders glyphs into
 * TextRenderResult objects. Render accepts a glyph id or a character name. Names go through
 * GetGlyphId, which maps them to an id via the FontDictionary hashtable, and both paths end in
 * RenderGlyph. RenderGlyph picks a TableRecord by asking the CMapTable for an index into Tables,
 * falls back to Header, and drives a ContentWriter with a TextOperation. MeasureString reuses
 * Render for each character, and Primary and Secondary each build their value lazily under their
 * own lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Font.Common;

internal partial class FontBase : spr᳒, IFontData
{
	/// <summary>
	/// Guards the lazy build in Primary; Secondary takes secondaryLock, so the two do not contend.
	/// </summary>
	internal object primaryLock = new object();
	internal object secondaryLock = new object();
	internal sprᩚ loader;
	internal CMapTable cmapTable;
	internal IFontTableSource tableSource;
	internal sprṋ dictionary;

	internal FontBase(FontDocument document)
	{
		// Each helper receives this instance, so helpers are created before any other field is
		// assigned.
		loader = new FontRecordReader(this);
		cmapTable = new CMapTable();
		tableSource = new FontFileReader(this);
		dictionary = new FontDictionary(this);
		ncn = document;
		// Style stays at this enum default until SetStyleName runs ParseStyle.
		ncm = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		ncq = new ArrayList();
	}

	[SpecialName]
	internal CMapTable Records()
	{
		
			return cmapTable;
	}

	[SpecialName]
	internal TableRecord[] Tables()
	{
		
			return ncl;
	}

	[SpecialName]
	internal void SetTables(TableRecord[] tables)
	{
		
			ncl = tables;
	}

	[SpecialName]
	public TableRecord Header()
	{
		
			return nck;
	}

	[SpecialName]
	public void SetHeader(TableRecord header)
	{
		
			nck = header;
	}

	[SpecialName]
	internal ArrayList Buffers()
	{
		
			return ncq;
	}

	[SpecialName]
	public FontSource Source()
	{
		
			// Reads no instance state; it returns FontFactory.ᜀ() for every font.
			return FontFactory.ᜀ();
	}

	FontSource IFontData.ᜂ()
	{
		return this.Source();
	}

	[SpecialName]
	public virtual string FullName()
	{
		
			return nci;
	}

	string IFontData.ᜅ()
	{
		return this.FullName();
	}

	[SpecialName]
	public virtual void SetFullName(string value)
	{
		
			nci = value;
	}

	[SpecialName]
	public virtual string FontName()
	{
		
			return nch;
	}

	string IFontData.ᜆ()
	{
		return this.FontName();
	}

	[SpecialName]
	public virtual void SetFontName(string value)
	{
		
			nch = value;
	}

	[SpecialName]
	public virtual spr៍ Primary()
	{
		lock (primaryLock)
		{
			// When the spr៍.ᜁ check against null succeeds, nco is rebuilt from FontName, using an
			// empty string if FontName is null.
			if (spr៍.ᜁ(nco, (string)null))
			{
				// FontName is virtual, so an override decides which name seeds this value.
				nco = new spr៍(FontName() != null ? FontName() : string.Empty);
			}
		}
		return nco;
	}

	spr៍ IFontData.ᜇ()
	{
		return this.Primary();
	}

	[SpecialName]
	public virtual void SetPrimary(spr៍ value)
	{
		
			nco = value;
	}

	[SpecialName]
	public virtual spr៍ Secondary()
	{
		lock (secondaryLock)
		{
			if (spr៍.ᜁ(ncp, (string)null))
			{
				ncp = new spr៍(FontName() != null ? FontName() : string.Empty);
			}
		}
		return ncp;
	}

	spr៍ IFontData.ᜈ()
	{
		return this.Secondary();
	}

	[SpecialName]
	public virtual void SetSecondary(spr៍ value)
	{
		
			ncp = value;
	}

	[SpecialName]
	public virtual string StyleName()
	{
		
			return ncj;
	}

	string IFontData.ᜃ()
	{
		return this.StyleName();
	}

	[SpecialName]
	public virtual void SetStyleName(string value)
	{
		
			ncj = value;
			// Style is recomputed on every set; for example "Bold Italic" lowercases and matches
			// both flags.
			ncm = ParseStyle(ncj);
	}

	[SpecialName]
	public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		
			return ncm;
	}

	LanvoDex.General.Paper.Font.Common.FontStyle IFontData.ᜄ()
	{
		return this.Style();
	}

	[SpecialName]
	IFontTableSource IFontData.ᜉ()
	{

			return tableSource;
	}

	[SpecialName]
	public virtual sprᩚ Loader()
	{

			return loader;
	}

	sprᩚ IFontData.ᜊ()
	{
		return this.Loader();
	}

	[SpecialName]
	public virtual sprṋ Dictionary()
	{

			return dictionary;
	}

	sprṋ IFontData.ᜋ()
	{
		return this.Dictionary();
	}

	public virtual TextRenderResult Render(sprᤫ glyph)
	{
		sprὅ glyphId = glyph as sprὅ;
		// A glyph id is tried first, then a character name; any other kind throws spr᭄ with an
		// empty message.
		if (sprὅ.ᜀ(glyphId, (object)null))
		{
			return RenderGlyph(glyphId.ᜂ());
		}
		CharacterName characterName = glyph as CharacterName;
		if (sprᤫ.ᜀ(characterName, (object)null))
		{
			return RenderName(characterName.ᜂ());
		}
		throw new spr᭄("");
	}

	TextRenderResult IFontData.ᜀ(sprᤫ glyph)
	{
		return this.Render(glyph);
	}

	public TextRenderResult RenderName(string name)
	{
		int num = GetGlyphId(name);
		// -1 marks an unknown name, which yields null rather than an exception.
		if (num != -1)
		{
			return RenderGlyph(num);
		}
		return null;
	}

	internal int GetGlyphId(string name)
	{
		// If Dictionary() is not a FontDictionary, for instance because an override returns
		// another type, the result is -1.
		FontDictionary fontDictionary = Dictionary() as FontDictionary;
		if (fontDictionary != null)
		{
			System.Collections.Hashtable hashtable = fontDictionary.ᜁ();
			if (hashtable.ContainsKey(name))
			{
				// The hashtable value must be a boxed int for the unboxing cast to succeed, and
				// the entry it selects must be a sprὅ.
				return ((sprὅ)Dictionary().ᜁ((char)(int)hashtable[name])).ᜂ();
			}
		}
		return -1;
	}

	public TextRenderResult RenderGlyph(int glyphId)
	{
		int result;
		int offset;
		TableRecord record = Header();
		// Header is used when Tables is null or empty, or when the returned index is past the end;
		// for example, with 3 tables and index 5, Header applies. Because the index is a byte,
		// only entries 0–255 are reachable.
		if (ncl != null && ncl.Length != 0)
		{
			byte index = Records().ᜀ().ᜀ(glyphId);
			if (index < ncl.Length)
			{
				record = ncl[index];
			}
		}
		double num = record.ᜁ().ᜀ;
		// The two out values become the run's position data in the TextRun2 below.
		cmapTable.ᜇ().ᜀ(glyphId, out result, out offset);
		// The writer is built from Header even when another record was chosen above.
		ContentWriter writer = new ContentWriter(Header().ᜂ().ᜌ);
		TextRenderResult renderResult = new TextRenderResult();
		// The returned result is the one handed to this operation; this method never sets it
		// directly.
		TextOperation operation = new TextOperation(writer, this, record, renderResult);
		writer.ᜀ(operation);
		// Runs after the writer has received the operation, passing the value read from the chosen
		// record.
		operation.hfb().ᜀ(num);
		writer.ᜁ(new TextRun2(cmapTable.ᜇ().ᜀ(), result, offset));
		return renderResult;
	}

	sprᤫ[] IFontData.ᜌ()
	{
		// Produces one sprὅ per index from 0 to count − 1; for example, a count of 3 gives ids 0,
		// 1 and 2.
		sprᤫ[] array = new sprᤫ[cmapTable.ᜇ().ᜅ()];
		int num = 0;
		int num2 = 0;
		while (num2 < cmapTable.ᜇ().ᜅ())
		{
			array[num] = new sprὅ(num2);
			num++;
			num2++;
		}
		return array;
	}

	[SpecialName]
	public GlyphIDTypeEnum IdType()
	{
		
			// Constant for every instance.
			return GlyphIDTypeEnum.Int32Index;
	}

	GlyphIDTypeEnum IFontData.ᜍ()
	{
		return this.IdType();
	}

	[SpecialName]
	FontDocument IFontData.ᜎ()
	{

			return ncn;
	}

	public double MeasureString(string text, double size)
	{
		double num = 0.0;
		// Unlike GetGlyphId, this cast throws when Dictionary() is not a FontDictionary, and it
		// reads ᜂ() rather than ᜁ(). A null text throws on Length.
		System.Collections.Hashtable hashtable = ((FontDictionary)Dictionary()).ᜂ();
		for (int i = 0; i < text.Length; i++)
		{
			// Only the first candidate that is present and renders counts, and a character with
			// none adds 0.
			string[] candidates = CharMapper.ᜀ().ᜀ((int)text[i]);
			for (int j = 0; j < candidates.Length; j++)
			{
				string candidate = candidates[j];
				if (!hashtable.ContainsKey(candidate))
				{
					continue;
				}
				// Render is virtual, so an override may return null, in which case the next
				// candidate is tried.
				TextRenderResult result = Render(new sprὅ((int)hashtable[candidate]));
				if (result != null)
				{
					num += result.ᜃ();
					break;
				}
			}
		}
		// The sum is scaled per 1000 units; for example, a total of 500 at size 12 gives 6.0.
		return num * size / 1000.0;
	}

	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string styleName)
	{
		LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		if (styleName != null)
		{
			// This is a substring match, so "SemiBoldItalic" sets both Bold and Italic.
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
		// A null name, or one with neither word, gives Regular.
		if (fontStyle != default(LanvoDex.General.Paper.Font.Common.FontStyle))
		{
			return fontStyle;
		}
		return LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
	}
}
