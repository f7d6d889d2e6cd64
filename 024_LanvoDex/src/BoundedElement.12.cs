/*
 * Keeps a rectangle for an element and, when content is written, wraps the output of every child
 * element between an opening writer call given flg() and the stored bounds and a closing writer
 * call, so children are written inside that bracket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class BoundedElement : RenderableElement
{
	private RectangleF bounds = RectangleF.Empty;

	[SpecialName]
	internal RectangleF GetBounds()
	{
		return bounds;
	}

	[SpecialName]
	internal void SetBounds(RectangleF value)
	{
		bounds = value;
	}

	internal BoundedElement(ElementContext context)
		: base(context)
	{
	}

	internal override void WriteContent(ContentWriter writer)
	{
		writer.__n5feceb66ffc86f38d952786c(flg(), GetBounds());
		// Each child is cast to RenderableElement, so an enumerated item of any other type throws
		// InvalidCastException; the finally block still disposes the enumerator.
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				RenderableElement element = (RenderableElement)enumerator.Current;
				element.__n5feceb66ffc86f38d952786c(writer);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		writer.__ne7f6c011776e8db7cd330b54();
	}
}
