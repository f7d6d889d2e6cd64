using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Keeps a fixed array of layout items with a visibility flag and a lazily built path for each
/// item. The setters replace the cached combined path with an empty one, clear the cached bounds,
/// and drop the affected item's path.
/// </summary>
internal class SegmentPathLayout : LayoutBase
{
	
	//Private members

	private bool[] itemVisible;
	/// <summary>
	/// Point just past the last item. GetItemPoint, CopyItemPoints and SetItemOrigin address it as
	/// index items.Length.
	/// </summary>
	private PointF endPoint;
	/// <summary>
	/// Copy of the layout state seen by the previous MeasureBounds call. An equal state returns
	/// measuredBounds unchanged.
	/// </summary>
	private LayoutState lastState;
	private CacheBase cache;
	private LayoutItem[] items;
	private PathSettings settings;
	private GraphicsPath combinedPath;
	private RectangleF combinedBounds;
	private RectangleF measuredBounds;
	/// <summary>
	/// One slot per item, filled by BuildItemPaths. A null slot for a visible item makes
	/// GetItemPath rebuild every slot.
	/// </summary>
	private GraphicsPath[] itemPaths;
	//Public methods.
	public SegmentPathLayout(CacheBase cache, LayoutItem[] items, PathSettings settings)
	{
		this.cache = cache;
		this.items = items;
		this.settings = settings;
		this.combinedPath = new GraphicsPath();
		this.measuredBounds = new RectangleF();
		this.combinedBounds = new RectangleF();
		this.itemPaths = new GraphicsPath[items.Length];
		this.itemVisible = new bool[items.Length];
		// Every item starts visible.
		for (int i = 0; i < items.Length; i++)
		{
			this.itemVisible[i] = true;
		}
		if (items.Length > 0)
		{
			// The end point is the last item's origin moved right by its X advance, with Y kept;
			// origin (10,5) and advance (4,0) give (14,5). With no items it stays (0,0).
			this.endPoint = items[items.Length - 1].GetOrigin();
			this.endPoint = new PointF((float)(this.endPoint.X + items[items.Length - 1].GetAdvance().X), (float)this.endPoint.Y);
		}
	}

	public int GetItemId(int index)
	{
		if (index < 0 || index > this.items.Length - 1)
		{
			return -1;
		}
		return this.items[index].GetId();
	}

	public int[] CopyItemIds(int start, int count, int[] ids)
	{
		// An invalid range yields an empty array. A caller-supplied ids array is written from
		// index 0, so start 2 and count 3 put items 2..4 into ids[0..2].
		if (count < 0 || start < 0 || start + count > this.items.Length)
		{
			return new int[0];
		}
		if (ids == null)
		{
			ids = new int[count];
		}
		for (int i = start; i < start + count; i++)
		{
			ids[i - start] = this.items[i].GetId();
		}
		return ids;
	}

	public GraphicsPath GetItemPath(int index)
	{
		// Rebuilds all slots only when this one is empty and the item is visible. A hidden item
		// gets a new empty path. The index is not range-checked.
		if (this.itemPaths[index] == null && this.itemVisible[index])
		{
			this.BuildItemPaths();
		}
		if (this.itemPaths[index] != null)
		{
			return this.itemPaths[index];
		}
		return new GraphicsPath();
	}

	public Matrix GetItemMatrix(int index)
	{
		if (index >= 0 && index <= this.items.Length - 1)
		{
			return this.items[index].Transform;
		}
		return new Matrix();
	}

	public GraphicsPath GetItemOutline(int index)
	{
		if (index >= 0 && index <= this.items.Length - 1)
		{
			return this.items[index].Outline;
		}
		return new GraphicsPath();
	}

