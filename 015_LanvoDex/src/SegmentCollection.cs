/*
 * Treats the lists held in dko as one flat sequence of elements: Count sums the list sizes, and
 * the indexer walks the lists, subtracting each size from the index. Adding through TryAdd moves
 * every ImageElement onto the Y of the first image added, which is kept in snapY. snapY starts at
 * the sentinel −1 set by the static constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class SegmentCollection : spr᳣
{
	internal SegmentCollection()
	{
		snapY = unsetSnapY;
	}

	internal SegmentCollection(ArrayList items)
	{
		snapY = unsetSnapY;
		// These items go straight into dko, bypassing TryAdd, so images among them are not
		// snapped.
		dko.ᜀ(items);
	}

	internal SegmentCollection(sprḝ element)
	{
		snapY = unsetSnapY;
		SegmentCollection collection = element as SegmentCollection;
		if (collection != null)
		{
			int i = 0;
			while (i < collection.Count)
			{
				// Copying element by element, rather than adding the collection itself, lets each
				// image snap.
				TryAdd(collection[i]);
				i++;
			}
		}
		else
		{
			TryAdd(element);
		}
	}

	internal ElementLocation CreateRange(int index)
	{
		return new ElementLocation(0, index, dko);
	}

	internal override bool TryAdd(sprḝ element)
	{
		ImageElement image = element as ImageElement;
		if (image != null)
		{
			SnapToRow(image);
		}
		return base.TryAdd(element);
	}

	private void SnapToRow(ImageElement element)
	{
		// The first image fixes the row. Later images keep their X and take that Y.
		if (snapY == unsetSnapY)
		{
			snapY = element.StartPoint.Y;
			return;
		}
		PointF pointF = element.StartPoint;
		if (pointF.Y != snapY)
		{
			PointF pointF2 = element.StartPoint;
			element.StartPoint = new PointF(pointF2.X, snapY);
		}
	}

	internal void Translate(PointF offset)
	{
		for (int i = 0; i < Count; i++)
		{
			PointF pointF = this[i].StartPoint;
			this[i].StartPoint = new PointF(pointF.X + offset.X, pointF.Y + offset.Y);
		}
	}

	internal override float Length
	{
		get
		{
			if (Count <= 0)
			{
				return 0f;
			}
			float total = this[Count - 1].Length;
			for (int i = 0; i < Count - 1; i++)
			{
				total += (float)GeometryHelper.mcd(this[i], this[i + 1]);
				total += this[i].Length;
			}
			// Lengths plus the gaps between neighbours, divided by 2·Count−1. For example, lengths
			// 3 and 5 with a gap of 4 give (5+4+3)/3 = 4.
			return total / (float)(2 * Count - 1);
		}
	}

	internal sprḝ this[int index]
	{
		get
		{
			int key = 11;
			if (CountSegments == 1)
			{
				if (index < 0 || index >= dko[0].Count)
				{
					throw new InvalidOperationException(PdfNamedAction.b("", key));
				}
				return (sprḝ)dko[0][index];
			}
			// Reached only when CountSegments is below 1, so there is nothing to index.
			if (CountSegments <= 1)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", key));
			}
			// For lists of sizes 2 and 3, index 3 skips the first list (3−2 = 1) and returns
			// dko[1][1].
			for (int i = 0; i < dko.ᜋ(); i++)
			{
				if (index < 0)
				{
					throw new InvalidOperationException(PdfNamedAction.b("", key));
				}
				if (index < dko[i].Count)
				{
					return (sprḝ)dko[i][index];
				}
				index -= dko[i].Count;
			}
			throw new InvalidOperationException(PdfNamedAction.b("", key));
		}
	}

	internal override float TotalWeight
	{
		get
		{
			float total = 0f;
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ElementLocation location = (ElementLocation)enumerator.Current;
					total += location.ᜇ().ᜉ();
				}
			}
			finally
			{
				// This dispose step matches what foreach does, so enumerators that hold resources
				// are released.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return total;
		}
	}

	internal int CountSegments
	{
		get
		{
			if (dkw() <= 1)
			{
				return dkw();
			}
			return dkw();
		}
	}

	internal override PointF StartPoint
	{
		get
		{
			// Reads the first element, so an empty collection throws here. The setter only updates
			// base and moves no elements.
			return this[0].StartPoint;
		}
		set
		{
			base.StartPoint = value;
		}
	}

	internal int Count
	{
		get
		{
			if (dko.ᜋ() == 1)
			{
				return dko[0].Count;
			}
			int result = 0;
			for (int i = 0; i < dko.ᜋ(); i++)
			{
				result += dko[i].Count;
			}
			return result;
		}
	}

	static SegmentCollection()
	{
		unsetSnapY = -1f;
	}
}
