/*
 * Resolves a font name and style to a FontDescriptor, building a CacheEntry per name on first use
 * from font requests derived from a list of page elements. ResolveFont tries the requested name,
 * then a fallback, then the default action name, and finally the first request that yields a
 * regular font; FindFontByName adds alias and family lookups on top. Entries are built lazily
 * under syncLock: elements feed BuildRequests, and the resulting requests are filtered by name,
 * grouped and turned into fonts. SetEntry, AddOrUpdateEntry and SetBytes register entries through
 * nameLookup, which FlushEntries later turns into fonts and Dispose uses to release them.
 * ReplaceElements discards all of this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class FontCatalog : CacheBase, IDisposable
{
	/// <summary>
	/// Maps an alternative name to the name FindFontByName retries with when the direct lookup
	/// yields no font.
	/// </summary>
	private Hashtable actionMap;
	/// <summary>
	/// Cache of CacheEntry objects keyed by name, filled on demand by GetCachedFont or explicitly
	/// by the Set methods.
	/// </summary>
	private Hashtable entryTable;
	private object syncLock;
	private string actionName;
	/// <summary>
	/// Source of the font runs used by BuildRequests; replaced only as a cloned copy.
	/// </summary>
	private PageElement2[] elements;
	/// <summary>
	/// Requests built from elements, created lazily and reset to null whenever elements change.
	/// </summary>
	private ArrayList cachedList;
	/// <summary>
	/// Maps an alias to an entryTable key for explicitly registered entries; FlushEntries and
	/// Dispose walk it.
	/// </summary>
	private Dictionary<string, string> nameLookup;
	private object fontCache;

	public FontCatalog()
	{
		actionMap = CollectionFactory.alpk();
		entryTable = CollectionFactory.alpk();
		syncLock = new object();
		actionName = PdfNamedAction.b("", 15);
		// One of two alias tables is loaded, depending on ConfigCheck.aloz(); Hashtable.Add throws
		// ArgumentException on a repeated key, so the keys within each branch must stay distinct.
		if (!ConfigCheck.aloz())
		{
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		}
		else
		{
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
			actionMap.Add(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		}
		// Must run after the fields are created, since ReplaceElements locks syncLock and clears
		// entryTable and nameLookup.
		LoadDefaults();
	}

	~FontCatalog()
	{
		Dispose();
	}

	public void Dispose()
	{
		foreach (string key in NameLookup().Values)
		{
			((CacheEntry)entryTable[key]).Dispose();
		}
		entryTable.Clear();
		actionMap.Clear();
		elements = null;
		cachedList = null;
		nameLookup = null;
		fontCache = null;
	}

	/// <summary>
	/// Double-checked lazy build: the outer null test avoids the lock on later calls, and the inner
	/// test stops two threads that both saw null from building the list twice.
	/// </summary>
	private ArrayList GetRequests()
	{
		if (cachedList == null)
		{
			lock (syncLock)
			{
				if (cachedList == null)
				{
					cachedList = BuildRequests();
				}
			}
		}
		return cachedList;
	}

	internal Dictionary<string, string> NameLookup()
	{
		if (nameLookup == null)
		{
			lock (syncLock)
			{
				if (nameLookup == null)
				{
					nameLookup = new Dictionary<string, string>();
				}
			}
		}
		return nameLookup;
	}

	public string GetActionName()
	{
		return actionName;
	}

	public void SetActionName(string value)
	{
		actionName = value ?? string.Empty;
	}

	public void ReplaceElements(PageElement2[] newElements)
	{
		if (newElements == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		lock (syncLock)
		{
			// The array is cloned so that later edits to the caller's array do not change the
			// requests built from it.
			elements = (PageElement2[])newElements.Clone();
			// Clearing the list forces GetRequests to rebuild requests from the new elements on
			// its next call.
			cachedList = null;
			foreach (object key in entryTable.Keys)
			{
				CacheEntry entry = (CacheEntry)entryTable[key];
				// Each entry's data is detached before the table is cleared, so entries already
				// handed out no longer hold it.
				entry.nmk = null;
			}
			entryTable.Clear();
			NameLookup().Clear();
		}
	}

	public PageElement2[] GetElements()
	{
		lock (syncLock)
		{
			return (PageElement2[])elements.Clone();
		}
	}

	public void LoadDefaults()
	{
		ReplaceElements(new PageElement2[] { new DefaultElement() });
	}

	/// <summary>
	/// Falls back in four steps and throws only when all of them fail: name, then fallbackName if
	/// AlignmentUtil.ykm accepts it, then the current action name, then the first request that has
	/// a regular font.
	/// </summary>
	public override FontDescriptor ResolveFont(string name, FontStyle style, string fallbackName)
	{
		FontDescriptor font = GetCachedFont(name, style);
		if (font == null && AlignmentUtil.ykm(fallbackName))
		{
			font = GetCachedFont(fallbackName, style);
		}
		if (font == null)
		{
			font = ResolveDefaultFont(style);
		}
		if (font == null)
		{
			font = GetDefaultFont();
		}
		if (font == null)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 10));
		}
		return font;
	}

	public FontDescriptor FindFontByName(string name, FontStyle style)
	{
		FontDescriptor font = GetCachedFont(name, style);
		if (font != null)
		{
			return font;
		}
		// A name with no entry of its own is retried under the name actionMap maps it to.
		if (actionMap.Contains(name))
		{
			font = GetCachedFont((string)actionMap[name], style);
		}
		if (font != null)
		{
			return font;
		}
		// A handful of fixed names map to a chosen family; any other name drops its last
		// space-separated word, so "Arial Bold" gives index 5 and family "Arial". A name with no
		// space leaves family null, which skips straight to the last fixed name.
		string family = null;
		if (name == PdfNamedAction.b("", 18))
		{
			family = PdfNamedAction.b("", 18);
		}
		else if (name == PdfNamedAction.b("", 18))
		{
			family = PdfNamedAction.b("", 18);
		}
		else if (name == PdfNamedAction.b("", 18))
		{
			family = PdfNamedAction.b("", 18);
		}
		else if (name == PdfNamedAction.b("", 18))
		{
			family = PdfNamedAction.b("", 18);
		}
		else
		{
			int index = name.LastIndexOf(' ');
			if (index >= 0)
			{
				family = name.Substring(0, index);
			}
		}
		if (AlignmentUtil.ykm(family))
		{
			font = GetCachedFont(family, style);
		}
		if (font == null)
		{
			font = GetCachedFont(PdfNamedAction.b("", 18), style);
		}
		return font;
	}

	public FontDescriptor ResolveDefaultFont(FontStyle style)
	{
		// actionName is never null, because SetActionName turns null into an empty string.
		return FindFontByName(actionName, style);
	}

	public FontDescriptor GetDefaultFont()
	{
		lock (syncLock)
		{
			// Requests are tried in the order BuildRequests produced them, so the first element's
			// runs win. GetCachedFont re-enters syncLock, which is allowed because the lock is
			// held by the same thread.
			foreach (FontRequest request in GetRequests())
			{
				FontDescriptor font = GetCachedFont(request.kvk(), FontStyle.Regular);
				if (font != null)
				{
					return font;
				}
			}
		}
		return null;
	}

	private ArrayList BuildRequests()
	{
		ArrayList runs = new ArrayList();
		// Runs from every element are gathered first, then each run is expanded by
		// FontBuilder.akgd into zero or more requests, keeping their order.
		PageElement2[] source = elements;
		for (int i = 0; i < source.Length; i++)
		{
			PageElement2 element = source[i];
			runs.AddRange(element.__n5feceb66ffc86f38d952786c());
		}
		ArrayList requests = new ArrayList();
		FontBuilder builder = new FontBuilder();
		foreach (FontRun run in runs)
		{
			requests.AddRange(builder.akgd(run));
		}
		return requests;
	}

	private FontDescriptor GetCachedFont(string name, FontStyle style)
	{
		// Double-checked load of the entry for this name. A load that throws returns null without
		// caching anything, so a later call tries again.
		CacheEntry entry = (CacheEntry)entryTable[name];
		if (entry == null)
		{
			lock (syncLock)
			{
				entry = (CacheEntry)entryTable[name];
				if (entry == null)
				{
					try
					{
						entry = LoadEntry(name);
						entryTable[name] = entry;
					}
					catch (Exception)
					{
						return null;
					}
				}
			}
		}
		return entry.nmo(style, false);
	}

	/// <summary>
	/// Three-step pipeline: find the requests matching the name, keep one per kvi key, then build a
	/// font from each request that is kept.
	/// </summary>
	private CacheEntry LoadEntry(string name)
	{
		ArrayList requests = FindRequests(name);
		Hashtable grouped = GroupRequests(requests);
		return CreateEntry(name, grouped);
	}

	private ArrayList FindRequests(string name)
	{
		ArrayList matches = new ArrayList();
		foreach (FontRequest request in GetRequests())
		{
			if (request.kvf().ContainsKey(name))
			{
				matches.Add(request);
			}
		}
		// The kve match is a second pass, used only when no request matched through kvf.
		if (matches.Count == 0)
		{
			foreach (FontRequest request in GetRequests())
			{
				if (request.kve().ContainsKey(name))
				{
					matches.Add(request);
				}
			}
		}
		return matches;
	}

	private Hashtable GroupRequests(ArrayList requests)
	{
		Hashtable grouped = new Hashtable();
		foreach (FontRequest request in requests)
		{
			// When two requests share a kvi key, PreferRequest decides which one stays; with three
			// requests, the winner of the first two is compared with the third.
			FontRequest existing = (FontRequest)grouped[request.kvi()];
			if (existing != null)
			{
				grouped[request.kvi()] = PreferRequest(request, existing);
			}
			else
			{
				grouped[request.kvi()] = request;
			}
		}
		return grouped;
	}

	/// <summary>
	/// A request with kvg set beats one without. If kvg does not decide, a first request with kvh
	/// set loses to a second without it, and every other tie keeps first. For example, both kvg
	/// false with first.kvh true and second.kvh false returns second.
	/// </summary>
	private FontRequest PreferRequest(FontRequest first, FontRequest second)
	{
		if (first.kvg() && !second.kvg())
		{
			return first;
		}
		if (second.kvg() && !first.kvg())
		{
			return second;
		}
		if (first.kvh() && !second.kvh())
		{
			return second;
		}
		return first;
	}

	private CacheEntry CreateEntry(string name, Hashtable requests)
	{
		CacheEntry entry = new CacheEntry(name);
		// Hashtable value order is unspecified, so fonts are added to the entry in no guaranteed
		// order.
		foreach (FontRequest request in requests.Values)
		{
			FontBuilder builder = new FontBuilder();
			FontDescriptor font = builder.akgc(request.kvd(), request.kvj());
			entry.nmo(font);
		}
		return entry;
	}

	/// <summary>
	/// Does nothing when the name already has an entry, so value is ignored. Dictionary.Add throws
	/// if the name is already a key in nameLookup while it is missing from entryTable.
	/// </summary>
	internal void SetEntry(string name, object value)
	{
		CacheEntry entry = (CacheEntry)entryTable[name];
		if (entry == null)
		{
			entry = new CacheEntry(name);
			entry.nmo(true);
			entry.nmo(value);
			entryTable[name] = entry;
			NameLookup().Add(name, name);
		}
	}

	/// <summary>
	/// An existing entry under name is left untouched. When several aliases target names, only the
	/// first registration of each alias is kept in nameLookup.
	/// </summary>
	internal void AddOrUpdateEntry(string alias, string name, object value)
	{
		CacheEntry entry = (CacheEntry)entryTable[name];
		if (entry != null)
		{
			return;
		}
		entry = new CacheEntry(name);
		entry.nmo(true);
		entry.nmo(value);
		entryTable[name] = entry;
		if (!NameLookup().ContainsKey(alias))
		{
			NameLookup().Add(alias, name);
		}
	}

	internal object GetValue(string name)
	{
		CacheEntry entry = (CacheEntry)entryTable[name];
		if (entry != null)
		{
			return entry.nmj;
		}
		return null;
	}

	internal void SetBytes(string name, byte[] data, bool overwrite)
	{
		CacheEntry entry = (CacheEntry)entryTable[name];
		if (entry == null)
		{
			entry = new CacheEntry(name);
			entry.nmo(true);
			entryTable[name] = entry;
			NameLookup().Add(name, name);
		}
		// Existing data is kept unless overwrite is true or the entry has no data yet.
		if (overwrite || entry.nmk == null)
		{
			entry.nmo(data);
		}
	}

	/// <summary>
	/// Meant to run after entries were registered through the Set methods: for each alias pair it
	/// builds a font from the entry's stored data, then calls nmo(false) on the entry, the
	/// counterpart of the nmo(true) made when it was created.
	/// </summary>
	internal void FlushEntries()
	{
		foreach (KeyValuePair<string, string> pair in NameLookup())
		{
			CacheEntry entry = (CacheEntry)entryTable[pair.Value];
			FontBuilder builder = new FontBuilder();
			FontDescriptor font = builder.akgc(entry.nmk, pair.Key, pair.Value);
			entry.nmo(font);
			entry.nmo(false);
		}
	}
}
