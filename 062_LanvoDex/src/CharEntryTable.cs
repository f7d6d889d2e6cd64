/*
 * Looks up CharEntry objects by character code in a hashtable and falls back through alternative
 * codes when a code has no entry of its own. The constructor builds an ordered chain of mappers,
 * and a miss in the indexer runs that chain to produce candidate codes. GetOrDefault and
 * FindByGlyphId fall back to DefaultEntry, then to the entry for code 32, and throw if neither
 * exists.
 */
using System;
using System.Collections;

internal class CharEntryTable
{
	private readonly Hashtable entries = new Hashtable();

	private readonly ArrayList processors;

	private CharEntry defaultEntry;

	public CharEntryTable(bool useSymbolMapping)
	{
		processors = new ArrayList();
		processors.Add(new WinAnsiCharMapper());
		if (useSymbolMapping)
		{
			processors.Add(new SymbolCharMapper());
		}
		if (PdfOptions.UseExtendedMapping())
		{
			processors.Add(new ExtendedCharMapper());
		}
	}

	public CharEntry this[int code]
	{
		get
		{
			CharEntry result = (CharEntry)entries[code];
			// On a miss, candidates are tried in list order and the first one with an entry wins,
			// so the order of the mappers decides which alternative is used.
			if (result == null)
			{
				foreach (int item in GetCandidateCodes(code))
				{
					result = (CharEntry)entries[item];
					if (result != null)
					{
						return result;
					}
				}
				return null;
			}
			return result;
		}
		set
		{
			entries[code] = value;
		}
	}

	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	public CharEntry DefaultEntry
	{
		get
		{
			return defaultEntry;
		}
		set
		{
			defaultEntry = value;
		}
	}

	public ICollection Values
	{
		get
		{
			return entries.Values;
		}
	}

	private ArrayList GetCandidateCodes(int code)
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(code);
		// All mappers work on the same list in turn, so each later mapper receives the list as the
		// earlier ones left it.
		foreach (ListProcessor item in processors)
		{
			item.Process(arrayList);
		}
		return arrayList;
	}

	public void Add(CharEntry entry)
	{
		entries[entry.GetCode()] = entry;
	}

	public CharEntry GetOrDefault(int code)
	{
		return this[code] ?? GetDefault();
	}

	public CharEntry FindByGlyphId(int glyphId)
	{
		CharEntry found = null;
		// Hashtable enumeration order is unspecified, so if several entries share a glyph id, the
		// one returned is not fixed.
		foreach (CharEntry value in entries.Values)
		{
			if (value.GetGlyphId() == glyphId)
			{
				found = value;
				break;
			}
		}
		return found ?? GetDefault();
	}

	private CharEntry GetDefault()
	{
		// The code 32 lookup goes through the indexer, so it also tries the mapped candidates
		// before throwing.
		return defaultEntry ?? this[32] ?? throw new InvalidOperationException("No default character entry is available.");
	}
}
