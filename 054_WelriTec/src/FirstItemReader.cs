/*
 * Returns the kxd() summary of record 0, which is cast to ItemProxy.
 */
using System.Runtime.CompilerServices;

internal class FirstItemReader : SerializableList
{
	[SpecialName]
	internal ItemSummary FirstItem()
	{
		return ((ItemProxy)kxa().adrx(0)).kxd();
	}

	internal FirstItemReader()
		: base((ControlCode2)61443)
	{
	}
}
