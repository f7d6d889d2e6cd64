/*
 * Resolves a requested font name and style to a FontMetrics object. It tries the name itself, then
 * the alias table built in the constructor, then a shortened family name, then Arial, then the
 * default family, and finally the first installed face that resolves. Installed faces are read
 * lazily from the configured FontSource list and kept until SetSources replaces the sources, which
 * also empties Entries and AliasNames. Separately, RegisterEntry, RegisterAlias and SetEntryData
 * fill Entries with FontResource objects and record them in AliasNames; CommitEntries then builds
 * metrics from each recorded entry's data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial class FontRegistry
	: FontProviderBase, IDisposable
{
	private const string FreeSerifFamily = "FreeSerif";

	private const string GarudaFamily = "Garuda";

	private const string FreeMonoFamily = "FreeMono";

	// Substitutions for font names
	private IDictionary fontAliases;

	/// <summary>
	/// Maps a key to its FontResource; filled by RegisterEntry, RegisterAlias and SetEntryData, and
	/// emptied by SetSources and Dispose.
	/// </summary>
	internal readonly IDictionary Entries;

	/// <summary>
	/// Guards the lazy creation of installedFonts and aliasNames, and the replacement of sources.
	/// </summary>
	private readonly object syncRoot;

	// Default font name
	private volatile string defaultFamily;

	// Font sources
	private FontSource[] sources;

	// Array with installed fonts
	private volatile ArrayList installedFonts;

	// Registered names and the entries they point to
	private volatile Dictionary<string, string> aliasNames;

	private volatile FontMetrics cachedFont;

	public FontRegistry()
	{
		// Both tables and syncRoot must exist before ResetToDefaults runs, because SetSources
		// locks syncRoot and clears Entries and AliasNames.
		fontAliases = CollectionUtils.CreateCaseInsensitiveTable();
		Entries = CollectionUtils.CreateCaseInsensitiveTable();
		syncRoot = new object();

		defaultFamily = "Arial";

		// On Unix the table holds every style alias used on other platforms, plus extra names
		// mapped onto FreeSerif.
		if (SystemHelper.IsUnix())
		{
			fontAliases.Add("ARIAL,ITALIC", "Arial,Italic");
			fontAliases.Add("ARIAL,BOLD", "Arial,Bold");
			fontAliases.Add("ARIAL,BOLDITALIC", "Arial,BoldItalic");
			fontAliases.Add("TIMESNEWROMAN,ITALIC", "TimesNewRoman,Italic");
			fontAliases.Add("TIMESNEWROMAN,BOLD", "TimesNewRoman,Bold");
			fontAliases.Add("TIMESNEWROMAN,BOLDITALIC", "TimesNewRoman,BoldItalic");
			fontAliases.Add("TIMESROMAN,ITALIC", "TimesNewRoman,Italic");
			fontAliases.Add("TIMESROMAN,BOLD", "TimesNewRoman,Bold");
			fontAliases.Add("TIMESROMAN,BOLDITALIC", "TimesNewRoman,BoldItalic");
			fontAliases.Add("HELVETICA,ITALIC", "Arial,Italic");
			fontAliases.Add("HELVETICA,BOLD", "Arial,Bold");
			fontAliases.Add("HELVETICA,BOLDITALIC", "Arial,BoldItalic");
			fontAliases.Add("COURIERNEW,ITALIC", "CourierNew,Italic");
			fontAliases.Add("COURIERNEW,BOLD", "CourierNew,Bold");
			fontAliases.Add("COURIERNEW,BOLDITALIC", "CourierNew,BoldItalic");
			fontAliases.Add("COURIER,ITALIC", "CourierNew,Italic");
			fontAliases.Add("COURIER,BOLD", "CourierNew,Bold");
			fontAliases.Add("COURIER,BOLDITALIC", "CourierNew,BoldItalic");
			fontAliases.Add("WINGDINGS", "Wingdings");
			fontAliases.Add("WINGDINGS,ITALIC", "Wingdings");
			fontAliases.Add("WINGDINGS,BOLD", "Wingdings");
			fontAliases.Add("WINGDINGS,BOLDITALIC", "Wingdings");
			fontAliases.Add("ZAPFDINGBATS", "Wingdings");
			fontAliases.Add("ZAPFDINGBATS,BOLD", "Wingdings");
			fontAliases.Add("ZAPFDINGBATS,BOLDITALIC", "Wingdings");
			fontAliases.Add("ZAPFDINGBATS,ITALIC", "Wingdings");
			fontAliases.Add("ARIALNARROW", "FreeSerif");
			fontAliases.Add("ARIALNARROW,BOLD", "FreeSerif,Bold");
			fontAliases.Add("ARIALNARROW,BOLDITALIC", "FreeSerif,BoldItalic");
			fontAliases.Add("ARIALNARROW,ITALIC", "FreeSerif,Italic");
			fontAliases.Add("TIMESNEWROMANPS", "FreeSerif");
			fontAliases.Add("TIMESNEWROMANPS,BOLD", "FreeSerif,Bold");
			fontAliases.Add("TIMESNEWROMANPSMT,BOLDITALIC", "FreeSerif,BoldItalic");
			fontAliases.Add("TIMESNEWROMANPS,ITALIC", "FreeSerif,Italic");
			fontAliases.Add("TOTURKISTANSTAR", "FreeSerif");
			fontAliases.Add("CALISTOMT", "FreeSerif");
			fontAliases.Add("LONDON", "FreeSerif");
			fontAliases.Add("MANGALSTANDARD", "FreeSerif");
			fontAliases.Add("OWENDALEMTLT-YC", "FreeSerif");
			fontAliases.Add("SAKKALMIKXK-NORMAL", "FreeSerif");
			fontAliases.Add("SIMSUN", "FreeSerif");
			fontAliases.Add("SUNSIMSUN", "FreeSerif");
			fontAliases.Add("TRAJAN3PLAIN", "FreeSerif");
			fontAliases.Add("ROMANT", "FreeSerif");
		}
		else
		{
			fontAliases.Add("ARIAL,ITALIC", "Arial,Italic");
			fontAliases.Add("ARIAL,BOLD", "Arial,Bold");
			fontAliases.Add("ARIAL,BOLDITALIC", "Arial,BoldItalic");
			fontAliases.Add("TIMESNEWROMAN,ITALIC", "TimesNewRoman,Italic");
			fontAliases.Add("TIMESNEWROMAN,BOLD", "TimesNewRoman,Bold");
			fontAliases.Add("TIMESNEWROMAN,BOLDITALIC", "TimesNewRoman,BoldItalic");
			fontAliases.Add("TIMESROMAN,ITALIC", "TimesNewRoman,Italic");
			fontAliases.Add("TIMESROMAN,BOLD", "TimesNewRoman,Bold");
			fontAliases.Add("TIMESROMAN,BOLDITALIC", "TimesNewRoman,BoldItalic");
			fontAliases.Add("HELVETICA,ITALIC", "Arial,Italic");
			fontAliases.Add("HELVETICA,BOLD", "Arial,Bold");
			fontAliases.Add("HELVETICA,BOLDITALIC", "Arial,BoldItalic");
			fontAliases.Add("COURIERNEW,ITALIC", "CourierNew,Italic");
			fontAliases.Add("COURIERNEW,BOLD", "CourierNew,Bold");
			fontAliases.Add("COURIERNEW,BOLDITALIC", "CourierNew,BoldItalic");
			fontAliases.Add("COURIER,ITALIC", "CourierNew,Italic");
			fontAliases.Add("COURIER,BOLD", "CourierNew,Bold");
			fontAliases.Add("COURIER,BOLDITALIC", "CourierNew,BoldItalic");
			fontAliases.Add("WINGDINGS", "Wingdings");
			fontAliases.Add("WINGDINGS,ITALIC", "Wingdings");
			fontAliases.Add("WINGDINGS,BOLD", "Wingdings");
			fontAliases.Add("WINGDINGS,BOLDITALIC", "Wingdings");
			fontAliases.Add("ZAPFDINGBATS", "Wingdings");
			fontAliases.Add("ZAPFDINGBATS,BOLD", "Wingdings");
			fontAliases.Add("ZAPFDINGBATS,BOLDITALIC", "Wingdings");
			fontAliases.Add("ZAPFDINGBATS,ITALIC", "Wingdings");
		}

		// Installs the single default FontFileLoader source and leaves the lazy caches empty.
		ResetToDefaults();
	}

	~FontRegistry()
	{
		Dispose();
	}

	public void Dispose()
	{
		// Each resource reached through an AliasNames value is disposed before all tables and
		// cached references are dropped.
		foreach (string key in AliasNames.Values)
		{
			FontResource resource = (FontResource)Entries[key];
			resource.Dispose();
		}

		Entries.Clear();
		fontAliases.Clear();
		sources = null;
		installedFonts = null;
		aliasNames = null;
		cachedFont = null;
	}

	/// <summary>
	/// Double-checked lazy load: the volatile field is read once without the lock and checked again
	/// inside it, so LoadInstalledFonts runs once after each SetSources call sets the field to
	/// null.
	/// </summary>
	private ArrayList InstalledFonts
	{
		get
		{
			if (installedFonts == null)
			{
				lock (syncRoot)
				{
					if (installedFonts == null)
					{
						installedFonts = LoadInstalledFonts();
					}
				}
			}

			return installedFonts;
		}
	}

	/// <summary>
	/// Created lazily under the same double-checked pattern, so callers never see null here.
	/// </summary>
	internal Dictionary<string, string> AliasNames
	{
		get
		{
			if (aliasNames == null)
			{
				lock (syncRoot)
				{
					if (aliasNames == null)
					{
						aliasNames = new Dictionary<string, string>();
					}
				}
			}

			return aliasNames;
		}
	}

	public string DefaultFamily
	{
		get
		{
			return defaultFamily;
		}
		set
		{
			// Null becomes an empty string. FindFont("") finds no space to cut at, so
			// GetDefaultFont then ends at the Arial lookup.
			defaultFamily = value ?? string.Empty;
		}
	}

	public void SetSources(FontSource[] paths)
	{
		if (paths == null)
		{
			throw new ArgumentNullException("paths");
		}

		lock (syncRoot)
		{
			// The caller's array is copied, so later changes to it do not alter the registered
			// sources.
			sources = (FontSource[])paths.Clone();
			installedFonts = null;

			// Existing resources lose their data before the tables are cleared, and the null
			// installedFonts forces a rescan of the new sources on next use.
			foreach (object key in Entries.Keys)
			{
				FontResource resource = (FontResource)Entries[key];
				resource.data = null;
			}

			Entries.Clear();
			AliasNames.Clear();
		}
	}

	public FontSource[] GetSources()
	{
		lock (syncRoot)
		{
			// A copy is returned so callers cannot modify the internal array.
			return (FontSource[])sources.Clone();
		}
	}

	public void ResetToDefaults()
	{
		SetSources(new FontSource[] { new FontFileLoader() });
	}

	public override FontMetrics CreateFace(string name, FontStyle style, string fallbackName)
	{
		// Tries in order the requested name, the fallback name if given, the default family and
		// the first resolvable installed face; each step runs only when the previous one returned
		// null.
		FontMetrics font = FindFont(name, style);
		if (font == null && CommonUtils.IsNotNullOrEmpty(fallbackName))
		{
			font = FindFont(fallbackName, style);
		}

		if (font == null)
		{
			font = GetDefaultFont(style);
		}

		if (font == null)
		{
			font = GetFallbackFont();
		}

		if (font == null)
		{
			// Reached only when every earlier step, including the scan of installed faces,
			// returned null.
			throw new InvalidOperationException("Unreachable code");
		}

		return font;
	}

	public FontMetrics FindFont(string name, FontStyle style)
	{
		FontMetrics font = LookupFont(name, style);
		if (font != null)
		{
			return font;
		}

		// Second step: the whole name, style suffix included (for example "COURIER,BOLD" gives
		// "CourierNew,Bold"), is replaced through the alias table.
		if (fontAliases.Contains(name))
		{
			font = LookupFont((string)fontAliases[name], style);
		}

		if (font != null)
		{
			return font;
		}

		// Third step: two names map to fixed families, and any other name drops its last
		// space-separated word, so "Arial Black" becomes "Arial". A name without a space yields no
		// family.
		string family = null;
		if (name == "Latha")
		{
			family = "Vrinda";
		}
		else if (name == "Estrangelo Edessa")
		{
			family = "MVBoli";
		}
		else
		{
			int num = name.LastIndexOf(' ');
			if (num >= 0)
			{
				family = name.Substring(0, num);
			}
		}

		if (CommonUtils.IsNotNullOrEmpty(family))
		{
			font = LookupFont(family, style);
		}

		if (font != null)
		{
			return font;
		}

		// Last resort inside FindFont; this lookup can still return null, which CreateFace
		// handles.
		return LookupFont("Arial", style);
	}

	public FontMetrics GetDefaultFont(FontStyle style)
	{
		return FindFont(defaultFamily, style);
	}

	public FontMetrics GetFallbackFont()
	{
		lock (syncRoot)
		{
			// Faces are visited in load order, sources first and then streams, so the first face
			// whose family name resolves wins.
			foreach (FontFace face in InstalledFonts)
			{
				FontMetrics font = LookupFont(face.GetFamilyName(), FontStyle.Regular);
				if (font != null)
				{
					return font;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Gathers the streams from every source in array order, then reads the faces out of each
	/// stream with a DeflateWriter.
	/// </summary>
	private ArrayList LoadInstalledFonts()
	{
		ArrayList streams = new ArrayList();
		FontSource[] array = sources;
		foreach (FontSource item in array)
		{
			streams.AddRange(item.LoadFonts());
		}

		ArrayList result = new ArrayList();
		DeflateWriter reader = new DeflateWriter();
		foreach (StreamSource stream in streams)
		{
			result.AddRange(reader.ReadFaces(stream));
		}

		return result;
	}

	private FontResource LoadFontResource(string name)
	{
		ArrayList faces = FindFacesByName(name);
		Hashtable hashtable = GroupFacesByStyle(faces);
		return CreateFontResource(name, hashtable);
	}

	private ArrayList FindFacesByName(string name)
	{
		ArrayList arrayList = new ArrayList();

		// Full-name matches take priority; family names are searched only when no face matched by
		// full name.
		foreach (FontFace face in InstalledFonts)
		{
			if (face.GetFullNames().ContainsKey(name))
			{
				arrayList.Add(face);
			}
		}

		if (arrayList.Count == 0)
		{
			foreach (FontFace face in InstalledFonts)
			{
				if (face.GetFamilyNames().ContainsKey(name))
				{
					arrayList.Add(face);
				}
			}
		}

		return arrayList;
	}

	private Hashtable GroupFacesByStyle(ArrayList faces)
	{
		Hashtable hashtable = new Hashtable();
		foreach (FontFace face in faces)
		{
			// Keeps one face per style key; when two faces share a key, ChoosePreferredFace
			// decides, with the newer face passed first.
			FontFace existing = (FontFace)hashtable[face.GetStyleKey()];
			if (existing == null)
			{
				hashtable[face.GetStyleKey()] = face;
				continue;
			}

			hashtable[face.GetStyleKey()] = ChoosePreferredFace(face, existing);
		}

		return hashtable;
	}

	/// <summary>
	/// A preferred face beats a non-preferred one. When both flags match, a non-derived second face
	/// beats a derived first one; otherwise first is kept. Example: both preferred, first derived,
	/// second not, so second is returned.
	/// </summary>
	private FontFace ChoosePreferredFace(FontFace first, FontFace second)
	{
		bool firstPreferred = first.IsPreferred();
		bool secondPreferred = second.IsPreferred();
		if (firstPreferred != secondPreferred)
		{
			return firstPreferred ? first : second;
		}

		if (first.IsDerived() && !second.IsDerived())
		{
			return second;
		}

		return first;
	}

	private FontResource CreateFontResource(string name, Hashtable faces)
	{
		FontResource resource = new FontResource(name);
		foreach (FontFace face in faces.Values)
		{
			// A new reader builds the metrics for each chosen face from its source and source
			// name.
			DeflateWriter reader = new DeflateWriter();
			FontMetrics metrics = reader.CreateMetrics(face.GetSource(), face.GetSourceName());
			resource.Add(metrics);
		}

		return resource;
	}

	internal void RegisterEntry(string key, object obj)
	{
		// Does nothing if the key is already registered; otherwise stores obj as the tag and
		// records the key as an alias of itself.
		FontResource resource = (FontResource)Entries[key];
		if (resource != null)
		{
			return;
		}

		resource = new FontResource(key);
		resource.IsLoaded = true;
		resource.SetTag(obj);
		Entries[key] = resource;
		AliasNames.Add(key, key);
	}

	internal void RegisterAlias(string alias, string key, object obj)
	{
		// The check is on the key, not the alias. The alias is added only if it is new, so the
		// first mapping for an alias stays.
		FontResource resource = (FontResource)Entries[key];
		if (resource != null)
		{
			return;
		}

		resource = new FontResource(key);
		resource.IsLoaded = true;
		resource.SetTag(obj);
		Entries[key] = resource;

		if (!AliasNames.ContainsKey(alias))
		{
			AliasNames.Add(alias, key);
		}
	}

	/// <summary>
	/// Returns the stored tag, or null when the key is unknown.
	/// </summary>
	internal object GetEntryValue(string key)
	{
		FontResource resource = (FontResource)Entries[key];
		if (resource != null)
		{
			return resource.tag;
		}

		return null;
	}

	internal void SetEntryData(string key, byte[] data, bool overwrite)
	{
		// A missing entry is created and aliased to itself. Its data is replaced only when
		// overwrite is set or no data exists yet, so by default the first data stays.
		FontResource resource = (FontResource)Entries[key];
		if (resource == null)
		{
			resource = new FontResource(key);
			resource.IsLoaded = true;
			Entries[key] = resource;
			AliasNames.Add(key, key);
		}

		if (overwrite || resource.data == null)
		{
			resource.SetData(data);
		}
	}

	internal void CommitEntries()
	{
		// Each key reached through AliasNames gets metrics built from its stored data, and its
		// resource is then marked as no longer loaded.
		foreach (string current in AliasNames.Values)
		{
			FontResource resource = (FontResource)Entries[current];
			DeflateWriter reader = new DeflateWriter();
			FontMetrics metrics = reader.CreateMetrics(resource.data, current);
			resource.Add(metrics);
			resource.IsLoaded = false;
		}
	}
}
