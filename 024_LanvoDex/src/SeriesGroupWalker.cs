/// <summary>
/// Before the base step runs, adds ItemKeys.abjg to the source's items if it is missing. It then
/// asks the painter's sad for items related to each item, and stages the ones that are not yet
/// listed in pending without duplicates. These are appended after the loop, so the list is not
/// changed while it is being walked.
/// </summary>
internal class SeriesGroupWalker : StateMachineBase
{
	public override void __n5feceb66ffc86f38d952786c()
	{
		SeriesSource source = (SeriesSource)abij;
		if (!source.__n7902699be42c8a8e46fbbb45().adhg((DataItem)ItemKeys.abjg))
		{
			source.__n7902699be42c8a8e46fbbb45().adhc(ItemKeys.abjg);
		}
		ElementList related = new ElementList();
		ElementList pending = new ElementList();
		foreach (DataItem item in source.__n7902699be42c8a8e46fbbb45())
		{
			related.adhd();
			((ChartPainter2)source.__n19581e27de7ced00ff1ce50b()).sad(item, related);
			if (related.adhe() > 0)
			{
				foreach (DataItem candidate in related)
				{
					if (!source.__n7902699be42c8a8e46fbbb45().adhg(candidate) && !pending.adhg(candidate))
					{
						pending.adhc(candidate);
					}
				}
			}
		}
		foreach (DataItem candidate in pending)
		{
			if (!source.__n7902699be42c8a8e46fbbb45().adhg(candidate))
			{
				source.__n7902699be42c8a8e46fbbb45().adhc(candidate);
			}
		}
		base.__n5feceb66ffc86f38d952786c();
	}
}
