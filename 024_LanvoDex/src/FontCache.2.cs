/*
 * Caches font groups by family name and resolves requested names through a case-insensitive alias
 * table that the constructor fills with one of two sets, chosen by platform. ResolveFont tries the
 * requested name, an optional fallback, the default family and finally the first loadable entry.
 * Every attempt goes through FindLoadedFont, which on a miss builds a FontResource from the lazily
 * parsed FontEntries list and stores it under _syncRoot. SetFonts replaces the content providers
 * and empties the parsed list, the font cache and the name map. The Register methods add entries
 * by name with a tag or byte data and record them in the name map, which EmitFontResources then
 * walks to parse each registered entry's bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;

internal partial class PdfFontCache : FontFactory, IDisposable
{
	/// <summary>
	/// Maps a requested family name to a substitute name; LookupFont reads it only after a direct
	/// lookup of the requested name has failed, and follows it for one step only.
	/// </summary>
	private Hashtable _aliases;
	/// <summary>
	/// One FontResource per looked-up or registered name. A name that matched no entries still gets
	/// a stored group, so later lookups of that name don't scan FontEntries again.
	/// </summary>
	private Hashtable _fonts;
	/// <summary>
	/// Guards lazy creation of the entry list, the name map and cached groups; reads outside the
	/// lock are rechecked inside it before anything is created.
	/// </summary>
	private object _syncRoot;
	private string _defaultFamily;
	/// <summary>
	/// Copy of the providers passed to SetFonts; LoadFontEntries reads it, and ResetFonts in the
	/// constructor ensures it is set before any lookup.
	/// </summary>
	private ContentProvider[] _sources;
	/// <summary>
	/// Parsed FontKey list, null until the first FontEntries access after construction or after
	/// SetFonts.
	/// </summary>
	private ArrayList _fontEntries;
	/// <summary>
	/// Maps a registered alias or name to its key in _fonts; Dispose and EmitFontResources walk
	/// only the entries listed here.
	/// </summary>
	private Dictionary<string, string> _nameMap;
	private object _fontState;

	public PdfFontCache()
	{
		int seed = 18;
		_aliases = (Hashtable)HashtableFactory.CreateCaseInsensitiveTable();
		_fonts = (Hashtable)HashtableFactory.CreateCaseInsensitiveTable();
		_syncRoot = new object();
		_defaultFamily = PdfNamedAction.b("CKwAABcACAAtSAUM", seed);

		// Hashtable.Add throws on a duplicate key, so each key may appear only once within a
		// branch, and keys that differ only in case count as duplicates if the table compares them
		// case-insensitively.
		if (!EnvironmentHelper.IsUnix())
		{
			_aliases.Add(PdfNamedAction.b("CKwAABcACAAtSAUM", seed), PdfNamedAction.b("CKwAABEAFAARNBQ", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAkGCQAdQwURD0sJBQtPHw", seed), PdfNamedAction.b("CKwAAC4LAAxYHA8", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABkEBQANQBQ", seed), PdfNamedAction.b("CKwAABoMCgAMWB4", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABwEGAAZNEh4", seed), PdfNamedAction.b("CKwAAD0KAwAGTxQX", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAMLGgAgRRYfAAA", seed), PdfNamedAction.b("CKwAACAPBwAgQRQfHUIE", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABUKCwAZRA8QAA", seed), PdfNamedAction.b("CKwAABMNDgA3RxAA53l6", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABgBDQAaWx0QDUQC", seed), PdfNamedAction.b("CKwAABgBDQAgWQwK", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAwLAgA5WxUXCw", seed), PdfNamedAction.b("CKwAABEAFAA9VxQX", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABEAFAAVDAsOHUsC", seed), PdfNamedAction.b("CKwAABEAFAARNBQ", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABAMGgARVw4KF0sK", seed), PdfNamedAction.b("CKwAABEAFAARNBQ", seed));
			// Some pairs pass identical key and value arguments; for those, the alias step in
			// LookupFont retries the same name the direct lookup already tried.
			_aliases.Add(PdfNamedAction.b("CKwAABEAFAARNBQ", seed), PdfNamedAction.b("CKwAABEAFAARNBQ", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABBHBAAfRxUJAw", seed), PdfNamedAction.b("CKwAAC8BDwAhTgIJDw", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAD0KAwAGTxQX", seed), PdfNamedAction.b("CKwAAD0KAwAGTxQX", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAC4LAAxYHA8", seed), PdfNamedAction.b("CKwAAC4LAAxYHA8", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABcLBgATSxAaAwA", seed), PdfNamedAction.b("CKwAABAHCgATXQ8", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABAHCgATXQ8", seed), PdfNamedAction.b("CKwAABAHCgATXQ8", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABQGAQAfSxMf", seed), PdfNamedAction.b("CKwAABQGAQAZXDAgL", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAkJCQAMQQ4eHw", seed), PdfNamedAction.b("CKwAABMLCQAHUggN", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACAMCRsKHw", seed), PdfNamedAction.b("CKwAACAMCRsKHw", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABMPAAdKCwU", seed), PdfNamedAction.b("CKwAABMPAAcQDBQa", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABgOAAdXDBUQCw", seed), PdfNamedAction.b("CKwAABAFFQARUBg2", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAC0HGgAiRS0NCg", seed), PdfNamedAction.b("CKwAACUHBwAhQB8M", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACUHBwAhQB8M", seed), PdfNamedAction.b("CKwAACAISGiFACkl4", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACwwLFiNLCgo", seed), PdfNamedAction.b("CKwAABAFFQASQBsNBkU5", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABMPAAcQDBQa", seed), PdfNamedAction.b("CKwAACAVFBoiPgkM", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAgJAR05KEoHCQscDxI", seed), PdfNamedAction.b("CKwAAB8KBAAxRwUeBwcXDh4SFQkREgEZBgM0TQoFEwkYBw", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAYLGwwuTxohAzoAGAwVABELOA", seed), PdfNamedAction.b("CKwAAAUKBDlTEQQPCB0NBwISPQ", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAcCDgIgHxwjARU", seed), PdfNamedAction.b("CKwAAAUKBEQuHxQaFR8WCAk9LQMeHRk4", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABwQEA00qAxAtCxUUKTAgP", seed), PdfNamedAction.b("CKwAABcFFwwUO1g", seed));
		}
		else
		{
			_aliases.Add(PdfNamedAction.b("CKwAABcACAAtSAUM", seed), PdfNamedAction.b("CKwAABEAFAARNBQ", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAkJCQAMQQ4eHw", seed), PdfNamedAction.b("CKwAABMLCQAHUggN", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACAMCRsKHw", seed), PdfNamedAction.b("CKwAACAMCRsKHw", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABMPAAdKCwU", seed), PdfNamedAction.b("CKwAABMPAAcQDBQa", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABwEGAAZNEh4", seed), PdfNamedAction.b("CKwAAD0KAwAGTxQX", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABgOAAdXDBUQCw", seed), PdfNamedAction.b("CKwAABAFFQARUBg2", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAC0HGgAiRS0NCg", seed), PdfNamedAction.b("CKwAACUHBwAhQB8M", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACUHBwAhQB8M", seed), PdfNamedAction.b("CKwAACAISGiFACkl4", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACwwLFiNLCgo", seed), PdfNamedAction.b("CKwAABAFFQASQBsNBkU5", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABMPAAcQDBQa", seed), PdfNamedAction.b("CKwAACAVFBoiPgkM", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAD0KAwAGTxQX", seed), PdfNamedAction.b("CKwAAD0KAwAGTxQX", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAgJAR05KEoHCQscDxI", seed), PdfNamedAction.b("CKwAAB8KBAAxRwUeBwcXDh4SFQkREgEZBgM0TQoFEwkYBw", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAYLGwwuTxohAzoAGAwVABELOA", seed), PdfNamedAction.b("CKwAAAUKBDlTEQQPCB0NBwISPQ", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAcCDgIgHxwjARU", seed), PdfNamedAction.b("CKwAAAUKBEQuHxQaFR8WCAk9LQMeHRk4", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABwQEA00qAxAtCxUUKTAgP", seed), PdfNamedAction.b("CKwAABcFFwwUO1g", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAwZFB9bGikA", seed), PdfNamedAction.b("CKwAABsEFBgGKl5ZOQ8sDg", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAMFBhQN8G1stDQUZHB8JFQ", seed), PdfNamedAction.b("CKwAABAMHAQ8HABVw0TJA0KEQ", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAA0KEQkiAAoCJRwuGwkcNA", seed), PdfNamedAction.b("CKwAACABCBcTDQAaDTkLEh4aGBdS", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAYEMxM7FwgcDiM0GAoOLgw", seed), PdfNamedAction.b("CKwAAD0LBQAjDiAfGnMfEg0NFRo", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABAKBwIiOxwRFwoYIBMDCRU", seed), PdfNamedAction.b("CKwAAD0LBUQxPw4+Cw", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACAPBwAgQRQf", seed), PdfNamedAction.b("CKwAABgBDQAqSxQa", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACAPBwAgQRQfHUIE", seed), PdfNamedAction.b("CKwAABgBDQAqSxQaFkM8RxAj", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAYBCQ4xRw0LQx8", seed), PdfNamedAction.b("CKwAACAQPFAMjEQkHDysUARkO", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABUKCwAZRA8QAA", seed), PdfNamedAction.b("CKwAABMNFkMfOw8PBAwB", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABEAFAATcw0LKhgNOA", seed), PdfNamedAction.b("CKwAACQ8EAi8uCgYLDR4HFxoPFA", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACAwZBxB8CA0aGB8a", seed), PdfNamedAction.b("CKwAACAwZBxA7DRQUBQUhKRsLBg", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABgBDQAaWx0QDUQC", seed), PdfNamedAction.b("CKwAABgBDQAgWQwK", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACw4EGgoeQBcLCyEc", seed), PdfNamedAction.b("CKwAACw4EGgoeQBcLCw", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAwLAgA5WxUXCw", seed), PdfNamedAction.b("CKwAABEAFAA9VxQX", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAEeBxYuRRIXGw0fBw", seed), PdfNamedAction.b("CKwAABEAKFQQXRgUXEg", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABEAFAAVDAsOHUsC", seed), PdfNamedAction.b("CKwAABEAFAAdHBwsW", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAgPDQUGSAQRAxksHicUKw", seed), PdfNamedAction.b("CKwAABkeAAAFBU87SUGHwcQ8xs0JyY", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAUMCD9bODxIcBAQkRzAWGg0", seed), PdfNamedAction.b("CKwAABkOAAAEADBpAAAGBBg6VOYLAAgJFDsvGUUUDhIREx4O", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABcFFwBaQDIUEAQKHQwtORsXFRYMNUEvNw", seed), PdfNamedAction.b("CKwAABcFFwBaQCArJiATMQMrETgnGDIxIjdBLD0pMg", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABMPAAc7HRAsChgdEhgRCA", seed), PdfNamedAction.b("CKwAABBHBAABByA7HRAsChgdEhgRCA", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAMNCgAnPhkfHzYPCCIqHR8", seed), PdfNamedAction.b("CKwAACwfAAMQTA4bCw", seed));
			_aliases.Add(PdfNamedAction.b("CKwAACQQIIgYcEQ8mAyUrLxQ3", seed), PdfNamedAction.b("CKwAABQEBCAYVBz1nFAsMAAgEAAkQAAwIBggPDxYEEhIaFTg", seed));
			_aliases.Add(PdfNamedAction.b("CKwAABEAFAASSAQAHBQ", seed), PdfNamedAction.b("CKwAABEAFAASSAQAHBQ", seed));
			_aliases.Add(PdfNamedAction.b("CKwAAAgGBwsOTB4T", seed), PdfNamedAction.b("CKwAABQ4cGhUlQUgLFSYmBwo9BRstPhM8Gw", seed));
		}
		// Installs a single FontFinder provider, so _sources is set and LoadFontEntries has
		// something to iterate before any lookup.
		ResetFonts();
	}

	~PdfFontCache()
	{
		Dispose();
	}

	/// <summary>
	/// Disposes only resources reachable through the name map, meaning registered ones; groups
	/// loaded by FindLoadedFont are just dropped by the Clear. A second call gets a fresh empty map
	/// from GetNameMap and so disposes nothing.
	/// </summary>
	public void Dispose()
	{
		foreach (string name in GetNameMap().Values)
		{
			FontResource entry = (FontResource)_fonts[name];
			entry.Dispose();
		}
		_fonts.Clear();
		_aliases.Clear();
		_sources = null;
		_fontEntries = null;
		_nameMap = null;
		_fontState = null;
	}

	/// <summary>
	/// Double-checked lazy load: the second null test inside the lock keeps two threads from both
	/// parsing every source.
	/// </summary>
	private ArrayList FontEntries
	{
		get
		{
			if (_fontEntries == null)
			{
				lock (_syncRoot)
				{
					if (_fontEntries == null)
					{
						_fontEntries = LoadFontEntries();
					}
				}
			}
			return _fontEntries;
		}
	}

	/// <summary>
	/// Created on demand, so after Dispose has nulled the field, later callers get a new empty map
	/// rather than null.
	/// </summary>
	internal Dictionary<string, string> GetNameMap()
	{
		if (_nameMap == null)
		{
			lock (_syncRoot)
			{
				if (_nameMap == null)
				{
					_nameMap = new Dictionary<string, string>();
				}
			}
		}
		return _nameMap;
	}

	public string GetDefaultFamily()
	{
		return _defaultFamily;
	}

	public void SetDefaultFamily(string value)
	{
		// A null value is stored as an empty string, so ResolveDefaultFont never passes null to
		// LookupFont.
		_defaultFamily = value ?? string.Empty;
	}

	/// <summary>
	/// Nulls each cached resource's data before clearing the cache, so groups still held elsewhere
	/// also lose their bytes. FontEntries is rebuilt from the new providers on its next access.
	/// </summary>
	public void SetFonts(ContentProvider[] sources)
	{
		if (sources == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		lock (_syncRoot)
		{
			// Array.Clone is shallow: later changes to the caller's array don't affect the cache,
			// but the providers themselves are shared.
			_sources = (ContentProvider[])sources.Clone();
			_fontEntries = null;
			foreach (object key in _fonts.Keys)
			{
				FontResource entry = (FontResource)_fonts[key];
				entry.data = null;
			}
			_fonts.Clear();
			GetNameMap().Clear();
		}
	}

	public ContentProvider[] GetFonts()
	{
		lock (_syncRoot)
		{
			// Returns a copy, so callers can't change the cached provider array.
			return (ContentProvider[])_sources.Clone();
		}
	}

	public void ResetFonts()
	{
		SetFonts(new ContentProvider[] { new FontFinder() });
	}

	/// <summary>
	/// Falls through four stages and throws only if all of them yield null. For example,
	/// ResolveFont("A", FontStyle.Bold, "B") tries A bold, B bold, the default family bold, then
	/// the first entry that loads in Regular style, since FindFirstFont ignores the requested
	/// style.
	/// </summary>
	public FontInfo ResolveFont(string name, FontStyle style, string fallbackName)
	{
		FontInfo font = LookupFont(name, style);
		if (font == null && GeneralUtils.HasText(fallbackName))
		{
			font = LookupFont(fallbackName, style);
		}
		if (font == null)
		{
			font = ResolveDefaultFont(style);
		}
		if (font == null)
		{
			font = FindFirstFont();
		}
		if (font == null)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 4));
		}
		return font;
	}

	/// <summary>
	/// Tries the name itself, then its alias, then a base name, then one fixed last-resort name.
	/// The base name comes from a fixed mapping for four literal names, or else from the text
	/// before the last space. Each failed try still leaves a cached group for that name.
	/// </summary>
	public FontInfo LookupFont(string name, FontStyle style)
	{
		int seed = 16;
		FontInfo font = FindLoadedFont(name, style);
		if (font != null)
		{
			return font;
		}
		if (_aliases.Contains(name))
		{
			font = FindLoadedFont((string)_aliases[name], style);
		}
		if (font != null)
		{
			return font;
		}

		string baseName = null;
		if (name == PdfNamedAction.b("", seed))
		{
			baseName = PdfNamedAction.b("", seed);
		}
		else if (name == PdfNamedAction.b("", seed))
		{
			baseName = PdfNamedAction.b("", seed);
		}
		else if (name == PdfNamedAction.b("", seed))
		{
			baseName = PdfNamedAction.b("", seed);
		}
		else if (name == PdfNamedAction.b("", seed))
		{
			baseName = PdfNamedAction.b("", seed);
		}
		else
		{
			// For "Foo Narrow", LastIndexOf(' ') is 3 and Substring(0, 3) gives "Foo"; a name with
			// no space leaves baseName null, so the base step is skipped.
			int space = name.LastIndexOf(' ');
			if (space >= 0)
			{
				baseName = name.Substring(0, space);
			}
		}

		if (GeneralUtils.HasText(baseName))
		{
			font = FindLoadedFont(baseName, style);
		}
		if (font != null)
		{
			return font;
		}
		return FindLoadedFont(PdfNamedAction.b("", seed), style);
	}

	public FontInfo ResolveDefaultFont(FontStyle style)
	{
		return LookupFont(_defaultFamily, style);
	}

	/// <summary>
	/// Walks entries in parse order and returns the first whose Alias loads in Regular style,
	/// holding the lock so the list can't be swapped by SetFonts during the walk.
	/// </summary>
	public FontInfo FindFirstFont()
	{
		lock (_syncRoot)
		{
			foreach (FontKey key in FontEntries)
			{
				FontInfo font = FindLoadedFont(key.Alias, FontStyle.Regular);
				if (font != null)
				{
					return font;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Called under _syncRoot from FontEntries. It first collects every provider's sources, then
	/// parses each with one parser; an element that is not a StreamSource throws
	/// InvalidCastException in the foreach cast.
	/// </summary>
	private ArrayList LoadFontEntries()
	{
		ArrayList elements = new ArrayList();
		ContentProvider[] sources = _sources;
		for (int i = 0; i < sources.Length; i++)
		{
			ContentProvider source = sources[i];
			elements.AddRange(source.GetSources());
		}

		ArrayList entries = new ArrayList();
		TrueTypeFontParser parser = new TrueTypeFontParser();
		foreach (StreamSource element in elements)
		{
			entries.AddRange(parser.ReadFontEntries(element));
		}
		return entries;
	}

	/// <summary>
	/// Double-checked load of a name's group. If building it throws, null is returned and nothing
	/// is stored, so the next call tries the load again.
	/// </summary>
	private FontInfo FindLoadedFont(string name, FontStyle style)
	{
		FontResource entry = (FontResource)_fonts[name];
		if (entry == null)
		{
			lock (_syncRoot)
			{
				entry = (FontResource)_fonts[name];
				if (entry == null)
				{
					try
					{
						entry = LoadFontGroup(name);
						_fonts[name] = entry;
					}
					catch (Exception)
					{
						return null;
					}
				}
			}
		}
		return entry.__n4e07408562bedb8b60ce05c1(style, false);
	}

	/// <summary>
	/// Builds a group in three steps: find the matching entries, keep one entry per style, then
	/// parse each kept entry into a FontInfo.
	/// </summary>
	private FontResource LoadFontGroup(string name)
	{
		ArrayList entries = FindEntries(name);
		Hashtable byStyle = GroupByStyle(entries);
		return BuildFontGroup(name, byStyle);
	}

	/// <summary>
	/// SecondaryMap matches take precedence; PrimaryMap is checked only when no entry matched
	/// there, and an empty list results if neither map has the name.
	/// </summary>
	private ArrayList FindEntries(string name)
	{
		ArrayList result = new ArrayList();
		foreach (FontKey key in FontEntries)
		{
			if (key.SecondaryMap.ContainsKey(name))
			{
				result.Add(key);
			}
		}
		if (result.Count != 0)
		{
			return result;
		}
		foreach (FontKey key in FontEntries)
		{
			if (key.PrimaryMap.ContainsKey(name))
			{
				result.Add(key);
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps one key per Style value, and when two keys share a style PickPreferred chooses between
	/// the newly seen key and the one already stored.
	/// </summary>
	private Hashtable GroupByStyle(ArrayList entries)
	{
		Hashtable result = new Hashtable();
		foreach (FontKey key in entries)
		{
			FontKey existing = (FontKey)result[key.Style];
			if (existing == null)
			{
				result[key.Style] = key;
			}
			else
			{
				result[key.Style] = PickPreferred(key, existing);
			}
		}
		return result;
	}

	/// <summary>
	/// A differing IsBold picks the bold key. Otherwise an italic first against a non-italic second
	/// picks the second, and every other case picks the first. For example, for two non-bold keys,
	/// first italic and second upright, the second wins; when both are identical in these flags,
	/// the newer key from GroupByStyle replaces the stored one.
	/// </summary>
	private FontKey PickPreferred(FontKey first, FontKey second)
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

	/// <summary>
	/// A new parser loads each kept key from its Source with its FamilyName; Hashtable.Values gives
	/// no defined order, so fonts are added to the group in no fixed order.
	/// </summary>
	private FontResource BuildFontGroup(string name, Hashtable byStyle)
	{
		FontResource group = new FontResource(name);
		foreach (FontKey key in byStyle.Values)
		{
			TrueTypeFontParser parser = new TrueTypeFontParser();
			FontInfo font = parser.Load(key.Source, key.FamilyName);
			group.__n4e07408562bedb8b60ce05c1(font);
		}
		return group;
	}

	/// <summary>
	/// Does nothing when the name is already cached, so an existing entry's tag is never replaced;
	/// otherwise the new entry is listed in the name map under its own name.
	/// </summary>
	internal void RegisterFontObject(string name, object tag)
	{
		FontResource entry = (FontResource)_fonts[name];
		if (entry == null)
		{
			entry = new FontResource(name);
			entry.__n4e07408562bedb8b60ce05c1(true);
			entry.__n4e07408562bedb8b60ce05c1(tag);
			_fonts[name] = entry;
			GetNameMap().Add(name, name);
		}
	}

	/// <summary>
	/// Returns early when the name is already cached, so a second alias for a cached name is not
	/// recorded. The alias is added to the name map only if that alias isn't already there, so its
	/// first target is kept.
	/// </summary>
	internal void RegisterFontAlias(string alias, string name, object tag)
	{
		FontResource entry = (FontResource)_fonts[name];
		if (entry != null)
		{
			return;
		}
		entry = new FontResource(name);
		entry.__n4e07408562bedb8b60ce05c1(true);
		entry.__n4e07408562bedb8b60ce05c1(tag);
		_fonts[name] = entry;
		if (!GetNameMap().ContainsKey(alias))
		{
			GetNameMap().Add(alias, name);
		}
	}

	/// <summary>
	/// Returns null both when the name isn't cached and when its entry has no tag.
	/// </summary>
	internal object GetFontTag(string name)
	{
		FontResource entry = (FontResource)_fonts[name];
		if (entry != null)
		{
			return entry.tag;
		}
		return null;
	}

	/// <summary>
	/// Data is replaced only when overwrite is set or none is stored yet. For example, storing A,
	/// then B without overwrite keeps A, and B with overwrite replaces it.
	/// </summary>
	internal void RegisterFontData(string name, byte[] data, bool overwrite)
	{
		FontResource entry = (FontResource)_fonts[name];
		if (entry == null)
		{
			entry = new FontResource(name);
			entry.__n4e07408562bedb8b60ce05c1(true);
			_fonts[name] = entry;
			GetNameMap().Add(name, name);
		}
		if (overwrite || entry.data == null)
		{
			entry.__n4e07408562bedb8b60ce05c1(data);
		}
	}

	/// <summary>
	/// Parses each registered entry's bytes, passing the name-map key (the alias) and its value
	/// (the cache key). An OpenTypeFace tag sets IsLoaded from GetReady(), and the entry is then
	/// called with false, where registration passed true.
	/// </summary>
	internal void EmitFontResources()
	{
		foreach (KeyValuePair<string, string> pair in GetNameMap())
		{
			FontResource entry = (FontResource)_fonts[pair.Value];
			TrueTypeFontParser parser = new TrueTypeFontParser();
			FontInfo font = parser.LoadFromBytesWithName(entry.data, pair.Key, pair.Value);
			if (entry.tag != null && entry.tag is OpenTypeFace)
			{
				font.IsLoaded = ((OpenTypeFace)entry.tag).GetReady();
			}
			entry.__n4e07408562bedb8b60ce05c1(font);
			entry.__n4e07408562bedb8b60ce05c1(false);
		}
	}
}
