/*
 * Pairs names with commands. The two-string method looks up a command by its first argument
 * through the Storage resolver, which defaults to a CommandFactory, and wraps it with the second
 * argument in an spr1366. The parameterless overload builds the fixed catalog by calling that
 * method once per entry, so building the list does one resolver lookup for each entry.
 */
using System;

using System.Collections;
using System.Windows.Forms;

using LanvoDex.Actions;

internal class ResourceCatalog : spr6173
{
	/// <summary>
	/// Set by this initializer, not by the empty constructor; replacing it through Storage changes
	/// every later lookup, including the entries built by the list method.
	/// </summary>
	private IResolver storage = new CommandFactory();

	public IResolver Storage
	{
		get
		{
			return storage;
		}
		set
		{
			storage = value;
		}
	}

	/// <summary>
	/// Both arguments are checked before any lookup, so a null throws ArgumentNullException without
	/// touching Storage; the first string selects the command and the second is only stored
	/// alongside it.
	/// </summary>
	public spr1366 __n5feceb66ffc86f38d952786c(string A_0, string A_1)
	{
		int key = 17;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		}
		// Whatever the resolver returns is passed straight into the pair.
		Command obj = Storage.__n5feceb66ffc86f38d952786c(A_0);
		return new spr1366(A_1, obj);
	}

	public ArrayList __n5feceb66ffc86f38d952786c()
	{
		int key = 2;
		// The capacity matches the 34 entries added below, so the list does not grow while it is
		// filled.
		ArrayList list = new ArrayList(34);
		// Entries keep this insertion order; each name is produced at call time by
		// PdfNamedAction.b with key 2 and passed through the same null checks.
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		list.Add(__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", key), PdfNamedAction.b("", key)));
		// Each call returns a new list with new pairs, so callers can change it without affecting
		// later calls.
		return list;
	}

	public ResourceCatalog()
	{
	}
}
