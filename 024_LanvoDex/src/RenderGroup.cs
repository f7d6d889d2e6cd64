/*
 * Paint passes hnj() and the stored bounds to sink.phm, paints each child node in enumeration
 * order, and then calls sink.dzy.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class RenderGroup : RenderNode
{
	internal RectangleF GetBounds()
	{
		return peq;
	}

	internal void SetBounds(RectangleF bounds)
	{
		peq = bounds;
	}

	internal RenderGroup(RenderContext2 context)
		: base(context)
	{
		peq = RectangleF.Empty;
	}

	/// <summary>
	/// The finally block disposes the enumerator even if a child throws, but dzy is reached only
	/// when every child has painted.
	/// </summary>
	internal override void Paint(RenderSink sink)
	{
		sink.phm(hnj(), GetBounds());
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				RenderNode node = (RenderNode)enumerator.Current;
				node.phm(sink);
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
		sink.dzy();
	}
}
