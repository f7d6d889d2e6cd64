/*
 * Builds Destination objects by looking up a Target through an IResolver and pairing it with a
 * destination name, and assembles a fixed list of them. The resolver starts as a DefaultResolver
 * and can be replaced through the Resolver property. GetDestinations goes through
 * CreateDestination for every entry, so each lookup uses whichever resolver is set when the list
 * is built.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class PageResolver : ResolverBase
{
	/// <summary>
	/// Replacing the resolver changes the lookups made by later CreateDestination and
	/// GetDestinations calls.
	/// </summary>
	public IResolver Resolver
	{
		get
		{
			return this.resolver;
		}
		set
		{
			this.resolver = value;
		}
	}
	/// <summary>
	/// Both arguments are checked before any lookup, so a null name throws ArgumentNullException
	/// without calling the resolver. The target comes from the resolver's
	/// __n5feceb66ffc86f38d952786c given targetName, and destinationName is handed to the
	/// Destination as it is.
	/// </summary>
	public Destination CreateDestination(string targetName, string destinationName)
	{
		if (targetName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		if (destinationName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		Target target = this.Resolver.__n5feceb66ffc86f38d952786c(targetName);
		return new Destination(destinationName, target);
	}
	/// <summary>
	/// Builds a new ArrayList on each call, so a caller may change the returned list without
	/// affecting later calls. Its 35 entries are added in a fixed order, each from
	/// CreateDestination with names taken from PdfNamedAction.b.
	/// </summary>
	public ArrayList GetDestinations()
	{
		ArrayList arrayList = new ArrayList(34);
		// Each line resolves its target right away, so a lookup that throws stops the whole list
		// from being returned.
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		arrayList.Add(this.CreateDestination(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17)));
		return arrayList;
	}
	/// <summary>
	/// Set at construction so lookups work without any setup; the Resolver setter may replace it.
	/// </summary>
	private IResolver resolver = new DefaultResolver();
}