	public RectangleF MeasureBounds(AttributedText text)
	{
		text.GetFirstChar();
		// The state attribute decides reuse: an equal state returns the cached rectangle.
		// Otherwise a copy of the state is stored and the same rectangle is returned.
		LayoutState state = (LayoutState)text.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 6));
		if (LayoutState.AreEqual(state, this.lastState))
		{
			return this.measuredBounds;
		}
		if (this.measuredBounds.IsEmpty)
		{
			this.measuredBounds = new RectangleF();
		}
		this.lastState = new LayoutState(state);
		return this.measuredBounds;
	}

	private void BuildItemPaths()
	{
		float ascent = 0f;
		float descent = 0f;
		// Ascent and descent come from a RenderState only when a cache exists. Descent is made
		// positive because it may arrive negative.
		if (this.cache != null)
		{
			RenderState renderState = new RenderState();
			ascent = renderState.GetAscent();
			descent = renderState.GetDescent();
			if (descent < 0f)
			{
				descent = -descent;
			}
		}
		// With no ascent yet, the largest ascent and descent over the visible items' glyph bounds
		// are taken. Bounds with Y=-8 and Height=11 give ascent 8 and descent 3.
		if (ascent == 0f)
		{
			float maxAscent = 0f;
			float maxDescent = 0f;
			for (int i = 0; i < this.Count(); i++)
			{
				if (!this.itemVisible[i])
				{
					continue;
				}
				GlyphMetrics2 metrics = this.GetItemSegment(i);
				if (metrics == null)
				{
					continue;
				}
				RectangleF glyphBounds = metrics.GetBounds();
				ascent = (float)(-glyphBounds.Y);
				descent = (float)(glyphBounds.Height - ascent);
				if (ascent > maxAscent)
				{
					maxAscent = ascent;
				}
				if (descent > maxDescent)
				{
					maxDescent = descent;
				}
			}
			ascent = maxAscent;
			descent = maxDescent;
		}
		GraphicsPath[] paths = new GraphicsPath[this.Count()];
		bool[] joined = new bool[this.Count()];
		float maxWidth = -1f;
		float maxHeight = -1f;
		for (int i = 0; i < this.Count(); i++)
		{
			if (!this.itemVisible[i])
			{
				paths[i] = null;
				continue;
			}
			GlyphMetrics2 metrics = this.GetItemSegment(i);
			// The cell starts at the origin, rises by ascent above the baseline and is one advance
			// wide.
			RectangleF cell = new RectangleF(0f, -ascent, metrics.GetAdvance(), ascent + descent);
			if (cell.Y <= 0f && cell.X <= 0f)
			{
				// The first item sets its own flag. Each later item that meets the test copies its
				// predecessor's flag, so a run carries the first item's value forward.
				if (i <= 0)
				{
					joined[i] = true;
				}
				else
				{
					joined[i] = joined[i - 1];
				}
			}
		}
		// Union of the bounding rectangles of every non-null path.
		GraphicsPath unionPath = new GraphicsPath();
		for (int i = 0; i < this.Count(); i++)
		{
			if (paths[i] != null)
			{
				unionPath.AddRectangle(paths[i].GetBounds());
			}
		}
		RectangleF unionBounds = unionPath.GetBounds();
		// A union lower than 1.5 times maxHeight is handled as a horizontal run. Each item that is
		// not joined gets a rectangle as tall as the union.
		if (unionBounds.Height < maxHeight * 1.5)
		{
			for (int i = 0; i < this.Count(); i++)
			{
				if (joined[i] || paths[i] == null)
				{
					continue;
				}
				RectangleF current = paths[i].GetBounds();
				float left = current.X;
				float width = current.Width;
				if (i < this.Count() - 1 && paths[i + 1] != null)
				{
					RectangleF next = paths[i + 1].GetBounds();
					if (next.X > left)
					{
						float gap = next.X - left;
						// When the next item starts within 15% of this item's width, the width
						// grows by half the difference. Width 10 and gap 11 add 0.5, so the cell
						// ends midway toward the next item.
						if (gap < width * 1.15 && gap > width * 0.85)
						{
							float half = (gap - width) * 0.5f;
							width += half;
						}
					}
				}
				paths[i].AddRectangle(new RectangleF((float)left, (float)unionBounds.Y, (float)width, (float)unionBounds.Height));
			}
		}
		else if (unionBounds.Width < maxWidth * 1.5)
		{
			for (int i = 0; i < this.Count(); i++)
			{
				if (joined[i] || paths[i] == null)
				{
					continue;
				}
				RectangleF current = paths[i].GetBounds();
				float top = current.Y;
				float height = current.Height;
				if (i < this.Count() - 1 && paths[i + 1] != null)
				{
					RectangleF next = paths[i + 1].GetBounds();
					if (next.Y > top)
					{
						float gap = next.Y - top;
						if (gap < height * 1.15 && gap > height * 0.85)
						{
							float half = (gap - height) * 0.5f;
							height += half;
						}
					}
				}
				paths[i].AddRectangle(new RectangleF((float)unionBounds.X, (float)top, (float)unionBounds.Width, (float)height));
			}
		}
		// Copies every slot, including nulls for hidden items.
		System.Array.Copy(paths, 0, this.itemPaths, 0, this.Count());
	}

	//Properties
	public CacheBase Cache()
	{
		return this.cache;
	}

	public PathSettings Context()
	{
		return this.settings;
	}

	public GlyphMetrics2 GetItemSegment(int index)
	{
		// An out-of-range index gives fresh empty metrics. The last item, or a missing cache,
		// gives the item's stored metrics.
		if (index < 0 || index > this.items.Length - 1)
		{
			return new GlyphMetrics2();
		}
		if (index >= this.items.Length - 1 || this.cache == null)
		{
			return this.items[index].Metrics;
		}
		// Pair offsets between this item's id and its successor's id adjust the metrics.
		float offsetX = this.cache.GetPairOffsetX(this.items[index].GetId(), this.items[index + 1].GetId());
		float offsetY = this.cache.GetPairOffsetY(this.items[index].GetId(), this.items[index + 1].GetId());
		return this.items[index].GetMetrics(offsetX, offsetY);
	}

	public GraphicsPath GetItemRawPath(int index)
	{
		if (index < 0 || index > this.items.Length - 1)
		{
			return new GraphicsPath();
		}
		return this.items[index].Outline;
	}

	public RectangleF GetItemBounds(int index)
	{
		return this.GetItemPath(index).GetBounds();
	}

	public PointF GetItemPoint(int index)
	{
		// Valid indices run from 0 to items.Length inclusive; the extra index is the end point.
		if (index == this.items.Length)
		{
			return this.endPoint;
		}
		if (index < 0 || index > this.items.Length - 1)
		{
			return default(PointF);
		}
		return this.items[index].GetOrigin();
	}

	public float[] CopyItemPoints(int start, int count, float[] points)
	{
		// The range may reach items.Length+1 to include the end point. The points array needs
		// count*2 entries.
		if (count < 0 || start < 0 || start + count > this.items.Length + 1)
		{
			return new float[0];
		}
		if (points == null)
		{
			points = new float[count * 2];
		}
		if (start + count == this.items.Length + 1)
		{
			// The end point fills the last pair and count is reduced, so the loop covers real
			// items only. With 3 items, start 2 and count 2, the end point goes to points[2..3]
			// and item 2 to points[0..1].
			count--;
			points[count * 2] = (float)this.endPoint.X;
			points[count * 2 + 1] = (float)this.endPoint.Y;
		}
		for (int i = start; i < start + count; i++)
		{
			PointF pointF = this.items[i].GetOrigin();
			points[(i - start) * 2] = (float)pointF.X;
			points[(i - start) * 2 + 1] = (float)pointF.Y;
		}
		return points;
	}

	public RectangleF CombinedBounds()
	{
		// A non-empty cached rectangle is returned directly. Otherwise the GetItemPath calls make
		// sure the per-item paths exist, and the result is cached.
		if (!this.combinedBounds.IsEmpty)
		{
			return this.combinedBounds;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		for (int i = 0; i < this.Count(); i++)
		{
			this.GetItemPath(i);
		}
		this.combinedBounds = graphicsPath.GetBounds();
		return this.combinedBounds;
	}

	public int Count()
	{
		if (this.items != null)
		{
			return this.items.Length;
		}
		return 0;
	}

	public GraphicsPath CombinedPath()
	{
		// Returns the cached path whenever one exists. Otherwise it appends the outlines of
		// visible items without connecting figures.
		if (this.combinedPath != null)
		{
			return this.combinedPath;
		}
		this.combinedPath = new GraphicsPath();
		for (int i = 0; i < this.items.Length; i++)
		{
			if (!this.itemVisible[i])
			{
				continue;
			}
			GraphicsPath graphicsPath = this.items[i].Outline;
			if (graphicsPath != null)
			{
				this.combinedPath.AddPath(graphicsPath, false);
			}
		}
		return this.combinedPath;
	}

	//Methods
	public GraphicsPath GetTranslatedPath(float offsetX, float offsetY)
	{
		Matrix matrix = new Matrix();
		matrix.Translate(offsetX, offsetY);
		// Translates the cached path itself and returns that same object, so repeated calls add
		// their offsets together.
		GraphicsPath graphicsPath = this.combinedPath;
		graphicsPath.Transform(matrix);
		return graphicsPath;
	}

	public void SetItemVisible(int index, bool visible)
	{
		// Does nothing when the flag is unchanged. Otherwise it resets the caches and clears this
		// item's path.
		if (visible == this.itemVisible[index])
		{
			return;
		}
		this.combinedPath = new GraphicsPath();
		this.measuredBounds = default(RectangleF);
		this.combinedBounds = default(RectangleF);
		this.itemVisible[index] = visible;
		this.itemPaths[index] = null;
	}

	public bool IsItemVisible(int index)
	{
		return this.itemVisible[index];
	}

	public int MeasureTextLength(int start, int end)
	{
		int length = 0;
		if (start < 0)
		{
			start = 0;
		}
		if (end > this.items.Length - 1)
		{
			end = this.items.Length - 1;
		}
		// The range is clamped to the items and includes both ends. An item with id -1 counts as
		// one character, and any other adds its text length.
		for (int i = start; i <= end; i++)
		{
			LayoutItem item = this.items[i];
			if (item.GetId() != -1)
			{
				string text = item.GetText();
				length += text.Length;
			}
			else
			{
				length++;
			}
		}
		return length;
	}

	public RectangleF Bounds()
	{
		return this.CombinedPath().GetBounds();
	}

	public void SetItemOrigin(int index, PointF origin)
	{
		// Setting the end point resets no caches.
		if (index == this.items.Length)
		{
			this.endPoint = origin;
			return;
		}
		if (index < 0 || index > this.items.Length - 1)
		{
			return;
		}
		// A moved origin resets the combined path and bounds and clears the item's cached path.
		this.combinedPath = new GraphicsPath();
		this.measuredBounds = default(RectangleF);
		this.items[index].SetOrigin(origin);
		this.itemPaths[index] = null;
		this.combinedBounds = default(RectangleF);
	}

	public void SetItemMatrix(int index, Matrix matrix)
	{
		if (index < 0 || index > this.items.Length - 1)
		{
			return;
		}
		// A new matrix resets the same caches as a moved origin.
		this.combinedPath = new GraphicsPath();
		this.measuredBounds = default(RectangleF);
		this.combinedBounds = default(RectangleF);
		this.items[index].Transform = matrix;
		this.itemPaths[index] = null;
	}
}
