/*
 * Keeps page elements in the lines of LayoutHelper and treats them as one flat run of spans:
 * Count2 totals the elements of every line, and GetSpan walks the lines to map a flat index to an
 * element. Text runs added through AddElement are snapped to a Y taken from an earlier run and
 * kept in lastY. Offset, AverageWidth and Anchor all read spans through GetSpan.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class LineCollection : PageElementGroup
{
	/// <summary>
	/// Sentinel meaning no baseline has been taken yet; a first run whose Y is exactly -1 leaves it
	/// unset.
	/// </summary>
	private static float defaultY;
	private float lastY;

	static LineCollection()
	{
		defaultY = -1f;
	}

	internal LineCollection()
	{
		lastY = defaultY;
	}

	internal LineCollection(System.Collections.ArrayList elements)
	{
		lastY = defaultY;
		LayoutHelper.AddLine(elements);
	}

	/// <summary>
	/// A LineCollection argument is flattened span by span through AddElement, so its text runs are
	/// aligned too.
	/// </summary>
	internal LineCollection(PageElement element)
	{
		lastY = defaultY;
		LineCollection line = element as LineCollection;
		if (line == null)
		{
			AddElement(element);
			return;
		}
		for (int i = 0; i < line.Count2(); i++)
		{
			AddElement(line.GetSpan(i));
		}
	}

	internal ElementSlot GetLine(int index)
	{
		return new ElementSlot(0, index, LayoutHelper);
	}

	internal override bool AddElement(PageElement element)
	{
		TextRun run = element as TextRun;
		if (run != null)
		{
			AlignBaseline(run);
		}
		return base.AddElement(element);
	}

	/// <summary>
	/// Whichever run finds lastY still at the sentinel sets it; later runs keep their X and take
	/// that Y.
	/// </summary>
	private void AlignBaseline(TextRun run)
	{
		if (lastY == defaultY)
		{
			lastY = run.Anchor().Y;
			return;
		}
		PointF anchor = run.Anchor();
		if (anchor.Y == lastY)
		{
			return;
		}
		PointF current = run.Anchor();
		run.SetAnchor(new PointF(current.X, lastY));
	}

	internal void Offset(PointF offset)
	{
		for (int i = 0; i < Count2(); i++)
		{
			PointF pointF = GetSpan(i).Anchor();
			GetSpan(i).SetAnchor(new PointF(pointF.X + offset.X, pointF.Y + offset.Y));
		}
	}

	internal override float AverageWidth()
	{
		// Averages n span widths and the n-1 gaps between neighbours, dividing by 2n-1; for
		// example, widths 10 and 20 with a gap of 4 give 34/3.
		float total = Count2() > 0 ? GetSpan(Count2() - 1).AverageWidth() : 0f;
		for (int i = 0; i < Count2() - 1; i++)
		{
			total += (float)FloatMath.Distance(GetSpan(i), GetSpan(i + 1));
			total += GetSpan(i).AverageWidth();
		}
		if (Count2() > 0)
		{
			return total / (2 * Count2() - 1);
		}
		return 0f;
	}

	internal PageElement GetSpan(int index)
	{
		if (GetLineCount() == 1)
		{
			if (index < 0 || index >= LayoutHelper.GetLine(0).Count)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 18));
			}
			return (PageElement)LayoutHelper.GetLine(0)[index];
		}
		if (GetLineCount() <= 1)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 18));
		}
		// Subtracts each line's length until the index fits; with lines of 3 and 2 elements, index
		// 4 becomes element 1 of the second line.
		for (int line = 0; line < LayoutHelper.LineCount(); line++)
		{
			if (index < 0)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 18));
			}
			if (index < LayoutHelper.GetLine(line).Count)
			{
				return (PageElement)LayoutHelper.GetLine(line)[index];
			}
			index -= LayoutHelper.GetLine(line).Count;
		}
		throw new InvalidOperationException(PdfNamedAction.b("", 18));
	}

	internal override float MaxHeight()
	{
		float total = 0f;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementSlot slot = (ElementSlot)enumerator.Current;
				total += slot.Element().MaxHeight();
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
		return total;
	}

	internal int GetLineCount()
	{
		return Count();
	}

	internal override PointF Anchor()
	{
		return GetSpan(0).Anchor();
	}

	internal override void SetAnchor(PointF anchor)
	{
		base.SetAnchor(anchor);
	}

	internal int Count2()
	{
		if (LayoutHelper.LineCount() == 1)
		{
			return LayoutHelper.GetLine(0).Count;
		}
		int count = 0;
		for (int i = 0; i < LayoutHelper.LineCount(); i++)
		{
			count += LayoutHelper.GetLine(i).Count;
		}
		return count;
	}
}
