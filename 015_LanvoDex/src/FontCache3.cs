/*
 * Finds font faces by family name and style from a set of byte content sources, and caches one
 * variant cache per requested name. A lookup parses every font the sources expose into a lazily
 * built request list. It keeps the requests matching the name, one per style, and loads those into
 * a variant cache held in a case-insensitive table. A name that fails falls back to an alias, then
 * a fixed substitute or the name minus its last word, then the default family, then any font. A
 * separate name map records entries registered with a tag or raw data, which ApplyEntries later
 * loads as faces. One lock object guards shared state, and the lazy fields use double-checked
 * creation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;

internal class FontCache3 : FontFactory, IDisposable
{
	/// <summary>
	/// Maps a requested name to a substitute name; it is filled once in the constructor with a set
	/// of pairs that depends on the platform.
	/// </summary>
	private Hashtable aliases;
	/// <summary>
	/// Requested name to FontVariantCache. A miss is filled by FindFont, and a registered entry
	/// starts as a symbolic placeholder.
	/// </summary>
	private Hashtable entries;
	private object syncRoot;
	private string defaultName;
	private ByteContentSource[] sources;
	/// <summary>
	/// Requests parsed from every source; null means not read yet, and ReplaceFonts sets it back to
	/// null so the next lookup rereads the sources.
	/// </summary>
	private ArrayList fonts;
	/// <summary>
	/// Maps a registered key (the name itself or an alias) to the entries key whose cache holds its
	/// data.
	/// </summary>
	private Dictionary<string, string> nameMap;
	private object cachedData;

	public FontCache3()
	{
		int num = 15;
		// Case-insensitive tables make alias and entry lookups ignore the case of font names.
		this.aliases = CaseInsensitiveTables.CreateCaseInsensitiveTable();
		this.entries = CaseInsensitiveTables.CreateCaseInsensitiveTable();
		this.syncRoot = new object();
		this.defaultName = PdfNamedAction.b("", num);
		// Hashtable.Add throws on a duplicate key, so the keys within each branch must stay
		// distinct.
		if (!EnvironmentHelper.IsUnix())
		{
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
		}
		else
		{
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
			this.aliases.Add(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
		}
		// Sets the sources to the system font locator; ReadAllFonts walks the sources, so they
		// must be set before any lookup.
		this.LoadDefaultFonts();
	}

	/// <summary>
	/// Runs Dispose when the object is collected without an explicit call.
	/// </summary>
	~FontCache3()
	{
		this.Dispose();
	}

	public void Dispose()
	{
		// Only caches reached through name map values are disposed here; caches created by
		// FindFont are only dropped by the Clear below.
		foreach (string item in this.GetNameMap().Values)
		{
			FontVariantCache cache = (FontVariantCache)this.entries[item];
			cache.Dispose();
		}
		this.entries.Clear();
		this.aliases.Clear();
		this.sources = null;
		this.fonts = null;
		this.nameMap = null;
		this.cachedData = null;
	}

	/// <summary>
	/// Double-checked so that only one thread parses the sources; later calls return the same list
	/// until ReplaceFonts resets it.
	/// </summary>
	private ArrayList GetFontRequests()
	{
		if (this.fonts == null)
		{
			lock (this.syncRoot)
			{
				if (this.fonts == null)
				{
					this.fonts = this.ReadAllFonts();
				}
			}
		}
		return this.fonts;
	}

	internal Dictionary<string, string> GetNameMap()
	{
		if (this.nameMap == null)
		{
			lock (this.syncRoot)
			{
				if (this.nameMap == null)
				{
					this.nameMap = new Dictionary<string, string>();
				}
			}
		}
		return this.nameMap;
	}

	public string DefaultName
	{
		get
		{
			return this.defaultName;
		}
		set
		{
			// Null becomes empty so ResolveFont never receives a null default name, since it calls
			// LastIndexOf on the name.
			this.defaultName = value ?? string.Empty;
		}
	}

	/// <summary>
	/// Swaps the font sources and discards everything derived from the old ones, including
	/// registered entries and the name map.
	/// </summary>
	public void ReplaceFonts(ByteContentSource[] fontSources)
	{
		if (fontSources == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		lock (this.syncRoot)
		{
			// Cloned so that later changes to the caller's array do not alter the cache's sources.
			this.sources = (ByteContentSource[])fontSources.Clone();
			this.fonts = null;
			foreach (object key in this.entries.Keys)
			{
				FontVariantCache cache = (FontVariantCache)this.entries[key];
				// Drops each cache's data before the table is emptied, so a cache still held
				// elsewhere no longer carries the old bytes.
				cache.fontData = null;
			}
			this.entries.Clear();
			this.GetNameMap().Clear();
		}
	}

	public ByteContentSource[] GetFonts()
	{
		lock (this.syncRoot)
		{
			// Returns a copy so that callers cannot change the array the cache reads from.
			return (ByteContentSource[])this.sources.Clone();
		}
	}

	public void LoadDefaultFonts()
	{
		this.ReplaceFonts(new ByteContentSource[]
		{
			new SystemFontLocator()
		});
	}

	/// <summary>
	/// Tries the requested family, then the fallback if it is non-empty, then the default family,
	/// then the first loadable font. For example, with a missing family and a null fallback, it
	/// goes straight to the default. It throws only when every step returns null.
	/// </summary>
	public override FontDescriptor CreateFace(string familyName, FontStyle style, string fallbackName)
	{
		FontDescriptor font = this.ResolveFont(familyName, style);
		if (font == null && DataUtilities.IsNonEmpty(fallbackName))
		{
			font = this.ResolveFont(fallbackName, style);
		}
		if (font == null)
		{
			font = this.GetDefaultFont(style);
		}
		if (font == null)
		{
			font = this.FindAnyFont();
		}
		if (font == null)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 3));
		}
		return font;
	}

	/// <summary>
	/// Resolution order: exact name, alias, a fixed substitute or the name minus its last word, and
	/// finally one fixed name. Every step goes through FindFont, so each name tried gets its own
	/// cached entry.
	/// </summary>
	public FontDescriptor ResolveFont(string name, FontStyle style)
	{
		int num = 11;
		FontDescriptor font = this.FindFont(name, style);
		if (font != null)
		{
			return font;
		}
		// Contains uses the table's case-insensitive comparer, so an alias matches regardless of
		// case.
		if (this.aliases.Contains(name))
		{
			font = this.FindFont((string)this.aliases[name], style);
		}
		if (font != null)
		{
			return font;
		}
		string text = null;
		// These four comparisons use string ==, which is case-sensitive, unlike the table lookups
		// above.
		if (name == PdfNamedAction.b("", num))
		{
			text = PdfNamedAction.b("", num);
		}
		else if (name == PdfNamedAction.b("", num))
		{
			text = PdfNamedAction.b("", num);
		}
		else if (name == PdfNamedAction.b("", num))
		{
			text = PdfNamedAction.b("", num);
		}
		else if (name == PdfNamedAction.b("", num))
		{
			text = PdfNamedAction.b("", num);
		}
		else
		{
			// Drops only the last word. For example, "Sans Serif Bold" becomes "Sans Serif", while
			// a name without a space leaves text null and skips this step.
			int index = name.LastIndexOf(' ');
			if (index >= 0)
			{
				text = name.Substring(0, index);
			}
		}
		if (DataUtilities.IsNonEmpty(text))
		{
			font = this.FindFont(text, style);
		}
		if (font != null)
		{
			return font;
		}
		// Last resort inside ResolveFont; CreateFace moves on to its own fallbacks only when this
		// also yields null.
		return this.FindFont(PdfNamedAction.b("", num), style);
	}

	public FontDescriptor GetDefaultFont(FontStyle style)
	{
		return this.ResolveFont(this.defaultName, style);
	}

	public FontDescriptor FindAnyFont()
	{
		// Holds the lock for the whole walk; FindFont takes the same lock again, which works
		// because Monitor locks are reentrant.
		lock (this.syncRoot)
		{
			foreach (FontRequest request in this.GetFontRequests())
			{
				// Requests are tried in list order, and the first PostScript name that yields a
				// regular face wins.
				FontDescriptor font = this.FindFont(request.PostScriptName, FontStyle.Regular);
				if (font != null)
				{
					return font;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// First gathers the parts of every source, then parses each part; one part can yield several
	/// requests.
	/// </summary>
	private ArrayList ReadAllFonts()
	{
		ArrayList arrayList = new ArrayList();
		foreach (ByteContentSource value in this.sources)
		{
			arrayList.AddRange(value.GetParts());
		}
		ArrayList result = new ArrayList();
		TrueTypeFontReader reader = new TrueTypeFontReader();
		foreach (StreamSource source in arrayList)
		{
			result.AddRange(reader.ReadFonts(source));
		}
		return result;
	}

	private FontDescriptor FindFont(string name, FontStyle style)
	{
		// Read first without the lock for speed, then re-read under the lock so two threads do not
		// build the same cache.
		FontVariantCache cache = (FontVariantCache)this.entries[name];
		if (cache == null)
		{
			lock (this.syncRoot)
			{
				cache = (FontVariantCache)this.entries[name];
				if (cache == null)
				{
					try
					{
						cache = this.CreateVariantCache(name);
						// Stored only when building succeeds. A name with no matching fonts still
						// stores a cache with no variants.
						this.entries[name] = cache;
					}
					catch (Exception)
					{
						// Any exception while building makes this lookup return null without
						// caching, so the same name is retried on the next call.
						return null;
					}
				}
			}
		}
		return cache.FindVariant(style, false);
	}

	private FontVariantCache CreateVariantCache(string name)
	{
		ArrayList arrayList = this.FindMatchingFonts(name);
		Hashtable hashtable = this.GroupByStyle(arrayList);
		return this.BuildVariantCache(name, hashtable);
	}

	/// <summary>
	/// Matches on secondary entries first; primary entries are searched only when no secondary
	/// match exists, so the two kinds never mix.
	/// </summary>
	private ArrayList FindMatchingFonts(string name)
	{
		ArrayList arrayList = new ArrayList();
		foreach (FontRequest request in this.GetFontRequests())
		{
			if (request.SecondaryEntries.ContainsKey(name))
			{
				arrayList.Add(request);
			}
		}
		if (arrayList.Count == 0)
		{
			foreach (FontRequest request in this.GetFontRequests())
			{
				if (request.PrimaryEntries.ContainsKey(name))
				{
					arrayList.Add(request);
				}
			}
		}
		return arrayList;
	}

	private Hashtable GroupByStyle(ArrayList requests)
	{
		Hashtable hashtable = new Hashtable();
		foreach (FontRequest request in requests)
		{
			// Keyed by Style, so each style keeps one request; a second request with the same
			// style is settled by ChooseBetter.
			FontRequest existing = (FontRequest)hashtable[request.Style];
			if (existing != null)
			{
				hashtable[request.Style] = this.ChooseBetter(request, existing);
			}
			else
			{
				hashtable[request.Style] = request;
			}
		}
		return hashtable;
	}

	/// <summary>
	/// Prefers the bold request when the two differ in boldness, then prefers a non-italic second
	/// over an italic first. Otherwise first wins, which here is the newer request from
	/// GroupByStyle.
	/// </summary>
	private FontRequest ChooseBetter(FontRequest first, FontRequest second)
	{
		if (first.IsBold != second.IsBold)
		{
			return first.IsBold ? first : second;
		}
		if (first.IsItalic && !second.IsItalic)
		{
			return second;
		}
		return first;
	}

	private FontVariantCache BuildVariantCache(string name, Hashtable requests)
	{
		FontVariantCache cache = new FontVariantCache(name);
		foreach (FontRequest request in requests.Values)
		{
			// Loads each chosen request's source into a descriptor and adds it as one variant of
			// the cache.
			TrueTypeFontReader reader = new TrueTypeFontReader();
			FontDescriptor font = reader.Load(request.Source, request.FamilyName);
			cache.AddVariant(font);
		}
		return cache;
	}

	/// <summary>
	/// Does nothing when the name already has a cache. Otherwise it adds a symbolic placeholder
	/// carrying the tag and maps the name to itself.
	/// </summary>
	internal void RegisterEntry(string name, object tag)
	{
		FontVariantCache cache = (FontVariantCache)this.entries[name];
		if (cache != null)
		{
			return;
		}
		cache = new FontVariantCache(name);
		cache.IsSymbolic(true);
		cache.SetTag(tag);
		this.entries[name] = cache;
		this.GetNameMap().Add(name, name);
	}

	internal void RegisterAlias(string alias, string name, object tag)
	{
		// The check is on the target name, not the alias, so when the name already exists the
		// alias is not recorded either.
		FontVariantCache cache = (FontVariantCache)this.entries[name];
		if (cache != null)
		{
			return;
		}
		cache = new FontVariantCache(name);
		cache.IsSymbolic(true);
		cache.SetTag(tag);
		this.entries[name] = cache;
		// Only the first alias registered for a key is kept in the name map.
		if (!this.GetNameMap().ContainsKey(alias))
		{
			this.GetNameMap().Add(alias, name);
		}
	}

	internal object GetEntryValue(string name)
	{
		FontVariantCache cache = (FontVariantCache)this.entries[name];
		if (cache != null)
		{
			return cache.tag;
		}
		return null;
	}

	/// <summary>
	/// Creates a symbolic placeholder when needed. Existing data is kept unless overwrite is true,
	/// so a new placeholder always takes the data.
	/// </summary>
	internal void SetEntryData(string name, byte[] data, bool overwrite)
	{
		FontVariantCache cache = (FontVariantCache)this.entries[name];
		if (cache == null)
		{
			cache = new FontVariantCache(name);
			cache.IsSymbolic(true);
			this.entries[name] = cache;
			this.GetNameMap().Add(name, name);
		}
		if (overwrite || cache.fontData == null)
		{
			cache.SetFontData(data);
		}
	}

	/// <summary>
	/// For each name map pair, loads the target entry's data as a face under both the key and the
	/// target name, adds it as a variant, and clears the symbolic flag. Two aliases for one name
	/// add two variants to the same cache.
	/// </summary>
	internal void ApplyEntries()
	{
		foreach (KeyValuePair<string, string> keyValuePair in this.GetNameMap())
		{
			FontVariantCache cache = (FontVariantCache)this.entries[keyValuePair.Value];
			TrueTypeFontReader reader = new TrueTypeFontReader();
			FontDescriptor font = reader.Load(cache.fontData, keyValuePair.Key, keyValuePair.Value);
			cache.AddVariant(font);
			cache.IsSymbolic(false);
		}
	}
}
