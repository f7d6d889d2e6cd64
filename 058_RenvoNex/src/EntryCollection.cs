/// <summary>
/// A sealed list of VCardAddress items using Collection's default behaviour.
/// </summary>
internal sealed class EntryCollection : System.Collections.ObjectModel.Collection<VCardAddress>
{
	public EntryCollection()
		: base()
	{
	}
}
