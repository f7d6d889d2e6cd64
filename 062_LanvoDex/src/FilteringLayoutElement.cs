/*
 * Renders a block's layout items, then walks them, skipping items already in the list and sending
 * element collections to the applied style. Every other item joins the list only if the handler
 * chain built at construction accepts it. Sections found in the block's context are added
 * afterwards.
 */
using System;
using LanvoDex.Actions;

internal class FilteringLayoutElement : PageLayoutElement
{
	private ElementHandler handler;

	internal FilteringLayoutElement(LayoutContext context)
		: base(context)
	{
		handler = FilterChainFactory.Build(context);
	}

	protected override bool ProcessChildren(ElementBlock block, PageElementList items)
	{
		PageLayoutElement.RenderItems(block, items);
		foreach (LayoutItem item in block)
		{
			if (items.ContainsElement(item))
			{
				continue;
			}
			ElementCollection collection = item.Element as ElementCollection;
			if (collection != null)
			{
				AttachCollection(collection);
				continue;
			}
			// An element the chain cannot handle aborts the whole pass with an exception instead
			// of being skipped.
			if (!handler.CanHandle(item.Element))
			{
				throw new InvalidOperationException(PdfNamedAction.DecryptString("", 4));
			}
			items.AddElement(item);
		}
		if (block.Context != null)
		{
			foreach (LayoutItem item in block.Context)
			{
				SectionElement section = item.Element as SectionElement;
				if (section != null)
				{
					AddSection(section);
				}
			}
		}
		return true;
	}

	private void AttachCollection(ElementCollection collection)
	{
		Context.AppliedStyle.AddChild(new ForwardingSink(collection));
	}
}
