/*
 * A typed collection of AddressProperty items with no behaviour beyond Collection<T>.
 */
using System.Collections.ObjectModel;
internal sealed class RecordCollection2 : Collection<AddressProperty>
{
	public RecordCollection2()
	{
	}
}
