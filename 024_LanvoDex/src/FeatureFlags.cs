/*
 * Serves per-segment glyph geometry for a text run whose segment count comes from the source,
 * building each path or metric lazily and caching it in arrays indexed by segment. Each segment's
 * character is read from the TextBuffer at StartIndex plus the segment index, and the buffer is
 * set back to StartIndex before the glyph is built. SetOrigin, SetTransform and SetVisible clear
 * the affected per-segment caches and reset the combined path and the cached rectangles.
 * BuildClippedPaths fills the clipped paths and the content bounds together, and it runs when
 * ContentBounds or GetClippedPath is asked for them. The explicit sprᰭ members forward to the
 * public virtual methods.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FeatureFlags : sprᰭ
{
	private GlyphSource source;

	private GlyphCache glyphCache;

	/// <summary>
	/// One scaled path per segment, built by GetScaledPath; null means not built yet or cleared by
	/// a setter.
	/// </summary>
	private GraphicsPath[] scaledPaths;

	private GraphicsPath[] outlinePaths;

	/// <summary>
	/// Every entry starts true; CombinedPath and BuildClippedPaths skip segments marked false.
	/// </summary>
	private bool[] visible;

	private GlyphRun[] lineMetrics;

	private GraphicsPath combinedPath;

	private RectangleF combinedBounds;

	private RectangleF contentBounds;

	private RectangleF measuredBounds;

	private float scale;

	private float ascent;

	private float descent;

	private LinkAnnotation2 lastAnnotation;

	private static readonly bool disabled;

	private TextBuffer buffer;

	/// <summary>
	/// Starts empty, so the index guards below fall back to a zero offset and a zero width.
	/// </summary>
	private PointF[] advances;

	/// <summary>
	/// Has one more entry than there are segments, so SetOrigin can store a trailing origin at
	/// index SegmentCount.
	/// </summary>
	private PointF[] origins;

	private Matrix[] transforms;

	private GraphicsPath[] clippedPaths;

	internal static bool IsDisabled()
	{
		return disabled;
	}

	public FeatureFlags(GlyphSource source, GlyphCache glyphCache, float scale, TextBuffer buffer)
	{
		this.source = source;
		this.glyphCache = glyphCache;
		this.scale = scale;
		this.buffer = buffer;
		// Ascent and descent are read once here; GetLineMetrics uses their sum as the run height,
		// and BuildClippedPaths uses ascent for the top of each cell.
		sprᰰ metrics = new sprᰰ();
		ascent = metrics.ᜂ();
		descent = metrics.ᜀ();
		combinedPath = null;
		// The segment count is fixed here; every per-segment array is sized from it.
		int num = source.ᜅ();
		origins = new PointF[num + 1];
		transforms = new Matrix[num];
		scaledPaths = new GraphicsPath[num];
		outlinePaths = new GraphicsPath[num];
		clippedPaths = new GraphicsPath[num];
		visible = new bool[num];
		lineMetrics = new GlyphRun[num];
		combinedBounds = default(RectangleF);
		contentBounds = default(RectangleF);
		measuredBounds = default(RectangleF);
		for (int i = 0; i < num; i++)
		{
			visible[i] = true;
		}
		advances = new PointF[0];
	}

	static FeatureFlags()
	{
		disabled = false;
	}

	public virtual IGridSampler Measurer()
	{
		return glyphCache;
	}

	/// <summary>
	/// Each explicit interface member passes straight through to its virtual counterpart, so an
	/// override in a subclass also changes the interface result.
	/// </summary>
	IGridSampler sprᰭ.ᜀ()
	{
		return this.Measurer();
	}

	public virtual sprᭀ Content()
	{
		return source.ᜂ();
	}

	public virtual int GetSegmentCount(int index)
	{
		return source.ᜂ(index);
	}

	int sprᰭ.ᜃ(int index)
	{
		return this.GetSegmentCount(index);
	}

	public virtual int[] ReadSegments(int start, int count, int[] segments)
	{
		return source.ᜀ(start, count, segments);
	}

	public virtual GlyphRun GetLineMetrics(int index)
	{
		// A cached entry is returned until a setter clears that index.
		if (lineMetrics[index] != null)
		{
			return lineMetrics[index];
		}
		PointF pointF = default(PointF);
		// With advances of length L, an offset is read only when index is at most L - 1; otherwise
		// the offset stays (0, 0).
		if (!(advances.Length - 1 < index))
		{
			pointF = advances[index];
		}
		char target = buffer.CharAt(buffer.StartIndex() + index);
		// The buffer is set back to its start after the character is read, so the next lookup also
		// measures from StartIndex.
		buffer.Position2(buffer.StartIndex());
		GlyphCache.BuildGlyph(glyphCache, target, source, index, pointF);
		RectangleF cropBox = default(RectangleF);
		RectangleF rectangleF = new RectangleF(cropBox.X * scale, cropBox.Y * scale, cropBox.Width * scale, cropBox.Height * scale);
		float width = 0f;
		if (!(advances.Length - 1 < index))
		{
			// The advance width is the gap between neighbouring X values; for example, 10 and 16
			// give 6, which becomes 12 at scale 2.
			width = advances[index + 1].X - advances[index].X;
		}
		// The width is multiplied by scale, but the height ascent + descent is not.
		lineMetrics[index] = new GlyphRun(true, width * scale, ascent + descent, rectangleF, GlyphRun.kei);
		return lineMetrics[index];
	}

	public virtual GraphicsPath GetScaledPath(int index)
	{
		if (scaledPaths[index] == null)
		{
			PointF pointF = default(PointF);
			if (!(advances.Length - 1 < index))
			{
				pointF = advances[index];
			}
			char target = buffer.CharAt(buffer.StartIndex() + index);
			buffer.Position2(buffer.StartIndex());
			GlyphCache.BuildGlyph(glyphCache, target, source, index, pointF);
			GraphicsPath graphicsPath = new GraphicsPath();
			Matrix matrix = new Matrix();
			Matrix transform = GetTransform(index);
			if (transform != null)
			{
				matrix = transform;
			}
			// When a stored transform exists, matrix is that same Matrix object, so Scale also
			// changes the matrix held in transforms.
			matrix.Scale(scale, scale);
			graphicsPath.Transform(matrix);
			scaledPaths[index] = graphicsPath;
		}
		return scaledPaths[index];
	}

	GraphicsPath sprᰭ.ᜁ(int index)
	{
		return this.GetScaledPath(index);
	}

	public virtual RectangleF GetBounds2(int index)
	{
		return GetClippedPath(index).GetBounds();
	}

	RectangleF sprᰭ.ᜂ(int index)
	{
		return this.GetBounds2(index);
	}

	public virtual PointF GetOrigin(int index)
	{
		return origins[index];
	}

	PointF sprᰭ.ᜄ(int index)
	{
		return this.GetOrigin(index);
	}

	public virtual float[] CopyPoints(int start, int count, float[] points)
	{
		if (points == null)
		{
			// Allocates two floats per point when no buffer is passed; for example, start 3 and
			// count 2 write the X and Y of origins 3 and 4 into points[0..3].
			points = new float[count * 2];
		}
		for (int i = start; i < start + count; i++)
		{
			PointF pointF = GetOrigin(i);
			points[(i - start) * 2] = pointF.X;
			points[(i - start) * 2 + 1] = pointF.Y;
		}
		return points;
	}

	public virtual Matrix GetTransform(int index)
	{
		return transforms[index];
	}

	Matrix sprᰭ.ᜅ(int index)
	{
		return this.GetTransform(index);
	}

	public virtual GraphicsPath GetOutlinePath(int index)
	{
		if (outlinePaths[index] == null)
		{
			PointF pointF = default(PointF);
			if (!(advances.Length - 1 < index))
			{
				pointF = advances[index];
			}
			char target = buffer.CharAt(buffer.StartIndex() + index);
			buffer.Position2(buffer.StartIndex());
			GlyphCache.BuildGlyph(glyphCache, target, source, index, pointF);
			Matrix matrix = new Matrix();
			Matrix transform = GetTransform(index);
			if (transform != null)
			{
				matrix = transform;
			}
			matrix.Scale(scale, scale);
		}
		return outlinePaths[index];
	}

	GraphicsPath sprᰭ.ᜆ(int index)
	{
		return this.GetOutlinePath(index);
	}

	public virtual int SegmentCount()
	{
		return source.ᜅ();
	}

	int sprᰭ.ᜂ()
	{
		return this.SegmentCount();
	}

	public virtual GraphicsPath CombinedPath()
	{
		// Built once, only while the field is null, from the scaled paths of the visible segments
		// in index order.
		if (combinedPath == null)
		{
			combinedPath = new GraphicsPath();
			for (int i = 0; i < SegmentCount(); i++)
			{
				if (visible[i])
				{
					GraphicsPath path = GetScaledPath(i);
					combinedPath.AddPath(path, connect: false);
				}
			}
		}
		return combinedPath;
	}

	GraphicsPath sprᰭ.ᜃ()
	{
		return this.CombinedPath();
	}

	public virtual GraphicsPath GetTranslatedPath(float offsetX, float offsetY)
	{
		GraphicsPath graphicsPath = CombinedPath();
		Matrix matrix = new Matrix();
		matrix.Translate(offsetX, offsetY);
		// Transforms the cached combined path itself, so the shift stays in what CombinedPath
		// returns later.
		graphicsPath.Transform(matrix);
		return graphicsPath;
	}

	public virtual RectangleF CombinedBounds()
	{
		if (combinedBounds.IsEmpty)
		{
			GraphicsPath path = new GraphicsPath();
			combinedBounds = path.GetBounds();
		}
		return combinedBounds;
	}

	RectangleF sprᰭ.ᜄ()
	{
		return this.CombinedBounds();
	}

	public virtual void SetOrigin(int index, PointF origin)
	{
		// Index SegmentCount is the extra trailing origin; the per-segment caches have no slot for
		// it, so they are cleared only for real segments.
		if (index != SegmentCount())
		{
			outlinePaths[index] = null;
			clippedPaths[index] = null;
			scaledPaths[index] = null;
			lineMetrics[index] = null;
		}
		origins[index].X = origin.X;
		origins[index].Y = origin.Y;
		combinedPath = new GraphicsPath();
		combinedBounds = default(RectangleF);
		contentBounds = default(RectangleF);
		measuredBounds = default(RectangleF);
	}

	public virtual void SetTransform(int index, Matrix transform)
	{
		transforms[index] = transform;
		combinedPath = new GraphicsPath();
		combinedBounds = default(RectangleF);
		outlinePaths[index] = null;
		clippedPaths[index] = null;
		scaledPaths[index] = null;
		lineMetrics[index] = null;
		contentBounds = default(RectangleF);
		measuredBounds = default(RectangleF);
	}

	public virtual void SetVisible(int index, bool value)
	{
		// Caches are cleared only when the flag actually changes, so repeating the same value
		// keeps them.
		if (value != visible[index])
		{
			visible[index] = value;
			combinedPath = new GraphicsPath();
			combinedBounds = default(RectangleF);
			outlinePaths[index] = null;
			clippedPaths[index] = null;
			scaledPaths[index] = null;
			lineMetrics[index] = null;
			contentBounds = default(RectangleF);
			measuredBounds = default(RectangleF);
		}
	}

	/// <summary>
	/// Checks each visible segment's cell, records the widest and tallest segment path, and takes
	/// the union as contentBounds. It then gives each segment flagged false a filler rectangle
	/// across the whole run, and finally publishes the paths into clippedPaths.
	/// </summary>
	private void BuildClippedPaths()
	{
		GraphicsPath[] paths = new GraphicsPath[SegmentCount()];
		bool[] valid = new bool[SegmentCount()];
		float maxWidth = -1f;
		float maxHeight = -1f;
		for (int i = 0; i < SegmentCount(); i++)
		{
			if (!visible[i])
			{
				paths[i] = null;
				continue;
			}
			Matrix transform = GetTransform(i);
			GlyphRun metrics = GetLineMetrics(i);
			// The metric values are divided by scale to undo the scaling in GetLineMetrics, and
			// the top sits at -ascent/scale so that the cell starts above the baseline.
			RectangleF cell = new RectangleF(0f, -ascent / scale, metrics.kee / scale, metrics.kef / scale);
			// A cell with no width and no height takes the flag of the previous segment, or true
			// for the first segment, and adds no path.
			if (cell.Width <= 0f && cell.Height <= 0f)
			{
				if (i > 0)
				{
					valid[i] = valid[i - 1];
				}
				else
				{
					valid[i] = true;
				}
				continue;
			}
			PointF corner = new PointF(cell.X, cell.Y);
			PointF right = new PointF(cell.Width, cell.Y);
			PointF bottom = new PointF(cell.X, cell.Height);
			GetOrigin(i);
			Matrix matrix = new Matrix();
			if (transform != null)
			{
				matrix = transform;
			}
			matrix.Scale(scale, scale);
			paths[i].Transform(matrix);
			PointF mappedCorner = default(PointF);
			PointF mappedRight = default(PointF);
			PointF mappedBottom = default(PointF);
			matrix.TransformPoints(new PointF[] { corner, mappedCorner });
			matrix.TransformPoints(new PointF[] { right, mappedRight });
			matrix.TransformPoints(new PointF[] { bottom, mappedBottom });
			float dx1 = mappedCorner.X - mappedRight.X;
			float dx2 = mappedCorner.X - mappedBottom.X;
			float dy1 = mappedCorner.Y - mappedRight.Y;
			float dy2 = mappedCorner.Y - mappedBottom.Y;
			// The flag is set false when, within 0.001, one mapped edge has no X change and the
			// other has no Y change.
			if ((Math.Abs(dx1) < 0.001 && Math.Abs(dy2) < 0.001) || (Math.Abs(dx2) < 0.001 && Math.Abs(dy1) < 0.001))
			{
				valid[i] = false;
			}
			else
			{
				valid[i] = true;
			}
			// The largest single width and height are used below to tell a horizontal run from a
			// vertical one.
			RectangleF bounds = paths[i].GetBounds();
			if (bounds.Width > maxWidth)
			{
				maxWidth = bounds.Width;
			}
			if (bounds.Height > maxHeight)
			{
				maxHeight = bounds.Height;
			}
		}
		GraphicsPath combined = new GraphicsPath();
		for (int j = 0; j < SegmentCount(); j++)
		{
			if (paths[j] != null)
			{
				combined.AddPath(paths[j], connect: false);
			}
		}
		contentBounds = combined.GetBounds();
		// A content height below 1.5 times the tallest segment means a single row; for example,
		// maxHeight 10 and content height 12 (less than 15) take this branch. Each flagged path
		// then gets a rectangle spanning the full content height.
		if (contentBounds.Height < maxHeight * 1.5)
		{
			for (int k = 0; k < SegmentCount(); k++)
			{
				if (valid[k] || paths[k] == null)
				{
					continue;
				}
				RectangleF bounds2 = paths[k].GetBounds();
				float left = bounds2.X;
				float width = bounds2.Width;
				if (k < SegmentCount() - 1 && paths[k + 1] != null)
				{
					RectangleF next = paths[k + 1].GetBounds();
					if (next.X > left)
					{
						float gap = next.X - left;
						// If the next segment starts within 85–115% of this width, the width moves
						// halfway toward that gap; for example, width 10 and gap 11 give 10.5.
						if (gap < width * 1.15 && gap > width * 0.85)
						{
							width += (gap - width) * 0.5f;
						}
					}
				}
				paths[k].AddRectangle(new RectangleF(left, contentBounds.Y, width, contentBounds.Height));
			}
		}
		else if (contentBounds.Width < maxWidth * 1.5)
		{
			// The same approach works on columns: the content width is below 1.5 times the widest
			// segment, so each filler spans the full content width and adjusts its height from the
			// gap to the next segment.
			for (int m = 0; m < SegmentCount(); m++)
			{
				if (valid[m] || paths[m] == null)
				{
					continue;
				}
				RectangleF bounds3 = paths[m].GetBounds();
				float top = bounds3.Y;
				float height = bounds3.Height;
				if (m < SegmentCount() - 1 && paths[m + 1] != null)
				{
					RectangleF next2 = paths[m + 1].GetBounds();
					if (next2.Y > top)
					{
						float gap2 = next2.Y - top;
						if (gap2 < height * 1.15 && gap2 > height * 0.85)
						{
							height += (gap2 - height) * 0.5f;
						}
					}
				}
				paths[m].AddRectangle(new RectangleF(contentBounds.X, top, contentBounds.Width, height));
			}
		}
		// Hidden segments keep null here, so GetClippedPath gives them a fresh empty path.
		Array.Copy(paths, 0, clippedPaths, 0, SegmentCount());
	}

	public virtual RectangleF ContentBounds()
	{
		// An empty rectangle triggers a full rebuild; the setters reset contentBounds to default
		// to force one.
		if (contentBounds.IsEmpty)
		{
			BuildClippedPaths();
		}
		return contentBounds;
	}

	RectangleF sprᰭ.ᜁ()
	{
		return this.ContentBounds();
	}

	public virtual bool IsVisible(int index)
	{
		return visible[index];
	}

	public virtual RectangleF MeasureContent(TextBuffer textBuffer)
	{
		textBuffer.FirstVariableChar();
		LinkAnnotation2 annotation = (LinkAnnotation2)textBuffer.GetVariable(LanvoDex.Actions.PdfNamedAction.DecodeString("", 2));
		// When the static check on the current and stored annotation succeeds, the cached
		// measuredBounds is returned without measuring again.
		if (LinkAnnotation2.ᜀ(annotation, lastAnnotation))
		{
			return measuredBounds;
		}
		if (annotation == null)
		{
			return default(RectangleF);
		}
		if (!annotation.ᜃ)
		{
			return default(RectangleF);
		}
		// A new LinkAnnotation2 built from the current one is kept for the comparison on the next
		// call.
		lastAnnotation = new LinkAnnotation2(annotation);
		if (annotation.ᜄ != null)
		{
			GraphicsPath path = combinedPath;
			measuredBounds = path.GetBounds();
		}
		// An empty measurement is returned as a default rectangle.
		if (measuredBounds.IsEmpty)
		{
			return default(RectangleF);
		}
		return measuredBounds;
	}

	public virtual GraphicsPath GetClippedPath(int index)
	{
		// A missing visible slot rebuilds all clipped paths at once; a hidden slot returns a new
		// empty path, so GetBounds2 gives an empty rectangle for it.
		if (clippedPaths[index] == null && visible[index])
		{
			BuildClippedPaths();
		}
		if (clippedPaths[index] == null)
		{
			return new GraphicsPath();
		}
		return clippedPaths[index];
	}

	GraphicsPath sprᰭ.ᜀ(int index)
	{
		return this.GetClippedPath(index);
	}
}
