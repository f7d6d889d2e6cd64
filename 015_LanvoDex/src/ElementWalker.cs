/*
 * Walks the layout builder's cursors after base processing. Cursors on an ElementCursor go to a
 * PointRenderer in the document slot. Other cursors that the filter accepts are appended to the
 * caller's list. Any PageElementBox items from the builder's collector then go to AddElement. The
 * filter is built once from the descriptor and reused for every pass.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.HtmlConverter.Adapter;
using LanvoDex.HtmlConverter.CascadingStyleSheet.TextDecoration;
using LanvoDex.HtmlConverter.Collections;
using LanvoDex.Print;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class ElementWalker : PageSectionBase
{
	private LayoutBase filter;

	internal ElementWalker(PageDescriptor2 descriptor)
		: base(descriptor)
	{
		filter = ElementFilterFactory.Create(descriptor);
	}

	/// <summary>
	/// Returns true on every path that completes. A cursor that is neither already listed, nor an
	/// ElementCursor, nor accepted by the filter ends the pass with InvalidOperationException.
	/// Elements added before that point stay in the list.
	/// </summary>
	protected override bool ProcessLayout(LayoutBuilder builder, PageElementList elements)
	{
		ListCursor item = default(ListCursor);
		ElementCursor elementCursor = default(ElementCursor);
		PageElementBox current = default(PageElementBox);
		IEnumerator enumerator = default(IEnumerator);
		bool result = default(bool);
		result = true;
		PageSectionBase.ProcessElements((ElementGroup2)builder, elements);
		IEnumerator enumerator2 = builder.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				item = (ListCursor)enumerator2.Current;
				// Skipping cursors already in the list keeps a repeated pass from adding
				// duplicates.
				if (elements.Contains(item))
				{
					continue;
				}
				elementCursor = item.Current as ElementCursor;
				if (elementCursor != null)
				{
					AddRenderer(elementCursor);
					continue;
				}
				if (!filter.Accepts(item.Current))
				{
					throw new InvalidOperationException();
				}
				elements.Add(item);
			}
		}
		finally
		{
			IDisposable disposable = enumerator2 as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Without a collector the pass ends after the builder walk.
		if (builder.Collector == null)
		{
			return result;
		}
		enumerator = builder.Collector.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				current = ((ListCursor)enumerator.Current).Current as PageElementBox;
				if (current != null)
				{
					AddElement(current);
				}
			}
		}
		finally
		{
			IDisposable disposable2 = enumerator as IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
		}
		return result;
	}

	private void AddRenderer(ElementCursor elementCursor)
	{
		DocumentState.GetSlot().Add(new PointRenderer(elementCursor));
	}
}
