/*
 * Builds catalog entries, each pairing a label with an action looked up by name through a
 * replaceable lookup strategy. Locate checks its arguments and wraps the strategy's result in a
 * CatalogEntry. Files calls Locate 35 times with name and label strings from
 * PdfNamedAction.DecryptString and returns the entries as a new ArrayList.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class EntryCatalog : IEntryCatalog
{
	/// <summary>
	/// Defaults to StandardLookupStrategy. Locate reads this field on every call, so replacing it
	/// changes the actions in every entry created afterwards.
	/// </summary>
	private LookupStrategy strategy = new StandardLookupStrategy();

	public EntryCatalog()
	{
	}

	public LookupStrategy Strategy
	{
		get
		{
			return strategy;
		}
		// The value is not checked: a null strategy makes the next Locate pass its argument checks
		// and then throw NullReferenceException at the lookup.
		set
		{
			strategy = value;
		}
	}

	public CatalogEntry Locate(string name, string label)
	{
		// Key for the exception message strings; the entry strings in Files use key 0 instead.
		int key = 14;
		// Both arguments are checked before the strategy is consulted, so a null name or label
		// never reaches Lookup.
		if (name == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		if (label == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		// Only the name drives the lookup, and the label is stored unchanged next to whatever
		// action the strategy returns.
		ActionBase2 action = Strategy.Lookup(name);
		return new CatalogEntry(label, action);
	}

	/// <summary>
	/// Each call builds a new list, so callers can change it without affecting later results. Each
	/// entry reflects the Strategy in place at the time of the call.
	/// </summary>
	public ArrayList Files()
	{
		int key = 0;
		ArrayList files = new ArrayList(34);
		// Each line decodes a name and a label with the same key and adds the resulting entry, so
		// the order of these lines is the order of the list. An exception from Locate or
		// DecryptString stops the whole build, and no partial list is returned.
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		files.Add(Locate(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key)));
		return files;
	}
}
