/*
 * Builds outlines for an outline font whose glyphs are stored as charstrings in a table set. A
 * glyph id, either an index or a name, is first turned into an index. The charstring bytes for
 * that index are then located, and a parser drives a GlyphOutlineBuilder scaled by the selected
 * glyph program's matrix. Names reach indexes through the GlyphCharacterMap tables, which
 * MeasureText also uses to sum advance widths. The glyph programs and the fallback program are set
 * from outside, and the fallback must be present before any glyph is built. Two entries are
 * created lazily from the display name, each under its own lock.
 */
using System.Threading;
using LanvoDex.General.Paper.Font.Common;

internal class OutlineFont : FontResource, IGlyphFont
{
	/// <summary>
	/// Guards the lazy creation of currentEntry in CurrentEntry; pendingEntryLock plays the same
	/// role for PendingEntry.
	/// </summary>
	private readonly object currentEntryLock = new object();

	private readonly object pendingEntryLock = new object();

	private IFontContext context;

	private FontTableSet glyphTable;

	private IGlyphEncoding encoding;

	private ICharacterMapping characterMap;

	private FontDocument document;

	private LanvoDex.General.Paper.Font.Common.FontStyle style;

	private System.Collections.ArrayList children;

	/// <summary>
	/// Programs picked per glyph by the table set's font selector; when this is null or empty,
	/// GetGlyph uses fallbackGlyph.
	/// </summary>
	private GlyphProgram[] glyphs;

	/// <summary>
	/// Used when glyphs is empty or the selector index is out of range, and it always supplies the
	/// charstring subroutines, so it must be set before GetGlyph runs.
	/// </summary>
	private GlyphProgram fallbackGlyph;

	private string fontName;

	private string displayName;

	private FontEntry currentEntry;

	private FontEntry pendingEntry;

	private string styleName;

	/// <summary>
	/// Context, encoding and character map each receive this font so they can reach its tables;
	/// style keeps its default value, not Regular, until SetStyleName is called.
	/// </summary>
	internal OutlineFont(FontDocument document)
	{
		this.context = new FontContext(this);
		this.glyphTable = new FontTableSet();
		this.encoding = new GlyphEncoding(this);
		this.characterMap = new GlyphCharacterMap(this);
		this.document = document;
		this.style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		this.children = new System.Collections.ArrayList();
	}

	/// <summary>
	/// Accepts only GlyphIndex and GlyphName ids, and any other GlyphId subtype throws
	/// FontException. A name lookup returns null when the name is unknown.
	/// </summary>
	public virtual GlyphOutline ResolveGlyph(GlyphId glyphId)
	{
		GlyphIndex index = glyphId as GlyphIndex;
		if (index != null)
		{
			return this.GetGlyph(index.Value());
		}
		GlyphName name = glyphId as GlyphName;
		if (name != null)
		{
			return this.FindGlyph(name.Value());
		}
		throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", 3));
	}

	/// <summary>
	/// Returns null instead of throwing when IndexOfGlyphName reports -1 for the name.
	/// </summary>
	public GlyphOutline FindGlyph(string glyphName)
	{
		int index = this.IndexOfGlyphName(glyphName);
		if (index != -1)
		{
			return this.GetGlyph(index);
		}
		return null;
	}

	/// <summary>
	/// Maps a name to an index in two steps: name to character code via NameToCode, then code to
	/// glyph via GlyphFor. Returns -1 when the character map is not a GlyphCharacterMap or the name
	/// is absent.
	/// </summary>
	internal int IndexOfGlyphName(string glyphName)
	{
		GlyphCharacterMap map = this.CharacterMap() as GlyphCharacterMap;
		if (map == null)
		{
			return -1;
		}
		System.Collections.Hashtable codes = map.NameToCode();
		if (!codes.ContainsKey(glyphName))
		{
			return -1;
		}
		// The stored code is boxed as int, so it is unboxed to int before narrowing to char;
		// GlyphFor must return a GlyphIndex here or the cast throws.
		GlyphIndex glyph = (GlyphIndex)this.CharacterMap().GlyphFor((char)(int)codes[glyphName]);
		return glyph.Value();
	}

	/// <summary>
	/// Chooses the glyph program, reads its horizontal scale, locates the glyph's charstring bytes
	/// and parses them into a fresh outline through the builder.
	/// </summary>
	public GlyphOutline GetGlyph(int glyphIndex)
	{
		double scale = 0d;
		GlyphProgram program = this.FallbackGlyph();
		if (this.glyphs != null && this.glyphs.Length > 0)
		{
			// The selector yields a byte, and values at or beyond glyphs.Length keep the fallback;
			// with three programs, for example, selector value 3 falls back.
			byte programIndex = this.GlyphTable().FontSelector().IndexOf(glyphIndex);
			if (programIndex < this.glyphs.Length)
			{
				program = this.glyphs[programIndex];
			}
		}
		// Only the ScaleX entry of the chosen program's matrix is read and handed to the builder's
		// transformation.
		scale = program.Matrix().ScaleX;
		int offset = 0;
		int length = 0;
		// Locate gives the byte offset and length of this glyph's charstring within the shared
		// charstring data.
		this.glyphTable.CharStrings().Locate(glyphIndex, out offset, out length);
		// Subroutines come from the fallback program whichever program was selected above.
		CharStringParser parser = new CharStringParser(this.FallbackGlyph().Settings().Subroutines);
		GlyphOutline outline = new GlyphOutline();
		GlyphOutlineBuilder builder = new GlyphOutlineBuilder(parser, this, program, outline);
		// The handler must be attached before Parse, since the builder receives the parse
		// callbacks that fill the outline.
		parser.SetHandler(builder);
		builder.Transformation().SetScale(scale);
		parser.Parse(new ByteSegment(this.glyphTable.CharStrings().Data(), offset, length));
		return outline;
	}

