/*
 * Base for items whose BinaryState is fixed at construction, with no setter.
 */
using System.Runtime.CompilerServices;

internal abstract class KindedItem
{
	private BinaryState kind;

	[SpecialName]
	public BinaryState Kind() => kind;

	protected KindedItem(BinaryState value)
	{
		kind = value;
	}
}
