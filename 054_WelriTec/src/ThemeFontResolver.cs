/*
 * Resolves theme font references to concrete font names for a document. Font entries sit in lazily
 * created tables: Latin, East Asian and complex-script fonts, plus named font streams.
 * ResolveFontNameWithHint checks the name and the document's theme data, picks a table by the
 * name's prefix, and hands off to ResolveFontNameFromTable. That method takes the entry for the
 * hint, or, when its resolved name is blank, the entry for the language's font name from the LCID
 * table the constructor fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;


internal class ThemeFontResolver : OwnerHolder, IDisposable
{
	private Dictionary<string, ThemeEntry> latinFonts;
	private Dictionary<string, FontEntry> eastAsiaFonts;
	private Dictionary<string, FontEntry> complexScriptFonts;
	private Dictionary<string, Stream> fontStreams;
	private Dictionary<short, string> lcidNames;

	/// <summary>
	/// Creates the table on first use, so each getter here never returns null, even after Dispose
	/// has dropped the field.
	/// </summary>
	public Dictionary<string, ThemeEntry> GetLatinFonts()
	{
		return latinFonts ?? (latinFonts = new Dictionary<string, ThemeEntry>());
	}

	public Dictionary<string, FontEntry> GetEastAsiaFonts()
	{
		return eastAsiaFonts ?? (eastAsiaFonts = new Dictionary<string, FontEntry>());
	}

	public Dictionary<string, FontEntry> GetComplexScriptFonts()
	{
		return complexScriptFonts ?? (complexScriptFonts = new Dictionary<string, FontEntry>());
	}

	public Dictionary<string, Stream> GetFontStreams()
	{
		return fontStreams ?? (fontStreams = new Dictionary<string, Stream>());
	}

	public Dictionary<short, string> GetLcidNames()
	{
		return lcidNames ?? (lcidNames = new Dictionary<short, string>());
	}

	/// <summary>
	/// Replacing with null is allowed; the next GetFontStreams call then starts a new empty table.
	/// </summary>
	public void SetFontStreams(Dictionary<string, Stream> value)
	{
		fontStreams = value;
	}

	/// <summary>
	/// The LCID table is filled here, so every new resolver, clones included, starts with it.
	/// </summary>
	public ThemeFontResolver(Document document) : base(document)
	{
		InitializeLcidNames();
	}

	/// <summary>
	/// Latin entries are copied through each entry's hpn method. The other font entries are shallow
	/// copies, so clones share their property objects. Streams are not copied: both resolvers hold
	/// the same Stream instances.
	/// </summary>
	internal ThemeFontResolver Clone()
	{
		ThemeFontResolver obj = new ThemeFontResolver(m_doc);
		foreach (KeyValuePair<string, ThemeEntry> item in GetLatinFonts())
		{
			obj.GetLatinFonts().Add(item.Key, item.Value.hpn());
		}
		foreach (KeyValuePair<string, FontEntry> item2 in GetEastAsiaFonts())
		{
			obj.GetEastAsiaFonts().Add(item2.Key, item2.Value.ShallowCopy());
		}
		foreach (KeyValuePair<string, FontEntry> item3 in GetComplexScriptFonts())
		{
			obj.GetComplexScriptFonts().Add(item3.Key, item3.Value.ShallowCopy());
		}
		foreach (KeyValuePair<string, Stream> item4 in GetFontStreams())
		{
			obj.GetFontStreams().Add(item4.Key, item4.Value);
		}
		return obj;
	}

	/// <summary>
	/// Empties and drops the font and LCID tables and detaches the document. fontStreams and its
	/// streams are left untouched. Getters still work afterwards and hand back new empty tables.
	/// </summary>
	public void Dispose()
	{
		if (latinFonts != null)
		{
			latinFonts.Clear();
			latinFonts = null;
		}
		if (m_doc != null)
		{
			m_doc = null;
		}
		if (complexScriptFonts != null)
		{
			complexScriptFonts.Clear();
			complexScriptFonts = null;
		}
		if (lcidNames != null)
		{
			lcidNames.Clear();
			lcidNames = null;
		}
		if (eastAsiaFonts != null)
		{
			eastAsiaFonts.Clear();
			eastAsiaFonts = null;
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a key already present, so this must only run on an empty table, as
	/// GetFontNameForLcid ensures.
	/// </summary>
	private void InitializeLcidNames()
	{
		GetLcidNames().Add(1041, ".MS Mincho".Remove(0, 3));
		GetLcidNames().Add(1042, ".MS Gothic".Remove(0, 3));
		GetLcidNames().Add(1028, ".MingLiU".Remove(0, 3));
		GetLcidNames().Add(2052, ".SimSun".Remove(0, 3));
		GetLcidNames().Add(1025, "Arial".Remove(0, 3));
		GetLcidNames().Add(1037, ".Microsoft Sans Serif".Remove(0, 3));
		GetLcidNames().Add(1054, ".Tahoma".Remove(0, 3));
		GetLcidNames().Add(1118, ".Times New Roman".Remove(0, 3));
		GetLcidNames().Add(1139, ".Traditional Arabic".Remove(0, 3));
		GetLcidNames().Add(1093, ".Vrinda".Remove(0, 3));
		GetLcidNames().Add(2117, ".Latha".Remove(0, 3));
		GetLcidNames().Add(1095, ".Shruti".Remove(0, 3));
		GetLcidNames().Add(1107, ".DaunPenh".Remove(0, 3));
		GetLcidNames().Add(1099, ".Kartika".Remove(0, 3));
		GetLcidNames().Add(1116, ".Raavi".Remove(0, 3));
		GetLcidNames().Add(1144, ".Mangal".Remove(0, 3));
		GetLcidNames().Add(1105, ".Mangal".Remove(0, 3));
		GetLcidNames().Add(2129, ".Euphemia".Remove(0, 3));
		GetLcidNames().Add(2144, ".SylfaenCAD".Remove(0, 3));
		GetLcidNames().Add(1098, ".Gautami".Remove(0, 3));
		GetLcidNames().Add(1097, ".Tunga".Remove(0, 3));
		GetLcidNames().Add(1114, ".Tamil Sangam MN".Remove(0, 3));
		GetLcidNames().Add(1096, ".Utsaah".Remove(0, 3));
		GetLcidNames().Add(1100, ".Rupali".Remove(0, 3));
		GetLcidNames().Add(1108, ".DokChampa".Remove(0, 3));
		GetLcidNames().Add(1104, ".Mongolian Baiti".Remove(0, 3));
		GetLcidNames().Add(2128, ".Arial Armenian".Remove(0, 3));
		GetLcidNames().Add(1079, "Sylfaen".Remove(0, 3));
	}

	public string ResolveFontName(string name)
	{
		return ResolveFontNameWithHint(name, FontTypeHint.Default);
	}

	/// <summary>
	/// A null name throws at Trim. A blank name, a name with neither prefix, or a document lacking
	/// theme font language or themes gives an empty string.
	/// </summary>
	public string ResolveFontNameWithHint(string name, FontTypeHint hint)
	{
		if (name.Trim().Length == 0)
		{
			return string.Empty;
		}
		if (!name.StartsWith("name".Remove(0, 4)) && !name.StartsWith("name".Remove(0, 4)))
		{
			return string.Empty;
		}
		if (Document.ThemeFontLanguage == null)
		{
			return string.Empty;
		}
		if (Document.Themes == null)
		{
			return string.Empty;
		}
		bool isComplexScript = name.StartsWith("name".Remove(0, 4));
		string prefix = isComplexScript ? "name".Remove(0, 4) : "name".Remove(0, 4);
		Dictionary<string, FontEntry> fonts = isComplexScript ? GetComplexScriptFonts() : GetEastAsiaFonts();
		// Replace strips every occurrence of the prefix, not only the leading one.
		string fontKey = name.Replace(prefix, string.Empty);
		// Any explicit hint bypasses the key checks below and goes straight to the table lookup.
		if (hint != FontTypeHint.Default)
		{
			return ResolveFontNameFromTable(hint, fonts);
		}
		if (fontKey == "type".Remove(0, 4) || fontKey == "type".Remove(0, 4))
		{
			return ResolveFontNameFromTable(FontTypeHint.Default, fonts);
		}
		if (fontKey == "type".Remove(0, 4))
		{
			return ResolveFontNameFromTable(FontTypeHint.EastAsia, fonts);
		}
		if (fontKey == "type".Remove(0, 4))
		{
			return ResolveFontNameFromTable(FontTypeHint.ComplexScript, fonts);
		}
		return string.Empty;
	}

	/// <summary>
	/// The hint selects both the table key and which language code of the document's theme font
	/// language to use.
	/// </summary>
	internal string ResolveFontNameFromTable(FontTypeHint hint, Dictionary<string, FontEntry> fonts)
	{
		string key;
		short lcid;
		switch (hint)
		{
		case FontTypeHint.EastAsia:
			key = "type".Remove(0, 4);
			lcid = Document.ThemeFontLanguage.lnu();
			break;
		case FontTypeHint.ComplexScript:
			key = "type".Remove(0, 4);
			lcid = Document.ThemeFontLanguage.lns();
			break;
		default:
			key = "type".Remove(0, 4);
			lcid = Document.ThemeFontLanguage.lnt();
			break;
		}
		// The indexer throws KeyNotFoundException when the table has no entry for this key.
		FontEntry entry = fonts[key];
		// An entry with a non-blank resolved name wins; otherwise the font named for the language
		// code is looked up, with a fixed key as the last fallback.
		if (entry.GetResolvedNameLength() != 0)
		{
			return entry.GetResolvedName();
		}
		string lcidFontName = GetFontNameForLcid(lcid);
		if (!fonts.ContainsKey(lcidFontName))
		{
			return fonts["type".Remove(0, 4)].GetResolvedName();
		}
		return fonts[lcidFontName].GetResolvedName();
	}

	private string GetFontNameForLcid(short lcid)
	{
		// Refills the LCID table if it was emptied or dropped, for example after Dispose.
		if (GetLcidNames().Count == 0)
		{
			InitializeLcidNames();
		}
		// A language code missing from the table gives the fixed fallback string instead of
		// throwing.
		return GetLcidNames().ContainsKey(lcid) ? GetLcidNames()[lcid] : "pt".Remove(0, 2);
	}
}
