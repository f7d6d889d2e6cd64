/*
 * Keeps layout values for one table and two lazily filled maps: string names to int codes, and int
 * codes back to strings. Both maps stay empty until IsLoaded(true) has been called and ScaleX is
 * exactly 3; the first call after that fills them, and later calls reuse them. BuildLookup pairs
 * sorted names that share the text before the first dot and stores one ayz entry per such prefix,
 * which GetEntry returns. GetLookup caches the first lookup it builds, so the loaded flag and
 * ScaleX must be set before its first call. Because this is a struct, each lazily created table
 * belongs to the copy whose method created it.
 */
using System.Collections;

internal struct ActionTable
{
	public float ScaleX;

	public float ScaleY;

	public short Flags;

	public short Weight;

	public uint Checksum;

	public uint Offset;

	public uint Length;

	public uint Size;

	public uint Position;

	private Hashtable namedActions;

	private Hashtable actionNames;

	private Hashtable lookup;

	/// <summary>
	/// Gate for filling both maps, set only through IsLoaded(bool).
	/// </summary>
	private bool isLoaded;

	public bool IsLoaded()
	{
		return isLoaded;
	}

	public void IsLoaded(bool value)
	{
		isLoaded = value;
	}

	public Hashtable NamedActions()
	{
		if (namedActions == null)
		{
			namedActions = new Hashtable();
		}
		// Fills only once: a ScaleX other than exactly 3, an unloaded table or an already filled
		// map returns the current table unchanged, possibly empty.
		if (ScaleX != 3f || !IsLoaded() || namedActions.Count > 0)
		{
			return namedActions;
		}
		// Adds 34 entries; the last 17 values are the same codes, in the same order, as the 17
		// keys of ActionNames.
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 360);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 359);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 358);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 357);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 356);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 355);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 354);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 353);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 352);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 351);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 350);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 349);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 348);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 347);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 346);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 345);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 344);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 206);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 114);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 113);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 112);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 111);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 110);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 200);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 28);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 27);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 26);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 25);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 24);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 23);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 22);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 21);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 20);
		namedActions.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 19);
		return namedActions;
	}

	public Hashtable ActionNames()
	{
		if (actionNames == null)
		{
			actionNames = new Hashtable();
		}
		// Same gate as NamedActions, so an unloaded table or any ScaleX other than 3 yields an
		// empty map.
		if (ScaleX != 3f || !IsLoaded() || actionNames.Count > 0)
		{
			return actionNames;
		}
		actionNames.Add(206, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(114, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(113, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(112, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(111, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(110, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(200, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(28, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(27, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(26, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(25, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(24, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(23, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(22, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(21, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(20, LanvoDex.Actions.PdfNamedAction.b("", 0));
		actionNames.Add(19, LanvoDex.Actions.PdfNamedAction.b("", 0));
		return actionNames;
	}

	public Hashtable GetLookup()
	{
		if (lookup == null)
		{
			// Built once and cached even when empty, so a call before the maps are filled leaves
			// an empty lookup from then on.
			lookup = BuildLookup();
		}
		return lookup;
	}

	private Hashtable BuildLookup()
	{
		string[] keys = new string[NamedActions().Keys.Count];
		NamedActions().Keys.CopyTo(keys, 0);
		// Sorting lets the loop compare each key only with its neighbour in order.
		System.Array.Sort(keys);
		Hashtable result = new Hashtable();
		int last = keys.Length - 1;
		// Stops one short of the end so keys[index + 1] stays in range; with zero or one key the
		// body never runs and the result is empty.
		for (int index = 0; index < last; index++)
		{
			string current = keys[index];
			string next = keys[index + 1];
			string[] currentParts = current.Split(new char[1] { '.' });
			string[] nextParts = next.Split(new char[1] { '.' });
			if (currentParts.Length <= 0 || nextParts.Length <= 0)
			{
				continue;
			}
			// Only the first adjacent pair whose first segments match counts for each prefix;
			// later pairs with that prefix are skipped.
			if (currentParts[0] != nextParts[0] || result.ContainsKey(currentParts[0]))
			{
				continue;
			}
			ayz entry = default(ayz);
			entry.owo = currentParts[0];
			// Example: sorted neighbours A mapped to 20 and A.B mapped to 19 give owo A, and since
			// A has one part, ᜁ gets 20 and ᜂ gets 19; when current contains a dot, current's
			// value goes to ᜂ and next's to ᜁ instead.
			if (currentParts.Length <= 1)
			{
				entry.ᜁ = (int)NamedActions()[current];
				entry.ᜂ = (int)NamedActions()[next];
			}
			else
			{
				entry.ᜂ = (int)NamedActions()[current];
				entry.ᜁ = (int)NamedActions()[next];
			}
			result.Add(currentParts[0], entry);
		}
		keys = null;
		return result;
	}

	/// <summary>
	/// An unknown prefix yields default(ayz) rather than an exception.
	/// </summary>
	public ayz GetEntry(string A_0)
	{
		if (GetLookup() == null || !GetLookup().ContainsKey(A_0))
		{
			return default(ayz);
		}
		return (ayz)GetLookup()[A_0];
	}

	/// <summary>
	/// An unknown code yields string.Empty, as does every code while the map is still unfilled.
	/// </summary>
	public string GetName(int A_0)
	{
		if (ActionNames() == null || !ActionNames().ContainsKey(A_0))
		{
			return string.Empty;
		}
		return (string)ActionNames()[A_0];
	}
}
