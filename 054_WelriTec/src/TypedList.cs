/*
 * An ArrayList whose indexer reads and writes elements typed as Record.
 */
using System.Collections;
using System.Reflection;

internal class TypedList : ArrayList
{
	public new Record this[int index]
	{
		get
		{
			// A non-Record element stored through an inherited method throws InvalidCastException
			// here.
			return (Record)base[index];
		}
		set
		{
			base[index] = (object)value;
		}
	}
}
