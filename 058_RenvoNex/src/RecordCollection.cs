/*
 * A collection of ContactAdapter records that adds no behaviour of its own.
 */
using System.Collections.ObjectModel;

internal sealed class RecordCollection : Collection<ContactAdapter>
{
	public RecordCollection()
	{
	}
}
