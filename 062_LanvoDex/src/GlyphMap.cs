/*
 * Converts between characters and glyph-name keys. CharToGlyph names a character through the code
 * map, and GlyphToChar reads a name's code from a shared name table. FindGlyph keeps the first
 * candidate name from that table which the code map also assigns. The shared table and the
 * name-to-code index are both built lazily.
 */
using System.Collections;

internal class GlyphMap : sprᩞ, ICharIndecydaRel
{
	private Hashtable charIndexTable;

	private PageFontBase font;

	private CacheEntry codeMap;

	private sprẹ source;

	private object sourceLock = new object();

	public GlyphMap(PageFontBase font)
	{
		codeMap = new CacheEntry();
		this.font = font;
	}

	public CacheEntry CodeMap()
	{
		return codeMap;
	}

	/// <summary>
	/// Double-checked lock: SingletonHost supplies the table once, on first use, unless Source has
	/// already set one.
	/// </summary>
	public sprẹ GetTable()
	{
		if (source == null)
		{
			lock (sourceLock)
			{
				if (source == null)
				{
					source = SingletonHost.GetInstance();
				}
			}
		}
		return source;
	}

	public void Source(sprẹ value)
	{
		source = value;
	}

	public EquatableKey CharToGlyph(char c)
	{
		string name = CodeMap().ᜀ(c);
		return new sprἶ(name);
	}

	EquatableKey sprᩞ.ᜁ(char c)
	{
		return CharToGlyph(c);
	}

	public EquatableKey MapCharacter(sprᬸ glyph, char c)
	{
		throw new System.NotSupportedException();
	}

	public void MapCode(ushort code, char c)
	{
		throw new System.NotSupportedException();
	}

	public char GlyphToChar(EquatableKey glyph)
	{
		if (glyph is sprἶ)
		{
			return (char)GetTable().GetCode(((sprἶ)glyph).Value());
		}
		return '\0';
	}

	public EquatableKey FindGlyph(char c)
	{
		string[] names = GetTable().GetNames(c);
		for (int i = 0; i < names.Length; i++)
		{
			string name = names[i];
			// A name whose first code is 0 counts as absent, so only names at codes 1 to 255 can
			// match.
			if (BuildCharIndexTable().ContainsKey(name) && (int)BuildCharIndexTable()[name] != 0)
			{
				return new sprἶ(name);
			}
		}
		return sprἶ.Default;
	}

	EquatableKey sprᩞ.ᜀ(char c)
	{
		return FindGlyph(c);
	}

	public Hashtable BuildCharIndexTable()
	{
		if (charIndexTable == null)
		{
			Hashtable table = new Hashtable();
			for (int i = 0; i < 256; i++)
			{
				// Only codes 0 to 255 are scanned, and a repeated name keeps its lowest code: a
				// name at both 32 and 160 maps to 32.
				if (CodeMap().ᜀ(i) != null && !table.ContainsKey(CodeMap().ᜀ(i)))
				{
					table.Add(CodeMap().ᜀ(i), i);
				}
			}
			charIndexTable = table;
		}
		return charIndexTable;
	}

	Hashtable ICharIndecydaRel.GetTable()
	{
		return BuildCharIndexTable();
	}
}
