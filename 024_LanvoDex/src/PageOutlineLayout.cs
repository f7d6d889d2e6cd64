/*
 * Lazily builds and caches per-page geometry for a path group: page items, outlines, regions and
 * layout outlines are each computed on first request by index and held in parallel arrays sized to
 * the page count. SetPoint, SetTransform and SetPageVisible clear the cached entries for one index
 * and reset the combined path and every bounds field, so later calls recompute them. LayoutBounds
 * and GetCachedOutline drive ComputeLayout, which turns each visible page item's advances into a
 * scaled, transformed rectangle and, when the pages line up in one row or column, widens them into
 * bands across the whole extent. GetCombinedPath joins the outlines of visible pages.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Xml.Serialization;

internal class PageOutlineLayout : LayoutBase
{
	private PathGroup paths;

	private GlyphPathCache glyphCache;

	/// <summary>
	/// Per-page cache indexed by page number; a null entry means the outline has not been built yet
	/// or was cleared by a setter.
	/// </summary>
	private GraphicsPath[] outlines;

	private GraphicsPath[] regions;

	/// <summary>
	/// Every page starts visible; hidden pages are skipped by GetCombinedPath and by ComputeLayout.
	/// </summary>
	private bool[] visible;

	private PageItem[] items;

	private GraphicsPath combinedPath;

	private RectangleF bounds;

	/// <summary>
	/// An empty rectangle here means ComputeLayout has to run again; every setter resets it.
	/// </summary>
	private RectangleF layoutBounds;

	private RectangleF anchorBounds;

	private float scale;

	private float ascent;

	private float descent;

	private Anchor lastAnchor;

	private static readonly bool flagSet;

	private Canvas7 canvas;

	/// <summary>
	/// Starts empty, so the origin lookups in the Build methods fall back to the default point.
	/// </summary>
	private PointF[] origins;

	private PointF[] points;

	private Matrix[] transforms;

	/// <summary>
	/// Filled only by ComputeLayout's final copy and read through GetCachedOutline.
	/// </summary>
	private GraphicsPath[] cachedOutlines;

	public PageOutlineLayout(PathGroup pathGroup, GlyphPathCache cache, float scaleFactor, Canvas7 textCanvas)
		:base()
	{
		this.paths = pathGroup;
		this.glyphCache = cache;
		this.scale = scaleFactor;
		this.canvas = textCanvas;
		Dimensions dimensions = new Dimensions();
		this.ascent = dimensions.GetAscent();
		this.descent = dimensions.GetDescent();
		this.combinedPath = null;
		int count = pathGroup.PageCount();
		// Holds one slot past the last page; SetPoint treats index equal to PageCount as that slot
		// and skips per-page invalidation for it.
		this.points = new PointF[count + 1];
		this.transforms = new Matrix[count];
		this.outlines = new GraphicsPath[count];
		this.regions = new GraphicsPath[count];
		this.cachedOutlines = new GraphicsPath[count];
		this.visible = new bool[count];
		this.items = new PageItem[count];
		this.bounds = new RectangleF();
		this.layoutBounds = new RectangleF();
		this.anchorBounds = new RectangleF();
		for (int i = 0; i < count; i++)
		{
			this.visible[i] = true;
		}
		this.origins = new PointF[0];
	}
	public virtual IVector GetGlyphCache()
	{
		return this.glyphCache;
	}
	public virtual ElementStyle Source()
	{
		return this.paths.Source();
	}
	public virtual int MapIndex(int index)
	{
		return this.paths.MapIndex(index);
	}
	public virtual int[] GetIndices(int start, int count, int[] result)
	{
		return this.paths.GetIndices(start, count, result);
	}
	/// <summary>
	/// Builds the item once per index: the horizontal advance is the gap between this origin and
	/// the next one times scale, e.g. origins at X 10 and 16 with scale 2 give 12, and the vertical
	/// advance is ascent plus descent.
	/// </summary>
	public virtual PageItem BuildPageItem(int index)
	{
		if (this.items[index] == null)
		{
			PointF pointF = new PointF();
			if (this.origins.Length - 1 >= index)
			{
				pointF = this.origins[index];
			}
			// Reads the character at the canvas length offset by the page index, then sets the
			// canvas position to its length before building the glyph path.
			char ch = this.canvas.CharAt(this.canvas.GetLength() + index);
			this.canvas.SetPosition(this.canvas.GetLength());
			GlyphPathCache.BuildGlyphPath(this.glyphCache, ch, this.paths, index, pointF);
			RectangleF rectangleF = new RectangleF();
			RectangleF rectangleF2 = new RectangleF(rectangleF.X * this.scale, rectangleF.Y * this.scale, rectangleF.Width * this.scale, rectangleF.Height * this.scale);
			float num = 0f;
			if (this.origins.Length - 1 >= index)
			{
				num = this.origins[index + 1].X - this.origins[index].X;
			}
			this.items[index] = new PageItem(true, num * this.scale, this.ascent + this.descent, rectangleF2, PageItem.DefaultStyle);
		}
		return this.items[index];
	}
	/// <summary>
	/// Caches one path per index, transformed by a matrix that combines the page transform, when
	/// one is set, with a uniform scale by the scale factor.
	/// </summary>
	public virtual GraphicsPath BuildPageOutline(int index)
	{
		if (this.outlines[index] == null)
		{
			PointF pointF = new PointF();
			if (this.origins.Length - 1 >= index)
			{
				pointF = this.origins[index];
			}
			char ch = this.canvas.CharAt(this.canvas.GetLength() + index);
			this.canvas.SetPosition(this.canvas.GetLength());
			GlyphPathCache.BuildGlyphPath(this.glyphCache, ch, this.paths, index, pointF);
			GraphicsPath graphicsPath2 = new GraphicsPath();
			Matrix matrix2 = new Matrix();
			Matrix matrix3 = this.GetTransform(index);
			if (matrix3 != null)
			{
				matrix2 = matrix3;
			}
			matrix2.Scale(this.scale, this.scale);
			graphicsPath2.Transform(matrix2);
			this.outlines[index] = graphicsPath2;
		}
		return this.outlines[index];
	}
	static PageOutlineLayout()
	{
		PageOutlineLayout.flagSet = false;
	}
	internal static bool IsFlagSet()
	{
		return PageOutlineLayout.flagSet;
	}
	/// <summary>
	/// Uses the layout outline, so the first call for a visible page can trigger ComputeLayout;
	/// hidden pages yield the bounds of an empty path.
	/// </summary>
	public virtual RectangleF GetPageBounds(int index)
	{
		return this.GetCachedOutline(index).GetBounds();
	}
	public virtual PointF GetPoint(int index)
	{
		return this.points[index];
	}
	/// <summary>
	/// Flattens points into X,Y pairs; a null result is allocated as count*2 floats, and pairs are
	/// written from slot 0 even when start is non-zero, e.g. start 3 and count 2 fill slots 0 to 3
	/// with points 3 and 4.
	/// </summary>
	public virtual float[] GetPoints(int start, int count, float[] result)
	{
		if (result == null)
		{
			result = new float[count * 2];
		}
		for (int i = start; i < start + count; i++)
		{
			PointF pointF = this.GetPoint(i);
			result[(i - start) * 2] = pointF.X;
			result[((i - start) * 2) + 1] = pointF.Y;
		}
		return result;
	}
	public virtual Matrix GetTransform(int index)
	{
		return this.transforms[index];
	}
	public virtual GraphicsPath BuildPageRegion(int index)
	{
		if (this.regions[index] == null)
		{
			PointF pointF = new PointF();
			if (this.origins.Length - 1 >= index)
			{
				pointF = this.origins[index];
			}
			char ch = this.canvas.CharAt(this.canvas.GetLength() + index);
			this.canvas.SetPosition(this.canvas.GetLength());
			GlyphPathCache.BuildGlyphPath(this.glyphCache, ch, this.paths, index, pointF);
			Matrix matrix3 = new Matrix();
			Matrix matrix4 = this.GetTransform(index);
			if (matrix4 != null)
			{
				matrix3 = matrix4;
			}
			matrix3.Scale(this.scale, this.scale);
			if (this.regions[index] != null)
			{
				this.regions[index].Transform(matrix3);
			}
		}
		return this.regions[index];
	}
	public virtual int PageCount()
	{
		return this.paths.PageCount();
	}
	public virtual GraphicsPath GetCombinedPath()
	{
		// Built once on first call by appending each visible page's outline without connecting its
		// figures to the previous ones.
		if (this.combinedPath == null)
		{
			this.combinedPath = new GraphicsPath();
			for (int i = 0; i < this.PageCount(); i++)
			{
				if (!this.visible[i])
				{
					continue;
				}
				GraphicsPath graphicsPath = this.BuildPageOutline(i);
				this.combinedPath.AddPath(graphicsPath, false);
			}
		}
		return this.combinedPath;
	}
	/// <summary>
	/// The translation is applied to the path returned by GetCombinedPath, and that same object is
	/// returned.
	/// </summary>
	public virtual GraphicsPath GetTranslatedPath(float offsetX, float offsetY)
	{
		GraphicsPath path = this.GetCombinedPath();
		Matrix matrix = new Matrix();
		matrix.Translate(offsetX, offsetY);
		path.Transform(matrix);
		return path;
	}
	public virtual RectangleF Bounds()
	{
		if (this.bounds.IsEmpty)
		{
			this.bounds = new GraphicsPath().GetBounds();
		}
		return this.bounds;
	}
	/// <summary>
	/// Stores the point, then resets the combined path and all three bounds; for a page index it
	/// also drops that page's four cached geometry entries.
	/// </summary>
	public virtual void SetPoint(int index, PointF point)
	{
		this.points[index].X = point.X;
		this.points[index].Y = point.Y;
		this.combinedPath = new GraphicsPath();
		this.bounds = new RectangleF();
		this.layoutBounds = new RectangleF();
		this.anchorBounds = new RectangleF();
		if (index != this.PageCount())
		{
			this.regions[index] = null;
			this.cachedOutlines[index] = null;
			this.outlines[index] = null;
			this.items[index] = null;
		}
	}
	public virtual void SetTransform(int index, Matrix transform)
	{
		this.transforms[index] = transform;
		this.combinedPath = new GraphicsPath();
		this.bounds = new RectangleF();
		this.regions[index] = null;
		this.cachedOutlines[index] = null;
		this.outlines[index] = null;
		this.items[index] = null;
		this.layoutBounds = new RectangleF();
		this.anchorBounds = new RectangleF();
	}
	public virtual void SetPageVisible(int index, bool isVisible)
	{
		// Returns early when the visibility is unchanged, so redundant calls keep the caches.
		if (isVisible == this.visible[index])
		{
			return;
		}
		this.visible[index] = isVisible;
		this.combinedPath = new GraphicsPath();
		this.bounds = new RectangleF();
		this.regions[index] = null;
		this.cachedOutlines[index] = null;
		this.outlines[index] = null;
		this.items[index] = null;
		this.layoutBounds = new RectangleF();
		this.anchorBounds = new RectangleF();
	}
	/// <summary>
	/// Builds one rectangle per visible, non-empty page, marks whether each stays axis-aligned
	/// after its transform, and when all pages fit in one row or column adds a band rectangle
	/// spanning the full layout extent to each aligned page.
	/// </summary>
	private void ComputeLayout()
	{
		GraphicsPath[] path = new GraphicsPath[this.PageCount()];
		bool[] flag = new bool[this.PageCount()];
		float single = -1f;
		float single1 = -1f;
		for (int i = 0; i < this.PageCount(); i++)
		{
			if (!this.visible[i])
			{
				path[i] = null;
				continue;
			}
			Matrix matrix1 = this.GetTransform(i);
			PageItem pageItem = this.BuildPageItem(i);
			// Page rectangle in unscaled units: top at minus ascent, width and height from the
			// item's advances divided by scale, e.g. an advance of 12 at scale 2 gives width 6.
			RectangleF rectangleF = new RectangleF(0f, -this.ascent / this.scale, pageItem.HorizontalAdvance / this.scale, pageItem.VerticalAdvance / this.scale);
			// Zero-size pages get no path and inherit the previous page's flag (true for page 0);
			// with a null path they are also skipped by both banding passes.
			if (rectangleF.Width <= 0f && rectangleF.Height <= 0f)
			{
				flag[i] = i > 0 ? flag[i - 1] : true;
				continue;
			}
			PointF pointF = new PointF(rectangleF.X, rectangleF.Y);
			PointF pointF1 = new PointF(rectangleF.Width, rectangleF.Y);
			PointF height = new PointF(rectangleF.X, rectangleF.Height);
			this.GetPoint(i);
			Matrix matrix = new Matrix();
			if (matrix1 != null)
			{
				matrix = matrix1;
			}
			matrix.Scale(this.scale, this.scale);
			path[i] = new GraphicsPath();
			path[i].AddRectangle(rectangleF);
			path[i].Transform(matrix);
			// The transformed top-left, top-right and bottom-left corners decide alignment: if one
			// edge is vertical and the other horizontal within 0.001, the flag is false; rotated
			// or skewed pages get true and are left out of banding.
			PointF[] corners = new PointF[] { pointF, pointF1, height };
			matrix.TransformPoints(corners);
			PointF pointF5 = corners[0];
			PointF pointF6 = corners[1];
			PointF pointF7 = corners[2];
			float x = pointF5.X - pointF6.X;
			float x1 = pointF5.X - pointF7.X;
			float y = pointF5.Y - pointF6.Y;
			float y1 = pointF5.Y - pointF7.Y;
			if ((Math.Abs(x) < 0.001 && Math.Abs(y1) < 0.001) || (Math.Abs(x1) < 0.001 && Math.Abs(y) < 0.001))
			{
				flag[i] = false;
			}
			else
			{
				flag[i] = true;
			}
			// Tracks the largest single-page width and height, starting from -1 so the first
			// measured page always sets them.
			RectangleF bound = path[i].GetBounds();
			if (bound.Width > single)
			{
				single = bound.Width;
			}
			if (bound.Height > single1)
			{
				single1 = bound.Height;
			}
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		for (int m = 0; m < this.PageCount(); m++)
		{
			if (path[m] != null)
			{
				graphicsPath.AddPath(path[m], false);
			}
		}
		this.layoutBounds = graphicsPath.GetBounds();
		// A total height under 1.5 times the tallest page means the pages form one row, so each
		// aligned page gets a band of full layout height; otherwise a total width under 1.5 times
		// the widest page means one column.
		if (this.layoutBounds.Height < single1 * 1.5)
		{
			for (int k = 0; k < this.PageCount(); k++)
			{
				if (flag[k] || path[k] == null)
				{
					continue;
				}
				RectangleF rectangleF1 = path[k].GetBounds();
				float left = rectangleF1.X;
				float width = rectangleF1.Width;
				if (k < this.PageCount() - 1 && path[k + 1] != null)
				{
					RectangleF rectangleF2 = path[k + 1].GetBounds();
					if (rectangleF2.X > left)
					{
						float gap = rectangleF2.X - left;
						// When the next page starts within 15% of this page's width, the band
						// widens by half the gap, e.g. width 10 and next start 11 further on give
						// 10.5.
						if (gap < width * 1.15 && gap > width * 0.85)
						{
							float width1 = (gap - width) * 0.5f;
							width += width1;
						}
					}
				}
				// The band is added to the page path next to its original rectangle, so the page
				// bounds grow to cover it.
				path[k].AddRectangle(new RectangleF(left, this.layoutBounds.Y, width, this.layoutBounds.Height));
			}
		}
		else if (this.layoutBounds.Width < single * 1.5)
		{
			for (int j = 0; j < this.PageCount(); j++)
			{
				if (flag[j] || path[j] == null)
				{
					continue;
				}
				RectangleF rectangleF4 = path[j].GetBounds();
				float top = rectangleF4.Y;
				float height1 = rectangleF4.Height;
				if (j < this.PageCount() - 1 && path[j + 1] != null)
				{
					RectangleF rectangleF5 = path[j + 1].GetBounds();
					if (rectangleF5.Y > top)
					{
						float gap = rectangleF5.Y - top;
						if (gap < height1 * 1.15 && gap > height1 * 0.85)
						{
							float height2 = (gap - height1) * 0.5f;
							height1 += height2;
						}
					}
				}
				path[j].AddRectangle(new RectangleF(this.layoutBounds.X, top, this.layoutBounds.Width, height1));
			}
		}
		// Hidden and zero-size pages are copied as null entries.
		Array.Copy(path, 0, this.cachedOutlines, 0, this.PageCount());
	}
	/// <summary>
	/// Recomputes whenever the stored bounds are empty, including the case where no visible page
	/// has any size.
	/// </summary>
	public virtual RectangleF LayoutBounds()
	{
		if (this.layoutBounds.IsEmpty)
		{
			this.ComputeLayout();
		}
		return this.layoutBounds;
	}
	public virtual bool IsPageVisible(int index)
	{
		return this.visible[index];
	}
	/// <summary>
	/// Reads an anchor attribute at the canvas's first character; an anchor equal to the last one
	/// seen returns the stored bounds. A missing or inactive anchor yields an empty rectangle;
	/// otherwise a copy is kept and, when the anchor has a transform, the bounds come from the
	/// combined path.
	/// </summary>
	public virtual RectangleF GetAnchorBounds(Canvas7 textCanvas)
	{
		textCanvas.FirstChar();
		Anchor anchor = (Anchor)textCanvas.GetAttribute(LanvoDex.Actions.PdfNamedAction.GetString("", 10));
		if (Anchor.AreEqual(anchor, this.lastAnchor))
		{
			return this.anchorBounds;
		}
		if (anchor == null || !anchor.IsActive)
		{
			return new RectangleF();
		}
		this.lastAnchor = new Anchor(anchor);
		if (anchor.Transform != null)
		{
			this.anchorBounds = this.combinedPath.GetBounds();
		}
		if (this.anchorBounds.IsEmpty)
		{
			return new RectangleF();
		}
		return this.anchorBounds;
	}
	/// <summary>
	/// Runs ComputeLayout only for a visible page without an entry; hidden or zero-size pages then
	/// get a fresh empty path that is not stored.
	/// </summary>
	public virtual GraphicsPath GetCachedOutline(int index)
	{
		if (this.cachedOutlines[index] == null && this.visible[index])
		{
			this.ComputeLayout();
		}
		if (this.cachedOutlines[index] == null)
		{
			return new GraphicsPath();
		}
		return this.cachedOutlines[index];
	}
}
