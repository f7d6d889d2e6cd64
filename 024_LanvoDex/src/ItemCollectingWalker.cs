/*
 * Runs the base layout passes on an element and then walks its items. Items for which group.ajlh
 * is true are skipped, nested LayoutElement3 values go to a ForwardingVisitor, and every other
 * item must pass the filter before it is added to the group. If element.kse() is non-null, each
 * LayoutElement among its items then goes to AddPageElement.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class ItemCollectingWalker : PageLayout
{
	private KeyFilter filter;

	internal ItemCollectingWalker(Container container)
		: base(container)
	{
		// The filter is built once from the container and reused for every item in each walk.
		filter = FilterFactory.zie(container);
	}

	protected override bool __n5feceb66ffc86f38d952786c(Element2 element, ElementGroup group)
	{
		bool result = true;
		PageLayout.RunLayoutPasses((ElementBase)element, group);

		IEnumerator items = element.GetEnumerator();
		try
		{
			while (items.MoveNext())
			{
				Item item = (Item)items.Current;
				if (group.ajlh(item))
				{
					continue;
				}
				// Nested LayoutElement3 values bypass both the filter and the group.
				LayoutElement3 nested = item.nfr() as LayoutElement3;
				if (nested != null)
				{
					RegisterForwardingVisitor(nested);
					continue;
				}
				if (!filter.ksk(item.nfr()))
				{
					// Throwing ends the walk, but items already added stay in the group.
					throw new InvalidOperationException(PdfNamedAction.b("\u79d4ऋ~淁聃ꉅ듇모舉\ua4c9ﱫ튍ᯏ戱᪳Ⅵ菷跹嵻᡽䅿妁飃ꥅ\u0a47", 8));
				}
				group.Add(item);
			}
		}
		finally
		{
			IDisposable disposable = items as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		if (element.kse() == null)
		{
			return result;
		}

		IEnumerator pageItems = element.kse().GetEnumerator();
		try
		{
			while (pageItems.MoveNext())
			{
				Item item = (Item)pageItems.Current;
				LayoutElement pageElement = item.nfr() as LayoutElement;
				if (pageElement != null)
				{
					AddPageElement(pageElement);
				}
			}
		}
		finally
		{
			IDisposable disposable = pageItems as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	private void RegisterForwardingVisitor(LayoutElement3 layoutElement)
	{
		DocumentState.ksx().Add(new ForwardingVisitor(layoutElement));
	}
}
