/*
 * Holds layout elements split over one or more sub-paths in dxw and presents them as one flat,
 * indexed run of points. Every sprᬀ point added through AddElement is moved to the Y of the first
 * point added, so they all share one baseline. Offset moves every point, and AverageWidth,
 * MaxHeight and Position are worked out from the points or wrapped items.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PointCollection : ElementGroup
{
	internal PointCollection()
	{
		// UnsetY marks that no point has fixed the shared Y yet.
		lastY = UnsetY;
	}

	internal PointCollection(ArrayList paths)
	{
		lastY = UnsetY;
		// Paths handed in here skip AddElement, so their points are not moved to a shared Y.
		dxw.ᜀ(paths);
	}

	internal PointCollection(LayoutElement element)
	{
		lastY = UnsetY;
		// Another collection is flattened through the indexer, so each of its points is re-added
		// and snapped to this collection's Y.
		PointCollection gzlLine = element as PointCollection;
		if (gzlLine != null)
		{
			for (Int32 n = 0; n < gzlLine.PointCount; n++)
				AddElement(gzlLine[n]);
		}
		else
		{
			AddElement(element);
		}
	}

	internal ElementWrapper CreateSegmentView(Int32 count)
	{
		return new ElementWrapper(0, count, dxw);
	}

	internal override Boolean AddElement(LayoutElement element)
	{
		sprᬀ p = element as sprᬀ;
		if (p != null)
		{
			AddPoint(p);
		}
		return base.AddElement(element);
	}

	private void AddPoint(sprᬀ p)
	{
		// A first point at Y = -1 leaves lastY equal to UnsetY, so the next point fixes the Y
		// again.
		if (lastY != UnsetY)
		{
			PointF ptCurrentPoint = p.Position;
			if (ptCurrentPoint.Y != lastY)
				p.SetPosition(new PointF(ptCurrentPoint.X, lastY));
		}
		else
		{
			PointF ptLast = p.Position;
			lastY = ptLast.Y;
		}
	}

	internal void Offset(PointF offset)
	{
		for (Int32 cnt = 0; cnt < PointCount; cnt++)
		{
			PointF ptLast = this[cnt].Position;
			this[cnt].SetPosition(new PointF(ptLast.X + offset.X, ptLast.Y + offset.Y));
		}
		return;
	}

	internal override Single AverageWidth
	{
		get
		{
			// Sums each width and the GeometryUtil.muk value of each neighbouring pair, 2n-1
			// terms; widths 2,2,2 with pair values 4,4 give 14 / 5 = 2.8.
			Single lsngLength = 0;

			if (PointCount > 0)
				lsngLength = this[PointCount - 1].AverageWidth;

			for (Int32 cnt = 0; cnt < PointCount - 1; cnt++)
			{
				lsngLength += (Single)GeometryUtil.muk(this[cnt], this[cnt + 1]);
				lsngLength += this[cnt].AverageWidth;
			}

			// An empty collection returns 0 instead of dividing by -1.
			if (PointCount <= 0)
				return 0;

			return lsngLength / (2 * PointCount - 1);
		}
	}

	internal LayoutElement this[Int32 index]
	{
		get
		{
			if (Dimension == 1)
			{
				if (index >= 0 && index < dxw.ᜀ(0).Count)
				{
					return (LayoutElement)dxw.ᜀ(0)[index];
				}
				throw new InvalidOperationException("this property must be used only when no subpaths are present.");
			}

			// With no elements every index is rejected.
			if (Dimension <= 1)
			{
				throw new InvalidOperationException("this property must be used only when no subpaths are present.");
			}

			// Find the correct sub-path.
			for (Int32 cntPath = 0; cntPath < dxw.ᜋ(); cntPath++)
			{
				if (index < 0)
				{
					throw new InvalidOperationException("this property must be used only when no subpaths are present.");
				}
				// With sub-paths of 3 and 4 points, index 5 skips the first (5-3 = 2) and returns
				// the second's element 2; past the total it throws.
				if (index < dxw.ᜀ(cntPath).Count)
				{
					return (LayoutElement)dxw.ᜀ(cntPath)[index];
				}
				else
				{
					index -= dxw.ᜀ(cntPath).Count;
				}
			}

			throw new InvalidOperationException("this property must be used only when no subpaths are present.");
		}
	}

	internal override Single MaxHeight
	{
		get
		{
			Single lsngPerimeter = 0;

			foreach (ElementWrapper item in this)
			{
				// Heights of the wrapped items are stacked, not maximised.
				lsngPerimeter += item.ᜇ().MaxHeight;
			}
			return lsngPerimeter;
		}
	}

	internal Int32 Dimension
	{
		get
		{
			return ElementCount;
		}
	}

	internal override PointF Position
	{
		get
		{
			// Reads the first point, so an empty collection throws.
			return this[0].Position;
		}
	}

	internal override void SetPosition(PointF position)
	{
		base.SetPosition(position);
		return;
	}

	internal Int32 PointCount
	{
		get
		{
			Int32 lintCount = 0;
			// One sub-path is counted directly; otherwise the counts of all sub-paths are added.
			if (dxw.ᜋ() == 1)
			{
				return dxw.ᜀ(0).Count;
			}
			else
			{
				for (Int32 cnt = 0; cnt < dxw.ᜋ(); cnt++)
					lintCount += dxw.ᜀ(cnt).Count;
			}
			return lintCount;
		}
	}

	private Single lastY;
	private static readonly Single UnsetY = -1;
}