	/// <summary>
	/// Produces one GlyphIndex per charstring, numbered from zero; with 4 charstrings the ids are
	/// 0, 1, 2 and 3.
	/// </summary>
	GlyphId[] IGlyphFont.GlyphIds()
	{
		GlyphId[] ids = new GlyphId[this.glyphTable.CharStrings().Count()];
		int position = 0;
		int index = 0;
		while (index < this.glyphTable.CharStrings().Count())
		{
			ids[position] = new GlyphIndex(index);
			position++;
			index++;
		}
		return ids;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType()
	{
		return GlyphIDTypeEnum.Int32Index;
	}

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IGlyphFont.GlyphIdType()
	{
		return this.GlyphIdType();
	}

	[System.Runtime.CompilerServices.SpecialName]
	FontDocument IGlyphFont.Owner()
	{
		return this.document;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontTableSet GlyphTable()
	{
		return this.glyphTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal GlyphProgram[] Glyphs()
	{
		return this.glyphs;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGlyphs(GlyphProgram[] value)
	{
		this.glyphs = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GlyphProgram FallbackGlyph()
	{
		return this.fallbackGlyph;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFallbackGlyph(GlyphProgram value)
	{
		this.fallbackGlyph = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList Children()
	{
		return this.children;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IFontDefaults DefaultInstance()
	{
		return FontDefaults.Instance();
	}

	IFontDefaults IGlyphFont.DefaultInstance()
	{
		return this.DefaultInstance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string FontName()
	{
		return this.fontName;
	}

	string IGlyphFont.FontName()
	{
		return this.FontName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetFontName(string value)
	{
		this.fontName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string DisplayName()
	{
		return this.displayName;
	}

	string IGlyphFont.DisplayName()
	{
		return this.DisplayName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetDisplayName(string value)
	{
		this.displayName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual FontEntry CurrentEntry()
	{
		bool lockTaken = false;
		try
		{
			if (this.currentEntry == null)
			{
				Monitor.Enter(this.currentEntryLock, ref lockTaken);
				if (this.currentEntry == null)
				{
					this.currentEntry = new FontEntry((this.DisplayName() != null) ? this.DisplayName() : string.Empty);
				}
			}
		}
		finally
		{
			// lockTaken is true only when the slow path entered the monitor, so the fast path
			// returns without touching the lock.
			if (lockTaken)
			{
				Monitor.Exit(this.currentEntryLock);
			}
		}
		return this.currentEntry;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetCurrentEntry(FontEntry value)
	{
		this.currentEntry = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual FontEntry PendingEntry()
	{
		bool lockTaken = false;
		try
		{
			if (this.pendingEntry == null)
			{
				Monitor.Enter(this.pendingEntryLock, ref lockTaken);
				if (this.pendingEntry == null)
				{
					this.pendingEntry = new FontEntry((this.DisplayName() != null) ? this.DisplayName() : string.Empty);
				}
			}
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(this.pendingEntryLock);
			}
		}
		return this.pendingEntry;
	}

	FontEntry IGlyphFont.PendingEntry()
	{
		return this.PendingEntry();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetPendingEntry(FontEntry value)
	{
		this.pendingEntry = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string StyleName()
	{
		return this.styleName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetStyleName(string value)
	{
		this.styleName = value;
		this.style = this.ParseStyle(this.styleName);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return this.style;
	}

	LanvoDex.General.Paper.Font.Common.FontStyle IGlyphFont.Style()
	{
		return this.Style();
	}

	[System.Runtime.CompilerServices.SpecialName]
	IGlyphEncoding IGlyphFont.Encoding()
	{
		return this.encoding;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual ICharacterMapping CharacterMap()
	{
		return this.characterMap;
	}

	ICharacterMapping IGlyphFont.CharacterMap()
	{
		return this.CharacterMap();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual IFontContext Context()
	{
		return this.context;
	}

	IFontContext IGlyphFont.Context()
	{
		return this.Context();
	}

	public double MeasureText(string text, double fontSize)
	{
		// Sums advance widths in glyph units and scales the total by fontSize/1000; characters
		// totalling 1500 units at size 12 give 18. CharacterMap must be a GlyphCharacterMap, or
		// the cast throws.
		double width = 0d;
		GlyphOutline outline = null;
		System.Collections.Hashtable glyphIds = ((GlyphCharacterMap)this.CharacterMap()).NameToGlyph();
		int charIndex = 0;
		while (charIndex < text.Length)
		{
			// A character can have several candidate glyph names. The first name present in the
			// map whose outline resolves is used, and a character with no match adds nothing.
			string[] names = GlyphNameList.Instance().NamesFor(text[charIndex]);
			int nameIndex = 0;
			while (nameIndex < names.Length)
			{
				string name = names[nameIndex];
				if (glyphIds.ContainsKey(name))
				{
					int glyphIndex = (int)glyphIds[name];
					// Goes through the virtual ResolveGlyph, so a subclass that returns null for a
					// glyph makes the loop try the character's next name.
					outline = this.ResolveGlyph(new GlyphIndex(glyphIndex));
					if (outline != null)
					{
						width += outline.AdvanceWidth();
						break;
					}
				}
				nameIndex++;
			}
			charIndex++;
		}
		return width * fontSize / 1000d;
	}

	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string name)
	{
		LanvoDex.General.Paper.Font.Common.FontStyle result = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		if (name != null)
		{
			string lowered = name.ToLower();
			if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 3)) != -1)
			{
				result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
			if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 3)) != -1)
			{
				result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}
		}
		if (result == default(LanvoDex.General.Paper.Font.Common.FontStyle))
		{
			result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
		}
		return result;
	}
}
