/*
 * A TextLine keeps its items in djk, whose segments the indexer and ItemCount treat as one flat
 * sequence. Text elements that go through Add share one baseline Y, held in hfa and set by the
 * first such element. Length averages the item lengths together with the FloatUtil.mcq values
 * between neighbours.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class TextLine : spr᳭
{
	/// <summary>
	/// hfb is the sentinel -1 for "no baseline chosen yet", and every constructor starts hfa at it.
	/// </summary>
	static TextLine()
	{
		hfb = -1f;
	}

	internal TextLine()
	{
		hfa = hfb;
	}

	internal TextLine(ArrayList items)
	{
		hfa = hfb;
		// These items go straight to djk.ᜀ, skip Add, and are not moved to the baseline.
		djk.ᜀ(items);
	}

	internal TextLine(sprḩ item)
	{
		hfa = hfb;
		// A TextLine argument is flattened, with each of its items added through Add so that text
		// elements get aligned.
		TextLine line = item as TextLine;
		if (line != null)
		{
			for (int i = 0; i < line.ItemCount(); i++)
			{
				Add(line[i]);
			}
			return;
		}
		Add(item);
	}

	internal ChildItem CreateSegment(int count)
	{
		return new ChildItem(0, count, djk);
	}

	internal override bool Add(sprḩ item)
	{
		PageTextElement element = item as PageTextElement;
		if (element != null)
		{
			AlignToBaseline(element);
		}
		return base.Add(item);
	}

	private void AlignToBaseline(PageTextElement element)
	{
		// The first element fixes hfa to its Y, and later elements are moved to that Y with X
		// kept. A first element at Y = -1 leaves hfa at the sentinel, so the next element sets it.
		if (hfa != hfb)
		{
			PointF location = element.GetLocation();
			if (location.Y != hfa)
			{
				PointF current = element.GetLocation();
				element.SetLocation(new PointF(current.X, hfa));
			}
			return;
		}
		hfa = element.GetLocation().Y;
	}

	internal void Translate(PointF offset)
	{
		for (int i = 0; i < ItemCount(); i++)
		{
			PointF location = this[i].StartPoint();
			this[i].Move(new PointF(location.X + offset.X, location.Y + offset.Y));
		}
	}

	internal override float Length()
	{
		// For lengths 10, 20 and 30 with mcq values 2 and 4, the total is 30 + 12 + 24 = 66 and
		// the result is 66 / 5 = 13.2; an empty line gives 0.
		float total = ItemCount() > 0 ? this[ItemCount() - 1].Length() : 0f;
		for (int i = 0; i < ItemCount() - 1; i++)
		{
			total += (float)FloatUtil.mcq(this[i], this[i + 1]);
			total += this[i].Length();
		}
		if (ItemCount() > 0)
		{
			return total / (2 * ItemCount() - 1);
		}
		return 0f;
	}

	internal sprḩ this[int index]
	{
		get
		{
			if (SegmentCount() == 1)
			{
				if (index < 0 || index >= djk[0].Count)
				{
					throw new InvalidOperationException(PdfNamedAction.b("\u0312\u0316\u0360\u0355\u0309\u0350\u0351\u030a\u0352\u035f\u035a\u030e\u034a\u03f3\u03fe\u03f0\u03fa\u03f7\u03f5\u03fd\u03e1\u03ec\u03e2\u03e1\u03eb\u03f6\u03ef\u03c3\u03cc\u03cd\u03c4\u03ce\u03cb", 4));
				}
				return (sprḩ)djk[0][index];
			}
			if (SegmentCount() <= 1)
			{
				throw new InvalidOperationException(PdfNamedAction.b("\u0312\u0316\u0360\u0355\u0309\u0350\u0351\u030a\u0352\u035f\u035a\u030e\u034a\u03f3\u03fe\u03f0\u03fa\u03f7\u03f5\u03fd\u03e1\u03ec\u03e2\u03e1\u03eb\u03f6\u03ef\u03c3\u03cc\u03cd\u03c4\u03ce\u03cb", 4));
			}
			// With segment sizes 2 and 3, index 3 skips the first segment and returns djk[1][1]; a
			// negative index or one past the end throws.
			int segment = 0;
			while (segment < djk.ᜋ())
			{
				if (index < 0)
				{
					throw new InvalidOperationException(PdfNamedAction.b("\u0312\u0316\u0360\u0355\u0309\u0350\u0351\u030a\u0352\u035f\u035a\u030e\u034a\u03f3\u03fe\u03f0\u03fa\u03f7\u03f5\u03fd\u03e1\u03ec\u03e2\u03e1\u03eb\u03f6\u03ef\u03c3\u03cc\u03cd\u03c4\u03ce\u03cb", 4));
				}
				if (index < djk[segment].Count)
				{
					return (sprḩ)djk[segment][index];
				}
				index -= djk[segment].Count;
				segment++;
			}
			throw new InvalidOperationException(PdfNamedAction.b("\u0312\u0316\u0360\u0355\u0309\u0350\u0351\u030a\u0352\u035f\u035a\u030e\u034a\u03f3\u03fe\u03f0\u03fa\u03f7\u03f5\u03fd\u03e1\u03ec\u03e2\u03e1\u03eb\u03f6\u03ef\u03c3\u03cc\u03cd\u03c4\u03ce\u03cb", 4));
		}
	}

	internal override float TotalWeight()
	{
		float total = 0f;
		// Adds up ᜇ().TotalWeight() for each ChildItem and disposes the enumerator the way a
		// foreach would.
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ChildItem item = (ChildItem)enumerator.Current;
				total += item.ᜇ().TotalWeight();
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

	internal int SegmentCount()
	{
		return djs();
	}

	internal override PointF StartPoint()
	{
		// The indexer throws here when the line has no items.
		return this[0].StartPoint();
	}

	internal override void Move(PointF location)
	{
		base.Move(location);
	}

	internal int ItemCount()
	{
		if (djk.ᜋ() == 1)
		{
			return djk[0].Count;
		}
		int count = 0;
		for (int i = 0; i < djk.ᜋ(); i++)
		{
			count += djk[i].Count;
		}
		return count;
	}
}
