/*
 * Keeps per-document font tables and turns theme font references into concrete font names. The
 * tables are Latin style entries, two FontEntry maps keyed by theme slot names such as "+mn-lt",
 * embedded font streams, and a table from language id to default font name. The constructor fills
 * the language table. ResolveFont parses a "+mn"/"+mj" reference and picks a slot, and
 * ResolveFontForHint looks that slot up, falling back through the language table when the stored
 * entry has no resolved name. Copy duplicates the tables for a new registry on the same document,
 * and Dispose empties and drops them.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.ShapeGroup;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec = WelriTec;
using Drawing=System.Drawing;
using System.Linq;
using System.Collections.Generic;

internal class FontRegistry2 : WelriTec.OwnerHolder, IDisposable
{
	#region internal Field

	private Dictionary<string, FontStyleEntry> latinFonts;
	private Dictionary<string, FontEntry> eastAsiaFonts;
	private Dictionary<string, FontEntry> complexScriptFonts;
	private Dictionary<string, Stream> fontStreams;
	private Dictionary<short, string> fontNamesByLanguage;

	#endregion

	#region Property

	/// <summary>
	/// Each table is created on first read, so the properties never return null; after Dispose
	/// nulls a field, the next read starts a fresh empty table.
	/// </summary>
	public Dictionary<string, FontStyleEntry> LatinFonts
	{
		get
		{
			if (latinFonts == null)
				latinFonts = new Dictionary<string, FontStyleEntry>();
			return latinFonts;
		}
	}

	public Dictionary<string, FontEntry> EastAsiaFonts
	{
		get
		{
			if (eastAsiaFonts == null)
				eastAsiaFonts = new Dictionary<string, FontEntry>();
			return eastAsiaFonts;
		}
	}

	public Dictionary<string, FontEntry> ComplexScriptFonts
	{
		get
		{
			if (complexScriptFonts == null)
				complexScriptFonts = new Dictionary<string, FontEntry>();
			return complexScriptFonts;
		}
	}

	public Dictionary<string, Stream> FontStreams
	{
		get
		{
			if (fontStreams == null)
				fontStreams = new Dictionary<string, Stream>();
			return fontStreams;
		}
	}

	/// <summary>
	/// Replaces the whole table by reference; passing null leaves the next FontStreams read to
	/// create an empty one.
	/// </summary>
	public void SetFontStreams(Dictionary<string, Stream> value)
	{
		fontStreams = value;
	}

	public Dictionary<short, string> FontNamesByLanguage
	{
		get
		{
			if (fontNamesByLanguage == null)
				fontNamesByLanguage = new Dictionary<short, string>();
			return fontNamesByLanguage;
		}
	}

#endregion

	#region Constructor

	public FontRegistry2(Document doc)
		: base(doc)
	{
		// Every new registry, including one made by Copy, starts with the full language table.
		this.AddLanguageFonts();
	}

	#endregion

	#region Method

	/// <summary>
	/// Get the clone collection
	/// </summary>
	internal FontRegistry2 Copy()
	{
		// The new registry's constructor already fills FontNamesByLanguage, so that table is not
		// copied here; adding its entries again would throw on the duplicate keys.
		FontRegistry2 collection = new FontRegistry2(m_doc);

		// ToArray snapshots each table before iterating. Latin entries go through hqt(), and the
		// two FontEntry maps go through the shallow Clone.
		foreach (KeyValuePair<string, FontStyleEntry> pair in this.LatinFonts.ToArray())
			collection.LatinFonts.Add(pair.Key, pair.Value.hqt());

		foreach (KeyValuePair<string, FontEntry> pair in this.EastAsiaFonts.ToArray())
			collection.EastAsiaFonts.Add(pair.Key, pair.Value.Clone());

		foreach (KeyValuePair<string, FontEntry> pair in this.ComplexScriptFonts.ToArray())
			collection.ComplexScriptFonts.Add(pair.Key, pair.Value.Clone());

		// Stream values are added by reference, so both registries hold the same Stream objects.
		foreach (KeyValuePair<string, Stream> pair in this.FontStreams.ToArray())
			collection.FontStreams.Add(pair.Key, pair.Value);

		return collection;
	}

#endregion

	#region IDisposable 成员

	public void Dispose()
	{
		if (latinFonts != null)
		{
			latinFonts.Clear();
			latinFonts = null;
		}

		if (eastAsiaFonts != null)
		{
			eastAsiaFonts.Clear();
			eastAsiaFonts = null;
		}

		if (complexScriptFonts != null)
		{
			complexScriptFonts.Clear();
			complexScriptFonts = null;
		}

		if (m_doc != null)
		{
			m_doc = null;
		}

		if (fontNamesByLanguage != null)
		{
			fontNamesByLanguage.Clear();
			fontNamesByLanguage = null;
		}
	}
	#endregion

	/// <summary>
	/// Uses Add, so calling this on a non-empty table throws on the first duplicate key;
	/// GetFontNameByLanguage calls it only when the table is empty.
	/// </summary>
	private void AddLanguageFonts()
	{
		this.FontNamesByLanguage.Add((short)0x0411, "Times New Roman");
		this.FontNamesByLanguage.Add((short)0x0412, "Arial");
		this.FontNamesByLanguage.Add((short)0x0404, "Verdana");
		this.FontNamesByLanguage.Add((short)0x0804, "SimSun");
		this.FontNamesByLanguage.Add((short)0x0401, "Tahoma");
		this.FontNamesByLanguage.Add((short)0x040D, "Calibri");
		this.FontNamesByLanguage.Add((short)0x041E, "Calibri");
		this.FontNamesByLanguage.Add((short)0x045E, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0473, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0445, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0845, "@SimSun");
		this.FontNamesByLanguage.Add((short)0x0447, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0453, "Calibri");
		this.FontNamesByLanguage.Add((short)0x044B, "Calibri");
		this.FontNamesByLanguage.Add((short)0x045C, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0478, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0451, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0851, "@SimSun");
		this.FontNamesByLanguage.Add((short)0x0860, "@SimSun");
		this.FontNamesByLanguage.Add((short)0x044A, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0449, "Calibri");
		this.FontNamesByLanguage.Add((short)0x045A, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0448, "Calibri");
		this.FontNamesByLanguage.Add((short)0x044C, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0454, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0450, "Calibri");
		this.FontNamesByLanguage.Add((short)0x0850, "@SimSun");
		this.FontNamesByLanguage.Add((short)0x0437, "Calibri");
	}

	public string ResolveFont(string symbolname)
	{
		return ResolveFont(symbolname, FontTypeHint.Default);
	}

	public string ResolveFont(string symbolname, FontTypeHint fonttype)
	{

		// A blank or all-space name yields an empty string. symbolname must not be null.
		if (symbolname.Trim().Length == 0)
			return string.Empty;
		// Anything that is not a "+mn"/"+mj" reference, and any reference when theme data is
		// missing, falls through to string.Empty.
		if (symbolname.StartsWith("+mn") || symbolname.StartsWith("+mj"))
		{
			//Resolve the theme font only when the document has a theme font language and themes.
			if (Document.ThemeFontLanguage != null && Document.Themes != null)
			{
				bool isMajor = symbolname.StartsWith("+mj");
				string prefix = isMajor ? "+mj-" : "+mn-";
				// Major references read from ComplexScriptFonts and minor ones from EastAsiaFonts;
				// the rest of the lookup is the same for both.
				Dictionary<string, FontEntry> typefaceDictionary = isMajor ? this.ComplexScriptFonts : this.EastAsiaFonts;
				// Strips the prefix, e.g. "+mj-ea" becomes "ea".
				string name = symbolname.Replace(prefix, string.Empty);

				// A non-default hint overrides the suffix, so "+mn-lt" with the EastAsia hint
				// resolves as the "ea" slot.
				if (fonttype != FontTypeHint.Default)
					return ResolveFontForHint(fonttype, typefaceDictionary);

				// Unknown suffixes match no case and reach the string.Empty return below.
				switch (name)
				{
					case "lt":
					case "hAnsi":
						return ResolveFontForHint(FontTypeHint.Default, typefaceDictionary);
					case "ea":
						return ResolveFontForHint(FontTypeHint.EastAsia, typefaceDictionary);
					case "cs":
						return ResolveFontForHint(FontTypeHint.ComplexScript, typefaceDictionary);
				}
			}
		}

		return string.Empty;
	}

	internal string ResolveFontForHint(FontTypeHint fonttype,Dictionary<string, FontEntry> typefaceDictionary)
	{
		FontEntry font = null;
		short id;
		string name;
		// Picks the slot key and language id; e.g. ComplexScript gives key "+mn-cs" and the Bidi
		// id. The key always carries "+mn-", whichever dictionary was passed.
		switch (fonttype)
		{
			case FontTypeHint.EastAsia:
				name = "+mn-ea";
				id = Document.ThemeFontLanguage.EastAsian;
				break;
			case FontTypeHint.ComplexScript:
				name = "+mn-cs";
				id = Document.ThemeFontLanguage.Bidi;
				break;
			default:
				name = "+mn-lt";
				id = Document.ThemeFontLanguage.Latin;
				break;
		}
		// The indexer throws KeyNotFoundException if the slot is absent, so the dictionary must
		// hold the "+mn-" key for the chosen script.
		font = typefaceDictionary[name];
		// An unresolved entry is replaced by the language's default font name used as a key, or
		// else by "+mj-lt", which must then exist. E.g. id 0x0804 gives "SimSun", and with no
		// "SimSun" key the "+mj-lt" entry is used.
		if (font.ResolvedNameLength == 0)
		{
			name = GetFontNameByLanguage(id);
			if (typefaceDictionary.ContainsKey(name))
				font = typefaceDictionary[name];
			else
				font = typefaceDictionary["+mj-lt"];
		}
		// The fallback entry's resolved name is returned as is, even if it is blank too.
		return font.ResolvedName;
	}

	private string GetFontNameByLanguage(short lcid)
	{
		// Refills the table if it is empty, as after Dispose nulls it and the lazy getter makes a
		// new empty one.
		if (this.FontNamesByLanguage.Count == 0)
			this.AddLanguageFonts();

		if (this.FontNamesByLanguage.ContainsKey(lcid))
			return this.FontNamesByLanguage[lcid];

		// Ids not in the table default to "Times New Roman".
		return "Times New Roman";
	}
}
